/*
 * Runs the one-time teardown of a foreground object being removed from play. It first detaches the
 * object from its planet, targets, guards, transports and selection state. Only when TriggerEvents
 * is set does it then apply death consequences: journal and victory entries, AI progression
 * changes, counterattack waves, experience, chained deaths of linked guard posts, planet
 * destruction, EMP and tachyon effects, and explosion damage to nearby enemies. Finally it
 * releases tractor beams, shields, guards and boost links, and updates the loss tally of the
 * team's rollup. Everything after the planet is cleared reads the saved old planet, rollup and
 * kill target instead of the live properties.
 */
using System;
using System.Collections.Generic;
using System.Text;

public partial class ForegroundObject {
    /// <summary>
    /// TriggerEvents chooses between a quiet removal and a death. When it is false, only the
    /// detachment steps at the start and the link cleanup at the end run; every gameplay
    /// consequence inside the big block is skipped.
    /// </summary>
    public void RemovalEventCleanup(bool TriggerEvents) {
        if (HasBeenRemoved) return; //protection against doing this twice, as it's now possible we could be called twice

        // The flag is set before any other work, so a second call returns at the guard above even
        // if it is made while this one is still running.
        HasBeenRemoved = true;
        // Health is forced to zero whatever it was, so checks elsewhere that read Health <= 0
        // treat this object as dead from here on.
        health = 0;
        SetToBeRemoved(false);

        // An object held in cold storage is taken out of it first, so the later planet bookkeeping
        // does not find it still stored.
        if (ColdStoragePlanet != null) RemoveFromColdStorage();
        // Units with a positive abstracted auto-factory build rate spawn their internal squadrons
        // here, while CurrentPlanet is still set.
        if (UnitData.AbstractedAutoFactoryBuildPointsPerShip > 0) TriggerSpawnOfInternalSquadrons();

        // When the guarded object is also the coordinating ship, the object leaves the
        // coordination group instead of just dropping its guard target. Otherwise the guard link
        // is cleared directly.
        if (GuardingObject != null) {
            if (CoordinatingShip == GuardingObject) RemoveFromCoordination();
            else SetGuardingObject(null, true);
        }
        // These three values are saved before SetCurrentPlanet(null) runs, because every later
        // step reads the old target, planet and rollup through these locals.
        ForegroundObject oldObjectToKill = ObjectToKill;
        Planet oldPlanet = CurrentPlanet;
        PlanetUnitRollup oldRollup = CurrentRollup;
        // From this call on, CurrentPlanet is null. Every later step that needs the planet uses
        // oldPlanet.
        SetCurrentPlanet(null, true, true);
        SetObjectToAssist(null, "rem");
        SetObjectToKill(null, false, "rem");

        // The galaxy-wide chase target is dropped so no other chase logic keeps following through
        // this removed object.
        TargetOfGalaxyWideChase = null;

        Player player = UnitData.Player;
        // A selected object changes the selection, so the UI is told to rebuild it and redraw a
        // frame now.
        if (IsSelectedNonSim) {
            Game.Instance.SelectedChangedNonSim = true;
            Game.IsThereAnyReasonToDrawAFrameRightNow = true;
        }
        ObjectToTransport = null;
        TransportingObject = null;
        // Carried ships are unloaded from the back of the list, one per pass, until the list is
        // empty. Each is placed on the old planet at this object's centre, after the unit-count
        // check runs with a null argument. Each also inherits temporary cloaking when this carrier
        // was cloaked.
        if (TransportObjects != null) {
            while (TransportObjects.Count > 0) {
                ForegroundObject ship = TransportObjects[TransportObjects.Count - 1];
                ship.CheckForSwallowingRelatedUnitTypeCountUpdates(null);
                TransportObjects.RemoveAt(TransportObjects.Count - 1);
                ship.SetCurrentPlanet(oldPlanet, true, true);
                ship.LocationCenter = LocationCenter;
                if (CloakingLevel != CloakingLevel.None) ship.InheritTemporaryCloakingFromParentObject();
            }
        }
        // Only non-AI players keep a HumanLowPower list. The entry is removed so that list never
        // holds a removed object.
        if (player != null && player.Type != PlayerType.AI && player.HumanLowPower.Contains(this)) player.HumanLowPower.Remove(this);
        // This runs only when the local UI belongs to the owner. It resets the selection-change
        // flag set earlier and leaves ship placement mode, so the player is not left placing ships
        // for a unit that is gone.
        if (IsSelectedNonSim && UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) {
            Game.Instance.SelectedChangedNonSim = false;
            if (Game.Instance.InputMode == InputMode.ShipPlacement) Game.Instance.InputMode = InputMode.Normal;
        }

        // Everything from here to the end of this block is a death consequence and runs only when
        // TriggerEvents is true.
        if (TriggerEvents) {
            // When an AI home command station dies, the game counts the AI players that still have
            // a home station. Victory entries are written only when that count is zero.
            if (UnitData.Immutable.IsAIHomeCommandStation || UnitData.Immutable.IsMobileAIHomeCommand) {
                int aiCount = 0;
                foreach (Player ply in Game.Instance.players) {
                    if (ply.Type == PlayerType.AI && ply.CommandStationsHome.Count > 0) aiCount++;
                }
                if (aiCount > 0) {
                    //ignore because they still have more, so no victory by the player
                } else {
                    // A Fallen Spire win entry replaces the generic one. When that call returns
                    // false, the generic entry is written instead. The Offroad scenario entry is
                    // tried either way.
                    if (!SpecialLogic_FallenSpire.Instance.GenerateAppropriateWinJournalEntryIfAny()) JournalEntry.GenerateNewJournalEntry(JournalEntryType.VanillaGuerilla);

                    OffroadScenarioLogic.Instance.GenerateAppropriateWinJournalEntryIfAny();

                    // The epilogue text is generated and stored as a legacy journal entry stamped
                    // with the current game second.
                    string text = ProceduralJournalGeneration.GenerateEpilogueEntry();
                    LegacyJournalEntry entry = new LegacyJournalEntry(LegacyJournalEntryType.EPILOGUE, "Epilogue", text, Game.Instance.GameSecond);
                    Game.Instance.LegacyJournalEntries.Add(entry);
                }
                // Because && binds tighter than ||, each half pairs one AI player number with its
                // own plot array. Player 8 reads the first option array and player 9 reads the
                // second. The check also requires element 0 of that array to be at least 1.
                if (UnitData.PlayerNumber == 8 && Game.Instance.Options.FirstAIPlayerPlots[0] >= 1
                  || UnitData.PlayerNumber == 9 && Game.Instance.Options.SecondAIPlayerPlots[0] >= 1) {
                    // While the warp grid is up, an AIBuyShip command is queued with this object's
                    // player, the old planet and its position. The defenders' global mobilization
                    // call is made alongside it. When the grid is shut down, neither happens.
                    if (!MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown()) {
                        GameCommand chaosOfProjectVermilionScenario = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        chaosOfProjectVermilionScenario.Fill(new object[] { -1, 608,
                            UnitData.PlayerNumber, oldPlanet.PlanetNumber,
                            LocationCenter.X, LocationCenter.Y, -1 });
                        Game.Instance.RequestGameCommand(chaosOfProjectVermilionScenario);

                        AIPlotLogic_AdvancedHybrids.Instance.CallForGlobalMobilizationOfDefendersIfEnabled();
                    }
                }
            }

            // The remaining death consequences are skipped while the unit-relative chart is being
            // exported.
            if (!Game.Instance.IsExportingUnitRelativeChart) {
                // Scrapping with death effects disabled, or dying while still self-building, skips
                // every AI progression and on-death trigger in this block.
                if (WasScrapped != ScrappedType.DeathEffectsDisabled && !IsSelfBuilding) {
                    // The AI-only progression gain applies only when the dying unit belongs to an
                    // AI player. The general gain applies to any owner. Both are appended with the
                    // unit's short name for the change log.
                    if (player.Type == PlayerType.AI && UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0) Player.IncrementAIProgression(UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly, Language.Current.GetValue("AIPChangeDescription_DeathAIOnly") + " " + UnitData.Immutable.ShortName);
                    if (UnitData.Immutable.PositiveAIProgressionOnDeath > 0) Player.IncrementAIProgression(UnitData.Immutable.PositiveAIProgressionOnDeath, Language.Current.GetValue("AIPChangeDescription_Death") + " " + UnitData.Immutable.ShortName);
                    // These two effects run only when AI mod flag 9 is off. The core post handling
                    // also requires the warp grid to still be up.
                    if (!Game.Instance.Options.AIMods[9]) {
                        if (UnitData.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI > 0) Player.IncrementAIPFloor(UnitData.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI, Language.Current.GetValue("AIPChangeDescription_Death") + " " + UnitData.Immutable.ShortName);
                        if (UnitData.Immutable.TriggersExoOfThisBudgetOnDeathIfNonLazyAI > 0 && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown()) SpecialLogic_CoreGameShenanigans.Instance.HandleDeathOfCorePost(oldPlanet);
                    }
                    // This needs both a vengeful-spawn budget on the unit type and a vengeful AI
                    // owner. The exo budget is base × effective AIP × tantrumFactor, truncated by
                    // IntValue. For example, a base of 10 and an AIP of 100 give 1000 times the
                    // factor before truncation.
                    if (UnitData.Immutable.TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI > 0 && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown()) {
                        if (UnitData.Player.AITypeData.IsVengeful) {
                            FInt tantrumFactor = FInt.FromParts(0, 250);
                            int tantrumBudget = (UnitData.Immutable.TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI * UnitData.Player.AIProgressionLevelEffective * tantrumFactor).IntValue;
                            // With advanced logging on, every input of the tantrum formula and its
                            // result is appended to the event-attack log. The planet name falls
                            // back to the text "null" when the object had no planet.
                            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                                string where = "null";
                                if (oldPlanet != null) where = oldPlanet.Name;
                                ZenmevelCharacterBuffer reply = new ZenmevelCharacterBuffer();
                                reply.Add("Triggering Vengeful Spawn due to death of ").Add(UnitData.Immutable.Type.ToString()).Add(" (#").Add(FGObjectNumber).Add(")");
                                reply.Add(" on ").Add(where).Add("; Game Time: ").Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
                                reply.Add(Environment.NewLine).Add("base vengeful value of unit = ").Add(UnitData.Immutable.TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI);
                                reply.Add(Environment.NewLine).Add("AIP = ").Add(UnitData.Player.AIProgressionLevelEffective);
                                reply.Add(Environment.NewLine).Add("balancing factor = ").Add(tantrumFactor.ReadableString);
                                reply.Add(Environment.NewLine).Add("tantrum exo budget = base * AIP * balancing factor = ").Add(tantrumBudget);
                                reply.Add(Environment.NewLine);
                                Configuration.WriteToInfoFile("LogicLog_EventAttackPopulation.txt", reply.ToString());
                            }
                            // The quick exo is triggered with the computed budget whether or not
                            // anything was logged.
                            EventAttackLogic.Instance.TriggerQuickExo(tantrumBudget, false, null);
                        }
                    }
                    // Shark plot processing is considered only for unit types with at least one
                    // shark on-death value. It is skipped for decolonization removals. Each shark
                    // variant runs when either AI's plot array has its own index set.
                    if (UnitData.Immutable.OnDeathAIPIncreaseIfSharkPlotIsOn > 0
                      || UnitData.Immutable.OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn > 0
                      || UnitData.Immutable.OnDeathSharkPointIncreaseIfSharkPlotIsOn > 0) {
                        if (WasScrapped != ScrappedType.Decolonization) {
                            if (Game.Instance.Options.FirstAIPlayerPlots[8] > 0
                              || Game.Instance.Options.SecondAIPlayerPlots[8] > 0) {
                                AIPlotLogic_Shark.Instance.ProcessDeathOf(this);
                            }
                            if (Game.Instance.Options.FirstAIPlayerPlots[9] > 0
                              || Game.Instance.Options.SecondAIPlayerPlots[9] > 0) {
                                AIPlotLogic_Shark_B.Instance.ProcessDeathOf(this);
                            }
                        }
                    }
                    // The unit type's auto-creation cycle runs that many times in a row at once.
                    // It needs the old planet, because the new units are created there.
                    if (UnitData.Immutable.OnDeath_DoesThisManyAutoCreationCyclesImmediately > 0 && oldPlanet != null) {
                        for (int i = 0; i < UnitData.Immutable.OnDeath_DoesThisManyAutoCreationCyclesImmediately; i++) DoOneExecutionOfAutoCreatesInsideLogic(true, oldPlanet);
                    }
                }
                // killNegativeAIP starts at the unit's effective value. The type switch below may
                // overwrite it; only the coprocessor case does.
                int killNegativeAIP = UnitData.GetEffectiveKillNegativeAIP();
                switch (UnitData.Immutable.Type) {
                    // A dying superterminal first runs one extra hack-response tick when the
                    // planet still had ticks pending. It then always zeroes the counter, so no
                    // response ticks remain on that planet.
                    case ForegroundObjectType.AISuperTerminal: {
                            if (oldPlanet != null) {
                                if (oldPlanet.SuperterminalTicksToDoAfterSuperterminalDies > 0) {
                                    int ignoredForNow = 0;
                                    oldPlanet.DoSuperterminalHackResponseTick(LocationCenter, ref ignoredForNow, true);
                                }
                                oldPlanet.SuperterminalTicksToDoAfterSuperterminalDies = 0;
                            }
                            break;
                        }
                    case ForegroundObjectType.AICoProcessor: {
                            // AI units of unit-count index 503 are summed across all AI players.
                            // If any remain, AIP rises by 20 and the refund stays as computed. If
                            // none remain, the refund is set by the highest AI difficulty: 9 or
                            // more gives 90, 8 up to 9 gives 105, and below 8 gives 120. For
                            // example, a difficulty of 8.5 gives 105.
                            int coprocessorPlayers = 0;
                            foreach (Player ply in Game.Instance.players) {
                                if (ply.Type != PlayerType.AI) continue;
                                coprocessorPlayers += ply.UnitTypeCounts[503];
                            }
                            if (coprocessorPlayers > 0) Player.IncrementAIProgression(20, Language.Current.GetValue("AIPChangeDescription_CoProcessor"));
                            else {
                                FInt highestAIDifficulty = Player.GetHighestAIPlayerDifficulty();
                                if (highestAIDifficulty >= 9) killNegativeAIP = 90;
                                else if (highestAIDifficulty >= 8) killNegativeAIP = 105;
                                else killNegativeAIP = 120;
                            }
                            break;
                        }
                    case ForegroundObjectType.AICarrier:
                    case ForegroundObjectType.AICarrierII:
                    case ForegroundObjectType.AICarrierIII:
                    case ForegroundObjectType.AICarrierIV:
                    case ForegroundObjectType.AICarrierV:
                    case ForegroundObjectType.AIBarracks: {
                            // Carriers and barracks release their contained units onto the old
                            // planet through the saved rollup, but only when they hold any units
                            // and the planet is known.
                            if (BarracksContainedUnits != null && BarracksContainedUnits.Count > 0 && oldPlanet != null) {
                                CarrierOrBarracksDeploy(oldPlanet, oldRollup, player, 0, false);
                            }
                            break;
                        }
                    case ForegroundObjectType.AIWarpCounterattackGuardPost:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostV: {
                            // A counterattack guard post sends a wave only when death effects are
                            // on, the warp grid is up and the Fallen Spire story is not at its
                            // final showdown.
                            if (WasScrapped != ScrappedType.DeathEffectsDisabled
                             && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown()
                             && SpecialLogic_FallenSpire.Instance.Stage != FallenSpireStoryStage.FinalShowdown) {
                                // The wave strength is the highest of three values: the AI tech
                                // level, the planet's original tech level and the post's ship
                                // level. For example, values of 2, 4 and 3 give a strength of 4.
                                int waveStrength = UnitData.Player.AITechLevel;
                                if (oldPlanet.AIOriginalTechLevel > waveStrength) waveStrength = oldPlanet.AIOriginalTechLevel;
                                if (UnitData.Immutable.ShipLevel > waveStrength) waveStrength = UnitData.Immutable.ShipLevel;
                                Planet targetPlanet = WaveLogic.GetTargetPlanetForCounterWave(player, UnitData.Immutable.ShipLevel);
                                if (targetPlanet != null) {
                                    FInt waveSizeMultiplier = FInt.FromParts(2, 0);
                                    bool wroteSomething = false;
                                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                                        Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", "Triggering " + UnitData.Immutable.Type + " Against Planet " + targetPlanet.Name + " At Distance " + targetPlanet.DistanceFromOtherPlanet + "; wave size factor: " + waveSizeMultiplier.ReadableString + "; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond));
                                        wroteSomething = true;
                                    }
                                    // The human offset is 1 plus one for each human player or
                                    // extra homeworld beyond the first. A count of 3 gives an
                                    // offset of 3. The wave size is waveSizeMultiplier × base wave
                                    // strength × this offset.
                                    FInt totalHumanPlayerOffset = Mat.One;
                                    if (Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1) totalHumanPlayerOffset += Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1;
                                    // Only the game host creates the wave. It is aimed at the
                                    // chosen planet with a time 600 seconds past the current game
                                    // second. A log buffer is passed only when the header line was
                                    // already written, so that unlogged games build no text.
                                    if (Game.Instance.IsGameHostNonSim) {
                                        StringBuilder reply = null;
                                        if (wroteSomething) reply = new StringBuilder();
                                        WaveLogic.CreateWaveToPlanet(UnitData.Player, targetPlanet, targetPlanet, Game.Instance.GameSecond + 600, player.AIProgressionLevelEffective, waveStrength, waveSizeMultiplier * UnitData.Player.GetBaseWaveStrength(null) * totalHumanPlayerOffset, ForegroundObjectType.None, false, UnitData.Immutable.ShortName, WaveOverrideType.None, true, reply);
                                    }
                                }
                            }
                            break;
                        }
                }
                // A positive refund produces an AIP alert only for AI-owned units, and not when
                // the game runs without a UI. The same amount is added to the
                // NegativeAIProgressionOffset of every player, not only the AI.
                if (killNegativeAIP > 0 && UnitData.Player.Type == PlayerType.AI && !Game.IsUILess) {
                    Player.AddAIProgressionAlert(-killNegativeAIP, Game.Instance.GameSecond, Language.Current.GetValue("AIPChangeDescription_DeathAIOnly") + " " + UnitData.Immutable.ShortName);
                    foreach (Player ply in Game.Instance.players) {
                        ply.NegativeAIProgressionOffset += killNegativeAIP;
                    }
                }
                // Each minor faction hook runs only when its option slot is positive, and only for
                // the removal kinds listed in its switch. Decolonization and replacement, for
                // example, are not passed on.
                if (Game.Instance.Options.AIMinorFactions[21] > 0) {
                    switch (WasScrapped) {
                        case ScrappedType.NotScrapped:
                        case ScrappedType.Scrapped:
                        case ScrappedType.DeathEffectsDisabled: MinorFactionLogic_DarkSpire.Instance.ProcessDeathOfUnitOn(this, oldPlanet); break;
                    }
                }
                if (Game.Instance.Options.AIMinorFactions[9] > 0) {
                    switch (WasScrapped) {
                        case ScrappedType.NotScrapped:
                        case ScrappedType.Scrapped:
                        case ScrappedType.DeathEffectsDisabled:
                        case ScrappedType.KilledByDevourerOrEnemyToAllEnclave: MinorFactionLogic_RoamingEnclaves.Instance.ProcessDeathOfUnitOn(this, oldPlanet); break;
                    }
                }
                // Experience is granted only when the old planet tracks units that gain experience
                // and the kill is worth more than zero.
                if (oldPlanet != null && oldPlanet.FgExperienceGainingUnits.Count > 0) {
                    int experienceAmount = GetExperienceThatShouldBeGrantedForKill(oldPlanet);
                    if (experienceAmount > 0) {
                        // The shared static array is reset on every call, so each player can
                        // receive this kill's experience at most once, however many of its units
                        // are on the planet.
                        for (int i = 0; i < staticTemp_HasPlayerReceivedExperienceForThis.Length; i++) {
                            staticTemp_HasPlayerReceivedExperienceForThis[i] = false; //reset this, as we haven't gotten any yet
                        }
                        for (int i = 0; i < oldPlanet.FgExperienceGainingUnits.Count; i++) {
                            ForegroundObject expGainer = oldPlanet.FgExperienceGainingUnits[i];
                            // Non-faction units and ally-stance units give nothing to their own
                            // team. AllyToAll units never give experience. Any other stance always
                            // pays out.
                            switch (UnitData.Immutable.MinorFactionStance) {
                                case MinorFactionStance.NeverAMinorFaction:
                                case MinorFactionStance.PlayerAlly:
                                case MinorFactionStance.AIAlly:
                                    if (Player.AreSameTeam(UnitData.Player.Number, expGainer.UnitData.Player.Number)) {
                                        continue;
                                    }
                                    break;
                                case MinorFactionStance.AllyToAll:
                                    continue;
                            }
                            if (staticTemp_HasPlayerReceivedExperienceForThis[expGainer.UnitData.Player.Number]) continue;
                            else {
                                // When minor faction option 25 is on, the experience itself is
                                // withheld, but the player is still marked as paid so the loop
                                // skips that player's other units.
                                if (Game.Instance.Options.AIMinorFactions[25] <= 0) expGainer.UnitData.Player.GainExperience(experienceAmount);
                                staticTemp_HasPlayerReceivedExperienceForThis[expGainer.UnitData.Player.Number] = true;
                            }
                        }
                    }
                }
            }

            // Unit types that protect core AI guard posts can take others of the same type with
            // them. Under the all-die rule, every other living one is killed. Under the last-one
            // rule, a survivor is killed only when exactly one remains.
            if (UnitData.Immutable.ProtectsCoreAIGuardPosts) {
                if (UnitData.Immutable.AllAreDestroyedWhenAnyAreDestroyed) {
                    for (int i = 0; i < Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count; i++) {
                        ForegroundObject obj = Game.Instance.LastAIProtectingCoreAIGuardPostsSim[i];
                        if (obj.ToBeRemoved || obj == this) continue;
                        if (obj.UnitData.Immutable.Type == UnitData.Immutable.Type) {
                            obj.SetHealth(0, false, false, false);
                            obj.Die(DeathCause.OtherCSGNonADying, null);
                            i--;
                        }
                    }
                } else if (UnitData.Immutable.LastIsDestroyedWhenOnlyOneRemains) {
                    // The first match is remembered. A second match clears it and ends the search,
                    // so two or more survivors means nobody dies. For example, with three of the
                    // type and this one dying, two remain and both live.
                    ForegroundObject foundOtherOne = null;
                    for (int i = 0; i < Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count; i++) {
                        ForegroundObject obj = Game.Instance.LastAIProtectingCoreAIGuardPostsSim[i];
                        if (obj.ToBeRemoved || obj == this) continue;
                        if (obj.UnitData.Immutable.Type == UnitData.Immutable.Type) {
                            if (foundOtherOne == null) foundOtherOne = obj;
                            else {
                                foundOtherOne = null;
                                break;
                            }
                        }
                    }
                    if (foundOtherOne != null) {
                        foundOtherOne.SetHealth(0, false, false, false);
                        foundOtherOne.Die(DeathCause.LastCSGADying, null);
                    }
                }
            }

            // All the planet effects that follow need the old planet, so none of them run for an
            // object that had no planet.
            if (oldPlanet != null) {
                if (UnitData.Immutable.NuclearExplosionLevelOnDeath > 0) {
                    if (WasScrapped != ScrappedType.DeathEffectsDisabled) {
                        // The nuclear level picks the reach. Level 1 destroys only the old planet.
                        // Level 2 destroys every linked planet, then the old one. Any higher level
                        // destroys every planet in the galaxy except obstacles and offroad
                        // planets.
                        switch (UnitData.Immutable.NuclearExplosionLevelOnDeath) {
                            case 1: {
                                    oldPlanet.DestroyPlanet(true, true, true, true, true);
                                    break;
                                }
                            case 2: {
                                    if (oldPlanet.LinkedPlanets != null) {
                                        foreach (Planet linkedPlanet in oldPlanet.LinkedPlanets) {
                                            linkedPlanet.DestroyPlanet(true, true, true, true, true);
                                        }
                                    }
                                    oldPlanet.DestroyPlanet(true, true, true, true, true);
                                    break;
                                }
                            default: {
                                    foreach (Planet planet in Game.Instance.planets) {
                                        if (planet.IsObstacle || planet.IsOffroad) continue;
                                        planet.DestroyPlanet(true, true, true, true, true);
                                    }
                                    break;
                                }
                        }
                    }
                } else if (UnitData.Immutable.ShipType == ShipType.Command_Station) {
                    // For an AI command station, the first matching rule wins. Scorched-earth AIs
                    // destroy the planet. Otherwise AI mod 4 destroys it with different flags.
                    // Otherwise only a home station causes a nuclear explosion.
                    if (player.Type == PlayerType.AI) {
                        if (player.AITypeData.GetsScorchedEarthLogic) oldPlanet.DestroyPlanet(true, true, false, false, true);
                        else if (Game.Instance.Options.AIMods[4]) oldPlanet.DestroyPlanet(false, true, true, false, false);
                        else if (UnitData.Immutable.IsAIHomeCommandStation) oldPlanet.DoNuclearExplosion();
                    } else {
                        // When a player's command station dies, other than by being replaced,
                        // every allied unit flagged for it is shown for 15 seconds. This uses
                        // rollup 0, which the existing note says holds all player-aligned units.
                        if (WasScrapped != ScrappedType.Replaced) {
                            PlanetUnitRollup rollupOfDeadUnit = oldPlanet.TeamUnits[0]; //we can assume these are all one rollup because they're all player-aligned
                            for (int i = 0; i < rollupOfDeadUnit.AlliedUnits.Count; i++) {
                                ForegroundObject alliedUnit = rollupOfDeadUnit.AlliedUnits[i];
                                if (alliedUnit.UnitData.Immutable.LosesCloakingWhenFriendlyCommandStationDies) alliedUnit.CloakingNoneSeconds = 15;
                            }
                        }
                    }
                } else {
                    // This branch runs only for units that are not command stations and have no
                    // nuclear level, so the home station types listed here explode the planet only
                    // on this path.
                    switch (UnitData.Immutable.Type) {
                        case ForegroundObjectType.OrbitalCommandStationHome:
                        case ForegroundObjectType.OrbitalCommandStationHomeCore:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                            oldPlanet.DoNuclearExplosion();
                            break;
                    }
                }

                // Losing the orbital home station clears the planet's home marker. It also kills
                // every other OrbitalCommandStationHome the same player owns anywhere, using a
                // cause that marks them as dying with the home station.
                if (UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome) {
                    oldPlanet.PlayerHomePlanet = -1;
                    foreach (Planet planet in Game.Instance.planets) {
                        if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome && planet.OrbitalCommandStation.UnitData.PlayerNumber == UnitData.PlayerNumber) {
                            planet.OrbitalCommandStation.SetHealth(0, false, false, false);
                            planet.OrbitalCommandStation.Die(DeathCause.NonHomeCommandStationsDieWithHomeCommand, null);
                        }
                    }
                }
                // EMP and tachyon hits on the planet apply whenever the unit type has a positive
                // duration and death effects are on.
                if (UnitData.Immutable.EMPSecondsOnDeath > 0 && WasScrapped != ScrappedType.DeathEffectsDisabled) oldPlanet.HitPlanetWithEMP(this, UnitData.Immutable.EMPSecondsOnDeath);
                if (UnitData.Immutable.TachyonSecondsOnDeath > 0 && WasScrapped != ScrappedType.DeathEffectsDisabled) oldPlanet.HitPlanetWithTachyon(this, UnitData.Immutable.TachyonSecondsOnDeath);
                // Explosion-as-death damage takes two forms. With secondary shots or a target cap,
                // hits are limited and spread at random. Otherwise every valid nearby enemy takes
                // its full attack power once.
                if (UnitData.Immutable.ExplosionsEqualsDeath && WasScrapped != ScrappedType.DeathEffectsDisabled) {
                    List<ForegroundObject> enemiesThatAreNearby = oldRollup.GetEnemyAutoUnitsForObject(this, true);
                    // The budget starts at the secondary shot count and allows one pass over the
                    // list. A target cap replaces the budget and allows up to five passes, so the
                    // same unit can be hit again. For example, a cap of 3 with two candidates hits
                    // both on pass one, then the first again on pass two.
                    if (GetEffectiveNumberOfSecondaryShots() > 0 || UnitData.Immutable.MaximumTargetsHit > 0) {
                        int effectiveLoopNumber = GetEffectiveNumberOfSecondaryShots();
                        int absoluteLoopCap = 1; //no special stuff unless MaximumTargetHit is nonzero
                        if (UnitData.Immutable.MaximumTargetsHit > 0) {
                            effectiveLoopNumber = UnitData.Immutable.MaximumTargetsHit;
                            absoluteLoopCap = 5; //allow extra loops for things, but only for using MaximumTargetsHit
                        }
                        staticTempUseList_PossibleAOETargets.Clear();
                        ForegroundObject targetThisTriggered = null;
                        for (int i = 0; i < enemiesThatAreNearby.Count; i++) {
                            ForegroundObject obj = enemiesThatAreNearby[i];
                            if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.Immutable.IsInvincible) continue;
                            // The object that triggered the area damage skips the range and
                            // AOE-immunity checks, so it can be hit even from outside range. The
                            // old kill target skips the auto-targetable check in the same way.
                            if (obj != ObjectThatTriggeredAreaDamage) {
                                int rangeToUse = UnitData.Immutable.ExplosionRange;
                                // A unit projecting an enabled force field is reachable at
                                // explosion range plus its field radius. Units outside that range
                                // are skipped.
                                if (obj.UnitData.Immutable.CreatesForceField && obj.IsBuyQueueEnabled) rangeToUse += obj.CurrentForceFieldRadius;
                                if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter, rangeToUse) > rangeToUse) continue;
                                if (obj.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage) continue;
                            }

                            if (obj != oldObjectToKill && !obj.UnitData.Immutable.GetIsAutoTargetable(this, UnitData.Player)) continue;

                            // The triggering object is held apart from the shuffled list, so that
                            // it is always hit first.
                            if (obj == ObjectThatTriggeredAreaDamage) targetThisTriggered = obj;
                            else staticTempUseList_PossibleAOETargets.Add(obj);
                        }
                        if (targetThisTriggered != null || staticTempUseList_PossibleAOETargets.Count > 0) {
                            // Shuffling uses the simulation's game random source, so the order in
                            // which targets are hit is reproducible across the simulation.
                            Configuration.Randomize(staticTempUseList_PossibleAOETargets, Game.Instance.GameRandomSim);
                            for (int c = 0; c < absoluteLoopCap; c++) {
                                ForegroundObject obj = null;
                                // Index -1 stands for the triggering object. It is used only while
                                // that object is alive; otherwise this step is skipped.
                                for (int i = -1; i < staticTempUseList_PossibleAOETargets.Count; i++) {
                                    if (i == -1) {
                                        //do this one first no matter what, if it's in the main lists
                                        if (targetThisTriggered == null || targetThisTriggered.Health <= 0)
                                            continue;
                                        obj = targetThisTriggered;
                                    } else {
                                        obj = staticTempUseList_PossibleAOETargets[i];
                                    }

                                    // Reclamation, reprocessing and overload checks receive the
                                    // full attack power. Only after them is the damage capped at
                                    // the target's remaining health.
                                    int hostileStat = obj.GetAttackPowerAgainstThis(this);
                                    if (UnitData.Immutable.IsReclamator) OtherObject.CheckForReclamationDamage(this, obj, hostileStat);
                                    if (UnitData.Immutable.IsReprocessor) OtherObject.CheckForReprocessingDamage(this, obj, hostileStat);
                                    if (UnitData.Immutable.IsOverloader) OtherObject.CheckForOverloadDamage(this, obj, hostileStat);
                                    if (hostileStat > obj.Health) hostileStat = obj.Health;

                                    // Paralysis time adds up across hits but is capped at 180
                                    // seconds. The target is angered whenever the paralysis
                                    // applies. Self-building and paralysis-immune targets are
                                    // skipped.
                                    if (UnitData.Immutable.AttackParalysisSeconds > 0 && !obj.UnitData.Immutable.IsImmuneToParalysisAttacks && !obj.IsSelfBuilding) {
                                        obj.ParalysisSeconds += UnitData.Immutable.AttackParalysisSeconds;
                                        if (obj.ParalysisSeconds > 180) obj.ParalysisSeconds = 180;
                                        obj.Anger();
                                    }
                                    if (UnitData.Immutable.EngineDamageStrength > 0 && obj.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH) obj.EngineDamage += UnitData.Immutable.EngineDamageStrength;
                                    // Armor damage adds up but never exceeds the target's armor
                                    // rating.
                                    if (UnitData.Immutable.ArmorDamageStrength > 0) {
                                        obj.ArmorDamage += UnitData.Immutable.ArmorDamageStrength;
                                        if (obj.ArmorDamage > obj.UnitData.ArmorRating) obj.ArmorDamage = obj.UnitData.ArmorRating;
                                    }

                                    obj.SetHealth(obj.Health - hostileStat, true, true, false, this);

                                    // A killed list target is removed and the index stepped back,
                                    // so the next target is not skipped. savedI keeps the original
                                    // index so the budget check below still knows whether this was
                                    // the triggering hit.
                                    int savedI = i;
                                    if (obj.Health <= 0) {
                                        if (i >= 0) {
                                            staticTempUseList_PossibleAOETargets.RemoveAt(i); i--;
                                        }
                                        obj.Die(DeathCause.RemovalEventCleanup_ExplosionOnDeath, this);
                                    }
                                    // Hits on the triggering object do not use up the budget; only
                                    // list targets count. When the budget reaches zero, both loops
                                    // stop.
                                    if (savedI != -1) {
                                        effectiveLoopNumber--;
                                        if (effectiveLoopNumber <= 0) break;
                                    }
                                }
                                if (effectiveLoopNumber <= 0) break;
                            }
                        }
                        staticTempUseList_PossibleAOETargets.Clear();
                    } else {
                        // Without limits, each valid enemy in the snapshot takes its full attack
                        // power against this object once, with no cap at its health.
                        for (int count = 0; count < enemiesThatAreNearby.Count; count++) {
                            ForegroundObject obj = enemiesThatAreNearby[count];
                            if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.Immutable.IsInvincible) continue;

                            if (obj != ObjectThatTriggeredAreaDamage) {
                                int rangeToUse = UnitData.Immutable.ExplosionRange;
                                if (obj.UnitData.Immutable.CreatesForceField && obj.IsBuyQueueEnabled) rangeToUse += obj.CurrentForceFieldRadius;

                                if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter, rangeToUse) > rangeToUse) continue;
                                if (obj.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage) continue;
                            }
                            if (obj != oldObjectToKill && !obj.UnitData.Immutable.GetIsAutoTargetable(this, UnitData.Player)) continue;

                            obj.SetHealth(obj.Health - obj.GetAttackPowerAgainstThis(this), true, true, false, this);
                            if (obj.Health <= 0) obj.Die(DeathCause.RemovalEventCleanup_ExplosionOnDeath, this);
                        }
                    }
                    // The triggering object is cleared after the blast, so a later explosion does
                    // not treat it as the target to hit first.
                    ObjectThatTriggeredAreaDamage = null;
                    if (UnitData.Immutable.ShipType == ShipType.Launched_Missile) Game.Instance.PlaySound("NuclearExplosion", SoundType.Explosion);
                    AddSpecialCentralExplosionSim(oldPlanet, UnitData.Immutable.ExplosionType, UnitData.Immutable.ExplosionRange);
                }

                // The after-death explosion uses a fixed power, or for detonation-storing units a
                // power built from what they stored. In both cases it needs death effects enabled.
                if ((UnitData.Immutable.ExplosionAfterDeathPower > 0 || UnitData.Immutable.StoresDetonationPowerByAttacking) && WasScrapped != ScrappedType.DeathEffectsDisabled) {
                    long powerToUse = UnitData.Immutable.ExplosionAfterDeathPower;
                    int targetsToUse = -1;
                    int numberOfTimesSpreadRing = 0;
                    // The stored power is a quarter of the attack power, from the shift by 2. It
                    // is raised by the ratio of internal build points to attack power, capped at
                    // the type's maximum. For example, an attack power of 400 gives 100. With 200
                    // build points the ratio is 0.5, so about 50 more is added, unless the cap is
                    // lower. Such units also hit at most their maximum number of targets.
                    if (UnitData.Immutable.StoresDetonationPowerByAttacking) {
                        powerToUse = UnitData.AttackPower >> 2;
                        FInt partPowerRatio = (FInt)InternalBuildPoints / (FInt)UnitData.AttackPower;
                        if (partPowerRatio > UnitData.Immutable.StoresDetonationPower_MaxAdditionalPartMultiplier) partPowerRatio = (FInt)UnitData.Immutable.StoresDetonationPower_MaxAdditionalPartMultiplier;
                        powerToUse += ((FInt)powerToUse * partPowerRatio).IntValue;
                        targetsToUse = UnitData.Immutable.StoresDetonationPower_MaxTargets;
                    }
                    List<ForegroundObject> enemiesThatAreNearby = oldRollup.GetEnemyAutoUnitsForObject(this, true);
                    staticTempUseList_PossibleAOETargets.Clear();
                    for (int counter = 0; counter < enemiesThatAreNearby.Count; counter++) {
                        ForegroundObject obj = enemiesThatAreNearby[counter];
                        if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.Immutable.IsInvincible)
                            continue;
                        {
                            int rangeToUse = UnitData.Immutable.ExplosionAfterDeathRange;
                            if (obj.UnitData.Immutable.CreatesForceField && obj.IsBuyQueueEnabled) rangeToUse += obj.CurrentForceFieldRadius;
                            
                            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter, rangeToUse) > rangeToUse) continue;
                            if (obj.UnitData.Immutable.IsImmuneToAreaOfEffectDamage && !UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage) continue;
                            // Warhead-immune targets are skipped only for the plain pool mode,
                            // where targetsToUse stays -1. Stored-detonation blasts can still hit
                            // them.
                            if (targetsToUse == -1 && obj.UnitData.Immutable.IsImmuneToWarheadDamage) continue;
                        }

                        if (obj != oldObjectToKill && !obj.UnitData.Immutable.GetIsAutoTargetable(this, UnitData.Player)) continue;
                        if (!staticTempUseList_PossibleAOETargets.Contains(obj)) staticTempUseList_PossibleAOETargets.Add(obj);
                    }
                        
                    if (staticTempUseList_PossibleAOETargets.Count > 0) {
                        //we have some, so order the possible targets and attack them, until we get bored
                        if (targetsToUse >= 0) {
                            Configuration.Randomize(staticTempUseList_PossibleAOETargets, Game.Instance.GameRandomSim);
                        } else {
                            staticTempUseList_PossibleAOETargets.Sort((ForegroundObject Ship1, ForegroundObject Ship2) =>  {
                                // Swapping the two arguments reverses the whole comparison. Higher
                                // health then comes first, and the carrier rule flips with it.
                                if (UnitData.Immutable.ExplosionAfterDeathPrefersToughestTargets) {
                                    ForegroundObject swapper = Ship1;
                                    Ship1 = Ship2;
                                    Ship2 = swapper;
                                }
                                //Carriers are less important than everything, but only soak up missiles if the remaining targets are carriers
                                if (Ship1.UnitData.Immutable.ShipType != ShipType.Carrier && Ship2.UnitData.Immutable.ShipType == ShipType.Carrier) return -1;
                                else if (Ship2.UnitData.Immutable.ShipType != ShipType.Carrier && Ship1.UnitData.Immutable.ShipType == ShipType.Carrier) return 1;
                                else return Ship1.Health.CompareTo(Ship2.Health);
                            });
                        }

                        // Each hit is capped at the type's per-unit maximum when one is set.
                        // Otherwise only the very large default applies.
                        int maxPartDamage = 1073741823;
                        if (UnitData.Immutable.ExplosionAfterDeathPerUnitMaximum > 0 && maxPartDamage > UnitData.Immutable.ExplosionAfterDeathPerUnitMaximum)
                            maxPartDamage = UnitData.Immutable.ExplosionAfterDeathPerUnitMaximum;

                        for (int i = 0; i < staticTempUseList_PossibleAOETargets.Count; i++) {
                            ForegroundObject obj = staticTempUseList_PossibleAOETargets[i];

                            int explosionAmount; if (powerToUse >= maxPartDamage) explosionAmount = maxPartDamage; else explosionAmount = (int)powerToUse;

                            int startHealth = obj.Health;
                            int extraHealthHealed;
                            // The damage counted is the health removed plus any extraHealthHealed
                            // reported by SetHealth. In pool mode that total is taken from
                            // powerToUse. For example, 1000 power with a per-unit maximum of 300
                            // lets each target absorb at most 300 before the pool runs dry.
                            obj.SetHealth(obj.Health - explosionAmount, true, true, false, this, out extraHealthHealed);
                            int endHealth = obj.Health;
                            int totalDamage = startHealth - endHealth + extraHealthHealed;
                            if (targetsToUse == -1) powerToUse -= totalDamage;

                            if (obj.Health <= 0) {
                                // A killed target is removed and the index stepped back, so the
                                // next entry is not skipped.
                                staticTempUseList_PossibleAOETargets.RemoveAt(i--);
                                obj.Die(DeathCause.RemovalEventCleanup_ExplosionOnDeath, this);
                            }
                            numberOfTimesSpreadRing++;

                            // In pool mode, the loop stops once power is spent. A carrier that
                            // survives is hit again at once. In count mode, each hit uses one of
                            // the allowed targets, and the loop stops when none remain.
                            if (targetsToUse < 0) {
                                if (powerToUse <= 0) break; //stop distributing damage when we run out of damage

                                if (obj.Health > 0 && obj.UnitData.Immutable.ShipType == ShipType.Carrier) i--; //if still alive, let this dude go again, as long as we're not distributing large damage over different objects
                            } else if (targetsToUse >= 0) {
                                targetsToUse--;
                                if (targetsToUse <= 0) break; //stop after the ship count threshold expires
                            }
                        }
                    }
                    staticTempUseList_PossibleAOETargets.Clear();
                    ObjectThatTriggeredAreaDamage = null;
                    if (UnitData.Immutable.ShipType == ShipType.Launched_Missile) Game.Instance.PlaySound("NuclearExplosion", SoundType.Explosion);
                    AddSpecialCentralExplosionSim(oldPlanet, UnitData.Immutable.ExplosionAfterDeathType, UnitData.Immutable.ExplosionAfterDeathRange);
                }
                // A scrapped unit adds its full max health to the first ship of the named type on
                // the old planet. That ship is left alone if there is none.
                if (UnitData.Immutable.OnScrap_ContributesHealthTo != ForegroundObjectType.None && WasScrapped == ScrappedType.Scrapped) {
                    ForegroundObject obj = oldPlanet.GetFirstShipOfType(UnitData.Immutable.OnScrap_ContributesHealthTo);
                    if (obj != null) {
                        obj.SetHealth(obj.Health + UnitData.MaxHealth, false, false, true);
                    }
                }
                // Overloading bookkeeping runs only for objects that built up overloading amounts.
                if (PlayerOverloadingAmounts != null) OtherObject.CheckForOverloadingOnDeath(this, oldPlanet);
                // A command station's death raises alarms on its planet and on every linked planet
                // when the owner is an AI. The voice lines play only for plain kills or Devourer
                // and enclave kills. AI home stations and human home stations play no line.
                if (UnitData.Immutable.ShipType == ShipType.Command_Station && oldPlanet != null) {
                    if (player.Type == PlayerType.AI) {
                        oldPlanet.TriggerAlarms();
                        foreach (Planet planet in oldPlanet.LinkedPlanets) {
                            planet.TriggerAlarms();
                        }
                        if (!UnitData.Immutable.IsAIHomeCommandStation) {
                            switch (WasScrapped) {
                                case ScrappedType.NotScrapped:
                                case ScrappedType.KilledByDevourerOrEnemyToAllEnclave: Game.Instance.SendAIVoiceCommand(AIVoiceCommand.AIPlanetLost); break;
                            }
                        }
                    }
                    if (player.Type != PlayerType.AI && UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome) {
                        switch (WasScrapped) {
                            case ScrappedType.NotScrapped:
                            case ScrappedType.KilledByDevourerOrEnemyToAllEnclave: Game.Instance.SendAIVoiceCommand(AIVoiceCommand.HumanPlanetLost); break;
                        }
                    }
                }
            }
        }
        // Both tractor beam directions are released: the objects this one holds, and the beam
        // holding it. The loop ends only when the held list is empty.
        if (TractorBeamObjects != null) {
            while (TractorBeamObjects.Count > 0) RemoveTractorBeamObject(TractorBeamObjects[0]);
        }
        if (HeldByTractorBeam != null) HeldByTractorBeam.RemoveTractorBeamObject(this);
        // The exo shield's guard link is cleared and the reference dropped, so neither side still
        // points at the other.
        if (CurrentExoShield != null) {
            CurrentExoShield.SetGuardingObject(null, false);
            CurrentExoShield = null;
        }
        // Each guard of this object is released the same way this object was released at the
        // start. A coordinating guard leaves coordination; any other just clears its guard target.
        if (GuardingObjects != null) {
            while (GuardingObjects.Count > 0) {
                if (GuardingObjects[0].CoordinatingShip != null) GuardingObjects[0].RemoveFromCoordination();
                else GuardingObjects[0].SetGuardingObject(null, true);
            }
        }
        // Units boosted by this object lose their munitions boost entirely. Armor boost counts
        // drop by one and the unit is flagged for an AI refresh, so another booster's share
        // remains.
        if (MunitionsBoostObjects != null) {
            for (int i = 0; i < MunitionsBoostObjects.Count; i++) {
                ForegroundObject bObj = MunitionsBoostObjects[i];
                bObj.InternalMunitionsBoostedAmount = Mat.Zero;
            }
            MunitionsBoostObjects.Clear();
        }
        if (ArmorBoostObjects != null) {
            for (int i = 0; i < ArmorBoostObjects.Count; i++) {
                ForegroundObject bObj = ArmorBoostObjects[i];
                bObj.InternalArmorBoostedCount--;
                bObj.IsAIRefreshNeededNonSim = true;
            }
            ArmorBoostObjects.Clear();
        }
        if (CloakingBoostObjects != null) {
            CloakingBoostObjects.Clear();
        }
        // An object in Normal action status counts as a loss for its team's rollup on the old
        // planet, but only for the removal kinds listed. Scrapping does not count.
        if (oldRollup != null) {
            if (ActionStatus == ActionStatus.Normal) {
                switch (WasScrapped) {
                    case ScrappedType.NotScrapped:
                    case ScrappedType.DeathEffectsDisabled:
                    case ScrappedType.KilledByDevourerOrEnemyToAllEnclave: {
                            PlanetUnitRollup rollup = oldPlanet.TeamUnits[Player.PlayerToTeam(UnitData.PlayerNumber)];
                            rollup.LostAlliedUnits++;
                            break;
                        }
                }
            }
            // Once the saved rollup has no allied units left after 200 or more losses, a non-AI
            // team hears the failed-attack line.
            if (oldRollup.AlliedUnits.Count == 0) {
                if (oldRollup.LostAlliedUnits >= 200) {
                    if (!oldRollup.IsAITeam) Game.Instance.SendAIVoiceCommand(AIVoiceCommand.HumanFailedAttack);
                }
            }
        }
    }
}
