/*
 * Sets up and switches the menu screens of a Unity scene. Init is a plain public method, not a
 * Unity message, so it runs only when something calls it. It hides the loading bar, keeps the
 * device awake, caches menu scripts from fixed MenuList slots, writes first-run option defaults to
 * PlayerPrefs, positions UI elements for the screen's aspect ratio, prepares the ad object, resets
 * the chapter fields on Game, deactivates every menu and the shared bars, and finally draws the
 * main menu. DrawMenu finds a screen's slot by the integer value of MenuType, so MenuList order
 * has to match that enum and the fixed indexes used throughout.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour {
	//ad object
	
	public static AdScript adObject;
	/// <summary>
	/// Slot index equals the integer value of the matching MenuType, for example 0 main menu, 5
	/// store, 13 download list. Slot 5 carries both StoreManager and AssetInstaller on one
	/// GameObject, and Init skips empty slots when deactivating.
	/// </summary>
	public GameObject[] MenuList;
	/// <summary>
	/// Written only by DrawMenu. It holds the screen most recently requested.
	/// </summary>
	public MenuType currentMenu;
	/// <summary>
	/// Holds a single step of history. DrawMenu copies currentMenu here before overwriting it, so
	/// drawing the same menu twice leaves both fields equal.
	/// </summary>
	public MenuType previousMenu;
	
	/// <summary>
	/// Init fills this field and the script fields below from fixed MenuList slots, replacing any
	/// value assigned in the inspector.
	/// </summary>
	public QuickModeMenu quickModeMenu;
	
	
	/// <summary>
	/// Init deactivates the two bars and commonItems. AspectRatioInit repositions both bars and
	/// bannerbg for the device.
	/// </summary>
	public GameObject topBar;
	public GameObject bottomBar;
	public GameObject commonItems;
	public GameObject bannerbg;
	
	/// <summary>
	/// The field shares its type's name, which is why Init writes the static download state through
	/// global::AssetInstaller.
	/// </summary>
	public StoreManager StoreManager;
	public AssetInstaller AssetInstaller;
	public CareerLevelSelections CareerLevelSelections;
	public CareerSelectionMenu CareerSelectionMenu;
	public DownloadList downloadlist;
	public AssetDownloadState downloadState;
	public MainMenu mainmenu;
	
	
	public GameObject LoadingBar;
	public GameObject temp;
	/// <summary>
	/// Init sets this flag to false at the same moment it deactivates LoadingBar, keeping the flag
	/// and the object's active state in step.
	/// </summary>
	public bool loadingBarDisplay;
	
	// Use this for initialization
	public void Init () {
		//we first disable any loading bars
		
		loadingBarDisplay = false;
		// The loading bar is hidden before anything else, so it stays off even if a later step in
		// Init fails.
		LoadingBar.SetActive(false);
		//then, we enable full immersive mode
		SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		// Stops the screen from dimming or locking while the app is open. Without it, the device's
		// own timeout would apply.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		//then, we cache scripts for quick access                        

		quickModeMenu = MenuList[3].GetComponent<QuickModeMenu> ();

		// This must be cached before AspectRatioInit runs, because that method moves
		// mainmenu.ms0bg directly through this field.
		mainmenu = MenuList[0].GetComponent<MainMenu> ();
		
		// The store and the asset installer are two components on the same slot-5 GameObject. That
		// is why AspectRatioInit reaches AssetDetails through MenuList[5] as well.
		StoreManager = MenuList[5].GetComponent<StoreManager> ();
		AssetInstaller = MenuList[5].GetComponent<AssetInstaller> ();
		CareerLevelSelections = MenuList[7].GetComponent<CareerLevelSelections> ();
		CareerSelectionMenu = MenuList[6].GetComponent<CareerSelectionMenu> ();
		// Slot 13 matches DrawMenu's branch for value 13, which draws the same DownloadList
		// component.
		downloadlist = MenuList[13].GetComponent<DownloadList>();
		
		
		
		//then, we initialize sounds and aesthetics
		//we set the player prefs to keep all our information alive.
		
		OptionPlayerPrefsInit();
		// Order matters here. OptionPlayerPrefsInit writes showAd on first launch before
		// AdScriptInit reads it. AspectRatioInit relies on the components cached above and on
		// every MenuList slot it indexes being filled.
		AspectRatioInit ();
		AdScriptInit ();
		//here we init some other variables
		Game.chapteravailable=false;
		// Chapter state on Game is reset on each Init, so a return to this scene starts with no
		// chapter selected.
		Game.chapter = 0;
		Game.chapter_Level = 0;
		
		//then, we disable all menus; the main menu is drawn afterwards
		for (int j =0;j<MenuList.Length;j++) {
			// Uses Unity's object truth test, so both unassigned slots and destroyed objects are
			// skipped instead of throwing.
			if(MenuList[j])
				MenuList[j].SetActive(false);
		}
		
		// Nothing in this class turns the bars or commonItems back on. DrawMenu only calls the
		// screen's DrawScreen.
		topBar.SetActive(false);
		bottomBar.SetActive(false);
		commonItems.SetActive(false);
		
		// The global:: prefix makes the name resolve to the AssetInstaller type rather than the
		// same-named field. That way the static downloadstate is reset no matter which slot-5
		// component is cached.
		global::AssetInstaller.downloadstate = AssetDownloadState.Not_downloading;
		
		// Runs last, after every menu has been deactivated, so only the main menu's own DrawScreen
		// decides what appears. previousMenu receives whatever currentMenu held before Init.
		DrawMenu (MenuType.mainMenu);
	}

	/// <summary>
	/// Uses the static AdScript.adscriptInit flag as a one-shot switch. The first call clears the
	/// flag and may create the ad object. Every later call takes the else path and only quiets the
	/// existing banner.
	/// </summary>
	public void AdScriptInit(){
		// Clearing the flag before the prefab check means a first call made while showAd is 0
		// still consumes the one-time setup.
		if (AdScript.adscriptInit) {
			AdScript.adscriptInit=false;
			if(PlayerPrefs.GetInt("showAd")==1)
			{
				// Loads the prefab from a Resources folder by path and clones it. The cast to
				// GameObject assumes that asset is a GameObject.
				GameObject adInstance = (GameObject)Instantiate(Resources.Load("Assets/AdObject"));
				// Keeps the ad object alive across scene loads, which is what lets later calls
				// reuse the static adObject instead of creating another.
				DontDestroyOnLoad(adInstance);
				adObject=adInstance.GetComponent<AdScript>();
			}
		} else {
			if(PlayerPrefs.GetInt("showAd")==1)
			{
				// Stops automatic banner refreshing before hiding the banner, so the menu screen
				// is left without a visible banner.
				adObject.bannerRefresh=false;
				adObject.bannerHide();
			}
		}
	}

	/// <summary>
	/// Records history, then calls DrawScreen on the component that matches the requested menu.
	/// Example: moving from mainMenu to the store sets previousMenu to mainMenu and currentMenu to
	/// the store, and value 5 reaches StoreManager.DrawScreen on slot 5.
	/// </summary>
	public void DrawMenu(MenuType menuType){
		//this sets the current menu 
		//and we keep the previous one for going back
		previousMenu = currentMenu;
		// Both fields are updated before drawing, so a DrawScreen that reads them sees the new
		// current menu.
		currentMenu = menuType;
		
		// The cast uses the enum's declared integer value. Values with no branch below, such as 10
		// and 11, change only the two history fields and draw nothing.
		int menu = (int)menuType;
		
		//we need to pass in the enum as an int to the array
		if(menu ==0)
			MenuList[menu].GetComponent<MainMenu>().DrawScreen();
		else if(menu == 1)
			MenuList[menu].GetComponent<EngineSelectionMenu>().DrawScreen();
		else if(menu == 2)
			MenuList[menu].GetComponent<CoachSelectionMenu>().DrawScreen();
		else if(menu == 3)
			MenuList[menu].GetComponent<QuickModeMenu>().DrawScreen();
		else if (menu == 4)
			MenuList[menu].GetComponent<OptionsMenu>().DrawScreen();
		else if(menu == 12)
			MenuList[menu].GetComponent<LoadingScreen>().DrawScreen();  
		else if(menu==6)
			MenuList[menu].GetComponent<CareerSelectionMenu>().DrawScreen();
		else if(menu ==7)
			MenuList[menu].GetComponent<CareerLevelSelections>().DrawScreen();
		else if(menu==8)
			MenuList[menu].GetComponent<RouteSelectionMenu>().DrawScreen();
		else if(menu==9)
			MenuList[menu].GetComponent<ExpressModeMenu>().DrawScreen();
		else if(menu==5)
			MenuList[menu].GetComponent<StoreManager>().DrawScreen();
		else if(menu==13)
			MenuList[menu].GetComponent<DownloadList>().DrawScreen();
		else if(menu==14)
			MenuList[menu].GetComponent<DriveSelection>().DrawScreen();
	}
	
	/// <summary>
	/// Picks one of four fixed layouts by comparing Camera.main.aspect (width divided by height)
	/// against rising thresholds. Examples: 4:3 gives 1.333, below 1.34, so the first branch runs.
	/// 3:2 gives 1.5, which reaches the second branch. 16:10 gives 1.6, which reaches the third.
	/// 16:9 gives 1.777, and anything wider falls to the last branch. Elements a branch does not
	/// touch keep the positions saved in the scene.
	/// </summary>
	public void AspectRatioInit(){
		//this function deals with the aspect ratio of the device.
		//the positions are based on an aspect ratio of 1.777 (16:9)
		//if the device differs from this, we change the positions so that
		//the elements stay on screen.
		
		//we do the if statements linearly in a sorted array as follows.
		//1.33, 1.5, 1.6, 1.77
		float aspect = Camera.main.aspect;
		// The narrowest screens get the largest vertical offsets and the tallest scroll areas. The
		// values shrink branch by branch toward the 16:9 layout.
		if(aspect < 1.34f){ //Extreme aspect (both sides are black)
            
			topBar.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 175.0f, 0.0f);
			// Works out to a bar y of -190. The other branches give -100, -68 and -11, so the bars
			// spread further apart as the screen gets narrower.
			bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, (-50.0f+-140.0f), 0.0f);
			
			//Now the banner
			bannerbg.GetComponent<RectTransform>().localScale = new Vector3(26.62683f, 14.46229f, 1.351616f);
			// Banner x is 363 here, against 216, 147 and 30.35 in the wider branches. The banner
			// scale also drops from about 26.6 to 20.0 across the four branches.
			bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(152.0f+211.0f, -2.0f, 0.0f);

			
			// A Vector2 leaves z at 0. This is -600 + -29 = -629, against -559, -524 and -470 in
			// the wider branches.
			mainmenu.ms0bg.localPosition = new Vector2(-11.0f, -600.0f + -29.0f);
			
			//express routes
			MenuList[9].GetComponent<ExpressModeMenu>().oridinaryExpressScroll.localPosition = new Vector2(182.0f, 127.0f);
			// Only this branch and the 3:2 branch move the express-route scroll area. The two
			// wider layouts leave it at its scene values.
			MenuList[9].GetComponent<ExpressModeMenu>().oridinaryExpressScroll.sizeDelta = new Vector2(1034.0f, 706.0f);
			
			
			
			//menu 1 and 2
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonParent.localPosition = new Vector2(259.0f,2.0f);
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.anchoredPosition = new Vector2(-376.0f,-214.8f);
			// The engine and coach lists use matching values in every branch so the two screens
			// line up. Scroll height here is 1093, then 979, 918 and 802.04 as the aspect widens.
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.sizeDelta = new Vector2(429.0f,1093.0f);
			
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonParent.localPosition = new Vector2(259.0f,2.0f);
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.anchoredPosition = new Vector2(-376.0f,-214.8f);
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.sizeDelta = new Vector2(429.0f,1093.0f);
			
			//menu 7

			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.localPosition = new Vector2(136.0f,220.5f);
			// The career list, progress panel and details are adjusted only in the three narrower
			// branches.
			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.sizeDelta = new Vector2(279.0f,508.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().progressParent.localPosition = new Vector2(511.0f,8.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().careerDeets.localPosition = new Vector2(0.0f, 73.0f);
			
			
			//menu 8
			
			MenuList[7].GetComponent<CareerLevelSelections>().squares.localScale = new Vector2(1.62f, 1.62f);
			// Scale and bottom-strip placement for the career level grid are likewise left at
			// scene values in the 16:9 layout.
			MenuList[7].GetComponent<CareerLevelSelections>().bottom.localPosition = new Vector2(530.0f,22.0f);
			
			
			
				//engine and coach
			MenuList[1].GetComponent<EngineSelectionMenu>().engineInfoText.localPosition = new Vector3(0.0f, 71.0f, 0.0f);
			MenuList[2].GetComponent<CoachSelectionMenu>().carSelection.localPosition = new Vector3(380.0f, 81.0f,0.0f);
			
			
			//options
			
			MenuList[4].GetComponent<OptionsMenu>().optionMenu.localPosition = new Vector3(0.0f, 180.0f, 0.0f);
			// The options scroll bar and its background share one height in each branch (963, 823,
			// 772, 652) and one y (-376, -304, -251, -191). The credits pair copies them, so both
			// scroll views match.
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 963.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 963.0f);
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-376.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-376.0f);
			
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 963.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 963.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-376.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-376.0f);
			
			//store
			MenuList[5].GetComponent<StoreManager>().title.GetComponent<RectTransform>().localPosition = new Vector2(0, 504.0f);
			// The same object is written through localPosition here and through anchoredPosition
			// further down this branch. The later write sets x and y again, so the order of these
			// lines decides the result.
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<Transform>().localPosition = new Vector2(0.0f, -131.0f);
			MenuList[5].GetComponent<StoreManager>().Subcategories_optionpage.GetComponent<Transform>().localPosition = new Vector2(0.0f, 93.0f+10.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().anchoredPosition = new Vector2(-36.0f, -294.0f);
			// List size, anchor offset and scale work together. A change to one usually needs the
			// others retuned for this aspect range.
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().sizeDelta = new Vector2(1516.0f, 844.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().localScale = new Vector3(1.246297f, 1.246297f, 1.246297f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-69.0f, -17.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().localScale = new Vector3(1.184142f, 1.184142f, 1.184142f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10.0f, -35.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().localScale = new Vector3(1.282426f, 1.282426f, 1.282426f);
			
			//store->assetinstaller
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localScale = new Vector3 (1.375105f,1.375105f,1.375105f);
			// Only the three narrower branches move the asset installer's detail panel. The 16:9
			// layout keeps the scene values.
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localPosition = new Vector3 (32.363f,14.45f,0);
		}
		else if(aspect < 1.51f) {//(1.5) 3:2 AR (Slight black space on top and bottom)
			
			// The 3:2 layout moves each bar 100 units away from the centre.
			topBar.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 100.0f, 0.0f);
			bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -100.0f, 0.0f);
			
			//Now the banner
			bannerbg.GetComponent<RectTransform>().localScale = new Vector3(23.68636f, 12.86518f, 1.202353f);
			bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(216.0f, -2.0f, 0.0f);
			
			
			
			// The main menu background sits at y -559 for this range.
			mainmenu.ms0bg.localPosition = new Vector2(-11.0f, -559.0f);
			
			
			//choosing route
			MenuList[9].GetComponent<ExpressModeMenu>().oridinaryExpressScroll.localPosition = new Vector2(182.0f, 141.0f);
			MenuList[9].GetComponent<ExpressModeMenu>().oridinaryExpressScroll.sizeDelta = new Vector2(1034.0f, 634.0f);
			
			
			
			
			//menu 1 and 2
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonParent.localPosition = new Vector2(259.0f,-19.0f);					
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.anchoredPosition = new Vector2(-376.0f,-165.0f);					
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.sizeDelta = new Vector2(429.0f,979.0f);
			
			
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonParent.localPosition = new Vector2(259.0f,-19.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.anchoredPosition = new Vector2(-376.0f,-165.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.sizeDelta = new Vector2(429.0f,979.0f);
	
		
			//menu7
			
			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.localPosition = new Vector2(136.0f,223.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.sizeDelta = new Vector2(279.0f,444.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().progressParent.localPosition = new Vector2(511.0f,48.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().careerDeets.localPosition = new Vector2(0.0f, 41.0f);
			
			
				//menu 8
			
			MenuList[7].GetComponent<CareerLevelSelections>().squares.localScale = new Vector2(1.52f, 1.52f);
			MenuList[7].GetComponent<CareerLevelSelections>().bottom.localPosition = new Vector2(530.0f,42.0f);
			
		
			
		//engine and coach
			MenuList[1].GetComponent<EngineSelectionMenu>().engineInfoText.localPosition = new Vector3(0.0f, 50.7f, 0.0f);
			MenuList[2].GetComponent<CoachSelectionMenu>().carSelection.localPosition = new Vector3(380.0f, 61.0f,0.0f);
			
			
			
			//options
			
			MenuList[4].GetComponent<OptionsMenu>().optionMenu.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 823.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 823.0f);
			// Adds 72 to the base offset of -376, giving -304 for both options scroll views.
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-376.0f+72.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-376.0f+72.0f);
			
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 823.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 823.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-376.0f+72.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-376.0f+72.0f);
			
			// The refresh button is placed only in the three wider branches, at x 467 each time.
			// Its y follows the scroll height: -636, then -513, then -423.
			MenuList[4].GetComponent<OptionsMenu>().csRefresh.GetComponent<RectTransform>().localPosition
				= new Vector2(407.0f+60.0f,-636.0f);
			
			//store
			MenuList[5].GetComponent<StoreManager>().title.GetComponent<RectTransform>().localPosition = new Vector2(0, 438.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<Transform>().localPosition = new Vector2(0.0f, -99.0f);
			MenuList[5].GetComponent<StoreManager>().Subcategories_optionpage.GetComponent<Transform>().localPosition = new Vector2(0.0f, 104.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().anchoredPosition = new Vector2(-33.0f, -301.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().sizeDelta = new Vector2(1516.0f, 864.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().localScale = new Vector3(1.23598f, 1.23598f, 1.23598f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-66.0f, -17.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().localScale = new Vector3(1.193889f, 1.193889f, 1.193889f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10.0f, -5.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().localScale = new Vector3(1.278873f, 1.278873f, 1.278873f);
	
			
			//store->assetinstaller
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localScale = new Vector3 (1.2276f,1.2276f,1.2276f);
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localPosition = new Vector3 (14.0f,9.0096f,0);
		}
		else if(aspect < 1.61f){ //1.61 (1.6) 16:10 AR (Slight black space on top and bottom)
            // The 16:10 layout narrows the bar gap to 60 above and 68 below centre.
            topBar.GetComponent<RectTransform>().localPosition = new Vector3 (0.0f, 60.0f, 0.0f);
            bottomBar.GetComponent<RectTransform>().localPosition = new Vector3 (0.0f, -68.0f, 0.0f);
            //Now the banner

            bannerbg.GetComponent<RectTransform>().localScale = new Vector3(22.301f, 12.112f, 1.132f);
            // Banner x works out to 147.
            bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(27.0f+120.0f, 2.0f, 0.0f);


            // The main menu background sits at y -524 for this range.
            mainmenu.ms0bg.localPosition = new Vector2(-11.0f,-524.0f);

			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonParent.localPosition = new Vector2(259.0f, -32.0f);
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.anchoredPosition = new Vector2(-376.0f, -148.0f);
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.sizeDelta = new Vector2(429.0f, 918.0f);
			
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonParent.localPosition = new Vector2(259.0f, -32.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.anchoredPosition = new Vector2(-376.0f, -148.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.sizeDelta = new Vector2(429.0f, 918.0f);
			
			
			//menu7
			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.localPosition = new Vector2(136.0f,223.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().ourAwesomeList.sizeDelta = new Vector2(279.0f,413.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().progressParent.localPosition = new Vector2(511.0f,38.0f);
			MenuList[6].GetComponent<CareerSelectionMenu>().careerDeets.localPosition = new Vector2(0.0f, 26.0f);


			MenuList[7].GetComponent<CareerLevelSelections>().squares.localScale = new Vector2(1.39f, 1.39f);
			// The level-grid scale of 1.39 lies between 1.52 for 3:2 and the scene value used at
			// 16:9.
			MenuList[7].GetComponent<CareerLevelSelections>().bottom.localPosition = new Vector2(530.0f, 54.0f);
			
				
			//engine and coach
			MenuList[1].GetComponent<EngineSelectionMenu>().engineInfoText.localPosition = new Vector3(0.0f, 37.3f, 0.0f);
			MenuList[2].GetComponent<CoachSelectionMenu>().carSelection.localPosition = new Vector3(380.0f, 50.0f,0.0f);
			
			
			
			//options
			
			MenuList[4].GetComponent<OptionsMenu>().optionMenu.localPosition = new Vector3(0.0f, 59.0f, 0.0f);
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 772.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 772.0f);
			// The options scroll views move up to -251 as their height drops to 772.
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-251.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-251.0f);
			
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 772.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 772.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-251.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-251.0f);
			
			MenuList[4].GetComponent<OptionsMenu>().csRefresh.GetComponent<RectTransform>().localPosition
				= new Vector2(407.0f+60.0f,-513.0f);
			
			
			
			//store
			MenuList[5].GetComponent<StoreManager>().title.GetComponent<RectTransform>().localPosition = new Vector2(0, 416.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<Transform>().localPosition = new Vector2(0.0f, -60.0f);
			// Gives 83, against 103 in the narrowest branch, 104 for 3:2 and 22 for 16:9.
			MenuList[5].GetComponent<StoreManager>().Subcategories_optionpage.GetComponent<Transform>().localPosition = new Vector2(0.0f, 93.0f-10.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().anchoredPosition = new Vector2(-32.0f, -229.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().sizeDelta = new Vector2(1516.0f, 734.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().localScale = new Vector3(1.244516f, 1.244516f, 1.244516f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-71.0f, -18.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().localScale = new Vector3(1.200167f, 1.200167f, 1.200167f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-53.0f, -4.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().localScale = new Vector3(1.223012f, 1.223012f, 1.223012f);
			
			
			//store->assetinstaller
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localScale = new Vector3 (1.14f,1.14f,1.14f);
			MenuList[5].GetComponent<AssetInstaller>().AssetDetails.transform.localPosition = new Vector3 (7.0f,6.0f,0);

            
        }else{//the normal 1.777
				
			// The 16:9 layout is the reference the scene was built for. The top bar returns to y 0
			// and the bottom bar goes to -11.
			topBar.GetComponent<RectTransform>().localPosition = new Vector3 (0.0f, (0.0f), 0.0f);
			bottomBar.GetComponent<RectTransform>().localPosition = new Vector3 (0.0f, (-50.0f + 39.0f), 0.0f);
			bannerbg.GetComponent<RectTransform>().localScale = new Vector3(20.012f, 10.86f, 1.015f);
			bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(30.35f, 2.0f, 0.0f);
			
			// The main menu background sits at y -470, the highest of the four branches.
			mainmenu.ms0bg.localPosition = new Vector2(-11.0f,-470.0f);
			
			
			//engine and coach
			MenuList[1].GetComponent<EngineSelectionMenu>().engineInfoText.localPosition = new Vector3(0.0f, 15.9f, 0.0f);
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonParent.localPosition = new Vector2(259.0f, -19.0f - 33.0f);
			// Gives an anchored y of -115. The button parent goes to -52, keeping engine and coach
			// in line with each other.
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.anchoredPosition = new Vector2(-376.0f + 0.0f, -165.0f + 50.0f);
			// This shortest list height fits the shortest screen height relative to width.
			MenuList[1].GetComponent<EngineSelectionMenu>().engineButtonScroll.sizeDelta = new Vector2(429.0f, 802.04f);
			
			MenuList[2].GetComponent<CoachSelectionMenu>().carSelection.localPosition = new Vector3(380.0f, 20.0f,0.0f);
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonParent.localPosition = new Vector2(259.0f, -19.0f - 33.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.anchoredPosition = new Vector2(-376.0f + 0.0f, -165.0f + 50.0f);					
			MenuList[2].GetComponent<CoachSelectionMenu>().coachButtonScroll.sizeDelta = new Vector2(429.0f, 802.04f);
			
			
			
			//options
			
			MenuList[4].GetComponent<OptionsMenu>().optionMenu.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 652.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 652.0f);
			MenuList[4].GetComponent<OptionsMenu>().scrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-191.0f);
			MenuList[4].GetComponent<OptionsMenu>().ScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-191.0f);
			
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().sizeDelta = new Vector2(44.0f, 652.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(1178.5f, 652.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBar.GetComponent<RectTransform>().localPosition = new Vector2(568.0f,-191.0f);
			MenuList[4].GetComponent<OptionsMenu>().CreditsScrollBackground.GetComponent<RectTransform>().localPosition = new Vector2(-43.5f,-191.0f);
			
			// Gives x 467 and y -423, matching the 652-high scroll views set just above.
			MenuList[4].GetComponent<OptionsMenu>().csRefresh.GetComponent<RectTransform>().localPosition = new Vector2(407.0f+60.0f,-423.0f);
			
			//store
			MenuList[5].GetComponent<StoreManager>().title.GetComponent<RectTransform>().localPosition = new Vector2(0, 509.0f-157.0f);
			// Works out to y 0, the scene-relative origin for the categories in this layout.
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<Transform>().localPosition = new Vector2(0.0f, -131.0f+131.0f);
			MenuList[5].GetComponent<StoreManager>().Subcategories_optionpage.GetComponent<Transform>().localPosition = new Vector2(0.0f, 22.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().anchoredPosition = new Vector2(-34.0f, -175.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().sizeDelta = new Vector2(1516.0f, 650.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryList.GetComponent<RectTransform>().localScale = new Vector3(1.249367f, 1.249367f, 1.249367f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-71.0f, -18.0f);
			MenuList[5].GetComponent<StoreManager>().buttonCategoryParent.GetComponent<RectTransform>().localScale = new Vector3(1.200167f, 1.200167f, 1.200167f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-79.0f, 43.0f);
			MenuList[5].GetComponent<StoreManager>().categoriesParent.GetComponent<RectTransform>().localScale = new Vector3(1.194628f, 1.194628f, 1.194628f);
			// Only the 16:9 layout moves the category text, to x -721.
			MenuList[5].GetComponent<StoreManager>().categoryText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1721.0f+1000.0f,-115.0f);
			
		}
	}
	
	
	/// <summary>
	/// Writes default options only on the very first run. The presence of the initPref1 key marks
	/// that defaults already exist, so choices a player saves later are never overwritten here.
	/// </summary>
	public void OptionPlayerPrefsInit(){//this deals with the options menu state
        // HasKey checks presence, not value, so setting initPref1 to any number would skip these
        // defaults.
        if (PlayerPrefs.HasKey("initPref1") == false) {
			// The marker is written first, together with the defaults that follow in the same
			// pass.
			PlayerPrefs.SetInt ("initPref1", 1);
			//The ad
			PlayerPrefs.SetInt ("showAd", 1);
			//gameplay options
			PlayerPrefs.SetInt ("gameplay0", 0);
			// Of the six gameplay flags, only gameplay1 starts at 1.
			PlayerPrefs.SetInt ("gameplay1", 1);
			PlayerPrefs.SetInt ("gameplay2", 0);
			PlayerPrefs.SetInt ("gameplay3", 0);
			PlayerPrefs.SetInt ("gameplay4", 0);
			PlayerPrefs.SetInt ("gameplay5", 0);
			//graphics
			PlayerPrefs.SetInt ("graphics", 1);
			//sound
			PlayerPrefs.SetFloat ("sound0", 0.7f);
			// Both sound levels start at 0.7, written as floats. They should be read back with
			// GetFloat.
			PlayerPrefs.SetFloat ("sound1", 0.7f);
			//cameras
			for(int i=0;i<9;i++)
			PlayerPrefs.SetInt("camera"+i,1);
			//drive options
			PlayerPrefs.SetInt ("gamedata_weather", 0);
			// The loop just above writes camera0 through camera8, nine keys, each set to 1.
			PlayerPrefs.SetInt ("gamedata_time", 0);
			PlayerPrefs.SetInt ("FromRoutes", 0);
			// Routes start at FromRoutes 0 and ToRoutes 3.
			PlayerPrefs.SetInt ("ToRoutes", 3);
			PlayerPrefs.SetInt ("gamedata_engine", 0);
			PlayerPrefs.SetInt ("gamedata_coach", 0);
			// gamedata_noc starts at 4. The engine and coach choices start at index 0.
			PlayerPrefs.SetInt ("gamedata_noc", 4);
			// DownloadRange starts at 0 with the other drive defaults.
			PlayerPrefs.SetInt ("DownloadRange", 0);
			Debug.Log("mark");
		}
		
	}
}
