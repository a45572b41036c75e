/*
 * After a one-second wait, publishes the scene's TrackManager through a static field and rebuilds
 * its track list from the children of the "main Splines" object, in child order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public static TrackManager trackManager;
    public GameObject mainspline;

    IEnumerator Start() 
    {
        yield return new WaitForSeconds(1.0f);
        // Other components poll this static each frame until it is non-null.
        trackManager = GameObject.Find("TrackManager").GetComponent<TrackManager>();
        trackManager.tracks.Clear();
        Debug.Log("GameController");
        mainspline = GameObject.Find("main Splines");
        int count = mainspline.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            trackManager.tracks.Add(mainspline.transform.GetChild(i).GetComponent<TrackType>());
        }

    }
    void Update()
    {
    }
}
