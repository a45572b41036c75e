using UnityEngine;

public class TrackSet : MonoBehaviour {
	/// <summary>
	/// Terrain objects belonging to this track set.
	/// </summary>
	public GameObject[] high_terrains;
	/// <summary>
	/// Sector and station numbers for this track set.
	/// </summary>
	public int[] sectors, stations;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
