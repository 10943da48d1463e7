/*
 * Builds the SubTypes list of unit types that a Buy entry may produce, for a given range of marks.
 * The starship and Neinzul drone helpers each pass families of up to five types, ordered by mark,
 * to CtorHelperAddTypesByMarks. That method picks the entries whose mark falls in the requested
 * range and hands each one to AddSubType. AddSubType applies this object's filters before
 * appending: AI faction restrictions, unlocked and corrupted bonus ship types, core bonus types
 * and special-type prerequisites. The result depends on Game.Instance.Options at call time and on
 * the unlock collections and AIData already being set on this object.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public partial class Buy
{
    /// <summary>
    /// Adds starship families for marks StartingMark through EndingMark. With the default
    /// ShipType.None it adds the generic families. With a specific ship type it adds only that
    /// type's modular family, such as RiotStarship, SpireCorvette or ProtectorStarship. A modular
    /// family is also added when the range is exactly 5 to 5. Each family is gated by the game
    /// options and expansions it depends on.
    /// </summary>
    private void CtorHelperAddStarshipConstructorTypesForMarks(int StartingMark, int EndingMark, ShipType IsForModularShipType = ShipType.None)
    {
        bool bIsForGenericClass = IsForModularShipType == ShipType.None;
        // Only the exact range (5,5) turns this on. Even then, a family contributes only if it has
        // a non-None fifth entry. For example, the riot control family lists three marks, so (5,5)
        // adds nothing from it, while the Spire corvette family adds CoreSpireCorvette.
        bool bIsForAllMods = ( StartingMark == 5 && EndingMark == 5 );

        // Without starships in the game options nothing is added at all, whatever modular type was
        // requested.
        if (!Game.Instance.Options.HasStarships)
            return;

        if ( bIsForGenericClass )
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LightStarship,
                ForegroundObjectType.Flagship, ForegroundObjectType.FlagshipIII, ForegroundObjectType.FlagshipIV,
                ForegroundObjectType.FlagshipV);
        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithStarshipI,
                ForegroundObjectType.ZenithStarshipII, ForegroundObjectType.ZinthStarship, ForegroundObjectType.ZenithStarshipIV,
                ForegroundObjectType.ZenithStarshipV);
        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireStarshipI,
                ForegroundObjectType.SpireStarshipII, ForegroundObjectType.SpireStarship, ForegroundObjectType.SpireStarshipIV,
                ForegroundObjectType.SpireStarshipV);
        // With cloaking off, the last three slots become None and are skipped. Range 1 to 5 then
        // yields only RaidStarship and RaidStarshipII. With cloaking on it yields all five.
        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.RaidStarship,
                ForegroundObjectType.RaidStarshipII,
                Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakerStarshipII : ForegroundObjectType.None,
                Game.Instance.Options.HasCloaking ? ForegroundObjectType.LeadershipStarshipII : ForegroundObjectType.None,
                Game.Instance.Options.HasCloaking ? ForegroundObjectType.LeadershipStarshipIII : ForegroundObjectType.None );


        if (Game.Instance.Options.HasParasites)
        {
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LeechStarship,
                ForegroundObjectType.LeechStarshipII, ForegroundObjectType.LeechStarshipIII, ForegroundObjectType.LeechStarshipIV,
                ForegroundObjectType.LeechStarshipV);
        }

        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Dreadnought,
                                        ForegroundObjectType.DreadnoughtII, ForegroundObjectType.DreadnoughtIII, ForegroundObjectType.DreadnoughtIV,
                                        ForegroundObjectType.DreadnoughtV);

        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.BomberStarship,
                                        ForegroundObjectType.BomberStarshipII, ForegroundObjectType.BomberStarshipIII, ForegroundObjectType.BomberStarshipIV,
                                        ForegroundObjectType.BomberStarshipV);

        if (( IsForModularShipType == ShipType.RiotStarship || bIsForAllMods ) )
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.RiotControlStarshipI,
                ForegroundObjectType.RiotControlStarshipII,
                ForegroundObjectType.RiotControlStarshipIII);

        // This block needs both the ZenithRemnant expansion and cloaking enabled.
        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] && Game.Instance.Options.HasCloaking)
        {
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.CloakerStarship,
                    ForegroundObjectType.CloakerStarshipII, ForegroundObjectType.CloakerStarshipIII);
            // The four leading None slots place BeamStarship at mark 5 only. A range of 1 to 4
            // adds nothing from this call, and a range that includes 5 adds just BeamStarship.
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.None,
                    ForegroundObjectType.None, ForegroundObjectType.None,
                    ForegroundObjectType.None, ForegroundObjectType.BeamStarship);
            if (Game.Instance.Options.HasCloaking)
                if (bIsForGenericClass)
                    CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.None,
                        ForegroundObjectType.None, ForegroundObjectType.None,
                        ForegroundObjectType.None, ForegroundObjectType.WarbirdStarship);
        }

        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
        {
            // This family lists four marks, so a mark-5 request adds nothing from it.
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulEnclaveStarship,
                    ForegroundObjectType.NeinzulEnclaveStarshipII, ForegroundObjectType.NeinzulEnclaveStarshipIII,
                    ForegroundObjectType.NeinzulEnclaveStarshipIV);
        }

        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
        {
            if ( ( IsForModularShipType == ShipType.SpireCorvette || bIsForAllMods ) )
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireCorvette,
                    ForegroundObjectType.SpireCorvetteII, ForegroundObjectType.SpireCorvetteIII, ForegroundObjectType.SpireCorvetteIV,
                    ForegroundObjectType.CoreSpireCorvette);
        }

        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
        {
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithDevestator,
                    ForegroundObjectType.ZenithDevestatorII, ForegroundObjectType.ZenithDevestatorIII, ForegroundObjectType.ZenithDevestatorIV,
                    ForegroundObjectType.CoreZenithDevestator);

            if ((IsForModularShipType == ShipType.ProtectorStarship || bIsForAllMods))
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ProtectorStarship,
                    ForegroundObjectType.ProtectorStarshipII, ForegroundObjectType.ProtectorStarshipIII, ForegroundObjectType.ProtectorStarshipIV,
                    ForegroundObjectType.CoreProtectorStarship);
        }

        // This second ChildrenOfNeinzul block adds three more generic families, each with five
        // marks.
        if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
        {
            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulCombatCarrier,
                    ForegroundObjectType.NeinzulCombatCarrierII, ForegroundObjectType.NeinzulCombatCarrierIII, ForegroundObjectType.NeinzulCombatCarrierIV,
                    ForegroundObjectType.CoreNeinzulCombatCarrier);

            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LightningStarship,
                    ForegroundObjectType.LightningStarshipII, ForegroundObjectType.LightningStarshipIII,
                    ForegroundObjectType.LightningStarshipIV, ForegroundObjectType.LightningStarshipV);

            if (bIsForGenericClass)
                CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.TranslocatorStarship,
                    ForegroundObjectType.TranslocatorStarshipII, ForegroundObjectType.TranslocatorStarshipIII,
                    ForegroundObjectType.TranslocatorStarshipIV, ForegroundObjectType.TranslocatorStarshipV);
        }

        // The scout family has four marks and needs no expansion; it is still skipped for modular
        // ship types.
        if (bIsForGenericClass)
            CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ScoutStarship,
                ForegroundObjectType.ScoutStarshipII, ForegroundObjectType.ScoutStarshipIII, ForegroundObjectType.ScoutStarshipIV);
    }

    /// <summary>
    /// Adds the four Neinzul drone families, each with marks 1 to 4, for the given range. Unlike
    /// the starship helper, it checks no game options or ship type. Those conditions, if any,
    /// belong to the caller, and AddSubType still applies its filters.
    /// </summary>
    private void CtorHelperAddNeinzulDroneTypesForMarks(int StartingMark, int EndingMark)
    {
        CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulLaserDrone,
            ForegroundObjectType.NeinzulLaserDroneII, ForegroundObjectType.NeinzulLaserDroneIII,
            ForegroundObjectType.NeinzulLaserDroneIV);
        CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulNeedlerDrone,
            ForegroundObjectType.NeinzulNeedlerDroneII, ForegroundObjectType.NeinzulNeedlerDroneIII,
            ForegroundObjectType.NeinzulNeedlerDroneIV);
        CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulMLRSDrone,
            ForegroundObjectType.NeinzulMLRSDroneII, ForegroundObjectType.NeinzulMLRSDroneIII,
            ForegroundObjectType.NeinzulMLRSDroneIV);
        CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulMissileDrone,
            ForegroundObjectType.NeinzulMissileDroneII, ForegroundObjectType.NeinzulMissileDroneIII,
            ForegroundObjectType.NeinzulMissileDroneIV);
    }

    /// <summary>
    /// Maps argument position to mark number: index 0 is mark 1 and index 4 is mark 5. Any
    /// arguments past the fifth are ignored. Each non-None entry whose mark lies within
    /// StartingMark..EndingMark inclusive is passed to AddSubType, in mark order. For example,
    /// (2,3) with five types adds the second and third. If StartingMark is greater than EndingMark,
    /// nothing is added.
    /// </summary>
    private void CtorHelperAddTypesByMarks(int StartingMark, int EndingMark, params ForegroundObjectType[] TypesByMark)
    {
        // Missing positions default to None, so shorter families and None placeholders are both
        // skipped by the checks below.
        ForegroundObjectType mark = TypesByMark.Length > 0 ? TypesByMark[0] : ForegroundObjectType.None;
        ForegroundObjectType mark2 = TypesByMark.Length > 1 ? TypesByMark[1] : ForegroundObjectType.None;
        ForegroundObjectType mark3 = TypesByMark.Length > 2 ? TypesByMark[2] : ForegroundObjectType.None;
        ForegroundObjectType mark4 = TypesByMark.Length > 3 ? TypesByMark[3] : ForegroundObjectType.None;
        ForegroundObjectType mark5 = TypesByMark.Length > 4 ? TypesByMark[4] : ForegroundObjectType.None;

        if (mark != ForegroundObjectType.None && StartingMark <= 1 && EndingMark >= 1)
            AddSubType(mark);
        if (mark2 != ForegroundObjectType.None && StartingMark <= 2 && EndingMark >= 2)
            AddSubType(mark2);
        if (mark3 != ForegroundObjectType.None && StartingMark <= 3 && EndingMark >= 3)
            AddSubType(mark3);
        if (mark4 != ForegroundObjectType.None && StartingMark <= 4 && EndingMark >= 4)
            AddSubType(mark4);
        if (mark5 != ForegroundObjectType.None && StartingMark <= 5 && EndingMark >= 5)
            AddSubType(mark5);
    }

    /// <summary>
    /// Appends Type to SubTypes unless a filter rejects it. Rejection is a silent return. The AI
    /// filters run first, then a bonus check chosen by category, then the special-type
    /// prerequisite.
    /// </summary>
    private void AddSubType(ForegroundObjectType Type)
    {
        if (IsForAI)
        {
            if (AIData != null && AIData.MostlyRestrictedToZenithTypes)
                switch (this.Type)
                {
                    case BuyCategory.I:
                    case BuyCategory.II:
                    case BuyCategory.III:
                    case BuyCategory.IV:
                        if (!Type.ToString().Contains("Zenith"))
                            return;
                        break;
                }
            if (AIData != null && AIData.MostlyRestrictedtoSpireTypes)
                switch (this.Type)
                {
                    case BuyCategory.I:
                    case BuyCategory.II:
                    case BuyCategory.III:
                    case BuyCategory.IV:
                        switch (Type)
                        {
                            case ForegroundObjectType.SpireStealthBattleship:
                            case ForegroundObjectType.SpireStealthBattleshipII:
                            case ForegroundObjectType.SpireStealthBattleshipIII:
                            case ForegroundObjectType.SpireStealthBattleshipIV:
                            case ForegroundObjectType.CoreSpireStealthBattleship:

                            case ForegroundObjectType.SpireArmorRotter:
                            case ForegroundObjectType.SpireArmorRotterII:
                            case ForegroundObjectType.SpireArmorRotterIII:
                            case ForegroundObjectType.SpireArmorRotterIV:
                            case ForegroundObjectType.CoreSpireArmorRotter:

                            case ForegroundObjectType.SpireBladeSpawner:
                            case ForegroundObjectType.SpireBladeSpawnerII:
                            case ForegroundObjectType.SpireBladeSpawnerIII:
                            case ForegroundObjectType.SpireBladeSpawnerIV:
                            case ForegroundObjectType.CoreSpireBladeSpawner:

                            case ForegroundObjectType.SpireGravityDrain:
                            case ForegroundObjectType.SpireGravityDrainII:
                            case ForegroundObjectType.SpireGravityDrainIII:
                            case ForegroundObjectType.SpireGravityDrainIV:
                            case ForegroundObjectType.CoreSpireGravityDrain:

                            case ForegroundObjectType.SpireGravityRipper:
                            case ForegroundObjectType.SpireGravityRipperII:
                            case ForegroundObjectType.SpireGravityRipperIII:
                            case ForegroundObjectType.SpireGravityRipperIV:
                            case ForegroundObjectType.CoreSpireGravityRipper:

                            case ForegroundObjectType.SpireMaw:
                            case ForegroundObjectType.SpireMawII:
                            case ForegroundObjectType.SpireMawIII:
                            case ForegroundObjectType.SpireMawIV:
                            case ForegroundObjectType.CoreSpireMaw:

                            case ForegroundObjectType.SpireMiniRam:
                            case ForegroundObjectType.SpireMiniRamII:
                            case ForegroundObjectType.SpireMiniRamIII:
                            case ForegroundObjectType.SpireMiniRamIV:
                            case ForegroundObjectType.CoreSpireMiniRam:

                            case ForegroundObjectType.SpireTeleportingLeech:
                            case ForegroundObjectType.SpireTeleportingLeechII:
                            case ForegroundObjectType.SpireTeleportingLeechIII:
                            case ForegroundObjectType.SpireTeleportingLeechIV:
                            case ForegroundObjectType.CoreSpireTeleportingLeech:

                            case ForegroundObjectType.SpireTractorPlatform:
                            case ForegroundObjectType.SpireTractorPlatformII:
                            case ForegroundObjectType.SpireTractorPlatformIII:
                            case ForegroundObjectType.SpireTractorPlatformIV:
                            case ForegroundObjectType.CoreSpireTractorPlatform:

                            case ForegroundObjectType.SpireRailcluster:
                            case ForegroundObjectType.SpireRailclusterII:
                            case ForegroundObjectType.SpireRailclusterIII:
                            case ForegroundObjectType.SpireRailclusterIV:
                            case ForegroundObjectType.CoreSpireRailcluster:
                                // Listed Spire types fall through to here and continue to the
                                // remaining checks.
                                break;
                            default:
                                // Any type not listed is dropped for a Spire-restricted AI in
                                // these categories.
                                return;
                        }
                        break;
                }
        }

        // Core entries check core bonus unlocks; every other category checks bonus ship unlocks
        // instead.
        if (this.Type == BuyCategory.Core)
        {
            // Applies only to AI with an unlocked core bonus collection. A type flagged as a core
            // bonus type is kept only if it has been unlocked. Types not flagged always pass.
            if (UnlockedCoreBonusTypes != null && IsForAI)
                if (DatabaseContent.CoreBonusTypeDictionary[(int)Type] && !UnlockedCoreBonusTypes.Contains(Type))
                    return;
        }
        else
        {
            // Applies only to AI with an unlocked bonus ship collection. The check uses the
            // prototype's ShipType rather than the object type itself.
            if (this.UnlockedBonusShipTypes != null && IsForAI)
            {
                ForegroundUnitType prototype = DatabaseContent.FgPrototypes[(int)Type].UnitData;
                // Types with a niche image, and mercenary ships, bypass the bonus ship check
                // entirely.
                if (prototype.Immutable.NicheImage == null &&
                    prototype.Immutable.IsMercenaryShip == false)
                    if (DatabaseContent.BonusShipTypeDictionary[(int)prototype.Immutable.ShipType] &&
                        (!UnlockedBonusShipTypes.Contains(prototype.Immutable.ShipType) ||
                         CorruptedBonusShipTypes.Contains(prototype.Immutable.ShipType)))
                        return;
            }
        }

        // Unlike the checks above, this one also applies when IsForAI is false, whenever
        // UnlockedSpecialTypes is set.
        if (this.UnlockedSpecialTypes != null)
        {
            ForegroundUnitTypeImmutable prototype = DatabaseContent.ImmutableUnitTypes[(int)Type];
            // A type with no prototype, or with no prerequisite, passes. Otherwise its
            // prerequisite must be among the unlocked special types.
            if (prototype != null && prototype.AIOnly_SpecialTypePrerequisite != ForegroundObjectType.None &&
                !this.UnlockedSpecialTypes.Contains(prototype.AIOnly_SpecialTypePrerequisite)) return;
        }

        // Nothing here prevents duplicates, so adding the same type twice leaves two entries.
        SubTypes.Add(Type);
    }

    /// <summary>
    /// Calls AddSubType NumberOfTimesToAdd times, so a type that passes the filters appears that
    /// many times in SubTypes. A count of zero or less adds nothing. Each pass reruns the same
    /// filters against the same state.
    /// </summary>
    private void AddSubType(ForegroundObjectType Type, int NumberOfTimesToAdd)
    {
        for (int i = 0; i < NumberOfTimesToAdd; i++)
            AddSubType(Type);
    }
}
