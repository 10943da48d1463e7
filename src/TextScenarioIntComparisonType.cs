/// <summary>
/// Lists the integer comparison kinds; the default value is None, numbered 0.
/// </summary>
public enum TextScenarioIntComparisonType
{
	None,
	EqualTo,
	NotEqualTo,
	LessThan,
	LessThanOrEqualTo,
	GreaterThan,
	GreaterThanOrEqualTo
}
