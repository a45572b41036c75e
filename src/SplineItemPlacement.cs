/*
 * Adjusts the control points (children) of resultSpline. setHeight ramps their heights between
 * minHeight and maxHeight. setObjects puts each one beside the matching point of sourceSpline,
 * pushed sideways by ofset. Both run as coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplineItemPlacement : MonoBehaviour
{

	public CurvySpline sourceSpline;
	public CurvySpline resultSpline;
	public float minHeight;
	public float maxHeight;
	public int startPoint;
	public int endPoint;
	public float ofset = 5;


	public void setHeight() {
		StartCoroutine(setHeightThread());
	}

	public void setObjects() {
		StartCoroutine(setObjectsThread());
	}

	IEnumerator setHeightThread() {
		// Heights rise evenly from minHeight at startPoint to maxHeight at endPoint.
		float perHeight = (maxHeight-minHeight)/(endPoint-startPoint);

		Debug.Log("perHeight: " + perHeight);

		// Points before startPoint sit at minHeight, points from endPoint on at maxHeight. With
		// heights 0 and 10 and points 2 and 7, each step is 2: child 4 gets 4, child 6 gets 8,
		// child 7 gets 10.
		for (int i=0; i < startPoint; i++) {
			GameObject go = resultSpline.transform.GetChild(i).gameObject;
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, minHeight, go.transform.localPosition.z);
		}

		for (int i=startPoint; i < endPoint; i++) {
			GameObject go = resultSpline.transform.GetChild(i).gameObject;
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, minHeight + perHeight*(i-startPoint), go.transform.localPosition.z);
		}

		for (int i=endPoint; i < resultSpline.transform.childCount; i++) {
			GameObject go = resultSpline.transform.GetChild(i).gameObject;
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, maxHeight, go.transform.localPosition.z);
		}

		yield return null;
	}

	/// <summary>
	/// A temporary walker on sourceSpline gives the spline's orientation at each segment's
	/// distance. Its right vector sets the sideways offset. sourceSpline needs at least as many
	/// children as resultSpline.
	/// </summary>
	IEnumerator setObjectsThread() {
		GameObject temp = new GameObject ("temp");
		SplineWalkerDistance splineWalker = temp.AddComponent<SplineWalkerDistance> ();
		splineWalker.Spline = sourceSpline;
		splineWalker.SetOrientation = true;

		yield return null;

		for (int i=0; i < resultSpline.transform.childCount; i++) {
			GameObject go = resultSpline.transform.GetChild(i).gameObject;
			CurvySplineSegment segment = sourceSpline.transform.GetChild(i).GetComponent<CurvySplineSegment>();

			splineWalker.InitialDistance = segment.Distance;
			splineWalker.InitPosAndRot();

			go.transform.position = sourceSpline.transform.GetChild (i).transform.position + temp.transform.right * ofset;

			// After the last point the result spline is rebuilt and the temporary walker removed.
			if(i == resultSpline.transform.childCount-1) {
				resultSpline.RefreshImmediately();
				DestroyImmediate(temp);
			}

		}

		Debug.Log ("different Splines assigned");
	}


}
