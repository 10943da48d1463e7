using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

/// <summary>
/// The roaming enclaves' side that the human players steer: which fights their allied enclaves may
/// join (the four Allowed flags, set from the allies controls), where those enclaves go, when they
/// launch their squadrons, and how many of them may exist at once. Human losses on a planet raise a
/// distress call there that allied enclaves allowed to defend answer for a while.
/// </summary>
public class MinorFactionLogic_RoamingEnclaves
{
	#region Instance, Constructor, and Basic Clear Logic
	public static MinorFactionLogic_RoamingEnclaves Instance = new MinorFactionLogic_RoamingEnclaves();
	private MinorFactionLogic_RoamingEnclaves()
	{
		PerformClearEntireGameLogic();
	}

	/// <summary>
	/// How long a distress call is answered after the last human loss there.
	/// </summary>
	private const int DistressCallSeconds = 120;
	/// <summary>
	/// Allied enclaves re-plan their route this often, staggered by object number.
	/// </summary>
	private const int SecondsBetweenRoutePlanning = 10;

	//--SERIALIZED
	public bool AllowedToDefendHomeworld;
	public bool AllowedToDefendOtherPlanets;
	public bool AllowedToAssistAttacks;
	public bool AllowedToAttackIndependently;
	private int DistressPlanetNumber;
	private int DistressGameSecond;
	//----------

	/// <summary>
	/// Allied enclaves alive when last counted; recounted once a second and by the population cap
	/// check.
	/// </summary>
	public int LastFriendlyEnclaveCount = 0;

	/// <summary>
	/// Allied enclaves defend by default but only attack alongside human fleets.
	/// </summary>
	public void PerformClearEntireGameLogic()
	{
		AllowedToDefendHomeworld = true;
		AllowedToDefendOtherPlanets = true;
		AllowedToAssistAttacks = true;
		AllowedToAttackIndependently = false;
		DistressPlanetNumber = -1;
		DistressGameSecond = 0;
		LastFriendlyEnclaveCount = 0;
	}
	#endregion

	#region Save/Load Logic
	private const int CurrentSerializationVersion = 1;

	/// <summary>
	/// Writes "version,homeworld,other,assist,independent,distressPlanet,distressSecond", flags as
	/// 1 or 0; fields are only ever appended.
	/// </summary>
	public void SerializeStateToStringBuilder( StringBuilder Builder )
	{
		Builder.Append( CurrentSerializationVersion ); //Always serialization version
		Builder.Append( ',' ).Append( AllowedToDefendHomeworld ? 1 : 0 ); //Version 1
		Builder.Append( ',' ).Append( AllowedToDefendOtherPlanets ? 1 : 0 ); //Version 1
		Builder.Append( ',' ).Append( AllowedToAssistAttacks ? 1 : 0 ); //Version 1
		Builder.Append( ',' ).Append( AllowedToAttackIndependently ? 1 : 0 ); //Version 1
		Builder.Append( ',' ).Append( DistressPlanetNumber ); //Version 1
		Builder.Append( ',' ).Append( DistressGameSecond ); //Version 1
	}

	public void ReadStateFromString( string SerializedString )
	{
		string[] parts = SerializedString.Split( ',' ); int i = 0;
		Convert.ToInt32( parts[ i++ ] ); //version
		this.AllowedToDefendHomeworld = Convert.ToInt32( parts[ i++ ] ) == 1; //Version 1
		this.AllowedToDefendOtherPlanets = Convert.ToInt32( parts[ i++ ] ) == 1; //Version 1
		this.AllowedToAssistAttacks = Convert.ToInt32( parts[ i++ ] ) == 1; //Version 1
		this.AllowedToAttackIndependently = Convert.ToInt32( parts[ i++ ] ) == 1; //Version 1
		this.DistressPlanetNumber = Convert.ToInt32( parts[ i++ ] ); //Version 1
		this.DistressGameSecond = Convert.ToInt32( parts[ i++ ] ); //Version 1
		// A planet number from another map is dropped rather than kept pointing nowhere.
		if ( this.DistressPlanetNumber >= Game.Instance.planets.Count )
			this.DistressPlanetNumber = -1;
	}
	#endregion

	#region GameSecondLogic
	public void PerformPerGameSecondMainThreadLogic()
	{
		if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves] <= 0 )
			return;
		this.LastFriendlyEnclaveCount = CountFriendlyEnclaves();
		if ( this.DistressPlanetNumber >= 0 && Game.Instance.GameSecond - this.DistressGameSecond > DistressCallSeconds )
			this.DistressPlanetNumber = -1;
	}

	/// <summary>
	/// Allied enclaves that may exist at once: one, plus one for every two points of faction
	/// intensity (so six at intensity 10).
	/// </summary>
	public FInt GetFriendlyEnclavePopulationCap()
	{
		return Mat.One + ( FInt )Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves] / 2;
	}

	public bool GetPopulationCapAllowsMoreFriendlyEnclaves()
	{
		this.LastFriendlyEnclaveCount = CountFriendlyEnclaves();
		return ( FInt )this.LastFriendlyEnclaveCount < this.GetFriendlyEnclavePopulationCap();
	}

	private static int CountFriendlyEnclaves()
	{
		int count = 0;
		foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
		{
			if ( fgo.ToBeRemoved || fgo.Health <= 0 ) continue;
			if ( fgo.UnitData.Immutable.IsControlledByHumanFriendlyRoamingEnclaveLogic )
				count++;
		}
		return count;
	}

	/// <summary>
	/// A human unit lost on a planet raises a distress call there; an allied enclave lost lowers
	/// the count at once, so a replacement may spawn without waiting for the next recount.
	/// </summary>
	public void ProcessDeathOfUnitOn( ForegroundObject Dead, Planet DeathPlanet )
	{
		if ( Dead.UnitData.Immutable.IsControlledByHumanFriendlyRoamingEnclaveLogic )
		{
			if ( this.LastFriendlyEnclaveCount > 0 )
				this.LastFriendlyEnclaveCount--;
			return;
		}
		if ( DeathPlanet == null || Dead.UnitData.Player.Type != PlayerType.Player )
			return;
		if ( Dead.UnitData.Immutable.IsRoamingEnclave )
			return;
		this.DistressPlanetNumber = DeathPlanet.PlanetNumber;
		this.DistressGameSecond = Game.Instance.GameSecond;
	}
	#endregion

	#region Allied enclave behaviour
	/// <summary>
	/// Whether the allied enclave should send its squadrons out where it is now: only when there
	/// is something hostile to fight there and the allied settings allow fighting on that kind of
	/// planet.
	/// </summary>
	public bool GetShouldEnclaveLaunchSquadrons( ForegroundObject Enclave )
	{
		Planet planet = Enclave.CurrentPlanet;
		if ( planet == null )
			return false;
		PlanetUnitRollup humanSide = planet.TeamUnits[(int)ForegroundFactionType.PlayerHuman];
		if ( humanSide.EnemyMilitary.Count <= 0 )
			return false;
		return GetIsAllowedToFightOn( planet, humanSide );
	}

	private bool GetIsAllowedToFightOn( Planet Planet, PlanetUnitRollup HumanSide )
	{
		if ( GetIsHumanHomeworld( Planet ) )
			return this.AllowedToDefendHomeworld;
		if ( GetIsHumanControlled( Planet ) )
			return this.AllowedToDefendOtherPlanets;
		return ( this.AllowedToAssistAttacks && HumanSide.AlliedMobileMilitary.Count > 0 ) || this.AllowedToAttackIndependently;
	}

	private static bool GetIsHumanHomeworld( Planet Planet )
	{
		return Planet.PlayerHomePlanet >= 0 && Planet.PlayerHomePlanet < 8;
	}

	private static bool GetIsHumanControlled( Planet Planet )
	{
		return Planet.ControllingPlayer >= 0 && Planet.ControllingPlayer < 8;
	}

	/// <summary>
	/// Every few seconds the allied enclave picks where it is most needed and heads there by
	/// wormhole, keeping its route if it already leads there. In order of preference: a human
	/// homeworld under attack, the planet of a distress call or another human planet under attack,
	/// an enemy planet where human fleets fight, an enemy planet next to human space, and
	/// otherwise a human homeworld to wait at.
	/// </summary>
	public void DoPerSecondLogicForFriendlyEnclave( ForegroundObject Enclave )
	{
		if ( Enclave.CurrentPlanet == null )
			return;
		if ( ( Game.Instance.GameSecond + Enclave.FGObjectNumber ) % SecondsBetweenRoutePlanning != 0 )
			return;

		Planet destination = this.ChooseDestination( Enclave );
		if ( destination == null || destination == Enclave.CurrentPlanet )
		{
			if ( destination == Enclave.CurrentPlanet && Enclave.CurrentCommands != null && Enclave.CurrentCommands.Count > 0 )
				Enclave.ClearCommands( true, false, false, true );
			return;
		}
		if ( Enclave.CurrentCommands != null && Enclave.CurrentCommands.Count > 0 &&
			 Enclave.CurrentCommands[Enclave.CurrentCommands.Count - 1].TargetPlanet == destination )
			return; //already on the way

		List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim(
			Enclave.CurrentPlanet,
			destination,
			Enclave.UnitData.PlayerNumber,
			false,
			false,
			false,
			false,
			false
			);
		if ( path == null || path.Count <= 0 )
			return;
		Enclave.ClearCommands( true, false, false, true );
		for ( int i = 0; i < path.Count; i++ )
		{
			UnitCommand command = UnitCommand.Create();
			command.Fill( UnitCommandType.Wormhole, path[i].PlanetNumber, 0, 0, 0 );
			Enclave.AddCommand( command, false, false );
		}
	}

	private Planet ChooseDestination( ForegroundObject Enclave )
	{
		Planet bestHomeworldThreat = null, bestOtherThreat = null, bestAssist = null, waitAt = null;
		int bestHomeworldCount = 0, bestOtherCount = 0, bestAssistCount = 0;
		List<Planet> independentTargets = new List<Planet>();

		for ( int i = 0; i < Game.Instance.planets.Count; i++ )
		{
			Planet planet = Game.Instance.planets[i];
			if ( planet.IsObstacle || planet.IsOffroad )
				continue;
			PlanetUnitRollup humanSide = planet.TeamUnits[(int)ForegroundFactionType.PlayerHuman];
			int threat = humanSide.EnemyMilitary.Count;
			if ( GetIsHumanHomeworld( planet ) )
			{
				if ( waitAt == null ) waitAt = planet;
				if ( threat > bestHomeworldCount ) { bestHomeworldCount = threat; bestHomeworldThreat = planet; }
			}
			else if ( GetIsHumanControlled( planet ) )
			{
				// A distress call counts as twice the threat that is there now.
				if ( planet.PlanetNumber == this.DistressPlanetNumber )
					threat = threat * 2 + 1;
				if ( threat > bestOtherCount ) { bestOtherCount = threat; bestOtherThreat = planet; }
			}
			else
			{
				int humanFleet = humanSide.AlliedMobileMilitary.Count;
				if ( humanFleet > 0 && threat > 0 && humanFleet > bestAssistCount ) { bestAssistCount = humanFleet; bestAssist = planet; }
				if ( planet.ControllingPlayer >= 8 && GetIsNextToHumanSpace( planet ) )
					independentTargets.Add( planet );
			}
		}

		if ( this.AllowedToDefendHomeworld && bestHomeworldThreat != null ) return bestHomeworldThreat;
		if ( this.AllowedToDefendOtherPlanets && bestOtherThreat != null ) return bestOtherThreat;
		if ( this.AllowedToAssistAttacks && bestAssist != null ) return bestAssist;
		if ( this.AllowedToAttackIndependently && independentTargets.Count > 0 )
		{
			// Stay on a target already reached; otherwise pick one at random.
			if ( independentTargets.Contains( Enclave.CurrentPlanet ) )
				return Enclave.CurrentPlanet;
			return independentTargets[Game.Instance.GameRandomSim.Next( 0, independentTargets.Count )];
		}
		return waitAt;
	}

	private static bool GetIsNextToHumanSpace( Planet Planet )
	{
		for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
		{
			if ( GetIsHumanControlled( Planet.LinkedPlanets[i] ) )
				return true;
		}
		return false;
	}
	#endregion

	#region Alerts
	/// <summary>
	/// While allied enclaves answer a distress call, the player is told where.
	/// </summary>
	public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
	{
		if ( this.DistressPlanetNumber < 0 || this.LastFriendlyEnclaveCount <= 0 )
			return;
		if ( !this.AllowedToDefendOtherPlanets )
			return;
		Planet planet = Game.Instance.planets[this.DistressPlanetNumber];
		AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "RoamingEnclavesAnswerDistressCall" ) + " " + planet.Name,
			AlertsWindow.WARP_ME, planet ) );
	}
	#endregion
}
