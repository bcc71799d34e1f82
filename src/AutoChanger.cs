/*
 * Base Unity component with a Build hook that subclasses override; here it does nothing.
 */
using UnityEngine;

public class AutoChanger : MonoBehaviour {
	protected const int imageHigh = 2044;

	protected string fileName = "colors";

	#region Public methods

	public virtual void Build() {}

	#endregion
}
