using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reading the player's input each frame: key bindings (ActiveKeyBinds), raw keyboard keys, mouse
/// presses and releases, the mouse wheel, and the selection and placement state they drive.
/// MainCameraLogic calls CheckInput from Update and CheckMouseInputFromGUI from OnGUI.
/// </summary>
public partial class Game
{
    #region Key state
    /// <summary>Held state of every binding this frame, indexed by KeyBind.</summary>
    public readonly bool[] ActiveKeyBinds = new bool[(int)KeyBind.Length];
    /// <summary>The bindings as they were last frame, to find the first frame of a press.</summary>
    private readonly bool[] previousActiveKeyBinds = new bool[(int)KeyBind.Length];
    /// <summary>Held state of every keyboard key this frame, indexed by KeyCode value.</summary>
    public readonly bool[] ActiveKeyboardKeyCodes = new bool[(int)KeyCode.Mouse0];
    /// <summary>Every keyboard key code (those below the mouse buttons).</summary>
    private static readonly KeyCode[] KeyboardKeyCodes = GetKeyboardKeyCodes();
    /// <summary>Bindings pressed through a GUI alias (a button standing in for the key) since the last CheckInput.</summary>
    public readonly List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();
    /// <summary>Set by MainCameraLogic once the focus delay has passed; key actions wait for it.</summary>
    public bool CanDoFullInputCheck = false;
    private readonly Dictionary<KeyBind, DateTime> lastButtonDownFirst = new Dictionary<KeyBind, DateTime>();
    private readonly Dictionary<KeyBind, DateTime> nextToLastButtonDownFirst = new Dictionary<KeyBind, DateTime>();
    public bool HasIssuedPauseCommandSinceFocusWasLost = false;
    private DateTime lastPauseAttempted = DateTime.Now;
    #endregion

    #region Mouse and selection state
    public InputMode InputMode = InputMode.Normal;
    public int PlanetPriorityLevel = 0;
    public readonly List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
    public readonly bool[] selectedObjIconsMy = new bool[(int)ForegroundObjectType.Length];
    public readonly bool[] selectedObjIconsAllies = new bool[(int)ForegroundObjectType.Length];
    public readonly bool[] selectedObjControlGroups = new bool[10];
    public bool SelectedChangedNonSim = false;
    public bool ShipPauseChangedNonSim = false;
    public ZenmevelPoint SelectedCenter;
    /// <summary>World point where a drag selection began; 0,0 when none is in progress.</summary>
    public ZenmevelPoint SelectionOrigin;
    /// <summary>The drag selection in world units; -1 values when none.</summary>
    public ZenmevelRectangle SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
    public int SelectionRectangleAllMy = 0;
    public int SelectionRectangleAllAllied = 0;
    public int SelectionRectangleAllEnemy = 0;
    public int SelectionRectangleMilitaryMy = 0;
    public int SelectionRectangleMilitaryAllied = 0;
    public int SelectionRectangleMilitaryEnemy = 0;
    public ForegroundObject objectWithCursorOver = null;
    public bool IsMouseDownLeftOnEmpty = false;
    private bool IsMouseDownGalaxyView = false;
    public bool SkipNextMouseUp = false;
    public float DeltaTimeSinceLastDoubleClickSelect = 1f;
    public bool HadButtonMouseOver = false;
    public ForegroundUnitType FindShipType = null;
    public ShipType FindShipShipType = ShipType.None;
    public bool IsFindByShipShipType = false;
    /// <summary>Button state as of the last CheckInput, to turn held state into presses and releases.</summary>
    private bool wasLeftDown = false, wasRightDown = false, wasMiddleDown = false;
    private DateTime lastLeftDownTime = DateTime.MinValue, lastRightDownTime = DateTime.MinValue, lastMiddleDownTime = DateTime.MinValue;
    private bool lastPressWasDoubleClick = false;
    #endregion

    #region Placement and build buttons
    public ConstructionTemplate ShipPlacementConstructionTemplate = null;
    /// <summary>The one-unit template BeginPlacementOfSelfBuildingUnit fills with the type being placed.</summary>
    public readonly ConstructionTemplate DefaultSinglePlacementConstructionTemplate = CreateSinglePlacementTemplate();
    public bool LastShipPlacementModeRed = false;
    public string LastShipPlacementModeRedReason = "";
    public DateTime LastShipPlacementModeTime = DateTime.Now.AddMinutes( -5 );
    public ZenmevelPoint LastShipPlacementModePoint;
    private ZenmevelPoint SnappedCursorPosition;
    private OtherObject LastShipPlacementModeHarvestPoint = null;
    /// <summary>The unit whose build buttons are showing, and the player building with it.</summary>
    public ForegroundObject buildingObject = null;
    public int relatedPlayer = 0;
    public List<GameButton[]> ButtonRows = null;
    public GameButton[] GlobalButtonRow = null;
    public GameButton BuyTechButton = null;
    public GameButton GiveButton = null;
    public GameButton UnloadButton = null;
    public GameButton ProductionPlayPauseButton = null;
    public readonly List<GameSmallButton> SmallButtons = new List<GameSmallButton>();
    public readonly List<GameSmallButton> GalaxySmallButtons = new List<GameSmallButton>();
    private GameButtonWindow HighestVisibleGameButton = null;
    public GameListbox PopupListbox = null;
    private bool CanBuy = false, CanTech = false, CanGive = false, CanUnload = false;
    /// <summary>The buy category last opened in each button group.</summary>
    public readonly Dictionary<string, BuyCategory> LastBuyGroupCategories = new Dictionary<string, BuyCategory>();
    /// <summary>The tech last opened in each tech group.</summary>
    public readonly TechType[] LastTechGroupCategories = new TechType[(int)TechGroup.Length];

    private static ConstructionTemplate CreateSinglePlacementTemplate()
    {
        ConstructionTemplate template = new ConstructionTemplate();
        template.UnitPlacements.Add( new RefPair<ZenmevelPoint, ForegroundObjectType>( ZenmevelPoint.Create( 0, 0 ), ForegroundObjectType.None ) );
        return template;
    }
    #endregion

    #region CheckInput
    /// <summary>
    /// Once a frame: reads the keyboard and the bindings, fires OnKeyDownFirst for every binding
    /// pressed this frame, turns mouse button changes into MouseDown/MouseUp, keeps the drag
    /// rectangle following the cursor, and steps the zoom.
    /// </summary>
    public void CheckInput()
    {
        if ( IsUILess || this.GameSettings == null )
            return;

        // Only named key codes are asked about; the numbers between them are not keys.
        for ( int i = 0; i < KeyboardKeyCodes.Length; i++ )
            this.ActiveKeyboardKeyCodes[(int)KeyboardKeyCodes[i]] = Input.GetKey( KeyboardKeyCodes[i] );

        // Keys typed into a text box belong to it, not to the bindings.
        bool isTyping = GUIUtility.keyboardControl != 0;
        Array.Copy( this.ActiveKeyBinds, this.previousActiveKeyBinds, this.ActiveKeyBinds.Length );
        for ( int i = 0; i < this.ActiveKeyBinds.Length; i++ )
            this.ActiveKeyBinds[i] = false;
        if ( !isTyping )
        {
            foreach ( KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp in this.GameSettings.Bindings.Bindings )
            {
                if ( kvp.Value == null || kvp.Key <= KeyBind.None || kvp.Key >= KeyBind.Length )
                    continue;
                if ( GetIsBindingHeld( kvp.Value ) )
                    this.ActiveKeyBinds[(int)kvp.Key] = true;
            }
        }
        for ( int i = 0; i < this.KeyBindsActivatedByGUIAliasLastFrame.Count; i++ )
            this.ActiveKeyBinds[(int)this.KeyBindsActivatedByGUIAliasLastFrame[i]] = true;

        for ( int i = 1; i < this.ActiveKeyBinds.Length; i++ )
        {
            if ( this.ActiveKeyBinds[i] && !this.previousActiveKeyBinds[i] )
                this.OnKeyDownFirst( (KeyBind)i );
        }
        // An alias press lasts one frame: clear it so the next frame sees a release.
        for ( int i = 0; i < this.KeyBindsActivatedByGUIAliasLastFrame.Count; i++ )
            this.ActiveKeyBinds[(int)this.KeyBindsActivatedByGUIAliasLastFrame[i]] = false;
        this.KeyBindsActivatedByGUIAliasLastFrame.Clear();

        this.CheckMouseButtons();
        this.CheckZoom();
    }

    private static KeyCode[] GetKeyboardKeyCodes()
    {
        List<KeyCode> codes = new List<KeyCode>();
        foreach ( KeyCode code in Enum.GetValues( typeof( KeyCode ) ) )
        {
            if ( code > KeyCode.None && code < KeyCode.Mouse0 && !codes.Contains( code ) )
                codes.Add( code );
        }
        return codes.ToArray();
    }

    /// <summary>
    /// A binding is held when its key and both modifiers (those set) are down, or its mouse button,
    /// or its joystick button.
    /// </summary>
    private static bool GetIsBindingHeld( InputBindings.InputKeyBinding Binding )
    {
        if ( Binding.KeyboardKey != KeyCode.None && Input.GetKey( Binding.KeyboardKey ) &&
             ( Binding.KeyboardModifierKey1 == KeyCode.None || Input.GetKey( Binding.KeyboardModifierKey1 ) ) &&
             ( Binding.KeyboardModifierKey2 == KeyCode.None || Input.GetKey( Binding.KeyboardModifierKey2 ) ) )
            return true;
        if ( Binding.MouseKey != KeyCode.None && Input.GetKey( Binding.MouseKey ) )
            return true;
        if ( Binding.JoystickKey != KeyCode.None && Input.GetKey( Binding.JoystickKey ) )
            return true;
        return false;
    }

    /// <summary>
    /// Presses and releases of the three buttons since last frame. A press within 0.3 s of the
    /// previous press of the same button is a double click, and so is its release.
    /// </summary>
    private void CheckMouseButtons()
    {
        ZenmevelMouseInput mouse = ZenmevelMouseInput.NonGUIInstance;
        bool insideGUI = mouse.InsideGUIWindow;
        CheckMouseButton( ClickType.Left, mouse.LeftBeingHeldDown, ref wasLeftDown, ref lastLeftDownTime, insideGUI );
        CheckMouseButton( ClickType.Right, mouse.RightBeingHeldDown, ref wasRightDown, ref lastRightDownTime, insideGUI );
        CheckMouseButton( ClickType.Middle, mouse.MiddleBeingHeldDown, ref wasMiddleDown, ref lastMiddleDownTime, insideGUI );

        // While a drag selection is under way the rectangle follows the cursor, so it is drawn.
        if ( wasLeftDown && !this.ShowGalaxyView && ( this.SelectionOrigin.X != 0 || this.SelectionOrigin.Y != 0 ) )
            this.SetSelectionRectangleFromPoint( mouse.ScreenPoint );
    }

    private void CheckMouseButton( ClickType Type, bool IsDown, ref bool WasDown, ref DateTime LastDownTime, bool InsideGUI )
    {
        if ( IsDown == WasDown )
            return;
        WasDown = IsDown;
        if ( IsDown )
        {
            // Presses on a window belong to the window.
            if ( InsideGUI )
                return;
            this.lastPressWasDoubleClick = ( DateTime.Now - LastDownTime ).TotalMilliseconds < 300;
            LastDownTime = DateTime.Now;
            this.MouseDown( Type, this.lastPressWasDoubleClick );
        }
        else
            this.MouseUp( Type, this.lastPressWasDoubleClick, InsideGUI );
    }

    /// <summary>
    /// From OnGUI: the mouse wheel zooms the planet view, in toward the cursor and out about the
    /// centre, one step of ZoomIncrements steps between 1 and MaxZoom per notch.
    /// </summary>
    public void CheckMouseInputFromGUI()
    {
        Event e = Event.current;
        if ( e == null || e.type != EventType.ScrollWheel || this.GameSettings == null )
            return;
        if ( this.ShowGalaxyView || this.LocalCurrentPlanetNonSim == null || ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow )
            return;
        if ( this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused )
            return;
        if ( e.delta.y == 0 )
            return;
        bool isZoomIn = e.delta.y < 0;
        int increments = this.GameSettings.ZoomIncrements > 0 ? this.GameSettings.ZoomIncrements : GameSettings.DEFAULT_ZOOM_INCREMENTS;
        FInt step = ( FInt.One - this.MaxZoom ) / (FInt)increments;
        FInt from = this.GetEffectiveAdditiveZoom( isZoomIn );
        FInt to = isZoomIn ? from + step : from - step;
        if ( to > FInt.One ) to = FInt.One;
        if ( to < this.MaxZoom ) to = this.MaxZoom;
        this.SetZoomWithSpeed( to, false, !isZoomIn, this.GameSettings.WheelZoomSpeed );
        e.Use();
    }

    /// <summary>
    /// After focus comes back (or while an overlay has it): forget every held key and button so
    /// nothing stays pressed, without firing any releases.
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus()
    {
        for ( int i = 0; i < this.ActiveKeyBinds.Length; i++ )
        {
            this.ActiveKeyBinds[i] = false;
            this.previousActiveKeyBinds[i] = false;
        }
        for ( int i = 0; i < this.ActiveKeyboardKeyCodes.Length; i++ )
            this.ActiveKeyboardKeyCodes[i] = false;
        this.KeyBindsActivatedByGUIAliasLastFrame.Clear();
        this.CanDoFullInputCheck = false;
        this.wasLeftDown = this.wasRightDown = this.wasMiddleDown = false;
        this.IsMouseDownLeftOnEmpty = false;
        this.PlanetCurrentlyBeingDragged = null;
        this.ClearSelectionRectangle();
    }
    #endregion

    #region Selection rectangle
    /// <summary>Sets the drag rectangle between SelectionOrigin and the world point under ScreenPoint.</summary>
    private void SetSelectionRectangleFromPoint( ZenmevelPoint ScreenPoint )
    {
        ZenmevelPoint worldPoint = this.PointFromCursor( ScreenPoint );
        int left = Math.Min( this.SelectionOrigin.X, worldPoint.X );
        int top = Math.Min( this.SelectionOrigin.Y, worldPoint.Y );
        this.SelectionRectangle = ZenmevelRectangle.Create( left, top,
            Math.Abs( worldPoint.X - this.SelectionOrigin.X ), Math.Abs( worldPoint.Y - this.SelectionOrigin.Y ) );
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }

    private void ClearSelectionRectangle()
    {
        this.SelectionOrigin = ZenmevelPoint.Create( 0, 0 );
        this.SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }
    #endregion
}
