// Stands in for UnityEngine.ParticleSystem: particles are born (Emit, or emission while playing) in the shape's box
// with the start colour, age with game time (Time.time) and die at the end of their lifetime; GetParticles and
// SetParticles read and replace the living ones. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
		}

		/// <summary>A view on the system, as Unity's modules are: a copy still writes into the system.</summary>
		public struct ShapeModule
		{
			readonly ParticleSystem m_system;

			internal ShapeModule(ParticleSystem system) { m_system = system; }

			public Vector3 box
			{
				get { return m_system.m_box; }
				set { m_system.m_box = value; }
			}
		}

		readonly List<Particle> m_alive = new List<Particle>();
		readonly System.Random m_random = new System.Random();
		Vector3 m_box = new Vector3(1f, 1f, 1f);
		bool m_playing = true; // play on awake
		float m_lastTime;
		float m_emitCarry;
		int m_maxParticles = 1000;

		/// <summary>Particles born per second of game time while playing, how long each lives, and its speed.</summary>
		internal float emissionRate = 10f;
		internal float startLifetime = 5f;
		internal float startSpeed = 1f;

		public ParticleSystem() { m_lastTime = Time.time; }

		public Color startColor { get; set; } = Color.white;

		public int maxParticles
		{
			get { return m_maxParticles; }
			set { m_maxParticles = Math.Max(0, value); }
		}

		public ShapeModule shape { get { return new ShapeModule(this); } }

		public bool isPlaying { get { return m_playing; } }

		public int particleCount { get { Simulate(); return m_alive.Count; } }

		public void Play() { Simulate(); m_playing = true; }

		/// <summary>Stops emission; living particles live out their time.</summary>
		public void Stop() { Simulate(); m_playing = false; m_emitCarry = 0f; }

		public void Emit(int count)
		{
			Simulate();
			Spawn(count);
		}

		/// <summary>Copies the living particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			if (particles == null) throw new ArgumentNullException("particles");
			Simulate();
			int n = Math.Min(particles.Length, m_alive.Count);
			m_alive.CopyTo(0, particles, 0, n);
			return n;
		}

		/// <summary>The first size particles of the array become the living ones.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			if (particles == null) throw new ArgumentNullException("particles");
			Simulate();
			m_alive.Clear();
			int n = Math.Min(Math.Min(size, particles.Length), m_maxParticles);
			for (int i = 0; i < n; i++)
				if (particles[i].remainingLifetime > 0f) m_alive.Add(particles[i]);
		}

		// Brings the particles up to the current game time: ageing, moving, dying, and emission while playing.
		void Simulate()
		{
			float now = Time.time;
			float dt = Math.Max(0f, now - m_lastTime);
			m_lastTime = now;
			if (dt <= 0f) return;
			for (int i = m_alive.Count - 1; i >= 0; i--)
			{
				Particle p = m_alive[i];
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) { m_alive.RemoveAt(i); continue; }
				p.position = p.position + p.velocity * dt;
				m_alive[i] = p;
			}
			if (!m_playing) return;
			m_emitCarry += emissionRate * dt;
			int born = (int)m_emitCarry;
			m_emitCarry -= born;
			Spawn(born);
		}

		void Spawn(int count)
		{
			Color c = startColor;
			Color32 color = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
			for (int i = 0; i < count && m_alive.Count < m_maxParticles; i++)
			{
				Vector3 dir = new Vector3(Next() * 2f - 1f, Next() * 2f - 1f, Next() * 2f - 1f);
				m_alive.Add(new Particle
				{
					position = new Vector3((Next() - 0.5f) * m_box.x, (Next() - 0.5f) * m_box.y, (Next() - 0.5f) * m_box.z),
					velocity = dir * startSpeed,
					startColor = color,
					startSize = 1f,
					startLifetime = startLifetime,
					remainingLifetime = startLifetime,
				});
			}
		}

		float Next() { return (float)m_random.NextDouble(); }

		static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
	}
}
