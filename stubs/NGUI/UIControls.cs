// Stands in for NGUI, the UI toolkit: a small working replacement. The controls the scripts use:
// button colours, buttons, the grid, the panel and the slider.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// Colours the widget on its object by the pointer: hover, pressed, or the widget's own colour.
public class UIButtonColor : MonoBehaviour
{
	public Color hover = new Color(0.9f, 0.85f, 0.7f);
	public Color pressed = new Color(0.7f, 0.65f, 0.5f);

	Color? mDefaultColor;

	void SetColor(bool on, Color c)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		// The widget's own colour, taken the first time it is needed.
		if (mDefaultColor == null) mDefaultColor = w.color;
		w.color = on ? c : mDefaultColor.Value;
	}

	void OnHover(bool isOver) { SetColor(isOver, hover); }

	void OnPress(bool isPressed) { SetColor(isPressed, pressed); }
}

public class UIButton : UIButtonColor
{
}

/// Lays its active children out in a row of cells, in name order.
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	/// Set to lay the children out on the next Update.
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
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
		foreach (Transform t in transform)
		{
			if (t.gameObject.activeSelf) children.Add(t);
		}
		// A stable order, so children of the same name keep their sibling order.
		children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++)
		{
			children[i].localPosition = new Vector3(i * cellWidth, 0, children[i].localPosition.z);
		}
	}
}

/// The panel its widgets draw in: a transparency for all of them and the size of the visible area.
public class UIPanel : MonoBehaviour
{
	protected float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// The panel sees the whole screen.
	public Vector2 GetViewSize()
	{
		return new Vector2(Screen.width, Screen.height);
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
