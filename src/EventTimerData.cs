/*
 * Event arguments that carry one timestamp, which defaults to the moment of construction.
 */
using System;

public class EventTimerData : EventArgs
{
    public DateTime m_Time = DateTime.Now;
}
