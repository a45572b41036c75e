using UnityEngine;

/// <summary>
/// Keeps an engine or coach model between its two track points: reference[0] the front one,
/// reference[1] the rear one. TrainManager fills both right after adding the component.
/// </summary>
public class PhysicalPosition : MonoBehaviour {

	public GameObject[] reference = new GameObject[2];

	// The points move in Update, so the model follows them afterwards.
	void LateUpdate()
	{
		transform.position = (reference[0].transform.position + reference[1].transform.position) / 2;
		transform.LookAt(reference[0].transform);
	}
}
