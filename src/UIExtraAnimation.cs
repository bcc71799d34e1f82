using System.Collections;
using UnityEngine;

/// <summary>
/// Shown when a held extra mark of mark_type goes into a spin; hides itself after duration
/// seconds (0 keeps it shown).
/// </summary>
public class UIExtraAnimation : MonoBehaviour
{
	public EExtraMarkType mark_type;
	public float duration = 1.5f;

	public void Play ()
	{
		gameObject.SetActive (true);

		if (duration > 0 && gameObject.activeInHierarchy) {
			StopAllCoroutines ();
			StartCoroutine (HideLater ());
		}
	}

	IEnumerator HideLater ()
	{
		float t = 0;
		while (t < duration) {
			t += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive (false);
	}
}
