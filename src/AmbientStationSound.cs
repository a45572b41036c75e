/*
 * Loops the first AudioSource in anouncement: it waits 5 seconds, plays it, then polls once a
 * second until it stops, so gaps after each play run from 5 to about 6 seconds. The coroutine is
 * stopped on destroy.
 */
using UnityEngine;
using System.Collections;

public class AmbientStationSound : MonoBehaviour {

    Coroutine soundRoutine;
    public AudioSource[] anouncement = new AudioSource[1];

	void Start () 
    {
         soundRoutine=StartCoroutine(Sound());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator Sound()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
            anouncement[0].Play();

            while (anouncement[0].isPlaying)
            {
                yield return new WaitForSeconds(1);

            }
        }
    }

    void OnDestroy()
    {
        if (soundRoutine != null)
        {
            StopCoroutine(soundRoutine);
        }
    }
}
