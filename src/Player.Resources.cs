using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Player
{
    #region Stored resources
    /// <summary>
    /// Metal Stats records every change: rises add to MetalGatheredTotal and falls to
    /// MetalSpentTotal, in whole units, with the fractions carried between changes. Loading a save
    /// sets the backing field directly so nothing is counted twice.
    /// </summary>
    public FInt StoredMetal
    {
        get { return this.storedMetal; }
        set
        {
            FInt change = value - this.storedMetal;
            this.storedMetal = value;
            if ( this.Stats == null )
                return;
            if ( change > Mat.Zero )
                this.Stats.MetalGatheredTotal += TakeWholeUnits( ref this.Stats.MetalGatheredRunningFractionalRawValue, change );
            else if ( change < Mat.Zero )
                this.Stats.MetalSpentTotal += TakeWholeUnits( ref this.Stats.MetalSpentRunningFractionalRawValue, Mat.Zero - change );
        }
    }

    /// <summary>
    /// Adds Amount to the carried raw value and takes out the whole units it now holds, leaving
    /// the fraction for next time. Example: a carry of 0.75 plus 1.5 gives 2, leaving 0.25.
    /// </summary>
    private static long TakeWholeUnits( ref long RunningRawValue, FInt Amount )
    {
        RunningRawValue += Amount.RawValue;
        int whole = FInt.Create( RunningRawValue, false ).IntValue;
        RunningRawValue -= ( (FInt)whole ).RawValue;
        return whole;
    }

    /// <summary>
    /// Knowledge Stats records every change: rises add to KnowledgeGathered and falls to
    /// KnowledgeSpent.
    /// </summary>
    public int StoredKnowledge
    {
        get { return this.storedKnowledge; }
        set
        {
            int change = value - this.storedKnowledge;
            this.storedKnowledge = value;
            if ( this.Stats == null )
                return;
            if ( change > 0 )
                this.Stats.KnowledgeGathered += change;
            else if ( change < 0 )
                this.Stats.KnowledgeSpent -= change;
        }
    }

    public int Score
    {
        get { return this.score; }
        set { this.score = value; }
    }

    /// <summary>
    /// The balanced score of a game result taken from this player's side right now.
    /// </summary>
    public int AdjustedScore
    {
        get
        {
            PlayerGameResult result = new PlayerGameResult( Game.Instance.MapRandomSeed, Game.Instance.Options, Game.Instance.players,
                this.Number, Game.Instance.GameSecond, Game.Instance.IsGameOver );
            return result.AdjustedScore;
        }
    }

    /// <summary>
    /// Metal a player can keep with no storage structures.
    /// </summary>
    private const int BASE_RESOURCE_CAP = 1000000;

    /// <summary>
    /// The base storage plus the MetalStorage of every finished unit this player has.
    /// </summary>
    public int GetEffectiveResourceCap()
    {
        int cap = BASE_RESOURCE_CAP;
        List<Planet> planets = Game.Instance.planets;
        for ( int p = 0; p < planets.Count; p++ )
        {
            List<ForegroundObject> units = planets[p].FgPlayerUnits;
            for ( int u = 0; u < units.Count; u++ )
            {
                ForegroundObject unit = units[u];
                if ( unit.UnitData.PlayerNumber != this.Number || unit.IsSelfBuilding )
                    continue;
                cap += unit.UnitData.Immutable.MetalStorage;
            }
        }
        return cap;
    }

    /// <summary>
    /// Gathers up to Amount knowledge at a planet, limited by what this player may still take
    /// there (MaxForPlanet minus what it already took). Returns what was gathered, 0 for roles
    /// that get no knowledge.
    /// </summary>
    public int AddKnowledgeForEvent( int Amount, int PlanetNumber, int MaxForPlanet )
    {
        if ( Amount <= 0 || !this.GetShouldReceiveKnowledge() )
            return 0;
        int room = MaxForPlanet - this.KnowledgeFromPlanets[PlanetNumber];
        if ( room <= 0 )
            return 0;
        int added = Amount > room ? room : Amount;
        this.KnowledgeFromPlanets[PlanetNumber] += added;
        this.StoredKnowledge += added;
        this.LastKnowledgePerEvent += added;
        return added;
    }
    #endregion

    #region Energy
    /// <summary>
    /// Sums this player's energy from its units, including ones carried in transports, and sets
    /// PositiveEnergy and NegativeEnergy; returns the net. Enabled units use their full energy and
    /// paused ones their low-power energy. Only finished, enabled producers produce. With
    /// RecalculateProduction each producer's output is worked out again; otherwise the last
    /// recorded output is used.
    /// </summary>
    public int CalculateNetEnergy( bool RecalculateProduction )
    {
        int positive = 0;
        int negative = 0;
        List<Planet> planets = Game.Instance.planets;
        for ( int p = 0; p < planets.Count; p++ )
        {
            List<ForegroundObject> units = planets[p].FgPlayerUnits;
            for ( int u = 0; u < units.Count; u++ )
            {
                ForegroundObject unit = units[u];
                if ( unit.UnitData.PlayerNumber != this.Number || unit.ActionStatus != ActionStatus.Normal )
                    continue;
                this.AddUnitEnergy( unit, RecalculateProduction, ref positive, ref negative );
                if ( unit.TransportObjects != null )
                {
                    for ( int t = 0; t < unit.TransportObjects.Count; t++ )
                        this.AddUnitEnergy( unit.TransportObjects[t], RecalculateProduction, ref positive, ref negative );
                }
            }
        }
        this.PositiveEnergy = positive;
        this.NegativeEnergy = negative;
        return positive - negative;
    }

    private void AddUnitEnergy( ForegroundObject Unit, bool RecalculateProduction, ref int Positive, ref int Negative )
    {
        Negative += Unit.IsBuyQueueEnabled ? Unit.UnitData.EnergyUse : Unit.UnitData.LowPowerEnergyUse;
        if ( Unit.UnitData.EnergyProduction <= 0 || Unit.IsSelfBuilding || !Unit.IsBuyQueueEnabled )
            return;
        // -1 means nothing was ever recorded, so it is worked out even without a recalculation.
        if ( RecalculateProduction || Unit.LastEnergyProduced < 0 )
            Unit.LastEnergyProduced = Unit.ComputeActualEnergyOutput();
        Positive += Unit.LastEnergyProduced;
    }

    public int GetNetEnergyIgnoringBuffer()
    {
        return this.NetEnergy;
    }

    /// <summary>
    /// Energy left for new consumers once the player's chosen reserve is kept back. Players that
    /// ignore energy limits (AI, free agents) always have plenty; the figure leaves room for the
    /// callers' own additions and subtractions.
    /// </summary>
    public int GetNetEnergyMinusBuffer()
    {
        if ( this.GetIgnoresEnergyConstraints() )
            return int.MaxValue / 2;
        return this.NetEnergy - this.GalaxySettings.EnergyBufferToMaintain;
    }
    #endregion

    #region Alerts
    /// <summary>
    /// Shows a line of text in the local message log.
    /// </summary>
    public static void AddGeneralTextAlert( string Text )
    {
        ZenmevelGUIManager.Instance.AddLocalMessage( Text );
    }

    public static void AddGeneralTextAlert( string Text, Color TextColor )
    {
        ZenmevelGUIManager.Instance.AddLocalMessage( Text, TextColor );
    }
    #endregion
}
