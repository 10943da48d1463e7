/// <summary>
/// Lists the variable types, Int or String; None is the default, 0.
/// </summary>
public enum TextScenarioVariableType
{
	None,
	Int,
	String
}
