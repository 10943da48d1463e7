using System;
using System.Collections.Generic;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared window instance, created when the class is first used.
    /// </summary>
    public static InGameStatsWindow Instance = new InGameStatsWindow();

    private readonly static UnityEngine.Color defaultWorkingObjectiveColor = ColorMath.White;

    /// <summary>
    /// One row of the resource-income breakdown: where a flow comes from (planet, unit, reason) and
    /// its metal and energy rates.
    /// </summary>
    private struct ResourceFlowBreakoutLineItem
    {
        public int PlanetNumber;
        public string PlanetName;
        public ForegroundObjectType FGObjectType;
        public int FGObjectNumber;
        public string FGObjectShortName;
        public ResourceFlowReason Reason;
        public FInt MetalRate;
        public int EnergyRate;

        /// <summary>
        /// Planet may be null. The row then gets PlanetNumber -1 and the name "(None)", so the
        /// planet-name sorters always have a non-null string to compare.
        /// </summary>
        public static ResourceFlowBreakoutLineItem Create(Planet Planet, ForegroundUnitType UnitData, int FGObjectNumber, ResourceFlowReason Reason, FInt MetalRate, int EnergyRate)
        {
            ResourceFlowBreakoutLineItem toReturn;
            if (Planet == null)
            {
                toReturn.PlanetNumber = -1;
                toReturn.PlanetName = "(None)";
            }
            else
            {
                toReturn.PlanetNumber = Planet.PlanetNumber;
                toReturn.PlanetName = Planet.Name;
            }
            toReturn.FGObjectType = UnitData.Immutable.Type;
            toReturn.FGObjectShortName = UnitData.Immutable.TypeName;
            toReturn.FGObjectNumber = FGObjectNumber;
            toReturn.Reason = Reason;
            toReturn.MetalRate = MetalRate;
            toReturn.EnergyRate = EnergyRate;
            return toReturn;
        }
        public static int CompareBy_PlanetName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.PlanetName.CompareTo(Right.PlanetName);
        }
        public static int CompareBy_PlanetName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.PlanetName.CompareTo(Left.PlanetName);
        }
        public static int CompareBy_ForegroundObjectShortName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.FGObjectShortName.CompareTo(Right.FGObjectShortName);
        }
        public static int CompareBy_ForegroundObjectShortName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.FGObjectShortName.CompareTo(Left.FGObjectShortName);
        }
        public static int CompareBy_Reason_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.Reason.CompareTo(Right.Reason);
        }
        public static int CompareBy_Reason_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.Reason.CompareTo(Left.Reason);
        }
        public static int CompareBy_MetalRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            // FInt rates are ordered by their raw fixed-point value, which keeps the same order as
            // the numbers they hold.
            return Left.MetalRate.RawValue.CompareTo(Right.MetalRate.RawValue);
        }
        public static int CompareBy_MetalRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.MetalRate.RawValue.CompareTo(Left.MetalRate.RawValue);
        }
        public static int CompareBy_EnergyRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.EnergyRate.CompareTo(Right.EnergyRate);
        }
        public static int CompareBy_EnergyRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.EnergyRate.CompareTo(Left.EnergyRate);
        }
    }

    /// <summary>
    /// One row of the combat reference table. It compares my unit type against one opponent type in
    /// both directions and reduces the result to a win, loss or draw with a margin.
    /// </summary>
    public struct ReferenceCombatMatchupLineItem
    {
        public ForegroundObjectType MyType;
        public string MyTypeShortName;
        public int MyShipCount;
        public ForegroundObjectType OpponentType;
        public string OpponentTypeShortName;
        public int OpponentShipCount;

        //my to other's hit
        /// <summary>
        /// Can I even hit this enemy, per the unhittable type table?
        /// </summary>
        public bool MyCanHitOpponent;
        /// <summary>
        /// 1 + any bonus secondary shots
        /// </summary>
        public int MyShotsPerSalvo;
        public FInt MyShotsPerSecond;
        /// <summary>
        /// 1 + any bonuses, maybe minus any enemy mitigation stuff
        /// </summary>
        public FInt MyToOpponent_Multiplier;
        /// <summary>
        /// This is the damage against just one enemy that they have full health for
        /// </summary>
        public int MyToOpponent_ActualDamage;
        public int MyToOpponent_ShotsToKill;
        public FInt MyToOpponent_SecondsToKill;

        //other's hit to mine
        /// <summary>
        /// Can the enemy even hit me, per the unhittable type table?
        /// </summary>
        public bool OpponentCanHitMy;
        /// <summary>
        /// 1 + any bonus secondary shots
        /// </summary>
        public int OpponentShotsPerSalvo;
        public FInt OpponentShotsPerSecond;
        /// <summary>
        /// 1 + any bonuses, maybe minus any enemy mitigation stuff
        /// </summary>
        public FInt OpponentToMy_Multiplier;
        /// <summary>
        /// This is the damage against just one of me that I have full health for
        /// </summary>
        public int OpponentToMy_ActualDamage;
        public int OpponentToMy_ShotsToKill;
        public FInt OpponentToMy_SecondsToKill;

        public ReferenceComparisonResultType ResultType;
        public FInt ResultMagnitude;

        /// <summary>
        /// ComparisonType decides which side is counted at its effective ship cap. OneVsOne puts
        /// one ship on each side. OneVsCap puts the opponent at cap and me at one. CapVsOne puts me
        /// at cap and the opponent at one. Any other value puts both sides at cap. A type that
        /// doesn't use a ship cap always counts as one ship.
        /// </summary>
        public static ReferenceCombatMatchupLineItem Create(ForegroundUnitType MyUnitData, ForegroundUnitType OpponentUnitData, ReferenceComparisonType ComparisonType)
        {
            ReferenceCombatMatchupLineItem toReturn = new ReferenceCombatMatchupLineItem();

            //defender's data point
            toReturn.MyType = MyUnitData.Immutable.Type;
            // At cap, the cap number is added to the label, e.g. "Name (50)", so table rows show
            // how many ships the figures assume.
            if (MyUnitData.Immutable.UsesShipCap
                && ComparisonType != ReferenceComparisonType.OneVsOne
                && ComparisonType != ReferenceComparisonType.OneVsCap)
            {
                toReturn.MyTypeShortName = MyUnitData.Immutable.TypeName + " (" + MyUnitData.GetEffectiveShipCap(null, true) + ")";
                toReturn.MyShipCount = MyUnitData.GetEffectiveShipCap(null, true);
            }
            else
            {
                toReturn.MyTypeShortName = MyUnitData.Immutable.TypeName;
                toReturn.MyShipCount = 1;
            }

            //attacker's data point
            toReturn.OpponentType = OpponentUnitData.Immutable.Type;
            if (OpponentUnitData.Immutable.UsesShipCap
                && ComparisonType != ReferenceComparisonType.OneVsOne
                && ComparisonType != ReferenceComparisonType.CapVsOne)
            {
                toReturn.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName + " (" + OpponentUnitData.GetEffectiveShipCap(null, true) + ")";
                toReturn.OpponentShipCount = OpponentUnitData.GetEffectiveShipCap(null, true);
            }
            else
            {
                toReturn.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName;
                toReturn.OpponentShipCount = 1;
            }

            //create simulated defender
            ForegroundObject Defender = DatabaseContent.FgPrototypes[(int)MyUnitData.Immutable.Type];
            ForegroundObject Attacker = DatabaseContent.FgPrototypes[(int)OpponentUnitData.Immutable.Type];

            //first, I hit the opponent
            toReturn.MyCanHitOpponent = !MyUnitData.Immutable.UnhittableTypes[(int)OpponentUnitData.Immutable.Type];
            if (toReturn.MyCanHitOpponent)
            {
                toReturn.MyToOpponent_Multiplier = OpponentUnitData.GetAttackBonusAgainstThis(MyUnitData);
                toReturn.MyToOpponent_ActualDamage = Attacker.GetAttackPowerAgainstThis(Defender);
                // Damage is kept at 1 or more. This keeps the shots-to-kill division from dividing
                // by zero, and every hittable match-up gets a finite shot count.
                if (toReturn.MyToOpponent_ActualDamage == 0)
                    toReturn.MyToOpponent_ActualDamage = 1;
                // Rounded up, since a partial shot still needs a whole shot. Example: 1000 health
                // at 300 damage is 3.33, so 4 shots.
                toReturn.MyToOpponent_ShotsToKill = (int)Math.Ceiling(((FInt)OpponentUnitData.MaxHealth / (FInt)toReturn.MyToOpponent_ActualDamage).ToDoubleNonSim());
                // Shots per salvo is beam width times one plus the secondary shots. Example: width
                // 2 with 1 secondary gives 4.
                toReturn.MyShotsPerSalvo = MyUnitData.Immutable.BeamWeaponWidthInBeams * (1 + MyUnitData.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0));
                if (MyUnitData.AttackRechargeSeconds != 0)
                {
                    // Shots per second covers the whole stack on my side. Example: 4 shots per
                    // salvo times 5 ships over 8 seconds of recharge is 2.5.
                    toReturn.MyShotsPerSecond = (FInt)(toReturn.MyShotsPerSalvo * toReturn.MyShipCount) / (FInt)MyUnitData.AttackRechargeSeconds;
                    // A rate of zero is raised to one so the seconds-to-kill division below always
                    // has a nonzero divisor.
                    if (toReturn.MyShotsPerSecond == Mat.Zero)
                        toReturn.MyShotsPerSecond = Mat.One;
                    // Time to kill the whole opposing stack. Example: 4 shots to kill times 10
                    // opponents at 2.5 shots per second is 16 seconds.
                    toReturn.MyToOpponent_SecondsToKill = (FInt)(toReturn.MyToOpponent_ShotsToKill * toReturn.OpponentShipCount) / toReturn.MyShotsPerSecond;
                }
                else
                { //note: i think some weapons, like tractor beams, might have 0 recharge time
                    // With zero recharge no rate can be computed. -1 marks that, and the sorters
                    // and the result logic treat -1 as "no value".
                    toReturn.MyShotsPerSecond = Mat.NegativeOne;
                    toReturn.MyToOpponent_SecondsToKill = Mat.NegativeOne;
                }

            }
            else
            {
                // The "cannot hit" markers: 0 salvo and 0 damage, -1 shots to kill, and -1 for
                // both rates. The sorters place these -1 values last.
                toReturn.MyShotsPerSalvo = 0;
                toReturn.MyShotsPerSecond = Mat.NegativeOne;
                toReturn.MyToOpponent_Multiplier = Mat.Zero;
                toReturn.MyToOpponent_ActualDamage = 0;
                toReturn.MyToOpponent_ShotsToKill = -1;
                toReturn.MyToOpponent_SecondsToKill = Mat.NegativeOne;
            }

            //second, the opponent hits me
            toReturn.OpponentCanHitMy = !OpponentUnitData.Immutable.UnhittableTypes[(int)MyUnitData.Immutable.Type];
            if (toReturn.OpponentCanHitMy)
            {
                toReturn.OpponentToMy_Multiplier = MyUnitData.GetAttackBonusAgainstThis(OpponentUnitData);
                toReturn.OpponentToMy_ActualDamage = Defender.GetAttackPowerAgainstThis(Attacker);
                if (toReturn.OpponentToMy_ActualDamage == 0)
                    toReturn.OpponentToMy_ActualDamage = 1;
                toReturn.OpponentToMy_ShotsToKill = (int)Math.Ceiling(((FInt)MyUnitData.MaxHealth / (FInt)toReturn.OpponentToMy_ActualDamage).ToDoubleNonSim());
                toReturn.OpponentShotsPerSalvo = OpponentUnitData.Immutable.BeamWeaponWidthInBeams * (1 + OpponentUnitData.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0));
                if (OpponentUnitData.AttackRechargeSeconds != 0)
                {
                    toReturn.OpponentShotsPerSecond = (FInt)(toReturn.OpponentShotsPerSalvo * toReturn.OpponentShipCount) / (FInt)OpponentUnitData.AttackRechargeSeconds;
                    if (toReturn.OpponentShotsPerSecond == Mat.Zero)
                        toReturn.OpponentShotsPerSecond = Mat.One;
                    toReturn.OpponentToMy_SecondsToKill = (FInt)(toReturn.OpponentToMy_ShotsToKill * toReturn.MyShipCount) / toReturn.OpponentShotsPerSecond;
                }
                else
                { //note: i think some weapons, like tractor beams, might have 0 recharge time
                    toReturn.OpponentShotsPerSecond = Mat.NegativeOne;
                    toReturn.OpponentToMy_SecondsToKill = Mat.NegativeOne;
                }
            }
            else
            {
                toReturn.OpponentShotsPerSalvo = 0;
                toReturn.OpponentShotsPerSecond = Mat.NegativeOne;
                toReturn.OpponentToMy_Multiplier = Mat.Zero;
                toReturn.OpponentToMy_ActualDamage = 0;
                toReturn.OpponentToMy_ShotsToKill = -1;
                toReturn.OpponentToMy_SecondsToKill = Mat.NegativeOne;
            }

            //get win/ loss data
            if (toReturn.MyToOpponent_SecondsToKill <= Mat.Zero)
            {
                if (toReturn.OpponentToMy_SecondsToKill <= Mat.Zero)
                {
                    //draw
                    toReturn.ResultType = ReferenceComparisonResultType.Draw;
                    // A draw has no margin. Its magnitude is -1, and the result sorters rank it by
                    // that value.
                    toReturn.ResultMagnitude = Mat.NegativeOne;
                }
                else
                {
                    //win
                    toReturn.ResultType = ReferenceComparisonResultType.Win;
                    // A one-sided outcome gets the largest margin, 100.
                    toReturn.ResultMagnitude = (FInt)100;
                }
            }
            else if (toReturn.OpponentToMy_SecondsToKill <= Mat.Zero)
            {
                //loss
                toReturn.ResultType = ReferenceComparisonResultType.Loss;
                toReturn.ResultMagnitude = (FInt)100;
            }
            else if (toReturn.MyToOpponent_SecondsToKill == toReturn.OpponentToMy_SecondsToKill)
            {
                //draw
                toReturn.ResultType = ReferenceComparisonResultType.Draw;
                toReturn.ResultMagnitude = Mat.NegativeOne;
            }
            else if (toReturn.MyToOpponent_SecondsToKill < toReturn.OpponentToMy_SecondsToKill)
            {
                //loss
                toReturn.ResultType = ReferenceComparisonResultType.Loss;
                // The margin is the percentage gap between the two kill times. Both times are
                // positive here, and the smaller one is divided by the larger, so the result is
                // between 0 and 100.
                toReturn.ResultMagnitude = (Mat.One - (toReturn.MyToOpponent_SecondsToKill / toReturn.OpponentToMy_SecondsToKill)) * (FInt)100;
            }
            else
            {
                //win
                toReturn.ResultType = ReferenceComparisonResultType.Win;
                // Example: 6 seconds against 10 seconds gives (1 - 0.6) * 100 = 40.
                toReturn.ResultMagnitude = (Mat.One - (toReturn.OpponentToMy_SecondsToKill / toReturn.MyToOpponent_SecondsToKill)) * (FInt)100;
            }

            return toReturn;
        }
        public static int CompareBy_Opponent_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentTypeShortName.CompareTo(Right.OpponentTypeShortName);
        }
        public static int CompareBy_Opponent_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentTypeShortName.CompareTo(Left.OpponentTypeShortName);
        }
        public static int CompareBy_MyToOpponent_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_Multiplier.CompareTo(Right.MyToOpponent_Multiplier);
        }
        public static int CompareBy_MyToOpponent_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_Multiplier.CompareTo(Left.MyToOpponent_Multiplier);
        }
        public static int CompareBy_MyToOpponent_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_ActualDamage.CompareTo(Right.MyToOpponent_ActualDamage);
        }
        public static int CompareBy_MyToOpponent_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_ActualDamage.CompareTo(Left.MyToOpponent_ActualDamage);
        }
        /// <summary>
        /// A -1 (cannot hit) always sorts after real values, in both ascending and descending
        /// order, so rows that can't be compared stay at the bottom.
        /// </summary>
        public static int CompareBy_MyToOpponent_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.MyToOpponent_ShotsToKill == -1) && (Right.MyToOpponent_ShotsToKill != -1))
                return 1;
            if ((Right.MyToOpponent_ShotsToKill == -1) && (Left.MyToOpponent_ShotsToKill != -1))
                return -1;

            return Left.MyToOpponent_ShotsToKill.CompareTo(Right.MyToOpponent_ShotsToKill);
        }
        public static int CompareBy_MyToOpponent_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.MyToOpponent_ShotsToKill == -1) && (Right.MyToOpponent_ShotsToKill != -1))
                return 1;
            if ((Right.MyToOpponent_ShotsToKill == -1) && (Left.MyToOpponent_ShotsToKill != -1))
                return -1;

            return Right.MyToOpponent_ShotsToKill.CompareTo(Left.MyToOpponent_ShotsToKill);
        }
        /// <summary>
        /// Same rule as the shot sorters: -1 seconds (cannot hit, or no recharge) always goes last
        /// whatever the direction.
        /// </summary>
        public static int CompareBy_MyToOpponent_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.MyToOpponent_SecondsToKill == Mat.NegativeOne) && (Right.MyToOpponent_SecondsToKill != Mat.NegativeOne))
                return 1;
            if ((Right.MyToOpponent_SecondsToKill == Mat.NegativeOne) && (Left.MyToOpponent_SecondsToKill != Mat.NegativeOne))
                return -1;

            return Left.MyToOpponent_SecondsToKill.CompareTo(Right.MyToOpponent_SecondsToKill);
        }
        public static int CompareBy_MyToOpponent_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.MyToOpponent_SecondsToKill == Mat.NegativeOne) && (Right.MyToOpponent_SecondsToKill != Mat.NegativeOne))
                return 1;
            if ((Right.MyToOpponent_SecondsToKill == Mat.NegativeOne) && (Left.MyToOpponent_SecondsToKill != Mat.NegativeOne))
                return -1;

            return Right.MyToOpponent_SecondsToKill.CompareTo(Left.MyToOpponent_SecondsToKill);
        }
        /// <summary>
        /// Rows are grouped by result type first, in enum order. Within the loss group, a larger
        /// magnitude is the worse loss, so that group sorts in the opposite direction to wins and
        /// draws.
        /// </summary>
        public static int CompareBy_ResultType_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.ResultType != Right.ResultType)
                return Left.ResultType.CompareTo(Right.ResultType);

            //if draw, compare those - if loss, the higher number is better
            if (Left.ResultType == ReferenceComparisonResultType.Loss)
                return Right.ResultMagnitude.CompareTo(Left.ResultMagnitude);
            else //won
                return Left.ResultMagnitude.CompareTo(Right.ResultMagnitude);
        }
        /// <summary>
        /// The mirror of the ascending version. Both the group order and the order inside each
        /// group are flipped.
        /// </summary>
        public static int CompareBy_ResultType_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.ResultType != Right.ResultType)
                return Right.ResultType.CompareTo(Left.ResultType);

            //if draw, compare those - if loss, the higher number is better
            if (Left.ResultType == ReferenceComparisonResultType.Loss)
                return Left.ResultMagnitude.CompareTo(Right.ResultMagnitude);
            else //won
                return Right.ResultMagnitude.CompareTo(Left.ResultMagnitude);
        }


        public static int CompareBy_OpponentToMy_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_Multiplier.CompareTo(Right.OpponentToMy_Multiplier);
        }
        public static int CompareBy_OpponentToMy_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_Multiplier.CompareTo(Left.OpponentToMy_Multiplier);
        }
        public static int CompareBy_OpponentToMy_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_ActualDamage.CompareTo(Right.OpponentToMy_ActualDamage);
        }
        public static int CompareBy_OpponentToMy_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_ActualDamage.CompareTo(Left.OpponentToMy_ActualDamage);
        }
        public static int CompareBy_OpponentToMy_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.OpponentToMy_ShotsToKill == -1) && (Right.OpponentToMy_ShotsToKill != -1))
                return 1;
            if ((Right.OpponentToMy_ShotsToKill == -1) && (Left.OpponentToMy_ShotsToKill != -1))
                return -1;

            return Left.OpponentToMy_ShotsToKill.CompareTo(Right.OpponentToMy_ShotsToKill);
        }
        public static int CompareBy_OpponentToMy_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.OpponentToMy_ShotsToKill == -1) && (Right.OpponentToMy_ShotsToKill != -1))
                return 1;
            if ((Right.OpponentToMy_ShotsToKill == -1) && (Left.OpponentToMy_ShotsToKill != -1))
                return -1;

            return Right.OpponentToMy_ShotsToKill.CompareTo(Left.OpponentToMy_ShotsToKill);
        }
        public static int CompareBy_OpponentToMy_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.OpponentToMy_SecondsToKill == Mat.NegativeOne) && (Right.OpponentToMy_SecondsToKill != Mat.NegativeOne))
                return 1;
            if ((Right.OpponentToMy_SecondsToKill == Mat.NegativeOne) && (Left.OpponentToMy_SecondsToKill != Mat.NegativeOne))
                return -1;

            return Left.OpponentToMy_SecondsToKill.CompareTo(Right.OpponentToMy_SecondsToKill);
        }
        public static int CompareBy_OpponentToMy_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if ((Left.OpponentToMy_SecondsToKill == Mat.NegativeOne) && (Right.OpponentToMy_SecondsToKill != Mat.NegativeOne))
                return 1;
            if ((Right.OpponentToMy_SecondsToKill == Mat.NegativeOne) && (Left.OpponentToMy_SecondsToKill != Mat.NegativeOne))
                return -1;

            return Right.OpponentToMy_SecondsToKill.CompareTo(Left.OpponentToMy_SecondsToKill);
        }
    }

    /// <summary>
    /// A snapshot of one player's military statistics, copied field by field from Player.Stats when
    /// the row is built.
    /// </summary>
    private struct StatsMilitaryLineItem
    {
        public PlayerType PlayerType;
        public string PlayerName;

        public int KillToLossRatio;
        public int TotalShipsKilled;
        public int TotalShipsLost;
        public int TotalShipsBuilt;
        public int PercentSurvivingShips;
        public int TotalShipsSold;
        public int TotalShipsGiven;
        public int TotalShipsReceived;
        public int TotalShipsReclaimed;

        public int MilitaryShipsBuilt;
        public int MilitaryShipsKilled;
        public int MilitaryShipsLost;

        public int DefensiveShipsBuilt;
        public int DefensiveShipsKilled;
        public int DefensiveShipsLost;

        public int EconomicShipsBuilt;
        public int EconomicShipsKilled;
        public int EconomicShipsLost;

        public static StatsMilitaryLineItem Create(Player Player)
        {
            StatsMilitaryLineItem toReturn;
            toReturn.PlayerType = Player.Type;
            toReturn.PlayerName = Player.Name;

            toReturn.KillToLossRatio = Player.Stats.KillToLossRatio;
            toReturn.TotalShipsKilled = Player.Stats.TotalShipsKilled;
            toReturn.TotalShipsLost = Player.Stats.TotalShipsLost;
            toReturn.TotalShipsBuilt = Player.Stats.TotalShipsBuilt;
            toReturn.PercentSurvivingShips = Player.Stats.PercentSurvivingShips;
            toReturn.TotalShipsSold = Player.Stats.TotalShipsSold;
            toReturn.TotalShipsGiven = Player.Stats.TotalShipsGiven;
            toReturn.TotalShipsReceived = Player.Stats.TotalShipsReceived;
            toReturn.TotalShipsReclaimed = Player.Stats.TotalShipsReclaimed;

            toReturn.MilitaryShipsBuilt = Player.Stats.MilitaryShipsBuilt;
            toReturn.MilitaryShipsKilled = Player.Stats.MilitaryShipsKilled;
            toReturn.MilitaryShipsLost = Player.Stats.MilitaryShipsLost;

            toReturn.DefensiveShipsBuilt = Player.Stats.DefensiveShipsBuilt;
            toReturn.DefensiveShipsKilled = Player.Stats.DefensiveShipsKilled;
            toReturn.DefensiveShipsLost = Player.Stats.DefensiveShipsLost;

            toReturn.EconomicShipsBuilt = Player.Stats.EconomicShipsBuilt;
            toReturn.EconomicShipsKilled = Player.Stats.EconomicShipsKilled;
            toReturn.EconomicShipsLost = Player.Stats.EconomicShipsLost;

            return toReturn;
        }
    }

    /// <summary>
    /// Per-player economy totals. Net values are gathered minus spent and can be negative. They are
    /// kept as long, like the totals.
    /// </summary>
    private struct StatsEconomyLineItem
    {
        public PlayerType PlayerType;
        public string PlayerName;

        public long MetalGatheredTotal;
        public long MetalSpentTotal;
        public long MetalNet;
        public int BestMetalRate;
        public int LastMetalHarvesterCount;

        public long KnowledgeGathered;
        public long KnowledgeSpent;
        public long KnowledgeNet;
        public int BestKnowledgeRate;

        public static StatsEconomyLineItem Create(Player Player)
        {
            StatsEconomyLineItem toReturn;
            toReturn.PlayerType = Player.Type;
            toReturn.PlayerName = Player.Name;

            toReturn.MetalGatheredTotal = Player.Stats.MetalGatheredTotal;
            toReturn.MetalSpentTotal = Player.Stats.MetalSpentTotal;
            // The net is worked out here rather than read from Stats. Example: 5000 gathered and
            // 3200 spent gives 1800.
            toReturn.MetalNet = Player.Stats.MetalGatheredTotal - Player.Stats.MetalSpentTotal;
            toReturn.BestMetalRate = Player.Stats.BestMetalRate;
            toReturn.LastMetalHarvesterCount = Player.LastMetalHarvesterCount;

            toReturn.KnowledgeGathered = Player.Stats.KnowledgeGathered;
            toReturn.KnowledgeSpent = Player.Stats.KnowledgeSpent;
            toReturn.KnowledgeNet = Player.Stats.KnowledgeGathered - Player.Stats.KnowledgeSpent;
            toReturn.BestKnowledgeRate = Player.Stats.BestKnowledgeRate;

            return toReturn;
        }
    }

    /// <summary>
    /// One tech with the unlock time for each player. -1 means that player hasn't unlocked it.
    /// </summary>
    private struct StatsTechnologyLineItem
    {
        public string TechName;
        public int[] TechUnlockTimes;

        public static StatsTechnologyLineItem Create(Tech Tech, Player[] PlayerArray)
        {
            StatsTechnologyLineItem toReturn;
            toReturn.TechName = Tech.NameFull;
            toReturn.TechUnlockTimes = new int[PlayerArray.Length];
            Player player;

            // Slots are written by player.Number, not by i. Each player's Number must be less than
            // PlayerArray.Length, and every slot is filled only when the numbers cover 0 to
            // Length-1 exactly once.
            for (int i = 0; i < toReturn.TechUnlockTimes.Length; i++)
            {
                player = PlayerArray[i];
                if (player.Stats.TechTimes.ContainsKey(Tech.Type))
                    toReturn.TechUnlockTimes[player.Number] = player.Stats.TechTimes[Tech.Type];
                else
                    toReturn.TechUnlockTimes[player.Number] = -1;
            }

            return toReturn;
        }
    }

    /// <summary>
    /// One unit type's counts for a single player. A type missing from a stats dictionary is shown
    /// as 0.
    /// </summary>
    private struct StatsShipsByPlayerLineItem
    {
        public string ObjectTypeName;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;

        public static StatsShipsByPlayerLineItem Create(ForegroundUnitType UnitType, Player Player)
        {
            StatsShipsByPlayerLineItem toReturn;
            toReturn.ObjectTypeName = UnitType.Immutable.TypeName;
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Immutable.Type))
                toReturn.Built = Player.Stats.ShipsBuilt[UnitType.Immutable.Type];
            else
                toReturn.Built = 0;
            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Immutable.Type))
                toReturn.Killed = Player.Stats.ShipsKilled[UnitType.Immutable.Type];
            else
                toReturn.Killed = 0;
            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Immutable.Type))
                toReturn.Lost = Player.Stats.ShipsLost[UnitType.Immutable.Type];
            else
                toReturn.Lost = 0;
            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Immutable.Type))
                toReturn.KilledBy = Player.Stats.ShipsKilledBy[UnitType.Immutable.Type];
            else
                toReturn.KilledBy = 0;

            return toReturn;
        }
    }

    /// <summary>
    /// Multi-column sort for the ships table. The column just clicked becomes the primary sorter,
    /// and the earlier sorters stay behind it as tie-breakers. Clicking a column that is already
    /// primary and ascending switches it to descending. Any other click starts ascending.
    /// </summary>
    private void UpdateComparerList(StatsShipsByPlayerLineItemComparer matchingAscendingComparer, StatsShipsByPlayerLineItemComparer matchingDescendingComparer)
    {
        StatsShipsByPlayerLineItemComparer comparer;
        bool newIsAscending = true;
        if (statsShipsByPlayerSorters.Count > 0)
        {
            newIsAscending = statsShipsByPlayerSorters[0] != matchingAscendingComparer;

            // Only the first entry for this column is removed, whether ascending or descending.
            // Each column appears at most once as long as every insert goes through this method.
            for (int i = 0; i < statsShipsByPlayerSorters.Count; i++)
            {
                comparer = statsShipsByPlayerSorters[i];
                if (comparer == matchingAscendingComparer || comparer == matchingDescendingComparer)
                {
                    statsShipsByPlayerSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (newIsAscending)
            statsShipsByPlayerSorters.Insert(0, matchingAscendingComparer);
        else
            statsShipsByPlayerSorters.Insert(0, matchingDescendingComparer);

        // -1 marks the grid as never updated, so it is rebuilt on the next refresh with the new
        // order.
        gameSecondOfLastLiveDataGridUpdate = -1;
        forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// Same toggle and promote rules as the ships overload, applied to the ship-type table's sorter
    /// list.
    /// </summary>
    private void UpdateComparerList(StatsTypesByPlayerLineItemComparer matchingAscendingComparer, StatsTypesByPlayerLineItemComparer matchingDescendingComparer)
    {
        StatsTypesByPlayerLineItemComparer comparer;
        bool newIsAscending = true;
        if (statsTypesByPlayerSorters.Count > 0)
        {
            newIsAscending = statsTypesByPlayerSorters[0] != matchingAscendingComparer;

            for (int i = 0; i < statsTypesByPlayerSorters.Count; i++)
            {
                comparer = statsTypesByPlayerSorters[i];
                if (comparer == matchingAscendingComparer || comparer == matchingDescendingComparer)
                {
                    statsTypesByPlayerSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (newIsAscending)
            statsTypesByPlayerSorters.Insert(0, matchingAscendingComparer);
        else
            statsTypesByPlayerSorters.Insert(0, matchingDescendingComparer);

        gameSecondOfLastLiveDataGridUpdate = -1;
        forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// This is a class, not a struct, so AddDataFrom can add to one shared row per ship type. A
    /// struct copy would drop the sums.
    /// </summary>
    private class StatsTypesByPlayerLineItem
    {
        public string ShipTypeName;
        public ShipType ShipType;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;

        /// <summary>
        /// The row starts with all counts at 0. Counts come only from AddDataFrom, which can be
        /// called once for each unit type sharing this ship type.
        /// </summary>
        public static StatsTypesByPlayerLineItem Create(ForegroundUnitType UnitType)
        {
            return new StatsTypesByPlayerLineItem
            {
                ShipTypeName = ShipTypeData.Dictionary[(int)UnitType.Immutable.ShipType].Name,
                ShipType = UnitType.Immutable.ShipType,
                Built = 0,
                Killed = 0,
                Lost = 0,
                KilledBy = 0
            };
        }

        /// <summary>
        /// Adds one unit type's counts for this player. A missing dictionary key adds nothing.
        /// </summary>
        public void AddDataFrom(ForegroundUnitType UnitType, Player Player)
        {
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Immutable.Type))
                Built += Player.Stats.ShipsBuilt[UnitType.Immutable.Type];
            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Immutable.Type))
                Killed += Player.Stats.ShipsKilled[UnitType.Immutable.Type];
            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Immutable.Type))
                Lost += Player.Stats.ShipsLost[UnitType.Immutable.Type];
            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Immutable.Type))
                KilledBy += Player.Stats.ShipsKilledBy[UnitType.Immutable.Type];
        }
    }
}
