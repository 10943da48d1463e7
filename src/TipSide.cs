/// <summary>
/// Lists the four sides a tip can sit on; the default is Top.
/// </summary>
public enum TipSide
{
	Top,
	Bottom,
	Left,
	Right
}
