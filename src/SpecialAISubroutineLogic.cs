/*
 * Drives the hybrid-hive subroutine units from two sides. On the main thread, spawners, avatars
 * and construction modules build up points and then spawn drones, units or structures. On the AI
 * thread, missions for each subroutine-controlled unit are planned, pursued and retired.
 * Main-thread routines change game objects directly on every machine, but only issue creation
 * commands when Game.Instance.IsGameHostNonSim is true. AI-thread routines read AILoop planet
 * rollups, keep missions in each unit's SubroutineMissions list and send matching GameCommands so
 * the game copy drops the same entries. BuildCurrentOngoingMissionData fills a shared
 * attack-mission table that mission planning and the attack handler read, so they see stale data
 * unless it is rebuilt first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public static class SpecialAISubroutineLogic
{
    /// <summary>
    /// Only read in the population-cap step of ProcessSpawnerMainThreadLogic. When true, the drone
    /// cap there is fixed at 25 instead of being derived from planet count and difficulty.
    /// </summary>
    public static readonly bool USE_TESTING_VALUES_FOR_HYBRIDS = false;//for testing only; this makes hybrid hives extremely agressive

    #region DroneSpawners
    /// <summary>
    /// Called for one spawner on the main thread. Each call either adds build points or, once
    /// InternalBuildPoints reaches AutoCreateAtBuildPointCount, runs one spawn cycle. There are two
    /// exclusive modes: outside auto-creation (a unit, or a Dyson pulse) and feeding drones to
    /// hybrid hives on the same planet. Early returns inside the spawn phase leave the points at
    /// the threshold, so the next call retries the spawn at once.
    /// </summary>
    public static void ProcessSpawnerMainThreadLogic(ForegroundObject Spawner)
    {
        // Plot gate. A required plot equal to AIPlot.Length skips the gate. Otherwise the spawner
        // stays idle, gaining no points, unless at least one of the two AI plot tables holds that
        // plot at or above the required magnitude. Example: a requirement of 2 with tables holding
        // 1 and 3 lets it run.
        if (Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot != AIPlot.Length &&
            Game.Instance.Options.FirstAIPlayerPlots[(int)Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot] < Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude &&
            Game.Instance.Options.SecondAIPlayerPlots[(int)Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot] < Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude)
            return;

        // Outside mode needs a non-empty possibility array with a real first entry and no
        // abstracted per-ship factory points. Entry 0 is what the population cap counts, but the
        // creation command below names the spawner's own type.
        if (Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities != null &&
            Spawner.UnitData.AbstractedAutoFactoryBuildPointsPerShip <= 0 &&
            Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities.Length >= 1 &&
            Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0] != ForegroundObjectType.None)
        {
            // Player number 8 reads FirstAIPlayerPlots and any other player number reads
            // SecondAIPlayerPlots. The same choice is repeated later for hives and avatars.
            int[] PlotDefinition = Spawner.UnitData.PlayerNumber == 8 ?
                Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;

            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                // Charge phase: 20 points per call, doubled to 40 on a planet in full cold
                // storage.
                int TickBonus = 20;
                if (Spawner.CurrentPlanet != null &&
                    Spawner.CurrentPlanet.IsFullColdStorage)
                    TickBonus += TickBonus;

                // During the advanced-subroutines rally window the tick is shifted left by 6,
                // which multiplies it by 64. The window is open when the plot level is at least 1
                // and ConvertDefendersToAttackersUntilGameSecond is still in the future. So 20
                // becomes 1280 and 40 becomes 2560. Dyson-pulse producers are excluded, so their
                // charge rate never changes.
                if (PlotDefinition[(int)AIPlot.EXP2_AdvancedSubroutines] >= 1 &&
                    AIPlotLogic_AdvancedHybrids.Instance.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond &&
                    !Spawner.UnitData.Immutable.AutoCreatesOutsideInsteadProducesDysonPulse)
                    TickBonus <<= 6;

                Spawner.InternalBuildPoints += TickBonus;
            }
            else
            {
                // The spawn phase is suppressed while the rollup is missing or holds 100 or more
                // enemy military non-mines. Points are not reset, so spawning resumes on the first
                // call after the count drops.
                if (Spawner.CurrentRollup == null ||
                    Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
                    return;

                // When this flag is true, the spawn below goes ahead. Only the population cap can
                // clear it, and when it is cleared the build points stay full, so the cap is
                // re-tested on every later call.
                bool WouldBeOKToSleepInstead = true;
                if (Spawner.UnitData.Immutable.AutoCreatesOutsideSpawningHasPopulationCap)
                {
                    int MaxCount = 0;
                    if (USE_TESTING_VALUES_FOR_HYBRIDS)
                    {
                        MaxCount = 25;
                    }
                    else
                    {//will vary based on difficulty, and on the number of planets in the galaxy
                        // The base cap is normal planets times the difficulty modifier divided by
                        // 4, in fixed point and truncated. Example: 80 planets at modifier 1 gives
                        // 20; at 1.5 it gives 30.
                        MaxCount = ((FInt)Game.Instance.Options.TotalNormalPlanets * Game.Instance.Options.TotalSpecialDifficultyModifier / FInt.Create(4)).IntValue;
                        // The ceiling is four times the base cap, taken before the per-spawner
                        // bonus is added.
                        int ExtremeMax = MaxCount * 4;

                        // Each existing unit of the spawner's own type adds two times the
                        // modifier. With base 20, modifier 1 and 10 spawners, the cap becomes 40;
                        // with 40 spawners it would be 100 and is clamped to 80. After the clamp,
                        // a drone count at or above the cap clears the flag. A drone count of zero
                        // never clears it, even when the cap truncates to 0.
                        if (Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.Type] > 0)
                            MaxCount += ((FInt)Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.Type] * FInt.Two * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;

                        if (MaxCount > ExtremeMax)
                            MaxCount = ExtremeMax;
                    }
                    //NOTE: counting like this for performance, rather than checking FGPooled
                    if (Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0]] > 0 &&
                        Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0]] >= MaxCount)
                        WouldBeOKToSleepInstead = false;                    
                }

                if (WouldBeOKToSleepInstead)
                {
                    // Pulse spawners create no unit. On every machine, without the host check used
                    // for normal creation, they kill each DysonSphereGolem, destroy every planet
                    // that is neither an obstacle nor offroad, and post two local chat lines.
                    if (Spawner.UnitData.Immutable.AutoCreatesOutsideInsteadProducesDysonPulse)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt", true, true,
                                Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                "\tBlowing up the Dyson Sphere!");

                        foreach (ForegroundObject FGO in Game.Instance.globalFgObjectsInternal
                            .Values)
                        {
                            if (FGO.UnitData.Immutable.Type == ForegroundObjectType.DysonSphereGolem)
                                FGO.Die(DeathCause.HybridsBlewUpTheMoon, null);
                        }

                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt", true, true,
                                Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                "\t(Dyson sphere explosion) Blowing up the Galaxy!");

                        for (int i = 0; i < Game.Instance.planets.Count; i++)
                        {
                            Planet Planet = Game.Instance.planets[i];
                            if (!Planet.IsObstacle && //avoid dysons :P
                                !Planet.IsOffroad)
                                Planet.DestroyPlanet(true, true, true, true, true);
                        }

                        ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine("", Language.Current.GetValue("DysonSphereDestroyedBySubspacePulse"), FontType.ChatText, ColorMath.LightRed));
                        ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine("",Language.Current.GetValue("GalaxyDevestatedByDysonSphereDestruction"), FontType.ChatText, ColorMath.LightRed));
                    }
                    else
                    {
                        // Normal creation is host-only. The AutoCreateUnitOutside command carries
                        // the current planet, the player, this spawner's own type, its action
                        // status and its centre point.
                        if (Game.Instance.IsGameHostNonSim)
                        {
                            GameCommand Command = GameCommand.Create(
                                GameCommandType.AutoCreateUnitOutside, false);
                            Command.Fill(-1, Spawner.CurrentPlanet.PlanetNumber, Spawner.UnitData.PlayerNumber,
                                (int)Spawner.UnitData.Immutable.Type, (int)Spawner.ActionStatus,
                                Spawner.LocationCenter.X, Spawner.LocationCenter.Y);
                            Game.Instance.RequestGameCommand(Command);
                        }
                    }

                    // The reset and the optional self-consumption run on every machine after a
                    // pulse or a host request. AutoCreatesOutsideConsumesSelf makes the spawner
                    // die with AutoCreateOutsideConsumesSelf as the cause.
                    Spawner.InternalBuildPoints = 0;
                    if (Spawner.UnitData.Immutable.AutoCreatesOutsideConsumesSelf)
                        Spawner.Die(DeathCause.AutoCreateOutsideConsumesSelf, null);
                }//end of if Sleep instead
            }
        }//end of if auto create outside
        else if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives != 0)
        {
            // Hive-feeder mode: with no rollup the spawner neither charges nor spawns.
            if (Spawner.CurrentRollup == null)
                return;

            // Same 20 or 40 charge as outside mode, but the rally-window multiplier never applies
            // to feeders.
            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                if (Spawner.CurrentPlanet != null &&
                    Spawner.CurrentPlanet.IsFullColdStorage)
                    //ignore the lesser of the bonuses
                    Spawner.InternalBuildPoints += 40;
                else
                    Spawner.InternalBuildPoints += 20;
            }
            else
            {
                //build a model to spawn, or not
                if (Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
                    return;

                // With no allied hybrid hives on this planet, the cycle ends at the reset below,
                // so the points are spent even though nothing is spawned.
                if (Spawner.CurrentRollup.AlliedHybridHives.Count > 0)
                {
                    // The base ship families are fighter, bomber and cruiser. Each unlocked bonus
                    // family the player can currently use is appended.
                    CheckForSpawn_PossibleSpawnShipTypes.Clear();
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Fighter);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Bomber);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Cruiser);
                    for (int x = 0; x < Spawner.UnitData.Player.UnlockedBonusShipTypes.Count; x++)
                    {
                        if (Spawner.UnitData.Player.GetCanUseBonusType(Spawner.UnitData.Player.UnlockedBonusShipTypes[x]))
                            CheckForSpawn_PossibleSpawnShipTypes.Add(Spawner.UnitData.Player.UnlockedBonusShipTypes[x]);
                    }

                    // All four static lists are cleared before filling, so results never carry
                    // over between spawners or calls.
                    CheckForSpawn_PossibleSpawnTypes.Clear();
                    CheckForSpawn_PossibleMkISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIIISpawnTypes.Clear();
                    foreach (ShipType ST in CheckForSpawn_PossibleSpawnShipTypes)
                    {
                        // Scans unit type indices in the player's own UnitTypes table, from
                        // Fighter up to but not including 2291. Entries that are null for this
                        // player are skipped.
                        for (ForegroundObjectType FOT = ForegroundObjectType.Fighter; (int)FOT < 2291; FOT = FOT + 1)
                        {
                            if (Spawner.UnitData.Player.UnitTypes[(int)FOT] != null)
                            {
                                ForegroundUnitType FGUT = Spawner.UnitData.Player.UnitTypes[(int)FOT];
                                if (FGUT.Immutable.ShipType == ST)
                                {
                                    if (FGUT.Immutable.ShipLevel == Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives)
                                        CheckForSpawn_PossibleSpawnTypes.Add(FGUT);
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1 && FGUT.Immutable.ShipLevel == 1)
                                        CheckForSpawn_PossibleMkISpawnTypes.Add(FGUT);
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2 && FGUT.Immutable.ShipLevel == 2)
                                        CheckForSpawn_PossibleMkIISpawnTypes.Add(FGUT);
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3 && FGUT.Immutable.ShipLevel == 3)
                                        CheckForSpawn_PossibleMkIIISpawnTypes.Add(FGUT);
                                }                                
                            }
                        }
                    }

                    // If no type sits at exactly the spawner's level, the cycle ends without
                    // resetting points, even when the Mk lists are non-empty.
                    if (CheckForSpawn_PossibleSpawnTypes.Count <= 0)
                        return;

                    // Each hive on the planet is handled on its own, so one cycle can queue one
                    // drone per hive.
                    foreach (ForegroundObject FGO in Spawner.CurrentRollup.AlliedHybridHives)
                    {
                        AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[(int)FGO.SubroutineType];
                        // True when the hive's first queued command is a wormhole move. It blocks
                        // the exact-level list for hives whose maturity exceeds the spawner's tech
                        // level.
                        bool ShouldOnlySpawnUpToCurrentType = FGO.CurrentCommands != null && FGO.CurrentCommands.Count > 0 && FGO.CurrentCommands[0].Type == UnitCommandType.Wormhole;

                        ForegroundObjectType ToSpawn = ForegroundObjectType.None;
                        List<ForegroundUnitType> ListToCheck = null;

                        if (Data.MaturityLevel < Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives)
                        {
                            //see if we can gain a MkY ship type matching the hybrid's own maturity
                            if (Data.MaturityLevel == 1 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1)
                                ListToCheck = CheckForSpawn_PossibleMkISpawnTypes;
                            else if (Data.MaturityLevel == 2 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2)
                                ListToCheck = CheckForSpawn_PossibleMkIISpawnTypes;
                            else if (Data.MaturityLevel == 3 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3)
                                ListToCheck = CheckForSpawn_PossibleMkIIISpawnTypes;
                        }
                        else if (Data.MaturityLevel == Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives ||
                            (ShouldOnlySpawnUpToCurrentType == false &&
                             Data.MaturityLevel > Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives))
                        {
                            //higher-maturity hybrids only take the detected type while they are not wormholing
                            ListToCheck = CheckForSpawn_PossibleSpawnTypes;
                        }
                        
                        if (ListToCheck == null)
                            continue;
                        
                        // The plot table follows the hive's player, not the spawner's. It is
                        // passed with the simulation random source to PickUnitTypeForDrone; a null
                        // choice or a None type skips the hive.
                        int[] PlotDefinition = FGO.UnitData.PlayerNumber == 8 ?
                                Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;

                        ForegroundUnitType Choice = Data.PickUnitTypeForDrone(ListToCheck, PlotDefinition,
                            Game.Instance.GameRandomSim);
                        if (Choice == null)
                            continue;
                        ToSpawn = Choice.Immutable.Type;
                        if (ToSpawn == ForegroundObjectType.None)
                            continue;

                        //it's time to spawn a drone to feed our existing hybrids!
                        if (FGO.CoordinatedShips == null ||
                            FGO.CoordinatedShips.Count < Data.MaximumCoordinatedDrones)
                        {
                            // A drone is requested only while the hive's coordinated ships number
                            // fewer than MaximumCoordinatedDrones, and a null list counts as room.
                            // Only the host requests it. The command names the spawner, the chosen
                            // type and the receiving hive.
                            if (Game.Instance.IsGameHostNonSim)
                            {
                                GameCommand Command = GameCommand.Create(
                                    GameCommandType.AutoCreateDroneForHybridHive, false);
                                Command.Fill(-1, Spawner.FGObjectNumber, (int)ToSpawn, FGO.FGObjectNumber);
                                Game.Instance.RequestGameCommand(Command);
                            }
                        }
                    }//end of foreach alliedhybridhive
                }//end of if there are allied hybrid hives on this planet

                // Points reset after any cycle that got this far, including one where every hive
                // was skipped.
                Spawner.InternalBuildPoints = 0;
            }
        }//end of if we're auto-creating ships of this tech level for this side
    }
    #endregion

    #region SuperAvatars and ConstructionModules
    /// <summary>
    /// This intentionally does not check any other sort of game state, as the AI one 
    /// (which is all that this is tracking) does not care about the actual battlefield
    /// </summary>
    public static void ProcessSubroutineAvatarMainThreadLogic(ForegroundObject SubroutineAvatar)
    {
        // Main-thread upkeep for one avatar: a maturity tick, then construction-module charging
        // while the avatar is on its first mission's planet. It exits at once for null, for type
        // None, or while the unit-relative chart export is active.
        if (SubroutineAvatar == null ||
            SubroutineAvatar.SubroutineType == AISubroutineType.None ||
            Game.Instance.IsExportingUnitRelativeChart)
            return;

        // The tick needs strictly more than 10 game seconds: after a tick at 100, the next comes
        // at 111, not 110.
        if (Game.Instance.GameSecond - SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement > 10)
        {
            AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[(int)SubroutineAvatar.SubroutineType];

            int[] PlotDefinition = SubroutineAvatar.UnitData.PlayerNumber == 8 ?
                Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;

            // Rally-call path. When the advanced-subroutines plot is active, the conversion window
            // is open and this type has a rally target, the avatar matures immediately regardless
            // of experience. This branch leaves the tick timestamp unchanged.
            if (PlotDefinition[(int)AIPlot.EXP2_AdvancedSubroutines] >= 1 &&
                AIPlotLogic_AdvancedHybrids.Instance.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond &&
                Data.GlobalRallyCallMaturesThisIntoType != AISubroutineType.None)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt", true, true,
                        Configuration.ToTimespanString(Game.Instance.GameSecond) +
                        "\tHybrid:" + SubroutineAvatar.SubroutineType.ToString() + " (" + SubroutineAvatar.FGObjectNumber
                        + " xp:" + SubroutineAvatar.SubroutineMaturityExperiencePoints +
                        ")  rally-call-maturing to " + Data.GlobalRallyCallMaturesThisIntoType.ToString() +
                        " on " + (SubroutineAvatar.CurrentPlanet == null ? "null-planet" : SubroutineAvatar.CurrentPlanet.Name));

                MakeSubroutineAvatarMatureToType(SubroutineAvatar, Data.GlobalRallyCallMaturesThisIntoType);
            }
            else
            {
                // Types that cannot mature still tick: the timestamp advances and 100 points go to
                // the central bank, but the avatar gains no experience of its own.
                if (!Data.CanMature)
                {
                    SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
                    AIPlotLogic_StandardHybrids.Instance.AddToCentralMaturityPointsBank(100);
                }
                else
                {
                    // Maturing types gain 100 experience per tick and bank 20. With a requirement
                    // of 1000 that takes ten ticks, at least 110 game seconds after the previous
                    // timestamp.
                    SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
                    SubroutineAvatar.SubroutineMaturityExperiencePoints += 100;
                    AIPlotLogic_StandardHybrids.Instance.AddToCentralMaturityPointsBank(20);

                    if (Data.CanMature && SubroutineAvatar.SubroutineMaturityExperiencePoints >= Data.RequiredMaturityExperiencePointsForMaturingOutOfThisType)
                    {
                        // GetTypeToMatureToSim is given the plot table. Maturing is skipped when
                        // it returns None or the current type, and experience then keeps growing
                        // past the threshold.
                        AISubroutineType MatureToTypeType = Data.GetTypeToMatureToSim(PlotDefinition);
                        if (SubroutineAvatar.SubroutineType != MatureToTypeType &&
                            MatureToTypeType != AISubroutineType.None)
                        {
                            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt", true, true,
                                    Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                    "\tHybrid:" + SubroutineAvatar.SubroutineType.ToString() + " (" + SubroutineAvatar.FGObjectNumber
                                    + " xp:" + SubroutineAvatar.SubroutineMaturityExperiencePoints +
                                    ")  maturing to " + MatureToTypeType.ToString() +
                                    " on " + (SubroutineAvatar.CurrentPlanet == null ? "null-planet" : SubroutineAvatar.CurrentPlanet.Name));

                            MakeSubroutineAvatarMatureToType(SubroutineAvatar, MatureToTypeType);
                        }
                    }
                }
            }
        }

        // Construction modules charge only while the avatar is on the planet of its first mission,
        // and only when that mission is one of the four building or colonizing kinds; elsewhere
        // their points stay put. Each module with a positive charge requirement goes through
        // ProcessConstructionModuleMainThreadLogic, which may destroy it.
        if (SubroutineAvatar.CurrentPlanet != null &&
            SubroutineAvatar.SubroutineMissions != null && SubroutineAvatar.SubroutineMissions.Count > 0 &&
            SubroutineAvatar.SubroutineMissions[0].MissionLocationPlanetNumber == SubroutineAvatar.CurrentPlanet.PlanetNumber)
        {
            switch (SubroutineAvatar.SubroutineMissions[0].MissionType)
            {
                case AISubroutineMissionType.BuildSubroutineFacility:
                case AISubroutineMissionType.BuildDefensiveStructure:
                case AISubroutineMissionType.ColonizePlanet:
                case AISubroutineMissionType.BuildDysonAntagonizer:
                    foreach (ForegroundObject FGO in SubroutineAvatar.Modules)
                    {
                        if (FGO != null &&
                            FGO.UnitData.Immutable.ConstructionModuleChargeBuildPoints > 0)
                            ProcessConstructionModuleMainThreadLogic(FGO);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Shared by the rally-call and experience paths. It sets the new type, zeroes experience and
    /// drops every queued mission, so the AI thread plans afresh through PlanNewMission.
    /// </summary>
    private static void MakeSubroutineAvatarMatureToType(ForegroundObject SubroutineAvatar, AISubroutineType newType)
    {
        SubroutineAvatar.SubroutineType = newType;
        SubroutineAvatar.SubroutineMaturityExperiencePoints = 0;
        if (SubroutineAvatar.SubroutineMissions != null)
            SubroutineAvatar.SubroutineMissions.Clear();

        SubroutineAvatar.IsAIRefreshNeededNonSim = true;//make the ai realize that it has a new type
    }

    /// <summary>
    /// Charges a construction module. Once its points reach ConstructionModuleChargeBuildPoints, it
    /// places one result set on the current planet and kills the module. Returns at once when the
    /// charge requirement is zero or negative.
    /// </summary>
    public static void ProcessConstructionModuleMainThreadLogic(ForegroundObject ConstructionModule)
    {
        if (ConstructionModule.UnitData.Immutable.ConstructionModuleChargeBuildPoints <= 0)
            return;

        // Same 20 per call, or 40 in full cold storage, as the spawners. A charge of 600 therefore
        // takes 30 calls, or 15 in cold storage.
        if (ConstructionModule.CurrentPlanet != null &&
            ConstructionModule.CurrentPlanet.IsFullColdStorage)
            //ignore the lesser of the bonuses
            ConstructionModule.InternalBuildPoints += 40;
        else
            ConstructionModule.InternalBuildPoints += 20;

        // One result set is chosen: the only entry when there is one, otherwise a uniform pick
        // from the simulation random source. Every type in the chosen set is placed at the same
        // point.
        if (ConstructionModule.InternalBuildPoints >= ConstructionModule.UnitData.Immutable.ConstructionModuleChargeBuildPoints)
        {
            ForegroundObjectType[] Possibilities;

            //pick a given array
            if (ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults.Length == 1)
                Possibilities = ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults[0];
            else
                Possibilities = ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults[
                    Game.Instance.GameRandomSim.Next(0, ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults.Length)];

            //first define a test range
            int TestRange = 0;//used to determine if things are too close, due to intentionally flowing wormholes
            // TestRange comes from the first type in the set: its max force-field radius if
            // positive, else its counter-shooter radius if positive, else its attack range. An
            // empty set or a null type leaves it at 0, and no wormhole pair can fall below 0.
            if (Possibilities.Length > 0 && DatabaseContent.UnitTypes[(int)Possibilities[0]] != null)
            {
                ForegroundUnitType FGUT = DatabaseContent.UnitTypes[(int)Possibilities[0]];
                if (FGUT.Immutable.MaxForceFieldRadius > 0)
                    TestRange = FGUT.Immutable.MaxForceFieldRadius;
                else if (FGUT.Immutable.CounterShooterRadius > 0)
                    TestRange = FGUT.Immutable.CounterShooterRadius;
                else
                    TestRange = FGUT.Immutable.AttackRange;
            }

            //now try to maximize the point
            ZenmevelPoint Point = ZenmevelPoint.Create(0, 0);
            // Placement preference, in order: a wormhole pair closer than TestRange, the orbital
            // command station, the first non-wormhole guard post, then a fixed fallback. Modules
            // with ConstructionModulePreferPlacingNearCommandStation skip the wormhole step.
            bool IsPossiblePointFound = false;

            if (ConstructionModule.CurrentPlanet != null &&
                ConstructionModule.CurrentRollup != null)
            {
                //try to do it near existing structures, according to preference:
                //first with wormholes that aren't too close to each other
                if (!ConstructionModule.UnitData.Immutable.ConstructionModulePreferPlacingNearCommandStation)
                {
                    foreach (OtherObject OO in ConstructionModule.CurrentPlanet.FgWormholes)
                    {
                        foreach (OtherObject OOInner in ConstructionModule.CurrentPlanet.FgWormholes)
                        {
                            if (OO == OOInner)
                                continue;
                            // Every ordered pair of wormholes is tested, and the first close pair
                            // stops both loops. Example: wormholes at (1000,2000) and (3000,2000)
                            // with a reported range of 2000 against a TestRange of 2500 give the
                            // midpoint (2000,2000); each coordinate sum is halved by a right
                            // shift.
                            if (Mat.VeryBasicWrongRange(OO.LocationCenter, OOInner.LocationCenter) < TestRange)
                            {//they are too close, don't let it
                                Point.X = (OO.LocationCenter.X + OOInner.LocationCenter.X) >> 1;
                                Point.Y = (OO.LocationCenter.Y + OOInner.LocationCenter.Y) >> 1;

                                IsPossiblePointFound = true;
                                break;
                            }
                        }
                        if (IsPossiblePointFound)
                            break;
                    }
                }

                //then with base centers
                if (!IsPossiblePointFound &&
                    ConstructionModule.CurrentPlanet.OrbitalCommandStation != null)
                {
                    Point = ConstructionModule.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                    IsPossiblePointFound = true;
                }

                //finally with extra wormholes, where permissible
                if (!IsPossiblePointFound &&
                    ConstructionModule.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts
                    .Count > 0)
                {
                    Point = ConstructionModule.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts[0].LocationCenter;
                    IsPossiblePointFound = true;
                }
            }//end of if currentplanet isn't null

            // Used only when the planet or rollup is missing or none of the three anchors exists.
            if (!IsPossiblePointFound)
            {
                Point.X = 4000;
                Point.Y = 4000;
            }

            //okay, now deploy
            foreach (ForegroundObjectType FOT in Possibilities)
            {
                // Placement commands are host-only and carry the module's player and current
                // planet. The death and reset below run on every machine, so the module is
                // consumed on all of them.
                if (Game.Instance.IsGameHostNonSim)
                {
                    GameCommand Command = GameCommand.Create(
                        GameCommandType.PlaceNewShip, false);
                    Command.Fill(-1, -1, (int)FOT, ConstructionModule.UnitData.PlayerNumber,
                        ConstructionModule.CurrentPlanet.PlanetNumber, Point.X, Point.Y, 0, 0, 0);
                    Game.Instance.RequestGameCommand(Command);

                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt", true, true,
                            Configuration.ToTimespanString(Game.Instance.GameSecond) +
                            "\tConstructionModule: " + ConstructionModule.UnitData.Immutable.Type +
                            " Spawned:" + FOT +
                            " on " + (ConstructionModule.CurrentPlanet == null ? "null-planet" : ConstructionModule.CurrentPlanet.Name));
                }
            }
            
            //Yay!
            ConstructionModule.Die(DeathCause.ConstructionModuleDeployed, null);
            ConstructionModule.InternalBuildPoints = 0;
        }
    }
    #endregion


    #region Init and AI Main Thread Logic
    private static readonly List<ShipType> CheckForSpawn_PossibleSpawnShipTypes = new List<ShipType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleSpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIIISpawnTypes = new List<ForegroundUnitType>();


    /// <summary>
    /// Attack-mission records keyed by target planet. BuildCurrentOngoingMissionData rebuilds them.
    /// PlanNewMission reads them for bandwagoning, and the AttackPlanet handler reads them for
    /// grouping and the one-order-per-entry flags.
    /// </summary>
    private static readonly HybridOngoingMissionDataTable OngoingHybridMissionData = new HybridOngoingMissionDataTable(); 
    /// <summary>
    /// Highest hold-back percentage logged so far. It only rises, so the hold-back log line is
    /// written only when a new high is reached.
    /// </summary>
    private static int DebugOnly_LastPercentOfTargetPlanetStrength = 0;

    public static Dictionary<int, List<AISubroutineMissionDescription>> InitialMissionTable = null;



    /// <summary>
    /// Clears the attack-mission table and refills it from the AI team rollup of each planet in
    /// AILoop's global list. Planets with no AI rollup contribute nothing.
    /// </summary>
    public static void BuildCurrentOngoingMissionData()
    {
        OngoingHybridMissionData.Clear();

        for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
        {
            AIPlanet Planet = AILoop.Instance.globalPlanetsList[i];
            AIUnitRollup Rollup = Planet.TeamUnits[(int)PlanetTeamType.AI];
            if (Rollup != null)
                BuildCurrentOngoingMissionData_Inner(Rollup);
        }
    }
    /// <summary>
    /// Records only units that have a subroutine type and whose first mission is AttackPlanet. Each
    /// goes into UnitsWithAttackMission and then into one location bucket: on the target, adjacent
    /// (one wormhole away, split again by distance to that wormhole), or distant. Units with no
    /// current planet get no location bucket.
    /// </summary>
    private static void BuildCurrentOngoingMissionData_Inner(AIUnitRollup rollup)
    {
        foreach (AIUnit AIU in rollup.AlliedAIUnitsWithUniqueBehavior)
        {
            if (AIU.SubroutineType == AISubroutineType.None)
                continue;

            if (AIU.SubroutineMissions != null && AIU.SubroutineMissions.Count > 0)
            {
                AISubroutineMissionDescription Description = AIU.SubroutineMissions[0];
                if (Description.MissionType == AISubroutineMissionType.AttackPlanet)
                {
                    HybridOngoingMissionDataTableEntry Entry = OngoingHybridMissionData.GetDataFor(Description.MissionLocationPlanetNumber);
                    Entry.UnitsWithAttackMission.Add(AIU);
                    if (AIU.CurrentPlanet != null && AIU.CurrentPlanet.PlanetNumber == Description.MissionLocationPlanetNumber)
                        Entry.UnitsWithAttackMissionOnTargetPlanet.Add(AIU);
                    else
                    {
                        if (AIU.CurrentPlanet != null)
                        {
                            // Adjacency is found by scanning the current planet's wormholes for
                            // one linked to the target planet number. The first match is kept for
                            // the distance test.
                            AIPlanet.AIPlanetWormhole FoundWormhole = null;
                            foreach (AIPlanet.AIPlanetWormhole AIW in AIU.CurrentPlanet.Wormholes)
                            {
                                if (AIW.LinkedPlanetID == Description.MissionLocationPlanetNumber)
                                {
                                    FoundWormhole = AIW;
                                    break;
                                }
                            }

                            if (FoundWormhole != null)
                            {
                                Entry.UnitsWithAttackMissionOnAdjacentPlanet.Add(AIU);
                                // Within 5000 of the wormhole leading to the target counts as at
                                // the wormhole. The attack handler holds its charge until no
                                // adjacent unit is outside that radius.
                                if (Mat.VeryBasicWrongRange(AIU.LocationCenter, FoundWormhole.LocationCenter) <= 5000)
                                    Entry.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Add(AIU);
                                else
                                    Entry.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Add(AIU);
                            }
                            else
                            {
                                Entry.UnitsWithAttackMissionOnDistantPlanet.Add(AIU);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// AI-thread entry for one subroutine-controlled unit. It plans a mission when the queue is
    /// empty, then works the queue from the front. A finished mission, or one whose handler asks to
    /// abort, is removed and the next is tried in the same call. The first mission still in
    /// progress ends the call. Units off-planet, or on a planet with no AI rollup, are ignored.
    /// </summary>
    public static void PlanAndExecuteMissions(AIUnit SubroutineControlledUnit)
    {
        if (SubroutineControlledUnit.CurrentPlanet == null)
            return;

        AIUnitRollup Rollup = SubroutineControlledUnit.CurrentPlanet.TeamUnits[(int)PlanetTeamType.AI];

        if (Rollup == null)
            return;

        // Created on first need so planning always has a list to append to.
        if (SubroutineControlledUnit.SubroutineMissions == null)
            SubroutineControlledUnit.SubroutineMissions = new List<AISubroutineMissionDescription>();

        // PlanNewMission may add nothing: no refit needed, enough drones and no weighted target.
        // In that case the loop below does not run.
        if (SubroutineControlledUnit.SubroutineMissions.Count <= 0)
        {
            PlanNewMission(SubroutineControlledUnit, Rollup);
        }

        if (SubroutineControlledUnit.SubroutineMissions.Count > 0)
        {
            // RemoveAt(0) plus i-- brings i back to 0 after the increment, so the loop always
            // examines the current front mission. Each removal is mirrored by a
            // RemoveFirstAISubroutineMission command, which is also stored as the unit's
            // LastAICommand.
            for (int i = 0; i < SubroutineControlledUnit.SubroutineMissions.Count; i++)
            {
                AISubroutineMissionDescription CurrentMission = SubroutineControlledUnit.SubroutineMissions[i];
                if (CheckForMissionCompletion(SubroutineControlledUnit, CurrentMission))
                {
                    SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                    i--;

                    GameCommand C = GameCommand.Create(GameCommandType.RemoveFirstAISubroutineMission, true);
                    C.Fill(SubroutineControlledUnit.FGObjectNumber);
                    SubroutineControlledUnit.LastAICommand = C.AICommand;
                    AILoop.Instance.RequestCommand(C);
                }
                else
                {
                    // A true result from the handler means abandon the mission and is handled
                    // exactly like completion. False means the mission continues and later
                    // missions wait behind it.
                    if (IssueAnyCommandsNecessaryToFurtherMission(SubroutineControlledUnit, CurrentMission, Rollup))
                    {
                        SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                        i--;

                        GameCommand C = GameCommand.Create(GameCommandType.RemoveFirstAISubroutineMission, true);
                        C.Fill(SubroutineControlledUnit.FGObjectNumber);
                        SubroutineControlledUnit.LastAICommand = C.AICommand;
                        AILoop.Instance.RequestCommand(C);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when the mission is finished or no longer makes sense, and
    /// PlanAndExecuteMissions then removes it. Mission types not listed fall to the default and are
    /// removed on their first check.
    /// </summary>
    private static bool CheckForMissionCompletion(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission)
    {
        AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        switch (Mission.MissionType)
        {
            // Done only once the hive has its full MaximumCoordinatedDrones. PlanNewMission starts
            // this mission below half, so with a maximum of 12 it runs from fewer than 6 drones up
            // to 12.
            case AISubroutineMissionType.ReplenishDrones:

                if (SubroutineControlledUnit.NumberOfCoordinatedShips < Data.MaximumCoordinatedDrones)
                    return false;

                return true;
            // Done when GetNumberOfModuleSlotsInNeedOfRefit finds no slot that a buildable type
            // could improve.
            case AISubroutineMissionType.RefitModules:
                int CountOfSlotsToRefit = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, Data, EnabledPlots);
                if (CountOfSlotsToRefit > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            // Ends when the target is gone, uncontrolled or now on our team, or when the attacker
            // falls below 80% health. The test is health*5 < max*4: with max 1000, a health of 799
            // ends it (3995 < 4000) and 800 does not.
            case AISubroutineMissionType.AttackPlanet:
                AIPlanet AsAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (AsAttack == null)
                    return true;//gone
                if (AsAttack.ControllingPlayer < 0)
                    return true;//ancient wreckage, whatever
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, AsAttack.ControllingPlayer))
                    return true;//it's ours now!

                if (SubroutineControlledUnit.GetHealth(true) * 5 < SubroutineControlledUnit.UnitData.MaxHealth*4)
                    return true;//let's go repair

                // On hulls with more than four module slots, an empty slot 4 also ends the attack.
                if (SubroutineControlledUnit.ModuleTypes != null &&
                    SubroutineControlledUnit.ModuleTypes.Length > 4 &&
                    SubroutineControlledUnit.ModuleTypes[4] == ForegroundObjectType.None)
                    return true;

                return false;
            // Defending and on-planet building end on the same loss and health conditions as
            // attacking, except that here the planet passing to another team is what ends the
            // mission.
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
                AIPlanet AsDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (AsDefend == null)
                    return true;//gone
                if (AsDefend.ControllingPlayer < 0)
                    return true;//ancient wreckage, whatever
                if (!AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, AsDefend.ControllingPlayer))
                    return true;//it's not ours anymore
                
                if (SubroutineControlledUnit.GetHealth(true) * 5 < SubroutineControlledUnit.UnitData.MaxHealth * 4)
                    return true;//let's go repair

                return false;
            // Colonizing ends only when the planet is gone or already ours; there is no health
            // check.
            case AISubroutineMissionType.ColonizePlanet:
                AIPlanet AsColonize = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (AsColonize == null)
                    return true;//gone
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, AsColonize.ControllingPlayer))
                    return true;//it's ours now!
                
                return false;
            // Artifact recovery ends once this unit's type has become
            // SuperHybridInvestigatorWithArtifact.
            case AISubroutineMissionType.RecoverArtifact:
                if (SubroutineControlledUnit.SubroutineType == AISubroutineType.SuperHybridInvestigatorWithArtifact)
                    return true;//done!

                return false;
            // The Dyson steps read galaxy-wide counts of special types. An antagonizer anywhere
            // completes its build mission. The converter mission ends when a converter exists or
            // the antagonizer count reaches zero. The annihilator mission ends only when a sphere
            // golem or a converter is missing.
            case AISubroutineMissionType.BuildDysonAntagonizer:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) > 0)
                    return true;//we did it!

                return false;
            case AISubroutineMissionType.BuildDysonConverter:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) > 0)
                    return true;//we did it!

                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) <= 0)
                    return true;//we can't do it without one, and one is gone!

                return false;
            case AISubroutineMissionType.BuildDysonAnnihilator:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonSphereGolem) <= 0)
                    return true;//we can't do it without one, and one is gone!

                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) <= 0)
                    return true;//we can't do it without one, and one is gone!

                return false;
            default:
                return true;
        }
    }
    /// <summary>
    /// Issues whatever orders advance the mission this call. Returns true only to abandon it:
    /// target gone, no route, or no facility found at any preference. Units already travelling
    /// along a wormhole path are left alone, and units whose next path planet is their current
    /// planet get no order this call.
    /// </summary>
    private static bool IssueAnyCommandsNecessaryToFurtherMission(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission, AIUnitRollup Rollup)
    {
        AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        switch (Mission.MissionType)
        {
            case AISubroutineMissionType.ReplenishDrones:
                {
                    int MaturityLevel = 1;
                    ForegroundObjectType PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, MaturityLevel, DroneSpawners);
                    bool IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)PreferredModuleType] > 0 : false;

                    if (!IsTypeAvailableAtAll &&
                        (PreferredModuleType == ForegroundObjectType.SubroutineMkIDroneSpawner ||
                         PreferredModuleType == ForegroundObjectType.SubroutineMkIIDroneSpawner ||
                         PreferredModuleType == ForegroundObjectType.SubroutineMkIIIDroneSpawner))
                    {
                        IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIVDroneSpawner] > 0 : false;
                    }
                    if (!IsTypeAvailableAtAll)
                    {
                        if (PreferredModuleType == ForegroundObjectType.SubroutineMkIDroneSpawner ||
                            PreferredModuleType == ForegroundObjectType.SubroutineMkIIDroneSpawner)
                        {
                            IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIIDroneSpawner] > 0 : false;
                        }
                    }
                    if (!IsTypeAvailableAtAll)
                    {
                        if (PreferredModuleType == ForegroundObjectType.SubroutineMkIDroneSpawner)
                        {
                            IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIDroneSpawner] > 0 : false;
                        }
                    }

                    // With a usable spawner here, the hive only waits near the command station.
                    // The spawner's main-thread logic supplies the drones, and
                    // CheckForMissionCompletion ends the mission once the count is full.
                    if (IsTypeAvailableAtAll)
                    {
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                        break;//see if we have a wormhole to try next time
                    }

                    //we don't have one? ok, let's go get one!
                    if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                        SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                    {
                        //this just means we check again next time
                        break;
                    }
                    //otherwise, send it to wherever the route is, or the next during if there is one, or remove the mission if there isn't!
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        List<AIPlanet> WormholePathDescription;

                        //try each preference level
                        while (true)
                        {
                            // Each preference level is searched in turn for the nearest planet
                            // holding that spawner type, and the first non-empty path is set. If
                            // the fourth level also fails, the mission is abandoned.
                            WormholePathDescription = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(
                                SubroutineControlledUnit.CurrentPlanet, PreferredModuleType,
                                true, true, 100);

                            if (WormholePathDescription != null &&
                                WormholePathDescription.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                                break;
                            }

                            if (MaturityLevel >= 4)
                                return true;//den we're failing more often than I predicted
                            MaturityLevel++;
                            PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, MaturityLevel, DroneSpawners);
                        }
                    }
                    else
                    {
                        //still on the way to the next wormhole!  ignore it for now
                    }
                }
                break;
            case AISubroutineMissionType.RefitModules:
                {
                    int SelectedMaturityLevel = 1;
                    //only continue if we're not flailing about
                    ForegroundObjectType PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, SelectedMaturityLevel, EquipmentModuleFactories);

                    // Same search shape as drone replenishment, but for equipment module
                    // factories. Two conditions count as no factory here: 100 or more enemy units
                    // on the planet, or being angered within the last 30 AI seconds. Either sends
                    // an idle unit looking elsewhere.
                    bool IsTypeAvailableAtAll;
                    //we don't want to flail around too much here
                    if (Rollup.EnemyUnits.Count >= 100 ||
                        AILoop.Instance.GameSecond - SubroutineControlledUnit.LastAngeredGameSecond < 30)
                    {
                        IsTypeAvailableAtAll = false;
                    }
                    else
                    {
                        IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)PreferredModuleType] > 0 : false;

                        if (!IsTypeAvailableAtAll &&
                            (PreferredModuleType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory ||
                             PreferredModuleType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory ||
                             PreferredModuleType == ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory))
                        {
                            IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory] > 0 : false;
                        }
                        if (!IsTypeAvailableAtAll)
                        {
                            if (PreferredModuleType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory ||
                                PreferredModuleType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory)
                            {
                                IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory] > 0 : false;
                            }
                        }
                        if (!IsTypeAvailableAtAll)
                        {
                            if (PreferredModuleType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory)
                            {
                                IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory] > 0 : false;
                            }
                        }
                    }

                    if (IsTypeAvailableAtAll)
                    {
                        // Slots whose module tech level is already at or above the hive's maturity
                        // are skipped; empty slots with no known type are always considered.
                        // GetModuleToBuild gets the maturity as its third argument and 0 as its
                        // fourth. A non-None result that differs from the current module is
                        // requested as an AIReplaceModule naming the slot index, old type and new
                        // type.
                        for (int i = 0; i < SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints.Length; i++)
                        {
                            ForegroundObjectType CurrentModuleInSlot = SubroutineControlledUnit.ModuleTypes[i];
                            ForegroundUnitType CurrentModuleInSlotType;
                            if (DatabaseContent.UnitTypes[(int)CurrentModuleInSlot] != null)
                            {
                                CurrentModuleInSlotType = DatabaseContent.UnitTypes[(int)CurrentModuleInSlot];
                                if (CurrentModuleInSlotType.Immutable.ModuleTechLevel >= Data.MaturityLevel)
                                    continue;//we're not going to replace the module, it's already a max level one
                            }
                            else
                                CurrentModuleInSlotType = null;

                            ShipAttachmentPoint SlotData = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];
                            ForegroundObjectType ModuleToBuild = Data.GetModuleToBuild(SlotData.AllowedObjectTypes, EnabledPlots, Data.MaturityLevel,0);

                            if (ModuleToBuild != ForegroundObjectType.None &&
                                ModuleToBuild != CurrentModuleInSlot)
                            {
                                //easy!  let's just do it!  no need to repeat things here -- it is idempotent

                                GameCommand Command = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                                Command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, i, (int)CurrentModuleInSlot, (int)ModuleToBuild);
                                AILoop.Instance.RequestCommand(Command);
                            }
                        }
                        break;//see if we have a wormhole to try next time
                    }

                    //we don't have one? ok, let's go get one!
                    if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                        SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                    {
                        //this just means we check again next time, as we're somewhere in the middle of the road now
                        break;
                    }
                    //otherwise, send it to wherever the route is, or the next during if there is one, or remove the mission if there isn't!
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        List<AIPlanet> WormholePathDescription;

                        //try each preference level
                        while (true)
                        {
                            WormholePathDescription = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(
                                SubroutineControlledUnit.CurrentPlanet, PreferredModuleType,
                                true, true, 100);

                            if (WormholePathDescription != null &&
                                WormholePathDescription.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                                break;
                            }

                            if (SelectedMaturityLevel >= 4)
                                return true;//den we're failing more often than I predicted
                            SelectedMaturityLevel++;
                            PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, SelectedMaturityLevel, EquipmentModuleFactories);
                        }
                    }
                    else
                    {
                        //still on the way to the next wormhole!  ignore it for now
                    }
                }
                break;
            // Attack handler. On the target planet it picks one target for the whole group.
            // Elsewhere it routes to an adjacent planet, waits for stragglers and enough strength,
            // then sends the gathered group through the wormhole together.
            case AISubroutineMissionType.AttackPlanet:
                {
                    AIPlanet AsAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                    HybridOngoingMissionDataTableEntry AsAttackData = null;
                    // The entry is read only if it exists. Without it the unit can still route,
                    // but never attacks or charges as part of a group.
                    if (OngoingHybridMissionData.GetHasDataFor(Mission.MissionLocationPlanetNumber))
                        AsAttackData = OngoingHybridMissionData.GetDataFor(Mission.MissionLocationPlanetNumber);

                    if (AsAttack == null)
                        return true;//gone

                    //see if they're there or not
                    if (SubroutineControlledUnit.CurrentPlanet == AsAttack)
                    {
                        //if so, pick off as relevant
                        AIUnit FirstCommandStation = null;
                        // Target choice, where the last match in each scan wins. First an enemy
                        // home command station. Failing that, unless the AI type skips non-winning
                        // irreplaceables, an enemy advanced factory or advanced starship
                        // constructor. Failing that, any enemy command station.
                        foreach (AIUnit AIU in Rollup.AllCommandStations)
                        {
                            if (AIU.Type == ForegroundObjectType.OrbitalCommandStationHome &&
                                !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, AIU.PlayerNumber))
                                FirstCommandStation = AIU;
                        }

                        if (FirstCommandStation == null &&
                            !SubroutineControlledUnit.UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables)
                        {
                            foreach (AIUnit AIU in Rollup.EnemyToAIIrreplaceables)
                            {
                                if (AIU.Type == ForegroundObjectType.AdvancedFactory ||
                                    AIU.Type == ForegroundObjectType.AdvancedStarshipConstructor)
                                    FirstCommandStation = AIU;
                            }
                        }

                        if (FirstCommandStation == null)
                        {
                            foreach (AIUnit AIU in Rollup.AllCommandStations)
                            {
                                if (AIU.UnitData.Immutable.ShipType == ShipType.Command_Station &&
                                    !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, AIU.PlayerNumber))
                                    FirstCommandStation = AIU;
                            }
                        }

                        // The order covers every unit on the target planet at once. The flag is
                        // set only when AITactics.Attack reports success, so after a failed
                        // attempt the next unit on this entry tries again.
                        if (FirstCommandStation != null &&
                            AsAttackData != null &&
                            !AsAttackData.AlreadyGaveTargetingOrderThisIteration)
                        {
                            if (AITactics.Attack(AsAttackData.UnitsWithAttackMissionOnTargetPlanet, FirstCommandStation.FGObjectNumber, 0, 0, true, true, true))
                                AsAttackData.AlreadyGaveTargetingOrderThisIteration = true;//only let one unit give the order per iteration, since this doesn't check targeting order after successfully attacking, it would otherwise contribute to wasting resources
                        }
                    }
                    else
                    {
                        //if we don't know of a route, pick one and head out
                        //(this will handle the currently-empty case, too)
                        if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                            SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                        {
                            //this just means we check again next time, as we're somewhere in the middle of the road now
                            break;
                        }
                        else if (SubroutineControlledUnit.NextWormholePathPlanet == null &&
                            SubroutineControlledUnit.CurrentPlanet != null)
                        {
                            AIPlanet.AIPlanetWormhole IsOneWormholeFromOurCurrentPlanet = null;

                            foreach (AIPlanet.AIPlanetWormhole AIW in SubroutineControlledUnit.CurrentPlanet.Wormholes)
                            {
                                if (AIW != null && AIW.LinkedPlanet == AsAttack)
                                {
                                    IsOneWormholeFromOurCurrentPlanet = AIW;
                                    break;
                                }
                            }

                            // Not adjacent: take the shortest path and drop its last entry so
                            // travel ends short of the target, where the group assembles. An empty
                            // path abandons the mission, and a one-entry path leaves nothing to
                            // set.
                            if (IsOneWormholeFromOurCurrentPlanet == null)
                            {
                                List<AIPlanet> WormholePathDescription = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet,
                                    AsAttack, false, true, true);

                                if (WormholePathDescription.Count <= 0)
                                    return true;

                                //have to chop off the last node
                                WormholePathDescription.RemoveAt(WormholePathDescription.Count - 1);

                                if (WormholePathDescription.Count > 0)
                                    AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                            }
                            else if (AsAttackData != null)
                            {
                                // The waiting threshold is one eighth of all attackers, rounded
                                // down. With 20 attackers, up to 2 may still be distant; with a
                                // third, this unit idles near its command station instead of
                                // advancing.
                                int NumberOfAttackersToWaitFor = AsAttackData.UnitsWithAttackMission.Count >> 3;//1/8
                                
                                if (AsAttackData.UnitsWithAttackMissionOnDistantPlanet.Count > NumberOfAttackersToWaitFor)
                                {
                                    MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                                }
                                else
                                {
                                    bool ShouldHoldBack = false;

                                    // Strength is summed in fixed point from four sources:
                                    // qualifying drones, the hulls of all adjacent attackers,
                                    // their fitted modules' type Strength, and the AI's strength
                                    // on the target.
                                    FInt OurStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                    FInt OurStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                    FInt OurStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                    FInt AlliedStrengthOnTheTargetPlanet = Mat.Zero;
                                    FInt TheirStrength = Mat.Zero;

                                    //calculate our drone strength
                                    //NOTE: this is all based on strength, because that gets us a little less complicated than attributes in terms of
                                    //doing this comparison
                                    AIUnitRollup CurrentPlanetRollup = SubroutineControlledUnit.CurrentPlanet.TeamUnits[(int)PlanetTeamType.AI];

                                    // Drones count only when a guarded object coordinates them and
                                    // their guarding unit is among the adjacent attackers. Only
                                    // this planet's rollup is scanned, so drones escorting hives
                                    // elsewhere, or hives not in this attack, add nothing.
                                    for (int i = 0; i < CurrentPlanetRollup.AlliedUnits.Count; i++)
                                    {
                                        AIUnit AIU = CurrentPlanetRollup.AlliedUnits[i];
                                        if (!AIU.BeingCoordinatedByGuardedObject)
                                            continue;
                                        if (AIU.GuardingUnit == null)
                                            continue;

                                        //see if our guards are attacking relevantly
                                        bool GuardingUnitCurrentlyAttacksTheseGuys = false;
                                        for (int j = 0; j < AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet.Count; j++)
                                            if (AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet[j].FGObjectNumber == AIU.GuardingUnitNumber)
                                            {
                                                GuardingUnitCurrentlyAttacksTheseGuys = true;
                                                break;
                                            }
                                        if (!GuardingUnitCurrentlyAttacksTheseGuys)//only count units if they will add up
                                            continue;

                                        OurStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget += AIU.GetCurrentStrength(false);
                                    }

                                    //calculate our hull strength
                                    for (int i = 0; i < AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet.Count; i++)
                                    {
                                        AIUnit AIU = AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet[i];

                                        OurStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget += AIU.GetCurrentStrength(false);

                                        if (AIU.ModuleTypes != null &&
                                            AIU.UnitData.Player != null)
                                        {
                                            // Module strength reads the player's unit-type table
                                            // for each non-empty slot, so it reflects the type's
                                            // Strength rather than the module object itself.
                                            for (int j = 0; j < AIU.ModuleTypes.Length; j++)
                                            {
                                                ForegroundObjectType SlotType = AIU.ModuleTypes[j];
                                                if (SlotType == ForegroundObjectType.None)
                                                    continue;
                                                ForegroundUnitType Module = AIU.UnitData.Player.UnitTypes[(int)SlotType];
                                                OurStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget += Module.Strength;
                                            }
                                        }
                                    }

                                    AlliedStrengthOnTheTargetPlanet = AsAttack.GetAILocalStrength();
                                    // Enemy strength is the human local and nearby mobile strength
                                    // divided by the AI eagerness multiplier. Example: 600 with a
                                    // multiplier of 2 counts as 300.
                                    FInt ReceutiousLookaheadStrength = AsAttack.GetHumanLocalAndNearbyMobileStrength();

                                    //adjust for scenario settings
                                    ReceutiousLookaheadStrength /= AITactics.GetOverallAIEagernessToAttackMultiplier(null); //if they're bold, ignore defenses more

                                    TheirStrength = ReceutiousLookaheadStrength;

                                    //now the actual ratio hook
                                    FInt Ours = OurStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget
                                                + OurStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget
                                                + OurStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget
                                                + AlliedStrengthOnTheTargetPlanet;
                                    // The group holds back until it has at least twice the enemy
                                    // strength. Example: ours 500 against theirs 300 holds, since
                                    // 500 < 600, and the logged percent would be 166.
                                    if (Ours < TheirStrength * 2)
                                    {
                                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                        {
                                            int Percent = (int)(Ours * 100 / TheirStrength);
                                            if (Percent > DebugOnly_LastPercentOfTargetPlanetStrength)
                                            {
                                                DebugOnly_LastPercentOfTargetPlanetStrength = Percent;
                                                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                                                    Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                                    "\tAttack Hybrids (count:" + AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet.Count + ")  on (at least) " +
                                                    SubroutineControlledUnit.CurrentPlanet.Name + " holding back from attacking " +
                                                    AsAttack.Name + " because 200 > our current percent of target planet strength (" + Percent +
                                                    ")  ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " alliedStrengthOnTheTargetPlanet:" + AlliedStrengthOnTheTargetPlanet.ReadableString +
                                                    " theirStrength:" + TheirStrength.ReadableString);
                                            }
                                        }
                                        ShouldHoldBack = true;
                                    }

                                    if (!ShouldHoldBack)
                                    {
                                        // Units more than 5000 from the wormhole move to it,
                                        // unless their destination is already within 5000 of it,
                                        // so the move is not re-issued on every call.
                                        bool IsWormholeOnEnd = Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, IsOneWormholeFromOurCurrentPlanet.LocationCenter) <= 5000;

                                        if (IsWormholeOnEnd == false)
                                        {
                                            if (Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint) ||
                                                Mat.VeryBasicWrongRange(SubroutineControlledUnit.DestinationPoint, IsOneWormholeFromOurCurrentPlanet.LocationCenter) > 5000)
                                                AITactics.Move(SubroutineControlledUnit, IsOneWormholeFromOurCurrentPlanet.LocationCenter, 0, 0);//go to the right place, but let the wormhole pathing happen as soon as they get there
                                        }

                                        // The charge waits until this unit is at its wormhole and
                                        // no adjacent attacker is listed away from one. Then one
                                        // unit per entry orders every at-wormhole unit to path
                                        // straight to the target planet number; the flag is set
                                        // only when that call reports success.
                                        if (IsWormholeOnEnd == true &&
                                            AsAttackData.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Count <= 0)
                                        {
                                            if (!AsAttackData.AlreadyGaveWormholeTraversalOrderThisIteration)
                                            {
                                                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                                    Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                                                    Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                                    "\tAttack Hybrids (count:" + AsAttackData.UnitsWithAttackMissionOnAdjacentPlanet.Count + ")  on (at least) " +
                                                    SubroutineControlledUnit.CurrentPlanet.Name + " charging " +
                                                    AsAttack.Name +
                                                    " ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget:" +
                                                    OurStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                    " alliedStrengthOnTheTargetPlanet:" + AlliedStrengthOnTheTargetPlanet.ReadableString +
                                                    " theirStrength:" + TheirStrength.ReadableString);

                                                //send them all on wormhole traversal, but we only need to tell ONE of them to do this
                                                if (AITactics.SetWormholePath(AsAttackData.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet, Mission.MissionLocationPlanetNumber.ToString(), true))
                                                    AsAttackData.AlreadyGaveWormholeTraversalOrderThisIteration = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //still on the way to the next wormhole!  ignore it for now
                        }
                    }
                }
                break;
            // Travel-and-wait missions. Once on the target planet, the unit idles near the
            // friendly command station. Otherwise it takes the full shortest path, unlike attacks
            // which stop one jump short, and abandons the mission when no path exists.
            // CheckForMissionCompletion decides when these missions end.
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.RecoverArtifact:
            case AISubroutineMissionType.BuildDysonConverter:
            case AISubroutineMissionType.BuildDysonAnnihilator:
                {
                    AIPlanet AsDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                    if (AsDefend == null)
                        return true;//gone

                    //see if they're there or not
                    if (SubroutineControlledUnit.CurrentPlanet == AsDefend)
                    {
                        //if so, we complete the mission
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    else
                    {
                        //if we don't know of a route, pick one and head out
                        //(this will handle the currently-empty case, too)
                        if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                            SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                        {
                            //this just means we check again next time, as we're somewhere in the middle of the road now
                            break;
                        }
                        else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                        {
                            List<AIPlanet> WormholePathDescription = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet,
                                AsDefend, false, true, false);

                            if (WormholePathDescription.Count <= 0)
                                return true;

                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                        }
                        else
                        {
                            //still on the way to the next wormhole!  ignore it for now
                        }
                    }
                }
                break;
            // Building missions first make sure the construction module bay slot is filled. While
            // it is empty, the unit refits or goes looking for a construction module factory, and
            // the break ends the case. Only with the bay filled does the block after it run,
            // moving the unit to the target planet, where ProcessSubroutineAvatarMainThreadLogic
            // charges the construction modules.
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
            case AISubroutineMissionType.BuildDysonAntagonizer:
                //once it is time to do this, we also check to refit the modules for the ConstructionModuleBay
                if (SubroutineControlledUnit.ModuleTypes[SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPointIndexOfConstructionModuleBay] == ForegroundObjectType.None)
                {
                    //time to refit yet to build a construction module!
                    //only continue if we're not flailing about
                    {
                        int SelectedMaturityLevel = 1;

                        ForegroundObjectType PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, SelectedMaturityLevel, ConstructionModuleFactories);
                        bool IsTypeAvailableAtAll;
                        // Unlike equipment refits, only the 100-enemy guard applies here; there is
                        // no recent-anger check.
                        if (Rollup.EnemyUnits.Count >= 100)
                        {
                            IsTypeAvailableAtAll = false;
                        }
                        else
                        {
                            IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)PreferredModuleType] > 0 : false;

                            if (!IsTypeAvailableAtAll &&
                                (PreferredModuleType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory ||
                                 PreferredModuleType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory ||
                                 PreferredModuleType == ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory))
                            {
                                IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIVConstructionModuleFactory] > 0 : false;
                            }
                            if (!IsTypeAvailableAtAll)
                            {
                                if (PreferredModuleType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory ||
                                    PreferredModuleType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory)
                                {
                                    IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory] > 0 : false;
                                }
                            }
                            if (!IsTypeAvailableAtAll)
                            {
                                if (PreferredModuleType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory)
                                {
                                    IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SubroutineMkIIConstructionModuleFactory] > 0 : false;
                                }
                            }
                        }

                        if (IsTypeAvailableAtAll)
                        {
                            for (int i = 0; i < SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints.Length; i++)
                            {
                                ForegroundObjectType CurrentModuleInSlot = SubroutineControlledUnit.ModuleTypes[i];
                                ForegroundUnitType CurrentModuleInSlotType;
                                if (DatabaseContent.UnitTypes[(int)CurrentModuleInSlot] != null)
                                {
                                    CurrentModuleInSlotType = DatabaseContent.UnitTypes[(int)CurrentModuleInSlot];
                                    if (CurrentModuleInSlotType.Immutable.ModuleTechLevel >= Data.MaturityLevel)
                                        continue;//we're not going to replace the module, it's already a max level one
                                }
                                else
                                    CurrentModuleInSlotType = null;

                                ShipAttachmentPoint SlotData = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];
                                // The argument order is swapped from the equipment refit: 0 goes
                                // in the third position and the maturity in the fourth.
                                ForegroundObjectType ModuleToBuild = Data.GetModuleToBuild(SlotData.AllowedObjectTypes, EnabledPlots, 0, Data.MaturityLevel);

                                if (ModuleToBuild != ForegroundObjectType.None &&
                                    ModuleToBuild != CurrentModuleInSlot)
                                {
                                    //easy!  let's just do it!  no need to repeat things here -- it is idempotent
                                    GameCommand Command = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                                    Command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, i, (int)CurrentModuleInSlot, (int)ModuleToBuild);
                                    AILoop.Instance.RequestCommand(Command);
                                }
                            }
                            break;//see if we have a wormhole to try next time
                        }

                        //we don't have one? ok, let's go get one!
                        if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                            SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                        {
                            //this just means we check again next time, as we're somewhere in the middle of the road now
                            break;
                        }
                        //otherwise, send it to wherever the route is, or the next during if there is one, or remove the mission if there isn't!
                        else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                        {
                            List<AIPlanet> WormholePathDescription;

                            //try each preference level
                            while (true)
                            {
                                AIPlanet CurrentPlanet = SubroutineControlledUnit.CurrentPlanet;
                                WormholePathDescription = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(
                                    CurrentPlanet, PreferredModuleType,
                                    true, true, 100);

                                if (WormholePathDescription != null &&
                                    WormholePathDescription.Count > 0)
                                {
                                    AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                                    break;
                                }

                                if (SelectedMaturityLevel >= 4)
                                    return true;//den we're failing more often than I predicted
                                SelectedMaturityLevel++;
                                PreferredModuleType = GetPreferredFacilityType(Data.MaturityLevel, SelectedMaturityLevel, ConstructionModuleFactories);
                            }
                        }
                        else
                        {
                            //still on the way to the next wormhole!  ignore it for now
                        }
                    }
                    break;//can only do this if we aren't refitting modules, and havne't just now refitted them
                }



                {
                    // Reached only when the construction bay is already filled: travel to the
                    // target planet and wait near the command station there.
                    AIPlanet AsDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                    if (AsDefend == null)
                        return true;//gone

                    //see if they're there or not
                    if (SubroutineControlledUnit.CurrentPlanet == AsDefend)
                    {
                        //if so, we complete the mission
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    else
                    {
                        //if we don't know of a route, pick one and head out
                        //(this will handle the currently-empty case, too)
                        if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                            SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                        {
                            //this just means we check again next time, as we're somewhere in the middle of the road now
                            break;
                        }
                        else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                        {
                            List<AIPlanet> WormholePathDescription = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet,
                                AsDefend, false, true, false);

                            if (WormholePathDescription.Count <= 0)
                                return true;

                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                        }
                        else
                        {
                            //still on the way to the next wormhole!  ignore it for now
                        }
                    }
                }
                break;
            // Colonizing requires ColonizerModule in slot 11. Until then the unit needs a planet
            // holding a FacilityConstructionModuleIV: it swaps the module in where one is present,
            // or paths toward one.
            case AISubroutineMissionType.ColonizePlanet:
                //once it is time to do this, we also check to refit the modules for the ColonizerBay
                if (SubroutineControlledUnit.ModuleTypes[11] != ForegroundObjectType.ColonizerModule)
                {
                    ForegroundObjectType PreferredModuleType = ForegroundObjectType.FacilityConstructionModuleIV;

                    bool IsTypeAvailableAtAll;
                    //we don't want to flail around too much here
                    if (Rollup.EnemyUnits.Count >= 100)
                    {
                        IsTypeAvailableAtAll = false;
                    }
                    else
                    {
                        IsTypeAvailableAtAll = Rollup != null ? Rollup.AlliedShipTypeCounts[(int)PreferredModuleType] > 0 : false;
                    }

                    if (IsTypeAvailableAtAll)
                    {
                        //easy!  let's just do it!  no need to repeat things here -- it is idempotent
                        GameCommand Command = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                        // The replacement names slot 11, its current type and ColonizerModule.
                        // Once a later call sees ColonizerModule in that slot, the handler moves
                        // on to travelling.
                        Command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, 11,
                            (int)SubroutineControlledUnit.ModuleTypes[11], (int)ForegroundObjectType.ColonizerModule);
                        AILoop.Instance.RequestCommand(Command);

                        break;//see if we have a wormhole to try next time
                    }

                    //we don't have one? ok, let's go get one!
                    if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                        SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                    {
                        //this just means we check again next time, as we're somewhere in the middle of the road now
                        break;
                    }
                    //otherwise, send it to wherever the route is, or the next during if there is one, or remove the mission if there isn't!
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        List<AIPlanet> WormholePathDescription;

                        // Only one search is made, for FacilityConstructionModuleIV. If no path is
                        // found, the mission is abandoned immediately.
                        while (true)
                        {
                            WormholePathDescription = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(
                                SubroutineControlledUnit.CurrentPlanet, PreferredModuleType,
                                true, true, 100);

                            if (WormholePathDescription != null &&
                                WormholePathDescription.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                                break;
                            }

                            return true;//this one is failing more often than I predicted
                        }
                    }
                    else
                    {
                        //still on the way to the next wormhole!  ignore it for now
                    }
                    break;//can only do this if we aren't refitting modules, and havne't just now refitted them
                }



                {
                    // With the colonizer fitted, the unit travels to the target planet and waits
                    // near the command station. CheckForMissionCompletion ends the mission when
                    // the planet becomes ours.
                    AIPlanet AsDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                    if (AsDefend == null)
                        return true;//gone

                    //see if they're there or not
                    if (SubroutineControlledUnit.CurrentPlanet == AsDefend)
                    {
                        //if so, we complete the mission
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    else
                    {
                        //if we don't know of a route, pick one and head out
                        //(this will handle the currently-empty case, too)
                        if (SubroutineControlledUnit.NextWormholePathPlanet != null &&
                            SubroutineControlledUnit.NextWormholePathPlanet != SubroutineControlledUnit.CurrentPlanet)
                        {
                            //this just means we check again next time, as we're somewhere in the middle of the road now
                            break;
                        }
                        else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                        {
                            List<AIPlanet> WormholePathDescription = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet,
                                AsDefend, false, true, false);

                            if (WormholePathDescription.Count <= 0)
                                return true;

                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(WormholePathDescription), true);
                        }
                        else
                        {
                            //still on the way to the next wormhole!  ignore it for now
                        }
                    }
                }
                break;
        }

        //we basically never abort a mission unless it is complete, otherwise
        //jam 'em in and see what sticks!  you shall not give up, space zombie
        return false;        
    }
    /// <summary>
    /// Planning scratch keyed by mission type: eligibility, candidate planets with their
    /// priorities, and summed priority per type. Entries are created on first use and reset on
    /// every plan.
    /// </summary>
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, bool> PlanMission_EligibilityByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, bool>.Create();
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, ZenmevelSparseLookup<AIPlanet, int>> PlanMission_PotentialPlanetsByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, ZenmevelSparseLookup<AIPlanet, int>>.Create();
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, int> PlanMission_TotalPriorityByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, int>.Create();
    /// <summary>
    /// Order matters. Planets are scored type by type in this order, and AttackPlanet comes first,
    /// so the bandwagon roll happens before any other type is scored. The weighted draw walks the
    /// types in the same order.
    /// </summary>
    private static readonly AISubroutineMissionType[] PlanMission_MainMissionsToCheckFor = new AISubroutineMissionType[]
    {
        AISubroutineMissionType.AttackPlanet,
        AISubroutineMissionType.DefendPlanet,
        AISubroutineMissionType.ColonizePlanet,
        AISubroutineMissionType.BuildDefensiveStructure,
        AISubroutineMissionType.BuildSubroutineFacility,
        AISubroutineMissionType.RecoverArtifact,
        AISubroutineMissionType.BuildDysonAntagonizer,
        AISubroutineMissionType.BuildDysonConverter,
        AISubroutineMissionType.BuildDysonAnnihilator,
    };
    /// <summary>
    /// The top level planning function (starting point)
    /// </summary>
    private static void PlanNewMission(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup)
    {
        // Adds at most one mission. A refit comes first if any slot can be improved. Otherwise
        // drone replenishment when coordinated ships are below half the maximum. Otherwise a
        // weighted random planet target across eligible mission types, with a 50% chance to join
        // the largest ongoing attack instead.
        AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        // Half the drone maximum, rounded down: with 7 allowed drones, the hive replenishes only
        // when it has fewer than 3.
        int RequiredDroneCount = Data.MaximumCoordinatedDrones >> 1;
        int CountOfSlotsToRefit = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, Data, EnabledPlots);
        if (CountOfSlotsToRefit > 0)
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                    Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                    "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() +
                    " (" + SubroutineControlledUnit.FGObjectNumber + ")  taking refit modules mission");

            SubroutineControlledUnit.AppendMission(
                new AISubroutineMissionDescription(AISubroutineMissionType.RefitModules, -1, ForegroundObjectType.None));
        }
        else if (SubroutineControlledUnit.NumberOfCoordinatedShips < RequiredDroneCount)
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                    Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                    "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() +
                    " (" + SubroutineControlledUnit.FGObjectNumber + ")  taking replenish drones mission");

            SubroutineControlledUnit.AppendMission(
                new AISubroutineMissionDescription(AISubroutineMissionType.ReplenishDrones, -1, ForegroundObjectType.None));
        }
        else
        {
            //init steps -- (some of these lookups get recomputed later, don't invest too much in these specific steps, thinking
            //that will make things magically faster ;P)
            for (int i = 0; i < PlanMission_MainMissionsToCheckFor.Length; i++)
            {
                // Eligibility comes from Data.GetCanTakeMissionsOfType for the plots and the
                // rollup team. Each type's planet list is cleared and its total zeroed, so nothing
                // survives from the previous unit's planning.
                AISubroutineMissionType MissionType = PlanMission_MainMissionsToCheckFor[i];

                if (!PlanMission_EligibilityByMissionType.GetHasKey(MissionType))
                    PlanMission_EligibilityByMissionType.AddPair(MissionType, false);
                PlanMission_EligibilityByMissionType.SetItemForKey(MissionType, Data.GetCanTakeMissionsOfType(MissionType, EnabledPlots,
                    Rollup.BasicTeamNumber));
            
                if (!PlanMission_PotentialPlanetsByMissionType.GetHasKey(MissionType))
                    PlanMission_PotentialPlanetsByMissionType.AddPair(MissionType, ZenmevelSparseLookup<AIPlanet, int>.Create());
                PlanMission_PotentialPlanetsByMissionType.GetItemForKey(MissionType).Clear();
                
                if (!PlanMission_TotalPriorityByMissionType.GetHasKey(MissionType))
                    PlanMission_TotalPriorityByMissionType.AddPair(MissionType, 0);
                PlanMission_TotalPriorityByMissionType.SetItemForKey(MissionType, 0);
            }


            // Starts false and is handed unchanged to every priority calculation below.
            bool DoesOpponentTeamHaveReplaceableMkIVCapacity = false;

            // Every planet that is neither an obstacle nor offroad is offered to each eligible
            // type's GetIsPlanetValidTarget. If accepted, it is added with priority 0.
            for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
            {
                AIPlanet Planet = AILoop.Instance.globalPlanetsList[i];
                if (Planet.IsObstacle ||
                    Planet.IsOffroad)
                    continue;//ignore

                for (int j = 0; j < PlanMission_MainMissionsToCheckFor.Length; j++)
                {
                    AISubroutineMissionType MissionType = PlanMission_MainMissionsToCheckFor[j];
                    
                    if (!PlanMission_EligibilityByMissionType.GetItemForKey(MissionType))
                        continue;
                    AISubroutineMissionTypeData MissionTypeData = AISubroutineMissionTypeData.Lookup[(int)MissionType];

                    //our vetter tells us if this is a valid target or not
                    if (MissionTypeData.GetIsPlanetValidTarget(Planet, Rollup.BasicTeamNumber))
                        PlanMission_PotentialPlanetsByMissionType.GetItemForKey(MissionType).AddPair(Planet, 0);
                }
            }

            // Sum of all candidate priorities across every eligible type; it sets the range of the
            // weighted draw.
            int ValueToTravel = 0;

            int BestAttackPlanetNumberToBandwagonUpon = -1;
            AIPlanet BestAttackPlanetToBandwagonUpon = null;
            int BestAttackPlanetOngoingMissionCount = 0;
            for (int j = 0; j < PlanMission_MainMissionsToCheckFor.Length; j++)
            {
                AISubroutineMissionType MissionType = PlanMission_MainMissionsToCheckFor[j];

                if (!PlanMission_EligibilityByMissionType.GetItemForKey(MissionType))
                    continue;

                AISubroutineMissionTypeData MissionTypeData = AISubroutineMissionTypeData.Lookup[(int)MissionType];
                ZenmevelSparseLookup<AIPlanet, int> PlanetsRelatedToThisMissionType = PlanMission_PotentialPlanetsByMissionType.GetItemForKey(MissionType);
                for (int i = 0; i < PlanetsRelatedToThisMissionType.GetPairCount(); i++)
                {
                    ZenmevelSparseLookupPair<AIPlanet, int> PlanetPair = PlanetsRelatedToThisMissionType.GetPairByIndex(i);
                    // Priority comes from the mission type's own GetPriorityValueForPlanet and is
                    // stored back on the pair for the draw.
                    PlanetPair.Value = MissionTypeData.GetPriorityValueForPlanet(PlanetPair.Key, DoesOpponentTeamHaveReplaceableMkIVCapacity);
                    PlanMission_TotalPriorityByMissionType.SetItemForKey(MissionType, PlanMission_TotalPriorityByMissionType.GetItemForKey(MissionType) + PlanetPair.Value);
                    ValueToTravel += PlanetPair.Value;

                    if (MissionType == AISubroutineMissionType.AttackPlanet)
                    {
                        // Among attack candidates, the planet with the most units already on
                        // attack missions against it is remembered. Ties keep the first one seen,
                        // and planets without an entry are ignored.
                        if (OngoingHybridMissionData.GetHasDataFor(PlanetPair.Key.PlanetNumber))
                        {
                            HybridOngoingMissionDataTableEntry OngoingData = OngoingHybridMissionData.GetDataFor(PlanetPair.Key.PlanetNumber);
                            if (OngoingData != null &&
                                BestAttackPlanetOngoingMissionCount < OngoingData.UnitsWithAttackMission.Count)
                            {//we can join an existing attack party, if one is ongoing!
                                BestAttackPlanetOngoingMissionCount = OngoingData.UnitsWithAttackMission.Count;
                                BestAttackPlanetNumberToBandwagonUpon = PlanetPair.Key.PlanetNumber;
                                BestAttackPlanetToBandwagonUpon = PlanetPair.Key;
                            }
                        }
                    }
                }

                if (MissionType == AISubroutineMissionType.AttackPlanet)
                {
                    // A coin flip from the AI random source. Half the time the hybrid joins that
                    // attack immediately and skips the weighted draw.
                    if (BestAttackPlanetNumberToBandwagonUpon != -1 &&
                        AILoop.Instance.AIRandom.Next(0, 100) < 50)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                                Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() +
                                " (" + SubroutineControlledUnit.FGObjectNumber + ")  bandwagoning onto attack mission against " +
                                BestAttackPlanetToBandwagonUpon.Name);

                        SubroutineControlledUnit.AppendMission(
                            new AISubroutineMissionDescription(MissionType, BestAttackPlanetNumberToBandwagonUpon, ForegroundObjectType.None));
                        return;
                    }
                }
            }

            // With no positive priority anywhere, no mission is added, and PlanAndExecuteMissions
            // tries again on a later call.
            if (ValueToTravel <= 0)
                return;//nothing available, sleep forever? maybe don't but maybe do, that seems to work
            // The draw falls in [0, total). Each pair subtracts its value, and the first pair that
            // brings the draw to zero or below wins. Example: values 3, 5 and 2 with a draw of 4
            // leave 1 after the first and -4 after the second, so the second pair is chosen.
            int Random = AILoop.Instance.AIRandom.Next(0, ValueToTravel);




            //now time to see where we selected to go!
            for (int j = 0; j < PlanMission_MainMissionsToCheckFor.Length; j++)
            {
                AISubroutineMissionType MissionType = PlanMission_MainMissionsToCheckFor[j];
                if (!PlanMission_EligibilityByMissionType.GetItemForKey(MissionType))
                {
                    continue;
                }
                ZenmevelSparseLookup<AIPlanet, int> PlanetsRelatedToThisMissionType = PlanMission_PotentialPlanetsByMissionType
                    .GetItemForKey(MissionType);

                for (int i = 0; i < PlanetsRelatedToThisMissionType.GetPairCount(); i++)
                {
                    ZenmevelSparseLookupPair<AIPlanet, int> PlanetPair = PlanetsRelatedToThisMissionType.GetPairByIndex(i);
                    Random -= PlanetPair.Value;
                    if (Random > 0)
                        continue;//don't allow it to go below zero
            
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt", true, true,
                            Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                            "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() +
                            " (" + SubroutineControlledUnit.FGObjectNumber + ")  taking mission: " +
                            MissionType + " with related planet: " + PlanetPair.Key.Name);

                    SubroutineControlledUnit.AppendMission(
                        new AISubroutineMissionDescription(MissionType, PlanetPair.Key.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
        }//end of else planning a mission based on weights
    }
    /// <summary>
    /// Counts slots, at most one each, where some allowed type is buildable under the enabled
    /// plots, is not a construction-module-factory type, and either the slot has no known type or
    /// the allowed type's ModuleTechLevel beats the current module's. Assumes ModuleTypes and
    /// ShipAttachmentPoints line up index for index.
    /// </summary>
    private static int GetNumberOfModuleSlotsInNeedOfRefit(AIUnit SubroutineControlledUnit, AISubroutineTypeData subroutineTypeData, List<Pair<AIPlot, int>> EnabledPlots)
    {
        int Ret = 0;
        //first see what we might be able to do
        for (int i = 0; i < SubroutineControlledUnit.ModuleTypes.Length; i++)
        {
            //look at the module type
            ForegroundObjectType Type = SubroutineControlledUnit.ModuleTypes[i];
            ForegroundUnitType CurrentTypeData;
            if (DatabaseContent.UnitTypes[(int)Type] != null)
                CurrentTypeData = DatabaseContent.UnitTypes[(int)Type];
            else
                CurrentTypeData = null;

            //and the slot
            ShipAttachmentPoint Slot = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];

            //then look in the slot to see what types we could build
            foreach (ForegroundObjectType SlotType in Slot.AllowedObjectTypes)
            {
                if (subroutineTypeData.GetCanBuildModuleOfType(SlotType, EnabledPlots))
                {//for performance, don't waste time figuring out what our current fact could do if the slot type is unbuildable

                    if (DatabaseContent.UnitTypes[(int)SlotType] != null)
                    {
                        ForegroundUnitType AOSlotUnitType = DatabaseContent.UnitTypes[(int)SlotType];

                        if (AOSlotUnitType.Immutable.RequiresConstructionModuleFactory)
                            continue; //exclude construction module only slots

                        if (CurrentTypeData == null || //factilty doesn't have a module
                            (CurrentTypeData.Immutable.ModuleTechLevel < AOSlotUnitType.Immutable.ModuleTechLevel))
                        { //we can do better than the current one
                            Ret++;
                            break;
                        }
                    }
                }
            }
        }
        return Ret;
    }
    /// <summary>
    /// Sends the unit toward the first allied command station in the rollup. This happens only when
    /// the unit has no destination and, with the flag set, no kill target; the station is on its
    /// team; and it is more than 4000 away. Every caller in this file passes true.
    /// </summary>
    private static void MoveTowardsCommandStationIfApplicable(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup, bool CancelOrderIfCurrentlyAttackingSomething)
    {
        if ((!CancelOrderIfCurrentlyAttackingSomething ||
            SubroutineControlledUnit.ObjectToKill == null) &&
            Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint))
        {
            AIUnit FirstCommandStation = null;
            if (Rollup.AlliedCommandStations != null &&
                Rollup.AlliedCommandStations.Count > 0)
                FirstCommandStation = Rollup.AlliedCommandStations[0];

            if (FirstCommandStation != null &&
                AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, FirstCommandStation.PlayerNumber))
            { 
                //ok, we have a command station that is still friendly
                if (Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, FirstCommandStation.LocationCenter) > 4000)
                    //and it's far away, go hang out near it!
                    AITactics.Move(SubroutineControlledUnit, FirstCommandStation.LocationCenter, 0, 0);
            }
        }
    }

    private static readonly ForegroundObjectType[] DroneSpawners = new ForegroundObjectType[] {
                ForegroundObjectType.SubroutineMkIDroneSpawner,
                ForegroundObjectType.SubroutineMkIIDroneSpawner,
                ForegroundObjectType.SubroutineMkIIIDroneSpawner,
                ForegroundObjectType.SubroutineMkIVDroneSpawner
            };
    private static readonly ForegroundObjectType[] EquipmentModuleFactories = new ForegroundObjectType[] {
                ForegroundObjectType.SubroutineMkIEquipmentModuleFactory,
                ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory,
                ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory,
                ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory
            };
    private static readonly ForegroundObjectType[] ConstructionModuleFactories = new ForegroundObjectType[] {
                ForegroundObjectType.SubroutineMkIConstructionModuleFactory,
                ForegroundObjectType.SubroutineMkIIConstructionModuleFactory,
                ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory,
                ForegroundObjectType.SubroutineMkIVConstructionModuleFactory
            };
    /// <summary>
    /// Maps a maturity and a preference order to a tier through GetPreferredFacilityTypeIndex.
    /// </summary>
    private static ForegroundObjectType GetPreferredFacilityType(int SeekerMaturityLevel, int PreferenceOrder, ForegroundObjectType[] FacilityTypeArray)
    {
        return FacilityTypeArray[GetPreferredFacilityTypeIndex(SeekerMaturityLevel, PreferenceOrder)];
    }
    /// <summary>
    /// Low maturity gives us a preference for the lower end weapons platforms, because our tech won't let us put better
    /// stuff on them
    /// </summary>
    private static int GetPreferredFacilityTypeIndex(int SeekerMaturityLevel, int PreferenceOrder)
    {
        switch (SeekerMaturityLevel)
        {
            case 1:
                switch (PreferenceOrder)
                {
                    case 1:  return 0;//Mk I
                    case 2:  return 1;//Mk II
                    case 3:  return 2;//Mk III
                    case 4:  return 3;//Mk IV
                    default: return 0;
                }
            case 2:
                switch (PreferenceOrder)
                {
                    case 1:  return 1;//Mk II
                    case 2:  return 2;//Mk III
                    case 3:  return 3;//Mk IV
                    case 4:  return 0;//Mk I
                    default: return 0;
                }
            case 3:
                switch (PreferenceOrder)
                {
                    case 1:  return 2;//MkIII
                    case 2:  return 3;//MkIV
                    case 3:  return 1;//Mk II
                    case 4:  return 0;//Mk I
                    default: return 0;
                }
            case 4:
            case 5:
                switch (PreferenceOrder)
                {
                    case 1:  return 3;//MKIV
                    case 2:  return 2;//Mk III
                    case 3:  return 1;//Mk II
                    case 4:  return 0;//Mk I
                    default: return 0;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Public planet scoring: a base of 1 plus bonuses for factories, qualifying neighbours and
    /// resources, all read from one rollup. Example: only an asteroid belt factory (bonus 50), two
    /// counted neighbours at 10 each and three resources at 5 each give 1 + 50 + 20 + 15 = 86.
    /// </summary>
    public static int AssignPlanetPriority(bool DoesOpponentTeamHaveReplaceableMkIVCapacity, int PriorityValueForIrreplaceableMkIVCapacity,
        int PriorityValuePerIncreaseInThreatenedPlanetCount, int PriorityValuePerResourcePoint, AIPlanet Planet)
    {
        //try to figure out which team to use...in the case of a neutral planet we should use our own team, otherwise use
        //the owning team
        AIUnitRollup EnemyPlayerTeamUnits = null;
        // Neutral planets, with no controlling player, fall back to the AI team's rollup, so their
        // counts come from the hybrids' own side.
        if (Planet.ControllingPlayer >= 0)
            EnemyPlayerTeamUnits = Planet.TeamUnits[AIPlayer.PlayerToTeam(Planet.ControllingPlayer)];

        AIUnitRollup HybridTeamUnits = Planet.TeamUnits[(int)PlanetTeamType.AI];

        if (EnemyPlayerTeamUnits == null)
            EnemyPlayerTeamUnits = HybridTeamUnits;

        //first look for the bonus
        int Priority = 1;

        if (EnemyPlayerTeamUnits.AlliedShipTypeCounts[(int)ForegroundObjectType.AsteroidBeltFactory] > 0)
            Priority += PriorityValueForIrreplaceableMkIVCapacity;

        // The advanced factory bonus applies only when the opponent flag is false, and it uses the
        // same value as the asteroid belt bonus. A planet with both factories gains that value
        // twice.
        if (!DoesOpponentTeamHaveReplaceableMkIVCapacity)
        {
            if (EnemyPlayerTeamUnits.AlliedShipTypeCounts[(int)ForegroundObjectType.AdvancedFactory] > 0)
            {
                Priority += PriorityValueForIrreplaceableMkIVCapacity;//not super high priority for this, we can live with it
            }
        }

        //now look for planets dangerously close to enemies
        int ThreatenedPlanetCount = 0;

        // A neighbour is counted when it shares the planet's team and none of its own neighbours
        // belongs to another team.
        for (int i = 0; i < Planet.LinkedPlanets.Count; i++)
        {
            AIPlanet OtherPlanet = Planet.LinkedPlanets[i];
            if (!AIPlayer.AreSameTeam(Planet.ControllingPlayer, OtherPlanet.ControllingPlayer))
                continue;//different teams

            bool IsNextPlanetDangerous = false;
            for (int j = 0; j < OtherPlanet.LinkedPlanets.Count; j++)
            {
                AIPlanet NextPlanet = OtherPlanet.LinkedPlanets[j];
                if (!AIPlayer.AreSameTeam(OtherPlanet.ControllingPlayer, NextPlanet.ControllingPlayer))
                {
                    IsNextPlanetDangerous = true;
                    break;
                }
            }

            if (!IsNextPlanetDangerous)
                ThreatenedPlanetCount += 1;
        }

        Priority += PriorityValuePerIncreaseInThreatenedPlanetCount * ThreatenedPlanetCount;

        //now resources
        int ResourceCount = 0;
        // Resource points are the counts of star, giant and bonus resource objects in the chosen
        // rollup, each weighted equally.
        ResourceCount += EnemyPlayerTeamUnits.AlliedShipTypeCounts[(int)ForegroundObjectType.StarResource];
        ResourceCount += EnemyPlayerTeamUnits.AlliedShipTypeCounts[(int)ForegroundObjectType.GiantResource];
        ResourceCount += EnemyPlayerTeamUnits.AlliedShipTypeCounts[(int)ForegroundObjectType.BonusResource];

        Priority += PriorityValuePerResourcePoint * ResourceCount;

        return Priority;
    }
    #endregion
}
