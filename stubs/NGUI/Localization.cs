// Stands in for NGUI, the UI toolkit: a small working replacement. Localization: the texts of one
// language, read from a text asset of "key = value" lines, looked up by key.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	const string DefaultLanguage = "English";

	static string mLanguage = DefaultLanguage;
	static Dictionary<string, string> mTexts = new Dictionary<string, string>();

	static Localization()
	{
		Host.OnReset += Clear;
	}

	/// The chosen language's name. Setting it only records the choice: the caller loads its texts.
	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = string.IsNullOrEmpty(value) ? DefaultLanguage : value; }
	}

	/// Replaces the texts with the asset's "key = value" lines. Blank lines, lines starting with "//"
	/// and lines without "=" are skipped; both sides are trimmed; "\n" in a value is a line break. A
	/// missing asset keeps the texts as they are and returns false.
	public static bool Load(TextAsset asset)
	{
		if (asset == null)
		{
			Debug.LogWarning("Localization: no text asset to load");
			return false;
		}
		Dictionary<string, string> texts = new Dictionary<string, string>();
		string all = asset.text ?? string.Empty;
		foreach (string raw in all.Split('\n'))
		{
			string line = raw.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal)) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			if (key.Length > 0) texts[key] = value;
		}
		mTexts = texts;
		return true;
	}

	/// The text for key, or the key itself when there is none.
	public static string Get(string key)
	{
		if (key == null) return null;
		string value;
		return mTexts.TryGetValue(key, out value) ? value : key;
	}

	static void Clear()
	{
		mLanguage = DefaultLanguage;
		mTexts = new Dictionary<string, string>();
	}
}
