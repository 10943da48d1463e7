using System;
using System.Collections.Generic;

/// <summary>
/// The game's type database: one immutable description per unit type, the default (player-less)
/// unit data and prototype objects built from them, the buy categories and techs, and the fixed
/// tables about ship classes. Every per-type array is indexed by the ForegroundObjectType value and
/// sized ForegroundObjectType.Count; per-class arrays are indexed by the ShipType value.
/// </summary>
public static class DatabaseContent
{
    #region Tables
    public static readonly ForegroundUnitTypeImmutable[] ImmutableUnitTypes = new ForegroundUnitTypeImmutable[(int)ForegroundObjectType.Count];
    /// <summary>
    /// Unit data with no owner (player number -1), used for prototypes, reference lists and costs.
    /// </summary>
    public static readonly ForegroundUnitType[] UnitTypes = new ForegroundUnitType[(int)ForegroundObjectType.Count];
    public static readonly ForegroundObject[] FgPrototypes = new ForegroundObject[(int)ForegroundObjectType.Count];
    public static readonly OtherObject[] OtherPrototypes = new OtherObject[(int)ForegroundObjectType.Count];
    /// <summary>
    /// True for every type that has unit data (and so a prototype); false for shots, explosions,
    /// junk and the other OtherObjects.
    /// </summary>
    public static readonly bool[] FgObjectIsPlayerUnit = new bool[(int)ForegroundObjectType.Count];
    /// <summary>
    /// The mark I prototype of each triangle and bonus fleet class, indexed by ShipType.
    /// </summary>
    public static readonly ForegroundObject[] FgTriangleAndBonusPrototypes = new ForegroundObject[(int)ShipType.Length];
    public static readonly Tech[] TechPrototypes = new Tech[(int)TechType.Length];
    /// <summary>
    /// The lowest-mark unit each tech unlocks (null for techs that unlock no unit), indexed by
    /// TechType.
    /// </summary>
    public static readonly ForegroundUnitType[] TechUnitTypes = new ForegroundUnitType[(int)TechType.Length];
    /// <summary>
    /// The ship class of the unit in TechUnitTypes, or ShipType.None.
    /// </summary>
    public static readonly ShipType[] TechShipTypes = new ShipType[(int)TechType.Length];
    /// <summary>
    /// The buy categories as a human player with no bonus unlocks sees them, indexed by BuyCategory.
    /// </summary>
    public static readonly Buy[] BuyCategories = new Buy[(int)BuyCategory.Length];

    public static readonly bool[] IsZenithType = GetNameFlags("Zenith");
    public static readonly bool[] IsSpireType = GetNameFlags("Spire");

    /// <summary>
    /// Distance needed to come to a stop from each speed when slowing by one each step:
    /// 1 + 2 + ... + speed. Its length bounds the fastest allowed unit: speed times 4 must fit.
    /// </summary>
    public static readonly int[] DecelerationRangeTable1 = GetDecelerationRangeTable(4096);
    #endregion

    #region Ship classes
    /// <summary>
    /// The fleet classes beyond the fighter/bomber/cruiser triangle that a player can unlock.
    /// </summary>
    public static readonly ShipType[] AllBonusShipTypes = new ShipType[] {
        ShipType.Raider, ShipType.Tank, ShipType.Lazer_Gatling, ShipType.Sniper, ShipType.Armored, ShipType.Anti_Armor,
        ShipType.Parasite, ShipType.MLRS, ShipType.Raptor, ShipType.Plane, ShipType.Cutlass, ShipType.Deflector,
        ShipType.Infiltrator, ShipType.Spider, ShipType.Autocannon, ShipType.Teleport_Raider, ShipType.Teleport_Station,
        ShipType.Bulletproof, ShipType.Electric_Shuttle, ShipType.MicroFighter, ShipType.EtherJet, ShipType.Vampire,
        ShipType.Eye_Bot, ShipType.Munitions, ShipType.ZenithBombardment, ShipType.ZenithAutoBomb, ShipType.GrenadeLauncher,
        ShipType.ZenithElectricBomber, ShipType.SentinelFrigate, ShipType.ZenithMirror, ShipType.ZenithParalyzer,
        ShipType.ShieldBooster, ShipType.ZenithBeamFrigate, ShipType.ZenithChameleon, ShipType.ZenithPolarizer,
        ShipType.ZenithViralShredder, ShipType.ImpulseReactionEmitter, ShipType.AcidSprayer, ShipType.Shield,
        ShipType.YounglingCommando, ShipType.YounglingTiger, ShipType.YounglingVulture, ShipType.YounglingWeasel,
        ShipType.YounglingNanoswarm, ShipType.YounglingFirefly, ShipType.YounglingShrike,
        ShipType.SpireArmorRotter, ShipType.SpireBladeSpawner, ShipType.SpireGravityDrain, ShipType.SpireGravityRipper,
        ShipType.SpireMaw, ShipType.SpireMiniRam, ShipType.SpireStealthBattleship, ShipType.SpireTeleportingLeech,
        ShipType.SpireTractorPlatform, ShipType.SpireRailcluster, ShipType.ZenithMedicFrigate, ShipType.TackleDroneLauncher,
        ShipType.ZenithSiegeEngine, ShipType.ZenithReprocessor, ShipType.Saboteur, ShipType.LightningTorpedoFrigate,
        ShipType.ZenithDevestator, ShipType.NeinzulRailpod, ShipType.ZenithHydra, ShipType.NeinzulCombatCarrier,
        ShipType.NeinzulScapegoat, ShipType.NeinzulLaserDrone, ShipType.NeinzulNeedlerDrone, ShipType.NeinzulMLRSDrone,
        ShipType.NeinzulMissileDrone, ShipType.Powerslaver, ShipType.SpireCorvette, ShipType.ProtectorStarship,
        ShipType.LightningStarship, ShipType.TranslocatorStarship,
    };
    /// <summary>
    /// Indexed by ShipType: true for the classes in AllBonusShipTypes.
    /// </summary>
    public static readonly bool[] BonusShipTypeDictionary = GetShipTypeFlags(AllBonusShipTypes);
    /// <summary>
    /// Indexed by ShipType: the triangle and bonus fleet classes, which are the official mobile
    /// military.
    /// </summary>
    public static readonly bool[] MobileMilitaryShipTypes = GetMobileMilitaryShipTypes();
    /// <summary>
    /// The bonus classes available in the current game (their expansion is on). Rebuilt by
    /// RecalculateCurrentBonusShipTypes.
    /// </summary>
    public static readonly List<ShipType> CurrentBonusShipTypes = new List<ShipType>();
    /// <summary>
    /// Classes of the Simple ship selection: the triangle and the plainest bonus classes.
    /// </summary>
    public static readonly List<ShipType> SimpleShipTypeList = new List<ShipType> {
        ShipType.Fighter, ShipType.Bomber, ShipType.Cruiser, ShipType.Raider, ShipType.Tank, ShipType.Lazer_Gatling,
        ShipType.Sniper, ShipType.Armored, ShipType.Anti_Armor, ShipType.MLRS, ShipType.Plane, ShipType.Bulletproof,
        ShipType.Autocannon, ShipType.Spider, ShipType.Raptor, ShipType.EtherJet, ShipType.Electric_Shuttle,
        ShipType.MicroFighter, ShipType.GrenadeLauncher, ShipType.ZenithBombardment, ShipType.ZenithElectricBomber,
    };
    /// <summary>
    /// Classes with fiddly mechanics, only offered in the Complex ship selection.
    /// </summary>
    public static readonly List<ShipType> ComplexShipTypeList = new List<ShipType> {
        ShipType.Parasite, ShipType.Infiltrator, ShipType.Teleport_Raider, ShipType.Teleport_Station, ShipType.Vampire,
        ShipType.Munitions, ShipType.ZenithMirror, ShipType.ZenithParalyzer, ShipType.ZenithChameleon,
        ShipType.ZenithPolarizer, ShipType.ZenithViralShredder, ShipType.ImpulseReactionEmitter, ShipType.Saboteur,
        ShipType.SpireTeleportingLeech, ShipType.SpireGravityDrain, ShipType.SpireTractorPlatform,
        ShipType.ZenithReprocessor, ShipType.TackleDroneLauncher, ShipType.NeinzulScapegoat, ShipType.Powerslaver,
    };
    /// <summary>
    /// The core (mark V) fleet ships that can be unlocked one at a time as a core bonus.
    /// </summary>
    public static readonly ForegroundObjectType[] CoreBonusTypes = new ForegroundObjectType[] {
        ForegroundObjectType.CoreAcidSprayer, ForegroundObjectType.CoreAntiArmorShip, ForegroundObjectType.CoreArmorShip,
        ForegroundObjectType.CoreAutocannonMinipod, ForegroundObjectType.CoreBulletproofFighter, ForegroundObjectType.CoreDeflectorDrone,
        ForegroundObjectType.CoreElectricShuttle, ForegroundObjectType.CoreEtherJet, ForegroundObjectType.CoreEyeBot,
        ForegroundObjectType.CoreGrenadeLauncher, ForegroundObjectType.CoreImpulseReactionEmitter, ForegroundObjectType.CoreInfiltrator,
        ForegroundObjectType.CoreLightningTorpedoFrigate, ForegroundObjectType.CoreMicroFighter, ForegroundObjectType.CoreMLRS,
        ForegroundObjectType.CoreMunitionsBooster, ForegroundObjectType.CoreNeinzulCombatCarrier, ForegroundObjectType.CoreNeinzulRailpod,
        ForegroundObjectType.CoreNeinzulScapegoat, ForegroundObjectType.CoreRaider, ForegroundObjectType.CoreSaboteur,
        ForegroundObjectType.CoreSentinelFrigate, ForegroundObjectType.CoreShieldBearer, ForegroundObjectType.CoreShieldBooster,
        ForegroundObjectType.CoreSniper, ForegroundObjectType.CoreSpaceTank, ForegroundObjectType.CoreSpireArmorRotter,
        ForegroundObjectType.CoreSpireBladeSpawner, ForegroundObjectType.CoreSpireCorvette, ForegroundObjectType.CoreSpireGravityDrain,
        ForegroundObjectType.CoreSpireGravityRipper, ForegroundObjectType.CoreSpireMaw, ForegroundObjectType.CoreSpireMiniRam,
        ForegroundObjectType.CoreSpireRailcluster, ForegroundObjectType.CoreSpireStealthBattleship, ForegroundObjectType.CoreSpireTeleportingLeech,
        ForegroundObjectType.CoreSpireTractorPlatform, ForegroundObjectType.CoreTackleDroneLauncher, ForegroundObjectType.CoreTeleportBattleStation,
        ForegroundObjectType.CoreTeleportRaider, ForegroundObjectType.CoreVorticularCutlass, ForegroundObjectType.CoreYounglingCommando,
        ForegroundObjectType.CoreYounglingFirefly, ForegroundObjectType.CoreYounglingNanoswarm, ForegroundObjectType.CoreYounglingShrike,
        ForegroundObjectType.CoreYounglingTiger, ForegroundObjectType.CoreYounglingVulture, ForegroundObjectType.CoreYounglingWeasel,
        ForegroundObjectType.CoreZenithAutoBomb, ForegroundObjectType.CoreZenithBeamFrigate, ForegroundObjectType.CoreZenithBombardment,
        ForegroundObjectType.CoreZenithChameleon, ForegroundObjectType.CoreZenithDevestator, ForegroundObjectType.CoreZenithElectricBomber,
        ForegroundObjectType.CoreZenithHydra, ForegroundObjectType.CoreZenithMedicFrigate, ForegroundObjectType.CoreZenithMirror,
        ForegroundObjectType.CoreZenithParalyzer, ForegroundObjectType.CoreZenithPolarizer, ForegroundObjectType.CoreZenithReprocessor,
        ForegroundObjectType.CoreZenithSiegeEngine, ForegroundObjectType.CoreZenithViralShredder,
    };
    /// <summary>
    /// Indexed by ForegroundObjectType: true for the types in CoreBonusTypes.
    /// </summary>
    public static readonly bool[] CoreBonusTypeDictionary = GetTypeFlags(CoreBonusTypes);
    #endregion

    #region Reusable objects
    /// <summary>
    /// Per type, the OtherObjects that have left their planet (handed back through
    /// ReleaseReusableObject) and wait to be handed out again by GetNewReusableObject. Cleared
    /// (set to null) when a game is cleared.
    /// </summary>
    public static readonly List<OtherObject>[] ReusableObjects = new List<OtherObject>[(int)ForegroundObjectType.Count];
    public static int NewReusableObjects;
    public static int ReusedObjects;

    /// <summary>
    /// Takes back an OtherObject once it is out of every planet list, so GetNewReusableObject can
    /// hand it out again.
    /// </summary>
    public static void ReleaseReusableObject(OtherObject Object)
    {
        int type = (int)Object.TypeData.Type;
        if (ReusableObjects[type] == null)
            ReusableObjects[type] = new List<OtherObject>();
        ReusableObjects[type].Add(Object);
    }

    /// <summary>
    /// Gives an OtherObject of this type at X,Y on the planet, reusing a released one when there
    /// is one, and puts it into the planet's list for its kind.
    /// </summary>
    public static OtherObject GetNewReusableObject(int X, int Y, Planet Planet, ForegroundObjectType Type)
    {
        List<OtherObject> pool = ReusableObjects[(int)Type];
        OtherObject result;
        if (pool != null && pool.Count > 0)
        {
            result = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            ReusedObjects++;
        }
        else
        {
            result = new OtherObject(Type);
            NewReusableObjects++;
        }
        result.Initialize(X, Y, Planet);

        // The planet keeps each kind in its own list: shots and explosions; resources and
        // wormholes (drawn together, wormholes and energy capsules also listed apart); other
        // objects that move or turn; and still space trash (junk and rocks).
        OtherObjectTypeData typeData = result.TypeData;
        if (typeData.IsShot || typeData.IsExplosion)
            Planet.FgOtherShotsExplosions.Add(result);
        else if (typeData.IsResource || typeData.IsWormhole)
        {
            Planet.FgResources.Add(result);
            if (typeData.IsWormhole)
                Planet.FgWormholes.Add(result);
            if (Type == ForegroundObjectType.EnergyCapsule)
                Planet.FgEnergyCapsules.Add(result);
        }
        else if (typeData.NeedsMobileData)
            Planet.FgOtherMoving.Add(result);
        else
            Planet.FgOther.Add(result);
        return result;
    }
    #endregion

    #region Staged load
    public const int NUMBER_OF_STEPS_IN_UPDATE = 4;

    /// <summary>
    /// Step 1: other-object data and prototypes, techs and buy categories. Step 2: the immutable
    /// unit types (which read the buy categories). Step 3: default unit data and prototypes.
    /// Step 4: tech lookups, the techs' own data and the bonus class lists. Steps must run in
    /// order, one to four.
    /// </summary>
    public static void Update(int Step)
    {
        switch (Step)
        {
            case 1:
                // The unit types read class and hull names while they are built.
                if (ShipTypeData.Dictionary[(int)ShipType.None] == null)
                    ShipTypeData.Initialize();
                if (HullTypeData.Dictionary[(int)HullType.None] == null)
                    HullTypeData.Initialize();
                for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < FirstUnitType; type++)
                {
                    OtherObjectTypeData.List[(int)type] = new OtherObjectTypeData(type);
                    OtherPrototypes[(int)type] = new OtherObject(type);
                }
                for (TechType tech = TechType.None; tech < TechType.Length; tech++)
                    TechPrototypes[(int)tech] = new Tech(tech);
                for (BuyCategory category = BuyCategory.None; category < BuyCategory.Length; category++)
                    BuyCategories[(int)category] = new Buy(category, false, false, Mat.One, null, -1, null, null, null, null);
                break;
            case 2:
                for (ForegroundObjectType type = FirstUnitType; type < ForegroundObjectType.Count; type++)
                {
                    ImmutableUnitTypes[(int)type] = null;
                    if (!Enum.IsDefined(typeof(ForegroundObjectType), type))
                        continue;
                    ForegroundUnitTypeImmutable immutable = new ForegroundUnitTypeImmutable(type);
                    // Description-only names (a family's bare name beside its "...I" mark) are
                    // never initialized and get no entry.
                    if (immutable.IsInitialized)
                        ImmutableUnitTypes[(int)type] = immutable;
                }
                for (int i = 0; i < ImmutableUnitTypes.Length; i++)
                    if (ImmutableUnitTypes[i] != null)
                        ImmutableUnitTypes[i].DoPostAllImmutableCreationChecks();
                break;
            case 3:
                for (int i = 0; i < FgTriangleAndBonusPrototypes.Length; i++)
                    FgTriangleAndBonusPrototypes[i] = null;
                for (int i = 0; i < ImmutableUnitTypes.Length; i++)
                {
                    ForegroundUnitTypeImmutable immutable = ImmutableUnitTypes[i];
                    FgObjectIsPlayerUnit[i] = immutable != null;
                    if (immutable == null)
                    {
                        UnitTypes[i] = null;
                        FgPrototypes[i] = null;
                        continue;
                    }
                    UnitTypes[i] = new ForegroundUnitType(immutable, -1, false);
                    FgPrototypes[i] = new ForegroundObject(-1, 0, 0, -1, immutable.Type, ActionStatus.Normal, false, UnitTypes[i]);
                    if (immutable.IsTriangleOrBonusFleetShip && immutable.ShipLevel == 1 && !immutable.IsMercenaryShip &&
                        FgTriangleAndBonusPrototypes[(int)immutable.ShipType] == null)
                        FgTriangleAndBonusPrototypes[(int)immutable.ShipType] = FgPrototypes[i];
                }
                unitTypesAreLoaded = true;
                break;
            case 4:
                for (int i = 0; i < TechUnitTypes.Length; i++)
                {
                    TechUnitTypes[i] = null;
                    TechShipTypes[i] = ShipType.None;
                }
                for (int i = 0; i < UnitTypes.Length; i++)
                {
                    ForegroundUnitType unitType = UnitTypes[i];
                    if (unitType == null || unitType.Immutable.Prerequisite == TechType.None)
                        continue;
                    int tech = (int)unitType.Immutable.Prerequisite;
                    if (TechUnitTypes[tech] != null && TechUnitTypes[tech].Immutable.ShipLevel <= unitType.Immutable.ShipLevel)
                        continue;
                    TechUnitTypes[tech] = unitType;
                    TechShipTypes[tech] = unitType.Immutable.ShipType;
                }
                for (TechType tech = TechType.None + 1; tech < TechType.Length; tech++)
                    TechPrototypes[(int)tech].InitializeType();
                ResetUnlockedShipTypes();
                break;
        }
    }

    public static void UpdateDoAllSteps()
    {
        for (int step = 1; step <= NUMBER_OF_STEPS_IN_UPDATE; step++)
            Update(step);
    }

    /// <summary>
    /// Types before this are OtherObjects (shots, explosions, wormholes, resources, junk, rocks and
    /// retired types); this and every later type is a unit type.
    /// </summary>
    public const ForegroundObjectType FirstUnitType = ForegroundObjectType.SpireCivilianLeaderOutpost;

    /// <summary>
    /// Set once step 3 has built the prototypes, so checks that need them know they can rely on
    /// them.
    /// </summary>
    private static bool unitTypesAreLoaded;
    #endregion

    #region Bonus classes
    /// <summary>
    /// The current bonus classes are those whose expansion is on in this game.
    /// </summary>
    public static void RecalculateCurrentBonusShipTypes()
    {
        CurrentBonusShipTypes.Clear();
        for (int i = 0; i < AllBonusShipTypes.Length; i++)
            if (GetIsExpansionOfShipTypeEnabled(AllBonusShipTypes[i]))
                CurrentBonusShipTypes.Add(AllBonusShipTypes[i]);
    }

    /// <summary>
    /// After players are restored: rebuilds the current bonus classes and adds every class a
    /// player has already unlocked, so a loaded game keeps the classes its players use.
    /// </summary>
    public static void ResetUnlockedShipTypes()
    {
        RecalculateCurrentBonusShipTypes();
        if (Game.Instance == null || Game.Instance.players == null)
            return;
        for (int p = 0; p < Game.Instance.players.Length; p++)
        {
            Player player = Game.Instance.players[p];
            if (player == null || player.UnlockedBonusShipTypes == null)
                continue;
            for (int i = 0; i < player.UnlockedBonusShipTypes.Count; i++)
                if (BonusShipTypeDictionary[(int)player.UnlockedBonusShipTypes[i]] && !CurrentBonusShipTypes.Contains(player.UnlockedBonusShipTypes[i]))
                    CurrentBonusShipTypes.Add(player.UnlockedBonusShipTypes[i]);
        }
    }

    /// <summary>
    /// A triangle or bonus class is disabled when the ship selection leaves it out (Simple keeps
    /// only SimpleShipTypeList, Normal leaves out ComplexShipTypeList; a human player's starting
    /// class is never a complex one), or, once the unit types are loaded, when it has no mark I
    /// ship or its mark I ship is disabled for another reason.
    /// </summary>
    public static bool IsTriangleOrBonusShipTypeDisabled(ShipType Type, bool IsNonAIPlayer, bool MustBeStarterType)
    {
        ShipDifficulty availableShips = Game.Instance.Options.AvailableShips;
        if (availableShips == ShipDifficulty.Simple && !SimpleShipTypeList.Contains(Type))
            return true;
        if (availableShips != ShipDifficulty.Complex && ComplexShipTypeList.Contains(Type))
            return true;
        if (IsNonAIPlayer && MustBeStarterType && ComplexShipTypeList.Contains(Type))
            return true;
        if (!unitTypesAreLoaded)
            return false;
        ForegroundObject prototype = FgTriangleAndBonusPrototypes[(int)Type];
        if (prototype == null)
            return true;
        return IsShipDisabledForNonTriangleOrBonusRelatedReason(IsNonAIPlayer, prototype.UnitData.Immutable.Type);
    }

    /// <summary>
    /// A type is disabled when it has no unit data, its expansion is off, or a lobby option turns
    /// off what it is (cloaking, teleporting, heavy defenses, mines, parasites, starships, turrets,
    /// tractor beams). For human players, AI-only types count as disabled too.
    /// </summary>
    public static bool IsShipDisabledForNonTriangleOrBonusRelatedReason(bool IsNonAIPlayer, ForegroundObjectType Type)
    {
        ForegroundUnitTypeImmutable immutable = ImmutableUnitTypes[(int)Type];
        if (immutable == null)
            return true;
        if (immutable.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)immutable.AssociatedExpansion])
            return true;
        CurrentOptions options = Game.Instance.Options;
        if (immutable.HasCloaking && !options.HasCloaking)
            return true;
        if (immutable.UsesTeleportation && !options.HasTeleporting)
            return true;
        if (immutable.ShipType == ShipType.Heavy_Defense && !options.HasHeavyDefense)
            return true;
        if (immutable.ShipType == ShipType.Mine && !options.HasMines)
            return true;
        if (immutable.ShipType == ShipType.Parasite && !options.HasParasites)
            return true;
        if (immutable.IsStarship && !options.HasStarships)
            return true;
        if (immutable.IsTurret && !options.HasTurrets)
            return true;
        if (immutable.NumberTractorBeams > 0 && !options.HasTractorBeams)
            return true;
        if (IsNonAIPlayer && immutable.Prerequisite == TechType.None && immutable.AIOnly_SpecialTypePrerequisite != ForegroundObjectType.None)
            return true;
        return false;
    }

    private static bool GetIsExpansionOfShipTypeEnabled(ShipType Type)
    {
        // Before the unit types are loaded no class can be ruled out by its expansion.
        ForegroundObject prototype = FgTriangleAndBonusPrototypes[(int)Type];
        if (prototype == null)
            return !unitTypesAreLoaded;
        Expansion expansion = prototype.UnitData.Immutable.AssociatedExpansion;
        return expansion == Expansion.None || Game.Instance.Options.EnabledExpansions[(int)expansion];
    }
    #endregion

    #region Export
    /// <summary>
    /// Writes the secondary statistics of every unit type (ranges, speed, reload, shots, energy,
    /// caps) to an Excel sheet next to the game. Only types with unit data are listed;
    /// IncludeOmitted also lists the types left out of the attack-strength export.
    /// </summary>
    public static void ExportExcelSecondaries(bool IncludeOmitted)
    {
        ExcelDataTable table = new ExcelDataTable();
        table.TableName = "Secondaries";
        ExcelDataRow header = table.AddRow();
        string[] headings = { "Type", "Name", "ShipType", "Mark", "Range", "Speed", "Reload", "Secondary Shots", "Max Targets", "Energy", "Metal", "Cap" };
        for (int i = 0; i < headings.Length; i++)
            header.AddCell(headings[i], "s21");
        for (int i = 0; i < UnitTypes.Length; i++)
        {
            ForegroundUnitType unitType = UnitTypes[i];
            if (unitType == null)
                continue;
            ForegroundUnitTypeImmutable immutable = unitType.Immutable;
            if (!IncludeOmitted && immutable.IsOmittedFromAttackStrengthExport)
                continue;
            ExcelDataRow row = table.AddRow();
            row.AddCell(immutable.Type.ToString(), "s22");
            row.AddCell(immutable.TypeName, "s22");
            row.AddCell(immutable.ShipType.ToString(), "s22");
            row.AddCell(immutable.ShipLevel.ToString(), "s22");
            row.AddCell(immutable.AttackRange.ToString(), "s22");
            row.AddCell(immutable.BaseMoveSpeed.ToString(), "s22");
            row.AddCell(immutable.BaseAttackRechargeSeconds.ToString(), "s22");
            row.AddCell(immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0).ToString(), "s22");
            row.AddCell(immutable.MaximumTargetsHit.ToString(), "s22");
            row.AddCell(immutable.BaseEnergyUse.ToString(), "s22");
            row.AddCell((immutable.BaseMetalCost + immutable.BaseOtherMetalCost).ToString(), "s22");
            row.AddCell(immutable.BaseShipCap.ToString(), "s22");
        }
        ExcelExport.ExportExcel("Secondaries.xls", table);
    }
    #endregion

    #region Table builders
    private static bool[] GetNameFlags(string NamePart)
    {
        bool[] result = new bool[(int)ForegroundObjectType.Count];
        foreach (ForegroundObjectType type in Enum.GetValues(typeof(ForegroundObjectType)))
            if (type < ForegroundObjectType.Count && type.ToString().Contains(NamePart))
                result[(int)type] = true;
        return result;
    }

    private static bool[] GetShipTypeFlags(ShipType[] Types)
    {
        bool[] result = new bool[(int)ShipType.Length];
        for (int i = 0; i < Types.Length; i++)
            result[(int)Types[i]] = true;
        return result;
    }

    private static bool[] GetTypeFlags(ForegroundObjectType[] Types)
    {
        bool[] result = new bool[(int)ForegroundObjectType.Count];
        for (int i = 0; i < Types.Length; i++)
            result[(int)Types[i]] = true;
        return result;
    }

    private static bool[] GetMobileMilitaryShipTypes()
    {
        bool[] result = GetShipTypeFlags(AllBonusShipTypes);
        result[(int)ShipType.Fighter] = true;
        result[(int)ShipType.Bomber] = true;
        result[(int)ShipType.Cruiser] = true;
        return result;
    }

    private static int[] GetDecelerationRangeTable(int Length)
    {
        int[] result = new int[Length];
        for (int speed = 1; speed < Length; speed++)
            result[speed] = result[speed - 1] + speed;
        return result;
    }
    #endregion
}
