/*
 * Holds the fixed definition of one foreground unit type, and its constructor turns the raw values
 * left by InitializeType into a consistent set of derived flags, ranges, scores and text. The
 * constructor works in a set order. It seeds the hull bonus array, calls InitializeType, sorts the
 * ShipType into starship, turret, spirecraft and fleet groups, and returns early when
 * IsInitialized is false. Initialized types then get their required values checked (Animator,
 * ShipLevel, ShipType, scores), localized names loaded, and ranges, collision priority, scoring,
 * immunities and AI flags derived; raw magnitudes are then divided by 100 and strength is computed
 * last. Many steps read flags set by earlier ones, and several thresholds compare values from
 * before the divide-by-100 step, so moving a block can change results. Tables on DatabaseContent,
 * ShipTypeData and Language are indexed by ShipType or Type and must be loaded before any instance
 * is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores everything about a given ship type.
/// Is created at the beginning of the program; then after many initial operations, is set readonly and cloned into ones that can actually be altered by map objects.
/// </summary>
public partial class ForegroundUnitTypeImmutable
{

    #region MEMBER VARIABLES
    //STOP STOP STOP
    //STOP STOP STOP
    //STOP STOP STOP
    //Did you just add a new member variable?  Did you update the clone routine?
    //STOP STOP STOP
    //STOP STOP STOP
    //STOP STOP STOP

    /// <summary>
    /// Defines, among other things, the identity of the unit type ... this is read directly in from XML, and set on the base
    /// script so that it can be copied into the mutable type while maintaining the correct Type for reference, etc.
    /// </summary>
    public ForegroundObjectType Type = ForegroundObjectType.None;

    /// <summary>
    /// When this is anything but None, the constructor sets IsOmittedFromReferenceComparison.
    /// </summary>
    public ForegroundObjectType EnclosureRelatedType = ForegroundObjectType.None;
    /// <summary>
    /// Filled from the ship language table under LoadedNameType + "_Full". It can then get a prefix
    /// from NameAddendumTextType and a build-limit suffix. It stays "" when the associated
    /// expansion is missing.
    /// </summary>
    public string TypeName = "";
    public ShipType ShipType = ShipType.None;
    /// <summary>
    /// Taken from ShipTypeData.Dictionary, indexed by the integer value of ShipType. It is set only
    /// for initialized types.
    /// </summary>
    public string ShipTypeName = "";
    /// <summary>
    /// If still None after InitializeType, this becomes Cloaked for cloaking units that are not
    /// immune to tachyon beams, and ShipType otherwise. Enemies of a cloaker therefore see a
    /// generic cloaked type instead of the real one.
    /// </summary>
    public ShipType IntelShipTypeEnemyTeam = ShipType.None;
    /// <summary>
    /// Falls back to ShipType when left at None. A unit's own team always gets a concrete type
    /// here.
    /// </summary>
    public ShipType IntelShipTypeMyTeam = ShipType.None;
    public int AttritionDamagePerSecond = 0;

    #region COMBAT
    public FInt FeedbackAmplificationMultiplier = Mat.Zero;
    /// <summary>
    /// Most classification tests in the constructor ask whether this is above zero: mobile
    /// military, summary icon, CanGuard, IsDangerousShip, range padding and event tiers. It is
    /// divided by 100 near the end of the constructor with a floor of 1, so every test before that
    /// step sees the raw value.
    /// </summary>
    public int BaseAttackPower = 100;
    /// <summary>
    /// The constructor pads this by 3000 for plain ranged attackers below sniper range. Range above
    /// 10,000,000 marks a sniper, 20,000 or more a very long range shot, and above 60,000 turns off
    /// auto-retreat. The padding step comes between these checks, so the order of the checks
    /// matters.
    /// </summary>
    public int AttackRange = 100;
    /// <summary>
    /// Derived as a quarter of the padded AttackRange through FInt division. For example, a range
    /// of 8000 gives 2000.
    /// </summary>
    public int AttackRangeQuarter = 100;
    /// <summary>
    /// Derived. Units that auto-target the closest enemy use TargetSeekRange here; all others use
    /// AttackRange + 2000. The result never drops below 1500.
    /// </summary>
    public int AttackRangeOuter = 0;
    /// <summary>
    /// Always AttackRangeOuter + 14000 (11000 + 3000) once the type is initialized.
    /// </summary>
    public int AttackRangeGuardOuter = 0;
    /// <summary>
    /// AttackRangeOuter plus LoneUnitRadius, so the unit's own body size counts toward reach.
    /// </summary>
    public int AttackRangeOuterAndRadius = 0;
    /// <summary>
    /// Five times AttackRangeOuterAndRadius, unless that value is above 1,000,000, in which case it
    /// is copied unchanged. Sniper-scale ranges are therefore not multiplied again.
    /// </summary>
    public int AttackRangeOuterAndRadius5X = 0;
    /// <summary>
    /// Set to 200 × BaseMoveSpeed for melee or explode-on-contact units, to half of AttackRange for
    /// other units with range, and to 0 otherwise. For example, speed 30 gives 6000, and range 8000
    /// gives 4000.
    /// </summary>
    public int AggregateTargettingInclusionRadius = 0;
    /// <summary>
    /// Only applies if the unit has warhead damage, and only applies against other ships.
    /// </summary>
    public int DamageMultiplierOnEnemyPlanets = 0;
    /// <summary>
    /// A value above zero, like MovementCausesReloadTimeToBeSetToMax, switches off both
    /// auto-retreat and auto-FRD eligibility. Moving would otherwise reset this unit's recharge.
    /// </summary>
    public int MovementCausesAbilityRechargeCounterToBeSetTo = 0;
    public bool ShouldSetOnCreation_MovementCausesAbilityRechargeCounterToBeSetTo = false;
    public bool MovementCausesReloadTimeToBeSetToMax = false;
    /// <summary>
    /// Derived: true only when AttackRange exceeds 10,000,000, that is, for the same sniper-range
    /// units that get ShotIsSniper.
    /// </summary>
    public bool AggregateTargettingIncludesAllOnPlanet = false;
    /// <summary>
    /// Turned on for melee and ExplosionsEqualsDeath units, alongside their speed-based inclusion
    /// radius.
    /// </summary>
    public bool AggregateTargettingRollsCopiedLists = false;
    public bool CanSetGatherPoint = false;
    public bool CanNotSetGatherPointDespiteBuyMenu = false;
    public bool BaseCanBeRegenerated = true;
    public bool MakesExplosionSoundOnDeath = true;
    public bool EffectsLostBuiltAndScore = true;
    public bool PlayersSkipAttackingIfLowPower = true;
    public bool PlayersSkipAttackingIfHasNotBeenAngered = false;
    /// <summary>
    /// Pairs with the above, which is imprecise because a lot of guards are instantly angry.
    /// </summary>
    public bool PlayersSkipAttackingIfHasNotBeenAngeredAndIsGuarding = false;

    public bool ChecksForAutomaticFreeUpgrading = false;

    /// <summary>
    /// By default, in combat styles 2-6, we increase speed by an amount related to the combat style for ship classes the player can build.
    /// If this is true, it will prevent that.
    /// </summary>
    public bool SpeedDoesNotScaleUpWithCombatStyle = false;
    /// <summary>
    /// Use SpeedDoesNotScaleUpWithCombatStyle instead, which works early enough in the initialization process to really be executed properly, rather than a safety net
    /// </summary>
    public bool SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType = false;
    public bool StartWithRandomRotation = false;
    #endregion

    #region MOVEMENT AND FRD
    /// <summary>
    /// For units with AutoTargetsClosest this value, not AttackRange, becomes AttackRangeOuter. It
    /// is still raised to the 1500 floor.
    /// </summary>
    public int TargetSeekRange = 0;
    public int RetreatRange = 0;

    /// <summary>
    /// Turned on for Golem and AIHunterKiller ship types, for spirecraft, and for the Avenger,
    /// AIMothership and AIGalacticControlShip types. When true, it makes the unit hittable by ships
    /// that cannot hit fleet ships.
    /// </summary>
    public bool IsMassiveShip = false;

    /// <summary>
    /// Starts true but is recomputed in the constructor. It survives only for very long range units
    /// (20,000 or more) or padded plain ranged attackers. Movement-reset units, units with range
    /// above 60,000 and tractor beam users lose it. A false value from InitializeType is never
    /// turned back on.
    /// </summary>
    public bool EligibleForAutoRetreatBehavior = true;
    /// <summary>
    /// Cleared only for units whose movement resets their ability recharge or reload time.
    /// </summary>
    public bool EligibleForAutoFRDBehavior = true;

    public bool DoesNotPreferMobileTargetsInFRD = false;

    public List<ShipType> AbsolutelyPrefersTheseTargetShipTypesIfAvailable = null;
    #endregion

    #region DAMAGE AND HEALTH
    public int BaseAttackRechargeSeconds = 2;
    public int AbilityRechargeSeconds = 2;
    public int PlanetOnlyNuclearExplosionAfterSeconds = 0;
    public bool AttackIncreasesAsTargetHealthPercentGoesDown = false;
    #endregion

    #region ART
    public bool LoadColorMask = true;
    /// <summary>
    /// Looked up from Circle.Sizes by LoneUnitRadius unless the game runs without UI. A missing
    /// size logs a message and leaves this null.
    /// </summary>
    public Circle LoneUnitRadiusCircle = null;
    public int ClosesAttackDistanceTo = 0;
    public int BaseArmorRating = 0;
    /// <summary>
    /// If InitializeType leaves this at None, the constructor picks a hull from ShipType and forces
    /// Turret for all turrets. Ship types with no mapping stay None and only log a message.
    /// </summary>
    public HullType HullType = HullType.None;
    #endregion

    #region PLAYER INTERACTION FLAGS
    public bool IsHumanWarpGate = false;
    #endregion

    #region BASIC STATS AND VALUES
    public int ParalyzesCreatedShipsFromQueueForSeconds = 0;
    /// <summary>
    /// Raw value from definition data. Official mobile military types (except scouts and
    /// cap-balanced types) are multiplied by 7, and the result is divided by 100 at the end. For
    /// example, 5000 becomes 35000 and then 350. Threshold checks at 1,000,000, 200,000,000 and
    /// 1,000,000,000 all see the pre-division value.
    /// </summary>
    public int BaseMaxHealth = 0;
    /// <summary>
    /// When true, it suppresses the ×7 health multiplier that official mobile military otherwise
    /// get.
    /// </summary>
    public bool UsingCapHealthBalanceComputation = false;
    /// <summary>
    /// Divided by 100 with a floor of 1 in the final rescale, like the other health values.
    /// </summary>
    public int MinRegenerationHealth = 0;
    public int BaseStartingHealth = 0;
    public int MineDamage = 0;
    /// <summary>
    /// How many points does this add for build menu composition purposes?
    /// </summary>
    public int BuildScore = 0;
    /// <summary>
    /// How many points does this add for the player you kill it from?
    /// </summary>
    public int KillScore = 0;
    public int KillNegativeAIProgression = 0;
    public int PositiveAIProgressionOnDeath = 0;
    public int PositiveAIProgressionOnDeathAIOnly = 0;
    public int AIPFloorIncreaseOnDeathIfNonLazyAI = 0;
    public int TriggersExoOfThisBudgetOnDeathIfNonLazyAI = 0;
    public int TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI = 0;
    public int OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn = 0;
    public int OnDeathAIPIncreaseIfSharkPlotIsOn = 0;
    public int OnDeathSharkPointIncreaseIfSharkPlotIsOn = 0;
    public int BasePositiveAIProgressionOnMetamorphosis = 0;
    public int AIReinforceBonus = 0;
    public bool OnlyAppliesAIReinforceBonusOnceForThisType = false;

    #endregion

    #region BIG COMBAT SUBSYSTEMS
    /// <summary>
    /// Mercenary types get a tenth of their salvage efficiency and a tenth of both scores, with a
    /// floor of 1. They are exempt from the advanced factory requirements that mark 4 fleet ships
    /// otherwise get.
    /// </summary>
    public bool IsMercenaryShip = false;
    /// <summary>
    /// Any capacity above zero makes the unit unswallowable, stops the AI from scrapping it and
    /// marks it for the exotic next-cycle path.
    /// </summary>
    public int TransportCapacity = 0;
    public int TransportUnloadsPerGameSecond = 0;
    public bool TransportUnloadsShipsAtHalfReloadTimeInsteadOfFull = false;
    public bool CannotScrapOnEnemyPlanet = false;
    /// <summary>
    /// How far out from its center does an engineer range item effect its abilities?
    /// </summary>
    public int EngineeringRange = 0;
    public int SecondaryEngineeringRange = 0;
    /// <summary>
    /// The sentinel value -1 means "not set". Any initialized type still below zero makes the
    /// constructor throw. Levels 4 and 5 and level 1 trigger special rules: factory requirements,
    /// reclamation and nuclear immunity, and halved energy use.
    /// </summary>
    public int ShipLevel = -1;
    public bool DoNotScaleShipCapByShipLevel = true;
    /// <summary>
    /// Differs from ShipLevel in some cases for purposes of comparison.
    /// </summary>
    public int RelativeShipLevel = -1;
    public int ModuleTechLevel = -1;
    public bool RequiresConstructionModuleFactory = false;

    #endregion

    #region ICONS AND TEXT

    public GameImage NicheImage = null;
    public int NicheImageYOffsetOnFullsize = 0;

    public InvisibleSummaryGroup InvisiblePlanetarySummaryGroup = InvisibleSummaryGroup.None;
    /// <summary>
    /// Loaded from the language table under LoadedNameType + "_But" only when LoadButtonText is set
    /// and the expansion is not missing.
    /// </summary>
    public string ButtonText = "";

    /// <summary>
    /// Set true for mobile military ship types, starships and the Experimental type, except heroes,
    /// the fallen spire refugee ship, guardians and sentinels. CanBeSwallowed depends on it, so it
    /// must be computed first.
    /// </summary>
    public bool CanBeTransported = false;
    /// <summary>
    /// Starts true but ends true only for transportable, mobile units that are not transporters,
    /// swallowers, attachment hosts, guardians or sentinels.
    /// </summary>
    public bool CanBeSwallowed = true;
    public bool NicheImageIsUnique = true;
    public bool ShowIconOnIntelSummary = false;
    public bool InterferesWithSupply = false;
    /// <summary>
    /// Forced true for Experimental, Marauder, ResistanceFighter and Golem ship types.
    /// </summary>
    public bool OmitMarkNumerals = false;
    public bool UseMaturityToPickMarkNicheIcon = false;

    #endregion

    #region AI LOGIC FLAGS
    public bool AIAlwaysChoosesStronglyDefendedTarget = false;
    public bool AITreatsCommandStationAsHighestPriority = false;
    /// <summary>
    /// Forced true for home-station hunters and subroutine-driven units, on top of any value from
    /// InitializeType.
    /// </summary>
    public bool AIUniqueBehavior = false;
    public bool AIProvidesExternalInvincibilityForAICommandStations = false;
    public bool AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist = false;
    public bool AIDoNotAttackIfItCanHitYou = false;
    public bool BlocksShipsFromEnteringTransport = false;
    public int AIStrongestAgainstPriority = 0;
    public bool RequiresSupply = false;
    public bool RequiresSupplyToOperate = false;
    public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply = Mat.Zero;
    #endregion

    #region SALVAGE
    public bool CanScrap = true;
    public bool ShouldCauseDoubleConfirmationOfScrapping = false;
    public bool ScrapsInefficiently = false;
    /// <summary>
    /// Divided by 10 for mercenaries right after InitializeType. This step runs before the
    /// IsInitialized early return.
    /// </summary>
    public FInt SalvageEfficiency = Mat.One;
    /// <summary>
    /// Cleared for remains, for units that grant nearby kill experience, and for heroes of either
    /// kind.
    /// </summary>
    public bool CanGive = true;
    #endregion

    #region ALERT AND OPERATE STATES
    public bool IsUnaffectedByNegativeEnergy = false;
    /// <summary>
    /// First set for turrets and starships, then rewritten for structural types, and finally
    /// cleared for any non-starship with buy categories. The last assignment wins, so a turret with
    /// buy categories ends up not pausable.
    /// </summary>
    public bool CanPauseProduction = false;
    public bool CannotBePausedEvenWhileSelfBuilding = false;

    /// <summary>
    /// Cleared for types that can use the Neinzul regenerator.
    /// </summary>
    public bool AIWaitsForOtherShips = true;
    public bool AIUsesGroupMove = true;
    #endregion

    #region AI EXPLOITATION
    public int IrreplaceableRelativeValue = 0;
    public bool IsIrreplaceableOnlyIfAIHasLocalSuperiority = false;
    /// <summary>
    /// Always cleared for units that can shoot through forcefields, since they gain nothing from
    /// attacking the field itself.
    /// </summary>
    public bool AIAttacksForceFields = false;
    public bool AIHuntsHumanHomeCommandStations = false;
    public bool SendsChatMessageOnCreation = false;
    public int AIHuntsHumanHomeCommandStationsIfTransportingMoreThan = -1;
    /// <summary>
    /// Forced true for preservation wardens, roaming enclaves, ship modules, Neinzul habitats, any
    /// transporter, barracks and carriers.
    /// </summary>
    public bool AIWillNeverScrap = false;
    public bool OverridesAbsoluteAIPerPlanetShipCap = false;
    public bool AutomaticallyDiesIfProtectingNothingAndNotOnAIPlanet = false;
    public int AICoordinatorPoints = 0;
    public AICoordinatorType AICoordinatorType = AICoordinatorType.None;
    public bool UsesAISubroutineLogic = false;
    public AISubroutineType DefaultSubroutine = AISubroutineType.None;

    /// <summary>
    /// Stays true only when the Type appears in the SubTypes list of at least one category in
    /// buyCategoriesEligibleForConstructionTemplates.
    /// </summary>
    public bool IsEligibleForConstructionTemplates = true;
    #endregion

    #region MISC ART
    /// <summary>
    /// Must be non-null for every initialized type; the constructor throws naming the Type
    /// otherwise.
    /// </summary>
    public ForegroundObjectAnimator Animator = null;
    public Circle FarZoomCircle = null;
    #endregion

    #region HUMAN INTELLIGENT DESIGNATOR FLAGS
    public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;
    public bool IsChampionOrNebulaUnitThatShouldCheckTryAssistEvenWithOrders = true;
    #endregion

    #region WEAPON FLAGS
    public bool IsStackedOnPriorBuyEntry = false;

    public bool PrioritizesEngineDamage = false;
    public bool PrioritizesSpreadingAcrossTargets = false;
    public bool AlwaysUsesFocusFire = false;
    #endregion

    #region MISC BEHAVIOR AND GAME CODE HELP FLAGS
    /// <summary>
    /// Set by the ShipType switch for the listed turret kinds only. The constructor never sets it
    /// back to false.
    /// </summary>
    public bool IsTurret = false;
    /// <summary>
    /// Set by the ShipType switch for the listed starship kinds. Many later steps read it:
    /// CanGuard, scoring ×6, munitions boost cap, collision priority, paralysis and EMP immunity,
    /// and patrol behaviour.
    /// </summary>
    public bool IsStarship = false;
    /// <summary>
    /// True for the Fighter, Bomber and Cruiser ship types, or for any ship type marked in
    /// DatabaseContent.BonusShipTypeDictionary.
    /// </summary>
    public bool IsTriangleOrBonusFleetShip = false;
    /// <summary>
    /// Read directly from DatabaseContent.BonusShipTypeDictionary by ShipType index.
    /// </summary>
    public bool IsNonTriangleBonusFleetShip = false;
    public bool IsUnableToHitFleetShips = false;
    public bool IsUnableToHitNonStarships = false;
    public bool DoesSplashDamageToAllEnemyUnitsUnderHitForcefieldNet = false;
    public bool ImmuneToPlasmaSiegeSplashDamage = false;
    /// <summary>
    /// Set for spirecraft combat types, heavy defenses and golems other than DysonSphereGolem and
    /// MiniFortress, and for all heroes. Non-hero major weapons become immune to camouflage, EMPs,
    /// boosting and paralysis.
    /// </summary>
    public bool IsMajorWeapon = false;
    public bool IsSpirecraft = false;
    public bool IsSpireFleetShip = false;
    public bool IsEligibleForHomogenousWave = true;
    /// <summary>
    /// Forced true for golems and for starships that are not roaming enclaves, preservation wardens
    /// or subroutine-driven.
    /// </summary>
    public bool PatrolsAtRandomWhenNoTargets = false;
    public bool DoesNotMoveToPursueUnlessOrderGivenByPlayer = false;
    #endregion

    #region ECONOMICS
    public int BaseEnergyProduction = 0;
    /// <summary>
    /// Halved by a right shift for mark 1 triangle and bonus fleet ships (100 becomes 50). It is
    /// zeroed for ship modules that can belong to a minor faction.
    /// </summary>
    public int BaseEnergyUse = 100;
    public int ShadowCapacitorCost = 0;
    public bool UsesLessEnergyInLowPowerMode = false;
    public bool IsActuallyFreeToBuild = false;

    public int BaseMetalProduction = 0;
    public int BaseMetalCost = 0;
    public int BaseOtherMetalProduction = 0;
    public int BaseOtherMetalCost = 0;
    public int BaseKnowledgeProduction = 0;
    public bool UsesSpireArchiveKnowledgeProductionRules = false;

    public bool IsActuallyInstantBuild = false;
    /// <summary>
    /// A value above 4 is halved with integer division, so 10 becomes 5 and 9 becomes 4; values of
    /// 4 or less stay as they are. A missing or unneeded value, compared with
    /// BuiltViaDirectPlacement, only logs a message.
    /// </summary>
    public int SelfBuildTime = -1;
    #endregion

    #region MUNITIONS AND SHIELD BOOSTING
    public bool RegenHappensPerFrameInsteadOfPerSecond = false;

    public int BaseRegenPerSecond = 0;
    public int BaseRegenPerSecond10X = 0;
    public int BaseGetsEatenPerSecond = 0;
    /// <summary>
    /// Derived from MunitionsBoostRange: (range / 100)² × PI, truncated. A boost amount of 100000
    /// or more instead sets this to 1.
    /// </summary>
    public int BaseMunitionsBoostCircularArea = 0;
    /// <summary>
    /// Derived as (ShieldBoostRange / 100)² × PI, truncated. For example, a range of 1000 gives 10²
    /// × PI, about 314.
    /// </summary>
    public int BaseShieldBoostCircularArea = 0;
    #endregion

    #region PRODUCTION QUEUE
    public int BaseAutoCreateAtBuildPointCount = 0;
    public bool GainsBuildPointsWhenTakesDamage = false;

    public bool DoesAutoCreationEvenInAbsenceOfEnemyUnits = false;
    public bool OnlyIncrementsBuildPointsWhenOnAlertedPlanet = false;
    public bool PassesTargetListToAutoCreatedUnits = false;
    public int AutoScrapsAfterThisManySeconds = 0;
    public ForegroundObjectType OnScrap_ContributesHealthTo = ForegroundObjectType.None;
    public int OnDeath_DoesThisManyAutoCreationCyclesImmediately = 0;
    public int BaseAbstractedAutoFactoryBuildPointsPerShip = 0;
    public int BaseAbstractedAutoFactoryMaxShipsQuasiStored = 0;
    public int BaseAbstractedAutoFactoryMinimumShipsForSpawn = 0;

    public bool IsFastDroneLauncher = false;
    #endregion

    #region BEHAVIOR FLAGS AND EFFECTS
    public int InternalRegenSecondsToTake = 0;
    public bool RegenOnlyHappensOnHigherMarkAIWorlds = false;
    public bool RegenOnlyHappensOnHumanWorlds = false;
    public bool RequiresFriendlyPlanetWithSupplyToRegen = false;
    public bool SelfAttritionOnlyHappensWhenNotInLowPower = true;
    public bool SelfAttritionAcceleratesWhenTractorsOrBeamsAreActive = false;
    public int NumberSecondaryShots = 0;
    public int GainsOneSecondaryShotPerThisManyCarrierListEntries = 0;
    public int GainsOneSecondaryShotPerThisManyTransportedUnits = 0;
    public FInt EmissionDelayBetweenSecondaryShots = Mat.Zero;
    /// <summary>
    /// Used for Tractor Platform
    /// </summary>
    public int NumberTractorBeams = 0;
    public int GravitationalBeamRange = 0;
    public int GravitationalBeamMaxSpeed = 0;
    public bool ReducesEnemySpeedByEighteenPointSevenFivePercent = false;
    public bool ReducesEnemySpeedByThirtySevenPointFivePercent = false;
    public bool ReducesEnemySpeedByFiftyPercent = false;
    public bool IncreasesAllySpeedByOneHundredPercent = false;
    public bool IncreasesAllySpeedByTwoHundredPercent = false;
    public bool PreventsEnemyTeleportation = false;
    public bool PreventsAllTeleportation = false;

    public int InvisibilityCloakTimer = 0;

    /// <summary>
    /// In units
    /// </summary>
    public int TractorBeamRange = 0;
    public bool TractorBeamsDoParalysisDamage = false;
    public int TachyonBeamRange = 0;
    /// <summary>
    /// In units
    /// </summary>
    public int MunitionsBoostRange = 0;
    public int SimultaneousMunitionsBoostCap = 0;
    /// <summary>
    /// Values of 100000 or more collapse BaseMunitionsBoostCircularArea to 1 instead of using the
    /// area formula.
    /// </summary>
    public FInt MunitionsBoostAmount = Mat.Zero;
    /// <summary>
    /// Turrets are capped at FInt.FromParts(1, 0) and starships at
    /// StandardStarshipMaximumPersonalMunitionsBoost. Lower values from InitializeType are kept.
    /// </summary>
    public FInt MaximumPersonalMunitionsBoost = (FInt)4;
    public int ShieldBoostRange = 0;
    public int CloakingBoostRange = 0;
    public bool HasSuperCloakingBooster = false; //Non-readonly for live adjustment
    public bool ReflectsIncomingAttacks = false;
    public bool ImmuneToRadarDampening = false;
    public bool ImmuneToGravity = false;
    public bool ImmuneToSpeedBoosting = false;
    public bool ImmuneToAttrition = false;
    public bool AIIsActiveGuard = false;
    public int SpeedBoostCount = 0;

    public int NumberShipsInExport = 10;
    /// <summary>
    /// A positive value stops the +3000 range padding and removes the matching route to
    /// auto-retreat. Unless the unit auto-targets closest, it also marks the unit for target-list
    /// update checks.
    /// </summary>
    public int ExplosionRange = 0;
    public int ExplosionAfterDeathRange = 0;
    public int TachyonSecondsOnDeath = 0;
    public int AttackParalysisSeconds = 0;
    public bool ShotsResetAttackRecharge = false;
    public int AreaOfEffectPlanetChargeTime = 0;
    public AreaOfEffectStaggerType AreaOfEffectPlanetChargeStaggerType = AreaOfEffectStaggerType.None;
    public ForegroundObjectType SelfAttritionIfNotNearThisType = ForegroundObjectType.None;
    public ForegroundObjectType CanSpawnShipsAtIntragalacticWarpGate = ForegroundObjectType.None;
    public int SelfAttritionHealthAmount = 0;
    public bool IsSelfAttritionPreventer = false;
    #endregion

    #region MOD AND EXPANSIONS
    /// <summary>
    /// Used for buy menu management, and associated income pie graphing
    /// </summary>
    public Expansion AssociatedExpansion = Expansion.None;
    #endregion

    #region PRAGMA -- STILL SORTING THESE FIELDS OUT
    /// <summary>
    /// Ten entries by default. Zenith and Spire types, according to DatabaseContent tables, get it
    /// replaced with a one-entry array of the green or blue large explosion.
    /// </summary>
    public ForegroundObjectType[] SelfExplosionTypes = new ForegroundObjectType[]
        {
            ForegroundObjectType.ExplosionLarge,
            ForegroundObjectType.ExplosionLarge,
            ForegroundObjectType.ExplosionLarge,
            ForegroundObjectType.ExplosionLargeGrenade,
            ForegroundObjectType.ExplosionLarge2,
            ForegroundObjectType.ExplosionLarge2,
            ForegroundObjectType.ExplosionLarge2,
            ForegroundObjectType.ExplosionLarge,
            ForegroundObjectType.ExplosionLarge,
            ForegroundObjectType.ExplosionLarge
        };

    public ForegroundObjectType ExplosionType = ForegroundObjectType.None;
    public ForegroundObjectType ExplosionAfterDeathType = ForegroundObjectType.None;
    /// <summary>
    /// If nothing is specified, this is set to the Type.
    /// </summary>
    public ForegroundObjectType SimulationType = ForegroundObjectType.None;
    /// <summary>
    /// If this is None, it is set to the Type
    /// </summary>
    public ForegroundObjectType LoadedNameType = ForegroundObjectType.None;
    /// <summary>
    /// By default, this is the same as Type
    /// </summary>
    public ForegroundObjectType LoadedDescriptionType = ForegroundObjectType.None;
    /// <summary>
    /// By default, this is the same as Type.
    /// </summary>
    public ForegroundObjectType LoadedCloseZoomImageType = ForegroundObjectType.None;
    /// <summary>
    /// Prepended to its long name, appended to its short name, and appended to its description
    /// </summary>
    public ForegroundObjectType NameAddendumTextType = ForegroundObjectType.None;

    public ForegroundObjectType BuildLimitedToType = ForegroundObjectType.None;
    public ForegroundObjectType MustBeBuiltOnAndConsumes = ForegroundObjectType.None;
    public string DescriptionSuffix = "";

    /// <summary>
    /// Counts above 1 append a localized "(limit N)" note to the full name and description, and "
    /// xN" to the short name. For example, 3 adds " x3".
    /// </summary>
    public int BuildLimitedToCount = 0;

    public MinorFactionStance MinorFactionStance = MinorFactionStance.NeverAMinorFaction;
    public SplinterFactionType SplinterFactionType = SplinterFactionType.Default;
    public bool CannotBeNonMinorFaction = false;
    public bool AutoBuildsLimitedToTypeWhenComplete = false;
    public bool MustNeverBeAbleToFreeAIShips = false;
    public bool IsUnhittableByShipsThatShouldNotFreeAIShips = false;
    public bool IsUnhittableByShipsThatCannotHitFleetShips = true;
    public bool IsUnableToHitTractorImmuneShips = false;

    public FInt BuildRateForNormalQueueProduction = Mat.One;
    public FInt RepairBoostRate = Mat.Zero;
    public FInt BuildAssistBoostRate = Mat.Zero;

    public bool AIAutomaticallyAssistsConstruction = true;
    public bool ShouldNotBeAutoAssistedDuringSelfBuilding = false;
    public bool BuildQueueShouldObeyGarrisonConstraints = false;

    public bool HasWarpDetection = false;
    public bool HasAdvancedWarpDetection = false;
    /// <summary>
    /// Forced true for ship modules that do not create a force field. An invincible unit is omitted
    /// from the attack strength export, cannot be cloak-insta-killed and gets InstaKillShipLevel
    /// 1000.
    /// </summary>
    public bool IsInvincible = false;
    public bool DoesNotCareWhetherAPotentialTargetIsLowPower = false;
    public bool ShowMinimumHoverInfo = false;
    public bool BuiltViaDirectPlacement = false;
    public bool CanAutoPlaceAtPlanet = false;

    /// <summary>
    /// Switched to DirectOnly for targetable types whose raw BaseMaxHealth is 1,000,000,000 or
    /// more. This check runs before the divide-by-100 rescale.
    /// </summary>
    public PlayerAutoTargetLevel PlayerAutoTargetLevel = PlayerAutoTargetLevel.Normal;
    public bool CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = true;
    public bool ImmuneToMunitionsBoosting = false;
    public bool ImmuneToShieldBoosting = false;
    public bool IsGeneralLowPriorityTarget = false;
    public bool VeryLowPriorityTarget = false;
    public bool VeryLowPriorityTargetToChivalricAI = false;
    public bool AILowPriorityTarget = false;
    public bool IsAllProcessingSkipped = false;
    public bool IsSkippedFromEnemyUnitChecking = false;
    public bool UsesBasicSavegameFormat = false;
    public bool IsReclamator = false;
    public bool IsReprocessor = false;
    public bool IsOverloader = false;
    public bool IsZombieReclamator = false;
    public bool IsUnableToHitNonReclaimableShips = false;
    public bool IsUnableToHitNonMobileMilitary = false;
    public bool IsUnableToHitCoreShips = false;
    public bool IsUnableToHitHeroShips = false;
    public bool IsVampire = false;
    public bool IsRegenerator = false;
    public bool AlwaysDiesWhenProvidingRegeneration = false;
    public bool HasInterplanetaryEffect = false;
    public bool SkipFarZoomColorization = false;
    public bool RepairsAllNearby = false;
    public bool RepairsAndAssistsForFree = false;
    public int SimultaneousRepairCap = 0;
    public bool HasMineAvoidance = false;
    public bool MovesLikeACow = false;
    public bool UsesTeleportation = false;
    public bool UsesAdvancedTeleportation = false;
    public bool AIAlwaysStrikeStrongestAgainst = false;
    public bool AIUsesBullheadedTargeting = false;
    public int BullheadedTargetingValue = 0;
    public bool AIIgnoresInMiddleOfLargeBattle = false;
    public bool AIIgnoresExceptAsTargetOfOpportunity = false;
    public HackerType HackerType = HackerType.None;
    public bool CanBeDestroyedBySabotage = false;
    public bool HasCloaking = false;
    public bool LosesCloakingWhenFriendlyCommandStationDies = false;
    public bool IsAbsolutelyPositivelyAlwaysCloaked = false;
    public int CloakingBoosterCount = 0;
    /// <summary>
    /// Turned on by many independent rules, and no rule turns it off. Only extended mobile military
    /// that are not starships, turrets, structural kinds, undetectable cloakers, near-invulnerable
    /// units, mines, remains or ship modules end up false.
    /// </summary>
    public bool IsOmittedFromAttackStrengthExport = false;
    /// <summary>
    /// Set for foldouts, enclosure-related types and remains.
    /// </summary>
    public bool IsOmittedFromReferenceComparison = false;
    public bool IsOmittedFromPlanetarySummaryGuide = false;
    public bool IsInvisibleToTechPrototypeSelection = false;
    public bool IsSkippedInStrongWeakXML = false;
    /// <summary>
    /// Forced true for spirecraft, tractor beam users, ship modules and force field creators.
    /// </summary>
    public bool IsImmuneToTractorBeams = false;
    public bool IsImmuneToTachyonBeams = false;
    /// <summary>
    /// Forced true for Neinzul regenerator users, ship level 5 and above, types that drop something
    /// on death, and ship modules.
    /// </summary>
    public bool IsImmuneToReclamation = false;
    public bool CanUseNeinzulRegenerator = false;
    /// <summary>
    /// Granted to non-hero major weapons and force field creators, to the fixed list of structural
    /// ship types, and to starships and tractor beam units.
    /// </summary>
    public bool IsImmuneToParalysisAttacks = false;
    public bool CanMoveThroughForcefields = false;
    public bool CanShootThroughForcefields = false;
    public bool IsImmuneToMissiles = false;
    public bool IsImmuneToDarkMatter = false;
    public bool IsImmuneToAntimatterBombs = false;
    public bool IsImmuneToSnipers = false;
    public bool IsImmuneToBlades = false;
    public bool IsImmuneToFusionCutter = false;
    public bool IsImmuneToMassDriver = false;
    public bool IsImmuneToArtillery = false;
    public bool IsImmuneToAreaOfEffectDamage = false;
    public bool IsImmuneToWarheadDamage = false;
    public bool IsImmuneToImmunityToAreaOfEffectDamage = false;
    public bool IsImmuneToLineAttackDamage = false;
    /// <summary>
    /// Given to starships, golems and types that GetIsImmune reports as immune against themselves.
    /// </summary>
    public bool IsImmuneToShotReflection = false;
    public bool IsImmuneToNuclearExplosions = false;
    public bool IsImmuneToBlackHoleMachines = false;
    public bool IsImmuneToTranslocation = false;
    /// <summary>
    /// Set by the shot-type switch for grenade, flak and siege plasma shots only.
    /// </summary>
    public bool CanShootAOEImmuneTargetsDirectly = false;
    public bool IsSelfDamaging = false;
    public bool SelfDamageShouldDestroyUnit = false;
    public bool SelfDamageShouldDoExactly50PercentPlusOneOfMaxHealthToUnit = false;
    /// <summary>
    /// Set for command stations, command posts, core command stations and wormhole guard posts.
    /// </summary>
    public bool IsGuardedUnit = false;
    public bool CanBeIssuedPlayerCommands = true;
    public bool CanBeProtected = true;
    public bool AbsorbsEMPs = false;
    /// <summary>
    /// Granted to non-hero major weapons, level 5 units, starships and golems. Any type with
    /// AbsorbsEMPs loses it afterwards.
    /// </summary>
    public bool ImmuneToEMPs = false;
    public int EMPSecondsOnDeath = 0;
    public int EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly = 0;
    public bool NukePlanetOnWormholeEmergeEnemyOnly = false;
    public bool SpawnsShipsOnDeath = false;
    public bool SpawnsResourcesOnDeath = false;
    /// <summary>
    /// Marks explode-on-contact units. They use the speed-based aggregate targeting radius and take
    /// the exotic move and target-list paths.
    /// </summary>
    public bool ExplosionsEqualsDeath = false;
    /// <summary>
    /// Declared as long and rescaled by /100 with a floor of 1 like the int magnitudes.
    /// </summary>
    public long ExplosionAfterDeathPower = 0;
    public int ExplosionAfterDeathPerUnitMaximum = 0;
    public bool ExplosionAfterDeathDestroysSalvage = false;
    public bool ExplosionAfterDeathPrefersToughestTargets = false;
    public bool ExplosionsEqualsDeathHurtsFriendly = false;
    public bool SelfDestructsAtGravLimit = false;
    public bool CannotBeRebuiltWithoutCommandStation = false;
    public bool IsDestroyedWhenNoGuardPosts = false;
    public bool IsDestroyedWithCommandStation = false;
    public bool DescriptionIncludesAIBonusTypesFromThisPlanet = false;
    public bool ProtectsCoreAIGuardPosts = false;
    public bool AllAreDestroyedWhenAnyAreDestroyed = false;
    public bool LastIsDestroyedWhenOnlyOneRemains = false;
    public bool IsInvulnerableExceptInPresenceOfEnemyCommandStation = false;
    public bool IsDestroyedWithConstructionOfEnemyCommandStation = false;
    public int NuclearExplosionLevelOnDeath = 0;
    public bool IsCapturedOnPlanetOwnershipChange = false;
    public HackerType DiesOnPlanetOwnershipChangeIfNotHackedWith = HackerType.None;
    public bool ReplicatesForEachHumanPlayerWhenCaptured = false;
    public bool IsFoldout = false;
    public List<Pair<TechType, ForegroundObjectType>> FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured = new List<Pair<TechType, ForegroundObjectType>>();
    public ForegroundObjectType FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace = ForegroundObjectType.None;
    public int OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds = 0;
    public bool InstaKillsLowerShips = false;
    public bool InstaKillsCloakedShips = false;
    public bool InstaKillsWarheads = false;
    public bool ShouldNotContributeKillsToDarkSpire = false;
    public bool UnlocksShipTypeOnCapture = false;
    public int KnowledgeGainOnCapture = 0;
    public int AlternateChampionUnlockMagnitudeOnCapture = 0;
    /// <summary>
    /// Cleared for starships, and for units with no attack power unless they carry an exo shield
    /// ship type.
    /// </summary>
    public bool CanGuard = true;
    public bool BeginsAsPlanetaryRoamer = false;
    public int BaseArmorPiercing = 0;
    public int ArmorDamageStrength = 0;
    public int RadarDampeningRange = 0;
    public bool IsWarpGateWave = false;
    public bool IsWarpGateReinforce = false;
    public bool IsWarpJammer = false;
    public bool IsAtBottom = false;
    public bool IsOmittedFromControlGroupSelection = false;
    public bool AIUsesNonCombatTactics = false;
    public bool AIThreadNeverIssuesOrdersToThis = false;
    public bool AIClosesOnTargets = false;
    public bool BaseCanBeRepaired = true;
    public FInt RepairCostMultiplier = Mat.One;
    public bool MustBeManuallyTargeted = false;
    /// <summary>
    /// Immobile, non-teleporting units are forced to true. No rule in the constructor sets it to
    /// false.
    /// </summary>
    public bool CanGoThroughWormholes = true;
    public bool MinorFactionCanGoThroughWormholes = true;
    public bool MinorFactionGetsDistractedInFRD = false;
    public bool AlwaysDoesAtLeastOneDamage = false;
    /// <summary>
    /// Cleared for spire fleet ships together with a fixed FarZoomCircleSize of 20.
    /// </summary>
    public bool IsHalfHeightFarZoom = true;
    public int FarZoomCircleSize = 0;
    public bool IsScout = false;
    public bool IsScoutForListings = false;
    public bool RespondsToBraveScoutControl = false;
    public bool RespondsToBraveCloakerStarshipsControl = false;
    public bool RespondsToBraveEnclaveStarshipsControl = false;
    public bool RespondsToBraveMobileSpaceDockControl = false;
    /// <summary>
    /// True only for mobile attackers that are not listing scouts or launched missiles and can use
    /// wormholes.
    /// </summary>
    public bool IsMilitaryUnitForSelection = false;
    public bool EvadeAtWormholeEnds = false;
    public bool IsBlind = false;
    public bool DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility = false;
    /// <summary>
    /// The three mobile military levels nest. Official comes from
    /// DatabaseContent.MobileMilitaryShipTypes, extended adds some special types, and unofficial
    /// adds anything with both attack and speed.
    /// </summary>
    public bool IsInGeneralShipCount = true;
    public bool IsOfficialMobileMilitary = false;
    public bool IsExtendedMobileMilitary = false;
    public bool IsUnofficialMobileMilitary = false;
    /// <summary>
    /// Chosen from attack and speed. Attack with speed gives MobileMilitary. Attack, mine, turret,
    /// heavy defense or force field with no speed gives FixedMilitary. Speed without attack gives
    /// MobileNonMilitary. Everything else gives FixedNonMilitary.
    /// </summary>
    public SummaryIconType SummaryIconType = SummaryIconType.None;
    /// <summary>
    /// Forced true for heroes unless they prioritize spreading across targets.
    /// </summary>
    public bool ConcentratesSecondaryShots = true;
    /// <summary>
    /// Set for every extended mobile military type.
    /// </summary>
    public bool CollidesWithDestination = false;
    public bool IsCapturableBad = false;
    public bool IsCapturableGood = false;
    public bool CreatesEventFlareAlways = false;
    public bool CreatesEventFlareIfMinorFaction = false;
    public bool IsCapturableOnePerPlanet = false;

    public bool UsesCamouflageWhenNotMoving = false;
    /// <summary>
    /// Granted to non-hero major weapons, starships, spirecraft, guardian-class AI ships, units
    /// captured on ownership change, swallowers and units with attachment points.
    /// </summary>
    public bool ImmuneToCamouflaging = false;
    public bool ImmuneToCloaking = false;
    public bool IsMinorFactionSelectable = false;
    public bool SkipDetailsExceptOfFirstIconInPlanetarySummary = false;
    public bool SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary = false;
    public int EngineDamageStrength = 0;
    public FInt EngineDamagePercentFloor = Mat.Zero;
    /// <summary>
    /// Set to 200,000,000 for spirecraft, immobile units and units that cannot be repaired.
    /// </summary>
    public int BaseEngineHealth = 100;
    public int ReplicatesAtBuildPointCount = 0;
    public FInt ReplicationHealthMultiplier = Mat.One;
    public FInt ReplicationHealthPercentMinimum = Mat.Zero;
    public bool StoresDetonationPowerByAttacking = false;
    public int StoresDetonationPower_MaxAdditionalPartMultiplier = 0;
    public int StoresDetonationPower_MaxTargets = 0;
    /// <summary>
    /// If zero after InitializeType, this takes the radius from the first matching rule in a fixed
    /// order: counter missiles 6000, finite counters, dark matter flares 8000, sniper flares 4000,
    /// laser reducers 1000, shot attractors 9000, then tachyon, tractor, force field, gravity and
    /// cloaking ranges. Starships that match nothing get 300.
    /// </summary>
    public int CounterShooterRadius = 0;
    public int MaxForceFieldRadius = 0;
    /// <summary>
    /// Starts at 500 for starships and spirecraft. The ShipType switch then overrides it for listed
    /// types, for example 10000 for command stations and 50 for colony ships. Unlisted immobile
    /// types get 10000, and a mobile repair station always ends at 850.
    /// </summary>
    public int CollisionPriority = 0;
    public bool AbsolutelyShouldNotMoveOnLoad = false;

    public bool RebuildsShips = false;
    public bool ShouldBeRebuiltEvenInABrownout = false;
    public bool CleansUpRemains = false;
    public bool SwallowsEnemyShips = false;
    /// <summary>
    /// Overrides SwallowsEnemyShips to only affect starships
    /// </summary>
    public bool SwallowsEnemyStarshipsOnly = false;
    public bool DrawsPowerFromSwallowedEnemyShips = false;
    /// <summary>
    /// If this is zero, this unit is not a beam weapon.
    /// </summary>
    public int BeamWeaponLevel = 0;
    public bool BeamWeaponStrengthConsumedByDoingDamage = false;
    public int BeamWeaponWidthInBeams = 1;
    public FInt BeamWeaponDurationInSeconds = Mat.Zero;
    public bool BeamWeaponUsesPerFrameLogic = false;
    public bool BeamWeaponUsesReaimablePhotonLanceLogic = false;
    public bool BeamWeaponAdjustsWithRotation = false;
    /// <summary>
    /// Turned on whenever NumberTractorBeams is positive.
    /// </summary>
    public bool DoesTryTractorBeams = false;
    /// <summary>
    /// True for boosters, tachyon users, rebuilders, cleaners, repairers, engineers, command
    /// stations, the orbital builder foldout, swallowers and exo-shield carriers.
    /// </summary>
    public bool DoesTryOtherFind = false;
    public bool DoesTryOtherFindEvenWhenInStandDown = false;
    /// <summary>
    /// Set for rebuilders, remains cleaners, area repairers and anything with engineering range.
    /// </summary>
    public bool AIHidesAtNearestCommandPost = false;
    public bool AngersAICommandStations = false;
    /// <summary>
    /// Cleared for units with ongoing area or galaxy effects, for command and module ship types,
    /// and for a fixed list of AI and station Types.
    /// </summary>
    public bool CanBePutInColdStorage = true;
    /// <summary>
    /// Cleared for units without attack power and for mines, astro trains and remains even if they
    /// have attack.
    /// </summary>
    public bool IsDangerousShip = true;
    /// <summary>
    /// True only for cloaking units that are neither immune to insta-kill nor invincible.
    /// </summary>
    public bool CanBeCloakingInstaKilled = false;
    /// <summary>
    /// Becomes ShipLevel for units that can be insta-killed, and 1000 for immune or invincible
    /// ones.
    /// </summary>
    public int InstaKillShipLevel = 10000;
    public bool ShouldNeverBeConsideredForCollisionChecks = false;
    public bool HasAnUncommonAutotargetingComparisonCase = false;
    /// <summary>
    /// Assigned from GroupIdentifier.GetGroupIdentifier after the Animator check.
    /// </summary>
    public int GroupIdentifierField = -1;
    /// <summary>
    /// This limit is usually (but not always) applied only to bought ships -- it is not usually applied
    /// to AI owned planets.
    /// </summary>
    public int HumanPerPlanetShipCap = -1;
    public ForegroundObjectType ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld = ForegroundObjectType.None;

    public int AIPerPlanetShipCap = -1;

    /// <summary>
    /// When nonzero and a positive ShipLevel is used, both scores are scaled by BaseShipCap /
    /// OldStandardShipCap with a floor of 1.
    /// </summary>
    public int BaseShipCap = 0;
    /// <summary>
    /// The value -1 means "no override". Hero and corvette module types get fixed fractions, and
    /// non-attacking types with no irreplaceable value get zero.
    /// </summary>
    public FInt OverrideRelativeStrengthInCaps = (FInt)( -1 );
    public FInt RelativeStrengthSpecialMultiplier = Mat.One;
    public int AbsoluteShipCap = 1500;
    /// <summary>
    /// Multiplied by FInt.FromParts(1, 500) for Neinzul regenerator users.
    /// </summary>
    public FInt UsefulnessInAIWaveMultiplier = Mat.One;
    public bool UsesShipCap = true;

    public bool UsesScaledShipCaps = false;

    public bool IsAlwaysTreatedAsStrengthOneForReinforcementPurposes = false;
    public TechType Prerequisite = TechType.None;
    public bool RequiresAdvancedFactoryForNormalProduction = false;
    public bool RequiresAdvancedStarshipConstructorForNormalProduction = false;
    public ForegroundObjectType AIOnly_SpecialTypePrerequisite = ForegroundObjectType.None;
    public bool TechPrereqSatisfiedByAnyHumanPlayerHavingIt = false;
    public TechType ShipDesignOnly_ObsoletedBy = TechType.None;
    public bool DoNotShowUnlessUnlocked = false;
    /// <summary>
    /// Null is replaced by an empty array, so later code can read its length without a null check.
    /// </summary>
    public TechType[] AvailableTechTypes = null;
    /// <summary>
    /// Null becomes an empty array. A non-empty array later makes any non-starship unpausable.
    /// </summary>
    public BuyCategory[] BuyCategories = null;
    public bool CopiesObjectToKillToProducedUnits = false;
    /// <summary>
    /// Allocated with 17 entries and filled with Mat.One before InitializeType runs, so entries it
    /// does not set keep a neutral multiplier.
    /// </summary>
    public FInt[] AttackAgainstHullTypeBonuses = null;
    public FInt GlobalAttackBonusAgainstThis = Mat.Zero;
    public string ShortName = "";
    /// <summary>
    /// Loaded under LoadedDescriptionType + "_Wave" for official mobile military, insta-killers and
    /// mines. All other types get the fixed text "NoWaveName".
    /// </summary>
    public string WaveName = "";
    /// <summary>
    /// If still empty, it takes the name of LoadedCloseZoomImageType, or of Type when that is None.
    /// </summary>
    public string BuyText = "";
    /// <summary>
    /// When true, ButtonText is loaded from the language table.
    /// </summary>
    public bool LoadButtonText = false;
    public bool NeedToDisplayLocalPlayerShipCapOnBuyUI = false;
    public FInt RotationSpeed = Mat.Zero;
    public bool RotatesToTarget = false;
    public bool NeverRotates = false;
    /// <summary>
    /// Defaults to ShotBasic, which the shot-type switch classes as a shell.
    /// </summary>
    public ForegroundObjectType ShotType = ForegroundObjectType.ShotBasic;
    public ForegroundObjectType ShieldType = ForegroundObjectType.Shield;
    /// <summary>
    /// Used for animated transformations
    /// </summary>
    public ForegroundObjectType BecomesAtFullHealth = ForegroundObjectType.None;
    public ForegroundObjectType RebuildsInto = ForegroundObjectType.None;
    public ForegroundObjectType DropsOnDeath = ForegroundObjectType.None;
    public List<Pair<TechType, ForegroundObjectType>> AutoCreatesInside = new List<Pair<TechType, ForegroundObjectType>>();
    public List<Pair<TechType, BuyCategory>> AutoCreatesOneFromCategoryInside = new List<Pair<TechType, BuyCategory>>();
    public int AutoCreatesInsideBatchSize = 1;
    public ForegroundObjectType[] AutoCreatesOutsidePossibilities = null;
    public bool AutoCreatesOutsideSpawningHasPopulationCap = false;
    public bool AutoCreatesOutsideConsumesSelf = false;
    public bool AutoCreatesOutsideInsteadProducesDysonPulse = false;
    public AIPlot AutoCreatesOutsideRequiresAIPlot = AIPlot.Length;
    public int AutoCreatesOutsideRequiresAIPlotMagnitude = 0;
    public int AutoCreatesShipsOfThisTechLevelForHybridHives = 0;
    public bool LaunchesTransportContentsWhenHasObjectToKill = false;
    public bool ShouldGrantExperienceToPlayerForNearbyKills = false;
    public int WorthThisManyExperiencePoints = 0;
    public int ConstructionModuleChargeBuildPoints = 0;
    public ForegroundObjectType[][] ConstructionModulePossibleResults = null;
    public bool ConstructionModulePreferPlacingNearCommandStation = false;
    public bool AbstractedAutoFactoryUsesHeterogenousProduction = false;
    public bool IsAngeredByScoutProximity = false;
    public bool IsAngeredByAllyDeathOnPlanetOrLinkedPlanet = false;
    public bool IsAngeredByAdjacentNonAIPlanet = false;
    public bool IsAlwaysAngry = false;
    public bool IsPreservationWarden = false;
    public bool IsRoamingEnclave = false;
    public bool IsControlledByHumanFriendlyRoamingEnclaveLogic = false;
    public bool ChasesAllHumanCommandStations = false;
    /// <summary>
    /// Null means it never alerts when on human planets
    /// </summary>
    public string AlertLocaKeyForWhenOnHumanPlanet = null;
    /// <summary>
    /// Filled from Language.Current using the matching key whenever that key is non-null and the
    /// expansion is not missing.
    /// </summary>
    public string AlertLocaValueForWhenOnHumanPlanet = null;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetWithScouting = false;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetAtAll = false;
    public int OnlyDisplayAlertsIfInternalBuildPointsGreaterThan = -1;
    /// <summary>
    /// The key and value work like the human-planet alert pair: the value is loaded only when the
    /// key is non-null.
    /// </summary>
    public string AlertLocaKeyForExistingAtAll = null;
    public string AlertLocaValueForExistingAtAll = null;

    public bool IsConsumedAfterBuy = false;
    /// <summary>
    /// Force field creators gain paralysis and tractor beam immunity. As ship modules they get a
    /// Structural hull and keep area and line damage vulnerability.
    /// </summary>
    public bool CreatesForceField = false;
    public bool IsShipBasedForceField = false;
    public bool IsWeakForceField = false;
    public bool IsHumanOnlyAttackReducingForceField = false;
    public bool IsVeryStrongForceField = false;
    public bool IsNonShrinkingForceField = false;
    public FInt AttackMultiplierWhenUnderAttackReducingForceField = FInt.FromParts( 0, 250 );
    public bool FiresCounterMissiles = false;
    public bool FiresCounterSniperFlares = false;
    public bool IsFiniteCounterPlatform = false;
    public int MaxFiniteCounterMissiles = 0;
    public int MaxFiniteCounterShells = 0;
    public int MaxFiniteCounterLasers = 0;
    public int MaxFiniteCounterEnergyShots = 0;
    public int NumberOfFiniteCounterReloadsPerSecond = 0;
    public bool HasBuildQueue = true;
    public bool ReducesLazers = false;
    public bool AttractsAllIncomingShots = false;
    public bool AttractsAllIncomingMissiles = false;
    public bool AttractsAllIncomingLasers = false;
    public bool ImmuneToElectricShots = false;
    public bool Bulletproof = false;
    public bool FiresCounterDarkMatterFlares = false;
    public bool AutoTargetsClosest = false;
    public bool IncludeSelfInStrongAgainst = false;
    public bool AttackMultipliedByTargetArmor = false;
    public int MinimumAttackMultiplier = 1;
    public int MaximumAttackMultiplier = 1;
    public int MaximumTargetsHit = 0;
    public bool ImmuneToBeingInstaKilled = false;

    public bool ProvidesSelfSupply = false;
    public bool ShowAbilityRechargeCountdown = false;
    public bool SuppressAbilityRechargeCountdownIfPlanetNotHackable = false;
    public bool ShowAttackRechargeCountdown = false;
    public bool AlwaysGetsProcessed = false;
    public bool SkipsMinorFactionFRD = false;
    public bool IsColdStorageOnlyWhenGuard = false;
    public bool SkipsDeceleration = false;
    public bool AlwaysMovesAtMaxVelocity = false;
    /// <summary>
    /// The ShotIs flags below are derived in the constructor from ShotType. Sniper flags come from
    /// AttackRange instead. Values set by InitializeType are only added to, never cleared.
    /// </summary>
    public bool ShotIsMassDriver = false;
    public bool ShotIsArtillery = false;
    public bool ShotIsBlades = false;
    public bool ShotIsFusionCutter = false;
    public bool ShotIsMelee = false;
    public bool ShotIsAreaOfEffect = false;
    public bool ShotIsMissile = false;
    public bool ShotIsDarkMatter = false;
    public bool ShotIsAntimatterBomb = false;
    public bool ShotIsSniper = false;
    public bool ShotIsVeryLongRange = false;
    public bool ShotIsSniperBlockable = false;
    public bool ShotIsLazer = false;
    public bool ShotIsShell = false;
    public bool ShotIsInEnergyShotCategory = false;
    public bool ShotIsElectric = false;
    public bool ShotIsBeamWeapon = false;
    public bool ShotIsRailgun = false;
    public bool ShotIsImpulseReactive = false;
    public bool ShotCanBeCountered = true;
    /// <summary>
    /// Set to a fixed percentage by the implosion shot types. All of these also count as energy
    /// shots.
    /// </summary>
    public FInt ShotImplosionPercent = Mat.Zero;
    public bool ShotUsesKnockbackLogic = false;
    public ShipAttachmentPoint[] ShipAttachmentPoints = null;
    public int ShipAttachmentPointIndexOfConstructionModuleBay = -1;
    public bool IgnoresAttachmentPointOffset = false;
    public GameButtonRenderStatus BuyButtonBackgroundColor = GameButtonRenderStatus.Normal;
    public ModularShipTemplate[] ModularShipTemplates = null;
    public Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings = null;
    public bool AIAutoRebuildModules = true;
    public Color TemplateTextColor = ColorMath.AlmostBlack;
    public bool CanReceiveConstructionAssistanceUnderFire = true;

    public bool CannotBePlacedInIconGroup = false;

    public int GameSecondsUntilAutomaticallyDisappears = 0;

    public int GameSecondsToSurvey = 0;

    public ForegroundObjectType CanBeSurveyedByType = ForegroundObjectType.None;

    public bool IsRelatedToFallenSpireSpecialLogic = false;

    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAnyOfTheseTypes = null;
    public ForegroundObjectType[] CannotBeBuiltInPresenceOfAnyOfTheseTypes = null;
    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAllOfTheseTypes = null;
    public int CannotBeBuiltIfPlanetHasLessThanThisManyWormholes = 0;

    public ForegroundObjectType[] MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes = null;
    public bool MustBeBuiltWithinCertainDistanceOfConstructor = false;
    public int MustBeBuiltWithinThisDistanceOfDesignatedTypes = 0;
    public bool IgnoreMustBeBuiltWithinLimitsIfThisIsConstructor = false;
    public bool MustBeBuiltOnAIPlanet = false;
    public ForegroundObjectType[] CannotBeBuiltWithinCertainNumberOfHopsOfAnyOfTheseTypes = null;
    public int NumberOfHopsForBuildRestriction = 0;

    public ForegroundObjectType[] ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy = null;
    public int NumberOfSupportingShipTypesRequiredForShipCapIncrement = 0;
    public int SizeOfShipCapIncrement = 0;
    public bool ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxyShouldNotMultiplyByNumberOfHumanHomeCommandStations = false;
    public bool ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds = false;

    public ForegroundObjectType[] CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist = null;
    public int[] AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier = null;

    public ZenmevelPoint[] BuiltUnitPlacementOffsets = null;

    public ForegroundObjectType[][] LocalTypesRequiredForAdvancementByDevelopmentTier = null;
    public ForegroundObjectType[][] GalaxyTypesRequiredForeAdvancementByDevelopmentTier = null;
    public int RequiresDevelopmentTier = 0;

    public bool DisallowMultiPlace = false;
    public int IncrementsEventWaveCounterByThisPerMinute = 0;
    public int AddsThisToMaximumEventAttackThreshold = 0;
    public bool UseTightCoordinationRules = false;
    public int ShipDesignSizeShiftTowardsSmaller = 0;
    public ZenmevelPoint ShipDesignPositioningOffset = ZenmevelPoint.ZeroZeroInstance;

    public EventAttackTier EventAttackTier = EventAttackTier.None;
    public EventAttackSubTier EventAttackSubTier = EventAttackSubTier.None;
    public bool IsNotEligibleForExosDespiteHavingAnEventAttackTier = false;

    /// <summary>
    /// Set when the unit uses beams, railguns, melee, explode-on-contact, grav-limit self-destruct,
    /// proximity-based self attrition or timed auto-scrap.
    /// </summary>
    public bool HasExoticMoveCase = false;
    /// <summary>
    /// Set for units with coordinator points, scouting, knowledge output, attachments, transport,
    /// outside auto-creation, hive production, subroutines, abstracted factories, enclave or warden
    /// roles, fallen spire logic, station chasing, and for ship modules.
    /// </summary>
    public bool HasExoticRunNextCycleCase = false;
    /// <summary>
    /// Set for cloakers, melee and explode-on-contact units, units that must be targeted manually,
    /// and area attackers that do not target closest.
    /// </summary>
    public bool HasExoticCheckForTargetListUpdateCase = false;

    public ShipType ExoShieldShipType = ShipType.None;

    public bool ShouldBeTrackedInGalaxyWideCountsByType = false;
    /// <summary>
    /// Heroes count as major weapons but skip the non-hero immunity bundle. They cannot be
    /// transported or given and ignore negative energy.
    /// </summary>
    public bool IsHeroShip = false;
    /// <summary>
    /// Hero module types get the same give and negative energy rules as hero ships, and hero or
    /// corvette modules get fixed relative strength overrides.
    /// </summary>
    public SpecialModuleType SpecialModuleType = SpecialModuleType.None;
    public AIEyeBehaviorType AIEyeBehaviorType = AIEyeBehaviorType.None;
    public bool DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility = false;

    public bool HaltsShipsThatItDamages = false;
    public bool StartsInFRD = false;
    public bool LocksInFirstChaseDestinationForAttackRun = false;
    public bool IsAIHomeCommandStation = false;
    public bool IsMobileAIHomeCommand = false;
    public bool IsBugForBugsprayPurposes = false;
    public bool IsBugsprayerForBugsprayPurposes = false;
    public bool IsAITachyonJammer = false;
    public bool IsAITractorJammer = false;
    public bool IsAIGravityJammer = false;
    public bool IsAIForcefieldJammer = false;
    public bool IsAISupplyJammer = false;
    public int RadarJammerLevel = 0;
    public bool IsOldStylePlanetaryArmorInhibitor = false;
    public bool IsNewStylePlanetaryArmorInhibitor = false;
    public bool IsPlanetaryArmorBooster = false;
    public int AttackDesirabilityForAIThreat = 0;
    public bool ShouldNeverBeConsideredAttackOrThreat = false;
    public bool DoesNotAutotargetUnlessHasNoTarget = false;
    public bool DoNotSeedIntoNewGames = false;
    public FInt SalvageRate = Mat.Zero;
    public int MetalStorage = 0;
    public FInt SpecialStrengthCostForWave = Mat.Zero;
    public int OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed = 0;
    /// <summary>
    /// When true, the final step that divides health, attack, armor and explosion values by 100 is
    /// skipped.
    /// </summary>
    public bool DoNotDoDivideBy100Rescale = false;
    public FInt ImplosionResistance = Mat.Zero;
    #endregion
    #endregion

    #region INIT
    /// <summary>
    /// Builds a type's definition from its identity and derives all computed fields in one pass.
    /// </summary>
    public ForegroundUnitTypeImmutable( ForegroundObjectType Type )
    {
        this.Type = Type;
        // MimeType starts as the real Type and is cleared to None after InitializeType for types
        // the AI ignores except as targets of opportunity.
        MimeType = Type;
        // Set before InitializeType, so the BuyText fallback sees Type unless InitializeType picks
        // another image type.
        LoadedCloseZoomImageType = this.Type;

        AttackAgainstHullTypeBonuses = new FInt[17];
        for ( int i = 0; i < AttackAgainstHullTypeBonuses.Length; i++ )
            AttackAgainstHullTypeBonuses[i] = Mat.One; //default to full attack

        // Every later step reads the values present after this call, so derived values computed
        // above it would be overwritten or ignored.
        InitializeType();

        if ( AIIgnoresExceptAsTargetOfOpportunity )
            MimeType = ForegroundObjectType.None;

        if ( IsMercenaryShip )
            SalvageEfficiency /= 10;

        // A mobile type gains 10 speed here unless it opts out. For example, 24 becomes 34. This
        // raised speed feeds the deceleration table check and every speed-based rule below.
        if ( BaseMoveSpeed > 0 &&
            !SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType )
            BaseMoveSpeed += 10;

        // Only sets group flags to true, so flags already set by InitializeType are kept for ship
        // types not listed here.
        switch ( this.ShipType )
        {
            case ShipType.Scout_Starship:
            case ShipType.Raid_Starship:
            case ShipType.Fleet_Starship:
            case ShipType.Alien_Starship:
            case ShipType.Dreadnought:
            case ShipType.Bomber_Starship:
            case ShipType.Starship_All:
            case ShipType.Cloaker_Starship:
            case ShipType.ExperimentalStarship:
            case ShipType.Leech_Starship:
            case ShipType.SubroutineAvatar:
            case ShipType.EnclaveStarship:
            case ShipType.RefugeeShip:
            case ShipType.SpireFrigate:
            case ShipType.SpireDestroyer:
            case ShipType.SpireCruiser:
            case ShipType.SpireBattleship:
            case ShipType.SpireDreadnought:
            case ShipType.SpireSuperDreadnought:
            case ShipType.RiotStarship:
            case ShipType.SuperHybrid:
            case ShipType.FreeAgentMainShip:
            case ShipType.ZenithStarship:
            case ShipType.SpireStarship:
            case ShipType.SpireCorvette:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
            case ShipType.NeinzulCombatCarrier:
            case ShipType.LightningStarship:
            case ShipType.TranslocatorStarship:
                IsStarship = true;
                break;
            case ShipType.Turret_All:
            case ShipType.Sniper_Turret:
            case ShipType.Tractor_Beam:
            case ShipType.Basic_Turret:
            case ShipType.MLRS_Turret:
            case ShipType.Missile_Turret:
            case ShipType.Laser_Turret:
            case ShipType.Lightning_Turret:
            case ShipType.Counter_Turret:
            case ShipType.Grav_Turret:
            case ShipType.HeavyBeamTurret:
            case ShipType.Flak_Turret:
                IsTurret = true;
                break;
            case ShipType.Heavy_Defense:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
                // DysonSphereGolem and MiniFortress break out first, so the default branch always
                // sees another Type and sets IsMajorWeapon to true.
                switch ( this.Type )
                {
                    case ForegroundObjectType.DysonSphereGolem:
                    case ForegroundObjectType.MiniFortress:
                        break;

                    default:
                        IsMajorWeapon = this.Type != ForegroundObjectType.DysonSphereGolem;
                        break;
                }
                break;
            case ShipType.SpirecraftAttritioner:
            case ShipType.SpirecraftImplosion:
            case ShipType.SpirecraftIon:
            case ShipType.SpirecraftJumpship:
            case ShipType.SpirecraftMartyr:
            case ShipType.SpirecraftPenetrator:
            case ShipType.SpirecraftRam:
            case ShipType.SpirecraftShieldBearer:
            case ShipType.SpirecraftSiegeTower:
                IsMajorWeapon = true;
                IsSpirecraft = true;
                break;
            case ShipType.SpirecraftScout:
                IsSpirecraft = true;
                break;
            case ShipType.SpireRailcluster:
            case ShipType.SpireArmorRotter:
            case ShipType.SpireBladeSpawner:
            case ShipType.SpireGravityDrain:
            case ShipType.SpireGravityRipper:
            case ShipType.SpireMaw:
            case ShipType.SpireMiniRam:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTeleportingLeech:
            case ShipType.SpireTractorPlatform:
                IsSpireFleetShip = true;
                break;
        }
        // Placed after the switch, so a hero always ends up a major weapon whatever its ShipType.
        if ( IsHeroShip )
            IsMajorWeapon = true;

        IsNonTriangleBonusFleetShip = DatabaseContent.BonusShipTypeDictionary[(int)this.ShipType];
        IsTriangleOrBonusFleetShip = ( ( this.ShipType == ShipType.Fighter || this.ShipType == ShipType.Bomber || this.ShipType == ShipType.Cruiser ) || IsNonTriangleBonusFleetShip );
        // Mark 4 fleet ships need an advanced factory, or an advanced starship constructor if they
        // are starships. Mercenaries need neither.
        if ( IsTriangleOrBonusFleetShip && ShipLevel == 4 &&
                !IsMercenaryShip && !IsStarship )
            RequiresAdvancedFactoryForNormalProduction = true;
        if ( IsTriangleOrBonusFleetShip && ShipLevel == 4 &&
                !IsMercenaryShip && IsStarship )
            RequiresAdvancedStarshipConstructorForNormalProduction = true;

        // Spire fleet ships get a full-height far-zoom icon with circle size 20. This step runs
        // before the early return, so uninitialized types get it too.
        if ( IsSpireFleetShip )
        {
            IsHalfHeightFarZoom = false;
            FarZoomCircleSize = 20;
        }

        // Everything above applies to every instance. Types left uninitialized stop here with only
        // their group flags, speed bump and salvage change, and skip all checks and text loading.
        if ( !IsInitialized )
            return;

        if ( Animator == null )
            throw new Exception( "No Animator set for " + this.Type + "!" );
        GroupIdentifierField = GroupIdentifier.GetGroupIdentifier( this );
        SetFarZoomCircle();
        // Without UI no circle is looked up. A radius missing from Circle.Sizes is only logged,
        // leaving LoneUnitRadiusCircle null.
        if ( !Game.IsUILess )
        {
            try
            {
                LoneUnitRadiusCircle = Circle.Sizes[LoneUnitRadius];
            }
            catch
            {
                UnityEngine.Debug.Log( "No circle size " + LoneUnitRadius + " for " + this.Type );
            }
        }

        // Same test as IsTriangleOrBonusFleetShip, limited to mark 1. The shift halves energy use,
        // so 100 becomes 50 and an odd 101 becomes 50.
        if ( ShipLevel == 1 && ( ( this.ShipType == ShipType.Fighter || this.ShipType == ShipType.Bomber || this.ShipType == ShipType.Cruiser ) || DatabaseContent.BonusShipTypeDictionary[(int)this.ShipType] ) )
            BaseEnergyUse >>= 1;

        ShipTypeName = ShipTypeData.Dictionary[(int)this.ShipType].Name;

        // Command ship types and wormhole guard posts are marked unhittable by ships that must not
        // free AI ships.
        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Command_Station_Core:
            case ShipType.WormholeGuardPost:
                IsUnhittableByShipsThatShouldNotFreeAIShips = true;
                break;
        }

        // These ship types can be hit even by ships that cannot hit fleet ships. Later steps add
        // spire units, decoy drones and massive ships to the same set.
        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Heavy_Defense:
            case ShipType.Astro_Train:
            case ShipType.Command_Post:
            case ShipType.Shield:
            case ShipType.SuperFortress:
            case ShipType.Launched_Missile:
            case ShipType.Force_Field:
            case ShipType.Golem:
            case ShipType.ZenithElectricBomber:
            case ShipType.SentinelFrigate:
            case ShipType.Command_Station_Core:
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
            case ShipType.Avenger:
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.Carrier:
            case ShipType.FreeAgentMainShip:
            case ShipType.HumanMinerStarbase:
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderStarbase:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.ZenithRefugeeStarbase:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.NeinzulAstridStarbase:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.DarkSpireStarbase:
            case ShipType.DarkSpireCombatShip:
            case ShipType.ZenithMedicFrigate:
            case ShipType.TackleDroneLauncher:
            case ShipType.NeinzulMournerStarbase:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.SpireRailcluster:
            case ShipType.GraySpireStarbase:
            case ShipType.GraySpireCombatShip:
            case ShipType.ZenithSiegeEngine:
            case ShipType.ZenithArchitectStarbase:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.SpireCorvette:
            case ShipType.HumanResistanceStarbase:
            case ShipType.HumanResistanceCombatShip:
            case ShipType.WormholeGuardPost:
            case ShipType.AISentinel:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
            case ShipType.NeinzulCombatCarrier:
                IsUnhittableByShipsThatCannotHitFleetShips = false;
                break;
        }

        if ( IsSpirecraft || IsSpireFleetShip )
            IsUnhittableByShipsThatCannotHitFleetShips = false;

        if ( IsSpirecraft )
        {
            BaseEngineHealth = 200000000;
            IsImmuneToTractorBeams = true;
        }
        if ( this.Type == ForegroundObjectType.DecoyDrone )
            IsUnhittableByShipsThatCannotHitFleetShips = false;

        // Neinzul regenerator users stop waiting for other ships, become immune to reclamation and
        // have their wave usefulness multiplied.
        if ( CanUseNeinzulRegenerator )
        {
            AIWaitsForOtherShips = false;
            IsImmuneToReclamation = true;
            UsefulnessInAIWaveMultiplier *= ( FInt.FromParts( 1, 500 ) );
        }
        // Units with no attack power can still guard if they carry an exo shield ship type.
        // Starships never guard.
        if ( ( BaseAttackPower <= 0 && ExoShieldShipType == ShipType.None ) ||
             IsStarship )
            CanGuard = false;
        if ( AvailableTechTypes == null )
            AvailableTechTypes = new TechType[0];
        if ( BuyCategories == null )
            BuyCategories = new BuyCategory[0];
        // ShipLevel must have been set by InitializeType. The default of -1 fails here, naming the
        // Type.
        if ( ShipLevel < 0 )
            throw new Exception( "ShipLevel not set for " + this.Type );
        if ( ShipLevel >= 5 )
            IsImmuneToReclamation = true;

        if ( this.ShipType == ShipType.None )
            throw new Exception( "ShipType not set for " + this.Type );
        // SimulationType and the loaded name and description types fall back to Type, so the
        // language lookups below always have a key.
        if ( SimulationType == ForegroundObjectType.None )
            SimulationType = this.Type;
        if ( LoadedDescriptionType == ForegroundObjectType.None )
            LoadedDescriptionType = this.Type;
        if ( LoadedNameType == ForegroundObjectType.None )
            LoadedNameType = this.Type;
        switch ( this.ShipType )
        {
            case ShipType.Experimental:
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
                IsExtendedMobileMilitary = true;
                OmitMarkNumerals = true;
                break;

            case ShipType.Guardian:
            case ShipType.FreeAgentMainShip:
                IsExtendedMobileMilitary = true;
                break;

            case ShipType.Golem:
                OmitMarkNumerals = true;
                break;
        }

        // Heroes are major weapons but skip this bundle, so they can still be boosted, camouflaged
        // and paralyzed.
        if ( IsMajorWeapon && !IsHeroShip )
        {
            ImmuneToCamouflaging = true;
            ImmuneToEMPs = true;
            ImmuneToMunitionsBoosting = true;
            ImmuneToShieldBoosting = true;
            IsImmuneToParalysisAttacks = true;
        }

        if ( IsStarship || IsSpirecraft )
        {
            ImmuneToCamouflaging = true;
        }

        // AIEye is listed with an empty branch, so it gets no extra immunity here.
        switch ( this.ShipType )
        {
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.AISentinel:
                ImmuneToCamouflaging = true;
                break;

            case ShipType.AIEye:
                break;
        }

        if ( CreatesForceField )
            IsImmuneToParalysisAttacks = true;

        // The three mobile military flags are computed in order, so extended includes official and
        // unofficial includes extended.
        IsOfficialMobileMilitary = DatabaseContent.MobileMilitaryShipTypes[(int)this.ShipType];
        if ( IsOfficialMobileMilitary )
            IsExtendedMobileMilitary = true;
        IsUnofficialMobileMilitary = ( IsExtendedMobileMilitary ||
            ( BaseAttackPower > 0 && BaseMoveSpeed > 0 ) );
        if ( IsExtendedMobileMilitary )
            CollidesWithDestination = true;

        // The ×7 happens before the final /100. For example, 5000 raw becomes 35000, which ends as
        // 350.
        if ( IsOfficialMobileMilitary && !UsingCapHealthBalanceComputation && this.ShipType != ShipType.Scout )
            BaseMaxHealth *= 7;

        // A type with no associated expansion counts as available. Only a missing expansion skips
        // the text loading, leaving names at their field defaults.
        ExpansionsStatus status;
        if ( AssociatedExpansion == Expansion.None )
        {
            status = ExpansionsStatus.Available;
        } else
        {
            status = Game.GetExpansionStatus( AssociatedExpansion );
        }

        if ( status != ExpansionsStatus.Missing )
        {
            TypeName = Language.CurrentShips.GetValue( LoadedNameType + "_Full" );
            ShortName = Language.CurrentShips.GetValue( LoadedNameType + "_Short" );
            StoreDescription = Language.CurrentShips.GetValue( LoadedDescriptionType + "_Desc" );
            if ( DescriptionSuffix.Length > 0 )
                StoreDescription += "\n\n" + DescriptionSuffix;
            // Only these types get a localized wave name. The rest get the fixed text
            // "NoWaveName".
            if ( IsOfficialMobileMilitary || InstaKillsCloakedShips || InstaKillsLowerShips||this.ShipType==ShipType.Mine||InstaKillsWarheads )
                WaveName = Language.CurrentShips.GetValue( LoadedDescriptionType + "_Wave" );
            else
                WaveName = "NoWaveName";
            // The addendum's full text is put in front of the full name and added after the
            // description. Its short text is added after the short name.
            if ( NameAddendumTextType != ForegroundObjectType.None )
            {
                TypeName = Language.CurrentShips.GetValue( NameAddendumTextType + "_Full" ) + TypeName;
                ShortName = ShortName + Language.CurrentShips.GetValue( NameAddendumTextType + "_Short" );
                StoreDescription = StoreDescription + Language.CurrentShips.GetValue( NameAddendumTextType + "_Full" );
            }
            // Only counts above 1 are shown. For example, a limit of 3 makes the short name end in
            // " x3".
            if ( BuildLimitedToCount > 1 )
            {
                string appendage = " (" + Language.Current.GetValue( "BuildLimitedTo" ) + " " + BuildLimitedToCount + ")";
                TypeName += appendage;
                ShortName = ShortName + " x" + BuildLimitedToCount;
                StoreDescription += appendage;
            }
            if ( MustBeBuiltOnAndConsumes != ForegroundObjectType.None )
            {
                StoreDescription += "\n" + Language.Current.GetValue( "MustBeBuiltOnAndConsumes" )+" "+Language.CurrentShips.GetValue( MustBeBuiltOnAndConsumes + "_Full" );
            }

            if ( LoadButtonText )
                ButtonText = Language.CurrentShips.GetValue( LoadedNameType + "_But" );
            if ( AlertLocaKeyForWhenOnHumanPlanet != null )
            {
                AlertLocaValueForWhenOnHumanPlanet = Language.Current.GetValue( AlertLocaKeyForWhenOnHumanPlanet );
            }
            if ( AlertLocaKeyForExistingAtAll != null )
            {
                AlertLocaValueForExistingAtAll = Language.Current.GetValue( AlertLocaKeyForExistingAtAll );
            }
        }

        // Runs even when the expansion is missing, so BuyText is never left empty.
        if ( BuyText == "" )
        {
            if ( LoadedCloseZoomImageType != ForegroundObjectType.None )
                BuyText = LoadedCloseZoomImageType.ToString();
            else
                BuyText = this.Type.ToString();
        }

        // Checked from the top: anything both armed and mobile is MobileMilitary before the
        // fixed-military rule is tried.
        if ( BaseAttackPower > 0 && BaseMoveSpeed > 0 )
            SummaryIconType = SummaryIconType.MobileMilitary;
        else if ( ( BaseAttackPower > 0 ||
            this.ShipType == ShipType.Mine ||
            IsTurret ||
            this.ShipType == ShipType.Heavy_Defense || this.ShipType == ShipType.Force_Field ) &&
            BaseMoveSpeed <= 0 )
            SummaryIconType = SummaryIconType.FixedMilitary;
        else if ( BaseAttackPower <= 0 && BaseMoveSpeed > 0 )
            SummaryIconType = SummaryIconType.MobileNonMilitary;
        else
            SummaryIconType = SummaryIconType.FixedNonMilitary;

        // Raw health of 1,000,000 or more grants fusion cutter immunity to everything except the
        // core fleet types, guardians, sentinels and bonus fleet types. The threshold is applied
        // before the /100 rescale.
        if ( !IsImmuneToFusionCutter &&
            BaseMaxHealth >= 1000000 &&
            ( this.ShipType != ShipType.Fighter && this.ShipType != ShipType.Bomber && this.ShipType != ShipType.Cruiser && this.ShipType != ShipType.Guardian && this.ShipType != ShipType.AISentinel && !DatabaseContent.BonusShipTypeDictionary[(int)this.ShipType] ) )
        {
            IsImmuneToFusionCutter = true;
        }

        // MiniFortress is the only heavy defense that can still be munitions boosted. All heavy
        // defenses lose shield boosting.
        switch ( this.ShipType )
        {
            case ShipType.Heavy_Defense:
                if ( this.Type != ForegroundObjectType.MiniFortress )
                    ImmuneToMunitionsBoosting = true;
                ImmuneToShieldBoosting = true;
                break;
            case ShipType.Launched_Missile:
                ImmuneToMunitionsBoosting = true;
                break;
        }

        // Turrets are capped to FInt.FromParts(1, 0) personal munitions boost and become immune to
        // shield boosting, electric shots and fusion cutters.
        if ( IsTurret )
        {
            if ( MaximumPersonalMunitionsBoost > FInt.FromParts( 1, 0 ) ) MaximumPersonalMunitionsBoost = FInt.FromParts( 1, 0 );
            ImmuneToShieldBoosting = true;
            ImmuneToElectricShots = true;
            IsImmuneToFusionCutter = true;
        }

        if ( IsStarship )
        {
            if ( MaximumPersonalMunitionsBoost > StandardStarshipMaximumPersonalMunitionsBoost )
                MaximumPersonalMunitionsBoost = StandardStarshipMaximumPersonalMunitionsBoost;
            ImmuneToShieldBoosting = true;
        }

        if ( IntelShipTypeEnemyTeam == ShipType.None )
        {
            if ( HasCloaking && !IsImmuneToTachyonBeams )
                IntelShipTypeEnemyTeam = ShipType.Cloaked;
            else
                IntelShipTypeEnemyTeam = this.ShipType;
        }
        if ( IntelShipTypeMyTeam == ShipType.None )
            IntelShipTypeMyTeam = this.ShipType;

        #region SHOT TYPES AND CHARACTERISTICS

        // Maps the shot's object type to weapon category flags. Unlisted shot types leave every
        // flag as InitializeType set it.
        switch ( ShotType )
        {
            case ForegroundObjectType.ShotMissile:
            case ForegroundObjectType.ShotArmorPiercingMissle:
            case ForegroundObjectType.ShotArmorPiercingMissleFast:
            case ForegroundObjectType.ShotMLRSMissile:
                ShotIsMissile = true;
                break;
            case ForegroundObjectType.ShotBlades:
                ShotIsBlades = true;
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotFusionCutter:
                ShotIsFusionCutter = true;
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotRam:
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotImpulseReactive:
                ShotIsImpulseReactive = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
            case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
            case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
            case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
            case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
            case ForegroundObjectType.ShotDoubleLazer:
            case ForegroundObjectType.ShotBasicLazer:
            case ForegroundObjectType.ShotFastLazer:
                ShotIsLazer = true;
                break;
            case ForegroundObjectType.ShotNegativeEnergy:
                ShotIsDarkMatter = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotAntimatterBomb:
                ShotIsAntimatterBomb = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotShotgun:
            case ForegroundObjectType.ShotTiny:
            case ForegroundObjectType.ShotTinyRapid:
            case ForegroundObjectType.ShotDouble:
            case ForegroundObjectType.ShotBasic:
            case ForegroundObjectType.ShotStar:
                ShotIsShell = true;
                break;
            case ForegroundObjectType.ExplosionLightningBall:
            case ForegroundObjectType.ExplosionTazerLightningBall:
                ShotIsAreaOfEffect = true;
                break;
            case ForegroundObjectType.ExplosionGrenade:
            case ForegroundObjectType.ShotGrenade:
            case ForegroundObjectType.ShotGrenadeII:
            case ForegroundObjectType.ShotGrenadeIII:
            case ForegroundObjectType.ShotGrenadeIV:
            case ForegroundObjectType.ShotGrenadeV:
            case ForegroundObjectType.ShotFlakGrenade:
            case ForegroundObjectType.ShotFlakGrenadeII:
            case ForegroundObjectType.ShotFlakGrenadeIII:
            case ForegroundObjectType.ShotFlakGrenadeIV:
            case ForegroundObjectType.ShotFlakGrenadeV:
                ShotIsAreaOfEffect = true;
                CanShootAOEImmuneTargetsDirectly = true;
                break;
            case ForegroundObjectType.ShotBeamWeapon:
                ShotIsBeamWeapon = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotRailgun:
                ShotIsRailgun = true;
                break;
            case ForegroundObjectType.ShotEnergyBomb:
            case ForegroundObjectType.ShotEnergyBurst:
            case ForegroundObjectType.ShotHaltingEnergyBurst:
            case ForegroundObjectType.ShotFlameWave:
            case ForegroundObjectType.ShotEnergyWave:
            case ForegroundObjectType.ShotNegativeEnergyFlare:
            case ForegroundObjectType.ShotFlare:
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotElectric:
            case ForegroundObjectType.ShotLightning:
            case ForegroundObjectType.ShotTranslocationLightning:
                ShotIsElectric = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotMassDriver:
                ShotIsMassDriver = true;
                break;
            case ForegroundObjectType.ShotArtillery:
                ShotIsArtillery = true;
                break;
            case ForegroundObjectType.ShotImplosionFivePercent:
                ShotImplosionPercent = (FInt)5;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionThreePercent:
                ShotImplosionPercent = (FInt)3;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
                ShotImplosionPercent = FInt.FromParts( 0, 250 );
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionHalfOfAPercent:
                ShotImplosionPercent = FInt.FromParts( 0, 500 );
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionOnePercent:
                ShotImplosionPercent = (FInt)1;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionTwoPercent:
                ShotImplosionPercent = (FInt)2;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionFourPercent:
                ShotImplosionPercent = (FInt)4;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotSiegePlasma:
                ShotIsAreaOfEffect = true;
                CanShootAOEImmuneTargetsDirectly = true;
                ShotIsInEnergyShotCategory = true;
                break;
        }

        // Level 5 units, starships and golems (broken or not) become immune to nuclear explosions
        // and EMPs. AbsorbsEMPs later removes the EMP part.
        if ( ShipLevel == 5 || IsStarship || this.ShipType == ShipType.Golem || this.ShipType == ShipType.BrokenGolem )
        {
            IsImmuneToNuclearExplosions = true;
            ImmuneToEMPs = true;
        }

        switch ( this.ShipType )
        {
            case ShipType.Golem:
            case ShipType.AIHunterKiller:
                IsMassiveShip = true;
                break;
        }

        if ( IsSpirecraft )
            IsMassiveShip = true;

        switch ( this.Type )
        {
            case ForegroundObjectType.Avenger:
            case ForegroundObjectType.AIMothership:
            case ForegroundObjectType.AIGalacticControlShip:
                IsMassiveShip = true;
                break;
        }

        // Massive ships must be hittable by every ship, overriding the default true set for other
        // types.
        if ( IsMassiveShip )
            IsUnhittableByShipsThatCannotHitFleetShips = false;

        #endregion

        // Must stay after every step that grants EMP immunity. An EMP absorber always ends without
        // that immunity.
        if ( AbsorbsEMPs )
            ImmuneToEMPs = false;

        // Range above 10,000,000 marks a sniper. Ion and mass driver shots are the only sniper
        // shots that cannot be blocked.
        if ( AttackRange > 10000000 )
        {
            ShotIsSniper = true;
            if ( ShotType != ForegroundObjectType.ShotIon && ShotType != ForegroundObjectType.ShotMassDriver )
                ShotIsSniperBlockable = true;
        }
        // Tested before the +3000 padding. A raw range of 17000 is therefore not very long range
        // here, yet the padded 20000 still qualifies for auto-retreat below.
        if ( AttackRange >= 20000 )
        {
            ShotIsVeryLongRange = true;
        }
        // Plain ranged attackers (not melee, no explosion, below sniper range) get 3000 added. For
        // example, 5000 becomes 8000.
        if ( !ShotIsMelee &&
            BaseAttackPower > 0 &&
            ExplosionRange <= 0 &&
            AttackRange < 10000000 )
        {
            AttackRange += 3000;
        }
        // Recomputed from range instead of trusted. Only very long range units or padded plain
        // ranged attackers stay eligible, and a false value from InitializeType stays false.
        if ( EligibleForAutoRetreatBehavior )
        {
            EligibleForAutoRetreatBehavior = false;
            if ( AttackRange >= 20000 )
                EligibleForAutoRetreatBehavior = true;
            else if ( !ShotIsMelee &&
                BaseAttackPower > 0 &&
                ExplosionRange <= 0 &&
                AttackRange < 10000000 )
                EligibleForAutoRetreatBehavior = true;
        }

        if ( MovementCausesAbilityRechargeCounterToBeSetTo > 0 ||
            MovementCausesReloadTimeToBeSetToMax )
        {
            EligibleForAutoRetreatBehavior = false;
            EligibleForAutoFRDBehavior = false;
        }
        if ( AttackRange > 60000 ||
            NumberTractorBeams > 0 )
            EligibleForAutoRetreatBehavior = false;
        // For example, a padded range of 8000 gives an outer range of 10000, a guard outer range
        // of 24000, and with radius 40 an outer-and-radius of 10040.
        if ( AutoTargetsClosest )
            AttackRangeOuter = TargetSeekRange;
        else
            AttackRangeOuter = AttackRange + 2000; //just a little extra for end inclusion
        if ( AttackRangeOuter < 1500 )
            AttackRangeOuter = 1500;
        AttackRangeGuardOuter = AttackRangeOuter + 11000 + 3000;
        AttackRangeOuterAndRadius = AttackRangeOuter + LoneUnitRadius;

        // Values above 1,000,000 are copied unchanged. Multiplying sniper-scale ranges by five
        // could exceed the int range.
        if ( AttackRangeOuterAndRadius > 1000000 )
            AttackRangeOuterAndRadius5X = AttackRangeOuterAndRadius;
        else
            AttackRangeOuterAndRadius5X = AttackRangeOuterAndRadius * 5;

        AttackRangeQuarter = ( (FInt)AttackRange / 4 ).IntValue;

        // Melee and explode-on-contact units gather targets by how far they can travel, 200 ×
        // speed. Other armed units use half their range, and units with no range use 0.
        if ( ShotIsMelee || ExplosionsEqualsDeath )
        {
            AggregateTargettingInclusionRadius = 200 * BaseMoveSpeed;
            AggregateTargettingRollsCopiedLists = true;
        } else if ( AttackRange > 0 )
            AggregateTargettingInclusionRadius = AttackRange >> 1;
        else
            AggregateTargettingInclusionRadius = 0;

        AggregateTargettingIncludesAllOnPlanet = ( AttackRange > 10000000 );

        // Multiplies the radius, not its square, by PI and truncates. For example, radius 40 gives
        // about 125.
        BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = ( ( (FInt)LoneUnitRadius * Mat.PI ).ToInt() );

        LoneUnitRadiusTimes100 = LoneUnitRadius * 100;
        LoneUnitRadius2X = LoneUnitRadius + LoneUnitRadius;

        // Capped at 80, so large units shift by at most 80 per collision step while small ones
        // shift by their radius.
        CollisionShiftBy = LoneUnitRadius;
        if ( CollisionShiftBy > 80 ) 
            CollisionShiftBy = 80;

        // Only fills an unset radius. A value from InitializeType always wins over this chain, and
        // only the first matching rule applies.
        if ( CounterShooterRadius == 0 )
        {
            if ( FiresCounterMissiles )
                CounterShooterRadius = 6000;
            else if ( IsFiniteCounterPlatform ||
                MaxFiniteCounterMissiles > 0 ||
                MaxFiniteCounterLasers > 0 ||
                MaxFiniteCounterShells > 0 ||
                MaxFiniteCounterEnergyShots > 0 )
                CounterShooterRadius = FINITE_COUNTER_SHOOTER_RADIUS;
            else if ( FiresCounterDarkMatterFlares )
                CounterShooterRadius = 8000;
            else if ( FiresCounterSniperFlares )
                CounterShooterRadius = 4000;
            else if ( ReducesLazers )
                CounterShooterRadius = 1000;
            else if ( AttractsAllIncomingShots )
                CounterShooterRadius = 9000;
            else if ( AttractsAllIncomingMissiles )
                CounterShooterRadius = 9000;
            else if ( AttractsAllIncomingLasers )
                CounterShooterRadius = 9000;
            else if ( TachyonBeamRange > 0 && TachyonBeamRange < 100000 )
                CounterShooterRadius = TachyonBeamRange;
            else if ( TractorBeamRange > 0 )
                CounterShooterRadius = TractorBeamRange;
            else if ( MaxForceFieldRadius > 0 )
                CounterShooterRadius = MaxForceFieldRadius;
            else if ( GravitationalBeamRange > 0 )
                CounterShooterRadius = GravitationalBeamRange;
            else if ( CloakingBoostRange > 0 )
                CounterShooterRadius = CloakingBoostRange;

            // Starships that matched nothing still get a small radius of 300.
            if ( IsStarship && CounterShooterRadius == 0 )
                CounterShooterRadius = 300;
        }

        switch ( this.ShipType )
        {
            case ShipType.Golem:
            case ShipType.BrokenGolem:
                AIAutomaticallyAssistsConstruction = false;
                break;
        }

        // For example, range 2000 with a boost amount below 100000 gives 20² × PI, about 1256.
        // Amounts of 100000 or more use a fixed area of 1.
        if ( MunitionsBoostRange > 0 )
        {
            if ( MunitionsBoostAmount >= 100000 )
                BaseMunitionsBoostCircularArea = 1;
            else
            {
                FInt scaled = (FInt)MunitionsBoostRange / 100;
                BaseMunitionsBoostCircularArea = ( ( scaled * scaled * Mat.PI ).IntValue );
            }
        }

        if ( ShieldBoostRange > 0 )
        {
            FInt scaled = (FInt)ShieldBoostRange / 100;
            BaseShieldBoostCircularArea = ( ( scaled * scaled * Mat.PI ).IntValue );
        }

        // Guardian-class AI ships and beachheads cannot be insta-killed. This is set before the
        // cloak insta-kill and insta-kill level values that read it.
        switch ( this.ShipType )
        {
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.AIBeachhead:
            case ShipType.AISentinel:
                ImmuneToBeingInstaKilled = true;
                break;
            case ShipType.AIEye:
                break;
        }

        // Units with zero speed that do not teleport are allowed through wormholes. This step can
        // only set the flag to true, never to false.
        if ( BaseMoveSpeed == 0 && !UsesTeleportation )
            CanGoThroughWormholes = true;

        CanBeCloakingInstaKilled = ( HasCloaking &&
            !ImmuneToBeingInstaKilled &&
            !IsInvincible );

        // 1000 is used as a level no insta-killer is expected to reach, shielding immune or
        // invincible units.
        InstaKillShipLevel = ( !ImmuneToBeingInstaKilled && !IsInvincible ) ? ShipLevel : 1000;

        // The starship and spirecraft base value is applied first so the ShipType switch can
        // override it. Unlisted mobile types keep this 500.
        if ( IsStarship )
            CollisionPriority = 500;

        if ( IsSpirecraft )
            CollisionPriority = 500;

        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Force_Field:
            case ShipType.Command_Station_Core:
                CollisionPriority = 10000;
                break;
            case ShipType.RallyPost: CollisionPriority = 900; break;
            case ShipType.ZenithSiegeEngine: CollisionPriority = 840; break;
            case ShipType.EnclaveStarship:
            case ShipType.NeinzulCombatCarrier:
                // Enclave starships and Neinzul combat carriers get 875 only when they can never
                // be a minor faction. Otherwise they keep the earlier value.
                if ( MinorFactionStance == MinorFactionStance.NeverAMinorFaction )
                    CollisionPriority = 875;
                break;
            case ShipType.ZenithMedicFrigate: CollisionPriority = 845; break;

            case ShipType.Heavy_Defense:
            case ShipType.Transport:
            case ShipType.Golem:
                if ( BaseMoveSpeed <= 0 )
                    CollisionPriority = 10000;
                else
                    CollisionPriority = 800;
                break;

            case ShipType.Cloaker_Starship: CollisionPriority = 600; break;
            case ShipType.SpirecraftShieldBearer: CollisionPriority = 566; break;
            case ShipType.Shield: CollisionPriority = 533; break;
            case ShipType.SpireMaw:
            case ShipType.SpireBladeSpawner:
            case ShipType.Powerslaver:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTractorPlatform:
            case ShipType.TackleDroneLauncher:
                CollisionPriority = 500;
                break;
            case ShipType.Munitions: CollisionPriority = 200; break;
            case ShipType.Engineer: CollisionPriority = 100; break;
            case ShipType.Colony_Ship:
            case ShipType.Resource:
            case ShipType.Sensor:
            case ShipType.Advanced_Research:
            case ShipType.Launched_Missile:
                CollisionPriority = 50;
                break;
            default:
                if ( BaseMoveSpeed <= 0 )
                    CollisionPriority = 10000;
                break;
        }
        // Applied last, so the mobile repair station always ends at 850 whatever its ShipType.
        if ( this.Type == ForegroundObjectType.MobileRepairStation )
            CollisionPriority = 850;

        #region PLAYER SCORING
        // Foldouts score 1 and cannot be scrapped. A positive level uses the formula below. Level
        // 0 uses the fixed per-ShipType table.
        if ( IsFoldout )
        {
            CanScrap = false;
            BuildScore = 1;
            KillScore = 1;
        }
        else if ( ShipLevel > 0 )
        {
            // For example, level 3 gives 39 and 81, and a level 3 starship 234 and 486 before the
            // type and ship cap scaling.
            BuildScore = 13 * ShipLevel;
            KillScore = 27 * ShipLevel;
            if ( IsStarship )
            {
                BuildScore *= 6;
                KillScore *= 6;
            }

            #region POINT RESCALING
            switch ( this.ShipType )
            {
                case ShipType.Ion_Cannon:
                    BuildScore *= 6;
                    KillScore *= 6;
                    break;
                case ShipType.Heavy_Defense:
                case ShipType.Force_Field:
                    BuildScore *= 3;
                    KillScore *= 3;
                    break;
                case ShipType.Scout:
                    BuildScore = ( (FInt)BuildScore * FInt.FromParts( 0, 500 ) ).IntValue;
                    KillScore = ( (FInt)KillScore * FInt.FromParts( 0, 500 ) ).IntValue;
                    break;
            }

            // For example, with BaseShipCap at half of OldStandardShipCap, 234 becomes 117. A
            // result rounded to 0 is raised to 1 so the zero-score check below does not throw.
            if (BaseShipCap != 0)
            {
                if ( BuildScore != 0 )
                {
                    BuildScore = ( (FInt)BuildScore * ( (FInt)BaseShipCap / (FInt)OldStandardShipCap ) ).IntValue;
                    if ( BuildScore == 0 )
                        BuildScore = 1;
                }
                if ( KillScore != 0 )
                {
                    KillScore = ( (FInt)KillScore * ( (FInt)BaseShipCap / (FInt)OldStandardShipCap ) ).IntValue;
                    if ( KillScore == 0 )
                        KillScore = 1;
                }
            }
            #endregion
        }
        else
        {
            // Level 0 types get fixed scores only if their ShipType is listed. Any other type
            // keeps 0 and throws below.
            switch ( this.ShipType )
            {
                case ShipType.Remains:
                case ShipType.RallyPost:
                    BuildScore = 1;
                    KillScore = 1;
                    break;
                case ShipType.Mine:
                    BuildScore = 4;
                    KillScore = 12;
                    break;
                case ShipType.Constructor:
                case ShipType.Sensor:
                case ShipType.Science:
                case ShipType.SpireCivilians:
                case ShipType.MiningShip:
                    BuildScore = 11;
                    KillScore = 33;
                    break;
                case ShipType.FabricatorCore:
                case ShipType.FabricatorExperimental:
                case ShipType.FabricatorExperimentalStarship:
                case ShipType.CoreTurretController:
                    BuildScore = 1100;
                    KillScore = 3300;
                    break;
                case ShipType.Colony_Ship:
                case ShipType.Resource:
                case ShipType.Engineer:
                case ShipType.Command_Post:
                case ShipType.Transport:
                case ShipType.AIBeachhead:
                case ShipType.WormholeGuardPost:
                    BuildScore = 18;
                    KillScore = 73;
                    break;
                case ShipType.Gate:
                case ShipType.Advanced_Research:
                case ShipType.Asteroid:
                    BuildScore = 109;
                    KillScore = 356;
                    break;
                case ShipType.Command_Station:
                case ShipType.Heavy_Defense:
                case ShipType.Data_Center:
                case ShipType.Advanced_Factory:
                case ShipType.Launched_Missile:
                case ShipType.Force_Field:
                case ShipType.ResistanceFighter:
                    BuildScore = 203;
                    KillScore = 701;
                    break;
                case ShipType.Doomsday:
                case ShipType.BrokenGolem:
                    BuildScore = 1201;
                    KillScore = 3414;
                    break;
                case ShipType.Golem:
                    BuildScore = 8201;
                    KillScore = 16414;
                    break;
            }
            if ( IsSpirecraft )
            {
                BuildScore = 1103 * ShipLevel;
                KillScore = 3419 * ShipLevel;
            }
        }
        #endregion

        // Integer division with a floor of 1. For example, 39 becomes 3 and 5 becomes 0, which is
        // raised to 1.
        if ( CanUseNeinzulRegenerator || IsMercenaryShip )
        {
            if ( BuildScore != 0 )
            {
                BuildScore /= 10;
                if ( BuildScore == 0 )
                    BuildScore = 1;
            }
            if ( KillScore != 0 )
            {
                KillScore /= 10;
                if ( KillScore == 0 )
                    KillScore = 1;
            }
        }

        // Transportable types are mobile military ship types, starships and Experimental types,
        // except heroes and the fallen spire refugee ship. Guardians and sentinels are removed
        // right after.
        if ( ( DatabaseContent.MobileMilitaryShipTypes[(int)this.ShipType] ||
            IsStarship ||
            this.ShipType == ShipType.Experimental ) &&
            !IsHeroShip &&
            this.Type != ForegroundObjectType.FallenSpire_RefugeeShip )
            CanBeTransported = true;

        if ( this.ShipType == ShipType.Guardian ||
            this.ShipType == ShipType.AISentinel )
        {
            CanBeTransported = false;
        }

        if ( IsCapturedOnPlanetOwnershipChange || SwallowsEnemyShips ||
            ( ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0 ) )
            ImmuneToCamouflaging = true;

        // The swallow checks run in sequence, and each can only clear the flag. Any single failing
        // condition is enough.
        if ( CanBeSwallowed && !CanBeTransported )
            CanBeSwallowed = false;

        if ( SwallowsEnemyShips || TransportCapacity > 0 ||
            ( ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0 ) ||
            this.ShipType == ShipType.Guardian ||
            this.ShipType == ShipType.AISentinel )
            CanBeSwallowed = false;

        if ( !( BaseMoveSpeed > 0 ) )
            CanBeSwallowed = false;

        // Both scores must be nonzero for every initialized type. Zero values here would corrupt
        // score arithmetic, so the constructor throws naming the Type.
        if ( BuildScore == 0 )
            throw new Exception( "BuildScore not set for " + this.Type );
        if ( KillScore == 0 )
            throw new Exception( "KillScore not set for " + this.Type );

        // The two checks only log mismatches between direct placement and SelfBuildTime.
        // Construction continues either way.
        if ( BuiltViaDirectPlacement && SelfBuildTime <= 0 )
            UnityEngine.Debug.Log( "SelfBuildTime not set for " + this.Type + ", which IS built via direct placement." );
        if ( !BuiltViaDirectPlacement && SelfBuildTime > 0 )
            UnityEngine.Debug.Log( "SelfBuildTime set for " + this.Type + ", which is NOT built via direct placement." );

        #region DEFAULTS THAT CAN BE OVERRIDDEN

        // Immobile units get an engine health high enough that engine damage will not
        // realistically disable them.
        if ( BaseMoveSpeed == 0 )
            BaseEngineHealth = 200000000;

        if ( IsTurret || IsStarship )
            CanPauseProduction = true;
        // Structural ship types are pausable except the listed always-on Types. Other ship types
        // become pausable only as extended mobile military.
        switch ( this.ShipType )
        {
            case ShipType.Heavy_Defense:
            case ShipType.Engineer:
            case ShipType.Force_Field:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
                switch ( this.Type )
                {
                    case ForegroundObjectType.HarvesterExoShield:
                    case ForegroundObjectType.AttritionEmitter:
                    case ForegroundObjectType.RadarJammer:
                    case ForegroundObjectType.RadarJammerII:
                    case ForegroundObjectType.PlanetaryShieldBooster:
                    case ForegroundObjectType.PlanetaryShieldInhibitor:
                    case ForegroundObjectType.BlackHoleMachine:
                    case ForegroundObjectType.BlackHoleMachineNoAIP:
                    case ForegroundObjectType.NewPlanetaryArmorInhibitor:
                        CanPauseProduction = false;
                        break;
                    default:
                        CanPauseProduction = true;
                        break;
                }
                break;
            default:
                if ( IsExtendedMobileMilitary )
                    CanPauseProduction = true;
                break;
        }

        if ( IsStarship )
            IsImmuneToShotReflection = true;
        if ( this.ShipType == ShipType.Golem )
            IsImmuneToShotReflection = true;
        // GetIsImmune is called with this type as both sides. Any immunity it reports also grants
        // immunity to shot reflection.
        if ( GetIsImmune( this, this ) )
            IsImmuneToShotReflection = true;

        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Heavy_Defense:
            case ShipType.Astro_Train:
            case ShipType.Command_Post:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Command_Station_Core:
            case ShipType.Avenger:
            case ShipType.WormholeGuardPost:
                IsOmittedFromAttackStrengthExport = true;
                break;
        }

        // Ship modules without a force field become invincible and cannot be shield boosted. Force
        // field modules remain damageable.
        if ( this.ShipType == ShipType.ShipModule && !CreatesForceField )
        {
            IsInvincible = true;
            ImmuneToShieldBoosting = true;
        }

        if ( IsStarship || IsTurret )
            IsOmittedFromAttackStrengthExport = true;

        // Because of this rule, only extended mobile military can appear in the attack strength
        // export at all.
        if ( !IsExtendedMobileMilitary )
            IsOmittedFromAttackStrengthExport = true;

        if ( IsImmuneToTachyonBeams && HasCloaking )
            IsOmittedFromAttackStrengthExport = true;

        // Uses raw health before the /100 rescale. For example, 200,000,000 raw counts as
        // near-invulnerable here.
        if ( BaseMaxHealth >= 200000000 || IsInvincible )
            IsOmittedFromAttackStrengthExport = true;

        if ( this.ShipType == ShipType.Mine ||
            this.ShipType == ShipType.Remains )
            IsOmittedFromAttackStrengthExport = true;

        // Units that can never be auto-targeted are also immune to attrition.
        if ( !GetIsEverAutoTargetable() )
            ImmuneToAttrition = true;

        if ( RelativeShipLevel < 0 )
        {
            RelativeShipLevel = ShipLevel;
            if ( RelativeShipLevel > 0 )
            {
                if ( IsStarship || IsTurret )
                    RelativeShipLevel += 1;
                if ( RelativeShipLevel > 5 )
                    RelativeShipLevel = 5;
            }
        }
        #endregion
        // Runs after every other CanPauseProduction rule, so any non-starship with buy categories
        // ends up unpausable.
        if ( BuyCategories.Length > 0 && !IsStarship )
            CanPauseProduction = false;

        #region Cautious protection category flags by immunity
        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Command_Station_Core:
            case ShipType.WormholeGuardPost:
                IsGuardedUnit = true;
                break;
        }
        #endregion
        // Structural and utility ship types are immune to paralysis. Among all other ship types,
        // only starships and tractor beam units are.
        switch ( this.ShipType )
        {
            case ShipType.Constructor:
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Heavy_Defense:
            case ShipType.Mine:
            case ShipType.Gate:
            case ShipType.Sensor:
            case ShipType.Resource:
            case ShipType.Astro_Train:
            case ShipType.Force_Field:
            case ShipType.Launched_Missile:
            case ShipType.Data_Center:
            case ShipType.Doomsday:
            case ShipType.Transport:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.RallyPost:
            case ShipType.WormholeGuardPost:
                IsImmuneToParalysisAttacks = true;
                break;

            default:
                if ( IsStarship )
                    IsImmuneToParalysisAttacks = true;
                else if ( TractorBeamRange > 0 )
                    IsImmuneToParalysisAttacks = true;
                break;
        }

        // Mines and remains ignore forcefields both ways and cannot be protected. The
        // CanShootThroughForcefields value also clears AIAttacksForceFields later.
        switch ( this.ShipType )
        {
            case ShipType.Mine:
            case ShipType.Remains:
                CanMoveThroughForcefields = true;
                CanShootThroughForcefields = true;
                CanBeProtected = false;
                break;
        }

        if ( this.ShipType == ShipType.Remains )
            CanGive = false;

        switch ( this.ShipType )
        {
            case ShipType.Astro_Train:
            case ShipType.Golem:
                IsImmuneToBlackHoleMachines = true;
                break;
        }

        // Indexed by the integer value of Type. The Zenith check comes first, so a type marked in
        // both tables uses the green explosion.
        if ( DatabaseContent.IsZenithType[(int)this.Type] )
            SelfExplosionTypes = new ForegroundObjectType[] { ForegroundObjectType.ExplosionLargeGreen };
        else if ( DatabaseContent.IsSpireType[(int)this.Type] )
            SelfExplosionTypes = new ForegroundObjectType[] { ForegroundObjectType.ExplosionLargeBlue };

        if ( DropsOnDeath != ForegroundObjectType.None )
            IsImmuneToReclamation = true;

        // Radius 120 or more, or a force field ship type, makes the unit too large to translocate.
        if ( LoneUnitRadius >= 120 ||
            this.ShipType == ShipType.Force_Field )
            IsImmuneToTranslocation = true;

        if ( NumberTractorBeams > 0 )
        {
            DoesTryTractorBeams = true;
            IsImmuneToTractorBeams = true;
        }

        if ( RebuildsShips ||
            CleansUpRemains ||
            RepairsAllNearby ||
            EngineeringRange > 0 )
            AIHidesAtNearestCommandPost = true;
        if ( ShieldBoostRange > 0 ||
            MunitionsBoostRange > 0 ||
            CloakingBoostRange > 0 ||
            TachyonBeamRange > 0 ||
            RebuildsShips ||
            CleansUpRemains ||
            RepairsAllNearby ||
            EngineeringRange > 0 ||
            this.ShipType == ShipType.Command_Station ||
            this.Type == ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout ||
            SwallowsEnemyShips ||
            ExoShieldShipType != ShipType.None )
            DoesTryOtherFind = true;

        // Unarmed units are never dangerous. Armed mines, astro trains and remains are also
        // excluded.
        if ( !( BaseAttackPower > 0 ) )
            IsDangerousShip = false;
        else switch ( this.ShipType )
            {
                case ShipType.Mine:
                case ShipType.Astro_Train:
                case ShipType.Remains:
                    IsDangerousShip = false;
                    break;
            }

        // Four times the speed, including the +10 bump, must fit in the deceleration table. For
        // example, speed 40 needs at least 160 entries, or the constructor throws.
        if ( BaseMoveSpeed + BaseMoveSpeed + BaseMoveSpeed + BaseMoveSpeed > DatabaseContent.DecelerationRangeTable1.Length )
            throw new Exception( "DecelerationRangeTable too small for ship speed: " + BaseMoveSpeed + "!" );

        if ( AIUsesNonCombatTactics && this.ShipType == ShipType.Astro_Train )
            AIThreadNeverIssuesOrdersToThis = true;

        // Units with ongoing processing needs must stay active, so they are kept out of cold
        // storage.
        if ( AlwaysGetsProcessed ||
            EngineeringRange > 0 ||
            AIUsesNonCombatTactics ||
            IsRegenerator ||
            HasInterplanetaryEffect ||
            RebuildsShips ||
            RepairsAllNearby ||
            IsWarpGateReinforce ||
            IsWarpGateWave ||
            SpeedBoostCount > 0 ||
            TachyonBeamRange > 0 ||
            InstaKillsCloakedShips ||
            SwallowsEnemyShips )
            CanBePutInColdStorage = false;
        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Remains:
            case ShipType.Command_Station_Core:
            case ShipType.ShipModule:
            case ShipType.WormholeGuardPost:
                CanBePutInColdStorage = false;
                break;
        }
        switch ( this.Type )
        {
            case ForegroundObjectType.SpecialForcesCommandPost:
            case ForegroundObjectType.AstroTrainStation:
            case ForegroundObjectType.PlanetaryCloaker:
            case ForegroundObjectType.AttritionEmitter:
            case ForegroundObjectType.AITroopAccelerator:
            case ForegroundObjectType.AlarmPost:
            case ForegroundObjectType.AlarmPostSpecialForces:
            case ForegroundObjectType.GravityDrillStation:
            case ForegroundObjectType.AICoProcessor:
            case ForegroundObjectType.AIBarracks:
            case ForegroundObjectType.AICarrier:
            case ForegroundObjectType.AICarrierII:
            case ForegroundObjectType.AICarrierIII:
            case ForegroundObjectType.AICarrierIV:
            case ForegroundObjectType.AICarrierV:
            case ForegroundObjectType.SpireCivilianLeaderOutpost:
            case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
            case ForegroundObjectType.AstroTrainStationNoAIP:
                CanBePutInColdStorage = false;
                break;
        }

        if ( BaseAttackPower > 0
           && BaseMoveSpeed > 0
           && !IsScoutForListings
           && this.ShipType != ShipType.Launched_Missile
           && CanGoThroughWormholes )
            IsMilitaryUnitForSelection = true;
        if ( this.ShipType == ShipType.Golem )
            PatrolsAtRandomWhenNoTargets = true;

        if ( IsStarship && !IsRoamingEnclave && !IsPreservationWarden
            && !UsesAISubroutineLogic )
            PatrolsAtRandomWhenNoTargets = true;

        // Extended mobile military, other than roamers and guardians, use cold storage only while
        // guarding.
        if ( IsExtendedMobileMilitary && !BeginsAsPlanetaryRoamer && this.ShipType != ShipType.Guardian )
            IsColdStorageOnlyWhenGuard = true;

        // Checked against raw health, so 1,000,000,000 raw switches targetable units to
        // direct-only player targeting.
        if ( BaseMaxHealth >= 1000000000 && GetIsEverTargetable() )
            PlayerAutoTargetLevel = PlayerAutoTargetLevel.DirectOnly;

        // Runs after speed-based classifications, so a ship module's summary icon, mobile flags
        // and deceleration check used its original speed before it is set to 0 here.
        if ( this.ShipType == ShipType.ShipModule )
        {
            IsOmittedFromAttackStrengthExport = true;
            IsOmittedFromPlanetarySummaryGuide = true;
            IsImmuneToReclamation = true;
            ImmuneToBeingInstaKilled = true;
            IsImmuneToTractorBeams = true;
            IsImmuneToAreaOfEffectDamage = !CreatesForceField;
            IsImmuneToLineAttackDamage = !CreatesForceField;
            BaseMoveSpeed = 0;
            UsesShipCap = false;
            BaseCanBeRepaired = true;
        }

        if ( ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0 )
            CanReceiveConstructionAssistanceUnderFire = false;
        if ( this.ShipType == ShipType.Constructor )
            CannotBePlacedInIconGroup = true;

        if ( CreatesForceField )
        {
            IsImmuneToTractorBeams = true;
        }

        if ( AIHuntsHumanHomeCommandStations || UsesAISubroutineLogic )
            AIUniqueBehavior = true;

        if ( this.ShipType == ShipType.Command_Station )
        {
            RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;
            DisallowMultiPlace = true;
        }

        if ( HasCloaking && BaseMoveSpeed == 0 )
        {
            IsDestroyedWithConstructionOfEnemyCommandStation = true;
        }

        // The inner break only ends the scan of one category. The outer loop still visits the
        // remaining categories, though the result stays true once found.
        if ( IsEligibleForConstructionTemplates )
        {
            bool foundMatch = false;
            foreach ( BuyCategory category in buyCategoriesEligibleForConstructionTemplates )
            {
                List<ForegroundObjectType> subTypes = DatabaseContent.BuyCategories[(int)category].SubTypes;
                for ( int i = 0; i < subTypes.Count; i++ )
                {
                    if ( subTypes[i] == this.Type )
                    {
                        foundMatch = true;
                        break;
                    }
                }
            }

            if ( !foundMatch )
                IsEligibleForConstructionTemplates = false;
        }
        if ( this.ShipType == ShipType.ShipModule )
            OverridesAbsoluteAIPerPlanetShipCap = true;
        if ( this.ShipType == ShipType.ShipModule )
            ShouldNeverBeConsideredForCollisionChecks = true;

        // These roles and containers are never scrapped by the AI.
        if ( IsPreservationWarden ||
            IsRoamingEnclave ||
            this.ShipType == ShipType.ShipModule ||
            this.ShipType == ShipType.NeinzulHabitat ||
            TransportCapacity > 0 ||
            this.ShipType == ShipType.Barracks ||
            this.ShipType == ShipType.Carrier )
            AIWillNeverScrap = true;

        #region RELATED TO WHAT THE FALLEN SPIRE BONUS DID
        switch ( this.ShipType )
        {
            case ShipType.SurveyMarker:
            case ShipType.Shard:
            case ShipType.SurveyShip:
            case ShipType.SubspaceReceiver:
            case ShipType.RefugeeShip:
            case ShipType.RefugeeOutpost:
            case ShipType.SpireColonyShip:
            case ShipType.SpireCityFacility:
            case ShipType.SpireExoGalacticTransceiver:
                IsRelatedToFallenSpireSpecialLogic = true;
                break;
            case ShipType.SpireFrigate:
            case ShipType.SpireDestroyer:
            case ShipType.SpireCruiser:
            case ShipType.SpireBattleship:
            case ShipType.SpireDreadnought:
            case ShipType.SpireSuperDreadnought:
                // Spire warship types count for fallen spire logic only when they can be a minor
                // faction.
                if ( MinorFactionStance != MinorFactionStance.NeverAMinorFaction )
                    IsRelatedToFallenSpireSpecialLogic = true;
                break;
        }
        #endregion

        // Only armed, mobile units keep an event attack tier and sub-tier.
        if ( BaseAttackPower <= 0 || BaseMoveSpeed <= 0 )
        {
            EventAttackTier = EventAttackTier.None;
            EventAttackSubTier = EventAttackSubTier.None;
        }

        if ( ShouldGrantExperienceToPlayerForNearbyKills || IsHeroShip || this.SpecialModuleType.GetIsHeroType() )
            CanGive = false;

        if ( IsHeroShip || this.SpecialModuleType.GetIsHeroType() )
        {
            IsUnaffectedByNegativeEnergy = true;

            if ( !PrioritizesSpreadingAcrossTargets )
                ConcentratesSecondaryShots = true;
        }

        // Hero and corvette module types get fixed relative strength overrides. Other module types
        // keep the override from earlier steps.
        switch ( this.SpecialModuleType )
        {
            case SpecialModuleType.HeroSmall:
                OverrideRelativeStrengthInCaps = FInt.FromParts( 0, 91 );
                break;

            case SpecialModuleType.HeroLarge:
                OverrideRelativeStrengthInCaps = FInt.FromParts( 0, 250 );
                break;

            case SpecialModuleType.CorvetteSmall:
                OverrideRelativeStrengthInCaps = FInt.FromParts( 0, 25 );
                break;

            case SpecialModuleType.CorvetteLarge:
                OverrideRelativeStrengthInCaps = FInt.FromParts( 0, 100 );
                break;
        }

        // These flags let per-cycle code skip units that need none of the uncommon move,
        // next-cycle or target-list paths.
        HasExoticMoveCase =
            ( ShotIsBeamWeapon ||
              ShotIsRailgun ||
              SelfAttritionIfNotNearThisType != ForegroundObjectType.None ||
              ShotIsMelee ||
              ExplosionsEqualsDeath ||
              SelfDestructsAtGravLimit ) ||
             AutoScrapsAfterThisManySeconds > 0;
        HasExoticRunNextCycleCase =
            ( AICoordinatorPoints > 0 ||
              IsScout ||
              BaseKnowledgeProduction > 0 ||
              ShipAttachmentPoints != null ||
              TransportCapacity > 0 ||
              AutoCreatesOutsidePossibilities != null ||
              AutoCreatesShipsOfThisTechLevelForHybridHives != 0 ||
              UsesAISubroutineLogic ||
              BaseAbstractedAutoFactoryBuildPointsPerShip > 0 ||
              IsRoamingEnclave ||
              IsPreservationWarden ||
              IsRelatedToFallenSpireSpecialLogic ||
              ChasesAllHumanCommandStations ) ||
              this.ShipType == ShipType.ShipModule;
        HasExoticCheckForTargetListUpdateCase =
            ( ( ExplosionRange > 0 && !AutoTargetsClosest ) ||
              ( HasCloaking || ShotIsMelee || ExplosionsEqualsDeath ) ) ||
              MustBeManuallyTargeted;

        HasAnUncommonAutotargetingComparisonCase =
            ( ShotIsMelee ||
              ExplosionsEqualsDeath ||
              InstaKillsCloakedShips ||
              InstaKillsLowerShips ||
              AttackParalysisSeconds > 0 ||
              IsReclamator ) ||
            IsReprocessor;

        // The first matching rule in this chain sets the target sort mode. Engine damage outranks
        // paralysis, reclamation, insta-kill and area effect.
        if ( PrioritizesEngineDamage )
            TargetListSortingType = TargetListSortingType.PrioritizesEngineDamage;
        else if ( AttackParalysisSeconds > 0 )
            TargetListSortingType = TargetListSortingType.PrioritizesParalysisDamage;
        else if ( IsReclamator || IsReprocessor )
            TargetListSortingType = TargetListSortingType.Reclamator;
        else if ( InstaKillsLowerShips || InstaKillsCloakedShips )
            TargetListSortingType = TargetListSortingType.InstaKiller;
        else if ( ShotIsAreaOfEffect )
            TargetListSortingType = TargetListSortingType.AOE;
        else
            TargetListSortingType = TargetListSortingType.Normal;

        #region SHIP HULLS
        if ( CanShootThroughForcefields ) //as you might expect, includes the hackers
            AIAttacksForceFields = false;

        // A hull set by InitializeType is kept. The switch only fills a None hull, and turrets
        // always end as Turret.
        if ( this.HullType == HullType.None )
        {
            switch ( this.ShipType )
            {
                case ShipType.Lazer_Gatling:
                case ShipType.Deflector:
                case ShipType.Infiltrator:
                case ShipType.Autocannon:
                case ShipType.YounglingCommando:
                case ShipType.NeinzulLaserDrone:
                case ShipType.NeinzulNeedlerDrone:
                case ShipType.NeinzulMLRSDrone:
                case ShipType.NeinzulMissileDrone:
                case ShipType.BeamDrone:
                case ShipType.RailDrone:
                case ShipType.SpiderDrone:
                case ShipType.GravDrone:
                    HullType = HullType.Swarmer;
                    break;
                case ShipType.Raider:
                case ShipType.Sniper:
                case ShipType.Parasite:
                case ShipType.Plane:
                case ShipType.Teleport_Raider:
                case ShipType.Raid_Starship:
                case ShipType.YounglingFirefly:
                case ShipType.YounglingShrike:
                    HullType = HullType.UltraLight;
                    break;
                case ShipType.Cutlass:
                case ShipType.ZenithAutoBomb:
                case ShipType.ZenithChameleon:
                case ShipType.ZenithViralShredder:
                case ShipType.AcidSprayer:
                case ShipType.YounglingNanoswarm:
                case ShipType.TeuthidaDrone:
                case ShipType.GravityDrone:
                case ShipType.ImplosionDrone:
                case ShipType.ShredderDrone:
                    HullType = HullType.CloseCombat;
                    break;
                case ShipType.Fighter:
                case ShipType.Anti_Armor:
                case ShipType.Spider:
                case ShipType.Bulletproof:
                case ShipType.MicroFighter:
                case ShipType.Saboteur:
                case ShipType.NeinzulCombatCarrier:
                    HullType = HullType.Light;
                    break;
                case ShipType.MLRS:
                case ShipType.Teleport_Station:
                case ShipType.SentinelFrigate:
                case ShipType.ZenithParalyzer:
                case ShipType.ZenithMedicFrigate:
                case ShipType.TackleDroneLauncher:
                case ShipType.ZenithReprocessor:
                case ShipType.SpireCorvette:
                    HullType = HullType.Medium;
                    break;
                case ShipType.Tank:
                case ShipType.Bomber:
                case ShipType.Bomber_Starship:
                case ShipType.YounglingTiger:
                case ShipType.ZenithSiegeEngine:
                case ShipType.ZenithDevestator:
                    HullType = HullType.Polycrystal;
                    break;
                case ShipType.Shield:
                case ShipType.Fleet_Starship:
                case ShipType.ExperimentalStarship:
                case ShipType.Leech_Starship:
                case ShipType.SubroutineAvatar:
                case ShipType.EnclaveStarship:
                case ShipType.RefugeeShip:
                case ShipType.SpireFrigate:
                case ShipType.SpireDestroyer:
                case ShipType.SpireCruiser:
                case ShipType.SpireBattleship:
                case ShipType.SpireDreadnought:
                case ShipType.SpireSuperDreadnought:
                case ShipType.RiotStarship:
                case ShipType.SuperHybrid:
                case ShipType.FreeAgentMainShip:
                case ShipType.ProtectorStarship:
                    HullType = HullType.Heavy;
                    break;
                case ShipType.Alien_Starship:
                case ShipType.ZenithElectricBomber:
                case ShipType.ZenithMirror:
                case ShipType.ZenithPolarizer:
                case ShipType.ImpulseReactionEmitter:
                case ShipType.YounglingVulture:
                    HullType = HullType.Neutron;
                    break;
                case ShipType.Scout:
                case ShipType.Scout_Starship:
                    HullType = HullType.Scout;
                    break;
                case ShipType.Raptor:
                case ShipType.EtherJet:
                case ShipType.Vampire:
                case ShipType.Munitions:
                case ShipType.Cloaker_Starship:
                case ShipType.ShieldBooster:
                    HullType = HullType.Refractive;
                    break;
                case ShipType.Electric_Shuttle:
                case ShipType.ZenithBeamFrigate:
                case ShipType.YounglingWeasel:
                case ShipType.Launched_Missile:
                    HullType = HullType.Composite;
                    break;
                case ShipType.Cruiser:
                case ShipType.Dreadnought:
                case ShipType.ZenithBombardment:
                case ShipType.GrenadeLauncher:
                    HullType = HullType.Artillery;
                    break;
                case ShipType.Armored:
                case ShipType.Golem:
                case ShipType.BrokenGolem:
                    HullType = HullType.UltraHeavy;
                    break;
                case ShipType.ShipModule:
                    if ( CreatesForceField )
                        HullType = HullType.Structural;
                    else
                        HullType = HullType.Turret;
                    break;
                case ShipType.Command_Station:
                case ShipType.Command_Station_Core:
                    HullType = HullType.CommandGrade;
                    break;
                case ShipType.Remains:
                    HullType = HullType.Structural;
                    break;
            }
            if ( IsTurret )
                HullType = HullType.Turret;
            if ( HullType == HullType.None )
                UnityEngine.Debug.Log( "No Armor Type Defined For " + this.Type );
        }
        #endregion
        if ( MaxForceFieldRadius > 0 )
            CanReceiveConstructionAssistanceUnderFire = false;
        // Game settings can silence the death explosion sound per Type.
        if ( Game.Instance.GameSettings.GetDoesForegroundObjectTypeHaveExplosionSoundSuppressed( this.Type ) )
            MakesExplosionSoundOnDeath = false;
        if ( !BaseCanBeRepaired )
            BaseEngineHealth = 200000000;
        if ( AIEyeBehaviorType != AIEyeBehaviorType.None )
            CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = false;
        // Units that can never be auto-targeted do not count toward AI strength unless they gain
        // invincibility from core guard post protectors.
        if ( !GetIsEverAutoTargetable() && !AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist )
            CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = false;

        if ( BaseEnergyUse > MAX_ARMOR_PIERCING )
            UnityEngine.Debug.Log( this.Type.ToString()+" Energy use greater than 999999 -- inadvisable" );

        // Ship modules that can belong to a minor faction use no energy.
        if ( MinorFactionStance != MinorFactionStance.NeverAMinorFaction && this.ShipType == ShipType.ShipModule )
        {
            BaseEnergyUse = 0;
        }

        if ( IsFoldout || EnclosureRelatedType != ForegroundObjectType.None || this.ShipType == ShipType.Remains )
            IsOmittedFromReferenceComparison = true;
        // For example, 10 becomes 5 and 9 becomes 4. Values of 4 or less, including the default
        // -1, stay as they are.
        if ( SelfBuildTime > 4 )
            SelfBuildTime /= 2;

        // Unarmed types with no override and no irreplaceable value get zero relative strength, so
        // they weigh nothing in cap calculations.
        if ( BaseAttackPower <= 0 &&
            OverrideRelativeStrengthInCaps == (FInt)( -1 ) &&
            IrreplaceableRelativeValue <= 0 )
            OverrideRelativeStrengthInCaps = Mat.Zero;

        #region GIANT CONSTANT NUMBER RESCALE ALLOWING US TO SCALE UP ROOM FOR MORE HIGH PRECISION BATTLE EVENTS
        // Each positive magnitude is divided by 100 with a floor of 1. For example, 250 becomes 2
        // and 50 becomes 0, which is raised to 1; zero and negative values stay as they are. All
        // raw-value thresholds above must run before this step.
        if ( !DoNotDoDivideBy100Rescale )
        {
            if ( BaseMaxHealth >= 1 )
            {
                BaseMaxHealth /= 100; if ( BaseMaxHealth <= 0 )
                    BaseMaxHealth = 1;
            }
            if ( BaseStartingHealth >= 1 )
            {
                BaseStartingHealth /= 100; if ( BaseStartingHealth <= 0 )
                    BaseStartingHealth = 1;
            }
            if ( MinRegenerationHealth >= 1 )
            {
                MinRegenerationHealth /= 100; if ( MinRegenerationHealth <= 0 )
                    MinRegenerationHealth = 1;
            }
            if ( SelfAttritionHealthAmount >= 1 )
            {
                SelfAttritionHealthAmount /= 100; if ( SelfAttritionHealthAmount <= 0 )
                    SelfAttritionHealthAmount = 1;
            }
            if ( BaseAttackPower >= 1 )
            {
                BaseAttackPower /= 100; if ( BaseAttackPower <= 0 )
                    BaseAttackPower = 1;
            }
            if ( ReplicatesAtBuildPointCount >= 1 )
            {
                ReplicatesAtBuildPointCount /= 100; if ( ReplicatesAtBuildPointCount <= 0 )
                    ReplicatesAtBuildPointCount = 1;
            }
            if ( MineDamage >= 1 )
            {
                MineDamage /= 100; if ( MineDamage <= 0 )
                    MineDamage = 1;
            }
            if ( ExplosionAfterDeathPower >= 1 )
            {
                ExplosionAfterDeathPower /= 100; if ( ExplosionAfterDeathPower <= 0 )
                    ExplosionAfterDeathPower = 1;
            }
            if ( ExplosionAfterDeathPerUnitMaximum >= 1 )
            {
                ExplosionAfterDeathPerUnitMaximum /= 100; if ( ExplosionAfterDeathPerUnitMaximum <= 0 )
                    ExplosionAfterDeathPerUnitMaximum = 1;
            }
            if ( BaseArmorRating >= 1 )
            {
                BaseArmorRating /= 100; if ( BaseArmorRating <= 0 )
                    BaseArmorRating = 1;
            }
            if ( BaseArmorPiercing >= 1 )
            {
                BaseArmorPiercing /= 100; if ( BaseArmorPiercing <= 0 )
                    BaseArmorPiercing = 1;
            }
        }
        #endregion

        #region STRENGTH
        // Strength is computed after the rescale, so it sees the reduced magnitudes. The second
        // call overwrites StrengthComputationType with the value from the mark-ignoring
        // computation.
        BaseStrength = ComputeStrength( true, out StrengthComputationType );
        BaseStrengthIgnoringMark = ComputeStrength( false, out StrengthComputationType );
        // Derived after both strength values are set, since it depends on the mark-ignoring
        // result.
        BaseNumberThatFitInOneStrengthIgnoringMark = GetNumberThatFitInOneStrengthIgnoringMark();
        #endregion

        // Runs last, after every derived field is final.
        ComputeUnitScaleAlternates();
    }
    #endregion
}
