/*
 * Builds and holds one record of settings per AI personality. The AIType constructor maps each
 * enum value to its difficulty group, behaviour flags, multipliers and startup levels, and
 * Initialize stores one such record per enum value in the static Dictionary, indexed by the enum's
 * integer value. The List constructor reads those records back through Dictionary and folds them
 * together with CombineWith, so Initialize must run first. SetNameAndDescription derives display
 * text from the language tables, and ReinitializeDescriptions reruns it when those tables change.
 * FillWorkingList filters the Dictionary records by expansion eligibility and difficulty group
 * into the shared WorkingList, sorted by name.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Runtime data for an AI personality. Dictionary holds one entry per AIType; a player that runs
/// two personalities at once gets its own combined entry built from both (see the List
/// constructor), which keeps every type in AITypes, ORs the behaviour flags together and
/// multiplies the multipliers.
/// </summary>
public class AITypeData
{
    #region Identity
    /// <summary>
    /// The personalities this entry stands for; index 0 is the main one.
    /// </summary>
    public readonly List<AIType> AITypes = new List<AIType>();
    /// <summary>
    /// Name and Description are empty only until construction ends, because both constructors
    /// finish with SetNameAndDescription, which overwrites them.
    /// </summary>
    public string Name = "";
    public string Description = "";
    /// <summary>
    /// Gates GetIsEligible, where None means the entry is listed without any expansion check. In a
    /// combined entry this value comes from the first merged part only.
    /// </summary>
    private Expansion AssociatedExpansion = Expansion.None;
    #endregion

    #region Lobby classification
    /// <summary>
    /// Set only by the Random_* cases. FillWorkingList tests IsRandom before any other group, so a
    /// random entry is listed only through IncludeRandoms.
    /// </summary>
    public bool IsRandom;
    /// <summary>
    /// Entries with IsTechnologist also set IsHarder. FillWorkingList tests IsTechnologist first,
    /// so these entries fall under IncludeTechnologist and never under IncludeHarder.
    /// </summary>
    public bool IsTechnologist;
    public bool IsHarder;
    /// <summary>
    /// An entry that has none of IsRandom, IsTechnologist, IsHarder or IsEasier counts as moderate
    /// in FillWorkingList.
    /// </summary>
    public bool IsEasier;
    /// <summary>
    /// The four IsRandom_Includes flags record which difficulty groups a Random_* entry covers. For
    /// example, Random_Harder sets Hard and Technologist, while Random_Harder_Non_Technologist sets
    /// only Hard.
    /// </summary>
    public bool IsRandom_IncludesEasier;
    public bool IsRandom_IncludesModerate;
    public bool IsRandom_IncludesHard;
    public bool IsRandom_IncludesTechnologist;
    #endregion

    #region Behaviour flags
    /// <summary>
    /// All behaviour flags default to false, and the AIType constructor sets a few per personality.
    /// CombineWith ORs them, so a combined entry has a flag when any one of its parts has it.
    /// </summary>
    public bool GetsHeroicLogic;
    public bool GetsMineEnthusiastLogic;
    public bool GetsSpecialForcesCaptainLogic;
    public bool GetsStealthMasterLogic;
    public bool GetsTheCoreLogic;
    public bool GetsWarpJumperLogic;
    public bool GetsTagTeamerLogic;
    public bool GetsTrainMasterLogic;
    public bool GetsHighTechLevels;
    public bool GetsExperimentalistLogic;
    public bool GetsNeinzulYoungsterLogic;
    public bool GetsExtraBrutalPostsAllOver;
    public bool GetsThiefLogic;
    public bool GetsSupportCorpsLogic;
    public bool GetsSpireCapitalShipsInWaves;
    public bool GetsSpeedRacerLogic;
    public bool GetsScorchedEarthLogic;
    public bool GetsExtraWormholePosts;
    public bool GetsExtraRaidStarships;
    public bool GetsExtraBomberStarships;
    public bool GetsChampionsInWaves;
    public bool GetsCamouflagerLogic;
    public bool GetsBackdoorHackerLogic;
    public bool GetsAReinforcementWhenItNormallyWouldGetAWave;
    public bool MostlyRestrictedToZenithTypes;
    public bool MostlyRestrictedtoSpireTypes;
    public bool PrefersArtilleryUnits;
    public bool PrefersForcefieldImmuneUnits;
    public bool UsesOnlyGuardians;
    public bool UsesOnlyStarships;
    public bool UsesStrategicReserveToDefendImportantPlanets;
    public bool UsesNormalGuardPostsInsteadOfWormholeGuardPosts;
    public bool DoesNotTargetNonGameWinningIrreplaceables;
    public bool DoesNotSendWaves;
    public bool DoesQuadraticWaves;
    public bool DoesNotGetAdditionalBonusTypes;
    public bool SendsMimicReprisals;
    public bool PicksOnLowestScorePlayer;
    public bool PicksOnHighestScorePlayer;
    public bool NeverGetsMoreThanOneWormholePostPerWormhole;
    public bool KitesWithEverything;
    public bool IsVengeful;
    public bool IsCowardly;
    #endregion

    #region Multipliers and amounts
    /// <summary>
    /// Each multiplier starts at Mat.One, and personalities that change it replace it with an
    /// FInt.FromParts value. CombineWith multiplies the values of all parts together.
    /// </summary>
    public FInt StarshipBudgetMultiplier = Mat.One;
    public FInt WaveIntervalMultiplier = Mat.One;
    public FInt WaveSizeMultiplier = Mat.One;
    public FInt SalvageMultiplier = Mat.One;
    public FInt ReinforcementsMultiplier = Mat.One;
    public FInt StrategicReserveMultiplier = Mat.One;
    public FInt CPASizeMultiplier = Mat.One;
    public FInt DataCenterCountMultiplier = Mat.One;
    public FInt NumberOfPlanetsToGetExtraFortressesMultiplier = Mat.One;
    public FInt NumberOfPlanetsToGetExtraForcefieldsMultiplier = Mat.One;
    public FInt NumberOfForcefieldsPerPlanetMulitplier = Mat.One;
    /// <summary>
    /// Above zero, waves are replaced by exo attacks of this strength multiplier.
    /// </summary>
    public FInt UsesExoAttacksInsteadOfWavesWithThisMultiplier = Mat.Zero;
    /// <summary>
    /// Share of a normal wave's budget spent on explosive ships.
    /// </summary>
    public FInt HostOnly_percentExplosive = Mat.Zero;
    /// <summary>
    /// These percent chances are set as whole numbers, 25 or 50, in the constructor, and a combined
    /// entry keeps the larger value.
    /// </summary>
    public double HostOnly_percentChanceParasiteWave;
    public double HostOnly_percentChanceBomberWave;
    public double HostOnly_percentChanceStealthWave;
    /// <summary>
    /// Held as a fraction, 0.5 by default and 0.8 for Turtle, Technologist_Turtle and
    /// Teleporter_Turtle, unlike the HostOnly chances above, which use whole-number percents.
    /// </summary>
    public double StartupOnly_PercentDefensive = 0.5;
    public double StartupOnly_PercentExplosive;
    /// <summary>
    /// Defensive levels per planet tier default to 1, 3 and 4. Entrenched_Homeworlder raises core
    /// to 4 and home to 5, and a combined entry keeps the highest value of each.
    /// </summary>
    public int StartupOnly_RegularPlanetDefensiveLevel = 1;
    public int StartupOnly_CorePlanetDefensiveLevel = 3;
    public int StartupOnly_HomePlanetDefensiveLevel = 4;
    /// <summary>
    /// One AI eye is seeded for every this many planets.
    /// </summary>
    public int EyeFrequencyDivisor = 10;
    #endregion

    #region Types
    /// <summary>
    /// The constructor never changes this. In a combined entry it is copied from the first part
    /// only.
    /// </summary>
    public ForegroundObjectType HomeCommandStationType = ForegroundObjectType.AIHomeCommandStation;
    /// <summary>
    /// When not None, used for every non-home command station not next to a human homeworld.
    /// </summary>
    public ForegroundObjectType OverridingNonHomeCommandStationType = ForegroundObjectType.None;
    public readonly List<ForegroundObjectType> ExtraStructureTypesToSeedInMapgen = new List<ForegroundObjectType>();
    public readonly List<ShipType> AutomaticallyUnlockedBonusShipTypes = new List<ShipType>();
    public readonly List<ForegroundObjectType> AutomaticallyUnlockedCoreShipTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> AutomaticallyUnlockedSpecialTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// The subcommanders this personality picks from for each planet; empty means Normal only.
    /// </summary>
    private readonly List<AISubcommanderType> PreferredSubcommanderTypes = new List<AISubcommanderType>();
    #endregion

    #region Construction
    /// <summary>
    /// Starts every field at its declared default and changes only what the matching case sets.
    /// Types with no case, None included, keep every default: no group flag, no behaviour flag and
    /// unit multipliers.
    /// </summary>
    public AITypeData( AIType Type )
    {
        // AITypes is filled before the switch so that SetNameAndDescription, called at the end,
        // can build the name from it.
        this.AITypes.Add( Type );
        switch ( Type )
        {
            case AIType.Random_Easier:
                IsRandom = true; IsRandom_IncludesEasier = true;
                break;
            case AIType.Random_Moderate:
                IsRandom = true; IsRandom_IncludesModerate = true;
                break;
            case AIType.Random_Harder:
                IsRandom = true; IsRandom_IncludesHard = true; IsRandom_IncludesTechnologist = true;
                break;
            case AIType.Random_Harder_Non_Technologist:
                IsRandom = true; IsRandom_IncludesHard = true;
                break;
            case AIType.Random_Moderate_And_Easier:
                IsRandom = true; IsRandom_IncludesEasier = true; IsRandom_IncludesModerate = true;
                break;
            case AIType.Random_All:
                IsRandom = true; IsRandom_IncludesEasier = true; IsRandom_IncludesModerate = true;
                IsRandom_IncludesHard = true; IsRandom_IncludesTechnologist = true;
                break;
            case AIType.Random_All_Non_Technologist:
                IsRandom = true; IsRandom_IncludesEasier = true; IsRandom_IncludesModerate = true;
                IsRandom_IncludesHard = true;
                break;

            // The shared Technologist cases set the common flags once, then the if statements add
            // each type's extras. For example, Technologist_Parasite gets a parasite wave chance
            // of 25, while Feeding_Parasite below gets 50.
            case AIType.Technologist_Homeworlder:
            case AIType.Technologist_Raider:
            case AIType.Technologist_Parasite:
            case AIType.Technologist_Turtle:
            case AIType.Technologist_Sledge_Hammer:
                IsTechnologist = true; IsHarder = true; GetsHighTechLevels = true;
                if ( Type == AIType.Technologist_Parasite ) HostOnly_percentChanceParasiteWave = 25;
                if ( Type == AIType.Technologist_Raider ) GetsExtraRaidStarships = true;
                // Technologist_Turtle is the only type that sets DoesNotSendWaves. It also takes
                // the turtle defensive share of 0.8.
                if ( Type == AIType.Technologist_Turtle ) { DoesNotSendWaves = true; StartupOnly_PercentDefensive = 0.8; }
                if ( Type == AIType.Technologist_Sledge_Hammer ) WaveIntervalMultiplier = FInt.FromParts( 2, 0 );
                break;
            case AIType.The_Core:
                IsTechnologist = true; IsHarder = true; GetsTheCoreLogic = true; GetsHighTechLevels = true;
                break;

            case AIType.Entrenched_Homeworlder:
                StartupOnly_HomePlanetDefensiveLevel = 5;
                StartupOnly_CorePlanetDefensiveLevel = 4;
                break;
            case AIType.Vicious_Raider:
                IsHarder = true; GetsExtraRaidStarships = true; WaveIntervalMultiplier = FInt.FromParts( 0, 750 );
                break;
            case AIType.ExtremeRaider:
                IsHarder = true; GetsExtraRaidStarships = true; WaveIntervalMultiplier = FInt.FromParts( 0, 500 );
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIType.Fortress_Baron:
                IsHarder = true; NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts( 2, 0 );
                break;
            case AIType.FortressKing:
                IsHarder = true; NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts( 3, 0 );
                AssociatedExpansion = Expansion.AncientShadows;
                break;
            case AIType.Sledge_Hammer:
                IsHarder = true; WaveIntervalMultiplier = FInt.FromParts( 2, 0 ); WaveSizeMultiplier = FInt.FromParts( 2, 0 );
                break;
            case AIType.SpireHammer:
                IsHarder = true; WaveIntervalMultiplier = FInt.FromParts( 2, 0 ); WaveSizeMultiplier = FInt.FromParts( 2, 0 );
                GetsSpireCapitalShipsInWaves = true; MostlyRestrictedtoSpireTypes = true;
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            // Assassin and Bully set the same targeting flag but fall in different difficulty
            // groups, IsHarder versus IsEasier.
            case AIType.Assassin:
                IsHarder = true; PicksOnLowestScorePlayer = true;
                break;
            case AIType.Bully:
                IsEasier = true; PicksOnLowestScorePlayer = true;
                break;
            case AIType.Turtle:
                IsEasier = true; StartupOnly_PercentDefensive = 0.8; WaveIntervalMultiplier = FInt.FromParts( 1, 500 );
                break;
            case AIType.Mad_Bomber:
                IsHarder = true; GetsExtraBomberStarships = true; HostOnly_percentChanceBomberWave = 50;
                break;
            case AIType.Feeding_Parasite:
                HostOnly_percentChanceParasiteWave = 50;
                break;
            case AIType.Stealth_Master:
                GetsStealthMasterLogic = true; HostOnly_percentChanceStealthWave = 50;
                break;
            case AIType.Special_Forces_Captain:
                IsHarder = true; GetsSpecialForcesCaptainLogic = true; StrategicReserveMultiplier = FInt.FromParts( 2, 0 );
                break;
            case AIType.Train_Master:
                GetsTrainMasterLogic = true;
                break;
            case AIType.Teleporter_Turtle:
                StartupOnly_PercentDefensive = 0.8;
                break;
            case AIType.Counter_Spy:
                EyeFrequencyDivisor = 5;
                break;
            case AIType.Scorched_Earth:
                GetsScorchedEarthLogic = true;
                break;
            case AIType.Shadow_Master:
                IsHarder = true; HostOnly_percentChanceStealthWave = 25; GetsStealthMasterLogic = true;
                break;
            case AIType.Attritioner:
                // Attritioner, Raid_Engine and Alarmist each add one mapgen structure type. When
                // entries are combined, each type is kept only once.
                ExtraStructureTypesToSeedInMapgen.Add( ForegroundObjectType.AttritionEmitter );
                break;
            case AIType.Backdoor_Hacker:
                IsHarder = true; GetsBackdoorHackerLogic = true;
                break;
            case AIType.Mine_Enthusiast:
                GetsMineEnthusiastLogic = true;
                break;
            case AIType.The_Tank:
                PrefersForcefieldImmuneUnits = true;
                break;
            case AIType.Raid_Engine:
                IsHarder = true; ExtraStructureTypesToSeedInMapgen.Add( ForegroundObjectType.RaidEngine );
                break;
            case AIType.Alarmist:
                ExtraStructureTypesToSeedInMapgen.Add( ForegroundObjectType.AlarmPost );
                break;
            case AIType.Camouflager:
                GetsCamouflagerLogic = true;
                break;
            case AIType.Experimentalist:
                IsHarder = true; GetsExperimentalistLogic = true;
                break;
            case AIType.StarfleetCommander:
                UsesOnlyStarships = true; StarshipBudgetMultiplier = FInt.FromParts( 2, 0 );
                break;
            case AIType.ZenithDescendant:
                MostlyRestrictedToZenithTypes = true;
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            // The grouped Children of Neinzul types share the expansion assignment. Peacemaker and
            // NeinzulClusterBomber get their extras through the if statements, and the rest get
            // only the expansion.
            case AIType.Golemite:
            case AIType.Peacemaker:
            case AIType.RadarJammer:
            case AIType.OneWayDoormaster:
            case AIType.ShieldNinny:
            case AIType.GravDriller:
            case AIType.NeinzulClusterBomber:
            case AIType.NeinzulViralEnthusiast:
            case AIType.NeinzulNester:
                AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                if ( Type == AIType.Peacemaker ) { IsEasier = true; DoesNotTargetNonGameWinningIrreplaceables = true; }
                if ( Type == AIType.NeinzulClusterBomber ) GetsExtraBomberStarships = true;
                break;
            case AIType.SpeedRacer:
                GetsSpeedRacerLogic = true; AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;
            case AIType.TagTeamer:
                GetsTagTeamerLogic = true; AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;
            case AIType.NeinzulYoungster:
                GetsNeinzulYoungsterLogic = true; AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;
            case AIType.SupportCorps:
                GetsSupportCorpsLogic = true; AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;
            case AIType.WarpJumper:
                GetsWarpJumperLogic = true; AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;

            case AIType.Vanilla:
                IsEasier = true; AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIType.Everything:
            case AIType.Retaliatory:
            case AIType.CraftySpire:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIType.Spireling:
                MostlyRestrictedtoSpireTypes = true; AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIType.Thief:
                GetsThiefLogic = true; AssociatedExpansion = Expansion.LightOfTheSpire;
                break;

            case AIType.Heroic:
                GetsHeroicLogic = true; GetsChampionsInWaves = true; AssociatedExpansion = Expansion.AncientShadows;
                break;

            case AIType.Chivalric:
                DoesNotTargetNonGameWinningIrreplaceables = true; AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Artillerist:
                PrefersArtilleryUnits = true; AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Bouncer:
                UsesStrategicReserveToDefendImportantPlanets = true; AssociatedExpansion = Expansion.Vengeance;
                break;
            // Exotic uses Mat.One and ViciousExotic uses FInt.FromParts( 1, 500 ) as the exo
            // strength. When entries are combined, whichever value is greater is kept.
            case AIType.Exotic:
                UsesExoAttacksInsteadOfWavesWithThisMultiplier = Mat.One; AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.ViciousExotic:
                IsHarder = true; UsesExoAttacksInsteadOfWavesWithThisMultiplier = FInt.FromParts( 1, 500 );
                AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Reservist:
                StrategicReserveMultiplier = FInt.FromParts( 2, 0 ); GetsAReinforcementWhenItNormallyWouldGetAWave = true;
                AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Vorpal:
                IsHarder = true; AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Vengeful:
                IsVengeful = true; AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Mime:
                SendsMimicReprisals = true; AssociatedExpansion = Expansion.Vengeance;
                break;

            case AIType.Vanguard:
                GetsExtraWormholePosts = true; AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.StarshipFanatic:
                StarshipBudgetMultiplier = FInt.FromParts( 3, 0 ); AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.Cowardly:
                IsEasier = true; IsCowardly = true; AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.Brutal:
                IsHarder = true; GetsExtraBrutalPostsAllOver = true; AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.KiteFlier:
                KitesWithEverything = true; AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.Quadratic:
                IsHarder = true; DoesQuadraticWaves = true; AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
            case AIType.Overreactive:
                IsHarder = true; ReinforcementsMultiplier = FInt.FromParts( 2, 0 ); AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
        }
        // Runs last so the name reflects AITypes. It reads the current language tables, so if they
        // are not loaded yet, names fall back to the enum name plus an asterisk until
        // ReinitializeDescriptions rebuilds them.
        SetNameAndDescription();
    }

    /// <summary>
    /// A combined entry for a player running several personalities at once.
    /// </summary>
    public AITypeData( List<AIType> Types )
    {
        // Each listed type is looked up in Dictionary, so Initialize must have run first. A null
        // slot is skipped, and if every slot is null the entry ends with no types. Order matters:
        // the first part found supplies the expansion, home station and starting values. For
        // example, ExtremeRaider followed by Vanguard gives an entry tied only to LightOfTheSpire.
        for ( int i = 0; i < Types.Count; i++ )
        {
            AITypeData part = Dictionary[(int)Types[i]];
            if ( part == null )
                continue;
            CombineWith( part );
        }
        // With two or more parts this produces a name joined with " / " and a Description equal to
        // that name.
        SetNameAndDescription();
    }

    private void CombineWith( AITypeData Other )
    {
        // isFirst is true while no part has been merged yet. The first part's values are copied
        // outright, and later parts are merged by max or min.
        bool isFirst = this.AITypes.Count == 0;
        this.AITypes.AddRange( Other.AITypes );
        if ( isFirst )
        {
            // Expansion and home command station are never merged afterwards, so a later part with
            // a different value does not affect them.
            AssociatedExpansion = Other.AssociatedExpansion;
            HomeCommandStationType = Other.HomeCommandStationType;
            StartupOnly_PercentDefensive = Other.StartupOnly_PercentDefensive;
            StartupOnly_RegularPlanetDefensiveLevel = Other.StartupOnly_RegularPlanetDefensiveLevel;
            StartupOnly_CorePlanetDefensiveLevel = Other.StartupOnly_CorePlanetDefensiveLevel;
            StartupOnly_HomePlanetDefensiveLevel = Other.StartupOnly_HomePlanetDefensiveLevel;
            EyeFrequencyDivisor = Other.EyeFrequencyDivisor;
        }
        else
        {
            // The defensive share and planet levels keep the highest value among the parts. For
            // example, Turtle (0.8, core 3, home 4) combined with Entrenched_Homeworlder (0.5,
            // core 4, home 5) gives 0.8, core 4 and home 5.
            StartupOnly_PercentDefensive = Math.Max( StartupOnly_PercentDefensive, Other.StartupOnly_PercentDefensive );
            StartupOnly_RegularPlanetDefensiveLevel = Math.Max( StartupOnly_RegularPlanetDefensiveLevel, Other.StartupOnly_RegularPlanetDefensiveLevel );
            StartupOnly_CorePlanetDefensiveLevel = Math.Max( StartupOnly_CorePlanetDefensiveLevel, Other.StartupOnly_CorePlanetDefensiveLevel );
            StartupOnly_HomePlanetDefensiveLevel = Math.Max( StartupOnly_HomePlanetDefensiveLevel, Other.StartupOnly_HomePlanetDefensiveLevel );
            // The eye divisor keeps the smallest value, so Counter_Spy (5) combined with a part at
            // the default (10) gives 5.
            EyeFrequencyDivisor = Math.Min( EyeFrequencyDivisor, Other.EyeFrequencyDivisor );
        }
        // A later non-None override replaces an earlier one, so the last overriding part wins.
        // Parts with None leave the current value alone.
        if ( Other.OverridingNonHomeCommandStationType != ForegroundObjectType.None )
            OverridingNonHomeCommandStationType = Other.OverridingNonHomeCommandStationType;

        // Flags are ORed, so a combined entry can be both IsHarder and IsEasier, for example Bully
        // with Assassin.
        IsRandom |= Other.IsRandom; IsTechnologist |= Other.IsTechnologist; IsHarder |= Other.IsHarder; IsEasier |= Other.IsEasier;
        IsRandom_IncludesEasier |= Other.IsRandom_IncludesEasier; IsRandom_IncludesModerate |= Other.IsRandom_IncludesModerate;
        IsRandom_IncludesHard |= Other.IsRandom_IncludesHard; IsRandom_IncludesTechnologist |= Other.IsRandom_IncludesTechnologist;

        GetsHeroicLogic |= Other.GetsHeroicLogic; GetsMineEnthusiastLogic |= Other.GetsMineEnthusiastLogic;
        GetsSpecialForcesCaptainLogic |= Other.GetsSpecialForcesCaptainLogic; GetsStealthMasterLogic |= Other.GetsStealthMasterLogic;
        GetsTheCoreLogic |= Other.GetsTheCoreLogic; GetsWarpJumperLogic |= Other.GetsWarpJumperLogic;
        GetsTagTeamerLogic |= Other.GetsTagTeamerLogic; GetsTrainMasterLogic |= Other.GetsTrainMasterLogic;
        GetsHighTechLevels |= Other.GetsHighTechLevels; GetsExperimentalistLogic |= Other.GetsExperimentalistLogic;
        GetsNeinzulYoungsterLogic |= Other.GetsNeinzulYoungsterLogic; GetsExtraBrutalPostsAllOver |= Other.GetsExtraBrutalPostsAllOver;
        GetsThiefLogic |= Other.GetsThiefLogic; GetsSupportCorpsLogic |= Other.GetsSupportCorpsLogic;
        GetsSpireCapitalShipsInWaves |= Other.GetsSpireCapitalShipsInWaves; GetsSpeedRacerLogic |= Other.GetsSpeedRacerLogic;
        GetsScorchedEarthLogic |= Other.GetsScorchedEarthLogic; GetsExtraWormholePosts |= Other.GetsExtraWormholePosts;
        GetsExtraRaidStarships |= Other.GetsExtraRaidStarships; GetsExtraBomberStarships |= Other.GetsExtraBomberStarships;
        GetsChampionsInWaves |= Other.GetsChampionsInWaves; GetsCamouflagerLogic |= Other.GetsCamouflagerLogic;
        GetsBackdoorHackerLogic |= Other.GetsBackdoorHackerLogic;
        GetsAReinforcementWhenItNormallyWouldGetAWave |= Other.GetsAReinforcementWhenItNormallyWouldGetAWave;
        MostlyRestrictedToZenithTypes |= Other.MostlyRestrictedToZenithTypes; MostlyRestrictedtoSpireTypes |= Other.MostlyRestrictedtoSpireTypes;
        PrefersArtilleryUnits |= Other.PrefersArtilleryUnits; PrefersForcefieldImmuneUnits |= Other.PrefersForcefieldImmuneUnits;
        UsesOnlyGuardians |= Other.UsesOnlyGuardians; UsesOnlyStarships |= Other.UsesOnlyStarships;
        UsesStrategicReserveToDefendImportantPlanets |= Other.UsesStrategicReserveToDefendImportantPlanets;
        UsesNormalGuardPostsInsteadOfWormholeGuardPosts |= Other.UsesNormalGuardPostsInsteadOfWormholeGuardPosts;
        DoesNotTargetNonGameWinningIrreplaceables |= Other.DoesNotTargetNonGameWinningIrreplaceables;
        DoesNotSendWaves |= Other.DoesNotSendWaves; DoesQuadraticWaves |= Other.DoesQuadraticWaves;
        DoesNotGetAdditionalBonusTypes |= Other.DoesNotGetAdditionalBonusTypes; SendsMimicReprisals |= Other.SendsMimicReprisals;
        PicksOnLowestScorePlayer |= Other.PicksOnLowestScorePlayer; PicksOnHighestScorePlayer |= Other.PicksOnHighestScorePlayer;
        NeverGetsMoreThanOneWormholePostPerWormhole |= Other.NeverGetsMoreThanOneWormholePostPerWormhole;
        KitesWithEverything |= Other.KitesWithEverything; IsVengeful |= Other.IsVengeful; IsCowardly |= Other.IsCowardly;

        // Multipliers compound rather than pick one. Sledge_Hammer combined with
        // Technologist_Sledge_Hammer multiplies two FInt.FromParts( 2, 0 ) wave intervals
        // together.
        StarshipBudgetMultiplier = StarshipBudgetMultiplier * Other.StarshipBudgetMultiplier;
        WaveIntervalMultiplier = WaveIntervalMultiplier * Other.WaveIntervalMultiplier;
        WaveSizeMultiplier = WaveSizeMultiplier * Other.WaveSizeMultiplier;
        SalvageMultiplier = SalvageMultiplier * Other.SalvageMultiplier;
        ReinforcementsMultiplier = ReinforcementsMultiplier * Other.ReinforcementsMultiplier;
        StrategicReserveMultiplier = StrategicReserveMultiplier * Other.StrategicReserveMultiplier;
        CPASizeMultiplier = CPASizeMultiplier * Other.CPASizeMultiplier;
        DataCenterCountMultiplier = DataCenterCountMultiplier * Other.DataCenterCountMultiplier;
        NumberOfPlanetsToGetExtraFortressesMultiplier = NumberOfPlanetsToGetExtraFortressesMultiplier * Other.NumberOfPlanetsToGetExtraFortressesMultiplier;
        NumberOfPlanetsToGetExtraForcefieldsMultiplier = NumberOfPlanetsToGetExtraForcefieldsMultiplier * Other.NumberOfPlanetsToGetExtraForcefieldsMultiplier;
        NumberOfForcefieldsPerPlanetMulitplier = NumberOfForcefieldsPerPlanetMulitplier * Other.NumberOfForcefieldsPerPlanetMulitplier;
        // Keeps the greater exo strength, so a single exo part is enough for the combined value to
        // stay above zero.
        if ( Other.UsesExoAttacksInsteadOfWavesWithThisMultiplier > UsesExoAttacksInsteadOfWavesWithThisMultiplier )
            UsesExoAttacksInsteadOfWavesWithThisMultiplier = Other.UsesExoAttacksInsteadOfWavesWithThisMultiplier;
        // The host explosive share is summed across parts, unlike StartupOnly_PercentExplosive
        // below, which keeps the maximum.
        HostOnly_percentExplosive = HostOnly_percentExplosive + Other.HostOnly_percentExplosive;
        // Each wave kind keeps its highest chance. Feeding_Parasite (50) with
        // Technologist_Parasite (25) yields a parasite chance of 50, and Mad_Bomber with
        // Shadow_Master yields a bomber chance of 50 and a stealth chance of 25.
        HostOnly_percentChanceParasiteWave = Math.Max( HostOnly_percentChanceParasiteWave, Other.HostOnly_percentChanceParasiteWave );
        HostOnly_percentChanceBomberWave = Math.Max( HostOnly_percentChanceBomberWave, Other.HostOnly_percentChanceBomberWave );
        HostOnly_percentChanceStealthWave = Math.Max( HostOnly_percentChanceStealthWave, Other.HostOnly_percentChanceStealthWave );
        StartupOnly_PercentExplosive = Math.Max( StartupOnly_PercentExplosive, Other.StartupOnly_PercentExplosive );

        // List settings are merged as sets in part order, so a type present in two parts appears
        // only once in the combined list.
        AddMissing( ExtraStructureTypesToSeedInMapgen, Other.ExtraStructureTypesToSeedInMapgen );
        AddMissing( AutomaticallyUnlockedBonusShipTypes, Other.AutomaticallyUnlockedBonusShipTypes );
        AddMissing( AutomaticallyUnlockedCoreShipTypes, Other.AutomaticallyUnlockedCoreShipTypes );
        AddMissing( AutomaticallyUnlockedSpecialTypes, Other.AutomaticallyUnlockedSpecialTypes );
        AddMissing( PreferredSubcommanderTypes, Other.PreferredSubcommanderTypes );
    }

    /// <summary>
    /// Appends each Source item that Target lacks, keeping Source order. Repeats already present in
    /// Target stay as they are, and the Contains check makes the cost grow with the product of both
    /// lengths.
    /// </summary>
    private static void AddMissing<T>( List<T> Target, List<T> Source )
    {
        for ( int i = 0; i < Source.Count; i++ )
            if ( !Target.Contains( Source[i] ) )
                Target.Add( Source[i] );
    }

    /// <summary>
    /// Builds Name by joining each type's localized name with " / ". Description comes from a
    /// single type's description entry when one exists.
    /// </summary>
    private void SetNameAndDescription()
    {
        System.Text.StringBuilder name = new System.Text.StringBuilder();
        for ( int i = 0; i < AITypes.Count; i++ )
        {
            if ( i > 0 )
                name.Append( " / " );
            // The enum name is the lookup key in Language.CurrentAITypes. When the table is
            // missing or lacks the key, the raw key followed by an asterisk is used instead.
            string key = AITypes[i].ToString();
            if ( Language.CurrentAITypes != null && Language.CurrentAITypes.Contains( key ) )
                name.Append( Language.CurrentAITypes.GetValue( key ) );
            else
                name.Append( key ).Append( "*" );
        }
        this.Name = name.ToString();
        // The description key is "N" followed by the first type's enum name, for example "NTurtle"
        // for Turtle.
        string descriptionKey = "N" + ( AITypes.Count > 0 ? AITypes[0].ToString() : "" );
        // Only single-type entries look up a description. Combined entries, and entries whose key
        // is missing, reuse Name as Description.
        if ( AITypes.Count == 1 && Language.Current != null && Language.Current.Contains( descriptionKey ) )
            this.Description = Language.Current.GetValue( descriptionKey );
        else
            this.Description = this.Name;
    }
    #endregion

    #region Instance methods
    /// <summary>
    /// Picks the subcommander for one of this AI's planets from the eligible preferred ones.
    /// </summary>
    public AISubcommanderType SelectSubcommanderTypeForPlanet( Planet Planet, MersenneTwister RandomToUse )
    {
        // An empty preference list returns Normal without drawing a random number, so the
        // generator advances only when a real choice is made.
        if ( PreferredSubcommanderTypes.Count == 0 )
            return AISubcommanderType.Normal;
        // GetEligibleList filters the preferred types. If none of them qualify, the result is
        // Normal as well.
        List<AISubcommanderTypeData> eligible = AISubcommanderTypeData.GetEligibleList( PreferredSubcommanderTypes );
        if ( eligible.Count == 0 )
            return AISubcommanderType.Normal;
        // Picks one eligible entry with the caller's generator, so the choice follows that
        // generator's seed and current state.
        return eligible[RandomToUse.Next( 0, eligible.Count )].Type;
    }

    /// <summary>
    /// An entry with no expansion is always eligible. Otherwise its expansion must be enabled in
    /// the game options and have status TrialOnly or Available, and any other status excludes it.
    /// </summary>
    private bool GetIsEligible()
    {
        if ( AssociatedExpansion == Expansion.None )
            return true;
        // EnabledExpansions is indexed by the Expansion's integer value.
        if ( !Game.Instance.Options.EnabledExpansions[(int)AssociatedExpansion] )
            return false;
        switch ( Game.GetExpansionStatus( AssociatedExpansion ) )
        {
            case ExpansionsStatus.TrialOnly:
            case ExpansionsStatus.Available:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the display name, so anything that prints or lists the entry shows what
    /// SetNameAndDescription built.
    /// </summary>
    public override string ToString()
    {
        return this.Name;
    }
    #endregion

    #region Static
    /// <summary>
    /// Holds one slot per AIType, indexed by its integer value. Slots stay null until Initialize
    /// fills them, and the List constructor, ReinitializeDescriptions and FillWorkingList all skip
    /// null slots.
    /// </summary>
    public static AITypeData[] Dictionary = new AITypeData[(int)AIType.Length];
    /// <summary>
    /// Shared list refilled by FillWorkingList; copy it to keep it.
    /// </summary>
    public static List<AITypeData> WorkingList = new List<AITypeData>();
    /// <summary>
    /// Guards Initialize so the entries are built once, and references taken after the first call
    /// stay valid across repeated calls.
    /// </summary>
    private static bool HasInitialized = false;

    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        // Runs from None up to but not including Length, so None gets its own default entry and
        // every slot's index matches its type.
        for ( AIType type = AIType.None; type < AIType.Length; type++ )
            Dictionary[(int)type] = new AITypeData( type );
    }

    /// <summary>
    /// Rebuilds the names and descriptions after the language changed.
    /// </summary>
    public static void ReinitializeDescriptions( bool AlsoRefillWorkingList )
    {
        // Rebuilds every entry's Name and Description from the current language tables, skipping
        // null slots.
        for ( int i = 0; i < Dictionary.Length; i++ )
            if ( Dictionary[i] != null )
                Dictionary[i].SetNameAndDescription();
        // The flag only re-sorts the current WorkingList by the new names. The set of entries in
        // the list stays the same.
        if ( AlsoRefillWorkingList )
            WorkingList.Sort( CompareByName );
    }

    /// <summary>
    /// Fills WorkingList with the eligible personalities of the given difficulty groups, sorted by
    /// name. Random entries are listed only when IncludeRandoms is set; IncludeUnlisted adds
    /// None; SkipDuplicateNames keeps one entry per shown name; for the second AI player the
    /// plain None entry is never offered.
    /// </summary>
    public static void FillWorkingList( bool IncludeEasier, bool IncludeModerate, bool IncludeHarder, bool IncludeTechnologist,
        bool IncludeUnlisted, bool IncludeRandoms, bool SkipDuplicateNames, bool IsForFirstAIPlayer )
    {
        // The list is cleared first, so any caller still holding this list from an earlier call
        // sees it change.
        WorkingList.Clear();
        for ( int i = 0; i < Dictionary.Length; i++ )
        {
            AITypeData data = Dictionary[i];
            if ( data == null )
                continue;
            // Reading AITypes[0] is safe for entries made by Initialize, because each of them
            // holds exactly one type.
            if ( data.AITypes[0] == AIType.None )
            {
                // None is offered only for the first AI player and only when IncludeUnlisted is
                // set. It bypasses the eligibility and difficulty checks.
                if ( IncludeUnlisted && IsForFirstAIPlayer )
                    WorkingList.Add( data );
                continue;
            }
            if ( !data.GetIsEligible() )
                continue;
            bool include;
            // Groups are tested in the order random, technologist, harder, easier, moderate, and
            // the first match decides. For example, The_Core sets both IsTechnologist and IsHarder
            // but is listed only when IncludeTechnologist is set.
            if ( data.IsRandom )
                include = IncludeRandoms;
            else if ( data.IsTechnologist )
                include = IncludeTechnologist;
            else if ( data.IsHarder )
                include = IncludeHarder;
            else if ( data.IsEasier )
                include = IncludeEasier;
            else
                include = IncludeModerate;
            if ( !include )
                continue;
            // Names are compared exactly and entries are visited in enum order, so the
            // lowest-numbered entry with a given name is the one kept.
            if ( SkipDuplicateNames && WorkingList.Exists( delegate( AITypeData d ) { return d.Name == data.Name; } ) )
                continue;
            WorkingList.Add( data );
        }
        // Sorting after filling makes the shown order follow names rather than enum order.
        WorkingList.Sort( CompareByName );
    }

    private static int CompareByName( AITypeData s1, AITypeData s2 )
    {
        // String.CompareTo uses the current culture's comparison, so the order can change with the
        // culture as well as with the names.
        return s1.Name.CompareTo( s2.Name );
    }
    #endregion
}
