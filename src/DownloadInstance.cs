/*
 * Performs one bundle load for AssetBundleDownload, attached to a GameObject created for that
 * request. LoadAsset downloads the bytes with UnityWebRequest while watching for errors and
 * stalls, builds the bundle in memory, saves the bytes through SaveDownloadedAsset and loads the
 * GameObject named asset_name. LoadAssetFromLocal opens the saved file instead. Both fill a
 * DownloadResultDataNew that carries this GameObject as instance and pass it to
 * downloadResultEvent, which AssetBundleDownload subscribes to before starting the coroutine.
 */
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DownloadInstance : MonoBehaviour
{
    public delegate void DownloadResult(DownloadResultDataNew result);
    public event DownloadResult downloadResultEvent;

    /// <summary>
    /// Set by AssetBundleDownload, whose handlers read it to decide whether to cache or unload the
    /// bundle.
    /// </summary>
    public BundleType bundleType;

    public bool isInitialized;
    public string status;
    /// <summary>
    /// Static, so shared by every instance; with parallel downloads these fields hold whichever
    /// instance wrote last.
    /// </summary>
    public static float percentage;
    public static float progressvalue;
    /// <summary>
    /// 0 for no error, 1 after a request error, 2 after a stall longer than the time limit.
    /// </summary>
    public int isError;
    /// <summary>
    /// Time.time of the last observed growth in downloaded bytes.
    /// </summary>
    public float timer;

  /// <summary>
  /// Set at the start of each load; AssetBundleDownload.removeFromList finds this instance by
  /// abc.id.
  /// </summary>
  public AssetBundleClass abc;

	void Start ()
    {
        isInitialized = true;
        status = "started";
    }
	
	void Update ()
    {

	}

    /// <summary>
    /// time_limit is how many seconds may pass without new bytes before the download is abandoned.
    /// </summary>
    public IEnumerator LoadAsset(AssetBundleClass _abc, float time_limit = 5)
    {
        abc = _abc; 
        status += "\nload:" + _abc.server_link;

        DownloadResultDataNew result = new DownloadResultDataNew(_abc.asset_name);
        result.id = _abc.id;
        // The instance's own GameObject travels with the result so the handlers can read
        // bundleType and destroy it.
        result.instance = gameObject;

        using (UnityWebRequest www = UnityWebRequest.Get(_abc.server_link))
        {
            float lastDownloadedBytes = 0;
            isError = 0;
            timer = Time.time;

            // Send starts the request without blocking, and the loop below polls it once per
            // frame.
            www.Send();

          

            while (www.isDone != true)
            {
                progressvalue = www.downloadProgress;
                percentage = www.downloadProgress * 100;
                status = string.Empty + www.downloadProgress + "  link:" + _abc.server_link;
                if (www.error != null)
                {

                    Debug.Log("error while downloading:" + www.error.ToString());
                    isError = 1;
                    break;
                }

                else
                {
                    // Stall check: with time_limit 5, if downloadedBytes stays at 20000 from time
                    // 10.0 until past 15.0, isError becomes 2. Any change in the byte count resets
                    // timer.
                    if (lastDownloadedBytes == www.downloadedBytes)
                    {

                        if (Mathf.Abs(timer - Time.time ) > time_limit)
                        {
                            AndroidToast.ShowToastNotification("Our servers might be Busy, please try later");
                            isError = 2;
                            break;
                        }
                    }
                    else
                    {
                        timer = Time.time;
                        lastDownloadedBytes = www.downloadedBytes;

                    }


                }
                progressvalue = www.downloadProgress;
                yield return null;
            }

            // After one more frame the error is checked again, since the request may have finished
            // with an error after the last poll.
            yield return null;
            if (www.error != null)
            {

                Debug.Log("error while downloading:" + www.error.ToString());
                isError = 1;
            }

            progressvalue = www.downloadProgress;

            Debug.Log("prrogress :" + www.downloadProgress);
            // The load fails when an error was flagged or progress is under 0.9, so a stall at 0.4
            // fails here with success and alreadyExists both false. A stall has already shown its
            // own toast, so only isError 1 shows the connection message.
            if (isError!=0 || progressvalue<0.9)
            {

                if(isError == 1)
                AndroidToast.ShowToastNotification("No Internet Connection");
                Debug.Log("No internet :" + _abc.name);
                status += "\nAsset loading Error";
                if (downloadResultEvent != null)
                {
                    downloadResultEvent(result);
                }
            }

            else
            {
                status += "\ndownload complete" + www.isDone;
                // A null bundle from the downloaded bytes is reported as alreadyExists, letting
                // OnDownloadComplete fall back to assetsCache.
                AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(www.downloadHandler.data);

                while (!request.isDone)
                {
                    yield return null;
                }
                yield return request;
                AssetBundle bundle = request.assetBundle;
                if (bundle == null)
                {
                    if (downloadResultEvent != null)
                    {
                        result.asset = null;
                        result.ab = null;

                        Debug.Log("ALREADY IN CACHE downloaded asset name:" + _abc.name);
                        result.success = false;
                        result.alreadyExists = true;
                        downloadResultEvent(result);
                    }

                }
                else
                {
                    AssetBundleRequest abr = bundle.LoadAssetAsync(_abc.asset_name, typeof(GameObject));
                    yield return abr;

                    // Saving comes after the bundle has loaded the asset; if the save fails,
                    // subscribers get success false.
                    if (!SaveDownloadedAsset(www, _abc.asset_name, _abc.local_link))
                    {
                        if (downloadResultEvent != null)
                        {

                            downloadResultEvent(result);
                        }
                        yield break;
                    }
                 

                    status += "\nAsset loaded" + _abc.asset_name;
                    if (downloadResultEvent != null)
                    {
                        AssetBundleRequest abr2 = bundle.LoadAssetAsync(_abc.asset_name);
                      


                        while (!abr2.isDone)
                        {
                            yield return null;
                        }
                        result.asset = (GameObject)abr2.asset;
                        // The "web" suffix is the first change to the name; OnDownloadComplete
                        // appends more.
                        result.asset.name += "web";
                        result.success = true;
                        result.ab = bundle;
                
                        downloadResultEvent(result);
                    }
                }
            }
        }
    }

    public IEnumerator LoadAssetFromLocal(AssetBundleClass _abc)
    {
        abc = _abc;
        DownloadResultDataNew result = new DownloadResultDataNew(_abc.asset_name);
        result.id = _abc.id;
        result.instance = gameObject;
        // The path follows the layout SaveDownloadedAsset writes; LoadFromFileAsync below takes a
        // plain file path.
        string path = "file://" + Application.persistentDataPath + "/assets/" + _abc.local_link + _abc.asset_name + ".assetBundles";
        path = Application.persistentDataPath + "/assets/" + _abc.local_link + _abc.asset_name + ".assetBundles";
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
        while (request.isDone == false)
            yield return null;

        yield return null;
        yield return null;

    

        // A null bundle, whether the file is missing or unreadable or a bundle of that name is
        // already loaded, is reported with alreadyExists set, which makes OnLoadComplete search
        // assetsCache.
        if (request.assetBundle == null)
        {
            if (request.isDone)
            {

                if (downloadResultEvent != null)
                {
                    result.asset = null;
                    result.ab = null;
                    Debug.Log("ALREADY IN CACHE downloaded asset name:" + _abc.name);
                    result.success = false;
                    result.alreadyExists = true;
                    downloadResultEvent(result);
                } 
            }

          
        }
        else
        {

            Debug.Log("uisDone"+ request.isDone);
            AssetBundle bundle = request.assetBundle;
            yield return null;
            yield return null;
            if (downloadResultEvent != null)
            {
                Debug.Log(bundle.GetAllAssetNames());
                AssetBundleRequest abr = bundle.LoadAssetAsync(_abc.asset_name);
           
              
                while (!abr.isDone)
                {
                    yield return null;
                }
                result.asset = (GameObject)abr.asset;
                result.ab = bundle;


                result.success = true;
                result.ab = bundle;


                downloadResultEvent(result);
            }
        }
    }

    /// <summary>
    /// Creates assets/ and then assets/&lt;local_link&gt;, and writes the downloaded bytes to
    /// assets/&lt;local_link&gt;&lt;asset_name&gt;.assetBundles. For example, "trains/" and
    /// "engine1" give assets/trains/engine1.assetBundles. Any exception returns false.
    /// </summary>
    public bool SaveDownloadedAsset(UnityWebRequest www, string asset_name, string local_link)
    {
        try
        {
            status += "\nEntered save";
            if (!Directory.Exists(Application.persistentDataPath + "/assets/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/assets/");
                status += "\ncreate new folder";
            }

            if (!Directory.Exists(Application.persistentDataPath + "/assets/"  + local_link))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/assets/" + local_link );
                status += "\ncreate new folder";
            }

            string filePath = Application.persistentDataPath + "/assets/" + local_link + asset_name + ".assetBundles";
            byte[] bytes = www.downloadHandler.data;

            status += "\n before write";
            File.WriteAllBytes(filePath, bytes);
            status += "\n after write";
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/// <summary>
/// Result passed from DownloadInstance and AssetBundleDownload to subscribers; instance is the
/// requester's GameObject, and ab is the bundle the asset came from, if any.
/// </summary>
public class DownloadResultDataNew
{
    public GameObject asset;
    public string asset_name;
    public bool success;
    public bool alreadyExists;
    public int id;
    public AssetBundle ab;
    public GameObject instance;

    public DownloadResultDataNew(string _name)
    {
        // The defaults describe a failure with id -1 until a loader fills the fields in.
        asset_name = string.Empty;
        alreadyExists = false;
        success = false;
        asset = null;
        ab = null;
        id = -1;
        asset_name = _name;
    }

    /// <summary>
    /// Copies asset, success, id and instance from _data, with a new name and bundle; alreadyExists
    /// keeps its default of false.
    /// </summary>
    public DownloadResultDataNew(string _name, DownloadResultDataNew _data , AssetBundle _ab = null)
    {
        asset = _data.asset;
        success = _data.success;
        id = _data.id;
        asset_name = _name;
        instance = _data.instance;
        ab = _ab;
    }

}
