using System;
using System.Text;

public class Cheats
{
    /// <summary>
    /// Checks typed console text and, if it matches a known command or an allowed cheat, queues it
    /// as a synchronized ExecuteCheat game command. The effect is applied later by RunCheat, not
    /// here. Returns None when nothing matched, or when no local planet is selected.
    /// </summary>
    public static CheatType CheckCheat(string Text)
    {
        // The local planet number goes into the queued command, so nothing can be sent until the
        // player is viewing a planet.
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
            return CheatType.None;
        
        // Matching is done on the lowercased text, so every localized Cmd_ and Cheat_ value
        // compared below must itself be lowercase or it can never match. The lowercased text is
        // also what gets sent on to RunCheat.
        Text = Text.ToLower();
        
        bool handled = false;
        // Anything starting with "cmd:" is a command, and commands are checked before the
        // EnableCheats option. So a command such as Cmd_EnableCheats still works while cheats are
        // off.
        bool isCommand = Text.StartsWith("cmd:");
        int planetID = Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber;
        int id = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs);
        
        if (isCommand)
        {
            // This list must stay in step with the command branches in RunCheat. Text accepted
            // here but not handled there only produces the "Unrecognized command" message on each
            // machine.
            if (Text == Language.Current.GetValue("Cmd_ActivateExpansion1") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion2") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion3") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion4") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion5") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion6") ||
                Text == Language.Current.GetValue("Cmd_AddPlotAvenger1") ||
                Text == Language.Current.GetValue("Cmd_AddPlotAvenger2") ||
                Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems1") ||
                Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems2") ||
                Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems3") ||
                Text == Language.Current.GetValue("Cmd_ActivateSpirecraft1") ||
                Text == Language.Current.GetValue("Cmd_ActivateSpirecraft2") ||
                Text == Language.Current.GetValue("Cmd_ActivateSpirecraft3") ||
                Text == Language.Current.GetValue("Cmd_ActivateCoreShieldGenerators") ||
                Text == Language.Current.GetValue("Cmd_EnableCheats") ||
                Text == Language.Current.GetValue("Cmd_CopyGameSetupToLobby") ||
                Text == Language.Current.GetValue("Cmd_AllowDuplicateScenarios") ||
                Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendHomeworld") ||
                Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendNonHomeworld") ||
                Text == Language.Current.GetValue("Cmd_AllowEnclavesAssistAttacks") ||
                Text == Language.Current.GetValue("Cmd_AllowEnclavesAttackIndependently") ||
                Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendHomeworld") ||
                Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendNonHomeworld") ||
                Text == Language.Current.GetValue("Cmd_DisallowEnclavesAssistAttacks") ||
                Text == Language.Current.GetValue("Cmd_DisallowEnclavesAttackIndependently") ||
                Text == Language.Current.GetValue("Cmd_LogStaticVariables") ||
                Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThisPlanet") ||
                Text.StartsWith(Language.Current.GetValue("Cmd_LogAILogicConcerningThisUnit")) ||
                Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThreatTargetChoice") ||
                Text == Language.Current.GetValue("Cmd_LogAICPUTime") ||
                Text == Language.Current.GetValue("Cmd_LogAICommands") ||
                Text == Language.Current.GetValue("Cmd_UntangleMap") ||
                Text == Language.Current.GetValue("Cmd_StopUntangleMap"))
            {
                // Sent as a game command rather than run directly, so every participant runs the
                // same RunCheat call with the same player and planet.
                GameCommand command = GameCommand.Create( GameCommandType.ExecuteCheat, false );
                command.Fill(id, planetID, Text);
                Game.Instance.RequestGameCommand(command);
                
                return CheatType.Command;
            }
            else if (Text == Language.Current.GetValue("Cmd_ToggleHud"))
            {
                // The HUD toggle is purely local: it is never sent as a game command and returns
                // before any network traffic.
                Game.Instance.IsHUDEnabled = !Game.Instance.IsHUDEnabled;

                return CheatType.Command;
            }
        }
        else
        {
            // Every non-command text is refused while cheats are disabled, including text that
            // matches no cheat at all.
            if ( !Game.Instance.Options.EnableCheats )
                return CheatType.None; //They can't cheat.

            // Entries tested with StartsWith accept trailing ",value" arguments, which RunCheat
            // parses. This list must match RunCheat exactly, because RunCheat throws on any cheat
            // text it does not handle.
            if (Text.StartsWith(Language.Current.GetValue("Cheat_P10000Knowledge")) ||
                Text == Language.Current.GetValue("Cheat_P100000Metal") ||
                Text == Language.Current.GetValue("Cheat_IVBomberStarship") ||
                Text == Language.Current.GetValue("Cheat_M100AIProgress") ||
                Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress")) ||
                Text == Language.Current.GetValue("Cheat_NuclearMissiles") ||
                Text == Language.Current.GetValue("Cheat_ArmoredMissiles") ||
                Text == Language.Current.GetValue("Cheat_CoreLeeches") ||
                Text == Language.Current.GetValue("Cheat_IVFighters") ||
                Text == Language.Current.GetValue("Cheat_IVBombers") ||
                Text == Language.Current.GetValue("Cheat_IVCruisers") ||
                Text == Language.Current.GetValue("Cheat_CoreCruisers") ||
                Text == Language.Current.GetValue("Cheat_ScoutAllPlanets") ||
                Text == Language.Current.GetValue("Cheat_IIEngineers") ||
                Text == Language.Current.GetValue("Cheat_IIReactors") ||
                Text == Language.Current.GetValue("Cheat_NoShipCaps") ||
                Text == Language.Current.GetValue("Cheat_NoParasitingCaps") ||
                Text == Language.Current.GetValue("Cheat_AdvancedFat") ||
                Text == Language.Current.GetValue("Cheat_CoreOfTheStar") ||
                Text == Language.Current.GetValue("Cheat_ActivateTheOmega") ||
                Text == Language.Current.GetValue("Cheat_Arena") ||
                Text == Language.Current.GetValue("Cheat_SpawnAngryColonists") ||
                Text == Language.Current.GetValue("Cheat_SpawnVagabonds") ||
                Text == Language.Current.GetValue("Cheat_SpawnTheConners") ||
                Text == Language.Current.GetValue("Cheat_ImmediatelySpawnCPA") ||
                Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave")) ||
                Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveCPA") ||
                Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveWave") ||
                Text == Language.Current.GetValue("Cheat_ForceNormalMarauderSpawn") ||
                Text == Language.Current.GetValue("Cheat_ForceNormalResistanceSpawn") ||
                Text == Language.Current.GetValue("Cheat_SpawnARS") ||
                Text == Language.Current.GetValue("Cheat_SpawnMilitaryCommandStation") ||
                Text == Language.Current.GetValue("Cheat_FogOfWarToCompleteVisibility") ||
                Text == Language.Current.GetValue("Cheat_RevealHiddenAITypes") ||
                Text == Language.Current.GetValue("Cheat_SpawnAll") ||
                Text == Language.Current.GetValue("Cheat_GenocideEyes") ||
                Text == Language.Current.GetValue("Cheat_GenocideCounterAttackPosts") ||
                Text == Language.Current.GetValue("Cheat_TachyonPlanet") ||
                Text == Language.Current.GetValue("Cheat_EMPPlanet") ||
                Text == Language.Current.GetValue("Cheat_DestroyAllUnitsOnPlanet") ||
                Text.StartsWith(Language.Current.GetValue("Cheat_SpawnSpecificFGType")) )
                    handled = true;
            
            // Expansion cheats are only accepted while their expansion is enabled. RunCheat
            // applies the same gating, so the two must agree.
            if (!handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] && (Text == Language.Current.GetValue("Cheat_BustedTeensy") ||
                Text == Language.Current.GetValue("Cheat_Teensy") ||
                Text == Language.Current.GetValue("Cheat_BustedOhm") ||
                Text == Language.Current.GetValue("Cheat_Ohm") ||
                Text == Language.Current.GetValue("Cheat_BustedShinra") ||
                Text == Language.Current.GetValue("Cheat_Shinra") ||
                Text == Language.Current.GetValue("Cheat_BustedCurse") ||
                Text == Language.Current.GetValue("Cheat_Curse") ||
                Text == Language.Current.GetValue("Cheat_BustedTroll") ||
                Text == Language.Current.GetValue("Cheat_Troll") ||
                Text == Language.Current.GetValue("Cheat_BustedAndTheHegemon") ||
                Text == Language.Current.GetValue("Cheat_AndTheHegemon") ||
                Text == Language.Current.GetValue("Cheat_BustedZombieBots") ||
                Text == Language.Current.GetValue("Cheat_ZombieBots") ||
                Text == Language.Current.GetValue("Cheat_GoGoTradePact") ||
                Text == Language.Current.GetValue("Cheat_SpawnMiners") ||
                Text == Language.Current.GetValue("Cheat_CallingMrMiles") ||
                Text == Language.Current.GetValue("Cheat_InvokeUnicron")) )
                    handled = true;
            
            if (!handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] && (Text == Language.Current.GetValue("Cheat_ForceFriendlyEnclaveSpawn")) )
                handled = true;
                
            if (!handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] &&
                (Text == Language.Current.GetValue("Cheat_SetTestingTimesFlagForFallenSpire") ||
                 Text == Language.Current.GetValue("Cheat_SpawnAsteroids") ||
                 Text == Language.Current.GetValue("Cheat_SpawnAllSpirecraft") ||
                 Text == Language.Current.GetValue("Cheat_SpawnImperialSpireVengeanceFleet") ||
                 Text == Language.Current.GetValue("Cheat_SpawnAllFallenSpireMilitaryVessels")
                ))
                    handled = true;
            
            if (!handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] &&
                (Text == Language.Current.GetValue("Cheat_GainXP") ||
                 Text == Language.Current.GetValue("Cheat_GiveAllChampionUnlocks") ||
                 Text == Language.Current.GetValue("Cheat_GiveChampionManyLevels") ||
                 Text == Language.Current.GetValue("Cheat_AddDarkSpire")
                ))
                    handled = true;

            // Cheats use the same synchronized path as commands, but return Cheat so the caller
            // can tell the two apart.
            if ( handled )
            {
                GameCommand command = GameCommand.Create( GameCommandType.ExecuteCheat, false );
                command.Fill(id, planetID, Text);
                Game.Instance.RequestGameCommand(command);
                
                return CheatType.Cheat;
            }
        }
        
        return CheatType.None;
    }
    
    /// <summary>
    /// Applies a command or cheat on every participant once the game command is processed. Text is
    /// the already lowercased string from CheckCheat. Unknown commands only post a local message,
    /// while an unknown cheat throws.
    /// </summary>
    public static void RunCheat(string Text, int PlayerNumber, Planet Planet)
    {
        Player player = Game.Instance.players[PlayerNumber];
        // Spawned units default to point (500, 500). They appear at the planet's command station
        // instead only when that station belongs to the cheating player's team.
        ZenmevelPoint location = ZenmevelPoint.Create(500, 500);
        if (Planet.OrbitalCommandStation != null && Player.AreSameTeam(Planet.OrbitalCommandStation.UnitData.PlayerNumber, PlayerNumber))
            location = Planet.OrbitalCommandStation.LocationCenter;

        bool isCommand = Text.StartsWith("cmd:");

        if (isCommand)
        {
            if (Text == Language.Current.GetValue("Cmd_ActivateExpansion1") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion2") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion3") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion4") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion5") ||
                Text == Language.Current.GetValue("Cmd_ActivateExpansion6") )
            {
                // Several checks can apply only when two localized values are identical. Otherwise
                // exactly one flag is set for the matched text.
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion1")) Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] = true;
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion2")) Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] = true;
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion3")) Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] = true;
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion4")) Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] = true;
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion5")) Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] = true;
                if(Text == Language.Current.GetValue("Cmd_ActivateExpansion6")) Game.Instance.Options.EnabledExpansions[(int)Expansion.DestroyerOfWorlds] = true;
                // Must run after the flags change, so that dependent option state is refreshed
                // before any save.
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                
                // Only the host saves the game and reloads it, so that the new options take effect
                // through a full load. The other participants only change their in-memory options
                // here.
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(autosavePath, true);
                    Game.Instance.DoLoadGame(autosavePath);
                }
            }
            else if ( Text == Language.Current.GetValue("Cmd_AddPlotAvenger1") )
            {
                Game.Instance.Options.FirstAIPlayerPlots[0] = (int)AIPlot.Avenger;
                
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(autosavePath, true);
                    Game.Instance.DoLoadGame(autosavePath);
                }
            }
            else if ( Text == Language.Current.GetValue("Cmd_AddPlotAvenger2") )
            {
                Game.Instance.Options.SecondAIPlayerPlots[0] = (int)AIPlot.Avenger;
                
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(autosavePath, true);
                    Game.Instance.DoLoadGame(autosavePath);
                }
            }
            else if (Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems1") || Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems2") || Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems3") )
            {
                // Refused unless the first expansion is on. Also refused if any of the three
                // broken-golem factions is already at level 1 or higher, so only one of them can
                // be activated this way.
                if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Cmd_ActivateMinorFactionExpansionNotEnabled"));
                }
                else if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsEasy] >= 1
                    || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsModerate] >= 1
                    || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsHard] >= 1
                    )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Cmd_ActivateMinorFactionConflict"));
                }
                else
                {
                    if (Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems1"))  Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsEasy] = 1;
                    else if (Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems2"))  Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsModerate] = 1;
                    else if (Text == Language.Current.GetValue("Cmd_ActivateBrokenGolems3"))  Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsHard] = 1;
                
                    if ( Game.Instance.IsGameHostNonSim )
                    {
                        string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                        Game.Instance.DoSaveGame(autosavePath, true);
                        Game.Instance.DoLoadGame(autosavePath);
                    }
                }
            }
            else if (Text == Language.Current.GetValue("Cmd_ActivateSpirecraft1") || Text == Language.Current.GetValue("Cmd_ActivateSpirecraft2") || Text == Language.Current.GetValue("Cmd_ActivateSpirecraft3") )
            {
                // Same rule as the broken golems: at most one of the three Fallen Spire factions
                // can be activated, and only while that expansion is enabled.
                if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Cmd_ActivateMinorFactionExpansionNotEnabled"));
                }
                else if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftEasy] >= 1
                    || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate] >= 1
                    || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard] >= 1
                    )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Cmd_ActivateMinorFactionConflict"));
                }
                else
                {
                    if (Text == Language.Current.GetValue("Cmd_ActivateSpirecraft1"))   Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftEasy] = 1;
                    else if (Text == Language.Current.GetValue("Cmd_ActivateSpirecraft2"))   Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate] = 1;
                    else if (Text == Language.Current.GetValue("Cmd_ActivateSpirecraft3"))   Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard] = 1;
                    
                    if ( Game.Instance.IsGameHostNonSim )
                    {
                        string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                        Game.Instance.DoSaveGame(autosavePath, true);
                        Game.Instance.DoLoadGame(autosavePath);
                    }
                }
            }
            else if ( Text == Language.Current.GetValue("Cmd_ActivateCoreShieldGenerators") )
            {
                Game.Instance.Options.HasCoreShieldGenerators = true;
                
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string autosavePath = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(autosavePath, true);
                    Game.Instance.DoLoadGame(autosavePath);
                }
            }
            else if ( Text == Language.Current.GetValue("Cmd_EnableCheats") )
            {
                // Counts player slots of type Player, so cheats can only be turned on when there
                // is at most one human in the game.
                int controlLocalPlayerCount = 0;
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    if ( Game.Instance.players[i].Type == PlayerType.Player )
                        ++controlLocalPlayerCount;
                }

                if ( controlLocalPlayerCount > 1)
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Cmd_EnableCheatsConflict"));
                }
                else
                    Game.Instance.Options.EnableCheats = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowDuplicateScenarios") )
            {
                OffroadScenarioLogic.Instance.AllowDuplicateScenarios = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendHomeworld") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendHomeworld") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendNonHomeworld") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendNonHomeworld") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesAssistAttacks") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_DisallowEnclavesAssistAttacks") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesAttackIndependently") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_DisallowEnclavesAttackIndependently") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_CopyGameSetupToLobby") )
            {
                Game.Instance.CopyGameSetupFromCurrentOptionsToGameSettingsLastLobbyValues();
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogStaticVariables") )
            {
                StringBuilder text = new StringBuilder();
                ReflectionLogger.LogStaticVariableValuesToStringBuilder(text);
                Configuration.WriteToInfoFile("StaticVariableValues.txt", text.ToString());
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThisPlanet") )
            {
                // -1 turns this logging off. It is also the value chosen in galaxy view or when no
                // planet is selected.
                if ( Game.Instance.ShowGalaxyView || Game.Instance.LocalCurrentPlanetNonSim == null )
                    AILoop.Debug_LogAILogicWaitsAgainstPlanetID = -1;
                else
                    AILoop.Debug_LogAILogicWaitsAgainstPlanetID = Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber;
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cmd_LogAILogicConcerningThisUnit")))
            {
                // Expected form is the command text followed by ",<unitID>", for example "...,42"
                // to log unit 42. A missing or non-numeric ID gives -1, which turns it off.
                string[] parts = Text.Split(',');
                if (parts.Length < 2)
                    AILoop.Debug_LogAILogicConcerningUnitID = -1;
                else
                {
                    try
                    {
                        AILoop.Debug_LogAILogicConcerningUnitID = Convert.ToInt32(parts[1].Trim());
                    }
                    catch (Exception) { AILoop.Debug_LogAILogicConcerningUnitID = -1; }
                }
            }
            else if (Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThreatTargetChoice") )
            {
                // These three debug logs are toggles, so sending the same command twice restores
                // the earlier state.
                AILoop.Debug_LogAIThreatTargetChoice = !AILoop.Debug_LogAIThreatTargetChoice;
            }
            else if (Text == Language.Current.GetValue("Cmd_LogAICPUTime") )
            {
                AILoop.Debug_LogAICPUTime = !AILoop.Debug_LogAICPUTime;
            }
            else if (Text == Language.Current.GetValue("Cmd_LogAICommands") )
            {
                AILoop.Debug_LogAICommands = !AILoop.Debug_LogAICommands;
            }
            else if (Text == Language.Current.GetValue("Cmd_UntangleMap") )
            {
                MapUntangling.StartUntanglingMap(PlayerNumber);
            }
            else if (Text == Language.Current.GetValue("Cmd_StopUntangleMap") )
            {
                MapUntangling.StopUntanglingMap();
            }
            else
                ZenmevelGUIManager.Instance.AddLocalMessage("Unrecognized command: " + Text);
        }
        else
        {
            // Set before the cheat is matched, so even text that ends in the exception below still
            // marks the game as cheated.
            Game.Instance.Options.HasUsedCheats = true;
            
            // Starts true and is set back to false when no base-game cheat matched, so the
            // expansion blocks below get a turn.
            bool handled = true;
            // The exact text has to be tested before the StartsWith branch, or the plain cheat
            // would be read as having a malformed argument.
            if ( Text == Language.Current.GetValue("Cheat_P10000Knowledge") )
                player.StoredKnowledge += 10000;
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_P10000Knowledge")))
            {
                // Needs exactly one ",amount" suffix. The amount is clamped to ±50000, so
                // "...,70000" adds 50000. Any parse failure is ignored and adds nothing.
                string[] parts = Text.Split(',');
                if ( parts.Length == 2 )
                {
                    try
                    {
                        int amount = Convert.ToInt32(parts[1]);
                        if ( amount < -50000 )
                            amount = -50000;
                        if ( amount > 50000 )
                            amount = 50000;
                        
                        player.StoredKnowledge += amount;
                    }
                    catch (Exception) { }
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_P100000Metal") )
                player.StoredMetal += 100000;
            else if ( Text == Language.Current.GetValue("Cheat_IVBomberStarship" ))
                BuyShip( ForegroundObjectType.BomberStarshipIV, PlayerNumber, Planet.PlanetNumber, location );
            else if (Text == Language.Current.GetValue("Cheat_M100AIProgress"))
                Player.IncrementAIProgression(-100, Language.Current.GetValue("AIPChangeDescription_Cheat"));
            else if (Text == Language.Current.GetValue("Cheat_P100AIProgress"))
                Player.IncrementAIProgression(100, Language.Current.GetValue("AIPChangeDescription_Cheat"));
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress")))
            {
                // Same pattern as knowledge, but clamped to ±2000, so "...,-3000" changes AI
                // progress by -2000. Anything other than exactly two parts does nothing.
                string[] parts = Text.Split(',');
                if ( parts.Length == 2 )
                {
                    try
                    {
                        int amount = Convert.ToInt32(parts[1]);
                        if ( amount < -2000 )
                            amount = -2000;
                        if ( amount > 2000 )
                            amount = 2000;
                        
                        Player.IncrementAIProgression(amount, Language.Current.GetValue("AIPChangeDescription_Cheat"));
                    }
                    catch (Exception) { }
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_NuclearMissiles") )
            {
                BuyShip( ForegroundObjectType.NuclearMissile, PlayerNumber, Planet.PlanetNumber, location );
                BuyShip( ForegroundObjectType.NuclearMissileII, PlayerNumber, Planet.PlanetNumber, location );
                BuyShip( ForegroundObjectType.NuclearMissileIII, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_ArmoredMissiles") )
            {
                // BuyShip only sends on the host, so each loop pass queues one spawn command there
                // and does nothing on other machines.
                for ( int i = 0; i < 5; i++ )
                    BuyShip( ForegroundObjectType.ArmoredMissile, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_CoreLeeches") )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip( ForegroundObjectType.CoreLeech, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_IVFighters") )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip( ForegroundObjectType.FighterIV, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_IVBombers") )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip( ForegroundObjectType.BomberIV, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_IVCruisers") )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip( ForegroundObjectType.CruiserIV, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_CoreCruisers") )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip( ForegroundObjectType.CoreBattleCruiser, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_ScoutAllPlanets") )
            {
                // Marks every planet as scouted at the current game second.
                foreach ( Planet planet in Game.Instance.planets )
                    planet.LastScoutedGameSecond = Game.Instance.GameSecond;
            }
            else if ( Text == Language.Current.GetValue("Cheat_IIEngineers") )
            {
                for ( int i = 0; i < 10; i++ )
                    BuyShip( ForegroundObjectType.EngineerDroneII, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_IIReactors") )
            {
                for ( int i = 0; i < 10; i++ )
                {
                    // With the first expansion enabled it spawns a different generator type
                    // instead of the base-game collector.
                    if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
                        BuyShip( ForegroundObjectType.ZenithPowerGenerator, PlayerNumber, Planet.PlanetNumber, location );
                    else
                        BuyShip( ForegroundObjectType.EnergyCollector, PlayerNumber, Planet.PlanetNumber, location );
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_NoShipCaps") )
                Game.Instance.Options.UseShipCap = false;
            else if ( Text == Language.Current.GetValue("Cheat_NoParasitingCaps") )
                Game.Instance.Options.ParasitesSkipShipCap = true;
            else if ( Text == Language.Current.GetValue("Cheat_AdvancedFat") )
            {
                BuyShip( ForegroundObjectType.AdvancedFactory, PlayerNumber, Planet.PlanetNumber, location );
                BuyShip( ForegroundObjectType.AdvancedStarshipConstructor, PlayerNumber, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_CoreOfTheStar") )
                BuyShip( ForegroundObjectType.CoreStarship, PlayerNumber, Planet.PlanetNumber, location );
            else if ( Text == Language.Current.GetValue("Cheat_ActivateTheOmega") )
                BuyShip( ForegroundObjectType.OmegaDrive, PlayerNumber, Planet.PlanetNumber, location );
            else if ( Text == Language.Current.GetValue("Cheat_Arena") )
            {
                player.IsOmnipotent = true;
                Game.Instance.Options.UseShipCap = false;

                // Researches every tech from UnlockSensor up to, but not including, the _LastTech
                // sentinel.
                for ( TechType i = TechType.UnlockSensor; i < TechType.Length; i++ )
                    player.ResearchTech(i, true, false, false);
                
                foreach ( ShipType anyCheckType in DatabaseContent.AllBonusShipTypes )
                    player.UnlockBonusShipType(anyCheckType, false);
                
                // The AI players are made omnipotent too, not just the cheating player.
                foreach ( Player otherPlayer in Game.Instance.players )
                {
                    if ( otherPlayer.Type == PlayerType.AI )
                        otherPlayer.IsOmnipotent = true;
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnAngryColonists" ))
            {
                // The faction's option level is raised to at least 1 before spawning, so the
                // faction logic treats it as present. A higher existing level is left unchanged.
                if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanColonyRebellions] < 1 )
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanColonyRebellions] = 1;
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].SpawnRebelColony( Planet );
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnVagabonds") )
            {
                int size = 100;
                if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] < 1 )
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] = 1;
                // Size 100 is passed both by ref and as a value. 80000 is passed unchanged to the
                // spawn call.
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].SpawnMarauders( Planet, ref size, size, 80000 );
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnTheConners") )
            {
                int size = 100;
                if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] < 1 )
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] = 1;
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].SpawnResistanceFighters( Planet, ref size, size, 80000 );
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnCPA") )
            {
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceCPAOnNextCheck = true;
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave")))
            {
                // The wave is always forced. The optional ",type,amount" arguments only choose
                // what it contains.
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveOnNextCheck = true;
                
                string[] parts = Text.Split(',');

                // Arguments are used only when exactly three parts are present. With any other
                // count, the forced-wave fields set by earlier calls are left as they were.
                if ( parts.Length == 3 )
                {
                    ForegroundObjectType fgType = ForegroundObjectType.None;
                    int amount = -1;
                    string type = parts[1].Trim();
                    string num = parts[2].Trim();
                    bool typeValid = false;
                    bool amountValid = false;

                    // "any" is accepted without a lookup and leaves the type as None, meaning the
                    // wave content is not pinned to one unit type.
                    if (type.Equals("any", System.StringComparison.OrdinalIgnoreCase))
                    {
                        typeValid = true;
                    }
                    else
                    {
                        try
                        {
                            fgType = (ForegroundObjectType)Enum.Parse(typeof (ForegroundObjectType), type, true);//just going to trust the 'true' there to avoid case weirdness
                            // A type name that parses but has no unit data for the director player
                            // counts as invalid.
                            ForegroundObjectTypeData prototype = Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].UnitTypes[(int)fgType];
                            if ( prototype != null )
                                typeValid = true;
                        }
                        catch (Exception) { typeValid = false; }
                    }

                    if ( typeValid )
                    {
                        try
                        {
                            // The amount is not clamped or range-checked here.
                            amount = Convert.ToInt32(num);
                            amountValid = true;
                        }
                        catch (Exception) { amountValid = false; }
                    }
                    
                    // If either argument is invalid, the forced type, planet and amount are all
                    // reset, so a bad call clears an earlier specific wave instead of reusing it.
                    if ( typeValid && amountValid )
                    {
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveFGObjectType = fgType;
                        // The wave targets the planet the cheating player is currently on,
                        // according to that player's synced data.
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWavePlanetNumber = Game.Instance.players[PlayerNumber].SyncedLocalDataSim.PlanetNumber;

                        //sync it as well
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForGameCommandProcessing_ForceWaveFGObjectType = fgType;
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveAmount = amount;
                    }
                    else
                    {
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveFGObjectType = ForegroundObjectType.None;
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWavePlanetNumber = -1;

                        //sync it as well
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForGameCommandProcessing_ForceWaveFGObjectType = ForegroundObjectType.None;
                        Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveAmount = -1;
                    }
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveCPA") )
            {
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceCPAOnNextCheck = true;
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceMassiveCPA = true;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveWave") )
            {
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveOnNextCheck = true;
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceWaveAmount = 100;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ForceNormalMarauderSpawn") )
            {
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceMarauderSpawnOnNextCheck = true;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ForceNormalResistanceSpawn") )
            {
                Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceResistanceSpawnOnNextCheck = true;
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnARS") )
            {
                BuyShip( ForegroundObjectType.AdvancedResearchStation, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnMilitaryCommandStation") )
            {
                // Refused with a buzz sound on anyone's home planet, so a homeworld station is
                // never replaced.
                if ( Planet.PlayerHomePlanet >= 0 )
                {
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    return;
                }
                // The existing station is destroyed first, so the new station does not sit
                // alongside the old one.
                if ( Planet.OrbitalCommandStation != null )
                    Planet.OrbitalCommandStation.Die(DeathCause.Cheat, null);
                BuyShip( ForegroundObjectType.MilitaryOrbitalCommandStationIII, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
            }
            else if ( Text == Language.Current.GetValue("Cheat_FogOfWarToCompleteVisibility") )
            {
                Game.Instance.Options.FowType = FogOfWarType.None;
            }
            else if ( Text == Language.Current.GetValue("Cheat_TachyonPlanet") )
            {
                Planet.HitPlanetWithTachyon(null, 60, true);
            }
            else if ( Text == Language.Current.GetValue("Cheat_EMPPlanet") )
            {
                Planet.HitPlanetWithEMP(null, 60, false, true);
            }
            else if ( Text == Language.Current.GetValue("Cheat_DestroyAllUnitsOnPlanet") )
            {
                foreach (ForegroundObject sourceFGO in Planet.FgPlayerUnits)
                {
                    ForegroundObject fgObject = sourceFGO;
                    fgObject.Die(DeathCause.Cheat, null);
                }
                foreach (ForegroundObject sourceFGO in Planet.FgColdStorageUnits)
                {
                    ForegroundObject fgObject = sourceFGO;
                    fgObject.Die(DeathCause.Cheat, null);
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_RevealHiddenAITypes"))
            {
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    Player checkPlayer = Game.Instance.players[i];
                    if ( checkPlayer.Type != PlayerType.AI )
                        continue;
                    checkPlayer.InitializeAIType(false);
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_SpawnAll"))
            {
                // Spawns one of every player-unit type that has a prototype and belongs to the
                // base game or to an enabled expansion.
                for ( ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType._ObjectTypeCount; type++ )
                {
                    if ( !DatabaseContent.FgObjectIsPlayerUnit[(int)type] ) continue;
                    ForegroundObject proto = DatabaseContent.FgPrototypes[(int)type];
                    if ( proto == null ) continue;
                    if ( proto.UnitData.Immutable.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)proto.UnitData.Immutable.AssociatedExpansion]) continue;
                    
                    BuyShip( type, PlayerNumber, Planet.PlanetNumber, location );
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_GenocideEyes") )
            {
                int killCount = 0;
                // Units already marked for removal or at zero health are skipped, so they are
                // neither killed again nor counted in the message.
                foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
                {
                    if ( fgo.UnitData.Immutable.AIEyeBehaviorType == AIEyeBehaviorType.None ) continue;
                    if ( fgo.ToBeRemoved || fgo.Health <= 0 ) continue;
                    fgo.Die(DeathCause.Cheat, null);
                    ++killCount;
                }
                // The message is shown only when something was killed.
                if ( killCount > 0 )
                    ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("CheatResponse_GenocideEyes"), killCount ) );
            }
            else if ( Text == Language.Current.GetValue("Cheat_GenocideCounterAttackPosts") )
            {
                int killCount = 0;
                foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
                {
                    // Only the five counterattack guard post tiers are matched. Every other type
                    // falls through the switch untouched.
                    switch ( fgo.UnitData.Immutable.Type )
                    {
                        case ForegroundObjectType.AIWarpCounterattackGuardPost:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                            if ( fgo.ToBeRemoved || fgo.Health <= 0 ) continue;
                            fgo.Die(DeathCause.Cheat_KillAllCounterPost, null);
                            ++killCount;
                        break;
                    }
                }
                if ( killCount > 0 )
                    ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("CheatResponse_GenocideCounterAttackPosts"), killCount ) );
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_SpawnSpecificFGType")))
            {
                // Form: ",type,x,y[,amount][,owner]". For example ",fighteriv,100,200,3" spawns
                // three at (100, 200) for the cheating player. Any parse error abandons the whole
                // spawn without a message.
                string[] parts = Text.Split(',');
                if (parts.Length >= 4)
                {

                    try
                    {
                        ForegroundObjectType type = ForegroundObjectType.None;

                        // Enum.Parse is told to ignore case because the text was lowercased
                        // earlier.
                        type = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), parts[1], true);//just going to trust the 'true' there to avoid case weirdness

                        int x = int.Parse(parts[2]);
                        int y = int.Parse(parts[3]);

                        int amount = 1;
                        if (parts.Length > 4) // user specified an amount to spawn
                            amount = int.Parse(parts[4]);

                        int owner = PlayerNumber;
                        if (parts.Length > 5) // user specified an owner
                            owner = int.Parse(parts[5]);

                        // A zero or negative amount spawns nothing.
                        for (int i = 0; i < amount; i++)
                            BuyShip(type, owner, Planet.PlanetNumber, ZenmevelPoint.Create(x, y));
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
                handled = false;

            // Each expansion block runs only if nothing earlier matched and its expansion is
            // enabled. The block presets handled to true and sets it back to false when none of
            // its texts match.
            if ( !handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
            {
                handled = true;//prepping ahead of time
                if ( Text == Language.Current.GetValue("Cheat_BustedTeensy" ) )
                    BuyShip( ForegroundObjectType.BlackWidowGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_Teensy" ) )
                    BuyShip( ForegroundObjectType.BlackWidowGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedOhm" ) )
                    BuyShip( ForegroundObjectType.ArmoredGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_Ohm" ) )
                    BuyShip( ForegroundObjectType.ArmoredGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedShinra" ) )
                    BuyShip( ForegroundObjectType.ArtilleryGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_Shinra" ) )
                    BuyShip( ForegroundObjectType.ArtilleryGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedCurse" ) )
                    BuyShip( ForegroundObjectType.CursedGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_Curse" ) )
                    BuyShip( ForegroundObjectType.CursedGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedTroll" ) )
                    BuyShip( ForegroundObjectType.RegeneratorGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_Troll" ) )
                    BuyShip( ForegroundObjectType.RegeneratorGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedAndTheHegemon" ) )
                    BuyShip( ForegroundObjectType.HiveGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_AndTheHegemon" ) )
                    BuyShip( ForegroundObjectType.HiveGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_BustedZombieBots" ) )
                    BuyShip( ForegroundObjectType.BotnetGolemBroken, PlayerNumber, Planet.PlanetNumber, location );
                else if ( Text == Language.Current.GetValue("Cheat_ZombieBots" ) )
                    BuyShip( ForegroundObjectType.BotnetGolem, PlayerNumber, Planet.PlanetNumber, location );
                else if (Text == Language.Current.GetValue("Cheat_GoGoTradePact"))
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithTraders] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithTraders] = 1;
                    // Uses the minor-faction variant, which passes a different extra code than the
                    // plain BuyShip.
                    BuyShipMinorFaction( ForegroundObjectType.ZenithTradeShip, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                }
                else if (Text == Language.Current.GetValue("Cheat_SpawnMiners") )
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithMiners] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithMiners] = 1;
                    Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].SpawnMiningGolem( Planet );
                }
                else if ( Text == Language.Current.GetValue("Cheat_CallingMrMiles") )
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDysonSphere] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDysonSphere] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.DysonSphereGolem, (int)PlayerEnum.FreeAgentRoamingMinorFactions_0, Planet.PlanetNumber, location );
                }
                else if ( Text == Language.Current.GetValue("Cheat_InvokeUnicron") )
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.DevourerGolem, (int)PlayerEnum.FreeAgentRoamingMinorFactions_0, Planet.PlanetNumber, location );
                }
                else
                    handled = false;
            }
            
            
            if ( !handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
            {
                handled = true;//prepping ahead of time
                if ( Text == Language.Current.GetValue("Cheat_ForceFriendlyEnclaveSpawn" ) )
                    Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].ForceRoamingEnclaveSpawnOnNextCheck = true;
                else
                    handled = false;
            }
            
            
            if ( !handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
            {
                handled = true;//prepping ahead of time
                // A toggle, so using it twice restores the normal timing values.
                if ( Text == Language.Current.GetValue("Cheat_SetTestingTimesFlagForFallenSpire" ) )
                    SpecialLogic_FallenSpire.Instance.UseTestTimingValues = !SpecialLogic_FallenSpire.Instance.UseTestTimingValues;
                else if (Text == Language.Current.GetValue("Cheat_SpawnAsteroids"))
                {
                    BuyShip( ForegroundObjectType.Adamantite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.Titanite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.Ebonite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.Xampite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.Pysite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.Reptite, (int)PlayerEnum.S0_HumanPlayer, Planet.PlanetNumber, location );
                }
                else if (Text == Language.Current.GetValue("Cheat_SpawnAllSpirecraft"))
                {
                    for ( ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType._ObjectTypeCount; type++ )
                    {
                        if ( !DatabaseContent.FgObjectIsPlayerUnit[(int)type] ) continue;
                        ForegroundObject proto = DatabaseContent.FgPrototypes[(int)type];
                        if ( proto == null ) continue;
                        if ( !proto.UnitData.Immutable.IsSpirecraft ) continue;
                        
                        BuyShip( type, PlayerNumber, Planet.PlanetNumber, location );
                    }
                }
                else if (Text == Language.Current.GetValue("Cheat_SpawnAllFallenSpireMilitaryVessels"))
                {
                    BuyShip( ForegroundObjectType.SpireCruiser, PlayerNumber, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.SpireHeavyBeamFrigate, PlayerNumber, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.SpireDestroyer, PlayerNumber, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.SpireBattleship, PlayerNumber, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.SpireDreadnought, PlayerNumber, Planet.PlanetNumber, location );
                    BuyShip( ForegroundObjectType.SpireSuperDreadnought, PlayerNumber, Planet.PlanetNumber, location );
                }
                else if (Text == Language.Current.GetValue("Cheat_SpawnImperialSpireVengeanceFleet"))
                {
                    SpecialLogic_FallenSpire.Instance.SpawnImperialSpireAssaultFleet(ForegroundObjectType.ImperialSpireSuperDreadnought, EventAttackLogic.Instance.GetHumanHomeCommandStation(), -1 );
                }
                else
                    handled = false;
            }
            
            if ( !handled && Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            {
                handled = true;//prepping ahead of time
                if (Text == Language.Current.GetValue("Cheat_GainXP"))
                {
                    for ( int i = 0; i < Game.Instance.players.Length; i++ )
                    {
                        Player checkPlayer = Game.Instance.players[i];
                        if ( !checkPlayer.GetShouldReceiveExperiencePoints() )
                            continue;
                        checkPlayer.GainExperience(1000);
                    }
                }
                else if (Text == Language.Current.GetValue("Cheat_GiveAllChampionUnlocks"))
                {
                    // The static flag is saved and restored around the reward call, so the
                    // give-everything behavior applies to this one call only. If
                    // GiveSuccessRewards throws, the flag is left set to true.
                    bool prior = OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING;
                    OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING = true;
                    OffroadScenarioLogic.GiveSuccessRewards(OffroadScenarioType.HumanMinersVsHumanMarauders, 1, 1, 1, Mat.One, true, true, true, true);
                    OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING = prior;
                }
                else if (Text == Language.Current.GetValue("Cheat_GiveChampionManyLevels"))
                {
                    for ( int i = 0; i < Game.Instance.players.Length; i++ )
                    {
                        Player checkPlayer = Game.Instance.players[i];
                        if ( !checkPlayer.GetShouldReceiveExperiencePoints() )
                            continue;
                        // This goes only to players whose GetShouldReceiveExperiencePoints returns
                        // true, the same filter used by Cheat_GainXP.
                        checkPlayer.GainExperience(10000000);
                    }
                }
                else if (Text == Language.Current.GetValue("Cheat_AddDarkSpire"))
                {
                    // Only raised when the faction is absent. An existing level is kept, and the
                    // spawner is queued either way.
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.DarkSpireVengeanceSpawner, (int)PlayerEnum.FreeAgentRoamingMinorFactions_0, Planet.PlanetNumber, location );
                }
                else
                    handled = false;
            }
            
            // A cheat text that reached here passed CheckCheat but was handled by no branch. This
            // happens when the two lists disagree or when the expansion state differs between
            // check and run.
            if ( !handled )
                throw new Exception("Unrecognized cheat: " + Text);
        }
    }

    /// <summary>
    /// Queues a synchronized AIBuyShip command. Only the host sends it, so a spawn cheat that runs
    /// on every machine still produces one command instead of one per participant.
    /// </summary>
    public static void BuyShip(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation)
    {
        if ( !Game.Instance.IsGameHostNonSim ) return;

        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
        // The player slot is -1 here, while the unit's owner travels as a separate argument.
        command.Fill( -1,//player for steam
                     (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -33);
        Game.Instance.RequestGameCommand(command);
    }
    
    /// <summary>
    /// Same as the overload above, but the caller chooses the extra code instead of the fixed -33.
    /// </summary>
    public static void BuyShip(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation, int ExtraCommand)
    {
        if ( !Game.Instance.IsGameHostNonSim ) return;
        
        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
        command.Fill( -1,//player for steam
                     (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, ExtraCommand);
        Game.Instance.RequestGameCommand(command);
    }
    
    /// <summary>
    /// Same host-only rule. The fixed -97 extra code routes the spawn to the minor faction
    /// director.
    /// </summary>
    public static void BuyShipMinorFaction(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation)
    {
        if ( !Game.Instance.IsGameHostNonSim ) return;
        
        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
        command.Fill( -1,//player for steam
                     (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -97);//this bumps it to the minor faction director!
        Game.Instance.RequestGameCommand(command);
    }
}
