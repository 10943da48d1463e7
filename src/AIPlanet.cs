/*
 * Keeps an AI-side copy of one planet and the strength figures the AI uses to judge it.
 * SendStateToAI turns a Planet into an AIPlanetData snapshot and queues it on AILoop as a Planet
 * command. ReadStateAtAI copies such a snapshot onto an AIPlanet. Links between planets are held
 * in LinkedPlanets, which AddLinkedPlanet always fills on both sides, and the breadth-first
 * searches walk that list. The searches reuse static scratch lists shared by every instance, so
 * calls to them must not overlap or nest.
 */
using System.Collections.Generic;

public class AIPlanet
{
        public int PlanetNumber;
        public string Name;
        public bool IsObstacle;
        public bool IsOffroad;
        public int ControllingPlayer;
        public AIPlanetWormhole[] Wormholes;
        public int GameSecondOfLastCheckForDogpilingIrreplaceables;

        //these are transient
        public int WorkingDistanceFromTargetPlanet;
        public int WorkingDifficultyOfAttackingThisPlanet;
        public int WorkingBalanceOfPowerOnThisPlanet;

        /// <summary>
        /// GetAILocalStrength sums the static and mobile AI figures. The threat-waiting and chase
        /// figures are only subtracted from human mobile strength during nearby-strength
        /// propagation.
        /// </summary>
        public FInt AIMobileStrength;
        public FInt AIStaticStrength;
        public FInt AIThreatStrengthWaitingAgainstThis;
        public FInt AIGalaxyWideChaseStrengthHeadingHere;
        public FInt AINormalThreatWithoutWormholePathStrength;
        public FInt HumanMobileStrength;
        public FInt HumanStaticStrength; //transient-ish -- whatever is assumed to be accurate at the end of the tick
        public FInt HumanNearbyMobileStrength; //hybrid -- starts out 0 every tick, but then is propogated pretty quickly in the wake of a tick
        public int DesirabilityOfAttackingThisPlanet; //transient-ish, in that it's just a set of cached values made at the end of the tick

        #region BalanceOfPowerTrendStuff
        /// <summary>
        /// Spreads this planet's surplus human mobile strength to every planet one to three links
        /// away, adding it into their HumanNearbyMobileStrength; this planet itself gets nothing.
        /// Surplus is human mobile minus twice the AI local strength minus waiting threat minus
        /// chase strength. For example, 100 - 2*20 - 10 - 5 = 45, so each planet in range gains 45.
        /// A zero or negative surplus contributes nothing.
        /// </summary>
        public void ConsiderForNearbyStrengthPropogation()
        {
                tempStatic_ComputeNearbyStrength.Clear();
                FInt humanPower = this.HumanMobileStrength;
                humanPower -= this.GetAILocalStrength() * 2;
                humanPower -= this.AIThreatStrengthWaitingAgainstThis;
                humanPower -= this.AIGalaxyWideChaseStrengthHeadingHere;
                if ( humanPower <= Mat.Zero )
                        return; //no contribution

                //first, basis
                tempStatic_ComputeNearbyStrength.Add( this );
                int cursor = 0;
                // Each step handles only the planets added by the previous step, because the
                // cursor carries over between steps. Step 0 reaches direct neighbours, and step 2
                // reaches planets three jumps out.
                for ( int step = 0; step < 3; step++ ) //cap the spread
                {
                        // The count is captured before the pass, so planets added during this pass
                        // wait for the next step and the spread stays bounded by hops.
                        for ( int count = tempStatic_ComputeNearbyStrength.Count; cursor < count; cursor++ )
                        {
                                AIPlanet checkPlanet = tempStatic_ComputeNearbyStrength[cursor];
                                int linkedPlanetCount = checkPlanet.LinkedPlanets.Count;
                                for ( int i = 0; i < linkedPlanetCount; i++ )
                                {
                                        AIPlanet linked = checkPlanet.LinkedPlanets[i];
                                        // The source planet and anything already reached are
                                        // skipped, so a planet reachable by several paths is
                                        // credited once per call. Calls from different source
                                        // planets still add up.
                                        if ( tempStatic_ComputeNearbyStrength.Contains( linked ) )
                                                continue;
                                        else
                                        {
                                                linked.HumanNearbyMobileStrength += humanPower;
                                                tempStatic_ComputeNearbyStrength.Add( linked );
                                        }
                                }
                        }
                }
                // Clearing again leaves the shared list empty for the next caller.
                tempStatic_ComputeNearbyStrength.Clear();
        }
        #endregion

        /// <summary>
        /// Links both ways in one call. Because links are always added in pairs, checking only p's
        /// list is enough to make a repeated call for the same pair do nothing.
        /// </summary>
        public void AddLinkedPlanet( AIPlanet p )
        {
                if ( p.LinkedPlanets.Contains( this ) )
                        return;
                p.LinkedPlanets.Add( this );
                this.LinkedPlanets.Add( p );
        }

        public bool IsCoreAIPlanet = false;
        public bool IsHomePlanet = false;
        public bool WasOriginallyHomePlanet = false;
        /// <summary>
        /// The constructor fills both slots, each with its own index and this planet.
        /// IsLikelyToReinforce reads slot 1 only.
        /// </summary>
        public AIUnitRollup[] TeamUnits = new AIUnitRollup[2];
        public List<AIPlanet> LinkedPlanets = new List<AIPlanet>();
        /// <summary>
        /// Neighbour planet numbers as received by ReadStateAtAI. LinkedPlanets, not this list, is
        /// what the searches walk.
        /// </summary>
        public List<int> WorkingLinkedPlanetIds = new List<int>();
        public AIPlanet( int PlanetNumber )
        {
                this.PlanetNumber = PlanetNumber;
                for ( int i = 0; i < TeamUnits.Length; i++ )
                        TeamUnits[i] = new AIUnitRollup( i, this );
        }

        /// <summary>
        /// Obstacle planets are never sent, so the AI side gets no data at all for them. Neighbours
        /// are sent as planet numbers rather than references, so the snapshot holds no live objects
        /// besides wormhole positions.
        /// </summary>
        public static void SendStateToAI( Planet p )
        {
                if ( p.IsObstacle )
                        return; //don't bother

                int[] linkedPlanets = new int[p.LinkedPlanets.Count];
                for ( int i = 0; i < linkedPlanets.Length; i++ )
                        linkedPlanets[i] = p.LinkedPlanets[i].PlanetNumber;
                // Regular wormholes fill the front of the array and AI wormholes follow. With 2
                // regular and 1 AI wormhole, the AI one lands at index 2.
                AIPlanetWormhole[] wormholes = new AIPlanetWormhole[p.FgWormholes.Count + p.FgAIWormholes.Count];
                for ( int i = 0; i < p.FgWormholes.Count; i++ )
                {
                        OtherObject w = p.FgWormholes[i];
                        AIPlanetWormhole newW = new AIPlanetWormhole();
                        newW.LocationCenter = w.LocationCenter;
                        // -1 marks a wormhole with no known far end. AI wormholes below always get
                        // -1.
                        if ( w.MobileData.WormholeData.WormholeEndpoint != null )
                                newW.LinkedPlanetID = w.MobileData.WormholeData.WormholeEndpoint.PlanetNumber;
                        else
                                newW.LinkedPlanetID = -1;
                        wormholes[i] =  newW;
                }

                for ( int i = 0; i < p.FgAIWormholes.Count; i++ )
                {
                        ForegroundObject w = p.FgAIWormholes[i];
                        AIPlanetWormhole newW = new AIPlanetWormhole();
                        newW.LocationCenter = w.LocationCenter;
                        newW.LinkedPlanetID = -1;
                        wormholes[p.FgWormholes.Count + i] = newW;
                }

                AIPlanet.AIPlanetData aiPlanetData = new AIPlanet.AIPlanetData();
                aiPlanetData.GalaxyLocationOriginalCenter = p.GalaxyLocationOriginalCenter;
                aiPlanetData.Name = p.Name;
                aiPlanetData.ControllingPlayer = p.ControllingPlayer;
                aiPlanetData.IsObstacle = p.IsObstacle;
                aiPlanetData.IsOffroad = p.IsOffroad;
                aiPlanetData.LinkedPlanets = linkedPlanets;
                aiPlanetData.IsCoreAIPlanet = p.IsCoreAIPlanet;
                // A PlayerHomePlanet value of 0 or more counts as a home planet.
                aiPlanetData.IsHomePlanet = p.PlayerHomePlanet >= 0;
                aiPlanetData.WasOriginallyHomePlanet = p.WasOriginallyHomePlanet;
                aiPlanetData.Wormholes = wormholes;
                // The command's payload is an object array of the planet number followed by the
                // boxed snapshot.
                AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.Planet, new object[] { p.PlanetNumber, aiPlanetData } ) );
        }

        /// <summary>
        /// Copies the snapshot fields onto this planet. Linked ids are appended, not replaced, and
        /// a null linked array leaves the list as it was. The Wormholes array is shared by
        /// reference with the snapshot. GalaxyLocationOriginalCenter is not stored.
        /// </summary>
        public void ReadStateAtAI( AIPlanetData planetData )
        {
                this.Name = planetData.Name;
                this.ControllingPlayer = planetData.ControllingPlayer;
                this.IsObstacle = planetData.IsObstacle;
                this.IsOffroad = planetData.IsOffroad;
                if ( planetData.LinkedPlanets != null )
                {
                        for ( int i = 0; i < planetData.LinkedPlanets.Length; i++ )
                                this.WorkingLinkedPlanetIds.Add( planetData.LinkedPlanets[i] );
                }
                this.IsCoreAIPlanet = planetData.IsCoreAIPlanet;
                this.IsHomePlanet = planetData.IsHomePlanet;                
                this.WasOriginallyHomePlanet = planetData.WasOriginallyHomePlanet;
                this.Wormholes = planetData.Wormholes;
        }

        /// <summary>
        /// A value type carrying one planet's state to the AI side. Its array fields are still
        /// references, so copying the struct does not copy the arrays.
        /// </summary>
        public struct AIPlanetData
        {
                public ZenmevelPoint GalaxyLocationOriginalCenter;
                public string Name;
                public int ControllingPlayer;
                public bool IsObstacle;
                public bool IsOffroad;
                public int[] LinkedPlanets;
                public bool IsCoreAIPlanet;
                public bool IsHomePlanet;
                public bool WasOriginallyHomePlanet;
                public AIPlanetWormhole[] Wormholes;
        }

        /// <summary>
        /// LinkedPlanetID is -1 when the far end is unknown. LinkedPlanet is not filled by either
        /// SendStateToAI or ReadStateAtAI.
        /// </summary>
        public class AIPlanetWormhole
        {
                public ZenmevelPoint LocationCenter;
                public int LinkedPlanetID;
                public AIPlanet LinkedPlanet;
        }

        /// <summary>
        /// Scratch list for ConsiderForNearbyStrengthPropogation, shared by all planets and emptied
        /// before and after each use.
        /// </summary>
        private readonly static List<AIPlanet> tempStatic_ComputeNearbyStrength = new List<AIPlanet>();

        /// <summary>
        /// False whenever no allied AI warp gate reinforces this planet. Otherwise true if slot 1
        /// here shows major weapons or starships*25 + units reaches 50: one starship plus 30 units
        /// gives 55, so true. Failing that, the same tests run on each neighbour, along with
        /// whether the neighbour's controller is not on player 8's team.
        /// </summary>
        public bool IsLikelyToReinforce
        {
                get
                {
                        AIUnitRollup myTeam = TeamUnits[1];
                        if ( myTeam.AlliedAIWarpGatesReinforce.Count <= 0 )
                                return false;

                        if ( myTeam.EnemyToAIMajorWeapons.Count > 0 )
                                return true;

                        //if 2 starships or 50 total units
                        int enemyStrength = ( myTeam.EnemyToAIStarships.Count * 25 ) + myTeam.EnemyUnits.Count;
                        if (enemyStrength >= 50)
                                return true;

                        AIUnitRollup neighborTeam;
                        for ( int i = 0; i < LinkedPlanets.Count; i++ )
                        {
                                AIPlanet linkedPlanet = LinkedPlanets[i];
                                neighborTeam = linkedPlanet.TeamUnits[1];
                                // Neighbours with warp jammers or offroad status are ignored
                                // entirely, even if they hold large forces.
                                if ( neighborTeam.EnemyToAIWarpJammers.Count > 0 )
                                        continue;
                                if ( linkedPlanet.IsOffroad )
                                        continue;
                                if ( !AIPlayer.AreSameTeam( linkedPlanet.ControllingPlayer, 8 ) )
                                        return true; //if controlled by a human
                                if ( neighborTeam.EnemyToAIMajorWeapons.Count > 0 )
                                        return true;

                                //if 2 starships or 50 total units
                                enemyStrength = ( neighborTeam.EnemyToAIStarships.Count * 25 ) + neighborTeam.EnemyUnits.Count;
                                if ( enemyStrength >= 50 )
                                        return true;
                        }

                        return false;
                }
        }

        /// <summary>
        /// Breadth-first search outward from this planet, counting jumps to the nearest planet
        /// whose controller is not on this planet's team. For example, an enemy-held direct
        /// neighbour gives 1. Offroad planets are neither tested nor expanded, so paths through
        /// them are blocked, and an offroad starting planet yields the limit. The limit defaults to
        /// 999 when given zero or less, and it is also the result when no border is found.
        /// </summary>
        public int GetDistanceToBorderOfFriendlyTerritory( int EarlyOutIfDistanceEqualToOrGreaterThanThis )
        {
                tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
                try
                {
                        tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Add( this );
                        //we don't know how large the map is in terms of jumps, so here we just enforce a hard limit
                        int maxDist = EarlyOutIfDistanceEqualToOrGreaterThanThis;
                        if ( maxDist <= 0 )
                                maxDist = 999;
                        int dist = 0;
                        int cursor = 0;
                        // The cursor persists across distances, so each loop processes exactly one
                        // ring of planets and dist equals that ring's jump count.
                        for ( ; dist < maxDist; dist++ )
                        {
                                int endPoint = tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Count;
                                for ( ; cursor < endPoint; cursor++ )
                                {
                                        AIPlanet p = tempPlanetList_GetDistanceToBorderOfFriendlyTerritory[cursor];
                                        if ( p.IsOffroad )
                                                continue; //we skip this one, because players can't launch from it
                                        //they have to share SOME kind of ownership
                                        if ( !AIPlayer.AreSameTeam( this.ControllingPlayer, p.ControllingPlayer ) )
                                                return dist;

                                        //otherwise, just yay, add these for later
                                        foreach ( AIPlanet linked in p.LinkedPlanets )
                                        {
                                                if ( !tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Contains( linked ) )
                                                        tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Add( linked );
                                        }
                                }
                        }
                        
                        tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
                        return dist;
                }
                finally
                {
                        // The finally clause empties the shared list on every exit path, including
                        // the early return from inside the loop.
                        tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
                }
        }

        private readonly static List<AIPlanet> tempPlanetList_GetDistanceToBorderOfFriendlyTerritory = new List<AIPlanet>();

        public FInt GetHumanLocalStrength()
        {
                FInt retVal = this.HumanStaticStrength + this.HumanMobileStrength;
                return retVal;
        }

        /// <summary>
        /// Adds nearby human mobile strength, capped at 100 times the local human strength. With
        /// local 5 and nearby 1000, the cap of 500 is returned. When local strength is 0 the cap is
        /// 0, so nearby strength is ignored.
        /// </summary>
        public FInt GetHumanLocalAndNearbyMobileStrength()
        {
                FInt retVal = this.HumanStaticStrength + this.HumanMobileStrength;

               

                FInt cap = retVal * 100;

                retVal += this.HumanNearbyMobileStrength;

                if ( retVal > cap  )
                        retVal = cap;

                return retVal;
        }
        public FInt GetAILocalStrength()
        {
                FInt retVal = this.AIStaticStrength + this.AIMobileStrength;
                return retVal;
        }

        /// <summary>
        /// Does nothing when the game settings suppress midgame trimming. Otherwise each non-null
        /// team rollup trims itself with the same flag.
        /// </summary>
        public void TrimHeapUsageDuringPlay( bool TrimAggressively )
        {
                if ( Game.Instance.GameSettings.SuppressMidgameMemoryTrimming )
                        return;
                if ( this.TeamUnits != null )
                {
                        for ( int i = 0; i < this.TeamUnits.Length; i++ )
                        {
                                if ( this.TeamUnits[i] != null )
                                        this.TeamUnits[i].TrimHeapUsageDuringPlay( TrimAggressively );
                        }
                }
        }
}
