/*
 * Sorts a newly tracked unit into this player's lists and raises its counts. The unit's action
 * status decides how far it goes: Zombie units stop at once, non-Normal units reach only
 * Repairers, and Normal units go on through the ship-type chain, the two type switches, the Human*
 * lists for non-AI players, and the unit counts. Lists that two of these steps can both reach are
 * filled through AddOnce. The other lists use a plain Add, so AddShip should be called once per
 * unit; a second call lists the unit again and counts it twice.
 */
using System.Collections.Generic;

public partial class Player
{
    /// <summary>
    /// Enters a new unit of this player into the player's typed lists and counts. It is the
    /// counterpart of RemoveShip and uses the same conditions, so every list RemoveShip clears
    /// gets the unit here: Zombie units are not tracked at all, units of any other status but
    /// Normal are tracked as repairers only, and the Human* lists are kept for non-AI players
    /// and non-minor-faction units alone.
    /// </summary>
    public void AddShip(ForegroundObject FGObject)
    {
        if (FGObject.ActionStatus == ActionStatus.Zombie)
            return;
        // This test comes before the status check, so a repairing unit whose status is neither
        // Zombie nor Normal is still listed here. Engineers, further down, applies the same test
        // to Normal units only.
        if (FGObject.UnitData.Immutable.EngineeringRange > 0 || FGObject.UnitData.Immutable.RepairsAllNearby)
            this.Repairers.Add(FGObject);
        if (FGObject.ActionStatus != ActionStatus.Normal)
            return;

        // A new starship has not been attacked yet.
        if (FGObject.UnitData.Immutable.IsStarship)
            this.StarshipsIdle.Add(FGObject);
        // Only the first matching ship type in this chain is used. Colony ships, transports and
        // jumpships share ColonyShips, and that list can also be reached later by the warp gate
        // cases.
        if (FGObject.UnitData.Immutable.ShipType == ShipType.Colony_Ship ||
            FGObject.UnitData.Immutable.ShipType == ShipType.Transport || FGObject.UnitData.Immutable.ShipType == ShipType.SpirecraftJumpship)
            this.ColonyShips.Add(FGObject);
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.Command_Station || FGObject.UnitData.Immutable.ShipType == ShipType.Command_Station_Core)
            this.CommandStations.Add(FGObject);
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.BrokenGolem)
            this.BrokenGolems.Add(FGObject);
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.Astro_Train)
            this.AstroTrains.Add(FGObject);
        else if (FGObject.UnitData.Immutable.ShipType == ShipType.FreeAgentMainShip)
            this.Champions.Add(FGObject);

        // The loaded name type covers fabricators and their foldouts. These go into both
        // SpaceDocks and Fabricators, while the needler turret controller goes into Fabricators
        // alone.
        switch (FGObject.UnitData.Immutable.LoadedNameType)
        {
            case ForegroundObjectType.CoreArmorShipFabricator:
            case ForegroundObjectType.CoreArmorShipFabricatorFoldout:
            case ForegroundObjectType.BeamStarshipFabricator:
            case ForegroundObjectType.BeamStarshipFabricatorFoldout:
            case ForegroundObjectType.DecoyDroneFabricator:
            case ForegroundObjectType.DecoyDroneFabricatorFoldout:
                AddOnce(this.SpaceDocks, FGObject);
                AddOnce(this.Fabricators, FGObject);
                break;
            case ForegroundObjectType.CoreNeedlerTurretController:
                AddOnce(this.Fabricators, FGObject);
                break;
        }

        // Any one of the three markers is enough to list the unit as a home command station.
        if (FGObject.UnitData.Immutable.IsAIHomeCommandStation || FGObject.UnitData.Immutable.IsMobileAIHomeCommand || FGObject.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
            this.CommandStationsHome.Add(FGObject);

        // The two switches can name the same list for one unit (a docking fabricator, a warp gate
        // dock that is also a colony ship), so those lists are filled only once.
        switch (FGObject.UnitData.Immutable.Type)
        {
            case ForegroundObjectType.OrbitalCommandStationHomeCore:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                this.CommandStationCores.Add(FGObject);
                break;
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.SpireArchive:
                this.ScienceLabs.Add(FGObject);
                break;
            case ForegroundObjectType.SpaceDock:
            case ForegroundObjectType.MercenarySpaceDock:
            case ForegroundObjectType.StarshipConstructor:
            case ForegroundObjectType.MissileSilo:
            case ForegroundObjectType.FallenSpire_RefugeeOutpost:
            case ForegroundObjectType.FallenSpire_SpireShipyard:
            case ForegroundObjectType.FallenSpire_RefugeeOutpostFoldout:
            case ForegroundObjectType.FallenSpire_SpireShipyardFoldout:
                AddOnce(this.SpaceDocks, FGObject);
                break;
            // Each case in this switch is a single type, so adding to two lists here cannot list
            // the unit twice.
            case ForegroundObjectType.AdvancedResearchStation:
                this.AdvancedResearchStations.Add(FGObject);
                this.ScienceLabs.Add(FGObject);
                break;
            case ForegroundObjectType.AdvancedFactory:
            case ForegroundObjectType.AdvancedFactoryCore:
                this.AdvancedFactories.Add(FGObject);
                AddOnce(this.SpaceDocks, FGObject);
                break;
            case ForegroundObjectType.AdvancedStarshipConstructor:
            case ForegroundObjectType.AdvancedStarshipConstructorFoldout:
                this.AdvancedStarshipConstructors.Add(FGObject);
                AddOnce(this.SpaceDocks, FGObject);
                break;
            case ForegroundObjectType.DataCenter:
                this.DataCenters.Add(FGObject);
                break;
            case ForegroundObjectType.MobileBuilder:
            case ForegroundObjectType.CleanupDrone:
            case ForegroundObjectType.RemainsRebuilderNonCloaked:
            case ForegroundObjectType.CleanupDroneNonCloaked:
            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout:
            case ForegroundObjectType.SpireMiningShip:
                this.MobileBuilders.Add(FGObject);
                break;
            case ForegroundObjectType.CaptiveHumanSettlement:
                this.CaptiveSettlements.Add(FGObject);
                break;
            case ForegroundObjectType.DistributionNode:
                this.DistributionNodes.Add(FGObject);
                break;
            case ForegroundObjectType.AISuperTerminal:
                this.AISuperTerminals.Add(FGObject);
                break;
            case ForegroundObjectType.AICoProcessor:
                this.AICoProcessors.Add(FGObject);
                break;
            case ForegroundObjectType.IntragalacticWarpGateSpaceDock:
            case ForegroundObjectType.IntragalacticWarpGateMercenarySpaceDock:
            case ForegroundObjectType.IntragalacticWarpGateFabricator:
            case ForegroundObjectType.IntragalacticWarpGateStarshipConstructor:
            case ForegroundObjectType.IntragalacticWarpGateAdvancedFactory:
            case ForegroundObjectType.IntragalacticWarpGateMissileSilo:
                this.IntragalacticWarpGates.Add(FGObject);
                AddOnce(this.ColonyShips, FGObject);
                break;
            case ForegroundObjectType.ZenithReserveShipsI:
            case ForegroundObjectType.ZenithReserveShipsII:
            case ForegroundObjectType.ZenithReserveShipsIII:
            case ForegroundObjectType.ZenithReserveShipsIV:
            case ForegroundObjectType.ZenithReserveShipsV:
                this.ReserveCaches.Add(FGObject);
                break;
            case ForegroundObjectType.AstroTrainStation:
            case ForegroundObjectType.AstroTrainStationNoAIP:
                this.AstroTrainStations.Add(FGObject);
                break;
        }

        // Scouts are listed in both Scouts and ScoutsAndMissiles; launched missiles go only into
        // the second list.
        if (FGObject.UnitData.Immutable.IsScoutForListings)
            this.Scouts.Add(FGObject);
        if (FGObject.UnitData.Immutable.IsScoutForListings || FGObject.UnitData.Immutable.ShipType == ShipType.Launched_Missile)
            this.ScoutsAndMissiles.Add(FGObject);

        // Every test below reads the unit's values as they are when it is added. A production
        // value of zero keeps the unit out of that producer list, whether the value is positive or
        // negative.
        if (this.Type != PlayerType.AI && FGObject.ActionStatus != ActionStatus.MinorFaction)
        {
            // Producer lists follow the production values the unit has now; RemoveShip tests the
            // same values.
            if (FGObject.UnitData.FinalMetalProduction != 0)
                this.HumanMetalProducers.Add(FGObject);
            if (FGObject.UnitData.EffectiveKnowledgeProduction != 0)
                this.HumanKnowledgeProducers.Add(FGObject);
            if (FGObject.UnitData.EnergyProduction != 0)
                this.HumanEnergyProducers.Add(FGObject);

            if (FGObject.UnitData.Immutable.HackerType != HackerType.None)
                this.HumanHackers.Add(FGObject);
            if (FGObject.UnitData.Immutable.IsHeroShip)
                this.HumanHeroShips.Add(FGObject);

            // The three reactor types are grouped into one list by type, not by the energy they
            // produce.
            switch (FGObject.UnitData.Immutable.Type)
            {
                case ForegroundObjectType.ZenithPowerGenerator:
                case ForegroundObjectType.EnergyCollector:
                case ForegroundObjectType.MatterConverter:
                    this.HumanReactors.Add(FGObject);
                    break;
            }

            // A unit with a build queue but an empty BuyCategories array is left out, so this list
            // only holds queues that have something to buy.
            if (FGObject.UnitData.Immutable.HasBuildQueue && FGObject.UnitData.Immutable.BuyCategories.Length > 0)
                this.HumanBuildQueues.Add(FGObject);

            // Control groups are joined through the unit's ControlGroup flags, which add it to
            // HumanControlGroups themselves.
            this.HumanAllShips.Add(FGObject);
        }

        // Self-building units are tracked whether or not the player is AI. AddOnce keeps this list
        // free of repeats.
        if (FGObject.IsSelfBuilding)
            AddOnce(this.SelfBuilders, FGObject);

        if (FGObject.UnitData.Immutable.EngineeringRange > 0 || FGObject.UnitData.Immutable.RepairsAllNearby)
            this.Engineers.Add(FGObject);

        // A unit carrying the swallowed flag is kept out of the per-type arrays but still raises
        // AllMyShipCount. For example, a swallowed scout adds one to AllMyShipCount and nothing to
        // its slot in UnitTypeCounts. Each array is indexed by the enum value cast to int, so it
        // must be large enough for every value.
        if (FGObject.HasFlag(ForegroundObjectFlags.IsCurrentlyNotCountingForUnitCountsDueToSwallowed) == false)
        {
            ++this.UnitTypeCounts[(int)FGObject.UnitData.Immutable.Type];
            ++this.ShipTypeCounts[(int)FGObject.UnitData.Immutable.ShipType];
        }

        ++this.AllMyShipCount;
        // Only ship levels 1 through 5 have a counter. A unit of any other level is counted in
        // AllMyShipCount alone.
        switch (FGObject.UnitData.Immutable.ShipLevel)
        {
            case 1: ++this.MarkIShipCount; break;
            case 2: ++this.MarkIIShipCount; break;
            case 3: ++this.MarkIIIShipCount; break;
            case 4: ++this.MarkIVShipCount; break;
            case 5: ++this.MarkVShipCount; break;
        }
    }

    /// <summary>
    /// Adds the unit only when Contains does not already find it in the list, so a unit reached by
    /// two cases is held once. The check scans the whole list, so the cost grows with the list's
    /// length.
    /// </summary>
    private static void AddOnce(List<ForegroundObject> List, ForegroundObject FGObject)
    {
        if (!List.Contains(FGObject))
            List.Add(FGObject);
    }
}
