/// <summary>
/// Button panel placements; None is 0, so it is the default.
/// </summary>
public enum ButtonPanel {
	None = 0,
	Center,
	Top,
	Bottom
}
