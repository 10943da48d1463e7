/// <summary>
/// Four icon kinds pair fixed or mobile with military or not.
/// </summary>
public enum SummaryIconType
{
	/// <summary>
	/// As value 0, None is what default(SummaryIconType) gives, so an unset field reads as None.
	/// </summary>
	None,
	FixedNonMilitary,
	MobileNonMilitary,
	FixedMilitary,
	MobileMilitary,
}
