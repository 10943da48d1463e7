/// <summary>
/// Mouseover correction modes for self-rendered button sets; None is 0, the default.
/// </summary>
public enum ZenmevelButtonSetSelfRenderMouseoverCorrectionType
{
	None = 0,
	ForGameButtonWindow,
	ForPlanetarySummaryWindow
}
