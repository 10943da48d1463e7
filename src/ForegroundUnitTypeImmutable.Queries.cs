using System;

public partial class ForegroundUnitTypeImmutable
{
    #region Targeting
    /// <summary>
    /// Invincible types (including modules that make no force field) can never be shot at.
    /// </summary>
    public bool GetIsEverTargetable()
    {
        return !IsInvincible;
    }

    /// <summary>
    /// Targetable, and not marked as never picked by automatic targeting.
    /// </summary>
    public bool GetIsEverAutoTargetable()
    {
        return GetIsEverTargetable() && PlayerAutoTargetLevel != PlayerAutoTargetLevel.None;
    }

    /// <summary>
    /// Whether automatic targeting may pick this object. DirectOnly types are only shot when
    /// ordered directly, so automatic targeting skips them.
    /// </summary>
    public bool GetIsAutoTargetable(ForegroundObject Object, Player ByPlayer)
    {
        if (!GetIsEverAutoTargetable())
            return false;
        return PlayerAutoTargetLevel != PlayerAutoTargetLevel.DirectOnly;
    }

    /// <summary>
    /// A player may order an attack on anything that can ever be targeted, DirectOnly types
    /// included; only None types are refused.
    /// </summary>
    public bool GetIsManuallyTargetable(Player ByPlayer)
    {
        return GetIsEverTargetable() && PlayerAutoTargetLevel != PlayerAutoTargetLevel.None;
    }

    /// <summary>
    /// True when the shots of Shooter can never hurt Target: the immunity half of
    /// CalculateUnhittableTypes.
    /// </summary>
    public static bool GetIsImmune(ForegroundUnitTypeImmutable Target, ForegroundUnitTypeImmutable Shooter)
    {
        if (Target.IsInvincible) return true;
        if (Target.ImmuneToElectricShots && Shooter.ShotIsElectric) return true;
        if (Target.Bulletproof && Shooter.ShotIsShell) return true;
        if (Target.IsImmuneToMissiles && Shooter.ShotIsMissile) return true;
        if (Target.IsImmuneToDarkMatter && Shooter.ShotIsDarkMatter) return true;
        if (Target.IsImmuneToAntimatterBombs && Shooter.ShotIsAntimatterBomb) return true;
        if (Target.IsImmuneToMassDriver && Shooter.ShotIsMassDriver) return true;
        if (Target.IsImmuneToArtillery && Shooter.ShotIsArtillery) return true;
        if (Target.IsImmuneToSnipers && Shooter.ShotIsSniperBlockable) return true;
        if (Target.IsImmuneToBlades && Shooter.ShotIsBlades) return true;
        if (Target.IsImmuneToFusionCutter && Shooter.ShotIsFusionCutter) return true;
        if (Target.IsImmuneToAreaOfEffectDamage && (Shooter.ShotIsAreaOfEffect || Shooter.ExplosionsEqualsDeath) && !Shooter.CanShootAOEImmuneTargetsDirectly && !Shooter.IsImmuneToImmunityToAreaOfEffectDamage) return true;
        if (Target.IsImmuneToLineAttackDamage && (Shooter.ShotIsBeamWeapon || Shooter.BeamWeaponStrengthConsumedByDoingDamage)) return true;
        return false;
    }
    #endregion

    #region Shots
    /// <summary>
    /// Secondary shots: the fixed count, plus one per so many carrier list entries and one per so
    /// many transported units when the type gains shots that way.
    /// </summary>
    public int GetEffectiveNumberOfSecondaryShots(FInt CarrierListEntries, int TransportedUnits)
    {
        int result = NumberSecondaryShots;
        if (GainsOneSecondaryShotPerThisManyCarrierListEntries > 0)
            result += (CarrierListEntries / GainsOneSecondaryShotPerThisManyCarrierListEntries).IntValue;
        if (GainsOneSecondaryShotPerThisManyTransportedUnits > 0)
            result += TransportedUnits / GainsOneSecondaryShotPerThisManyTransportedUnits;
        return result;
    }

    /// <summary>
    /// How a shot type spreads: shots per salvo, how many extra targets its fragments can reach,
    /// the fragment type, and how many times it splits. Grenades split into grenade explosions,
    /// more widely at higher marks; every other shot is a single shot.
    /// </summary>
    public static void GetShotTypeData(ForegroundObjectType ShotType, out int BaseShotCount, out int MaxSubShotStepDown, out ForegroundObjectType SubShotType, out int SubShotCount)
    {
        BaseShotCount = 1;
        MaxSubShotStepDown = 0;
        SubShotType = ForegroundObjectType.None;
        SubShotCount = 0;
        int mark = 0;
        switch (ShotType)
        {
            case ForegroundObjectType.ShotGrenade: case ForegroundObjectType.ShotFlakGrenade: mark = 1; break;
            case ForegroundObjectType.ShotGrenadeII: case ForegroundObjectType.ShotFlakGrenadeII: mark = 2; break;
            case ForegroundObjectType.ShotGrenadeIII: case ForegroundObjectType.ShotFlakGrenadeIII: mark = 3; break;
            case ForegroundObjectType.ShotGrenadeIV: case ForegroundObjectType.ShotFlakGrenadeIV: mark = 4; break;
            case ForegroundObjectType.ShotGrenadeV: case ForegroundObjectType.ShotFlakGrenadeV: mark = 5; break;
        }
        if (mark == 0)
            return;
        MaxSubShotStepDown = 2 * mark;
        SubShotType = ForegroundObjectType.ExplosionGrenade;
        SubShotCount = 1;
    }

    /// <summary>
    /// The hulls this type hits harder or softer than normal, as "Hull xN" entries (for example
    /// "Polycrystal x3"), built once and cached. Empty when every multiplier is the neutral 1.
    /// </summary>
    public string GetAttackHullBonusesString(UnityRenderer R)
    {
        if (attackHullBonusesString != null)
            return attackHullBonusesString;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 1; i < AttackAgainstHullTypeBonuses.Length; i++)
        {
            if (AttackAgainstHullTypeBonuses[i] == Mat.One)
                continue;
            if (builder.Length > 0)
                builder.Append(",  ");
            builder.Append(HullTypeData.Dictionary[i].Name).Append(" x").Append(AttackAgainstHullTypeBonuses[i].ToDoubleNonSim().ToString("0.##"));
        }
        attackHullBonusesString = builder.ToString();
        return attackHullBonusesString;
    }
    #endregion

    #region Strength
    /// <summary>
    /// Strength in standard ships: one ship of a type with the standard cap is worth 1, so a
    /// whole cap of any type is worth NewStandardShipCap (a mark multiplies it when IncludeMark is
    /// set). An explicit override, given in caps, wins; types without a cap count as their
    /// irreplaceable value or as one ship.
    /// </summary>
    private FInt ComputeStrength(bool IncludeMark, out RelativeStrengthComputationType ComputationType)
    {
        FInt mark = (IncludeMark && ShipLevel > 0) ? (FInt)ShipLevel : Mat.One;
        if (OverrideRelativeStrengthInCaps >= Mat.Zero)
        {
            ComputationType = RelativeStrengthComputationType.OverrideRelativeStrengthInCaps;
            return OverrideRelativeStrengthInCaps * mark * (FInt)NewStandardShipCap;
        }
        if (IsAlwaysTreatedAsStrengthOneForReinforcementPurposes)
        {
            ComputationType = RelativeStrengthComputationType.IsAlwaysTreatedAsStrengthOneForReinforcementPurposes;
            return Mat.One;
        }
        if (BaseShipCap > 0)
        {
            ComputationType = UsesScaledShipCaps ? RelativeStrengthComputationType.BaseShipCapScaled : RelativeStrengthComputationType.BaseShipCapUnscaled;
            return mark * (FInt)NewStandardShipCap / (FInt)BaseShipCap;
        }
        if (IrreplaceableRelativeValue > 0)
        {
            ComputationType = RelativeStrengthComputationType.Default;
            return (FInt)IrreplaceableRelativeValue * mark;
        }
        ComputationType = UsesShipCap ? RelativeStrengthComputationType.UsesShipCap : RelativeStrengthComputationType.Default;
        return mark;
    }

    /// <summary>
    /// How many of this type make up one strength, ignoring mark.
    /// </summary>
    private FInt GetNumberThatFitInOneStrengthIgnoringMark()
    {
        if (BaseStrengthIgnoringMark <= Mat.Zero)
            return Mat.Zero;
        return Mat.One / BaseStrengthIgnoringMark;
    }
    #endregion

    #region Costs and techs
    /// <summary>
    /// Per-unit costs for the given mark: metal and other metal grow linearly with mark.
    /// </summary>
    private void SetMetalCost(int MkIMetalCost, int MkIOtherMetalCost, int ActAsIfMarkIsThis)
    {
        int mark = ActAsIfMarkIsThis < 1 ? 1 : ActAsIfMarkIsThis;
        BaseMetalCost = MkIMetalCost * mark;
        BaseOtherMetalCost = MkIOtherMetalCost * mark;
    }

    /// <summary>
    /// A cost line is shown for types that cost metal or use energy.
    /// </summary>
    public bool GetEffectiveHasCostLine()
    {
        return BaseMetalCost + BaseOtherMetalCost > 0 || BaseEnergyUse > 0;
    }

    public bool GetDoesPlayerHavePrerequisite(Player P)
    {
        if (Prerequisite == TechType.None)
            return true;
        if (P != null && P.UnlockedTechTypes.Contains(Prerequisite))
            return true;
        if (!TechPrereqSatisfiedByAnyHumanPlayerHavingIt)
            return false;
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player other = Game.Instance.players[i];
            if (other != null && other.Type == PlayerType.Player && other.UnlockedTechTypes.Contains(Prerequisite))
                return true;
        }
        return false;
    }

    public bool ShipDesignOnly_GetDoesPlayerHaveUnlockedThatWhichObsoletesThis(Player P)
    {
        return ShipDesignOnly_ObsoletedBy != TechType.None && P.UnlockedTechTypes.Contains(ShipDesignOnly_ObsoletedBy);
    }

    /// <summary>
    /// For a hero module, the tech that unlocks the next mark of the same module (null at the top
    /// mark and for every other type).
    /// </summary>
    public Tech HeroModulesOnly_GetSupersedingTech()
    {
        if (!SpecialModuleType.GetIsHeroType() || ShipType != ShipType.ShipModule)
            return null;
        for (int i = 0; i < DatabaseContent.ImmutableUnitTypes.Length; i++)
        {
            ForegroundUnitTypeImmutable other = DatabaseContent.ImmutableUnitTypes[i];
            if (other == null || other.LoadedDescriptionType != LoadedDescriptionType || other.ShipLevel != ShipLevel + 1)
                continue;
            if (other.Prerequisite == TechType.None)
                return null;
            return DatabaseContent.TechPrototypes[(int)other.Prerequisite];
        }
        return null;
    }

    /// <summary>
    /// The ability category of a hero ship, chosen by the faction in its name (null for others).
    /// </summary>
    public Buy GetAbilityBuyCategoryObject()
    {
        if (!IsHeroShip)
            return null;
        string typeString = Type.ToString();
        BuyCategory category = GetAbilityBuyCategoryForHeroShipType(ShipLevel, typeString.Contains("Human"), typeString.Contains("Zenith"), typeString.Contains("Neinzul"), typeString.Contains("Spire"));
        return DatabaseContent.BuyCategories[(int)category];
    }

    /// <summary>
    /// The special forces role this type fills, from its main ability.
    /// </summary>
    public SpecialForcesShipRole GetSpecialForcesRole()
    {
        if (NumberTractorBeams > 0) return SpecialForcesShipRole.Tractor;
        if (GravitationalBeamRange > 0) return SpecialForcesShipRole.Gravity;
        if (IsReclamator || IsReprocessor) return SpecialForcesShipRole.Reclamator;
        if (AttackParalysisSeconds > 0) return SpecialForcesShipRole.RiotControl;
        if (BaseArmorPiercing > 0 || AttackMultipliedByTargetArmor) return SpecialForcesShipRole.DefenseCracker;
        if (AttackAgainstHullTypeBonuses[(int)HullType.Polycrystal] > Mat.One) return SpecialForcesShipRole.AntiBomber;
        if (AttackRange >= 20000) return SpecialForcesShipRole.LongRange;
        if (BaseArmorRating > 0 && BaseMaxHealth > 0) return SpecialForcesShipRole.CopperPlatedBastard;
        return SpecialForcesShipRole.None;
    }
    #endregion
}

/// <summary>
/// Numbers the groups of the planetary summary: each unit type has its own group, numbered after
/// the fixed groups (10 is the cloaked group).
/// </summary>
public static class GroupIdentifier
{
    public const int FirstTypeIdentifier = 20;
    /// <summary>
    /// The highest number handed out so far; summary arrays are walked up to it.
    /// </summary>
    public static int HighestExistingIdentifier = FirstTypeIdentifier;

    public static int GetGroupIdentifier(ForegroundUnitTypeImmutable Immutable)
    {
        int result = FirstTypeIdentifier + (int)Immutable.Type;
        if (result > HighestExistingIdentifier)
            HighestExistingIdentifier = result;
        return result;
    }
}
