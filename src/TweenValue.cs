/*
 * Animates a float from `from` to `to` and writes each step to a UILabel or UISlider on target.
 * The Begin helpers reuse or add the tween on go, clear its outputs, then attach one display.
 */
using UnityEngine;

/// <summary>
/// Tweens a number from one value to another and shows it on the target's UILabel (formatted) or
/// UISlider.
/// </summary>
public class TweenValue : UITweener
{
	public float from;
	public float to;
	public Transform target;
	public string format = "{0}";

	private UILabel m_label;
	private UISlider m_slider;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		// Linear blend: from 10, to 50 and factor 0.25 give 20.
		float value = from + (to - from) * factor;

		if (m_label != null) {
			m_label.text = string.Format (format, value);
		}
		if (m_slider != null) {
			m_slider.value = value;
		}
	}

	public static TweenValue BeginUILabel (GameObject go, Transform target, float duration, float from, float to, string format)
	{
		TweenValue tween = Begin (go, target, duration, from, to);
		tween.format = format;
		// Null when target has no UILabel; OnUpdate then shows nothing.
		tween.m_label = target.GetComponent<UILabel> ();
		return tween;
	}

	public static TweenValue BeginUISlider (GameObject go, Transform target, float duration, float from, float to)
	{
		TweenValue tween = Begin (go, target, duration, from, to);
		tween.m_slider = target.GetComponent<UISlider> ();
		return tween;
	}

	static TweenValue Begin (GameObject go, Transform target, float duration, float from, float to)
	{
		// Reuses a TweenValue already on go.
		TweenValue tween = UITweener.Begin<TweenValue> (go, duration);
		tween.from = from;
		tween.to = to;
		tween.target = target;
		// Cleared so a reused tween stops writing to a component set by an earlier call.
		tween.m_label = null;
		tween.m_slider = null;
		return tween;
	}
}
