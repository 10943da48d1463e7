/*
 * Draws the game's display layer: small HUD icons, the lobby galaxy, in-game shots and explosions,
 * ship-to-ship lines, the debug overlay and the minimap, and it manages zoom and the viewport. The
 * zoom field changes only through SetZoomInner, which clamps it between MaxZoom and Mat.One and
 * then calls RecalculateViewport. So every zoom path ends with the viewport rebuilt from the base
 * size set in InitializeDisplayVariablesFromDeviceDimensions, whether it is a keyboard step or a
 * target zoom that CheckZoom advances each frame. Render methods set the renderer scale through
 * ApplyZoomTransform or ApplyNoZoomTransform before they queue draws into layers. The networking
 * handlers at the end react to disconnects according to RunStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// This is the main singleton class for running the game!
/// </summary>
public partial class Game
{
    /// <summary>
    /// Loads only the icons that are still null, so calling this again is cheap. All icons use
    /// clamped wrapping.
    /// </summary>
    public void InitializeImages()
    {
        if ( metalImageSmall == null )
            metalImageSmall = GetGameImage( "MetalSmall", TextureWrapMode.Clamp );
        if ( aiLevelImageSmall == null )
            aiLevelImageSmall = GetGameImage( "AILevelSmall", TextureWrapMode.Clamp );
        if ( knowledgeImageSmall == null )
            knowledgeImageSmall = GetGameImage( "KnowledgeSmall", TextureWrapMode.Clamp );
        if ( hackingImageSmall == null )
            hackingImageSmall = GetGameImage( "HackingSmall", TextureWrapMode.Clamp );
        // If the array is missing or any of its three slots is null, the whole array is replaced
        // and all three images are loaded again, not just the missing one.
        if ( energyImages == null ||
             energyImages[0] == null ||
             energyImages[1] == null ||
             energyImages[2] == null )
        {
            energyImages = new GameImage[3];
            energyImages[0] = GetGameImage( "Energy1", TextureWrapMode.Clamp );
            energyImages[1] = GetGameImage( "Energy2", TextureWrapMode.Clamp );
            energyImages[2] = GetGameImage( "Energy3", TextureWrapMode.Clamp );
        }
        // Same all-or-nothing reload as the energy images, here over five slots loaded from the
        // GatherPoint resource folder.
        if ( gatherPointImages == null ||
             gatherPointImages[0] == null ||
             gatherPointImages[1] == null ||
             gatherPointImages[2] == null ||
             gatherPointImages[3] == null ||
             gatherPointImages[4] == null )
        {
            gatherPointImages = new GameImage[5];
            gatherPointImages[0] = GetGameImage( "Resources/GatherPoint/1", TextureWrapMode.Clamp );
            gatherPointImages[1] = GetGameImage( "Resources/GatherPoint/2", TextureWrapMode.Clamp );
            gatherPointImages[2] = GetGameImage( "Resources/GatherPoint/3", TextureWrapMode.Clamp );
            gatherPointImages[3] = GetGameImage( "Resources/GatherPoint/4", TextureWrapMode.Clamp );
            gatherPointImages[4] = GetGameImage( "Resources/GatherPoint/5", TextureWrapMode.Clamp );
        }
    }

    /// <summary>
    /// Queues two object lists into draw layers: first the shots and explosions list, then the
    /// other moving objects list. Both loops apply the same filter and layer choice.
    /// </summary>
    private void RenderOtherMoving()
    {
        // In wormhole-only visibility nothing from either list is drawn, and the zoom transform is
        // not applied either.
        if ( currentVisNonSim == FoWVisibilityType.WormholesOnly )
            return;
        ApplyZoomTransform();

        List<OtherObject> theOtherList = LocalCurrentPlanetNonSim.FgOtherShotsExplosions;
        DrawLayer layer;
        OtherObject otherObject;
        for ( int i = 0; i < theOtherList.Count; i++ )
        {
            otherObject = theOtherList[i];
            // Shots are dropped when the HideShots setting is on, or when visibility is anything
            // other than Normal.
            if ( otherObject.TypeData.IsShot &&
                 ( this.GameSettings.HideShots ||
                   currentVisNonSim != FoWVisibilityType.Normal ) )
                continue;
            //using explosions now
            if( otherObject.TypeData.IsExplosion)
            {
                // Explosions follow the same rule as shots, using the HideExplosions setting.
                if ( this.GameSettings.HideExplosions ||
                     currentVisNonSim != FoWVisibilityType.Normal )
                    continue;
                // The far-zoom and main layers are separate series, so the renderer's zoom state
                // picks which one each object joins.
                if ( renderer.IsFarZoom )
                    layer = DrawLayer.FarZoomExplosionsBySeries;
                else
                    layer = DrawLayer.MainExplosionsBySeries;
            }
            else
            {
                if ( renderer.IsFarZoom )
                    layer = DrawLayer.FarZoomOtherMovingBySeries;
                else
                    layer = DrawLayer.MainOtherMovingBySeries;
            }
            otherObject.DidRender = true; //no longer favor optimizing unseen objects, as can easily cause rendering bug for object controlled by AI, which has its own visibility
            otherObject.Render( renderer, layer );
        }


        // Same filter and layer choice as the loop above, applied to the planet's other moving
        // objects.
        theOtherList = LocalCurrentPlanetNonSim.FgOtherMoving;
        for ( int i = 0; i < theOtherList.Count; i++ )
        {
            otherObject = theOtherList[i];
            if ( otherObject.TypeData.IsShot &&
                 ( this.GameSettings.HideShots ||
                   currentVisNonSim != FoWVisibilityType.Normal ) )
                continue;
            //using explosions now
            if( otherObject.TypeData.IsExplosion )
            {
                if ( this.GameSettings.HideExplosions ||
                     currentVisNonSim != FoWVisibilityType.Normal )
                     continue;
                if(renderer.IsFarZoom)
                    layer = DrawLayer.FarZoomExplosionsBySeries;
                else
                    layer = DrawLayer.MainExplosionsBySeries;
            }
            else
            {
                if(renderer.IsFarZoom)
                    layer = DrawLayer.FarZoomOtherMovingBySeries;
                else
                    layer = DrawLayer.MainOtherMovingBySeries;
            }
            otherObject.DidRender = true; //no longer favor optimizing unseen objects, as can easily cause rendering bug for object controlled by AI, which has its own visibility
            otherObject.Render( renderer, layer );
        }

    }

    /// <summary>
    /// Walks every list in the array and lets each object draw its own lines, unless the visibility
    /// filter below rules it out.
    /// </summary>
    private void RenderShipToShipLines( List<ForegroundObject>[] fgObjects )
    {
        ApplyZoomTransform();
        List<ForegroundObject> theUnitList;
        for ( int j = 0; j < fgObjects.Length; j++ )
        {
            theUnitList = fgObjects[j];
            for ( int i = 0; i < theUnitList.Count; i++ )
            {
                ForegroundObject fgo = theUnitList[i];

                //determine whether we want to show the line at all

                //this is because for instance neither minor faction ships,
                //nor stationary stuff that did not just move there,
                //should have cargo exchange lines shown unless it's
                //ours
                if ( currentVisNonSim != FoWVisibilityType.Normal &&
                     !( Player.AreSameTeam( fgo.UnitData.PlayerNumber,
                                            Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) && fgo.ActionStatus != ActionStatus.MinorFaction ) &&
                     !( fgo.UnitData.MoveSpeed <= 0 &&
                        fgo.UnitData.Immutable.ShipType != ShipType.ShipModule &&
                        //this is the line for shipyard refitting or factory building
                        !( ( fgo.CurrentPlanet == null || fgo.ExistedSinceGameSecond > fgo.CurrentPlanet.LastScoutedGameSecond ) &&
                           ( fgo.ColdStoragePlanet == null || fgo.ExistedSinceGameSecond > fgo.ColdStoragePlanet.LastScoutedGameSecond ) ) ) )
                    continue;
                fgo.RenderShipToShipLines( renderer );
            }
        }
    }

    /// <summary>
    /// Draws the galaxy view shown in the lobby.
    /// </summary>
    public void DrawLobby()
    {
        // Nothing is drawn unless the lobby options window is due to be drawn this GUI frame.
        if ( !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame )
            return;
        // The IsRendering flag blocks a reentrant call while a draw is in progress. The finally
        // block clears it even if a render step throws.
        if ( IsRendering )
            return;
        IsRendering = true;
        try
        {
            // The order sets the stacking: the starfield first, then planets and links, then the
            // name labels last.
            RenderLobbyStarfield();
            RenderLobbyPlanets();
            RenderLobbyPlanetHoverText();
        }
        finally
        {
            IsRendering = false;
        }
    }

    /// <summary>
    /// Builds the label for each planet flagged to show galaxy text and queues it in screen units.
    /// As a side effect it records that planet as HoverPlanet.
    /// </summary>
    private void RenderLobbyPlanetHoverText()
    {
        //have to draw names above planets in a separate pass afterwards, because they are being drawn in the non-normalized sector at that point.
        ApplyNoZoomTransform();
        // If several non-obstacle planets are flagged, the last one in the planets list becomes
        // HoverPlanet. If none are flagged, HoverPlanet is reset to null.
        Planet planetToHover = null;
        foreach ( Planet planet in planets )
        {
            if ( planet.ShowGalaxyTextAbove &&
                 !planet.IsObstacle )
            {
                planetToHover = planet;

                // The bracket part appears only when there is a bonus ship or the hover path has
                // at least two planets. For a bonus ship named Raider and a three-planet path, the
                // label is the name, then " (Raider 2 ", then the Hops text and ")". A one-planet
                // path with no bonus gives the bare name.
                string text = planet.Name +
                    ( !( HoverPlanetPathNonSim.Count <= 1 && planet.StartingBonusShipType == ShipType.None ) ?
                ( " (" +
                ( planet.StartingBonusShipType != ShipType.None ?
                ShipTypeData.Dictionary[(int)planet.StartingBonusShipType].Name + ( HoverPlanetPathNonSim.Count > 1 ? " " : "" )
                : "" )
                + ( HoverPlanetPathNonSim.Count > 1 ? ( HoverPlanetPathNonSim.Count - 1 ) + " " + Language.Hops : "" )
                + ")" ) : "" );
                // The text is measured in the Normal font, though it is drawn in SmallInfo, and
                // that width is used only to keep the label clear of the lobby player window.
                int width = renderer.MeasureGUIText( text, FontType.Normal ).Width;
                int x = planet.DisplayOnly_EffectiveGalaxyLocationCenter.X;
                int y = planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y;
                // The anchor sits 30 units above the planet's center, and the label is anchored
                // from below.
                y -= 30;
                // If the label would run past the left edge of the lobby player panel, it is
                // shifted left so it ends at that edge. Then x is floored at 40 and y at 0.
                if ( x + width > LobbyPlayer.Instance.Bounds.x )
                    x = (int)Mathf.RoundToInt( LobbyPlayer.Instance.Bounds.x ) - width;
                if ( x < 40 )
                    x = 40;
                if ( y < 0 )
                    y = 0;
                if ( x < 0 )
                    x = 0;
                // The 10000 is the wrap width passed to the renderer, so in practice these labels
                // stay on one line.
                renderer.DrawDelayedGUITextAutosized( text,
                                             x,
                                             y,
                                             10000,
                                             AnchorLocation.Down,
                                             ColorMath.LightBlue,
                                             FontType.SmallInfo,
                                             DrawIn.ScreenUnits,
                                             6 );
            }
        }

        Instance.HoverPlanet = planetToHover;
    }

    /// <summary>
    /// Draws the lobby galaxy in layers: obstacles, the circles of all planets, then either the
    /// hover path or the hover planet's links, then the non-obstacle planets, then the link-count
    /// badges on starting positions. It returns how many non-obstacle planets were drawn.
    /// </summary>
    private int RenderLobbyPlanets()
    {
        int planetsRenderedSoFar = 0;

        //fill in the whole screen for the backgrounds
        ApplyNoZoomTransform();

        //render obstacles
        foreach ( Planet p in planets )
        {
            if ( p.IsObstacle )
                p.RenderGalaxyView( renderer, true );
        }

        foreach ( Planet p in planets )
        {
            p.RenderGalaxyViewCircle( renderer, true );
        }

        // When a hover path exists it takes priority over drawing the hover planet's own links.
        if ( HoverPlanetPathNonSim != null &&
             HoverPlanetPathNonSim.Count > 0 )
        {
            //validate that it's a valid path
            Planet lastWasValid = null;
            bool valid = true;
            // Every consecutive pair must have a link humans can see. One hidden hop stops the
            // check and suppresses the whole path line, rather than drawing only part of it.
            foreach ( Planet p in HoverPlanetPathNonSim )
            {
                if ( lastWasValid != null )
                {
                    if ( !lastWasValid.HumansCanSeeLinkTo( p ) )
                    {
                        valid = false;
                        break;
                    }
                }
                lastWasValid = p;
            }
            if ( valid )
            {
                lastWasValid = null;
                // The second pass draws one 4-unit segment per hop. A path of N planets gives N-1
                // segments.
                foreach ( Planet p in HoverPlanetPathNonSim )
                {
                    if ( lastWasValid != null )
                    {
                        renderer.DrawLineAngled( lastWasValid.DisplayOnly_EffectiveGalaxyLocationCenter.X, lastWasValid.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                                 p.DisplayOnly_EffectiveGalaxyLocationCenter.X, p.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                            4, ColorMath.HoverPlanetPath, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPathsBySeries );
                    }
                    lastWasValid = p;
                }
            }
        }
        else
        {
            Planet startingPlanet = null;
            // Records the first planet controlled by the player this process shows the UI for as
            // the current lobby planet.
            foreach ( Planet planet in planets )
            {
                if ( planet.ControllingPlayer == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                {
                    currentPlanetLobbyNonSim = planet;
                    break;
                }
            }
            if ( HoverPlanet != null &&
                 HoverPlanet.LinkedPlanets != null &&
                 ( HoverPlanet == startingPlanet || startingPlanet == null ) )
            {
                // Draws a 3-unit line from the hover planet to each linked planet, skipping links
                // humans cannot see.
                foreach ( Planet linked in HoverPlanet.LinkedPlanets )
                {
                    if ( HoverPlanet.HumansCanSeeLinkTo( linked ) )
                    {
                        renderer.DrawLineAngled( HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                                 linked.DisplayOnly_EffectiveGalaxyLocationCenter.X, linked.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                            3, ColorMath.HoverPlanetAdjacent, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPathsBySeries );
                    }
                }
            }
        }
        // Non-obstacle planets are drawn after the lines so they sit on top of them. Only these
        // planets are counted toward the return value.
        foreach ( Planet p in planets )
        {
            if ( !p.IsObstacle )
            {
                p.RenderGalaxyView( renderer, true );
                planetsRenderedSoFar++;
            }
        }

        //have to draw names above planets in a separate pass afterwards, because they are being drawn in the non-normalized sector at that point.
        ApplyNoZoomTransform();
        foreach ( Planet p in planets )
        {
            if ( p.IsValidStartingPosition )
            {
                if ( p.LinkedPlanets != null )
                {
                    // Offroad links are left out of the count. The badge color then grades the
                    // total: 0 to 2 is light green, 3 is light blue, 4 or 5 is light orange, and 6
                    // or more is light red.
                    int filteredSize=0;
                    for ( int i=0;i<p.LinkedPlanets.Count;i++ )
                        if ( !p.LinkedPlanets[i].IsOffroad )
                            filteredSize++;

                    // The badge is offset 8 right and 10 down from the planet center and anchored
                    // at its lower-left corner.
                    renderer.DrawDelayedGUITextAutosized( "x" + filteredSize,
                                                p.DisplayOnly_EffectiveGalaxyLocationCenter.X + 8,
                                                p.DisplayOnly_EffectiveGalaxyLocationCenter.Y + 10,
                                                10000,
                                                AnchorLocation.DownLeft,
                                                filteredSize <= 2 ? ColorMath.LightGreen : ( filteredSize <= 3 ? ColorMath.LightBlue : ( filteredSize <= 5 ? ColorMath.LightOrange : ColorMath.LightRed ) ),
                                                FontType.TinyBold,
                                                DrawIn.ScreenUnits,
                                                6 );
                }
            }
        }

        return planetsRenderedSoFar;
    }

    private void RenderLobbyStarfield()
    {
        ApplyNoZoomTransform();
        Starfield.RenderGalaxyView( renderer, true );
    }

    /// <summary>
    /// Rebuilds the debug overlay text at most once every 200 ms of wall-clock time. Calls in
    /// between redraw the cached lastDebugText unchanged.
    /// </summary>
    private void DrawDebugText()
    {
        if ( ( System.DateTime.Now - this.lastDebugTextTime ).TotalMilliseconds < 200.0 )
        {
            // The text goes just right of the alerts window when that window is shown, otherwise
            // below the resource window. The wrap width is whatever screen width is left to the
            // right of that x position.
            if ( lastDebugText != "" )
                renderer.DrawDelayedGUITextAutosized( lastDebugText, Mathf.RoundToInt( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.xMax + 16f : ResourceWindow.Instance.Bounds.x ), Mathf.RoundToInt( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.y : ResourceWindow.Instance.Bounds.yMax + 16f ), Mathf.FloorToInt( this.ActualWidth - ( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.xMax + 16f : ResourceWindow.Instance.Bounds.x ) ), AnchorLocation.DownLeft, ColorMath.LightGray, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
            return;
        }
        // The timestamp is reset before the rebuild, so the next 200 ms window starts now.
        this.lastDebugTextTime = System.DateTime.Now;
        // Pending debug text is promoted only while the game is running. If the game is paused, it
        // waits in NextDebugText.
        if ( NextDebugText != "" &&
             this.RunStatus == RunStatus.Running )
        {
            DebugText = NextDebugText;
            NextDebugText = "";
        }
        this.lastDebugText = DebugText;
        // The full stats block and the network performance block exclusive: when DebugOutputOn is
        // set, the network block is never appended.
        if ( this.DebugOutputOn )
        {
            int countLiveImages, countInactiveImages, countCustomImages, countPermanentImages;
            // Gets four image counts in a single call, which are then shown together on one line
            // below.
            GameImage.CountImagesInUnmanagedMemory( out countLiveImages, out countInactiveImages, out countCustomImages, out countPermanentImages );

            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine( "------------- COMMANDS -----------------" );
            sb.Append( "Commands Issued / Redundant / AI: " ).Append(
                CommandSentCount.ToString( "#,##0" ) ).Append( " / " ).Append(
                RedundantCommandCount.ToString( "#,##0" ) ).Append( " / " ).AppendLine(
                AICommandSentCount.ToString( "#,##0" ) );
            sb.Append( "Turn / Processing Turn (Cycle) / GameSecond: " ).Append(
                ( Turn ).ToString( "#,##0" ) ).Append( " / " ).Append(
                ( ProcessingTurn ).ToString( "#,##0" ) ).Append( " (" ).Append(
                ProcessCycle ).Append( ") / " ).AppendLine(
                ( GameSecond ).ToString( "#,##0" ) );
            sb.Append( "Cycles Per Turn / Second / Perf Profile: " ).Append(
                CurrentCyclesPerTurn ).Append( " / " ).Append(
                Options.Performance.CyclesPerSecond.ToString() ).Append( " / " ).AppendLine(
                Options.Performance.Text );
            sb.AppendLine( "------------- GAME SPEED -----------------" );
            sb.Append( "FPS: " ).Append( AverageFramesPerSecond.ToString( "0.0" ) ).Append(
                "Game vs Realtime Speed: " ).Append(
                this.Options.Performance.currentRunScale.ToString( "0" ) ).Append( "% Delta Time: " ).Append(
                this.GameDeltaTime.ToString( "0.0000" ) ).Append( " Direct Draws: " ).Append(
                ( DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount ).ToString() ).Append( " Direct Texture Swaps: " ).AppendLine(
                DelayedRenderer.LastDirect_MaterialSetCount.ToString() );
            // GetTotalMemory is called with false, so reading it does not force a collection.
            sb.Append( "Managed Memory: " ).Append(
                System.GC.GetTotalMemory( false ).ToString( "#,##0" ) ).Append( " / Max Gen: " ).Append(
                System.GC.MaxGeneration.ToString() ).Append( " / Collect0: " ).Append(
                System.GC.CollectionCount( 0 ).ToString() ).Append( " / CollectMax: " ).AppendLine(
                System.GC.CollectionCount( System.GC.MaxGeneration ).ToString() );
            sb.Append( "Active Images In Unmanaged Mem: " ).Append(
                countLiveImages.ToString( "#,##0" ) ).Append( " / Inactive: " ).Append(
                countInactiveImages.ToString( "#,##0" ) ).Append( " / Custom: " ).Append(
                countCustomImages.ToString( "#,##0" ) ).Append( " / Permanent: " ).AppendLine(
                countPermanentImages.ToString( "#,##0" ) );
            sb.Append( "Last Process/Render MS: " ).Append(
                LastProcessCycleMS ).Append( "/" ).AppendLine(
                LastRenderMS.ToString() );
            sb.Append( "Last Turn Avg Process/Render MS: " ).Append(
                AvgTurnProcessCycleMS ).Append( "/" ).AppendLine(
                AvgTurnRenderMS.ToString() );
            sb.Append( "Max Process/Render MS: " ).Append(
                MaxProcessCycleMS ).Append( "(" ).Append(
                MaxProcessCycleCycle ).Append( ")/" ).AppendLine(
                MaxRenderMS.ToString() );
            // This line appears only after some calls have been skipped while the application
            // lacked focus.
            if ( NumberSkippedCallsWhileApplicationDoesNotHaveFocus > 0 )
                sb.Append( "Skipped Frames While Application Did Not Have Focus: " ).AppendLine(
                    NumberSkippedCallsWhileApplicationDoesNotHaveFocus.ToString( "#,##0" ) );
            sb.Append( "Last Turn Part/Full MS (Max): " ).Append(
                LastTurnPartMS ).Append( "/" ).Append(
                LastTurnFullMS.ToString() ).Append( "(" ).Append(
                MaxTurnPartMS ).Append( "/" ).Append(
                MaxTurnFullMS.ToString() ).AppendLine( ")" );
            sb.AppendLine( "------------- MISC STATS -----------------" );
            sb.Append( "Total Ships In Game: " ).AppendLine(
                GlobalShipCount.ToString( "#,##0" ) );
            sb.Append( "AI Guard / Spec F. / Free / Train / Mov. Train / Cold Store: " ).Append(
                NumberAIGuardingShips.ToString( "#,##0" ) ).Append( " / " ).Append(
                NumberAISpecialForcesShips.ToString( "#,##0" ) ).Append( " / " ).Append(
                NumberAIFreeShips.ToString( "#,##0" ) ).Append( " / " ).Append(
                NumberAIAstroTrains.ToString( "#,##0" ) ).Append( " / " ).Append(
                NumberAIAstroTrainsMoving.ToString( "#,##0" ) ).Append( " / " ).AppendLine(
                NumberAIColdStorageShips.ToString( "#,##0" ) );
            sb.Append( "Total Other Moving Objects In Game: " ).AppendLine(
                NumberOtherMovingObjects.ToString( "#,##0" ) );
            sb.Append( "Total Collisions / Skipped Collisions: " ).Append(
                CollisionsSoFar.ToString( "#,##0" ) ).Append( " / " ).AppendLine(
                NumberOutstandingCollisions.ToString( "#,##0" ) );
            // The third value is how many game seconds have passed since the last full AI sync.
            sb.Append( "Host? / AI Running? / Full AI Sync (Game Secs Ago): " ).Append(
                IsGameHostNonSim ).Append( " / " ).Append(
                AILoop.Instance.IsAIRunning.ToString() ).Append( " / " ).AppendLine(
                ( GameSecond - LastFullAISyncGameSecond ).ToString() );
            sb.Append( "Messages (Unit Updates) Queued For AI ( Main / AI Thread ) : " ).Append(
                AILoop.Instance.QueuedCommands.Count.ToString( "#,##0" ) ).Append( " (" ).Append(
                AILoop.Instance.QueuedUnitUpdates.Count.ToString( "#,##0" ) ).Append( ") / " ).Append(
                AILoop.Instance.AIThreadQueuedCommandCount.ToString( "#,##0" ) ).Append( " (" ).Append(
                AILoop.Instance.AIThreadQueuedUnitUpdateCount.ToString( "#,##0" ) ).AppendLine( ")" );
            sb.Append( "Reusable New/Reused Objects : " ).Append(
                DatabaseContent.NewReusableObjects.ToString( "#,##0" ) ).Append( " / " ).AppendLine(
                DatabaseContent.ReusedObjects.ToString( "#,##0" ) );
            sb.Append( "Starfield Seed / Cur Zoom: " ).Append(
                Starfield.LastStarfieldSeed ).Append( " / " ).AppendLine(
                Zoom.ToDoubleNonSim().ToString( "0.0##" ) );
            sb.Append( "Current Music Track / Number Disk Threads : " ).Append(
                currentMusic == null ? "None" : currentMusic.PartialFilename ).Append( " / " ).AppendLine(
                Instance.inProgressWWWCount.ToString() );

            sb.Append( "Screen / Viewport : " ).Append(
                ActualWidth ).Append( "x" ).Append(
                ActualHeight ).Append( "x" ).Append(
                ViewportWidth ).Append( "x" ).Append(
                ViewportHeight ).AppendLine();

            // Planet details are appended only when a current local planet is set. Previous hacks
            // are listed comma-separated in stored order.
            if ( Instance.LocalCurrentPlanetNonSim != null )
            {
                Planet planet = Instance.LocalCurrentPlanetNonSim;
                sb.Append( "Planet: Subcommander: " ).Append(
                    planet.SubcommanderType.ToString() );
                if ( planet.PreviouslyPerformedHackingTypes.Count > 0 )
                {
                    sb.Append( " previous_hacks:" );
                    for ( int i = 0; i < planet.PreviouslyPerformedHackingTypes.Count; i++ )
                    {
                        if ( i > 0 )
                            sb.Append( "," );
                        sb.Append( planet.PreviouslyPerformedHackingTypes[i].ToString() );
                    }
                }
                sb.AppendLine();
            }

            // The stats are appended after the promoted DebugText, so any custom debug message
            // stays at the top.
            this.lastDebugText += sb.ToString();
        }
        else if ( this.NetworkOutputOn )
        {
            // Shows client and server performance strings one after the other, each under a
            // banner.
            this.lastDebugText += "\n\n**************CLIENT**************\n" +
                NetworkClientWrapper.Instance.GetPerformanceString() +
                "\n**************SERVER**************\n" +
                NetworkServerWrapper.Instance.GetPerformanceString();
        }

        // draw debug text
        if ( lastDebugText != "" )
            renderer.DrawDelayedGUITextAutosized( lastDebugText, Mathf.RoundToInt( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.xMax + 16f : ResourceWindow.Instance.Bounds.x ), Mathf.RoundToInt( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.y : ResourceWindow.Instance.Bounds.yMax + 16f ), Mathf.FloorToInt( this.ActualWidth - ( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame ? AlertsWindow.Instance.Bounds.xMax + 16f : ResourceWindow.Instance.Bounds.x ) ), AnchorLocation.DownLeft, ColorMath.LightGray, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
    }

    /// <summary>
    /// The minimap is created on first call even when the HUD is disabled, but it is rendered only
    /// while the HUD is enabled.
    /// </summary>
    private void DrawMinimap()
    {
        if ( miniMap == null )
            miniMap = new MiniMap();

        if ( !IsHUDEnabled )
            return;
        IsDrawingMinimap = true;

        // The override is cleared every frame. It is set to the hovered planet only while the
        // PreviewPlanet key is held in galaxy view, so releasing the key ends the preview on the
        // next frame.
        miniMap.OverridePlanet = null;

        if ( Instance.ActiveKeyBinds[(int)KeyBind.PreviewPlanet] )
        {
            if ( Instance.ShowGalaxyView )
            {
                miniMap.OverridePlanet = Instance.HoverPlanet;
            }
        }
        miniMap.Render( renderer );
    }

    /// <summary>
    /// Current X upper left of the viewbox, in zoom coordinates, after adjusting for the centerX
    /// </summary>
    public int ViewportX { get { return viewportX; } }
    /// <summary>
    /// Current Y upper left of the viewbox, in zoom coordinates, after adjusting for the centerY
    /// </summary>
    public int ViewportY { get { return viewportY; } }
    /// <summary>
    /// Current width of the viewbox, in zoom coordinates, after adjusting for the centerX
    /// </summary>
    public int ViewportWidth { get { return viewportWidth; } }
    /// <summary>
    /// Current height of the viewbox, in zoom coordinates, after adjusting for the centerX
    /// </summary>
    public int ViewportHeight { get { return viewportHeight; } }

    /// <summary>
    /// The unzoomed viewport size, set from the device size in SetViewportSize. RecalculateViewport
    /// divides these values by zoom to get the visible width and height.
    /// </summary>
    public int ViewportBaseWidth { get { return viewportBaseWidth; } }
    public int ViewportBaseHeight { get { return viewportBaseHeight; } }

    /// <summary>
    /// The center of camera movement, not really what is viewable
    /// </summary>
    public int ViewportCenterX { get { return viewportCenterX; } }
    /// <summary>
    /// The center of camera movement, not really what is viewable
    /// </summary>
    public int ViewportCenterY { get { return viewportCenterY; } }

    /// <summary>
    /// The current zoom level. Smaller values are farther out and show more, because the viewport
    /// size is the base size divided by zoom. SetZoomInner keeps it between MaxZoom and Mat.One.
    /// </summary>
    public FInt Zoom
    {
        get
        {
            return zoom;
        }
    }

    /// <summary>
    /// While a target zoom is under way in the same direction as the request, this returns the
    /// pending target, so repeated zoom steps build on where zooming will end rather than where it
    /// is now. In every other case it returns the current zoom.
    /// </summary>
    public FInt GetEffectiveAdditiveZoom( bool IsForZoomIn )
    {
        if ( isTargetZooming )
        {
            // This compares (Zoom < targetZoom) with IsForZoomIn: a zoom-in request matches an
            // ongoing zoom in, and a zoom-out request matches an ongoing zoom out.
            if ( Zoom < targetZoom == IsForZoomIn )
                return targetZoom;
            else
                return zoom;
        }
        else
            return zoom;
    }

    /// <summary>
    /// Either applies the zoom at once or stores a target that CheckZoom then approaches each frame
    /// at Speed.
    /// </summary>
    public void SetZoomWithSpeed( FInt value, bool GoImmediately, bool CenterZoom, FInt Speed )
    {
        // The mouse position is taken now so that CheckZoom can later keep the world point under
        // this screen point fixed during a non-centered target zoom.
        nonCenterZoomScreenPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
        if ( GoImmediately )
        {
            // An immediate zoom cancels any target zoom still under way.
            targetZoom = Mat.Zero;
            targetZoomSpeed = Mat.Zero;
            isTargetZooming = false;
            isCenterZooming = true;
            SetZoomInner( value );
        }
        else
        {
            targetZoom = value;
            targetZoomSpeed = Speed;
            isTargetZooming = true;
            isCenterZooming = CenterZoom;
        }
    }

    /// <summary>
    /// The only place that writes zoom in this code. It flags a redraw only when the value actually
    /// changes, clamps to [MaxZoom, Mat.One], and always rebuilds the viewport.
    /// </summary>
    private void SetZoomInner( FInt value )
    {
        if ( zoom != value )
            IsThereAnyReasonToDrawAFrameRightNow = true;
        zoom = value;
        if ( zoom > Mat.One )
            zoom = Mat.One;
        if ( zoom < MaxZoom )
            zoom = MaxZoom;
        RecalculateViewport();
    }

    #region Zoom Bindings
    /// <summary>
    /// Runs once per frame. Held smooth-zoom keys take priority and cancel any target zoom;
    /// otherwise an active target zoom is advanced. Both paths add frame time into a shared
    /// accumulator and act only after at least 0.032 seconds have built up.
    /// </summary>
    public void CheckZoom()
    {
        //Zoom in with numpad will either be centered, or your cursor, depending on the options setting
        //Zoom out with numpad is always centered

        bool numberPadUp = ActiveKeyBinds[(int)KeyBind.SmoothZoomIn],
             numberPadDown = ActiveKeyBinds[(int)KeyBind.SmoothZoomOut];

        if ( numberPadUp || numberPadDown )
        {
            targetZoom = Mat.Zero;
            targetZoomSpeed = Mat.Zero;
            isTargetZooming = false;

            // Shift doubles the keyboard zoom speed. ReverseZoomSpeed flips this, so the doubled
            // speed applies when Shift is not held.
            FInt speed = GameSettings.KeyboardDirectZoomSpeed;
            
            if(GameSettings.ReverseZoomSpeed)
            {//Holding down shift doubles the speed
                if(!ActiveKeyBinds[(int)KeyBind.Shift])
                    speed*=2;
            }
            else
            {//Holding down shift doubles the speed
                if(ActiveKeyBinds[(int)KeyBind.Shift])
                    speed*=2;
            }

            //slower when zoomed in
            if ( zoom < FInt.FromParts( 0, 500 ) )
                speed *= zoom / FInt.FromParts( 0, 500 );

            //the actual amount we are increasing by is based on speed and amount of game time elapsed this frame
            accumulatedCheckZoomTicks += RealControlsDeltaTime;
            // With a real delta of 0.016 s per frame, the first frame adds up to 0.016 and
            // returns. The second reaches 0.032 and applies speed × 0.032 as one step.
            if ( accumulatedCheckZoomTicks < 0.032f )
                return;
            speed = FInt.CreateFromDoubleNonSim( speed.ToDoubleNonSim() * accumulatedCheckZoomTicks );
            // If the scaled step rounds to zero or less, the method returns without resetting the
            // accumulator, so frame time keeps adding up until a step becomes nonzero.
            if ( speed.RawValue <= 0 )
                return;
            accumulatedCheckZoomTicks = 0;

            if ( numberPadUp )
            {
                // Cursor anchoring: the world point under the cursor is sampled before and after
                // the zoom change, and the center moves by the difference. For example, if X was
                // 1000 before and 1200 after, the center moves by −200, so 1000 is back under the
                // cursor.
                ZenmevelPoint beforePoint = Instance.PointFromCursor( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );
                FInt newZoomMod = Zoom + speed;
                SetZoomInner( newZoomMod );
                if ( GameSettings.ZoomInHotkeysCenterOnCursor && !ActiveKeyBinds[(int)KeyBind.ZoomLockCursorPosition] )
                {
                    ZenmevelPoint afterPoint = Instance.PointFromCursor( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );
                    int newViewCenterX = ViewportCenterX + ( beforePoint.X - afterPoint.X ),
                        newViewCenterY = ViewportCenterY + ( beforePoint.Y - afterPoint.Y );
                    SetViewportCenter( newViewCenterX, newViewCenterY );
                }
            }
            else
            {
                // Zooming out with the keys is always centered and never moves the viewport
                // center.
                FInt newZoomMod = Zoom - speed;
                SetZoomInner( newZoomMod );
            }
        }
        else if ( isTargetZooming )
        {
            FInt adjustedSpeed = targetZoomSpeed;
            //slower when zoomed in
            if ( zoom < FInt.FromParts( 0, 500 ) )
                adjustedSpeed *= zoom / FInt.FromParts( 0, 500 );
            accumulatedCheckZoomTicks += RealFullDeltaTime; //MUST be real, not game time, because time already marches on in pause mode
            if ( accumulatedCheckZoomTicks < 0.032f )
                return;
            adjustedSpeed = FInt.CreateFromDoubleNonSim( adjustedSpeed.ToDoubleNonSim() * accumulatedCheckZoomTicks );
            if ( adjustedSpeed.RawValue <= 0 )
                return;
            accumulatedCheckZoomTicks = 0;

            if ( Zoom < targetZoom )
            {
                ZenmevelPoint beforePoint = Instance.PointFromCursor( nonCenterZoomScreenPoint );
                FInt newZoomMod = Zoom + adjustedSpeed;
                // The step is capped at the target, and reaching the target ends target zooming.
                if ( newZoomMod >= targetZoom )
                    newZoomMod = targetZoom;
                SetZoomInner( newZoomMod );
                if ( newZoomMod >= targetZoom )
                {
                    targetZoom = Mat.Zero;
                    targetZoomSpeed = Mat.Zero;
                    isTargetZooming = false;
                }
                // Uses the screen point saved in SetZoomWithSpeed rather than the live mouse, so
                // the anchor stays put even if the mouse moves during the zoom.
                if ( !isCenterZooming && !ActiveKeyBinds[(int)KeyBind.ZoomLockCursorPosition] )
                {
                    ZenmevelPoint afterPoint = Instance.PointFromCursor( nonCenterZoomScreenPoint );
                    int newViewCenterX = ViewportCenterX + ( beforePoint.X - afterPoint.X ),
                        newViewCenterY = ViewportCenterY + ( beforePoint.Y - afterPoint.Y );
                    SetViewportCenter( newViewCenterX, newViewCenterY );
                }
            }
            else
            {
                FInt newZoomMod = Zoom - adjustedSpeed;
                // A target zoom outward is always centered, and this flag remains set after the
                // zoom-out ends.
                isCenterZooming = true;
                SetZoomInner( newZoomMod );
                // If the step overshoots below the target, zoom snaps back to exactly the target
                // before target zooming ends.
                if ( Zoom <= targetZoom )
                {
                    SetZoomInner( targetZoom );
                    targetZoom = Mat.Zero;
                    targetZoomSpeed = Mat.Zero;
                    isTargetZooming = false;
                }
            }
        }
     
    }
    #endregion
    /// <summary>
    /// Helper to avoid null checks
    /// </summary>
    public bool GetIsFarZoom()
    {
        // Returns false when no settings are loaded yet, so callers can use it before setup.
        if ( Instance.GameSettings == null )
            return false;

        return Zoom < Instance.GameSettings.ShowIconsAtLevel;
    }

    /// <summary>
    /// Flags a redraw only when the center actually moves, but always recalculates, so a changed
    /// zoom or base size is picked up too.
    /// </summary>
    public void SetViewportCenter( int CenterX, int CenterY )
    {
        if ( viewportCenterX != CenterX ||
             viewportCenterY != CenterY )
            IsThereAnyReasonToDrawAFrameRightNow = true;
        viewportCenterX = CenterX;
        viewportCenterY = CenterY;
        RecalculateViewport();
    }

    /// <summary>
    /// Looks only at non-obstacle planets and switches to the first one with this number. Passing X
    /// and Y both zero leaves the viewport center wherever SetPlanet placed it.
    /// </summary>
    public void GoToPlanet( int PlanetNumber, int X, int Y )
    {
        foreach ( Planet p in Instance.planets )
        {
            if ( p.IsObstacle )
                continue;
            if ( p.PlanetNumber == PlanetNumber )
            {
                Instance.SetPlanet( p, false, true );
                if ( X != 0 || Y != 0 )
                    Instance.SetViewportCenter( X, Y );
                break;
            }
        }
    }


    //takes the basic viewport size and zoom, generates new viewport values, also adjusting the center
    public void RecalculateViewport()
    {
        // The visible size is the base size divided by zoom. For example, a 1920 base width at
        // zoom 0.5 gives a 3840-unit-wide viewport.
        float workingZoom = zoom.ToFloatNonSim();
        
        viewportWidth = Mathf.RoundToInt( viewportBaseWidth / workingZoom );
        viewportHeight = Mathf.RoundToInt( viewportBaseHeight / workingZoom );

        // The rectangle is centered on the center as it stands on entry, with half the width and
        // height on each side.
        ZenmevelRectangle newRect = ZenmevelRectangle.Create( viewportCenterX - viewportWidth / 2,
                                           viewportCenterY - viewportHeight / 2,
                                           viewportWidth,
                                           viewportHeight );

        //Don't allow viewing outside the area
        int universeSize = 20000000;
        // The center is kept within ±20,000,000 units. A viewport wider than the whole span is
        // pinned so its left edge sits at −20,000,000. Otherwise an edge that crosses either bound
        // pushes the center back inside.
        if ( newRect.Width > universeSize + universeSize )
            viewportCenterX = -universeSize + newRect.Width / 2;
        else
        {
            if ( newRect.Left < -universeSize )
                viewportCenterX = -universeSize + newRect.Width / 2;
            if ( newRect.Right > universeSize )
                viewportCenterX = universeSize - newRect.Width / 2;
        }
        if ( newRect.Height > universeSize + universeSize )
            viewportCenterY = -universeSize + newRect.Height / 2;
        else
        {
            if ( newRect.Top < -universeSize )
                viewportCenterY = -universeSize + newRect.Height / 2;
            if ( newRect.Bottom > universeSize )
                viewportCenterY = universeSize - newRect.Height / 2;
        }

        // The stored upper-left corner comes from the rectangle built before the center was
        // clamped.
        viewportX = newRect.X;
        viewportY = newRect.Y;
    }

    #region Misc Scaling Properties

    /// <summary>
    /// In galaxy view this leaves the renderer's current scale as it is. Scaling is enabled only
    /// when zoomed out below Mat.One, so at full zoom-in drawing is unscaled.
    /// </summary>
    public void ApplyZoomTransform()
    {
        if ( Instance.ShowGalaxyView )
            return;
        renderer.UseRenderScale = zoom < Mat.One;
        renderer.RenderScale = zoom.ToFloatNonSim();
    }

    /// <summary>
    /// Turns scaling off for screen-unit drawing but still stores the current zoom as RenderScale.
    /// </summary>
    public void ApplyNoZoomTransform()
    {
        renderer.UseRenderScale = false;
        renderer.RenderScale = zoom.ToFloatNonSim();
    }
    #endregion

    /// <summary>
    /// Derives the scale factors from the current screen size against a reference of MIN_WIDTH by
    /// 768. For example, an actual height of 1536 gives HeightScaleF = 768/1536 = 0.5. It returns
    /// early while either dimension is zero, which also avoids dividing by zero.
    /// </summary>
    public void InitializeDisplayVariablesFromDeviceDimensions()
    {
        if ( ActualWidth == 0 || ActualHeight == 0 )
            return;

        if ( ActualWidth != Game.MIN_WIDTH ||
             ActualHeight != 768 )
        {
            this.WidthScale = (FInt)Game.MIN_WIDTH / (FInt)ActualWidth;
            this.WidthScaleF = (FInt)Game.MIN_WIDTH / (FInt)ActualWidth;
            this.HeightScaleF = (FInt)768 / (FInt)ActualHeight;
        }
        else
        {
            this.WidthScale = Mat.One;
            this.WidthScaleF = Mat.One;
            this.HeightScaleF = Mat.One;
        }

        // The galaxy factors take 20 off the width and 90 off the height before dividing.
        this.WidthScaleFGalaxy = (FInt)Game.MIN_WIDTH / (FInt)( ActualWidth - 20 );
        this.HeightScaleFGalaxy = (FInt)768 / (FInt)( ActualHeight - 90 );

        // This gives about the x position of the lobby player window, rounded down. With a width
        // of 1600 and Bounds.x of 1200.4, it is 1600 − ceil(399.6) = 1200. The height is worked
        // out the same way from the lobby options window.
        int lobbyWidth = ActualWidth - Mathf.CeilToInt( ActualWidth - LobbyPlayer.Instance.Bounds.x );
        int lobbyHeight = ActualHeight - Mathf.CeilToInt( ActualHeight - LobbyOptions.Instance.Bounds.y );

        // If either window is not placed yet and the result is zero or negative, the reference
        // size is used so the divisions below stay positive.
        if ( lobbyWidth <= 0 )
            lobbyWidth = Game.MIN_WIDTH;
        if ( lobbyHeight <= 0 )
            lobbyHeight = 768;
        this.WidthScaleFGalaxyLobby = (FInt)Game.MIN_WIDTH / (FInt)lobbyWidth;
        this.HeightScaleFGalaxyLobby = (FInt)768 / (FInt)( lobbyHeight - 10 );//10 extra to buffer a bit of the border's gap, otherwise in browser people get clicks from just below the window until like 755

        SetViewportSize( ActualWidth, ActualHeight );
    }



    /// <summary>
    /// Stores only the unzoomed base size. The zoomed viewport is not recomputed until
    /// RecalculateViewport runs.
    /// </summary>
    private void SetViewportSize( int Width, int Height )
    {
        viewportBaseHeight = Height;
        viewportBaseWidth = Width;
    }

    #region Notifying Of Actual Screen Dimensions

    public void DoNetworkHandling()
    {
    }
    #endregion


    #region Networking


    /// <summary>
    /// Any negative player number is ignored in every state.
    /// </summary>
    public void ServerHasDisconnectedClient( int PlayerNumber, int ConnectionIndex )
    {
        switch ( RunStatus )
        {
            // Before the game starts, the slot is reset and an update for that player is sent out,
            // so the lobby shows the seat as free.
            case RunStatus.GameStart:
                if ( PlayerNumber < 0 )
                    return;
                Player p = players[PlayerNumber];
                p.Reset( true );
                SendPlayerUpdate( PlayerNumber, -1, true );
                break;
            // During play, a disconnect does not change the player record here.
            case RunStatus.Running:
            case RunStatus.Paused:
                break;
            // In any other state players[PlayerNumber] is indexed with the same negative check done
            // for GameStart.
            default:
                if ( PlayerNumber >= 0 )
                    players[PlayerNumber].IsConnected = false;
                break;
        }
    }

    public string GetPlayerName( int PlayerNumber )
    {
        return players[PlayerNumber].Name;
    }

    /// <summary>
    /// Marks the client as disconnected and decides whether to return to the main menu. A
    /// disconnect always does so before the game starts. During play it does so only if the game
    /// loop is frozen or the consecutive turn count is zero or below.
    /// </summary>
    public void ClientDisconnectedFromServer( string Message )
    {
        DisconnectedFromServer = true;
        bool OnMainMenu = false;
        switch ( RunStatus )
        {
            case RunStatus.GameStart:
                OnMainMenu = true;
                break;
            case RunStatus.Running:
            case RunStatus.Paused:
                //this actually can't happen because the connections will pause in game sync as part of the server construct (as I recall), so
                //the game will freeze, as that should stop all connections
                if(FreezeGameLoop || ConsecutiveTurnCount <= 0)
                    OnMainMenu = true;
                break;
        }

        if(OnMainMenu)
        {
            // The teardown order is: shut down the network client, unfreeze the loop, clear the
            // game, hide windows, force the main menu to show, and then show the localized failure
            // popup with the given message added on its own line.
            NetworkClientWrapper.Instance.ShutDown(false);
            this.FreezeGameLoop = false;
            ClearEntireGame( true, true );
            HideAllWindows();
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true; //make sure this went back to main menu
            Instance.ShowModelessPopup( Language.Current.GetValue( "ConnectionFailedT" ), Language.Current.GetValue( "ConnectionFailed1" ) + "\n" + Message );
        }
    }
    #endregion
}
