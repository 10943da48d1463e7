/// <summary>
/// Lists the AI personality types, with None fixed at 0 and every later member numbered one above
/// the member before it. The Random_ choices sit among the concrete types, and later types follow
/// in groups under expansion headings.
/// </summary>
public enum AIType {
	None = 0,

	Entrenched_Homeworlder,

	Vicious_Raider,

	Fortress_Baron,

	Sledge_Hammer,

	Assassin,

	Bully,

	Turtle,

	Technologist_Homeworlder,

	Technologist_Raider,

	Mad_Bomber,

	Feeding_Parasite,

	Stealth_Master,

	Special_Forces_Captain,

	Train_Master,

	Teleporter_Turtle,

	Counter_Spy,

	Scorched_Earth,

	Shadow_Master,

	Attritioner,

	Backdoor_Hacker,

	/// <summary>
	/// The Random_ entries are ordinary members that take the next numbers in sequence. Inserting
	/// any new member above Length renumbers every member after it.
	/// </summary>
	Random_Easier,
	Random_Moderate,
	Random_Harder,
	Random_All,

	Mine_Enthusiast,

	The_Tank,

	Random_Moderate_And_Easier,

	Technologist_Parasite,
	Technologist_Turtle,
	Technologist_Sledge_Hammer,

	The_Core,
	Raid_Engine,

	Alarmist,

	Random_Harder_Non_Technologist,
	Random_All_Non_Technologist,
	Camouflager,
	Experimentalist,

	StarfleetCommander,
	ZenithDescendant,

	// Expansion 2
	Golemite,
	SpeedRacer,
	Peacemaker,
	RadarJammer,
	OneWayDoormaster,
	TagTeamer,
	ShieldNinny,
	GravDriller,
	NeinzulClusterBomber,
	NeinzulViralEnthusiast,
	NeinzulNester,
	NeinzulYoungster,
	SupportCorps,
	WarpJumper,

	// Expansion 3
	Vanilla,
	Everything,
	Retaliatory,
	Spireling,
	CraftySpire,
	Thief,
	ExtremeRaider,
	SpireHammer,

	// Expansion 4
	Heroic,
	FortressKing,

	// Expansion 5
	Chivalric,
	Artillerist,
	Bouncer,
	Exotic,
	Reservist,
	Vorpal,
	Vengeful,
	ViciousExotic,
	Mime,

	// Expansion 6
	Vanguard,
	StarshipFanatic,
	Cowardly,
	Brutal,
	KiteFlier,
	Quadratic,
	Overreactive,

	/// <summary>
	/// Length is one past the last member, so it equals the member count with None included. That
	/// makes it usable as a loop bound or an array size.
	/// </summary>
	Length
}
