// Stand-in for the Curvy spline package's SplineAlign: puts its object on Spline at Distance (arc
// length) when it starts, facing along the spline.
using UnityEngine;

public class SplineAlign : MonoBehaviour {
	public CurvySpline Spline;
	public float Distance;

	void Start() {
		Spline.Place(transform, Distance, true);
	}
}
