using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public partial class Player
{	
    public void DoConstructionEvent()
    {
        // AI players skip the resource-event gate. Human players only run here after a resource
        // event has happened.
        if (!HasHadResourceEvent && Type != PlayerType.AI) return;

        FInt MetalAmountToConsider = Mat.Zero;
        FInt MetalAmountConsumed = Mat.Zero;
        ForegroundObject ConstructorAssistingObject = null;
        GameCommand gc;
        
        // All per-second rates below are scaled by this fraction of a second per frame, so a rate
        // of 10 per second at 0.1 gives 1 per tick.
        FInt MetalConversionRate = Game.Instance.Options.Performance.PercentOfSecondPerFrame;

        FInt RealMetalCost;

        if (Type != PlayerType.AI)
        { 
            // The flag is cleared every tick and set again only when a build is blocked by energy
            // below, so it reflects this tick alone.
            IsShortOnEnergy = false; //going to turn it back on if we happen to construct something, but otherwise we need this set false at start
        
            //now the human buildqueue
            for (int i = 0; i < HumanBuildQueues.Count; i++)
            {
                ForegroundObject HumanConstructor = HumanBuildQueues[i];
                
                if (HumanConstructor.ParalysisSeconds > 0)
                    continue; //when paralyzed, we just complete our pending thing, but don't start a new one

                if (HumanConstructor.AssistingObjects == null)
                    HumanConstructor.AssistingObjects = new List<ForegroundObject>();

                if (HumanConstructor.IsSelfBuilding || !HumanConstructor.IsBuyQueueEnabled  
                    || HumanConstructor.BuyQueue == null || this.GalaxySettings.PauseAllConstructors
                    || !HumanConstructor.HasSupply || !HumanConstructor.HasAssistableBuildQueue || HumanConstructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                { //if this factory is selfbuilding, disabled, missing a buildqueue, doesn't have supply, or things are paused in general
                    //then just make sure that its assistant is tagged as failing to assist this frame
                    //but only if we're not at full health.  there's an optimization in IsFailingToAssist that means we can skip some stuff if the
                    //health is < max.  However, if we are at max, that would be bad!  it would never reset.  so only do it if we're not at max.
                    if (HumanConstructor.Health == HumanConstructor.UnitData.MaxHealth)
                    {
                        foreach (ForegroundObject FgO in HumanConstructor.AssistingObjects)
                        {
                            FgO.IsFailingToAssist = true;
                        }
                    }
                    continue; 
                }

                //done with the initial checks for "no buildqueue stuff to do"

                //first off, see if the next item is valid
                if (HumanConstructor.BuyQueue.Count == 0)
                {
                    // With an empty queue, metal already stored toward the pending type is
                    // refunded and the pending type is cleared.
                    if (HumanConstructor.NextBuildType != ForegroundObjectType.None)
                    {
                        //if we have a queue, but found nothing to build, and we were trying to build something, then refund that thing
                        DatabaseContent.FgPrototypes[(int)HumanConstructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, HumanConstructor.StoredBuildMetal);
                        HumanConstructor.NextBuildType = ForegroundObjectType.None;
                        HumanConstructor.SetStoredBuildResources(Mat.Zero, false);
                    }
                    //and then move on to the next builder
                    //but only if we're not at full health.  there's an optimization in IsFailingToAssist that means we can skip some stuff if the
                    //health is < max.  However, if we are at max, that would be bad!  it would never reset.  so only do it if we're not at max.
                    if (HumanConstructor.Health == HumanConstructor.UnitData.MaxHealth)
                    {
                        foreach (ForegroundObject FgO in HumanConstructor.AssistingObjects)
                        {
                            FgO.IsFailingToAssist = true;
                        }
                    }
                    continue; 
                }

                BuyQueueItem QueueItem = HumanConstructor.BuyQueue[0];
                ForegroundUnitType QueueItemUnitData = this.UnitTypes[(int)QueueItem.TypeToBuild];

                int NumberOfItemsSkipped = 0;

                bool IsWarheadDelaySkip; //used in output param 
                bool NeedsToSkip = Helper_GetNeedsToSkipBuildItem(QueueItem, HumanConstructor, QueueItemUnitData, out IsWarheadDelaySkip);

                // Blocked items are moved past, up to the queue length, so a queue where every
                // item is blocked ends the loop instead of spinning forever.
                while (NeedsToSkip && NumberOfItemsSkipped < HumanConstructor.BuyQueue.Count)
                {
                    // The refund happens only on the first skip, because after that the stored
                    // metal is already zero.
                    if (NumberOfItemsSkipped == 0)
                    {
                        //Refund the player for that skipped build, if we have a NextBuildType
                        if (HumanConstructor.NextBuildType != ForegroundObjectType.None)
                        {
                            //if we have a queue, but found nothing to build, and we were trying to build something, then refund that thing
                            DatabaseContent.FgPrototypes[(int)HumanConstructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, HumanConstructor.StoredBuildMetal);
                            HumanConstructor.SetStoredBuildResources(Mat.Zero, false);
                        }
                    }
                    HumanConstructor.AfterBuyQueueBuild(true, IsWarheadDelaySkip); //and this one just trambles on past it
                    if (HumanConstructor.BuyQueue.Count <= 0)
                    {
                        QueueItem = null;
                        break; //side case for if we'll be out of buy queue contents
                    }
                    else
                        QueueItem = HumanConstructor.BuyQueue[0];
                    //and on to the next
                    NumberOfItemsSkipped++;

                    QueueItemUnitData = this.UnitTypes[(int)QueueItem.TypeToBuild];

                    NeedsToSkip = Helper_GetNeedsToSkipBuildItem(QueueItem, HumanConstructor, QueueItemUnitData, out IsWarheadDelaySkip);
                }
                
                // Leaving with NeedsToSkip still true means every item was blocked this tick.
                if (QueueItem == null || NeedsToSkip)
                {
                    //but only if we're not at full health.  there's an optimization in IsFailingToAssist that means we can skip some stuff if the
                    //health is < max.  However, if we are at max, that would be bad!  it would never reset.  so only do it if we're not at max.
                    if (HumanConstructor.Health == HumanConstructor.UnitData.MaxHealth)
                    {
                        foreach (ForegroundObject FgO in HumanConstructor.AssistingObjects)
                        {
                            FgO.IsFailingToAssist = true;
                        }
                    }
                    continue; //side case to make sure we're never building things that can't be built
                }

                // Switching the build type refunds what was stored toward the old type, so metal
                // is never carried over to a different unit.
                if (HumanConstructor.NextBuildType != QueueItem.TypeToBuild)
                {
                    //if we were previously trying to build something else...
                    if (HumanConstructor.NextBuildType != ForegroundObjectType.None)
                    {
                        //...and it wasn't nothing, return the cost we paid for that something to us
                        DatabaseContent.FgPrototypes[(int)HumanConstructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, HumanConstructor.StoredBuildMetal);
                    }
                    //reset some things, because we'll be doing that now
                    HumanConstructor.IsFailingToAssist = false;
                    HumanConstructor.SetStoredBuildResources(Mat.Zero, false);
                    
                    //and finally, set the new type to build
                    HumanConstructor.NextBuildType = QueueItem.TypeToBuild; //even if we didn't have enough resources, set it to build
                }

                if (HumanConstructor.NextBuildUnitData != null)
                {
                    //if we're missing the pre-assigned FG number, and we're the host, send out a command to grab one to make it nice and deterministic 
                    if (Game.Instance.IsGameHostNonSim && HumanConstructor.NextBuildFGObjectNumber <= 0)
                    {
                        gc = GameCommand.Create(GameCommandType.AllocateFgObjectNumber, false);
                        gc.Fill(-1, QueueItem.Parent.FGObjectNumber); //no specific player, because we're the host; the parent's object number because we need to find our own constructor; and we're saying we don't have one yet
                        Game.Instance.RequestGameCommand(gc);
                    }

                    //if we don't yet have the full metal cost, need to go find the metal
                    if (HumanConstructor.StoredBuildMetal < HumanConstructor.NextBuildUnitData.MetalCost)
                    {
                        ConstructorAssistingObject = null; //assume no assisting object on this go around
                        //we want to speed this up if we have an assisting object, but good lord, don't want to slow it down with an always extra object reference

                        if (HumanConstructor.NextBuildUnitData.BuildMetalPerSecond > 0)
                            MetalAmountToConsider = HumanConstructor.NextBuildUnitData.BuildMetalPerSecond * MetalConversionRate;
                        else
                            MetalAmountToConsider = Mat.Zero;

                        // Index -1 is the constructor itself, and 0 and up are the assistants. The
                        // loop stops once the stored metal reaches the full cost.
                        for (int a = -1; a < HumanConstructor.AssistingObjects.Count; a++)
                        {
                            if (HumanConstructor.StoredBuildMetal >= HumanConstructor.NextBuildUnitData.MetalCost)
                            {
                                break; //we're done with the need for assistance, because we have enough build metal already
                            }

                            if (a >= 0)
                                ConstructorAssistingObject = HumanConstructor.AssistingObjects[a];
                            else
                                ConstructorAssistingObject = null; //after we're done with everything else, give it a stab ourselves

                            // When damaged within the last 6 seconds, or 30 when the owner is AI,
                            // assistants are blocked for unit types that disallow help under fire.
                            if (ConstructorAssistingObject != null && !HumanConstructor.UnitData.Immutable.CanReceiveConstructionAssistanceUnderFire
                                && (HumanConstructor.LastDamagedGameSecond + (HumanConstructor.UnitData.Player.Type != PlayerType.AI ? 6 : 30)) >= Game.Instance.GameSecond)
                            {
                                ConstructorAssistingObject.IsFailingToAssist = true;
                                continue; //if this unittype disallows construction assistance while under fire, and it's received damage recently, obviously we can't let the assistance happen
                                //note for the future: am also bumping it to 30 when the type is AI, which should largely kill the receipt of boost by the AI while it is
                                //damaged.  Note that setting this some AIs is actually a bad idea; horrid things happen then
                            }

                            if (ConstructorAssistingObject != null)
                            {
                                if (!ConstructorAssistingObject.IsBuyQueueEnabled || ConstructorAssistingObject.IsSelfBuilding)
                                {
                                    continue; //side case for disabled structures and ones that are currently building
                                }
                                if (ConstructorAssistingObject.GetEffectiveShouldSuspendSpendingDueToLowReserves() && !ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree)
                                {
                                    ConstructorAssistingObject.IsFailingToAssist = true;
                                    continue; //if the thing trying to assist us doesn't have enough resources, skip it, unless that assister doesn't need resources
                                }
                                if (HumanConstructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                                {
                                    ConstructorAssistingObject.IsFailingToAssist = true;
                                    continue; //also skip the assister if we don't have enough resources--it ought to be freeing up for our situation
                                }

                                if (!ConstructorAssistingObject.IsInAssistanceRange)
                                {
                                    ConstructorAssistingObject.IsFailingToAssist = true;
                                    continue; //if the assister thing is not in range, it can't help
                                }

                                if (ConstructorAssistingObject.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero)
                                {
                                    continue; //and if it doesn't have a rate at all, skip it as well.  
                                }

                                ConstructorAssistingObject.IsFailingToAssist = false;
                                // An assistant adds the base per-tick amount times its boost rate.
                                // For example, 2 metal per tick at a boost of 3 gives 6, charged
                                // to the assistant's own player.
                                MetalAmountConsumed = MetalAmountToConsider * ConstructorAssistingObject.UnitData.Immutable.BuildAssistBoostRate;
                            }
                            else
                            {
                                if (HumanConstructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                                {
                                    HumanConstructor.IsFailingToAssist = true;
                                    continue; //also skip the constructor if we don't have enough resources--it ought to be freeing up for our situation
                                }
                                    
                                //if it's nothing, the player itself is our "assister", and it's 1X speed
                                MetalAmountConsumed = MetalAmountToConsider * HumanConstructor.UnitData.Immutable.BuildRateForNormalQueueProduction; //all foregrounds now have this stat
                            }

                            if (ConstructorAssistingObject == null)
                            {
                                // The outflow is recorded before the cost is clamped to the
                                // remaining amount, so it can show more than was actually spent
                                // this tick.
                                this.CurrentActualMetalOutPerEvent += MetalAmountConsumed;
                            }
                            else
                            {
                                ConstructorAssistingObject.UnitData.Player.CurrentActualMetalOutPerEvent += MetalAmountConsumed;
                            }

                            //don't go over the cap!  if we don't check this, we overconsume our resources and won't pay the full cost
                            if (HumanConstructor.StoredBuildMetal + MetalAmountConsumed > HumanConstructor.NextBuildUnitData.MetalCost)
                                MetalAmountConsumed = HumanConstructor.NextBuildUnitData.MetalCost - HumanConstructor.StoredBuildMetal;

                            //also fix the rare negative case
                            if (MetalAmountConsumed < Mat.Zero)
                                MetalAmountConsumed = Mat.Zero;

                            // Assistants that repair and assist for free are never charged, even
                            // when their player cannot afford the amount.
                            if ((ConstructorAssistingObject == null && GetCanAffordMetalCost(MetalAmountConsumed))
                                || (ConstructorAssistingObject != null && (ConstructorAssistingObject.UnitData.Player.GetCanAffordMetalCost(MetalAmountConsumed) || ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree))
                                )
                            {
                                //deduct the expense
                                if (ConstructorAssistingObject == null)
                                {
                                    this.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                    // This turns the per-tick charge back into a per-second
                                    // display rate. It shows 0 when the deduction was refused.
                                    HumanConstructor.PerSecondMetalGathered = RealMetalCost / MetalConversionRate;
                                    HumanConstructor.IsFailingToAssist = false;
                                }
                                else
                                {
                                    if (!ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree)
                                    {
                                        ConstructorAssistingObject.UnitData.Player.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                        ConstructorAssistingObject.PerSecondMetalGathered = RealMetalCost / MetalConversionRate;
                                    }
                                    ConstructorAssistingObject.IsFailingToAssist = false;
                                }

                                //accumulate this on top of whatever we may have started with
                                HumanConstructor.SetStoredBuildResources(HumanConstructor.StoredBuildMetal + MetalAmountConsumed, false); //don't bother doing the full udpate, as we'll get it when the unit is done
                            }
                            else
                            {
                                if (ConstructorAssistingObject == null)
                                    HumanConstructor.IsFailingToAssist = true;
                                else
                                    ConstructorAssistingObject.IsFailingToAssist = true;
                            }
                        }
                    }


                    //if we have sufficient resources to build the thing, now see about building it
                    if (HumanConstructor.StoredBuildMetal >= HumanConstructor.NextBuildUnitData.MetalCost && HumanConstructor.NextBuildFGObjectNumber > 0)
                    {
                        //but not so fast!  check for energy
                        if (HumanConstructor.NextBuildUnitData.EnergyUse > 0 && HumanConstructor.NextBuildUnitData.EnergyUse > GetNetEnergyMinusBuffer())
                        {
                            this.IsShortOnEnergy = true;
                            HumanConstructor.IsFailingToAssist = true;
                            //but only if we're not at full health.  there's an optimization in IsFailingToAssist that means we can skip some stuff if the
                            //health is < max.  However, if we are at max, that would be bad!  it would never reset.  so only do it if we're not at max.
                            if (HumanConstructor.Health == HumanConstructor.UnitData.MaxHealth)
                            {
                                foreach (ForegroundObject FgO in HumanConstructor.AssistingObjects)
                                {
                                    FgO.IsFailingToAssist = true;
                                }
                            }
                            continue;
                        }

                        HumanConstructor.PerSecondMetalGathered = Mat.Zero; //reset this, as we will absolutely not have any metal income
                        HumanConstructor.IsFailingToAssist = false; //this is just in case we zipped through assist checks then promptly didn't need to hit them for real

                        //and actually build the thing
                        bool HasDestination = false;
                        int Destination = -1;
                        if (QueueItem.DestinationModuleIndices != null && QueueItem.DestinationModuleIndices.Count > 0)
                            { HasDestination = true; Destination = QueueItem.DestinationModuleIndices[0]; } //here potentially to make sure it was build in a module slot

                        // The object number and the module slot are used up only when the purchase
                        // returns an object. A failed buy keeps both for the next try.
                        if (HumanConstructor.BuyNextItemInQueue(HumanConstructor.NextBuildFGObjectNumber, HumanConstructor.NextBuildUnitData.Immutable.Type, QueueItem.TemplateIndex, Destination) != null)
                        {
                            HumanConstructor.NextBuildFGObjectNumber = -1; //set it back to -1, because we just built one, and need to get a new one
                            if (HasDestination)
                                QueueItem.DestinationModuleIndices.RemoveAt(0);
                        }
                    }
                    if (!HumanConstructor.UnitData.Immutable.IsImmuneToTachyonBeams)
                    {
                        // Building keeps the cloak recharge at least 2 seconds, on the constructor
                        // and on its parent ship, unless the unit is immune to tachyon beams.
                        int CloakingChargeTime = 2;
                        if (CloakingChargeTime > HumanConstructor.CloakingRechargeSeconds)
                            HumanConstructor.CloakingRechargeSeconds = CloakingChargeTime;
                        if (HumanConstructor.ParentShip != null && CloakingChargeTime > HumanConstructor.ParentShip.CloakingRechargeSeconds)
                            HumanConstructor.ParentShip.CloakingRechargeSeconds = CloakingChargeTime;
                    }
                }

                else
                {
                    //since we did deal with assistance, we should mark this as false so that any assistant that we happened earlier to us doesn't
                    //generate a message
                    HumanConstructor.IsFailingToAssist = false;
                    //but only if we're not at full health.  there's an optimization in IsFailingToAssist that means we can skip some stuff if the
                    //health is < max.  However, if we are at max, that would be bad!  it would never reset.  so only do it if we're not at max.
                    if (HumanConstructor.Health == HumanConstructor.UnitData.MaxHealth)
                    {
                        foreach (ForegroundObject FgO in HumanConstructor.AssistingObjects)
                        {
                            FgO.IsFailingToAssist = true;
                        }
                    }
                }
            }
        }

        //now try to complete self-builders.  if any complete their building, they're going to get removed from the list, so step the index back when that happens
        Planet lastPlanet = null;
        for (int i = 0; i < SelfBuilders.Count; i++)
        {
            ForegroundObject SelfBuilder = SelfBuilders[i];
            if (SelfBuilder.AssistingObjects == null)
                SelfBuilder.AssistingObjects = new List<ForegroundObject>();

            // AI self-builders that are moving and were damaged within the last 30 seconds make no
            // progress this tick.
            if (this.Type == PlayerType.AI && SelfBuilder.IsMoving && (SelfBuilder.LastDamagedGameSecond + (SelfBuilder.UnitData.Player.Type != PlayerType.AI ? 6 : 30)) >= Game.Instance.GameSecond)
            {
                continue;
            }
                

            //this is our preemptive cut out for conditions that mean we don't even want to try to start whatever we are trying to continue
            //if a self builder finds itself in this branch, that's just going to make it not build.  but also note that the assisting objects are also marked as "can't do"
            //each and every frame
            if (SelfBuilder.ParalysisSeconds > 0
                || (SelfBuilder.UnitData.BuildMetalPerSecond <= Mat.Zero) //special case for self builders that can't build
                || !SelfBuilder.IsBuyQueueEnabled || !SelfBuilder.HasSupply
                || (SelfBuilder.CurrentPlanet != null
                         && SelfBuilder.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond
                         && SelfBuilder.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0)
                //if this builder is paralyzed, can't build, disabled, doesn't have supply, or is stalled by a recently lost human command station
                )
            { //then just make sure that its assistant is tagged as failing to assist this frame
                SelfBuilder.IsFailingToAssist = true;
                foreach (ForegroundObject FgO in SelfBuilder.AssistingObjects)
                {
                    FgO.IsFailingToAssist = true;
                }
                continue;
            }

            
            //ok, so now check for assistance
            ConstructorAssistingObject = null; //assume no assisting object on this go around
            // A positive rate that rounds down to zero per tick is raised to 1, so slow builders
            // still make progress.
            if (SelfBuilder.UnitData.BuildMetalPerSecond > 0)
            {
                MetalAmountToConsider = SelfBuilder.UnitData.BuildMetalPerSecond * MetalConversionRate;
                if (MetalAmountToConsider <= Mat.Zero)
                    MetalAmountToConsider = FInt.Create(1, false);
            }
            else
                MetalAmountToConsider = Mat.Zero;

            for (int a = -1; a < SelfBuilder.AssistingObjects.Count; a++)
            {
                if (SelfBuilder.StoredBuildMetal >= SelfBuilder.UnitData.MetalCost)
                {
                    break; //we're done with the need for assistance, because we have enough build metal already
                }

                if (a >= 0)
                    ConstructorAssistingObject = SelfBuilder.AssistingObjects[a];
                else
                    ConstructorAssistingObject = null; //after we're done with everything else, give it a stab ourselves

                if (ConstructorAssistingObject != null && !SelfBuilder.UnitData.Immutable.CanReceiveConstructionAssistanceUnderFire
                    && (SelfBuilder.LastDamagedGameSecond + (SelfBuilder.UnitData.Player.Type != PlayerType.AI ? 6 : 30)) >= Game.Instance.GameSecond)
                {
                    ConstructorAssistingObject.IsFailingToAssist = true;
                    continue; //if this unittype disallows construction assistance while under fire, and it's received damage recently, obviously we can't let the assistance happen
                    //note for the future: am also bumping it to 30 when the type is AI, which should largely kill the receipt of boost by the AI while it is
                    //damaged
                }

                if (ConstructorAssistingObject != null)
                {
                    if (!ConstructorAssistingObject.IsBuyQueueEnabled || ConstructorAssistingObject.IsSelfBuilding)
                    {
                        continue; //side case for disabled structures and ones that are currently building
                    }

                    //so if the player in general, or the thing itself, is set to suspend spending
                    if (ConstructorAssistingObject.GetEffectiveShouldSuspendSpendingDueToLowReserves() && !ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree)
                    {
                        ConstructorAssistingObject.IsFailingToAssist = true;
                        continue; //if the thing trying to assist us doesn't have enough resources, skip it, unless that assister doesn't need resources
                    }
                    if (SelfBuilder.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                    {
                        ConstructorAssistingObject.IsFailingToAssist = true;
                        continue; //also skip the assister if we don't have enough resources--it ought to be freeing up for our situation
                    }

                    if (!ConstructorAssistingObject.IsInAssistanceRange)
                    {
                        ConstructorAssistingObject.IsFailingToAssist = true;
                        continue; //if the assister thing is not in range, it can't help
                    }

                    if (ConstructorAssistingObject.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero)
                    {
                        continue; //and if it doesn't have a rate at all, skip it as well.  
                    }

                    ConstructorAssistingObject.IsFailingToAssist = false;
                    MetalAmountConsumed = MetalAmountToConsider * ConstructorAssistingObject.UnitData.Immutable.BuildAssistBoostRate;
                    //if, for some reason, we've messed up the boost rate for a unit, it will end up translating to 0.  So if that happens, and we already calculated it had a construction assist boost rate,
                    //then ignore
                    if (MetalAmountToConsider > Mat.Zero && MetalAmountConsumed <= Mat.Zero)
                        MetalAmountConsumed = FInt.Create(1, false);
                }
                else
                {
                    //before anything else, check to see if the SELFBUILDER is OK with spending production money right now
                    //pausing spending, when it gets there
                    if (SelfBuilder.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                    {
                        SelfBuilder.IsFailingToAssist = true;
                        continue; //also skip the constructor if we don't have enough resources--it ought to be freeing up for our situation
                    }
                        
                    //if it's nothing, the player itself is our "assister", and it's 1X speed
                    MetalAmountConsumed = MetalAmountToConsider;
                }

                // Free-to-build units are left out of the outflow stats, so recycling-type builds
                // do not show up in the graphs.
                if (!SelfBuilder.UnitData.Immutable.IsActuallyFreeToBuild) //just to avoid making the graphs way unreadable, otherwise it would show how much "earnings" recycling a CC would give us
                {
                    if (ConstructorAssistingObject == null)
                    {
                        this.CurrentActualMetalOutPerEvent += MetalAmountConsumed;
                    }
                    else
                    {
                        ConstructorAssistingObject.UnitData.Player.CurrentActualMetalOutPerEvent += MetalAmountConsumed;
                    }
                }

                //don't go over the cap!  if we don't check this, we overconsume our resources and won't pay the full cost
                if (SelfBuilder.StoredBuildMetal + MetalAmountConsumed > SelfBuilder.UnitData.MetalCost)
                    MetalAmountConsumed = SelfBuilder.UnitData.MetalCost - SelfBuilder.StoredBuildMetal;

                //also fix the rare negative case
                if (MetalAmountConsumed < Mat.Zero)
                    MetalAmountConsumed = Mat.Zero;

                // AI players always pass here, and the branch below never charges them metal, so
                // AI self-builders progress for free.
                if ((ConstructorAssistingObject == null && GetCanAffordMetalCost(MetalAmountConsumed))
                    || (ConstructorAssistingObject != null && (ConstructorAssistingObject.UnitData.Player.GetCanAffordMetalCost(MetalAmountConsumed) || ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree))
                    || this.Type == PlayerType.AI
                    )
                {
                    //deduct the expense
                    if (ConstructorAssistingObject == null)
                    {
                        if (this.Type != PlayerType.AI)
                        {
                            if (!SelfBuilder.UnitData.Immutable.IsActuallyFreeToBuild)
                            {
                                this.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                // This uses the requested amount, not the real charge, so the
                                // displayed rate stays the same even when the deduction was
                                // refused.
                                SelfBuilder.PerSecondMetalGathered = MetalAmountConsumed / MetalConversionRate;
                            }
                        }
                        SelfBuilder.IsFailingToAssist = false;
                    }
                    else
                    {
                        if (ConstructorAssistingObject.UnitData.Player.Type != PlayerType.AI)
                        { 
                            if (!SelfBuilder.UnitData.Immutable.IsActuallyFreeToBuild
                                && !ConstructorAssistingObject.UnitData.Immutable.RepairsAndAssistsForFree) //also need to make sure the ASSISTER doesn't claim itself to be repairs and assists for free
                            {
                                ConstructorAssistingObject.UnitData.Player.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                ConstructorAssistingObject.PerSecondMetalGathered = MetalAmountConsumed / MetalConversionRate;
                            }
                        }
                        ConstructorAssistingObject.IsFailingToAssist = false;
                    }

                    //accumulate this on top of whatever we may have started with
                    SelfBuilder.SetStoredBuildResources(SelfBuilder.StoredBuildMetal + MetalAmountConsumed, false); //don't bother doing the full udpate, as we'll get it when the unit is done
                }
                else
                {
                    if (ConstructorAssistingObject == null)
                        SelfBuilder.IsFailingToAssist = true;
                    else
                        ConstructorAssistingObject.IsFailingToAssist = true;
                }
            }


            //if we have sufficient resources to build the thing, now see about building it
            if (SelfBuilder.UnitData.Immutable.IsActuallyInstantBuild || SelfBuilder.StoredBuildMetal >= SelfBuilder.UnitData.MetalCost)
            {
                //remove the structure from the selfbuilder queue
                SelfBuilder.PerSecondMetalGathered = Mat.Zero;
                // Completion sets the unit to full health and clears self-building before it is
                // removed from the list.
                SelfBuilder.SetHealth(SelfBuilder.UnitData.MaxHealth, false, false, false, null);
                SelfBuilder.IsSelfBuilding = false; //but because the self-builder is still around, almost certainly will attempt to build again.  not going to set this as a requeue though--it would be a performance hit, especially in large games.
                SelfBuilder.SetStoredBuildResources(Mat.Zero, false); //Reset the resources 
                //any further build work is going to either fail, or we're expecting to just delete the thing very shortly

                //also turn this off, I think we waste a number of full loops because of it, and we don't seem to need it
                SelfBuilder.IsFailingToAssist = false; 
                //also set this so we know to do an update to our command queue notifiers
                SelfBuilder.IsAIRefreshNeededNonSim = true;


                // The unit is removed from the list before it is re-placed on its planet, so the
                // planet registers it as finished. The index is stepped back so the next entry is
                // not skipped.
                SelfBuilders.RemoveAt(i); //build it, then remove from list
                lastPlanet = SelfBuilder.CurrentPlanet;
                SelfBuilder.SetCurrentPlanet(null, false, true); //need to remove it from the planet
                SelfBuilder.SetCurrentPlanet(lastPlanet, false, true); //now that it's off the selfbuilder list, plop it back

                i--;

                //and then if it built a command station, do capture things
                if (SelfBuilder.CurrentPlanet != null)
                {
                    switch (SelfBuilder.UnitData.Immutable.ShipType)
                    {
                        case ShipType.Command_Station:
                            // Completing a command station hands control of the planet to the
                            // builder's player.
                            SelfBuilder.CurrentPlanet.SetControllingPlayer(SelfBuilder.UnitData.PlayerNumber);

                            //if this is 0 distance from hidden exodian blade, our discovery chance is 100%
                            //if it's 1, it's 66%
                            //if it's 2, it's 50%
                            //if it's 3, it's 33%
                            //otherwise, it's 25%
                            if (SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBlade >= 0
                                && !SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBladeIsKnownToHumans
                                && !SelfBuilder.CurrentPlanet.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture)
                            {
                                SelfBuilder.CurrentPlanet.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture = true;
                                int Chance = 25;
                                switch (SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBlade)
                                { 
                                    case 0: Chance = 100; break;
                                    case 1: Chance = 66; break;
                                    case 2: Chance = 50; break;
                                    case 3: Chance = 33; break;
                                }
                                if (Game.Instance.GameRandomSim.Next(0, 100) < Chance)
                                {
                                    SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBladeIsKnownToHumans = true;
                                    ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("DiscoveredThatPlanetIsXHopsFromExile"), SelfBuilder.CurrentPlanet.Name, SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBlade));
                                }
                            }

                            //if this is the HOME BASE of the hidden exodian blade, that means we just destroyed it
                            //unhide it, and also, create its colonists
                            
                            if (SelfBuilder.CurrentPlanet.DistanceFromHiddenExodianBlade == 0
                                && SelfBuilder.UnitData.Player.Number < (int)PlayerEnum.S0_HumanPlayer)
                            {
                                for (int j = 0; j < Game.Instance.planets.Count; j++)
                                {
                                    Game.Instance.planets[j].DistanceFromHiddenExodianBlade = -1;
                                    Game.Instance.planets[j].DistanceFromHiddenExodianBladeIsKnownToHumans = false;
                                }

                                // The point is drawn on every peer from the simulation random
                                // number generator, even though only the host sends the command,
                                // so the random sequence stays the same on every peer.
                                ZenmevelPoint Spot = Mat.GetRandomPointFromCircleCenter(Game.Instance.GameRandomSim, ZenmevelPoint.ZeroZeroInstance, 30000, 40000, false);
                                if (Game.Instance.IsGameHostNonSim)
                                {
                                    gc = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                    //UI layer sending this request for something in the future given that we're the game host:
                                    // 1: will be fg number pending from host
                                    // 2: type id we'd like to create
                                    // 3: player we'll create for
                                    // 4: planet we'd like to go to
                                    // 5: target x
                                    // 6: target y
                                    // 7: negative 1 * a global type code, so that we can check the classific
                                    gc.Fill(-1, (int)ForegroundObjectType.Human_Ship_Colonist, SelfBuilder.UnitData.Player.Number, SelfBuilder.CurrentPlanet.PlanetNumber, Spot.X, Spot.Y, -1);
                                    Game.Instance.RequestGameCommand(gc);
                                }
                            }

                            //even for previously free CC types, we're going to capture everything nearby, to foil those people playing keepaway with really cheap CC generators
                            foreach (ForegroundObject FgO in SelfBuilder.CurrentPlanet.FgPlayerUnits) 
                            {
                                //if it's a type that's not supposed to be auto-converted, don't do anything

                                if (!FgO.UnitData.Immutable.IsCapturedOnPlanetOwnershipChange)
                                    continue;

                                // Units on the same team are skipped. Other capturable units have
                                // their health lowered to starting health right away, and the host
                                // requests the ownership transfer.
                                if (AreSameTeam(FgO.UnitData.PlayerNumber, SelfBuilder.UnitData.PlayerNumber))
                                    continue; //don't re-convert something that's on the same team already

                                if (FgO.Health > FgO.UnitData.StartingHealth)
                                    FgO.SetHealth(FgO.UnitData.StartingHealth, false, false, false, null); //set it to its starting health, which should be a very low number, so you need to recycle it and send defender forces back ASAP if you don't want the reconquest fucked up

                                if (Game.Instance.IsGameHostNonSim)
                                {
                                    gc = GameCommand.Create(GameCommandType.GiveUnits, false);
                                    gc.Fill(-1, FgO.FGObjectNumber, SelfBuilder.UnitData.PlayerNumber, 1); //don't suppress visual effect; otherwise things get fucky ninja by the Shield Hall Pattern Entity or the like
                                    Game.Instance.RequestGameCommand(gc);
                                }
                            }
                            //furthermore, see if the AIs' junk forces are around.  if they are, effectively have a chance to call them back in capture area range, given that the humans basically just captured an area that's supposed to be theirs
                            if (Game.Instance.GameRandomSim.Next(0, 100) < 50)
                            {
                                foreach (ForegroundObject FgO in SelfBuilder.CurrentPlanet.FgPlayerUnits) //we have to go through them each time, in case people send pre-existing attackers/defenders around
                                {
                                    //if the thing right next to us is an AI and is guarding something, then
                                    //call it back out
                                    if (FgO.UnitData.Player.Type != PlayerType.AI) 
                                        continue;
                                    if (FgO.GuardingObject != null)
                                        FgO.SetGuardingObject(null, true); //don't try to process the destination update, or we may wind up doing a quasi-recursion
                                }
                            }
                            break;
                    }
                }

            }

        }


        //first, all of the separate multirepairs
        foreach (ForegroundObject Repairer in this.Repairers)
        {
            // Repairers that are still under construction or disabled do nothing this tick.
            if (Repairer.IsSelfBuilding || !Repairer.IsBuyQueueEnabled)
            {
                continue;
            }

            if (Repairer.GetEffectiveShouldSuspendSpendingDueToLowReserves() && !Repairer.UnitData.Immutable.RepairsAndAssistsForFree)
            {
                Repairer.IsFailingToAssist = true;
                continue; //if the thing trying to repair doesn't have enough resources, skip it, unless it's free
            }

            //see if it has a multirepairs list, and if so, do those first
            if (Repairer.MultiRepairObjects != null && Repairer.MultiRepairObjects.Count > 0)
            {
                for (int i = 0; i < Repairer.MultiRepairObjects.Count; i++)
                {
                    ForegroundObject multiRepEnt = Repairer.MultiRepairObjects[i];
        
                    if (multiRepEnt.IsSelfBuilding)
                    {
                        continue;
                    }
                    else if (multiRepEnt.Health < multiRepEnt.UnitData.MaxHealth 
                        || multiRepEnt.EngineDamage > 0)
                    {
                        // Multi-repair targets heal only after 6 quiet seconds since their last
                        // damage, or 30 when their owner is AI.
                        if (multiRepEnt.LastDamagedGameSecond + (multiRepEnt.UnitData.Player.Type != PlayerType.AI ? 6 : 30) < Game.Instance.GameSecond)
                        {
                            // AI players and free repairers cost zero metal. Zero cost always
                            // passes the affordability check.
                            MetalAmountConsumed = this.Type == PlayerType.AI || multiRepEnt.UnitData.RepairMetalPerSecond <= 0
                                ? Mat.Zero
                                : multiRepEnt.UnitData.RepairMetalPerSecond * MetalConversionRate * Repairer.UnitData.Immutable.RepairBoostRate;
                            if (Repairer.UnitData.Immutable.RepairsAndAssistsForFree) 
                                MetalAmountConsumed = Mat.Zero;

                            if (multiRepEnt.GetEffectiveShouldSuspendSpendingDueToLowReserves() && MetalAmountConsumed > Mat.Zero)
                            {
                                continue;
                            }

                            if (GetCanAffordMetalCost(MetalAmountConsumed))
                            {
                                // Health gained is the per-second rate times the frame fraction
                                // times the boost, and is at least 1 per tick.
                                int RepairAmount = (multiRepEnt.UnitData.RepairHealthPerSecond * Game.Instance.Options.Performance.PercentOfSecondPerFrame * Repairer.UnitData.Immutable.RepairBoostRate).IntValue;
                                if (RepairAmount < 1)
                                    RepairAmount = 1;

                                multiRepEnt.SetHealth(multiRepEnt.Health + RepairAmount, false, false, false, null);
                                if (multiRepEnt.EngineDamage > 0)
                                {
                                    // Engine repair here is scaled by the frame fraction once,
                                    // through MetalConversionRate.
                                    int EngineRepairAmount = (multiRepEnt.UnitData.SelfEngineRepairPerSecond * Repairer.UnitData.Immutable.RepairBoostRate * MetalConversionRate).IntValue;
                                    if (EngineRepairAmount < 1)
                                        EngineRepairAmount = 1;

                                    multiRepEnt.EngineDamage -= EngineRepairAmount;
                                }

                                if (this.Type != PlayerType.AI)
                                {
                                    this.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                    if (RealMetalCost > Mat.Zero) //just to save some CPU cycles in the command stations
                                    {
                                        // The real per-tick charge is multiplied by the ticks per
                                        // second to give a per-second rate for display.
                                        Repairer.PerSecondMetalGathered = RealMetalCost * Game.Instance.Options.Performance.CyclesPerSecond;
                                        this.CurrentActualMetalOutPerEvent += RealMetalCost;
                                    }
                                }
                            }
                        }
                    }
                    // Targets that are fully healed, not self-building, and have no engine damage
                    // are dropped from the list. The index is stepped back so the next one is not
                    // skipped.
                    if (multiRepEnt.Health >= multiRepEnt.UnitData.MaxHealth 
                        && !multiRepEnt.IsSelfBuilding && multiRepEnt.EngineDamage <= 0) //being its own self builder doing construct jobs, means that building is the most relevant work it has
                    {
                        if (Repairer.UnitData.Player.GalaxySettings.MRSRepairedShipsStayAtMRS
                            && multiRepEnt.UnitData.Immutable.ShipType != ShipType.Force_Field) //never order them around
                            multiRepEnt.SetDestination(Repairer.LocationCenter, false, true);
                            //note that this forces them to now queue in there for a second; that's a price we pay
                        Repairer.MultiRepairObjects.RemoveAt(i);
                        i--;
                    }
                }
            }

            //now singular repairs
            if (Repairer.ObjectToAssist != null && !Repairer.UnitData.Immutable.RepairsAllNearby)
            {
                if (Repairer.ObjectToAssist.IsSelfBuilding)
                {
                    continue; //if one of the modular station parts needs construction still, don't try to repair it first
                }

                // Repair only when the repairer has an engineering range, the target is not
                // remains, the target is in range, it was not damaged recently, and it still has
                // health or engine damage to fix.
                if (!(!(Repairer.UnitData.Immutable.EngineeringRange > 0       //if we don't have an engineering range
                            && Repairer.ObjectToAssist.UnitData.Immutable.ShipType != ShipType.Remains //or we're trying to repair a wreck--this will never be useful
                            && Repairer.IsInAssistanceRange //or if its repair range cuts it off
                          )
                    || (Repairer.ObjectToAssist.LastDamagedGameSecond + (Repairer.UnitData.Player.Type != PlayerType.AI ? 6 : 30)) >= Game.Instance.GameSecond //or if it recently received damage
                    || ((Repairer.ObjectToAssist.Health >= Repairer.ObjectToAssist.UnitData.MaxHealth && Repairer.ObjectToAssist.EngineDamage <=  0)) //or if the thing is already at full health
                    )) //then we don't have to do anything
                {
                    MetalAmountConsumed = this.Type == PlayerType.AI || Repairer.ObjectToAssist.UnitData.RepairMetalPerSecond <= 0
                        ? Mat.Zero
                        : Repairer.ObjectToAssist.UnitData.RepairMetalPerSecond * MetalConversionRate * Repairer.UnitData.Immutable.RepairBoostRate;
                    if (Repairer.UnitData.Immutable.RepairsAndAssistsForFree) 
                        MetalAmountConsumed = Mat.Zero;

                    // Single-target repairs cost half the computed metal.
                    MetalAmountConsumed /= 2; //endless fleets charging out and years-long wars were a little much, cutting our the costs of repairs

                    if (Repairer.ObjectToAssist.GetEffectiveShouldSuspendSpendingDueToLowReserves() && MetalAmountConsumed > Mat.Zero)
                    {
                        continue;
                    }

                    if (GetCanAffordMetalCost(MetalAmountConsumed))
                    {
                        // Health repair needs the same recent-damage, self-building and health
                        // checks again. The outer check also let through targets whose only
                        // problem is engine damage.
                        if ((Repairer.ObjectToAssist.LastDamagedGameSecond + (Repairer.UnitData.Player.Type != PlayerType.AI ? 6 : 30)) < Game.Instance.GameSecond //has to not be recently damaged
                            && !Repairer.ObjectToAssist.IsSelfBuilding //and not a modular object being built
                            && Repairer.ObjectToAssist.Health < Repairer.ObjectToAssist.UnitData.MaxHealth //and has to not be at full health
                            )
                        {
                            int RepairAmount = (Repairer.ObjectToAssist.UnitData.RepairHealthPerSecond * Repairer.UnitData.Immutable.RepairBoostRate * MetalConversionRate).IntValue;
                            if (RepairAmount < 1)
                                RepairAmount = 1;

                            Repairer.ObjectToAssist.SetHealth(Repairer.ObjectToAssist.Health + RepairAmount, false, false, false, null);

                            if (this.Type != PlayerType.AI)
                            {
                                this.DeductMetalCosts(MetalAmountConsumed, out RealMetalCost);
                                if (RealMetalCost > Mat.Zero) //just to save some CPU cycles in the command stations
                                {
                                    Repairer.PerSecondMetalGathered = RealMetalCost * Game.Instance.Options.Performance.CyclesPerSecond;
                                    this.CurrentActualMetalOutPerEvent += RealMetalCost;
                                }
                            }
                        }

                        if (this.Type != PlayerType.AI)
                            Repairer.IsFailingToAssist = false;
                    }

                    //Now the repair for engines
                    if (Repairer.ObjectToAssist.EngineDamage > 0)
                    {
                        // Engine repair here is scaled by the frame fraction once,
                        // through MetalConversionRate, matching the multi-repair engine rate.
                        int EngineRepairAmount = (Repairer.ObjectToAssist.UnitData.SelfEngineRepairPerSecond * Repairer.UnitData.Immutable.RepairBoostRate * MetalConversionRate).IntValue;
                        if (EngineRepairAmount < 1)
                            EngineRepairAmount = 1;

                        Repairer.ObjectToAssist.EngineDamage -= EngineRepairAmount;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the item cannot start now: the ship cap is used up, there is no free
    /// module attachment point, or a warhead-style delay is still running. The out flag marks only
    /// the delay case.
    /// </summary>
    private bool Helper_GetNeedsToSkipBuildItem( 
        BuyQueueItem QueueItem, ForegroundObject constructor,  ForegroundUnitType QueueItemUnitData,
        out bool IsWarheadDelaySkip) //useful for stats though
    {
        IsWarheadDelaySkip = false;

        if (Game.Instance.Options.UseShipCap)
            if (QueueItemUnitData.GetShipCapRemaining(constructor.CurrentPlanet) <= 0)
                return true; //don't build if we're out of ship cap
        if (QueueItemUnitData.Immutable.ShipType == ShipType.ShipModule)
            if (ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(constructor, QueueItem.TypeToBuild, true) <= 0)
                return true; //don't build a module if we don't have one open spot for it

        if (QueueItemUnitData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed > 0
            && this.CannotBuildWarheadFlaggedThingsUntil > Game.Instance.GameSecond)
        {
            IsWarheadDelaySkip = true;
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Non-positive costs are always affordable. A positive cost is affordable when it is no more
    /// than StoredMetal.
    /// </summary>
    private bool GetCanAffordMetalCost(FInt MetalCost)
    {
        if (MetalCost > Mat.Zero && MetalCost > StoredMetal)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// If the player has too little stored metal, nothing is deducted and RealMetalCost is zero. A
    /// zero or negative cost always passes, and a negative cost adds metal back.
    /// </summary>
    private void DeductMetalCosts(FInt MetalCost, out FInt RealMetalCost)
    {
        RealMetalCost = MetalCost;
        if (RealMetalCost > Mat.Zero && RealMetalCost > StoredMetal)
        {
            RealMetalCost = Mat.Zero; //won't actually charge us at all
        }
        else
            StoredMetal -= RealMetalCost;
    }

    public int GetKnowledgeFromPlanet(int PlanetNumber)
    {
        return KnowledgeFromPlanets[PlanetNumber];
    }

    public void SendPlotsToAI()
    {
        if (Type != PlayerType.AI)
            return;

        // The first AI player (number 8) reads FirstAIPlayerPlots and the second (number 9) reads
        // SecondAIPlayerPlots.
        if (Number == (int)PlayerEnum.S0_HumanPlayer)
        {
            for (int i = 0; i < Game.Instance.Options.FirstAIPlayerPlots.Length; i++)
            {
                // The array index is cast to AIPlot, so plot entries must line up with the enum
                // order. Entries below 1 queue nothing.
                if (Game.Instance.Options.FirstAIPlayerPlots[i] >= 1)
                    AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AddPlot,Number, (AIPlot)i, Game.Instance.Options.FirstAIPlayerPlots[i]));
            }
        }
        else if (Number == (int)PlayerEnum.S1_NeinzulQPlayer)
        {
            for (int i = 0; i < Game.Instance.Options.SecondAIPlayerPlots.Length; i++)
            {
                if (Game.Instance.Options.SecondAIPlayerPlots[i] >= 1)
                    AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AddPlot, Number, (AIPlot)i, Game.Instance.Options.SecondAIPlayerPlots[i]));
            }
        }
    }

    public int GetAINumber()
    {
        int AISeenYet = 0;
        // Players are counted in array order, and only AI players raise the count. The first AI
        // gets 1, the second 2, and a non-AI player gets its position among the AIs before it. If
        // this player is not in the array, the result is 0.
        foreach (Player p in Game.Instance.players)
        {
            if (p.Type == PlayerType.AI)
                AISeenYet++;

            if (p == this)
                return AISeenYet;
        }
        return 0;
    }

    public void InitializeAIType(bool SetFromRandoms)
    {
        //This happens here because we don't know all the AIs until the game is loaded, and someone could do a random AI that's trying to match another one
        int AINumber = GetAINumber();
        // GetAINumber is 1-based among AI players, so only the first two AIs get a base name, and
        // any later AI starts with an empty name.
        Name = AINumber == 1 ? Language.AI1 : AINumber == 2 ? Language.AI2 : "";
        // The difficulty is rounded to two places and printed without trailing zeros, so 3.50
        // shows as "3.5" and 7.00 shows as "7".
        Name += " - " + this.AITypeData.Name + " (" + Math.Round(AIDifficulty.ToDoubleNonSim(),2).ToString("0.##") + " " + Language.Current.GetValue("DifficultyAbbr") + ")";

        if (SetFromRandoms)
        {
            bool AnySetToRandom = false;
            List<AIType> FullListOfSetTypes = new List<AIType>();
            for (int a = 0; a < this.AITypeData.AITypes.Count; a++)
            {
                AITypeData DataForRandomChoice = AITypeData.Dictionary[(int)this.AITypeData.AITypes[a]];
                bool AnyChoices = false;
                if (DataForRandomChoice.IsRandom_IncludesEasier || DataForRandomChoice.IsRandom_IncludesModerate || DataForRandomChoice.IsRandom_IncludesHard || DataForRandomChoice.IsRandom_IncludesTechnologist)
                {
                    AITypeData.FillWorkingList(
                        DataForRandomChoice.IsRandom_IncludesEasier, 
                        DataForRandomChoice.IsRandom_IncludesModerate, 
                        DataForRandomChoice.IsRandom_IncludesHard, 
                        DataForRandomChoice.IsRandom_IncludesTechnologist,
                        false, //musa off
                        false, //unlikely off
                        true, //unlikely choice dupe off
                        AINumber == 1); //pre-update game compat
                    AnyChoices = true; //just need this for the check out of the loop a few lines from this point down
                }

                if (AnyChoices)
                {
                    AnySetToRandom = true;
                    //now go pick from that random list

                    List<AIType> ListOfAITypesAlreadyInUse = new List<AIType>();
                    // Types already chosen earlier in this same loop are counted as in use, so one
                    // player does not roll the same random type twice.
                    ListOfAITypesAlreadyInUse.AddRange(FullListOfSetTypes);

                    // The scan stops after the first other AI player, so only that player's types
                    // are added to the in-use list.
                    for (int i = 0; i < Game.Instance.players.Length; i++)
                    {
                        if (i == Number || Game.Instance.players[i].Type != PlayerType.AI)
                            continue;
                        ListOfAITypesAlreadyInUse.AddRange(Game.Instance.players[i].AITypeData.AITypes);
                        break;
                    }
                    // If every entry in the working list is already in use, this loop never ends,
                    // because the list does not shrink and the count check stays true.
                    AIType Candidate = AITypeData.WorkingList[Configuration.NonSimRandom.Next(0, AITypeData.WorkingList.Count)].AITypes[0];
                    while (AITypeData.WorkingList.Count > 0 && ListOfAITypesAlreadyInUse.Contains(Candidate)) //but also don't pick an AI type that is already in use.
                        Candidate = AITypeData.WorkingList[Configuration.NonSimRandom.Next(0, AITypeData.WorkingList.Count)].AITypes[0];

                    FullListOfSetTypes.Add(Candidate);
                }
                else
                {
                    FullListOfSetTypes.Add(DataForRandomChoice.AITypes[0]);
                }
            }
            if (AnySetToRandom)
                this.AITypeData = new AITypeData(FullListOfSetTypes);

            if (Game.Instance.Options.AIMods[(int)AIModifier.RevealRandomAITypes])
            {
                InitializeAIType(false);
            }
        }
    }

    public int GetUnitTypeCount(ForegroundObjectType Type)
    {
        return this.UnitTypeCounts[(int)Type];
    }
}
