/*
 * Runs the AI on one background thread that trades data with the main thread through two
 * lock-guarded lists. The main thread stages AI commands and unit updates in unlocked queues.
 * SendAllQueuedAICommands and SendAllQueuedAIUnitUpdates then move them into the locked lists
 * within a small time budget. Every half second RunAILoop drains those lists into the planet, unit
 * and player tables. Once the game allows it, RunAILoop sends the GameCommands gathered by
 * RequestCommand back to the game in capped batches and steps through an eight-phase tactics
 * cycle. EnsureAIRunning starts the thread, and setting IsAIRunning to false aborts it and resets
 * all shared state through ClearAILoop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Lidgren.Network;

/// <summary>
/// Runs the AI logic on a background thread, fed by commands and unit updates queued from the main thread.
/// </summary>
public sealed class AILoop {
    public static bool LOG_AI_COMMANDS = false;
    public const bool IsRunningOnMainThreadForProfilingPurposes = false;
    /// <summary>
    /// Upper bound on GameCommands handed to the game in one request from RunAILoop; any surplus
    /// stays in RequestedCommands for later passes.
    /// </summary>
    public static int MAX_AI_COMMANDS = 200;

    /// <summary>
    /// Single shared instance; several methods reach state through Instance rather than this, which
    /// is the same object.
    /// </summary>
    public static readonly AILoop Instance = new AILoop();
    /// <summary>
    /// Null whenever no thread has been started, or after the IsAIRunning setter has torn one down.
    /// </summary>
    private Thread aiThread = null;
    /// <summary>
    /// Backing field only; writes that should tear down the thread go through the IsAIRunning
    /// setter.
    /// </summary>
    private bool isAIRunning = false;


    /// <summary>
    /// Cleared by ClearAILoop; RunAILoop neither sends commands nor runs tactics while it is false.
    /// </summary>
    public bool CanDoTurnCommands = false; //Becomes true when it's possible to issue game commands AFTER the first turn

    /// <summary>
    /// Compared against MinGameSecond in RunAILoop and reset to 0 by ClearAILoop; nothing in this
    /// class advances it.
    /// </summary>
    public int GameSecond = 0;
    /// <summary>
    /// Phase counter for the tactics cycle in RunAILoop, running 1 to 8 and then wrapping back to
    /// 1; it is forced back to 1 whenever the run gate fails.
    /// </summary>
    public int AIActionIndex = 0;
    /// <summary>
    /// Reset to 0 by ClearAILoop.
    /// </summary>
    public int CurrentAISyncCycle = 0;


    /// <summary>
    /// Reset to 1 by ClearAILoop, and NextAICommand to 2.
    /// </summary>
    public int LastAICommand = 1;
    public int NextAICommand = 2;
    /// <summary>
    /// EnsureAIRunning sets this to 10 for defender campaigns and 60 otherwise. RunAILoop needs
    /// GameSecond strictly greater, so with 60 the first tactics pass waits for GameSecond 61.
    /// </summary>
    public int MinGameSecond = 60;
    /// <summary>
    /// -1 means no current target; ClearAILoop restores -1, as it does for the threat-fleet target
    /// below.
    /// </summary>
    public int CurrentSpecialForcesTargetPlanetID = -1;
    public int CurrentThreatFleetTargetPlanetID = -1;
    public UnitCapScaleData UnitCapScale = null; //Don't need a reader/writer lock -- only set once, at game start, and never again

    /// <summary>
    /// Planets keyed by planet number, with globalPlanetsList below holding the same objects for
    /// ordered iteration. An empty dictionary keeps RunAILoop from sending commands or running
    /// tactics.
    /// </summary>
    public readonly Dictionary<int, AIPlanet> globalPlanetsInternal = new Dictionary<int, AIPlanet>();
    public readonly List<AIPlanet> globalPlanetsList = new List<AIPlanet>();
    /// <summary>
    /// Used as a set of unit IDs: only key presence matters. TryGetAIUnit hides these units unless
    /// AllowGettingRemoved is true.
    /// </summary>
    public readonly Dictionary<int, bool> globalUnitsRemoved = new Dictionary<int, bool>();
    /// <summary>
    /// Units keyed by object number; RemoveUnit takes entries out of this dictionary and out of
    /// globalUnitsList together.
    /// </summary>
    public readonly Dictionary<int, AIUnit> globalUnitsInternal = new Dictionary<int, AIUnit>();
    public readonly List<AIUnit> globalUnitsList = new List<AIUnit>();
    /// <summary>
    /// Galaxy-wide unit counts, kept only for types whose immutable data sets
    /// ShouldBeTrackedInGalaxyWideCountsByType; RemoveUnit decrements the matching entry.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> unitTypeCountsForSpecialTypesOnly = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    
    /// <summary>
    /// One slot per game player, ten in all, filled by EnsureAIRunning from Game.Instance.players
    /// and nulled by ClearAILoop when ClearPlayers is true.
    /// </summary>
    public readonly AIPlayer[] players = new AIPlayer[10];
    /// <summary>
    /// Created lazily by AIRandom.
    /// </summary>
    private MersenneTwister aiRandom = null;

    /// <summary>
    /// The IsAIRunning setter swaps in a new instance during teardown, so code must never cache
    /// this lock.
    /// </summary>
    private ReaderWriterLock aicLock = new ReaderWriterLock(); //Need to lock List<AICommand> aic with this
    private List<AICommand> aic = new List<AICommand>(); //Filled by main thread, parsed by background thread

    private ReaderWriterLock aiuLock = new ReaderWriterLock(); //Need to lock List<AIUnit.AIUnitUpdate> aiu with this
    private List<AIUnit.AIUnitUpdate> aiu = new List<AIUnit.AIUnitUpdate>(); //Filled by main thread, parsed by background thread

    private bool veryFirstRunAILoop = true;

    /// <summary>
    /// Collects descriptions of requested commands only while Debug_LogAICommands is on; RunAILoop
    /// flushes and empties it in phase 8.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer recentlyRequestedCommands = new ZenmevelCharacterBuffer();
    /// <summary>
    /// GameCommands waiting to be handed to the game; RunAILoop sends them in order, at most
    /// MAX_AI_COMMANDS per pass, and runs no tactics phase until the list is empty.
    /// </summary>
    public List<GameCommand> RequestedCommands = new List<GameCommand>();
    /// <summary>
    /// Main-thread staging queue with no lock; items reach the locked aic list only through
    /// SendAllQueuedAICommands.
    /// </summary>
    public Queue<AICommand> QueuedCommands = new Queue<AICommand>();
    /// <summary>
    /// Same arrangement for unit updates, which SendAllQueuedAIUnitUpdates moves into aiu.
    /// </summary>
    public Queue<AIUnit.AIUnitUpdate> QueuedUnitUpdates = new Queue<AIUnit.AIUnitUpdate>();
    /// <summary>
    /// Sizes of the locked lists, taken at the start of each send call before anything is added.
    /// </summary>
    public int AIThreadQueuedCommandCount = 0, AIThreadQueuedUnitUpdateCount = 0;
    /// <summary>
    /// Shared by both send methods; each call resets and restarts it, so every time budget is
    /// measured from the start of that call.
    /// </summary>
    private Stopwatch aiCommandOrUnitUpdateSendingTimer = new Stopwatch();
    public bool LastSentCommandsInsteadOfUnits = false;

    /// <summary>
    /// Gets the ai planet at the given number (same as the planet index).  Returns null if it's not found
    /// </summary>
    public AIPlanet TryGetAIPlanet(int PlanetNumber) {
        // Negative numbers return null before any dictionary lookup.
        if (PlanetNumber < 0) return null;
        AIPlanet plDataFound;
        if (globalPlanetsInternal.TryGetValue(PlanetNumber, out plDataFound)) return plDataFound;
        return null;
    }

    /// <summary>
    /// Returns null if the given unit has been marked as removed!
    /// </summary>
    public AIUnit TryGetAIUnit(int FgObjectNumber, bool AllowGettingRemoved = false) {
        if (FgObjectNumber < 0) return null;
        // The removed check comes before the lookup, so a unit still present in
        // globalUnitsInternal but marked removed gives null. RemoveUnit passes true to reach such
        // entries.
        if (!AllowGettingRemoved && Instance.globalUnitsRemoved.ContainsKey(FgObjectNumber)) return null;
        AIUnit result2;
        if (globalUnitsInternal.TryGetValue(FgObjectNumber, out result2)) return result2;

        return null;
    }

    public MersenneTwister AIRandom {
        get {
            // Seeded from Configuration.NonSimRandomSeedBase on first access; EnsureAIRunning
            // touches it before starting the thread so it already exists when the thread runs.
            if ( this.aiRandom == null ) this.aiRandom = new MersenneTwister(Configuration.NonSimRandomSeedBase);
            return this.aiRandom;
        }
    }

    /// <summary>
    /// Takes the lock in the chosen mode and returns the shared list, which may only be touched
    /// until the matching ReleaseAICommands call. A null result means the lock was not taken, and
    /// the caller must not release it.
    /// </summary>
    public List<AICommand> AcquireAICommands(bool IsForWrite, int MillisecondsTimeout) {
        try {
            if (IsForWrite)
                aicLock.AcquireWriterLock(MillisecondsTimeout);
            else
                aicLock.AcquireReaderLock(MillisecondsTimeout);

            return aic;
        } catch {
            return null;
        }
    }
    /// <summary>
    /// IsForWrite must match the mode used to acquire; ReaderWriterLock throws if the calling
    /// thread does not hold the lock in that mode.
    /// </summary>
    public void ReleaseAICommands(bool IsForWrite) {
        if (IsForWrite)
            aicLock.ReleaseWriterLock();
        else
            aicLock.ReleaseReaderLock();
    }

    /// <summary>
    /// Same contract as AcquireAICommands, but for the unit-update list guarded by aiuLock.
    /// </summary>
    public List<AIUnit.AIUnitUpdate> AcquireAIUnitUpdates(bool IsForWrite, int MillisecondsTimeout) {
        try {
            if (IsForWrite)
                aiuLock.AcquireWriterLock(MillisecondsTimeout);
            else
                aiuLock.AcquireReaderLock(MillisecondsTimeout);

            return aiu;
        } catch {
            return null;
        }
    }
    /// <summary>
    /// IsForWrite must match the mode passed to AcquireAIUnitUpdates.
    /// </summary>
    public void ReleaseAIUnitUpdates(bool IsForWrite) {
        if (IsForWrite)
            aiuLock.ReleaseWriterLock();
        else
            aiuLock.ReleaseReaderLock();
    }

    public bool IsAIRunning {
        get {
            bool result = isAIRunning;
            return result;
        }
        set {
            // Setting true only stores the flag. Setting false also tears down the thread, but
            // only if one exists.
            isAIRunning = value;
            if ( ! isAIRunning && this.aiThread != null ) {
                //reset everything... kill the thread, clear it variables, etc
                try {
                    // Raises ThreadAbortException in the AI thread, which RunAILoop catches before
                    // returning. Any exception from Abort itself is ignored.
                    this.aiThread.Abort();
                } catch { }
                this.aiThread = null;
                

                // A fresh lock is unheld, so the 10-second acquire below succeeds at once even if
                // the aborted thread died holding the old lock. The same applies to aiuLock
                // further down.
                this.aicLock = new ReaderWriterLock();
                List<AICommand> aic = this.AcquireAICommands(true, 10000);
                if ( aic != null ) {
                    aic.Clear();
                    this.ReleaseAICommands(true);
                }
                QueuedCommands.Clear();

                this.aiuLock = new ReaderWriterLock();
                List<AIUnit.AIUnitUpdate> aiu = this.AcquireAIUnitUpdates(true, 10000);
                if (aiu != null) {
                    aiu.Clear();
                    this.ReleaseAIUnitUpdates(true);
                }
                QueuedUnitUpdates.Clear();

                // Passes StopAIFromRunning as false so this setter is not entered again, and keeps
                // the players. It also resets the tables, counters and debug flags.
                ClearAILoop(true, true, false);
            }
        }
    }

    public void PerformEditorOnApplicationQuitDuties() {
        if (this.aiThread != null) this.aiThread.Abort();
    }
    public void EnsureAIRunning() {
        // A thread that has died drives the setter to false, which runs the full teardown because
        // aiThread is still set; that leaves aiThread null for the start path below.
        if (this.aiThread != null)
            this.IsAIRunning = this.aiThread.IsAlive;
        else
            this.IsAIRunning = false;
        
        if ( this.IsAIRunning ) {
            //already running... just make sure nothing weird has happened
            if (!Game.Instance.IsGameHostNonSim || Game.Instance.RunStatus == RunStatus.GameStart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0)) {
                // Stops a running loop once this instance is no longer the non-sim host, the game
                // is back at GameStart, or a level-0 tutorial is active.
                this.IsAIRunning = false;
            }
        } else {
            //not running yet; make sure there's nothing that should stop it from running
            if (!Game.Instance.IsGameHostNonSim || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0) || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.FreezeGameLoop)
                return;

            //seed it if it hasn't been seeded yet
            this.AIRandom.Next(0, 1);

            
            //set defaults
            this.ClearAILoop(true, true, true);

            // ClearAILoop has just nulled every slot, so each player is rebuilt from the game's
            // current player objects before the thread starts reading them.
            for (int i = 0; i < 10; i++) {
                Instance.players[i] = new AIPlayer(Game.Instance.players[i]);
            }

            // Defender campaigns let the AI act from game second 11 onward; all others from 61
            // onward.
            this.MinGameSecond = Game.Instance.Options.Campaign.IsDefender ? 10 : 60;

            UnityEngine.Debug.Log("AI Loop Started");
            this.aiThread = new Thread(RunAILoop);
            // A background thread does not keep the process alive on exit.
            this.aiThread.IsBackground = true;

            this.aiThread.Start();

            // The flag is taken from the thread's real state right after Start instead of being
            // set to true outright.
            this.IsAIRunning = this.aiThread.IsAlive;
        }
    }

    /// <summary>
    /// ClearPlayers should usually be true, but might not be for some niche situations
    /// </summary>
    public void ClearAILoop(bool WillBeVeryFirstRun, bool ClearPlayers = true, bool StopAIFromRunning = false) {
        // Stopping goes through the setter, so a live thread is aborted before the tables it reads
        // are cleared.
        if (StopAIFromRunning)
            this.IsAIRunning = false;

        this.globalPlanetsInternal.Clear();
        this.globalPlanetsList.Clear();
        this.globalUnitsInternal.Clear();
        this.globalUnitsList.Clear();
        this.globalUnitsRemoved.Clear();

        this.unitTypeCountsForSpecialTypesOnly.Clear();

        this.UnitCapScale = null;

        // Whatever value the caller passes is stored for the next run of the loop.
        this.veryFirstRunAILoop = WillBeVeryFirstRun;

        this.GameSecond = 0;

        this.RequestedCommands.Clear();
        this.QueuedCommands.Clear();
        this.QueuedUnitUpdates.Clear();
        this.aic.Clear();
        this.aiu.Clear();
        this.CanDoTurnCommands = false;
        this.CurrentAISyncCycle = 0;

        this.CurrentSpecialForcesTargetPlanetID = -1;
        this.CurrentThreatFleetTargetPlanetID = -1;

        this.LastAICommand = 1;
        this.NextAICommand = 2;

        // Static state lives outside this instance, so it is reset by hand here.
        SpecialAISubroutineLogic.InitialMissionTable = null;

        // Debug switches are static and would otherwise carry over into the next game.
        AILoop.Debug_LogAILogicWaitsAgainstPlanetID = -1;
        AILoop.Debug_LogAILogicConcerningUnitID = -1;
        AILoop.Debug_LogAILogicTargetSortingOfID = -1;
        AILoop.Debug_LogAIThreatTargetChoice = false;
        AILoop.Debug_LogAICPUTime = false;
        AILoop.Debug_LogAICommands = false;
        
        if (ClearPlayers) {
            for (int i = 0; i < 10; i++) this.players[i] = null;
        }

        // Forces a collection after dropping references to the previous game's AI data.
        System.GC.Collect();

        UnityEngine.Debug.Log("AI Loop Cleared " + WillBeVeryFirstRun + ", " + ClearPlayers);
    }

    public static readonly ZenmevelProfilingStopwatchSet ProfilingStopwatchSet = ZenmevelProfilingStopwatchSet.Create();

    //The AI Thread to start running... Use Thread.Sleep to slow down the AI a bit
    public void RunAILoop() {
        // Starts every new thread from a full resync: pending commands are discarded and the main
        // thread is asked to run DoFullAISync.
        this.RequestFullAISync();

        // Runs until a ThreadAbortException or ObjectDisposedException makes it return; any other
        // exception is logged and the loop carries on.
        while (true) {
            try {  //Try block around basically everything, and the try/catch blocks inside it around the individual commands
                ProfilingStopwatchSet.StartRecordingAgainstSample("Wait Half A Second; index= " + this.AIActionIndex);
                
                // Sets the pace: each pass, including one delayed by too many pending commands,
                // begins with this half-second wait.
                Thread.Sleep(500);
                
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Wait Half A Second; index= " + this.AIActionIndex);

                //process the ai commands queue, which will apply any game logic to the ai planets
                ProfilingStopwatchSet.StartRecordingAgainstSample("AICommand Parsing; index= " + this.AIActionIndex);
                AICommand[] commands = null;
                // Copies and clears the shared list under the write lock, then releases it before
                // parsing. The main thread's 1 ms acquire in SendAllQueuedAICommands is therefore
                // blocked only for the copy, not for the parse.
                List<AICommand> commands_list = AcquireAICommands(true, 10000);
                if ( commands_list != null ) {
                    commands = commands_list.ToArray();
                    commands_list.Clear();
                    ReleaseAICommands(true);
                }
                if ( commands != null ) {
                    for ( int i = 0; i < commands.Length; i++ ) {
                        AICommand command = commands[i];
                        // Commands of type None are skipped without parsing.
                        if ( command.CommandType == AICommandType.None ) continue;
                        try {
                            // An exception here is logged and the loop moves on to the next
                            // command, so one bad command does not drop the rest of the batch.
                            command.ParseDataIntoAILoop();
                        } catch ( Exception Exception ) {
                            //being in a try block means this doesn't force the thread to stop any more, so we should probably stop it here
                            if ( Exception is ObjectDisposedException || Exception is ThreadAbortException ) return;
                            Configuration.WriteToErrorFile("AIErrors.txt", "Command Error", Exception.ToString());
                        }
                    }
                }
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("AICommand Parsing; index= " + this.AIActionIndex);

                ProfilingStopwatchSet.StartRecordingAgainstSample("AIUnitUpdate Parsing; index= " + this.AIActionIndex);

                AIUnit.AIUnitUpdate[] updates = null;
                // Unit updates are drained after commands in each pass, using the same
                // copy-clear-release pattern.
                List<AIUnit.AIUnitUpdate> updates_list = AcquireAIUnitUpdates(true, 10000);
                if ( updates_list != null ) {
                    updates = updates_list.ToArray();
                    updates_list.Clear();
                    ReleaseAIUnitUpdates(true);
                }
                if ( updates != null ) {
                    for ( int i = 0; i < updates.Length; i++ ) {
                        AIUnit.AIUnitUpdate update = updates[i];
                        try {
                            update.ParseDataIntoAILoop();
                        } catch ( Exception Exception ) {
                            //being in a try block means this doesn't force the thread to stop any more, so we should probably stop it here
                            if ( Exception is ObjectDisposedException || Exception is ThreadAbortException ) return;
                            Configuration.WriteToErrorFile("AIErrors.txt", "Command Error", Exception.ToString());
                        }
                    }
                }
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("AIUnitUpdate Parsing; index= " + this.AIActionIndex);

                // Commands and tactics need known planets, turn commands allowed and GameSecond
                // past MinGameSecond; until then, AIActionIndex is held at 1.
                if (this.globalPlanetsInternal.Count > 0 && this.CanDoTurnCommands && this.GameSecond > this.MinGameSecond) {
                    ProfilingStopwatchSet.StartRecordingAgainstSample("Send The AI Commands; index= " + this.AIActionIndex);
                    // With 450 requested, this pass sends 200 and leaves 250. The next pass sends
                    // 200 and leaves 50. The one after sends the last 50, empties the list and
                    // then runs a tactics phase.
                    if (this.RequestedCommands.Count <= MAX_AI_COMMANDS) {
                        GameCommand[] Commands = this.RequestedCommands.ToArray();
                        this.RequestedCommands.Clear();
                        Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(Commands));
                    } else {
                        //We cannot request more commands than the default simulation can process per turn... We need to block and wait before making any more requests for more commands.

                        GameCommand[] Commands = new GameCommand[MAX_AI_COMMANDS];
                        for (int i = 0; i < Commands.Length; i++) {
                            // Taking from index 0 each time keeps the game receiving commands in
                            // the order they were requested.
                            Commands[i] = this.RequestedCommands[0];
                            this.RequestedCommands.RemoveAt(0);
                        }
                        Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(Commands));

                        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Send The AI Commands; index= " + this.AIActionIndex);
                        ProfilingStopwatchSet.StartRecordingAgainstSample("Too Many AI Commands Waiting For Processing, starting 200ms sleep; index= " + this.AIActionIndex);
                        Thread.Sleep(200);
                        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Too Many AI Commands Waiting For Processing, starting 200ms sleep; index= " + this.AIActionIndex);
                        // Skips the phase switch, so no new tactics add commands while a backlog
                        // remains.
                        continue;
                    }
                    ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Send The AI Commands; index= " + this.AIActionIndex);
                    
                    // A phase runs only when every requested command has been handed off;
                    // otherwise the index stays put and the same phase is tried again on the next
                    // pass.
                    if (this.RequestedCommands.Count == 0) {
                        // Cycle: odd phases 1, 3 and 5 run combat tactics, even phases 2, 4 and 6
                        // run waiting logic, phase 7 does upkeep and phase 8 flushes logs. Phase 8
                        // and any unknown value set 0, which the increment below turns into 1; the
                        // field's initial 0 enters the cycle this way.
                        switch (this.AIActionIndex) {
                            case 1:
                            case 3:
                            case 5:
                                ProfilingStopwatchSet.StartRecordingAgainstSample("ShipCombatTactics; index=" + AIActionIndex);
                                AITactics.ShipCombatTactics();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipCombatTactics; index=" + AIActionIndex);
                                break;
                            case 2:
                            case 4:
                            case 6:
                                ProfilingStopwatchSet.StartRecordingAgainstSample("ShipWaiting; index=" + AIActionIndex);
                                AITactics.ShipWaiting();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipWaiting; index=" + AIActionIndex);
                                break;
                            case 7:
                                ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForCancellingNormalThreatWormholePaths; index=" + AIActionIndex);
                                AITactics.CheckForCancellingNormalThreatWormholePaths();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForCancellingNormalThreatWormholePaths; index=" + AIActionIndex);

                                ProfilingStopwatchSet.StartRecordingAgainstSample("CarrierCreationChecks; index=" + AIActionIndex);
                                AITactics.CarrierCreationChecks();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CarrierCreationChecks; index=" + AIActionIndex);

                                ProfilingStopwatchSet.StartRecordingAgainstSample("ShipNonCombatTactics; index=" + AIActionIndex);
                                AITactics.ShipNonCombatTactics();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipNonCombatTactics; index=" + AIActionIndex);
                                
                                ProfilingStopwatchSet.StartRecordingAgainstSample("CleanupShips; index=" + AIActionIndex);
                                AITactics.CleanupShips();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CleanupShips; index=" + AIActionIndex);
                                
                                ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForLatentRemovals; index=" + AIActionIndex);
                                AITactics.CheckForLatentRemovals();
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForLatentRemovals; index=" + AIActionIndex);

                                ProfilingStopwatchSet.StartRecordingAgainstSample("TrimHeapUsageDuringPlay; index=" + AIActionIndex);
                                this.TrimHeapUsageDuringPlay(false);
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("TrimHeapUsageDuringPlay; index=" + AIActionIndex);
                                break;
                            case 8:
                                ProfilingStopwatchSet.StartRecordingAgainstSample("DebugLogging; index=" + AIActionIndex);
                                // Emptied even when Debug_LogAICommands is off at this moment, so
                                // stale descriptions are not written out later.
                                if ( recentlyRequestedCommands.GetLength() > 0 ) {
                                    if (Debug_LogAICommands) Configuration.WriteToInfoFile("LogicLog_AIIssuedCommands_AIThread.txt", recentlyRequestedCommands.ToString());
                                    recentlyRequestedCommands.Clear();
                                }
                                // Holds per-ship trace text; it is written out and emptied in this
                                // phase.
                                if (debugBuffer_LogAILogicConcerningUnitID.GetLength() > 0) {
                                    Configuration.WriteToInfoFile("LogicLog_AILogicForIndividualShip_AIThread.txt", debugBuffer_LogAILogicConcerningUnitID.ToString());
                                    debugBuffer_LogAILogicConcerningUnitID.Clear();
                                }
                                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DebugLogging; index=" + AIActionIndex);

                                // Samples are written out when CPU logging is on and discarded
                                // otherwise, so they never pile up across cycles.
                                if (AILoop.Debug_LogAICPUTime) {
                                    Configuration.WriteToInfoFile("LogicLog_AIProfiling_AIThread.txt", ProfilingStopwatchSet.GetSamplesAsString(false, 0, false));
                                    Configuration.WriteToInfoFile("LogicLog_AIProfiling_AIThread.txt", ProfilingStopwatchSet.GetSamplesAsString(true, 1, true));
                                } else ProfilingStopwatchSet.DiscardSamples();

                                this.AIActionIndex = 0;
                                break;
                            default:
                                this.AIActionIndex = 0;
                                break;
                        }
                        this.AIActionIndex++;
                    } else {
                        //the main game thread has not yet processed the game logic itself to whatever degree... so we don't want to go on until it is done
                        string ProfilingMarkerString = RequestedCommands.Count + " AI commands still pending, delaying action index " + AIActionIndex;
                        // Records a zero-length sample whose name carries the pending count,
                        // leaving a marker in the profile.
                        ProfilingStopwatchSet.StartRecordingAgainstSample(ProfilingMarkerString);
                        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample(ProfilingMarkerString);
                    }
                } else {
                    // Resets the cycle so tactics begin at combat tactics once the gate opens.
                    this.AIActionIndex = 1;
                }
            } catch ( Exception _e ) {
                Exception Exception = _e;
                // Abort or disposal ends the thread quietly; anything else is logged and the next
                // pass begins.
                if ( Exception is ObjectDisposedException || Exception is ThreadAbortException ) return;
                Configuration.WriteToErrorFile("AIErrors.txt", "AILoop Error", Exception.ToString());
            }
        }
    }

    private void TrimHeapUsageDuringPlay(bool TrimAggressively) {
        //don't do the trimheap usage if they've elected to suppress this function
        if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming) return;

        for ( int i = 0; i < this.globalPlanetsList.Count; i++ ) {
            AIPlanet obj = this.globalPlanetsList[i];
            // Null entries and obstacle planets are skipped.
            if (obj == null || obj.IsObstacle) continue;
            obj.TrimHeapUsageDuringPlay(TrimAggressively);
        }
    }

    public void RequestCommand(GameCommand Command) {
        // A description is written only while Debug_LogAICommands is set, and it is flushed in
        // phase 8.
        if (Debug_LogAICommands)
            Command.DebugWriteDescriptionToBuffer(recentlyRequestedCommands);
        // Only stores the command; RunAILoop sends it on a later pass.
        this.RequestedCommands.Add(Command);
    }
    public void RequestFullAISync() {
        //clear out previous data, since new commands will be coming in from scratch
        List<AICommand> commands3 = AcquireAICommands(true, 10000);
        if (commands3 != null) {
            commands3.Clear();
            ReleaseAICommands(true);
        }

        // Sends DoFullAISync to the main thread instead of calling it on this thread.
        Game.Instance.InvokeGeneral(GeneralParameterlessQueueItem.Create(Game.Instance.DoFullAISync));
    }
    public void QueueAICommand(AICommand Command) {
        // Drops the command unless this instance is the non-sim host, no unit relative chart is
        // being exported and no level-0 tutorial is active; SendAllQueuedAICommands uses the same
        // test.
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
            return;

        QueuedCommands.Enqueue(Command);
    }
    public void QueueAIUnitUpdate(AIUnit.AIUnitUpdate UnitUpdate) {
        // Same filter as QueueAICommand, applied to unit updates.
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
            return;

        QueuedUnitUpdates.Enqueue(UnitUpdate);
    }
    public void SendAllQueuedAICommands(bool ForceSendAll) {
        // When the AI should not run, anything already staged is thrown away instead of sent.
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0)) {
            //This is just to make sure...
            if (QueuedCommands.Count > 0)
                QueuedCommands.Clear();
            return;
        }

        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        // A 1 ms timeout makes the call give up at once if the AI thread holds the lock; staged
        // items stay queued for the next call.
        List<AICommand> commands = AcquireAICommands(true, 1);
        if (commands != null) {
            this.AIThreadQueuedCommandCount = commands.Count;
            // Adds nothing while the AI thread already has 30000 or more unread commands, unless
            // ForceSendAll.
            if (AIThreadQueuedCommandCount < 30000 || ForceSendAll) {
                int i = 0;
                while (QueuedCommands.Count > 0) {
                    commands.Add(QueuedCommands.Dequeue());
                    i++;
                    if (!ForceSendAll) {
                        // Budget: after 2 ms, stop once fewer than 500 remain or more than 2000
                        // were moved; after 5 ms, stop regardless. With 1200 queued and 2 ms
                        // passing after 400 moves, moving continues until 700 are done or 5 ms is
                        // reached.
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 2 && (QueuedCommands.Count < 500 || i > 2000)) {
                            break;
                        } else if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5) {
                            break;
                        }
                    }
                }
            }
            // Released on every path that acquired, including when the 30000 cap skipped all
            // moves.
            ReleaseAICommands(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }
    public void SendAllQueuedAIUnitUpdates(bool ForceSendAll) {
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0)) {
            //This is just to make sure...
            if (QueuedUnitUpdates.Count > 0)
                QueuedUnitUpdates.Clear();
            return;
        }

        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        // The same one-millisecond try as for commands.
        List<AIUnit.AIUnitUpdate> updates = AcquireAIUnitUpdates(true, 1);
        if (updates != null) {
            this.AIThreadQueuedUnitUpdateCount = updates.Count;
            if (AIThreadQueuedUnitUpdateCount < 30000 || ForceSendAll) {
                int i = 0;
                while (QueuedUnitUpdates.Count > 0) {
                    updates.Add(QueuedUnitUpdates.Dequeue());
                    i++;
                    if (!ForceSendAll) {
                        // Unit updates get a looser budget: after 5 ms, stop once fewer than 500
                        // remain or more than 2000 were moved; after 8 ms, stop regardless.
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5 && (QueuedUnitUpdates.Count < 500 || i > 2000)) {
                            break;
                        } else if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 8) {
                            break;
                        }
                    }
                }
            }
            ReleaseAIUnitUpdates(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }
    public void RemoveUnit(int UnitID, bool LogAsRemoved) {
        if (LogAsRemoved)
            Instance.globalUnitsRemoved[UnitID] = true;

        AIUnit aiData = Instance.TryGetAIUnit(UnitID, true);
        if (aiData != null) {
            // Setting PlanetNumber to -1 marks the object as off every planet for any code that
            // still holds a reference to it.
            aiData.PlanetNumber = -1;
            Instance.globalUnitsInternal.Remove(UnitID);
            Instance.globalUnitsList.Remove(aiData);

            // Detaches this unit from the guard list of the unit it was guarding.
            if (aiData.GuardingUnit != null && aiData.GuardingUnit.ObjectsGuardingThis != null) {
                if (aiData.GuardingUnit.ObjectsGuardingThis.Contains(aiData))
                    aiData.GuardingUnit.ObjectsGuardingThis.Remove(aiData);
            }

            // A negative PlayerNumber means no owning player, so no player bookkeeping is needed.
            if (aiData.PlayerNumber >= 0) {
                AIPlayer someData = Instance.players[aiData.PlayerNumber];
                if (someData != null)
                    someData.RemoveUnit(aiData);
            }

            if (aiData.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType) {
                // Decrements only a count that already exists; no entry is created for an
                // untracked type.
                if (unitTypeCountsForSpecialTypesOnly.GetHasKey(aiData.Type)) {
                    unitTypeCountsForSpecialTypesOnly.SetItemForKey(aiData.Type, unitTypeCountsForSpecialTypesOnly.GetItemForKey(aiData.Type) - 1);
                }
            }
        }
    }
    public int GetGalaxyWideCountOfSpecialType(ForegroundObjectType Type) {
        // A type with no recorded count gives 0.
        if (!unitTypeCountsForSpecialTypesOnly.GetHasKey(Type)) {
            return 0;
        } else {
            return unitTypeCountsForSpecialTypesOnly.GetItemForKey(Type);
        }
    }

    public static void AIThreadOnly_DebugLogParanoiaAssertFailed(string Message) {
        // Environment.StackTrace is appended so each failure logged to the console and to the
        // error file shows where it was raised.
        string debugMessage = Message + "\n-----------------------------------Stack Trace: " + Environment.StackTrace + "\n";
        UnityEngine.Debug.Log(debugMessage);
        Configuration.WriteToErrorFile("AIFailedAssertions.txt", "FailedAssertions - AILoop", debugMessage);
    }

    /// <summary>
    /// Debug switches below use -1 or false for off; ClearAILoop resets them but does not empty
    /// their buffers.
    /// </summary>
    public static int Debug_LogAILogicWaitsAgainstPlanetID = -1;
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicWaitsAgainstPlanetID = new ZenmevelCharacterBuffer();
    public static int Debug_LogAILogicConcerningUnitID = -1;
    public static int Debug_LogAILogicTargetSortingOfID = -1;
    /// <summary>
    /// Flushed to its info file and emptied in phase 8 of RunAILoop.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicConcerningUnitID = new ZenmevelCharacterBuffer();
    public static bool Debug_LogAIThreatTargetChoice = false;
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAIThreatTargetChoice = new ZenmevelCharacterBuffer();
    /// <summary>
    /// When on, phase 8 writes the profiling samples out instead of discarding them.
    /// </summary>
    public static bool Debug_LogAICPUTime = false;
    public static bool Debug_LogAICommands = false;
}
