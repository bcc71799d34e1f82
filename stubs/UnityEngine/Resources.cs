// Stands in for UnityEngine.Resources: the files in the "Resources" folder beside the running assembly are the only
// assets, each loaded as a TextAsset (bytes, text; name = file name without extension) and found by its path
// without extension, as in Unity. Prefabs, atlases, textures and sounds are not there, so loading one gives null,
// unless the host has put one there with Add (as a test builds what a prefab would hold).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> s_cache = new Dictionary<string, TextAsset>();
		static readonly Dictionary<string, Object> s_added = new Dictionary<string, Object>();

		static Resources()
		{
			Host.OnReset += () => s_added.Clear();
		}

		/// <summary>The folder that plays the project's Resources folder.</summary>
		static string RootPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>
		/// Stand-in only: puts an asset at path (e.g. "Bundles/prefabs/slots"), until the next Host.Reset.
		/// A GameObject becomes a prefab: it leaves the scene, and only its copies come to life.
		/// </summary>
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject) Host.MakeAsset((GameObject)asset);
			s_added[path] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>The asset at path when it is a systemTypeInstance; otherwise null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object added;
			if (s_added.TryGetValue(path, out added)) return systemTypeInstance.IsInstanceOfType(added) ? added : null;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;

			TextAsset asset;
			if (!s_cache.TryGetValue(path, out asset))
			{
				// The file whose name without extension is the last part of path.
				string dir = Path.Combine(RootPath, Path.GetDirectoryName(path));
				if (!Directory.Exists(dir)) return null;
				foreach (string file in Directory.GetFiles(dir))
				{
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
						asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				}
				if (asset == null) return null;
				s_cache[path] = asset;
			}
			return asset;
		}

		/// <summary>The assets put in the folder at path that are a T; files (text assets) only when T can hold one.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			foreach (KeyValuePair<string, Object> pair in s_added)
			{
				if (pair.Key.StartsWith(path + "/") && pair.Value is T) found.Add((T)pair.Value);
			}
			string dir = Path.Combine(RootPath, path);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					found.Add((T)Load(path + "/" + Path.GetFileNameWithoutExtension(file), typeof(T)));
				}
			}
			return found.ToArray();
		}

		/// <summary>Forgets the asset; a later Load reads its file again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, TextAsset> pair in new List<KeyValuePair<string, TextAsset>>(s_cache))
			{
				if (pair.Value == assetToUnload) s_cache.Remove(pair.Key);
			}
		}

		/// <summary>Drops every loaded asset from the cache; those still referenced stay usable.</summary>
		public static void UnloadUnusedAssets()
		{
			s_cache.Clear();
		}
	}
}
