/*
 * Holds inspector-set references to the slots screen's sprites, materials, labels and particle
 * system. Its Build override is empty, so AutoChangerAll's call to it changes nothing.
 */
using UnityEngine;

public class AutoChangerSlotsScreen : AutoChanger {

	/// <summary>
	/// Unity serializes these public fields and sets them on the prefab; nothing in this class
	/// reads them.
	/// </summary>
	public UISprite ball;
	public UISprite handle;
	public UISprite xpBar;
	public UISprite levelIconUp;
	public UISprite xpBarFrame;
	public UISprite levelIconDown;
	public UISprite machineIconPanel;
	public UISprite slotsFrame;
	public UISprite slotsBack;
	public UISprite creditPanelBack;
	public UISprite winingFrameIn;
	public UISprite winingFrameOut;
	public UISprite winPanelBack;
	public UISprite frame1;
	public UISprite linesFrame;
	public UISprite maxBetFrame;
	public UISprite betFrame;
	public UISprite buttonPanel;
	public UISprite settingsFrame;
	public UISprite moreGamesFrame;
	public UISprite videoFrame;
	public UISprite payTableButtonFrame;
	public UISprite storeButtonFrame;
	public UISprite settingsPanel;

	public Material LightMat1;
	public Material LightMat2;
	public Material buttonSpinMat;
	public Material buttonMaxBetMat;
	public Material buttonLinesMat;
	public Material buttonBetMat;
	public Material settingsMat;
	public Material moreGamesMat;
	public Material videoMat;
	public Material payTableButtonMat;
	public Material storeButtonMat;

	public UILabel winLabel;
	public UILabel creditBetLabel;
	public UILabel creditLinesLabel;
	public UILabel creditsLabel;
	public UILabel betLabel;
	public UILabel maxBetLabel;
	public UILabel linesLabel;
	public UILabel spinLabel;
	public ParticleSystem expParticles;

	/// <summary>
	/// This field is private and not serialized, so the inspector cannot set it, and nothing here
	/// assigns it.
	/// </summary>
	Texture2D texture;

	#region Public methods

	public override void Build() {}

	#endregion
}
