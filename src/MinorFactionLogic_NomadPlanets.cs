/*
 * Runs the nomad-planet minor faction on the main thread once per game second: it records journal
 * entries, drifts nomad planets across the galaxy map, periodically relinks their wormholes and
 * builds up toward quick exo attacks. An active beacon on a non-nomad planet changes all three:
 * nomads move four times as often and head toward it, a nomad that gets close enough destroys that
 * planet, and accumulation toward an exo only runs while such a beacon holder exists. Timers and
 * accumulation live on the single Instance and are saved and restored through the comma-separated
 * string methods.
 */
using System;
using System.Text;
using System.Collections.Generic;

public class MinorFactionLogic_NomadPlanets
{
    public bool NeedToUpdateAIThreadOnWormholeGrid = false;

    private const int NUMBER_OF_SECONDS_PER_MOVE = 40;
    private const int NUMBER_OF_SECONDS_PER_RELINK = 1200;
    private const int DESTRUCTION_RANGE = 10;
    /// <summary>
    /// Starting at -1 with the strict older-than-interval test means the first move happens at
    /// GameSecond 40, since -1 &lt; 40 - 40 holds there but not at 39.
    /// </summary>
    private int GameSecondLastCheckedForMove = -1;
    private int GameSecondLastCheckedForRelink = -1;

    /// <summary>
    /// Points needed per exo; gains of 3000, 1000 or 500 per second reach it in 10, 30 or 60
    /// seconds.
    /// </summary>
    private const int ACCUMULATION_PER_EXO = 30000;

    private int AccumulationTowardsNextExo = 0;
    private int LastAccumulationStep = 0;

    /// <summary>
    /// The private constructor makes this the only instance, and PerformClearEntireGameLogic resets
    /// it between games instead of replacing it.
    /// </summary>
    public static MinorFactionLogic_NomadPlanets Instance = new MinorFactionLogic_NomadPlanets();
    private MinorFactionLogic_NomadPlanets()
    {
    }
    public void PerformClearEntireGameLogic()
    {
        this.GameSecondLastCheckedForMove = -1;
        this.GameSecondLastCheckedForRelink = -1;
        this.NeedToUpdateAIThreadOnWormholeGrid = false;
        AccumulationTowardsNextExo = 0;
        LastAccumulationStep = 0;
    }

    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    private const int CurrentSerializationVersion = 2;
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        // Output looks like "2,-1,-1,0,0": version, last move second, last relink second,
        // accumulation and last step.
        Builder.Append( CurrentSerializationVersion );
        Builder.Append( ',' ).Append( this.GameSecondLastCheckedForMove );
        Builder.Append( ',' ).Append( this.GameSecondLastCheckedForRelink );
        Builder.Append( ',' ).Append( AccumulationTowardsNextExo );
        Builder.Append( ',' ).Append( LastAccumulationStep );
    }
    public void ReadStateFromString( string SerializedString )
    {
        string[] parts = SerializedString.Split( new char[] { ',' } );
        int Version = Convert.ToInt32( parts[ 0 ] ); int index = 1;
        this.GameSecondLastCheckedForMove = Convert.ToInt32( parts[index++] );
        this.GameSecondLastCheckedForRelink = Convert.ToInt32( parts[index++] );

        //skip this for version 1
        if ( Version >= 2 )
        {
            // Version 1 strings end after the relink second, so for them the accumulation fields
            // keep whatever values they already hold.
            this.AccumulationTowardsNextExo = Convert.ToInt32( parts[index++] );
            this.LastAccumulationStep = Convert.ToInt32( parts[index++] );
        }
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if ( !Game.Instance.Options.EnabledExpansions[ 6 ] )
            return; // nomads are in the off state at the moment
		
        if ( Game.Instance.Options.AIMinorFactions[ 23 ] <= 0 )
            return; //no nomads!  Won't happen as there is no way to gen one with the option disabled

        // Each journal entry here and below is checked for existence first, so it is generated at
        // most once.
        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_Start ) )
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_Start, -1 );

        Planet NomadBeaconHolder = null;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[ i ];
            // Only the first beacon on a planet not owned by the AI decides the entry; a broken
            // beacon and an active one give different entries.
            if ( planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI && planet.FgNomadBeacons.Count > 0 )
            {
                switch ( planet.FgNomadBeacons[ 0 ].UnitData.Immutable.Type )
                {
                    case ForegroundObjectType.NomadBeaconBroken: if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_BeaconCaptured ) ) JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_BeaconCaptured, -1 ); break;
                    case ForegroundObjectType.NomadBeacon: if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_BeaconActivated ) ) JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_BeaconActivated, -1 ); break;
                }
            }

            // Nomad planets never count as beacon holders; the first other planet with a beacon of
            // the active type wins and the search stops.
            if ( planet.IsNomad )
                continue;

			for ( int j = 0; j < planet.FgNomadBeacons.Count; j++ )
			{
                ForegroundObject fgNomadBeacon = planet.FgNomadBeacons[ j ];
	            if ( fgNomadBeacon.UnitData.Immutable.Type != ForegroundObjectType.NomadBeacon )
		            continue; //not a real boy yet!

	            NomadBeaconHolder = planet;
				break;
			}

			if ( NomadBeaconHolder != null )
			{
				break;
			}
        }
        
		
		// while an active beacon exists, the nomads move more often
		int moveInterval = NUMBER_OF_SECONDS_PER_MOVE;
		// With a beacon holder the move interval drops from 40 to 10 seconds.
		if ( NomadBeaconHolder != null )
			moveInterval /= 4;

        // The test is strict, so with the last move at 100 and an interval of 10 the next pass
        // runs at second 111, not 110.
        if ( this.GameSecondLastCheckedForMove < Game.Instance.GameSecond - moveInterval )
        {
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[i];

                if ( !planet.IsNomad )
                    continue; //we're only moving nomad planets!

                if ( planet.IsDestroyed )
                    continue; //we don't move destroyed planets

                //go to a 4-away spot, at 90 degrees to the homeworld
                ZenmevelPoint planetCenter = planet.GalaxyLocationOriginalCenter;
				
				FInt angle;
				if ( NomadBeaconHolder != null )
				{
					angle = Mat.AngleBetweenPointsDegrees( planetCenter, NomadBeaconHolder.GalaxyLocationOriginalCenter );
				}
				else
				{
					//no beacons, just go to the galactic center
					ZenmevelPoint galacticCenter = MapGenerator.GetGalacticCenter();
					angle = Mat.AngleBetweenPointsDegrees( planetCenter, galacticCenter );
					// Without a beacon each nomad moves at right angles to the line toward the
					// galactic center, turning +90 or -90 degrees by the parity of its index in
					// the whole planet list.
					if ( ( i % 2 ) == 0 )
						angle = Mat.SafeAngleAddDegrees( angle, 90 );
					else
						angle = Mat.SafeAngleAddDegrees( angle, -90 );
				}
                
				// Each pass moves the planet 4 units along the angle, then pulls it back inside
				// the map with a margin of 20.
				ZenmevelPoint newLocation = Mat.GetPointFromCircleCenter( planetCenter, 4, angle );
                newLocation = MapGenerator.ConstrainPlanetLocationToMapArea( newLocation, 20 );
				planet.GalaxyLocationOriginalCenter = newLocation;
				
				//check for destruction of them doing their duty to destroy the player, while they go there of course
				if ( NomadBeaconHolder != null )
				{
                    int distance = Mat.ApproxDistanceBetweenPointsFast( planet.GalaxyLocationOriginalCenter, NomadBeaconHolder.GalaxyLocationOriginalCenter, -1 );
					// A nomad within 10 units of the beacon holder destroys that planet.
					if ( distance <= DESTRUCTION_RANGE )
					{
						//BOOM!
						if ( NomadBeaconHolder.OrbitalCommandStation == null || !NomadBeaconHolder.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
						{
							if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomNonHomeworld ) )
								JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomNonHomeworld, -1 );
						}
						else
						{
							// Looks for any other planet with an AI home command station; finding
							// one picks the first-homeworld entry, finding none picks the second.
							bool sawAnother = false;
							for ( int j = 0; j < Game.Instance.planets.Count; j++ )
							{
								Planet planet2 = Game.Instance.planets[ j ];
								if ( planet2 == NomadBeaconHolder )
									continue;
								if ( planet2.OrbitalCommandStation == null )
									continue;
								if ( !planet2.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
									continue; //not a real boy yet!
								sawAnother = true;
							}
							if ( sawAnother )
							{
								if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomFirstAIHomeworld ) )
									JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomFirstAIHomeworld, -1 );
							}
							else
							{
								if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomSecondAIHomeworld ) )
									JournalEntry.GenerateNewJournalEntry( JournalEntryType.NomadPlanets_BeaconBoomSecondAIHomeworld, -1 );
							}
						}
						// The holder is cleared afterwards, so the remaining nomads in this pass
						// take the galactic-center path and accumulation below is skipped for this
						// second.
						NomadBeaconHolder.DoCompleteDestructionLogic( planet );

						//get rid of it, though, so we don't reset things like the force field and are off spamming the wormhole system!
						NomadBeaconHolder = null;
					}
				}
            }

            this.GameSecondLastCheckedForMove = Game.Instance.GameSecond;
        }

        // Relinking uses the same strict test with a 1200-second interval, so the first relink
        // happens at GameSecond 1200.
        if ( this.GameSecondLastCheckedForRelink < Game.Instance.GameSecond - NUMBER_OF_SECONDS_PER_RELINK )
        {
            bool IsNeedMessage = false;
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[ i ];
                if ( !planet.IsNomad )
                    continue;

                if ( planet.DoNomadRelinkingLogic( false ) )
                    IsNeedMessage = true;
            }

            this.GameSecondLastCheckedForRelink = Game.Instance.GameSecond;

            // One message covers the whole pass if any nomad reported a relink.
            if ( IsNeedMessage )
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "NomadsHaveRelinked" ) );
        }

        //Countdown the quick exos
        if ( NomadBeaconHolder == null || MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            LastAccumulationStep = 0;
        else
        {
            int GainAmount;
            int LostAmount;

            //considered to be at the homeworld!
            if ( NomadBeaconHolder.OrbitalCommandStation != null && NomadBeaconHolder.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
            {
                // Gain per second and exo strength depend on the holder: an AI home command
                // station gives 3000 and 20000, a core AI planet 1000 and 10000, and anything else
                // 500 and 5000.
                GainAmount = 3000;
                LostAmount = 20000;
            }
            else if ( NomadBeaconHolder.IsCoreAIPlanet )
            {
                GainAmount = 1000;
                LostAmount = 10000;
            }
            else
            {
                GainAmount = 500;
                LostAmount = 5000;
            }

            // LastAccumulationStep is zeroed whenever there is no holder or the warp grid is shut
            // down, while the total is kept, so progress resumes when a beacon is active again.
            LastAccumulationStep = GainAmount;
            AccumulationTowardsNextExo += LastAccumulationStep;

            int SecondsLeft = this.GetSecondsLeftUntilNextExo();
            // Seconds left are floored, so a total of 29500 with a step of 1000 gives 0 and
            // triggers; subtracting 30000 then leaves -500 to carry into the next cycle.
            if ( SecondsLeft <= 0 )
            {
                //build a list of homeworlds
                List<Planet> homeworlds = new List<Planet>();
                // Homeworlds are gathered from player slots 8 and 9, and a slot without one is
                // skipped.
                for ( int i = 8 ; i <= 9; i++ )
                {
                    Player player = Game.Instance.players[ i ];
                    Planet homeworld = player.AIPlayerOnly_GetHomeworld();
                    if ( homeworld == null )
                        continue;
                    homeworlds.Add( homeworld );
                }

                Planet AttackHomeworld;
                if ( homeworlds.Contains( NomadBeaconHolder ) )
                    AttackHomeworld = NomadBeaconHolder;
                else
                {
                    if ( homeworlds.Count <= 0 )
                        homeworlds.Add( NomadBeaconHolder );
                    // The holder itself is attacked when it is one of the homeworlds; otherwise a
                    // homeworld is picked with the simulation's random source, or the holder is
                    // used when no homeworld exists.
                    AttackHomeworld = homeworlds[ Game.Instance.GameRandomSim.Next( 0, homeworlds.Count )  ];
                }
                EventAttackLogic.Instance.TriggerQuickExo( LostAmount, false, AttackHomeworld, NomadBeaconHolder.FgNomadBeacons[ 0 ] );

                AccumulationTowardsNextExo -= ACCUMULATION_PER_EXO;
            }
        }
    }

    private static void Helper_CheckForAlert(List<IncomingWaveInfo> AlertList, int SecondsLeft, string locaKey, UnityEngine.Color AlertColor, bool AlwaysShowIfPositive)
    {
        // Negative times never alert, and times above 300 seconds alert only when
        // AlwaysShowIfPositive is set.
        if (SecondsLeft < 0)
            return;
        if (SecondsLeft > 300 && !AlwaysShowIfPositive)
            return;

        AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue(locaKey), Configuration.ToMinutesString(SecondsLeft)), AlertColor, Game.Instance.LocalCurrentPlanetNonSim));
    }

    private int GetSecondsLeftUntilNextExo()
    {
        // With no step the time is reported as 99999, which is above 300, so no alert is raised.
        if ( LastAccumulationStep <= 0 )
            return 99999;

        int AmountLeft = ACCUMULATION_PER_EXO - AccumulationTowardsNextExo;
        return AmountLeft / LastAccumulationStep;
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        // AlwaysShowIfPositive is false, so the exo alert appears only in the last 300 seconds
        // before the exo.
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextExo(), "NomadBeacon_Exo", AlertsWindow.WARP_ME, false);
    }
}
