using UnityEngine;

/// <summary>
/// Per model data; length is the distance between the two track points the model spans.
/// </summary>
public class TrainLength : MonoBehaviour {
	public float length;
	public int category;
	public float wheel_pos1;
	public float wheel_pos2;
	public float offset;

	/// <summary>
	/// Engine, passenger or goods coach kinds.
	/// </summary>
	public enum CoachType{
		engine,
		passenger,
		goods
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
