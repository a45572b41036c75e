/*
 * On Start, stores its GameObject and AudioSources in static fields, sets volumeFactor to the
 * saved sound0 float times ten truncated, then volumeControl sets engineVol: 0.05 for 0, otherwise
 * 0.3.
 */
using UnityEngine;

public class UISoundManager : MonoBehaviour {
	public static GameObject SoundObject;
	private int ev = 5;
	public static AudioSource[] AS = new AudioSource [6];
	public static float engineVol;
	public static float volumeFactor;
	// Use this for initialization
	void Start () {
		SoundObject = gameObject;
		AS = SoundObject.GetComponents<AudioSource>();
		ev = (int)(PlayerPrefs.GetFloat ("sound0")*10);
		volumeFactor = ev;
		volumeControl (1);
	}
	
	public static void volumeControl (int val)
	{
		if (val == 0)
		{
			engineVol = 0.05f;
		}
		else
		{
			engineVol = 0.3f;
		}
	}
}
