/*
 * Turns a train into loose physics debris. Update calls CrashEffect on Game.player when C is
 * pressed. CrashEffect climbs to the parent of the given object, removes its rigidbodies and
 * disables the scripts that drive it along the track. It then gives every child mesh its own
 * collider and rigidbody and pushes it up and to one side.
 */
using UnityEngine;

public class CrashManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void Update ()
    {
        if (Input.GetKeyDown (KeyCode.C ))
        {
            CrashEffect ();
        }
    }

    /// <summary>
    /// Making a wreck out of the make.
    /// </summary>
    /// <param name="go">Go.</param>
    public void CrashEffect(GameObject go = null)
    {
        GameObject crashedObject;
        // A null argument falls back to Game.player. The chosen object must have a parent, and
        // that parent is treated as the whole train.
        if (go == null)
        {
            crashedObject = Game.player;
        } else
        {
            crashedObject = go;
        }
        GameObject trainPrefab = crashedObject.transform.parent.gameObject;
        // These lookups skip inactive children, so hidden parts keep their state and get no
        // physics.
        MeshRenderer[] meshren = trainPrefab.GetComponentsInChildren<MeshRenderer>();
        SplineWalkerDistance[] splinewalknig = trainPrefab.GetComponentsInChildren<SplineWalkerDistance>();
        TrackItem[] trackitems = trainPrefab.GetComponentsInChildren<TrackItem>();
        PhysicalPosition[] physposition = trainPrefab.GetComponentsInChildren<PhysicalPosition>();
        TrainController[] traincont = trainPrefab.GetComponentsInChildren<TrainController>();
        CompartmentController[] comCont = trainPrefab.GetComponentsInChildren<CompartmentController>();
        Rigidbody[] rig = trainPrefab.GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < rig.Length; i++)
        {
            // DestroyImmediate removes each body now rather than at the end of the frame. That way
            // the Rigidbody added to a mesh object below is a fresh one rather than colliding with
            // an old one still present.
            DestroyImmediate(rig[i]);
        }

        for (int j = 0; j < comCont.Length; j++)
        {
            comCont[j].enabled = false;
        }

        for (int k = 0; k < traincont.Length; k++)
        {
            traincont[k].enabled = false;
        }

        for (int l = 0; l < trackitems.Length; l++)
        {
            trackitems[l].enabled = false;
        }

        for (int m = 0; m < splinewalknig.Length; m++)
        {
            splinewalknig[m].enabled = false;
        }

        for (int n = 0; n < meshren.Length; n++)
        {
            meshren[n].gameObject.AddComponent<BoxCollider>();
            meshren[n].gameObject.AddComponent<Rigidbody>();
            meshren[n].gameObject.GetComponent<Rigidbody>().AddForce(50 * Vector3.up);
            // Random.Range with int arguments excludes the upper bound, so it returns 1 or 2. Each
            // side is therefore picked half the time.
            if (Random.Range(1, 3) == 1) {
                meshren[n].gameObject.GetComponent<Rigidbody>().AddForce(30 * Vector3.right);
                meshren[n].gameObject.GetComponent<Rigidbody>().AddTorque(10 * Vector3.right);
            }
            else
            {
                meshren[n].gameObject.GetComponent<Rigidbody>().AddForce(30 * Vector3.left);
                meshren[n].gameObject.GetComponent<Rigidbody>().AddTorque(10 * Vector3.left);
            }
        }

    }

}
