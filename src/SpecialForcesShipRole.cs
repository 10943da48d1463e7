public enum SpecialForcesShipRole
{
	/// <summary>
	/// None is 0 and Length equals the count of roles including None, so arrays sized by Length
	/// have one slot per member.
	/// </summary>
	None,
	AntiBomber,
	LongRange,
	CopperPlatedBastard,
	Tractor,
	Gravity,
	Reclamator,
	DefenseCracker,
	RiotControl,
	Tactical,
	Antiship,
	UtilityTactical,
	Carrier,
	Support,
	AntiSupport,
	Hunter,
	Escort,
	Rusher,

	#region *** SECTION DIVIDER - STATIC CONSTANT VARIABLES [ONLY ADD NEW ENTRIES ABOVE ME] ***
	/// <summary>Automatically sets itself to the length of this enumerated type.</summary>
	Length
	#endregion
}
