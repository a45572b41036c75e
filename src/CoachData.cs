using UnityEngine;

/// <summary>
/// Sits on a coach asset's "Coach" object: the share in percent of each child model variant in a
/// train, one entry per child.
/// </summary>
public class CoachData : MonoBehaviour {

	public int[] percentage;
}
