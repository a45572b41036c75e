/*
 * Builds the menu scene and the persistent game services, then keeps the asset catalogues current.
 * On first entry Start creates the long-lived GameData, downloader, game info bundle, asset
 * manager and train manager. It fills the game info and six catalogues from local bundles or from
 * built-in resources; on later entries it only rebuilds the menu. Every load follows one pattern:
 * clear tempInfo, show the spinner, subscribe a result handler, start the request, then poll until
 * tempInfo is set, so requests run one at a time. DrawScreenRoutine then downloads the server game
 * info, re-downloads changed catalogues and counts updatable bundles for the store badge.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class MenuInstantiator : MonoBehaviour
{
	
	/// <summary>
	/// Running count of bundles with updates; DrawScreenRoutine seeds it from the stored
	/// updateCount and writes it back, so counts carry over between sessions.
	/// </summary>
	public static int UpdateCount;

	/// <summary>
	/// Handle of the running DrawScreenRoutine; the failure handlers use it to stop that routine.
	/// </summary>
	public Coroutine downloadAssets;

	/// <summary>
	/// Set while DrawScreenRoutine is running; the failure handlers stop the routine and refresh
	/// the badge only when this is true.
	/// </summary>
	public bool coroutine_run;

	public AssetBundleDownload AssetsDownload;

	public bool Corroutines;

	public bool is_download;

	/// <summary>
	/// While true, Update spins the loading plane; Download sets it and DownloadFinished clears it.
	/// </summary>
	public static bool Rotate;

	private GameObject temp_allAssetManager;

	/// <summary>
	/// One flag per catalogue, set by CheckVersionGameInfo when that catalogue's version differs
	/// from the server copy; only flagged catalogues are downloaded again.
	/// </summary>
	private bool[] downloadInfoCheck = new bool[6];

	public static Coroutine GameInfoCoroutine;

	public static Coroutine RemaingData;

	/// <summary>
	/// Slot shared by a request and its result: callers clear it, a result handler or tempAssetIns
	/// fills it, and the caller polls until it is non-null.
	/// </summary>
	public GameObject tempInfo;

	public static bool download_at_first_entry = true;

	private IEnumerator Start()
	{
		Rotate = false;
		this.is_download = true;
		this.Corroutines = false;
		this.coroutine_run = false;
		MenuInstantiator.UpdateCount = 0;
		Application.targetFrameRate = 30;
		Caching.maximumAvailableDiskSpace = 629000000L;
		MyMenu.MenuScene = (GameObject)Resources.Load("MenuScene");
		MyMenu.MenuSceneCamera = (GameObject)Instantiate(Resources.Load("QRCamera"));
		Game.mainCanvas = GameObject.Find("mainCanvas");
		MyMenu.MenuSceneCamera.SetActive(false);
		
		// An existing GameData object means the persistent services were already made on an
		// earlier visit, so only the menu is rebuilt and loaded bundles are dropped from memory.
		if (GameObject.Find("GameData"))
		{
			MenuInstantiator.LoadMenu();
			MenuITS.assetBundleDownload.removeFromMemory();
			SA_Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
		}
		else
		{
			MenuInstantiator.LoadMenu();
			yield return null;
			GameObject tempGameData = new GameObject("GameData");
			Game.gameData = tempGameData.AddComponent<GameData>();
			MonoBehaviour.DontDestroyOnLoad(tempGameData);
			GameObject tempAsset = new GameObject("assetBundleDownload");
			MenuITS.assetBundleDownload = tempAsset.AddComponent<AssetBundleDownload>();
			MonoBehaviour.DontDestroyOnLoad(tempAsset);
			MenuITS.GameInfoAssetBundle = ((GameObject)Instantiate(Resources.Load("GameInfoAssetBundle"))).GetComponent<AssetBundleClass>();
			this.AssetsDownload = GameObject.Find("assetBundleDownload").GetComponent<AssetBundleDownload>();
			MonoBehaviour.DontDestroyOnLoad(MenuITS.GameInfoAssetBundle.gameObject);
			this.temp_allAssetManager = new GameObject("AllAssetManager");
			this.temp_allAssetManager.AddComponent<AllAssetManager>();
			this.temp_allAssetManager.GetComponent<AllAssetManager>().Infos = new GameObject[6];
			// A stored gameversion other than 24 marks a version change, as does a missing key
			// when a game info bundle is already stored locally; in both cases the key is then
			// written as 24.
			bool isVersionChanged = false;
			if (PlayerPrefs.HasKey("gameversion"))
			{
				if (PlayerPrefs.GetInt("gameversion") != 24)
				{
					isVersionChanged = true;
					PlayerPrefs.SetInt("gameversion", 24);
				}
			}
			else
			{
				if (MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle))
				{
					isVersionChanged = true;
				}
				PlayerPrefs.SetInt("gameversion", 24);
			}
			this.tempInfo = null;
			// The local game info is used only when it exists and no version change was found;
			// otherwise the built-in copy from Resources fills tempInfo at once.
			if (MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle) && !isVersionChanged)
			{

				Download();
				// OnLoadComplete sets tempInfo, to the built-in copy when the local one fails; the
				// wait loop below spins until that happens.
				MenuITS.assetBundleDownload.downloadResultEvent += this.OnLoadComplete;
				MenuITS.assetBundleDownload.loadFromLocal(MenuITS.GameInfoAssetBundle, BundleType.Permanent);
			}
			else
			{
				this.tempInfo = (GameObject)Instantiate(Resources.Load("gameinfo"));
			}
			while (this.tempInfo == null)
			{
				yield return null;
			}
			this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo = this.tempInfo;
			GameObject gameInfo = this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo;
			int i;
			// Child i of the game info describes catalogue i, and this order must match
			// tempAssetIns: for example, child 4 falls back to RouteInfo.
			for (i = 0; i < 6; i++)
			{
				this.tempInfo = null;
				if (MenuITS.assetBundleDownload.checkIfLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>()) && !isVersionChanged)
				{
					MenuInstantiator.Download();
					MenuITS.assetBundleDownload.downloadResultEvent += this.OnLoadComplete;
					MenuITS.assetBundleDownload.loadFromLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>(), BundleType.Permanent);
				}
				else
				{
					this.tempAssetIns(i);
				}
				while (this.tempInfo == null)
				{
					yield return null;
				}
				// Each catalogue is parented under the asset manager, so the DontDestroyOnLoad
				// call below keeps it across scenes together with the manager.
				this.tempInfo.transform.parent = this.temp_allAssetManager.transform;
				this.temp_allAssetManager.GetComponent<AllAssetManager>().Infos[i] = this.tempInfo;
			}
			MenuITS.allAssetManager = this.temp_allAssetManager.GetComponent<AllAssetManager>();
			MonoBehaviour.DontDestroyOnLoad(MenuITS.allAssetManager);
			GameObject tempTrainManager = (GameObject)Instantiate(Resources.Load("TrainManager"));
			tempTrainManager.name = "TrainManager";
			MonoBehaviour.DontDestroyOnLoad(tempTrainManager);
			Game.trainManager = tempTrainManager.GetComponent<TrainManager>();
			yield return null;
			// After a version change, all downloaded assets are deleted and loadInfos reloads the
			// catalogues, then starts DrawScreenRoutine itself.
			if (isVersionChanged)
			{
				MenuITS.allAssetManager.deleteAllAssets();
				base.StartCoroutine(this.loadInfos());
			}
			else if (!this.Corroutines)
			{
				this.downloadAssets = base.StartCoroutine(this.DrawScreenRoutine());
			}
			if (isVersionChanged)
			{
				AndroidToast.ShowToastNotification("You are using the latest version of ITS. All downloaded assets incompatible with this version have been removed.", 10);
			}
			
		}
		yield return null;
		SA_Singleton<AndroidGoogleAnalytics>.Instance.SendView("Menu Screen");
		yield break;
	}

	/// <summary>
	/// Reloads the game info and the six catalogues after downloaded assets were deleted, falling
	/// back to built-in copies when no local bundle exists; the copies and the train manager that
	/// start-up made are replaced.
	/// </summary>
	private IEnumerator loadInfos()
	{
		this.tempInfo = null;
		if (MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle))
		{

			Download();
			MenuITS.assetBundleDownload.downloadResultEvent += this.OnLoadComplete;
			MenuITS.assetBundleDownload.loadFromLocal(MenuITS.GameInfoAssetBundle, BundleType.Permanent);
		}
		else
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("gameinfo"));
		}
		while (this.tempInfo == null)
		{
			yield return null;
		}
		// The old game info is destroyed only after its replacement is ready, and the catalogue
		// lookups below read the new copy.
		Destroy(this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo);
		this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo = this.tempInfo;
		GameObject gameInfo = this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo;
		int i;
		for (i = 0; i < 6; i++)
		{
			this.tempInfo = null;
			if (MenuITS.assetBundleDownload.checkIfLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>()))
			{
				Download();
				MenuITS.assetBundleDownload.downloadResultEvent += this.OnLoadComplete;
				MenuITS.assetBundleDownload.loadFromLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>(), BundleType.Permanent);
			}
			else
			{
				this.tempAssetIns(i);
			}
			while (this.tempInfo == null)
			{
				yield return null;
			}
			this.tempInfo.transform.parent = this.temp_allAssetManager.transform;
			Destroy(this.temp_allAssetManager.GetComponent<AllAssetManager>().Infos[i]);
			this.temp_allAssetManager.GetComponent<AllAssetManager>().Infos[i] = this.tempInfo;
		}
		MenuITS.allAssetManager = this.temp_allAssetManager.GetComponent<AllAssetManager>();
		MonoBehaviour.DontDestroyOnLoad(MenuITS.allAssetManager);
		// The train manager made in Start is replaced by a fresh instance once the catalogues have
		// been swapped.
		Destroy(Game.trainManager.gameObject);
		GameObject tempTrainManager = (GameObject)Instantiate(Resources.Load("TrainManager"));
		tempTrainManager.name = "TrainManager";
		MonoBehaviour.DontDestroyOnLoad(tempTrainManager);
		Game.trainManager = tempTrainManager.GetComponent<TrainManager>();
		yield return null;
		if (!this.Corroutines)
		{
			this.downloadAssets = base.StartCoroutine(this.DrawScreenRoutine());
		}
		yield break;
	}

	/// <summary>
	/// Sets tempInfo to a new copy of the built-in catalogue for index i; an index outside 0 to 5
	/// leaves tempInfo unchanged, so a caller polling on it keeps waiting.
	/// </summary>
	public void tempAssetIns(int i)
	{
		if (i == 0)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("EngineInfo"));
		}
		else if (i == 1)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("CoachInfo"));
		}
		else if (i == 2)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("CareerInfo"));
		}
		else if (i == 3)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("SoundInfo"));
		}
		else if (i == 4)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("RouteInfo"));
		}
		else if (i == 5)
		{
			this.tempInfo = (GameObject)Instantiate(Resources.Load("ExpressInfo"));
		}
	}

	/// <summary>
	/// Shared result handler for local loads. It unsubscribes itself, so each request needs its own
	/// subscription. A local catalogue that fails to load is replaced by its built-in copy.
	/// </summary>
	public void OnLoadComplete(DownloadResultDataNew _drdn)
	{
		MenuInstantiator.DownloadFinished();
		MenuITS.assetBundleDownload.downloadResultEvent -= this.OnLoadComplete;
		if (_drdn.success)
		{
			MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
			this.tempInfo = Object.Instantiate<GameObject>(_drdn.asset);
			this.tempInfo.name += "local_version";
		}
		else
		{
			// A failed local load while DrawScreenRoutine runs stops that routine and shows the
			// badge from the stored updateCount.
			if (this.coroutine_run)
			{
				base.StopCoroutine(this.downloadAssets);
				MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
				

				if (PlayerPrefs.GetInt("updateCount") > 0)
				{
					MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(true);
					MenuITS.uiManager.mainmenu.storecount.text = string.Empty + PlayerPrefs.GetInt("updateCount");
				}
				else
				{
					MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(false);
				}
				
			}
			MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
			// The failed bundle is found by id: first the game info itself, then each of the six
			// catalogue entries, so its built-in copy fills tempInfo and the waiting loop can
			// continue.
			if (_drdn.id == MenuITS.GameInfoAssetBundle.id)
			{
				this.tempInfo = (GameObject)Instantiate(Resources.Load("gameinfo"));
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					if (this.temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().id == _drdn.id)
					{
						this.tempAssetIns(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Result handler for server downloads, detaching itself like OnLoadComplete. On success
	/// tempInfo gets a copy of the downloaded asset; on failure tempInfo stays null, so the polling
	/// DrawScreenRoutine is stopped here when running and the badge falls back to the stored
	/// updateCount.
	/// </summary>
	public void OnDownLoadComplete(DownloadResultDataNew _drdn)
	{
		MenuInstantiator.DownloadFinished();
		MenuITS.assetBundleDownload.downloadResultEvent -= this.OnDownLoadComplete;
		if (_drdn.success)
		{
			MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
			this.tempInfo = Object.Instantiate<GameObject>(_drdn.asset);
			this.tempInfo.name += "server_version";
		}
		else
		{

			if (this.coroutine_run)
			{
				base.StopCoroutine(this.downloadAssets);
				MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
				
				if (PlayerPrefs.GetInt("updateCount") > 0)
				{
					MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(true);
					MenuITS.uiManager.mainmenu.storecount.text = string.Empty + PlayerPrefs.GetInt("updateCount");
				}
				else
				{
					MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(false);
				}
				
			}
			
			MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
		}
	}

	/// <summary>
	/// Replaces the MenuScene prefab reference with its instance under the main canvas, then nests
	/// MenuObjects inside it; Game.mainCanvas must be set first, as Start does before calling this.
	/// </summary>
	public static void LoadMenu()
	{
		MyMenu.MenuScene = Object.Instantiate<GameObject>(MyMenu.MenuScene);
		MyMenu.MenuScene.transform.parent = Game.mainCanvas.transform;
		MyMenu.MenuScene.transform.localPosition = Vector3.zero;
		MyMenu.MenuScene.transform.localScale = new Vector3(1f, 1f, 1f);
		MyMenu.MenuObjects = (GameObject)Instantiate(Resources.Load("MenuObjects"));
		MyMenu.MenuObjects.transform.parent = MyMenu.MenuScene.transform;
		MyMenu.MenuObjects.transform.localPosition = Vector3.zero;
		MyMenu.MenuObjects.transform.localScale = new Vector3(1f, 1f, 1f);
		Canvas.ForceUpdateCanvases();
	}

	/// <summary>
	/// Checks the server for updates. Each step waits on tempInfo, so no other load that uses that
	/// slot may run at the same time.
	/// </summary>
	public IEnumerator DrawScreenRoutine()
	{
		MenuInstantiator.download_at_first_entry = true;
		this.coroutine_run = true;
		if (MenuInstantiator.download_at_first_entry)
		{
			UpdateCount = PlayerPrefs.GetInt("updateCount");
			MenuInstantiator.download_at_first_entry = false;
			this.tempInfo = null;
			MenuITS.uiManager.downloadState = AssetDownloadState.Downloading;
			MenuInstantiator.Download();
			MenuITS.assetBundleDownload.downloadResultEvent += this.OnDownLoadComplete;
			MenuITS.assetBundleDownload.downloadAsset(MenuITS.GameInfoAssetBundle, BundleType.Permanent);
			Debug.Log("download game info");

			
			MenuITS.allAssetManager.gameInfo.name += "scene version";
			while (this.tempInfo == null)
			{
				yield return null;
			}
			// The flags are computed before the old game info is destroyed, since the comparison
			// reads both copies.
			this.CheckVersionGameInfo(MenuITS.allAssetManager.gameInfo, this.tempInfo);
			Destroy(MenuITS.allAssetManager.gameInfo);
			MenuITS.allAssetManager.gameInfo = this.tempInfo;
			int i = 0;
			while (i < 6)
			{
				if (this.downloadInfoCheck[i])
				{
					this.tempInfo = null;
					MenuITS.uiManager.downloadState = AssetDownloadState.Downloading;
					MenuInstantiator.Download();
					MenuITS.assetBundleDownload.downloadResultEvent += this.OnDownLoadComplete;
					MenuITS.assetBundleDownload.downloadAsset(MenuITS.allAssetManager.gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>(), BundleType.Permanent);
					while (this.tempInfo == null)
					{
						yield return null;
					}
					// Compares child by child at the same index, so the catalogue order must match
					// between old and new copies; only the indices both copies hold are compared.
					int count = Math.Min(MenuITS.allAssetManager.Infos[i].transform.childCount, this.tempInfo.transform.childCount);
					int k = 0;
					while (k < count)
					{
						// An entry counts as an update only when the new entry is a stored,
						// non-built-in bundle whose version is above the old entry's. If the new
						// supported_bundle_version is above the old version, the local data is
						// deleted; otherwise AssetState followed by the id is stored as 1.
						// Example: old 3, new 5 and supported 4 deletes the data; with supported 3
						// the data is kept and marked.
						if (this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>() && this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().downloadState != DownloadState.built_in && MenuITS.assetBundleDownload.checkIfLocal(this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>()) && this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().version > MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>().version)
						{
							MenuInstantiator.UpdateCount++;
							if (this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().supported_bundle_version > MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>().version)
							{
								MenuITS.assetBundleDownload.deleteLocalData(MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>());
							}
							else
							{
								PlayerPrefs.SetInt("AssetState" + this.tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().id, 1);
							}
						}
						k++;
					}
					// Each entry beyond the old catalogue's length counts as one update: 10 old
					// and 12 new children add 2.
					if (this.tempInfo.transform.childCount > count)
					{
						MenuInstantiator.UpdateCount += Mathf.Abs(count - this.tempInfo.transform.childCount);
					}
					Destroy(MenuITS.allAssetManager.Infos[i]);
					MenuITS.allAssetManager.Infos[i] = this.tempInfo;
					this.tempInfo.transform.parent = MenuITS.allAssetManager.transform;
				}
				i++;
			}
			// The total is saved and drives the store badge: with 3 stored and 2 found, the badge
			// shows 5, and with 0 it is hidden.
			PlayerPrefs.SetInt("updateCount", MenuInstantiator.UpdateCount);
			if (PlayerPrefs.GetInt("updateCount") > 0)
			{
				MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(true);
				MenuITS.uiManager.mainmenu.storecount.text = string.Empty + PlayerPrefs.GetInt("updateCount");
			}
			else
			{
				MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(false);
			}
		}
		yield return null;
		this.coroutine_run = false;
		yield break;
	}

	/// <summary>
	/// Compares the versions of the first six children of both game info copies and flags those
	/// that differ; both copies need at least six children.
	/// </summary>
	public void CheckVersionGameInfo(GameObject oldGameInfo, GameObject newGameInfo)
	{
		for (int i = 0; i < 6; i++)
		{
			this.downloadInfoCheck[i] = false;
			if (oldGameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().version != newGameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().version)
			{
				Debug.Log("check:" + i);
				this.downloadInfoCheck[i] = true;
			}
		}
	}

	/// <summary>
	/// Shows the spinner only when the loading bar is hidden, so overlapping calls share one bar;
	/// it caches the loadingPlane child that Update rotates.
	/// </summary>
	public static void Download()
	{
		if (!MenuITS.uiManager.LoadingBar.gameObject.activeInHierarchy)
		{
			MenuInstantiator.Rotate = true;
			MenuITS.uiManager.loadingBarDisplay = true;
			MenuITS.uiManager.temp = null;
			MenuITS.uiManager.LoadingBar.gameObject.SetActive(true);
			MenuITS.uiManager.temp = MenuITS.uiManager.LoadingBar.transform.FindChild("loadingPlane").gameObject;
		}
	}

	/// <summary>
	/// Hides the bar and stops the spin; each result handler calls this first.
	/// </summary>
	public static void DownloadFinished()
	{
		MenuInstantiator.Rotate = false;
		MenuITS.uiManager.LoadingBar.gameObject.SetActive(false);
		MenuITS.uiManager.loadingBarDisplay = false;
	}

	/// <summary>
	/// Turns the cached plane by 2 degrees per frame, which is about 60 degrees per second at the
	/// 30 frames per second set in Start.
	/// </summary>
	public void Update()
	{
		if (MenuInstantiator.Rotate)
		{
			MenuITS.uiManager.temp.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, MenuITS.uiManager.temp.GetComponent<RectTransform>().eulerAngles.z + 2f);
		}
	}
}
