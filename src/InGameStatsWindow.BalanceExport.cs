/*
 * Builds a CSV balance report for the opponent types listed in the reference window and writes it
 * to an info file. It also holds the window's paging, journal and sort-order helpers. The export
 * walks referencePossibleOpponentsData and looks up each entry's prototype unit data. For each
 * prototype it writes one row of raw stats plus derived figures such as cap health, DPS and a
 * summary of its hull bonuses. Along the way it scores many of those stats through the threshold
 * tables in GetPickCostForStatValue. The paging helpers recompute the page count and flag the
 * opponent list for redraw, ShowJournal queues a journal entry for the next drawn frame, and the
 * UpdateComparerList overloads put the chosen sorter at the front of a sorter list.
 */
using System.Collections.Generic;
using System.Text;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Writes one CSV row for each listed opponent whose prototype exists, under a fixed header
    /// row, and hands the finished text to Configuration.WriteToInfoFile once at the end.
    /// </summary>
    public void ExportBalanceStatisticsForSelectedSet()
    {
        // A null or empty opponent list returns before any text is built, so no file is written.
        if (referencePossibleOpponentsData == null || referencePossibleOpponentsData.Count <= 0)
            return;


        // The header names and the per-row appends below must stay in the same order, because
        // nothing ties a value to its column except its position; adding a column means adding a
        // matching append in the row loop.
        StringBuilder info = new StringBuilder();

        info.Append("OrderAdded");
        info.Append(",ObjectType");
        info.Append(",ShortName");
        info.Append(",WaveName");

        info.Append(",MarkLevel");

        info.Append(",EventAttackSubTier");
        info.Append(",EventAttackTier");
        info.Append(",EventAttackCost");

        info.Append(",MetalCost");
        info.Append(",SalvageValue");
        info.Append(",RelativeStrength");
        info.Append(",RelativeStrengthComputationType");
        info.Append(",HullType");

        info.Append(",CapHealth");
        info.Append(",Armor");
        info.Append(",MovementSpeed");
        info.Append(",CapMetalCost");
        info.Append(",CapEnergyCost");
        info.Append(",AttackRange");
        info.Append(",ArmorPiercing");
        info.Append(",BaseShotPower");
        info.Append(",MinimumSpecialMultiplier");
        info.Append(",TargetsHitPerShot");
        info.Append(",ShotsPerSalvo");
        info.Append(",SecondsPerSalvo");
        info.Append(",ShipCap");
        info.Append(",BaseDPS");

        info.Append(",HighestBonus");
        info.Append(",BonusesSame?");
        info.Append(",BonusNames");

        info.Append(",MaximumSpecialMultiplier");
        info.Append(",MaxDPS");
        
        info.Append(",ShipRadius");
        info.Append(",CounterShooterRadius");
        info.Append(",MountableModuleTypes");

        // Data and Item are reused on every pass, and HighestBonusUnitTypes is one list that is
        // cleared for each row instead of being reallocated.
        ForegroundUnitType Data;
        ReferenceCombatMatchupLineItem Item;
        List<HullType> HighestBonusUnitTypes = new List<HullType>();


        int balance = 5;
        for ( int i = 0; i < referencePossibleOpponentsData.Count; i++ )
        {
            Item = referencePossibleOpponentsData[i];
            // Opponents with no prototype are skipped before the newline is appended, so they
            // leave no blank row behind.
            if (DatabaseContent.FgPrototypes[(int)Item.OpponentType] == null)
                continue;

            // The newline goes before each row, not after it, so the header ends the first line
            // and the text has no trailing empty line.
            info.AppendLine();
            
            Data = DatabaseContent.FgPrototypes[(int)Item.OpponentType].UnitData;
            // The effective ship cap scales every "Cap" column below, so each of those columns
            // describes a full cap of ships rather than one ship.
            int fleetSize = Data.GetEffectiveShipCap(null, true);
            int totalBalance = 0;
            int statValue;
            int pickCost;

            // The object type is written twice: first as its numeric enum value, then as its name.
            info.Append( (int)Data.Immutable.Type );
            info.Append( "," + Data.Immutable.Type );
            info.Append( "," + Data.Immutable.ShortName );
            info.Append( "," + Data.Immutable.WaveName );

            info.Append(","+Data.Immutable.ShipLevel);

            // Units with this flag get three empty cells, so the later columns stay aligned with
            // the header.
            if (Data.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier)
            {
                info.Append(","+"");
                info.Append(","+"");
                info.Append(","+"");
            }
            else
            {
                info.Append(","+Data.Immutable.EventAttackSubTier);
                info.Append(","+Data.Immutable.EventAttackTier);
                info.Append(","+EventAttackLogic.GetReferenceCostForTier( Data.Immutable.EventAttackTier, Data.Immutable.EventAttackSubTier ) );
            }

            info.Append(","+Data.MetalCost);
            info.Append(","+Data.SalvageValue);
            // The "0.####" format prints at most four decimal places and drops trailing zeros, so
            // 1.50 is written as "1.5".
            info.Append(","+Data.Strength.ToDoubleNonSim().ToString("0.####"));
            info.Append(","+Data.Immutable.StrengthComputationType);
            info.Append(","+Data.Immutable.HullType);

            // Example: MaxHealth 50,000 with a cap of 100 gives 5,000,000. That is below
            // 6,250,000, so the CapHealth pick cost is -10.
            statValue = Data.MaxHealth * fleetSize;
            info.Append( "," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.CapHealth, statValue);
            totalBalance += pickCost;

            statValue = Data.ArmorRating;
            info.Append("," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.ArmorRating, statValue);
            totalBalance += pickCost;
            
            statValue = Data.MoveSpeed;
            info.Append("," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.MoveSpeed, statValue);
            totalBalance += pickCost;
            
            statValue = Data.MetalCost * fleetSize;
            info.Append("," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.CapMetalCost, statValue);
            totalBalance += pickCost;

            // The CSV gets the undoubled energy total. The doubling on the next line only changes
            // the pick cost.
            statValue =  Data.EnergyUse * fleetSize;
            info.Append("," + statValue);
            // Level-1 fighters, bombers, cruisers and ship types flagged in
            // BonusShipTypeDictionary have their energy figure doubled before scoring. Example:
            // 4,000 would score 9, but doubled to 8,000 it scores 3.
            if (Data.Immutable.ShipLevel == 1 && ( Data.Immutable.ShipType == ShipType.Fighter || Data.Immutable.ShipType == ShipType.Bomber || Data.Immutable.ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary[(int)Data.Immutable.ShipType] ) )
                statValue = statValue << 1;
            pickCost = GetPickCostForStatValue(BalanceCategory.CapEnergyCost, statValue);
            totalBalance += pickCost;
            
            statValue = Data.Immutable.AttackRange;
            info.Append("," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.AttackRange, statValue);
            totalBalance += pickCost;

            statValue = Data.ArmorPiercing;
            info.Append("," + statValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.ArmorPiercing, statValue);
            totalBalance += pickCost;

            info.Append( "," + Data.Immutable.BaseAttackPower);
            info.Append( "," + Data.Immutable.MinimumAttackMultiplier);
            
            // Of the values this call returns, only extraShotsFired is used below.
            ForegroundUnitTypeImmutable.GetShotTypeData(Data.Immutable.ShotType, out int numberOfShotsInSalvo, out int extraShotsFired, out ForegroundObjectType shot, out int damageExtraMultiplier);
            
            // The first matching rule wins. A nonzero MaximumTargetsHit is used as is. Otherwise
            // extra shots add to one, so 2 extra shots make 3. Otherwise an explosion-equals-death
            // unit uses its secondary shots plus one, or 200 when it has none.
            int shotsPerSalvo = 1;
            if ( Data.Immutable.MaximumTargetsHit != 0 )
                shotsPerSalvo = Data.Immutable.MaximumTargetsHit;
            else if ( extraShotsFired > 0 )
                shotsPerSalvo = 1 + extraShotsFired;
            else if ( Data.Immutable.ExplosionsEqualsDeath )
            {
                // The secondary shot count is always queried with Mat.Zero and 0 in this method.
                if ( Data.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) > 0 )
                    shotsPerSalvo = 1 + Data.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
                else
                    shotsPerSalvo = 200;
            }

            // Secondary shots add to the single target only when the unit is not
            // explosion-equals-death, so 3 secondary shots give 4 targets. Failing that, a beam
            // width other than 1 replaces the target count.
            int targetsPerShot = 1;
            if ( ! Data.Immutable.ExplosionsEqualsDeath && Data.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) != 0 )
                targetsPerShot += Data.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
            else if ( Data.Immutable.BeamWeaponWidthInBeams != 1 )
                targetsPerShot = Data.Immutable.BeamWeaponWidthInBeams;
            
            info.Append( "," + shotsPerSalvo);
            info.Append( "," + targetsPerShot);
            info.Append( "," + Data.Immutable.BaseAttackRechargeSeconds);
            info.Append( "," + fleetSize);

            // Damage is AttackPower × cap × targets × shots, divided by the recharge seconds.
            // Example: 100 × 10 × 1 × 1 / 2 = 500. The division is skipped when recharge is zero,
            // leaving the undivided total.
            FInt damage = Data.AttackPower * fleetSize;
            damage = damage * targetsPerShot;
            damage = damage * shotsPerSalvo;
            if ( Data.AttackRechargeSeconds != 0 )
                damage = damage / Data.AttackRechargeSeconds;


            // highestBonus starts at one, so it ends up as the largest of 1 and every hull bonus.
            // lastBonus starts at -1 to mean "no bonus other than 1 seen yet".
            FInt highestBonus = Mat.One;
            HighestBonusUnitTypes.Clear();
            bool bonusesSame = true;
            FInt lastBonus = Mat.NegativeOne;
            // The loop visits every enum value from Scout through Polycrystal in numeric order.
            // Any value in that range without a named case in GetBalanceCategoryForDPSVs maps to
            // BalanceCategory.None, which scores 0.
            for ( HullType unitType = HullType.Scout; unitType <= HullType.Polycrystal; unitType++)
            {
                FInt bonusMaybeInWrongDirection = Data.Immutable.AttackAgainstHullTypeBonuses[ (int)unitType ];
                if ( highestBonus < bonusMaybeInWrongDirection )
                    highestBonus = bonusMaybeInWrongDirection;
                // Bonuses are scaled by ten into integers for scoring, so a 1.5× bonus becomes 15.
                // Anything at or below 10 (1.0×) scores nothing in the CapDPSVs tables.
                int statValue2 = (bonusMaybeInWrongDirection * 10).IntValue;
                int damageVs = (damage * bonusMaybeInWrongDirection).IntValue;
                int pickCost2 = GetPickCostForStatValue(GetBalanceCategoryForDPSVs(unitType), statValue2);
                totalBalance += pickCost2;
                
                // Only bonuses above 1 are listed in the BonusNames column. The same-bonus check
                // below also counts bonuses below 1, and a unit whose bonuses are all 1 stays
                // TRUE.
                if ( bonusMaybeInWrongDirection > Mat.One )
                    HighestBonusUnitTypes.Add( unitType );
                if ( bonusMaybeInWrongDirection != Mat.One )
                {
                    if ( lastBonus == Mat.NegativeOne )
                        lastBonus = bonusMaybeInWrongDirection;
                    else if ( lastBonus != bonusMaybeInWrongDirection )
                        bonusesSame = false;
                }

            }
            
            // The one-third reduction for turrets applies only to the BaseDamage pick cost and the
            // allowed-bonus lookup. The BaseDPS column written next comes from damage ×
            // MinimumAttackMultiplier instead.
            int baseDPS = damage.IntValue;
            if ( Data.Immutable.IsTurret )
                baseDPS = baseDPS / 3;

            info.Append("," + (damage * Data.Immutable.MinimumAttackMultiplier).IntValue);
            pickCost = GetPickCostForStatValue(BalanceCategory.BaseDamage, baseDPS);
            totalBalance += pickCost;

            info.Append("," + highestBonus.ReadableString);
            // Example: a 2.0× highest bonus becomes 20. That falls below 22 but meets 19, so the
            // pick cost is 12.
            pickCost = GetPickCostForStatValue(BalanceCategory.HighestBonus, (highestBonus * 10).IntValue);
            totalBalance += pickCost;
            

            info.Append(",");
            if ( bonusesSame )
                info.Append("TRUE");
            else
                info.Append("FALSE");
            // HullType is an enum, so the sort orders hull types by numeric value. They are then
            // joined with semicolons, which keeps them from splitting the CSV cell.
            HighestBonusUnitTypes.Sort();
            info.Append(",");

            for ( int i2 = 0; i2 < HighestBonusUnitTypes.Count; i2++ )
            {
                if ( i2 > 0 )
                    info.Append(";");
                info.Append(HighestBonusUnitTypes[i2]);
            }

            FInt triangleValue = GetAllowedBonusForBaseDPS( baseDPS );

            info.Append("," + Data.Immutable.MaximumAttackMultiplier);
            // MaxDPS is the per-second damage times the highest hull bonus times the maximum
            // attack multiplier.
            info.Append("," + (damage * highestBonus * Data.Immutable.MaximumAttackMultiplier).IntValue);
            string balanceTypeName;
            int budget = GetBudgetAndNameForBalanceType(Data, out balanceTypeName);
            info.Append("," + Data.Immutable.LoneUnitRadius);
            info.Append("," + Data.Immutable.CounterShooterRadius);
            info.Append(",");
            // A null or empty attachment array writes "None" in the cell.
            if ( Data.Immutable.ShipAttachmentPoints == null || Data.Immutable.ShipAttachmentPoints.Length == 0 )
            {
                info.Append("None");
            }
            else
            {
                // Allowed module types are gathered across all attachment points in first-seen
                // order. Duplicates are dropped, and the types are joined with '|' so the cell
                // holds no commas.
                bool first = true;
                List<ForegroundObjectType> alreadyAdded = new List<ForegroundObjectType>();
                for ( int i2 = 0; i2 < Data.Immutable.ShipAttachmentPoints.Length; i2++ )
                {
                    ShipAttachmentPoint attachPoint = Data.Immutable.ShipAttachmentPoints[i2]; 
                    for ( int i3 = 0; i3 < attachPoint.AllowedObjectTypes.Length; i3++ )
                    {
                        ForegroundObjectType type = attachPoint.AllowedObjectTypes[i3];
                        if (alreadyAdded.Contains(type))
                            continue;
                        alreadyAdded.Add(type);
                        if (first)
                            first = false;
                        else
                            info.Append('|');
                        info.Append(type);
                    }
                }
            }


            balance++;
        }
        

        Configuration.WriteToInfoFile("ReferenceWindowBalanceStatisticsExport.csv", info.ToString());
    }
    
    /// <summary>
    /// Turns a stat value into a signed balance score by checking descending thresholds; the first
    /// threshold the value meets decides the score. Categories with no case here, including None,
    /// fall through and score 0.
    /// </summary>
    private static int GetPickCostForStatValue(BalanceCategory BalanceCategory, int StatValue)
    {
        switch (BalanceCategory)
        {
            case BalanceCategory.CapHealth:
                // Example: 10,000,000 fails every threshold down to 8,750,000 and scores 0.
                // Anything under 6,250,000 scores -10.
                if (StatValue >= 27500000) return 20;
                else if (StatValue >= 22500000) return 15;
                else if (StatValue >= 17500000) return 10;
                else if (StatValue >= 12500000) return 5;
                else if (StatValue >= 8750000) return 0;
                else if (StatValue >= 6250000) return -5;
                else return -10;
            case BalanceCategory.ArmorRating:
                if (StatValue >= 775) return 15;
                else if (StatValue >= 525) return 12;
                else if (StatValue >= 375) return 9;
                else if (StatValue >= 225) return 6;
                else if (StatValue >= 1) return 3;
                else return 0;
            case BalanceCategory.MoveSpeed:
                if (StatValue >= 125) return 15;
                else if (StatValue >= 85) return 12;
                else if (StatValue >= 62) return 9;
                else if (StatValue >= 46) return 6;
                else if (StatValue >= 30) return 3;
                else if (StatValue >= 17) return 0;
                else return -3;
            // The cost tables run inverted: cheaper caps score higher. Example: 60,000 meets
            // 50,000 and scores 5, while 350,000 or more scores -18.
            case BalanceCategory.CapMetalCost:
                if (StatValue >= 350000) return -18;
                else if (StatValue >= 250000) return -15;
                else if (StatValue >= 180000) return -12;
                else if (StatValue >= 140000) return -9;
                else if (StatValue >= 110000) return -6;
                else if (StatValue >= 90000) return -3;
                else if (StatValue >= 70000) return 0;
                else if (StatValue >= 50000) return 5;
                else if (StatValue >= 30000) return 10;
                else if (StatValue >= 9000) return 15;
                else if (StatValue >= 6000) return 20;
                else return 25;
            // Energy uses the same inverted pattern. Example: 9,000 up to 12,499 scores 0, and
            // values under 3,000 score the maximum 12.
            case BalanceCategory.CapEnergyCost:
                if (StatValue >= 45000) return -12;
                else if (StatValue >= 35000) return -10;
                else if (StatValue >= 27500) return -8;
                else if (StatValue >= 22500) return -6;
                else if (StatValue >= 17500) return -4;
                else if (StatValue >= 12500) return -2;
                else if (StatValue >= 9000) return 0;
                else if (StatValue >= 7000) return 3;
                else if (StatValue >= 5000) return 6;
                else if (StatValue >= 3000) return 9;
                else return 12;
            // Example: an attack range of 5,000 fails 5,500 but meets 4,500, so it scores 0.
            // Ranges of 45,000 or more score 30.
            case BalanceCategory.AttackRange:
                if (StatValue >= 45000) return 30;
                else if (StatValue >= 21500) return 15;
                else if (StatValue >= 11500) return 8;
                else if (StatValue >= 8500) return 6;
                else if (StatValue >= 6500) return 4;
                else if (StatValue >= 5500) return 2;
                else if (StatValue >= 4500) return 0;
                else if (StatValue >= 3750) return -2;
                else if (StatValue >= 3250) return -3;
                else if (StatValue >= 2500) return -4;
                else return -5;
            case BalanceCategory.ArmorPiercing:
                if (StatValue >= 55000) return 25;
                else if (StatValue >= 2000) return 15;
                else if (StatValue >= 675) return 10;
                else if (StatValue >= 525) return 8;
                else if (StatValue >= 375) return 6;
                else if (StatValue >= 225) return 4;
                else if (StatValue >= 1) return 2;
                else return 0;
            // Every hull-bonus category shares one rule. A value of 10 or less scores 0; above
            // that, a fixed cost per hull type applies no matter how large the bonus is.
            case BalanceCategory.CapDPSVs_Scout:
            case BalanceCategory.CapDPSVs_Light:
            case BalanceCategory.CapDPSVs_Medium:
            case BalanceCategory.CapDPSVs_Heavy:
            case BalanceCategory.CapDPSVs_Artillery:
            case BalanceCategory.CapDPSVs_Neutron:
            case BalanceCategory.CapDPSVs_Swarmer:
            case BalanceCategory.CapDPSVs_UltraLight:
            case BalanceCategory.CapDPSVs_CloseCombat:
            case BalanceCategory.CapDPSVs_CommandGrade:
            case BalanceCategory.CapDPSVs_Refractive:
            case BalanceCategory.CapDPSVs_Composite:
            case BalanceCategory.CapDPSVs_Turret:
            case BalanceCategory.CapDPSVs_UltraHeavy:
            case BalanceCategory.CapDPSVs_Structural:
            case BalanceCategory.CapDPSVs_Polycrystal:
                if (StatValue <= 10)
                    return 0;
                switch (BalanceCategory)
                {
                    case BalanceCategory.CapDPSVs_Scout: return 0;
                    case BalanceCategory.CapDPSVs_CommandGrade: return 0;
                    case BalanceCategory.CapDPSVs_Light: return 4;
                    case BalanceCategory.CapDPSVs_Medium: return 4;
                    case BalanceCategory.CapDPSVs_Heavy: return 4;
                    case BalanceCategory.CapDPSVs_Artillery: return 4;
                    case BalanceCategory.CapDPSVs_Neutron: return 4;
                    case BalanceCategory.CapDPSVs_Swarmer: return 4;
                    case BalanceCategory.CapDPSVs_UltraLight: return 4;
                    case BalanceCategory.CapDPSVs_CloseCombat: return 4;
                    case BalanceCategory.CapDPSVs_Refractive: return 4;
                    case BalanceCategory.CapDPSVs_Composite: return 3;
                    case BalanceCategory.CapDPSVs_Turret: return 0;
                    case BalanceCategory.CapDPSVs_UltraHeavy: return 4;
                    case BalanceCategory.CapDPSVs_Structural: return 8;
                    case BalanceCategory.CapDPSVs_Polycrystal: return 4;
                }
                // Every outer case listed above has an inner case, so this break only leads to the
                // final return 0 if an inner case goes missing.
                break;
            case BalanceCategory.BaseDamage:
                // Integer division drops the remainder, so a base DPS of 4,500 scores 4.
                return StatValue / 1000;
            // Takes the highest bonus scaled by ten. Example: 36 up to 49 (3.6× to 4.9×) scores
            // 25, and anything at or below 10 scores 0.
            case BalanceCategory.HighestBonus:
                if (StatValue >= 80) return 35;
                else if (StatValue >= 50) return 30;
                else if (StatValue >= 36) return 25;
                else if (StatValue >= 28) return 20;
                else if (StatValue >= 22) return 15;
                else if (StatValue >= 19) return 12;
                else if (StatValue >= 16) return 10;
                else if (StatValue >= 11) return 5;
                else return 0;
        }

        return 0;
    }
    
    /// <summary>
    /// Returns a smaller FInt allowance as base DPS rises. Values of 95,000 and up get the
    /// smallest, and anything under 35,000 gets FromParts(10, 000).
    /// </summary>
    private FInt GetAllowedBonusForBaseDPS(int BaseDPS)
    {
        if (BaseDPS >= 95000) return FInt.FromParts(1, 000);
        else if (BaseDPS >= 85000) return FInt.FromParts(1, 400);
        else if (BaseDPS >= 77500) return FInt.FromParts(1, 800);
        else if (BaseDPS >= 72500) return FInt.FromParts(2, 000);
        else if (BaseDPS >= 65000) return FInt.FromParts(2, 400);
        else if (BaseDPS >= 55000) return FInt.FromParts(3, 200);
        else if (BaseDPS >= 45000) return FInt.FromParts(4, 000);
        else if (BaseDPS >= 35000) return FInt.FromParts(6, 000);
        else return FInt.FromParts(10, 000);
    }

    /// <summary>
    /// Links each hull type to its CapDPSVs scoring category. Unlisted values return None, which
    /// GetPickCostForStatValue scores as 0.
    /// </summary>
    private static BalanceCategory GetBalanceCategoryForDPSVs(HullType HullType)
    {
        switch (HullType)
        {
            case HullType.Scout: return BalanceCategory.CapDPSVs_Scout;
            case HullType.Light: return BalanceCategory.CapDPSVs_Light;
            case HullType.Medium: return BalanceCategory.CapDPSVs_Medium;
            case HullType.Heavy: return BalanceCategory.CapDPSVs_Heavy;
            case HullType.Artillery: return BalanceCategory.CapDPSVs_Artillery;
            case HullType.Neutron: return BalanceCategory.CapDPSVs_Neutron;
            case HullType.Swarmer: return BalanceCategory.CapDPSVs_Swarmer;
            case HullType.UltraLight: return BalanceCategory.CapDPSVs_UltraLight;
            case HullType.CloseCombat: return BalanceCategory.CapDPSVs_CloseCombat;
            case HullType.CommandGrade: return BalanceCategory.CapDPSVs_CommandGrade;
            case HullType.Refractive: return BalanceCategory.CapDPSVs_Refractive;
            case HullType.Composite: return BalanceCategory.CapDPSVs_Composite;
            case HullType.Turret: return BalanceCategory.CapDPSVs_Turret;
            case HullType.UltraHeavy: return BalanceCategory.CapDPSVs_UltraHeavy;
            case HullType.Structural: return BalanceCategory.CapDPSVs_Structural;
            case HullType.Polycrystal: return BalanceCategory.CapDPSVs_Polycrystal;
            default: return BalanceCategory.None;
        }
    }

    /// <summary>
    /// The order of checks matters. Fighters, bombers and cruisers are classed before the cloaking
    /// check, so a cloaked cruiser is still "Triangle" with 100. Only units that are neither of
    /// those nor cloaked reach the per-type switch.
    /// </summary>
    private static int GetBudgetAndNameForBalanceType( ForegroundUnitType UnitData, out string BalanceTypeName )
    {
        int value;
        if ( UnitData.Immutable.ShipType == ShipType.Fighter || UnitData.Immutable.ShipType == ShipType.Bomber || UnitData.Immutable.ShipType == ShipType.Cruiser )
        {
            BalanceTypeName = "Triangle";
            value = 100;
        }
        else if (UnitData.Immutable.HasCloaking)
        {
            BalanceTypeName = "BonusCloakedDPS";
            value = 105;
        }
        else
        {
            switch (UnitData.Immutable.Type)
            {
                case ForegroundObjectType.MunitionsBooster:
                case ForegroundObjectType.ShieldBooster:
                case ForegroundObjectType.DeflectorDrone:
                    BalanceTypeName = "BonusBuffer";
                    value = 90;
                    break;
                case ForegroundObjectType.EtherJet:
                    BalanceTypeName = "BonusSpecialAttackerI";
                    value = 110;
                    break;
                case ForegroundObjectType.Spider:
                case ForegroundObjectType.ZenithMirror:
                case ForegroundObjectType.SpireGravityRipper:
                case ForegroundObjectType.SpireArmorRotter:
                case ForegroundObjectType.SpireTractorPlatform:
                    BalanceTypeName = "BonusSpecialAttackerII";
                    value = 100;
                    break;
                case ForegroundObjectType.Parasite:
                case ForegroundObjectType.ZenithParalyzer:
                    BalanceTypeName = "BonusSpecialAttackerIII";
                    value = 90;
                    break;
                case ForegroundObjectType.ImpulseReactionEmitter:
                case ForegroundObjectType.ZenithPolarizer:
                    BalanceTypeName = "BonusAlternateDamager";
                    value = 30;
                    break;
                case ForegroundObjectType.TeleportRaider:
                case ForegroundObjectType.TeleportBattleStation:
                    BalanceTypeName = "BonusTeleportingDPS";
                    value = 70;
                    break;
                case ForegroundObjectType.ShieldBearer:
                    BalanceTypeName = "Unique";
                    value = 70;
                    break;
                case ForegroundObjectType.SpireGravityDrain:
                    BalanceTypeName = "Unique";
                    value = 70;
                    break;
                case ForegroundObjectType.SpireTeleportingLeech:
                    BalanceTypeName = "Unique";
                    value = 50;
                    break;
                // Any object type not named above is classed as "BonusDPS" with a value of 120.
                default:
                    BalanceTypeName = "BonusDPS";
                    value = 120;
                    break;
            }
        }

        return value;
    }

    
    #region Reference Window Opponents Calculation/Display

    /// <summary>
    /// Resets to the first page and rounds the page count up. If MAX_ROWS_PER_PAGE were 20, 45 rows
    /// would give 2 full pages plus 1 partial page, 3 in all. The list must be non-null here, since
    /// its Count is read without a check.
    /// </summary>
    private void UpdateReferencePagingInfo()
    {
        this.currentPageOfReferenceResults = 0;
        this.currentNumberOfReferencePages = this.referencePossibleOpponentsData.Count / MAX_ROWS_PER_PAGE;
        if (this.referencePossibleOpponentsData.Count % MAX_ROWS_PER_PAGE > 0)
            this.currentNumberOfReferencePages++;
        this.UpdatePagingAfterPageChange();
    }

    /// <summary>
    /// The label shows a 1-based page number over the total. Setting the refresh flag makes the
    /// opponent rows redraw for the new page.
    /// </summary>
    private void UpdatePagingAfterPageChange()
    {
        this.pagingDescriptionLabel.SetText( Language.Current.GetValue("Page") + " " + (this.currentPageOfReferenceResults + 1) 
                                             + " " + Language.Current.GetValue("Of") + " " + this.currentNumberOfReferencePages );
        this.referencePossibleOpponentsDisplayNeedsRefresh = true;
    }
    
    #endregion

    
    #region Journal Display
    
    /// <summary>
    /// Nothing is drawn here. The entry and tab are stored and the window is marked to draw on the
    /// next GUI frame, where they get picked up.
    /// </summary>
    public void ShowJournal( JournalEntry Journal )
    {
        this.journalToShowOnNextShow = Journal;
        this.externallyRequestedTab = StatsWindowTab.Journal;
        this.ShouldBeDrawnNextGUIFrame = true;
    }
    #endregion


    #region Sort Comparers
    /// <summary>
    /// Clicking the sorter that is already first in ascending order swaps it to descending. Any
    /// other click puts the ascending form first. The first existing copy of either form is
    /// removed, so other sorters keep their order as tie-breakers. Example: [A-asc, B-asc] with A
    /// clicked becomes [A-desc, B-asc], and then clicking B gives [B-asc, A-desc].
    /// </summary>
    private void UpdateComparerList(StatsMilitaryLineItemComparer matchingAscendingComparer, StatsMilitaryLineItemComparer matchingDescendingComparer)
    {
        bool addAscending = true;
        if (this.statsMilitarySorters.Count > 0)
        {
            addAscending = this.statsMilitarySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsMilitarySorters.Count; i++)
            {
                StatsMilitaryLineItemComparer existingComparer = this.statsMilitarySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsMilitarySorters.RemoveAt(i);
                    break;
                }
            }
        }
        if (addAscending)
            this.statsMilitarySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsMilitarySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// Same toggle-and-move-to-front logic as the military overload, applied to the economy sorter
    /// list.
    /// </summary>
    private void UpdateComparerList(StatsEconomyLineItemComparer matchingAscendingComparer, StatsEconomyLineItemComparer matchingDescendingComparer)
    {
        bool addAscending = true;
        if (this.statsEconomySorters.Count > 0)
        {
            addAscending = this.statsEconomySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsEconomySorters.Count; i++)
            {
                StatsEconomyLineItemComparer existingComparer = this.statsEconomySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsEconomySorters.RemoveAt(i);
                    break;
                }
            }
        }
        if (addAscending)
            this.statsEconomySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsEconomySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// Same toggle-and-move-to-front logic as the military overload, applied to the technology
    /// sorter list.
    /// </summary>
    private void UpdateComparerList(StatsTechnologyLineItemComparer matchingAscendingComparer, StatsTechnologyLineItemComparer matchingDescendingComparer)
    {
        bool addAscending = true;
        if (this.statsTechnologySorters.Count > 0)
        {
            addAscending = this.statsTechnologySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsTechnologySorters.Count; i++)
            {
                StatsTechnologyLineItemComparer existingComparer = this.statsTechnologySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsTechnologySorters.RemoveAt(i);
                    break;
                }
            }
        }
        if (addAscending)
            this.statsTechnologySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsTechnologySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }
    #endregion
}
