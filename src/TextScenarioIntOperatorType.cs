/// <summary>
/// Lists the integer operators, Add and Subtract; None is the default, 0.
/// </summary>
public enum TextScenarioIntOperatorType
{
	None,
	Add,
	Subtract
}
