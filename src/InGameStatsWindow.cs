/*
 * Holds the state of a tabbed in-game statistics window, covering scores, chat, reference
 * matchups, journal, objectives, resource flow and several stats grids. Controls are registered
 * per tab by calling StartAddingControlsToTab and then AddControlToCurrentTab, which store them in
 * a dictionary keyed by tab. SwitchToTab hides every registered control, shows only the chosen
 * tab's list and sets the shared paging and player-select controls by tab. Show does not switch
 * tabs itself; it marks the window for drawing and records the requested tab.
 * SubclassReinitializeForNewGame clears per-game caches, flags and dropdown items so they do not
 * carry into the next game.
 */
using System.Collections.Generic;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region Constants and fields
    private const StatsWindowTab DEFAULT_TAB = StatsWindowTab.Scores;
    private const StatsWindowTab START_OF_SECOND_TAB_ROW = StatsWindowTab.StatsMilitary;
    private const FontType defaultWorkingObjectiveFontType = FontType.MediumInfo;
    private const int MAX_ROWS_PER_PAGE = 15;
    /// <summary>
    /// SwitchToTab casts this value to an int to index tabButtons, so it must stay a real tab below
    /// StatsWindowTab.Length.
    /// </summary>
    public InGameStatsWindow.StatsWindowTab CurrentTab = StatsWindowTab.Scores;
    /// <summary>
    /// One button per tab, indexed by the enum value cast to int; the Length member sizes the
    /// array, so every enum value before Length has a slot.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)StatsWindowTab.Length];
    /// <summary>
    /// Entries are created lazily by StartAddingControlsToTab. ShowElementsForTab and
    /// AddControlToCurrentTab index this dictionary without checking, so any tab they receive needs
    /// an entry first.
    /// </summary>
    private Dictionary<StatsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<StatsWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// Target list for AddControlToCurrentTab, set by StartAddingControlsToTab.
    /// </summary>
    private StatsWindowTab tabCurrentlyAddingControlsTo = DEFAULT_TAB;
    /// <summary>
    /// Written by Show and reset to the default tab nowhere in this code, so it keeps the last
    /// requested tab.
    /// </summary>
    private StatsWindowTab externallyRequestedTab = DEFAULT_TAB;
    private ZenmevelLabel liveDataGridPlayerLabel = null;
    private ZenmevelSingleSelectDropdown<Player> liveDataGridPlayerSelect = null;
    private ZenmevelGrid resourceFlowBreakoutGrid = null;
    private ZenmevelToggle resourceFlowBreakoutSummaryModeToggle = null;
    private ZenmevelLabel galaxyStatsLabel = null;
    private readonly List<ZenmevelLabel> scoresPlayerNameLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreRawLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerColorLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerStatusLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerFPSLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelButton> scoresPlayerCurrentlyViewingButtons = new List<ZenmevelButton>();
    private readonly List<ZenmevelButton> scoresPlayerSwitchUIToButtons = new List<ZenmevelButton>();
    private ZenmevelLabel gameSpeedLabel = null;
    private ZenmevelLabel gameSpeedAnalysisLabel = null;
    private ZenmevelLabel performanceModeLabel = null;
    private ZenmevelSingleSelectDropdown<PerformanceModeData> performanceModeSelect = null;
    private ZenmevelButtonTextlineSet objectivesTextlineSet = null;
    private ZenmevelButtonTextlineSet chatTextlineSet = null;
    private ZenmevelTextbox chatTextbox = null;
    private ZenmevelButton chatSendButton = null;
    private ZenmevelSingleSelectDropdown<ForegroundUnitType> referenceUnitTypeSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceMarkFilter> referenceMarkFilterSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceScopeFilter> referenceScopeFilterSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceCategoryFilter> referenceCategoryFilterSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceComparisonType> referenceComparisonTypeSelect = null;
    private ZenmevelGrid referencePossibleOpponentsGrid = null;
    private ZenmevelButtonSet<JournalEntry> journalButtonSet = null;
    private ZenmevelLabel journalDisplay = null;
    private ZenmevelGrid statsMilitaryGrid = null;
    private ZenmevelGrid statsEconomyGrid = null;
    private ZenmevelGrid statsTechnologyGrid = null;
    private ZenmevelGrid statsShipsByPlayerGrid = null;
    private ZenmevelGrid statsTypesByPlayerGrid = null;
    public bool WaitingForPlayersMessageIsShowing = false;
    public bool ChatLineHasComeInSinceLastLogDisplay = false;
    public ForegroundObjectType ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
    public readonly List<JournalEntry> JournalEntriesNotViewedYet = new List<JournalEntry>();
    /// <summary>
    /// -1 means no update has happened yet; SwitchToTab and the new-game reset both set it back to
    /// -1 so the grids refresh when next shown.
    /// </summary>
    private int gameSecondOfLastLiveDataGridUpdate = -1;
    private bool forceUpdateOfDataGrid = false;
    private readonly List<ResourceFlowBreakoutLineItem> resourceFlowData = new List<ResourceFlowBreakoutLineItem>();
    private readonly List<ResourceFlowBreakoutLineItemComparer> resourceFlowDataSorters = new List<ResourceFlowBreakoutLineItemComparer>();
    public bool HasViewedObjectives = false;
    private bool objectivesNeedsRefresh = false;
    private bool haveAddedObjective = false;
    private int objectiveNestingLevel = 0;
    private TextLine lastAddedObjectiveTextLine = null;
    private bool havePendingHeader = false;
    private FontType WorkingObjectiveFontType = defaultWorkingObjectiveFontType;
    private UnityEngine.Color WorkingObjectiveColor = defaultWorkingObjectiveColor;
    private bool referencePossibleOpponentsDataNeedsRefresh = false;
    private bool referencePossibleOpponentsDisplayNeedsRefresh = false;
    private readonly List<ReferenceCombatMatchupLineItem> referencePossibleOpponentsData = new List<ReferenceCombatMatchupLineItem>();
    private readonly List<ReferenceCombatMatchupLineItemComparer> referencePossibleOpponentsSorters = new List<ReferenceCombatMatchupLineItemComparer>();
    private readonly List<ForegroundObjectType> RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// Zero-based page index for the reference results, paged with MAX_ROWS_PER_PAGE as the row
    /// limit.
    /// </summary>
    private int currentPageOfReferenceResults = 0;
    private int currentNumberOfReferencePages = 0;
    private ZenmevelButton previousReferencePageButton = null;
    private ZenmevelButton nextReferencePageButton = null;
    private ZenmevelLabel pagingDescriptionLabel = null;
    private JournalEntry journalToShowOnNextShow = null;
    private readonly List<StatsMilitaryLineItem> statsMilitaryData = new List<StatsMilitaryLineItem>();
    private readonly List<StatsMilitaryLineItemComparer> statsMilitarySorters = new List<StatsMilitaryLineItemComparer>();
    private readonly List<StatsEconomyLineItem> statsEconomyData = new List<StatsEconomyLineItem>();
    private readonly List<StatsEconomyLineItemComparer> statsEconomySorters = new List<StatsEconomyLineItemComparer>();
    private readonly List<StatsTechnologyLineItem> statsTechnologyData = new List<StatsTechnologyLineItem>();
    private readonly List<StatsTechnologyLineItemComparer> statsTechnologySorters = new List<StatsTechnologyLineItemComparer>();
    private readonly List<StatsShipsByPlayerLineItem> statsShipsByPlayerData = new List<StatsShipsByPlayerLineItem>();
    private readonly List<StatsShipsByPlayerLineItemComparer> statsShipsByPlayerSorters = new List<StatsShipsByPlayerLineItemComparer>();
    private readonly List<StatsTypesByPlayerLineItem> statsTypesByPlayerData = new List<StatsTypesByPlayerLineItem>();
    private readonly List<StatsTypesByPlayerLineItemComparer> statsTypesByPlayerSorters = new List<StatsTypesByPlayerLineItemComparer>();
    #endregion
    #region Constructor and Init
    /// <summary>
    /// Private, so instances are made only from inside the class; the window sits in the bottom
    /// order tier, cannot be dragged and hides the game HUD while open.
    /// </summary>
    private InGameStatsWindow() : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Each dropdown and button set is null-checked because these controls are only assigned once
    /// the GUI is built, and a new game may start before that. Passing null to SetItems empties the
    /// stale per-player and per-type choices. Objective formatting goes back to its default font
    /// and color, and the refresh flags are cleared so no leftover work runs against the new game.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        if (this.liveDataGridPlayerSelect != null)
            this.liveDataGridPlayerSelect.SetItems(null);
        if (this.referenceUnitTypeSelect != null)
            this.referenceUnitTypeSelect.SetItems(null);
        if (this.journalButtonSet != null)
            this.journalButtonSet.SetItems(null);
        this.JournalEntriesNotViewedYet.Clear();
        this.journalToShowOnNextShow = null;
        this.WaitingForPlayersMessageIsShowing = false;
        this.ChatLineHasComeInSinceLastLogDisplay = false;
        this.ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
        gameSecondOfLastLiveDataGridUpdate = -1;
        forceUpdateOfDataGrid = false;
        resourceFlowData.Clear();
        resourceFlowDataSorters.Clear();
        objectivesNeedsRefresh = false;
        haveAddedObjective = false;
        objectiveNestingLevel = 0;
        lastAddedObjectiveTextLine = null;
        WorkingObjectiveFontType = defaultWorkingObjectiveFontType;
        WorkingObjectiveColor = defaultWorkingObjectiveColor;
        referencePossibleOpponentsDataNeedsRefresh = false;
        referencePossibleOpponentsDisplayNeedsRefresh = false;
        referencePossibleOpponentsData.Clear();
        referencePossibleOpponentsSorters.Clear();
        this.journalToShowOnNextShow = null;
    }
    #endregion
    #region GUI creation
    /// <summary>
    /// The body runs only when the tab changes, unless IsForPreShow is true, which reapplies the
    /// current tab even when it is unchanged. For example, with CurrentTab Scores and NewTab Chat,
    /// the Scores button loses its yellow text and style, Chat gains them, all controls are hidden
    /// and then the Chat list is shown with an emptied, focused textbox.
    /// </summary>
    private void SwitchToTab(StatsWindowTab NewTab, bool IsForPreShow)
    {
        if (CurrentTab != NewTab || IsForPreShow)
        {
            // The old button must be reverted before CurrentTab is overwritten; otherwise the
            // previous tab would keep its highlight.
            this.tabButtons[(int)this.CurrentTab].RevertTextColorToDefault();
            this.tabButtons[(int)this.CurrentTab].Style = null;
            this.CurrentTab = NewTab;
            this.tabButtons[(int)this.CurrentTab].TextColor = ColorMath.Yellow;
            this.tabButtons[(int)this.CurrentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomGUIStyle.TechTreeBarButtonGrowIntoShowing];
            // Hiding everything first, then showing one list, keeps controls from two tabs from
            // being visible together.
            HideAllTabSpecificElements();
            //The following is important because of the number of dropdowns
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            ShowElementsForTab(this.CurrentTab);
            this.gameSecondOfLastLiveDataGridUpdate = -1; //on switching tabs, force the grids to refresh when shown
            // Cleared so a pending forced refresh does not also fire; the -1 above already forces
            // it.
            this.forceUpdateOfDataGrid = false;
        }
    }

    /// <summary>
    /// Must be called before any AddControlToCurrentTab for that tab. Calling it again for the same
    /// tab appends to the existing list rather than replacing it.
    /// </summary>
    private void StartAddingControlsToTab(StatsWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        //New up a list for this tab the first time it's accessed
        if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo))
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// Adds to whichever tab StartAddingControlsToTab last selected; before any such call, the
    /// default tab has no list yet and the lookup throws.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }
    /// <summary>
    /// Hides every registered control of every tab, including the tab about to be shown, which
    /// ShowElementsForTab then makes visible again.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<StatsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls)
            foreach (AbstractZenmevelControl control in kvp.Value)
                control.IsVisible = false;
    }
    /// <summary>
    /// Shows the tab's registered controls, then runs tab-specific setup. The paging controls and
    /// player dropdown are set on every call rather than stored in a tab list, so they must already
    /// exist when any tab is shown.
    /// </summary>
    private void ShowElementsForTab(StatsWindowTab Tab)
    {
        List<AbstractZenmevelControl> LocalControls = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl control in LocalControls)
            control.IsVisible = true;

        if (Tab == StatsWindowTab.Scores)
            PrepareForShowingScoresTab();
        if (Tab == StatsWindowTab.Chat)
        {
            // Each visit to the Chat tab starts with an empty input that has keyboard focus.
            this.chatTextbox.SetText("");
            this.chatTextbox.SetFocus();
        }
        // The three paging controls are visible only on the Reference tab and hidden on all
        // others.
        this.previousReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;
        this.pagingDescriptionLabel.IsVisible = Tab == StatsWindowTab.Reference;
        this.nextReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;

        // Only these three tabs filter by player, so they alone show the shared player label and
        // dropdown; every other tab hides both.
        switch (Tab)
        {
            case StatsWindowTab.ResourceFlowBreakout:
            case StatsWindowTab.StatsShipsByPlayer:
            case StatsWindowTab.StatsTypesByPlayer:
                this.liveDataGridPlayerLabel.IsVisible = true;
                this.liveDataGridPlayerSelect.IsVisible = true;
                break;
            default:
                this.liveDataGridPlayerLabel.IsVisible = false;
                this.liveDataGridPlayerSelect.IsVisible = false;
                break;
        }
    }
    #endregion
    #region Player Interaction    
    /// <summary>
    /// Only requests the window: it marks it to draw next GUI frame and stores the tab in
    /// externallyRequestedTab, without calling SwitchToTab here.
    /// </summary>
    public void Show(StatsWindowTab Tab)
    {
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = Tab;
    }
    #endregion
}
