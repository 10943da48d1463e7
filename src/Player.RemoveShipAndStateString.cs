/*
 * Keeps a player's lookup lists and unit counters in step when a unit leaves, sends a command to
 * give the selected units to this player, and writes the player's state as text. RemoveShip works
 * from the unit's fixed data: its ship type, object type and flags pick which category lists it
 * leaves, then the per-type, total and per-mark counters go down. GiftingToCallback joins the
 * selected units' numbers with commas and passes them to Game.Instance as a GiveUnits command.
 * CreateStateString appends fields to a caller's StringBuilder; each field is a two-character
 * prefix followed by its values, and fields are joined with '|'.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class Player { 
    /// <summary>
    /// Only a unit whose ActionStatus is Normal gets the full treatment: list removals and counter
    /// decrements. A Zombie unit is left untouched. A unit in any other status leaves only the
    /// Repairers list.
    /// </summary>
    public void RemoveShip(ForegroundObject FGObject)
    {
        if (FGObject.ActionStatus == ActionStatus.Zombie)
		{
            return;
		}
        // This runs before the Normal-status check below, so non-Zombie units in any status still
        // leave Repairers. The same condition is checked again further down for Engineers, but
        // that check is only reached by Normal units.
        if (FGObject.UnitData.Immutable.EngineeringRange > 0 || FGObject.UnitData.Immutable.RepairsAllNearby)
        {
            this.Repairers.Remove(FGObject);
        }
        if (FGObject.ActionStatus != ActionStatus.Normal)
            return;

        // A starship is removed from both the attacked and the idle lists, without first checking
        // which one holds it.
        if (FGObject.UnitData.Immutable.IsStarship)
        {
            this.StarshipsAttacked.Remove(FGObject);
            this.StarshipsIdle.Remove(FGObject);
        }
        // At most one branch of this ship-type chain runs. Colony ships, transports and jumpships
        // all share the ColonyShips list.
        if (FGObject.UnitData.Immutable.ShipType == ShipType.Colony_Ship ||
            FGObject.UnitData.Immutable.ShipType == ShipType.Transport || FGObject.UnitData.Immutable.ShipType == ShipType.SpirecraftJumpship)
        {
            this.ColonyShips.Remove(FGObject);
        } 
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.Command_Station || FGObject.UnitData.Immutable.ShipType == ShipType.Command_Station_Core)
        {
            this.CommandStations.Remove(FGObject);
        }
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.BrokenGolem)
        {
            this.BrokenGolems.Remove(FGObject);
        }
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.Astro_Train)
        {
            this.AstroTrains.Remove(FGObject);
        }
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.FreeAgentMainShip)
        {
            this.Champions.Remove(FGObject);
        }

        // This switch uses LoadedNameType, not Type as the later switch does. Fabricator types and
        // their foldouts leave both SpaceDocks and Fabricators, while the needler turret
        // controller leaves only Fabricators.
        switch (FGObject.UnitData.Immutable.LoadedNameType)
        {
            case ForegroundObjectType.CoreArmorShipFabricator:
            case ForegroundObjectType.CoreArmorShipFabricatorFoldout:
            case ForegroundObjectType.BeamStarshipFabricator:
            case ForegroundObjectType.BeamStarshipFabricatorFoldout:
            case ForegroundObjectType.DecoyDroneFabricator:
            case ForegroundObjectType.DecoyDroneFabricatorFoldout:
                this.SpaceDocks.Remove(FGObject);
                this.Fabricators.Remove(FGObject);
                break;
            case ForegroundObjectType.CoreNeedlerTurretController:
                this.Fabricators.Remove(FGObject);
                break;
        }

        // A unit leaves CommandStationsHome if it is flagged as an AI home command station,
        // flagged as a mobile AI home command, or its type is OrbitalCommandStationHome.
        if (FGObject.UnitData.Immutable.IsAIHomeCommandStation || FGObject.UnitData.Immutable.IsMobileAIHomeCommand || FGObject.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
        {
			this.CommandStationsHome.Remove(FGObject);
		}

        // Some types appear in two lists and leave both here. For example, AdvancedResearchStation
        // leaves AdvancedResearchStations and ScienceLabs, and the advanced factory and
        // constructor types also leave SpaceDocks.
        switch (FGObject.UnitData.Immutable.Type)
        {
            case ForegroundObjectType.OrbitalCommandStationHomeCore:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                this.CommandStationCores.Remove(FGObject);
                break;
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.SpireArchive:
                this.ScienceLabs.Remove(FGObject);
                break;
            case ForegroundObjectType.SpaceDock:
            case ForegroundObjectType.MercenarySpaceDock:
            case ForegroundObjectType.StarshipConstructor:
            case ForegroundObjectType.MissileSilo:
            case ForegroundObjectType.FallenSpire_RefugeeOutpost:
            case ForegroundObjectType.FallenSpire_SpireShipyard:
            case ForegroundObjectType.FallenSpire_RefugeeOutpostFoldout:
            case ForegroundObjectType.FallenSpire_SpireShipyardFoldout:
                this.SpaceDocks.Remove(FGObject);
                break;
            case ForegroundObjectType.AdvancedResearchStation:
                this.AdvancedResearchStations.Remove(FGObject);
                this.ScienceLabs.Remove(FGObject);
                break;
            case ForegroundObjectType.AdvancedFactory:
            case ForegroundObjectType.AdvancedFactoryCore:
                this.AdvancedFactories.Remove(FGObject);
                this.SpaceDocks.Remove(FGObject);
                break;
            case ForegroundObjectType.AdvancedStarshipConstructor:
            case ForegroundObjectType.AdvancedStarshipConstructorFoldout:
                this.AdvancedStarshipConstructors.Remove(FGObject);
                this.SpaceDocks.Remove(FGObject);
                break;
            case ForegroundObjectType.DataCenter:
                this.DataCenters.Remove(FGObject);
                break;
            case ForegroundObjectType.MobileBuilder:
            case ForegroundObjectType.CleanupDrone:
            case ForegroundObjectType.RemainsRebuilderNonCloaked:
            case ForegroundObjectType.CleanupDroneNonCloaked:
            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout:
            case ForegroundObjectType.SpireMiningShip:
                this.MobileBuilders.Remove(FGObject);
                break;
            case ForegroundObjectType.CaptiveHumanSettlement:
                this.CaptiveSettlements.Remove(FGObject);
                break;
            case ForegroundObjectType.DistributionNode:
                this.DistributionNodes.Remove(FGObject);
                break;
            case ForegroundObjectType.AISuperTerminal:
                this.AISuperTerminals.Remove(FGObject);
                break;
            case ForegroundObjectType.AICoProcessor:
                this.AICoProcessors.Remove(FGObject);
                break;
            // Warp-gate variants are removed from ColonyShips as well as IntragalacticWarpGates,
            // so they leave both lists.
            case ForegroundObjectType.IntragalacticWarpGateSpaceDock:
            case ForegroundObjectType.IntragalacticWarpGateMercenarySpaceDock:
            case ForegroundObjectType.IntragalacticWarpGateFabricator:
            case ForegroundObjectType.IntragalacticWarpGateStarshipConstructor:
            case ForegroundObjectType.IntragalacticWarpGateAdvancedFactory:
            case ForegroundObjectType.IntragalacticWarpGateMissileSilo:
                this.IntragalacticWarpGates.Remove(FGObject);
                this.ColonyShips.Remove(FGObject);
                break;
            case ForegroundObjectType.ZenithReserveShipsI:
            case ForegroundObjectType.ZenithReserveShipsII:
            case ForegroundObjectType.ZenithReserveShipsIII:
            case ForegroundObjectType.ZenithReserveShipsIV:
            case ForegroundObjectType.ZenithReserveShipsV:
                this.ReserveCaches.Remove(FGObject);
                break;
            case ForegroundObjectType.AstroTrainStation:
                this.AstroTrainStations.Remove(FGObject);
                break;
            case ForegroundObjectType.AstroTrainStationNoAIP:
                this.AstroTrainStations.Remove(FGObject);
                break;
            // These types take the same path as default and leave no list in this switch.
            case ForegroundObjectType.HarvesterExoShieldRemains:
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorRemains:
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIRemains:
            case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIIRemains:
            case ForegroundObjectType.EMPMine:
            case ForegroundObjectType.EMPMineRemains:
            case ForegroundObjectType.AreaMine:
            case ForegroundObjectType.AreaMineRemains:
            case ForegroundObjectType.AISuperFortress:
                break;
            default:
                break;
        }

        // Scouts only holds units flagged IsScoutForListings. ScoutsAndMissiles also holds
        // launched missiles, so a scout leaves both lists.
        if (FGObject.UnitData.Immutable.IsScoutForListings)
            this.Scouts.Remove(FGObject);
        if (FGObject.UnitData.Immutable.IsScoutForListings || FGObject.UnitData.Immutable.ShipType == ShipType.Launched_Missile)
            this.ScoutsAndMissiles.Remove(FGObject);

        // The human-side lists are only touched for a non-AI player, and only for units whose
        // ActionStatus is not MinorFaction. Since the early return above lets only Normal units
        // reach this point, that second check is always true here.
        if (this.Type != PlayerType.AI)
        {
            if (FGObject.ActionStatus != ActionStatus.MinorFaction)
            {
                // Each producer list is chosen by whether the unit's current production value of
                // that kind is non-zero.
                if (FGObject.UnitData.FinalMetalProduction != 0)
                    this.HumanMetalProducers.Remove(FGObject);
                if (FGObject.UnitData.EffectiveKnowledgeProduction != 0)
                    this.HumanKnowledgeProducers.Remove(FGObject);
                if (FGObject.UnitData.EnergyProduction != 0)
                    this.HumanEnergyProducers.Remove(FGObject);

                if (FGObject.UnitData.Immutable.HackerType != HackerType.None)
                    this.HumanHackers.Remove(FGObject);
                if (FGObject.UnitData.Immutable.IsHeroShip)
                    this.HumanHeroShips.Remove(FGObject);

                switch (FGObject.UnitData.Immutable.Type)
                {
                    case ForegroundObjectType.ZenithPowerGenerator:
                    case ForegroundObjectType.EnergyCollector:
                    case ForegroundObjectType.MatterConverter:
                        this.HumanReactors.Remove(FGObject);
                        break;
                }

                // Build-queue units leave HumanBuildQueues only if they have a build queue and at
                // least one buy category.
                if (FGObject.UnitData.Immutable.HasBuildQueue && FGObject.UnitData.Immutable.BuyCategories.Length > 0)
                    this.HumanBuildQueues.Remove(FGObject);

                // Ten control groups are checked. A unit with a null ControlGroup is skipped
                // entirely. Otherwise each group whose flag is set for this unit has the unit
                // removed, if that group's list contains it.
                for (int index = 0; index < 10; ++index)
                {                    
                    if (FGObject.ControlGroup != null && FGObject.ControlGroup[index])
                    {
                        List<ForegroundObject> group = this.HumanControlGroups[index];
                        if (group.Contains(FGObject))
                            group.Remove(FGObject);
                    }
                }
                this.HumanAllShips.Remove(FGObject);
            }
        }

        if (FGObject.IsSelfBuilding) this.SelfBuilders.Remove(FGObject);

        if (FGObject.UnitData.Immutable.EngineeringRange > 0 || FGObject.UnitData.Immutable.RepairsAllNearby) this.Engineers.Remove(FGObject);

        // Units flagged as swallowed are skipped for the per-type and per-ship-type counts only.
        // Every Normal unit still decrements AllMyShipCount and its mark counter below.
        if (FGObject.HasFlag(ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed) == false)
        {
            --this.UnitTypeCounts[(int)FGObject.UnitData.Immutable.Type];
            --ShipTypeCounts[(int)FGObject.UnitData.Immutable.ShipType];
        }

        --AllMyShipCount;
        switch (FGObject.UnitData.Immutable.ShipLevel)
        {
            case 1: --this.MarkIShipCount; break;
            case 2: --this.MarkIIShipCount; break;
            case 3: --this.MarkIIIShipCount; break;
            case 4: --this.MarkIVShipCount; break;
            case 5: --this.MarkVShipCount; break;
        }
    }

    /// <summary>
    /// Picks the units on the locally shown planet that are selected, still have Health above zero,
    /// and either belong to the player the UI is showing or belong to a player whose type is
    /// Player. The command is sent with this player's Number.
    /// </summary>
    public void GiftingToCallback()
    {
        List<ForegroundObject> fgObjects = new List<ForegroundObject>();
        List<ForegroundObject> localNonSimUnits = Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
        foreach (ForegroundObject fgObject in localNonSimUnits)
        {
            if (fgObject.IsSelectedNonSim &&
                (fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) || fgObject.UnitData.Player.Type == PlayerType.Player) &&
                fgObject.Health > 0)
            {
                fgObjects.Add(fgObject);
            }
        }

        // With nothing to send, a "Buzz" interface sound plays and no command is requested.
        if (fgObjects.Count == 0) 
        {
            Game.Instance.PlaySound("Buzz", SoundType.Interface);
            return;
        }

        // The numbers are joined with commas and index counts them. For units 12, 40 and 57 the
        // text is "12,40,57" and index ends at 3.
        StringBuilder builder = new StringBuilder();
        int index = 0;
        foreach (ForegroundObject fgObject in fgObjects)
        {
            if (index > 0)
                builder.Append(",");
            builder.Append(fgObject.FGObjectNumber);
            index++;
        }

        if (index > 0) 
        {
            GameCommand command = GameCommand.Create(GameCommandType.GiveUnits, false);
            // The unit count is passed negated, so three units give -3, along with the
            // comma-joined numbers and this player's Number. The command goes through
            // RequestGameCommand rather than changing ownership directly.
            command.Fill(-index, builder.ToString(), this.Number, 0);
            Game.Instance.RequestGameCommand(command);
        }
        
    }

    #region AddStateString helpers
    /// <summary>
    /// A '|' separator is added only once Builder has grown past the length it had when
    /// CreateStateString started. This keeps the first field free of a leading pipe even when
    /// Builder already held text. Any prefix that is not exactly two characters throws.
    /// </summary>
    private void AddStateStringValueByStringBuilder(StringBuilder Builder, int StartingBuilderLength, string Prefix, StringBuilder Value)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new System.Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        Builder.Append(Value);
    }
    /// <summary>
    /// Same rules as the StringBuilder version above, but the value is written through its
    /// ToString.
    /// </summary>
    private void AddStateStringValue(StringBuilder Builder, int StartingBuilderLength, string Prefix, object Value)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new System.Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        Builder.Append(Value.ToString());
    }
    /// <summary>
    /// Values go after the prefix, joined by ':'. For example, prefix "16" with values 1200 and 4
    /// writes "161200:4". The prefix is still written when Values is empty.
    /// </summary>
    private void AddStateStringValues(StringBuilder Builder, int StartingBuilderLength, string Prefix, params object[] Values)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new System.Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);

        bool first = true;
        foreach (object value in Values)
        {
            if (first)
                first = false;
            else
                Builder.Append(":");
            Builder.Append(value.ToString());
        }
    }
    #endregion
    public void CreateStateString(StringBuilder Builder)
    {
        // startingBuilderLength is captured once and passed to every helper, so all of them judge
        // whether a '|' separator is needed against the same baseline.
        int startingBuilderLength = Builder.Length; //some state strings here don't start at zero

        // Field "00" is always written first. It begins with the literal 3, followed by number,
        // score, type as an int, name, color packed into an int, and team.
        this.AddStateStringValues(Builder, startingBuilderLength, "00",
            3,
            this.Number, this.Score, (int)this.Type, this.Name,
            ColorMath.SerializeToInt(this.Color), this.Team);

        // List fields such as 01, 03, 04, 05, 24 and 25 write each entry as its int value joined
        // by ':'. The whole field is omitted when its list is empty.
        StringBuilder sb = new StringBuilder();
        for (int index = 0; index < this.UnlockedTechTypes.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.UnlockedTechTypes[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "01", sb);

        // Only planets with positive knowledge are written, as index,value pairs joined by ':'.
        // For example, the array [0,5,0,7] writes "1,5:3,7", and an array with no positive entries
        // omits field "02".
        sb = new StringBuilder();
        for (int index = 0; index < this.KnowledgeFromPlanets.Length; ++index)
        {
            if (this.KnowledgeFromPlanets[index] > 0)
            {
                if (sb.Length > 0)
                    sb.Append(':');
                sb.Append(index);
                sb.Append(',');
                sb.Append(this.KnowledgeFromPlanets[index]);
            }
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "02", sb);

        sb = new StringBuilder();
        for (int index = 0; index < this.AIUnitCapturablePopulation.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.AIUnitCapturablePopulation[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "03", sb);

        sb = new StringBuilder();
        for (int index = 0; index < this.UnlockedBonusShipTypes.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.UnlockedBonusShipTypes[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "04", sb);

        sb = new StringBuilder();
        for (int index = 0; index < this.UnlockedCoreBonusTypes.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.UnlockedCoreBonusTypes[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "05", sb);

        // Field "06" is written only for AI players. It holds the raw difficulty value, the AI
        // types as ints joined by commas, and a literal 0. The commas sit inside one ':'-separated
        // value.
        if (this.Type == PlayerType.AI)
        {
            string data = "";
            for (int index = 0; index < this.AITypeData.AITypes.Count; ++index)
            {
                if (index != 0) data = data + ",";
                data += ((int)this.AITypeData.AITypes[index]).ToString();
            }
            this.AddStateStringValues(Builder, startingBuilderLength, "06",
                this.AIDifficulty.RawValue,
                data,
                0);
        }

        // Field "07" is omitted when the handicap is zero.
        if (this.HandicapInteger != 0)
            this.AddStateStringValue(Builder, startingBuilderLength, "07", this.HandicapInteger);

        // Field "08" is written for non-AI players only, with raw stored metal, stored knowledge
        // and a literal 0.
        if (this.Type != PlayerType.AI)
            this.AddStateStringValues(Builder, startingBuilderLength, "08",
                this.StoredMetal.RawValue,
                this.StoredKnowledge,
                0);

        // Field "09" is always written and starts with a literal 0.
        this.AddStateStringValues(Builder, startingBuilderLength, "09",
            0,
            this.ReinforcementCounter,
            this.AIProgressionLevelTotal,
            this.NegativeAIProgressionOffset,
            extraAIPFloor);

        // Field "11" is written for non-AI players only. Prefixes are not written in numeric
        // order: "10" comes last, and "27" is never written.
        if (this.Type != PlayerType.AI)
            this.AddStateStringValues(Builder, startingBuilderLength, "11",
              this.GalaxySettings.PauseAllConstructors,
              this.GalaxySettings.IsShipMovementGrouped,
              this.LastHomeCoreLevel,
              this.LastHomeCoreCreatedSecond);

        // Field "12" is always written with these eleven counters and game-second values, in this
        // order.
        this.AddStateStringValues(Builder, startingBuilderLength, "12",
            this.LastCrossPlanetGameSecond_FirstAIPlayerOnly,
            this.ResistanceFighterCounter,
            this.MarauderCounter,
            this.LastMiningGolemGameSecond,
            this.LastRebelColonyGameSecond,
            LastAutoAIProgressIncrementGameSecond,
            this.LastAIScrapWaveGameSecond,
            this.PreservationWardenCounter,
            this.RoamingEnclaveCounter,
            this.ChampionCounter,
            this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly);

        // The galaxy settings' own serialized text goes in as one value of field "13".
        this.AddStateStringValue(Builder, startingBuilderLength, "13", this.GalaxySettings.SerializeToString());

        // Field "14" writes each per-planet entry as key:settings, with entries separated by ';'.
        // It is omitted when there are no entries.
        sb = new StringBuilder();
        bool first = true;
        foreach (KeyValuePair<int, PlayerPlanetSettings> pair in this.PerPlanetSettings)
        {
            if (first)
                first = false;
            else
                sb.Append(';');
            sb.Append(pair.Key);
            sb.Append(':');
            pair.Value.SerializeToStringBuilder(sb);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "14", sb);

        AddStateStringValue(Builder, startingBuilderLength, "15", (int)this.HumanPlayerRole);

        this.AddStateStringValues(Builder, startingBuilderLength, "16",
            this.ExperiencePoints,
            this.ExperienceLevel);
        // The three hide flags and the lobby reservation flag are written in the text form that
        // Configuration.WriteBool produces.
        this.AddStateStringValues(Builder, startingBuilderLength, "17",
            Configuration.WriteBool(HideAITypeOnGalaxyStats),
            Configuration.WriteBool(HideAIDifficultyOnGalaxyStats),
            Configuration.WriteBool(HideHandicapOnGalaxyStats));
        AddStateStringValue(Builder, startingBuilderLength, "18", Configuration.WriteBool(SlotIsReservedInLobby));

        AddStateStringValue(Builder, startingBuilderLength, "19", this.SpentModuleUnlockPoints);
        AddStateStringValue(Builder, startingBuilderLength, "20", (int)this.CurrentlySelectedHeroUnitType);
        // The hero's last module loadout is built as ints joined by ':' in a
        // ZenmevelCharacterBuffer. It is written as field "21" only when that buffer is not empty.
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        for (int index = 0; index < this.LastChosenHeroUnitModuleLoadout.Count; ++index)
        {
            if (buffer.GetLength() > 0)
                buffer.Add(':');
            buffer.Add((int)this.LastChosenHeroUnitModuleLoadout[index]);
        }
        if (buffer.GetLength() > 0)
            this.AddStateStringValue(Builder, startingBuilderLength, "21", buffer.ToString());

        // Field "22" is written only when the stored shadow capacitor is above zero.
        if (this.StoredShadowCapacitor > 0)
            AddStateStringValue(Builder, startingBuilderLength, "22", this.StoredShadowCapacitor);

        // Field "23" writes each control group's settings, separated by ';', in array order. The
        // field is omitted only if the combined text is empty.
        sb = new StringBuilder();
        first = true;
        for (int index = 0; index < this.PerControlGroupSettings.Length; ++index)
        {
            if (first)
                first = false;
            else
                sb.Append(';');
            this.PerControlGroupSettings[index].SerializeToStringBuilder(sb);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "23", sb);

        sb = new StringBuilder();
        for (int index = 0; index < this.UnlockedSpecialTypes.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.UnlockedSpecialTypes[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "24", sb);

        sb = new StringBuilder();
        for (int index = 0; index < this.CorruptedBonusShipTypes.Count; ++index)
        {
            if (sb.Length > 0)
                sb.Append(':');
            sb.Append((int)this.CorruptedBonusShipTypes[index]);
        }
        if (sb.Length > 0)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "25", sb);

        // Field "26" holds the AI salvage amount and two game-second values. Field "28" holds raw
        // fixed-point values mixed with plain counters.
        this.AddStateStringValues(Builder, startingBuilderLength, "26",
            this.AISalvage,
            this.GameSecondOfLastTimeAISalvageIncreasedFromZero,
            this.GameSecondOfLastSalvageWave);

        this.AddStateStringValues(Builder, startingBuilderLength, "28",
            this.SurplusWaveStrengthDonatedFromReinforcements.RawValue,
            this.AccumulatedStrengthForNextWave.RawValue,
            this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave,
            this.WaitingBasedMultiplierForNextNormalWave.RawValue,
            this.CannotBuildWarheadFlaggedThingsUntil,
            this.SurplusCPAStrengthDonatedFromReinforcements.RawValue,
            this.TotalNormalWavesSentThusFar
        );

        // Field "29" is written only when AITypeData is non-null and sends mimic reprisals. Pairs
        // with a value of zero or less are skipped, and each kept pair is written as typeInt,count
        // joined by ':'.
        if (this.AITypeData != null && this.AITypeData.SendsMimicReprisals)
        {
            sb = new StringBuilder();
            for (int index = 0; index < this.MimeSalvagedTypes.GetPairCount(); ++index)
            {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.MimeSalvagedTypes.GetPairByIndex(index);
                if (pair.Value <= 0) continue;
                if (sb.Length > 0)
                    sb.Append(':');
                sb.Append((int)pair.Key)
                  .Append(",")
                  .Append(pair.Value);
            }
            if (sb.Length > 0)
                this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "29", sb);
        }

        // The stats field "10" is appended last, and only when Stats is non-null.
        if (Stats != null)
            this.AddStateStringValueByStringBuilder(Builder, startingBuilderLength, "10", Stats.GetCommaString()); //STATS
    }
}
