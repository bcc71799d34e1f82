/*
 * Fades out and removes a particle effect. Start launches a coroutine that waits 6 seconds and
 * stops new particles from being visible. It then dims every live particle's alpha in 11 steps
 * about 0.1 s apart and destroys the game object.
 */
using UnityEngine;
using System.Collections;

public class Destroy : MonoBehaviour 
{
	#region Unity Functions
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(faid());
	}
	
	IEnumerator faid()
	{
		yield return new WaitForSeconds(6);
		// Buffer sized to maxParticles so GetParticles can return every live particle.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[GetComponent<ParticleSystem>().maxParticles];
		
		// Newly emitted particles start fully transparent, so only the ones being faded stay
		// visible.
		GetComponent<ParticleSystem>().startColor = Color.clear;
		int numParticlesAlive = GetComponent<ParticleSystem>().GetParticles(particles);
		for (int j = 10; j >= 0; j--)
		{
			for(int i = 0; i < numParticlesAlive; i++)
			{
				// Each step scales the current alpha, so the fade compounds. For example, 200
				// becomes 200 (j=10), then 180, 144 and so on, reaching 0 at j=0. The byte cast
				// truncates.
				particles[i].startColor = new Color32(particles[i].startColor.r, particles[i].startColor.g, particles[i].startColor.b, (byte)(particles[i].startColor.a * 0.1f * j));
			}
			
			GetComponent<ParticleSystem>().SetParticles(particles, numParticlesAlive);
			
			yield return new WaitForSeconds(0.1f);
			numParticlesAlive = GetComponent<ParticleSystem>().GetParticles(particles);
		}
		
		Destroy(gameObject);
	}
	
	#endregion
}
