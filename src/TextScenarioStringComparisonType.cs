/// <summary>
/// Lists the string comparisons, equal or not equal; None is the default, 0.
/// </summary>
public enum TextScenarioStringComparisonType
{
	None,
	EqualTo,
	NotEqualTo
}
