/*
 * Sets up one play session: Start waits for the track manager and for every platform to be ready,
 * resets the per-session lists, applies the graphics and sound settings and then starts
 * SpawnPlayer as a separate coroutine. SpawnPlayer loads the chosen engine and coach, builds the
 * player's train at the first station of gameData.stationid and then starts SpawnEnemy. SpawnEnemy
 * places one or two AI trains at each AI station, bound for a neighbouring city, and names them
 * through getUniqueID. Both spawn coroutines share the engine_model, coach_model and engine_power
 * slots, which are filled either directly from Resources or by OnDownloadComplete while the
 * coroutine polls them, so models are loaded strictly one at a time. Start uses gameData,
 * messagingSystem, inputController and trainManager, and the spawners use GameScene, without this
 * class assigning any of them, so they must already be set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using VacuumShaders;

public class Game : MonoBehaviour
{
	public static int link_stationId = 0;
	public static int link_platformId = 0;
	public static float link_spawnDistance;
	public static GameMode gamemode;
	public static int chapter = 0;
	public static int chapter_Level = 0;
	public static bool chapteravailable;
	public GameObject trainReference;
	public static GameObject player;
	public static GameObject GameScene;
	public static TrackSet trackSet;
	/// <summary>
	/// Cities whose stations receive AI trains; Start fills it from the route of gameData.tier and
	/// SpawnEnemy walks it in order.
	/// </summary>
	public static List<CityClass> AI_Stations = new List<CityClass>();
	/// <summary>
	/// Every AI train built by SpawnEnemy is appended here.
	/// </summary>
	public static List<GameObject> AITrains = new List<GameObject>();
	/// <summary>
	/// False while Start and the spawners run; SpawnEnemy sets it true once every AI station has
	/// been handled.
	/// </summary>
	public static bool isInitialised = false;
	public static PathFinder pathfinder;
	public static TierData tierData;
	/// <summary>
	/// Index into gameData.stationid of the player's current target; SpawnPlayer sets it to 1
	/// because entry 0 is the starting station.
	/// </summary>
	public static int next_station_index;
	/// <summary>
	/// Last TrackItem on the player's selected path, set once the path finder has produced one;
	/// Update copies it into next_station_public.
	/// </summary>
	public static TrackItem target_station;
	public TrackItem next_station_public;
	public static int total_target_stations = 0;
	public static TrainManager trainManager;
	public bool _random = true;
	/// <summary>
	/// Result slot of getUniqueID, read straight afterwards as an index into the name arrays and in
	/// the AI holder's name.
	/// </summary>
	static int uniqueID;
	public static InputController inputController;
	public static MessagingSystem messagingSystem;
	public static CrashManager crashManager;
	public static WeatherInitialiser weatherInitialiser;
	public static PlayerTrainManager	playerTrainManager;
	public static RenderCamScript		renderCamScript;
	public static int total_stations;
	public static TrackSetData trackSetData;
	public static GameObject RenderTrainCamParent;
	public static GameObject RenderCamTarget;
	public static Text camTargetCount;
	public static TextMesh RenderCamText;
	public static GameObject mainCanvas;

	/// <summary>
	/// Copy of gameData.number_of_cars taken when the player spawns.
	/// </summary>
	public static int compartment_count;
	public static GameData gameData;
	public static TrackItem currentStation;
	public static PeopleManager peopleManager;
	public static GameObject  loadingScreenMenu;
	public static GameObject  loadingScreenGame;
	public static float dist_value;
	public static float engine_val;
	/// <summary>
	/// Id of the coach bundle most recently loaded, for the player or an AI train.
	/// </summary>
	public int Coach_id;
	/// <summary>
	/// Names for ordinary passenger AI trains, chosen by an index from getUniqueID type 1, so each
	/// name is used once before any repeats.
	/// </summary>
	public string[] trainName=new string[] {"Lalbagh Express","Kaveri Express","Brindavan Express","Bagmati Express","Chamundi Express","Island Express","Mumbai Gujarat Express","Mumbai Saurashtra Mail","Karnavati Express","Bandra Bhuj Express","Gujarat Mail","Surya Nagiri Express","Lok Shakthi Express","Firozpur Janata Express","Swaraj Express","Paschim Express","Jammu Tawi Special","Golden Temple Malhour","Jaipur AC Special","Avantika Express","Vivek Express","Ajmer Express","Vadodara Express","Navajeevan Express"};
	/// <summary>
	/// Names for freight AI trains, chosen the same way through getUniqueID type 0.
	/// </summary>
	public string[] freightTrainName=new string[] {"Salt Cotours","Ahmedabad Arrow","Green Arrow","Blue Flame","Red Star","Black Gold","Green Bullet","Freight Chief","Super Link Express","Dakshin Parcel Express","Millennium Parcel Express"};

	// Generating Engine Model
	public GameObject engine_model;
	// Generating Compartment 
	public GameObject coach_model;

	/// <summary>
	/// Shared slot for the instantiated "EnginePower" child; it is filled together with
	/// engine_model and handed to trainManager with it.
	/// </summary>
	public GameObject engine_power;

	public GameObject panthograph21;
	public GameObject panthograph22;
	/// <summary>
	/// Read from the "sound1" preference in SoundInit and applied as the global listener volume.
	/// </summary>
	public static float masterVolume;

	/// <summary>
	/// Per-type record of name indexes already used: 0 for freight, 1 for passenger. The array
	/// exists from the start, but its two lists are only created in Start, so getUniqueID must not
	/// run earlier.
	/// </summary>
	public static List<int>[] usedIDs = new List<int>[2];

	/// <summary>
	/// Time of day as GameData.time holds it; night is 4.
	/// </summary>
	public enum Time
	{
		Night = 4
	}

	/// <summary>
	/// Counter appended to every AI train name and incremented after each one, so two trains that
	/// draw the same name still get different names. Start does not reset it.
	/// </summary>
	public int row;

	/// <summary>
	/// Order matters: the track manager must exist, all platforms must be initialised and their
	/// targets calculated before any train is placed, because spawning looks up stations through
	/// the track manager.
	/// </summary>
	IEnumerator Start ()
	{
		next_station_index = 0;
		// Clear empties the list from the previous session, and the assignment then replaces it
		// with the route's cities.
		AI_Stations.Clear ();
		// Making a list of all the stations which will have AI_trains
		AI_Stations = MenuITS.allAssetManager.GetCityClassesFromRouteId (gameData.tier, true);

		while (GameController.trackManager == null) {
			yield return null;
		}

		// Fresh lists each session, so names used in an earlier game do not block names in this
		// one.
		usedIDs [0] = new List<int> ();
		usedIDs [1] = new List<int> ();
		usedIDs [0].Clear ();
		usedIDs [1].Clear ();

		isInitialised = false;

		_random = true;
		yield return new WaitForSeconds (1f);
		uniqueID = 0;

		// On low graphics the people objects are switched off and peopleManager is left unchanged;
		// otherwise the manager component is cached for other code to use.
		if (PlayerPrefs.GetInt ("graphics") == (int)Settings.colormode.low) {

			if (GameObject.Find ("PeopleManager")) {
				GameObject.Find ("PeopleManager").SetActive (false);
			}
			if (GameObject.Find ("PeopleSample")) {
				GameObject.Find ("PeopleSample").SetActive (false);
			}

		} else {
			if (GameObject.Find ("PeopleManager")) {
				peopleManager = GameObject.Find ("PeopleManager").GetComponent<PeopleManager> ();
			}
		}

		pathfinder = gameObject.AddComponent<PathFinder> ();
		messagingSystem.init ();

		// calculateTargetsForAllPlatforms runs only after every platform reports itself
		// initialised.
		while (!GameController.trackManager.checkIfAllPlatformsInitialized ()) {
			yield return null;
		}
		GameController.trackManager.calculateTargetsForAllPlatforms ();
		yield return null;

		// Started rather than awaited, so the sound setup and the frame-rate check below run while
		// the player and AI trains are still being spawned.
		StartCoroutine (SpawnPlayer ());

		yield return null;
		yield return null;

		SoundInit ();

		yield return new WaitForSeconds (5);

		// The frame-rate checker is created only on the first run; the "checkFrame" key stays set
		// afterwards.
		if (!PlayerPrefs.HasKey ("checkFrame")) {
			GameObject Checkframerate = new GameObject ("Checkframerate");
			inputController.checkframerate = Checkframerate.AddComponent<CheckFrameRate> ();
			PlayerPrefs.SetInt ("checkFrame", 1);
		}

		// Reports a "Game Screen" view to the analytics service.
		SA_Singleton<AndroidGoogleAnalytics>.Instance.SendView ("Game Screen");
		yield return null;
	}

	IEnumerator SpawnPlayer() {

		// Clearing the shared slots lets the wait loops below tell when the new models have
		// arrived.
		engine_model = null;
		coach_model = null;
		engine_power = null;
		Coach_id = 0;

		AssetBundleClass engine_bundle = MenuITS.allAssetManager.GetAssetFromID (gameData.engine_id);
		AssetBundleClass coach_bundle = MenuITS.allAssetManager.GetAssetFromID (gameData.coach_id);
		Coach_id = coach_bundle.id;

		// A built-in engine is instantiated at once from its Resources prefab's "EngineModel" and
		// "EnginePower" children. A local bundle is loaded asynchronously, and OnDownloadComplete
		// fills the slots.
		if (engine_bundle.downloadState == DownloadState.built_in) {

			engine_model = MonoBehaviour.Instantiate (((GameObject)Resources.Load (engine_bundle.local_link)).transform.FindChild ("EngineModel").gameObject) as GameObject;
			engine_power = MonoBehaviour.Instantiate (((GameObject)Resources.Load (engine_bundle.local_link)).transform.FindChild ("EnginePower").gameObject) as GameObject;

		} else if (MenuITS.assetBundleDownload.checkIfLocal (engine_bundle)) {
			MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
			MenuITS.assetBundleDownload.loadFromLocal (engine_bundle, BundleType.Manual);
		}

		// The engine must finish before the coach starts loading, because OnDownloadComplete
		// unsubscribes after its first result.
		while (engine_model == null) {
			yield return null;
		}



		if (coach_bundle.downloadState == DownloadState.built_in) {

			coach_model = MonoBehaviour.Instantiate (((GameObject)Resources.Load (coach_bundle.local_link)).transform.FindChild ("Coach").gameObject) as GameObject;

		} else if (MenuITS.assetBundleDownload.checkIfLocal (coach_bundle)) {
			MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
			MenuITS.assetBundleDownload.loadFromLocal (coach_bundle, BundleType.Manual);
		}

		while (coach_model == null) {
			yield return null;
		}

		TrackItem tempstation;

		// The coach type picks the platform type used to find the starting station, going from the
		// first entry of gameData.stationid towards the second, so the list needs at least two
		// entries.
		if (coach_bundle.GetComponent<CoachClass> ().coachType == CoachType.Passenger) {

			tempstation = GameController.trackManager.getStation (gameData.stationid [0], gameData.stationid [1], PlatformType.passenger);

		

		} else {
			tempstation = GameController.trackManager.getStation (gameData.stationid [0], gameData.stationid [1], PlatformType.goods);




			// Random.Range with int bounds excludes the maximum, so random lies in 0..Count. Zero
			// hides every cargo child; any other value hides just the child with that number. With
			// Count = 3, a draw of 0 hides Goods-Asset-01 to 03, and a draw of 2 hides only
			// Goods-Asset-02.
			if (coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset")!=null) {

				int Count = coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.childCount;
				int random = Random.Range (0, Count + 1);
				if (random == 0) {
					for (int i = 0; i < Count; i++) {
						coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.FindChild ("Goods-Asset-0" + (i + 1)).gameObject.SetActive (false);
					}
				} else {
					coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.FindChild ("Goods-Asset-0"+random).gameObject.SetActive (false);
				}
			}
		}
	


		// currentStation changes only when a station was found; otherwise it keeps its previous
		// value.
		if (tempstation == null) {
			Debug.Log (this.name + " no route to station");
		} else {
			currentStation = tempstation;
		}

		int no_of_compartments = gameData.number_of_cars;
		compartment_count = no_of_compartments;

		total_target_stations = gameData.stationid.Count;
		next_station_index = 1;

		GameObject train = new GameObject ();
		// trainManager builds the train under the new holder object and returns the train itself.
		// TrainManager.last_compart is read right after this call, before any other train is
		// generated.
		player = trainManager.indianTrainGeneratingOnpoint (tempstation, no_of_compartments, train, engine_model, coach_model,engine_power );
		train.name = "trainPlayer";
		player.name = "player";
		player.AddComponent<PlayerTrainManager> ();
		playerTrainManager = player.GetComponent<PlayerTrainManager> ();
		player.GetComponent<PlayerTrainManager> ().no_of_compartments = no_of_compartments;
		player.GetComponent<PlayerTrainManager> ().last = TrainManager.last_compart;

		if (coach_bundle.GetComponent<CoachClass> ().coachType == CoachType.Passenger) {
			player.GetComponent<TrainController> ().platformType = PlatformType.passenger;
		} else {
			player.GetComponent<TrainController> ().platformType = PlatformType.goods;
		}

		// engine_val and dist_value are static values this class never assigns; their sum becomes
		// the player's train length.
		player.GetComponent<PlayerTrainManager> ().train_length = engine_val + dist_value;

		// Hierarchy: player under the "trainPlayer" holder, holder under GameScene.
		player.transform.parent = train.transform;
		train.transform.parent = Game.GameScene.transform;

		yield return null;
		yield return null;
		// The player's models have already been handed to trainManager, so SpawnEnemy can reset
		// and reuse the shared model slots while this coroutine continues.
		StartCoroutine(SpawnEnemy());

		inputController.Init ();
		// The first target is stationid[1], matching next_station_index.
		player.GetComponent<TrainController> ().target_station = gameData.stationid [next_station_index];

		yield return null;
		// Removes any AITrainManager from the player's train so it is not driven as an AI train.
		Destroy (player.GetComponent<AITrainManager> ());
		yield return null;

		// messagingSystem is told a path was found only after the path finder has selected one;
		// the path's last item becomes the player's target.
		while (player.GetComponent<TrainController> ().pathFinder.selected_path == null) {
			yield return null;
		}

		messagingSystem.PathFound (true);
		target_station = player.GetComponent<TrainController> ().pathFinder.selected_path.path [player.GetComponent<TrainController> ().pathFinder.selected_path.path.Count - 1];

		yield return null;

	}

	/// <summary>
	/// Handles one asset bundle result per subscription: it unsubscribes first, then instantiates
	/// into the slot that matches the asset type. On failure no slot is filled, and the waiting
	/// spawn loop keeps polling.
	/// </summary>
	public void OnDownloadComplete(DownloadResultDataNew _data) {
		  
		MenuITS.assetBundleDownload.downloadResultEvent -= OnDownloadComplete;
		if (_data.success) {
			if (_data.instance.GetComponent<DownloadInstance> ().abc.assetType == AssetBundleType.engine) {
				engine_model = MonoBehaviour.Instantiate (_data.asset.transform.FindChild ("EngineModel").gameObject) as GameObject;
				engine_power = MonoBehaviour.Instantiate (_data.asset.transform.FindChild ("EnginePower").gameObject) as GameObject;
			} else if (_data.instance.GetComponent<DownloadInstance> ().abc.assetType == AssetBundleType.coach) {
				coach_model = MonoBehaviour.Instantiate (_data.asset.transform.FindChild ("Coach").gameObject) as GameObject;
			}
		}
	}

	/// <summary>
	/// First collects the locally available options: express pairings whose engine and coach are
	/// both built in or local, and goods engines and goods coaches that are built in or local.
	/// Then, for each AI station, it tries to place one or two trains.
	/// </summary>
	IEnumerator SpawnEnemy() {
		total_val = 0; 

		List<GameObject> expressclassList=new List<GameObject>();
		List<GameObject> goodsEngineList=new List<GameObject>();
		List<GameObject> goodsCoachList=new List<GameObject>();




		// An express entry qualifies only if both its engine bundle and its coach bundle are built
		// in or already local.
		for(int i=0;i<MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.childCount;i++)
		{
			if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).GetComponent<ExpressClass> ().engine_id).downloadState == DownloadState.built_in || MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).GetComponent<ExpressClass> ().engine_id))) {
				if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).GetComponent<ExpressClass> ().coach_id).downloadState == DownloadState.built_in) {
					expressclassList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).gameObject);
				} else if (MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).GetComponent<ExpressClass> ().coach_id))) {
					expressclassList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.express].transform.GetChild (i).gameObject);
				}
			}
		}

		// Only engines whose EngineClass job type is Goods are considered here.
		for(int i=0;i<MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.childCount;i++)
		{
			if(MenuITS.allAssetManager.GetAssetFromID(MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild(i).GetComponent<AssetBundleClass>().id).GetComponent<EngineClass>().jobType==JobType.Goods)
			{
				if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).GetComponent<AssetBundleClass> ().id).downloadState == DownloadState.built_in || MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).GetComponent<AssetBundleClass> ().id))) {
					if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).GetComponent<AssetBundleClass> ().id).downloadState == DownloadState.built_in) {
						goodsEngineList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).gameObject);
					} else if (MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).GetComponent<AssetBundleClass> ().id))) {
						goodsEngineList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].transform.GetChild (i).gameObject);
					}
				}
			}
		}

		// Only coaches whose CoachClass type is Goods are considered here.
		for(int i=0;i<MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.childCount;i++)
		{

			if(MenuITS.allAssetManager.GetAssetFromID(MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild(i).GetComponent<AssetBundleClass>().id).GetComponent<CoachClass>().coachType==CoachType.Goods)
			{
				if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).GetComponent<AssetBundleClass> ().id).downloadState == DownloadState.built_in || MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).GetComponent<AssetBundleClass> ().id))) {
					if (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).GetComponent<AssetBundleClass> ().id).downloadState == DownloadState.built_in) {
						goodsCoachList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).gameObject);
					} else if (MenuITS.assetBundleDownload.checkIfLocal (MenuITS.allAssetManager.GetAssetFromID (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).GetComponent<AssetBundleClass> ().id))) {
						goodsCoachList.Add (MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].transform.GetChild (i).gameObject);
					}
				}
			}
		}


		for (int j = 0; j < AI_Stations.Count; j++) {
			// maximum towards player AI trains
			int towards_player_count = 2;

			int max_AI_per_station = 1;

			// The draw lies in 1..5: values 1 to 4 allow one train and 5 allows two, so about one
			// station in five gets two.
			int classify_AI = Random.Range (1, 6);

			if (classify_AI < 5) {
				max_AI_per_station = 1;
			} else {
				max_AI_per_station = 2;
			}

			int current_AI_per_station = 0;

			// A failed attempt still uses up one of the max_AI_per_station tries; there is no
			// retry.
			for (int i = 0; i < max_AI_per_station; i++) {
			
				int targetStationAI = -1;
				TrackItem tempstation = null;



				// Candidate destinations in order: a random next city, a random next city of that
				// one, a random previous city, and a random previous city of that one. Each is
				// added only if it exists.
				List<CityClass> fwd_rev_list=new List<CityClass>();
				List<int> fwd_rev_list_dir=new List<int>();
				// it can go forward or backward
				if(MenuITS.allAssetManager.GetNextCities(AI_Stations[j].GetComponent<CityClass>()).Count>0)
				{
					fwd_rev_list_dir.Add (1);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (AI_Stations [j].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (AI_Stations [j].GetComponent<CityClass> ()).Count)]);
					if(MenuITS.allAssetManager.GetNextCities(fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass>()).Count>0)
					{
						fwd_rev_list_dir.Add (1);
						fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass> ()).Count)]);
					}
				}

				if(MenuITS.allAssetManager.GetPreviousCities(AI_Stations[j].GetComponent<CityClass>()).Count>0)
				{
					fwd_rev_list_dir.Add (0);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (AI_Stations [j].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (AI_Stations [j].GetComponent<CityClass> ()).Count)]);
					if(MenuITS.allAssetManager.GetPreviousCities(fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass>()).Count>0)
					{
						fwd_rev_list_dir.Add (0);
						fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list[fwd_rev_list.Count-1].GetComponent<CityClass> ()).Count)]);
					}
				}





				// The draw lies in 0..9: values 0 to 6, about 70%, give an express pairing; the
				// rest pair a random goods engine with an independently drawn goods coach.
				int AI_classifi = Random.Range (0, 10);
				Coach_id=0;

				engine_model = null;
				coach_model = null;
				engine_power = null;

				// Between 4 and 6 compartments, since the upper bound is excluded.
				int no_of_compartments = Random.Range (4, 7);
				GameObject train = new GameObject ();
				int express_random = -1;
				int ran_index_engine;
				int ran_index_coach;

				if (AI_classifi < 7) {
					express_random = Random.Range (0, expressclassList.Count);
					ran_index_engine = expressclassList [express_random].GetComponent<ExpressClass> ().engine_id;
					ran_index_coach = expressclassList [express_random].GetComponent<ExpressClass> ().coach_id;
				} else {
					int goods_engine_random = Random.Range (0, goodsEngineList.Count);
					int goods_coach_random = Random.Range (0, goodsCoachList.Count);
					ran_index_engine = goodsEngineList [goods_engine_random].GetComponent<AssetBundleClass> ().id;
					ran_index_coach = goodsCoachList [goods_coach_random].GetComponent<AssetBundleClass> ().id;
				}
				int tempAI_direction = -1;
				// Candidates are tried in order, and the first one with a station on the matching
				// platform type wins. Its city's direction field becomes the AI direction.
				for (int k = 0; k < fwd_rev_list.Count; k++) {
					targetStationAI = fwd_rev_list [k].stationid;
					if (MenuITS.allAssetManager.GetAssetFromID (ran_index_coach).GetComponent<CoachClass> ().coachType == CoachType.Passenger) {
						tempstation = GameController.trackManager.getStation (AI_Stations [j].GetComponent<CityClass> ().stationid, targetStationAI, PlatformType.passenger);
					} else {
						tempstation = GameController.trackManager.getStation (AI_Stations [j].GetComponent<CityClass> ().stationid, targetStationAI, PlatformType.goods);
					}
					if (tempstation != null) {
						tempAI_direction = fwd_rev_list [k].direction;
						break;
					}
				}
	
				// The Unity object converts to false when no candidate produced a station, and
				// then nothing is spawned for this attempt.
				if (tempstation) {

					AssetBundleClass engine_bundle = MenuITS.allAssetManager.GetAssetFromID (ran_index_engine);
					AssetBundleClass coach_bundle = MenuITS.allAssetManager.GetAssetFromID (ran_index_coach);
					Coach_id = coach_bundle.id;

					if (engine_bundle.downloadState == DownloadState.built_in) {
						engine_model = MonoBehaviour.Instantiate (((GameObject)Resources.Load (engine_bundle.local_link)).transform.FindChild ("EngineModel").gameObject) as GameObject;
						engine_power = MonoBehaviour.Instantiate (((GameObject)Resources.Load (engine_bundle.local_link)).transform.FindChild ("EnginePower").gameObject) as GameObject;
					} else if (MenuITS.assetBundleDownload.checkIfLocal (engine_bundle)) {
						MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
						MenuITS.assetBundleDownload.loadFromLocal (engine_bundle, BundleType.Manual);
					}

					// Same one-at-a-time loading as for the player: the engine finishes before the
					// coach starts, since the callback handles a single result.
					while (engine_model == null) {
						yield return null;
					}


					if (coach_bundle.downloadState == DownloadState.built_in) {
						coach_model = MonoBehaviour.Instantiate (((GameObject)Resources.Load (coach_bundle.local_link)).transform.FindChild ("Coach").gameObject) as GameObject;
					} else if (MenuITS.assetBundleDownload.checkIfLocal (coach_bundle)) {
						MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
						MenuITS.assetBundleDownload.loadFromLocal (coach_bundle, BundleType.Manual);
					}

					while (coach_model == null) {
						yield return null;
					}


					// Cargo is varied only on goods coaches, with the same rule as for the player.
					if ((coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset")!=null)&&(coach_bundle.GetComponent<CoachClass>().coachType==CoachType.Goods))
					{
						int Count = coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.childCount;
						int random = Random.Range(0, Count+1);
						if(random==0)
						{
							for (int i1 = 0; i1 < Count; i1++) {
								coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.FindChild ("Goods-Asset-0" + (i1 +1)).gameObject.SetActive (false);
							}
						}
						else
						{
							coach_model.transform.GetChild (0).transform.FindChild ("Goods-Asset").gameObject.transform.FindChild ("Goods-Asset-0"+random).gameObject.SetActive (false);
						}
					}

					// One frame passes before the new train's components are configured.
					GameObject tempAI = trainManager.indianTrainGeneratingOnpoint (tempstation, no_of_compartments, train, engine_model, coach_model,engine_power);
					yield return null;

					if (coach_bundle.GetComponent<CoachClass> ().coachType == CoachType.Passenger) {
						tempAI.GetComponent<TrainController> ().platformType = PlatformType.passenger;
					} else {
						tempAI.GetComponent<TrainController> ().platformType = PlatformType.goods;
					}

					tempAI.AddComponent<AITrainManager> ();
					tempAI.GetComponent<AITrainManager>().cityDirection=tempAI_direction;

					
					// On the goods path express_random stays -1, but this first branch always
					// catches it, because goodsCoachList holds only goods coaches. An express
					// whose ExpressClass type is important keeps its own object's name; other
					// express trains draw a passenger name. With uniqueID 3 and row 7, a freight
					// train becomes freightTrainName[3] followed by "7".
					if (coach_bundle.GetComponent<CoachClass>().coachType == CoachType.Goods) {
						getUniqueID (0, freightTrainName.Length);
						tempAI.GetComponent<AITrainManager> ().expressName = "" + freightTrainName [uniqueID] + "" + row;

					} else if (expressclassList [express_random].GetComponent<ExpressClass>().type == ExpressType.important) {
						tempAI.GetComponent<AITrainManager> ().expressName = "" + expressclassList [express_random].GetComponent<ExpressClass>().name + "" + row;
					} else {
						getUniqueID (1, trainName.Length);
						tempAI.GetComponent<AITrainManager> ().expressName = "" + trainName [uniqueID] + "" + row;
					}
				
					tempAI.name = "" + tempAI.GetComponent<AITrainManager> ().expressName;
					train.name = "trainAI " + coach_bundle.GetComponent<CoachClass> ().coachType + " " + uniqueID;
					row++;

					tempAI.GetComponent<AITrainManager> ().no_of_compartments = no_of_compartments;

					tempAI.GetComponent<AITrainManager> ().current_station = AI_Stations [j].stationid;
					tempAI.GetComponent<AITrainManager> ().ai_train_id = ran_index_engine;
					// Read immediately after generation, like the player's, so the value belongs
					// to this train.
					tempAI.GetComponent<AITrainManager> ().last_AI_Compart = TrainManager.last_compart;

					tempAI.transform.parent = train.transform;
					train.transform.parent = Game.GameScene.transform;
					// The AI's target is the city chosen by the candidate loop.
					tempAI.GetComponent<TrainController>().target_station = targetStationAI;


					AITrains.Add (tempAI);

					current_AI_per_station++;
					// Stops once this station has its allowed number of trains.
					if (current_AI_per_station >= max_AI_per_station) {
						break;
					}
				} else {
					Debug.Log ("temp station is null");
				}
					
			}
		}	
		// isInitialised is set only after all AI trains exist, and refreshAllTrains then runs over
		// the full set.
		yield return null;
		yield return null;
		isInitialised = true;

		GameController.trackManager.refreshAllTrains (null);

		yield return null;

	}

	/// <summary>
	/// Picks an index in [0, length) that is not yet in usedIDs[type] and stores it in uniqueID and
	/// in that list. On a repeat it draws again by recursion; once every index of that type is
	/// used, the list starts again. Type 0 is for freight names, type 1 for passenger names.
	/// </summary>
	private void getUniqueID(int type,int length) {
		// Once every index of the type has been used, the record restarts, so a draw can always
		// succeed.
		if (usedIDs [type].Count >= length) {
			usedIDs [type].Clear ();
		}
		int x = Random.Range (0, length);
		if (usedIDs [type].Count == 0) {
			uniqueID = x;
			usedIDs [type].Add (uniqueID);
		} else {
			// The new draw is compared with each used index. A match draws again through
			// recursion; reaching the last entry without a match records the draw. With length 11
			// and used {2, 5}, a draw of 5 recurses, while a draw of 7 passes both entries and is
			// added.
			for (int i = 0; i < usedIDs [type].Count; i++) {
				if (usedIDs [type] [i] == x) {

					getUniqueID (type, length);

					break;
					}
				else if (i == usedIDs [type].Count - 1) {
					uniqueID = x;
					usedIDs [type].Add (uniqueID);
					break;
				}
			}
		}
	}

	public static float total_val = 0;
	// Update is called once per frame
	void Update ()
	{
		// Mirrors the static target into an instance field that can be seen in the inspector.
		if (target_station!=null) {
			next_station_public = target_station;
		}
		if (inputController != null) {
			// Input is updated only from here, once per frame, once the controller is set.
			inputController.MyUpdate ();
		}
	}

	void SoundInit()
	{
		// PlayerPrefs.GetFloat returns 0 when the key is missing, which would mute the game until
		// "sound1" is saved.
		masterVolume = PlayerPrefs.GetFloat ("sound1");
		AudioListener.volume = masterVolume;
	}

}
