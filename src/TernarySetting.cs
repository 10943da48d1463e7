/// <summary>Allows OR, AND, and NOT states in one enum (for example, to override whether a setting is on or off locally)</summary>
public enum TernarySetting
{
	/// <summary>Use the default setting (false / not set)</summary>
	UseDefault,
	/// <summary>Use override default setting, turned on</summary>
	OverrideOn,
	/// <summary>Use override default setting, turned off</summary>
	OverrideOff,
}
