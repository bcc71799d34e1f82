/// <summary>
/// Screens that ScreenManager loads; the name is the screen prefab's name.
/// </summary>
public enum EScreen
{
	invalid,
	slots
}
