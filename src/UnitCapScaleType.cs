/// <summary>
/// Lists the unit cap scales; the default is Low, and UltraLow, listed last, is 3.
/// </summary>
public enum UnitCapScaleType
{
	Low,
	Normal,
	High,
	UltraLow
}
