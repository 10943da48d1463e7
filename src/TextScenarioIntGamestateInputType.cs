/// <summary>
/// Lists the gamestate sources of an integer input; None is the default, 0.
/// </summary>
public enum TextScenarioIntGamestateInputType
{
	None,
	RandomInt,
	CurrentMinorFactionIntensity,
	CurrentFirstPlayerAIPlotIntensity,
	CurrentSecondPlayerAIPlotIntensity
}
