// Stand-in for the Curvy spline package's CurvySplineSegment: marks a child of a CurvySpline as one of
// its control points.
using UnityEngine;

public class CurvySplineSegment : MonoBehaviour {
	/// <summary>
	/// Arc length from the start of the parent spline to this control point.
	/// </summary>
	public float Distance {
		get { return transform.parent.GetComponent<CurvySpline>().DistanceOf(this); }
	}
}
