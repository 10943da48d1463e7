/*
 * Holds ForegroundObject logic for AI guard targeting, mouse hover detection, hostility checks and
 * drawing. TryToFindAIGuardPostToChase searches outward through linked planets for a command post
 * to use as the galaxy-wide chase target. GetCanHaveAdditionalGuardOfType counts qualifying guards
 * on the current planet against a per-planet cap. SetCursorIsOver refreshes CursorIsOver at most
 * once per game turn unless overridden, and ClearCursorIsOver resets both the flag and the turn
 * stamp that limits it. Render is called per render phase and draws underlays in phase 0 and the
 * unit body and overlays in later phases, taking the far-zoom icon border from
 * CalculateBorderColor.
 */
using System.Collections.Generic;

public partial class ForegroundObject {
    /// <summary>
    /// Breadth-first search from the current planet that sets TargetOfGalaxyWideChase to the first
    /// eligible command post found. If no post qualifies, the existing target is left unchanged.
    /// </summary>
    public void TryToFindAIGuardPostToChase() 
    {
        if ( CurrentPlanet == null ) return;
        bool FoundTarget = false;
        // The shared temp list serves as both the search queue and the visited set, so it is
        // cleared before use.
        TryToFindHumanCommandStationToChase_tempList.Clear();
        TryToFindHumanCommandStationToChase_tempList.Add( CurrentPlanet );
        // Count is read again on every pass, so planets appended inside the loop are also visited,
        // in order of discovery.
        for ( int i = 0; i < TryToFindHumanCommandStationToChase_tempList.Count; i++ )
        {
            Planet Current = TryToFindHumanCommandStationToChase_tempList[ i ];
            // Neighbours are queued only inside this branch, so the search spreads only through
            // planets that hold at least one command post.
            if ( Current.CommandPosts.Count > 0)
            {
                for ( int j = 0; j < Current.CommandPosts.Count; j++ )
                {
                    ForegroundObject FO = Current.CommandPosts[ j ];
                    // Posts with temporary invincibility are skipped and cannot become the chase
                    // target.
                    if ( FO.GetHasTemporaryInvincibility() )
                        continue;
                    // Wormhole command posts and the five AI warp counterattack guard post tiers
                    // are never chosen; every other type on the list is accepted.
                    switch( FO.UnitData.Immutable.Type )
                    {
                        case ForegroundObjectType.WormholeCommandPost:
                        case ForegroundObjectType.AIWarpCounterattackGuardPost:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                            break;
                        default:
                            TargetOfGalaxyWideChase = FO;
                            FoundTarget = true;
                            break;
                    }
                    // The first accepted post wins; later posts on the same planet are not
                    // checked.
                    if ( FoundTarget )
                        break;
                }

                // Leaves the outer planet loop too, so neighbours of the planet where a target was
                // found are never queued.
                if ( FoundTarget )
                    break;

                for ( int j = 0; j < Current.LinkedPlanets.Count; j++ )
                {
                    Planet P = Current.LinkedPlanets[j];
                    // The Contains check stops planets from being queued twice, which keeps cycles
                    // in the link graph from looping forever.
                    if ( !TryToFindHumanCommandStationToChase_tempList.Contains( P ) )
                        TryToFindHumanCommandStationToChase_tempList.Add( P );
                }
            }
        }
        // Emptied again so the shared list holds no planet references between calls.
        TryToFindHumanCommandStationToChase_tempList.Clear();
    }



    /// <summary>
    /// Decides whether an AI unit may add another guard of the proposed type on its planet. Non-AI
    /// owners, coordinating units and caps of zero or less always allow it.
    /// </summary>
    public bool GetCanHaveAdditionalGuardOfType( ForegroundObjectType ProposedType )
    {
        // A unit with no player, or with a non-AI player, is never limited.
        if ( this.UnitData.Player == null || this.UnitData.Player.Type != PlayerType.AI )
            return true;
        // A unit that already coordinates other ships skips the cap check.
        if ( this.CoordinatedShips != null && this.CoordinatedShips.Count > 0 )
        {
            return true;
        }
        // The proposed type is cast to an int and used as an index into the player's unit type
        // table, so the enum value must match the table position.
        ForegroundUnitType GuardType = this.UnitData.Player.UnitTypes[(int)ProposedType];
        int Cap = GuardType.Immutable.AIPerPlanetShipCap;
        // Without a planet there is nothing to count, so the method falls through and returns
        // true.
        if ( Cap > 0 && CurrentPlanet != null )
        {
            int AlreadyHave = 0;
            for ( int i = 0; i < CurrentPlanet.AllUnitLists.Length; i++)
            {
                List<ForegroundObject> ThisPlayerUnits = CurrentPlanet.AllUnitLists[i];
                for ( int j = 0; j < ThisPlayerUnits.Count; j++ )
                {
                    ForegroundObject FO = ThisPlayerUnits[ j ];
                    if ( FO.UnitData.Immutable.Type != GuardType.Immutable.Type )
                        continue;
                    // Units count only if they belong to the AI or are acting as a minor faction,
                    // and are neither coordinating nor coordinated. Because && binds tighter than
                    // ||, the last test reads as "has a non-empty CoordinatedShips list".
                    if ( ( FO.UnitData.Player.Type != PlayerType.AI && FO.ActionStatus != ActionStatus.MinorFaction )
                        || FO.CoordinatingShip != null || FO.CoordinatedShips != null && FO.CoordinatedShips.Count > 0 )
                        continue;
                    // Only roamers or units guarding something count, and units away on a
                    // galaxy-wide chase are excluded.
                    if ( ( FO.AIBehaviorType == AIBehaviorType.PlantaryRoamer || FO.GuardingObject != null ) &&
                        FO.TargetOfGalaxyWideChase == null )
                    {
                        AlreadyHave++;
                        // Stops counting once the cap is reached. For example, with a cap of 3,
                        // the third qualifying unit makes AlreadyHave 3 and the method returns
                        // false; with only two, it returns true.
                        if ( AlreadyHave >= Cap )
                            break;
                    }
                }
                if ( AlreadyHave >= Cap )
                    break;
            }

            if ( AlreadyHave >= Cap )
                return false;
        }
        return true; // go for it!
    }

    /// <summary>
    /// Setting the turn stamp to 0 means the per-turn check in SetCursorIsOver passes on any later
    /// turn above 0.
    /// </summary>
    public void ClearCursorIsOver() {
        this.CursorIsOver = false;
        this.lastCursorIsOverTurn = 0;
    }

    /// <summary>
    /// Updates CursorIsOver through a hit test against the mouse. It is limited to one update per
    /// turn unless OverrideLastTurn is set or the game is waiting on the next turn.
    /// </summary>
    public void SetCursorIsOver(bool IsFarZoom, bool OverrideLastTurn) {
        if (!Game.Instance.WaitingOnNextTurn) {
            // Skips the work if this turn was already handled while the game is running. While the
            // game waits on the next turn, neither this check nor the stamp update below runs.
            if (this.lastCursorIsOverTurn >= Game.Instance.Turn && Game.Instance.RunStatus == RunStatus.Running && !OverrideLastTurn && Game.Instance.RunStatus != RunStatus.Paused) return;
            this.lastCursorIsOverTurn = Game.Instance.Turn;
        }

        // At far zoom, ship modules can never be hovered.
        if (IsFarZoom && UnitData.Immutable.ShipType == ShipType.ShipModule) {
            this.CursorIsOver = false;
        } else {
            int localPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

            // If we're not the owner and we're cloaked, no selecting.
            if (!Player.AreSameTeam(this.UnitData.PlayerNumber, localPlayerNumber)) {

                // If fully cloaked then never allow to select
                if (this.CloakingLevel == CloakingLevel.Full) {
                    // A fully cloaked unit of another team is never hoverable, whatever the mouse
                    // position.
                    this.CursorIsOver = false;
                    return;
                }
                //See if it's really un-selectable
                else if (!(Game.Instance.currentVisNonSim == FoWVisibilityType.Normal)) {
                    // && binds tighter than ||, so a moving unit or a module is always rejected
                    // here, while a stationary unit is rejected only when both planet tests hold.
                    if (this.UnitData.MoveSpeed > 0 || this.UnitData.Immutable.ShipType == ShipType.ShipModule ||
                        (this.CurrentPlanet == null || this.ExistedSinceGameSecond > this.CurrentPlanet.LastScoutedGameSecond)
                        && (this.ColdStoragePlanet == null || this.ExistedSinceGameSecond > this.ColdStoragePlanet.LastScoutedGameSecond)) {
                        this.CursorIsOver = false;
                        return;
                    }
                }
            }

            // Process as a standard click ( which is a checkin on whether or not we are over it)
            if (IsFarZoom) {
                // Far zoom tests in screen space against the far-zoom sprite's half height as the
                // radius.
                ZenmevelPoint refroundedPoint = Game.Instance.PointToCursor( this.LocationCenter );
                int halfHeight = this.UnitData.Immutable.Animator.FarZoomImage.SpriteHalfHeight;

                // The cursor counts as over the unit when the approximate distance is within that
                // radius.
                int distance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, refroundedPoint, halfHeight);
                this.CursorIsOver = distance <= halfHeight;
                return;
            } else {
                // Near zoom tests in world space against the unit's LoneUnitRadius instead.
                int distance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, this.LocationCenter, this.UnitData.Immutable.LoneUnitRadius);
                this.CursorIsOver = distance <= this.UnitData.Immutable.LoneUnitRadius;
            }
        }
    }

    #region Behavior for finding and attacking enemies

    /// <summary>
    /// Units on different teams are always enemies. On the same team, hostility depends only on how
    /// the two minor faction stances differ, and equal stances are never hostile.
    /// </summary>
    private bool IsEnemyOf(ForegroundObject OtherShip) {
        if (!Player.AreSameTeam(this.UnitData.PlayerNumber, OtherShip.UnitData.PlayerNumber))
            return true;

        // Stance pairs not covered by the switches below fall through to the final false.
        if (this.UnitData.Immutable.MinorFactionStance != OtherShip.UnitData.Immutable.MinorFactionStance) {
            switch (this.UnitData.Immutable.MinorFactionStance) {
                // An AI ally is hostile to a non-minor unit only when that unit's player is not
                // the AI, and is always hostile to player allies and enemy-to-all units.
                case MinorFactionStance.AIAlly:
                    switch (OtherShip.UnitData.Immutable.MinorFactionStance) {
                        case MinorFactionStance.NeverAMinorFaction:
                            // This mirrors the AIAlly case under NeverAMinorFaction below, so the
                            // result is the same whichever unit asks.
                            return (OtherShip.UnitData.Player.Type != PlayerType.AI);
                        case MinorFactionStance.AllyToAll:
                            return false;
                        case MinorFactionStance.EnemyToAll:
                            return true;
                        case MinorFactionStance.PlayerAlly:
                            return true;
                    }
                    break;
                case MinorFactionStance.AllyToAll:
                    return false;
                case MinorFactionStance.EnemyToAll:
                    return true;
                // For example, a non-minor unit owned by the AI checking a player ally returns
                // true, and the same unit checking an AI ally returns false.
                case MinorFactionStance.NeverAMinorFaction:
                    switch (OtherShip.UnitData.Immutable.MinorFactionStance) {
                        case MinorFactionStance.AIAlly:
                            return (this.UnitData.Player.Type != PlayerType.AI);
                        case MinorFactionStance.AllyToAll:
                            return false;
                        case MinorFactionStance.EnemyToAll:
                            return true;
                        case MinorFactionStance.PlayerAlly:
                            // A player ally is hostile to a non-minor unit only when this unit's
                            // own player is the AI.
                            return (this.UnitData.Player.Type == PlayerType.AI);
                    }
                    break;
                // A player ally is hostile to non-minor units owned by the AI and to AI allies and
                // enemy-to-all units, but never to ally-to-all units.
                case MinorFactionStance.PlayerAlly:
                    switch (OtherShip.UnitData.Immutable.MinorFactionStance) {
                        case MinorFactionStance.NeverAMinorFaction:
                            return (OtherShip.UnitData.Player.Type == PlayerType.AI);
                        case MinorFactionStance.AllyToAll:
                            return false;
                        case MinorFactionStance.EnemyToAll:
                            return true;
                        case MinorFactionStance.AIAlly:
                            return true;
                    }
                    break;
            }
        }

        // Same-team units with the same stance, or any pair not handled above, are not enemies.
        return false;
    }
    #endregion

    #region Rendering

    /// <summary>
    /// Draws one render phase of the unit for either far or near zoom. Phase 0 draws underlays,
    /// phase 1 the main image, and phase 2 the color mask and force-field overlay at near zoom
    /// only.
    /// </summary>
    public void Render( UnityRenderer R, int RenderPhase, DrawLayer Layer ) {
        CloakingLevel displayAsCloakedLevel = this.CloakingLevel;

        // Units on the local player's team always draw in full even when cloaked.
        bool showAsFriendly = this.GetIsOnPlayersTeam( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) );
        // In test mode, key bind slot 5 makes every unit draw as friendly, which also reveals
        // enemy cloaked units.
        if ( Game.Instance.TestMode && Game.Instance.ActiveKeyBinds[ 5 ] )
            showAsFriendly = true;

        // Enemy units at full cloak draw nothing in any phase.
        if ( displayAsCloakedLevel == CloakingLevel.Full && !showAsFriendly )
            return; //cloaked away? Don't render

        if (R.IsFarZoom) {
            // Dead units and units marked for removal are hidden at far zoom only; the near-zoom
            // path has no such check.
            if (Health <= 0 || ToBeRemoved)
                return;

            ZenmevelPoint refroundedPoint = Game.Instance.PointToCursor( this.LocationCenter );
            // Phase 0 at far zoom draws a stealth ring for any cloaking level and a selection ring
            // when the unit is selected and the HUD is on.
            if (RenderPhase == 0) {
                if (displayAsCloakedLevel != CloakingLevel.None) {
                    this.UnitData.Immutable.FarZoomCircle.RenderStealth(R, refroundedPoint, ColorMath.White, DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries);
                }

                if (this.isSelectedNonSim && Game.Instance.IsHUDEnabled)
                    this.UnitData.Immutable.FarZoomCircle.Render(R, refroundedPoint, ColorMath.White, true, DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries );
            }
            else if (RenderPhase >= 1) {

                // Partly cloaked enemy units get only the phase 0 stealth ring and no icon.
                if (displayAsCloakedLevel == CloakingLevel.None || showAsFriendly)
                {
                    // Phases above 1 draw nothing at far zoom. The icon rotates only when the
                    // animator allows it, after subtracting the image's rotation offset, and is
                    // tinted gray while production is paused.
                    if (RenderPhase == 1) {
                        this.UnitData.GetCurrentFarZoomIcon(ActionStatus).Render( R, refroundedPoint.X, refroundedPoint.Y, CalculateBorderColor(), this.FadeInAmount,
                            this.UnitData.Immutable.Animator.FarZoomImageRotates ? ( this.RotationRadiansSim - this.UnitData.Immutable.Animator.FarZoomImageRotationOffsetRadians ).ToFloatNonSimRadiansToDegrees() : 0, 
                            this.IsBuyQueueEnabled ? ColorMath.White : ColorMath.A100Gray, Layer );

                        if (ProtectingForceField != null)
                            this.UnitData.Immutable.FarZoomCircle.RenderForce(R, refroundedPoint, ColorMath.White, DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries);
                    }
                }
            }
            // Returns here so the near-zoom drawing below never runs at far zoom.
            return;
        }

        if (RenderPhase == 0) {
            // ShowAllSelectionCircles draws rings on unselected units too, using the
            // part-transparent player color; only units that are selected while that option is on
            // get the full color.
            if ((this.IsSelectedNonSim || Game.Instance.ShowAllSelectionCircles) && Game.Instance.IsHUDEnabled) {
                this.UnitData.Immutable.LoneUnitRadiusCircle.Render(R, locationCenter, this.IsSelectedNonSim && Game.Instance.ShowAllSelectionCircles ?
                    this.UnitData.GetPlayerColor(ActionStatus == ActionStatus.MinorFaction) : this.UnitData.GetPlayerColorPartTrans(ActionStatus == ActionStatus.MinorFaction), 
                    true, DrawFrom.CenterGameUnits, DrawLayer.MainShipUnderlaysBySeries );
            }

            // The stealth ring is drawn for enemy and friendly units alike whenever any cloaking
            // is active.
            if (displayAsCloakedLevel != CloakingLevel.None) this.UnitData.Immutable.LoneUnitRadiusCircle.RenderStealth(R, locationCenter, ColorMath.White, DrawFrom.CenterGameUnits, DrawLayer.MainShipUnderlaysBySeries);

            if (displayAsCloakedLevel == CloakingLevel.None || showAsFriendly) {
                // Draw needed resources  ...  Note, this is on a separate RenderPhase from the actual icon, because we want it to
                // render sorted (behind) other units.
                if (this.UnitData.Immutable.HasBuildQueue && this.BuildImage != null && this.StoredBuildMetal > 0 &&
                    this.NextBuildUnitData != null)
                {
                    // The build preview fades in as metal is stored. A build percent of 1 gives
                    // alpha 255, and values outside 0 to 255 are clamped on the next line.
                    int Alpha = ( 255 * UnitData.GetBuildPercent( this.StoredBuildMetal ) ).IntValue;
                    if (Alpha > 255) Alpha = 255; else if (Alpha < 0) Alpha = 0;
                    R.DrawImage(this.BuildImage, this.locationCenter.X, this.locationCenter.Y, ColorMath.FromARGB(Alpha, ColorMath.White), ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits, DrawLayer.MainShipUnderlaysBySeries );
                }
            }
        }
        else if (RenderPhase >= 1) {
            if (displayAsCloakedLevel == CloakingLevel.None || showAsFriendly) {
                // && binds tighter than ||, so the assist test applies only to units that are
                // self-building or have a queued build. The whole stalled flag is forced false
                // unless Circle.UseAltColorForBuilding is set.
                bool displayueAsHavingCooldown = ((this.ParalysisSeconds > 0 || (this.EffectiveMoveSpeed == 0 && this.UnitData.MoveSpeed > 0) ||
                       (this.IsSelfBuilding || this.NextBuildUnitData != null) && this.IsFailingToAssist || !this.HasSupply)) && Circle.UseAltColorForBuilding;

                bool displayAsPaused = !this.IsBuyQueueEnabled;

                bool displayAsZombie = this.ActionStatus == ActionStatus.Zombie || (this.ColdStoragePlanet != null && Game.Instance.DebugOutputOn);

                // With the HUD off, every status tint is dropped and the unit draws in plain
                // white.
                if (!Game.Instance.IsHUDEnabled) {
                    displayueAsHavingCooldown = false;
                    displayAsPaused = false;
                    displayAsZombie = false;
                }

                if (RenderPhase == 1) {
                    if (UnitData.Immutable.Animator.Image != null) {
                        // Skips drawing when the sprite would be narrower on screen than
                        // SkipIfSmallerThan, measured as sprite width times the current zoom.
                        if (UnitData.Immutable.Animator.SkipIfSmallerThan > 0) {
                            int PixelSize = ( UnitData.Immutable.Animator.Image.SpriteWidth * Game.Instance.Zoom ).IntValue;
                            if (PixelSize < UnitData.Immutable.Animator.SkipIfSmallerThan)
                                return;
                        }
                        // When several states apply, red for stalled wins over black for zombie,
                        // which wins over gray for paused.
                        UnityEngine.Color Col = displayueAsHavingCooldown ? ColorMath.Red : displayAsZombie ? ColorMath.Black : displayAsPaused ? ColorMath.A100Gray : ColorMath.White;
                        // A partly faded-in unit has its alpha replaced by FadeInAmount, while the
                        // chosen tint is kept.
                        if ( FadeInAmount < 255 )
                            Col = ColorMath.FromARGB( FadeInAmount, Col );

                        R.DrawImage( UnitData.Immutable.Animator.Image, this.locationCenter.X, this.locationCenter.Y, Col, ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits, DrawLayer.ShipsUnsorted );
                    }
                }
                else if (RenderPhase == 2) {

                    // The color mask is drawn in the owner's color, or the minor faction color
                    // when the unit acts as a minor faction, faded the same way as the main image.
                    if (UnitData.Immutable.Animator.ColorMaskImage != null) {
                        R.DrawImage(UnitData.Immutable.Animator.ColorMaskImage, this.locationCenter.X, this.locationCenter.Y,
                            FadeInAmount < 255 ? ColorMath.FromARGB(FadeInAmount, this.UnitData.GetPlayerColor(this.ActionStatus == ActionStatus.MinorFaction)) : this.UnitData.GetPlayerColor(this.ActionStatus == ActionStatus.MinorFaction),
                            ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits, DrawLayer.ShipsUnsorted);
                    }

                    // The force-field ring is drawn only when the unit is protected and has a
                    // radius circle defined.
                    if (this.ProtectingForceField != null && this.UnitData.Immutable.LoneUnitRadiusCircle != null)
                        this.UnitData.Immutable.LoneUnitRadiusCircle.RenderForce(R, this.locationCenter, ColorMath.White, DrawFrom.CenterGameUnits, DrawLayer.MainShipOverlaysBySeries);

                }
            }
        }
    }

    /// <summary>
    /// Picks the far-zoom icon border color. A base color comes from the unit's state, and then
    /// building, paused or stalled states override it.
    /// </summary>
    public BorderColor CalculateBorderColor() {
        BorderColor Col = BorderColor.Border;
        // Zombies, and in debug output units in cold storage, are always black, and none of the
        // overrides below apply.
        if (this.ActionStatus == ActionStatus.Zombie || (this.ColdStoragePlanet != null && Game.Instance.DebugOutputOn)) {
            Col = BorderColor.Black;
        } else {
            // Minor faction units are colored by their stance. A stance not listed keeps the
            // default border.
            if (this.ActionStatus == ActionStatus.MinorFaction) {
                switch (this.UnitData.Immutable.MinorFactionStance) {
                    case MinorFactionStance.PlayerAlly:
                        Col = BorderColor.YellowGreen;
                        break;
                    case MinorFactionStance.AllyToAll:
                        Col = BorderColor.PowderBlue;
                        break;
                    case MinorFactionStance.EnemyToAll:
                        Col = BorderColor.DarkViolet;
                        break;
                    case MinorFactionStance.AIAlly:
                        Col = BorderColor.DarkRed;
                        break;
                }
            }
            else if (Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) && this.ActionStatus == ActionStatus.Normal) {
                // For local-team units in Normal status, only the first matching movement state
                // sets the color, in this order: unsettled (debug only), free roaming, attack
                // moving, group movement, then formation offset.
                if (!this.IsSettledAtLocation && Game.Instance.DebugOutputOn) Col = BorderColor.Red;
                else if (this.IsFreeRoaming) Col = BorderColor.HotPink;
                else if (this.IsAttackMoving) Col = BorderColor.YellowFull;
                else if (this.SlowestBoostableGroupMoveSpeed > 0 || this.SlowestNonBoostableGroupMoveSpeed > 0) Col = BorderColor.Turquoise;
                else if (this.FormationOffsetX != 0 || this.FormationOffsetY != 0) Col = BorderColor.LightBlue;
            }
            else if (Game.Instance.DebugOutputOn) {
                // Other units get movement colors only when debug output is on.
                if (this.IsWaitingAtFocalPoint) Col = BorderColor.YellowFull;
                else if (this.WasAIShipLastMarkedAsAttackOrThreatSim) Col = BorderColor.HotPink;
            }

            // These overrides replace any color chosen above. Self-building comes first, so in the
            // stalled test below the assist condition reduces to having a queued build while
            // failing to assist.
            if (this.IsSelfBuilding) Col = BorderColor.BorderBuildingInner;
            else if (!this.IsBuyQueueEnabled && (this.UnitData.Immutable.CanPauseProduction || this.UnitData.Immutable.BuyCategories.Length > 0)) Col = BorderColor.SemiBlack;
            else if (this.ParalysisSeconds > 0 || (this.EffectiveMoveSpeed == 0 && this.UnitData.MoveSpeed > 0) || ((this.IsSelfBuilding || this.NextBuildUnitData != null) && this.IsFailingToAssist) || !this.HasSupply) Col = Circle.UseAltColorForBuilding ? BorderColor.Red : Col;
        }

        return Col;
    }
    /// <summary>
    /// Chooses the draw layer for range and destination lines. Part transparency takes priority
    /// over mid transparency, and the full-transparency layer is used when neither flag is set.
    /// </summary>
    DrawLayer GetLinesLayer(bool IsPartTrans, bool IsMidTrans)
    {
        // Minor faction units use the shared minor faction layers whatever their player number.
        if(this.ActionStatus == ActionStatus.MinorFaction)
        {
            if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_PartTransBySeries;
            else if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_MidTransBySeries;
            else return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_FullTransBySeries;
        }
        else
        {
            // Player numbers 0 through 9 each have their own set of line layers.
            switch(this.UnitData.PlayerNumber)
            {
                case 0: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player0_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player0_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player0_FullTransBySeries;
                case 1: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player1_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player1_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player1_FullTransBySeries;
                case 2: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player2_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player2_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player2_FullTransBySeries;
                case 3: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player3_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player3_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player3_FullTransBySeries;
                case 4: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player4_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player4_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player4_FullTransBySeries;
                case 5: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player5_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player5_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player5_FullTransBySeries;
                case 6: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player6_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player6_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player6_FullTransBySeries;
                case 7: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player7_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player7_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player7_FullTransBySeries;
                case 8: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player8_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player8_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player8_FullTransBySeries;
                case 9: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player9_PartTransBySeries; if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_Player9_MidTransBySeries; return DrawLayer.ShipRangesAndDestinations_Lines_Player9_FullTransBySeries;
                // Any other player number falls back to the minor faction layers.
                default: if(IsPartTrans) return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_PartTransBySeries; else if(IsMidTrans) return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_MidTransBySeries; else return DrawLayer.ShipRangesAndDestinations_Lines_MinorFactions_FullTransBySeries;
            }
        }
    }
    #endregion
}
