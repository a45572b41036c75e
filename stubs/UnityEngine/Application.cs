// Stands in for the Unity engine's Application, Resources, PlayerPrefs and SceneManager: scenes from stubs/Scenes,
// prefabs from Resources/, and a PlayerPrefs file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine {
	/// <summary>
	/// Scene loading, prefabs and saved preferences come from files under the project and data
	/// folders, and OpenURL only prints the address where Unity would open it.
	/// </summary>
	public static class Application {
		static string dataPath;

		// UNITY_PERSISTENT_DATA_PATH, else <ProjectRoot>/.persistent; made when first asked for.
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(EngineHost.ProjectRoot, ".persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }

		// The load happens at the end of the frame.
		public static void LoadLevel(int index) { EngineHost.pendingLevel = index; }
		public static void LoadLevel(string name) {
			int index = Array.IndexOf(EngineHost.scenes, name);
			if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(index);
		}

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); Console.Out.Flush(); }
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// Resources/<path>.prefab is read into a template; any other file there is a texture named after it.
		public static Object Load(string path) {
			Object o;
			if (cache.TryGetValue(path, out o)) return o;
			var file = Path.Combine(EngineHost.ProjectRoot, "Resources", path);
			var dir = Path.GetDirectoryName(file);
			if (File.Exists(file + ".prefab")) o = PrefabReader.Read(XDocument.Load(file + ".prefab").Root, false)[0];
			else if (Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Length > 0) o = new Texture2D { name = Path.GetFileName(file) };
			return cache[path] = o;
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }
		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var e in XDocument.Load(File).Root.Elements()) {
						string v = (string)e.Attribute("value");
						prefs[(string)e.Attribute("key")] = e.Name == "int" ? int.Parse(v) : e.Name == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		/// <summary>
		/// Each set rewrites the whole PlayerPrefs.xml at once, while Unity writes preferences to
		/// disk only on PlayerPrefs.Save or on quitting.
		/// </summary>
		static void Set(string key, object value) {
			Prefs[key] = value;
			new XElement("PlayerPrefs", Prefs.Select(kv => new XElement(kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
				new XAttribute("key", kv.Key), new XAttribute("value", Convert.ToString(kv.Value, CultureInfo.InvariantCulture))))).Save(File);
		}
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// SceneManager has no members in this stub, unlike Unity's.
	/// </summary>
	public static class SceneManager { }
}
