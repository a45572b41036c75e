// Stands in for the Unity engine's rendering, audio, animation, physics-body and platform parts. They draw,
// sound and simulate nothing; they keep the values set on them and give them back.
using System;
using System.Collections.Generic;

namespace UnityEngine {

/// <summary>
/// Mostly value holders; the computed members take bounds from the transform, Camera.main from the
/// scene roots, and rays from fieldOfView and the viewport rect.
/// </summary>
public class Texture : Object { }
public class Texture2D : Texture { }
public class Sprite : Object { }
public class Font : Object { }
public class Shader : Object { }
public class AudioClip : Object { }

public class Material : Object {
	public Color color = new Color(1, 1, 1, 1);
	public Texture mainTexture;
	public Shader shader;
}

public class Renderer : Component {
	public bool enabled { get; set; } = true;
	// Each renderer has its own material, as the engine's instanced `material`.
	[NonSerialized] Material[] mats;
	public Material[] materials { get => mats ??= new[] { new Material() }; set => mats = value; }
	public Material material => materials[0];
	/// <summary>
	/// Always a zero-size box at the object's position, unlike Unity, where it encloses the
	/// rendered mesh in world space.
	/// </summary>
	public Bounds bounds => new Bounds(transform.position, Vector3.zero);
}
public class MeshRenderer : Renderer { }

public class TextMesh : Component {
	public string text { get; set; }
}

public class Collider : Component {
	public bool isTrigger { get; set; }
	/// <summary>
	/// A plain Collider gives a zero-size box at its position, unlike Unity, whose bounds enclose
	/// the collider's shape.
	/// </summary>
	public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
}

public class BoxCollider : Collider {
	public Vector3 center;
	public Vector3 size = Vector3.one;
	// The world box around the scaled, rotated local box.
	public override Bounds bounds { get {
		Vector3 s = transform.LossyScale();
		Quaternion q = transform.rotation; Vector3 e = Vector3.Scale(size, s) / 2, ex = q * new Vector3(e.x, 0, 0), ey = q * new Vector3(0, e.y, 0), ez = q * new Vector3(0, 0, e.z);
		Vector3 ext = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
		return new Bounds(transform.position + q * Vector3.Scale(center, s), ext * 2);
	} }
}

public enum RigidbodyConstraints { FreezeAll = 126 }

public class Rigidbody : Component {
	public float mass = 1;
	public bool useGravity = true, freezeRotation;
	public RigidbodyConstraints constraints;
	public void AddForce(Vector3 force) { }
	public void AddTorque(Vector3 torque) { }
}

public class Animator : Behaviour {
	public float speed = 1;
	[NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
	public void SetInteger(string name, int value) => ints[name] = value;
	public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
	public void StopPlayback() { }
}

public class AudioListener : Behaviour {
	public static float volume { get; set; } = 1;
}

public class AudioSource : Behaviour {
	public float volume = 1, pitch = 1;
	[field: NonSerialized] public bool isPlaying { get; private set; }
	/// <summary>
	/// isPlaying stays true until Stop, unlike Unity, where it turns false once the clip ends.
	/// </summary>
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
	/// <summary>
	/// Nothing is created, unlike Unity, which makes a temporary object with an AudioSource to play
	/// the clip.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
}

public class Light : Behaviour {
	public Color color = new Color(1, 1, 1, 1);
	public float intensity = 1;
}

public class Canvas : Behaviour {
	public static void ForceUpdateCanvases() { }
}

public class Camera : Behaviour {
	public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
	public Color backgroundColor;
	public Rect rect = new Rect(0, 0, 1, 1);
	public float far { get => farClipPlane; set => farClipPlane = value; }
	public float aspect => Screen.width * rect.width / (Screen.height * rect.height);
	// The first enabled camera on an active object tagged MainCamera.
	public static Camera main { get {
		foreach (GameObject root in EngineHost.Roots)
			foreach (Camera c in root.GetComponentsInChildren<Camera>())
				if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
		return null;
	} }
	// The direction, in the camera's own axes, through a screen point at depth 1 (perspective projection
	// through the camera's viewport rect).
	Vector3 ViewDir(Vector3 p) {
		float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float nx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2 - 1, ny = (p.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2 - 1;
		return new Vector3(nx * tan * aspect, ny * tan, 1);
	}
	public Ray ScreenPointToRay(Vector3 position) {
		Vector3 d = transform.rotation * ViewDir(position);
		return new Ray(transform.position + d * nearClipPlane, d);
	}
	// position.z is the distance in front of the camera.
	public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewDir(position) * position.z;
}

public static class RenderSettings {
	public static Color ambientLight { get; set; }
	public static bool fog { get; set; }
	public static Color fogColor { get; set; }
	public static float fogDensity { get; set; }
}

public static class Screen {
	// UNITY_SCREEN "WIDTHxHEIGHT", default 1920x1080.
	static readonly int[] size = Array.ConvertAll((Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1920x1080").Split('x'), int.Parse);
	public static int width => size[0];
	public static int height => size[1];
	public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
}

public static class SleepTimeout {
	public const int NeverSleep = -1, SystemSetting = -2;
}

// This machine, as the runtime reports it; there is no graphics chip, so its name and memory are none and 0.
public static class SystemInfo {
	public static string deviceModel => Environment.MachineName;
	public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
	public static string graphicsDeviceName => "none";
	public static int graphicsMemorySize => 0;
	public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
}

public static class Caching {
	public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
}

public enum TextAnchor { LowerCenter }

public sealed class GUILayoutOption { }

public static class GUI {
	public static bool enabled { get; set; } = true;
	/// <summary>
	/// Always false, unlike Unity, which returns true on the frame the button is clicked.
	/// </summary>
	public static bool Button(Rect position, string text) => false;
}

public static class GUILayout {
	public static void Label(string text, params GUILayoutOption[] options) { }
}

}
