// Stands in for the UnityEngine attributes the scripts carry (SerializeField, HideInInspector, ExecuteInEditMode,
// AddComponentMenu; they only mark code for the editor) and for UnityEngine.SceneManagement (the one scene here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }

		public string componentMenu { get; private set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string sceneName) { name = sceneName; }

		public string name { get; private set; }
	}

	public static class SceneManager
	{
		/// <summary>The game runs in one scene.</summary>
		public static Scene GetActiveScene() { return new Scene("Main"); }
	}
}
