/*
 * Holds a two-slot public speed limit array; Start and Update do nothing.
 */
using UnityEngine;

public class SpeedLimitController  : MonoBehaviour {

    public int[] speedlimit = new int[2];
	void Start () {
	
	}

	void Update () {
	}
}
