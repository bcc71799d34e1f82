/// <summary>
/// Mark kinds; only wild and bonus have held extras that a spin places on the strips.
/// </summary>
public enum EExtraMarkType
{
	mark,
	wild,
	bonus,
	cherry
}
