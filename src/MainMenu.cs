/*
 * Draws the title screen: a set of menu buttons, a tip-of-the-day panel, and a story-and-credits
 * text that scrolls upward above the buttons. SubclassInit creates every control with its size and
 * click handler. SubclassPreShow refreshes the profile caption and tip text each time the window
 * is about to show. SubclassPreRender lays everything out from the bottom-left corner and draws
 * the scrolling text. PerformPreGUILogic decides visibility each frame: the menu hides whenever
 * any other window wants to draw or the game has left its start state, so most buttons only need
 * to open another window.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// The fields below stay null until SubclassInit runs, and SubclassPreShow and SubclassPreRender
/// dereference them directly, so neither may run before initialization.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    #region Instance Variables
    /// <summary>
    /// References are kept so SubclassPreRender can reposition each button every frame; what a
    /// click does is fixed by the delegate given in SubclassInit.
    /// </summary>
    private ZenmevelButton btnProfile = null;
    private ZenmevelButton btnHost = null;
    private ZenmevelButton btnJoin = null;
    private ZenmevelButton btnLoad = null;
    private ZenmevelButton btnTutorial = null;
    private ZenmevelButton btnHighScores = null;
    private ZenmevelButton btnAchievements = null;
    private ZenmevelButton btnLicenseKey = null;
    private ZenmevelButton btnSetting = null;
    private ZenmevelButton btnQuit = null;
    private ZenmevelButton btnUpdates = null;

    // tip of the day system
    private ZenmevelLabel lblTipOfTheHeader = null;
    private ZenmevelLabel lblTipOfTheDay = null;
    private ZenmevelButton btnNextTip = null, btnPreviousTip = null;
    private ZenmevelButton btnOpenBrowserForTip = null;
    /// <summary>
    /// Zero-based position in DailyTip.ListOfAll, kept between 0 and Count - 1 by the wrap-around
    /// in the next and previous handlers, and shown to the player as index + 1.
    /// </summary>
    private int currentlyDisplayedTipIndex = 0;

    // story scrolling control
    float storyScrollProgress = 0f;
    /// <summary>
    /// Scroll speed in pixels per second of repaint time. Lines are 20 pixels apart, so a new line
    /// enters every 2 seconds, and after 6 seconds the text has moved 60 pixels. The progress field
    /// above grows at this rate and returns to 0 when the menu is hidden for a lobby or a non-start
    /// game state.
    /// </summary>
    const float storyScrollProgressStepPerSecond = 10f;
    /// <summary>
    /// Cache for GetScrollingStrings. It stays null until the first repaint that draws the text,
    /// and the same list is reused for every later frame.
    /// </summary>
    private List<string> scrollingStrings = null;
    #endregion

    #region The Singleton
    /// <summary>
    /// Created eagerly with the type, so one window instance exists before anything is shown; other
    /// code reaches the menu only through this field.
    /// </summary>
    public static MainMenu Instance = new MainMenu();
    private MainMenu() : base(WindowOrderTier.Bottom)
    {
        // The menu covers the whole screen and draws its own content, so dragging is off and the
        // window background is skipped.
        this.AllowsDragging = false;
        this.IsWindowBackgroundDrawn = false;
    }
    #endregion

    #region reInitialize
    /// <summary>
    /// Nothing is cleared for a new game, so the chosen tip index and the cached credit lines
    /// persist. The scroll position is reset separately in PerformPreGUILogic.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion

    #region Initialize
    protected override void SubclassInit()
    {
        // FillScreen runs here and again before every render, so whatever bounds it sets are
        // refreshed each frame.
        FillScreen();
        // Only sizes and captions are set here; every position is computed in SubclassPreRender.
        // This caption is later replaced in SubclassPreShow by the label text followed by the
        // profile name.
        btnProfile = AddButton(400, 20, Language.Current.GetValue("MainMen_lblProfile"), delegate
        {
            // Most handlers hide the menu and raise another window's flag in the same click.
            // PerformPreGUILogic then keeps the menu hidden while that window is drawn, and shows
            // it again once that window closes.
            ShouldBeDrawnNextGUIFrame = false;
            ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        btnHost = AddButton(400, 40, Language.Current.GetValue("MainMen_btnHost"), delegate
        {
            // Hosting opens no window here. Setting InLobby makes PerformPreGUILogic hide the menu
            // on its next pass and reset the scrolling story.
            NetworkServerWrapper.Instance.StartServer();
            Game.Instance.IsGameHostNonSim = true;
            Game.Instance.InLobby = true;
        });
        btnJoin = AddButton(400, 40, Language.Current.GetValue("MainMen_btnJoin"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        btnLoad = AddButton(400, 40, Language.Current.GetValue("MainMen_btnLoad"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        btnTutorial = AddButton(84, 84, Language.Current.GetValue("MainMen_btnTutorial"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            TutorialsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        btnHighScores = AddButton(185, 40, Language.Current.GetValue("MainMen_btnHighScores"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            // Both score buttons open the same window; they differ only in the tab passed to Show.
            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.AllTimeHighScores);
        });
        btnAchievements = AddButton(185, 40, Language.Current.GetValue("MainMen_btnAchievements"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.Achievements);
        });
        btnLicenseKey = AddButton(185, 40, Language.Current.GetValue("MainMen_btnLicenseKey"), delegate
            {
                // The license key and updates handlers leave the menu flag alone. The menu still
                // hides on the next PerformPreGUILogic pass, because another window is then marked
                // to draw.
                LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            });
        btnSetting = AddButton(185, 40, Language.Current.GetValue("MainMen_btnSetting"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        btnQuit = AddButton(84, 84, Language.Current.GetValue("MainMen_btnQuit"), delegate
        {
            // Closes the game directly without opening any other window.
            Game.Instance.ForceClose();
        });
        btnUpdates = AddButton(148, 152, Language.Current.GetValue("MainMen_btnUpdates"), delegate
            {
                UpdaterLaunchWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            });

        // tip of the day
        lblTipOfTheHeader = AddLabel(280, 20, "");
        // Both tip labels use the same custom style from the skin that is current at init time.
        // This code never reassigns it afterwards.
        lblTipOfTheHeader.CustomBoxStyle = MainCameraLogic.Instance.CurrentSkin.customStyles[6];
        lblTipOfTheDay = AddLabel(280, 170, "");
        lblTipOfTheDay.CustomBoxStyle = MainCameraLogic.Instance.CurrentSkin.customStyles[6];
        btnNextTip = AddButton(26, 26, ">", delegate
        {
            // Next wraps from the last tip back to the first. With 5 tips, index 4 becomes 0, so
            // the header goes from (5/5) to (1/5).
            if (currentlyDisplayedTipIndex < DailyTip.ListOfAll.Count - 1)
                currentlyDisplayedTipIndex++;
            else
                currentlyDisplayedTipIndex = 0;
            SetTipOfTheDayText();
        });
        btnPreviousTip = AddButton(26, 26, "<", delegate
        {
            // Previous wraps the other way: with 5 tips, index 0 becomes 4. Both handlers need at
            // least one tip, because SetTipOfTheDayText indexes the list directly.
            if (currentlyDisplayedTipIndex > 0)
                currentlyDisplayedTipIndex--;
            else
                currentlyDisplayedTipIndex = DailyTip.ListOfAll.Count - 1;
            SetTipOfTheDayText();
        });
        btnOpenBrowserForTip = AddButton(150, 26, Language.Current.GetValue("OpenLinkInBrowser"), delegate
            {
                DailyTip currentTip = DailyTip.ListOfAll[currentlyDisplayedTipIndex];
                // An empty hyperlink means the tip has no link. SubclassPreRender hides this
                // button in that case, and this check keeps a click from starting a process with
                // an empty string.
                if (currentTip.Hyperlink.Length > 0)
                {
                    // Process.Start hands the link string to the operating system, which opens it
                    // with its default handler.
                    System.Diagnostics.Process.Start(currentTip.Hyperlink);
                }
            });
    }
    #endregion

    #region PerformPreGUILogic
    public override void PerformPreGUILogic()
    {
        // The menu is forced hidden when the game is in a lobby, has left the start run status, or
        // has a multi-stage process under way. These conditions take precedence over the scan for
        // other windows below.
        if (Game.Instance.InLobby ||
            Game.Instance.RunStatus != RunStatus.GameStart ||
            Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None)
        {
            // Resetting here restarts the story from its first line when the menu returns after a
            // lobby or game. Hiding because another window is open leaves the progress untouched.
            this.storyScrollProgress = 0f;    //         Back to beginning
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            // Any other window in any tier that wants to draw hides the menu for the next frame,
            // and the first one found ends the scan.
            foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            {
                if (window != this && window.ShouldBeDrawnNextGUIFrame)
                {
                    ShouldBeDrawnNextGUIFrame = false;
                    return;
                }
            }
            // Shown only when no other window claims the frame.
            ShouldBeDrawnNextGUIFrame = true;
        }
    }

    // tip of the day customization method
    void SetTipOfTheDayText()
    {
        // Builds the header from the localized title plus a 1-based counter: index 2 of 7 tips
        // gives (3/7). The body label receives that tip's text.
        lblTipOfTheHeader.SetText(Language.Current.GetValue("MainMen_btnTipOfTheDay") + " (" + (currentlyDisplayedTipIndex + 1) + "/" + DailyTip.ListOfAll.Count + ")");
        lblTipOfTheDay.SetText(DailyTip.ListOfAll[currentlyDisplayedTipIndex].Text);
    }
    #endregion

    #region PreShow
    protected override void SubclassPreShow()
    {
        // A default profile is created when none exists, so the profile button text and later code
        // always have a current profile. It is not added to the profile list, so start-up still
        // asks for the first profile, which then replaces it.
        if( Game.Instance.GameSettings.CurrentProfile == null )
        {
            Game.Instance.GameSettings.CurrentProfile = new PlayerProfile("TestPlayerName", Player.AvailableColors[0] );
        }
        // Runs before each show, so the button picks up a renamed or switched profile. The name is
        // appended directly to the label text, with no separator added here.
        btnProfile.SetText(Language.Current.GetValue("MainMen_lblProfile") + Game.Instance.GameSettings.CurrentProfile.PlayerName);
        // Re-applies the current tip so the header counter and body match the index whenever the
        // menu reappears.
        SetTipOfTheDayText();
    }
    #endregion

    #region PreRender
    protected override bool SubclassPreRender()
    {
        //Background
        FillScreen();

        // Buttons
        btnQuit.childBounds.x = 4;
        // Layout starts at the bottom-left: quit sits 4 pixels from the left edge and 10 above the
        // bottom. Every other control is placed next to a neighbour with 4-pixel gaps. On a
        // 768-pixel-high screen with the 84-pixel quit button, quit sits at y 674. Settings and
        // high scores share that row at x 92 and 281, license key and achievements sit below them
        // at y 718, and tutorial follows at x 470.
        btnQuit.childBounds.y = Game.Instance.ActualHeight - btnQuit.childBounds.height - 10;
        btnSetting.childBounds.x = btnQuit.childBounds.xMax + 4;
        btnSetting.childBounds.y = btnQuit.childBounds.y;
        btnLicenseKey.childBounds.x = btnSetting.childBounds.x;
        btnLicenseKey.childBounds.y = btnSetting.childBounds.yMax + 4;
        btnHighScores.childBounds.x = btnSetting.childBounds.xMax + 4;
        btnHighScores.childBounds.y = btnSetting.childBounds.y;
        btnAchievements.childBounds.x = btnHighScores.childBounds.x;
        btnAchievements.childBounds.y = btnHighScores.childBounds.yMax + 4;
        btnTutorial.childBounds.x = btnHighScores.childBounds.xMax + 4;
        btnTutorial.childBounds.y = btnHighScores.childBounds.y;
        btnLoad.childBounds.x = btnQuit.childBounds.x;
        // The main column stacks upward from quit's top edge, each button 4 pixels above the
        // previous one. With quit at 674 and 40-pixel buttons, load is at 630, join at 586 and
        // host at 542, and the 20-pixel profile button is at 518.
        btnLoad.childBounds.y = btnQuit.childBounds.y - 4 - btnLoad.childBounds.height;
        btnJoin.childBounds.x = btnLoad.childBounds.x;
        btnJoin.childBounds.y = btnLoad.childBounds.y - 4 - btnJoin.childBounds.height;
        btnHost.childBounds.x = btnJoin.childBounds.x;
        btnHost.childBounds.y = btnJoin.childBounds.y - 4 - btnHost.childBounds.height;
        btnProfile.childBounds.x = btnHost.childBounds.x;
        btnProfile.childBounds.y = btnHost.childBounds.y - 4 - btnProfile.childBounds.height;

        // The Updates Button
        if ((Game.Instance.OfficialUpdates.Count > 0 || Game.Instance.BetaUpdates.Count > 0) && Game.Instance.DownloadedUpdates.Count == 0)
        {
            btnUpdates.IsVisible = true;
            btnUpdates.childBounds.x = btnProfile.childBounds.xMax + 4;
            btnUpdates.childBounds.y = btnProfile.childBounds.y;
            btnUpdates.SetText(Language.FoundUpdates + "\n" +
                (Game.Instance.OfficialUpdates.Count > 0 ? Game.Instance.OfficialUpdates.Count + " " + Language.Official + "\n" : "") +
                (Game.Instance.BetaUpdates.Count > 0 ? Game.Instance.BetaUpdates.Count + " " + Language.Beta : "")
                );
        }
        else
            btnUpdates.IsVisible = false;

        // tip of the day window
        lblTipOfTheHeader.childBounds.x = btnTutorial.childBounds.xMax + 4;
        // The tip header starts right of tutorial at x 558, level with the profile button.
        lblTipOfTheHeader.childBounds.y = btnProfile.childBounds.y;
        lblTipOfTheDay.childBounds.x = lblTipOfTheHeader.childBounds.x;
        lblTipOfTheDay.childBounds.y = lblTipOfTheHeader.childBounds.yMax + 4;
        // The body fills the space from under the header to the bottom of tutorial, minus the
        // 26-pixel navigation row and its gap. With the body starting at 542 and tutorial ending
        // at 758, the height is 758 - 542 - 26 - 4 = 186.
        lblTipOfTheDay.childBounds.height = btnTutorial.childBounds.yMax - lblTipOfTheDay.childBounds.y - btnNextTip.childBounds.height - 4;
        // The navigation row is right-aligned under the body: next, then previous, then the link
        // button to the left, each 4 pixels apart. With the body spanning x 558 to 838, next is at
        // 812, previous at 782 and the link button at 628.
        btnNextTip.childBounds.x = lblTipOfTheDay.childBounds.xMax - btnNextTip.childBounds.width;
        btnNextTip.childBounds.y = lblTipOfTheDay.childBounds.yMax + 4;
        btnPreviousTip.childBounds.x = btnNextTip.childBounds.x - 4 - btnPreviousTip.childBounds.width;
        btnPreviousTip.childBounds.y = btnNextTip.childBounds.y;
        btnOpenBrowserForTip.childBounds.x = btnPreviousTip.childBounds.x - 4 - btnOpenBrowserForTip.childBounds.width;
        btnOpenBrowserForTip.childBounds.y = btnPreviousTip.childBounds.y;

        DailyTip currentTip = DailyTip.ListOfAll[currentlyDisplayedTipIndex];
        // Visibility follows the current tip every frame, so stepping to a tip without a link
        // hides the button immediately.
        btnOpenBrowserForTip.IsVisible = currentTip.Hyperlink.Length > 0;
        // This caption is re-read from the current language every frame, unlike the other button
        // captions, which are fixed at init.
        btnOpenBrowserForTip.SetText(Language.Current.GetValue("OpenLinkInBrowser"));

        // The scroll advances and is drawn only on the last GUI call before an actual repaint.
        // This way the progress is added once per painted frame, not once per GUI event.
        if (Game.IsLastOnGUICallBeforeActualRepaint)
        {
            // scrolling story and credits
            this.storyScrollProgress += ZenmevelGUIManager.Instance.DeltaTimeSinceLastRepaint * storyScrollProgressStepPerSecond;

            // Progress grows by repaint time times 10, so a 0.5-second gap moves the text 5 pixels
            // up.
            List<string> strings = GetScrollingStrings();

            float stringHeightInPixels = 60f;
            // Text is drawn in a band that ends 20 pixels above the profile button. Lines are 20
            // pixels apart (60 / 3), and line i sits at the band top minus 20 minus progress plus
            // 20 times i.
            float topStringY = btnProfile.childBounds.yMin - 20;
            for (int i = 0; i < strings.Count; i++)
            {
                float currentCoordinate = topStringY - storyScrollProgress - 20f + (i * stringHeightInPixels / 3);
                float topFadeDistance = (currentCoordinate - stringHeightInPixels);
                float bottomFadeDistance = (topStringY - currentCoordinate);
                // The fade distance is the smaller of the distance above the 60-pixel top limit
                // and the distance below the band top. A line is therefore drawn only while its y
                // lies strictly between 60 and the band top.
                float fadeDistanceInPixels = (topFadeDistance > bottomFadeDistance) ? bottomFadeDistance : topFadeDistance;
                Color textColor;
                Color outlineColor;
                if (fadeDistanceInPixels <= 0f)
                { // The string is off the screen, either at the top or bottom.
                    continue;
                }
                if (fadeDistanceInPixels >= 40f)
                {
                    textColor = ColorMath.White;
                    outlineColor = ColorMath.Black;
                }
                else
                {
                    textColor = ColorMath.FromAlphaAndColor(ColorMath.White, fadeDistanceInPixels / 40f);
                    outlineColor = ColorMath.FromAlphaAndColor(ColorMath.Black, fadeDistanceInPixels / 40f);
                }

                float lineWidth = Game.Instance.renderer.MeasureGUIText(strings[i], FontType.LightNormal).Width;
                // Each line is centred in a 500-pixel column starting 8 pixels right of the
                // profile button. A 300-pixel line shifts by 100, giving x 112 when the profile
                // button is at 4. A line wider than 500 gets a negative shift and starts left of
                // that column.
                float pixelShiftToAcrossMenuBy = (500f - lineWidth) / 2f;
                int x = (int)(btnProfile.childBounds.x + 8 + pixelShiftToAcrossMenuBy);
                // Coordinates are truncated to whole pixels. The four outline copies are drawn
                // before the centre copy, so the white text lands on top of its one-pixel black
                // border, and both fade with the same alpha.
                int y = (int)currentCoordinate;

                // One pixel of outline in each direction:
                Game.Instance.renderer.DrawGUIText(strings[i], x - 1, y, 10000, 10000, outlineColor, FontType.LightNormal);
                Game.Instance.renderer.DrawGUIText(strings[i], x + 1, y, 10000, 10000, outlineColor, FontType.LightNormal);
                Game.Instance.renderer.DrawGUIText(strings[i], x, y - 1, 10000, 10000, outlineColor, FontType.LightNormal);
                Game.Instance.renderer.DrawGUIText(strings[i], x, y + 1, 10000, 10000, outlineColor, FontType.LightNormal);

                // Text in center:
                Game.Instance.renderer.DrawGUIText(strings[i], x, y, 10000, 10000, textColor, FontType.LightNormal);
            }
        }

        // The base result is returned unchanged, so the base class still decides the outcome after
        // the custom drawing.
        return base.SubclassPreRender();
    }

    private List<string> GetScrollingStrings()
    {
        // Builds the list once and caches it. Localized entries come from the language current at
        // the first call, and later calls return the same list without reading translations again.
        if (scrollingStrings == null)
        {
            scrollingStrings = new List<string>();
            scrollingStrings.Add(Language.Current.GetValue("Intro_header1"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_header2"));
            // A single-space entry is a blank row that still takes a 20-pixel slot in the scroll;
            // these rows separate story paragraphs and credit sections.
            scrollingStrings.Add(" ");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_story1"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story2"));
            scrollingStrings.Add(" ");    //Add an empty line for padding
            scrollingStrings.Add(Language.Current.GetValue("Intro_story3"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story4"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story5"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story6"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story7"));
            scrollingStrings.Add(" ");    //Add an empty line for padding
            scrollingStrings.Add(Language.Current.GetValue("Intro_story8"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story9"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story10"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story11"));
            scrollingStrings.Add(" ");    //Add an empty line for padding
            scrollingStrings.Add(Language.Current.GetValue("Intro_story12"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story13"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story14"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_story15"));

            // Credits from here on

            scrollingStrings.Add(" ");  // Extra padding between credits and the story
            scrollingStrings.Add(" ");    //Add an empty line for padding

            // Studio
            scrollingStrings.Add("ZENMEVEL GAMES, LLC");
            scrollingStrings.Add(" ");
            // Credit sections follow one pattern: a localized heading, the names under it, then a
            // blank row before the next heading.
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits1"));
            scrollingStrings.Add("Contributor 001");
            scrollingStrings.Add("Contributor 002");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits1a"));
            scrollingStrings.Add("Contributor 001");
            scrollingStrings.Add("Contributor 002");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits2a"));
            scrollingStrings.Add("Contributor 003");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits2a1"));
            scrollingStrings.Add("Contributor 003");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits3"));
            scrollingStrings.Add("Contributor 004");
            scrollingStrings.Add("Contributor 001");
            scrollingStrings.Add("Contributor 005");
            scrollingStrings.Add("Contributor 006");
            scrollingStrings.Add("Contributor 007");
            scrollingStrings.Add("Contributor 008");
            scrollingStrings.Add("Contributor 009");
            scrollingStrings.Add("Contributor 010");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits2a2"));
            scrollingStrings.Add("Contributor 011");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits2a3"));
            scrollingStrings.Add("Contributor 012");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits2b"));
            scrollingStrings.Add("Contributor 003");
            scrollingStrings.Add("Various");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits4a"));
            scrollingStrings.Add("Contributor 013");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits4b"));
            scrollingStrings.Add("Contributor 014");
            scrollingStrings.Add("Contributor 015");
            scrollingStrings.Add("Contributor 016");
            scrollingStrings.Add(" ");
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits5"));
            scrollingStrings.Add("Contributor 017");
            scrollingStrings.Add("Contributor 018");
            scrollingStrings.Add("Contributor 019");

            // Libraries
            scrollingStrings.Add("The Unity 3D Team");
            scrollingStrings.Add("Contributor 020");
            scrollingStrings.Add("Contributor 021");
            scrollingStrings.Add("The SlimDX Team");
            scrollingStrings.Add(" ");

            // Special Thanks
            string programmerSpecialThanks = Language.Current.GetValue("Intro_creditsSpecial");
            // An empty translation drops both the special-thanks line and its padding row, so the
            // list length can vary by language. The drawing loop reads Count and needs no fixed
            // length.
            if (programmerSpecialThanks.Length > 0)
            {
                scrollingStrings.Add(programmerSpecialThanks);
                scrollingStrings.Add(" ");
            }


            // Testers
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits7"));
            // Three localized lines head the tester section, with no blank row between them and
            // the names.
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits8"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_credits9"));
            scrollingStrings.Add("Contributor 022");
            scrollingStrings.Add("Contributor 023");
            scrollingStrings.Add("Contributor 024");
            scrollingStrings.Add("Contributor 025");
            scrollingStrings.Add("Contributor 026");
            scrollingStrings.Add("Contributor 027");
            scrollingStrings.Add("Contributor 028");
            scrollingStrings.Add("Contributor 029");
            scrollingStrings.Add("Contributor 030");
            scrollingStrings.Add("Contributor 031");
            scrollingStrings.Add("Contributor 013");
            scrollingStrings.Add("Contributor 032");
            scrollingStrings.Add("Contributor 033");
            scrollingStrings.Add("Contributor 034");
            scrollingStrings.Add("Contributor 035");
            scrollingStrings.Add("Contributor 036");
            scrollingStrings.Add("Contributor 037");
            scrollingStrings.Add("Contributor 038");
            scrollingStrings.Add("Contributor 039");
            scrollingStrings.Add("Contributor 040");
            scrollingStrings.Add("Contributor 041");
            scrollingStrings.Add("Contributor 042");
            scrollingStrings.Add("Contributor 043");
            scrollingStrings.Add("Contributor 044");
            scrollingStrings.Add("Contributor 045");
            scrollingStrings.Add("Contributor 046");
            scrollingStrings.Add("Contributor 047");
            scrollingStrings.Add("Contributor 048");
            scrollingStrings.Add("Contributor 049");
            scrollingStrings.Add("Contributor 050");
            scrollingStrings.Add("Contributor 051");
            scrollingStrings.Add("Contributor 052");
            scrollingStrings.Add("Contributor 053");
            scrollingStrings.Add("Contributor 007");
            scrollingStrings.Add("Contributor 054");
            scrollingStrings.Add("Contributor 055");
            scrollingStrings.Add("Contributor 056");
            scrollingStrings.Add("Contributor 009");
            scrollingStrings.Add("Contributor 057");
            scrollingStrings.Add("Contributor 058");
            scrollingStrings.Add("Contributor 008");
            scrollingStrings.Add("Contributor 059");
            scrollingStrings.Add("Contributor 060");
            scrollingStrings.Add("Contributor 061");
            scrollingStrings.Add("Contributor 062");
            scrollingStrings.Add("Contributor 063");
            scrollingStrings.Add("Contributor 064");
            scrollingStrings.Add("Contributor 065");
            scrollingStrings.Add("Contributor 066");
            scrollingStrings.Add("Contributor 067");
            scrollingStrings.Add("Contributor 068");
            scrollingStrings.Add("Contributor 069");
            scrollingStrings.Add("Contributor 070");
            scrollingStrings.Add("Contributor 071");
            scrollingStrings.Add("Contributor 072");
            scrollingStrings.Add("Contributor 073");
            scrollingStrings.Add("Contributor 074");
            scrollingStrings.Add("Contributor 075");
            scrollingStrings.Add("Contributor 076");
            scrollingStrings.Add("Contributor 077");
            scrollingStrings.Add("Contributor 078");
            scrollingStrings.Add("Contributor 079");
            scrollingStrings.Add("Contributor 080");
            scrollingStrings.Add("Contributor 081");
            scrollingStrings.Add("Contributor 082");
            scrollingStrings.Add("Contributor 083");
            scrollingStrings.Add("Contributor 084");
            scrollingStrings.Add("Contributor 085");
            scrollingStrings.Add("Contributor 086");
            scrollingStrings.Add("Contributor 087");
            scrollingStrings.Add("Contributor 088");
            scrollingStrings.Add("Contributor 089");
            scrollingStrings.Add("Contributor 090");
            scrollingStrings.Add("Contributor 091");
            scrollingStrings.Add("Contributor 092");
            scrollingStrings.Add("Contributor 093");
            scrollingStrings.Add("Contributor 094");
            scrollingStrings.Add("Contributor 095");
            scrollingStrings.Add("Contributor 096");
            scrollingStrings.Add("Contributor 097");
            scrollingStrings.Add("Contributor 098");
            scrollingStrings.Add("Contributor 099");
            scrollingStrings.Add("Contributor 100");
            scrollingStrings.Add("Contributor 101");
            scrollingStrings.Add("Contributor 102");
            scrollingStrings.Add("Contributor 103");
            scrollingStrings.Add("Contributor 104");
            scrollingStrings.Add("Contributor 105");
            scrollingStrings.Add("Contributor 106");
            scrollingStrings.Add("Contributor 107");
            scrollingStrings.Add("Contributor 108");
            scrollingStrings.Add("Contributor 109");
            scrollingStrings.Add("Contributor 110");
            scrollingStrings.Add("Contributor 111");
            scrollingStrings.Add("Contributor 112");
            scrollingStrings.Add("Contributor 113");
            scrollingStrings.Add("Contributor 114");
            scrollingStrings.Add("Contributor 115");
            scrollingStrings.Add("Contributor 116");
            scrollingStrings.Add("Contributor 117");
            scrollingStrings.Add("Contributor 118");
            scrollingStrings.Add("Contributor 119");
            scrollingStrings.Add("Contributor 120");
            scrollingStrings.Add("Contributor 121");
            scrollingStrings.Add("Contributor 122");
            scrollingStrings.Add("Contributor 123");
            scrollingStrings.Add("Contributor 124");
            scrollingStrings.Add("Contributor 125");
            scrollingStrings.Add("Contributor 126");
            scrollingStrings.Add("Contributor 127");
            scrollingStrings.Add("Contributor 128");
            scrollingStrings.Add("Contributor 129");
            scrollingStrings.Add("Contributor 130");
            scrollingStrings.Add("Contributor 131");
            scrollingStrings.Add("Contributor 132");
            scrollingStrings.Add("Contributor 133");
            scrollingStrings.Add("Contributor 134");
            scrollingStrings.Add("Contributor 135");
            scrollingStrings.Add("Contributor 136");
            scrollingStrings.Add("Contributor 137");
            scrollingStrings.Add("Contributor 138");
            scrollingStrings.Add("Contributor 139");
            scrollingStrings.Add("Contributor 140");
            scrollingStrings.Add("Contributor 141");
            scrollingStrings.Add("Contributor 142");
            scrollingStrings.Add("Contributor 143");
            scrollingStrings.Add("Contributor 144");
            scrollingStrings.Add("Contributor 145");
            scrollingStrings.Add("Contributor 146");
            scrollingStrings.Add("Contributor 147");
            scrollingStrings.Add("Contributor 148");
            // Some names appear under several headings; the list keeps every duplicate, and each
            // takes its own row.
            scrollingStrings.Add(" ");

            // German Localization
            scrollingStrings.Add(Language.Current.GetValue("Intro_creditsDE"));
            scrollingStrings.Add("Contributor 149");
            scrollingStrings.Add("Contributor 150");
            scrollingStrings.Add("Contributor 151");
            scrollingStrings.Add("Contributor 152");
            scrollingStrings.Add("Contributor 153");
            scrollingStrings.Add("Contributor 007");
            scrollingStrings.Add(" ");

            // end place holders
            scrollingStrings.Add(" ");  //Add an empty line for padding
            scrollingStrings.Add(" ");  //Add an empty line for padding
            scrollingStrings.Add(Language.Current.GetValue("Intro_copyright"));
            scrollingStrings.Add(Language.Current.GetValue("Intro_creditsEnd"));
            
        }
        // Every call after the first returns this same cached instance.
        return scrollingStrings;
    }
    #endregion
}
