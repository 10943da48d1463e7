/*
 * Keeps a foreground object registered with the planet it sits on, and decides when its state is
 * pushed to the AI. SetCurrentPlanet does most of the work: it unhooks the object from the old
 * planet's per-planet lists and rollups, resets orders and boost links, then hooks it into the
 * matching lists of the new planet. PutInColdStorage and RemoveFromColdStorage call it with null
 * and then with the remembered planet, which is held in ColdStoragePlanet in between.
 * SetCurrentPlanet, the cloaking timer setters and the armor boost cleanup set
 * IsAIRefreshNeededNonSim, and AISyncChecking reads it on the host to send the object's state
 * within a per-call budget. GetCamouflageImage loads camouflage images on first use and caches
 * them in CamouflageImages.
 */
using ZenmevelExternal;
using System;
using System.Collections.Generic;

public partial class ForegroundObject
{

    #region Data Members
    /// <summary>
    /// Picks a camouflage image by FGObjectNumber modulo the array length, then loads it on first
    /// use and caches it in CamouflageImages so later calls for the same slot reuse it. Slot 0 is
    /// never used: a remainder of 0, or a negative one from a negative number, is raised to 1. With
    /// a length of 5, numbers 5 and 10 both give slot 1, and 7 gives slot 2. The array needs at
    /// least two slots for slot 1 to exist.
    /// </summary>
    public GameImage GetCamouflageImage()
    {
        int index = FGObjectNumber % CamouflageImages.Length;
        if ( index < 1 )
            index = 1;
        if ( CamouflageImages[index] == null )
        {
            // The image path is "Junk/" followed by the slot number, and the texture is loaded
            // with clamped wrapping.
            CamouflageImages[index] = Game.Instance.GetGameImage( "Junk/" + index, UnityEngine.TextureWrapMode.Clamp );
        }
        return CamouflageImages[index];
    }
    /// <summary>
    /// Runs only on the game host (IsGameHostNonSim). Sends this object's state to the AI when
    /// three things hold: it is flagged for refresh, the caller's budget aiSyncsRemaining is above
    /// zero, and it has not already been sent in the current AI sync cycle. The budget is passed by
    /// ref so one counter is shared by every object the caller checks.
    /// </summary>
    public void AISyncChecking( int thisCurrentAISyncCycleMinus20, ref int aiSyncsRemaining )
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;
        // An object whose last sync is older than the threshold cycle passed in is flagged even if
        // nothing changed, so it is re-sent from time to time.
        if ( this.LastAISyncCycleNonSim < thisCurrentAISyncCycleMinus20 )
            this.IsAIRefreshNeededNonSim = true;
        if ( this.IsAIRefreshNeededNonSim && aiSyncsRemaining > 0 && this.LastAISyncCycleNonSim < Game.Instance.CurrentAISyncCycleNonSim )
        {
            // Either throttling index being -1 counts as the case the code calls cold storage.
            // That case skips the position check below and does not move the high-water mark.
            bool isDoingColdStorage = PerformanceThrottling.CurrentPlanetIndex == -1 || PerformanceThrottling.CurrentFGObjectIndex == -1;
            // Outside that case, the object is sent only if its (planet index, object index)
            // position comes after the recorded highest position, compared by planet first and
            // then by object. With the mark at (3,10), positions (3,12) and (4,0) are sent, while
            // (3,10), (3,5) and (2,50) are skipped.
            if ( isDoingColdStorage ||
                (
                    Game.Instance.HighestPlanetIndexAISyncReachedLastTime < PerformanceThrottling.CurrentPlanetIndex || 
                    ( Game.Instance.HighestPlanetIndexAISyncReachedLastTime == PerformanceThrottling.CurrentPlanetIndex && 
                      Game.Instance.HighestFGObjectIndexAISyncReachedLastTime < PerformanceThrottling.CurrentFGObjectIndex )
                ) )
            {
                AIUnit.SendStateToAI( this );
                // Spends one unit of the shared budget. It also stamps the current cycle, so the
                // last condition above blocks a second send in the same cycle.
                aiSyncsRemaining--;
                this.LastAISyncCycleNonSim = Game.Instance.CurrentAISyncCycleNonSim;

                if ( !isDoingColdStorage )
                {
                    // Raises the high-water mark to this object's position, so later calls skip
                    // objects at or before it.
                    Game.Instance.HighestPlanetIndexAISyncReachedLastTime = PerformanceThrottling.CurrentPlanetIndex;
                    Game.Instance.HighestFGObjectIndexAISyncReachedLastTime = PerformanceThrottling.CurrentFGObjectIndex;
                }
            }
        }
    }

    /// <summary>
    /// Setting this flags an AI refresh only when the value crosses between positive and not
    /// positive, and only for units that have cloaking or a cloaking boost. For example, 5 to 3 or
    /// 0 to -1 flags nothing, while 1 to 0 or 0 to 4 flags it.
    /// </summary>
    public int CloakingRechargeSeconds
    {
        get
        {
            return this.cloakingRechargeSeconds;
        }
        set
        {
            if ( ( this.cloakingRechargeSeconds > 0 ) != ( value > 0 ) && ( this.UnitData.Immutable.HasCloaking || this.IsCloakingBoosted ) )
                this.IsAIRefreshNeededNonSim = true;
            this.cloakingRechargeSeconds = value;
        }
    }

    /// <summary>
    /// Follows the same rule as CloakingRechargeSeconds: a refresh is flagged only when the value
    /// moves between positive and zero-or-below, and only for units that can cloak.
    /// </summary>
    public int CloakingNoneSeconds
    {
        get
        {
            return this.cloakingNoneSeconds;
        }
        set
        {
            if ( ( this.cloakingNoneSeconds > 0 ) != ( value > 0 ) && ( this.UnitData.Immutable.HasCloaking || this.IsCloakingBoosted ) )
                this.IsAIRefreshNeededNonSim = true;
            this.cloakingNoneSeconds = value;
        }
    }
    /// <summary>
    /// Moves the object to value, or off any planet when value is null, and returns at once if it
    /// is already there. Otherwise it undoes every registration on the old planet, resets per-move
    /// state, then registers on the new planet under the same conditions. DoAllResets also clears
    /// orders, movement and selection. When IsAnotherOtherThanColdStorageChange is false, as in
    /// cold storage moves, team rollup updates are limited to AI teams, but human player rollups
    /// are always updated.
    /// </summary>
    public void SetCurrentPlanet( Planet value, bool DoAllResets, bool IsAnotherOtherThanColdStorageChange )
    {
        if ( this.CurrentPlanet == value )
            return;
        // These are set to null on every move, so anything that reads them must cope with null.
        this.PlayerReclamationAmounts = null;
        this.WorkingIconGroup = null;

        ClearTargetingDataAndReleaseHeapSpace();

        if ( this.CurrentPlanet != null )
        {
            this.CurrentPlanet.FgPlayerUnits.Remove( this );

            PlanetUnitRollup rollup = null;
            int teamIndex = 0;
            for ( ; teamIndex < this.CurrentPlanet.TeamUnits.Length; teamIndex++ )
            {
                rollup = this.CurrentPlanet.TeamUnits[teamIndex];
                // With IsAnotherOtherThanColdStorageChange false, only AI team rollups lose the
                // ship. The add loop below uses the same test, so non-AI team counts are left
                // untouched across a cold storage round trip.
                if ( IsAnotherOtherThanColdStorageChange || rollup.IsAITeam )
                    rollup.RemoveShip( this );
            }
            // Units with an interplanetary effect are also counted in the team rollups of every
            // planet linked to the current one, so they must be taken out of those as well.
            if ( this.UnitData.Immutable.HasInterplanetaryEffect )
            {
                for ( int otherIndex = 0; otherIndex < this.CurrentPlanet.LinkedPlanets.Count; otherIndex++ )
                {
                    Planet plrt = this.CurrentPlanet.LinkedPlanets[otherIndex];
                    teamIndex = 0;
                    for ( ; teamIndex < plrt.TeamUnits.Length; teamIndex++ )
                    {
                        rollup = plrt.TeamUnits[teamIndex];
                        if ( IsAnotherOtherThanColdStorageChange || rollup.IsAITeam )
                            rollup.RemoveShip( this );
                    }
                }
            }
            PlanetUnitHumanRollup myRollup = null;
            teamIndex = 0;
            // Player rollups are walked by slot, and slots marked IsEmptyPlayer are skipped.
            for ( ; teamIndex < this.CurrentPlanet.PlayerUnits.Length; teamIndex++ )
            {
                myRollup = this.CurrentPlanet.PlayerUnits[teamIndex];
                if ( !myRollup.IsEmptyPlayer )
                    myRollup.RemoveShip( this );
            }

            // Each removal from here on mirrors an add in the second half of this method, with the
            // same condition. A new per-planet list must be handled in both places, or stale
            // entries stay behind on the old planet.
            if ( this.UnitData.Immutable.IsWarpGateWave || this.UnitData.Immutable.IsWarpGateReinforce )
                this.CurrentPlanet.FgWarpGates.Remove( this );
            if ( this.UnitData.Immutable.IsWarpGateWave )
                this.CurrentPlanet.FgWarpGatesWave.Remove( this );
            if ( this.UnitData.Immutable.IsWarpGateReinforce )
                this.CurrentPlanet.FgWarpGatesReinforce.Remove( this );

            if ( this.UnitData.Immutable.IsWarpJammer )
                this.CurrentPlanet.FgWarpJammers.Remove( this );

            if ( this.UnitData.Immutable.IsCapturableBad )
                this.CurrentPlanet.FgCapturablesBad.Remove( this );
            if ( this.UnitData.Immutable.IsCapturableGood )
                this.CurrentPlanet.FgCapturablesGood.Remove( this );

            if ( this.UnitData.Immutable.IsFoldout )
                this.CurrentPlanet.FgFoldouts.Remove( this );

            if ( this.UnitData.Immutable.CreatesEventFlareAlways || (this.UnitData.Immutable.CreatesEventFlareIfMinorFaction && this.ActionStatus == ActionStatus.MinorFaction ) )
                this.CurrentPlanet.FgEventFlareCreators.Remove( this );
            
            if ( this.UnitData.Immutable.HumanPerPlanetShipCap > 0 )
                this.CurrentPlanet.FgPerPlanetShipCapUnits.Remove( this );

            if ( this.UnitData.Immutable.IsBugForBugsprayPurposes )
                this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Remove( this );


            if ( this.UnitData.Immutable.IsAITachyonJammer )
                this.CurrentPlanet.FgAITachyonJammers.Remove( this );
            if ( this.UnitData.Immutable.IsAITractorJammer )
                this.CurrentPlanet.FgAITractorJammers.Remove( this );
            
            if ( this.UnitData.Immutable.IsAIGravityJammer )
                this.CurrentPlanet.FgAIGravityJammers.Remove( this );
            if ( this.UnitData.Immutable.IsAIForcefieldJammer )
                this.CurrentPlanet.FgAIForcefieldJammers.Remove( this );

            if ( this.UnitData.Immutable.IsAISupplyJammer )
                this.CurrentPlanet.FgAISupplyJammers.Remove( this );

            if ( this.UnitData.Immutable.Type == ForegroundObjectType.ShowdownDevice )
                this.CurrentPlanet.FgShowdownDevices.Remove( this );
            if ( this.UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer )
                this.CurrentPlanet.FgDesignBackupServers.Remove( this );

            // Only objects with a player number of 8 or above are tracked in the sabotage list.
            if ( this.UnitData.Immutable.CanBeDestroyedBySabotage && this.UnitData.PlayerNumber >= 8 )
                this.CurrentPlanet.FgCanBeSabotagedUnits.Remove( this );



            switch ( this.UnitData.Immutable.ShipType )
            {
                case ShipType.Command_Station:
                    // The planet's station is cleared and its controller set to -1 only when this
                    // object is that station.
                    if (this.CurrentPlanet.OrbitalCommandStation == this )
                    {
                        this.CurrentPlanet.OrbitalCommandStation = null;
                        this.CurrentPlanet.SetControllingPlayer( -1 );
                    }
                    this.UnitData.Player.ResetUnitTypes(); //we just lost a command station...we need to refresh what we can build
                    break;
                case ShipType.Command_Post:
                case ShipType.WormholeGuardPost:
                    this.CurrentPlanet.CommandPosts.Remove( this );
                    break;
            }
            switch ( this.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.MetalHarvester:
                case ForegroundObjectType.MetalHarvesterIII:
                case ForegroundObjectType.MetalHarvesterII:
                    this.CurrentPlanet.FgMetalHarvesters.Remove( this );
                    this.CurrentPlanet.FgHarvesters.Remove( this );
                    break;
                case ForegroundObjectType.AlarmPost:
                case ForegroundObjectType.AlarmPostSpecialForces:
                    this.CurrentPlanet.FgAlarms.Remove( this );
                    break;
                case ForegroundObjectType.MiningGolem:
                    this.CurrentPlanet.FgMiningGolems.Remove( this );
                    break;
                case ForegroundObjectType.RebellingHumanColony:
                    this.CurrentPlanet.FgRebellingColonies.Remove( this );
                    break;
                case ForegroundObjectType.ZenithTradeShip:
                    this.CurrentPlanet.FgTraders.Remove( this );
                    break;
                case ForegroundObjectType.DevourerGolem:
                    this.CurrentPlanet.FgDevourers.Remove( this );
                    break;
                case ForegroundObjectType.PlanetaryCloaker:
                    this.CurrentPlanet.FgPlanetaryCloakers.Remove( this );
                    break;
                case ForegroundObjectType.GravityDrillStation:
                    this.CurrentPlanet.FgGravityDrills.Remove( this );
                    break;
                case ForegroundObjectType.WormholeAI:
                    this.CurrentPlanet.FgAIWormholes.Remove( this );
                    break;
                case ForegroundObjectType.AIBarracks:
                case ForegroundObjectType.AICarrier:
                case ForegroundObjectType.AICarrierV:
                case ForegroundObjectType.AICarrierIV:
                case ForegroundObjectType.AICarrierIII:
                case ForegroundObjectType.AICarrierII:
                    this.CurrentPlanet.FgAIBarracks.Remove( this );
                    break;


                case ForegroundObjectType.Titanite:
                case ForegroundObjectType.Adamantite:
                case ForegroundObjectType.Ebonite:
                case ForegroundObjectType.Xampite:
                case ForegroundObjectType.Pysite:
                case ForegroundObjectType.Reptite:
                    this.CurrentPlanet.FgOtherResources.Remove( this );
                    break;
                case ForegroundObjectType.FallenSpire_SpireCityHub:
                    this.CurrentPlanet.FgSpireHubs.Remove( this );
                    break;
                case ForegroundObjectType.EnergyCollector:
                    this.CurrentPlanet.FgEnergyCollectors.Remove( this );
                    break;
                case ForegroundObjectType.MatterConverter:
                    this.CurrentPlanet.FgMatterConverters.Remove( this );
                    break;
                case ForegroundObjectType.NomadBeacon:
                case ForegroundObjectType.NomadBeaconBroken:
                    this.CurrentPlanet.FgNomadBeacons.Remove( this );
                    break;
                case ForegroundObjectType.WarpRelay:
                    this.CurrentPlanet.FgWarpRelays.Remove( this );
                    break;
                case ForegroundObjectType.ExodianBlade:
                case ForegroundObjectType.ExodianBladeBroken:
                    this.CurrentPlanet.FgExodianBlades.Remove( this );
                    break;
                    //----new maps and terrors----
                case ForegroundObjectType.NomadBeaconHacker:
                    // These two types are matched here and in the add switch but are put in no
                    // per-planet list.
                    break;
                case ForegroundObjectType.NewPlanetaryArmorInhibitor:
                    break;
            }
            // Command posts go into this list unless they are one of the two special forces
            // command post types. Wormhole guard posts have a different ShipType, so they never
            // enter it.
            if ( this.UnitData.Immutable.ShipType == ShipType.Command_Post &&
                this.UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPost &&
                this.UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPostNoAIP )
                this.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Remove( this );

            if ( this.UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations )
                this.CurrentPlanet.FgAICommandShieldingGuardPosts.Remove( this );

            // Both production tests read UnitData rather than the immutable data, the same as the
            // add section.
            if ( this.UnitData.FinalMetalProduction != 0 )
                this.CurrentPlanet.FgMetalProducers.Remove( this );
            if ( this.UnitData.EnergyProduction != 0 )
                this.CurrentPlanet.FgEnergyProducers.Remove( this );

            if ( this.UnitData.Immutable.ShouldGrantExperienceToPlayerForNearbyKills )
                this.CurrentPlanet.FgExperienceGainingUnits.Remove( this );




            // Selection is dropped only on full resets, so cold storage moves leave it alone.
            if ( this.IsSelectedNonSim &&
                 this.CurrentPlanet != value &&
                 DoAllResets )
                 this.IsSelectedNonSim = false;
        }
        // CurrentRollup is cleared even for a move to null, and it is set again below only when
        // there is a new planet.
        this.CurrentRollup = null;
        this.CurrentPlanet = value;
        if (DoAllResets )
            this.IsSettledAtLocation = false;
        // This flag is always set here. The cold storage methods save and restore it around their
        // call, so a storage round trip does not by itself trigger a sync.
        this.IsAIRefreshNeededNonSim = true;

        // A full reset drops movement, assist, transport, wormhole fade and command state so the
        // unit starts idle on the new planet. The last call is told to spare commands of type
        // Wormhole.
        if ( DoAllResets )
        {
            this.IsAttackMoving = false;
            this.FocalPoint = ZenmevelPoint.Create(0,0);
            this.IsWaitingAtFocalPoint = false;
            this.SetIsFreeRoaming( false );
            this.OtherObjectToMoveTowards = null;
            this.SetObjectToAssist( null, "plc", false );
            this.ObjectToTransport = null;
            this.FadingOutToWormhole = null;
            this.ClearDestination( false );
            this.ClearCommands( false, false, false, false );
            this.ClearCommandsExceptType( UnitCommandType.Wormhole );
        }

        // Boost links do not survive a move. Each object this one was boosting gets its munitions
        // boost amount set to zero, and the list is emptied.
        if ( this.MunitionsBoostObjects != null )
        {
            for ( int i = 0; i < this.MunitionsBoostObjects.Count; i++ )
            {
                ForegroundObject other = this.MunitionsBoostObjects[i];
                other.InternalMunitionsBoostedAmount = Mat.Zero;
            }
            this.MunitionsBoostObjects.Clear();
        }
        if ( this.ArmorBoostObjects != null )
        {
            // Armor boost is kept as a count, so each boosted object loses one and is flagged for
            // an AI refresh.
            for ( int i = 0; i < this.ArmorBoostObjects.Count; i++ )
            {
                ForegroundObject other = this.ArmorBoostObjects[i];
                other.InternalArmorBoostedCount--;
                other.IsAIRefreshNeededNonSim = true;
            }
            this.ArmorBoostObjects.Clear();
        }
        if ( this.TachyonBeamObjects != null )
            this.TachyonBeamObjects.Clear();
        if ( this.CloakingBoostObjects != null )
            this.CloakingBoostObjects.Clear();

        // A holder with MoveSpeed 0 cannot follow. If such a holder sits on a different planet,
        // including on a move to null, it releases this object; a holder that can move keeps its
        // hold.
        if ( this.HeldByTractorBeam != null && this.HeldByTractorBeam.CurrentPlanet != value && this.HeldByTractorBeam.UnitData.MoveSpeed == 0 )
        {
            //If it is no longer on the same planet as us, then yeah, we are no longer being held
            HeldByTractorBeam.RemoveTractorBeamObject( this );
        }

        if ( this.CurrentPlanet != null )
        {
            // The team rollup is found by mapping the player number to its team with
            // Player.PlayerToTeam. The player rollup is indexed by the player number directly.
            this.CurrentRollup = value.TeamUnits[Player.PlayerToTeam( this.UnitData.PlayerNumber, false )];
            this.CurrentMyRollup = value.PlayerUnits[this.UnitData.PlayerNumber];

            PlanetUnitRollup rollup = null;
            int teamIndex = 0;
            for ( ; teamIndex < this.CurrentPlanet.TeamUnits.Length; teamIndex++ )
            {
                rollup = this.CurrentPlanet.TeamUnits[teamIndex];
                if ( IsAnotherOtherThanColdStorageChange || rollup.IsAITeam )
                    rollup.AddShip( this );
            }
            if ( this.UnitData.Immutable.HasInterplanetaryEffect )
            {
                for ( int otherIndex = 0; otherIndex < this.CurrentPlanet.LinkedPlanets.Count; otherIndex++ )
                {
                    Planet plrt = this.CurrentPlanet.LinkedPlanets[otherIndex];
                    teamIndex = 0;
                    for ( ; teamIndex < plrt.TeamUnits.Length; teamIndex++ )
                    {
                        rollup = plrt.TeamUnits[teamIndex];
                        if ( IsAnotherOtherThanColdStorageChange || rollup.IsAITeam )
                            rollup.AddShip( this );
                    }
                }
            }
            PlanetUnitHumanRollup myRollup = null;
            teamIndex = 0;
            for ( ; teamIndex < this.CurrentPlanet.PlayerUnits.Length; teamIndex++ )
            {
                myRollup = this.CurrentPlanet.PlayerUnits[teamIndex];
                if ( !myRollup.IsEmptyPlayer )
                    myRollup.AddShip( this );
            }

            // Objects flagged IsAtBottom are inserted at the front of FgPlayerUnits; everything
            // else is appended at the end.
            if ( this.UnitData.Immutable.IsAtBottom )
                this.CurrentPlanet.FgPlayerUnits.Insert( 0, this );
            else
                this.CurrentPlanet.FgPlayerUnits.Add( this );


            // Objects held in this one's tractor beam travel with it through a recursive full
            // move, and the recursion stops for any already on value because of the early return.
            // Those that cannot go through wormholes are released instead. The i-- then rechecks
            // slot i, on the assumption that releasing removes the item from TractorBeamObjects.
            if ( this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0 )
            {
                for ( int i = 0; i < this.TractorBeamObjects.Count; i++ )
                {
                    ForegroundObject tractored = TractorBeamObjects[i];
                    if ( tractored.UnitData.Immutable.CanGoThroughWormholes )
                        tractored.SetCurrentPlanet( value, true, true );
                    else
                    {
                        this.RemoveTractorBeamObject( tractored );
                        i--;
                    }
                }
            }


            if ( this.UnitData.Immutable.IsWarpGateWave || this.UnitData.Immutable.IsWarpGateReinforce )
                this.CurrentPlanet.FgWarpGates.Add( this );
            if ( this.UnitData.Immutable.IsWarpGateWave )
                this.CurrentPlanet.FgWarpGatesWave.Add( this );
            if ( this.UnitData.Immutable.IsWarpGateReinforce )
                this.CurrentPlanet.FgWarpGatesReinforce.Add( this );

            if ( this.UnitData.Immutable.IsWarpJammer )
                this.CurrentPlanet.FgWarpJammers.Add( this );

            if ( this.UnitData.Immutable.IsCapturableBad )
                this.CurrentPlanet.FgCapturablesBad.Add( this );
            if ( this.UnitData.Immutable.IsCapturableGood )
                this.CurrentPlanet.FgCapturablesGood.Add( this );

            if ( this.UnitData.Immutable.IsFoldout )
                this.CurrentPlanet.FgFoldouts.Add( this );

            if ( this.UnitData.Immutable.CreatesEventFlareAlways || (this.UnitData.Immutable.CreatesEventFlareIfMinorFaction && this.ActionStatus == ActionStatus.MinorFaction ) )
                this.CurrentPlanet.FgEventFlareCreators.Add( this );

            if ( this.UnitData.Immutable.HumanPerPlanetShipCap > 0 )
                this.CurrentPlanet.FgPerPlanetShipCapUnits.Add( this );

            if ( this.UnitData.Immutable.IsBugForBugsprayPurposes )
                this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Add( this );


            if ( this.UnitData.Immutable.IsAITachyonJammer )
                this.CurrentPlanet.FgAITachyonJammers.Add( this );
            if ( this.UnitData.Immutable.IsAITractorJammer )
                this.CurrentPlanet.FgAITractorJammers.Add( this );
            if ( this.UnitData.Immutable.IsAIGravityJammer )
                this.CurrentPlanet.FgAIGravityJammers.Add( this );
            if ( this.UnitData.Immutable.IsAIForcefieldJammer )
                this.CurrentPlanet.FgAIForcefieldJammers.Add( this );

            if ( this.UnitData.Immutable.IsAISupplyJammer )
                this.CurrentPlanet.FgAISupplyJammers.Add( this );


            if ( this.UnitData.Immutable.Type == ForegroundObjectType.ShowdownDevice )
                this.CurrentPlanet.FgShowdownDevices.Add( this );
            if ( this.UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer )
                this.CurrentPlanet.FgDesignBackupServers.Add( this );

            if ( this.UnitData.Immutable.CanBeDestroyedBySabotage && this.UnitData.PlayerNumber >= 8 )
                this.CurrentPlanet.FgCanBeSabotagedUnits.Add( this );


            // This runs when this player's last-known controller of the planet is out of date and
            // the unit is in Normal status. Every player on the same team then gets the current
            // controller recorded. For example, if players 2 and 3 share a team and the planet is
            // now controlled by player 9, both entries become 9.
            if ( this.CurrentPlanet.LastKnownControllingPlayers[this.UnitData.PlayerNumber] != this.CurrentPlanet.ControllingPlayer &&
                 this.ActionStatus == ActionStatus.Normal)
            {
                for ( int i = 0; i < this.CurrentPlanet.LastKnownControllingPlayers.Length; i++ )
                {
                    if ( Player.AreSameTeam( this.UnitData.PlayerNumber, i ) )
                        this.CurrentPlanet.LastKnownControllingPlayers[i] = this.CurrentPlanet.ControllingPlayer;
                }
            }

            // Non-AI scouts stamp the planet with the current game second. The sound plays only
            // the first time, while LastScoutedGameSecond is still negative.
            if ( this.UnitData.Immutable.IsScout && this.UnitData.Player.Type != PlayerType.AI )
            {
                if ( this.CurrentPlanet.LastScoutedGameSecond < 0 )
                    Game.Instance.PlaySound( "NewPlanetIntel", SoundType.Interface );
                this.CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
            }

            switch ( this.UnitData.Immutable.ShipType )
            {
                case ShipType.Command_Post:
                case ShipType.WormholeGuardPost:
                    this.CurrentPlanet.CommandPosts.Add( this );
                    break;
                // A planet holds one orbital command station, so an existing one is destroyed as
                // replaced before this one takes its place. A self-building station becomes the
                // orbital station without changing the controlling player yet.
                case ShipType.Command_Station:
                    if ( this.CurrentPlanet.OrbitalCommandStation != null )
                        this.CurrentPlanet.OrbitalCommandStation.Die( DeathCause.CommandStationBeingReplaced_WithoutStall, null );
                    if ( !this.IsSelfBuilding )
                        this.CurrentPlanet.SetControllingPlayer( this.UnitData.PlayerNumber );
                    this.CurrentPlanet.OrbitalCommandStation = this;
                    break;
            }

            switch ( this.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.MetalHarvester:
                case ForegroundObjectType.MetalHarvesterIII:
                case ForegroundObjectType.MetalHarvesterII:
                    this.CurrentPlanet.FgMetalHarvesters.Add( this );
                    this.CurrentPlanet.FgHarvesters.Add( this );
                    break;
                case ForegroundObjectType.AlarmPost:
                case ForegroundObjectType.AlarmPostSpecialForces:
                    this.CurrentPlanet.FgAlarms.Add( this );
                    break;
                case ForegroundObjectType.MiningGolem:
                    this.CurrentPlanet.FgMiningGolems.Add( this );
                    break;
                case ForegroundObjectType.RebellingHumanColony:
                    this.CurrentPlanet.FgRebellingColonies.Add( this );
                    break;
                case ForegroundObjectType.ZenithTradeShip:
                    this.CurrentPlanet.FgTraders.Add( this );
                    break;
                case ForegroundObjectType.DevourerGolem:
                    this.CurrentPlanet.FgDevourers.Add( this );
                    break;
                case ForegroundObjectType.PlanetaryCloaker:
                    this.CurrentPlanet.FgPlanetaryCloakers.Add( this );
                    break;
                case ForegroundObjectType.GravityDrillStation:
                    this.CurrentPlanet.FgGravityDrills.Add( this );
                    break;
                case ForegroundObjectType.WormholeAI:
                    this.CurrentPlanet.FgAIWormholes.Add( this );
                    break;
                case ForegroundObjectType.AIBarracks:
                case ForegroundObjectType.AICarrier:
                case ForegroundObjectType.AICarrierV:
                case ForegroundObjectType.AICarrierIV:
                case ForegroundObjectType.AICarrierIII:
                case ForegroundObjectType.AICarrierII:
                    this.CurrentPlanet.FgAIBarracks.Add( this );
                    break;


                case ForegroundObjectType.Titanite:
                case ForegroundObjectType.Adamantite:
                case ForegroundObjectType.Ebonite:
                case ForegroundObjectType.Xampite:
                case ForegroundObjectType.Pysite:
                case ForegroundObjectType.Reptite:
                    this.CurrentPlanet.FgOtherResources.Add( this );
                    break;
                case ForegroundObjectType.FallenSpire_SpireCityHub:
                    this.CurrentPlanet.FgSpireHubs.Add( this );
                    break;
                case ForegroundObjectType.EnergyCollector:
                    this.CurrentPlanet.FgEnergyCollectors.Add( this );
                    break;
                case ForegroundObjectType.MatterConverter:
                    this.CurrentPlanet.FgMatterConverters.Add( this );
                    break;
                case ForegroundObjectType.NomadBeacon:
                case ForegroundObjectType.NomadBeaconBroken:
                    this.CurrentPlanet.FgNomadBeacons.Add( this );
                    break;
                case ForegroundObjectType.WarpRelay:
                    this.CurrentPlanet.FgWarpRelays.Add( this );
                    break;
                case ForegroundObjectType.ExodianBlade:
                case ForegroundObjectType.ExodianBladeBroken:
                    this.CurrentPlanet.FgExodianBlades.Add( this );
                    break;
                    //----new maps and terrors----
                case ForegroundObjectType.NomadBeaconHacker:
                    break;
                case ForegroundObjectType.NewPlanetaryArmorInhibitor:
                    break;
            }
            if ( this.UnitData.Immutable.ShipType == ShipType.Command_Post &&
                this.UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPost &&
                this.UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPostNoAIP )
                this.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Add( this );

            if ( this.UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations )
                this.CurrentPlanet.FgAICommandShieldingGuardPosts.Add( this );

            if ( this.UnitData.FinalMetalProduction != 0 )
                this.CurrentPlanet.FgMetalProducers.Add( this );
            if ( this.UnitData.EnergyProduction != 0 )
                this.CurrentPlanet.FgEnergyProducers.Add( this );

            if ( this.UnitData.Immutable.ShouldGrantExperienceToPlayerForNearbyKills )
                this.CurrentPlanet.FgExperienceGainingUnits.Add( this );
            
            // Repeats the scout stamp after the lists are updated. At game second 0 this stamp is
            // skipped, and the earlier one stands.
            if (this.UnitData.Immutable.IsScout && this.UnitData.Player.Type != PlayerType.AI &&
                Game.Instance.GameSecond > 0 )
                this.CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
        }
    }


    #endregion


    #region Cold Storage

    /// <summary>
    /// Takes an eligible object off its planet and remembers the planet in ColdStoragePlanet and in
    /// that planet's FgColdStorageUnits list. Returns false, with no changes, when the object has
    /// no planet, is already stored, or fails IsForColdStorage.
    /// </summary>
    public bool PutInColdStorage()
    {
        if ( this.CurrentPlanet == null || this.ColdStoragePlanet != null )
            return false;
        if ( !this.IsForColdStorage )
            return false;
        bool oldIsAIRefreshNeededNonSim = this.IsAIRefreshNeededNonSim;
        // ColdStoragePlanet must be set before the move, because SetCurrentPlanet(null) clears
        // CurrentPlanet. The false arguments keep orders and selection, and they limit team rollup
        // changes to AI teams.
        this.ColdStoragePlanet = this.CurrentPlanet;
        this.SetCurrentPlanet( null, false, false );
        this.ColdStoragePlanet.FgColdStorageUnits.Add( this );

        // Restores the saved flag, because SetCurrentPlanet always sets it to true.
        this.IsAIRefreshNeededNonSim = oldIsAIRefreshNeededNonSim;

        return true;
    }
    /// <summary>
    /// Decides whether the object may go into cold storage. Guard-only types qualify only while
    /// guarding something. Otherwise the object must be an AI player's unit whose type and behavior
    /// allow storage, at full health with no engine damage. It must also be idle, with no recharge,
    /// paralysis, destination or commands. It must not be self-building or pending removal, must be
    /// in Normal status, and must not be waiting at a focal point or coordinating with another
    /// ship.
    /// </summary>
    private bool IsForColdStorage
    {
        get
        {
            if ( this.UnitData.Immutable.IsColdStorageOnlyWhenGuard &&
                 this.GuardingObject == null )
                return false;
            if ( !this.UnitData.Immutable.CanBePutInColdStorage ||
                 !this.AIBehaviorType.ShouldBeConsideredForColdStorage() ||
                 this.Health < this.UnitData.MaxHealth ||
                 this.EngineDamage > 0 ||
                 this.UnitData.Player.Type != PlayerType.AI ||
                 this.ToBeRemoved ||
                 this.IsSelfBuilding ||
                 this.ActionStatus != ActionStatus.Normal ||
                 this.AttackRechargeSeconds > 0 ||
                 this.AbilityRechargeSeconds > 0 ||
                 this.ParalysisSeconds > 0 ||
                 !Mat.IsPointEmpty( this.DestinationPoint ) ||
                 ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 ) )
            {
                return false;
            }

            //we have to allow the ability to be in cold storage if you are guarding, because there are
            //  all sorts of AIs that have their front line guardun' objects set into cold storage
            if ( this.UnitData.AttackPower > 0 && this.UnitData.MoveSpeed > 0 && this.GuardingObject == null &&
                this.AIBehaviorType != AIBehaviorType.PlantaryRoamer )
            {
                return false;
            }

            if ( this.IsWaitingAtFocalPoint )
                return false;

            if ( this.CoordinatingShip != null )
                return false;

            return true;
        }
    }
    /// <summary>
    /// Reverses PutInColdStorage, and runs only when the object has no current planet but has a
    /// stored one. The stored planet is passed to SetCurrentPlanet before ColdStoragePlanet is
    /// cleared, and the object is removed from that planet's FgColdStorageUnits. The refresh flag
    /// is restored afterwards, as in PutInColdStorage.
    /// </summary>
    public void RemoveFromColdStorage()
    {
        if ( this.CurrentPlanet != null || this.ColdStoragePlanet == null )
            return;
        bool oldIsAIRefreshNeededNonSim = this.IsAIRefreshNeededNonSim;

        this.SetCurrentPlanet( this.ColdStoragePlanet, false, false );
        this.ColdStoragePlanet.FgColdStorageUnits.Remove( this );
        this.ColdStoragePlanet = null;

        this.IsAIRefreshNeededNonSim = oldIsAIRefreshNeededNonSim;
    }

    #endregion
}
