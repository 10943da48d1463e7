/*
 * Keeps the AI side's copy of one game unit and the combat and protection checks that the AI runs
 * on that copy. SendStateToAI takes a snapshot of a ForegroundObject into an AIUnitUpdate and
 * hands it to AILoop.QueueAIUnitUpdate. ParseDataIntoAILoop applies such an update: it finds or
 * creates the AIUnit, then calls ReadStateAtAI. ReadStateAtAI copies the fields and turns object
 * and planet numbers into references through CheckLinkedUnits, TryGetAIUnit and the PlanetNumber
 * setter, which keeps the planet's per-team rollup in step. RecalculateIsProtectedBy must refresh
 * the protection and jamming flags before GetAttackPowerAgainstThis and
 * GetIsInAttackRangeAgainstThis read them. AppendMission records LastAICommand, and
 * GetMayAcceptMoreCommands compares it with the executed-command number from the last sync.
 */
using System;
using System.Collections.Generic;

public class AIUnit {
	/// <summary>
	/// Identity of the unit, set only by the constructor. It is the key in globalUnitsInternal, the
	/// number sent in commands and updates, and the value compared with the debug-logging unit id.
	/// </summary>
	public readonly int FGObjectNumber = -1;
	/// <summary>
	/// Set only when ParseDataIntoAILoop first creates the record; later updates do not rewrite it.
	/// </summary>
	public int ExistedSinceGameSecond = -1;

	/// <summary>
	/// Stays -1 until the first ReadStateAtAI, which maps a negative incoming player number to 8
	/// before storing it.
	/// </summary>
	public int PlayerNumber = -1;
	/// <summary>
	/// Derived from PlayerNumber by AIPlayer.PlayerToTeam and used as the index into a planet's
	/// TeamUnits, so it must be valid before PlanetNumber is assigned.
	/// </summary>
	public int TeamNumber = -1;
	public ForegroundObjectType Type = ForegroundObjectType.None;
	public ZenmevelPoint LocationCenter = ZenmevelPoint.Create(0,0);
	public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0,0);
	/// <summary>
	/// SendStateToAI sends (0,0) whenever the object is not waiting at its focal point, so (0,0)
	/// here means "no wait point" as well as the origin.
	/// </summary>
	public ZenmevelPoint WaitPoint = ZenmevelPoint.Create(0,0);
	
	/// <summary>
	/// Backing value for PlanetNumber. It is changed only through the setter so that CurrentPlanet
	/// and rollup membership stay in step with it.
	/// </summary>
	private int planetNumber = -1;
	public int PlanetNumber {
		get {
			return this.planetNumber;
		}
		// Assigning the same number does nothing, so the unit is never removed from and re-added
		// to the same rollup.
		set {
			if ( this.planetNumber == value )
				return;
			// Leaves the old planet's team rollup before switching, so a unit is listed under at
			// most one planet for its team.
			if ( this.CurrentPlanet != null )
				this.CurrentPlanet.TeamUnits[this.TeamNumber].RemoveShip(this);
			this.planetNumber = value;
			// When the number does not resolve, CurrentPlanet becomes null and the unit joins no
			// rollup until a later number resolves.
			this.CurrentPlanet = AILoop.Instance.TryGetAIPlanet(this.planetNumber);
			// Stamped on every actual change, including a change to an unresolvable planet.
			this.LastCurrentPlanetSetGameSecond = AILoop.Instance.GameSecond;
			if ( this.CurrentPlanet != null )
				this.CurrentPlanet.TeamUnits[this.TeamNumber].AddShip(this);
		}
	}
	/// <summary>
	/// Written by the PlanetNumber setter. Assigning it directly would bypass the rollup
	/// bookkeeping.
	/// </summary>
	public AIPlanet CurrentPlanet = null;

	/// <summary>
	/// Raw object numbers copied from updates, with -1 for none. ReadStateAtAI and CheckLinkedUnits
	/// turn them into the matching AIUnit reference fields.
	/// </summary>
	public int ObjectToKillNumber = -1;
	public int FirstTargetInKillQueueNumber = -1;
	public int GuardingUnitNumber = -1;
	public int ExoShieldUnitNumber = -1;

	/// <summary>
	/// True only when the game object's coordinating ship is the same object it guards.
	/// CheckLinkedUnits clears it when the guard link is dropped or cannot be resolved.
	/// </summary>
	public bool BeingCoordinatedByGuardedObject = false;
	public int NumberOfCoordinatedShips = 0;
	public int NumberOfTransportedShips = 0;
	public AIBehaviorType AIBehaviorType = AIBehaviorType.Normal;


	/// <summary>
	/// The flags from here down are plain copies of the matching ForegroundObject state and are
	/// refreshed on every update.
	/// </summary>
	public bool IsDestinationAIBlocking = false;
	public bool IsForceFieldOn = false;
	public bool HasUnitsInTractorBeam = false;
	public bool IsFreeRoaming = false;
	public bool IsAttackMoving = false;

	public bool WasAIShipLastMarkedAsAttackOrThreatSim = false;
	public bool IsSelfBuilding = false;
	public bool IsBuyQueueEnabled = false;

	/// <summary>
	/// Game second of the last real planet change made through the PlanetNumber setter.
	/// </summary>
	public int LastCurrentPlanetSetGameSecond = 0;
	/// <summary>
	/// Copied from the game's current AI sync cycle when the snapshot was taken.
	/// </summary>
	public int LastAISyncCycle = 0;
	/// <summary>
	/// Highest AI command number the game had executed when the snapshot was taken.
	/// GetMayAcceptMoreCommands compares it with LastAICommand.
	/// </summary>
	public int LastAICommandExecutedBeforeSync = 0;

	/// <summary>
	/// Raw health from the last update. It is read only through GetHealth and written only by
	/// ReadStateAtAI.
	/// </summary>
	private int health = -1;
	
	/// <summary>
	/// With modifiers, the exo-shield unit's own modified health is added, and that call can
	/// recurse through a chain of shields. Example: own health 1000 under a shield unit whose
	/// modified health is 500 gives 1500; without modifiers the result is 1000.
	/// </summary>
	public int GetHealth(bool AllowForModifiers) {
		if ( AllowForModifiers ) {
			if ( this.ExoShieldUnit != null )
				return this.ExoShieldUnit.GetHealth(true) + this.health;
		}
		return this.health;
	}
	/// <summary>
	/// Starts at -40 and is replaced by the game's value on the first update.
	/// </summary>
	public int LastAngeredGameSecond = -40;
	public int CurrentForceFieldRadius = 0;
	public int EngineDamage = -1;
	public int EffectiveMoveSpeed = 0;
	public FInt EffectiveMunitionsBoostedAmount = Mat.Zero;
	public int EffectiveArmorBoostedCount = 0;

	
	/// <summary>
	/// Starts at -1, and GetCurrentStrength adds it only when positive, so a unit that never
	/// received a value adds nothing.
	/// </summary>
	public FInt ContainedUnitsStrength = -1;
	/// <summary>
	/// A self-building unit counts as zero. Otherwise the base strength is multiplied by (1 +
	/// boost) when a munitions boost is present, and the contained units' strength is added.
	/// Example: strength 10, boost 0.5 and contained 4 give 10 × 1.5 + 4 = 19.
	/// </summary>
	public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar) {
		if ( this.IsSelfBuilding )
			return Mat.Zero;

		FInt Result = this.UnitData.Strength;
		if ( IncludeMunitionsBoostingAndSimilar ) {
			// A zero raw value means no boost, which skips the multiply; multiplying by exactly
			// one would give the same result.
			if ( this.EffectiveMunitionsBoostedAmount.RawValue != 0 )
				Result *= this.EffectiveMunitionsBoostedAmount + Mat.One;
		}
		if ( this.ContainedUnitsStrength > 0 )
			Result += this.ContainedUnitsStrength;

		return Result;
	}
	
	public CloakingLevel CloakingLevel = CloakingLevel.None;
	public ActionStatus ActionStatus = ActionStatus.Normal;

	/// <summary>
	/// The reference fields below are rebuilt from their numbers in ReadStateAtAI and
	/// CheckLinkedUnits, and may be null when a number does not resolve.
	/// </summary>
	public AIUnit GuardingUnit = null;
	public AIUnit ExoShieldUnit = null;
	public AIUnit ObjectToKill = null;
	public AIUnit FirstTargetInKillQueue = null;
	/// <summary>
	/// Reverse list of units whose guard link points here. CheckLinkedUnits on the guarding units
	/// creates it and keeps it current; it stays null until the first guard registers.
	/// </summary>
	public List<AIUnit> ObjectsGuardingThis = null;
	public AIPlanet NextWormholePathPlanet = null;
	public int NextWormholePathPlanetNumber = -1;
	public AIPlanet UltimateWormholePathDestinationPlanet = null;
	public int UltimateWormholePathDestinationPlanetNumber = -1;

	public AIUnit TargetOfGalaxyWideChase = null;

	/// <summary>
	/// Only the identity is set here. Type, team and UnitData stay at defaults until ReadStateAtAI
	/// runs, so a freshly constructed unit must not be used in combat math yet.
	/// </summary>
	public AIUnit(int FGObjectNumber) {
		this.FGObjectNumber = FGObjectNumber;
	}

	/// <summary>
	/// Taken from the owning player's UnitTypes table indexed by Type. It stays null if that player
	/// slot is empty, which ReadStateAtAI reports to the Unity log.
	/// </summary>
	public ForegroundUnitType UnitData;
	
	/// <summary>
	/// Adds the mission locally at once and sends the same mission, serialized, as a game command.
	/// SubroutineMissions must already be non-null. Storing the command number in LastAICommand
	/// makes GetMayAcceptMoreCommands return false until a sync reports that number executed.
	/// </summary>
	public void AppendMission(AISubroutineMissionDescription Mission) {
		this.SubroutineMissions.Add(Mission);
		GameCommand c = GameCommand.Create(GameCommandType.AppendAISubroutineMission, true);
		c.Fill(new object[] {
			this.FGObjectNumber, Mission.SerializeToString()
		});
		this.LastAICommand = c.AICommand;
		if ( this.FGObjectNumber == AILoop.Debug_LogAILogicConcerningUnitID )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Sending AppendMission Command for unit, CommandNumber=").Add(this.LastAICommand).Add(Environment.NewLine);
		// The request is made last, after the local list and LastAICommand are already updated.
		AILoop.Instance.RequestCommand(c);
	}

	/// <summary>
	/// All five flags are cleared and rebuilt by RecalculateIsProtectedBy. Each is set when at
	/// least one qualifying allied protector of that list covers this unit.
	/// </summary>
	public bool IsProtectedByCounterMissiles = false, IsProtectedByCounterSnipers = false, IsProtectedByCounterDarkMatter = false, IsProtectedByLaserReducers = false, IsProtectedByCounterAll = false;
	/// <summary>
	/// Also set by RecalculateIsProtectedBy. GetAttackPowerAgainstThis prefers ProtectingForceField
	/// over ExoShieldUnit, and the human-only field reduces the damage its protected unit deals.
	/// </summary>
	public AIUnit ProtectingForceField = null, ProtectingHumanOnlyAttackReducingForceField = null;

	/// <summary>
	/// A negative RangeBetweenShips means the caller has no distance, and the method works it out
	/// itself. A sniper attacker hits at any range unless this unit's radar dampening applies to
	/// it. Radar dampening cuts off attackers beyond its range unless they are immune. A jammed
	/// non-melee, non-exploding attacker has its distance doubled, which halves its reach. Melee
	/// and exploding attackers also count as in range when the two units' radii overlap.
	/// </summary>
	public bool GetIsInAttackRangeAgainstThis(AIUnit AttackingUnit, int RangeBetweenShips) {
		if ( (this.UnitData.Immutable.RadarDampeningRange <= 0 || AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening) && AttackingUnit.UnitData.Immutable.ShotIsSniper )
			return true;

		// This branch uses the distance the caller passed in. The else branch runs the same checks
		// on a distance it computes itself.
		if ( RangeBetweenShips >= 0 ) {
			if ( !AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening ) {
				// Dampening wins over sniper status, so an unimmune sniper outside the dampening
				// radius is still out of range.
				if ( this.UnitData.Immutable.RadarDampeningRange > 0 && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange )
					return false;
			}
			if ( AttackingUnit.UnitData.Immutable.ShotIsSniper )
				return true;
			// Example: attack range 1000 and distance 600 gives 1200 when jammed, which is not
			// below 1000, so the unit is out of range by this test.
			if ( AttackingUnit.IsRadarJammed && !AttackingUnit.UnitData.Immutable.ShotIsMelee && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath )
				RangeBetweenShips += RangeBetweenShips;
			// Strictly greater, so a target exactly at attack range is not in range by this test.
			if ( AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips )
				return true;
		} else {
			 RangeBetweenShips = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, AttackingUnit.LocationCenter, AttackingUnit.UnitData.Immutable.AttackRange);
			if ( !AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening ) {
				if ( this.UnitData.Immutable.RadarDampeningRange > 0 && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange ) {
					return false;
				}
			}
			if ( AttackingUnit.UnitData.Immutable.ShotIsSniper )
				return true;
			if ( AttackingUnit.IsRadarJammed && !AttackingUnit.UnitData.Immutable.ShotIsMelee && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath )
				RangeBetweenShips += RangeBetweenShips;
			if ( AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips )
				return true;
		}

		// Contact test for melee or exploding attackers, with the distance not doubled. Example:
		// radii 50 and 70 reach any target up to 120 apart.
		if ( AttackingUnit.UnitData.Immutable.ShotIsMelee || AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath ) {
			if ( AttackingUnit.UnitData.Immutable.LoneUnitRadius + this.UnitData.Immutable.LoneUnitRadius >= RangeBetweenShips )
				return true;
		}
		return false;
	}
	/// <summary>
	/// Clears every flag, protector reference, nearby strength and attack count before anything
	/// else, so stale values from an earlier planet or moment never survive an early return. It
	/// refreshes guard and shield links first. For each protector list, the first allied ship that
	/// is complete, has its buy queue enabled and lies within its CounterShooterRadius sets the
	/// flag and stops that list's scan.
	/// </summary>
	public void RecalculateIsProtectedBy(bool CalculateNearbyUnitStrength) {
		CheckLinkedUnits();
		this.IsProtectedByCounterMissiles = false;
		this.IsProtectedByCounterSnipers = false;
		this.IsProtectedByCounterDarkMatter = false;
		this.IsProtectedByLaserReducers = false;
		this.IsProtectedByCounterAll = false;
		this.ProtectingForceField = null;
		this.ProtectingHumanOnlyAttackReducingForceField = null;
		this.NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables = Mat.Zero;
		this.AttackedByCount = 0;
		this.IsRadarJammed = false;
		AIPlanet planet = this.CurrentPlanet;
		if ( planet == null )
			return;
		AIUnitRollup AlliedList = planet.TeamUnits[this.TeamNumber];
		if ( AlliedList == null )
			return;
		// Set before the enemy check, so jamming is recorded even when no enemies are present on
		// the planet.
		this.IsRadarJammed = AlliedList.EnemyRadarJammers.Count > 0;
		// With no enemies on the planet, all protection flags stay false and the nearby strength
		// stays zero.
		if ( AlliedList.EnemyUnits.Count <= 0 )
			return;
		
		AIUnit ShipToCheck;
		
		List<AIUnit> ListToCheck = AlliedList.AlliedCounterMissiles;
		for ( int i = 0; i < ListToCheck.Count; i++ ) {
			ShipToCheck = ListToCheck[i];
			if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
				continue;
			if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.UnitData.Immutable.CounterShooterRadius) <= ShipToCheck.UnitData.Immutable.CounterShooterRadius ) {
				this.IsProtectedByCounterMissiles = true;
				break;
			}
		}
		
		ListToCheck = AlliedList.AlliedCounterSnipers;
		for ( int i = 0; i < ListToCheck.Count; i++ ) {
			ShipToCheck = ListToCheck[i];
			if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
				continue;
			if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.UnitData.Immutable.CounterShooterRadius) <= ShipToCheck.UnitData.Immutable.CounterShooterRadius ) {
				this.IsProtectedByCounterSnipers = true;
				break;
			}
		}
		
		ListToCheck = AlliedList.AlliedCounterNegativeEnergy;
		for ( int i = 0; i < ListToCheck.Count; i++ ) {
			ShipToCheck = ListToCheck[i];
			if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
				continue;
			if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.UnitData.Immutable.CounterShooterRadius) <= ShipToCheck.UnitData.Immutable.CounterShooterRadius ) {
				this.IsProtectedByCounterDarkMatter = true;
				break;
			}
		}

		ListToCheck = AlliedList.AlliedLaserReducers;
		for ( int i = 0; i < ListToCheck.Count; i++ ) {
			ShipToCheck = ListToCheck[i];
			if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
				continue;
			if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.UnitData.Immutable.CounterShooterRadius) <= ShipToCheck.UnitData.Immutable.CounterShooterRadius ) {
				this.IsProtectedByLaserReducers = true;
				break;
			}
		}

		ListToCheck = AlliedList.AlliedCounterAll;
		for ( int i = 0; i < ListToCheck.Count; i++ ) {
			ShipToCheck = ListToCheck[i];
			if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
				continue;
			if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.UnitData.Immutable.CounterShooterRadius) <= ShipToCheck.UnitData.Immutable.CounterShooterRadius ) {
				this.IsProtectedByCounterAll = true;
				break;
			}
		}
		

		// A unit that creates a force field itself never gets a protecting force field assigned.
		if ( !this.UnitData.Immutable.CreatesForceField ) {
			ListToCheck = AlliedList.AlliedForceFields;
			//First check for weak force fields, but only on human teams
			if ( !AlliedList.IsAITeam ) { 
				for ( int i = 0; i < ListToCheck.Count; i++ ) {
					ShipToCheck = ListToCheck[i];
					//Check the ships CURRENTLY having a weak force field (either type)
					if ( !ShipToCheck.IsForceFieldOn || !ShipToCheck.UnitData.Immutable.IsWeakForceField )
						continue;
					//The units we check for weak force fields are usually auto-on, but is possible to turn them off as well
					if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
						continue;
					//But in any case, we still have to be within close enough range to pass under them!
					if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.CurrentForceFieldRadius) <= ShipToCheck.CurrentForceFieldRadius ) {
						this.ProtectingHumanOnlyAttackReducingForceField = ShipToCheck;
						break;
					}
				}
			}
			//Try again, but without the weak force field check, exactly as before
			for ( int i = 0; i < ListToCheck.Count;i++ ) {
				ShipToCheck = ListToCheck[i];
				if ( !ShipToCheck.IsForceFieldOn )
					continue;
				if ( ShipToCheck.IsSelfBuilding || !ShipToCheck.IsBuyQueueEnabled )
					continue;
				// The field ship's current radius is used, not a fixed type value, so a shrunken
				// or expanded field is measured as it is now.
				if ( Mat.ApproxDistanceBetweenPointsFast(ShipToCheck.LocationCenter, this.LocationCenter, ShipToCheck.CurrentForceFieldRadius) <= ShipToCheck.CurrentForceFieldRadius ) {
					this.ProtectingForceField = ShipToCheck;
					break;
				}
			}
		}

		// Sums the current boosted strength of the allied military ships near this unit. Ships
		// that are fully cloaked or still self-building are left out.
		if ( CalculateNearbyUnitStrength ) {
			//The NearbyMilitaryUnitStrength is Virtual Mass, buuuut if the mass is kinda waaay far, we don't really care...
			const int MaxRescueRange = 12000;//LargeNumberTuningKnob
			ListToCheck = AlliedList.AlliedMilitaryShips;
			int count = AlliedList.AlliedMilitaryShips.Count;
			int myX = this.LocationCenter.X;
			// Holds the point's Y coordinate despite its name; both distance tests compare Y with
			// Y.
			int myZ = this.LocationCenter.Y;
			for ( int i=0; i<count; i++ ) {
				ShipToCheck = ListToCheck[i];
				// Uses a square box, not a circle: each axis is compared separately with
				// MaxRescueRange. Example: offsets of 11000 on both axes still count, though the
				// straight-line distance is about 15556.
				int xDist = ShipToCheck.LocationCenter.X - myX;
				if ( xDist<0 ) xDist = -xDist;
				if ( xDist>MaxRescueRange )
					continue;//not even within rescue range;
				int yDist = ShipToCheck.LocationCenter.Y - myZ;
				if ( yDist<0 ) yDist = -yDist;
				if ( yDist>MaxRescueRange )
					continue;//not even within rescue range;
				if ( ShipToCheck.CloakingLevel == CloakingLevel.Full )
					continue;//Can't see that ship, too cloaky, whatever it is.
				if ( ShipToCheck.IsSelfBuilding )
					continue;//This is not interested in things that are incomplete
				this.NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables += ShipToCheck.GetCurrentStrength(true);
			}
		}
	}

	/// <summary>
	/// Zeroed and, when requested, rebuilt by RecalculateIsProtectedBy.
	/// </summary>
	public FInt NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables = Mat.Zero;

	/// <summary>
	/// Plain copy of the game object's flag, refreshed on each update.
	/// </summary>
	public bool IsSettledAtLocation = false;

	/// <summary>
	/// Derived in ReadStateAtAI: true when the resolved kill target is a command station or an
	/// AISuperFortress.
	/// </summary>
	public bool IsAttackingCommandStation = false;

	/// <summary>
	/// Starts from the unit type's base power against this unit, with this unit's armor boost and
	/// raw health and either its protecting force field or, failing that, its exo shield. Optional
	/// multipliers are then applied in order: target armor, missing health percent, attacker
	/// munitions boost, target-type bonuses and reductions. Integer steps truncate, so their order
	/// changes the result.
	/// </summary>
	public int GetAttackPowerAgainstThis(AIUnit AttackingObject, bool IncludeTypeBonuses) {
		int attackPower = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount, 0, this.GetHealth(false), this.ProtectingForceField ?? this.ExoShieldUnit);

		// Armor multiplies the damage in this case, rather than reducing it.
		if ( AttackingObject.UnitData.Immutable.AttackMultipliedByTargetArmor ) {
			//Note that this is mathematically correct, because we're multiplying instead of dividing. That is, we're looking at the 'wrong' part of armor. i.e. armor increases how much damage they take, but does not decrease damage we do to them.
			int armorMultiplier;
			//Boosts only multiply if there was at least one original armor
			if ( this.EffectiveArmorBoostedCount > 0 )
				armorMultiplier = this.UnitData.SquareRootOf100TimesArmorRating * this.EffectiveArmorBoostedCount;
			else
				armorMultiplier = this.UnitData.SquareRootOf100TimesArmorRating;
			// The armor multiplier is clamped to the attacker's minimum and maximum attack
			// multipliers before use.
			if ( armorMultiplier < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier )
				armorMultiplier = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;
			if ( armorMultiplier > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier )
				armorMultiplier = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;
			attackPower *= armorMultiplier;
		}
		if ( AttackingObject.UnitData.Immutable.AttackIncreasesAsTargetHealthPercentGoesDown ) {
			// Computed in long so health × 100 cannot overflow int. Example: 250 of 1000 health
			// gives 100 - 25 = 75, which is then clamped to the attacker's multiplier bounds.
			int healthMultiplier = 100 - (int)(this.GetHealth(false) * 100L / this.UnitData.MaxHealth);
			if ( healthMultiplier < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier )
				healthMultiplier = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;
			if ( healthMultiplier > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier )
				healthMultiplier = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;
			attackPower *= healthMultiplier;
		}
		// Example: power 40 with a 0.25 boost gives 40 × 1.25 = 50, truncated by ToInt.
		if ( AttackingObject.EffectiveMunitionsBoostedAmount.RawValue != 0 )
			attackPower = ( attackPower * ( AttackingObject.EffectiveMunitionsBoostedAmount + Mat.One ) ).ToInt();


		if ( IncludeTypeBonuses ) {
			// Only one of the home-station, command-station and building-type multipliers applies.
			// The resource bonus below is applied separately and stacks on top of it.
			if ( this.UnitData.Immutable.IsAIHomeCommandStation )
				attackPower *= 15;//Eh. This was a planet. Kinda hurts to not have SOMETHING happening here. So let's give the planet  a nice big scary number as a stand-in
			else if ( this.UnitData.Immutable.ShipType == ShipType.Command_Station ) {
				attackPower *= 5;
			} else {
				switch ( this.Type ) {
					//Not sure why we need to break up the production here, but w/e
					case ForegroundObjectType.AdvancedStarshipConstructor:
					case ForegroundObjectType.AdvancedFactory:
						attackPower *= 5;
					break;
					case ForegroundObjectType.SpaceDock:
					case ForegroundObjectType.StarshipConstructor:
					case ForegroundObjectType.MissileSilo:
						attackPower *= 3;
					break;
				}
			}
			ShipType type = this.UnitData.Immutable.ShipType;
			switch ( type ) {
				case ShipType.Resource:
					attackPower *= 2;
				break;
			}
		}

		// Each reduction quarters the power with integer division, so both together divide by 16;
		// for example 100 becomes 25 and then 6.
		if ( this.IsProtectedByLaserReducers ) {
			if ( AttackingObject.UnitData.Immutable.ShotIsLazer )
				attackPower /= 4;
		}
		// Checks the attacker's own protection, not the target's: an attacker under a human-only
		// weak field deals a quarter of its damage.
		if ( AttackingObject.ProtectingHumanOnlyAttackReducingForceField != null ) {
			attackPower /= 4;
		}
		return attackPower;
	}

	/// <summary>
	/// Uses only the type bonus and the base power, without the armor, health, munitions or type
	/// multipliers. It is true when the bonus is below one or the base power is zero or less.
	/// </summary>
	public bool GetHasAttackPenaltyAgainstThis(AIUnit AttackingObject) { //This returns "true" if the power is negative, during a penalty
		FInt attackBonus = this.UnitData.GetAttackBonusAgainstThis(AttackingObject.UnitData);
		if ( attackBonus < Mat.One ) {
			return true;
		} else {
			int attackPower = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount, 0, this.GetHealth(false), this.ProtectingForceField ?? this.ExoShieldUnit);
			if ( attackPower <= 0 )
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// Set by RecalculateIsProtectedBy when the team's rollup on this planet lists enemy radar
	/// jammers. GetIsInAttackRangeAgainstThis reads it on the attacking unit.
	/// </summary>
	public bool IsRadarJammed = false;

	public AISubroutineType SubroutineType = AISubroutineType.None;
	/// <summary>
	/// Null until missions are appended or assigned. ParseDataIntoAILoop clears it when the
	/// subroutine type changes on an existing unit.
	/// </summary>
	public List<AISubroutineMissionDescription> SubroutineMissions = null;
	/// <summary>
	/// Replaced only when an update carries a non-empty array. An update without modules leaves the
	/// previous array in place.
	/// </summary>
	public ForegroundObjectType[] ModuleTypes = null;

	/// <summary>
	/// Reset to -1 by ReadStateAtAI whenever the unit is on a planet other than this one.
	/// </summary>
	public int DoneWaitingOnPlanetNumber = -1;
	public int GameSecondWaitOrderWasGiven = -1;

	public int WorkingRangeTier = 0;
	public int LastAICommand = 0;
	public bool WorkingIsInAttackRange = false, WorkingHasAttackPenaltyAgainstThis = false, WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow = false;
	public double WorkingDamagePercent = 0.0;
	public int WorkingAttackPowerAgainstThis = 0;

	public bool WorkingIsNormalThreatThatCanBeReassigned = false;
	/// <summary>
	/// Reset to zero by RecalculateIsProtectedBy.
	/// </summary>
	public int AttackedByCount = 0;
	/// <summary>
	/// Number of queued commands on the game object when the snapshot was taken.
	/// </summary>
	public int CurrentCommandCount = 0;

	/// <summary>
	/// Value snapshot passed from the game object to the AI record. Links travel as object and
	/// planet numbers with -1 for none, and ReadStateAtAI turns them back into references.
	/// </summary>
	public struct AIUnitUpdate {
		public int PlayerNumber;
		public int FgObjectNumber;
		public int ExistedSinceGameSecond;
		public ForegroundObjectType Type;
		public ZenmevelPoint LocationCenter;
		public ZenmevelPoint DestinationPoint;
		public int PlanetNumber;
		public CloakingLevel CloakingLevel;
		public ActionStatus ActionStatus;
		public int ObjectToKillNumber;
		public int FirstTargetInKillQueueNumber;
		public int Health;
		public int CurrentForceFieldRadius;
		public int GuardingObjectNumber;
		public int ExoShieldObjectNumber;
		public bool BeingCoordinatedByGuardedObject;
		public int NumberOfCoordinatedShips;
		public int NumberOfTransportedShips;
		public int CurrentCommandCount;
		public AIBehaviorType AIBehaviorType;
		public bool IsDestinationAIBlocking;
		public int EngineDamage;
		public int EffectiveMoveSpeed;
		public int EffectiveArmorBoostedCount;
		public FInt EffectiveMunitionsBoostedAmount;
		public FInt ContainedUnitsStrength;
		public bool IsForceFieldOn;
		public bool IsSettledAtLocation;
		public bool HasUnitsInTractorBeam;
		public bool IsFreeRoaming;
		public bool IsAttackMoving;
		public int LastAngeredGameSecond;
		public int NextWormholePathPlanetNumber;
		public int UltimateWormholePathDestinationPlanetNumber;
		public ZenmevelPoint WaitPoint;
		public bool IsSelfBuilding;
		public bool WasAIShipLastMarkedAsAttackOrThreatSim;
		public bool IsBuyQueueEnabled;
		public int TargetOfGalaxyWideChaseNumber;
		public int LastAISyncCycle;
		public int LastAICommandExecutedBeforeSync;
		public AISubroutineType SubroutineType;
		/// <summary>
		/// Null unless the unit has a subroutine and at least one module slot. Empty slots are sent
		/// as ForegroundObjectType.None, so positions stay aligned with the module array.
		/// </summary>
		public ForegroundObjectType[] ModuleTypes;

		/// <summary>
		/// Order matters here. A removed unit or a missing player drops the update. An existing
		/// record whose owner differs also drops it. The subroutine type is captured before
		/// ReadStateAtAI so that a change can be detected afterwards. First-time registration runs
		/// only after the fields are filled.
		/// </summary>
		public void ParseDataIntoAILoop() {
			bool logThisLocalAIShip = AILoop.Debug_LogAILogicConcerningUnitID == this.FgObjectNumber;
			if ( logThisLocalAIShip )
				AILoop.debugBuffer_LogAILogicConcerningUnitID.Add(Environment.NewLine).Add("***AIUnitUpdate.ParseDataIntoAILoop called with FGObjectNumber ").Add(this.FgObjectNumber).Add(Environment.NewLine);

			// Updates for units already listed as removed are ignored, so a late snapshot cannot
			// bring a record back.
			if ( AILoop.Instance.globalUnitsRemoved.ContainsKey(this.FgObjectNumber) ) {
				if ( logThisLocalAIShip )
					AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Skipping update because the number was in globalUnitsRemoved.").Add(Environment.NewLine);
				return;
			}

			// The player number must be a valid index into players. SendStateToAI queues no update
			// for a negative owner.
			AIPlayer player = AILoop.Instance.players[this.PlayerNumber];
			if ( player == null ) {
				if ( logThisLocalAIShip )
					AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Skipping update because the player was null.").Add(Environment.NewLine);
				return;
			}

			AIUnit unit = AILoop.Instance.TryGetAIUnit(this.FgObjectNumber, true);
			bool isFirstTimeCreationOfUnit = false;
			if ( unit == null ) {
				if ( logThisLocalAIShip )
					AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Using update to create unit record for the first time.").Add(Environment.NewLine);
				unit = new AIUnit( this.FgObjectNumber );
				unit.ExistedSinceGameSecond = this.ExistedSinceGameSecond;
				// The new record goes into both the numbered table and the list, so lookups and
				// full iteration both see it.
				AILoop.Instance.globalUnitsInternal[this.FgObjectNumber] = unit;
				AILoop.Instance.globalUnitsList.Add(unit);
				isFirstTimeCreationOfUnit = true;
			} else {
				// Compares against the owner in the stored unit data. An update for a unit whose
				// owner changed is dropped here and never reaches ReadStateAtAI.
				if ( unit.UnitData.PlayerNumber != player.PlayerNumber ) {
					if ( logThisLocalAIShip )
						AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Found existing record, skipping update because the player number is wrong (update says ").Add(player.PlayerNumber).Add(" but our record says ").Add(unit.UnitData.PlayerNumber).Add(").").Add(Environment.NewLine);
					return;
				}
				if ( logThisLocalAIShip )
					AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Found existing record, performing update.").Add(Environment.NewLine);
			}
			
			AISubroutineType initialSubroutineType = unit.SubroutineType;
			unit.ReadStateAtAI( this );
			AISubroutineType currentSubroutineType = unit.SubroutineType;
			
			if ( isFirstTimeCreationOfUnit ) {
				//we must track these because startup functions will want to see them
				player.AddUnit(unit);
				// Each queued initial mission list is taken at most once: it is removed on use,
				// and the whole table is dropped to null once empty.
				if ( SpecialAISubroutineLogic.InitialMissionTable != null && SpecialAISubroutineLogic.InitialMissionTable.ContainsKey(unit.FGObjectNumber) ) {
					unit.SubroutineMissions = SpecialAISubroutineLogic.InitialMissionTable[unit.FGObjectNumber];
					SpecialAISubroutineLogic.InitialMissionTable.Remove(unit.FGObjectNumber);
					if ( SpecialAISubroutineLogic.InitialMissionTable.Count <= 0 )
						SpecialAISubroutineLogic.InitialMissionTable = null;
				}
				// The per-type count goes up only on first creation, so later updates for the same
				// unit do not count it again.
				if ( unit.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType ) {
					if ( !AILoop.Instance.unitTypeCountsForSpecialTypesOnly.GetHasKey(unit.Type) )
						AILoop.Instance.unitTypeCountsForSpecialTypesOnly.AddPair(unit.Type,1);
					else
						AILoop.Instance.unitTypeCountsForSpecialTypesOnly.SetItemForKey(unit.Type,AILoop.Instance.unitTypeCountsForSpecialTypesOnly.GetItemForKey(unit.Type)+1);
						
				}
			}
		
			// Skipped on first creation, so missions just taken from the initial table survive
			// even though the type went from None to something else.
			if ( !isFirstTimeCreationOfUnit && unit.SubroutineMissions != null && initialSubroutineType != currentSubroutineType ) {
				//This can be done without an intermediate command
				unit.SubroutineMissions.Clear();
			}
		}
	}

	/// <summary>
	/// Clears the refresh flag before any early return, so a skipped object is not marked as still
	/// needing a refresh. Only the host sends snapshots, and only for owned objects that are alive
	/// and not marked for removal.
	/// </summary>
	public static void SendStateToAI(ForegroundObject obj) {
		if ( obj == null )
			return;
		obj.IsAIRefreshNeededNonSim = false;
		if ( obj.UnitData.PlayerNumber < 0 )
			return; //Just plain belongs to no one, probably
		if ( !Game.Instance.IsGameHostNonSim )
			return;
		if ( obj.Health <= 0 || obj.ToBeRemoved )
			return;

		AIUnitUpdate unitUpdate = new AIUnitUpdate();
		unitUpdate.PlayerNumber = obj.UnitData.PlayerNumber;
		unitUpdate.FgObjectNumber = obj.FGObjectNumber;
		unitUpdate.ExistedSinceGameSecond = obj.ExistedSinceGameSecond;
		unitUpdate.Type = obj.UnitData.Immutable.Type;
		unitUpdate.LocationCenter = obj.LocationCenter;
		unitUpdate.DestinationPoint = obj.DestinationPoint;
		// Cold storage takes precedence over the current planet. With neither, the planet number
		// is -1.
		if ( obj.ColdStoragePlanet != null )
			unitUpdate.PlanetNumber = obj.ColdStoragePlanet.PlanetNumber;
		else
			unitUpdate.PlanetNumber = obj.CurrentPlanet == null ? -1 : obj.CurrentPlanet.PlanetNumber;
		unitUpdate.CloakingLevel = obj.CloakingLevel;
		unitUpdate.ActionStatus = obj.ActionStatus;
		// Only a player-set kill target counts. Otherwise the first Attack command that has a
		// target fills the kill-queue number, and when neither exists it stays -1.
		unitUpdate.ObjectToKillNumber = ( obj.ObjectToKill != null && obj.ObjectToKillSetByPlayer ) ? obj.ObjectToKill.FGObjectNumber : -1;
		unitUpdate.FirstTargetInKillQueueNumber = unitUpdate.ObjectToKillNumber;
		UnitCommand command;
		if ( unitUpdate.FirstTargetInKillQueueNumber == -1 && obj.CurrentCommands != null && obj.CurrentCommands.Count > 0 ) {
			for ( int i = 0; i < obj.CurrentCommands.Count; i++ ) {
				command = obj.CurrentCommands[i];
				if ( command.Type != UnitCommandType.Attack )
					continue;
				if ( command.TargetObject == null )
					continue;
				unitUpdate.FirstTargetInKillQueueNumber = command.TargetObject.FGObjectNumber;
				break;
			}
		}
		unitUpdate.Health = obj.Health;
		unitUpdate.CurrentForceFieldRadius = obj.CurrentForceFieldRadius;
		unitUpdate.GuardingObjectNumber = obj.GuardingObject == null ? -1 : obj.GuardingObject.FGObjectNumber;
		unitUpdate.BeingCoordinatedByGuardedObject = obj.CoordinatingShip != null && obj.CoordinatingShip == obj.GuardingObject;
		unitUpdate.NumberOfCoordinatedShips = obj.CoordinatedShips == null ? 0 : obj.CoordinatedShips.Count;
		unitUpdate.NumberOfTransportedShips = obj.TransportObjects == null ? 0 : obj.TransportObjects.Count;
		unitUpdate.CurrentCommandCount = obj.CurrentCommands == null ? 0 : obj.CurrentCommands.Count;
		unitUpdate.AIBehaviorType = obj.AIBehaviorType;
		unitUpdate.IsDestinationAIBlocking = obj.IsDestinationAIBlocking;
		unitUpdate.EngineDamage = obj.EngineDamage;
		unitUpdate.EffectiveMoveSpeed = obj.EffectiveMoveSpeed;
		unitUpdate.EffectiveArmorBoostedCount = obj.EffectiveArmorBoostedCount;
		unitUpdate.EffectiveMunitionsBoostedAmount = obj.EffectiveMunitionsBoostedAmount;
		unitUpdate.ContainedUnitsStrength = obj.LastContainedUnitsStrength;
		unitUpdate.IsForceFieldOn = obj.IsForceFieldOn;
		unitUpdate.IsSettledAtLocation = obj.IsSettledAtLocation;
		unitUpdate.HasUnitsInTractorBeam = obj.TractorBeamObjects != null && obj.TractorBeamObjects.Count > 0;
		unitUpdate.LastAngeredGameSecond = obj.LastAngeredGameSecond;
		unitUpdate.NextWormholePathPlanetNumber = -1;
		unitUpdate.UltimateWormholePathDestinationPlanetNumber = -1;
		// The next wormhole comes only from the first command, and only when it leads off the
		// current planet. The final destination is the last wormhole command with a target,
		// because the loop keeps overwriting. Example: a queue of Wormhole A, Move, Wormhole B
		// gives next A and final B.
		if ( obj.CurrentCommands != null && obj.CurrentCommands.Count != 0 ) {
			command = obj.CurrentCommands[0];
			if ( command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null && command.TargetPlanet != obj.CurrentPlanet )
				unitUpdate.NextWormholePathPlanetNumber = command.TargetPlanet.PlanetNumber;
			else
				unitUpdate.NextWormholePathPlanetNumber = -1;
			//The last wormhole command in the queue is the final destination
			for ( int i = 0; i < obj.CurrentCommands.Count; i++ ) {
				command = obj.CurrentCommands[i];
				if ( command.Type != UnitCommandType.Wormhole )
					continue;
				if ( command.TargetPlanet == null )
					continue;
				unitUpdate.UltimateWormholePathDestinationPlanetNumber = command.TargetPlanet.PlanetNumber;
			}
		}
		if ( obj.IsWaitingAtFocalPoint )
			unitUpdate.WaitPoint = obj.FocalPoint;
		else
			unitUpdate.WaitPoint = ZenmevelPoint.Create(0,0);
		unitUpdate.IsFreeRoaming = obj.IsFreeRoaming;
		unitUpdate.IsAttackMoving = obj.IsAttackMoving;
		unitUpdate.IsSelfBuilding = obj.IsSelfBuilding;
		unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim = obj.WasAIShipLastMarkedAsAttackOrThreatSim;
		unitUpdate.IsBuyQueueEnabled = obj.IsBuyQueueEnabled;
		// A shield counts only while its force field is on. A shield that is turned off is sent as
		// -1.
		unitUpdate.ExoShieldObjectNumber = ( obj.CurrentExoShield != null && obj.CurrentExoShield.IsForceFieldOn ) ? obj.CurrentExoShield.FGObjectNumber : -1;
		unitUpdate.TargetOfGalaxyWideChaseNumber = obj.TargetOfGalaxyWideChase == null ? -1 : obj.TargetOfGalaxyWideChase.FGObjectNumber;
		unitUpdate.LastAISyncCycle = Game.Instance.CurrentAISyncCycleNonSim;
		unitUpdate.LastAICommandExecutedBeforeSync = Game.Instance.LastAICommandNonSim;
		unitUpdate.SubroutineType = obj.SubroutineType;
		if ( unitUpdate.SubroutineType != AISubroutineType.None && obj.Modules != null && obj.Modules.Length > 0 ) {
			unitUpdate.ModuleTypes = new ForegroundObjectType[obj.Modules.Length];
			for ( int i = 0; i < obj.Modules.Length; i++ ) {
				ForegroundObject module = obj.Modules[i];
				if ( module == null )
					unitUpdate.ModuleTypes[i] = ForegroundObjectType.None;
				else
					unitUpdate.ModuleTypes[i] = module.UnitData.Immutable.Type;
			}
		} else
			unitUpdate.ModuleTypes = null;
		AILoop.Instance.QueueAIUnitUpdate(unitUpdate);
	}

	/// <summary>
	/// Identity fields are reset only when the owner changes, the type is still None, or UnitData
	/// is missing, so a later type change on the same owner does not replace Type or UnitData here.
	/// The remaining fields are copied on every update, each logged first when it changes for the
	/// debug unit. Links are then resolved from the new numbers.
	/// </summary>
	public void ReadStateAtAI(AIUnit.AIUnitUpdate unitUpdate) {
		bool logThisLocalAIShip = AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber;
		
		int newPlayerNumber = unitUpdate.PlayerNumber;
		// Negative owners are stored as player 8.
		if ( newPlayerNumber < 0 )
			newPlayerNumber = 8;
		if ( this.PlayerNumber != newPlayerNumber || this.Type == ForegroundObjectType.None || this.UnitData == null ) {
			if ( logThisLocalAIShip && this.PlayerNumber != newPlayerNumber )
				AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("PlayerNumber: ").Add(this.PlayerNumber).Add(" => ").Add(newPlayerNumber).Add(Environment.NewLine);
			this.PlayerNumber = newPlayerNumber;
			int newTeamNumber = AIPlayer.PlayerToTeam(this.PlayerNumber);
			if ( logThisLocalAIShip && this.TeamNumber != newTeamNumber )
				AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("TeamNumber: ").Add(this.TeamNumber).Add(" => ").Add(newTeamNumber).Add(Environment.NewLine);
			this.TeamNumber = newTeamNumber;
			if ( logThisLocalAIShip && this.Type != unitUpdate.Type )
				AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Type: ").Add(this.Type.ToString()).Add(" => ").Add(unitUpdate.Type.ToString()).Add(Environment.NewLine);
			this.Type = unitUpdate.Type;
			// UnitData is assigned only when that player slot exists. Otherwise it keeps its
			// previous value and may stay null.
			if ( this.PlayerNumber >= 0 && AILoop.Instance.players[this.PlayerNumber] != null )
				this.UnitData = AILoop.Instance.players[this.PlayerNumber].UnitTypes[(int)this.Type];
		}

		if ( logThisLocalAIShip && this.LocationCenter != unitUpdate.LocationCenter )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LocationCenter: ").Add(this.LocationCenter.ToString()).Add(" => ").Add(unitUpdate.LocationCenter.ToString()).Add(Environment.NewLine);
		this.LocationCenter = unitUpdate.LocationCenter;
		if ( logThisLocalAIShip && this.DestinationPoint != unitUpdate.DestinationPoint )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("DestinationPoint: ").Add(this.DestinationPoint.ToString()).Add(" => ").Add(unitUpdate.DestinationPoint.ToString()).Add(Environment.NewLine);
		this.DestinationPoint = unitUpdate.DestinationPoint;
		if ( logThisLocalAIShip && this.CloakingLevel != unitUpdate.CloakingLevel )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CloakingLevel: ").Add(this.CloakingLevel.ToString()).Add(" => ").Add(unitUpdate.CloakingLevel.ToString()).Add(Environment.NewLine);
		this.CloakingLevel = unitUpdate.CloakingLevel;
		if ( logThisLocalAIShip && this.ActionStatus != unitUpdate.ActionStatus )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ActionStatus: ").Add(this.ActionStatus.ToString()).Add(" => ").Add(unitUpdate.ActionStatus.ToString()).Add(Environment.NewLine);
		this.ActionStatus = unitUpdate.ActionStatus;
		if ( logThisLocalAIShip && this.ObjectToKillNumber != unitUpdate.ObjectToKillNumber )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ObjectToKillNumber: ").Add(this.ObjectToKillNumber).Add(" => ").Add(unitUpdate.ObjectToKillNumber).Add(Environment.NewLine);
		this.ObjectToKillNumber = unitUpdate.ObjectToKillNumber;
		if ( logThisLocalAIShip && this.FirstTargetInKillQueueNumber != unitUpdate.FirstTargetInKillQueueNumber )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("FirstTargetInKillQueueNumber: ").Add(this.FirstTargetInKillQueueNumber).Add(" => ").Add(unitUpdate.FirstTargetInKillQueueNumber).Add(Environment.NewLine);
		this.FirstTargetInKillQueueNumber = unitUpdate.FirstTargetInKillQueueNumber;

		if ( logThisLocalAIShip && this.health != unitUpdate.Health )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Health: ").Add(this.health).Add(" => ").Add(unitUpdate.Health).Add(Environment.NewLine);
		this.health = unitUpdate.Health;
		if ( logThisLocalAIShip && this.CurrentForceFieldRadius != unitUpdate.CurrentForceFieldRadius )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CurrentForceFieldRadius: ").Add(this.CurrentForceFieldRadius).Add(" => ").Add(unitUpdate.CurrentForceFieldRadius).Add(Environment.NewLine);
		this.CurrentForceFieldRadius = unitUpdate.CurrentForceFieldRadius;
		if ( logThisLocalAIShip && this.GuardingUnitNumber != unitUpdate.GuardingObjectNumber )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("GuardingUnitNumber: ").Add(this.GuardingUnitNumber).Add(" => ").Add(unitUpdate.GuardingObjectNumber).Add(Environment.NewLine);
		this.GuardingUnitNumber = unitUpdate.GuardingObjectNumber;
		if ( logThisLocalAIShip && this.ExoShieldUnitNumber != unitUpdate.ExoShieldObjectNumber )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ExoShieldUnitNumber: ").Add(this.ExoShieldUnitNumber).Add(" => ").Add(unitUpdate.ExoShieldObjectNumber).Add(Environment.NewLine);
		this.ExoShieldUnitNumber = unitUpdate.ExoShieldObjectNumber;

		if ( logThisLocalAIShip && this.BeingCoordinatedByGuardedObject != unitUpdate.BeingCoordinatedByGuardedObject )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("BeingCoordinatedByGuardedObject: ").Add(this.BeingCoordinatedByGuardedObject).Add(" => ").Add(unitUpdate.BeingCoordinatedByGuardedObject).Add(Environment.NewLine);
		this.BeingCoordinatedByGuardedObject = unitUpdate.BeingCoordinatedByGuardedObject;
		if ( logThisLocalAIShip && this.NumberOfCoordinatedShips != unitUpdate.NumberOfCoordinatedShips )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NumberOfCoordinatedShips: ").Add(this.NumberOfCoordinatedShips).Add(" => ").Add(unitUpdate.NumberOfCoordinatedShips).Add(Environment.NewLine);
		this.NumberOfCoordinatedShips = unitUpdate.NumberOfCoordinatedShips;
		if ( logThisLocalAIShip && this.NumberOfTransportedShips != unitUpdate.NumberOfTransportedShips )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NumberOfTransportedShips: ").Add(this.NumberOfTransportedShips).Add(" => ").Add(unitUpdate.NumberOfTransportedShips).Add(Environment.NewLine);
		this.NumberOfTransportedShips = unitUpdate.NumberOfTransportedShips;
		if ( logThisLocalAIShip && this.CurrentCommandCount != unitUpdate.CurrentCommandCount )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CurrentCommandCount: ").Add(this.CurrentCommandCount).Add(" => ").Add(unitUpdate.CurrentCommandCount).Add(Environment.NewLine);
		this.CurrentCommandCount = unitUpdate.CurrentCommandCount;
		if ( logThisLocalAIShip && this.AIBehaviorType != unitUpdate.AIBehaviorType )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("AIBehaviorType: ").Add(this.AIBehaviorType.ToString()).Add(" => ").Add(unitUpdate.AIBehaviorType.ToString()).Add(Environment.NewLine);
		this.AIBehaviorType = unitUpdate.AIBehaviorType;

		if ( logThisLocalAIShip && this.IsDestinationAIBlocking != unitUpdate.IsDestinationAIBlocking )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsDestinationAIBlocking: ").Add(this.IsDestinationAIBlocking).Add(" => ").Add(unitUpdate.IsDestinationAIBlocking).Add(Environment.NewLine);
		this.IsDestinationAIBlocking = unitUpdate.IsDestinationAIBlocking;


		// The planet lookup here only feeds the debug log. The real change happens in the setter
		// on the next assignment.
		if ( logThisLocalAIShip && this.PlanetNumber != unitUpdate.PlanetNumber ) {
			AIPlanet newCurrentPlanet = AILoop.Instance.TryGetAIPlanet(unitUpdate.PlanetNumber);
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("PlanetNumber: ").Add(this.PlanetNumber).Add(" (").Add(this.CurrentPlanet==null?"null":this.CurrentPlanet.Name).Add(") => ").Add(unitUpdate.PlanetNumber).Add(" (").Add(newCurrentPlanet==null?"null":newCurrentPlanet.Name).Add(")").Add(Environment.NewLine);
		}
		// This goes through the setter, and it comes after TeamNumber is set, so rollup membership
		// is indexed by the current team.
		this.PlanetNumber = unitUpdate.PlanetNumber;
		if ( logThisLocalAIShip && this.EngineDamage != unitUpdate.EngineDamage )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EngineDamage: ").Add(this.EngineDamage).Add(" => ").Add(unitUpdate.EngineDamage).Add(Environment.NewLine);
		this.EngineDamage = unitUpdate.EngineDamage;
		if ( logThisLocalAIShip && this.EffectiveMoveSpeed != unitUpdate.EffectiveMoveSpeed )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveMoveSpeed: ").Add(this.EffectiveMoveSpeed).Add(" => ").Add(unitUpdate.EffectiveMoveSpeed).Add(Environment.NewLine);
		this.EffectiveMoveSpeed = unitUpdate.EffectiveMoveSpeed;
		if ( logThisLocalAIShip && this.EffectiveArmorBoostedCount != unitUpdate.EffectiveArmorBoostedCount )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveArmorBoostedCount: ").Add(this.EffectiveArmorBoostedCount).Add(" => ").Add(unitUpdate.EffectiveArmorBoostedCount).Add(Environment.NewLine);
		this.EffectiveArmorBoostedCount = unitUpdate.EffectiveArmorBoostedCount;
		if ( logThisLocalAIShip && this.EffectiveMunitionsBoostedAmount != unitUpdate.EffectiveMunitionsBoostedAmount )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveMunitionsBoostedAmount: ").Add(this.EffectiveMunitionsBoostedAmount.ReadableString).Add(" => ").Add(unitUpdate.EffectiveMunitionsBoostedAmount.ReadableString).Add(Environment.NewLine);
		this.EffectiveMunitionsBoostedAmount = unitUpdate.EffectiveMunitionsBoostedAmount;
		if ( logThisLocalAIShip && this.ContainedUnitsStrength != unitUpdate.ContainedUnitsStrength )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ContainedUnitsStrength: ").Add(this.ContainedUnitsStrength.ReadableString).Add(" => ").Add(unitUpdate.ContainedUnitsStrength.ReadableString).Add(Environment.NewLine);
		this.ContainedUnitsStrength = unitUpdate.ContainedUnitsStrength;
		if ( logThisLocalAIShip && this.IsForceFieldOn != unitUpdate.IsForceFieldOn )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsForceFieldOn: ").Add(this.IsForceFieldOn).Add(" => ").Add(unitUpdate.IsForceFieldOn).Add(Environment.NewLine);
		this.IsForceFieldOn = unitUpdate.IsForceFieldOn;
		if ( logThisLocalAIShip && this.IsSettledAtLocation != unitUpdate.IsSettledAtLocation )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsSettledAtLocation: ").Add(this.IsSettledAtLocation).Add(" => ").Add(unitUpdate.IsSettledAtLocation).Add(Environment.NewLine);
		this.IsSettledAtLocation = unitUpdate.IsSettledAtLocation;
		if ( logThisLocalAIShip && this.HasUnitsInTractorBeam != unitUpdate.HasUnitsInTractorBeam )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("HasUnitsInTractorBeam: ").Add(this.HasUnitsInTractorBeam).Add(" => ").Add(unitUpdate.HasUnitsInTractorBeam).Add(Environment.NewLine);
		this.HasUnitsInTractorBeam = unitUpdate.HasUnitsInTractorBeam;
		if ( logThisLocalAIShip && this.LastAngeredGameSecond != unitUpdate.LastAngeredGameSecond )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAngeredGameSecond: ").Add(this.LastAngeredGameSecond).Add(" => ").Add(unitUpdate.LastAngeredGameSecond).Add(Environment.NewLine);
		this.LastAngeredGameSecond = unitUpdate.LastAngeredGameSecond;
		if ( logThisLocalAIShip && this.IsFreeRoaming != unitUpdate.IsFreeRoaming )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsFreeRoaming: ").Add(this.IsFreeRoaming).Add(" => ").Add(unitUpdate.IsFreeRoaming).Add(Environment.NewLine);
		this.IsFreeRoaming = unitUpdate.IsFreeRoaming;
		if ( logThisLocalAIShip && this.IsAttackMoving != unitUpdate.IsAttackMoving )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsAttackMoving: ").Add(this.IsAttackMoving).Add(" => ").Add(unitUpdate.IsAttackMoving).Add(Environment.NewLine);
		this.IsAttackMoving = unitUpdate.IsAttackMoving;
		if ( logThisLocalAIShip && this.IsSelfBuilding != unitUpdate.IsSelfBuilding )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsSelfBuilding: ").Add(this.IsSelfBuilding).Add(" => ").Add(unitUpdate.IsSelfBuilding).Add(Environment.NewLine);
		this.IsSelfBuilding = unitUpdate.IsSelfBuilding;
		if ( logThisLocalAIShip && this.WasAIShipLastMarkedAsAttackOrThreatSim != unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("WasAIShipLastMarkedAsAttackOrThreatSim: ").Add(this.WasAIShipLastMarkedAsAttackOrThreatSim).Add(" => ").Add(unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim).Add(Environment.NewLine);
		this.WasAIShipLastMarkedAsAttackOrThreatSim = unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim;
		if ( logThisLocalAIShip && this.IsBuyQueueEnabled != unitUpdate.IsBuyQueueEnabled )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsBuyQueueEnabled: ").Add(this.IsBuyQueueEnabled).Add(" => ").Add(unitUpdate.IsBuyQueueEnabled).Add(Environment.NewLine);
		this.IsBuyQueueEnabled = unitUpdate.IsBuyQueueEnabled;
		if ( logThisLocalAIShip && this.ExoShieldUnitNumber != unitUpdate.ExoShieldObjectNumber )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ExoShieldUnitNumber: ").Add(this.ExoShieldUnitNumber).Add(" => ").Add(unitUpdate.ExoShieldObjectNumber).Add(Environment.NewLine);
		this.ExoShieldUnitNumber = unitUpdate.ExoShieldObjectNumber;
		if ( logThisLocalAIShip && this.LastAISyncCycle != unitUpdate.LastAISyncCycle )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAISyncCycle: ").Add(this.LastAISyncCycle).Add(" => ").Add(unitUpdate.LastAISyncCycle).Add(Environment.NewLine);
		this.LastAISyncCycle = unitUpdate.LastAISyncCycle;
		if ( logThisLocalAIShip && this.LastAICommandExecutedBeforeSync != unitUpdate.LastAICommandExecutedBeforeSync )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAICommandExecutedBeforeSync: ").Add(this.LastAICommandExecutedBeforeSync).Add(" => ").Add(unitUpdate.LastAICommandExecutedBeforeSync).Add(Environment.NewLine);
		this.LastAICommandExecutedBeforeSync = unitUpdate.LastAICommandExecutedBeforeSync;
		
		if ( logThisLocalAIShip && this.SubroutineType != unitUpdate.SubroutineType )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("SubroutineType: ").Add(this.SubroutineType.ToString()).Add(" => ").Add(unitUpdate.SubroutineType.ToString()).Add(Environment.NewLine);
		this.SubroutineType = unitUpdate.SubroutineType;

		// An empty or missing array keeps the previous module types.
		if ( unitUpdate.ModuleTypes != null && unitUpdate.ModuleTypes.Length > 0 ) {
			this.ModuleTypes = unitUpdate.ModuleTypes;
		}
		
		// Runs after GuardingUnitNumber and ExoShieldUnitNumber are copied, so the guard and
		// shield references match the new numbers.
		this.CheckLinkedUnits();
		
		AIUnit olderKillTarget = this.ObjectToKill;
		// Kill targets are looked up again on every update, so a target whose record no longer
		// resolves becomes null.
		this.ObjectToKill = AILoop.Instance.TryGetAIUnit(this.ObjectToKillNumber);
		if ( logThisLocalAIShip && olderKillTarget != this.ObjectToKill )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ObjectToKill: ").Add(olderKillTarget==null?"null":olderKillTarget.FGObjectNumber + " " + olderKillTarget.UnitData.Immutable.Type).Add(" => ").Add( ObjectToKill==null?"null":ObjectToKill.FGObjectNumber + " " + ObjectToKill.UnitData.Immutable.Type ).Add(Environment.NewLine);
		olderKillTarget = this.FirstTargetInKillQueue;
		this.FirstTargetInKillQueue = AILoop.Instance.TryGetAIUnit(this.FirstTargetInKillQueueNumber);
		if ( logThisLocalAIShip && olderKillTarget != this.FirstTargetInKillQueue )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("FirstTargetInKillQueue: ").Add(olderKillTarget==null?"null":olderKillTarget.FGObjectNumber + " " + olderKillTarget.UnitData.Immutable.Type).Add(" => ").Add( FirstTargetInKillQueue==null?"null":FirstTargetInKillQueue.FGObjectNumber + " " + FirstTargetInKillQueue.UnitData.Immutable.Type ).Add(Environment.NewLine);
		
		bool olderIsAttackingCommandStation = this.IsAttackingCommandStation;
		// True for kill targets that are command stations or AISuperFortress units.
		if ( this.ObjectToKill != null )
			this.IsAttackingCommandStation = this.ObjectToKill.UnitData.Immutable.ShipType == ShipType.Command_Station || this.ObjectToKill.UnitData.Immutable.Type == ForegroundObjectType.AISuperFortress;
		else
			this.IsAttackingCommandStation = false;
		if ( logThisLocalAIShip && olderIsAttackingCommandStation != this.IsAttackingCommandStation )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsAttackingCommandStation: ").Add(olderIsAttackingCommandStation).Add(" => ").Add(IsAttackingCommandStation).Add(Environment.NewLine);

		AIUnit olderTargetOfGalaxyWideChase = this.TargetOfGalaxyWideChase;
		int targetOfGalaxyWideChaseNumber = unitUpdate.TargetOfGalaxyWideChaseNumber;
		// The chase target exists only as a reference here; no number field is kept for it.
		this.TargetOfGalaxyWideChase = AILoop.Instance.TryGetAIUnit(targetOfGalaxyWideChaseNumber);
		if ( logThisLocalAIShip && olderTargetOfGalaxyWideChase != this.TargetOfGalaxyWideChase )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("TargetOfGalaxyWideChase: ").Add(olderTargetOfGalaxyWideChase==null?"null":olderTargetOfGalaxyWideChase.FGObjectNumber + " " + olderTargetOfGalaxyWideChase.UnitData.Immutable.Type).Add(" => ").Add( TargetOfGalaxyWideChase==null?"null":TargetOfGalaxyWideChase.FGObjectNumber + " " + TargetOfGalaxyWideChase.UnitData.Immutable.Type ).Add(Environment.NewLine);

		AIPlanet oldWormhole = this.NextWormholePathPlanet;
		this.NextWormholePathPlanetNumber = unitUpdate.NextWormholePathPlanetNumber;
		this.NextWormholePathPlanet = AILoop.Instance.TryGetAIPlanet(this.NextWormholePathPlanetNumber);
		if ( logThisLocalAIShip && oldWormhole != this.NextWormholePathPlanet )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NextWormholePathPlanet: ").Add(oldWormhole==null?"null":oldWormhole.Name).Add(" => ").Add(NextWormholePathPlanet==null?"null":NextWormholePathPlanet.Name).Add(Environment.NewLine);

		AIPlanet oldWormholeDest = this.UltimateWormholePathDestinationPlanet;
		this.UltimateWormholePathDestinationPlanetNumber = unitUpdate.UltimateWormholePathDestinationPlanetNumber;
		this.UltimateWormholePathDestinationPlanet = AILoop.Instance.TryGetAIPlanet(this.UltimateWormholePathDestinationPlanetNumber);
		if ( logThisLocalAIShip && oldWormholeDest != this.UltimateWormholePathDestinationPlanet )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("UltimateWormholePathDestinationPlanet: ").Add(oldWormholeDest==null?"null":oldWormholeDest.Name).Add(" => ").Add(UltimateWormholePathDestinationPlanet==null?"null":UltimateWormholePathDestinationPlanet.Name).Add(Environment.NewLine);

		if ( logThisLocalAIShip && this.WaitPoint != unitUpdate.WaitPoint )
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("WaitPoint: ").Add(this.WaitPoint.ToString()).Add(" => ").Add(unitUpdate.WaitPoint.ToString()).Add(Environment.NewLine);
		this.WaitPoint = unitUpdate.WaitPoint;
		
		// A done-waiting mark holds only while the unit stays on that planet.
		if ( this.DoneWaitingOnPlanetNumber >= 0 && this.DoneWaitingOnPlanetNumber != this.PlanetNumber )
			this.DoneWaitingOnPlanetNumber = -1;


		// Logged to the Unity console rather than the debug buffer, so it appears for every unit,
		// not just the debug unit.
		if ( this.UnitData == null )
			UnityEngine.Debug.Log( "UnitData null on ship " + this.FGObjectNumber + ", of type " + this.Type + ", belonging to player " + this.PlayerNumber );
	}

	/// <summary>
	/// Works in two steps for each link. If the held reference no longer matches the number, it is
	/// dropped, and for guards this unit is removed from the old guard's reverse list. Then, if the
	/// number is above zero and no reference is held, the number is looked up; a found guard gets
	/// this unit added once to its reverse list. Both 0 and -1 mean no link.
	/// </summary>
	public void CheckLinkedUnits() {
		if ( this.GuardingUnit != null && this.GuardingUnit.FGObjectNumber != this.GuardingUnitNumber ) {
			//Check and remove the old one
			if ( this.GuardingUnit.ObjectsGuardingThis != null && this.GuardingUnit.ObjectsGuardingThis.Contains(this) )
				this.GuardingUnit.ObjectsGuardingThis.Remove(this);
			this.GuardingUnit = null;
			this.BeingCoordinatedByGuardedObject = false;
		}
		// A guard number that does not resolve leaves GuardingUnit null and clears the
		// coordination flag. The lookup is tried again on the next call.
		if ( this.GuardingUnitNumber > 0 && this.GuardingUnit == null ) {
			//Found a new one!
			this.GuardingUnit = AILoop.Instance.TryGetAIUnit(this.GuardingUnitNumber);
			if ( this.GuardingUnit != null ) {
				if ( this.GuardingUnit.ObjectsGuardingThis == null )
					this.GuardingUnit.ObjectsGuardingThis = new List<AIUnit>();
				if ( !this.GuardingUnit.ObjectsGuardingThis.Contains(this) )
					this.GuardingUnit.ObjectsGuardingThis.Add( this );
			} else {
				this.BeingCoordinatedByGuardedObject = false;
			}
		}
		// The exo shield keeps no reverse list, so dropping or replacing it only touches this
		// unit.
		if ( this.ExoShieldUnit != null && this.ExoShieldUnit.FGObjectNumber != this.ExoShieldUnitNumber ) {
			this.ExoShieldUnit = null;
		}
		if ( this.ExoShieldUnitNumber > 0 && this.ExoShieldUnit == null ) {
			this.ExoShieldUnit = AILoop.Instance.TryGetAIUnit(this.ExoShieldUnitNumber);
		}
	}

	/// <summary>
	/// Uses the same early-out rules as SendStateToAI, including clearing the refresh flag first.
	/// When there are missions, it queues SetInitialMissionsForUnit with an array copy of the
	/// mission list.
	/// </summary>
	public static void SendMissionDataToAI(ForegroundObject obj) {
		if ( obj == null )
			return;
		obj.IsAIRefreshNeededNonSim = false;
		if ( obj.UnitData.PlayerNumber < 0 )
			return; //Just plain belongs to no one, probably
		if ( !Game.Instance.IsGameHostNonSim )
			return; //Don't manage them cross-client, as different calculations might be done in the AI thread vs. the local thread
		if ( obj.Health <= 0 || obj.ToBeRemoved )
			return;
		if ( obj.SubroutineMissions != null && obj.SubroutineMissions.Count > 0 ) {
			AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SetInitialMissionsForUnit, new object[] { obj.FGObjectNumber, obj.SubroutineMissions.ToArray() }));
		}
	}

	//After AI version 64, this is a bit more naunced, and needs to consider the strategic reserve status of a unit
	public bool GetEffectiveCanGoThroughWormholes() {
		// A unit whose type cannot use wormholes never can. The strategic-reserve behavior blocks
		// otherwise capable units.
		if ( !this.UnitData.Immutable.CanGoThroughWormholes )
			return false; //Basic case.
		//If we're here, then we were able to go thru wormholes in the original sense
		if ( this.AIBehaviorType == AIBehaviorType.StrategicReserve )
			return false; //They specifically do not want us to go through these wormholes, even though some subroutine may have allowed it
		return true; //we survived all the tests to not be allowed to go through wormholes, so we're allowed to
	}
	/// <summary>
	/// Example: after sending command 42, this returns false while the last sync reports 41
	/// executed, and true once it reports 42 or more. Both start at 0, so a new unit may accept
	/// commands.
	/// </summary>
	public bool GetMayAcceptMoreCommands() {
		return ( this.LastAICommandExecutedBeforeSync >= this.LastAICommand );
	}
}
