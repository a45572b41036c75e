// Stands in for the Unity engine's player loop: the scene's root objects, engine messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, deferred Destroy, scene loads and Time.
// EngineHost is the hook the player program and the tests drive it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine {
	public static class Time {
		/// <summary>
		/// Fixed per frame rather than measured: one frame at targetFrameRate, or at 30 when none
		/// is set, times timeScale. At timeScale 1 with no target rate, each frame adds 1/30 s to
		/// Time.time.
		/// </summary>
		public static float deltaTime { get { return timeScale * (Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f); } }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Always 0.02 and read-only here, whereas in the engine 0.02 is only the default and the
		/// property can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class EngineHost {
		internal struct PendingDestroy { public Object obj; public float due; }
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		internal static int pendingLevel = -1;
		internal static string[] scenes;
		static string projectRoot;

		// UNITY_PROJECT_ROOT, else the first folder holding Assembly-CSharp.csproj above the current one or the program.
		public static string ProjectRoot {
			get {
				if (projectRoot != null) return projectRoot;
				projectRoot = Environment.GetEnvironmentVariable("UNITY_PROJECT_ROOT");
				foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); projectRoot == null && d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) projectRoot = d.FullName;
				return projectRoot ?? (projectRoot = Directory.GetCurrentDirectory());
			}
		}

		public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }
		public static string PathOf(GameObject go) {
			var p = go.transform.parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}

		public static void Boot() {
			roots.Clear(); coroutines.Clear(); pendingDestroys.Clear();
			pendingLevel = -1;
			Time.time = 0f; Time.frameCount = 0; Time.timeScale = 1f;
			Resources.cache.Clear(); AssetBundle.loaded.Clear(); PlayerPrefs.prefs = null;
			scenes = File.ReadAllLines(Path.Combine(ProjectRoot, "stubs", "Scenes", "scenes.txt")).Select(l => l.Trim()).Where(l => l != "").ToArray();
			LoadScene(0);
		}

		public static void Frame() {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			var live = new List<MonoBehaviour>();
			foreach (var go in ActiveObjects()) live.AddRange(go.components.OfType<MonoBehaviour>());
			foreach (var b in live) if (Runs(b) && !b.started) {
				b.started = true;
				var routine = Send(b, "Start") as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			// FixedUpdate runs at most once a frame here, and only while timeScale is above 0,
			// whereas the engine runs it as many times as fixedDeltaTime steps fit into the time
			// that has passed, which may be zero or several.
			if (Time.timeScale > 0f) Dispatch(live, "FixedUpdate");
			Dispatch(live, "Update");
			Resume(false);
			Dispatch(live, "LateUpdate");
			Dispatch(live, "OnGUI");
			Resume(true);
			Predicate<PendingDestroy> due = d => d.due <= Time.time;
			var destroys = pendingDestroys.FindAll(due);
			pendingDestroys.RemoveAll(due);
			foreach (var d in destroys) Kill(d.obj);
			if (pendingLevel >= 0) LoadScene(pendingLevel);
		}

		static bool Runs(MonoBehaviour b) { return b && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }
		static void Dispatch(List<MonoBehaviour> live, string message) { foreach (var b in live) if (Runs(b) && b.started) Send(b, message); }

		static void LoadScene(int index) {
			pendingLevel = -1;
			foreach (var go in roots.ToArray()) if (!go.keep) Kill(go);
			Application.loadedLevel = index;
			PrefabReader.Read(XDocument.Load(Path.Combine(ProjectRoot, "stubs", "Scenes", scenes[index] + ".scene")).Root, true);
		}

		internal static bool IsLive(GameObject go) {
			var t = go.transform;
			while (t.parent != null) t = t.parent;
			return roots.Contains(t.gameObject);
		}

		// Active objects of the scene, depth first in child order.
		internal static IEnumerable<GameObject> ActiveObjects() {
			var stack = new Stack<Transform>(roots.Where(go => go.m_Active).Select(go => go.transform).Reverse());
			while (stack.Count > 0) {
				var t = stack.Pop();
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) if (t.children[i].gameObject.m_Active) stack.Push(t.children[i]);
			}
		}

		// The behaviours of an object and of its children that are active under it.
		internal static List<MonoBehaviour> Behaviours(GameObject go) {
			var list = go.GetComponents<MonoBehaviour>().ToList();
			foreach (var child in go.transform.children) if (child.gameObject.m_Active) list.AddRange(Behaviours(child.gameObject));
			return list;
		}

		// Awake for each behaviour not yet awake, then OnEnable for the enabled ones.
		internal static void Wake(List<MonoBehaviour> list) {
			foreach (var b in list) if (!b.awoken && b) { b.awoken = true; Send(b, "Awake"); }
			foreach (var b in list) if (b && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}
		internal static void Sleep(List<MonoBehaviour> list) {
			foreach (var b in list) {
				if (b.awoken && b.enabled) Send(b, "OnDisable");
				b.StopAllCoroutines();
			}
		}

		internal static void Kill(Object obj) {
			if (!obj) return;
			var go = obj as GameObject;
			if (go != null) {
				bool active = go.activeInHierarchy;
				foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
				foreach (var c in go.components.ToArray()) Remove(c, active);
				go.destroyed = true;
				var parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform); else roots.Remove(go);
			} else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component) { var c = (Component)obj; Remove(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}
		static void Remove(Component c, bool active) {
			var b = c as MonoBehaviour;
			if (b != null && b.awoken) {
				if (active && b.enabled) Send(b, "OnDisable");
				Send(b, "OnDestroy");
				b.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		// Engine messages are found by name on the behaviour's class or its bases, private ones too.
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static object Send(MonoBehaviour b, string message) {
			var key = (b.GetType(), message);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) {
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(b, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		// Runs a coroutine until its next yield; a yielded IEnumerator runs nested, its first step at once.
		internal static void Step(Coroutine c) {
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
				var y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static readonly Dictionary<Type, PropertyInfo> isDone = new Dictionary<Type, PropertyInfo>();
		static bool Ready(Coroutine c, bool endOfFrame) {
			var w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= c.frame) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done;
			PropertyInfo p;
			if (!isDone.TryGetValue(w.GetType(), out p)) isDone[w.GetType()] = p = w.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
			return p == null || (bool)p.GetValue(w);
		}
		static void Resume(bool endOfFrame) {
			foreach (var c in coroutines.ToArray()) {
				if (!c.done && !(c.owner && c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (!c.done && Ready(c, endOfFrame)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
