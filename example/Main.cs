// The start: does what Unity does on loading the main scene, and no more. It creates the scene's
// objects that the scripts look up or use as singletons, runs the frame loop for a few seconds,
// prints what the player holds and quits.
using System;
using UnityEngine;

public static class Example
{
	/// <summary>The main scene's objects, as Unity creates them when it loads the scene.</summary>
	public static World LoadMainScene()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("Anchor");
		new GameObject("NotificationUtils").AddComponent<NotificationUtils>();

		// Scene objects get their serialized fields before Awake, so World starts inactive.
		GameObject go = new GameObject("World");
		go.SetActive(false);
		World world = go.AddComponent<World>();
		GameObject spinner = new GameObject("Spinner");
		spinner.transform.parent = go.transform;
		spinner.SetActive(false);
		world.spinner = spinner.transform;
		go.SetActive(true);
		return world;
	}

	public static void Main()
	{
		LoadMainScene();
		Host.Run(3f);

		Console.WriteLine("coins: " + World.player.get_monets());
		Console.WriteLine("level: " + World.player.get_level());
		Console.WriteLine("next bonus: " + World.player.get_next_bonus_time());

		Application.Quit();
	}
}
