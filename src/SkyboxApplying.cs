using UnityEngine;

public class SkyboxApplying : MonoBehaviour {
    private GameObject mycam;
	// Use this for initialization
	void Start () {
        // Relies on the spawned camera keeping the name "Main Camera(Clone)".
        mycam = GameObject.Find("Main Camera(Clone)");
    }
	
	// Update is called once per frame
	void Update () {
        // Keeps the skybox object centred on the camera horizontally at a fixed height of 95.
        transform.position = new Vector3(mycam.transform.position.x, 95, mycam.transform.position.z);
	}
}
