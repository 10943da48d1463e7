/*
 * Runs a charge timer that starts once every planet holding showdown devices belongs to a player
 * in slots 0–7 whose command station there has finished building. While the timer runs, it
 * schedules escalating attacks. After the full charge it sets a one-way activation flag. The
 * single shared instance keeps three fields: the charge start second, the last checked second and
 * the activation flag. PerformClearEntireGameLogic resets them, and the serialize/read pair
 * round-trips them. Each game second the main-thread method recounts device planets, resets the
 * timer when control is incomplete, asks the GetSecondsLeft helpers which attacks land on this
 * second and fires them scaled by GetSuperweaponBasedMultiplier, while CheckForAlertsToAdd reads
 * the same helpers for countdowns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class MinorFactionLogic_ShowdownDevices
{
    /// <summary>
    /// Every caller shares this instance, so the charge timer and activation flag are global to the
    /// running game.
    /// </summary>
    public static MinorFactionLogic_ShowdownDevices Instance = new MinorFactionLogic_ShowdownDevices();
    #region initialization
    private MinorFactionLogic_ShowdownDevices() { }
    /// <summary>
    /// Returns to "not charging, not activated"; -1 is the sentinel that both the main per-second
    /// logic and the alert check test for before doing anything.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        GameSecondDevicesStartedCharging = -1;
        GameSecondLastCheckedForSpawn = -1;
        HaveActivatedDevices = false;
    }
    #endregion
    #region serialization
    private const int CurrentSerializationVersion = 1;
    /// <summary>
    /// Output is "version,start,lastChecked,flag". ReadStateFromString reads the values back purely
    /// by position, so the order here and there must match field for field.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(GameSecondDevicesStartedCharging);
        Builder.Append(',').Append(GameSecondLastCheckedForSpawn);
        Builder.Append(',').Append(Configuration.WriteBool(HaveActivatedDevices));
        //NOTE: MAKE SURE TO incrment the serialization version above if making changes here.
    }
    /// <summary>
    /// Index 0 holds the version and is skipped, then the three values are read in write order. A
    /// string with fewer than four parts throws on the array index, and a non-numeric part throws
    /// from Convert.ToInt32.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        string[] Parts = SerializedString.Split(',');
        int Position = 1;//skip reading the version, since that has been done by a layer up
        GameSecondDevicesStartedCharging = Convert.ToInt32(Parts[Position++]);
        GameSecondLastCheckedForSpawn = Convert.ToInt32(Parts[Position++]);
        HaveActivatedDevices = Configuration.ReadBool(Parts[Position++]);
    }
    #endregion
    #region main thread logic
    /// <summary>
    /// Game second when the current uninterrupted charge began, or -1 when not charging; every
    /// GetSecondsLeft helper measures elapsed time from this value.
    /// </summary>
    int GameSecondDevicesStartedCharging = -1;
    /// <summary>
    /// Last second the spawn checks ran; comparing it with the current second keeps the checks to
    /// at most once per game second.
    /// </summary>
    int GameSecondLastCheckedForSpawn = -1;
    /// <summary>
    /// Set once the charge completes; afterwards the per-second logic exits at once and
    /// GetIsWarpGridShutDown reports true until cleared or reloaded.
    /// </summary>
    bool HaveActivatedDevices = false;
    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// 1800 s of full control; also derives the CPA schedule: every 600 s (one third), and none
    /// after 1200 s (two thirds).
    /// </summary>
    private const int NUMBER_OF_SECONDS_TO_FULLY_CHARGE = 1800;
    private const int NUMBER_OF_SECONDS_BETWWEEN_SHOWDOWN_SPAWNS = 60;

    /// <summary>
    /// Order matters: option gates, device scan and journal entries, reset or start of the timer,
    /// once-per-second guard, activation test, spawn decisions, and finally recording this second.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if (!Game.Instance.Options.EnabledExpansions[5])
            return;//goldbug not enabled

        if (Game.Instance.Options.AIMinorFactions[22] <= 0)
            return;//no showdown devices that could have started charging

        if (HaveActivatedDevices)
            return;//already have completed the win condition

        #region Init
        // A planet counts as controlled only when its owner is in 0–7 and it has a command station
        // that has finished building. Any other device planet marks an uncontrolled device, which
        // blocks charging.
        bool haveAnyUncontrolledShowdownDevices = false;
        int numberOfControlledCommandStationsWithConstructedDevices = 0;
        for (int k = 0; k < Game.Instance.planets.Count; k++)
        {
            Planet planet = Game.Instance.planets[k];
            if (planet.FgShowdownDevices.Count <= 0)
                continue;//no devices at all

            //we have a device
            if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8 && planet.OrbitalCommandStation != null && !planet.OrbitalCommandStation.IsSelfBuilding)
            {//existing controlling player who has a command station that works and is done building it...
                numberOfControlledCommandStationsWithConstructedDevices++;
            }
            else
                haveAnyUncontrolledShowdownDevices = true;
        }

        // Thresholds are cumulative and each entry is written once. With 2 controlled planets the
        // first two entries are created; later calls find them and skip. This runs even when
        // charging is about to be reset below.
        if (numberOfControlledCommandStationsWithConstructedDevices >= 1)
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_OneControlled))
                JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_OneControlled, -1);
        if (numberOfControlledCommandStationsWithConstructedDevices >= 2)
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_TwoControlled))
                JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_TwoControlled, -1);
        if (numberOfControlledCommandStationsWithConstructedDevices >= 3)
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_ThreeControlled))
                JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_ThreeControlled, -1);

        // Losing any device planet drops progress to zero rather than pausing it. For example,
        // losing control at 1000 s elapsed means a full 1800 s is needed again once control
        // returns.
        if (numberOfControlledCommandStationsWithConstructedDevices <= 0 || haveAnyUncontrolledShowdownDevices)
        {//not all devices are controlled, so just make sure we're reset to a clean state
            GameSecondDevicesStartedCharging = -1;
            GameSecondLastCheckedForSpawn = -1;
            return;
        }
        // On the first fully controlled second both marks are set to now. The guard below then
        // returns, so no spawn is evaluated on the starting second, and the next call sees elapsed
        // = 1.
        if (GameSecondDevicesStartedCharging == -1)
        {//new start time
            GameSecondDevicesStartedCharging = Game.Instance.GameSecond;
            GameSecondLastCheckedForSpawn = Game.Instance.GameSecond;
        }

        if (GameSecondLastCheckedForSpawn >= Game.Instance.GameSecond)
            return;//we already did this too recently, and limit down to at most checking once per second
        #endregion

        #region Just Became Ready
        bool doingActivationThisSecond = false;
        int SecondsElapsed = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;

        if (!HaveActivatedDevices)
        {//see if this is the point of activation
            // Activation happens only here and only once, because the flag makes every later call
            // return at the top.
            if (SecondsElapsed >= NUMBER_OF_SECONDS_TO_FULLY_CHARGE)
            {//why not >? in case we re-loaded from a game in progress AFTER the threshold
                HaveActivatedDevices = true;
                doingActivationThisSecond = true;
            }
        }
        #endregion

        #region Check for spawns this second
        // Each helper returns 0 exactly on a scheduled second. The CPA helper returns -1 once past
        // 1200 s. The final CPA and launch timers reach 0 at 1800 s and go negative afterwards.
        int secondsLeftUntilNextShowdownWave = this.GetSecondsLeftUntilNextShowdownWave();
        int secondsLeftUntilNextShowdownSmallExo = this.GetSecondsLeftUntilNextShowdownSmallExo();
        int secondsLeftUntilNextShowdownCounterWave = this.GetSecondsLeftUntilNextShowdownCounterWave();
        int secondsLeftUntilNextShowdownCPA = this.GetSecondsLeftUntilNextShowdownCPA();
        int secondsLeftUntilNextShowdownLargeExo = this.GetSecondsLeftUntilNextShowdownLargeExo();
        int secondsLeftUntilNextShowdownFinalCPA = this.GetSecondsLeftUntilNextShowdownFinalCPA();
        int secondsLeftUntilNextShowdownSupermothershipLaunch = this.GetSecondsLeftUntilNextShowdownSupermothershipLaunch();

        // Activation forces every schedule to fire this second except the CPA one, which still
        // fires only when its own timer is 0.
        bool spawnWaveThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownWave == 0;
        bool spawnSmallExoThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownSmallExo == 0;
        bool spawnCounterWaveThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownCounterWave == 0;
        bool spawnCPAThisSecond = secondsLeftUntilNextShowdownCPA == 0;
        bool spawnLargeExoThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownLargeExo == 0;
        bool spawnFinalCPAThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownFinalCPA == 0;
        bool spawnSupermothershipLaunchThisSecond = doingActivationThisSecond || secondsLeftUntilNextShowdownSupermothershipLaunch == 0;
        if (spawnWaveThisSecond || spawnSmallExoThisSecond || spawnCounterWaveThisSecond || spawnCPAThisSecond || spawnLargeExoThisSecond || spawnFinalCPAThisSecond || spawnSupermothershipLaunchThisSecond)
        {//we're about to spawn something this second

            // Computed only when something spawns, since it scans unit counts of every player in
            // slots 0–7.
            FInt superweaponMultiplier = GetSuperweaponBasedMultiplier();            

            // Attacks use slot 8, unless it does not send waves and slot 9 does; if both do not
            // send, slot 8 is kept.
            Player targetPlayer = Game.Instance.players[8];
            if (targetPlayer.AITypeData.DoesNotSendWaves && !Game.Instance.players[9].AITypeData.DoesNotSendWaves)
                targetPlayer = Game.Instance.players[9];

            int topObjectID = 400;

            // Regular wave with no fixed target planet (-1), arriving 30 s from now, at 2 ×
            // multiplier × base wave strength.
            if (spawnWaveThisSecond)
            {
                WaveLogic.TriggerNormalWave(targetPlayer, ForegroundObjectType.None, -1, Game.Instance.GameSecond + 30, false, FInt.FromParts(2, 0) * superweaponMultiplier * targetPlayer.GetBaseWaveStrength(null), false, topObjectID, Language.Current.GetValue("ShowdownWave"), WaveOverrideType.None);
            }
            if (spawnSmallExoThisSecond)
            {
                EventAttackLogic.Instance.TriggerQuickExo((2500 * superweaponMultiplier).IntValue, false);
            }
            // The target comes from GetTargetPlanetForCounterWave with argument 4; a null result
            // means no counter wave this time. Otherwise it arrives 180 s from now at 1 ×
            // multiplier × base strength.
            if (spawnCounterWaveThisSecond)
            {
                Planet counterWaveTarget = WaveLogic.GetTargetPlanetForCounterWave(targetPlayer, 4);
                if (counterWaveTarget != null)
                {
                    int targetPlanetIDForCounterAttack = counterWaveTarget.PlanetNumber;

                    WaveLogic.TriggerNormalWave(targetPlayer, ForegroundObjectType.None, targetPlanetIDForCounterAttack, Game.Instance.GameSecond + 180, false, FInt.FromParts(1, 0) * superweaponMultiplier * targetPlayer.GetBaseWaveStrength(null), true, topObjectID, Language.Current.GetValue("ShowdownCounterWave"), WaveOverrideType.None);
                }
            }
            // The regular and final CPA calls differ only in their last argument.
            if (spawnCPAThisSecond)
            {
                WaveLogic.TriggerCPA(targetPlayer, -1, Game.Instance.GameSecond + 1, "", true, false);
            }
            if (spawnLargeExoThisSecond)
            {
                EventAttackLogic.Instance.TriggerQuickExo((12500 * superweaponMultiplier).IntValue, false);
            }
            if (spawnFinalCPAThisSecond)
            {
                WaveLogic.TriggerCPA(targetPlayer, -1, Game.Instance.GameSecond + 1, "", true, true);
            }
            // Only the voice command is limited to the host branch; the attacks below run on every
            // machine that reaches this code.
            if (spawnSupermothershipLaunchThisSecond)
            {
                if (Game.Instance.IsGameHostNonSim)
                {//only trigger on the game host, so that it's not triggered twice hthough I suspect the localized voice line check would catch that
                    Game.Instance.SendAIVoiceCommand(AIVoiceCommand.ShowdownLaunch);
                }

                // The size uses the multiplier minus FromParts(0,900). With no bonuses (multiplier
                // Mat.One), each attack is 25000 × (Mat.One − FromParts(0,900)).
                FInt eventAttackSizeMultiplier = superweaponMultiplier - FInt.FromParts(0, 900);
                // Loops over slots 8 and 9 regardless of targetPlayer, so every qualifying home
                // station of either player sends its own attack.
                for (int playerNumber = 8; playerNumber <= 9; playerNumber++)
                {
                    Player sendingPlayer = Game.Instance.players[playerNumber];
                    for (int commandStationIndex = 0; commandStationIndex < sendingPlayer.CommandStationsHome.Count; commandStationIndex++)
                    {
                        ForegroundObject sourceCommandStation = sendingPlayer.CommandStationsHome[commandStationIndex];
                        // Skips stations pending removal, stations not flagged as AI home command
                        // stations and stations with no planet, since the attack is launched from
                        // that planet.
                        if (sourceCommandStation.ToBeRemoved || !sourceCommandStation.UnitData.Immutable.IsAIHomeCommandStation || sourceCommandStation.CurrentPlanet == null)
                            continue;

                        // The list holds the result of GetHumanHomeCommandStation and is passed as
                        // the first argument, with the source station's planet as the last
                        // argument.
                        List<ForegroundObject> attackers = new List<ForegroundObject>();
                        attackers.Add(EventAttackLogic.Instance.GetHumanHomeCommandStation());
                        if (attackers.Count > 0)
                        {
                            EventAttackLogic.Instance.SendEventAttack(attackers, (25000 * eventAttackSizeMultiplier).IntValue, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim, sourceCommandStation.CurrentPlanet);
                        }
                    }
                }
            }
        }
        #endregion

        // Recorded after the spawns, so a second call in the same game second returns at the
        // once-per-second guard instead of spawning again.
        GameSecondLastCheckedForSpawn = Game.Instance.GameSecond;
    }

    /// <summary>
    /// Starts at Mat.One and adds one bonus per enabled option group. Each group sums unit counts
    /// over players 0–7, then clips to its cap. For example, 6 golems in the first group give 6 ×
    /// FromParts(0,125), clipped down to FromParts(0,500).
    /// </summary>
    private FInt GetSuperweaponBasedMultiplier()
    {
        FInt retval = Mat.One;
        // This term is added without a cap here.
        if (Game.Instance.Options.AIMinorFactions[10] > 0)
            retval += SpecialLogic_FallenSpire.Instance.GetSuperweaponMultiplierBasedOnCurrentState();

        if (Game.Instance.Options.AIMinorFactions[12] > 0 || Game.Instance.Options.AIMinorFactions[13] > 0 || Game.Instance.Options.AIMinorFactions[14] > 0)
        {
            FInt totalToAdd = Mat.Zero;
            //using some sub-probe weapons
            for (int playerNumber = 0; playerNumber < 8; playerNumber++)
            {
                Player player = Game.Instance.players[playerNumber];
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.ArmoredGolem) * FInt.FromParts(0, 125);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.ArtilleryGolem) * FInt.FromParts(0, 125);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.BlackWidowGolem) * FInt.FromParts(0, 125);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.RegeneratorGolem) * FInt.FromParts(0, 125);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.HiveGolem) * FInt.FromParts(0, 125);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.CursedGolem) * FInt.FromParts(0, 125);
            }
            if (totalToAdd > FInt.FromParts(0, 500))
                totalToAdd = FInt.FromParts(0, 500);
            retval += totalToAdd;
        }

        // The per-unit amount equals the cap, so a single BotnetGolem across all players already
        // reaches the maximum.
        if (Game.Instance.Options.AIMinorFactions[18] > 0 || Game.Instance.Options.AIMinorFactions[19] > 0 || Game.Instance.Options.AIMinorFactions[20] > 0)
        {
            //using some main weapons
            FInt totalToAdd = Mat.Zero;
            for (int playerNumber = 0; playerNumber < 8; playerNumber++)
            {
                Player player = Game.Instance.players[playerNumber];
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.BotnetGolem) * FInt.FromParts(0, 250);
            }
            if (totalToAdd > FInt.FromParts(0, 250))
                totalToAdd = FInt.FromParts(0, 250);
            retval += totalToAdd;
        }

        // Every tier of each Spirecraft family adds FromParts(0,75) per unit, and the sum is
        // capped at FromParts(1,750).
        if (Game.Instance.Options.AIMinorFactions[15] > 0 || Game.Instance.Options.AIMinorFactions[16] > 0 || Game.Instance.Options.AIMinorFactions[17] > 0)
        {
            FInt totalToAdd = Mat.Zero;
            for (int playerNumber = 0; playerNumber < 8; playerNumber++)
            {
                Player player = Game.Instance.players[playerNumber];
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritioner) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosion) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIon) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpship) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyr) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetrator) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRam) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScout) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearer) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerV) * FInt.FromParts(0, 75);

                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTower) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerIII) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerIV) * FInt.FromParts(0, 75);
                totalToAdd += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerV) * FInt.FromParts(0, 75);
            }
            if (totalToAdd > FInt.FromParts(1, 750))
                totalToAdd = FInt.FromParts(1, 750);
            retval += totalToAdd;
        }

        // Champion count × highest mark unlocked × FromParts(0,32), with no cap; skipped entirely
        // when there are no champions.
        int liberatorCount = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
        if (liberatorCount > 0)
            retval += liberatorCount * OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked() * FInt.FromParts(0, 32);

        return retval;
    }

    /// <summary>
    /// Counts down from 1800 to 0 at full charge and goes negative afterwards; it is the same timer
    /// as the final CPA.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownSupermothershipLaunch()
    {
        int elapsed = (Game.Instance.GameSecond - GameSecondDevicesStartedCharging);
        int total = NUMBER_OF_SECONDS_TO_FULLY_CHARGE;
        return (total - elapsed);
    }

    private int GetSecondsLeftUntilNextShowdownFinalCPA()
    {
        int elapsed = (Game.Instance.GameSecond - GameSecondDevicesStartedCharging);
        int total = NUMBER_OF_SECONDS_TO_FULLY_CHARGE;
        return (total - elapsed);
    }

    private int GetSecondsLeftUntilNextShowdownLargeExo()
    {
        return Helper_GetSecondsUntil(15 * 60, false);
    }

    /// <summary>
    /// Gives seconds to the next multiple of interval after the charge start. With interval 60:
    /// elapsed 0 → 60, 59 → 1, 60 → 0, 61 → 59. Only with the flag set does elapsed 0 give 0.
    /// </summary>
    private int Helper_GetSecondsUntil(int interval, bool shouldTriggerOnFirstChargingSecond)
    {
        int elapsed = (Game.Instance.GameSecond - GameSecondDevicesStartedCharging);
        if (shouldTriggerOnFirstChargingSecond && elapsed == 0)
            return 0;
        int modulus = (elapsed % interval);
        if (elapsed > 0 && modulus == 0)
            return 0;//so that it still resets at 0, and we can use a UI check looking for whether it was 0 recently
        return (interval - modulus);
    }

    private int GetSecondsLeftUntilNextShowdownCPA()
    {//NOTE: goldbug's CPAs only spawn up to two-thirds of the way
        int elapsed = (Game.Instance.GameSecond - GameSecondDevicesStartedCharging);
        // 1800 × 2 / 3 = 1200, so with a 600 s interval the zeros fall at 600 and 1200 (1200 is
        // not > 1200), and -1 follows.
        if (elapsed > (NUMBER_OF_SECONDS_TO_FULLY_CHARGE * 2 / 3))
            return -1;
        return Helper_GetSecondsUntil(NUMBER_OF_SECONDS_TO_FULLY_CHARGE / 3, false);
    }

    private int GetSecondsLeftUntilNextShowdownCounterWave()
    {
        return Helper_GetSecondsUntil((5 * 60), false);
    }

    /// <summary>
    /// 150 s interval; this is the one schedule that reports 0 at elapsed 0.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownSmallExo()
    {
        return Helper_GetSecondsUntil((2 * 60) + (30), true);
    }

    private int GetSecondsLeftUntilNextShowdownWave()
    {
        return Helper_GetSecondsUntil(NUMBER_OF_SECONDS_BETWWEEN_SHOWDOWN_SPAWNS, false);
    }
    #region alerts
    /// <summary>
    /// Nothing is added while not charging. After activation there is a single alert until game
    /// over. Otherwise each timer goes through Helper_CheckForAlert.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (GameSecondDevicesStartedCharging == -1)
            return;//it's not even doing anything

        if (HaveActivatedDevices)
        {
            if (!Game.Instance.IsGameOver)
            {
                AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("HaveActivatedShowdownDevices"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
            }
        }
        else
        {
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownWave(), "ShowdownDevice_WaveIn", AlertsWindow.WARP_ME, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownSmallExo(), "ShowdownDevice_SmallExoIn", AlertsWindow.WARP_ME, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownCounterWave(), "ShowdownDevice_CounterWaveIn", AlertsWindow.WARP_ME, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownCPA(), "ShowdownDevice_CPAIn", AlertsWindow.WARP_ME, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownLargeExo(), "ShowdownDevice_LargeExoIn", AlertsWindow.PRESENCE_ALERTS, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownFinalCPA(), "ShowdownDevice_FinalCPAIn", AlertsWindow.PRESENCE_ALERTS, false);
            Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextShowdownSupermothershipLaunch(), "ShowdownDevice_SupermothershipLaunchIn", AlertsWindow.PRESENCE_ALERTS, true);
        }
    }

    /// <summary>
    /// A value of 0 still passes, so an alert shows on the firing second. Negative values (past CPA
    /// window, after full charge) are dropped. AlwaysShowIfPositive, set only for the launch timer,
    /// shows it for the whole charge.
    /// </summary>
    private static void Helper_CheckForAlert(List<IncomingWaveInfo> AlertList, int secondsLeftUntilNextShowdownWave, string locaKey, Color AlertColor, bool AlwaysShowIfPositive)
    {
        if (secondsLeftUntilNextShowdownWave < 0)
            return;
        if (secondsLeftUntilNextShowdownWave > 5 * 60 && !AlwaysShowIfPositive)
            return;//not within 5 minutes, and must show soon, so must not care
        AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue(locaKey), Configuration.ToMinutesString(secondsLeftUntilNextShowdownWave)), AlertColor, Game.Instance.LocalCurrentPlanetNonSim));
    }
    #endregion

    /// <summary>
    /// Stays true from activation until PerformClearEntireGameLogic or a load with the flag unset.
    /// </summary>
    public bool GetIsWarpGridShutDown()
    {
        return HaveActivatedDevices;
    }
    #endregion
}
