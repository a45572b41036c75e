/*
 * Sets the Animator parameter animint to 0 or 1 when the 0 or 1 key is released; if both are
 * released in the same frame, 0 wins.
 */
using UnityEngine;

public class StationMasterWorkingCheck : MonoBehaviour {

    private Animator myanimator;

	void Start ()
    {
        myanimator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
    {

        if (Input.GetKeyUp(KeyCode.Alpha0))
        {
            myanimator.SetInteger("animint", 0);
        }

        else if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            myanimator.SetInteger("animint", 1);
        }
	}
}
