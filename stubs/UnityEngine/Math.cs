// Stands in for the Unity engine's maths types (Vector2, Vector3, Quaternion, Mathf, Color, Color32, Rect,
// Bounds, AnimationCurve, Keyframe), by Unity's conventions: left-handed axes, +Z forward, +Y up, angles in
// degrees, Euler rotations applied Z, then X, then Y.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public float magnitude => MathF.Sqrt(x * x + y * y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public override string ToString() => $"({x:F1}, {y:F1})";
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
		Vector3 d = target - current; float m = d.magnitude;
		return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
	}
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
	static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	static Quaternion Normalized(float x, float y, float z, float w) { float m = MathF.Sqrt(x * x + y * y + z * z + w * w); return new Quaternion(x / m, y / m, z / m, w / m); }
	// Z first, then X, then Y: q = qy * qx * qz.
	public static Quaternion Euler(float x, float y, float z) {
		float h = Mathf.Deg2Rad / 2;
		return new Quaternion(0, MathF.Sin(y * h), 0, MathF.Cos(y * h)) * new Quaternion(MathF.Sin(x * h), 0, 0, MathF.Cos(x * h)) * new Quaternion(0, 0, MathF.Sin(z * h), MathF.Cos(z * h));
	}
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	// From the rotation matrix R = Ry Rx Rz: m12 = -sin x, (m02, m22) = cos x (sin y, cos y), (m10, m11) = cos x (sin z, cos z).
	public Vector3 eulerAngles { get {
		float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
		float cx = MathF.Sqrt(m02 * m02 + m22 * m22), ex = MathF.Atan2(-m12, cx), ey, ez = 0;
		if (cx > 1e-5f) { ey = MathF.Atan2(m02, m22); ez = MathF.Atan2(m10, m11); }
		else ey = MathF.Atan2(-(2 * (x * z - w * y)), 1 - 2 * (y * y + z * z)); // gimbal lock: z = 0, y from m20 and m00
		return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
	} }
	static float Wrap(float rad) { float d = rad * Mathf.Rad2Deg; return d < -0.0057296f ? d + 360 : d; } // as the engine, a hair below 0 stays
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
		Vector3 f = forward.normalized;
		// A zero forward gives identity with no message here, whereas the engine also logs that
		// the look rotation viewing vector is zero.
		if (f.magnitude == 0) return identity;
		Vector3 r = Vector3.Cross(upwards, f).normalized, u = Vector3.Cross(f, r);
		float t = r.x + u.y + f.z, s;
		if (t > 0) { s = MathF.Sqrt(t + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
		if (r.x > u.y && r.x > f.z) { s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
		if (u.y > f.z) { s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
		s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2; return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
	}
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float k = Dot(a, b) < 0 ? -t : t;
		return Normalized(a.x * (1 - t) + b.x * k, a.y * (1 - t) + b.y * k, a.z * (1 - t) + b.z * k, a.w * (1 - t) + b.w * k);
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float d = Dot(a, b), sign = d < 0 ? -1 : 1; d *= sign;
		if (d > 0.9995f) return Lerp(a, b, t);
		float th = MathF.Acos(d), ka = MathF.Sin((1 - t) * th) / MathF.Sin(th), kb = sign * MathF.Sin(t * th) / MathF.Sin(th);
		return new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
	}
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
}

public static class Mathf {
	public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
	public static float Abs(float f) => MathF.Abs(f);
	public static int Abs(int value) => Math.Abs(value);
	public static float Floor(float f) => MathF.Floor(f);
	public static float Min(float a, float b) => MathF.Min(a, b);
	public static float Max(float a, float b) => MathF.Max(a, b);
	public static int RoundToInt(float f) => (int)MathF.Round(f); // halves to even, as the engine
	public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	public static float Clamp01(float value) => Clamp(value, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float LerpAngle(float a, float b, float t) {
		float d = (b - a) - MathF.Floor((b - a) / 360) * 360;
		return a + (d > 180 ? d - 360 : d) * Clamp01(t);
	}
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color green => new Color(0, 1, 0, 1);
	public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
	// As the engine: equal when the squared difference, taken as a 4-vector, is below 1e-10.
	public static bool operator ==(Color l, Color r) { float dr = l.r - r.r, dg = l.g - r.g, db = l.b - r.b, da = l.a - r.a; return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f; }
	public static bool operator !=(Color l, Color r) => !(l == r);
	public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public struct Color32 {
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Bounds {
	public Vector3 center, size;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	public bool Contains(Vector3 p) {
		Vector3 d = p - center;
		return MathF.Abs(d.x) <= size.x / 2 && MathF.Abs(d.y) <= size.y / 2 && MathF.Abs(d.z) <= size.z / 2;
	}
}

[Serializable]
public struct Keyframe {
	/// <summary>
	/// Has no weights or weighted mode, so every segment is evaluated as an unweighted cubic
	/// Hermite, unlike the engine's Keyframe, which can carry in and out weights.
	/// </summary>
	public float time, value, inTangent, outTangent;
}

// Keys are prefab data; outside the keys the curve holds the end values (the engine's default wrap mode).
[Serializable]
public class AnimationCurve {
	public Keyframe[] keys = new Keyframe[0];
	public float Evaluate(float time) {
		if (keys.Length == 0) return 0;
		if (time <= keys[0].time) return keys[0].value;
		for (int i = 1; i < keys.Length; i++) {
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			if (time > k1.time) continue;
			float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
		return keys[keys.Length - 1].value;
	}
}

}
