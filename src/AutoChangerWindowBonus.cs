/*
 * Holds a background sprite reference; its Build override does nothing.
 */
using UnityEngine;

public class AutoChangerWindowBonus : AutoChanger {

	public UISprite Background;

	#region Public methods

	public override void Build() {
	}

	#endregion
}
