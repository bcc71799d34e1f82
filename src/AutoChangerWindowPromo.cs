/*
 * Holds a close button reference for a window; Build does nothing.
 */
using UnityEngine;

public class AutoChangerWindowPromo : AutoChanger {
	public UIButton X;

	Texture2D texture;

	#region Public methods

	public override void Build() {
	}

	#endregion
}
