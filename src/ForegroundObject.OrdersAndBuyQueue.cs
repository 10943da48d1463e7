  /*
   * Manages a unit's links to other units (assisting, guarding, coordination), its build queue,
   * its destination and wormhole choice, its removal or regeneration, its replication checks and
   * its first setup. Each link is kept on both sides: this unit holds a pointer, and the target
   * holds a list (AssistingObjects, GuardingObjects, CoordinatedShips) that is created when first
   * needed and kept free of duplicates. Most changes set IsAIRefreshNeededNonSim, and changes seen
   * in the UI also flag a redraw when the unit is selected. The build queue methods keep
   * NextBuildType in step with the queue's front item. InitializeDependentVariables must resolve
   * UnitData first, because every later step reads it.
   */
  using System;
  using UnityEngine;
  using System.IO;
  using System.Collections.Generic;
  using System.Xml.Schema;
  using System.Xml.Serialization;

  public partial class ForegroundObject
  {//FGO
    /// <summary>
    /// Links this unit to a target it should assist, or unlinks it when Target is null. On a
    /// rejected target it returns early, and the current link stays as it was.
    /// </summary>
    public void SetObjectToAssist(ForegroundObject Target, String Source, bool SetByPlayer = false)
    {
      // Same target: nothing changes, so the status flags set at the end are not reset.
      if (objectToAssist == Target) return;
      // A unit that others are assisting cannot assist anyone itself. Target is forced to null
      // here, so the code below only drops the current link.
      if (AssistingObjects != null && AssistingObjects.Count > 0)
        Target = null;
      if (Target != null)
      {
        // Rejects a target that is busy assisting a damaged unit, unless it is self-building. Also
        // rejects one that cannot be repaired, is not self-building and has no build queue to help
        // with.
        if ((Target.ObjectToAssist != null
            && Target.ObjectToAssist.Health < Target.ObjectToAssist.UnitData.MaxHealth
            && !Target.IsSelfBuilding)
          || (!Target.UnitData.CanBeRepaired && !Target.IsSelfBuilding && !Target.HasAssistableBuildQueue)
            )
          return;
      }
      // Units that repair everything nearby never take a single target. This returns before the
      // old link is dropped.
      if (UnitData.Immutable.RepairsAllNearby) return;
      // Drops this unit from the old target's list before linking the new one, so it never sits in
      // two AssistingObjects lists at once.
      if (objectToAssist != null && objectToAssist.AssistingObjects != null
          && objectToAssist.AssistingObjects.Contains(this))
        objectToAssist.AssistingObjects.Remove(this);
      if (Target != null && Target.AssistingObjects == null)
        Target.AssistingObjects = new List<ForegroundObject>();
      objectToAssist = Target;
      if (objectToAssist != null && !objectToAssist.AssistingObjects.Contains(this))
        objectToAssist.AssistingObjects.Add(this);
      // A new or cleared link starts out marked as failing and not yet in range.
      IsFailingToAssist = true;
      IsInAssistanceRange = false;
      ObjectToAssistSetByPlayer = SetByPlayer;
    }

    /// <summary>
    /// Finds a usable Neinzul regenerator, first on the current planet and then on each linked
    /// planet in order, and issues a command toward the first match.
    /// </summary>
    public void FindNeinzulRegenerator()
    {
      ForegroundObject target = null;


      List<ForegroundObject> regenerators;
      // -1 stands for the current planet's rollup list. The values 0 and up index
      // CurrentPlanet.LinkedPlanets, where the list comes from this unit's team units.
      int startingI = -1;
      for (; startingI < CurrentPlanet.LinkedPlanets.Count; startingI++)
      {
        if (startingI == -1)
          regenerators = CurrentRollup.AlliedNeinzulRegenerators;
        else
          regenerators = CurrentPlanet.LinkedPlanets[startingI].
            TeamUnits[Player.PlayerToTeam(UnitData.PlayerNumber, false)].AlliedNeinzulRegenerators;
        // A single candidate is used only if it is alive, not being removed, not self-building,
        // enabled, supplied, and has transport room left.
        if (regenerators.Count == 1)
        {
          target = regenerators[0];
          if (target != null &&
              (target.Health <= 0 || target.ToBeRemoved || target.IsSelfBuilding
              || !target.IsBuyQueueEnabled || !target.HasSupply
              || (target.TransportObjects != null &&
              target.TransportObjects.Count >= target.UnitData.Immutable.TransportCapacity)))
          {//can't use one of these
            target = null;
          }
        }
        else if (regenerators.Count > 0)
        {
          // With several candidates, unusable ones are skipped, and each usable one has its
          // approximate distance stored in WorkingDistance. The target is the first usable one in
          // list order.
          foreach (ForegroundObject fg in regenerators)
          {
            if (fg.Health <= 0 || fg.ToBeRemoved || fg.IsSelfBuilding
              || !fg.IsBuyQueueEnabled || !fg.HasSupply
              || (fg.TransportObjects != null &&
              fg.TransportObjects.Count >= fg.UnitData.Immutable.TransportCapacity))
            {//can't use one of these
              continue;
            }
            fg.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fg.LocationCenter, -1);
            if (target == null)
              target = fg;
          }
        }
        // Breaking keeps startingI at the list where the match was found, which the code below
        // relies on.
        if (target != null)
        {//we found one, so don't need to do anything further with this; just escape
          break;
        }
      }

      if (target != null)
      {
        // A match on a linked planet issues a Wormhole command to that planet, not to the
        // regenerator itself. A match on the current planet issues an Attack command aimed at the
        // regenerator's FGObjectNumber.
        if (startingI != -1)
        {
          if (startingI < CurrentPlanet.LinkedPlanets.Count)
          {
            ClearCommands(true, true, false, false);
            UnitCommand command = UnitCommand.Create();
            command.Fill(UnitCommandType.Wormhole, CurrentPlanet.LinkedPlanets[startingI].PlanetNumber, 0, 0, 0);
            AddCommand(command, true, false);
          }
        }
        else
        {
          ClearCommands(true, true, false, false);
          UnitCommand command = UnitCommand.Create();
          command.Fill(UnitCommandType.Attack, target.FGObjectNumber, 0, 0, 0);
          AddCommand(command, true, false);
        }
      }
    }

    /// <summary>
    /// Returns the wormhole this unit should head for when its front command is an executed
    /// Wormhole order, or null. Null is also returned for any command of another type.
    /// </summary>
    private OtherObject CalcOtherObjectToMoveTowards()
    {
      if (CurrentPlanet == null) return null;
      if (CurrentCommands == null || CurrentCommands.Count <= 0) return null;
      UnitCommand command = CurrentCommands[0];
      if (command == null) return null;
      if (command.Type != UnitCommandType.Wormhole) return null;
      if (IsWaitingAtFocalPoint) return null;
      if (!command.HasBeenExecuted) return null;
      // An order whose target planet is the current one, or missing, is finished, so it is
      // dropped.
      if (command.TargetPlanet == CurrentPlanet || command.TargetPlanet == null)
      {
        RemoveCommand(command); //that order is done!
        return null;
      }
      OtherObject otherObject = GetWormholeToPlanet(command.TargetPlanet);
      // The order is also dropped when no wormhole to the target exists on this planet.
      if (otherObject == null || otherObject.CurrentPlanet != CurrentPlanet)
      {//probably destroyed
        RemoveCommand(command); //that order is done!
        return null;
      }
      // If an active enemy strong force field covers the wormhole, this returns null but keeps the
      // order. The unit then waits rather than passing through.
      if (CurrentRollup != null && !UnitData.Immutable.CanMoveThroughForcefields)
      {
        List<ForegroundObject> forcefields = CurrentRollup.EnemyStrongForceFields;
        for (int i = 0; i < forcefields.Count; i++)
        {
          ForegroundObject forceField = forcefields[i];
          if (!forceField.IsForceFieldOn) continue;
          if (Mat.ApproxDistanceBetweenPointsFast(forceField.LocationCenter, otherObject.LocationCenter,
            forceField.CurrentForceFieldRadius) <= forceField.CurrentForceFieldRadius)
          {//going in might jump us into an unpleasant surprise.
            return null;
          }
        }
      }
      // A free-roaming non-AI unit in Normal status that has something to kill or assist stays put
      // when the galaxy setting for multi-planet patrol is on. Its wormhole order is kept.
      if (IsFreeRoaming && (ObjectToKill != null || ObjectToAssist != null)
        && otherObject != null
        && UnitData.Player.Type != PlayerType.AI && this.ActionStatus == ActionStatus.Normal &&
        UnitData.Player.GalaxySettings.MakeMultiPlanetFRDPatrol)
      {
        return null;
      }
      return otherObject;
    }

    /// <summary>
    /// Returns null when the unit is not on a planet. Otherwise it asks the current planet.
    /// </summary>
    public OtherObject GetWormholeToPlanet(Planet TargetPlanet)
    {
      if (CurrentPlanet == null) return null;
      return CurrentPlanet.GetWormholeToPlanet(TargetPlanet);
    }


    /// <summary>
    /// Sets the unit this one guards, keeps both guard lists in step, and handles the exo-shield
    /// link.
    /// </summary>
    public void SetGuardingObject(ForegroundObject ObjectToGuard, bool CanCauseGuardiansToStopGuarding)
    {
      if (GuardingObject == ObjectToGuard)
        return;
      // While the guarded unit is also the coordinator, this method changes nothing.
      // RemoveFromCoordination clears CoordinatingShip before calling here for that reason.
      if (CoordinatingShip != null && CoordinatingShip == GuardingObject)
        return; //never do anything if the CoordinatingShip is the guard; CoordinatingShip takes complete priority

      // Guardians and AI sentinels keep their guard post when asked to clear it, unless the caller
      // allows it.
      if (!CanCauseGuardiansToStopGuarding && ObjectToGuard == null)
      {
        if (UnitData.Immutable.ShipType == ShipType.Guardian
            || UnitData.Immutable.ShipType == ShipType.AISentinel)
          return;
      }

      if (ObjectToGuard != null)
      {
        // Special-forces rally and command posts are never guarded. A mobile unit switches to
        // SpecialForces AI instead, and an immobile one does nothing. In both cases GuardingObject
        // stays as it was.
        switch (ObjectToGuard.UnitData.Immutable.Type)
        {
          case ForegroundObjectType.SpecialForcesCommandPost:
          case ForegroundObjectType.AIGuardianSpecialForcesRally:
          case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
          case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
          case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
          case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
          case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
            {
              if (UnitData.MoveSpeed > 0)
              {
                //if we are able to move, use special forces AI
                AIBehaviorType = AIBehaviorType.SpecialForces;
                IsAIRefreshNeededNonSim = true;
              }
              return;
            }
        }
      }

      // The CanGuard check comes after the special-forces branch, so units that cannot guard can
      // still switch to special forces.
      if (!UnitData.Immutable.CanGuard) return;

      if (GuardingObject != null)
      {
        if (GuardingObject.GuardingObjects != null && GuardingObject.GuardingObjects.Contains(this))
          GuardingObject.GuardingObjects.Remove(this);
        // Leaving a unit also releases its exo-shield slot if this unit held it.
        if (GuardingObject.CurrentExoShield == this)
        {
          GuardingObject.CurrentExoShield = null;
        }
      }
      GuardingObject = ObjectToGuard;
      if (GuardingObject != null)
      {
        if (GuardingObject.GuardingObjects == null)
          GuardingObject.GuardingObjects = new List<ForegroundObject>();

        if (!GuardingObject.GuardingObjects.Contains(this))
          GuardingObject.GuardingObjects.Add(this); 
        // This unit becomes the guarded unit's exo shield when its ExoShieldShipType matches that
        // unit's ship type.
        if (UnitData.Immutable.ExoShieldShipType == GuardingObject.UnitData.Immutable.ShipType)
        {
          GuardingObject.CurrentExoShield = this;
        }
      }
      IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Makes Coordinator both the guarded unit and the coordinating ship, and adds this unit to the
    /// coordinator's CoordinatedShips.
    /// </summary>
    public void AssignToCoordinator(ForegroundObject Coordinator)
    {
      if (GuardingObject == Coordinator && CoordinatingShip == Coordinator)
        return;
      if (CoordinatingShip != null && CoordinatingShip == GuardingObject)
        return; //never do anything if the CoordinatingShip is the guard; CoordinatingShip takes complete priority
      // SetGuardingObject must run before CoordinatingShip is set. Once the two are equal,
      // SetGuardingObject returns at once and would skip the guard link.
      SetGuardingObject(Coordinator, true);
      CoordinatingShip = Coordinator;
      if (CoordinatingShip != null)
      {
        if (CoordinatingShip.CoordinatedShips == null)
          CoordinatingShip.CoordinatedShips = new List<ForegroundObject>();
        if (!CoordinatingShip.CoordinatedShips.Contains(this))
          CoordinatingShip.CoordinatedShips.Add(this);
        CoordinatingShip.IsAIRefreshNeededNonSim = true;
      }
      IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Undoes AssignToCoordinator, and both units are flagged for an AI refresh.
    /// </summary>
    public void RemoveFromCoordination()
    {
      if (CoordinatingShip == null) return;
      if (CoordinatingShip.CoordinatedShips.Contains(this))
        CoordinatingShip.CoordinatedShips.Remove(this);
      CoordinatingShip.IsAIRefreshNeededNonSim = true;
      // CoordinatingShip is cleared before SetGuardingObject(null) runs, or that call would hit
      // the coordinator check and return without clearing the guard.
      CoordinatingShip = null;
      IsAIRefreshNeededNonSim = true;
      SetGuardingObject(null, true);
    }

    public ForegroundObjectType NextBuildType
    {
      get { return nextBuildType; }
      // When the value changes, the cached build image and unit data are rebuilt. For None, both
      // stay null.
      set
      {
        if (nextBuildType == value)
          return;
        nextBuildType = value;
        BuildImage = null;
        NextBuildUnitData = null;
        IsAIRefreshNeededNonSim = true;
        if (value != ForegroundObjectType.None)
        {
          // The image path is built from the type name, as "Ships/<type>/1".
          BuildImage = Game.Instance.GetGameImage("Ships/" + value + "/1", TextureWrapMode.Clamp);
          NextBuildUnitData = UnitData.Player.UnitTypes[(int)value];
        }
        if (IsSelectedNonSim)
        {
          Game.Instance.SelectedChangedNonSim = true;
          Game.IsThereAnyReasonToDrawAFrameRightNow = true;
        }
      }
    }

    /// <summary>
    /// Turning a force field on asks nearby allied units to recheck their protection. Turning it
    /// off only stores the flag here.
    /// </summary>
    public void SetIsForceFieldOn(bool NewValue)
    {
      if (IsForceFieldOn == NewValue)
        return;
      IsForceFieldOn = NewValue;
      if (IsForceFieldOn)
      {
        if (CurrentPlanet != null)
        {
          int r = CurrentForceFieldRadius;
          for (int i = 0; i < CurrentPlanet.FgPlayerUnits.Count; i++)
          {
            ForegroundObject o = CurrentPlanet.FgPlayerUnits[i];
            // Skips units on other teams, units already under a force field, minor factions
            // hostile to all, and units already marked to recheck.
            if (!Player.AreSameTeam(o.UnitData.PlayerNumber, UnitData.PlayerNumber))
              continue;
            if (o.ProtectingForceField != null || o.ProtectingHumanOnlyAttackReducingForceField != null)
              continue;
            if (o.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll)
              continue;
            if (o.NeedsToRetryProtectionsRegardlessOfPerformanceImpact)
              continue; //it's already going to happen

            //do a basic computation that lets us know how close it has to be
            if (Mat.VeryBasicWrongRange(LocationCenter, o.LocationCenter) >
              r + o.UnitData.Immutable.LoneUnitRadius)
              continue; //too far away for there even to be the possibility of protection

            // The rough distance test with the threshold r + LoneUnitRadius only filters out units
            // that are surely too far. The flag lets the precise check happen later.
            o.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
          }
        }
      }
    }

    public bool IsBuyQueueEnabled
    {
      get
      {
        // A ship module reports disabled whenever its parent is disabled. The setter still stores
        // only the module's own flag.
        if (UnitData.Immutable.ShipType == ShipType.ShipModule)
        {
          if (ParentShip != null && !ParentShip.IsBuyQueueEnabled)
            return false; //we are a slave to the parent
        }
        return isBuyQueueEnabled;
      }
      set
      {
        if (value == isBuyQueueEnabled) return;
        isBuyQueueEnabled = value;
        IsAIRefreshNeededNonSim = true;
        // For non-AI players, disabled units are kept in HumanLowPower. Enabling removes the unit
        // and disabling adds it, without duplicates.
        if (UnitData.Player.Type != PlayerType.AI)
        {
          if (isBuyQueueEnabled)
          {
            if (UnitData.Player.HumanLowPower.Contains(this))
              UnitData.Player.HumanLowPower.Remove(this);
          }
          else
          {
            if (!UnitData.Player.HumanLowPower.Contains(this))
              UnitData.Player.HumanLowPower.Add(this);
          }
        }
      }
    }

    /// <summary>
    /// Changes how many of a type and template are scheduled, adding, topping up or removing the
    /// matching queue entry.
    /// </summary>
    public void AdjustBuyQueue(ForegroundObjectType TargetType, int AdjustmentAmount, int TemplateIndex, List<int> DestinationModuleIndices)
    {
      if (IsSelectedNonSim)
      {
        Game.Instance.SelectedChangedNonSim = true;
        Game.IsThereAnyReasonToDrawAFrameRightNow = true;
      }

      if (BuyQueue == null)
        BuyQueue = new List<BuyQueueItem>();

      BuyQueueItem targetItem = null;
      // The match needs both TypeToBuild and TemplateIndex, so the same type under different
      // templates gets separate entries.
      foreach (BuyQueueItem item in BuyQueue)
      {
        if (item.TypeToBuild == TargetType && item.TemplateIndex == TemplateIndex)
        {
          targetItem = item;
          break;
        }
      }

      if (targetItem == null)
      {
        // A negative amount for an entry that does not exist, or a queue already holding 16
        // entries, is rejected. The buzz sound plays only for the player this process shows the UI
        // for.
        if (AdjustmentAmount < 0 || BuyQueue.Count >= 16)
        {
          if (UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            Game.Instance.PlaySound("Buzz", SoundType.Interface);
          return; //nothing to build or remove
        }
        targetItem = new BuyQueueItem(this, AdjustmentAmount, 0, TargetType, TemplateIndex, DestinationModuleIndices);
        BuyQueue.Add(targetItem);
      }
      else
      {
        // The amount is added to the count. For example, 3 scheduled with an adjustment of -5
        // gives -2, which is at most 0, so the entry is removed.
        targetItem.NumberScheduled += AdjustmentAmount;
        if (targetItem.NumberScheduled <= 0)
          BuyQueue.Remove(targetItem);
        else
        {
          if (DestinationModuleIndices != null)
          {
            //adding more modules to this
            if (targetItem.DestinationModuleIndices == null)
            {//simple case: no special rules
              // The entry keeps a reference to the caller's list itself.
              targetItem.DestinationModuleIndices = DestinationModuleIndices;
            }
            else
            {//slightly harder case: add to this rule
              // Merges the indices without duplicates. An existing [1,2] plus a new [2,4] gives
              // [1,2,4].
              for (int i = 0; i < DestinationModuleIndices.Count; i++)
                if (!targetItem.DestinationModuleIndices.Contains(DestinationModuleIndices[i]))
                  targetItem.DestinationModuleIndices.Add(DestinationModuleIndices[i]);
            }
          }
        }
      }
    }

    /// <summary>
    /// Called after a build from the queue. It counts the build on the front entry and rotates or
    /// removes that entry.
    /// </summary>
    public void AfterBuyQueueBuild(bool ForceNextType, bool IsWarheadDelaySkip)
    {
      ForegroundObjectType currentType = NextBuildType;
      // NextBuildType is reset before any check, so it is None even when the method returns early.
      NextBuildType = ForegroundObjectType.None;
      if (BuyQueue == null || BuyQueue.Count == 0)
        return;

      BuyQueueItem queue = BuyQueue[0];
      // The front entry must match the type just built, unless ForceNextType is set.
      if (queue.TypeToBuild != currentType && !ForceNextType)
        return; //error state?
      //else we're done and can remove this item
      if (!IsWarheadDelaySkip)
        ++queue.NumberBuilt;
      // For example, with 2 scheduled, the second build makes NumberBuilt 2, and the entry leaves
      // the front. ForceNextType removes it at once.
      if (queue.NumberBuilt >= queue.NumberScheduled || ForceNextType)
      {
        BuyQueue.RemoveAt(0);
        // A looping queue sends the finished entry to the back with its count reset. A warhead
        // delay skip also sends it to the back, but keeps the count, since the skip did not add to
        // it.
        if (IsBuyQueueLooping)
        {
          queue.NumberBuilt = 0;
          BuyQueue.Add(queue);
        }
        else if (IsWarheadDelaySkip)
        {
          BuyQueue.Add(queue);
        }
      }

      if (IsSelectedNonSim)
      {
        Game.Instance.SelectedChangedNonSim = true;
        Game.IsThereAnyReasonToDrawAFrameRightNow = true;
      }
    }

    /// <summary>
    /// Uses template index -1 for the type.
    /// </summary>
    public void AdjustBuyQueuePosition(ForegroundObjectType TargetType, bool SendToFront)
    {
      AdjustBuyQueuePosition(TargetType, SendToFront, -1);
    }
    /// <summary>
    /// Moves a queue entry to the front or the back, refunding the stored metal of whatever leaves
    /// the front.
    /// </summary>
    public void AdjustBuyQueuePosition(ForegroundObjectType TargetType, bool SendToFront, int TemplateIndex)
    {
      if (IsSelectedNonSim)
      {
        Game.Instance.SelectedChangedNonSim = true;
        Game.IsThereAnyReasonToDrawAFrameRightNow = true;
      }
      if (BuyQueue == null)
        return; //how did we get here?
      if (BuyQueue.Count < 1)
        return; //how did we get here?

      BuyQueueItem targetItem = null;
      int queueIndex = 0;
      //find the one we're looking for
      foreach (BuyQueueItem item in BuyQueue)
      {
        if (item.TypeToBuild == TargetType && item.TemplateIndex == TemplateIndex)
        {
          targetItem = item;
          break;
        }
        ++queueIndex;
      }

      if (targetItem == null)
        return; //how did we get here?
      // An entry already at the front cannot be sent to the front.
      if (SendToFront && queueIndex == 0)
        return; //you can't send to front the front
      // The refund covers whichever entry stops being first. Sending to the front displaces the
      // current front entry. Sending the front entry to the back displaces that entry itself.
      // Moving any other entry to the back leaves the front alone, so nothing is refunded.
      BuyQueueItem returnToPlayer = null;
      if (SendToFront)
        returnToPlayer = BuyQueue[0];
      else //look at the back of the queue
        if (queueIndex == 0)
          returnToPlayer = targetItem;

      if (returnToPlayer != null)
      {
        // Costs for that type are returned using StoredBuildMetal, and the stored metal is then
        // zeroed.
        DatabaseContent.FgPrototypes[(int)returnToPlayer.TypeToBuild].UnitData.ReturnCostsToPlayer(UnitData.Player, StoredBuildMetal);
        SetStoredBuildResources(Mat.Zero, false);
      }

      BuyQueue.RemoveAt(queueIndex);
      if (SendToFront)
        BuyQueue.Insert(0, targetItem); //front
      else
        BuyQueue.Add(targetItem); //back

      // NextBuildType follows the new front entry, and the setter ignores it if the type is
      // unchanged.
      NextBuildType = BuyQueue[0].TypeToBuild;
    }

    /// <summary>
    /// Metal for Warheads or Metal for the next unit built by the player.
    /// </summary>
    public FInt StoredBuildMetal { get { return storedBuildMetal; } } //just pass through on this and provide set thru other method

    /// <summary>
    /// Stores build metal. For a self-building object, it also sets health to match the share of
    /// MetalCost stored so far.
    /// </summary>
    public void SetStoredBuildResources(FInt Metal, bool IsSetDownFromDamage)
    {
      storedBuildMetal = Metal;
      if (IsSelfBuilding)
      {//a warhead
        // Zero or negative MetalCost counts as complete. For example, MetalCost 1000 with 250
        // stored gives 0.25, and with MaxHealth 4000 health becomes 1000.
        FInt percent = UnitData.MetalCost <= 0 ? Mat.One : 
          storedBuildMetal >= UnitData.MetalCost ? Mat.One :
          storedBuildMetal / UnitData.MetalCost;
        if (percent >= Mat.One)
          health = UnitData.MaxHealth;
        else
          health = (percent * UnitData.MaxHealth).IntValue;
        // Build progress never leaves health at 0. Only a set-down caused by damage may do that.
        if (!IsSetDownFromDamage)
        {
          if (health <= 0)
            health = 1;
        }
        HealthCalculations();
      }
    }

    /// <summary>
    /// Engine damage lowers move speed in proportion.
    /// </summary>
    public int EngineDamage
    {
      get { return engineDamage; }
      set
      {
        //only do changes, to save cycles
        if (engineDamage == value)
          return;
        //don't let ships without movement have any health changes
        if (UnitData.MoveSpeed <= 0)
          return;
        // Immobile units and units with infinite engine health ignore engine damage completely.
        if (UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
          return;
        engineDamage = value;
        if (engineDamage > 0)
        {
          // Damage is capped at EngineHealth. For example, EngineHealth 200 and damage 50 give
          // 0.75 remaining, and with MoveSpeed 400, damagedMoveSpeed becomes 300.
          if (engineDamage > UnitData.EngineHealth)
            engineDamage = UnitData.EngineHealth;
          EngineHealthRemaining = (Mat.One - (FInt)engineDamage / (FInt)UnitData.EngineHealth);
          damagedMoveSpeed = (EngineHealthRemaining * UnitData.MoveSpeed).IntValue;
        }
        else
        {
          // Negative damage is clamped to 0. No damage gives full health remaining and a
          // damagedMoveSpeed of 0.
          if (engineDamage < 0)
            engineDamage = 0;
          EngineHealthRemaining = Mat.One;
          damagedMoveSpeed = 0;
        }
        IsAIRefreshNeededNonSim = true;
      }
    }

    /// <summary>
    /// Reports whether a slower group member is holding this unit back, for display only. A slowest
    /// speed of 0 means there is no such limit.
    /// </summary>
    public bool GetIsGroupMovingForOnlyDisplay()
    {
      // When boosted above its base speed, only the boostable group speed counts. When not
      // boosted, the boostable speed counts unless the unit is immune to boosting, and the
      // non-boostable speed always counts.
      if (EffectiveMoveSpeed > UnitData.MoveSpeed)
      {//boosted
        if (SlowestBoostableGroupMoveSpeed > 0 && SlowestBoostableGroupMoveSpeed < UnitData.MoveSpeed)
          return true;
      }
      else
      {//not boosted
        if (!UnitData.Immutable.ImmuneToSpeedBoosting)
        {
          if (SlowestBoostableGroupMoveSpeed > 0 && SlowestBoostableGroupMoveSpeed < UnitData.MoveSpeed)
            return true;
        }
        if (SlowestNonBoostableGroupMoveSpeed > 0 && SlowestNonBoostableGroupMoveSpeed < UnitData.MoveSpeed)
          return true;
      }
      return false;
    }


    /// <summary>
    /// Either regenerates the unit at an allied regenerator and returns with ToBeRemoved still
    /// false, or tears down its links and marks it for removal.
    /// </summary>
    public void SetToBeRemoved(bool CanBeRegenerated)
    {
      if (ToBeRemoved) return;
      int who, how;
      // Regeneration needs a mobile, non-module, regenerable unit in Normal status on a planet
      // with allied regenerators, and an AI behavior that allows it.
      if (CanBeRegenerated && CurrentRollup != null && CurrentRollup.AlliedRegenerators.Count > 0
          && CurrentPlanet != null && UnitData.MoveSpeed > 0
          && UnitData.Immutable.ShipType != ShipType.ShipModule
          && UnitData.CanBeRegenerated
        && this.ActionStatus == ActionStatus.Normal
        && AIBehaviorTypeExtensionMethods.GetAllowsRegeneration(AIBehaviorType))
      {
        //has cargo or tractors, so we can't regenerate
        if ((TransportObjects != null && TransportObjects.Count > 0) ||
            (TractorBeamObjects != null && TractorBeamObjects.Count > 0)
            || OtherObject.GetHasTargetTakenCriticalReclamationDamage(this, out who, out how)
            )
          ToBeRegeneratedOnAnotherPlanet = false;
        else
        {
          ForegroundObject targetRegenerator = null;
          for (int i = 0; i < CurrentRollup.AlliedRegenerators.Count; i++)
          {
            ForegroundObject r = CurrentRollup.AlliedRegenerators[i];
            // A regenerator must be enabled, supplied and alive. Regenerators that die on use only
            // serve triangle or bonus fleet ships.
            if (!r.IsBuyQueueEnabled || !r.HasSupply) continue;
            //It shouldn't be dead
            if (r.Health <= 0) continue;
            if (r.UnitData.Immutable.AlwaysDiesWhenProvidingRegeneration)
            {
              if (!UnitData.Immutable.IsTriangleOrBonusFleetShip)
                continue;
            }
            else
            {
              //it should be extra health
              if (r.Health <= UnitData.MaxHealth) continue;
              //It shouldn't go below its min for regeneration after giving this other unit regens
              if (r.Health - UnitData.MaxHealth < r.UnitData.Immutable.MinRegenerationHealth)
                continue;
            }
            //find the highest health one
            if (targetRegenerator == null)
              targetRegenerator = r;
            else if (r.Health > targetRegenerator.Health)
              targetRegenerator = r;
            //Sacrifice regenerators have priority
            else if (r.UnitData.Immutable.AlwaysDiesWhenProvidingRegeneration
                     && !targetRegenerator.UnitData.Immutable.AlwaysDiesWhenProvidingRegeneration)
              targetRegenerator = r;
          }
          if (targetRegenerator != null)
          {
            // An AI unit, other than a minor faction, facing no enemy military non-mines costs its
            // regenerator nothing. It also keeps its guard and is not sent to another planet.
            bool noRegenMonumentBecauseOfAIIsInvincible = false;
            if (UnitData.Player.Type == PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction
                && CurrentRollup.EnemyMilitaryNonMines.Count == 0
              )
            {
              noRegenMonumentBecauseOfAIIsInvincible = true;
            }
            
            // The unit is restored to full. A regenerator that dies on use is set to 0 health, and
            // any other loses this unit's MaxHealth unless it is not being charged.
            ArmorDamage = 0;
            EngineDamage = 0;
            SetHealth(UnitData.MaxHealth, false, false, false, null);
            if (targetRegenerator.UnitData.Immutable.AlwaysDiesWhenProvidingRegeneration)
              targetRegenerator.SetHealth(0, false, false, false, null);
            else if (!noRegenMonumentBecauseOfAIIsInvincible)
              targetRegenerator.SetHealth(targetRegenerator.Health - UnitData.MaxHealth, false, false, false, null);
            // Tractor links are released both ways before the unit moves.
            if (HeldByTractorBeam != null)
              HeldByTractorBeam.RemoveTractorBeamObject(this);
            if (TractorBeamObjects != null)
            {
              while (TractorBeamObjects.Count > 0)
                RemoveTractorBeamObject(TractorBeamObjects[0]);
            }

            bool hasCommandStationBackup = false;

            if (UnitData.Player.Type == PlayerType.AI && UnitData.Player.CommandStations.Count > 0 &&
              !noRegenMonumentBecauseOfAIIsInvincible)
            {
              hasCommandStationBackup = true;
            }

            // An AI player that still has command stations marks the unit for regeneration
            // elsewhere. Otherwise, the unit moves to the regenerator's location.
            if (hasCommandStationBackup)
              ToBeRegeneratedOnAnotherPlanet = true;
            else
              LocationCenter = targetRegenerator.LocationCenter;

            IsSettledAtLocation = false;
            if (!noRegenMonumentBecauseOfAIIsInvincible)
              //we are regenerating, so stop guarding
              if (GuardingObject != null)
              {
                // A guard that is also the coordinator is released through RemoveFromCoordination,
                // so the coordinator's list is updated too.
                if (CoordinatingShip == GuardingObject)
                  RemoveFromCoordination();
                else
                  SetGuardingObject(null, true);
              }
            return;
          }
        }
      }

      // Teardown detaches the unit from aggregate targeting, lowering the source's subscriber
      // count, and from its far-zoom icon group. The group's leader uses separate handling.
      if (IsPotentialLeaderInThisAggregateTargettingList != null)
      {
        IsPotentialLeaderInThisAggregateTargettingList.EnsureRemoved(this);
        IsPotentialLeaderInThisAggregateTargettingList = null;
      }
      if (AggregateTargettingDataSource != null)
      {
        AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
        AggregateTargettingDataSource = null;
      }
      if (WorkingIconGroup != null)
      {
        if (WorkingIconGroup.FirstFGObject == this)
          FarZoomIconCombination.HandleRemovalOfGroupLeader(this);
        else
          FarZoomIconCombination.HandleRemovalOfGroupNonLeader(this);
      }

      //if we die, and our per-player foldouts were the only foldouts of a given type, then
      //we shouldn't hang around anymore
      if (UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Count > 0 && CurrentPlanet != null)
      {
        // Kills every foldout on the current planet whose type matches one of this unit's
        // per-player captured foldout types.
        foreach (Pair<TechType,ForegroundObjectType> pair in UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured)
        {
        foreach (ForegroundObject o in CurrentPlanet.FgFoldouts)
        {
          if (o.UnitData.Immutable.Type == pair.RightItem)
            o.Die(DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null);
          }
        }
      }
      if (UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace != ForegroundObjectType.None
          && CurrentPlanet != null)
      {
        foreach (ForegroundObject o in CurrentPlanet.FgFoldouts)
        {
          if (o.UnitData.Immutable.Type == UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace)
            o.Die(DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null);
        }
      }



      // Modules die along with their parent ship.
      if (UnitData.Immutable.ShipAttachmentPoints != null && Modules != null)
      {
        foreach (ForegroundObject module in Modules)
        {
          if (module != null && !module.ToBeRemoved)
            module.Die(DeathCause.ModuleDyingWithParent, null);
        }
      }
      if (UnitData.Immutable.ShipType == ShipType.ShipModule && ParentShip != null)
      {
        ParentShip.IsAIRefreshNeededNonSim = true;
        if (ParentShip.Modules != null)
          for (int i = 0; i < ParentShip.Modules.Length; i++)
            if (ParentShip.Modules[i] == this)
            {
              // A dying module clears its slot in the parent. Only scrapped or replaced modules
              // also clear the remembered module type for that slot.
              ParentShip.Modules[i] = null;
              switch (WasScrapped)
              {
                case ScrappedType.Scrapped:
                case ScrappedType.Replaced:
                  if (ParentShip.LastModuleTypeToAttachmentPointMappings != null)
                    ParentShip.LastModuleTypeToAttachmentPointMappings[i] = ForegroundObjectType.None;
                  break;
              }
            }
      }
      // Set last, so the regeneration path above can return with the unit still active.
      ToBeRemoved = true;
    }

    /// <summary>
    /// Returns true only when the new destination is taken.
    /// </summary>
    public bool SetDestination(ZenmevelPoint Destination, bool PlaySound, bool DestinationSetByPlayer = false)
    {
      if (DestinationPoint == Destination)
        return false;
      // A destination set without the player cannot replace one the player set, as long as both
      // coordinates are non-zero.
      if (IsDestinationSetByPlayer && !DestinationSetByPlayer && DestinationPoint.X != 0 && DestinationPoint.Y != 0)
        return false; //technically wrong, but doesn't hurt much of anything
      if (FadeInAmount < 255 && IsFadingOut) return false;
      if (IsDestinationLockedInForAttackRun) return false;
      SetDestinationInner(Destination, true);
      IsDestinationAIBlocking = false; //can always override this!
      IsAIRefreshNeededNonSim = true;
      IsDestinationSetByPlayer = DestinationSetByPlayer;
      // The move sound plays for the local UI player unless the unit will teleport. It still plays
      // when the game is paused or teleporting is turned off.
      if (PlaySound && (!GetEffectiveShouldTeleport() || Game.Instance.RunStatus == RunStatus.Paused || !Game.Instance.Options.HasTeleporting)
        && UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
        Game.Instance.PlaySound("MoveCommand", SoundType.Interface);
      // Focal point is reset to (0,0) unless the unit is attack-moving, free-roaming or waiting at
      // its focal point.
      if (!IsAttackMoving && !IsFreeRoaming && !IsWaitingAtFocalPoint)
        FocalPoint = ZenmevelPoint.Create(0, 0);
      return true;
    }

    private bool GetEffectiveShouldTeleport()
    {
      if (!UnitData.Immutable.UsesTeleportation) return false;
      // Group movement turns off teleporting for non-AI units in Normal status, so they move with
      // the group instead.
      if (SlowestBoostableGroupMoveSpeed > 0 || SlowestNonBoostableGroupMoveSpeed > 0)
      {
        if (this.ActionStatus == ActionStatus.Normal && UnitData.Player.Type != PlayerType.AI)
          return false;
      }
      return true;
    }

    private void SetDestinationInner(ZenmevelPoint P, bool ResetHasChecked)
    {
      if (IsDestinationLockedInForAttackRun) return;
      DestinationPoint = P;
      // A new path is requested only when ResetHasChecked is set and ConsecutiveTurnCount is above
      // 0.
      if (ResetHasChecked && Game.Instance.ConsecutiveTurnCount > 0)
      {
        //send out for a new path
        HasCheckedDestination = false;
        FullRecalculateSkipCount = 100;
      }
    }

    public void ClearDestination(bool ClearAcceleration)
    {
      if (IsDestinationLockedInForAttackRun) return;
      // (0,0) serves as the empty point. ResetHasChecked is false here, so clearing never requests
      // a path.
      if (!Mat.IsPointEmpty(DestinationPoint))
        SetDestinationInner(ZenmevelPoint.Create(0, 0), false);
      IsDestinationAIBlocking = false;
      IsAIRefreshNeededNonSim = true;
      if (ClearAcceleration)
        CurrentAcceleration = 1;
    }

    /// <summary>
    /// Returns the index of the free attachment point with the smallest FillPriority value that can
    /// mount Type. Ties keep the earlier index, and -1 means none.
    /// </summary>
    public int GetIndexOfLowestPriorityAttachmentPointCapableOfMounting(ForegroundObjectType Type)
    {
      if (UnitData.Immutable.ShipAttachmentPoints == null) return -1;
      ShipAttachmentPoint result;
      ShipAttachmentPoint bestAP = null;
      int bestI = -1;
      for (int i = 0; i < UnitData.Immutable.ShipAttachmentPoints.Length; i++)
      {
        // Modules is indexed in parallel with ShipAttachmentPoints, as set up in
        // InitializeDependentVariables.
        if (Modules[i] != null) continue; //already has one
        result = UnitData.Immutable.ShipAttachmentPoints[i];
        if (!result.CanMountModule(Type)) continue; //can't use this AP for this
        if (bestAP == null || result.FillPriority < bestAP.FillPriority)
        {
          bestAP = result;
          bestI = i;
        }
      }
      return bestI;
    }

    /// <summary>
    /// Has it met the requirement it has for replication?
    /// </summary>
    public bool HasEnoughHealthToReplicate()
    {
      // For example, MaxHealth 1000 with a minimum of 0.5 requires at least 500 health.
      return Health >= (UnitData.MaxHealth * UnitData.Immutable.ReplicationHealthPercentMinimum).IntValue;
    }
    /// <summary>
    /// How many buildpoints do we need to actually replicate?
    /// </summary>
    public int GetEffectiveBuildPointsToReplicate()
    {
      if (UnitData.Player != null)
      {//foreground unit: check for exponential effect
        int baseToReturn = UnitData.Immutable.ReplicatesAtBuildPointCount;
        // Past the ship cap, the cost doubles exponentially. With base 100, cap 10 and 25 owned,
        // 25/10 is 2, shifted left once gives 4, so the cost is 100<<4 = 1600.
        int unitTypeCap = UnitData.GetEffectiveShipCap(null, true);
        if (unitTypeCap > 0)
        {
          int cap = UnitData.Player.GetUnitTypeCount(UnitData.Immutable.Type);
          if (cap > unitTypeCap && unitTypeCap > 0)
          {
            int count = cap / unitTypeCap;
            count = count << 1;
            // The shift is capped at 10, which multiplies the base by at most 1024. Owning exactly
            // the cap keeps the base cost.
            if (count > 10)
              count = 10;
            baseToReturn = baseToReturn << count;
          }
        }
        return baseToReturn;
      }
      else
      {//inactive object; cause it to always fail this check
        // Without a player, the cost always exceeds InternalBuildPoints, so the check below fails.
        return InternalBuildPoints + 1000;
      }
      
    }

    /// <summary>
    /// Has it met the requirement it has for replication?
    /// </summary>
    public bool HasEnoughBuildPointsToReplicate()
    {
      // The plain base threshold is checked first, before the cap-scaled cost is computed.
      if (InternalBuildPoints < UnitData.Immutable.ReplicatesAtBuildPointCount)
        return false;
      return InternalBuildPoints >= GetEffectiveBuildPointsToReplicate();
    }

    public void SetUnitDataFromPlayer(int PlayerNumber, ForegroundObjectType Type)
    {
      // UnitData is resolved only once. A negative player number leaves it null, and
      // InitializeDependentVariables then throws.
      if (UnitData != null)
        return; //don't re-do it
      if (PlayerNumber >= 0)
        UnitData = Game.Instance.players[PlayerNumber].UnitTypes[(int)Type];
    }

    public void InitializeDependentVariables(int X, int Y, int PlayerNumber, ForegroundObjectType Type)
    {
      // Keeps the game-wide highest object number up to date.
      if (FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber)
        Game.Instance.GlobalLastFGObjectNumber = FGObjectNumber;
      SetUnitDataFromPlayer(PlayerNumber, Type);
      if (UnitData == null || !UnitData.Immutable.IsInitialized)
        throw new System.Exception("Null UnitData for " + Type);
      if (UnitData.Immutable.StartWithRandomRotation)
      {
        // Seeding with FGObjectNumber gives the same starting rotation for the same object number.
        workingPerUnitRandom.ReinitializeWithSeed(FGObjectNumber);
        RotationRadiansSim = Mat.DegreesToRadiansF(workingPerUnitRandom.Next(0, 360));
      }
      locationCenter.X = X;
      locationCenter.Y = Y;
      ClearDestination(true);
      SetHealth(UnitData.StartingHealth, false, false, false, null);
      if (UnitData.Immutable.IsAllProcessingSkipped)
        FadeInAmount = 255;
      if (UnitData.Immutable.ShipAttachmentPoints != null)
      {
        // Module slots and the remembered module types are created per attachment point, all
        // empty.
        Modules = new ForegroundObject[UnitData.Immutable.ShipAttachmentPoints.Length];
        LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[UnitData.Immutable.ShipAttachmentPoints.Length];
        for (int i = 0; i < UnitData.Immutable.ShipAttachmentPoints.Length; i++)
        {
          Modules[i] = null;
          LastModuleTypeToAttachmentPointMappings[i] = ForegroundObjectType.None;
        }
      }
      if (UnitData.Immutable.DefaultSubroutine != AISubroutineType.None)
        SubroutineType = UnitData.Immutable.DefaultSubroutine;
    }

  }
