/*
 * Holds a header sprite and a close button; its Build does nothing.
 */
using UnityEngine;

public class AutoChangerWindowSettings : AutoChanger {

	public UISprite Header;
	public UIButton X;

	#region Public methods

	public override void Build() {
	}

	#endregion
}
