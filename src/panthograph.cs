using UnityEngine;

public class panthograph : MonoBehaviour {
    public GameObject panthograph1;
    public GameObject panthograph2;

	// Use this for initialization
	void Start () {
        panthograph1 = transform.FindChild("pantograph-01").gameObject;
        panthograph2 = transform.FindChild("pantograph-02").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
            // The whole loop runs inside a single frame, so the pantograph moves up instantly
            // rather than animating. The steps are counted here, since an x angle read back past
            // 90 comes out folded below 90.
            for (float x = panthograph1.transform.eulerAngles.x; x < 90; x += 0.1f)
            {
                Debug.Log("" + panthograph1.transform.eulerAngles.x);
                panthograph1.transform.eulerAngles = new Vector3(panthograph1.transform.eulerAngles.x + 0.1f, panthograph1.transform.eulerAngles.y, panthograph1.transform.eulerAngles.z);
                panthograph2.transform.localPosition = new Vector3(panthograph2.transform.localPosition.x, panthograph2.transform.localPosition.y + 0.001f, panthograph2.transform.localPosition.z);
                panthograph2.transform.eulerAngles = new Vector3(panthograph2.transform.eulerAngles.x + 1f, panthograph2.transform.eulerAngles.y, panthograph2.transform.eulerAngles.z);
            }

    }
    
}
