/// <summary>
/// Lists the unit text line modes; the default value, numbered 0, is Normal.
/// </summary>
public enum UnitTypeTextLinesType
{
	Normal,
	IgnorePlayer,
	Buy
}
