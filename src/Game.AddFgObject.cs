using System.Collections.Generic;

/// <summary>
/// Creation of foreground objects: the counterpart of RemoveFgObject.
/// </summary>
public partial class Game
{
    /// <summary>
    /// Radius around a harvester placement point in which an energy capsule is looked for; the
    /// harvester is moved onto the capsule found. The placement preview uses the same distance.
    /// </summary>
    private const int HARVESTER_CAPSULE_SEARCH_RANGE = 600;
    /// <summary>
    /// Structures must stay this close to the planet's center (less their own diameter), as in
    /// the placement preview.
    /// </summary>
    private const int MAX_PLACEMENT_DISTANCE_FROM_PLANET_CENTER = 59000;

    /// <summary>
    /// Makes a new unit of the given type for the player at X,Y on the planet, or returns null
    /// with FailureReason saying why it could not be made.
    /// Positions are planet coordinates, whose origin is the center of the planet's area, so
    /// OffsetFromPlanetAreaCenter points need no translation.
    /// IsPlayerBuying marks a placement from a player's buy: it must be unlocked, may not put a
    /// second command station on a planet, and a directly placed structure must fit the placement
    /// rules (harvesters on free capsules, exo shields and built-on types over their targets, clear
    /// of wormholes and capsules, near enough to the center, structures and harvesters on a planet
    /// held by the player's team) and starts building itself.
    /// Caps (and, for a buy, energy) are checked unless IgnoreCaps, and disabled types are refused
    /// unless IgnoreDisabled.
    /// Collisions: SkipCollisionDetection leaves the unit where it is; otherwise a unit that would
    /// overlap another is refused when CancelIfCollides, and is then either left to the collision
    /// pass of the main loop (ScheduleCollisionDetection) or moved clear at once, with
    /// RunCollisionDetection's IsForRedirection, CollidesWithWormholes, UseCollisionPriorities and
    /// DoNotCollideWithThese.
    /// A module is mounted on OverrideParentShipForModule, in OverrideSlotIndexForModule when that
    /// slot fits it, otherwise in the free fitting slot of highest fill priority.
    /// PlaySound buzzes for the local player when the unit could not be made.
    /// </summary>
    public ForegroundObject AddFgObject( int FGObjectNumber, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber,
        bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying, bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection,
        bool IgnoreCaps, bool IgnoreDisabled, ActionStatus AStatus, ForegroundObject OverrideParentShipForModule, int OverrideSlotIndexForModule,
        bool CancelIfCollides, bool IsForRedirection, bool CollidesWithWormholes, bool UseCollisionPriorities,
        List<ForegroundObject> DoNotCollideWithThese, out AddFGObjectFailureReason FailureReason )
    {
        #region Checks
        if ( Planet == null || Planet.IsRemovedFromGame )
            return this.FailAddFgObject( AddFGObjectFailureReason.PlanetRemovedFromGame, PlayerNumber, PlaySound, out FailureReason );
        if ( this.globalFgObjectsInternal.ContainsKey( FGObjectNumber ) )
            return this.FailAddFgObject( AddFGObjectFailureReason.FGObjectNumberAlreadyInUse, PlayerNumber, PlaySound, out FailureReason );
        Player player = PlayerNumber >= 0 && PlayerNumber < this.players.Length ? this.players[PlayerNumber] : null;
        ForegroundUnitType unitData = player == null ? null : player.UnitTypes[(int)Type];
        if ( unitData == null || !unitData.Immutable.IsInitialized )
            return this.FailAddFgObject( AddFGObjectFailureReason.UnitDataWasNull, PlayerNumber, PlaySound, out FailureReason );
        ForegroundUnitTypeImmutable immutable = unitData.Immutable;
        bool isNonAIPlayer = player.Type != PlayerType.AI;

        if ( !IgnoreDisabled )
        {
            if ( immutable.AssociatedExpansion != Expansion.None && !this.Options.EnabledExpansions[(int)immutable.AssociatedExpansion] )
                return this.FailAddFgObject( AddFGObjectFailureReason.RequiresDisabledExpansion, PlayerNumber, PlaySound, out FailureReason );
            if ( DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason( isNonAIPlayer, Type ) ||
                 ( immutable.IsTriangleOrBonusFleetShip && DatabaseContent.IsTriangleOrBonusShipTypeDisabled( immutable.ShipType, isNonAIPlayer, false ) ) )
                return this.FailAddFgObject( AddFGObjectFailureReason.DisabledShipType, PlayerNumber, PlaySound, out FailureReason );
        }
        // As on the buy menu: the tech is researched, and a bonus class below mark V is unlocked
        // and not corrupted (mercenaries are exempt).
        if ( IsPlayerBuying && isNonAIPlayer && !player.IsOmnipotent &&
             ( !immutable.GetDoesPlayerHavePrerequisite( player ) ||
               ( immutable.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary[(int)immutable.ShipType] &&
                 !player.GetCanUseBonusType( immutable.ShipType ) && !immutable.IsMercenaryShip ) ) )
            return this.FailAddFgObject( AddFGObjectFailureReason.LockedShipType, PlayerNumber, PlaySound, out FailureReason );

        if ( immutable.ShipType == ShipType.Command_Station )
        {
            if ( Planet.IsObstacle )
                return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceCommandStationOnNonPlanet, PlayerNumber, PlaySound, out FailureReason );
            // Other paths (gifts, replacements) put a station in place of the old one on purpose.
            if ( IsPlayerBuying && Planet.OrbitalCommandStation != null && !Planet.OrbitalCommandStation.ToBeRemoved )
                return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceCommandStationWhenOneAlreadyPresent, PlayerNumber, PlaySound, out FailureReason );
        }
        // The warp gates a planet starts with may be joined by no others once the game runs.
        if ( ( immutable.IsWarpGateWave || immutable.IsWarpGateReinforce ) && !IgnoreCaps && this.GameSecond > 0 && Planet.FgWarpGates.Count > 0 )
            return this.FailAddFgObject( AddFGObjectFailureReason.NotAllowedToPlaceAdditionalWarpGateAfterGameStart, PlayerNumber, PlaySound, out FailureReason );

        ForegroundObject parentShip = null;
        int moduleSlot = -1;
        if ( immutable.ShipType == ShipType.ShipModule )
        {
            parentShip = OverrideParentShipForModule;
            if ( parentShip != null && !parentShip.ToBeRemoved )
                moduleSlot = GetModuleSlotForNewModule( parentShip, Type, OverrideSlotIndexForModule );
            if ( moduleSlot < 0 )
                return this.FailAddFgObject( AddFGObjectFailureReason.NoParentShipForModule, PlayerNumber, PlaySound, out FailureReason );
        }

        // Only Normal units count against caps (RemoveShip and AddShip skip the others), and AI
        // and omnipotent players are not held to them. A buy also needs the energy to run the unit, once the
        // player has had a resource event; other callers check energy themselves where it matters.
        if ( !IgnoreCaps && isNonAIPlayer && !player.IsOmnipotent && AStatus == ActionStatus.Normal )
        {
            bool capReached = unitData.GetShipCapRemaining( Planet ) <= 0;
            if ( IsPlayerBuying )
            {
                if ( capReached || ( player.HasHadResourceEvent && unitData.EnergyUse > 0 && unitData.EnergyUse > player.GetNetEnergyMinusBuffer() ) )
                    return this.FailAddFgObject( AddFGObjectFailureReason.InsufficientEnergyOrShipCap, PlayerNumber, PlaySound, out FailureReason );
            }
            else if ( capReached )
                return this.FailAddFgObject( AddFGObjectFailureReason.InsufficientShipCap, PlayerNumber, PlaySound, out FailureReason );
        }

        ZenmevelPoint point = ZenmevelPoint.Create( X, Y );
        ForegroundObject shieldedObject = null;
        ForegroundObject consumedObject = null;
        // The placement rules hold for structures placed by hand; units a buy makes at their
        // builder (ships, drones) come out wherever the builder is.
        if ( IsPlayerBuying && parentShip == null && immutable.BuiltViaDirectPlacement )
        {
            bool isHarvester = Type == ForegroundObjectType.MetalHarvester || Type == ForegroundObjectType.MetalHarvesterII || Type == ForegroundObjectType.MetalHarvesterIII;
            if ( immutable.IsDestroyedWithCommandStation || isHarvester )
            {
                if ( Planet.ControllingPlayer < 0 )
                    return this.FailAddFgObject( AddFGObjectFailureReason.CannotPlaceWhenNotControllingPlayer, PlayerNumber, PlaySound, out FailureReason );
                if ( !Player.AreSameTeam( Planet.ControllingPlayer, PlayerNumber ) )
                    return this.FailAddFgObject( AddFGObjectFailureReason.CannotPlaceWhenNotOnSameTeamAsController, PlayerNumber, PlaySound, out FailureReason );
            }

            if ( isHarvester )
            {
                if ( Planet.FgEnergyCapsules.Count == 0 )
                    return this.FailAddFgObject( AddFGObjectFailureReason.NoNearbyEnergyCapsule, PlayerNumber, PlaySound, out FailureReason );
                if ( Planet.FgMetalHarvesters.Count >= Planet.FgEnergyCapsules.Count )
                    return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceMoreHarvestersThanResourceSpots, PlayerNumber, PlaySound, out FailureReason );
                // The nearest capsule in range without a harvester on it; a later one at the same
                // distance wins, as in the placement preview.
                OtherObject nearestCapsule = null;
                int nearestDistance = 0;
                bool anyCapsuleInRange = false;
                for ( int i = 0; i < Planet.FgEnergyCapsules.Count; i++ )
                {
                    OtherObject capsule = Planet.FgEnergyCapsules[i];
                    int distance = Mat.ApproxDistanceBetweenPointsFast( capsule.LocationCenter, point, HARVESTER_CAPSULE_SEARCH_RANGE );
                    if ( distance > HARVESTER_CAPSULE_SEARCH_RANGE )
                        continue;
                    anyCapsuleInRange = true;
                    if ( nearestCapsule != null && nearestDistance < distance )
                        continue;
                    if ( Configuration.ObjectInListHasCenterAtLocation( capsule.LocationCenter, Planet.FgMetalHarvesters ) )
                        continue;
                    nearestCapsule = capsule;
                    nearestDistance = distance;
                }
                if ( !anyCapsuleInRange )
                    return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceHarvesterTooFarFromResourceSpot, PlayerNumber, PlaySound, out FailureReason );
                if ( nearestCapsule == null )
                    return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceHarvesterOnAlreadyHarvestedSpot, PlayerNumber, PlaySound, out FailureReason );
                point = nearestCapsule.LocationCenter;
                if ( Configuration.ObjectCollidesWithList( point, immutable.LoneUnitRadius, Planet.CommandPosts, 60, false ) != null )
                    return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceHarvesterTooCloseToGuardPost, PlayerNumber, PlaySound, out FailureReason );
            }
            else if ( Type != ForegroundObjectType.HarvesterExoShield &&
                      Configuration.DoesObjectCollidesWithList( point, immutable.LoneUnitRadius, Planet.FgEnergyCapsules, 60, false ) )
                return this.FailAddFgObject( AddFGObjectFailureReason.TriedToPlaceNonHarvesterTooCloseToResourceSpot, PlayerNumber, PlaySound, out FailureReason );

            if ( !immutable.ShouldNeverBeConsideredForCollisionChecks &&
                 Mat.ApproxDistanceBetweenPointsFast( point, ZenmevelPoint.Create( 0, 0 ), -1 ) > MAX_PLACEMENT_DISTANCE_FROM_PLANET_CENTER - immutable.LoneUnitRadius2X )
                return this.FailAddFgObject( AddFGObjectFailureReason.TooFarFromPlanetCenter, PlayerNumber, PlaySound, out FailureReason );
            if ( Configuration.DoesObjectCollidesWithList( point, immutable.LoneUnitRadius, Planet.FgWormholes, 120, false ) )
                return this.FailAddFgObject( AddFGObjectFailureReason.CollidedWithWormhole, PlayerNumber, PlaySound, out FailureReason );

            // An exo shield goes over one of its owner's ships of its class that has none yet; a
            // built-on type goes over a unit of the type it consumes, and takes its place.
            if ( immutable.ExoShieldShipType != ShipType.None )
            {
                shieldedObject = Configuration.ObjectCollidesWithSpecificShipTypeOfMineFromList( point, immutable.LoneUnitRadius, Planet.FgPlayerUnits, immutable.ExoShieldShipType, PlayerNumber, false );
                if ( shieldedObject == null )
                    return this.FailAddFgObject( AddFGObjectFailureReason.AnExoShieldWithNothingToProtect, PlayerNumber, PlaySound, out FailureReason );
                if ( shieldedObject.CurrentExoShield != null && !shieldedObject.CurrentExoShield.ToBeRemoved )
                    return this.FailAddFgObject( AddFGObjectFailureReason.AnExoShieldTryingToProtectSomethingThatAlreadyHasAnExoShield, PlayerNumber, PlaySound, out FailureReason );
            }
            if ( immutable.MustBeBuiltOnAndConsumes != ForegroundObjectType.None )
            {
                for ( int i = 0; i < Planet.FgPlayerUnits.Count; i++ )
                {
                    ForegroundObject host = Planet.FgPlayerUnits[i];
                    if ( host.ToBeRemoved || host.UnitData.Immutable.Type != immutable.MustBeBuiltOnAndConsumes ||
                         !Player.AreSameTeam( host.UnitData.PlayerNumber, PlayerNumber ) )
                        continue;
                    int reach = immutable.LoneUnitRadius + host.UnitData.Immutable.LoneUnitRadius;
                    if ( Mat.ApproxDistanceBetweenPointsFast( point, host.LocationCenter, reach ) >= reach )
                        continue;
                    consumedObject = host;
                    break;
                }
                if ( consumedObject == null )
                    return this.FailAddFgObject( AddFGObjectFailureReason.CouldNotFindThingMustBeBuiltOn, PlayerNumber, PlaySound, out FailureReason );
                point = consumedObject.LocationCenter;
            }
        }

        // The collision test of the placement: the units the new one is meant to overlap (its
        // exo-shield charge, the unit it consumes) do not count.
        if ( CancelIfCollides && !SkipCollisionDetection && parentShip == null && !immutable.ShouldNeverBeConsideredForCollisionChecks )
        {
            for ( int i = 0; i < Planet.FgPlayerUnits.Count; i++ )
            {
                ForegroundObject other = Planet.FgPlayerUnits[i];
                if ( other == shieldedObject || other == consumedObject || other.ToBeRemoved || other.UnitData.Immutable.ShouldNeverBeConsideredForCollisionChecks )
                    continue;
                if ( DoNotCollideWithThese != null && DoNotCollideWithThese.Contains( other ) )
                    continue;
                bool isAllied = ( PlayerNumber < 8 ) == ( other.UnitData.PlayerNumber < 8 );
                // Allies that give way to this unit will move aside instead.
                if ( UseCollisionPriorities && isAllied && other.UnitData.Immutable.CollisionPriority < immutable.CollisionPriority && other.UnitData.MoveSpeed > 0 )
                    continue;
                int reach = immutable.LoneUnitRadius + other.UnitData.Immutable.LoneUnitRadius;
                if ( Mat.ApproxDistanceBetweenPointsFast( point, other.LocationCenter, reach ) < reach )
                    return this.FailAddFgObject( AddFGObjectFailureReason.CollisionWithExistingUnit, PlayerNumber, PlaySound, out FailureReason );
            }
            if ( CollidesWithWormholes && Configuration.DoesObjectCollidesWithList( point, immutable.LoneUnitRadius, Planet.FgWormholes, 120, false ) )
                return this.FailAddFgObject( AddFGObjectFailureReason.CollidedWithWormhole, PlayerNumber, PlaySound, out FailureReason );
        }
        #endregion

        #region Creation
        // Units are built fresh from the owner's unit data, as the prototypes are; the reusable
        // pool of DatabaseContent serves OtherObjects only.
        ForegroundObject newObject = new ForegroundObject( FGObjectNumber, point.X, point.Y, PlayerNumber, Type, AStatus, true, unitData );
        // Set before the unit reaches its planet, so a bought command station does not take the
        // planet until it is built.
        if ( IsPlayerBuying && isNonAIPlayer && immutable.BuiltViaDirectPlacement && !player.IsOmnipotent )
            newObject.IsSelfBuilding = true;

        if ( parentShip != null )
        {
            newObject.ParentShip = parentShip;
            parentShip.Modules[moduleSlot] = newObject;
            if ( parentShip.LastModuleTypeToAttachmentPointMappings != null )
                parentShip.LastModuleTypeToAttachmentPointMappings[moduleSlot] = Type;
            parentShip.IsAIRefreshNeededNonSim = true;
        }

        // The mirror of RemoveFgObject: registry and counts, the owner's lists, then the planet.
        this.globalFgObjectsInternal[FGObjectNumber] = newObject;
        this.GlobalShipCount++;
        if ( immutable.ShouldBeTrackedInGalaxyWideCountsByType )
            this.ChangeGalaxyWideCountOfSpecialType( Type, 1 );
        player.AddShip( newObject );
        if ( immutable.IsRelatedToFallenSpireSpecialLogic )
            SpecialLogic_FallenSpire.Instance.PerformPostCreateLogicForObject( newObject );
        newObject.SetCurrentPlanet( Planet, true, true );

        if ( consumedObject != null )
            this.RemoveFgObject( consumedObject, false );
        if ( shieldedObject != null )
            newObject.SetGuardingObject( shieldedObject, false );

        if ( parentShip != null )
        {
            // Modules ride on their ship and take their place from its attachment point.
            parentShip.MovePlayerUnitModules();
            newObject.IsSettledAtLocation = true;
        }
        else if ( SkipCollisionDetection || shieldedObject != null || consumedObject != null )
            newObject.IsSettledAtLocation = true;
        else if ( ScheduleCollisionDetection )
            newObject.IsSettledAtLocation = false; //the main loop's collision pass moves it clear
        else
            newObject.RunCollisionDetection( IsForRedirection, CollidesWithWormholes, UseCollisionPriorities, DoNotCollideWithThese );
        #endregion

        IsThereAnyReasonToDrawAFrameRightNow = true;
        FailureReason = AddFGObjectFailureReason.None;
        return newObject;
    }

    /// <summary>
    /// Sets the reason and returns null for AddFgObject, buzzing first when asked and the unit was
    /// the local player's.
    /// </summary>
    private ForegroundObject FailAddFgObject( AddFGObjectFailureReason Reason, int PlayerNumber, bool PlaySound, out AddFGObjectFailureReason FailureReason )
    {
        FailureReason = Reason;
        if ( PlaySound && PlayerNumber == this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
            this.PlaySound( "Buzz", SoundType.Interface );
        return null;
    }

    /// <summary>
    /// The slot of the ship a new module of this type goes into: the requested slot when it is
    /// free and fits, otherwise the free fitting slot of highest fill priority (the lowest index
    /// among equals); -1 when none is free.
    /// </summary>
    private static int GetModuleSlotForNewModule( ForegroundObject ParentShip, ForegroundObjectType ModuleType, int RequestedSlot )
    {
        ShipAttachmentPoint[] points = ParentShip.UnitData.Immutable.ShipAttachmentPoints;
        if ( points == null || ParentShip.Modules == null )
            return -1;
        if ( RequestedSlot >= 0 && RequestedSlot < ParentShip.Modules.Length && RequestedSlot < points.Length &&
             ParentShip.Modules[RequestedSlot] == null && points[RequestedSlot].CanMountModule( ModuleType ) )
            return RequestedSlot;
        int best = -1;
        for ( int i = 0; i < ParentShip.Modules.Length && i < points.Length; i++ )
        {
            if ( ParentShip.Modules[i] != null || !points[i].CanMountModule( ModuleType ) )
                continue;
            if ( best < 0 || points[i].FillPriority > points[best].FillPriority )
                best = i;
        }
        return best;
    }
}
