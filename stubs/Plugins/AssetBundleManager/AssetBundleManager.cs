// Stand-in for the engine's AssetBundleManager sample: holds the manifest and the bundles loaded by name,
// reading a bundle from the game's bundle folder (persistentDataPath/assets/) the first time it is asked for.
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles {
	public class AssetBundleManager : MonoBehaviour {
		public static AssetBundleManifest AssetBundleManifestObject;

		static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

		/// <summary>
		/// Null when the bundle file cannot be read.
		/// </summary>
		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName) {
			LoadedAssetBundle bundle;
			if (!m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle)) {
				AssetBundle assetBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/assets/" + assetBundleName);
				if (assetBundle != null)
					m_LoadedAssetBundles[assetBundleName] = bundle = new LoadedAssetBundle(assetBundle);
			}
			return bundle;
		}
	}
}
