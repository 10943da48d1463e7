/// <summary>
/// Lists the wave override kinds; None is the default, and Length is 2.
/// </summary>
public enum WaveOverrideType
{
	None,
	SalvageReprisal,
	Length
}
