using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using UnityEngine;

/// <summary>
/// General documentation of AI Game Plots - It's probably worth going over this fully once to understand how it all works.
/// 
/// AIGamePlots are cool ways to make AIs act differently from one another.  Each one does basically one thing.
/// 
/// The members exist on this class because only one instance is created for each.
/// 
/// The most important, current members are these:
/// * The serialization methods
/// * PerformPerGameSecondMainThreadLogic - runs once a second on the main thread - is best place for alerts and spawning things!
/// * CheckForAlertsToAdd - to provide alerts from this plot
/// * DoPostLoadExistingGameDataPatchup - to take game data from prior game versions and convert it to this mod, if necessary.
/// </summary>
public class AIPlotLogic_StandardHybrids
{
    /// <summary>
    /// Please note that single instances of an AIGamePlot may be reused for the course of one AI's life cycle,
    /// as AIs can restart multiple times during a game, so don't be surprised if this goes through and needs a third
    /// item of state- simply modify the function below that deserializes the state string to be version aware.
    /// </summary>
    private const int CurrentSerializationVersion = 2;

    //--SERIALIZED
    public int AccumulatedCentralBankMaturityPoints = 0;
    /// <summary>
    /// Added in serialization version 2; saves from version 1 leave it at its current value.
    /// </summary>
    public int GameSecondLastSuperHybridInvestigatorWasRequested = 0;
    //----------


    //this singleton pattern is because it needs to be able to easily be added to a list of 100,000 potential objects that will need this logic,
    //so this should reduce GC and speed things up.  Assuming the code is correct and has no state.
    public static AIPlotLogic_StandardHybrids Instance = new AIPlotLogic_StandardHybrids();
    private AIPlotLogic_StandardHybrids()
    {
        
    }

    /// <summary>
    /// This will be called when an AI's data is reset.
    /// It must fully clear out all persistent state.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        AccumulatedCentralBankMaturityPoints = 0;
        GameSecondLastSuperHybridInvestigatorWasRequested = 0;
    }

    /// <summary>
    /// This will be called when the AI's data is saved.
    /// It must fully serialize any persistent state by appending to the passed
    /// string builder object.
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion.ToString() );

        Builder.Append( ',' ).Append( this.AccumulatedCentralBankMaturityPoints );
        Builder.Append( ',' ).Append( this.GameSecondLastSuperHybridInvestigatorWasRequested );
    }

    /// <summary>
    /// This will be called when the AI's data is loaded.
    /// It must fully deserialize any persistent state, overriding what is currently set in
    /// the members attached to this object.
    /// </summary>
    public void ReadStateFromString( string SerializedString )
    {
        // Layout is "version,points[,lastRequestSecond]"; the third field is read only for version
        // 2 and up.
        string[] Fields = SerializedString.Split( ',' );
        int SerializationVersionLoaded = Convert.ToInt32( Fields[ 0 ] );
        this.AccumulatedCentralBankMaturityPoints = Convert.ToInt32( Fields[ 1 ] );

        if (SerializationVersionLoaded >= 2) {
            this.GameSecondLastSuperHybridInvestigatorWasRequested = Convert.ToInt32( Fields[ 2 ] );
        }


    }

    /// <summary>
    /// Here is the main decision-making function code.  This is called at the start of the second on the main thread.
    /// It is a good place to check for alert threshholds, set wake up timers, check for planet ownership, etc.
    /// 
    /// DO NOT PROCESS AI CODE during this- put that in the galaxy plot thread instead.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if ( !Game.Instance.Options.EnabledExpansions[ (int)Expansion.ChildrenOfNeinzul ] )
            return;

        if ( Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_Subroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_Subroutines] <= 0 )
            return;
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
    }

    public void AddToCentralMaturityPointsBank( int AmountToAdd )
    {
        if ( !Game.Instance.Options.EnabledExpansions[ (int)Expansion.ChildrenOfNeinzul ] )
            return;

        // The same expansion check is made twice; the second changes nothing.
        if ( !Game.Instance.Options.EnabledExpansions[ (int)Expansion.ChildrenOfNeinzul ] )
            return;

        if ( Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_Subroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_Subroutines] <= 0 )
            return;

        // Only when both AIs have Advanced Hybrids set is the amount scaled by 1 + 0.25 x the
        // higher stage, so at stage 2 an amount of 100 becomes 150.
        if ( Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] > 0 && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] > 0 )
        { //Advanced hybrids get a boost
            int Stage = Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines];
            if ( Stage < Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] )
                Stage = Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines];

            AmountToAdd = ( ( FInt )AmountToAdd * ( ( Mat.One + FInt.FromParts( 0, 250 ) * Stage ) ) ).IntValue;
        }

        //add to total
        AccumulatedCentralBankMaturityPoints += AmountToAdd;



        // At most one request per 600 game seconds; the request second is updated only when a
        // spawn planet is found.
        if ( GameSecondLastSuperHybridInvestigatorWasRequested < Game.Instance.GameSecond - 600 )
        { //give a little bit between requests.  Necessary, or we might get a bunch of orders in one frame- these take a bit to process, so races could occur

            ForegroundObjectType Type = ForegroundObjectType.None;
            int SpendAmount = 0;
            int SuperHybridOverallMinThreshhold = 720000;

            if ( SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS )
                SuperHybridOverallMinThreshhold = 3000;



            // Spawns only when the bank reaches the threshold and no Super Hybrid Investigator
            // exists anywhere in the galaxy.
            if ( AccumulatedCentralBankMaturityPoints >= SuperHybridOverallMinThreshhold
                        && Game.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.SuperHybridInvestigator ) <= 0
                        )
            {
                Type = ForegroundObjectType.SuperHybridInvestigator;
                SpendAmount = SuperHybridOverallMinThreshhold;
            }


        

            if ( Type != ForegroundObjectType.None )
            {
                Planet P = null;
                Planet CoreOrVoid = null;
                Planet Core = null;

                // Takes the first two eligible planets in list order: owned by an expansion-side
                // player, not an obstacle or offroad, and either a home planet or a core AI
                // planet. Then it picks one of the two at random.
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet iP = Game.Instance.planets[ i ];
                    if ( iP.ControllingPlayer < Game.EXPANSION_PLAYER_NUM_START )
                        continue;
                    if ( iP.IsObstacle )
                        continue;
                    if ( iP.IsOffroad )
                        continue;
                    if ( iP.PlayerHomePlanet < 0
                          && !iP.IsCoreAIPlanet )
                        continue;
                    if (CoreOrVoid == null)
                        CoreOrVoid = iP;
                    else
                    {
                        Core = iP;
                        break;
                    }
                }
                if ( CoreOrVoid != null )
                {
                    if ( Core != null )
                        P = ( Game.Instance.GameRandomSim.NextBool() ) ? CoreOrVoid : Core;
                    else
                        P = CoreOrVoid;
                }

                if ( P != null )
                {
                    GameSecondLastSuperHybridInvestigatorWasRequested = Game.Instance.GameSecond;

                    // Only the host sends the buy command, but every peer sets the timer and
                    // deducts the cost, so the bank stays in step.
                    if ( Game.Instance.IsGameHostNonSim )
                    {
                        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                        {
                            Configuration.WriteToInfoFile( "LogicLog_AIPlot_HybridHives_MainThread.txt", true, true, Configuration.ToTimespanString( Game.Instance.GameSecond ) + "\tSpawning from central bank:" + Type.ToString() + " previous balance: " + AccumulatedCentralBankMaturityPoints + " and spending " + SpendAmount );
                        }

                        GameCommand BuyShip = GameCommand.Create( GameCommandType.AIBuyShip, false );
                        BuyShip.Fill( -1, ( int )Type, 8, P.PlanetNumber, Configuration.NonSimRandom.Next( 4000, 10000 ), Configuration.NonSimRandom.Next( 4000, 10000 ), -1);
                        Game.Instance.RequestGameCommand( BuyShip );
                    }

                    //subtract the cost
                    AccumulatedCentralBankMaturityPoints -= SpendAmount;
                }
            }
        }
    }

    /// <summary>
    /// This is called at the completion of loading games saved with the specified mod version.  It happens after systems are established
    /// and everything can be efficiently swapped - ideal for patching up data in many cases.
    /// </summary>
    public void DoPostLoadExistingGameDataPatchup()
    {

    }
}
