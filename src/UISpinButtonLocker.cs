using UnityEngine;

/// <summary>
/// Keeps the watch-video button from being pressed while the reels turn: its BoxCollider goes off
/// on a spin and back on at the stop, unless stayLocked (no video to show).
/// </summary>
public class UISpinButtonLocker : MonoBehaviour
{
	public bool stayLocked;

	void Start ()
	{
		UISlotController.OnSpinEvent += Lock;
		UISlotController.OnStopEvent += OnStop;
	}

	void OnDestroy ()
	{
		UISlotController.OnSpinEvent -= Lock;
		UISlotController.OnStopEvent -= OnStop;
	}

	void OnStop ()
	{
		if (!stayLocked) {
			Unlock ();
		}
	}

	public void Lock ()
	{
		SetCollider (false);
	}

	public void Unlock ()
	{
		SetCollider (true);
	}

	void SetCollider (bool on)
	{
		BoxCollider box = GetComponent<BoxCollider> ();
		if (box != null) {
			box.enabled = on;
		}
	}
}
