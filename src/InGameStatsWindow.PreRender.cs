/*
 * Refreshes the in-game stats window on every pre-render pass: it places the window under the
 * resource window, then rebuilds the contents of whichever tab is current. The data-grid tabs
 * (resource flow, military, economy, technology, ships by player, types by player) share the
 * timestamp gameSecondOfLastLiveDataGridUpdate and the forceUpdateOfDataGrid flag, so a grid is
 * rebuilt at most once per game second unless a rebuild is forced. Each rebuild clears a list of
 * line items, refills it from game state, orders it with a chain of sorter delegates, adds grid
 * rows if there are too few, and writes cells from row 1 because row 0 is the header. Score,
 * performance and game speed labels are updated on every pass whatever the tab, while objectives,
 * chat and reference content refresh only when their dirty flags are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;
using Zenmevel.Client.Renderers;
using Zenmevel.Types.Space;

public partial class InGameStatsWindow : AbstractZenmevelWindow {

    /// <summary>
    /// Called before each draw; it has a single return, which gives true once every section has
    /// run.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // SetY runs after centering, so it decides the vertical position while centering still
        // decides the horizontal one.
        this.CenterWindow();
        // Places the window 15 units below the bottom edge of the resource window, so the two
        // never overlap.
        this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15);
        if(CurrentTab == InGameStatsWindow.StatsWindowTab.ResourceFlowBreakout)
        {
            // The toggle is read once so the filter, the grouping and the cell text below all use
            // the same mode within one rebuild.
            bool isSummaryMode = this.resourceFlowBreakoutSummaryModeToggle.GetIsOn();
            // Throttle shared by every grid tab: a rebuild happens only when the game second has
            // moved past the last rebuild, or when forceUpdateOfDataGrid asks for one.
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                // The same player picker drives this tab and the two per-player ship tabs further
                // down.
                Player player = this.liveDataGridPlayerSelect.GetSelectedItem();
                // The list is refilled from scratch on each rebuild, so stale rows cannot survive,
                // and it stays empty for a player with no resource events.
                this.resourceFlowData.Clear();
                if (player.HasHadResourceEvent)
                {
                    for (int i = 0; i < player.HumanAllShips.Count; i++)
                    {
                        ForegroundObject fgo = player.HumanAllShips[i];
                        // Objects whose buy queue is off are skipped before any sums are made.
                        if(!fgo.IsBuyQueueEnabled) continue; //Don't show turned-off objects in this breakdown
                        // Idle objects: nothing gathered, and LastMetalProduced either -1 (nothing
                        // recorded) or 0. Detailed mode drops them; summary mode keeps them only
                        // when they use or produce energy, so their energy still counts in the
                        // type total.
                        if(fgo.PerSecondMetalGathered.RawValue == 0 && (fgo.LastMetalProduced == -1 || fgo.LastMetalProduced == 0))
                        {
                            if(!isSummaryMode) continue; //Don't show ones that didn't do anything at all
                            if(fgo.UnitData.EnergyUse == 0 && fgo.LastEnergyProduced == 0) continue;
                        }
                        // The rate starts as the negated gathered value, and produced metal is
                        // added only when a value was recorded. Example: gathered 3 and produced
                        // 12 gives -3 + 12 = 9; gathered 3 with LastMetalProduced -1 gives -3.
                        FInt metalAmount = Mat.Zero - fgo.PerSecondMetalGathered;
                        if(fgo.LastMetalProduced != -1) metalAmount += fgo.LastMetalProduced;
                        int energyAmount;
                        // Net energy is production minus use when something was produced,
                        // otherwise just the negated use. Example: produced 100 and use 30 gives
                        // 70; produced 0 and use 30 gives -30.
                        if(fgo.IsBuyQueueEnabled)
                            if(fgo.LastEnergyProduced > 0)
                                energyAmount = fgo.LastEnergyProduced - fgo.UnitData.EnergyUse;
                            else
                                energyAmount = -fgo.UnitData.EnergyUse;
                        else
                            energyAmount = -fgo.UnitData.LowPowerEnergyUse;
                        // found becomes true only when summary mode merged this object into an
                        // existing line, which stops a second line being added for the same type.
                        bool found = false;
                        ResourceFlowReason reason;
                        if(isSummaryMode)
                        {
                            // Linear search for a line with the same object type; the first match
                            // receives the rates, so each type appears only once in summary mode.
                            for (int n = 0; n < this.resourceFlowData.Count; n++)
                            {
                                ResourceFlowBreakoutLineItem line = this.resourceFlowData[n];
                                if(line.FGObjectType == fgo.UnitData.Immutable.Type)
                                {
                                    line.MetalRate += metalAmount;
                                    line.EnergyRate += energyAmount;
                                    found = true;
                                    // The changed local copy is written back into the list slot,
                                    // so the list holds the updated totals.
                                    this.resourceFlowData[n] = line;
                                    break;
                                }
                            }
                            // Summary lines always carry NormalOperation, because the reason is
                            // replaced by a "Summary" label when cells are written.
                            reason = ResourceFlowReason.NormalOperation;
                        }
                        else
                        {
                            // Reasons are tested in priority order: self-building, low power,
                            // assisting or repairing, buy queue, then normal. An assist target
                            // with no next build counts as repairing, and one that is building
                            // counts as assisting.
                            if (fgo.IsSelfBuilding)
                                reason = ResourceFlowReason.SelfBuilding;
                            else if (!fgo.IsBuyQueueEnabled)
                                reason = ResourceFlowReason.LowPowerOperation;
                            else if (fgo.ObjectToAssist != null)
                                if(fgo.ObjectToAssist.NextBuildType == ForegroundObjectType.None)
                                    reason = ResourceFlowReason.Repairing;
                                else
                                    reason = ResourceFlowReason.Assisting;
                            else if (fgo.NextBuildType != ForegroundObjectType.None)
                                reason = ResourceFlowReason.BuyQueue;
                            else
                                reason = ResourceFlowReason.NormalOperation;
                        }
                        if(!found)
                        {
                            // In summary mode the line has no planet and object number -1, because
                            // it stands for every object of that type rather than one object.
                            ResourceFlowBreakoutLineItem line = ResourceFlowBreakoutLineItem.Create(isSummaryMode ? null : fgo.CurrentPlanet, fgo.UnitData, isSummaryMode ? -1 : fgo.FGObjectNumber, reason, metalAmount, energyAmount);
                            this.resourceFlowData.Add(line);
                        }
                    }
                }

                // Each sorter compares two items and the first non-zero result decides; null
                // sorters are skipped and a null sorter list leaves every pair equal. List.Sort is
                // not stable, so items that tie may come out in any order.
                this.resourceFlowData.Sort(delegate (ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right) {
                    if(this.resourceFlowDataSorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.resourceFlowDataSorters.Count; i++)
                    {
                        if(this.resourceFlowDataSorters[i] == null) continue;
                        result = this.resourceFlowDataSorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    return 0;
                    });

                // The header row at index 0 is left as it is, and the contents of the data rows
                // are cleared before rows are reused.
                this.resourceFlowBreakoutGrid.ClearRowCellContents(1);

                // One row per line item plus the header. Example: 4 items need 5 rows; a grid with
                // 3 rows gets 2 more, and a grid with 7 rows gets none, since a negative count
                // skips the loop.
                int requiredRows = this.resourceFlowData.Count + 1;
                int rowCellAdditionsNeeded = requiredRows - this.resourceFlowBreakoutGrid.Rows.Count;
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    // New rows get five empty cells: name, planet, reason, metal and energy.
                    ZenmevelGridRow row = this.resourceFlowBreakoutGrid.AddRow();
                    row.AddCell("");
                    row.AddCell("");
                    row.AddCell("");
                    row.AddCell("");
                    row.AddCell("");
                }

                for (int k = 0; k < this.resourceFlowData.Count; k++)
                {
                    ZenmevelGridRow row = this.resourceFlowBreakoutGrid.Rows[k + 1]; // (+1 to account for header)
                    ResourceFlowBreakoutLineItem line = this.resourceFlowData[k];
                    int cellIndex = 0;
                    // The name is written to cell 0, and the next statement marks that same cell
                    // as a button before moving the index on, so rows are clickable only in
                    // detailed mode.
                    row.Cells[cellIndex].Text = line.FGObjectShortName;
                    row.Cells[cellIndex++].ShouldDrawAsButton = !isSummaryMode;
                    // Summary lines have no planet or reason, so both columns show the localized
                    // "Summary" text instead.
                    row.Cells[cellIndex++].Text = isSummaryMode ? Language.Current.GetValue("Summary") : line.PlanetName;
                    // The reason text is looked up under a key built from the enum name with the
                    // "ResourceFlowReason_" prefix.
                    row.Cells[cellIndex++].Text = isSummaryMode ? Language.Current.GetValue("Summary") : Language.Current.GetValue("ResourceFlowReason_" + line.Reason.ToString());
                    row.Cells[cellIndex++].Text = line.MetalRate.ReadableString;
                    row.Cells[cellIndex++].Text = line.EnergyRate.ToString();
                }
            }
        }
        else
        if (CurrentTab == InGameStatsWindow.StatsWindowTab.GalaxyStats)
        {
            // Counters for the galaxy tab are recomputed from all planets on every pass, with no
            // once-per-second throttle.
            int myPlanetCount = 0;
            int myTeamCountPlanets = 0;
            int otherTeamsCountPlanets = 0;
            int allUnitsCount = 0;
            int alliedUnitCount = 0;
            long potentialShipCount = 0;
            // The player this process shows the UI for, not necessarily the one it controls,
            // decides which planets count as "mine".
            int myPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            foreach(Planet planet in Game.Instance.planets)
            {
                PlanetUnitRollup neutralUnitRollup = planet.TeamUnits[0];
                PlanetUnitHumanRollup playerUnitRollup = planet.PlayerUnits[myPlayerNumber];
                // allUnitsCount adds up only this player's units on each planet, while
                // alliedUnitCount adds up the AlliedUnits of slot 0 of TeamUnits.
                allUnitsCount += playerUnitRollup.Units.Count;
                alliedUnitCount += neutralUnitRollup.AlliedUnits.Count;

                // Dangerous AI ships on the planet plus those held in barracks or carriers; a long
                // is used for the running total.
                potentialShipCount += planet.GetDangerousAIShipCount(false) + planet.GetCountOfDangerousAIShipsInBarracksOrCarriers();

                // Unit totals were added above this line, so planets with no controller still
                // count toward them and are left out only of the planet counts.
                if (planet.ControllingPlayer < 0) continue; //No one
                if(planet.ControllingPlayer == myPlayerNumber)
                    myPlanetCount++;
                // The team count includes the player's own planets whenever the player counts as
                // the same team as itself, and the subtraction below removes them again.
                if (Player.AreSameTeam(planet.ControllingPlayer, myPlayerNumber))
                    myTeamCountPlanets++;
                else
                    otherTeamsCountPlanets++;
            }
            // Removes the player's own units from the allied total. Example: 120 allied units, 50
            // of them the player's own, gives 70.
            alliedUnitCount -= allUnitsCount;

            // Example: 3 own planets and 2 teammate planets make a team count of 5; subtracting 3
            // leaves the 2 teammate planets.
            myTeamCountPlanets -= myPlanetCount;

            // Any ShipDifficulty value not matched below keeps the "???" text.
            string availableShips = "???";
            switch(Game.Instance.Options.AvailableShips)
            {
                case ShipDifficulty.Normal:
                    availableShips = Language.Current.GetValue("TNormalShips");
                    break;
                case ShipDifficulty.Simple:
                    availableShips = Language.Current.GetValue("TSimpleShips");
                    break;
                case ShipDifficulty.Complex:
                    availableShips = Language.Current.GetValue("TComplexShips");
                    break;
            }

            string myModifiers = "";
            // When the preset hides modifiers, the hidden text replaces the whole list; otherwise
            // the names of the enabled modifiers are joined with ", ".
            if (Game.Instance.Options.HideAIModifiersOnGalaxyStats)
                myModifiers = Language.Current.GetValue("HiddenByPreset_Inline");
            else
                for (int i = 0; i < Game.Instance.Options.AIMods.Length; i++)
                {
                    if(!Game.Instance.Options.AIMods[i]) continue;
                    // A separator goes in only when something has already been written, so the
                    // list has no leading comma.
                    if(myModifiers != "") myModifiers += ", ";
                    myModifiers += AIModifierData.Dictionary[i].Name;
                }
            
            string myMinorFactions = "";
            if (Game.Instance.Options.HideMinorFactionsOnGalaxyStats)
                myMinorFactions = Language.Current.GetValue("HiddenByPreset_Inline");
            else
                for (int i = 0; i < Game.Instance.Options.AIMinorFactions.Length; i++)
                {
                    // Factions at intensity zero or below are left out; the rest are named from
                    // their enum value through the minor faction language table.
                    if (Game.Instance.Options.AIMinorFactions[i] <= 0) continue;
                    if (myMinorFactions != "") myMinorFactions += ", ";
                    myMinorFactions += Language.CurrentMinorFactions.GetValue(((AIMinorFaction)i).ToString());
                    // The intensity number is added only when the faction can go above 1. Example:
                    // intensity 3 for a faction with a maximum of 10 adds " 3"; a faction with a
                    // maximum of 1 shows just its name.
                    if (AIMinorFactionData.Dictionary[i].MaximumIntensity > 1)
                        myMinorFactions += " " + Game.Instance.Options.AIMinorFactions[i].ToString();
                }
            
            string myPlots = "";
            if (Game.Instance.Options.HideFirstAIPlayerPlotsOnGalaxyStats)
                myPlots = Language.Current.GetValue("HiddenByPreset_Inline");
            else
                for (int i = 0; i < Game.Instance.Options.FirstAIPlayerPlots.Length; i++)
                {
                    // Built the same way as the minor faction list, from the first AI player's
                    // plot intensities.
                    if (Game.Instance.Options.FirstAIPlayerPlots[i] <= 0) continue;
                    if (myPlots != "") myPlots += ", ";
                    myPlots += Language.CurrentAIPlots.GetValue(((AIPlot)i).ToString());
                    if (AIPlotData.Dictionary[i].MaximumIntensity > 1)
                        myPlots += " " + Game.Instance.Options.FirstAIPlayerPlots[i].ToString();
                }
            
            string myPlots2 = "";
            if (Game.Instance.Options.HideSecondAIPlayerPlotsOnGalaxyStats)
                myPlots2 = Language.Current.GetValue("HiddenByPreset_Inline");
            else
                for (int i = 0; i < Game.Instance.Options.SecondAIPlayerPlots.Length; i++)
                {
                    // Same rule as the first AI player's plots, applied to the second AI player's
                    // intensities.
                    if (Game.Instance.Options.SecondAIPlayerPlots[i] <= 0) continue;
                    if (myPlots2 != "") myPlots2 += ", ";
                    myPlots2 += Language.CurrentAIPlots.GetValue(((AIPlot)i).ToString());
                    if (AIPlotData.Dictionary[i].MaximumIntensity > 1)
                        myPlots2 += " " + Game.Instance.Options.SecondAIPlayerPlots[i].ToString();
                }
            
            // Shown as "amount / minutes", then replaced by the hidden text when the preset hides
            // it.
            string myAIProgress = Game.Instance.Options.AutoAIProgressAmount + " / " + Game.Instance.Options.AutoAIProgressMinutes;
            if (Game.Instance.Options.HideAutoAIPOnGalaxyStats)
                myAIProgress = Language.Current.GetValue("HiddenByPreset_Inline");

            // The combat style indexes the combat style dictionary, so it must be a valid key
            // there.
            CombatStyleData cData = CombatStyleData.Dictionary[Game.Instance.Options.CurrentCombatStyle];
            UnitCapScaleData cUnitCapScale = Game.Instance.Options.UnitCapScale;

            // One label holds every galaxy fact, each value following its localized caption in a
            // fixed order; the unit, allied and AI-ship counts use thousands separators.
            this.galaxyStatsLabel.SetText(
                  Language.DTotals1 + myPlanetCount.ToString() //My Planets
                + Language.DTotals2 + myTeamCountPlanets.ToString() //My Team Planets
                + Language.DTotals3 + otherTeamsCountPlanets.ToString() //Other Team Planets
                + Language.DTotals4 + allUnitsCount.ToString("#,##0") //Units
                + Language.DTotals5 + alliedUnitCount.ToString("#,##0")
                + Language.DTotals6 + potentialShipCount.ToString("#,##0")
                + Language.DTotals7p + Game.GameVersionString //Version
                + Language.DTotals7 + Game.Instance.MapRandomSeed //Map Seed
                + " / " + Language.CurrentMapStyles.GetValue(Game.Instance.Options.MapStyle.ToString()) //Map Style
                + " / " + Game.Instance.Options.Campaign.Text //Campaign
                + " / " + availableShips //Available Ships
                + Language.DTotals8 + Game.Instance.Options.EnableCheats//Cheats
                + Language.DTotals8aa + Game.Instance.Options.HasUsedCheats//Cheats(used in game)
                + Language.DTotals8a + myAIProgress //AI Progress
                + Language.DTotals9 + myModifiers //Modifiers
                + Language.DTotalsMF + myMinorFactions //Minor Factions
                + Language.DTotalsPlots1 + myPlots //Plots
                + Language.DTotalsPlots2 + myPlots2//Plots2
                + Language.DTotals10 + Game.Instance.Options.GetDisabledShipTypesString() //Disabled ship types
                + Language.DTotals10a + cData.Text //Combat Style
                + Language.Current.GetValue("GalaxyStats_UnitCapScale") + cUnitCapScale.Text
                + Language.DTotals11 + Game.Instance.Options.GetExpansionsString() //Expansion Packs
            );
        }

        // If any player has a desync, the debug score string is shown for every player, not only
        // the desynced ones.
        bool displayDesyncDebugInfo = false;
        Player[] player_list = Game.Instance.players;
        foreach (Player player in player_list)
        {
            if (player.HasDesync) { displayDesyncDebugInfo = true; break; }
        }
        

        // Wait counts in the status are shown only once the next-turn queue is empty.
        bool isDone = Game.Instance.NextTurns.Count == 0;
        // Walks a fixed ten player slots, so players and every per-slot label and button array
        // must have at least ten entries; slots not in the game keep whatever they last showed.
        for (int i = 0; i < 10; i++)
        {
            Player player = Game.Instance.players[i];
            if (player.GetIsHumanOrAIPlayerInTheGame())
            {
                // The adjusted and raw scores are shown side by side, each with thousands
                // separators.
                this.scoresPlayerScoreLabels[i].SetText(player.AdjustedScore.ToString( "#,##0" ));
                this.scoresPlayerScoreRawLabels[i   ].SetText(player.Score.ToString( "#,##0" ));
                // The status text is built from pieces in a fixed order: not connected (host only,
                // human players) or waiting with a message count, load percent, last started turn,
                // desync, debug string, dead, handicap, trial, and disabled. The handicap shows a
                // sign and percent. Example: 5 gives " (+5%)", -10 gives " (-10%)", and 0 gives
                // nothing.
                this.scoresPlayerStatusLabels[i].SetText(
                        ((Game.Instance.IsGameHostNonSim && !player.IsConnected && player.Type == PlayerType.Player) ? "(" + Language.Score_NotConn + ") "
                            : ((player.IsBeingWaitedOn && isDone) ? ("(" + Language.Score_Wait + ": " + player.OutstandingMessages + ") ") : ""))
                        + ((player.LoadStatus != "") ? ("(" + player.LoadStatus + "%) ") : "") 
                        + ((WaitingForPlayersMessageIsShowing && (Game.Instance.IsGameHostNonSim && player.Type == PlayerType.Player && player.IsLastStartedTurnSet)) ? ("[" + Language.Score_LastTurn + ":" + player.LastStartedTurn + "] ") : "")
                        + (player.HasDesync ? "(" + Language.Score_Desync + ")" : "")
                        + ((displayDesyncDebugInfo && Game.Instance.DebugOutputOn) ? player.LastFullScoreString : "")
                        + (player.CommandStationsHome.Count == 0 && player.GetMaySelectHomeworlds() ? "(" + Language.Score_Dead + ") " : "")
                        + (player.HideHandicapOnGalaxyStats ? Language.Current.GetValue("HandicapHiddenByPreset") : player.HandicapInteger == 0 ? "" : (" (" + (player.HandicapInteger > 0 ? "+" : "") + player.HandicapInteger + "%)"))
                        + ((player.IsTrialPlayer || (Game.IsTrialMode && player.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))) ? (" (" + Language.Score_Trial + ")") : "")
                        +(!(player.Type == PlayerType.Player || player.Type == PlayerType.AI || !player.GetMaySelectHomeworlds()) ? " (" + Language.Score_Disabled + ")" : "")
                        );
                // Shows the average frame rate taken from the player's synced local data.
                this.scoresPlayerFPSLabels[i].SetText(player.SyncedLocalDataSim.AverageFramesPerSecond);
                string currentPointName;
                // -10 means the galaxy view; any other value is used as a planet index when in
                // range, and an out-of-range value shows an empty name.
                if(player.SyncedLocalDataSim.PlanetNumber == -10)
                    currentPointName = Language.Current.GetValue("Galaxy");
                else
                    if (player.SyncedLocalDataSim.PlanetNumber >= 0 && player.SyncedLocalDataSim.PlanetNumber < Game.Instance.planets.Count)
                        currentPointName = Game.Instance.planets[player.SyncedLocalDataSim.PlanetNumber].Name;
                    else
                        currentPointName = "";
                this.scoresPlayerCurrentlyViewingButtons[i].SetText(currentPointName);
                // Only Player and Closed slots get a switch button. It is visible on the Scores
                // tab, and it is enabled there only when local control is allowed and the slot is
                // not the player whose UI is shown.
                if(player.Type == PlayerType.Player || player.Type == PlayerType.Closed)
                {
                    this.scoresPlayerSwitchUIToButtons[i].IsVisible = this.CurrentTab == InGameStatsWindow.StatsWindowTab.Scores;
                    if (player.GetEffectiveAllowsLocalControl() && player.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        this.scoresPlayerSwitchUIToButtons[i].IsEnabled = this.CurrentTab == InGameStatsWindow.StatsWindowTab.Scores;
                    else
                        this.scoresPlayerSwitchUIToButtons[i].IsEnabled = false;
                }
                else
                {
                    // Every other slot type has its button hidden and disabled, so a button cannot
                    // stay visible from an earlier state of the slot.
                    this.scoresPlayerSwitchUIToButtons[i].IsVisible = false;
                    this.scoresPlayerSwitchUIToButtons[i].IsEnabled = false;
                }
            }
        }


        this.performanceModeLabel.SetText(Language.Current.GetValue("CurrentPerformanceMode") + Game.Instance.Options.Performance.Text);
        
        string gameSpeedAnalysis = "";
        Color gameSpeedColor = ColorMath.LightGreen;
        // Bands of currentRunScale: above 110 counts as fast, below 90 as slow, and 90 to 110 as
        // normal, with both ends of that range normal.
        if(Game.Instance.Options.Performance.currentRunScale > 110)
        {
            // Running fast is shown green when the game speed setting is positive; otherwise the
            // fast text is shown yellow.
            if(Game.Instance.GameSpeed > 0)
                gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelFastNormal");
            else
            {
                gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelFast");
                gameSpeedColor = ColorMath.LightYellow;
            }
        }
        else if (Game.Instance.Options.Performance.currentRunScale < 90)
        {
            // Running slow is shown green when the game speed setting is negative; otherwise below
            // 60 is red and 60 to 89 is yellow. Example: 75 with a speed setting of 0 gives the
            // yellow slow text.
            if(Game.Instance.GameSpeed < 0)
                gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelSlowNormal");
            else
            {
                if(Game.Instance.Options.Performance.currentRunScale < 60)
                {
                    gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelVerySlow");
                    gameSpeedColor = ColorMath.LightRed;
                }
                else
                {
                    gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelSlow");
                    gameSpeedColor = ColorMath.LightYellow;
                }
            }
        }
        else
            gameSpeedAnalysis = Language.Current.GetValue("GameSpeedLabelNormal");

        // The scale is rounded to a whole percent and shares its color with the analysis line.
        this.gameSpeedLabel.SetText(Language.Current.GetValue("GameSpeedLabel") + Game.Instance.Options.Performance.currentRunScale.ToString("0") + "%");
        this.gameSpeedLabel.InnerColor = gameSpeedColor;

        this.gameSpeedAnalysisLabel.SetText(gameSpeedAnalysis);
        this.gameSpeedAnalysisLabel.InnerColor = gameSpeedColor;

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.Objectives)
        {
            // While this tab is open, objectives refresh once when the tab is entered; any other
            // tab re-arms the flag, so the next visit refreshes again.
            HasViewedObjectives = true;
            if (this.objectivesNeedsRefresh)
            {
                this.objectivesNeedsRefresh = false;
                this.RefreshObjectivesContent();
            }
        }
        else
        {
            this.objectivesNeedsRefresh = true;
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.Chat)
        {
            // Chat is rebuilt only when a new line has arrived since the last display, and the
            // flag is cleared before rebuilding.
            if(ChatLineHasComeInSinceLastLogDisplay)
            {
                ChatLineHasComeInSinceLastLogDisplay = false;
                this.RefreshChatContent();
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.Reference)
        {
            // A data refresh always includes a display refresh, so both flags are cleared
            // together; a display refresh alone clears only its own flag.
            if (this.referencePossibleOpponentsDataNeedsRefresh)
            {
                this.RefreshPossibleOpponentsData();
                this.RefreshPossibleOpponentsDisplay();
                this.referencePossibleOpponentsDataNeedsRefresh = false;
                this.referencePossibleOpponentsDisplayNeedsRefresh = false;
            }
            else
            if (this.referencePossibleOpponentsDisplayNeedsRefresh)
            {
                this.RefreshPossibleOpponentsDisplay();
                this.referencePossibleOpponentsDisplayNeedsRefresh = false;
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.StatsMilitary)
        {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                this.statsMilitaryData.Clear();

                // One line per human or AI player in the game, built fresh on each throttled
                // rebuild.
                for (int i = 0; i < Game.Instance.players.Length; i++)
                {
                    Player player = Game.Instance.players[i];
                    if (!player.GetIsHumanOrAIPlayerInTheGame()) continue;
                    this.statsMilitaryData.Add(StatsMilitaryLineItem.Create(player));
                }

                // Same sorter chain as the resource flow grid: the first non-zero comparison wins,
                // and a null list keeps the order unsorted.
                this.statsMilitaryData.Sort(delegate (StatsMilitaryLineItem Left, StatsMilitaryLineItem Right) {
                    if(this.statsMilitarySorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.statsMilitarySorters.Count; i++)
                    {
                        if(this.statsMilitarySorters[i] == null) continue;
                        result = this.statsMilitarySorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    return 0;
                    });

                this.statsMilitaryGrid.ClearRowCellContents(1);

                // Data rows needed, compared with the existing rows minus the header; the result
                // matches the resource flow calculation in another form.
                int requiredRows = this.statsMilitaryData.Count;
                int rowCellAdditionsNeeded = requiredRows - (this.statsMilitaryGrid.Rows.Count - 1);
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    ZenmevelGridRow row = this.statsMilitaryGrid.AddRow();
                    // 22 cells per row: name, ratio, killed, lost, five human-only counts,
                    // reclaimed, and three blocks of separator, built, killed and lost.
                    for(int i = 0; i < 22; i++)
                        row.AddCell("");
                }

                for (int i = 0; i < this.statsMilitaryData.Count; i++)
                {
                    ZenmevelGridRow row = this.statsMilitaryGrid.Rows[i + 1]; // (+1 to account for header)
                    StatsMilitaryLineItem data = this.statsMilitaryData[i];
                    int cellIndex = 0;
                    row.Cells[cellIndex++].Text = data.PlayerName;
                    row.Cells[cellIndex++].Text = data.KillToLossRatio.ToString( "#,##0" )+ "%";
                    row.Cells[cellIndex++].Text = data.TotalShipsKilled.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.TotalShipsLost.ToString( "#,##0" );
                    // AI players get NA in the five human-only columns: built, surviving percent,
                    // sold, given and received.
                    if(data.PlayerType == PlayerType.AI)
                    {
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                    }
                    else
                    {
                        row.Cells[cellIndex++].Text = data.TotalShipsBuilt.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.PercentSurvivingShips.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.TotalShipsSold.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.TotalShipsGiven.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.TotalShipsReceived.ToString( "#,##0" );
                    }
                    row.Cells[cellIndex++].Text = data.TotalShipsReclaimed.ToString( "#,##0" );
                    // A single space makes an empty separator column between the overall block and
                    // the military block.
                    row.Cells[cellIndex++].Text = " ";
                    // The built column in each category is NA for AI players, while killed and
                    // lost are always shown.
                    if (data.PlayerType == PlayerType.AI)
                        row.Cells[cellIndex++].Text = Language.NA;
                    else
                        row.Cells[cellIndex++].Text = data.MilitaryShipsBuilt.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.MilitaryShipsKilled.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.MilitaryShipsLost.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = " ";
                    if (data.PlayerType == PlayerType.AI)
                        row.Cells[cellIndex++].Text = Language.NA;
                    else
                        row.Cells[cellIndex++].Text = data.DefensiveShipsBuilt.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.DefensiveShipsKilled.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.DefensiveShipsLost.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = " ";
                    if (data.PlayerType == PlayerType.AI)
                        row.Cells[cellIndex++].Text = Language.NA;
                    else
                        row.Cells[cellIndex++].Text = data.EconomicShipsBuilt.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.EconomicShipsKilled.ToString( "#,##0" );
                    row.Cells[cellIndex++].Text = data.EconomicShipsLost.ToString( "#,##0" );


                }
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.StatsEconomy)
        {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                this.statsEconomyData.Clear();

                for (int i = 0; i < Game.Instance.players.Length; i++)
                {
                    Player player = Game.Instance.players[i];
                    if (!player.GetIsHumanOrAIPlayerInTheGame()) continue;
                    // One line per human or AI player in the game, like the military grid.
                    this.statsEconomyData.Add(StatsEconomyLineItem.Create(player));
                }

                this.statsEconomyData.Sort(delegate (StatsEconomyLineItem Left, StatsEconomyLineItem Right) {
                    if(this.statsEconomySorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.statsEconomySorters.Count; i++)
                    {
                        if(this.statsEconomySorters[i] == null) continue;
                        result = this.statsEconomySorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    return 0;
                    });

                this.statsEconomyGrid.ClearRowCellContents(1);

                int requiredRows = this.statsEconomyData.Count;
                int rowCellAdditionsNeeded = requiredRows - (this.statsEconomyGrid.Rows.Count - 1);
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    ZenmevelGridRow row = this.statsEconomyGrid.AddRow();
                    // Rows are created with 17 cells, and the first eleven are written below.
                    for(int i = 0; i < 17; i++)
                        row.AddCell("");
                }

                for (int i = 0; i < this.statsEconomyData.Count; i++)
                {
                    ZenmevelGridRow row = this.statsEconomyGrid.Rows[i + 1]; // (+1 to account for header)
                    StatsEconomyLineItem data = this.statsEconomyData[i];
                    int cellIndex = 0;
                    row.Cells[cellIndex++].Text = data.PlayerName;
                    // AI players show NA in every metal and knowledge column, keeping the same
                    // blank separator column as human rows.
                    if(data.PlayerType == PlayerType.AI)
                    {
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = " ";
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                        row.Cells[cellIndex++].Text = Language.NA;
                    }
                    else
                    {
                        // Metal totals: gathered, spent, net, best rate and the last harvester
                        // count; the knowledge block follows after the separator.
                        row.Cells[cellIndex++].Text = data.MetalGatheredTotal.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.MetalSpentTotal.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.MetalNet.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.BestMetalRate.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.LastMetalHarvesterCount.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = " ";
                        row.Cells[cellIndex++].Text = data.KnowledgeGathered.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.KnowledgeSpent.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.KnowledgeNet.ToString( "#,##0" );
                        row.Cells[cellIndex++].Text = data.BestKnowledgeRate.ToString( "#,##0" );
                    }
                }
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.StatsTechnology)
        {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                this.statsTechnologyData.Clear();
                // Row 0 is the header: cells 1 to 8 are given the names of the first eight player
                // slots that are in the game, and slots that are not keep their old text.
                ZenmevelGridRow headerRow = this.statsTechnologyGrid.Rows[0];
                for (int i = 0; i < 8; i++)
                {
                    Player player = Game.Instance.players[i];
                    if (!player.GetIsHumanOrAIPlayerInTheGame()) continue;
                    headerRow.Cells[1 + i].Text = player.Name;
                }

                // Every tech type from None up to Length whose prototype exists gets one line, but
                // only if at least one of the first eight players has recorded a time for it.
                for (TechType type = TechType.None; type < TechType.Length; type++)
                {
                    if(DatabaseContent.TechPrototypes[(int)type] == null) continue;
                    for(int j = 0; j < 8; j++)
                    {
                        if (Game.Instance.players[j].Stats.TechTimes.ContainsKey(type))
                        {
                            this.statsTechnologyData.Add(StatsTechnologyLineItem.Create(DatabaseContent.TechPrototypes[(int)type], Game.Instance.players));
                            // The break stops after the first player with a time, so each tech is
                            // added only once.
                            break;
                        }
                    }
                }

                this.statsTechnologyData.Sort(delegate (StatsTechnologyLineItem Left, StatsTechnologyLineItem Right) {
                    if(this.statsTechnologySorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.statsTechnologySorters.Count; i++)
                    {
                        if(this.statsTechnologySorters[i] == null) continue;
                        result = this.statsTechnologySorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    return 0;
                    });

                this.statsTechnologyGrid.ClearRowCellContents(1);

                int requiredRows = this.statsTechnologyData.Count;
                int rowCellAdditionsNeeded = requiredRows - (this.statsTechnologyGrid.Rows.Count - 1);
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    ZenmevelGridRow row = this.statsTechnologyGrid.AddRow();
                    // Nine cells: the tech name plus one unlock time for each of the first eight
                    // slots.
                    for(int i = 0; i < 9; i++)
                        row.AddCell("");
                }

                for (int i = 0; i < this.statsTechnologyData.Count; i++)
                {
                    ZenmevelGridRow row = this.statsTechnologyGrid.Rows[i + 1]; // (+1 to account for header)
                    StatsTechnologyLineItem data = this.statsTechnologyData[i];
                    int cellIndex = 0;
                    row.Cells[cellIndex++].Text = data.TechName;
                    for (int k = 0; k < 8; k++)
                    {
                        int time = data.TechUnlockTimes[k];
                        // -1 marks a tech the player has not unlocked and shows as a blank; other
                        // values are formatted as a timespan.
                        if(time == -1) row.Cells[cellIndex++].Text = " ";
                        else row.Cells[cellIndex++].Text = Configuration.ToTimespanString(time);
                    }
                }
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.StatsShipsByPlayer)
        {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                Player player = this.liveDataGridPlayerSelect.GetSelectedItem();
                this.statsShipsByPlayerData.Clear();
                // One line per unit type the selected player has, skipping types where built,
                // killed, killed-by and lost are all zero.
                for (ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.COUNT; type++)
                {
                    if(player.UnitTypes[(int)type] == null) continue;
                    ForegroundUnitType unit = player.UnitTypes[(int)type];
                    StatsShipsByPlayerLineItem line = StatsShipsByPlayerLineItem.Create(unit, player);
                    if (line.Built == 0 && line.Killed == 0 && line.KilledBy == 0 && line.Lost == 0)
                        continue;
                    statsShipsByPlayerData.Add(line);
                }

                this.statsShipsByPlayerData.Sort(delegate (StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right) {
                    if(this.statsShipsByPlayerSorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.statsShipsByPlayerSorters.Count; i++)
                    {
                        if(this.statsShipsByPlayerSorters[i] == null) continue;
                        result = this.statsShipsByPlayerSorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    // When every sorter ties, the type name decides, so equal rows keep a
                    // repeatable order.
                    return Left.ObjectTypeName.CompareTo(Right.ObjectTypeName);
                    });

                this.statsShipsByPlayerGrid.ClearRowCellContents(1);

                int requiredRows = this.statsShipsByPlayerData.Count;
                int rowCellAdditionsNeeded = requiredRows - (this.statsShipsByPlayerGrid.Rows.Count - 1);
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    ZenmevelGridRow row = this.statsShipsByPlayerGrid.AddRow();
                    for(int i = 0; i < 5; i++)
                        row.AddCell("");
                }

                for (int i = 0; i < this.statsShipsByPlayerData.Count; i++)
                {
                    ZenmevelGridRow row = this.statsShipsByPlayerGrid.Rows[i + 1]; // (+1 to account for header)
                    StatsShipsByPlayerLineItem data = this.statsShipsByPlayerData[i];
                    int cellIndex = 0;
                    row.Cells[cellIndex++].Text = data.ObjectTypeName;
                    // Built counts are shown as NA when the selected player is an AI.
                    if(player.Type == PlayerType.AI)
                        row.Cells[cellIndex++].Text = Language.NA;
                    else
                        row.Cells[cellIndex++].Text = data.Built.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.Killed.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.Lost.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.KilledBy.ToString("#,##0");
                }
            }
        }

        if (CurrentTab == InGameStatsWindow.StatsWindowTab.StatsTypesByPlayer)
        {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || forceUpdateOfDataGrid)
            {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                Player player = this.liveDataGridPlayerSelect.GetSelectedItem();
                this.statsTypesByPlayerData.Clear();
                // Unit types are grouped by ship type: a matching line receives the unit's data
                // through AddDataFrom, and otherwise a new line is created and then filled the
                // same way.
                for (ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.COUNT; type++)
                {
                    if(player.UnitTypes[(int)type] == null) continue;
                    ForegroundUnitType unit = player.UnitTypes[(int)type];
                    bool found = false;
                    for(int i = 0; i < this.statsTypesByPlayerData.Count; i++)
                    {
                        if(this.statsTypesByPlayerData[i].ShipType == unit.Immutable.ShipType)
                        {
                            found = true;
                            this.statsTypesByPlayerData[i].AddDataFrom(unit, player);
                            break;
                        }
                    }
                    if(!found)
                    {
                        StatsTypesByPlayerLineItem line = StatsTypesByPlayerLineItem.Create(unit);
                        line.AddDataFrom(unit, player);
                        statsTypesByPlayerData.Add(line);
                    }
                }
                // All-zero groups are removed after grouping, walking backwards so RemoveAt does
                // not shift entries still to be checked.
                for(int i = statsTypesByPlayerData.Count - 1; i >= 0; i--)
                {
                    StatsTypesByPlayerLineItem line = this.statsTypesByPlayerData[i];
                    if (line.Built != 0 || line.Killed != 0 || line.KilledBy != 0 || line.Lost != 0)
                        continue;
                    statsTypesByPlayerData.RemoveAt(i);
                }

                this.statsTypesByPlayerData.Sort(delegate (StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right) {
                    // Null items compare as equal here, as they do when the sorter list is null.
                    if(Left == null || Right == null || this.statsTypesByPlayerSorters == null) return 0;
                    int result;
                    for(int i = 0; i < this.statsTypesByPlayerSorters.Count; i++)
                    {
                        if(this.statsTypesByPlayerSorters[i] == null) continue;
                        result = this.statsTypesByPlayerSorters[i](Left, Right);
                        if(result != 0) return result;
                    }
                    return 0;
                    });

                this.statsTypesByPlayerGrid.ClearRowCellContents(1);

                int requiredRows = this.statsTypesByPlayerData.Count;
                int rowCellAdditionsNeeded = requiredRows - (this.statsTypesByPlayerGrid.Rows.Count - 1);
                for (int numer = 0; numer < rowCellAdditionsNeeded; numer++)
                {
                    ZenmevelGridRow row = this.statsTypesByPlayerGrid.AddRow();
                    for(int i = 0; i < 5; i++)
                        row.AddCell("");
                }

                for (int i = 0; i < this.statsTypesByPlayerData.Count; i++)
                {
                    ZenmevelGridRow row = this.statsTypesByPlayerGrid.Rows[i + 1]; // (+1 to account for header)
                    StatsTypesByPlayerLineItem data = this.statsTypesByPlayerData[i];
                    int cellIndex = 0;
                    row.Cells[cellIndex++].Text = data.ShipTypeName;
                    // As in the ships grid, built counts are NA when the selected player is an AI.
                    if(player.Type == PlayerType.AI)
                        row.Cells[cellIndex++].Text = Language.NA;
                    else
                        row.Cells[cellIndex++].Text = data.Built.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.Killed.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.Lost.ToString("#,##0");
                    row.Cells[cellIndex++].Text = data.KilledBy.ToString("#,##0");
                }
            }
        }

        return true;
    }
}
