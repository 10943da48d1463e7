/*
 * Builds and shows the in-game alert list: once per game second, PerformPreGUILogic clears
 * Game.Instance.incomingWaveInfo and refills it with timers, hero prompts, per-planet threats,
 * inbound waves and entries that other subsystems append. SubclassPreRender then sizes the button
 * set to the widest message it has seen over the last twelve game seconds, caps the visible rows,
 * hands it the same list and anchors the window below ResourceWindow. Each row is an
 * IncomingWaveInfo. A click runs its ClickDelegate or focuses its Planet, and a mouseover runs its
 * MouseoverDelegate and can open a unit detail window. SubclassPreRender reads
 * Game.Instance.incomingWaveInfo without a null check, so it depends on PerformPreGUILogic having
 * created that list first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AlertsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance. The constructor is private, so no other instance can be created
    /// outside this class.
    /// </summary>
    public static AlertsWindow Instance = new AlertsWindow();

    /// <summary>
    /// Row colours, one per alert category. Each is passed as the last colour argument of an
    /// IncomingWaveInfo, so related alerts share a colour wherever they come from.
    /// </summary>
    public static Color GENERAL_LOW_PRIORITY_MESSAGE = ColorMath.LightestGray;
    public static Color HARMLESS_TEXT_MESSAGE = ColorMath.LightGreen;
    public static Color THREATENING_ENEMY_SHIPS_GLOBAL = ColorMath.LightViolet;
    public static Color ALLIED_ENEMY_SHIPS_GLOBAL = ColorMath.LightSkyBlue;
    public static Color HOME_COMMAND_STATION_ATTACKED = ColorMath.Red;
    public static Color OTHER_COMMAND_STATION_ATTACKED = ColorMath.LightRed;
    public static Color PRESENCE_ALERTS = ColorMath.IndianRed;
    public static Color WARP_ME = ColorMath.Orange;
    public static Color WARP_ALLY_OR_NEUTRAL = ColorMath.Yellow;
    public static Color INSTA_KILLS = ColorMath.OrangeRed;

    /// <summary>
    /// Stays null until SubclassInit runs. SubclassPreRender uses it without a check, so
    /// initialisation has to happen before any render.
    /// </summary>
    private ZenmevelButtonSet<IncomingWaveInfo> buttonSet = null;
    /// <summary>
    /// Holds the widths computed on the last twelve distinct game seconds, newest at index 0.
    /// SubclassPreRender uses the largest of them so the window does not shrink the moment a long
    /// message goes away.
    /// </summary>
    private int[] lastMaxWidths = new int[12];
    /// <summary>
    /// Game second at which lastMaxWidths last shifted. This limits the shift to once per game
    /// second however many frames are drawn.
    /// </summary>
    private int lastMaxWidthGameSecond = 0;
    /// <summary>
    /// Sits in the bottom window tier and cannot be dragged, because SubclassPreRender sets the
    /// position on every render.
    /// </summary>
    private AlertsWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
    /// <summary>
    /// Nothing to reset here, since the alert list is kept on Game.Instance rather than in this
    /// window.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        // The click handler first tries the row's ClickDelegate and otherwise focuses the row's
        // Planet. Left and right clicks differ only in the third SetPlanet argument (true for
        // left, false for right). Rows with neither a delegate nor a planet do nothing when
        // clicked. The display delegate turns each row into its text, font and colour.
        this.buttonSet = this.AddButtonSet<IncomingWaveInfo>( 300, 200, 16, null, delegate( IncomingWaveInfo ClickedItem, bool IsDoubleClick )
            {
                // The button set can outlive a running game, so clicks are ignored when there is
                // no game or no list.
                if ( Game.Instance == null || Game.Instance.incomingWaveInfo == null )
                    return;

                if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left )
                {
                    if ( ClickedItem.ClickDelegate != null )
                        ClickedItem.ClickDelegate();
                    else if ( ClickedItem.Planet != null )
                        Game.Instance.SetPlanet( ClickedItem.Planet, false, true );
                }
                else if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right )
                {
                    if ( ClickedItem.ClickDelegate != null )
                        ClickedItem.ClickDelegate();
                    else if ( ClickedItem.Planet != null )
                        Game.Instance.SetPlanet( ClickedItem.Planet, false, false );
                }
            }, delegate( IncomingWaveInfo ItemToDisplay ) {
                // Takes a content object from GetNextFree each time an item is displayed, instead
                // of keeping one per row.
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                content.Text = ItemToDisplay.Message;
                content.TextFont = ItemToDisplay.MessageFont;
                content.TextMainColor = ItemToDisplay.MessageColor;
                return content;
            } );

        // On hover, the row's own MouseoverDelegate runs first; the hacking and superterminal rows
        // use it to add a strength tooltip line. Rows that carry a single-fleet ship type then
        // also open the buy-type detail window for that prototype.
        this.buttonSet.SetItemMouseoverDelegate( delegate( IncomingWaveInfo Item )
        {
            if ( Item.MouseoverDelegate != null )
                Item.MouseoverDelegate();

            // ForegroundObjectType.None marks rows with no unit to describe, which ends the hover
            // handling here.
            if ( Item.WaveSingleFleetShipType == ForegroundObjectType.None )
                return;

            // The enum value is used directly as an index into FgPrototypes.
            BuyTypeDetailWindow.Instance.Show( DatabaseContent.FgPrototypes[(int) Item.WaveSingleFleetShipType].UnitData, true );
        } );

        this.buttonSet.AlwaysShowScrollbar = false;
        this.buttonSet.CenterTextHorizontally = false;
        // Every row uses the same skin style, customStyles[1], whatever the item is.
        this.buttonSet.SetGetGUIStyleForItemDelegate( delegate( IncomingWaveInfo ForSellItem )
        {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
        } );
        SetFromControls();
    }

    /// <summary>
    /// Runs before each GUI frame. It decides visibility, and at most once per game second it
    /// rebuilds the whole alert list in a fixed order. That order is the order rows appear in,
    /// before the button set sees them.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        // No alerts while in the lobby, while exporting the unit chart, at game start, or while a
        // HUD-suppressing window is open. The list is also left untouched in these cases.
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        // Hidden only when galaxy view and the hide-all-windows key bind are both active.
        // Otherwise visibility is decided again at the end, from whether the list has any rows.
        this.ShouldBeDrawnNextGUIFrame = !(Game.Instance.ShowGalaxyView && Game.Instance.ActiveKeyBinds[(int)KeyBind.UIToggleVisibilityOfAllWindows]);
        if ( this.ShouldBeDrawnNextGUIFrame )
        {
            // Read once so the whole rebuild sees one value. Many sections below skip themselves
            // in galaxy view, but per-planet threats, waves and subsystem alerts still show there.
            bool showGalaxyView = Game.Instance.ShowGalaxyView;
            // Created lazily, so later code and SubclassPreRender can assume a non-null list.
            if ( Game.Instance.incomingWaveInfo == null ) Game.Instance.incomingWaveInfo = new List<IncomingWaveInfo>();
            // Rebuilds only when the game second has advanced. For example, with
            // LastWaveInfoGameSecond 119 and GameSecond 120, the list is rebuilt once and the
            // marker set to 120; every other frame in second 120 keeps that same list.
            if ( Game.Instance.LastWaveInfoGameSecond < Game.Instance.GameSecond )
            {
                Game.Instance.LastWaveInfoGameSecond = Game.Instance.GameSecond;


                // Cleared first, so the list holds only alerts from this rebuild and entries never
                // pile up across seconds.
                Game.Instance.incomingWaveInfo.Clear();

                if ( !showGalaxyView )
                    if ( Game.Instance.IsTrialModeEffective )
                    {
                        // Remaining trial time is clamped at zero. For example, a MaxTrialTime of
                        // 1800 at GameSecond 1900 gives -100, which is shown as 0.
                        int timeLimit = Game.Instance.Options.Campaign.MaxTrialTime - Game.Instance.GameSecond;
                        if ( timeLimit < 0 ) timeLimit = 0;
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            Language.Current.GetValue( "TrialRemaining" ) + " " + Configuration.ToMinutesString( timeLimit ),
                            GENERAL_LOW_PRIORITY_MESSAGE,
                            Game.Instance.LocalCurrentPlanetNonSim ) );
                    }

                if ( !showGalaxyView )
                    if ( Game.Instance.Options.Campaign.IsDefender )
                    {
                        // Same clamp for the defender limit: MaxGameSecond 3600 at GameSecond 3000
                        // shows 600 seconds, and any overrun shows 0.
                        int timeLimit = Game.Instance.Options.Campaign.MaxGameSecond - Game.Instance.GameSecond;
                        if ( timeLimit < 0 ) timeLimit = 0;
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            Language.Current.GetValue( "DefendRemaining" ) + " " + Configuration.ToMinutesString( timeLimit ),
                            GENERAL_LOW_PRIORITY_MESSAGE,
                            Game.Instance.LocalCurrentPlanetNonSim ) );
                    }

                // Checks a fixed eight player slots. Human slots other than the one this process
                // shows the UI for are skipped; every other slot, including AI slots and the local
                // one, continues, but only if it has hero ships.
                if ( !showGalaxyView )
                    for ( int i = 0; i < 8; i++ )
                    {
                        Player player = Game.Instance.players[i];
                        if ( player.Type == PlayerType.Player &&
                             player != Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                            continue; //if we aren't controlling this person, then skip

                        if ( player.HumanHeroShips.Count <= 0 )
                            continue; //skip if this is not a player in this game


                        // Adds a prompt when the player has unlock points to spend. Clicking it
                        // switches the UI's local player to that player and opens their champion
                        // unlocks.
                        int points = player.GetAvailableModuleUnlockPoints();
                        if ( points > 0 )
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                string.Format( Language.Current.GetValue( "HeroHasAdvancedToLevelAndHasUnlockPointsToSpend" ), player.Name, player.ExperienceLevel, points ),
                                HARMLESS_TEXT_MESSAGE,
                                () =>
                                {
                                    // Checked again at click time, because the click can come up
                                    // to a second later, after the heroes may be gone.
                                    if ( player.HumanHeroShips.Count <= 0 )
                                        return;

                                    Game.Instance.SetUserInterfaceLocalPlayerNumber( player.Number, false );
                                    PerPlayerControlsWindow.Instance.ShowChampionUnlocks( player.HumanHeroShips );
                                } ) );
                        }


                        //need to loop through, and find all heroes, and check queues for any hero that can accept what's there
                        bool buildQueuesExist = false;
                        Planet buildQueuePlanet = null;
                        for ( int k = 0; k < player.HumanHeroShips.Count; k++ )
                        {
                            ForegroundObject fg = player.HumanHeroShips[k];
                            if ( fg.BuyQueue == null || fg.BuyQueue.Count <= 0 ) continue;

                            //we want to skip any that have build assist
                            bool hasBuildAssist = false;
                            // A hero counts as assisted if any object assisting it has a
                            // BuildAssistBoostRate above zero. Assisters with zero or less are
                            // ignored.
                            if ( fg.AssistingObjects != null )
                            {
                                for ( int u = 0; u < fg.AssistingObjects.Count; u++ )
                                {
                                    ForegroundObject assister = fg.AssistingObjects[u];
                                    if ( assister.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero ) continue;
                                    hasBuildAssist = true;
                                    break;
                                }
                            }
                            if ( hasBuildAssist )
                                continue;

                            for ( int j = 0; j < fg.BuyQueue.Count; j++ )
                            {
                                BuyQueueItem item = fg.BuyQueue[j];
                                //if we found at least one match, alert is good
                                if ( fg.GetIndexOfLowestPriorityAttachmentPointCapableOfMounting( item.TypeToBuild ) == -1 ) continue;
                                buildQueuesExist = true;
                                buildQueuePlanet = fg.CurrentPlanet;
                                break;
                            }

                            // Stops the hero loop as well, so only the first matching hero decides
                            // buildQueuePlanet.
                            if ( buildQueuesExist )
                                break; //break the parent loop
                        }
                        if ( buildQueuesExist )
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                string.Format( Language.Current.GetValue( "ChampionBuildQueueActive" ), player.Name ),
                                HARMLESS_TEXT_MESSAGE,
                                buildQueuePlanet ) );
                        }
                    }

                // Captured once for the per-planet settings lookup further down.
                Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                if ( Game.Instance.LocalCurrentPlanetNonSim != null )
                {
                    // Shows the seconds left on the rebuild stall. For example, stalled until
                    // second 300 at GameSecond 270 shows 30.
                    if ( Game.Instance.LocalCurrentPlanetNonSim.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                    {
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            string.Format( Language.Current.GetValue( "HumanCommandStationsOnThisPlanetMayNotSelfBuildForXSeconds" ),
                                Game.Instance.LocalCurrentPlanetNonSim.HumanCommandStationDeathRebuildStalledUntil - Game.Instance.GameSecond ),
                            THREATENING_ENEMY_SHIPS_GLOBAL,
                            Game.Instance.LocalCurrentPlanetNonSim ) );
                    }

                    // Walks every hacker type from KnowledgeHacker up to, but not including,
                    // Length. The localisation key is built from the enum's name, so each type
                    // needs its own "HackingType_<name>_PlanetDebuffTimeRemaining" entry.
                    for ( HackerType type = HackerType.KnowledgeHacker; type < HackerType.Length; type++ )
                    {
                        if ( !Game.Instance.LocalCurrentPlanetNonSim.GetIsHackingDebuffActive( type ) )
                            continue;
                        int timeRemaining = Game.Instance.LocalCurrentPlanetNonSim.GetSecondsLeftOnHackingDebuff( type );
                        // A negative remaining time is skipped even when the debuff reports itself
                        // as active.
                        if ( timeRemaining < 0 )
                            continue;
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            string.Format( Language.Current.GetValue( "HackingType_" + type + "_PlanetDebuffTimeRemaining" ), Configuration.ToMinutesString( timeRemaining ) ),
                            HARMLESS_TEXT_MESSAGE,
                            Game.Instance.LocalCurrentPlanetNonSim ) );
                    }
                }

                // One row per unread journal entry. entry is declared inside the loop, so each
                // click closure opens its own entry and not the last one.
                if ( !showGalaxyView )
                    for ( int i = 0; i < InGameStatsWindow.Instance.JournalEntriesNotViewedYet.Count; i++ )
                    {
                        JournalEntry entry = InGameStatsWindow.Instance.JournalEntriesNotViewedYet[i];
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            Language.Current.GetValue( "NewJournal" ) + ": " +
                            entry.GetJournalShortTitle() + " (" +
                            Language.Current.GetValue( "ClickToRead" ) + ")",
                                HARMLESS_TEXT_MESSAGE,
                                () =>
                                {
                                    InGameStatsWindow.Instance.ShowJournal( entry );
                                } ) );
                    }

                // A minor faction only adds alerts when its option value is above zero.
                for ( int i = 0; i < AIMinorFactionData.List.Count; i++ )
                {
                    AIMinorFactionData aiData = AIMinorFactionData.List[i];
                    if ( Game.Instance.Options.AIMinorFactions[(int)aiData.Type] <= 0 )
                        continue; //skip if it's not active
                    aiData.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                }

                for ( int i = 0; i < AIPlotData.List.Count; i++ )
                {
                    // A plot counts as active when either the first or the second AI player has it
                    // set above zero.
                    AIPlotData aiData = AIPlotData.List[i];
                    if ( Game.Instance.Options.FirstAIPlayerPlots[(int)aiData.Type] <= 0 && Game.Instance.Options.SecondAIPlayerPlots[(int)aiData.Type] <= 0 )
                        continue; //skip if it's not active
                    aiData.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                }

                //instead of having AlertsWindow.cs worry about these details itself, we'll put them all in to relevant classes
                HackingLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                // Each of these logic singletons appends its own rows to the same list in this
                // order, after the plots and before the global threat rows.
                SpecialForcesLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                ThreatFleetLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                StrategicReservesLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                OffroadScenarioLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                CounterChampionDirtyTricksLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
                SpecialLogic_CoreGameShenanigans.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );

                // Shows the count and combined strength of massive threatening enemies, with the
                // strength formatted with thousands separators.
                if ( Game.Instance.EnemyMassiveThreateningCountSim > 0 )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                        Game.Instance.EnemyMassiveThreateningCountSim + Language.Warn_Massive1 + Game.Instance.EnemyMassiveThreateningStrengthSim.IntValue.ToString( "#,##0" ) + Language.Warn_Massive2,
                        THREATENING_ENEMY_SHIPS_GLOBAL,
                        Game.Instance.LocalCurrentPlanetNonSim ) );
                }

                if ( Game.Instance.EnemySwallowedCountSim > 0 )
                {
                    // Stays 0 when the max health is not positive, so there is no division by
                    // zero. For example, 750 of 1000 gives 75, shown as "75".
                    double healthPercent = 0;
                    if ( Game.Instance.EnemySwallowedMaxHealthSim > 0 )
                        healthPercent = (double)Game.Instance.EnemySwallowedHealthSim / (double)Game.Instance.EnemySwallowedMaxHealthSim * 100.0;

                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                        Game.Instance.EnemySwallowedCountSim + Language.Warn_Swallow1 + healthPercent.ToString( "0" ) + Language.Warn_Swallow2,
                        INSTA_KILLS,
                        Game.Instance.LocalCurrentPlanetNonSim ) );
                }

                // The first per-planet pass covers decolonisation, command-station hits,
                // ally-space threats, presence alerts and per-planet settings.
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet planet = Game.Instance.planets[i];

                    // A value above zero means decolonisation is scheduled. The row shows the
                    // seconds left until that game second.
                    if ( planet.DecolonizingAtGameSecond > 0 )
                    {
                        //yes, even if it's a player or AI saying it
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                        string.Format( Language.Current.GetValue( "DecolonizationAlert" ), ( Configuration.ToMinutesString( planet.DecolonizingAtGameSecond - Game.Instance.GameSecond ) ) ),
                        OTHER_COMMAND_STATION_ATTACKED,
                        planet ) );
                    }
                    // Counts hits in the last twelve game seconds, and a negative value means no
                    // hit was recorded. For example, at GameSecond 100 hits at 88 through 100
                    // raise the alert.
                    if ( planet.LastLocalPlayerCommandHitNonSim >= 0 &&
                         planet.LastLocalPlayerCommandHitNonSim >= Game.Instance.GameSecond - 12 )
                    {
                        // It is a home-planet alert only when the planet is controlled and its
                        // home owner is the controlling player; any other hit planet uses the lost
                        // or attacked wording.
                        if ( planet.PlayerHomePlanet == planet.ControllingPlayer &&
                             planet.ControllingPlayer >= 0 )
                        {   //just to save color constructs
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                Language.Warn_Home + " (" + planet.Name + ")",
                                HOME_COMMAND_STATION_ATTACKED,
                                planet ) );
                        }
                        else
                        {
                            // A null orbital station is reported as lost, otherwise as under
                            // attack.
                            if ( planet.OrbitalCommandStation == null )
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                    planet.Name + " " + Language.Warn_CmdLost,
                                    OTHER_COMMAND_STATION_ATTACKED,
                                    planet ) );
                            else
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                        planet.Name + " " + Language.Warn_CmdAttack,
                                        OTHER_COMMAND_STATION_ATTACKED,
                                        planet ) );
                        }
                    }

                    // Side and border images mark the planet's owner relative to the local player:
                    // the player's own, a teammate's, or the enemy images for anyone else. The
                    // richer rows below reuse them.
                    GameImage sideImage;
                    GameImage borderImage;
                    if ( planet.ControllingPlayer == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                    {
                        sideImage = ScoreDisplay.playerMeImage;
                        borderImage = ScoreDisplay.playerMeBorderImage;
                    }
                    else if ( Player.AreSameTeam( planet.ControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                    {
                        sideImage = ScoreDisplay.playerAllyImage;
                        borderImage = ScoreDisplay.playerAllyBorderImage;
                    }
                    else
                    {
                        sideImage = ScoreDisplay.playerEnemyImage;
                        borderImage = ScoreDisplay.playerEnemyBorderImage;
                    }

                    //for allies, we want to show that important stuff is in their space here
                    if ( Player.AreSameTeam( planet.ControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                    {   //some of these are groups of the object
                        PlanetUnitRollup rollup = planet.TeamUnits[ 0 ];

                        if ( rollup.EnemyMarauders.Count > 0 )
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                rollup.EnemyMarauders.Count + " " + Language.Warn_Marauders + " " + planet.Name,
                                sideImage,
                                borderImage,
                                planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                null,
                                null,
                                ColorMath.White,
                                planet,
                                THREATENING_ENEMY_SHIPS_GLOBAL ) );
                        }
                    }

                    // One row per mining golem. The time left is its explosion delay minus its
                    // age; for example, a delay of 600 with an ExistedSince of 700 at GameSecond
                    // 1000 gives 600 - 300 = 300 seconds.
                    if ( planet.FgMiningGolems.Count > 0 )
                    {
                        foreach ( ForegroundObject golem in planet.FgMiningGolems )
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                Language.Warn_MiningGolem1 + planet.Name + Language.Warn_MiningGolem2 + Configuration.ToMinutesString(
                                golem.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds - ( Game.Instance.GameSecond - golem.ExistedSinceGameSecond ) ),
                                sideImage,
                                borderImage,
                                planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                null,
                                null,
                                ColorMath.White,
                                planet,
                                THREATENING_ENEMY_SHIPS_GLOBAL ) );
                        }
                    }

                    if ( planet.FgRebellingColonies.Count > 0 )
                    {
                        int remainingTimeForFirstOne = 0;
                        foreach ( ForegroundObject colony in planet.FgRebellingColonies )
                        {
                            // Colonies with a fail count of zero are skipped entirely. For the
                            // others, the remaining time is the cloak timer minus the fail count,
                            // for example 120 - 30 = 90.
                            if ( colony.InvisibilityCloakFailCount == 0 )
                                continue;

                            remainingTimeForFirstOne = colony.UnitData.Immutable.InvisibilityCloakTimer - colony.InvisibilityCloakFailCount;

                            if ( remainingTimeForFirstOne > 0 )
                            {   //this is ordinarily the case
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                    Language.Warn_RebelColony1 + planet.Name + Language.Warn_RebelColony2 + Configuration.ToMinutesString( remainingTimeForFirstOne ),
                                    sideImage,
                                    borderImage,
                                    planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                    null,
                                    null,
                                    ColorMath.White,
                                    planet,
                                    ALLIED_ENEMY_SHIPS_GLOBAL ) );
                            }
                            else
                            {   //but if it already was decloaked, then we show the health instead
                                // Once the countdown reaches zero or below, health is shown
                                // instead, computed in FInt. For example, 250 of 1000 max health
                                // gives 25%.
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                    Language.Warn_RebelColony1 + planet.Name + Language.Warn_RebelColonyHealth2 + ( (FInt)colony.Health / (FInt)colony.UnitData.MaxHealth * (FInt)100 ).IntValue + "%",
                                    sideImage,
                                    borderImage,
                                    planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                    null,
                                    null,
                                    ColorMath.White,
                                    planet,
                                    ALLIED_ENEMY_SHIPS_GLOBAL ) );
                            }
                        }
                    }

                    // Trader rows only appear when the planet has an orbital command station whose
                    // owner is not an AI.
                    if ( planet.FgTraders.Count > 0&& planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI )
                    {
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                Language.Warn_Traders + planet.Name,
                                sideImage,
                                borderImage,
                                planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                null,
                                null,
                                ColorMath.White,
                                planet,
                                ALLIED_ENEMY_SHIPS_GLOBAL ) );
                    }

                    if ( planet.FgDevourers.Count > 0)
                    {
                        // A devourer is worth reporting if this planet, or any planet linked to
                        // it, has a command station owned by a non-AI player. The first such
                        // linked planet ends the search.
                        bool relevant = planet.OrbitalCommandStation != null && !(planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI);
                        if (!relevant)
                        {
                            foreach ( Planet p in planet.LinkedPlanets )
                            {
                                if (p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                                {
                                    relevant = true;
                                    break;
                                }
                            }
                        }

                        if ( relevant )
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(                                
                                Language.Warn_Devourer + planet.Name,
                                sideImage,
                                borderImage,
                                planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                                null,
                                null,
                                ColorMath.White,
                                planet,
                                THREATENING_ENEMY_SHIPS_GLOBAL ) );
                        }
                    }

                    // Clickable presence alerts get the planet name appended and take the player
                    // to the planet when clicked.
                    for ( int j = 0; j < planet.ClickablePresenceAlertLocaValues.Count; j++ )
                    {
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            planet.ClickablePresenceAlertLocaValues[j] + planet.Name,
                            sideImage,
                            borderImage,
                            planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ planet.ControllingPlayer ].Color,
                            null,
                            null,
                            ColorMath.White,
                            planet,
                            PRESENCE_ALERTS ) );
                    }
                    // Non-clickable presence alerts are shown as stored, with white colours and no
                    // planet, so clicking them does nothing.
                    for ( int j = 0; j < planet.NonClickablePresenceAlertLocaValues.Count; j++ )
                    {
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                            planet.NonClickablePresenceAlertLocaValues[j],
                            sideImage,
                            borderImage,
                            ColorMath.White,
                            null,
                            null,
                            ColorMath.White,
                            null,
                            PRESENCE_ALERTS ) );
                    }

                    // Only planets with a non-null entry in the local player's per-planet settings
                    // add rows, and that object writes its own rows into the list.
                    if ( localPlayer.PerPlanetSettings.ContainsKey( planet.PlanetNumber ) &&
                         localPlayer.PerPlanetSettings[ planet.PlanetNumber ] != null )
                    {
                        localPlayer.PerPlanetSettings[ planet.PlanetNumber ].RenderToAlertsWindowList( Game.Instance.incomingWaveInfo, planet );
                    }
                }

                // Every player slot adds its own alerts after all per-planet rows.
                foreach ( Player player in Game.Instance.players )
                {
                    player.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );

                }




                // Wave rows are skipped entirely when the NoWaveWarnings AI modifier is on.
                if ( !Game.Instance.Options.AIMods[ (int)AIModifier.NoWaveWarnings ] )
                {
                    // InboundWaves are copied into a reused list and sorted by emerge time, then
                    // by destination name. For example, two waves emerging at second 500 aimed at
                    // "B" and "A" list "A" first.
                    if ( Game.Instance.InboundWavesSorted == null ) Game.Instance.InboundWavesSorted = new List<InboundWave>();
                    Game.Instance.InboundWavesSorted.Clear();
                    foreach ( InboundWave wave in Game.Instance.InboundWaves )
                        Game.Instance.InboundWavesSorted.Add( wave );
                    Game.Instance.InboundWavesSorted.Sort( delegate( InboundWave s1, InboundWave s2 )
                    {
                        int ret = s1.GameSecondToEmerge.CompareTo( s2.GameSecondToEmerge );
                        if ( ret == 0 )
                            ret = s1.ToPlanet.Name.CompareTo( s2.ToPlanet.Name );
                        return ret;
                    } );

                    GameImage sideImage;
                    GameImage borderImage;

                    for ( int i = 0; i < Game.Instance.InboundWavesSorted.Count; i++ )
                    {
                        InboundWave wave = Game.Instance.InboundWavesSorted[i];

                        // Final CPA waves get no row of their own here.
                        if ( wave.IsFinalCPA )
                            continue; //skip it; we'll take care of this guy when the actual real wave AT the destination base arrives

                        if ( wave.ToPlanet.ControllingPlayer == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                        {
                            sideImage = ScoreDisplay.playerMeImage;
                            borderImage = ScoreDisplay.playerMeBorderImage;
                        }
                        else if ( Player.AreSameTeam( wave.ToPlanet.ControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                        {
                            sideImage = ScoreDisplay.playerAllyImage;
                            borderImage = ScoreDisplay.playerAllyBorderImage;
                        }
                        else
                        {
                            sideImage = ScoreDisplay.playerEnemyImage;
                            borderImage = ScoreDisplay.playerEnemyBorderImage;
                        }

                        // Only the first wormhole on the destination that leads back to the wave's
                        // origin is set active, and only when the human team has an advanced warp
                        // detector there.
                        for ( int j = 0; j < wave.ToPlanet.FgWormholes.Count; j++ )
                        {
                            OtherObject wh = wave.ToPlanet.FgWormholes[j];
                            if ( wh.MobileData.WormholeData.WormholeEndpoint == wave.FromPlanet )
                            {
                                wh.MobileData.WormholeData.SetIsWormholeActive( wh, wave.ToPlanet.DoesHumanTeamHaveAdvancedWarpDetectorHere() );
                                break;
                            }
                        }

                        string waveString = wave.GetWaveAlertString();

                        IncomingWaveInfo info;

                        // Full detail (owner images, the wave's colour, a clickable planet and a
                        // hover ship type) is shown with a warp detector, in test mode, or for
                        // cross-planet attacks. Cross-planet rows still get no planet to click.
                        // Without any of these the row uses generic enemy images and cannot be
                        // clicked.
                        if ( wave.ToPlanet.DoesHumanTeamHaveWarpDetectorHere() || Game.Instance.TestMode || wave.IsCrossPlanetAttack )
                            info = new IncomingWaveInfo( waveString, sideImage, borderImage,
                                wave.ToPlanet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[ wave.ToPlanet.ControllingPlayer ].Color,
                                ScoreDisplay.playerEnemyImage,
                                ScoreDisplay.playerEnemyBorderImage,
                                Game.Instance.players[ wave.PlayerNumber ].Color,
                                wave.IsCrossPlanetAttack ? null : wave.ToPlanet,
                                wave.ToPlanet.ControllingPlayer == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )
                                    ? WARP_ME : WARP_ALLY_OR_NEUTRAL, wave.WaveSingleFleetShipType );
                        else
                            info = new IncomingWaveInfo( waveString, ScoreDisplay.playerEnemyImage, ScoreDisplay.playerEnemyBorderImage, ColorMath.White, ScoreDisplay.playerEnemyImage, ScoreDisplay.playerEnemyBorderImage, Game.Instance.players[ wave.PlayerNumber ].Color, null, WARP_ALLY_OR_NEUTRAL );
                        Game.Instance.incomingWaveInfo.Add( info );
                    }
                }


                // These are look-back windows of four seconds for insta-kills and two for
                // auto-spawns, clamped at zero early in the game.
                int minRequestedGameSecond = Game.Instance.GameSecond - 4;
                if ( minRequestedGameSecond < 0 ) minRequestedGameSecond = 0;
                int minRequestedGameSecondAutospawn = Game.Instance.GameSecond - 2;
                if ( minRequestedGameSecondAutospawn < 0 ) minRequestedGameSecondAutospawn = 0;
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    // The second per-planet pass covers deep strikes, hacking, insta-kills,
                    // superterminal fallout and auto-spawns.
                    Planet planet = Game.Instance.planets[i];


                    if ( planet.IsAIAwareOfPlayerDeepStrike )
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Deepstrike + " " + planet.Name,
                            THREATENING_ENEMY_SHIPS_GLOBAL, planet ) );

                    // One row per active hacking type, with text from a
                    // "HackingType_<name>_AlertText" key.
                    if ( planet.ActivePlayerHackingTypes.Count > 0 )
                    {
                        for ( int j = 0; j < planet.ActivePlayerHackingTypes.Count; j++ )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                Language.Current.GetValue( "HackingType_" + planet.ActivePlayerHackingTypes[j] + "_AlertText" ) + " " + planet.Name,
                                THREATENING_ENEMY_SHIPS_GLOBAL,
                                    planet ) );
                    }

                    // A residual response is reported once at least one second of it remains. The
                    // expected strength is only shown when hacking is still active and a command
                    // station exists to take the base strength from.
                    if ( planet.HackingResponseSecondsToDoAfterProvocationEnds >= Mat.One )
                    {
                        if ( planet.ActivePlayerHackingTypes.Count > 0 && planet.OrbitalCommandStation != null )
                        {
                            FInt postResponseStrength = planet.OrbitalCommandStation.UnitData.Player.GetHackingResponsePulseBaseStrength_NonSuperterminal( false, true );
                            // The strength is the per-second base times the seconds left. For
                            // example, a base of 500 with 8 seconds left gives 4,000.
                            postResponseStrength *= planet.HackingResponseSecondsToDoAfterProvocationEnds;
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "ExpectResidualHackingResponse" ), planet.Name, Configuration.ToMinutesString( planet.HackingResponseSecondsToDoAfterProvocationEnds.IntValue ),
                                postResponseStrength.IntValue.ToString("#,##0") ),
                                THREATENING_ENEMY_SHIPS_GLOBAL, planet, delegate()
                                {
                                    // This runs at mouseover time and converts the captured
                                    // strength into a count of Marine strength units for the
                                    // tooltip.
                                    FInt strength = DatabaseContent.UnitTypes[(int)ForegroundObjectType.Marine].Strength;

                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(
                                        string.Format( Language.Current.GetValue( "StrengthExplanationTooltip" ),
                                            strength.IntValue, postResponseStrength.IntValue.ToString( "#,##0" ),
                                            ( postResponseStrength.IntValue / strength.IntValue ).ToString( "#,##0" ) ), TooltipLinePriorityType.Normal );
                                } ) );
                        }
                        else
                        {
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                                string.Format( Language.Current.GetValue( "ResidualHackingResponse" ), planet.Name, Configuration.ToMinutesString( planet.HackingResponseSecondsToDoAfterProvocationEnds.IntValue ) ),
                                THREATENING_ENEMY_SHIPS_GLOBAL,
                                    planet ) );
                        }
                    }

                    // Insta-kills only show for a few seconds after they happen. A mine gets its
                    // own wording; any other killer is named by its WaveName.
                    if ( planet.LocalPlayerLastInstaKilledNonSim >= minRequestedGameSecond )
                    {   //just in the last few seconds
                        ForegroundUnitType unit = DatabaseContent.UnitTypes[(int)planet.LocalPlayerLastInstaKilledByTypeNonSim];
                        if ( unit != null )
                        {
                            if ( unit.Immutable.ShipType == ShipType.Mine )
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Mines + " " + planet.Name, INSTA_KILLS,
                                    planet ) );
                            else
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Insta + " " + unit.Immutable.WaveName + " " + Language.son + " " + planet.Name, INSTA_KILLS,
                                    planet ) );
                        }
                    }

                    if ( planet.SuperterminalTicksToDoAfterSuperterminalDies > 0 )
                    {
                        // The superterminal strength is scaled by the ticks left divided by 12.
                        // For example, a base of 1200 with 24 ticks gives 1200 × 24 / 12 = 2,400.
                        FInt superterminalPostResponseStrength = HackingLogic.Instance.GetSuperterminalHackSpawnStrength( false, true );
                        superterminalPostResponseStrength *= planet.SuperterminalTicksToDoAfterSuperterminalDies;
                        superterminalPostResponseStrength /= 12;
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "SuperterminalTicksToDoAfterSuperterminalDies" ),
                            superterminalPostResponseStrength.IntValue.ToString( "#,##0" ), planet.Name ),
                            INSTA_KILLS, planet, delegate()
                            {
                                FInt strength = DatabaseContent.UnitTypes[(int)ForegroundObjectType.Marine].Strength;

                                ZenmevelGUIManager.Instance.AddLineToNextTooltip(
                                    string.Format( Language.Current.GetValue( "StrengthExplanationTooltip" ),
                                        strength.IntValue, superterminalPostResponseStrength.IntValue.ToString( "#,##0" ),
                                        ( superterminalPostResponseStrength.IntValue / strength.IntValue ).ToString( "#,##0" ) ), TooltipLinePriorityType.Normal );
                            } ) );
                    }

                    // Eyes that stand down when not triggered get their own trigger wording. Any
                    // other auto-spawn uses the generic warning, and both add the over-threshold
                    // amount when it is at least 1.
                    if ( planet.LocalPlayerLastAutoSpawnedNonSim >= minRequestedGameSecondAutospawn )
                    {   //just in the last few seconds
                        ForegroundUnitType unit = DatabaseContent.UnitTypes[(int)planet.LocalPlayerLastAutoSpawnTypeNonSim];
                        if ( unit != null )
                        {
                            if ( unit.Immutable.AIEyeBehaviorType.Contains( AIEyeBehaviorType.StandsDownWhenNotTriggered ) )
                            {
                                string text = string.Format( Language.Current.GetValue( "GridPoweredEyeOnPlanetIsBeingTriggered" ),
                                    unit.Immutable.TypeName, planet.Name );
                                if ( planet.LocalPlayerLastAutoSpawnHowFarOverThreshold >= 1 )
                                    text += " (" + planet.LocalPlayerLastAutoSpawnHowFarOverThreshold + " " + Language.Current.GetValue("OverThreshold") + ")";
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( text, THREATENING_ENEMY_SHIPS_GLOBAL,
                                    planet ) );
                            }
                            else
                            {
                                string text = Language.Warn_AutospawnAlert + " " + unit.Immutable.TypeName + " " + Language.son + " " + planet.Name;
                                if ( planet.LocalPlayerLastAutoSpawnHowFarOverThreshold >= 1 )
                                    text += " (" + planet.LocalPlayerLastAutoSpawnHowFarOverThreshold + " " + Language.Current.GetValue("OverThreshold") + ")";
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( text, THREATENING_ENEMY_SHIPS_GLOBAL,
                                    planet ) );
                            }
                        }
                    }
                }

                // Summary rows for the planet the local player is currently viewing.
                if ( Game.Instance.LocalCurrentPlanetNonSim != null )
                {
                    PlanetUnitRollup rollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[ 0 ];

                    string warning = "";

                    // The enemy count is shown on the local team's planets, or on others where
                    // allied scouts are present. It includes ships held in barracks or carriers.
                    bool weAreTheTeam = Player.AreSameTeam( Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) );
                    if ( weAreTheTeam )
                    {
                        long enemyShipsHere = Game.Instance.LocalCurrentPlanetNonSim.GetDangerousAIShipCount( false ) + Game.Instance.LocalCurrentPlanetNonSim.GetCountOfDangerousAIShipsInBarracksOrCarriers();
                        if ( enemyShipsHere > 0 )
                            warning = enemyShipsHere.ToString( "#,##0" );
                    }
                    else if ( rollup.HumanAlliedScouts.Count > 0 )
                    {
                        long enemyShipsHere = Game.Instance.LocalCurrentPlanetNonSim.GetDangerousAIShipCount( false ) + Game.Instance.LocalCurrentPlanetNonSim.GetCountOfDangerousAIShipsInBarracksOrCarriers();
                        if ( enemyShipsHere > 0 )
                            warning = enemyShipsHere.ToString( "#,##0" );
                    }

                    // The suffix is only added when a count was written, so an empty warning stays
                    // empty.
                    if ( warning != "" )
                        warning += Language.Warn_EnemyShips;

                    // Reinforcement multipliers are read from TeamUnits[1], unlike the earlier
                    // rows that use index 0.
                    rollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[ 1 ];

                    // Non-AI multipliers are multiplied together. A single flag covers every
                    // once-only object, so only the first of them counts. For example, two plain
                    // ×2 fields give 4, but two once-only ×2 fields give 2.
                    int reinforcementBonus = 1;
                    bool reinforcementBonusApplied = false;
                    for ( int i = 0; i < rollup.EnemyReinforcementMultipliers.Count; i++ )
                    {
                        ForegroundObject fg = rollup.EnemyReinforcementMultipliers[i];
                        if ( fg.UnitData.Player.Type == PlayerType.AI )
                            continue; //only count player-controlled projection fields and such

                        if ( fg.UnitData.Immutable.OnlyAppliesAIReinforceBonusOnceForThisType )
                        {
                            if ( reinforcementBonusApplied )
                                continue; //if we've already gone through at least once, don't go through again
                            reinforcementBonusApplied = true;
                        }
                        reinforcementBonus *= fg.UnitData.Immutable.AIReinforceBonus;
                    }
                    // Added only when the combined bonus is above 1, after a comma if an enemy
                    // count is already present.
                    if ( reinforcementBonus > 1 )
                    {
                        if ( warning != "" ) warning += ", ";
                        warning += reinforcementBonus + Language.Warn_ReinforceBonus;
                    }

                    if ( !showGalaxyView )
                        if ( warning != "" )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( warning, HARMLESS_TEXT_MESSAGE,
                                Game.Instance.LocalCurrentPlanetNonSim ) );


                    // Warp gate counts are only reported for planets that have been scouted at
                    // least once.
                    if ( ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count > 0 || Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count > 0 ) &&
                         Game.Instance.LocalCurrentPlanetNonSim.LastScoutedGameSecond > 0 )
                    {
                        warning = "";
                        if ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count > 0 )
                            warning = Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count + Language.Warn_EnemyWarpGatesWave;
                        if ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count > 0 )
                        {
                            if ( warning != "" ) warning += " ";
                            warning += Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count + Language.Warn_EnemyWarpGatesReinforcement;
                        }
                        if ( warning != "" ) warning += Language.Warn_EnemyWarpGatesEnd;

                        if ( !showGalaxyView )
                            if ( warning != "" )
                                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( warning, HARMLESS_TEXT_MESSAGE,
                                    Game.Instance.LocalCurrentPlanetNonSim ) );

                    }

                    // The black hole warning is not gated by galaxy view, unlike the other
                    // local-planet rows.
                    if ( Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[0].EnemyBlackHoleMachines.Count > 0 )
                    {
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Blackhole, INSTA_KILLS,
                                Game.Instance.LocalCurrentPlanetNonSim ) );
                    }
                }
            }

            // Runs every frame, not only on rebuild, so an empty list hides the window until a
            // later rebuild adds rows.
            if ( Game.Instance.incomingWaveInfo.Count == 0 )
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            }
            else
            {
                this.ShouldBeDrawnNextGUIFrame = true;
            }
        }
    }

    /// <summary>
    /// The width is the widest message, at least 100, plus 20 pixels of padding, then raised to the
    /// largest width seen over the recent seconds.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        int width = 100;
        foreach ( IncomingWaveInfo info in Game.Instance.incomingWaveInfo )
        {
            if ( info.MessageWidth > width ) width = info.MessageWidth;
        }
        width = width + 20;


        // Shifts the history once per game second, dropping index 11. For example, with history
        // [300, 250, ...] and a new width of 200, it becomes [200, 300, 250, ...].
        if ( lastMaxWidthGameSecond < Game.Instance.GameSecond )
        {
            lastMaxWidthGameSecond = Game.Instance.GameSecond;
            for ( int i = lastMaxWidths.Length - 1; i > 0; i-- )
                lastMaxWidths[i] = lastMaxWidths[i - 1];
            lastMaxWidths[0] = width;
        }
        // Uses the maximum of all twelve entries, so a wide message keeps the window wide for
        // about twelve game seconds after it goes away. Unfilled zero entries never win, since
        // width is already at least 120.
        for ( int i = 0; i < lastMaxWidths.Length; i++ )
        {
            if ( lastMaxWidths[i] > width ) width = lastMaxWidths[i];
        }

        this.buttonSet.SetWidth( width );
        // At most 16 rows are sized for, but SetItems still receives every alert.
        int height = Game.Instance.incomingWaveInfo.Count;
        if ( height > 16 )
            height = 16; //fine to hard-code here, because this is UI only
        this.buttonSet.SetHeight( this.buttonSet.GetHeightPerItem() * height );
        this.buttonSet.SetItems( Game.Instance.incomingWaveInfo );




        //now, base our position off of where the game small button window is
        float xPosition = ResourceWindow.Instance.Bounds.x;
        if ( GameSmallButtonWindow.Instance.ShouldBeDrawnNextGUIFrame )
            xPosition = xPosition + GameSmallButtonWindow.Instance.Bounds.xMax + 15;

        this.SetPosition( xPosition, ResourceWindow.Instance.Bounds.yMax + 15 );

        SetFromControls();
        return true;
    }
}
