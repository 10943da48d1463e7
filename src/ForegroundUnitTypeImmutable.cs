using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundUnitTypeImmutable
{
    public ForegroundObjectType Type;
    public ForegroundObjectType EnclosureRelatedType;
    /// <summary>
    /// Plain string field; it is null until assigned.
    /// </summary>
    public string TypeName;

    #region ShipType Information
    //ship data
    public ShipType ShipType;
    public string ShipTypeName;
    public ShipType IntelShipTypeEnemyTeam;
    public ShipType IntelShipTypeMyTeam;

    //move data
    public int BaseMoveSpeed;

    public int AttritionDamagePerSecond;
    /// <summary>
    /// FInt is the fixed-point number type used here instead of float.
    /// </summary>
    public FInt FeedbackAmplificationMultiplier;
    #endregion

    #region Attacking
    public int BaseAttackPower;
    public int AttackRange;
    /// <summary>
    /// Stored separately from AttackRange rather than worked out each time it is read, so it must
    /// be kept in step with AttackRange whenever that changes.
    /// </summary>
    public int AttackRangeQuarter;
    public int AttackRangeOuter;
    public int AttackRangeGuardOuter;
    /// <summary>
    /// Stored rather than computed on each read, so it must be kept in step with AttackRangeOuter
    /// and the unit radius.
    /// </summary>
    public int AttackRangeOuterAndRadius;
    /// <summary>
    /// Stored next to AttackRangeOuterAndRadius; the two must change together.
    /// </summary>
    public int AttackRangeOuterAndRadius5X;
    public int AggregateTargettingInclusionRadius;
    public int DamageMultiplierOnEnemyPlanets;
    public int MovementCausesAbilityRechargeCounterToBeSetTo;
    public bool ShouldSetOnCreation_MovementCausesAbilityRechargeCounterToBeSetTo;
    public bool MovementCausesReloadTimeToBeSetToMax;
    public bool AggregateTargettingIncludesAllOnPlanet;
    public bool AggregateTargettingRollsCopiedLists;
    #endregion

    #region Boolean
    public bool CanSetGatherPoint;
    public bool CanNotSetGatherPointDespiteBuyMenu;
    public bool BaseCanBeRegenerated;
    public bool MakesExplosionSoundOnDeath;
    public bool EffectsLostBuiltAndScore;
    public bool PlayersSkipAttackingIfLowPower;
    public bool PlayersSkipAttackingIfHasNotBeenAngered;
    public bool PlayersSkipAttackingIfHasNotBeenAngeredAndIsGuarding;
    public bool ChecksForAutomaticFreeUpgrading;
    public bool SpeedDoesNotScaleUpWithCombatStyle;
    /// <summary>
    /// When true, the speed must not change anywhere after type setup.
    /// </summary>
    public bool SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType;
    public bool StartWithRandomRotation;
    #endregion

    #region AttackingRange
    public int TargetSeekRange;
    public int RetreatRange;
    #endregion
    
    #region Engine
    public bool IsMassiveShip;
    public bool EligibleForAutoRetreatBehavior;
    public bool EligibleForAutoFRDBehavior;
    public bool DoesNotPreferMobileTargetsInFRD;
    public List<ShipType> AbsolutelyPrefersTheseTargetShipTypesIfAvailable;
    public int BaseAttackRechargeSeconds;
    public int AbilityRechargeSeconds;
    public int PlanetOnlyNuclearExplosionAfterSeconds;
    public bool AttackIncreasesAsTargetHealthPercentGoesDown;
    #endregion

    #region Hitbox
    /// <summary>
    /// Private, with no access modifier, so only code inside this class can read it.
    /// </summary>
    bool LoadColorMask;
    public int LoneUnitRadius;
    /// <summary>
    /// Must be kept in step with LoneUnitRadius, since this field does not update by itself.
    /// </summary>
    public Circle LoneUnitRadiusCircle;
    /// <summary>
    /// Stored separately, so it must be updated whenever LoneUnitRadius changes.
    /// </summary>
    public int LoneUnitRadius2X;
    /// <summary>
    /// Stored separately from LoneUnitRadius; update both together.
    /// </summary>
    public int LoneUnitRadiusTimes100;
    public int CollisionShiftBy;
    public int ClosesAttackDistanceTo;
    #endregion

    #region Health
    public int BaseArmorRating;
    public HullType HullType;
    public bool IsHumanWarpGate;
    public int ParalyzesCreatedShipsFromQueueForSeconds;
    public int BaseMaxHealth;
    public bool UsingCapHealthBalanceComputation;
    public int MinRegenerationHealth;
    public int BaseStartingHealth;
    public int MineDamage;
    #endregion

    #region Score
    public int BuildScore;
    public int KillScore;
    public int KillNegativeAIProgression ; 
    public int PositiveAIProgressionOnDeath;
    public int PositiveAIProgressionOnDeathAIOnly;
    public int AIPFloorIncreaseOnDeathIfNonLazyAI;
    public int TriggersExoOfThisBudgetOnDeathIfNonLazyAI;
    public int TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI;
    public int OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn;
    public int OnDeathAIPIncreaseIfSharkPlotIsOn;
    public int OnDeathSharkPointIncreaseIfSharkPlotIsOn;
    public int BasePositiveAIProgressionOnMetamorphosis;
    public int AIReinforceBonus;
    public bool OnlyAppliesAIReinforceBonusOnceForThisType;
    public bool IsMercenaryShip;
    #endregion

    #region Transport
    public int TransportCapacity;
    public int TransportUnloadsPerGameSecond;
    public bool TransportUnloadsShipsAtHalfReloadTimeInsteadOfFull;
    public bool CannotScrapOnEnemyPlanet;
    public int EngineeringRange;
    public int SecondaryEngineeringRange;
    #endregion

    #region MarkNiche
    public int ShipLevel;
    public bool DoNotScaleShipCapByShipLevel;
    public int RelativeShipLevel;
    public int ModuleTechLevel;
    public bool RequiresConstructionModuleFactory;
    public GameImage NicheImage;
    public int NicheImageYOffsetOnFullsize;
    public InvisibleSummaryGroup InvisiblePlanetarySummaryGroup;
    public string ButtonText;
    public bool CanBeTransported;
    public bool CanBeSwallowed;
    public bool NicheImageIsUnique;
    public bool ShowIconOnIntelSummary;
    public bool InterferesWithSupply;
    public bool OmitMarkNumerals;
    public bool UseMaturityToPickMarkNicheIcon;
    #endregion

    //calc data
    public bool AIAlwaysChoosesStronglyDefendedTarget;
    public bool AITreatsCommandStationAsHighestPriority;
    public bool AIUniqueBehavior;
    public bool AIProvidesExternalInvincibilityForAICommandStations;
    public bool AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist;
    public bool AIDoNotAttackIfItCanHitYou;
    public bool BlocksShipsFromEnteringTransport;
    public int AIStrongestAgainstPriority;

    public bool RequiresSupply;
    public bool RequiresSupplyToOperate;
    /// <summary>
    /// An FInt rate, applied per wormhole hop.
    /// </summary>
    public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply;
    public bool CanScrap;
    public bool ShouldCauseDoubleConfirmationOfScrapping;
    public bool ScrapsInefficiently;
    /// <summary>
    /// Fixed-point FInt value.
    /// </summary>
    public FInt SalvageEfficiency;
    public bool CanGive;
    public bool IsUnaffectedByNegativeEnergy;
    public bool CanPauseProduction;
    public bool CannotBePausedEvenWhileSelfBuilding;
    public bool AIWaitsForOtherShips;
    public bool AIUsesGroupMove;
    public int IrreplaceableRelativeValue;
    public bool IsIrreplaceableOnlyIfAIHasLocalSuperiority;
    public bool AIAttacksForceFields;
    public bool AIHuntsHumanHomeCommandStations;
    public bool SendsChatMessageOnCreation;

    public int AIHuntsHumanHomeCommandStationsIfTransportingMoreThan;
    public bool AIWillNeverScrap;
    public bool OverridesAbsoluteAIPerPlanetShipCap;
    public bool AutomaticallyDiesIfProtectingNothingAndNotOnAIPlanet;
    public int AICoordinatorPoints;
    public AICoordinatorType AICoordinatorType;
    public bool UsesAISubroutineLogic;
    public AISubroutineType DefaultSubroutine;
    public bool IsEligibleForConstructionTemplates;
    public ForegroundObjectAnimator Animator;
    public Circle FarZoomCircle;
    public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections;
    public bool IsChampionOrNebulaUnitThatShouldCheckTryAssistEvenWithOrders;
    public bool IsStackedOnPriorBuyEntry;
    public bool PrioritizesEngineDamage;
    public bool PrioritizesSpreadingAcrossTargets;
    public bool AlwaysUsesFocusFire;
    public bool IsTurret;
    public bool IsStarship;
    public bool IsTriangleOrBonusFleetShip;
    public bool IsNonTriangleBonusFleetShip;
    public bool IsUnableToHitFleetShips;
    public bool IsUnableToHitNonStarships;
    public bool DoesSplashDamageToAllEnemyUnitsUnderHitForcefieldNet;
    public bool ImmuneToPlasmaSiegeSplashDamage;
    public bool IsMajorWeapon;
    public bool IsSpirecraft;
    public bool IsSpireFleetShip;
    public bool IsEligibleForHomogenousWave;
    public bool PatrolsAtRandomWhenNoTargets;
    public bool DoesNotMoveToPursueUnlessOrderGivenByPlayer;

    #region Resources
    public int BaseEnergyProduction;
    public int BaseEnergyUse;
    public int ShadowCapacitorCost;
    public bool UsesLessEnergyInLowPowerMode;
    public bool IsActuallyFreeToBuild;
    public int BaseMetalProduction;
    public int BaseMetalCost;
    public int BaseOtherMetalProduction;
    public int BaseOtherMetalCost;
    public int BaseKnowledgeProduction;
    public bool UsesSpireArchiveKnowledgeProductionRules;
    #endregion

    #region Build
    public bool IsActuallyInstantBuild;
    public int SelfBuildTime;
    public bool RegenHappensPerFrameInsteadOfPerSecond;
    public int BaseRegenPerSecond;
    /// <summary>
    /// Stored separately from BaseRegenPerSecond, so the two must change together.
    /// </summary>
    public int BaseRegenPerSecond10X;
    public int BaseGetsEatenPerSecond;
    public int BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
    public int BaseMunitionsBoostCircularArea;
    public int BaseShieldBoostCircularArea;
    public int BaseAutoCreateAtBuildPointCount;
    public bool GainsBuildPointsWhenTakesDamage;
    public bool DoesAutoCreationEvenInAbsenceOfEnemyUnits;
    public bool OnlyIncrementsBuildPointsWhenOnAlertedPlanet;
    public bool PassesTargetListToAutoCreatedUnits;
    public int AutoScrapsAfterThisManySeconds;
    public ForegroundObjectType OnScrap_ContributesHealthTo;
    public int OnDeath_DoesThisManyAutoCreationCyclesImmediately;
    public int BaseAbstractedAutoFactoryBuildPointsPerShip;
    public int BaseAbstractedAutoFactoryMaxShipsQuasiStored;
    public int BaseAbstractedAutoFactoryMinimumShipsForSpawn;
    public bool IsFastDroneLauncher;
    public int InternalRegenSecondsToTake;
    public bool RegenOnlyHappensOnHigherMarkAIWorlds;
    public bool RegenOnlyHappensOnHumanWorlds;
    public bool RequiresFriendlyPlanetWithSupplyToRegen;
    public bool SelfAttritionOnlyHappensWhenNotInLowPower;
    public bool SelfAttritionAcceleratesWhenTractorsOrBeamsAreActive;
    #endregion

    /// <summary>
    /// Private, so other classes must go through this class to reach it.
    /// </summary>
    private int NumberSecondaryShots;
    public int GainsOneSecondaryShotPerThisManyCarrierListEntries;
    public int GainsOneSecondaryShotPerThisManyTransportedUnits;
    public FInt EmissionDelayBetweenSecondaryShots;

    #region SpecialAbilities
    public int NumberTractorBeams;
    public int GravitationalBeamRange;
    public int GravitationalBeamMaxSpeed;
    /// <summary>
    /// Static, so this factor is shared by all unit types rather than held per type; setting it for
    /// one type changes it for every type.
    /// </summary>
    public static int RebalanceFactor_GravityDilutionFactor;
    /// <summary>
    /// The flag name states an 18.75% reduction.
    /// </summary>
    public bool ReducesEnemySpeedByEighteenPointSevenFivePercent;
    /// <summary>
    /// The flag name states a 37.5% reduction.
    /// </summary>
    public bool ReducesEnemySpeedByThirtySevenPointFivePercent;
    /// <summary>
    /// The flag name states a 50% reduction.
    /// </summary>
    public bool ReducesEnemySpeedByFiftyPercent;
    public bool IncreasesAllySpeedByOneHundredPercent;
    public bool IncreasesAllySpeedByTwoHundredPercent;
    public bool PreventsEnemyTeleportation;
    public bool PreventsAllTeleportation;
    public int InvisibilityCloakTimer;
    public int TractorBeamRange;
    public bool TractorBeamsDoParalysisDamage;
    public int TachyonBeamRange;
    public int MunitionsBoostRange;
    public int SimultaneousMunitionsBoostCap;
    public FInt MunitionsBoostAmount;
    /// <summary>
    /// Static, so every type shares this one value; it is the constant 0.6 converted to the
    /// fixed-point FInt.
    /// </summary>
    static FInt StandardStarshipMaximumPersonalMunitionsBoost = (FInt).6;
    public FInt MaximumPersonalMunitionsBoost;
    public int ShieldBoostRange;
    public int CloakingBoostRange;
    public bool HasSuperCloakingBooster;
    public bool ReflectsIncomingAttacks;
    public bool ImmuneToRadarDampening;
    public bool ImmuneToGravity;
    public bool ImmuneToSpeedBoosting;
    public bool ImmuneToAttrition;
    public bool AIIsActiveGuard;
    public int SpeedBoostCount;
    public int NumberShipsInExport;
    public int ExplosionRange;
    public int ExplosionAfterDeathRange;
    public int TachyonSecondsOnDeath;
    public int AttackParalysisSeconds;
    public bool ShotsResetAttackRecharge;
    public int AreaOfEffectPlanetChargeTime;
    public AreaOfEffectStaggerType AreaOfEffectPlanetChargeStaggerType;
    public ForegroundObjectType SelfAttritionIfNotNearThisType;
    public ForegroundObjectType CanSpawnShipsAtIntragalacticWarpGate;
    public int SelfAttritionHealthAmount;
    public bool IsSelfAttritionPreventer;
    public Expansion AssociatedExpansion;
    #endregion

    #region ForegroundObjectType
    public ForegroundObjectType[] SelfExplosionTypes;
    public ForegroundObjectType ExplosionType;
    public ForegroundObjectType ExplosionAfterDeathType;
    public ForegroundObjectType SimulationType;
    public ForegroundObjectType LoadedNameType;
    public ForegroundObjectType LoadedDescriptionType;
    public ForegroundObjectType LoadedCloseZoomImageType;
    public ForegroundObjectType NameAddendumTextType;
    public ForegroundObjectType BuildLimitedToType;
    public ForegroundObjectType MustBeBuiltOnAndConsumes;
    public string DescriptionSuffix;
    public int BuildLimitedToCount;
    #endregion

    public MinorFactionStance MinorFactionStance;
    public SplinterFactionType SplinterFactionType;
    public bool CannotBeNonMinorFaction;
    public bool AutoBuildsLimitedToTypeWhenComplete;
    public bool MustNeverBeAbleToFreeAIShips;
    public bool IsUnhittableByShipsThatShouldNotFreeAIShips;
    public bool IsUnhittableByShipsThatCannotHitFleetShips;
    public bool IsUnableToHitTractorImmuneShips;

    #region ProductionAndRepair
    public FInt BuildRateForNormalQueueProduction;
    public FInt RepairBoostRate;
    public FInt BuildAssistBoostRate;
    public bool AIAutomaticallyAssistsConstruction;
    public bool ShouldNotBeAutoAssistedDuringSelfBuilding;
    public bool BuildQueueShouldObeyGarrisonConstraints;
    #endregion

    #region AdvancedCalc
    public bool HasWarpDetection;
    public bool HasAdvancedWarpDetection;
    public bool IsInvincible;
    public bool DoesNotCareWhetherAPotentialTargetIsLowPower;
    public bool ShowMinimumHoverInfo;
    #endregion
    
    public bool BuiltViaDirectPlacement;
    public bool CanAutoPlaceAtPlanet;
    /// <summary>
    /// No access modifier, so this field is private to this class.
    /// </summary>
    PlayerAutoTargetLevel PlayerAutoTargetLevel;
    public bool CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength;
    public bool ImmuneToMunitionsBoosting;
    public bool ImmuneToShieldBoosting;
    public bool IsGeneralLowPriorityTarget;
    public bool VeryLowPriorityTarget;
    public bool VeryLowPriorityTargetToChivalricAI;
    public bool AILowPriorityTarget;
    public bool IsAllProcessingSkipped;
    public bool IsSkippedFromEnemyUnitChecking;
    public bool UsesBasicSavegameFormat;

    #region SilentProperties
    public bool IsReclamator;
    public bool IsReprocessor;
    public bool IsOverloader;
    public bool IsZombieReclamator;
    public bool IsUnableToHitNonReclaimableShips;
    public bool IsUnableToHitNonMobileMilitary;
    public bool IsUnableToHitCoreShips;
    public bool IsUnableToHitHeroShips;
    public bool IsVampire;
    public bool IsRegenerator;
    public bool AlwaysDiesWhenProvidingRegeneration;
    public bool HasInterplanetaryEffect;
    public bool SkipFarZoomColorization;
    public bool RepairsAllNearby;
    public bool RepairsAndAssistsForFree;
    public int SimultaneousRepairCap;
    public bool HasMineAvoidance;
    public bool MovesLikeACow;
    public bool UsesTeleportation;
    public bool UsesAdvancedTeleportation;
    public bool AIAlwaysStrikeStrongestAgainst;
    public bool AIUsesBullheadedTargeting;
    public int BullheadedTargetingValue;
    public bool AIIgnoresInMiddleOfLargeBattle;
    public bool AIIgnoresExceptAsTargetOfOpportunity;
    public HackerType HackerType;
    public bool CanBeDestroyedBySabotage;
    public bool HasCloaking;
    public bool LosesCloakingWhenFriendlyCommandStationDies;
    public bool IsAbsolutelyPositivelyAlwaysCloaked;
    public int CloakingBoosterCount;

    public bool IsOmittedFromAttackStrengthExport;
    public bool IsOmittedFromReferenceComparison;
    public bool IsOmittedFromPlanetarySummaryGuide;
    public bool IsInvisibleToTechPrototypeSelection;
    public bool IsSkippedInStrongWeakXML;

    public bool IsImmuneToTractorBeams;
    public bool IsImmuneToTachyonBeams;
    public bool IsImmuneToReclamation;
    public bool CanUseNeinzulRegenerator;
    public bool IsImmuneToParalysisAttacks;
    public bool CanMoveThroughForcefields;
    public bool CanShootThroughForcefields;
    public bool IsImmuneToMissiles;
    public bool IsImmuneToDarkMatter;
    public bool IsImmuneToAntimatterBombs;
    public bool IsImmuneToSnipers;
    public bool IsImmuneToBlades;
    public bool IsImmuneToFusionCutter;
    public bool IsImmuneToMassDriver;
    public bool IsImmuneToArtillery;
    public bool IsImmuneToAreaOfEffectDamage;
    public bool IsImmuneToWarheadDamage;
    public bool IsImmuneToImmunityToAreaOfEffectDamage;
    public bool IsImmuneToLineAttackDamage;
    public bool IsImmuneToShotReflection;
    public bool IsImmuneToNuclearExplosions;
    public bool IsImmuneToBlackHoleMachines;
    public bool IsImmuneToTranslocation;
    public bool CanShootAOEImmuneTargetsDirectly;
    public bool IsSelfDamaging;
    /// <summary>
    /// Only takes effect together with IsSelfDamaging.
    /// </summary>
    public bool SelfDamageShouldDestroyUnit;
    /// <summary>
    /// Only takes effect together with IsSelfDamaging.
    /// </summary>
    public bool SelfDamageShouldDoExactly50PercentPlusOneOfMaxHealthToUnit;
    #endregion

    public bool IsGuardedUnit;
    public bool CanBeIssuedPlayerCommands;
    public bool CanBeProtected;
    public bool AbsorbsEMPs;
    public bool ImmuneToEMPs;

    #region EMP
    public int EMPSecondsOnDeath;
    public int EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly;
    public bool NukePlanetOnWormholeEmergeEnemyOnly;
    #endregion

    public bool SpawnsShipsOnDeath;
    public bool SpawnsResourcesOnDeath;
    public bool ExplosionsEqualsDeath;
    /// <summary>
    /// A long rather than an int, so this power can go past the int maximum of 2,147,483,647.
    /// </summary>
    public long ExplosionAfterDeathPower;
    public int ExplosionAfterDeathPerUnitMaximum;
    public bool ExplosionAfterDeathDestroysSalvage;
    public bool ExplosionAfterDeathPrefersToughestTargets;
    public bool ExplosionsEqualsDeathHurtsFriendly;
    public bool SelfDestructsAtGravLimit;
    public bool CannotBeRebuiltWithoutCommandStation;
    public bool IsDestroyedWhenNoGuardPosts;
    public bool IsDestroyedWithCommandStation;
    public bool DescriptionIncludesAIBonusTypesFromThisPlanet;
    public bool ProtectsCoreAIGuardPosts;
    public bool AllAreDestroyedWhenAnyAreDestroyed;
    public bool LastIsDestroyedWhenOnlyOneRemains;
    public bool IsInvulnerableExceptInPresenceOfEnemyCommandStation;
    public bool IsDestroyedWithConstructionOfEnemyCommandStation;
    public int NuclearExplosionLevelOnDeath;
    public bool IsCapturedOnPlanetOwnershipChange;
    public HackerType DiesOnPlanetOwnershipChangeIfNotHackedWith;
    public bool ReplicatesForEachHumanPlayerWhenCaptured;
    /// <summary>
    /// Read-only reference: the list object itself cannot be replaced after construction, but its
    /// contents can still be changed, so code sharing this type still sees any edits.
    /// </summary>
    public readonly List<Pair<TechType, ForegroundObjectType>> FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured;
    public ForegroundObjectType FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace;
    public int OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds;
    public bool IsFoldout;
    public bool InstaKillsLowerShips;
    public bool InstaKillsCloakedShips;
    public bool InstaKillsWarheads;
    public bool ShouldNotContributeKillsToDarkSpire;
    public bool UnlocksShipTypeOnCapture;
    public int KnowledgeGainOnCapture;
    public int AlternateChampionUnlockMagnitudeOnCapture;

    #region CalcData
    public bool CanGuard;
    public bool BeginsAsPlanetaryRoamer;
    public int BaseArmorPiercing;
    public int ArmorDamageStrength;
    public int RadarDampeningRange;
    public bool IsWarpGateWave;
    public bool IsWarpGateReinforce;
    public bool IsWarpJammer;
    public bool IsAtBottom;
    public bool IsOmittedFromControlGroupSelection;
    public bool AIUsesNonCombatTactics;
    public bool AIThreadNeverIssuesOrdersToThis;
    public bool AIClosesOnTargets;
    public bool BaseCanBeRepaired;
    public FInt RepairCostMultiplier;
    public bool MustBeManuallyTargeted;
    public bool CanGoThroughWormholes;
    public bool MinorFactionCanGoThroughWormholes;
    public bool MinorFactionGetsDistractedInFRD;
    public bool AlwaysDoesAtLeastOneDamage;
    /// <summary>
    /// Compile-time constant; uses are baked into callers when they compile, so changing it means
    /// rebuilding everything that reads it.
    /// </summary>
    public const int MAX_ARMOR_PIERCING = 999999;
    public bool IsHalfHeightFarZoom;
    public int FarZoomCircleSize;
    public bool IsScout;
    public bool IsScoutForListings;
    public bool RespondsToBraveScoutControl;
    public bool RespondsToBraveCloakerStarshipsControl;
    public bool RespondsToBraveEnclaveStarshipsControl;
    public bool RespondsToBraveMobileSpaceDockControl;
    public bool IsMilitaryUnitForSelection;
    public bool EvadeAtWormholeEnds;
    public bool IsBlind;
    public bool DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility;
    public bool IsInGeneralShipCount;
    public bool IsOfficialMobileMilitary;
    public bool IsExtendedMobileMilitary;
    public bool IsUnofficialMobileMilitary;
    public SummaryIconType SummaryIconType;
    public bool ConcentratesSecondaryShots;
    public bool CollidesWithDestination;
    public bool IsCapturableBad;
    public bool IsCapturableGood;
    public bool CreatesEventFlareAlways;
    public bool CreatesEventFlareIfMinorFaction;
    public bool IsCapturableOnePerPlanet;
    public bool UsesCamouflageWhenNotMoving;
    public bool ImmuneToCamouflaging;
    public bool ImmuneToCloaking;
    public bool IsMinorFactionSelectable;
    public bool SkipDetailsExceptOfFirstIconInPlanetarySummary;
    public bool SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary;
    public int EngineDamageStrength;
    public FInt EngineDamagePercentFloor;
    public int BaseEngineHealth;
    public int ReplicatesAtBuildPointCount;
    public FInt ReplicationHealthMultiplier;
    public FInt ReplicationHealthPercentMinimum;
    public bool StoresDetonationPowerByAttacking;
    public int StoresDetonationPower_MaxAdditionalPartMultiplier;
    public int StoresDetonationPower_MaxTargets;
    public int CounterShooterRadius;
    public int MaxForceFieldRadius;
    public int CollisionPriority;
    public bool AbsolutelyShouldNotMoveOnLoad;
    public bool RebuildsShips;
    public bool ShouldBeRebuiltEvenInABrownout;
    public bool CleansUpRemains;
    public bool SwallowsEnemyShips;
    public bool SwallowsEnemyStarshipsOnly;
    public bool DrawsPowerFromSwallowedEnemyShips;
    public int BeamWeaponLevel;
    public bool BeamWeaponStrengthConsumedByDoingDamage;
    public int BeamWeaponWidthInBeams;
    public FInt BeamWeaponDurationInSeconds;
    public bool BeamWeaponUsesPerFrameLogic;
    public bool BeamWeaponUsesReaimablePhotonLanceLogic;
    public bool BeamWeaponAdjustsWithRotation;
    public bool DoesTryTractorBeams;
    public bool DoesTryOtherFind;
    public bool DoesTryOtherFindEvenWhenInStandDown;
    public bool AIHidesAtNearestCommandPost;
    public bool AngersAICommandStations;
    public bool CanBePutInColdStorage;
    public bool IsDangerousShip;
    public bool CanBeCloakingInstaKilled;
    public int InstaKillShipLevel;
    public bool ShouldNeverBeConsideredForCollisionChecks;
    public bool HasAnUncommonAutotargetingComparisonCase;
    public int GroupIdentifierField;
    public int HumanPerPlanetShipCap;
    public ForegroundObjectType ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld;
    public int AIPerPlanetShipCap;
    public int BaseShipCap;
    public FInt OverrideRelativeStrengthInCaps;
    public FInt RelativeStrengthSpecialMultiplier;
    public int AbsoluteShipCap;
    public FInt UsefulnessInAIWaveMultiplier;
    public bool UsesShipCap;
    public bool UsesScaledShipCaps;
    /// <summary>
    /// Public const, so the value 196 is copied into each assembly that reads it when that assembly
    /// is compiled.
    /// </summary>
    public const int OldStandardShipCap = 196;
    /// <summary>
    /// Private const, visible only inside this class, so it can change without touching other code.
    /// </summary>
    const int SmallestScalingCapIncrement = 8;
    /// <summary>
    /// Private const, visible only inside this class.
    /// </summary>
    const int TemporaryCapPaddingIncrement = 1;
    /// <summary>
    /// Public const: 192 is copied into callers at compile time. It differs from OldStandardShipCap
    /// (196) by 4.
    /// </summary>
    public const int NewStandardShipCap = 192;
    public bool IsAlwaysTreatedAsStrengthOneForReinforcementPurposes;
    public TechType Prerequisite;
    public bool RequiresAdvancedFactoryForNormalProduction;
    public bool RequiresAdvancedStarshipConstructorForNormalProduction;
    public ForegroundObjectType AIOnly_SpecialTypePrerequisite;
    public bool TechPrereqSatisfiedByAnyHumanPlayerHavingIt;
    /// <summary>
    /// No access modifier, so it is private to this class.
    /// </summary>
    TechType ShipDesignOnly_ObsoletedBy;
    public bool DoNotShowUnlessUnlocked;
    public TechType[] AvailableTechTypes;
    public BuyCategory[] BuyCategories;
    public bool CopiesObjectToKillToProducedUnits;
    /// <summary>
    /// Each entry holds an FInt bonus; the array starts as null and has no length until it is
    /// assigned.
    /// </summary>
    public FInt[] AttackAgainstHullTypeBonuses;
    public FInt GlobalAttackBonusAgainstThis;
    public string ShortName;
    public string WaveName;
    public string BuyText;
    public string StoreDescription;
    public bool LoadButtonText;
    public bool NeedToDisplayLocalPlayerShipCapOnBuyUI;
    public FInt RotationSpeed;
    public bool RotatesToTarget;
    public bool NeverRotates;

    #endregion

    #region more ForegroundObjectType
    public ForegroundObjectType ShotType;
    public ForegroundObjectType ShieldType;
    public ForegroundObjectType BecomesAtFullHealth;
    public ForegroundObjectType RebuildsInto;
    public ForegroundObjectType DropsOnDeath;
    /// <summary>
    /// Read-only reference only; entries pair a TechType with the type to create, and the list's
    /// contents can still change.
    /// </summary>
    public readonly List<Pair<TechType, ForegroundObjectType>> AutoCreatesInside;
    /// <summary>
    /// Same rule as AutoCreatesInside: the reference is fixed but its entries are not.
    /// </summary>
    public readonly List<Pair<TechType, BuyCategory>> AutoCreatesOneFromCategoryInside;
    public int AutoCreatesInsideBatchSize;
    public ForegroundObjectType[] AutoCreatesOutsidePossibilities;
    public bool AutoCreatesOutsideSpawningHasPopulationCap;
    public bool AutoCreatesOutsideConsumesSelf;
    public bool AutoCreatesOutsideInsteadProducesDysonPulse;
    public AIPlot AutoCreatesOutsideRequiresAIPlot;
    public int AutoCreatesOutsideRequiresAIPlotMagnitude;
    public int AutoCreatesShipsOfThisTechLevelForHybridHives;
    public bool LaunchesTransportContentsWhenHasObjectToKill;
    public bool ShouldGrantExperienceToPlayerForNearbyKills;
    public int WorthThisManyExperiencePoints;
    public int ConstructionModuleChargeBuildPoints;
    /// <summary>
    /// Jagged array: each inner array can have its own length, and inner arrays may be null until
    /// assigned.
    /// </summary>
    public ForegroundObjectType[][] ConstructionModulePossibleResults;
    public bool ConstructionModulePreferPlacingNearCommandStation;
    public bool AbstractedAutoFactoryUsesHeterogenousProduction;
    #endregion

    #region UnitTriggers
    public bool IsAngeredByScoutProximity;
    public bool IsAngeredByAllyDeathOnPlanetOrLinkedPlanet;
    public bool IsAngeredByAdjacentNonAIPlanet;
    public bool IsAlwaysAngry;
    public bool IsPreservationWarden;
    public bool IsRoamingEnclave;
    public bool IsControlledByHumanFriendlyRoamingEnclaveLogic;
    public bool ChasesAllHumanCommandStations;
    public string AlertLocaKeyForWhenOnHumanPlanet;
    public string AlertLocaValueForWhenOnHumanPlanet;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetWithScouting;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetAtAll;
    public int OnlyDisplayAlertsIfInternalBuildPointsGreaterThan;
    public string AlertLocaKeyForExistingAtAll;
    public string AlertLocaValueForExistingAtAll;
    #endregion

    public bool IsConsumedAfterBuy;

    #region Forcefield
    public bool CreatesForceField;
    public bool IsShipBasedForceField;
    public bool IsWeakForceField;
    public bool IsHumanOnlyAttackReducingForceField;
    public bool IsVeryStrongForceField;
    public bool IsNonShrinkingForceField;
    public FInt AttackMultiplierWhenUnderAttackReducingForceField;
    #endregion

    #region CounterShooting
    public bool FiresCounterMissiles;
    public bool FiresCounterSniperFlares;
    public bool IsFiniteCounterPlatform;
    /// <summary>
    /// Static and not readonly, so this single shared value can be changed at run time and would
    /// then affect every type.
    /// </summary>
    static int FINITE_COUNTER_SHOOTER_RADIUS = 40;
    public int MaxFiniteCounterMissiles;
    public int MaxFiniteCounterShells;
    public int MaxFiniteCounterLasers;
    public int MaxFiniteCounterEnergyShots;
    public int NumberOfFiniteCounterReloadsPerSecond;
    #endregion

    #region Defense
    public bool HasBuildQueue;
    public bool ReducesLazers;
    public bool AttractsAllIncomingShots;
    public bool AttractsAllIncomingMissiles;
    public bool AttractsAllIncomingLasers;
    public bool ImmuneToElectricShots;
    public bool Bulletproof;
    public bool FiresCounterDarkMatterFlares;
    #endregion

    #region ProtectedCalcs
    public bool AutoTargetsClosest;
    public bool IncludeSelfInStrongAgainst;
    public bool AttackMultipliedByTargetArmor;
    public int MinimumAttackMultiplier;
    public int MaximumAttackMultiplier;
    public int MaximumTargetsHit;
    public bool ImmuneToBeingInstaKilled;
    #endregion

    public bool ProvidesSelfSupply;
    public bool ShowAbilityRechargeCountdown;
    public bool SuppressAbilityRechargeCountdownIfPlanetNotHackable;
    public bool ShowAttackRechargeCountdown;
    public bool AlwaysGetsProcessed;
    public bool SkipsMinorFactionFRD;
    public bool IsColdStorageOnlyWhenGuard;
    public bool SkipsDeceleration;
    public bool AlwaysMovesAtMaxVelocity;

    #region Shot
    public bool ShotIsMassDriver;
    public bool ShotIsArtillery;
    public bool ShotIsBlades;
    public bool ShotIsFusionCutter;
    public bool ShotIsMelee;
    public bool ShotIsAreaOfEffect;
    public bool ShotIsMissile;
    public bool ShotIsDarkMatter;
    public bool ShotIsAntimatterBomb;
    public bool ShotIsSniper;
    public bool ShotIsVeryLongRange;
    public bool ShotIsSniperBlockable;
    public bool ShotIsLazer;
    public bool ShotIsShell;
    public bool ShotIsInEnergyShotCategory;
    public bool ShotIsElectric;
    public bool ShotIsBeamWeapon;
    public bool ShotIsRailgun;
    public bool ShotIsImpulseReactive;
    public bool ShotCanBeCountered;
    public FInt ShotImplosionPercent;
    public bool ShotUsesKnockbackLogic;
    #endregion

    #region ShipAttachmentPointStuff
    public ShipAttachmentPoint[] ShipAttachmentPoints;
    public int ShipAttachmentPointIndexOfConstructionModuleBay;
    public bool IgnoresAttachmentPointOffset;
    public GameButtonRenderStatus BuyButtonBackgroundColor;
    public ModularShipTemplate[] ModularShipTemplates;
    /// <summary>
    /// The keys are FInt values, so a lookup only finds an entry when the FInt key compares equal
    /// under FInt's own equality.
    /// </summary>
    public Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings;
    public bool AIAutoRebuildModules;
    public Color TemplateTextColor;
    #endregion

    #region Construction
    public bool CanReceiveConstructionAssistanceUnderFire;
    public bool CannotBePlacedInIconGroup;
    public int GameSecondsUntilAutomaticallyDisappears;
    public ForegroundObjectType CanBeSurveyedByType;
    public bool IsRelatedToFallenSpireSpecialLogic;
    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAnyOfTheseTypes;
    public ForegroundObjectType[] CannotBeBuiltInPresenceOfAnyOfTheseTypes;
    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAllOfTheseTypes;
    public int CannotBeBuiltIfPlanetHasLessThanThisManyWormholes;
    public ForegroundObjectType[] MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes;
    public bool MustBeBuiltWithinCertainDistanceOfConstructor;
    public int MustBeBuiltWithinThisDistanceOfDesignatedTypes;
    public bool IgnoreMustBeBuiltWithinLimitsIfThisIsConstructor;
    public bool MustBeBuiltOnAIPlanet;
    public ForegroundObjectType[] CannotBeBuiltWithinCertainNumberOfHopsOfAnyOfTheseTypes;
    public int NumberOfHopsForBuildRestriction;
    public int GameSecondsToSurvey;
    #endregion

    public ForegroundObjectType[] ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy;
    public int NumberOfSupportingShipTypesRequiredForShipCapIncrement;
    public int SizeOfShipCapIncrement;
    public bool ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxyShouldNotMultiplyByNumberOfHumanHomeCommandStations;
    public bool ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds;

    #region more BuildRarity
    public ForegroundObjectType[] CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist;
    /// <summary>
    /// A plain int array that starts as null until it is assigned.
    /// </summary>
    public int[] AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier;
    #endregion

    #region Placement
    public ZenmevelPoint[] BuiltUnitPlacementOffsets;
    /// <summary>
    /// Jagged array, with one inner array per entry; each inner array may have its own length or be
    /// null.
    /// </summary>
    public ForegroundObjectType[][] LocalTypesRequiredForAdvancementByDevelopmentTier;
    /// <summary>
    /// Same jagged shape as LocalTypesRequiredForAdvancementByDevelopmentTier.
    /// </summary>
    public ForegroundObjectType[][] GalaxyTypesRequiredForeAdvancementByDevelopmentTier;
    public int RequiresDevelopmentTier;
    public bool DisallowMultiPlace;
    #endregion

    #region Events
    public int IncrementsEventWaveCounterByThisPerMinute;
    public int AddsThisToMaximumEventAttackThreshold;
    public bool UseTightCoordinationRules;
    public int ShipDesignSizeShiftTowardsSmaller;
    public ZenmevelPoint ShipDesignPositioningOffset;
    public EventAttackTier EventAttackTier;
    public EventAttackSubTier EventAttackSubTier;
    public bool IsNotEligibleForExosDespiteHavingAnEventAttackTier;
    public bool HasExoticMoveCase;
    public bool HasExoticRunNextCycleCase;
    public bool HasExoticCheckForTargetListUpdateCase;
    public ShipType ExoShieldShipType;
    public bool ShouldBeTrackedInGalaxyWideCountsByType;
    #endregion

    public bool IsHeroShip;
    public SpecialModuleType SpecialModuleType;
    public AIEyeBehaviorType AIEyeBehaviorType;
    public bool DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility;
    public TargetListSortingType TargetListSortingType;
    public bool HaltsShipsThatItDamages;
    public bool StartsInFRD;
    public bool LocksInFirstChaseDestinationForAttackRun;
    public bool IsAIHomeCommandStation;
    public bool IsMobileAIHomeCommand;
    public bool IsBugForBugsprayPurposes;
    public bool IsBugsprayerForBugsprayPurposes;

    #region JammersSensors_Modular
    public bool IsAITachyonJammer;
    public bool IsAITractorJammer;
    public bool IsAIGravityJammer;
    public bool IsAIForcefieldJammer;
    public bool IsAISupplyJammer;
    public int RadarJammerLevel;
    public bool IsOldStylePlanetaryArmorInhibitor;
    public bool IsNewStylePlanetaryArmorInhibitor;
    public bool IsPlanetaryArmorBooster;
    #endregion

    public int AttackDesirabilityForAIThreat;
    public bool ShouldNeverBeConsideredAttackOrThreat;
    public bool DoesNotAutotargetUnlessHasNoTarget;
    public bool DoNotSeedIntoNewGames;
    public FInt SalvageRate;
    public int MetalStorage;
    public FInt SpecialStrengthCostForWave;
    public int OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed;
    public bool DoNotDoDivideBy100Rescale;
    public ForegroundObjectType MimeType;
    public FInt ImplosionResistance;

    /// <summary>
    /// Private cached text. It pairs with capScaleTypeUsedForLastAbilitiesString and
    /// abilityCharacterCount, so all three must be updated together.
    /// </summary>
    string abilities;
    /// <summary>
    /// Stores which cap scale type the cached abilities string was built with.
    /// </summary>
    UnitCapScaleType capScaleTypeUsedForLastAbilitiesString;
    int abilityCharacterCount;
    /// <summary>
    /// Private cached text, paired with immunityCharacterCount; the two must be updated together.
    /// </summary>
    string immunities;
    int immunityCharacterCount;

    /// <summary>
    /// Starts as null until assigned; reading it before then throws.
    /// </summary>
    public bool[] UnhittableTypes;
    /// <summary>
    /// Null until assigned.
    /// </summary>
    public UnitDataScaledStatisticsSet[] scaleAlternatives;

    #region Index
    /// <summary>
    /// Shared static array of the buy categories this field set lists as eligible; its contents are
    /// writable and any edit is seen by every type.
    /// </summary>
    static readonly BuyCategory[] buyCategoriesEligibleForConstructionTemplates = new BuyCategory[] { 
                BuyCategory.VeryMilitary, 
                BuyCategory.Resource, 
                BuyCategory.SpecialBuilding,
                BuyCategory.SpecialUnit,
                BuyCategory.NonMilitary,
                BuyCategory.BorderHive,
                BuyCategory.RoamingEnclave,
                BuyCategory.Consumable
        };
    /// <summary>
    /// Shared static array; since array contents are writable, any code that edits this array
    /// changes the defaults for every type.
    /// </summary>
    static readonly BuyCategory[] defaultCommandStationBuyCategories = new BuyCategory[] { BuyCategory.VeryMilitary, BuyCategory.Resource, BuyCategory.SpecialBuilding };
    /// <summary>
    /// Static and resolved by name when the class is first initialized, so both names must already
    /// be registered with ForegroundObjectType.Get by then; a failure here surfaces as a type
    /// initialization error on first use of this class.
    /// </summary>
    static readonly ForegroundObjectType[] commandStationTypesForProximityBuildingPurposes = new ForegroundObjectType[] { ForegroundObjectType.Get("CommandStation"), ForegroundObjectType.Get("HumanOrbitedCentralCommand") };
    #endregion

    /// <summary>
    /// False by default until something sets it.
    /// </summary>
    public bool IsInitialized;

    /// <summary>
    /// Static, so one array is shared across all types; it stays null until something assigns it.
    /// </summary>
    static int[] RoundingNumbersToTry;

    /// <summary>
    /// Private cached text, null until something assigns it.
    /// </summary>
    private string attackHullBonusesString;

    public RelativeStrengths RelativeStrengths;
    public RelativeWeaknesses RelativeWeaknesses;
    /// <summary>
    /// Being readonly, this can only be assigned in a field initializer or a constructor of this
    /// class; later initialization code cannot reassign it.
    /// </summary>
    public readonly FInt BaseStrength;
    /// <summary>
    /// Same readonly rule as BaseStrength: only an initializer or constructor can set it.
    /// </summary>
    public readonly FInt BaseStrengthIgnoringMark;
    public RelativeStrengthComputationType StrengthComputationType;
    public FInt BaseNumberThatFitInOneStrengthIgnoringMark;
}
