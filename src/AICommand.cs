/*
 * Carries one message into the AI simulation as a command type plus a loosely typed argument
 * array, and applies it to the shared AILoop.Instance state when ParseDataIntoAILoop runs. Each
 * command type reads its arguments by fixed position and casts them, so the sender and this reader
 * must agree on order and boxed types. Planet commands build and update the AI's planet table.
 * PlanetSyncComplete then turns the numeric links gathered during those updates into object
 * references, so it has to come after the Planet commands it depends on. A command that reaches
 * the end of handling has its argument array nulled out.
 */
using System;
using System.Collections.Generic;

public struct AICommand
{
    public AICommandType CommandType;
    public object[] CommandObjects;

    /// <summary>
    /// Builds a command with no arguments; handlers that test CommandObjects for null return before
    /// doing anything.
    /// </summary>
    public static AICommand Create( AICommandType CommandType )
    {
        AICommand command;
        command.CommandType = CommandType;
        command.CommandObjects = null;
        return command;
    }
    /// <summary>
    /// The params array is stored by reference, not copied, so clearing it at the end of
    /// ParseDataIntoAILoop also empties an array passed in directly as that argument.
    /// </summary>
    public static AICommand Create(AICommandType CommandType, params object[] CommandObjects)
    {
        AICommand command;
        command.CommandType = CommandType;
        command.CommandObjects = CommandObjects;
        return command;
    }

    public void ParseDataIntoAILoop()
    {
        if (CommandType == AICommandType.None)
            return;

        //It is possible for the GameWorld to signal a new migration but for the AI to not yet have initialized. If so nullify everything
        //in the AI simulation and resync later
        if ( AILoop.Instance.players == null )
        {
            // A missing player array or player slot means the AI state is incomplete, so the whole
            // loop is cleared and this command is dropped rather than applied to partial data.
            AILoop.Instance.ClearAILoop( true, true, true );
            return;
        }
        else
        {
            for ( int i = 0; i < AILoop.Instance.players.Length; i++ )
            {
                if ( AILoop.Instance.players[ i ] == null )
                {
                    AILoop.Instance.ClearAILoop( true, true, true );
                    return; 
                }
            }
        }
  
        switch (CommandType)
        {
            case AICommandType.AITurn:
            {
                if (CommandObjects == null)
                    return;
                AILoop.Instance.CanDoTurnCommands = true;
                // Arguments are read by position: 0 is the game second, 1 the command counter, and
                // 7 to 9 the sync cycle and two target planet IDs; positions 2 to 6 are not read
                // here.
                AILoop.Instance.GameSecond = (int)CommandObjects[0];
                int newLastAICommand = (int) CommandObjects[ 1 ];
                // LastAICommand only moves forward, so a turn carrying 5 after 7 has been seen
                // leaves it at 7.
                if ( newLastAICommand > AILoop.Instance.LastAICommand )
                    AILoop.Instance.LastAICommand = newLastAICommand;
                AILoop.Instance.CurrentAISyncCycle = (int) CommandObjects[ 7 ];
                AILoop.Instance.CurrentSpecialForcesTargetPlanetID = (int)CommandObjects[8];
                AILoop.Instance.CurrentThreatFleetTargetPlanetID = (int)CommandObjects[9];
                break;
            }
            case AICommandType.RemoveUnit:
            {
                if (CommandObjects == null)
                    return;
                int InternalID = (int)CommandObjects[0];
                AILoop.Instance.RemoveUnit(InternalID, true);
                break;
            }
            case AICommandType.Planet:
            {
                if (CommandObjects == null)
                    return;
                int planetNumber = (int)CommandObjects[0];
                AIPlanet planet = AILoop.Instance.TryGetAIPlanet(planetNumber);
                // An unknown planet number gets a new AIPlanet registered in both the lookup table
                // and the list, which PlanetSyncComplete later walks.
                if (planet == null)
                {
                    planet = new AIPlanet(planetNumber);
                    AILoop.Instance.globalPlanetsInternal[planetNumber] = planet;
                    AILoop.Instance.globalPlanetsList.Add(planet);
                }
                planet.ReadStateAtAI((AIPlanet.AIPlanetData)CommandObjects[1]);
                break;
            }
            case AICommandType.PlanetSyncComplete:
            {
                foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsList )
                {
                    foreach ( int linkedPlanetID in planet.WorkingLinkedPlanetIds )
                    {
                        // A link is resolved only from the end whose number is equal or larger:
                        // planet 3 listing 5 is skipped, while planet 5 listing 3 adds it. Links
                        // to planets not yet known are dropped.
                        if ( linkedPlanetID > planet.PlanetNumber )
                            continue;

                        AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet( linkedPlanetID );
                        if ( linkedPlanet == null )
                        {
                            continue;
                        }

                        planet.AddLinkedPlanet( linkedPlanet );
                    }

                    // Clearing the IDs stops a repeated PlanetSyncComplete from adding the same
                    // links again.
                    planet.WorkingLinkedPlanetIds.Clear();

                    foreach ( AIPlanet.AIPlanetWormhole wormhole in planet.Wormholes )
                    {
                        if ( wormhole == null )
                            continue;

                        AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet( wormhole.LinkedPlanetID );
                        if ( linkedPlanet == null )
                        {
                            continue;
                        }

                        // A wormhole whose target is unknown keeps whatever LinkedPlanet it
                        // already had.
                        wormhole.LinkedPlanet = linkedPlanet;
                    }
                }

                break;
            }
            case AICommandType.FullSyncComplete:
            {
                // Listed so that this type does not reach the default branch, which throws.
                break;
            }
            case AICommandType.PlanetUpdate:
            {
                if (CommandObjects == null)
                    return;
                AIPlanet planet = AILoop.Instance.TryGetAIPlanet((int)CommandObjects[0]);
                if (planet != null)
                {
                    // Convert is used rather than a cast, so any convertible boxed value works,
                    // not only a boxed int or bool.
                    planet.ControllingPlayer = Convert.ToInt32(CommandObjects[1]);
                    planet.IsHomePlanet = Convert.ToBoolean(CommandObjects[2]);
                }
                break;
            }
            case AICommandType.WormholeGridUpdate:
            {
                if (CommandObjects == null)
                    return;

                if (CommandObjects.Length <= 0)
                    return;

                //Read the historical record of every planet's linked planets. This contains both alive and dead planets
                string serializedLinkedPlanets = (string)(CommandObjects[0]);
                ZenmevelDeserializationBuffer deserializationBuffer = ZenmevelDeserializationBuffer.Create(serializedLinkedPlanets);

                // The buffer holds a count, then for each planet its number, its link count and
                // that many linked numbers; for example 1, 4, 2, 6, 7 replaces planet 4's links
                // with planets 6 and 7.
                int numberOfCasualtyPlanets = deserializationBuffer.ReadInt32();
                for(int i = 0; i < numberOfCasualtyPlanets; i++)
                {
                    int casualtyPlanetNumber = deserializationBuffer.ReadInt32();
                    AIPlanet casualtyPlanet = AILoop.Instance.TryGetAIPlanet(casualtyPlanetNumber);
                    if(casualtyPlanet != null)
                        casualtyPlanet.LinkedPlanets.Clear();

                    // Link numbers are read even when the planet is unknown, so the buffer stays
                    // aligned for the entries after it.
                    int numberOfLinks = deserializationBuffer.ReadInt32();
                    for(int j = 0; j < numberOfLinks; j++)
                    {
                        int linkedPlanetNumber = deserializationBuffer.ReadInt32();
                        AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet(linkedPlanetNumber);                         
                        if(casualtyPlanet != null && linkedPlanet != null)
                            casualtyPlanet.LinkedPlanets.Add( linkedPlanet );                        
                    }
                }
                break;
            }
            case AICommandType.SetInitialMissionsForUnit:
            {

                if (CommandObjects == null)
                    return;

                //The special forces logic caches initial mission data for issuing later.
                if(SpecialAISubroutineLogic.InitialMissionTable == null)
                    SpecialAISubroutineLogic.InitialMissionTable = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<AISubroutineMissionDescription>>();

                int InternalID = (int)CommandObjects[0];
                // Any earlier list for this unit is replaced, not merged.
                SpecialAISubroutineLogic.InitialMissionTable[InternalID] = new System.Collections.Generic.List<AISubroutineMissionDescription>();

                AISubroutineMissionDescription[] MissionDescList = (AISubroutineMissionDescription[])CommandObjects[1];
                for (int i = 0; i < MissionDescList.Length; i++)
                {
                    SpecialAISubroutineLogic.InitialMissionTable[InternalID].Add(MissionDescList[i]);
                }
                break;
            }
            case AICommandType.AddPlot:
            {
                if (CommandObjects == null)
                    return;

                int playerNumber = (int)CommandObjects[0];
                // Only player slots 8 and 9 are accepted; any other number drops the command
                // without clearing its arguments.
                if (playerNumber < 8 || playerNumber > 9)
                    return;

                AIPlot plot = (AIPlot) CommandObjects[ 1 ];
                int duration = (int) CommandObjects[ 2 ];
                AIPlayer player = AILoop.Instance.players[ playerNumber ];
                if ( player == null )
                {
                    AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed( "AICommand.ParseDataIntoLoop:ParanoiaAssert1" );
                    return;
                }

                if ( player.EnabledPlots == null )
                {
                    AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed( "AICommand.ParseDataIntoLoop:ParanoiaAssert2" );
                    return;
                }

                bool alreadyActive = false;
                for ( int i = 0; i < player.EnabledPlots.Count; i++)
                {
                    // A plot that is already enabled only gets its new duration, so adding through
                    // here never lists the same plot twice.
                    if ( player.EnabledPlots[ i ].LeftItem != plot )
                        continue;

                    player.EnabledPlots[ i ] = Pair<AIPlot, int>.Create(plot, duration);
                    alreadyActive = true;
                    break;
                }
                
                if ( !alreadyActive )
                    player.EnabledPlots.Add( Pair<AIPlot, int>.Create( plot, duration ) );                
                break;
            }
            case AICommandType.SyncUnitScale:
                {
                    AILoop.Instance.UnitCapScale = (UnitCapScaleData)CommandObjects[0];
                    break;
                }
            default:
                // A command type with no case here throws, so every new type needs its own case.
                throw new Exception("Unknown AICommand " + CommandType);
        }

        // Commands that returned early above keep their argument array; only commands that get
        // this far have it emptied.
        if (CommandObjects != null)
        {
            for (int i = 0; i < CommandObjects.Length; i++)
                CommandObjects[i] = null;
            CommandObjects = null;
        }
    }
}
