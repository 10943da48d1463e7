using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using UnityEngine;

/// <summary>
/// One shared instance holds the plot's state, so every field listed as serialized must be reset in
/// PerformClearEntireGameLogic and written and read by the save methods below.
/// </summary>
public class AIPlotLogic_AdvancedHybrids
{
    /// <summary>
    /// Please note that single instances of an AIGamePlot may be reused for the course of one AI's life cycle,
    /// as AIs can restart multiple times during a game, so don't be surprised if this goes through and needs a third
    /// item of state- simply modify the function below that deserializes the state string to be version aware.
    /// </summary>
    private const int CurrentSerializationVersion = 1;

    //--SERIALIZED
    public int ConvertDefendersToAttackersUntilGameSecond = -1;
    //----------

    //this singleton pattern is because it needs to be able to easily be added to a list of 100,000 potential objects that will need this logic,
    //so this should reduce GC and speed things up.  Assuming the code is correct and has no state.
    public static AIPlotLogic_AdvancedHybrids Instance = new AIPlotLogic_AdvancedHybrids();
    private AIPlotLogic_AdvancedHybrids()
    {
        
    }

    /// <summary>
    /// This will be called when an AI's data is reset.
    /// It must fully clear out all persistent state.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        // -1 means no mobilization is running; any value at or below the current game second stops
        // the alert.
        ConvertDefendersToAttackersUntilGameSecond = -1;
    }

    /// <summary>
    /// This will be called when the AI's data is saved.
    /// It must fully serialize any persistent state by appending to the passed
    /// string builder object.
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        // The version number is always field 0, so readers can branch on it before reading later
        // fields.
        Builder.Append( CurrentSerializationVersion.ToString() );

        Builder.Append( ',' ).Append( this.ConvertDefendersToAttackersUntilGameSecond );
    }

    /// <summary>
    /// This will be called when the AI's data is loaded.
    /// It must fully deserialize any persistent state, overriding what is currently set in
    /// the members attached to this object.
    /// </summary>
    public void ReadStateFromString( string SerializedString )
    {
        // Field 0 is the version and is not checked here; with version 1 the layout is
        // "1,<second>". A string with no comma makes Fields[1] throw.
        string[] Fields = SerializedString.Split( ',' );

        this.ConvertDefendersToAttackersUntilGameSecond = Convert.ToInt32( Fields[ 1 ] );               
    }

    /// <summary>
    /// Here is the main decision-making function code.  This is called at the start of the second on the main thread.
    /// It is a good place to check for alert threshholds, set wake up timers, check for planet ownership, etc.
    /// 
    /// DO NOT PROCESS AI CODE during this- put that in the galaxy plot thread instead.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if ( !Game.Instance.Options.EnabledExpansions[ InteractDataSupport.RevengeOfTheHybrids_CombinedArms ] )
            return;

        if ( Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0 )
            return;
    }

    /// <summary>
    /// Adds the mobilization alert only while the stored end second is still in the future, so a
    /// value of -1 never raises it.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        //local
        if (this.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond )
            AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "DefensiveHybridsAreMobilizing" ), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }

    /// <summary>
    /// Both gates return before any work, so with the expansion off or the plot unset on both AIs
    /// this never changes state.
    /// </summary>
    public void CallForGlobalMobilizationOfDefendersIfEnabled()
    {
        if ( !Game.Instance.Options.EnabledExpansions[ InteractDataSupport.RevengeOfTheHybrids_CombinedArms ] )
            return;

        if ( Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0 )
            return;
    }

    /// <summary>
    /// This is called at the completion of loading games saved with the specified mod version.  It happens after systems are established
    /// and everything can be efficiently swapped - ideal for patching up data in many cases.
    /// </summary>
    public void DoPostLoadExistingGameDataPatchup()
    {

    }
}
