// Stands in for NGUI, the UI toolkit: a small working replacement. The controls the scripts use:
// button colours, buttons, the grid, the panel and the slider.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// Colours a widget (on tweenTarget, else this object) by the pointer: hover, pressed, or its own colour.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.9f, 0.85f, 0.7f);
	public Color pressed = new Color(0.7f, 0.65f, 0.5f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f);

	protected Color mDefaultColor = Color.white;
	protected bool mInitDone;

	/// The target widget's own colour, taken the first time it is needed.
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = TargetWidget();
		if (w != null) mDefaultColor = w.color;
	}

	protected UIWidget TargetWidget()
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		return go.GetComponent<UIWidget>();
	}

	protected void SetColor(Color c)
	{
		Init();
		UIWidget w = TargetWidget();
		if (w != null) w.color = c;
	}

	protected virtual bool IsInteractive() { return enabled; }

	protected virtual void OnHover(bool isOver)
	{
		if (IsInteractive()) SetColor(isOver ? hover : defaultColor);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (IsInteractive()) SetColor(isPressed ? pressed : defaultColor);
	}
}

/// A button: a disabled one turns its collider off (so it gets no touches) and shows disabledColor.
public class UIButton : UIButtonColor
{
	protected bool mIsEnabled = true;

	public bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			mIsEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetColor(value ? defaultColor : disabledColor);
		}
	}

	protected override bool IsInteractive() { return isEnabled; }
}

/// Lays its children out in cells, in name order (inactive children are skipped).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool hideInactive = true;
	/// Set to lay the children out on the next Update.
	public bool repositionNow = false;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) children.Add(t);
		}
		// A stable order, so children of the same name keep their sibling order.
		children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 p = children[i].localPosition;
			if (arrangement == Arrangement.Horizontal)
				children[i].localPosition = new Vector3(along * cellWidth, -across * cellHeight, p.z);
			else
				children[i].localPosition = new Vector3(across * cellWidth, -along * cellHeight, p.z);
		}
	}
}

/// The panel its widgets draw in: a transparency for all of them and the size of the visible area.
public class UIPanel : MonoBehaviour
{
	/// The size of the screen when none is known (the size the game's UI is laid out for).
	public static Vector2 defaultScreenSize = new Vector2(1280f, 720f);

	/// Width and height of the clipping area; zero for an unclipped panel, which sees the whole screen.
	public Vector2 clipSize = Vector2.zero;

	protected float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector2 GetViewSize()
	{
		if (clipSize.x > 0f && clipSize.y > 0f) return clipSize;
		if (Screen.width > 0 && Screen.height > 0) return new Vector2(Screen.width, Screen.height);
		return defaultScreenSize;
	}
}

/// A value from 0 to 1 (a progress bar).
public class UISlider : MonoBehaviour
{
	protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
