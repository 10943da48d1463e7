/// <summary>
/// Sixteen border colors, White 0 through SemiBlack 15; Length is 16.
/// </summary>
public enum BorderColor {
	White = 0,
	AlmostWhite,
	Transparent,
	Border,
	Black,
	YellowGreen,
	PowderBlue,
	DarkViolet,
	DarkRed,
	Red,
	HotPink,
	YellowFull,
	Turquoise,
	LightBlue,
	BorderBuildingInner,
	SemiBlack,
	Length
}
