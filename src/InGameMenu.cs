/// <summary>
/// Builds a single-instance in-game menu in the bottom window tier that hides the game HUD while
/// shown and recenters itself on every rendered frame. Each button plays the same interface sound.
/// Most buttons then hide this menu and open another menu or the achievements window. Quitting or
/// exiting first asks through ConfirmPopup. The controls stack as five 400-wide buttons, then two
/// rows of two 190-wide buttons split by an empty 18-wide label.
/// </summary>
public class InGameMenu : AbstractZenmevelWindow
{
    public static InGameMenu Instance = new InGameMenu();
    private InGameMenu()
        : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
        SuppressesGameHUD = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        AddButton(400, 40, Language.Current.GetValue("ReturnToGame"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
        });

        AddButton(400, 40, Language.Current.GetValue("SaveGame"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        AddButton(400, 40, Language.Current.GetValue("btnManagePlayers"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            ManagePlayersMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        AddButton(400, 40, Language.Current.GetValue("MainMen_btnSetting"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        AddButton(400, 40, Language.Current.GetValue("ViewControls"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            // The flag is set before the bindings menu is requested, so it is in place on that
            // menu's first drawn frame.
            InputBindingsMenu.Instance.WasNotOpenedFromSettingsThisTime = true;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        BeginRow();

        AddButton(190, 40, Language.Current.GetValue("MainMen_btnHighScores"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.AllTimeHighScores);
        });
        // The empty label acts as a spacer: 190 + 18 + 190 = 398, close to the width of the
        // 400-wide buttons above.
        AddLabel(18, 20, "");
        AddButton(190, 40, Language.Current.GetValue("MainMen_btnAchievements"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.Achievements);
        });
        EndRow();

        BeginRow();
        AddButton(190, 40, Language.Current.GetValue("QuitGame"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // This menu is hidden only inside the callback passed to ConfirmPopup, not when the
            // button is clicked.
            ConfirmPopup.Instance.Show(Language.Current.GetValue("ReallyQuit") + "\n" + Language.Current.GetValue("ConfirmQuit"), delegate
            {
                ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.HideAllWindows();
                Game.Instance.ShutdownGame(false, true);
            }, null);
        });
        AddLabel(18, 20, "");
        AddButton(190, 40, Language.Current.GetValue("ExitToOS"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ConfirmPopup.Instance.Show(Language.Current.GetValue("ReallyExit") + "\n" + Language.Current.GetValue("ConfirmExit"), delegate
            {
                ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.HideAllWindows();
                Game.Instance.ForceClose();
            }, null);
        });
        EndRow();
        // Sizes the window to fit the added controls; CenterWindow on each render then places it.
        SetFromControls();
    }

    protected override void SubclassPreShow()
    {

    }

    protected override bool SubclassPreRender()
    {
        // Recentering on every frame keeps the menu centered even if the screen size changes while
        // it is open.
        CenterWindow();
        return base.SubclassPreRender();
    }
}
