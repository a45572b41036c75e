// Stands in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour: components, lookups,
// activation, and the coroutines a behaviour owns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal static bool building;	// set while the prefab reader or Instantiate builds objects: no root, no messages yet
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true, keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			m_Name = name;
			Attach(new Transform());
			if (!building) EngineHost.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Takes any string, whereas the engine throws for a tag not defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was == activeInHierarchy || !EngineHost.IsLive(this)) return;
			if (value) EngineHost.Wake(EngineHost.Behaviours(this)); else EngineHost.Sleep(EngineHost.Behaviours(this));
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			var c = Attach((Component)Activator.CreateInstance(componentType, true));
			if (c is EventSystems.UIBehaviour) AddComponent(typeof(RectTransform));
			if (c is MonoBehaviour b && !building && activeInHierarchy && EngineHost.IsLive(this)) EngineHost.Wake(new List<MonoBehaviour> { b });
			return c;
		}
		internal Component Attach(Component c) { c.m_GameObject = this; components.Add(c); return c; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) {
			list.AddRange(components.OfType<T>());
			foreach (var child in transform.children) if (includeInactive || child.gameObject.m_Active) child.gameObject.Collect(list, includeInactive);
		}

		// By name, or by a path "A/B/C" (a leading "/" ties it to a root), among active objects of the scene.
		public static GameObject Find(string name) {
			var parts = name.Split('/');
			return EngineHost.ActiveObjects().FirstOrDefault(go => Matches(go.transform, parts));
		}
		static bool Matches(Transform t, string[] parts) {
			for (int i = parts.Length - 1; i >= 0; t = t.parent, i--) {
				if (i == 0 && parts[0] == "" && parts.Length > 1) return t == null;
				if (t == null || t.name != parts[i]) return false;
			}
			return true;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike the engine, which
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.ActiveObjects().Where(go => go.tag == tag).ToArray(); }
	}

	public class Component : Object {
		[NonSerialized] internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		[NonSerialized] internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				var b = this as MonoBehaviour;
				if (b != null && b.awoken && gameObject.activeInHierarchy) EngineHost.Send(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			c.stack.Push(routine);
			EngineHost.coroutines.Add(c);
			EngineHost.Step(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineHost.coroutines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
		internal Coroutine() { }
	}
}
