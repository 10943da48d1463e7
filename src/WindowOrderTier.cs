/// <summary>
/// Lists the window order tiers; CenteredDarkness is the default, and Length is 5.
/// </summary>
public enum WindowOrderTier
{
	CenteredDarkness,
	Tooltip,
	Dropdown,
	Top,
	Bottom,
	Length
}
