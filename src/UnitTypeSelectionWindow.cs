/*
 * Lets the player browse unit prototypes, narrowed by name, ship level, category and scope, then
 * page through the matches in a three-column grid, hover for details and click to pick one.
 * Changing a control only raises a data-refresh flag. The next SubclassPreRender rebuilds the
 * filtered list through RefreshPossibleOpponentsData, which resets paging, and then redraws the
 * grid through RefreshPossibleOpponentsDisplay. The paging buttons only change the page and raise
 * the display flag. The click and mouseover handlers map a grid cell back into the same list using
 * the layout the display method fills, so both must agree on three columns of MAX_ROWS_PER_PAGE
 * rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitTypeSelectionWindow : AbstractZenmevelWindow
{
    #region fields
    private ZenmevelTextbox nameFilterTextbox = null;
    private ZenmevelSingleSelectDropdown<ReferenceMarkFilter> referenceMarkFilterSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceScopeFilter> referenceScopeFilterSelect = null;
    private ZenmevelSingleSelectDropdown<ReferenceCategoryFilter> referenceCategoryFilterSelect = null;
    private ZenmevelGrid referencePossibleOpponentsGrid = null;
    /// <summary>
    /// Set by any filter control change and by SubclassPreShow; SubclassPreRender consumes it by
    /// recomputing the filtered list and redrawing the grid.
    /// </summary>
    private bool referencePossibleOpponentsDataNeedsRefresh = false;
    /// <summary>
    /// Set when only the page changed, so SubclassPreRender redraws the grid without refiltering.
    /// </summary>
    private bool referencePossibleOpponentsDisplayNeedsRefresh = false;
    /// <summary>
    /// Filtered matches in the order the grid shows them; RefreshPossibleOpponentsDisplay sorts it
    /// by short name, and the click and mouseover handlers index into it.
    /// </summary>
    private readonly List<ReferenceCombatMatchupLineItem> referencePossibleOpponentsData = new List<ReferenceCombatMatchupLineItem>();
    /// <summary>
    /// Scratch list of types allowed by the current scope, kept as a field and cleared before each
    /// fill instead of being created on every refresh.
    /// </summary>
    private readonly List<ForegroundObjectType> RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes = new List<ForegroundObjectType>();

    /// <summary>
    /// Zero-based page index. UpdateReferencePagingInfo resets it to 0 after each data refresh, and
    /// the paging buttons clamp it to 0 .. currentNumberOfReferencePages - 1.
    /// </summary>
    private int currentPageOfReferenceResults = 0;
    private int currentNumberOfReferencePages = 0;
    /// <summary>
    /// Rows per grid column; one page holds this many rows times three columns, which is 54
    /// entries.
    /// </summary>
    private const int MAX_ROWS_PER_PAGE = 18;
    private ZenmevelButton previousReferencePageButton = null;
    private ZenmevelButton nextReferencePageButton = null;
    private ZenmevelLabel pagingDescriptionLabel = null;
    /// <summary>Height of one-line controls, the 26 the autosized one-line labels use.</summary>
    private const int OptimalHeight = 26;
    #endregion

    /// <summary>
    /// Single shared instance; the constructor is private, so callers reach the window only through
    /// this field.
    /// </summary>
    public static UnitTypeSelectionWindow Instance = new UnitTypeSelectionWindow();
    private UnitTypeSelectionWindow()
        : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Drops the flags and the cached list so no results from a previous game survive into the next
    /// one.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        referencePossibleOpponentsDataNeedsRefresh = false;
        referencePossibleOpponentsDisplayNeedsRefresh = false;
        referencePossibleOpponentsData.Clear();
    }

    /// <summary>
    /// Only requests drawing; building the content happens in the SubclassPreShow and
    /// SubclassPreRender overrides.
    /// </summary>
    public void Show()
    {
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("UnitTypeSelectionWindow_Header");

        // First row holds the case-insensitive name filter; each keystroke schedules a data
        // refresh.
        BeginRow();
        AddAutosizedOneLineLabel(Language.Current.GetValue("UnitTypeSelectionWindow_NameFilter"));
        nameFilterTextbox = AddTextbox(150, OptimalHeight, "");
        nameFilterTextbox.OnChangeDelegate = delegate(string oldData, string newData)
        {
            this.referencePossibleOpponentsDataNeedsRefresh = true;
        };
        EndRow();


        // Second row holds the three dropdowns. Each lists every enum value below its Length
        // sentinel, shows a localized key built from the value name, and schedules a data refresh
        // on change.
        BeginRow();
        List<ReferenceMarkFilter> mfList = new List<ReferenceMarkFilter>();
        for (int i = 0; i < (int)ReferenceMarkFilter.Length; i++)
            mfList.Add((ReferenceMarkFilter)i);
        AddLabel(50, 40, Language.Current.GetValue("Reference_referenceMarkFilterSelect"));
        referenceMarkFilterSelect = AddSingleSelect<ReferenceMarkFilter>(200, OptimalHeight,
                                                                          mfList,
                                                                          delegate(ReferenceMarkFilter oldData,
                                                                                    ReferenceMarkFilter newData)
                                                                          {
                                                                              referencePossibleOpponentsDataNeedsRefresh =
                                                                                  true;
                                                                          },
                                                                          delegate(ReferenceMarkFilter Item,
                                                                                    bool IsForExpandedList)
                                                                          {
                                                                              return
                                                                                  Language.Current.GetValue(
                                                                                      "ReferenceMarkFilter_" +
                                                                                      Item.ToString());
                                                                          });
        // Default selections are no mark filter, NonWarheadCombatants and ShipsICanBuild, so the
        // first list shows armed, non-missile types the local player can build.
        referenceMarkFilterSelect.SetSelectedItem(ReferenceMarkFilter.NoFilter);

        // Empty label used as a horizontal spacer between dropdowns.
        AddLabel(20, 20, "");



        List<ReferenceCategoryFilter> wcfList = new List<ReferenceCategoryFilter>();
        for (int i = 0; i < (int)ReferenceCategoryFilter.Length; i++)
            wcfList.Add((ReferenceCategoryFilter)i);
        AddLabel(55, 40, Language.Current.GetValue("Reference_referenceCategoryFilterSelect"));
        referenceCategoryFilterSelect = AddSingleSelect<ReferenceCategoryFilter>(200, OptimalHeight, 
         wcfList,
         delegate(ReferenceCategoryFilter oldData, ReferenceCategoryFilter newData)
         {
             this.referencePossibleOpponentsDataNeedsRefresh = true;
         }, 
         delegate(ReferenceCategoryFilter Item, bool IsForExpandedList)
         {
             return Language.Current.GetValue("ReferenceCategory_" + Item.ToString());
         });
        referenceCategoryFilterSelect.SetSelectedItem(ReferenceCategoryFilter.NonWarheadCombatants);

        


        AddLabel(20, 20, "");

        List<ReferenceScopeFilter> pcList = new List<ReferenceScopeFilter>();
        for (int i = 0; i < (int)ReferenceScopeFilter.Length; i++)
            pcList.Add((ReferenceScopeFilter)i);
        AddLabel(50, 40, Language.Current.GetValue("Reference_referenceScopeSelect"));
        referenceScopeFilterSelect = AddSingleSelect<ReferenceScopeFilter>(200, OptimalHeight, 
         pcList,
         delegate(ReferenceScopeFilter oldData, ReferenceScopeFilter newData)
         {
             this.referencePossibleOpponentsDataNeedsRefresh = true;
         }, 
         delegate(ReferenceScopeFilter Item, bool IsForExpandedList)
         {
             return Language.Current.GetValue("ReferenceScope_" + Item.ToString());
         });
        referenceScopeFilterSelect.SetSelectedItem(ReferenceScopeFilter.ShipsICanBuild);

        EndRow();


        // Grid of three fixed-width columns filled column by column; clicks and mouseovers go to
        // the handlers that map a cell back to a list index.
        referencePossibleOpponentsGrid = AddZenmevelGrid(920, 300);
        referencePossibleOpponentsGrid.DisableDrawingOfBackground = true;
        referencePossibleOpponentsGrid.DisableDrawingOfDividers = true;
        referencePossibleOpponentsGrid.FreezeFirstRow = false;
        referencePossibleOpponentsGrid.OverallClickDelegate = new ZenmevelGridClickDelegate(ReferenceGridOverallClickHandler);
        referencePossibleOpponentsGrid.OverallMouseoverDelegate = new ZenmevelGridMouseoverDelegate(ReferenceGridOverallMouseoverHandler);
        int columnWidth = 300;
        ZenmevelGridColumnDefinition column;
        column = referencePossibleOpponentsGrid.AddColumn();
        column.MinimumWidth = columnWidth;
        column.MaximumWidth = columnWidth + 10;

        column = referencePossibleOpponentsGrid.AddColumn();
        column.MinimumWidth = columnWidth;
        column.MaximumWidth = columnWidth + 10;

        column = referencePossibleOpponentsGrid.AddColumn();
        column.MinimumWidth = columnWidth;
        column.MaximumWidth = columnWidth + 10;

        AddLabel(20, 40, "");

        BeginRow();
        AddLabel(20, 20, "");
        // Previous and next stay on the current page at either end, but still call
        // UpdatePagingAfterPageChange, so the label and grid are redrawn anyway.
        previousReferencePageButton = AddButton(30, OptimalHeight, "<", delegate 
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            if (this.currentPageOfReferenceResults > 0)
                this.currentPageOfReferenceResults--;
            this.UpdatePagingAfterPageChange();
        });
        pagingDescriptionLabel = AddLabel(100, 20, "");
        nextReferencePageButton = AddButton(30, OptimalHeight, ">", delegate 
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            if (this.currentPageOfReferenceResults + 1 < this.currentNumberOfReferencePages)
                this.currentPageOfReferenceResults++;
            this.UpdatePagingAfterPageChange();
        });
        // Hides the window without clearing filters, so the same selection returns the next time
        // it is shown.
        ZenmevelButton closeButton = AddButton(150, OptimalHeight, Language.Current.GetValue("Close"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            this.ShouldBeDrawnNextGUIFrame = false;
        });

        // Sizes the window from the controls just added, then caps it at 950 wide; the close
        // button and grid are placed from the final width, so they must come after this.
        SetFromControls();
        if (this.Bounds.width > 950)
            SetWidth(950);


        // Pins the close button 2 pixels inside the right edge.
        closeButton.childBounds.x = this.Bounds.width - closeButton.childBounds.width - 2;
        referencePossibleOpponentsGrid.SetWidth((int)this.Bounds.width - 10);
    }
    protected override void SubclassPreShow()
    {
        List<ForegroundUnitType> list = new List<ForegroundUnitType>();
        foreach (ForegroundObject ot in DatabaseContent.FgPrototypes)
        {
            if (ot == null)
                continue;   //happens sometimes, and is ok
            ForegroundUnitType asUnitType = ot.UnitData;
            if (asUnitType.Immutable.IsOmittedFromReferenceComparison)
                continue;
            if (asUnitType.Immutable.TypeName == "")
                continue;
            list.Add(asUnitType);
        }

        list.Sort(delegate(ForegroundUnitType Left, ForegroundUnitType Right)
        {
            if (Left == null || Right == null)
                return 0;
            return Left.Immutable.TypeName.CompareTo(Right.Immutable.TypeName);
        });

        // Flags a data refresh so every showing of the window recomputes the list from the current
        // game state and filters.
        referencePossibleOpponentsDataNeedsRefresh = true;
    }

    protected override Boolean SubclassPreRender()
    {
        // Runs every frame: recenters the window and keeps it 15 pixels below the resource window
        // before any refresh.
        this.CenterWindow();
        this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15);

        // A data refresh always implies a display refresh, so one branch covers both and the
        // display-only branch runs only when the data is current.
        if (referencePossibleOpponentsDataNeedsRefresh)
        {
            RefreshPossibleOpponentsData();
            RefreshPossibleOpponentsDisplay();//automatically refreshes the grid too
            // Both flags are cleared here because UpdateReferencePagingInfo raises the display
            // flag while the data refresh runs.
            referencePossibleOpponentsDataNeedsRefresh = false;
            referencePossibleOpponentsDisplayNeedsRefresh = false;
        }
        else if (referencePossibleOpponentsDisplayNeedsRefresh)
        {
            RefreshPossibleOpponentsDisplay();//automatically refreshes the grid too
            referencePossibleOpponentsDisplayNeedsRefresh = false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the filtered list: each non-null prototype that is not omitted and has a name must
    /// pass, in order, the mark filter, the scope set, the category filter and the name filter.
    /// Paging is then recomputed, which moves back to the first page.
    /// </summary>
    private void RefreshPossibleOpponentsData()
    {
        referencePossibleOpponentsData.Clear();
        string nameFilter = this.nameFilterTextbox.GetText();
        ReferenceMarkFilter filter = this.referenceMarkFilterSelect.GetSelectedItem();
        ReferenceScopeFilter scope = this.referenceScopeFilterSelect.GetSelectedItem();
        RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Clear();
        // Left empty for the NoFilter scope, which is why the scope check below skips Contains in
        // that case.
        FillEligibleForegroundObjectTypes(RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes, scope);

        ReferenceCategoryFilter categoryFilter = this.referenceCategoryFilterSelect.GetSelectedItem();

        bool meetsFilter;
            
        foreach (ForegroundObject ot in DatabaseContent.FgPrototypes)
        {
            if (ot == null)
                continue;   //happens sometimes, and is ok
            ForegroundUnitType asUnitType = ot.UnitData;
            if (asUnitType.Immutable.IsOmittedFromReferenceComparison)
                continue;
            if (asUnitType.Immutable.TypeName == "")
                continue;
            
            meetsFilter = false;
            switch (filter)
            {
                case ReferenceMarkFilter.MarkIShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 1;
                    break;
                case ReferenceMarkFilter.MarkIIShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 2;
                    break;
                case ReferenceMarkFilter.MarkIIIShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 3;
                    break;
                case ReferenceMarkFilter.MarkIVShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 4;
                    break;
                case ReferenceMarkFilter.MarkVShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 5;
                    break;
                case ReferenceMarkFilter.NoMarkShips:
                    meetsFilter = asUnitType.Immutable.ShipLevel == 0;
                    break;
                case ReferenceMarkFilter.NoFilter:
                    meetsFilter = true;
                    break;
            }
            if (!meetsFilter)
                continue;

            if (scope != ReferenceScopeFilter.NoFilter 
             && !RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Contains(asUnitType.Immutable.Type))
            {
                //not eligible based on my current scope
                continue;
            }

            // NonCombatants keeps types with AttackPower of 0 or less. NonWarheadCombatants keeps
            // armed types that are not Launched_Missile. FleetShips keeps fighters, bombers,
            // cruisers and any ship type whose BonusShipTypeDictionary entry is true.
            meetsFilter = false;
            switch (categoryFilter)
            {
                case ReferenceCategoryFilter.NoFilter:
                    meetsFilter = true;
                    break;
                case ReferenceCategoryFilter.NonCombatants:
                    meetsFilter = asUnitType.AttackPower <= 0;
                    break;
                case ReferenceCategoryFilter.NonWarheadCombatants:
                    meetsFilter = asUnitType.AttackPower > 0 
                        && asUnitType.Immutable.ShipType != ShipType.Launched_Missile;
                    break;
                case ReferenceCategoryFilter.FleetShips:
                    meetsFilter = asUnitType.Immutable.ShipType == ShipType.Fighter
                                || asUnitType.Immutable.ShipType == ShipType.Bomber
                                || asUnitType.Immutable.ShipType == ShipType.Cruiser
                                || DatabaseContent.BonusShipTypeDictionary[(int)asUnitType.Immutable.ShipType];
                    break;
                case ReferenceCategoryFilter.Starships:
                    meetsFilter = asUnitType.Immutable.IsStarship;
                    break;
                case ReferenceCategoryFilter.Turrets:
                    meetsFilter = asUnitType.Immutable.IsTurret;
                    break;
                case ReferenceCategoryFilter.Warheads:
                    meetsFilter = asUnitType.Immutable.ShipType == ShipType.Launched_Missile;
                    break;
            }
            if (!meetsFilter)
                continue;
            // Both sides are lowercased, so "Frig" and "frig" match the same type names; an empty
            // filter keeps everything.
            if (nameFilter.Length > 0 && !asUnitType.Immutable.TypeName.ToLower().Contains(nameFilter.ToLower()))
                continue;
 
            referencePossibleOpponentsData.Add(ReferenceCombatMatchupLineItem.Create(asUnitType));
        }

        UpdateReferencePagingInfo();
    }

    /// <summary>
    /// Adds the distinct object types allowed by Scope to List, which the caller has already
    /// cleared. NoFilter adds nothing, and each branch below avoids duplicates with Contains,
    /// except the buildable case, which delegates to the player.
    /// </summary>
    private static void FillEligibleForegroundObjectTypes(List<ForegroundObjectType> List, ReferenceScopeFilter Scope)
    {
        if (Scope == ReferenceScopeFilter.NoFilter)
            return;

        if (Scope == ReferenceScopeFilter.ShipsInMySelection)
        {
            // Collects the types of the current selection; with no selection the list stays empty,
            // so this scope then shows no results.
            List<ForegroundObject> selection = Game.Instance.selectedObjs;
            if (selection != null && selection.Count > 0)
            {
                for (int i = 0; i < selection.Count; i++)
                {
                    ForegroundObject fg = selection[i];
                    if (!List.Contains(fg.UnitData.Immutable.Type))
                        List.Add(fg.UnitData.Immutable.Type);
                }
            }
        }

        bool needsPlanetIteration = 
            Scope == ReferenceScopeFilter.MyShipsOnThisPlanet
         || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy
         || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet
         || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy
         || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet
         || Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy;

        if (needsPlanetIteration)
        {
            // The on-this-planet scopes narrow to the current planet only when one is set; with no
            // current planet they search every planet, like the galaxy scopes.
            bool limitedToCurrentSelectedPlanet = 
                Game.Instance.LocalCurrentPlanetNonSim != null
             && (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet
              || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet
              || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet);

            bool limitedToMine = (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet
                               || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy);
            bool limitedToFriendly = (Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet
                                   || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy);
            // Local player number as seen by this UI; it picks the team rollup and, for the
            // my-ships scopes, the owner each unit must match.
            int myPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            foreach (Planet planet in Game.Instance.planets)
            {
                if (limitedToCurrentSelectedPlanet
                 && planet != Game.Instance.LocalCurrentPlanetNonSim)
                    continue;

                if (planet.IsObstacle)
                    continue;

                //even though we're running through the sim thing, we're really only looking at the client side info
                if (!planet.KnownToHumans())
                    continue;

                //we need recently scouted info
                if (planet.LastScoutedGameSecond + 10 < Game.Instance.GameSecond)
                    continue;

                // Units are read from the local player's team rollup, so friendly scopes use its
                // allied units and hostile scopes its enemy units.
                PlanetUnitRollup teamUnits = planet.TeamUnits[Player.PlayerToTeam(myPlayerNumber, false)];

                List<ForegroundObject> toProcess;
                if (limitedToMine || limitedToFriendly)
                    toProcess = teamUnits.AlliedUnits;
                else
                    toProcess = teamUnits.EnemyUnits;

                for (int u = 0; u < toProcess.Count; u++)
                {
                    ForegroundObject fg = toProcess[u];
                    // My-ships scopes also drop allied units owned by another player or marked as
                    // a minor faction.
                    if (limitedToMine && (fg.UnitData.PlayerNumber != myPlayerNumber
                                       || fg.ActionStatus == ActionStatus.MinorFaction))
                        continue;
                    if (!List.Contains(fg.UnitData.Immutable.Type))
                        List.Add(fg.UnitData.Immutable.Type);
                }
            }
        }

        if (Scope == ReferenceScopeFilter.ShipsICanBuild || Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock)
        {
            // When true, the player's fill method skips the design-requirement check, so the
            // OrUnlock scope also lists types not yet unlocked.
            bool ensureDesignRequirementsMetDoesntMatter = Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock;
            Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).FillListWithTypesBuildableByThisPlayer(List, ensureDesignRequirementsMetDoesntMatter, false);
        }
    }

    /// <summary>
    /// Sorts the list by short name, then fills the current page column-major: column 0 gets page
    /// entries 0-17, column 1 entries 18-35, column 2 entries 36-53. Cells past the end of the list
    /// are left blank.
    /// </summary>
    private void RefreshPossibleOpponentsDisplay()
    {
        this.referencePossibleOpponentsDisplayNeedsRefresh = false;
      
        referencePossibleOpponentsData.Sort(delegate(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentTypeShortName.CompareTo(Right.OpponentTypeShortName);
        });

        // Blanks the existing cells first, so a short last page does not keep names from a
        // previous page.
        referencePossibleOpponentsGrid.ClearRowCellContents(0, false);

        // Pads the grid to 18 rows of three empty cells; after the first call the grid already has
        // 18 rows, so nothing is added.
        int emptyRowClearCount = MAX_ROWS_PER_PAGE - referencePossibleOpponentsGrid.Rows.Count;
        for (int i = 0; i < emptyRowClearCount; i++)
        {
            ZenmevelGridRow row = referencePossibleOpponentsGrid.AddRow();
            row.AddCell("", false);
            row.AddCell("", false);
            row.AddCell("", false);
        }

        ReferenceCombatMatchupLineItem line;

        // First list index of the current page; for example page 1 with three columns starts at 1
        // * 3 * 18 = 54.
        int indexToStopOn = (this.currentPageOfReferenceResults) * referencePossibleOpponentsGrid.ColumnDefinitions.Count * MAX_ROWS_PER_PAGE;
        for (int i = 0; i < MAX_ROWS_PER_PAGE && i + (0 * MAX_ROWS_PER_PAGE) + indexToStopOn < referencePossibleOpponentsData.Count; i++)
        {
            ZenmevelGridRow row = referencePossibleOpponentsGrid.Rows[i];
            line = referencePossibleOpponentsData[i + (0 * MAX_ROWS_PER_PAGE) + indexToStopOn];
            row.Cells[0].Text = line.OpponentTypeShortName;
            row.Cells[0].ShouldDrawAsButton = true;
        }
        // Column 1 starts 18 entries into the page; with 60 entries on page 0 it shows entries
        // 18-35.
        for (int i = 0; i < MAX_ROWS_PER_PAGE && i + MAX_ROWS_PER_PAGE + indexToStopOn < referencePossibleOpponentsData.Count; i++)
        {
            ZenmevelGridRow row = referencePossibleOpponentsGrid.Rows[i];
            line = referencePossibleOpponentsData[i + MAX_ROWS_PER_PAGE + indexToStopOn];
            row.Cells[1].Text = line.OpponentTypeShortName;
            row.Cells[1].ShouldDrawAsButton = true;
        }

        // Column 2 starts 36 entries into the page; with 60 entries on page 1 it stays empty,
        // since 54 + 36 is not below 60.
        for (int i = 0; i < MAX_ROWS_PER_PAGE && i + MAX_ROWS_PER_PAGE + MAX_ROWS_PER_PAGE + indexToStopOn < referencePossibleOpponentsData.Count; i++)
        {
            ZenmevelGridRow row = referencePossibleOpponentsGrid.Rows[i];
            line = referencePossibleOpponentsData[i + MAX_ROWS_PER_PAGE + MAX_ROWS_PER_PAGE + indexToStopOn];
            row.Cells[2].Text = line.OpponentTypeShortName;
            row.Cells[2].ShouldDrawAsButton = true;
        }
    }

    /// <summary>
    /// Reverses the display layout: for example row 4 of column 2 on page 1 maps to 54 + 4 + 18 +
    /// 18 = 94. Blank cells past the list end are ignored. A valid pick closes the window and
    /// passes the type to the galaxy display.
    /// </summary>
    private void ReferenceGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        int index = MAX_ROWS_PER_PAGE * 3 * this.currentPageOfReferenceResults + RowIndex;
        if (ColumnIndex >= 1)
            index += MAX_ROWS_PER_PAGE;
        if (ColumnIndex >= 2)
            index += MAX_ROWS_PER_PAGE;

        if (index < 0 || index >= referencePossibleOpponentsData.Count)
            return;
        ReferenceCombatMatchupLineItem line = referencePossibleOpponentsData[index];

        if (DatabaseContent.FgPrototypes[(int)line.OpponentType] != null)
        {
            ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.GalaxyDisplay_CustomObjectType = line.OpponentType;
        }
    }

    /// <summary>
    /// Uses the same cell-to-index mapping as the click handler and shows details for the hovered
    /// type in BuyTypeDetailWindow.
    /// </summary>
    private void ReferenceGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        int index = MAX_ROWS_PER_PAGE * 3 * this.currentPageOfReferenceResults + RowIndex;
        if (ColumnIndex >= 1)
            index += MAX_ROWS_PER_PAGE;
        if (ColumnIndex >= 2)
            index += MAX_ROWS_PER_PAGE;

        if (index < 0 || index >= referencePossibleOpponentsData.Count)
            return;
        ReferenceCombatMatchupLineItem line = referencePossibleOpponentsData[index];

        Player LocalPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

        // Prefers the local player's own unit data for the type, falling back to the shared
        // prototype only when the player has none.
        if (LocalPlayer.UnitTypes[(int)line.OpponentType] != null)
        {
            BuyTypeDetailWindow.Instance.Show(LocalPlayer.UnitTypes[(int)line.OpponentType], true);
        }
        else if (DatabaseContent.FgPrototypes[(int)line.OpponentType] != null)
        {
            BuyTypeDetailWindow.Instance.Show(DatabaseContent.FgPrototypes[(int)line.OpponentType].UnitData, true);
        }
    }

    /// <summary>
    /// Resets to the first page and counts pages of 54 entries, rounding up: 60 entries give 60 /
    /// 54 = 1 plus one for the remainder of 6, so 2 pages; 54 give exactly 1, and 0 give 0.
    /// </summary>
    private void UpdateReferencePagingInfo()
    {
        this.currentPageOfReferenceResults = 0;
        this.currentNumberOfReferencePages = this.referencePossibleOpponentsData.Count / (MAX_ROWS_PER_PAGE * referencePossibleOpponentsGrid.ColumnDefinitions.Count);
        // The remainder uses a literal 3, matching the three columns SubclassInit adds, so both
        // terms describe the same page size.
        if (this.referencePossibleOpponentsData.Count % (MAX_ROWS_PER_PAGE * 3) > 0)
            this.currentNumberOfReferencePages++;
        this.UpdatePagingAfterPageChange();
    }
    /// <summary>
    /// Refreshes the label text and schedules a grid redraw for the next SubclassPreRender rather
    /// than redrawing at once.
    /// </summary>
    private void UpdatePagingAfterPageChange()
    {
        this.pagingDescriptionLabel.SetText(Language.Current.GetValue("Page") + " " + (this.currentPageOfReferenceResults + 1) + " " + Language.Current.GetValue("Of") + " " + this.currentNumberOfReferencePages);
        this.referencePossibleOpponentsDisplayNeedsRefresh = true;
    }

    #region inner types
    /// <summary>
    /// One grid entry: the object type used for click and mouseover lookups, and the type name
    /// shown and sorted on.
    /// </summary>
    public struct ReferenceCombatMatchupLineItem
    {
        public ForegroundObjectType OpponentType;
        public string OpponentTypeShortName;

        public static ReferenceCombatMatchupLineItem Create(ForegroundUnitType OpponentUnitData)
        {
            ReferenceCombatMatchupLineItem toReturn = new ReferenceCombatMatchupLineItem();
            toReturn.OpponentType = OpponentUnitData.Immutable.Type;
            toReturn.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName;

            return toReturn;
        }
    }
    /// <summary>
    /// Each of the three filter enums ends with Length, which SubclassInit uses as the count of
    /// real values when filling its dropdown.
    /// </summary>
    private enum ReferenceMarkFilter
    {
        NoFilter,
        MarkIShips,
        MarkIIShips,
        MarkIIIShips,
        MarkIVShips,
        MarkVShips,
        NoMarkShips,
        Length
    }
    private enum ReferenceCategoryFilter
    {
        NoFilter,
        NonCombatants,
        NonWarheadCombatants,
        FleetShips,
        Starships,
        Turrets,
        Warheads,
        Length
    }
    private enum ReferenceScopeFilter
    {
        NoFilter,
        ShipsInMySelection,
        MyShipsOnThisPlanet,
        FriendlyShipsOnThisPlanet,
        HostileShipsOnThisPlanet,
        MyShipsInTheGalaxy,
        FriendlyShipsInTheGalaxy,
        HostileShipsInTheGalaxy,
        ShipsICanBuild,
        ShipsICanBuildOrUnlock,
        Length
    }
    #endregion
}
