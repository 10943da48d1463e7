using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Auto-exploration and auto knowledge gathering for ships, run on the simulation side. Path
/// searches are throttled per game second with static counters, so these must be reset between
/// games.
/// </summary>
public static class AutoExploration
{
    private static int GameSecondOfLastAutoExploreCheck = 0;
    private static int AutoExploreChecksThisGameSecond = 0;
    /// <summary>
    /// Scouting and knowledge gathering each allow up to this many path searches per game second,
    /// tracked by separate counters.
    /// </summary>
    private const int MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND = 10;

    private static int GameSecondOfLastAutoKnowledgeGatherCheck = 0;
    private static int AutoKnowledgeGatherChecksThisGameSecond = 0;

	/// <summary>
	/// A scout that is not a hero ship explores, and any other ship with knowledge production and
	/// movement gathers knowledge. A wormhole transit in progress is never interrupted.
	/// </summary>
	public static void CheckForNewAutoExplorationCommandsSimOnly( ForegroundObject ship )
	{
		if ( ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 && ship.CurrentCommands[ 0 ].Type == UnitCommandType.Wormhole )
			return; //don't clobber if currently going through a wormhole!

		if ( ship.UnitData.Immutable.IsScout && !ship.UnitData.Immutable.IsHeroShip )
		{
			// Once the cap is reached within the same second, further calls return before any path
			// search.
			if ( Game.Instance.GameSecond <= GameSecondOfLastAutoExploreCheck && AutoExploreChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND )
				return; //Too many !

			if ( Game.Instance.GameSecond != GameSecondOfLastAutoExploreCheck )
			{
				//it's a new second, clear the checks
				GameSecondOfLastAutoExploreCheck = Game.Instance.GameSecond;
				AutoExploreChecksThisGameSecond = 0;
			}
			// Every scout call that gets past the cap counts, whether or not a path is found.
			AutoExploreChecksThisGameSecond++;

			List<Planet> path = Game.Instance.GetPathToNearestUnexploredPlanetSimOnly( ship );
			if ( path.Count != 0 )
			{
				//we successfully have a path!
				Game.Instance.SetWormholePathForShip( ship, path );	
			}
			else
			{
				// With nothing unexplored in reach, fall back to the least recently scouted
				// planets so scouts keep circulating.
				List<Planet> periphery = Game.Instance.GetTemporaryListOfPlanetsInLeastScoutedTimeBracket();
				if ( periphery.Count > 0 )
				{
					List<Planet> peripheryPath = Game.Instance.GetPathToNearestPlanetInListSim( ship, periphery, false );
					if ( peripheryPath.Count != 0 )
					{
						Game.Instance.SetWormholePathForShip( ship, peripheryPath );						
						return; //skip to having a path condition
					}
				}

				// No target anywhere, so auto-explore is switched off rather than retried every
				// call.
				ship.IsAutoExploring = false; //Otherwise we'll get an error logged, and they'll always check that, we just don't want that!
			}
		}
		else
		{
			//knowledge gathering
			
			if ( ship.UnitData.Immutable.BaseKnowledgeProduction <= 0 || ship.UnitData.MoveSpeed <= 0 )
				return; //can't knowledge gather

			// Same throttle as scouting, but here the counter only rises on the branches that
			// actually search.
			if ( Game.Instance.GameSecond <= GameSecondOfLastAutoKnowledgeGatherCheck && AutoKnowledgeGatherChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND )
				return; //Too many !

			if ( Game.Instance.GameSecond != GameSecondOfLastAutoKnowledgeGatherCheck )
			{
				//it's a new second, clear the checks
				GameSecondOfLastAutoKnowledgeGatherCheck = Game.Instance.GameSecond;
				AutoKnowledgeGatherChecksThisGameSecond = 0;
			}
			
			if ( ship.CurrentPlanet == null || 
				ship.CurrentPlanet.OrbitalCommandStation == null ||
				!Player.AreSameTeam( ship.UnitData.PlayerNumber, ship.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber ) )
				return; //can't knowledge gather without being on an allied planet

			// Knowledge is capped per planet, so the ship stays while this planet still has
			// knowledge it can give.
			if ( ship.UnitData.Player.KnowledgeFromPlanets[ ship.CurrentPlanet.PlanetNumber ] < ship.GetEffectiveMaxKnowledgeCanGather() )
			{
				//We aren't maxed on our knowledge gathering ability at this planet, so we want to go here!  But let's see if we can find a better location on the planet
				
				//If we're sitting perfectly still, then don't have our own behavior override
				if ( ship.ProtectingForceField == null )
				{
					// Repositioning only happens when the ship is idle and outside any force
					// field, so player orders are not overridden.
					if ( ship.CurrentCommands == null || ship.CurrentCommands.Count == 0 )
					{
						// A zero point means no target has been chosen yet, and it is tested with
						// IsPointEmpty.
						ZenmevelPoint locationToGo = ZenmevelPoint.Create( 0, 0 );
						
						if ( ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField != null )
						{
							//If we're already at the force field, then just sit here.  Don't go farther out
							if ( ship.ProtectingForceField == null || Mat.VeryBasicWrongRange( ship.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter ) > ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.UnitData.Immutable.MaxForceFieldRadius )
								locationToGo = ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter;
						}
						else if ( ship.CurrentRollup != null && ship.CurrentRollup.AlliedForceFields.Count > 0 )
						{
							//no force field on HQ??? check for others in the system.
							
							AutoKnowledgeGatherChecksThisGameSecond++;
                            // Picks the qualifying force field farthest from the command station,
                            // since a larger distance replaces the current best.
                            ForegroundObject bestForceField = null;
                            int bestDistance = 0;
							foreach ( ForegroundObject field in ship.CurrentRollup.AlliedForceFields )
							{
								if ( !field.UnitData.Immutable.IsWeakForceField && !field.UnitData.Immutable.IsShipBasedForceField )
								{
									int dist = Mat.VeryBasicWrongRange( field.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.LocationCenter );
									if ( bestForceField == null || bestDistance < dist )
									{
										bestDistance = dist;
										bestForceField = field;
									}
								}
							}
							
							if ( bestForceField != null )
							{
								//If we're already at the force field, then just sit here.  Don't go farther out
								if ( ship.ProtectingForceField == null || Mat.VeryBasicWrongRange( ship.LocationCenter, bestForceField.LocationCenter ) > bestForceField.UnitData.Immutable.MaxForceFieldRadius )			
									locationToGo = bestForceField.LocationCenter;
							}
						}
					
						// If no force field gives a target, fall back to the station's own field
						// or else the station itself.
						if ( Mat.IsPointEmpty( locationToGo ) )
						{
							if ( ship.CurrentPlanet != null && ship.CurrentPlanet.OrbitalCommandStation != null )
							{
								if ( ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField != null )
									locationToGo = ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter;
								else
									locationToGo = ship.CurrentPlanet.OrbitalCommandStation.LocationCenter;
							}
						}

						//This is new - we want to ensure we're actually still heading there!
						if ( !Mat.IsPointEmpty( locationToGo ) )
						{							
							//we don't have a command.
							ZenmevelPoint lastLocation;
							// Distance is measured from the current destination if there is one,
							// otherwise from where the ship is now.
							if ( Mat.IsPointEmpty( ship.DestinationPoint ) )
								lastLocation = ship.LocationCenter;
							else
								lastLocation = ship.DestinationPoint;
							
							// A drift of 2500 or less is ignored, so small differences don't cause
							// the ship to re-issue a move every check.
							if ( Mat.VeryBasicWrongRange( locationToGo, lastLocation ) > 2500 )
							{
								//Our current destination is far enough away from good spot that it's worth us just swithcing now
								ship.ClearCommands( true, false, false, false );
                                ship.SetDestination(locationToGo, false, false);
							}
						}
					}
				}
			}
			else
			{
				//we are maxed on knowledge gathering add this planet.  Let's look for a new one
				
				//go to a planet that we're not maxed on
				AutoKnowledgeGatherChecksThisGameSecond++;
				// This planet is maxed out, so the ship looks for the nearest friendly planet
				// reachable through friendly planets. If there is none, it stays put.
				List<Planet> friendlyPlanets = Game.Instance.GetFriendlyPlanetsConnectedToThisByFriendlyPlanets( ship, true, true, true );
				List<Planet> path = Game.Instance.GetPathToNearestPlanetInListSim( ship, friendlyPlanets, true );
				if ( path.Count != 0 )
				{
					Game.Instance.SetWormholePathForShip( ship, path );				
				}
			}
		}
	}

    /// <summary>
    /// This is called when a new game starts to clear the AutoExploration stuff
    /// </summary>
    public static void ReinitializeForNewGame()
    {
        // Resets the static throttles. Otherwise a new game that starts at a lower GameSecond
        // could stay capped.
        GameSecondOfLastAutoExploreCheck = 0;
        AutoExploreChecksThisGameSecond = 0;

        GameSecondOfLastAutoKnowledgeGatherCheck = 0;
        AutoKnowledgeGatherChecksThisGameSecond = 0;
    }
}
