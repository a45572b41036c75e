using UnityEngine;
using System.Collections.Generic;

public class ChapterClass : MonoBehaviour {

    public string chapter_name;
    public string description;
    /// <summary>
    /// Starts as an empty list, never null, until filled.
    /// </summary>
    public List<int> dependencies = new List<int>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
