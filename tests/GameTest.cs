using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared scene, PlayerPrefs in a folder of its own and the scripts'
/// static state as at load; Boot builds the main scene's objects as the example does.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Application.persistentDataPath = m_dataPath;
		Host.Reset();
		PlayerPrefs.Reload();
		foreach (Type type in typeof(World).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
	}

	public void Dispose()
	{
		Host.Reset();
		try
		{
			Directory.Delete(m_dataPath, true);
		}
		catch (IOException)
		{
		}
	}

	/// <summary>The main scene's objects, then frames until World has started its services.</summary>
	protected static World Boot()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("Anchor");
		new GameObject("NotificationUtils").AddComponent<NotificationUtils>();
		GameObject go = new GameObject("World");
		go.SetActive(false);
		World world = go.AddComponent<World>();
		GameObject spinner = new GameObject("Spinner");
		spinner.transform.parent = go.transform;
		spinner.SetActive(false);
		world.spinner = spinner.transform;
		go.SetActive(true);
		Host.Run(0.2f);
		return world;
	}
}
