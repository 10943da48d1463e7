using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The primary player class.  Each player has required planets, fleets, etc
/// </summary>
public partial class Player
{
    #region Constants
    /// <summary>
    /// The AIP floor raised by IncrementAIPFloor never goes above this. The same figure is also
    /// used as a number of seconds (snapshot interval, slowest roaming-enclave check) and as the
    /// thousandths in a few difficulty bands.
    /// </summary>
    public const int MAX_AI_PROGRESS_FLOOR = 300;

    /// <summary>
    /// KnowledgeFromPlanets is indexed directly by planet number; games are assumed to have fewer
    /// planets than this.
    /// </summary>
    private const int MAX_PLANET_NUMBER = 500;

    /// <summary>
    /// Ten control groups, keys 0 to 9.
    /// </summary>
    private const int NUMBER_OF_CONTROL_GROUPS = 10;
    #endregion

    #region Identity and lobby
    /// <summary>
    /// Index of this player in Game.Instance.players: 0 to 7 are the human side, 8 and up the AI
    /// side.
    /// </summary>
    public readonly int Number;
    public PlayerType Type = PlayerType.Closed;
    public string Name = "";
    public int Team = 1;
    public int HandicapInteger = 0;
    public HumanPlayerRole HumanPlayerRole = HumanPlayerRole.None;

    private Color color = ColorMath.White;
    /// <summary>
    /// Setting the color also sets the three faded variants used for range circles and lines.
    /// </summary>
    public Color Color
    {
        get { return this.color; }
        set
        {
            this.color = value;
            this.ColorPartTrans = ColorMath.FromAlphaAndColor( value, 0.75f );
            this.ColorMidTrans = ColorMath.FromAlphaAndColor( value, 0.5f );
            this.ColorFullTrans = ColorMath.FromAlphaAndColor( value, 0.25f );
        }
    }
    public Color ColorPartTrans = ColorMath.White;
    public Color ColorMidTrans = ColorMath.White;
    public Color ColorFullTrans = ColorMath.White;

    public bool IsReadyToStart = false;
    public bool IsTrialPlayer = false;
    public bool SlotIsReservedInLobby = false;
    /// <summary>
    /// Set while the lobby copies this player into its controls, so the change handlers of those
    /// controls do not write back.
    /// </summary>
    public bool IsUpdatingFromData = false;
    public bool HideAITypeOnGalaxyStats = false;
    public bool HideAIDifficultyOnGalaxyStats = false;
    public bool HideHandicapOnGalaxyStats = false;
    /// <summary>
    /// Indexed by Expansion: which expansions this player's copy of the game has.
    /// </summary>
    public readonly bool[] AvailableExpansions = new bool[(int)Expansion.Length];
    #endregion

    #region Network and turn state
    public bool IsConnected = false;
    public bool IsBeingWaitedOn = false;
    public int LastStartedTurn = 0;
    public bool IsLastStartedTurnSet = false;
    public int OutstandingMessages = 0;
    public string LastScoreString = "";
    public string LastFullScoreString = "";
    public bool HasDesync = false;
    /// <summary>
    /// Percent of a remote player's load, shown in the score panel; empty when not loading.
    /// </summary>
    public string LoadStatus = "";
    public PlayerSyncedLocalData SyncedLocalDataSim = new PlayerSyncedLocalData();
    public bool HasWon = false;
    #endregion

    #region Settings
    public PlayerGalaxySettings GalaxySettings = new PlayerGalaxySettings();
    public Dictionary<int, PlayerPlanetSettings> PerPlanetSettings = new Dictionary<int, PlayerPlanetSettings>();
    public readonly PlayerControlGroupSettings[] PerControlGroupSettings = new PlayerControlGroupSettings[NUMBER_OF_CONTROL_GROUPS];
    public bool IsOmnipotent = false;
    #endregion

    #region Resources
    private FInt storedMetal = Mat.Zero;
    private int storedKnowledge = 0;
    private int score = 0;
    public int StoredShadowCapacitor = 0;
    public readonly int[] KnowledgeFromPlanets = new int[MAX_PLANET_NUMBER];

    public FInt MetalInPerEvent = Mat.Zero;
    public FInt CurrentActualMetalOutPerEvent = Mat.Zero;
    public FInt LastActualMetalOutPerEvent = Mat.Zero;
    /// <summary>
    /// Stored metal at the end of the last resource event; negative until the first one.
    /// </summary>
    public FInt LastStoredMetal = (FInt)( -1 );
    public int LastUnusedMetal = 0;
    public int LastMetalHarvesterCount = 0;
    public int LastKnowledgePerEvent = 0;
    public int LastExhaustedKnowledge = 0;
    public int LastConstructionEventGameSecond = 0;
    public bool HasHadResourceEvent = false;
    /// <summary>
    /// Scratch total for UI summaries (the metal tooltip adds each planet's salvage share here);
    /// not part of the simulation.
    /// </summary>
    public FInt WorkingFInt = Mat.Zero;

    public int NetEnergy = 0;
    public int PositiveEnergy = 0;
    public int NegativeEnergy = 0;
    public bool IsShortOnEnergy = false;

    public PlayerStats Stats = new PlayerStats();
    public int ExperiencePoints = 0;
    /// <summary>
    /// Starts at 1; every level above the first gives one module unlock point.
    /// </summary>
    public int ExperienceLevel = 1;
    public int SpentModuleUnlockPoints = 0;
    public ForegroundObjectType CurrentlySelectedHeroUnitType = ForegroundObjectType.None;
    public readonly List<ForegroundObjectType> LastChosenHeroUnitModuleLoadout = new List<ForegroundObjectType>();
    public int LastHomeCoreLevel = 1;
    public int LastHomeCoreCreatedSecond = 0;
    #endregion

    #region Unlocks and unit types
    public readonly List<TechType> UnlockedTechTypes = new List<TechType>();
    public readonly List<ShipType> UnlockedBonusShipTypes = new List<ShipType>();
    public readonly List<ShipType> CorruptedBonusShipTypes = new List<ShipType>();
    public readonly List<ForegroundObjectType> UnlockedCoreBonusTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> UnlockedSpecialTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> AIUnitCapturablePopulation = new List<ForegroundObjectType>();

    /// <summary>
    /// This player's copy of every unit type, indexed by ForegroundObjectType; filled by
    /// ResetUnitTypes.
    /// </summary>
    public ForegroundUnitType[] UnitTypes = new ForegroundUnitType[(int)ForegroundObjectType.Length];
    /// <summary>
    /// Buy categories as this player sees them at game start and for reinforcements, indexed by
    /// BuyCategory; filled by ResetUnitTypes.
    /// </summary>
    public Buy[] AIBuyCategoriesBase = new Buy[(int)BuyCategory.Length];
    /// <summary>
    /// Buy categories for waves, built as on-the-fly AI buys (no younglings), indexed by
    /// BuyCategory; filled by ResetUnitTypes.
    /// </summary>
    public Buy[] AIBuyCategoriesWave = new Buy[(int)BuyCategory.Length];

    public readonly int[] UnitTypeCounts = new int[(int)ForegroundObjectType.Length];
    public readonly int[] ShipTypeCounts = new int[(int)ShipType.Length];
    public int AllMyShipCount = 0;
    public int MarkIShipCount = 0;
    public int MarkIIShipCount = 0;
    public int MarkIIIShipCount = 0;
    public int MarkIVShipCount = 0;
    public int MarkVShipCount = 0;
    #endregion

    #region Unit lists
    public readonly List<ForegroundObject> StarshipsAttacked = new List<ForegroundObject>();
    public readonly List<ForegroundObject> StarshipsIdle = new List<ForegroundObject>();
    public readonly List<ForegroundObject> ColonyShips = new List<ForegroundObject>();
    public readonly List<ForegroundObject> CommandStations = new List<ForegroundObject>();
    public readonly List<ForegroundObject> CommandStationsHome = new List<ForegroundObject>();
    public readonly List<ForegroundObject> CommandStationCores = new List<ForegroundObject>();
    public readonly List<ForegroundObject> ScienceLabs = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanBuildQueues = new List<ForegroundObject>();
    public readonly List<ForegroundObject> SelfBuilders = new List<ForegroundObject>();
    public readonly List<ForegroundObject> Repairers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> Engineers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> MobileBuilders = new List<ForegroundObject>();
    public readonly List<ForegroundObject> SpaceDocks = new List<ForegroundObject>();
    public readonly List<ForegroundObject> IntragalacticWarpGates = new List<ForegroundObject>();
    public readonly List<ForegroundObject> Scouts = new List<ForegroundObject>();
    public readonly List<ForegroundObject> ScoutsAndMissiles = new List<ForegroundObject>();
    public readonly List<ForegroundObject> DataCenters = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AdvancedResearchStations = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AdvancedFactories = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AdvancedStarshipConstructors = new List<ForegroundObject>();
    public readonly List<ForegroundObject> CaptiveSettlements = new List<ForegroundObject>();
    public readonly List<ForegroundObject> BrokenGolems = new List<ForegroundObject>();
    public readonly List<ForegroundObject> Fabricators = new List<ForegroundObject>();
    public readonly List<ForegroundObject> ReserveCaches = new List<ForegroundObject>();
    public readonly List<ForegroundObject> DistributionNodes = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AISuperTerminals = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AICoProcessors = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AstroTrains = new List<ForegroundObject>();
    public readonly List<ForegroundObject> AstroTrainStations = new List<ForegroundObject>();
    public readonly List<ForegroundObject> Champions = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanReactors = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanLowPower = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanAllShips = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanMetalProducers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanKnowledgeProducers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanEnergyProducers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanHackers = new List<ForegroundObject>();
    public readonly List<ForegroundObject> HumanHeroShips = new List<ForegroundObject>();
    /// <summary>
    /// One list per control group, rebuilt by RecalculateControlGroup.
    /// </summary>
    public readonly List<ForegroundObject>[] HumanControlGroups = new List<ForegroundObject>[NUMBER_OF_CONTROL_GROUPS];
    #endregion

    #region AI state
    public FInt AIDifficulty = Mat.One;
    public AITypeData AITypeData = null;
    private int aIProgressionLevelTotal = 0;
    public int NegativeAIProgressionOffset = 0;
    /// <summary>
    /// Raised by IncrementAIPFloor; the effective AIP never drops below it (capped at
    /// MAX_AI_PROGRESS_FLOOR).
    /// </summary>
    private int extraAIPFloor = 0;
    public int LastAutoAIProgressIncrementGameSecond = 0;

    /// <summary>
    /// Salvage the AI has collected from dead human-side units, turned into reprisal waves.
    /// </summary>
    public long AISalvage = 0;
    public int GameSecondOfLastTimeAISalvageIncreasedFromZero = 0;
    public int GameSecondOfLastSalvageWave = 0;
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> MimeSalvagedTypes = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    public FInt AccumulatedStrengthForNextWave = Mat.Zero;
    public FInt WaitingBasedMultiplierForNextNormalWave = Mat.One;
    public FInt SurplusWaveStrengthDonatedFromReinforcements = Mat.Zero;
    public FInt SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
    public int NumberOfEntryPointsDetectedAfterAnnouncingLastWave = 0;
    public int TotalNormalWavesSentThusFar = 0;
    public int CannotBuildWarheadFlaggedThingsUntil = 0;
    public int ReinforcementCounter = 0;
    private int debugOnly_checksSinceLastReinforcement = 0;

    public int LastCrossPlanetGameSecond_FirstAIPlayerOnly = 0;
    public int NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = 0;

    public int ResistanceFighterCounter = 0;
    public int MarauderCounter = 0;
    public int PreservationWardenCounter = 0;
    public int RoamingEnclaveCounter = 0;
    public int ChampionCounter = 0;
    public int LastMiningGolemGameSecond = 0;
    public int LastRebelColonyGameSecond = 0;
    public int LastAIScrapWaveGameSecond = 0;

    /// <summary>
    /// Test and cheat requests, each consumed by the next check of its kind.
    /// </summary>
    public bool ForceCPAOnNextCheck = false;
    public bool ForceMassiveCPA = false;
    public bool ForceMarauderSpawnOnNextCheck = false;
    public bool ForceResistanceSpawnOnNextCheck = false;
    public bool ForceRoamingEnclaveSpawnOnNextCheck = false;
    public bool ForceWaveOnNextCheck = false;
    public ForegroundObjectType ForceWaveFGObjectType = ForegroundObjectType.None;
    /// <summary>
    /// The cheat that forces a wave sets the type under this name as well; it is the same value
    /// as ForceWaveFGObjectType.
    /// </summary>
    public ForegroundObjectType ForGameCommandProcessing_ForceWaveFGObjectType
    {
        get { return this.ForceWaveFGObjectType; }
        set { this.ForceWaveFGObjectType = value; }
    }
    public int ForceWavePlanetNumber = -1;
    /// <summary>
    /// Strength of the forced wave; -1 when none is requested.
    /// </summary>
    public int ForceWaveAmount = -1;
    #endregion

    #region Shared working buffers
    /// <summary>
    /// Log text for wave, salvage-reprisal and CPA calculations; used on the main thread only.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer tempBuffer_WaveTimeOrCPACalculation = new ZenmevelCharacterBuffer();
    public static readonly ZenmevelCharacterBuffer tempBuffer_ReinforcementsLoggingMainThread = new ZenmevelCharacterBuffer();
    private static readonly List<Planet> CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets = new List<Planet>();
    private static readonly List<Planet> CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets = new List<Planet>();
    private static readonly List<ForegroundObject> temp_EligibleSpawnTargets = new List<ForegroundObject>();
    private static readonly List<int> temp_EligiblePlanetIDs = new List<int>();
    #endregion

    #region Hacking responses by mark
    // Indexed by effective tech level 1 to 4 (callers clamp); index 0 repeats mark I.
    private static readonly BuyCategory[] HackingResponse_NormalByMark = { BuyCategory.I, BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV };
    private static readonly BuyCategory[] HackingResponse_StarshipsByMark = { BuyCategory.StarshipI, BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII, BuyCategory.StarshipIV };
    private static readonly BuyCategory[] HackingResponse_MainCombatGuardiansByMark = { BuyCategory.MainCombatGuardiansI, BuyCategory.MainCombatGuardiansI, BuyCategory.MainCombatGuardiansII, BuyCategory.MainCombatGuardiansIII, BuyCategory.MainCombatGuardiansIV };
    private static readonly BuyCategory[] HackingResponse_ZombieByMark = { BuyCategory.HackingResponse_ZombieI, BuyCategory.HackingResponse_ZombieI, BuyCategory.HackingResponse_ZombieII, BuyCategory.HackingResponse_ZombieIII, BuyCategory.HackingResponse_ZombieIV };
    private static readonly BuyCategory[] HackingResponse_GravityByMark = { BuyCategory.HackingResponse_GravityI, BuyCategory.HackingResponse_GravityI, BuyCategory.HackingResponse_GravityII, BuyCategory.HackingResponse_GravityIII, BuyCategory.HackingResponse_GravityIV };
    private static readonly BuyCategory[] HackingResponse_SniperByMark = { BuyCategory.HackingResponse_SniperI, BuyCategory.HackingResponse_SniperI, BuyCategory.HackingResponse_SniperII, BuyCategory.HackingResponse_SniperIII, BuyCategory.HackingResponse_SniperIV };
    private static readonly BuyCategory[] HackingResponse_RaidByMark = { BuyCategory.HackingResponse_RaidI, BuyCategory.HackingResponse_RaidI, BuyCategory.HackingResponse_RaidII, BuyCategory.HackingResponse_RaidIII, BuyCategory.HackingResponse_RaidIV };
    #endregion

    #region Colors
    /// <summary>
    /// Colors offered in the lobby and profile. The last three are the defaults of the first AI,
    /// the second AI and neutral slots, so human picks are drawn from the ones before them.
    /// </summary>
    public static readonly Color[] AvailableColors =
    {
        ColorMath.FromRGB( 36, 128, 255 ),  //blue
        ColorMath.FromRGB( 70, 255, 70 ),   //green
        ColorMath.FromRGB( 255, 205, 33 ),  //yellow
        ColorMath.FromRGB( 255, 70, 255 ),  //pink
        ColorMath.FromRGB( 0, 238, 255 ),   //cyan
        ColorMath.FromRGB( 230, 114, 0 ),   //orange
        ColorMath.FromRGB( 140, 140, 255 ), //lavender
        ColorMath.FromRGB( 255, 255, 255 ), //white
        ColorMath.FromRGB( 0, 160, 0 ),     //dark green
        ColorMath.FromRGB( 160, 100, 40 ),  //brown
        ColorMath.FromRGB( 220, 0, 0 ),     //first AI: red
        ColorMath.FromRGB( 150, 0, 200 ),   //second AI: purple
        ColorMath.FromRGB( 188, 188, 188 ), //neutral: gray
    };

    /// <summary>
    /// Colors of minor-faction units, indexed by SplinterFactionType, with the three faded
    /// variants made the same way as a player's.
    /// </summary>
    public static readonly Color[] MinorFactionColors =
    {
        ColorMath.FromRGB( 188, 188, 188 ), //Default
        ColorMath.FromRGB( 255, 186, 129 ), //HumanMiner
        ColorMath.FromRGB( 192, 87, 0 ),    //HumanMarauder
        ColorMath.FromRGB( 255, 255, 144 ), //ZenithRefugee
        ColorMath.FromRGB( 89, 255, 15 ),   //NeinzulAstrid
        ColorMath.FromRGB( 48, 48, 108 ),   //DarkSpire
        ColorMath.FromRGB( 42, 135, 0 ),    //NeinzulMourner
        ColorMath.FromRGB( 140, 140, 140 ), //GraySpire
        ColorMath.FromRGB( 220, 220, 60 ),  //ZenithArchitect
        ColorMath.FromRGB( 255, 120, 120 ), //HumanResistance
    };
    public static readonly Color[] MinorFactionColorsPartTrans = MakeFadedColors( MinorFactionColors, 0.75f );
    public static readonly Color[] MinorFactionColorsMidTrans = MakeFadedColors( MinorFactionColors, 0.5f );
    public static readonly Color[] MinorFactionColorsFullTrans = MakeFadedColors( MinorFactionColors, 0.25f );

    private static Color[] MakeFadedColors( Color[] Source, float Alpha )
    {
        Color[] result = new Color[Source.Length];
        for ( int i = 0; i < Source.Length; i++ )
            result[i] = ColorMath.FromAlphaAndColor( Source[i], Alpha );
        return result;
    }
    #endregion

    public Player( int Number )
    {
        this.Number = Number;
        for ( int i = 0; i < NUMBER_OF_CONTROL_GROUPS; i++ )
            this.HumanControlGroups[i] = new List<ForegroundObject>();
        this.Reset( true );
    }

    /// <summary>
    /// Empties the slot for a new game or load. With ClearLobbyData the name, type, color, team,
    /// handicap, role and lobby flags go back to their defaults too; otherwise only the game state
    /// is cleared.
    /// </summary>
    public void Reset( bool ClearLobbyData )
    {
        if ( ClearLobbyData )
        {
            // A freed human slot is open for the next joiner; the AI slots are AI players, as the
            // lobby reads them (its start checks count their colors).
            this.Type = this.Number < 8 ? PlayerType.Open : PlayerType.AI;
            this.Name = "";
            // Human slots cycle through the human colors; the two AI slots and any later slot take
            // the reserved colors at the end.
            if ( this.Number < 8 )
                this.Color = AvailableColors[this.Number % ( AvailableColors.Length - 3 )];
            else
                this.Color = AvailableColors[AvailableColors.Length - 3 + Math.Min( this.Number - 8, 2 )];
            this.Team = 1;
            this.HandicapInteger = 0;
            this.HumanPlayerRole = HumanPlayerRole.None;
            this.IsReadyToStart = false;
            this.IsTrialPlayer = false;
            this.SlotIsReservedInLobby = false;
            this.IsUpdatingFromData = false;
            this.HideAITypeOnGalaxyStats = false;
            this.HideAIDifficultyOnGalaxyStats = false;
            this.HideHandicapOnGalaxyStats = false;
            for ( int i = 0; i < this.AvailableExpansions.Length; i++ )
                this.AvailableExpansions[i] = false;
            this.IsConnected = false;
            this.AIDifficulty = Mat.One;
            this.AITypeData = AITypeData.Dictionary[(int)AIType.None];
            this.IsOmnipotent = false;
        }

        this.IsBeingWaitedOn = false;
        this.LastStartedTurn = 0;
        this.IsLastStartedTurnSet = false;
        this.OutstandingMessages = 0;
        this.LastScoreString = "";
        this.LastFullScoreString = "";
        this.HasDesync = false;
        this.LoadStatus = "";
        this.SyncedLocalDataSim = new PlayerSyncedLocalData();
        this.HasWon = false;

        this.GalaxySettings = new PlayerGalaxySettings();
        this.PerPlanetSettings.Clear();
        for ( int i = 0; i < this.PerControlGroupSettings.Length; i++ )
            this.PerControlGroupSettings[i] = new PlayerControlGroupSettings();

        this.storedMetal = Mat.Zero;
        this.storedKnowledge = 0;
        this.score = 0;
        this.StoredShadowCapacitor = 0;
        Array.Clear( this.KnowledgeFromPlanets, 0, this.KnowledgeFromPlanets.Length );
        this.MetalInPerEvent = Mat.Zero;
        this.CurrentActualMetalOutPerEvent = Mat.Zero;
        this.LastActualMetalOutPerEvent = Mat.Zero;
        this.LastStoredMetal = (FInt)( -1 );
        this.LastUnusedMetal = 0;
        this.LastMetalHarvesterCount = 0;
        this.LastKnowledgePerEvent = 0;
        this.LastExhaustedKnowledge = 0;
        this.LastConstructionEventGameSecond = 0;
        this.HasHadResourceEvent = false;
        this.IsShortOnEnergy = false;
        this.Stats = new PlayerStats();
        this.ExperiencePoints = 0;
        this.ExperienceLevel = 1;
        this.SpentModuleUnlockPoints = 0;
        this.CurrentlySelectedHeroUnitType = ForegroundObjectType.None;
        this.LastChosenHeroUnitModuleLoadout.Clear();
        this.LastHomeCoreLevel = 1;
        this.LastHomeCoreCreatedSecond = 0;

        this.UnlockedTechTypes.Clear();
        this.UnlockedBonusShipTypes.Clear();
        this.CorruptedBonusShipTypes.Clear();
        this.UnlockedCoreBonusTypes.Clear();
        this.UnlockedSpecialTypes.Clear();
        this.AIUnitCapturablePopulation.Clear();
        this.ResetShips();

        this.aIProgressionLevelTotal = 0;
        this.NegativeAIProgressionOffset = 0;
        this.extraAIPFloor = 0;
        this.LastAutoAIProgressIncrementGameSecond = 0;
        this.AISalvage = 0;
        this.GameSecondOfLastTimeAISalvageIncreasedFromZero = 0;
        this.GameSecondOfLastSalvageWave = 0;
        this.MimeSalvagedTypes.Clear();
        this.AccumulatedStrengthForNextWave = Mat.Zero;
        this.WaitingBasedMultiplierForNextNormalWave = Mat.One;
        this.SurplusWaveStrengthDonatedFromReinforcements = Mat.Zero;
        this.SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
        this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave = 0;
        this.TotalNormalWavesSentThusFar = 0;
        this.CannotBuildWarheadFlaggedThingsUntil = 0;
        this.ReinforcementCounter = 0;
        this.debugOnly_checksSinceLastReinforcement = 0;
        this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = 0;
        this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = 0;
        this.ResistanceFighterCounter = 0;
        this.MarauderCounter = 0;
        this.PreservationWardenCounter = 0;
        this.RoamingEnclaveCounter = 0;
        this.ChampionCounter = 0;
        this.LastMiningGolemGameSecond = 0;
        this.LastRebelColonyGameSecond = 0;
        this.LastAIScrapWaveGameSecond = 0;
        this.ForceCPAOnNextCheck = false;
        this.ForceMassiveCPA = false;
        this.ForceMarauderSpawnOnNextCheck = false;
        this.ForceResistanceSpawnOnNextCheck = false;
        this.ForceRoamingEnclaveSpawnOnNextCheck = false;
        this.ForceWaveOnNextCheck = false;
        this.ForceWaveFGObjectType = ForegroundObjectType.None;
        this.ForceWavePlanetNumber = -1;
        this.ForceWaveAmount = -1;
    }

    /// <summary>
    /// Empties the per-player ship counts, the lists of this player's units by role and the
    /// control groups, so no unit of an ended game stays referenced.
    /// </summary>
    public void ResetShips()
    {
        Array.Clear( this.UnitTypeCounts, 0, this.UnitTypeCounts.Length );
        Array.Clear( this.ShipTypeCounts, 0, this.ShipTypeCounts.Length );
        this.AllMyShipCount = 0;
        this.MarkIShipCount = 0;
        this.MarkIIShipCount = 0;
        this.MarkIIIShipCount = 0;
        this.MarkIVShipCount = 0;
        this.MarkVShipCount = 0;
        // The energy totals are sums over these units, so they go with them.
        this.NetEnergy = 0;
        this.PositiveEnergy = 0;
        this.NegativeEnergy = 0;

        this.StarshipsAttacked.Clear();
        this.StarshipsIdle.Clear();
        this.ColonyShips.Clear();
        this.CommandStations.Clear();
        this.CommandStationsHome.Clear();
        this.CommandStationCores.Clear();
        this.ScienceLabs.Clear();
        this.HumanBuildQueues.Clear();
        this.SelfBuilders.Clear();
        this.Repairers.Clear();
        this.Engineers.Clear();
        this.MobileBuilders.Clear();
        this.SpaceDocks.Clear();
        this.IntragalacticWarpGates.Clear();
        this.Scouts.Clear();
        this.ScoutsAndMissiles.Clear();
        this.DataCenters.Clear();
        this.AdvancedResearchStations.Clear();
        this.AdvancedFactories.Clear();
        this.AdvancedStarshipConstructors.Clear();
        this.CaptiveSettlements.Clear();
        this.BrokenGolems.Clear();
        this.Fabricators.Clear();
        this.ReserveCaches.Clear();
        this.DistributionNodes.Clear();
        this.AISuperTerminals.Clear();
        this.AICoProcessors.Clear();
        this.AstroTrains.Clear();
        this.AstroTrainStations.Clear();
        this.Champions.Clear();
        this.HumanReactors.Clear();
        this.HumanLowPower.Clear();
        this.HumanAllShips.Clear();
        this.HumanMetalProducers.Clear();
        this.HumanKnowledgeProducers.Clear();
        this.HumanEnergyProducers.Clear();
        this.HumanHackers.Clear();
        this.HumanHeroShips.Clear();
        for ( int i = 0; i < this.HumanControlGroups.Length; i++ )
            this.HumanControlGroups[i].Clear();
    }
}
