/*
 * Fills in a ForegroundUnitTypeImmutable's balance and display data during type setup. It reads
 * the mark level from the numeral suffix of the type name, then derives per-ship cost, energy,
 * damage and health by dividing whole-cap totals by BaseShipCap and rounding the results. It also
 * loads module images, sets unlock prerequisites, builds AI loadout templates for hero and
 * fortress hulls, and scales health, damage, range and speed for each splinter faction. The
 * helpers write instance fields such as ShipLevel, BaseShipCap and LoadedDescriptionType that
 * later helpers read. So the mark and cap must be set before the cap-based cost and stat setters
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{
    private void Helper_SetMainCombatTurretStuff()
    {
        // Mark-5 turrets get their own buy entry under the Vengeance expansion and a different
        // fraction of the normal cap as their per-planet limit; lower marks use the other
        // fraction.
        if (ShipLevel >= 5)
        {
            IsStackedOnPriorBuyEntry = false;
            AssociatedExpansion = Expansion.Vengeance;
            // The per-planet cap is computed from BaseShipCap before BaseShipCap is zeroed below,
            // so these assignments must stay ahead of that line.
            HumanPerPlanetShipCap = (BaseShipCap * FInt.FromParts(0, 750)).IntValue;
        }
        else
        {
            HumanPerPlanetShipCap = (BaseShipCap * FInt.FromParts(0, 500)).IntValue;
        }

        // With BaseShipCap at 0, the integer divisions in SetEnergyCostFromCapCosts,
        // SetMetalCostFromMkICapCosts and SetBaseHealthByMkICapHealth would throw, so those must
        // run before this helper.
        BaseShipCap = 0;
        DescriptionSuffix = Language.Current.GetValue("TurretDescriptionSuffix_PerPlanetCap");
    }

    private void SetShipLevelAndLoadedDescriptionTypeFromTypeString()
    {
        // "IV" is tested before "V" and "III" before "II" because each longer suffix also ends
        // with the shorter one. The character count removed is how many trailing characters belong
        // to the numeral.
        string typeString = Type.ToString();

        int charCountRemovedIfIsSubType = 0;
        if (typeString.EndsWith("IV"))
        {
            this.ShipLevel = 4;
            charCountRemovedIfIsSubType = 2;
        }
        else if (typeString.EndsWith("V"))
        {
            this.ShipLevel = 5;
            charCountRemovedIfIsSubType = 1;
        }
        else if (typeString.EndsWith("III"))
        {
            this.ShipLevel = 3;
            charCountRemovedIfIsSubType = 3;
        }
        else if (typeString.EndsWith("II"))
        {
            this.ShipLevel = 2;
            charCountRemovedIfIsSubType = 2;
        }
        else
        {
            this.ShipLevel = 1;
        }
        // For a name ending in "III", three characters are stripped and the remaining name is
        // parsed as the description type. Mark 1 strips nothing, so it parses its own name.
        // Enum.Parse throws if the stripped name is not a ForegroundObjectType member.
        LoadedDescriptionType = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), typeString.Substring(0, typeString.Length - charCountRemovedIfIsSubType));
    }

    private void AddAutoCreatesInside(TechType techType, ForegroundObjectType foregroundObjectType, int Amount)
    {
        // Appends the same pair Amount times, so duplicates are intended and an Amount of zero or
        // less adds nothing.
        for (int a = 0; a < Amount; a++)
            AddAutoCreatesInside(techType, foregroundObjectType);
    }

    private void AddAutoCreatesInside(TechType techType, ForegroundObjectType foregroundObjectType)
    {
        AutoCreatesInside.Add(Pair<TechType, ForegroundObjectType>.Create(techType, foregroundObjectType));
    }

    /// <summary>
    /// Category entries go to AutoCreatesOneFromCategoryInside, a separate list from the
    /// specific-type entries above.
    /// </summary>
    private void AddAutoCreatesInside(TechType techType, BuyCategory buyType)
    {
        AutoCreatesOneFromCategoryInside.Add(Pair<TechType, BuyCategory>.Create(techType, buyType));
    }

    private void AddFoldoutOnCapture(TechType techType, ForegroundObjectType foregroundObjectType)
    {
        FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Add(Pair<TechType, ForegroundObjectType>.Create(techType, foregroundObjectType));
    }


    /// <summary>
    /// Sets mark, image, costs, visibility and prerequisite for a hero module or a fortress module
    /// from the same MkI/tech arguments. It returns true only when the type resolved to the hero
    /// MkI description.
    /// </summary>
    private bool HeroAndFortressModuleHelper_SetMarkLevelAndOtherThingsFromType(ForegroundObjectType MkIHeroVersion, ForegroundObjectType MkIFortressVersion, TechType MkIUnlockTech, TechType MkIIUnlockTech, TechType MkIIIUnlockTech, TechType MkIVUnlockTech, TechType MkVUnlockTech, SpecialModuleType HeroSpecialModuleType, int MarkOfHighestImage)
    {
        string typeString = Type.ToString();

        if (typeString.EndsWith("IV"))
            ShipLevel = 4;
        else if (typeString.EndsWith("V"))
            ShipLevel = 5;
        else if (typeString.EndsWith("III"))
            ShipLevel = 3;
        else if (typeString.EndsWith("II"))
            ShipLevel = 2;
        else
            ShipLevel = 1;

        // imageName stays empty unless the Hero or Fortress branch, or the flak override below,
        // assigns it.
        String imageName = "";
        if (typeString.StartsWith("Hero"))
        {
            LoadedDescriptionType = MkIHeroVersion;
            // When art exists only up to a lower mark, the MkI name gets that mark's numeral
            // instead. For example, with a MkI hero type named HeroXModule and MarkOfHighestImage
            // 3, a mark-4 type gets image XModuleIII. A MarkOfHighestImage of 1 hits no case and
            // uses the MkI name unchanged.
            if (MarkOfHighestImage < ShipLevel)
            {
                String typeStringofImage = LoadedDescriptionType.ToString();
                switch (MarkOfHighestImage)
                {
                    case 2:
                        typeStringofImage += "II";
                        break;
                    case 3:
                        typeStringofImage += "III";
                        break;
                    case 4:
                        typeStringofImage += "IV";
                        break;
                }
                // Strips the "Hero" prefix, so the image folder is named after the plain module.
                imageName = typeStringofImage.Substring("Hero".Length, typeStringofImage.Length - "Hero".Length);
            }
            else
                imageName = typeString.Substring("Hero".Length, typeString.Length - "Hero".Length);
            SpecialModuleType = HeroSpecialModuleType;
            // Hero modules carry a token cost of 1 of each metal and no energy.
            BaseMetalCost = 1;
            BaseOtherMetalCost = 1;
            BaseEnergyUse = 0;
        }
        else if (typeString.StartsWith("Fortress"))
        {
            // Only HeroSmall and HeroLarge set an override strength. Any other module type leaves
            // OverrideRelativeStrengthInCaps as it was.
            switch (HeroSpecialModuleType)
            {
                case SpecialModuleType.HeroSmall:
                    this.OverrideRelativeStrengthInCaps = FInt.FromParts(0, 364);
                    break;
                case SpecialModuleType.HeroLarge:
                    this.OverrideRelativeStrengthInCaps = FInt.FromParts(1, 0);
                    break;
            }
            LoadedDescriptionType = MkIFortressVersion;
            if (MarkOfHighestImage < ShipLevel)
            {
                String typeStringofImage = LoadedDescriptionType.ToString();
                switch (MarkOfHighestImage)
                {
                    case 2:
                        typeStringofImage += "II";
                        break;
                    case 3:
                        typeStringofImage += "III";
                        break;
                    case 4:
                        typeStringofImage += "IV";
                        break;
                }
                imageName = typeStringofImage.Substring("Fortress".Length, typeStringofImage.Length - "Fortress".Length);
            }
            else
                imageName = typeString.Substring("Fortress".Length, typeString.Length - "Fortress".Length);
            // Fortress cost grows linearly with mark. For example, a small mark-3 module costs
            // 15000 of each metal, and a large one costs 30000, with flat energy use per size.
            if (HeroSpecialModuleType == SpecialModuleType.HeroSmall)
            {
                BaseMetalCost = 5000 * ShipLevel;
                BaseOtherMetalCost = 5000 * ShipLevel;
                BaseEnergyUse = 800;
            }
            else
            {
                BaseMetalCost = 10000 * ShipLevel;
                BaseOtherMetalCost = 10000 * ShipLevel;
                BaseEnergyUse = 1600;
            }
            TechPrereqSatisfiedByAnyHumanPlayerHavingIt = true;
        }

        // Flak modules reuse turret art instead of the name-derived image, and marks 3 to 5 all
        // share the III images.
        if (MkIHeroVersion == ForegroundObjectType.HeroFlakModule)
        {
            switch (ShipLevel)
            {
                case 1:
                    imageName = "FlakTurret";
                    break;
                case 2:
                    imageName = "FlakTurretII";
                    break;
                case 3:
                case 4:
                case 5:
                    imageName = "FlakTurretIII";
                    break;
            }
        }
        BuyText = imageName;
        LoadStaticImagesIfNotLoadedAndInitialize("Ships/" + imageName + "/", "GalaxyView/Module", 64, false, 32, false, Mat.Zero, true, false);

        // Mark 1 is always hidden until unlocked. Higher hero marks show before unlocking, while
        // fortress marks stay hidden. Each mark uses its own unlock tech.
        switch (ShipLevel)
        {
            case 1:
                DoNotShowUnlessUnlocked = true;
                Prerequisite = MkIUnlockTech;
                break;
            case 2:
                DoNotShowUnlessUnlocked = (LoadedDescriptionType == MkIFortressVersion);
                Prerequisite = MkIIUnlockTech;
                break;
            case 3:
                DoNotShowUnlessUnlocked = (LoadedDescriptionType == MkIFortressVersion);
                Prerequisite = MkIIIUnlockTech;
                break;
            case 4:
                DoNotShowUnlessUnlocked = (LoadedDescriptionType == MkIFortressVersion);
                Prerequisite = MkIVUnlockTech;
                break;
            case 5:
                DoNotShowUnlessUnlocked = (LoadedDescriptionType == MkIFortressVersion);
                Prerequisite = MkVUnlockTech;
                break;
        }
        // Marks above 1 stack under the previous mark's buy entry.
        IsStackedOnPriorBuyEntry = (ShipLevel > 1);

        ShipType = ShipType.ShipModule;
        ModuleTechLevel = ShipLevel;
        LoneUnitRadius = 20;
        BaseMaxHealth = 1000;
        return LoadedDescriptionType == MkIHeroVersion;
    }

    private void SetEnergyCostFromCapCosts(int CapEnergy)
    {
        // Integer division by the cap gives per-ship energy, which is then rounded to the roundest
        // number within 5% with no multiple required.
        BaseEnergyUse = CapEnergy / BaseShipCap;
        BaseEnergyUse = RoundNumberToRoundestNumberWithinXPercent(BaseEnergyUse, 5, 1);
    }

    private void SetMetalCostFromMkICapCosts(int CapMetal, int CapOtherMetal)
    {
        SetMetalCostFromMkICapCosts(CapMetal, CapOtherMetal, ShipLevel);
    }
    /// <summary>
    /// Per-ship metal is the cap total divided by BaseShipCap using integer division. SetMetalCost
    /// is given ActAsIfMarkIsThis, which can differ from ShipLevel. Both results are then rounded
    /// within 5%.
    /// </summary>
    private void SetMetalCostFromMkICapCosts(int CapMetal, int CapOtherMetal, int ActAsIfMarkIsThis)
    {
        int newBaseMetalCost = CapMetal / BaseShipCap;
        int newOtherMetalCost = CapOtherMetal / BaseShipCap;

        SetMetalCost(newBaseMetalCost, newOtherMetalCost, ActAsIfMarkIsThis);

        this.BaseMetalCost = RoundNumberToRoundestNumberWithinXPercent(this.BaseMetalCost, 5, 1);
        this.BaseOtherMetalCost = RoundNumberToRoundestNumberWithinXPercent(this.BaseOtherMetalCost, 5, 1);
    }

    private void SetBaseAttackPowerByMkICapDPS(int CapDPS)
    {
        SetBaseAttackPowerByMkICapDPS(CapDPS, BaseShipCap);
    }

    /// <summary>
    /// Converts a whole-cap DPS budget into per-shot damage. Per-ship DPS is the cap DPS divided by
    /// the cap and multiplied by the mark, then spread over the salvo and multiplied by the time
    /// one attack cycle takes. For example, CapDPS 12000, cap 40 and mark 2 give 600 DPS; with one
    /// shot per salvo and a 3-second recharge, damage is 1800.
    /// </summary>
    private void SetBaseAttackPowerByMkICapDPS(int CapDPS, int ActAsIfCapIsThis)
    {
        FInt attackComputation = (FInt)CapDPS / (FInt)(ActAsIfCapIsThis) * (FInt)ShipLevel; //Mk V = Higher Power.
        if (this.MinimumAttackMultiplier != 0)
            attackComputation /= this.MinimumAttackMultiplier;

        FInt numberOfShotsPerSalvo = BalancingOnly_GetNumberOfShotsPerSalvo();
        FInt RechargeTimeToUse = (FInt)BaseAttackRechargeSeconds;
        // A zero recharge is treated as one second, so damage is not multiplied to zero.
        if (RechargeTimeToUse == Mat.Zero)
            RechargeTimeToUse = Mat.One;
        // Per-frame beams spend their duration firing on top of the recharge, so that time is
        // added to the cycle.
        if(this.BeamWeaponUsesPerFrameLogic)
            RechargeTimeToUse += this.BeamWeaponDurationInSeconds;

        FInt damage = (attackComputation / numberOfShotsPerSalvo) * RechargeTimeToUse;
        this.BaseAttackPower = damage.IntValue;

        // Damage normally must land on a multiple of 100. DoNotDoDivideBy100Rescale allows any
        // multiple, which leaves only the 1% rounding.
        int divideBy100RescaleValue = 100;
        if (this.DoNotDoDivideBy100Rescale)
            divideBy100RescaleValue = 1;
        this.BaseAttackPower = RoundNumberToRoundestNumberWithinXPercent(this.BaseAttackPower, 1, divideBy100RescaleValue);
    }

    /// <summary>
    /// Estimates how many hits one salvo delivers, as the number of targets times the hits per
    /// target. It is used only to divide DPS into per-shot damage.
    /// </summary>
    private FInt BalancingOnly_GetNumberOfShotsPerSalvo()
    {
        int baseShotCount;
        int maxSubShotStepDown;
        ForegroundObjectType subShotType;
        int subShotCount;
        GetShotTypeData(this.ShotType, out baseShotCount, out maxSubShotStepDown, out subShotType, out subShotCount);
        FInt numberOfShotTargets = Mat.One;
        // An explicit MaximumTargetsHit wins over every estimate below.
        if (this.MaximumTargetsHit != 0)
            numberOfShotTargets = (FInt)this.MaximumTargetsHit;
        else if (maxSubShotStepDown > 0)
        {
            if (subShotCount > 0)
            {
                // Sub-shots are estimated as the step-down divided by 2 to the power of the
                // sub-shot count. For example, a step-down of 4 with a count of 2 gives 1 + 4/4 =
                // 2 targets.
                int estimateSubShotFloor = 1 << subShotCount;
                FInt estimateSubShotFloorFI = (FInt)estimateSubShotFloor;
                FInt estimateSubShotRemainder = (FInt)maxSubShotStepDown / estimateSubShotFloorFI;
                numberOfShotTargets = Mat.One + estimateSubShotRemainder;
            }
            else
            {
                numberOfShotTargets = Mat.One + (FInt)maxSubShotStepDown;
            }
        }
        else if (this.ExplosionsEqualsDeath)
        {
            // For shots that die on explosion, secondary shots count as extra targets. With none,
            // a fixed 200 targets is assumed.
            if (GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) > 0)
                numberOfShotTargets = Mat.One + (FInt)GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
            else
                numberOfShotTargets = (FInt)200; //Hope for the best
        }

        int numberOfShotsPerTarget = 1;
        // Secondary shots add to the hits per target only when they were not already counted as
        // targets above. Otherwise a beam wider than one beam hits that many times.
        if (!this.ExplosionsEqualsDeath && GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) != 0)
            numberOfShotsPerTarget += GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
        else if (BeamWeaponWidthInBeams != 1)
            numberOfShotsPerTarget = BeamWeaponWidthInBeams;
        return numberOfShotTargets * (FInt)numberOfShotsPerTarget;
    }

    private void SetBaseHealthByMkICapHealth(int CapHealth)
    {
        // Integer division happens before multiplying by the mark. For example, CapHealth 100000
        // with a cap of 30 gives 3333 per mark, so mark 2 gets 6666 before rounding to a multiple
        // of 100.
        this.BaseMaxHealth = (CapHealth / BaseShipCap) * ShipLevel;
        this.BaseMaxHealth = RoundNumberToRoundestNumberWithinXPercent(this.BaseMaxHealth, 1, 100);
        UsingCapHealthBalanceComputation = true;//important to prevent proportional scaling from making things refactor back to Health = Damage
    }

    /// <summary>
    /// Lowers the value to the first entry of RoundingNumbersToTry that it can reach by subtracting
    /// its remainder within PercentChangeAllowed. Entries below RequireMultipleOf are skipped. If
    /// none fits, the value goes to the nearest multiple of RequireMultipleOf. When that multiple
    /// is 1, the value is returned as is.
    /// </summary>
    private static int RoundNumberToRoundestNumberWithinXPercent(int NumberToRound, int PercentChangeAllowed, int RequireMultipleOf)
    {
        int retval = NumberToRound;

        // The allowed change is NumberToRound divided by 100 and multiplied by the percent. For
        // example, 1000 at 5% allows a change of up to 50, so any tried number leaving a remainder
        // of 50 or less is accepted.
        int maxAmountOfChangeAllowed = ((FInt)retval / (FInt)100 * (FInt)PercentChangeAllowed).IntValue;
        for (int a = 0; a < RoundingNumbersToTry.Length; a++)
        {
            if (RoundingNumbersToTry[a] < RequireMultipleOf)
                continue;
            // This branch only ever rounds down, since it subtracts the remainder. Which candidate
            // wins depends on the order of RoundingNumbersToTry.
            int libraryAmountChangeCaused = retval % RoundingNumbersToTry[a];
            if (maxAmountOfChangeAllowed >= libraryAmountChangeCaused)
            {
                retval -= libraryAmountChangeCaused;
                return retval;
            }
        }

        if (RequireMultipleOf > 1)
        {
            int overshoot = retval % RequireMultipleOf;//say 95 % 16, that leaves 15.
            int undershootMinus1 = overshoot;
            int undershoot = (((retval / RequireMultipleOf) + 1) * RequireMultipleOf) - retval;//say 95 % 16. 16 * 6 = 96, 96 - 95 = 1.
            // Ties go downward. For example, 40 with a required multiple of 100 has 40 below and
            // 60 above, so it rounds down to 0. Because it was positive, the guard below returns 1
            // instead.
            if (undershootMinus1 <= undershoot)
            {
                //rounding down is closer.  But we don't want to accidentally go from >= 1 to 0.
                bool oldValueWasAtLeastOneAndWouldRoundDownToZero = (retval > 0);
                int testValue = retval - undershootMinus1;
                if (testValue < 1 && oldValueWasAtLeastOneAndWouldRoundDownToZero)
                {
                    return 1;
                }
                else
                    return testValue;
            }
            else
            {
                //undershoot is being more advantageous, because it's closer.
                return retval + undershoot;
            }
        }

        return retval;
    }

    /// <summary>
    /// Builds every AI loadout for a hero or modular-fortress hull from the given options filtered
    /// to DesiredModuleLevel. It stores them in ModularShipTemplates with one difficulty mapping
    /// that lists them all.
    /// </summary>
    private void DefineAITemplatesForHeroOrModFortUnit(ForegroundObjectType[] Level1HardpointOptionsArray, ForegroundObjectType[] Level2HardpointOptionsArray, int DesiredModuleLevel)
    {
        //Remove items that aren't the desired module level.
        List<ForegroundObjectType> Level1HardpointOptionsList = new List<ForegroundObjectType>(Level1HardpointOptionsArray);
        List<ForegroundObjectType> Level2HardpointOptionsList = new List<ForegroundObjectType>(Level2HardpointOptionsArray);
        // Index a is stepped back after RemoveAt, so the element shifted into that slot is still
        // checked.
        for (int a = 0; a < Level1HardpointOptionsList.Count; a++)
        {
            String typeString = Level1HardpointOptionsList[a].ToString();
            if (GetMarkFromHeroOrModFortModuleTypeString(typeString) != DesiredModuleLevel)
            {
                Level1HardpointOptionsList.RemoveAt(a);
                a--;
            }
        }
        for (int a = 0; a < Level2HardpointOptionsList.Count; a++)
        {
            String typeString = Level2HardpointOptionsList[a].ToString();
            // Shield modules are dropped from the level-2 options because the shield type chosen
            // below is inserted into fixed positions instead.
            if (typeString.Contains("ShieldModule")
                || GetMarkFromHeroOrModFortModuleTypeString(typeString) != DesiredModuleLevel)
            {
                Level2HardpointOptionsList.RemoveAt(a);
                a--;
            }
        }

        //Count how many level 1 and level 2's we have.
        int firstLevelHardpointCount = 0;
        int secondLevelHardpointCount = 0;
        ShipAttachmentPoint currentSap;
        ForegroundObjectType firstLevelHardpointType = ForegroundObjectType.None;
        // The first allowed type of the first attachment point defines level 1. Every point whose
        // first allowed type differs is counted as level 2, whatever it is. This reads index 0 of
        // each AllowedObjectTypes array.
        for (int a = 0; a < ShipAttachmentPoints.Length; a++)
        {
            currentSap = ShipAttachmentPoints[a];
            if (firstLevelHardpointType == ForegroundObjectType.None)
                firstLevelHardpointType = currentSap.AllowedObjectTypes[0];

            if (currentSap.AllowedObjectTypes[0] == firstLevelHardpointType)
                firstLevelHardpointCount++;
            else
                secondLevelHardpointCount++;
        }

        //Build the first level templates.
        List<ForegroundObjectType> toUse;
        // Every ordered pair of level-1 options, including a type paired with itself, fills the
        // level-1 slots alternately. So n options give n squared combos.
        List<List<ForegroundObjectType>> firstComboList = new List<List<ForegroundObjectType>>();
        for (int a = 0; a < Level1HardpointOptionsList.Count; a++)
        {
            ForegroundObjectType firstType = Level1HardpointOptionsList[a];
            for (int b = 0; b < Level1HardpointOptionsList.Count; b++)
            {
                ForegroundObjectType secondType = Level1HardpointOptionsList[b];
                toUse = new List<ForegroundObjectType>();
                for (int c = 0; c < firstLevelHardpointCount; c++)
                {
                    switch (c % 2)
                    {
                        case 0:
                            toUse.Add(firstType);
                            break;
                        case 1:
                            toUse.Add(secondType);
                            break;
                    }
                }
                firstComboList.Add(toUse);
            }
        }

        //Build our second level templates.
        ForegroundObjectType hyperselfForegroundObjectType = ForegroundObjectType.None;
        // Neinzul hulls get no shield type, fortresses always use FortressShieldModuleIII, and
        // heroes use the shield one mark above ShipLevel. A mark-5 hero matches no case and also
        // gets none.
        if (!Type.ToString().Contains("Neinzul"))
        {
            if (Type.ToString().Contains("Fortress"))
                hyperselfForegroundObjectType = ForegroundObjectType.FortressShieldModuleIII;
            else
            {
                switch (ShipLevel)
                {
                    case 1:
                        hyperselfForegroundObjectType = ForegroundObjectType.HeroShieldModuleII;
                        break;
                    case 2:
                        hyperselfForegroundObjectType = ForegroundObjectType.HeroShieldModuleIII;
                        break;
                    case 3:
                        hyperselfForegroundObjectType = ForegroundObjectType.HeroShieldModuleIV;
                        break;
                    case 4:
                        hyperselfForegroundObjectType = ForegroundObjectType.HeroShieldModuleV;
                        break;
                }
            }
        }
        List<List<ForegroundObjectType>> secondComboList = new List<List<ForegroundObjectType>>();
        // With a shield type, one combo is all shields. Without one, no such combo is added.
        if (hyperselfForegroundObjectType != ForegroundObjectType.None)
        {
            toUse = new List<ForegroundObjectType>();
            for (int a = 0; a < secondLevelHardpointCount; a++)
                toUse.Add(hyperselfForegroundObjectType);
            secondComboList.Add(toUse);
        }
        {
            // This block always runs. For each option, it adds one combo alternating shield and
            // option, then one combo per partner option cycling shield, option and partner every
            // third slot. Without a shield, the shield positions take the first option. For m
            // options, this gives m + m squared combos, plus 1 when a shield exists.
            for (int a = 0; a < Level2HardpointOptionsList.Count; a++)
            {
                ForegroundObjectType firstType = Level2HardpointOptionsList[a];
                toUse = new List<ForegroundObjectType>();
                for (int b = 0; b < secondLevelHardpointCount; b++)
                {
                    switch (b % 2)
                    {
                        case 0:
                            if (hyperselfForegroundObjectType != ForegroundObjectType.None)
                                toUse.Add(hyperselfForegroundObjectType);
                            else
                                toUse.Add(firstType);
                            break;
                        case 1:
                            toUse.Add(firstType);
                            break;
                    }
                }
                secondComboList.Add(toUse);

                for (int b = 0; b < Level2HardpointOptionsList.Count; b++)
                {
                    ForegroundObjectType secondType = Level2HardpointOptionsList[b];
                    toUse = new List<ForegroundObjectType>();
                    for (int c = 0; c < secondLevelHardpointCount; c++)
                    {
                        switch (c % 3)
                        {
                            case 0:
                                if (hyperselfForegroundObjectType != ForegroundObjectType.None)
                                    toUse.Add(hyperselfForegroundObjectType);
                                else
                                    toUse.Add(firstType);
                                break;
                            case 1:
                                toUse.Add(firstType);
                                break;
                            case 2:
                                toUse.Add(secondType);
                                break;
                        }
                    }
                    secondComboList.Add(toUse);
                }
            }
        }

        //Build the actual template list.
        int templateCount = firstComboList.Count * secondComboList.Count;
        // Every level-1 combo is crossed with every level-2 combo. For example, 2 level-1 options
        // and 3 level-2 options with a shield give 4 × 13 = 52 templates. Each template lists the
        // level-1 slots first and then the level-2 slots.
        ModularShipTemplates = new ModularShipTemplate[templateCount];
        int templateIndex = 0;
        for (int a = 0; a < firstComboList.Count; a++)
        {
            var firstHalf = firstComboList[a];
            for (int b = 0; b < secondComboList.Count; b++)
            {
                var secondHalf = secondComboList[b];
                ForegroundObjectType[] templateOptionsHere = new ForegroundObjectType[firstLevelHardpointCount + secondLevelHardpointCount];
                for (int c = 0; c < firstLevelHardpointCount; c++)
                    templateOptionsHere[c] = firstHalf[c];
                for (int c = 0; c < secondLevelHardpointCount; c++)
                    templateOptionsHere[firstLevelHardpointCount + c] = secondHalf[c];
                ModularShipTemplates[templateIndex] = new ModularShipTemplate(Type, templateOptionsHere);
                templateIndex++;
            }
        }

        DifficultyLevelToDefaultConfigurationListMappings = new Dictionary<FInt, int[]>();
        // Only the Mat.One difficulty key is filled, and it lists every template index in order.
        DifficultyLevelToDefaultConfigurationListMappings[Mat.One] = new int[ModularShipTemplates.Length];
        for (int a = 0; a < ModularShipTemplates.Length; a++)
            DifficultyLevelToDefaultConfigurationListMappings[Mat.One][a] = a;
    }

    private static int GetMarkFromHeroOrModFortModuleTypeString(String TypeString)
    {
        // Suffixes are checked in the same order as in
        // SetShipLevelAndLoadedDescriptionTypeFromTypeString, so names ending in "IV" and "III"
        // are not misread as "V" and "II".
        if (TypeString.EndsWith("IV"))
            return 4;
        else if (TypeString.EndsWith("V"))
            return 5;
        else if (TypeString.EndsWith("III"))
            return 3;
        else if (TypeString.EndsWith("II"))
            return 2;
        else
            return 1;
    }

    /// <summary>
    /// Scales health by the faction's factor, then drops the remainder below a multiple of 10000.
    /// For an unlisted faction, 25000 becomes 20000, and anything under 10000 becomes 0.
    /// </summary>
    private int AdjustHealthForSplinterFaction(int BaseAmount)
    {
        int retval;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 200)).IntValue;
                break;
            case SplinterFactionType.HumanResistance:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.ZenithRefugee:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 150)).IntValue;
                break;
            case SplinterFactionType.ZenithArchitect:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 100)).IntValue;
                break;
            case SplinterFactionType.NeinzulAstrid:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 800)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 850)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                retval = BaseAmount;
                break;
            case SplinterFactionType.GraySpire:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
                break;
            default:
                retval = BaseAmount;
                break;
        }
        int troublesomeRemainder = retval % 10000;
        retval -= troublesomeRemainder;
        return retval;
    }

    /// <summary>
    /// Scales damage by the faction's factor, then truncates to a step chosen from the unscaled
    /// BaseAmount. The step is 10 below 10000, 100 up to 99999, 1000 up to 999999, and 10000 from
    /// there.
    /// </summary>
    private int AdjustDamageForSplinterFaction(int BaseAmount)
    {
        int retval;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.HumanResistance:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 150)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 200)).IntValue;
                break;
            case SplinterFactionType.ZenithRefugee:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.ZenithArchitect:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 975)).IntValue;
                break;
            case SplinterFactionType.NeinzulAstrid:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 400)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                retval = ((FInt)BaseAmount * FInt.FromParts(1, 300)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                retval = BaseAmount;
                break;
            case SplinterFactionType.GraySpire:
                retval = ((FInt)BaseAmount * FInt.FromParts(0, 975)).IntValue;
                break;
            default:
                retval = BaseAmount;
                break;
        }
        int troublesomeRemainderMultiplier = 10;
        if (BaseAmount >= 10000)
            troublesomeRemainderMultiplier = 100;
        if (BaseAmount >= 100000)
            troublesomeRemainderMultiplier = 1000;
        // For example, a DarkSpire amount of 12345 stays unscaled and, with a step of 100, becomes
        // 12300.
        if (BaseAmount >= 1000000)
            troublesomeRemainderMultiplier = 10000;

        int troublesomeRemainder = retval % troublesomeRemainderMultiplier;
        retval -= troublesomeRemainder;
        return retval;
    }

    private int AdjustRangeForSplinterFaction(int BaseAmount)
    {
        // 3000 is added before scaling and rounding and removed after, so both work on the shifted
        // value. For example, an unscaled 4200 becomes 7200, rounds down to 7000 and returns 4000.
        int retval = BaseAmount + 3000;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                break;
            case SplinterFactionType.HumanResistance:
                retval = ((FInt)retval * FInt.FromParts(1, 50)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                break;
            case SplinterFactionType.ZenithRefugee:
                break;
            case SplinterFactionType.ZenithArchitect:
                break;
            case SplinterFactionType.NeinzulAstrid:
                retval = ((FInt)retval * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                retval = ((FInt)retval * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                retval = ((FInt)retval * FInt.FromParts(1, 100)).IntValue;
                break;
            case SplinterFactionType.GraySpire:
                retval = ((FInt)retval * FInt.FromParts(1, 150)).IntValue;
                break;
        }
        // Truncating to a multiple of 500 happens on the shifted value, so the result is always
        // 3000 short of a multiple of 500.
        int troublesomeRemainder = retval % 500;
        retval -= troublesomeRemainder;
        return retval - 3000;
    }

    private int AdjustSpeedForSplinterFaction(int BaseAmount)
    {
        // Zero stays zero, so stationary units are never given speed. Nonzero results are scaled
        // without rounding.
        if (BaseAmount == 0)
            return 0;

        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                return BaseAmount;
            case SplinterFactionType.HumanResistance:
                return ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
            case SplinterFactionType.HumanMarauder:
                return BaseAmount;
            case SplinterFactionType.ZenithRefugee:
                return BaseAmount;
            case SplinterFactionType.ZenithArchitect:
                return BaseAmount;
            case SplinterFactionType.NeinzulAstrid:
                return ((FInt)BaseAmount * FInt.FromParts(1, 100)).IntValue;
            case SplinterFactionType.NeinzulMourner:
                return ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
            case SplinterFactionType.DarkSpire:
                return ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
            case SplinterFactionType.GraySpire:
                return ((FInt)BaseAmount * FInt.FromParts(0, 850)).IntValue;
        }
        // Factions not listed in the switch keep their base speed.
        return BaseAmount;

    }

    /// <summary>
    /// Zenith takes priority over Neinzul, and Neinzul over Spire. Otherwise the human categories
    /// apply, and IncludeHumanStuff is not read. Mark 1 or less maps to frigate, 2 to destroyer, 3
    /// to cruiser, and 4 or more to battleship modules.
    /// </summary>
    private static BuyCategory GetModuleBuyCategoryForHeroShipType(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        if (IncludeZenithStuff)
        {
            if (ShipMark <= 1)
                return BuyCategory.HeroZenithFrigateModules;
            else if (ShipMark <= 2)
                return BuyCategory.HeroZenithDestroyerModules;
            else if (ShipMark <= 3)
                return BuyCategory.HeroZenithCruiserModules;
            else
                return BuyCategory.HeroZenithBattleshipModules;
        }
        else if (IncludeNeinzulStuff)
        {
            if (ShipMark <= 1)
                return BuyCategory.HeroNeinzulFrigateModules;
            else if (ShipMark <= 2)
                return BuyCategory.HeroNeinzulDestroyerModules;
            else if (ShipMark <= 3)
                return BuyCategory.HeroNeinzulCruiserModules;
            else
                return BuyCategory.HeroNeinzulBattleshipModules;
        }
        else if (IncludeSpireStuff)
        {
            if (ShipMark <= 1)
                return BuyCategory.HeroSpireFrigateModules;
            else if (ShipMark <= 2)
                return BuyCategory.HeroSpireDestroyerModules;
            else if (ShipMark <= 3)
                return BuyCategory.HeroSpireCruiserModules;
            else
                return BuyCategory.HeroSpireBattleshipModules;
        }
        else
        {
            if (ShipMark <= 1)
                return BuyCategory.HeroHumanFrigateModules;
            else if (ShipMark <= 2)
                return BuyCategory.HeroHumanDestroyerModules;
            else if (ShipMark <= 3)
                return BuyCategory.HeroHumanCruiserModules;
            else
                return BuyCategory.HeroHumanBattleshipModules;
        }
    }

    /// <summary>
    /// Uses the same faction priority as the module categories, with one ability category per
    /// faction. ShipMark and IncludeHumanStuff do not affect the result.
    /// </summary>
    private static BuyCategory GetAbilityBuyCategoryForHeroShipType(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        if (IncludeZenithStuff)
        {
            return BuyCategory.HeroZenithAbilities; //For now let's not get too fancy and just lump them all together.
        }
        else if (IncludeNeinzulStuff)
        {
            return BuyCategory.HeroNeinzulAbilities; //For now let's not get too fancy and just lump them all together.
        }
        else if (IncludeSpireStuff)
        {
            return BuyCategory.HeroSpireAbilities; //For now let's not get too fancy and just lump them all together.
        }
        else
        {
            return BuyCategory.HeroHumanAbilities; //For now let's not get too fancy and just lump them all together.
        }
    }
}
