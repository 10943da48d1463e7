/*
 * Runs a small bottom-tier panel, shown while the galaxy view is on, with two tabs that share one
 * unioned area. The display-and-filter tab holds two menu buttons and two unit-type dropdowns, and
 * the find tab holds one label. SubclassInit builds every control once and files each under its
 * tab in tabSpecificControls, and SwitchToTab hides them all and then reveals one tab's list. Each
 * GUI frame, PerformPreGUILogic decides whether to draw and picks the tab from the input mode.
 * SubclassPreRender then fills the dropdowns on first use, docks the panel beside the first
 * game-button window and refreshes its texts from the game state.
 */
using System.Collections.Generic;

public class GalaxyMapHelperWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared instance; the constructor is private, so the window is reached only through
	/// this field.
	/// </summary>
	public static GalaxyMapHelperWindow Instance = new GalaxyMapHelperWindow();

	public enum GalaxyViewHelperWindowTab
	{
		DisplayAndFilter,
		Find,
		/// <summary>
		/// Length only counts the real tabs and never gets a control list, so passing it to
		/// SwitchToTab would make the dictionary lookup in ShowElementsForTab throw.
		/// </summary>
		Length
	}
	private const GalaxyViewHelperWindowTab DEFAULT_TAB = GalaxyViewHelperWindowTab.DisplayAndFilter;
	private GalaxyViewHelperWindowTab currentTab = GalaxyViewHelperWindowTab.DisplayAndFilter;

	private GalaxyMapHelperWindow() : base( WindowOrderTier.Bottom )
	{
		// Dragging is off; SubclassPreRender sets the panel's position every frame anyway, so a
		// dragged position would not last.
		this.IsPaletteStyleWindow = true;
		this.AllowsDragging = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{

	}


	/// <summary>
	/// Maps each tab to the controls that belong to it; a tab has an entry only after
	/// StartAddingControlsToTab has run for it.
	/// </summary>
	private Dictionary<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>>();
	/// <summary>
	/// Tab that AddControlToCurrentTab files controls under; StartAddingControlsToTab sets it while
	/// SubclassInit builds the layout.
	/// </summary>
	private GalaxyViewHelperWindowTab tabCurrentlyAddingControlsTo = GalaxyViewHelperWindowTab.DisplayAndFilter;

	/// <summary>
	/// IsForPreShow forces the hide-and-show pass even when NewTab is already current. Any expanded
	/// dropdown or active textbox is closed before the new tab's controls appear.
	/// </summary>
	private void SwitchToTab( GalaxyViewHelperWindowTab NewTab, bool IsForPreShow )
	{
		if ( this.currentTab != NewTab || IsForPreShow )
		{
			this.currentTab = NewTab;
			this.HideAllTabSpecificElements();
			ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
			this.ShowElementsForTab( this.currentTab );
		}
	}
	/// <summary>
	/// Creates the tab's list on first use and starts a new alternate content block in the unioned
	/// area, so this tab's controls share the space of the previous tab's.
	/// </summary>
	private void StartAddingControlsToTab( GalaxyViewHelperWindowTab Tab )
	{
		this.tabCurrentlyAddingControlsTo = Tab;
		if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
			this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
		this.StartNewAlternateContentForUnionedArea();
	}
	/// <summary>
	/// Must follow StartAddingControlsToTab for the same tab; otherwise the dictionary has no list
	/// under that key and the lookup throws.
	/// </summary>
	private void AddControlToCurrentTab( AbstractZenmevelControl Control )
	{
		this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add( Control );
	}
	private void HideAllTabSpecificElements()
	{
		foreach ( KeyValuePair<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> KVP in this.tabSpecificControls )
		{
			foreach ( AbstractZenmevelControl Control in KVP.Value )
				Control.IsVisible = false;
		}
	}
	/// <summary>
	/// Makes every control of the tab visible, both dropdowns included; SubclassPreRender then
	/// hides whichever dropdown the current display mode does not use.
	/// </summary>
	private void ShowElementsForTab( GalaxyViewHelperWindowTab Tab )
	{
		List<AbstractZenmevelControl> visibleControls = this.tabSpecificControls[Tab];
		foreach ( AbstractZenmevelControl Control in visibleControls )
			Control.IsVisible = true;
	}

	private ZenmevelButton galaxyDisplayButton = null;
	private ZenmevelSingleSelectDropdown<ForegroundUnitType> customObjectTypeSelect = null;
	private ZenmevelSingleSelectDropdown<ShipTypeData> customShipTypeSelect = null;

	private ZenmevelButton galaxyFilterButton = null;

	private ZenmevelLabel findLabel = null;

	protected override void SubclassInit()
	{
		this.BeginUnionedArea();

		this.StartAddingControlsToTab( GalaxyViewHelperWindowTab.DisplayAndFilter );
		this.BeginRow();
		this.BeginVerticalGroupWithinRow();
		this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "GalaxyMapHelperWindow_Displaying" ) ) );
		this.AddControlToCurrentTab( this.galaxyDisplayButton = this.AddButton( 200, 26, "", delegate()
		{
			// The window origin plus the button's offset inside the window gives the point where
			// the context menu is anchored.
			ZenmevelPoint modalLowerLeft = ZenmevelPoint.Create( ( int ) this.Bounds.x + ( int ) this.galaxyDisplayButton.childBounds.x, ( int ) this.Bounds.y + ( int ) this.galaxyDisplayButton.childBounds.y );
			ContextMenuWindow.Instance.ShowGalaxyDisplayContextMenu( modalLowerLeft );
		} ) );
		this.EndVerticalGroupWithinRow();
		// Empty 30-wide label acts as a spacer between the two vertical groups.
		this.AddControlToCurrentTab( this.AddLabel( 30, 20, "" ) );
		this.BeginVerticalGroupWithinRow();
		this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "GalaxyMapHelperWindow_Filter" ) ) );
		this.AddControlToCurrentTab( this.galaxyFilterButton = this.AddButton( 200, 26, "", delegate()
		{
			ZenmevelPoint modalLowerLeft = ZenmevelPoint.Create( ( int ) this.Bounds.x + ( int ) this.galaxyFilterButton.childBounds.x, ( int ) this.Bounds.y + ( int ) this.galaxyFilterButton.childBounds.y );
			ContextMenuWindow.Instance.ShowGalaxyFilterContextMenu( modalLowerLeft );
		} ) );
		this.EndVerticalGroupWithinRow();
		this.EndRow();
		// Choosing an item stores its unit type as the game's custom object type; the second
		// delegate supplies each item's shown text.
		this.AddControlToCurrentTab( this.customObjectTypeSelect = this.AddSingleSelect<ForegroundUnitType>( 350, 26, null, delegate( ForegroundUnitType Item, ForegroundUnitType OldItem )
		{
			Game.Instance.GalaxyDisplay_CustomObjectType = Item.Immutable.Type;
		}, delegate( ForegroundUnitType Item, bool IsForExpandedList )
		{
			return Item.Immutable.TypeName;
		} ) );
		this.customObjectTypeSelect.IncludeClearingButtonInDropdown = false;
		this.customObjectTypeSelect.AllowTextFiltering = true;
		// Hovering an item shows the local player's own copy of that unit type when the player has
		// one at that index, and otherwise the prototype item itself.
		this.customObjectTypeSelect.SetItemMouseoverDelegate( delegate( ForegroundUnitType Item )
		{
			Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
			if ( localPlayer.UnitTypes[( int ) Item.Immutable.Type] != null )
			{
				BuyTypeDetailWindow.Instance.Show( localPlayer.UnitTypes[( int ) Item.Immutable.Type], true );
			}
			else
			{
				BuyTypeDetailWindow.Instance.Show( Item, true );
			}
		} );
		this.AddControlToCurrentTab( this.customShipTypeSelect = this.AddSingleSelect<ShipTypeData>( 350, 26, null, delegate( ShipTypeData Item, ShipTypeData OldItem )
		{
			Game.Instance.GalaxyDisplay_CustomShipType = Item.ShipType;
		}, delegate( ShipTypeData Item, bool IsForExpandedList )
		{
			return Item.Name;
		} ) );
		this.customShipTypeSelect.IncludeClearingButtonInDropdown = false;
		this.customShipTypeSelect.AllowTextFiltering = true;
		// The ship-type dropdown takes the object-type dropdown's bounds, so both sit in one spot;
		// the display mode decides in SubclassPreRender which one is visible.
		this.customShipTypeSelect.childBounds = this.customObjectTypeSelect.childBounds;

		this.StartAddingControlsToTab( GalaxyViewHelperWindowTab.Find );
		this.AddControlToCurrentTab( this.findLabel = this.AddLabel( 400, 40, "" ) );

		this.EndUnionedArea();

		this.SetFromControls();
	}

	public override void PerformPreGUILogic()
	{
		// Game.Instance is tested first, so the later checks never read through a null game. Any
		// true condition hides the panel for the next frame.
		if ( Game.Instance == null
			|| Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart
			|| Game.Instance.RunStatus == RunStatus.Lost
			|| ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
			|| !Game.Instance.ShowGalaxyView
            )
		{
			this.ShouldBeDrawnNextGUIFrame = false;
			return;
		}

		this.ShouldBeDrawnNextGUIFrame = true;

		// FindShips input mode shows the find tab and every other mode shows the
		// display-and-filter tab; SwitchToTab runs only when the tab actually changes.
		if ( Game.Instance.InputMode == InputMode.FindShips )
		{
			if ( currentTab != GalaxyViewHelperWindowTab.Find )
				SwitchToTab( GalaxyViewHelperWindowTab.Find, false );
		}
		else if ( currentTab != GalaxyViewHelperWindowTab.DisplayAndFilter )
			SwitchToTab( GalaxyViewHelperWindowTab.DisplayAndFilter, false );
	}

	protected override bool SubclassPreRender()
	{
		// The dropdown lists are filled lazily on the first render that finds them empty; after
		// that a non-empty list skips this work.
		if ( this.customObjectTypeSelect.GetItems().Count <= 0 )
		{
			List<ForegroundUnitType> unitTypeList = new List<ForegroundUnitType>();
			foreach ( ForegroundObject fgo in DatabaseContent.FgPrototypes )
			{
				if ( fgo == null )
					continue;
				ForegroundUnitType fut = fgo.UnitData;
				if ( fut == null || fut.Immutable == null )
					continue;
				// Keeps only unit types with a non-empty name that are not omitted from reference
				// comparison; the list is then sorted by name.
				if ( !fut.Immutable.IsOmittedFromReferenceComparison && fut.Immutable.TypeName != "" )
					unitTypeList.Add( fut );
			}
			unitTypeList.Sort( delegate( ForegroundUnitType Left, ForegroundUnitType Right )
			{
				if ( Left == null || Right == null )
					return 0;

				return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
			} );
			this.customObjectTypeSelect.SetItems( unitTypeList );
			// Preselects the prototype at the index of the game's current custom object type.
			this.customObjectTypeSelect.SetSelectedItem( DatabaseContent.FgPrototypes[( int ) Game.Instance.GalaxyDisplay_CustomObjectType].UnitData );
		}

		if ( this.customShipTypeSelect.GetItems().Count <= 0 )
		{
			List<ShipTypeData> shipList = new List<ShipTypeData>();
			// Takes every ShipType from Scout up to, but not including, Length in enum order, then
			// sorts the list by name.
			for ( ShipType i = ShipType.Scout; i < ShipType.Length; i++ )
			{
				ShipTypeData std = ShipTypeData.Dictionary[( int ) i];
				shipList.Add( std );
			}
			shipList.Sort( delegate( ShipTypeData Left, ShipTypeData Right )
			{
				if ( Left == null || Right == null )
					return 0;

				return Left.Name.CompareTo( Right.Name );
			} );
			this.customShipTypeSelect.SetItems( shipList );
			this.customShipTypeSelect.SetSelectedItem( ShipTypeData.Dictionary[( int ) Game.Instance.GalaxyDisplay_CustomShipType] );
		}


		AbstractZenmevelWindow topOfThePile = GameButtonWindow.Instances[0];

		// Places the panel 15 right of the first game-button window with matching yMax. For
		// example, yMax 500 and a panel 80 high give a y of 420.
		this.SetPosition( topOfThePile.Bounds.xMax + 15, topOfThePile.Bounds.yMax - this.Bounds.height );

		if ( currentTab == GalaxyViewHelperWindowTab.DisplayAndFilter )
		{
			// Button captions are the localized names of the current display and filter enum
			// values, refreshed every frame.
			this.galaxyDisplayButton.SetText( Language.CurrentGalaxyDisplay.GetValue( Game.Instance.GalaxyDisplay.ToString() ) );
			this.galaxyFilterButton.SetText( Language.CurrentGalaxyDisplayFilter.GetValue( Game.Instance.GalaxyFilter.ToString() ) );
			// Each dropdown is visible and enabled only in its own display mode: Custom for the
			// object type and CustomShipType for the ship type.
			this.customObjectTypeSelect.IsVisible = this.customObjectTypeSelect.IsEnabled = Game.Instance.GalaxyDisplay == GalaxyDisplayMode.Custom;
			this.customShipTypeSelect.IsVisible = this.customShipTypeSelect.IsEnabled = Game.Instance.GalaxyDisplay == GalaxyDisplayMode.CustomShipType;
		}
		if ( currentTab == GalaxyViewHelperWindowTab.Find )
		{
			// A find unit type other than None takes precedence over a find ship type; with
			// neither set, the label is cleared.
			if ( Game.Instance.FindShipType != null && Game.Instance.FindShipType.Immutable.Type != ForegroundObjectType.None )
			{
				findLabel.SetText( Language.Current.GetValue( "GalaxyMapHelperWindow_Finding" ) + " " + Game.Instance.FindShipType.Immutable.ShortName );
			}
			else if ( Game.Instance.FindShipShipType != ShipType.None && ShipTypeData.Dictionary[( int ) Game.Instance.FindShipShipType] != null )
			{
				findLabel.SetText( Language.Current.GetValue( "GalaxyMapHelperWindow_Finding" ) + " " + ShipTypeData.Dictionary[( int ) Game.Instance.FindShipShipType].Name );
			}
			else
			{
				findLabel.SetText( "" );
			}
		}

		this.SetFromControls();
		return true;
	}
}
