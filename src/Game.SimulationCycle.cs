/*
 * Runs one simulation step. It takes queued turn data and executes that turn's commands, then
 * advances one cycle of per-planet and per-unit processing; on the host it also decides whether to
 * build and broadcast the next turn. Progress is tracked by Turn, ProcessingTurn and ProcessCycle.
 * New turn data is taken only once ProcessingTurn has caught up with Turn; cycles then run until
 * ProcessingTurn catches up again, and in between the call marks itself as waiting. Per-second,
 * per-minute, statistics-turn and cold-storage work are gated by flags set earlier in the same
 * call, so the order of the sections matters. Units flagged for removal are collected during the
 * planet pass and removed together after it, and the method returns true only when executing a
 * command leaves no planets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Lidgren.Network;
using Ionic.Zip;
using Ionic.Zlib;
using Steamworks;

public partial class Game
{

    #region RunOneCycleOfSimulation
    /// <summary>
    /// Returns true when the game ended while running the turn's commands
    /// </summary>
    private bool RunOneCycleOfSimulation()
    {
        // Runs only on processes that are not the host. A disconnected client gets a reconnect
        // prompt at most once per 60 seconds, and only while neither menu is about to be drawn.
        // Otherwise, a client that has waited 3 seconds or more since it last ran out of cycles
        // pings the server. WaitingOnNextTurn and LastTurnEnd, which drive the ping, are set near
        // the end of this method when no turn is ready to simulate.
        if ( !Instance.IsGameHostNonSim )
        {
            //if we can't reconnect to the game, we will pop up a dialog to handle that
            if ( DisconnectedFromServer && (DateTime.Now - LastTriedReconnect).TotalSeconds > 60
                && !InGameMenu.Instance.ShouldBeDrawnNextGUIFrame && !SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame )
            {
                // Stamping the time before showing the popup keeps the 60-second gate closed, so
                // the reconnect prompt cannot reappear every frame while the connection stays
                // down.
                LastTriedReconnect = DateTime.Now;
                // Confirming the popup calls NetworkClientWrapper.Instance.TryReconnect; no
                // handler is passed for the third argument.
                ConfirmPopup.Instance.Show( Language.Current.GetValue( "Reconnect" ), NetworkClientWrapper.Instance.TryReconnect, null );
            }
            //if we're not updating the game commands and haven't gotten the next batch, we need to ping the server to let it know to update us more quickly
            else if ( this.WaitingOnNextTurn && (DateTime.Now.Subtract( LastTurnEnd ).TotalSeconds >= 3) )
                this.PingServer();
        }

        // Cycles run while Running or while Paused, as long as turn data keeps arriving; whether
        // the host issues more turns during a pause is decided separately near the end. With an
        // empty planet list the whole simulation block is skipped, and only the debug flush, AI
        // sends and main-thread queues at the end run.
        if ( ( RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused ) && planets.Count > 0 )
        {
            //this is the main game simulation logic

            if ( IsExportingUnitRelativeChart )
                CheckExportUnitRelative();

            //TURN LOGIC
            if ( ProcessingTurn >= Turn && NextTurns.Count > 0 )
            {
                #region NextTurnData Stuff
                //init RNG if need be
                NextTurnData nextTurnData = NextTurns[0];
                // The entry is removed from the queue before any of its commands execute. If a
                // command throws, the same turn is therefore not left at the head of the queue to
                // be run again.
                NextTurns.RemoveAt( 0 );

                // The simulation generator is created on first use and then reseeded from each
                // turn's NextRandom value. Every turn's random sequence therefore depends only on
                // that seed, not on how many numbers earlier turns consumed.
                if ( GameRandomSim == null )
                    GameRandomSim = new MersenneTwister( nextTurnData.NextRandom );
                else
                    GameRandomSim.ReinitializeWithSeed( nextTurnData.NextRandom );

                // Turn jumps to the value carried in the turn data while ProcessingTurn is left
                // alone. The cycle section below therefore runs as long as ProcessingTurn stays
                // below this new Turn.
                Turn = nextTurnData.Turn;
                GameSecond = nextTurnData.GameSecond;
                // Resetting ProcessCycle to 0 lets the cycle counter below number this turn's
                // cycles from 1 up to CurrentCyclesPerTurn.
                ProcessCycle = 0;
                CurrentCyclesPerTurn = nextTurnData.CyclesPerTurn;
                // DoFullRun gates construction, host second counting, and the whole movement and
                // combat section for every cycle of this turn. When it is false, units still get
                // statistics, collision and recalculation passes.
                DoFullRunOnCurrentTurn = nextTurnData.DoFullRun;
                GameSpeed = nextTurnData.GameSpeed;
                // AddedNetworkCycles is added to the base cycles per turn when the host or the
                // chart export builds the next turn string.
                AddedNetworkCycles = nextTurnData.AddedNetwork;

                //load all of the commands from the command queue
                foreach ( GameCommand command in nextTurnData.TurnCommands )
                {
                    // Both debug logs record the command text with turn, processing turn, game
                    // second and cycle, colon separated. They are written before the command runs,
                    // so an entry exists even for a command that then throws.
                    if ( DESYNC_LOG )
                        Configuration.WriteToErrorFile( "desync.txt", "Desync", "C:" + command.GetStringForDisplay() + ":" + Turn + ":" + ProcessingTurn + ":" + GameSecond + ":" + ProcessCycle );
                    if ( COMMAND_LOG )
                        Configuration.WriteToErrorFile( "CommandLog.txt", "Command Log", "C:" + command.GetStringForDisplay() + ":" + Turn + ":" + command.GetStringForDisplay() + ":" + Turn + ":" + ProcessingTurn + ":" + GameSecond + ":" + ProcessCycle );
                    try
                    {
                        //This is where the external command executes and modifies stuff
                        command.Execute();
                        // Checked after every command rather than once at the end, so commands
                        // queued after the one that emptied the planet list are never executed.
                        if ( planets.Count == 0 )
                        {
                            //the game ended...
                            return true;
                        }
                    }
                    catch ( Exception e )
                    {
                        // The rethrown exception keeps the original exception text and prefixes
                        // the command's display string, so the failing command can be identified.
                        // It propagates out of this method, and the rest of the turn's commands
                        // are not run.
                        throw new Exception( "Game Command Text:" + command.GetStringForDisplay() + "\n" + e.ToString() );
                    }
                }

                if ( planets.Count == 0 )
                    return true;

                // SendTurnStarting is reached only after every command of the turn has executed
                // without throwing.
                SendTurnStarting( Turn, false );
                // missingTurnCount counts calls that found ProcessingTurn caught up but no queued
                // turn data. Its longest run is kept in maxMissingTurnCount, and the run restarts
                // at zero once data arrives. Example: three empty calls followed by a turn record
                // 3 if the earlier maximum was lower.
                if ( missingTurnCount > maxMissingTurnCount )
                    maxMissingTurnCount = missingTurnCount;
                missingTurnCount = 0;
                // ConsecutiveTurnCount is zero only for the first turn loaded since it was last
                // reset, so session-start work happens here once. The autosave timer starts
                // counting from the current second, and the start sound plays.
                if ( ConsecutiveTurnCount == 0 )
                {
                    LastAutoSaveGameSecond = GameSecond;
                    // With -57 stored, GameSecond minus LastAchievementsGameSecond reaches 60 once
                    // GameSecond is 3. The first achievement check therefore comes a few seconds
                    // into the session instead of a full minute later.
                    LastAchievementsGameSecond = -57;
                    PlaySound( "StartGame", SoundType.Interface );
                }
                ConsecutiveTurnCount++;

                // Autosaves are requested only by the host and never while exporting the unit
                // chart. AutosaveInterval is in minutes: with 5, the command is requested once
                // GameSecond is at least 300 seconds past the last autosave second.
                if ( this.GameSettings.AutosaveInterval > 0 && !IsExportingUnitRelativeChart && IsGameHostNonSim && ( GameSecond - LastAutoSaveGameSecond >= this.GameSettings.AutosaveInterval * 60 ) )
                {
                    LastAutoSaveGameSecond = GameSecond;
                    // The autosave is requested through RequestGameCommand like any other command
                    // instead of being performed here.
                    GameCommand autosaveCommand = GameCommand.Create( GameCommandType.DoAutosave, false );
                    autosaveCommand.Fill( 0 );
                    Instance.RequestGameCommand( autosaveCommand );
                    // The chat text starts with the logged-in local player number and a pipe. The
                    // elapsed time comes from TimeSpan(0,0,GameSecond), so 3725 seconds prints as
                    // 01:02:05.
                    SendIngameChat( Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) + "|" + Language.Current.GetValue( "Autosaving1" ) + new System.TimeSpan( 0, 0, GameSecond ) + Language.Current.GetValue( "Autosaving2" ), true );
                }
                // Achievement checks run at most once per 60 game seconds. The stored second moves
                // to the current second, not forward by exactly 60, so late checks do not bunch
                // up.
                if ( GameSecond - LastAchievementsGameSecond >= 60 )
                {
                    LastAchievementsGameSecond = GameSecond;
                    Achievement.CheckAllIngameCompletion();
                }
            }
            else if ( ProcessingTurn >= Turn )
                missingTurnCount++;
            #endregion
            #region CYCLE LOGIC
            // This branch does the main cycle work and runs only while ProcessingTurn lags Turn.
            // When no turn data has arrived and the two are equal, control goes to the waiting
            // branch instead, which sets WaitingOnNextTurn.
            if ( ProcessingTurn < Turn )
            {
                //OK, this is where the main simulation logic happens

                #region CycleLogicInit
                if ( !IsExportingUnitRelativeChart )
                {
                    // The processing stopwatch spans the whole cycle and is read near the end of
                    // this branch to produce LastProcessCycleMS; chart export skips all of this
                    // timing.
                    swProcessing.Reset();
                    swProcessing.Start();
                }
                // Once cycles are running again, any visible connection status window is hidden.
                if ( ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
                    ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;

                // Host-only bookkeeping that decides when the server's game second advances. It
                // runs only on full-run turns, so turns without a full run do not move
                // NextServerGameSecond; the tutorial is advanced here too.
                if ( IsGameHostNonSim && DoFullRunOnCurrentTurn )
                {
                    this.GameSecondCycleCountNonSim++;
                    int cyclesPerSecond = Instance.Options.Performance.CyclesPerSecond;
                    // GameSecondCycleCountNonSim counts cycles toward one game second. With 10
                    // cycles per second, the tenth cycle brings it to 10; it drops back to 0, and
                    // NextServerGameSecond becomes GameSecond + 1. That value goes into the next
                    // turn string the host builds. Subtracting instead of zeroing keeps any
                    // surplus when the counter overshoots.
                    if ( GameSecondCycleCountNonSim >= cyclesPerSecond )
                    {
                        //we're all done with this game second
                        GameSecondCycleCountNonSim -= cyclesPerSecond;
                        this.NextServerGameSecond = GameSecond + 1;
                    }

                    if ( CurrentTutorial != null )
                        CurrentTutorial.Process();
                }

                //increment our cycle before processing so the cycle count is correct
                //otherwise we might, for example, try to run another cycle of a 1-cycle turn
                if ( ProcessCycle < CurrentCyclesPerTurn - 1 )
                {
                    // Turn timing is sampled when a turn's first cycle starts, which in this
                    // branch only happens for turns of at least two cycles. The part and full
                    // stopwatches are read, the maxima raised, and the watches reset and
                    // restarted. The process and render totals accumulated since the last sample
                    // are divided by CurrentCyclesPerTurn: 120 ms over 4 cycles gives 30.
                    if ( ProcessCycle == 0 && !IsExportingUnitRelativeChart )
                    {
                        this.turnSWPart.Stop();
                        this.turnSWFull.Stop();
                        this.LastTurnPartMS = (int)turnSWPart.ElapsedMilliseconds;
                        this.LastTurnFullMS = (int)turnSWFull.ElapsedMilliseconds;
                        if ( this.LastTurnPartMS > this.MaxTurnPartMS )
                            this.MaxTurnPartMS = this.LastTurnPartMS;
                        if ( this.LastTurnFullMS > this.MaxTurnFullMS )
                            this.MaxTurnFullMS = this.LastTurnFullMS;

                        turnSWPart.Reset();
                        turnSWFull.Reset();

                        AvgTurnProcessCycleMS = TotalTurnProcessCycleMS / this.CurrentCyclesPerTurn;
                        // The average is also added to AggregateTargetting's debug counters.
                        // Dividing Debug_TotalOfAvgProcessTimes by Debug_CountOfAvgProcessTimes
                        // gives a mean across sampled turns.
                        AggregateTargetting.Debug_TotalOfAvgProcessTimes += AvgTurnProcessCycleMS;
                        AggregateTargetting.Debug_CountOfAvgProcessTimes++;
                        TotalTurnProcessCycleMS = 0;

                        AvgTurnRenderMS = TotalTurnRenderMS / this.CurrentCyclesPerTurn;
                        TotalTurnRenderMS = 0;

                        turnSWPart.Start();
                        turnSWFull.Start();
                    }

                    this.ProcessCycle++;
                }
                else
                {
                    // Last cycle of the turn: ProcessCycle still increments, and ProcessingTurn
                    // advances, capped at Turn. With 4 cycles per turn, ProcessCycle goes 0→1, 1→2
                    // and 2→3 in the branch above. At 3, which equals cycles minus one, this
                    // branch sets it to 4 and ProcessingTurn catches up, so the next call waits
                    // for new turn data. With 1 cycle per turn, the first call comes here
                    // directly.
                    this.ProcessCycle++;
                    this.ProcessingTurn++;
                    if ( ProcessingTurn > Turn )
                        ProcessingTurn = Turn;
                    // Statistics and cold-storage turns are even-numbered processing turns. The
                    // flag changes only here, so it stays fixed for all cycles run until
                    // ProcessingTurn next advances. Later it splits again: full statistics when
                    // Turn is also divisible by 3, counts only otherwise.
                    this.IsFullStatisticsAndColdStorageTurn = (this.ProcessingTurn % 2 == 0);
                }

                Instance.Options.Performance.UpdateTimesPerFrame();
                #endregion
                #region Per GameSecond Events, and the commands for auto-updated info
                //every game second
                if ( LastGameSecondCheckedPerGameSecondEvents < GameSecond )
                {
                    // Within this method GameSecond is assigned only from turn data, so this
                    // comparison is true only for the first cycle run after the second advances.
                    // Example: cycles at seconds 10, 10 and 11 are flagged, not flagged, flagged.
                    // A second divisible by 60 also marks the first cycle of a game minute, which
                    // gates heap trimming and reinforcement picks below.
                    LastGameSecondCheckedPerGameSecondEvents = GameSecond;
                    this.IsSimulatingFirstCycleOfThisGameSecond = true;
                    this.IsSimulatingFirstCycleOfGameMinute = (GameSecond % 60 == 0);
                }
                else
                {
                    this.IsSimulatingFirstCycleOfThisGameSecond = false;
                    this.IsSimulatingFirstCycleOfGameMinute = false;
                }

                if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                {
                    // One-off events keyed to a specific game second; only second 1 has a case.
                    // Because this block runs once per game second, the case fires once, provided
                    // a cycle runs while GameSecond is 1.
                    switch ( GameSecond )
                    {
                        case 1:
                            {

                                // In defender campaigns with a positive divisor, AI progression
                                // gets a starting increase. It is the AI difficulties of player
                                // slots 8 and 9 added, times 10, squared, then divided by the
                                // divisor. Example: difficulties 7 and 8 give 15, then 150, then
                                // 22500, and a divisor of 10 adds 2250. The divisor check also
                                // rules out division by zero.
                                if ( Instance.Options.Campaign.IsDefender && Instance.Options.Campaign.AIPStartingDivisor > 0 )
                                {
                                    int amtToAdd = players[8].AIDifficulty.IntValue;
                                    amtToAdd += players[9].AIDifficulty.IntValue;
                                    amtToAdd = amtToAdd * 10; //some wiggle room
                                    amtToAdd = amtToAdd * amtToAdd;
                                    amtToAdd = amtToAdd / Instance.Options.Campaign.AIPStartingDivisor;
                                    Player.IncrementAIProgression( amtToAdd, Language.Current.GetValue( "AIPChangeDescription_DefenderCampaignStart" ) );
                                }
                            }
                            break;
                    }

                    //sync the data
                    PlayerSyncedLocalData playerSyncedLocalData = new PlayerSyncedLocalData();
                    // Once per game second the process reports its own view state: average FPS as
                    // text with one decimal, and the viewed planet number. The planet is reported
                    // as -10 while the galaxy view is open and -1 when no planet is current. In
                    // galaxy view the viewport is reported as (0,0) at zoom one.
                    playerSyncedLocalData.AverageFramesPerSecond = AverageFramesPerSecond.ToString( "00.0" );
                    if ( this.ShowGalaxyView )
                        playerSyncedLocalData.PlanetNumber = -10;
                    else
                        playerSyncedLocalData.PlanetNumber = this.LocalCurrentPlanetNonSim == null ? -1 : this.LocalCurrentPlanetNonSim.PlanetNumber;
                    playerSyncedLocalData.ViewportCenterX = ShowGalaxyView ? 0 : this.ViewportCenterX;
                    playerSyncedLocalData.ViewportCenterY = ShowGalaxyView ? 0 : this.ViewportCenterY;
                    playerSyncedLocalData.ZoomLevel = ShowGalaxyView ? Mat.One : this.Zoom;
                    // The serialized data is filled with the logged-in local player's number and
                    // sent as a requested game command rather than applied directly.
                    GameCommand syncCommand = GameCommand.Create( GameCommandType.SyncPlayerLocalData, false );
                    syncCommand.Fill( Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ), playerSyncedLocalData.SerializeToString() );
                    Instance.RequestGameCommand( syncCommand );


                    Player player;
                    for ( int playerIndex = 0; playerIndex < Instance.players.Length; playerIndex++ )
                    {
                        // Heap trimming once per game minute reaches every player, AI included,
                        // because it comes before the AI and not-in-game skips.
                        player = Instance.players[playerIndex];
                        //trim heap usage
                        if ( this.IsSimulatingFirstCycleOfGameMinute )
                            player.TrimHeapUsageDuringPlay( false );
                        // Per-planet settings logic runs only for human players who are in the
                        // game and have a settings map.
                        if ( player.Type == PlayerType.AI )
                            continue;
                        if ( !player.GetIsHumanPlayerInTheGame() )
                            continue;
                        if ( player.PerPlanetSettings == null )
                            continue;


                        int planetNumber;
                        // Each entry maps a planet number to that player's settings for the
                        // planet. Null settings, and keys that do not index an existing planet,
                        // are skipped instead of throwing; for example, key 40 in a 30-planet
                        // galaxy is ignored.
                        foreach ( KeyValuePair<int, PlayerPlanetSettings> kv in player.PerPlanetSettings )
                        {
                            if ( kv.Value == null )
                                continue;

                            planetNumber = kv.Key;
                            if ( planetNumber < 0 || planetNumber >= Instance.planets.Count || Instance.planets[planetNumber] == null )
                                continue; //bad planet, not sure why

                            kv.Value.PerformPerGameSecondLogic( player, Instance.planets[planetNumber] );
                        }
                    }

                    // Minor faction logic runs only for types with a positive AIMinorFactions
                    // entry, indexed by the data's type. Plot logic runs when either AI's plot
                    // entry for that type is positive.
                    for ( int aiIndex = 0; aiIndex < AIMinorFactionData.List.Count; aiIndex++ )
                    {
                        AIMinorFactionData data = AIMinorFactionData.List[aiIndex];
                        if ( Options.AIMinorFactions[(int)data.Type] <= 0 )
                            continue;

                        data.PerformPerGameSecondLogic();
                    }
                    for ( int aiIndex = 0; aiIndex < AIPlotData.List.Count; aiIndex++ )
                    {
                        AIPlotData data = AIPlotData.List[aiIndex];
                        if ( Options.FirstAIPlayerPlots[(int)data.Type] <= 0 && Options.SecondAIPlayerPlots[(int)data.Type] <= 0 )
                            continue;

                        data.PerformPerGameSecondLogic();
                    }
                    // Galaxy-wide per-second logic for these systems runs in this fixed order,
                    // after player, minor faction and plot processing.
                    HackingLogic.Instance.PerformPerGameSecondMainThreadLogic();
                    SpecialForcesLogic.Instance.PerformPerGameSecondMainThreadLogic();
                    ThreatFleetLogic.Instance.PerformPerGameSecondMainThreadLogic();
                    StrategicReservesLogic.Instance.PerformPerGameSecondMainThreadLogic();
                    OffroadScenarioLogic.Instance.PerformPerGameSecondLogic();
                    CounterChampionDirtyTricksLogic.Instance.PerformPerGameSecondMainThreadLogic();
                    SpecialLogic_CoreGameShenanigans.Instance.PerformPerGameSecondMainThreadLogic();
                }
                #endregion
                #region PerFrame Processing

                // Derives the two statistics modes from the turn flag. On a statistics turn, a
                // Turn divisible by 3 means full statistics and any other Turn means counts only.
                // Example: Turn 12 gives full, Turn 14 counts only; outside statistics turns both
                // are false.
                bool isFullStatsAndColdStorage = IsFullStatisticsAndColdStorageTurn && Turn % 3 == 0;
                bool isCountsOnlyStatsAndColdStorage = IsFullStatisticsAndColdStorageTurn && !isFullStatsAndColdStorage;

                int i;
                //process this single cycle
                if ( ProcessCycle == 1 )
                {
                    // Cycle 1 of each turn handles turn-level work: waves, supply, resources,
                    // energy, throttle setup and win checks. For waves, the index advances only
                    // when CheckWave returns false. A true result is handled as the wave leaving
                    // InboundWaves, so the same index is checked again for the wave that moved
                    // into it.
                    for ( i = 0; i < InboundWaves.Count; )
                    {
                        if ( !InboundWaves[i].CheckWave() )
                            i++;
                    }

                    CalculatePlanetsSupply();


                    //only do this 1 per second, for performance purposes
                    if ( LastResourceGameSecondSim < GameSecond && !IsExportingUnitRelativeChart )
                    {
                        // Resource events run at most once per game second and never during chart
                        // export. Player slot 0's HasHadResourceEvent stands for the whole game.
                        // Until it is set, every player's net energy and every foreground unit's
                        // derived values are fully recalculated before the resource event runs.
                        if ( !players[0].HasHadResourceEvent )
                        {
                            //this is the first game time a resource event has run, so do a full recalc
                            foreach ( Player player in players )
                                player.NetEnergy = player.CalculateNetEnergy( true );
                            foreach ( Planet planet in planets )
                            {
                                for ( i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                    planet.FgPlayerUnits[i].DoRecalculations( true, true );
                            }
                        }
                        // The second is stamped first so no second resource event happens in the
                        // same game second. The extractor count rotates: the previous total is
                        // kept, and the live counter restarts at zero before the players' resource
                        // events run.
                        LastResourceGameSecondSim = GameSecond;
                        LastNumberOfHumanControlledExtractors = NumberOfHumanControlledExtractors;
                        NumberOfHumanControlledExtractors = 0;

                        foreach ( Player player in players )
                            player.DoResourceEvent();

                        // The remembered ship placement point is reset to (-1,-1) at each resource
                        // event.
                        LastShipPlacementModePoint = ZenmevelPoint.Create( -1, -1 );

                        // Automatic AI progression is checked only on minute boundaries inside the
                        // resource event. If any player last got an increment at least
                        // AutoAIProgressMinutes*60 seconds ago, ProcessAutoAIProgressionIncrement
                        // runs once for the whole game. Example: with 10 minutes at second 1800, a
                        // player last incremented at 1200 gives 600 ≥ 600, so it fires. A stored
                        // second later than now is first pulled back to now.
                        if ( Options.AutoAIProgressAmount > 0 && Options.AutoAIProgressMinutes > 0 && Instance.GameSecond % 60 == 0 )
                        {
                            bool shouldIncrement = false;
                            foreach ( Player player in players )
                            {
                                if ( player.LastAutoAIProgressIncrementGameSecond > Instance.GameSecond )
                                    player.LastAutoAIProgressIncrementGameSecond = Instance.GameSecond; //time probably got set backward
                                if ( ( Instance.GameSecond - player.LastAutoAIProgressIncrementGameSecond ) >= ( 60 * Options.AutoAIProgressMinutes ) )
                                    shouldIncrement = true;
                            }
                            if ( shouldIncrement )
                                Player.ProcessAutoAIProgressionIncrement( Options.AutoAIProgressAmount );
                        }
                    }

                    // Net energy is recomputed for every player on cycle 1, and each player's load
                    // status text is cleared.
                    foreach ( Player player in Instance.players )
                    {
                        player.NetEnergy = player.CalculateNetEnergy( ProcessCycle == 1 );
                        player.LoadStatus = "";
                    }

                    //prep performance throttling
                    PerformanceThrottling.InitializeThrottlesForThisTurn();

                    #region Victory/Defeat Conditions
                    // Victory checks run on cycle 1 and stop once the game is over. playersLeft
                    // counts surviving sides: index 0 for AI players and index 1 for everyone
                    // else. Survival means owning any command station in simple multiplanet
                    // campaigns, or a home command station otherwise.
                    if ( !IsGameOver )
                    {
                        int[] playersLeft = new int[2] { 0, 0 };

                        // Because the AI side starts at one here, that side cannot be eliminated
                        // in simple multiplanet campaigns. The game then ends only when no non-AI
                        // player owns a command station, and the AI side is marked as the winner.
                        if ( Options.Campaign.IsSimpleMultiplanet )
                        {
                            //one player is just immunity from destruction
                            playersLeft[0]++;
                            foreach ( Player player in Instance.players )
                            {
                                if ( player.CommandStations.Count > 0 )
                                    playersLeft[player.Type == PlayerType.AI ? 0 : 1]++;
                            }
                        }
                        else
                        {
                            foreach ( Player player in Instance.players )
                            {
                                if ( player.CommandStationsHome.Count > 0 )
                                    playersLeft[player.Type == PlayerType.AI ? 0 : 1]++;
                            }
                        }

                        // The game ends when at most one side has survivors. Example: AI count 2
                        // and human count 0 leave one side, so AI players are marked winners and
                        // the others losers. If both counts are zero, no one is marked as a
                        // winner.
                        int playersLeftCount = 0;
                        for ( i = 0; i < playersLeft.Length; i++ )
                        {
                            if ( playersLeft[i] > 0 )
                                playersLeftCount++;
                        }
                        if ( playersLeftCount <= 1 )
                        {
                            // Players that are not human or AI players in the game keep whatever
                            // HasWon they had.
                            foreach ( Player player in Instance.players )
                            {
                                if ( !player.GetIsHumanOrAIPlayerInTheGame() )
                                    continue;
                                player.HasWon = playersLeft[player.Type == PlayerType.AI ? 0 : 1] > 0;
                            }
                            Instance.SetIsGameOver( true );
                        }
                        else
                        {
                            // With a positive MaxGameSecond, reaching it ends the game. Defender
                            // campaigns give the win to every non-AI player in the game, and other
                            // campaigns give it to the AI players.
                            if ( Options.Campaign.MaxGameSecond <= GameSecond && Options.Campaign.MaxGameSecond > 0 )
                            {
                                if ( Options.Campaign.IsDefender )
                                {
                                    foreach ( Player player in Instance.players )
                                    {
                                        if ( !player.GetIsHumanOrAIPlayerInTheGame() )
                                            continue;
                                        player.HasWon = player.Type != PlayerType.AI;
                                    }
                                    Instance.SetIsGameOver( true );
                                }
                                else
                                {
                                    foreach ( Player player in Instance.players )
                                    {
                                        if ( !player.GetIsHumanOrAIPlayerInTheGame() )
                                            continue;
                                        player.HasWon = player.Type == PlayerType.AI;
                                    }
                                    Instance.SetIsGameOver( true );
                                }
                            }
                        }

                        // This runs in the same pass that ended the game, since the enclosing
                        // check skips the block once IsGameOver is set. Only the host sends the AI
                        // victory voice command, and only when the player shown in this process's
                        // UI did not win.
                        if ( IsGameOver && !GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).HasWon )
                        {
                            if ( Instance.IsGameHostNonSim )
                                Instance.SendAIVoiceCommand( AIVoiceCommand.AIVictory );
                        }
                    }
                    #endregion
                }

                // Throttles are initialized once per turn on cycle 1 but updated on every cycle,
                // before any planet or unit spends points.
                PerformanceThrottling.UpdateThrottlesForNewCycle();

                // Hold-Shift multi-placement applies in ship placement with the default
                // single-unit template, unless the option disables it. Holding the left mouse on
                // empty space with Shift places more units, at most once per 300 ms and not while
                // the last placement indicator was red. Build5 is checked before Build10; with
                // neither held, one unit is placed.
                switch ( this.InputMode )
                {
                    case InputMode.ShipPlacement:
                        if ( this.ShipPlacementConstructionTemplate == this.DefaultSinglePlacementConstructionTemplate &&
                             !this.GameSettings.DisableHoldShiftToMultiPlace )
                        {
                            if ( this.IsMouseDownLeftOnEmpty &&
                                 this.ActiveKeyBinds[(int)KeyBind.Shift] &&
                                 !this.LastShipPlacementModeRed &&
                                 ( DateTime.Now - this.LastShipPlacementModeTime ).TotalMilliseconds > 300 )
                            {
                                int amount = this.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 :
                                             this.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? 10 : 1;

                                // The unit type comes from the default template's first placement.
                                // A null entry in the unit type table, or a type that disallows
                                // multi-placement, places nothing.
                                ForegroundObjectType fgType = this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem;
                                ForegroundUnitType unit = null;
                                if ( DatabaseContent.UnitTypes[(int)fgType] != null )
                                    unit = DatabaseContent.UnitTypes[(int)fgType];

                                if ( unit != null &&
                                    !unit.Immutable.DisallowMultiPlace )
                                {
                                    // One PlaceNewShip command is requested per unit, all at the
                                    // current world mouse point on the local current planet. The
                                    // final argument is 1 for a batch of 5 or 10 and 0 for a
                                    // single unit.
                                    for ( int p = 0; p < amount; p++ )
                                    {
                                        GameCommand placeCommand = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                                        placeCommand.Fill( -1,
                                            this.buildingObject == null ? -1 : this.buildingObject.FGObjectNumber,
                                            (int)fgType,
                                            this.relatedPlayer,
                                            this.LocalCurrentPlanetNonSim.PlanetNumber,
                                            ZenmevelMouseInput.NonGUIInstance.WorldPoint.X,
                                            ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y,
                                            0,
                                            amount > 1 ? 1 : 0 );
                                        Instance.RequestGameCommand( placeCommand );
                                    }
                                    // The timestamp restarts the 300 ms spacing. If Shift is not
                                    // held, placement mode ends and the default template's unit is
                                    // reset to None.
                                    this.LastShipPlacementModeTime = DateTime.Now;
                                    if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] )
                                    {
                                        this.InputMode = InputMode.Normal;
                                        this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                        this.ShipPlacementConstructionTemplate = this.DefaultSinglePlacementConstructionTemplate;
                                    }
                                }
                            }
                        }
                        break;
                }

                // Construction runs as three separate passes over all players. Every player's
                // pre-compile step finishes before any player's construction event, and every
                // event finishes before any post-compile step.
                if ( DoFullRunOnCurrentTurn )
                {
                    for ( i = 0; i < players.Length; i++ )
                        players[i].PreCompileConstructionEventData();
                    for ( i = 0; i < players.Length; i++ )
                        players[i].DoConstructionEvent();
                    for ( i = 0; i < players.Length; i++ )
                        players[i].PostCompileConstructionEventData();
                }
                //limit the updates based upon the size of the game
                int maxAIUpdatesToSend = this.GlobalShipCount / 300;
                // The AI update budget for this cycle is one per 300 ships, with a floor of 50.
                // 30000 ships allow 100; 9000 ships give 30, which is raised to 50. The budget is
                // shared by every planet's units and the cold-storage pass after the planet loop,
                // and any amount left over ends a sync round.
                if ( maxAIUpdatesToSend < 50 )
                    maxAIUpdatesToSend = 50;

                // With more than 15000 unit updates already queued for the AI, the budget drops to
                // 0 for this cycle. That also keeps the sync round markers and cycle counter from
                // advancing.
                if ( AILoop.Instance.QueuedUnitUpdates.Count > 15000 ) //if there's large outstanding backlog, don't pull any more and just do it on the AI side
                    maxAIUpdatesToSend = 0;

                // Removal lists start empty each cycle; entries added during the planet pass are
                // processed together after it.
                removingFG.Clear();
                removingOther.Clear();

                // On statistics turns, galaxy-wide counters and strengths are zeroed so the planet
                // pass can rebuild them. Between statistics turns they keep the last totals, which
                // is what other readers see.
                if ( IsFullStatisticsAndColdStorageTurn )
                {
                    NumberOtherMovingObjects = 0;
                    NumberAIGuardingShips = 0;
                    NumberAISpecialForcesShips = 0;
                    NumberAIColdStorageShips = 0;
                    NumberOutstandingCollisions = 0;
                    NumberAIFreeShips = 0;
                    NumberAIAstroTrains = 0;
                    NumberAIAstroTrainsMoving = 0;
                    PlayerTotalPlanetCountSim = 0;
                    EnemyAttackingPlanetCountSim = 0;
                    EnemyAttackingPlanetIDsNonSim.Clear();
                    EnemyAttackingCountSim = 0;
                    EnemyAttackingStrengthSim = Mat.Zero;
                    EnemyThreateningCountSim = 0;
                    EnemyThreateningStrengthSim = Mat.Zero;
                    EnemyMassiveThreateningCountSim = 0;
                    EnemyMassiveThreateningStrengthSim = Mat.Zero;
                    EnemySwallowedCountSim = 0;
                    EnemySwallowedHealthSim = 0;
                    EnemySwallowedMaxHealthSim = 0;
                    // Units whose type ProtectsCoreAIGuardPosts use a two-list rotation. The list
                    // filled during the previous statistics pass becomes the Last list, and Next
                    // is emptied to be refilled in this pass. Each such unit's planet is also
                    // marked as having had a core shield generator this session.
                    LastAIProtectingCoreAIGuardPostsSim.Clear();
                    for ( i = 0; i < NextAIProtectingCoreAIGuardPostsSim.Count; i++ )
                    {
                        ForegroundObject fgo = NextAIProtectingCoreAIGuardPostsSim[i];
                        LastAIProtectingCoreAIGuardPostsSim.Add( fgo );
                        if ( fgo.CurrentPlanet != null )
                        {
                            if ( !fgo.CurrentPlanet.HasEverHadCoreShieldGeneratorDuringThisSession )
                                fgo.CurrentPlanet.HasEverHadCoreShieldGeneratorDuringThisSession = true;
                        }
                    }
                    NextAIProtectingCoreAIGuardPostsSim.Clear();
                    PlayerMilitaryStrengthSim = Mat.Zero;

                    // Wave counts skip final cross-planet attacks. Other cross-planet attacks
                    // count their override ship number, and normal waves their total ships; a
                    // normal wave of 40 plus a cross-planet attack overriding to 25 gives 65.
                    EnemyWaveCountSim = 0;
                    foreach ( InboundWave wave in InboundWaves )
                    {
                        if ( wave.IsFinalCPA )
                            continue;
                        if ( wave.IsCrossPlanetAttack )
                            EnemyWaveCountSim += (int)wave.OverrideNumberOfShipsForCPA;
                        else
                            EnemyWaveCountSim += wave.TotalShipsInWave;
                    }
                    // Planets that are not obstacles clear their alert lists and attack counts,
                    // copy each Next strength into its Last counterpart, and zero the Next one.
                    // Next values are filled during this pass, so Last values describe a complete
                    // earlier statistics pass rather than a partial one.
                    foreach ( Planet planet in Instance.planets )
                    {
                        if ( planet.IsObstacle )
                            continue;
                        planet.ClickablePresenceAlertLocaValues.Clear();
                        planet.NonClickablePresenceAlertLocaValues.Clear();
                        planet.AttackingShipsCountSim = 0;
                        planet.AttackingShipsStrengthSim = Mat.Zero;
                        planet.ThreatShipsCountSim = 0;
                        planet.LastThreatShipsStrengthSim = planet.NextThreatShipsStrengthSim;
                        planet.LastAIMilitaryStrengthSim = planet.NextAIMilitaryStrengthSim;
                        planet.LastAINonTransportedMilitaryStrengthSim = planet.NextAINonTransportedMilitaryStrengthSim;
                        planet.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim;
                        planet.LastHumanMilitaryStrengthSim = planet.NextHumanMilitaryStrengthSim;
                        planet.LastWaitingAIThreatSim = planet.NextWaitingAIThreatSim;
                        planet.NextThreatShipsStrengthSim = Mat.Zero;
                        planet.NextAIMilitaryStrengthSim = Mat.Zero;
                        planet.NextAINonTransportedMilitaryStrengthSim = Mat.Zero;
                        planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
                        planet.NextHumanMilitaryStrengthSim = Mat.Zero;
                        planet.NextWaitingAIThreatSim = Mat.Zero;
                    }
                }

                // The cutoff serves two purposes. It keeps units created within the last 30 game
                // seconds out of cold storage. It also defines what counts as recently angered or
                // alerted in the guard logic: at second 500 the cutoff is 470, so an attack at 480
                // counts.
                int guardPostCutoff = this.GameSecond - 30; //because when we put it into cold storage, that might be a few seconds ago by now
                bool isMyShip = false;
                bool isAIShip = false;
                bool isPlanetCountedAsAttacked = false;
                bool hadAIShip = false;
                bool isFullColdStorage = false;
                // At most 200 units per cycle, across all planets, are stamped for the
                // cold-storage check. Whether this budget runs out decides if
                // PutIntoColdStorageCycle advances after the pass.
                int numberOfColdStoragesRemaining = 200;

                // Cold storage caps depend on the highest AI difficulty and the highest effective
                // progression among all players. Difficulty starts at 1 and progression at 0, so
                // those apply when no player is higher.
                FInt maxAIDifficulty = FInt.OneF;
                int maxProgression = 0;
                foreach ( Player player in players )
                {
                    if ( player.AIDifficulty > maxAIDifficulty )
                        maxAIDifficulty = player.AIDifficulty;
                    if ( player.AIProgressionLevelEffective > maxProgression )
                        maxProgression = player.AIProgressionLevelEffective;
                }

                // A non-default AI ship cap scale multiplies progression before it is subtracted
                // from the caps; scale 1.5 turns progression 80 into 120.
                if ( Options.UnitCapScale.AIShipCapAbnormalScale != Mat.One )
                    maxProgression = ( Options.UnitCapScale.AIShipCapAbnormalScale * maxProgression ).IntValue;

                int halfMaxProgression = maxProgression / 2;

                // Caps are base values minus half the progression, while difficulty 8 and above
                // subtracts the full progression from difficulty-specific values. Example:
                // progression 100 at difficulty 7 gives MaxColdStorageCountNormal7 - 50; at
                // difficulty 9, MaxColdStorageCountNormal9 - 100. Below 5 the Base values apply.
                // Home and core planets use the HomeCore variants.
                int maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormalBase - halfMaxProgression;
                int maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCoreBase - halfMaxProgression;

                if ( maxAIDifficulty >= 10 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal10 - maxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore10 - maxProgression;
                }
                else if ( maxAIDifficulty >= 9 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal9 - maxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore9 - maxProgression;
                }
                else if ( maxAIDifficulty >= 8 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal8 - maxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore8 - maxProgression;
                }
                else if ( maxAIDifficulty >= 7 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal7 - halfMaxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore7 - halfMaxProgression;
                }
                else if ( maxAIDifficulty >= 6 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal6 - halfMaxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore6 - halfMaxProgression;
                }
                else if ( maxAIDifficulty >= 5 )
                {
                    maxColdStorageCountNormal = Options.UnitCapScale.MaxColdStorageCountNormal5 - halfMaxProgression;
                    maxColdStorageCountHomeCore = Options.UnitCapScale.MaxColdStorageCountHomeCore5 - halfMaxProgression;
                }

                // At most one barracks forms per game second, and only on a planet numbered higher
                // than the last one used, so successive barracks move forward through the planets.
                // After more than 5 seconds without one, the index resets to -1 and the search
                // starts again from the lowest number. Example: barracks on planet 3 at second
                // 100; planet 2 becomes eligible once the reset happens at second 106.
                if ( LastBarracksGameSecondSim < GameSecond - 5 )
                {
                    if ( LastBarracksPlanetIndexSim >= 0 )
                        LastBarracksPlanetIndexSim = -1; //reset to re-search the planets
                }

                // Only two unsettled cold-storage units per cycle, across all planets, may run
                // their collision check.
                int maxColdStorageBreakouts = 2;
                int realPlanetIndex = this.CurrentAISyncCycleNonSim - 20;
                // Evaluated after ProcessCycle was incremented, this is true on the last two
                // cycles of a turn. With 4 cycles per turn that is cycles 3 and 4, and with 1
                // cycle it is cycle 1. Unit recalculations run only when it is set.
                bool runEvenDisabled = ProcessCycle >= CurrentCyclesPerTurn - 1;
                bool mayReleaseFromColdStorage = true;

                #region Per-Planet
                // Obstacles still get command-station, rollup and unit processing in this loop;
                // only the per-second and per-minute planet upkeep is skipped for them.
                for ( i = 0; i < planets.Count; i++ )
                {
                    Planet planet = planets[i];
                    if ( !planet.IsObstacle )
                    {
                        if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                        {
                            planet.EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS();
                        }

                        if ( this.IsSimulatingFirstCycleOfGameMinute )
                        {
                            if ( planet.PrimaryReinforcementType == ShipType.None )
                                planet.PickNewReinforcementTypes();

                            //trim heap usage
                            planet.TrimHeapUsageDuringPlay( false );
                        }
                    }
                    // CurrentPlanetIndex lets throttling code see which planet is being processed;
                    // it is reset to -1 after the loop.
                    PerformanceThrottling.CurrentPlanetIndex = i;
                    // The debug stopwatch keeps running. The reading at the planet's start is
                    // stored here and replaced by the elapsed difference once the planet's work is
                    // done.
                    if ( debugMeasureTimePerPlanet )
                    {
                        if ( !debugTimer.IsRunning ) debugTimer.Start();
                        lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds;
                    }
                    // A planet without an orbital command station is set to have no controlling
                    // player before anything reads ControllingPlayer.
                    if ( planet.OrbitalCommandStation == null )
                        planet.SetControllingPlayer( -1 );

                    // isMyShip is true when a non-AI player controls the planet, and isAIShip when
                    // an AI player does. hadAIShip additionally requires the AI-held planet to
                    // have been a home planet or to be a core AI planet; it selects the home/core
                    // cold storage caps below.
                    isMyShip = planet.ControllingPlayer >= 0 && players[planet.ControllingPlayer].Type != PlayerType.AI;
                    isAIShip = !isMyShip && planet.ControllingPlayer >= 0;
                    hadAIShip = isAIShip && ( planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet );
                    isPlanetCountedAsAttacked = false;


                    // Counts planets held by non-AI players, on statistics turns only.
                    if ( isMyShip && IsFullStatisticsAndColdStorageTurn )
                        PlayerTotalPlanetCountSim++;
                    // Team rollups are recalculated before the planet's units are processed in
                    // this cycle, so the enemy counts read below reflect that recalculation.
                    for ( int t = 0; t < planet.TeamUnits.Length; t++ )
                        planet.TeamUnits[t].Recalculate();

                    List<ForegroundObject> units = planet.FgPlayerUnits;


                    #region Do Flares if any are present
                    // Each cycle with whiteout remaining lowers it by one and plays the explosion
                    // sound, so a whiteout of 3 sounds on three cycles.
                    if ( planet.WhiteoutAmount > 0 )
                    {
                        planet.WhiteoutAmount--;
                        this.PlaySound( "NuclearExplosion3", SoundType.Explosion );
                    }
                    #endregion

                    #region FG Part: Moving the sims
                    // Find counts restart at zero for each planet every cycle and are rebuilt from
                    // the units while the input mode is FindShips.
                    planet.FindCount = 0;
                    planet.TransportFindCount = 0;
                    PlanetUnitRollup rollup = planet.TeamUnits[(int)PlanetTeamType.Enemy];
                    // A planet is simmed when any human player's synced local data says they are
                    // viewing it. Such planets are kept out of cold storage and summarized
                    // processing.
                    bool simmed = false;
                    foreach ( Player player in Instance.players )
                    {
                        if ( player.Type != PlayerType.Player )
                            continue;
                        if ( player.SyncedLocalDataSim.PlanetNumber == planet.PlanetNumber ) //we do a lot of work for the player
                        {
                            simmed = true;
                            break;
                        }
                    }
                    // A planet counts as summarized when all of these hold: it has cold storage
                    // units, its enemy team rollup is empty, it is uncontrolled or controlled by a
                    // player number above 8, and no human is viewing it.
                    planet.IsFullColdStorage = planet.FgColdStorageUnits.Count > 0 && rollup.EnemyUnits.Count == 0 && ( planet.ControllingPlayer < 0 || planet.ControllingPlayer > 8 ) && !simmed;

                    // On turns that are not statistics turns, a summarized planet only runs
                    // RunOther, and all unit, cold storage and per-planet logic in the else branch
                    // is skipped. On statistics turns every planet takes the full path, so the
                    // counters stay complete.
                    if ( !IsFullStatisticsAndColdStorageTurn && planet.IsFullColdStorage )
                    {
                        this.RunOther( planet, false ); //this will affect the display sims for planet defenders
                    }
                    else
                    {
                        // The local isFullColdStorage decides whether units may enter or stay in
                        // cold storage on this planet. It is true with no enemies, or with fewer
                        // than 30 enemies that are all fully cloaked; chart export and viewed
                        // planets never allow it. Example: 12 enemies with one only partly cloaked
                        // gives false.
                        if ( IsExportingUnitRelativeChart || simmed )
                            isFullColdStorage = false;
                        else
                        {
                            isFullColdStorage = rollup.EnemyUnits.Count == 0;

                            //forts and structures don't count for full cold storage
                            if ( !isFullColdStorage && rollup.EnemyUnits.Count < 30 )
                            {
                                isFullColdStorage = true;
                                for ( int enemyIndex = 0; enemyIndex < rollup.EnemyUnits.Count; enemyIndex++ )
                                {
                                    ForegroundObject enemy = rollup.EnemyUnits[enemyIndex];
                                    if ( enemy.CloakingLevel != CloakingLevel.Full )
                                    {
                                        isFullColdStorage = false;
                                        break;
                                    }
                                }
                            }
                        }

                        // When cold storage is allowed, the stored units are managed here; when it
                        // is not, the else branch takes them out of storage.
                        if ( planet.FgColdStorageUnits.Count > 0 )
                        {
                            if ( isFullColdStorage )
                            {
                                for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                                {
                                    ForegroundObject fg = planet.FgColdStorageUnits[u];
                                    // Unsettled stored units run a collision check only while the
                                    // shared breakout budget remains. A unit reporting a collision
                                    // is flagged for an AI refresh and uses one unit of budget.
                                    if ( !fg.IsSettledAtLocation && maxColdStorageBreakouts > 0 )
                                    {
                                        if ( fg.RunCollisionDetection( false, false, true, null ) )
                                        {
                                            fg.IsAIRefreshNeededNonSim = true;
                                            maxColdStorageBreakouts--;
                                            if ( DebugOutputOn )
                                            {
                                                CollisionsSoFar++;
                                                if ( CollisionsSoFar > 2000000000 ) //big round number under uint.Max
                                                    CollisionsSoFar = 0; //reset so it doesn't oveflow when display debugging
                                            }
                                        }
                                    }
                                    if ( DebugOutputOn && !fg.IsSettledAtLocation && IsFullStatisticsAndColdStorageTurn ) NumberOutstandingCollisions++;
                                }
                                // When the planet has planetary cloakers, every stored unit except
                                // the cloakers themselves is forced to full cloak.
                                if ( planet.FgPlanetaryCloakers.Count > 0 )
                                {
                                    for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                                    {
                                        ForegroundObject fg = planet.FgColdStorageUnits[u];
                                        if ( fg.UnitData.Immutable.Type != ForegroundObjectType.PlanetaryCloaker )
                                            fg.CloakingLevel = CloakingLevel.Full;
                                    }
                                }


                                // A barracks may form when the stored count reaches 100 plus the
                                // doubled ship cap, or 100 plus the difficulty cap computed above,
                                // using home/core values when hadAIShip is set. Example: doubled
                                // cap 300 and difficulty cap 150 trigger at 250 units, because the
                                // lower threshold applies.
                                mayReleaseFromColdStorage = true;
                                if ( planet.FgColdStorageUnits.Count >= 100 + ( hadAIShip ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x : Instance.Options.UnitCapScale.AIShipCapMaxNormal2x )
                                    || planet.FgColdStorageUnits.Count >= 100 + ( hadAIShip ? maxColdStorageCountHomeCore : maxColdStorageCountNormal ) )
                                {
                                    if ( LastBarracksGameSecondSim < GameSecond &&
                                         LastBarracksPlanetIndexSim < planet.PlanetNumber )
                                    {
                                        LastBarracksGameSecondSim = GameSecond;
                                        LastBarracksPlanetIndexSim = planet.PlanetNumber;

                                        workingForegoundObjects.Clear();
                                        int cutoff = 0;
                                        // The cutoff is how many stored units should remain. Below
                                        // BarracksColdStorageFloor plus the doubled cap it is the
                                        // difficulty cap; otherwise it is the plain ship cap. The
                                        // excess, clamped to BarracksMin and BarracksMax, is how
                                        // many mobile, armed units not already being removed are
                                        // gathered in list order.
                                        if ( planet.FgColdStorageUnits.Count < Instance.Options.UnitCapScale.BarracksColdStorageFloor + ( hadAIShip ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x : Instance.Options.UnitCapScale.AIShipCapMaxNormal2x ) )
                                            cutoff = hadAIShip ? maxColdStorageCountHomeCore : maxColdStorageCountNormal;
                                        else
                                            cutoff = hadAIShip ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome : Instance.Options.UnitCapScale.AIShipCapMaxNormal;

                                        int amountToMove = planet.FgColdStorageUnits.Count - cutoff;
                                        if ( amountToMove < Options.UnitCapScale.BarracksMin )
                                            amountToMove = Options.UnitCapScale.BarracksMin;
                                        if ( amountToMove > Options.UnitCapScale.BarracksMax )
                                            amountToMove = Options.UnitCapScale.BarracksMax;

                                        for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                                        {
                                            ForegroundObject fg = planet.FgColdStorageUnits[u];
                                            if ( fg.UnitData.MoveSpeed > 0 &&
                                                 fg.UnitData.AttackPower > 0 &&
                                                 !fg.ToBeRemoved )
                                            {
                                                workingForegoundObjects.Add( fg );
                                                if ( workingForegoundObjects.Count >= amountToMove )
                                                    break;
                                            }
                                        }

                                        // A barracks forms only if at least BarracksCheckFloor
                                        // units were gathered. Those units leave storage and die
                                        // with the absorption cause. The first one's position and
                                        // player become the source of the new object, with player
                                        // 8 used until a unit is read.
                                        if ( workingForegoundObjects.Count >= Instance.Options.UnitCapScale.BarracksCheckFloor )
                                        {
                                            ZenmevelPoint sourcePoint = ZenmevelPoint.Create( 0, 0 );
                                            int player = 8;
                                            bool isFirst = true;
                                            for ( int u = 0; u < workingForegoundObjects.Count; u++ )
                                            {
                                                ForegroundObject fg = workingForegoundObjects[u];
                                                fg.RemoveFromColdStorage();
                                                fg.Die( DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA, null );
                                                if ( isFirst )
                                                {
                                                    isFirst = false;
                                                    sourcePoint = fg.LocationCenter;
                                                    player = fg.UnitData.PlayerNumber;
                                                }
                                            }

                                            // Blocks the single-unit release below for this planet
                                            // in the same cycle.
                                            mayReleaseFromColdStorage = false;

                                            //OK, we are over the cap!  We need to do something about that!
                                            StringBuilder sb = new StringBuilder( workingForegoundObjects.Count * 7 );
                                            // The gathered types become a comma-separated list of
                                            // integer type values, such as "12,12,40", which is
                                            // the command's payload.
                                            bool isFirst2 = true;

                                            bool isThreatHeavy = false;
                                            int threatCount = 0;
                                            foreach ( ForegroundObject fg in workingForegoundObjects )
                                            {
                                                if ( isFirst2 )
                                                    isFirst2 = false;
                                                else
                                                    sb.Append( "," );
                                                sb.Append( (int)fg.UnitData.Immutable.Type );
                                                if ( fg.AIBehaviorType == AIBehaviorType.ThreatFleet )
                                                    threatCount++;
                                            }
                                            // The group is threat-heavy when more than a quarter
                                            // of it belongs to the threat fleet: 11 of 40
                                            // qualifies, 10 of 40 does not, since 40/4 is 10.
                                            if ( threatCount > workingForegoundObjects.Count / 4 )
                                                isThreatHeavy = true;

                                            ForegroundObjectType type = ForegroundObjectType.AIBarracks;
                                            // A barracks is chosen unless the planet already has
                                            // one or the group is threat-heavy; then a carrier is
                                            // used. Its grade comes from the controlling player's
                                            // AI tech level, at least 1. Levels 2 to 5 pick
                                            // carriers II to V, and any other level the base
                                            // carrier.
                                            if ( planet.FgAIBarracks.Count >= 1 || isThreatHeavy )
                                            {
                                                int techLevel = 1;
                                                if ( planet.ControllingPlayer >= 0 )
                                                {
                                                    Player controllingPlayer = Instance.players[planet.ControllingPlayer];
                                                    if ( controllingPlayer.AITechLevel > techLevel )
                                                        techLevel = controllingPlayer.AITechLevel;
                                                }
                                                switch ( techLevel )
                                                {
                                                    case 2: type = ForegroundObjectType.AICarrierII; break;
                                                    case 3: type = ForegroundObjectType.AICarrierIII; break;
                                                    case 4: type = ForegroundObjectType.AICarrierIV; break;
                                                    case 5: type = ForegroundObjectType.AICarrierV; break;
                                                    default: type = ForegroundObjectType.AICarrier; break;
                                                }
                                            }

                                            // The alert is raised on whichever process reaches
                                            // this point. The creation command is requested only
                                            // by the host, and only when the payload is not empty.
                                            if ( type == ForegroundObjectType.AIBarracks )
                                                Player.AddGeneralTextAlert( Language.Current.GetValue( "AIBarracksCreated" ) + workingForegoundObjects.Count.ToString( "#,##0" ) + " - " + planet.Name );
                                            else
                                                Player.AddGeneralTextAlert( DatabaseContent.FgPrototypes[(int)type].UnitData.Immutable.TypeName + " " + Language.Current.GetValue( "AICarrierCreated" ) + workingForegoundObjects.Count.ToString( "#,##0" ) + " - " + planet.Name );

                                            if ( IsGameHostNonSim )
                                            {
                                                if ( sb.Length > 0 )
                                                {
                                                    GameCommand barracksCommand = GameCommand.Create( GameCommandType.AICreateBarracks, false );
                                                    // The command carries the chosen type, source
                                                    // player, planet, source position and type list. The
                                                    // last argument is -570 for threat-heavy groups and
                                                    // 0 otherwise.
                                                    barracksCommand.Fill( -1,
                                                        (int)type,
                                                        player,
                                                        planet.PlanetNumber,
                                                        sourcePoint.X,
                                                        sourcePoint.Y,
                                                        sb.ToString(),
                                                        isThreatHeavy ? -570 : 0 );
                                                    Instance.RequestGameCommand( barracksCommand );
                                                }
                                            }
                                        }
                                        workingForegoundObjects.Clear();
                                    }
                                }
                                // One unit per planet per cycle is released from cold storage when
                                // three things hold: no barracks formed here this cycle, the
                                // planet holds more than its difficulty cap, and galaxy-wide enemy
                                // attacking plus threatening strength is below a threshold.
                                if ( mayReleaseFromColdStorage )
                                {
                                    FInt referenceStrength = DatabaseContent.UnitTypes[(int)ForegroundObjectType.Fighter].Strength;
                                    // The threshold is twenty fighters' strength times whole game
                                    // hours elapsed. With fighter strength 5 it is 0 in the first
                                    // hour, 100 from second 3600 and 200 from 7200. In the first
                                    // hour the strength sum would have to be below zero.
                                    int releaseThreshold = ( referenceStrength * 20 ).IntValue * ( Instance.GameSecond / 3600 );
                                    if ( EnemyAttackingStrengthSim + EnemyThreateningStrengthSim < releaseThreshold &&
                                         planet.FgColdStorageUnits.Count > ( hadAIShip ? maxColdStorageCountHomeCore : maxColdStorageCountNormal ) )
                                    {
                                        // The first mobile, armed unit that is not a starship,
                                        // guardian or sentinel is released, set to normal
                                        // behaviour and cleared of its guard post; the loop stops
                                        // after that one.
                                        for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                                        {
                                            ForegroundObject fg = planet.FgColdStorageUnits[u];
                                            if ( fg.UnitData.MoveSpeed > 0 &&
                                                 fg.UnitData.AttackPower > 0 &&
                                                 !fg.UnitData.Immutable.IsStarship &&
                                                 fg.UnitData.Immutable.ShipType != ShipType.Guardian &&
                                                 fg.UnitData.Immutable.ShipType != ShipType.AISentinel )
                                            {
                                                fg.RemoveFromColdStorage();
                                                fg.AIBehaviorType = AIBehaviorType.Normal;
                                                fg.SetGuardingObject( null, false );
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With cold storage disallowed on this planet, units in the stored
                                // list are taken out of cold storage.
                                for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                                {
                                    ForegroundObject fg = planet.FgColdStorageUnits[u];
                                    fg.RemoveFromColdStorage();
                                }
                            }
                        }
                        // Statistics turns add the planet's stored count as it stands after any
                        // releases and barracks above.
                        if ( IsFullStatisticsAndColdStorageTurn )
                            NumberAIColdStorageShips += planet.FgColdStorageUnits.Count;

                        // Main loop over the planet's live units. The unit index is published to
                        // the throttling code so resume positions can be compared.
                        for ( int u = 0; u < units.Count; u++ )
                        {
                            ForegroundObject fg = units[u];
                            PerformanceThrottling.CurrentFGObjectIndex = u;

                            // Units already marked for removal or regeneration go straight to the
                            // removal list and skip everything else this cycle. Units at zero
                            // health or below die here and are listed too.
                            if ( fg.ToBeRemoved || fg.ToBeRegeneratedOnAnotherPlanet )
                            {
                                removingFG.Add( fg );
                                continue;
                            }
                            if ( fg.Health <= 0 )
                            {
                                fg.Die( DeathCause.HadZeroHealthInFGLoop, null );
                                removingFG.Add( fg );
                                continue;
                            }
                            #region Cold Storage Part, and FG Part: Findships
                            // AI sync and cold-storage entry are skipped during chart export.
                            if ( !IsExportingUnitRelativeChart ) //don't do AI stuff for unit relative charting
                            {
                                // AISyncChecking receives the shared budget by reference and may
                                // spend from it. Whatever remains afterwards decides whether the
                                // sync round markers reset.
                                fg.AISyncChecking( realPlanetIndex, ref maxAIUpdatesToSend );

                                // A unit whose stamp is behind the current cold-storage cycle
                                // spends one of the 200 checks and is stamped, so it is examined
                                // at most once per cold-storage cycle. It enters storage only on
                                // cycle 1, only when the planet allows cold storage, and only for
                                // AI-owned units that existed before the cutoff.
                                if ( numberOfColdStoragesRemaining > 0 &&
                                    fg.PutIntoColdStorageCycle < PutIntoColdStorageCycle )
                                {
                                    numberOfColdStoragesRemaining--;
                                    fg.PutIntoColdStorageCycle = PutIntoColdStorageCycle;

                                    if ( isFullColdStorage && ProcessCycle == 1 &&
                                         fg.UnitData.Player.Type == PlayerType.AI &&
                                         fg.ExistedSinceGameSecond < guardPostCutoff ) //not brand new ones created this second
                                    {
                                        if ( fg.PutInColdStorage() )
                                        {
                                            // The continue also skips every other step for the
                                            // unit that was just stored.
                                            u--; //the list shifted, so re-check this index next time through
                                            continue;
                                        }
                                    }
                                }
                                // Units whose type skips all processing are passed over entirely
                                // while idle. Idle means: not paralysed, no engine damage, full
                                // health or no regeneration, no enemies in their rollup, and not a
                                // cloaking unit below full cloak. Such units also skip the removal
                                // and find-count steps below.
                                if ( fg.UnitData.Immutable.IsAllProcessingSkipped &&
                                     fg.ParalysisSeconds <= 0 &&
                                     fg.EngineDamage <= 0 &&
                                     ( fg.Health >= fg.UnitData.MaxHealth || fg.UnitData.RegenPerSecond <= 0 ) &&
                                     ( fg.CurrentRollup == null || fg.CurrentRollup.EnemyUnits.Count == 0 ) &&
                                     !( fg.UnitData.Immutable.HasCloaking && fg.CloakingLevel != CloakingLevel.Full )
                                     )
                                    continue;

                                // Fills the Next list that the next statistics reset moves into
                                // LastAIProtectingCoreAIGuardPostsSim.
                                if ( IsFullStatisticsAndColdStorageTurn && fg.UnitData.Immutable.ProtectsCoreAIGuardPosts )
                                    NextAIProtectingCoreAIGuardPostsSim.Add( fg );

                                //if it's an AI ship
                                if ( ( fg.UnitData.Player.Type == PlayerType.AI ||
                                        ( fg.ActionStatus == ActionStatus.MinorFaction &&
                                          ( fg.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ||
                                            fg.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ) ) ) &&
                                      IsFullStatisticsAndColdStorageTurn )
                                {
                                    // AI units, and minor faction units allied to the AI or
                                    // hostile to all, feed AI statistics on statistics turns.
                                    // Dangerous ones add their strength to the planet's AI totals;
                                    // the non-transported total uses the two-argument strength
                                    // call. The human-friendly evaluation total grows only when
                                    // the type counts for it and the unit is not cloaked at all.
                                    if ( fg.UnitData.Immutable.IsDangerousShip )
                                    {
                                        FInt amountToAdd = fg.GetCurrentStrength( false );
                                        planet.NextAIMilitaryStrengthSim += amountToAdd;
                                        planet.NextAINonTransportedMilitaryStrengthSim += fg.GetCurrentStrength( false, false );
                                        if ( fg.UnitData.Immutable.CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength &&
                                             fg.CloakingLevel == CloakingLevel.None )
                                            planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim += amountToAdd;
                                        // On a planet held by a non-AI player, the unit counts as
                                        // attacking unless its type is never an attack or threat.
                                        // Elsewhere it counts as a threat only if it is mobile,
                                        // free or loosely coordinated, not special forces, not a
                                        // roamer on an AI planet, and able to use wormholes.
                                        if ( isMyShip )
                                        {
                                            if ( !fg.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat )
                                            {
                                                // The first time a unit is counted as attack or
                                                // threat it is marked so and flagged for an AI
                                                // refresh; later counts do not flag it again.
                                                if ( !fg.WasAIShipLastMarkedAsAttackOrThreatSim )
                                                {
                                                    fg.WasAIShipLastMarkedAsAttackOrThreatSim = true;
                                                    fg.IsAIRefreshNeededNonSim = true;
                                                }
                                                // The ship count for the unit is itself, plus
                                                // transported units unless the carrier swallows
                                                // ships, plus barracks contents. Example: 4 carried
                                                // and 10 in barracks give 15. Swallowed units in
                                                // normal status go to the swallowed count and health
                                                // totals instead.
                                                long additionalShipCount = 1;
                                                if ( fg.TransportObjects != null && fg.TransportObjects.Count > 0 )
                                                {
                                                    if ( fg.UnitData.Immutable.SwallowsEnemyShips )
                                                    {
                                                        for ( int cargoIndex = 0; cargoIndex < fg.TransportObjects.Count; cargoIndex++ )
                                                        {
                                                            ForegroundObject carried = fg.TransportObjects[cargoIndex];
                                                            if ( carried.ActionStatus != ActionStatus.Normal )
                                                                continue;
                                                            EnemySwallowedCountSim++;
                                                            EnemySwallowedHealthSim += carried.Health;
                                                            EnemySwallowedMaxHealthSim += carried.UnitData.MaxHealth;
                                                        }
                                                    }
                                                    else
                                                        additionalShipCount += fg.TransportObjects.Count;
                                                }
                                                if ( fg.BarracksContainedUnits != null && fg.BarracksContainedUnits.Count > 0 )
                                                {
                                                    additionalShipCount += fg.BarracksContainedUnits.Count;
                                                }
                                                EnemyAttackingCountSim += (int)additionalShipCount;
                                                planet.AttackingShipsCountSim += (int)additionalShipCount;
                                                FInt amount = fg.GetCurrentStrength( false );
                                                EnemyAttackingStrengthSim += amount;
                                                planet.AttackingShipsStrengthSim += amount;
                                                // Each planet adds to the attacked-planet count and
                                                // ID list at most once per pass, because the flag is
                                                // reset for each planet.
                                                if ( !isPlanetCountedAsAttacked )
                                                {
                                                    isPlanetCountedAsAttacked = true;
                                                    EnemyAttackingPlanetCountSim++;
                                                    EnemyAttackingPlanetIDsNonSim.Add( planet.PlanetNumber );
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if ( fg.UnitData.MoveSpeed > 0 &&
                                                ( fg.GuardingObject == null || ( fg.CoordinatingShip != null && !fg.CoordinatingShip.UnitData.Immutable.UseTightCoordinationRules ) ) &&
                                                 fg.AIBehaviorType != AIBehaviorType.SpecialForces &&
                                                 ( !isAIShip || fg.AIBehaviorType != AIBehaviorType.PlantaryRoamer ) &&
                                                 fg.GetEffectiveCanGoThroughWormholes() )
                                            {
                                                if ( !fg.WasAIShipLastMarkedAsAttackOrThreatSim )
                                                {
                                                    fg.WasAIShipLastMarkedAsAttackOrThreatSim = true;
                                                    fg.IsAIRefreshNeededNonSim = true;
                                                }
                                                long additionalShipCount = 1;
                                                if ( fg.TransportObjects != null && fg.TransportObjects.Count > 0 )
                                                {
                                                    if ( fg.UnitData.Immutable.SwallowsEnemyShips )
                                                    {
                                                        for ( int cargoIndex = 0; cargoIndex < fg.TransportObjects.Count; cargoIndex++)
                                                        {
                                                            ForegroundObject carried = fg.TransportObjects[cargoIndex];
                                                            if ( carried.ActionStatus != ActionStatus.Normal )
                                                                continue;
                                                            EnemySwallowedCountSim++;
                                                            EnemySwallowedHealthSim += carried.Health;
                                                            EnemySwallowedMaxHealthSim += carried.UnitData.MaxHealth;
                                                        }
                                                    }
                                                    else
                                                        additionalShipCount += fg.TransportObjects.Count;
                                                }
                                                if ( fg.BarracksContainedUnits != null && fg.BarracksContainedUnits.Count > 0 )
                                                {
                                                    additionalShipCount += fg.BarracksContainedUnits.Count;
                                                }
                                                // Threat counts mirror the attack counts. Massive
                                                // ships that are not minor faction units are also
                                                // tallied separately.
                                                EnemyThreateningCountSim += (int)additionalShipCount;
                                                if ( fg.UnitData.Immutable.IsMassiveShip &&
                                                     fg.ActionStatus != ActionStatus.MinorFaction )
                                                    EnemyMassiveThreateningCountSim += (int)additionalShipCount;
                                                planet.ThreatShipsCountSim += (int)additionalShipCount;
                                                #region ThreatFleet Joinery
                                                // Free, uncoordinated threats in normal status at AI
                                                // difficulty 6 or above, with no galaxy-wide chase
                                                // target, join the threat fleet over time. The first
                                                // qualifying second is recorded; after 1800 game
                                                // seconds of this (450 for cowardly AI types) the
                                                // unit is enlisted. Example: free since 1000 means
                                                // enlisted from second 2800. The recorded second is
                                                // not cleared here when the conditions stop holding.
                                                if ( fg.AIBehaviorType != AIBehaviorType.ThreatFleet &&
                                                    fg.ActionStatus == ActionStatus.Normal &&
                                                    fg.UnitData.Player.AIDifficulty >= 6 &&
                                                    fg.CoordinatingShip == null &&
                                                    ( fg.CoordinatedShips == null || fg.CoordinatedShips.Count <= 0 ) &&
                                                    fg.TargetOfGalaxyWideChase == null )
                                                {
                                                    if ( fg.BeenFreeThreatSinceGameSecond <= 0 )
                                                        fg.BeenFreeThreatSinceGameSecond = Instance.GameSecond;

                                                    int timeNeeded = 1800;
                                                    if ( fg.UnitData.Player.AITypeData.IsCowardly )
                                                        timeNeeded = timeNeeded / 4;
                                                    if ( Instance.GameSecond - fg.BeenFreeThreatSinceGameSecond >= timeNeeded )
                                                        ThreatFleetLogic.Instance.EnlistUnit( fg );
                                                }
                                                #endregion ThreatFleet Joinery
                                                // Threat strength goes to galaxy totals and the
                                                // planet's Next threat strength. Units waiting at a
                                                // focal point that are neither cloaked nor
                                                // camouflaged also add to the planet's waiting
                                                // threat.
                                                FInt amount = fg.GetCurrentStrength( false );
                                                EnemyThreateningStrengthSim += amount;
                                                if ( fg.UnitData.Immutable.IsMassiveShip &&
                                                     fg.ActionStatus != ActionStatus.MinorFaction )
                                                    EnemyMassiveThreateningStrengthSim += amount;
                                                planet.NextThreatShipsStrengthSim += amount;
                                                if ( fg.IsWaitingAtFocalPoint &&
                                                     fg.CloakingLevel == CloakingLevel.None &&
                                                     !fg.IsCamouflaged )
                                                    planet.NextWaitingAIThreatSim += amount;

                                                // During the first 60 game seconds, free threats in
                                                // normal status with no subroutine are switched to
                                                // special forces behaviour.
                                                if ( Instance.GameSecond < 60 &&
                                                     fg.ActionStatus == ActionStatus.Normal &&
                                                     fg.GuardingObject == null &&
                                                     fg.TargetOfGalaxyWideChase == null &&
                                                     fg.SubroutineType == AISubroutineType.None )
                                                    fg.AIBehaviorType = AIBehaviorType.SpecialForces;
                                            }
                                            else
                                            {
                                                // Units that do not qualify as threats still report
                                                // their swallowed cargo.
                                                if ( fg.UnitData.Immutable.SwallowsEnemyShips && fg.TransportObjects != null && fg.TransportObjects.Count  > 0 )
                                                {
                                                    for ( int cargoIndex = 0; cargoIndex < fg.TransportObjects.Count; cargoIndex++ )
                                                    {
                                                        ForegroundObject carried = fg.TransportObjects[cargoIndex];
                                                        if ( carried.ActionStatus != ActionStatus.Normal )
                                                            continue;
                                                        EnemySwallowedCountSim++;
                                                        EnemySwallowedHealthSim += carried.Health;
                                                        EnemySwallowedMaxHealthSim += carried.UnitData.MaxHealth;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    // Presence alerts are built for units past their type's
                                    // build-point display threshold when the type has any alert
                                    // text. The time left is AutoCreateAtBuildPointCount minus
                                    // InternalBuildPoints, formatted by
                                    // Configuration.ToMinutesString.
                                    if ( fg.InternalBuildPoints > fg.UnitData.Immutable.OnlyDisplayAlertsIfInternalBuildPointsGreaterThan &&
                                        ( fg.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet != null ||
                                          fg.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null ) )
                                    {
                                        int timeLeftToSpawn = fg.UnitData.AutoCreateAtBuildPointCount - fg.InternalBuildPoints;
                                        // Alerts are clickable when the planet is held by a non-AI
                                        // player, or when the type shows on scouted planets and
                                        // the planet was scouted recently enough. That means the
                                        // unit cannot move and the planet was scouted since it
                                        // appeared, or scouting is at most 2 seconds old. The
                                        // fixed human-planet text takes precedence over the
                                        // formatted text. Otherwise the formatted text goes to the
                                        // non-clickable list, and Contains checks keep each text
                                        // once per list.
                                        if ( isMyShip ||
                                             ( fg.UnitData.Immutable.DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetWithScouting &&
                                               ( ( fg.UnitData.Immutable.BaseMoveSpeed <= 0 && planet.LastScoutedGameSecond >= fg.ExistedSinceGameSecond ) ||
                                                 planet.LastScoutedGameSecond >= Instance.GameSecond - 2 ) ) ) //for when things cloak, or bleed outside of the scouting area
                                        {
                                            if ( fg.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet != null )
                                            {
                                                if ( !planet.ClickablePresenceAlertLocaValues.Contains( fg.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet ) )
                                                    planet.ClickablePresenceAlertLocaValues.Add( fg.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet );
                                            }
                                            else if ( fg.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null )
                                            {
                                                string alert = string.Format( fg.UnitData.Immutable.AlertLocaValueForExistingAtAll, Configuration.ToMinutesString( timeLeftToSpawn ) );
                                                if ( !planet.ClickablePresenceAlertLocaValues.Contains( alert ) )
                                                    planet.ClickablePresenceAlertLocaValues.Add( alert );
                                            }
                                        }
                                        else if ( fg.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null )
                                        {
                                            string alert = string.Format( fg.UnitData.Immutable.AlertLocaValueForExistingAtAll, Configuration.ToMinutesString( timeLeftToSpawn ) );
                                            if ( !planet.NonClickablePresenceAlertLocaValues.Contains( alert ) )
                                                planet.NonClickablePresenceAlertLocaValues.Add( alert ); //this is for if they left without scouting, so you don't know what's there, but you know that they were once there
                                        }
                                    }
                                }
                                // if it's the human player's ship
                                else if ( fg.UnitData.Player.Type == PlayerType.Player && fg.ActionStatus == ActionStatus.Normal && IsFullStatisticsAndColdStorageTurn )
                                {
                                    // Human units in normal status add strength to the galaxy-wide
                                    // player total on statistics turns. They add to the planet's
                                    // human military strength only when their type is a military
                                    // unit for selection.
                                    FInt amountToAdd = fg.GetCurrentStrength( false );
                                    PlayerMilitaryStrengthSim += amountToAdd;
                                    if ( fg.UnitData.Immutable.IsMilitaryUnitForSelection )
                                        planet.NextHumanMilitaryStrengthSim += amountToAdd;
                                }
                                // Debug-only AI breakdown. The special forces, guarding and free
                                // counts are exclusive and checked in that order; astro trains are
                                // also counted separately, the moving ones being those with a
                                // non-empty destination.
                                if ( DebugOutputOn && fg.UnitData.Player.Type == PlayerType.AI && IsFullStatisticsAndColdStorageTurn )
                                {
                                    if ( fg.AIBehaviorType == AIBehaviorType.SpecialForces )
                                        NumberAISpecialForcesShips++;
                                    else if ( fg.GuardingObject != null )
                                        NumberAIGuardingShips++;
                                    else NumberAIFreeShips++;

                                    if ( fg.UnitData.Immutable.ShipType == ShipType.Astro_Train )
                                    {
                                        NumberAIAstroTrains++;
                                        if ( !Mat.IsPointEmpty( fg.DestinationPoint ) )
                                            NumberAIAstroTrainsMoving++;
                                    }
                                }
                            }
                            #endregion Cold Storage Part, and FG Part: Findships

                            #region FG Part: Non Simmable things
                            // Throttle slots are grouped in blocks of 25 per player: player 2 uses
                            // slots 50 to 74, and its collision check uses slot 70.
                            int player = fg.UnitData.PlayerNumber;
                            int playerLayer = player * 25;
                            //step 2 is to handle collision detection, ONLY for stationary objects
                            //for moving objects, you will want to do it as part of movement to get good "ghosting" behavior
                            if ( !fg.IsSettledAtLocation && fg.DestinationPoint.X == 0 && fg.DestinationPoint.Y == 0 )
                            {
                                // Only stationary units that are not settled run collision
                                // detection here; a zero destination means no move target. The
                                // check needs points left in the player's slot and a position
                                // after the resume point: a later planet, or the same planet at a
                                // higher unit index. Example: resume at planet 3, unit 10 lets
                                // planet 3 unit 11 and all of planet 4 through, but not planet 3
                                // unit 10. Each check costs one point.
                                int throttleLayerNumber = playerLayer + 20;
                                int playerLayerPlanetDiff = i - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[throttleLayerNumber];
                                if ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[throttleLayerNumber] > 0 &&
                                     ( playerLayerPlanetDiff > 0 ||
                                       ( playerLayerPlanetDiff == 0 && u > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleLayerNumber] ) ) )
                                {
                                    if ( fg.RunCollisionDetection( true, false, true, null ) )
                                    {
                                        fg.IsAIRefreshNeededNonSim = true;
                                        if ( DebugOutputOn )
                                        {
                                            CollisionsSoFar++;
                                            if ( CollisionsSoFar > 2000000000 ) //big round number under uint.Max
                                                CollisionsSoFar = 0; //reset so it doesn't oveflow when display debugging
                                        }
                                    }
                                    PerformanceThrottling.DeductFromThrottle( player, ActionThrottlingCategory.CollisionChecks, 1 );
                                }
                            }
                            if ( DebugOutputOn && !fg.IsSettledAtLocation && IsFullStatisticsAndColdStorageTurn )
                                NumberOutstandingCollisions++;
                            #endregion FG Part: Non Simmable things

                            #region FG Part: Simmable things, excluding guard post observation
                            // Recalculation receives isFullStatsAndColdStorage as its first
                            // argument. On turns with more than two cycles, the earlier cycles
                            // skip it.
                            if ( runEvenDisabled )
                            {
                                fg.DoRecalculations( isFullStatsAndColdStorage, true );
                            }
                            #endregion

                            #region FG Part: Move
                            // Movement, combat and AI-unit decisions run only on full-run turns.
                            // Second-based unit timers count down on the first cycle of each game
                            // second.
                            if ( DoFullRunOnCurrentTurn )
                            {
                                if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                                    fg.CountDownSecondsTimers();

                                //Request turn off logic for things that are chasing and not attacking
                                if ( ( fg.ObjectToKill != null || fg.IWasChasingSomethingLastTimeIChecked ) &&
                                     fg.IsBuyQueueEnabled &&
                                     fg.HasSupply &&
                                     !fg.IsSelfBuilding &&
                                     fg.ParalysisSeconds <= 0 &&
                                     fg.FadeInAmount >= 255 )
                                {
                                    // Armed units that are chasing, or were chasing when last
                                    // checked, check whether to stop if they are active, supplied,
                                    // not self-building, not paralysed and fully faded in.
                                    if ( fg.UnitData.AttackPower > 0 )
                                    {
                                        fg.CheckIfIShouldStopChasing();
                                    }
                                }

                                // Units without a current planet skip movement. If such a unit is
                                // no longer in the planet's list, the index steps back so the unit
                                // that moved into its slot is not skipped.
                                if ( fg.CurrentPlanet != null )
                                {
                                    // The first argument is the full-statistics flag on cycle 1
                                    // and false on any other cycle; the second tells the movement
                                    // code whether this is cycle 1.
                                    fg.MovePlayerUnit( ProcessCycle != 1 ? false : isFullStatsAndColdStorage, ProcessCycle == 1 );
                                    if ( fg.CurrentRollup != null )
                                    {
                                        // Types flagged with exotic per-cycle cases handle these
                                        // every cycle: auto-exploration, module movement and
                                        // rebuilds, stranded module deaths, and gradual unloading.
                                        // On the first cycle of each game second they also handle
                                        // spawners, subroutines, abstract factories, launchers,
                                        // enclaves and command-station chasers.
                                        if ( fg.UnitData.Immutable.HasExoticRunNextCycleCase )
                                        {
                                            if ( fg.IsAutoExploring )
                                                AutoExploration.CheckForNewAutoExplorationCommandsSimOnly( fg );

                                            if ( fg.UnitData.Immutable.ShipAttachmentPoints != null )
                                            {
                                                fg.MovePlayerUnitModules();
                                                fg.CheckForModuleRebuild();
                                            }

                                            // A module whose parent is gone, or which is itself
                                            // marked for removal, dies with the stranded-module
                                            // cause.
                                            if ( fg.UnitData.Immutable.ShipType == ShipType.ShipModule &&
                                                 ( fg.ParentShip == null || fg.ToBeRemoved ) )
                                                fg.Die( DeathCause.StrandedModule, null );

                                            // Unloading runs once per game second, or every cycle
                                            // when the type's unload rate is 0. All cargo is
                                            // released at once on a friendly planet, on a neutral
                                            // planet whose rollup has supply, or when planet,
                                            // rollup or rate is missing. On a hostile planet only
                                            // the per-second rate is released. Unloading stops
                                            // once no cargo is left.
                                            if ( fg.Unloading &&
                                                ( fg.LastTransportUnloadGameSecond < Instance.GameSecond || fg.UnitData.Immutable.TransportUnloadsPerGameSecond == 0 ) )
                                            {
                                                bool isAlliedCheck = false;
                                                if ( fg.CurrentPlanet == null || fg.CurrentRollup == null || fg.UnitData.Immutable.TransportUnloadsPerGameSecond == 0 )
                                                    isAlliedCheck = true;
                                                else
                                                {
                                                    if ( fg.CurrentPlanet.ControllingPlayer < 0 )
                                                        isAlliedCheck = fg.CurrentRollup.PlanetHasSupply;
                                                    else
                                                        isAlliedCheck = Player.AreSameTeam( player, fg.CurrentPlanet.ControllingPlayer );
                                                }
                                                if ( isAlliedCheck )
                                                {
                                                    fg.ProgressGradualTransportUnloading( fg.TransportObjects.Count );
                                                }
                                                else
                                                {
                                                    fg.ProgressGradualTransportUnloading( fg.UnitData.Immutable.TransportUnloadsPerGameSecond );
                                                }
                                                fg.LastTransportUnloadGameSecond = Instance.GameSecond;
                                                if ( fg.TransportObjects.Count == 0 )
                                                    fg.Unloading = false;
                                            }

                                            if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                                            {
                                                if ( fg.UnitData.Immutable.AutoCreatesOutsidePossibilities != null ||
                                                     fg.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives != 0 )
                                                {
                                                    SpecialAISubroutineLogic.ProcessSpawnerMainThreadLogic( fg );
                                                }

                                                if ( fg.SubroutineType != AISubroutineType.None )
                                                {
                                                    SpecialAISubroutineLogic.ProcessSubroutineAvatarMainThreadLogic( fg );
                                                }

                                                if ( fg.UnitData.AbstractedAutoFactoryBuildPointsPerShip > 0 )
                                                {
                                                    fg.ProcessAbstractedAutoFactoryLogic();
                                                }

                                                // Types that launch their cargo when they have a
                                                // target release all of it through the gradual
                                                // unloading path once a target exists.
                                                if ( fg.UnitData.Immutable.LaunchesTransportContentsWhenHasObjectToKill &&
                                                    fg.TransportObjects != null &&
                                                    fg.TransportObjects.Count > 0 )
                                                {
                                                    if ( fg.ObjectToKill != null )
                                                        fg.ProgressGradualTransportUnloading( fg.TransportObjects.Count );//just launch all of them at once, but do it via this process
                                                }

                                                if ( fg.UnitData.Immutable.IsPreservationWarden || fg.UnitData.Immutable.IsRoamingEnclave )
                                                {
                                                    fg.ProcessMinorFactionNeinzulEnclaveMainThreadLogic();
                                                }

                                                // Units that chase all human command stations look
                                                // for one whenever they lack a galaxy-wide chase
                                                // target.
                                                if ( fg.UnitData.Immutable.ChasesAllHumanCommandStations &&
                                                    fg.TargetOfGalaxyWideChase == null )
                                                {
                                                    fg.TryToFindHumanCommandStationToChase();
                                                }
                                            }
                                        }

                                        // Protection attempts use the same per-player slot and
                                        // resume rule as collision checks, with the TryProtections
                                        // category. A unit flagged to retry bypasses the throttle,
                                        // clears the flag and is not charged. A normal attempt is
                                        // charged whatever TryProtections returns.
                                        if ( fg.UnitData.Immutable.CanBeProtected )
                                        {
                                            int throttleLayerNumber = playerLayer + (int)ActionThrottlingCategory.TryProtections;
                                            int playerLayerPlanetDiff = i - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[throttleLayerNumber];
                                            if ( ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[throttleLayerNumber] > 0 &&
                                                    ( playerLayerPlanetDiff > 0 ||
                                                      ( playerLayerPlanetDiff == 0 && u > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleLayerNumber] ) ) )
                                                || fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
                                            {

                                                if ( fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
                                                {
                                                    fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = false;
                                                    fg.TryProtections( false );
                                                }
                                                else
                                                {
                                                    PerformanceThrottling.DeductFromThrottle( player, ActionThrottlingCategory.TryProtections, fg.TryProtections( false ) );
                                                }
                                            }
                                        }

                                        // Targeting and combat require supply, no self-building,
                                        // no paralysis and full fade-in.
                                        if ( fg.HasSupply &&
                                             !fg.IsSelfBuilding &&
                                             fg.ParalysisSeconds <= 0 &&
                                             fg.FadeInAmount >= 255 )
                                        {

                                            if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                                            {

                                                if ( this.IsSimulatingFirstCycleOfGameMinute )
                                                {
                                                    fg.TrimHeapUsageDuringPlay( false );
                                                }

                                                // A galaxy-wide chase target that is being removed
                                                // is dropped and the unit flagged for an AI refresh;
                                                // otherwise the chase logic runs.
                                                if ( fg.TargetOfGalaxyWideChase != null )
                                                {
                                                    if ( fg.TargetOfGalaxyWideChase.ToBeRemoved )
                                                    {
                                                        fg.TargetOfGalaxyWideChase = null;
                                                        fg.IsAIRefreshNeededNonSim = true;
                                                    }
                                                    else
                                                    {
                                                        fg.ProcessGalaxyWideChaseLogicForNonAIUnits();
                                                    }
                                                }

                                                if ( fg.CoordinatedShips != null && fg.CoordinatedShips.Count > 0 )
                                                {
                                                    fg.CheckForCoordinatedShipsThatNeedMoveOrders();
                                                }

                                                // Stand-down decisions for AI units in normal status
                                                // run once per game second. IsBuyQueueEnabled acts
                                                // as the active flag: when false, the targeting and
                                                // attack steps below are skipped. Eye types that
                                                // stand down when not triggered only get their
                                                // ability recharge turned off while inactive.
                                                if ( fg.UnitData.Player.Type == PlayerType.AI && fg.ActionStatus == ActionStatus.Normal )
                                                {
                                                    if ( fg.UnitData.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None &&
                                                         fg.UnitData.Immutable.AIEyeBehaviorType.Contains( AIEyeBehaviorType.StandsDownWhenNotTriggered ) )
                                                    {
                                                        if ( !fg.IsBuyQueueEnabled )
                                                            fg.SetAbilityRecharge( false );
                                                    }
                                                    else
                                                    {
                                                        // Units protected by an immobile force field that is
                                                        // not a module go to the else branch; all others
                                                        // follow the guard post rules.
                                                        if ( fg.ProtectingForceField == null || fg.ProtectingForceField.UnitData.MoveSpeed > 0 || fg.ProtectingForceField.UnitData.Immutable.ShipType == ShipType.ShipModule )
                                                        {
                                                            // A guard with no coordinator and no orders leaves
                                                            // its post and becomes active in three cases: the
                                                            // post is dead, removed or on another planet; the
                                                            // unit was angered after the cutoff; or it has a
                                                            // live non-scout target within detection range.
                                                            // Units that are not guarding, or that have orders
                                                            // or a coordinator, are simply made active.
                                                            if ( fg.GuardingObject != null && fg.CoordinatingShip == null && fg.UnitData.Immutable.ShipType != ShipType.ShipModule &&
                                                                ( fg.CurrentCommands == null || fg.CurrentCommands.Count == 0 ) )
                                                            {
                                                                if ( fg.GuardingObject.Health <= 0 || fg.GuardingObject.ToBeRemoved || fg.GuardingObject.CurrentPlanet != fg.CurrentPlanet )
                                                                {
                                                                    //sanity check
                                                                    fg.SetGuardingObject( null, true );
                                                                    fg.IsBuyQueueEnabled = true;
                                                                }
                                                                else if ( fg.LastAngeredGameSecond >= guardPostCutoff )
                                                                {
                                                                    fg.SetGuardingObject( null, true );
                                                                    fg.IsBuyQueueEnabled = true;
                                                                }
                                                                else if ( fg.ObjectToKill != null && fg.ObjectToKill.ActionStatus == ActionStatus.Normal )
                                                                {
                                                                    switch ( fg.ObjectToKill.UnitData.Immutable.ShipType )
                                                                    {
                                                                        // A scout target of any of these three classes does
                                                                        // not pull a guard off its post by this rule.
                                                                        case ShipType.Scout:
                                                                        case ShipType.Scout_Starship:
                                                                        case ShipType.SpirecraftScout:
                                                                            break;
                                                                        default:
                                                                            {
                                                                                // Detection range is the smallest of 11000, the
                                                                                // unit's attack range and, unless the unit is
                                                                                // immune, the target's radar dampening range. Attack
                                                                                // range 8000 with dampening 5000 gives 5000. The
                                                                                // distance call is given the same range.
                                                                                int maxDetectRange = 11000;
                                                                                if ( fg.UnitData.Immutable.AttackRange < maxDetectRange )
                                                                                    maxDetectRange = fg.UnitData.Immutable.AttackRange;
                                                                                if ( fg.ObjectToKill.UnitData.Immutable.RadarDampeningRange > 0 &&
                                                                                    !fg.UnitData.Immutable.ImmuneToRadarDampening &&
                                                                                    fg.ObjectToKill.UnitData.Immutable.RadarDampeningRange < maxDetectRange )
                                                                                    maxDetectRange = fg.ObjectToKill.UnitData.Immutable.RadarDampeningRange;
                                                                                int distance = Mat.ApproxDistanceBetweenPointsFast( fg.LocationCenter, fg.ObjectToKill.LocationCenter, maxDetectRange );
                                                                                if ( distance < maxDetectRange )
                                                                                {
                                                                                    fg.SetGuardingObject( null, true );
                                                                                    fg.IsBuyQueueEnabled = true;
                                                                                }
                                                                            }
                                                                            break;
                                                                    }
                                                                }
                                                                // A unit still guarding goes through these rules in
                                                                // order. A recently angered protecting force field
                                                                // releases it. Active guards are always made active
                                                                // and leave their post when either they or the post
                                                                // were angered. At AI difficulty 7 or more, the unit
                                                                // leaves when enemy human strength here exceeds
                                                                // AIAlliedStrength2X. Otherwise anger releases it,
                                                                // alerts or targets activate it, and incoming shots
                                                                // activate it and set its alert second. With none of
                                                                // these, only force field creators stay active.
                                                                if ( fg.GuardingObject != null )
                                                                {
                                                                    if ( fg.ProtectingForceField != null && fg.ProtectingForceField.LastAngeredGameSecond >= guardPostCutoff )
                                                                    {
                                                                        fg.SetGuardingObject( null, true );
                                                                        fg.IsBuyQueueEnabled = true;
                                                                    }
                                                                    else if ( fg.UnitData.Immutable.AIIsActiveGuard )
                                                                    {
                                                                        if ( fg.GuardingObject.LastAngeredGameSecond >= guardPostCutoff || fg.LastAngeredGameSecond >= guardPostCutoff )
                                                                        {
                                                                            fg.SetGuardingObject( null, true );
                                                                        }
                                                                        fg.IsBuyQueueEnabled = true;
                                                                    }
                                                                    //AI on higher difficulty & AI being greatly outmatched on spot should consider slipping out its guard post and seeing if it
                                                                    //can join the battle, since its player is probably getting slaughtered
                                                                    else if ( fg.UnitData.Player.AIDifficulty >= 7 &&
                                                                        fg.CurrentRollup != null &&
                                                                        fg.CurrentRollup.AIEnemyHumanStrength > 0 &&
                                                                        fg.CurrentRollup.AIEnemyHumanStrength > fg.CurrentRollup.AIAlliedStrength2X )
                                                                    {
                                                                        fg.SetGuardingObject( null, true );
                                                                        fg.IsBuyQueueEnabled = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        if ( fg.GuardingObject.LastAngeredGameSecond >= guardPostCutoff || fg.LastAngeredGameSecond >= guardPostCutoff )
                                                                        {
                                                                            fg.SetGuardingObject( null, true );
                                                                            fg.IsBuyQueueEnabled = true;
                                                                        }

                                                                        else if ( fg.GuardingObject.LastAlertedGameSecond >= guardPostCutoff ||
                                                                                  fg.GuardingObject.ObjectToKill != null ||
                                                                                  fg.LastAlertedGameSecond >= guardPostCutoff ||
                                                                                  fg.ObjectToKill != null )
                                                                        {
                                                                            fg.IsBuyQueueEnabled = true;
                                                                        }
                                                                        else if ( ( fg.GuardingObject.TargetedByShots != null && fg.GuardingObject.TargetedByShots.Count > 0 ) ||
                                                                                  ( fg.TargetedByShots != null && fg.TargetedByShots.Count > 0 ) )
                                                                        {
                                                                            fg.IsBuyQueueEnabled = true;
                                                                            fg.LastAlertedGameSecond = Instance.GameSecond;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ( fg.UnitData.Immutable.CreatesForceField )
                                                                                fg.IsBuyQueueEnabled = true;
                                                                            else
                                                                                fg.IsBuyQueueEnabled = false;
                                                                        }
                                                                    }

                                                                    // Last check: an inactive guard that has a target or
                                                                    // was alerted after the cutoff is made active.
                                                                    if ( !fg.IsBuyQueueEnabled && ( fg.ObjectToKill != null || fg.LastAlertedGameSecond >= guardPostCutoff ) )
                                                                    {
                                                                        fg.IsBuyQueueEnabled = true;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                fg.IsBuyQueueEnabled = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Under an immobile force field, the unit's active
                                                            // flag changes only to true, and only when its guard
                                                            // post was angered recently; otherwise it keeps its
                                                            // earlier value.
                                                            if ( fg.GuardingObject != null && fg.GuardingObject.LastAngeredGameSecond >= guardPostCutoff )
                                                            {
                                                                fg.IsBuyQueueEnabled = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                // With no enemies in the rollup, targeting data is
                                                // cleared on the first cycle of each game second.
                                                if ( fg.CurrentRollup.EnemyUnits.Count <= 0 )
                                                {
                                                    fg.ClearTargetingDataAndReleaseHeapSpace();
                                                }
                                            }
                                            // The search for other targets runs for active units,
                                            // and for standing-down units whose type allows it.
                                            if ( fg.UnitData.Immutable.DoesTryOtherFind )
                                            {
                                                if ( fg.IsBuyQueueEnabled || fg.UnitData.Immutable.DoesTryOtherFindEvenWhenInStandDown ) //don't bother if standing down
                                                    fg.TryFindOtherTargets();
                                            }
                                            if ( fg.IsBuyQueueEnabled )
                                            {
                                                // Tractor beams need active status, enemy mobile
                                                // units in the rollup and throttle permission; the
                                                // cost charged is what TryTractorBeams returns.
                                                if ( fg.UnitData.Immutable.DoesTryTractorBeams )
                                                {
                                                    if ( fg.CurrentRollup.EnemyMobile.Count > 0 )
                                                    {
                                                        if ( PerformanceThrottling.GetThrottlePermits( player, ActionThrottlingCategory.TryFindTractorTargets ) )
                                                            PerformanceThrottling.DeductFromThrottle( player, ActionThrottlingCategory.TryFindTractorTargets, fg.TryTractorBeams() );
                                                    }
                                                }
                                                // Armed active units that have enemies, a target or
                                                // a non-normal status go through a fixed sequence.
                                                // Photon lance types rebuild their target list and
                                                // others check for an update; then the unit attacks,
                                                // checks retreat and chases. Otherwise the unit
                                                // records a failed target search and only checks
                                                // retreat.
                                                if ( fg.UnitData.AttackPower > 0 )
                                                {
                                                    if ( ( fg.CurrentRollup.EnemyUnits.Count > 0 || fg.ObjectToKill != null || fg.ActionStatus != ActionStatus.Normal ) && fg.HasSupply )
                                                    {
                                                        if ( fg.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic )
                                                            fg.UpdateTargetList();
                                                        else
                                                            fg.CheckForTargetListUpdate();
                                                        fg.TryAttack();
                                                        fg.CheckRetreatToGuardPost();
                                                        fg.ChaseObjectToKill( -1 );
                                                    }
                                                    else
                                                    {
                                                        fg.FailedToFindAttackTarget = true;
                                                        fg.CheckRetreatToGuardPost();
                                                    }
                                                }
                                            }
                                        }
                                        // Every unit with a rollup that gets this far, active or
                                        // not, contributes to the aggregate hash.
                                        fg.CalculateForAggregateHash();
                                    }
                                    else
                                    {
                                        if ( !units.Contains( fg ) ) u--;
                                    }
                                }
                            }
                            #endregion FG Part: Move

                            #region RemovingFG stuff
                            // Units marked for removal during this cycle's processing join the
                            // removal list handled after the planet pass.
                            if ( fg.ToBeRemoved || fg.ToBeRegeneratedOnAnotherPlanet )
                                removingFG.Add( fg );
                            #endregion
                            #region FG Part: Find Ships
                            // Find mode counts the local UI player's units that match the selected
                            // ship class or exact type. Matching units carried in transports are
                            // counted separately.
                            if ( InputMode == InputMode.FindShips )
                            {
                                if ( IsFindByShipShipType )
                                {
                                    if ( FindShipShipType != ShipType.None && fg.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && fg.UnitData.Immutable.ShipType == FindShipShipType )
                                        planet.FindCount++;
                                }
                                else
                                {
                                    if ( FindShipType != null && fg.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && fg.UnitData.Immutable.Type == FindShipType.Immutable.Type )
                                        planet.FindCount++;
                                }

                                //transported ships count too
                                if ( fg.TransportObjects != null && fg.TransportObjects.Count > 0 )
                                {
                                    foreach ( ForegroundObject cargo in fg.TransportObjects )
                                    {
                                        if ( IsFindByShipShipType )
                                        {
                                            if ( FindShipShipType != ShipType.None && cargo.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && cargo.UnitData.Immutable.ShipType == FindShipShipType )
                                                planet.TransportFindCount++;
                                        }
                                        else
                                        {
                                            if ( FindShipType != null && cargo.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && cargo.UnitData.Immutable.Type == FindShipType.Immutable.Type )
                                                planet.TransportFindCount++;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }

                        // If budget remains after the planet's units, the saved unit index for AI
                        // sync is cleared to -1 so the next round starts over.
                        if ( maxAIUpdatesToSend > 0 )
                            Instance.HighestFGObjectIndexAISyncReachedLastTime = -1;
                        PerformanceThrottling.CurrentFGObjectIndex = -1;

                        #region Per-Planet logic
                        // Flares lose one turn on cycle 1 and are removed once below zero. A flare
                        // starting at 2 survives two decrements and is removed on the third.
                        if ( ProcessCycle == 1 )
                        {
                            //tick down the flares
                            for ( int j = 0; j < planet.Flares.Count; j++ )
                            {
                                Flare flare = planet.Flares[j];
                                flare.TurnsRemaining--;
                                if ( flare.TurnsRemaining < 0 )
                                {
                                    planet.Flares.RemoveAt( j );
                                    j--;
                                    continue;
                                }
                            }
                        }
                        // Other objects on the planet are processed every cycle, with the
                        // counts-only statistics flag passed through.
                        RunOther( planet, isCountsOnlyStatsAndColdStorage );
                        #endregion

                        #region Per-Planet Allied Ownage, Paralysis,  Decolonization
                        // Each team's feedback amplification damage is split evenly, with integer
                        // truncation, among allied units on the rollup's planet. Excluded are
                        // units immune to attrition, AI units that grant progression on death, and
                        // minor factions allied to all. Example: 1000 over 3 units deals 333 each,
                        // and 2 over 3 deals 0. The pending amount is reset to zero either way.
                        for ( int t = 0; t < planet.TeamUnits.Length; t++ )
                        {
                            PlanetUnitRollup rollup2 = planet.TeamUnits[t];
                            if ( rollup2.TotalAmountOfFeedbackAmplificationToReceive > 0 )
                            {
                                //any non building types not from minor factions
                                int totalObjectsToAffect = 0;
                                for ( int j = 0; j < rollup2.AlliedUnits.Count; j++ )
                                {
                                    ForegroundObject fg = rollup2.AlliedUnits[j];
                                    ForegroundUnitTypeImmutable fgType = fg.UnitData.Immutable;
                                    if ( fgType.ImmuneToAttrition )
                                        continue;
                                    if ( ( fgType.PositiveAIProgressionOnDeath > 0 || fgType.PositiveAIProgressionOnDeathAIOnly > 0 ) && fg.UnitData.Player.Type == PlayerType.AI )
                                        continue;
                                    if ( fg.ActionStatus == ActionStatus.MinorFaction && fgType.MinorFactionStance == MinorFactionStance.AllyToAll )
                                        continue;
                                    if ( fg.CurrentPlanet != rollup2.Planet )
                                        continue;
                                    totalObjectsToAffect++;
                                }
                                if ( totalObjectsToAffect > 0 )
                                {
                                    int amountPerShip = (int)( rollup2.TotalAmountOfFeedbackAmplificationToReceive / totalObjectsToAffect );
                                    if ( amountPerShip > 0 )
                                    {
                                        for ( int j = 0; j < rollup2.AlliedUnits.Count; j++ )
                                        {
                                            ForegroundObject fg = rollup2.AlliedUnits[j];
                                            ForegroundUnitTypeImmutable fgType = fg.UnitData.Immutable;
                                            if ( fgType.ImmuneToAttrition )
                                                continue;
                                            if ( ( fgType.PositiveAIProgressionOnDeath > 0 || fgType.PositiveAIProgressionOnDeathAIOnly > 0 ) && fg.UnitData.Player.Type == PlayerType.AI )
                                                continue;
                                            if ( fg.ActionStatus == ActionStatus.MinorFaction && fgType.MinorFactionStance == MinorFactionStance.AllyToAll )
                                                continue;
                                            if ( fg.CurrentPlanet != rollup2.Planet )
                                                continue;
                                            // Units reaching zero health die with the feedback
                                            // cause; they are not added to the removal list here.
                                            fg.SetHealth( fg.Health - amountPerShip, false, false, true, null );
                                            if ( fg.Health <= 0 )
                                            {
                                                fg.Die( DeathCause.FeedbackDamage, null );
                                            }
                                        }
                                    }
                                }
                            }
                            rollup2.TotalAmountOfFeedbackAmplificationToReceive = 0;
                        }

                        // Scheduled decolonization fires at or after its second. A command station
                        // owned by a player number below 8 and not already being removed dies, and
                        // the schedule is cleared in any case.
                        if ( planet.DecolonizingAtGameSecond > 0 && planet.DecolonizingAtGameSecond <= Instance.GameSecond )
                        {
                            if ( planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.PlayerNumber < 8 &&
                                !planet.OrbitalCommandStation.ToBeRemoved )
                            {
                                planet.OrbitalCommandStation.Die( DeathCause.PlanetDecolonization, null );
                            }
                            planet.DecolonizingAtGameSecond = 0;
                        }
                        #endregion

                        if ( debugMeasureTimePerPlanet )
                        {
                            lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds - lastProcessingTimeByPlanet[planet.PlanetNumber];
                        }
                    } // end if not summarized
                    #endregion

                } // end for each planet
                PerformanceThrottling.CurrentPlanetIndex = -1;
                #endregion
                #region Per-Turn Logic
                // Leftover AI update budget after all planets' units clears the saved planet index
                // for sync.
                if ( maxAIUpdatesToSend > 0 )
                    Instance.HighestPlanetIndexAISyncReachedLastTime = -1;

                #region Cold Storage
                // A second pass over cold storage runs only on the host and only while budget
                // remains. It sends state for stored units that need an AI refresh, stamps each
                // with the current sync cycle, and stops when the budget is spent.
                for ( i = 0; i < planets.Count; i++ )
                {
                    Planet planet = planets[i];
                    if ( planet.FgColdStorageUnits.Count <= 0 )
                        continue;
                    if ( IsGameHostNonSim && maxAIUpdatesToSend > 0 )
                    {
                        for ( int u = 0; u < planet.FgColdStorageUnits.Count; u++ )
                        {
                            ForegroundObject fg = planet.FgColdStorageUnits[u];
                            if ( fg.IsAIRefreshNeededNonSim )
                            {
                                AIUnit.SendStateToAI( fg );
                                maxAIUpdatesToSend--;
                                fg.LastAISyncCycleNonSim = CurrentAISyncCycleNonSim;
                            }

                            if ( maxAIUpdatesToSend <= 0 )
                                break; //done
                        }
                    }
                }
                #endregion

                // When nomad planets have changed the wormhole grid, the links are serialized for
                // the AI thread. The order is the planet count, then each planet's number, its
                // link count and the linked planet numbers, delimiter separated. Example: two
                // planets linked to each other give 2, then 0,1,1 and 1,1,0.
                if ( MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid )
                {
                    string gridString = "";
                    // The temporary buffer is released in finally, so an exception during
                    // serialization still returns it.
                    ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                    try
                    {
                        buffer.Add( planets.Count );
                        for ( i = 0; i < planets.Count; i++ )
                        {
                            Planet planet = planets[i];
                            buffer.AddDelimiterAnd( planet.PlanetNumber );
                            buffer.AddDelimiterAnd( planet.LinkedPlanets.Count );
                            for ( int j = 0; j < planet.LinkedPlanets.Count; j++ )
                            {
                                Planet planet2 = planet.LinkedPlanets[j];
                                buffer.AddDelimiterAnd( planet2.PlanetNumber );
                            }
                        }
                        gridString = buffer.ToString();
                    }
                    finally
                    {
                        ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                    }
                    // An empty result sends nothing; the update flag is cleared regardless.
                    if ( gridString.Length > 0 )
                        AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.WormholeGridUpdate, gridString ) );

                    MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = false;
                }

                // If fewer than 200 units were stamped this cycle, the pass reached the end of all
                // unit lists without running out, so a new cold-storage cycle begins. Otherwise
                // the same cycle continues on the next call with the units not yet stamped.
                if ( numberOfColdStoragesRemaining > 0 )
                    PutIntoColdStorageCycle++;
                // Likewise, the AI sync cycle advances on the host only when the update budget was
                // not used up.
                if ( maxAIUpdatesToSend > 0 && this.IsGameHostNonSim )
                    CurrentAISyncCycleNonSim++;


                // Deferred removals: a unit flagged for regeneration whose player still owns
                // command stations moves to a random station's planet. The station is picked with
                // GameRandomSim, the generator reseeded from turn data, and the unit is placed at
                // that planet's orbital command station if there is one. If the picked station has
                // no planet, the unit is marked for removal instead. Units without stations, and
                // units only marked for removal, go through RemoveFgObject.
                ForegroundObject removingUnit = null;
                for ( int u = 0; u < removingFG.Count; u++ )
                {
                    removingUnit = removingFG[u];
                    if ( removingUnit.ToBeRegeneratedOnAnotherPlanet && removingUnit.UnitData.Player.CommandStations.Count > 0 )
                    {
                        removingUnit.ToBeRegeneratedOnAnotherPlanet = false;
                        Planet planetWithCS = removingUnit.UnitData.Player.CommandStations[Instance.GameRandomSim.Next( 0, removingUnit.UnitData.Player.CommandStations.Count )].CurrentPlanet;
                        if ( planetWithCS != null )
                        {
                            removingUnit.SetCurrentPlanet( planetWithCS, true, true );
                            if ( planetWithCS.OrbitalCommandStation != null )
                                removingUnit.LocationCenter = planetWithCS.OrbitalCommandStation.LocationCenter;
                        }
                        else
                            removingUnit.ToBeRemoved = true;
                    }
                    else
                        RemoveFgObject( removingUnit, true );
                }
                removingFG.Clear();
                // Other objects listed for removal are removed after the planet pass; shots first
                // have their hit resolved.
                for ( int u = 0; u < removingOther.Count; u++ )
                {
                    OtherObject other = removingOther[u];
                    if ( other.TypeData.IsShot )
                        other.DoShotHit( false );
                    RemoveOtherObject( other );
                }
                removingOther.Clear();

                // Cycle time is added to the total averaged at the next turn start. The maximum is
                // kept with its cycle and time, and both it and MaxCommandMS reset after 10
                // seconds without a new maximum.
                if ( !IsExportingUnitRelativeChart )
                {
                    swProcessing.Stop();
                    LastProcessCycleMS = (int)swProcessing.ElapsedMilliseconds;
                    TotalTurnProcessCycleMS += LastProcessCycleMS;
                    if ( LastProcessCycleMS > MaxProcessCycleMS )
                    {
                        MaxProcessCycleMS = LastProcessCycleMS;
                        MaxProcessCycleCycle = ProcessCycle;
                        MaxProcessCycleTime = DateTime.Now;
                    }
                    else if ( ( DateTime.Now - MaxProcessCycleTime ).TotalSeconds > 10 )
                    {
                        MaxProcessCycleMS = 0;
                        MaxCommandMS = 0;
                    }

                    // WaitingOnNextTurn is cleared here and set only in the else branch below, so
                    // LastTurnEnd marks the first call that found no cycle to run.
                    WaitingOnNextTurn = false;
                }
                #endregion
                #endregion
            }
            #endregion
            else
            {
                // Only the first waiting call stamps LastTurnEnd, so the 3-second ping at the top
                // measures from when the process ran out of cycles.
                if ( !WaitingOnNextTurn )
                {
                    WaitingOnNextTurn = true;
                    LastTurnEnd = DateTime.Now;
                }
            }
            // Chart export creates its own turn data instead of receiving it from the host. The
            // fields, pipe separated, are: next turn, server second, the export timer value in the
            // seed position, an empty command list, the run flag, cycles per turn, speed and added
            // network cycles. This is the same field order the host sends.
            if ( IsExportingUnitRelativeChart )
            {
                if ( NextTurns.Count == 0 )
                {
                    int typesBackup = unitTypesForExportTimer;
                    int nextTurn = Turn + 1;
                    // NextServerGameSecond is raised to at least the current second, so the
                    // generated turn never moves time backward.
                    if ( this.NextServerGameSecond < GameSecond )
                        this.NextServerGameSecond = GameSecond;
                    NextTurns.Add( new NextTurnData( nextTurn + "|" + NextServerGameSecond + "|" + typesBackup + "||" +
                        ( this.RunStatus == RunStatus.Running || !this.GameSettings.UseTBSFriendlyPause )
                         + "|" + ( Instance.Options.Performance.BaseCyclesPerTurn + this.AddedNetworkCycles ) + "|" + this.GameSpeed
                         + "|" + this.AddedNetworkCycles
                         ) );
                    this.WaitingOnNextTurn = false;
                }
            }
            else
            {
                // The host issues a turn only when all of these hold: it has started the turn
                // being processed, nothing is queued, no pause is pending, the game is running or
                // TBS-friendly pause allows turns, and trial time is not used up outside a
                // tutorial.
                Player lobbyPlayer = Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
                if ( this.IsGameHostNonSim && lobbyPlayer.LastStartedTurn == ProcessingTurn
                    && NextTurns.Count == 0
                    && !this.IsPausing
                    && ( this.GameSettings.UseTBSFriendlyPause || this.RunStatus == RunStatus.Running )
                    && !( IsTrialModeEffective && this.GameSecond >= this.Options.Campaign.MaxTrialTime && CurrentTutorial == null )
                     )
                {
                    bool amReadyForNext = true;
                    // The host marks itself connected before checking the others.
                    lobbyPlayer.IsConnected = true;
                    if ( IsExportingUnitRelativeChart )
                    {
                        if ( lobbyPlayer.LastStartedTurn != ProcessingTurn || !lobbyPlayer.IsLastStartedTurnSet )
                            amReadyForNext = false;
                    }
                    else
                    {
                        // Every human player must have started the same turn as the host, have
                        // that turn set, and be on Turn. Players that fail this are flagged
                        // IsBeingWaitedOn and hold back the next turn.
                        foreach ( Player player in this.players )
                        {
                            if ( ( player.LastStartedTurn != lobbyPlayer.LastStartedTurn || !player.IsLastStartedTurnSet || player.LastStartedTurn != this.Turn ) && player.Type == PlayerType.Player )
                            {
                                amReadyForNext = false;
                                player.IsBeingWaitedOn = true;
                            }
                            else
                                player.IsBeingWaitedOn = false;
                        }
                    }

                    if ( amReadyForNext )
                    {
                        if ( !IsExportingUnitRelativeChart )
                        {
                            // Score strings are copied to the full-score fields before comparison.
                            // Each human player not yet marked desynced is marked when their
                            // string differs from the host's at the same started turn. The mark
                            // sticks; each new one writes DesyncErrors.txt and a chat message, and
                            // the broadcast is sent only for the first desync of the session.
                            foreach ( Player player in players )
                                player.LastFullScoreString = player.LastScoreString;

                            string highPlayerData = Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ).LastFullScoreString;

                            bool lastHadDesync = this.HasHadDesync;

                            foreach ( Player player in players )
                            {
                                if ( player.Type != PlayerType.Player )
                                {
                                    player.IsConnected = true;
                                    continue;
                                }

                                if ( player.HasDesync )
                                    continue;
                                player.HasDesync = player.LastFullScoreString != highPlayerData && player.LastStartedTurn == lobbyPlayer.LastStartedTurn;
                                if ( player.HasDesync )
                                {
                                    Configuration.WriteToErrorFile( "DesyncErrors.txt", player.Name + " Desync Error", player.Name + " Sent: " + player.LastFullScoreString + "\r\n" + player.Name + " Should Have Been: " + highPlayerData );
                                    SendIngameChat( player.Name + " " + Language.Current.GetValue( "DesyncDetected" ), true );
                                    this.HasHadDesync = true;
                                }
                            }

                            if ( !lastHadDesync && this.HasHadDesync )
                            {
                                //then send a message to everyone else telling them about the desync
                                NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_HasHadDesync, "" );
                            }
                        }


                        // Each turn's seed comes from the non-simulation generator on the host and
                        // is written into the seed field of the turn string below.
                        int nextGameCommandSeed = Configuration.NonSimRandom.Next();

                        int nextTurn = Turn + 1;
                        // Any desynced player makes the host stop issuing turns. Neither the AI
                        // start nor the turn string below happens while one is flagged.
                        bool doInterTurnCheckSim = false; //this is a guard against desync going completely off the rails
                        foreach ( Player player in players )
                        {
                            if ( player.HasDesync )
                                doInterTurnCheckSim = true;
                        }

                        // When the server second is about to advance, the AI thread is made sure
                        // to be running; chart export turns it off instead.
                        if ( this.NextServerGameSecond > this.GameSecond && !doInterTurnCheckSim )
                        {
                            if ( IsExportingUnitRelativeChart )
                            {
                                if ( AILoop.Instance.IsAIRunning )
                                    AILoop.Instance.IsAIRunning = false;
                            }
                            else
                                AILoop.Instance.EnsureAIRunning();
                        }

                        if ( !doInterTurnCheckSim )
                        {
                            //The server builds the string
                            string compressedCommands;
                            // Queued server commands are drained in order, each written with a
                            // trailing newline, and the whole text is GZip compressed. With no
                            // commands, the command field stays empty.
                            tempGameCommandBuffer.Clear();
                            if ( ServerCommands.Count > 0 )
                            {
                                while ( ServerCommands.Count > 0 )
                                {
                                    GameCommand nextCommand = ServerCommands[0];
                                    nextCommand.WriteStateString( tempGameCommandBuffer );
                                    tempGameCommandBuffer.Add( '\n' ); //add an extra newline so when split on newlines it doesn't merge two commands
                                    ServerCommands.RemoveAt( 0 );
                                }
                                //compress
                                compressedCommands = Compressor.CompressStringGZip( tempGameCommandBuffer.ToString(), true );
                            }
                            else
                            {
                                compressedCommands = "";
                            }

                            if ( this.NextServerGameSecond < GameSecond )
                                this.NextServerGameSecond = GameSecond;

                            // A pending speed offset is applied once and then cleared, with the
                            // result clamped to -10..10; speed 8 with offset +5 becomes 10.
                            int nextSpeed = this.GameSpeed;
                            if ( this.ServerNextGameSpeedOffset != 0 )
                            {
                                nextSpeed += this.ServerNextGameSpeedOffset;
                                if ( nextSpeed < -10 )
                                    nextSpeed = -10;
                                if ( nextSpeed > 10 )
                                    nextSpeed = 10;
                                this.ServerNextGameSpeedOffset = 0;
                            }

                            // The turn string's pipe-separated fields are: next turn, server
                            // second, seed, compressed commands, run flag, base plus added cycles,
                            // speed, and added cycles. The run flag is true when running or when
                            // TBS-friendly pause is off. With base cycles 4 and 1 added, the
                            // cycles field is 5.
                            tempNextTurnDataBuffer.Clear();
                            tempNextTurnDataBuffer.Add( nextTurn );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( NextServerGameSecond );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( nextGameCommandSeed );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( compressedCommands );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( ( this.RunStatus == RunStatus.Running || !this.GameSettings.UseTBSFriendlyPause ).ToString() );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( Instance.Options.Performance.BaseCyclesPerTurn + this.AddedNetworkCycles );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( nextSpeed );
                            tempNextTurnDataBuffer.Add( '|' );
                            tempNextTurnDataBuffer.Add( this.AddedNetworkCycles );
                            string str = tempNextTurnDataBuffer.ToString();
                            NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_TurnTimer, str );

                            //also send the score
                            int playerCount = 0;
                            // humanCount counts non-AI players that receive experience.
                            // playerCount and the highest and lowest scores use only players
                            // starting with a home command station, and the first player found
                            // wins ties. If none qualify, the stored highest and lowest player
                            // numbers keep their earlier values.
                            int humanCount = 0;
                            int humanHighest = 0;
                            int humanLowest = 1000000000;
                            foreach ( Player player in players )
                            {
                                if ( player.Type == PlayerType.AI )
                                    continue;
                                if ( player.GetShouldReceiveExperiencePoints() )
                                    humanCount++;
                                if ( player.GetStartsWithHumanHomeCommandStation() )
                                {
                                    playerCount++;
                                    if ( player.Score > humanHighest )
                                    {
                                        humanHighest = player.Score;
                                        Instance.HostOnly_PlayerNumberWithHighestScore = player.Number;
                                    }
                                    if ( player.Score < humanLowest )
                                    {
                                        humanLowest = player.Score;
                                        Instance.HostOnly_PlayerNumberWithLowestScore = player.Number;
                                    }
                                }
                            }

                            // The AI turn command is queued only when not paused. It carries the
                            // game second, last AI command, player counts, score extremes, next
                            // turn, sync cycle, and the current special forces and threat fleet
                            // targets.
                            if ( Instance.RunStatus != RunStatus.Paused )
                            {
                                AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.AITurn, GameSecond, LastAICommandNonSim, playerCount, humanCount, Instance.HostOnly_PlayerNumberWithLowestScore, Instance.HostOnly_PlayerNumberWithHighestScore, nextTurn, CurrentAISyncCycleNonSim, SpecialForcesLogic.Instance.CurrentTargetPlanetID, ThreatFleetLogic.Instance.CurrentTargetPlanetID ) );
                            }
                        }
                    }
                }
            }
        }

        // The per-unit AI debug buffer is flushed to the info file whenever it has content, on
        // every call.
        if ( Instance.debugBuffer_LogAILogicConcerningUnitID.GetLength() > 0 )
        {
            Configuration.WriteToInfoFile( "LogicLog_AILogicForIndividualShip_MainThread.txt", Instance.debugBuffer_LogAILogicConcerningUnitID.ToString() );
            Instance.debugBuffer_LogAILogicConcerningUnitID.Clear();
        }
        // AI traffic alternates between calls: one call sends queued unit updates, the next sends
        // queued commands, because the flag flips after each send.
        if ( AILoop.Instance.LastSentCommandsInsteadOfUnits )
            AILoop.Instance.SendAllQueuedAIUnitUpdates( false );
        else
            AILoop.Instance.SendAllQueuedAICommands( false );
        AILoop.Instance.LastSentCommandsInsteadOfUnits = !AILoop.Instance.LastSentCommandsInsteadOfUnits;

        // Main-thread tasks queued elsewhere run last, after simulation and AI sends, with command
        // tasks before general tasks.
        QueueToMainThread.DoCommandTasks();
        QueueToMainThread.DoGeneralTasks();

        // Reached whenever command execution did not end the game, including calls that ran no
        // cycle at all.
        return false;
    }
    #endregion RunOneCycleOfSimulation
}
