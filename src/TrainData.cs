/*
 * Per-train data on engine and compartment objects: identity, tier, image, lock state and display
 * text.
 */
using UnityEngine;

public class TrainData : MonoBehaviour {

	public int id, tier;

	public Sprite TrainImage;
	public bool isLocked, isDownloaded;
	public string speedValue;
	public string powerValue;
	public string serviceValue;
	public string operatorValue;
	public string nameValue;

	public int maxspeed;

}
