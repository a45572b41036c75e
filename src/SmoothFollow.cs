/*
 * Places a camera each LateUpdate behind its target. It turns toward the target's yaw and moves
 * toward a fixed height above the target, both damped, sits at distance behind on that yaw and
 * looks at the target.
 */
using UnityEngine;

/**
 * Simple camera script for following a specific target in smoth way.
 */
public class SmoothFollow : MonoBehaviour
{
	public Transform target;

	public float distance = 40;
	public float height = 15;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	private float wantedRotationAngle;
	private float wantedHeight;
	private float currentRotationAngle;
	private float currentHeight;
	private Quaternion currentRotation;

    private float heightOffset;
    private float rotationOffset;

	void Start(){
	}

	void LateUpdate(){
		if( !target) 
			return;

		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;
		
		currentRotationAngle = transform.eulerAngles.y;
		currentHeight = transform.position.y;
		
		// Damping times frame time is the share of the gap closed each frame. At 3 and 60 frames
		// per second, that is about 5%.
		currentRotationAngle = Mathf.LerpAngle( currentRotationAngle, wantedRotationAngle + rotationOffset, rotationDamping * Time.deltaTime );
		currentHeight = Mathf.Lerp( currentHeight, wantedHeight + heightOffset, heightDamping * Time.deltaTime );
		
		currentRotation = Quaternion.Euler( 0, currentRotationAngle, 0);
		
		transform.position = target.position;
		// Steps back along the damped yaw only, so the target's pitch and roll are ignored.
		transform.position -= currentRotation * Vector3.forward * distance;
		
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		transform.LookAt(target);
		
	}
}
