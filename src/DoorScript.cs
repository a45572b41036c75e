/*
 * Swings a door about its local z axis in steps of speed degrees per frame. OpenDoor and CloseDoor
 * start coroutines whose direction and end angle follow clockwise and right. Clockwise doors open
 * by raising z toward 270 or 90 and close by lowering it to 180 or 0, and the other doors mirror
 * this. Each loop stops within one step of its target and then snaps to it exactly.
 */
using UnityEngine;
using System.Collections;
using System;

public class DoorScript : MonoBehaviour {

	public bool clockwise;
	public bool right;
	/// <summary>
	/// Degrees added or removed per frame, so the swing time depends on the frame rate.
	/// </summary>
	public float speed;

	// Use this for initialization
	void Start () {
		// Overwrites any value set in the inspector with 2.
		speed = 2f;
	}

	public void OpenDoor(){
		// The catch sees only exceptions thrown before the coroutine first yields, because
		// StartCoroutine runs it synchronously up to that point.
		try{
			StartCoroutine (OpenDoorRoutine ());
		}
		catch(Exception e){
			FeatureManager.handleException(e.StackTrace.ToString());
		}
	}
	
	public void CloseDoor(){
		try{
			StartCoroutine (CloseDoorRoutine ());
		}
		catch(Exception e){
			FeatureManager.handleException(e.StackTrace.ToString());
		}
	}

	IEnumerator OpenDoorRoutine(){
		if (clockwise) {
			if (right) {
				// localEulerAngles reads back in the range 0 to 360, so each target is approached
				// from inside that range. With speed 2 and a start of 180, z climbs 180, 182, and
				// so on until it reaches 268, then snaps to 270.
				while (transform.localEulerAngles.z < 270 - speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 270f);
			}else{
				while (transform.localEulerAngles.z < 90 - speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 90f);
			}
		}
		if (!clockwise) {
			if (right) {
				while (transform.localEulerAngles.z > 90 + speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 90f);

			} else {
				// A closed door at 0 would fail z > 270 + speed at once, so z jumps to 358 first.
				// With speed 2 it then falls 358, 356, and so on down to 272, then snaps to 270.
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 358);
				while (transform.localEulerAngles.z > 270 + speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 270f);
			}
		}
	}

	IEnumerator CloseDoorRoutine(){
		if (clockwise) {
			if (right) {
				while (transform.localEulerAngles.z > 180 + speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 180f);

			} else {
				// Stopping at speed rather than at 0 keeps the last step from crossing zero. Past
				// zero the angle would read back near 360 and the loop would continue.
				while (transform.localEulerAngles.z > 0 + speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);

			}
		}
		if (!clockwise) {
			if (right) {
				while (transform.localEulerAngles.z < 180 - speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 180f);

			} else {
				// The limit of 355 keeps the climb below 360, where the read value would wrap to
				// near 0 and the loop would never end. The last few degrees are covered by
				// snapping to 0, which equals 360.
				while (transform.localEulerAngles.z < 355 - speed) {
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed);
					yield return null;
				}
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);

			}
		}
	}


}
