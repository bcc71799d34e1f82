// Stands in for UnityEngine.ParticleSystem: it plays from the start, giving birth to particles of the start colour
// at a steady rate of game time (Time.time); each lives a few seconds. GetParticles and SetParticles read and
// replace the living ones. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Color32 startColor { get; set; }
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

		const float EmissionRate = 10f;
		const float Lifetime = 5f;

		readonly List<Particle> m_alive = new List<Particle>();
		Vector3 m_box = Vector3.one;
		float m_lastTime = Time.time;
		float m_emitCarry;

		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		public ShapeModule shape { get { return new ShapeModule(this); } }

		/// <summary>Copies the living particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			Simulate();
			int n = Math.Min(particles.Length, m_alive.Count);
			m_alive.CopyTo(0, particles, 0, n);
			return n;
		}

		/// <summary>The first size particles of the array become the living ones.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			Simulate();
			m_alive.Clear();
			for (int i = 0; i < size && i < particles.Length; i++)
			{
				if (particles[i].remainingLifetime > 0f) m_alive.Add(particles[i]);
			}
		}

		// Brings the particles up to the current game time: they age and die, and new ones are born.
		void Simulate()
		{
			float dt = Time.time - m_lastTime;
			m_lastTime = Time.time;
			for (int i = m_alive.Count - 1; i >= 0; i--)
			{
				Particle p = m_alive[i];
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) m_alive.RemoveAt(i);
				else m_alive[i] = p;
			}
			m_emitCarry += EmissionRate * dt;
			for (; m_emitCarry >= 1f; m_emitCarry--)
			{
				if (m_alive.Count < maxParticles) m_alive.Add(new Particle { startColor = startColor, remainingLifetime = Lifetime });
			}
		}
	}
}
