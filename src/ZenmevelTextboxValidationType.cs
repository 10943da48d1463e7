/// <summary>
/// Textbox validation modes; NONE is 0, the default. Others are INTEGER or SERIALIZATION_SAFE_TEXT.
/// </summary>
public enum ZenmevelTextboxValidationType {
	NONE = 0,
	INTEGER,
	SERIALIZATION_SAFE_TEXT
};
