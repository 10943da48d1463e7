/*
 * Runs one attack cycle for a unit and supports two movement checks tied to targeting. TryAttack
 * first checks or replaces the current target (ObjectToKill), taking it from the front attack
 * commands or from the ranked target lists. It then fires the primary shot, spends secondary shots
 * first on the current target, then across the in-range list, then again on objects already hit,
 * and finally may set off an area explosion through TryHitTargetWithAreaDamage. The static
 * ObjectsShotSoFarInCycle list is shared by every ForegroundObject, so it is cleared at the start
 * of the cycle and again before the cycle ends. DoPerFrameBeamWeaponLogicForPoint moves a
 * continuous beam's aim point and may choose the target it sweeps across.
 */
using System;
using System.Collections.Generic;
using ZenmevelMoveCollision;

public partial class ForegroundObject
{
    public void TryAttack()
    {
        // The shared static list may still hold entries from another unit's cycle, so it must be
        // emptied before this unit records its hits.
        ObjectsShotSoFarInCycle.Clear();
        // Kept so that a change of target during this cycle can raise IsAIRefreshNeededNonSim
        // further down.
        ForegroundObject previousObjectToKill = this.ObjectToKill;
        // Drops the current target if it is dead, removed, or on another planet. It is also
        // dropped if it is fully cloaked, unless this unit insta-kills cloaked ships and the
        // target is not immune. It is also dropped if shots already on the way push its projected
        // health below -AttackPower2x, or if engine-priority fire has already brought its
        // projected engine health down to the floor. Snipers check the sniper projection and all
        // other units check the non-sniper projection.
        if (this.ObjectToKill != null && (this.ObjectToKill.Health <= 0 || this.ObjectToKill.ToBeRemoved || this.ObjectToKill.CurrentPlanet != this.CurrentPlanet || (this.ObjectToKill.CloakingLevel == CloakingLevel.Full && !(this.UnitData.Immutable.InstaKillsCloakedShips && !this.ObjectToKill.UnitData.Immutable.ImmuneToBeingInstaKilled)) || (this.UnitData.Immutable.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) < -this.UnitData.AttackPower2x || (this.UnitData.Immutable.PrioritizesEngineDamage && !this.IntentionallyOverkillingEngines && this.ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= this.UnitData.Immutable.EngineDamagePercentFloor.RawValue)))
        {
            this.SetObjectToKill(null, false, "cinv", true);
        }
        if (this.ObjectToKill == null && this.CurrentCommands != null && this.CurrentCommands.Count > 0)
        {
            UnitCommand firstCommand = null;
            // Goes through the command queue from the front, removing attack commands whose target
            // is gone, dead, on another planet or already overkilled. The loop ends at the first
            // non-attack command or at the first valid attack target, which becomes the player-set
            // target.
            while (this.CurrentCommands.Count > 0)
            {
                firstCommand = this.CurrentCommands[0];
                if (firstCommand.Type != UnitCommandType.Attack)
                {
                    break;
                }
                if (firstCommand.TargetObject == null || firstCommand.TargetObject.ToBeRemoved || firstCommand.TargetObject.Health <= 0 || firstCommand.TargetObject.CurrentPlanet != this.CurrentPlanet || (this.UnitData.Immutable.ShotIsSniper ? firstCommand.TargetObject.HealthAfterSniperShots : firstCommand.TargetObject.HealthAfterNonSniperShots) < -this.UnitData.AttackPower2x)
                {
                    this.RemoveCommand(firstCommand);
                }
                else
                {
                    this.SetObjectToKill(firstCommand.TargetObject, true, "gtn", true);
                    break;
                }
            }
        }
        // A melee unit whose next command is a wormhole drops its target, so it does not stay
        // locked in combat.
        if (this.ObjectToKill != null && this.UnitData.Immutable.ShotIsMelee && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[0].Type == UnitCommandType.Wormhole)
        {
            this.SetObjectToKill(null, false, "bldw", true);
        }
        // The lists are created lazily here because the secondary-shot code below reads
        // BestObjectsToKillInRange without checking for null.
        if (this.BestObjectsToKillAll == null)
        {
            this.BestObjectsToKillAll = new List<ForegroundObject>();
        }
        if (this.BestObjectsToKillInRange == null)
        {
            this.BestObjectsToKillInRange = new List<ForegroundObject>();
        }
        // Random patrol runs only after the last cycle found no target, for units flagged to
        // patrol, when controlled by the AI or in a non-default action status, and only while the
        // unit has no destination.
        if (this.FailedToFindAttackTarget && this.UnitData.Immutable.PatrolsAtRandomWhenNoTargets && (this.UnitData.Player.Type == PlayerType.AI || this.ActionStatus != default(ActionStatus)) && Mat.IsPointEmpty(this.DestinationPoint))
        {
            // With two or more command posts, one is picked at random as the destination. With
            // zero or one, a random point is used, with each coordinate taken from
            // GameRandomSim.Next(-60000, 60000).
            if (this.CurrentPlanet.CommandPosts.Count > 1)
            {
                ForegroundObject randomCPToGoTo = this.CurrentPlanet.CommandPosts[Game.Instance.GameRandomSim.Next(0, this.CurrentPlanet.CommandPosts.Count)];
                this.SetDestination(randomCPToGoTo.LocationCenter, false, false);
            }
            else
            {
                this.SetDestination(ZenmevelPoint.Create(Game.Instance.GameRandomSim.Next(-60000, 60000), Game.Instance.GameRandomSim.Next(-60000, 60000)), false, false);
            }
            // The focal point follows the new patrol destination unless the unit is holding at its
            // focal point.
            if (!this.IsWaitingAtFocalPoint)
            {
                this.FocalPoint = this.DestinationPoint;
            }
        }
        // With no enemy units in the planet rollup there is nothing to shoot, so the failure flag
        // is set and the targeting data is released. This flag drives the random-patrol check on
        // the next call.
        if (this.CurrentRollup.EnemyUnits.Count == 0)
        {
            this.FailedToFindAttackTarget = true;
            this.ClearTargetingDataAndReleaseHeapSpace();
        }
        else
        {
            // The target is remembered because it may be dropped for paralysis below and then
            // restored if nothing better turns up.
            ForegroundObject preferredKillTarget = this.ObjectToKill;
            bool lostPreferredTargetDueToParalysis = false;
            // If the target is already paralyzed for longer than one paralysis hit from this unit
            // would give, the unit tries to find another target. For example, with
            // AttackParalysisSeconds 10 and a target at 25, the target is released.
            if (this.ObjectToKill != null && (this.UnitData.Immutable.AttackParalysisSeconds > 0 && this.ObjectToKill.ParalysisSeconds > this.UnitData.Immutable.AttackParalysisSeconds))
            {
                lostPreferredTargetDueToParalysis = true;
                this.SetObjectToKill(null, false, "popt", true);
            }
            // A new target is searched for when none is set. Units using the reaimable photon
            // lance logic search every cycle, even while they have a target.
            if (this.ObjectToKill == null || this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic)
            {
                bool hitAnything;
                // A continuous beam that is still firing moves its main aim point. A hit on an
                // enemy along the beam's line may set that enemy as ObjectToKill.
                if (this.UnitData.Immutable.BeamWeaponUsesPerFrameLogic && this.BeamWeaponSecondsRemaining > Mat.Zero)
                {
                    this.BeamWeaponPoint = this.DoPerFrameBeamWeaponLogicForPoint(this.BeamWeaponPoint, true, out hitAnything);
                    // If the reaimable beam crosses nothing, it picks the best ranked target and
                    // jumps its aim point to that target's center, then runs the beam logic again
                    // from there. When no target can be picked, the beam time is zeroed and the
                    // beam stops.
                    if (!hitAnything && this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic)
                    {
                        if (!this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic)
                        {
                            this.BeamWeaponSecondsRemaining = Mat.Zero;
                        }
                        if (this.BestObjectsToKillWorking != null && this.BestObjectsToKillWorking.Count != 0)
                        {
                            this.SetBestObjectToKill();
                            if (this.ObjectToKill != null)
                            {
                                this.BeamWeaponPoint = this.ObjectToKill.LocationCenter;
                                this.BeamWeaponPoint = this.DoPerFrameBeamWeaponLogicForPoint(this.BeamWeaponPoint, true, out hitAnything);
                            }
                            else if (this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic)
                            {
                                this.BeamWeaponSecondsRemaining = Mat.Zero;
                            }
                        }
                    }
                    else if (this.ExtraBeamWeaponPoints != null)
                    {
                        for (int i = 0; i < this.ExtraBeamWeaponPoints.Count; i++)
                        {
                            this.ExtraBeamWeaponPoints[i] = this.DoPerFrameBeamWeaponLogicForPoint(this.ExtraBeamWeaponPoints[i], false, out hitAnything);
                        }
                    }
                }
                else if (this.BestObjectsToKillWorking != null && this.BestObjectsToKillWorking.Count != 0)
                {
                    this.SetBestObjectToKill();
                    // While exporting the unit relative chart, the chosen target is treated as
                    // player-set, which changes how FireAtObject and the focus-fire check below
                    // treat it.
                    if (Game.Instance.IsExportingUnitRelativeChart)
                    {
                        this.ObjectToKillSetByPlayer = true;
                    }
                }
            }
            // The paralysis-skipped target is restored if the search found nothing else, so the
            // unit keeps firing rather than idling.
            if (this.ObjectToKill == null && lostPreferredTargetDueToParalysis)
            {
                this.SetObjectToKill(preferredKillTarget, false, "popt", true);
            }
            if (this.ObjectToKill == null)
            {
                this.FailedToFindAttackTarget = true;
                this.ClearTargetingDataAndReleaseHeapSpace();
            }
            else
            {
                this.FailedToFindAttackTarget = false;
            }
            if (this.ObjectToKill != previousObjectToKill)
            {
                this.IsAIRefreshNeededNonSim = true;
            }
            // The planet is checked again because the beam logic or SetBestObjectToKill may have
            // picked an object off this planet.
            if (this.ObjectToKill != null && this.ObjectToKill.CurrentPlanet != this.CurrentPlanet)
            {
                this.SetObjectToKill(null, false, "np", true);
            }
            // reemissionDelay staggers the timing of shots in this cycle. Each shot already fired
            // moves later shots back by steps of 30.
            int reemissionDelay = 0;
            // A recharge of zero or less means the primary weapon can fire this cycle. The
            // secondary-shot block further down also depends on this value.
            bool primaryWasReady = this.AttackRechargeSeconds <= 0;
            bool primaryStillReadyForSecondaryUse = primaryWasReady;
            if (this.ObjectToKill != null && primaryWasReady)
            {
                // The unit turns to face the target only when it is more than 100 units away by
                // the approximate distance. The angle between the points has 90 degrees added
                // before it is stored.
                if (this.UnitData.Immutable.RotatesToTarget && Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.ObjectToKill.LocationCenter, 100) > 100)
                {
                    FInt rotationRadians = Mat.AngleBetweenPointsRadians(this.LocationCenter, this.ObjectToKill.LocationCenter);
                    rotationRadians += Mat.DegreesToRadiansF((FInt)((long)90));
                    this.RotationRadiansSim = rotationRadians;
                }
                bool killedByPlayerDirectlyOrIndirectly = false;
                int hitStrength;
                // Units without an explosion range that do not die when they explode fire a direct
                // shot here. Explosive units only ask for the hit percent, and their damage is
                // applied by the area-effect block near the end.
                if (this.UnitData.Immutable.ExplosionRange == 0 && !this.UnitData.Immutable.ExplosionsEqualsDeath)
                {
                    hitStrength = this.FireAtObject(this.ObjectToKill, 0, Mat.Zero, Mat.Zero, this.ObjectToKillSetByPlayer, out killedByPlayerDirectlyOrIndirectly);
                    reemissionDelay += 30;
                }
                else
                {
                    hitStrength = this.ObjectToKill.GetHitPercent(this, -1, true, false);
                }
                // After the shot, the target is released if the shot returned a negative strength.
                // It is also released for every unit with cloaked-ship or warhead insta-kills, and
                // for lower-ship insta-killers that scored a hit. A new target is then chosen on
                // the next cycle.
                if (this.ObjectToKill != null && ((hitStrength >= 1 && this.UnitData.Immutable.InstaKillsLowerShips) || (this.UnitData.Immutable.InstaKillsCloakedShips || this.UnitData.Immutable.InstaKillsWarheads) || hitStrength < 0))
                {
                    this.SetObjectToKill(null, false, "ic", true);
                }
                // A hit that started the recharge uses up the primary. If nothing was hit, the
                // primary stays available and adds one extra secondary shot below.
                if (hitStrength >= 1 && this.AttackRechargeSeconds > 0)
                {
                    primaryStillReadyForSecondaryUse = false;
                }
                if (this.ObjectToKill != null)
                {
                    // The overkill threshold is the larger of -AttackPower2x and -MaxHealth. For
                    // example, with AttackPower2x 500 and a target MaxHealth of 300, the threshold
                    // is -300, so a small target is released as soon as its projected health is
                    // 300 below zero.
                    int minimumHealthThreshold = -this.UnitData.AttackPower2x;
                    if (-this.ObjectToKill.UnitData.MaxHealth > minimumHealthThreshold)
                    {
                        minimumHealthThreshold = -this.ObjectToKill.UnitData.MaxHealth;
                    }
                    // A unit that missed or could not hit keeps the target only if it can chase
                    // it. The target is released if the unit cannot move, or if it is a non-AI
                    // unit that is not attack-moving, free roaming or set to chase. Units flagged
                    // DoesNotAutotargetUnlessHasNoTarget are exempt from this check.
                    if (hitStrength <= 0 && (this.EffectiveMoveSpeed == 0 || (!this.IsAttackMoving && !this.IsFreeRoaming && !this.ShouldChaseObjectToKill && this.UnitData.Player.Type != PlayerType.AI)) && !this.UnitData.Immutable.DoesNotAutotargetUnlessHasNoTarget)
                    {
                        this.SetObjectToKill(null, false, "as", true);
                    }
                    else if ((hitStrength == 0 && !this.ShouldChaseObjectToKill && !this.UnitData.Immutable.AutoTargetsClosest) || hitStrength < 0 || this.ObjectToKill.Health <= 0)
                    {
                        this.SetObjectToKill(null, false, "as2", true);
                    }
                    else if ((this.UnitData.Immutable.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) < minimumHealthThreshold || (this.UnitData.Immutable.PrioritizesEngineDamage && !this.IntentionallyOverkillingEngines && this.ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= this.UnitData.Immutable.EngineDamagePercentFloor.RawValue))
                    {
                        this.SetObjectToKill(null, false, "as2", true);
                    }
                    else if (hitStrength > 0)
                    {
                        // Targets that took a hit are recorded so the final secondary pass can
                        // fire at them again.
                        ForegroundObject.ObjectsShotSoFarInCycle.Add(this.ObjectToKill);
                    }
                    // This call runs after the checks above, so it gets the target that remains,
                    // which may now be null, along with the hit strength.
                    this.ChaseObjectToKill(hitStrength);
                }
            }
            if (primaryWasReady)
            {
                // Secondary shots run only in cycles where the primary was ready. If the primary
                // was not used, one extra shot is added, except while a per-frame beam is still
                // firing.
                int numberOfSecondaryShotsToAttemptThisCycle = this.GetEffectiveNumberOfSecondaryShots();
                if (primaryStillReadyForSecondaryUse && (!this.UnitData.Immutable.BeamWeaponUsesPerFrameLogic || this.BeamWeaponSecondsRemaining <= Mat.Zero))
                {
                    numberOfSecondaryShotsToAttemptThisCycle++;
                }
                bool usesDelayBetweenSecondaryShots = this.UnitData.Immutable.EmissionDelayBetweenSecondaryShots > 0;
                // The starting delay depends on whether the bonus shot was added. With N secondary
                // shots and the primary used, the factor is N - N + 1 = 1, so the first secondary
                // shot waits one EmissionDelayBetweenSecondaryShots. With the bonus shot, the
                // factor is N - (N + 1) + 1 = 0, so it fires at once. This value is set before the
                // zeroing below, so zeroing does not change it.
                FInt minimumDelayBeforeSecondaryShot = this.UnitData.Immutable.EmissionDelayBetweenSecondaryShots * (this.GetEffectiveNumberOfSecondaryShots() - numberOfSecondaryShotsToAttemptThisCycle + 1);
                // Fully cloaked AI units fire no secondary shots. Melee and explosive units fire
                // none either, because their damage comes from the primary or from the area blast.
                if (this.CloakingLevel == CloakingLevel.Full && this.UnitData.Player.Type == PlayerType.AI)
                {
                    numberOfSecondaryShotsToAttemptThisCycle = 0;
                }
                if (this.UnitData.Immutable.ShotIsMelee || this.UnitData.Immutable.ExplosionsEqualsDeath || this.UnitData.Immutable.ExplosionRange > 0)
                {
                    numberOfSecondaryShotsToAttemptThisCycle = 0;
                }
                // Remaining shots are focused on the current target after the primary was used on
                // it, when the target was set by the player, when the unit concentrates secondary
                // shots, or when aggressive focus fire is used with Normal list sorting.
                if (this.ObjectToKill != null && !primaryStillReadyForSecondaryUse && numberOfSecondaryShotsToAttemptThisCycle > 0 && (this.ObjectToKillSetByPlayer || this.UnitData.Immutable.ConcentratesSecondaryShots || (this.useAggressiveFocusFiringAlgorithm && this.UnitData.Immutable.TargetListSortingType == TargetListSortingType.Normal)))
                {
                    // extraCount sets each shot's added delay. It steps through 30, 60, up to 360,
                    // and then goes back to 30 while reemissionDelay gains 30. So the 13th focused
                    // shot starts a new group of 12.
                    int extraCount = 30;
                    while (this.ObjectToKill != null && numberOfSecondaryShotsToAttemptThisCycle > 0)
                    {
                        bool killedByPlayerDirectlyOrIndirectly2 = false;
                        int hitStrength = this.FireAtObject(this.ObjectToKill, reemissionDelay, (FInt)((long)extraCount), minimumDelayBeforeSecondaryShot, this.ObjectToKillSetByPlayer, out killedByPlayerDirectlyOrIndirectly2);
                        if (usesDelayBetweenSecondaryShots)
                        {
                            minimumDelayBeforeSecondaryShot += this.UnitData.Immutable.EmissionDelayBetweenSecondaryShots;
                        }
                        numberOfSecondaryShotsToAttemptThisCycle--;
                        if (this.ObjectToKill != null)
                        {
                            int minimumHealthThreshold2 = -this.UnitData.AttackPower2x;
                            if (-this.ObjectToKill.UnitData.MaxHealth > minimumHealthThreshold2)
                            {
                                minimumHealthThreshold2 = -this.ObjectToKill.UnitData.MaxHealth;
                            }
                            // Projected health is recalculated after each shot, so the overkill
                            // test below counts the shot just fired.
                            this.ObjectToKill.RecalculateHealthAfter();
                            // Insta-kill units release the target after one shot. Other units
                            // release it once it is dead, removed, fully cloaked and cannot be
                            // insta-killed, projected below the overkill threshold, or has its
                            // engines at the floor. Any shots left over then go to the in-range
                            // list.
                            if ((this.UnitData.Immutable.InstaKillsLowerShips || this.UnitData.Immutable.InstaKillsCloakedShips || this.UnitData.Immutable.InstaKillsWarheads || hitStrength < 0 || this.ObjectToKill.Health <= 0 || this.ObjectToKill.ToBeRemoved || (this.ObjectToKill.CloakingLevel == CloakingLevel.Full && !(this.UnitData.Immutable.InstaKillsCloakedShips && this.ObjectToKill.UnitData.Immutable.CanBeCloakingInstaKilled)) || (this.UnitData.Immutable.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) < minimumHealthThreshold2 || (this.UnitData.Immutable.PrioritizesEngineDamage && !this.IntentionallyOverkillingEngines && this.ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= this.UnitData.Immutable.EngineDamagePercentFloor.RawValue)))
                            {
                                this.SetObjectToKill(null, false, "ss", true);
                            }
                        }
                        extraCount += 30;
                        if (extraCount > 360)
                        {
                            extraCount = 30;
                            reemissionDelay += 30;
                        }
                    }
                }
                if (numberOfSecondaryShotsToAttemptThisCycle > 0)
                {
                    // A unit holding this one in a tractor beam is added as a possible secondary
                    // target, even if it was not ranked.
                    if (this.HeldByTractorBeam != null && !this.BestObjectsToKillInRange.Contains(this.HeldByTractorBeam))
                    {
                        this.BestObjectsToKillInRange.Add(this.HeldByTractorBeam);
                    }
                    if (this.BestObjectsToKillInRange.Count > 0)
                    {
                        // A minimum delay of 30 is applied, so spread shots never go out with zero
                        // re-emission delay.
                        if (reemissionDelay == 0)
                        {
                            reemissionDelay = 30;
                        }
                        int hits = 0;
                        int index2 = 0;
                        ForegroundObject otherObject = null;
                        int extraDelay = 30;
                        bool wasHitLastTime = false;
                        // The preferred-type filter is applied only when a preferred object type
                        // and a preferred unit type are both set. An object passes the filter if
                        // it, or its ParentShip, matches.
                        bool needToUsePreferredTargetFilter = this.PreferredTargetType != ForegroundObjectType.None && this.PreferredTargetUnitType != null;
                        while (hits < numberOfSecondaryShotsToAttemptThisCycle && this.BestObjectsToKillInRange.Count > 0)
                        {
                            // At the end of a pass, a pass that scored no hits either ends the
                            // loop or, on the first such pass, turns the preferred filter off and
                            // starts again from the front. So filtered targets are used first, and
                            // any target is used after that.
                            if (index2 >= this.BestObjectsToKillInRange.Count)
                            {
                                if (!wasHitLastTime)
                                {
                                    if (!needToUsePreferredTargetFilter)
                                    {
                                        break;
                                    }
                                    needToUsePreferredTargetFilter = false;
                                }
                                wasHitLastTime = false;
                                index2 = 0;
                            }
                            otherObject = this.BestObjectsToKillInRange[index2];
                            if (needToUsePreferredTargetFilter)
                            {
                                if (this.PreferredTargetType != ForegroundObjectType.None && this.PreferredTargetType != otherObject.UnitData.Immutable.Type && (otherObject.ParentShip == null || otherObject.ParentShip.UnitData.Immutable.Type != this.PreferredTargetType))
                                {
                                    index2++;
                                    continue;
                                }
                                if (this.PreferredTargetUnitType != null && this.PreferredTargetUnitType.Immutable.ShipType != otherObject.UnitData.Immutable.ShipType && (otherObject.ParentShip == null || otherObject.ParentShip.UnitData.Immutable.ShipType != this.PreferredTargetUnitType.Immutable.ShipType))
                                {
                                    index2++;
                                    continue;
                                }
                            }
                            bool killedByPlayerDirectlyOrIndirectly3 = false;
                            // The player-set flag is passed only when this object is the player's
                            // chosen target. Shots at other objects count as ordinary fire.
                            int hitStrength = this.FireAtObject(otherObject, reemissionDelay, (FInt)((long)extraDelay), minimumDelayBeforeSecondaryShot, this.ObjectToKillSetByPlayer && otherObject == this.ObjectToKill, out killedByPlayerDirectlyOrIndirectly3);
                            if (usesDelayBetweenSecondaryShots)
                            {
                                minimumDelayBeforeSecondaryShot += this.UnitData.Immutable.EmissionDelayBetweenSecondaryShots;
                            }
                            // A hit, or a kill credited to the player, counts toward the shot
                            // limit. The object is added once to the shared hit list for the last
                            // pass.
                            if (hitStrength > 0 || killedByPlayerDirectlyOrIndirectly3)
                            {
                                if (!ForegroundObject.ObjectsShotSoFarInCycle.Contains(otherObject))
                                {
                                    ForegroundObject.ObjectsShotSoFarInCycle.Add(otherObject);
                                }
                                hits++;
                            }
                            // The list may have been emptied while the shot was taken, and the
                            // code below indexes it, so the loop ends here.
                            if (this.BestObjectsToKillInRange.Count <= 0)
                            {
                                break;
                            }
                            {
                                int minimumHealthThreshold3 = -this.UnitData.AttackPower2x;
                                if (-otherObject.UnitData.MaxHealth > minimumHealthThreshold3)
                                {
                                    minimumHealthThreshold3 = -otherObject.UnitData.MaxHealth;
                                }
                                otherObject.RecalculateHealthAfter();
                                // Objects that were not hit, are dead or removed, or are cloaked
                                // in a way this unit cannot insta-kill are taken out of the list
                                // for the rest of the cycle.
                                if (hitStrength <= 0 || otherObject.Health <= 0 || otherObject.ToBeRemoved || (otherObject.CloakingLevel == CloakingLevel.Full && (!this.UnitData.Immutable.InstaKillsCloakedShips || !otherObject.UnitData.Immutable.CanBeCloakingInstaKilled)))
                                {
                                    this.BestObjectsToKillInRange.RemoveAt(index2);
                                }
                                else if ((this.UnitData.Immutable.ShotIsSniper ? otherObject.HealthAfterSniperShots : otherObject.HealthAfterNonSniperShots) < minimumHealthThreshold3 || (this.UnitData.Immutable.PrioritizesEngineDamage && otherObject.EngineHealthPercentageAfterShots.RawValue <= this.UnitData.Immutable.EngineDamagePercentFloor.RawValue))
                                {
                                    this.BestObjectsToKillInRange.RemoveAt(index2);
                                    this.BestObjectsToKillInRange.Add(otherObject);
                                }
                                else if (hitStrength <= 0 || !this.useAggressiveFocusFiringAlgorithm || this.UnitData.Immutable.TargetListSortingType != TargetListSortingType.Normal)
                                {
                                    index2++;
                                }
                                // Only a hit that started the recharge counts for the end-of-pass
                                // check and moves the delay along. The delay wraps after 360 in
                                // the same way as in focused fire.
                                if (hitStrength > 0 && this.AttackRechargeSeconds > 0)
                                {
                                    wasHitLastTime = true;
                                    extraDelay += 30;
                                    if (extraDelay > 360)
                                    {
                                        extraDelay = 30;
                                        reemissionDelay += 30;
                                    }
                                }
                                continue;
                            }
                        }
                        // Shots still left after the in-range list are fired again at objects
                        // already hit this cycle. The filter is reset, but the hit count and
                        // delays carry over from the previous loop.
                        index2 = 0;
                        needToUsePreferredTargetFilter = (this.PreferredTargetType != ForegroundObjectType.None && this.PreferredTargetUnitType != null);
                        while (hits < numberOfSecondaryShotsToAttemptThisCycle && ForegroundObject.ObjectsShotSoFarInCycle.Count > 0)
                        {
                            if (index2 >= ForegroundObject.ObjectsShotSoFarInCycle.Count)
                            {
                                if (!wasHitLastTime)
                                {
                                    if (!needToUsePreferredTargetFilter)
                                    {
                                        break;
                                    }
                                    needToUsePreferredTargetFilter = false;
                                }
                                wasHitLastTime = false;
                                index2 = 0;
                            }
                            otherObject = ForegroundObject.ObjectsShotSoFarInCycle[index2];
                            if (needToUsePreferredTargetFilter)
                            {
                                if (this.PreferredTargetType != ForegroundObjectType.None && this.PreferredTargetType != otherObject.UnitData.Immutable.Type && (otherObject.ParentShip == null || otherObject.ParentShip.UnitData.Immutable.Type != this.PreferredTargetType))
                                {
                                    index2++;
                                    continue;
                                }
                                if (this.PreferredTargetUnitType != null && this.PreferredTargetUnitType.Immutable.ShipType != otherObject.UnitData.Immutable.ShipType && (otherObject.ParentShip == null || otherObject.ParentShip.UnitData.Immutable.ShipType != this.PreferredTargetUnitType.Immutable.ShipType))
                                {
                                    index2++;
                                    continue;
                                }
                            }
                            bool killedByPlayerDirectlyOrIndirectly4 = false;
                            int hitStrength4 = this.FireAtObject(otherObject, reemissionDelay, (FInt)((long)extraDelay), minimumDelayBeforeSecondaryShot, this.ObjectToKillSetByPlayer && this.ObjectToKill == otherObject, out killedByPlayerDirectlyOrIndirectly4);
                            if (usesDelayBetweenSecondaryShots)
                            {
                                minimumDelayBeforeSecondaryShot += this.UnitData.Immutable.EmissionDelayBetweenSecondaryShots;
                            }
                            if (ForegroundObject.ObjectsShotSoFarInCycle.Count > 0)
                            {
                                int minimumHealthThreshold4 = -this.UnitData.AttackPower2x;
                                if (-otherObject.UnitData.MaxHealth > minimumHealthThreshold4)
                                {
                                    minimumHealthThreshold4 = -otherObject.UnitData.MaxHealth;
                                }
                                // The same removal and move-to-end rules as the in-range loop are
                                // used here, applied to the shared hit list.
                                if (hitStrength4 <= 0 || otherObject.Health <= 0 || otherObject.ToBeRemoved || (otherObject.CloakingLevel == CloakingLevel.Full && (!this.UnitData.Immutable.InstaKillsCloakedShips || !otherObject.UnitData.Immutable.CanBeCloakingInstaKilled)))
                                {
                                    ForegroundObject.ObjectsShotSoFarInCycle.RemoveAt(index2);
                                }
                                else if ((this.UnitData.Immutable.ShotIsSniper ? otherObject.HealthAfterSniperShots : otherObject.HealthAfterNonSniperShots) < minimumHealthThreshold4 || (this.UnitData.Immutable.PrioritizesEngineDamage && !this.IntentionallyOverkillingEngines && otherObject.EngineHealthPercentageAfterShots.RawValue <= this.UnitData.Immutable.EngineDamagePercentFloor.RawValue))
                                {
                                    ForegroundObject.ObjectsShotSoFarInCycle.RemoveAt(index2);
                                    ForegroundObject.ObjectsShotSoFarInCycle.Add(otherObject);
                                }
                                else if (hitStrength4 <= 0 || !this.useAggressiveFocusFiringAlgorithm || this.UnitData.Immutable.TargetListSortingType != TargetListSortingType.Normal)
                                {
                                    index2++;
                                }
                            }
                            // Here any hit or player-credited kill counts as a hit for the pass,
                            // unlike the in-range loop, which also requires a running recharge.
                            if (hitStrength4 > 0 || killedByPlayerDirectlyOrIndirectly4)
                            {
                                wasHitLastTime = true;
                                hits++;
                                extraDelay += 30;
                                if (extraDelay > 360)
                                {
                                    extraDelay = 30;
                                    reemissionDelay += 30;
                                }
                            }
                        }
                    }
                }
            }
            // The area blast needs an explosion range, a unit that does not die when it explodes,
            // an unused primary, and a free planet-wide charge slot for this stagger type (or no
            // charge time). A throttle permit for the unit's player is also required.
            if (((!this.UnitData.Immutable.ExplosionsEqualsDeath && this.UnitData.Immutable.ExplosionRange > 0 && primaryStillReadyForSecondaryUse && (this.UnitData.Immutable.AreaOfEffectPlanetChargeTime == 0 || this.CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)this.UnitData.Immutable.AreaOfEffectPlanetChargeStaggerType] == 0))) && PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.FireExplosion))
            {
                List<ForegroundObject> enemyUnits = this.CurrentRollup.GetEnemyAutoUnitsForObject(this, false);
                if (enemyUnits.Count > 0)
                {
                    bool somethingWasHit = false;
                    int explosionRadius = this.UnitData.Immutable.ExplosionRange;
                    int numHitsRemaining;
                    bool repeatUntilOutOfShots;
                    // With a MaximumTargetsHit limit, hits are capped at that number and passes
                    // may repeat. Without one, the cap is the enemy count and only one pass runs.
                    if (this.UnitData.Immutable.MaximumTargetsHit > 0)
                    {
                        numHitsRemaining = this.UnitData.Immutable.MaximumTargetsHit;
                        repeatUntilOutOfShots = true;
                    }
                    else
                    {
                        numHitsRemaining = enemyUnits.Count;
                        repeatUntilOutOfShots = false;
                    }
                    staticTempUseList_PossibleAOETargets.Clear();
                    if (numHitsRemaining > 0)
                    {
                        for (int i = 0; i < enemyUnits.Count; i++)
                        {
                            ForegroundObject fobEnemy = enemyUnits[i];
                            // The current target is left out of the candidates because each pass
                            // already hits it directly through TryHitTargetWithAreaDamage.
                            if (fobEnemy == this.ObjectToKill)
                            {
                                continue;
                            }
                            // Candidates must be alive, not removed, not invincible, within the
                            // explosion radius by approximate distance, not fully cloaked,
                            // auto-targetable by this unit, and not immune to area damage (unless
                            // this unit ignores that immunity).
                            if (fobEnemy.Health <= 0 || fobEnemy.ToBeRemoved || fobEnemy.UnitData.Immutable.IsInvincible || Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, fobEnemy.LocationCenter, explosionRadius) > explosionRadius || (fobEnemy.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !this.UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage) || fobEnemy.CloakingLevel == CloakingLevel.Full || !fobEnemy.UnitData.Immutable.GetIsAutoTargetable(this, this.UnitData.Player))
                            {
                                continue;
                            }
                            staticTempUseList_PossibleAOETargets.Add(fobEnemy);
                        }
                    }
                    if (staticTempUseList_PossibleAOETargets.Count > 0)
                    {
                        // The candidates are shuffled with the simulation random generator, so
                        // when hits are capped, the targets that take them are picked at random.
                        Configuration.Randomize<ForegroundObject>(staticTempUseList_PossibleAOETargets, Game.Instance.GameRandomSim);
                        int repeatAmount = 0;
                        int maximumRepeatAmount = 5;
                        // Each pass hits the current target first, then the candidates, until the
                        // hit budget runs out. repeatAmount ends the loop after at most six
                        // passes. For example, with MaximumTargetsHit 10 and two candidates, each
                        // pass uses up to three hits and the loop stops after four passes.
                        while (numHitsRemaining > 0)
                        {
                            // The forcefield list is cleared each pass, so in every pass each
                            // shield generator and the units it protects absorb at most one hit.
                            staticTempUseList_WorkingHitForcefields.Clear();
                            if (this.TryHitTargetWithAreaDamage(this.ObjectToKill, explosionRadius, staticTempUseList_WorkingHitForcefields))
                            {
                                numHitsRemaining--;
                                somethingWasHit = true;
                            }
                            for (int i = 0; i < staticTempUseList_PossibleAOETargets.Count; i++)
                            {
                                if (numHitsRemaining <= 0)
                                {
                                    break;
                                }
                                ForegroundObject target = staticTempUseList_PossibleAOETargets[i];
                                // A shield generator already hit this pass, or a unit whose
                                // protecting shield was already hit, is skipped. This stops one
                                // shield from being struck for every unit under it.
                                if (!target.UnitData.Immutable.CreatesForceField || !staticTempUseList_WorkingHitForcefields.Contains(target))
                                {
                                    if (target.ProtectingForceField == null || !staticTempUseList_WorkingHitForcefields.Contains(target.ProtectingForceField))
                                    {
                                        if (this.TryHitTargetWithAreaDamage(target, explosionRadius, staticTempUseList_WorkingHitForcefields))
                                        {
                                            somethingWasHit = true;
                                            numHitsRemaining--;
                                        }
                                    }
                                }
                            }
                            if (!repeatUntilOutOfShots)
                            {
                                break;
                            }
                            repeatAmount++;
                            if (repeatAmount > maximumRepeatAmount)
                            {
                                break;
                            }
                        }
                        staticTempUseList_WorkingHitForcefields.Clear();
                        staticTempUseList_PossibleAOETargets.Clear();
                    }
                    // The costs are paid only if something was actually hit. The throttle is
                    // charged, the planet stagger slot gains the charge time, the recharge starts,
                    // and the explosion effect is added.
                    if (somethingWasHit)
                    {
                        PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.FireExplosion, 1);
                        if (this.CurrentRollup != null && this.UnitData.Immutable.AreaOfEffectPlanetChargeStaggerType != AreaOfEffectStaggerType.None)
                        {
                            this.CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)this.UnitData.Immutable.AreaOfEffectPlanetChargeStaggerType] += this.UnitData.Immutable.AreaOfEffectPlanetChargeTime;
                        }
                        this.SetAttackRecharge(true, true, false);
                        AddSpecialCentralExplosionSim(this.CurrentPlanet, this.UnitData.Immutable.ExplosionType, this.UnitData.Immutable.ExplosionRange);
                    }
                }
            }
            // Cleared again so the shared list does not carry this unit's hits into the next
            // unit's cycle.
            ForegroundObject.ObjectsShotSoFarInCycle.Clear();
        }
    }

    private ZenmevelPoint DoPerFrameBeamWeaponLogicForPoint(ZenmevelPoint BeamPoint, bool AllowSettingKillTarget, out bool HitAnything)
    {
        HitAnything = false;
        // An empty point is returned unchanged, and HitAnything stays false.
        if (!Mat.IsPointEmpty(BeamPoint))
        {
            List<ForegroundObject> enemies = this.CurrentRollup.GetEnemyUnitsForObject(this, false);
            int maxRange = this.UnitData.Immutable.AttackRange;
            ForegroundObject fob;
            // The aim point is recomputed from the line running from this unit's center toward
            // BeamPoint, using their approximate distance and the attack range.
            ZenmevelPoint trueTarget = Mat.GetPointOnLine(this.LocationCenter, BeamPoint, Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, BeamPoint, maxRange), maxRange);
            for (int i = 0; i < enemies.Count; i++)
            {
                fob = enemies[i];
                if (fob.Health > 0 && !fob.ToBeRemoved && fob.UnitData.Immutable.GetIsAutoTargetable(this, this.UnitData.Player))
                {
                    // For a shielded enemy, the shield radius is subtracted from the distance, so
                    // a unit whose shield edge is within attack range can be hit even if its
                    // center is out of range.
                    fob.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, fob.LocationCenter, maxRange);
                    if (fob.CurrentForceFieldRadius > 0 && fob.IsForceFieldOn)
                    {
                        fob.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, fob.LocationCenter, maxRange + fob.CurrentForceFieldRadius);
                        fob.WorkingRange -= fob.CurrentForceFieldRadius;
                    }
                    if (fob.WorkingRange <= maxRange)
                    {
                        // The first qualifying enemy whose radius, plus its shield radius when the
                        // shield is on, crosses the beam line stops the scan. The enemy list order
                        // decides which enemy that is.
                        if (Mat.PotentiallySlowLineIntersectsCircle(this.LocationCenter, trueTarget, fob.LocationCenter, fob.UnitData.Immutable.LoneUnitRadius + (fob.IsForceFieldOn ? fob.CurrentForceFieldRadius : 0)))
                        {
                            HitAnything = true;
                            if (AllowSettingKillTarget)
                            {
                                this.SetObjectToKill(fob, false, "conB", false);
                            }
                            break;
                        }
                    }
                }
            }
            // The returned point is moved to the recomputed aim point only when no kill target is
            // set. An existing target keeps the beam's point where it was passed in.
            if (this.ObjectToKill == null)
            {
                BeamPoint = trueTarget;
            }
        }
        return BeamPoint;
    }

    private bool TryHitTargetWithAreaDamage(ForegroundObject obj, int maxRange, List<ForegroundObject> WorkingForcefieldsHitList)
    {
        if (obj == null)
        {
            return false;
        }
        bool approveWorkingForcefieldWriting = false;
        ForegroundObject attacker = this;
        ForegroundObject victim = null;
        // The object that triggered the area damage is consumed once. Its reference is cleared,
        // and it skips the shield redirect, the Remains check and the range check that apply to
        // other objects.
        if (this.ObjectThatTriggeredAreaDamage != null && obj == this.ObjectThatTriggeredAreaDamage)
        {
            victim = this.ObjectThatTriggeredAreaDamage;
            this.ObjectThatTriggeredAreaDamage = null;
            if (victim.Health <= 0 || victim.ToBeRemoved || victim.UnitData.Immutable.IsInvincible || victim.FadeInAmount < 255)
            {
                return false;
            }
            if (victim.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !this.UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage)
            {
                return false;
            }
        }
        else
        {
            // A shield protecting the object takes the damage instead, unless the attacker can
            // shoot through forcefields. The checks that follow are still made against the
            // original object.
            if (obj.ProtectingForceField != null && (attacker == null || !attacker.UnitData.Immutable.CanShootThroughForcefields))
            {
                victim = obj.ProtectingForceField;
            }
            else
            {
                victim = obj;
            }
            if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.Immutable.IsInvincible || obj.FadeInAmount < 255)
            {
                return false;
            }
            if (obj.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !this.UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage)
            {
                return false;
            }
            if (obj.UnitData.Immutable.ShipType == ShipType.Remains)
            {
                return false;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, obj.LocationCenter, maxRange) > maxRange)
            {
                return false;
            }
            // Only a shield generator that takes damage in the normal branch is recorded. The
            // caller uses this record to skip the other units under that shield.
            approveWorkingForcefieldWriting = (WorkingForcefieldsHitList != null && victim.UnitData.Immutable.CreatesForceField);
        }
        if (victim.GetHasTemporaryInvincibility())
        {
            return false;
        }
        // Damage is worked out by the victim for this attacker, so any per-victim modifiers come
        // from GetAttackPowerAgainstThis.
        int damageAmount = victim.GetAttackPowerAgainstThis(attacker);
        
        if (attacker.UnitData.Immutable.AttackParalysisSeconds > 0 && !victim.UnitData.Immutable.IsImmuneToParalysisAttacks && !victim.IsSelfBuilding)
        {
            // Paralysis builds up with each hit but is capped at 180 seconds. For example, 170
            // plus 20 is stored as 180.
            victim.ParalysisSeconds += attacker.UnitData.Immutable.AttackParalysisSeconds;
            if (victim.ParalysisSeconds > 180)
            {
                victim.ParalysisSeconds = 180;
            }
            victim.Anger();
        }
        // Engine damage is added only to victims whose engine health is finite.
        if (attacker.UnitData.Immutable.EngineDamageStrength > 0 && victim.UnitData.EngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH)
        {
            victim.EngineDamage += attacker.UnitData.Immutable.EngineDamageStrength;
        }
        if (attacker.UnitData.Immutable.ArmorDamageStrength > 0)
        {
            victim.ArmorDamage += attacker.UnitData.Immutable.ArmorDamageStrength;
            // Armor damage cannot go above the victim's armor rating.
            if (victim.ArmorDamage > victim.UnitData.ArmorRating)
            {
                victim.ArmorDamage = victim.UnitData.ArmorRating;
            }
        }
        if (attacker.UnitData.Immutable.HaltsShipsThatItDamages && !victim.UnitData.Immutable.ImmuneToGravity)
        {
            victim.CurrentAcceleration = 0;
            victim.EffectiveMoveSpeed = 0;
        }
        int previousHealth = victim.Health;
        // The health change and the kill handling both receive this unit as the source, using the
        // health before the hit.
        victim.SetHealth(victim.Health - damageAmount, true, true, false, this);
        OtherObject.KillTargetFromShotHit(attacker, previousHealth, victim, false);
        if (approveWorkingForcefieldWriting)
        {
            WorkingForcefieldsHitList.Add(victim);
        }
        return true;
    }

    public void CheckRetreatToGuardPost()
    {
        // The checks below return without acting when there is no guard post, rollup or planet,
        // when the unit is coordinated by another ship, or when it is fighting under an angry
        // orbital command station or under tag-team AI logic.
        if (this.GuardingObject == null)
        {
            return;
        }
        if (this.CurrentRollup == null)
        {
            return;
        }
        if (this.CurrentPlanet == null)
        {
            return;
        }
        if (this.CoordinatingShip != null)
        {
            return;
        }
        if (this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.GetIsAngry() && this.ObjectToKill != null)
        {
            return;
        }
        if (this.UnitData.Player.AITypeData.GetsTagTeamerLogic && this.ObjectToKill != null)
        {
            return;
        }
        // Only a unit more than 13000 units from the guarded object, by approximate distance, is
        // ordered back. Its commands are cleared so the return trip is not replaced by queued
        // orders.
        if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.GuardingObject.LocationCenter, 13000) > 13000)
        {
            this.ClearCommands(true, false, false, true);
            this.SetDestination(this.GuardingObject.LocationCenter, false, false);
        }
    }

    public void CheckIfIShouldStopChasing()
    {
        // This check runs at most once per game second. The timestamp is stored before the later
        // early returns, so skipped calls also use up the second.
        if (this.GameSecondOfLast_CheckIfIShouldStopChasing >= Game.Instance.GameSecond)
        {
            return;
        }
        this.GameSecondOfLast_CheckIfIShouldStopChasing = Game.Instance.GameSecond;
        // Only non-AI units in normal action status are checked.
        if (this.UnitData.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal)
        {
            return;
        }
        bool hasNormalLongRangeTask = false;
        // Any of these sets the flag: an empty destination, a focal or gather point, a move-toward
        // or transport object, or a non-attack first command. So the chase checks below are
        // reached only when the unit has a destination and none of the other tasks.
        if (!hasNormalLongRangeTask && Mat.IsPointEmpty(this.DestinationPoint))
        {
            hasNormalLongRangeTask = true;
        }
        if (!hasNormalLongRangeTask && (!Mat.IsPointEmpty(this.FocalPoint) || !Mat.IsPointEmpty(this.GatherPoint)))
        {
            hasNormalLongRangeTask = true;
        }
        if (!hasNormalLongRangeTask && this.OtherObjectToMoveTowards != null)
        {
            hasNormalLongRangeTask = true;
        }
        if (!hasNormalLongRangeTask && this.ObjectToTransport != null)
        {
            hasNormalLongRangeTask = true;
        }
        if (!hasNormalLongRangeTask && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[0].Type != UnitCommandType.Attack)
        {
            hasNormalLongRangeTask = true;
        }
        if (hasNormalLongRangeTask)
        {
            this.IWasChasingSomethingLastTimeIChecked = false;
            return;
        }
        // A valid chase target is one that is alive, not removed, and not projected below
        // -AttackPower2x. The flag is set so that the chase can be told apart from an ordinary
        // move on a later call.
        if (this.ObjectToKill != null && this.ShouldChaseObjectToKill && this.ObjectToKill.Health > 0 && !this.ObjectToKill.ToBeRemoved && (this.UnitData.Immutable.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) > -this.UnitData.AttackPower2x)
        {
            this.IWasChasingSomethingLastTimeIChecked = true;
            return;
        }
        // The destination is cleared only when the last check saw a chase. This stops the unit at
        // the end of a chase without cancelling plain move orders.
        if (this.IWasChasingSomethingLastTimeIChecked)
        {
            this.ClearDestination(true);
            this.IWasChasingSomethingLastTimeIChecked = false;
        }
    }
}
