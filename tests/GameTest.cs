using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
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
		foreach (KeyValuePair<FieldInfo, object> f in s_statics)
		{
			// A collection is made anew (they all start empty); any other value is put back.
			bool collection = f.Value is ICollection && !(f.Value is Array);
			f.Key.SetValue(null, collection ? Activator.CreateInstance(f.Value.GetType()) : f.Value);
		}
	}

	/// <summary>The scripts' static fields as they are when their classes load.</summary>
	static readonly Dictionary<FieldInfo, object> s_statics = ReadStatics();

	static Dictionary<FieldInfo, object> ReadStatics()
	{
		Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
		foreach (Type type in typeof(World).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
			}
		}
		return statics;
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

	/// <summary>Frames, with real time for the background downloads, until done (10 s at most).</summary>
	protected static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Host.Step(1f / 30f);
			Thread.Sleep(10);
		}
	}

	/// <summary>An inactive object to build a prefab in, so nothing in it wakes while it is built.</summary>
	protected static GameObject Template(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	protected static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>Puts the template where ResourcesManager loads prefabs from; Boot after this.</summary>
	protected static GameObject AddPrefab(GameObject template)
	{
		Resources.Add("Bundles/prefabs/" + template.name, template);
		template.SetActive(true);
		return template;
	}

	/// <summary>A window prefab of that name holding T.</summary>
	protected static T WindowPrefab<T>(EGameWindow window) where T : WindowBase
	{
		GameObject go = Template(window.ToString());
		T w = go.AddComponent<T>();
		AddPrefab(go);
		return w;
	}

	/// <summary>The slots screen prefab: the screen, its HUD, wheel, watch-video button and slot machine, and the win windows.</summary>
	protected static ScreenSlots SlotsPrefab()
	{
		GameObject go = Template("slots");
		ScreenSlots screen = go.AddComponent<ScreenSlots>();
		screen.Hundle = new GameObject("Handle");
		screen.Hundle.transform.parent = go.transform;
		screen.bonusParticales = new GameObject("BonusParticles");
		screen.bonusParticales.transform.parent = go.transform;
		screen.bonusParticales.SetActive(false);
		screen.extraAnimations = new UIExtraAnimation[0];
		screen.jacpots = new JackpotViewer[0];
		screen.winLabel = Child<UILabel>(go, "WinLabel");
		screen.watchVideoLocker = Child<UISpinButtonLocker>(go, "WatchVideo");
		screen.watchVideoLocker.gameObject.AddComponent<BoxCollider>();
		screen.wheel = Child<Wheel>(go, "Wheel");
		screen.wheel.gameObject.SetActive(false);
		LobbyHudHandler hud = Child<LobbyHudHandler>(go, "Hud");
		hud.labelLevel = Child<UILabel>(hud.gameObject, "Level");
		hud.labelExpirience = Child<UILabel>(hud.gameObject, "Experience");
		hud.labelMoneyCount = Child<UILabel>(hud.gameObject, "Money");
		hud.MoneyRiseParticles = hud.gameObject.AddComponent<ParticleSystem>();
		hud.ExperienceBarParticles = Child<ParticleSystem>(hud.gameObject, "ExperienceParticles");
		hud.tinyJackpotAmountLabel = Child<UILabel>(hud.gameObject, "TinyJackpot");
		hud.hugeJackpotAmountLabel = Child<UILabel>(hud.gameObject, "HugeJackpot");
		hud.flashJackpotAmountLabel = Child<UILabel>(hud.gameObject, "FlashJackpot");
		hud.multiTiny = 50;
		hud.multiHuge = 500;
		hud.expProgress = Child<UISlider>(hud.gameObject, "ExperienceBar");
		hud.light1Tween = Child<TweenValue>(hud.gameObject, "Light1");
		hud.light2Tween = Child<TweenValue>(hud.gameObject, "Light2");
		hud.light1Tween.enabled = false;
		hud.light2Tween.enabled = false;
		screen.lobbyHudHandler = hud;
		Child<UIPanel>(go, "SlotMachine").gameObject.AddComponent<UISlotController>();
		AddPrefab(go);
		// Plain windows for the wins, since WindowData takes any prefab when its own is missing.
		WindowPrefab<WindowBase>(EGameWindow.wnd_big_win);
		WindowPrefab<WindowBase>(EGameWindow.wnd_mega_win);
		return screen;
	}

	/// <summary>The main scene's objects as the start makes them, then frames until World has started its services.</summary>
	protected static World Boot()
	{
		World world = Example.LoadMainScene();
		Host.Run(0.2f);
		return world;
	}
}
