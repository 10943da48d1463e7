using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// A ForegroundObject is a LOGIC object that should be present on a planet.  So it might be a building, or a unit, or a wormhole on a planet, or whatever.
/// 
/// In general the Logic object is more just about representing the core logic, and most of the rendering is done by VisualForegroundObject.
/// </summary>
public partial class ForegroundObject
{
	#region static data and methods

	public const int INFINITE_ENGINE_HEALTH = 200000000;
	public const int MAX_COLLISION_RANGE = 20000;
	/// <summary>
	/// Sets how many seconds old a received target list may get before it counts as old. It is
	/// measured against GameSecondWhenTargetListWasReceived.
	/// </summary>
	private const int OLD_TARGET_LIST_THRESHOLD_IN_SECONDS = 10;
	private const String SERIALIZED_NULL = "-1";
	public const int FgVersionToWrite = 11;
	/// <summary>
	/// Ceiling for a working damage value before it is multiplied. It equals 2^25 - 1, so any
	/// multiplier up to 64 keeps the product under int.MaxValue (33554431 * 64 = 2147483584).
	/// </summary>
	private const int MaximumWorkingDamageValueToMultiply = 33554431;
    private const int ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent = 75;
	/// <summary>
	/// The three PREFER_ constants follow comparer sign conventions: negative puts ship 1 first,
	/// positive puts ship 2 first, zero means no preference.
	/// </summary>
	private const int PREFER_SHIP_1 = -1;
	private const int PREFER_SHIP_2 = 1;
	private const int PREFER_NEITHER_SHIP = 0;

	/// <summary>
	/// ShipLevelStringLookups, ShipLevelStrings and ShipLevelColors are parallel arrays over the
	/// same five levels, so an entry added to one must be added to the others at the same index.
	/// </summary>
	public static readonly string[] ShipLevelStringLookups = new string[] { "<b>L1</b>", "<b>L2</b>", "<b>L3</b>", "<b>L4</b>", "<b>baptized</b>"  };
	public static readonly string[] ShipLevelStrings = new string[] { "L1", "L2", "L3", "L4", "baptized" };
	public static readonly Color[] ShipLevelColors = new Color[] { ColorMath.FromRGB ( 24, 79, 115 ), ColorMath.FromRGB ( 18, 22, 82 ), ColorMath.FromRGB ( 76, 20, 78 ), ColorMath.FromRGB ( 133, 12, 20 ), ColorMath.FromRGB ( 179, 131, 10 ) };

	public static GameImage[] ShipLevelImages = null;
	public static readonly List<GameImage> ShipLevelImagesToDraw = new List<GameImage>();
	public static GameImage[] ControlGroupImages = null;

	public static readonly Dictionary<ForegroundObjectType, ForegroundObjectAnimator> TypeAnimators = new Dictionary<ForegroundObjectType, ForegroundObjectAnimator>();
	public static readonly List<FarZoomIcon> AllFarZoomIcons = new List<FarZoomIcon> ();
	public static readonly Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>> ColorTypeFarZoomIcons = new Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>>();


	public static GameImage StrongForceFieldImage = null;
	public static GameImage WeakForceFieldImage = null;
	public static GameImage CounterShotImage = null;
	public static GameImage EngineeringRangeImage = null;
	public static GameImage ShipBasedForceFieldImage = null;
	public static GameImage TemporaryInvincibilityForceFieldImage = null;
	public static GameImage BeamRepairImage = null;
    public static GameImage BeamRepairFailureImage = null;
	public static GameImage BeamTractorImage = null;
	public static GameImage BeamTachyonImage = null;
	public static GameImage BeamCloakingBoostImage = null;
	public static GameImage BeamShieldBoostImage = null;
	public static GameImage BeamMunitionsBoostImage = null;

	public static GameImage BeamWeaponImage = null;
	public static GameImage BeamWeaponIImage = null;
	public static GameImage BeamWeaponIIImage = null;
	public static GameImage BeamWeaponIIIImage = null;
	public static GameImage BeamWeaponIVImage = null;
	public static GameImage BeamWeaponVImage = null;
	private static readonly GameImage[] CamouflageImages = null;

	/// <summary>
	/// The static temp lists in this region are reused scratch space shared by all objects, not
	/// per-object state. They must be cleared before use, and a caller must not hold onto one
	/// across a call that reuses it.
	/// </summary>
	private static readonly List<ForegroundObject> staticTempUseList_PossibleAOETargets = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> staticTempUseList_WorkingHitForcefields = new List<ForegroundObject>();
	/// <summary>
	/// Sized to PlayerEnum.None so it can be indexed by any player number without bounds
	/// checks. Being static, it is shared by every object and needs clearing before each use.
	/// </summary>
	private static readonly bool[] staticTemp_HasPlayerReceivedExperienceForThis = new bool[(int)PlayerEnum.None];

	private static ZenmevelCharacterBuffer logStatic_CarrierOrBarracksDeploy;
	private static ZenmevelSparseLookup<ForegroundObjectType, int> static_CarrierOrBarracksDeploy_InputCounts;
	public static readonly List<ForegroundObject> tempStatic_SplashDamageForcefieldList = new List<ForegroundObject>();
	public static readonly List<ForegroundObject> tempStatic_SplashDamageTargetList = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> workingUnits = new List<ForegroundObject> ();
	private static ForegroundObject[] workingPlayerHasThisFoldoutOnThisPlanet = null;
	private static MersenneTwister workingPerUnitRandom = null;
	public static List<ForegroundObject> temp_EligibleSpawnTargets = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> sameDestinationObjects = new List<ForegroundObject>(); 
	private static readonly List<ForegroundObject> sameDestinationSet = new List<ForegroundObject>(); 
	/// <summary>
	/// The last free spot found along each of the 360 directions (0 to 359) that TryProtections
	/// spreads a crowd sharing one destination along.
	/// </summary>
	private static readonly int[] sameDestinationLastX = new int[360];
	private static readonly int[] sameDestinationLastY = new int[360];
	private static List<ZenmevelPoint> tempStatic_WrathLanceBeamPoints = null;

	private static readonly List<ForegroundObject> objectsToRecheck = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> objectsToMakeMove = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> tempList_TryFindCloakingBoostTargets = new List<ForegroundObject>();

	private static readonly List<ForegroundObject> tempSortingTargetList = new List<ForegroundObject>();
	/// <summary>
	/// Sorts by WorkingDistanceComparator ascending, with ties broken by FGObjectNumber, so two
	/// objects at the same distance always come out in the same order. For example, distances 40,
	/// 40, 25 with numbers 7, 3, 9 sort as 9, 3, 7.
	/// </summary>
	private static readonly ZenmevelComparer<ForegroundObject> tempComparer = new ZenmevelComparer<ForegroundObject>( delegate ( ForegroundObject A, ForegroundObject B ) 
																	{
																		if ( A.WorkingDistanceComparator == B.WorkingDistanceComparator )
                                                                            return A.FGObjectNumber.CompareTo(B.FGObjectNumber);

                                                                        return A.WorkingDistanceComparator.CompareTo(B.WorkingDistanceComparator);
                                                                    } );
    /// <summary>
    /// Stays -1 until a constructor assigns a number. The comparer above reads it as the
    /// tiebreaker.
    /// </summary>
    public int FGObjectNumber = -1;
	private static readonly List<Planet> ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList = new List<Planet>();
	private static readonly List<Planet> TryToFindHumanCommandStationToChase_tempList = new List<Planet>();
	public static List<RangeData> firingRanges = new List<RangeData>();
	public static List<RangeData> firingRangesFilled = new List<RangeData>();
	private static int SkippedFiringRanges = 0;
	private static int FiringRangeCutoff = 5;

	public static List<RangeData> counterRanges = new List<RangeData>();
	public static List<RangeData> counterRangesFilled = new List<RangeData>();
	private static int SkippedCounterRanges = 0;
	private static int CounterRangeCutoff = 5;
	public IconGroup WorkingIconGroup = null;
	private static readonly List<ForegroundObject> tempStatic_eligibleSabotageTargets = new List<ForegroundObject>();
	public static readonly List<ForegroundObject> ObjectsShotSoFarInCycle = new List<ForegroundObject>();

	#endregion
	/// <summary>
	/// Parameterless construction sets the creation second to 1 and does no other setup; the
	/// numbered constructor below is the one that wires in game state.
	/// </summary>
	public ForegroundObject()
	{
		this.ExistedSinceGameSecond = 1;
	}
	public ForegroundObject ( int FGObjectNumber, int X, int Y, int PlayerNumber, ForegroundObjectType Type, ActionStatus AStatus, bool DoFullInit, ForegroundUnitType UnitData )
	{
		this.ActionStatus = AStatus;
		this.FGObjectNumber = FGObjectNumber;
		this.ExistedSinceGameSecond = Game.Instance.GameSecond;
		// Clamped so a creation second is never below 1, even when the object is made at game
		// second 0; the parameterless constructor uses the same floor.
		if ( this.ExistedSinceGameSecond < 1 ) this.ExistedSinceGameSecond = 1;
		// Keeps the game-wide highest object number in step with any number passed in, so a number
		// assigned later does not collide with one restored or supplied here. The global only ever
		// rises; a lower number leaves it unchanged.
		if ( this.FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber ) Game.Instance.GlobalLastFGObjectNumber = this.FGObjectNumber;
		// Explicit unit data wins; only when it is null is the data looked up from the owning
		// player and the object type.
		if ( UnitData != null )
			this.UnitData = UnitData;
		else
			this.SetUnitDataFromPlayer ( PlayerNumber, Type );
		// Position, owner and type only reach the object through this call, so with DoFullInit
		// false the location and other dependent state stay at their field defaults and must be
		// set afterwards.
		if ( DoFullInit ) this.InitializeDependentVariables ( X, Y, PlayerNumber, Type );
	}

	private FInt rotationRadiansSim = Mat.Zero;

	/// <summary>This is only used by the renderer.</summary>
	public float rotationDegreesNonSim = 0f;

	private ZenmevelPoint locationCenter;
	public ZenmevelPoint WorkingScreenCenter;
	public ActionStatus ActionStatus = ActionStatus.Normal;
	public ForegroundUnitType UnitData = null;

	public bool IsAIRefreshNeededNonSim = true;


    #region Foldout Bar-type persistent things: Mining base, Raw Materials, Command Station

	/// <summary>Not on disk.  True only if the barracks is uber mode generated (and so doesn't cost you anything to buy).</summary>
	public bool IsSelfBuilding = false;
	/// <summary>Not on disk. True only if the command station group heal or repair power is fully redundant to another command station process.</summary>
    public bool IsFunctionRedundant = false;

	#endregion

	/// <summary>Non-sim thread.  This cannot be mixed into sim data, because graphical menu settings can mean that all non-sims run at wildly different rates.</summary>
	public int LastAISyncCycleNonSim = 0;
	/// <summary>Non-sim thread.  This cannot be mixed into sim data, because graphical menu settings can mean that all non-sims run at wildly different rates.</summary>
	public int LastRebuildGameSecond = 0;

	public AIBehaviorType AIBehaviorType = AIBehaviorType.Normal;

	/// <summary>
	/// -1 means no count has been recorded yet, so the first real count (including 0) differs from
	/// it.
	/// </summary>
	private int lastContainedUnitsCount = -1;
	/// <summary>
	/// Starts at -1 as a marker that no delivery has happened yet, so any real strength compares as
	/// changed.
	/// </summary>
	public FInt LastContainedUnitsStrength = (FInt)(-1); //this is keyed to the unit strength of the units contained at last delivery

	public bool IsSettledAtLocation = false; //not saved to disk
	public bool HasCheckedDestination = false; //not saved to disk
	public bool IsAttackMoving = false; //not saved to disk
	public bool IsFreeRoaming = false;
	public bool IsAutoExploring = false;
	public ZenmevelPoint GatherPoint = ZenmevelPoint.Create ( 0, 0 ); //not on disk
	
	/// <summary>Commanders focus their units' attacks, carriers focus their units' deployments, tactical demon things hyperfuse together</summary>
	public ZenmevelPoint FocalPoint = ZenmevelPoint.Create ( 0, 0 ); //not on disk
	
	/// <summary>A variety of units can be told to stay close to their focal point, notably commanders and tactical demons</summary>
    public bool IsWaitingAtFocalPoint = false;

	public ZenmevelPoint BeamWeaponPoint = ZenmevelPoint.Create(0, 0);
	public List<ZenmevelPoint> ExtraBeamWeaponPoints = null;
	public FInt BeamWeaponSecondsRemaining = Mat.Zero;
	public int ExistedSinceGameSecond = 0;
    public int BeenFreeThreatSinceGameSecond = 0;
    

    #region Not on disk: Animation-related data

	/// <summary>
	/// LastAngeredGameSecond and LastDamagedGameSecond start at -60 seconds so that checks of the
	/// form "within the last N seconds" read false at game start for any N up to 60.
	/// </summary>
	public int LastAngeredGameSecond = -60;
	public int LastDamagedGameSecond = -60;
	public int LastAlertedGameSecond = -60;
	public int LastDamagedByMineGameSecond = 0;
	public int LastHomeHitSoundGameSecond = 0;
	public int LastShotFiredGameSecond = 0;

	#endregion

	public int ParalysisSeconds = 0;
	public int InvisibilityCloakFailCount = 0;
	/// <summary>
	/// -1 means the object has not been put into cold storage.
	/// </summary>
	public int PutIntoColdStorageCycle = -1;

	/// <summary>
	/// LastMetalProduced and LastEnergyProduced use -1 to mean nothing has been produced or
	/// recorded yet, as distinct from a real zero.
	/// </summary>
	public int LastMetalProduced = -1;
	public int LastEnergyProduced = -1;

	
	public int[] PlayerReclamationAmounts = null;
	public int[] PlayerReprocessingAmounts = null;
	public int[] PlayerOverloadingAmounts = null;

    #region Cloaking Stuff
	public bool IsCamouflaged = false;
	private int cloakingRechargeSeconds = 0;
	private int cloakingNoneSeconds = 0;
	public CloakingLevel CloakingLevel = CloakingLevel.None;
    #endregion

    public Planet ColdStoragePlanet = null;

	public Planet CurrentPlanet = null;
	public PlanetUnitRollup CurrentRollup = null;
	public PlanetUnitHumanRollup CurrentMyRollup = null;

	public bool HasBeenRemoved = false;
	
	private bool isSelectedNonSim = false;

	/// <summary>
	/// Starts at 1 rather than 0, so a freshly made object does not read as dead before its real
	/// health is set.
	/// </summary>
	private int health = 1;
    #region HealthAfterSniperShots

    
    /// <summary>
    /// These high placeholder values keep projected health from reading as depleted before the
    /// first incoming-shot calculation runs.
    /// </summary>
    public int HealthAfterSniperShots = 100000;
    public int HealthAfterNonSniperShots = 100000;
    public int EngineHealthAfterShots = 100000;
    public FInt EngineHealthPercentageAfterShots = Mat.One;
    #endregion
    
	public int CurrentForceFieldRadius = 0;

    #region Build Stuff

	public List<ForegroundObjectType> BarracksContainedUnits = null;
	public bool HasAssistableBuildQueue = false;
    #endregion

    #region Targetting and Earning Experience

	public List<UnitCommand> CurrentCommands = null;

	/// <summary>Not on disk.  Only used for AOE explosions.</summary>
	public ForegroundObject ObjectThatTriggeredAreaDamage = null;
	
	/// <summary>Used for things that slow down and get close to things, but don't actually target them.  Not on disk.</summary>
	public ForegroundObject TargetOfGalaxyWideChase = null;

	public int TargetedBy = 0;
	public int TargetedByParalyzers = 0;
	public List<OtherObject> TargetedByShots = null;

	public int NonSniperIncomingShotDamage = 0;
	public int SniperIncomingShotDamage = 0;
	
	public int IncomingEngineDamage = 0;

	public ForegroundObject ObjectToKill = null;
	public int LastTotalIncomingShotDamageSetGameSecond = 0;

	/// <summary>Not on disk.</summary>
	public int HasBeenFiringAtSameTargetSinceSecond = 0;

	public bool FailedToFindAttackTarget = false; //not on disk
	public bool ObjectToKillSetByPlayer = false;
	public bool ShouldChaseObjectToKill = false; //not on disk	
	public ForegroundObjectType PreferredTargetType = ForegroundObjectType.None;
	public ForegroundUnitType PreferredTargetUnitType = null;

	/// <summary>Not on disk.</summary>
	public List<ForegroundObject> BestObjectsToKillWorking = null;
	
	/// <summary>Not on disk, but recalculated on load.</summary>
	public List<ForegroundObject> BestObjectsToKillAll = null;
	
	/// <summary>Not on disk, but recalculated on load.  This is a subset of BestObjectsToKillAll.</summary>
	public List<ForegroundObject> BestObjectsToKillInRange = null;

	/// <summary>Not on disk.</summary>
	public bool IntentionallyOverkilling = false;
	
	/// <summary>Not on disk.</summary>
	public bool IntentionallyOverkillingEngines = false;
	
    #region Aggregate Targetting Data Crap
	//not on disk, and not a readonly because it needs to be dynamic as holders die and so on
	public ForegroundObject AggregateTargettingDataSource = null;
	public int AggregateTargettingDataSubscriberCount = 0;
	public int AggregateTargettingRollAmount_All = 0;
	public int AggregateTargettingRollAmount_InRange = 0;
    #endregion

	public FastForegroundObjectDump IsPotentialLeaderInThisAggregateTargettingList = null;

	public ForegroundObject CoordinatingShip = null;
	public List<ForegroundObject> CoordinatedShips = null;

	public AISubroutineType SubroutineType = AISubroutineType.None;
	public int SubroutineMaturityExperiencePoints = 0;
	public int LastGameSecond_SubroutineMaturityExperienceIncrement = 0;
	public List<AISubroutineMissionDescription> SubroutineMissions = null; //not on disk

	public List<ForegroundObject> TachyonBeamObjects = null;	
	public List<ForegroundObject> CloakingBoostObjects = null;
	public List<ForegroundObject> MultiRepairObjects = null;
	public List<ForegroundObject> MunitionsBoostObjects = null;
    public List<ForegroundObject> ArmorBoostObjects = null; //not on disk, regenerated

    public FInt InternalMunitionsBoostedAmount = Mat.Zero;
	public FInt EffectiveMunitionsBoostedAmount = Mat.Zero;
	public ForegroundObject LastMunitionsBoostedBy = null;
    
    public int InternalArmorBoostedCount = 0;
    public int EffectiveArmorBoostedCount = 0;
    
    
    
    /// <summary>
    /// Starts at -10 so a recent-boost check over a short window reads false for a new object.
    /// </summary>
    public int LastCloakingBoostedGameSecond = -10;
    #endregion


	public bool WasAIShipLastMarkedAsAttackOrThreatSim = false;

    #region Transportation and Tractor Beams

	public List<ForegroundObject> TransportObjects = null;

	public List<TransportUnloadQueueItem> TransportUnloadQueue = null;
	public bool Unloading = false;
	public int LastTransportUnloadGameSecond = 0;
	public ForegroundObject ObjectToTransport = null;
	private ForegroundObject transportingObject = null;

	public List<ForegroundObject> TractorBeamObjects;
	public ForegroundObject HeldByTractorBeam = null;
	#endregion

	public List<ForegroundObject> AssistingObjects = null;
	private ForegroundObject objectToAssist = null;
	public bool IsInAssistanceRange = false;
	public bool IsFailingToAssist = false;
    public bool ObjectToAssistSetByPlayer = false;
    public OtherObject OtherObjectToMoveTowards = null;
	
	public List<ForegroundObject> GuardingObjects = null;
	public ForegroundObject CurrentExoShield = null;
	public ForegroundObject GuardingObject = null;
    
    #region Buyqueue & Build Progress
	private ForegroundObjectType nextBuildType = ForegroundObjectType.None;
	public ForegroundUnitType NextBuildUnitData = null;
	private GameImage BuildImage = null;
	public int LastPerPlanetTimerStarted = 0;
    #endregion

	//Everything in here is about protecting forcefields
	public bool IsForceFieldOn = false;
    #region Force Field Stuff
	public bool PlayerHasNegativeEnergy = false;
	//not on disk, and not a readonly because it needs to be dynamic as protectors die and so on      
	public ForegroundObject ProtectingForceField = null;
	public ForegroundObject ProtectingHumanOnlyAttackReducingForceField = null;

	public ForegroundObject ProtectingCounterMissile = null;
	public ForegroundObject ProtectingCounterDarkMatter = null;
	public ForegroundObject ProtectingCounterSniper = null;
	
    public ForegroundObject ProtectingLaserReducer = null;
	
    public ForegroundObject ProtectingCounterAll = null;

	public ForegroundObject ProtectingDecoyMissile = null;
    public ForegroundObject ProtectingDecoyLaser = null;

	public List<ForegroundObject> ProtectingFiniteCounters = null;
    #endregion

    
    #region Buy Queue
    private bool isBuyQueueEnabled = true;
	public bool HasSupply = true;
    public bool IsBuyQueueLooping = false;
    public List<BuyQueueItem> BuyQueue;
    #endregion


	//some set orders
	public ForegroundObject.ControlGroupTracker ControlGroup = null;

	//for animation, special
	public bool IsMoving = false;
	public int LastMovedX = 0;
	public int LastMovedY = 0;
	public int AttackRechargeSeconds = 0;
	public int FullAttackRechargeSeconds = 0;
	public int AbilityRechargeSeconds = 0;

	public FInt PerSecondMetalGathered = Mat.Zero;
	public int InternalBuildPoints = 0;

	private FInt storedBuildMetal = Mat.Zero;

    #region Shrink-And-Die Stuff
	public int NextBuildFGObjectNumber = 0;
	public ScrappedType WasScrapped = ScrappedType.NotScrapped;
	//not on disk, only applies when scrapped
	public bool IsFadingOut = false;
	/// <summary>
	/// 255 is the fully opaque end of the fade range. IsFadingOut drives the value down when the
	/// object is scrapped.
	/// </summary>
	public int FadeInAmount = 255;
    #endregion

	public int WorkingHitPercent = 0;
    #region Sim thread working set
	public int WorkingRange = 0;
	public int WorkingQuadRange = 0;
	public int WorkingDistance = 0;
	public int WorkingDistanceComparator = 0;
	public int WorkingDamage = 0;
	public int WorkingDamage10X = 0;
	public FInt WorkingShotsToKill = Mat.Zero;
	public ForegroundObject WorkingTargetOfParentOrCoordinatorShip = null;
	public bool WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow = false;
	public int WorkingCollisionPointX = 0;
	public int WorkingCollisionPointY = 0;
	public FInt WorkingHealthPercent = Mat.Zero;

	//NON SIM THREAD INFO
	public bool DidRender = false;
    #endregion

	/// <summary>This is if the unit should not participate in the normal list building.</summary>
	public bool WorkingToBeSkipped = false;
    #region HOVER and Normal Movement
	public ZenmevelPoint WorkingDestination = ZenmevelPoint.Create(0, 0);
	public string DebugText = "";
	public OtherObject FadingOutToWormhole = null;
    #endregion

    #region HOVER CAPACITY and HP Loss
	public int ArmorDamage = 0;
	private int engineDamage = 0; //this is non-zero if the unit has taken damage to its engine

	public FInt EngineHealthRemaining = Mat.One;
	private int damagedMoveSpeed = 0;
	#endregion 

    #region CROSS-UNIT BOOSTING
	public int SlowestBoostableGroupMoveSpeed = 0;
	public int SlowestNonBoostableGroupMoveSpeed = 0;
	public int LastSpeedCapFromGravity = 0;
	
	public int FormationOffsetX = 0;
	public int FormationOffsetY = 0;

	#endregion

    #region SIMPLE pertinent to sim
	/// <summary>
	/// Starts at 1 rather than 0, so acceleration always makes progress even before effective
	/// values are computed.
	/// </summary>
	public int CurrentAcceleration = 1;
	public int EffectiveMoveSpeed = 0;
	public int EffectiveAcceleration = 0;
	public int EffectiveMoveSpeedBeforeGravityEffectsOrLimits = 0;
    #endregion

    /// <summary>Specifies the unit should be culled during the next sim cycle</summary>
	public bool ToBeRemoved = false;

	/// <summary>
	/// Represents this unit should be remade on another planet (as per siege worm ship behavior)
	/// </summary>
	public bool ToBeRegeneratedOnAnotherPlanet = false;

	public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);
	public bool IsDestinationAIBlocking = false;
	public bool IsDestinationSetByPlayer = false;
	
	public bool IsDestinationLockedInForAttackRun = false;

    #region Modules crap: ship attachments.  For carriers only. 
    public ForegroundObject[] Modules = null;
	public ForegroundObjectType[] LastModuleTypeToAttachmentPointMappings = null;
	public ForegroundObject ParentShip = null;
    #endregion
    /// <summary>
    /// How many full recalcs are being skipped.  This is merely informational.
    /// </summary>
	public int FullRecalculateSkipCount = 0;
	/// <summary>
	/// Compared against the current second to decide whether the per-second recalculation has
	/// already run this second.
	/// </summary>
	private int lastPerSecondRecalculations = 0;
	
    #region Ship Placement surrounding Carriers, transports, and anything else that spawns ships
	public int NextCircularShipPlacementOffsetIndex = 0;
    
	public int LastGameSecondReset_NextCircularShipPlacementOffsetIndex = 0;
    #endregion

    #region Retarget and find protector cycle management
	/// <summary>
	/// The -1 starting values for the search cycles mean "never searched", so the first cycle
	/// always triggers a search.
	/// </summary>
	public int LastOtherTargetSearchCycle = -1;
    public int LastCommandStationLogicSecond = 0;
    
	public int LastTractorTargetSearchCycle = -1;

	public int LastProtectionsTargetSearchCycle = -1;

	public bool NeedsToRetryProtectionsRegardlessOfPerformanceImpact = false;
    #endregion

	private int GameSecondWhenTargetListWasReceived = 0;

	public LoadedForegroundObjectData OnlyForDuringLoadingData = null;

	private bool WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList = false;

    #region Chase Object To Kill

	private int GameSecondOfLast_CheckIfIShouldStopChasing = 0;

	public bool IWasChasingSomethingLastTimeIChecked = false;

	private int LastChaseObjectToKillGameSecond = 0;
	private int LastChaseObjectToKillHitPercent = 0;
    #endregion

	public bool CursorIsOver = false;

	private int lastCursorIsOverTurn = 0;
    
	public bool useAggressiveFocusFiringAlgorithm = false;
	public int CarrierOnly_PartialDamageDone = 0;



	#region Misc Bool Flags saved only in Flags
	/// <summary>
	/// These flags hold boolean state that has no field of its own, so adding a flag means adding a
	/// ForegroundObjectFlags value rather than a bool field.
	/// </summary>
	private ForegroundObjectFlags Flags = ForegroundObjectFlags.None;
	#endregion
}
