using Zenmevel.Core;
using System.Collections.Generic;
using Zenmevel.Universal;
using Zenmevel.UniversalUnity;
using Zenmevel.Types;

/// <summary>
/// Galaxy-Wide scope
/// </summary>
public partial class ForegroundObject
{
    /// <summary>
    /// Picks the allied-team view of which cloaked enemies this ship decloaks. Returns 1 when a
    /// scan ran over a non-empty list, else 0, so callers can count work done.
    /// </summary>
    private int TryFindTachyonTargets()
    {
        int toReturn = 0;
        // A player in an energy deficit, or a non-team-8 ship on a planet holding AI tachyon
        // jammers, gets no beams at all; the list is emptied so stale targets stop being drawn or
        // applied.
        if ( this.PlayerHasNegativeEnergy ||
           ( this.CurrentPlanet != null &&
             this.CurrentPlanet.FgAITachyonJammers.Count > 0 &&
             !this.GetIsOnPlayersTeam( 8 ) ) )
        {
            if ( this.TachyonBeamObjects != null )
                this.TachyonBeamObjects.Clear();
            return toReturn;
        }
        // Created lazily so the early-exit path above never allocates.
        if ( this.TachyonBeamObjects == null )
            this.TachyonBeamObjects = new List<ForegroundObject>();

        List<ForegroundObject> shipsThatICanSee = CurrentRollup.EnemyCloaking;
        if ( shipsThatICanSee.Count > 0 )
        {
            // The list is rebuilt from scratch each pass rather than patched, so anything that
            // left range or died drops out.
            TachyonBeamObjects.Clear();
            int rangePower = this.UnitData.Immutable.TachyonBeamRange;
            toReturn = 1;
            for ( int i = 0; i < shipsThatICanSee.Count; i++ )
            {
                ForegroundObject otherObj = shipsThatICanSee[i];
                if ( otherObj.Health <= 0 )
                    continue;
                if ( otherObj.ToBeRemoved )
                    continue;
                if ( otherObj.CloakingLevel == CloakingLevel.None )
                    continue;
                if ( otherObj.UnitData.Immutable.IsImmuneToTachyonBeams )
                    continue;

                // A range of 100000 or more is treated as infinite: such a beam skips the
                // boosted-cloak and distance checks and adds nothing to the beam list, but still
                // decloaks every eligible enemy below.
                if ( rangePower < 100000 )
                {//if this is non-infinite range
                    // Only finite-range beams are defeated by a boosted cloak.
                    if ( otherObj.IsCloakingBoosted )
                        continue;
                    // The third argument to the distance call is the range itself; anything
                    // farther than rangePower is skipped.
                    if ( rangePower < 100000 &&
                         Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, otherObj.LocationCenter, rangePower ) > rangePower )
                        continue;
                    this.TachyonBeamObjects.Add( otherObj );
                }
                
                // Every enemy that survives the filters is revealed for 15 seconds, whether or not
                // it was added to the beam list.
                otherObj.CloakingNoneSeconds = 15;//Intentionally running to completion
            }
        }
        else
            this.TachyonBeamObjects.Clear();

        return toReturn;
    }

    /// <summary>
    /// Chooses up to CloakingBoosterCount allies to receive this ship's cloak boost. When
    /// OnlyTryToBoostThisShipIfNotNull is set, only that one ship is considered, with one boost and
    /// a 10000 range. Returns 1 when a scan ran, else 0.
    /// </summary>
    public int TryFindCloakingBoostTargets( ForegroundObject OnlyTryToBoostThisShipIfNotNull )
    {
        int toReturn = 0;
        if ( this.PlayerHasNegativeEnergy )
        {
            if ( this.CloakingBoostObjects != null )
                this.CloakingBoostObjects.Clear();
            return toReturn;
        }
        if ( this.CloakingBoostObjects == null )
            this.CloakingBoostObjects = new List<ForegroundObject>();

        //At a high level, find everything that is eligable for boosting (generally stuff that is already boosted - because stealth planes tend to be slow),
        //then sort them by ship level, metal cost, and FGObjectID, and pick the top X.
        List<ForegroundObject> shipsThatICanSee = CurrentRollup.AlliedCloaking;//This should be sorted in MV level order
        int boostsToAllocate = UnitData.Immutable.CloakingBoosterCount;
        int rangeToSee = UnitData.Immutable.CloakingBoostRange;
        // Super boosters and exo-shield carriers scan all allied units instead of only the allied
        // cloaking list, and they skip the level-based yielding further down.
        bool targetOtherBoosters = UnitData.Immutable.HasSuperCloakingBooster || UnitData.Immutable.ExoShieldShipType != ShipType.None;
        bool fromStructure = false;//we will next query all ships if we are a booster that can target them (which is less than the 'boost everything that can be boosted' call), and we will query all structures if we are NOT from a structure, because otherwise the structure will never get boosted
        if ( targetOtherBoosters )
            shipsThatICanSee = CurrentRollup.AlliedUnits;
        if ( OnlyTryToBoostThisShipIfNotNull != null )
        {//if this is set, for instance for a boost retargeting

            // The shared temp list is reused to avoid allocating; it is cleared again at the end
            // so the single target does not linger in it.
            tempList_TryFindCloakingBoostTargets.Clear();
            shipsThatICanSee = tempList_TryFindCloakingBoostTargets;
            shipsThatICanSee.Add( OnlyTryToBoostThisShipIfNotNull );
            boostsToAllocate = 1;
            rangeToSee = 10000;//global, let's just say. One planet size
            // Setting fromStructure lets the forced single target pass even when it cannot move.
            fromStructure = true;
        }

        // Nothing is added if the current boost list already meets the allocation, or if this ship
        // is itself boosted, which stops boosts from chaining through boosted boosters.
        if ( shipsThatICanSee.Count > 0 &&
             this.CloakingBoostObjects.Count < boostsToAllocate &&
            !this.IsCloakingBoosted )
        {
            toReturn = 1;
            
            for ( int i = 0; i < shipsThatICanSee.Count; i++ )
            {
                ForegroundObject otherObj = shipsThatICanSee[i];
                if ( otherObj == this )
                    continue;
                if ( otherObj.Health <= 0 )
                    continue;
                if ( otherObj.UnitData.MoveSpeed <= 0 && !fromStructure )
                    continue;//structures (like exploding stations) don't need a boost, other than infrequent exception cases
                if ( otherObj.ToBeRemoved )
                    continue;
                // A unit that is handing out its own boosts is never boosted in return.
                if ( otherObj.CloakingBoostObjects != null && otherObj.CloakingBoostObjects.Count > 0 )
                    continue;//it already has a cloak boost set on it

                if ( otherObj.WillStillBeCloakingBoostedNextSecond )
                    continue;
                if ( otherObj.UnitData.Immutable.ShipType == ShipType.ShipModule )
                    continue;//never buff ship modules
                if ( otherObj.UnitData.Immutable.HasSuperCloakingBooster )
                    continue;//never buff other cloak boosters, ever. Prevents infinite chaining, for one thing, plus it's kind of unintuitive
                if ( otherObj.UnitData.Immutable.CreatesForceField && !otherObj.UnitData.Immutable.IsWeakForceField )
                    continue;//large force fields do not cloak
                if ( otherObj.UnitData.Immutable.ImmuneToCloaking )
                    continue;//immune
                if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, otherObj.LocationCenter, rangeToSee ) > rangeToSee )
                    continue;
                // Ordinary boosters leave lower-level boosters alone, so those boosters take the
                // slot on higher-level ships.
                if ( !targetOtherBoosters && otherObj.UnitData.Immutable.ShipLevel < this.UnitData.Immutable.ShipLevel &&
                     otherObj.UnitData.Immutable.CloakingBoosterCount > 0 )
                    continue;//prefer to cloak ships above you level first, because otherwise you end up with multiple level 1's in bases for no reason whatsoever
                // Between two boosters of the same level, the one with the lower FGObjectNumber
                // keeps boosting and this ship yields. Example: numbers 40 and 12 at level 2, so
                // 40 skips 12.
                if ( this.FGObjectNumber > otherObj.FGObjectNumber &&
                     otherObj.UnitData.Immutable.ShipLevel == this.UnitData.Immutable.ShipLevel &&
                     otherObj.UnitData.Immutable.CloakingBoosterCount > 0 )
                    continue;//if level is the same, first one created gets the goodies
                // A guard against duplicates, since the list may already hold entries from an
                // earlier pass.
                if ( this.CloakingBoostObjects.Contains( otherObj ) )
                    continue;//already in the list

                this.CloakingBoostObjects.Add( otherObj );
            }

            // Sort order is best first: buy queue enabled, then scouts, then transports, then
            // units with buy categories, then higher ship level, higher metal cost, and finally
            // higher FGObjectNumber. The trim below keeps the head of the list, so this order
            // decides who gets boosted.
            if ( CloakingBoostObjects.Count > 1 )
            {
                CloakingBoostObjects.Sort( delegate ( ForegroundObject s1, ForegroundObject s2 )
                {
                    if ( s1.IsBuyQueueEnabled && !s2.IsBuyQueueEnabled )
                        return -1;
                    else if ( s2.IsBuyQueueEnabled && !s1.IsBuyQueueEnabled )
                        return 1;

                    if ( s1.UnitData.Immutable.IsScout && !s2.UnitData.Immutable.IsScout )
                        return -1;
                    else if ( s2.UnitData.Immutable.IsScout && !s1.UnitData.Immutable.IsScout )
                        return 1;

                    if ( s1.UnitData.Immutable.TransportCapacity > 0 && s2.UnitData.Immutable.TransportCapacity <= 0 )
                        return -1;
                    else if ( s2.UnitData.Immutable.TransportCapacity > 0 && s1.UnitData.Immutable.TransportCapacity <= 0 )
                        return 1;

                    if ( s1.UnitData.Immutable.BuyCategories != null && s1.UnitData.Immutable.BuyCategories.Length > 0 &&
                        (s2.UnitData.Immutable.BuyCategories == null || s2.UnitData.Immutable.BuyCategories.Length <= 0) )
                        return -1;
                    else if ( s2.UnitData.Immutable.BuyCategories != null && s2.UnitData.Immutable.BuyCategories.Length > 0 &&
                        (s1.UnitData.Immutable.BuyCategories == null || s1.UnitData.Immutable.BuyCategories.Length <= 0) )
                        return 1;

                    if ( s1.UnitData.Immutable.ShipLevel > s2.UnitData.Immutable.ShipLevel )
                        return -1;
                    else if ( s2.UnitData.Immutable.ShipLevel > s1.UnitData.Immutable.ShipLevel )
                        return 1;

                    if ( s1.UnitData.MetalCost > s2.UnitData.MetalCost )
                        return -1;
                    else if ( s2.UnitData.MetalCost > s1.UnitData.MetalCost )
                        return 1;

                    if ( s1.FGObjectNumber > s2.FGObjectNumber )
                        return -1;
                    else if ( s2.FGObjectNumber > s1.FGObjectNumber )
                        return 1;
                    return 0;
                } );
            }

            // Removes entries from the end until the list fits the allocation. With 3 candidates
            // and 2 boosts, the third-ranked one is dropped.
            while ( CloakingBoostObjects.Count > boostsToAllocate )
                CloakingBoostObjects.RemoveAt( CloakingBoostObjects.Count - 1 );
        }

        if ( OnlyTryToBoostThisShipIfNotNull != null )
            tempList_TryFindCloakingBoostTargets.Clear();

        return toReturn;
    }

    /// <summary>
    /// Sends unarmed AI civilian ships that are idle toward the nearest allied force field, or
    /// failing that the nearest same-team command post. Returns 1 when a search ran.
    /// </summary>
    private int TryFindPlaceToHideAICivilianShip()
    {
        if ( this.IsWaitingAtFocalPoint )
            return 0;
        int toReturn = 0;
        // A search runs only when the ship has no assist target, no repair targets, no
        // destination, zero attack power and a rollup to read.
        if ( this.ObjectToAssist == null &&
             (this.MultiRepairObjects == null || this.MultiRepairObjects.Count == 0) &&
             (Mat.IsPointEmpty(this.DestinationPoint) &&
             this.UnitData.AttackPower == 0) &&
             this.CurrentRollup != null )//else pretty pointless
        {
            ForegroundObject closestSafeThing = null;
            toReturn = 1;
            
            for ( int i = 0; i < this.CurrentRollup.AlliedForceFields.Count; i++ )
            {
                ForegroundObject forceField = this.CurrentRollup.AlliedForceFields[i];
                // WorkingRange is a scratch field on the other object and is overwritten by
                // whichever search ran last; it is only valid within this pass.
                forceField.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, forceField.LocationCenter );
                if ( closestSafeThing == null )
                    closestSafeThing = forceField;
                else if ( closestSafeThing.WorkingRange > forceField.WorkingRange )
                    closestSafeThing = forceField;
            }

            // Command posts are only a fallback and are never considered while any allied force
            // field exists.
            if ( closestSafeThing == null )
            {
                for ( int i = 0; i < this.CurrentPlanet.CommandPosts.Count; i++ )
                {
                    ForegroundObject commandPost = this.CurrentPlanet.CommandPosts[i];

                    if ( !Player.AreSameTeam( commandPost.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) )
                        continue;

                    commandPost.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, commandPost.LocationCenter );
                    if ( closestSafeThing == null )
                        closestSafeThing = commandPost;
                    else if ( closestSafeThing.WorkingRange > commandPost.WorkingRange )
                        closestSafeThing = commandPost;
                }
            }

            // Ships already within 1000 of the shelter stay put instead of re-issuing a move every
            // pass.
            if ( closestSafeThing != null &&
                 closestSafeThing.WorkingRange > 1000 )//don't go to the thing we're already at FFS
            {
                this.SetDestination( closestSafeThing.LocationCenter, false, false );
                // A focal point that is already set is moved along with the ship, so it does not
                // pull the ship back to the old spot.
                if ( !Mat.IsPointEmpty( this.FocalPoint ) )
                    this.FocalPoint = closestSafeThing.LocationCenter;
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Finds the nearest enemy remains or mine on this planet to clear. With isFRDRangeLimited,
    /// candidates beyond 80000 are ignored. Returns 1 when a search ran.
    /// </summary>
    private int TryFindCleanupTarget(bool isFRDRangeLimited = false)
    {
        int toReturn = 0;
        if(this.PlayerHasNegativeEnergy){
          this.SetObjectToAssist(null, "cune");
          return toReturn;
        }
        // A target that has changed planets or is being removed is dropped, so a new one is
        // searched for in the same pass.
        if (this.ObjectToAssist != null &&
            (this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet ||
             this.ObjectToAssist.ToBeRemoved) )
            this.SetObjectToAssist( null, "cu1" );
        if ( this.ObjectToAssist == null )
        {//go find something
            List<ForegroundObject> possibilities = this.CurrentRollup.EnemyRemainsAndMines;
            bool isAI = this.UnitData.Player.Type == PlayerType.AI;
            int cleanupRangeLimit = 0;
            // Only human units that are not free-roaming get a range cap, and only if they have a
            // secondary engineering range and no unit chart export is running. A cap of 0 means
            // unlimited.
            if ( !isAI &&
                 !this.IsFreeRoaming &&
                 this.UnitData.Immutable.SecondaryEngineeringRange > 0 &&
                 !Game.Instance.IsExportingUnitRelativeChart )
                cleanupRangeLimit = this.UnitData.Immutable.SecondaryEngineeringRange;
            toReturn = 1;
            // Mines are cleared only on planets whose orbital command station belongs to this
            // ship's team.
            bool commandStationIsClearingMines = this.CurrentPlanet != null && this.CurrentPlanet.OrbitalCommandStation != null && Player.AreSameTeam(this.UnitData.PlayerNumber, this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber);
            ForegroundObject target = null;
            for ( int i = 0; i < possibilities.Count; i++ )
            {
                ForegroundObject remains = possibilities[i];
                if ( remains.CurrentPlanet != this.CurrentPlanet || remains.ToBeRemoved )
                    continue;
                if ( remains.CloakingLevel == CloakingLevel.Full )
                    continue;//should not even be in this list anyway, but okay
                if ( !commandStationIsClearingMines && remains.UnitData.Immutable.ShipType == ShipType.Mine )
                    continue;
                if ( isFRDRangeLimited &&
                     !Mat.BasicRangeCheck( this.LocationCenter,
                                           remains.LocationCenter,
                                           80000 ) )
                    continue;//if the remains is not in range, don't try to repair it.
                // The distance is stored on the candidate and compared below, so it is only
                // meaningful within this loop.
                remains.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, remains.LocationCenter, cleanupRangeLimit );//mutating this obj here as it's a new temp
                if ( cleanupRangeLimit > 0 && cleanupRangeLimit < remains.WorkingDistance )
                    continue;

                // Picks the strictly nearest candidate; on ties the earlier one in the list wins.
                if ( target == null || remains.WorkingDistance < target.WorkingDistance )
                {
                    target = remains;
                }
            }
            // Assigns the backing field directly, so whatever SetObjectToAssist does when a target
            // is set is skipped here.
            this.objectToAssist = target;
        }
        return toReturn;
    }

    /// <summary>
    /// Picks the enemy mobile unit on this planet with the highest metal cost that this ship can
    /// swallow, and registers itself in that unit's AssistingObjects. Returns 1 when a search ran.
    /// </summary>
    private int TryFindTargetToSwallow()
    {
        int toReturn = 0;
        if(this.PlayerHasNegativeEnergy){
          this.SetObjectToAssist(null, "cune");
          return toReturn;
        }

        if (this.ObjectToAssist != null &&
            (this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet ||
             this.ObjectToAssist.ToBeRemoved) )
            this.SetObjectToAssist( null, "cu1" );
        if ( this.ObjectToAssist == null )
        {//go find something
            List<ForegroundObject> possibilities = this.CurrentRollup.EnemyMobile;
            int sweepingRange = this.UnitData.Immutable.SecondaryEngineeringRange;
            toReturn = 1;
            ForegroundObject bestSoFar = null;
            for ( int i = 0; i < possibilities.Count; i++ )
            {
                ForegroundObject otherObj = possibilities[i];

                if ( otherObj.CurrentPlanet != this.CurrentPlanet || otherObj.ToBeRemoved )
                    continue;//in transit, or badly mutated list
                if ( otherObj.CloakingLevel == CloakingLevel.Full )
                    continue;//should not even be in this list anyway, but okay
                if ( !otherObj.UnitData.Immutable.CanBeTransported || !otherObj.UnitData.Immutable.CanBeSwallowed )
                    continue;//can't be carried, or can't be eaten
                // A starship-only swallower takes only starships, and any other swallower takes
                // only non-starships.
                if ( this.UnitData.Immutable.SwallowsEnemyStarshipsOnly != otherObj.UnitData.Immutable.IsStarship )
                    continue;//only swallow starships if we are starship only, or only swallow the rest if we don't
                // A unit that already has a same-team swallower or assister attached is skipped,
                // so two allies never go after the same prey.
                if ( otherObj.AssistingObjects != null && otherObj.AssistingObjects.Count > 0 )
                {
                    //don't swallow if we have an ally assigned to it
                    bool allyAlreadyAssigned = false;
                    for ( int assignedI = 0; assignedI < otherObj.AssistingObjects.Count; assignedI++ )
                    {
                        if ( Player.AreSameTeam( otherObj.AssistingObjects[assignedI].UnitData.Player.Number,
                                         this.UnitData.Player.Number ) )
                        {
                            allyAlreadyAssigned = true;
                            break;
                        }
                    }
                    if ( allyAlreadyAssigned )
                        continue;
                }

                otherObj.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, otherObj.LocationCenter, sweepingRange );//mutating this obj here as it's a new temp
                // A secondary engineering range of 0 means any distance on the planet is allowed.
                if ( sweepingRange > 0 && sweepingRange < otherObj.WorkingDistance )
                    continue;
                otherObj.WorkingDamage = otherObj.UnitData.MetalCost;
                // The highest metal cost wins; on ties the earliest candidate is kept.
                if ( bestSoFar == null || otherObj.WorkingDamage > bestSoFar.WorkingDamage )
                {
                    bestSoFar = otherObj;
                }
            }
            this.objectToAssist = bestSoFar;
            // Registering here is what lets the same-team check above turn away the next
            // swallower.
            if (objectToAssist != null){
                if ( this.objectToAssist.AssistingObjects == null )
                    this.objectToAssist.AssistingObjects = new List<ForegroundObject>();
                this.objectToAssist.AssistingObjects.Add(this);
            }
        }
        return toReturn;
    }
    
    //To note, 'ship being rebuilt' here is 'remains that can be rebuilt'
    private int TryFindRebuildTarget( bool isFRDRangeLimited = false )
    {
        int toReturn = 0;

        bool isShortpower = false;
        // A brownout clears the current target but does not stop the search; it only limits
        // candidates to remains marked to be rebuilt even in a brownout.
        if(this.PlayerHasNegativeEnergy){
          isShortpower = true;
          this.SetObjectToAssist(null, "rbne");
        }
        if ( this.ObjectToAssist != null &&
            (this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet ||
             this.ObjectToAssist.ToBeRemoved) )
            this.SetObjectToAssist( null, "rbm" );
        if ( this.ObjectToAssist == null &&
             this.CurrentPlanet != null )
        {//go find something
            bool isAI = this.UnitData.Player.Type == PlayerType.AI;

            bool isAllyRebuildEnabled = (!isAI && !this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies);

            ForegroundObject target = null;
            int numOtherReconstructorsForTargetIfAny = 0;
            for ( int playerID = 0; playerID < Game.Instance.players.Length; playerID++ )
            {
                Player player = Game.Instance.players[playerID];
                // AI rebuilders consider only AI players and humans consider only humans, so
                // rebuilding never crosses that line.
                if ( !( ( player.Type == PlayerType.AI ) == isAI ) )
                    continue;

                // Another player's remains are used only when ally rebuilding is on for this
                // player and that owner allows it.
                if ( player.Number != this.UnitData.PlayerNumber &&
                     ( !isAllyRebuildEnabled || !player.GalaxySettings.AllowAllyRebuildersToRebuildMyRemains) )
                    continue;

                List<ForegroundObject> possibilities = this.CurrentPlanet.PlayerUnits[player.Number].MyRemains;

                int rebuildRange = 0;
                if ( !isAI &&
                      !this.IsFreeRoaming &&
                      this.UnitData.Immutable.SecondaryEngineeringRange > 0 &&
                      !Game.Instance.IsExportingUnitRelativeChart )
                    rebuildRange = this.UnitData.Immutable.SecondaryEngineeringRange;

                toReturn = 1;

                // Remains must be older than 3 seconds for humans, or 120 for the AI. Example: at
                // game second 500, an AI skips anything that has existed since second 380 or
                // later.
                int lowestSomeSecondsAgo = Game.Instance.GameSecond - 3;
                if ( isAI )
                    lowestSomeSecondsAgo -= 117;
                for ( int i = 0; i < possibilities.Count; i++ )
                {
                    ForegroundObject remains = possibilities[i];
                    if ( remains.CurrentPlanet != this.CurrentPlanet || remains.ToBeRemoved )
                        continue;
                    if ( remains.ExistedSinceGameSecond >= lowestSomeSecondsAgo )
                        continue;
                    // Some remains need a same-team orbital command station on their planet before
                    // they can be rebuilt.
                    if ( remains.UnitData.Immutable.CannotBeRebuiltWithoutCommandStation
                          && (remains.CurrentPlanet == null || remains.CurrentPlanet.OrbitalCommandStation == null
                          || !Player.AreSameTeam( remains.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, remains.UnitData.PlayerNumber )) )
                        continue;
                    if ( isShortpower && !remains.UnitData.Immutable.ShouldBeRebuiltEvenInABrownout )
                        continue;
                    if ( isFRDRangeLimited &&
                         !Mat.BasicRangeCheck( LocationCenter,
                                                remains.LocationCenter,
                                                80000 ) )
                        continue;//if the remains is not in range, don't try to repair it.
                    // While a human command station death stall is running on the planet, remains
                    // that rebuild into a stall-causing type are skipped.
                    if ( remains.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None &&
                        DatabaseContent.ImmutableUnitTypes[(int)remains.UnitData.Immutable.RebuildsInto].OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0 &&
                        remains.CurrentPlanet != null && remains.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                        continue;

                    remains.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, remains.LocationCenter, rebuildRange );//mutating this obj here as it's a new temp
                    if ( rebuildRange > 0 && rebuildRange < remains.WorkingDistance )
                        continue;

                    // A command station rebuild ends the search for this player at once, but later
                    // players in the outer loop can still replace the target.
                    if ( remains.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None &&
                        DatabaseContent.ImmutableUnitTypes[(int)remains.UnitData.Immutable.RebuildsInto].ShipType == ShipType.Command_Station )
                    {//always always prioritize command stations above any other rebuild job
                        target = remains;
                        break;
                    }

                    int numOtherReconstructorsForThisOne = 0;

                    if ( remains.AssistingObjects != null )
                    { //see how many other people are also reconstructing this thing
                        for ( int assignedI = 0; assignedI < remains.AssistingObjects.Count; assignedI++ )
                        {
                            ForegroundObject other = remains.AssistingObjects[assignedI];
                            // Compared by FGObjectNumber so this ship does not count itself.
                            if ( other.FGObjectNumber == this.FGObjectNumber )
                                continue;//that's us
                            if ( !other.UnitData.Immutable.RebuildsShips )
                                continue;

                            numOtherReconstructorsForThisOne++;
                        }
                    }
                    
                    if ( target != null )
                    {
                        // Ties in rebuilder count keep the earlier pick, so a candidate must have
                        // strictly fewer rebuilders to take over.
                        if ( numOtherReconstructorsForThisOne >= numOtherReconstructorsForTargetIfAny )
                            continue;//we prefer things with fewer reconstructors
                        // Once an energy collector is the target, only another energy collector
                        // can replace it.
                        if ( target.UnitData.Immutable.RebuildsInto == ForegroundObjectType.EnergyCollector &&
                            remains.UnitData.Immutable.RebuildsInto != ForegroundObjectType.EnergyCollector )
                            continue;//energy collectors must not pull ahead of any other rebuild job type
                        if ( rebuildRange > 0 &&
                             target.WorkingDistance <= rebuildRange &&//if target is inside working distance
                             remains.WorkingDistance > rebuildRange )
                            continue;//and the thing we're evaluating is outside of working distance, then never pick it, even if it does have fewer mechs assigned
                        if ( target.WorkingDistance <= remains.WorkingDistance )
                            continue;//and if they are both in working range, we go for the closer one
                    }

                    target = remains;
                    numOtherReconstructorsForTargetIfAny = numOtherReconstructorsForThisOne;
                }
            }
            // Goes through SetObjectToAssist, unlike the cleanup and swallow searches, which
            // assign the field directly.
            this.SetObjectToAssist( target, "" );
        }
        return toReturn;
    }

    /// <summary>
    /// Collects every damaged allied unit in EngineeringRange that this ship may repair at the same
    /// time. With a SimultaneousRepairCap, only the cap's worth of most urgent ones are kept.
    /// Returns 1 when a scan ran.
    /// </summary>
    private int TryFindMultiRepairTargets( bool isFRDRangeLimited = false )
    {
        int toReturn = 0;

        // While the ability recharges or energy is negative, the list is emptied so no repair is
        // applied.
        if ( this.PlayerHasNegativeEnergy ||
             this.AbilityRechargeSeconds > 0 )
        {
            if ( this.MultiRepairObjects != null )
                this.MultiRepairObjects.Clear();
            return toReturn;
        }
        if ( this.MultiRepairObjects == null )
            this.MultiRepairObjects = new List<ForegroundObject>();

        List<ForegroundObject> allUnits = this.CurrentRollup.AlliedUnits;

        if ( allUnits.Count > 0 )
        {
            MultiRepairObjects.Clear();
            int repairRange = this.UnitData.Immutable.EngineeringRange;
            toReturn = 1;
            bool onlyAssistAllies = (this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies);
            bool isAI = this.UnitData.Player.Type == PlayerType.AI;

            for ( int i = 0; i < allUnits.Count; i++ )
            {
                ForegroundObject otherObj = allUnits[i];
                if ( otherObj.Health <= 0 )
                    continue;
                if ( otherObj.ToBeRemoved )
                    continue;
                if ( !otherObj.UnitData.CanBeRepaired )
                    continue;
                if ( otherObj.IsSelfBuilding )
                    continue;

                if ( otherObj.Health >= otherObj.UnitData.MaxHealth &&
                     otherObj.EngineDamage == 0 )
                    continue;
                // A unit must go 6 seconds without taking damage, or 30 if it belongs to the AI.
                // Example: human damage at second 100 blocks repair through second 106.
                if ( otherObj.LastDamagedGameSecond + ( otherObj.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond )
                    continue;//only repair things that haven't taken any recent damage
                if ( otherObj.UnitData.Immutable.ShipType == ShipType.Remains )
                    continue;//the remains immutable is set up so that when rebuilding is finished, it will automatically try to repair itself
                if ( onlyAssistAllies && otherObj.UnitData.PlayerNumber != this.UnitData.PlayerNumber )
                    continue;

                if ( isAI && !otherObj.UnitData.Immutable.AIAutomaticallyAssistsConstruction )
                    continue;//don't repair non-automatically built things, like transports. Auto assigns hurts their behavior
                
                if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, otherObj.LocationCenter, repairRange ) > repairRange )
                    continue;
                if ( isFRDRangeLimited &&
                     !Mat.BasicRangeCheck( LocationCenter,
                                           otherObj.LocationCenter,
                                           80000 ) )
                    continue;//if the unit is not in range, don't try to repair it.
                // Free repairers skip golems of both kinds.
                if ( this.UnitData.Immutable.RepairsAndAssistsForFree )
                {
                    switch ( otherObj.UnitData.Immutable.ShipType )
                    {
                        //no repairing these, they're free
                        case ShipType.Golem:
                        case ShipType.BrokenGolem:
                            continue;
                    }
                }
                //don't autorepair effectively transform things back into their previous stage by default
                if ( otherObj.UnitData.Immutable.BecomesAtFullHealth != ForegroundObjectType.None )
                    continue;

                MultiRepairObjects.Add( otherObj );

                //now also note some data for later sorting and culling
                if ( this.UnitData.Immutable.SimultaneousRepairCap != 0 )
                { //if we have a cap
                    otherObj.WorkingRange = 0;
                    // The health fraction is saved only when capped, because only the cap sort
                    // reads it.
                    otherObj.WorkingHealthPercent = (FInt)otherObj.Health / (FInt)otherObj.UnitData.MaxHealth;
                }
            }

            if ( this.UnitData.Immutable.SimultaneousRepairCap != 0 )
            { //if we have a cap and we have enough ships that repair that we should try capping it
                // Sorting and trimming happen only when the list is over the cap.
                if ( this.MultiRepairObjects.Count > this.UnitData.Immutable.SimultaneousRepairCap ) // then don't sort if we're repairing less targets than the cap
                {
                    // 750 parts of 1000 is 0.75; IntValue truncates it, so in effect the
                    // comparison is against the integer part of 0.75.
                    FInt engineDamageThreshold = FInt.FromParts( 0, 750 );//3/4
                    MultiRepairObjects.Sort( delegate ( ForegroundObject other1, ForegroundObject other2 )
                    {
                        if ( other1.EngineDamage >= engineDamageThreshold.IntValue &&
                            other2.EngineDamage < engineDamageThreshold.IntValue )
                            return -1;
                        if ( other1.EngineDamage < engineDamageThreshold.IntValue &&
                            other2.EngineDamage >= engineDamageThreshold.IntValue )
                            return 1;
                        // After the engine check, the lower health fraction sorts first, so
                        // RemoveRange drops the least damaged units beyond the cap.
                        if ( other1.WorkingHealthPercent.RawValue < other2.WorkingHealthPercent.RawValue )
                            return -1;
                        if ( other1.WorkingHealthPercent.RawValue > other2.WorkingHealthPercent.RawValue )
                            return 1;
                        return 0;
                    } );
                    MultiRepairObjects.RemoveRange( this.UnitData.Immutable.SimultaneousRepairCap, this.MultiRepairObjects.Count - this.UnitData.Immutable.SimultaneousRepairCap);
                }
            }
        }
        else
            this.MultiRepairObjects.Clear();
        return toReturn;
    }

    /// <summary>
    /// Returns true when Obj should replace the current OtherObj as the assist target. Checks run
    /// in order: non-military preference, fewer assisters, distance unless teleporting, damaged
    /// irreplaceables, buy queue, a health fraction under half the other's, engine damage, and
    /// metal over double the other's. Anything still tied keeps OtherObj.
    /// </summary>
    private static bool GetIsObjPreferableToOtherObj( bool PreferAssistNonMilitary,
                                              bool RepairerIsTeleporting,
                                              ForegroundObject OtherObj,
                                              int OtherObjMetal,
                                              bool OtherObjHasTakenSubstantialEngineDamage,
                                              bool OtherObjIsDamagedAndIrreplaceable,
                                              ForegroundObject Obj,
                                              int ObjMetal,
                                              bool ObjHasTakenSubstantialEngineDamage,
                                              bool ObjIsDamagedAndIrreplaceable )
    {
        if ( PreferAssistNonMilitary )
        {//civs top priority, if we have that mode enabled
            // With non-military preference on, a civilian always beats a military unit no matter
            // what else applies.
            if ( OtherObj.UnitData.Immutable.IsUnofficialMobileMilitary != Obj.UnitData.Immutable.IsUnofficialMobileMilitary )
            {//if we only care about civs, and this is military, don't do this
                return OtherObj.UnitData.Immutable.IsUnofficialMobileMilitary;
            }
        }

        //no tendency toward parallelization
        int thisObjAssisting = Obj.AssistingObjects == null ? 0 : Obj.AssistingObjects.Count;
        int otherObjAssisting = OtherObj.AssistingObjects == null ? 0 : OtherObj.AssistingObjects.Count;
        // The unit with fewer assisters wins, which spreads engineers out instead of piling them
        // on one job.
        if ( thisObjAssisting != otherObjAssisting )
        {
            return thisObjAssisting < otherObjAssisting;
        }
        else
        {
            //range is generally a higher priority than anything else as well
            if ( !RepairerIsTeleporting )
            {//but allow the repairers to move around with less strictness concern
                // WorkingDistance is already bucketed by the caller, so small differences count as
                // equal.
                if ( Obj.WorkingDistance != OtherObj.WorkingDistance )
                {
                    return Obj.WorkingDistance < OtherObj.WorkingDistance;
                }
            }


            if ( ObjIsDamagedAndIrreplaceable != OtherObjIsDamagedAndIrreplaceable )
            {//things that are irreplaceable and damaged always go first
                return ObjIsDamagedAndIrreplaceable;
            }

            if ( Obj.IsBuyQueueEnabled != OtherObj.IsBuyQueueEnabled )
            {
                return Obj.IsBuyQueueEnabled;
            }

            //and then everyone prioritizes the same things - things that are really badly damaged, and then things that have taken
            //enough of a hit that we generally can't repair their gun or engines
            if ( Obj.WorkingHealthPercent.RawValue < (OtherObj.WorkingHealthPercent.RawValue >> 1) )
            {//a 50% or better win on percentage is always preferred
                return true;
            }
            else if ( OtherObj.WorkingHealthPercent.RawValue < (Obj.WorkingHealthPercent.RawValue >> 1) )
            {//if our current is 50% better than the previous, again, always prioritize us
                return false;
            }
            else
            {//otherwise, they're in the same range for health percentage
                if ( ObjHasTakenSubstantialEngineDamage != OtherObjHasTakenSubstantialEngineDamage )
                {//prefer damaged engines first
                    return ObjHasTakenSubstantialEngineDamage;
                }
                else
                {
                    // Obj wins only if its metal is more than double. Example: 250 against 100
                    // wins, 180 against 100 falls through.
                    if ( ObjMetal > ( OtherObjMetal << 1 ) )
                    {//a 50% or better win on value is always preferred
                        return true;
                    }
                    else if ( OtherObjMetal > ( ObjMetal << 1 ) )
                    {//if our current is 50% better than the previous, again, always prioritize us
                        return false;
                    }
                    else
                    {//if we get here, these are close enough that range is irrelevant, and metal isn't a significantly better option
                        //so just pick whichever one is higher in the list already
                        return false;//otherwise the one that we already have is preferred
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps, drops or chooses the unit this engineer helps build or repair. Returns 1 plus the
    /// number of allied units scanned, as a cost estimate, or 0 if no search ran.
    /// </summary>
    private int TryFindAssistTarget(bool isFRDRangeLimited = false){
      int toReturn = 0;
      bool doNotAutoAssistQueues = this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistQueues;
      bool preferNonMilitary = this.UnitData.Player.GalaxySettings.EngineersPreferNonMilitary;
      bool doNotAutoAssistLowPowerShips = this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips;
      bool isObjToAssistUnset;
      // The current target is dropped if it left the planet, died, is itself a stalled repairer,
      // is self-building without its buy queue enabled, or, when not set by the player, was
      // damaged within the last 6 seconds, or 30 for the AI.
      if ( this.ObjectToAssist != null )
        isObjToAssistUnset =
            this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet ||
            this.ObjectToAssist.Health <= 0 ||
            ( this.ObjectToAssist.ObjectToAssist != null &&
              this.ObjectToAssist.ObjectToAssist.Health < this.ObjectToAssist.ObjectToAssist.UnitData.MaxHealth &&
              !this.ObjectToAssist.HasAssistableBuildQueue &&
              !this.ObjectToAssist.IsSelfBuilding ) ||
            ( this.ObjectToAssist.IsSelfBuilding &&
              !this.ObjectToAssist.IsBuyQueueEnabled ) ||
            ( !this.ObjectToAssistSetByPlayer &&
              this.ObjectToAssist.LastDamagedGameSecond + (this.ObjectToAssist.UnitData.Player.Type != PlayerType.AI ? 6 : 30) >= Game.Instance.GameSecond );
      else
        isObjToAssistUnset = false;

      if ( isObjToAssistUnset )
      {
          this.SetObjectToAssist( null, "fsta" );
          // AI engineers also lose their destination, so they do not keep flying to a job that was
          // dropped.
          if ( this.UnitData.Player.Type == PlayerType.AI )
              this.ClearDestination( true );
      }
      
      //check to see if we're still assisting our current target - if we are keep assisting it
      bool isOurConstructionBackedUp = false;
        // A target at full health matters only for its build queue. Own-team remains and
        // non-remains are checked; enemy remains are left alone here.
        if ( this.ObjectToAssist != null &&
             this.ObjectToAssist.Health >= this.ObjectToAssist.UnitData.MaxHealth &&
             this.ObjectToAssist.EngineDamage <= 0 )
        {//It has full health
            if (this.ObjectToAssist.UnitData.Immutable.ShipType != ShipType.Remains ||
              Player.AreSameTeam(this.ObjectToAssist.UnitData.PlayerNumber, this.UnitData.PlayerNumber)){
                if ( this.ObjectToAssist.UnitData.Immutable.BuyCategories.Length > 0 &&
                    this.ObjectToAssist.UnitData.Immutable.HasBuildQueue )
                { //it has a queue, which will only be if help is being asked since we checked its HP above
                    // A player-set target is kept even when its queue has stalled.
                    if ( !ObjectToAssistSetByPlayer ){
                        if( !this.ObjectToAssist.HasAssistableBuildQueue ||
                                this.ObjectToAssist.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                        {
                            this.SetObjectToAssist( null, "pus1");
                            if ( this.UnitData.Player.Type == PlayerType.AI )
                                this.ClearDestination( true );
                        }
                        else
                            isOurConstructionBackedUp = true;
                    }
                } else { //if not then we should assist all non-queued things as appropriate.
                    this.SetObjectToAssist( null, "pus2" );
                    if ( this.UnitData.Player.Type == PlayerType.AI )
                        this.ClearDestination( true );
                }
            }
        }

        // A backed-up construction still searches, so a better job can replace it; the replacement
        // rule at the end decides.
        if ( this.ObjectToAssist == null || isOurConstructionBackedUp )
        {//if there's still something we can assist
            // Engineers that have other units assigned to them do not search on their own.
            if ( this.AssistingObjects == null || this.AssistingObjects.Count == 0 )
            {//and we weren't forced assigned with the manual assign job button, i.e., we have no manually assigned
                List<ForegroundObject> allUnits = this.CurrentRollup.AlliedUnits;

                bool isAI = this.UnitData.Player.Type == PlayerType.AI;

                int repairRange = 0;

                // Immobile engineers, and non-free-roaming humans that are not exporting a chart,
                // are limited to EngineeringRange; otherwise 0 means unlimited.
                if ( this.UnitData.MoveSpeed <= 0 ||
                     ( !isAI &&
                       !this.IsFreeRoaming &&
                       this.UnitData.Immutable.EngineeringRange > 0 &&
                       !Game.Instance.IsExportingUnitRelativeChart ) )
                    repairRange = this.UnitData.Immutable.EngineeringRange;
                toReturn = 1;

                // The range-limited mode caps the range at 80000, and an unlimited range becomes
                // 80000 too.
                if ( isFRDRangeLimited && ( repairRange == 0 || repairRange > 80000 ) )
                    repairRange = 80000;

          //targets (priorities)
      					bool onlyAssistAllies = (this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies);
      					// Teleporting engineers care less about distance when comparing targets,
      					// unless enemy teleport preventers are present.
      					bool teleporting = this.UnitData.Immutable.UsesTeleportation && Game.Instance.Options.HasTeleporting && this.CurrentRollup.EnemyTeleportPreventers.Count == 0;//not affected by buying mode, because that's too confusing

      					int maxSizeToAssist = this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge;
      					int planetNum = this.CurrentRollup.Planet.PlanetNumber;
      					// Planet settings are created on demand so that the lookup below always
      					// succeeds.
      					if ( !this.UnitData.Player.PerPlanetSettings.ContainsKey( planetNum ) )
      						this.UnitData.Player.PerPlanetSettings[planetNum] = new PlayerPlanetSettings();//create on demand
      					PlayerPlanetSettings planetSettings = this.UnitData.Player.PerPlanetSettings[planetNum];
      					if ( planetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != 0 )
      						maxSizeToAssist = planetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge;//override default if planet settings has something
      					FInt lowWorkAssistThreshold = FInt.FromParts( 0, 750 );//3/4

                toReturn += allUnits.Count;//since this is a surprisingly high theoretical cost for some reason!

                ForegroundObject target = null;
                int targetMetalCost = 0;
                bool targetWasEngineDamaged = false;
                bool targetWasDamagedAndIrreplaceable = false;
                for ( int i = 0; i < allUnits.Count; i++ )
                {
                    ForegroundObject otherObj = allUnits[i];
                    if ( otherObj.Health <= 0 )
                        continue;
                    if ( otherObj.ToBeRemoved )
                        continue;
                    if ( otherObj == this )
                        continue;
                    // A unit busy repairing a damaged target is skipped, unless it is
                    // self-building.
                    if ( otherObj.ObjectToAssist != null && otherObj.ObjectToAssist.Health < otherObj.ObjectToAssist.UnitData.MaxHealth &&
                         !otherObj.IsSelfBuilding )
                        continue;//in use as a repairer already

                  if ( otherObj.IsSelfBuilding )
                  {
                      if ( !otherObj.IsBuyQueueEnabled )
                          continue;
                      if ( otherObj.UnitData.Immutable.ShouldNotBeAutoAssistedDuringSelfBuilding )
                          continue;//no one can help these guys
                      if (otherObj.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0 &&
                          otherObj.CurrentPlanet != null && otherObj.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                        continue;
                      // Self-builders whose BuildMetalPerSecond is at or above the size limit are
                      // left alone; a limit of 0 disables the check.
                      if ( maxSizeToAssist > 0 && otherObj.UnitData.BuildMetalPerSecond >= maxSizeToAssist )
                          continue;//don't assist super huge projects basically forever, but allow things like early capital ship assembly
                  }
                    // A unit gets through only if it is repairable and damaged, is self-building,
                    // or has an assistable queue that the queue setting allows.
                    if ( ( otherObj.Health < otherObj.UnitData.MaxHealth || otherObj.EngineDamage != 0 ) &&
                         otherObj.UnitData.CanBeRepaired &&
                         (maxSizeToAssist <= 0 || otherObj.UnitData.RepairMetalPerSecond < maxSizeToAssist) )
                    { //damaged repair available things are additionally checked for engineer assignment size
                        if ( otherObj.LastDamagedGameSecond + ( otherObj.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond )
                            continue;//only repair things that haven't taken any recent damage
                    } else if ( !otherObj.IsSelfBuilding && !( otherObj.HasAssistableBuildQueue && !doNotAutoAssistQueues ) ) {
                        continue;
                    }
                    // With the low-power setting on, units whose buy queue is not enabled are
                    // skipped.
                    if ( doNotAutoAssistLowPowerShips && !otherObj.IsBuyQueueEnabled == true )
                      continue; // "Assist low power ships" is respected.
                    if ( otherObj.LastDamagedGameSecond + ( otherObj.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond )
                        continue;//only repair things that haven't taken any recent damage
                    if ( otherObj.UnitData.Immutable.ShipType == ShipType.Remains )
                        continue;//the remains immutable is set up so that when rebuilding is finished, it will automatically try to repair itself

                    if ( onlyAssistAllies &&
                         otherObj.UnitData.PlayerNumber != this.UnitData.PlayerNumber )
                        continue;
                    if ( isAI && !otherObj.UnitData.Immutable.AIAutomaticallyAssistsConstruction )
                      continue;//don't construction assist non-automatically built things, like transports. Auto assigns hurts their behavior
                    if ( otherObj.GetEffectiveShouldSuspendSpendingDueToLowReserves() )
                        continue;//if it's shut off from building due to insufficient metal and check to not spend metal, don't try to assist
                    if ( repairRange > 0 && !Mat.BasicRangeCheck( this.LocationCenter, otherObj.LocationCenter, repairRange ) )
                        continue;
                    //now check against our existing target type and prefer it if our current target kind matches the object's - this prevents waverers
                    if ( target != null )
                    {
                        if ( target.IsBuyQueueEnabled && !otherObj.IsBuyQueueEnabled )
                            continue;
                        if ( preferNonMilitary &&
                             !target.UnitData.Immutable.IsUnofficialMobileMilitary &&
                             otherObj.UnitData.Immutable.IsUnofficialMobileMilitary )
                            continue;
                    }

                    //mutating this obj here as it's a new temp, but since mutation rules are based upon a single-value atomic getting read/replaced, it
                    //shouldn't really be a risk
                    otherObj.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, 
                                                                             otherObj.LocationCenter, repairRange);

                    if (repairRange > 0 && repairRange < otherObj.WorkingDistance)
                        continue;
                    // Anything inside EngineeringRange counts as distance 0, and anything beyond
                    // is divided by 4096. Example: 20000 becomes 4, so close candidates tie on
                    // distance.
                    if(otherObj.WorkingDistance < UnitData.Immutable.EngineeringRange){
                      otherObj.WorkingDistance = 0;
                    } else {
                      otherObj.WorkingDistance = (otherObj.WorkingDistance >> 12);
                    }
                    otherObj.WorkingHealthPercent = (FInt)otherObj.Health / (FInt)otherObj.UnitData.MaxHealth;
                    bool otherObjIsDamagedAndIrreplaceable = otherObj.WorkingHealthPercent < Mat.One && otherObj.UnitData.Immutable.IrreplaceableRelativeValue > 0;
                    int otherObjMetal = otherObj.UnitData.MetalCost;
                    // Less than 0.75 of engine health remaining counts as substantial engine
                    // damage.
                    bool otherObjHasTakenSubstantialEngineDamage = otherObj.EngineHealthRemaining < lowWorkAssistThreshold;

                    bool otherIsPreferable;
                    if ( target == null )
                        otherIsPreferable = true;
                    else
                    {
                        otherIsPreferable = GetIsObjPreferableToOtherObj( preferNonMilitary, teleporting, target, targetMetalCost, targetWasEngineDamaged, targetWasDamagedAndIrreplaceable, otherObj, otherObjMetal, otherObjHasTakenSubstantialEngineDamage, otherObjIsDamagedAndIrreplaceable );
                    }
                    if ( otherIsPreferable )
                    {
                        target = otherObj;
                        targetWasEngineDamaged = otherObjHasTakenSubstantialEngineDamage;
                        targetWasDamagedAndIrreplaceable = otherObjIsDamagedAndIrreplaceable;
                        targetMetalCost = otherObjMetal;
                    }
                }
                // Both lists are made sure to exist, because the Count comparison below reads
                // both.
                if ( target != null &&
                     target.AssistingObjects == null)
                    target.AssistingObjects = new List<ForegroundObject>();
                if ( this.ObjectToAssist != null &&
                     this.ObjectToAssist.AssistingObjects == null)
                    this.ObjectToAssist.AssistingObjects = new List<ForegroundObject>();
                //avoid resetting our time each second
                if ( target != null &&
                     ( this.ObjectToAssist == null ||
                       !this.ObjectToAssistSetByPlayer ) &&
                     target != this.ObjectToAssist &&
                     //this is for construction coordination, for situations where the target died and everyone chose another target in the same order
                     ( this.ObjectToAssist == null ||
                       this.ObjectToAssist.AssistingObjects.Count > ( target.AssistingObjects.Count + 6 ) ||
                       ( isOurConstructionBackedUp && !( target.Health >= target.UnitData.MaxHealth && !( target.EngineDamage > 0 ) ) ) ) )
                    this.SetObjectToAssist( target, "ft" );
            }
        }
        return toReturn;
    }

    /// <summary>
    /// For an AI engineer that is not already going through a wormhole, sets a path to the nearest
    /// friendly planet. Returns true when a path was set and false when there is none or a jump is
    /// under way.
    /// </summary>
    private bool CheckForAIEngineerRetreat()
    {
        if ( this.CurrentCommands == null ||
             this.CurrentCommands.Count == 0 ||
             this.CurrentCommands[0].Type != UnitCommandType.Wormhole )
        {//if the AI is not currently jumping
            List<Planet> returnPath = Game.Instance.GetPathToNearestFriendlyPlanetSimOnly( this, false );//false, so don't use teleports, since destroying yourself isn't really a prime way to use teleports
            if ( returnPath.Count != 0 )
            {
                Game.Instance.SetWormholePathForShip( this, returnPath );
                return true;
            }
        }
        return false;
    }
}
