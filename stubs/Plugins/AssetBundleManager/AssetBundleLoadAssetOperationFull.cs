// Stand-in for the engine's AssetBundleManager sample class AssetBundleLoadAssetOperationFull: loads one
// asset of a bundle asynchronously; Update starts the load once the bundle is at hand.
using System;
using UnityEngine;

namespace AssetBundles {
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation {
		protected string m_AssetBundleName;
		protected string m_AssetName;
		protected Type m_Type;
		protected bool m_Failed;
		protected AssetBundleRequest m_Request = null;

		public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type) {
			m_AssetBundleName = bundleName;
			m_AssetName = assetName;
			m_Type = type;
		}

		public override T GetAsset<T>() {
			if (m_Request != null && m_Request.isDone)
				return m_Request.asset as T;
			return null;
		}

		/// <summary>
		/// Returns true while still waiting to start the load.
		/// </summary>
		public override bool Update() {
			if (m_Request != null || m_Failed)
				return false;
			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
			if (bundle == null) {
				m_Failed = true;
				return false;
			}
			m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
			return false;
		}

		public override bool IsDone() {
			return m_Failed || (m_Request != null && m_Request.isDone);
		}
	}
}
