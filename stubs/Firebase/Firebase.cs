// Stands in for the Firebase Unity SDK (namespaces Firebase and Firebase.RemoteConfig): a plain stand-in.
// Dependencies are always available; Remote Config fetches nothing and answers from the defaults it was
// given (cleared on UnityEngine.Host.OnReset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableDisabled,
		UnavailableInvalid,
		UnavilableMissing,
		UnavailablePermission,
		UnavailableUpdaterequired,
		UnavailableUpdating,
		UnavailableOther
	}

	public class FirebaseApp
	{
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static Task<DependencyStatus> FixDependenciesAsync()
		{
			return Task.FromResult(CheckDependencies());
		}
	}
}

namespace Firebase.RemoteConfig
{
	/// <summary>A config value, kept as text; the typed reads parse it (unparsable gives 0 / false).</summary>
	public struct ConfigValue
	{
		readonly string m_text;

		internal ConfigValue(string text) { m_text = text; }

		public string StringValue { get { return m_text ?? string.Empty; } }

		public double DoubleValue
		{
			get
			{
				double d;
				return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		public long LongValue
		{
			get
			{
				long l;
				return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)DoubleValue;
			}
		}

		public bool BooleanValue
		{
			get
			{
				string s = StringValue.Trim();
				return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> s_defaults = new Dictionary<string, string>();

		static FirebaseRemoteConfig()
		{
			Host.OnReset += () => s_defaults.Clear();
		}

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			Debug.Log("FirebaseRemoteConfig.SetDefaults: " + (defaults == null ? 0 : defaults.Count) + " keys");
			if (defaults == null) return;
			foreach (KeyValuePair<string, object> pair in defaults)
			{
				object v = pair.Value;
				s_defaults[pair.Key] = v is bool ? ((bool)v ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The default kept for key (nothing is fetched); an unknown key reads as empty / 0 / false.</summary>
		public static ConfigValue GetValue(string key)
		{
			string text;
			s_defaults.TryGetValue(key, out text);
			return new ConfigValue(text);
		}
	}
}
