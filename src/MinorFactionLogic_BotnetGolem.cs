using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

/// <summary>
/// The botnet golem's aggressive side: while any human player holds a working botnet golem, the AI
/// tracks it. Once a minute a counter grows by the AI's effective progress, and when it passes the
/// next wave size an event attack is sent at the human golems (and irreplaceables as back-up), and
/// the next size grows. It can synchronize with CPAs like the broken golems do.
/// </summary>
public class MinorFactionLogic_BotnetGolem
{
	#region Instance, Constructor, and Basic Clear Logic
	public static MinorFactionLogic_BotnetGolem Instance = new MinorFactionLogic_BotnetGolem();
	private MinorFactionLogic_BotnetGolem()
	{
	}

	private const int StartingRawEventWaveSize = 26000; //first size of the event wave
	private const int MaximumAllowableRawEventWaveSize = 110000;

	private int AccumulatedEventWaveCounter = 0;
	private int NextRawEventWaveSize = StartingRawEventWaveSize;

	public void PerformClearEntireGameLogic()
	{
		AccumulatedEventWaveCounter = 0;
		NextRawEventWaveSize = StartingRawEventWaveSize;
	}
	#endregion

	#region Save/Load Logic
	private const int CurrentSerializationVersion = 1;

	/// <summary>
	/// Writes "version,counter,nextSize"; fields are only ever appended.
	/// </summary>
	public void SerializeStateToStringBuilder( StringBuilder Builder )
	{
		Builder.Append( CurrentSerializationVersion ); //Always serialization version
		Builder.Append( ',' ).Append( AccumulatedEventWaveCounter ); //Version 1
		Builder.Append( ',' ).Append( NextRawEventWaveSize ); //Version 1
	}

	/// <summary>
	/// Clamps like the broken golems: the size never passes its cap and the counter starts below a
	/// full wave, so loading never fires a wave at once.
	/// </summary>
	public void ReadStateFromString( string SerializedString )
	{
		string[] parts = SerializedString.Split( ',' ); int i = 0;
		Convert.ToInt32( parts[ i++ ] ); //version
		this.AccumulatedEventWaveCounter = Convert.ToInt32( parts[ i++ ] ); //Version 1
		this.NextRawEventWaveSize = Convert.ToInt32( parts[ i++ ] ); //Version 1
		if ( this.NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
			this.NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
		if ( this.AccumulatedEventWaveCounter >= this.NextRawEventWaveSize )
			this.AccumulatedEventWaveCounter = this.NextRawEventWaveSize - 1;
	}
	#endregion

	#region GameSecondLogic
	public void PerformPerGameSecondMainThreadLogic()
	{
		if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemHard] <= 0 )
			return; //based on config file
		if ( Game.Instance.GameSecond < 120 )
			return;
		if ( MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
			return; //if abyss machine stopped warps, then stop that

		List<ForegroundObject> humanBotnetGolems = GetHumanBotnetGolems();
		if ( humanBotnetGolems.Count <= 0 )
			return; //nothing to track down

		// Grows once per minute, at second 24, two seconds after the other golem counters.
		if ( Game.Instance.GameSecond % 60 == 24 )
		{
			Player player = Game.Instance.players[8];
			int aip = player.AIProgressionLevelEffective;
			int minimum = MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo( player.AIDifficulty );
			if ( aip < minimum )
				aip = minimum;
			this.AccumulatedEventWaveCounter += ( ( FInt )aip * FInt.FromParts( 1, 250 ) ).IntValue;
		}

		bool CanSendEvenIfNotFull = MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA( true, this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize );
		if ( this.AccumulatedEventWaveCounter <= this.NextRawEventWaveSize && !CanSendEvenIfNotFull )
			return;

		// The golems are the targets; irreplaceables are added as back-up on half the waves.
		List<ForegroundObject> eligibleTargets = new List<ForegroundObject>( humanBotnetGolems );
		if ( Game.Instance.GameRandomSim.NextBool() )
			EventAttackLogic.Instance.GetSomeHumanIrreplaceables( 40, 2, true, eligibleTargets, Game.Instance.GameRandomSim );

		int waveSizeToUse = Math.Max( NextRawEventWaveSize, AccumulatedEventWaveCounter );
		AccumulatedEventWaveCounter -= waveSizeToUse;
		waveSizeToUse = ScaleByIntensity( waveSizeToUse, Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemHard] );

		EventAttackLogic.Instance.SendEventAttack( eligibleTargets,
				 waveSizeToUse, //total size
				 false,
				 null,
				 ArmadaCoordinationType.CoordinateAgainstAllTargets, //coordination type
				 EventAttackCompositionType.LeadShipHeavy, //composition
				 Game.Instance.GameRandomSim, //random
				 null //event type
				 );

		//set the next event wave size
		this.NextRawEventWaveSize = ( ( FInt )this.NextRawEventWaveSize * FInt.FromParts( 1, 250 ) ).IntValue; //grow it
		if ( this.NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
			this.NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
	}

	/// <summary>
	/// Intensity 4 sends the wave as is; 1 sends a quarter and 10 six times as much, in the same
	/// steps as the broken golems.
	/// </summary>
	private static int ScaleByIntensity( int WaveSize, int Intensity )
	{
		switch ( Intensity )
		{
			case 1: return WaveSize / 4;
			case 2: return WaveSize / 2;
			case 3: return ( WaveSize * 3 ) / 4;
			case 5: return ( WaveSize * 3 ) / 2;
			case 6: return WaveSize * 2;
			case 7: return WaveSize * 3;
			case 8: return WaveSize * 4;
			case 9: return WaveSize * 5;
			case 10: return WaveSize * 6;
			default: return WaveSize;
		}
	}

	/// <summary>
	/// Working (not broken) botnet golems owned by human players, in object-number order so every
	/// machine lists them alike.
	/// </summary>
	private static List<ForegroundObject> GetHumanBotnetGolems()
	{
		List<ForegroundObject> result = new List<ForegroundObject>();
		foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
		{
			if ( fgo.UnitData.Immutable.Type != ForegroundObjectType.BotnetGolem || fgo.ToBeRemoved || fgo.Health <= 0 )
				continue;
			if ( fgo.UnitData.Player.Type != PlayerType.Player )
				continue;
			result.Add( fgo );
		}
		result.Sort( delegate( ForegroundObject Left, ForegroundObject Right ) { return Left.FGObjectNumber.CompareTo( Right.FGObjectNumber ); } );
		return result;
	}
	#endregion

	#region Alerts
	/// <summary>
	/// A pending CPA sync shows a countdown; otherwise an alert appears once the counter is half full.
	/// </summary>
	public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
	{
		if ( MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA( false, this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize ) )
		{
			int diff = MinorFactionLogic_BrokenGolems.Instance.SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
			AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttackSyncCPA" ) + " " + Configuration.ToMinutesString( diff > 0 ? diff : 0 ) + Language.Current.GetValue( "IncomingEventAttack_GolemRelated" ),
				AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
			return;
		}

		if ( this.AccumulatedEventWaveCounter >= ( NextRawEventWaveSize >> 1 ) )
		{
			int percentDone = ( this.AccumulatedEventWaveCounter * 100 ) / this.NextRawEventWaveSize;
			AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttack" ) + " (" + percentDone + "%)" + Language.Current.GetValue( "IncomingEventAttack_GolemRelated" ),
				AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
		}
	}
	#endregion
}
