/// <summary>
/// Lists the unit command kinds; Length is last, so its value is 6.
/// </summary>
public enum UnitCommandType
{
	None,
	Move,
	Attack,
	Assist,
	GetInTransport,
	Wormhole,
	Length
}
