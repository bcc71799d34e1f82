// Stands in for UnityEngine's AudioSource (plays a clip: nothing is heard here), Renderer and
// MeshRenderer (the material it draws with) and Collider and BoxCollider (whether it takes hits).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float m_volume = 1f;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		/// <summary>From Play, with a clip, until Stop.</summary>
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }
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
