/*
 * Holds the movement and combat helpers of a unit: taking an enemy aboard as cargo, sending the
 * unit to a rally post, keeping attached modules and coordinated followers with their parent,
 * releasing carried ships a few at a time, moving through queued Move waypoints, and working out
 * hit chances and attack power against this unit. Rally, coordination, unloading and waypoint code
 * all act by clearing or adding entries in CurrentCommands and by setting destinations. The
 * coordination and unloading paths share NextCircularShipPlacementOffsetIndex and its reset
 * second, which pick entries from Game.Instance.CircularShipPostionOffsets so released or
 * following ships spread around a point. The hit-percent and attack-power methods only compute
 * values and issue no commands.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;

public partial class ForegroundObject
{

    /// <summary>
    /// Checks conditions in a fixed order and returns false at the first that fails, changing
    /// nothing. Only when every check passes does it mark the target as carried by this unit and
    /// set this unit's ability recharge. The starship check needs an exact match: a swallower with
    /// SwallowsEnemyStarshipsOnly set takes only starships, and one without it takes only
    /// non-starships.
    /// </summary>
    private bool MovePlayerUnitHelper_TrySwallow(ForegroundObject targetToCheck)
    {
        if (!targetToCheck.UnitData.Immutable.CanBeTransported)
            return false;
        else if (!targetToCheck.UnitData.Immutable.CanBeSwallowed)
            return false;
        else if (Player.AreSameTeam(targetToCheck.UnitData.PlayerNumber, this.UnitData.PlayerNumber))
            return false; //never swallow our own side
        else if (targetToCheck.CurrentPlanet != this.CurrentPlanet)
            return false;
        else if (targetToCheck.Health <= 0 || targetToCheck.ToBeRemoved)
            return false;
        else if (this.UnitData.Immutable.SwallowsEnemyStarshipsOnly != targetToCheck.UnitData.Immutable.IsStarship)
            return false;
        else if (this.TransportObjects != null && this.TransportObjects.Count >= this.UnitData.Immutable.TransportCapacity)
            return false; //already full
        else if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, targetToCheck.LocationCenter, this.UnitData.Immutable.SecondaryEngineeringRange) > this.UnitData.Immutable.SecondaryEngineeringRange)
            return false; //too far away
        else
        {
            // The type-count update runs while the target's TransportingObject still holds its old
            // value, before this unit is assigned.
            targetToCheck.CheckForSwallowingRelatedUnitTypeCountUpdates(this);
            targetToCheck.TransportingObject = this;
            this.SetAbilityRecharge(true);
            return true;
        }
    }

    /// <summary>
    /// Picks a rally post at random from the rollup. When the galaxy setting
    /// NoRallyingToAlliedRallyPost is on and this player has posts of its own, only those are used.
    /// Otherwise any allied post can be picked. With no post at all the method returns without
    /// changing anything.
    /// </summary>
    private void CheckForRally(bool WasFreeRoaming, bool WasAttackMoving, PlayerPlanetSettings PlanetSettings, bool CanOverrideAllOtherOrders)
    {
        ForegroundObject rallyPost;
        if (this.UnitData.Player.GalaxySettings.NoRallyingToAlliedRallyPost && this.CurrentMyRollup.MyRallyPosts.Count > 0)
            rallyPost = this.CurrentMyRollup.MyRallyPosts[Game.Instance.GameRandomSim.Next(0, this.CurrentMyRollup.MyRallyPosts.Count)];
        else if (this.CurrentRollup.AlliedRallyPosts.Count > 0)
            rallyPost = this.CurrentRollup.AlliedRallyPosts[Game.Instance.GameRandomSim.Next(0, this.CurrentRollup.AlliedRallyPosts.Count)];
        else
            return; //nothing to rally to

        // Overriding clears the current commands and drops the earlier free-roam and attack-move
        // flags, so the later steps act as if the unit had no mode of its own.
        if (CanOverrideAllOtherOrders)
        {
            this.ClearCommands(true, false, false, true);
            WasFreeRoaming = false;
            WasAttackMoving = false;
        }

        // The unit takes on the post's attack-move and free-roam modes. Its focal point is the
        // first non-empty of the post's focal point, the post's gather point, and the post's
        // location.
        if (rallyPost.IsAttackMoving)
        {
            this.IsAttackMoving = true;
            if (!Mat.IsPointEmpty(rallyPost.FocalPoint))
                this.FocalPoint = rallyPost.FocalPoint;
            else if (!Mat.IsPointEmpty(rallyPost.GatherPoint))
                this.FocalPoint = rallyPost.GatherPoint;
            else
                this.FocalPoint = rallyPost.LocationCenter;
        }
        if (rallyPost.IsFreeRoaming)
        {
            this.SetIsFreeRoaming(true);
            if (!Mat.IsPointEmpty(rallyPost.FocalPoint))
                this.FocalPoint = rallyPost.FocalPoint;
            else if (!Mat.IsPointEmpty(rallyPost.GatherPoint))
                this.FocalPoint = rallyPost.GatherPoint;
            else
                this.FocalPoint = rallyPost.LocationCenter;
        }

        // A redirector post hands on its queued Move and Wormhole commands in place of a single
        // rally point. HandledByRedirector stays false when the post has no commands or the
        // redirect is suppressed, and then the plain rally below runs.
        bool HandledByRedirector = false;
        if (rallyPost.UnitData.Immutable.Type == ForegroundObjectType.RedirectorRallyPost)
        {
            if (rallyPost.CurrentCommands != null && rallyPost.CurrentCommands.Count > 0)
            {
                bool SuppressRedirect = false;
                if (PlanetSettings != null && this.CurrentRollup != null)
                {
                    // Suppression applies only to unofficial mobile military when the planet
                    // setting is positive. With a setting of 5, allied mobile military counts from
                    // 0 to 5 suppress the redirect (Count < 6), and a count of 6 lets it through.
                    if (this.UnitData.Immutable.IsUnofficialMobileMilitary
                        && PlanetSettings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary > 0
                        && this.CurrentRollup.AlliedMobileMilitary.Count < PlanetSettings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary + 1)
                        SuppressRedirect = true;
                }

                if (!SuppressRedirect)
                {
                    UnitCommand tempCommand;
                    // When the first order sends the unit through a wormhole and the unit is
                    // within 2000 of the wormhole to that planet, a Move is queued before the
                    // copied orders.
                    if (rallyPost.CurrentCommands[0].Type == UnitCommandType.Wormhole)
                    {
                        Planet targetPlanet = rallyPost.CurrentCommands[0].TargetPlanet;
                        if (targetPlanet != null)
                        {
                            OtherObject wormhole = this.CurrentPlanet.GetWormholeToPlanet(targetPlanet);
                            if (wormhole != null && Mat.VeryBasicWrongRange(this.LocationCenter, wormhole.LocationCenter) <= 2000)
                            {
                                //step away from the wormhole first
                                int moveX;
                                // Each coordinate loses 1000 when positive and gains 1000
                                // otherwise. For example, (1500, -300) becomes (500, 700).
                                if (this.LocationCenter.X > 0)
                                    moveX = this.LocationCenter.X - 1000;
                                else
                                    moveX = this.LocationCenter.X + 1000;
                                // A coordinate that lands on exactly 0 becomes 100. For example, X
                                // = 1000 gives 0 and is then set to 100.
                                if (moveX == 0)
                                    moveX = 100;

                                int moveY;
                                if (this.LocationCenter.Y > 0)
                                    moveY = this.LocationCenter.Y - 1000;
                                else
                                    moveY = this.LocationCenter.Y + 1000;
                                if (moveY == 0)
                                    moveY = 100;

                                tempCommand = UnitCommand.Create();
                                // Move parameters are the target X and Y, then a mode code (1 for
                                // attack-move, 2 for free-roam, 0 for neither, with attack-move
                                // checked first), then the slowest boostable and non-boostable
                                // group speeds, where non-positive speeds are passed as 0.
                                tempCommand.Fill(UnitCommandType.Move, new object[] { moveX, moveY,
                                    this.IsAttackMoving ? 1 : this.IsFreeRoaming ? 2 : 0,
                                    this.SlowestBoostableGroupMoveSpeed > 0 ? this.SlowestBoostableGroupMoveSpeed : 0,
                                    this.SlowestNonBoostableGroupMoveSpeed > 0 ? this.SlowestNonBoostableGroupMoveSpeed : 0 });
                                this.AddCommand(tempCommand, true, false);
                            }
                        }
                    }

                    //copy the movement orders of the redirector
                    for (int i = 0; i < rallyPost.CurrentCommands.Count; i++)
                    {
                        tempCommand = rallyPost.CurrentCommands[i];
                        // Only Move and Wormhole commands are copied, in the post's order. Any
                        // other command type on the post is skipped.
                        if (tempCommand.Type == UnitCommandType.Move || tempCommand.Type == UnitCommandType.Wormhole)
                            this.AddCommand(tempCommand.CreateCopy(), true, false);
                    }
                    HandledByRedirector = true;
                }
            }
        }

        if (!HandledByRedirector)
        {
            // The rally point is the post's gather point when one is set, and the post's location
            // otherwise.
            ZenmevelPoint rallyPoint = rallyPost.LocationCenter;
            if (!Mat.IsPointEmpty(rallyPost.GatherPoint))
                rallyPoint = rallyPost.GatherPoint;
            if (WasFreeRoaming || WasAttackMoving || CanOverrideAllOtherOrders)
                this.FocalPoint = rallyPoint;
            // SetDestination runs before the mode flags are assigned. Those assignments replace
            // any mode copied from the post earlier in this path. The focal point is then set to
            // the rally point again if either mode ends up on. For example, with WasAttackMoving
            // true the unit ends up attack-moving toward the rally point.
            this.SetDestination(rallyPoint, false, CanOverrideAllOtherOrders);
            this.SetIsFreeRoaming(WasFreeRoaming);
            this.IsAttackMoving = WasAttackMoving;
            if (this.IsFreeRoaming || this.IsAttackMoving)
                this.FocalPoint = rallyPoint;
        }
    }

    /// <summary>
    /// Normal units play the sound. Minor-faction units whose stance is PlayerAlly or AllyToAll do
    /// not. Zombie units do not when onLocalTeam is true. Any other status plays it.
    /// </summary>
    private bool GetShouldPlayWormholeTransitionSound(bool onLocalTeam)
    {
        bool shouldPlay = true;
        switch (this.ActionStatus)
        {
            case ActionStatus.Normal:
                break;
            case ActionStatus.MinorFaction:
                switch (this.UnitData.Immutable.MinorFactionStance)
                {
                    case MinorFactionStance.PlayerAlly:
                    case MinorFactionStance.AllyToAll:
                        shouldPlay = false;
                        break;
                }
                break;
            case ActionStatus.Zombie:
                if (onLocalTeam)
                    shouldPlay = false;
                break;
        }
        return shouldPlay;
    }

    /// <summary>
    /// Module slot i is paired with ShipAttachmentPoints[i], so the module array must not be longer
    /// than the attachment point array. Each present module is moved to this ship's planet and
    /// takes its fade level before it is positioned. Modules with IgnoresAttachmentPointOffset sit
    /// at the ship's center.
    /// </summary>
    public void MovePlayerUnitModules()
    {
        if (this.Modules != null && this.CurrentPlanet != null)
        {
            for (int i = 0; i < this.Modules.Length; i++)
            {
                ForegroundObject module = this.Modules[i];
                if (module == null)
                    continue;

                ShipAttachmentPoint attachmentPoint = this.UnitData.Immutable.ShipAttachmentPoints[i];
                if (this.CurrentPlanet != module.CurrentPlanet)
                    module.SetCurrentPlanet(this.CurrentPlanet, true, true);
                if (this.FadeInAmount != module.FadeInAmount)
                    module.FadeInAmount = this.FadeInAmount;

                int offsetX = 0;
                int offsetY = 0;
                if (!module.UnitData.Immutable.IgnoresAttachmentPointOffset)
                {
                    //rotate the attachment offset along with the ship
                    ZenmevelPoint origin = ZenmevelPoint.Create(0, 0);
                    ZenmevelPoint offset = ZenmevelPoint.Create(attachmentPoint.XOffset, attachmentPoint.YOffset);
                    int distance = Mat.ApproxDistanceBetweenPointsFast(origin, offset, -1);
                    FInt angle = Mat.AngleBetweenPointsRadians(origin, offset);
                    angle += this.RotationRadiansSim;
                    offsetX = (distance * Mat.Cos(angle)).IntValue;
                    offsetY = (distance * Mat.Sin(angle)).IntValue;
                }
                module.SetPosition(this.LocationCenter.X + offsetX, this.LocationCenter.Y + offsetY);
            }
        }
    }

    /// <summary>
    /// Runs only for units with attachment points, and only when AIAutoRebuildModules is set or the
    /// owner is not an AI player and the unit is not a minor faction. A point qualifies when its
    /// module slot is empty but a last module type is recorded for it.
    /// </summary>
    public void CheckForModuleRebuild()
    {
        if(this.UnitData.Immutable.ShipAttachmentPoints != null && this.UnitData.Immutable.ShipAttachmentPoints.Length > 0
            && (this.UnitData.Immutable.AIAutoRebuildModules || (this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction) ))
        {

            
            List<int> tempList;
            //do any modules need to be rebuilt?
            for(int i = 0; i < this.UnitData.Immutable.ShipAttachmentPoints.Length; i++)
            {
                //a module has been detached at this attachment point (from shield generator seperation for example).
                if(Modules[i] == null
                    && LastModuleTypeToAttachmentPointMappings[i] != ForegroundObjectType.None)
                {
                    bool alreadyQueued = false;
                    // Queue items are matched by type only. Any item of that type counts as
                    // already queued, whichever attachment point it was meant for.
                    if (this.BuyQueue != null)
                    {
                        foreach(BuyQueueItem tempItem in this.BuyQueue)
                        {
                            if (tempItem.TypeToBuild == LastModuleTypeToAttachmentPointMappings[i])
                            {
                                alreadyQueued = true;
                                break;
                            }
                        }
                    }
                    if (alreadyQueued)
                        //skip this module attachment point because the ship already has a buy queue item to rebuild this module
                        continue;

                    if (ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(this, this.LastModuleTypeToAttachmentPointMappings[i], false) == 0)
                    {
                        //skip this module attachment point because ship has no attachment point of the desired module type available
                        continue;
                    }
                    

                    //add a buy queue item to rebuild it
                    
                    tempList = new List<int>();
                    tempList.Add(i);
                    // Each rebuild asks for one unit of the recorded type, passing a list that
                    // holds only this attachment index.
                    AdjustBuyQueue(this.LastModuleTypeToAttachmentPointMappings[i], 1, -1, tempList);
                }
            }
        }

    }

    /// <summary>
    /// Keeps coordinated followers with this leader. Across planets this works through wormhole
    /// orders, and on the same planet through moves to a spread-out point near the leader or near
    /// its destination.
    /// </summary>
    public void CheckForCoordinatedShipsThatNeedMoveOrders()
    {
        if (this.CoordinatedShips.Count == 0) //nothing to do!
            return;

        ForegroundObject FGO;
        // Under loose coordination rules, a mobile leader with no engine health left releases
        // every follower and does nothing else.
        if (!this.UnitData.Immutable.UseTightCoordinationRules && this.UnitData.MoveSpeed > 0 && this.EngineHealthRemaining <= Mat.Zero)
        {
            //do limited actions instead
            for (int i = 0; i < this.CoordinatedShips.Count; i++)
            {
                FGO = this.CoordinatedShips[i];
                FGO.RemoveFromCoordination();
            }
            return;
        }

        // waypoint is set only when the leader's first command is a wormhole jump and the leader
        // is within 3000 of the wormhole leading there. It names the planet that followers on this
        // planet should jump to.
        Planet waypoint = null;
        if (this.CurrentPlanet != null
            && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[0].Type == UnitCommandType.Wormhole)
        {
            //iterate each wormhole of current planet
            OtherObject wh;
            // The first wormhole with a matching endpoint ends the search even when it is too far
            // away, and in that case waypoint stays null.
            for (int w = 0; w < this.CurrentPlanet.FgWormholes.Count; w++)
            {
                wh = this.CurrentPlanet.FgWormholes[w];
                //look for the one on this planet that leads to where we want to go!
                if (wh.MobileData.WormholeData.WormholeEndpoint == this.CurrentCommands[0].TargetPlanet)
                {
                    if(Mat.VeryBasicWrongRange(this.LocationCenter, wh.LocationCenter) <= 3000) 
                        // if the command is to leave we must wait until fully near the wormhole
                        waypoint = this.CurrentCommands[0].TargetPlanet;
                    break;
                }
            }
        }

        for (int i = 0; i < this.CoordinatedShips.Count; i++)
        {
            FGO = this.CoordinatedShips[i];
            // A follower that names another coordinating ship is dropped from this list. i is
            // stepped back so the element shifted into slot i is not skipped.
            if (FGO.CoordinatingShip != this)
            {
                //you're not my master, this is just too confusing!
                this.CoordinatedShips.RemoveAt(i);
                i--;
                continue;
            }
            
            //check the planets first, to see if they are the same / have changed
            Planet SetPlanetTo = null;

            // If both planets are null, this does not count as being on the same planet.
            bool PlanetsAreTheSame = this.CurrentPlanet == FGO.CurrentPlanet && this.CurrentPlanet != null;

            // When planets differ, a follower already on waypoint is left alone. One on a linked
            // planet gets a wormhole order back here, unless its first command is already a
            // wormhole to this planet. A follower anywhere else is released and destroyed.
            if (this.CurrentPlanet != FGO.CurrentPlanet && this.CurrentPlanet != null && FGO.CurrentPlanet != null)
            {
                //if following the leader his wormholes make them arrive at different planets, ignore the fact they are not in teh same planet

#pragma warning disable RECS0018
                if (FGO.CurrentPlanet == waypoint)
                {
                    //if wormholing to same place, that's fine
                }
                else if (this.CurrentPlanet.LinkedPlanets.Contains(FGO.CurrentPlanet))
                {
                    //if the one I am following is warping to where I'm going, that's fine
                    if (FGO.CurrentCommands == null
                        || FGO.CurrentCommands.Count == 0
                        || FGO.CurrentCommands[0].Type != UnitCommandType.Wormhole
                        || FGO.CurrentCommands[0].TargetPlanet != this.CurrentPlanet)
                    {
                        SetPlanetTo = this.CurrentPlanet;
                    }
                }
                else
                {
                    //shuffling stuff around or something that shouldn't be happening, kill this one off!
                    FGO.RemoveFromCoordination();
                    FGO.Die(DeathCause.CoordinatedShipThatFellTooFarBehind, null);
                    // The index is stepped back, so slot i is visited again on the next pass.
                    i--;
                    continue;
                }
#pragma warning restore RECS0018
            }
            //next check if it needs a 'set planet' order
            if (PlanetsAreTheSame && waypoint != null && waypoint != FGO.CurrentPlanet
                && (FGO.CurrentCommands == null || FGO.CurrentCommands.Count == 0 || FGO.CurrentCommands[0].Type != UnitCommandType.Wormhole || FGO.CurrentCommands[0].TargetPlanet != waypoint))
            {
                // A follower on the same planet is sent through to waypoint unless its first
                // command already is a wormhole to it.
                SetPlanetTo = waypoint;
            }

            if (SetPlanetTo != null)
            {
                // The follower's commands are cleared first, so the wormhole order replaces
                // whatever it was doing. The order carries the planet number followed by three
                // zeros.
                FGO.ClearCommands(true, false, false, true);
                UnitCommand tempUC = UnitCommand.Create();
                tempUC.Fill(UnitCommandType.Wormhole, new object[] { SetPlanetTo.PlanetNumber, 0, 0, 0 });
                FGO.AddCommand(tempUC, false, false);
            }

            //if they are the same, do a lot of other special stuff
            if (PlanetsAreTheSame)
            {
                //for these, the destination must change with the old one
                ZenmevelPoint destination = ZenmevelPoint.ZeroZeroInstance;
                // The target is the leader's destination if one is set, and the leader's location
                // otherwise. A follower is sent there only when both it and its own destination
                // are more than 3500 away, and an empty follower destination counts as far. For
                // example, a follower 4000 away whose destination is 1000 from the target is left
                // alone.
                if (Mat.IsPointEmpty(this.DestinationPoint))
                {
                    if (Mat.VeryBasicWrongRange(FGO.LocationCenter, this.LocationCenter) > 3500 && (Mat.IsPointEmpty(FGO.DestinationPoint) || Mat.VeryBasicWrongRange(FGO.DestinationPoint, this.LocationCenter) > 3500))
                    {
                        destination = this.LocationCenter;
                    }
                }
                else
                {
                    if (Mat.VeryBasicWrongRange(FGO.LocationCenter, this.DestinationPoint) > 3500 && (Mat.IsPointEmpty(FGO.DestinationPoint) || Mat.VeryBasicWrongRange(FGO.DestinationPoint, this.DestinationPoint) > 3500))
                    {
                        destination = this.DestinationPoint;
                    }
                }
                if (!Mat.IsPointEmpty(destination))
                {
                    // The placement index resets when more than 20 game seconds have passed since
                    // it was last used. If it was last used at second 100, the reset happens from
                    // second 121.
                    if (this.LastGameSecondReset_NextCircularShipPlacementOffsetIndex + 20 < Game.Instance.GameSecond)
                            this.NextCircularShipPlacementOffsetIndex = 0; // Reset the array since it's been too long

                    // ZenmevelPoint is changed in place after reading from the shared offsets
                    // table. It is a value copy here, otherwise the table would drift.
                    ZenmevelPoint OffsetDestination = Game.Instance.CircularShipPostionOffsets[this.NextCircularShipPlacementOffsetIndex];
                    // The table entry is added to the target, so successive followers get
                    // different points around it.
                    OffsetDestination.X += destination.X;
                    OffsetDestination.Y += destination.Y;

                    FGO.SetDestination(OffsetDestination, false, true);

                    // The timestamp is refreshed on every use, so the reset above fires only after
                    // a quiet gap. The index wraps to 0 after the last table entry.
                    this.LastGameSecondReset_NextCircularShipPlacementOffsetIndex = Game.Instance.GameSecond;
                    this.NextCircularShipPlacementOffsetIndex++;
                    if (!(this.NextCircularShipPlacementOffsetIndex < Game.Instance.CircularShipPostionOffsets.Length))
                        this.NextCircularShipPlacementOffsetIndex = 0; // Reset the array it has reached it's limit
                }
            }

        }
    }

    /// <summary>
    /// Releases at most numberOfShipsToUnload carried ships per call. It runs only while this
    /// transport is on a planet, alive, carrying ships, and its approximate distance from the zero
    /// point is under 60000. With an unload queue, items are served in order, and each takes ships
    /// of its Type, with None meaning any type. Without a queue, ships leave from the front of the
    /// list.
    /// </summary>
    public void ProgressGradualTransportUnloading(int numberOfShipsToUnload)
    {
        if (this.CurrentPlanet != null
            && this.ToBeRemoved == false
            && this.Health > 0
            && this.TransportObjects != null
            && this.TransportObjects.Count > 0
            && Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, Mat.ZeroPoint, 60000) < 60000
            )
        {
            if (this.TransportUnloadQueue != null && this.TransportUnloadQueue.Count > 0)
            {
                TransportUnloadQueueItem tempItem;
                ForegroundObject tempFGO;
                for (int i = 0; i < this.TransportUnloadQueue.Count; i++)
                {
                    tempItem = this.TransportUnloadQueue[i];

                    // Scanning from the end means RemoveAt(j) does not move the indices still to
                    // be visited below j.
                    for (int j = this.TransportObjects.Count - 1; j >= 0 && numberOfShipsToUnload > 0 && tempItem.AmountToUnload > 0; j--)
                    { //loop while j >= 0 so we can remove items safely
                        tempFGO = this.TransportObjects[j];
                        if(tempItem.Type == ForegroundObjectType.None || tempFGO.UnitData.Immutable.Type == tempItem.Type)
                        {
                            //this is the type of ship we want, or we'll take anything.
                            numberOfShipsToUnload--;
                            tempItem.AmountToUnload--;

                            //remove the ship from this transport
                            this.TransportObjects.RemoveAt(j);
                            UnloadSingleShip(tempFGO);

                            //if we've unloaded enough, skip this loop!
                            if(numberOfShipsToUnload <= 0 || tempItem.AmountToUnload <= 0)
                                break;
                        }
                    }//for each TransportObject

                    // An item is removed when its amount reaches 0, or when budget is left after
                    // scanning it, since that means no more matching ships were aboard. If the
                    // budget ran out first, the item stays with its remaining amount for a later
                    // call. For example, an item asking for 3 with 1 matching ship aboard and a
                    // budget of 5 unloads 1 ship and is then removed with the budget at 4.
                    if(tempItem.AmountToUnload <= 0 || numberOfShipsToUnload > 0)
                    {//we unloaded all of the requested ships
                        this.TransportUnloadQueue.RemoveAt(i--);
                    }

                }//for each item in the TransportUnloadQueue

                // Unloading is cleared only when the queue empties. The no-queue branch below
                // leaves the flag unchanged.
                if(this.TransportUnloadQueue.Count <= 0)
                    this.Unloading = false;

            }
            else
            {//no unload queue, look at TransportObjects directly
                while (this.TransportObjects.Count > 0 && numberOfShipsToUnload > 0)
                {
                    numberOfShipsToUnload--;
                    
                    ForegroundObject iObject = this.TransportObjects[0];
                    this.TransportObjects.RemoveAt(0);
                    UnloadSingleShip(iObject);
                }
            }
        }
    }

    /// <summary>
    /// Sets up a ship already removed from TransportObjects. The ship is placed at this transport's
    /// center, its fade starts from zero, its transport links are cleared, its attack recharge is
    /// set (with the half-reload flag taken from this transport), it joins this planet, and it
    /// picks up temporary cloaking when this transport is cloaked. It is then ordered to a spread
    /// point taken from the shared placement table.
    /// </summary>
    private void UnloadSingleShip(ForegroundObject obj)
    {
        obj.LocationCenter = this.LocationCenter;
        obj.FadeInAmount = 0;
        obj.IsFadingOut = false;
        obj.ObjectToTransport = null;
        obj.TransportingObject = null;
        obj.SetAttackRecharge(false, false, this.UnitData.Immutable.TransportUnloadsShipsAtHalfReloadTimeInsteadOfFull);
        obj.SetCurrentPlanet(this.CurrentPlanet, true, true);
        if (this.CloakingLevel != CloakingLevel.None)
            obj.InheritTemporaryCloakingFromParentObject();

        if (this.LastGameSecondReset_NextCircularShipPlacementOffsetIndex + 20 < Game.Instance.GameSecond)
                this.NextCircularShipPlacementOffsetIndex = 0; // Reset the array since it's been too long

        // The index is read here but not advanced or timestamped, so ships unloaded between
        // advances get the same offset.
        ZenmevelPoint OffsetDestination = Game.Instance.CircularShipPostionOffsets[this.NextCircularShipPlacementOffsetIndex];
        OffsetDestination.X += this.LocationCenter.X;
        OffsetDestination.Y += this.LocationCenter.Y;

        // The third ClearCommands flag is true only for a transport owned by an AI player and in
        // normal status.
        obj.ClearCommands(true, true, this.UnitData.Player.Type == PlayerType.AI && this.ActionStatus == ActionStatus.Normal, true);

        obj.SetDestination(OffsetDestination, false, true);
    }

    /// <summary>
    /// Makes the first queued Move command the active destination and returns true when it does. It
    /// returns false with no change when there are no commands, when the unit is assisting an ally,
    /// when the first command is not a Move, or when it has a kill target while chasing,
    /// attack-moving or free-roaming.
    /// </summary>
    public bool CheckWaypoints()
    {
        if (this.CurrentCommands == null || this.CurrentCommands.Count == 0)
            return false;
        else if(this.ObjectToAssist != null)
            return false; //if we are coming to an ally
        else
        {
            UnitCommand tempCommand = this.CurrentCommands[0];
            if(tempCommand.Type != UnitCommandType.Move)
                return false;
            // A Move already reached is removed, the destination is cleared, and the next command
            // is tried recursively, so a run of reached moves is used up in a single call.
            if (tempCommand.TargetPoint == LocationCenter)
            {
                RemoveCommand(tempCommand);
                SetDestinationInner(ZenmevelPoint.Create(0, 0), false);
                return CheckWaypoints();
            }
            
            else if (this.ObjectToKill != null && (this.ShouldChaseObjectToKill == true || this.IsAttackMoving || this.IsFreeRoaming))
                return false;
            else if (!Mat.IsPointEmpty(this.DestinationPoint))
            {
                // When a destination is already set, only that destination is replaced and the
                // focal point is left unchanged.
                this.SetDestinationInner(tempCommand.TargetPoint, true);
                return true;
            }
            else
            {
                // With no destination set, an attack-moving or free-roaming unit also moves its
                // focal point to the new destination, unless it is waiting at the focal point.
                this.SetDestinationInner(tempCommand.TargetPoint, true);
                if (this.IsAttackMoving || this.IsFreeRoaming)
                {
                    if(!this.IsWaitingAtFocalPoint)
                        this.FocalPoint = this.DestinationPoint;
                }
                // If the new destination equals the current location, the command is dropped and
                // the next one is tried.
                if (this.DestinationPoint == this.LocationCenter)
                {
                    this.RemoveCommand(tempCommand);
                    return this.CheckWaypoints();
                }
                else
                    return true;
            }
        }
    }

    /// <summary>
    /// Overload that throws away the in-range flag.
    /// </summary>
    public int GetHitPercent(ForegroundObject AttackingUnit, int RangeBetweenShips, bool IsForDirectAttack, bool CareAboutTractors)
    {
        bool PlaceHolder = false;
        return GetHitPercent(AttackingUnit, RangeBetweenShips, IsForDirectAttack, CareAboutTractors,  out PlaceHolder);
    }

    /// <summary>
    /// Returns -1 when this attacker cannot damage this unit or this unit is temporarily
    /// invincible, 100 when the attacker can hit now, and 0 otherwise. The out flag is true exactly
    /// when 100 is returned. A negative RangeBetweenShips makes the method measure the distance
    /// itself.
    /// </summary>
    public int GetHitPercent(ForegroundObject AttackingUnit, int RangeBetweenShips, bool IsForDirectAttack, bool CareAboutTractors, out bool IsInRangeForFiringOnFiniteCounterShooter)
    {
        //first check if it can attack
        if (this.UnitData.GetAttackPowerAgainstThis(AttackingUnit, 0, 0, 0, this.ProtectingForceField ?? this.CurrentExoShield) <= 0)
        {
            IsInRangeForFiringOnFiniteCounterShooter = false;
            return -1; //can't attack here
        }
        else if (this.GetHasTemporaryInvincibility())
        {
            IsInRangeForFiringOnFiniteCounterShooter = false;
            return -1; //can't attack here
        }
        //next, blindness to non-snipers
        else if ((this.UnitData.Immutable.RadarDampeningRange <= 0 || AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening) //the blind target is either itemless or the target is immune to it.
            && AttackingUnit.UnitData.Immutable.ShotIsSniper)
        {
            IsInRangeForFiringOnFiniteCounterShooter = true;
            return 100;
        }
        else if (AttackingUnit.HeldByTractorBeam == this)
        {
            IsInRangeForFiringOnFiniteCounterShooter = true;
            return 100;
        }
        else
        {
            if (RangeBetweenShips >= 0)
            {
                //check item: is the target NOT immune to radar dampening for some reason, and does the blind target have a range and doesn't satisfy it - if so, blindness applies!
                if (!AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening
                            && this.UnitData.Immutable.RadarDampeningRange > 0
                            && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = false;
                    return 0; //can't attack here
                }
                else if(AttackingUnit.UnitData.Immutable.ShotIsSniper)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = true;
                    return 100;
                }
                else if (CareAboutTractors && AttackingUnit.UnitData.Immutable.NumberTractorBeams > 0)
                {
                    // When CareAboutTractors is set, an attacker with tractor beams must also be
                    // within TractorBeamRange. Otherwise it goes on to the attack range check.
                    if (AttackingUnit.UnitData.Immutable.TractorBeamRange < RangeBetweenShips)
                    {
                        IsInRangeForFiringOnFiniteCounterShooter = false;
                        return 0; //can't attack here
                    }
                }
                // Under enemy radar jammers or on an offroad planet, the distance is doubled for
                // attackers that are neither melee nor explode on contact. For example, a distance
                // of 700 becomes 1400, which an attack range of 1000 no longer reaches, since the
                // range must be strictly greater.
                if(AttackingUnit.CurrentRollup != null
                    && (AttackingUnit.CurrentRollup != null && AttackingUnit.CurrentRollup.EnemyRadarJammers.Count > 0
                        || (AttackingUnit.CurrentPlanet != null && AttackingUnit.CurrentPlanet.IsOffroad))//path is affected by at least one radar jammer
                    && !AttackingUnit.UnitData.Immutable.ShotIsMelee
                    && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
                    RangeBetweenShips += RangeBetweenShips;
                if (AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = true;
                    return 100; //100% chance of hitting
                }
            }
            else
            {
                // The distance is measured with the attack range as the cap argument. The checks
                // after it are the same as in the branch above.
                RangeBetweenShips = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, AttackingUnit.LocationCenter, AttackingUnit.UnitData.Immutable.AttackRange);

                //check item: is the target NOT immune to radar dampening for some reason, and does the blind target have a range and doesn't satisfy it - if so, blindness applies!
                if (!AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening
                            && this.UnitData.Immutable.RadarDampeningRange > 0
                            && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = false;
                    return 0; //can't attack here
                }
                else if (AttackingUnit.UnitData.Immutable.ShotIsSniper)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = true;
                    return 100;
                }
                else if (CareAboutTractors && AttackingUnit.UnitData.Immutable.NumberTractorBeams > 0)
                {
                    if (AttackingUnit.UnitData.Immutable.TractorBeamRange < RangeBetweenShips)
                    {
                        IsInRangeForFiringOnFiniteCounterShooter = false;
                        return 0; //can't attack here
                    }
                }
                if (AttackingUnit.CurrentRollup != null
                    && (AttackingUnit.CurrentRollup != null && AttackingUnit.CurrentRollup.EnemyRadarJammers.Count > 0
                        || (AttackingUnit.CurrentPlanet != null && AttackingUnit.CurrentPlanet.IsOffroad))//path is affected by at least one radar jammer
                    && !AttackingUnit.UnitData.Immutable.ShotIsMelee
                    && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
                    RangeBetweenShips += RangeBetweenShips;

                if (AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = true;
                    return 100; //100% chance of hitting
                }
            }

            //check for things that have adjacency-range crazy effects
            if (AttackingUnit.UnitData.Immutable.ShotIsMelee
                || AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
            {
                if (AttackingUnit.UnitData.Immutable.LoneUnitRadius + this.UnitData.Immutable.LoneUnitRadius >= RangeBetweenShips)
                {
                    IsInRangeForFiringOnFiniteCounterShooter = true;
                    return 100; //this is really just another variation of "within range"
                }
            }

            IsInRangeForFiringOnFiniteCounterShooter = false;
            return 0; //it it could be in range but isn't counts when firing happens after moving
        }
    }

    /// <summary>
    /// Returns -1 when the attacker cannot damage this unit at all, and otherwise 100 or 0
    /// depending on GetEffectiveIsInAttackRange.
    /// </summary>
    public int GetForceFieldHitPercent(ForegroundObject AttackingUnit)
    {
        if (this.UnitData.GetAttackPowerAgainstThis(AttackingUnit, 0, 0, 0, this.ProtectingForceField ?? this.CurrentExoShield) <= 0)
            return -1; //can't attack here
        return GetEffectiveIsInAttackRange(AttackingUnit) ? 100 : 00;
    }

    /// <summary>
    /// This range test differs from GetHitPercent in three ways: reach is the attack range plus
    /// CurrentForceFieldRadius, there is no tractor range check, and snipers return true before any
    /// radar dampening check. An attacker held by this unit's tractor beam, or by a unit this force
    /// field protects, always hits.
    /// </summary>
    public bool GetEffectiveIsInAttackRange(ForegroundObject AttackingUnit)
    {
        if (AttackingUnit.UnitData.Immutable.ShotIsSniper)
            return true;
        if (AttackingUnit.HeldByTractorBeam != null
            && (AttackingUnit.HeldByTractorBeam == this || AttackingUnit.HeldByTractorBeam.ProtectingForceField == this))
            return true; //you are in my tractor beam! I can hit you, because you are so close.

        int RangeBetweenShips;

        // For example, an attack range of 800 plus a field radius of 400 gives 1200, so a distance
        // of 1000 hits, while the same distance doubled to 2000 under jammers does not.
        int MaxRange = AttackingUnit.UnitData.Immutable.AttackRange + CurrentForceFieldRadius;
        RangeBetweenShips = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, AttackingUnit.LocationCenter, MaxRange);
        if (!AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening)
        {
            if (this.UnitData.Immutable.RadarDampeningRange > 0 //you have an item
                    && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange)
                return false; //can't attack here

        }
        if (AttackingUnit.CurrentRollup != null
                && (AttackingUnit.CurrentRollup != null && AttackingUnit.CurrentRollup.EnemyRadarJammers.Count > 0
                    || (AttackingUnit.CurrentPlanet != null && AttackingUnit.CurrentPlanet.IsOffroad))//path is affected by at least one radar jammer 
                && !AttackingUnit.UnitData.Immutable.ShotIsMelee
                && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
            RangeBetweenShips += RangeBetweenShips;
        if (MaxRange > RangeBetweenShips)
        {

            return true; //100% chance of hitting
        }


        //check for things that have adjacency-range crazy effects
        if (AttackingUnit.UnitData.Immutable.ShotIsMelee
            || AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
        {
            if (AttackingUnit.UnitData.Immutable.LoneUnitRadius + this.UnitData.Immutable.LoneUnitRadius >= RangeBetweenShips)
                return true; //this is really just another variation of "within range"
        }

        return false; //it it could be in range but isn't counts when firing happens after moving
    }

    public int GetAttackPowerAgainstThis(ForegroundObject AttackingObject)
    {
        // Begins with the base power against this unit's live armor boost, armor damage, health
        // and shield. The attacker's modifiers then apply in a fixed order: armor multiplier,
        // missing-health multiplier, munitions boost, the quarter cut for laser shots against a
        // laser reducer, the attack-reducing field scale, and the force-field planet adjustments.
        // Integer division truncates at each step.
        int toReturn = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount, this.ArmorDamage, this.Health, this.ProtectingForceField ?? this.CurrentExoShield);
        if (AttackingObject.UnitData.Immutable.AttackMultipliedByTargetArmor)
        {
            int ArmorMultiplier;
            // The armor rating value is multiplied by the boost count when boosted, then clamped
            // to the attacker's minimum and maximum multipliers. For example, a rating value of 20
            // with 2 boosts gives 40, which a maximum of 30 clamps to 30.
            if (this.EffectiveArmorBoostedCount > 0)
                ArmorMultiplier = this.UnitData.SquareRootOf100TimesArmorRating * this.EffectiveArmorBoostedCount;
            else
                ArmorMultiplier = this.UnitData.SquareRootOf100TimesArmorRating;

            if (ArmorMultiplier < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier)
                ArmorMultiplier = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;

            if (ArmorMultiplier > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier)
                ArmorMultiplier = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;

            toReturn *= ArmorMultiplier;
        }
        if (AttackingObject.UnitData.Immutable.AttackIncreasesAsTargetHealthPercentGoesDown)
        {
            // The missing health percent becomes the multiplier. At 30 percent health it is 70. It
            // uses the same clamp as the armor multiplier, and both multipliers stack when both
            // flags are set.
            int HealthMultiplier = 100 - this.HealthPercentAsInteger;

            if (HealthMultiplier < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier)
                HealthMultiplier = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;

            if (HealthMultiplier > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier)
                HealthMultiplier = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;

            toReturn *= HealthMultiplier;
        }
        // For example, a boost of 0.5 scales 200 to 300.
        if (AttackingObject.EffectiveMunitionsBoostedAmount.RawValue != 0)
        // munitions test
        {
            //add the extra percent amounts onto 1x, giving us our multiplier!
            toReturn = ((FInt)toReturn * (AttackingObject.EffectiveMunitionsBoostedAmount + Mat.One)).ToInt();
        }

        //if you have a laser reducer, ur teh suxors
        if (this.ProtectingLaserReducer != null
            && AttackingObject.UnitData.Immutable.ShotIsLazer)
            toReturn = toReturn / 4;

        if (AttackingObject.ProtectingHumanOnlyAttackReducingForceField != null)
        {
            // An attacker inside an attack-reducing force field is scaled by its own
            // AttackMultiplierWhenUnderAttackReducingForceField, and the result is truncated to an
            // integer.
            toReturn = (((FInt)toReturn) * AttackingObject.UnitData.Immutable.AttackMultiplierWhenUnderAttackReducingForceField).IntValue;
        }

        // For a unit that creates a force field, enemy inhibitors double the power and allied
        // boosters halve it. Both can apply: 101 becomes 202 and then 101 again.
        if (this.UnitData.Immutable.CreatesForceField
            && this.CurrentRollup != null)
        {
            if (this.CurrentRollup.EnemyNewStylePlanetArmorInhibitors.Count > 0)
                toReturn *= 2;

            if (this.CurrentRollup.AlliedPlanetArmorBoosters.Count > 0)
                toReturn /= 2;

        }


        return toReturn;
    }

}
