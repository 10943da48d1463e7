/*
 * Advances the start of a game from the lobby by one step per call. Each call runs the work for
 * the current CurrentMultiStageProcessStep, sets the localized progress message for the following
 * step, and returns true to go on, or false when finished or failed. The method reads the step
 * counter but never changes it, so the caller must advance it between calls. The steps, in order,
 * do the following: copy lobby choices into players and options, place home planets, update
 * database content, split the map between the two AI players, mark special AI planets, and create
 * units and unlocks. Then they close open slots and sync. StartGameFromLobby_mapRandom and the two
 * AI home planet fields are shared across steps and are cleared when the sequence succeeds or
 * throws.
 */
using System;
using System.Collections.Generic;

public partial class Game
{
    /// <summary>
    /// Returns false without doing anything when another process is active, after the final step,
    /// and after any exception. Otherwise it returns true. Steps later in the sequence rely on
    /// fields and planet ownership set by earlier ones, so calls must come in step order.
    /// </summary>
    private bool ContinueStartingGameFromLobby()
    {
        if (CurrentMultiStageProcess != MultiStageProcessType.StartGameFromLobby)
            return false;

        GameSettings settings = Game.Instance.GameSettings;

        // Creates the lobby options window when no instance exists. This check runs on every step,
        // not only step 0.
        if (LobbyOptions.Instance == null)
        {
            OptionsWindow.InstantiateLobbyOptionsWindow();
        }

        LobbyPlayer lobbyPlayer = LobbyPlayer.Instance;
        // Any exception thrown in any step lands in the catch below. That clears the shared
        // temporaries and ends the sequence at that step.
        try
        {
            #region gather settings
            switch (CurrentMultiStageProcessStep)
            {
                case 0:
                    {
                        // Refills the working list first. Then every minor faction not in it whose
                        // Options.AIMinorFactions value is 1 or more is set to 0. For example, a
                        // faction outside the list at 2 becomes 0, while one at 0 or below is left
                        // untouched.
                        AIMinorFactionData.FillWorkingList();
                        foreach (AIMinorFactionData data in AIMinorFactionData.List)
                        {
                            if (AIMinorFactionData.WorkingList.Contains(data))
                                continue;
                            if (Instance.Options.AIMinorFactions[(int)data.Type] < 1)
                                continue;
                            Instance.Options.AIMinorFactions[(int)data.Type] = 0;
                        }

                        // initialize player color, handicap and role
                        for (int index = 0; index < lobbyPlayer.HumanPlayerControlSets.Count; ++index)
                        {
                            // Human control sets map to players by position, so control set i
                            // fills players[i].
                            Player player = Instance.players[index];
                            LobbyHumanPlayerControlSet playerControlSet = lobbyPlayer.HumanPlayerControlSets[index];

                            player.Color = playerControlSet.PlayerColorSelect.GetSelectedItem();
                            player.HandicapInteger = playerControlSet.PlayerHandicapSelect.GetSelectedItem();
                            // Only real human players or lobby-reserved slots keep their chosen
                            // role. Every other human slot gets the name "???" and role None,
                            // while its color and handicap are still copied.
                            if (player.Type == PlayerType.Player || player.SlotIsReservedInLobby)
                            {
                                player.HumanPlayerRole = playerControlSet.RoleSelect.GetSelectedItem().Role;
                            }
                            else
                            {
                                player.Name = "???";
                                player.HumanPlayerRole = HumanPlayerRole.None;
                            }
                        }
                        // initialize ai color, handicap and ai-type
                        for (int index = 0; index < lobbyPlayer.AIPlayerControlSets.Count; ++index)
                        {
                            // AI control sets start at players[8], so AI set 0 fills players[8]
                            // and set 1 fills players[9]. Later steps rely on this: AI owners are
                            // 8 and above, and humans are 0 to 7.
                            Player player = Instance.players[8 + index];
                            LobbyAIPlayerControlSet playerControlSet = lobbyPlayer.AIPlayerControlSets[index];

                            player.Color = playerControlSet.PlayerColorSelect.GetSelectedItem();
                            player.HandicapInteger = playerControlSet.PlayerHandicapSelect.GetSelectedItem();
                            player.AITypeData = playerControlSet.PlayerAITypeSelect.GetSelectedItem();

                            // When expansion flag 5 is on and a secondary AI type is selected,
                            // AITypeData is rebuilt from two entries. These are the first AI type
                            // of the primary choice and the first AI type of the secondary choice.
                            // The name is then recomputed, so it matches the combined type.
                            if (Instance.Options.EnabledExpansions[5])
                            {
                                var AIData = playerControlSet.PlayerSecondaryAITypeSelect.GetSelectedItem();
                                if (AIData != null)
                                {
                                    List<AIType> AITypelist = new List<AIType>();
                                    AITypelist.Add(player.AITypeData.AITypes[0]);
                                    AITypelist.Add(AIData.AITypes[0]);

                                    player.AITypeData = new AITypeData(AITypelist);
                                    player.Name = player.ComputeAIPlayerName(player.HideAITypeOnGalaxyStats, player.HideAIDifficultyOnGalaxyStats);
                                }
                            }

                            player.AIDifficulty = playerControlSet.PlayerAIDifficultySelect.GetSelectedItem();

                            // The slot is made an AI player whatever its previous type was.
                            player.Type = PlayerType.AI;
                        }

                        // Copies the lobby setup into the settings' last-lobby values. Those
                        // values are written to disk further down in this step.
                        CopyGameSetupFromLobbyWindowsToGameSettingsLastLobbyValues();

                        // initialize player start positions
                        List<Planet> startPositions = new List<Planet>();
                        int maxDistance = 0;
                        // Collects every planet flagged as a valid starting position. The human
                        // homeworld assignment below only draws from this list.
                        foreach (Planet planet in Instance.planets)
                        {
                            if (planet.IsValidStartingPosition)
                                startPositions.Add(planet);
                            if (planet.DistanceFromFirstPlanet > maxDistance)
                                maxDistance = planet.DistanceFromFirstPlanet;
                        }
                        // Each human player allowed to select homeworlds, who does not already
                        // control a planet in the start list, gets one assigned at random here.
                        foreach (Player player in Game.Instance.players)
                        {
                            if (player.Type != PlayerType.Player || !player.GetMaySelectHomeworlds())
                                continue;
                            bool found = false;
                            foreach (Planet planet in startPositions)
                                if (planet.ControllingPlayer == player.Number)
                                {
                                    found = true;
                                    break;
                                }
                            if (found)
                                continue;

                            // Draws from the start list with Configuration.NonSimRandom rather
                            // than the map random. Each draw is retried until the planet has no
                            // controller and is neither an obstacle nor offroad, and that planet
                            // is then given to the player.
                            for (; ; )
                            {
                                Planet planet = startPositions[Configuration.NonSimRandom.Next(0, startPositions.Count)];
                                if (planet.ControllingPlayer < 0 &&
                                    !planet.IsObstacle && !planet.IsOffroad)
                                {
                                    planet.SetControllingPlayer(player.Number);
                                    break;
                                }
                            }
                        }

                        // Persists the settings, including the last-lobby values copied above,
                        // before the options for this game are adjusted.
                        settings.SaveToDisk();

                        CurrentOptions currentOptions = Instance.Options;
                        // Resets per-game option flags. Cheats are marked as unused, the ship cap
                        // is turned on, and parasites no longer skip it.
                        currentOptions.HasUsedCheats = false;
                        currentOptions.ParasitesSkipShipCap = false;
                        currentOptions.UseShipCap = true;
                        // When the saved first-AI plot entry 4 is 1 or more and the current entry
                        // 3 is 0 or less, entry 3 is raised to 1. For example, saved 2 with
                        // current 0 gives 1. The same rule is applied to the second AI below.
                        if (settings.LastFirstAIPlayerPlots[4] >= 1 &&
                            currentOptions.FirstAIPlayerPlots[3] <= 0)
                        {
                            currentOptions.FirstAIPlayerPlots[3] = 1;
                        }

                        if (settings.LastSecondAIPlayerPlots[4] >= 1 &&
                            currentOptions.SecondAIPlayerPlots[3] <= 0)
                        {
                            currentOptions.SecondAIPlayerPlots[3] = 1;
                        }
                        // Recomputes derived option members after the changes above, so later
                        // steps see consistent values.
                        currentOptions.CalculateNonSerializedMembers();


                        // Broadcasts to connected clients that the host is generating the game,
                        // with an empty payload.
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_GameBeingGeneratedByHost, "");

                        // Each step sets the message for the next one, so case n uses key number n
                        // + 2. Here step 0 shows key 2, and step 1 shows key 3.
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_2");
                        break;
                    }
                case 1:
                    {
                        // Steps 1 to 4 each call DatabaseContent.Update with their own step
                        // number. The update is spread over four calls, run in order 1, 2, 3, 4.
                        DatabaseContent.Update(1);
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_3");
                        break;
                    }
                case 2:
                    {
                        DatabaseContent.Update(2);
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_4");
                        break;
                    }
                case 3:
                    {
                        DatabaseContent.Update(3);
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_5");
                        break;
                    }
                case 4:
                    {
                        DatabaseContent.Update(4);
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_6");
                        break;
                    }
                case 5:
                    {
                        // Resets every player's unit types before starting data is applied from
                        // the options. Step 16 resets them again after unlocks.
                        foreach (Player player in Instance.players)
                            player.ResetUnitTypes();

                        Instance.Options.SetStartingData();

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_7");
                        break;
                    }
                #endregion
                #region planets
                case 6:
                    {
                        // Initializes the AI types of the two AI players, which sit at indexes 8
                        // and 9.
                        Instance.players[8].InitializeAIType(true);
                        Instance.players[9].InitializeAIType(true);

                        // Planet alternate names come from a generator seeded with MapRandomSeed,
                        // so the same seed and planet order give the same names. Nomad planets are
                        // skipped and receive no alternate name here.
                        MersenneTwister altNameRandom = new MersenneTwister(Instance.MapRandomSeed);
                        Planet.PrepareAltNamesList();
                        foreach (Planet planet in planets)
                        {
                            if (planet.IsNomad)
                                continue;
                            planet.SetAltNameFromList(altNameRandom, false);
                        }

                        // GameRandomSim now refers to the same generator as
                        // StartGameFromLobby_mapRandom. The 100 discarded draws advance that
                        // shared stream before any map decisions are taken from it.
                        Instance.GameRandomSim = StartGameFromLobby_mapRandom;
                        for (int index = 0; index < 100; ++index)
                            StartGameFromLobby_mapRandom.Next();

                        // An AI whose type gets train-master logic has its unit types reset, and
                        // its plot 5 intensity is raised to at least the default. For example, 0
                        // with a default of 2 becomes 2, while 3 stays 3. The second AI gets the
                        // same treatment below.
                        if (Instance.players[8].AITypeData.GetsTrainMasterLogic)
                        {
                            Instance.players[8].ResetUnitTypes();
                            if (Instance.Options.FirstAIPlayerPlots[5] < AIPlotData.Dictionary[5].DefaultIntensity)
                                Instance.Options.FirstAIPlayerPlots[5] = AIPlotData.Dictionary[5].DefaultIntensity;
                        }
                        if (Instance.players[9].AITypeData.GetsTrainMasterLogic)
                        {
                            Instance.players[9].ResetUnitTypes();
                            if (Instance.Options.SecondAIPlayerPlots[5] < AIPlotData.Dictionary[5].DefaultIntensity)
                                Instance.Options.SecondAIPlayerPlots[5] = AIPlotData.Dictionary[5].DefaultIntensity;
                        }

                        // For each of the three faction families, the calls run from the hardest
                        // tier down. First comes Hard with Moderate and Easy, then Moderate with
                        // Easy.
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BrokenGolemsHard, AIMinorFaction.BrokenGolemsModerate, AIMinorFaction.BrokenGolemsEasy);
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BrokenGolemsModerate, AIMinorFaction.BrokenGolemsEasy);
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BotnetGolemHard, AIMinorFaction.BotnetGolemModerate, AIMinorFaction.BotnetGolemEasy);
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BotnetGolemModerate, AIMinorFaction.BotnetGolemEasy);
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.SpirecraftHard, AIMinorFaction.SpirecraftModerate, AIMinorFaction.SpirecraftEasy);
                        Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.SpirecraftModerate, AIMinorFaction.SpirecraftEasy);

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_8");

                        break;
                    }
                case 7:
                    {
                        // Marks each planet controlled by a human index (0 to 7) as that player's
                        // home and as an original home. Neutral planets (below 0) and AI-held
                        // planets (8 or more) are skipped.
                        foreach (Planet planet in planets)
                        {
                            if (planet.ControllingPlayer < 0 || planet.ControllingPlayer >= 8)
                                continue;
                            planet.PlayerHomePlanet = planet.ControllingPlayer;
                            planet.WasOriginallyHomePlanet = true;
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_9");
                        break;
                    }
                case 8:
                    {
                        // In simple multiplanet campaigns no AI home is chosen, and both fields
                        // stay null. Step 11 checks for null, while step 10 passes the values on
                        // as they are.
                        if (Options.Campaign.IsSimpleMultiplanet)
                        {
                            StartGameFromLobby_firstAIHomePlanet = null;
                            StartGameFromLobby_secondAIHomePlanet = null;
                        }
                        else
                        {
                            // Splits the map. Planets held by humans 0 to 7 become distance
                            // sources, and every other planet becomes an AI home candidate.
                            List<Planet> humanStartingPositions = new List<Planet>();
                            List<Planet> aiStartingPositions = new List<Planet>();
                            foreach (Planet planet in Game.Instance.planets)
                            {
                                if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8)
                                    humanStartingPositions.Add(planet);
                                else
                                    aiStartingPositions.Add(planet);
                            }
                            // Measures distances from the human planets. Starting from the first
                            // candidate, it then keeps the eligible candidate with the greatest
                            // DistanceFromOtherPlanet. Eligible means not an obstacle, not
                            // offroad, not nomad and uncontrolled. Because the comparison is
                            // strict, ties keep the earlier planet.
                            MapGenerator.FindDistancesFromOtherPlanetsNeutral(humanStartingPositions.ToArray());
                            Planet aiHomePlanet = aiStartingPositions[0];
                            foreach (Planet planet in aiStartingPositions)
                            {
                                if (planet.IsObstacle || planet.IsOffroad || planet.IsNomad || planet.ControllingPlayer >= 0)
                                    continue;
                                if (planet.DistanceFromOtherPlanet > aiHomePlanet.DistanceFromOtherPlanet)
                                    aiHomePlanet = planet;
                            }
                            StartGameFromLobby_firstAIHomePlanet = aiHomePlanet;
                            // Gives the chosen planet to player 8 and marks it as that player's
                            // home and original home. This makes it ineligible in the second
                            // search below.
                            StartGameFromLobby_firstAIHomePlanet.SetControllingPlayer(8);
                            StartGameFromLobby_firstAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_firstAIHomePlanet.ControllingPlayer;
                            StartGameFromLobby_firstAIHomePlanet.WasOriginallyHomePlanet = true;

                            // Rebuilds the distance sources with the first AI home at index 0,
                            // followed by the human planets. For example, with 2 human planets the
                            // array holds 3 sources. The second AI home is therefore placed far
                            // from both the humans and the first AI.
                            Planet[] allPlanetsWithEnemyHomeAsStartingPosition = new Planet[humanStartingPositions.Count + 1];
                            allPlanetsWithEnemyHomeAsStartingPosition[0] = StartGameFromLobby_firstAIHomePlanet;
                            for (int index = 0; index < humanStartingPositions.Count; ++index)
                                allPlanetsWithEnemyHomeAsStartingPosition[index + 1] = humanStartingPositions[index];
                            MapGenerator.FindDistancesFromOtherPlanetsNeutral(allPlanetsWithEnemyHomeAsStartingPosition);

                            // The second search starts from the second candidate and applies the
                            // same filter and strict comparison as the first.
                            aiHomePlanet = aiStartingPositions[1];
                            foreach (Planet planet in aiStartingPositions)
                            {
                                if (planet.IsObstacle || planet.IsOffroad || planet.IsNomad || planet.ControllingPlayer >= 0)
                                    continue;
                                if (planet.DistanceFromOtherPlanet > aiHomePlanet.DistanceFromOtherPlanet)
                                    aiHomePlanet = planet;
                            }
                            StartGameFromLobby_secondAIHomePlanet = aiHomePlanet;
                            StartGameFromLobby_secondAIHomePlanet.SetControllingPlayer(9);
                            StartGameFromLobby_secondAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_secondAIHomePlanet.ControllingPlayer;
                            StartGameFromLobby_secondAIHomePlanet.WasOriginallyHomePlanet = true;
                            // Unused AI start positions will be assigned below by fallback
                        }

                        // Recomputes derived option members now that the AI home planets are
                        // known.
                        Instance.Options.CalculateNonSerializedMembers();

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_10");
                        break;
                    }
                case 9:
                    {
                        // Collects every planet still without a controller, not only valid start
                        // positions. The list is shuffled three times with the map random and then
                        // handed out alternately, starting with player 8. For example, 5 planets
                        // go to 8, 9, 8, 9, 8.
                        List<Planet> remainingStartPositions = new List<Planet>();
                        foreach (Planet planet in planets)
                        {
                            if (planet.ControllingPlayer >= 0)
                                continue;
                            remainingStartPositions.Add(planet);
                        }
                        Configuration.Randomize<Planet>(remainingStartPositions, StartGameFromLobby_mapRandom);
                        Configuration.Randomize<Planet>(remainingStartPositions, StartGameFromLobby_mapRandom);
                        Configuration.Randomize<Planet>(remainingStartPositions, StartGameFromLobby_mapRandom);
                        bool player = true;
                        foreach (Planet planet in remainingStartPositions)
                        {
                            planet.SetControllingPlayer(player ? 8 : 9);
                            player = !player;
                        }
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_11");
                        break;
                    }
                #endregion
                #region plot sets
                case 10:
                    {
                        // Runs the strength calculation once per AI home planet. In simple
                        // multiplanet campaigns both of these values are null.
                        CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_firstAIHomePlanet);
                        CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_secondAIHomePlanet);

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_12");
                        break;
                    }
                case 11:
                    {
                        // Marks planets linked to each AI home as core AI planets when they are
                        // AI-held and are nobody's home. In defender campaigns, every AI-held
                        // non-home planet that is not an obstacle or offroad is marked as well.
                        if (StartGameFromLobby_firstAIHomePlanet != null)
                        {
                            foreach (Planet planet in StartGameFromLobby_firstAIHomePlanet.LinkedPlanets)
                            {
                                if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8)
                                    continue;
                                planet.IsCoreAIPlanet = true;
                            }
                        }
                        if (StartGameFromLobby_secondAIHomePlanet != null)
                        {
                            foreach (Planet planet in StartGameFromLobby_secondAIHomePlanet.LinkedPlanets)
                            {
                                if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8)
                                    continue;
                                planet.IsCoreAIPlanet = true;
                            }
                        }
                        if (Instance.Options.Campaign.IsDefender)
                            foreach (Planet planet in planets)
                            {
                                if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8 || planet.IsObstacle || planet.IsOffroad)
                                    continue;
                                planet.IsCoreAIPlanet = true;
                            }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_13");
                        break;
                    }
                case 12:
                    {
                        // In non-defender campaigns, picks random starter planets with a tech
                        // upgrade amount of 2 and pass planets with an amount of 1. The
                        // dictionaries serve only as membership sets to reject duplicates.
                        Dictionary<Planet, bool> passPlanets = new Dictionary<Planet, bool>();
                        Dictionary<Planet, bool> starterPlanets = new Dictionary<Planet, bool>();

                        if (!Options.Campaign.IsDefender)
                        {
                            // maxLevel is the highest difficulty among AI players, or 0 if there
                            // are none. count is its integer value plus 2 above 3, plus 2 more at
                            // 9 or above. passCount is four times the difficulty. For example,
                            // difficulty 7 gives count 9 and passCount 28, and difficulty 10 gives
                            // 14 and 40.
                            FInt maxLevel = Mat.Zero;
                            foreach (Player player in Instance.players)
                            {
                                if (player.Type != PlayerType.AI)
                                    continue;
                                if (player.AIDifficulty > maxLevel)
                                    maxLevel = player.AIDifficulty;
                            }

                            int count = maxLevel.IntValue;
                            int passCount = (maxLevel * 4).IntValue;
                            if (maxLevel > 3)
                                count += 2;
                            if (maxLevel >= 9)
                                count += 2;

                            // Scales both counts by planet number. Above 80 planets the factor is
                            // planets/60, below 80 it is planets/160, and at exactly 80 there is
                            // no change. For example, 120 planets doubles count 9 to 18, while 40
                            // planets gives 9 × 0.25 before IntValue.
                            if (Instance.GameSettings.LastNumberOfPlanets > 80)
                            {
                                FInt scale = (FInt)Instance.GameSettings.LastNumberOfPlanets / (FInt)60;
                                count = (count * scale).IntValue;
                                passCount = (passCount * scale).IntValue;
                            }
                            else if (Instance.GameSettings.LastNumberOfPlanets < 80)
                            {
                                FInt scale = (FInt)Instance.GameSettings.LastNumberOfPlanets / (FInt)160;
                                count = (count * scale).IntValue;
                                passCount = (passCount * scale).IntValue;
                            }

                            bool tooClose = false;
                            int iterations = 0;
                            // The iterations counter is shared by both loops, with a cap of 10000
                            // draws in total. Draws spent on starter planets therefore reduce
                            // those left for pass planets.
                            while (starterPlanets.Count < count && iterations < 10000)
                            {
                                ++iterations;
                                Planet planet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
                                if (starterPlanets.ContainsKey(planet))
                                    continue;
                                // A starter planet must be AI-held, nobody's home, and not an
                                // obstacle or offroad. It must also have no adjacent human
                                // homeworld.
                                if (planet.ControllingPlayer < 8 || planet.PlayerHomePlanet >= 0 || planet.IsObstacle || planet.IsOffroad)
                                    continue;
                                if (planet.GetHasAdjacentHumanHomeworld())
                                    continue;
                                tooClose = false;
                                // A starter planet is also rejected when any linked planet is an
                                // AI home, meaning PlayerHomePlanet is 8 or more.
                                foreach (Planet linkedPlanet in planet.LinkedPlanets)
                                    if (linkedPlanet.PlayerHomePlanet >= 8)
                                    {
                                        tooClose = true;
                                        break;
                                    }
                                if (tooClose)
                                    continue;

                                starterPlanets.Add(planet, true);
                                planet.AIUpgradeTechLevelAmount = 2;
                            }

                            bool withinStarter = false;
                            while (passPlanets.Count < passCount && iterations < 10000)
                            {
                                ++iterations;
                                Planet planet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
                                // Pass planets may not repeat a starter or pass pick, and they
                                // share the starter ownership and terrain rules.
                                if (starterPlanets.ContainsKey(planet) || passPlanets.ContainsKey(planet) ||
                                    planet.ControllingPlayer < 8 || planet.PlayerHomePlanet >= 0 ||
                                    planet.IsObstacle || planet.IsOffroad)
                                    continue;
                                if (planet.GetHasAdjacentHumanHomeworld())
                                    continue;
                                withinStarter = false;
                                // This check is stricter than the starter check. A linked home
                                // planet of any player, human or AI (PlayerHomePlanet 0 or more),
                                // rejects the candidate.
                                foreach (Planet linkedPlanet in planet.LinkedPlanets)
                                    if (linkedPlanet.PlayerHomePlanet >= 0)
                                    {
                                        withinStarter = true;
                                        break;
                                    }
                                if (withinStarter)
                                    continue;

                                passPlanets.Add(planet, true);
                                planet.AIUpgradeTechLevelAmount = 1;
                            }
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_14");
                        break;
                    }
                case 13:
                    {
                        // Populates junk with arguments false and 1. This runs for every campaign
                        // type, after the upgrade planets are chosen.
                        Instance.PopulateJunk(false, 1);

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_15");
                        break;
                    }
                #endregion
                #region units & unlocks
                case 14:
                    {
                        // Creates starting units only on human home planets, meaning
                        // PlayerHomePlanet from 0 to 7. Draws come from the map random.
                        foreach (Planet planet in planets)
                        {
                            if (planet.PlayerHomePlanet < 0 || planet.PlayerHomePlanet >= 8)
                                continue;
                            AIStartup.CreateStartingUnits(planet.PlayerHomePlanet, planet, StartGameFromLobby_mapRandom, false, false);
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_16");
                        break;
                    }
                case 15:
                    {
                        // A home planet with a starting bonus ship type unlocks that type for its
                        // owner, unless the owner is an AI.
                        foreach (Planet planet in planets)
                        {
                            if (planet.PlayerHomePlanet < 0)
                                continue;
                            Player player = Game.Instance.players[planet.PlayerHomePlanet];
                            if (planet.StartingBonusShipType != ShipType.None && player.Type != PlayerType.AI)
                            {
                                player.UnlockBonusShipType(planet.StartingBonusShipType, false);
                            }
                        }
                        // The rest of this step is skipped during a tutorial. It covers every AI
                        // player, and every player in simple multiplanet campaigns.
                        if (CurrentTutorial == null)
                        {
                            foreach (Player player in Instance.players)
                            {
                                if (Options.Campaign.IsSimpleMultiplanet || player.Type == PlayerType.AI)
                                {
                                    // Discards player.Number × 10 draws before this player's
                                    // unlocks. For example, player 9 discards 90. Players are
                                    // visited in order, so these discards add up across the loop.
                                    int preDiceRollIterations = player.Number * 10;
                                    for (int index = 0; index < preDiceRollIterations; ++index)
                                        StartGameFromLobby_mapRandom.Next();
                                    // AI players first receive every bonus, core and special type
                                    // their AI type unlocks automatically.
                                    if (player.Type == PlayerType.AI)
                                    {
                                        foreach (ShipType shipType in player.AITypeData.AutomaticallyUnlockedBonusShipTypes)
                                            player.UnlockBonusShipType(shipType, false);
                                        foreach (ForegroundObjectType foType in player.AITypeData.AutomaticallyUnlockedCoreShipTypes)
                                            player.UnlockCoreBonusType(foType);
                                        foreach (ForegroundObjectType foType in player.AITypeData.AutomaticallyUnlockedSpecialTypes)
                                            player.UnlockSpecialType(foType);
                                    }

                                    player.UnlockCoreBonusType(ForegroundObjectType.CoreFighter);
                                    player.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
                                    player.UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);

                                    // The guardian target is 3, or 10 for AI types that use only
                                    // guardians. Special types already unlocked count towards the
                                    // AIGuardiansI loop, because that loop starts from the current
                                    // unlocked count. For example, 1 already unlocked with a
                                    // target of 3 gives 2 calls.
                                    int count = 3;
                                    if (player.AITypeData.UsesOnlyGuardians)
                                        count = 10;

                                    player.UnlockRandomSpecialType(BuyCategory.MainCombatGuardiansI, StartGameFromLobby_mapRandom);
                                    for (int iteration = player.UnlockedSpecialTypes.Count; iteration < count; ++iteration)
                                        player.UnlockRandomSpecialType(BuyCategory.AIGuardiansI, StartGameFromLobby_mapRandom);
                                    // DireGuardians are always requested the full target number of
                                    // times, whatever was unlocked before.
                                    for (int iteration = 0; iteration < count; ++iteration)
                                        player.UnlockRandomSpecialType(BuyCategory.DireGuardians, StartGameFromLobby_mapRandom);

                                    if (!player.AITypeData.DoesNotGetAdditionalBonusTypes)
                                    {
                                        // One random bonus ship type is unlocked, with the last
                                        // flag true at difficulty 9 or above. Random core bonus
                                        // types are then added until at least 4 are unlocked, with
                                        // at most 100 draws.
                                        player.UnlockRandomBonusShipType(StartGameFromLobby_mapRandom, false, player.AIDifficulty >= (FInt)9);

                                        int safety = 0;
                                        while (player.GetUnlockedCoreBonusTypesCount() < 4 && safety < 100)
                                        {
                                            player.UnlockCoreBonusType(DatabaseContent.CoreBonusTypes[StartGameFromLobby_mapRandom.Next(0, DatabaseContent.CoreBonusTypes.Length)]);
                                            ++safety;
                                        }

                                        // AI players at difficulty 7 or more get one extra random
                                        // bonus ship type, with the flag true at difficulty 10 or
                                        // above.
                                        if (player.Type == PlayerType.AI && player.AIDifficulty >= 7)
                                            player.UnlockRandomBonusShipType(StartGameFromLobby_mapRandom, false, player.AIDifficulty >= (FInt)10);
                                    }
                                }
                            }
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_17");
                        break;
                    }
                case 16:
                    {
                        // Resets unit types again so every player reflects the unlocks made in the
                        // previous step.
                        foreach (Player player in Instance.players)
                            player.ResetUnitTypes();

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_18");
                        break;
                    }
                case 17:
                    {
                        // Sets a tech level for every AI-held planet (controller 8 or more). Step
                        // 19 creates units on those planets afterwards.
                        foreach (Planet planet in planets)
                        {
                            if (planet.ControllingPlayer < 8)
                                continue;
                            AIStartup.SetAITechLevel(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom);
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_19");
                        break;
                    }
                case 18:
                    {
                        // Two passes over the AI players, first with argument 1 and then with
                        // argument 2. Every AI finishes pass 1 before any AI starts pass 2.
                        foreach (Player player in Instance.players)
                        {
                            if (player.Type != PlayerType.AI)
                                continue;
                            AIStartup.CheckCapturablePopulation(player, StartGameFromLobby_mapRandom, 1, -1);
                        }
                        foreach (Player player in Instance.players)
                        {
                            if (player.Type != PlayerType.AI)
                                continue;
                            AIStartup.CheckCapturablePopulation(player, StartGameFromLobby_mapRandom, 2, -1);
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_20");
                        break;
                    }
                case 19:
                    {
                        // Creates starting units on every AI-held planet, using the tech levels
                        // set in step 17 and the same map random stream.
                        foreach (Planet planet in planets)
                        {
                            if (planet.ControllingPlayer < 8)
                                continue;
                            AIStartup.CreateStartingUnits(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom, false, false);
                        }

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_21");
                        break;
                    }
                case 20:
                    {
                        // Populates command posts from the shared map random, after all planets
                        // have owners and units.
                        AIStartup.PopulateCommandPosts(StartGameFromLobby_mapRandom);

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_22");
                        break;
                    }
                #endregion
                #region go
                case 21:
                    {
                        // Closes every still-open slot, so no one can join the started game.
                        foreach (Player player in Instance.players)
                            if (player.Type == PlayerType.Open)
                                player.Type = PlayerType.Closed;
                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_23");
                        break;
                    }
                #endregion
                case 22:
                    {
                        // Leaves the lobby state before the full sync, so the synced state already
                        // shows a game in progress.
                        Instance.InLobby = false;

                        Instance.DoFullSync(false, true, -1, true);

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_24");
                        break;
                    }
                #region finish
                case 23:
                    {
                        // Clears the shared temporaries and returns false. This tells the caller
                        // the sequence finished successfully.
                        StartGameFromLobby_mapRandom = null;
                        StartGameFromLobby_firstAIHomePlanet = null;
                        StartGameFromLobby_secondAIHomePlanet = null;

                        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful");

                        return false;   // series is finished
                    }
                    #endregion
            }
        }
        catch (Exception e)
        {
            // Clears the same temporaries as the final step. It then shows a popup with the failed
            // step number in parentheses and the exception text.
            StartGameFromLobby_mapRandom = null;
            StartGameFromLobby_firstAIHomePlanet = null;
            StartGameFromLobby_secondAIHomePlanet = null;

            ShowModelessPopup(Language.Current.GetValue("MultiStage_StartGameFromLobby_Failed") + " (" + CurrentMultiStageProcessStep + ")",
                e.ToString());
            return false;   // series failed
        }

        // Every step that completes without returning false reaches this line, which tells the
        // caller to run the next step.
        return true;
    }
}
