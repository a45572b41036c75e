/*
 * Holds tier settings and per-tier city name lists; Init, run from Start, creates four empty lists
 * and fills only the first with four station names.
 */
using UnityEngine;
using System.Collections.Generic;
public class TierData : MonoBehaviour {

	public int no_of_tiers = 1;
	public int tiers_unlocked = 1;
	public int min_cars = 1;
	public int max_cars = 6;
	
	[SerializeField]
	public List<string>[] cities = new List<string>[4];

	void Start () {
		Init ();
	}
	
	public void Init () {

		for (int i =0; i<cities.Length; i++) {
			cities[i] = new List<string>();
		}
		
		cities [0].Clear ();
		cities [0].AddRange (new string[]{"CHENNAI CENTRAL","ARAKKONAM JUNCTION","VAANIYAMBADI","BENGALURU CITY"});
	}
}

public class CitiesClass {
}
