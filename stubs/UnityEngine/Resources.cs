// Stands in for UnityEngine.Resources: the files in the "Resources" folder beside the running assembly are the only
// assets, each loaded as a TextAsset (bytes, text; name = file name without extension) and found by its path
// without extension, as in Unity. Prefabs, atlases, textures and sounds are not there, so loading one gives null,
// unless the host has put one there with Add (as a test builds what a prefab would hold).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> s_cache = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_added = new Dictionary<string, Object>();

		static Resources()
		{
			Host.OnReset += () => { lock (s_cache) s_added.Clear(); };
		}

		/// <summary>
		/// Stand-in only: puts an asset at path (e.g. "Bundles/prefabs/slots"), until the next Host.Reset.
		/// A GameObject becomes a prefab: it leaves the scene, and only its copies come to life.
		/// </summary>
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject) Host.MakeAsset((GameObject)asset);
			lock (s_cache) s_added[Normalize(path)] = asset;
		}

		/// <summary>The folder that plays the project's Resources folder.</summary>
		public static string RootPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The TextAsset at path when a TextAsset is a systemTypeInstance; otherwise null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null) return null;
			string key = Normalize(path);
			lock (s_cache)
			{
				Object added;
				if (s_added.TryGetValue(key, out added)) return systemTypeInstance.IsInstanceOfType(added) ? added : null;
				if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
				TextAsset asset;
				if (s_cache.TryGetValue(key, out asset) && asset != null) return asset;
				string file = FindFile(key);
				if (file == null) return null;
				asset = Read(file);
				if (asset != null) s_cache[key] = asset;
				return asset;
			}
		}

		/// <summary>The TextAssets in the folder at path and its sub-folders when T can hold one; otherwise empty.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string dir = Path.Combine(RootPath, Normalize(path ?? string.Empty));
			lock (s_cache)
			{
				foreach (KeyValuePair<string, Object> pair in s_added)
					if (pair.Key.StartsWith(Normalize(path ?? string.Empty) + "/") && pair.Value is T) found.Add((T)pair.Value);
			}
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return found.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string rel = Path.GetRelativePath(RootPath, file);
				string key = Normalize(Path.Combine(Path.GetDirectoryName(rel) ?? string.Empty, Path.GetFileNameWithoutExtension(rel)));
				T asset = Load(key, typeof(T)) as T;
				if (asset != null && !found.Contains(asset)) found.Add(asset);
			}
			return found.ToArray();
		}

		/// <summary>Forgets the asset; a later Load reads its file again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			if (ReferenceEquals(assetToUnload, null)) return;
			lock (s_cache)
			{
				List<string> keys = new List<string>();
				foreach (KeyValuePair<string, TextAsset> pair in s_cache)
					if (ReferenceEquals(pair.Value, assetToUnload)) keys.Add(pair.Key);
				foreach (string key in keys) s_cache.Remove(key);
			}
		}

		/// <summary>Drops every loaded asset from the cache; those still referenced stay usable.</summary>
		public static void UnloadUnusedAssets()
		{
			lock (s_cache) s_cache.Clear();
		}

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/').Normalize(NormalizationForm.FormC);
		}

		// The file whose name without extension is the last part of key, in the folder the rest names.
		static string FindFile(string key)
		{
			int slash = key.LastIndexOf('/');
			string dir = Path.Combine(RootPath, slash < 0 ? string.Empty : key.Substring(0, slash));
			string stem = slash < 0 ? key : key.Substring(slash + 1);
			if (stem.Length == 0 || !Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			string caseless = null;
			foreach (string file in files)
			{
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string name = Path.GetFileNameWithoutExtension(file).Normalize(NormalizationForm.FormC);
				if (name == stem) return file;
				if (caseless == null && string.Equals(name, stem, StringComparison.OrdinalIgnoreCase)) caseless = file;
			}
			return caseless;
		}

		static TextAsset Read(string file)
		{
			try { return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)); }
			catch (Exception e) { Debug.LogWarning("Resources: cannot read " + file + ": " + e.Message); return null; }
		}
	}
}
