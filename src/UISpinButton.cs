using UnityEngine;

/// <summary>
/// The spin button: a click spins, or ends auto mode when it is on; holding it holdTime seconds
/// turns auto mode on (the click that ends that press is then swallowed).
/// </summary>
public class UISpinButton : MonoBehaviour
{
	public static bool AutoMode;

	public float holdTime = 1f;

	bool m_pressed;
	bool m_held;
	float m_press_time;

	void OnPress (bool isPressed)
	{
		if (isPressed) {
			m_pressed = true;
			m_held = false;
			m_press_time = 0;
		} else {
			m_pressed = false;
		}
	}

	void OnClick ()
	{
		if (m_held) {
			m_held = false;
			return;
		}

		if (UISlotController.instance == null) return;

		if (AutoMode) {
			UISlotController.instance.SetAutoSpinMode (false);
		} else {
			UISlotController.instance.Spin ();
		}
	}

	void Update ()
	{
		if (m_pressed && !m_held) {
			m_press_time += Time.deltaTime;

			if (m_press_time >= holdTime) {
				m_held = true;
				if (UISlotController.instance != null) {
					UISlotController.instance.SetAutoSpinMode (true);
				}
			}
		}
	}
}
