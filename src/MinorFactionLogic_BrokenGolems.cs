using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

/// <summary>
/// Tracks a counter that fills up over game time and launches event attacks against human targets
/// once it reaches the current wave size.
/// </summary>
public class MinorFactionLogic_BrokenGolems
{
	#region Instance, Constructor, and Basic Clear Logic
	public static MinorFactionLogic_BrokenGolems Instance = new MinorFactionLogic_BrokenGolems();
	private MinorFactionLogic_BrokenGolems()
	{
	}

	private const int StartingRawEventWaveSize = 26000; //first size of the event wave
	private const int MaximumAllowableRawEventWaveSize = 110000;

	private int AccumulatedEventWaveCounter = 0;
	private int NextRawEventWaveSize = StartingRawEventWaveSize;
	
	/// <summary>
	/// Resets the counter, the wave size and the sync target for a new game.
	/// </summary>
	public void PerformClearEntireGameLogic()
	{
		AccumulatedEventWaveCounter = 0;
		NextRawEventWaveSize = StartingRawEventWaveSize;
		SynchronizingWithCPATargetGameSecond = 0;
	}
	#endregion

	#region Save/Load Logic
	private const int CurrentSerializationVersion = 2;

	/// <summary>
	/// Writes a comma-separated record with the version first; fields are only ever appended, so
	/// older saves still parse.
	/// </summary>
	public void SerializeStateToStringBuilder( StringBuilder Builder )
	{
		Builder.Append( CurrentSerializationVersion ); //Always serialization version
		Builder.Append( ',' ).Append( AccumulatedEventWaveCounter ); //Version 1
		Builder.Append( ',' ).Append( NextRawEventWaveSize ); //Version 1
		Builder.Append( ',' ).Append( SynchronizingWithCPATargetGameSecond ); //Version 2
	}
	/// <summary>
	/// Reads fields in the same order as they are written; a version 1 save leaves the sync second
	/// unchanged.
	/// </summary>
	public void ReadStateFromString( string SerializedString )
	{
		string[] parts = SerializedString.Split( ',' ); int i = 0;
		int savedVersion = Convert.ToInt32( parts[ i++ ] );

		this.AccumulatedEventWaveCounter = Convert.ToInt32( parts[ i++ ] ); //Version 1
		this.NextRawEventWaveSize = Convert.ToInt32( parts[ i++ ] ); //Version 1
		// Clamps loaded values so a save can never exceed the cap, and so the counter starts below
		// a full wave, which keeps a launch from firing the moment the game loads.
		if ( this.NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
			this.NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;

		if ( this.AccumulatedEventWaveCounter >= this.NextRawEventWaveSize )
			this.AccumulatedEventWaveCounter = this.NextRawEventWaveSize - 1;

		if ( savedVersion >= 2 )
			this.SynchronizingWithCPATargetGameSecond = Convert.ToInt32( parts[ i++ ] ); //Version 2
	}
	#endregion

	#region GameSecondLogic
	//Minimum effective AIP starts at 50 and rises with game time, considering at most 150 minutes of game time
	//Once per minute the effective AIP, scaled up, is added to the accumulated exo counter
	//When an exo has accumulated its size in accumulated AIP, the golem aggression module sends the size of the next exo in AIP as an attack
	//Then cycle repeats, and the next exo size gets increased up to a cap

	//Synchronizing with CPA launches the wave within 5 seconds after the target game second, if the counter is at least 60% full
	public int SynchronizingWithCPATargetGameSecond = 0; //This tells when the main thread should send next sync wave
	/// <summary>
	/// Runs once per game second; the counter grows only once per minute, but the launch checks run
	/// every second so the sync window can be caught.
	/// </summary>
	public void PerformPerGameSecondMainThreadLogic()
	{
		if ( !Game.Instance.Options.EnabledExpansions[1] )
			return;

		if ( Game.Instance.Options.AIMinorFactions[14] <= 0 )
			return; //based on config file

		// No attacks are made during the first two minutes.
		if ( Game.Instance.GameSecond < 120 )
			return;

		if ( MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
			return; //if abyss machine stopped warps, then stop that

		// Fires once per minute, at second 22 of that minute.
		if ( Game.Instance.GameSecond % 60 == 22 ) //might as well start it off 2s after CPA in order to stagger a bit
		{
			Player player = Game.Instance.players[8];
			int aip = player.AIProgressionLevelEffective;
			// The effective AIP is raised to the time-based minimum, so the counter still grows
			// early in the game.
			int minimum = GetMinimumEffectiveAIPForGolemOrSpirecraftExo( player.AIDifficulty );
			if ( aip < minimum )
				aip = minimum;

			int change = ( ( FInt )aip * FInt.FromParts( 1, 250 ) ).IntValue;

			this.AccumulatedEventWaveCounter += change;
		}

		// Returns true only inside the sync window and only when the counter is at least 60% full.
		bool CanSendEvenIfNotFull = CalculateIsSynchronizingWithCPA( true, this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize );

		List<ForegroundObject> eligibleTargets;
		EventAttackCompositionType compositionType;

		if ( this.AccumulatedEventWaveCounter > NextRawEventWaveSize || CanSendEvenIfNotFull )
		{
			eligibleTargets = new List<ForegroundObject>();
			//we have a wave ready to go

			//try to find some good targets
			switch ( Game.Instance.GameRandomSim.Next( 0, 10 ) )
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				{
					compositionType = EventAttackCompositionType.LeadShipHeavy;
					if ( eligibleTargets.Count <= 0 || Game.Instance.GameRandomSim.NextBool() ) //try to get a lead ship
						EventAttackLogic.Instance.GetSomeHumanIrreplaceables( 50, 1, true, eligibleTargets, Game.Instance.GameRandomSim );
				} break;
				default:
				{
					compositionType = EventAttackCompositionType.Normal;
					if ( eligibleTargets.Count <= 0 || Game.Instance.GameRandomSim.NextBool() ) //try to get an irrepeplaceable
						EventAttackLogic.Instance.GetSomeHumanIrreplaceables( 40, 2, true, eligibleTargets, Game.Instance.GameRandomSim );
				} break;
			}

			// Normal compositions always add the human home and some command stations; lead-ship
			// waves add them only when no target was found.
			if ( eligibleTargets.Count <= 0 || compositionType == EventAttackCompositionType.Normal ) //try to get the human home
			{
				ForegroundObject humanHome = EventAttackLogic.Instance.GetHumanHomeCommandStation();
				if ( humanHome != null )
				{
					eligibleTargets.Add( humanHome );
				}
			}

			if ( eligibleTargets.Count <= 0 || compositionType == EventAttackCompositionType.Normal ) //try some regular command stations
				EventAttackLogic.Instance.GetSomeNormalHumanCommandStations( 10, 2, eligibleTargets, Game.Instance.GameRandomSim );

			//yes, there's a wave!
			if ( eligibleTargets.Count > 0 )
			{
				// An overfull counter is spent in full, so the counter never goes negative here.
				// For example, with a counter of 30000 and a size of 26000, 30000 is sent and the
				// counter drops to 0.
				int waveSizeToUse = Math.Max( NextRawEventWaveSize, AccumulatedEventWaveCounter );
				AccumulatedEventWaveCounter -= waveSizeToUse;
				// Scales the sent size by the configured intensity; 4 is the unscaled size, for
				// example a 26000 wave sent at setting 1 becomes 6500.
				switch ( Game.Instance.Options.AIMinorFactions[14] )
				{
					//0 means none, which can't really happen due to the check above
					case 1:
						waveSizeToUse /= 4; break;
					case 2:
						waveSizeToUse /= 2; break;
					case 3:
						waveSizeToUse = ( waveSizeToUse * 3 ) / 4; break;
					case 4:
						break;
					case 5:
						waveSizeToUse = ( waveSizeToUse * 3 ) / 2; break;
					case 6:
						waveSizeToUse *= 2; break;
					case 7:
						waveSizeToUse *= 3; break;
					case 8:
						waveSizeToUse *= 4; break;
					case 9:
						waveSizeToUse *= 5; break;
					case 10:
						waveSizeToUse *= 6; break;
				}

				EventAttackLogic.Instance.SendEventAttack( eligibleTargets,
						 waveSizeToUse, //total size
						 false,
						 null,
						 ArmadaCoordinationType.CoordinateAgainstAllTargets, //coordination type
						 compositionType, //composition
						 Game.Instance.GameRandomSim, //random
						 null //event type
						 );
			}

			//set the next event wave size
			this.NextRawEventWaveSize = ( ( FInt )this.NextRawEventWaveSize * FInt.FromParts( 1, 250 ) ).IntValue; //grow it
			if ( this.NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
				this.NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
		}
	}

	#region AIP/Time Curve
	/// <summary>
	/// Returns 50 plus one per "incursion" interval of game time, counting at most 150 minutes. At
	/// difficulty 9 the interval is 330 s, so 60 minutes gives 50 + 3600 / 330 = 60. Below
	/// difficulty 8, 150 minutes gives 50 + 9000 / 360 = 75.
	/// </summary>
	public static int GetMinimumEffectiveAIPForGolemOrSpirecraftExo( FInt AIDifficulty )
	{
		//50 AIP minimum, increasing with game time
		int incursions = 6 * 60; //every 6 minutes takes place an incursion
		int minimum = 50;
		if ( AIDifficulty >= 8 )
		{
			// Difficulty 8 or higher shortens the interval by 30 s per point above 8.
			incursions -= ( 30 * ( AIDifficulty - 8 ) ).IntValue;
		}
		int secondsToConsiderMax = 150 * 60;

		int secondsToConsider = Game.Instance.GameSecond;
		if ( secondsToConsider > secondsToConsiderMax )
			secondsToConsider = secondsToConsiderMax;

		int effectiveAIP = minimum + ( secondsToConsider / incursions );

		return effectiveAIP;
	}
	#endregion

	#region Alerts
	/// <summary>
	/// A pending sync takes priority and shows a countdown; otherwise an alert appears once the
	/// counter is at least half full.
	/// </summary>
	public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
	{
		if ( CalculateIsSynchronizingWithCPA( false, this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize ) )
		{
			// The countdown is clamped at zero once the target second has passed.
			int diff = SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
			AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttackSyncCPA" ) + " " + Configuration.ToMinutesString(( diff > 0 ? diff : 0 )) + Language.Current.GetValue( "IncomingEventAttack_GolemRelated" ),
				AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );

			return;
		}

		int minForAlert = NextRawEventWaveSize >> 1;

		bool needsAlert = this.AccumulatedEventWaveCounter >= minForAlert;

		if ( needsAlert )
		{
			// This can exceed 100 when the counter overshoots the wave size. NextRawEventWaveSize
			// must be nonzero here.
			int percentDone = ( this.AccumulatedEventWaveCounter * 100 ) / this.NextRawEventWaveSize;
			AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttack" ) + " (" + percentDone + "%)" +	Language.Current.GetValue( "IncomingEventAttack_GolemRelated" ),
				AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
		}
	}

	/// <summary>
	/// This method checks whether the exo counter is far enough along that it should synchronize with the CPA target game second.
	/// When launching, it only counts during the first 5 seconds from the target game second.
	/// Returns true if synchronizing.
	/// </summary>
	public static bool CalculateIsSynchronizingWithCPA( bool ShouldActuallyLaunch, int ExoCounter, int NextExoSize )
	{
		// When launching, the check is only true from the target second through 5 seconds after
		// it.
		if ( ShouldActuallyLaunch )
		 if ( Game.Instance.GameSecond < Instance.SynchronizingWithCPATargetGameSecond ||
				 Instance.SynchronizingWithCPATargetGameSecond < Game.Instance.GameSecond - 5 ) //it should launch in the first 5 seconds of the sync hit
			 return false;

		if ( Game.Instance.GameSecond > 120 ) //min two minutes
		{
			// When not launching, the check holds only while the target second is still now or in
			// the future.
			if ( Instance.SynchronizingWithCPATargetGameSecond >= Game.Instance.GameSecond )
			{
				//only synchronize if at least 60% of the way there
				int percentDone = ( ExoCounter * 100 ) / NextExoSize;
				if ( percentDone >= 60 )
				{
					return true;
				}
			}
		}

		return false;
	}
	#endregion
	#endregion
}
