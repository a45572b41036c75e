/*
 * Manages asset bundle requests, both from the network and from files saved on the device. Each
 * request is served by a DownloadInstance component on a new GameObject. downloadAsset and
 * loadFromLocal create that instance, add it to InstanceList, subscribe OnDownloadComplete or
 * OnLoadComplete, and start its load coroutine on this component. loadFromLocal first looks in
 * assetsCache and, on a match, serves the asset through loadFromCache instead. The completion
 * handlers rename the asset, keep Manual bundles in assetsCache, pass the result to
 * downloadResultEvent, unload Temporary and Permanent bundles and destroy the instance;
 * removeFromList drops finished requests and raises DownloadResultCompletedEvent once none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System.Xml.Serialization;



public class AssetBundleDownload : MonoBehaviour
{


    /// <summary>
    /// Raised by loadFromCache and by both completion handlers for successes and failures alike, so
    /// subscribers must check success before using asset.
    /// </summary>
    public delegate void DownloadResult(DownloadResultDataNew result);
    public event DownloadResult downloadResultEvent;
    /// <summary>
    /// Raised from removeFromList whenever InstanceList is empty after its removal pass.
    /// </summary>
    public delegate void DownloadResultCompleted();
    public event DownloadResultCompleted DownloadResultCompletedEvent;

    /// <summary>
    /// Requests still in flight. removeFromList matches entries by abc.id, which the instance's
    /// load coroutine sets on its first step, or which loadFromCache sets directly.
    /// </summary>
    public List<DownloadInstance> InstanceList = new List<DownloadInstance>();


    /// <summary>
    /// Bundles kept loaded for reuse; only Manual-type results are added. Lookups test whether the
    /// bundle's first asset path contains the requested asset_name. For example, asking for
    /// "engine1" matches a bundle whose first name is "assets/trains/engine1.prefab".
    /// </summary>
    public List<AssetBundle> assetsCache = new List<AssetBundle>();
    public GameObject g;
    /// <summary>
    /// Label appended to asset names by the completion handlers. Every request overwrites it, so
    /// the value appended is the one from the most recent downloadAsset or loadFromLocal call.
    /// </summary>
    public string typeS = string.Empty;
    private int counter = 0;


    void Start()
    {
    }


    void Update()
    {



    }

    public void downloadAsset(AssetBundleClass _abc, BundleType _type = BundleType.Permanent)
    {
        GameObject child = new GameObject(_abc.asset_name);
        DownloadInstance instance = child.AddComponent<DownloadInstance>();
        instance.bundleType = _type;



        // The first download sets typeS to "web0" and counter to 1; the next one gives "web1".
        InstanceList.Add(instance); typeS = "web" + counter;
        ++counter;
        instance.downloadResultEvent += OnDownloadComplete;
        if (_type == BundleType.Temporary)
        {
            // Temporary bundles get 12 seconds without new bytes before DownloadInstance gives up,
            // instead of its default of 5.
            StartCoroutine(instance.LoadAsset(_abc, 12f));
        }
        else
        {
            StartCoroutine(instance.LoadAsset(_abc));
        }
    }

    public void loadFromLocal(AssetBundleClass _abc, BundleType _type = BundleType.Permanent)
    {
        bool foundInCache = false;
        for (int i = 0; i < assetsCache.Count; i++)
        {
            Debug.Log("cached asset:" + assetsCache[i].GetAllAssetNames()[0]);
            if (assetsCache[i].GetAllAssetNames()[0].Contains(_abc.asset_name))
            {
                // A cached match is served through loadFromCache without reading any file, and the
                // loop stops at the first hit.
                StartCoroutine(loadFromCache(_abc, assetsCache[i]));
                foundInCache = true;
                break;
            }

        }

        if (!foundInCache)
        {
            // With no cached match, a fresh DownloadInstance reads the saved bundle file and
            // reports through OnLoadComplete.
            GameObject child = new GameObject(_abc.asset_name);
            DownloadInstance instance = child.AddComponent<DownloadInstance>();

            instance.bundleType = _type;
            typeS = "local";

            InstanceList.Add(instance);
            instance.downloadResultEvent += OnLoadComplete;
            StartCoroutine(instance.LoadAssetFromLocal(_abc));
        }


    }


    /// <summary>
    /// Serves a request from an already loaded bundle, shaping the result like a normal load so
    /// subscribers and removeFromList treat it the same way.
    /// </summary>
    private IEnumerator loadFromCache(AssetBundleClass _abc, AssetBundle _cache)
    {
        GameObject child = new GameObject(_abc.asset_name);

        DownloadInstance instance = child.AddComponent<DownloadInstance>();
        // The instance is registered so removeFromList can find it. abc is set here because no
        // DownloadInstance coroutine runs to set it.
        InstanceList.Add(instance);
        instance.abc = _abc;

        DownloadResultDataNew result = new DownloadResultDataNew(_abc.asset_name);
        result.success = true;
        result.id = _abc.id;

        AssetBundleRequest abr = _cache.LoadAssetAsync(_abc.asset_name);

        while (!abr.isDone)
        {
            yield return null;
        }

        result.instance = instance.gameObject;
        result.asset = (GameObject)abr.asset;
        // The cached bundle is handed out but not unloaded, since it stays in assetsCache for
        // later requests.
        result.ab = _cache;


        yield return null;
        if (downloadResultEvent != null)
        {
            downloadResultEvent(result);
        }
        // Four frames pass after subscribers receive result.instance before the entry is removed
        // and its GameObject destroyed.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        removeFromList(result);

        Destroy(instance.gameObject);

        yield return null;
    }

    /// <summary>
    /// Handles results of DownloadInstance.LoadAsset: it finishes successful loads and, for
    /// failures, tries the cache before forwarding.
    /// </summary>
    public void OnDownloadComplete(DownloadResultDataNew _drd)
    {
        if (_drd.success)
        {
            // With subscribers, a name such as "engine1web" (LoadAsset already appended "web")
            // becomes "engine1webduplicateweb0" when typeS is "web0".
            _drd.asset.name += "duplicate";
            if (downloadResultEvent != null)
            {
                _drd.asset.name += typeS;
                // Manual bundles are cached only when someone is subscribed. They fall through
                // both unload branches below, so they stay loaded.
                if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Manual)
                {
                    assetsCache.Add(_drd.ab);
                }
             
                downloadResultEvent(_drd);

            }

            // Unloading comes after the event, so subscribers get the asset first. Unload(true)
            // also destroys objects loaded from the bundle, including that asset; Unload(false)
            // frees the bundle but leaves the loaded asset alive.
            if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Temporary)
            {
                _drd.ab.Unload(true);
            }
            else if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Permanent)
            {
                _drd.ab.Unload(false);
            }
            removeFromList(_drd);

        }
        else
        {
            // alreadyExists means creating the bundle returned null. A cached bundle whose first
            // asset path contains the name can then satisfy the request, turning it into a success
            // with that bundle's asset.
            if (_drd.alreadyExists)
            {
                for (int i = 0; i < assetsCache.Count; i++)
                {
                    if (assetsCache[i].GetAllAssetNames()[0].Contains(_drd.asset_name))
                    {
                       
                        _drd.asset = (GameObject)assetsCache[i].LoadAsset(string.Empty + _drd.asset_name);
                        _drd.ab = assetsCache[i];
                        _drd.success = true;

                        break;
                    }

                }
            }
            // The result is forwarded whether or not the cache lookup succeeded.
            if (downloadResultEvent != null)
            {
              
                downloadResultEvent(_drd);
            }
            removeFromList(_drd);
        }

        // The handler detaches before destroying. _drd.instance is the instance's GameObject, so
        // Destroy removes the component along with it.
        _drd.instance.GetComponent<DownloadInstance>().downloadResultEvent -= OnDownloadComplete;

        Destroy(_drd.instance);



    }


    /// <summary>
    /// Counterpart of OnDownloadComplete for results of LoadAssetFromLocal, with the same renaming,
    /// caching and unloading by bundle type.
    /// </summary>
    public void OnLoadComplete(DownloadResultDataNew _drd)
    {
        if (_drd.success)
        {


            _drd.asset.name += "duplicate";
            if (downloadResultEvent != null)
            {
                _drd.asset.name += typeS;
                if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Manual)
                {
                    assetsCache.Add(_drd.ab);
                }
                downloadResultEvent(_drd);

               
            }

            if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Temporary)
            {
                _drd.ab.Unload(true);
            }
            else if (_drd.instance.GetComponent<DownloadInstance>().bundleType == BundleType.Permanent)
            {
                _drd.ab.Unload(false);
            }


            removeFromList(_drd);
        }
        else
        {
            if (_drd.alreadyExists)
            {
                Debug.Log("assert already exist");
				for (int i = 0; i < assetsCache.Count; i++)
				{

					if (assetsCache [i].GetAllAssetNames () [0].Contains (_drd.asset_name))
					{
                        _drd.asset=(GameObject)assetsCache[i].LoadAsset(_drd.asset_name);
                        Debug.Log("asset found"+_drd.asset.name+ _drd.asset.transform.childCount);
                        _drd.ab = assetsCache[i];
                        _drd.success = true;

                        break;
					}

				}
             }


            if (downloadResultEvent != null)
            {
                downloadResultEvent(_drd);
               
            }
            removeFromList(_drd);
        }
        _drd.instance.GetComponent<DownloadInstance>().downloadResultEvent-= OnLoadComplete;
		Destroy (_drd.instance);
    }


    /// <summary>
    /// Returns true only when the bundle file exists at the path checkIfExists builds.
    /// </summary>
    public bool checkIfLocal(AssetBundleClass _abc)
    {

        if (checkIfExists(_abc) == CheckResult.downloaded)
        {
            return true;
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// local_link is concatenated directly, so it must end in a slash to act as a folder. For
    /// example, "trains/" and "engine1" give persistentDataPath/assets/trains/engine1.assetBundles.
    /// </summary>
    public bool deleteLocalData(AssetBundleClass _abc)
    {
        string filePath = Application.persistentDataPath + "/assets/" + _abc.local_link + _abc.asset_name + ".assetBundles";
        try
        {
            File.Delete(filePath);
        }
        catch (System.Exception)
        {
            return false;
        }
        // File.Delete does not throw for a missing file, so true is returned then as well; false
        // means the delete itself failed.
        return true;
    }
    public bool deleteAllData()
    {
        return true;
    }
    /// <summary>
    /// Uses the same path layout as deleteLocalData, and any exception while checking counts as not
    /// downloaded.
    /// </summary>
    private CheckResult checkIfExists(AssetBundleClass _abc)
    {
        string filePath = Application.persistentDataPath + "/assets/"  + _abc.local_link +  _abc.asset_name + ".assetBundles";


        try
        {

            if (File.Exists(filePath))
            {
                return CheckResult.downloaded;
            }
            else
            {
                return CheckResult.not_downloaded;
            }
        }
        catch (System.Exception)
        {
            return CheckResult.not_downloaded;
        }
    }

    /// <summary>
    /// Removes entries whose abc.id equals the result's id. It then raises
    /// DownloadResultCompletedEvent if the list is empty, even when this call removed nothing.
    /// </summary>
    public void removeFromList(DownloadResultDataNew _drd)
    {
        for (int i = 0; i < InstanceList.Count; i++)
        {
            if (InstanceList[i].abc.id == _drd.id)
            {
                InstanceList.RemoveAt(i);
            }


        }

        if (InstanceList.Count == 0 && DownloadResultCompletedEvent != null)
        {
            DownloadResultCompletedEvent();
        }
    }
    /// <summary>
    /// StopAllCoroutines also halts the load coroutines, because downloadAsset, loadFromLocal and
    /// loadFromCache start them on this component. DownloadResultCompletedEvent is not raised here.
    /// </summary>
    public void stopAllDownloads()
    {


        for (int i = 0; i < InstanceList.Count; i++)
        {
    if (downloadResultEvent != null)
    {
        InstanceList[i].downloadResultEvent -= OnDownloadComplete;

    }
			Destroy (InstanceList [i].gameObject);

        }
		InstanceList.Clear ();
		StopAllCoroutines ();

    }
/// <summary>
/// Unload(true) also destroys assets loaded from each cached bundle, and null entries are skipped
/// before the list is emptied.
/// </summary>
public void removeFromMemory()
	{

		for (int i = 0; i < assetsCache.Count; i++)
		{
			if (assetsCache [i] != null) {
				Debug.Log("cleared memory of bundle"+assetsCache[i].GetAllAssetNames()[0]);
				assetsCache [i].Unload (true);
			}

		}
		assetsCache.Clear ();

	}

}
