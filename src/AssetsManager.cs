/*
 * Downloads and stores asset bundles chosen by their index in asset_bundles_temp, and keeps an XML
 * list of bundle entries. Start restores localXML from PlayerPrefs through syncLocalXML and parses
 * it into current_asset_bundles. downloadWhatsRequired fetches the online list into
 * online_asset_bundles and sets isInitialized. LoadAsset(i) fetches the bundle at entry i's link,
 * loads the GameObject named by its label and saves the bytes as assets/<label>.assetBundles under
 * persistentDataPath; LoadAssetFromLocal reads that file back. Both report through
 * downloadResultEvent with result.id set to the index, while status and percentage collect
 * progress for display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using UnityEngine.UI;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML shape of one bundle entry, mapped to the elements Link, Version, ChangeLog and Label.
/// </summary>
[XmlRootAttribute("AssetItem")]
public class AssetType
{
    [XmlElementAttribute("Link")]
    public string link;

    [XmlElementAttribute("Version")]
    public int version;

    [XmlElementAttribute("ChangeLog")]
    public string changes;

    [XmlElementAttribute("Label")]
    public string label;
}

/// <summary>
/// Component copy of an AssetType so entries can live on scene objects. setValues copies the four
/// fields in, and getValue returns a new AssetType on each call.
/// </summary>
[SerializeField]
public class AssetTypeMono :MonoBehaviour
{
    [SerializeField]
    public string link;
    [SerializeField]
    public int version;
    [SerializeField]
    public string changes;
    [SerializeField]
    public string label;

	void Start () {
		
	}

    public void setValues(AssetType at)
    {
        link = at.link;
        version = at.version;
        changes = at.changes;
        label = at.label;



    }
    public AssetType getValue()
    {
        AssetType at = new AssetType();

        at.link = link;
        at.version = version;
        at.changes = changes;
        at.label = label;
        return at;
    }
}


public class AssetsManager : MonoBehaviour
{


    /// <summary>
    /// Raised with a DownloadResultData whose id is the asset_bundles_temp index; success stays
    /// false on every error path.
    /// </summary>
    public delegate void DownloadResult(DownloadResultData result);
    public event DownloadResult downloadResultEvent;

	public AssetType[] current_asset_bundles;
	public AssetType[] online_asset_bundles;
    /// <summary>
    /// Address of the online list read by downloadWhatsRequired.
    /// </summary>
    public string online_XML_URL = "http://assets.example/OnlineAssets/OnlineAssetProject/Android/AssetVersions.txt"; 
    [SerializeField]
    public List<AssetType> asset_bundles = new List<AssetType>();
    [SerializeField]
    public List<AssetTypeMono> asset_bundles_temp = new List<AssetTypeMono>();

	public AssetBundle[] AssetBundles;

	/// <summary>
	/// XML text of the current bundles, mirrored to the PlayerPrefs key "XMLString" by
	/// syncLocalXML.
	/// </summary>
	public string localXML;
	public bool isInitialized;
	public AssetBundle assetBundle;
    /// <summary>
    /// Log text that grows with each step; WrapperClass displays it next to percentage.
    /// </summary>
    public string status;
    public bool flag;

     

    void Start()
    {

        // Runs first so localXML holds the stored copy, if one exists, before it is parsed.
        syncLocalXML();
        current_asset_bundles = Deserialize<AssetType[]>(localXML);

     
        Initialize();
    }

	public void Initialize ()
	{

	}


	// Update is called once per frame
	void Update () {
		
	}


    /// <summary>
    /// With store true, localXML is written to PlayerPrefs. Otherwise a stored value replaces
    /// localXML, or, when none exists yet, the current localXML is saved as the first copy.
    /// </summary>
    public void syncLocalXML(bool store = false)
    {

        if (store)
        {
            PlayerPrefs.SetString("XMLString", localXML);
        }
        else
        {
            if (PlayerPrefs.HasKey("XMLString"))
            {
                localXML = PlayerPrefs.GetString("XMLString");
            }
            else
            {
                PlayerPrefs.SetString("XMLString", localXML);
            }

        }
    }
    public float percentage;
    public IEnumerator downloadWhatsRequired()
    {
        WWW www = new WWW(online_XML_URL);
        if (www.isDone != true)
            yield return www;

        // A failed download is only logged. Parsing still runs on the returned text, and any
        // exception from it is recorded in status.
        if (www.error != null)
        {
            status += "\nError Downloading XML";
        }
        try
        {


            online_asset_bundles = Deserialize<AssetType[]>(www.text);
            isInitialized = true;
            status += "\nSerialized" + online_asset_bundles[0].label;


        }
        catch (System.Exception e)
        {
            status += "\nSerialize  error" + e.StackTrace;

        }



        yield return null;
    }

    /// <summary>
    /// DTDs are skipped and no resolver is set, so the reader loads no external entities or
    /// documents referenced by the XML.
    /// </summary>
    public static T Deserialize<T>(string xml)
    {
        T theObject = default(T);
        XmlSerializer xs = new XmlSerializer(typeof(T));
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.XmlResolver = null;

        using (System.IO.TextReader reader = new System.IO.StringReader(xml))
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            theObject = (T)xs.Deserialize(xmlReader);
        }

        return theObject;
    }

    /// <summary>
    /// Serialization
    /// </summary>
    public static string Serialize(System.Object obj)
    {
        StringBuilder sb = new StringBuilder();
        // The serializer is built from the runtime type of obj, not the declared parameter type.
        XmlSerializer xs = new XmlSerializer(obj.GetType());
        using (System.IO.TextWriter writer = new System.IO.StringWriter(sb))
        {
            xs.Serialize(writer, obj);
        }

        return sb.ToString();
    }



    /// <summary>
    /// Order matters here. The GameObject is loaded before the bytes are saved, and a save failure
    /// reports success false and unloads the bundle before a success is ever reported.
    /// </summary>
    public IEnumerator LoadAsset(int i)
    {
        status += "\nload:"+ asset_bundles_temp[i].link;
        DownloadResultData result = new DownloadResultData();
       
        Debug.Log((int)percentage);
        result.id = i;
        using (WWW www = new WWW(asset_bundles_temp[i].link))
        {


            while (!www.isDone)
            {
                // progress runs from 0 to 1, so percentage runs from 0 to 100; 0.45 shows as 45.
                percentage = www.progress * 100;
                Debug.Log((int)percentage);
                yield return null;
            }



            if (www.error != null)
            {
                status += "\nAsset loading Error";
                if (downloadResultEvent != null)
                {
                    downloadResultEvent(result);

                }

                // The event fires with success false before the throw, so subscribers learn of the
                // failure even though the coroutine ends with an exception.
                throw new System.Exception("WWW download had an error:" + www.error);

            }

            status += "\ndownload complete" + www.isDone;
            AssetBundle bundle = www.assetBundle;
       // The field keeps pointing at this bundle after the Unload below.
       assetBundle=  bundle;
    
            status += "\nloaded from web";
            AssetBundleRequest request = bundle.LoadAssetAsync(asset_bundles_temp[i].label, typeof(GameObject));
            yield return request;

			if (!SaveDownloadedAsset(www, asset_bundles_temp[i].label))
			{
				if (downloadResultEvent != null)
				{

					downloadResultEvent(result);
				}
				bundle.Unload(false);
				yield break;
			}

            status += "\nAsset loaded" + asset_bundles_temp[i].label;
            flag = true;
			if (downloadResultEvent != null)
			{
				result.asset = (GameObject)request.asset;
				result.success = true;
				downloadResultEvent(result);

			}

            // Unload(false) frees the bundle while the GameObject handed to subscribers stays
            // alive.
            bundle.Unload(false);

        }
    }



	public IEnumerator LoadAssetFromLocal(int index)
	{
     
		DownloadResultData result = new DownloadResultData();
		result.id = index;

		string path = "file://" + Application.persistentDataPath + "/assets/" + asset_bundles_temp[index].label + ".assetBundles";
		using (WWW www = new WWW(path)) {
			yield return www;
			if (www.error != null)
			{

				if (downloadResultEvent != null)
				{
					downloadResultEvent(result);
				}


				throw new System.Exception ("WWW download had an error:" + www.error);
				
			}
			AssetBundle bundle = www.assetBundle;
			AssetBundleRequest request = bundle.LoadAssetAsync (asset_bundles_temp[index].label , typeof(GameObject)) ;
			yield return request;

			if (downloadResultEvent != null) {
				result.asset = (GameObject)request.asset;
				result.success = true;
				downloadResultEvent(result);
			}

			bundle.Unload(false);

		}

	}



    /**
     *  Save to local. 
     */

    public bool SaveDownloadedAsset(WWW www, string asset_name) 
    {
        // Writes the downloaded bytes to persistentDataPath/assets/<asset_name>.assetBundles,
        // creating the folder first. Any exception yields false, and status shows how far the save
        // got.
        try
        {
            status += "\nEntered save";
            if (!Directory.Exists(Application.persistentDataPath + "/assets/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/assets/");
                status += "\ncreate new folder";
            }

        string filePath = Application.persistentDataPath + "/assets/" + asset_name + ".assetBundles";
        byte[] bytes = www.bytes;

           
                status += "\n before write";
                File.WriteAllBytes(filePath, bytes);
                status += "\n after write";

            Debug.Log("Saved to local");
            return true;
        }
        catch(System.Exception)
        {
            return false;
        }
    }
    /*
    *  Asset Management
    */
    
    public bool deleteLocalData(int index)
    {
        // Uses the same path layout as SaveDownloadedAsset, keyed by label. File.Delete ignores a
        // missing file, so false means the delete itself failed.
        string filePath = Application.persistentDataPath + "/assets/"  + asset_bundles_temp[index].label + ".assetBundles";
        try
        {
            File.Delete(filePath);
        }
        catch (System.Exception)
        {
            return false;
        }
        return true; 
    }

    public CheckResult checkIfExists(int index)
    {
        string filePath = Application.persistentDataPath + "/assets/" + asset_bundles_temp[index].label + ".assetBundles";
        Debug.Log("Path:" + filePath);
        // Unlike AssetBundleDownload.checkIfExists, no exception handling wraps this test.
        if (File.Exists(filePath))
        {
            return CheckResult.downloaded;
        }
        else
        {
            return CheckResult.not_downloaded;
        }
    }

}

/// <summary>
/// Result of AssetsManager loads. The constructor sets success false, asset null and id -1 until a
/// loader fills them in.
/// </summary>
public class DownloadResultData
{
    public GameObject asset;
    public bool success;
    public int id;

    public DownloadResultData()
    {
        success = false;
        asset = null;
        id = -1;
    }
}
