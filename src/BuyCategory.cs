/// <summary>
/// Lists every buy category as an enum with no explicit values, so the members take consecutive
/// integers from 0 (None) up to 236 (Length). Inserting, removing or reordering any member shifts
/// the integer of every later member. That would leave the trailing ordinal comments wrong and
/// break any stored or mapped integers, so new members belong just before Length. The numbered
/// tiers of one family are not always next to each other. Code must name each member rather than
/// add an offset to the first tier.
/// </summary>
public enum BuyCategory//MUST REMEMBER TO TRANSLATE RULES TO TECH NAMES (IF ANY HAVE CHANGED ANYWAY) AND ORDER TO INT MAPPINGS, IF REORDERED
{
    /// <summary>
    /// Value 0, and so the default of any BuyCategory field or array slot that is never set.
    /// </summary>
    None,
    I,
    II,
    III,
    IV,
    Economy,
    Defense,
    ExplosiveI,
    ExplosiveII,
    ExplosiveIII,
    ExplosiveIV,

    Starship,
    StarshipI,
    StarshipII,
    StarshipIII,
    StarshipIV,
    Command,
    Core,
    ParasiteI,
    ParasiteII,
    ParasiteIII,
    ParasiteIV,
    BomberI,
    BomberII,
    BomberIII,
    BomberIV,
    Turret,
    Constructors,
    StealthI,
    StealthII,
    StealthIII,
    StealthIV,
    WormholeDefenseI,
    WormholeDefenseII,
    WormholeDefenseCore,
    Missile,
    StarshipCore,
    TurretCounterSniper,
    /// <summary>
    /// Value 38. The other Ithru tiers sit at 69, 70, 71 and 209, so a tier cannot be reached by
    /// adding to IthruI.
    /// </summary>
    IthruIII,

    Mercenary, //39

    /// <summary>
    /// Placeholders filling 40 to 42, which keeps Omnipotent at 43 and every later value where it
    /// is.
    /// </summary>
    Unused6,
    Unused7,
    Unused8,

    Omnipotent, //43
    Experimental, //44
    ExperimentalStarship,

    AstroTrainsI,
    AstroTrainsII,
    AstroTrainsIII,

    ZenithI,
    ZenithII,
    ZenithIII,
    ZenithIV,
    ZenithV,

    Mines,

    RemainsRebuilders, //55

    Marauders,
    ResistanceFighters,
	Traders,
	TradersAI,

	RiotControlModulesI,
	RiotStarship,
	RiotControlModulesII,
	RiotControlModulesIII,

	NeinzulI,
	NeinzulII,
    NeinzulIII,
    NeinzulIV,
    NeinzulV,

    IthruI,
    IthruII,
    IthruIV,

	AICoreGuardPosts, //72

	SupportCorps, //73

	AIGuardPostsI,
	AIGuardPostsII,
	AIGuardPostsIII,
	AIGuardPostsIV,
	AIGuardPostsV,
	AIGuardiansI,
	AIGuardiansII,
	AIGuardiansIII,
	AIGuardiansIV,
	AIGuardiansV, //83

	/// <summary>
	/// The FallenSpire entries are split across three runs: 84 to 94, 101 to 105, and 112 to 113.
	/// </summary>
	FallenSpire_FirstShard, //84
	FallenSpire_RefugeeShip,
	FallenSpire_SpireShipyard_Frigate,
	FallenSpire_ShardBuiltColonyShip, //87
	FallenSpire_SpireCityHub,
	FallenSpire_SpireCityFacilities,
	FallenSpire_SpireShipyard_Destroyer,
	FallenSpire_SpireDefenseModules,
	FallenSpire_SpireModules_Destroyer,
	FallenSpire_SpireShipyard_Cruiser,
	FallenSpire_SpireModules_Cruiser, //94

	AsteroidsI, //95
	AsteroidsII,
	AsteroidsIII,
	AsteroidsIV,
	AsteroidsV,
	AsteroidsVI, //100

	FallenSpire_SpireShipyard_Battleship,
	FallenSpire_SpireModules_Battleship,
	FallenSpire_SpireShipyard_Dreadnought,
	FallenSpire_SpireModules_Dreadnought,
	FallenSpire_SpireShipyard_ColonyShip, //105

    Reptite,
    Pysite,
    Xampite,
    Ebonite,
    Adamantite,
    Titanite, //111

    FallenSpire_SpireExoGalacticTransceiver, //112
    FallenSpire_SpireModules_SuperDreadnought, //113
    
    /// <summary>
    /// Placeholders filling 114 to 118, which hold HackingResponse_RaidI at 119.
    /// </summary>
    Unused1,
    Unused2,
    Unused3,
	Unused4,
	Unused5, //118

    HackingResponse_RaidI, //119
	HackingResponse_RaidII,
	HackingResponse_RaidIII,
	HackingResponse_ZombieI,
	HackingResponse_ZombieII,
	HackingResponse_ZombieIII,
	HackingResponse_ZombieIV,
	HackingResponse_ZombieV, //126

	AIHomeworld_ReallyReallyMeanStructures, //127


	NeinzulDroneIthruI, //128
	NeinzulDroneIthruII,
	NeinzulDroneIthruIII,
	NeinzulDroneIthruIV, //131

	HeroHumanFrigateModules, //132
	HeroShips,
	
	AIEyes,
	
	HeroHumanDestroyerModules,
    HeroHumanCruiserModules,
    HeroHumanBattleshipModules,
    
    HumanMinerRewardShips, //138
    
    HumanFortressModules, //139
    
    ZenithRefugeeRewardShips, //140
    
    HeroZenithFrigateModules, //141
    HeroZenithDestroyerModules,
    HeroZenithCruiserModules,
	HeroZenithBattleshipModules,
	    
    NeinzulMournerRewardShips, //145
    
    DimensionalPrisonControllerShips_HumanMarauder, //146
    DimensionalPrisonControllerShips_NeinzulAstrid,
    DimensionalPrisonControllerShips_DarkSpire,
    
    NeinzulFortressModules, //149
    
    HeroNeinzulFrigateModules, //150
    HeroNeinzulDestroyerModules,
    HeroNeinzulCruiserModules,
    HeroNeinzulBattleshipModules, //153
    
    HeroHumanAbilities,
    HeroZenithAbilities,
    HeroNeinzulAbilities,
    
    GraySpireRewardShips,

    HeroSpireFrigateModules, //158
    HeroSpireDestroyerModules,
    HeroSpireCruiserModules,
    HeroSpireBattleshipModules, //161
    HeroSpireAbilities, //162

    SpireFortressModules, //163
    ZenithFortressModules, //164

    SpireCorvette, //165
    SpireCorvetteIModules,
    SpireCorvetteIIModules,
    SpireCorvetteIIIModules,
    SpireCorvetteIVModules,
    SpireCorvetteVModules, //170

    HumanResistanceRewardShips, //171

    /// <summary>
    /// Value 172, six below MainCombatGuardiansI at 178, so this family is not in ascending tier
    /// order.
    /// </summary>
    MainCombatGuardiansV,
    HackingResponse_GravityI,
    HackingResponse_GravityII,
    HackingResponse_GravityIII,
    HackingResponse_GravityIV,
    HackingResponse_GravityV, //177

    MainCombatGuardiansI, //178
    MainCombatGuardiansII, //179
    MainCombatGuardiansIII, //180
    MainCombatGuardiansIV,

    /// <summary>
    /// Continues the AstroTrains tiers at 182 to 188, far from AstroTrainsI to III at 46 to 48.
    /// </summary>
    AstroTrainsIV,
    AstroTrainsV,
    AstroTrainsVI,
    AstroTrainsVII,
    AstroTrainsVIII,
    AstroTrainsIX,
    AstroTrainsX, //188

    AdvancedStarshipConstructor, //189
    /// <summary>
    /// Value 190, apart from the SpireCorvette group that spans 165 to 170.
    /// </summary>
    SpireCorvetteIV,
    HackingResponse_RaidIV,
    HackingResponse_RaidV, //192
    
    HackingResponse_SniperI, //193
    HackingResponse_SniperII,
    HackingResponse_SniperIII,
    HackingResponse_SniperIV,
    HackingResponse_SniperV,
    
    CoreTurret, //198
    DireGuardians,
    
    ProtectorStarship,
    ProtectorStarshipIV,
    ProtectorStarshipModules,
    CommandBuildingCommand,
    
    /// <summary>
    /// The five carrier production tiers occupy 204 to 208, directly before IthruV at 209.
    /// </summary>
    NeinzulCombatCarrierInternalProductionIthruI,
    NeinzulCombatCarrierInternalProductionIthruII, //205
    NeinzulCombatCarrierInternalProductionIthruIII,
    NeinzulCombatCarrierInternalProductionIthruIV,
    NeinzulCombatCarrierInternalProductionIthruV,
    IthruV,

    IthruV_Page2, //210

    Hacker, //211

    ThiefI,
    ThiefII,
    ThiefIII,
    ThiefIV, //215
    
    AIMadBomberStarshipsI, //216
    AIMadBomberStarshipsII,
    AIMadBomberStarshipsIII,
    AIMadBomberStarshipsIV,
    AIMadBomberStarshipsV,
    
    AIExtremeRaiderStarshipsI, //221
    AIExtremeRaiderStarshipsII,
    AIExtremeRaiderStarshipsIII,
    AIExtremeRaiderStarshipsIV,
    AIExtremeRaiderStarshipsV, //225

    VeryMilitary, //226
    SpecialBuilding,
    SpecialUnit,
    NonMilitary,
    BorderHive,
    RoamingEnclave,
    Consumable,
    AsteroidsAny,
    RepositionSubTypes,
    DeathTolls,

    /// <summary>
    /// Equals 236, the count of members before it, so it can size an array or bound a loop over
    /// every real category; it is not itself a category.
    /// </summary>
    Length //Must always be last! //236
};
