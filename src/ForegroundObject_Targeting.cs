/*
 * Builds and orders a unit's list of candidate targets and, for zombie and minor-faction units,
 * decides whether to roam, stay or travel to another planet. UpdateTargetList first settles
 * focus-fire mode and free-roaming state, then filters the enemy units from the unit's current
 * rollup. It writes scratch values such as WorkingRange, WorkingHitPercent, WorkingDamage10X and
 * WorkingShotsToKill onto each target object itself, so those values hold whatever the last
 * attacker to evaluate that target computed. It then points BestObjectsToKillWorking at either the
 * in-range list or the full list and sorts it with a comparison chosen by the unit's sorting type.
 * SortPredeterminedTargetListForAttackingType runs the same evaluation on a list the caller
 * supplies and prunes that list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// -
// Attacking methods
// -

public partial class ForegroundObject
{
	#region Public Class Functions

	/// <summary>
	/// This is probably the most performance intensive call in the entire game!
	/// 
	/// PLEASE Avoid calling this for any frequently updating aspect of the game, or any non-frequently-updating
	/// aspects that are widespread/many
	/// </summary>
	public int UpdateTargetList()
	{
		bool usedSorting = false;
		// Stays at 1 unless the enemy count below raises it; this is the method's return value.
		int divisionFactorForRescan = 1;

		#region Allocations

		// The two result lists are allocated once per object and then cleared and reused on every
		// later call, so repeated scans do not allocate new lists.
		if (this.BestObjectsToKillAll == null)
			this.BestObjectsToKillAll = new List<ForegroundObject>();
		if (this.BestObjectsToKillInRange == null)
			this.BestObjectsToKillInRange = new List<ForegroundObject>();

		#endregion

		#region Setup

		// A preference for spreading beats always-focus. Otherwise only units in Normal action
		// status focus fire, and only when the galaxy setting allows it for non-snipers, or when
		// this is a sniper and sniper focus fire is on. The flag decides whether
		// WorkingShotsToKill is computed in the loop.
		if (UnitData.Immutable.PrioritizesSpreadingAcrossTargets)
			this.useAggressiveFocusFiringAlgorithm = false;
		else if (UnitData.Immutable.AlwaysUsesFocusFire)
			this.useAggressiveFocusFiringAlgorithm = true;
		else
			//this one has the 0.5 asterisk that its value is not actually counted if the unit is currently using an abilitity
			this.useAggressiveFocusFiringAlgorithm =
				this.ActionStatus == ActionStatus.Normal
				&& (
					( this.UnitData.Player.GalaxySettings.NonSniperFocusFire )
					|| (
						UnitData.Immutable.ShotIsSniper
						&& UnitData.Player.GalaxySettings.SniperFocusFire
					)
				);

		List<ForegroundObject> potentialTargetsShared = CurrentRollup.GetEnemyAutoUnitsForObject( this, false );

		// Integer division by 50, clamped to 1..50: 30 enemies give 0, raised to 1; 175 give 3;
		// 3000 give 60, lowered to 50.
		divisionFactorForRescan = potentialTargetsShared.Count / 50;
		if ( divisionFactorForRescan < 1 )
			divisionFactorForRescan = 1;
		if ( divisionFactorForRescan > 50 )
			divisionFactorForRescan = 50;
		
		// BestObjectsToKillWorking ends up pointing at one of the two owned lists rather than a
		// copy, so it is reset here before both lists are cleared.
		this.BestObjectsToKillWorking = null;
		this.BestObjectsToKillInRange.Clear();
		this.BestObjectsToKillAll.Clear();

		bool isExportingUnitRelativeChart = Game.Instance.IsExportingUnitRelativeChart;
		bool isGuarded = false;
		bool isTagAlly = Game.Instance.IsExportingUnitRelativeChart;

		// A roaming unit (AI, or any unit while the chart export runs) that cannot move or skips
		// minor-faction FRD, and is not waiting at its focal point, stops roaming. A mobile
		// non-roaming one outside the Basic3 tutorial starts roaming and anchors its focal point
		// at its current center.
		if ( this.IsFreeRoaming )
		{
			//meant to undo the shrink
			if ( ( isTagAlly || this.UnitData.Player.Type == PlayerType.AI )
				&& ( this.EffectiveMoveSpeed <= 0 || this.UnitData.Immutable.SkipsMinorFactionFRD )
				&& !this.IsWaitingAtFocalPoint
				)
				this.SetIsFreeRoaming( false );
		}
		else if (
			( isTagAlly || this.UnitData.Player.Type == PlayerType.AI )
			&& this.EffectiveMoveSpeed > 0
			&& !this.UnitData.Immutable.SkipsMinorFactionFRD
			&& ( Game.Instance.CurrentTutorial == null || Game.Instance.CurrentTutorial.InternalTutorialNumber != TutorialType.Basic3 )
		)
		{
			//meant to actually go into it
			this.SetIsFreeRoaming( true );
			if ( !this.IsWaitingAtFocalPoint )
				this.FocalPoint = this.LocationCenter;
		}
		// A roaming AI unit with queued commands stops roaming, unless it is waiting at its focal
		// point.
		if ( this.IsFreeRoaming && this.UnitData.Player.Type == PlayerType.AI && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && !this.IsWaitingAtFocalPoint )
			this.SetIsFreeRoaming( false );

		int range = this.UnitData.Immutable.AttackRangeOuterAndRadius;
		// A range of 0 makes the attack-move distance cut further down skip snipers, because that
		// cut needs range > 0.
		if ( this.UnitData.Immutable.ShotIsSniper )
			range = 0;

		bool isAngry = false;
		// isAngry becomes true only when the planet's command station belongs to the AI and either
		// its rollup lists enemies who angered it or GetIsAngry reports true. It stays false when
		// there is no station or a non-AI one.
		if ( CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null )
		{
			ForegroundObject commandStationUnit = CurrentPlanet.OrbitalCommandStation;
			if ( commandStationUnit.UnitData.Player.Type == PlayerType.AI )
			{
				if ( commandStationUnit.CurrentRollup != null && commandStationUnit.CurrentRollup.EnemyAICommandStationAngerers.Count > 0 )
				{
					//ok, bearing in mind that this only works for the one player at a time...
					isAngry = true;
				}
				else
				{
					isAngry = commandStationUnit.GetIsAngry();
				}
			}
		}

		// Guard pre-pass for non-AI, non-sniper, non-minor-faction units near a calm station
		// without tag-teamer logic. Each entry of EnemyGuardedUnits gets its approximate distance
		// to this unit, or -1 when beyond AttackRangeGuardOuter. Candidates whose GuardingObject
		// is one of those entries reuse that value at the guarded branch in the loop.
		if ( 
			!this.UnitData.Immutable.ShotIsSniper 
			&& this.UnitData.Player.Type != PlayerType.AI
			&& CurrentPlanet.OrbitalCommandStation != null
			&& this.ActionStatus != ActionStatus.MinorFaction
		)
		{
			if ( !isAngry && !this.UnitData.Player.AITypeData.GetsTagTeamerLogic )
			{
				isGuarded = true;
				List<ForegroundObject> enemyGuardedUnits = this.CurrentRollup.EnemyGuardedUnits;
				int attackRangeGuardOuter = this.UnitData.Immutable.AttackRangeGuardOuter;
				ForegroundObject guardingObject = null;
				for ( int i = 0; i < enemyGuardedUnits.Count; i++ )
				{
					guardingObject = enemyGuardedUnits[i];
					guardingObject.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( guardingObject.LocationCenter, this.LocationCenter, attackRangeGuardOuter );
					if ( guardingObject.WorkingRange > attackRangeGuardOuter )
						guardingObject.WorkingRange = -1;
				}
			}
		}

		// Drops a target this unit is not chasing once firing at it began more than 15 seconds
		// ago. For example, firing since second 100 with the game at second 116 gives 100 < 101,
		// so the target is cleared. A value of 0 means no start was recorded and never clears.
		if ( !ShouldChaseObjectToKill
			&& ObjectToKill != null
			&& HasBeenFiringAtSameTargetSinceSecond > 0
			&& HasBeenFiringAtSameTargetSinceSecond < Game.Instance.GameSecond - 15
		)
		{
			SetObjectToKill( null, false, "tol", true );
		}

		// Only automatically chosen targets are dropped here. An engine-damage prioritizer drops a
		// target whose post-shot engine health is at or below its floor; any unit drops one
		// paralysed for more than 10 seconds. Because the last test is written as !(a < b), armor
		// damage equal to the armor rating also drops the target.
		if ( !this.ObjectToKillSetByPlayer
			&& ObjectToKill != null )
		{
			if ( UnitData.Immutable.PrioritizesEngineDamage
				&& ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.Immutable.EngineDamagePercentFloor.RawValue )
			{
				SetObjectToKill( null, false, "eds2", true );
			}
			else if ( ObjectToKill.ParalysisSeconds > 10 )
			{
				SetObjectToKill( null, false, "par", true );
			}
			else if ( !( ObjectToKill.ArmorDamage < ObjectToKill.UnitData.ArmorRating ) )
			{
				SetObjectToKill( null, false, "ads", true );
			}
		}
		// When true, the loop skips every candidate farther than 80000 from this unit.
		bool need80kLimit = this.IsFreeRoaming
			&& this.ActionStatus == ActionStatus.Normal
			&& this.UnitData.Player.GalaxySettings.FRDLimitedTo80000
			&& !UnitData.Immutable.ShotIsSniper;
		// Decides whether candidates beyond sqRange are skipped. It is on for non-roaming units
		// and for roaming AI guards, and off for snipers. It is also off for AI units with no
		// commands that have tag-teamer logic or an angry station. A non-sniper that cannot move
		// always keeps it on.
		bool wantOutsideRangeCheck = !this.IsFreeRoaming || (
			this.UnitData.Player.Type == PlayerType.AI
			&& this.GuardingObject != null
		);//... with an exception here
		if ( UnitData.Immutable.ShotIsSniper )
			wantOutsideRangeCheck = false;
		else
		{
			if (
				this.UnitData.Player.Type == PlayerType.AI
				&& ( this.CurrentCommands == null || this.CurrentCommands.Count == 0 )
				&& ( this.UnitData.Player.AITypeData.GetsTagTeamerLogic || isAngry )
			)
			{
				wantOutsideRangeCheck = false;
			}
			if ( this.EffectiveMoveSpeed == 0 )
				wantOutsideRangeCheck = true;
		}
		// Roamers use the cheaper VeryBasicWrongRange distance; snipers take the fixed
		// WorkingRange of 100 in the loop instead.
		bool isShootingInTheDark = UnitData.Immutable.ShotIsSniper || this.IsFreeRoaming;
		// Mobile AI guards check out to at least 11000: range 6000 becomes 11000, while 14000
		// stays 14000.
		int sqRange = ( range <= 11000 && this.UnitData.Player.Type == PlayerType.AI && this.GuardingObject != null && this.EffectiveMoveSpeed != 0 )
			? 11000 : range;
		// True unless this is a non-AI unit in Normal status that is neither attack-moving nor
		// roaming. Only that unit pays for GetHitPercent; every other unit uses 100.
		bool assumeAverageHitPercent = !( this.UnitData.Player.Type != PlayerType.AI && !this.IsAttackMoving && !this.IsFreeRoaming ) || this.ActionStatus != ActionStatus.Normal;
		// Roamers without the outside-range check still collect candidates at any distance, but
		// only those within range go into the in-range list.
		bool needsRangeBroadened = !wantOutsideRangeCheck && this.IsFreeRoaming;
		// The collision cap applies only to non-AI, non-active-guard, non-minor-faction units. It
		// is zeroed when the sqRange check already runs and is at least as tight, and it skips
		// only candidates whose isBuyQueueEnabled is false.
		int maxRange = ( !UnitData.Immutable.AIIsActiveGuard && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction ) ? MAX_COLLISION_RANGE : 0;
		if ( wantOutsideRangeCheck && maxRange <= sqRange )
			maxRange = 0;

		OffroadScenario offroadScenario = null;
		// A scenario filter is kept only when the planet is offroad and the scenario asks to
		// filter this unit's targets.
		if ( CurrentPlanet != null && CurrentPlanet.IsOffroad )
		{
			offroadScenario = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet( CurrentPlanet );
			if ( offroadScenario != null )
			{
				if ( !offroadScenario.GetShouldThisUnitAskForSpecialTargetFilteringFromThisScenario( this ) )
					offroadScenario = null;
			}
		}

		#endregion

		#region Sorting delegate

		Comparison<ForegroundObject> comparison;
		switch ( UnitData.Immutable.TargetListSortingType )
		{
			case TargetListSortingType.Normal:
				comparison = CompareTargetsForBestToKill_Normal;
				break;
			case TargetListSortingType.PrioritizesEngineDamage:
				comparison = CompareTargetsForBestToKill_PrioritizesEngineDamage;
				break;
			case TargetListSortingType.PrioritizesParalysisDamage:
				comparison = CompareTargetsForBestToKill_PrioritizesParalysisDamage;
				break;
			case TargetListSortingType.InstaKiller:
				comparison = CompareTargetsForBestToKill_InstaKills;
				break;
			case TargetListSortingType.Reclamator:
				comparison = CompareTargetsForBestToKill_Reclamator;
				break;
			case TargetListSortingType.AOE:
				comparison = CompareTargetsForBestToKill_AOE;
				break;
			default:
				comparison = null;
				break;
		}

		#endregion

		int divisionFactorForRangeness = ( GetEffectiveNumberOfSecondaryShots() + 1 ) * 2;
		if ( divisionFactorForRangeness > 50 )
			divisionFactorForRangeness = 50;
		divisionFactorForRangeness = 50; //NO

		#region Target Selection

		#region TargetOfParentOrCoordinatorShip
		// AI units note their parent's current target, or failing that their coordinator's; all
		// other units clear the field.
		if ( this.UnitData.Player.Type == PlayerType.AI )
		{
			if ( this.ParentShip != null )
				WorkingTargetOfParentOrCoordinatorShip = this.ParentShip.ObjectToKill;
			else if ( this.CoordinatingShip != null )
				WorkingTargetOfParentOrCoordinatorShip = this.CoordinatingShip.ObjectToKill;
			else
				WorkingTargetOfParentOrCoordinatorShip = null;
		}
		else
			WorkingTargetOfParentOrCoordinatorShip = null;
		#endregion

		int ourX = this.LocationCenter.X;
		int ourY = this.LocationCenter.Y;
		ForegroundObject objectIter = null;
		bool hasATargetWithinSystem = false;
		// Cheap coordinate range checks run first, then state and immunity filters, then the
		// costlier hit and damage values, so rejected candidates cost as little as possible.
		for ( int i = 0; i < potentialTargetsShared.Count; i++ )
		{
			objectIter = potentialTargetsShared[ i ];

			if ( wantOutsideRangeCheck &&
				!Mat.BasicRangeCheck( ourX, ourY, objectIter.locationCenter.X, objectIter.locationCenter.Y, sqRange ) )
			{
				continue;
			}

			if ( !objectIter.isBuyQueueEnabled &&
				maxRange > 0 &&
				!Mat.BasicRangeCheck( ourX, ourY, objectIter.locationCenter.X, objectIter.locationCenter.Y, maxRange )
			)
			{
				continue;
			}

			// Dead units, units marked for removal and units still fading in (alpha below 255) are
			// never targeted.
			if ( objectIter.Health <= 0 || objectIter.ToBeRemoved || objectIter.FadeInAmount < 255 )
				continue;
			// UnhittableTypes is indexed by the target's object type.
			if ( UnitData.Immutable.UnhittableTypes[ (int)objectIter.UnitData.Immutable.Type ] )
				continue;
			if ( objectIter.UnitData.Immutable.ExoShieldShipType != ShipType.None )
				continue;
			// Each counter-shield blocks only the shot type it matches: sniper, missile or dark
			// matter.
			if ( UnitData.Immutable.ShotIsSniper && objectIter.ProtectingCounterSniper != null )
				continue;
			if ( UnitData.Immutable.ShotIsMissile && objectIter.ProtectingCounterMissile != null )
				continue;
			if ( UnitData.Immutable.ShotIsDarkMatter && objectIter.ProtectingCounterDarkMatter != null )
				continue;
			// Fully cloaked targets count only for units that insta-kill cloaked ships, and only
			// when the target is not immune to insta-kills.
			if ( objectIter.CloakingLevel == CloakingLevel.Full && ( !UnitData.Immutable.InstaKillsCloakedShips || objectIter.UnitData.Immutable.ImmuneToBeingInstaKilled ) )
				continue;
			if ( objectIter.UnitData.Immutable.VeryLowPriorityTarget )
				continue;
			if ( objectIter.UnitData.Immutable.VeryLowPriorityTargetToChivalricAI
				&& this.ActionStatus != ActionStatus.MinorFaction
				&& UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables )
				continue;
			if ( objectIter.UnitData.Immutable.IsInvincible )
				continue;
			if ( objectIter.GetHasTemporaryInvincibility() )
				continue;

			if ( UnitData.Immutable.ShotIsSniper )
				objectIter.WorkingRange = 100;
			else
			{
				if ( need80kLimit && !Mat.BasicRangeCheck( this.LocationCenter, objectIter.LocationCenter, 80000 ) )
					continue;

				// Guarded candidates reuse their guard's distance from the pre-pass; -1 means the
				// guard was beyond guard range, so the candidate is skipped.
				if ( isGuarded && !this.IsFreeRoaming && objectIter.GuardingObject != null && !isTagAlly )
				{
					objectIter.WorkingRange = objectIter.GuardingObject.WorkingRange;
					if ( objectIter.WorkingRange < 0 )
						continue;
				}
				else
				{
					if ( isShootingInTheDark )
						objectIter.WorkingRange = Mat.VeryBasicWrongRange( objectIter.LocationCenter, LocationCenter );
					else
						objectIter.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( objectIter.LocationCenter, LocationCenter, UnitData.Immutable.AttackRangeOuterAndRadius5X );
				}
			}

			// For roamers, WorkingQuadRange is four times the distance by two doublings, e.g. 2500
			// → 5000 → 10000. Attack-moving non-roamers instead drop anything beyond their range.
			if ( this.IsFreeRoaming )
			{
				objectIter.WorkingQuadRange = objectIter.WorkingRange + objectIter.WorkingRange;
				objectIter.WorkingQuadRange += objectIter.WorkingQuadRange;
			}
			else if ( this.IsAttackMoving )
			{
				if ( range > 0 && objectIter.WorkingRange > range )
					continue;
			}

			// A negative distance is stored as the hit value, so nearer targets score higher: 3000
			// gives -3000, which beats -5000 for 5000. Non-roaming human units also drop targets
			// past TargetSeekRange unless the chart export runs.
			if ( UnitData.Immutable.AutoTargetsClosest )
			{
				objectIter.WorkingHitPercent = -objectIter.WorkingRange;
				if ( !isExportingUnitRelativeChart )
				{
					if ( UnitData.Player.Type != PlayerType.AI && !IsFreeRoaming && UnitData.Immutable.TargetSeekRange > 0 && UnitData.Immutable.TargetSeekRange < -objectIter.WorkingHitPercent )
						continue;
				}
			}
			else
			{
				if ( assumeAverageHitPercent )
					objectIter.WorkingHitPercent = 100;
				else
				{
					// Targets this unit cannot hit at all (0% or less) are dropped.
					objectIter.WorkingHitPercent = objectIter.GetHitPercent( this, objectIter.WorkingRange, false, false );
					if ( objectIter.WorkingHitPercent <= 0 )
						continue;
				}
			}

			objectIter.WorkingDamage = objectIter.GetAttackPowerAgainstThis( this );

			//should never equal zero here because of the say() test at the very start, but technically could all go wrong and then you hit that
			//zero that's not checked for
			if ( objectIter.WorkingDamage == 0 )
				continue;

			// These checks come after the damage value is set, so a rejected candidate still
			// carries fresh scratch values.
			if ( !objectIter.UnitData.Immutable.GetIsAutoTargetable( this, UnitData.Player ) )
				continue;

			if ( offroadScenario != null )
			{
				if ( !offroadScenario.GetMayThisUnitTargetThisOtherUnit( this, objectIter ) )
					continue;
			}

			//this works because arrays start out with zero, and because we've passed the early
			//tests that would cause it to never target the given units (e.g. out of range, immune, hittable)
			if ( objectIter.WorkingDamage > MaximumWorkingDamageValueToMultiply )
				objectIter.WorkingDamage10X = objectIter.WorkingDamage;
			else
				objectIter.WorkingDamage10X = objectIter.WorkingDamage * 10;

			// Damage above MaximumWorkingDamageValueToMultiply is kept as is in WorkingDamage10X,
			// while smaller damage is scaled by ten. Shots to kill divide remaining health by
			// damage × hit%/100, floored at 1. Damage 200 at 50% gives 100, so 1000 health needs
			// 10 shots. A closest-targeting unit's negative hit value also hits the floor, giving
			// shots equal to health.
			if ( useAggressiveFocusFiringAlgorithm )
			{
				//could crash without this even in release mode because Damage is now 0 via unit commands
				if ( objectIter.WorkingDamage == 0 || objectIter.WorkingHitPercent == 0 )
					objectIter.WorkingShotsToKill = (FInt)objectIter.HealthAfterSniperShots;
				else
				{
					FInt workingEffectiveDamage = (FInt)objectIter.WorkingDamage * ( (FInt)objectIter.WorkingHitPercent / (FInt)100 );
					if ( workingEffectiveDamage < Mat.One )
						workingEffectiveDamage = Mat.One;

					objectIter.WorkingShotsToKill = (FInt)objectIter.HealthAfterSniperShots / workingEffectiveDamage;
				}										
			}

			// AI attackers flag a gravity turret that has existed for over 30 seconds and is
			// finished and not gravity-immune. It must also be shootable through any forcefield
			// and within this unit's range, with this unit inside the turret's own beam range.
			objectIter.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow = false;
			if ( this.UnitData.Player.Type == PlayerType.AI )
			{
				if ( objectIter.UnitData.Immutable.GravitationalBeamRange > 0 && !objectIter.IsSelfBuilding
					&& !objectIter.UnitData.Immutable.ImmuneToGravity && objectIter.ExistedSinceGameSecond < Game.Instance.GameSecond - 30
					&& ( objectIter.ProtectingForceField == null || this.UnitData.Immutable.CanShootThroughForcefields )
					&& Mat.BasicRangeCheck( objectIter.LocationCenter, this.LocationCenter, range )
				)
				{
					objectIter.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow =
						Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter,
							objectIter.LocationCenter, objectIter.UnitData.Immutable.GravitationalBeamRange ) < objectIter.UnitData.Immutable.GravitationalBeamRange;
				}
			}

			// False when the shots already committed (sniper or non-sniper) leave the target at 0
			// health, marking it as overkill.
			objectIter.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList = ( this.UnitData.Immutable.ShotIsSniper ? objectIter.HealthAfterSniperShots : objectIter.HealthAfterNonSniperShots ) > 0;


			// The first preferred ship type found clears this flag on everything collected so far,
			// all of which were non-preferred. After that, every non-preferred candidate gets
			// false, so only preferred targets can keep it.
			if ( UnitData.Immutable.AbsolutelyPrefersTheseTargetShipTypesIfAvailable != null )
			{
				if ( !hasATargetWithinSystem )
				{
					if ( UnitData.Immutable.AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Contains( objectIter.UnitData.Immutable.ShipType ) )
					{
						hasATargetWithinSystem = true;

						int loopBackCount;
						loopBackCount = 0;
						while ( loopBackCount < BestObjectsToKillAll.Count )
						{
							BestObjectsToKillAll[ loopBackCount ].WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList = false;
							loopBackCount++;
						}
						loopBackCount = 0;
						while ( loopBackCount < BestObjectsToKillInRange.Count )
						{
							BestObjectsToKillInRange[ loopBackCount ].WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList = false;
							loopBackCount++;
						}
					}
				}
				else
				{
					if ( !UnitData.Immutable.AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Contains( objectIter.UnitData.Immutable.ShipType ) )
						objectIter.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList = false;
				}
			}
			if ( !needsRangeBroadened || // we already know they are always in range if they ARE this type
				Mat.BasicRangeCheck( objectIter.LocationCenter, this.LocationCenter, range )
			)
			{
				BestObjectsToKillInRange.Add( objectIter );
			}
			// Once the in-range list holds divisionFactorForRangeness entries, fixed at 50 above,
			// the full list stops growing.
			if ( BestObjectsToKillInRange.Count < divisionFactorForRangeness )
				BestObjectsToKillAll.Add( objectIter );
		}
		
		#endregion

		// The in-range list is used when it reached the limit or the full list is no larger;
		// otherwise the full list is used. For example, 10 in range out of 30 collected selects
		// the full list, and 60 in range selects the in-range list. The list not chosen as the
		// in-range one is emptied.
		if ( BestObjectsToKillInRange.Count >= divisionFactorForRangeness
			|| BestObjectsToKillAll.Count <= BestObjectsToKillInRange.Count )
		{
			this.BestObjectsToKillWorking = this.BestObjectsToKillInRange;
			BestObjectsToKillAll.Clear();
		}
		else
			this.BestObjectsToKillWorking = this.BestObjectsToKillAll;

		if ( usedSorting )
		{
			tempSortingTargetList.Clear();

			SortSourceIntoDestOfMaxSize( BestObjectsToKillWorking, tempSortingTargetList, divisionFactorForRangeness, comparison );

			BestObjectsToKillWorking.Clear();
			BestObjectsToKillWorking.AddRange( tempSortingTargetList );
			tempSortingTargetList.Clear();
		}
		else
		{
			// The chosen list is sorted in place, so BestObjectsToKillInRange or
			// BestObjectsToKillAll itself ends up ordered; lists of 0 or 1 entries are left alone.
			if ( BestObjectsToKillWorking != null && BestObjectsToKillWorking.Count > 0 )
			{
				if ( BestObjectsToKillWorking.Count > 1 )
					BestObjectsToKillWorking.Sort( comparison );
			}
		}

		// Callers receive the value derived from the enemy count and clamped to 1..50.
		return divisionFactorForRescan;
	}

	/// <summary>
	/// Keeps DestList as a sorted top-N of SourceList by inserting items one at a time, so DestList
	/// must start sorted. Items that would land at or past MaxDestSize are dropped. With a full
	/// list of 3, [A,B,C], and a new X at index 1, the result is [A,X,B] and C falls off.
	/// </summary>
	private void SortSourceIntoDestOfMaxSize( List<ForegroundObject> SourceList, List<ForegroundObject> DestList, int MaxDestSize, Comparison<ForegroundObject> Comparison )
	{
		// tempComparer is a shared instance field re-pointed at the given comparison on each call,
		// giving BinarySearch an IComparer.
		tempComparer.SetComparison( Comparison );
		
		for ( int index = 0; index < SourceList.Count; index++ )
		{
			ForegroundObject inputItem = SourceList[ index ];

			int foundIndex = Helper_FindTargetIndexIn( DestList, inputItem, tempComparer );
			if ( foundIndex >= MaxDestSize )
				continue;

			if ( DestList.Count == MaxDestSize )
			{
				//for lists at max, we basically just insert the item and bump everything down a spot
				for ( int i = MaxDestSize - 2; i >= foundIndex; i-- ) //-2 instead of -1 cuz we are about to put in another
				{
					DestList[ i + 1 ] = DestList[ i ];
				}
				DestList[ foundIndex ] = inputItem;
			}
			else
			{
				DestList.Insert( foundIndex, inputItem );
			}
		}
	}

	/// <summary>
	/// Returns the insertion index: 0 for an empty list, and Count when the item sorts at or after
	/// the last entry, which skips the search. Otherwise BinarySearch's complement gives the slot,
	/// e.g. -3 becomes 2. An exact match returns that entry's index, so the new item goes before
	/// it.
	/// </summary>
	private int Helper_FindTargetIndexIn( List<ForegroundObject> DestList, ForegroundObject Item, IComparer<ForegroundObject> Comparison )
	{
		if ( DestList.Count <= 0 )
			return 0;

		//if it would come after the entire list except that we are under max size, we insert at the end
		if ( Comparison.Compare( Item, DestList[ DestList.Count - 1 ] ) >= 0 )
			return DestList.Count;

		int foundIndex = DestList.BinarySearch( Item, Comparison );
		if ( foundIndex < 0 )
			foundIndex = ~foundIndex; //this gives us a CORRECT result
									  //and it is only 2 cpu operations, so no problemo here

		return foundIndex;
	}

	/// <summary>
	/// Preservation wardens, roaming enclaves and ships in a coordinating group are left alone;
	/// only zombie and minor-faction statuses act below.
	/// </summary>
	private void UpdateZombieOrMinorFactionTargetList()
	{
		if ( UnitData.Immutable.IsPreservationWarden || UnitData.Immutable.IsRoamingEnclave || CoordinatingShip != null
			|| ( CoordinatedShips != null && CoordinatedShips.Count > 0 ) )
			return;

		switch ( this.ActionStatus )
		{
			case ActionStatus.Zombie:
			case ActionStatus.MinorFaction:
				if ( UnitData.Immutable.SkipsMinorFactionFRD )
					break;

				OffroadScenario offroadScenario = null;
				if ( CurrentPlanet != null && CurrentPlanet.IsOffroad )
				{
					offroadScenario = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet( CurrentPlanet );
					if ( offroadScenario != null )
					{
						if ( !offroadScenario.GetShouldThisUnitAskForSpecialTargetFilteringFromThisScenario( this ) )
							offroadScenario = null;
					}
				}

				// Stops at the first candidate passing the same visibility and priority filters
				// the main scan uses, since only a yes or no is needed.
				bool hasTargetAvailable = false;
				List<ForegroundObject> potentialTargets = CurrentRollup.GetEnemyAutoUnitsForObject( this, false );
				for ( int i = 0; i < potentialTargets.Count; i++ )
				{
					ForegroundObject target = potentialTargets[ i ];
					if ( target.CloakingLevel == CloakingLevel.Full )
						continue;
					if ( UnitData.Immutable.UnhittableTypes[ (int)target.UnitData.Immutable.Type ] )
						continue;
					if ( target.UnitData.Immutable.VeryLowPriorityTarget )
						continue;
					if ( target.UnitData.Immutable.VeryLowPriorityTargetToChivalricAI
						&& this.ActionStatus != ActionStatus.MinorFaction
						&& UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables )
						continue;
					if ( !target.UnitData.Immutable.GetIsAutoTargetable( this, UnitData.Player ) )
						continue;
					if ( offroadScenario != null && !offroadScenario.GetMayThisUnitTargetThisOtherUnit( this, target ) )
						continue;

					hasTargetAvailable = true;
					break;
				}

				if ( UnitData.Immutable.MinorFactionGetsDistractedInFRD || CurrentCommands == null || CurrentCommands.Count == 0 )
				{
					// The focal point is set to (1,1) unless targeting failed or the unit is
					// waiting there. A distractible unit with a target enables its buy queue,
					// drops its commands and stays.
					if ( !FailedToFindAttackTarget && !IsWaitingAtFocalPoint && ( FocalPoint.X != 1 || FocalPoint.Y != 1 ) )
						FocalPoint = ZenmevelPoint.Create( 1, 1 );

					SetIsFreeRoaming( true );
					if ( hasTargetAvailable && UnitData.Immutable.MinorFactionGetsDistractedInFRD )
					{
						IsBuyQueueEnabled = true;
						if ( CurrentCommands != null && CurrentCommands.Count > 0 )
							ClearCommands( true, false, false, true );
						break;
					}
				}

				IsBuyQueueEnabled = true;
				// The 600-second stay timer starts once, at the first check where wormhole travel
				// is allowed. Started at second 1000 and now 1450 gives 150 seconds left; a timer
				// never started gives 10000.
				if ( GetEffectiveCanGoThroughWormholes() && LastPerPlanetTimerStarted == 0 && UnitData.Immutable.MinorFactionCanGoThroughWormholes )
					LastPerPlanetTimerStarted = Game.Instance.GameSecond;

				int secondsUntilLeaving = LastPerPlanetTimerStarted + 600 - Game.Instance.GameSecond;
				if ( LastPerPlanetTimerStarted <= 0 )
					secondsUntilLeaving = 10000;

				// Out of time, or holding commands, ends roaming and attack-moving.
				if ( secondsUntilLeaving <= 0 || ( CurrentCommands != null && CurrentCommands.Count > 0 ) )
				{
					SetIsFreeRoaming( false );
					IsAttackMoving = false;
				}

				// The unit leaves only when time is up or no target is available, and it has no
				// commands.
				bool wantsToLeave = secondsUntilLeaving <= 0 || !hasTargetAvailable;
				if ( !wantsToLeave || ( CurrentCommands != null && CurrentCommands.Count > 0 ) )
					break;

				// A unit that cannot use wormholes stays put, except that a zombie dies instead.
				if ( !GetEffectiveCanGoThroughWormholes() || !UnitData.Immutable.MinorFactionCanGoThroughWormholes )
				{
					if ( this.ActionStatus == ActionStatus.Zombie )
						Die( DeathCause.MinorFactionShipAllDressedUpNowhereToGo, null );
					break;
				}

				Planet destination = null;
				// Devourer Golems start at a random planet and step forward, wrapping around, to
				// the first one that is not an obstacle, not offroad, controlled by someone and
				// not the current planet. After a full circle with no match the golem dies.
				if ( UnitData.Immutable.Type == ForegroundObjectType.DevourerGolem )
				{
					int index = Game.Instance.GameRandomSim.Next( 0, Game.Instance.planets.Count );
					int startIndex = index;
					destination = Game.Instance.planets[ index ];
					while ( destination.IsObstacle || destination.IsOffroad || destination.ControllingPlayer < 0 || destination == CurrentPlanet )
					{
						index++;
						if ( index >= Game.Instance.planets.Count )
							index = 0;
						if ( index == startIndex )
						{
							Die( DeathCause.MinorFactionShipAllDressedUpNowhereToGo, null );
							return;
						}
						destination = Game.Instance.planets[ index ];
					}
				}
				else if ( CurrentPlanet != null )
				{
					// Team-0 units avoid defended human planets; minor factions hostile to
					// everyone or allied with the AI do not.
					bool avoidsDefendedHumanPlanets = Player.PlayerToTeam( UnitData.PlayerNumber, true ) == 0;
					if ( avoidsDefendedHumanPlanets && this.ActionStatus == ActionStatus.MinorFaction )
					{
						switch ( UnitData.Immutable.MinorFactionStance )
						{
							case MinorFactionStance.EnemyToAll:
							case MinorFactionStance.AIAlly:
								avoidsDefendedHumanPlanets = false;
								break;
						}
					}

					bool isChasingHomeStation = false;
					// Units that hunt human home stations chase the station galaxy-wide and pick
					// no destination planet.
					if ( !avoidsDefendedHumanPlanets && UnitData.Immutable.AIHuntsHumanHomeCommandStations )
					{
						ForegroundObject homeStation = EventAttackLogic.Instance.GetHumanHomeCommandStation();
						if ( homeStation != null )
						{
							TargetOfGalaxyWideChase = homeStation;
							isChasingHomeStation = true;
						}
					}

					if ( !isChasingHomeStation )
					{
						// Starts at a random linked planet and steps forward with wraparound. It
						// skips the current and offroad planets and, when avoiding, human-held
						// planets with under 100 threat ships or over 10 enemy human military
						// units for team 1. A full circle leaves the last planet examined as the
						// destination.
						int index = Game.Instance.GameRandomSim.Next( 0, CurrentPlanet.LinkedPlanets.Count );
						int startIndex = index;
						destination = CurrentPlanet.LinkedPlanets[ index ];
						while ( destination == CurrentPlanet || destination.IsOffroad
							|| ( avoidsDefendedHumanPlanets
								&& destination.ControllingPlayer >= 0
								&& Player.PlayerToTeam( destination.ControllingPlayer, true ) != 0
								&& ( destination.ThreatShipsCountSim < 100 || destination.TeamUnits[ 1 ].EnemyHumanMilitaryUnits.Count > 10 ) ) )
						{
							index++;
							if ( index >= CurrentPlanet.LinkedPlanets.Count )
								index = 0;
							if ( index == startIndex )
								break;
							destination = CurrentPlanet.LinkedPlanets[ index ];
						}
					}
				}

				if ( destination != null )
				{
					// An empty path kills the unit; otherwise one Wormhole command per planet on
					// the path is appended in path order.
					List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( CurrentPlanet, destination, UnitData.PlayerNumber, false, true, false, false, false );
					if ( path.Count <= 0 )
					{
						Die( DeathCause.MinorFactionShipAllDressedUpNowhereToGo, null );
						break;
					}

					for ( int i = 0; i < path.Count; i++ )
					{
						UnitCommand command = UnitCommand.Create();
						command.Fill( UnitCommandType.Wormhole, new object[] { path[ i ].PlanetNumber, 2, 0, 0 } );
						AddCommand( command, false, false );
					}
				}
				break;
		}
	}

	#endregion

	#region Private Instance Functions
	
	/// <summary>
	/// Evaluates a caller-supplied list for one attacker with the same focus-fire setup and scratch
	/// values as UpdateTargetList, but without range, priority or offroad filters. Dead,
	/// unhittable, shielded, cloaked, invincible and temporarily invincible targets are removed in
	/// place. Targets with no hit chance or zero damage stay in the list without further values
	/// set. The list is always sorted with the Normal comparison.
	/// </summary>
	public static void SortPredeterminedTargetListForAttackingType( ForegroundObject Attacker, List<ForegroundObject> TargetList )
	{
		if ( Attacker.UnitData.Immutable.PrioritizesSpreadingAcrossTargets )
			Attacker.useAggressiveFocusFiringAlgorithm = false;
		else if ( Attacker.UnitData.Immutable.AlwaysUsesFocusFire )
			Attacker.useAggressiveFocusFiringAlgorithm = true;
		else
			//this one has the 0.5 asterisk that its value is not actually counted if the unit is currently using an abilitity
			Attacker.useAggressiveFocusFiringAlgorithm =
				Attacker.ActionStatus == ActionStatus.Normal
				&& (
					( Attacker.UnitData.Player.GalaxySettings.NonSniperFocusFire )
					|| (
						Attacker.UnitData.Immutable.ShotIsSniper
						&& Attacker.UnitData.Player.GalaxySettings.SniperFocusFire
					)
				);

		for ( int i = 0; i < TargetList.Count; i++ )
		{
			ForegroundObject iter = TargetList[ i ];

			if ( iter.Health <= 0 || iter.ToBeRemoved || iter.FadeInAmount < 255 ||
				Attacker.UnitData.Immutable.UnhittableTypes[ (int)iter.UnitData.Immutable.Type ] ||
				iter.UnitData.Immutable.ExoShieldShipType != ShipType.None ||
				( Attacker.UnitData.Immutable.ShotIsSniper && iter.ProtectingCounterSniper != null ) ||
				( Attacker.UnitData.Immutable.ShotIsMissile && iter.ProtectingCounterMissile != null ) ||
				( Attacker.UnitData.Immutable.ShotIsDarkMatter && iter.ProtectingCounterDarkMatter != null ) ||
				( iter.CloakingLevel == CloakingLevel.Full && ( !Attacker.UnitData.Immutable.InstaKillsCloakedShips || iter.UnitData.Immutable.ImmuneToBeingInstaKilled ) ) ||
				iter.UnitData.Immutable.IsInvincible
			)
			{
				// Stepping i back makes the next pass read the element that RemoveAt shifted into
				// this slot.
				TargetList.RemoveAt( i );
				i--;
				continue;
			}

			//It is a bad idea to make units just decide these things are invincible because
			//ship formations can then sit there and get micromanaged to death. So either they have to be ok being able to be
			//killed, or they have to be dropped as priority targets
			if ( iter.GetHasTemporaryInvincibility() )
			{
				TargetList.RemoveAt( i );
				i--;
				continue;
			}

			if ( Attacker.UnitData.Immutable.ShotIsSniper )
				iter.WorkingRange = 100;
			else
				iter.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( iter.LocationCenter, Attacker.LocationCenter, Attacker.UnitData.Immutable.AttackRangeOuterAndRadius5X );

			if ( Attacker.IsFreeRoaming )
			{
				iter.WorkingQuadRange = iter.WorkingRange + iter.WorkingRange;
				iter.WorkingQuadRange += iter.WorkingQuadRange;
			}
			

			if ( Attacker.UnitData.Immutable.AutoTargetsClosest )
			{
				iter.WorkingHitPercent = -iter.WorkingRange;
			}
			else
			{
				iter.WorkingHitPercent = iter.GetHitPercent( Attacker, iter.WorkingRange, false, false );
				if ( iter.WorkingHitPercent <= 0 )
					continue;
			}

			iter.WorkingDamage = iter.GetAttackPowerAgainstThis( Attacker );

			//should never equal zero here because of the say() test at the very start, but technically could all go wrong and then you hit that
			//zero that's not checked for
			if ( iter.WorkingDamage == 0 )
				continue;
			
			//this works because arrays start out with zero, and because we've passed the early
			//tests that would cause it to never target the given units (e.g. out of range, immune, hittable)
			if ( iter.WorkingDamage > MaximumWorkingDamageValueToMultiply )
				iter.WorkingDamage10X = iter.WorkingDamage;
			else
				iter.WorkingDamage10X = iter.WorkingDamage * 10;

			if ( Attacker.useAggressiveFocusFiringAlgorithm )
			{
				//could crash without this even in release mode because Damage is now 0 via unit commands
				if ( iter.WorkingDamage == 0 || iter.WorkingHitPercent == 0 )
					iter.WorkingShotsToKill = (FInt)iter.HealthAfterSniperShots;
				else
				{
					FInt workingEffectiveDamage = (FInt)iter.WorkingDamage * ( (FInt)iter.WorkingHitPercent / (FInt)100 );
					if ( workingEffectiveDamage < Mat.One )
						workingEffectiveDamage = Mat.One;

					iter.WorkingShotsToKill = (FInt)iter.HealthAfterSniperShots / workingEffectiveDamage;
				}
			}
			
		}

		// One-element and empty lists are left as they are.
		if ( TargetList.Count > 1 )
		{
			TargetList.Sort( Attacker.CompareTargetsForBestToKill_Normal );
		}
	}

	#endregion
}
