using UnityEngine;

/// <summary>
/// Tweens a whole number and sends it each step as functionName(int) to the target's object.
/// </summary>
public class TweenValueInt : UITweener
{
	public int from;
	public int to;
	public Transform target;
	public string functionName;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (target == null || string.IsNullOrEmpty (functionName))
			return;

		int value = Mathf.RoundToInt (from + (to - from) * factor);
		target.gameObject.SendMessage (functionName, value);
	}

	public static TweenValueInt Begin (GameObject go, float duration, int from, int to)
	{
		// Reuses a TweenValueInt already on go.
		TweenValueInt tween = UITweener.Begin<TweenValueInt> (go, duration);
		tween.from = from;
		tween.to = to;
		tween.target = go.transform;
		return tween;
	}
}
