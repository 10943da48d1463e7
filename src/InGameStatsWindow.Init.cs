/*
 * Builds the whole layout of the in-game stats window once. It first makes a strip of tab buttons,
 * then creates each tab's controls between BeginUnionedArea and EndUnionedArea, and finally adds a
 * footer row with the live-data player picker, the reference paging buttons and Close. Most
 * handlers only raise a flag (forceUpdateOfDataGrid or referencePossibleOpponentsDataNeedsRefresh)
 * or hand a sort pair to UpdateComparerList, so the data itself is rebuilt outside this method.
 * Every control must exist and SetFromControls must have run before the closing block, because
 * that block stretches and aligns controls from Bounds and childBounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Window set-up hook. It creates every control and stores it in a field of the class. The
    /// order of calls matters: each control is registered under the tab most recently passed to
    /// StartAddingControlsToTab, and the rows follow the BeginRow and EndRow pairs.
    /// </summary>
    protected override void SubclassInit()
    {
        BeginRow();
        // Builds every tab button in enum order, one for each value below Length. tabButtons must
        // have room for each value used as an index.
        for (StatsWindowTab tab = StatsWindowTab.Scores; (int)tab < (int)StatsWindowTab.Length; tab++)
        {
            // Splits the tab strip into two rows. Tabs before StatsMilitary in enum order sit on
            // the first row, and StatsMilitary and every later tab sit on the second. This depends
            // on the loop walking the enum in ascending order.
            if (tab == StatsWindowTab.StatsMilitary)
            {
                this.EndRow();
                this.BeginRow();
            }
            // The for-loop variable is a single variable shared by all iterations, so a delegate
            // that captured tab directly would see its final value, StatsWindowTab.Length, when
            // clicked. Copying it into a fresh local on each pass gives each button its own tab.
            StatsWindowTab tabForDelegate = tab;
            // The caption key is built from the enum name, so StatsWindowTab.Scores looks up
            // "StatsWindowTab_Name_Scores". Renaming an enum value therefore also requires a new
            // language key.
            tabButtons[(int)tab] = AddButton(120, 26, Language.Current.GetValue("StatsWindowTab_Name_" + tab), delegate { this.SetTab(tabForDelegate); });
        }
        EndRow();

        // Closes the section that holds the tab buttons, so the tab contents below start in a
        // section of their own.
        this.EndLayoutHorizontalSectionAndStartAnother();

        // All tab contents are created between this call and the matching EndUnionedArea further
        // down. The footer row that follows that call is not registered under any tab.
        BeginUnionedArea();

        // From here on, AddControlToCurrentTab registers controls under ResourceFlowBreakout. The
        // same pattern repeats for every tab below.
        StartAddingControlsToTab(StatsWindowTab.ResourceFlowBreakout);
        // The 600 by 350 size is only a starting value, because the width is reset to the window
        // width minus 10 at the end of this method.
        resourceFlowBreakoutGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(resourceFlowBreakoutGrid);
        // Clicks and mouseovers on the grid as a whole are routed to these two handlers of this
        // class. Header cells additionally get their own ClickDelegate for sorting.
        resourceFlowBreakoutGrid.OverallClickDelegate = this.ResourceFlowsGridOverallClickHandler;
        resourceFlowBreakoutGrid.OverallMouseoverDelegate = this.ResourceFlowsGridOverallMouseoverHandler;
        ZenmevelGridColumnDefinition gridColumn;
        // Five columns with equal minimum and maximum widths, so they stay fixed at 300, 135, 135,
        // 70 and 100 pixels (740 in total). Their order must match the order of the header cells
        // added below: object, planet, reason, metal rate, energy rate.
        gridColumn = resourceFlowBreakoutGrid.AddColumn();
        gridColumn.MinimumWidth = 300;
        gridColumn.MaximumWidth = 300;
        gridColumn = resourceFlowBreakoutGrid.AddColumn();
        gridColumn.MinimumWidth = 135;
        gridColumn.MaximumWidth = 135;
        gridColumn = resourceFlowBreakoutGrid.AddColumn();
        gridColumn.MinimumWidth = 135;
        gridColumn.MaximumWidth = 135;
        gridColumn = resourceFlowBreakoutGrid.AddColumn();
        gridColumn.MinimumWidth = 70;
        gridColumn.MaximumWidth = 70;
        gridColumn = resourceFlowBreakoutGrid.AddColumn();
        gridColumn.MinimumWidth = 100;
        gridColumn.MaximumWidth = 100;
        {
            // The header row can grow from 20 up to 60 pixels high. Each header cell's click
            // passes an ascending and a descending comparer for the same field to
            // UpdateComparerList, so clicking a column chooses the sort for that field.
            ZenmevelGridRow gridRow = resourceFlowBreakoutGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_ForegroundObject"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList(new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Ascending), new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_Planet"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList(new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Ascending), new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_Reason"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList(new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_Reason_Ascending), new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_Reason_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_MetalRate"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList(new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Ascending), new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_EnergyRate"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList(new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Ascending), new ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Descending)); };
            }
        }
        // The summary-mode toggle does not rebuild the grid itself. Its change handler only sets
        // forceUpdateOfDataGrid so the data grid is refreshed later.
        AddControlToCurrentTab(resourceFlowBreakoutSummaryModeToggle = AddToggle(300, 26, Language.Current.GetValue("resourceFlowBreakoutSummaryModeToggle"),
            delegate(bool NewValue) { this.forceUpdateOfDataGrid = true; return true; }));
        // Hovering the toggle adds its localised tooltip line at Normal priority.
        resourceFlowBreakoutSummaryModeToggle.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("resourceFlowBreakoutSummaryModeToggle_Tooltip"), TooltipLinePriorityType.Normal); });

        StartAddingControlsToTab(StatsWindowTab.GalaxyStats);
        // A single large label whose text starts empty and is set later.
        galaxyStatsLabel = AddLabel(900, 400, "");
        AddControlToCurrentTab(galaxyStatsLabel);

        StartAddingControlsToTab(StatsWindowTab.Scores);
        // Header row for the Scores tab. Its eight label widths (250, 100, 100, 60, 50, 100, 100,
        // 370) match the eight controls in each player row below, so the columns line up. The
        // untitled 100-wide label sits above the SwitchUITo buttons.
        BeginRow();
        AddControlToCurrentTab(AddLabel(250, 20, Language.Current.GetValue("Scores_Header_PlayerName")));
        AddControlToCurrentTab(AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score")));
        AddControlToCurrentTab(AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score_Raw")));
        AddControlToCurrentTab(AddLabel(60, 20, Language.Current.GetValue("Scores_Header_Color")));
        AddControlToCurrentTab(AddLabel(50, 20, Language.Current.GetValue("Scores_Header_FPS")));
        AddControlToCurrentTab(AddLabel(100, 20, Language.Current.GetValue("Scores_Header_CurrentlyViewing")));
        AddControlToCurrentTab(AddLabel(100, 20, ""));
        AddControlToCurrentTab(AddLabel(370, 20, Language.Current.GetValue("Scores_Header_Status")));
        EndRow();
        // Creates exactly ten player rows. Each row appends one control to each of the eight
        // scores lists, so position i in every list refers to the same row. Code that fills the
        // rows must stay within these ten entries.
        for (int i = 0; i < 10; i++)
        {
            ZenmevelLabel label;
            ZenmevelButton button;
            int index = i; //must do this so the member variable count persists into the delegate there - it would mutate if we incremented it inside the loop
            BeginRow();



            // The last two rows (i equal to 8 and 9) get a 30-pixel-high name label, while rows 0
            // to 7 use 20 pixels.
            label = AddLabel(250, (i >= 8) ? 30 : 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerNameLabels.Add(label);

            label = AddLabel(100, 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerScoreLabels.Add(label);

            label = AddLabel(100, 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerScoreRawLabels.Add(label);

            label = AddLabel(60, 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerColorLabels.Add(label);

            label = AddLabel(50, 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerFPSLabels.Add(label);

            // Clicking this button calls ToggleFocus with the row's position. The label starts
            // empty and is set later.
            button = AddButton(100, 20, "", delegate { this.ToggleFocus(index); });
            AddControlToCurrentTab(button);
            scoresPlayerCurrentlyViewingButtons.Add(button);

            
            // SwitchToPlayer receives the row's position, 0 to 9, not a player object. The mapping
            // from row to player is therefore up to that method.
            button = AddButton(100, 20, Language.Current.GetValue("SwitchUITo"), delegate { this.SwitchToPlayer(index); });
            AddControlToCurrentTab(button);
            scoresPlayerSwitchUIToButtons.Add(button);
            
            label = AddLabel(370, 20, "");
            AddControlToCurrentTab(label);
            scoresPlayerStatusLabels.Add(label);
            EndRow();
        }
        // Empty 20 by 30 label used only to leave vertical space between the player rows and the
        // game-speed row.
        AddControlToCurrentTab(AddLabel(20, 30, ""));
        BeginRow();
        // Game speed and its analysis share one row of 150 plus 550 pixels. The performance-mode
        // label below sits on its own line at 700 pixels.
        gameSpeedLabel = AddLabel(150, 20, "");
        AddControlToCurrentTab(gameSpeedLabel);
        gameSpeedAnalysisLabel = AddLabel(550, 20, "");
        AddControlToCurrentTab(gameSpeedAnalysisLabel);
        EndRow();
        performanceModeLabel = AddLabel(700, 20, "");
        AddControlToCurrentTab(performanceModeLabel);
        BeginRow();
        // The dropdown lists PerformanceModeData.List, has no change handler (null), and shows
        // each entry's Text. Picking an entry changes nothing until Apply is pressed.
        AddControlToCurrentTab(performanceModeSelect = AddSingleSelect(300, 26, PerformanceModeData.List, null,
            delegate(PerformanceModeData Item, bool IsForExpandedList)
            { return Item.Text; }));
        // Each dropdown entry shows its Description as a tooltip at DropdownItem priority.
        performanceModeSelect.SetItemMouseoverDelegate(
            delegate(PerformanceModeData Item)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
            });
        AddControlToCurrentTab(AddButton(150, 26, Language.Current.GetValue("Apply"),
            delegate
            {
                // Apply sends a command only when three things hold: an entry is selected, it is
                // still in PerformanceModeData.List, and it differs from the current mode (or no
                // performance option is set yet). For example, re-applying the mode already in
                // Options.Performance sends nothing.
                PerformanceModeData selectedMode = performanceModeSelect.GetSelectedItem();
                if (selectedMode != null && PerformanceModeData.List.Contains(selectedMode) &&
                    (Game.Instance.Options.Performance == null || Game.Instance.Options.Performance.Mode != selectedMode.Mode))
                {
                    // The mode change is requested as a ChangePerformanceProfile game command
                    // carrying the mode as an int, rather than by writing Game.Instance.Options
                    // directly.
                    GameCommand command = GameCommand.Create(GameCommandType.ChangePerformanceProfile, false);
                    command.Fill(new object[] { (int)selectedMode.Mode });
                    Game.Instance.RequestGameCommand(command);
                }
            }));
        EndRow();

        StartAddingControlsToTab(StatsWindowTab.Objectives);
        // Objectives list. A click runs the clicked line's own ClickDelegate when it has one and
        // ignores the IsDoubleClick flag, so single and double clicks act the same.
        objectivesTextlineSet = AddButtonTextlineSet(400, 300, null,
            delegate(TextLine Item, bool IsDoubleClick)
            {
                if (Item.ClickDelegate != null)
                    Item.ClickDelegate();
            },
            delegate(TextLine Item)
            {
                // Each line is drawn from a content object taken from
                // ZenmevelGUIContent.GetNextFree. Its text is DrawnText followed by AddedText,
                // with the line's InnerColor and DrawnFontType.
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                content.Text = Item.DrawnText + Item.AddedText;
                content.TextMainColor = Item.InnerColor;
                content.TextFont = Item.DrawnFontType;
                return content;
            });
        AddControlToCurrentTab(objectivesTextlineSet);
        objectivesTextlineSet.SetItemMouseoverDelegate(
            delegate(TextLine Item)
            {
                // Hovering a line runs its own MouseoverDelegate. Lines without one show nothing
                // extra.
                if (Item.MouseoverDelegate != null)
                    Item.MouseoverDelegate();
            });
        // Hides the scrollbar unless it is needed and left-aligns the text.
        objectivesTextlineSet.AlwaysShowScrollbar = false;
        objectivesTextlineSet.CenterTextHorizontally = false;
        // Every line uses the Label custom style of the skin current at the moment the delegate
        // runs, because the skin is read on each call rather than stored here.
        objectivesTextlineSet.SetGetGUIStyleForItemDelegate(
            delegate(TextLine Item)
            { return MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyleLinks.Label]; });

        StartAddingControlsToTab(StatsWindowTab.Chat);

        // The chat list passes null for the click handler, so clicking a chat line has no effect.
        // Lines are drawn the same way as in the objectives list.
        chatTextlineSet = AddButtonTextlineSet(400, 300, null, null,
            delegate(TextLine Item)
            {
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                content.Text = Item.DrawnText + Item.AddedText;
                content.TextMainColor = Item.InnerColor;
                content.TextFont = Item.DrawnFontType;
                return content;
            });
        AddControlToCurrentTab(chatTextlineSet);
        chatTextlineSet.AlwaysShowScrollbar = false;
        chatTextlineSet.CenterTextHorizontally = false;
        chatTextlineSet.SetGetGUIStyleForItemDelegate(
            delegate(TextLine Item)
            { return MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyleLinks.Label]; });

        BeginRow();
        // The textbox and Send button are moved onto the footer's vertical position at the end of
        // this method. Pressing Send calls SendChat.
        AddControlToCurrentTab(chatTextbox = AddTextbox(500, 26, ""));
        AddControlToCurrentTab(chatSendButton = AddButton(100, 26, Language.Current.GetValue("Send"), delegate { this.SendChat(); }));
        EndRow();


        StartAddingControlsToTab(StatsWindowTab.Reference);

        BeginRow();
        AddControlToCurrentTab(AddLabel(150, 40, Language.Current.GetValue("Reference_referenceUnitTypeSelect")));
        // Unit-type picker. It starts with no items (null), and any change sets
        // referencePossibleOpponentsDataNeedsRefresh.
        AddControlToCurrentTab(referenceUnitTypeSelect = AddSingleSelect(350, 26, null,
            delegate(ForegroundUnitType NewSelection, ForegroundUnitType OldSelection) { referencePossibleOpponentsDataNeedsRefresh = true; },
            delegate(ForegroundUnitType Item, bool IsForExpandedList) {
                // Ship-capped types get their effective cap appended only in the CapVsOne and
                // CapVsCap comparisons, giving "TypeName (cap)". Every other comparison, and every
                // uncapped type, shows the bare TypeName. This delegate reads
                // referenceComparisonTypeSelect, which is only assigned further down in this
                // method, so it must not be invoked before that assignment.
                if (Item.Immutable.UsesShipCap)
                {
                    switch (referenceComparisonTypeSelect.GetSelectedItem())
                    {
                        case ReferenceComparisonType.CapVsOne:
                        case ReferenceComparisonType.CapVsCap:
                            return Item.Immutable.TypeName + " (" + Item.GetEffectiveShipCap(null, true) + ")"; 
                    }
                }
                return Item.Immutable.TypeName; 
            }));

        // Lets the user narrow the long unit-type list by typing.
        referenceUnitTypeSelect.AllowTextFiltering = true;
        referenceUnitTypeSelect.SetItemMouseoverDelegate(delegate(ForegroundUnitType Item) {
            // Each hover looks up the player this process shows the UI for and indexes that
            // player's UnitTypes by the hovered type's Type value.
            Player localP = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            if (localP.UnitTypes[(int)Item.Immutable.Type] != null)
            { //show it from localP's perspective in case they have tech, rather than just straight from the immutable
                BuyTypeDetailWindow.Instance.Show(localP.UnitTypes[(int)Item.Immutable.Type], true);
            }
            else
            { //fallback to showing it raw, in case for some reason not; mostly this will be in case the local player may be player 0, which has no unit types
                BuyTypeDetailWindow.Instance.Show(Item, true);
            }
        } );
        referenceUnitTypeSelect.RestrictExpandedDropdownToBeAboveThisY = Game.Instance.ActualHeight / 2; //because this is the top of the window, we need to have the dropdown go downward
        // Blank 20-pixel spacer between the unit picker and the comparison picker.
        AddControlToCurrentTab(AddLabel(20, 20, "")); 

        List<ReferenceComparisonType> comparisonTypeList = new List<ReferenceComparisonType>();
        // Each list in this group is built by casting every int below the enum's Length member,
        // so values placed after Length (such as ReferenceComparisonType.Count and ThreatRange)
        // are not listed.
        for ( int i = 0; i < (int)ReferenceComparisonType.Length; i++ )
            comparisonTypeList.Add((ReferenceComparisonType)i);
        AddControlToCurrentTab(AddLabel(80, 40, Language.Current.GetValue("Reference_referenceComparisonTypeSelect")));
        // Items are shown through the key "ReferenceComparisonType_" plus the enum name. Any
        // change flags the opponents data for refresh.
        AddControlToCurrentTab(referenceComparisonTypeSelect = AddSingleSelect(200, 26, comparisonTypeList,
            delegate(ReferenceComparisonType NewSelection, ReferenceComparisonType OldSelection) { referencePossibleOpponentsDataNeedsRefresh = true; },
            delegate(ReferenceComparisonType Item, bool IsForExpandedList) {return Language.Current.GetValue("ReferenceComparisonType_" + Item); }));
        // Chooses the starting comparison. The mark, category and scope pickers below get their
        // defaults the same way, right after each is built.
        referenceComparisonTypeSelect.SetSelectedItem(ReferenceComparisonType.OneVsOne);

        EndRow();
        BeginRow();

        List<ReferenceMarkFilter> markFilterList = new List<ReferenceMarkFilter>();
        // Same pattern as the comparison list: one entry for each value below
        // ReferenceMarkFilter.Length, labelled through "ReferenceMarkFilter_" plus the enum name.
        for ( int i = 0; i < (int)ReferenceMarkFilter.Length; i++ )
            markFilterList.Add((ReferenceMarkFilter)i);
        AddControlToCurrentTab(AddLabel(50, 40, Language.Current.GetValue("Reference_referenceMarkFilterSelect")));
        AddControlToCurrentTab(referenceMarkFilterSelect = AddSingleSelect(200, 26, markFilterList,
            delegate(ReferenceMarkFilter NewSelection, ReferenceMarkFilter OldSelection) { referencePossibleOpponentsDataNeedsRefresh = true; },
            delegate(ReferenceMarkFilter Item, bool IsForExpandedList) {return Language.Current.GetValue("ReferenceMarkFilter_" + Item); }));
        referenceMarkFilterSelect.SetSelectedItem(ReferenceMarkFilter.NoFilter);
        AddControlToCurrentTab(AddLabel(20, 20, "")); 

        // The category labels use the prefix "ReferenceCategory_", not the enum's type name.
        // NonWarheadCombatants therefore reads the key "ReferenceCategory_NonWarheadCombatants".
        List<ReferenceCategoryFilter> categoryFilterList = new List<ReferenceCategoryFilter>();
        for ( int i = 0; i < (int)ReferenceCategoryFilter.Length; i++ )
            categoryFilterList.Add((ReferenceCategoryFilter)i);
        AddControlToCurrentTab(AddLabel(55, 40, Language.Current.GetValue("Reference_referenceCategoryFilterSelect")));
        AddControlToCurrentTab(referenceCategoryFilterSelect = AddSingleSelect(200, 26, categoryFilterList,
            delegate(ReferenceCategoryFilter NewSelection, ReferenceCategoryFilter OldSelection) { referencePossibleOpponentsDataNeedsRefresh = true; },
            delegate(ReferenceCategoryFilter Item, bool IsForExpandedList) {return Language.Current.GetValue("ReferenceCategory_" + Item); }));
        referenceCategoryFilterSelect.SetSelectedItem(ReferenceCategoryFilter.NonWarheadCombatants);
        AddControlToCurrentTab(AddLabel(20, 20, "")); 

        // The scope labels use the prefix "ReferenceScope_". For example, the default
        // ShipsICanBuild reads "ReferenceScope_ShipsICanBuild".
        List<ReferenceScopeFilter> scopeFilterList = new List<ReferenceScopeFilter>();
        for ( int i = 0; i < (int)ReferenceScopeFilter.Length; i++ )
            scopeFilterList.Add((ReferenceScopeFilter)i);
        AddControlToCurrentTab(AddLabel(50, 40, Language.Current.GetValue("Reference_referenceScopeSelect")));
        AddControlToCurrentTab(referenceScopeFilterSelect = AddSingleSelect(200, 26, scopeFilterList,
            delegate(ReferenceScopeFilter NewSelection, ReferenceScopeFilter OldSelection) { referencePossibleOpponentsDataNeedsRefresh = true; },
            delegate(ReferenceScopeFilter Item, bool IsForExpandedList) {return Language.Current.GetValue("ReferenceScope_" + Item); }));
        referenceScopeFilterSelect.SetSelectedItem(ReferenceScopeFilter.ShipsICanBuild);
        EndRow();


        // Matchup grid with ten columns: the first flexes from 160 to 300 pixels and the other
        // nine from 40 to 135. The ten header cells below follow the same order: opponent, four
        // opponent-to-mine values, result type, then four mine-to-opponent values.
        referencePossibleOpponentsGrid = AddZenmevelGrid(600, 300);
        AddControlToCurrentTab(referencePossibleOpponentsGrid);
        referencePossibleOpponentsGrid.OverallClickDelegate = this.ReferenceGridOverallClickHandler;
        referencePossibleOpponentsGrid.OverallMouseoverDelegate = this.ReferenceGridOverallMouseoverHandler;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 160;
        gridColumn.MaximumWidth = 300;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        gridColumn = referencePossibleOpponentsGrid.AddColumn();
        gridColumn.MinimumWidth = 40;
        gridColumn.MaximumWidth = 135;
        { //header
            ZenmevelGridRow gridRow = referencePossibleOpponentsGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_Opponent"), true);
                // Like every header cell here, the click hands an ascending and a descending
                // comparer for one field to UpdateComparerList, and the two must name the same
                // field.
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_Multiplier"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Ascending),
                                                                           new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_ActualDamage"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_ShotsToKill"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_SecondsToKill"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_ResultType"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_ResultType_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_ResultType_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_Multiplier"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Ascending),
                                                                           new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_ActualDamage"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_ShotsToKill"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Descending)); };
            }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_SecondsToKill"), true);
                gridCell.ClickDelegate = delegate { this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Ascending),
                                                                          new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Descending)); };
            }
        }
        // Sets a starting sort by opponent, so the grid already has an order before any header is
        // clicked.
        UpdateComparerList( new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending), 
                            new ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending));

        AddControlToCurrentTab(AddLabel(20, 40, ""));
        { ZenmevelButton button;
            // Clicking runs ExportBalanceStatisticsForSelectedSet, and hovering shows the export
            // tooltip.
            AddControlToCurrentTab(button = AddButton(150, 26, Language.Current.GetValue("ExportBalanceStats"), delegate { this.ExportBalanceStatisticsForSelectedSet(); }));
            button.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ExportBalanceStats_Tooltip"), TooltipLinePriorityType.Normal); });
        }


        StartAddingControlsToTab(StatsWindowTab.Journal);
        BeginRow();
        // Journal list. Clicking an entry shows its full text in journalDisplay and removes it
        // from JournalEntriesNotViewedYet, so a viewed entry stops counting as unread. A double
        // click behaves the same as a single click.
        AddControlToCurrentTab(journalButtonSet = AddButtonSet(250, 200, 26, null, 
                delegate(JournalEntry Item, bool IsDoubleClick)
                {
                    journalDisplay.SetText(Item.GetJournalText());
                    if (JournalEntriesNotViewedYet.Contains(Item))
                        JournalEntriesNotViewedYet.Remove(Item);
                },
                delegate(JournalEntry Item)
                {
                    // Any short title starting with "(Beta Duplicate" is replaced entirely by the
                    // localised prefix text, not just its prefix. All other titles are shown as
                    // they are.
                    string text = Item.GetJournalShortTitle();
                    if (text.StartsWith("(Beta Duplicate"))
                        text = Language.Current.GetValue("BetaDuplicateJournalEntryPrefixForShortTitle");

                    return ZenmevelGUIContent.GetNextFree(text);
                }));
        // Hovering an entry shows its long title as a tooltip.
        journalButtonSet.SetItemMouseoverDelegate(delegate(JournalEntry Item)
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.GetJournalLongTitle(),
                        TooltipLinePriorityType.Normal);
                });

        AddControlToCurrentTab(AddLabel(20, 20, ""));
        // The text panel beside the journal list scrolls. Its 200 by 200 size is replaced at the
        // end of this method to fill the space up to the footer.
        AddControlToCurrentTab(journalDisplay = AddLabel(200, 200, ""));
        journalDisplay.UseScrolling = true;
        EndRow();


        StartAddingControlsToTab(StatsWindowTab.StatsMilitary);
        // Creates 22 flexible columns, each 20 to 120 pixels wide. The header below also has 22
        // cells: ten player statistics, then three groups (military, defensive, economic) of a
        // heading and killed and lost cells, each group preceded by a blank spacer cell.
        statsMilitaryGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(statsMilitaryGrid);
        for (int i = 0; i < 22; i++)
        {
            gridColumn = statsMilitaryGrid.AddColumn();
            gridColumn.MinimumWidth = 20;
            gridColumn.MaximumWidth = 120;
        }
        { //header
            ZenmevelGridRow gridRow = statsMilitaryGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.StatPlayer, true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKillToLoss"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNKilled"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNLost"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNBuilt"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatPSurviving"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNScrap"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNGiven"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNReceived"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNReclaimed"), true); }

            { gridCell = gridRow.AddCell("", true); }

            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatMilitaryB"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatKilled"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatLost"), true); }

            { gridCell = gridRow.AddCell("", true); }

            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatDefensiveB"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatKilled"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatLost"), true); }

            { gridCell = gridRow.AddCell("", true); }

            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatEconomicB"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatKilled"), true); }
            { gridCell = gridRow.AddCell("\n" + Language.Current.GetValue("StatLost"), true); }
        }

        StartAddingControlsToTab(StatsWindowTab.StatsEconomy);
        // Seventeen flexible columns. The header names a player column, a metal group, a blank
        // spacer and a knowledge group.
        statsEconomyGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(statsEconomyGrid);
        for (int i = 0; i < 17; i++)
        {
            gridColumn = statsEconomyGrid.AddColumn();
            gridColumn.MinimumWidth = 20;
            gridColumn.MaximumWidth = 120;
        }
        { //header
            ZenmevelGridRow gridRow = statsEconomyGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.StatPlayer, true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatMetalI"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatOut"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNet"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatBest"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatProducers"), true); }

            { gridCell = gridRow.AddCell("", true); }

            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKnowledgeI"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatOut"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatNet"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatBest"), true); }
        }

        StartAddingControlsToTab(StatsWindowTab.StatsTechnology);
        statsTechnologyGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(statsTechnologyGrid);
        for (int i = 0; i < 9; i++) //9 because of 8 columns for players plus the "Tech" column
        {
            gridColumn = statsTechnologyGrid.AddColumn();
            gridColumn.MinimumWidth = 20;
            gridColumn.MaximumWidth = 120;
        }
        { //header
            ZenmevelGridRow gridRow = statsTechnologyGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatTech"), true); }
            // Eight header cells start blank, one for each column after the "Tech" column.
            for (int i = 0; i < 8; i++)
            { gridCell = gridRow.AddCell("", true); }
        }

        StartAddingControlsToTab(StatsWindowTab.StatsShipsByPlayer);
        // Five columns to match the five header cells: ship, built, killed, lost and kills made
        // by.
        statsShipsByPlayerGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(statsShipsByPlayerGrid);
        for (int i = 0; i < 5; i++) //5 because of 4 columns plus "Ship" column
        {
            gridColumn = statsShipsByPlayerGrid.AddColumn();
            gridColumn.MinimumWidth = 20;
            gridColumn.MaximumWidth = 120;
        }
        { //header
            ZenmevelGridRow gridRow = statsShipsByPlayerGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatShip"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatBuilt"), true);  }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKilled"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatLost"), true);   }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKillsMadeBy"), true); }
        }

        StartAddingControlsToTab(StatsWindowTab.StatsTypesByPlayer);
        // Same shape as the ships grid, with "Type" as the first column.
        statsTypesByPlayerGrid = AddZenmevelGrid(600, 350);
        AddControlToCurrentTab(statsTypesByPlayerGrid);
        for (int i = 0; i < 5; i++) //5 because of 4 columns plus "Type" column
        {
            gridColumn = statsTypesByPlayerGrid.AddColumn();
            gridColumn.MinimumWidth = 20;
            gridColumn.MaximumWidth = 120;
        }
        { //header
            ZenmevelGridRow gridRow = statsTypesByPlayerGrid.AddRow();
            gridRow.MinimumHeight = 20;
            gridRow.MaximumHeight = 60;
            ZenmevelGridCell gridCell;
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatType"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatBuilt"), true);  }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKilled"), true); }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatLost"), true);   }
            { gridCell = gridRow.AddCell(Language.Current.GetValue("StatKillsMadeBy"), true); }
        }

        // Ends the tab contents, so the footer row below is shown regardless of the selected tab.
        this.EndUnionedArea();

        BeginRow();
        liveDataGridPlayerLabel = AddLabel(200, 20, Language.Current.GetValue("StatsWindow_liveDataGridPlayerLabel"));
        // The player picker starts with no items, and any change sets forceUpdateOfDataGrid.
        // Neither it nor its label is registered under a tab.
        liveDataGridPlayerSelect = AddSingleSelect(250, 26, null,
                          delegate { forceUpdateOfDataGrid = true; },
                          delegate(Player Item, bool IsForExpandedList) { return Item.Name; });
        // Unstored 20-pixel spacer before the paging controls.
        AddLabel(20, 20, ""); 

        // Previous page plays a sound and steps back only while the page is above 0, so on page 0
        // it stays at 0. UpdatePagingAfterPageChange runs on every click either way.
        previousReferencePageButton = AddButton(30, 26, "<", delegate { Game.Instance.PlaySound("TabChange", SoundType.Interface); if (currentPageOfReferenceResults > 0) currentPageOfReferenceResults--; UpdatePagingAfterPageChange(); });
        pagingDescriptionLabel = AddLabel(100, 20, ""); 
        // Next page steps forward only while current + 1 < currentNumberOfReferencePages. With 3
        // pages, page 2 stays 2, and with 0 pages, 0 + 1 < 0 fails, so the page stays 0.
        nextReferencePageButton = AddButton(30, 26, ">", delegate { Game.Instance.PlaySound("TabChange", SoundType.Interface); if (currentPageOfReferenceResults+1 < currentNumberOfReferencePages) currentPageOfReferenceResults++; UpdatePagingAfterPageChange(); });

        ZenmevelButton closeButton;
        // Closing does not dispose anything. It plays a sound and sets ShouldBeDrawnNextGUIFrame
        // to false.
        closeButton = AddButton(150, 26, Language.Current.GetValue("Close"), delegate { Game.Instance.PlaySound("TabChange", SoundType.Interface); this.ShouldBeDrawnNextGUIFrame = false; });
        EndRow();


        // Every adjustment below reads Bounds and childBounds, so it stays after this call and
        // after the last control has been added.
        this.SetFromControls();

        // Caps the window width at 950: a width of 1200 becomes 950, while 800 is left unchanged.
        // The widths set below follow the capped value.
        if (Bounds.width > 950)
            this.SetWidth(950);

        // Right-aligns Close with a 2-pixel margin. For a 150-wide button in a 950-wide window, x
        // = 950 - 150 - 2 = 798.
        closeButton.childBounds.x = this.Bounds.width - closeButton.childBounds.width - 2;
        // The resource grid, text lists, matchup grid and stats grids are stretched to the window
        // width minus 10 pixels.
        resourceFlowBreakoutGrid.SetWidth((int)this.Bounds.width - 10);
        objectivesTextlineSet.SetWidth((int)this.Bounds.width - 10);
        // The objectives list extends from its own top down to 10 pixels above the top of the
        // Close button.
        objectivesTextlineSet.SetHeight((int)(closeButton.childBounds.yMin - objectivesTextlineSet.childBounds.yMin) - 10);
        chatTextlineSet.SetWidth((int)this.Bounds.width - 10);
        chatTextlineSet.SetHeight((int)(closeButton.childBounds.yMin - objectivesTextlineSet.childBounds.yMin) - 10);
        // Moves the chat textbox and Send button to the Close button's y, so they sit on the
        // footer line rather than under the chat list.
        chatTextbox.childBounds.y = closeButton.childBounds.y;
        chatSendButton.childBounds.y = closeButton.childBounds.y;
        referencePossibleOpponentsGrid.SetWidth((int)this.Bounds.width - 10);
        // The journal panel fills from its own left edge to 10 pixels short of the window edge.
        // For example, with its left edge at 270 in a 950-wide window, the width is 670.
        journalDisplay.SetWidth((int)this.Bounds.width - journalDisplay.childBounds.xMin - 10);
        journalDisplay.SetHeight((int)(closeButton.childBounds.yMin - journalDisplay.childBounds.yMin) - 10);
        // The journal list is sized to end 10 pixels above the Close button, like the journal
        // panel beside it.
        journalButtonSet.SetHeight((int)(closeButton.childBounds.yMin - journalButtonSet.childBounds.yMin) - 10);
        // The five statistics grids all take the window width minus 10.
        statsMilitaryGrid.SetWidth((int)this.Bounds.width - 10);
        statsEconomyGrid.SetWidth((int)this.Bounds.width - 10);
        statsTechnologyGrid.SetWidth((int)this.Bounds.width - 10);
        statsShipsByPlayerGrid.SetWidth((int)this.Bounds.width - 10);
        statsTypesByPlayerGrid.SetWidth((int)this.Bounds.width - 10);
    }
}
