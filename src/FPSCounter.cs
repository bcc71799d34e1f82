/*
 * Counts frames and, each time more than updateInterval real seconds pass, writes that span's
 * average frame rate to the label.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class FPSCounter : MonoBehaviour
{
	public UILabel label;

	public float updateInterval = 0.5f;
	

	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	void Update()
	{
		++frames;
		
		float timeNow = Time.realtimeSinceStartup;
		
		if (timeNow > lastInterval + updateInterval)
		{
			// For example, 31 frames over 0.52 s gives 59.62.
			fps = (float)(frames / (timeNow - (float)lastInterval));
			frames = 0;
			lastInterval = timeNow;

			label.text = fps.ToString("f2");
		}
	}

	double lastInterval;
	int frames;
	float fps;
}
