/*
 * Sets up AdMob banner and interstitial ads through AndroidAdMobController, choosing unit IDs by
 * the static game index. Start creates the banner and sets the interstitial ID, then subscribes to
 * banner events. The Init coroutine adds a keyword, loads the interstitial and shows the banner.
 * BannerPop refreshes the banner every 15 seconds while bannerRefresh is set. Because the banner
 * field is static, every instance and caller works on the same banner.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdScript : MonoBehaviour
{
    public static string version = "1.2.5";


    /// <summary>
    /// game selects the row of adUnitIDCollection that supplies both ad unit IDs.
    /// </summary>
    public static int platform = 1,
                     game = 14;

    public bool bannerRefresh;
    /// <summary>
    /// Null until RequestBanner runs, so bannerHide, bannerShow and refreshBanner called before
    /// that throw, and their catch blocks pass the stack trace on.
    /// </summary>
    public static GoogleMobileAdBanner banner;

    
    public static bool adscriptInit = true;

    /// <summary>
    /// Each row holds the banner unit ID in column 0 and the interstitial unit ID in column 1; the
    /// row index is game.
    /// </summary>
    public static string[,] adUnitIDCollection = new string[,]
    {
	    { "","" }, // none

		{ "ADMOB_BANNER_UNIT_ID_1", "ADMOB_INTERSTITIAL_UNIT_ID_1" }, // ToyCarChallenge-game
		{ "ADMOB_BANNER_UNIT_ID_2", "ADMOB_INTERSTITIAL_UNIT_ID_2" }, // IndianBusDriver-game
		{ "ADMOB_BANNER_UNIT_ID_3", "ADMOB_INTERSTITIAL_UNIT_ID_3" }, // TrainSimLite-game
		{ "ADMOB_BANNER_UNIT_ID_4", "ADMOB_INTERSTITIAL_UNIT_ID_4" }, // BusSurferHK-game
		{ "ADMOB_BANNER_UNIT_ID_5", "ADMOB_INTERSTITIAL_UNIT_ID_5" }, // PoliceVan-game
		{ "ADMOB_BANNER_UNIT_ID_6", "ADMOB_INTERSTITIAL_UNIT_ID_6" }, // DrunkenDriver-game
		{ "ADMOB_BANNER_UNIT_ID_7", "ADMOB_INTERSTITIAL_UNIT_ID_7" }, // DevilRoad-game
		{ "ADMOB_BANNER_UNIT_ID_8", "ADMOB_INTERSTITIAL_UNIT_ID_8" }, // CarTrafficTraffic-game
		{ "ADMOB_BANNER_UNIT_ID_9", "ADMOB_INTERSTITIAL_UNIT_ID_9" }, // TrainSimulatorJourney-game
		{ "ADMOB_BANNER_UNIT_ID_10", "ADMOB_INTERSTITIAL_UNIT_ID_10" }, // EuroTrainSim-game
		{ "ADMOB_BANNER_UNIT_ID_11", "ADMOB_INTERSTITIAL_UNIT_ID_11" }, // StreetDogSim-game
		{ "ADMOB_BANNER_UNIT_ID_12", "ADMOB_INTERSTITIAL_UNIT_ID_12" }, // IndianTrainSim-game
		{ "", "" }, // TowFruitShop 
		{ "ADMOB_BANNER_UNIT_ID_14", "ADMOB_INTERSTITIAL_UNIT_ID_14" }, // HollywoodStuntDriver-game
		{ "ADMOB_BANNER_UNIT_ID_15", "ADMOB_INTERSTITIAL_UNIT_ID_15" }, // CarsAndTraffic-game



		
    };

	public static string[] rateIt = new string[]{
		"",
		"http://play.google.com/store/apps/details?id=com.examplestudio.ToyCarChallenge",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_2",
		"http://play.google.com/store/apps/details?id=com.examplestudio.BusDriverHK",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_4",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_5",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_6",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_7",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_8",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_9",
		"http://play.google.com/store/apps/details?id=com.examplestudio.TrainSimLite",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_11",
		"http://play.google.com/store/apps/details?id=com.examplestudio.EuroTrainSim",
		"",
		"http://play.google.com/store/apps/details?id=com.examplestudio.IndianTrainSim",
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_15"
	};
	
	public static string[] moreGames = new string[]{
		"itms-apps://itunes.apple.com/artist/idARTIST_ID",
		"http://play.google.com/store/apps/developer?id=Example%20Studio",
		""
	};

    void Start()
    {
       
        RequestBanner();
        RequestInterstitial();

        // The subscriptions follow RequestBanner because banner is only assigned there.
        banner.OnFailedLoadingAction += OnFailedLoadingAction;
        banner.OnLoadedAction += OnLoadedAction;
       
    }

    public IEnumerator Init()
    {
        createAdRequestAndroid();
        SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();

        bannerShow();
        // Set after the banner is shown so a BannerPop coroutine started later keeps looping; Init
        // does not start BannerPop itself.
        bannerRefresh = true;

        yield return null;
    }

    public void RequestBanner()
    {

        string adUnitID = adUnitIDCollection[game , 0];
			
        // The controller is initialized with the banner unit ID before the banner is created from
        // it.
        SA_Singleton<AndroidAdMobController>.Instance.Init(adUnitID);

        banner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
    }

    public void RequestInterstitial()
    {
        string adUnitID = adUnitIDCollection[game, 1];
        SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(adUnitID);
   
    }
    
	public void createAdRequestAndroid()
	{
		SA_Singleton<AndroidAdMobController>.Instance.AddKeyword("game");
	}

    public void bannerHide()
    {
        try
        {
            banner.Hide();
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

    public void bannerShow()
    {
        try
        {
            banner.Show();
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

    public void refreshBanner()
    {
        try
        {
            banner.Refresh();
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

    public IEnumerator BannerPop()
    {
        // Clearing bannerRefresh ends the loop only after the current 15 second wait finishes.
        while (bannerRefresh)
        {
            refreshBanner();
            yield return new WaitForSeconds(15f);
        }
        // Two extra frames are yielded after the loop before the coroutine completes.
        yield return null;
        yield return null;
    }

    public void ShowInterstitial()
    {
        try
        {
            SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();

        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }




    void OnLoadedAction(GoogleMobileAdBanner banner)
	{
		// The parameter hides the static field, so this unsubscribes from the banner that raised
		// the event, making the handler run once; it hides the banner if the scene at build index
		// 0 is loaded.
		banner.OnLoadedAction -= OnLoadedAction;
        if (Application.loadedLevel == 0)
        {
            bannerHide();
        }
        
	}

	//Failed Loading
	void OnFailedLoadingAction(GoogleMobileAdBanner banner)
	{
		// Unsubscribing here means no later load failure reaches this handler.
		banner.OnFailedLoadingAction -= OnFailedLoadingAction;
	}

}
