using UnityEngine;

/**
 * This script rotates camera to look at a specific object in defined damping speed. 
 */
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	private float damping =6;
	private bool smooth = true;
	

	void LateUpdate(){
		if(target){
			
			if(smooth)
			{
				// Look at and dampen the rotation
				Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);

				// Slerp by deltaTime times 6 eases the camera toward facing the target rather than
				// snapping.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
			}	
			else
			{
				// Just lookat
				transform.LookAt(target);
			}
		}
	}
	void Start(){
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
