/*
 * Finds asset entries by id under the inspector-assigned info objects and walks the station graph
 * held in the route slot to find neighbouring stations and their travel direction. It also posts
 * download counts, fetches them back, and deletes locally stored bundle data. Every station lookup
 * reads the city list of that route slot. The neighbour queries write the direction onto the
 * returned CityClass objects themselves, so callers read the direction from those shared objects
 * after the call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Looks up content and route stations from the objects assigned in the inspector. The route slot
/// of Infos must carry the Routeinfo.
/// </summary>
public class AllAssetManager : MonoBehaviour
{
	public GameObject gameInfo;
	/// <summary>
	/// Indexed by casting an AssetBundleType value to int, as the route lookups below do.
	/// </summary>
	public GameObject [] Infos;

	/// <summary>
	/// Checks only the direct children of each Infos entry, in order, and returns the first
	/// AssetBundleClass whose id matches. It returns null when nothing matches or Infos is empty.
	/// </summary>
	public AssetBundleClass GetAssetFromID(int id)
	{

		for (int i = 0; i < Infos.Length; i++) {

			for (int j = 0; j < Infos[i].transform.childCount; j++) {

				if (Infos[i].transform.GetChild (j).GetComponent<AssetBundleClass> ()) {
					if (id == Infos[i].transform.GetChild (j).GetComponent<AssetBundleClass> ().id) {

						return Infos[i].transform.GetChild (j).GetComponent<AssetBundleClass> ();
					}
				}

			}
		}

		return null;
		
	}

	/// <summary>
	/// Only next_cities[0] is looked at. A real station (stationid not -1) is returned alone with
	/// direction 1. A stationid of -1 marks a junction, and then all the junction's other
	/// neighbours are returned. For example, a junction with next_cities [current, B, C] and
	/// route_id [5, 5, 7] gives B direction 0 (same route as the link back) and C direction 1.
	/// </summary>
	public List<CityClass> GetNextCities(CityClass currentCity)
	{
		List<CityClass> nextCitiesList = new List<CityClass>();
		if (currentCity.next_cities.Count > 0) {
			if (currentCity.next_cities [0].stationid != -1) {
				currentCity.next_cities [0].direction = 1;
				nextCitiesList.Add (currentCity.next_cities [0]);
				return nextCitiesList;
			} else {
				// Stays 0 if currentCity is not among the junction's neighbours, so neighbours on
				// route 0 then get direction 0.
				int KeyRouteId = 0;
				CityClass checkCity = currentCity.next_cities [0];
				for (int i = 0; i < checkCity.next_cities.Count; i++) {
					if (checkCity.next_cities [i] == currentCity) {
						KeyRouteId = checkCity.route_id [i];
						break;
					}
				}
				for (int j = 0; j < checkCity.next_cities.Count; j++) {
					if (checkCity.next_cities [j] != currentCity) {
						if (checkCity.route_id [j] == KeyRouteId) {
							checkCity.next_cities [j].direction = 0;
						} else {
							checkCity.next_cities [j].direction = 1;
						}
						nextCitiesList.Add (checkCity.next_cities [j]);
					}
				}
			}
		} else {
			return nextCitiesList;
		}
		return nextCitiesList;
	}

	/// <summary>
	/// Mirrors GetNextCities over previous_cities with the directions swapped. A direct station
	/// gets 0, junction neighbours on the key route get 1, and the rest get 0.
	/// </summary>
	public List<CityClass> GetPreviousCities(CityClass currentCity)
	{
		List<CityClass> previousCitiesList = new List<CityClass>();
		if (currentCity.previous_cities.Count > 0) {
			if (currentCity.previous_cities [0].stationid != -1) {
				currentCity.previous_cities [0].direction = 0;
				previousCitiesList.Add (currentCity.previous_cities [0]);
				return previousCitiesList;
			} else {
				int KeyRouteId = 0;
				CityClass checkCity = currentCity.previous_cities [0];
				for (int i = 0; i < checkCity.previous_cities.Count; i++) {
					if (checkCity.previous_cities [i] == currentCity) {
						KeyRouteId = checkCity.route_id [i];
						break;
					}
				}
				for (int j = 0; j < checkCity.previous_cities.Count; j++) {
					if (checkCity.previous_cities [j] != currentCity) {
						if (checkCity.route_id [j] == KeyRouteId) {
							checkCity.previous_cities [j].direction = 1;
						} else {
							checkCity.previous_cities [j].direction = 0;
						}
						previousCitiesList.Add (checkCity.previous_cities [j]);
					}
				}
			}
		} else {
			return previousCitiesList;
		}
		return previousCitiesList;
	}

	/// <summary>
	/// A linear search that returns the first city with a matching stationid, or null. It expects
	/// every list entry to carry a CityClass.
	/// </summary>
	public CityClass GetCityClassFromID(int id)
	{
		List<GameObject> cityList = new List<GameObject> ();
		cityList = Infos [(int)AssetBundleType.route].GetComponent<Routeinfo> ().cities;
		CityClass returnClass = null;
		for (int i = 0; i < cityList.Count; i++) {
			if (cityList [i].GetComponent<CityClass> ().stationid == id) {
				returnClass = cityList [i].GetComponent<CityClass> ();
				break;
			}
		}
		return returnClass;
	}

	/// <summary>
	/// Skips junctions (stationid -1) and keeps stations whose route_id list contains route_id.
	/// With isSpawn set, it keeps only those flagged isAISpawn.
	/// </summary>
	public List<CityClass> GetCityClassesFromRouteId(int route_id,bool isSpawn=false)
	{
		List<CityClass> cityClassList = new List<CityClass> ();
		List<GameObject> cityList = new List<GameObject> ();
		cityList = Infos [(int)AssetBundleType.route].GetComponent<Routeinfo> ().cities;
		for (int i = 0; i < cityList.Count; i++) {
			if (cityList [i].GetComponent<CityClass> ().stationid != -1) {
				for (int j = 0; j < cityList [i].GetComponent<CityClass> ().route_id.Count; j++) {
					if (cityList [i].GetComponent<CityClass> ().route_id [j] == route_id) {
						if (isSpawn) {
							if (cityList [i].GetComponent<CityClass> ().isAISpawn) {
								cityClassList.Add (cityList [i].GetComponent<CityClass> ());
							}
						} else {
							cityClassList.Add (cityList [i].GetComponent<CityClass> ());
						}
					}
				}
			}
		}
		// A city that lists the same route id more than once is added once per match, so Distinct
		// drops the repeats.
		cityClassList = cityClassList.Distinct ().ToList ();
		return cityClassList;
	}

	public delegate void DownloadCountDelegates(int id,int count);
	public event DownloadCountDelegates DownloadCountEvent;
	public int count;
	/// <summary>
	/// Coroutine that posts the asset id with a Count of 1 and yields each frame until the request
	/// is done. It resets the public count to 1 on each call.
	/// </summary>
	public IEnumerator SetDownloads(int asset_id)
	{

		count = 1;
		string url = "http://downloads.example/ServerCom/TestApplication/DownloadConterFeed.php";
		WWWForm form = new WWWForm();
		form.AddField("id", asset_id);
		form.AddField("Count", count);

		WWW www = new WWW(url, form);
		while (www.isDone == false)
		{
			yield return null;
		}
	}
		
	/// <summary>
	/// Coroutine that raises DownloadCountEvent only on success and only when someone is
	/// subscribed. A reply of "12,340" gives a count of 340. A reply with no comma raises nothing,
	/// and a non-numeric second field makes int.Parse throw.
	/// </summary>
	public IEnumerator GetDownloads(int asset_id)
	{
		
		string url = "http://downloads.example/ServerCom/TestApplication/DownloadConter.php";
		WWWForm form = new WWWForm();
		form.AddField("id", asset_id);

		WWW www = new WWW(url, form);
		while (www.isDone == false)
		{
			yield return null;
		}
		if (www.error != null)
		{
			
		}
		else
		{
			if (DownloadCountEvent != null)
			{
				if (www.text != null) {
					string[] s = www.text.Split (',');
					if (s.Length > 1) {
						DownloadCountEvent.Invoke (asset_id, int.Parse (s [1]));
					}
				} else {
					DownloadCountEvent.Invoke (asset_id, 0);
				}
			}
		}
	}


	/// <summary>
	/// Deletes local data for every bundle entry that checkIfLocal reports as local. It goes in
	/// order through the entries under each Infos object, then those under gameInfo, then
	/// MenuITS.GameInfoAssetBundle.
	/// </summary>
	public void deleteAllAssets()
	{

		for (int i = 0; i < Infos.Length; i++) {
			AssetBundleClass[] assetBundleClassList = Infos [i].transform.GetComponentsInChildren<AssetBundleClass> ();
			for(int j = 0; j < assetBundleClassList.Length; j++) {
				if (MenuITS.assetBundleDownload.checkIfLocal (assetBundleClassList [j])) {
					MenuITS.assetBundleDownload.deleteLocalData (assetBundleClassList [j]);
				}
			}
		}


		AssetBundleClass[] gameInfoAssetBundleClassList = gameInfo.transform.GetComponentsInChildren<AssetBundleClass> ();
		for(int j = 0; j < gameInfoAssetBundleClassList.Length; j++) {
			if (MenuITS.assetBundleDownload.checkIfLocal (gameInfoAssetBundleClassList [j])) {
				MenuITS.assetBundleDownload.deleteLocalData (gameInfoAssetBundleClassList [j]);
			}
		}
			if (MenuITS.assetBundleDownload.checkIfLocal (MenuITS.GameInfoAssetBundle)) {
				MenuITS.assetBundleDownload.deleteLocalData (MenuITS.GameInfoAssetBundle);
			}

	}
}
