// Stand-in for the standard-assets MouseOrbit camera script: while the mouse button is held, dragging turns
// the camera round Target, within the angle limits, keeping Distance from it and looking at it.
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	public Transform Target;
	public float Distance = 10f;
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	public float xMinLimit = -360f;
	public float xMaxLimit = 360f;

	const float DegreesPerPixel = 0.2f;

	float x;
	float y;
	Vector3 lastMouse;

	void Start() {
		x = transform.eulerAngles.y;
		y = transform.eulerAngles.x;
		lastMouse = Input.mousePosition;
	}

	void LateUpdate() {
		if (Target == null) return;
		if (Input.GetMouseButton(0)) {
			x += (Input.mousePosition.x - lastMouse.x) * DegreesPerPixel;
			y -= (Input.mousePosition.y - lastMouse.y) * DegreesPerPixel;
		}
		lastMouse = Input.mousePosition;
		x = Mathf.Clamp(x, xMinLimit, xMaxLimit);
		y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
		Quaternion rotation = Quaternion.Euler(y, x, 0f);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0f, 0f, -Distance) + Target.position;
	}
}
