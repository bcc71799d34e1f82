// Stands in for UnityEngine's AudioSource (plays a clip over game time: nothing is heard here), Renderer and
// MeshRenderer (the material it draws with) and Collider and BoxCollider (whether it takes hits).
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float m_volume = 1f;
		float m_startTime;
		bool m_started;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		/// <summary>True from Play until the clip's length (at this pitch) has passed in game time, or until Stop;
		/// a looping clip plays on. Disabling the source or its object stops it.</summary>
		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled) m_started = false;
				if (!m_started || clip == null) return false;
				if (loop) return true;
				float elapsed = (Time.time - m_startTime) * Math.Abs(pitch);
				return elapsed >= 0f && elapsed < clip.length;
			}
		}

		/// <summary>The last clip given to PlayOneShot, its volume, and how many one-shots were asked for.</summary>
		internal AudioClip lastOneShot { get; private set; }
		internal float lastOneShotVolume { get; private set; }
		internal int oneShotCount { get; private set; }

		public void Play()
		{
			m_started = clip != null && isActiveAndEnabled;
			m_startTime = Time.time;
		}

		public void Stop() { m_started = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			lastOneShot = clip;
			lastOneShotVolume = volumeScale * m_volume;
			oneShotCount++;
		}
	}

	public class Renderer : Component
	{
		Material m_shared;
		bool m_instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_shared; }
			set { m_shared = value; m_instanced = false; }
		}

		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!m_instanced && m_shared != null)
				{
					m_shared = new Material(m_shared) { name = m_shared.name + " (Instance)" };
					m_instanced = true;
				}
				return m_shared;
			}
			set { m_shared = value; m_instanced = value != null; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }
}
