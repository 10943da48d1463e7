/*
 * Derives every value of a unit type from its enum name alone. InitializeType strips the II..V
 * suffix with GetFamilyName, resolves irregular names through irregularMarkTypes, and fixes the
 * mark, with the core and hero rules overriding it. GetFamily then sorts the name into an
 * InitializeTypeFamily, and the first of its tests to match wins. GetShipTypeForName,
 * GetFleetShipType and GetStructureShipType choose the ShipType, a switch on the family sets base
 * stats scaled by the mark, and substring tests then add flags, minor-faction scaling, hardpoints,
 * capture rules, economy, tech lists and, through InitializeAbilitiesFromName, abilities and build
 * lists. Order matters: ShipType is set before the Golem case and GetHullTypeForFamily read it,
 * and IsFoldout is set before InitializeAbilitiesFromName checks it.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// The broad families of unit types; each one has its own base values, which the mark then
    /// scales (higher marks stronger and dearer).
    /// </summary>
    private enum InitializeTypeFamily
    {
        /// <summary>
        /// Each member name doubles as a galaxy-view icon name through GetFarZoomIconName, so
        /// renaming a member changes which icon file is loaded for every type in that family.
        /// </summary>
        FleetShip,
        Starship,
        Turret,
        GuardPost,
        CommandStation,
        ForceField,
        HeavyDefense,
        Guardian,
        Golem,
        Spirecraft,
        /// <summary>
        /// Besides names containing Module, GetFamily puts every SpireCapitalShip name and every
        /// SpireCity name except the hubs in this family, so they get module stats and the
        /// ShipModule class.
        /// </summary>
        Module,
        Mine,
        Warhead,
        AstroTrain,
        Structure,
        MobileSupport,
        Remains,
        Scenery,
    }

    /// <summary>
    /// Fleet and starship family names that do not spell their ShipType; every other family name
    /// (without a "Core" or "AI" prefix and without its mark) is tried as a ShipType name first.
    /// </summary>
    private static readonly Dictionary<string, ShipType> shipTypeByFamilyName = new Dictionary<string, ShipType> {
        { "MissileShip", ShipType.Cruiser }, { "AntiArmorShip", ShipType.Anti_Armor }, { "ArmorShip", ShipType.Armored },
        { "AutocannonMinipod", ShipType.Autocannon }, { "BulletproofFighter", ShipType.Bulletproof }, { "DeflectorDrone", ShipType.Deflector },
        { "ElectricShuttle", ShipType.Electric_Shuttle }, { "EyeBot", ShipType.Eye_Bot }, { "LazerGatling", ShipType.Lazer_Gatling },
        { "MunitionsBooster", ShipType.Munitions }, { "SpacePlane", ShipType.Plane }, { "SpaceTank", ShipType.Tank },
        { "TeleportBattleStation", ShipType.Teleport_Station }, { "TeleportRaider", ShipType.Teleport_Raider }, { "VampireClaw", ShipType.Vampire },
        { "VorticularCutlass", ShipType.Cutlass }, { "ShieldBearer", ShipType.Shield }, { "ScoutStarship", ShipType.Scout_Starship },
        { "BomberStarship", ShipType.Bomber_Starship }, { "RaidStarship", ShipType.Raid_Starship }, { "LeechStarship", ShipType.Leech_Starship },
        { "CloakerStarship", ShipType.Cloaker_Starship }, { "Flagship", ShipType.Fleet_Starship }, { "LeadershipStarship", ShipType.Fleet_Starship },
        { "NeinzulEnclaveStarship", ShipType.EnclaveStarship }, { "RiotControlStarship", ShipType.RiotStarship }, { "BeamStarship", ShipType.ExperimentalStarship },
        { "LightStarship", ShipType.Fleet_Starship }, { "WarbirdStarship", ShipType.Alien_Starship }, { "ZenithStarshipI", ShipType.ZenithStarship },
        { "SpireStarshipI", ShipType.SpireStarship }, { "RiotControlStarshipI", ShipType.RiotStarship }, { "CoreStarship", ShipType.Fleet_Starship },
        { "ResistanceFighterBomber", ShipType.ResistanceFighter }, { "ResistanceFrigate", ShipType.ResistanceFighter }, { "MarauderDaggerFrigate", ShipType.Marauder },
        { "MicroParasite", ShipType.Parasite }, { "SpireHeavyBeamFrigate", ShipType.SpireFrigate }, { "FreeAgentBasicCommandShip", ShipType.FreeAgentMainShip },
        { "DarkSpireWraith", ShipType.DarkSpireCombatShip }, { "MRUDarkSpireWraith", ShipType.DarkSpireCombatShip }, { "DarkSpireVengeanceSpawner", ShipType.VengeanceSpawner },
        { "NebulaFleeingPlayerAllyRoamingEnclave", ShipType.EnclaveStarship }, { "NeinzulRoamingEnclaveAIAlly", ShipType.EnclaveStarship },
        { "NeinzulRoamingEnclaveEnemyToAll", ShipType.EnclaveStarship }, { "NeinzulRoamingEnclaveHumanAlly", ShipType.EnclaveStarship },
        { "CoreTurretController", ShipType.CoreTurretController },
        { "Turret", ShipType.Basic_Turret }, { "LaserTurret", ShipType.Laser_Turret }, { "LazerTurret", ShipType.Laser_Turret },
        { "MissileTurret", ShipType.Missile_Turret }, { "MLRSTurret", ShipType.MLRS_Turret }, { "LightningTurret", ShipType.Lightning_Turret },
        { "SniperTurret", ShipType.Sniper_Turret }, { "SpiderTurret", ShipType.Turret_All }, { "GravitationalTurret", ShipType.Grav_Turret },
        { "FlakTurret", ShipType.Flak_Turret }, { "TractorBeamTurret", ShipType.Tractor_Beam }, { "CounterMissileTurret", ShipType.Counter_Turret },
        { "CounterNegativeEnergyTurret", ShipType.Counter_Turret }, { "CounterSniperTurret", ShipType.Counter_Turret }, { "Destroyer", ShipType.Fleet_Starship },
        { "Dreadnaught1", ShipType.Dreadnought },
    };

    /// <summary>
    /// Types whose name does not carry their mark, with their mark and the mark I type of their
    /// family (the order the buy lists give them in): core ships are mark V of their fleet family,
    /// and a few families name some marks differently.
    /// </summary>
    private static readonly Dictionary<ForegroundObjectType, KeyValuePair<int, ForegroundObjectType>> irregularMarkTypes = new Dictionary<ForegroundObjectType, KeyValuePair<int, ForegroundObjectType>> {
        { ForegroundObjectType.AntiStarshipArachnid, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Spider) },
        { ForegroundObjectType.ArmoredScout, new KeyValuePair<int, ForegroundObjectType>(2, ForegroundObjectType.ScoutDrone) },
        { ForegroundObjectType.BeamStarship, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.BeamStarship) },
        { ForegroundObjectType.CoreAcidSprayer, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.AcidSprayer) },
        { ForegroundObjectType.CoreAntiArmorShip, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.AntiArmorShip) },
        { ForegroundObjectType.CoreArmorShip, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ArmorShip) },
        { ForegroundObjectType.CoreAstroPlane, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpacePlane) },
        { ForegroundObjectType.CoreAutocannonMinipod, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.AutocannonMinipod) },
        { ForegroundObjectType.CoreBattleCruiser, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.MissileShip) },
        { ForegroundObjectType.CoreBomber, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Bomber) },
        { ForegroundObjectType.CoreBulletproofFighter, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.BulletproofFighter) },
        { ForegroundObjectType.CoreDeflectorDrone, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.DeflectorDrone) },
        { ForegroundObjectType.CoreDemonHand, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.VampireClaw) },
        { ForegroundObjectType.CoreDrone, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.LazerGatling) },
        { ForegroundObjectType.CoreElectricShuttle, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ElectricShuttle) },
        { ForegroundObjectType.CoreEtherJet, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.EtherJet) },
        { ForegroundObjectType.CoreEyeBot, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.EyeBot) },
        { ForegroundObjectType.CoreFighter, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Fighter) },
        { ForegroundObjectType.CoreGrenadeLauncher, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.GrenadeLauncher) },
        { ForegroundObjectType.CoreImpulseReactionEmitter, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ImpulseReactionEmitter) },
        { ForegroundObjectType.CoreInfiltrator, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Infiltrator) },
        { ForegroundObjectType.CoreLeech, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Parasite) },
        { ForegroundObjectType.CoreLightningTorpedoFrigate, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.LightningTorpedoFrigate) },
        { ForegroundObjectType.CoreMLRS, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.MLRS) },
        { ForegroundObjectType.CoreMicroFighter, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.MicroFighter) },
        { ForegroundObjectType.CoreMunitionsBooster, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.MunitionsBooster) },
        { ForegroundObjectType.CoreNeinzulCombatCarrier, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.NeinzulCombatCarrier) },
        { ForegroundObjectType.CoreNeinzulRailpod, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.NeinzulRailpod) },
        { ForegroundObjectType.CoreNeinzulScapegoat, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.NeinzulScapegoat) },
        { ForegroundObjectType.CorePredator, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Raptor) },
        { ForegroundObjectType.CoreProtectorStarship, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ProtectorStarship) },
        { ForegroundObjectType.CoreRaider, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Raider) },
        { ForegroundObjectType.CoreSaboteur, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Saboteur) },
        { ForegroundObjectType.CoreSentinelFrigate, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SentinelFrigate) },
        { ForegroundObjectType.CoreShieldBearer, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ShieldBearer) },
        { ForegroundObjectType.CoreShieldBooster, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ShieldBooster) },
        { ForegroundObjectType.CoreSniper, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Sniper) },
        { ForegroundObjectType.CoreSpaceTank, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpaceTank) },
        { ForegroundObjectType.CoreSpireArmorRotter, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireArmorRotter) },
        { ForegroundObjectType.CoreSpireBladeSpawner, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireBladeSpawner) },
        { ForegroundObjectType.CoreSpireCorvette, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireCorvette) },
        { ForegroundObjectType.CoreSpireGravityDrain, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireGravityDrain) },
        { ForegroundObjectType.CoreSpireGravityRipper, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireGravityRipper) },
        { ForegroundObjectType.CoreSpireMaw, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireMaw) },
        { ForegroundObjectType.CoreSpireMiniRam, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireMiniRam) },
        { ForegroundObjectType.CoreSpireRailcluster, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireRailcluster) },
        { ForegroundObjectType.CoreSpireStealthBattleship, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireStealthBattleship) },
        { ForegroundObjectType.CoreSpireTeleportingLeech, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireTeleportingLeech) },
        { ForegroundObjectType.CoreSpireTractorPlatform, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpireTractorPlatform) },
        { ForegroundObjectType.CoreTackleDroneLauncher, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.TackleDroneLauncher) },
        { ForegroundObjectType.CoreTeleportBattleStation, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.TeleportBattleStation) },
        { ForegroundObjectType.CoreTeleportRaider, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.TeleportRaider) },
        { ForegroundObjectType.CoreVorticularCutlass, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.VorticularCutlass) },
        { ForegroundObjectType.CoreYounglingCommando, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingCommando) },
        { ForegroundObjectType.CoreYounglingFirefly, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingFirefly) },
        { ForegroundObjectType.CoreYounglingNanoswarm, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingNanoswarm) },
        { ForegroundObjectType.CoreYounglingShrike, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingShrike) },
        { ForegroundObjectType.CoreYounglingTiger, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingTiger) },
        { ForegroundObjectType.CoreYounglingVulture, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingVulture) },
        { ForegroundObjectType.CoreYounglingWeasel, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.YounglingWeasel) },
        { ForegroundObjectType.CoreZenithAutoBomb, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithAutoBomb) },
        { ForegroundObjectType.CoreZenithBeamFrigate, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithBeamFrigate) },
        { ForegroundObjectType.CoreZenithBombardment, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithBombardment) },
        { ForegroundObjectType.CoreZenithChameleon, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithChameleon) },
        { ForegroundObjectType.CoreZenithDevestator, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithDevestator) },
        { ForegroundObjectType.CoreZenithElectricBomber, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithElectricBomber) },
        { ForegroundObjectType.CoreZenithHydra, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithHydra) },
        { ForegroundObjectType.CoreZenithMedicFrigate, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithMedicFrigate) },
        { ForegroundObjectType.CoreZenithMirror, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithMirror) },
        { ForegroundObjectType.CoreZenithParalyzer, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithParalyzer) },
        { ForegroundObjectType.CoreZenithPolarizer, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithPolarizer) },
        { ForegroundObjectType.CoreZenithReprocessor, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithReprocessor) },
        { ForegroundObjectType.CoreZenithSiegeEngine, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithSiegeEngine) },
        { ForegroundObjectType.CoreZenithViralShredder, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ZenithViralShredder) },
        { ForegroundObjectType.Cruiser, new KeyValuePair<int, ForegroundObjectType>(3, ForegroundObjectType.MissileShip) },
        { ForegroundObjectType.DecoyDrone, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.DecoyDrone) },
        { ForegroundObjectType.ExperimentalEngineer, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.ExperimentalEngineer) },
        { ForegroundObjectType.Flagship, new KeyValuePair<int, ForegroundObjectType>(2, ForegroundObjectType.LightStarship) },
        { ForegroundObjectType.MicroParasite, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.MicroParasite) },
        { ForegroundObjectType.SpeedBooster, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.SpeedBooster) },
        { ForegroundObjectType.SpireStarship, new KeyValuePair<int, ForegroundObjectType>(3, ForegroundObjectType.SpireStarshipI) },
        { ForegroundObjectType.StealthScout, new KeyValuePair<int, ForegroundObjectType>(3, ForegroundObjectType.ScoutDrone) },
        { ForegroundObjectType.TachyonScout, new KeyValuePair<int, ForegroundObjectType>(4, ForegroundObjectType.ScoutDrone) },
        { ForegroundObjectType.Translocator, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.Translocator) },
        { ForegroundObjectType.WarbirdStarship, new KeyValuePair<int, ForegroundObjectType>(5, ForegroundObjectType.WarbirdStarship) },
        { ForegroundObjectType.ZinthStarship, new KeyValuePair<int, ForegroundObjectType>(3, ForegroundObjectType.ZenithStarshipI) },
        { ForegroundObjectType.ArmoredMissile, new KeyValuePair<int, ForegroundObjectType>(3, ForegroundObjectType.ArmoredMissileI) },
        { ForegroundObjectType.LightningMissile, new KeyValuePair<int, ForegroundObjectType>(2, ForegroundObjectType.LightningWarheadI) },
    };

    /// <summary>
    /// Sets this type's own values. Names decide the family, the ShipType and the expansion; the
    /// mark comes from the name's II..V suffix, and the family's base values are scaled by it. A
    /// family's bare name that only exists beside its "...I" mark is a description anchor and is
    /// left uninitialized.
    /// </summary>
    private void InitializeType()
    {
        // Cost, health and attack helpers round to the roundest of these that is close enough,
        // trying the roundest first.
        if (RoundingNumbersToTry == null)
            RoundingNumbersToTry = new int[] { 1000000, 500000, 250000, 100000, 50000, 25000, 10000, 5000, 2500, 1000, 500, 250, 100, 50, 25, 10, 5, 2, 1 };
        // One flag per target type, filled in by CalculateUnhittableTypes once every type exists.
        UnhittableTypes = new bool[(int)ForegroundObjectType.Count];
        // The ability and immunity texts are built on first use; "N" marks them as not built yet.
        abilities = "N";
        immunities = "N";
        // All classification below keys on the enum member's name. The tables and flags assigned
        // above come before the anchor return, so a description anchor still has them but never
        // reaches the IsInitialized assignment at the end.
        string name = Type.ToString();
        string family = GetFamilyName(name);
        // A bare family name beside its "...I" mark only names the family's texts; it is not a unit.
        if (family == name && !name.EndsWith("I") && Enum.IsDefined(typeof(ForegroundObjectType), name + "I") && !irregularMarkTypes.ContainsKey(Type))
            return;

        // Irregular names take their family (and so their class) from their mark I type.
        string classifyName = name;
        KeyValuePair<int, ForegroundObjectType> irregular;
        if (irregularMarkTypes.TryGetValue(Type, out irregular))
        {
            // The irregular mark replaces any suffix mark; the core and hero rules below may still
            // override it.
            ShipLevel = irregular.Key;
            classifyName = irregular.Value.ToString();
        }
        else if (family != name)
            SetShipLevelAndLoadedDescriptionTypeFromTypeString();
        else
            ShipLevel = 1;

        // Core names are mark V whatever their suffix or irregular entry said. This test also
        // catches names that merely contain HomeCore or start with AICore, which are not in the
        // irregular table.
        bool isCore = name.StartsWith("Core") || name.Contains("HomeCore") || name.StartsWith("AICore");
        if (isCore)
            ShipLevel = 5;
        // This runs after the core rule, so a hero hull's class mark beats both the suffix mark
        // and the core override. A result of zero leaves ShipLevel as it is.
        int heroClassMark = GetHeroClassMark(name);
        if (heroClassMark > 0)
            ShipLevel = heroClassMark;
        InitializeTypeFamily kind = GetFamily(classifyName);
        ShipType = GetShipTypeForName(classifyName, GetFamilyName(classifyName), kind);
        AssociatedExpansion = GetExpansionForName(name);
        // The three triangle classes are reset to no expansion even when a word in their own name
        // matched one.
        if (ShipType == ShipType.Fighter || ShipType == ShipType.Bomber || ShipType == ShipType.Cruiser)
            AssociatedExpansion = Expansion.None;

        // Local copy of the mark used for scaling. The Module case refreshes it from ShipLevel,
        // and the refreshed value also feeds the tractor, tachyon, engineering and ability rules
        // after the switch.
        int mark = ShipLevel;
        // These are defaults that any family may override. LoneUnitRadius is also the distance
        // MovePlayerUnit uses for boarding (the transport's radius) and for entering a wormhole
        // (the unit's own radius).
        LoneUnitRadius = 20;
        BaseAttackRechargeSeconds = 2;
        // Chosen from the type's own name, not from the classification name; GetShotTypeForName
        // decides which word wins when a name holds several.
        ShotType = GetShotTypeForName(name);
        switch (kind)
        {
            case InitializeTypeFamily.FleetShip:
                // Fleet ships take their numbers from a whole ship cap, so a cap's worth of any
                // fleet class is of like value.
                BaseShipCap = isCore ? 8 : NewStandardShipCap / 2;
                // Core fleet ships get a cap of 8 and smaller whole-cap budgets than other fleet
                // ships: 4,000,000 health against 8,000,000, 200,000 DPS against 400,000, and
                // 8,000 energy against 19,200. Other fleet ships take half the standard cap,
                // rounded down by integer division.
                UsingCapHealthBalanceComputation = true;
                BaseMoveSpeed = 300;
                // Snipers reach 12,000 instead of 3,000. The test reads the type's own name, so an
                // irregular type named Sniper-something still qualifies.
                AttackRange = 3000 + (name.Contains("Sniper") ? 9000 : 0);
                SetBaseHealthByMkICapHealth(isCore ? 4000000 : 8000000);
                SetBaseAttackPowerByMkICapDPS(isCore ? 200000 : 400000);
                SetMetalCostFromMkICapCosts(isCore ? 20000 : 400000, isCore ? 10000 : 200000);
                SetEnergyCostFromCapCosts(isCore ? 8000 : 19200);
                // Armor is the only fleet value scaled directly by the mark here: 100 per mark, so
                // a mark V core ship has 500.
                BaseArmorRating = 100 * mark;
                EventAttackTier = mark <= 1 ? EventAttackTier.Corvette : mark == 2 ? EventAttackTier.Frigate : mark == 3 ? EventAttackTier.Destroyer : mark == 4 ? EventAttackTier.Cruiser : EventAttackTier.Battleship;
                EventAttackSubTier = EventAttackSubTier.Medium;
                CanGuard = true;
                break;
            case InitializeTypeFamily.Starship:
                BaseShipCap = isCore ? 2 : 5;
                BaseMoveSpeed = 200;
                AttackRange = 6000;
                BaseMaxHealth = 5000000 * mark;
                BaseAttackPower = 50000 * mark;
                BaseArmorRating = 500 * mark;
                SetMetalCost(20000, 10000, mark);
                BaseEnergyUse = 2000 * mark;
                LoneUnitRadius = 60;
                EventAttackTier = mark <= 2 ? EventAttackTier.Battleship : EventAttackTier.Dreadnought;
                EventAttackSubTier = EventAttackSubTier.Heavy;
                break;
            // Turrets take a quarter of the standard cap, rounded down, and like fleet ships are
            // costed from whole-cap budgets. Sniper names reach 20,000.
            case InitializeTypeFamily.Turret:
                BaseShipCap = NewStandardShipCap / 4;
                AttackRange = name.Contains("Sniper") ? 20000 : 6000;
                SetBaseHealthByMkICapHealth(4800000);
                SetBaseAttackPowerByMkICapDPS(400000);
                SetMetalCostFromMkICapCosts(240000, 120000);
                SetEnergyCostFromCapCosts(24000);
                BaseArmorRating = 200 * mark;
                LoneUnitRadius = 20;
                Helper_SetMainCombatTurretStuff();
                break;
            // Guard posts get no cost here and stay off the ship cap, and names containing Passive
            // deal no damage. A mark III post has 30,000,000 health and 3,000 armor.
            case InitializeTypeFamily.GuardPost:
                BaseMaxHealth = 10000000 * mark;
                BaseAttackPower = name.Contains("Passive") ? 0 : 20000 * mark;
                AttackRange = 8000;
                BaseArmorRating = 1000 * mark;
                LoneUnitRadius = 80;
                UsesShipCap = false;
                break;
            // Command stations produce 40,000 energy per mark, so a mark II station yields 80,000.
            // Core stations produce none, and no command station uses energy.
            case InitializeTypeFamily.CommandStation:
                BaseMaxHealth = 40000000 * mark;
                BaseAttackPower = 30000 * mark;
                AttackRange = 8000;
                BaseArmorRating = 1500 * mark;
                BaseEnergyProduction = isCore ? 0 : 40000 * mark;
                SetMetalCost(4000, 2000, mark);
                BaseEnergyUse = 0;
                LoneUnitRadius = 120;
                UsesShipCap = false;
                break;
            // Force field radius grows 500 per mark from 2,000, so a mark III field reaches 3,500.
            case InitializeTypeFamily.ForceField:
                BaseMaxHealth = 20000000 * mark;
                BaseAttackPower = 0;
                CreatesForceField = true;
                MaxForceFieldRadius = 2000 + 500 * mark;
                SetMetalCost(8000, 4000, mark);
                BaseEnergyUse = 2000 * mark;
                LoneUnitRadius = 80;
                UsesShipCap = false;
                break;
            // Heavy defenses reach 9,000, or 15,000 when the type's own name contains the
            // case-sensitive word Ion.
            case InitializeTypeFamily.HeavyDefense:
                BaseMaxHealth = 30000000 * mark;
                BaseAttackPower = 40000 * mark;
                AttackRange = name.Contains("Ion") ? 15000 : 9000;
                BaseArmorRating = 2000 * mark;
                SetMetalCost(10000, 5000, mark);
                BaseEnergyUse = 4000 * mark;
                LoneUnitRadius = 120;
                UsesShipCap = false;
                break;
            // Guardians move at 120 and are not costed here. A mark II guardian has 12,000,000
            // health and 60,000 attack.
            case InitializeTypeFamily.Guardian:
                BaseMoveSpeed = 120;
                BaseMaxHealth = 6000000 * mark;
                BaseAttackPower = 30000 * mark;
                AttackRange = 7000;
                BaseArmorRating = 800 * mark;
                LoneUnitRadius = 60;
                UsesShipCap = false;
                EventAttackTier = EventAttackTier.Mauler;
                EventAttackSubTier = EventAttackSubTier.Light;
                break;
            // This relies on ShipType already having been set during classification: a golem whose
            // name contains Broken has the BrokenGolem class, so it neither moves nor attacks.
            // Golem values ignore the mark, and the cost is always computed at mark I.
            case InitializeTypeFamily.Golem:
                BaseMoveSpeed = ShipType == ShipType.BrokenGolem ? 0 : 60;
                BaseMaxHealth = 500000000;
                BaseAttackPower = ShipType == ShipType.BrokenGolem ? 0 : 500000;
                AttackRange = 9000;
                BaseArmorRating = 5000;
                SetMetalCost(100000, 50000, 1);
                BaseEnergyUse = 0;
                LoneUnitRadius = 120;
                UsesShipCap = false;
                EventAttackTier = EventAttackTier.Planetoid;
                EventAttackSubTier = EventAttackSubTier.Heavy;
                break;
            // Spirecraft scale with the mark like starships but harder: mark II has 100,000,000
            // health and 400,000 attack.
            case InitializeTypeFamily.Spirecraft:
                BaseMoveSpeed = 160;
                BaseMaxHealth = 50000000 * mark;
                BaseAttackPower = 200000 * mark;
                AttackRange = 7000;
                BaseArmorRating = 3000 * mark;
                SetMetalCost(40000, 20000, mark);
                BaseEnergyUse = 0;
                LoneUnitRadius = 80;
                UsesShipCap = false;
                break;
            // Hero and fortress modules are names that start with Hero or Fortress and contain
            // Module; they take their mark and costs from InitializeHeroOrFortressModule. Every
            // other module uses its suffix mark here.
            case InitializeTypeFamily.Module:
                if ((name.StartsWith("Hero") || name.StartsWith("Fortress")) && name.Contains("Module"))
                    InitializeHeroOrFortressModule(name);
                else
                {
                    ModuleTechLevel = mark;
                    BaseMaxHealth = 1000000 * mark;
                    SetMetalCost(2000, 1000, mark);
                    BaseEnergyUse = 200 * mark;
                    IsStackedOnPriorBuyEntry = mark > 1;
                }
                // ShipLevel is re-read after the branch, so a mark set through the hero or
                // fortress helper drives the attack and shield radius here and the rules that
                // follow the switch.
                mark = ShipLevel;
                // Shield, forcefield, construction and colonizer modules deal no damage; every
                // other module deals 20,000 per mark.
                BaseAttackPower = name.Contains("Shield") || name.Contains("Forcefield") || name.Contains("Construction") || name.Contains("Colonizer") ? 0 : 20000 * mark;
                AttackRange = 6000;
                // Shield modules project a small field of 600 plus 100 per mark, so 900 at mark
                // III.
                if (name.Contains("Forcefield") || name.Contains("ShieldModule") || name.Contains("ShieldGenerator"))
                {
                    CreatesForceField = true;
                    MaxForceFieldRadius = 600 + 100 * mark;
                }
                // Only names starting with Corvette get a special module size; HeavyBeam and
                // PlasmaSiege ones count as large.
                if (name.StartsWith("Corvette"))
                    SpecialModuleType = name.Contains("HeavyBeam") || name.Contains("PlasmaSiege") ? SpecialModuleType.CorvetteLarge : SpecialModuleType.CorvetteSmall;
                break;
            // Mines are not scaled by the mark, and they hurt through MineDamage instead of attack
            // power.
            case InitializeTypeFamily.Mine:
                BaseMaxHealth = 100000;
                BaseAttackPower = 0;
                MineDamage = 500000;
                SetMetalCost(500, 250, 1);
                BaseEnergyUse = 50;
                LoneUnitRadius = 10;
                break;
            // Nuclear warheads get an explosion level equal to the mark, and EMP warheads 30
            // seconds per mark (60 at mark II). Warheads whose names have neither word get neither
            // effect.
            case InitializeTypeFamily.Warhead:
                BaseMoveSpeed = 400;
                BaseMaxHealth = 2000000 * mark;
                BaseAttackPower = 0;
                NuclearExplosionLevelOnDeath = name.Contains("Nuclear") ? mark : 0;
                EMPSecondsOnDeath = name.Contains("EMP") ? 30 * mark : 0;
                SetMetalCost(50000, 25000, mark);
                BaseEnergyUse = 0;
                UsesShipCap = false;
                break;
            // Names containing Station are train stations and stay put; trains move at 100.
            case InitializeTypeFamily.AstroTrain:
                BaseMoveSpeed = name.Contains("Station") ? 0 : 100;
                BaseMaxHealth = 20000000 * mark;
                BaseAttackPower = 0;
                LoneUnitRadius = 40;
                UsesShipCap = false;
                break;
            // All support craft share a fixed cap of 25 and move at 240 before any minor-faction
            // adjustment.
            case InitializeTypeFamily.MobileSupport:
                BaseMoveSpeed = 240;
                BaseMaxHealth = 600000 * mark;
                BaseAttackPower = 0;
                SetMetalCost(2000, 1000, mark);
                BaseEnergyUse = 200 * mark;
                BaseShipCap = 25;
                break;
            // This is also where every name that matches no other GetFamily test ends up. Such
            // types stay off the ship cap.
            case InitializeTypeFamily.Structure:
                BaseMaxHealth = 5000000 * mark;
                BaseAttackPower = 0;
                SetMetalCost(3000, 1500, mark);
                BaseEnergyUse = 500 * mark;
                LoneUnitRadius = 80;
                UsesShipCap = false;
                break;
            // Remains have a fixed 100,000 health and are flagged as unrepairable.
            case InitializeTypeFamily.Remains:
                BaseMaxHealth = 100000;
                BaseAttackPower = 0;
                BaseEnergyUse = 0;
                BaseCanBeRepaired = false;
                UsesShipCap = false;
                break;
            // Scenery is invincible and cannot be scrapped.
            case InitializeTypeFamily.Scenery:
                BaseMaxHealth = 1000000000;
                BaseAttackPower = 0;
                BaseEnergyUse = 0;
                LoneUnitRadius = 120;
                IsInvincible = true;
                CanScrap = false;
                UsesShipCap = false;
                break;
        }
        // Every core type, of any family, is immune to reclamation.
        if (isCore)
            IsImmuneToReclamation = true;
        // These overrides run after the switch, so they beat any family value: Broken and Remains
        // names lose all attack, modules and golems included.
        if (name.Contains("Broken") || name.EndsWith("Remains"))
            BaseAttackPower = 0;
        // Cloaking comes only from the name: it applies to any name containing Cloak or starting
        // with Stealth.
        if (name.Contains("Cloak") || name.StartsWith("Stealth"))
            HasCloaking = true;
        // Tractor beams come two per mark, so six at mark III, all with a range of 3,000.
        if (name.Contains("Tractor"))
        {
            NumberTractorBeams = 2 * mark;
            TractorBeamRange = 3000;
        }
        // Tachyon range is 4,000 plus 1,000 per mark, so 6,000 at mark II.
        if (name.Contains("Tachyon"))
            TachyonBeamRange = 4000 + 1000 * mark;
        // Gravit matches both Gravitational and Gravity names.
        if (name.Contains("Gravit"))
        {
            GravitationalBeamRange = 6000;
            GravitationalBeamMaxSpeed = 40;
        }
        if (name.Contains("Teleport") || name.Contains("Translocat"))
            UsesTeleportation = true;
        if (name.StartsWith("Hero") && !name.Contains("Module"))
            IsHeroShip = true;
        if (name.Contains("Mercenary"))
            IsMercenaryShip = true;
        // The triangle: fighters beat bombers, bombers beat the heavier hulls, missile ships and
        // cruisers beat fighters.
        if (ShipType == ShipType.Fighter)
            AttackAgainstHullTypeBonuses[(int)HullType.Polycrystal] = (FInt)3;
        else if (ShipType == ShipType.Bomber)
        {
            // Bombers get the same bonus of 3 against three hull types, while fighters and
            // cruisers each get it against one.
            AttackAgainstHullTypeBonuses[(int)HullType.Medium] = (FInt)3;
            AttackAgainstHullTypeBonuses[(int)HullType.Heavy] = (FInt)3;
            AttackAgainstHullTypeBonuses[(int)HullType.Structural] = (FInt)3;
        }
        else if (ShipType == ShipType.Cruiser)
            AttackAgainstHullTypeBonuses[(int)HullType.Light] = (FInt)3;
        // Minor factions' own ships and bases are scaled by their faction's strengths.
        SplinterFactionType = GetSplinterFactionForName(name);
        // This runs after every zeroing rule above, so each adjustment starts from the final base
        // value. A zero attack range is left at zero.
        if (SplinterFactionType != SplinterFactionType.Default)
        {
            BaseMaxHealth = AdjustHealthForSplinterFaction(BaseMaxHealth);
            BaseAttackPower = AdjustDamageForSplinterFaction(BaseAttackPower);
            if (AttackRange > 0)
                AttackRange = AdjustRangeForSplinterFaction(AttackRange);
            BaseMoveSpeed = AdjustSpeedForSplinterFaction(BaseMoveSpeed);
        }
        // Heroes and modular fortresses carry modules on hardpoints.
        if (heroClassMark > 0 || name.StartsWith("Modular"))
            InitializeModularHull(name);
        // Player orbital command stations share the default buy list; names ending in AI and the
        // warp jammer variants keep whatever list they had. InitializeAbilitiesFromName later sets
        // lists only for builder names, and none of those is an orbital command station.
        if (name.Contains("OrbitalCommandStation") && !name.EndsWith("AI") && !name.Contains("WarpJammer"))
            BuyCategories = defaultCommandStationBuyCategories;
        // Techs are named "Unlock" plus the type they unlock.
        if (Prerequisite == TechType.None && Enum.IsDefined(typeof(TechType), "Unlock" + name))
            Prerequisite = (TechType)Enum.Parse(typeof(TechType), "Unlock" + name);
        // A type with a "...Foldout" twin unfolds into it when captured; the twin is the foldout.
        if (name.EndsWith("Foldout"))
            IsFoldout = true;
        else if (Enum.IsDefined(typeof(ForegroundObjectType), name + "Foldout"))
        {
            // Foldout twins are found by appending Foldout to the name. The foldout type itself is
            // flagged through IsFoldout just above, which InitializeAbilitiesFromName reads to
            // skip self-building.
            IsCapturedOnPlanetOwnershipChange = true;
            AddFoldoutOnCapture(TechType.None, (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), name + "Foldout"));
        }
        // Besides the types with foldout twins, these economic and research buildings,
        // settlements, fabricators and AI processors change hands along with their planet.
        if (name.StartsWith("AdvancedFactory") || name == "DataCenter" || name == "AdvancedResearchStation" || name.Contains("HumanSettlement") ||
            name == "ZenithPowerGenerator" || name == "ZenithSpaceTimeManipulator" || name.EndsWith("Fabricator") || name == "CoProcessor" || name == "SuperTerminal")
            IsCapturedOnPlanetOwnershipChange = true;
        // Economy: collectors and converters make energy, harvesters metal, labs knowledge.
        if (name.StartsWith("EnergyCollector")) BaseEnergyProduction = 20000;
        else if (name == "MatterConverter") BaseEnergyProduction = 60000;
        else if (name == "ZenithPowerGenerator") BaseEnergyProduction = 200000;
        else if (name.StartsWith("MetalHarvester")) BaseMetalProduction = 2 * mark;
        else if (name.StartsWith("ScienceLab")) BaseKnowledgeProduction = mark;
        // Research is bought where knowledge is gathered: science labs offer the human techs, a
        // captured advanced research station the bonus types whose designs were hacked on its
        // planet (the station gives the planet its unlocks), a spire archive the Spire's own techs.
        if (name.StartsWith("ScienceLab"))
            AvailableTechTypes = new TechType[] { TechType.CategoryIIthruIII, TechType.CategoryStarship, TechType.CategoryTurret, TechType.CategoryDefense, TechType.CategoryEconomy, TechType.CategoryControlNodes };
        else if (name == "AdvancedResearchStation")
            AvailableTechTypes = new TechType[] { TechType.CategoryUnlockShipDesignHackedBonusTypes };
        else if (name == "SpireArchive")
            AvailableTechTypes = new TechType[] { TechType.CategoryAdvancedSpireTechnology };
        // Engineers repair and speed up the builds they assist at one base rate per mark.
        if (name.StartsWith("EngineerDrone") || name == "ExperimentalEngineer" || name == "MobileRepairStation")
        {
            EngineeringRange = 3000 + 1000 * mark;
            // Repair and build-assist rates both equal the mark.
            RepairBoostRate = (FInt)mark;
            BuildAssistBoostRate = (FInt)mark;
        }
        if (name.EndsWith("Scout") || name == "ScoutDrone" || name == "TachyonDrone")
            IsScout = true;
        // Losing an AI command station (its planet is taken) alerts the AI; so does losing an AI
        // structure whose "...NoAIP" twin exists, which is the same structure without that cost.
        if ((name.StartsWith("OrbitalCommandStation") && name.EndsWith("AI")) || name.StartsWith("AICommandStation_"))
            PositiveAIProgressionOnDeath = 20;
        else if (Enum.IsDefined(typeof(ForegroundObjectType), name + "NoAIP"))
            PositiveAIProgressionOnDeath = 10;
        // Called after IsFoldout and the refreshed mark are final, since the ability and
        // self-build rules read both.
        InitializeAbilitiesFromName(name, kind, mark);
        // This needs ShipType, so it comes after classification. A None result leaves the hull to
        // the class table.
        HullType = GetHullTypeForFamily(kind, ShipType);
        // BaseMoveSpeed at this point is the value after the minor-faction adjustment.
        if (BaseMoveSpeed <= 0)
            CanGoThroughWormholes = true;
        // Turrets keep using the ship cap even when their cap works out to zero or less; other
        // types without a cap are taken off it.
        if (BaseShipCap <= 0 && kind != InitializeTypeFamily.Turret)
            UsesShipCap = false;

        // Images load only while no Animator exists yet. The far-zoom path is GalaxyView/ plus the
        // family name from GetFarZoomIconName, and the last argument tells whether a prerequisite
        // tech was found.
        if (Animator == null)
            LoadStaticImagesIfNotLoadedAndInitialize("Ships/" + LoadedCloseZoomImageType + "/", "GalaxyView/" + GetFarZoomIconName(kind), 128, true, 32, false, Mat.Zero, true, Prerequisite != TechType.None);
        // Reached only past the anchor check, so description anchors stay uninitialized.
        IsInitialized = true;
    }

    /// <summary>
    /// Abilities and build lists that the names spell out: warp gates, jammers, transports,
    /// repair and rebuild support, boosters, zombie makers, and what each builder builds.
    /// Structures, turrets, force fields and mines are placed and then build themselves.
    /// </summary>
    private void InitializeAbilitiesFromName(string Name, InitializeTypeFamily Kind, int Mark)
    {
        // Every WarpGate-prefixed type both launches waves and sends reinforcements.
        if (Name.StartsWith("WarpGate"))
        {
            IsWarpGateWave = true;
            IsWarpGateReinforce = true;
        }
        if (Name.Contains("WarpJammer"))
            IsWarpJammer = true;
        // Transport capacity is 50 per mark, so 100 at mark II, and transports unload 4 units per
        // game second.
        if (Name.StartsWith("TransportShip"))
        {
            TransportCapacity = 50 * Mark;
            TransportUnloadsPerGameSecond = 4;
        }
        if (Name == "MobileRepairStation")
            RepairsAllNearby = true;
        if (Name.StartsWith("RemainsRebuilder"))
            RebuildsShips = true;
        if (Name.StartsWith("CleanupDrone"))
            CleansUpRemains = true;
        // Range is 3,000 plus 1,000 per mark, and the boost amount is the FromParts(0, 250) value
        // times the mark.
        if (Name.Contains("MunitionsBoost"))
        {
            MunitionsBoostRange = 3000 + 1000 * Mark;
            MunitionsBoostAmount = FInt.FromParts(0, 250) * Mark;
        }
        // The core booster is named on its own because its name does not start with ShieldBooster.
        // At its mark V the range is 4,500.
        if (Name.StartsWith("ShieldBooster") || Name == "CoreShieldBooster")
            ShieldBoostRange = 2000 + 500 * Mark;
        // Any name containing Zombie makes a reclamator.
        if (Name.Contains("Zombie"))
            IsReclamator = true;
        if (Name == "AIHomeCommandStation")
            IsAIHomeCommandStation = true;
        // Hackers are named for their hack; the design-server hackers corrupt or download designs.
        if (Name == "DesignServerCorruptionHacker")
            HackerType = HackerType.ShipDesignCorruptor;
        else if (Name == "DesignServerDownloadHacker")
            HackerType = HackerType.ShipDesignDownloader;
        else if (Name.EndsWith("Hacker") && Enum.IsDefined(typeof(HackerType), Name))
            HackerType = (HackerType)Enum.Parse(typeof(HackerType), Name);
        // A hacker waits this long once built (or re-enabled) before it hacks, and a sensor or
        // sabotage hacker as long again after each hack; 30 seconds lets a sensor hacker renew
        // its 35-second debuff before it runs out. The countdown shows where it can hack.
        if (HackerType != HackerType.None)
        {
            // This applies to every hacker type, whether it was set by an explicit name or by the
            // enum-name match. A name ending in Hacker that matches no HackerType keeps its
            // earlier HackerType.
            MovementCausesAbilityRechargeCounterToBeSetTo = 30;
            ShowAbilityRechargeCountdown = true;
            SuppressAbilityRechargeCountdownIfPlanetNotHackable = true;
        }

        // Placed families build themselves in 10 per mark, so 30 at mark III. A foldout skips
        // this, which depends on IsFoldout being set before this method runs.
        switch (Kind)
        {
            case InitializeTypeFamily.Turret:
            case InitializeTypeFamily.ForceField:
            case InitializeTypeFamily.HeavyDefense:
            case InitializeTypeFamily.Structure:
            case InitializeTypeFamily.CommandStation:
            case InitializeTypeFamily.Mine:
                if (!IsFoldout)
                {
                    BuiltViaDirectPlacement = true;
                    SelfBuildTime = 10 * Mark;
                }
                break;
        }

        // Builders are matched by exact name or by prefix. A name that matches none leaves
        // BuyCategories as set earlier, such as the command station default or a hero's module
        // category.
        BuyCategory[] builds = null;
        if (Name == "SpaceDock" || Name == "IntragalacticWarpGateSpaceDock")
            builds = new BuyCategory[] { BuyCategory.IthruV };
        else if (Name.StartsWith("AdvancedFactory") || Name == "IntragalacticWarpGateAdvancedFactory")
            builds = new BuyCategory[] { BuyCategory.IV };
        else if (Name == "StarshipConstructor" || Name == "IntragalacticWarpGateStarshipConstructor")
            builds = new BuyCategory[] { BuyCategory.Starship };
        else if (Name.StartsWith("AdvancedStarshipConstructor"))
            builds = new BuyCategory[] { BuyCategory.AdvancedStarshipConstructor };
        else if (Name == "MissileSilo" || Name == "IntragalacticWarpGateMissileSilo")
            builds = new BuyCategory[] { BuyCategory.Missile };
        else if (Name.Contains("MercenarySpaceDock"))
            builds = new BuyCategory[] { BuyCategory.Mercenary };
        else if (Name == "MineLayer")
            builds = new BuyCategory[] { BuyCategory.Mines };
        else if (Name.StartsWith("AstroTrainStation"))
            builds = new BuyCategory[] { BuyCategory.AstroTrainsI, BuyCategory.AstroTrainsII, BuyCategory.AstroTrainsIII };
        else if (Name == "MobileBuilder")
            builds = new BuyCategory[] { BuyCategory.Constructors };
        else if (Name == "Hacker")
            builds = new BuyCategory[] { BuyCategory.Hacker };
        else if (Name == "ColonyShip")
        {
            // Places a command station on a neutral planet, and is used up doing so.
            builds = new BuyCategory[] { BuyCategory.Command };
            IsConsumedAfterBuy = true;
        }
        if (builds != null)
        {
            BuyCategories = builds;
            // Only builders with no base speed can set a gather point, so MobileBuilder, a support
            // craft moving at 240, cannot.
            CanSetGatherPoint = BaseMoveSpeed <= 0;
        }
    }

    /// <summary>
    /// Hulls for the classes the constructor does not give one: buildings are structural,
    /// capital ships, guardians and minor-faction ships heavy or medium, support craft light.
    /// None leaves the choice to the constructor's class table.
    /// </summary>
    private static HullType GetHullTypeForFamily(InitializeTypeFamily Kind, ShipType Class)
    {
        // The family decides first. Only fleet ships, starships, turrets, golems, modules,
        // warheads and remains fall through to the class tests.
        switch (Kind)
        {
            case InitializeTypeFamily.GuardPost:
            case InitializeTypeFamily.Structure:
            case InitializeTypeFamily.Scenery:
            case InitializeTypeFamily.Mine:
            case InitializeTypeFamily.ForceField:
            case InitializeTypeFamily.AstroTrain:
                return HullType.Structural;
            case InitializeTypeFamily.CommandStation:
                return HullType.CommandGrade;
            case InitializeTypeFamily.HeavyDefense:
            case InitializeTypeFamily.Guardian:
                return HullType.UltraHeavy;
            case InitializeTypeFamily.Spirecraft:
                return HullType.Heavy;
            case InitializeTypeFamily.MobileSupport:
                return HullType.Light;
        }
        // Classes named here keep this hull whichever of the fall-through families they came from.
        switch (Class)
        {
            case ShipType.Starship_All: case ShipType.AIHunterKiller: case ShipType.Carrier: case ShipType.AIMothership:
            case ShipType.Avenger: case ShipType.LightningStarship: case ShipType.SpireStarship: case ShipType.TranslocatorStarship:
            case ShipType.ZenithStarship: case ShipType.Powerslaver: case ShipType.SpireStealthBattleship: case ShipType.SpireMaw:
                return HullType.Heavy;
            case ShipType.ZenithHydra: case ShipType.SpireArmorRotter: case ShipType.SpireGravityRipper:
                return HullType.Polycrystal;
            case ShipType.NeinzulRailpod: case ShipType.SpireMiniRam: case ShipType.SpireBladeSpawner:
                return HullType.Swarmer;
            case ShipType.NeinzulScapegoat: case ShipType.Eye_Bot: case ShipType.SpireTeleportingLeech:
                return HullType.Light;
            case ShipType.LightningTorpedoFrigate: case ShipType.SpireGravityDrain: case ShipType.SpireRailcluster:
            case ShipType.SpireTractorPlatform: case ShipType.ResistanceFighter: case ShipType.Marauder:
                return HullType.Medium;
        }
        // Minor factions' combat ship classes are medium.
        if (Class.ToString().EndsWith("CombatShip"))
            return HullType.Medium;
        return HullType.None;
    }

    /// <summary>
    /// Hero and fortress modules share one helper that reads the mark, image, costs and unlocks
    /// from the name; the unlock techs are "Unlock" plus the hero module's name at each mark.
    /// </summary>
    private void InitializeHeroOrFortressModule(string Name)
    {
        // The family name carries no mark suffix, so cutting off the Hero or Fortress prefix
        // leaves the module name the two versions share.
        string family = GetFamilyName(Name);
        string moduleName = family.StartsWith("Hero") ? family.Substring("Hero".Length) : family.Substring("Fortress".Length);
        // The hero version must exist as a type, because Enum.Parse throws for an undefined name.
        // The fortress version is optional and is None when absent.
        ForegroundObjectType heroVersion = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Hero" + moduleName);
        ForegroundObjectType fortressVersion = Enum.IsDefined(typeof(ForegroundObjectType), "Fortress" + moduleName) ? (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Fortress" + moduleName) : ForegroundObjectType.None;
        string[] markSuffixes = { "", "II", "III", "IV", "V" };
        TechType[] techs = new TechType[markSuffixes.Length];
        int markOfHighestImage = 1;
        for (int i = 0; i < markSuffixes.Length; i++)
        {
            // For a hero version HeroX the marks look up UnlockHeroX, UnlockHeroXII and so on; any
            // tech name that is not defined becomes None.
            string techName = "Unlock" + heroVersion + markSuffixes[i];
            techs[i] = Enum.IsDefined(typeof(TechType), techName) ? (TechType)Enum.Parse(typeof(TechType), techName) : TechType.None;
            if (Enum.IsDefined(typeof(ForegroundObjectType), family + markSuffixes[i]))
                markOfHighestImage = i + 1;
        }
        // HeavyBeam, PlasmaSiege, DoomAccelerator and bay modules are large hero modules; all
        // others are small.
        SpecialModuleType heroSize = moduleName.Contains("HeavyBeam") || moduleName.Contains("PlasmaSiege") || moduleName.Contains("DoomAccelerator") || moduleName.Contains("BayModule") ? SpecialModuleType.HeroLarge : SpecialModuleType.HeroSmall;
        HeroAndFortressModuleHelper_SetMarkLevelAndOtherThingsFromType(heroVersion, fortressVersion, techs[0], techs[1], techs[2], techs[3], techs[4], heroSize, markOfHighestImage);
    }

    /// <summary>
    /// Hero hulls are marked by class: frigate I, destroyer II, cruiser III, battleship IV. Zero
    /// for every other type.
    /// </summary>
    private static int GetHeroClassMark(string Name)
    {
        // AIHero hulls follow the same class rule. A hero name ending in any other word returns 0,
        // so it keeps its suffix mark and gets no hardpoints.
        if (!Name.StartsWith("Hero") && !Name.StartsWith("AIHero"))
            return 0;
        if (Name.EndsWith("Frigate")) return 1;
        if (Name.EndsWith("Destroyer")) return 2;
        if (Name.EndsWith("Cruiser")) return 3;
        if (Name.EndsWith("Battleship")) return 4;
        return 0;
    }

    /// <summary>
    /// Hardpoints for heroes and modular fortresses: a row of level-1 points (two per mark for
    /// heroes, six for fortresses) and a row of level-2 points (one per mark, three for
    /// fortresses), each accepting the module list of its level, then the AI's default loadouts.
    /// Heroes build from their faction's module category.
    /// </summary>
    private void InitializeModularHull(string Name)
    {
        // The faction flags come from substrings and are not exclusive; all four are passed on to
        // the option lists.
        bool human = Name.Contains("Human");
        bool zenith = Name.Contains("Zenith");
        bool neinzul = Name.Contains("Neinzul");
        bool spire = Name.Contains("Spire");
        List<ForegroundObjectType> level1;
        List<ForegroundObjectType> level2;
        int level1Count;
        int level2Count;
        int desiredModuleLevel;
        if (Name.StartsWith("Modular"))
        {
            // Modular fortresses use the fixed level 3 option lists, have 6 level-1 and 3 level-2
            // points, and ask the AI for level 3 modules.
            level1 = GetListOfLevel1HardpointOptionsForFortress(3, human, zenith, neinzul, spire);
            level2 = GetListOfLevel2HardpointOptionsForFortress(3, human, zenith, neinzul, spire);
            level1Count = 6;
            level2Count = 3;
            desiredModuleLevel = 3;
        }
        else
        {
            // Heroes scale with ShipLevel, their class mark: a mark IV hero has 8 level-1 points
            // and 4 level-2 points and wants level 5 modules, the cap.
            level1 = GetListOfLevel1HardpointModulesForHero(ShipLevel, human, zenith, neinzul, spire);
            level2 = GetListOfLevel2HardpointModulesForHero(ShipLevel, human, zenith, neinzul, spire);
            level1Count = 2 * ShipLevel;
            level2Count = ShipLevel;
            desiredModuleLevel = Math.Min(ShipLevel + 1, 5);
            // This sets the hero's buy list to its module category. InitializeAbilitiesFromName
            // keeps that list unless the name is also a builder name.
            BuyCategories = new BuyCategory[] { GetModuleBuyCategoryForHeroShipType(ShipLevel, human, zenith, neinzul, spire) };
        }
        ForegroundObjectType[] level1Array = level1.ToArray();
        ForegroundObjectType[] level2Array = level2.ToArray();
        // Level-1 points fill the first slots and level-2 points follow them, so every index from
        // level1Count upward is a level-2 point.
        ShipAttachmentPoints = new ShipAttachmentPoint[level1Count + level2Count];
        for (int i = 0; i < level1Count; i++)
            ShipAttachmentPoints[i] = new ShipAttachmentPoint(20 * i - 10 * (level1Count - 1), -20, level1Array);
        for (int i = 0; i < level2Count; i++)
            ShipAttachmentPoints[level1Count + i] = new ShipAttachmentPoint(20 * i - 10 * (level2Count - 1), 20, level2Array);
        // The AI loadouts receive the same arrays that the hardpoints accept.
        DefineAITemplatesForHeroOrModFortUnit(level1Array, level2Array, desiredModuleLevel);
    }

    /// <summary>
    /// The minor faction a type belongs to, from its name (a "PlayerControlled" or "Vengeance"
    /// prefix aside).
    /// </summary>
    private static SplinterFactionType GetSplinterFactionForName(string Name)
    {
        // Only one of the two prefixes is removed, PlayerControlled being checked first.
        string trimmed = Name;
        if (trimmed.StartsWith("PlayerControlled"))
            trimmed = trimmed.Substring("PlayerControlled".Length);
        else if (trimmed.StartsWith("Vengeance"))
            trimmed = trimmed.Substring("Vengeance".Length);
        // Enum values are walked in declaration order and the first whose name starts the trimmed
        // name wins. If one faction's name begins another's, the one declared earlier takes it.
        foreach (SplinterFactionType faction in Enum.GetValues(typeof(SplinterFactionType)))
            if (faction != SplinterFactionType.Default && trimmed.StartsWith(faction.ToString()))
                return faction;
        return SplinterFactionType.Default;
    }

    /// <summary>
    /// The family name: the type name without its II..V mark suffix, when that base name exists.
    /// </summary>
    private static string GetFamilyName(string Name)
    {
        string[] suffixes = { "IV", "V", "III", "II" };
        for (int i = 0; i < suffixes.Length; i++)
        {
            if (!Name.EndsWith(suffixes[i]))
                continue;
            string family = Name.Substring(0, Name.Length - suffixes[i].Length);
            if (Enum.IsDefined(typeof(ForegroundObjectType), family))
                return family;
            // The first suffix that matches decides. If its base is not a type, the name is its
            // own family and no shorter suffix is tried.
            return Name;
        }
        return Name;
    }

    /// <summary>
    /// Sorts a name into a family. The tests run in order and the first match wins, so Remains
    /// beats every other word and the named families are checked before the fleet and starship
    /// class lookups. Names that match nothing are structures.
    /// </summary>
    private static InitializeTypeFamily GetFamily(string Name)
    {
        if (Name.EndsWith("Remains"))
            return InitializeTypeFamily.Remains;
        if (Name.Contains("Module") && !Name.StartsWith("Modular"))
            return InitializeTypeFamily.Module;
        // && binds tighter than ||, so every SpireCapitalShip name is a module, and so is every
        // SpireCity name except the hubs.
        if (Name.StartsWith("SpireCapitalShip") || Name.StartsWith("SpireCity") && !Name.StartsWith("SpireCityHub"))
            return InitializeTypeFamily.Module;
        if (Name.StartsWith("Spirecraft") || Name.StartsWith("AISpirecraft"))
            return InitializeTypeFamily.Spirecraft;
        if (Name.Contains("Golem") || Name.StartsWith("ExodianBlade"))
            return InitializeTypeFamily.Golem;
        // Guardian lairs are excluded here and fall through to the later tests.
        if (Name.Contains("Guardian") && !Name.Contains("Lair"))
            return InitializeTypeFamily.Guardian;
        if (Name.Contains("GuardPost") || Name.StartsWith("AICoreSpireShieldSphere") || Name == "WormholeCommandPost" || Name == "SpecialForcesCommandPost" || Name == "SpecialForcesCommandPostNoAIP")
            return InitializeTypeFamily.GuardPost;
        // This is a Contains test, so core and AI command stations are caught too, unless an
        // earlier test took the name.
        if (Name.Contains("CommandStation") || Name == "CommandCenter")
            return InitializeTypeFamily.CommandStation;
        if (Name.Contains("ForceField") || Name.Contains("Forcefield") || Name.StartsWith("CoreShieldGenerator") || Name.StartsWith("RiotShield"))
            return InitializeTypeFamily.ForceField;
        // Modular fortresses land here, because names starting with Modular skip the module test.
        if (Name.Contains("Fortress") || Name.StartsWith("IonCannon") || Name == "OrbitalMassDriver" || Name.StartsWith("DysonGatling") || Name == "MalfunctioningDysonGatling" || Name == "PlayerControlledDysonGatling")
            return InitializeTypeFamily.HeavyDefense;
        if (Name.StartsWith("AstroTrain") || Name.EndsWith("Train") || Name.Contains("TrainII"))
            return InitializeTypeFamily.AstroTrain;
        // RiotControl starships are excluded here; they are picked up later by the starship tests.
        if (Name.Contains("Turret") || Name.StartsWith("RiotControl") && !Name.StartsWith("RiotControlStarship"))
            return InitializeTypeFamily.Turret;
        // Mine is a substring test, so the miner, mining and MineLayer names are excluded by hand.
        if (Name.Contains("Mine") && !Name.Contains("Miner") && !Name.Contains("Mining") && Name != "MineLayer")
            return InitializeTypeFamily.Mine;
        if (Name.StartsWith("NuclearMissile") || Name.StartsWith("EMP") || Name.StartsWith("LightningWarhead") || Name.StartsWith("TachyonMissile") || Name.StartsWith("ArmoredMissile") || Name == "LightningMissile" || Name == "MarauderBuzzBomb")
            return InitializeTypeFamily.Warhead;
        // Names ending in Hacker are kept out of the builder words, so they can reach the support
        // family.
        if ((Name.Contains("Constructor") || Name.Contains("Fabricator") || Name.Contains("Foldout") || Name.Contains("SpaceDock")) && !Name.EndsWith("Hacker"))
            return InitializeTypeFamily.Structure;
        // Fleet and starship classes come from the same lookup that GetShipTypeForName uses, so a
        // name classified here as a fleet ship always gets a non-None class there.
        ShipType shipClass = GetFleetShipType(Name);
        if (GetIsFleetClass(shipClass))
            return InitializeTypeFamily.FleetShip;
        if (GetIsStarshipClass(shipClass))
            return InitializeTypeFamily.Starship;
        // These are capital hulls, listed by name, that no class lookup recognized.
        if (Name.Contains("Starship") || Name.StartsWith("Hero") || Name.StartsWith("AIHero") || Name.Contains("Dreadnought") || Name.Contains("Dreadnaught") || Name.StartsWith("ImperialSpire") || Name == "SpireFrigate" || Name == "SpireDestroyer" || Name == "SpireCruiser" || Name == "SpireBattleship" || Name == "SpireSuperDreadnought" || Name == "Destroyer" || Name.StartsWith("Flagship") || Name == "AIMothership" || Name == "AIGalacticControlShip" || Name == "Avenger" || Name.StartsWith("AIHunterKiller") || Name.StartsWith("AICarrier"))
            return InitializeTypeFamily.Starship;
        // && again binds first: a name containing Planet counts as scenery only when it does not
        // contain Planetary.
        if (Name.StartsWith("Rock") || Name == "Moon" || Name.Contains("Planet") && !Name.Contains("Planetary") || Name.EndsWith("Main") || Name == "HorizonYellowStarExtra" || Name == "MainFairyOutpost" || Name == "Adamantite" || Name == "Pysite" || Name == "Xampite" || Name == "Ebonite" || Name == "Reptite" || Name == "Titanite")
            return InitializeTypeFamily.Scenery;
        // Support craft are mostly listed by exact name; scouts, hackers and survey markers match
        // by their ending.
        if (Name.StartsWith("EngineerDrone") || Name == "ExperimentalEngineer" || Name == "MobileRepairStation" || Name == "Healer" || Name.StartsWith("CleanupDrone") || Name == "RemainsRebuilderNonCloaked" || Name == "ColonyShip" || Name == "Human_Ship_Colonist" || Name.StartsWith("TransportShip") || Name == "MobileBuilder" || Name == "MobileRallyPost" || Name.EndsWith("Scout") || Name == "ScoutDrone" || Name == "TachyonDrone" || Name.EndsWith("Hacker") || Name == "SurveyShip" || Name.EndsWith("SurveyMarker") || Name.Contains("ColonyShip") || Name == "MineLayer" || Name == "SpireMiningShip" || Name == "ZenithTradeShip" || Name == "FallenSpire_RefugeeShip")
            return InitializeTypeFamily.MobileSupport;
        return InitializeTypeFamily.Structure;
    }

    /// <summary>
    /// The fleet classes: the triangle, the bonus classes and the minor factions' combat ships.
    /// </summary>
    private static bool GetIsFleetClass(ShipType Class)
    {
        // None is rejected first, so it is never used as an index into the bonus table.
        if (Class == ShipType.None)
            return false;
        if (Class == ShipType.Fighter || Class == ShipType.Bomber || Class == ShipType.Cruiser || Class == ShipType.ResistanceFighter || Class == ShipType.Marauder)
            return true;
        // A class also counts as a fleet class when the bonus table flags it or its name ends in
        // CombatShip.
        return DatabaseContent.BonusShipTypeDictionary[(int)Class] || Class.ToString().EndsWith("CombatShip");
    }

    /// <summary>
    /// The classes the constructor counts as starships.
    /// </summary>
    private static bool GetIsStarshipClass(ShipType Class)
    {
        switch (Class)
        {
            case ShipType.Scout_Starship: case ShipType.Raid_Starship: case ShipType.Fleet_Starship: case ShipType.Alien_Starship:
            case ShipType.Dreadnought: case ShipType.Bomber_Starship: case ShipType.Starship_All: case ShipType.Cloaker_Starship:
            case ShipType.ExperimentalStarship: case ShipType.Leech_Starship: case ShipType.SubroutineAvatar: case ShipType.EnclaveStarship:
            case ShipType.RefugeeShip: case ShipType.SpireFrigate: case ShipType.SpireDestroyer: case ShipType.SpireCruiser:
            case ShipType.SpireBattleship: case ShipType.SpireDreadnought: case ShipType.SpireSuperDreadnought: case ShipType.RiotStarship:
            case ShipType.SuperHybrid: case ShipType.FreeAgentMainShip: case ShipType.ZenithStarship: case ShipType.SpireStarship:
            case ShipType.SpireCorvette: case ShipType.ZenithDevestator: case ShipType.ProtectorStarship: case ShipType.NeinzulCombatCarrier:
            case ShipType.LightningStarship: case ShipType.TranslocatorStarship:
                return true;
        }
        return false;
    }

    /// <summary>
    /// The ShipType of a mobile combat family: the family map, then the name itself as a ShipType
    /// (a "Core", "AI", "Mercenary", "PlayerControlled" or "Vengeance" prefix removed); None when
    /// neither fits.
    /// </summary>
    private static ShipType GetFleetShipType(string Name)
    {
        string family = GetFamilyName(Name);
        // Each prefix is tried once, in this order, and only when a capital letter follows it. A
        // Mercenary prefix followed by AI loses both, while an AI prefix followed by Core keeps
        // Core, since Core was tried first.
        string[] prefixes = { "Core", "Mercenary", "PlayerControlled", "Vengeance", "AI" };
        for (int i = 0; i < prefixes.Length; i++)
            if (family.StartsWith(prefixes[i]) && family.Length > prefixes[i].Length && char.IsUpper(family[prefixes[i].Length]))
                family = family.Substring(prefixes[i].Length);
        ShipType result;
        // The map is tried before the enum, so it can redirect a family name even when that name
        // is also a ShipType.
        if (shipTypeByFamilyName.TryGetValue(family, out result))
            return result;
        if (Enum.IsDefined(typeof(ShipType), family))
            return (ShipType)Enum.Parse(typeof(ShipType), family);
        // Minor-faction names fall back on their faction's Starbase or CombatShip class, and
        // Enum.Parse throws if that class is not defined. Faction names without one of those words
        // go on to None.
        string[] factions = { "HumanMiner", "HumanMarauder", "HumanResistance", "ZenithRefugee", "ZenithArchitect", "NeinzulAstrid", "NeinzulMourner", "DarkSpire", "GraySpire" };
        for (int i = 0; i < factions.Length; i++)
        {
            if (!family.StartsWith(factions[i]))
                continue;
            if (family.Contains("Starbase") || family.Contains("OffroadReward"))
                return (ShipType)Enum.Parse(typeof(ShipType), factions[i] + "Starbase");
            if (family.Contains("Ship") || family.Contains("Craft"))
                return (ShipType)Enum.Parse(typeof(ShipType), factions[i] + "CombatShip");
        }
        return ShipType.None;
    }

    /// <summary>
    /// Picks the ShipType from the family: fixed classes for most families, the fleet lookup for
    /// turrets, fleet ships and starships, and GetStructureShipType for structures, the only family
    /// without a case here.
    /// </summary>
    private static ShipType GetShipTypeForName(string Name, string Family, InitializeTypeFamily Kind)
    {
        switch (Kind)
        {
            case InitializeTypeFamily.Remains: return ShipType.Remains;
            case InitializeTypeFamily.Module: return ShipType.ShipModule;
            case InitializeTypeFamily.Golem: return Name.Contains("Broken") ? ShipType.BrokenGolem : ShipType.Golem;
            case InitializeTypeFamily.Guardian: return ShipType.Guardian;
            case InitializeTypeFamily.GuardPost: return Name == "WormholeCommandPost" ? ShipType.WormholeGuardPost : ShipType.Command_Post;
            // Any command station whose name contains Core gets the core station class.
            case InitializeTypeFamily.CommandStation: return Name.Contains("Core") ? ShipType.Command_Station_Core : ShipType.Command_Station;
            case InitializeTypeFamily.ForceField: return ShipType.Force_Field;
            case InitializeTypeFamily.HeavyDefense:
                if (Name.StartsWith("IonCannon")) return ShipType.Ion_Cannon;
                if (Name.Contains("SuperFortress")) return ShipType.SuperFortress;
                return ShipType.Heavy_Defense;
            case InitializeTypeFamily.Mine: return ShipType.Mine;
            case InitializeTypeFamily.Warhead: return ShipType.Launched_Missile;
            case InitializeTypeFamily.AstroTrain: return Name.Contains("Station") ? ShipType.Train_Station : ShipType.Astro_Train;
            case InitializeTypeFamily.Scenery: return ShipType.Asteroid;
            case InitializeTypeFamily.Spirecraft:
                // The family name, with AISpirecraft turned into Spirecraft, must be a ShipType
                // name, or Enum.Parse throws.
                return (ShipType)Enum.Parse(typeof(ShipType), GetFamilyName(Name).Replace("AISpirecraft", "Spirecraft"));
            case InitializeTypeFamily.Turret:
            case InitializeTypeFamily.FleetShip:
            {
                ShipType fleet = GetFleetShipType(Name);
                // Fleet ships always have a class by this point, so the Turret_All fallback only
                // serves turrets that the lookup does not know.
                return fleet != ShipType.None ? fleet : ShipType.Turret_All;
            }
            case InitializeTypeFamily.Starship:
            {
                ShipType fleet = GetFleetShipType(Name);
                if (fleet != ShipType.None) return fleet;
                if (Name.StartsWith("AIHunterKiller")) return ShipType.AIHunterKiller;
                if (Name.StartsWith("AICarrier")) return ShipType.Carrier;
                if (Name == "AIMothership") return ShipType.AIMothership;
                if (Name == "Avenger") return ShipType.Avenger;
                // The part of the name after Imperial must be a ShipType name.
                if (Name.StartsWith("ImperialSpire")) return (ShipType)Enum.Parse(typeof(ShipType), Name.Substring("Imperial".Length));
                return ShipType.Starship_All;
            }
            case InitializeTypeFamily.MobileSupport:
                if (Name.StartsWith("EngineerDrone") || Name == "ExperimentalEngineer" || Name == "MobileRepairStation" || Name == "Healer" || Name.StartsWith("CleanupDrone") || Name == "RemainsRebuilderNonCloaked") return ShipType.Engineer;
                if (Name == "ColonyShip" || Name == "Human_Ship_Colonist") return ShipType.Colony_Ship;
                if (Name.Contains("ColonyShip")) return ShipType.SpireColonyShip;
                if (Name.StartsWith("TransportShip")) return ShipType.Transport;
                if (Name == "MobileBuilder") return ShipType.Constructor;
                if (Name == "MobileRallyPost") return ShipType.RallyPost;
                if (Name.EndsWith("SurveyMarker")) return ShipType.SurveyMarker;
                if (Name == "SurveyShip") return ShipType.SurveyShip;
                if (Name == "FallenSpire_RefugeeShip") return ShipType.RefugeeShip;
                if (Name == "SpireMiningShip") return ShipType.MiningShip;
                // MineLayer belongs to the support family but has the Mine class.
                if (Name == "MineLayer") return ShipType.Mine;
                if (Name == "ZenithTradeShip") return ShipType.Civilian;
                // The remaining support names, such as scouts and hackers, get the Scout class.
                return ShipType.Scout;
        }
        return GetStructureShipType(Name);
    }

    /// <summary>
    /// The tests run in order and the first match wins. Names that match none try the fleet lookup
    /// and finally become SpecialWeapon.
    /// </summary>
    private static ShipType GetStructureShipType(string Name)
    {
        // Starbase and OffroadReward names reuse the faction lookup, which returns None for a
        // faction it does not list.
        if (Name.Contains("Starbase") || Name.Contains("OffroadReward")) return GetFleetShipType(Name);
        if (Name.Contains("Harvester") || Name.Contains("EnergyCollector") || Name.Contains("MatterConverter") || Name == "ZenithPowerGenerator" || Name.Contains("Resource") || Name.StartsWith("SpireMiningEnclosure") || Name == "DysonConverter") return ShipType.Resource;
        if (Name.StartsWith("ScienceLab")) return ShipType.Science;
        if (Name == "AdvancedResearchStation") return ShipType.Advanced_Research;
        if (Name.StartsWith("AdvancedFactory")) return ShipType.Advanced_Factory;
        if (Name.Contains("Fabricator")) return Name.Contains("Starship") ? ShipType.FabricatorExperimentalStarship : ShipType.FabricatorCore;
        // IntragalacticWarpGate names are caught here as constructors, before the WarpGate gate
        // test below can claim them.
        if (Name.Contains("SpaceDock") || Name.Contains("StarshipConstructor") || Name.StartsWith("IntragalacticWarpGate") || Name == "MissileSilo" || Name == "AsteroidBeltFactory") return ShipType.Constructor;
        if (Name == "DataCenter") return ShipType.Data_Center;
        if (Name.StartsWith("WarpGate") || Name == "WarpRelay" || Name == "WormholeAI") return ShipType.Gate;
        if (Name == "AlarmPost") return ShipType.AlarmPost;
        if (Name == "AlarmPostSpecialForces") return ShipType.AlarmPostSpecial;
        if (Name.Contains("TachyonBeamEmitter") || Name == "Sensor" || Name == "Decloaker") return ShipType.Sensor;
        if (Name == "GravityDrillStation") return ShipType.GravityDrill;
        if (Name == "PlanetaryCloaker") return ShipType.Planetary_Cloaker;
        if (Name == "AttritionEmitter") return ShipType.Attrition_Emitter;
        if (Name == "AITroopAccelerator") return ShipType.Troop_Accelerator;
        if (Name.StartsWith("RadarJammer")) return ShipType.RadarJammer;
        if (Name == "PlanetaryShieldBooster") return ShipType.PlanetShieldBooster;
        if (Name == "PlanetaryShieldInhibitor" || Name == "NewPlanetaryArmorInhibitor") return ShipType.PlanetShieldInhibitor;
        if (Name.StartsWith("BlackHoleMachine")) return ShipType.BlackHoleMachine;
        if (Name == "DistributionNode") return ShipType.DistributionNode;
        if (Name == "InterplanetaryMunitionsBooster") return ShipType.InterplanetaryMunitions;
        if (Name == "CounterSpy") return ShipType.Counter_Spy;
        if (Name.Contains("HumanSettlement") || Name == "RebellingHumanColony" || Name == "HumanCryogenicPod") return ShipType.Captive_Settlement;
        if (Name.EndsWith("CoProcessor")) return ShipType.AICoProcessor;
        if (Name.EndsWith("SuperTerminal")) return ShipType.AISuperTerminal;
        if (Name.Contains("RallyPost")) return ShipType.RallyPost;
        if (Name == "AIBarracks") return ShipType.Barracks;
        if (Name.StartsWith("AIBeachhead")) return ShipType.AIBeachhead;
        if (Name == "AIEye" || Name.EndsWith("Eye")) return ShipType.AIEye;
        if (Name.StartsWith("Neinzul")) return Name.Contains("Regeneration") ? ShipType.RegenChamber : ShipType.NeinzulHabitat;
        if (Name.StartsWith("ZenithReserveShips")) return ShipType.ZenithReserve;
        if (Name == "ZenithSpaceTimeManipulator") return ShipType.ZenithSpaceTime;
        if (Name == "ShowdownDevice") return ShipType.ShowdownDevice;
        if (Name == "DimensionalPrisonController") return ShipType.DimensionalPrisonController;
        if (Name == "RaidEngine" || Name == "OneShotRaidEngineNoAIP") return ShipType.RaidEngine;
        if (Name.EndsWith("Shard")) return ShipType.Shard;
        if (Name.Contains("RefugeeOutpost")) return ShipType.RefugeeOutpost;
        if (Name.Contains("SubspaceReceiver")) return ShipType.SubspaceReceiver;
        if (Name.Contains("ExoGalacticTransceiver")) return ShipType.SpireExoGalacticTransceiver;
        if (Name.StartsWith("FallenSpire") || Name == "SpireArchive") return ShipType.SpireCityFacility;
        if (Name == "SpireCivilianLeaderOutpost") return ShipType.SpireCivilians;
        if (Name.StartsWith("Subroutine")) return ShipType.SubroutineFacility;
        // A projected shadow is typed by the first of Attack, Repair, Tachyon and Decoy that its
        // name contains, and is a Shield otherwise.
        if (Name.StartsWith("ProjectedShadow")) return Name.Contains("Attack") ? ShipType.AttackBooster : Name.Contains("Repair") ? ShipType.RepairFieldGenerator : Name.Contains("Tachyon") ? ShipType.TachyonPulseEmitter : Name.Contains("Decoy") ? ShipType.Decoy : ShipType.Shield;
        if (Name.StartsWith("DecoyDrone")) return ShipType.Decoy;
        ShipType fleet = GetFleetShipType(Name);
        if (fleet != ShipType.None) return fleet;
        return ShipType.SpecialWeapon;
    }

    /// <summary>
    /// The first matching word wins, so a name with both Zenith and Spire counts as Zenith Remnant.
    /// Shadow alone, or Golem together with Cursed, gives Ancient Shadows, and names matching
    /// nothing belong to no expansion.
    /// </summary>
    private static Expansion GetExpansionForName(string Name)
    {
        if (Name.Contains("Zenith") || Name.StartsWith("Dyson")) return Expansion.ZenithRemnant;
        if (Name.Contains("Neinzul") || Name.Contains("Youngling")) return Expansion.ChildrenOfNeinzul;
        if (Name.Contains("Spire")) return Expansion.LightOfTheSpire;
        if (Name.Contains("Shadow") || Name.Contains("Golem") && Name.Contains("Cursed")) return Expansion.AncientShadows;
        if (Name.StartsWith("Hero") || Name.StartsWith("AIHero") || Name.Contains("Riot") || Name.Contains("Vengeance")) return Expansion.Vengeance;
        if (Name.Contains("Corvette") || Name.Contains("Subroutine") || Name.Contains("Protector")) return Expansion.DestroyerOfWorlds;
        return Expansion.None;
    }

    private static ForegroundObjectType GetShotTypeForName(string Name)
    {
        if (Name.Contains("Flak")) return ForegroundObjectType.ShotFlakGrenade;
        if (Name.Contains("Grenade")) return ForegroundObjectType.ShotGrenade;
        if (Name.Contains("MLRS")) return ForegroundObjectType.ShotMLRSMissile;
        if (Name.Contains("Missile")) return ForegroundObjectType.ShotMissile;
        if (Name.Contains("Laser") || Name.Contains("Lazer")) return ForegroundObjectType.ShotBasicLazer;
        if (Name.Contains("Lightning") || Name.Contains("Electric")) return ForegroundObjectType.ShotLightning;
        if (Name.Contains("Ion")) return ForegroundObjectType.ShotIon;
        if (Name.Contains("Sniper")) return ForegroundObjectType.ShotMassDriver;
        if (Name.Contains("Artillery") || Name.Contains("Bombard")) return ForegroundObjectType.ShotArtillery;
        if (Name.Contains("Plasma")) return ForegroundObjectType.ShotSiegePlasma;
        if (Name.Contains("Rail")) return ForegroundObjectType.ShotRailgun;
        if (Name.Contains("Implosion")) return ForegroundObjectType.ShotImplosionOnePercent;
        return ForegroundObjectType.ShotBasic;
    }

    /// <summary>
    /// Every case returns the family's own member name, so each icon file is named after its
    /// InitializeTypeFamily member.
    /// </summary>
    private static string GetFarZoomIconName(InitializeTypeFamily Kind)
    {
        switch (Kind)
        {
            case InitializeTypeFamily.Module: return "Module";
            case InitializeTypeFamily.Turret: return "Turret";
            case InitializeTypeFamily.Starship: return "Starship";
            default: return Kind.ToString();
        }
    }
}
