/*
 * Warning 0649 is silenced because these fields are set only through serialization; Build is
 * empty.
 */
#pragma warning disable 0649

using UnityEngine;

public class AutoChangerWindowAddFound : AutoChanger {
	public UISprite Header;
	public UIButton X;
	public BuyWindowLine buyLine;


	#region Public methods

	public override void Build() {
	}

	#endregion
}
