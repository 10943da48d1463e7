/*
 * Keeps one team's view of the units on one planet, sorted into ally and enemy lists and many
 * capability lists, so game logic can ask for a group such as enemy gravity units or allied repair
 * stations without scanning every unit. AddShip and RemoveShip check ContainedFGObjectNumbers,
 * then hand each unit to AddAsAlly/AddAsEnemy or their Remove twins. Each Remove twin re-tests the
 * same predicates so that every entry is later taken back out. Query methods return the live lists
 * or count entries in AlliedShipsByType, while Recalculate and RecalculateEnemyGravityRedundancy
 * refresh derived values. TrimHeapUsageDuringPlay and ClearAllReferencesToTheHeap manage memory,
 * and the latter leaves the instance unusable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlanetUnitRollup
{
    /// <summary>
    /// Planet this rollup describes; the redundancy pass reads its AI gravity jammer list, and
    /// ClearAllReferencesToTheHeap sets it to null.
    /// </summary>
    public Planet Planet;

    /// <summary>
    /// Scratch list shared by every instance because it is static; the redundancy pass clears it
    /// before use, so it only holds entries from the call in progress, each pairing a position with
    /// a unit type number stored in the Radius field.
    /// </summary>
    private static List<RangeData> workingRanges = new List<RangeData>();

    /// <summary>
    /// Marks which enemy gravity units duplicate another: within each unit type, a unit lying
    /// within its own LoneUnitRadius of an already-kept unit of that type gets IsFunctionRedundant
    /// set, and every other unit is kept and becomes a reference point. The order of
    /// EnemyGravitations decides which unit is kept. Example: three active units of one type at
    /// x=0, 100 and 1000 with LoneUnitRadius 500 come out kept, redundant, kept, since the second
    /// is 100 from the first and the third is 1000 from it.
    /// </summary>
    public void RecalculateEnemyGravityRedundancy()
    {
        // With fewer than five gravity units the pass does nothing, so any flags left from an
        // earlier run stay as they were.
        if (this.EnemyGravitations.Count < 5)
        {
            return;
        }
        // Runs at most once per game turn for this instance; a second call in the same turn
        // returns early, and because the field starts at 0, nothing runs while the turn is still
        // 0.
        if (this.EnemyGravityRedundancyLastCheckTurn >= Game.Instance.Turn)
        {
            return;
        }
        this.EnemyGravityRedundancyLastCheckTurn = Game.Instance.Turn;
        // Clearing here drops entries left by the previous call, whichever instance made it.
        PlanetUnitRollup.workingRanges.Clear();
        // When the planet has AI gravity jammers, only units for which GetIsOnPlayersTeam(8) is
        // true take part below; the Planet null check lets a rollup without a planet skip this
        // test.
        bool planetHasAIGravityJammers = this.Planet != null && this.Planet.FgAIGravityJammers.Count > 0;
        for (int i = 0; i < this.EnemyGravitations.Count; i++)
        {
            ForegroundObject foregroundObject = this.EnemyGravitations[i];
            // Units with a disabled buy queue, positive paralysis time or no supply are skipped
            // entirely: their IsFunctionRedundant flag is left untouched and they never become
            // reference points.
            if (!((!foregroundObject.IsBuyQueueEnabled || foregroundObject.ParalysisSeconds > 0) || foregroundObject.HasSupply == false))
            {
                if (!planetHasAIGravityJammers || foregroundObject.GetIsOnPlayersTeam(8))
                {
                    // Reset first so that a unit flagged on an earlier turn is judged afresh; the
                    // inner loop may set it back to true.
                    foregroundObject.IsFunctionRedundant = false;
                    // Type number used as the grouping key; only units of the same type can make
                    // each other redundant.
                    int typeNumber = (int)foregroundObject.UnitData.Immutable.Type;
                    for (int j = 0; j < PlanetUnitRollup.workingRanges.Count; j++)
                    {
                        RangeData rangeData = PlanetUnitRollup.workingRanges[j];
                        // Radius holds the type number stored when the entry was added, so this
                        // compares types, not distances.
                        if (rangeData.Radius == typeNumber)
                        {
                            // The threshold is the current unit's LoneUnitRadius, not that of the
                            // stored unit; the first stored point within it marks the unit
                            // redundant and ends the search.
                            if (Mat.ApproxDistanceBetweenPointsFast(foregroundObject.LocationCenter, rangeData.Center, foregroundObject.UnitData.Immutable.LoneUnitRadius) <= foregroundObject.UnitData.Immutable.LoneUnitRadius)
                            {
                                foregroundObject.IsFunctionRedundant = true;
                                break;
                            }
                        }
                    }
                    // A unit that no stored point covers becomes a new reference point for later
                    // units of its type, so coverage grows in list order.
                    if (!foregroundObject.IsFunctionRedundant)
                    {
                        RangeData item;
                        item.Center = foregroundObject.LocationCenter;
                        item.Radius = (int)foregroundObject.UnitData.Immutable.Type;
                        PlanetUnitRollup.workingRanges.Add(item);
                    }
                }
            }
        }
    }

    //information about passed in team
	public int BasicTeamNumber = -1;
	/// <summary>
	/// Set by the constructor when the team number is 1; it flips how PlayerAlly and AIAlly minor
	/// factions are routed, turns off the human-only lists, and puts every enemy into
	/// EnemyAutoUnits and EnemyTargetableUnits.
	/// </summary>
	public bool IsAITeam = false;

	//planet stuff, if in future we rework this to be abstracted not from a planet (like a fleet type UnitRollup), many of these will have to change
	public bool PlanetHasSupply = false;

	//allied team stuff
	public FInt AIAlliedStrength = Mat.Zero;
	public FInt AIAlliedStrength2X = Mat.Zero;
	public FInt AIEnemyHumanStrength = Mat.Zero;
	public List<ForegroundObject> AlliedUnits = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedSelfBuildingUnits = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedMobileMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedArmored = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedRallyPosts = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedRegenerators = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedPlanetArmorBoosters = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedInterPlanetMunitions = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedWarpDetectors = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedAdvancedWarpDetectors = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedTransports = new List<ForegroundObject>(); //formerly (ai) UnderEnemyControlTransports
	public List<ForegroundObject> HumanPossiblyContainedInTransports = new List<ForegroundObject>(); //basically allies, and known enemies that can contain units

	/// <summary>
	/// Every unit from either side that is not skipped from enemy checking and is ever
	/// auto-targetable or not AI-owned; death explosions that hurt friends, and any minor faction's
	/// death explosion, get this list.
	/// </summary>
	public List<ForegroundObject> AllAutoUnits = new List<ForegroundObject>();
	/// <summary>
	/// Like AllAutoUnits but without minor-faction units whose stance is EnemyToAll or AllyToAll;
	/// EnemyToAll minor factions get it as their targets.
	/// </summary>
	private List<ForegroundObject> AllNonNeutralAutoUnits = new List<ForegroundObject>();
	/// <summary>
	/// Shared empty list handed to AllyToAll minor factions as their target list; every such caller
	/// gets this same instance, so nothing may be added to it.
	/// </summary>
	private List<ForegroundObject> EmptyList = new List<ForegroundObject>();

	//basic info on each team as viewed by this class instance
	private List<ForegroundObject> EnemyAutoUnits = new List<ForegroundObject>();
	/// <summary>
	/// Enemies that are ever targetable, or every non-skipped enemy when this is the AI team or a
	/// unit chart export is running; death explosions that spare friends use it.
	/// </summary>
	public List<ForegroundObject> EnemyTargetableUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyGuardedUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyHumanUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyHumanMilitaryUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyHumanSaboteurs = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyDangerousUnits = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyMines = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyRemainsAndMines = new List<ForegroundObject>();
	/// <summary>
	/// Enemy units with a positive gravitational beam range; RecalculateEnemyGravityRedundancy
	/// reads it and writes flags on these units without changing the list.
	/// </summary>
	public List<ForegroundObject> EnemyGravitations = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyCloaking = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyTeleporting = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyStarships = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyGuardians = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyMajorWeapons = new List<ForegroundObject>();
	public List<ForegroundObject> EnemySupplyInterferers = new List<ForegroundObject>();

	//additional information about allies
	public List<ForegroundObject> AlliedCloaking = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedNonMinorFaction = new List<ForegroundObject>();

	//additional information about some enemy stuff
	public List<ForegroundObject> EnemyMobile = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyMilitaryNonMines = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyAutoMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyStrongForceFields = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedForceFields = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedCounterMissiles = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedCounterNegativeEnergy = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedCounterSniper = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedLaserReducers = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedCounterAll = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedDecoyMissiles = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedDecoyLasers = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedPlanetaryCloakers = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedHybridHives = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedFiniteCounters = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyReinforcementMultipliers = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyPlanetaryCloakers = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyAttritionEmitters = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyRadarJammers = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyOldStylePlanetArmorInhibitors = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyNewStylePlanetArmorInhibitors = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyBlackHoleMachines = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyTeleportPreventers = new List<ForegroundObject>();
	public List<ForegroundObject> ReducesEnemySpeedByEighteenPointSevenFivePercent = new List<ForegroundObject>();
	public List<ForegroundObject> ReducesEnemySpeedByThirtySevenPointFivePercent = new List<ForegroundObject>();
	public List<ForegroundObject> ReducesEnemySpeedByFiftyPercent = new List<ForegroundObject>();
	public List<ForegroundObject> IncreasesAllySpeedByOneHundredPercent = new List<ForegroundObject>();
	public List<ForegroundObject> IncreasesAllySpeedByTwoHundredPercent = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyAICommandStationAngerers = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyMarauders = new List<ForegroundObject>();
	public List<ForegroundObject> MobileNonTeleportingUnits = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedUnofficialMobileMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> EnemyExtendedMobileMilitary = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedNonBlind = new List<ForegroundObject>();

	//other fun stuff, exists maybe for the player
	public List<ForegroundObject> AlliedRepairStations = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedNeinzulRegenerators = new List<ForegroundObject>();
	public List<ForegroundObject> AlliedAnyTypeRegenerators = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedScouts = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedMobileScouts = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedStarships = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedStarshipConstructors = new List<ForegroundObject>();
	public List<ForegroundObject> HumanAlliedConstructors = new List<ForegroundObject>();
	public List<ForegroundObject> HumanRenderAlliedCounterShooters = new List<ForegroundObject>();
	public List<ForegroundObject> HumanRenderAlliedAllForceFields = new List<ForegroundObject>();
	/// <summary>
	/// Sum of SpeedBoostCount over active allied speed boosters, rebuilt from zero on each
	/// Recalculate call.
	/// </summary>
	public int AlliedSpeedBoostCount = 0;
	public List<ForegroundObject> AlliedSpeedBoosters = new List<ForegroundObject>();
	public List<ForegroundObject> AllSelfAttritionPreventingShips = new List<ForegroundObject>();
	/// <summary>
	/// FGObjectNumbers of the units now in this rollup, used only as a key set since every value is
	/// true; AddShip ignores repeat adds and RemoveShip ignores units never added.
	/// </summary>
	public Dictionary<int, bool> ContainedFGObjectNumbers = new Dictionary<int, bool>();


	/// <summary>
	/// One list of allied units per object type, indexed by the type enum cast to int, so every
	/// type value must be below 2291; an entry stays null until AddAsAlly sees an ally of that
	/// type, and the counting methods treat null as zero.
	/// </summary>
	public List<ForegroundObject>[] AlliedShipsByType = new List<ForegroundObject>[2291];
	/// <summary>
	/// Sixteen countdown slots that Recalculate lowers by one per call while positive; slot 8 only
	/// counts down on the first simulated cycle of a game second.
	/// </summary>
	public int[] CurrentAreaOfEffectPlanetDelay = new int[16];
	public long TotalAmountOfFeedbackAmplificationToReceive = 0;
	/// <summary>
	/// Recalculate resets this to zero once no allied units remain.
	/// </summary>
	public int LostAlliedUnits = 0;
	/// <summary>
	/// Turn of the last full redundancy pass, compared against the game turn to allow one pass per
	/// turn.
	/// </summary>
	public int EnemyGravityRedundancyLastCheckTurn = 0;
    public bool WorkingWasReinforced = false;

    /// <summary>
    /// Stores the team and planet; IsAITeam is fixed here, so this instance's ally/enemy split for
    /// minor factions never changes later.
    /// </summary>
    public PlanetUnitRollup(int BasicTeamNumber, Planet Planet)
    {
        this.BasicTeamNumber = BasicTeamNumber;
		this.Planet = Planet;
		this.IsAITeam = this.BasicTeamNumber == 1;
	}
	/// <summary>
	/// Sorts a unit into the ally or enemy lists, then into the lists kept for both sides. Minor
	/// factions go by stance: PlayerAlly counts as an enemy to the AI team and an ally otherwise,
	/// AIAlly is the reverse, EnemyToAll is always an enemy and AllyToAll always an ally; a stance
	/// outside these four puts the unit in neither side's lists. Any other unit is an ally when its
	/// owner's team equals BasicTeamNumber. A null unit, or one whose number is already recorded,
	/// is ignored.
	/// </summary>
	public void AddShip(ForegroundObject unit)
	{
		if (unit == null)
		{
			return;
		}
		if (ContainedFGObjectNumbers.ContainsKey(unit.FGObjectNumber))
		{
			//sometimes there's multiple raw calls to add the same unit, bad news, we are using a rollup to check the same unit twice. bad news
			return;
		}
		// Recorded before any list changes so RemoveShip can find it; this number is the only
		// duplicate check, so two objects sharing a number count as one.
		ContainedFGObjectNumbers[unit.FGObjectNumber] = true;
		if (unit.ActionStatus == ActionStatus.MinorFaction)
		{
			switch (unit.UnitData.Immutable.MinorFactionStance)
			{
				case MinorFactionStance.PlayerAlly:

					if (IsAITeam)
					{
						AddAsEnemy(unit);
					}
					else
					{
						AddAsAlly(unit);
					}

					break;
				case MinorFactionStance.EnemyToAll:
					AddAsEnemy(unit);

					break;
				case MinorFactionStance.AIAlly:
					if (IsAITeam)
					{
						AddAsAlly(unit);
					}
					else
					{
						AddAsEnemy(unit);
					}

					break;
				case MinorFactionStance.AllyToAll:
					AddAsAlly(unit);
					break;
			}
		}
		else
		{
			// Regular units split by owner team: a team equal to BasicTeamNumber means ally, any
			// other team means enemy.
			if (Player.PlayerToTeam(unit.UnitData.PlayerNumber, true) == BasicTeamNumber)
			{
				AddAsAlly(unit);
			}
			else
			{
				AddAsEnemy(unit);
			}

		}


		// Units skipped from enemy checking stay out of both auto lists, whichever side they were
		// added to.
		if (!(unit.UnitData.Immutable.IsSkippedFromEnemyUnitChecking))
		{
			if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || unit.UnitData.Player.Type != PlayerType.AI)
			{
				AllAutoUnits.Add(unit);
			}
			// EnemyToAll and AllyToAll minor factions are left out here, so AllNonNeutralAutoUnits
			// holds regular units plus PlayerAlly and AIAlly minor factions.
			if ((unit.ActionStatus != ActionStatus.MinorFaction || (unit.UnitData.Immutable.MinorFactionStance != MinorFactionStance.EnemyToAll && unit.UnitData.Immutable.MinorFactionStance != MinorFactionStance.AllyToAll)))
			{
				if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || unit.UnitData.Player.Type != PlayerType.AI)
				{
					AllNonNeutralAutoUnits.Add(unit);
				}
			}
		}
		// Tracked for both sides, so GetNumberOfSelfAttritionPreventersOfType counts allies and
		// enemies alike.
		if (unit.UnitData.Immutable.IsSelfAttritionPreventer)
		{
			AllSelfAttritionPreventingShips.Add(unit);
		}
	}
	/// <summary>
	/// Adds an allied unit to AlliedUnits, to its per-type list and to every capability list whose
	/// test it passes. RemoveAsAlly repeats these tests against the unit's current data, so any new
	/// list added here needs a matching removal there.
	/// </summary>
	private void AddAsAlly(ForegroundObject unit) // all units including minor factions marked as ally
	{
		AlliedUnits.Add(unit); 
		// Creates the per-type list the first time an ally of this type arrives.
		if (AlliedShipsByType[(int)unit.UnitData.Immutable.Type] == null)
			AlliedShipsByType[(int)unit.UnitData.Immutable.Type] = new List<ForegroundObject>();
		AlliedShipsByType[(int)unit.UnitData.Immutable.Type].Add(unit);

		if (unit.ActionStatus != ActionStatus.MinorFaction) 
			AlliedNonMinorFaction.Add(unit); //all units excluding minor factions, so effectively all actual allies

		// Mobile military is a subset of military: only units with positive attack power are
		// tested for speed.
		if (unit.UnitData.AttackPower > 0)
		{
			AlliedMilitary.Add(unit);
			if (unit.UnitData.MoveSpeed > 0) AlliedMobileMilitary.Add(unit);
		}
		if (unit.UnitData.ArmorRating > 0) AlliedArmored.Add(unit);
		if (unit.UnitData.Immutable.HasCloaking) AlliedCloaking.Add(unit);
		if (unit.UnitData.MoveSpeed > 0 && !unit.UnitData.Immutable.UsesTeleportation) MobileNonTeleportingUnits.Add(unit);
		// Lists read for human-side features are built only when this rollup is not the AI team.
		if (!IsAITeam)
		{
			if (unit.UnitData.Immutable.CounterShooterRadius > 0 && !unit.UnitData.Immutable.CreatesForceField) HumanRenderAlliedCounterShooters.Add(unit);
			if (unit.UnitData.Immutable.CreatesForceField) HumanRenderAlliedAllForceFields.Add(unit);
			if (unit.UnitData.Immutable.IsUnofficialMobileMilitary) HumanAlliedUnofficialMobileMilitary.Add(unit);
			if (!unit.UnitData.Immutable.IsBlind && unit.ActionStatus != ActionStatus.MinorFaction) HumanAlliedNonBlind.Add(unit);
			if (unit.UnitData.Immutable.IsStarship) HumanAlliedStarships.Add(unit);
			// Non-swallowing transports also count as places where units might be contained;
			// AddAsEnemy adds enemy swallowers to that second list.
			if (unit.UnitData.Immutable.TransportCapacity > 0 && !unit.UnitData.Immutable.SwallowsEnemyShips) //swallowers munch enemies
			{
				HumanAlliedTransports.Add(unit);
				HumanPossiblyContainedInTransports.Add(unit);
			}
			if (unit.UnitData.Immutable.Type == ForegroundObjectType.StarshipConstructor) HumanAlliedStarshipConstructors.Add(unit);
			if (unit.UnitData.Immutable.BuyCategories.Length > 0 && unit.UnitData.Immutable.HasBuildQueue) HumanAlliedConstructors.Add(unit);
			if (unit.UnitData.Immutable.IsScout)
			{
				HumanAlliedScouts.Add(unit);
				if (unit.UnitData.MoveSpeed > 0) HumanAlliedMobileScouts.Add(unit);
			}

		}
		// Self-building units get no capability lists; the Contains check keeps a unit in
		// AlliedSelfBuildingUnits at most once.
		if (unit.IsSelfBuilding)
		{
			if (!AlliedSelfBuildingUnits.Contains(unit))
			{ 
				AlliedSelfBuildingUnits.Add(unit);
			}
		}
		else //not self building
		{
			// A unit no longer self-building is dropped from that list before it receives its
			// capability lists.
			if (AlliedSelfBuildingUnits.Contains(unit))
			{
				AlliedSelfBuildingUnits.Remove(unit);
			}
			if (unit.UnitData.Immutable.CreatesForceField) AlliedForceFields.Add(unit);
			if (unit.UnitData.Immutable.FiresCounterMissiles) AlliedCounterMissiles.Add(unit);
			if (unit.UnitData.Immutable.FiresCounterDarkMatterFlares) AlliedCounterNegativeEnergy.Add(unit);
			if (unit.UnitData.Immutable.FiresCounterSniperFlares) AlliedCounterSniper.Add(unit);
			if (unit.UnitData.Immutable.IsFiniteCounterPlatform) AlliedFiniteCounters.Add(unit);
			if (unit.UnitData.Immutable.ReducesLazers) AlliedLaserReducers.Add(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingShots) AlliedCounterAll.Add(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingMissiles) AlliedDecoyMissiles.Add(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingLasers) AlliedDecoyLasers.Add(unit);
			if (unit.UnitData.Immutable.SpeedBoostCount > 0) AlliedSpeedBoosters.Add(unit);
			if (unit.UnitData.Immutable.IsRegenerator) AlliedRegenerators.Add(unit);
			// Advanced detectors also count as ordinary warp detectors, so
			// AlliedAdvancedWarpDetectors is a subset of AlliedWarpDetectors.
			if (unit.UnitData.Immutable.HasWarpDetection || unit.UnitData.Immutable.HasAdvancedWarpDetection) AlliedWarpDetectors.Add(unit);
			if (unit.UnitData.Immutable.HasAdvancedWarpDetection) AlliedAdvancedWarpDetectors.Add(unit);
			if (unit.UnitData.Immutable.UsesAISubroutineLogic) AlliedHybridHives.Add(unit);
			if (unit.UnitData.Immutable.IncreasesAllySpeedByOneHundredPercent) IncreasesAllySpeedByOneHundredPercent.Add(unit);
			if (unit.UnitData.Immutable.IncreasesAllySpeedByTwoHundredPercent) IncreasesAllySpeedByTwoHundredPercent.Add(unit);
			// Allied units that prevent all teleportation, and radar jammers of level 1, go into
			// the Enemy-named teleport-preventer and radar-jammer lists, the same lists AddAsEnemy
			// fills.
			if (unit.UnitData.Immutable.PreventsAllTeleportation) EnemyTeleportPreventers.Add(unit);
			if (unit.UnitData.Immutable.RadarJammerLevel == 1) EnemyRadarJammers.Add(unit);
			if (unit.UnitData.Immutable.IsPlanetaryArmorBooster) AlliedPlanetArmorBoosters.Add(unit);
			// Type-specific lists: the fortress types share AlliedRepairStations with mobile
			// repair stations, and guardian carriers join both regenerator lists.
			switch (unit.UnitData.Immutable.Type)
			{
				case ForegroundObjectType.PlanetaryCloaker:
					this.AlliedPlanetaryCloakers.Add(unit);
					break;
				case ForegroundObjectType.MobileRallyPost:
				case ForegroundObjectType.RedirectorRallyPost:
					this.AlliedRallyPosts.Add(unit);
					break;
				case ForegroundObjectType.InterplanetaryMunitionsBooster:
					this.AlliedInterPlanetMunitions.Add(unit);
					break;
				case ForegroundObjectType.MobileRepairStation:
					this.AlliedRepairStations.Add(unit);
					break;
				case ForegroundObjectType.FortressII:
				case ForegroundObjectType.SuperFortress:
				case ForegroundObjectType.AISuperFortress:
				case ForegroundObjectType.AIFortressI:
				case ForegroundObjectType.AIFortressII:
				case ForegroundObjectType.AIFortressIII:
				case ForegroundObjectType.ModularHumanFortress:
				case ForegroundObjectType.Fortress:
				case ForegroundObjectType.FlyingFortress:
				case ForegroundObjectType.MiniFortress:
					this.AlliedRepairStations.Add(unit);
					break;
				case ForegroundObjectType.NeinzulRegenerationChamber:
					this.AlliedNeinzulRegenerators.Add(unit);
					break;
				case ForegroundObjectType.AIGuardianCarrier:
				case ForegroundObjectType.AIGuardianCarrierII:
				case ForegroundObjectType.AIGuardianCarrierIII:
				case ForegroundObjectType.AIGuardianCarrierIV:
				case ForegroundObjectType.AIGuardianCarrierV:
					this.AlliedAnyTypeRegenerators.Add(unit);
					this.AlliedNeinzulRegenerators.Add(unit);
					break;
			}
		}
	}

	/// <summary>
	/// Fills the enemy lists for a unit; a unit skipped from enemy checking only reaches the mine
	/// and remains lists at the end. RemoveAsEnemy must test the same conditions so entries come
	/// back out.
	/// </summary>
	private void AddAsEnemy(ForegroundObject unit) //all units including minor factions marked as enemy
	{
		if (!(unit.UnitData.Immutable.IsSkippedFromEnemyUnitChecking))
		{
			EnemyUnits.Add(unit);
			// Only non-AI owners whose unit is in Normal action status count as human enemies, so
			// minor factions and units in other statuses stay out of these three lists.
			if (unit.UnitData.Player.Type != PlayerType.AI && unit.ActionStatus == ActionStatus.Normal)
			{
				EnemyHumanUnits.Add(unit);
				if (unit.UnitData.AttackPower > 0) EnemyHumanMilitaryUnits.Add(unit);
				if (unit.UnitData.Immutable.HackerType != HackerType.None) EnemyHumanSaboteurs.Add(unit);
			}
			if (unit.UnitData.Immutable.IsDangerousShip) EnemyDangerousUnits.Add(unit);
			// The AI team, or a running unit chart export, takes every enemy whether
			// auto-targetable or not.
			if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || IsAITeam || Game.Instance.IsExportingUnitRelativeChart)
			{
				EnemyAutoUnits.Add(unit);
			}
			if (unit.UnitData.Immutable.GetIsEverTargetable() || IsAITeam || Game.Instance.IsExportingUnitRelativeChart) EnemyTargetableUnits.Add(unit);
			if (unit.UnitData.Immutable.IsGuardedUnit) EnemyGuardedUnits.Add(unit);
			if (unit.UnitData.MoveSpeed > 0) EnemyMobile.Add(unit);
			if (unit.UnitData.AttackPower > 0)
			{
				EnemyMilitary.Add(unit);
				if (unit.UnitData.Immutable.ShipType != ShipType.Mine) EnemyMilitaryNonMines.Add(unit);
				if (unit.UnitData.Immutable.GetIsEverAutoTargetable()) EnemyAutoMilitary.Add(unit);
			}
			if (unit.UnitData.Immutable.HasCloaking) EnemyCloaking.Add(unit);
			if (unit.UnitData.Immutable.UsesTeleportation) EnemyTeleporting.Add(unit);
			if (unit.UnitData.Immutable.CreatesForceField && !unit.UnitData.Immutable.IsWeakForceField) EnemyStrongForceFields.Add(unit);
			if (unit.UnitData.Immutable.AIReinforceBonus > 0) EnemyReinforcementMultipliers.Add(unit);
			if (unit.UnitData.Immutable.IsExtendedMobileMilitary) EnemyExtendedMobileMilitary.Add(unit);
			// Starships flagged as scouts for listings stay out of EnemyStarships.
			if (unit.UnitData.Immutable.IsStarship && !unit.UnitData.Immutable.IsScoutForListings) EnemyStarships.Add(unit);
			if (unit.UnitData.Immutable.ShipType == ShipType.Guardian) EnemyGuardians.Add(unit);
			if (unit.UnitData.Immutable.IsMajorWeapon) EnemyMajorWeapons.Add(unit);
			if (unit.UnitData.Immutable.InterferesWithSupply) EnemySupplyInterferers.Add(unit);
			// Self-building enemies are kept out of the effect lists in this block.
			if (!unit.IsSelfBuilding)
			{
				if (unit.UnitData.Immutable.AttritionDamagePerSecond > 0) EnemyAttritionEmitters.Add(unit);
				if (unit.UnitData.Immutable.RadarJammerLevel > 0) EnemyRadarJammers.Add(unit);
				if (unit.UnitData.Immutable.IsOldStylePlanetaryArmorInhibitor) EnemyOldStylePlanetArmorInhibitors.Add(unit);
				if (unit.UnitData.Immutable.IsNewStylePlanetaryArmorInhibitor) EnemyNewStylePlanetArmorInhibitors.Add(unit);
				switch (unit.UnitData.Immutable.Type)
				{
					case ForegroundObjectType.PlanetaryCloaker:
						this.EnemyPlanetaryCloakers.Add(unit);
						break;
					case ForegroundObjectType.BlackHoleMachine:
					case ForegroundObjectType.AIBeachhead:
					case ForegroundObjectType.AIBeachheadII:
					case ForegroundObjectType.AIBeachheadIII:
					case ForegroundObjectType.AIBeachheadIV:
					case ForegroundObjectType.AIBeachheadV:
					case ForegroundObjectType.BlackHoleMachineNoAIP:
					case ForegroundObjectType.AICoreDualReactorGuardPost:
						this.EnemyBlackHoleMachines.Add(unit);
						break;
				}
				// Preventers of enemy teleportation and of all teleportation both count here.
				if (unit.UnitData.Immutable.PreventsEnemyTeleportation || unit.UnitData.Immutable.PreventsAllTeleportation) EnemyTeleportPreventers.Add(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByEighteenPointSevenFivePercent) ReducesEnemySpeedByEighteenPointSevenFivePercent.Add(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByThirtySevenPointFivePercent) ReducesEnemySpeedByThirtySevenPointFivePercent.Add(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByFiftyPercent) ReducesEnemySpeedByFiftyPercent.Add(unit);
				if (unit.UnitData.Immutable.AngersAICommandStations) EnemyAICommandStationAngerers.Add(unit);
			}
			switch (unit.UnitData.Immutable.ShipType)
			{
				case ShipType.Marauder:
					this.EnemyMarauders.Add(unit);
					break;
			}
			// These units are the input to RecalculateEnemyGravityRedundancy.
			if (unit.UnitData.Immutable.GravitationalBeamRange > 0) EnemyGravitations.Add(unit);
			if (!IsAITeam)
			{
				if (unit.UnitData.Immutable.TransportCapacity > 0 && unit.UnitData.Immutable.SwallowsEnemyShips) HumanPossiblyContainedInTransports.Add(unit);
			}
		}
		// Placed outside the skip check, so skipped mines and remains are still tracked; mines go
		// into both lists.
		switch (unit.UnitData.Immutable.ShipType)
		{
			case ShipType.Mine:
				EnemyMines.Add(unit);
				EnemyRemainsAndMines.Add(unit);
				break;
			case ShipType.Remains:
				EnemyRemainsAndMines.Add(unit);
				break;
		}
	}
	/// <summary>
	/// Undoes AddShip: routes the unit by the same stance and team rules to RemoveAsAlly or
	/// RemoveAsEnemy, then takes it out of the lists kept for both sides. A null unit, or one not
	/// recorded in ContainedFGObjectNumbers, is ignored, so a second remove does nothing. Stance
	/// and owner are read again now, so they must match what they were on add for the right lists
	/// to be cleaned.
	/// </summary>
	public void RemoveShip(ForegroundObject unit)
	{
		if (unit == null)
		{
			return;
		}
		if (!ContainedFGObjectNumbers.ContainsKey(unit.FGObjectNumber))
		{
			return;
		}
		// Forgetting the number first lets a later AddShip of the same unit be accepted.
		ContainedFGObjectNumbers.Remove(unit.FGObjectNumber);
		if (unit.ActionStatus == ActionStatus.MinorFaction)
		{
			switch (unit.UnitData.Immutable.MinorFactionStance)
			{
				case MinorFactionStance.PlayerAlly:

					if (IsAITeam)
					{
						RemoveAsEnemy(unit);
					}
					else
					{
						RemoveAsAlly(unit);
					}

					break;
				case MinorFactionStance.EnemyToAll:
					RemoveAsEnemy(unit);
					break;
				case MinorFactionStance.AIAlly:
					if (IsAITeam)
					{
						RemoveAsAlly(unit);
					}
					else
					{
						RemoveAsEnemy(unit);
					}

					break;
				case MinorFactionStance.AllyToAll:
					RemoveAsAlly(unit);
					break;
			}
		}
		else
		{
			if (Player.PlayerToTeam(unit.UnitData.PlayerNumber, true) == BasicTeamNumber)
			{
				RemoveAsAlly(unit);
			}
			else
			{
				RemoveAsEnemy(unit);
			}

		}
		if (!(unit.UnitData.Immutable.IsSkippedFromEnemyUnitChecking))
		{
			if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || unit.UnitData.Player.Type != PlayerType.AI)
			{
				AllAutoUnits.Remove(unit);
			}
			// List.Remove returns false and leaves the list unchanged when the unit is not in it.
			if ((unit.ActionStatus != ActionStatus.MinorFaction || (unit.UnitData.Immutable.MinorFactionStance != MinorFactionStance.EnemyToAll)))
			{
				if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || unit.UnitData.Player.Type != PlayerType.AI)
				{
					AllNonNeutralAutoUnits.Remove(unit);
				}
			}			
		}
		if (unit.UnitData.Immutable.IsSelfAttritionPreventer)
		{
			AllSelfAttritionPreventingShips.Remove(unit);
		}
	}

	/// <summary>
	/// Mirror of AddAsAlly: tests the same predicates on the unit's current data and removes the
	/// unit from each list whose test passes; List.Remove drops only the first occurrence.
	/// </summary>
	private void RemoveAsAlly(ForegroundObject unit) // all units including minor factions marked as ally
	{
		AlliedUnits.Remove(unit);
		// If no per-type list exists for this type, Remove on the null entry throws; the catch
		// only logs the type and the unit's planet name, and the rest of the removal goes on.
		try
		{
			AlliedShipsByType[(int)unit.UnitData.Immutable.Type].Remove(unit);
		}
		catch 
		{
			Debug.Log(unit.UnitData.Immutable.Type + "," + unit.CurrentPlanet.Name);
		}

		if (unit.ActionStatus != ActionStatus.MinorFaction) AlliedNonMinorFaction.Remove(unit); //all units excluding minor factions, so effectively all actual allies

		if (unit.UnitData.AttackPower > 0)
		{
			AlliedMilitary.Remove(unit);
			if (unit.UnitData.MoveSpeed > 0) AlliedMobileMilitary.Remove(unit);
		}
		if (unit.UnitData.ArmorRating > 0) AlliedArmored.Remove(unit);
		if (unit.UnitData.Immutable.HasCloaking) AlliedCloaking.Remove(unit);
		if (unit.UnitData.MoveSpeed > 0 && !unit.UnitData.Immutable.UsesTeleportation) MobileNonTeleportingUnits.Remove(unit);
		if (!IsAITeam)
		{
			if (unit.UnitData.Immutable.CounterShooterRadius > 0 && !unit.UnitData.Immutable.CreatesForceField) HumanRenderAlliedCounterShooters.Remove(unit);
			if (unit.UnitData.Immutable.CreatesForceField) HumanRenderAlliedAllForceFields.Remove(unit);
			if (unit.UnitData.Immutable.IsUnofficialMobileMilitary) HumanAlliedUnofficialMobileMilitary.Remove(unit);
			if (!unit.UnitData.Immutable.IsBlind && unit.ActionStatus != ActionStatus.MinorFaction)
			{
				HumanAlliedNonBlind.Remove(unit);
			}

			if (unit.UnitData.Immutable.IsStarship) HumanAlliedStarships.Remove(unit);
			if (unit.UnitData.Immutable.TransportCapacity > 0 && !unit.UnitData.Immutable.SwallowsEnemyShips) //picky swallowers
			{
				HumanAlliedTransports.Remove(unit);
				HumanPossiblyContainedInTransports.Remove(unit);
			}
			if (unit.UnitData.Immutable.Type == ForegroundObjectType.StarshipConstructor) HumanAlliedStarshipConstructors.Remove(unit);
			if (unit.UnitData.Immutable.BuyCategories.Length > 0 && unit.UnitData.Immutable.HasBuildQueue) HumanAlliedConstructors.Remove(unit);
			if (unit.UnitData.Immutable.IsScout)
			{
				HumanAlliedScouts.Remove(unit);
				if (unit.UnitData.MoveSpeed > 0) HumanAlliedMobileScouts.Remove(unit);
			}
		}

		// Membership in AlliedSelfBuildingUnits, not the current IsSelfBuilding flag, picks the
		// branch: a unit recorded as self-building is only taken out of that list, otherwise its
		// capability lists are cleaned.
		if (AlliedSelfBuildingUnits.Contains(unit))
		{
			AlliedSelfBuildingUnits.Remove(unit);
		}
		else //not self building
		{
			if (unit.UnitData.Immutable.CreatesForceField) AlliedForceFields.Remove(unit);
			if (unit.UnitData.Immutable.FiresCounterMissiles) AlliedCounterMissiles.Remove(unit);
			if (unit.UnitData.Immutable.FiresCounterDarkMatterFlares) AlliedCounterNegativeEnergy.Remove(unit);
			if (unit.UnitData.Immutable.FiresCounterSniperFlares) AlliedCounterSniper.Remove(unit);
			if (unit.UnitData.Immutable.IsFiniteCounterPlatform) AlliedFiniteCounters.Remove(unit);
			if (unit.UnitData.Immutable.ReducesLazers) AlliedLaserReducers.Remove(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingShots) AlliedCounterAll.Remove(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingMissiles) AlliedDecoyMissiles.Remove(unit);
			if (unit.UnitData.Immutable.AttractsAllIncomingLasers) AlliedDecoyLasers.Remove(unit);
			if (unit.UnitData.Immutable.SpeedBoostCount > 0) AlliedSpeedBoosters.Remove(unit);
			if (unit.UnitData.Immutable.IsRegenerator) AlliedRegenerators.Remove(unit);
			if (unit.UnitData.Immutable.HasWarpDetection || unit.UnitData.Immutable.HasAdvancedWarpDetection) AlliedWarpDetectors.Remove(unit);
			if (unit.UnitData.Immutable.HasAdvancedWarpDetection) AlliedAdvancedWarpDetectors.Remove(unit);
			if (unit.UnitData.Immutable.UsesAISubroutineLogic) AlliedHybridHives.Remove(unit);
			if (unit.UnitData.Immutable.IncreasesAllySpeedByOneHundredPercent) IncreasesAllySpeedByOneHundredPercent.Remove(unit);
			if (unit.UnitData.Immutable.IncreasesAllySpeedByTwoHundredPercent) IncreasesAllySpeedByTwoHundredPercent.Remove(unit);
			// Same crossover as in AddAsAlly: these allied units are removed from the Enemy-named
			// lists.
			if (unit.UnitData.Immutable.PreventsAllTeleportation) EnemyTeleportPreventers.Remove(unit);
			if (unit.UnitData.Immutable.RadarJammerLevel == 1) EnemyRadarJammers.Remove(unit);
			if (unit.UnitData.Immutable.IsPlanetaryArmorBooster) AlliedPlanetArmorBoosters.Remove(unit);
			switch (unit.UnitData.Immutable.Type)
			{
				case ForegroundObjectType.PlanetaryCloaker:
					this.AlliedPlanetaryCloakers.Remove(unit);
					break;
				case ForegroundObjectType.MobileRallyPost:
				case ForegroundObjectType.RedirectorRallyPost:
					this.AlliedRallyPosts.Remove(unit);
					break;
				case ForegroundObjectType.InterplanetaryMunitionsBooster:
					this.AlliedInterPlanetMunitions.Remove(unit);
					break;
				case ForegroundObjectType.MobileRepairStation:
					this.AlliedRepairStations.Remove(unit);
					break;
				case ForegroundObjectType.FortressII:
				case ForegroundObjectType.SuperFortress:
				case ForegroundObjectType.AISuperFortress:
				case ForegroundObjectType.AIFortressI:
				case ForegroundObjectType.AIFortressII:
				case ForegroundObjectType.AIFortressIII:
				case ForegroundObjectType.ModularHumanFortress:
				case ForegroundObjectType.Fortress:
				case ForegroundObjectType.FlyingFortress:
				case ForegroundObjectType.MiniFortress:
					this.AlliedRepairStations.Remove(unit);
					break;
				case ForegroundObjectType.NeinzulRegenerationChamber:
					this.AlliedNeinzulRegenerators.Remove(unit);
					break;
				case ForegroundObjectType.AIGuardianCarrier:
				case ForegroundObjectType.AIGuardianCarrierII:
				case ForegroundObjectType.AIGuardianCarrierIII:
				case ForegroundObjectType.AIGuardianCarrierIV:
				case ForegroundObjectType.AIGuardianCarrierV:
					this.AlliedAnyTypeRegenerators.Remove(unit);
					this.AlliedNeinzulRegenerators.Remove(unit);
					break;
			}
		}
	}

	/// <summary>
	/// Mirror of AddAsEnemy; a unit skipped from enemy checking is only removed from the mine and
	/// remains lists.
	/// </summary>
	private void RemoveAsEnemy(ForegroundObject unit) //all units including minor factions marked as enemy
	{
		if (!(unit.UnitData.Immutable.IsSkippedFromEnemyUnitChecking))
		{
			EnemyUnits.Remove(unit);
			if (unit.UnitData.Player.Type != PlayerType.AI && unit.ActionStatus == ActionStatus.Normal)
			{
				EnemyHumanUnits.Remove(unit);
				if (unit.UnitData.AttackPower > 0) EnemyHumanMilitaryUnits.Remove(unit);
				if (unit.UnitData.Immutable.HackerType != HackerType.None) EnemyHumanSaboteurs.Remove(unit);
			}

			if (unit.UnitData.Immutable.IsDangerousShip) EnemyDangerousUnits.Remove(unit);
			if (unit.UnitData.Immutable.GetIsEverAutoTargetable() || IsAITeam || Game.Instance.IsExportingUnitRelativeChart)
			{
				EnemyAutoUnits.Remove(unit);
			}
			if (unit.UnitData.Immutable.GetIsEverTargetable() || IsAITeam || Game.Instance.IsExportingUnitRelativeChart) EnemyTargetableUnits.Remove(unit);
			if (unit.UnitData.Immutable.IsGuardedUnit) EnemyGuardedUnits.Remove(unit);
			if (unit.UnitData.MoveSpeed > 0) EnemyMobile.Remove(unit);
			if (unit.UnitData.AttackPower > 0)
			{
				EnemyMilitary.Remove(unit);
				if (unit.UnitData.Immutable.ShipType != ShipType.Mine) EnemyMilitaryNonMines.Remove(unit);
				if (unit.UnitData.Immutable.GetIsEverAutoTargetable()) EnemyAutoMilitary.Remove(unit);
			}
			if (unit.UnitData.Immutable.HasCloaking) EnemyCloaking.Remove(unit);
			if (unit.UnitData.Immutable.UsesTeleportation) EnemyTeleporting.Remove(unit);
			if (unit.UnitData.Immutable.CreatesForceField && !unit.UnitData.Immutable.IsWeakForceField) EnemyStrongForceFields.Remove(unit);
			if (unit.UnitData.Immutable.AIReinforceBonus > 0) EnemyReinforcementMultipliers.Remove(unit);
			if (unit.UnitData.Immutable.IsExtendedMobileMilitary) EnemyExtendedMobileMilitary.Remove(unit);
			if (unit.UnitData.Immutable.IsStarship && !unit.UnitData.Immutable.IsScoutForListings) EnemyStarships.Remove(unit);
			if (unit.UnitData.Immutable.ShipType == ShipType.Guardian) EnemyGuardians.Remove(unit);
			if (unit.UnitData.Immutable.IsMajorWeapon) EnemyMajorWeapons.Remove(unit);
			if (unit.UnitData.Immutable.InterferesWithSupply) EnemySupplyInterferers.Remove(unit);
			// These removals run only when the unit is not self-building now, using the same test
			// as the add.
			if (!unit.IsSelfBuilding)
			{
				if (unit.UnitData.Immutable.AttritionDamagePerSecond > 0) EnemyAttritionEmitters.Remove(unit);
				if (unit.UnitData.Immutable.RadarJammerLevel > 0) EnemyRadarJammers.Remove(unit);
				if (unit.UnitData.Immutable.IsOldStylePlanetaryArmorInhibitor) EnemyOldStylePlanetArmorInhibitors.Remove(unit);
				if (unit.UnitData.Immutable.IsNewStylePlanetaryArmorInhibitor) EnemyNewStylePlanetArmorInhibitors.Remove(unit);
				switch (unit.UnitData.Immutable.Type)
				{
					case ForegroundObjectType.PlanetaryCloaker:
						this.EnemyPlanetaryCloakers.Remove(unit);
						break;
					case ForegroundObjectType.BlackHoleMachine:
					case ForegroundObjectType.AIBeachhead:
					case ForegroundObjectType.AIBeachheadII:
					case ForegroundObjectType.AIBeachheadIII:
					case ForegroundObjectType.AIBeachheadIV:
					case ForegroundObjectType.AIBeachheadV:
					case ForegroundObjectType.BlackHoleMachineNoAIP:
					case ForegroundObjectType.AICoreDualReactorGuardPost:
						this.EnemyBlackHoleMachines.Remove(unit);
						break;
				}
				if (unit.UnitData.Immutable.PreventsEnemyTeleportation || unit.UnitData.Immutable.PreventsAllTeleportation) EnemyTeleportPreventers.Remove(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByEighteenPointSevenFivePercent) ReducesEnemySpeedByEighteenPointSevenFivePercent.Remove(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByThirtySevenPointFivePercent) ReducesEnemySpeedByThirtySevenPointFivePercent.Remove(unit);
				if (unit.UnitData.Immutable.ReducesEnemySpeedByFiftyPercent) ReducesEnemySpeedByFiftyPercent.Remove(unit);
				if (unit.UnitData.Immutable.AngersAICommandStations) EnemyAICommandStationAngerers.Remove(unit);
			}
			switch (unit.UnitData.Immutable.ShipType)
			{
				case ShipType.Marauder:
					this.EnemyMarauders.Remove(unit);
					break;
			}
			if (unit.UnitData.Immutable.GravitationalBeamRange > 0) EnemyGravitations.Remove(unit);
			if (!IsAITeam)
			{
				if (unit.UnitData.Immutable.TransportCapacity > 0 && unit.UnitData.Immutable.SwallowsEnemyShips) HumanPossiblyContainedInTransports.Remove(unit);
			}
		}
		switch (unit.UnitData.Immutable.ShipType)
		{
			case ShipType.Mine:
				EnemyMines.Remove(unit);
				EnemyRemainsAndMines.Remove(unit);
				break;
			case ShipType.Remains:
				EnemyRemainsAndMines.Remove(unit);
				break;
		}
	}

	/// <summary>
	/// Chooses which list of candidate targets a unit should scan. The result is one of this
	/// rollup's own live lists, not a copy, so callers see later adds and removes and must not
	/// change it. For a death explosion, units whose explosion hurts friends and all minor factions
	/// get AllAutoUnits, and others get EnemyTargetableUnits; otherwise minor factions go by stance
	/// and every other unit gets EnemyAutoUnits.
	/// </summary>
	public List<ForegroundObject> GetEnemyAutoUnitsForObject(ForegroundObject Object, bool IsForDeathExplosion)
	{
		if (IsForDeathExplosion)
		{
			if (Object.UnitData.Immutable.ExplosionsEqualsDeathHurtsFriendly || Object.ActionStatus == ActionStatus.MinorFaction)
			{
				return this.AllAutoUnits;
			}
			else
			{

			return this.EnemyTargetableUnits;
			}
		}
		else
		{

			// AIAlly and PlayerAlly minor factions both get the enemies of the team this rollup
			// was built for, so which units they face depends on which team's rollup the caller
			// asks.
			if (Object.ActionStatus == ActionStatus.MinorFaction)
			{
				switch (Object.UnitData.Immutable.MinorFactionStance)
				{
					case MinorFactionStance.AIAlly:
						return EnemyAutoUnits;
					case MinorFactionStance.PlayerAlly:
						return EnemyAutoUnits;
					case MinorFactionStance.EnemyToAll:
						return this.AllNonNeutralAutoUnits;
					case MinorFactionStance.AllyToAll:
						// AllyToAll minor factions get no targets.
						return this.EmptyList;
				}
			}

			// Also reached by a minor faction whose stance is outside the four cases above.
			return this.EnemyAutoUnits;
		}

	}
	/// <summary>
	/// Same choice as GetEnemyAutoUnitsForObject but built on EnemyUnits, which holds every
	/// non-skipped enemy whether targetable or not. EnemyToAll minor factions still get
	/// AllNonNeutralAutoUnits, and death explosions that hurt friends still get AllAutoUnits.
	/// </summary>
	public List<ForegroundObject> GetEnemyUnitsForObject(ForegroundObject Object, bool IsForDeathExplosion)
	{
		if (IsForDeathExplosion)
		{
			if (Object.UnitData.Immutable.ExplosionsEqualsDeathHurtsFriendly || Object.ActionStatus == ActionStatus.MinorFaction)
			{
				return this.AllAutoUnits;
			}
			else
			{

				return this.EnemyUnits;
			}
		}
		else
		{

			if (Object.ActionStatus == ActionStatus.MinorFaction)
			{
				switch (Object.UnitData.Immutable.MinorFactionStance)
				{
					case MinorFactionStance.AIAlly:
						return EnemyUnits;
					case MinorFactionStance.PlayerAlly:
						return EnemyUnits;
					case MinorFactionStance.EnemyToAll:
						return this.AllNonNeutralAutoUnits;
					case MinorFactionStance.AllyToAll:
						return this.EmptyList;
				}
			}

			return this.EnemyUnits;
		}

	}

	/// <summary>
	/// Counts allies of one type that are planetary roamers, or that guard something without a
	/// coordinating ship; returns 0 when no ally of the type has ever been added.
	/// </summary>
	public int GetNumberOfAlliedGuardingOrRoamerShipsOfType(ForegroundObjectType Type)
	{
		List<ForegroundObject> shipsOfType = AlliedShipsByType[(int)Type];
		if (shipsOfType == null) return 0;
		int count = 0;
		for (int i = 0; i < shipsOfType.Count; i++)
		{
			var Unit = shipsOfType[i];
			if (Unit.AIBehaviorType == AIBehaviorType.PlantaryRoamer || (Unit.GuardingObject != null && Unit.CoordinatingShip == null))
			{
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// Counts allies of one type owned by the given player; allies of several players share one
	/// per-type list, so the owner filter separates them.
	/// </summary>
	public int GetNumberOfMyShipsOfType(int PlayerNumber, ForegroundObjectType Type)
	{
		List<ForegroundObject> shipsOfType = AlliedShipsByType[(int)Type];
		if (shipsOfType == null) return 0;
		int count = 0;
		for (int i = 0; i < shipsOfType.Count; i++)
		{
			var Unit = shipsOfType[i];
			if (Unit.UnitData.PlayerNumber == PlayerNumber)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Counts every current ally of the type, including self-building and minor-faction allies,
	/// since AddAsAlly puts each ally in its per-type list.
	/// </summary>
	public int GetNumberOfAlliedShipsOfType(ForegroundObjectType Type)
	{
		List<ForegroundObject> shipsOfType = AlliedShipsByType[(int)Type];

		if (shipsOfType == null) return 0;

		return shipsOfType.Count;
	}
  
	/// <summary>
	/// Linear scan over both sides' self-attrition preventers, so its cost grows with that list.
	/// </summary>
	public int GetNumberOfSelfAttritionPreventersOfType(ForegroundObjectType objectType)
	{
		int count = 0;
        for (int i = 0; i < AllSelfAttritionPreventingShips.Count; i++)
        {
			if (AllSelfAttritionPreventingShips[i].UnitData.Immutable.Type == objectType) count++;
    }
		return count;
	}

	/// <summary>
	/// Refreshes derived values on each call: rebuilds AlliedSpeedBoostCount, counts down the
	/// area-of-effect delay slots, and resets LostAlliedUnits when no allies remain. Example: two
	/// boosters with SpeedBoostCount 2 and 3, the second still self-building, give
	/// AlliedSpeedBoostCount 2.
	/// </summary>
	public void Recalculate()
	{
		this.AlliedSpeedBoostCount = 0;

		ForegroundObject unit;
		for (int i = 0; i < AlliedSpeedBoosters.Count; i++)
		{
			unit = AlliedSpeedBoosters[i];
			
			if (unit.IsSelfBuilding)
			{
				continue;
			}
			
			// A booster with a disabled buy queue is skipped only when its owner's player number
			// is below 8; owners numbered 8 or higher count either way.
			if (unit.IsBuyQueueEnabled == false && unit.UnitData.PlayerNumber < 8) continue;

			{
				this.AlliedSpeedBoostCount += unit.UnitData.Immutable.SpeedBoostCount;
			}
		}

		// Positive slots drop by one per call and stop at zero, since only positive values are
		// lowered. Slot 8 is held back except on the first simulated cycle of a game second: a
		// value of 3 falls to 2 once that cycle has run, however many other cycles ran in the same
		// second.
		for (int i = 0; i < 16; i++)
		{
			if (this.CurrentAreaOfEffectPlanetDelay[i] > 0)
			{
				if (i == 8 && Game.Instance.IsSimulatingFirstCycleOfThisGameSecond == false) continue;
				this.CurrentAreaOfEffectPlanetDelay[i] = this.CurrentAreaOfEffectPlanetDelay[i] - 1;

			}
		}
		// LostAlliedUnits is only reset here, once the planet holds no allies for this team.
		if (this.AlliedUnits.Count == 0)
			this.LostAlliedUnits = 0;
	}

	/// <summary>
	/// Passes every tracked list and every per-type list to Configuration.SafelyTrim unless the
	/// game settings suppress midgame trimming; per-type entries are null for types that never had
	/// an ally.
	/// </summary>
	public void TrimHeapUsageDuringPlay(bool TrimAggressively)
	{
		if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming)
		{
			return;
		}
		// trim various tallies of units

		Configuration.SafelyTrim(this.AllAutoUnits, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAdvancedWarpDetectors, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedArmored, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCloaking, TrimAggressively);
		Configuration.SafelyTrim(this.MobileNonTeleportingUnits, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterAll, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterMissiles, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterNegativeEnergy, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterSniper, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedFiniteCounters, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedDecoyMissiles, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedDecoyLasers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedHybridHives, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedInterPlanetMunitions, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedLaserReducers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedMobileMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedNeinzulRegenerators, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAnyTypeRegenerators, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedNonMinorFaction, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedPlanetArmorBoosters, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedPlanetaryCloakers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedRallyPosts, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedRegenerators, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedRepairStations, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedSpeedBoosters, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedUnits, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedWarpDetectors, TrimAggressively);
		Configuration.SafelyTrim(this.AllNonNeutralAutoUnits, TrimAggressively);
		Configuration.SafelyTrim(this.AllSelfAttritionPreventingShips, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyAICommandStationAngerers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyAttritionEmitters, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyAutoMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyAutoUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyBlackHoleMachines, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyCloaking, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyDangerousUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyExtendedMobileMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyGuardedUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyHumanUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyHumanMilitaryUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyHumanSaboteurs, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMajorWeapons, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMarauders, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMilitaryNonMines, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMines, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyGravitations, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyMobile, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyOldStylePlanetArmorInhibitors, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyNewStylePlanetArmorInhibitors, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyPlanetaryCloakers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyRadarJammers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyReinforcementMultipliers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyRemainsAndMines, TrimAggressively);
		Configuration.SafelyTrim(this.IncreasesAllySpeedByOneHundredPercent, TrimAggressively);
		Configuration.SafelyTrim(this.IncreasesAllySpeedByTwoHundredPercent, TrimAggressively);
		Configuration.SafelyTrim(this.ReducesEnemySpeedByEighteenPointSevenFivePercent, TrimAggressively);
		Configuration.SafelyTrim(this.ReducesEnemySpeedByThirtySevenPointFivePercent, TrimAggressively);
		Configuration.SafelyTrim(this.ReducesEnemySpeedByFiftyPercent, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyStarships, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyGuardians, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyStrongForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.EnemySupplyInterferers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyTargetableUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyTeleporting, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyTeleportPreventers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyUnits, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedConstructors, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedMobileScouts, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedNonBlind, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedScouts, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedStarshipConstructors, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedStarships, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedTransports, TrimAggressively);
		Configuration.SafelyTrim(this.HumanPossiblyContainedInTransports, TrimAggressively);
		Configuration.SafelyTrim(this.HumanAlliedUnofficialMobileMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.HumanRenderAlliedAllForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.HumanRenderAlliedCounterShooters, TrimAggressively);
		for (int i = 0; i < AlliedShipsByType.Length; i++) Configuration.SafelyTrim(this.AlliedShipsByType[i], TrimAggressively);
	}

	/// <summary>
	/// Teardown: clears every list, sets each list field and Planet to null, and empties the
	/// per-type array. After this, AddShip, RemoveShip and the query methods would dereference null
	/// lists, so this must be the last call made on the instance.
	/// </summary>
	public void ClearAllReferencesToTheHeap()
	{
		Configuration.SafelyClear(this.AllAutoUnits);
		this.AllAutoUnits = null;
		Configuration.SafelyClear(this.AlliedAdvancedWarpDetectors);
		this.AlliedAdvancedWarpDetectors = null;
		Configuration.SafelyClear(this.AlliedArmored);
		this.AlliedArmored = null;
		Configuration.SafelyClear(this.AlliedCloaking);
		this.AlliedCloaking = null;
		Configuration.SafelyClear(this.MobileNonTeleportingUnits);
		this.MobileNonTeleportingUnits = null;
		Configuration.SafelyClear(this.AlliedCounterAll);
		this.AlliedCounterAll = null;
		Configuration.SafelyClear(this.AlliedCounterMissiles);
		this.AlliedCounterMissiles = null;
		Configuration.SafelyClear(this.AlliedCounterNegativeEnergy);
		this.AlliedCounterNegativeEnergy = null;
		Configuration.SafelyClear(this.AlliedCounterSniper);
		this.AlliedCounterSniper = null;
		Configuration.SafelyClear(this.AlliedFiniteCounters);
		this.AlliedFiniteCounters = null;
		Configuration.SafelyClear(this.AlliedDecoyMissiles);
		this.AlliedDecoyMissiles = null;
		Configuration.SafelyClear(this.AlliedDecoyLasers);
		this.AlliedDecoyLasers = null;
		Configuration.SafelyClear(this.AlliedForceFields);
		this.AlliedForceFields = null;
		Configuration.SafelyClear(this.AlliedHybridHives);
		this.AlliedHybridHives = null;
		Configuration.SafelyClear(this.AlliedInterPlanetMunitions);
		this.AlliedInterPlanetMunitions = null;
		Configuration.SafelyClear(this.AlliedLaserReducers);
		this.AlliedLaserReducers = null;
		Configuration.SafelyClear(this.AlliedMilitary);
		this.AlliedMilitary = null;
		Configuration.SafelyClear(this.AlliedMobileMilitary);
		this.AlliedMobileMilitary = null;
		Configuration.SafelyClear(this.AlliedNeinzulRegenerators);
		this.AlliedNeinzulRegenerators = null;
		Configuration.SafelyClear(this.AlliedAnyTypeRegenerators);
		this.AlliedAnyTypeRegenerators = null;
		Configuration.SafelyClear(this.AlliedNonMinorFaction);
		this.AlliedNonMinorFaction = null;
		Configuration.SafelyClear(this.AlliedSelfBuildingUnits);
		this.AlliedSelfBuildingUnits = null;
		Configuration.SafelyClear(this.AlliedPlanetArmorBoosters);
		this.AlliedPlanetArmorBoosters = null;
		Configuration.SafelyClear(this.AlliedPlanetaryCloakers);
		this.AlliedPlanetaryCloakers = null;
		Configuration.SafelyClear(this.AlliedRallyPosts);
		this.AlliedRallyPosts = null;
		Configuration.SafelyClear(this.AlliedRegenerators);
		this.AlliedRegenerators = null;
		Configuration.SafelyClear(this.AlliedRepairStations);
		this.AlliedRepairStations = null;
		Configuration.SafelyClear(this.AlliedSpeedBoosters);
		this.AlliedSpeedBoosters = null;
		Configuration.SafelyClear(this.AlliedUnits);
		this.AlliedUnits = null;
		Configuration.SafelyClear(this.AlliedWarpDetectors);
		this.AlliedWarpDetectors = null;
		Configuration.SafelyClear(this.AllNonNeutralAutoUnits);
		this.AllNonNeutralAutoUnits = null;
		Configuration.SafelyClear(this.AllSelfAttritionPreventingShips);
		this.AllSelfAttritionPreventingShips = null;
		Configuration.SafelyClear(this.EmptyList);
		this.EmptyList = null;
		Configuration.SafelyClear(this.EnemyAICommandStationAngerers);
		this.EnemyAICommandStationAngerers = null;
		Configuration.SafelyClear(this.EnemyAttritionEmitters);
		this.EnemyAttritionEmitters = null;
		Configuration.SafelyClear(this.EnemyAutoMilitary);
		this.EnemyAutoMilitary = null;
		Configuration.SafelyClear(this.EnemyAutoUnits);
		this.EnemyAutoUnits = null;
		Configuration.SafelyClear(this.EnemyBlackHoleMachines);
		this.EnemyBlackHoleMachines = null;
		Configuration.SafelyClear(this.EnemyCloaking);
		this.EnemyCloaking = null;
		Configuration.SafelyClear(this.EnemyDangerousUnits);
		this.EnemyDangerousUnits = null;
		Configuration.SafelyClear(this.EnemyExtendedMobileMilitary);
		this.EnemyExtendedMobileMilitary = null;
		Configuration.SafelyClear(this.EnemyGuardedUnits);
		this.EnemyGuardedUnits = null;
		Configuration.SafelyClear(this.EnemyHumanUnits);
		this.EnemyHumanUnits = null;
		Configuration.SafelyClear(this.EnemyHumanMilitaryUnits);
		this.EnemyHumanMilitaryUnits = null;
		Configuration.SafelyClear(this.EnemyHumanSaboteurs);
		this.EnemyHumanSaboteurs = null;
		Configuration.SafelyClear(this.EnemyMajorWeapons);
		this.EnemyMajorWeapons = null;
		Configuration.SafelyClear(this.EnemyMarauders);
		this.EnemyMarauders = null;
		Configuration.SafelyClear(this.EnemyMilitary);
		this.EnemyMilitary = null;
		Configuration.SafelyClear(this.EnemyMilitaryNonMines);
		this.EnemyMilitaryNonMines = null;
		Configuration.SafelyClear(this.EnemyMines);
		this.EnemyMines = null;
		Configuration.SafelyClear(this.EnemyGravitations);
		this.EnemyGravitations = null;
		Configuration.SafelyClear(this.EnemyMobile);
		this.EnemyMobile = null;
		Configuration.SafelyClear(this.EnemyOldStylePlanetArmorInhibitors);
		this.EnemyOldStylePlanetArmorInhibitors = null;
		Configuration.SafelyClear(this.EnemyNewStylePlanetArmorInhibitors);
		this.EnemyNewStylePlanetArmorInhibitors = null;
		Configuration.SafelyClear(this.EnemyPlanetaryCloakers);
		this.EnemyPlanetaryCloakers = null;
		Configuration.SafelyClear(this.EnemyRadarJammers);
		this.EnemyRadarJammers = null;
		Configuration.SafelyClear(this.EnemyReinforcementMultipliers);
		this.EnemyReinforcementMultipliers = null;
		Configuration.SafelyClear(this.EnemyRemainsAndMines);
		this.EnemyRemainsAndMines = null;
		Configuration.SafelyClear(this.IncreasesAllySpeedByOneHundredPercent);
		this.IncreasesAllySpeedByOneHundredPercent = null;
		Configuration.SafelyClear(this.IncreasesAllySpeedByTwoHundredPercent);
		this.IncreasesAllySpeedByTwoHundredPercent = null;
		Configuration.SafelyClear(this.ReducesEnemySpeedByEighteenPointSevenFivePercent);
		this.ReducesEnemySpeedByEighteenPointSevenFivePercent = null;
		Configuration.SafelyClear(this.ReducesEnemySpeedByThirtySevenPointFivePercent);
		this.ReducesEnemySpeedByThirtySevenPointFivePercent = null;
		Configuration.SafelyClear(this.ReducesEnemySpeedByFiftyPercent);
		this.ReducesEnemySpeedByFiftyPercent = null;
		Configuration.SafelyClear(this.EnemyStarships);
		this.EnemyStarships = null;
		Configuration.SafelyClear(this.EnemyGuardians);
		this.EnemyGuardians = null;
		Configuration.SafelyClear(this.EnemyStrongForceFields);
		this.EnemyStrongForceFields = null;
		Configuration.SafelyClear(this.EnemySupplyInterferers);
		this.EnemySupplyInterferers = null;
		Configuration.SafelyClear(this.EnemyTargetableUnits);
		this.EnemyTargetableUnits = null;
		Configuration.SafelyClear(this.EnemyTeleporting);
		this.EnemyTeleporting = null;
		Configuration.SafelyClear(this.EnemyTeleportPreventers);
		this.EnemyTeleportPreventers = null;
		Configuration.SafelyClear(this.EnemyUnits);
		this.EnemyUnits = null;
		Configuration.SafelyClear(this.HumanAlliedConstructors);
		this.HumanAlliedConstructors = null;
		Configuration.SafelyClear(this.HumanAlliedMobileScouts);
		this.HumanAlliedMobileScouts = null;
		Configuration.SafelyClear(this.HumanAlliedNonBlind);
		this.HumanAlliedNonBlind = null;
		Configuration.SafelyClear(this.HumanAlliedScouts);
		this.HumanAlliedScouts = null;
		Configuration.SafelyClear(this.HumanAlliedStarshipConstructors);
		this.HumanAlliedStarshipConstructors = null;
		Configuration.SafelyClear(this.HumanAlliedStarships);
		this.HumanAlliedStarships = null;
		Configuration.SafelyClear(this.HumanAlliedTransports);
		this.HumanAlliedTransports = null;
		Configuration.SafelyClear(this.HumanPossiblyContainedInTransports);
		this.HumanPossiblyContainedInTransports = null;
		Configuration.SafelyClear(this.HumanAlliedUnofficialMobileMilitary);
		this.HumanAlliedUnofficialMobileMilitary = null;
		Configuration.SafelyClear(this.HumanRenderAlliedAllForceFields);
		this.HumanRenderAlliedAllForceFields = null;
		Configuration.SafelyClear(this.HumanRenderAlliedCounterShooters);
		this.HumanRenderAlliedCounterShooters = null;
		this.Planet = null;

		for (int i = 0; i < AlliedShipsByType.Length; i++)
		{
			Configuration.SafelyClear(this.AlliedShipsByType[i]);
			this.AlliedShipsByType[i] = null;
		}
	}

	/// <summary>
	/// Writes null into every value before clearing the dictionary; a null dictionary is ignored.
	/// </summary>
	private void SafelyClearDictionary(Dictionary<int, ForegroundObject> Dictionary)
	{
		if (Dictionary != null)
		{
			// Keys are copied into an array first so the loop writes through the indexer without
			// enumerating the live key collection.
			int[] keys = new int[Dictionary.Keys.Count];
			Dictionary.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				Dictionary[keys[i]] = null;
			}
			Dictionary.Clear();
		}
	}
	/// <summary>
	/// Reports whether any enemy military unit other than a mine is present and not fully cloaked.
	/// For team 0 the unit must also be a dangerous ship not marked as never being an attack or
	/// threat; any other team number accepts every such unit. Example: one partly cloaked enemy
	/// unit that is not dangerous returns true for team 1 and false for team 0.
	/// </summary>
	public bool GetHasAnyEnemiesThatShouldProvokeAutoBuilding()
	{
		for (int i = 0; i < this.EnemyMilitaryNonMines.Count; i++)
		{
			ForegroundObject foregroundObject = this.EnemyMilitaryNonMines[i];
			if (foregroundObject.CloakingLevel != CloakingLevel.Full)
			{
				if (this.BasicTeamNumber != 0 || (foregroundObject.UnitData.Immutable.IsDangerousShip && !foregroundObject.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat))
				{
					return true;
				}
			}
		}
		return false;
	}
}
