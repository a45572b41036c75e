/*
 * Drives the store screen: a strip of three randomly featured assets, a set of category buttons,
 * and a two-column grid listing every asset of the chosen category with a FREE, INSTALLED or
 * UPDATE status. DrawScreen either rebuilds the store from scratch, via ClearScreen, Init and
 * TopDownloadList, or, when arriving from another menu, just reshows the asset details page. The
 * featured strip and the grid fetch each entry the same way: ButtonCount sets Button_Count,
 * CategoryAssets loads the shared Assets field, and AssetClass fills AssetName, so these must run
 * in that order before an entry is drawn. Clicking an entry hands its asset to the installer
 * screen, and BackButton, reached from the top bar or Escape, steps back according to the current
 * menu type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class StoreManager : MonoBehaviour {

	public RectTransform buttonCategoryList;
	public GameObject title;
	public GameObject categoriesParent;
	public RectTransform buttonCategoryParent, buttonCategoryParentList, categoryText;

	public TopBar topBar;
	public BottomBar bottomBar;
	public Button[] Categories;
	public GameObject Store_Parent, SubCategorie_SampleButton, SubCategories_Button_parent, Subcategories_optionpage;

	/// <summary>
	/// Row objects of the current category grid, one per pair of assets; ClearScreen destroys them.
	/// </summary>
	public GameObject[] subcategories_ButtonParent;

	/// <summary>
	/// Number of assets in the category last passed to ButtonCount; it sizes the grid and bounds
	/// the random featured picks.
	/// </summary>
	public int Button_Count;

	/// <summary>
	/// Asset most recently loaded by CategoryAssets; the drawing methods read it right after, and
	/// click closures copy it first because the next entry overwrites it.
	/// </summary>
	public AssetBundleClass Assets;


	public Text categoryName;
	public Button[] topselling;
	public Button topsellingSamplebutton;
	public GameObject topsellingparent;

	public GameObject tempInfo, DownloadList;
	/// <summary>
	/// previousMainMenu records whether DrawScreen rebuilt the store; Topdownloadscreen records
	/// whether the open details page came from the featured strip rather than the grid. BackButton
	/// branches on both.
	/// </summary>
	public bool previousMainMenu, Topdownloadscreen;

	/// <summary>
	/// Filled by AssetClass for the asset currently being drawn.
	/// </summary>
	public string AssetName, AssetDescription;
	public List<Button> subcategories_ButtonList = new List<Button>();

	public int[] uniqueid;
	public int CategorySelection;
	bool[] downloadInfoCheck = new bool[6];
	public bool uniqueIdBool;
	/// <summary>
	/// Asset index chosen for each of the three featured slots, filled in order by uniqueIdFun,
	/// with uniqueRange counting the slots filled so far.
	/// </summary>
	public int[] uniqueIdRange;
	public int uniqueRange;
	/// <summary>
	/// Featured picks kept across visits: the asset index and the category of each slot, in slot
	/// order, so returning to the store redraws the same three entries.
	/// </summary>
	public List<int> uniqueidNotChanged = new List<int>();
	public List<int> uniqueidCategoryNotChanged = new List<int> ();




	void Start () {
		
	}
	
	void Update ()
	{
		// Escape goes through the same path as the top bar's back button.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			BackButton();
		}
	}

	public void DrawScreen(){

		title.SetActive (true);
		title.GetComponent<Text>().text = "STORE";
		title.transform.FindChild("icon").gameObject.SetActive (true);
		Topdownloadscreen = false;
		gameObject.SetActive (true);
		DownloadList.SetActive (false);
		TopBarItems ();
		// Coming from no menu or from a category list rebuilds the whole store and resets the
		// update counter; from any other menu the store stays as built and the asset details page
		// is shown instead.
		if (MenuITS.uiManager.previousMenu == MenuType.none || MenuITS.uiManager.previousMenu == MenuType.downloadmanagerlist) {
			
			PlayerPrefs.SetInt ("updateCount", 0);
			ClearScreen ();
			previousMainMenu = true;
			Init ();
			TopDownloadList ();
		} else {
			previousMainMenu = false;	
			title.SetActive (false);
			MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (true);
		}
		// Entering with no previous menu also hides the store counter badge on the main menu.
		if (MenuITS.uiManager.previousMenu == MenuType.none) {
			MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive (false);
			PlayerPrefs.SetInt ("updateCount",0);
		}

		// Scrolls the grid container back to the top while keeping its horizontal position.
		SubCategories_Button_parent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (SubCategories_Button_parent.GetComponent<RectTransform> ().anchoredPosition.x, 0);

	}

	public void Init(){
		Button_Count = 0;
		Store_Parent.SetActive (true);
		MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (false);
		Subcategories_optionpage.SetActive (false);
		for(int a=0;a<Categories.Length;a++){
			// Each listener captures its own copy k; capturing the loop variable would hand every
			// button the final value. ClearScreen removes these listeners, so calling Init after
			// it adds one set only.
			int k=a;
			Categories [a].onClick.AddListener (delegate() {
				CatogiresEachOptionButtonDraw(k);
			});

		}
	}

	/// <summary>
	/// Tears down what the store built: the featured buttons, the category listeners, the grid
	/// buttons and their rows. Null entries in topselling are skipped.
	/// </summary>
	public void ClearScreen(){
		Store_Parent.SetActive (false);
		for(int a=0;a<topselling.Length;a++){
			if(topselling[a] != null)
				Destroy(topselling[a].gameObject);
		
		}
		for(int a=0;a<Categories.Length;a++){
			Categories[a].onClick.RemoveAllListeners();

		}
		for (int j=0; j<subcategories_ButtonList.Count; j++) {
			Destroy(subcategories_ButtonList[j].gameObject);
	
		}
		subcategories_ButtonList.Clear ();
		for(int m=0;m<subcategories_ButtonParent.Length;m++){
			Destroy(subcategories_ButtonParent[m]);
		}
	
	}

	public void CatogiresEachOptionButtonDraw(int Category_Int){
		categoryName.gameObject.SetActive (false);
		// Category 3 only shows a toast and leaves the current screen untouched.
		if (Category_Int == 3) {
			FeatureManager.showToast("Sound Store is currently under-development.");
		} else {
			ClearScreen ();
			MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (false);
			// The chosen category is stored so BackButton can redraw this grid from the details
			// page.
			PlayerPrefs.SetInt ("storesubmenuId", Category_Int);
			MenuITS.uiManager.currentMenu = MenuType.downloadmanagerlist;
			Store_Parent.SetActive (false);
			Subcategories_optionpage.SetActive (true);
			ButtonCount (Category_Int);
			// Two assets per row, rounded up: Button_Count 5 gives 5/2 = 2, plus 1, so 3 rows,
			// while 4 gives exactly 2.
			float rowCount = 0f;
			if (Button_Count % 2 == 0) {
				rowCount = Button_Count / 2;
			} else {
				rowCount = (Button_Count / 2) + 1;
			}
			subcategories_ButtonParent = new GameObject[System.Convert.ToInt32 (rowCount)];
			for (int j=1; j<=rowCount; j++) {
				GameObject row = Instantiate (SubCategorie_SampleButton);
				row.name = "SubMenu" + j;

				row.gameObject.transform.parent = SubCategories_Button_parent.transform;
				subcategories_ButtonParent [j - 1] = row;
				row.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
				for (int i=0; i<2; i++) {
					// On the last row of an odd count only slot 0 gets an asset and slot 1's
					// button is destroyed; with 5 assets, row 3 holds asset 4 alone.
					if (j == rowCount && Button_Count % 2 == 1) {
						if (i != 1) {
							CatogoriesOptionButton_details (Category_Int, i, row);
									
						} else {
							Destroy (row.transform.FindChild ("SampleButtonsCategories" + i).gameObject);
						}
					} else {
						CatogoriesOptionButton_details (Category_Int, i, row);
					}
				}
	
			}
		}
	}

	/// <summary>
	/// Draws one grid button. Its asset index is its position in subcategories_ButtonList, so
	/// creation order maps rows to assets: row 1 holds 0 and 1, row 2 holds 2 and 3. Assets is
	/// cleared, then loaded by CategoryAssets; local copies of the asset and index go into the
	/// click closure because both change on the next call.
	/// </summary>
	public void CatogoriesOptionButton_details( int Category_Int ,int j ,GameObject row  ){
		title.SetActive (true);
		Assets = null;
		subcategories_ButtonList.Add (row.transform.FindChild ("SampleButtonsCategories"+j).GetComponent<Button> ());
		int CurrentAssets = subcategories_ButtonList.Count - 1;
		CategoryAssets (Category_Int, CurrentAssets);
		AssetBundleClass assets_data = Assets;
		AssetClass (Assets);
		row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<Button> ().onClick.AddListener (delegate() {
			SeparateDownloadScreen (CurrentAssets, assets_data);
			
		});
		// The title shows the asset type, so it reads as the category name.
		title.GetComponent<Text>().text = ""+Assets.assetType.ToString().ToUpper();
		title.transform.FindChild("icon").gameObject.SetActive (false);
		// Engine names are shown in upper case, other names as stored.
		if (Assets.assetType == AssetBundleType.engine) {
			row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Model_Name.text = AssetName.ToString().ToUpper();
		
		} else {
			row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Model_Name.text = AssetName;
		
		}
		row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Model_Category.text = "" + Assets.assetType.ToString ().ToUpper ();
		row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().ThumbNail.sprite = Assets.ThumbnailImage;
		// Built-in assets are INSTALLED; locally present ones are UPDATE when their AssetState
		// preference is 1, else INSTALLED; ones not present locally are FREE. The status image
		// shows only for INSTALLED.
		if (Assets.downloadState != DownloadState.built_in) {

			if (MenuITS.assetBundleDownload.checkIfLocal(Assets)) {
				if (PlayerPrefs.GetInt ("AssetState"+Assets.id) == 1) {
					
					row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status.text = "UPDATE";
						
				
					row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(false);
				}else{
					row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status.text = "INSTALLED";
					row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(true);

				
				}
			}else{
				row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status.text = "FREE";
				row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(false);
	
			}
		}else {
			row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status.text = "INSTALLED";
			row.transform.FindChild ("SampleButtonsCategories" + j).GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(true);

		}

	}

	/// <summary>
	/// Maps the category index to its asset list: 0 engine, 1 coach, 2 chapter, 3 sound, 4 route.
	/// Any other value leaves Button_Count unchanged.
	/// </summary>
	public void ButtonCount(int Category_Int){
		if (Category_Int == 0) {
			Button_Count = MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].GetComponent<EngineInfo> ().engineClass.Length;
		} else if (Category_Int == 1) {
			Button_Count = MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].GetComponent<CoachInfo> ().coachClass.Length;
		}  else if (Category_Int == 2) {
			Button_Count = MenuITS.allAssetManager.Infos [(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass.Length;
		} else if (Category_Int == 3) {
			Button_Count = MenuITS.allAssetManager.Infos [(int)AssetBundleType.sound].GetComponent<SoundInfo>().soundClass.Length;
		
		} else if (Category_Int == 4) {
			Button_Count = MenuITS.allAssetManager.Infos [(int)AssetBundleType.route].GetComponent<Routeinfo>().routeClass.Length;
		}
	}

	/// <summary>
	/// Uses the same mapping as ButtonCount and loads entry CurrentAssets of that list into Assets;
	/// any other category leaves Assets as it was. CurrentAssets must be below that list's length.
	/// </summary>
	public void CategoryAssets(int Category_Int,int CurrentAssets){
		if (Category_Int == 0) {
			Assets = MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].GetComponent<EngineInfo> ().engineClass [CurrentAssets].GetComponent<AssetBundleClass> ();
		} else if (Category_Int == 1) {
			Assets = MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].GetComponent<CoachInfo> ().coachClass [CurrentAssets].GetComponent<AssetBundleClass> ();
		} else if (Category_Int == 2) {
			Assets = MenuITS.allAssetManager.Infos [(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass [CurrentAssets].GetComponent<AssetBundleClass>();
		} else if (Category_Int == 3) {
			Assets = MenuITS.allAssetManager.Infos [(int)AssetBundleType.sound].GetComponent<SoundInfo> ().soundClass [CurrentAssets].GetComponent<AssetBundleClass> ();
		} else if (Category_Int == 4) {
			Assets = MenuITS.allAssetManager.Infos [(int)AssetBundleType.route].GetComponent<Routeinfo>().routeClass [CurrentAssets].GetComponent<AssetBundleClass>();
		}
	}
	/// <summary>
	/// Reads the display name from the type-specific component; AssetName stays null for any other
	/// asset type, and AssetDescription is only reset here.
	/// </summary>
	public void AssetClass( AssetBundleClass assets){
		AssetName = null;
		AssetDescription = null;
		if (assets.assetType == AssetBundleType.engine) {
			AssetName = assets.GetComponent<EngineClass>().nameValue;
		} else if (assets.assetType == AssetBundleType.coach) {
			AssetName = assets.GetComponent<CoachClass>().nameValue;
		} else if (assets.assetType == AssetBundleType.chapter) {
			AssetName = assets.GetComponent<ChapterClass>().chapter_name;
		} else if (assets.assetType == AssetBundleType.sound) {
			AssetName = assets.GetComponent<SoundClass>().name;
		
		}
		else if (assets.assetType == AssetBundleType.route) {
			AssetName = assets.GetComponent<RouteClass>().name;
		}



	
	}

	/// <summary>
	/// Builds the three featured buttons. On a fresh visit (previousMenu none) the saved picks are
	/// reset and each slot gets a random category from 0 to 2, so only engines, coaches and
	/// chapters, plus an asset index distinct within that category; otherwise each slot's stored
	/// category and index are replayed.
	/// </summary>
	public void TopDownloadList(){
		if (MenuITS.uiManager.previousMenu == MenuType.none) {
			uniqueidCategoryNotChanged.Clear ();
			uniqueidNotChanged.Clear ();
			uniqueIdRange = new int[3];
			uniqueRange = 0;

			uniqueid = new int[topselling.Length];
		}

		topselling = new Button[3];

		for(int i=0;i<3;i++){
			CategorySelection = 0;
			Button featuredButton = Instantiate (topsellingSamplebutton );
			featuredButton.gameObject.transform.parent = topsellingparent.transform;
			featuredButton.GetComponent<RectTransform> ().localScale = new Vector3 (5f, 1.5f, 1.3698f);
			topselling [i] = featuredButton;
			if (MenuITS.uiManager.previousMenu == MenuType.none) {
				// Order matters: CategorySelection and Button_Count must be set and the category
				// recorded before uniqueIdFun draws, and CategoryAssets must load Assets before
				// TopDownloadData reads it.
				CategorySelection = UnityEngine.Random.Range (0, 3);
				uniqueidCategoryNotChanged.Add (CategorySelection);
				ButtonCount (CategorySelection);
				uniqueIdFun (i);
				CategoryAssets (CategorySelection, uniqueIdRange [i]);
				TopDownloadData (i, uniqueIdRange [i]);
			} else {
				
				ButtonCount (uniqueidCategoryNotChanged [i]);
				CategoryAssets(uniqueidCategoryNotChanged[i], uniqueidNotChanged[i]);
				TopDownloadData(i, uniqueidNotChanged[i]);
			}

		}
	}
	/// <summary>
	/// Draws featured button i from the current Assets with the same status rules as the grid,
	/// except that the status image stays visible for UPDATE as well as INSTALLED. The asset and
	/// index are copied for the click closure.
	/// </summary>
	public void TopDownloadData(int i, int CurrentAssets){
		AssetBundleClass assets_data = Assets;
		AssetClass (Assets);
		topselling [i].onClick.AddListener (delegate() {
			TopDownloadScreen(CurrentAssets,assets_data);
			
		});
		if (Assets.assetType == AssetBundleType.engine) {
			topselling [i].GetComponent<CategoryDetailsItems> ().Model_Name.text = AssetName.ToString ().ToUpper ();
		} else {
			topselling [i].GetComponent<CategoryDetailsItems> ().Model_Name.text = AssetName;
		}
		topselling [i].GetComponent<CategoryDetailsItems> ().Model_Category.text = "" + Assets.assetType.ToString ().ToUpper ();
		topselling [i].GetComponent<CategoryDetailsItems> ().ThumbNail.sprite = Assets.ThumbnailImage;
		if (Assets.downloadState != DownloadState.built_in) {
			
			if (MenuITS.assetBundleDownload.checkIfLocal(Assets)) {
				if (PlayerPrefs.GetInt ("AssetState"+assets_data.id) == 1) {
					
					topselling [i].GetComponent<CategoryDetailsItems> ().Status.text = "UPDATE";
					
				} else {
					topselling [i].GetComponent<CategoryDetailsItems> ().Status.text = "INSTALLED";
					
				}
				topselling [i].GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(true);

			}else{
				topselling [i].GetComponent<CategoryDetailsItems> ().Status.text = "FREE";
				topselling [i].GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(false);
		
		
			}
		}else {
			topselling [i].GetComponent<CategoryDetailsItems> ().Status.text = "INSTALLED";
			topselling [i].GetComponent<CategoryDetailsItems> ().Status_Image.gameObject.SetActive(true);

		}
	}

	/// <summary>
	/// Opens the installer page for a featured asset; setting Topdownloadscreen makes BackButton
	/// treat the return as coming from the list level.
	/// </summary>
	public void TopDownloadScreen(int CurrentAssets,AssetBundleClass assets_data){
		categoryName.gameObject.SetActive (false);
		Topdownloadscreen = true;
		title.SetActive (false);
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen (CurrentAssets,MenuITS.assetBundleDownload.checkIfLocal (assets_data), assets_data);
	}

	/// <summary>
	/// Same as TopDownloadScreen for a grid asset, with Topdownloadscreen cleared.
	/// </summary>
	public void SeparateDownloadScreen(int CurrentAssets,AssetBundleClass assets_data){
		categoryName.gameObject.SetActive (false);
		Topdownloadscreen = false;
		title.SetActive (false);
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen (CurrentAssets,MenuITS.assetBundleDownload.checkIfLocal (assets_data), assets_data);
	}

	/// <summary>
	/// Picks an asset index not already among the featured entries of the same category and
	/// appends it to uniqueidNotChanged. Each call is meant to fill slot k, with uniqueRange equal
	/// to k.
	/// </summary>
	public void uniqueIdFun(int k){
		// Marks the current slot as unfilled before drawing.
		uniqueIdRange [uniqueRange] = -1;
		// Only the slots filled so far with this category block a pick; once every asset of the
		// category is featured, one repeats, so the draw always ends.
		int taken = uniqueidCategoryNotChanged.FindAll (c => c == CategorySelection).Count - 1;
		while (uniqueRange <= k) {
			uniqueIdBool = true;
			int pick = UnityEngine.Random.Range (0, Button_Count);

			for (int j=0; j<uniqueRange && taken<Button_Count; j++) {

				// A pick is rejected only if an earlier slot holds the same index in the same
				// category. Example: with 4 engines and slot 0 holding engine 2, an engine pick of
				// 2 for slot 1 is redrawn, while coach 2 would be accepted.
				if (uniqueIdRange[j] == pick && uniqueidCategoryNotChanged[j] == CategorySelection) {
					uniqueIdBool = false;
					break;
				} 
			}
			if (uniqueIdBool == true) {
				uniqueIdRange[uniqueRange] = pick;
				uniqueidNotChanged.Add(uniqueIdRange[uniqueRange]);
				uniqueRange++;
				break;
			}
		}
	}

	/// <summary>
	/// Removing the back button's listeners first keeps a single handler however often the store is
	/// drawn.
	/// </summary>
	public void TopBarItems(){
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(delegate() {
			BackButton();
		});
	}

	/// <summary>
	/// Does nothing while an asset download is in progress; otherwise the store is cleared before
	/// navigating.
	/// </summary>
	public void BackButton() {
		if (AssetInstaller.downloadstate != AssetDownloadState.Downloading) {
			ClearScreen ();
			if (Topdownloadscreen)
				MenuITS.uiManager.currentMenu = MenuType.downloadmanagerlist;
			// When the store was rebuilt from scratch, back steps up by currentMenu: from the top
			// level to the main menu, hiding the store and top bar; from a category list to the
			// top level; from a details page to the grid of the stored category. previousMenu then
			// takes currentMenu's value. Otherwise it returns to the menu open before.
			if (previousMainMenu) {
				if (MenuITS.uiManager.currentMenu == MenuType.downloadManager) {
					MenuITS.uiManager.DrawMenu (MenuType.mainMenu);
					topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
					gameObject.SetActive (false);
					topBar.gameObject.SetActive (false);
				} else if (MenuITS.uiManager.currentMenu == MenuType.downloadmanagerlist) { 
					MenuITS.uiManager.DrawMenu (MenuType.downloadManager);
				} else if (MenuITS.uiManager.currentMenu == MenuType.downloadmanagerdetails) {
					CatogiresEachOptionButtonDraw (PlayerPrefs.GetInt ("storesubmenuId"));
				}
				MenuITS.uiManager.previousMenu = MenuITS.uiManager.currentMenu;
			} else {
				MenuITS.uiManager.DrawMenu (MenuITS.uiManager.previousMenu);
				gameObject.SetActive (false);
				MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (false);

			}
			
		}
	}
	
	
}
