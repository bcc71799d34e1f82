/*
 * Holds a header sprite and two button references; Build does nothing.
 */
using UnityEngine;

public class AutoChangerWindowRateUs : AutoChanger {

	public UISprite Header;
	public UIButtonColor ButtonLater;
	public UIButtonColor ButtonOk;

	#region Public methods

	public override void Build() {
	}

	#endregion
}
