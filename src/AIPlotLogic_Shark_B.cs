using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The second Shark plot: deaths of marked units raise AI progress and send exos as in the first
/// one, but their shark points make the AI's cross-planet attacks come sooner and with less warning.
/// The points wear off over time, one every minute.
/// </summary>
public class AIPlotLogic_Shark_B
{
    /// <summary>
    /// Please note that single instances of an AIGamePlot may be reused for the course of one AI's life cycle,
    /// as AIs can restart multiple times during a game, so the state string is read version aware.
    /// </summary>
    private const int CurrentSerializationVersion = 1;
    /// <summary>
    /// The CPA interval and warning time never drop below this share of normal.
    /// </summary>
    private static readonly FInt MinimumMultiplier = FInt.FromParts( 0, 250 );
    /// <summary>
    /// Each shark point takes this much off the multiplier.
    /// </summary>
    private static readonly FInt MultiplierReductionPerSharkPoint = FInt.FromParts( 0, 5 );

    //--SERIALIZED
    public int SharkPoints = 0;
    //----------

    //this singleton pattern is because it needs to be able to easily be added to a list of 100,000 potential objects that will need this logic,
    //so this should reduce GC and speed things up.
    public static AIPlotLogic_Shark_B Instance = new AIPlotLogic_Shark_B();
    private AIPlotLogic_Shark_B()
    {
    }

    /// <summary>
    /// This will be called when an AI's data is reset.
    /// It must fully clear out all persistent state.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        SharkPoints = 0;
    }

    /// <summary>
    /// Format: "version,points".
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion.ToString() );
        Builder.Append( ',' ).Append( this.SharkPoints );
    }

    public void ReadStateFromString( string SerializedString )
    {
        string[] Fields = SerializedString.Split( ',' );
        this.SharkPoints = Convert.ToInt32( Fields[1] );
    }

    /// <summary>
    /// Wears the points down by one each minute. DO NOT PROCESS AI CODE during this.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if ( AIPlotLogic_Shark.GetIntensity( AIPlot.EXP5_Shark_B ) <= 0 )
            return;
        if ( Game.Instance.GameSecond % 60 == 0 && this.SharkPoints > 0 )
            this.SharkPoints--;
    }

    /// <summary>
    /// Called for a dying unit that has any of the shark death values, while this plot is on.
    /// </summary>
    public void ProcessDeathOf( ForegroundObject Dead )
    {
        int intensity = AIPlotLogic_Shark.GetIntensity( AIPlot.EXP5_Shark_B );
        if ( intensity <= 0 )
            return;
        AIPlotLogic_Shark.ApplyDeathAIPAndExo( Dead, intensity );
        this.SharkPoints += ( ( FInt )Dead.UnitData.Immutable.OnDeathSharkPointIncreaseIfSharkPlotIsOn * AIPlotLogic_Shark.GetIntensityFactor( intensity ) ).IntValue;
    }

    /// <summary>
    /// Multiplies the time between cross-planet attacks and their warning time: 1 while the plot
    /// is off or has no points, less as points build up, down to MinimumMultiplier.
    /// </summary>
    public FInt GetCPAWarningTimeAndAnnounceIntervalMultiplier()
    {
        if ( this.SharkPoints <= 0 || AIPlotLogic_Shark.GetIntensity( AIPlot.EXP5_Shark_B ) <= 0 )
            return Mat.One;
        FInt result = Mat.One - MultiplierReductionPerSharkPoint * this.SharkPoints;
        if ( result < MinimumMultiplier )
            result = MinimumMultiplier;
        return result;
    }

    /// <summary>
    /// Tells the player how much sooner cross-planet attacks come while the points shorten them.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        FInt multiplier = this.GetCPAWarningTimeAndAnnounceIntervalMultiplier();
        if ( multiplier >= Mat.One )
            return;
        int percentOfNormal = ( multiplier * 100 ).IntValue;
        AlertList.Add( new IncomingWaveInfo( Language.CurrentAIPlots.GetValue( AIPlot.EXP5_Shark_B.ToString() ) + " (" + percentOfNormal + "%)",
            AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }

    /// <summary>
    /// This is called at the completion of loading a saved game: negative points from an edited
    /// save are cleared.
    /// </summary>
    public void DoPostLoadExistingGameDataPatchup()
    {
        if ( this.SharkPoints < 0 )
            this.SharkPoints = 0;
    }
}
