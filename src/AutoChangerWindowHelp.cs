/*
 * Holds references to a close button and a payout transform; Build does nothing.
 */
using UnityEngine;

public class AutoChangerWindowHelp : AutoChanger {

	public UIButton X;
	public Transform payout;

	Texture2D texture;

	#region Public methods

	public override void Build() {
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Walks every descendant of payoutT and tints children named line or column with a fixed pixel
	/// of texture at half alpha. The texture must be set and readable first.
	/// </summary>
	void setPayOutColors(Transform payoutT){
		
		foreach(Transform transformChild in payoutT){
			if(transformChild.name == "line"){
				Color c = texture.GetPixel(8, 778);
				c.a = 0.5f;
				transformChild.GetComponent<UISprite>().color = c;
				
			}else if (transformChild.name == "column"){
				Color c = texture.GetPixel(8, 1004);
				c.a = 0.5f;
				transformChild.GetComponent<UISprite>().color = c;
			}
			
			if(transformChild.childCount > 0){
				setPayOutColors(transformChild);
			}
		}
	}

	#endregion
}
