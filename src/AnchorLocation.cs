/// <summary>
/// Nine anchors, Center 0 through DownRight 8; Length is 9.
/// </summary>
public enum AnchorLocation {
	Center = 0,
	Left,
	Right,
	Up,
	Down,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight,
	Length
}
