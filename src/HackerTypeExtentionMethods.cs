/*
 * Extension methods on HackerType decide whether a hacking unit can act on a planet, and carry out
 * the hack. TryDoHack first asks GetIsHackerActive, which combines
 * GetCanBePerformedMultipleTimesOnOnePlanet with the planet's PreviouslyPerformedHackingTypes.
 * After a hack runs, TryDoHack adds the type to that list, so one-time hacks switch off for that
 * planet. Each case logs its result with HackingLogic and fills up to two strings for a localized
 * success message. Corrupting and downloading a design both strip it from every planet through
 * RemoveAIDesignFromGame, which also destroys backup servers on planets left with no tied designs.
 */
using System.Collections.Generic;

public static class HackerTypeExtentionMethods
{
    /// <summary>
    /// True means the type may run again on a planet it already hacked. False makes it one-shot per
    /// planet, which GetIsHackerActive enforces. Values not listed fall to the default and count as
    /// one-shot.
    /// </summary>
    public static bool GetCanBePerformedMultipleTimesOnOnePlanet(this HackerType HackerType)
    {
        switch (HackerType)
        {
            case HackerType.KnowledgeHacker: //do different job
                return true;
            case HackerType.ShipDesignHacker:
                return false;
            case HackerType.FabricatorHacker:
                return false;
            case HackerType.AdvancedConstructorHacker:
                return false;
            case HackerType.ShipDesignCorruptor:
                return true;
            case HackerType.ShipDesignDownloader:
                return true;
            case HackerType.UnitSabotageHacker:
                return true;
            case HackerType.SensorHacker:
                return true;
            case HackerType.NomadBeaconHacker:
                return false;
            case HackerType.ExileSurveyHacker:
                return false;
            default:
                return false;
        }
    }
    /// <summary>
    /// Returns true only when three checks pass: the type is not used up on this planet, the
    /// command station condition holds, and the type's own case returns true. Any value without a
    /// case reaches the final false.
    /// </summary>
    public static bool GetIsHackerActive(this HackerType HackerType, Planet p, ForegroundObject hacker)
    {
        if (!HackerType.GetCanBePerformedMultipleTimesOnOnePlanet() && p.PreviouslyPerformedHackingTypes.Contains(HackerType))
            return false;

        // A planet with no orbital command station, or one whose owner's player number is below 8,
        // can never be hacked.
        if (p.OrbitalCommandStation == null || p.OrbitalCommandStation.UnitData.PlayerNumber < 8)
            return false;

        switch (HackerType)
        {
            case HackerType.KnowledgeHacker:
                // Stays active while the hacker's owner has gathered less knowledge from this
                // planet than the hacker's effective maximum.
                if (hacker.UnitData.Player.KnowledgeFromPlanets[p.PlanetNumber] < hacker.GetEffectiveMaxKnowledgeCanGather())
                    return true;
                break;
            case HackerType.ShipDesignHacker:
                if (p.AvailableBonusTypes.Count > 0)
                    return true;
                break;
            case HackerType.FabricatorHacker:
                if (p.GetHasAIControlledFabricator())
                    return true;
                break;
            case HackerType.AdvancedConstructorHacker:
                if (p.GetHasAIControlledAdvancedConstructor())
                    return true;
                break;
            case HackerType.ShipDesignCorruptor:
                if (p.AIBonusTypesTiedToThisPlanet.Count > 0 && p.FgDesignBackupServers.Count > 0)
                    return true;
                break;
            case HackerType.ShipDesignDownloader:
                if (p.AIBonusTypesTiedToThisPlanet.Count > 0 && p.FgDesignBackupServers.Count > 0)
                    return true;
                break;
            case HackerType.UnitSabotageHacker:
                if (p.FgCanBeSabotagedUnits.Count > 0)
                    return true;
                break;
            case HackerType.SensorHacker:
                // The sensor hack has no condition beyond the shared checks above.
                return true;
            case HackerType.NomadBeaconHacker:
                // The beacon hack needs at least one nomad beacon and turns off while its own
                // debuff is already on the planet.
                if (p.FgNomadBeacons.Count > 0 && !p.GetIsHackingDebuffActive(HackerType))
                    return true;
                break;
            case HackerType.ExileSurveyHacker:
                // Once the exile signal has been found, the survey is inactive on every planet.
                if (MinorFactionLogic_ExodianBlade.Instance.ExileSignalHasBeenFound)
                    return false;

                // A survey needs the distance not yet known to humans, and the planet must be
                // neither offroad nor nomad.
                if (!p.DistanceFromHiddenExodianBladeIsKnownToHumans && !p.IsOffroad && !p.IsNomad)
                    return true;
                break;
        }

        return false;
    }
    /// <summary>
    /// Does nothing unless GetIsHackerActive passes. Otherwise it applies the type's effect, marks
    /// the type as performed on the hacker's planet and posts a local message.
    /// </summary>
    public static void TryDoHack(this HackerType HackerType, Planet p, ForegroundObject Hacker, Player player)
    {
        if (!HackerType.GetIsHackerActive(p, Hacker))
            return;

        string resultsString1 = "";
        string resultsString2 = "";

        switch (HackerType)
        {
            case HackerType.KnowledgeHacker: //do different job (1 and 2 are name and knowledge)
                // Returns before the performed-list update and the message, so this method never
                // marks a knowledge hack as done and never reports one.
                return;
            case HackerType.ShipDesignHacker:
                HackingLogic.Instance.RecordShipDesignHack();
                break;
            case HackerType.FabricatorHacker:
                for (int opponentIndex = 8; opponentIndex <= 9; opponentIndex++) //8 and 9 would be the AI factions
                {
                    Player opponent = Game.Instance.players[opponentIndex];
                    for (int i = 0; i < opponent.Fabricators.Count; i++)
                    {
                        ForegroundObject fg = opponent.Fabricators[i];
                        // Only constructors on the hacker's planet count. Types already in
                        // HackedConstructorTypes are skipped.
                        if (fg.CurrentPlanet != Hacker.CurrentPlanet)
                            continue;
                        if (HackingLogic.Instance.HackedConstructorTypes.Contains(fg.UnitData.Immutable.Type))
                            continue;
                        HackingLogic.Instance.RecordFabricatorHack(fg.UnitData.Immutable.Type);
                    }
                }
                break;
            case HackerType.AdvancedConstructorHacker:
                for (int opponentIndex = 8; opponentIndex <= 9; opponentIndex++) //8 and 9 would be the AI factions
                {
                    Player opponent = Game.Instance.players[opponentIndex];
                    for (int i = 0; i < opponent.AdvancedFactories.Count; i++)
                    {
                        ForegroundObject fg = opponent.AdvancedFactories[i];
                        if (fg.CurrentPlanet != Hacker.CurrentPlanet)
                            continue;
                        if (HackingLogic.Instance.HackedConstructorTypes.Contains(fg.UnitData.Immutable.Type))
                            continue;
                        HackingLogic.Instance.RecordAdvancedConstructorHack(fg.UnitData.Immutable.Type);
                    }
                    for (int i = 0; i < opponent.AdvancedStarshipConstructors.Count; i++)
                    {
                        ForegroundObject fg = opponent.AdvancedStarshipConstructors[i];
                        if (fg.CurrentPlanet != Hacker.CurrentPlanet)
                            continue;
                        if (HackingLogic.Instance.HackedConstructorTypes.Contains(fg.UnitData.Immutable.Type))
                            continue;
                        HackingLogic.Instance.RecordAdvancedConstructorHack(fg.UnitData.Immutable.Type);
                    }
                }
                break;
            case HackerType.ShipDesignCorruptor:
                // Collects, without duplicates, each type that became newly corrupted for at least
                // one AI player. For example, with tied types A and B, where player 8 already has
                // A corrupted and player 9 has neither, the list becomes B then A, and each is
                // processed once below.
                List<ShipType> corruptedTypes = new List<ShipType>();
                for (int opponentIndex = 8; opponentIndex <= 9; opponentIndex++) //8 and 9 would be the AI factions
                {
                    Player opponent = Game.Instance.players[opponentIndex];
                    for (int i = 0; i < Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet.Count; i++)
                    {
                        ShipType type = Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet[i];
                        if (!opponent.CorruptedBonusShipTypes.Contains(type))
                        {
                            opponent.CorruptedBonusShipTypes.Add(type);
                            if (!corruptedTypes.Contains(type))
                                corruptedTypes.Add(type);
                        }
                    }
                    // Each AI player's unit types are reset after its corrupted set is updated,
                    // even when nothing was added.
                    opponent.ResetUnitTypes();
                }

                // Removal runs after the loop above has finished. RemoveAIDesignFromGame shrinks
                // AIBonusTypesTiedToThisPlanet, which that loop indexes. Names are joined with ",
                // " into the first message argument.
                for (int i = 0; i < corruptedTypes.Count; i++)
                {
                    ShipType type = corruptedTypes[i];
                    HackingLogic.Instance.RecordDesignCorruption();
                    RemoveAIDesignFromGame(Hacker, type);

                    if (i > 0)
                        resultsString1 += ", ";
                    resultsString1 += ShipTypeData.Dictionary[(int)type].Name; ;
                }
                break;
            case HackerType.ShipDesignDownloader:
                // The loop works on a copy because RemoveAIDesignFromGame removes each type from
                // this planet's own list. Indexing the live list would skip entries.
                List<ShipType> downloadedTypes = new List<ShipType>(Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet);
                for (int i = 0; i < downloadedTypes.Count; i++)
                {
                    ShipType type = downloadedTypes[i];
                    // Unlocks the design for the hacking player's team on this planet.
                    player.UnlockSpecificBonusUnitTypeForPlayerTeam(Hacker.CurrentPlanet, type, false, false);
                    HackingLogic.Instance.RecordDesignDownload(type);
                    RemoveAIDesignFromGame(Hacker, type);

                    if (i > 0)
                        resultsString1 += ", ";
                    resultsString1 += ShipTypeData.Dictionary[(int)type].Name;
                }
                
                break;
            case HackerType.UnitSabotageHacker:
                // When no target is found, nothing dies, but the ability recharge is still reset.
                ForegroundObject target = Hacker.GetCurrentUnitSabotageTargetSimOrNonSim(p);
                if (target != null)
                {
                    resultsString1 = target.UnitData.Immutable.ShortName;
                    target.Die(DeathCause.SabotageHackered, Hacker);
                    HackingLogic.Instance.RecordUnitSabotage();
                }
                Hacker.AbilityRechargeSeconds = Hacker.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
                break;
            case HackerType.SensorHacker:
                p.ApplyHackingDebuff(HackerType, 35);
                resultsString1 = p.Name;

                Hacker.AbilityRechargeSeconds = Hacker.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
                HackingLogic.Instance.RecordSensorHack();
                break;
            case HackerType.NomadBeaconHacker:
                p.ApplyHackingDebuff(HackerType, -1);
                resultsString1 = p.Name;

                HackingLogic.Instance.RecordBeaconHack();
                break;
            case HackerType.ExileSurveyHacker:
                p.DistanceFromHiddenExodianBladeIsKnownToHumans = true;
                resultsString1 = p.Name;
                // A distance of 0 or more shows as is. Below -1 it shows as ">" plus its absolute
                // value, so -5 becomes ">5". Exactly -1 uses the very-distant text.
                if (p.DistanceFromHiddenExodianBlade >= 0)
                    resultsString2 = p.DistanceFromHiddenExodianBlade.ToString();
                else if (p.DistanceFromHiddenExodianBlade < -1)
                    resultsString2 = ">" + -p.DistanceFromHiddenExodianBlade;
                else
                    resultsString2 = Language.Current.GetValue("ExileSurvey_VeryDistant");

                HackingLogic.Instance.RecordExileSurvey();
                break;
        }
        // The type is added to the performed list only once. This is the record that disables
        // one-shot types on later calls.
        if (!Hacker.CurrentPlanet.PreviouslyPerformedHackingTypes.Contains(HackerType))
            Hacker.CurrentPlanet.PreviouslyPerformedHackingTypes.Add(HackerType);
        // The key is built from the enum name, for example "HackingType_SensorHacker_SuccessText".
        // The two result strings fill placeholders {0} and {1}.
        ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("HackingType_" + HackerType + "_SuccessText"), resultsString1, resultsString2), ColorMath.LightBlue);
    }
    /// <summary>
    /// Removes the type from every planet's tied list. A planet left with no tied types loses all
    /// its design backup servers, killed as sabotage by the hacker.
    /// </summary>
    private static void RemoveAIDesignFromGame(ForegroundObject Hacker, ShipType corruptedType)
    {
        for (int p = 0; p < Game.Instance.planets.Count; p++)
        {
            Planet planet = Game.Instance.planets[p];
            if (!planet.AIBonusTypesTiedToThisPlanet.Contains(corruptedType))
                continue;
            planet.AIBonusTypesTiedToThisPlanet.Remove(corruptedType);
            // Planets that still hold other tied types keep their backup servers.
            if (planet.AIBonusTypesTiedToThisPlanet.Count > 0)
                continue;

            for (int i = 0; i < planet.FgDesignBackupServers.Count; i++)
            {
                ForegroundObject fg = planet.FgDesignBackupServers[i];
                // Servers already flagged for removal are skipped so they are not killed again.
                if (fg.ToBeRemoved)
                    continue;
                fg.Die(DeathCause.SabotageHackered, Hacker);
            }
        }
    }
}
