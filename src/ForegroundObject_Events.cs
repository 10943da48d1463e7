/*
 * Per-unit upkeep passes that each return an integer estimate of the work they did, starting at 1
 * and growing with every list they scan. TryTractorBeams releases tractored enemies that no longer
 * qualify, grabs new in-range enemy mobiles from the current rollup up to the unit's beam count,
 * and may run a rally check once every beam is in use. TryProtections drops the buffs this unit
 * hands out when it lacks a buy queue or supply, spreads a crowd that shares one exact destination
 * point into separate free spots, and picks which allied force field and counter or decoy units
 * cover this unit. CheckForTargetListUpdate decides when the target list is stale and, within
 * per-player performance throttles, reattaches aggregate targeting or rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class ForegroundObject
{
	//Functions
	public Int32 TryTractorBeams()
	{
		// The returned cost grows by one per held object, plus the index the target scan stopped
		// at. With 2 beams held and the scan breaking at target index 4, the result is 1 + 2 + 4 =
		// 7.
		Int32 actionCost = 1; //to avoid div by 0 errors

		#region Tractor beams
		// When beaming is blocked, every beam already held is released, not just new ones refused.
		if (this.PlayerHasNegativeEnergy //no tractor beaming if you have negative energy
			|| (this.CurrentPlanet != null
				  && this.CurrentPlanet.FgAITractorJammers.Count > 0
				  && !this.GetIsOnPlayersTeam(8))) //no tractor beaming if there is a jammer on the planet, unless on player 8's team
		{
			//force removal of any tractor beams being processed
			if (this.TractorBeamObjects != null
				 && this.TractorBeamObjects.Count > 0)
			{
				// Each pass steps i back to reread index 0, so the loop ends only once
				// TractorBeamObjects.Count reaches 0; it stops only if each removal shrinks the
				// list.
				for (int i = 0; i < this.TractorBeamObjects.Count; i++)
				{
					this.RemoveTractorBeamObject(this.TractorBeamObjects[i]);
					i--;
				}
			}
		}
		else if (this.CloakingLevel != CloakingLevel.Full) //no tractor beaming if this one is cloaked
		{
			// The list is created lazily here, so later code in this branch can read Count without
			// a null check.
			if (this.TractorBeamObjects == null)
				this.TractorBeamObjects = new List<ForegroundObject>();

			// Cost is counted before the check loop, so objects released below are still charged.
			actionCost += this.TractorBeamObjects.Count;
			//Verify existing tractor beams
			for (int i = 0; i < this.TractorBeamObjects.Count; i++)
			{
				// A held object is released when it is dead, fully cloaked, being removed, still
				// fading in, unable to move, or guarding a force field. A release also flags an AI
				// refresh, and i is stepped back because the list just shrank.
				ForegroundObject tractoredObject = this.TractorBeamObjects[i];
				//Untractor people who are attacked. Also, this automatically removes far-away stuff on the next NPC survey
				if (tractoredObject.Health <= 0
					|| tractoredObject.CloakingLevel == CloakingLevel.Full
					|| tractoredObject.ToBeRemoved
					|| tractoredObject.FadeInAmount < 255
					|| tractoredObject.EffectiveMoveSpeed <= 0
					|| tractoredObject.ProtectingForceField != null)
				{
					this.RemoveTractorBeamObject(tractoredObject);
					this.IsAIRefreshNeededNonSim = true;
					i--;
				}
				else if (tractoredObject.CurrentPlanet != this.CurrentPlanet)
					tractoredObject.SetCurrentPlanet(this.CurrentPlanet, true, true); //can tractor beaming between planets
			}


			// With no rollup there is no enemy list, so no new beams are attempted and cost is
			// only the base plus held count.
			List<ForegroundObject> targets = this.CurrentRollup != null ? this.CurrentRollup.EnemyMobile : null; //get the enemy mobile list

			// New targets are searched for only while fewer beams are held than the unit's
			// NumberTractorBeams allows.
			if (targets != null
				 && this.TractorBeamObjects.Count < this.UnitData.Immutable.NumberTractorBeams
				 && targets.Count > 0)
			{
				int range = this.UnitData.Immutable.TractorBeamRange;

				//try to find 1 tractor beam thing
				int i;
				// i is declared outside the loop so its final value survives: the break index when
				// capacity is reached, or targets.Count when the whole list was scanned.
				for (i = 0; i < targets.Count; i++)
				{
					// The planet is reread from this each pass so the planet test below compares
					// against this unit's current planet.
					Planet planet = this.CurrentPlanet;
					ForegroundObject proposedBeamTarget = targets[i];

					#region conditions for beaming
					// Targets failing any basic check (dead, removed, cloaked, immune, fading in,
					// guarding a field, pending regeneration elsewhere, or on another planet) are
					// skipped.
					if (proposedBeamTarget.Health <= 0 //no dead people
						|| proposedBeamTarget.ToBeRemoved
						|| proposedBeamTarget.CloakingLevel == CloakingLevel.Full //no cloaked people
						|| proposedBeamTarget.UnitData.Immutable.IsImmuneToTractorBeams //no gunships, ground units, etc.
						|| proposedBeamTarget.FadeInAmount < 255 //no spawners
						|| proposedBeamTarget.ProtectingForceField != null //no people protecting a forcefield, which you have to turn off separately when you target this user on the PDI
						|| proposedBeamTarget.ToBeRegeneratedOnAnotherPlanet //no people who will soon be destroyed by being on a wrong planet
						|| proposedBeamTarget.CurrentPlanet != planet) //no people on the wrong planet
					{
						continue;
					}
					else if (proposedBeamTarget.HeldByTractorBeam != null //no people already being held
						  || proposedBeamTarget.UnitData.MoveSpeed <= 0 //no people who don't move
						  || proposedBeamTarget.EffectiveMoveSpeed <= 0 //no people who are disabled
						  && (proposedBeamTarget.UnitData.MoveSpeed <= 0
								|| this.UnitData.MoveSpeed <= 0))
					{
						continue;
					}
					#endregion
					#region range
					//target range
					if (range < Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, proposedBeamTarget.LocationCenter, range))
						continue;
					#endregion
					#region actually beam
					// Each accepted target is added immediately; the capacity check after it stops
					// the scan as soon as the last free beam is used.
					this.AddTractorBeamObject(proposedBeamTarget);

					if (this.TractorBeamObjects.Count >= this.UnitData.Immutable.NumberTractorBeams)
						break;
					#endregion
				}
			
			

				// Only the scan length is charged here, not the number of beams actually added.
				actionCost += i; //the most work done is on the loop

				#region Mobile rally point thing
				// The rally check runs only when every beam is in use, including when capacity was
				// already full before this call's scan.
				if (this.TractorBeamObjects.Count >= this.UnitData.Immutable.NumberTractorBeams)
				{
					//do mobile ships thing
					if (this.UnitData.Player != null
						&& this.UnitData.Player.Type != PlayerType.AI
						&& this.CurrentPlanet != null
						&& this.CurrentRollup != null
						&& this.CurrentMyRollup != null		
						&& this.UnitData.Player.GalaxySettings != null
						&& this.UnitData.Player.GalaxySettings.MobileTractorsRally)						
					{
						// Per-planet settings are keyed by PlanetNumber and created on first use,
						// so the lookup on the next line cannot miss.
						if (!this.UnitData.Player.PerPlanetSettings.ContainsKey(this.CurrentPlanet.PlanetNumber))
							this.UnitData.Player.PerPlanetSettings.Add(this.CurrentPlanet.PlanetNumber, new PlayerPlanetSettings());

						PlayerPlanetSettings planetSetting = this.UnitData.Player.PerPlanetSettings[this.CurrentPlanet.PlanetNumber];

						// Only human players with the MobileTractorsRally galaxy setting reach
						// this call.
						this.CheckForRally(this.IsFreeRoaming, this.IsAttackMoving, planetSetting, true);
					}
				}
				#endregion
			}
		}
		#endregion

		return actionCost;
	}


	/// <summary>
	/// Returns the work estimate for this pass; passing true for IsInitialLoad skips both the buff
	/// removal and the destination spreading, while the protection lookups still run.
	/// </summary>
	public Int32 TryProtections( bool IsInitialLoad )
	{
		Int32 actionCost = 1; //to avoid div by 0 errors

		#region Things that should not run on initial load
		//When checking things based on their supply, we don't do that on initial load on purpose, as buy queues are not complete at that point
		if ((!this.IsBuyQueueEnabled || !this.HasSupply)
			&& !IsInitialLoad)
		{
			#region Remove buffs, and reset them
			// Runs when the buy queue is off or supply is missing. Every kind of buff this unit
			// gives out is withdrawn, and the affected targets are notified where needed.
			actionCost++;

			// Any escort or assist target is cleared as part of withdrawing this unit's buffs.
			if (this.ObjectToAssist != null)
				this.SetObjectToAssist(null, "ns", false); //escort

			//Remove multi-repair
			if (this.MultiRepairObjects != null
				 && this.MultiRepairObjects.Count > 0)
				this.MultiRepairObjects.Clear();

			//Remove tractor beam
			if (this.TractorBeamObjects != null)
			{
				// Same removal pattern as in TryTractorBeams: the index steps back each pass, so
				// it ends only when the list is empty.
				actionCost += this.TractorBeamObjects.Count;
				for (int i = 0; i < this.TractorBeamObjects.Count; i++)
				{
					this.RemoveTractorBeamObject(this.TractorBeamObjects[i]);
					i--;
				}
			}

			//Remove tachyon
			if (this.TachyonBeamObjects != null)
				this.TachyonBeamObjects.Clear();

			//Remove cloaking boost
			if (this.CloakingBoostObjects != null)
				this.CloakingBoostObjects.Clear();

			//Remove munitions boost
			if (this.MunitionsBoostObjects != null)
			{
				// Each boosted unit has its munitions boost set back to zero rather than reduced.
				actionCost += this.MunitionsBoostObjects.Count;
				for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
				{
					ForegroundObject other = this.MunitionsBoostObjects[i];
					// This zeroes the whole boost amount on the target, not just this unit's
					// share.
					other.InternalMunitionsBoostedAmount = Mat.Zero;
				}
				this.MunitionsBoostObjects.Clear();
			}

			//Remove armor boost
			if (this.ArmorBoostObjects != null)
			{
				// Armor boost is a count on the target, so each booster decrements it by one,
				// letting other boosters' contributions stand.
				actionCost += this.ArmorBoostObjects.Count;
				for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
				{
					ForegroundObject other = this.ArmorBoostObjects[i];
					// The count drops by exactly one per booster removed.
					other.InternalArmorBoostedCount--;
					// A refresh is flagged because the target's armor has changed.
					other.IsAIRefreshNeededNonSim = true;
				}
				this.ArmorBoostObjects.Clear();
			}
			#endregion
		}
		#endregion

		#region Find a new destination for any units that are newly created
		//careful -- !Mat.IsPointEmpty( this.DestinationPoint ) returns true if there IS A DESTINATION POINT SET
		if (!this.HasCheckedDestination
			 && !Mat.IsPointEmpty(this.DestinationPoint)
			 && this.CurrentRollup != null
			 && (!this.ShouldChaseObjectToKill || this.ObjectToKill == null)
			 && this.OtherObjectToMoveTowards == null
			 && !IsInitialLoad)
		{
			// Each unit runs this spreading pass at most once, since HasCheckedDestination is set
			// right away, before any early exit inside.
			actionCost++;
			this.HasCheckedDestination = true;

			bool handleRallyJostle;
			// Units following a coordinating ship never spread; their placement is left to that
			// ship.
			if (this.CoordinatingShip != null)
			{
				handleRallyJostle = false;
			}
			else
			{
				handleRallyJostle = true;
				if (this.CurrentCommands != null
					 && this.CurrentCommands.Count > 0)
				{
					// Only the first queued command matters. Assist, transport boarding and
					// wormhole orders head for a specific object, so they are not spread.
					switch (this.CurrentCommands[0].Type)
					{
						case UnitCommandType.Assist:
						case UnitCommandType.GetInTransport:
						case UnitCommandType.Wormhole:
							handleRallyJostle = false;
							break;
					}
				}
			}

			//If not specifically assisting or something else
			if (handleRallyJostle)
			{
				#region prepare data structures
				// These scratch collections live outside the method, so they are cleared before
				// use and cleared again at the end of the pass.
				sameDestinationObjects.Clear();
				sameDestinationSet.Clear();

				// Zero marks a direction with no cached free spot. The arrays are indexed by whole
				// degrees 0 to 359 below.
				for (int i = 0; i < sameDestinationLastX.Length; i++)
					sameDestinationLastX[i] = 0;
				for (int i = 0; i < sameDestinationLastY.Length; i++)
					sameDestinationLastY[i] = 0;
				#endregion
				#region collect destinations?
				//Collect any objects that are already set to this destination point...
				ZenmevelPoint destinationPoint = this.DestinationPoint;
				
				// Every mobile non-teleporting unit in the rollup is scanned once, so cost grows
				// with its count.
				actionCost += this.CurrentRollup.MobileNonTeleportingUnits.Count;
				// This collects other units aiming at exactly the same point, excluding ones
				// chasing a kill target, moving toward another object, or sharing this unit's
				// coordinating ship.
				for (int i = 0; i < this.CurrentRollup.MobileNonTeleportingUnits.Count; i++)
				{
					ForegroundObject otherObject = this.CurrentRollup.MobileNonTeleportingUnits[i];
					if (otherObject == this)
						continue;

					if (otherObject.DestinationPoint.X != destinationPoint.X
						 || otherObject.DestinationPoint.Y != destinationPoint.Y)
						continue;

					if (otherObject.ShouldChaseObjectToKill
						 && otherObject.ObjectToKill != null)
						continue;
					if (otherObject.OtherObjectToMoveTowards != null)
						continue;
					if (otherObject.CoordinatingShip != null
						 && otherObject.CoordinatingShip == this.CoordinatingShip)
						continue;

					// Marking the collected units as checked means they skip their own pass later;
					// this call places the whole group.
					otherObject.HasCheckedDestination = true;

					sameDestinationObjects.Add(otherObject);
					// The flag is reset here, but it is reset again per placement, so this only
					// prepares the collected units.
					otherObject.WorkingToBeSkipped = false;
				}
				#endregion
				#region relocate
				// Spreading only happens once the number of other units sharing this exact point
				// is larger than 10; smaller groups keep the plain destination.
				if (sameDestinationObjects.Count > 10)
				{
					// This unit is appended last, so it is placed after all the others in the
					// group.
					sameDestinationObjects.Add(this);

					int scanningDirection = 0;
					FInt workingScanningDirection = Mat.Zero;
					ForegroundObject blockingObject = null;
					// The estimate is computed as a long and capped at short.MaxValue (32767), so
					// a very large group cannot overflow the int cost.
					long actionCostPotential = sameDestinationObjects.Count + ((long)sameDestinationSet.Count * sameDestinationObjects.Count);
					if (actionCostPotential < short.MaxValue)
						actionCost += (int)actionCostPotential;
					else
						actionCost += short.MaxValue;
					// Units are placed one at a time. sameDestinationSet grows as each is placed,
					// so later units avoid every spot already taken.
					for (int i = 0; i < sameDestinationObjects.Count; i++)
					{
						ForegroundObject fgObject = sameDestinationObjects[i];

						//pick a new working direction...
						scanningDirection = Game.Instance.GameRandomSim.Next(0, 360);
						// When an earlier unit already found a free spot in this exact direction,
						// the search resumes from there instead of the center. Both coordinates
						// must be nonzero for the cache to count.
						if (sameDestinationLastX[scanningDirection] != 0
							 && sameDestinationLastY[scanningDirection] != 0)
						{
							fgObject.WorkingDestination.X = sameDestinationLastX[scanningDirection];
							fgObject.WorkingDestination.Y = sameDestinationLastY[scanningDirection];
						}
						else
							fgObject.WorkingDestination = destinationPoint;

						// The search step starts at twice the unit's radius. For LoneUnitRadius
						// 15, radius is 30.
						int radius = fgObject.UnitData.Immutable.LoneUnitRadius;
						radius += radius;
						int radiateCount = 0;

						// Per-placement scan state is reset: nothing is skipped yet, and a
						// WorkingDistance of -1 means not yet measured.
						for (int objectInSetCount = 0; objectInSetCount < sameDestinationSet.Count; objectInSetCount++)
						{
							ForegroundObject objectInSet = sameDestinationSet[objectInSetCount];
							objectInSet.WorkingToBeSkipped = false;
							objectInSet.WorkingDistance = -1;
						}

						// The loop repeats until a scan of all placed units finds none blocking
						// the current candidate spot.
						while (true)
						{
							blockingObject = null;
							
							actionCost += sameDestinationSet.Count;
							for (int objectInSetCount = 0; objectInSetCount < sameDestinationSet.Count; objectInSetCount++)
							{
								ForegroundObject objectInSet = sameDestinationSet[objectInSetCount];

								if (objectInSet == fgObject)
									continue;

								// A placed unit whose destination is exactly this spot always
								// blocks it, even if that unit was marked to be skipped.
								if (objectInSet.DestinationPoint == fgObject.WorkingDestination)
								{
									blockingObject = objectInSet;
									break;
								}

								if (objectInSet.WorkingToBeSkipped)
									continue;


								// The collision range adds the placed unit's radius to this unit's
								// radius, not to the radius of the unit being moved.
								int effectiveCollisionRange = objectInSet.UnitData.Immutable.LoneUnitRadius + this.UnitData.Immutable.LoneUnitRadius;
								int actualDistance = Mat.ApproxDistanceBetweenPointsFast(objectInSet.DestinationPoint, fgObject.WorkingDestination, effectiveCollisionRange); //rough estimation
								
								// When the candidate is closer than the collision range, it
								// overlaps, and the distance is recorded before breaking out.
								if (actualDistance < effectiveCollisionRange)
								{
									objectInSet.WorkingDistance = actualDistance;
									blockingObject = objectInSet;
									break;
								}

								// The direction is fixed for the whole walk, so once the distance
								// to a placed unit grows between two steps, it keeps growing. That
								// unit is then skipped for the rest of this placement.
								if (actualDistance > objectInSet.WorkingDistance
									 && objectInSet.WorkingDistance >= 0)
									objectInSet.WorkingToBeSkipped = true;

								objectInSet.WorkingDistance = actualDistance;
							}


							if (blockingObject != null)
							{
								// The unit steps along its direction by the blocker's
								// CollisionShiftBy + 20 + radius. With shift 30 and radius 30 at
								// 90 degrees, X moves 0 and Y moves 80.
								workingScanningDirection = Mat.DegreesToRadiansF((FInt)scanningDirection);
								Int32 shiftByX = ((blockingObject.UnitData.Immutable.CollisionShiftBy + 20 + radius) * Mat.Cos(workingScanningDirection)).IntValue;
								Int32 shiftByY = ((blockingObject.UnitData.Immutable.CollisionShiftBy + 20 + radius) * Mat.Sin(workingScanningDirection)).IntValue;
								
								fgObject.WorkingDestination.X += shiftByX;
								fgObject.WorkingDestination.Y += shiftByY;

								// After three blocked steps the step length grows by the unit's
								// CollisionShiftBy, so the walk speeds up in crowded areas. With
								// shift 30, the step becomes 110 after the third block.
								radiateCount++;
								if (radiateCount > 2)
								{
									radiateCount = 0;
									radius += fgObject.UnitData.Immutable.CollisionShiftBy;
								}
							}
							else
							{
								//we have a free area now
								sameDestinationLastX[scanningDirection] = fgObject.WorkingDestination.X;
								// The free spot is cached for this direction, so the next unit
								// that draws the same angle starts here.
								sameDestinationLastY[scanningDirection] = fgObject.WorkingDestination.Y;
								break;
							}
						}

						//actually order the move
						if ( fgObject.CurrentCommands != null &&
							 fgObject.CurrentCommands.Count > 0 )
						{
							// A first Move command still pointing at the old shared destination is
							// redirected, keeping the command and the new destination in
							// agreement.
							UnitCommand cmd = fgObject.CurrentCommands[ 0 ];
							if ( cmd.Type == UnitCommandType.Move &&
							   cmd.TargetPoint == fgObject.DestinationPoint )
								cmd.TargetPoint = fgObject.WorkingDestination;
						}
						// The spread point becomes the real destination, and the AI is flagged to
						// refresh.
						fgObject.SetDestinationInner( fgObject.WorkingDestination, false );
						fgObject.IsAIRefreshNeededNonSim = true;

						// Added only after placement, so later units treat this unit's final spot
						// as taken.
						sameDestinationSet.Add(fgObject);
					}
				}

				//And clear stuff
				sameDestinationObjects.Clear();
				sameDestinationSet.Clear();
				#endregion
			}
		}
		#endregion
	
		#region forcefield
		// Units with the EnemyToAll stance skip every protection lookup below, so their force
		// field and counter references are left exactly as they were.
		if (this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll)
		{
			//do nothing
		}
		else
		{
			//Is this object within range of any forcefields that only prevent human attacks?
			if (this.CurrentRollup != null
				 && this.UnitData.Player.Type != PlayerType.AI
				 && this.ActionStatus == ActionStatus.Normal)
			{
				// Cleared on every pass so a field that has switched off or gone out of range
				// stops applying.
				this.ProtectingHumanOnlyAttackReducingForceField = null;

				//check yourself first
				if (this.UnitData.Immutable.CreatesForceField
					 && this.IsForceFieldOn
					 && this.UnitData.Immutable.IsHumanOnlyAttackReducingForceField)
					this.ProtectingHumanOnlyAttackReducingForceField = this;

				//find the most central forcefield
				List<ForegroundObject> otherForceFields = this.CurrentRollup.AlliedForceFields;

				// Among enabled human-only fields whose radius covers this unit, the pick switches
				// to a new field only when the current pick's circle lies fully inside the new
				// one. For example, a pick of radius 100 whose center is 50 from a field of radius
				// 200 gives 150 < 200, so it switches.
				ForegroundObject centermostForceField = null;

				// Every allied force field is scanned once, so cost grows with the field count.
				actionCost += otherForceFields.Count;
				
				for (int i = 0; i < otherForceFields.Count; i++)
				{
					ForegroundObject otherForceField = otherForceFields[i];

					if (!otherForceField.UnitData.Immutable.IsHumanOnlyAttackReducingForceField
						 || !otherForceField.IsForceFieldOn)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherForceField.LocationCenter, this.LocationCenter, otherForceField.CurrentForceFieldRadius)
						> otherForceField.CurrentForceFieldRadius)
						continue;

					if (centermostForceField == null)
						centermostForceField = otherForceField;
					else
					{
						if (Mat.ApproxDistanceBetweenPointsFast(otherForceField.LocationCenter, centermostForceField.LocationCenter, -1)
							 + centermostForceField.CurrentForceFieldRadius
							< otherForceField.CurrentForceFieldRadius)
						{
							centermostForceField = otherForceField;
						}
					}
				}

				if (centermostForceField != null)
					this.ProtectingHumanOnlyAttackReducingForceField = centermostForceField;
			}


			//Is this object within range of any other forcefields?
			if (this.CurrentRollup != null)
			{
				// Starts from the human-only field if one was found, otherwise from this unit's
				// own field.
				this.ProtectingForceField = null;

				//check yourself first
				if (this.ProtectingHumanOnlyAttackReducingForceField != null)
					this.ProtectingForceField = this.ProtectingHumanOnlyAttackReducingForceField;
				else if (this.UnitData.Immutable.CreatesForceField
						 && this.IsForceFieldOn)
					this.ProtectingForceField = this;


				//if it's the human-only kind, just use that
				if (this.ProtectingForceField == null
					 || !this.ProtectingForceField.UnitData.Immutable.IsHumanOnlyAttackReducingForceField)
				{

					//find the most central forcefield
					List<ForegroundObject> otherForceFields = this.CurrentRollup.AlliedForceFields;


					ForegroundObject centermostForceField = null;

					actionCost += otherForceFields.Count;
					for (int i = 0; i < otherForceFields.Count; i++)
					{
						ForegroundObject otherForceField = otherForceFields[i];

						if (!otherForceField.IsForceFieldOn)
							continue;

						if (Mat.ApproxDistanceBetweenPointsFast(otherForceField.LocationCenter, this.LocationCenter, otherForceField.CurrentForceFieldRadius)
							> otherForceField.CurrentForceFieldRadius)
							continue;

						if (centermostForceField == null)
							centermostForceField = otherForceField;
						else
						{
							if (Mat.ApproxDistanceBetweenPointsFast(otherForceField.LocationCenter, centermostForceField.LocationCenter, -1)
								 + centermostForceField.CurrentForceFieldRadius
								< otherForceField.CurrentForceFieldRadius)
							{
								centermostForceField = otherForceField;
							}
						}
					}

					if (centermostForceField != null)
						this.ProtectingForceField = centermostForceField;
				}
			}
		#endregion
			#region counter missile
			if (this.UnitData.Immutable.FiresCounterMissiles
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply)
			{
				// A unit that fires counter missiles and is working (not self-building, buy queue
				// on, supplied) protects itself, and no search is made.
				this.ProtectingCounterMissile = this;
			}
			else if (this.CurrentRollup != null)
			{
				// Otherwise the first working allied shooter whose CounterShooterRadius reaches
				// this unit is chosen. With no rollup, the previous value is kept.
				this.ProtectingCounterMissile = null;
				List<ForegroundObject> otherCounterMissileShooters = this.CurrentRollup.AlliedCounterMissiles;

				actionCost += otherCounterMissileShooters.Count;
				for (int i = 0; i < otherCounterMissileShooters.Count; i++)
				{
					ForegroundObject otherCounterMissileShooter = otherCounterMissileShooters[i];

					if (otherCounterMissileShooter.IsSelfBuilding
						 || otherCounterMissileShooter.Health <= 0
						 || otherCounterMissileShooter.ToBeRemoved
						 || !otherCounterMissileShooter.IsBuyQueueEnabled
						 || !otherCounterMissileShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherCounterMissileShooter.LocationCenter, this.LocationCenter, otherCounterMissileShooter.UnitData.Immutable.CounterShooterRadius)
						> otherCounterMissileShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingCounterMissile = otherCounterMissileShooter;
					break;
				}
			}
			#endregion
			#region counters (aka finite counter of all kinds)
			if (this.CurrentRollup != null)
			{
				// Unlike the single-protector lookups, every working finite counter in range is
				// collected. The list is created only when the first one is found.
				if (this.ProtectingFiniteCounters != null)
					this.ProtectingFiniteCounters.Clear();

				List<ForegroundObject> otherFiniteCounters = this.CurrentRollup.AlliedFiniteCounters;

				actionCost += otherFiniteCounters.Count;
				for (int i = 0; i < otherFiniteCounters.Count; i++)
				{
					ForegroundObject otherFiniteCounter = otherFiniteCounters[i];

					if (otherFiniteCounter.IsSelfBuilding
						 || otherFiniteCounter.Health <= 0
						 || otherFiniteCounter.ToBeRemoved
						 || !otherFiniteCounter.IsBuyQueueEnabled
						 || !otherFiniteCounter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherFiniteCounter.LocationCenter, this.LocationCenter, otherFiniteCounter.UnitData.Immutable.CounterShooterRadius)
						> otherFiniteCounter.UnitData.Immutable.CounterShooterRadius)
						continue;

					if (this.ProtectingFiniteCounters == null)
						this.ProtectingFiniteCounters = new List<ForegroundObject>();
					this.ProtectingFiniteCounters.Add(otherFiniteCounter);
				}
			}
			#endregion
			#region counter dark matter
			if (this.UnitData.Immutable.FiresCounterDarkMatterFlares
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply
				 )
			{
				// Same rule as counter missiles: a working unit with the flare ability covers
				// itself.
				this.ProtectingCounterDarkMatter = this;
			}
			else if (this.CurrentRollup != null)
			{
				// The search takes the first qualifying shooter in list order, not the nearest.
				this.ProtectingCounterDarkMatter = null;
				List<ForegroundObject> otherCounterDarkMatterShooters = this.CurrentRollup.AlliedCounterNegativeEnergy;

				actionCost += otherCounterDarkMatterShooters.Count;
				for (int i = 0; i < otherCounterDarkMatterShooters.Count; i++)
				{
					ForegroundObject otherCounterDarkMatterShooter = otherCounterDarkMatterShooters[i];

					if (otherCounterDarkMatterShooter.IsSelfBuilding
						 || otherCounterDarkMatterShooter.Health <= 0
						 || otherCounterDarkMatterShooter.ToBeRemoved
						 || !otherCounterDarkMatterShooter.IsBuyQueueEnabled
						 || !otherCounterDarkMatterShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherCounterDarkMatterShooter.LocationCenter, this.LocationCenter, otherCounterDarkMatterShooter.UnitData.Immutable.CounterShooterRadius)
						> otherCounterDarkMatterShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingCounterDarkMatter = otherCounterDarkMatterShooter;
					break;
				}
			}
			#endregion
			#region counter sniper
			// Counter sniper has no self case and is reset even without a rollup, so it ends null
			// whenever no allied shooter qualifies.
			this.ProtectingCounterSniper = null;
			if (this.CurrentRollup != null)
			{
				List<ForegroundObject> otherCounterSniperShooters = this.CurrentRollup.AlliedCounterSniper;

				actionCost += otherCounterSniperShooters.Count;
				for (int i = 0; i < otherCounterSniperShooters.Count; i++)
				{
					ForegroundObject otherCounterSniperShooter = otherCounterSniperShooters[i];

					if (otherCounterSniperShooter.IsSelfBuilding
						 || otherCounterSniperShooter.Health <= 0
						 || otherCounterSniperShooter.ToBeRemoved
						 || !otherCounterSniperShooter.IsBuyQueueEnabled
						 || !otherCounterSniperShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherCounterSniperShooter.LocationCenter, this.LocationCenter, otherCounterSniperShooter.UnitData.Immutable.CounterShooterRadius)
						> otherCounterSniperShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingCounterSniper = otherCounterSniperShooter;
					break;
				}
			}
			#endregion
			#region laser reducers
			if (this.UnitData.Immutable.ReducesLazers
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply)
			{
				// A working laser reducer covers itself; otherwise the first allied reducer in
				// range is used.
				this.ProtectingLaserReducer = this;
			}
			else if (this.CurrentRollup != null)
			{
				this.ProtectingLaserReducer = null;
				List<ForegroundObject> otherLaserReducerShooters = this.CurrentRollup.AlliedLaserReducers;

				actionCost += otherLaserReducerShooters.Count;
				for (int i = 0; i < otherLaserReducerShooters.Count; i++)
				{
					ForegroundObject otherLaserReducerShooter = otherLaserReducerShooters[i];

					if (otherLaserReducerShooter.IsSelfBuilding
						 || otherLaserReducerShooter.Health <= 0
						 || otherLaserReducerShooter.ToBeRemoved
						 || !otherLaserReducerShooter.IsBuyQueueEnabled
						 || !otherLaserReducerShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherLaserReducerShooter.LocationCenter, this.LocationCenter, otherLaserReducerShooter.UnitData.Immutable.CounterShooterRadius)
						> otherLaserReducerShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingLaserReducer = otherLaserReducerShooter;
					break;
				}
			}
			#endregion
			#region counter all
			if (this.UnitData.Immutable.AttractsAllIncomingShots
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply)
			{
				// A working unit that attracts all shots covers itself; otherwise the first allied
				// one in range is used.
				this.ProtectingCounterAll = this;
			}
			else if (this.CurrentRollup != null)
			{
				this.ProtectingCounterAll = null;
				List<ForegroundObject> otherCounterAllShooters = this.CurrentRollup.AlliedCounterAll;

				actionCost += otherCounterAllShooters.Count;
				for (int i = 0; i < otherCounterAllShooters.Count; i++)
				{
					ForegroundObject otherCounterAllShooter = otherCounterAllShooters[i];

					if (otherCounterAllShooter.IsSelfBuilding
						 || otherCounterAllShooter.Health <= 0
						 || otherCounterAllShooter.ToBeRemoved
						 || !otherCounterAllShooter.IsBuyQueueEnabled
						 || !otherCounterAllShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherCounterAllShooter.LocationCenter, this.LocationCenter, otherCounterAllShooter.UnitData.Immutable.CounterShooterRadius)
						> otherCounterAllShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingCounterAll = otherCounterAllShooter;
					break;
				}
			}
			#endregion
			#region decoy missile
			if ((this.UnitData.Immutable.AttractsAllIncomingShots
				 || this.UnitData.Immutable.AttractsAllIncomingMissiles)
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply)
			{
				// Attracting all shots also counts as a missile decoy, so such a unit covers
				// itself here too.
				this.ProtectingDecoyMissile = this;
			}
			else if (this.CurrentRollup != null)
			{
				this.ProtectingDecoyMissile = null;
				List<ForegroundObject> otherDecoyMissileShooters = this.CurrentRollup.AlliedDecoyMissiles;

				actionCost += otherDecoyMissileShooters.Count;
				for (int i = 0; i < otherDecoyMissileShooters.Count; i++)
				{
					ForegroundObject otherDecoyMissileShooter = otherDecoyMissileShooters[i];

					if (otherDecoyMissileShooter.IsSelfBuilding
						 || otherDecoyMissileShooter.Health <= 0
						 || otherDecoyMissileShooter.ToBeRemoved
						 || !otherDecoyMissileShooter.IsBuyQueueEnabled
						 || !otherDecoyMissileShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherDecoyMissileShooter.LocationCenter, this.LocationCenter, otherDecoyMissileShooter.UnitData.Immutable.CounterShooterRadius)
						> otherDecoyMissileShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingDecoyMissile = otherDecoyMissileShooter;
					break;
				}
			}
			#endregion
			#region decoy lazer
			if ((this.UnitData.Immutable.AttractsAllIncomingShots
				 || this.UnitData.Immutable.AttractsAllIncomingLasers)
				 && !this.IsSelfBuilding //self builders can't heal!  Or do any of the various other things that self builders don't do.
				 && this.IsBuyQueueEnabled
				 && this.HasSupply)
			{
				// Likewise, attracting all shots or lasers makes a working unit its own laser
				// decoy.
				this.ProtectingDecoyLaser = this;
			}
			else if (this.CurrentRollup != null)
			{
				this.ProtectingDecoyLaser = null;
				List<ForegroundObject> otherDecoyLazerShooters = this.CurrentRollup.AlliedDecoyLasers;

				actionCost += otherDecoyLazerShooters.Count;
				for (int i = 0; i < otherDecoyLazerShooters.Count; i++)
				{
					ForegroundObject otherDecoyLazerShooter = otherDecoyLazerShooters[i];

					if (otherDecoyLazerShooter.IsSelfBuilding
						 || otherDecoyLazerShooter.Health <= 0
						 || otherDecoyLazerShooter.ToBeRemoved
						 || !otherDecoyLazerShooter.IsBuyQueueEnabled
						 || !otherDecoyLazerShooter.HasSupply)
						continue;

					if (Mat.ApproxDistanceBetweenPointsFast(otherDecoyLazerShooter.LocationCenter, this.LocationCenter, otherDecoyLazerShooter.UnitData.Immutable.CounterShooterRadius)
						> otherDecoyLazerShooter.UnitData.Immutable.CounterShooterRadius)
						continue;

					this.ProtectingDecoyLaser = otherDecoyLazerShooter;
					break;
				}
			}
			#endregion
		}
	
		// Cost covers every list scanned across the buff, spreading and protection sections.
		return actionCost;
	}

	/// <summary>
	/// Decides whether to refresh targeting, then spends per-player throttle permits on aggregate
	/// hookup and list rebuilds. Most calls return early with nothing spent.
	/// </summary>
	public void CheckForTargetListUpdate()
	{
		// With the list received at second 10, second 11 gives 1 (still fresh) and second 12 gives
		// 2 (stale), because the test is strictly greater than 1.
		int timeSinceTargetReceived = Game.Instance.GameSecond - this.GameSecondWhenTargetListWasReceived;

		bool needToFindATargetListFully = timeSinceTargetReceived > 1; //expire after 1 second

		#region aggregate and update things
		if (!needToFindATargetListFully)
		{
			// A fresh list still needs a refresh if this unit leads subscribers but holds no
			// targets, or subscribes to a source that has targets while it has none.
			if (this.AggregateTargettingDataSubscriberCount > 0)
			{
				//if don't have target lists, find them
				bool haveTargetListSomeWhere = ( this.BestObjectsToKillAll != null &&
												 this.BestObjectsToKillAll.Count > 0 )
												 || ( this.BestObjectsToKillInRange != null &&
												 this.BestObjectsToKillInRange.Count > 0 );
				if ( !haveTargetListSomeWhere )
					needToFindATargetListFully = true;
			}
			else if (this.AggregateTargettingDataSource != null)
			{
				//if don't have target lists, link to someone that does
				bool haveTargetListSomeWhere = ( this.BestObjectsToKillAll != null &&
												 this.BestObjectsToKillAll.Count > 0 )
												 || ( this.BestObjectsToKillInRange != null &&
												 this.BestObjectsToKillInRange.Count > 0 );
				if ( !haveTargetListSomeWhere )
				{
					bool sourceHasTargetList = ( this.AggregateTargettingDataSource.BestObjectsToKillAll != null &&
												 this.AggregateTargettingDataSource.BestObjectsToKillAll.Count > 0 )
												 || ( this.AggregateTargettingDataSource.BestObjectsToKillInRange != null &&
												 this.AggregateTargettingDataSource.BestObjectsToKillInRange.Count > 0 );
					if ( sourceHasTargetList )
						needToFindATargetListFully = true;
				}
			}
		}
		#endregion

		// Even a stale list is left alone in exotic cases: some units that explode or die by
		// exploding, cloaked AI units, melee units charging to a player-set point or heading
		// through a wormhole, and units that must be targeted manually.
		if (needToFindATargetListFully)
		{
			//exotic cases skip the update
			if (this.UnitData.Immutable.HasExoticCheckForTargetListUpdateCase)
			{
				//explosions
				if ( this.UnitData.Immutable.ExplosionRange > 0
					 && !this.IsAttackMoving
					 && !this.IsFreeRoaming
					 && !this.UnitData.Immutable.AutoTargetsClosest
					 && this.ActionStatus == ActionStatus.Normal
					 && this.UnitData.Player.Type != PlayerType.AI )
				{
					return;
				}
				else if (this.UnitData.Immutable.ExplosionsEqualsDeath
					 && !this.UnitData.Immutable.AutoTargetsClosest
					 && !this.IsFreeRoaming
					 && !this.IsAttackMoving
					 && this.ActionStatus == ActionStatus.Normal
					 && this.UnitData.Player.Type != PlayerType.AI)
				{
					return;
				}
				else if ( this.UnitData.Immutable.HasCloaking
					 && this.CloakingLevel == CloakingLevel.Full
					 && this.UnitData.Player.Type == PlayerType.AI
					 && this.ActionStatus == ActionStatus.Normal )
				{
					return;
				}
				//charge, when going to a destination set by the player
				else if (this.UnitData.Immutable.ShotIsMelee
					 && !this.IsAttackMoving
					 && !this.IsFreeRoaming				 
					 && this.IsDestinationSetByPlayer
					 && !Mat.IsPointEmpty( this.DestinationPoint ) )
				{
					return;
				}
				//wormhole
				else if (this.UnitData.Immutable.ShotIsMelee
					 && this.CurrentCommands != null
					 && this.CurrentCommands.Count > 0
					 && this.CurrentCommands[0].Type == UnitCommandType.Wormhole )
				{
					return;
				}
				else if ( this.UnitData.Immutable.MustBeManuallyTargeted )
				{
					return;
				}
			}
		}
		else
		{
			//protect against a target list time that lies in the future
			if (this.GameSecondWhenTargetListWasReceived > Game.Instance.GameSecond)
				this.GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
			// No refresh is needed. A receive time in the future is pulled back to now first, so
			// the age check cannot stay negative.
			return;
		}


		#region Time to actually set the target, as detected above
		// A unit that both leads subscribers and follows a source drops its source, lowering that
		// source's subscriber count to keep the tally consistent.
		if (this.AggregateTargettingDataSubscriberCount > 0 
			&& this.AggregateTargettingDataSource != null)
		{
			this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
			this.AggregateTargettingDataSource = null;
		}

		bool haveTargetList = ( ( this.BestObjectsToKillAll != null && this.BestObjectsToKillAll.Count != 0 )
				  || ( this.BestObjectsToKillInRange != null && this.BestObjectsToKillInRange.Count != 0 ) );
		bool haveTargetListInRange = ( this.BestObjectsToKillInRange != null )
				  && this.BestObjectsToKillInRange.Count != 0 ;

		bool nonOverkillers = ( !this.IntentionallyOverkilling
						&& !this.IntentionallyOverkillingEngines );

		// OLD_TARGET_LIST_THRESHOLD_IN_SECONDS splits a usable list from an old one when choosing
		// the throttle category.
		bool targetListIsValidInTime = timeSinceTargetReceived < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS;

		ActionThrottlingCategory ATC;
		ActionThrottlingCategory pcdATC;

		// The category names which throttle budget pays for the update. It depends on role
		// (leader, subscriber or neither) and how complete, overkill-free and recent the list is.
		if (this.ActionStatus == ActionStatus.Normal)
		{
			pcdATC = ActionThrottlingCategory.FindAggregateDataSource;
			if (this.AggregateTargettingDataSubscriberCount > 0)
			{
				if (!haveTargetList)
					ATC = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
				else if ( !haveTargetListInRange )
					ATC = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST;
				else if (!nonOverkillers)
					ATC = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_ONLY_OVERKILL_TARGETS;
				else if (!targetListIsValidInTime)
					ATC = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST;
				else
					ATC = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
			}
			else if (this.AggregateTargettingDataSource != null)
			{
				if (!haveTargetList)
					ATC = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST;
				else if (!haveTargetListInRange)
					ATC = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST;
				else if (!targetListIsValidInTime)
					ATC = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST;
				else
					ATC = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST;
			}
			else 
			{
				if (!haveTargetList)
					ATC = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST;
				else if (!targetListIsValidInTime)
					ATC = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST;
				else
					ATC = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
			}
		}
		else
		{
			// Units not in Normal status use the minor-faction budgets. Zombies always take the
			// get-targets category, and only subscribers take the update-from-aggregate one.
			pcdATC = ActionThrottlingCategory.FindAggregateDataSource_MINOR_FACTION;

			if (this.ActionStatus == ActionStatus.Zombie)
			{
				ATC = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
			}
			else
			{
				if (this.AggregateTargettingDataSubscriberCount > 0)
				{
					ATC = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
				}
				else if (this.AggregateTargettingDataSource != null)
				{
					ATC = ActionThrottlingCategory.UpdateFromAggregate_MINOR_FACTION;
				}
				else
				{
					ATC = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
				}
				
			}
		}

		bool findingAggregateDataSource;
		// Only units with no subscribers look for an aggregate source; leaders keep their role.
		if ( this.AggregateTargettingDataSubscriberCount <= 0 )
			findingAggregateDataSource = true;
		else
			findingAggregateDataSource = false;

		// Whether to rebuild is decided here, before any permit is spent below, and only for units
		// with no aggregate source.
		bool findingUpdatesInsteadOfFillingInFromNoThrottle = ( this.AggregateTargettingDataSource == null 
			&& PerformanceThrottling.GetThrottlePermits( this.UnitData.PlayerNumber,
			ATC ) );

		// Units not in Normal status also run their own list update when the ATC budget permits.
		bool usingPCDUpdater = ( this.ActionStatus != ActionStatus.Normal &&
							   PerformanceThrottling.GetThrottlePermits( this.UnitData.PlayerNumber, ATC ) );
		#endregion

		#region Try doing all the processing under the appropriate performance throttling
		if ( usingPCDUpdater )
			this.UpdateZombieOrMinorFactionTargetList();

		// The ATC budget is tried first, then the fallback pcdATC budget; each attempt costs one
		// permit. The receive time is reset only if SetAggregateTargeting returns true.
		if ( findingAggregateDataSource &&
			 PerformanceThrottling.GetThrottlePermits( this.UnitData.PlayerNumber,
			 ATC ) )
		{
			PerformanceThrottling.DeductFromThrottle( this.UnitData.PlayerNumber,
			ATC, 1 );
			if (AggregateTargetting.SetAggregateTargeting(this, true))
			{
				this.GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
			}
		}
		else if ( findingAggregateDataSource &&
				  PerformanceThrottling.GetThrottlePermits( this.UnitData.PlayerNumber,
				  pcdATC ) )
		{
			PerformanceThrottling.DeductFromThrottle( this.UnitData.PlayerNumber,
			pcdATC, 1 );
			if ( AggregateTargetting.SetAggregateTargeting( this, true ) )
			{
				this.GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
			}
		}

		// A full rebuild also resets the receive time, and the throttle is charged with whatever
		// UpdateTargetList returns as its cost.
		if (findingUpdatesInsteadOfFillingInFromNoThrottle)
		{
			this.GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
			PerformanceThrottling.DeductFromThrottle( this.UnitData.PlayerNumber,
			ATC, this.UpdateTargetList() );
		}
		#endregion
	}
}
