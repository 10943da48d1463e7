/*
 * Turns the local player's selection into attack and wormhole-path game commands, and finds
 * planet-to-planet routes for the simulation. Both send methods gather the selected units owned by
 * the local UI player and track the slowest group-move speeds. They split unit numbers into two
 * comma lists by GetEffectiveShouldDefaultToGroupMoveNonSim and request one command per non-empty
 * list. FindShortestPathBetweenPlanetsSimOrNonSim backtracks from the destination over distances
 * read after a MapGenerator pass. The nearest-planet helpers call it per candidate, keep every
 * shortest tie in a shared working list and rotate through ties with counters that
 * ReinitializeRawIndicesPostFullSync resets. Several methods return shared lists that their next
 * call clears.
 */
using System;
using UnityEngine;
using Steamworks;
using Lidgren.Network;
using System.Collections.Generic;
using System.Text;
using ExcelLibrary.SpreadSheet;
using ExcelLibrary.BinaryFileFormat;

public partial class Game
{
	/// <summary>
	/// Scans the unit list once, doing two jobs. Selected units owned by the local UI player, plus
	/// their live modules, become the order group. Whichever unit is under the cursor is sorted as
	/// enemy or friendly, and if several are under it, the last one scanned in each category wins.
	/// </summary>
	private void SendAttackCommand(ZenmevelPoint CommandPoint)
	{
		List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
		List<ForegroundObject> selectedUnitsForOrder = new List<ForegroundObject>();
		ForegroundObject enemyUnitOnMouse = null;
		bool isFarZoom = GetIsFarZoom();
		ForegroundObject friendlyUnitOnMouse = null;
		foreach ( ForegroundObject unit in units )
		{
			ForegroundObject selectedUnitForOrder = unit;
			// A ship module already added through its parent's Modules list is not added a second
			// time; other units are never checked for duplicates here.
			if ( selectedUnitForOrder.IsSelectedNonSim &&
				 selectedUnitForOrder.CanBeSelectedNonSim &&
				 selectedUnitForOrder.UnitData.PlayerNumber == GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&
				 (selectedUnitForOrder.UnitData.Immutable.ShipType != ShipType.ShipModule ||
				  !selectedUnitsForOrder.Contains( selectedUnitForOrder )
				)
			   )
			{
				selectedUnitsForOrder.Add( selectedUnitForOrder );
				// Live modules (not ToBeRemoved, Health above 0) join the group with their parent
				// even when they are not selected themselves.
				if ( selectedUnitForOrder.Modules != null )
					foreach ( ForegroundObject module in selectedUnitForOrder.Modules )
					{
						if ( module != null )
						{
							if ( !module.ToBeRemoved && module.Health > 0 && !selectedUnitsForOrder.Contains( module ) )
								selectedUnitsForOrder.Add( module );
						}
					}
			}
			// Hover is tested on every unit in the list, selected or not, so the target can be any
			// unit in FgPlayerUnits.
			selectedUnitForOrder.SetCursorIsOver( isFarZoom, true );
			if ( selectedUnitForOrder.CursorIsOver )
			{
				// Minor-faction units are sorted by stance: ally stances count as friendly,
				// hostile stances as enemies unless fully cloaked, and any other stance counts as
				// neither.
				if ( selectedUnitForOrder.ActionStatus == ActionStatus.MinorFaction )
				{
					switch (selectedUnitForOrder.UnitData.Immutable.MinorFactionStance)
					{
						case MinorFactionStance.PlayerAlly:
						case MinorFactionStance.AllyToAll:
							friendlyUnitOnMouse = selectedUnitForOrder;
							break;
						case MinorFactionStance.EnemyToAll:
						case MinorFactionStance.AIAlly:
							if (selectedUnitForOrder.CloakingLevel != CloakingLevel.Full)
								enemyUnitOnMouse = selectedUnitForOrder;
							break;
					}
				}
				else
				{
					if (!Player.AreSameTeam(selectedUnitForOrder.UnitData.PlayerNumber, 
											Instance.GetLocalPlayerNumber(
												GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
						enemyUnitOnMouse = selectedUnitForOrder;
					else
						friendlyUnitOnMouse = selectedUnitForOrder;
				}
			}
		}
		// Hovering a friendly unit with no enemy under the cursor turns the click into a move
		// order toward that unit; an enemy under the cursor always takes priority.
		if (enemyUnitOnMouse == null && friendlyUnitOnMouse != null)
		{
			SendMoveCommand(CommandPoint, friendlyUnitOnMouse);
			return;
		}
		
		// An empty group or no enemy under the cursor gives an error buzz and sends no command.
		if ( selectedUnitsForOrder.Count == 0 || enemyUnitOnMouse == null )
		{
			PlaySoundIfNotPlaying( "Buzz", SoundType.Interface );
			return;
		}

		//now check to see if we have at least one unit that can actually attack, instead of one that's supposed to hold state
		bool atLeastOneUnitCanAttack = false;
		// Example: a group of units with AttackPower 0 and 30 passes this test, while a group
		// whose units all have AttackPower 0 buzzes.
		foreach ( ForegroundObject selectedEntity in selectedUnitsForOrder )
		{
			ForegroundObject selectedEntityNonSim = selectedEntity;
			if ( !atLeastOneUnitCanAttack )
				atLeastOneUnitCanAttack = selectedEntityNonSim.UnitData.AttackPower > 0;
		}
		if ( !atLeastOneUnitCanAttack )
		{
			PlaySoundIfNotPlaying( "Buzz", SoundType.Interface );
			return;
		}

		if ( enemyUnitOnMouse == null )
			return;

		// A target the local player cannot manually target is refused only when the planet's
		// ControllingPlayer lies outside 0 to 7; inside that range the order still goes ahead.
		if ( !enemyUnitOnMouse.UnitData.Immutable.GetIsManuallyTargetable( Instance.GetLocalPlayer( 
			GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) &&
			(LocalCurrentPlanetNonSim.ControllingPlayer < 0 ||
			 LocalCurrentPlanetNonSim.ControllingPlayer >= 8) )
		{
			PlaySound( "Buzz", SoundType.Interface );
			return;
		}

		// This flag is fed to every unit's GetEffectiveShouldDefaultToGroupMoveNonSim call below,
		// so it decides which list each unit lands in.
		bool shouldIncludeTeleportationOptions =
			GetDoesGroupHaveNonTeleporters( selectedUnitsForOrder );
		// 0 means no speed recorded yet, and units below speed 1 are ignored; immune and
		// non-immune units keep separate minimums. Example: group-move units with non-immune
		// speeds 400 and 300 plus an immune 200 give 300 and 200.
		int minDefaultGroupMoveSpeedNonSim = 0;
		int minDefaultGroupMoveSpeedNonSimImmune = 0;
		// Unit numbers are written as a comma list such as 12,15,40; Count * 7 is only a starting
		// capacity for the builder.
		StringBuilder teleporterList = new StringBuilder( selectedUnitsForOrder.Count * 7 );
		StringBuilder normalList = new StringBuilder( selectedUnitsForOrder.Count * 7 );
		foreach ( ForegroundObject eachSelectedEntity in selectedUnitsForOrder )
		{
			ForegroundObject eachSelectedEntityNonSim = eachSelectedEntity;
			bool effective = eachSelectedEntityNonSim.GetEffectiveShouldDefaultToGroupMoveNonSim( shouldIncludeTeleportationOptions );
			if ( effective )
			{
				if ( eachSelectedEntityNonSim.UnitData.MoveSpeed >= 1 )
				{
					if ( eachSelectedEntityNonSim.UnitData.Immutable.ImmuneToSpeedBoosting )
					{
						if ( minDefaultGroupMoveSpeedNonSimImmune <= 0 )
							minDefaultGroupMoveSpeedNonSimImmune = eachSelectedEntityNonSim.UnitData.MoveSpeed;
						else if ( eachSelectedEntityNonSim.UnitData.MoveSpeed < minDefaultGroupMoveSpeedNonSimImmune )
							minDefaultGroupMoveSpeedNonSimImmune = eachSelectedEntityNonSim.UnitData.MoveSpeed;
					}
					else
					{
						if ( minDefaultGroupMoveSpeedNonSim <= 0 )
							minDefaultGroupMoveSpeedNonSim = eachSelectedEntityNonSim.UnitData.MoveSpeed;
						else if ( eachSelectedEntityNonSim.UnitData.MoveSpeed < minDefaultGroupMoveSpeedNonSim )
							minDefaultGroupMoveSpeedNonSim = eachSelectedEntityNonSim.UnitData.MoveSpeed;
					}
				}
			}
			// Units whose group-move flag is true go to teleporterList and the rest to normalList;
			// only the command built from teleporterList carries the minimum speeds.
			StringBuilder applicableBuffer = effective?teleporterList:normalList;
			if ( applicableBuffer.Length > 0 )
				applicableBuffer.Append( "," );
			applicableBuffer.Append( eachSelectedEntityNonSim.FGObjectNumber );
		}

		int extraGroundSpecialHandling = 0;
		// The free-roaming defender and attack-move modifiers are checked in that order, so if both
		// are held, the first wins and the value is 2.
		if ( ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] )
			extraGroundSpecialHandling = 2;
		else if ( ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] )
			extraGroundSpecialHandling = 1;

		int extraHoldSpecialHandling = 0;
		if ( ActiveKeyBinds[(int)KeyBind.Shift] )
			extraHoldSpecialHandling = 1;
		
		// Up to two SetAttackTarget commands are sent with the same target, modifiers and shift
		// flag; the one for normalList passes 0 for both speeds.
		if ( teleporterList.Length > 0 )
		{
			GameCommand command = GameCommand.Create( GameCommandType.SetAttackTarget, false );
			command.Fill( teleporterList,
				enemyUnitOnMouse.FGObjectNumber,
				extraGroundSpecialHandling,
				extraHoldSpecialHandling,
				minDefaultGroupMoveSpeedNonSim,
				minDefaultGroupMoveSpeedNonSimImmune,
				0 );
			RequestGameCommand( command );
		}
		if ( normalList.Length > 0 )
		{
			GameCommand command = GameCommand.Create( GameCommandType.SetAttackTarget, false );
			command.Fill( normalList,
				enemyUnitOnMouse.FGObjectNumber,
				extraGroundSpecialHandling,
				extraHoldSpecialHandling,
				0,
				0,
				0);
			RequestGameCommand( command );
		}
	}

	/// <summary>
	/// Orders the selected local units to path to DestinationPlanet. Only scouts may be sent to a
	/// planet not yet known to humans, and the group-move flag is always asked with true here,
	/// unlike in the attack order.
	/// </summary>
	private void SendWormholeCommand(Planet DestinationPlanet, bool IsImplicitWormholeChoice = false)
	{
		List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
		bool wasShiftPressed = ActiveKeyBinds[(int)KeyBind.Shift];
		List<ForegroundObject> selectedUnitsForOrder = new List<ForegroundObject>();
		int minDefaultGroupMoveSpeedNonSim = 0;
		int minDefaultGroupMoveSpeedNonSimImmune = 0;
		// Speed minimums are gathered in this first loop, before the lists are built, by the same
		// rules as in the attack order.
		foreach (ForegroundObject selectedUnitForOrder in units)
		{
			if (!selectedUnitForOrder.IsSelectedNonSim || !selectedUnitForOrder.CanBeSelectedNonSim ||
				selectedUnitForOrder.UnitData.PlayerNumber != GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
				continue;
			// Example: with an unknown destination, a selected scout joins the group while a
			// selected non-scout is dropped silently; if no units remain, nothing is sent and
			// there is no buzz.
			if (!DestinationPlanet.KnownToHumans() && !selectedUnitForOrder.UnitData.Immutable.IsScout)
				continue;
			bool effective =
				selectedUnitForOrder.GetEffectiveShouldDefaultToGroupMoveNonSim(true);
			selectedUnitsForOrder.Add(selectedUnitForOrder);
			if (effective)
			{
				if (selectedUnitForOrder.UnitData.MoveSpeed >= 1)
				{
					if (selectedUnitForOrder.UnitData.Immutable.ImmuneToSpeedBoosting)
					{
						if (minDefaultGroupMoveSpeedNonSimImmune <= 0)
							minDefaultGroupMoveSpeedNonSimImmune = selectedUnitForOrder.UnitData.MoveSpeed;
						else if (selectedUnitForOrder.UnitData.MoveSpeed <
								 minDefaultGroupMoveSpeedNonSimImmune)
							minDefaultGroupMoveSpeedNonSimImmune = selectedUnitForOrder.UnitData.MoveSpeed;
					}
					else
					{
						if (minDefaultGroupMoveSpeedNonSim <= 0)
							minDefaultGroupMoveSpeedNonSim = selectedUnitForOrder.UnitData.MoveSpeed;
						else if (selectedUnitForOrder.UnitData.MoveSpeed <
								 minDefaultGroupMoveSpeedNonSim)
							minDefaultGroupMoveSpeedNonSim = selectedUnitForOrder.UnitData.MoveSpeed;
					}
				}
			}
		}
		StringBuilder teleporterList = new StringBuilder(selectedUnitsForOrder.Count * 7);
		StringBuilder normalList = new StringBuilder(selectedUnitsForOrder.Count * 7);
        foreach (ForegroundObject eachSelectedEntity in selectedUnitsForOrder )
		{
			if (!eachSelectedEntity.IsSelectedNonSim || !eachSelectedEntity.CanBeSelectedNonSim)
				continue;

			bool effective =
				eachSelectedEntity.GetEffectiveShouldDefaultToGroupMoveNonSim(true);
			StringBuilder applicableBuffer = effective ? teleporterList : normalList;
			if (applicableBuffer.Length > 0)
				applicableBuffer.Append(",");
			applicableBuffer.Append(eachSelectedEntity.FGObjectNumber);
		}

		// When GetDoesGroupHaveNonTeleporters finds no non-teleporters in the group, both minimums
		// are zeroed, so neither command carries a nonzero speed.
		if (!GetDoesGroupHaveNonTeleporters(selectedUnitsForOrder))
		{
			minDefaultGroupMoveSpeedNonSim = 0;
			minDefaultGroupMoveSpeedNonSimImmune = 0;
		}

		int extraSpecialHandling = 0;
		if (ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier])
			extraSpecialHandling = 2;
		else if (ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier])
			extraSpecialHandling = 1;

		if (teleporterList.Length > 0)
		{
			GameCommand command = GameCommand.Create(GameCommandType.SetWormholePath, false );
			// The destination is passed as the text A followed by the planet number, e.g. A17 for
			// planet 17; Shift sets the fourth argument to 1 and an implicit wormhole choice sets
			// the last to 1.
			command.Fill(teleporterList,
				"A" + DestinationPlanet.PlanetNumber,
				extraSpecialHandling,
				wasShiftPressed ? 1 : 0,
				minDefaultGroupMoveSpeedNonSim,
				minDefaultGroupMoveSpeedNonSimImmune,
				IsImplicitWormholeChoice ? 1 : 0);
			RequestGameCommand(command);
		}
		if (normalList.Length > 0)
		{
			GameCommand command = GameCommand.Create(GameCommandType.SetWormholePath, false );
			command.Fill(normalList,
				"A" + DestinationPlanet.PlanetNumber,
				extraSpecialHandling,
				wasShiftPressed ? 1 : 0,
				0,
				0,
				IsImplicitWormholeChoice ? 1 : 0);
			RequestGameCommand(command);
		}

	}

	/// <summary>
	/// Returns the planets to visit after StartPlanet, ending with DestPlanet, or an empty list
	/// when no usable route is found. Example: for a chain A-B-C-D going from A to D, the backtrack
	/// collects D, C, B, A, reverses it and drops A, giving B, C, D.
	/// </summary>
	public List<Planet> FindShortestPathBetweenPlanetsSimOrNonSim(Planet StartPlanet,
		Planet DestPlanet,
		int PlayerToCheckFriendlinessFor,
		bool PreferFriendliness,
		bool IgnoreAvoidControls,
		bool RequireVisibility,
		bool RequireFriendliness,
		bool IsForScoutGroup)
	{
		List<Planet> result = new List<Planet>();
		//do a simple check first for the planets being simply next to each other, and e.g. jump-over-null-controls
		if (DestPlanet.LinkedPlanets.Contains(StartPlanet))
		{
			if (!RequireVisibility || 
				IsForScoutGroup ||
				StartPlanet.HumansCanSeeLinkTo( DestPlanet) )
			{
				result.Add(DestPlanet);
				return result;
			}
			//and if RequireVisibility is true, and there is no link, fall through to the main loop
		}

		Player player;
		// An out-of-range player number, such as -1, leaves player null, which turns off the
		// avoid-planet check in the loop.
		if (PlayerToCheckFriendlinessFor < 0 || PlayerToCheckFriendlinessFor >= Instance.players.Length)
			player = null;
		else
			player = Instance.players[PlayerToCheckFriendlinessFor];

		//for now, assume that the direction is always the wrong way (generating the map from DEST to start)
		//so that we don't have to set SetPlanetDistancesFromHome again between planets, and can instead always reference any planet in question
		MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(
			PlayerToCheckFriendlinessFor,
			PreferFriendliness,
			IgnoreAvoidControls,
			RequireVisibility,
			new Planet[1] {StartPlanet});

		//we're GOING to start at the requested DEST planet, and we're going to go backwards, until
		//we get back to our position
		Planet currentBacktrack = DestPlanet;

		//add the Dest in, so we have that target
		result.Add(DestPlanet);

		// Friendliness is judged for the given player or, failing that, for the owner of
		// StartPlanet's command station; -1, when neither exists, makes RequireFriendliness reject
		// every step.
		int playerNumberToUse = -1;
		if (player != null)
			playerNumberToUse = player.Number;
		else if (StartPlanet.OrbitalCommandStation != null)
			playerNumberToUse = StartPlanet.OrbitalCommandStation.UnitData.Player.Number;

		// Lower DistanceFromOtherPlanet values, from the pass run on StartPlanet above, are
		// treated as closer to the start.
		Planet targetPlanet = null;
		// Each pass moves one hop from currentBacktrack to its best neighbor and stops once
		// StartPlanet itself is taken as that neighbor.
		while (currentBacktrack != StartPlanet)
		{
			targetPlanet = null;
			foreach (Planet neighborPlanet in currentBacktrack.LinkedPlanets)
			{
				// This test is on currentBacktrack, not on the neighbor, so with
				// RequireFriendliness the destination and each planet walked through must hold a
				// friendly command station, or no neighbor is taken.
				if ( RequireFriendliness &&
					 (currentBacktrack.OrbitalCommandStation == null || 
					  playerNumberToUse == -1 ||
					  !Player.AreSameTeam( currentBacktrack.OrbitalCommandStation.UnitData.PlayerNumber,
					  playerNumberToUse )
				     )
				   )
					continue;

				if (RequireVisibility && !currentBacktrack.HumansCanSeeLinkTo(neighborPlanet))
					continue;

				// StartPlanet is accepted before the avoid check, so avoid settings never block
				// the final hop.
				if (neighborPlanet == StartPlanet)
				{
					targetPlanet = neighborPlanet;
					break;
				}

				if (!IgnoreAvoidControls && player != null && player.PerPlanetSettings.ContainsKey(neighborPlanet.PlanetNumber) &&
					player.PerPlanetSettings[neighborPlanet.PlanetNumber].AvoidThisPlanetDuringAutoPathing)
					continue;
				if (targetPlanet == null)
				{
					targetPlanet = neighborPlanet;
				}
				else
				{
					if (targetPlanet.DistanceFromOtherPlanet < neighborPlanet.DistanceFromOtherPlanet)
						continue;
					// Ties on distance prefer a neighbor with HasFriendlyPathToOtherPlanet, then a
					// non-nomad one. Example: a target at 3 with no friendly path loses to a
					// neighbor at 3 that has one, and a neighbor at 4 is never taken over a target
					// at 3.
					if (targetPlanet.DistanceFromOtherPlanet == neighborPlanet.DistanceFromOtherPlanet)
					{
						if (targetPlanet.HasFriendlyPathToOtherPlanet)
						{
							if (!neighborPlanet.HasFriendlyPathToOtherPlanet)
								continue;
						}
						else
						{
							if (neighborPlanet.HasFriendlyPathToOtherPlanet)
							{
								targetPlanet = neighborPlanet;
								continue;
							}
						}
						if (!targetPlanet.IsNomad)
						{
							if (neighborPlanet.IsNomad)
								continue;
						}
						else
						{
							if (!neighborPlanet.IsNomad)
								targetPlanet = neighborPlanet;
							else
								continue;
						}
						//we don't need to punt here based on friendliness because hostiles would have distance 999 and we wouldn't
						//even look at them
					}
					else
					{
						targetPlanet = neighborPlanet;
					}
				}
			}
			// A dead end, or a neighbor already in the path, means no progress. The whole search
			// is then retried once with avoid settings ignored and IsForScoutGroup false; if they
			// were already ignored, the loop ends with a partial path.
			if (targetPlanet != null && !result.Contains(targetPlanet))
			{
				currentBacktrack = targetPlanet;
				result.Add(targetPlanet);
			}
			else
			{
				if (!IgnoreAvoidControls)
				{
					return FindShortestPathBetweenPlanetsSimOrNonSim(StartPlanet,
						DestPlanet,
						PlayerToCheckFriendlinessFor,
						PreferFriendliness,
						true,
						RequireVisibility,
						RequireFriendliness,
						false);
				}
				break;
			}
		}
		// After reversing, the list starts at StartPlanet only when the backtrack reached it. A
		// partial path is cleared outright under RequireVisibility and is otherwise left to the
		// link check below.
		result.Reverse();
		//now remove the first entry, as that is the one we are already on
		if (result.Count > 0)
		{
			if (result[0] == StartPlanet)
				result.RemoveAt(0);
			else
				if (RequireVisibility)
			{
				result.Clear();
				return result;
			}

			if (result.Count > 0)
			{
				//edge case
				Planet lastPlanet = StartPlanet;
				// Each consecutive pair, starting from StartPlanet, must be directly linked; a
				// partial path whose first entry is not next to StartPlanet is cleared here.
				foreach (Planet testPlanet in result)
				{
					if (!lastPlanet.LinkedPlanets.Contains(testPlanet))
					{
						result.Clear();
						return result;
					}

					lastPlanet = testPlanet;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the last planet of the chosen path, which is the friendly destination, or null when
	/// the ship is already on a friendly planet or none is reachable.
	/// </summary>
	public Planet GetNearestFriendlyPlanetSimOnly(ForegroundObject Ship, bool RequireVisibility )
	{
		List<Planet> path = GetPathToNearestFriendlyPlanetSimOnly( Ship, RequireVisibility );

		if ( path.Count == 0 )
			return null;
		return path[ path.Count - 1 ];
	}

	public List<Planet> GetPathToNearestFriendlyPlanetSimOnly(ForegroundObject Ship, bool RequireVisibility )
	{
		if ( Ship.CurrentPlanet == null )
			return new List<Planet>();

		// A ship already on a planet its team controls gets an empty path, the same result as when
		// no route exists.
		if ( Player.AreSameTeam( Ship.UnitData.PlayerNumber, Ship.CurrentPlanet.ControllingPlayer ) )
			return new List<Planet>();

		// This shared field holds every path tied for shortest; it is cleared at the start of each
		// call and again whenever a shorter path appears.
		WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
		List<Planet> currentFastestPath = null;
		foreach ( Planet eachPlanet in planets )
		{
			if ( Player.AreSameTeam( Ship.UnitData.PlayerNumber, eachPlanet.ControllingPlayer ) )
			{
				// Routes prefer friendly space and respect avoid settings; visibility is required
				// only when the caller asks for it.
				List<Planet> pathOption =
					Instance.FindShortestPathBetweenPlanetsSimOrNonSim( Ship.CurrentPlanet,
						eachPlanet,
						Ship.UnitData.PlayerNumber,
						true,
						false,
						RequireVisibility,
						false,
						false);
				if ( pathOption.Count == 0 )
					continue;
				if ( currentFastestPath == null )
				{
					currentFastestPath = pathOption;
					WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( pathOption );
				}
				else
				{
					if ( currentFastestPath.Count > pathOption.Count )
					{
						currentFastestPath = pathOption;
						WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
						WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( pathOption );
					}
					else if ( currentFastestPath.Count == pathOption.Count )
					{
						WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( pathOption );
					}
				}
			}
		}
		if ( WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count == 0 )
		{
			return new List<Planet>();
		}
		else
		{
			// The rotating counter picks among tied paths, advancing before use and wrapping to 0
			// after passing 1000. Example: with 3 tied paths and the counter going from 6 to 7,
			// index 7 % 3 = 1 is returned. Unlike in the two methods below, a single path also
			// advances the counter.
			nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly++;
			if ( nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly > 1000 )
				nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
			return WorkingSet_GetPathToNearestFriendlyPlanetSimOnly[
				nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly %
				WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count];
		}
	}

	/// <summary>
	/// Finds the shortest route to any planet not known to humans, skipping offroad planets, with
	/// no friendliness or visibility requirement and with avoid settings respected.
	/// </summary>
	public List<Planet> GetPathToNearestUnexploredPlanetSimOnly(ForegroundObject Ship)
	{
		if (Ship.CurrentPlanet == null)
			return new List<Planet>();

		List<Planet> currentFastestPath = null;
		WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
		foreach (Planet planet in planets)
		{
			if ( planet.IsOffroad )
				continue;

			if (!planet.KnownToHumans())
			{
				List<Planet> pathOption =
					Instance.FindShortestPathBetweenPlanetsSimOrNonSim(Ship.CurrentPlanet,
						planet,
						Ship.UnitData.PlayerNumber,
						false,
						false,
						false,
						false,
						false);
				if (pathOption.Count == 0)
					continue;
				if (currentFastestPath == null)
				{
					currentFastestPath = pathOption;
					WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(pathOption);
				}
				else
				{
					if (currentFastestPath.Count > pathOption.Count)
					{
						currentFastestPath = pathOption;
						WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
						WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(pathOption);
					}
					else if (currentFastestPath.Count == pathOption.Count)
					{
						currentFastestPath = pathOption;
						WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(pathOption);
					}
				}
			}
		}
		if (WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 0)
		{
			return new List<Planet>();
		}
		else if (WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 1)
		{
			return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[0];
		}
		else
		{
			nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly++;
			if (nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly > 1000)
				nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
			return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[
				 nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly %
				 WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count];
		}
	}

	/// <summary>
	/// PlanetList supplies the candidates; RequireFriendliness is passed both as the visibility
	/// requirement and as the friendliness requirement of the route search.
	/// </summary>
	public List<Planet> GetPathToNearestPlanetInListSim(ForegroundObject Ship,
		List<Planet> PlanetList,
		bool RequireFriendliness)
	{
		if (Ship.CurrentPlanet == null)
			return new List<Planet>();

		List<Planet> currentFastestPath = null;
		WorkingSet_GetPathToNearestPlanetInList.Clear();
		foreach (Planet testPlanet in PlanetList)
		{
			List<Planet> pathOption =
				Instance.FindShortestPathBetweenPlanetsSimOrNonSim(Ship.CurrentPlanet,
					testPlanet,
					Ship.UnitData.PlayerNumber,
					false,
					false,
					RequireFriendliness,
					RequireFriendliness, false );
			if (pathOption.Count == 0)
				continue;
			// Each planet on the route, the destination included but not the start, must have a
			// command station owned by the ship's team, or the route is dropped.
			if (RequireFriendliness)
			{
				bool isAllFriendly = true;
				foreach ( Planet planet in pathOption )
					if ( planet.OrbitalCommandStation == null ||
						 !Player.AreSameTeam( Ship.UnitData.PlayerNumber,
							 planet.OrbitalCommandStation.UnitData.PlayerNumber ) )
						isAllFriendly = false;
				if ( !isAllFriendly )
					continue;
			}
			if (currentFastestPath == null)
			{
				currentFastestPath = pathOption;
				WorkingSet_GetPathToNearestPlanetInList.Add(pathOption);
			}
			else
			{
				if (currentFastestPath.Count > pathOption.Count)
				{
					currentFastestPath = pathOption;
					WorkingSet_GetPathToNearestPlanetInList.Clear();
					WorkingSet_GetPathToNearestPlanetInList.Add(pathOption);
				}
				else if (currentFastestPath.Count == pathOption.Count)
				{
					currentFastestPath = pathOption;
					WorkingSet_GetPathToNearestPlanetInList.Add(pathOption);
				}
			}
		}
		if (WorkingSet_GetPathToNearestPlanetInList.Count == 0)
		{
			return new List<Planet>();
		}
		else if (WorkingSet_GetPathToNearestPlanetInList.Count == 1)
		{
			return WorkingSet_GetPathToNearestPlanetInList[0];
		}
		else
		{
			nextRawIndex_GetPathToNearestPlanetInListSim++;
			if (nextRawIndex_GetPathToNearestPlanetInListSim > 1000)
				nextRawIndex_GetPathToNearestPlanetInListSim = 0;
			return WorkingSet_GetPathToNearestPlanetInList[
				nextRawIndex_GetPathToNearestPlanetInListSim %
				WorkingSet_GetPathToNearestPlanetInList.Count];
		}
	}
	
	/// <summary>
	/// Returns a shared list that the next call clears, so a caller must copy it to keep it.
	/// Planets are bracketed by game seconds since last scouted: never scouted, at least 18000,
	/// 3600, 1800 or 300. Only the highest bracket found is kept, and planets under 300 are never
	/// returned.
	/// </summary>
	public List<Planet> GetTemporaryListOfPlanetsInLeastScoutedTimeBracket()
	{
		Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
		WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
		bool hasUnknownPlanets = false;
		bool has5m = false;
		bool has1h = false;
		bool has30m = false;
		bool has5min = false;
		foreach (Planet planet in planets)
		{
			if ( planet.IsOffroad )
				continue;

			// Example: planets last seen 400, 2000 and 500 seconds ago. The first starts the 300
			// bracket, the second opens the 1800 bracket and clears the list, and the third at 500
			// is skipped, leaving only the second.
			int timeSinceLastSeen = Instance.GameSecond - planet.LastScoutedGameSecond;
			// Every level follows one pattern: once its flag is set, only planets meeting it are
			// added, and the first planet to meet it clears everything gathered for lower levels.
			if (hasUnknownPlanets)
			{
				//in this case, we only want to be adding unknown planets
				if (planet.LastScoutedGameSecond >= 0)
					continue;

				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue; //as silly as this might seem, for safety, we will make sure that this 
						  //check is always respected, as a bug was caused by not using 'continue'
						  //and it was somewhat difficult to track down
			}
			else if (planet.LastScoutedGameSecond < 0)
			{
				hasUnknownPlanets = true;
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue;
			}


			if (has5m)
			{
				if (timeSinceLastSeen < 18000)
					continue;

				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue; //as silly as this might seem, for safety, we will make sure that this 
						  //check is always respected, as a bug was caused by not using 'continue'
						  //and it was somewhat difficult to track down
			}
			else if (timeSinceLastSeen >= 18000)
			{
				has5m = true;
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue;
			}


			if (has1h)
			{
				if (timeSinceLastSeen < 3600)
					continue;

				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue; //as silly as this might seem, for safety, we will make sure that this 
						  //check is always respected, as a bug was caused by not using 'continue'
						  //and it was somewhat difficult to track down
			}
			else if (timeSinceLastSeen >= 3600)
			{
				has1h = true;
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue;
			}


			if (has30m)
			{
				if (timeSinceLastSeen < 1800)
					continue;

				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue; //as silly as this might seem, for safety, we will make sure that this 
						  //check is always respected, as a bug was caused by not using 'continue'
						  //and it was somewhat difficult to track down
			}
			else if (timeSinceLastSeen >= 1800)
			{
				has30m = true;
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue;
			}



			if (has5min)
			{
				if (timeSinceLastSeen < 300)
					continue;

				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue; //as silly as this might seem, for safety, we will make sure that this 
						  //check is always respected, as a bug was caused by not using 'continue'
						  //and it was somewhat difficult to track down
			}
			else if (timeSinceLastSeen >= 300)
			{
				has5min = true;
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
				Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(planet);
				continue;
			}

		}
		return Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket;
	}

	/// <summary>
	/// Spreads outward from the ship's planet through links, keeping planets whose command station
	/// is on the ship's team and expanding only from those, then applies the optional filters. The
	/// list returned is a shared working field that the next call reuses.
	/// </summary>
	public List<Planet> GetFriendlyPlanetsConnectedToThisByFriendlyPlanets(
		ForegroundObject Ship,
		//if true, any planetary controller that has no knowledge will not be returned (so if everything near here has full knowledge, you can return nothing)
		bool OnlyReturnPlanetsWithKnowledgeLeft,
		//if true, only return the nearest set of planets (meaning, if there are 3 exploration sites two jumps away, and 1 exploration site a third jump, only the two exploration sites two jumps away are returned)
		bool OnlyReturnNearestSetOfEquallyNearPlanets,
		//if true, and there is more than one planet in the set, then only return the first one
		bool OnlyReturnAtMostOnePlanet)
	{
		if (Ship.CurrentPlanet == null)
			return new List<Planet>();

		int friendlyTeam = Player.PlayerToTeam( Ship.UnitData.PlayerNumber, false );
		List<Planet> allConnectedPlanets = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
		allConnectedPlanets.Clear();
		List<Planet> discardedPlanets = WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
		discardedPlanets.Clear();

		//from here on out we are always running on simulation data, and this is always coming from the simulation
		allConnectedPlanets.Add(Ship.CurrentPlanet);
		// The list grows while it is walked, which gives breadth-first order. An unfriendly planet
		// is removed, the index stepped back, and the planet recorded in discardedPlanets so its
		// links never re-add it. Linked offroad planets are never added.
		for (int i = 0; i < allConnectedPlanets.Count; i++)
		{
			Planet currentPlanet = allConnectedPlanets[i];
			if (currentPlanet.IsOffroad)
				continue;

			if (currentPlanet.OrbitalCommandStation == null || 
				!Player.AreSameTeam( Ship.UnitData.PlayerNumber, currentPlanet.OrbitalCommandStation.UnitData.PlayerNumber) )
			{
				allConnectedPlanets.RemoveAt(i);
				i--; //so that we compensate for the size change
				discardedPlanets.Add(currentPlanet);
				continue;
			}

			foreach (Planet linkedPlanet in currentPlanet.LinkedPlanets)
			{
				if (linkedPlanet.IsOffroad)
					continue;

				if (!allConnectedPlanets.Contains(linkedPlanet) &&
					!discardedPlanets.Contains(linkedPlanet))
					allConnectedPlanets.Add(linkedPlanet);
			}
		}
		if (OnlyReturnPlanetsWithKnowledgeLeft)
		{
			//ok, now that we have the collection, eliminate any that don't have knowledge left
			for (int i = 0; i < allConnectedPlanets.Count; i++)
			{
				Planet testPlanet = allConnectedPlanets[i];
				// A planet is dropped when the player's knowledge from it already reaches the
				// ship's maximum, when the ship's team has no supply there, or when it is
				// destroyed.
				if (Ship.UnitData.Player.KnowledgeFromPlanets[testPlanet.PlanetNumber] >=
					Ship.GetEffectiveMaxKnowledgeCanGather() ||
					!testPlanet.TeamUnits[friendlyTeam].PlanetHasSupply ||
				    testPlanet.IsDestroyed )
				{
					allConnectedPlanets.RemoveAt(i);
					i--;
				}
			}
		}

		if (OnlyReturnNearestSetOfEquallyNearPlanets)
		{
			List<Planet> currentFastestPath = null;
			List<Planet> pathOption = null;
			List<Planet> filteredPlanets = WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
			filteredPlanets.Clear();
			foreach (Planet planet in allConnectedPlanets)
			{
				// The ship's own planet, if it survived the filters, is returned on its own ahead
				// of every other candidate.
				if (planet == Ship.CurrentPlanet)
				{
					//no questions will beat this, just do it
					filteredPlanets.Clear();
					filteredPlanets.Add(planet);
					break;
				}

				// Routes must stay visible and inside friendly space; a planet with no such route
				// is left out of the nearest set.
				pathOption =
					Instance.FindShortestPathBetweenPlanetsSimOrNonSim(Ship.CurrentPlanet,
						planet,
						Ship.UnitData.PlayerNumber,
						true,   //true, so it gets you shortest route within friendly space
						false,
						true, //true, so we're always using planets we know about
						true, //we're always staying within friendly areas for pulling back from exploration, per the name of the method
						false );
				if (pathOption.Count == 0)
					continue;

				// Destination planets, not paths, are kept. Example: candidates at 2, 2 and 3 hops
				// leave the two 2-hop planets in their list order.
				if (currentFastestPath == null)
				{
					currentFastestPath = pathOption;
					filteredPlanets.Add(planet);
				}
				else
				{
					if (currentFastestPath.Count > pathOption.Count)
					{
						currentFastestPath = pathOption;
						filteredPlanets.Clear();
						filteredPlanets.Add(planet);
					}
					else if (currentFastestPath.Count == pathOption.Count)
					{
						currentFastestPath = pathOption;
						filteredPlanets.Add(planet);
					}
				}
			}
			//now we have a filtered list
			allConnectedPlanets.Clear();
			// filteredPlanets is also a shared field, so its content is copied back into
			// allConnectedPlanets before it is cleared.
			allConnectedPlanets.AddRange( filteredPlanets );
			filteredPlanets.Clear();
		}

		if (OnlyReturnAtMostOnePlanet)
		{
			// The planet kept is the earliest-added one still in the list.
			if (allConnectedPlanets.Count > 1)
			{
				Planet firstEntry = allConnectedPlanets[0];
				allConnectedPlanets.Clear();
				allConnectedPlanets.Add(firstEntry);
			}
		}


		//and finally
		return allConnectedPlanets;
	}

	/// <summary>
	/// Resets the three tie-rotation counters, so the next tied pick in each path finder starts
	/// again at index 1 modulo the number of ties.
	/// </summary>
	public static void ReinitializeRawIndicesPostFullSync()
	{
		nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
		nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
		nextRawIndex_GetPathToNearestPlanetInListSim = 0;
	}

	/// <summary>
	/// Appends one Wormhole unit command per planet in path order; the paths from the finders above
	/// already leave out the starting planet.
	/// </summary>
	public void SetWormholePathForShip(ForegroundObject Ship, List<Planet> Path)
	{
		foreach (Planet planet in Path)
		{
			UnitCommand wp = UnitCommand.Create();
			wp.Fill(UnitCommandType.Wormhole, planet.PlanetNumber, 2, 0, 0, 0 );
			Ship.AddCommand( wp, false, false );
		}
	}

	/// <summary>
	/// Changing planets skips the next mouse up and hides the context menu; the menu is also hidden
	/// when only leaving galaxy view on the same planet.
	/// </summary>
	public void SetPlanet( Planet NewPlanet, bool IsFromWormhole, bool RestoreOldSettings )
	{
		//because we are moving between planets and we might be in the same place as some UI that
		//is not about to completely vacate that space, we are going to just skip the next mouse up
		Planet OldPlanet = LocalCurrentPlanetNonSim;
		if (OldPlanet != NewPlanet)
			SkipNextMouseUp = true;

		if ( OldPlanet != NewPlanet ||
			 this.ShowGalaxyView )
			ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;

		SetCurrentPlanet( NewPlanet, RestoreOldSettings );
		ShowGalaxyView = false;

		// Arriving by wormhole centres the view using the old planet; otherwise the view is
		// centred on friendly units only when the new planet has no saved local positions.
		if ( IsFromWormhole )
			SetViewportCenteredOnWormhole( OldPlanet );
		else if ( !NewPlanet.HasLastLocalPlayerPositionsNonSim )
			SetViewportCenteredOnFriendlyUnits();
	}

	/// <summary>
	/// Reuses DefaultSinglePlacementConstructionTemplate by overwriting its first placement's
	/// RightItem, so anything holding that same template object sees the new unit type too.
	/// </summary>
	public void BeginPlacementOfSelfBuildingUnit(ForegroundUnitType UnitType)
	{
		this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = UnitType.Immutable.Type;
		this.ShipPlacementConstructionTemplate = this.DefaultSinglePlacementConstructionTemplate;
		this.InputMode = InputMode.ShipPlacement;
	}

	/// <summary>
	/// Whole real seconds move from the accumulator into NonSimRealSecondsElapsedDuringGame and the
	/// remainder is kept. Example: 0.7 s stored plus a 0.5 s frame makes 1.2 s, adding 1 and
	/// leaving 0.2 s. If the clock has not moved forward, nothing is accumulated this frame.
	/// </summary>
	public void RunFrame()
	{
		IsRunningCycle = true;
		IsThereAnyReasonToDrawAFrameRightNow = true;

		//we need to forcibly update the time
		if ( RunFrame_LastDateTime < DateTime.Now )
		{
			RunFrame_AccumulatedSubSecondRealTime += DateTime.Now - RunFrame_LastDateTime;
			if ( RunFrame_AccumulatedSubSecondRealTime.TotalSeconds >= 1 )
			{
				int fullSeconds = (int)Math.Floor( RunFrame_AccumulatedSubSecondRealTime.TotalSeconds );
				Instance.NonSimRealSecondsElapsedDuringGame += fullSeconds;
				RunFrame_AccumulatedSubSecondRealTime -= TimeSpan.FromSeconds( fullSeconds );
			}
			RunFrame_LastDateTime = DateTime.Now;
		}

		// While the unit relative chart is being exported, 500 cycles run per frame, with true
		// passed only to the first.
		if ( IsExportingUnitRelativeChart )
		{
			for ( int i = 0; i < 500; i++ )
				RunNextCycle( i == 0 );
		}
		else
		{
			RunNextCycle( true );
		}

		IsRunningCycle = false;
	}

	/// <summary>
	/// Visual updates that run outside the simulation cycle; they stop entirely while the loading
	/// window would be shown.
	/// </summary>
	public void UpdateNonFixedAnimations()
	{
		if (LoadingWindow.Instance.WouldBeShownIfNotBlocked)
			return; //so we don't get weird GUI bugs

		if (!Instance.GameSettings.ReduceVisualStimulation)
			Circle.UpdateCircleRotationNonSim();
		if (!Instance.GameSettings.ReduceVisualStimulation)
			Flare.UpdateNonSim();
		Starfield.UpdateNonSim();
		if (!Instance.GameSettings.ReduceVisualStimulation)
			currentEnergyImage = energyImageCounter.Update();
		currentGatherPointImage = gatherPointCounter.Update();
		ResourceWindow.Instance.UpdateNonSim();
		if ( Instance != null && Instance.planets != null )
		{
			List<OtherObject> workingSet = null;
			for (int i = 0; i < Instance.planets.Count; i++)
			{
				Planet planet = Instance.planets[i];
				planet.UpdateNonSim();
				// Moving objects and shots are animated and moved only while RunStatus is Running;
				// planets still get UpdateNonSim when not running.
				if (RunStatus == RunStatus.Running)
				{
					workingSet = planet.FgOtherMoving;
					for (int n = 0; n < workingSet.Count; n++)
					{
						OtherObject eachOther = workingSet[n];
						// Type-based animators are skipped per object because the TypeAnimators
						// loop at the end updates each of them once.
						if (eachOther.Animator != null && !eachOther.Animator.IsTypeBasedAnimator)
							eachOther.Animator.UpdateNonSim();
						if (eachOther.TypeData.MovesNonSim)
							eachOther.MoveNonSim();
					}

					workingSet = planet.FgOtherShotsExplosions;
					OtherObject eachOther1 = null;
					for (int n = 0; n < workingSet.Count; n++)
					{
						eachOther1 = workingSet[n];

						if (eachOther1.Animator != null && !eachOther1.Animator.IsTypeBasedAnimator)
							eachOther1.Animator.UpdateNonSim();
						if (eachOther1.TypeData.MovesNonSim)
							eachOther1.MoveNonSim();
					}
				}
			}
		}
		foreach (ForegroundObjectAnimator animator in ForegroundObject.TypeAnimators.Values)
			animator.UpdateNonSim();
	}
}
