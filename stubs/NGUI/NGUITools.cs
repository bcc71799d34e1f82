// Stands in for NGUI, the UI toolkit: a small working replacement. Helpers: NGUITools (making child
// objects and widgets), NGUIMath (pixel to texture coordinates) and BetterList (the growable array
// that widget geometry is filled into).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// A new empty object under parent, at its origin with unit scale.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// One more than the highest widget depth under go (and on it); 0 when there is none.
	public static int CalculateNextDepth(GameObject go)
	{
		if (go == null) return 0;
		int next = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			next = Math.Max(next, w.depth + 1);
		return next;
	}

	/// A new child of parent holding a widget of type T at that depth (int.MaxValue: above all the
	/// widgets already under parent).
	public static T AddWidget<T>(GameObject parent, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue) depth = CalculateNextDepth(parent);
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		T w = go.AddComponent<T>();
		w.depth = depth;
		return w;
	}

	public static T AddWidget<T>(GameObject parent) where T : UIWidget
	{
		return AddWidget<T>(parent, int.MaxValue);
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
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { Check(i); return buffer[i]; }
		set { Check(i); buffer[i] = value; }
	}

	public int Count { get { return size; } }

	void Check(int i)
	{
		if (i < 0 || i >= size) throw new ArgumentOutOfRangeException("i", i, "BetterList holds " + size + " items");
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer[size++] = item;
	}

	/// Forgets the items, keeping the buffer.
	public void Clear() { size = 0; }

	/// Forgets the items and the buffer.
	public void Release() { size = 0; buffer = null; }

	public T[] ToArray()
	{
		T[] a = new T[size];
		if (size > 0) Array.Copy(buffer, a, size);
		return a;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
