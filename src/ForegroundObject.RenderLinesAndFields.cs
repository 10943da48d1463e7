/*
 * Draws a unit's per-frame overlays and answers a few small queries about it.
 * RenderShipToShipLines first draws HUD lines in screen units with render scaling turned off: the
 * movement focus, the kill target, the destination and the queued command path. It then turns
 * scaling back on and draws world-space beams for assisting, beam weapons, repair, tractor,
 * tachyon, cloaking, munitions and armor boosts and the exo shield. RenderForceField and the range
 * renderers size circular images by dividing a world radius by a fixed image divisor. Counter-shot
 * rings are de-duplicated through static lists that ResetRangeDrawingData empties, and it
 * recomputes their cutoff from the zoom, so calling it before a pass of range drawing keeps rings
 * already drawn in that pass from suppressing new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public partial class ForegroundObject {
    #region rendering stuff
    /// <summary>
    /// Each line and beam is drawn only if its segment crosses the visible area. The HUD part works
    /// in cursor (screen) coordinates from PointToCursor, while the beams pass world coordinates
    /// with DrawIn.GameUnits.
    /// </summary>
    public void RenderShipToShipLines(UnityRenderer R)
    {
        if (Game.Instance.IsHUDEnabled)
        {
            // Screen-unit HUD lines are drawn with render scaling off. The flag is set back to
            // true after the HUD block, and that reset runs even when the HUD is disabled.
            R.UseRenderScale = false;
            // Because && binds tighter than ||, this reads 'show on all turrets' OR ('show on
            // selected turrets' AND this unit is selected).
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowTargetingLinesOnAllTurrets] || Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowTargetingLinesOnSelectedTurrets] && IsSelectedNonSim)
            {
                // Passes when the unit is on the local viewer's team and is not a minor-faction
                // unit whose stance is anything other than PlayerAlly. Test mode bypasses both
                // checks.
                if (!(!Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) || this.ActionStatus == ActionStatus.MinorFaction && this.UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly) ||
                    Game.Instance.TestMode)
                {
                    // The focus line runs from the unit to its FocalPoint, and only while the unit
                    // is attack-moving or free-roaming and in Normal action status.
                    if (this.IsAttackMoving || this.IsFreeRoaming)
                    {
                        if (this.ActionStatus == ActionStatus.Normal)
                        {
                            // The starting value equals the compared constant, so the layer always
                            // ends up as GetLinesLayer(false, false).
                            DrawLayer DesiredLineLayer = DrawLayer.BottommostHiddenJunkUnsorted;
                            if (DrawLayer.BottommostHiddenJunkUnsorted == DesiredLineLayer)
                            {
                                DesiredLineLayer = this.GetLinesLayer(false, false);
                            }
                            ZenmevelPoint center = Game.Instance.PointToCursor(this.LocationCenter);
                            ZenmevelPoint P = Game.Instance.PointToCursor(this.FocalPoint);
                            // Clip test against the base viewport in screen units, using the
                            // cursor-space endpoints just computed.
                            if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center, P))
                            {
                                // A 1-unit line in the full-transparency player colour.
                                R.DrawLineAngled((float)center.X, (float)center.Y, (float)P.X, (float)P.Y, 1f, this.UnitData.GetPlayerColorFullTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Additive, null, DrawIn.ScreenUnits, DesiredLineLayer);
                            }
                        }
                    }
                    // The kill-target line is independent of the movement checks above and is
                    // drawn 1.5 units wide.
                    if (this.ObjectToKill != null)
                    {
                        DrawLayer DesiredLineLayer2 = DrawLayer.BottommostHiddenJunkUnsorted;
                        if (DrawLayer.BottommostHiddenJunkUnsorted == DesiredLineLayer2)
                        {
                            DesiredLineLayer2 = this.GetLinesLayer(false, false);
                        }
                        ZenmevelPoint center2 = Game.Instance.PointToCursor(this.LocationCenter);
                        // The endpoint is the target's centre, converted to cursor space like the
                        // unit's own centre.
                        ZenmevelPoint P2 = Game.Instance.PointToCursor(this.ObjectToKill.LocationCenter);
                        if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center2, P2))
                        {
                            R.DrawLineAngled((float)center2.X, (float)center2.Y, (float)P2.X, (float)P2.Y, 1.5f, this.UnitData.GetPlayerColorFullTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Additive, null, DrawIn.ScreenUnits, DesiredLineLayer2);
                        }
                    }
                }
            }
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowTargetingLinesOnAllTurrets] || Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowTargetingLinesOnSelectedTurrets] && IsSelectedNonSim)
            {
                // Path lines are drawn only for units that can move or that can carry a gather
                // point. That means either a buy menu with a build queue that is not flagged as
                // unable to set one, or the explicit CanSetGatherPoint flag.
                if (this.UnitData.MoveSpeed > 0 || (this.UnitData.Immutable.BuyCategories.Length > 0 && this.UnitData.Immutable.HasBuildQueue && !this.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu) || (this.UnitData.Immutable.CanSetGatherPoint))
                {
                    if (!(!Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) || this.ActionStatus == ActionStatus.MinorFaction && this.UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly) ||
                        Game.Instance.TestMode)
                    {
                        // A destination judged empty by Mat.IsPointEmpty produces no destination
                        // line.
                        if (!Mat.IsPointEmpty(this.DestinationPoint))
                        {
                            DrawLayer destinationLayer = this.GetLinesLayer(true, false);
                            ZenmevelPoint center3 = Game.Instance.PointToCursor(this.LocationCenter);
                            ZenmevelPoint P3 = Game.Instance.PointToCursor(this.DestinationPoint);
                            if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center3, P3))
                            {
                                // A 2-unit line in the part-transparent player colour, on the
                                // destination layer from GetLinesLayer(true, false).
                                R.DrawLineAngled((float)center3.X, (float)center3.Y, (float)P3.X, (float)P3.Y, 2f, this.UnitData.GetPlayerColorPartTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Additive, null, DrawIn.ScreenUnits, destinationLayer);
                            }
                        }
                        // Nothing is drawn when the command list is null or empty.
                        if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                        {
                            DrawLayer commandLayer = this.GetLinesLayer(false, true);
                            // The command path starts at the destination when one is set, else at
                            // the unit itself, so its segments chain on from the end of the
                            // destination line.
                            ZenmevelPoint previousPoint = Game.Instance.PointToCursor((!Mat.IsPointEmpty(this.DestinationPoint)) ? this.DestinationPoint : this.LocationCenter);
                            bool isFirstPoint = true;
                            // Once a wormhole command has been seen, the loop breaks before the
                            // next command, so nothing queued after a wormhole is drawn.
                            bool reachedAutopilot = false;
                            for (int j = 0; j < this.CurrentCommands.Count; j++)
                            {
                                UnitCommand command = this.CurrentCommands[j];
                                if (reachedAutopilot)
                                {
                                    break;
                                }
                                ZenmevelPoint commandPoint;
                                // Resolves a world point for each command. Commands that yield no
                                // point continue without moving previousPoint, so the next segment
                                // still starts from the last resolved point.
                                switch (command.Type)
                                {
                                    case UnitCommandType.Move:
                                        commandPoint = command.TargetPoint;
                                        break;
                                    case UnitCommandType.GetInTransport:
                                    case UnitCommandType.Attack:
                                    case UnitCommandType.Assist:
                                        // With a null target object there is no point to draw to,
                                        // so the command is skipped.
                                        if (command.TargetObject == null)
                                        {
                                            continue;
                                        }
                                        commandPoint = command.TargetObject.LocationCenter;
                                        break;
                                    case UnitCommandType.Wormhole:
                                        // This is set before the null checks, so even a wormhole
                                        // whose planet or wormhole cannot be resolved still ends
                                        // the path here.
                                        reachedAutopilot = true;
                                        if (command.TargetPlanet == null)
                                        {
                                            continue;
                                        }
                                        // The segment goes to the wormhole that leads to the
                                        // target planet, not to the planet itself.
                                        OtherObject wormholeToPlanet = this.GetWormholeToPlanet(command.TargetPlanet);
                                        if (wormholeToPlanet == null)
                                        {
                                            continue;
                                        }
                                        commandPoint = wormholeToPlanet.LocationCenter;
                                        break;
                                    default:
                                        continue;
                                }
                                // Only the first resolved command point gets this check. If it
                                // equals DestinationPoint it is skipped, because previousPoint
                                // already sits there and the segment would have zero length. For
                                // example, with destination (500, 300) and a first Move to (500,
                                // 300), nothing is drawn for that command and the next command is
                                // drawn from (500, 300).
                                if (isFirstPoint)
                                {
                                    isFirstPoint = false;
                                    // The comparison uses world coordinates, before the conversion
                                    // to cursor space.
                                    if (commandPoint == this.DestinationPoint)
                                    {
                                        continue;
                                    }
                                }
                                ZenmevelPoint nextPoint = Game.Instance.PointToCursor(commandPoint);
                                if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, previousPoint, nextPoint))
                                {
                                    R.DrawLineAngled((float)previousPoint.X, (float)previousPoint.Y, (float)nextPoint.X, (float)nextPoint.Y, 2f, this.UnitData.GetPlayerColorMidTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Additive, null, DrawIn.ScreenUnits, commandLayer);
                                }
                                // previousPoint advances even when the segment was clipped, so the
                                // next segment still starts at the correct point.
                                previousPoint = nextPoint;
                            }
                        }
                    }
                }
            }
        }
        // Everything below is drawn in game units with render scaling on.
        R.UseRenderScale = true;
        // The assist beam needs all of these: the unit is in assistance range, the assisted object
        // is on the same planet, the buy queue is enabled and the unit isn't building itself.
        if (this.IsInAssistanceRange && this.ObjectToAssist != null && this.ObjectToAssist.CurrentPlanet == this.CurrentPlanet && this.IsBuyQueueEnabled && !this.IsSelfBuilding)
        {
            ZenmevelPoint start = this.LocationCenter;
            ZenmevelPoint targetPoint = this.ObjectToAssist.LocationCenter;
            // World-space beams are clipped against the world viewport rectangle, not the
            // screen-space rectangle used for the HUD lines.
            if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, targetPoint))
            {
                // Failing and succeeding assists use different images and layers but the same
                // 32-unit width.
                if (this.IsFailingToAssist)
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)targetPoint.X, (float)targetPoint.Y, 32f, Color.white, ShaderType.Additive, BeamRepairFailureImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairFailBeamsBySeries);
                }
                else
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)targetPoint.X, (float)targetPoint.Y, 32f, Color.white, ShaderType.Additive, BeamRepairImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairSuccessBeamsBySeries);
                }
            }
        }
        // Beam weapon visuals show only while BeamWeaponSecondsRemaining is above zero.
        if (BeamWeaponSecondsRemaining > Mat.Zero)
        {
            ZenmevelPoint start = this.LocationCenter;
            ZenmevelPoint beamPoint = this.BeamWeaponPoint;
            // These defaults stay in place for a level the switch doesn't match: a null image, 32
            // width and the level-0 layer.
            GameImage image = null;
            int width = 32;
            DrawLayer layer = DrawLayer.ShipBeamWeapons0Unsorted;
            // The level picks the image and layer. Level 5 also widens the beam from 32 to 128.
            switch (this.UnitData.Immutable.BeamWeaponLevel)
            {
                case 0:
                    image = BeamWeaponImage;
                    break;
                case 1:
                    image = BeamWeaponIImage;
                    layer = DrawLayer.ShipBeamWeapons1Unsorted;
                    break;
                case 2:
                    image = BeamWeaponIIImage;
                    layer = DrawLayer.ShipBeamWeapons2Unsorted;
                    break;
                case 3:
                    image = BeamWeaponIIIImage;
                    layer = DrawLayer.ShipBeamWeapons3Unsorted;
                    break;
                case 4:
                    image = BeamWeaponIVImage;
                    layer = DrawLayer.ShipBeamWeapons4Unsorted;
                    break;
                case 5:
                    image = BeamWeaponVImage;
                    width = 128;
                    layer = DrawLayer.ShipBeamWeapons5Unsorted;
                    break;
            }
            if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, beamPoint))
            {
                R.DrawLineAngled((float)start.X, (float)start.Y,
                    (float)beamPoint.X, (float)beamPoint.Y,
                    width, Color.white, ShaderType.Additive, image, Circle.Offset64FastNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, layer);
            }
            // Extra beam targets reuse the main beam's start point, image, width and layer, and
            // each is clipped on its own.
            if (this.ExtraBeamWeaponPoints != null && this.ExtraBeamWeaponPoints.Count > 0)
            {
                for (int i = 0; i < this.ExtraBeamWeaponPoints.Count; i++)
                {
                    ZenmevelPoint p2 = this.ExtraBeamWeaponPoints[i];
                    beamPoint = p2;
                    if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, beamPoint))
                    {
                        R.DrawLineAngled((float)start.X, (float)start.Y,
                            (float)beamPoint.X, (float)beamPoint.Y,
                            width, Color.white, ShaderType.Additive, image, Circle.Offset64FastNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, layer);
                    }
                }
            }
        }
        // Multi-repair beams reuse the successful-assist image and layer.
        if (this.MultiRepairObjects != null && this.MultiRepairObjects.Count > 0)
        {
            ZenmevelPoint start = this.LocationCenter;
            for (int i = 0; i < this.MultiRepairObjects.Count; i++)
            {
                ForegroundObject F = this.MultiRepairObjects[i];
                // Targets on another planet are skipped, here and in each of the beam loops that
                // follow.
                if (F.CurrentPlanet != this.CurrentPlanet)
                    continue;
                ZenmevelPoint target = F.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamRepairImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairSuccessBeamsBySeries);
                }
            }
        }
        // Tractor beams follow the same pattern, with their own image and layer.
        if (this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0)
        {
            ZenmevelPoint start = this.LocationCenter;
            for (int i = 0; i < this.TractorBeamObjects.Count; i++)
            {
                ForegroundObject F = this.TractorBeamObjects[i];
                if (F.CurrentPlanet != this.CurrentPlanet)
                    continue;
                ZenmevelPoint target = F.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamTractorImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipTractorBeamsBySeries);
                }
            }
        }
        // Tachyon beams follow the same pattern, with their own image and layer.
        if (this.TachyonBeamObjects != null && this.TachyonBeamObjects.Count > 0)
        {
            ZenmevelPoint start = this.LocationCenter;
            for (int i = 0; i < this.TachyonBeamObjects.Count; i++)
            {
                ForegroundObject F = this.TachyonBeamObjects[i];
                if (F.CurrentPlanet != this.CurrentPlanet)
                    continue;
                ZenmevelPoint target = F.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamTachyonImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipTachyonBeamsBySeries);
                }
            }
        }
        // Cloaking-boost beams are drawn only for units on the local viewer's team, and only to
        // targets whose type has cloaking.
        if (this.CloakingBoostObjects != null && this.CloakingBoostObjects.Count > 0 &&
            Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
        {
            ZenmevelPoint start = this.LocationCenter;
            for (int i = 0; i < this.CloakingBoostObjects.Count; i++)
            {
                ForegroundObject F = this.CloakingBoostObjects[i];
                if (F.CurrentPlanet != this.CurrentPlanet || !F.UnitData.Immutable.HasCloaking)
                    continue;
                ZenmevelPoint target = F.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamCloakingBoostImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipCloakingBoostBeamsBySeries);
                }
            }
        }
        // Boost and exo-shield lines need the HUD. The DisableBoostLines setting hides the
        // munitions and armor lines but not the exo-shield line.
        if (Game.Instance.IsHUDEnabled)
        {
            if (!Game.Instance.GameSettings.DisableBoostLines)
            {
                // Munitions lines are skipped when the boost range is 100000 or more.
                if (this.MunitionsBoostObjects != null && this.MunitionsBoostObjects.Count > 0 && this.UnitData.Immutable.MunitionsBoostRange < 100000)
                {
                    ZenmevelPoint start = this.LocationCenter;
                    for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
                    {
                        ForegroundObject F = this.MunitionsBoostObjects[i];
                        if (F.CurrentPlanet != this.CurrentPlanet)
                            continue;
                        ZenmevelPoint target = F.LocationCenter;
                        if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                        {
                            // At 2 units, this line is thinner than the 32-unit beams, and it uses
                            // the Offset8Slow count.
                            R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 2f, Color.white, ShaderType.Additive, BeamMunitionsBoostImage, Circle.Offset8SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipMunitionsBoostBeamsBySeries);
                        }
                    }
                }
                // Armor boost lines use the shield-boost image and layer.
                if (this.ArmorBoostObjects != null && this.ArmorBoostObjects.Count > 0)
                {
                    ZenmevelPoint start = this.LocationCenter;
                    for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
                    {
                        ForegroundObject F = this.ArmorBoostObjects[i];
                        if (F.CurrentPlanet != this.CurrentPlanet)
                            continue;
                        ZenmevelPoint target = F.LocationCenter;
                        if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                        {
                            R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamShieldBoostImage, Circle.Offset32SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipShieldBoostBeamsBySeries);
                        }
                    }
                }
            }
            // A line from this unit to the exo shield guarding it, drawn when that shield is on
            // the same planet.
            if (this.CurrentExoShield != null && this.CurrentExoShield.CurrentPlanet == this.CurrentPlanet)
            {
                ZenmevelPoint start = this.LocationCenter;
                ZenmevelPoint target = this.CurrentExoShield.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, start, target))
                {
                    R.DrawLineAngled((float)start.X, (float)start.Y, (float)target.X, (float)target.Y, 32f, Color.white, ShaderType.Additive, BeamShieldBoostImage, Circle.Offset32SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipShieldBoostBeamsBySeries);
                }
            }
        }
    }
    /// <summary>
    /// Draws the force-field image scaled around a centre. Its colour varies with
    /// Circle.Offset50NonSim: alpha is 120 plus the offset and each RGB channel is 255 minus it, so
    /// an offset of 30 gives alpha 150 and grey 225. ViewportRight and ViewportBottom are the far
    /// edges of the world view used for culling.
    /// </summary>
    public void RenderForceField(UnityRenderer R, bool IsForTemporaryInvincibility, int ViewportBottom, int ViewportRight)
    {
        GameImage ImageToUse;
        FInt LocalOffsetDivider;
        int Opacity;
        // Force fields rotate by Circle.InverseRotationDegreesFloatNonSim unless the
        // DisableForceFieldRotation setting holds them at 0.
        float rotationDegreesToUse = Circle.InverseRotationDegreesFloatNonSim; //default
        if (Game.Instance.GameSettings.DisableForceFieldRotation) rotationDegreesToUse = 0;
        // Temporary invincibility draws its own image at the unit's LoneUnitRadius / 256, with no
        // IsForceFieldOn check and no viewport cull. For example, a radius of 128 gives a scale of
        // 0.5.
        if (IsForTemporaryInvincibility)
        {
            LocalOffsetDivider = ((FInt)UnitData.Immutable.LoneUnitRadius / 256);
            int offset = Circle.Offset50NonSim.IntValue;
            int colorAmount = 255 - offset;
            R.DrawImageScaled(TemporaryInvincibilityForceFieldImage, (float)LocationCenter.X, (float)LocationCenter.Y, ColorMath.FromARGB(120 + offset, colorAmount, colorAmount, colorAmount), ShaderType.Normal, rotationDegreesToUse, LocalOffsetDivider.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFieldsBySeries);
        }
        else
        {
            // Picks the image and divisor by field kind. Ship-based is checked first, then weak,
            // then the AI home command station, then the strong default. Opacity is 120 in every
            // branch.
            if (this.UnitData.Immutable.IsShipBasedForceField)
            {
                ImageToUse = ShipBasedForceFieldImage;
                LocalOffsetDivider = (FInt)(256);
                Opacity = 120;
            }
            else if (this.UnitData.Immutable.IsWeakForceField)
            {
                ImageToUse = WeakForceFieldImage;
                LocalOffsetDivider = (FInt)(512);
                Opacity = 120;
            }
            else if (this.UnitData.Immutable.IsAIHomeCommandStation)
            {
                ImageToUse = StrongForceFieldImage;
                // Dividing by the unit's own radius makes the drawn scale CurrentForceFieldRadius
                // / LoneUnitRadius.
                LocalOffsetDivider = (FInt)(this.UnitData.Immutable.LoneUnitRadius);
                Opacity = 120;
            }
            else
            {
                ImageToUse = StrongForceFieldImage;
                LocalOffsetDivider = (FInt)(512);
                Opacity = 120;
            }
            // When this object is the exo shield of the object it guards, the field is drawn
            // around the guarded object at that object's LoneUnitRadius / 256, ignoring the image
            // and divisor chosen above. Nothing is drawn when the field is off.
            if (this.GuardingObject != null && this.GuardingObject.CurrentExoShield == this)
            {
                if (!this.IsForceFieldOn)
                    return;
                LocalOffsetDivider = ((FInt)GuardingObject.UnitData.Immutable.LoneUnitRadius / 256);
                int offset = Circle.Offset50NonSim.IntValue;
                int colorAmount = 255 - offset;
                R.DrawImageScaled(ShipBasedForceFieldImage, (float)GuardingObject.LocationCenter.X, (float)GuardingObject.LocationCenter.Y, ColorMath.FromARGB(120 + offset, colorAmount, colorAmount, colorAmount), ShaderType.Normal, rotationDegreesToUse, LocalOffsetDivider.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFieldsBySeries);
            }
            else if (this.IsForceFieldOn)
            {
                // Bounding-box cull: returns when the circle of CurrentForceFieldRadius lies
                // wholly left of, above, right of or below the view.
                if (this.LocationCenter.X + this.CurrentForceFieldRadius < Game.Instance.ViewportX ||
                    this.LocationCenter.Y + this.CurrentForceFieldRadius < Game.Instance.ViewportY ||
                    this.LocationCenter.X - this.CurrentForceFieldRadius > ViewportRight ||
                    this.LocationCenter.Y - this.CurrentForceFieldRadius > ViewportBottom)
                    return;
                // The scale is the field radius over the divisor. For example, radius 1024 with
                // the 512 divisor gives 2.
                FInt radiusDivider = (FInt)this.CurrentForceFieldRadius / LocalOffsetDivider;
                int offset = Circle.Offset50NonSim.IntValue;
                int colorAmount = 255 - offset;
                R.DrawImageScaled(ImageToUse, (float)LocationCenter.X, (float)LocationCenter.Y, ColorMath.FromARGB(Opacity + offset, colorAmount, colorAmount, colorAmount), ShaderType.Normal, rotationDegreesToUse, radiusDivider.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFieldsBySeries);
            }
        }
    }
    #region AOE effect data + rendering
    /// <summary>
    /// Starts a fresh pass of range drawing: empties the lists of firing and counter-shot rings
    /// already drawn, zeroes both skip counters and recomputes both cutoffs.
    /// </summary>
    public static void ResetRangeDrawingData()
    {
        firingRanges.Clear();
        firingRangesFilled.Clear();

        counterRanges.Clear();
        counterRangesFilled.Clear();

        SkippedFiringRanges = 0;
        SkippedCounterRanges = 0;

        // Cutoffs are 275 times the zoom, because the de-duplication compares cursor-space
        // centres. For example, zoom 2 gives 550.
        FiringRangeCutoff = (275 * Game.Instance.Zoom).IntValue;
        CounterRangeCutoff = (275 * Game.Instance.Zoom).IntValue;
    }
    public void RenderCounterShotRange(UnityRenderer R, bool Filled)
    {
        // A counter-shooter radius takes precedence. Engineering ranges are considered only when
        // there is none.
        bool hasCounter = this.UnitData.Immutable.CounterShooterRadius > 0;
        bool hasEngineering = !hasCounter && (this.UnitData.Immutable.EngineeringRange > 0 || this.UnitData.Immutable.SecondaryEngineeringRange > 0);
        if (!hasCounter && !hasEngineering)
            return;

        if (hasCounter)
        {
            // While the show-ranges-at-cursor key is held, the ring follows the mouse's world
            // position instead of the unit.
            ZenmevelPoint center = Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : this.LocationCenter;
            int range = this.UnitData.Immutable.CounterShooterRadius;

            ZenmevelPoint indicatorPoint = Game.Instance.PointToCursor(center);
            // This radius in screen units serves only as the de-duplication key. The drawing
            // itself uses the world range.
            int scaledRange = (range * Game.Instance.Zoom).IntValue;
            // Filled and outline rings are de-duplicated in separate lists.
            List<RangeData> rangeDataArray = Filled ? counterRangesFilled : counterRanges;

            //check to see if we can skip this for being a duplicate
            int rangeCount = rangeDataArray.Count;
            // A ring is skipped, and counted in SkippedCounterRanges, when a ring already drawn
            // has exactly the same scaled radius and a centre within CounterRangeCutoff as
            // measured by Mat.ApproxDistanceBetweenPointsFast. For example, two units with radius
            // 400 at zoom 1 and centres 100 apart draw only the first ring.
            for (int i = 0; i < rangeCount; i++)
            {
                RangeData existing = rangeDataArray[i];
                if (existing.Radius != scaledRange)
                    continue;
                if (Mat.ApproxDistanceBetweenPointsFast(indicatorPoint, existing.Center, CounterRangeCutoff) <= CounterRangeCutoff)
                { //it didn't exceed the distance, so it is not being drawn, skip it silently
                    SkippedCounterRanges++;
                    return;
                }
            }

            //if we're here, then we are adding it cause we didn't hit that return
            RangeData newData;
            newData.Center = indicatorPoint;
            newData.Radius = scaledRange;
            // The ring is recorded before drawing, so later calls in the same pass compare against
            // it.
            rangeDataArray.Add(newData);

            // The scale is range / 512, so a range of 1024 gives 2. Filled rings are drawn
            // unrotated, while outlines rotate with Circle.RotationDegreesFloatNonSim.
            FInt offset = (FInt)range / 512;
            R.DrawImageScaled(Filled ? CounterShotImage : Circle.RangeImage, center.X, center.Y, this.UnitData.GetPlayerColorPartTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal, Filled ? 0f : Circle.RotationDegreesFloatNonSim, offset.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.ShipRangesAndDestinations_CirclesBySeries);
        }
        else
        {
            // Engineering rings use the primary range if it is positive, else the secondary, and
            // they are not de-duplicated.
            ZenmevelPoint center = Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : this.LocationCenter;
            FInt offset = (FInt)(this.UnitData.Immutable.EngineeringRange > 0 ? this.UnitData.Immutable.EngineeringRange : this.UnitData.Immutable.SecondaryEngineeringRange) / 512;
            R.DrawImageScaled(Filled ? EngineeringRangeImage : Circle.RangeImage, center.X, center.Y, this.UnitData.GetPlayerColorPartTrans(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal, Filled ? 0f : Circle.RotationDegreesFloatNonSim, offset.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.ShipRangesAndDestinations_CirclesBySeries);
        }
    }
    #endregion
    /// <summary>
    /// Queues match when both are null, or when they are the same length and each position has the
    /// same TypeToBuild, NumberScheduled and NumberBuilt. Order matters and other item fields are
    /// ignored. Exactly one null gives false.
    /// </summary>
    public bool AreBuyQueuesIdentical(List<BuyQueueItem> OtherQueue)
    {
        if (OtherQueue == null || this.BuyQueue == null)
        {
            if (OtherQueue == null && this.BuyQueue == null)
                return true;
            else
                return false;
        }
        if (this.BuyQueue.Count != OtherQueue.Count)
            return false;
        for (int i = 0; i < BuyQueue.Count; i++)
        {
            BuyQueueItem item = BuyQueue[i];
            BuyQueueItem otherItem = OtherQueue[i];
            if (item.TypeToBuild != otherItem.TypeToBuild)
                return false;
            if (item.NumberScheduled != otherItem.NumberScheduled)
                return false;
            if (item.NumberBuilt != otherItem.NumberBuilt)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Energy collectors multiply base production by the owner's home command station count,
    /// treated as at least 1. For example, 500 with 2 stations gives 1000, and with none gives 500.
    /// Other types return EnergyProduction unchanged.
    /// </summary>
    public int ComputeActualEnergyOutput()
    {
        int outputAmount = this.UnitData.EnergyProduction;
        switch (this.UnitData.Immutable.Type)
        {
            case ForegroundObjectType.EnergyCollector:
                int num = this.UnitData.Player.CommandStationsHome.Count;
                if (num < 1)
                    num = 1;
                outputAmount *= num;
                break;
        }
        return outputAmount;
    }
    /// <summary>
    /// Unlike the counter-shot ring, this converts to cursor space and multiplies the scale by
    /// zoom. It draws from the screen centre in the full player colour, with no de-duplication. For
    /// example, range 1024 at zoom 0.5 gives scale 1.
    /// </summary>
    public void RenderBuildRange(UnityRenderer R, bool Filled, int BuildRange)
    {
        ZenmevelPoint center = this.LocationCenter;
        ZenmevelPoint indicatorPoint = Game.Instance.PointToCursor(center);
        int range = BuildRange;
        FInt offset = (FInt)range / 512;
        offset *= Game.Instance.Zoom;
        R.DrawImageScaled(Filled ? Circle.RangeImageFilled : Circle.RangeImage, indicatorPoint.X, indicatorPoint.Y, this.UnitData.GetPlayerColor(this.ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal, Circle.RotationDegreesFloatNonSim, offset.ToFloatNonSim(), DrawFrom.CenterScreen, DrawLayer.ShipRangesAndDestinations_CirclesBySeries);
    }
    /// <summary>
    /// Starts from the type's experience value, and a zero or negative value is returned as is. A
    /// movable unit of a non-default splinter faction, killed on a known planet, grants a reduced
    /// amount on offroad planets and nothing elsewhere. For example, 25 becomes 2 and 5 becomes 1.
    /// </summary>
    public int GetExperienceThatShouldBeGrantedForKill(Planet Planet)
    {
        int granted = this.UnitData.Immutable.WorthThisManyExperiencePoints;
        if (granted > 0)
        {
            if (Planet != null && this.UnitData.Immutable.SplinterFactionType != SplinterFactionType.Default && this.UnitData.Immutable.BaseMoveSpeed > 0)
            {//minor faction movable unit
                if (Planet.IsOffroad)
                {
                    // Offroad kills grant a tenth; integer division truncates, so small values can
                    // drop to zero before the clamp below restores the floor of 1.
                    granted /= 10;
                    if (granted < 1)
                        granted = 1;
                }
                else
                {
                    // Minor-faction movable units killed on a planet that is not offroad grant no
                    // experience.
                    granted = 0;
                }
            }
        }
        return granted;
    }
    #endregion

}
