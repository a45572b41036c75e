/*
 * Logs Mathf.RoundToInt results for whole, below-half, above-half and exact-half values. Halves
 * round to the even integer, so 10.5 gives 10, 11.5 gives 12, and -10.5 gives -10.
 */
using UnityEngine;


public class ROUND : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        Debug.Log(Mathf.RoundToInt(10));
        Debug.Log(Mathf.RoundToInt(10.2f));
        Debug.Log(Mathf.RoundToInt(10.7f));
        Debug.Log(Mathf.RoundToInt(10.5f));
        Debug.Log(Mathf.RoundToInt(11.5f));

        Debug.Log(Mathf.RoundToInt(-10));
        Debug.Log(Mathf.RoundToInt(-10.2f));
        Debug.Log(Mathf.RoundToInt(-10.7f));
        Debug.Log(Mathf.RoundToInt(-10.5f));
        Debug.Log(Mathf.RoundToInt(-11.5f));
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
