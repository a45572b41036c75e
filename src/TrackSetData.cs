/*
 * Component exposing a list of station IDs; Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSetData : MonoBehaviour {
	public List<int> stationIDs = new List<int>();

	void Start () {
		
	}
	
	void Update () {
	
	}
}
