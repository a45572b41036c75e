// Stands in for the Unity engine's Object (fake null, Instantiate, Destroy), its attributes, yield instructions
// and Debug; Debug writes each message as one line on standard output.
using System;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal string m_Name;
		[NonSerialized] internal bool destroyed;

		public string name {
			get { var c = this as Component; return c != null ? c.gameObject.m_Name : m_Name; }
			set { var c = this as Component; if (c != null) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Casting a reference to bool here is false only for null or for an object marked
		/// destroyed by the stub's own engine host; everything else counts as alive.
		/// </summary>
		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }
		public static bool operator ==(Object x, Object y) { bool a = x, b = y; return !a || !b ? a == b : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static Object Instantiate(Object original) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component) return PrefabReader.Clone(original);
			var copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { EngineHost.pendingDestroys.Add(new EngineHost.PendingDestroy { obj = obj, due = Time.time + t }); }
		public static void DestroyImmediate(Object obj) { EngineHost.Kill(obj); }
		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? ((Component)target).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keep = true;
		}
	}

	[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Completes on the frame after it was made, unless a subclass says otherwise.
	public class AsyncOperation : YieldInstruction {
		readonly int frame = Time.frameCount;
		protected AsyncOperation() { }
		public virtual bool isDone { get { return Time.frameCount > frame; } }
	}

	public static class Debug {
		public static void Log(object message) { Write(message); }
		/// <summary>
		/// LogError writes the same stdout line as Log here, while Unity records it as an
		/// error-type entry.
		/// </summary>
		public static void LogError(object message) { Write(message); }
		/// <summary>
		/// Only the type, message and first stack-trace line are printed, on one line, whereas
		/// Unity logs the whole exception.
		/// </summary>
		public static void LogException(Exception exception) {
			Write(exception.GetType().Name + ": " + exception.Message + " " + (exception.StackTrace ?? "").Split('\n')[0].Trim());
		}
		static void Write(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); Console.Out.Flush(); }
	}
}

namespace UnityEngine.Playables {
	/// <summary>
	/// An empty struct here, unlike Unity's PlayableGraph, which carries a handle and methods.
	/// </summary>
	public struct PlayableGraph { }
}
