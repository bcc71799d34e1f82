using UnityEngine;

/// <summary>
/// Shared switches and paths.
/// </summary>
public class Utils
{
	// Extra logging, set from World.debug.
	public static bool debug;

	/// <summary>
	/// The file:// address of the asset bundle with this name under persistentDataPath.
	/// </summary>
	public static string GetPath (string name)
	{
		return "file://" + Application.persistentDataPath + "/" + name;
	}
}
