/*
 * Makes an object blink: Start sets a first colour on its material and launches a coroutine that
 * swaps between two fixed colours every half second for as long as the object runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RedLight : MonoBehaviour {
	// Use this for initialization
	void Start () {

		GetComponent<Renderer> ().material.color = new Color32 (255, 255, 255, 255);
		StartCoroutine (redlight ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator redlight(){
		while (true) {
			// Which colour comes next depends on the current one, so Start has to set the first
			// colour before the loop runs.
			if (GetComponent<Renderer> ().material.color == new Color32 (255, 255, 255, 255)) {

				GetComponent<Renderer> ().material.color = new Color32 (133, 133, 133, 255);

			} else {
				GetComponent<Renderer> ().material.color = new Color32 (255, 255, 255, 255);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
