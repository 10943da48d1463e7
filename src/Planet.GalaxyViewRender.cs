/*
 * Draws one planet's icon, its overlays and a text readout onto the galaxy map, either in game or
 * on the lobby map where starting positions are chosen. RenderGalaxyView is the only entry point.
 * It first returns early for planets that should stay hidden and loads the bonus ship icon the
 * first time it is needed. It then picks base and overlay images from ownership and planet kind,
 * and in game adds priority, tech level, threat count and one label chosen by the current
 * GalaxyDisplay mode and GalaxyFilter. It reads fog-of-war options, unit rollups and the local
 * player number from shared game state, and it writes ShowGalaxyTextAbove and the cached bonus
 * ship images on the planet.
 */
using UnityEngine;
using UnityColor = UnityEngine.Color;
using System;
using System.Collections.Generic;
public partial class Planet
{
    /// <summary>
    /// With IsForLobby true, obstacles are skipped, start-position icons replace ownership overlays
    /// and no counters are drawn. With false, the full in-game readout is built. Nothing is
    /// returned: every effect is a draw call queued on R, or a change to the planet's cached bonus
    /// ship images and ShowGalaxyTextAbove.
    /// </summary>
    public void RenderGalaxyView(UnityRenderer R, bool IsForLobby)
    {
        // An offroad planet is not drawn at all, not even in the lobby, unless some player in the
        // game has champions. The check runs before any image loading, so hidden offroad planets
        // never trigger the lazy load below.
        if (IsOffroad && OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers() == false)
        {
            return;
        } else if (StartingBonusShipType != ShipType.None && StartingBonusShipTypeImage == null)
        {//Special case for images for startup
            // The lazy load runs only while the cached icon is still null, so once it succeeds
            // later frames skip this branch. The ship type's integer value indexes the prototype
            // table, and the prototype's far-zoom image name is used as the folder holding the
            // Icon and Border images.
            string baseAnimationName = DatabaseContent.FgTriangleAndBonusPrototypes[(int)StartingBonusShipType].UnitData.Immutable.Animator.FarZoomImageName;

            // The 32-pixel variants are tried first. The icon decides which family is used: if
            // Icon32 exists, the border also comes from the 32 family; if it does not, both icon
            // and border are loaded from the unsuffixed names.
            GameImage image = Game.Instance.GetGameImage(baseAnimationName + "/Icon32", TextureWrapMode.Clamp);
            if(image != null)
            {
                StartingBonusShipTypeImage = image;
                StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(baseAnimationName + "/Border32", TextureWrapMode.Clamp);
            }
            else
            {
                StartingBonusShipTypeImage = Game.Instance.GetGameImage(baseAnimationName + "/Icon", TextureWrapMode.Clamp);
                StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(baseAnimationName + "/Border", TextureWrapMode.Clamp);
            }

            // An icon missing in both sizes raises an exception instead of being cached as null.
            // Because of this, a bonus ship type that passes this block always leaves a non-null
            // StartingBonusShipTypeImage for the lobby draw below.
            if(StartingBonusShipTypeImage == null)
                throw new System.Exception("Lobby image for " + StartingBonusShipType + " is null!");
        }

        // A planet is drawn when humans know of it, when it has been removed from the game and is
        // not a nomad, or, in the lobby only, when it carries a bonus ship type. If none of these
        // holds, nothing at all is drawn for it.
        if ((KnownToHumans() || (IsRemovedFromGame && IsNomad == false)) || (StartingBonusShipType != ShipType.None && IsForLobby == true))
        {
            // In the lobby, obstacles draw nothing, not even the main planet image.
            if (IsForLobby && IsObstacle)
            {
                //skip
            }
            else
            {
                // Every later draw is placed relative to this display-only centre. The label
                // offsets such as -3,-16 and -16,-16 therefore put text at fixed spots beside the
                // planet, whatever its position on screen.
                ZenmevelPoint point = DisplayOnly_EffectiveGalaxyLocationCenter;

                #region Flare-like things
                // One fixed flare image is drawn under the planet whenever any event flare creator
                // is attached, whichever team it belongs to.
                if (FgEventFlareCreators != null && FgEventFlareCreators.Count > 0)
                    R.DrawImage(Flare.flareImages[3],
                        point.X, point.Y,
                        DrawFrom.CenterScreen,
                        DrawLayer.GalaxyViewPlanetCirclesBySeries);

                if (Flares != null)
                {
                    // Flares sent by the viewer's own team are skipped. The first flare from any
                    // other team is drawn, and the break stops the loop there, so at most one
                    // flare is drawn even when several are stacked on the planet.
                    foreach (Flare flare in Flares)
                    {
                        if (Player.AreSameTeam(flare.FromPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                            continue;

                        flare.RenderGalaxy(R);
                        break;
                    }
                }
                #endregion

                // Obstacles are drawn rotated by the non-sim galaxy rotation. Ordinary planets
                // draw their main image with zero rotation.
                if (Image != null)
                    R.DrawImage(Image,
                        point.X, point.Y,
                        ColorMath.White, Image.PreferredShader, (IsObstacle ? GalaxyRotationDegreesNonSim : 0f),
                        DrawFrom.CenterScreen,
                        DrawLayer.GalaxyViewPlanetsMainBySeries);

                // These totals summarise inbound waves. They feed both the border colour and the
                // Incoming_Waves label. An earliestArrivalSecond of -1 means no wave was counted.
                int incomingShipCount = 0;
                bool hasDetector = DoesHumanTeamHaveWarpDetectorHere();
                int earliestArrivalSecond = -1;

                // With fog of war turned off, no wave is counted, so incoming waves never tint the
                // border and the Incoming_Waves label stays empty.
                if (Game.Instance.Options.FowType != FogOfWarType.None)
                {
                    foreach (InboundWave wave in InboundWaves)
                    {
                        // A wave counts only if the human team has a warp detector here and the
                        // wave is not a cross-planet attack. Example: waves of 12 ships emerging
                        // at second 900 and 5 ships at second 840 give incomingShipCount 17 and
                        // earliestArrivalSecond 840.
                        if (wave.IsCrossPlanetAttack == false && hasDetector)
                        {
                            incomingShipCount += wave.TotalShipsInWave;
                            if (earliestArrivalSecond == -1 || earliestArrivalSecond > wave.GameSecondToEmerge)
                                earliestArrivalSecond = wave.GameSecondToEmerge;
                        }
                    }
                }

                // Reinforcement colouring applies only in game.
                bool likelyForReinforcements = IsForLobby == false && IsLikelyToReinforce;

                // Border colour order: white by default, then red for a likely reinforcement
                // target, then incoming waves override that with black under the alternate
                // building palette, or red otherwise. Both tints also require the planet to be
                // known to humans.
                UnityColor borderColor = ColorMath.White;
                if (likelyForReinforcements && KnownToHumans())
                    borderColor = ColorMath.Red;

                if (incomingShipCount > 0 && KnownToHumans())
                {
                    if (Circle.UseAltColorForBuilding)
                        borderColor = ColorMath.Black;
                    else
                        borderColor = ColorMath.Red;
                }

                // From here on every step skips obstacles, including the ShowGalaxyTextAbove
                // update.
                if (IsObstacle == false)
                {
                    // ShowGalaxyTextAbove is set to true while the non-GUI mouse point is within
                    // GalaxyRadius of the planet centre, using the fast approximate distance
                    // helper. Otherwise it is set to false.
                    if (IsForLobby)
                        ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, point, GalaxyRadius) <= GalaxyRadius;
                    else
                        ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, point, GalaxyRadius) <= GalaxyRadius;

                    // IsFiredOnDrawSkip suppresses only the ownership icon block. The notes
                    // marker, the priority text and the in-game labels below still draw.
                    if (IsFiredOnDrawSkip == false)
                    {
                        // In the lobby, a planet with a bonus ship icon shows that icon tinted in
                        // the controlling player's colour, with a yellow border on the next
                        // overlay layer. This replaces the ownership images.
                        if (StartingBonusShipTypeImage != null && IsForLobby)
                        {
                            UnityColor color = ControllingPlayerColor;
                            R.DrawImage(StartingBonusShipTypeImage,
                                point.X, point.Y,
                                color, StartingBonusShipTypeImage.PreferredShader, 0f,
                                DrawFrom.CenterScreen,
                                DrawLayer.GalaxyViewPlanetsOverlay1BySeries);

                            R.DrawImage(StartingBonusShipTypeBorderImage,
                                point.X, point.Y,
                                ColorMath.Yellow, StartingBonusShipTypeBorderImage.PreferredShader, 0f,
                                DrawFrom.CenterScreen,
                                DrawLayer.GalaxyViewPlanetsOverlay2BySeries);
                        }
                        else if (OrbitalCommandStation != null && ControllingPlayerColor != ColorMath.White)
                        {
                            // A planet with a command station whose owner colour is not white gets
                            // a two-layer icon: a frame tinted by borderColor, then a mask tinted
                            // by the owner colour. The station counts as a home station if its
                            // data flags it as an AI home station or its type is the home command
                            // station type.
                            bool isHome = OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation || OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome;
                            GameImage image;
                            // The lobby never uses the home image. In game the home check comes
                            // first, so a home station on an offroad or nomad planet still shows
                            // GalaxyHomeImage.
                            if (IsForLobby)
                            {
                                if (IsOffroad)
                                    image = GalaxyOffroadImage;
                                else if (IsNomad)
                                    image = GalaxyNomadImage;
                                else
                                    image = GalaxyImage;
                            }
                            else
                            {
                                if (isHome)
                                    image = GalaxyHomeImage;
                                else if (IsOffroad)
                                    image = GalaxyOffroadImage;
                                else if (IsNomad)
                                    image = GalaxyNomadImage;
                                else
                                    image = GalaxyImage;
                            }
                            // The frame is rotated by the non-sim galaxy rotation and drawn on the
                            // first overlay layer, so the owner-coloured mask on the second layer
                            // sits on top of it.
                            R.DrawImage(image,
                                point.X, point.Y,
                                borderColor, image.PreferredShader, GalaxyRotationDegreesNonSim,
                                DrawFrom.CenterScreen,
                                DrawLayer.GalaxyViewPlanetsOverlay1BySeries);
                            // The mask is chosen in the same order as the frame, except that
                            // offroad planets have no mask. For them image becomes null, and the
                            // check below skips the second layer.
                            if (IsForLobby)
                            {
                                if (IsOffroad)
                                    image = null;
                                else if (IsNomad)
                                    image = GalaxyNomadMaskImage;
                                else
                                    image = GalaxyMaskImage;
                            }
                            else
                            {
                                if (isHome)
                                    image = GalaxyHomeMaskImage;
                                else if (IsOffroad)
                                    image = null;
                                else if (IsNomad)
                                    image = GalaxyNomadMaskImage;
                                else
                                    image = GalaxyMaskImage;
                            }
                            if (image != null)
                                R.DrawImage(image,
                                    point.X, point.Y,
                                    ControllingPlayerColor, image.PreferredShader, GalaxyRotationDegreesNonSim,
                                    DrawFrom.CenterScreen,
                                    DrawLayer.GalaxyViewPlanetsOverlay2BySeries);
                        }
                        else
                        {
                            // Planets without such a station get a single small icon. In the
                            // lobby, an owner index from 0 to 7 replaces the border colour with
                            // the owner's colour.
                            if(IsForLobby)
                            {
                                if (ControllingPlayer >= 0 && ControllingPlayer < 8)
                                    borderColor = ControllingPlayerColor;
                            }


                            GameImage image;
                            // Removed-from-game takes precedence over offroad and nomad when
                            // choosing the small icon.
                            if (IsRemovedFromGame)
                                image = GalaxyDestroyedImage;
                            else if (IsOffroad)
                                image = GalaxyOffroadSmallImage;
                            else if (IsNomad)
                                image = GalaxyNomadSmallImage;
                            else
                                image = GalaxySmallImage;
                            // A lobby position that is not a valid start is drawn white, whatever
                            // owner colour was chosen above.
                            R.DrawImage(image,
                                point.X, point.Y,
                                (IsForLobby && !IsValidStartingPosition ? ColorMath.White : borderColor), image.PreferredShader, GalaxyRotationDegreesNonSim,
                                DrawFrom.CenterScreen,
                                DrawLayer.GalaxyViewPlanetsOverlay1BySeries);
                        }
                    }

                    // The marker for player notes is drawn only in game, at a diagonal offset of
                    // 10 up and to the right of the centre.
                    if (this.Notes != "" && IsForLobby == false)
                        R.DrawImage(WarpIconImage,
                            point.X + 10, point.Y - 10,
                            Circle.UseAltColorForBuilding ? ColorMath.Yellow : ColorMath.Orange, ShaderType.AdditiveDouble, GalaxyRotationDegreesNonSim,
                            DrawFrom.CenterScreen,
                            DrawLayer.GalaxyViewPlanetsOverlay3BySeries);


                    // The viewer's priority setting for this planet, read from the per-player
                    // array by the local player number. Only values of zero or more are drawn, and
                    // such a value also indexes PlanetPriorityColorsInner.
                    int pri = PlanetPriorities[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
                    // Every remaining element is in-game only, so the lobby draw ends after the
                    // icons and the notes check.
                    if (IsForLobby == false)
                    {
                        bool showMilitaryInfo = false;
                        // Military info is hidden only for a planet that has never been scouted
                        // (LastScoutedGameSecond of zero or less) under a fog mode other than None
                        // or PlanetOwnershipAlwaysVisible. In every other case it is shown.
                        if (LastScoutedGameSecond <= 0 && Game.Instance.Options.FowType != FogOfWarType.None && Game.Instance.Options.FowType != FogOfWarType.PlanetOwnershipAlwaysVisible)
                            showMilitaryInfo = false;
                        else
                            showMilitaryInfo = true;

                        if (pri >= 0)
                        {
                            // The priority text sits up and to the left of the centre, at -16,-16,
                            // after the localized CursorPriority prefix.
                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CursorPriority") + pri,
                                point.X - 16, point.Y - 16,
                                1000, AnchorLocation.DownLeft,
                                PlanetPriorityColorsInner[pri], FontType.TinyBold,
                                DrawIn.ScreenUnits, -1);
                        }

                        // The tech-level badge needs showMilitaryInfo and a level worth marking:
                        // original tech above 2, any upgrade amount, or a player home planet. Its
                        // owner test accepts any owner index of 8 or more, or any positive index
                        // while a tutorial is running.
                        if (((Game.Instance.CurrentTutorial != null && ControllingPlayer > 0) || ControllingPlayer >= 8) && showMilitaryInfo && (AIOriginalTechLevel > 2 || AIUpgradeTechLevelAmount > 0 || PlayerHomePlanet >= 0))
                        {
                            int level = AIOriginalTechLevel;
                            // A home planet always shows the level 5 image, which overrides
                            // AIOriginalTechLevel. Otherwise the original level indexes
                            // ShipLevelImages directly, so it must lie within that array.
                            if (PlayerHomePlanet >= 0)
                                level = 5;
                            R.DrawImage(ForegroundObject.ShipLevelImages[level],
                                point.X - 16, point.Y - 4,
                                DrawFrom.UpperLeftScreen,
                                DrawLayer.GalaxyViewPlanetsOverlay3BySeries);
                        }

                        // Two rollups drive the counts. TeamUnits[0] is read through its
                        // HumanAllied lists, and PlayerUnits at the local player number holds the
                        // viewer's own units. Several modes get an allies-only figure by
                        // subtracting the second from the first.
                        PlanetUnitRollup rollupForAllEnemies = TeamUnits[0];
                        PlanetUnitHumanRollup rollupForSelf = PlayerUnits[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];

                        // isSelf means the viewer's team controls this planet. It gates the threat
                        // count, metal counts, knowledge and science labels below.
                        bool isSelf = Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                        // The red threat count under the planet needs either the viewer's team to
                        // own the planet or at least one human-allied scout to be present here.
                        if (isSelf || rollupForAllEnemies.HumanAlliedScouts.Count > 0)
                        {
                            string prestring = "";
                            bool requireStrength = false;
                            GalaxyDisplayFilter galaxyFilter = Game.Instance.GalaxyFilter;
                            // Under the mobile-military firepower filter the count becomes a
                            // strength total with the strength prefix, and the barracks or carrier
                            // suffix is dropped.
                            if (galaxyFilter == GalaxyDisplayFilter.MobileMilitaryFirepower)
                            {
                                requireStrength = true;
                                prestring = Language.StrengthPrefix;
                            }

                            // The same count is used both for the text and for the draw test
                            // below.
                            long shipCount = GetDangerousAIShipCount(requireStrength);
                            string toShow = null;
                            if(!requireStrength)
                            {
                                // Ships held in barracks or carriers appear in brackets. Example:
                                // 40 dangerous ships with 6 held shows "40 (6)"; with none held it
                                // shows "40".
                                long challengerShips = GetCountOfDangerousAIShipsInBarracksOrCarriers();
                                if (challengerShips > 0)
                                    toShow = prestring + shipCount + " (" + challengerShips + ")";
                            }
                            if (toShow == null)
                                toShow = prestring + shipCount;

                            // Nothing is drawn when the main count is zero, even if ships are held
                            // in barracks or carriers.
                            if (shipCount > 0)
                                R.DrawDelayedGUITextAutosized(toShow,
                                    point.X, point.Y + 10,
                                    1000, AnchorLocation.Down,
                                    ColorMath.LightRed, FontType.SmallInfo,
                                    DrawIn.ScreenUnits, -1);
                        }


                        // In find-ships mode the find counts replace every display-mode label and
                        // are drawn at the same spot.
                        if (Game.Instance.InputMode == InputMode.FindShips)
                        {
                            if (FindCount > 0 || TransportFindCount > 0)
                            {
                                // Example: FindCount 3 and TransportFindCount 2 give "3 (2)"; with
                                // no transport finds only "3" is shown. Selected planets use light
                                // green or white and unselected ones white or light orange,
                                // depending on the alternate building palette.
                                string toUse = FindCount + (TransportFindCount > 0 ? " (" + TransportFindCount + ")" : "");
                                R.DrawDelayedGUITextAutosized(toUse,
                                    point.X - 3, point.Y - 16,
                                    1000, AnchorLocation.DownLeft,
                                    (IsFindSelected) ? (Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.White) : (Circle.UseAltColorForBuilding ? ColorMath.White : ColorMath.LightOrange), FontType.SmallInfo,
                                    DrawIn.ScreenUnits, -1);
                            }
                        }
                        else
                        {
                            int galaxyPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                            GalaxyDisplayFilter galaxyFilter = Game.Instance.GalaxyFilter;

                            bool shouldCount = true;
                            bool isOne = false;
                            string prestring = "";
                            bool requireStrength = false;
                            // The firepower filters switch counting from one per unit to summed
                            // current strength and add the strength prefix. They also set isOne,
                            // which makes the transport loops below count only unofficial mobile
                            // military units.
                            switch (galaxyFilter)
                            {
                                case GalaxyDisplayFilter.MyFirepower:
                                case GalaxyDisplayFilter.AlliedFirepower:
                                case GalaxyDisplayFilter.AllFirepower:
                                case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                case GalaxyDisplayFilter.MyAndAlliedFirepower:
                                    isOne = true;
                                    requireStrength = true;
                                    prestring = Language.StrengthPrefix;
                                    break;
                            }

                            // By default the counts use all of the viewer's units and all
                            // human-allied non-blind units. The mobile military filters swap in
                            // the mobile military lists instead.
                            List<ForegroundObject> List = rollupForSelf.Units;
                            List<ForegroundObject> listAlt = rollupForAllEnemies.HumanAlliedNonBlind;
                            // shouldCount tells the ownership-dependent modes whether this
                            // planet's owner matches the filter: My means the viewer only, Allied
                            // means a teammate other than the viewer, MyAndAllied means anyone on
                            // the viewer's team. Filters not listed leave it true.
                            switch (galaxyFilter)
                            {
                                case GalaxyDisplayFilter.MyUnits:
                                case GalaxyDisplayFilter.MyFirepower:
                                    shouldCount = (ControllingPlayer == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                                    break;
                                case GalaxyDisplayFilter.AlliedUnits:
                                case GalaxyDisplayFilter.AlliedFirepower:
                                    shouldCount = (ControllingPlayer != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)));
                                    break;
                                case GalaxyDisplayFilter.MyAndAlliedUnits:
                                case GalaxyDisplayFilter.MyAndAlliedFirepower:
                                    shouldCount = (Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)));
                                    break;

                                case GalaxyDisplayFilter.MobileMilitaryUnits:
                                    isOne = true;
                                    List = rollupForSelf.HumanMyUnofficialMobileMilitary;
                                    listAlt = rollupForAllEnemies.HumanAlliedUnofficialMobileMilitary;
                                    // After swapping lists, the mobile military filters are
                                    // rewritten to AllUnits or AllFirepower. Every later
                                    // comparison against those two values therefore treats them as
                                    // all-owner filters.
                                    galaxyFilter = GalaxyDisplayFilter.AllUnits;
                                    break;

                                case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                    isOne = true;
                                    List = rollupForSelf.HumanMyUnofficialMobileMilitary;
                                    listAlt = rollupForAllEnemies.HumanAlliedUnofficialMobileMilitary;
                                    galaxyFilter = GalaxyDisplayFilter.AllFirepower;
                                    break;
                            }

                            // Both totals start at zero. If the lists are empty, mine and enemy
                            // stay zero and the unit-count labels are not drawn.
                            FInt mine = Mat.Zero;
                            FInt enemy = Mat.Zero;
                            // An own unit counts only while its ActionStatus is Normal. The allied
                            // loop below has no such check.
                            for (int i = 0; i < List.Count; i++)
                            {
                                if (List[i].ActionStatus != ActionStatus.Normal)
                                    continue;

                                if (requireStrength)
                                    mine = mine + List[i].GetCurrentStrength(false);
                                else
                                    mine = mine + 1;
                            }
                            for (int i = 0; i < listAlt.Count; i++)
                            {
                                if (requireStrength)
                                    enemy = enemy + listAlt[i].GetCurrentStrength(false);
                                else
                                    enemy = enemy + 1;
                            }
                            // enemy becomes the allied-list total minus the viewer's own total.
                            // Example: 10 own ships and 25 in the allied list give mine 10 and
                            // enemy 15.
                            enemy = enemy - mine;

                            // Both totals are converted to integers once here, and every mode
                            // below uses these integer values.
                            int mineInt = mine.IntValue;
                            int enemyInt = enemy.IntValue;

                            // Exactly one display mode runs per call. Every case uses the same
                            // anchor at -3,-16, so the modes replace one another in the same spot.
                            switch (Game.Instance.GalaxyDisplay)
                            {
                                case GalaxyDisplayMode.My_Ships:
                                    {
                                        FInt myShipsInTransports = Mat.Zero;
                                        // Transported units are counted apart from the planet
                                        // rollups. The loop walks every transport in the allied
                                        // possibly-in-transport list and skips those with no
                                        // contents. Only the viewer's own units count, limited to
                                        // mobile military while isOne is set.
                                        foreach (ForegroundObject transport in rollupForAllEnemies.HumanPossiblyContainedInTransports)
                                        {
                                            if (transport.TransportObjects == null)
                                                continue;

                                            foreach (ForegroundObject fg in transport.TransportObjects)
                                            {
                                                if (isOne && fg.UnitData.Immutable.IsUnofficialMobileMilitary == false)
                                                    continue;

                                                if (fg.UnitData.PlayerNumber != galaxyPlayerNumber)
                                                    continue;

                                                if (requireStrength)
                                                    myShipsInTransports = myShipsInTransports + fg.GetCurrentStrength(false);
                                                else
                                                    myShipsInTransports = myShipsInTransports + 1;
                                            }
                                        }
                                        
                                        int otherShipsInTransports = myShipsInTransports.IntValue;
                                        // Example: 8 own ships here and 3 in transports shows "8
                                        // (3)". The label is drawn if either figure is positive.
                                        if (mineInt > 0 || otherShipsInTransports > 0)
                                            R.DrawDelayedGUITextAutosized(prestring + mineInt + (otherShipsInTransports > 0 ? " (" + prestring + otherShipsInTransports + ")" : ""),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.YouBlue, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Allied_Ships:
                                    {
                                        // This mirrors My_Ships but uses the allies-only figure.
                                        // Transported units count when their owner is anyone other
                                        // than the viewer.
                                        FInt enemyShipsInTransports = Mat.Zero;
                                        foreach (ForegroundObject transport in rollupForAllEnemies.HumanPossiblyContainedInTransports)
                                        {
                                            if (transport.TransportObjects == null)
                                                continue;

                                            foreach (ForegroundObject fg in transport.TransportObjects)
                                            {
                                                if (isOne && fg.UnitData.Immutable.IsUnofficialMobileMilitary == false)
                                                    continue;

                                                if (fg.UnitData.PlayerNumber == galaxyPlayerNumber)
                                                    continue;

                                                if (requireStrength)
                                                    enemyShipsInTransports = enemyShipsInTransports + fg.GetCurrentStrength(false);
                                                else
                                                    enemyShipsInTransports = enemyShipsInTransports + 1;
                                            }
                                        }
                                        int otherShipsInTransports = enemyShipsInTransports.IntValue;
                                        if (enemyInt > 0 || otherShipsInTransports > 0)
                                            R.DrawDelayedGUITextAutosized(prestring + enemyInt + (otherShipsInTransports > 0 ? " (" + prestring + otherShipsInTransports + ")" : ""),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.AlliesYellow, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.My_And_Allied_Ships:
                                    {
                                        // This sums the own and allies-only figures, and
                                        // transported units of every owner count. The colour is
                                        // blue when the viewer has units here and allied yellow
                                        // otherwise.
                                        FInt allShipsInTransports = Mat.Zero;
                                        foreach (ForegroundObject transport in rollupForAllEnemies.HumanPossiblyContainedInTransports)
                                        {
                                            if (transport.TransportObjects == null)
                                                continue;

                                            foreach (ForegroundObject fg in transport.TransportObjects)
                                            {
                                                if (isOne && fg.UnitData.Immutable.IsUnofficialMobileMilitary == false)
                                                    continue;

                                                if (requireStrength)
                                                    allShipsInTransports = allShipsInTransports + fg.GetCurrentStrength(false);
                                                else
                                                    allShipsInTransports = allShipsInTransports + 1;
                                            }
                                        }
                                        int otherShipsInTransports = allShipsInTransports.IntValue;
                                        if (mineInt > 0 || enemyInt > 0 || otherShipsInTransports > 0)
                                            R.DrawDelayedGUITextAutosized(prestring + (mineInt + enemyInt) + (otherShipsInTransports > 0 ? " (" + prestring + otherShipsInTransports + ")" : ""),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                (mineInt != 0 ? ColorMath.YouBlue : ColorMath.AlliesYellow), FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                // A planet on the viewer's team shows "metal/energy" from its
                                // harvester and capsule counts, but only when the filter's owner
                                // test passes.
                                case GalaxyDisplayMode.Metal_Used:
                                    if (isSelf)
                                    {
                                        if (shouldCount)
                                        {
                                            // Example: 3 metal harvesters and 2 energy capsules
                                            // give the CountMetal label followed by "3/2".
                                            int metalMines = FgMetalHarvesters.Count;
                                            int energyMines = FgEnergyCapsules.Count;
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal") + metalMines + "/" + energyMines,
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.LightGreen, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    else if (LastScoutedGameSecond > 0 && galaxyFilter != GalaxyDisplayFilter.AllUnits && galaxyFilter != GalaxyDisplayFilter.AllFirepower)
                                    {
                                        // Other scouted planets show only the energy capsule count
                                        // after the CountMetal label, in light orange. This does
                                        // not happen under AllUnits or AllFirepower, which
                                        // includes the rewritten mobile military filters.
                                        int energyMines = FgEnergyCapsules.Count;
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal") + energyMines,
                                            point.X - 3, point.Y - 16,
                                            1000, AnchorLocation.DownLeft,
                                            ColorMath.LightOrange, FontType.SmallInfo,
                                            DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Knowledge_Found:
                                    if (IsOffroad == false)
                                    {
                                        // Knowledge comes from the local viewer's player record
                                        // for this planet number. Offroad planets never show it.
                                        int knowledge = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GetKnowledgeFromPlanet(PlanetNumber);
                                        // The value is hidden only when it is zero or less on a
                                        // planet the viewer's team does not own and no own or
                                        // allied units are counted here. Example: 0 knowledge on
                                        // an own planet still shows "0".
                                        if (!(knowledge <= 0 && !isSelf && mineInt <= 0 && enemyInt <= 0))
                                            R.DrawDelayedGUITextAutosized(knowledge.ToString(),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.LightSkyBlue, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }

                                    break;
                                case GalaxyDisplayMode.My_Science_Labs:
                                    {
                                        // Only the viewer's science ships inside transports are
                                        // counted. The science lab count comes from the viewer's
                                        // rollup, and the transport figure is added in brackets
                                        // when positive.
                                        int inTransports = 0;
                                        foreach (ForegroundObject transport in rollupForAllEnemies.HumanPossiblyContainedInTransports)
                                        {
                                            if (transport.TransportObjects == null)
                                                continue;

                                            foreach (ForegroundObject fg in transport.TransportObjects)
                                            {
                                                if (fg.UnitData.Immutable.ShipType != ShipType.Science)
                                                    continue;

                                                if (fg.UnitData.PlayerNumber != galaxyPlayerNumber)
                                                    continue;

                                                inTransports++;
                                            }
                                        }
                                        if (rollupForSelf.HumanMyScienceLabs.Count > 0 || inTransports > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountScienceLabs") + rollupForSelf.HumanMyScienceLabs.Count + (inTransports > 0 ? " (" + inTransports + ")" : ""),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.Gold, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    
                                    break;
                                case GalaxyDisplayMode.Scouts_And_Missiles:

                                    {
                                        // The allied mobile scouts flagged for listings are
                                        // counted first. AllUnits and AllFirepower replace that
                                        // with the viewer's own count, and the Allied filters
                                        // subtract the viewer's own to leave allies only. Example:
                                        // 5 allied-list scouts with 2 own give 3 under an Allied
                                        // filter.
                                        int flagshipScouts = 0;
                                        for (int i = 0; i < rollupForAllEnemies.HumanAlliedMobileScouts.Count; i++)
                                        {
                                            if (rollupForAllEnemies.HumanAlliedMobileScouts[i].UnitData.Immutable.IsScoutForListings == false)
                                                continue;

                                            flagshipScouts++;
                                        }
                                        switch (galaxyFilter)
                                        {
                                            case GalaxyDisplayFilter.AllUnits:
                                            case GalaxyDisplayFilter.AllFirepower:
                                                flagshipScouts = 0;
                                                for (int i = 0; i < rollupForSelf.HumanMyMobileScouts.Count; i++)
                                                {
                                                    if (rollupForSelf.HumanMyMobileScouts[i].UnitData.Immutable.IsScoutForListings == false)
                                                        continue;

                                                    flagshipScouts++;
                                                }
                                                break;
                                            case GalaxyDisplayFilter.AlliedUnits:
                                            case GalaxyDisplayFilter.AlliedFirepower:
                                                for (int i = 0; i < rollupForSelf.HumanMyMobileScouts.Count; i++)
                                                {
                                                    if (rollupForSelf.HumanMyMobileScouts[i].UnitData.Immutable.IsScoutForListings == false)
                                                        continue;

                                                    flagshipScouts--;
                                                }
                                                break;
                                        }
                                        // A count of zero or below draws nothing.
                                        if (flagshipScouts > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountScouts") + flagshipScouts,
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.Gold, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Last_Scouted:
                                    // Shown only for scouted planets not on the viewer's team. It
                                    // gives the seconds since the last scouting as a TimeSpan
                                    // string, so 125 seconds reads 00:02:05. Under 30 seconds the
                                    // text is light green.
                                    if (LastScoutedGameSecond > 0 && Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) == false)
                                    {
                                        int time = Game.Instance.GameSecond - LastScoutedGameSecond;
                                        R.DrawDelayedGUITextAutosized(new TimeSpan(0, 0, time).ToString(),
                                            point.X - 3, point.Y - 16,
                                            1000, AnchorLocation.DownLeft,
                                            (time < 30) ? ColorMath.LightGreen : ((time < 300) ? ColorMath.LightOrange : ColorMath.LightOrange), FontType.SmallInfo,
                                            DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Starships:
                                    {
                                        // The transport figure covers only the viewer's own
                                        // starships, counted one each or by strength depending on
                                        // requireStrength.
                                        FInt shipsInTransports = Mat.Zero;
                                        foreach (ForegroundObject transport in rollupForAllEnemies.HumanPossiblyContainedInTransports)
                                        {
                                            if (transport.TransportObjects == null)
                                                continue;

                                            foreach (ForegroundObject fg in transport.TransportObjects)
                                            {
                                                if (fg.UnitData.Immutable.IsStarship == false)
                                                    continue;

                                                if (fg.UnitData.PlayerNumber != galaxyPlayerNumber)
                                                    continue;

                                                if (requireStrength)
                                                    shipsInTransports = shipsInTransports + fg.GetCurrentStrength(false);
                                                else
                                                    shipsInTransports = shipsInTransports + 1;
                                            }
                                        }
                                        int otherShipsInTransports = shipsInTransports.IntValue;

                                        // The main figure defaults to all allied starships. The My
                                        // filters use the viewer's own list instead. The Allied
                                        // filters keep the allied list but count only entries
                                        // whose owner equals the local player number.
                                        List<ForegroundObject> listEnd = rollupForAllEnemies.HumanAlliedStarships;
                                        int myPlayerNumberOrNegative = -1;
                                        switch (galaxyFilter)
                                        {
                                            case GalaxyDisplayFilter.MyUnits:
                                            case GalaxyDisplayFilter.MyFirepower:
                                                listEnd = rollupForSelf.HumanMyStarships;
                                                break;
                                            case GalaxyDisplayFilter.AlliedUnits:
                                            case GalaxyDisplayFilter.AlliedFirepower:
                                                myPlayerNumberOrNegative = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                                                break;
                                        }
                                        FInt mineEnd = Mat.Zero;
                                        // The null check lets an empty rollup entry leave the
                                        // count at zero.
                                        if (listEnd != null)
                                            foreach (ForegroundObject fg in listEnd)
                                            {
                                                if (myPlayerNumberOrNegative >= 0 && fg.UnitData.PlayerNumber != myPlayerNumberOrNegative)
                                                    continue;

                                                if (requireStrength)
                                                    mineEnd = mineEnd + fg.GetCurrentStrength(false);
                                                else
                                                    mineEnd = mineEnd + 1;
                                            }

                                        // mine and mineInt are overwritten with the starship
                                        // total. Nothing after this mode reads them again in this
                                        // call.
                                        mine = mineEnd;
                                        mineInt = mine.IntValue;

                                        if (mineInt > 0 || otherShipsInTransports > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountStarship") + prestring + mineInt + (otherShipsInTransports > 0 ? " (" + prestring + otherShipsInTransports + ")" : ""),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.Gold, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.All_Constructors:
                                    {
                                        // Constructors follow the scout pattern: the allied count
                                        // by default, the viewer's own count under AllUnits or
                                        // AllFirepower, and allied minus own under the Allied
                                        // filters. Example: 4 allied and 1 own give 3 for the
                                        // Allied filters.
                                        int val = rollupForAllEnemies.HumanAlliedConstructors.Count;
                                        switch (galaxyFilter)
                                        {
                                            case GalaxyDisplayFilter.AllUnits:
                                            case GalaxyDisplayFilter.AllFirepower:
                                                val = rollupForSelf.HumanMyConstructors.Count;
                                                break;
                                            case GalaxyDisplayFilter.AlliedUnits:
                                            case GalaxyDisplayFilter.AlliedFirepower:
                                                val = val - rollupForSelf.HumanMyConstructors.Count;
                                                break;
                                        }
                                        if (val > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountConstructors") + val,
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.Gold, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Incoming_Waves:

                                    if (incomingShipCount > 0 && Game.Instance.Options.FowType != FogOfWarType.None
                                        && !Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                                        && DoesHumanTeamHaveWarpDetectorHere() == false)
                                    {
                                        // The time until the earliest wave emerges is clamped at
                                        // zero before it is formatted as minutes. It is placed on
                                        // a second line after the ship count.
                                        int waveTime = earliestArrivalSecond - Game.Instance.GameSecond;
                                        R.DrawDelayedGUITextAutosized(
                                            Language.Current.GetValue("CountWaves") + incomingShipCount + "\n " + Configuration.ToMinutesString((waveTime <= 0 ? 0 : waveTime)),
                                            point.X - 3, point.Y - 16,
                                            1000, AnchorLocation.DownLeft,
                                            ColorMath.LightOrange, FontType.SmallInfo,
                                            DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Hostile_Wormholes:
                                    {
                                        // Drawn for scouted planets under the all-owner filters,
                                        // or for the viewer's team's planets when shouldCount
                                        // passes. The colour is red on own planets and light green
                                        // elsewhere.
                                        int mySideValue = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                                        bool isMySide = Player.AreSameTeam(ControllingPlayer, mySideValue);

                                        if ((LastScoutedGameSecond > 0 && (galaxyFilter == GalaxyDisplayFilter.AllUnits || galaxyFilter == GalaxyDisplayFilter.AllFirepower))
                                            || (isMySide && shouldCount))
                                        {
                                            int myWarpCount = 0;


                                            // Any warp jammer here suppresses the count entirely.
                                            // Otherwise each visible link to a planet with wave
                                            // warp gates adds one. Only if that finds none are the
                                            // AI wormholes among this planet's own wave warp gates
                                            // counted.
                                            if (FgWarpJammers.Count == 0)
                                            {
                                                foreach (Planet link in LinkedPlanets)
                                                {
                                                    if (this.HumansCanSeeLinkTo(link) && link.FgWarpGatesWave.Count > 0)
                                                        myWarpCount++;
                                                }
                                                if (FgWarpGatesWave.Count > 0 && myWarpCount == 0)
                                                    foreach (ForegroundObject fg in FgWarpGatesWave)
                                                    {
                                                        if (fg.UnitData.Immutable.Type == ForegroundObjectType.WormholeAI)
                                                            myWarpCount++;
                                                    }
                                            }

                                            if (myWarpCount > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + myWarpCount,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    (isMySide) ? ColorMath.Red : ColorMath.LightGreen, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.Unexplored_Wormholes:
                                    // On planets known to humans, this counts the links that
                                    // humans cannot yet see, leaving out offroad neighbours.
                                    if (shouldCount || galaxyFilter == GalaxyDisplayFilter.AllUnits || galaxyFilter == GalaxyDisplayFilter.AllFirepower)
                                    {
                                        int enemyWarpCount = 0;
                                        if (KnownToHumans())
                                        {
                                            foreach (Planet link in LinkedPlanets)
                                            {
                                                if (this.HumansCanSeeLinkTo(link) == false && link.IsOffroad == false)
                                                    enemyWarpCount++;
                                            }
                                            if (enemyWarpCount > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + enemyWarpCount,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.LightGreen, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.Nebula_Wormholes:
                                    // On planets known to humans, this counts every linked offroad
                                    // planet, whether the link is visible or not.
                                    if (shouldCount || galaxyFilter == GalaxyDisplayFilter.AllUnits || galaxyFilter == GalaxyDisplayFilter.AllFirepower)
                                    {
                                        int myOffroadCount = 0;
                                        if (KnownToHumans())
                                        {
                                            foreach (Planet link in LinkedPlanets)
                                            {
                                                if (link.IsOffroad)
                                                    myOffroadCount++;
                                            }
                                        }
                                        if (myOffroadCount > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + myOffroadCount,
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.LightGreen, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Detected_Hybrids:
                                    {
                                        // Hybrid visibility: under extra fog, when the owner of
                                        // the viewer's current local planet is not on the viewer's
                                        // team, allied scouts must be present here. Under any fog,
                                        // allied non-blind units must be present. With fog off the
                                        // count is always allowed.
                                        bool shouldShow = true;
                                        if (Game.Instance.Options.FowType == FogOfWarType.Extra && !Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, galaxyPlayerNumber))
                                        {
                                            shouldShow = rollupForAllEnemies.HumanAlliedScouts.Count > 0;
                                        }
                                        if (shouldShow && Game.Instance.Options.FowType != FogOfWarType.None)
                                        {
                                            shouldShow = rollupForAllEnemies.HumanAlliedNonBlind.Count > 0;
                                        }
                                        if (Game.Instance.Options.FowType == FogOfWarType.None)
                                        {
                                            shouldShow = true;
                                        }
                                        if (shouldShow)
                                        {
                                            // Both hybrid ship types are counted in a single call.
                                            int hybridCount = GetCountOfShipTypes(ShipType.SubroutineAvatar, ShipType.SuperHybrid);
                                            if (hybridCount > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybrids") + hybridCount,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.Detected_HybridFacilities:
                                    {
                                        // Same rules as the hybrids, except that under fog a past
                                        // scouting of this planet is enough instead of non-blind
                                        // units.
                                        bool shouldShow = true;
                                        if (Game.Instance.Options.FowType == FogOfWarType.Extra && !Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, galaxyPlayerNumber))
                                        {
                                            shouldShow = rollupForAllEnemies.HumanAlliedScouts.Count > 0;
                                        }
                                        if (shouldShow && Game.Instance.Options.FowType != FogOfWarType.None)
                                        {
                                            shouldShow = rollupForAllEnemies.HumanAlliedNonBlind.Count > 0 || LastScoutedGameSecond > 0;
                                        }
                                        if (Game.Instance.Options.FowType == FogOfWarType.None)
                                        {
                                            shouldShow = true;
                                        }
                                        if (shouldShow)
                                        {
                                            int facilityCount = GetCountOfShipTypes(ShipType.SubroutineFacility);
                                            if (facilityCount > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybridFacilities") + facilityCount,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedAdvancedResearchStations:
                                case GalaxyDisplayMode.DetectedAdvancedFactories:
                                case GalaxyDisplayMode.DetectedAdvancedStarshipConstructors:
                                    {
                                        // These three modes share one body and need a scouting or
                                        // no fog. The inner switch maps the active mode to the
                                        // object type to count and the localization key for its
                                        // label.
                                        bool shouldShow = LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None;
                                        if (shouldShow)
                                        {
                                            ForegroundObjectType typeToCount = ForegroundObjectType.None;
                                            string languageKey = "";
                                            switch (Game.Instance.GalaxyDisplay)
                                            {
                                                case GalaxyDisplayMode.DetectedAdvancedResearchStations:
                                                    typeToCount = ForegroundObjectType.AdvancedResearchStation;
                                                    languageKey = "CountAdvancedResearchStation";
                                                    break;
                                                case GalaxyDisplayMode.DetectedAdvancedFactories:
                                                    typeToCount = ForegroundObjectType.AdvancedFactory;
                                                    languageKey = "CountAdvancedFactory";
                                                    break;
                                                case GalaxyDisplayMode.DetectedAdvancedStarshipConstructors:
                                                    typeToCount = ForegroundObjectType.AdvancedStarshipConstructor;
                                                    languageKey = "CountAdvancedStarshipConstructor";
                                                    break;
                                            }
                                            int advancedCount = GetCountOfType(typeToCount);
                                            if (advancedCount > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue(languageKey) + advancedCount,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedAIPReducers:
                                    if (LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        // Builds a space-separated list with one localized token
                                        // per reducer object, over four types in fixed order.
                                        // Example: two data centres and one co-processor give
                                        // three tokens. Each key is built from the enum name.
                                        ZenmevelCharacterBuffer builder = new ZenmevelCharacterBuffer();
                                        bool first = true;
                                        // Index 3 falls into the default case, so the loop covers
                                        // exactly four types.
                                        for (int i = 0; i < 4; i++)
                                        {
                                            ForegroundObjectType reducerType;
                                            switch (i)
                                            {
                                                case 0:
                                                    reducerType = ForegroundObjectType.DataCenter;
                                                    break;
                                                case 1:
                                                    reducerType = ForegroundObjectType.SuperTerminal;
                                                    break;
                                                case 2:
                                                    reducerType = ForegroundObjectType.CoProcessor;
                                                    break;
                                                default:
                                                    reducerType = ForegroundObjectType.CommandCenter;
                                                    break;
                                            }
                                            int count = GetCountOfTypes(new ForegroundObjectType[] { reducerType });
                                            for (int j = 0; j < count; j++)
                                            {
                                                if (first)
                                                    first = false;
                                                else
                                                    builder.Add(' ');
                                                builder.Add(Language.Current.GetValue("CountAIPReducers_" + reducerType));
                                            }
                                        }
                                        if (builder.GetLength() > 0)
                                            R.DrawDelayedGUITextAutosized(builder.ToString(),
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedGuardPosts:
                                    if (LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        // Collects the name addendum text of every guard post kind
                                        // across all unit lists. The two helpers share
                                        // addedStrings and builder: the first is given each
                                        // matching unit's text, and the second draws what was
                                        // gathered at the planet point.
                                        List<string> addedStrings = new List<string>();
                                        ZenmevelCharacterBuffer builder = new ZenmevelCharacterBuffer();
                                        for (int i = 0; i < AllUnitLists.Length; i++)
                                        {
                                            List<ForegroundObject> units = AllUnitLists[i];
                                            for (int j = 0; j < units.Count; j++)
                                            {
                                                ForegroundObject fg = units[j];
                                                switch (fg.UnitData.Immutable.ShipType)
                                                {
                                                    case ShipType.GuardPost:
                                                    case ShipType.CoreGuardPost:
                                                    case ShipType.CoreGuardPostPrime:
                                                    case ShipType.CoreTurretController:
                                                        Helper_GalaxyFilterCheckForAddString(addedStrings, builder, fg.UnitData.Immutable.NameAddendumTextType);
                                                        break;
                                                }
                                            }
                                        }
                                        Helper_GalaxyFilterRenderStrings(R, point, addedStrings, builder);
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedBrokenGolems:
                                    if (LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        List<string> addedStrings = new List<string>();
                                        // Same collect-then-render pattern for broken golems,
                                        // keyed by the type each golem becomes at full health.
                                        ZenmevelCharacterBuffer builder = new ZenmevelCharacterBuffer();
                                        for (int i = 0; i < AllUnitLists.Length; i++)
                                        {
                                            List<ForegroundObject> units = AllUnitLists[i];
                                            for (int j = 0; j < units.Count; j++)
                                            {
                                                ForegroundObject fg = units[j];
                                                if (fg.UnitData.Immutable.ShipType != ShipType.BrokenGolem)
                                                    continue;

                                                Helper_GalaxyFilterCheckForAddString(addedStrings, builder, fg.UnitData.Immutable.BecomesAtFullHealth);
                                            }
                                        }
                                        Helper_GalaxyFilterRenderStrings(R, point, addedStrings, builder);
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedAsteroids:
                                    if (LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        // Each of the six asteroid types gives a short tagged
                                        // count such as "R:2", or an empty string when zero. The
                                        // colours are matched to the parts by index, so both
                                        // arrays must keep the same order.
                                        int reptiteCount = GetCountOfType(ForegroundObjectType.Reptite);
                                        int pysiteCount = GetCountOfType(ForegroundObjectType.Pysite);
                                        int xampiteCount = GetCountOfType(ForegroundObjectType.Xampite);
                                        int eboniteCount = GetCountOfType(ForegroundObjectType.Ebonite);
                                        int adamantiteCount = GetCountOfType(ForegroundObjectType.Adamantite);
                                        int titaniteCount = GetCountOfType(ForegroundObjectType.Titanite);

                                        string[] parts = new string[]
                                        {
                                            reptiteCount > 0 ? "R:" + reptiteCount : "",
                                            pysiteCount > 0 ? "P:" + pysiteCount : "",
                                            xampiteCount > 0 ? "X:" + xampiteCount : "",
                                            eboniteCount > 0 ? "E:" + eboniteCount : "",
                                            adamantiteCount > 0 ? "A:" + adamantiteCount : "",
                                            titaniteCount > 0 ? "T:" + titaniteCount : ""
                                        };
                                        UnityColor[] partColors = new UnityColor[]
                                        {
                                            ColorMath.Reptite,
                                            ColorMath.Pysite,
                                            ColorMath.Xampite,
                                            ColorMath.Ebonite,
                                            ColorMath.Adamantite,
                                            ColorMath.Titanite
                                        };

                                        int partCount = 0;
                                        ZenmevelCharacterBuffer builder = new ZenmevelCharacterBuffer();
                                        // Non-empty parts are joined with single spaces and
                                        // counted in partCount. Example: 2 reptite and 1 titanite
                                        // give "R:2 T:1" with partCount 2.
                                        for (int i = 0; i < parts.Length; i++)
                                        {
                                            if (parts[i].Length <= 0)
                                                continue;

                                            partCount++;
                                            if (builder.GetLength() > 0)
                                                builder.Add(" ");
                                            builder.Add(parts[i]);
                                        }

                                        if (builder.GetLength() > 0)
                                        {
                                            string fullText = builder.ToString();
                                            FontType font = FontType.SmallInfo;
                                            ZenmevelSize spacerSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer("_", font);
                                            ZenmevelSize fullSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(fullText, font);
                                            // The measured width grows by one underscore width per
                                            // gap between parts, to match the extra spacing used
                                            // when the coloured parts are placed below. For "R:2
                                            // T:1", one spacer width is added.
                                            fullSize.Width = fullSize.Width + (partCount - 1) * spacerSize.Width;
                                            int spacerWidth = spacerSize.Width;
                                            int textX = point.X - 3;
                                            int textY = point.Y - 16;
                                            // The whole string is drawn first in black, sized to
                                            // fit every part. The coloured parts are then drawn
                                            // one by one at the same y in the default style.
                                            R.DrawDelayedGUIText(fullText, textX, textY, fullSize.Width, fullSize.Height,
                                                ColorMath.Black, font,
                                                DrawIn.ScreenUnits, -1);

                                            for (int i = 0; i < parts.Length; i++)
                                            {
                                                if (parts[i].Length <= 0)
                                                    continue;

                                                R.DrawDelayedGUITextAutosized(parts[i],
                                                    textX, textY,
                                                    1000, AnchorLocation.DownLeft,
                                                    partColors[i], font,
                                                    DrawIn.ScreenUnits, -1, true);
                                                // Each coloured part starts where the previous one
                                                // ended plus one spacer width, so x moves by the
                                                // part's measured width plus spacerWidth.
                                                textX = textX + (ZenmevelGUIManager.Instance.MeasureTextViaRenderer(parts[i], font).Width + spacerWidth);
                                            }
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedThreat:
                                    {
                                        bool shouldShow = true;
                                        // Under fog, threat is shown only on planets known to
                                        // humans that were scouted within the last 5 game seconds.
                                        if (Game.Instance.Options.FowType != FogOfWarType.None)
                                        {
                                            if (!(KnownToHumans() && Game.Instance.GameSecond - LastScoutedGameSecond <= 5))
                                                shouldShow = false;
                                        }
                                        if (shouldShow)
                                        {
                                            long total = ThreatShipsCountSim;
                                            // The firepower filters show the last threat strength
                                            // instead of the ship count. A positive strength whose
                                            // integer value is zero is shown as 1, so small
                                            // threats still appear.
                                            if (requireStrength)
                                            {
                                                total = LastThreatShipsStrengthSim.IntValue;
                                                if (total <= 0 && LastThreatShipsStrengthSim > 0)
                                                    total = 1;
                                            }
                                            if (total > 0)
                                                R.DrawDelayedGUITextAutosized(
                                                    prestring + Language.Current.GetValue("CountThreat") + total,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedCoreShieldGenerators:
                                    {
                                        bool shouldShow2 = LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None;
                                        if (shouldShow2)
                                        {
                                            string text = "";
                                            UnityColor color = ColorMath.Gold;
                                            // Only the first group found is reported, checked in
                                            // the order A prime, then B to E secondary, each with
                                            // its own colour. The label always ends with "1",
                                            // whatever the actual count.
                                            if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupAPrime) > 0)
                                            {
                                                text = "CountCoreShieldGeneratorsAPrimary";
                                                color = ColorMath.Red;
                                            }
                                            else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupBSecondary) > 0)
                                            {
                                                text = "CountCoreShieldGeneratorsBSecondary";
                                                color = ColorMath.Orange;
                                            }
                                            else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupCSecondary) > 0)
                                            {
                                                text = "CountCoreShieldGeneratorsCSecondary";
                                                color = ColorMath.Yellow;
                                            }
                                            else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupDSecondary) > 0)
                                            {
                                                text = "CountCoreShieldGeneratorsDSecondary";
                                                color = ColorMath.Blue;
                                            }
                                            else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupESecondary) > 0)
                                            {
                                                text = "CountCoreShieldGeneratorsESecondary";
                                                color = ColorMath.Green;
                                            }
                                            if (text.Length > 0)
                                            {
                                                text = Language.Current.GetValue(text);
                                                R.DrawDelayedGUITextAutosized(text + "1",
                                                        point.X - 3, point.Y - 16,
                                                        1000, AnchorLocation.DownLeft,
                                                        color, FontType.SmallInfo,
                                                        DrawIn.ScreenUnits, -1);
                                            }
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedMinorFactionObjects:
                                    if ((LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None))
                                    {
                                        ZenmevelCharacterBuffer builder = new ZenmevelCharacterBuffer();
                                        bool first = true;
                                        // Nine minor faction object types are checked in fixed
                                        // order. Each object found adds one localized token, with
                                        // the key built from the enum name, separated by spaces.
                                        for (int i = 0; i < 9; i++)
                                        {
                                            ForegroundObjectType typeToShow = ForegroundObjectType.None;
                                            switch (i)
                                            {
                                                case 0:
                                                    typeToShow = ForegroundObjectType.HammerBlastSuper;
                                                    break;
                                                case 1:
                                                    typeToShow = ForegroundObjectType.HorizonYellowStarExtra;
                                                    break;
                                                case 2:
                                                    typeToShow = ForegroundObjectType.YellowSunDocileMain;
                                                    break;
                                                case 3:
                                                    typeToShow = ForegroundObjectType.MainBattlefieldWarp;
                                                    break;
                                                case 4:
                                                    typeToShow = ForegroundObjectType.MainCityPlanet;
                                                    break;
                                                case 5:
                                                    typeToShow = ForegroundObjectType.MainFairyOutpost;
                                                    break;
                                                case 6:
                                                    typeToShow = ForegroundObjectType.GasPlanetProtectedMain;
                                                    break;
                                                case 7:
                                                    typeToShow = ForegroundObjectType.PlanetConflictedChaosPlanet;
                                                    break;
                                                case 8:
                                                    typeToShow = ForegroundObjectType.Moon;
                                                    break;
                                                default:
                                                    break;
                                            }
                                            if (typeToShow != ForegroundObjectType.None)
                                            {
                                                int count = GetCountOfType(typeToShow);
                                                if (count > 0)
                                                {
                                                    for (int j = 0; j < count; j++)
                                                    {
                                                        if (first)
                                                            first = false;
                                                        else
                                                            builder.Add(' ');
                                                        builder.Add(Language.Current.GetValue("CountDetectedMinorFactionObjects_" + typeToShow));
                                                    }
                                                }
                                            }
                                        }
                                        if (builder.GetLength() > 0)
                                            R.DrawDelayedGUITextAutosized(builder.ToString(),
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.Champions:
                                    {
                                        // The champion count is the number of experience-gaining
                                        // units. It is shown on known planets whose owner matches
                                        // the filter, or under the all-owner filters.
                                        if ((shouldCount || galaxyFilter == GalaxyDisplayFilter.AllUnits || galaxyFilter == GalaxyDisplayFilter.AllFirepower) && KnownToHumans())
                                        {
                                            int shouldShow = FgExperienceGainingUnits.Count;
                                            if (shouldShow > 0)
                                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountChampions") + shouldShow,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.LightGreen, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.Custom:
                                case GalaxyDisplayMode.CustomShipType:
                                    {
                                        if (KnownToHumans() == false)
                                            break;

                                        bool mineOnly = false;
                                        bool enemyOnly = false;
                                        bool allyOnly = false;
                                        GalaxyDisplayFilter filter = Game.Instance.GalaxyFilter;
                                        // The filter decides which owner groups are counted:
                                        // all-owner and mobile military filters enable all three,
                                        // My enables mine, Allied enables allies, and MyAndAllied
                                        // enables both. Any filter not listed leaves all three
                                        // false.
                                        switch(filter)
                                        {
                                            case GalaxyDisplayFilter.AllUnits:
                                            case GalaxyDisplayFilter.AllFirepower:
                                            case GalaxyDisplayFilter.MobileMilitaryUnits:
                                            case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                                mineOnly = enemyOnly = allyOnly = true;
                                                break;
                                            case GalaxyDisplayFilter.MyUnits:
                                            case GalaxyDisplayFilter.MyFirepower:
                                                mineOnly = true;
                                                break;
                                            case GalaxyDisplayFilter.AlliedUnits:
                                            case GalaxyDisplayFilter.AlliedFirepower:
                                                allyOnly = true;
                                                break;
                                            case GalaxyDisplayFilter.MyAndAlliedUnits:
                                            case GalaxyDisplayFilter.MyAndAlliedFirepower:
                                                allyOnly = true;
                                                mineOnly = true;
                                                break;
                                        }

                                        int showFrom = -1;
                                        // Under fog, the enemy part is dropped for planets that
                                        // are unknown or never scouted. If the last scouting is
                                        // more than 5 seconds old, showFrom is set to six seconds
                                        // after it. Example: scouted at 600 and now 700 gives
                                        // showFrom 606.
                                        if (enemyOnly && Game.Instance.Options.FowType != FogOfWarType.None)
                                        {
                                            if (KnownToHumans() == false)
                                                enemyOnly = false;
                                            else if (LastScoutedGameSecond <= 0)
                                                enemyOnly = false;
                                            else if (Game.Instance.GameSecond - LastScoutedGameSecond > 5)
                                                showFrom = LastScoutedGameSecond + 5 + 1;
                                        }
                                        int count;
                                        // Custom counts a player-chosen object type and
                                        // CustomShipType a player-chosen ship type. Both use the
                                        // same owner flags and showFrom.
                                        if (Game.Instance.GalaxyDisplay == GalaxyDisplayMode.Custom)
                                            count = GetCountOfType(enemyOnly, mineOnly, allyOnly, showFrom, Game.Instance.GalaxyDisplay_CustomObjectType);
                                        else
                                            count = GetCountOfShipTypes(enemyOnly, mineOnly, allyOnly, true, showFrom, Game.Instance.GalaxyDisplay_CustomShipType);

                                        if (count > 0)
                                            R.DrawDelayedGUITextAutosized(
                                                count.ToString(),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.Gold, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                                case GalaxyDisplayMode.DetectedAIDesignBackupServers:
                                    {
                                        bool shouldShow = LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None;
                                        // Needs a past scouting or no fog, plus at least one
                                        // design backup server here. The text lists the AI bonus
                                        // designs tied to this planet, and nothing is drawn if it
                                        // is empty.
                                        if (shouldShow && FgDesignBackupServers.Count > 0)
                                        {
                                            string stringToShow = GetStringOfAllAIBonusShipDesignsTiedToHere();
                                            if (stringToShow.Length > 0)
                                                R.DrawDelayedGUITextAutosized(stringToShow,
                                                    point.X - 3, point.Y - 16,
                                                    1000, AnchorLocation.DownLeft,
                                                    ColorMath.Gold, FontType.SmallInfo,
                                                    DrawIn.ScreenUnits, -1);
                                        }
                                    }
                                    break;
                                case GalaxyDisplayMode.DistanceToHiddenExodianBlade:
                                    if (DistanceFromHiddenExodianBladeIsKnownToHumans)
                                    {
                                        string toShow;
                                        // Distance encoding: zero or more is an exact hop count,
                                        // below -1 means more than the absolute value (-4 shows
                                        // ">4"), and exactly -1 shows "???". The result fills the
                                        // CountHops format string.
                                        if (DistanceFromHiddenExodianBlade >= 0)
                                            toShow = DistanceFromHiddenExodianBlade.ToString();
                                        else if (DistanceFromHiddenExodianBlade < -1)
                                            toShow = ">" + (-DistanceFromHiddenExodianBlade);
                                        else
                                            toShow = "???";
                                        R.DrawDelayedGUITextAutosized(string.Format(Language.Current.GetValue("CountHops"), toShow),
                                                point.X - 3, point.Y - 16,
                                                1000, AnchorLocation.DownLeft,
                                                ColorMath.LightGreen, FontType.SmallInfo,
                                                DrawIn.ScreenUnits, -1);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
