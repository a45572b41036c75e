// Stands in for the Unity engine's serialization: reads the XML prefab/scene/bundle format (see DESIGN.md) into
// objects, and makes Instantiate's deep copies with the references inside the copy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine {
	internal static class PrefabReader {
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		// The root GameObject elements of a prefab, <Scene> or <AssetBundle>; a live read joins the scene and wakes.
		internal static List<GameObject> Read(XElement root, bool live) {
			var made = new List<GameObject>();
			var sets = new List<KeyValuePair<Object, XElement>>();
			bool was = GameObject.building;
			GameObject.building = true;
			try {
				foreach (var e in root.Name == "GameObject" ? new[] { root } : root.Elements("GameObject")) made.Add(Build(e, null, sets));
				foreach (var s in sets) foreach (var a in s.Value.Attributes()) Set(s.Key, a.Name.LocalName, a.Value, path => Resolve(made, root.Name == "GameObject", path));
			} finally { GameObject.building = was; }
			if (live) {
				EngineHost.roots.AddRange(made);
				EngineHost.Wake(made.Where(go => go.m_Active).SelectMany(EngineHost.Behaviours).ToList());
			}
			return made;
		}

		static GameObject Build(XElement e, Transform parent, List<KeyValuePair<Object, XElement>> sets) {
			var go = new GameObject((string)e.Attribute("name") ?? "GameObject");
			if (parent != null) go.transform.Attach(parent);
			foreach (var a in e.Attributes())
				switch (a.Name.LocalName) {
				case "name": break;
				case "tag": go.tag = a.Value; break;
				case "active": go.m_Active = bool.Parse(a.Value); break;
				case "position": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
				case "eulerAngles": go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
				case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
				default: Debug.LogError("Prefab: GameObject has no attribute " + a.Name); break;
				}
			foreach (var c in e.Elements())
				if (c.Name == "GameObject") Build(c, go.transform, sets);
				else {
					var type = TypeOf(c.Name.LocalName);
					if (type == null) Debug.LogError("Prefab: no component class " + c.Name);
					else sets.Add(new KeyValuePair<Object, XElement>(go.AddComponent(type), c));
				}
			return go;
		}

		static Dictionary<string, Type> types;
		static Type TypeOf(string name) {
			if (types == null) {
				types = new Dictionary<string, Type>();
				var game = new List<Type>();
				try { game.AddRange(Assembly.Load("Assembly-CSharp").GetTypes()); } catch (System.IO.IOException) { }
				foreach (var t in typeof(Object).Assembly.GetTypes().Concat(game))
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) types[t.Name] = types[t.FullName] = t;
			}
			Type type;
			return types.TryGetValue(name, out type) ? type : null;
		}

		// A path from the file's root; in a prefab it may also start below the root object.
		static GameObject Resolve(List<GameObject> made, bool prefab, string path) {
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			Transform t = prefab ? made[0].transform.Find(path) : null;
			foreach (var go in made) if (t == null && go.name == first) t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
			return t == null ? null : t.gameObject;
		}

		// The object, or its component of the wanted type.
		internal static Object Pick(Object o, Type type) {
			var go = o as GameObject;
			return o == null || type.IsInstanceOfType(o) ? o : go != null ? go.GetComponent(type) : null;
		}

		// The fields a copy or a prefab sets: on game classes public or [SerializeField] ones, on the engine's own
		// classes every field; never [NonSerialized], readonly or those of Object/Component/Behaviour/Transform.
		static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> Fields(Type type) {
			List<FieldInfo> list;
			if (fields.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
			return fields[type] = list;
		}

		static void Set(Object target, string name, string value, Func<string, GameObject> resolve) {
			var f = Fields(target.GetType()).FirstOrDefault(x => x.Name == name);
			var p = f == null ? target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
			if (f != null) f.SetValue(target, Parse(f.FieldType, value, resolve));
			else if (p != null && p.CanWrite) p.SetValue(target, Parse(p.PropertyType, value, resolve));
			else Debug.LogError("Prefab: " + target.GetType().Name + " has no field " + name);
		}

		static object Parse(Type t, string s, Func<string, GameObject> resolve) {
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s);
			if (t == typeof(bool)) return bool.Parse(s);
			if (t.IsPrimitive) return Convert.ChangeType(s, t, inv);
			if (typeof(Object).IsAssignableFrom(t)) return Pick(s.StartsWith("@") ? Resources.Load(s.Substring(1)) : resolve(s), t);
			// An event's persistent calls, the handlers a scene binds, as <Button m_OnClick="OptionsMenu OptionsMenu.ComingSooRefresh" />:
			// each the path of the target object, a space, its component's class, '.' and the method; several separated by ';'.
			if (typeof(Events.UnityEvent).IsAssignableFrom(t)) {
				var e = (Events.UnityEvent)Activator.CreateInstance(t);
				foreach (var call in s.Split(';')) {
					int space = call.LastIndexOf(' '), dot = call.LastIndexOf('.');
					e.persistentCalls.Add(new Events.PersistentCall { target = resolve(call.Substring(0, space)).GetComponent(call.Substring(space + 1, dot - space - 1)), methodName = call.Substring(dot + 1) });
				}
				return e;
			}
			bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if (t.IsArray || list) {
				var item = list ? t.GetGenericArguments()[0] : t.GetElementType();
				var items = s == "" ? new object[0] : s.Split(';').Select(x => Parse(item, x.Trim(), resolve)).ToArray();
				var array = Array.CreateInstance(item, items.Length);
				Array.Copy(items, array, items.Length);
				return list ? Activator.CreateInstance(t, array) : array;
			}
			// Numbers "n1 n2 ...": a constructor of that many floats, else the public fields in declaration order;
			// a class of one public field (AnimationCurve's keys) takes the whole value into it.
			var nums = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == nums.Length && c.GetParameters().All(x => x.ParameterType == typeof(float)));
			if (ctor != null) return ctor.Invoke(nums.Select(n => (object)float.Parse(n, inv)).ToArray());
			var o = Activator.CreateInstance(t);
			var fs = t.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
			if (fs.Length == 1 && !fs[0].FieldType.IsPrimitive) fs[0].SetValue(o, Parse(fs[0].FieldType, s, resolve));
			else for (int i = 0; i < nums.Length; i++) fs[i].SetValue(o, Convert.ChangeType(double.Parse(nums[i], inv), fs[i].FieldType, inv));
			return o;
		}

		// Instantiate: a new root copy of the object's hierarchy at the original's world pose, woken if active.
		internal static Object Clone(Object original) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool was = GameObject.building;
			GameObject.building = true;
			GameObject copy;
			try {
				copy = Shell(source, map);
				foreach (var kv in map.ToArray()) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			} finally { GameObject.building = was; }
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			copy.transform.localScale = source.transform.LossyScale();
			EngineHost.roots.Add(copy);
			if (copy.m_Active) EngineHost.Wake(EngineHost.Behaviours(copy));
			return map[original];
		}

		static GameObject Shell(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name) { tag = source.tag, m_Active = source.m_Active };
			map[source] = go;
			foreach (var c in source.components) {
				var copy = go.AddComponent(c.GetType());
				map[c] = copy;
				var b = c as Behaviour;
				if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var child in source.transform.children) Shell(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			foreach (var f in Fields(from.GetType())) if (Copied(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map));
		}
		// Values, strings, engine objects, arrays, lists and [Serializable] classes are copied; other references
		// (events, delegates) keep what the new object's constructor made.
		static bool Copied(Type t) {
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				|| (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.FullName.StartsWith("System."));
		}
		static object Copy(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (!ReferenceEquals(o, null)) { Object copy; return map.TryGetValue(o, out copy) ? copy : o; }
			var array = v as Array;
			if (array != null) {
				var a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
				return a;
			}
			var list = v as IList;
			var n = Activator.CreateInstance(v.GetType(), true);
			if (list != null) foreach (var x in list) ((IList)n).Add(Copy(x, map));
			else CopyFields(v, n, map);
			return n;
		}
	}
}
