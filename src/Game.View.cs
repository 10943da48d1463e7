using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the local player sees: the screen and viewport, zoom, the current planet, galaxy view and
/// its display modes, the HUD flags, and the conversions between screen and world points.
/// </summary>
public partial class Game
{
    #region Screen and viewport
    /// <summary>The camera's size in pixels; MainCameraLogic updates it when the window changes.</summary>
    public int ActualWidth = 0;
    public int ActualHeight = 0;
    /// <summary>The size SetOrthographicPerfect last set the camera up for.</summary>
    private int LastWidth = -1;
    private int LastHeight = -1;
    private int viewportX = 0;
    private int viewportY = 0;
    private int viewportWidth = 0;
    private int viewportHeight = 0;
    private int viewportBaseWidth = 0;
    private int viewportBaseHeight = 0;
    private int viewportCenterX = 0;
    private int viewportCenterY = 0;
    public FInt WidthScale = FInt.One;
    public FInt WidthScaleF = FInt.One;
    public FInt HeightScaleF = FInt.One;
    public FInt WidthScaleFGalaxy = FInt.One;
    public FInt HeightScaleFGalaxy = FInt.One;
    public FInt WidthScaleFGalaxyLobby = FInt.One;
    public FInt HeightScaleFGalaxyLobby = FInt.One;
    public UnityRenderer renderer = null;
    public bool IsRendering = false;
    public bool IsDrawingMinimap = false;
    /// <summary>Seconds of game time in this frame (set from Unity's frame time).</summary>
    public float GameDeltaTime = 0f;
    /// <summary>Seconds of real time in this frame, for animations that go on while paused.</summary>
    public float RealFullDeltaTime = 0f;
    /// <summary>Seconds of real time in this frame, for controls such as key zooming.</summary>
    public float RealControlsDeltaTime = 0f;
    #endregion

    #region Zoom
    /// <summary>1 is the closest view; smaller is farther out, down to MaxZoom.</summary>
    private FInt zoom = FInt.One;
    private FInt targetZoom = FInt.Zero;
    private FInt targetZoomSpeed = FInt.Zero;
    private bool isTargetZooming = false;
    private bool isCenterZooming = true;
    private ZenmevelPoint nonCenterZoomScreenPoint;
    private float accumulatedCheckZoomTicks = 0f;
    /// <summary>The farthest zoom; the last of the four zoom buttons (1, 0.29, 0.1, this).</summary>
    public FInt MaxZoom = FInt.FromParts( 0, 40 );
    /// <summary>The zoom a new game opens at.</summary>
    public FInt StartingScenicZoom = FInt.FromParts( 0, 290 );
    #endregion

    #region Current planet and galaxy view
    /// <summary>The planet this process is looking at; never read by the simulation.</summary>
    public Planet LocalCurrentPlanetNonSim = null;
    /// <summary>The planet under the cursor in the lobby map.</summary>
    private Planet currentPlanetLobbyNonSim = null;
    /// <summary>How much of the current planet the local team can see.</summary>
    public FoWVisibilityType currentVisNonSim = FoWVisibilityType.Normal;
    /// <summary>Viewport centre and zoom last used on each planet, restored when going back to it.</summary>
    public readonly Dictionary<Planet, RefPair<ZenmevelPoint, FInt>> LastViewByPlanetNonSim = new Dictionary<Planet, RefPair<ZenmevelPoint, FInt>>();
    public bool ShowGalaxyView = false;
    public GalaxyDisplayMode GalaxyDisplay = GalaxyDisplayMode.Normal;
    public GalaxyDisplayFilter GalaxyFilter = GalaxyDisplayFilter.AllUnits;
    public ForegroundObjectType GalaxyDisplay_CustomObjectType = ForegroundObjectType.Fighter;
    public ShipType GalaxyDisplay_CustomShipType = ShipType.None;
    public MiniMapDisplayMode MiniMapDisplay = MiniMapDisplayMode.Normal;
    /// <summary>-1 for the original layout, otherwise the player number whose alternate layout is shown.</summary>
    public int IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
    /// <summary>The planet under the cursor on the galaxy map, and the path to it from the selection.</summary>
    public Planet HoverPlanet = null;
    public List<Planet> HoverPlanetPathNonSim = new List<Planet>();
    private Dictionary<Planet, List<Planet>> lastPlanetPaths = null;
    public Planet PlanetCurrentlyBeingDragged = null;
    #endregion

    #region HUD
    public bool IsHUDEnabled = true;
    public int ShowGuideForMark = -1;
    public string DebugText = "";
    public string NextDebugText = "";
    private string lastDebugText = "";
    private DateTime lastDebugTextTime = DateTime.Now;
    private int BaseInfoY = 0;
    private int LastMessageYOffset = 0;
    #endregion

    #region Derived view state
    /// <summary>True while the in-game menu or the settings menu is open; most keys then do nothing.</summary>
    public bool IsMenuShowing
    {
        get { return InGameMenu.Instance.ShouldBeDrawnNextGUIFrame || SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame; }
    }

    /// <summary>The minimap mode in force; an out-of-range value shows the normal map.</summary>
    public MiniMapDisplayMode MiniMapDisplayEffective
    {
        get
        {
            if ( this.MiniMapDisplay < MiniMapDisplayMode.Normal || this.MiniMapDisplay >= MiniMapDisplayMode.Length )
                return MiniMapDisplayMode.Normal;
            return this.MiniMapDisplay;
        }
    }

    /// <summary>Selection circles on every unit while the key is held.</summary>
    public bool ShowAllSelectionCircles { get { return this.ActiveKeyBinds[(int)KeyBind.ShowAllSelectionCircles]; } }
    /// <summary>The energy readout over reactors while the key is held.</summary>
    public bool ShowEnergyDisplay { get { return this.ActiveKeyBinds[(int)KeyBind.ShowEnergyDisplay]; } }
    /// <summary>Targeting details over ships while the key is held.</summary>
    public bool ShowShipTargetingInfoDisplay { get { return this.ActiveKeyBinds[(int)KeyBind.ShowShipTargetingInfoDisplay]; } }
    #endregion

    #region Points between screen and world
    /// <summary>The world point under a screen point of the planet view.</summary>
    public ZenmevelPoint PointFromCursor( ZenmevelPoint ScreenPoint )
    {
        float workingZoom = zoom.ToFloatNonSim();
        return ZenmevelPoint.Create( viewportX + Mathf.RoundToInt( ScreenPoint.X / workingZoom ),
                                     viewportY + Mathf.RoundToInt( ScreenPoint.Y / workingZoom ) );
    }

    /// <summary>The screen point where a world point of the planet view is drawn.</summary>
    public ZenmevelPoint PointToCursor( ZenmevelPoint WorldPoint )
    {
        float workingZoom = zoom.ToFloatNonSim();
        return ZenmevelPoint.Create( Mathf.RoundToInt( ( WorldPoint.X - viewportX ) * workingZoom ),
                                     Mathf.RoundToInt( ( WorldPoint.Y - viewportY ) * workingZoom ) );
    }

    /// <summary>
    /// The galaxy layout point for a point on the galaxy map screen: the inverse of the 15-unit
    /// margin and the galaxy scales applied in Planet.UpdatePositionNonSim.
    /// </summary>
    public ZenmevelPoint ComputeInGameGalaxyMapPointFromScreenPoint( ZenmevelPoint ScreenPoint )
    {
        return ZenmevelPoint.Create( ( (FInt)( ScreenPoint.X - 15 ) * this.WidthScaleFGalaxy ).IntValue,
                                     ( (FInt)( ScreenPoint.Y - 15 ) * this.HeightScaleFGalaxy ).IntValue );
    }
    #endregion

    #region Planet and view switching
    public void SetCurrentPlanet( Planet NewPlanet )
    {
        this.SetCurrentPlanet( NewPlanet, false );
    }

    /// <summary>
    /// Makes NewPlanet the planet this process looks at. The view on the planet being left is
    /// remembered; with RestoreOldSettings the remembered view of NewPlanet comes back.
    /// </summary>
    public void SetCurrentPlanet( Planet NewPlanet, bool RestoreOldSettings )
    {
        Planet oldPlanet = this.LocalCurrentPlanetNonSim;
        if ( oldPlanet != null && !this.ShowGalaxyView )
            this.LastViewByPlanetNonSim[oldPlanet] = RefPair<ZenmevelPoint, FInt>.Create( ZenmevelPoint.Create( viewportCenterX, viewportCenterY ), zoom );
        this.LocalCurrentPlanetNonSim = NewPlanet;
        if ( oldPlanet != NewPlanet )
        {
            this.objectWithCursorOver = null;
            this.SelectedChangedNonSim = true;
            this.LastCurrentPlanetShipTypesGameSecond = -1;
            this.LastPlanetPathsGameSecond = 0;
        }
        RefPair<ZenmevelPoint, FInt> lastView;
        if ( RestoreOldSettings && NewPlanet != null && this.LastViewByPlanetNonSim.TryGetValue( NewPlanet, out lastView ) )
        {
            this.SetViewportCenter( lastView.LeftItem.X, lastView.LeftItem.Y );
            this.SetZoomWithSpeed( lastView.RightItem, true, true, FInt.Zero );
        }
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }

    /// <summary>Goes to a planet by number (from the stats window) and leaves galaxy view.</summary>
    public void CenterOnPlanet( int PlanetNumber, bool RestoreOldSettings )
    {
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet planet = this.planets[i];
            if ( planet.PlanetNumber != PlanetNumber || planet.IsObstacle )
                continue;
            this.SetPlanet( planet, false, RestoreOldSettings );
            return;
        }
    }

    /// <summary>
    /// Toggles between the current planet and the galaxy map. Going to the map closes the alerts
    /// window and the context menu, as every switch to the map does.
    /// </summary>
    public void SwitchBetweenPlanetAndGalaxyView()
    {
        if ( this.ShowGalaxyView )
        {
            if ( this.LocalCurrentPlanetNonSim == null )
                return;
            this.ShowGalaxyView = false;
        }
        else
        {
            this.ShowGalaxyView = true;
            AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        }
        this.SkipNextMouseUp = true;
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }

    /// <summary>
    /// A galaxy display hotkey: shows the galaxy map if it is not up, sets the display mode and
    /// saves it, like choosing it from the display list.
    /// </summary>
    public void CheckForSwitchToGalaxyDisplay( GalaxyDisplayMode Mode )
    {
        if ( !this.ShowGalaxyView )
            this.SwitchBetweenPlanetAndGalaxyView();
        if ( this.GalaxyDisplay == Mode )
            return;
        this.GalaxyDisplay = Mode;
        this.GameSettings.LastGalaxyDisplay = Mode;
        this.GameSettings.SaveToDisk();
    }
    #endregion

    #region ScrollHandling
    /// <summary>
    /// Moves the planet view by the scroll keys and by the cursor at the screen edge (when edge
    /// panning is allowed), at BasePanSpeed screen pixels a second. Shift doubles it, or with
    /// ReversePanSpeed the doubled speed is the default and shift gives the base, as for zooming.
    /// Real frame time is used so panning works while paused; dividing by zoom keeps the screen
    /// speed the same at any zoom.
    /// </summary>
    public void ScrollHandling()
    {
        if ( this.ShowGalaxyView || this.LocalCurrentPlanetNonSim == null || this.GameSettings == null )
            return;
        if ( this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused )
            return;
        if ( this.IsMenuShowing || !Game.ApplicationHasFocus )
            return;

        int dx = 0, dy = 0;
        if ( this.ActiveKeyBinds[(int)KeyBind.ScrollLeft] ) dx--;
        if ( this.ActiveKeyBinds[(int)KeyBind.ScrollRight] ) dx++;
        if ( this.ActiveKeyBinds[(int)KeyBind.ScrollUp] ) dy--;
        if ( this.ActiveKeyBinds[(int)KeyBind.ScrollDown] ) dy++;

        if ( this.GameSettings.AllowEdgePanning && !ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow )
        {
            ZenmevelPoint cursor = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            const int edge = 3;
            if ( cursor.X >= 0 && cursor.X <= edge ) dx = -1;
            else if ( cursor.X >= this.ActualWidth - 1 - edge && cursor.X < this.ActualWidth ) dx = 1;
            if ( cursor.Y >= 0 && cursor.Y <= edge ) dy = -1;
            else if ( cursor.Y >= this.ActualHeight - 1 - edge && cursor.Y < this.ActualHeight ) dy = 1;
        }
        if ( dx == 0 && dy == 0 )
            return;

        float speed = this.GameSettings.BasePanSpeed.ToFloatNonSim() * this.RealControlsDeltaTime;
        if ( this.ActiveKeyBinds[(int)KeyBind.Shift] != this.GameSettings.ReversePanSpeed )
            speed *= 2;
        speed /= zoom.ToFloatNonSim();
        int step = Math.Max( 1, Mathf.RoundToInt( speed ) );
        this.SetViewportCenter( viewportCenterX + dx * step, viewportCenterY + dy * step );
    }
    #endregion
}
