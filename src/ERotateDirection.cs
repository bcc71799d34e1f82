/// <summary>
/// Which way a reel turns: up advances the strip position, down moves it back.
/// </summary>
public enum ERotateDirection
{
	up,
	down
}
