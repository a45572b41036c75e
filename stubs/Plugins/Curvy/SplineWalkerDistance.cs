// Stand-in for the Curvy spline package's SplineWalkerDistance: keeps its object at an arc-length
// Distance on Spline. It moves only when Distance is written or doUpdate is called, never by itself.
using UnityEngine;

public class SplineWalkerDistance : MonoBehaviour {
	public CurvySpline Spline;
	public float InitialDistance;
	public float Speed;
	public bool SetOrientation = true;
	/// <summary>
	/// Precision hint only; the walker uses the spline's one polyline either way.
	/// </summary>
	public bool FastInterpolation;

	float distance;

	/// <summary>
	/// Reads back what was written; writing places the object there.
	/// </summary>
	public float Distance {
		get { return distance; }
		set {
			distance = value;
			if (Spline != null) Spline.Place(transform, distance, SetOrientation);
		}
	}

	void Start() {
		InitPosAndRot();
	}

	public void InitPosAndRot() {
		Distance = InitialDistance;
	}

	/// <summary>
	/// One step: Distance moves by Speed (signed, per second) times the frame time, within the spline.
	/// </summary>
	public void doUpdate() {
		Distance = Mathf.Clamp(distance + Speed * Time.deltaTime, 0f, Spline.Length);
	}
}
