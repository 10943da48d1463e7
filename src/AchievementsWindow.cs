/*
 * Shows one shared window with two tabs: the current profile's best result per map, and every
 * displayable achievement with its completion state. SubclassInit builds the tab buttons and both
 * grids with their header rows once. It records each tab's controls in tabSpecificControls so a
 * whole tab can be hidden or shown together. Show and the tab buttons both go through
 * HideAllTabSpecificElements and then ShowElementsForTab, which clears and refills the chosen
 * tab's grid from the profile, so rows match the profile at that moment.
 */
using System;
using System.Collections.Generic;

public class AchievementsWindow : AbstractZenmevelWindow {
  public static AchievementsWindow Instance = new AchievementsWindow();

  /// <summary>
  /// These values are used as indexes into tabButtons and as the loop range in SubclassInit, so
  /// Length must stay last and equal the number of real tabs; a new tab goes before it.
  /// </summary>
  public enum AchievementsWindowTab {
    AllTimeHighScores = 0,
    Achievements = 1,
    Length = 2
  }

  /// <summary>
  /// Display data for one achievement row, built fresh each time the achievements grid is filled
  /// and sorted by CompareAchievementStatus before rows are added.
  /// </summary>
  public class AchievementStatus {
    public AchievementLevel Level;
    public GameImage Icon;
    public string Name;
    public string OrderName;
    public string Description;
    public bool Complete;
    public bool SteamComplete;
    public DateTime CompletionDate;

    private static GameImage BronzeOff = null;
    private static GameImage BronzeOn = null;
    private static GameImage SilverOff = null;
    private static GameImage SilverOn = null;
    private static GameImage GoldOff = null;
    private static GameImage GoldOn = null;

    public AchievementStatus(AchievementLevel Level, string Name, string Description, string OrderName, bool Complete, DateTime CompletionDate, bool SteamComplete) {
      this.Level = Level;
      this.Name = Name;
      this.Description = Description;
      this.OrderName = OrderName;
      this.Complete = Complete;
      this.CompletionDate = CompletionDate;
      this.SteamComplete = SteamComplete;

      // Only BronzeOff is tested, but all six shared images are set together in this block, so the
      // first construction loads them and later ones reuse them.
      if (BronzeOff == null) {
        BronzeOff = LoadIcon("Achievements/Bronze32Off");
        BronzeOn = LoadIcon("Achievements/Bronze32On");
        SilverOff = LoadIcon("Achievements/Silver32Off");
        SilverOn = LoadIcon("Achievements/Silver32On");
        GoldOff = LoadIcon("Achievements/Gold32Off");
        GoldOn = LoadIcon("Achievements/Gold32On");
      }

      // Silver and Gold get their own images, and every other level falls to the bronze pair. The
      // On image marks a completed achievement and the Off image an incomplete one.
      switch (this.Level) {
        case AchievementLevel.Silver:
          Icon = this.Complete ? SilverOn : SilverOff;
          break;
        case AchievementLevel.Gold:
          Icon = this.Complete ? GoldOn : GoldOff;
          break;
        default:
          Icon = this.Complete ? BronzeOn : BronzeOff;
          break;
      }
    }

    private static GameImage LoadIcon(string Path) {
      return Game.Instance.LoadImage(Path, true, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);
    }
  }

  private const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;
  private const int GRID_HEIGHT = 500;
  private const AchievementsWindowTab DEFAULT_TAB = AchievementsWindowTab.AllTimeHighScores;

  private AchievementsWindowTab currentTab = DEFAULT_TAB;
  private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)AchievementsWindowTab.Length];
  /// <summary>
  /// Maps each tab to the controls that belong only to it. Controls not listed here, such as the
  /// tab buttons and the close button, are untouched by hiding and stay visible on either tab.
  /// </summary>
  private Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>>();
  private AchievementsWindowTab tabCurrentlyAddingControlsTo = DEFAULT_TAB;
  private ZenmevelGrid allTimeHighScoreGrid = null;
  private ZenmevelGrid achievementsGrid = null;
  private ZenmevelLabel achievementsSummaryLabel = null;
  private ZenmevelButton closeButton = null;

  private AchievementsWindow()
    : base(WindowOrderTier.Bottom) {
    AllowsDragging = false;
    SuppressesGameHUD = true;
  }

  protected override void SubclassReinitializeForNewGame() {
  }

  /// <summary>
  /// Restyles the old and new tab buttons, hides every tab's controls, closes any open dropdown or
  /// text box, then shows and repopulates the new tab. IsForPreShow forces all of this even when
  /// NewTab is already current.
  /// </summary>
  private void SwitchToTab(AchievementsWindowTab NewTab, bool IsForPreShow) {
    if (currentTab == NewTab && !IsForPreShow)
      return;

    // The previous button is reset before currentTab is overwritten; otherwise its highlight would
    // remain and two tabs would look selected.
    tabButtons[(int)currentTab].RevertTextColorToDefault();
    tabButtons[(int)currentTab].Style = null;
    currentTab = NewTab;
    tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
    tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];
    HideAllTabSpecificElements();
    ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
    ShowElementsForTab(currentTab);
  }

  /// <summary>
  /// Must run for a tab before AddControlToCurrentTab, which indexes the dictionary directly and
  /// would throw KeyNotFoundException for a tab with no list. A repeat call for the same tab keeps
  /// the existing list. Each call also starts a new alternate content block within the unioned area
  /// opened in SubclassInit.
  /// </summary>
  private void StartAddingControlsToTab(AchievementsWindowTab Tab) {
    tabCurrentlyAddingControlsTo = Tab;
    if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
      tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
    StartNewAlternateContentForUnionedArea();
  }

  private void AddControlToCurrentTab(AbstractZenmevelControl Control) {
    tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
  }

  private void HideAllTabSpecificElements() {
    foreach (KeyValuePair<AchievementsWindowTab, List<AbstractZenmevelControl>> pair in tabSpecificControls) {
      foreach (AbstractZenmevelControl control in pair.Value)
        control.IsVisible = false;
    }
  }

  /// <summary>
  /// The dictionary lookup throws KeyNotFoundException unless SubclassInit has registered controls
  /// for Tab; both tabs get a list there. The tab's grid is then rebuilt, so each visit reloads
  /// data from the profile.
  /// </summary>
  private void ShowElementsForTab(AchievementsWindowTab Tab) {
    foreach (AbstractZenmevelControl control in tabSpecificControls[Tab])
      control.IsVisible = true;

    if (Tab == AchievementsWindowTab.Achievements)
      PopulateAchievementsGrid();
    else if (Tab == AchievementsWindowTab.AllTimeHighScores)
      PopulateHighScoresGrid();
  }

  protected override void SubclassInit() {
    BeginRow();
    for (AchievementsWindowTab tab = AchievementsWindowTab.AllTimeHighScores; tab < AchievementsWindowTab.Length; tab++) {
      // A for loop has one shared loop variable, so without this per-iteration copy every lambda
      // would see the final value, Length, and SwitchToTab would index past the end of tabButtons.
      AchievementsWindowTab tabForDelegate = tab;
      tabButtons[(int)tab] = AddButton(120, 26, Language.Current.GetValue("AchievementsWindowTab_" + tab.ToString()), () => {
        SwitchToTab(tabForDelegate, false);
      });
    }
    EndRow();
    EndLayoutHorizontalSectionAndStartAnother();
    BeginUnionedArea();

    StartAddingControlsToTab(AchievementsWindowTab.Achievements);
    int completeColumnWidth = 102;
    int iconColumnWidth = 36;
    int nameColumnWidth = 250;
    int descriptionColumnWidth = 400;
    // Column widths plus a gap of 2 between neighbours: 102+2+36+2+250+2+400 = 794, or 794+104 =
    // 898 when SteamworksController.IsRunning adds a second 102-wide column. The high-score grid
    // reuses this width.
    int gridWidth = completeColumnWidth + 2 + (SteamworksController.IsRunning ? completeColumnWidth + 2 : 0) + iconColumnWidth + 2 + nameColumnWidth + 2 + descriptionColumnWidth;

    achievementsGrid = AddZenmevelGrid(gridWidth, GRID_HEIGHT);
    AddControlToCurrentTab(achievementsGrid);
    achievementsGrid.OverallSizeShrinkageHack = 0.54f;
    ZenmevelGridRow headerRow = achievementsGrid.AddRow();
    headerRow.MinimumHeight = 20;
    headerRow.MaximumHeight = 60;
    AddAchievementsGridColumn(headerRow, Language.Current.GetValue("Achievements_Complete"), completeColumnWidth, true);
    // This header and the matching cell in PopulateAchievementsGrid are both gated on
    // SteamworksController.IsRunning; if the two checks disagreed, every later cell would fall
    // under the wrong header.
    if (SteamworksController.IsRunning)
      AddAchievementsGridColumn(headerRow, Language.Current.GetValue("Achievements_Steam"), completeColumnWidth, true);
    AddAchievementsGridColumn(headerRow, "", iconColumnWidth, false);
    AddAchievementsGridColumn(headerRow, Language.Current.GetValue("Achievements_Name"), nameColumnWidth, true);
    AddAchievementsGridColumn(headerRow, Language.Current.GetValue("Achievements_Description"), descriptionColumnWidth, true);

    achievementsSummaryLabel = AddLabel(550, 20, "");
    AddControlToCurrentTab(achievementsSummaryLabel);

    StartAddingControlsToTab(AchievementsWindowTab.AllTimeHighScores);
    // Header order must match the order of AddCell calls in PopulateHighScoresGrid: there are 21
    // headers here and 21 cells per row there. Adding, removing or moving a column means changing
    // both places together.
    List<string> columnKeys = new List<string>() {
      "HighScores_Players",
      "HighScores_AdjustedScore",
      "HighScores_Result",
      "HighScores_MapSeed",
      "HighScores_ScoreOverTime",
      "HighScores_PlayerScore",
      "HighScores_TeamScore",
      "HighScores_GameTime",
      "HighScores_PlayerKillToLoss",
      "HighScores_TeamKillToLoss",
      Language.AI1,
      Language.AI2,
      "HighScores_HandicapDiff",
      "HighScores_Cheats",
      "HighScores_PlayerKills",
      "HighScores_PlayerMostBuilt",
      "HighScores_AvailableShips",
      "HighScores_DisabledShips",
      "HighScores_AIModifiers",
      "HighScores_AIMinorFactions",
      "HighScores_Expansions"
    };

    allTimeHighScoreGrid = AddZenmevelGrid(gridWidth, GRID_HEIGHT);
    AddControlToCurrentTab(allTimeHighScoreGrid);
    headerRow = allTimeHighScoreGrid.AddRow();
    headerRow.MinimumHeight = 20;
    headerRow.MaximumHeight = 60;
    foreach (string columnKey in columnKeys)
      AddHighScoreGridColumn(headerRow, columnKey);

    // This button is never passed to AddControlToCurrentTab, so HideAllTabSpecificElements leaves
    // it visible on both tabs.
    closeButton = AddButton(200, 26, Language.Current.GetValue("OK"), () => {
      ShouldBeDrawnNextGUIFrame = false;
    });

    SetFromControls();
  }

  protected override void SubclassPreShow() {
    // Pins the button to the bottom-right corner by aligning its right and bottom edges with the
    // window's width and height.
    closeButton.childBounds.y = Bounds.height - closeButton.childBounds.height;
    closeButton.childBounds.x = Bounds.width - closeButton.childBounds.width;
    CenterWindow();
  }

  protected override bool SubclassPreRender() {
    CenterWindow();
    return true;
  }

  /// <summary>
  /// The call is ignored while the window is already showing. PreShow runs first if the window has
  /// not been initialized; then Tab becomes current and its grid is refilled.
  /// </summary>
  public void Show(AchievementsWindowTab Tab) {
    if (ShouldBeDrawnNextGUIFrame)
      return;

    if (!HasInitialized)
      PreShow();
    ShouldBeDrawnNextGUIFrame = true;
    currentTab = Tab;
    HideAllTabSpecificElements();
    ShowElementsForTab(currentTab);
  }

  /// <summary>
  /// The column definition always goes to achievementsGrid, whatever grid HeaderRow belongs to, so
  /// this method suits only the achievements header row. Minimum and maximum width are both Width,
  /// which fixes the column at that size.
  /// </summary>
  private void AddAchievementsGridColumn(ZenmevelGridRow HeaderRow, string HeaderText, int Width, bool IsHighlighted) {
    ZenmevelGridCell cell = HeaderRow.AddCell(HeaderText, true);
    if (IsHighlighted) {
      cell.ForegroundColor = ColorMath.LightYellow;
      cell.BackgroundColor = UnityEngine.Color.black;
    }
    ZenmevelGridColumnDefinition column = achievementsGrid.AddColumn();
    column.MinimumWidth = Width;
    column.MaximumWidth = Width;
  }

  private void AddHighScoreGridColumn(ZenmevelGridRow HeaderRow, string ColumnHeadLabelLocaKey) {
    // When the lookup yields an empty string, the key itself becomes the header text instead of a
    // blank title.
    string headerText = Language.Current.GetValueIfExists(ColumnHeadLabelLocaKey);
    if (headerText == "")
      headerText = ColumnHeadLabelLocaKey;
    ZenmevelGridCell cell = HeaderRow.AddCell(headerText, true);
    cell.ForegroundColor = ColorMath.LightYellow;
    cell.BackgroundColor = UnityEngine.Color.black;
    // Unlike the achievement columns, these flex between 20 and 175 wide. The column is added to
    // the row's own table.
    ZenmevelGridColumnDefinition column = HeaderRow.Table.AddColumn();
    column.MinimumWidth = 20;
    column.MaximumWidth = 175;
  }

  private void PopulateHighScoresGrid() {
    // Starts clearing at row 1, past the header row that SubclassInit added first, and new result
    // rows are then appended.
    allTimeHighScoreGrid.ClearRowCellContents(1, true);

    List<PlayerGameResult> results = new List<PlayerGameResult>();
    PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
    // With no current profile, no rows are added and only the header remains.
    if (profile != null) {
      foreach (PlayerGameResult result in profile.BestMapResults.Values)
        results.Add(result);
    }

    // Highest AdjustedScore comes first. Ties go to the lower PScoreOverTime, then the shorter
    // TotalGameTime, then the higher TotalPlayerScore. Example: two results both at 5,000 with
    // PScoreOverTime 90 and 120 sort with 90 first.
    results.Sort((PlayerGameResult s1, PlayerGameResult s2) => {
      int comparison = s2.AdjustedScore.CompareTo(s1.AdjustedScore);
      if (comparison == 0)
        comparison = s1.PScoreOverTime.CompareTo(s2.PScoreOverTime);
      if (comparison == 0)
        comparison = s1.TotalGameTime.CompareTo(s2.TotalGameTime);
      if (comparison == 0)
        comparison = s2.TotalPlayerScore.CompareTo(s1.TotalPlayerScore);
      return comparison;
    });

    foreach (PlayerGameResult result in results) {
      ZenmevelGridRow row = allTimeHighScoreGrid.AddRow();
      row.MinimumHeight = 20;
      row.MaximumHeight = 200;

      row.AddCell(result.PlayerNames, false);
      row.AddCell(result.AdjustedScore.ToString("#,##0"), false);

      string resultText;
      // An unfinished game shows as incomplete in light yellow. A finished one shows as a win in
      // light green or as a loss in red.
      if (!result.IsGameOver)
        resultText = Language.Current.GetValue("HighScores_Incomplete");
      else if (result.IsVictory)
        resultText = Language.Current.GetValue("HighScores_Win");
      else
        resultText = Language.Current.GetValue("HighScores_Loss");
      ZenmevelGridCell cell = row.AddCell(resultText, false);
      cell.ForegroundColor = result.IsGameOver ? (result.IsVictory ? ColorMath.LightGreen : ColorMath.Red) : ColorMath.LightYellow;

      row.AddCell(result.MapSeed.ToString(), false);
      row.AddCell(result.PScoreOverTime.ToString("#,##0"), false);
      row.AddCell(result.TotalPlayerScore.ToString("#,##0"), false);
      row.AddCell(result.TotalTeamScore.ToString("#,##0"), false);
      row.AddCell(Configuration.ToTimespanString(result.TotalGameTime), false);

      // Only ratios above 100, such as 150 shown as "150%", turn light green; exactly 100 stays
      // orange.
      cell = row.AddCell(result.PlayerKillToLossRatio.ToString("#,##0") + "%", false);
      cell.ForegroundColor = result.PlayerKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange;
      cell = row.AddCell(result.TeamKillToLossRatio.ToString("#,##0") + "%", false);
      cell.ForegroundColor = result.TeamKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange;

      // Difficulty is rounded to two places and trailing zeros are dropped, so 6.456 shows as 6.46
      // and 7.0 as 7.
      row.AddCell(Language.CurrentAITypes.GetValue(result.AIType1.ToString()) + " (" + Math.Round(result.AIDifficulty1.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue("AIDifficulty"), false);
      row.AddCell(Language.CurrentAITypes.GetValue(result.AIType2.ToString()) + " (" + Math.Round(result.AIDifficulty2.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue("AIDifficulty"), false);
      row.AddCell(Math.Round(result.HandicapDiff.ToDoubleNonSim(), 2).ToString("#,##0.##"), false);
      row.AddCell(result.Options.HasUsedCheats ? Language.Yes : Language.No, false);
      row.AddCell(result.TotalPlayerKills.ToString("#,##0"), false);

      string mostBuiltText = "";
      // When the ship table has no short-name entry for this ship, the cell is left empty rather
      // than showing the count alone.
      string mostBuiltKey = result.MostBuiltPlayerShip + "_Short";
      if (Language.CurrentShips.Contains(mostBuiltKey))
        mostBuiltText = Language.CurrentShips.GetValue(mostBuiltKey) + " (" + result.MostBuiltPlayerShipCount.ToString("#,##0") + ")";
      row.AddCell(mostBuiltText, false);

      string availableShipsText = "???";
      switch (result.Options.AvailableShips) {
        case ShipDifficulty.Normal:
          availableShipsText = Language.Current.GetValue("TNormalShips");
          break;
        case ShipDifficulty.Simple:
          availableShipsText = Language.Current.GetValue("TSimpleShips");
          break;
        case ShipDifficulty.Complex:
          availableShipsText = Language.Current.GetValue("TComplexShips");
          break;
      }
      row.AddCell(availableShipsText, false);
      row.AddCell(result.Options.GetDisabledShipTypesString(), false);

      string aiModifiersText = "";
      // AIMods is indexed by modifier position, and each true entry adds
      // AIModifierData.Dictionary[i].Name. For example, true at 0 and 2 gives the two names joined
      // by ", ".
      for (int i = 0; i < result.Options.AIMods.Length; i++) {
        if (!result.Options.AIMods[i])
          continue;
        if (aiModifiersText != "")
          aiModifiersText += ", ";
        aiModifiersText += AIModifierData.Dictionary[i].Name;
      }
      row.AddCell(aiModifiersText, false);

      string minorFactionsText = "";
      // Entries above zero are listed by the localized name of (AIMinorFaction)i. The intensity is
      // appended only for factions whose MaximumIntensity exceeds 1, so intensity 2 gives "Name 2"
      // and a faction capped at 1 shows its name alone.
      for (int i = 0; i < result.Options.AIMinorFactions.Length; i++) {
        if (!(result.Options.AIMinorFactions[i] > 0))
          continue;
        if (minorFactionsText != "")
          minorFactionsText += ", ";
        minorFactionsText += Language.CurrentMinorFactions.GetValue(((AIMinorFaction)i).ToString());
        if (AIMinorFactionData.Dictionary[i].MaximumIntensity > 1)
          minorFactionsText += " " + result.Options.AIMinorFactions[i];
      }
      row.AddCell(minorFactionsText, false);
      row.AddCell(result.Options.GetExpansionsString(), false);
    }
  }

  private void PopulateAchievementsGrid() {
    achievementsGrid.ClearRowCellContents(1, true);
    PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;

    int completedCount = 0;
    int totalCount = 0;
    int goldCompleted = 0;
    int goldTotal = 0;
    int silverCompleted = 0;
    int silverTotal = 0;
    int bronzeCompleted = 0;
    int bronzeTotal = 0;
    List<AchievementStatus> statuses = new List<AchievementStatus>();

    // Walks AchievementType values 0 through 322 by cast. It skips values missing from
    // Achievement.Achievements and achievements not marked for display; only the rest count toward
    // the totals.
    for (int i = 0; i < 323; i++) {
      AchievementType type = (AchievementType)i;
      if (!Achievement.Achievements.ContainsKey(type))
        continue;
      Achievement achievement = Achievement.Achievements[type];
      if (!achievement.IsToBeDisplayed)
        continue;

      bool isComplete = false;
      bool isSteamComplete = false;
      if (profile != null) {
        if (profile.CompletedAchievements.ContainsKey(achievement.Type)) {
          isComplete = true;
          completedCount++;
        }
        if (profile.CompletedAchievementsSteam.ContainsKey(achievement.Type))
          isSteamComplete = true;
      }
      // profile is read here only when isComplete is true, which requires a non-null profile.
      // Incomplete rows receive DateTime.Now, but the date cell is empty when Complete is false,
      // so that date does not appear.
      statuses.Add(new AchievementStatus(achievement.Level, achievement.Name, achievement.Description, achievement.OrderName, isComplete, isComplete ? profile.CompletedAchievements[achievement.Type] : DateTime.Now, isSteamComplete));
      totalCount++;

      switch (achievement.Level) {
        case AchievementLevel.Gold:
          goldTotal++;
          if (isComplete)
            goldCompleted++;
          break;
        case AchievementLevel.Silver:
          silverTotal++;
          if (isComplete)
            silverCompleted++;
          break;
        default:
          bronzeTotal++;
          if (isComplete)
            bronzeCompleted++;
          break;
      }
    }

    // Example with 5/20 bronze, 4/18 silver and 3/12 gold: the label shows 12/50 overall, then
    // each pair in bronze, silver, gold order with its localized word.
    achievementsSummaryLabel.SetText(Language.Current.GetValue("Achievements_Header") + " (" +
      completedCount + "/" + totalCount + " " + Language.Current.GetValue("Achievements_Header_Total") + ", " +
      bronzeCompleted + "/" + bronzeTotal + " " + Language.Current.GetValue("Achievements_Header_Bronze") + ", " +
      silverCompleted + "/" + silverTotal + " " + Language.Current.GetValue("Achievements_Header_Silver") + ", " +
      goldCompleted + "/" + goldTotal + " " + Language.Current.GetValue("Achievements_Header_Gold") + ")");

    statuses.Sort(CompareAchievementStatus);

    foreach (AchievementStatus status in statuses) {
      ZenmevelGridRow row = achievementsGrid.AddRow();
      row.MinimumHeight = 20;
      row.MaximumHeight = 200;

      ZenmevelGridCell cell = row.AddCell(status.Complete ? status.CompletionDate.ToShortDateString() : "", false);
      if (status.Complete)
        cell.ForegroundColor = ColorMath.LightGreen;
      if (SteamworksController.IsRunning)
        row.AddCell(status.SteamComplete ? Language.Yes : "", true);
      row.AddCell(status.Icon);
      cell = row.AddCell(status.Name, false);
      if (status.Complete)
        cell.ForegroundColor = ColorMath.LightGreen;
      cell = row.AddCell(status.Description, false);
      if (status.Complete)
        cell.ForegroundColor = ColorMath.LightGreen;
    }
  }

  /// <summary>
  /// Orders rows by OrderName string comparison, so on-screen order does not follow AchievementType
  /// values. Level only breaks ties, and the lower enum value comes first.
  /// </summary>
  private static int CompareAchievementStatus(AchievementStatus First, AchievementStatus Second) {
    int comparison = First.OrderName.CompareTo(Second.OrderName);
    if (comparison == 0)
      comparison = First.Level.CompareTo(Second.Level);
    return comparison;
  }
}
