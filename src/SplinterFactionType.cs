/// <summary>Specific types of splinter factions.</summary>
public enum SplinterFactionType
{
	/// <summary>Just a default value. Treated as "no specific faction."</summary>
	Default,

	/// <summary>
	/// Default is 0, so a zero or unset value means no specific faction; appending here keeps the
	/// earlier numbers and moves Length up by one.
	/// </summary>
	HumanMiner,
	HumanMarauder,
	ZenithRefugee,
	NeinzulAstrid,
	DarkSpire,
	NeinzulMourner,
	GraySpire,
	ZenithArchitect,
	HumanResistance,

	/// <summary>Automatically sets itself to the length of this enumerated type.</summary>
	Length,
}
