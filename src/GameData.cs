using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The drive chosen in the menus, kept across scene loads as Game.gameData. It is added in code, so
/// its defaults are the field initialisers.
/// </summary>
public class GameData : MonoBehaviour {

	/// <summary>
	/// The route: an index into Routeinfo.routeClass; 0 is the built-in route.
	/// </summary>
	public int tier;
	/// <summary>
	/// 0 day, 1 morning, 2 evening, 3 sunset, 4 night.
	/// </summary>
	public int time;
	/// <summary>
	/// 0 spring, 1 winter, 2 fog, 3 rain, 4 storm.
	/// </summary>
	public int weather;
	public int engine_id;
	public int coach_id;
	public int number_of_cars;
	/// <summary>
	/// Departure, the stops, then the destination. Route selection clears it before anything
	/// assigns it, so it starts as an empty list.
	/// </summary>
	public List<int> stationid = new List<int>();
	public int number_of_stations;
	public int starting_station;
	public int ending_station;
	public GameObject StartingStation;
	public GameObject EndingStation;
}
