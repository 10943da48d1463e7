/*
 * Builds units from a unit's buy queue and manages that unit's command list, attack target,
 * transport link and tractor-beam links. BuyNextItemInQueue creates the new object through
 * Game.Instance.AddFgObject. It then copies the builder's gather point, destination, target,
 * attack-move flags, move and wormhole commands and control groups onto the new object, queues
 * modules from a template, and may dispatch batched scouts. Commands live in CurrentCommands:
 * AddCommand parses each one against the last before appending it, CheckExecCommands runs only the
 * head, and every removal path goes through RemoveCommand. SetObjectToKill keeps each target's
 * TargetedBy and TargetedByParalyzers counts in step with who is aiming at it, and
 * SetBestObjectToKill reads those counts to spread or focus fire.
 */
using Zenmevel.Universal;
using System.Collections.Generic;
using System;

public partial class ForegroundObject{

    /// <summary>
    /// Creates the next item of the buy queue, provided the reserved object number for it is still free.
    /// Units that can spawn ships at the player's warp gates build at one of those instead of here.
    /// </summary>
    public ForegroundObject BuyNextItemInQueue( int NextNumber, ForegroundObjectType TypeToBuild, int TemplateIndex, int DestinationModuleIndex )
    {
        #region Don't Buy Cases
        // A build needs a positive reserved number that no live object holds yet. Zero or negative
        // means nothing is reserved, so the call returns null.
        if ( NextBuildFGObjectNumber > 0 )
        {
            // If the reserved number already belongs to an object, the reservation is reset to -1.
            // Later calls then keep returning null until a new number is reserved.
            ForegroundObject Lookup = Game.Instance.TryGetFgObject( NextBuildFGObjectNumber );
            if ( Lookup != null )
            {
                //that foreground object number is already taken, so drop it
                NextBuildFGObjectNumber = -1;
                return null;
            }
        }
        else
            return null; //no object number reserved for the next build

        // A builder with no planet, or one already marked for removal, has nowhere to place the
        // new unit.
        if ( CurrentPlanet == null || ToBeRemoved )
            return null;
        // Until the owning player has had a resource event, nothing in the queue is built.
        if ( UnitData.Player.HasHadResourceEvent == false )
            return null;

        #endregion

        #region Transport Build Check
        // BuildingPlacement is the object the new unit spawns beside. It inherits orders from that
        // object, which is either a qualifying warp gate or this unit itself.
        ForegroundObject BuildingPlacement = null;
        // Only gates of the exact type named in CanSpawnShipsAtIntragalacticWarpGate qualify. They
        // must also be on a planet and in a rollup, be on a different planet from this unit, have
        // their buy queue enabled, not be self-building and not be marked for removal.
        if ( UnitData.Immutable.CanSpawnShipsAtIntragalacticWarpGate != ForegroundObjectType.None )
        {
            ForegroundObject Transport = null;
            for ( int i = 0; i < UnitData.Player.IntragalacticWarpGates.Count; i++ )
            {
                Transport = UnitData.Player.IntragalacticWarpGates[ i ];
                if ( Transport.UnitData.Immutable.Type != UnitData.Immutable.CanSpawnShipsAtIntragalacticWarpGate ) continue; //not a valid transport, we're only doing ones we can build from!
                if ( Transport.CurrentPlanet == null ) continue; //not valid
                if ( Transport.CurrentRollup == null ) continue; //not valid
                if ( Transport.CurrentPlanet == this.CurrentPlanet ) continue; //ignore ones at this planet
                if ( !Transport.IsBuyQueueEnabled ) continue;
                if ( Transport.IsSelfBuilding ) continue; //not valid
                if ( Transport.ToBeRemoved ) continue; //not valid
                if ( BuildingPlacement == null )
                    BuildingPlacement = Transport;
                else
                {
                    // Next(0, 100) > 50 holds for 49 of its 100 results, so each later qualifying
                    // gate replaces the current pick 49% of the time. For example, with gates A, B
                    // and C, A is picked first; B replaces it 49% of the time, and C then replaces
                    // whichever is held 49% of the time.
                    if ( Game.Instance.GameRandomSim.Next( 0, 100 ) > 50 )
                        BuildingPlacement = Transport;
                }
            }
        }
        // With no qualifying gate, or when this unit type cannot spawn at gates, the unit builds
        // at this object itself.
        if ( BuildingPlacement == null )
            BuildingPlacement = this;
        #endregion

        #region Determine Buying Location
        // Without placement offsets, or when every offset point is crowded, the new unit appears
        // at the placement's center.
        ZenmevelPoint Location = BuildingPlacement.LocationCenter;

        // The offsets are tried in array order, and the first point with no collidable within 256
        // of it is used. For example, center (1000, 1000) with a free offset (200, 0) places the
        // unit at (1200, 1000).
        if ( BuildingPlacement.UnitData.Immutable.BuiltUnitPlacementOffsets != null )
        {
            ZenmevelPoint Offset, NewPoint;
            for ( int i = 0; i < BuildingPlacement.UnitData.Immutable.BuiltUnitPlacementOffsets.Length; i++ )
            {
                Offset = BuildingPlacement.UnitData.Immutable.BuiltUnitPlacementOffsets[ i ];

                NewPoint.X = Location.X + Offset.X;
                NewPoint.Y = Location.Y + Offset.Y;

                if ( BuildingPlacement.CurrentPlanet.HasAnyOfCollidableWithinDistanceOfPoint( 256, NewPoint ) == false )
                {
                    Location = NewPoint;
                    break;
                }
            }
        }
        #endregion

        // A spawned type that is a ShipModule is created with this object as its parent, together
        // with DestinationModuleIndex. Any other type gets a null parent.
        ForegroundUnitType SpawnedUnitType = null;
        if ( DatabaseContent.UnitTypes[ ( int ) TypeToBuild ] != null )
            SpawnedUnitType = DatabaseContent.UnitTypes[ ( int ) TypeToBuild ];

        //now do it
        ForegroundObject NewObject = Game.Instance.AddFgObject( NextNumber, Location.X, Location.Y, BuildingPlacement.CurrentPlanet, TypeToBuild, UnitData.PlayerNumber, false, true, false, false, false, false, false, ActionStatus.Normal, SpawnedUnitType != null && SpawnedUnitType.Immutable.ShipType == ShipType.ShipModule ? this : null, DestinationModuleIndex, false );
        //always make it or silently fail
        if ( NewObject == null )
            return null;

        // The stored build resources are zeroed once the object exists. A failed AddFgObject
        // returns earlier and leaves them as they were.
        SetStoredBuildResources( Mat.Zero, false );
        // A positive delay blocks the player's flagged builds until that game second. For example,
        // GameSecond 500 with a delay of 30 sets the block to 530.
        if ( NewObject.UnitData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed > 0 )
        {
            NewObject.UnitData.Player.CannotBuildWarheadFlaggedThingsUntil = Game.Instance.GameSecond + NewObject.UnitData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed;
        }

        // Only non-AI players have the build logged in their stats.
        NewObject.ActionStatus = ActionStatus.Normal;
        // Counted in the stats' built column, as the game's other build paths count theirs.
        if ( NewObject.UnitData.Player.Type != PlayerType.AI )
            NewObject.UnitData.Player.Stats.LogBuiltShip( NewObject.UnitData.Immutable.Type );
        // A builder consumed after a buy dies here, yet the rest of the method still runs using
        // its data. BuildingPlacement may be this same object.
        if ( UnitData.Immutable.IsConsumedAfterBuy )
            Die( DeathCause.ColonyShipBeingConsumedByPlacingSomething, null );

        //if we are not grouped, forget about it!
        if ( BuildingPlacement.ControlGroup != null && NewObject.UnitData.Immutable.ShipType != ShipType.ShipModule )
        {
            // All ten control group slots are copied.
            for ( int i = 0; i < 10; i++ )
            {
                // The tracker is created on the first pass even when the placement has no group
                // slots set. After that, only the slots set on the placement are turned on for the
                // new unit.
                if ( NewObject.ControlGroup == null ) NewObject.ControlGroup = new ControlGroupTracker( NewObject );
                if ( BuildingPlacement.ControlGroup[ i ] )
                    NewObject.ControlGroup.Set( i, true, true );
            }
        }

        #region Inherit Movement Type Commands/Stuff
        // Placements with CanNotSetGatherPointDespiteBuyMenu pass on no gather point, destination,
        // attack-move, free-roam or move commands.
        if ( BuildingPlacement.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu == false )
        {
            // The gather point wins over the destination. ClearCommands runs first because it
            // would otherwise wipe the destination set just after it; passing false as the last
            // argument keeps auto-explore.
            if ( Mat.IsPointEmpty( BuildingPlacement.GatherPoint ) == false )
            {
                NewObject.ClearCommands( true, false, false, false );
                NewObject.SetDestination( BuildingPlacement.GatherPoint, false, false );
            }
            else if ( Mat.IsPointEmpty( BuildingPlacement.DestinationPoint ) == false ) //otherwise, we actually move there, if we have a destination
            {
                NewObject.ClearCommands( true, false, false, false );
                NewObject.SetDestination( BuildingPlacement.DestinationPoint, false, false );
            }
        }

        // The target is copied after ClearCommands, because ClearCommands calls
        // SetObjectToKill(null) and would drop the copied target. SetObjectToKill may still refuse
        // the target, for example if the new unit has no supply.
        if ( BuildingPlacement.UnitData.Immutable.CopiesObjectToKillToProducedUnits )
        {
            if ( BuildingPlacement.ObjectToKill != null )
            {
                NewObject.SetObjectToKill( BuildingPlacement.ObjectToKill, false, "cTar" );
            }
        }

        // AfterBuyQueueBuild runs only when the built type matches NextBuildType. Other types,
        // such as modules built from this queue, leave that state alone.
        if ( NextBuildType == NewObject.UnitData.Immutable.Type )
            AfterBuyQueueBuild( false, false );
        #endregion

        #region Inherit Attack Move Type Flags
        // These flags are set after ClearCommands, because ClearCommands resets IsAttackMoving and
        // free roaming. The focal point falls back from the placement's focal point to its gather
        // point, then to its center.
        if ( BuildingPlacement.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu == false )
        {
            if ( BuildingPlacement.IsAttackMoving )
            {
                NewObject.IsAttackMoving = true;
                if ( Mat.IsPointEmpty( BuildingPlacement.FocalPoint ) == false )
                    NewObject.FocalPoint = BuildingPlacement.FocalPoint;
                else if ( Mat.IsPointEmpty( BuildingPlacement.GatherPoint ) == false )
                    NewObject.FocalPoint = BuildingPlacement.GatherPoint;
                else
                    NewObject.FocalPoint = BuildingPlacement.LocationCenter;
            }
            if ( BuildingPlacement.IsFreeRoaming )
            {
                NewObject.SetIsFreeRoaming( true );
                if ( Mat.IsPointEmpty( BuildingPlacement.FocalPoint ) == false )
                    NewObject.FocalPoint = BuildingPlacement.FocalPoint;
                else if ( Mat.IsPointEmpty( BuildingPlacement.GatherPoint ) == false )
                    NewObject.FocalPoint = BuildingPlacement.GatherPoint;
                else
                    NewObject.FocalPoint = BuildingPlacement.LocationCenter;
            }
        }
        #endregion

        #region Inherit Other Types of Movement Commands
        //only inherit wormholes and move commands, not other types!
        UnitCommand UC = null;
        // Each Move command is copied in order. A Wormhole command is copied only if the new unit
        // can use wormholes, and every other command type is skipped. AddCommand parses each copy
        // against the previous one, with IsFromUser set.
        if ( BuildingPlacement.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu == false )
        {
            if ( BuildingPlacement.CurrentCommands != null && BuildingPlacement.CurrentCommands.Count > 0 )
            {
                for ( int i = 0; i < BuildingPlacement.CurrentCommands.Count; i++ )
                {
                    UC = BuildingPlacement.CurrentCommands[ i ];
                    if ( UC.Type == UnitCommandType.Wormhole && NewObject.GetEffectiveCanGoThroughWormholes() )
                        NewObject.AddCommand( UC.CreateCopy(), true, false );
                    else if ( UC.Type == UnitCommandType.Move )
                        NewObject.AddCommand( UC.CreateCopy(), true, false );
                }
            }
        }
        #endregion

        #region Paralyzation
        // If the placement's planet has no orbital command station, or the station's owner is not
        // on the placement's team, the paralysis is doubled. For example, 10 seconds becomes 20.
        if ( BuildingPlacement.UnitData.Immutable.ParalyzesCreatedShipsFromQueueForSeconds > 0 )
        {
            NewObject.ParalysisSeconds = BuildingPlacement.UnitData.Immutable.ParalyzesCreatedShipsFromQueueForSeconds;
            if ( BuildingPlacement.CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam( BuildingPlacement.UnitData.PlayerNumber, BuildingPlacement.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber ) == false )
                NewObject.ParalysisSeconds *= 2; //longer paralyzation if we are outside the command station radius.  This prevents heavy pre-buying right before reaching the station
        }
        #endregion

        #region Modularity Stuff
        // Each non-None slot of the template queues one module of that type. The index list holds
        // only the slot number i, so the module is aimed at that slot of the new ship.
        if ( SpawnedUnitType != null )
        {
            if ( TemplateIndex != -1 )
            {
                ModularShipTemplate Template = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex( SpawnedUnitType, TemplateIndex );
                if ( Template != null )
                {
                    for ( int i = 0; i < Template.ModuleTypes.Length; i++ )
                    {
                        ForegroundObjectType ModuleType = Template.ModuleTypes[ i ];
                        if ( ModuleType == ForegroundObjectType.None )
                            continue;

                        List<int> RequestedModuleIndexes = new List<int>();
                        RequestedModuleIndexes.Add( i );
                        NewObject.AdjustBuyQueue( ModuleType, 1, -1, RequestedModuleIndexes );
                    }
                }
            }
        }
        #endregion

        #region Spread Out Scouting if Multiple Created
        // Batching scouts are held back while more of the same batch can still be built. The batch
        // is dispatched only when no ship cap room remains anywhere.
        if ( NewObject.UnitData.Immutable.IsScoutForListings )
        {
            bool ShouldBatchAutoExplore = GetEffectiveShouldBatchAutoExplore();
            bool ShouldBatchAutoScoutPicket = GetEffectiveShouldBatchAutoScoutPicket();
            if ( ShouldBatchAutoExplore || ShouldBatchAutoScoutPicket )
            {
                // Cap room for the new scout's own type means more can still come. Otherwise the
                // buy queue is checked for other scout types that still have room or queued items.
                bool ShipCapHasSpaceInSomewhere = NewObject.UnitData.GetShipCapRemaining( null ) > 0;
                if ( !ShipCapHasSpaceInSomewhere )
                {
                    for ( int i = 0; i < this.BuyQueue.Count; i++ )
                    {
                        //are there any of this same exact type in the queue?
                        BuyQueueItem BQI = BuyQueue[ i ];
                        ForegroundUnitType URT = UnitData.Player.UnitTypes[ ( int ) BQI.TypeToBuild ];
                        if ( !URT.Immutable.IsScoutForListings )
                            continue; //not the right type
                        if ( URT.GetShipCapRemaining( null ) > 0 )
                        {
                            ShipCapHasSpaceInSomewhere = true;
                            break;
                        }

                        // The expected count is min(cap, scheduled) minus the batching scouts of
                        // that type already on this planet. For example, cap 5 and 3 scheduled
                        // gives 3; two batching scouts here leave 1, which is more than 0, so the
                        // batch keeps waiting.
                        int ShipCapForQueuedScouts = URT.GetEffectiveShipCap( null, false );
                        if ( BQI.NumberScheduled < ShipCapForQueuedScouts )
                            ShipCapForQueuedScouts = BQI.NumberScheduled;

                        for ( int j = 0; j < this.UnitData.Player.Scouts.Count; j++ )
                        {
                            ForegroundObject Scout = UnitData.Player.Scouts[ j ];
                            if ( Scout.UnitData.Immutable.Type != URT.Immutable.Type )
                                continue;
                            if ( Scout.CurrentPlanet != this.CurrentPlanet )
                                continue;
                            if ( Scout.UnitData.PlayerNumber != this.UnitData.PlayerNumber )
                                continue;
                            if ( ShouldBatchAutoExplore && Scout.GetEffectiveShouldBatchAutoExplore() ) ShipCapForQueuedScouts--;
                            else if ( ShouldBatchAutoScoutPicket && Scout.GetEffectiveShouldBatchAutoScoutPicket() ) ShipCapForQueuedScouts--;
                        }

                        if ( ShipCapForQueuedScouts > 0 )
                        {
                            ShipCapHasSpaceInSomewhere = true;
                            break;
                        }
                    }
                }

                // Every batching scout of this player on this planet is released. Auto-explore
                // batchers switch to auto-exploring, and picket batchers are gathered to be spread
                // across planets.
                if ( !ShipCapHasSpaceInSomewhere )
                {
                    List<ForegroundObject> UnassignedScouts = new List<ForegroundObject>();

                    for ( int i = 0; i < UnitData.Player.Scouts.Count; i++ )
                    {
                        ForegroundObject Scout = UnitData.Player.Scouts[ i ];
                        if ( Scout.CurrentPlanet != CurrentPlanet )
                            continue;
                        if ( Scout.UnitData.PlayerNumber != UnitData.PlayerNumber )
                            continue;

                        if ( ShouldBatchAutoExplore && Scout.GetEffectiveShouldBatchAutoExplore() ) Scout.IsAutoExploring = true;
                        else if ( ShouldBatchAutoScoutPicket && Scout.GetEffectiveShouldBatchAutoScoutPicket() ) UnassignedScouts.Add( Scout );
                    }

                    // Candidate planets exclude obstacles, offroad planets, the current planet,
                    // planets unknown to humans, and planets scouted less than 5 game seconds ago.
                    if ( UnassignedScouts.Count > 0 )
                    {
                        List<Planet> PlanetOptions = new List<Planet>();
                        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                        {
                            Planet P = Game.Instance.planets[ i ];
                            if ( P.IsObstacle || P.IsOffroad )
                                continue;
                            if ( P == CurrentPlanet )
                                continue;
                            if ( P.KnownToHumans() == false )
                                continue;
                            if ( Game.Instance.GameSecond - P.LastScoutedGameSecond < 5 )
                                continue; //recently scouted, so no need to go there yet

                            PlanetOptions.Add( P );
                        }

                        if ( PlanetOptions.Count > 0 )
                        {
                            // Distances are measured from the current planet, so the sort puts the
                            // nearest planets first.
                            MapGenerator.FindDistancesFromFirstPlanet( CurrentPlanet );
                            PlanetOptions.Sort( delegate ( Planet Left, Planet Right )
                            {
                                return Left.DistanceFromFirstPlanet.CompareTo( Right.DistanceFromFirstPlanet );
                            } );

                            // Scouts are assigned round robin from nearest to farthest. For
                            // example, three scouts and two planets go to planets 0, 1 and 0.
                            int Index = 0;
                            for ( int i = 0; i < UnassignedScouts.Count; i++ )
                            {
                                ForegroundObject Scout = UnassignedScouts[ i ];
                                Planet P = PlanetOptions[ Index ];
                                Index++;
                                if ( Index >= PlanetOptions.Count )
                                    Index = 0;

                                // Only the non-sim host issues the wormhole-path request, one per
                                // scout, built from the target planet's number.
                                if ( Game.Instance.IsGameHostNonSim )
                                {
                                    GameCommand Command = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                    Command.Fill( Scout.FGObjectNumber, "A" + P.PlanetNumber, 0, 0, 0, 0, 1 );
                                    Game.Instance.RequestGameCommand( Command );
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        return NewObject;
    }

    /// <summary>
    /// Appends a command to the end of CurrentCommands. It first checks the command's source, then
    /// parses the command against the current last command, and adds it only if the parse marks it
    /// parsed and not removed.
    /// </summary>
    public void AddCommand( UnitCommand UC, bool IsFromUser = false, bool IsFromAIThread = false )
    {
        // Debug logging applies only when this object's number matches AILoop's debug unit id.
        bool Debug = ( AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber );
        if ( Debug )
        {
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                .Add( "***UnitCommand.AddCommand (" ).Add( UC.Type.ToString() ).Add( ") with FGObjectNumber " ).Add( this.FGObjectNumber ).Add( Environment.NewLine );
        }

        // A user command is refused if this unit type cannot take player commands. It is also
        // refused for a minor-faction unit unless the call comes from the AI thread.
        if ( IsFromUser )
        {
            if ( !this.UnitData.Immutable.CanBeIssuedPlayerCommands || ( this.ActionStatus == ActionStatus.MinorFaction && !IsFromAIThread ) )
            {
                if ( Debug )
                {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                        .Add( "rejecting AddCommand call because from user and cannot be issued player commands" ).Add( Environment.NewLine );
                }
                return;
            }
        }
        if ( this.CurrentCommands == null )
            this.CurrentCommands = new List<UnitCommand>();

        // An AI-owned unit has its buy queue turned back on whenever it receives a command.
        if ( !isBuyQueueEnabled && UnitData.Player.Type == PlayerType.AI )
            isBuyQueueEnabled = true;

        //parse it
        if ( this.CurrentCommands.Count > 0 )
            UC.Parse( this.CurrentCommands[ this.CurrentCommands.Count - 1 ], this );
        else
            UC.Parse( null, this );

        // Parse decides whether the command is accepted. An unparsed command, or one that Parse
        // flags for removal, is dropped without being added.
        if ( !UC.HasBeenParsed )
        {
            if ( Debug )
            {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                    .Add( "rejecting AddCommand call because Parse call did not set HasBeenParsed" ).Add( Environment.NewLine );
            }
            return;
        }
        if ( UC.ToBeRemoved )
        {
            if ( Debug )
            {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                    .Add( "rejecting AddCommand call because Parse call set ToBeRemoved" ).Add( Environment.NewLine );
            }
            return;
        }

        // FullRecalculateSkipCount is set on every successful add, and the AI refresh flag is
        // raised so the new command is picked up.
        FullRecalculateSkipCount = 100;
        this.CurrentCommands.Add( UC );
        this.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Only a command that is actually in the list is removed and handed to
    /// UnitCommand.DiscardAndReuse. Any other command is left untouched.
    /// </summary>
    public void RemoveCommand( UnitCommand UC )
    {
        if ( this.CurrentCommands == null )
            return;
        if ( this.CurrentCommands.Contains( UC ) )
        {
            this.CurrentCommands.Remove( UC );
            UnitCommand.DiscardAndReuse( UC );
            this.IsAIRefreshNeededNonSim = true;
        }
    }

    /// <summary>
    /// Even when ClearCommandsThemselves is false, this resets the destination, target, gather
    /// point, group speeds, attack-move, free roaming, assist and transport target, and clears the
    /// targeting lists.
    /// </summary>
    public void ClearCommands( bool ClearCommandsThemselves, bool IsFromUser = false, bool IsFromAIThread = false, bool ClearAutoExplore = true )
    {
        // Debug output is produced only when command clearing is requested on the debugged unit
        // and that unit has commands.
        bool Debug = ( AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && ClearCommandsThemselves );
        if ( Debug )
        {
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                .Add( "***ClearCommands on FGObjectNumber " ).Add( this.FGObjectNumber ).Add( Environment.NewLine );
        }

        // User clears follow the same source rule as AddCommand. A refused clear leaves every
        // field below unchanged.
        if ( IsFromUser )
        {
            if ( !this.UnitData.Immutable.CanBeIssuedPlayerCommands || ( this.ActionStatus == ActionStatus.MinorFaction && !IsFromAIThread ) )
            {
                if ( Debug )
                {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                        .Add( "rejecting clear because came from player and this unit don't listen to no player" ).Add( Environment.NewLine );
                }
                return;
            }
        }

        if ( Debug )
        {
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID
                .Add( "doing clear, stack trace:" ).Add( Environment.NewLine ).Add( Environment.StackTrace ).Add( Environment.NewLine );
        }

        if ( ClearCommandsThemselves )
        {
            if ( this.CurrentCommands != null )
            { //then clear current command
                // Each command goes through RemoveCommand, so each is also passed to
                // DiscardAndReuse. Always taking index 0 works because each removal shifts the
                // list.
                while ( this.CurrentCommands.Count > 0 )
                    RemoveCommand( this.CurrentCommands[ 0 ] );
            }
        }
        if ( ClearAutoExplore )
            this.IsAutoExploring = false;

        this.ClearDestination( false );
        this.OtherObjectToMoveTowards = null;
        this.IsAIRefreshNeededNonSim = true;

        this.SetObjectToKill( null, false, "clr" );
        // A non-empty gather point is reset to (0, 0).
        if ( Mat.IsPointEmpty( this.GatherPoint ) == false )
            this.GatherPoint = ZenmevelPoint.Create( 0, 0 );
        this.SlowestBoostableGroupMoveSpeed = 0;
        this.SlowestNonBoostableGroupMoveSpeed = 0;

        this.IsAttackMoving = false;
        this.SetIsFreeRoaming( false );
        this.SetObjectToAssist( null, "cc", false );
        this.ObjectToTransport = null;
        // The focal point is kept while the unit is waiting at it, and reset to (0, 0) otherwise.
        if (this.IsWaitingAtFocalPoint == false && Mat.IsPointEmpty( this.FocalPoint ) == false )
            this.FocalPoint = ZenmevelPoint.Create( 0, 0 );

        this.ClearTargetingDataAndReleaseHeapSpace();
    }

    /// <summary>
    /// Empties the three target lists and passes each to Configuration.SafelyTrim. A list that is
    /// null is skipped.
    /// </summary>
    public void ClearTargetingDataAndReleaseHeapSpace()
    {
        if ( this.BestObjectsToKillAll != null )
        {
            this.BestObjectsToKillAll.Clear();
            Configuration.SafelyTrim( this.BestObjectsToKillAll, false );
        }
        if ( this.BestObjectsToKillInRange != null )
        {
            this.BestObjectsToKillInRange.Clear();
            Configuration.SafelyTrim( this.BestObjectsToKillInRange, false );
        }
        if ( this.BestObjectsToKillWorking != null )
        {
            this.BestObjectsToKillWorking.Clear();
            Configuration.SafelyTrim( this.BestObjectsToKillWorking, false );
        }
    }

    /// <summary>
    /// The index moves forward only when an item is kept, because RemoveCommand shifts the later
    /// items down. For example, [A, B, C] keeping B removes A, keeps B at index 0, then removes C,
    /// leaving [B].
    /// </summary>
    public void ClearCommandsExcept( UnitCommand Command )
    {
        if ( this.CurrentCommands != null )
        {
            int i = 0;
            while ( this.CurrentCommands.Count > i )
            {
                UnitCommand UC = this.CurrentCommands[ i ];
                if ( UC == Command )
                    i++;
                else
                    RemoveCommand( UC );
            }
        }
    }

    /// <summary>
    /// Keeps every command of the given type and removes all others, using the same index stepping
    /// as ClearCommandsExcept.
    /// </summary>
    public void ClearCommandsExceptType( UnitCommandType UCType )
    {
        if ( this.CurrentCommands != null )
        {
            int i = 0;
            while ( this.CurrentCommands.Count > i )
            {
                UnitCommand UC = this.CurrentCommands[ i ];
                if ( UC.Type == UCType )
                    i++;
                else
                    RemoveCommand( UC );
            }
        }
    }

    /// <summary>
    /// Removes every command of the given type and keeps all others, advancing the index only past
    /// kept items.
    /// </summary>
    public void ClearCommandsOfType( UnitCommandType UCType )
    {
        if ( this.CurrentCommands != null )
        {
            int i = 0;
            while ( this.CurrentCommands.Count > i )
            {
                UnitCommand UC = this.CurrentCommands[ i ];
                if ( UC.Type != UCType )
                    i++;
                else
                    RemoveCommand( UC );
            }
        }
    }

    /// <summary>
    /// Returns false when CurrentCommands is null or empty.
    /// </summary>
    public bool GetHasCommandOfType( UnitCommandType UnitCommandType )
    {
        if ( this.CurrentCommands == null )
            return false;

        for ( int i = 0; i < this.CurrentCommands.Count; i++ )
            if ( this.CurrentCommands[ i ].Type == UnitCommandType )
                return true;

        return false;
    }

    /// <summary>
    /// Only the head command is handled per call. The first call executes it, later calls check
    /// whether it has completed, and it is removed once it is flagged ToBeRemoved.
    /// </summary>
    public void CheckExecCommands()
    {
        if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
        {
            UnitCommand UC = this.CurrentCommands[ 0 ];
            if ( UC.HasBeenExecuted == false )
                UC.Execute( this );
            else
                UC.CheckCompletion( this, true );
            if ( UC.ToBeRemoved )
                RemoveCommand( UC );
        }
    }

    /// <summary>
    /// Sets the attack target. It keeps TargetedBy and TargetedByParalyzers counts on the old and
    /// new targets in step, and updates the player-set flag, AI alert times and chase state.
    /// </summary>
    public void SetObjectToKill( ForegroundObject Target, bool SetByPlayer, string Source, bool ClearDestination = true )
    {
        // A unit with its buy queue disabled or without supply can only clear its target, because
        // any target passed in is turned into null.
        if ( !this.IsBuyQueueEnabled || !this.HasSupply )
            Target = null; //don't kill things!

        // Passing the current target again returns at once, so the counts are never
        // double-incremented.
        if ( this.ObjectToKill == Target )
            return;

        // A fully cloaked target (unless this unit insta-kills cloaked ships), a dead target or a
        // target marked for removal is ignored, and the old target stays set.
        if ( Target != null )
        {
            if ( ( Target.CloakingLevel == CloakingLevel.Full && !UnitData.Immutable.InstaKillsCloakedShips ) || Target.Health <= 0 || Target.ToBeRemoved )
                return; //this may happen soon, but we should just ignore it
        }

        if ( Target != null && UnitData.Immutable.UnhittableTypes[ ( int ) Target.UnitData.Immutable.Type ] )
            return; //never target unhittable things

        // The old target's counts go down before the new target's go up. Paralyzer counts move
        // only for units with AttackParalysisSeconds above 0.
        if ( this.ObjectToKill != null )
        {
            //first decrement old shot at this
            this.ObjectToKill.TargetedBy--;
            if ( UnitData.Immutable.AttackParalysisSeconds > 0 )
                this.ObjectToKill.TargetedByParalyzers--;

            //then remove this as a target, to try to divert this as quickly as possible
            if ( this.BestObjectsToKillWorking != null && this.BestObjectsToKillWorking.Contains( this.ObjectToKill ) )
                this.BestObjectsToKillWorking.Remove( this.ObjectToKill );
        }

        this.ObjectToKill = Target;
        this.HasBeenFiringAtSameTargetSinceSecond = 0;
        if ( this.ObjectToKill != null )
        {
            this.ObjectToKill.TargetedBy++;
            if ( UnitData.Immutable.AttackParalysisSeconds > 0 )
                this.ObjectToKill.TargetedByParalyzers++;
        }

        // The old player-set flag is captured before it is overwritten, because the destination
        // clearing below depends on it.
        bool WasPlayerTargeted = this.ObjectToKillSetByPlayer;
        this.ObjectToKillSetByPlayer = SetByPlayer;
        this.IsAIRefreshNeededNonSim = true;

        if ( this.ObjectToKill != null )
        {
            FailedToFindAttackTarget = false;

            //special angering behavior for the AI
            if ( UnitData.Player.Type == PlayerType.AI && ActionStatus == ActionStatus.Normal )
            {
                // For an AI unit in normal status, any new target updates LastAlertedGameSecond.
                // LastAngeredGameSecond is updated only when the target is within range and is not
                // a scout type.
                this.LastAlertedGameSecond = Game.Instance.GameSecond;
                bool OmniscientCombatTarget = false;
                if ( ObjectToKill.ActionStatus == ActionStatus.Normal )
                {
                    switch ( ObjectToKill.UnitData.Immutable.ShipType )
                    {
                        case ShipType.Scout:
                        case ShipType.Scout_Starship:
                        case ShipType.SpirecraftScout:
                            {
                                //ignore these
                            }
                            break;
                        default:
                            {
                                // The range is the smallest of 11000, this unit's attack range,
                                // and the target's radar dampening range, the last one only if
                                // positive and this unit is not immune. For example, attack range
                                // 8000 and dampening 5000 give 5000, so a target 4000 away angers
                                // the unit.
                                int BestRange = 11000;
                                if ( UnitData.Immutable.AttackRange < BestRange )
                                    BestRange = UnitData.Immutable.AttackRange;
                                if ( ObjectToKill.UnitData.Immutable.RadarDampeningRange > 0 && !UnitData.Immutable.ImmuneToRadarDampening && ObjectToKill.UnitData.Immutable.RadarDampeningRange < BestRange )
                                    BestRange = ObjectToKill.UnitData.Immutable.RadarDampeningRange;

                                int ActualRange = Mat.ApproxDistanceBetweenPointsFast( LocationCenter, ObjectToKill.LocationCenter, BestRange );
                                if ( ActualRange < BestRange )
                                    OmniscientCombatTarget = true;
                            }
                            break;
                    }
                }

                if ( OmniscientCombatTarget )
                    LastAngeredGameSecond = Game.Instance.GameSecond;
                // The guarded object is alerted, and angered, together with its guard.
                if ( GuardingObject != null )
                {
                    GuardingObject.LastAlertedGameSecond = Game.Instance.GameSecond;
                    if ( OmniscientCombatTarget )
                        GuardingObject.LastAngeredGameSecond = Game.Instance.GameSecond;
                }
            }
        }

        // Attack-moving or free-roaming units treat every target as player-set, which makes them
        // chase it.
        if ( this.IsAttackMoving || this.IsFreeRoaming )
            ObjectToKillSetByPlayer = true;

        // The destination is dropped only for non-AI units whose previous target was player-set
        // and that still have a target after this call.
        if ( ClearDestination && WasPlayerTargeted ) //only do it if it had previously been set by the player
        {
            //ignore this if we are the AI
            if ( this.UnitData.Player.Type != PlayerType.AI && this.ObjectToKill != null )
                this.ClearDestination( true );
        }

        // Player-set targets are always chased. Auto-targeting units chase too, unless their head
        // command is a Wormhole.
        if ( this.ObjectToKill != null )
        {
            this.ShouldChaseObjectToKill = this.ObjectToKillSetByPlayer;
            if ( !this.ShouldChaseObjectToKill )
            {
                if ( this.UnitData.Immutable.AutoTargetsClosest )
                {
                    if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
                        this.ShouldChaseObjectToKill = ( this.CurrentCommands[ 0 ].Type != UnitCommandType.Wormhole );
                    else
                        this.ShouldChaseObjectToKill = true;
                }
            }
        }
        else
            this.ShouldChaseObjectToKill = false;

        // Resetting LastChaseObjectToKillGameSecond to -1 marks that no chase has happened yet for
        // this target.
        this.LastChaseObjectToKillGameSecond = -1;
    }

    /// <summary>
    /// Scans BestObjectsToKillWorking in order and keeps a best target. Candidates fall into a main
    /// class or a lesser class, and any main-class candidate beats any lesser-class one.
    /// </summary>
    public void SetBestObjectToKill()
    {
        if ( BestObjectsToKillWorking == null )
            return;

        ForegroundObject BestTarget = null;

        int Overkill;
        bool BestIsLesserClass = false;
        bool CandidateIsLesserClass;
        ForegroundObject Candidate;

        #region Filter Down Best Candidates
        for ( int j = 0; j < BestObjectsToKillWorking.Count; j++ )
        {
            Candidate = BestObjectsToKillWorking[ j ];

            //do not target anything that is on the way to extinction already
            if ( Candidate.ToBeRemoved ||
                    Candidate.Health <= 0 ||
                    Candidate.CurrentPlanet != this.CurrentPlanet ||
                    ( Candidate.CloakingLevel == CloakingLevel.Full && !this.UnitData.Immutable.InstaKillsCloakedShips ) )
            {
                // Invalid candidates are removed in place, and j is stepped back so the next item,
                // which shifts into this slot, is not skipped.
                BestObjectsToKillWorking.RemoveAt( j );
                j--;
                continue;
            }

            // For non-AI, non-minor-faction units, candidates with their buy queue disabled are
            // skipped but stay in the list.
            if ( !Candidate.IsBuyQueueEnabled && UnitData.Player.Type != PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction )
                continue; //don't kill people who have turned off their build option and who we're not just arbitrarily killing

            // A candidate is lesser if pending sniper shots already bring its health to zero or
            // below. It is also lesser if this unit prioritizes engines and the candidate's engine
            // health after shots is at or under the floor.
            CandidateIsLesserClass = Candidate.HealthAfterSniperShots <= 0 || ( UnitData.Immutable.PrioritizesEngineDamage && Candidate.EngineHealthPercentageAfterShots.RawValue <= UnitData.Immutable.EngineDamagePercentFloor.RawValue );

            // When spreading is wanted, a candidate targeted at least as much as the best is
            // demoted. Otherwise the current best is demoted, so the less-targeted candidate can
            // replace it.
            if ( UnitData.Immutable.PrioritizesSpreadingAcrossTargets && !CandidateIsLesserClass )
            {
                if ( BestTarget != null )
                {
                    if ( Candidate.TargetedBy >= BestTarget.TargetedBy )
                        CandidateIsLesserClass = true; //avg case -- just mark it if we're better
                    else
                        BestIsLesserClass = true; //do not allow promotion in a lower class for being under-assaulted
                }
                else
                {
                    if ( Candidate.TargetedBy > 0 )
                        CandidateIsLesserClass = true; //already targeted by someone, so spread out
                }
            }

            //check for paralysis attacks
            if ( UnitData.Immutable.AttackParalysisSeconds > 0 && !CandidateIsLesserClass )
            {
                if ( BestTarget != null )
                {
                    if ( Candidate.TargetedByParalyzers >= BestTarget.TargetedByParalyzers )
                        CandidateIsLesserClass = true; //avg case -- just mark it if we're better
                    else
                        BestIsLesserClass = true; //do not allow promotion in a lower class for being under-paralyzed
                }
                else
                {
                    if ( Candidate.TargetedByParalyzers > 0 )
                        CandidateIsLesserClass = true; //don't do overkill on paralysis attacks, because the point there is to prevent things from moving as a whole
                }
            }

            // Ties in class are settled by attacker counts, using paralyzer counts for paralysis
            // units. Overkill is the best's count minus the candidate's count, and a result of 0
            // keeps the current best.
            if ( BestTarget == null )
            {
                BestTarget = Candidate;
                BestIsLesserClass = CandidateIsLesserClass;
            }
            else
            {
                if ( BestIsLesserClass && !CandidateIsLesserClass )
                {
                    BestTarget = Candidate;
                    BestIsLesserClass = CandidateIsLesserClass;
                }
                else if ( BestIsLesserClass == CandidateIsLesserClass )
                {
                    //both are alike, so compare by how many already target them
                    if ( UnitData.Immutable.AttackParalysisSeconds > 0 )
                        Overkill = BestTarget.TargetedByParalyzers - Candidate.TargetedByParalyzers;
                    else
                        Overkill = BestTarget.TargetedBy - Candidate.TargetedBy;
                    if ( Overkill == 0 )
                        continue;

                    // In aggressive mode the candidate wins when it already has more attackers,
                    // which concentrates fire. Otherwise it wins only when the best has at least 5
                    // more attackers; for example, 7 against 1 gives 6, so it switches.
                    if ( useAggressiveFocusFiringAlgorithm ? Overkill < 0 : Overkill >= 5 )
                    {
                        BestTarget = Candidate;
                        BestIsLesserClass = CandidateIsLesserClass;
                    }
                    else if ( !UnitData.Immutable.ShotIsMelee && !BestIsLesserClass ) //if we're weapons, take the first half-way viable thingy and go for it; if melee, profit from more variety and skip this break
                        break;
                }
            }
            // Outside aggressive mode, the scan also ends early once a main-class best is found.
            // Without paralysis, that happens when the best has five or fewer attackers.
            if ( !useAggressiveFocusFiringAlgorithm )
            { //early abort if this is already assigned to someone, to prevent overkill
                if ( BestTarget != null && !BestIsLesserClass )
                {
                    if ( UnitData.Immutable.AttackParalysisSeconds > 0 )
                    {
                        if ( TargetedByParalyzers < 1 )
                            break;
                    }
                    else
                    {
                        if ( BestTarget.TargetedBy <= 5 )
                            break;
                    }
                }
            }
        }
        #endregion

        IntentionallyOverkilling = false;
        // This flags deliberate overkill only at or below minus AttackPower2x. For example, with
        // AttackPower2x at 100, health after shots of -150 sets the flag, while -60 does not.
        if ( BestTarget != null && BestTarget.HealthAfterSniperShots <= -UnitData.AttackPower2x ) //the -1x case isn't actually overkill
        {
            IntentionallyOverkilling = true;
        }

        if ( UnitData.Immutable.PrioritizesEngineDamage )
        {
            // Set only for units that prioritize engine damage. It is true when a best target
            // exists and its engine health after shots is not above 0.
            IntentionallyOverkillingEngines = BestTarget != null && !( BestTarget.EngineHealthAfterShots > 0 );
        }

        // The "sbo" target is never player-set. A null result clears the current target.
        this.SetObjectToKill( BestTarget, false, "sbo" );
    }

    /// <summary>
    /// The preference is left unchanged when the player has no unit type for PType, or when that
    /// type is not auto-targetable by this unit.
    /// </summary>
    public void SetPreferredTargetType( ForegroundObjectType PType )
    {
        if ( this.UnitData.Player.UnitTypes[ ( int ) PType ] == null )
            return;

        ForegroundUnitType PreUnitType = this.UnitData.Player.UnitTypes[ ( int ) PType ];
        if ( !PreUnitType.Immutable.GetIsAutoTargetable( this, this.UnitData.Player ) )
            return;

        this.PreferredTargetType = PType;
        this.PreferredTargetUnitType = PreUnitType;
    }

    #region Special Accessors
    /// <summary>
    /// True if the boost was refreshed this game second or the previous one. For example, at
    /// GameSecond 10 with the last boost at 9, this is true while
    /// WillStillBeCloakingBoostedNextSecond is false.
    /// </summary>
    public bool IsCloakingBoosted
    {
        get
        {
            return this.LastCloakingBoostedGameSecond >= Game.Instance.GameSecond - 1;
        }
    }
    public bool WillStillBeCloakingBoostedNextSecond
    {
        get
        {
            return this.LastCloakingBoostedGameSecond >= Game.Instance.GameSecond;
        }
    }

    public ForegroundObject TransportingObject
    {
        get
        {
            return this.transportingObject;
        }
        // Keeps the carrier's TransportObjects list in step with this link. Modules cannot be
        // carried, and setting the same value again does nothing.
        set
        {
            if ( this.transportingObject == value )
                return;

            if ( UnitData.Immutable.ShipType == ShipType.ShipModule )
                return; //can't transport!

            // The unit leaves the old carrier's list first, even when the new carrier turns out to
            // be full.
            if ( this.transportingObject != null && this.transportingObject.TransportObjects != null )
            {
                if ( this.transportingObject.TransportObjects.Contains( this ) )
                    this.transportingObject.TransportObjects.Remove( this );
            }
            this.transportingObject = value;
            if ( this.transportingObject != null )
            {
                if ( this.transportingObject.TransportObjects == null )
                    this.transportingObject.TransportObjects = new List<ForegroundObject>();
                // Boarding needs free capacity. For example, a carrier with capacity 4 that
                // already holds 4 rejects the unit, and the link becomes null. A unit that boards
                // is taken off its planet together with its modules.
                if ( this.transportingObject.TransportObjects.Count < this.transportingObject.UnitData.Immutable.TransportCapacity )
                {
                    this.transportingObject.TransportObjects.Add( this );
                    this.SetCurrentPlanet( null, true, true );
                    if ( this.Modules != null )
                    {
                        foreach ( ForegroundObject mod in this.Modules )
                        {
                            if ( mod != null )
                                mod.SetCurrentPlanet( null, true, true );
                        }
                    }
                }
                else
                    this.transportingObject = null;

                // A unit that has boarded releases every object it holds in a tractor beam.
                if ( this.transportingObject != null ) //still valid
                {
                    //player transports should not also inherit tractor beams, that seems silly!
                    if ( this.TractorBeamObjects != null )
                    {
                        while ( this.TractorBeamObjects.Count > 0 ) this.RemoveTractorBeamObject( this.TractorBeamObjects[ 0 ] );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the current transportingObject as the old state, so it must run before that field
    /// changes. Being swallowed removes the unit from its player's type counts once, and the flag
    /// guards against a second removal.
    /// </summary>
    void CheckForSwallowingRelatedUnitTypeCountUpdates( ForegroundObject NewTransport )
    {
        if ( transportingObject == null && NewTransport != null && NewTransport.UnitData.Immutable.SwallowsEnemyShips && !HasFlag( ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed ) )
        {
            SetFlag( ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed );
            UnitData.Player.UnitTypeCounts[ ( int ) UnitData.Immutable.Type ]--;
            UnitData.Player.ShipTypeCounts[ ( int ) UnitData.Immutable.ShipType ]--;
        }
        if ( transportingObject != null && transportingObject.UnitData.Immutable.SwallowsEnemyShips && NewTransport == null && HasFlag( ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed ) )
        {
            // On release with no cap room left, a living unit dies, credited to the swallower. Its
            // flag stays set and its counts stay removed. Otherwise the counts are restored.
            if ( UnitData.GetShipCapRemaining( null ) <= 0 && Health > 0 )
            { //no room left under the unit cap for this released unit, so it dies
                SetHealth( 0, true, false, false, transportingObject );
                Die( DeathCause.SpireMawAttrition, transportingObject );
            }
            else
            {
                ClearFlag( ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed );
                UnitData.Player.UnitTypeCounts[ ( int ) UnitData.Immutable.Type ]++;
                UnitData.Player.ShipTypeCounts[ ( int ) UnitData.Immutable.ShipType ]++;
            }
        }
    }

    /// <summary>
    /// True only when every bit of the given flag value is set in Flags.
    /// </summary>
    public bool HasFlag( ForegroundObjectFlags flag )
    {
        return ( Flags & flag ) == flag;
    }

    public void SetFlag( ForegroundObjectFlags flag )
    {
        Flags |= flag;
    }

    public void ClearFlag( ForegroundObjectFlags flag )
    {
        Flags &= ~flag;
    }

    /// <summary>
    /// Returns false if this carrier is on no planet or does not carry the object. The object is
    /// removed from the list directly, so clearing TransportingObject afterwards finds nothing left
    /// to remove.
    /// </summary>
    public bool UnloadObjectFromRegeneratingTransport( ForegroundObject ObjectToUnload, bool IsFromAIThread )
    {
        if ( this.TransportObjects == null || CurrentPlanet == null )
            return false;

        if ( !this.TransportObjects.Contains( ObjectToUnload ) )
            return false;

        this.TransportObjects.Remove( ObjectToUnload );

        ObjectToUnload.LocationCenter = this.LocationCenter;
        ObjectToUnload.FadeInAmount = 0;
        ObjectToUnload.IsFadingOut = false;
        ObjectToUnload.ObjectToTransport = null;
        ObjectToUnload.TransportingObject = null;
        ObjectToUnload.SetCurrentPlanet( CurrentPlanet, true, true );
        // A cloaked carrier passes temporary cloaking to the unit it unloads.
        if ( this.CloakingLevel != CloakingLevel.None )
            ObjectToUnload.InheritTemporaryCloakingFromParentObject();

        //send it to a random point just outside this unit
        FInt TestAngle = Game.Instance.GameRandomSim.Next( 0, 360 );
        TestAngle = Mat.DegreesToRadiansF( TestAngle );
        // The unit is sent to a random point 20 beyond this carrier's lone-unit radius. For
        // example, radius 100 at 90 degrees gives an offset of (0, 120).
        int XOffset = ( ( UnitData.Immutable.LoneUnitRadius + 20 ) * Mat.Cos( TestAngle ) ).IntValue;
        int YOffset = ( ( UnitData.Immutable.LoneUnitRadius + 20 ) * Mat.Sin( TestAngle ) ).IntValue;

        // The clear runs as a user command, so a unit that cannot take player commands keeps its
        // old commands. The destination is still set for it.
        ObjectToUnload.ClearCommands( true, true, IsFromAIThread, false );

        ObjectToUnload.SetDestination( ZenmevelPoint.Create( LocationCenter.X + XOffset, LocationCenter.Y + YOffset ), false, true );

        return true;
    }

    public void AddTractorBeamObject( ForegroundObject obj )
    {
        // Objects already held by any beam, or with a move speed of zero or below, are not taken.
        if ( obj.HeldByTractorBeam != null ) return;
        if ( obj.UnitData.MoveSpeed <= 0 ) return;
        if ( this.TractorBeamObjects == null )
            this.TractorBeamObjects = new List<ForegroundObject>();
        obj.HeldByTractorBeam = this;
        obj.Anger();
        this.TractorBeamObjects.Add( obj );
        this.IsAIRefreshNeededNonSim = true;
    }

    public void RemoveTractorBeamObject( ForegroundObject obj )
    {
        if ( this.TractorBeamObjects == null )
            return;
        if ( this.TractorBeamObjects.Contains( obj ) )
            this.TractorBeamObjects.Remove( obj );
        // The object's holder is cleared only if it is this object, so a hold by another object is
        // left in place.
        if ( obj.HeldByTractorBeam == this ) obj.HeldByTractorBeam = null;
        this.IsAIRefreshNeededNonSim = true;
        obj.IsAIRefreshNeededNonSim = true;
    }
    #endregion

    /// <summary>
    /// Read-only access to the assisted object; ClearCommands changes it through SetObjectToAssist.
    /// </summary>
    public ForegroundObject ObjectToAssist
    {
        get
        {
            return this.objectToAssist;
        }
    }

}
