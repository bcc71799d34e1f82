using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reel: marks_on_screen cells stacked from the top, showing a window of its BarabanInfo strip.
/// While it turns the window steps along the strip (down: new marks come in at the top, up: at the
/// bottom) in the blurred atlas; on stop it shows the drawn marks.
/// </summary>
public class UIBaraban : MonoBehaviour
{
	public BarabanInfo barabanInfo;
	public UIBarabanSprite[] sprites = new UIBarabanSprite[0];

	public float cellWidth = 180f;
	public float cellHeight = 180f;
	/// <summary>
	/// Seconds per strip step while turning.
	/// </summary>
	public float stepTime = 0.05f;

	Dictionary<int, MarkInfo> m_marks;
	MarkInfo[] m_result = new MarkInfo[0];
	int m_strip_pos;
	bool m_spinning;

	/// <summary>
	/// Builds the cells for info; the first window of the strip is shown.
	/// </summary>
	public void Init (BarabanInfo info, Dictionary<int, MarkInfo> marks, float cell_width, float cell_height)
	{
		barabanInfo = info;
		m_marks = marks;
		cellWidth = cell_width;
		cellHeight = cell_height;

		transform.localPosition = new Vector3 (info.pos.x, info.pos.y, 0);

		int count = Mathf.Max (0, info.marks_on_screen);
		sprites = new UIBarabanSprite[count];

		for (int i = 0; i < count; i++) {
			GameObject go = new GameObject ("mark_" + i);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			// Row 0 is the top; the reel's own position is the window's middle.
			go.transform.localPosition = new Vector3 (0, ((count - 1) * 0.5f - i) * cellHeight, 0);

			UISprite sprite = go.AddComponent<UISprite> ();
			sprite.depth = 2;
			sprite.SetDimensions (Mathf.RoundToInt (cellWidth - 10), Mathf.RoundToInt (cellHeight - 10));

			UIBarabanSprite bs = go.AddComponent<UIBarabanSprite> ();
			bs.sprite = sprite;
			sprites[i] = bs;
		}

		m_strip_pos = 0;
		ShowStrip (false);
	}

	public UIBarabanSprite GetSpriteById (int index)
	{
		if (index < 0 || index >= sprites.Length) return null;
		return sprites[index];
	}

	/// <summary>
	/// World position of the cell at index; outside the window, the reel's own position.
	/// </summary>
	public Vector3 GetSpritePosition (int index)
	{
		UIBarabanSprite s = GetSpriteById (index);
		if (s == null) return transform.position;
		return s.transform.position;
	}

	public void AnimateSprite (int index)
	{
		UIBarabanSprite s = GetSpriteById (index);
		if (s != null) {
			s.Pulse ();
		}
	}

	/// <summary>
	/// Shows marks at once, top row first.
	/// </summary>
	public void SetMarks (MarkInfo[] marks)
	{
		m_result = marks;
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].SetMark (i < marks.Length ? marks[i] : null, false);
		}
	}

	/// <summary>
	/// Turns for duration seconds, then shows result and calls onStop.
	/// </summary>
	public void Spin (MarkInfo[] result, float duration, Action onStop)
	{
		StopAllCoroutines ();
		ResetPosition ();
		m_result = result;
		StartCoroutine (SpinCoroutine (duration, onStop));
	}

	IEnumerator SpinCoroutine (float duration, Action onStop)
	{
		m_spinning = true;
		float time = 0;
		float step = 0;
		int dir = barabanInfo != null && barabanInfo.rotate_direction == ERotateDirection.up ? 1 : -1;

		while (time < duration) {
			float dt = Time.deltaTime;
			time += dt;
			step += dt;

			if (step >= stepTime) {
				step = 0;
				m_strip_pos += dir;
				ShowStrip (true);
			}
			yield return null;
		}

		SetMarks (m_result);
		m_spinning = false;
		SoundManager.PlayFX ("reel_stop");

		// A short bounce against the turning direction.
		Vector3 pos = new Vector3 (barabanInfo.pos.x, barabanInfo.pos.y, 0);
		float t = 0;
		while (t < 0.15f) {
			t += Time.deltaTime;
			float k = Mathf.Sin (Mathf.Clamp01 (t / 0.15f) * Mathf.PI);
			transform.localPosition = pos + new Vector3 (0, -dir * 12f * k, 0);
			yield return null;
		}
		transform.localPosition = pos;

		if (onStop != null) {
			onStop ();
		}
	}

	void ResetPosition ()
	{
		if (barabanInfo != null) {
			transform.localPosition = new Vector3 (barabanInfo.pos.x, barabanInfo.pos.y, 0);
		}
	}

	/// <summary>
	/// Shows the strip window starting at m_strip_pos.
	/// </summary>
	void ShowStrip (bool blur)
	{
		if (barabanInfo == null || barabanInfo.marks.Length == 0 || m_marks == null) return;

		int len = barabanInfo.marks.Length;
		m_strip_pos = ((m_strip_pos % len) + len) % len;

		for (int i = 0; i < sprites.Length; i++) {
			MarkInfo mark;
			m_marks.TryGetValue (barabanInfo.marks[(m_strip_pos + i) % len], out mark);
			sprites[i].SetMark (mark, blur);
		}
	}

	/// <summary>
	/// Shows the current marks again, after the atlases have been set.
	/// </summary>
	public void Refresh ()
	{
		if (m_spinning) return;
		if (m_result != null && m_result.Length > 0) {
			SetMarks (m_result);
		} else {
			ShowStrip (false);
		}
	}
}
