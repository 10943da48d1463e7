/*
 * Runs the game's immediate-mode interface as one shared instance. It tracks the visibility flag
 * of every registered window and answers queries about what is open. On each OnGUI pass, DrawGUI
 * draws floating controls and then visible windows, and queues the expanded dropdown and the
 * combined tooltip for tiered drawing. During rendering, controls feed the manager by adding
 * tooltip lines, queuing tiered windows and setting one click delegate. DrawGUI consumes and
 * clears all three at the end of the same pass, so they must be supplied again on every pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ZenmevelGUIManager {
	public const int SCROLLBAR_WIDTH = 20;
	public const int SCROLLBAR_HEIGHT = 20;
	public const int NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW = 10;
	public const int NECESSARY_SPACE_BETWEEN_WINDOWS = 15;
	/// <summary>
	/// Width of each tier's ID block. GetNextWindowIDForTier offsets a tier's counter by tier times
	/// this value, so IDs from different tiers stay apart while each tier hands out fewer than this
	/// many.
	/// </summary>
	private const int MAX_WINDOW_IDS_PER_TIER = 1000000;
	/// <summary>
	/// One running counter per tier, indexed by the tier's integer value, so only tiers 0 to 4 can
	/// be used. The array is static, so counters are shared across the whole process.
	/// </summary>
	private static int[] NextWindowIDsByTier = new int[5];

	/// <summary>
	/// Screen rectangle of the expanded dropdown's popup. DrawGUI queues it in the Dropdown tier
	/// and also uses it to place a tooltip beside the popup when the mouse is inside it.
	/// </summary>
	public Rect ExpandedDropdownWindowBounds;

	/// <summary>
	/// Text size measured in DrawGUI and reused by TooltipWindowFunctionCall when the queued
	/// tooltip is drawn later in the same pass.
	/// </summary>
	private ZenmevelSize tooltipSize;

	public float DeltaTimeSinceLastRepaint = 0f;
	public AbstractZenmevelWindow LastShownWindow = null; //if this is set, but not included in the regular list, bad things will happen, watch out

	public List<AbstractZenmevelControl> FloatingControls = new List<AbstractZenmevelControl>();

	public static ZenmevelGUIManager Instance = new ZenmevelGUIManager();
	
	public List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>(); //who is here

    private GUISkin lastSkinSet = null;
	/// <summary>
	/// Snapshot of the windows that were visible when PushCurrentVisibleWindowSet last ran;
	/// PopAndShowLastPushedWindowSet empties it.
	/// </summary>
	private readonly List<AbstractZenmevelWindow> lastPushedWindowSet = new List<AbstractZenmevelWindow>();

	public bool ShouldRenderAnyGUI = true;

	private bool shouldShowFloatingControls = true;

	public DateTime LastDropdownExpandedChangedTime = DateTime.Now;
	public AbstractZenmevelControl ActiveTextbox = null;
	public AbstractZenmevelControl ExpandedDropdown = null;
	public bool RenderedExpandedDropdownLastFrame = false;

	/// <summary>
	/// Tooltip text collects here while controls render, and DrawGUI wipes it at the end of every
	/// pass. The Current fields below hold the copy that is actually drawn.
	/// </summary>
	private string NextToolTipText = "";
	private FontType NextToolTipFont = FontType.LightNormal;
	private int NextToolTipAnchorX = 0;
	private int NextToolTipAnchorY = 0;
	private string CurrentToolTipText = "";
	private FontType CurrentToolTipFont = FontType.LightNormal;
	private int CurrentToolTipAnchorX = 0;
	private int CurrentToolTipAnchorY = 0;
	/// <summary>
	/// Reused tooltip rectangle. Its fields are assigned one at a time in DrawGUI, which works
	/// because it is a field rather than a property returning a copy.
	/// </summary>
	private Rect tooltipWindowBoxBounds = new Rect(-1, -1, -1, -1);

	/// <summary>
	/// Zero scroll offset handed to every floating control, since they render against the whole
	/// screen rather than inside a scrolled window.
	/// </summary>
	private readonly Vector2 FloatingControlsScrollArea = new Vector2(0, 0);

	private readonly List<AbstractZenmevelWindow> bottomLayerWindows = new List<AbstractZenmevelWindow>();
	private readonly List<AbstractZenmevelWindow> popupWindows = new List<AbstractZenmevelWindow>();
	private readonly List<AbstractZenmevelWindow> psuedoTooltipWindows = new List<AbstractZenmevelWindow>();
	private readonly List<AbstractZenmevelWindow> interruptWindows = new List<AbstractZenmevelWindow>();

	public EventType InitialEventType = EventType.Ignore;
	public KeyCode InitialKeyCode = KeyCode.None;
	public const char NoCharacterReceived = '\0';
	public char InitialCharacter = NoCharacterReceived;
	/// <summary>
	/// Together with EventTypeToHandle, records which tier may first see the real event and what
	/// that event type was, while lower-drawn tiers receive it as Used.
	/// </summary>
	private WindowOrderTier LowestTierThatMayHandleTheEvent = WindowOrderTier.Bottom;
	private EventType EventTypeToHandle = EventType.Used;

	public readonly List<TextLine> LocalMessages = new List<TextLine>();

	/// <summary>
	/// Tiered windows queued during the current DrawGUI pass. The list is cleared at the start and
	/// end of each pass, so queuing outside DrawGUI has no lasting effect.
	/// </summary>
	private readonly List<ZenmevelQueuedWindow> QueuedWindows = new List<ZenmevelQueuedWindow>();

	/// <summary>
	/// At most one click action is pending. Each SetClickDelegateToBeCalled overload replaces any
	/// earlier one, so only the last click set in a pass runs.
	/// </summary>
	private ZenmevelQueuedClickDelegate queuedClickDelegate = null;

	/// <summary>
	/// The private constructor keeps Instance as the only manager.
	/// </summary>
	private ZenmevelGUIManager() { }

	/// <summary>
	/// Compares against both the cached skin and the live GUI.skin, so the skin is put back even if
	/// other code changed GUI.skin directly.
	/// </summary>
	public void EnsureSkinIsSet(GUISkin Skin) {
		if ( lastSkinSet != Skin || GUI.skin != Skin ) {
			GUI.skin = Skin;
			lastSkinSet = Skin;
		}
	}

	/// <summary>
	/// A null window is ignored. Otherwise the window's flag is set and it draws from the next pass
	/// on.
	/// </summary>
	public void ShowWindow( AbstractZenmevelWindow Window ) {
		if ( Window == null )
			return;
		Window.ShouldBeDrawnNextGUIFrame = true;
	}

	/// <summary>
	/// Prefers the remembered window. The given window is shown only when LastShownWindow is null.
	/// </summary>
	public void ShowLastShownWindowOrThis( AbstractZenmevelWindow Window ) {
		if ( LastShownWindow != null )
			LastShownWindow.ShouldBeDrawnNextGUIFrame = true;
		else
			Window.ShouldBeDrawnNextGUIFrame = true;
	}

	/// <summary>
	/// Replaces any earlier snapshot, keeping the windows that are flagged to draw, in AllWindows
	/// order.
	/// </summary>
	public void PushCurrentVisibleWindowSet() {
		lastPushedWindowSet.Clear();
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame )
				lastPushedWindowSet.Add( w );
		}
	}
	/// <summary>
	/// Only turns the saved windows back on and leaves other visible windows alone. Clearing
	/// afterwards means a second pop without a new push shows nothing.
	/// </summary>
	public void PopAndShowLastPushedWindowSet() {
		for ( int i = 0; i < lastPushedWindowSet.Count; i++ ) {
			AbstractZenmevelWindow w = lastPushedWindowSet[i];
			ShowWindow( w );
		}
		lastPushedWindowSet.Clear();
	}

	public void HideAllWindows() {
		HideAllWindows( false );
	}
	/// <summary>
	/// Windows with CanBeAutoClosed false stay open unless forced. The dropdown and active textbox
	/// are closed in either case.
	/// </summary>
	public void HideAllWindows( bool ReallyForceCloseEverything ) {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && (w.CanBeAutoClosed || ReallyForceCloseEverything) )
				w.ShouldBeDrawnNextGUIFrame = false;
		}
		CloseExpandedDropdownAndActiveTextbox();
	}

	public void HideAnyVisibleInterruptWindows() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && w.IsInterruptWindow )
				w.ShouldBeDrawnNextGUIFrame = false;
		}
	}

	/// <summary>
	/// True as soon as one visible window is flagged to block other input. The first match ends the
	/// scan.
	/// </summary>
	public bool GetIsPopupBlockingOtherInput() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && w.IsPopupAndShouldPreventOtherInput )
				return true;
		}
		return false;
	}

	public void HideFloatingControls() {
		this.shouldShowFloatingControls = false;
	}
	public void ShowFloatingControls() {
		this.shouldShowFloatingControls = true;
	}

	/// <summary>
	/// Returns the tier's counter plus the tier's block offset, then advances the counter. For
	/// example, tier 2 with counter 3 yields 2 * 1000000 + 3 = 2000003, and the next call for tier
	/// 2 yields 2000004.
	/// </summary>
	public static int GetNextWindowIDForTier( WindowOrderTier Tier ) {
		int result = NextWindowIDsByTier[ (int)Tier ] + (((int)Tier) * MAX_WINDOW_IDS_PER_TIER);
		NextWindowIDsByTier[ (int)Tier ] = NextWindowIDsByTier[ (int)Tier ] + 1;
		return result;
	}
	/// <summary>
	/// Tooltip-style windows never count. Each flag set to false excludes windows having the
	/// matching trait, so with all three flags false only a visible window that is none of
	/// palette-style, title-button-allowing or settings-button-allowing returns true.
	/// </summary>
	public bool GetHasOpenWindow( bool IncludePaletteStyleWindows, bool IncludeWindowsThatAllowTitleScreenWindowOpeningButtons, bool IncludeWindowsThatAllowSettingsButton ) {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && !w.IsTooltipStyleWindow && 
				( IncludePaletteStyleWindows || !w.IsPaletteStyleWindow ) &&
				( IncludeWindowsThatAllowTitleScreenWindowOpeningButtons || !w.AllowsTitleScreenWindowOpeningButtons ) &&
                !( !IncludeWindowsThatAllowSettingsButton && w.AllowsSettingsButton ) )
                return true;
		}
		return false;
	}

	public bool GetHasOpenInterruptWindow() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && w.IsInterruptWindow )
				return true;
		}
		return false;
	}

	public bool GetHasOpenDarknessWindow() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && w.IsCenteredDarkness )
				return true;
		}
		return false;
	}

	/// <summary>
	/// A window counts if it declares a textbox, or if it contains the control that currently holds
	/// the active textbox.
	/// </summary>
	public bool GetHasOpenTextboxWindow() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( !w.ShouldBeDrawnNextGUIFrame )
				continue;
			if ( w.ContainsTextbox )
				return true;
			if ( Instance.ActiveTextbox != null && w.GetContainsControl( Instance.ActiveTextbox ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// A disabled game HUD counts as suppressed even when no window asks for it.
	/// </summary>
	public bool GetHasOpenGameHUDSuppressingWindow() {
		if ( !Game.Instance.IsHUDEnabled )
			return true;
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame && w.SuppressesGameHUD )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Each visible window is set hidden and then shown again within the call, so it ends visible
	/// as before, while the flag passes through both assignments.
	/// </summary>
	public void ReOpenOpenWindows() {
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( w.ShouldBeDrawnNextGUIFrame ) {
				w.ShouldBeDrawnNextGUIFrame = false;
				w.ShouldBeDrawnNextGUIFrame = true;
			}
		}
	}

	/// <summary>
	/// With all GUI rendering off, no point counts as covered. Otherwise the checks run in order:
	/// visible windows that consume clicks, the expanded dropdown's popup area, then visible
	/// floating controls, and the last check is skipped while floating controls are hidden.
	/// </summary>
	public bool GetIsPointWithinAShownWindow(Vector2 Point) {
		if ( !this.ShouldRenderAnyGUI )
			return false;
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			if ( !w.ShouldBeDrawnNextGUIFrame )
				continue;
			if ( !w.ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
				continue;
			if ( w.Bounds.Contains( Point ) )
				return true;
		}
		if ( this.ExpandedDropdown != null && this.ExpandedDropdown.GetLastPopupContentBounds().Contains( Point ) ) {
			return true;
		}
		if ( !shouldShowFloatingControls )
			return false;
		for ( int i = 0; i < FloatingControls.Count; i++ ) {
			AbstractZenmevelControl c = FloatingControls[i];
			if ( !c.IsVisible )
				continue;
			if ( c.childBounds.Contains( Point ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Converts the integer point to a Vector2 and defers to the Vector2 overload.
	/// </summary>
	public bool GetIsZenmevelPointWithinAShownWindow(ZenmevelPoint ZenmevelPoint) {
		return GetIsPointWithinAShownWindow( new Vector2( (float)ZenmevelPoint.X, (float)ZenmevelPoint.Y ) );
	}

	/// <summary>
	/// The dropdown change time is stamped only when a dropdown was actually open. Both references
	/// are cleared in every case.
	/// </summary>
	public void CloseExpandedDropdownAndActiveTextbox() {
        if ( ExpandedDropdown != null )
			Instance.LastDropdownExpandedChangedTime = DateTime.Now;
		this.ExpandedDropdown = null;
		this.ActiveTextbox = null;
	}

	public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType ) {
		AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, 0, 0 );
	}
	public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY ) {
		AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, AnchorX, AnchorY );
	}
	public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType ) {
		AddLineToNextTooltip( Line, Font, PriorityType, 0, 0 );
	}
	/// <summary>
	/// Once text is present, only DropdownItem lines are accepted. Non-dropdown lines are also
	/// dropped while a dropdown was rendered last pass, and empty lines are always dropped.
	/// Accepted lines are joined with a newline, and the latest line's font and anchor win: adding
	/// "A" and then the dropdown line "B" gives "A\nB" in B's font.
	/// </summary>
	public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY ) {
		if ( PriorityType != TooltipLinePriorityType.DropdownItem && this.NextToolTipText != null && this.NextToolTipText != "" )
			return; //already has one, and it won't take a dropdown override
		if ( PriorityType != TooltipLinePriorityType.DropdownItem && this.RenderedExpandedDropdownLastFrame )
			return;
		if ( Line == "" )
			return;
		this.NextToolTipFont = Font;
		this.NextToolTipAnchorX = AnchorX;
		this.NextToolTipAnchorY = AnchorY;
		if ( this.NextToolTipText == null || this.NextToolTipText.Length == 0 ) {
			this.NextToolTipText = Line;
		} else {
			this.NextToolTipText = this.NextToolTipText + "\n" + Line;
		}
	}

    
    /// <summary>
    /// Called as the tooltip's content delegate with the box's top-left corner, it draws the text 6
    /// pixels inside, matching the 6 pixels of padding DrawGUI adds to the box size.
    /// </summary>
    private void TooltipWindowFunctionCall(int WindowLeftX, int WindowTopY) {
		if ( Game.Instance.renderer == null )
			Game.Instance.renderer = new UnityRenderer();
		if ( this.CurrentToolTipText != null && this.CurrentToolTipText != "" && ContainsNonWhitespace( this.CurrentToolTipText ) ) {
			Game.Instance.renderer.DrawGUIText( this.CurrentToolTipText, WindowLeftX + 6, WindowTopY + 6, this.tooltipSize.Width, this.tooltipSize.Height, Color.white, this.CurrentToolTipFont );
		}
	}

	/// <summary>
	/// Only line feed, tab and space are treated as blank, so "\n \t" yields false while "\r" or
	/// any other character yields true. An empty string yields false.
	/// </summary>
	private bool ContainsNonWhitespace( string text ) {
		for ( int i = 0; i < text.Length; i++) {
			switch (text[ i ] ) {
				case (char)10://newline
				case (char)9://tab
				case (char)32://space
					break;
				default:
					return true;
			}
		}
		return false;
	}

	public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically ) {
		DrawTextViaRenderer( Bounds, Text, FontType, CenterHorizontally, CenterVertically, ColorMath.AlmostWhite );
	}

	/// <summary>
	/// Centering offsets by half the spare space. Bounds at x 100 with width 200 and text width 80
	/// give left = 100 + 60 = 160, and without centering the text starts at Bounds.x.
	/// </summary>
	public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically, Color Inner ) {
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Text, FontType );
		int left;
		int top;
		if ( CenterHorizontally )
			left = (int)Mathf.Round( Bounds.x + ((Bounds.width - size.Width) / 2) );
		else
			left = (int)Mathf.Round( Bounds.x );
		if ( CenterVertically )
			top = (int)Mathf.Round( Bounds.y + ((Bounds.height - size.Height) / 2) );
		else
			top = (int)Mathf.Round( Bounds.y );
		Game.Instance.renderer.DrawGUIText( Text, left, top, Bounds.width, Bounds.height, Inner, FontType );
	}

	public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType ) {
		return Game.Instance.renderer.MeasureGUIText( Text, FontType );
	}
	/// <summary>
	/// Measures text wrapped to MaxWidth, which is how the tooltip height is found for a chosen
	/// width.
	/// </summary>
	public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType, int MaxWidth ) {
		return Game.Instance.renderer.MeasureGUIText( Text, MaxWidth, FontType );
	}

	/// <summary>
	/// The event's type, key and character are captured first because rendering can turn the
	/// current event into Used. The order is fixed: floating controls, visible windows, then the
	/// queued dropdown and tooltip from the highest tier value down to 0, and finally the pending
	/// click delegate.
	/// </summary>
	public void DrawGUI() {
		if ( !this.ShouldRenderAnyGUI )
			return;
		// Drops the active textbox if the window it was last drawn in is no longer shown.
		if ( this.ActiveTextbox != null && this.ActiveTextbox.LastDrawnInWindow != null && !this.ActiveTextbox.LastDrawnInWindow.ShouldBeDrawnNextGUIFrame )
			this.ActiveTextbox = null;
		this.InitialEventType = Event.current.type;
		this.InitialKeyCode = Event.current.keyCode;
		this.InitialCharacter = Event.current.character;
		this.QueuedWindows.Clear();
		Vector3 mousePos = Event.current.mousePosition;
		bool hasOpenInterruptWindow = this.GetHasOpenInterruptWindow();
		// Floating controls draw before windows, only while they are enabled and no darkness or
		// interrupt window is open.
		if ( this.shouldShowFloatingControls ) {
			if ( !this.GetHasOpenDarknessWindow() ) {
				if ( !hasOpenInterruptWindow ) {
					//create a fake one that covers the whole screen for the sake of what the function wants
					Rect bounds = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
					for ( int i = 0; i < FloatingControls.Count; i++ ) {
						AbstractZenmevelControl c = FloatingControls[i];
						if ( c.IsVisible )
							c.Render( bounds, FloatingControlsScrollArea, mousePos );
					}
				}
			}
		}
		// The tier lists are filled once. An empty bottomLayerWindows marks the first pass, and
		// later passes skip this block.
		if ( this.bottomLayerWindows.Count == 0 ) {
			//initialization
			if ( GameButtonWindow.Instances.Count == 0 )
				GameButtonWindow.Initialize();
			this.bottomLayerWindows.Add( AlertsWindow.Instance );
			this.bottomLayerWindows.Add( MessagesWindow.Instance );
			this.bottomLayerWindows.Add( ResourceWindow.Instance );
			this.bottomLayerWindows.Add( PlanetarySummaryWindow.Instance );
			foreach ( AbstractZenmevelWindow w in GameButtonWindow.Instances )
				this.bottomLayerWindows.Add( w );
			this.bottomLayerWindows.Add( GameSmallButtonWindow.Instance );
			this.bottomLayerWindows.Add( SelectionDescriptionWindow.Instance );
			this.bottomLayerWindows.Add( LobbyOptions.Instance );
			this.bottomLayerWindows.Add( LobbyPlayer.Instance );

			this.popupWindows.Add( InGameStatsWindow.Instance );
			this.popupWindows.Add( UnitTypeSelectionWindow.Instance );
			this.popupWindows.Add( InGameMenu.Instance );
			this.popupWindows.Add( SaveGameMenu.Instance );
			this.popupWindows.Add( SettingsMenu.Instance );
			this.popupWindows.Add( InputBindingsMenu.Instance );
			this.popupWindows.Add( ChatPopup.Instance );
			this.popupWindows.Add( TextboxInputPopup.Instance );
			this.popupWindows.Add( PlanetNotesWindow.Instance );
			this.popupWindows.Add( PerPlayerControlsWindow.Instance );
			this.popupWindows.Add( ProfileMenu.Instance );
			this.popupWindows.Add( EditProfileWindow.Instance );
			this.popupWindows.Add( DirectConnectWindow.Instance );
			this.popupWindows.Add( FindLANGameWindow.Instance );
			this.popupWindows.Add( LoadGameMenu.Instance );
			this.popupWindows.Add( UpdateProgress.Instance );
			this.popupWindows.Add( LicenseKeysWindow.Instance );
			this.popupWindows.Add( ContextMenuWindow.Instance );

			this.psuedoTooltipWindows.Add( BonusShipTypeDetailWindow.Instance );
			this.psuedoTooltipWindows.Add( PlanetarySummaryItemDetailWindow.Instance );
			this.psuedoTooltipWindows.Add( ShipDetailWindow.Instance );
			this.psuedoTooltipWindows.Add( BuyTypeDetailWindow.Instance );
			this.psuedoTooltipWindows.Add( TechTypeDetailWindow.Instance );
			this.psuedoTooltipWindows.Add( PlanetDetailWindow.Instance );

			this.interruptWindows.Add( ConfirmPopup.Instance );
			this.interruptWindows.Add( ConnectionStatusWindow.Instance );
			this.interruptWindows.Add( Popup.Instance );
			this.interruptWindows.Add( LoadingWindow.Instance );
		}
		// Per-window preparation runs only on the last OnGUI call before the real repaint, so it
		// happens once per drawn frame rather than on each layout or input event.
		if ( Game.IsLastOnGUICallBeforeActualRepaint ) {
			//Pre render logic, where necessary
			LoadingWindow.Instance.PerformPreGUILogic();
			LobbyPlayer.Instance.PerformPreGUILogic();
			LobbyOptions.Instance.PerformPreGUILogic();

			BonusShipTypeDetailWindow.Instance.PerformPreGUILogic();
			AlertsWindow.Instance.PerformPreGUILogic();
			MessagesWindow.Instance.PerformPreGUILogic();
			PlanetarySummaryWindow.Instance.PerformPreGUILogic();
			PlanetarySummaryItemDetailWindow.Instance.PerformPreGUILogic();
			ResourceWindow.Instance.PerformPreGUILogic();
			SelectionDescriptionWindow.Instance.PerformPreGUILogic();
			ShipDetailWindow.Instance.PerformPreGUILogic();
			BuyTypeDetailWindow.Instance.PerformPreGUILogic();
			TechTypeDetailWindow.Instance.PerformPreGUILogic();
			PlanetDetailWindow.Instance.PerformPreGUILogic();
			ManagePlayersMenu.Instance.PerformPreGUILogic();
			ContextMenuWindow.Instance.PerformPreGUILogic();
			MessageLogButtonWindow.Instance.PerformPreGUILogic();
			GalaxyMapHelperWindow.Instance.PerformPreGUILogic();

			foreach ( GameButtonWindow w in GameButtonWindow.Instances )
				w.PerformPreGUILogic();
			GameSmallButtonWindow.Instance.PerformPreGUILogic();
			MainMenu.Instance.PerformPreGUILogic();
		}

		// Starts true and is cleared when an always-on-top window renders. The dropdown and
		// tooltip are only shown while it stays true.
		bool hasOpenAlwaysOnTopWindow = true;
		for ( int i = 0; i < AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			// The per-window drawn marker is reset on the first OnGUI call of a frame, but not
			// while an interrupt window is open, so the last non-interrupt state survives the
			// interruption.
			if ( Game.IsFirstOnGUICallOfGUIFrame ) {
				if ( !hasOpenInterruptWindow )
					w.WasDrawnLastNonInterruptRepaint = false;
			}
			// While an interrupt window is open, only interrupt windows render.
			if ( w.ShouldBeDrawnNextGUIFrame &&
				( !hasOpenInterruptWindow || w.IsInterruptWindow ) ) {
				if ( w.NeedsPreShow )
					w.PreShow();
				// Keeps at least a 30-pixel strip of each window on screen. On a 1080-pixel-high
				// screen a window at y 1200 is moved to 1050, and one at y -40 is moved to 0.
				if ( w.Bounds.y < 0 )
					w.SetY( 0 );
				else if ( w.Bounds.y > Game.Instance.ActualHeight - 30 )
					w.SetY( Game.Instance.ActualHeight - 30 );
				if ( w.Bounds.x < 0 )
					w.SetX( 0 );
				else if ( w.Bounds.x > Game.Instance.ActualWidth - 30 )
					w.SetX( Game.Instance.ActualWidth - 30 );
				w.Render( mousePos );
				// Uses the captured event type because rendering the window may already have
				// marked the current event Used.
				if ( this.InitialEventType == EventType.KeyDown && Event.current.keyCode != KeyCode.None ) {
					w.HandleKeyDown( Event.current.keyCode, Event.current.modifiers );
				}
				if ( w.IsAlwaysOnTop )
					hasOpenAlwaysOnTopWindow = false;
			}
		}


		// While an interrupt window is open, the dropdown shows only if its own window is an
		// interrupt window.
		bool hasExpandedDropdown = this.ExpandedDropdown != null && ( !hasOpenInterruptWindow || this.ExpandedDropdown.LastDrawnInWindow.IsInterruptWindow ) && hasOpenAlwaysOnTopWindow;
		bool hasTooltip = this.NextToolTipText != null && this.ContainsNonWhitespace( this.NextToolTipText ) && hasOpenAlwaysOnTopWindow;

		//The dropdown should combine with the input stream for the window as a whole if it is above the window,
		//whereas if it is /below/ the window, we need to keep it in its own separate input handling queue
		if ( hasExpandedDropdown ) {
			// This flag is read by AddLineToNextTooltip on the next pass to reject non-dropdown
			// tooltip lines.
			this.RenderedExpandedDropdownLastFrame = true;
			ExpandedDropdown.RenderPopupContent();
		} else {
			this.RenderedExpandedDropdownLastFrame = false;
		}

		//the tooltips are aggregated for the whole screen, so we want it separate here
		if ( hasTooltip ) {
			this.CurrentToolTipText = this.NextToolTipText;
			this.CurrentToolTipFont = this.NextToolTipFont;
			this.CurrentToolTipAnchorX = NextToolTipAnchorX;
			this.CurrentToolTipAnchorY = NextToolTipAnchorY;
			if ( Game.Instance.renderer == null )
				Game.Instance.renderer = new UnityRenderer();
			// Despite its name, this flag is true when either anchor coordinate is non-zero, so an
			// anchor of (0, 0) means follow the mouse.
			bool anchorX = this.CurrentToolTipAnchorX != 0 || this.CurrentToolTipAnchorY != 0;
			bool anchorOnRight = true;
			int maxWidthIfTooSmall = -1;
			if ( !anchorX ) {
				bool isRelatedToWindow = false;
				Rect wWindowBounds = ZenmevelRectangle.UnityRect_Empty;
				// Unanchored tooltips over the dropdown popup or a visible context menu are moved
				// beside that box, on whichever side has more room. For a box spanning x 300 to
				// 600 on a 1280-wide screen, the left room is 290 and the right room is 670, so
				// the anchor becomes x 605 with the tooltip to its right, limited to 670 pixels
				// wide.
				if ( this.ExpandedDropdown != null && this.ExpandedDropdownWindowBounds.Contains( mousePos ) ) {
					isRelatedToWindow = true;
					wWindowBounds = this.ExpandedDropdownWindowBounds;
				} else if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame && ContextMenuWindow.Instance.Bounds.Contains( mousePos ) ) {
					isRelatedToWindow = true;
					wWindowBounds = ContextMenuWindow.Instance.Bounds;
				}
				if ( isRelatedToWindow ) {
					anchorX = true;
					int putOnLeftWidth = ( (int)wWindowBounds.x - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW );
					int putOnRightWidth = Game.Instance.ActualWidth - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW - (int)wWindowBounds.xMax;
					if ( putOnRightWidth > putOnLeftWidth ) {
						this.CurrentToolTipAnchorX = (int)wWindowBounds.xMax + 5;
						anchorOnRight = false;
						maxWidthIfTooSmall = putOnRightWidth;
					} else {
						this.CurrentToolTipAnchorX = (int)wWindowBounds.x - 5;
						anchorOnRight = true;
						maxWidthIfTooSmall = putOnLeftWidth;
					}

					this.CurrentToolTipAnchorY = (int)mousePos.y;
				}
			}
			int maxWidth;
			// Anchored tooltips start 250 pixels wide. When anchored on the right, the box is
			// placed to end at the anchor, and 30 pixels below the anchor's y.
			if ( anchorX ) {
				if ( anchorOnRight )
					tooltipWindowBoxBounds.x = (float)(CurrentToolTipAnchorX - 250 - 6);
				else
					tooltipWindowBoxBounds.x = (float)CurrentToolTipAnchorX;
				tooltipWindowBoxBounds.y = (float)(CurrentToolTipAnchorY + 30);
				maxWidth = 250;
				if ( maxWidthIfTooSmall >= 0 && maxWidth > maxWidthIfTooSmall )
					maxWidth = maxWidthIfTooSmall;
			} else {
				// A tooltip that follows the mouse starts 6 pixels left of and 30 pixels below the
				// cursor. Its width is the room left to the screen edge minus 12, but never under
				// 250. At mouse x 100 on a 1280-wide screen that gives 1280 - 94 - 12 = 1174.
				tooltipWindowBoxBounds.x = mousePos.x - 6;
				tooltipWindowBoxBounds.y = mousePos.y + 30;
				maxWidth = Game.Instance.ActualWidth - Mathf.RoundToInt( tooltipWindowBoxBounds.x ) - 6 - 6;
				if ( maxWidth < 250 )
					maxWidth = 250;
			}
			this.tooltipSize = Game.Instance.renderer.MeasureGUIText( this.CurrentToolTipText, maxWidth, this.CurrentToolTipFont );
			// At most one wider retry is made, choosing the first of 500, 400 or 300 whose height
			// test passes and which fits the side room. For example, a height of 450 at width 250
			// is remeasured at width 400.
			if ( tooltipSize.Height > 500 && maxWidth < 500 && ( maxWidthIfTooSmall < 0 || maxWidthIfTooSmall >= 500 ) ) {
				//try 500
				maxWidth = 500;
				tooltipSize = Game.Instance.renderer.MeasureGUIText( this.CurrentToolTipText, maxWidth, this.CurrentToolTipFont );
			} else if ( tooltipSize.Height > 400 && maxWidth < 400 && ( maxWidthIfTooSmall < 0 || maxWidthIfTooSmall >= 400 ) ) {
				//try 400
				maxWidth = 400;
				tooltipSize = Game.Instance.renderer.MeasureGUIText( this.CurrentToolTipText, maxWidth, this.CurrentToolTipFont );
			} else if ( tooltipSize.Height > 300 && maxWidth < 300 && ( maxWidthIfTooSmall < 0 || maxWidthIfTooSmall >= 300 ) ) {
				//try 300
				maxWidth = 300;
				tooltipSize = Game.Instance.renderer.MeasureGUIText( this.CurrentToolTipText, maxWidth, this.CurrentToolTipFont );
			}

			// Width and height each gain 12 pixels: 6 pixels of text inset and 6 for the tooltip
			// style.
			tooltipWindowBoxBounds.width = (float)( tooltipSize.Width + 6 + 6 ); //6 for the text spacing, 6 for the tooltip style
			tooltipWindowBoxBounds.height = (float)( tooltipSize.Height + 6 + 6 );
			if ( anchorX ) {
				if ( anchorOnRight ) {
					// An anchor-on-right box whose wider measured width runs past the anchor is
					// shifted so its right edge sits on the anchor.
					if ( tooltipWindowBoxBounds.xMax > this.CurrentToolTipAnchorX )
						tooltipWindowBoxBounds.x = this.CurrentToolTipAnchorX - tooltipWindowBoxBounds.width;
				} else {
					//don't need to do anything, really, it'll render on the right side as specified
				}
			} else { 
				// A mouse-following box is pulled left until it ends at the screen's right edge,
				// and then up to end at the bottom edge.
				if ( tooltipWindowBoxBounds.xMax > Game.Instance.ActualWidth )
					tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - tooltipWindowBoxBounds.width;
			}
			if ( tooltipWindowBoxBounds.yMax > Game.Instance.ActualHeight )
				tooltipWindowBoxBounds.y = Game.Instance.ActualHeight - tooltipWindowBoxBounds.height;

			if ( tooltipWindowBoxBounds.y < mousePos.y + 30 ) {
				//if it's very close to the bottom of the screen, 
				//try putting it on above the cursor, 
				//ASSUMING that it can just barely fit there
				//if it can't fit, just leave it where it is
				float yAboveCursor = mousePos.y - 30 - tooltipWindowBoxBounds.height;
				// Moves the box above the cursor only if it fits completely there. Otherwise the
				// overlapping position from the bottom clamp is kept.
				if ( yAboveCursor > 0 )
					tooltipWindowBoxBounds.y = yAboveCursor;
			}
		}

		//wipe it so they can't linger
		NextToolTipText = "";

		//add 'em to the queue if they're allowed to be there
		if ( hasOpenAlwaysOnTopWindow ) {
			if ( hasExpandedDropdown ) {
				// The dropdown is queued with strict z-order handling so that windows behind it
				// cannot take mouse events inside its area.
				QueueWindowDisplay( ExpandedDropdownWindowBounds, WindowOrderTier.Dropdown, MainCameraLogic.Instance.CurrentSkin.window, new ZenmevelQueuedWindowDelegate( ExpandedDropdown.RenderActualPopupContent ), null, true );
			}
			if ( hasTooltip ) {
				QueueWindowDisplay( tooltipWindowBoxBounds, WindowOrderTier.Tooltip, MainCameraLogic.Instance.CurrentSkin.customStyles[5], TooltipWindowFunctionCall, null, false );
			}
		}




		// The repaint timer restarts on the last call before each real repaint.
		if ( Game.IsLastOnGUICallBeforeActualRepaint ) DeltaTimeSinceLastRepaint = 0f;

		//set up input for predelegated windows
		bool shouldHandleDropdownInput = true;
		// Key, repaint and layout events are never rerouted; only other event types over an
		// expanded dropdown go through the tier filter below.
		switch ( Event.current.type ){
			case EventType.KeyDown:
			case EventType.Repaint:
			case EventType.Layout:
				shouldHandleDropdownInput = false;
				break;
		}
		if ( !hasExpandedDropdown )
			shouldHandleDropdownInput = false;

		if ( shouldHandleDropdownInput ) {
			this.LowestTierThatMayHandleTheEvent = WindowOrderTier.Bottom;
			this.EventTypeToHandle = Event.current.type;
			bool foundOne = false;
			// Scans from CenteredDarkness toward Bottom and stops at the first strict window
			// containing the mouse. If one is found, the event is hidden as Used from the tiers
			// drawn before it.
			for ( WindowOrderTier tier = WindowOrderTier.CenteredDarkness; tier < WindowOrderTier.Bottom; tier++ ) {
				for ( int i = 0; i < QueuedWindows.Count; i++ ) {
					ZenmevelQueuedWindow w = QueuedWindows[i];
					if ( w.OrderTier != tier )
						continue;
					if ( !w.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow ) {
						//this is not a window that we want to keep from ever getting input, so we don't check it here.
						//and if we're currently processing a level too far below this, we'll disrupt other input
						continue;
					}
					if ( w.Bounds.Contains( mousePos ) ) {
						LowestTierThatMayHandleTheEvent = tier;
						foundOne = true;
						break;
					}
				}
				if ( foundOne ) break;
			}
			if ( foundOne ) {
				//this will preempt almost any mouse input, because the mouse is over SOME window, but the reason we're going this route
				//instead is because the mouse is not over THIS window, but also needs to not interact with anything that is
				//sitting behind it
				Event.current.type = EventType.Used;
			}
		}
		bool hasPostDowngraded = false;
		// Draws from Bottom down to tier 0, so lower tier values are drawn later and sit on top.
		// When the loop reaches the recorded tier, the saved event type is restored once, letting
		// that tier and those drawn after it handle the event.
		for ( WindowOrderTier tier = WindowOrderTier.Bottom; tier >= 0; tier-- ) {
			if ( shouldHandleDropdownInput ) {
				//this allows us to only let the dropdown get input once we have hit the dropdown, rather than within the normal GUI.Box call
				//which will allow it to get input before whatever is behind it.  You can't alter "keyboard control" in the middle of
				//wanting keyboard input, so we are able to eat things until we hit the dropdown level without worrying about
				//it taking over things out of turn
				if ( !hasPostDowngraded ) {
					if ( tier <= this.LowestTierThatMayHandleTheEvent ) {
						Event.current.type = this.EventTypeToHandle;
						hasPostDowngraded = true;
					}
				}
			}
			for ( int i = 0; i < QueuedWindows.Count; i++ ) {
				ZenmevelQueuedWindow w = QueuedWindows[i];
				if ( w.OrderTier != tier )
					continue;
				// Each queued window gets its styled box first, and then its delegate draws the
				// contents from the box's top-left corner.
				GUI.Box( w.Bounds, "", w.Style );
				w.ContentGenerationDelegate( (int)w.Bounds.xMin, (int)w.Bounds.yMin );
			}
		}
		QueuedWindows.Clear();
		// The pending click runs after all drawing, so a click handler that opens or closes
		// windows does not disturb the pass that detected the click. A thrown exception is logged,
		// and the delegate is cleared either way.
		if ( queuedClickDelegate != null ) {
			try {
				queuedClickDelegate.Execute();
			} catch ( Exception e ) {
				ZenmevelDebugging.ZenmevelDebugLog( "QueuedClickDelegate failed with exception" + Environment.NewLine + e.ToString() + Environment.NewLine + e.StackTrace );
			}
		}
		this.ClearQueuedDelegates();
	}

	/// <summary>
	/// Hides every window except the two lobby windows, after letting each one reset itself. It
	/// also clears local messages, the dropdown, the textbox and queued windows.
	/// </summary>
	public void ReinitializeForNewGame() {
		LocalMessages.Clear();
		for ( int i = 0; i < this.AllWindows.Count; i++ ) {
			AbstractZenmevelWindow w = AllWindows[i];
			w.ReinitializeForNewGame();
			if ( w != LobbyOptions.Instance && w != LobbyPlayer.Instance )//those have special handling for when you return from a game, instead of just directly into a new game
				w.ShouldBeDrawnNextGUIFrame = false;
		}
		this.CloseExpandedDropdownAndActiveTextbox();
		QueuedWindows.Clear();
		MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
	}

	/// <summary>
	/// True if any stored local message is still marked new.
	/// </summary>
	public bool HasNewMessage {
		get {
			for ( int i = 0; i < LocalMessages.Count; i++ ) {
				TextLine l = LocalMessages[i];
				if ( l.IsNew )
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Marks the line new and flags the stats window so it knows a chat line has arrived since the
	/// log was last shown.
	/// </summary>
	public void AddLocalMessage( TextLine MessageTextLine ) {
		MessageTextLine.IsNew = true;
		LocalMessages.Add( MessageTextLine );
		InGameStatsWindow.Instance.ChatLineHasComeInSinceLastLogDisplay = true;
	}
	public void AddLocalMessage( string MessageText ) {
		TextLine t = new TextLine( "", MessageText, FontType.LightNormal, ColorMath.LightBlue );
		this.AddLocalMessage( t );
	}
	public void AddLocalMessage( string MessageText, Color Color ) {
		TextLine t = new TextLine( "", MessageText, FontType.LightNormal, Color );
		this.AddLocalMessage( t );
	}

	/// <summary>
	/// Leaves the strict z-order flag at the value Create gives it. Use the six-argument overload
	/// to set it explicitly.
	/// </summary>
	public void QueueWindowDisplay( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject ) {
		ZenmevelQueuedWindow w = ZenmevelQueuedWindow.Create( Bounds, OrderTier, Style, ContentGenerationDelegate, WindowObject );
		this.QueuedWindows.Add( w );
	}
	public void QueueWindowDisplay( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject, bool ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow ) {
		ZenmevelQueuedWindow w = ZenmevelQueuedWindow.Create( Bounds, OrderTier, Style, ContentGenerationDelegate, WindowObject );
		w.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;
		this.QueuedWindows.Add( w );
	}

	/// <summary>
	/// Each overload discards any earlier pending click before storing its own, which DrawGUI runs
	/// once at the end of the pass.
	/// </summary>
	public void SetClickDelegateToBeCalled( ZenmevelButtonClickDelegate Delegate ) {
		ClearQueuedDelegates();
		this.queuedClickDelegate = new ZenmevelQueuedButtonClickDelegate( Delegate );
	}
	public void SetClickDelegateToBeCalled<T>( ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick ) {
		ClearQueuedDelegates();
		this.queuedClickDelegate = new ZenmevelQueuedButtonSetItemClickDelegate<T>( Delegate, Item, IsDoubleClick );
	}
	public void SetClickDelegateToBeCalled<T>( ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item, T OldItem ) {
		ClearQueuedDelegates();
		this.queuedClickDelegate = new ZenmevelQueuedSingleSelectItemClickDelegate<T>( Delegate, Item, OldItem );
	}
	private void ClearQueuedDelegates() {
		queuedClickDelegate = null;
	}
}
