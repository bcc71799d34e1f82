using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music of the current screen and named sound effects, played on AudioSources of a
/// "SoundManager" object made on first use. Clips come from ResourcesManager.
/// </summary>
public class SoundManager
{
	private static GameObject m_object;
	private static AudioSource m_music;
	private static Dictionary<string, AudioSource> m_fx = new Dictionary<string, AudioSource> ();

	/// <summary>
	/// Plays the current screen's clip with its volume and pitch; nothing when the clip is missing.
	/// </summary>
	public static void PlayBackgroundMusic ()
	{
		ScreenBase screen = ScreenManager.get_current_screen ();
		if (screen == null)
			return;

		AudioClip clip = FindClip (screen.GetBackGroungClipName ());
		if (clip == null)
			return;

		EnsureObject ();
		m_music.clip = clip;
		m_music.loop = true;
		m_music.volume = screen.GetBackGroungVolume ();
		m_music.pitch = screen.GetBackGroungPitch ();
		m_music.Play ();
	}

	public static void SetBgMusicVolume (float volume)
	{
		EnsureObject ();
		m_music.volume = volume;
	}

	public static void PlayFX (string name)
	{
		AudioClip clip = FindClip (name);
		if (clip == null)
			return;

		// One source per effect, so StopFX stops just that one.
		EnsureObject ();
		AudioSource source;
		if (!m_fx.TryGetValue (name, out source)) {
			source = m_object.AddComponent<AudioSource> ();
			m_fx[name] = source;
		}
		source.clip = clip;
		source.Play ();
	}

	public static void StopFX (string name)
	{
		AudioSource source;
		if (m_object != null && m_fx.TryGetValue (name, out source)) {
			source.Stop ();
		}
	}

	static AudioClip FindClip (string name)
	{
		if (ResourcesManager.instance == null)
			return null;

		return ResourcesManager.instance.LoadSound (name);
	}

	static void EnsureObject ()
	{
		// Made again once destroyed, with fresh sources.
		if (m_object == null) {
			m_object = new GameObject ("SoundManager");
			Object.DontDestroyOnLoad (m_object);
			m_music = m_object.AddComponent<AudioSource> ();
			m_fx.Clear ();
		}
	}
}
