/*
 * Draws a minimap of one planet over the center of the screen and turns mouse presses on it into
 * viewport moves and move commands. Render picks the planet, caches unit blips in three
 * dictionaries keyed by screen position, and rebuilds them when the planet or display mode changes
 * or after enough frames have passed. It then draws its layers in order: backdrop, range circles,
 * resources, harvester blips, friendly blips, enemy blips, wormholes, flares and the view box. The
 * minimap maps half the smaller screen dimension to 80000 world units, and Render,
 * CheckForMouseEvent and SimulateMinimapClickFromScreenClick all use that same scale.
 * CheckForMouseEvent acts only after Render has set DrewMiniMapLastFrame.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniMap
{
    /// <summary>
    /// A value of -1 marks a minor-faction unit and is drawn in white. Because the key is a screen
    /// pixel, units that land on the same pixel share one entry, and the last one written wins.
    /// </summary>
    private Dictionary<ZenmevelPoint, int> friendlyPoints; // <--- int is player number
    /// <summary>
    /// Only friendly units of the three metal harvester types go here, each with the metal blip
    /// image and its owner's player number for tinting.
    /// </summary>
    private Dictionary<ZenmevelPoint, ResourceData> friendlyResourcePoints; // needed to include metal harvesters along with the resource capsules
    private struct ResourceData
    {
        public int PlayerNumber;
        public GameImage Image;
    }
    /// <summary>
    /// Filled only with non-cloaked enemy units that passed the fog checks while friendlies were in
    /// range. As in friendlyPoints, -1 marks a minor faction.
    /// </summary>
    private Dictionary<ZenmevelPoint, int> enemyPoints; // <--- int is player number

    /// <summary>
    /// Each Render adds a fixed step to this angle and wraps it to zero past two pi. All wormhole
    /// icons use it as their shared spin angle.
    /// </summary>
    private FInt WormholeRotation = Mat.Zero;

    private GameImage miniMapArrowImage = null;
    private GameImage miniMapBlipImage = null;
    private GameImage miniMapBlipMetalImage = null;
    private GameImage miniMapFlareImage = null;
    private GameImage miniMapFlareBorderImage = null;
    private GameImage miniMapWormholeImage = null;
    private GameImage miniMapWormholeActiveImage = null;

    /// <summary>
    /// These fields hold the button state from the previous call. A held left button recenters the
    /// view only when the pointer moves, and a right press sends one move command per press.
    /// </summary>
    bool CheckForMouseEvent_LastWasLeftDown = false;
    ZenmevelPoint CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0, 0);
    bool CheckForMouseEvent_LastWasRightDown = false;

    //
    // Optimization to try and reduce iterating over full list each frame.
    //--------------------------------------------------------------------
    Planet LastRenderedPlanet = null;
    /// <summary>
    /// Counts Render calls since the caches were last rebuilt. When it exceeds
    /// Options.Performance.CyclesPerSecond, the next frame rebuilds.
    /// </summary>
    int NumberCalculationsSkipped = 0;
    /// <summary>
    /// Holds the display mode the cached points were built for. A different mode on the next frame
    /// forces a rebuild.
    /// </summary>
    MiniMapDisplayMode lastMiniMapDisplayMode = MiniMapDisplayMode.Normal;

    /// <summary>
    /// Render clears this on any frame where the ModifyScoreScreen key bind is not active, so the
    /// override lasts only while that bind is held.
    /// </summary>
    public Planet OverridePlanet = null;
    public bool DrewMiniMapLastFrame = false;

    /// <summary>
    /// The dictionaries start empty, so the first Render that finds a planet builds them.
    /// </summary>
    public MiniMap()
    {
        miniMapBlipImage = Game.Instance.GetGameImage("MiniMapBlip", TextureWrapMode.Clamp);
        miniMapArrowImage = Game.Instance.GetGameImage("MiniMapArrow", TextureWrapMode.Clamp);
        miniMapBlipMetalImage = Game.Instance.GetGameImage("MiniMapBlipMetal", TextureWrapMode.Clamp);
        miniMapFlareImage = Game.Instance.GetGameImage("MiniMapFlare", TextureWrapMode.Clamp);
        miniMapFlareBorderImage = Game.Instance.GetGameImage("MiniMapFlareBorder", TextureWrapMode.Clamp);
        miniMapWormholeImage = Game.Instance.GetGameImage("MiniMapWormhole", TextureWrapMode.Clamp);
        miniMapWormholeActiveImage = Game.Instance.GetGameImage("MiniMapWormholeActive", TextureWrapMode.Clamp);

        friendlyPoints = new Dictionary<ZenmevelPoint, int>();
        friendlyResourcePoints = new Dictionary<ZenmevelPoint, ResourceData>();
        enemyPoints = new Dictionary<ZenmevelPoint, int>();
    }
    /// <summary>
    /// Returns true when a left or right press was taken by the minimap, and false otherwise. The
    /// pointer's offset from the screen center is divided by the minimap scale to get world
    /// coordinates. For example, at 1920x1080 the scale is 540/80000 = 0.00675, so a press 270 px
    /// right of center becomes world X 40000.
    /// </summary>
    public bool CheckForMouseEvent()
    {
        // With no minimap drawn, all press state is dropped so that a later press counts as new.
        if (DrewMiniMapLastFrame == false)
        {
            CheckForMouseEvent_LastWasLeftDown = false;
            if (CheckForMouseEvent_LastWasLeftDown == false)
                CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0, 0);
            CheckForMouseEvent_LastWasRightDown = false;
            return false;
        }
        float MinimapScale = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();
        ZenmevelPoint ScreenCenter = ZenmevelPoint.Create(Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1);

        ZenmevelPoint ClickFromCenter = ZenmevelPoint.Create( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - ScreenCenter.X,
                                                        ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - ScreenCenter.Y );

        // The scale is zero when the smaller screen dimension is 0 or 1, because the half is taken
        // by a right shift. In that case the offset is left in screen pixels rather than divided
        // by zero.
        if ( MinimapScale != 0.0f )
        {
            ClickFromCenter.X = (int)( ClickFromCenter.X / MinimapScale );
            ClickFromCenter.Y = (int)( ClickFromCenter.Y / MinimapScale );
        }

        if ( ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown )
        {
            // Recenter on the first frame of a press, or while dragging when the pointer has moved
            // since the last frame. Holding still does not re-set the viewport every frame.
            if ( CheckForMouseEvent_LastWasLeftDown == false ||
                 CheckForMouseEvent_LastLeftDownPoint != ZenmevelMouseInput.NonGUIInstance.ScreenPoint )
            {
                Game.Instance.SetViewportCenter( ClickFromCenter.X, ClickFromCenter.Y );
            }
            CheckForMouseEvent_LastWasLeftDown = true;
            CheckForMouseEvent_LastLeftDownPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            // If both buttons are held, the right press is recorded here. Releasing left while
            // right stays down then does not fire a move command.
            CheckForMouseEvent_LastWasRightDown = ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown;
            return true;
        }
        else if (ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown)
        {
            // A move command is sent only on the first frame of a right press, toward the world
            // point under the pointer.
            if (CheckForMouseEvent_LastWasRightDown == false)
            {
                Game.Instance.SendMoveCommand(ClickFromCenter, null);
            }
            CheckForMouseEvent_LastWasRightDown = true;
            CheckForMouseEvent_LastWasLeftDown = ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown;
            if (CheckForMouseEvent_LastWasLeftDown == false)
                CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0, 0);
            return true;
        }
        else
        {
            CheckForMouseEvent_LastWasLeftDown = false;
            if (CheckForMouseEvent_LastWasLeftDown == false)
                CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0, 0);
            CheckForMouseEvent_LastWasRightDown = false;
            return false;
        }
    }
    /// <summary>
    /// With no planet to show, nothing is drawn and DrewMiniMapLastFrame is left unchanged.
    /// </summary>
    public void Render( UnityRenderer R )
    {
        //
        // Using a different planet in a static way. Not optimal, but beats the alternative
        if ( OverridePlanet != null && !Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifyScoreScreen] )
            OverridePlanet = null;

        // The override wins. Otherwise galaxy view yields null and the early return, and the local
        // player's current planet is used in every other case.
        Planet showPlanet = OverridePlanet != null 
            ? OverridePlanet
            : Game.Instance.ShowGalaxyView 
                ? null 
                : Game.Instance.LocalCurrentPlanetNonSim;

        if ( showPlanet == null )
            return;

        DrewMiniMapLastFrame = true;

        int viewWidth = Game.Instance.ViewportBaseWidth;
        int viewCenter = viewWidth / 2;
        
        Game.Instance.ApplyNoZoomTransform();
        // DrawLineVertical takes x, two y values and a thickness. Here a line centered
        // horizontally with thickness equal to the viewport base width acts as a dark translucent
        // backdrop.
        R.DrawLineVertical( viewCenter, 0, Game.Instance.ViewportBaseWidth, viewWidth, ColorMath.FromARGB( 220, 20, 20, 20 ), DrawIn.ScreenUnits, DrawLayer.MinimapUnsorted );

        MiniMapDisplayMode effectiveDisplayMode = Game.Instance.MiniMapDisplayEffective;

        // Staleness is checked only when something is cached. Clearing all three dictionaries
        // makes the rebuild block below run in this same frame. If CyclesPerSecond were 30, the
        // counter reaches 31 on the 31st frame after a build, which then triggers the next build.
        if ( enemyPoints.Count > 0 || friendlyPoints.Count > 0 || friendlyResourcePoints.Count > 0 )
        {
            NumberCalculationsSkipped++;
            
            if ( ReferenceEquals( LastRenderedPlanet, showPlanet ) == false ||
                 NumberCalculationsSkipped > Game.Instance.Options.Performance.CyclesPerSecond ||
                 effectiveDisplayMode != lastMiniMapDisplayMode )
            {
                // Reset to null here and restored to the shown planet when the caches are rebuilt.
                LastRenderedPlanet = null;
                NumberCalculationsSkipped = 0;
                enemyPoints.Clear();
                friendlyPoints.Clear();
                friendlyResourcePoints.Clear();
            }
        }
        // Stored after the comparison above, so a mode change is seen exactly once.
        lastMiniMapDisplayMode = effectiveDisplayMode;
        
        WormholeRotation += FInt.FromParts( 0, 30 );
        if ( WormholeRotation > Mat.TwoPIF )
            WormholeRotation = Mat.Zero;

        float MinimapScale = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();

        ZenmevelPoint ScreenCenter = ZenmevelPoint.Create( Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1 );

        // The two gray circles mark 80000 and 60000 world units from the center. Their image scale
        // is the on-screen distance divided by 512; at 1080p the outer distance is 540 px, giving
        // a scale of about 1.055.
        float piecewiseTotalDistance = 1000f * 80f * MinimapScale;
        float piecewiseTotalDistanceScale = piecewiseTotalDistance / 512f;
        float piecewisePrimaryDistance = 750f * 80f * MinimapScale;
        float piecewisePrimaryDistanceScale = piecewisePrimaryDistance / 512f;

        R.DrawImageScaled( Circle.RangeImageFilled, ScreenCenter.X, ScreenCenter.Y, ColorMath.Gray, ShaderType.Normal, 0f, piecewiseTotalDistanceScale, DrawFrom.CenterScreen, DrawLayer.MinimapUnsorted );
        R.DrawImageScaled( Circle.RangeImageFilled, ScreenCenter.X, ScreenCenter.Y, ColorMath.Gray, ShaderType.Normal, 0f, piecewisePrimaryDistanceScale, DrawFrom.CenterScreen, DrawLayer.MinimapUnsorted );
        
        List<ForegroundObject>[] objs = showPlanet.AllUnitLists;
        List<Flare> flares = showPlanet.Flares;
        int myPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

        //vis plane flares
        foreach ( Flare f in flares )
        {
            // A flare's minimap box is computed the first time it is seen and then kept. The
            // second flare loop below draws from these stored bounds.
            if ( f.MiniMapBounds.Width > 0 )
                continue;
            if ( f.LocationCenter.X > 60000 )
                continue;//ignore the sim flares
            if ( Player.AreSameTeam( f.FromPlayer, myPlayerNumber ) == false )
                continue;

            ZenmevelPoint blipLoc = ZenmevelPoint.Create( (int)( f.LocationCenter.X * MinimapScale ) + ScreenCenter.X, (int)( f.LocationCenter.Y * MinimapScale ) + ScreenCenter.Y );
            // The box is 8x8 and centered on the blip. Its X and Y are the upper-left corner used
            // when drawing.
            f.MiniMapBounds = ZenmevelRectangle.Create( blipLoc.X - 4, blipLoc.Y - 4, 8, 8 );
        }

        // The range flag starts true and stays true when fog is None. Under Extra fog on a planet
        // that our team does not control, a human allied scout is also needed. Under any fog, a
        // non-blind human allied unit is needed. When the flag is false, enemies, resources and AI
        // wormholes are hidden, and wormholes stay visible only if their endpoint is null or ours.
        PlanetUnitRollup readFrom = showPlanet.TeamUnits[0];
        bool isWeAreInRangeOfAnyFriendlies = true;
        if ( Game.Instance.Options.FowType == FogOfWarType.Extra && Player.AreSameTeam( showPlanet.ControllingPlayer, myPlayerNumber ) == false )
            isWeAreInRangeOfAnyFriendlies = readFrom.HumanAlliedScouts.Count > 0;

        if ( Game.Instance.Options.FowType != FogOfWarType.None )
        {
            if ( isWeAreInRangeOfAnyFriendlies == true )
                isWeAreInRangeOfAnyFriendlies = readFrom.HumanAlliedNonBlind.Count > 0;
        }

        // A rebuild happens on the first frame, after invalidation, and also on every frame where
        // the last build found nothing to cache.
        if ( enemyPoints.Count == 0 && friendlyPoints.Count == 0 && friendlyResourcePoints.Count == 0 )
        {
            LastRenderedPlanet = showPlanet;

            friendlyPoints.Clear();
            friendlyResourcePoints.Clear();
            enemyPoints.Clear();

            bool isResourceEntry = false;
            for ( int objTypeI = 0; objTypeI < objs.Length; objTypeI++ )
            {
                List<ForegroundObject> objType = objs[objTypeI];
                foreach ( ForegroundObject fgo in objType )
                {
                    // Removed or dead units get no blip.
                    if ( fgo.ToBeRemoved || fgo.Health <= 0 )
                        continue;

                    Dictionary<ZenmevelPoint, int> writeInto = null;
                    isResourceEntry = false;
                    // Friendly filtering: EnemyShips mode drops every friendly unit. Harvesters
                    // become resource entries, and other friendlies are dropped in
                    // ResourcesAndWormholes mode. MilitaryShips mode then also drops any friendly,
                    // harvesters included, whose AttackPower is 0.
                    if ( Player.AreSameTeam( fgo.UnitData.PlayerNumber, myPlayerNumber ) == true )
                    {
                        switch ( effectiveDisplayMode )
                        {
                            case MiniMapDisplayMode.EnemyShips:
                                continue; // Don't write this point into any group
                        }

                        // separate the mountable metal harvesters because they need to be rendered in a different order
                        switch ( fgo.UnitData.Immutable.Type )
                        {
                            case ForegroundObjectType.MetalHarvester:
                            case ForegroundObjectType.MetalHarvesterII:
                            case ForegroundObjectType.MetalHarvesterIII:
                                writeInto = friendlyPoints;
                                isResourceEntry = true;
                                break;
                            default:
                                switch (effectiveDisplayMode)
                                {
                                    case MiniMapDisplayMode.ResourcesAndWormholes:
                                        continue; // Don't write this point into any group
                                    default:
                                        writeInto = friendlyPoints;
                                        break;
                                }
                                break;
                        }
                        
                        
                        switch ( effectiveDisplayMode )
                        {
                            case MiniMapDisplayMode.MilitaryShips:
                                if ( fgo.UnitData.AttackPower == 0 )
                                    continue; // This unit is not militarily useful
                                break;
                        }
                    }
                    else if ( Game.Instance.currentVisNonSim == FoWVisibilityType.Normal )
                    {
                        //enemy vis plane display

                        if ( fgo.CloakingLevel == CloakingLevel.Full )
                            continue;


                        if ( isWeAreInRangeOfAnyFriendlies == false )
                            continue;

                        switch ( fgo.UnitData.Immutable.Type )
                        {
                            case ForegroundObjectType.MetalHarvester:
                            case ForegroundObjectType.MetalHarvesterII:
                            case ForegroundObjectType.MetalHarvesterIII:
                                break;
                            default:
                                switch ( effectiveDisplayMode )
                                {
                                    case MiniMapDisplayMode.ResourcesAndWormholes:
                                        continue; // Don't write this point into any group
                                }
                                break;
                        }
                        
                        switch ( effectiveDisplayMode )
                        {
                            case MiniMapDisplayMode.MilitaryShips:
                                if ( fgo.UnitData.AttackPower == 0 )
                                    continue; // This unit is not militarily useful
                                break;
                        }
                        
                        writeInto = enemyPoints;
                    }
                    else
                        continue; //failed fow vis tests

                    // World coordinates are scaled and shifted to the screen center, the same
                    // mapping used for flares, resources and wormholes.
                    ZenmevelPoint blipLoc = ZenmevelPoint.Create( (int)( fgo.LocationCenter.X * MinimapScale ) + ScreenCenter.X, (int)( fgo.LocationCenter.Y * MinimapScale ) + ScreenCenter.Y );
                    if ( isResourceEntry == true )
                    {
                        ResourceData rd = new ResourceData();
                        rd.PlayerNumber = fgo.UnitData.PlayerNumber;
                        rd.Image = miniMapBlipMetalImage;
                        friendlyResourcePoints[blipLoc] = rd;
                    }
                    else
                    {
                        // Non-resource units are stored with their player number, or -1 for a
                        // minor faction. For friendly harvesters, the resource entry above is
                        // written instead and writeInto is not used.
                        if ( fgo.ActionStatus == ActionStatus.MinorFaction )
                            writeInto[blipLoc] = -1;
                        else
                            writeInto[blipLoc] = fgo.UnitData.PlayerNumber;
                    }
                }
            }
        }

        // The camera viewport is projected into minimap space. For example, an 8000x4500 viewport
        // at 1080p gives half sizes round(27) = 27 and round(15.19) = 15, so the box is 54x30 px.
        ZenmevelPoint viewPointCenter = ZenmevelPoint.Create( (int)( Game.Instance.ViewportCenterX * MinimapScale ) + ScreenCenter.X, (int)( Game.Instance.ViewportCenterY * MinimapScale ) + ScreenCenter.Y );
        int halfViewWidth = (int)Math.Round( Game.Instance.ViewportWidth / 2d * MinimapScale );
        int halfViewHeight = (int)Math.Round( Game.Instance.ViewportHeight / 2d * MinimapScale );

        ZenmevelRectangle viewRect = ZenmevelRectangle.Create( viewPointCenter.X - halfViewWidth, viewPointCenter.Y - halfViewHeight, halfViewWidth + halfViewWidth, halfViewHeight + halfViewHeight );

        // The setting decides whether the view box is drawn here, under the blips, or at the end,
        // on top. In both cases it is drawn only when the shown planet is the local current one
        // and not an override.
        if ( Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips == false )
            if ( ReferenceEquals( showPlanet, Game.Instance.LocalCurrentPlanetNonSim ) )
                DrawViewRect( R, viewRect );


        // Resources are drawn fresh each frame rather than from the cache. They appear only when
        // friendlies are in range, the mode is not MilitaryShips or EnemyShips, and visibility is
        // not WormholesOnly. Energy capsules use the metal blip image, while every other resource
        // uses the plain blip, untinted.
        if ( isWeAreInRangeOfAnyFriendlies == true )
        {
            switch ( effectiveDisplayMode )
            {
                case MiniMapDisplayMode.MilitaryShips:
                case MiniMapDisplayMode.EnemyShips:
                    break;
                default:
                    if ( Game.Instance.currentVisNonSim != FoWVisibilityType.WormholesOnly )
                    {
                        foreach ( OtherObject oo in showPlanet.FgResources )
                        {
                            if ( oo.TypeData.IsResource == false )//skip type rollup things for normal resources//
                                continue;
                            
                            ZenmevelPoint blipLoc = ZenmevelPoint.Create( ( int ) ( oo.LocationCenter.X * MinimapScale ) + ScreenCenter.X, ( int ) ( oo.LocationCenter.Y * MinimapScale ) + ScreenCenter.Y );
                            if ( oo.TypeData.Type == ForegroundObjectType.EnergyCapsule )
                                R.DrawImage( miniMapBlipMetalImage, blipLoc.X - 4, blipLoc.Y - 4, DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources );
                            else
                                R.DrawImage( miniMapBlipImage, blipLoc.X - 4, blipLoc.Y - 4, DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources );
                        }
                    }
                    break;
            }
        }

        // Friendly harvesters are drawn on their own layer, tinted with the owner's color. An
        // owner below zero is drawn in white.
        switch ( effectiveDisplayMode )
        {
            case MiniMapDisplayMode.MilitaryShips:
            case MiniMapDisplayMode.EnemyShips:
                break;
            default:
                foreach ( KeyValuePair<ZenmevelPoint, ResourceData> kv in friendlyResourcePoints )
                {
                    R.DrawImage( kv.Value.Image, kv.Key.X - 4, kv.Key.Y - 4, kv.Value.PlayerNumber < 0 ? ColorMath.White : Game.Instance.players[kv.Value.PlayerNumber].Color, ShaderType.Normal, 0f,
                        DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources2 );
                }
                break;
        }


        //
        // Drawn here to render below the enemy ships
        foreach ( KeyValuePair<ZenmevelPoint, int> kv in friendlyPoints )
        {
            R.DrawImage( miniMapBlipImage, kv.Key.X - 4, kv.Key.Y - 4, kv.Value < 0 ? ColorMath.White : Game.Instance.players[kv.Value].Color, ShaderType.Normal, 0f,
                DrawFrom.UpperLeftScreen, DrawLayer.MinimapFriendly );
        }

        // Cached enemies may come from a frame when friendlies were in range. This check hides
        // them as soon as range is lost, without waiting for a rebuild.
        if ( isWeAreInRangeOfAnyFriendlies == true )
        {
            foreach ( KeyValuePair<ZenmevelPoint, int> kv in enemyPoints )
            {
                R.DrawImage( miniMapBlipImage, kv.Key.X - 4, kv.Key.Y - 4, kv.Value < 0 ? ColorMath.White : Game.Instance.players[kv.Value].Color, ShaderType.Normal, 0f,
                    DrawFrom.UpperLeftScreen, DrawLayer.MinimapEnemies );
            }
        }

        switch ( effectiveDisplayMode )
        {
            case MiniMapDisplayMode.MilitaryShips:
            case MiniMapDisplayMode.EnemyShips:
                break;
            default:
                foreach ( OtherObject oo in showPlanet.FgWormholes )
                {
                    ZenmevelPoint blipLoc = ZenmevelPoint.Create( ( int ) ( oo.LocationCenter.X * MinimapScale ) + ScreenCenter.X, ( int ) ( oo.LocationCenter.Y * MinimapScale ) + ScreenCenter.Y );
                    // An active wormhole gets the active image only when the alternate-color flag
                    // is set and friendlies are in range. Otherwise the plain image, tinted with
                    // the endpoint controller's color, is drawn if friendlies are in range, the
                    // endpoint is null, or the endpoint belongs to our team. If none of these
                    // hold, the wormhole is not drawn.
                    if ( oo.MobileData.WormholeData.IsWormholeActive && Circle.UseAltColorForBuilding == true && isWeAreInRangeOfAnyFriendlies == true )
                        R.DrawImage( miniMapWormholeActiveImage, blipLoc.X - 8, blipLoc.Y - 8, ColorMath.White, ShaderType.Normal, WormholeRotation.ToFloatNonSim(), 
                            DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes );
                    else if ( isWeAreInRangeOfAnyFriendlies == true || oo.MobileData.WormholeData.WormholeEndpoint == null || Player.AreSameTeam( oo.MobileData.WormholeData.WormholeEndpoint.ControllingPlayer, myPlayerNumber ) == true )
                        R.DrawImage( miniMapWormholeImage, blipLoc.X - 8, blipLoc.Y - 8, oo.MobileData.WormholeData.WormholeEndpoint == null ? ColorMath.White : oo.MobileData.WormholeData.WormholeEndpoint.ControllingPlayerColor, 
                            ShaderType.Normal, WormholeRotation.ToFloatNonSim(), DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes );
                }

                // AI wormholes show only while friendlies are in range. They are tinted with the
                // unit's player color, with its minor-faction status passed to GetPlayerColor.
                foreach ( ForegroundObject fgo in showPlanet.FgAIWormholes )
                {
                    if ( isWeAreInRangeOfAnyFriendlies == false )
                        continue;
                    ZenmevelPoint blipLoc = ZenmevelPoint.Create( ( int ) ( fgo.LocationCenter.X * MinimapScale ) + ScreenCenter.X, ( int ) ( fgo.LocationCenter.Y * MinimapScale ) + ScreenCenter.Y );
                    R.DrawImage( miniMapWormholeActiveImage, blipLoc.X - 8, blipLoc.Y - 8, fgo.UnitData.GetPlayerColor(fgo.ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal, WormholeRotation.ToFloatNonSim(), 
                        DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes );
                }
                break;
        }

        // Flares appear only on frames where Circle.UseAltColorForBuilding is true, the same flag
        // that gates the active wormhole image. The border is drawn 4 px up and left of the flare
        // image, and both are rotated by Circle.RotationDegreesFloatNonSim.
        if ( Circle.UseAltColorForBuilding == true )
        {
            foreach ( Flare f in flares )
            {
                if ( f.LocationCenter.X > 60000 )
                    continue;//ignore the sim flares
                if ( Player.AreSameTeam( f.FromPlayer, myPlayerNumber ) == false )
                    continue;//only show our own flares, always

                R.DrawImage( this.miniMapFlareBorderImage, f.MiniMapBounds.X - 4, f.MiniMapBounds.Y - 4, ColorMath.A140White, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares );
                R.DrawImage( this.miniMapFlareImage, f.MiniMapBounds.X, f.MiniMapBounds.Y, f.FlareColor, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares );
            }
        }

        if ( Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips == true )
            if ( ReferenceEquals( showPlanet, Game.Instance.LocalCurrentPlanetNonSim ) )
                DrawViewRect( R, viewRect );
    }
    /// <summary>
    /// Half the smaller screen dimension corresponds to 80000 world units. For example, 1024x768
    /// gives 384/80000 = 0.0048, and 1920x1080 gives 540/80000 = 0.00675.
    /// </summary>
    private static float GetMinimapScaleFromWorldCoordinatesToScreenCoordinates()
    {
        float Result;
        int drawDim = Game.Instance.ActualHeight;
        if ( drawDim > Game.Instance.ActualWidth ) drawDim = Game.Instance.ActualWidth;
        int screenCenter = drawDim >> 1;
        Result = screenCenter / 80000f;
        return Result;
    }
    /// <summary>
    /// Moves the viewport by a screen-space drag converted to world units, relative to the current
    /// viewport center rather than the screen center. At 1080p, a 54 px drag moves the view by
    /// 54/0.00675 = 8000 world units.
    /// </summary>
    public void SimulateMinimapClickFromScreenClick( ZenmevelPoint CurrentScreenPoint, ZenmevelPoint BaseScreenPoint )
    {
        double dX = CurrentScreenPoint.X - BaseScreenPoint.X;
        double dY = CurrentScreenPoint.Y - BaseScreenPoint.Y;
        double Scale = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();
        double dXReverseScale = dX / Scale;
        double dYReverseScale = dY / Scale;
        int NewXLoc = Game.Instance.ViewportCenterX + (int)dXReverseScale;
        int NewYLoc = Game.Instance.ViewportCenterY + (int)dYReverseScale;
        Game.Instance.SetViewportCenter( NewXLoc, NewYLoc );
    }

    private void DrawViewRect( UnityRenderer R, ZenmevelRectangle viewRect )
    {
        //if viewrect is to far away, do the half point of line trick to show where we are looking
        //need to be able to scroll in and out to extremes w/o losing your bearings, so this is important
        ZenmevelPoint ScreenCenter = ZenmevelPoint.Create( Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1 );

        // This is the same half-dimension as in
        // GetMinimapScaleFromWorldCoordinatesToScreenCoordinates, so it marks the 80000-unit edge
        // of the minimap.
        int drawDim = Game.Instance.ActualHeight;
        if ( drawDim > Game.Instance.ActualWidth ) drawDim = Game.Instance.ActualWidth;
        int screenCenter = drawDim >> 1;

        ZenmevelPoint ViewCenter = ZenmevelPoint.Create( viewRect.Left + viewRect.Width / 2, viewRect.Top + viewRect.Height / 2 );
        // The box is drawn only when its center lies inside the square that reaches screenCenter
        // pixels from the screen center on each axis. Otherwise an arrow is placed at that
        // distance, pointing toward the box. For example, at 1920x1080, a box centered 600 px to
        // the right puts the arrow near (1500, 540), since X gets 540 times the cosine of the
        // angle.
        if ( ( Math.Abs( ViewCenter.X - ScreenCenter.X ) > screenCenter ) ||
             ( Math.Abs( ViewCenter.Y - ScreenCenter.Y ) > screenCenter ) )
        {
            FInt Angle = Mat.AngleBetweenPointsRadians( ScreenCenter, ViewCenter );
            ZenmevelPoint NewPoint = ZenmevelPoint.Create( ScreenCenter.X, ScreenCenter.Y );
            NewPoint.Y += ( screenCenter * Mat.Sin( Angle ) ).IntValue;
            NewPoint.X += ( screenCenter * Mat.Cos( Angle ) ).IntValue;
            // The arrow image is offset 8 px up and left from the computed point. It is rotated by
            // the same angle, converted to degrees.
            R.DrawImage( miniMapArrowImage, NewPoint.X - 8, NewPoint.Y - 8, Circle.UseAltColorForBuilding ? ColorMath.Gray : ColorMath.White, ShaderType.Normal, Angle.ToFloatNonSimRadiansToDegrees(),
                DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares );
        }
        else
        {
            R.DrawLineHorizontal( viewRect.Left - 1, viewRect.Right, viewRect.Top, .5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect );
            R.DrawLineHorizontal( viewRect.Left - 1, viewRect.Right, viewRect.Bottom, .5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect );
            R.DrawLineVertical( viewRect.Left, viewRect.Top, viewRect.Bottom, .5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect );
            R.DrawLineVertical( viewRect.Right, viewRect.Top, viewRect.Bottom, .5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect );
        }
    }
}
