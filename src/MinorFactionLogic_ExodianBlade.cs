/*
 * Runs a periodic timer that fills an accumulator at a rate set by where a blade object is, and
 * fires a quick exo each time the accumulator reaches its threshold.
 * PerformPerGameSecondMainThreadLogic scans the planets to update the signal, capture, repair and
 * win state and to pick the object the exo centres on, then picks a rate and a multiplier band.
 * GetSecondsLeftUntilNextExo turns the accumulator and the last rate into a countdown, which the
 * alert list also uses. Target planets come from PopulateViableBladeTargets once the blade is
 * repaired. The state is saved as one comma-separated line and read back by version.
 */
using System.Collections.Generic;
using System;
using System.Text;

public class MinorFactionLogic_ExodianBlade
{
    /// <summary>
    /// Exo threshold for the accumulator. Each call of the per-second logic adds one rate step, so
    /// an exo comes after 18000/step calls: 1800 while repairing, 300 while travelling, 60 on a
    /// core world and 10 on a target.
    /// </summary>
    private const int ACCUMULATION_PER_EXO = 18000; // 1.5 * 60 * 200
    /// <summary>
    /// Factor applied once for each counted step when an exo's duration multiplier is built; the
    /// product is then clamped to the current phase's floor and ceiling.
    /// </summary>
    private static readonly FInt ExoMultiplierStep = FInt.FromParts( 1, 150 );
    private static readonly FInt ExoMultiplierCeiling_RepairPhase = FInt.FromParts( 2, 0 );
    private static readonly FInt ExoMultiplierCeiling_TravelPhase = FInt.FromParts( 6, 0 );
    private const int AccumulationRate_RepairingBlade = 10;
    private const int AccumulationRate_ActiveBlade = 60; //this is during movement and such
    /// <summary>
    /// 18000 / 60 = 300 per call. Helper_CheckForAlert also reuses this value as a 300-second alert
    /// window.
    /// </summary>
    private const int AccumulationRate_ActiveBladeOnCoreWorld = ACCUMULATION_PER_EXO / 60;
    /// <summary>
    /// 18000 / 10 = 1800 per call, so the blade sitting on a target planet fires an exo every 10
    /// calls.
    /// </summary>
    private const int AccumulationRate_ActiveBladeOnHomeworld = ACCUMULATION_PER_EXO / 10;
    /// <summary>
    /// Written first by SerializeStateToStringBuilder. ReadStateFromString reads a field only if
    /// the saved version is at least the one that added it.
    /// </summary>
    private const int CurrentSerializationVersion = 5;

    public static MinorFactionLogic_ExodianBlade Instance = new MinorFactionLogic_ExodianBlade();
    //Keep this memory constant in terms of logical order
    private int AccumulationTowardsNextExo = 0;
    private int LastAccumulationStep = 0;
    public bool ExileSignalHasBeenFound = false;
    private int NumberOfExoMultiplierStepsToApply = 0;
    public bool ExodianBladeHasBeenRepaired = false;
    public bool ExodianBladeHasBeenDeployedToWinTheGame = false;
    public List<int> ViableBladeTargetPlanetIDs = new List<int>();
    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

    private MinorFactionLogic_ExodianBlade() { }

    public void PerformClearEntireGameLogic()
    {
        // Replaces the static singleton rather than resetting this object, so code holding the old
        // reference keeps the stale state and must read Instance again.
        Instance = new MinorFactionLogic_ExodianBlade();
    }

    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        // The field order here must match ReadStateFromString exactly. The target list is written
        // as its count followed by that many IDs.
        Builder.Append( CurrentSerializationVersion );
        Builder.Append( ',' ).Append( this.AccumulationTowardsNextExo );
        Builder.Append( ',' ).Append( this.LastAccumulationStep );
        Builder.Append( ',' ).Append( Configuration.WriteBool( this.ExileSignalHasBeenFound ) );
        Builder.Append( ',' ).Append( this.NumberOfExoMultiplierStepsToApply );
        Builder.Append( ',' ).Append( Configuration.WriteBool( this.ExodianBladeHasBeenDeployedToWinTheGame ) );
        Builder.Append( ',' ).Append( Configuration.WriteBool( this.ExodianBladeHasBeenRepaired ) );
        Builder.Append( ',' ).Append( this.ViableBladeTargetPlanetIDs.Count );
        for ( int i = 0; i < this.ViableBladeTargetPlanetIDs.Count; i++ )
            Builder.Append( ',' ).Append( this.ViableBladeTargetPlanetIDs[i] );
    }

    public void ReadStateFromString( string SerializedString )
    {
        // Every token is parsed positionally through index, so the number of tokens consumed
        // depends on the saved version.
        string[] split = SerializedString.Split( ',' );
        int Version = Convert.ToInt32( split[0] );

        int index = 1;
        AccumulationTowardsNextExo = Convert.ToInt32( split[index++] );
        LastAccumulationStep = Convert.ToInt32( split[index++] );
        ExileSignalHasBeenFound = Configuration.ReadBool( split[index++] );
        if ( Version >= 2 )
            NumberOfExoMultiplierStepsToApply = Convert.ToInt32( split[index++] );
        if ( Version >= 3 )
            ExodianBladeHasBeenDeployedToWinTheGame = Configuration.ReadBool( split[index++] );
        if ( Version >= 4 )
            ExodianBladeHasBeenRepaired = Configuration.ReadBool( split[index++] );
        if ( Version >= 5 )
        {
            int count = Convert.ToInt32( split[index++] );
            for ( int i = 0; i < count; i++ )
                ViableBladeTargetPlanetIDs.Add( Convert.ToInt32( split[index++] ) );
        }
        else
        {
            // Saves older than version 5 have no target list, so a repaired blade rebuilds it from
            // the current homeworld stations.
            if ( ExodianBladeHasBeenRepaired )
                PopulateViableBladeTargets();
        }
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        // The logic runs only with the expansion enabled and a positive setting for this minor
        // faction. Otherwise the accumulator and alert state stay untouched.
        if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
            return;
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ExodianBlade] <= 0 )
            return;

        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.ExodianBlade_Start ) )
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.ExodianBlade_Start, -1 );

        if ( ExileSignalHasBeenFound )
        {
            //Remove the event, potentially
            bool allSignalsGoneThatHuman = false;
            // Set when any planet still has a positive blade distance, whether or not humans know
            // it.
            bool atLeastOneSignalStillActive = false;
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[i];
                if ( planet.DistanceFromHiddenExodianBlade > 0 )
                    atLeastOneSignalStillActive = true;
                if ( !planet.DistanceFromHiddenExodianBladeIsKnownToHumans )
                    continue;

                if ( planet.DistanceFromHiddenExodianBlade == 0 )
                    allSignalsGoneThatHuman = true;
            }
            // Clears the found flag and its journal entry when no human-known planet shows
            // distance 0 while some signal is still active. The next loop sets the flag again if a
            // known distance-0 planet exists.
            if ( !allSignalsGoneThatHuman && atLeastOneSignalStillActive )
            {
                this.ExileSignalHasBeenFound = false;
                JournalEntry.RemoveJournalEntriesOfType( JournalEntryType.ExodianBlade_SignalDestinationFound );
            }
        }

        //Check if we've found the source of the exile signal
        Planet damagedBladePlanet = null, repairedBladePlanet = null;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            if ( planet.DistanceFromHiddenExodianBlade == 0 && planet.DistanceFromHiddenExodianBladeIsKnownToHumans )
            {
                this.ExileSignalHasBeenFound = true;
                if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.ExodianBlade_SignalDestinationFound ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.ExodianBlade_SignalDestinationFound, planet.PlanetNumber );
            }

            // A blade counts as captured only where a non-AI player owns the orbital command
            // station. Only the first blade object on the planet decides which journal entry is
            // made.
            if ( planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI && planet.FgExodianBlades.Count > 0 )
            {
                switch ( planet.FgExodianBlades[0].UnitData.Immutable.Type )
                {
                    case ForegroundObjectType.ExodianBladeBroken:
                        this.ExileSignalHasBeenFound = true;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.ExodianBlade_BladeCaptured ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.ExodianBlade_BladeCaptured, -1 );
                        break;
                    case ForegroundObjectType.ExodianBlade:
                        this.ExileSignalHasBeenFound = true;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.ExodianBlade_BladeActivated ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.ExodianBlade_BladeActivated, -1 );
                        break;
                }
            }

            for ( int j = 0; j < planet.FgExodianBlades.Count; j++ )
            {
                ForegroundObject fg = planet.FgExodianBlades[j];
                if ( fg.UnitData.Immutable.Type == ForegroundObjectType.ExodianBlade )
                {
                    repairedBladePlanet = planet;

                    //if it's arrived at a target
                    if ( this.ViableBladeTargetPlanetIDs.Contains( planet.PlanetNumber ) && !this.ExodianBladeHasBeenDeployedToWinTheGame )
                    {
                        for ( int k = 0; k < planet.FgAIWormholes.Count; k++ )
                        {
                            ForegroundObject otherFG = planet.FgAIWormholes[k];
                            // Contact threshold is the sum of both objects' radii plus 100.
                            // Reaching it deploys the blade, destroys the available homeworlds and
                            // marks the achievement.
                            int distance = fg.UnitData.Immutable.LoneUnitRadius + otherFG.UnitData.Immutable.LoneUnitRadius + 100; //100 is just for giggles
                            if ( Mat.ApproxDistanceBetweenPointsFast( fg.LocationCenter,
                                otherFG.LocationCenter, distance ) < distance )
                            {
                                this.ExodianBladeHasBeenDeployedToWinTheGame = true;

                                Planet humanHomePlanet = Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].AIPlayerOnly_GetHomeworld();
                                Planet neinzulHomePlanet = Game.Instance.players[(int)PlayerEnum.S1_NeinzulQPlayer].AIPlayerOnly_GetHomeworld();
                                if ( humanHomePlanet != null && neinzulHomePlanet != null )
                                {
                                    humanHomePlanet.DoCompleteDestructionLogic( neinzulHomePlanet );
                                }
                                else if ( humanHomePlanet != null )
                                {
                                    humanHomePlanet.DoCompleteDestructionLogic( null );
                                }
                                else if ( neinzulHomePlanet != null )
                                {
                                    neinzulHomePlanet.DoCompleteDestructionLogic( null );
                                }

                                Achievement.ImmediatelyMarkComplete( AchievementType.EXP6_WonViaExodianBlade_Gold );
                                if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.ExodianBlade_BladeBoom ) )
                                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.ExodianBlade_BladeBoom, -1 );
                            }
                        }
                    }
                }
                else if ( fg.UnitData.Immutable.Type == ForegroundObjectType.ExodianBladeBroken )
                {
                    // A broken blade supplies damagedBladePlanet only once its health is above its
                    // base starting health. Otherwise it is skipped.
                    if ( fg.Health <= fg.UnitData.Immutable.BaseStartingHealth )
                        continue;
                    damagedBladePlanet = planet;
                }
            }
        }

        //No work to do if the warp grid is shut down, just short circuit.
        if ( MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
        {
            // A zero step makes GetSecondsLeftUntilNextExo return -1, which hides the countdown
            // alert while the grid is down.
            LastAccumulationStep = 0;
            return;
        }


        ForegroundObject objectForExo = null;
        // Priority is the repaired blade first, then a damaged blade above starting health, and
        // after repair the human home command station. The first time a repaired blade is seen,
        // the target list is also populated.
        if ( repairedBladePlanet != null && repairedBladePlanet.FgExodianBlades.Count > 0 )
        {
            objectForExo = repairedBladePlanet.FgExodianBlades[0];
            if ( !this.ExodianBladeHasBeenRepaired )
            {
                //now that it is repaired, we auto-populate the viable planet list, not dependent on how much of a distraction it was to the player
                //This ALSO handles lingering ones that may be ON that planet, for old saves.
                this.ExodianBladeHasBeenRepaired = true;
                PopulateViableBladeTargets();
            }
        }
        else if ( damagedBladePlanet != null && damagedBladePlanet.FgExodianBlades.Count > 0 )
        {
            objectForExo = damagedBladePlanet.FgExodianBlades[0];
        }
        else if ( this.ExodianBladeHasBeenRepaired )
        {
            objectForExo = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        }
        // Zeroing the step here hides the alert. A planetless object below returns without
        // zeroing, so the previous rate and alert stay.
        if ( objectForExo == null )
        {
            LastAccumulationStep = 0;
            return;
        }
        if ( objectForExo.CurrentPlanet == null )
            return; //ignore

        //the ship exists, is on a planet, and everything else is set; so we're full steam ahead!
        int numberOfSecondsLeft = 5000;
        // Floor and ceiling bound the exo duration multiplier. Either check is skipped when its
        // value is not above zero.
        FInt floor = Mat.Zero, ceiling;

        // Repair phase allows 1x to 2x; target planets pin at 6x;
        // otherwise 2x to 6x.
        if ( repairedBladePlanet == null )
        {
            //repairing phase... pretty slow
            LastAccumulationStep = AccumulationRate_RepairingBlade;
            // This branch is also taken after repair when only the home command station is used,
            // because repairedBladePlanet is null then.
            floor = Mat.One;
            ceiling = ExoMultiplierCeiling_RepairPhase;
        }
        else if ( this.ViableBladeTargetPlanetIDs.Contains( objectForExo.CurrentPlanet.PlanetNumber ) )
        {
            //stop on the target so the player can collect phantasm ash and other bonuses, and so the endgame can have an action-packed sequence for a bit
            LastAccumulationStep = AccumulationRate_ActiveBladeOnHomeworld;
            // Floor equal to ceiling pins every exo on a target at the travel ceiling.
            floor = ExoMultiplierCeiling_TravelPhase;
            ceiling = ExoMultiplierCeiling_TravelPhase;
        }
        else if ( objectForExo.CurrentPlanet.IsCoreAIPlanet )
        {
            //This is where they get guns, so don't just rush through
            LastAccumulationStep = AccumulationRate_ActiveBladeOnCoreWorld;
            floor = ExoMultiplierCeiling_RepairPhase; //this avoids lowering the effective speed below where it was just getting on the blade, in the case where it's 'faster' to get on it
            ceiling = ExoMultiplierCeiling_TravelPhase;
        }
        else
        {
            //take over a border system
            LastAccumulationStep = AccumulationRate_ActiveBlade;
            floor = ExoMultiplierCeiling_RepairPhase; //this avoids lowering the effective speed below where it was just getting on the blade, in the case where it's 'faster' to get on it
            ceiling = ExoMultiplierCeiling_TravelPhase;
        }

        // The countdown truncates toward zero. With a step of 60 and 17950 accumulated, 50/60
        // gives 0 and the exo fires. The accumulator then drops to -50, and the deficit carries
        // into the next cycle.
        this.AccumulationTowardsNextExo += LastAccumulationStep;
        int trueIntValue = GetSecondsLeftUntilNextExo();

        if ( trueIntValue == 0 )
        {
            //we need to trigger an exo
            List<Planet> AIHQPlanets = new List<Planet>();
            // Candidate homeworlds are those of the player slots from S0_HumanPlayer through
            // S1_NeinzulQPlayer that return one.
            for ( int p = (int)PlayerEnum.S0_HumanPlayer; p <= (int)PlayerEnum.S1_NeinzulQPlayer; p++ )
            {
                Player player = Game.Instance.players[p];
                Planet planet = player.AIPlayerOnly_GetHomeworld();
                if ( planet == null )
                    continue;
                AIHQPlanets.Add( planet );
            }

            Planet exoPlanet;
            // An exo fires on the homeworld the object is standing on. Otherwise it fires on a
            // random candidate homeworld, or on the object's own planet when there are none.
            if ( AIHQPlanets.Contains( objectForExo.CurrentPlanet ) )
                exoPlanet = objectForExo.CurrentPlanet;
            else
            {
                if ( AIHQPlanets.Count <= 0 )
                    AIHQPlanets.Add( objectForExo.CurrentPlanet ); //Tweak for automated testing
                exoPlanet = AIHQPlanets[Game.Instance.GameRandomSim.Next( 0, AIHQPlanets.Count )]; //choose a random eligible AI
            }

            FInt multiplier = Mat.One;
            for ( int i = 0; i < this.NumberOfExoMultiplierStepsToApply; i++ )
                multiplier *= ExoMultiplierStep;
            // The step count grows after each exo unless the ceiling clamps the multiplier, so the
            // multiplier stops growing once it reaches the ceiling. A multiplier raised to the
            // floor still advances the count.
            if ( floor > Mat.Zero && multiplier < floor )
                multiplier = floor;
            if ( ceiling > Mat.Zero && multiplier > ceiling )
                multiplier = ceiling;
            else
                this.NumberOfExoMultiplierStepsToApply++;

            // Base 5000 scaled by the clamped multiplier. At the 2x repair ceiling this gives
            // 10000, at the 6x target pin 30000.
            numberOfSecondsLeft = ( numberOfSecondsLeft * multiplier ).IntValue;


            EventAttackLogic.Instance.TriggerQuickExo( numberOfSecondsLeft, false, exoPlanet, objectForExo );
            // Subtracting the threshold instead of zeroing keeps any overshoot or deficit. An
            // overshoot left by a rate change is clamped to 0 seconds on the next check and fires
            // again.
            AccumulationTowardsNextExo -= ACCUMULATION_PER_EXO;
        }
    }

    private int GetSecondsLeftUntilNextExo()
    {
        // A step of 0 or less means no active timer. The -1 result also tells Helper_CheckForAlert
        // to add nothing.
        if ( LastAccumulationStep <= 0 ) //avoid div0
            return -1;

        int amountLeft = ACCUMULATION_PER_EXO - this.AccumulationTowardsNextExo;
        int seconds = amountLeft / this.LastAccumulationStep;
        if ( seconds < 0 )
            seconds = 0;

        return seconds; //implies rarely something is on 0
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        // Passes true for AlwaysShowIfPositive, so any non-negative countdown is listed.
        Helper_CheckForAlert( AlertList, GetSecondsLeftUntilNextExo(), "ExodianBlade_Exo", AlertsWindow.WARP_ME, true );
    }

    private static void Helper_CheckForAlert( List<IncomingWaveInfo> AlertList, int SecondsLeft, string locaKey, UnityEngine.Color AlertColor, bool AlwaysShowIfPositive )
    {
        if ( SecondsLeft < 0 )
            return;
        // When AlwaysShowIfPositive is false, only countdowns of 300 seconds or less are shown.
        if ( SecondsLeft > AccumulationRate_ActiveBladeOnCoreWorld && !AlwaysShowIfPositive )
            return;
        AlertList.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( locaKey ),
            Configuration.ToMinutesString( SecondsLeft ) ), AlertColor, Game.Instance.LocalCurrentPlanetNonSim ) );
    }

    public void PopulateViableBladeTargets()
    {
        // A non-empty list is kept as is, so targets are fixed from the first call that finds any.
        if ( this.ViableBladeTargetPlanetIDs.Count > 0 )
            return; //don't re-populate, that is bad!

        //Let's evaluate our targets - must be an AI home planet
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            if ( planet.OrbitalCommandStation == null )
                continue;
            // Targets are the planets whose orbital command station is an AI home command station,
            // stored by planet number.
            if ( !planet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
                continue;

            this.ViableBladeTargetPlanetIDs.Add( planet.PlanetNumber );
        }
    }
}
