/*
 * A single draggable top-tier window that lists context menu items as a column of buttons. The
 * items come either from a fixed list or from a ContextMenuItemSet, which refills the buttons on
 * every render. Show, SwitchTo and ShowDefaultIfAny choose the menu, size the window and place it
 * on screen. SubclassPreRender then refreshes the explanation label and buttons each frame, and
 * hides the window when the set yields no items. The public destination, circle-point,
 * painted-area, text and snap fields hold multi-stage input state. That state is reset when the
 * menu changes, when the window stops being drawn and on a new game.
 */
using System;
using System.Collections.Generic;

public class ContextMenuWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Caps the rows Resize makes visible. Any items beyond this are reached by scrolling.
	/// </summary>
	private const int maxButtonsToShowAtOnce = 20;

	/// <summary>
	/// Bottom edge Y from the last bottom-anchored placement, or 0 for top-anchored.
	/// SubclassPreRender reuses it to re-place the window when its size changes. A bottom edge of
	/// exactly 0 is treated as top-anchored.
	/// </summary>
	private int BottomAlign;

	protected ZenmevelLabel subclassExplanationLabel = null;

	private ZenmevelButtonSet<ContextMenuItem> buttonSet = null;

	public ContextMenuItemSet Menu = null;

	/// <summary>
	/// Menu as of the previous render. When it differs from Menu, SubclassPreRender treats the set
	/// as new: it clears the label and asks for a fresh population.
	/// </summary>
	private ContextMenuItemSet lastDrawnMenu = null;

	public bool ShouldDrawDestination = false;

	public bool IsSettingDestination = false;

	public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);

	public bool ShouldDrawArcRadius = false;

	public bool IsSettingPointOnCircle = false;

	public ZenmevelPoint PointOnCircle = ZenmevelPoint.Create(0, 0);

	public bool ShouldDrawPaintedAreas = false;

	public readonly List<ZenmevelRectangle> PaintedAreas = new List<ZenmevelRectangle>();

	public ContextMenuCaptureTextInputDelegate TextReceivingDelegate = null;

	public string TextReceivingPrompt = null;

	public bool ShouldCheckForSnap = false;

	public bool ShouldCheckForSnapIfShiftKeyHeld = false;

	public bool SnapToSignificantObject = false;

	/// <summary>
	/// The only instance, since the constructor is private.
	/// </summary>
	public static ContextMenuWindow Instance = new ContextMenuWindow();

	private ContextMenuWindow()
		: base(WindowOrderTier.Top)
	{
		AllowsDragging = true;
	}

	protected override void SubclassReinitializeForNewGame()
	{
		// Besides the multi-stage fields, this also forgets the current and last drawn menu.
		Menu = null;
		lastDrawnMenu = null;
		ShouldDrawDestination = false;
		IsSettingDestination = false;
		DestinationPoint = ZenmevelPoint.Create(0, 0);
		ShouldDrawArcRadius = false;
		IsSettingPointOnCircle = false;
		PointOnCircle = ZenmevelPoint.Create(0, 0);
		ShouldDrawPaintedAreas = false;
		PaintedAreas.Clear();
		TextReceivingDelegate = null;
		TextReceivingPrompt = null;
		ShouldCheckForSnap = false;
		ShouldCheckForSnapIfShiftKeyHeld = false;
		SnapToSignificantObject = false;
	}

	protected override void SubclassInit()
	{
		subclassExplanationLabel = AddLabel(400, 40, "");
		subclassExplanationLabel.MaximumWidthForAutosizeToText = (int)subclassExplanationLabel.childBounds.x;
		// Buttons are 26 pixels tall, which Resize relies on when sizing. A click reads the
		// current click type once for each of the left, right and middle flags. The double-click
		// flag comes from the button set.
		buttonSet = AddButtonSet<ContextMenuItem>(400, 520, 26, null, delegate(ContextMenuItem Item, bool IsDoubleClick)
		{
			Item.HandleClick(ContextMenuClickData.Create(ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left, IsDoubleClick, ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right, ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Middle));
		}, (ContextMenuItem Item) => ZenmevelGUIContent.GetNextFree(Item.GetStringForDisplay()));
		// Hover is forwarded to the item, which can use it to add tooltip text.
		buttonSet.SetItemMouseoverDelegate(delegate(ContextMenuItem Item)
		{
			Item.HandleMouseover();
		});
		buttonSet.NeverShowScrollbar = false;
		SetFromControls();
	}

	public override void PerformPreGUILogic()
	{
		if (!ShouldBeDrawnNextGUIFrame)
		{
			// While hidden, the window forgets the last menu, so the next show counts as a new
			// menu, and drops unfinished multi-stage input.
			lastDrawnMenu = null;
			ClearMultiStageInputFields();
		}
		else if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
		{
			// Keeps the menu hidden when there is no game, in the lobby, during unit chart export,
			// at game start, or while a window that suppresses the game HUD is open.
			base.ShouldBeDrawnNextGUIFrame = false;
		}
	}

	protected override void SubclassPreShow()
	{
	}

	protected override bool SubclassPreRender()
	{
		if (Menu != null)
		{
			if (Menu != lastDrawnMenu)
			{
				// A new set starts with an empty explanation, so the previous set's text is not
				// shown.
				subclassExplanationLabel.SetText("");
				subclassExplanationLabel.AutosizeToText();
			}
			// Reading the buffer also resets it. An empty buffer leaves the label's current text
			// in place.
			if (!Menu.ExplanationBuffer.GetIsEmpty())
			{
				subclassExplanationLabel.SetText(Menu.ExplanationBuffer.GetStringAndResetForNextUpdate());
				subclassExplanationLabel.AutosizeToText();
			}
			// The second argument tells the set whether this is its first population since the
			// menu changed.
			Menu.PopulateButtonSet(buttonSet, Menu != lastDrawnMenu);
			// A set with no items closes the window and cancels this frame's render.
			if (buttonSet.GetItems().Count <= 0)
			{
				base.ShouldBeDrawnNextGUIFrame = false;
				return false;
			}
			// The window is resized and re-placed every frame because the item count and label
			// height can change. A bottom-anchored window keeps its bottom edge at BottomAlign and
			// grows upward; otherwise the current top-left is kept.
			Resize();
			int desiredX = (int)Bounds.x;
			int desiredY;
			bool positionIsForBottomLeft;
			if (BottomAlign == 0)
			{
				desiredY = (int)Bounds.y;
				positionIsForBottomLeft = false;
			}
			else
			{
				desiredY = BottomAlign;
				positionIsForBottomLeft = true;
			}
			TryForPosition(desiredX, desiredY, positionIsForBottomLeft);
		}
		// This also runs when Menu is null, so showing a fixed list leaves lastDrawnMenu null.
		lastDrawnMenu = Menu;
		return true;
	}

	/// <summary>
	/// Shows a fixed item list. Menu is set to null so SubclassPreRender leaves these buttons
	/// untouched, and multi-stage input is always cleared.
	/// </summary>
	public void Show(int DesiredX, int DesiredY, List<ContextMenuItem> MenuItems, bool PositionIsForBottomLeft)
	{
		if (!HasInitialized)
		{
			// Initialization creates the label and the button set that the following steps use.
			PreShow();
		}
		ClearMultiStageInputFields();
		Menu = null;
		buttonSet.ClearItems();
		buttonSet.SetItems(MenuItems);
		Resize();
		TryForPosition(DesiredX, DesiredY, PositionIsForBottomLeft);
		base.ShouldBeDrawnNextGUIFrame = true;
	}

	/// <summary>
	/// Shows an item set. The buttons are emptied here and filled by the set on the next render.
	/// Multi-stage input survives only when the same set is shown again.
	/// </summary>
	public void Show(int DesiredX, int DesiredY, ContextMenuItemSet Menu, bool PositionIsForBottomLeft)
	{
		if (!HasInitialized)
		{
			PreShow();
		}
		if (this.Menu != Menu)
		{
			ClearMultiStageInputFields();
		}
		this.Menu = Menu;
		buttonSet.ClearItems();
		Resize();
		TryForPosition(DesiredX, DesiredY, PositionIsForBottomLeft);
		base.ShouldBeDrawnNextGUIFrame = true;
	}

	public void SwitchTo(ContextMenuItemSet Menu)
	{
		if (!HasInitialized)
		{
			PreShow();
		}
		// Records whether no set was active before the switch. Only then is the window moved, with
		// its top-left at the mouse; otherwise it stays where it is.
		bool flag = this.Menu == null;
		if (this.Menu != Menu)
		{
			ClearMultiStageInputFields();
		}
		this.Menu = Menu;
		buttonSet.ClearItems();
		Resize();
		if (flag)
		{
			TryForPosition(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false);
		}
		base.ShouldBeDrawnNextGUIFrame = true;
	}

	public void ShowDefaultIfAny(int DesiredX, int DesiredY, bool PositionIsForBottomLeft)
	{
		// Does nothing while the window is already showing or at game start.
		if (ShouldBeDrawnNextGUIFrame || Game.Instance.RunStatus == RunStatus.GameStart)
		{
			return;
		}
		Game.Instance.SkipNextMouseUp = true;
		// The object menu is used only with a non-empty selection outside the galaxy view;
		// otherwise the top-level menu is shown.
		if (Game.Instance.selectedObjs != null && !Game.Instance.ShowGalaxyView && Game.Instance.selectedObjs.Count > 0)
		{
			Show(DesiredX, DesiredY, GenericForegroundObjectTopLevelContextMenuItemSet.Instance, PositionIsForBottomLeft);
		}
		else
		{
			Show(DesiredX, DesiredY, TopLevelContextMenuItemSet.Instance, PositionIsForBottomLeft);
		}
	}

	private void Resize()
	{
		// Clamps the row count to the range 1 to 20. For example, 25 items give 20 rows (520
		// pixels), and 0 items still give one row.
		int visibleRows = buttonSet.GetItems().Count;
		if (visibleRows > maxButtonsToShowAtOnce)
		{
			visibleRows = maxButtonsToShowAtOnce;
		}
		if (visibleRows < 1)
		{
			visibleRows = 1;
		}
		buttonSet.childBounds.y = subclassExplanationLabel.childBounds.yMax + 2f;
		buttonSet.SetHeight(visibleRows * 26);
		// The button set sits 2 pixels below the explanation label, or at the label's top when the
		// label is empty. SetFromControls then recomputes the window bounds from the controls.
		buttonSet.childBounds.y = ((!(subclassExplanationLabel.GetText() == "")) ? (subclassExplanationLabel.childBounds.yMax + 2f) : subclassExplanationLabel.childBounds.y);
		SetFromControls();
	}

	/// <summary>
	/// Places the window at X,Y, read as the top-left corner or, with the flag set, the bottom-left
	/// corner. It then shifts the window left or up so it ends at least 10 pixels inside the right
	/// and bottom screen edges. For example, width 300 at X 1700 on a 1920-wide screen gives right
	/// 2000 and overflow 90, so left becomes 1610. The left and top edges are not clamped.
	/// </summary>
	private void TryForPosition(int X, int Y, bool PositionIsForBottomLeft)
	{
		// Stored so SubclassPreRender can re-place the window with the same anchor.
		BottomAlign = (PositionIsForBottomLeft ? Y : 0);
		int windowWidth = (int)Bounds.width;
		int left = X;
		int right = left + windowWidth;
		int overflowRight = right - (Game.Instance.ActualWidth - 10);
		if (overflowRight > 0)
		{
			left -= overflowRight;
		}
		int windowHeight = (int)Bounds.height;
		int top = Y;
		if (PositionIsForBottomLeft)
		{
			top -= windowHeight;
		}
		int bottom = top + windowHeight;
		int overflowBottom = bottom - (Game.Instance.ActualHeight - 10);
		if (overflowBottom > 0)
		{
			top -= overflowBottom;
		}
		SetPosition(left, top);
	}

	private void ClearMultiStageInputFields()
	{
		ShouldDrawDestination = false;
		IsSettingDestination = false;
		DestinationPoint = ZenmevelPoint.Create(0, 0);
		ShouldDrawArcRadius = false;
		IsSettingPointOnCircle = false;
		PointOnCircle = ZenmevelPoint.Create(0, 0);
		ShouldDrawPaintedAreas = false;
		PaintedAreas.Clear();
		TextReceivingDelegate = null;
		TextReceivingPrompt = null;
		ShouldCheckForSnap = false;
		ShouldCheckForSnapIfShiftKeyHeld = false;
		SnapToSignificantObject = false;
	}

	public ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent(ClickType ClickType)
	{
		// The active set decides what a mouse-down outside the window does. With no set, which
		// includes a fixed list, the result is EventHadNoResult.
		if (Menu != null)
		{
			return Menu.CheckOutsideMouseDownEvent(ClickType);
		}
		return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
	}

	public void ShowGalaxyDisplayContextMenu(ZenmevelPoint WindowOpeningPoint)
	{
		// Fills the shared popup list box with galaxy display modes. It adds a fixed core list,
		// then modes that depend on options, minor factions, plots and champion players, and
		// always ends with the two custom modes.
		Game.Instance.PopupListbox.StartAddingItems(Language.MMapModes, false, null);
		List<GalaxyDisplayMode> list = new List<GalaxyDisplayMode>();
		list.Add(GalaxyDisplayMode.Normal);
		list.Add(GalaxyDisplayMode.My_Ships);
		list.Add(GalaxyDisplayMode.My_And_Allied_Ships);
		list.Add(GalaxyDisplayMode.Starships);
		list.Add(GalaxyDisplayMode.Metal_Used);
		list.Add(GalaxyDisplayMode.Knowledge_Found);
		list.Add(GalaxyDisplayMode.My_Science_Labs);
		list.Add(GalaxyDisplayMode.Scouts_And_Missiles);
		list.Add(GalaxyDisplayMode.Last_Scouted);
		list.Add(GalaxyDisplayMode.All_Constructors);
		list.Add(GalaxyDisplayMode.DetectedThreat);
		list.Add(GalaxyDisplayMode.Incoming_Waves);
		list.Add(GalaxyDisplayMode.Hostile_Wormholes);
		list.Add(GalaxyDisplayMode.DetectedAIPReducers);
		list.Add(GalaxyDisplayMode.DetectedAdvancedResearchStations);
		list.Add(GalaxyDisplayMode.DetectedAdvancedFactories);
		list.Add(GalaxyDisplayMode.DetectedAdvancedStarshipConstructors);
		list.Add(GalaxyDisplayMode.DetectedAIDesignBackupServers);
		list.Add(GalaxyDisplayMode.DetectedFabricators);
		list.Add(GalaxyDisplayMode.DetectedMinorFactionObjects);
		// The unexplored wormhole mode is offered only when non-scouted links are hidden.
		if (!Game.Instance.Options.ShowsNonScoutedWormholeLinks)
		{
			list.Add(GalaxyDisplayMode.Unexplored_Wormholes);
		}
		if (Game.Instance.Options.HasCoreShieldGenerators)
		{
			list.Add(GalaxyDisplayMode.DetectedCoreShieldGenerators);
		}
		if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsEasy) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsModerate) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsHard) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemEasy) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemModerate) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemHard))
		{
			list.Add(GalaxyDisplayMode.DetectedBrokenGolems);
		}
		if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftEasy) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftModerate) || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftHard))
		{
			list.Add(GalaxyDisplayMode.DetectedAsteroids);
		}
		if (Game.Instance.Options.GetHasPlot(AIPlot.EXP2_Subroutines))
		{
			list.Add(GalaxyDisplayMode.Detected_Hybrids);
			list.Add(GalaxyDisplayMode.Detected_HybridFacilities);
		}
		if (OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
		{
			list.Add(GalaxyDisplayMode.Champions);
			list.Add(GalaxyDisplayMode.Nebula_Wormholes);
		}
		if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.ExodianBlade))
		{
			list.Add(GalaxyDisplayMode.DistanceToHiddenExodianBlade);
		}
		list.Add(GalaxyDisplayMode.Custom);
		list.Add(GalaxyDisplayMode.CustomShipType);
		for (int i = 0; i < list.Count; i++)
		{
			// Each entry's label is looked up by the mode's enum name.
			Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyDisplay, list[i], null, Language.CurrentGalaxyDisplay.GetValue(list[i].ToString())));
		}
		Game.Instance.PopupListbox.RecalculateBounds();
		Game.Instance.PopupListbox.EndAddingItems(WindowOpeningPoint, false);
	}

	public void ShowGalaxyFilterContextMenu(ZenmevelPoint WindowOpeningPoint)
	{
		Game.Instance.PopupListbox.StartAddingItems(Language.MMapFilters, false, null);
		// Adds every filter whose underlying value runs from AllUnits up to, but not including,
		// 10, each labelled by its enum name.
		for (GalaxyDisplayFilter galaxyDisplayFilter = GalaxyDisplayFilter.AllUnits; (int)galaxyDisplayFilter < 10; galaxyDisplayFilter++)
		{
			Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyFilter, galaxyDisplayFilter, null, Language.CurrentGalaxyDisplayFilter.GetValue(galaxyDisplayFilter.ToString())));
		}
		Game.Instance.PopupListbox.RecalculateBounds();
		Game.Instance.PopupListbox.EndAddingItems(WindowOpeningPoint, false);
	}
}
