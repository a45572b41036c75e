/*
 * Inspector-assigned array of coach entries, each a CoachClass component.
 */
using UnityEngine;

public class CoachInfo : MonoBehaviour {

	public CoachClass [] coachClass;
}
