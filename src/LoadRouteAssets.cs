/*
 * Loads and builds the route scenery for the current tier. Start moves the loading screen under
 * the scene's Canvas and takes the route catalogue from the asset manager. It then requests the
 * tier's bundle, which is loaded through the shared downloader only if it is not built in and is
 * stored locally. The downloader's result event calls back here, and for the matching bundle a
 * coroutine instantiates its parts one per frame under a new parent. The static routeAssets holds
 * the loaded bundle root and is cleared on each Start.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class LoadRouteAssets : MonoBehaviour
{
	public static GameObject routeAssets;

	public string[] Details = new string[]
	{
		"LowDetails",
		"MediumDetails",
		"HighDetails"
	};

	public Routeinfo routeinfo;

	private void Start()
	{
		if (Game.loadingScreenMenu != null)
		{
			Game.loadingScreenMenu.transform.parent = GameObject.Find("Canvas").transform;
			Game.loadingScreenMenu.transform.localScale = new Vector3(1f, 1f, 1f);
			Game.loadingScreenMenu.transform.localPosition = new Vector3(5f, 0f, 0f);
		}
		// Cleared here, so the null check in InstantiateAbsentChapter always passes when called
		// from Start.
		LoadRouteAssets.routeAssets = null;
		this.routeinfo = null;
		this.routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
		this.InstantiateAbsentChapter();
	}

	public void LoadedFromLocal(DownloadResultDataNew _drdn)
	{
		// The downloader raises this event for its results, so only the bundle whose id matches
		// the current tier's route entry is built.
		if (this.routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>().id == _drdn.id)
		{
			LoadRouteAssets.routeAssets = _drdn.asset;
			base.StartCoroutine(this.InstantiateObject(LoadRouteAssets.routeAssets));
		}
	}

	public void AllCompleted()
	{
		MenuITS.assetBundleDownload.downloadResultEvent -= this.LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= this.AllCompleted;
	}

	public void InstantiateAbsentChapter()
	{
		bool nothingToLoad = true;
		MenuITS.assetBundleDownload.downloadResultEvent += this.LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent += this.AllCompleted;
		if (LoadRouteAssets.routeAssets == null)
		{

			if (this.routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>().downloadState != DownloadState.built_in)
			{
				if (MenuITS.assetBundleDownload.checkIfLocal(this.routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>()))
				{
					nothingToLoad = false;
					MenuITS.assetBundleDownload.loadFromLocal(this.routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>(), BundleType.Manual);
				}
				else
				{
					Debug.Log("not in local");
				}

			}

		}
		// When no load was started, because the route is built in or not stored locally, the
		// handlers are detached at once; otherwise AllCompleted detaches them.
		if (nothingToLoad)
		{
			MenuITS.assetBundleDownload.downloadResultEvent -= this.LoadedFromLocal;
			MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= this.AllCompleted;
		}
	}

	private IEnumerator InstantiateObject(GameObject assets)
	{
		GameObject instance = null;
		GameObject assetsParent = new GameObject();
		assetsParent.name = "Assets_Parent";
		instance = Object.Instantiate<GameObject>(assets.transform.FindChild("TrackSet0").gameObject);
		instance.transform.parent = assetsParent.transform;
		// Each yield spreads the work over frames, one part per frame.
		yield return null;
		instance = Object.Instantiate<GameObject>((GameObject)Resources.Load("Gamecontrol_ins"));
		instance.transform.parent = assetsParent.transform;
		yield return null;
		instance = Object.Instantiate<GameObject>(assets.transform.FindChild("TrackMesh").gameObject);
		instance.transform.parent = assetsParent.transform;
		yield return null;
		instance = Object.Instantiate<GameObject>(assets.transform.FindChild("TERRAIN_Asset").gameObject);
		instance.transform.parent = assetsParent.transform;
		yield return null;
		int i = 0;
		// The loop is cumulative and inclusive: graphics 1 builds LowDetails then MediumDetails,
		// and graphics 2 builds all three groups; a value above 2 would index past Details.
		while (i <= PlayerPrefs.GetInt("graphics"))
		{
			// At night only the low-detail group is built, whatever the graphics setting.
			if (Game.gameData.time == (int)Game.Time.Night && i > 0)
			{
				break;
			}
			instance = Object.Instantiate<GameObject>(assets.transform.FindChild("BUILDING_Asset").transform.FindChild(this.Details[i]).gameObject);
			instance.transform.parent = assetsParent.transform;
			yield return null;
			instance = Object.Instantiate<GameObject>(assets.transform.FindChild("TREES_Asset").transform.FindChild(this.Details[i]).gameObject);
			instance.transform.parent = assetsParent.transform;
			yield return null;
			instance = Object.Instantiate<GameObject>(assets.transform.FindChild("STATION_Asset").transform.FindChild(this.Details[i]).gameObject);
			instance.transform.parent = assetsParent.transform;
			yield return null;
			i++;
		}
		yield return null;
		// Created last and published through Game.weatherInitialiser for other code to reach.
		GameObject tempWeatherInitialiser = Object.Instantiate<GameObject>(assets.transform.FindChild("WeatherInitialiser").gameObject);
		Game.weatherInitialiser = tempWeatherInitialiser.GetComponent<WeatherInitialiser>();
		tempWeatherInitialiser.transform.parent = assetsParent.transform;
		yield return null;
		assetsParent = null;
		instance = null;
		yield break;
	}
}
