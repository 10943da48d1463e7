/*
 * Builds three parts of the in-game stats window: the objectives text list, the local chat pane
 * and the reference combat-matchup grid. Objective lines are appended one at a time, indented by a
 * shared nesting counter, and each new line is stored in lastAddedObjectiveTextLine so the tooltip
 * and click setters that follow can attach delegates to it; those setters must run right after the
 * line they decorate. A section header can be held back until its first child line or spacer
 * arrives. Reference rows are filtered from the unit prototypes by mark, scope and category,
 * sorted by a priority list of comparers and shown one page at a time in a fixed-size grid. The
 * grid's click and mouseover handlers map a row back into the sorted data through the current page
 * number.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region Strategic Objective Text Management Code
    /// <summary>
    /// Adds one clickable objective line per unit, with the planet name appended after the
    /// formatted text. Units with neither a current nor a cold-storage planet are skipped without
    /// any line.
    /// </summary>
    private void Helper_DoStandardSingleObjectiveForEachFromUnitList(List<ForegroundObject> unitList, string objectiveKey)
    {
        foreach (ForegroundObject fg in unitList)
        {
            // The current planet takes precedence, so a unit with both shows where it is now, not
            // its cold-storage planet.
            Planet plt = fg.CurrentPlanet != null ? fg.CurrentPlanet : fg.ColdStoragePlanet;
            if (plt == null)
                continue;
            AddObjectiveLineWithStandardTooltipAndClickDelegate(objectiveKey, " " + plt.Name, fg);
        }
    }
    /// <summary>
    /// Shows a single "unknown" line only when nothing is known yet but something exists. Otherwise
    /// it lists each known unit. For example, 0 known and 3 unknown give one unknown line, and 2
    /// known give two lines whatever the unknown count. If both lists are empty the loop runs over
    /// nothing and no line is added.
    /// </summary>
    private void Helper_StandardUnknownAndKnownObjectivePair(List<ForegroundObject> knownList,
        List<ForegroundObject> unknownList,
        string unknownObjectiveKey,
        string knownObjectiveKey)
    {
        if (knownList.Count <= 0 && unknownList.Count > 0)
        {
            AddObjectiveLineWithStandardTooltip(unknownObjectiveKey);
        }
        else
        {
            foreach (ForegroundObject fg in knownList)
            {
                Planet plt = fg.CurrentPlanet != null ? fg.CurrentPlanet : fg.ColdStoragePlanet;
                if (plt == null)
                    continue;
                AddObjectiveLineWithStandardTooltipAndClickDelegate(knownObjectiveKey, " " + plt.Name, fg);
            }
        }
    }
    /// <summary>
    /// Adds nothing when AllObjectList is empty. If some objects are known, each one gets a destroy
    /// line; if none are, a single find line is added.
    /// </summary>
    private void AddDestroyOrFindObjectivesIfApplicable(List<ForegroundObject> AllObjectList,
        List<ForegroundObject> KnownObjectList,
        string DestroyObjectiveTooltip,
        string FindObjectiveTooltip)
    {
        if (AllObjectList.Count > 0)
        {
            if (KnownObjectList.Count > 0)
            {
                for (int i = 0; i < KnownObjectList.Count; i++)
                {
                    ForegroundObject fg = KnownObjectList[i];
                    // Only CurrentPlanet is checked here, with no cold-storage fallback, so known
                    // objects that are only in cold storage get no destroy line.
                    Planet plt = fg.CurrentPlanet;
                    if (plt == null)
                        continue;
                    AddObjectiveLineWithStandardTooltipAndClickDelegate(DestroyObjectiveTooltip, " " + plt.Name, fg);
                }
            }
            else
            {
                AddObjectiveLineWithStandardTooltip(FindObjectiveTooltip);
            }
        }
    }
    /// <summary>
    /// Always adds the header at once; use the two-argument overload to hide headers of sections
    /// that stay empty.
    /// </summary>
    private void BeginNewObjectivesSection(string ObjectiveTextLocaKey)
    {
        BeginNewObjectivesSection(ObjectiveTextLocaKey, false);
    }
    /// <summary>
    /// Every call raises objectiveNestingLevel, so it must be paired with
    /// EndCurrentObjectivesSection or every later line stays indented one step deeper.
    /// </summary>
    private void BeginNewObjectivesSection(string ObjectiveTextLocaKey, bool OnlyShowHeaderIfAnySubItemsAdded)
    {
        string prefix = "";
        // Headers get four spaces per level, while objective lines get seven per level, so a
        // section's children sit visibly deeper than its own header.
        for (int i = 0; i < this.objectiveNestingLevel; i++)
            prefix += "    ";

        string header = prefix + Language.Current.GetValue(ObjectiveTextLocaKey);
        this.lastAddedObjectiveTextLine = new TextLine("ObjectiveHeader", header, FontType.BlackSmall, ColorMath.YouBlue);
        this.lastAddedObjectiveTextLine.MouseoverDelegate = () => ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(ObjectiveTextLocaKey + "_Tooltip"), TooltipLinePriorityType.Normal);
        // A pending header is stored but not added to the list; CheckForPendingHeader adds it only
        // when a child line or spacer follows. If another section begins first,
        // lastAddedObjectiveTextLine is replaced and the earlier pending header is never shown.
        this.havePendingHeader = OnlyShowHeaderIfAnySubItemsAdded;
        if (!this.havePendingHeader)
            objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
        // Reset for the new section and set again by each objective line added through
        // AddRawStringObjectiveLine.
        this.haveAddedObjective = false;
        objectiveNestingLevel++;
    }
    private void EndCurrentObjectivesSection()
    {
        // Only restores the indentation; a header that is still pending stays pending after the
        // section closes.
        objectiveNestingLevel--;
    }
    private void AddObjectiveSpacer()
    {
        // Flushing the pending header first keeps it above the spacer rather than after it.
        CheckForPendingHeader();
        // The spacer is not stored in lastAddedObjectiveTextLine, so tooltip or click setters
        // called after it still target the previous line.
        this.objectivesTextlineSet.AddItem(new TextLine("ObjectiveSpacer", "", FontType.Normal, ColorMath.Transparent));
    }
    private void CheckForPendingHeader()
    {
        if (this.havePendingHeader)
        {
            objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
            this.havePendingHeader = false;
        }
    }
    /// <summary>
    /// Every other objective-line method ends up here, so this is the only place that flushes
    /// pending headers, applies line indentation and updates lastAddedObjectiveTextLine.
    /// </summary>
    private void AddRawStringObjectiveLine(string RawString, FontType FontType, Color Color)
    {
        // Must run before the new line overwrites lastAddedObjectiveTextLine, because the pending
        // header is held in that same field.
        CheckForPendingHeader();
        string prefix = "";
        // Worked example: a top-level header has no prefix; its children at level 1 get 7 spaces;
        // a nested header at level 1 gets 4 spaces, and its children at level 2 get 14.
        for (int i = 0; i < this.objectiveNestingLevel; i++)
            prefix += "       ";

        string line = prefix + RawString;
        this.lastAddedObjectiveTextLine = new TextLine("Objective", line, FontType, Color);
        this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
        this.haveAddedObjective = true;
    }
    private void AddObjectiveLine(string ObjectiveTextLocaKey, FontType FontType, Color Color)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey), FontType, Color);
    }
    private void AddObjectiveLine(string ObjectiveTextLocaKey)
    {
        // Falls back to the window's working font and colour fields, so callers can change the
        // style of a run of lines by setting those fields first.
        AddObjectiveLine(ObjectiveTextLocaKey, WorkingObjectiveFontType, WorkingObjectiveColor);
    }
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey)
    {
        AddObjectiveLine(ObjectiveTextLocaKey, WorkingObjectiveFontType, WorkingObjectiveColor);
        // The tooltip key is the line key plus "_Tooltip", formatted with an empty argument.
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", "");
    }
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey, string TitleSuffix)
    {
        // The suffix is appended after localization, so it is shown literally and never treated as
        // a format argument.
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix, WorkingObjectiveFontType, WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", "");
    }
    /// <summary>
    /// The localized text is used as a format string: {0} becomes the object's type name, or empty
    /// when there is no object, and {1} becomes a parenthesized list of AI bonus ship designs. That
    /// list is only filled for an AIDesignBackupServer on a current planet. The raw list, without
    /// parentheses, also becomes the tooltip's format argument; for example, a list "A, B" shows as
    /// "(A, B)" in the line and as "A, B" in the tooltip.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, ForegroundObject ObjectToGoToWhenClicked)
    {
        string listStr = "";
        if (ObjectToGoToWhenClicked != null)
        {
            if (ObjectToGoToWhenClicked.UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer)
            {
                if (ObjectToGoToWhenClicked.CurrentPlanet != null)
                    listStr = ObjectToGoToWhenClicked.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere();
            }
        }
        // TitleSuffix is added after string.Format, so any braces in it are not read as
        // placeholders.
        AddRawStringObjectiveLine(string.Format(Language.Current.GetValue(ObjectiveTextLocaKey), (ObjectToGoToWhenClicked == null ? "" : ObjectToGoToWhenClicked.UnitData.Immutable.TypeName), (listStr.Length <= 0 ? "" : "(" + listStr + ")")) + TitleSuffix,
            WorkingObjectiveFontType,
            WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", listStr);
        // Must follow the line's creation, since it sets the click delegate on
        // lastAddedObjectiveTextLine.
        SetClickPlanetOfLastAddedObjectiveTextLine(ObjectToGoToWhenClicked);
    }
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, Planet PlanetToGoToWhenClicked)
    {
        // Unlike the object overload, the localized text is not run through string.Format here.
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix,
            WorkingObjectiveFontType,
            WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", "");
        SetClickPlanetOfLastAddedObjectiveTextLine(PlanetToGoToWhenClicked.PlanetNumber, 0, 0);
    }
    private void AddRawStringObjectiveLine(string RawString)
    {
        AddRawStringObjectiveLine(RawString,
            WorkingObjectiveFontType,
            WorkingObjectiveColor);
    }
    private void SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(string LocaKey, string FormatParam)
    {
        // The lambda captures the key and argument, so the localized lookup and formatting happen
        // each time the mouseover fires, not when the line is built.
        this.lastAddedObjectiveTextLine.MouseoverDelegate = () => ZenmevelGUIManager.Instance.AddLineToNextTooltip(string.Format(Language.Current.GetValue(LocaKey), FormatParam), TooltipLinePriorityType.Normal);
    }
    private void SetClickPlanetOfLastAddedObjectiveTextLine(int PlanetNumber, int X, int Y)
    {
        // The planet number is captured by value when the delegate is created, so later changes
        // elsewhere do not change the target.
        this.lastAddedObjectiveTextLine.ClickDelegate = () =>
        {
            // Planet numbers of 0 or below are treated as "no planet", and the click does nothing.
            if (PlanetNumber <= 0)
                return;

            Game.Instance.CenterOnPlanet(PlanetNumber, true);
        };
    }
    private void SetClickPlanetOfLastAddedObjectiveTextLine(ForegroundObject Obj)
    {
        // Mirrors the planet preference used when listing lines: the current planet first, then
        // cold storage. If the object has neither, no click delegate is assigned here.
        if (Obj.CurrentPlanet != null)
        {
            // The number is copied into a local before the lambda is built, so a click goes to the
            // planet the object was on when the line was made, even if it later moves.
            int planetNumber = Obj.CurrentPlanet.PlanetNumber;
            this.lastAddedObjectiveTextLine.ClickDelegate = () =>
            {
                if (planetNumber <= 0)
                    return;

                Game.Instance.CenterOnPlanet(planetNumber, true);
            };
        }
        else if (Obj.ColdStoragePlanet != null)
        {
            int planetNumber = Obj.ColdStoragePlanet.PlanetNumber;
            this.lastAddedObjectiveTextLine.ClickDelegate = () =>
            {
                if (planetNumber <= 0)
                    return;

                Game.Instance.CenterOnPlanet(planetNumber, true);
            };
        }
    }
    #endregion

    #region Local Chat
    public void SendChat()
    {
        // Sends whatever the textbox holds, then clears it, so the same text is not sent twice.
        Game.Instance.ComposeAndSendIngameChat(chatTextbox.GetText());
        chatTextbox.SetText("");
    }
    private void RefreshChatContent()
    {
        // The pane is rebuilt in full from the GUI manager's local message list on every refresh
        // instead of appending only new messages.
        chatTextlineSet.ClearItems();
        foreach (TextLine t in ZenmevelGUIManager.Instance.LocalMessages)
            chatTextlineSet.AddItem(t);
        // Keeps the newest message in view after the rebuild.
        chatTextlineSet.ScrollToBottomOnNextDraw = true;
    }
    #endregion

    #region Reference

    /// <summary>
    /// Keeps the sort comparers in priority order, with the most recently chosen sort at index 0.
    /// Choosing a sort that is already first in ascending order switches it to descending; any
    /// other choice puts its ascending comparer first. For example, [A_asc, B_desc] becomes
    /// [A_desc, B_desc] when A is chosen, and [B_asc, A_asc] when B is chosen.
    /// </summary>
    private void UpdateComparerList(ReferenceCombatMatchupLineItemComparer matchingAscendingComparer, ReferenceCombatMatchupLineItemComparer matchingDescendingComparer)
    {
        ReferenceCombatMatchupLineItemComparer comparer;
        bool prepend = true;

        if (referencePossibleOpponentsSorters.Count > 0)
        {
            // With an empty list, prepend stays true, so a first choice is always ascending.
            prepend = (referencePossibleOpponentsSorters[0] != matchingAscendingComparer);

            for (int i = 0; i < referencePossibleOpponentsSorters.Count; i++)
            {
                comparer = referencePossibleOpponentsSorters[i];
                if (comparer == matchingAscendingComparer || comparer == matchingDescendingComparer)
                {
                    // Only the first matching entry is removed; since the loop breaks here, the
                    // list never holds two entries for one sort key.
                    referencePossibleOpponentsSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (prepend)
            referencePossibleOpponentsSorters.Insert(0, matchingAscendingComparer);
        else
            referencePossibleOpponentsSorters.Insert(0, matchingDescendingComparer);

        // Only the display is marked stale; the data set itself is unchanged, so a re-sort is
        // enough.
        referencePossibleOpponentsDisplayNeedsRefresh = true;
    }
    /// <summary>
    /// Rebuilds the opponent list from every prototype that passes the mark, scope and category
    /// filters, one line item each against the selected reference type. Null prototypes, types
    /// flagged as omitted and types with an empty name are skipped first.
    /// </summary>
    private void RefreshPossibleOpponentsData()
    {
        referencePossibleOpponentsData.Clear();

        ForegroundUnitType referenceType = referenceUnitTypeSelect.GetSelectedItem();

        ReferenceMarkFilter markFilter = referenceMarkFilterSelect.GetSelectedItem();
        ReferenceScopeFilter scopeFilter = referenceScopeFilterSelect.GetSelectedItem();
        // The scratch list is shared between calls and FillEligibleForegroundObjectTypes only
        // appends, so it must be cleared first.
        RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Clear();
        FillEligibleForegroundObjectTypes(RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes, scopeFilter);
        ReferenceCategoryFilter categoryFilter = referenceCategoryFilterSelect.GetSelectedItem();
        ReferenceComparisonType comparisonType = referenceComparisonTypeSelect.GetSelectedItem();

        bool shouldInclude;
        ForegroundUnitType unittype;
        foreach(ForegroundObject fg in DatabaseContent.FgPrototypes)
        {
            if (fg == null)
                continue;
            unittype = fg.UnitData;

            if (unittype.Immutable.IsOmittedFromReferenceComparison || unittype.Immutable.TypeName == "")
                continue;

            //mark
            shouldInclude = false;
            switch (markFilter)
            {
                case ReferenceMarkFilter.MarkIShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 1);
                    break;
                case ReferenceMarkFilter.MarkIIShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 2);
                    break;
                case ReferenceMarkFilter.MarkIIIShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 3);
                    break;
                case ReferenceMarkFilter.MarkIVShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 4);
                    break;
                case ReferenceMarkFilter.MarkVShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 5);
                    break;
                case ReferenceMarkFilter.NoMarkShips:
                    shouldInclude = (unittype.Immutable.ShipLevel == 0);
                    break;
                case ReferenceMarkFilter.NoFilter:
                    shouldInclude = true;
                    break;
            }
            // The scope check that follows is skipped for NoFilter because the eligible set stays
            // empty in that case and would otherwise reject every type.
            if (!shouldInclude)
                continue;

            //scope
            if (scopeFilter != ReferenceScopeFilter.NoFilter)
                if (!RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Contains(unittype.Immutable.Type))
                    continue;

            //category
            shouldInclude = false;
            // NonCombatants means attack power of 0 or less; NonWarheadCombatants means positive
            // attack that is not a launched missile. FleetShips accepts fighters, bombers,
            // cruisers, and any ship type whose integer value is flagged in
            // BonusShipTypeDictionary.
            switch (categoryFilter)
            {
                case ReferenceCategoryFilter.NoFilter:
                    shouldInclude = true;
                    break;
                case ReferenceCategoryFilter.NonCombatants:
                    shouldInclude = (unittype.AttackPower <= 0);
                    break;
                case ReferenceCategoryFilter.NonWarheadCombatants:
                    shouldInclude = (unittype.AttackPower > 0) && (unittype.Immutable.ShipType != ShipType.Launched_Missile);
                    break;
                case ReferenceCategoryFilter.FleetShips:
                    shouldInclude = (unittype.Immutable.ShipType == ShipType.Fighter)
                        || (unittype.Immutable.ShipType == ShipType.Bomber)
                        || (unittype.Immutable.ShipType == ShipType.Cruiser)
                        || (DatabaseContent.BonusShipTypeDictionary[(int)unittype.Immutable.ShipType]);
                    break;
                case ReferenceCategoryFilter.Starships:
                    shouldInclude = (unittype.Immutable.IsStarship);
                    break;
                case ReferenceCategoryFilter.Turrets:
                    shouldInclude = (unittype.Immutable.IsTurret);
                    break;
                case ReferenceCategoryFilter.Warheads:
                    shouldInclude = (unittype.Immutable.ShipType == ShipType.Launched_Missile);
                    break;
            }
            if (!shouldInclude)
                continue;

            //add
            this.referencePossibleOpponentsData.Add(ReferenceCombatMatchupLineItem.Create(referenceType, unittype, comparisonType));
        }

        //in case there is more than one page
        this.UpdateReferencePagingInfo();
    }
    /// <summary>
    /// Add any unit types who are in the given scope
    /// </summary>
    private static void FillEligibleForegroundObjectTypes(List<ForegroundObjectType> List, ReferenceScopeFilter Scope)
    {
        // Appends to the caller's list and never clears it. The selection and planet branches skip
        // duplicates with Contains; the buildable branch leaves that to the player's fill method.
        // Each scope value matches at most one branch.
        if (Scope == ReferenceScopeFilter.NoFilter)
            return;
        List<ForegroundObject> units;
        ForegroundObject unit;

        if (Scope == ReferenceScopeFilter.ShipsInMySelection)
        {
            units = Game.Instance.selectedObjs;
            // A null or empty selection adds nothing, so the later scope check rejects every type.
            if (units != null && units.Count > 0)
            {
                for (int i = 0; i < units.Count; i++)
                {
                    unit = units[i];
                    if (!List.Contains(unit.UnitData.Immutable.Type))
                        List.Add(unit.UnitData.Immutable.Type);
                }
            }
        }

        if (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet
            || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy
            || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet
            || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy
            || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet
            || Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy)
        {
            // The "on this planet" scopes are limited only when a local current planet exists;
            // with none, they scan every planet like the galaxy-wide scopes.
            bool planetLimited = (Game.Instance.LocalCurrentPlanetNonSim != null) && (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet);
            bool myShipsOnly = (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy);
            bool friendlyShipsOnly = (Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy);
            Planet plt;
            PlanetUnitRollup rollup;
            int myPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            for (int p = 0; p < Game.Instance.planets.Count; p++)
            {
                plt = Game.Instance.planets[p];
                if (planetLimited && plt != Game.Instance.LocalCurrentPlanetNonSim)
                    continue;
                // Obstacles, planets unknown to humans, and planets not scouted recently are
                // skipped.
                if (plt.IsObstacle)
                    continue;
                if (!plt.KnownToHumans())
                    continue;
                // A planet scouted at second 100 is kept at game second 110 and skipped from 111
                // onward.
                if (plt.LastScoutedGameSecond + 10 < Game.Instance.GameSecond)
                    continue;

                // Units are grouped from the local player's team point of view, so allied and
                // enemy lists are relative to that team.
                rollup = plt.TeamUnits[Player.PlayerToTeam(myPlayer, false)];

                // The "my" and "friendly" scopes both read the allied list; "my" is narrowed
                // further inside the loop.
                if (myShipsOnly || friendlyShipsOnly)
                    units = rollup.AlliedUnits;
                else
                    units = rollup.EnemyUnits;

                for (int j = 0; j < units.Count; j++)
                {
                    unit = units[j];
                    // For the "my" scopes, allied units owned by another player or marked
                    // MinorFaction are excluded.
                    if (myShipsOnly && (unit.UnitData.PlayerNumber != myPlayer || unit.ActionStatus == ActionStatus.MinorFaction))
                        continue;
                    if (!List.Contains(unit.UnitData.Immutable.Type))
                        List.Add(unit.UnitData.Immutable.Type);
                }
            }
        }

        if (Scope == ReferenceScopeFilter.ShipsICanBuild || Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock)
        {
            bool includeLocked = (Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock);
            // The ShipsICanBuildOrUnlock scope also asks for types that are still locked.
            Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).FillListWithTypesBuildableByThisPlayer(List, includeLocked, false);
        }
    }
    private void RefreshPossibleOpponentsDisplay()
    {
        // Cleared before the rebuild so that another request made while it runs is not lost.
        referencePossibleOpponentsDisplayNeedsRefresh = false;

        // The comparers act as a lexicographic chain: the first non-zero result decides, null
        // entries are skipped, and a null list makes every item equal. Because List<T>.Sort is not
        // stable, items tied on every comparer can appear in any order.
        referencePossibleOpponentsData.Sort((Left, Right) =>
        {
            if (referencePossibleOpponentsSorters == null)
                return 0;

            int result;
            for (int i = 0; i < referencePossibleOpponentsSorters.Count; i++)
            {
                if (referencePossibleOpponentsSorters[i] == null)
                    continue;
                result = referencePossibleOpponentsSorters[i](Left, Right);
                if (result != 0)
                    return result;
            }
            return 0;
        });

        referencePossibleOpponentsGrid.ClearRowCellContents(1, false);
        // Tops the grid up to one page of data rows plus the header row at index 0; when enough
        // rows already exist the count is zero or less and nothing is added.
        int rowsToAdd = InGameStatsWindow.MAX_ROWS_PER_PAGE - (referencePossibleOpponentsGrid.Rows.Count - 1);
        ZenmevelGridRow newRow;
        for (int i = 0; i < rowsToAdd; i++)
        {
            newRow = referencePossibleOpponentsGrid.AddRow();
            // Ten cells per row, matching the columns 0 to 9 filled below.
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
            newRow.AddCell("", false);
        }

        ReferenceCombatMatchupLineItem itm;
        // Page p shows items p*MAX_ROWS_PER_PAGE through p*MAX_ROWS_PER_PAGE + MAX_ROWS_PER_PAGE -
        // 1 in grid rows 1 onward. On the last page the loop stops at the end of the data, and the
        // remaining rows are not written here.
        int relevantIndexStart = currentPageOfReferenceResults * MAX_ROWS_PER_PAGE;
        for (int i = 0; i < MAX_ROWS_PER_PAGE && (i + relevantIndexStart) < referencePossibleOpponentsData.Count; i++)
        {
            newRow = referencePossibleOpponentsGrid.Rows[i + 1];
            itm = referencePossibleOpponentsData[i + relevantIndexStart];

            newRow.Cells[0].Text = itm.OpponentTypeShortName;
            // Only column 0 acts as a button; the click and mouseover handlers ignore every other
            // column.
            newRow.Cells[0].ShouldDrawAsButton = true;

            newRow.Cells[1].Text = itm.OpponentToMy_Multiplier.ReadableString;
            newRow.Cells[2].Text = itm.OpponentToMy_ActualDamage.ToString();
            // A shot count of -1, like a seconds value of Mat.NegativeOne, is shown as an empty
            // cell instead of the number.
            if (itm.OpponentToMy_ShotsToKill != -1)
                newRow.Cells[3].Text = itm.OpponentToMy_ShotsToKill.ToString();
            else
                newRow.Cells[3].Text = "";
            if (itm.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                newRow.Cells[4].Text = itm.OpponentToMy_SecondsToKill.ReadableString;
            else
                newRow.Cells[4].Text = "";

            // The result type's name is used to build a localization key, and the magnitude, when
            // it is not Mat.NegativeOne, is appended as a whole-number percentage.
            newRow.Cells[5].Text = Language.Current.GetValue("ReferenceComparisonResultType_" + itm.ResultType);
            if (itm.ResultMagnitude != Mat.NegativeOne)
                newRow.Cells[5].Text += "(" + itm.ResultMagnitude.ToDoubleNonSim().ToString("0") + "%)";

            // Columns 6 to 9 show the same four values as columns 1 to 4, for the opposite attack
            // direction.
            newRow.Cells[6].Text = itm.MyToOpponent_Multiplier.ReadableString;
            newRow.Cells[7].Text = itm.MyToOpponent_ActualDamage.ToString();
            if (itm.MyToOpponent_ShotsToKill != -1)
                newRow.Cells[8].Text = itm.MyToOpponent_ShotsToKill.ToString();
            else
                newRow.Cells[8].Text = "";
            if (itm.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                newRow.Cells[9].Text = itm.MyToOpponent_SecondsToKill.ReadableString;
            else
                newRow.Cells[9].Text = "";
        }
    }
    /// <summary>
    /// Maps a grid row to a data index as page * MAX_ROWS_PER_PAGE + row - 1, the same layout used
    /// when the page was drawn. The header row, other columns and blank rows past the data are
    /// ignored.
    /// </summary>
    private void ReferenceGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        if (ColumnIndex != 0 || RowIndex == 0)
            return;

        int offset = InGameStatsWindow.MAX_ROWS_PER_PAGE * currentPageOfReferenceResults;
        int index = offset + RowIndex - 1;
        if (index < 0 || index >= this.referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem itm = referencePossibleOpponentsData[index];
        if (ColumnIndex == 0)
        {
            if (DatabaseContent.FgPrototypes[(int)itm.OpponentType] != null)
            {
                // Makes the clicked opponent the new reference type and only flags the data for a
                // rebuild, instead of rebuilding inside the click handler.
                this.referenceUnitTypeSelect.SetSelectedItem(DatabaseContent.FgPrototypes[(int)itm.OpponentType].UnitData);
                referencePossibleOpponentsDataNeedsRefresh = true;
            }
        }
    }
    /// <summary>
    /// Uses the same row-to-index mapping as the click handler.
    /// </summary>
    private void ReferenceGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        if (ColumnIndex != 0 || RowIndex == 0)
            return;

        int offset = InGameStatsWindow.MAX_ROWS_PER_PAGE * currentPageOfReferenceResults;
        int index = offset + RowIndex - 1;
        if (index < 0 || index >= this.referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem itm = referencePossibleOpponentsData[index];
        if (ColumnIndex == 0)
        {
            Player myPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            // Prefers the local player's own version of the unit type and falls back to the shared
            // prototype only when the player has none.
            if (myPlayer.UnitTypes[(int)itm.OpponentType] != null)
            {
                BuyTypeDetailWindow.Instance.Show(myPlayer.UnitTypes[(int)itm.OpponentType], true);
            }
            else if (DatabaseContent.FgPrototypes[(int)itm.OpponentType] != null)
            {
                BuyTypeDetailWindow.Instance.Show(DatabaseContent.FgPrototypes[(int)itm.OpponentType].UnitData, true);
            }
        }
    }

    #endregion //Reference
}
