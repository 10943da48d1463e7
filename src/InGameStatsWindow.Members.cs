using System;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>Slots of the GUI skin's custom styles used for the tab buttons.</summary>
    private enum CustomGUIStyle
    {
        /// <summary>The highlighted look of the selected tab, as in the other tabbed windows.</summary>
        TechTreeBarButtonGrowIntoShowing = 8
    }

    /// <summary>Slots of the GUI skin's custom styles used for text lists.</summary>
    private enum CustomStyleLinks
    {
        /// <summary>The plain line style of scrolling text lists.</summary>
        Label = 1
    }

    /// <summary>A tab button was clicked.</summary>
    private void SetTab(StatsWindowTab Tab)
    {
        this.SwitchToTab(Tab, false);
    }

    /// <summary>
    /// The "currently viewing" button of a player's row: shows this process what that player is
    /// looking at, the galaxy map or one planet, and closes the window.
    /// </summary>
    private void ToggleFocus(int PlayerIndex)
    {
        Player player = Game.Instance.players[PlayerIndex];
        int planetNumber = player.SyncedLocalDataSim.PlanetNumber;
        if (planetNumber == -10)
            Game.Instance.ShowGalaxyView = true;
        else if (planetNumber >= 0 && planetNumber < Game.Instance.planets.Count)
            Game.Instance.SetPlanet(Game.Instance.planets[planetNumber], false, true);
        else
            return;
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>The "switch UI to" button of a player's row, for players this process may control.</summary>
    private void SwitchToPlayer(int PlayerIndex)
    {
        Player player = Game.Instance.players[PlayerIndex];
        if (!player.GetEffectiveAllowsLocalControl())
            return;
        if (player.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            return;
        Game.Instance.SetUserInterfaceLocalPlayerNumber(player.Number, false);
    }
}
