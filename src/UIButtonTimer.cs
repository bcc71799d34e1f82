/*
 * Counts down from timer seconds, shows whole seconds on the label, and sends OnClick to its own
 * object once, when less than one second remains.
 */
using UnityEngine;

public class UIButtonTimer : MonoBehaviour 
{
	public UILabel timerLabel;
	
	public int timer = 5;
    float m_timer = 5;
    bool timer_enable = true;

	void Start()
	{
        m_timer = timer;
	}

	void Update()
	{
        if (timer_enable == false) return;

        m_timer = m_timer - Time.deltaTime;

        if (timerLabel != null) timerLabel.text =((int) m_timer).ToString();

        if (m_timer < 1)
		{	
			gameObject.SendMessage("OnClick");
			
			timer_enable = false;
		}
	}
}
