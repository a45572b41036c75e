using UnityEngine;

public class ParticleApplying : MonoBehaviour {

   private GameObject mycam;

	// Use this for initialization
	void Start () {
        // Find only sees active objects with exactly this name. If none is found, Update throws on
        // mycam.
        mycam = GameObject.Find("Main Camera(Clone)");

        // Detaching from the parent leaves position and yaw driven only by Update.
        transform.parent = null;

        
	}
	
	// Update is called once per frame
	void Update () {

        transform.position = new Vector3(mycam.transform.position.x, mycam.transform.position.y,mycam.transform.position.z);

        transform.eulerAngles = new Vector3(0, mycam.transform.eulerAngles.y - 90f, 0);
	
	}
}
