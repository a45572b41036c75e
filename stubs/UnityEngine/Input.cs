// Stands in for the Unity engine's input and physics queries (Input, KeyCode, Touch, TouchPhase, Ray,
// RaycastHit, Physics). The player program sets the input state through Input's setters and points at
// objects through Physics.pointerTarget.
using System.Collections.Generic;

namespace UnityEngine {

public enum KeyCode { Escape = 27, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, A = 97, C = 99, L = 108, O = 111, P = 112 }

public enum TouchPhase { Moved }

public struct Touch {
	public Vector2 position { get; set; }
	public Vector2 deltaPosition { get; set; }
	public TouchPhase phase { get; set; }
}

public static class Input {
	// Per key or mouse button (button b is id -1-b): held, frame of the last press, frame of the last release.
	// The player sets input between frames, so a change made while Time.frameCount is N shows as
	// Down/Up during frame N+1 only, the next frame the scripts run.
	static readonly Dictionary<int, int[]> state = new Dictionary<int, int[]>();
	static int[] Of(int id) { if (!state.TryGetValue(id, out int[] s)) state[id] = s = new[] { 0, -9, -9 }; return s; }
	static void Set(int id, bool down) { int[] s = Of(id); if ((s[0] == 1) != down) { s[0] = down ? 1 : 0; s[down ? 1 : 2] = Time.frameCount; } }
	static bool Now(int id, int i) => Of(id)[i] + 1 == Time.frameCount;

	public static Vector3 mousePosition { get; set; }
	public static Touch[] touches { get; set; } = new Touch[0];
	public static int touchCount => touches.Length;
	public static Touch GetTouch(int index) => touches[index];
	public static void SetMouseButton(int button, bool down) => Set(-1 - button, down);
	public static bool GetMouseButton(int button) => Of(-1 - button)[0] == 1;
	public static bool GetMouseButtonDown(int button) => Now(-1 - button, 1);
	public static bool GetMouseButtonUp(int button) => Now(-1 - button, 2);
	public static void SetKey(KeyCode key, bool down) => Set((int)key, down);
	public static bool GetKeyDown(KeyCode key) => Now((int)key, 1);
	public static bool GetKeyUp(KeyCode key) => Now((int)key, 2);
}

public struct Ray {
	public Vector3 origin { get; }
	public Vector3 direction { get; }
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	public Collider collider { get; internal set; }
	public Vector3 point { get; internal set; }
}

public static class Physics {
	// The object the player points at; a ray hits its first collider (on it or its children), whatever the ray.
	public static GameObject pointerTarget;
	public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
		Collider c = pointerTarget ? pointerTarget.GetComponentInChildren<Collider>() : null;
		hitInfo = new RaycastHit { collider = c, point = c ? c.transform.position : Vector3.zero };
		return c;
	}
}

}
