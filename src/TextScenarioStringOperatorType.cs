/// <summary>
/// Lists the string operators, only Concatenate; None is the default value, 0.
/// </summary>
public enum TextScenarioStringOperatorType
{
	None,
	Concatenate
}
