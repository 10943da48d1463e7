/// <summary>
/// Nine positions, Center 0 then compass points; Length is 9.
/// </summary>
public enum Alignment {
	Center = 0,
	N,
	S,
	E,
	W,
	NE,
	NW,
	SE,
	SW,
	Length
}
