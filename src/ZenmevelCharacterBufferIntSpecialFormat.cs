/// <summary>
/// Integer display formats: None is 0; others are time span and thousands commas.
/// </summary>
public enum ZenmevelCharacterBufferIntSpecialFormat {
	None = 0,
	Timespan_HH_MM_SS,
	ThousandsCommas,
}
