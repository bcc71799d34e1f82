// Stands in for NGUI, the UI toolkit: a small working replacement. Helpers: NGUITools (making child
// widgets), NGUIMath (pixel to texture coordinates) and BetterList (the growable array
// that widget geometry is filled into).
using System;
using UnityEngine;

public static class NGUITools
{
	/// A new child of parent holding a widget of type T at that depth (int.MaxValue: one above the
	/// widgets already under parent).
	public static T AddWidget<T>(GameObject parent, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue)
		{
			depth = 0;
			foreach (UIWidget w in parent.GetComponentsInChildren<UIWidget>(true)) depth = Math.Max(depth, w.depth + 1);
		}
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		T widget = go.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}
}

public static class NGUIMath
{
	/// A rectangle in pixels of a width x height texture as texture coordinates (fractions, 0..1).
	/// A texture with no size leaves it as it is.
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.x / width, rect.y / height, rect.width / width, rect.height / height);
	}
}

/// A growable array whose backing buffer is open to the caller: the first size items are in use.
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer[size++] = item;
	}

	/// Forgets the items, keeping the buffer.
	public void Clear() { size = 0; }
}
