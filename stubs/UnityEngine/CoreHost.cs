// Stand-in for the Unity engine's player loop, coroutines, Time, Application and Debug: a plain
// engine that lets the game's scripts run. Host is the stand-in's own entry: the example and the
// tests call it to run frames and to clear the scene between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
		static List<Action> s_posted = new List<Action>();

		/// <summary>Raised by Reset, so the stand-ins can clear their own static state.</summary>
		public static event Action OnReset;

		/// <summary>Runs the action at the start of the next frame, as SDKs raise their events.</summary>
		public static void Post(Action action)
		{
			s_posted.Add(action);
		}

		/// <summary>Presses the key for the next frame, as the Android back button is Escape.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
		}

		/// <summary>One frame: posted actions, Start, Update, coroutines, LateUpdate, then due Destroys.</summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;

			List<Action> posted = s_posted;
			s_posted = new List<Action>();
			foreach (Action a in posted) Guard(a);

			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.m_destroyed || b.m_started || !b.m_awoken || !b.isActiveAndEnabled) continue;
					b.m_started = true;
					again = true;
					Messages.Invoke(b, "Start", null, false);
				}
			}
			Call("Update");
			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (Coroutine c in b.m_coroutines.ToArray()) c.Tick();
			}
			Call("LateUpdate");

			foreach (KeyValuePair<Object, float> d in s_toDestroy.ToArray())
			{
				if (d.Value > Time.time + 1e-5f) continue;
				s_toDestroy.Remove(d);
				DestroyNow(d.Key);
			}
		}

		/// <summary>Destroys every object, clears time, posted events and PlayerPrefs, then raises OnReset.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				go.m_asset = false;
				if (go.transform.parent == null) DestroyNow(go);
			}
			s_objects.Clear();
			s_toDestroy.Clear();
			s_posted.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Application.isQuitting = false;
			PlayerPrefs.DeleteAll();
			if (OnReset != null) OnReset();
		}

		static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.m_destroyed && b.m_started && b.isActiveAndEnabled) Messages.Invoke(b, message, null, false);
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || go.isAsset) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_destroyed) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static List<GameObject> AllGameObjects()
		{
			return s_objects.FindAll(go => !go.m_destroyed && !go.isAsset);
		}

		/// <summary>Takes the hierarchy out of the scene, as a prefab asset that Instantiate copies.</summary>
		internal static void MakeAsset(GameObject go)
		{
			go.m_asset = true;
		}

		/// <summary>Active objects or components of the type.</summary>
		internal static List<Object> FindAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
				}
			}
			return list;
		}

		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour) RefreshBehaviour((MonoBehaviour)c);
		}

		internal static void RefreshActivity(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour) RefreshBehaviour((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.ChildList()) RefreshActivity(child.gameObject);
		}

		/// <summary>Awake the first time its object is active, then OnEnable / OnDisable as it turns on and off.</summary>
		internal static void RefreshBehaviour(MonoBehaviour b)
		{
			if (b.m_destroyed || b.gameObject.isAsset) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				Messages.Invoke(b, "Awake", null, false);
				if (b.m_destroyed) return;
				active = b.gameObject.activeInHierarchy;
			}
			if (active && b.enabled && !b.m_onEnabled)
			{
				b.m_onEnabled = true;
				Messages.Invoke(b, "OnEnable", null, false);
			}
			else if ((!active || !b.enabled) && b.m_onEnabled)
			{
				b.m_onEnabled = false;
				Messages.Invoke(b, "OnDisable", null, false);
			}
			// Coroutines stop when their object is deactivated, not when the behaviour is disabled.
			if (!active) b.StopAllCoroutines();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.ChildList()) DestroyNow(child.gameObject);
				// As in Unity, each OnDestroy still finds the object's other components; all go after.
				Component[] components = go.m_components.ToArray();
				foreach (Component c in components)
				{
					if (c is MonoBehaviour) Retire((MonoBehaviour)c);
				}
				foreach (Component c in components)
				{
					if (c is Transform) continue;
					c.m_destroyed = true;
					go.m_components.Remove(c);
				}
				go.m_destroyed = true;
				go.transform.m_destroyed = true;
				if (go.transform.parent != null) go.transform.SetParent(null, false);
				s_objects.Remove(go);
				return;
			}
			if (obj is Transform) return;
			if (obj is Component)
			{
				DestroyComponent((Component)obj);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour) Retire((MonoBehaviour)c);
			c.m_destroyed = true;
			c.gameObject.m_components.Remove(c);
		}

		static void Retire(MonoBehaviour b)
		{
			b.StopAllCoroutines();
			if (b.m_onEnabled)
			{
				b.m_onEnabled = false;
				Messages.Invoke(b, "OnDisable", null, false);
			}
			if (b.m_awoken) Messages.Invoke(b, "OnDestroy", null, false);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A coroutine that yields one of these waits while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A running coroutine: a stack of routines (a yielded IEnumerator runs nested) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		float m_waitUntil;
		int m_frame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			finished = true;
			m_owner.m_coroutines.Remove(this);
		}

		bool Waiting()
		{
			if (m_wait is WaitForSeconds) return Time.time + 1e-5f < m_waitUntil;
			if (m_wait is CustomYieldInstruction) return ((CustomYieldInstruction)m_wait).keepWaiting;
			if (m_wait is Coroutine) return !((Coroutine)m_wait).finished;
			// null, a number or anything else waits for the next frame.
			return m_frame == Time.frameCount;
		}

		internal void Tick()
		{
			if (finished) return;
			if (m_owner.m_destroyed || !m_owner.gameObject.activeInHierarchy)
			{
				Stop();
				return;
			}
			if (Waiting()) return;
			Advance();
		}

		internal void Advance()
		{
			while (!finished)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) Stop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					m_stack.Push((IEnumerator)y);
					continue;
				}
				m_wait = y;
				m_frame = Time.frameCount;
				if (y is WaitForSeconds) m_waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}

	/// <summary>Game time, advanced by Host.Step.</summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		static string s_persistentDataPath;

		public static bool isPlaying = true;
		public static bool isQuitting { get; internal set; }
		public static string lastOpenedURL { get; private set; }

		/// <summary>
		/// A folder outside the work tree (the user's local data folder), which a test may point
		/// elsewhere.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Program");
				}
				return s_persistentDataPath;
			}
			set
			{
				Directory.CreateDirectory(value);
				s_persistentDataPath = value;
			}
		}

		/// <summary>Sends OnApplicationQuit to every behaviour of the active objects, then saves PlayerPrefs.</summary>
		public static void Quit()
		{
			isQuitting = true;
			foreach (MonoBehaviour b in Host.Behaviours())
			{
				if (!b.m_destroyed && b.gameObject.activeInHierarchy) Messages.Invoke(b, "OnApplicationQuit", null, false);
			}
			// Unity saves PlayerPrefs as the application quits.
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }

		static void Write(string prefix, object message)
		{
			Console.WriteLine(prefix + message);
		}
	}
}
