/*
 * Inspector data for one coach: its type, name and description.
 */
using UnityEngine;

public class CoachClass : MonoBehaviour {

	public CoachType coachType;
	public string nameValue;
	[TextArea]
	public string description;
}
