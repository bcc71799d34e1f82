using System.Collections;
using UnityEngine;

/// <summary>
/// One visible cell of a reel: the mark it holds, shown by the UISprite beside it, and the jackpot
/// sub-mark (if any) shown by a small child sprite.
/// </summary>
public class UIBarabanSprite : MonoBehaviour
{
	public MarkInfo markInfo;
	public UISprite sprite;
	public UISprite subSprite;

	void Awake ()
	{
		if (sprite == null) {
			sprite = GetComponent<UISprite> ();
		}
	}

	/// <summary>
	/// Shows mark; blur takes the blurred atlas while the reel turns, when there is one.
	/// </summary>
	public void SetMark (MarkInfo mark, bool blur = false)
	{
		markInfo = mark;

		if (sprite == null) {
			sprite = GetComponent<UISprite> ();
		}

		if (mark == null) {
			if (sprite != null) sprite.enabled = false;
			ShowSubMark (null);
			return;
		}

		if (sprite != null) {
			sprite.enabled = true;
			sprite.atlas = (blur && mark.blurspriteAtlas != null) ? mark.blurspriteAtlas : mark.spriteAtlas;
			sprite.spriteName = mark.spriteName;
			sprite.MarkAsChanged ();
		}

		// Sub-marks are only shown on a stopped reel.
		ShowSubMark (blur ? null : mark.subMarkInfo);
	}

	void ShowSubMark (MarkInfo sub)
	{
		if (sub == null) {
			if (subSprite != null) subSprite.gameObject.SetActive (false);
			return;
		}

		if (subSprite == null) {
			GameObject go = new GameObject ("sub_mark");
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3 (0, 0, -1);
			subSprite = go.AddComponent<UISprite> ();
			subSprite.depth = (sprite != null ? sprite.depth : 0) + 1;
			int w = sprite != null ? sprite.width / 2 : 80;
			int h = sprite != null ? sprite.height / 2 : 80;
			subSprite.SetDimensions (w, h);
		}

		subSprite.gameObject.SetActive (true);
		subSprite.atlas = sub.spriteAtlas;
		subSprite.spriteName = sub.spriteName;
		subSprite.MarkAsChanged ();
	}

	/// <summary>
	/// A won mark pulses: it grows and shrinks back a few times.
	/// </summary>
	public void Pulse (int times = 3, float period = 0.4f)
	{
		if (!gameObject.activeInHierarchy) return;

		StopAllCoroutines ();
		StartCoroutine (PulseCoroutine (times, period));
	}

	IEnumerator PulseCoroutine (int times, float period)
	{
		Vector3 scale = Vector3.one;

		for (int i = 0; i < times; i++) {
			float t = 0;
			while (t < period) {
				t += Time.deltaTime;
				// Up to 1.2 and back within one period.
				float k = 1f + 0.2f * Mathf.Sin (Mathf.Clamp01 (t / period) * Mathf.PI);
				transform.localScale = scale * k;
				yield return null;
			}
		}

		transform.localScale = scale;
	}

	void OnDisable ()
	{
		transform.localScale = Vector3.one;
	}
}
