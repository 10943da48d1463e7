/// <summary>
/// Lists the UV use kinds, basic or extended; None is the default, 0.
/// </summary>
public enum UVUseType
{
	None,
	Basic,
	ExtendedTiled,
	ExtendedStretched
}
