/// <summary>
/// Mark groups for line matching; CheckLine starts from none and passes it by ref to CheckWonDeep.
/// </summary>
public enum EExtraMarkGroup
{
	none,
	bar,
	seven,
	color1,
	color2,
	color3
}
