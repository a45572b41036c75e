// Stands in for the Unity engine's UnityEngine.Events (UnityAction, UnityEvent): listeners added in code, and the
// persistent calls a scene or prefab binds (read by PrefabReader), run by Invoke, the persistent calls first.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A handler bound in a scene or prefab: a method without arguments of the target component.
	[Serializable]
	internal class PersistentCall {
		internal Object target;
		internal string methodName;
		internal void Invoke() { target.GetType().GetMethod(methodName, Type.EmptyTypes).Invoke(target, null); }
	}

	public abstract class UnityEventBase {
		protected readonly List<Delegate> calls = new List<Delegate>();
		public void RemoveAllListeners() { calls.Clear(); }
	}

	public class UnityEvent : UnityEventBase {
		// Copied by Instantiate with the event; RemoveAllListeners leaves them, as it does in the engine.
		internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var p in persistentCalls) p.Invoke(); foreach (UnityAction call in calls.ToArray()) call(); }
	}

	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}
