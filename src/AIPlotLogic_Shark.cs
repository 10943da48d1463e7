using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The Shark plot: the AI smells blood. Units marked for it feed the plot when they die: they can
/// raise AI progress at once, send an immediate exo scaled by AI progress, and add shark points.
/// Shark points fill a counter; once it reaches the next frenzy size an exo of that size is sent and
/// the next size grows. The per-AI plot intensity (1 to 10, 4 is normal) scales everything.
/// </summary>
public class AIPlotLogic_Shark
{
    /// <summary>
    /// Please note that single instances of an AIGamePlot may be reused for the course of one AI's life cycle,
    /// as AIs can restart multiple times during a game, so the state string is read version aware.
    /// </summary>
    private const int CurrentSerializationVersion = 1;
    private const int StartingFrenzySize = 100;
    private const int MaximumFrenzySize = 1000;
    /// <summary>
    /// Exo budget per shark point of a frenzy, before AI progress and intensity.
    /// </summary>
    private const int ExoBudgetPerSharkPoint = 10;

    //--SERIALIZED
    public int AccumulatedSharkPoints = 0;
    public int NextFrenzySize = StartingFrenzySize;
    //----------

    //this singleton pattern is because it needs to be able to easily be added to a list of 100,000 potential objects that will need this logic,
    //so this should reduce GC and speed things up.
    public static AIPlotLogic_Shark Instance = new AIPlotLogic_Shark();
    private AIPlotLogic_Shark()
    {
    }

    /// <summary>
    /// This will be called when an AI's data is reset.
    /// It must fully clear out all persistent state.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        AccumulatedSharkPoints = 0;
        NextFrenzySize = StartingFrenzySize;
    }

    /// <summary>
    /// Format: "version,points,nextFrenzySize".
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion.ToString() );
        Builder.Append( ',' ).Append( this.AccumulatedSharkPoints );
        Builder.Append( ',' ).Append( this.NextFrenzySize );
    }

    public void ReadStateFromString( string SerializedString )
    {
        string[] Fields = SerializedString.Split( ',' );
        this.AccumulatedSharkPoints = Convert.ToInt32( Fields[1] );
        this.NextFrenzySize = Convert.ToInt32( Fields[2] );
    }

    /// <summary>
    /// Launches the frenzy exo once the points reach its size. DO NOT PROCESS AI CODE during this.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        int intensity = GetIntensity( AIPlot.EXP5_Shark );
        if ( intensity <= 0 )
            return;
        if ( this.AccumulatedSharkPoints < this.NextFrenzySize )
            return;
        if ( MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            return;

        int points = this.AccumulatedSharkPoints;
        this.AccumulatedSharkPoints = 0;
        int budget = ( ( FInt )( points * ExoBudgetPerSharkPoint * GetStrongestAIProgress() ) * GetIntensityFactor( intensity ) ).IntValue;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            Configuration.WriteToInfoFile( "LogicLog_AIPlot_Shark.txt", "Shark frenzy from " + points + " shark points, exo budget " + budget +
                "; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + Environment.NewLine );
        EventAttackLogic.Instance.TriggerQuickExo( budget, false, null );

        // Each frenzy makes the next one take half as many points again, up to the cap.
        this.NextFrenzySize += this.NextFrenzySize >> 1;
        if ( this.NextFrenzySize > MaximumFrenzySize )
            this.NextFrenzySize = MaximumFrenzySize;
    }

    /// <summary>
    /// Called for a dying unit that has any of the shark death values, while this plot is on.
    /// </summary>
    public void ProcessDeathOf( ForegroundObject Dead )
    {
        int intensity = GetIntensity( AIPlot.EXP5_Shark );
        if ( intensity <= 0 )
            return;
        ApplyDeathAIPAndExo( Dead, intensity );
        this.AccumulatedSharkPoints += ( ( FInt )Dead.UnitData.Immutable.OnDeathSharkPointIncreaseIfSharkPlotIsOn * GetIntensityFactor( intensity ) ).IntValue;
    }

    /// <summary>
    /// Shows how far the frenzy counter is once it is half full.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        if ( GetIntensity( AIPlot.EXP5_Shark ) <= 0 || this.NextFrenzySize <= 0 )
            return;
        if ( this.AccumulatedSharkPoints < ( this.NextFrenzySize >> 1 ) )
            return;
        int percentDone = this.AccumulatedSharkPoints * 100 / this.NextFrenzySize;
        AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttack" ) + " (" + percentDone + "%) " + Language.CurrentAIPlots.GetValue( AIPlot.EXP5_Shark.ToString() ),
            AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }

    /// <summary>
    /// This is called at the completion of loading a saved game: a frenzy size from an older or
    /// edited save is brought back within its limits.
    /// </summary>
    public void DoPostLoadExistingGameDataPatchup()
    {
        if ( this.NextFrenzySize < StartingFrenzySize )
            this.NextFrenzySize = StartingFrenzySize;
        if ( this.NextFrenzySize > MaximumFrenzySize )
            this.NextFrenzySize = MaximumFrenzySize;
        if ( this.AccumulatedSharkPoints < 0 )
            this.AccumulatedSharkPoints = 0;
    }

    #region Shared with the B variant
    /// <summary>
    /// The higher of the two AIs' intensity for the plot; 0 when neither has it.
    /// </summary>
    public static int GetIntensity( AIPlot Plot )
    {
        return Math.Max( Game.Instance.Options.FirstAIPlayerPlots[(int)Plot], Game.Instance.Options.SecondAIPlayerPlots[(int)Plot] );
    }

    /// <summary>
    /// Intensity 4 is the plot's normal strength (1); each step above or below moves it by a
    /// quarter, so 1 gives 0.25 and 10 gives 2.5.
    /// </summary>
    public static FInt GetIntensityFactor( int Intensity )
    {
        return ( FInt )Intensity / 4;
    }

    public static int GetStrongestAIProgress()
    {
        return Math.Max( Game.Instance.players[8].AIProgressionLevelEffective, Game.Instance.players[9].AIProgressionLevelEffective );
    }

    /// <summary>
    /// The death effects both shark plots share: AI progress goes up by the unit's value, and an
    /// immediate exo of the unit's budget times AI progress is sent, both scaled by intensity.
    /// </summary>
    public static void ApplyDeathAIPAndExo( ForegroundObject Dead, int Intensity )
    {
        FInt factor = GetIntensityFactor( Intensity );
        int aipIncrease = ( ( FInt )Dead.UnitData.Immutable.OnDeathAIPIncreaseIfSharkPlotIsOn * factor ).IntValue;
        if ( aipIncrease > 0 )
            Player.IncrementAIProgression( aipIncrease, Language.Current.GetValue( "AIPChangeDescription_Death" ) + " " + Dead.UnitData.Immutable.ShortName );

        if ( Dead.UnitData.Immutable.OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn > 0 && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
        {
            int budget = ( ( FInt )( Dead.UnitData.Immutable.OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn * GetStrongestAIProgress() ) * factor ).IntValue;
            if ( budget > 0 )
                EventAttackLogic.Instance.TriggerQuickExo( budget, false, Dead.CurrentPlanet );
        }
    }
    #endregion
}
