/*
 * Sets up the scores tab and handles the resource-flow grid of the in-game stats window. Before
 * the scores tab is shown, each of ten player slots has its row widgets shown or hidden and
 * labeled from that slot's player, and the performance selector is synced to the game options. A
 * sort request moves the matching comparer to the front of the shared sorter list, flipping its
 * direction on repeat. Clicks and hovers on a data row's first cell map the row back to
 * resourceFlowData and look up that row's unit.
 */
using Zenmevel.Universal;
using System;
using UnityEngine;
public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region scores
    private void PrepareForShowingScoresTab()
    {
        // Ten slots are walked, so players and every per-slot widget array must hold at least ten
        // entries.
        for ( int playerPos = 0; playerPos<10; playerPos++ )
        {
            Player player = Game.Instance.players[playerPos];
            // A slot with no human or AI keeps only its name label, set to the disabled text, and
            // every other widget in its row is hidden.
            if (!player.GetIsHumanOrAIPlayerInTheGame()) {
                scoresPlayerNameLabels[playerPos].SetText( Language.Score_Disabled );
                scoresPlayerScoreLabels[playerPos].IsVisible = false;
                scoresPlayerScoreRawLabels[playerPos].IsVisible = false;
                scoresPlayerColorLabels[playerPos].IsVisible = false;
                scoresPlayerStatusLabels[playerPos].IsVisible = false;
                scoresPlayerFPSLabels[playerPos].IsVisible = false;
                scoresPlayerCurrentlyViewingButtons[playerPos].IsVisible = false;
                scoresPlayerSwitchUIToButtons[playerPos].IsVisible = false;
            } else {
                // If either AI detail is to be hidden, the name is computed with those parts left
                // out instead of using Name.
                if (player.HideAITypeOnGalaxyStats || player.HideAIDifficultyOnGalaxyStats)
                    scoresPlayerNameLabels[playerPos].SetText(player.ComputeAIPlayerName(player.HideAITypeOnGalaxyStats, player.HideAIDifficultyOnGalaxyStats) );
                else
                    scoresPlayerNameLabels[playerPos].SetText(player.Name);
                scoresPlayerScoreLabels[playerPos].IsVisible = true;
                scoresPlayerScoreRawLabels[playerPos].IsVisible = true;
                scoresPlayerColorLabels[playerPos].IsVisible = true;
                scoresPlayerColorLabels[playerPos].SetTexture(ColorMath.GetSolidColorTexture_SideLength16_Alpha1(player.Color));
                scoresPlayerStatusLabels[playerPos].IsVisible = true;
                // FPS and currently-viewing widgets appear only for PlayerType.Player; the
                // switch-UI button also appears for Closed slots.
                scoresPlayerFPSLabels[playerPos].IsVisible = player.Type == PlayerType.Player;
                scoresPlayerCurrentlyViewingButtons[playerPos].IsVisible = player.Type == PlayerType.Player;                
                scoresPlayerSwitchUIToButtons[playerPos].IsVisible = player.Type == PlayerType.Player || player.Type == PlayerType.Closed;
            }
        }
        performanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);
        // Falls back to the first option when the stored performance value selects nothing.
        performanceModeSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }
    #endregion
    #region production
    private void UpdateComparerList(ResourceFlowBreakoutLineItemComparer matchingAscendingComparer, ResourceFlowBreakoutLineItemComparer matchingDescendingComparer)
    {
        ResourceFlowBreakoutLineItemComparer item;
        bool clearedFromTop = true;
        if (this.resourceFlowDataSorters.Count > 0)
        {
            // Direction is chosen before removal: only when this column's ascending comparer
            // already leads does it flip to descending, otherwise ascending goes in front. E.g. [A
            // asc, B desc] then A gives [A desc, B desc]; then B gives [B asc, A desc].
            clearedFromTop = this.resourceFlowDataSorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.resourceFlowDataSorters.Count; i++)
            {
                item = this.resourceFlowDataSorters[i];
                if (item == matchingAscendingComparer || item == matchingDescendingComparer)
                {
                    this.resourceFlowDataSorters.RemoveAt(i);
                    // Only the first matching entry is removed, so a column holds at most one
                    // comparer as long as entries only arrive through this method.
                    break;
                }
            }
        }
        if (clearedFromTop)
        {
            this.resourceFlowDataSorters.Insert(0, matchingAscendingComparer);
        }
        else
        {
            this.resourceFlowDataSorters.Insert(0, matchingDescendingComparer);
        }
        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }

    private void ResourceFlowsGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        // Only the first column of data rows reacts; grid row 0 is the header, so grid row n maps
        // to resourceFlowData[n-1].
        if (ColumnIndex != 0 || RowIndex == 0)
            return;//do nothing for headers
        int index = RowIndex - 1;
        if (index < 0 || index >= this.resourceFlowData.Count)
            return;//do nothing if it is not valid
        InGameStatsWindow.ResourceFlowBreakoutLineItem Item = this.resourceFlowData[index];
        if (ColumnIndex == 0)
        {
            // The unit may no longer exist, in which case the click does nothing.
            ForegroundObject fg = Game.Instance.TryGetFgObject(Item.FGObjectNumber);
            if (fg != null)
            {
                // A right-click toggles the unit's pause, and any other click moves to the unit.
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                {
                    fg.InputHelper_TogglePauseOnUnit();
                }
                else
                {
                    fg.InputHelper_GotoUnit();
                }
            }
        }
    }
    private void ResourceFlowsGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        // Uses the same header skip and row-to-index mapping as the click handler.
        if (ColumnIndex != 0 || RowIndex == 0)
            return;//do nothing for headers
        int index = RowIndex - 1;
        if (index < 0 || index >= this.resourceFlowData.Count)
            return;//do nothing if it is not valid
        InGameStatsWindow.ResourceFlowBreakoutLineItem Item = this.resourceFlowData[index];
        if (ColumnIndex == 0)
        {
            ForegroundObject fg = Game.Instance.TryGetFgObject(Item.FGObjectNumber);
            if (fg != null)
            {
            }
        }

    }

    #endregion
}
