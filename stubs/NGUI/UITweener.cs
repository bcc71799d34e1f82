// Stands in for NGUI, the UI toolkit: a small working replacement. Tweens: a component that moves a
// value from a start to an end over a duration, frame by frame, then reports that it has finished.
using System.Collections.Generic;
using UnityEngine;

/// A call to make later (a tween's "finished" listeners).
public class EventDelegate
{
	public delegate void Callback();

	protected Callback mCallback;
	/// Removed from its list after its first call.
	public bool oneShot;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool isValid { get { return mCallback != null; } }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// Calls each listener of the list (on a copy, so a listener may change the list).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;
		foreach (EventDelegate d in new List<EventDelegate>(list))
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	/// The tween whose finished listeners are being called, else null.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// Seconds to wait after the start before moving.
	public float delay = 0f;
	/// Seconds from start to end.
	public float duration = 1f;

	/// When the tween ends (style Once), callWhenFinished is sent to eventReceiver, when both are set.
	public GameObject eventReceiver;
	public string callWhenFinished;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected float mFactor = 0f;
	protected int mDirection = 1;
	protected bool mStarted = false;
	protected float mDelayLeft = 0f;

	/// How far along the tween is, 0 (start) to 1 (end), before easing.
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	/// Adds a tween of type T to go, or takes the one already there, and starts it from the beginning
	/// (forward, over duration). Its settings and finished listeners are left as they are.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}

	/// Replaces the finished listeners with this one.
	public void SetOnFinished(EventDelegate.Callback del)
	{
		SetOnFinished(new EventDelegate(del));
	}

	public void SetOnFinished(EventDelegate del)
	{
		// A new list: a copied tween may share the old one.
		onFinished = new List<EventDelegate>();
		onFinished.Add(del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		AddOnFinished(new EventDelegate(del));
	}

	public void AddOnFinished(EventDelegate del)
	{
		if (onFinished == null) onFinished = new List<EventDelegate>();
		onFinished.Add(del);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	/// Back to the start of the current direction, applied at once; the delay counts again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection > 0 ? 0f : 1f;
		Sample(mFactor, false);
	}

	/// Applies the value at this (uneased) point of the tween.
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Ease(method, Mathf.Clamp01(factor)), isFinished);
	}

	/// Sets the tweened value for an eased factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor, bool isFinished);

	protected virtual void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		bool done;
		if (duration <= 0f)
		{
			done = true;
			mFactor = mDirection > 0 ? 1f : 0f;
		}
		else
		{
			mFactor += mDirection * dt / duration;
			done = false;
			if (style == Style.Loop)
			{
				if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
			}
			else if (style == Style.PingPong)
			{
				if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDirection = -1; }
				else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDirection = 1; }
			}
			else
			{
				done = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
				mFactor = Mathf.Clamp01(mFactor);
			}
		}

		Sample(mFactor, done);
		if (done)
		{
			enabled = false;
			NotifyFinished();
		}
	}

	// The finished listeners first, then the message to the receiver.
	protected void NotifyFinished()
	{
		UITweener before = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished);
		}
		finally
		{
			current = before;
		}
	}

	/// The eased factor of a linear one, both 0..1.
	public static float Ease(Method m, float f)
	{
		switch (m)
		{
			case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
			case Method.EaseInOut: return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
			case Method.BounceIn: return 1f - BounceOut(1f - f);
			case Method.BounceOut: return BounceOut(f);
			default: return f;
		}
	}

	// Falls to 1 and bounces back up three times, each bounce lower (parabolic arcs).
	static float BounceOut(float f)
	{
		const float k = 7.5625f;
		if (f < 1f / 2.75f) return k * f * f;
		if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return k * f * f + 0.75f; }
		if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return k * f * f + 0.9375f; }
		f -= 2.625f / 2.75f;
		return k * f * f + 0.984375f;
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
		if (duration <= 0f) comp.Sample(1f, false); // at the end now; the next Update reports it finished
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
		if (duration <= 0f) comp.Sample(1f, false); // at the end now; the next Update reports it finished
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
		if (duration <= 0f) comp.Sample(1f, false); // at the end now; the next Update reports it finished
		return comp;
	}
}
