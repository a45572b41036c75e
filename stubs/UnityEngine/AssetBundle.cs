// Stands in for the Unity engine's AssetBundle: a bundle file is the XML prefab format with an <AssetBundle> root
// holding one root GameObject per asset; the assets are templates, and the requests complete on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace UnityEngine {
	public class AssetBundle : Object {
		internal static readonly HashSet<string> loaded = new HashSet<string>();
		List<GameObject> assets;
		string[] names;
		string key;

		public static AssetBundle LoadFromFile(string path) {
			if (File.Exists(path)) return LoadFromMemory(File.ReadAllBytes(path));
			Debug.LogError("Unable to open archive file: " + path);
			return null;
		}
		// As the engine, a bundle whose assets are already loaded from another bundle is refused.
		public static AssetBundle LoadFromMemory(byte[] binary) {
			XElement root;
			try { root = XDocument.Load(new MemoryStream(binary)).Root; } catch (XmlException) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
			var bundle = new AssetBundle { assets = PrefabReader.Read(root, false) };
			// Names are the root objects' names in lower case, not the lower-case asset paths the
			// engine's bundles hold, so a lookup by full asset path finds nothing here.
			bundle.names = bundle.assets.Select(a => a.name.ToLowerInvariant()).ToArray();
			bundle.key = string.Join("/", bundle.names);
			if (loaded.Add(bundle.key)) return bundle;
			Debug.LogError("The AssetBundle can't be loaded because another AssetBundle with the same files is already loaded.");
			return null;
		}
		/// <summary>
		/// Loads the whole bundle at once, before the request is returned, and logs any load error
		/// right away, whereas the engine loads in the background.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(LoadFromMemory(binary)); }

		public string[] GetAllAssetNames() { return (string[])names.Clone(); }
		public Object LoadAsset(string name) { return Find(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(Find(name, typeof(Object))); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(Find(name, type)); }
		Object Find(string name, Type type) {
			int i = Array.IndexOf(names, name.ToLowerInvariant());
			return i < 0 ? null : PrefabReader.Pick(assets[i], type);
		}

		public void Unload(bool unloadAllLoadedObjects) {
			loaded.Remove(key);
			if (unloadAllLoadedObjects) foreach (var a in assets) EngineHost.Kill(a);
			names = new string[0];
			destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		readonly AssetBundle bundle;
		internal AssetBundleCreateRequest(AssetBundle bundle) { this.bundle = bundle; }
		public AssetBundle assetBundle { get { return bundle; } }
	}

	public class AssetBundleRequest : AsyncOperation {
		readonly Object loadedAsset;
		internal AssetBundleRequest(Object asset) { loadedAsset = asset; }
		public Object asset { get { return loadedAsset; } }
	}

	public class AssetBundleManifest : Object { }
}
