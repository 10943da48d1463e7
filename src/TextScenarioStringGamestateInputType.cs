/// <summary>
/// Lists the gamestate sources of a string input; None is the default, 0.
/// </summary>
public enum TextScenarioStringGamestateInputType
{
	None,
	EmptyString
}
