/*
 * Serializable reference to an asset under a Resources path. Load fills the unserialized cache,
 * and Unload or Dispose clears it. HasAsset only checks that a path is set, while IsLoaded checks
 * the cache.
 */
using System;
using UnityEngine;

namespace ObdeNix
{
	[Serializable]
	public struct ResourceObject : IDisposable
	{
		[SerializeField]
		string m_AssetPath;
		[SerializeField]
		string m_AssetExt;
		[NonSerialized]
		UnityEngine.Object m_LoadedAsset;

		public string Path { get { return m_AssetPath; } }
		public string Extension { get { return m_AssetExt; } }
		public UnityEngine.Object Asset { get { return m_LoadedAsset; } }
		public bool HasAsset { get { return !String.IsNullOrEmpty(m_AssetPath); } }
		public bool IsLoaded { get { return m_LoadedAsset != null; } }

		/// <summary>
		/// Being a struct, a copy keeps its own cache, so Load must run on the instance that is
		/// read afterwards.
		/// </summary>
		public UnityEngine.Object Load(Type type)
		{
			m_LoadedAsset = Resources.Load(m_AssetPath, type);
			return m_LoadedAsset;
		}

		public void Unload()
		{
			Dispose();
		}

		public void Dispose()
		{
			// The engine refuses to unload game objects and components; a prefab is let go instead.
			if (m_LoadedAsset is GameObject == false && m_LoadedAsset is Component == false)
				Resources.UnloadAsset(m_LoadedAsset);
			m_LoadedAsset = null;
		}
	}
}
