/// <summary>
/// Game timers: bonus reads the next bonus time, wheel_of_fortune the next wheel time.
/// </summary>
public enum ETimer
{
	bonus,
	wheel_of_fortune
}
