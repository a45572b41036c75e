// Stands in for the Unity engine's Transform and RectTransform: an ordered hierarchy whose world pose is the
// parent's pose composed with the local position, rotation and scale (Unity's axes and Euler order).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.Point(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InversePoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 LossyScale() { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.LossyScale(), m_LocalScale); }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		internal Vector3 Point(Vector3 p) {
			var w = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? w : m_Parent.Point(w);
		}
		internal Vector3 InversePoint(Vector3 p) {
			if (m_Parent != null) p = m_Parent.InversePoint(p);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}
		// A zero scale (objects hidden by scale) maps to 0 rather than infinity.
		static Vector3 Divide(Vector3 v, Vector3 s) {
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// Setting the parent keeps the world pose; a live object moved to the top becomes a root of the scene.
		public Transform parent {
			get { return m_Parent; }
			set {
				Vector3 p = position, s = LossyScale();
				Quaternion r = rotation;
				bool live = EngineHost.IsLive(gameObject);
				if (m_Parent != null) m_Parent.children.Remove(this); else EngineHost.roots.Remove(gameObject);
				m_Parent = value;
				if (value != null) value.children.Add(this); else if (live) EngineHost.roots.Add(gameObject);
				position = p;
				rotation = r;
				m_LocalScale = value == null ? s : Divide(s, value.LossyScale());
			}
		}
		internal void Attach(Transform parent) { m_Parent = parent; parent.children.Add(this); }

		// The object changes its Transform for a RectTransform, keeping place, values and children.
		internal void ReplaceWith(Transform t) {
			t.m_GameObject = gameObject;
			t.m_LocalPosition = m_LocalPosition; t.m_LocalRotation = m_LocalRotation; t.m_LocalScale = m_LocalScale;
			t.m_Parent = m_Parent; t.children = children;
			foreach (var child in children) child.m_Parent = t;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = t;
			gameObject.components[0] = t;
		}

		public Transform Find(string n) {
			Transform t = this;
			foreach (var part in n.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) break;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public Transform GetChild(int index) { return children[index]; }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }

		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}

	// Anchors are taken as centred on the parent, so anchoredPosition is the local position's x and y.
	public class RectTransform : Transform {
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }
	}
}
