/// <summary>
/// Declares only None (0) and Length (1), so no font type is defined.
/// </summary>
public enum BitmapFontType {
	None = 0,
	Length
}
