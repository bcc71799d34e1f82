// Stands in for UnityEngine.PlayerPrefs: typed key/value preferences kept in memory and written by Save
// to "playerprefs.txt" in Application.persistentDataPath, which the first access of a later run reads back.
// File format, one entry a line: <tag> TAB <key> TAB <value>, tag i (int), f (float) or s (string);
// key and value escape backslash, tab, newline and carriage return as \\ \t \n \r.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public const string FileName = "playerprefs.txt";

		static readonly object s_lock = new object();
		static Dictionary<string, object> s_values;

		/// <summary>The file Save writes to and the first access reads.</summary>
		public static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath ?? string.Empty, FileName); }
		}

		/// <summary>Drops the values in memory; the next access reads the file again (a restart of the game).</summary>
		public static void Reload()
		{
			lock (s_lock) s_values = null;
		}

		public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { lock (s_lock) Values.Remove(key); }

		/// <summary>Removes every key, and the saved file with them.</summary>
		public static void DeleteAll()
		{
			lock (s_lock)
			{
				s_values = new Dictionary<string, object>();
				try { if (File.Exists(FilePath)) File.Delete(FilePath); }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot delete " + FilePath + ": " + e.Message); }
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void Save()
		{
			lock (s_lock)
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> pair in Values)
				{
					string tag, text;
					if (pair.Value is int) { tag = "i"; text = ((int)pair.Value).ToString(CultureInfo.InvariantCulture); }
					else if (pair.Value is float) { tag = "f"; text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture); }
					else { tag = "s"; text = (string)pair.Value; }
					sb.Append(tag).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
				}
				string path = FilePath;
				try
				{
					string dir = Path.GetDirectoryName(path);
					if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
					string temp = path + ".tmp";
					File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
					File.Move(temp, path, true);
				}
				catch (Exception e) { Debug.LogError("PlayerPrefs: cannot save " + path + ": " + e.Message); }
			}
		}

		// A key stored as another type reads as the default, as in Unity.
		static T Get<T>(string key, T defaultValue)
		{
			lock (s_lock)
			{
				object value;
				if (key != null && Values.TryGetValue(key, out value) && value is T) return (T)value;
				return defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			lock (s_lock) Values[key] = value;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null) s_values = Read(FilePath);
				return s_values;
			}
		}

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path)) return values;
			string[] lines;
			try { lines = File.ReadAllLines(path, Encoding.UTF8); }
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); return values; }
			foreach (string line in lines)
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				int i; float f;
				switch (parts[0])
				{
					case "i": if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i; break;
					case "f": if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f; break;
					case "s": values[key] = text; break;
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}
