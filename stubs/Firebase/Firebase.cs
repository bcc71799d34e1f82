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
	/// <summary>A config value.</summary>
	public struct ConfigValue
	{
		readonly object m_value;

		internal ConfigValue(object value) { m_value = value; }

		public long LongValue { get { return Convert.ToInt64(m_value ?? 0, CultureInfo.InvariantCulture); } }
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, object> s_defaults = new Dictionary<string, object>();

		static FirebaseRemoteConfig()
		{
			Host.OnReset += () => s_defaults.Clear();
		}

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			Debug.Log("FirebaseRemoteConfig.SetDefaults: " + defaults.Count + " keys");
			foreach (KeyValuePair<string, object> pair in defaults) s_defaults[pair.Key] = pair.Value;
		}

		/// <summary>The default kept for key (nothing is fetched); an unknown key reads as 0.</summary>
		public static ConfigValue GetValue(string key)
		{
			object value;
			s_defaults.TryGetValue(key, out value);
			return new ConfigValue(value);
		}
	}
}
