/*
 * Builds a route picker with two lists: departure stations, and the stations reachable from the
 * chosen departure. Each station is coloured by whether one of its routes is built in or stored
 * locally. Picking a departure walks the city graph to rebuild the destination list. Picking a
 * destination searches for a path between the two, and the first path found fills a checklist of
 * intermediate stops and decides whether the bottom button selects or downloads. SelectBtn writes
 * the start, ticked stops, end, route tier and AI stations into Game.gameData, then opens the next
 * menu. Both choices are saved in PlayerPrefs, then reapplied and scrolled to when the screen is
 * drawn again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RouteSelectionMenu : MonoBehaviour {

	public int totalRoutes;
	public Button Sample_Button;

	public TopBar topBar;
	public BottomBar bottomBar;
	public Routeinfo routeinfo;
	/// <summary>
	/// Departure cities in button order: entry i is the city behind fromButtons[i].
	/// </summary>
	public List<GameObject> fromRoutes=new List<GameObject>();
	/// <summary>
	/// Destination cities, parallel to toButtons. Traverse also uses this list as its record of
	/// visited stations.
	/// </summary>
	public List<GameObject> toRoutes=new List<GameObject>();
	public int routedownloadid;
	public List<Button> fromButtons=new List<Button>();
	public List<Button> toButtons=new List<Button>();
	public int totalButton_Height;
	public Scrollbar scrollbarFrom;
	public Scrollbar scrollbarTo;
	public GameObject fromBtnParent;
	public GameObject toBtnParent;
	/// <summary>
	/// Three tints: one marks the current selection, and the other two mark stations whose routes
	/// can or cannot be played without a download.
	/// </summary>
	public Color32 selectedColor;
	public Color32 availableColor;
	public Color32 not_availableColor;
	public GameObject CitySeection;
	public GameObject fromObject;
	public GameObject toObject;
	public MenuType previousmenu;
	public AssetBundleClass coach;
	public GameObject checkListButton;
	public GameObject toggleParent;
	/// <summary>
	/// Toggle i stands for path city i+1, because the first and last cities of the path get no
	/// toggle.
	/// </summary>
	public List<GameObject> toggleList;
	public List<GameObject> CityList=new List<GameObject>();
	/// <summary>
	/// Paths found from departure to destination. Only the first one is read, by Toggle and
	/// SelectBtn.
	/// </summary>
	public List<RouteInfoMenu> CityList_Route=new List<RouteInfoMenu>();
	public Text Nostop;
	public bool direction_forward=true;
	public Scrollbar scrollbar;
	public int ListRange;

	/// <summary>
	/// Scroll offsets in pixels that bring the saved selections into view. Init sets them.
	/// </summary>
	public float ScrollBarRangeFrom;
    public float ScrollBarRangeTo;

	/// <summary>
	/// Asset ids of routes on the current path that must be downloaded, kept without duplicates by
	/// Toggle.
	/// </summary>
	public List<int> routeDownloadList=new List<int>();
	public List<AssetBundleClass> routeDownload=new List<AssetBundleClass>();

	public Sprite[] CheckMarkImage;

	/// <summary>
	/// Resets both selections and reloads route data and the current coach. It then draws the bars
	/// and builds the departure buttons, which starts the whole selection chain through
	/// ButtonClicked.
	/// </summary>
	public void Init()
    {
		fromObject = null;
		toObject = null;

		coach = null;
		routeinfo = null;
		routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
		coach = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.coach_id);
        totalRoutes = routeinfo.routeClass.Length;
		// Each saved button is assumed to sit one button height plus 6 below the last. For
		// example, height 50 and saved index 4 give (50+6)*4 = 224 pixels.
		ScrollBarRangeFrom=(Sample_Button.GetComponent<RectTransform>().rect.height+6)*PlayerPrefs.GetInt("FromRoutes");
		ScrollBarRangeTo=(Sample_Button.GetComponent<RectTransform>().rect.height+6)*PlayerPrefs.GetInt("ToRoutes");

        TopBarItems();
        BottomBarItems();
		ButtonArrangement();
		// previousmenu is only replaced when arriving from one of these two menus. Returning from
		// a download screen keeps the earlier value, so Back and the game mode still follow the
		// menu that opened route selection.
		if(MenuITS.uiManager.previousMenu==MenuType.express || MenuITS.uiManager.previousMenu==MenuType.CompartmentSelectionMenu){
		   previousmenu= MenuITS.uiManager.previousMenu;
		}
        
         StartCoroutine(scrollBarRoutineFrom());
		 StartCoroutine(scrollBarRoutineTo());
    }

    /// <summary>
    /// Resets the departure list to the top, waits half a second, then moves the content up until
    /// it reaches ScrollBarRangeFrom. The step is 30*deltaTime*60, about 30 pixels per frame at 60
    /// fps, or about 1800 pixels per second at any frame rate.
    /// </summary>
    IEnumerator scrollBarRoutineFrom()
    {
		fromBtnParent.GetComponent<RectTransform>().anchoredPosition=new Vector3(fromBtnParent.GetComponent<RectTransform>().anchoredPosition.x,0,0);
		float scrollrangeFrom=fromBtnParent.GetComponent<RectTransform>().anchoredPosition.y;
		scrollbarFrom.value=1;
		yield return new WaitForSeconds(0.5f);
		while(scrollrangeFrom < ScrollBarRangeFrom){
			// A scrollbar value of 0 means the list is already at its end. The target is then
			// treated as reached, so the loop ends even if the saved offset is larger than the
			// content allows.
			if(scrollbarFrom.value!=0){
				fromBtnParent.GetComponent<RectTransform>().anchoredPosition=new Vector3(fromBtnParent.GetComponent<RectTransform>().anchoredPosition.x,fromBtnParent.GetComponent<RectTransform>().anchoredPosition.y+30f*Time.deltaTime*60,0);
				scrollrangeFrom=fromBtnParent.GetComponent<RectTransform>().anchoredPosition.y;
				yield return null;
			}else{
			scrollrangeFrom=ScrollBarRangeFrom;
			}
		
		}
    }

	/// <summary>
	/// Same scroll-to-saved-position routine as for the departure list, driven by ScrollBarRangeTo
	/// and the destination scrollbar.
	/// </summary>
	IEnumerator scrollBarRoutineTo()
    {
		toBtnParent.GetComponent<RectTransform>().anchoredPosition=new Vector3(toBtnParent.GetComponent<RectTransform>().anchoredPosition.x,0,0);
		float scrollrangeTo=toBtnParent.GetComponent<RectTransform>().anchoredPosition.y;
		scrollbarTo.value=1;
		yield return new WaitForSeconds(0.5f);
		while(scrollrangeTo < ScrollBarRangeTo){
			if(scrollbarTo.value!=0){
				toBtnParent.GetComponent<RectTransform>().anchoredPosition=new Vector3(toBtnParent.GetComponent<RectTransform>().anchoredPosition.x,toBtnParent.GetComponent<RectTransform>().anchoredPosition.y+30f*Time.deltaTime*60,0);
				scrollrangeTo=toBtnParent.GetComponent<RectTransform>().anchoredPosition.y;
				yield return null;
			}else{
			scrollrangeTo=ScrollBarRangeTo;
			}
		
		}
    }

	 /// <summary>
	 /// Makes one departure button for each child of "cities" whose stationid is not -1. Cities
	 /// with stationid -1 act as junctions and get no button.
	 /// </summary>
	 public void ButtonArrangement()
    {
        int index = 0;
		
        fromRoutes.Clear();
        GameObject cities=routeinfo.transform.FindChild("cities").gameObject;
		
        for(int i=0;i<cities.transform.childCount;i++)
        {
            GameObject go= cities.transform.GetChild(i).gameObject;
			
            if(go.GetComponent<CityClass>().stationid!=-1)
            {
				// If route_id is empty, isAvailable keeps whatever value it held before.
				for(int j=0;j<go.GetComponent<CityClass>().route_id.Count;j++)
                {
					// A station counts as available if any of its routes is built in or stored
					// locally; the first such route ends the search.
					if(routeinfo.routeClass[go.GetComponent<CityClass>().route_id[j]].GetComponent<AssetBundleClass>().downloadState==DownloadState.built_in)
                    {
						go.GetComponent<CityClass>().isAvailable=true;
						break;
                    }
                    else
                    {
                       if(MenuITS.assetBundleDownload.checkIfLocal(routeinfo.routeClass[go.GetComponent<CityClass>().route_id[j]].GetComponent<AssetBundleClass>())) 
					   {
						   go.GetComponent<CityClass>().isAvailable=true;
						   break;
					   }else
					   {
						    go.GetComponent<CityClass>().isAvailable=false;
					   }
                    }
                }

				Button btn=(Button)Instantiate(Sample_Button);
				if(go.GetComponent<CityClass>().isAvailable)
				{
					btn.GetComponent<Image>().color=availableColor;
				}else
				{
					btn.GetComponent<Image>().color=not_availableColor;	
				}
				fromRoutes.Add(go);
				// The name uses the child index i. The click handler uses index, which counts only
				// stations, so it matches the position in fromRoutes.
				btn.name="fromBtn" +i;
				btn.transform.FindChild("Text").GetComponent<Text>().text=go.name;
                totalButton_Height+=(int)btn.GetComponent<LayoutElement>().preferredHeight;
                btn.transform.parent = fromBtnParent.transform;
                btn.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
				// A local copy is taken so that each lambda captures its own number, not the
				// shared counter.
				int id=index;
				index+=1;
				btn.onClick.AddListener(()=>ButtonClicked(id,1));
				fromButtons.Add(btn);
			
            }
     
        }
	
	  if(totalButton_Height<=750){
				scrollbarFrom.gameObject.SetActive(false);
			}
	  // Reselects the saved departure. This also builds the destination list and selects a
	  // destination.
	  ButtonClicked(PlayerPrefs.GetInt("FromRoutes"),1);
    }

	public void Update(){
		// Escape covers the keyboard key, and on Android also the system back key.
		if(Input.GetKeyUp(KeyCode.Escape)){
			BackButton();
		}
	}


	public void TopBarItems()
    {
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
		// Old listeners are removed first, so drawing the screen again does not stack several Back
		// handlers.
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(()=>BackButton());

    }
    public void BottomBarItems()
    {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Select";
        bottomBar.bottomBarText.gameObject.SetActive(true);
		bottomBar.bottomBarText.text="ROUTE SELECTION";
    }
    public void DrawScreen()
    {
        gameObject.SetActive(true);
        Init();
    }

    /// <summary>
    /// Destroys both button lists and hides the screen and bars. It does not touch toggleList,
    /// CityList_Route, fromObject or toObject.
    /// </summary>
    public void ClearScreen()
    {
		Game.gameData.stationid.Clear();
		for(int i = 0;i<fromButtons.Count;i++){
			Destroy(fromButtons[i].gameObject);
		}
		fromButtons.Clear();
		for(int i = 0;i<toButtons.Count;i++){
			Destroy(toButtons[i].gameObject);
		}
		toButtons.Clear();

        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.gameObject.SetActive(false);
        bottomBar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
	
	public void BackButton()
    {
		ClearScreen();
		MenuITS.uiManager.DrawMenu(previousmenu);
		
    }

	/// <summary>
    /// this function will load the selected route
    /// </summary>
	public  void SelectBtn()
    {
		// ClearScreen leaves the toggles, the path and both chosen cities in place, so the reads
		// below still see the current choices.
		ClearScreen();

		bool tierFound=false;

		Game.AI_Stations.Clear();			
		Game.gameData.stationid=new List<int>();
		Game.gameData.starting_station=fromObject.GetComponent<CityClass>().stationid;
		Game.gameData.ending_station=toObject.GetComponent<CityClass>().stationid;
		// The tier is the first route shared by both cities that is built in or stored locally. It
		// is searched in the order of the departure's route_id.
		for(int i=0;i<fromObject.GetComponent<CityClass>().route_id.Count;i++){
			for(int j=0;j<toObject.GetComponent<CityClass>().route_id.Count;j++){
				if(fromObject.GetComponent<CityClass>().route_id[i]==toObject.GetComponent<CityClass>().route_id[j]){
					
					if(routeinfo.routeClass[fromObject.GetComponent<CityClass>().route_id[i]].GetComponent<AssetBundleClass>().downloadState==DownloadState.built_in){
						Game.gameData.tier=fromObject.GetComponent<CityClass>().route_id[i];
						tierFound=true;
						break;
					}else if(MenuITS.assetBundleDownload.checkIfLocal(routeinfo.routeClass[fromObject.GetComponent<CityClass>().route_id[i]].GetComponent<AssetBundleClass>()))
					{
						Game.gameData.tier=fromObject.GetComponent<CityClass>().route_id[i];
						tierFound=true;
						break;
					}

				}else{
					// When no shared route is found, tier falls back to the departure's route that
					// the next station on the path lies on.
					if(CityList_Route[0].cities[1].route_id.Contains(fromObject.GetComponent<CityClass>().route_id[i]))
						Game.gameData.tier=fromObject.GetComponent<CityClass>().route_id[i];
				}
				
			}
			
			if(tierFound){
				break;
			}
		}

		Game.gameData.stationid.Add(fromObject.GetComponent<CityClass>().stationid);
		Game.gameData.StartingStation=fromObject;
		Game.gameData.EndingStation=toObject;
		// Ticked stops are added in path order between start and end. For example, A, then ticked
		// stops C and D, then E gives stationid [A,C,D,E].
		for (int i = 0; i < toggleList.Count; i++)
        {
			if(toggleList[i].GetComponent<Toggle>().isOn)
			{
				Game.gameData.stationid.Add(CityList_Route[0].cities[i+1].GetComponent<CityClass>().stationid);
			}
           
        }

		// AI_Stations gets every departure-list station that lies on the chosen tier route.
		for(int i = 0;i<fromRoutes.Count;i++){
			for(int j = 0;j<fromRoutes[i].GetComponent<CityClass>().route_id.Count;j++){
				if(Game.gameData.tier==fromRoutes[i].GetComponent<CityClass>().route_id[j]  && fromRoutes[i].GetComponent<CityClass>().stationid!=-1){
					Game.AI_Stations.Add(fromRoutes[i].GetComponent<CityClass>());
				}
			}
		}
		
		for(int i=0;i<Game.AI_Stations.Count;i++)
		{
			Debug.Log(Game.AI_Stations[i]);
		}


		Game.gameData.stationid.Add(toObject.GetComponent<CityClass>().stationid);
		// Counts legs, not stations: with four ids in stationid this is 3.
		Game.gameData.number_of_stations=Game.gameData.stationid.Count-1;
		// Any other previous menu leaves Game.gamemode as it was.
		if(previousmenu==MenuType.express)
		{
			Game.gamemode=GameMode.express_mode;
		}else if(previousmenu==MenuType.CompartmentSelectionMenu)
		{
			Game.gamemode=GameMode.custom_mode;
		}
		MenuITS.uiManager.DrawMenu(MenuType.quickmode);
		
    }


	  /// <summary>
	  /// i is an index into routeinfo.routeClass for a single route. -1 opens the list of all
	  /// routes in routeDownload instead.
	  /// </summary>
	  public void DownloadBtn(int i)
    {

		ClearScreen();
		if(i!=-1){
		MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
		AssetBundleClass asset=routeinfo.routeClass[i].GetComponent<AssetBundleClass>();
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(i,MenuITS.assetBundleDownload.checkIfLocal(asset),asset);
		}else
		{
			MenuITS.uiManager.downloadlist.assetsList=routeDownload;
			MenuITS.uiManager.DrawMenu(MenuType.downloadList);
		}

    }

	/// <summary>
	/// btns and routes must be parallel and index must be valid in both. Every other button gets
	/// its availability colour again and only btns[index] gets the selected colour.
	/// </summary>
	public void ChangeButtonColor(int index, List<Button> btns,List<GameObject> routes)
    {
		for(int i=0;i<btns.Count;i++){
			if(i!=index){
				if(routes[i].GetComponent<CityClass>().isAvailable){
					btns[i].GetComponent<Image>().color=availableColor;
				}else{
					btns[i].GetComponent<Image>().color=not_availableColor;
				}
			}
		}

		btns[index].GetComponent<Image>().color=selectedColor;
	
		
    }

	/// <summary>
	/// type 1 means a departure button, and any other value a destination button. The chosen index
	/// is stored in PlayerPrefs under "FromRoutes" or "ToRoutes".
	/// </summary>
	public void ButtonClicked(int index,int type)
    {
		if(type == 1){
			fromObject=fromRoutes[index];
			PlayerPrefs.SetInt("FromRoutes",index);
			ChangeButtonColor(index,fromButtons,fromRoutes);
		}else
		{
			toObject=toRoutes[index];
			PlayerPrefs.SetInt("ToRoutes",index);
			ChangeButtonColor(index,toButtons,toRoutes);
			
		}
		bool blank=false;
		if(fromObject!=null){
			if(!fromObject.GetComponent<CityClass>().isAvailable){
				blank=true;
			}
		}
		if(toObject!=null){
			
			if(!toObject.GetComponent<CityClass>().isAvailable){
				blank=true;
			}
		}
	
		
		// A new departure throws away the old destination buttons and rebuilds them from the
		// stations reachable through the graph.
		if(type == 1){
			for(int i=0;i<toButtons.Count;i++)
	   		{   
				Destroy(toButtons[i].gameObject);
			}
			
			toButtons.Clear();
			toRoutes.Clear();
			Traverse(fromRoutes[index]);
            toRoutes=toRoutes.Distinct().ToList();
			// Traverse can reach the departure again through its neighbours and add it, so it is
			// removed here.
			toRoutes.Remove(fromRoutes[index]);
		
			
		
		for(int i=0;i<toRoutes.Count;i++)
	   {   
   			Button btn=(Button)Instantiate(Sample_Button);
			
			if(toRoutes[i].GetComponent<CityClass>().isAvailable){
				btn.GetComponent<Image>().color=availableColor;
			}else{
				btn.GetComponent<Image>().color=not_availableColor;
			}
			
			// The name counts from 1, but the click handler uses the 0-based list index.
			btn.name="toBtn"+ (i+1);
			btn.transform.FindChild("Text").GetComponent<Text>().text=toRoutes[i].name;
        	totalButton_Height+=(int)btn.GetComponent<LayoutElement>().preferredHeight;
       		btn.transform.parent = toBtnParent.transform;
			btn.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
			int id=i;
			btn.onClick.AddListener(()=>ButtonClicked(id,2));

			toButtons.Add(btn);
			
	   }
	     
		// The saved "to" index is reused only while it still fits the new list. Otherwise the last
		// entry is chosen. With an empty list there is nothing to choose, and Select no longer
		// starts the previous departure's journey.
		if(toRoutes.Count-1 >=PlayerPrefs.GetInt("ToRoutes")){
	   ButtonClicked(PlayerPrefs.GetInt("ToRoutes"),2);
		}else if(toRoutes.Count>0){
		ButtonClicked(toRoutes.Count-1,2);
		}else{
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		}
		}

		
		
	    // Only a destination choice runs the path search. A departure choice reaches this point
	    // through the nested call made above.
	    if(type != 1){
			CityList.Clear();
			CityList.Add(fromObject);
			direction_forward=true;
			CityList_Route.Clear();
			
			// Searches forward along next_cities first. Only when that finds no path is the
			// backward search along previous_cities tried.
			TraverseTravelCity(fromObject.GetComponent<CityClass>(),toObject.GetComponent<CityClass>(),true,new RouteInfoMenu());
			if(CityList_Route.Count==0){
				TraverseTravelCity(fromObject.GetComponent<CityClass>(),toObject.GetComponent<CityClass>(),false,new RouteInfoMenu());
			}
			
			Toggle();
		}
	}

	/// <summary>
    /// this function gets all the child destinations based on_contionus train
    /// </summary>
    /// <param name="root"></param>
	public  void Traverse(GameObject root)
    {
		
		// Depth-first walk over both next and previous links. A city already in toRoutes is not
		// entered again. Junctions (stationid -1) are walked through but never recorded.
		for(int i=0;i<root.GetComponent<CityClass>().next_cities.Count;i++)
       {   
            GameObject cityobj = root.GetComponent<CityClass>().next_cities[i].gameObject;
            if(!toRoutes.Contains(cityobj))
            {
                if(cityobj.GetComponent<CityClass>().stationid!=-1)
                {
					toRoutes.Add(cityobj);
                }
               Traverse(cityobj);
            }
       }    
	   
	   for(int i=0;i<root.GetComponent<CityClass>().previous_cities.Count;i++)
       {   
            GameObject cityobj = root.GetComponent<CityClass>().previous_cities[i].gameObject;
            if(!toRoutes.Contains(cityobj))
            {
                 if(cityobj.GetComponent<CityClass>().stationid!=-1)
                {
					toRoutes.Add(cityobj);
                }
               Traverse(cityobj);
            }
       }    
    }

	/// <summary>
	/// Walks one direction along the first link of each city. It records _Route when dest is
	/// reached and keeps walking until no link is left. Each step gets a copy of the route, so a
	/// route already recorded is not extended by deeper calls.
	/// </summary>
	public void TraverseTravelCity(CityClass root, CityClass dest, bool direction, RouteInfoMenu _Route){
		
		_Route.cities.Add(root);
		if(root==dest)
		{
			CityList_Route.Add(_Route);
			
		}

		if(direction)
		{
			if(root.next_cities.Count>0)
			{
                if(root.next_cities[0].stationid!=-1)
                {
					TraverseTravelCity(root.next_cities[0],dest,direction,new RouteInfoMenu(_Route));
                }else
                {
					// The junction is stepped over and never added to the path. Its next_cities
					// and route_id are read as parallel lists, which finds the route the walk
					// arrived on.
					int route_id_prev=0;
					for(int j=0;j<root.next_cities[0].next_cities.Count;j++){
						if(root==root.next_cities[0].next_cities[j]){
							route_id_prev=root.next_cities[0].route_id[j];
						}
					}
					for(int j=0;j<root.next_cities[0].next_cities.Count;j++){
						if(root!=root.next_cities[0].next_cities[j]){
					bool Direction;
					// Chooses the direction for each other branch. Arriving on route 0: a branch
					// on route 0 goes forward, a branch on route 2 goes backward. Arriving on
					// route 3: a branch on route 3 goes backward, a branch on route 1 goes
					// forward.
					if(route_id_prev==root.next_cities[0].route_id[j]){
							Direction=route_id_prev==0?true:false;
					}else{
						Direction=route_id_prev==0?false:true;
					}
					TraverseTravelCity(root.next_cities[0].next_cities[j],dest,Direction,new RouteInfoMenu(_Route));
						}
					}
                }
				

			}
			}else
			{
			if(root.previous_cities.Count>0)
			{
                if(root.previous_cities[0].stationid!=-1)
                {
					TraverseTravelCity(root.previous_cities[0],dest,direction,new RouteInfoMenu(_Route));
                }else
                {
					// Mirror of the forward case. The junction's next_cities are still the lists
					// searched for the arriving route and the branches.
					int route_id_prev=0;
					for(int j=0;j<root.previous_cities[0].next_cities.Count;j++){
						if(root==root.previous_cities[0].next_cities[j]){
							route_id_prev=root.previous_cities[0].route_id[j];
						}
					}
					for(int j=0;j<root.previous_cities[0].next_cities.Count;j++){
						if(root!=root.previous_cities[0].next_cities[j]){
					bool Direction;
					if(route_id_prev==root.previous_cities[0].route_id[j]){
							Direction=route_id_prev==0?true:false;
					}else{
						Direction=route_id_prev==0?false:true;
					}
					TraverseTravelCity(root.previous_cities[0].next_cities[j],dest,Direction,new RouteInfoMenu(_Route));
						}
					}
                }
				

			}
			}
		
		
}
	

	/// <summary>
	/// Rebuilds the stop checklist from the first path and decides what the bottom button does. It
	/// needs CityList_Route to hold at least one path.
	/// </summary>
	public void Toggle()
	{
		routeDownloadList.Clear();
		routeDownload.Clear();
		for (int i = 0; i < toggleList.Count; i++)
        {
            Destroy(toggleList[i].gameObject);
        }
		toggleList.Clear();
		Nostop.gameObject.SetActive(false);
		for (int i = 0; i < CityList_Route[0].cities.Count; i++)
        {
            if(i!=0 && i!=CityList_Route[0].cities.Count-1)
			{
				
			GameObject btn=(GameObject)Instantiate(checkListButton);
			btn.name=string.Empty+CityList_Route[0].cities[i].name;
			btn.transform.FindChild("Label").GetComponent<Text>().text=CityList_Route[0].cities[i].name;
			btn.transform.FindChild("Checkmark").GetComponent<Image>().sprite=CheckMarkImage[0];
			btn.transform.parent = toggleParent.transform;
			btn.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
				// Interchange cities (more than one route) are always ticked and locked. For goods
				// coaches every other stop is locked unticked with the second sprite. For other
				// coaches those stops stay editable.
				if(coach.GetComponent<CoachClass>().coachType==CoachType.Goods){
					if(CityList_Route[0].cities[i].GetComponent<CityClass>().route_id.Count>1){
						btn.GetComponent<Toggle>().isOn=true;
						btn.GetComponent<Toggle>().interactable=false;
					}else{
						btn.GetComponent<Toggle>().isOn=false;
						btn.GetComponent<Toggle>().interactable=false;
						btn.transform.FindChild("Checkmark").GetComponent<Image>().sprite=CheckMarkImage[1];
					}
				}else{
					if(CityList_Route[0].cities[i].GetComponent<CityClass>().route_id.Count>1){
						btn.GetComponent<Toggle>().isOn=true;
						btn.GetComponent<Toggle>().interactable=false;
						btn.transform.FindChild("Checkmark").GetComponent<Image>().sprite=CheckMarkImage[1];
				}
				}
			toggleList.Add(btn);
			} 
        }
		if(toggleList.Count==0)
		{
			Nostop.gameObject.SetActive(true);
		}

		// A city needs a download when it lies on a single route and is not available. Its last
		// route id is then queued. routeid keeps the last such route for the single-download case
		// below.
		int routeid=0;
		for (int i = 0; i < CityList_Route[0].cities.Count; i++)
        {
            if(CityList_Route[0].cities[i].GetComponent<CityClass>().route_id.Count>1 || CityList_Route[0].cities[i].GetComponent<CityClass>().isAvailable)
			{
				
			}else
			{
				routeid=CityList_Route[0].cities[i].GetComponent<CityClass>().route_id[CityList_Route[0].cities[i].GetComponent<CityClass>().route_id.Count-1];
				routeDownloadList.Add(routeinfo.routeClass[routeid].GetComponent<AssetBundleClass>().id);
			} 
        }

		routeDownloadList=routeDownloadList.Distinct().ToList();
		for(int i=0;i<routeDownloadList.Count;i++)
		{
			routeDownload.Add(MenuITS.allAssetManager.GetAssetFromID(routeDownloadList[i]));
		}
		routeDownload=routeDownload.Distinct().ToList();

		
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		// No missing routes gives Select. Exactly one distinct asset opens its installer through
		// routeid. More than one opens the download list.
		if(routeDownloadList.Count==0){
			bottomBar.select.transform.FindChild("label").GetComponent<Text>().text="Select";
				bottomBar.select.GetComponent<Button>().onClick.AddListener(()=>SelectBtn());
		}else if(routeDownloadList.Count==1){
				bottomBar.select.transform.FindChild("label").GetComponent<Text>().text="Download";
				bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
				bottomBar.select.GetComponent<Button>().onClick.AddListener(()=>DownloadBtn(routeid));
			
		}else
		{
			bottomBar.select.transform.FindChild("label").GetComponent<Text>().text="Download";
			bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
			bottomBar.select.GetComponent<Button>().onClick.AddListener(()=>DownloadBtn(-1));
			
		}

		
	}
    
}

/// <summary>
/// One candidate path: the ordered cities from departure to destination, with junctions left out.
/// </summary>
public class RouteInfoMenu{
	
	public List<CityClass> cities=new List<CityClass>();

	public RouteInfoMenu(){
		cities.Clear();
	}

	/// <summary>
	/// Copies the elements into a new list, so branches of the search never share one list.
	/// </summary>
	public RouteInfoMenu(RouteInfoMenu _clone){
		cities=new List<CityClass>();
		for(int i=0;i<_clone.cities.Count;i++)
			cities.Add(_clone.cities[i]);
	}
	
}
