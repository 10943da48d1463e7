/*
 * Draws a unit's on-screen overlays and converts retired object types into player settings when a
 * game loads. RenderAttackRange draws one range circle and records its screen center and radius in
 * firingRanges or firingRangesFilled. A later circle with the same radius and a center within
 * FiringRangeCutoff of a recorded one is skipped and counted in SkippedFiringRanges. RenderHealth
 * has two modes: with IsForHealthBarsOnly true it draws the shield, health and recharge bars,
 * otherwise debug text, badges and labels. GetCurrentAndMaxShieldStrength sums forcefield module
 * strength for both the shield bar and GetShieldPercentNonSim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ForegroundObject class is not something that will be directly
/// saved in saved games. The point of a ForegroundObject is that it stores the
/// class type (a SimMetaObject) that interacts with the main 
/// engine sim as well as an instance of that object (a ForegroundObjectType)
/// that is a separated mutable/immutable pair.
/// 
/// </summary>
/// <remarks>
///
/// Note that while not everything in ForegroundObject is deterministic -
/// calls to attack and so forth need to pass deterministic values.
/// 
/// </remarks>
public partial class ForegroundObject
{
    #region Rendering

    /// <summary>
    /// Picks one world range: the attack range for units with attack power (TargetSeekRange for
    /// melee shots), otherwise the death-explosion range. For non-melee shots without
    /// ExplosionsEqualsDeath, the range is halved near enemy radar jammers or on an offroad planet,
    /// so 800 becomes 400. Filled selects both the filled image and the list used for duplicate
    /// checks.
    /// </summary>
    public void RenderAttackRange(UnityRenderer R, bool Filled)
    {
        // Units that can neither attack nor explode after death have no range to show.
        if (UnitData.AttackPower <= 0 && UnitData.Immutable.ExplosionAfterDeathPower <= 0)
            return;

        int AttackRange = 0;
        if ( UnitData.AttackPower > 0 )
        {
            // A unit with attack power keeps its attack range here even when it also has a death
            // explosion.
            AttackRange = UnitData.Immutable.AttackRange;
            if (UnitData.Immutable.ShotIsMelee)
                AttackRange = UnitData.Immutable.TargetSeekRange;
        }
        // The explosion range is used only when no positive attack range was found. For example,
        // AttackPower 0 with ExplosionAfterDeathRange 300 gives 300.
        if ( AttackRange <= 0 && UnitData.Immutable.ExplosionAfterDeathRange > 0 )
            AttackRange = UnitData.Immutable.ExplosionAfterDeathRange;

        if (AttackRange <= 0)
            return;

        // Ranges above 10,000,000 are skipped entirely.
        if (AttackRange > 10000 * 1000)
            return;

        //do fuzzing if there are enemy radar jammers near here
        if (!UnitData.Immutable.ShotIsMelee && !UnitData.Immutable.ExplosionsEqualsDeath && ((CurrentRollup != null && CurrentRollup.EnemyRadarJammers.Count > 0) || (CurrentPlanet != null && CurrentPlanet.IsOffroad)))
            AttackRange /= 2;

        // Only CloakingLevel.Full hides the circle below; partially cloaked units still show their
        // range.
        CloakingLevel EffectiveCloakingLevel = CloakingLevel;

        // Units on the local UI player's team always show their range. In test mode, holding Ctrl
        // shows every unit's range.
        bool ShowCloakAnyway = GetIsOnPlayersTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
        if (Game.Instance.TestMode && Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl])
            ShowCloakAnyway = true;

        if (EffectiveCloakingLevel == CloakingLevel.Full)
            if (!ShowCloakAnyway)
                return;

        // basic calc is: 512 is image size at a scale of 1.0.  Need to divide
        //by that to fit it's 1.0 for a full 512, 0.5 for half 512, etc.
        //Note that I'm not using the zoom here - I want the range coverage
        //by the sprite scale to scale exactly like the world at all zooms.
        //the shader i'm using on this will have it scale fine as it is.


        ZenmevelPoint CenterPoint;
        // Holding the show-ranges-at-cursor key centers the circle on the mouse's world point
        // instead of the unit.
        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] )
            CenterPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
        else
            CenterPoint = LocationCenter;

        ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(CenterPoint);

        // The radius is compared in screen terms so that duplicate matching follows the current
        // zoom. For example, range 1000 at zoom 0.5 gives 500.
        int FinalRadius = (AttackRange * Game.Instance.Zoom).IntValue;

        // Filled and outline circles are deduplicated separately, so the same range can appear
        // once in each style.
        List<RangeData> Whichlist = Filled ? firingRangesFilled : firingRanges;

        //dupecheck!
        foreach (RangeData Preexisting in Whichlist)
        {
            //since we scale the visual radius based on zoom level, the size has to also reflect that in the comparison csode

            if (Preexisting.Radius != FinalRadius)
                continue;

            // A circle counts as a duplicate only if its radius matches exactly and its center
            // lies within FiringRangeCutoff of the recorded one.
            if (Mat.ApproxDistanceBetweenPointsFast(ScreenPosition, Preexisting.Center, FiringRangeCutoff) > FiringRangeCutoff)
                continue;

            // The skip is counted, and the new circle is neither drawn nor recorded.
            SkippedFiringRanges++;
            return;//done!
        }//If here, we didn't find it.

        // Recorded before drawing so that later calls can match against this circle.
        RangeData NewData;
        NewData.Center = ScreenPosition;
        NewData.Radius = FinalRadius;
        Whichlist.Add(NewData);

        //Base size is 512 - we scale this based on our size in game
        FInt Scale = (FInt)AttackRange / (FInt)512;
        // The scale is range over 512 times zoom. For example, range 1024 at zoom 1 gives scale
        // 2.0, and at zoom 0.5 gives 1.0.
        Scale *= Game.Instance.Zoom;

        // The tint comes from the owning player's color, with a flag set when the unit is in
        // minor-faction status.
        R.DrawImageScaled(Filled ? Circle.RangeImageFilled : Circle.RangeImage, ScreenPosition.X, ScreenPosition.Y, UnitData.GetPlayerColor(ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal,
            Circle.RotationDegreesFloatNonSim, Scale.ToFloatNonSim(), DrawFrom.CenterScreen, DrawLayer.ShipRangesAndDestinations_CirclesBySeries);
    }
    /// <summary>
    /// IsForHealthBarsOnly chooses between two passes. True draws the shield, health and recharge
    /// bars; false draws debug text, control-group badges, resource labels, countdowns, cargo
    /// counts and the gather point. Cloaked units not on the local UI player's team get nothing
    /// past the debug text.
    /// </summary>
    public void RenderHealth(UnityRenderer R, bool IsForHealthBarsOnly)
    {
        // Debug output and hover damage belong only to the text pass.
        if (!IsForHealthBarsOnly)
        {
            if (Game.Instance.ShowShipTargetingInfoDisplay)
            {
                // With debug output on, hover damage is replaced by the debug counters.
                if (Game.Instance.DebugOutputOn)
                {
                    // Debug counters are shown for uncloaked units only, unless test mode is on.
                    if (CloakingLevel == CloakingLevel.None || Game.Instance.TestMode)
                    {//debug only - show counts
                        // Anchored at the top edge of the sprite and shifted 10 units to the
                        // right.
                        ZenmevelPoint ScreenTarget = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight);
                        ScreenTarget.X += 10;
                        // The label shows FailedToFindAttackTarget and LastAISyncCycleNonSim.
                        R.DrawDelayedGUIText("S:" + -1 + "/" + FailedToFindAttackTarget + "\nAI:" + LastAISyncCycleNonSim, ScreenTarget.X, ScreenTarget.Y, ColorMath.LightGreen, FontType.MediumInfo, DrawIn.ScreenUnits);
                    }
                }
                else
                {
                    // Hover damage appears only for a selected or hovered unit that has a target
                    // and is on the local UI player's team.
                    if ((IsSelectedNonSim || CursorIsOver) && ObjectToKill != null && Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                    {
                        // The value comes from the target's GetAttackPowerAgainstThis with this
                        // unit passed in, and is formatted with thousands separators.
                        int HitChance = ObjectToKill.GetAttackPowerAgainstThis(this);
                        ZenmevelPoint ScreenTarget = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight);
                        R.DrawDelayedGUIText(Language.HoverDamage + HitChance.ToString("#,##0"), ScreenTarget.X, ScreenTarget.Y, ColorMath.HitChanceGT70, FontType.TinyBold, DrawIn.ScreenUnits);
                    }
                }
            }
            // Any non-empty DebugText is drawn at the sprite's upper-left corner. This happens
            // before the cloak check, so it appears even for cloaked enemies.
            if (DebugText.Length > 0)
            {
                ZenmevelPoint ScreenTarget = Game.Instance.PointToCursor(locationCenter.X - UnitData.Immutable.Animator.Image.SpriteHalfWidth, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight);
                R.DrawDelayedGUIText(DebugText, ScreenTarget.X, ScreenTarget.Y, ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits);
            }
        }
        
        // Any cloak level other than None hides the rest of both passes for units outside the
        // local UI player's team.
        if (CloakingLevel != CloakingLevel.None && !Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
            return;

        if (IsForHealthBarsOnly)
        {
            // When the far-zoom setting is on, IsDisabled hides the shield and health bars. The
            // recharge bar can still appear through its second condition.
            bool IsDisabled = Game.Instance.GameSettings.HideShipBarsInFarZoom && R.IsFarZoom;
            
            // Modules must be non-null and non-empty before the shield totals are summed.
            if (!IsDisabled && Modules != null && Modules.Length > 0)
            {
                GetCurrentAndMaxShieldStrength(out int TotalForcefieldMaxStrength, out int TotalForcefieldCurrentStrength);
                // Nothing is drawn when the shield is full, at zero, or has no maximum. This also
                // avoids dividing by zero.
                if (TotalForcefieldCurrentStrength != 0 && TotalForcefieldMaxStrength != 0 && TotalForcefieldMaxStrength != TotalForcefieldCurrentStrength) // can't slice by Zero, and pointless if they're equal
                {
                    // At far zoom, the bar uses screen coordinates and the far-zoom sprite width.
                    // Near zoom uses world coordinates and LoneUnitRadius2X.
                    ZenmevelPoint ScreenOrWorldTarget = R.IsFarZoom ? Game.Instance.PointToCursor(LocationCenter) : LocationCenter;
                    int UnitsToUse = R.IsFarZoom ? UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : UnitData.Immutable.LoneUnitRadius2X;
                    // A negative current strength is clamped so the fill never runs backwards.
                    FInt PercentFull = (FInt)TotalForcefieldCurrentStrength / (FInt)TotalForcefieldMaxStrength;
                    if (PercentFull < 0)
                        PercentFull = Mat.Zero;
                    // The bar sits 0.4 units-widths above center, and its width is 0.7
                    // units-widths capped at 60. For example, 100 units gives a 40 offset and 70
                    // wide, which is capped to 60, so the fill is 58 times the percentage.
                    int yHealthBarLine = ScreenOrWorldTarget.Y - (UnitsToUse * FInt.FromParts(0, 400)).IntValue;
                    int lineWidth = (UnitsToUse * FInt.FromParts(0, 700)).IntValue;
                    if (lineWidth > 60)
                        lineWidth = 60;
                    int interiorBarWidth = ((FInt)(lineWidth - 2) * PercentFull).IntValue;
                    // The shield bar is raised further: by 4 screen units at far zoom, or by 7
                    // times (2 - zoom) near zoom. That is 7 at zoom 1 and 10.5 before int
                    // conversion at zoom 0.5.
                    if (R.IsFarZoom)
                        yHealthBarLine -= 4;
                    else
                        yHealthBarLine -= (7 * (1 + (1 - Game.Instance.Zoom))).IntValue;
                    // The outline spans lineWidth centered on the unit's X.
                    ZenmevelPoint StartPointLevelProductionBar = ZenmevelPoint.Create(ScreenOrWorldTarget.X - lineWidth / 2, yHealthBarLine);
                    ZenmevelPoint EndPointLevelProductionBar = ZenmevelPoint.Create(ScreenOrWorldTarget.X + lineWidth / 2, yHealthBarLine);

                    // A thick outer line is drawn first, then a thin inner line starting one unit
                    // in, whose length is the fill width.
                    R.DrawLineHorizontal(StartPointLevelProductionBar.X, EndPointLevelProductionBar.X, StartPointLevelProductionBar.Y, 1.5f, ColorMath.ShipBasedForcefieldStrengthOuter, 
                        R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.GameUnits, DrawLayer.ShipLowBarsBySeries);
                    StartPointLevelProductionBar.X++;
                    EndPointLevelProductionBar.X = StartPointLevelProductionBar.X + interiorBarWidth;
                    R.DrawLineHorizontal(StartPointLevelProductionBar.X, EndPointLevelProductionBar.X, StartPointLevelProductionBar.Y, 0.5f, ColorMath.ShipBasedForcefieldStrengthInner,
                        R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.GameUnits, DrawLayer.ShipLowBarsBySeries);
                }
            }

            // By default, the bar compares current health to max health.
            int TotalHealthToUse = Health;
            int TotalHealthToBase = UnitData.MaxHealth;
            // A carrier that holds units and has partial construction damage shows the progress of
            // its last queued unit instead of its own health.
            if (UnitData.Immutable.ShipType == ShipType.Carrier && BarracksContainedUnits.Count > 0 && CarrierOnly_PartialDamageDone > 0)
            {//if we're a carrier, then display damage for the *unit being constructed* 
                ForegroundObjectType ForegoundObjectType = BarracksContainedUnits[BarracksContainedUnits.Count - 1];
                ForegroundUnitType TypeBeingConstructed = UnitData.Player.UnitTypes[(int)ForegoundObjectType];
                // An unknown queued type leaves the carrier's own health in place.
                if (TypeBeingConstructed != null)
                {
                    TotalHealthToBase = TypeBeingConstructed.MaxHealth;
                    // For example, a queued unit with max 1000 and 300 partial damage shows 700 of
                    // 1000. The value is clamped at 0.
                    TotalHealthToUse = TotalHealthToBase - CarrierOnly_PartialDamageDone;
                    if (TotalHealthToUse < 0)
                        TotalHealthToUse = 0;
                }
            }
            
            // The health bar appears only when health is not full, so undamaged units show none.
            if (!IsDisabled && TotalHealthToUse != TotalHealthToBase)
            {
                ZenmevelPoint ScreenOrWorldTarget = R.IsFarZoom ? Game.Instance.PointToCursor(LocationCenter) : LocationCenter;
                int UnitsToUse = R.IsFarZoom ? UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : UnitData.Immutable.LoneUnitRadius2X;

                int yHealthBarLine = ScreenOrWorldTarget.Y - (UnitsToUse * FInt.FromParts(0, 400)).IntValue;
                int lineWidth = (UnitsToUse * FInt.FromParts(0, 700)).IntValue;
                if (lineWidth > 60)
                    lineWidth = 60;
                // The bar has 20 notches. For example, 350 of 1000 rounds to 7 notches. A zero
                // maximum keeps all 20.
                int armorNotches = 20;
                if (TotalHealthToBase > 0)
                {
                    armorNotches = Mathf.RoundToInt((float)TotalHealthToUse / (float)TotalHealthToBase * 20f);
                }
                // The shift by one halves the width, so the bar's left edge is centered on the
                // unit.
                int startX = ScreenOrWorldTarget.X - (lineWidth >> 1);
                int y = yHealthBarLine;

                // Render scale is enabled only for near zoom, around this one draw, and reset
                // right after. The on and off must stay paired or later draws will be scaled too.
                if ( !R.IsFarZoom )
                    R.UseRenderScale = true;

                // The texture is selected by pixel width and notch count.
                R.DrawImage(ColorMath.GetHealthBarTexture(lineWidth, armorNotches), startX, y, R.IsFarZoom ? DrawFrom.UpperLeftScreen : DrawFrom.UpperLeftGameUnits, DrawLayer.ShipHealthBarsBySeries);

                if (!R.IsFarZoom)
                    R.UseRenderScale = false;
            }

            // The bar needs an active recharge with a positive full time, plus one of two cases.
            // Case one: bars not disabled, a full recharge over 2 seconds, and the setting on.
            // Case two: buy queue disabled, a non-AI owner, and not minor-faction status. Because
            // && binds before ||, the second case ignores IsDisabled and the setting.
            if (AttackRechargeSeconds > 0 && FullAttackRechargeSeconds > 0 &&
                (!IsDisabled && FullAttackRechargeSeconds > 2 && 
                    Game.Instance.GameSettings.ShowShipRechargeBars || (!IsBuyQueueEnabled && UnitData.Player.Type != PlayerType.AI && ActionStatus != ActionStatus.MinorFaction) ))
            {
                
                ZenmevelPoint ScreenOrWorldTarget = R.IsFarZoom ? Game.Instance.PointToCursor(LocationCenter) : LocationCenter;
                int UnitsToUse = R.IsFarZoom ? UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : UnitData.Immutable.LoneUnitRadius2X;
                
                // The fill is remaining recharge over full recharge. For example, 3 of 10 seconds
                // fills 0.3 of the interior.
                FInt PercentFull = (FInt)AttackRechargeSeconds / (FInt)FullAttackRechargeSeconds;
                if ( PercentFull < 0 )
                    PercentFull = Mat.Zero;
                int yHealthBarLine = ScreenOrWorldTarget.Y - (UnitsToUse * FInt.FromParts(0, 400)).IntValue;
                int lineWidth = (UnitsToUse * FInt.FromParts(0, 700)).IntValue;
                if (lineWidth > 60)
                    lineWidth = 60;
                int interiorBarWidth = ((FInt)(lineWidth - 2) * PercentFull).IntValue;
                // The recharge bar moves downward by the same amounts the shield bar moves upward,
                // so the two never overlap.
                if (R.IsFarZoom)
                    yHealthBarLine += 4;
                else
                    yHealthBarLine += (7 * (1 + (1 - Game.Instance.Zoom))).IntValue;

                ZenmevelPoint StartPointLevelProductionBar = ZenmevelPoint.Create(ScreenOrWorldTarget.X - lineWidth / 2, yHealthBarLine);
                ZenmevelPoint EndPointLevelProductionBar = ZenmevelPoint.Create(ScreenOrWorldTarget.X + lineWidth / 2, yHealthBarLine);
                
                R.DrawLineHorizontal(StartPointLevelProductionBar.X, EndPointLevelProductionBar.X, StartPointLevelProductionBar.Y, 1.5f, ColorMath.RechargeOuter,
                    R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.GameUnits, DrawLayer.ShipLowBarsBySeries);
                StartPointLevelProductionBar.X++;
                EndPointLevelProductionBar.X = StartPointLevelProductionBar.X + interiorBarWidth;
                
                R.DrawLineHorizontal(StartPointLevelProductionBar.X, EndPointLevelProductionBar.X, StartPointLevelProductionBar.Y, 0.5f, ColorMath.RechargeInner,
                    R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.GameUnits, DrawLayer.ShipLowBarsBySeries);
            }
        }
        else
        {
            // Control-group badges are drawn only for the local UI player's own units, and only
            // while the show-assignments key is held.
            if (UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowControlGroupAssignments])
            {
                // This list is reused between calls, so it is cleared before refilling.
                ShipLevelImagesToDraw.Clear();
                if (ControlGroup != null)
                {
                    // ControlGroup and ControlGroupImages must both hold at least 10 entries, one
                    // per control group.
                    for (int i = 0; i < 10; i++)
                    {
                        if (ControlGroup[i] && UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            ShipLevelImagesToDraw.Add(ControlGroupImages[i]);
                    }
                }
                if ( ShipLevelImagesToDraw.Count > 0 ) 
                {
                    // Badges start at minus LoneUnitRadius and step 16 units to the right. For
                    // example, radius 20 with groups 1 and 3 places them at -20 and -4.
                    int CurrentOffset =  -UnitData.Immutable.LoneUnitRadius;

                    for (int i = 0; i < ShipLevelImagesToDraw.Count; i++)
                    {//for each one, render them
                        GameImage Image = ShipLevelImagesToDraw[i];
                       
                        // Placed 7 units above the sprite's top edge, in screen coordinates.
                        ZenmevelPoint ScreenOrWorldTarget =Game.Instance.PointToCursor(locationCenter.X + CurrentOffset, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight - 7);
                        R.DrawImage(Image, ScreenOrWorldTarget.X, ScreenOrWorldTarget.Y, DrawFrom.UpperLeftScreen, DrawLayer.ShipControlGroups);
                        CurrentOffset += 16;
                    }
                }
            }

            // Holding the hide-text-popups key hides everything after the badges for every unit.
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.HideAllShipTextPopups])
                return;
            // Resource labels appear only for units on the local UI player's team in normal
            // status.
            if (Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) && ActionStatus == ActionStatus.Normal)
            {
                int renderOffsetNonGUITextBeneath = 0;

                // The < binds before !=, so this tests (net energy below 2000) !=
                // ShowEnergyDisplay. The label shows when energy is low and the display toggle is
                // off, or when energy is not low and the toggle is on. It also requires a past
                // resource event and ownership by the local UI player.
                if (UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && UnitData.Player.GetNetEnergyIgnoringBuffer() < 2000 != Game.Instance.ShowEnergyDisplay && 
                    UnitData.Player.HasHadResourceEvent)
                {
                    // Each unit counts full energy use when its buy queue is on and low-power use
                    // otherwise, and units being transported are added in.
                    int energyToShow = IsBuyQueueEnabled ? UnitData.EnergyUse : UnitData.LowPowerEnergyUse;
                    if ( TransportObjects != null )
                        for (int i = 0; i < TransportObjects.Count; i++)
                        {
                            ForegroundObject Unit = TransportObjects[i];
                            energyToShow += Unit.IsBuyQueueEnabled ? Unit.UnitData.EnergyUse : Unit.UnitData.LowPowerEnergyUse;
                        }

                    // Totals under 500 are not labeled.
                    if (energyToShow >= 500)
                    {
                        ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                        R.DrawDelayedGUITextAutosized(energyToShow.ToString("#,##0"), ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.EnergyInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                    }
                }
                // This else-if chain draws at most one label, in priority order: poor efficiency,
                // exhausted knowledge, paused constructors, knowledge count, then the story label.
                // Poor efficiency means the last energy produced was positive but below the unit's
                // production.
                if (LastEnergyProduced > 0 && UnitData.EnergyProduction > LastEnergyProduced)
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    R.DrawDelayedGUITextAutosized(Language.PoorEfficiency, ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
                else if (UnitData.Immutable.BaseKnowledgeProduction > 0 && !IsSelfBuilding &&
                  CurrentPlanet != null && UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber] >= GetEffectiveMaxKnowledgeCanGather())
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    R.DrawDelayedGUITextAutosized(Language.Exhausted, ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
                else if (!IsSelfBuilding && BuyQueue != null && BuyQueue.Count > 0 && UnitData.Player.GalaxySettings.PauseAllConstructors)
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    R.DrawDelayedGUITextAutosized(Language.HoverPauseAll, ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
                else if ( UnitData.EffectiveKnowledgeProduction > 0 && CurrentPlanet != null && !IsSelfBuilding && 
                    //either being an ignorant knowledge hacker, OR being a planet without a command station (so unhacked by default), OR not ignorant and is owned by a friendly command station and thus hackeD
                    (UnitData.Immutable.HackerType == HackerType.KnowledgeHacker || CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam(UnitData.PlayerNumber, CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber ) ) )
                {
                    // print out the number of knowledge I'm producing, which has to be handled in a way that's aware of player research progress
                    string toPrint = "0";
                    // Shows "0" until this planet has yielded knowledge, then the planet's total
                    // for the player.
                    if (UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber] > 0)
                        toPrint = UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber].ToString("#,##0");
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    // Nudged left 5 units per character so longer numbers stay roughly centered.
                    ScreenPosition.X -= toPrint.Length * 5; //our font has about 10 pixels per character, so shift it to the left a bit to account for that
                    ScreenPosition.Y += renderOffsetNonGUITextBeneath; // Add Second Text BELOW the first 
                    R.DrawDelayedGUITextAutosized(toPrint, ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.KnowledgeInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
                else if (UnitData.Immutable.IsRelatedToFallenSpireSpecialLogic)
                {
                    // A null label from the story logic means nothing is drawn.
                    string toPrint = SpecialLogic_FallenSpire.Instance.GetLabelForRenderHealthPhaseOfStoryRelatedObject(this);
                    if (toPrint != null)
                    {
                        ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                        ScreenPosition.X -= toPrint.Length * 5; //our font has about 10 pixels per character, so shift it to the left a bit to account for that
                        ScreenPosition.Y += renderOffsetNonGUITextBeneath; // Add Second Text BELOW the first 
                        R.DrawDelayedGUITextAutosized(toPrint, ScreenPosition.X, ScreenPosition.Y, 10000, AnchorLocation.Up, ColorMath.KnowledgeInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                    }
                }
            }

            // The ability countdown takes precedence. The attack countdown is considered only when
            // ability countdowns are off for this type.
            if ( UnitData.Immutable.ShowAbilityRechargeCountdown )
            {
                bool suppress = false;
                // When suppression applies, the countdown shows only on a planet whose command
                // station belongs to an AI player and where the hacker type reports itself active.
                if ( UnitData.Immutable.SuppressAbilityRechargeCountdownIfPlanetNotHackable )
                {
                    if ( CurrentPlanet == null || CurrentPlanet.OrbitalCommandStation == null ||
                       CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI )
                        suppress = true;
                    if (!suppress)
                    {
                        if (!UnitData.Immutable.HackerType.GetIsHackerActive(CurrentPlanet, this))
                            suppress = true;
                    }
                }
                if ( !suppress )
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    // Countdowns sit 18 units below the sprite-top anchor.
                    R.DrawDelayedGUITextAutosized(Configuration.ToMinutesString(AbilityRechargeSeconds), ScreenPosition.X, ScreenPosition.Y + 18, 10000, AnchorLocation.Up, ColorMath.White, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
            }
            else if ( UnitData.Immutable.ShowAttackRechargeCountdown)
            {
                // The attack countdown is hidden once the recharge reaches zero or below.
                if (AttackRechargeSeconds > 0)
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight );
                    R.DrawDelayedGUITextAutosized(Configuration.ToMinutesString(AttackRechargeSeconds), ScreenPosition.X, ScreenPosition.Y + 18, 10000, AnchorLocation.Up, ColorMath.White, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
                }
            }

            // Transports on the local UI player's team show "(carried / capacity)". Otherwise, any
            // unit with a barracks list shows its count, with no team check.
            if ( UnitData.Immutable.TransportCapacity > 0 && 
                Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
            {
                ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight);
                R.DrawDelayedGUITextAutosized("(" + (TransportObjects == null ? 0 : TransportObjects.Count) + " / " + UnitData.Immutable.TransportCapacity + ")", ScreenPosition.X, ScreenPosition.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
            }
            else if (BarracksContainedUnits != null)
            {
                ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(locationCenter.X, locationCenter.Y - UnitData.Immutable.Animator.Image.SpriteHalfHeight);
                R.DrawDelayedGUITextAutosized("(" + BarracksContainedUnits.Count + ")", ScreenPosition.X, ScreenPosition.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
            }

            // The gather point is shown only for selected units whose point is not empty. The
            // image is centered by subtracting its half sizes.
            if (IsSelectedNonSim && !Mat.IsPointEmpty(GatherPoint))
            {
                // A missing gather-point image simply skips the drawing.
                GameImage GatherPointImage = Game.gatherPointImage;
                if (GatherPointImage != null)
                {
                    ZenmevelPoint ScreenPosition = Game.Instance.PointToCursor(GatherPoint.X, GatherPoint.Y);
                    ScreenPosition.X -= GatherPointImage.SpriteHalfWidth;
                    ScreenPosition.Y -= GatherPointImage.SpriteHalfHeight;
                    R.DrawImage(GatherPointImage, ScreenPosition.X, ScreenPosition.Y, ColorMath.White, ShaderType.Normal, 0, DrawFrom.UpperLeftScreen, DrawLayer.Flares);
                }
            }
        }
    }
    /// <summary>
    /// Sums health across forcefield-creating modules. Destroyed slots (null entries) add their
    /// archived type's max health but no current health, so a lost shield module lowers the
    /// percentage. For example, two 500-strength shields with one destroyed and the other intact
    /// give 500 of 1000.
    /// </summary>
    private void GetCurrentAndMaxShieldStrength(out int TotalForcefieldMaxStrength, out int TotalForcefieldCurrentStrength)
    {
        TotalForcefieldMaxStrength = 0;
        TotalForcefieldCurrentStrength = 0;

        for (int i = 0; i < Modules.Length; i++)
        {
            ForegroundObject EntryAsFGO = Modules[i];
            if (EntryAsFGO == null)
            {//it's dead, so we need to get the max data from the archived type
                // The archived mapping may be missing or shorter than Modules; such slots add
                // nothing.
                if (LastModuleTypeToAttachmentPointMappings != null && LastModuleTypeToAttachmentPointMappings.Length > i)
                {
                    ForegroundObjectType ForegroundObjectType = LastModuleTypeToAttachmentPointMappings[i];
                    // ForegroundObjectType.None and types the player lacks are skipped before
                    // indexing their data.
                    if (ForegroundObjectType != ForegroundObjectType.None && UnitData.Player.UnitTypes[(int)ForegroundObjectType] != null)
                    {
                        ForegroundUnitType TypeBeingConstructed = UnitData.Player.UnitTypes[(int)ForegroundObjectType];
                        if (TypeBeingConstructed.Immutable.CreatesForceField)
                            TotalForcefieldMaxStrength += TypeBeingConstructed.MaxHealth;
                    }
                }
            }
            else if (EntryAsFGO.UnitData.Immutable.CreatesForceField)
            {
                TotalForcefieldMaxStrength += EntryAsFGO.UnitData.MaxHealth;
                TotalForcefieldCurrentStrength += EntryAsFGO.Health;
            }
        }
    }
    /// <summary>
    /// Returns 0 when no forcefield capacity exists. Otherwise it rounds to a whole percent, so 1
    /// of 3 gives 33.
    /// </summary>
    public int GetShieldPercentNonSim()
    {
        GetCurrentAndMaxShieldStrength(out int maxStrength, out int currentStrength);
        if (maxStrength == 0) return 0;//no shield strength at all, so can't calc percent

        return Mathf.RoundToInt((float)currentStrength / (float)maxStrength * 100f);
    }
    /// <summary>
    /// Rounds health over max health to a whole percent, so 750 of 1000 gives 75.
    /// </summary>
    public int GetHealthPercentNonSim()
    {
        return Mathf.RoundToInt((float)Health / (float)UnitData.MaxHealth * 100f);
    }

    /// <summary>
    /// The cap is 9000 under the spire archive rules and 3000 otherwise. The exhausted-knowledge
    /// label compares against it.
    /// </summary>
    public int GetEffectiveMaxKnowledgeCanGather()
    {
        if (UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules)
            return 9000;
        else
            return 3000;
    }

    /// <summary>
    /// Only fully cloaked objects suppress the forcefield. Among those, anything
    /// that is not in normal status or belongs to the AI always suppresses it;
    /// otherwise everything except ship modules does.
    /// </summary>
    bool GetEffectiveIsForcefieldSuppressedByCloak()
    {
        bool Suppress = false;
        if (CloakingLevel == CloakingLevel.Full)
        {
            if (ActionStatus != ActionStatus.Normal || UnitData.Player.Type == PlayerType.AI)
                Suppress = true;
            else if (UnitData.Immutable.ShipType != ShipType.ShipModule)
                Suppress = true;
        }
        return Suppress;
    }
    #endregion

    #region Load/Save

    /// <summary>
    /// Handles objects of retired types as a game loads. Returns true for the retired control-node
    /// types, after turning them into player or per-planet settings, and for any type not flagged
    /// as a player unit. Returns false for AI players, for remapped reactors, and for player units.
    /// Type may be rewritten through the ref parameter.
    /// </summary>
    private bool CheckNonAIRemoveUnusedFGTypeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber)
    {
        Player p = Game.Instance.players[PlayerNumber];
        // AI players are left untouched, and their settings are never changed here.
        if (p.Type == PlayerType.AI)
            return false;

        PlayerPlanetSettings planetSettings = null;
        if ( PlanetToBe != null )
        {
            // When a planet is given, its settings entry is created on demand. This happens even
            // for types that need no settings.
            if (!p.PerPlanetSettings.ContainsKey(PlanetToBe.PlanetNumber))
                p.PerPlanetSettings[PlanetToBe.PlanetNumber] = new PlayerPlanetSettings();
            planetSettings = p.PerPlanetSettings[PlanetToBe.PlanetNumber];
        }

        switch (Type)
        {
            // Ordinary types fall through to the player-unit check at the end.
            default:
                //common case, as this only applies to a very small number of things
                break;

            // The three deprecated reactor tiers are remapped, not removed.
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactor:
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorII:
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIII:
                bool found = false;
                // Only objects still holding load-time data and a loaded planet are matched. This
                // finds this player's EnergyCollector already placed on the same planet during
                // this load.
                foreach (ForegroundObject FGO in Game.Instance.globalFgObjectsInternal.Values)
                {
                    if (FGO.UnitData.Immutable.Type != ForegroundObjectType.EnergyCollector)
                        continue;
                    if (FGO.UnitData.Player.Number != PlayerNumber)
                        continue;
                    if (FGO.OnlyForDuringLoadingData == null)
                        continue;
                    if (FGO.OnlyForDuringLoadingData.LoadedPlanet == null)
                        continue;
                    if (FGO.OnlyForDuringLoadingData.LoadedPlanet.PlanetNumber != PlanetToBe.PlanetNumber)
                        continue;
                    found = true;
                    break;
                }
                //if this player already has an energy collector on that planet, turn us into a matter converter; otherwise into a regular energy collector
                if (found)
                    Type = ForegroundObjectType.MatterConverter;
                else
                    Type = ForegroundObjectType.EnergyCollector;
                // Returning false keeps the remapped object and skips the player-unit check.
                return false;

            case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips:
                // Each flag node switches its galaxy setting on. Repeated nodes leave it on.
                p.GalaxySettings.AllowTeamControlOfShips = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI:
                // Counter nodes add one each, so two AutoBuildEngineerI nodes give a count of 2.
                p.GalaxySettings.AutoBuildEngineerI++;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII:
                p.GalaxySettings.AutoBuildEngineerII++;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII:
                p.GalaxySettings.AutoBuildEngineerIII++;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders:
                p.GalaxySettings.AutoBuildRebuilder++;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary:
                p.GalaxySettings.AutoFRDMilitary = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers:
                p.GalaxySettings.AutoFRDEngineers = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000:
                p.GalaxySettings.FRDLimitedTo80000 = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies:
                p.GalaxySettings.EngineersDoNotAutoAssistAllies = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues:
                p.GalaxySettings.EngineersDoNotAutoAssistQueues = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky:
                p.GalaxySettings.MakeFormationOffsetsSticky = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets:
                p.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS:
                p.GalaxySettings.MRSRepairedShipsStayAtMRS = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary:
                p.GalaxySettings.EngineersPreferNonMilitary = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement:
                // This node is removed without changing any setting.
                return true;

            case ForegroundObjectType.UnusedControlNodeSniperFocusFire:
                p.GalaxySettings.SniperFocusFire = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:
                p.GalaxySettings.NonSniperFocusFire = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost:
                p.GalaxySettings.NoRallyingToAlliedRallyPost = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:
                p.GalaxySettings.ReclaimedShipsRallyToRallyPost = true;
                return true;

            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
                p.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips = true;
                return true;

            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI:
                // Per-planet counters change only when the object's planet is known; the node is
                // removed either way.
                if (planetSettings != null)
                {
                    planetSettings.AutoBuildEngineerI++;
                }
                return true;

            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII:
                if (planetSettings != null)
                {
                    planetSettings.AutoBuildEngineerII++;
                }
                return true;

            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII:
                if (planetSettings != null)
                {
                    planetSettings.AutoBuildEngineerIII++;
                }
                return true;

            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
                if (planetSettings != null)
                {
                    planetSettings.AutoBuildRebuilder++;
                }
                return true;
        }

        // Types not flagged as player units in DatabaseContent are reported for removal.
        if (!DatabaseContent.FgObjectIsPlayerUnit[(int)Type])
            return true;

        return false;
    }
    #endregion
}
