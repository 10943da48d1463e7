/*
 * Keeps a fixed, ordered list of tutorials and runs one at a time. Each tutorial holds a queue of
 * steps whose front entry is the current step. Process is called repeatedly to advance that step,
 * and OnEnterKeyPressed can also advance it. Start clears any running game and builds a fixed
 * offline match for the tutorial's level, then registers itself as Game's current tutorial. When
 * the queue empties, Process finds the next tutorial in the static list's order and offers a popup
 * whose confirm button starts it.
 */
using System;
using System.Collections.Generic;

public class Tutorial
{
    /// <summary>
    /// Registry of all tutorials. Its order decides which tutorial follows which when Process looks
    /// for NextTutorial. Initialize appends on every call, so a second call would add a second set
    /// of tutorial objects.
    /// </summary>
    public static List<Tutorial> Tutorials = new List<Tutorial>();

    /// <summary>
    /// This is a static method that will be called once, when the game initializes. You can add one or more tutorials here.
    /// </summary>
    public static void Initialize()
    {
        // Each tutorial has an InternalTutorialNumber, a name from the language file, an integer level (this governs the map that is generated)
        // and the maximum step number.
        Tutorials.Add(new Tutorial(TutorialType.Basic1, Language.Current.GetValue("BasicTutorial1"), 0, 30));
        Tutorials.Add(new Tutorial(TutorialType.Basic2, Language.Current.GetValue("BasicTutorial2"), 0, 30));
        Tutorials.Add(new Tutorial(TutorialType.Basic3, Language.Current.GetValue("BasicTutorial3"), 0, 30));
        Tutorials.Add(new Tutorial(TutorialType.Basic4, Language.Current.GetValue("BasicTutorial4"), 0, 30));
        // Only this entry uses level 1, which builds the eleven-planet map in Start; the four
        // basic tutorials share the level 0 map. With 30 as the maximum, Reset creates 31 steps,
        // numbered 0 through 30.
        Tutorials.Add(new Tutorial(TutorialType.Intermediate, Language.Current.GetValue("IntTutorial"), 1, 30));
    }

    /// <summary>
    /// Passed to every TutorialStep that Reset creates, together with the level and the step index.
    /// </summary>
    public TutorialType InternalTutorialNumber;
    /// <summary>
    /// Returned by ToString and inserted into the completion popup that the previous tutorial
    /// shows.
    /// </summary>
    string TutorialName = "";
    /// <summary>
    /// Works as a queue: index 0 is the active step, finished steps are removed from the front, and
    /// an empty list means the tutorial is over.
    /// </summary>
    public List<TutorialStep> Steps = new List<TutorialStep>();
    /// <summary>
    /// Inclusive upper bound: Reset builds MaxStepNumber + 1 steps, so 30 gives steps 0 to 30.
    /// </summary>
    public int MaxStepNumber = 0;
    /// <summary>
    /// Set by Process when the steps run out, so the completion search and popup happen only once
    /// per run; Reset clears it.
    /// </summary>
    public bool IsComplete = false;
    /// <summary>
    /// Selects the map branch in Start; any value other than 0 or 1 adds no planets.
    /// </summary>
    public int TutorialLevel = 0;
    /// <summary>
    /// This gets set automatically after a tutorial ends on all but the last tutorial =)
    /// </summary>
    public Tutorial NextTutorial = null;

    public Tutorial( TutorialType InternalTutorialNumber, string TutorialName, int TutorialLevel,
        int MaxStepNumber )
    {
        this.InternalTutorialNumber = InternalTutorialNumber;
        this.TutorialName = TutorialName;
        this.TutorialLevel = TutorialLevel;
        this.MaxStepNumber = MaxStepNumber;

        // Has to run after the assignments above, because Reset reads MaxStepNumber,
        // InternalTutorialNumber and TutorialLevel to build the steps.
        Reset();
    }

    /// <summary>
    /// Rebuilds the step queue from scratch and clears IsComplete, so a finished tutorial can be
    /// played again; NextTutorial is left as it was.
    /// </summary>
    public void Reset()
    { 
        this.IsComplete = false;

        Steps.Clear();
        for ( int i = 0; i <= this.MaxStepNumber; i++ )
            Steps.Add( new TutorialStep( this.InternalTutorialNumber, this.TutorialLevel, i ) );
    }
    public override string ToString()
    {
        return this.TutorialName;
    }
    /// <summary>
    /// This processes the current step in this tutorial, and returns TRUE if the tutorial is still active, FALSE if not.
    /// </summary>
    /// <returns></returns>
    public bool Process()
    {
        // Once every step has been removed, each later call returns false, but only the first of
        // those calls does the completion work.
        if ( Steps.Count == 0 )
        {
            //the tutorial is over

            if ( !IsComplete )
            {
                IsComplete = true;
                //find the next one if applicable
                bool foundPrev = false;
                // Finds this instance in the registry by reference and takes the entry after it,
                // so Basic4 leads to Intermediate. For the last entry the loop ends without a
                // match and NextTutorial stays null, so no popup is shown.
                foreach ( Tutorial t in Tutorials )
                {
                    if ( foundPrev )
                    {
                        NextTutorial = t;
                        break;
                    }
                    if ( t == this )
                        foundPrev = true;
                }
                if ( NextTutorial != null )
                {
                    // The message is two localized pieces around the next tutorial's name.
                    // Confirming calls GoToNextTutorial; no action is given for declining.
                    ConfirmPopup.Instance.Show( Language.Current.GetValue( "TutorialComplete1" ) + NextTutorial.TutorialName + Language.Current.GetValue( "TutorialComplete2" ),
                        GoToNextTutorial, null );
                }
            }

            return false;
        }
        else
        {
            // The front step is processed on every call. IsProcessing is set only after
            // ProcessStep returns, so on a step's first call ProcessStep runs with the flag still
            // at its earlier value.
            TutorialStep t = Steps[0];
            t.ProcessStep();
            t.IsProcessing = true;
            if ( t.IsComplete )
            {
                // The next step becomes active on the following call. Clearing the local messages
                // and resetting the scroll position means its text starts in an empty window.
                Steps.RemoveAt( 0 );
                ZenmevelGUIManager.Instance.LocalMessages.Clear();
                MessagesWindow.Instance.ResetScrollPosition();
            }
            return true;
        }
    }

    /// <summary>
    /// Callback for the completion popup; it restarts the whole game through Start on the next
    /// tutorial.
    /// </summary>
    private void GoToNextTutorial()
    {
        if ( NextTutorial == null )
            return;
        NextTutorial.Start();
    }

    public void OnEnterKeyPressed()
    {
        if ( Steps.Count == 0 )
            return;
        // Enter advances only a step flagged as waiting for it, with the same message cleanup that
        // Process does; otherwise the key is ignored.
        if ( Steps[0].IsWaitingForEnterKey )
        {
            Steps.RemoveAt( 0 );
            ZenmevelGUIManager.Instance.LocalMessages.Clear();
            MessagesWindow.Instance.ResetScrollPosition();
        }
            
    }
    /// <summary>
    /// This starts the whole tutorial out. You can look at it if you want to see how to build a special-purpose game.
    /// </summary>
    public void Start()
    {
        // The teardown below has to finish before any map or player setup, because ClearEntireGame
        // would wipe whatever was built earlier.
        Game.Instance.HideAllWindows();


        Game.Instance.ClearEntireGame( true, true );

        Game.Instance.SetRunStatus( RunStatus.GameStart, false );
        Game.Instance.CurrentTutorial = this;
        // Runs after the tutorial is registered as current, so a replay starts again at step 0.
        this.Reset();
        Game.Instance.IsGameHostNonSim = true;
        // Both network sides are shut down and AI processing is switched off, so the tutorial runs
        // as a local, non-simulated host.
        NetworkClientWrapper.Instance.ShutDown( false );
        NetworkServerWrapper.Instance.ShutDown( false );
        AILoop.Instance.IsAIRunning = false;

        Game.Instance.OverallShipCap = 196;
        foreach ( Player p in Game.Instance.players )
            p.ResetUnitTypes();
        Game.Instance.Options.FowType = FogOfWarType.Full;
        Game.Instance.Options.AvailableShips = ShipDifficulty.Complex;
        Game.Instance.SetLoggedInLocalPlayerNumberAs( 0 );
        // Player 0 is the local human on team 2. Player 8 is the opponent on team 1.
        Game.Instance.players[0].Type = PlayerType.Player;
        Game.Instance.players[0].Team = 2;
        Game.Instance.players[0].IsConnected = true;
        Game.Instance.players[0].Name = Language.Current.GetValue( "TutorialPlayerName" );
        Game.Instance.players[0].Color = ColorMath.YellowFull;
        Game.Instance.players[0].HumanPlayerRole = HumanPlayerRole.Normal;
        Game.Instance.players[8].Type = PlayerType.Player; //set to AI after the map is generated
        Game.Instance.players[8].Team = 1;
        Game.Instance.players[8].IsConnected = true;
        Game.Instance.players[8].Name = Language.Current.GetValue( "TutorialEnemyName" );
        Game.Instance.players[8].Color = ColorMath.Red;

        // A fixed seed for simulation randomness, so a tutorial run plays out the same way each
        // time.
        Game.Instance.GameRandomSim = new MersenneTwister( 1 );


        switch ( this.TutorialLevel )
        {
            case 0:
                {
                    //Basic tutorial map gen
                    Game.Instance.MapRandomSeed = 7;

                    // Six fixed planets. Planet 0 becomes the player's home and planet 1 the
                    // enemy's home.
                    Game.Instance.AddPlanet( 0, 200, 280, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 1, 180, 120, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 2, 50, 70, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 3, 250, 370, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 4, 290, 570, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 5, 690, 530, PlanetType.PlayablePlanetSlow, 1 );

                    // A separate generator seeded with 7 drives both the planet names and the
                    // starting units, which keeps them the same on every run.
                    MersenneTwister rand = new MersenneTwister( 7 );
                    foreach ( Planet p in Game.Instance.planets )
                        p.SetRandomName( rand, true );

                    Game.Instance.SetCurrentPlanet( Game.Instance.planets[0], false );
                    Game.Instance.planets[0].SetControllingPlayer( 0 );
                    Game.Instance.planets[0].PlayerHomePlanet = 0;
                    Game.Instance.planets[0].WasOriginallyHomePlanet = true;

                    Game.Instance.planets[1].SetControllingPlayer( 8 );
                    Game.Instance.planets[1].PlayerHomePlanet = 8;
                    Game.Instance.planets[1].WasOriginallyHomePlanet = true;

                    List<Planet> visitedPlanets = new List<Planet>();
                    // Links are generated from planet 0 first; the explicit links added after this
                    // join 0 to 2, 3 and 5, and join the enemy home 1 to 5.
                    MapGenerator.EnsureAllPlanetsConnectedTo( visitedPlanets, Game.Instance.planets[0],
                        MapStyle.Realistic, false, false );

                    Game.Instance.planets[0].AddLinkedPlanet( Game.Instance.planets[2] );
                    Game.Instance.planets[0].AddLinkedPlanet( Game.Instance.planets[3] );
                    Game.Instance.planets[0].AddLinkedPlanet( Game.Instance.planets[5] );
                    Game.Instance.planets[1].AddLinkedPlanet( Game.Instance.planets[5] );

                    // Player 8 is AI only while junk and starting units are created, goes back to
                    // Player below, and is set to AI for good after the options are applied.
                    Game.Instance.players[8].Type = PlayerType.AI;
                    Game.Instance.PopulateJunk( true, 1 );

                    AIStartup.CreateStartingUnits( 0, Game.Instance.planets[0], rand, true, false );
                    AIStartup.CreateStartingUnits( 8, Game.Instance.planets[1], rand, true, false );

                    Game.Instance.players[8].Type = PlayerType.Player;
                } break;
            case 1:
                {
                    //Intermediate / advanced tutorial map gen
                    Game.Instance.MapRandomSeed = 14;
                    

                    // Six planets in a row at y 200, spaced 50 apart, three more at y 250, and two
                    // at y 290.
                    Game.Instance.AddPlanet( 0, 200, 200, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 1, 250, 200, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 2, 300, 200, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 3, 350, 200, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 4, 400, 200, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 5, 450, 200, PlanetType.PlayablePlanetSlow, 1 );

                    Game.Instance.AddPlanet( 6, 275, 250, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 7, 350, 250, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 8, 425, 250, PlanetType.PlayablePlanetSlow, 1 );

                    Game.Instance.AddPlanet( 9, 325, 290, PlanetType.PlayablePlanetSlow, 1 );
                    Game.Instance.AddPlanet( 10, 160, 290, PlanetType.PlayablePlanetSlow, 1 );

                    MersenneTwister rand = new MersenneTwister( 14 );
                    foreach ( Planet p in Game.Instance.planets )
                        p.SetRandomName( rand, true );

                    // Planets 0 to 5 are linked in a chain, with 6 and 7 bridging the chain
                    // segments below it.
                    Game.Instance.planets[0].AddLinkedPlanet( Game.Instance.planets[1] );
                    Game.Instance.planets[1].AddLinkedPlanet( Game.Instance.planets[2] );
                    Game.Instance.planets[2].AddLinkedPlanet( Game.Instance.planets[3] );
                    Game.Instance.planets[3].AddLinkedPlanet( Game.Instance.planets[4] );
                    Game.Instance.planets[4].AddLinkedPlanet( Game.Instance.planets[5] );

                    Game.Instance.planets[0].AddLinkedPlanet( Game.Instance.planets[6] );
                    Game.Instance.planets[1].AddLinkedPlanet( Game.Instance.planets[6] );
                    Game.Instance.planets[2].AddLinkedPlanet( Game.Instance.planets[6] );

                    Game.Instance.planets[3].AddLinkedPlanet( Game.Instance.planets[7] );
                    Game.Instance.planets[4].AddLinkedPlanet( Game.Instance.planets[7] );
                    Game.Instance.planets[7].AddLinkedPlanet( Game.Instance.planets[8] );

                    Game.Instance.planets[9].AddLinkedPlanet( Game.Instance.planets[6] );
                    Game.Instance.planets[9].AddLinkedPlanet( Game.Instance.planets[3] );

                    Game.Instance.planets[10].AddLinkedPlanet( Game.Instance.planets[0] );


                    Game.Instance.SetCurrentPlanet( Game.Instance.planets[0], false );
                    Game.Instance.planets[0].SetControllingPlayer( 0 );
                    Game.Instance.planets[0].PlayerHomePlanet = 0;
                    Game.Instance.planets[0].WasOriginallyHomePlanet = true;

                    // The enemy home is planet 8, whose only link in this branch is to planet 7.
                    Game.Instance.planets[8].SetControllingPlayer( 8 );
                    Game.Instance.planets[8].PlayerHomePlanet = 8;
                    Game.Instance.planets[8].WasOriginallyHomePlanet = true;
                    
                    Game.Instance.players[8].Type = PlayerType.AI;
                    Game.Instance.PopulateJunk( true, 1 );
                    

                    // Unlike the basic map, the last argument here is true for both players.
                    AIStartup.CreateStartingUnits( 0, Game.Instance.planets[0], rand, true, true );
                    AIStartup.CreateStartingUnits( 8, Game.Instance.planets[8], rand, true, true );

                    Game.Instance.players[8].Type = PlayerType.Player;
                } break;
        }

        // These options apply to both map levels; AvailableShips is set again with the same value
        // as before.
        Game.Instance.Options.CurrentCombatStyle = CombatStyle.FastAndDangerous;
        Game.Instance.Options.AvailableShips = ShipDifficulty.Complex;
        Game.Instance.Options.HasCloaking = true;
        Game.Instance.Options.HasHeavyDefense = true;
        Game.Instance.Options.HasMines = true;
        Game.Instance.Options.HasParasites = true;
        Game.Instance.Options.HasStarships = true;
        Game.Instance.Options.HasTeleporting = true;
        Game.Instance.Options.HasTractorBeams = true;
        Game.Instance.Options.HasTurrets = true;
        Game.Instance.Options.HasCoreShieldGenerators = true;
        Game.Instance.Options.HasSwallowers = true;
        Game.Instance.Options.HasFastDrones = true;
        Game.Instance.Options.HasDireGuardianLairs = true;

        Game.Instance.players[8].Type = PlayerType.AI;

        // The camera jumps to StartingScenicZoom at zero speed, then zooms to one at the
        // configured scenic speed.
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        Game.Instance.SetZoomWithSpeed( Game.Instance.StartingScenicZoom, true, true, Mat.Zero );
        Game.Instance.SetZoomWithSpeed( Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed );

        Game.Instance.SetIsGameOver( false );
        Game.Instance.ShowScore = true;
        // The turn and time counters are zeroed so the session starts at game second zero.
        Game.Instance.ConsecutiveTurnCount = 0;
        Game.Instance.GameSecond = 0;


        Game.Instance.NonSimRealSecondsElapsedDuringGame = 0;
        Game.Instance.LastGameSecondCheckedPerGameSecondEvents = 0;
        Game.Instance.IsSimulatingFirstCycleOfThisGameSecond = false;
        Game.Instance.IsSimulatingFirstCycleOfGameMinute = false;
        Game.Instance.NextServerGameSecond = 0;
        // The game is switched from GameStart to Running only after the map, players, options and
        // clocks are all set.
        Game.Instance.SetRunStatus( RunStatus.Running, false );
        Game.Instance.SendTurnStarting( Game.Instance.Turn, true );
        Game.Instance.ResetLatency();
        Game.Instance.DoFullSync( false, false, -1, true );
    }
}
