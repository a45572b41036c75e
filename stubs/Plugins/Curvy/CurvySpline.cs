// Stand-in for the Curvy spline package's CurvySpline. Its control points are the children that carry a
// CurvySplineSegment, in child order, at their world positions. The curve through them (Catmull-Rom) is
// sampled into one polyline; Length, the control points' distances and placing at a distance all measure
// along that polyline, so a distance means the same everywhere. Moved control points rebuild it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : MonoBehaviour {
	const int Steps = 16; // polyline samples per curve segment

	List<CurvySplineSegment> segments = new List<CurvySplineSegment>();
	List<Vector3> controlPoints = new List<Vector3>();
	List<Vector3> samples = new List<Vector3>();
	List<float> distances = new List<float>(); // arc length at each sample

	public float Length {
		get { Refresh(); return distances[distances.Count - 1]; }
	}

	public void RefreshImmediately() {
		Build();
	}

	internal float DistanceOf(CurvySplineSegment segment) {
		Refresh();
		return distances[segments.IndexOf(segment) * Steps];
	}

	/// <summary>
	/// Puts target at the given arc length (clamped to the spline); oriented, its forward is the
	/// direction of increasing distance.
	/// </summary>
	internal void Place(Transform target, float distance, bool orient) {
		Refresh();
		int i = distances.BinarySearch(distance);
		if (i < 0) i = ~i - 1;
		i = Math.Max(0, Math.Min(i, samples.Count - 2));
		float span = distances[i + 1] - distances[i];
		float t = span > 0 ? Mathf.Clamp((distance - distances[i]) / span, 0f, 1f) : 0f;
		target.position = Vector3.Lerp(samples[i], samples[i + 1], t);
		if (orient) target.rotation = Quaternion.LookRotation(samples[i + 1] - samples[i]);
	}

	void Refresh() {
		if (samples.Count == 0 || !ReadControlPoints(new List<CurvySplineSegment>(), new List<Vector3>()))
			Build();
	}

	/// <summary>
	/// Reads the control points into the lists; true when they are the ones the curve was built from.
	/// </summary>
	bool ReadControlPoints(List<CurvySplineSegment> segs, List<Vector3> points) {
		for (int i = 0; i < transform.childCount; i++) {
			CurvySplineSegment segment = transform.GetChild(i).GetComponent<CurvySplineSegment>();
			if (segment != null) {
				segs.Add(segment);
				points.Add(segment.transform.position);
			}
		}
		if (points.Count != controlPoints.Count) return false;
		for (int i = 0; i < points.Count; i++)
			if (segs[i] != segments[i] || !points[i].Equals(controlPoints[i])) return false;
		return true;
	}

	void Build() {
		segments = new List<CurvySplineSegment>();
		controlPoints = new List<Vector3>();
		ReadControlPoints(segments, controlPoints);
		samples.Clear();
		distances.Clear();
		List<Vector3> p = controlPoints;
		int n = p.Count;
		for (int i = 0; i < n - 1; i++) {
			Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, n - 1)];
			for (int s = 0; s < Steps; s++) {
				float t = (float)s / Steps;
				samples.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
					+ (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
			}
		}
		samples.Add(p[n - 1]);
		distances.Add(0f);
		for (int i = 1; i < samples.Count; i++)
			distances.Add(distances[i - 1] + Vector3.Distance(samples[i - 1], samples[i]));
	}
}
