/*
 * Builds and runs the multiplayer lobby window: eight human slot rows for player numbers 0–7, two
 * AI rows for 8 and 9, a scrolling chat log, and Start Game and Exit buttons. SubclassInit creates
 * the controls once, and SubclassPreShow resets them each time the lobby opens, seeding the host
 * into slot 0 and the AI rows from the last saved AI settings. Incoming data flows through
 * UpdatePlayerDisplayFromData and UpdatePlayerReadinessFromData, which copy Player state into the
 * controls, while SubclassPreRender keeps ready toggles in step and rebuilds the chat text when
 * the message count changes. Starting the game first passes expansion and duplicate-home checks,
 * and then BeginGameFromLobby or BeginGameAfterFullSync pick the local planet, reset view and turn
 * state, restart the AI loop and unfreeze the game loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Lobby window
/// </summary>
public class LobbyPlayer : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the constructor is private, so all lobby code goes through this
    /// field. The constructor only sets window flags, and the controls are built later in
    /// SubclassInit.
    /// </summary>
    public static LobbyPlayer Instance = new LobbyPlayer();

    //since this is a Singleton, we just need a single delegate, rather than a new one each time
    //if we didn't use Singleton, we'd need to reference the specific instance that was passed in via hf's parameter
    static ZenmevelButtonClickDelegate hf;

    /// <summary>
    /// One entry per human slot, where the list index equals the player number 0–7. Other methods
    /// index this list directly by player number, so the order of creation in SubclassInit must
    /// stay the same.
    /// </summary>
    public readonly List<LobbyHumanPlayerControlSet> HumanPlayerControlSets = new List<LobbyHumanPlayerControlSet>();
    /// <summary>
    /// The two AI rows for player numbers 8 and 9, so index i here is player number i + 8, as
    /// UpdatePlayerDisplayFromData assumes.
    /// </summary>
    public readonly List<LobbyAIPlayerControlSet> AIPlayerControlSets = new List<LobbyAIPlayerControlSet>();
    private ZenmevelLabel chatLogDisplay = null;
    public ZenmevelTextbox chatTextBox = null;
    public ZenmevelButton btnStartGame = null;
    /// <summary>
    /// Every lobby chat line, oldest first; SubclassPreRender joins them one per line into
    /// chatLogDisplay. SubclassPreShow clears the list and reseeds it with the welcome line.
    /// </summary>
    public readonly List<string> ChatMessages = new List<string>();
    /// <summary>
    /// Message count the log text was last built from; -1 forces a rebuild on the next render,
    /// since a list count is never negative.
    /// </summary>
    int numberOfChatMessagesAtLastRender = -1;
    /// <summary>
    /// Stays null on screens shorter than 768 pixels, so every use of it checks for null first.
    /// </summary>
    private ZenmevelLabel headerLabel = null;

    /// <summary>
    /// Places the window in the bottom tier, fixed in place, with palette styling; mouse events
    /// inside it are handled strictly by z-order.
    /// </summary>
    private LobbyPlayer()
        : base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    }
    /// <summary>
    /// Nothing is reset here; per-showing state is reset in SubclassPreShow instead.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {}

    /// <summary>
    /// Builds every control once, in display order: optional header, eight human rows, two AI rows,
    /// a blank label, the chat log, the chat input row and the button row. Each BeginRow and EndRow
    /// pair wraps one row, and each control set builds its own controls inside that row using the
    /// slot number it is given.
    /// </summary>
    protected override void SubclassInit()
    {
        if (Game.Instance.ActualHeight >= 768)
        {
            //skip the big text header if the window's screen height is less than 768px
            this.headerLabel = AddLabel(380, 150, "");
            // Shifts the header texture 8 pixels left; the texture itself is only assigned in
            // SubclassPreRender once the game logo has one.
            this.headerLabel.TextureOffsetX = -8;
        }
        
        // The slot numbers 0–7 passed here become the sets' player numbers, which keeps list index
        // and player index equal.
        for (int i = 0; i < 8; i++)
        {
            BeginRow();
            HumanPlayerControlSets.Add(new LobbyHumanPlayerControlSet(this, i));
            EndRow();
        }

        // AI rows continue the numbering at 8 so they line up with Game.Instance.players[8] and
        // players[9].
        for (int i = 8; i < 10; i++)
        {
            BeginRow();
            AIPlayerControlSets.Add(new LobbyAIPlayerControlSet(this, i));
            EndRow();
        }

        AddLabel(4, 4, "");
        chatLogDisplay = AddLabel(380, 200, "");
        // Scrolling lets the log hold any number of messages; SubclassPreRender asks it to scroll
        // to the bottom after each rebuild.
        chatLogDisplay.UseScrolling = true;

        BeginRow();
        chatTextBox = AddTextbox(300, 26, "");
        // The Send button and the Return key both go through SendLobbyChatMessage, so the
        // empty-text check lives in one place.
        AddButton(78, 26, Language.Current.GetValue("Send"), () =>
        {
            SendLobbyChatMessage();
        });
        EndRow();

        BeginRow();
        // Kept in a field so SubclassPreShow can enable it for the host alone.
        btnStartGame = AddButton(100, 40, Language.Current.GetValue("StartGame"), () =>
        {
            HandleClick_StartGame();
        });
        // Leaving the lobby clears the host and lobby flags, resets lobby option accessibility,
        // clears the whole game and shuts down both server and client networking. The Escape key
        // runs the same sequence, so a change here needs the same change in HandleKeyDown.
        AddButton(100, 40, Language.Current.GetValue("Exit"), () =>
        {
            Game.Instance.IsGameHostNonSim = false;
            Game.Instance.InLobby = false;
            LobbyOptions.Instance.SetAllAccessibilityToNormal();
            Game.Instance.ClearEntireGame(true, true);
            NetworkServerWrapper.Instance.ShutDown();
            NetworkClientWrapper.Instance.ShutDown();
        });
        EndRow();

        SetFromControls();
    }

    /// <summary>
    /// Runs before each showing and puts every control back into a known state. Order matters: the
    /// host's player 0 data is filled before slot 0 is refreshed from it, and QueryAllLobbyData is
    /// called only after every control has been reset.
    /// </summary>
    protected override void SubclassPreShow()
    {
        AIPlayerControlSets[0].Initialize(true);
        AIPlayerControlSets[1].Initialize(false);

        GameSettings settings=Game.Instance.GameSettings;
        // Only the host claims slot 0: it becomes the local player, is reset, takes the profile's
        // name and preferred colour, and starts already marked ready.
        if (Game.Instance.IsGameHostNonSim) //do the host configuration stuff
        {
            Game.Instance.SetLoggedInLocalPlayerNumberAs(0);
            Player player0=Game.Instance.players[0];
            player0.Reset(true);
            player0.Type = PlayerType.Player;
            player0.Name = settings.CurrentPlayerName;
            player0.Color = settings.CurrentProfile.PreferredColor;
            player0.IsReadyToStart=true;
        }


        // The slot-state list depends on whether the AncientShadows expansion is enabled;
        // DoEnabledExpansionsPossiblyChangedLogic makes the same choice when expansions change.
        List<LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState> slotStates=LobbyHumanPlayerControlSet.SlotStateListWithout4thExpansion;
        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            slotStates = LobbyHumanPlayerControlSet.SlotStateListWith4thExpansion;
        // Slot 0 is set up apart from the loop below as open, ready and Normal role; its controls
        // are not hidden here.
        HumanPlayerControlSets[0].SlotStateSelect.SetItems(slotStates);
        HumanPlayerControlSets[0].SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
        HumanPlayerControlSets[0].PlayerIsReadyToggle.SetIsOn(true);
        HumanPlayerControlSets[0].RoleSelect.SetItems(HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption);
        HumanPlayerControlSets[0].RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal]);
        // Records the Normal role on player 0 before refreshing slot 0, so
        // UpdatePlayerDisplayFromData sets that row's visibility and editability from a joined
        // human's data.
        if (Game.Instance.IsGameHostNonSim)
        {
            Game.Instance.SetLoggedInLocalPlayerNumberAs(0);
            Game.Instance.players[0].HumanPlayerRole = HumanPlayerRole.Normal;
            UpdatePlayerDisplayFromData(0);
        }

        // Slots 1–7 all start Open with their detail controls hidden and disabled, and only the
        // host may change a slot state. Handicap is set to item 0 before the null fallback, so if
        // 0 is not an item the selection still ends on the first one. A joined player's row is
        // revealed later through UpdatePlayerDisplayFromData.
        for (int i = 1; i < HumanPlayerControlSets.Count; i++)
        {
            HumanPlayerControlSets[i].SlotStateSelect.SetItems(slotStates);
            HumanPlayerControlSets[i].SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
            HumanPlayerControlSets[i].PlayerIsReadyToggle.SetIsOn(false);
            Game.Instance.players[i].HumanPlayerRole = HumanPlayerRole.Normal;
            HumanPlayerControlSets[i].RoleSelect.SetItems(HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption);
            HumanPlayerControlSets[i].RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal]);
            HumanPlayerControlSets[i].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            HumanPlayerControlSets[i].PlayerHandicapSelect.SetSelectedItem(0);
            HumanPlayerControlSets[i].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();
            HumanPlayerControlSets[i].SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            HumanPlayerControlSets[i].PlayerIsReadyToggle.IsEnabled = false;
            HumanPlayerControlSets[i].PlayerIsReadyToggle.IsVisible = false;
            HumanPlayerControlSets[i].RoleSelect.IsEnabled = false;
            HumanPlayerControlSets[i].RoleSelect.IsVisible = false;
            HumanPlayerControlSets[i].PlayerColorSelect.IsEnabled = false;
            HumanPlayerControlSets[i].PlayerColorSelect.IsVisible = false;
            HumanPlayerControlSets[i].PlayerHandicapSelect.IsEnabled = false;
            HumanPlayerControlSets[i].PlayerHandicapSelect.IsVisible = false;
        }

        //AI 1
        if (Game.Instance.GameSettings.LastAI1Type.Count > 0 && AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI1Type[0]] != null)
            AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI1Type[0]]);
        // If nothing usable was saved (an empty list or a null dictionary entry), this falls back
        // to the first AI type.
        AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        // The saved list holds the primary type at [0] and a secondary at [1]. A secondary is
        // restored only with Vengeance enabled and at least two saved types; otherwise it is set
        // to null and the next call then picks the first item, so even the hidden control holds a
        // value.
        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] 
            && Game.Instance.GameSettings.LastAI1Type.Count>1 && AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI1Type[1]] != null)
            AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI1Type[1]]);
        else
            AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectedItem(null);
        AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        // Difficulty is restored by index, while colour and handicap are restored by value with a
        // first-item fallback.
        AIPlayerControlSets[0].PlayerAIDifficultySelect.SetSelectedItemByIndex(Game.Instance.GameSettings.LastAI1Difficulty);
        AIPlayerControlSets[0].PlayerColorSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI1Color);
        AIPlayerControlSets[0].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI1Handicap);
        AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();
        // Every AI control is editable only by the host; the secondary type also needs Vengeance,
        // because it is hidden without it.
        AIPlayerControlSets[0].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsVisible = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsEnabled = AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[0].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[0].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[0].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[0].HandleChangeToAIPlayer();

        //AI 2
        if (Game.Instance.GameSettings.LastAI2Type.Count > 0
            && AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI2Type[0]] != null)
            AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI2Type[0]]);
        // AI 2 mirrors the AI 1 block line for line, reading the LastAI2 settings instead, so a
        // change to one block normally needs the same change in the other.
        AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance]
            && Game.Instance.GameSettings.LastAI2Type.Count > 1
            && AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI2Type[1]] != null)
            AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)Game.Instance.GameSettings.LastAI2Type[1]]);
        else
            AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectedItem(null);
        AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        AIPlayerControlSets[1].PlayerAIDifficultySelect.SetSelectedItemByIndex(Game.Instance.GameSettings.LastAI2Difficulty);
        AIPlayerControlSets[1].PlayerColorSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI2Color);
        AIPlayerControlSets[1].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI2Handicap);
        AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();
        AIPlayerControlSets[1].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsVisible = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsEnabled = AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[1].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[1].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[1].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        AIPlayerControlSets[1].HandleChangeToAIPlayer();

        // Resetting the counter to -1 makes the next render rebuild the log even when the new
        // count equals the old one, e.g. 1 after the welcome line versus 1 left over from a
        // previous session.
        ChatMessages.Clear();
        numberOfChatMessagesAtLastRender = -1;
        ChatMessages.Add(Language.Current.GetValue("WelcomeLobby"));
        chatTextBox.SetText("");

        // Only the host may start the game.
        btnStartGame.IsEnabled = Game.Instance.IsGameHostNonSim;

        Game.Instance.QueryAllLobbyData();

        // The one-time welcome popup is for the host only; the seen flag is set and saved to disk
        // before the popup is shown.
        if (Game.Instance.IsGameHostNonSim
            && Game.Instance.GameSettings.CurrentProfile.GetShouldShowLobbyWelcomeMessage())
        {
            Game.Instance.GameSettings.CurrentProfile.HasSeenLobbyWelcomeMessage = true;
            Game.Instance.GameSettings.SaveToDisk();
            Popup.Instance.Show(Language.Current.GetValue("FirstTimeLobbyMessage"));
        }
    }

    /// <summary>
    /// Each frame, decides whether the lobby draws: it draws only while the game is in the lobby
    /// and LobbyOptions is itself due to be drawn, initialized, and initialized since it was last
    /// not drawn. The flag is written only when it differs from the wanted value.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if (Game.Instance == null || !Game.Instance.InLobby || Instance == null 
            || !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame || !LobbyOptions.Instance.HasInitialized || !LobbyOptions.Instance.HasInitializedSinceLastNonDraw) 
        {
            if (this.ShouldBeDrawnNextGUIFrame)
                this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            if (!this.ShouldBeDrawnNextGUIFrame)
                this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    /// <summary>
    /// Per-frame sync before drawing; it returns true in every case.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // The logo texture is applied on the first frame the logo has one; after that the label
        // already has a texture and the check skips it.
        if (headerLabel != null && headerLabel.GetTexture() == null && Game.gameLogo != null && Game.gameLogo.Texture != null)
            headerLabel.SetTexture(Game.gameLogo.Texture);

        // Ready toggles follow Player.IsReadyToStart, not the other way round, and a toggle is
        // only set when it differs from the player's flag.
        for (int i = 0; i < HumanPlayerControlSets.Count; i++)
        {
            LobbyHumanPlayerControlSet set=HumanPlayerControlSets[i];
            Player player = Game.Instance.players[i];
            if (set.PlayerIsReadyToggle.GetIsOn() != player.IsReadyToStart)
                set.PlayerIsReadyToggle.SetIsOn(player.IsReadyToStart);
        }

        for (int i = 0; i < AIPlayerControlSets.Count; i++)
            AIPlayerControlSets[i].UpdatePositionForPreRender();

        // Keeps the window pinned 10 pixels from the top and right edges using its current width,
        // so it follows screen resizes. E.g. a 1920-wide screen and a 400-wide window put its left
        // edge at 1510.
        SetPosition(Game.Instance.ActualWidth - (int)this.Bounds.width - 10, 10);

        // The log is rebuilt only when the count differs from the last build, and then the whole
        // text is rebuilt, one message per line.
        if (numberOfChatMessagesAtLastRender != ChatMessages.Count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < ChatMessages.Count; i++)
            {
                sb.AppendLine(ChatMessages[i]);
            }
            chatLogDisplay.SetText(sb.ToString());
            chatLogDisplay.ScrollToBottomOnNextDraw = true;
            numberOfChatMessagesAtLastRender = ChatMessages.Count;
        }

        return true;
    }

    /// <summary>
    /// Return sends the typed chat line; Escape leaves the lobby with the same steps as the Exit
    /// button. Every other key is ignored.
    /// </summary>
    public override void HandleKeyDown(KeyCode KeyCode, EventModifiers EventModifiers)
    {
        switch (KeyCode)
        {
            case KeyCode.Return:
                SendLobbyChatMessage();
                break;

            case KeyCode.Escape:
                Game.Instance.IsGameHostNonSim = false;
                Game.Instance.InLobby = false;
                LobbyOptions.Instance.SetAllAccessibilityToNormal();
                Game.Instance.ClearEntireGame(true, true);
                NetworkServerWrapper.Instance.ShutDown();
                NetworkClientWrapper.Instance.ShutDown();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Sends the text prefixed with the profile's player name and a colon, e.g. name Pilot and text
    /// hi give "Pilot: hi". Only an exactly empty box is skipped, leaving the box as it is;
    /// otherwise the box is cleared after sending.
    /// </summary>
    private void SendLobbyChatMessage()
    {
        string message = chatTextBox.GetText();
        if (message == "")
            return;
        Game.Instance.SendLobbyChat( Game.Instance.GameSettings.CurrentProfile.PlayerName + ": " + message);
        chatTextBox.SetText("");        
    }

    /// <summary>
    /// Host-only reset of readiness, called from UpdatePlayerDisplayFromData so any refreshed slot
    /// data makes players confirm again. It does nothing while the lobby is not being drawn or when
    /// at most one slot holds a human, so a host alone stays ready. E.g. a host plus one joined
    /// player counts 2, so both are cleared, the host included, and each change is sent with -1 as
    /// the second argument.
    /// </summary>
    public void ClearPlayerReadiness()
    {
        if (!ShouldBeDrawnNextGUIFrame ||!Game.Instance.IsGameHostNonSim)
            return;
        int humanPlayerCount = 0;
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type == PlayerType.Player)
                humanPlayerCount++;
        }
        if (humanPlayerCount <= 1)
            return;
        foreach (Player player in Game.Instance.players)
        {
            if (player.IsReadyToStart)
            {
                player.IsReadyToStart = false;
                Game.Instance.SendReadinessUpdate(player.Number, -1);
            }
        }
    }

    /// <summary>
    /// Checks before starting: each enabled expansion is tested for the local install and for every
    /// other human player. Every problem adds one line, and any line at all shows a single popup
    /// instead of starting.
    /// </summary>
    private void HandleClick_StartGame()
    {
        Game.Instance.PlaySound("TabChange");

        //Init the expansion error stuff
        string errorString = "";

        //iterate over all expansions, including the inactive ones
        for (Expansion ex = Expansion.None; (int)ex < 7; ex++)
        {
            //since we're just doing a simple code-level set/unset at this point in the lobby, we gotta skip over the inactive ones
            if (!Game.Instance.Options.EnabledExpansions[(int)ex])
                continue;

            // Any status other than TrialOnly or Available adds a not-installed line for this
            // expansion.
            ExpansionsStatus status = Game.GetExpansionStatus(ex);

            switch (status)
            {
                //these statuses are all fine and dandy, let's not console the user
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    break;
                //any other status will result in the game throwing one if we don't have it, so let's log it
                default:
                    // Lines are joined with newlines, so the first one has no leading newline.
                    if (errorString != "") errorString += "\n";
                    errorString += Language.Current.GetValue("Expansion" + ((int)ex) + "NameFull") +
                        Language.Current.GetValue("ExpansionStartNotInstalled");
                    break;
            }

            // Every other human player must have this expansion too; the local player and
            // non-human slots are skipped, and each player missing it adds a line ending in their
            // name.
            foreach (Player player in Game.Instance.players)
            {
                if (player.Number == Game.Instance.GetLocalPlayerNumber()
                    || player.Type != PlayerType.Player)
                    continue;

                if (!player.AvailableExpansions[(int)ex])
                {
                    if (errorString != "") errorString += "\n";
                    errorString += Language.Current.GetValue("Expansion" + ((int)ex) + "NameFull") +
                        Language.Current.GetValue("ExpansionStartOtherMissing") + player.Name;
                }
            }
        }
        // With any error the game does not start; the popup is modeless and the player must fix
        // the setup and press Start again.
        if (errorString != "")
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), errorString);
            return;
        }

        // Outside defender campaigns, a second planet controlled by the same player number asks
        // for confirmation, and confirming still starts the game through the cached hf delegate.
        if (!Game.Instance.Options.Campaign.IsDefender)
        {
            // Sized to cover every lobby slot, so planet.ControllingPlayer may be a human or AI
            // player number. Negative values mean no controller and are skipped.
            bool[] dupPlayerCheck = new bool[HumanPlayerControlSets.Count + AIPlayerControlSets.Count];
            // E.g. planets controlled by 0, 8, 0: the first 0 and the 8 are marked, and the second
            // 0 shows the popup.
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.ControllingPlayer < 0)
                    continue;
                if (dupPlayerCheck[planet.ControllingPlayer])
                {
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("MultipleHomesT") + "\n" +
                        Language.Current.GetValue("MultipleHomes1") + "\n\n" +
                        Language.Current.GetValue("MultipleHomes2") + Language.Current.GetValue("MultipleHomes3") + Language.Current.GetValue("MultipleHomes4") + Language.Current.GetValue("MultipleHomes5"),
                        hf ?? (hf = () =>
                        {
                            StartGame();
                        }));
                    return;
                    //at this point, we return to wait for the player to respond
                }
                else
                {
                    dupPlayerCheck[planet.ControllingPlayer] = true;
                }
            }
        }

        // Reached when no player number controls two planets, or in defender campaigns where the
        // check is skipped.
        StartGame();
    }

    /// <summary>
    /// Both the Start button path and the popup confirmation end here.
    /// </summary>
    public void StartGame()
    {
        Game.Instance.StartGameFromLobby();
    }

    /// <summary>
    /// Sets up a fresh game from turn 1. It selects the first planet the local player controls, or
    /// none if it controls none, hides windows, centres on friendly units and resets turn, cycle,
    /// zoom and game-over state. Unfreezing the game loop is the last step, after the run status,
    /// AI loop and network turn start are set.
    /// </summary>
    public void BeginGameFromLobby()
    {
        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber();
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet planet in planets)
        {
            if (planet.ControllingPlayer == localPlayerNumber)
            {
                Game.Instance.SetCurrentPlanet(planet);
                break;
            }
        }
        Game.Instance.HideAllWindows();
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        // Turn 1 is odd, so with the modulus 2 below the first processed turn is not a
        // full-statistics turn; turn 2 is.
        Game.Instance.Turn = 1;
        Game.Instance.ProcessingTurn = Game.Instance.Turn;
        Game.Instance.IsFullStatisticsAndColdStorageTurn = Game.Instance.ProcessingTurn % 2 == 0;  //change this number to mod by to do it every X turns instead of every 2

        // The cycle count restarts at zero and the cycles per turn go back to the configured base
        // value.
        Game.Instance.ProcessCycle = 0;
        Game.Instance.CurrentCyclesPerTurn = Game.Instance.Options.Performance.BaseCyclesPerTurn; //make sure this gets refreshed
        // The first call sets the starting scenic zoom, the second moves toward Mat.One at the
        // saved scenic zoom speed.
        Game.Instance.SetZoomWithSpeed(Game.Instance.StartingScenicZoom, true, true);
        Game.Instance.SetZoomWithSpeed(Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed);
        Game.Instance.SetIsGameOver(false);
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;

        Game.Instance.SetRunStatus(RunStatus.Running);

        // The AI loop is cleared with false here, where BeginGameAfterFullSync passes true; it is
        // then started and its queued commands are sent.
        AILoop.Instance.ClearAILoop(false);
        AILoop.Instance.EnsureAIRunning();
        AILoop.Instance.SendAllQueuedAICommands(true);

        Game.Instance.SendTurnStarting(Game.Instance.Turn);
        Game.Instance.ResetLatency();
        
        DatabaseContent.Update(1);
        DatabaseContent.Update(2);
        DatabaseContent.Update(3);
        DatabaseContent.Update(4);

        //finally, start the sim
        Game.Instance.FreezeGameLoop = false;
    }

    /// <summary>
    /// Start path after a full sync: Turn is kept and only ConsecutiveTurnCount is reset. The
    /// starting planet comes from four searches in order of preference, each run only if
    /// LocalCurrentPlanetNonSim is still null: the local home planet, a planet it controls, a
    /// planet holding any of its units, then a planet controlled by a teammate.
    /// </summary>
    public void BeginGameAfterFullSync()
    {
        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber();
        List<Planet> planets = Game.Instance.planets;
        // Holds the planet under test in each search; only the planet passed to SetCurrentPlanet
        // matters.
        Planet toStartWith;
        foreach (Planet planet in planets)
        {
            toStartWith = planet;
            if (toStartWith.PlayerHomePlanet == localPlayerNumber)
            {
                Game.Instance.SetCurrentPlanet(toStartWith);
                break;
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                toStartWith = planet;
                if (toStartWith.ControllingPlayer == localPlayerNumber)
                {
                    Game.Instance.SetCurrentPlanet(toStartWith);
                    break;
                }
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                toStartWith = planet;
                // PlayerUnits is indexed by the local player number, so that number must be a
                // valid index on every planet.
                if (toStartWith.PlayerUnits[localPlayerNumber].Units.Count > 0)
                {
                    Game.Instance.SetCurrentPlanet(toStartWith);
                    break;
                }
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                toStartWith = planet;
                if (Player.AreSameTeam(localPlayerNumber, toStartWith.ControllingPlayer))
                {
                    Game.Instance.SetCurrentPlanet(toStartWith);
                    break;
                }
            }
        }
        // Unlike BeginGameFromLobby, this path clears InLobby itself and does not hide windows or
        // reset Turn and ProcessCycle.
        Game.Instance.InLobby = false;
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        Game.Instance.SetZoomWithSpeed(Game.Instance.StartingScenicZoom, true, true);
        Game.Instance.SetZoomWithSpeed(Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed);
        Game.Instance.SetIsGameOver(false);
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;

        Game.Instance.ConsecutiveTurnCount = 0;
        Game.Instance.SetRunStatus(RunStatus.Running);
        // true here, versus false in BeginGameFromLobby.
        AILoop.Instance.ClearAILoop(true);
        AILoop.Instance.EnsureAIRunning();
        AILoop.Instance.SendAllQueuedAICommands(true);

        Game.Instance.SendTurnStarting(Game.Instance.Turn);
        Game.Instance.ResetLatency();
        
        DatabaseContent.Update(1);
        DatabaseContent.Update(2);
        DatabaseContent.Update(3);
        DatabaseContent.Update(4);

        //finally, start the sim
        Game.Instance.FreezeGameLoop = false;
    }

    /// <summary>
    /// Only human slots 0–7 have a ready toggle, so player numbers 8 and 9 change nothing. The
    /// player is looked up first, so the number must be a valid index into players either way.
    /// </summary>
    public void UpdatePlayerReadinessFromData(int PlayerNumber)
    {
        Player player = Game.Instance.players[PlayerNumber];
        if (PlayerNumber < 8)
        {
            LobbyHumanPlayerControlSet set = HumanPlayerControlSets[PlayerNumber];
            set.PlayerIsReadyToggle.SetIsOn(player.IsReadyToStart);
        }
    }

    /// <summary>
    /// Copies one player's lobby data into its row. Human rows get their slot state and which
    /// controls are visible and editable from the player's type: a joined human edits only their
    /// own row, an open slot shows only the slot selector, a reserved closed slot shows colour and
    /// handicap for the host to set, and a plain closed slot shows nothing more. AI rows copy
    /// colour, handicap, difficulty and types, then apply the hide flags.
    /// </summary>
    public void UpdatePlayerDisplayFromData(int PlayerNumber)
    {
        Player player = Game.Instance.players[PlayerNumber];
        if (PlayerNumber < 8)
        {
            LobbyHumanPlayerControlSet set = HumanPlayerControlSets[PlayerNumber];
            // Marks the player while its controls are set from its data; the flag is cleared at
            // the end of the method, after ClearPlayerReadiness.
            player.IsUpdatingFromData = true;
            set.RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)player.HumanPlayerRole]);
            set.RoleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            set.PlayerColorSelect.SetSelectedItem(player.Color);
            set.PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            set.PlayerHandicapSelect.SetSelectedItem(player.HandicapInteger);
            switch (player.Type)
            {
                case PlayerType.Player:
                    set.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
                    set.PlayerIsReadyToggle.IsVisible = true;
                    set.PlayerHandicapSelect.IsVisible = true;
                    set.RoleSelect.IsVisible = true;
                    set.PlayerColorSelect.IsVisible = true;
                    set.PlayerIsReadyToggle.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber();
                    set.PlayerHandicapSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber();
                    set.RoleSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber();
                    set.PlayerColorSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber();
                    // Slot 0 is the host's own slot, so its state selector stays locked; the host
                    // can change every other joined slot.
                    set.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim && PlayerNumber > 0;
                    break;
                case PlayerType.Open:
                    set.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
                    set.PlayerIsReadyToggle.IsVisible = false;
                    set.PlayerHandicapSelect.IsVisible = false;
                    set.RoleSelect.IsVisible = false;
                    set.PlayerColorSelect.IsVisible = false;
                    set.PlayerIsReadyToggle.IsEnabled = false;
                    set.PlayerHandicapSelect.IsEnabled = false;
                    set.RoleSelect.IsEnabled = false;
                    set.PlayerColorSelect.IsEnabled = false;
                    set.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    break;
                case PlayerType.Closed:
                    if (player.SlotIsReservedInLobby)
                    {
                        set.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Reserved);
                        set.PlayerIsReadyToggle.IsVisible = false;
                        set.PlayerHandicapSelect.IsVisible = true;
                        set.RoleSelect.IsVisible = false;
                        set.PlayerColorSelect.IsVisible = true;
                        set.PlayerIsReadyToggle.IsEnabled = false;
                        set.PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                        set.RoleSelect.IsEnabled = false;
                        set.PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                        set.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    }
                    else
                    {
                        set.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Closed);
                        set.PlayerIsReadyToggle.IsVisible = false;
                        set.PlayerHandicapSelect.IsVisible = false;
                        set.RoleSelect.IsVisible = false;
                        set.PlayerColorSelect.IsVisible = false;
                        set.PlayerIsReadyToggle.IsEnabled = false;
                        set.PlayerHandicapSelect.IsEnabled = false;
                        set.RoleSelect.IsEnabled = false;
                        set.PlayerColorSelect.IsEnabled = false;
                        set.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    }
                    break;
            }

            //you don't get to set a handicap if you're the Helper or the FreeAgent
            switch (player.HumanPlayerRole)
            {
                case HumanPlayerRole.HelperOnly:
                case HumanPlayerRole.FreeAgent:
                    // Runs after the type switch so it overrides the handicap visibility set
                    // there.
                    set.PlayerHandicapSelect.IsVisible=set.PlayerHandicapSelect.IsEnabled = false;
                    break;
            }
        }
        else
        {
            // AI rows start at player number 8, so 8 maps to index 0 and 9 to index 1.
            LobbyAIPlayerControlSet aiSet = AIPlayerControlSets[PlayerNumber - 8];
            player.IsUpdatingFromData = true;
            aiSet.PlayerColorSelect.SetSelectedItem(player.Color);
            aiSet.PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            aiSet.PlayerHandicapSelect.SetSelectedItem(player.HandicapInteger);
            aiSet.PlayerAIDifficultySelect.SetSelectedItem(player.AIDifficulty);
            // AITypes[0] is read without a count check, so every AI player must have at least one
            // type.
            aiSet.PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)player.AITypeData.AITypes[0]]);
            if (player.AITypeData.AITypes.Count > 1)
                aiSet.PlayerSecondaryAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)player.AITypeData.AITypes[1]]);
            else
                aiSet.PlayerSecondaryAITypeSelect.SetSelectedItem(null);
            // The host keeps the AI-type setting its preset gave; the hide flag only carries the
            // hidden case, so a locked one would read back as Normal.
            if (!Game.Instance.IsGameHostNonSim)
                aiSet.Accessibility_AIType = player.HideAITypeOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
            // Difficulty and handicap accessibility follow the hide flags on every machine, host
            // included.
            aiSet.Accessibility_AIDifficulty = player.HideAIDifficultyOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
            aiSet.Accessibility_AIHandicap = player.HideHandicapOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
            // Both type selectors lock together when the type accessibility is not Normal, and
            // only the host can edit any AI control.
            aiSet.PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim && aiSet.Accessibility_AIType == LobbySettingAccessibility.Normal;
            aiSet.PlayerSecondaryAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim && aiSet.Accessibility_AIType == LobbySettingAccessibility.Normal;
            aiSet.PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            aiSet.PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            aiSet.PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        }
        // Any refresh while the lobby is shown clears readiness; ClearPlayerReadiness itself
        // returns early on non-hosts.
        if (this.ShouldBeDrawnNextGUIFrame)
            ClearPlayerReadiness();
        player.IsUpdatingFromData = false;
    }

    /// <summary>
    /// Rechecks every human row after the enabled expansions may have changed. A role no longer
    /// offered falls back to Normal, and then a slot that was not Open is reopened and its player
    /// reset to Open with the Normal role. Both option lists are rebuilt keeping the current
    /// choices where possible, then each slot is written back to its Player, sent over the network
    /// and redrawn.
    /// </summary>
    public void DoEnabledExpansionsPossiblyChangedLogic()
    {
        for (int i = 0; i < HumanPlayerControlSets.Count; i++)
        {
            LobbyHumanPlayerControlSet set = HumanPlayerControlSets[i];
            if (!HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption.Contains(set.RoleSelect.GetSelectedItem()))
            {
                set.RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal]);
                if (set.SlotStateSelect.GetSelectedItem() != LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open)
                {
                    Player player = Game.Instance.players[set.PlayerNumber];
                    player.SlotIsReservedInLobby = false;
                    player.Type = PlayerType.Open;
                    player.HumanPlayerRole = HumanPlayerRole.Normal;
                    set.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
                }
            }
            // The current choice is saved before SetItems so it can be selected again; if it is
            // not in the new list, the fallback picks the first item.
            HumanPlayerRoleData hprd = set.RoleSelect.GetSelectedItem();
            set.RoleSelect.SetItems(HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption);
            set.RoleSelect.SetSelectedItem(hprd);
            set.RoleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Same save-and-restore as the role list, so a Reserved state not offered in the list
            // without AncientShadows falls back to the first item.
            LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState lhpss = set.SlotStateSelect.GetSelectedItem();
            if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
                set.SlotStateSelect.SetItems(LobbyHumanPlayerControlSet.SlotStateListWithout4thExpansion);
            else
                set.SlotStateSelect.SetItems(LobbyHumanPlayerControlSet.SlotStateListWith4thExpansion);
            set.SlotStateSelect.SetSelectedItem(lhpss);
            set.SlotStateSelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Pushes the control state into the Player and over the network before redrawing the
            // row from that data.
            set.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
            UpdatePlayerDisplayFromData(set.PlayerNumber);
        }
    }
}
