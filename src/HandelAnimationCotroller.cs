/*
 * Animates a pull handle through numbered sprite frames, setting the stick sprite and a separate
 * ball sprite to the frame in handlePos. A press makes the handle follow the pointer. On release
 * it animates back up and starts a spin if it was pulled past frame 3. Spin events gate input: a
 * spin disables it, a cancel enables it, and a stop enables it only outside auto mode.
 */
using System.Collections;
using UnityEngine;

public class HandelAnimationCotroller : MonoBehaviour {
	[HideInInspector]
	public bool pulledFarEnught;
	public UIAtlas handleAtlas;

	private Vector3 pos;
	private int handlePos;
	private bool isDown;
	private UISprite mySprite;
	public UISprite ballSprite;
	private bool isEnabled = true;

	private UISlotController.Event onStop;
	private UISlotController.Event onSpin;
	private UISlotController.Event onSpinCancel;


	/// <summary>
	/// The handlers are kept in fields so OnDestroy can remove the same delegates from the static
	/// events.
	/// </summary>
	void Start() {
		onStop = delegate () {
			if (!UISpinButton.AutoMode) isEnabled = true;
		};
		onSpin = () => isEnabled = false;
		onSpinCancel = () => isEnabled = true;
		UISlotController.OnStopEvent += onStop;
		UISlotController.OnSpinEvent += onSpin;
		UISlotController.OnSpinCancelEvent += onSpinCancel;

		mySprite = GetComponent<UISprite>();
	}
	
	public void StartMouseFollow() {
		SoundManager.PlayFX("HandlePull");
		pos = Input.mousePosition;
		StartCoroutine(MouseFollowCoroutine());
	}

	public void ReleaseHandle() {
		SoundManager.PlayFX("HandelRelease");
		StopAllCoroutines();
		StartCoroutine(handelAnimation(true));
	}

	public void AutoPullHandel() {
		SoundManager.PlayFX("HandlePull");
		StopAllCoroutines();
		StartCoroutine(handelAnimation(false, () => {
			SoundManager.PlayFX("HandelRelease");
			StartCoroutine(handelAnimation(true));
		}));
	}

	/// <summary>
	/// Runs until StopAllCoroutines ends it, and only downward drags move the handle. The distance
	/// is scaled so 270 pixels span the atlas: 20 frames and a 135-pixel drag give frame 10.
	/// </summary>
	IEnumerator MouseFollowCoroutine() {
		if (isDown) {
			pulledFarEnught = false;
			while (true) {
				var len = Vector3.Distance(pos, Input.mousePosition) / 270 * handleAtlas.spriteList.Count;

				Vector3 vec = pos - Input.mousePosition;
				if (vec.y > 1) {
					handlePos = (int)len;
					updatePositionSprite();
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Clamps handlePos to 2 through count-2, then steps one frame every 0.02 seconds until it
	/// reaches 1 going up or the frame count going down.
	/// </summary>
	IEnumerator handelAnimation(bool isUp, System.Action after = null) {
		if (handlePos > 3) {
			pulledFarEnught = true;
		}

		int mod = isUp ? -1 : 1;

		handlePos = Mathf.Clamp(handlePos, 2, handleAtlas.spriteList.Count - 2);

		while (handlePos > 1 && handlePos < handleAtlas.spriteList.Count) {
			handlePos += mod;
			updatePositionSprite();

			yield return new WaitForSeconds(0.02f);
		}

		if (pulledFarEnught && isUp) {
			handlePos++;
			updatePositionSprite();

			yield return new WaitForSeconds(0.02f);

			handlePos--;
			updatePositionSprite();

			pulledFarEnught = false;
		}

		if (after != null) {
			after();
		}
	}

	void updatePositionSprite() {
		if (handlePos >= 1 && handlePos < handleAtlas.spriteList.Count) {
			// Format 0# pads to two digits, so 5 gives 05.
			mySprite.spriteName = "handle stick_" + handlePos.ToString("0#");
			ballSprite.spriteName = "handle_ball_" + handlePos.ToString("0#");
		}
	}

	void OnPress(bool isPressed) {
		isDown = isPressed;
		if (isEnabled) {
			if (isPressed) {
				StopAllCoroutines();
				StartMouseFollow();
			} else {
				StopAllCoroutines();
				// StartCoroutine runs handelAnimation up to its first yield at once, so
				// pulledFarEnught already reflects this pull when it is checked below.
				ReleaseHandle();
				if (pulledFarEnught) {
					UISlotController.instance.Spin();
				}
			}
		}
	}

	void OnDestroy() {
		UISlotController.OnStopEvent -= onStop;
		UISlotController.OnSpinEvent -= onSpin;
		UISlotController.OnSpinCancelEvent -= onSpinCancel;
	}
}
