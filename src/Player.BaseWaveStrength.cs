/*
 * Computes the strength budget for an AI wave as a chain of multiplications that starts from one
 * fighter's base strength, optionally writing each intermediate value to LogTarget.
 */
using System;
using UnityEngine;

public partial class Player {
	/// <summary>
	/// The minimum is applied before the wave size and difficulty-specific multipliers, so those
	/// two still scale the floor; a null LogTarget skips all logging.
	/// </summary>
	public FInt GetBaseWaveStrength( ZenmevelCharacterBuffer LogTarget ) {
        FInt FleetShipBudget;

        FleetShipBudget = DatabaseContent.ImmutableUnitTypes[(int)ForegroundObjectType.Fighter].BaseStrength;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget = (base value, equivalent to a single mkI fighter on high caps) = ").Add(FleetShipBudget.ReadableString);

        FleetShipBudget *= this.AITechLevel;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= this.AITechLevel = ").Add(FleetShipBudget.ReadableString);

        // Scales linearly with human players plus extra homeworlds, so going from one to two
        // doubles the budget.
        FleetShipBudget *= (FInt)Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= (FInt)Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount = ").Add(FleetShipBudget.ReadableString);

        FleetShipBudget *= this.AIProgressionLevelEffective;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= this.AIProgressionLevelEffective = ").Add(FleetShipBudget.ReadableString);

        FleetShipBudget *= this.GetHandicapMultiplier(false);
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= player.GetHandicapMultiplier() = ").Add(FleetShipBudget.ReadableString);

        // The divisor shrinks as difficulty rises: difficulty 10 divides by 3 and difficulty 12 by
        // 1, so the multiplier climbs steeply at the top of the range.
        FInt preMinStep_DifficultyMultiplier = this.AIDifficulty / (13 - this.AIDifficulty);
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("preMinStep_DifficultyMultiplier = player.AIDifficulty / ( 13 - player.AIDifficulty ) = ").Add(preMinStep_DifficultyMultiplier.ReadableString);

        FleetShipBudget *= preMinStep_DifficultyMultiplier;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= preMinStep_DifficultyMultiplier = ").Add(FleetShipBudget.ReadableString);

        // Floor of 34 times the handicap, so low tech, progression or difficulty values cannot
        // shrink the budget below it.
        FInt minimumStrength = (FInt)34 * this.GetHandicapMultiplier(false);
        if (FleetShipBudget < minimumStrength)
        {
            FleetShipBudget = minimumStrength;
            if (LogTarget != null)
                LogTarget.Add(Environment.NewLine).Add("FleetShipBudget less than minimum strength (which is 34 * player.GetHandicapMultiplier()), so set to ").Add(FleetShipBudget.ReadableString);
        }

        FleetShipBudget *= this.AITypeData.WaveSizeMultiplier;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= player.AITypeData.WaveSizeMultiplier = ").Add(FleetShipBudget.ReadableString);

        FInt postMinStep_DifficultyMultiplier = this.GetDifficultySpecificWaveSizeMultiplier();
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("postMinStep_DifficultyMultiplier = player.GetDifficultySpecificWaveSizeMultiplier() = ").Add(postMinStep_DifficultyMultiplier.ReadableString);

        FleetShipBudget *= postMinStep_DifficultyMultiplier;
        if (LogTarget != null)
            LogTarget.Add(Environment.NewLine).Add("FleetShipBudget *= postMinStep_DifficultyMultiplier = ").Add(FleetShipBudget.ReadableString);

        return FleetShipBudget;
    }

    /// <summary>
    /// Queues the localized reprisal threat text as a normal-priority line on the tooltip the GUI
    /// manager shows next.
    /// </summary>
    private static void AddReprisalThreatLevelTooltipLine()
    {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ReprisalThreatLevelTooltip"), TooltipLinePriorityType.Normal);
    }
}
