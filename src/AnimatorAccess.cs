/*
 * Sets the Animator integer parameter animint to 0, 1, 2 or 3 when the matching number key is
 * released, and records the object's starting world position.
 */
using UnityEngine;

public class AnimatorAccess : MonoBehaviour 
{
	private Animator myanimator;
    public Vector3 initpos;

	void Start ()    
    {
        myanimator = GetComponent<Animator>();
        initpos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The else-if chain applies at most one key per frame; if several are released together,
        // the lowest number wins.
        if (Input.GetKeyUp(KeyCode.Alpha0))
        {
            myanimator.SetInteger("animint", 0);
        }

        else if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            myanimator.SetInteger("animint", 1);
        }

        else if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            myanimator.SetInteger("animint", 2);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            myanimator.SetInteger("animint", 3);
        }


	}
}
