/*
 * Looks up named scene objects when the component starts and keeps their components in static
 * fields, giving other code shared access once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuITS : MonoBehaviour
{

    public static TierData tierData;
    public static BaseData baseData;
    public static AssetBundleDownload assetBundleDownload;
    public static AllAssetManager allAssetManager;
    public static DownloadManager DownloadManager;
    public static AssetBundleClass GameInfoAssetBundle;
    public static ComingSoonData csd_global = null;

    public static UIManager uiManager = null;

    // Start is called before the first frame update
    void Start()
    {
        // Find returns null when no active object has that name, so the GetComponent call would
        // then throw.
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        uiManager.Init();
        tierData = GameObject.Find("TierData").GetComponent<TierData>();
        tierData.Init();
        baseData = GameObject.Find("BaseData").GetComponent<BaseData>();
    }
}
