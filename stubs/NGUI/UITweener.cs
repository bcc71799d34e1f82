// Stands in for NGUI, the UI toolkit: a small working replacement. Tweens: a component that moves a
// value from a start to an end over a duration, frame by frame, then reports that it has finished.
using System.Collections.Generic;
using UnityEngine;

/// A call to make later (a tween's "finished" listeners).
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// Seconds from start to end.
	public float duration = 1f;

	/// When the tween ends (style Once), callWhenFinished is sent to eventReceiver, when both are set.
	public GameObject eventReceiver;
	public string callWhenFinished;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	int mDirection = 1;

	/// Adds a tween of type T to go, or takes the one already there, and starts it from the beginning
	/// (forward, over duration). Its settings and finished listeners are left as they are.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}

	/// Replaces the finished listeners with this one.
	public void SetOnFinished(EventDelegate.Callback del)
	{
		// A new list: a copied tween may share the old one.
		onFinished = new List<EventDelegate>();
		onFinished.Add(new EventDelegate(del));
	}

	/// Sets the tweened value for an eased factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor, bool isFinished);

	protected virtual void Update()
	{
		mFactor += mDirection * Time.deltaTime / duration;
		bool done = false;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDirection = -1; }
			else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDirection = 1; }
		}
		else
		{
			done = mFactor >= 1f;
			mFactor = Mathf.Clamp01(mFactor);
		}

		OnUpdate(Ease(method, mFactor), done);
		if (done)
		{
			enabled = false;
			// The finished listeners first, then the message to the receiver.
			foreach (EventDelegate d in new List<EventDelegate>(onFinished)) d.Execute();
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished);
		}
	}

	/// The eased factor of a linear one, both 0..1.
	static float Ease(Method m, float f)
	{
		switch (m)
		{
			case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
			case Method.EaseInOut: return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
			default: return f;
		}
	}
}

/// Tweens the alpha of the UIWidget on its object, else of its UIPanel (else a value of its own).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected float mOwnAlpha = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			return mOwnAlpha;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) { p.alpha = value; return; }
			mOwnAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	/// Fades from the current alpha to alpha over duration.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}

/// Tweens the object's local scale.
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return comp;
	}
}

/// Tweens the object's local position.
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}
}
