/*
 * Shows the game's input bindings in a window with two rows of tabs: one tab of static mouse-help
 * text and others that each list the key bindings of one input context, ten rows per page.
 * SubclassInit builds the tab buttons, then a unioned content area where each tab's controls are
 * registered, plus one shared block of binding rows and paging buttons. SwitchToTab hides every
 * registered control and shows the chosen tab's. It then calls UpdatePagingAfterTabChange, which
 * picks the binding list and resets to page 0, and UpdatePagingAfterPageChange fills the rows.
 * SubclassPreShow refreshes the context-menu dropdown and either resets to the first tab or
 * repaints the current page.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputBindingsMenu: AbstractZenmevelWindow {

    //warning change SwitchToTab if you change the arrangement of these
    const InputBindingsWindowTab DefaultTab = InputBindingsWindowTab.StaticMouseControls;
    //the first tab that will be on the second row of the tabs
    const InputBindingsWindowTab FirstTabOfSecondRow = InputBindingsWindowTab.AnyTimeBindings;
    private InputBindingsWindowTab currentTab = InputBindingsWindowTab.StaticMouseControls;

    /// <summary>
    /// Member order sets the order of tab buttons and the index into tabButtons; Length is only a
    /// count used to size that array and end the loop, not a real tab.
    /// </summary>
    private enum InputBindingsWindowTab {
        StaticMouseControls,
        AnyTimeBindings,
        InGameBindings, 
        GalaxyViewBindings,
        PlanetViewBindings,
        WithSelectionBindings,
        WithSelectedHeroBindings,
        ContextMenuBindings,
        Length
    }
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[ (int)InputBindingsWindowTab.Length ];
    /// <summary>
    /// Filled by StartAddingControlsToTab for all eight tabs, even those that add no controls of
    /// their own, so the lookup in ShowElementsForTab finds a list for every tab.
    /// </summary>
    private Dictionary<InputBindingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<InputBindingsWindowTab, List<AbstractZenmevelControl>>();
    private InputBindingsWindowTab tabCurrentlyAddingControlsTo = InputBindingsWindowTab.StaticMouseControls;


    //true if the options menu should not be redisplayed when this menu closes, because we opened it from the planet view or similar
    public bool WasNotOpenedFromSettingsThisTime = false;

    public static InputBindingsMenu Instance = new InputBindingsMenu();
    private InputBindingsMenu() : base( WindowOrderTier.Bottom ) {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    protected override void SubclassReinitializeForNewGame() {
    }

    /// <summary>
    /// Clicking the already active tab passes false and does nothing; IsForPreShow forces the full
    /// refresh even when NewTab equals currentTab, which the first show of the window needs to
    /// highlight the default tab and fill the paging.
    /// </summary>
    private void SwitchToTab( InputBindingsWindowTab NewTab, bool IsForPreShow ) {
        if ( this.currentTab != NewTab || IsForPreShow ) {
            //put the color back on the old tab, no longer to be highlighted
            this.tabButtons[ (int)this.currentTab ].RevertTextColorToDefault();
            this.tabButtons[ (int)this.currentTab ].Style = null;

            this.currentTab = NewTab;
            this.tabButtons[ (int)this.currentTab ].TextColor = ColorMath.Yellow;
            this.tabButtons[ (int)this.currentTab ].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];
            //set the text color to gold for the tab we are on

            this.HideAllTabSpecificElements();
            // Closes any expanded dropdown or active textbox, such as the context-menu dropdown,
            // before its tab's controls disappear.
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            //now show the controls for our tab
            this.ShowElementsForTab( this.currentTab );
            this.UpdatePagingAfterTabChange( NewTab );
        }
    }

    /// <summary>
    /// Each call opens a new alternate content layer in the unioned area, so later controls stack
    /// in the same space as other tabs' controls instead of below them.
    /// </summary>
    private void StartAddingControlsToTab( InputBindingsWindowTab Tab ) {
        this.tabCurrentlyAddingControlsTo = Tab;
        if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
            this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
        this.StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// StartAddingControlsToTab must run first; otherwise the current tab may have no list and the
    /// dictionary indexer throws.
    /// </summary>
    private void AddControlToCurrentTab( AbstractZenmevelControl Control ) {
        this.tabSpecificControls[ this.tabCurrentlyAddingControlsTo ].Add( Control );
    }

    /// <summary>
    /// Hides the current tab's controls too; ShowElementsForTab then makes only the new tab's set
    /// visible again.
    /// </summary>
    private void HideAllTabSpecificElements() {
        //loop through our tabs and their controls, hide all the controls
        foreach ( KeyValuePair<InputBindingsWindowTab, List<AbstractZenmevelControl>> pair in this.tabSpecificControls )
            foreach ( AbstractZenmevelControl control in pair.Value )
                control.IsVisible = false;
    }
    private void ShowElementsForTab( InputBindingsWindowTab Tab ) {
        List<AbstractZenmevelControl> controlsForTab = this.tabSpecificControls[ Tab ];
        foreach ( AbstractZenmevelControl control in controlsForTab )
            control.IsVisible = true;
    }


    protected override void SubclassInit() {
        this.ToolbarText = Language.Current.GetValue( "WindowHeader_ViewInputBinding" );

        this.BeginRow();//tabs yo

        int buttonWidth;
        for ( InputBindingsWindowTab tab = DefaultTab; tab < InputBindingsWindowTab.Length; tab++ ) {
            //wee local scope for anonymous delegate https://stackoverflow.com/questions/15311456/accessing-a-for-loop-variable-from-inside-an-anonymous-method
            InputBindingsWindowTab tabForDelegate = tab;

            if ( tab == FirstTabOfSecondRow ) {
                this.EndRow();
                this.BeginRow();
            }

            buttonWidth = 100; //width of header
            if ( tab == InputBindingsWindowTab.WithSelectedHeroBindings )
                buttonWidth = 160;

            // The name comes from the key "InputBindingsWindowTab_Name_" plus the enum name, e.g.
            // "InputBindingsWindowTab_Name_GalaxyViewBindings"; the lambda captures tabForDelegate
            // so each button keeps its own tab.
            this.tabButtons[ (int)tab ] = this.AddButton( buttonWidth, 26, Language.Current.GetValue( "InputBindingsWindowTab_Name_" + tab.ToString() ), () => {
                this.SwitchToTab( tabForDelegate, false );
            } );
        }
        this.EndRow();

        this.EndLayoutHorizontalSectionAndStartAnother();

        this.BeginUnionedArea();

        //now begin our content and make sure it's unioned, so we can show and hide multiple sets of controls on it without the window bounds moving
        this.StartAddingControlsToTab( InputBindingsWindowTab.StaticMouseControls );
        // Starts at 500 by 300 but is resized at the end of SubclassInit once the window's bounds
        // are known.
        this.AddControlToCurrentTab( this.staticMouseControlsLabel = this.AddLabel( 500, 300, "" ) );
        this.staticMouseControlsLabel.UseScrolling = true;
        this.staticMouseControlsLabel.SetText( Language.Current.GetValue( "StaticMouseControls" ) );

        // These six tabs register no controls of their own; their content is the shared binding
        // rows added after the dropdown, switched by UpdatePagingAfterTabChange.
        this.StartAddingControlsToTab( InputBindingsWindowTab.AnyTimeBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.InGameBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.GalaxyViewBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.PlanetViewBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.WithSelectionBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.WithSelectedHeroBindings );
        this.StartAddingControlsToTab( InputBindingsWindowTab.ContextMenuBindings );
        // Picking a different set recomputes the paging for this tab, so the list jumps back to
        // page 0 of the newly chosen context.
        this.AddControlToCurrentTab( this.targetContextMenu = this.AddSingleSelect<ContextMenuItemSet>( 400, 26, null, ( ContextMenuItemSet Item, ContextMenuItemSet OldItem ) => {
            //we always need to update the paging controls, even if the new item is null; null will be handled later
            UpdatePagingAfterTabChange( InputBindingsWindowTab.ContextMenuBindings );
        }, ( ContextMenuItemSet Item, bool IsForExpandedList ) => {
            // The display text is read from the key "ContextMenuItemSet_" plus the item's
            // InputContext plus "_Name".
            if ( Item == null )
                return "Error";
            else
                return Language.Current.GetValue( "ContextMenuItemSet_" + Item.InputContext.ToString() + "_Name" );
        } ) );
        this.targetContextMenu.SetItemMouseoverDelegate( ( ContextMenuItemSet Item ) => {
            if ( Item != null )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "ContextMenuItemSet_" + Item.InputContext.ToString() + "_Description" ), TooltipLinePriorityType.DropdownItem );
        } );


        // This layer is not tied to any tab in tabSpecificControls, so HideAllTabSpecificElements
        // leaves it alone; its rows and paging controls are shown or hidden by the paging methods
        // instead.
        this.StartNewAlternateContentForUnionedArea();
        //span to not overlap header
        this.AddLabel( 20, 28, "" );
        // Exactly MAX_BINDINGS_PER_PAGE row sets are built once and reused for every page and tab;
        // the paging code indexes them 0 to 9.
        for ( int i = 0; i < MAX_BINDINGS_PER_PAGE; i++ ) {
            this.BeginRow();
            this.visibleInputBindingControlSets.Add( new InputBindingLineItemControlSet( this ) );
            this.EndRow();
        }
        this.AddLabel( 20, 30, "" );
        this.BeginRow();
        // Stays at page 0 when already on the first page, yet still repaints the rows and label.
        this.previousBindingPageButton = this.AddButton( 30, 26, "<", () => {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            if ( this.currentPageOfInputBindings > 0 )
                this.currentPageOfInputBindings--;
            this.UpdatePagingAfterPageChange();
        } );
        this.pagingDescriptionLabel = this.AddLabel( 100, 20, "" );
        this.nextBindingPageButton = this.AddButton( 30, 26, ">", () => {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Stops at the last page: with 23 bindings there are 3 pages, so the index never
            // passes 2.
            if ( this.currentPageOfInputBindings + 1 < this.numberOfPagesInCurrentKeyBindList )
                this.currentPageOfInputBindings++;
            this.UpdatePagingAfterPageChange();
        } );
        this.EndRow();

        this.EndUnionedArea();
        this.AddLabel( 20, 30, "" );


        this.BeginRow();
        ZenmevelButton backButton = this.AddButton( 150, 26, Language.Current.GetValue( "Back" ), () => {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Closing returns to the settings menu, unless the flag says the window was opened
            // from elsewhere, in which case the flag is cleared for the next opening.
            this.ShouldBeDrawnNextGUIFrame = false;
            if ( this.WasNotOpenedFromSettingsThisTime )
                this.WasNotOpenedFromSettingsThisTime = false;
            else
                SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        this.EndRow();

        //language changes etc
        this.SetFromControls();

        // Runs after SetFromControls so the bounds are laid out; the label fills the window width
        // minus 2 and reaches down to 2 pixels above the Back button.
        this.staticMouseControlsLabel.childBounds.width = this.Bounds.width - 2;
        this.staticMouseControlsLabel.childBounds.height = backButton.childBounds.yMin - 2 - this.staticMouseControlsLabel.childBounds.yMin;
    }

    /// <summary>
    /// A one-shot flag: the next show keeps the current tab and page and only repaints the rows,
    /// then the flag is cleared.
    /// </summary>
    public bool SkipReinitializationOnNextPreShow = false;
    protected override void SubclassPreShow() {
        // The dropdown's items are reloaded on every show, and the first item is selected when
        // none is, so the context-menu tab normally has a list to page through.
        this.targetContextMenu.SetItems( ContextMenuItemSet.GetInstancesWithBindings() );
        this.targetContextMenu.SetSelectionToFirstItemIfCurrentlyNull();


        if ( this.SkipReinitializationOnNextPreShow ) {
            this.SkipReinitializationOnNextPreShow = false;
            this.UpdatePagingAfterPageChange();
        }
        else
            this.SwitchToTab( InputBindingsWindowTab.StaticMouseControls, true );
    }

    protected override bool SubclassPreRender() {
        // The window is re-centred before every render, which fits with dragging being turned off
        // in the constructor.
        this.CenterWindow();
        return base.SubclassPreRender();
    }
    #region Keybinding pagination
    private ZenmevelLabel staticMouseControlsLabel = null;
    private ZenmevelSingleSelectDropdown<ContextMenuItemSet> targetContextMenu = null;
    const int MAX_BINDINGS_PER_PAGE = 10;
    private readonly List<InputBindingLineItemControlSet> visibleInputBindingControlSets = new List<InputBindingLineItemControlSet>();
    private int currentPageOfInputBindings = 0;
    private ZenmevelButton previousBindingPageButton = null;
    private ZenmevelButton nextBindingPageButton = null;
    private ZenmevelLabel pagingDescriptionLabel = null;
    /// <summary>
    /// Null while the static mouse tab is shown; otherwise it is the list that
    /// UpdatePagingAfterPageChange reads from.
    /// </summary>
    private List<InputBindings.InputKeyBinding> keyBindsCurrentlyBeingWorkedWith = null;
    private int numberOfPagesInCurrentKeyBindList = 0;
    private void UpdatePagingAfterTabChange( InputBindingsWindowTab NewTab ) {
        // The static tab has no binding list, so all ten rows and the paging controls are hidden.
        if ( NewTab == InputBindingsWindowTab.StaticMouseControls ) {
            this.keyBindsCurrentlyBeingWorkedWith = null;
            for ( int i = 0; i < MAX_BINDINGS_PER_PAGE; i++ ) {
                this.visibleInputBindingControlSets[ i ].Hide();
            }
            this.previousBindingPageButton.IsVisible = false;
            this.nextBindingPageButton.IsVisible = false;
            this.pagingDescriptionLabel.IsVisible = false;
        } else {
            this.previousBindingPageButton.IsVisible = true;
            this.nextBindingPageButton.IsVisible = true;
            this.pagingDescriptionLabel.IsVisible = true;

            //set our target list
            switch ( NewTab ) {
                case InputBindingsWindowTab.AnyTimeBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.AnyTime ];
                    break;
                case InputBindingsWindowTab.InGameBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.InGame ];
                    break;
                case InputBindingsWindowTab.GalaxyViewBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.GalaxyView ];
                    break;
                case InputBindingsWindowTab.PlanetViewBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.PlanetView ];
                    break;
                case InputBindingsWindowTab.WithSelectionBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.WithSelection ];
                    break;
                case InputBindingsWindowTab.WithSelectedHeroBindings:
                    this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ InputContext.WithHeroSelected ];
                    break;
                // If no context menu set is selected, the list is empty, so the paging below
                // shows no rows.
                case InputBindingsWindowTab.ContextMenuBindings:
                    ContextMenuItemSet targetItem = this.targetContextMenu.GetSelectedItem();
                    if ( targetItem != null )
                        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[ targetItem.InputContext ];
                    else
                        this.keyBindsCurrentlyBeingWorkedWith = new List<InputBindings.InputKeyBinding>();
                    break;
                default:
                    this.keyBindsCurrentlyBeingWorkedWith = null;
                    break;
            }

            // Every tab change or dropdown change starts again at the first page.
            this.currentPageOfInputBindings = 0;
            // Rounds up: 23 bindings give 23 / 10 = 2 plus 1 for the remainder of 3, so 3 pages;
            // 20 give exactly 2; 0 give 0 pages.
            this.numberOfPagesInCurrentKeyBindList = this.keyBindsCurrentlyBeingWorkedWith.Count / MAX_BINDINGS_PER_PAGE;
            if ( this.keyBindsCurrentlyBeingWorkedWith.Count % MAX_BINDINGS_PER_PAGE > 0 )
                this.numberOfPagesInCurrentKeyBindList++;
            this.UpdatePagingAfterPageChange();
        }
    }

    private void UpdatePagingAfterPageChange() {
        // The page is stored from 0 but shown from 1, so the label reads "Page 1 Of 3" for index
        // 0.
        this.pagingDescriptionLabel.SetText( Language.Current.GetValue( "Page" ) + " " + ( this.currentPageOfInputBindings + 1 ) + " " + Language.Current.GetValue( "Of" ) + " " + this.numberOfPagesInCurrentKeyBindList );

        // Page index 2 starts at binding 20; with 23 bindings rows 0 to 2 show bindings 20 to 22
        // and rows 3 to 9 are hidden.
        int indexOfListOfStartOfRenderedSet = this.currentPageOfInputBindings * MAX_BINDINGS_PER_PAGE;
        int currentKeyBindItemBeingAddressed;
        for ( int i = 0; i < MAX_BINDINGS_PER_PAGE; i++ ) {
            currentKeyBindItemBeingAddressed = indexOfListOfStartOfRenderedSet + i;
            if ( this.keyBindsCurrentlyBeingWorkedWith.Count > currentKeyBindItemBeingAddressed )
                this.visibleInputBindingControlSets[ i ].InitializeFromKeyBind( this.keyBindsCurrentlyBeingWorkedWith[ currentKeyBindItemBeingAddressed ] );
            else
                this.visibleInputBindingControlSets[ i ].Hide();
        }
    }
    #endregion
}
