using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The state fields of Game: version, run status, settings and options, the simulation's turn and
/// cycle counters, the per-turn statistics, and the galaxy's contents.
/// </summary>
public partial class Game
{
    #region Constants
    /// <summary>
    /// The version number of this build, in thousandths (3500 reads as 3.500). Saves and lobby
    /// handshakes carry it, and a save from a higher version is refused.
    /// </summary>
    public const int GameVersion = 1000;
    /// <summary>
    /// Bumped whenever the save format changes within one GameVersion; written after GameVersion
    /// in every save header.
    /// </summary>
    public const int GameVersionInternal = 1;
    /// <summary>The base screen width every scale is worked out against.</summary>
    public const int MIN_WIDTH = 1024;
    /// <summary>Player numbers from here up are the AI side (8 and 9, then the minor factions).</summary>
    public const int EXPANSION_PLAYER_NUM_START = 8;
    #endregion

    #region Run state and settings
    /// <summary>GameStart while no game is running (the main menu), then Running or Paused.</summary>
    public RunStatus RunStatus = RunStatus.GameStart;
    /// <summary>Loaded from disk by LoadFirstCriticalData; null until then, which keeps the GUI from drawing.</summary>
    public GameSettings GameSettings = null;
    /// <summary>The options of the game in progress (or being set up in the lobby).</summary>
    public CurrentOptions Options = null;
    public bool InLobby = false;
    public bool IsGameOver = false;
    public bool HasGameOverMusicFinished = false;
    public bool HasStartedInit = false;
    /// <summary>The store build, as set from vendor.dat; the same flag as IS_STEAM_VERSION.</summary>
    public bool IsSteamVersion
    {
        get { return IS_STEAM_VERSION; }
        set { IS_STEAM_VERSION = value; }
    }
    public bool IsTrialModeBaseGame = false;
    public bool TestMode = false;
    public bool DebugOutputOn = false;
    public bool NetworkOutputOn = false;
    public bool IsExportingUnitRelativeChart = false;
    /// <summary>Set while a save is being read or a full sync applied; the game loop then does nothing.</summary>
    public bool FreezeGameLoop = false;
    public Tutorial CurrentTutorial = null;
    /// <summary>The keys this process accepts as licence keys without working them out.</summary>
    private readonly Dictionary<string, bool> licenseKeys = new Dictionary<string, bool>();
    public int MapRandomSeed = 0;
    public int BaseStarfieldStyle = 1;
    public bool ShowScore = false;
    public bool WasMusicJustEnabled = false;
    #endregion

    #region Multi-stage processes and loading
    public MultiStageProcessType CurrentMultiStageProcess = MultiStageProcessType.None;
    public int CurrentMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = "";
    /// <summary>The process and step the loading window last drew; see SetLastGUIMultiStageProcess.</summary>
    public MultiStageProcessType LastGUIMultiStageProcess = MultiStageProcessType.None;
    public int LastGUIMultiStageProcessStep = -1;
    /// <summary>Images still queued, as counted at the start of the current loading pass.</summary>
    public int LoadingItems = 0;
    public int LoadingHighPriorityItems = 0;
    public int LoadingImageCount = 0;
    public int inProgressWWWCount = 0;
    public string LoadingGameFilename = "";
    public string[] LoadingGameMessages = null;
    public int LoadingVersionInternal = 0;
    public int MessageParsingIndex = 0;
    public bool MustFullSyncAfterLoad = false;
    private readonly StringBuilder imagesNotFoundList = new StringBuilder();
    #endregion

    #region Turns and cycles
    /// <summary>The newest turn the host has issued (or this client has received).</summary>
    public int Turn = 0;
    /// <summary>The turn being simulated; it trails Turn while turns are queued.</summary>
    public int ProcessingTurn = 0;
    /// <summary>Cycle within ProcessingTurn; runs 0 .. CurrentCyclesPerTurn - 1.</summary>
    public int ProcessCycle = 0;
    public int CurrentCyclesPerTurn = 1;
    public int AddedNetworkCycles = 0;
    public bool DoFullRunOnCurrentTurn = true;
    public bool WaitingOnNextTurn = false;
    public bool IsPausing = false;
    public bool IsRunningCycle = false;
    /// <summary>Turns received in a row without a stall; 0 means the game has not really started running.</summary>
    public int ConsecutiveTurnCount = 0;
    public readonly List<NextTurnData> NextTurns = new List<NextTurnData>();
    public int GameSpeed = 0;
    public int ServerNextGameSpeedOffset = 0;
    public int GameSecond = 0;
    public int NextServerGameSecond = 0;
    public int GameSecondCycleCountNonSim = 0;
    public bool IsSimulatingFirstCycleOfThisGameSecond = false;
    public bool IsSimulatingFirstCycleOfGameMinute = false;
    public bool IsFullStatisticsAndColdStorageTurn = false;
    public int LastGameSecondCheckedPerGameSecondEvents = 0;
    /// <summary>The simulation's random stream; reseeded from each turn so every peer draws alike.</summary>
    public MersenneTwister GameRandomSim = new MersenneTwister( 0 );
    public int AggregateShipHash = 0;
    public bool HasHadDesync = false;
    public int PutIntoColdStorageCycle = 0;
    public int CurrentAISyncCycleNonSim = 1;
    public int HighestPlanetIndexAISyncReachedLastTime = -1;
    public int HighestFGObjectIndexAISyncReachedLastTime = -1;
    public int LastAICommandNonSim = 0;
    public int LastFullAISyncGameSecond = 0;
    public int LastAutoSaveGameSecond = 0;
    public int LastAchievementsGameSecond = 0;
    public int LastResourceGameSecondSim = 0;
    public int LastBarracksGameSecondSim = 0;
    public int LastBarracksPlanetIndexSim = -1;
    public int LastScoreGameSecond = -1;
    public int LastWaveInfoGameSecond = 0;
    public int LastLocalPlayerHomeHitNonSim = -1;
    public int LastCurrentPlanetShipTypesGameSecond = 0;
    public int LastPlanetPathsGameSecond = 0;
    public int LastPausedPlanetarySummaryUpdateRealMillisecond = 0;
    public int NonSimRealSecondsElapsedDuringGame = 0;
    public int HostOnly_PlayerNumberWithLowestScore = 0;
    public int HostOnly_PlayerNumberWithHighestScore = 0;
    public int TotalHackingSuspicion = 0;
    public int OverallShipCap = 196;
    public bool HasToggledCombatStyle = false;
    private int missingTurnCount = 0;
    private int maxMissingTurnCount = 0;
    private int unitTypesForExportTimer = 0;
    public DateTime LastTurnEnd = DateTime.Now;
    public DateTime LastTriedReconnect = DateTime.Now;
    public DateTime LastServerPing = DateTime.Now;
    public bool DisconnectedFromServer = false;
    #endregion

    #region Timing statistics
    private readonly Stopwatch turnSWPart = new Stopwatch();
    private readonly Stopwatch turnSWFull = new Stopwatch();
    private readonly Stopwatch swProcessing = new Stopwatch();
    private readonly Stopwatch debugTimer = new Stopwatch();
    private bool debugMeasureTimePerPlanet = false;
    /// <summary>Milliseconds each planet took in the last simulated cycle, indexed by planet number.</summary>
    private long[] lastProcessingTimeByPlanet = new long[0];
    public int LastTurnPartMS = 0;
    public int LastTurnFullMS = 0;
    public int MaxTurnPartMS = 0;
    public int MaxTurnFullMS = 0;
    public int LastProcessCycleMS = 0;
    public int MaxProcessCycleMS = 0;
    public int MaxProcessCycleCycle = 0;
    public DateTime MaxProcessCycleTime = DateTime.Now;
    public int TotalTurnProcessCycleMS = 0;
    public int AvgTurnProcessCycleMS = 0;
    public int LastRenderMS = 0;
    public int MaxRenderMS = 0;
    public DateTime MaxRenderTime = DateTime.Now;
    public int TotalTurnRenderMS = 0;
    public int AvgTurnRenderMS = 0;
    public int LastCommandMS = 0;
    public int MaxCommandMS = 0;
    public uint CollisionsSoFar = 0;
    public int NumberOutstandingCollisions = 0;
    public int NumberOtherMovingObjects = 0;
    public int NumberAIGuardingShips = 0;
    public int NumberAISpecialForcesShips = 0;
    public int NumberAIColdStorageShips = 0;
    public int NumberAIFreeShips = 0;
    public int NumberAIAstroTrains = 0;
    public int NumberAIAstroTrainsMoving = 0;
    #endregion

    #region Per-cycle threat statistics
    public int PlayerTotalPlanetCountSim = 0;
    public int EnemyAttackingPlanetCountSim = 0;
    public readonly List<int> EnemyAttackingPlanetIDsNonSim = new List<int>();
    public int EnemyAttackingCountSim = 0;
    public FInt EnemyAttackingStrengthSim = FInt.Zero;
    public int EnemyThreateningCountSim = 0;
    public FInt EnemyThreateningStrengthSim = FInt.Zero;
    public int EnemyMassiveThreateningCountSim = 0;
    public FInt EnemyMassiveThreateningStrengthSim = FInt.Zero;
    public int EnemySwallowedCountSim = 0;
    public int EnemySwallowedHealthSim = 0;
    public int EnemySwallowedMaxHealthSim = 0;
    public int EnemyWaveCountSim = 0;
    public FInt PlayerMilitaryStrengthSim = FInt.Zero;
    public int NumberOfHumanControlledExtractors = 0;
    /// <summary>NumberOfHumanControlledExtractors as it stood at the last resource second.</summary>
    public int LastNumberOfHumanControlledExtractors = 0;
    public readonly List<ForegroundObject> LastAIProtectingCoreAIGuardPostsSim = new List<ForegroundObject>();
    public readonly List<ForegroundObject> NextAIProtectingCoreAIGuardPostsSim = new List<ForegroundObject>();
    #endregion

    #region Galaxy contents
    public List<Planet> planets = new List<Planet>();
    public Player[] players = null;
    public List<InboundWave> InboundWaves = new List<InboundWave>();
    public List<InboundWave> InboundWavesSorted = null;
    public List<IncomingWaveInfo> incomingWaveInfo = new List<IncomingWaveInfo>();
    public List<JournalEntry> JournalEntries = new List<JournalEntry>();
    public List<LegacyJournalEntry> LegacyJournalEntries = new List<LegacyJournalEntry>();
    /// <summary>Every live foreground object by FGObjectNumber.</summary>
    public readonly Dictionary<int, ForegroundObject> globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
    /// <summary>The highest FGObjectNumber handed out or seen; GetNextFGObjectNumber counts on from it.</summary>
    public int GlobalLastFGObjectNumber = 0;
    public int GlobalShipCount = 0;
    /// <summary>Live counts of the unit types flagged ShouldBeTrackedInGalaxyWideCountsByType.</summary>
    private readonly Dictionary<ForegroundObjectType, int> galaxyWideUnitTypeCountsForSpecialTypesOnly = new Dictionary<ForegroundObjectType, int>();
    private readonly List<ForegroundObject> removingFG = new List<ForegroundObject>();
    private readonly List<OtherObject> removingOther = new List<OtherObject>();
    public readonly List<ForegroundObject> UnitRelativeObjectsToRemove = new List<ForegroundObject>();
    /// <summary>While a client applies a full sync: a module's parent FGObjectNumber keyed by the module's.</summary>
    public readonly Dictionary<int, int> ClientReceivingData_tempParentToModuleFGNumberMappings = new Dictionary<int, int>();
    public readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicConcerningUnitID = new ZenmevelCharacterBuffer();
    #endregion

    #region Network command buffers
    /// <summary>Commands the host has accepted for the next turn.</summary>
    public readonly List<GameCommand> ServerCommands = new List<GameCommand>();
    /// <summary>Commands this process has asked for and not yet sent to the host.</summary>
    public readonly List<GameCommand> ClientRequestedCommands = new List<GameCommand>();
    private readonly ZenmevelCharacterBuffer tempGameCommandBuffer = new ZenmevelCharacterBuffer();
    private readonly ZenmevelCharacterBuffer tempNextTurnDataBuffer = new ZenmevelCharacterBuffer();
    private readonly ZenmevelCharacterBuffer SendTurnStarting_commandBuffer = new ZenmevelCharacterBuffer();
    #endregion

    #region Unit relative chart export
    private bool UnitRelativeHasFinished = false;
    private int UnitTypesCoreIndex = 1;
    private int UnitTypesNumberOfCores = 1;
    private string UnitTypesCoreFilename = "";
    private readonly List<UnitRelativeStrengthResult> UnitRelativeStrengthResults = new List<UnitRelativeStrengthResult>();
    #endregion

    #region Updates
    public readonly List<VersionData> OfficialUpdates = new List<VersionData>();
    public readonly List<VersionData> BetaUpdates = new List<VersionData>();
    public readonly List<VersionData> UpdatesToDownload = new List<VersionData>();
    public readonly List<VersionData> DownloadedUpdates = new List<VersionData>();
    public WWW UpdateWWW = null;
    public bool HasCanceledUpdate = false;
    public string UpdaterFile = "";
    public string UpdaterArguments = "";
    private bool UpdaterNoShell = false;
    private string UpdateCacheFolder = "";
    private bool isCheckingForUpdate = false;
    private bool hasExternalBeenRun = false;
    private bool hasExternalImporterBeenRun = false;
    #endregion

    #region Starting a game from the lobby
    /// <summary>The map's random stream while StartGameFromLobby builds the galaxy, seeded from MapRandomSeed.</summary>
    private MersenneTwister StartGameFromLobby_mapRandom = null;
    /// <summary>The home planets chosen for the two AI players (8 and 9) during the start steps.</summary>
    private Planet StartGameFromLobby_firstAIHomePlanet = null;
    private Planet StartGameFromLobby_secondAIHomePlanet = null;
    #endregion

    #region Sprites
    /// <summary>The one sprite list every loaded image draws through.</summary>
    private readonly SpriteObjectList spriteObjectList = new SpriteObjectList();
    #endregion

    #region Threads
    /// <summary>The Unity main thread; set by DoFirstUpdateInitialization.</summary>
    private Thread MainThread = null;
    /// <summary>Work other threads (the AI) hand to the main thread; run once a cycle by the simulation.</summary>
    private readonly ProducerConsumerQueue QueueToMainThread = new ProducerConsumerQueue();
    #endregion
}
