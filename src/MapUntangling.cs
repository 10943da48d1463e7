/*
 * Lays out the galaxy map by building a graph of planets, their links and pairwise hop counts,
 * then running the diagram's arrange step on a background thread. StartUntanglingMap first stops
 * any earlier run and decides whether to proceed and which layout to target. For Snake maps it
 * first places the chain of planets on an inward spiral. StopUntanglingMap aborts a live run and
 * copies the diagram's current positions back onto the planets through UpdateMapFromDiagram, which
 * scales the node positions into the map area.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using UnityEngine;

public static class MapUntangling
{
    /// <summary>
    /// Shared between the start, stop and arrange steps; it is cleared on every stop, so each start
    /// rebuilds it from the current planets.
    /// </summary>
    private static Diagram mDiagram = new Diagram();

    /// <summary>
    /// Null when no arrange run has been started since the last stop.
    /// </summary>
    private static System.Threading.Thread mapUntanglingThread = null;
    /// <summary>
    /// Only used if we're untangling a display only alternate
    /// </summary>
    public static int AlternateToUntangle = -1;

    /// <summary>
    /// The amount of time the threaded process will wait in-between each iteration.  Increasing this leads to less-optimized layouts, but also allows the UI to respond with lower lag time;
    /// </summary>
    public static int WaitMilliseconds = 20;

    /// <summary>
    /// Tells the game whether the galaxy arranger is still running in some capacity.
    /// </summary>
    public static bool IsUntanglingRunningNow = false;

    public static void StartUntanglingMap( int TargetAlternate )
    {
        // Called before the checks below, so an earlier run ends even when this call returns
        // early.
        StopUntanglingMap();
        // At game start only the non-sim host untangles the real layout (-1); later, only the
        // local player's own alternate layout is untangled.
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
        {
            if ( Game.Instance.IsGameHostNonSim )
                AlternateToUntangle = -1;
            else
                return;
        }
        else
        {
            if (TargetAlternate == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) )
                AlternateToUntangle = TargetAlternate;
            else
                return;
        }

        #region EXP1_Snake
        // The spiral placement runs only for Snake maps, only when that minor faction setting
        // is not positive, and only for the real layout.
        if (Game.Instance.Options.MapStyle == MapStyle.EXP1_Snake && Game.Instance.Options.AIMinorFactions[23] <= 0 && AlternateToUntangle == -1 )
        {
            ZenmevelPoint mapLocationTracker = new ZenmevelPoint();
            mapLocationTracker.X = 120;
            mapLocationTracker.Y = 120;
            ZenmevelRectangle usableMapArea = ZenmevelRectangle.AllZerosInstance;
            usableMapArea.X = 0;
            usableMapArea.Y = 0;
            // Width is 864 and height is 606, since the tracker offset of 120 is added back to
            // every placed point.
            usableMapArea.Width = 984 - mapLocationTracker.X;
            usableMapArea.Height = 726 - mapLocationTracker.Y;


            MersenneTwister r = new MersenneTwister(Game.Instance.MapRandomSeed);
            int spiralStart = r.Next(0, 4);
            switch (spiralStart)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                default:
                    break;
            }


            ZenmevelPoint targetLocation = new ZenmevelPoint();
            targetLocation.X = 0;
            targetLocation.Y = 0;
            // Points step 70 apart along one edge until they pass a bound; they are then clamped
            // to it, the edge count goes up and that bound moves 70 inward, giving a spiral.
            int xCycles = 0, yCycles = 0, increment = 70;

            int firstPlanetInChain = -1;
            int currPlanet = 0;
            // Scans for a non-obstacle, non-offroad planet with at most one non-offroad link to
            // start the chain walk; if none is found, no spiral placement is done.
            while (currPlanet < Game.Instance.planets.Count)
            {
                Planet planet = Game.Instance.planets[currPlanet];
                if (planet.IsObstacle || planet.IsOffroad)
                    { currPlanet++; continue; }

                // A planet with at most one non-offroad link is taken as the end of the chain, and
                // the walk starts from there.
                if (CountChainLinks(planet) <= 1)
                {
                    firstPlanetInChain = currPlanet;
                    break;
                }

                currPlanet++;
            }

            Planet currentPlanet = firstPlanetInChain >= 0 ? Game.Instance.planets[firstPlanetInChain] : null;
            Planet previousPlanet = null;

            while (currentPlanet != null)
            {
                // The planet is placed at the current target before the target advances, so the
                // first planet lands at (120,120).
                ZenmevelPoint galaxyLocation = mapLocationTracker;
                galaxyLocation.X += targetLocation.X;
                galaxyLocation.Y += targetLocation.Y;

                currentPlanet.GalaxyLocationOriginalCenter = galaxyLocation;


                // Edges alternate between X and Y moves, so the order is right, down, left, up.
                // For example, X steps 0, 70, … 840, then 910 is clamped to 864, xCycles becomes 1
                // and the top bound moves to 70.
                if (yCycles >= xCycles)
                {
                    if (xCycles % 2 == 0)
                    {
                        targetLocation.X += increment;
                        if (targetLocation.X > usableMapArea.Width)
                        {
                            targetLocation.X = usableMapArea.Width;
                            xCycles++;
                            usableMapArea.Y += increment;
                        }
                    }
                    else
                    {
                        targetLocation.X -= increment;
                        if (targetLocation.X < usableMapArea.X)
                        {
                            targetLocation.X = usableMapArea.X;
                            xCycles++;
                            usableMapArea.Height -= increment;
                        }
                    }
                }
                else
                {
                    if (yCycles % 2 == 0)
                    {
                        targetLocation.Y += increment;
                        if (targetLocation.Y > usableMapArea.Height)
                        {
                            targetLocation.Y = usableMapArea.Height;
                            yCycles++;
                            usableMapArea.Width -= increment;
                        }
                    }
                    else
                    {
                        targetLocation.Y -= increment;
                        if (targetLocation.Y < usableMapArea.Y)
                        {
                            targetLocation.Y = usableMapArea.Y;
                            yCycles++;
                            usableMapArea.X += increment;
                        }
                    }
                }

                Planet nextPlanet = null;
                // Offroad links are set 20 units right and down of the current planet. The next
                // planet is the last non-offroad link that is not the one just left.
                for (int i = 0; i < currentPlanet.LinkedPlanets.Count; i++)
                {
                    Planet link = currentPlanet.LinkedPlanets[i];
                    if (link.IsOffroad)
                    {
                        link.GalaxyLocationOriginalCenter = currentPlanet.GalaxyLocationOriginalCenter;
                        link.GalaxyLocationOriginalCenter.X += 20;
                        link.GalaxyLocationOriginalCenter.Y += 20;
                    }
                    else
                    {
                        if (link == previousPlanet) continue;
                        nextPlanet = link;
                    }
                }

                // The walk ends when no such link is left.
                if (nextPlanet == null) break;
                previousPlanet = currentPlanet;
                currentPlanet = nextPlanet;
            }
        }
        #endregion

        // One node is built per non-obstacle planet, reusing any node already in the diagram.
        // Linked planets with no node yet get a new node as a child.
        int j = 0;
        while ( j < Game.Instance.planets.Count )
        {
            Planet planet = Game.Instance.planets[j];
            if ( planet.IsObstacle)
                { j++; continue; }

            Node node = mDiagram.GetNodeForPlanet( planet );
            if ( node == null )
            {
                node = new Node( planet );
                mDiagram.AddNode(node);
            }


            for ( int i = 0; i < planet.LinkedPlanets.Count; i++ )
            {
                Planet child = planet.LinkedPlanets[i];
                Node childNode = mDiagram.GetNodeForPlanet( child );
                if ( childNode == null )
                    childNode = new Node( child );
                node.AddChild( childNode );
            }

            j++;
        }


        // For each node, distances are computed from its planet, and each planet's
        // DistanceFromFirstPlanet is recorded as the hop count in both nodes' tables. This takes
        // one distance pass per node and N² stores.
        for ( int k = 0; k < mDiagram.Nodes.Count; k++ )
        {
            Node n = mDiagram.Nodes[k];
            Planet p = Game.Instance.planets[n.PlanetID];
            MapGenerator.FindDistancesFromFirstPlanet( p );
            for ( int k2 = 0; k2 < mDiagram.Nodes.Count; k2++ )
            {
                Node n2 = mDiagram.Nodes[k2];
                Planet p2 = Game.Instance.planets[n2.PlanetID];
                n.hopCountByOtherPlanetID[n2.PlanetID] = p2.DistanceFromFirstPlanet;
                n2.hopCountByOtherPlanetID[n.PlanetID] = p2.DistanceFromFirstPlanet;
            }
        }

        // The flag is set before the thread starts; only StopUntanglingMap clears it.
        IsUntanglingRunningNow = true;
        mapUntanglingThread = new System.Threading.Thread( mDiagram.Arrange );
        mapUntanglingThread.Start();
    }

    /// <summary>
    /// Counts only non-offroad links, so offroad side links do not stop a planet from being a chain
    /// end.
    /// </summary>
    private static int CountChainLinks( Planet planet )
    {
        int count = 0;
        for ( int i = 0; i < planet.LinkedPlanets.Count; i++ )
            if ( !planet.LinkedPlanets[i].IsOffroad )
                count++;
        return count;
    }

    public static void StopUntanglingMap()
    {
        if ( mapUntanglingThread != null )
        {
            if ( mapUntanglingThread.IsAlive )
            {
                // Only a live run is aborted and has its partial layout written to the planets. A
                // finished run's layout is not written here.
                mapUntanglingThread.Abort();
                UpdateMapFromDiagram( mDiagram );
            }
            mapUntanglingThread = null;
        }
        mDiagram.Clear();
        IsUntanglingRunningNow = false;
    }


    public static void UpdateMapFromDiagram( Diagram mDiagram )
    {
        // Builds the bounding box of all node positions, using a 1x1 rectangle per node.
        ZenmevelRectangle wholeDiagramBounds = ZenmevelRectangle.AllZerosInstance;
        for ( int k = 0; k < mDiagram.Nodes.Count; k++ )
        {
            Node n = mDiagram.Nodes[k];
            ZenmevelRectangle circle = ZenmevelRectangle.Create( n.Location.X, n.Location.Y, 1, 1 );
            if ( k == 0 )
                wholeDiagramBounds = circle;
            else
                wholeDiagramBounds = wholeDiagramBounds.GetUnionWith( circle );
        }


        //Resize
        ZenmevelRectangle usableMapArea = ZenmevelRectangle.AllZerosInstance;
        usableMapArea.X = 60;
        usableMapArea.Y = 60;
        // The target area spans 864 by 606 and starts at 60,60.
        usableMapArea.Width = 984 - usableMapArea.X * 2;
        usableMapArea.Height = 726 - usableMapArea.Y * 2;

        int diagramBoundsUpperLeftX = wholeDiagramBounds.X - usableMapArea.X;
        int diagramBoundsUpperLeftY = wholeDiagramBounds.Y - usableMapArea.Y;

        // Each ratio is diagram units per map unit. For example, a diagram 1728 wide gives 2.0 in
        // X.
        float ratioToMapX = (float)wholeDiagramBounds.Width / (float)usableMapArea.Width;
        float ratioToMapY = (float)wholeDiagramBounds.Height / (float)usableMapArea.Height;
        // If either ratio is not positive, such as when there are no nodes, no planet is moved.
        if ( ratioToMapX > 0 && ratioToMapY > 0 )
        {
            for ( int k = 0; k < mDiagram.Nodes.Count; k++ )
            {
                Node n = mDiagram.Nodes[k];
                ZenmevelPoint goodLocation_NotInDiagramCoordinates;

                Planet p = Game.Instance.planets[n.PlanetID];

                // The formula works out to 40 + round((x − boundsX + 60) / ratio). With a ratio of
                // 2.0, the leftmost node lands at 40 + 30 = 70.
                goodLocation_NotInDiagramCoordinates.X = 40 + Mathf.RoundToInt( ( n.Location.X / ratioToMapX ) - ( diagramBoundsUpperLeftX / ratioToMapX ) );
                goodLocation_NotInDiagramCoordinates.Y = 40 + Mathf.RoundToInt( ( n.Location.Y / ratioToMapY ) - ( diagramBoundsUpperLeftY / ratioToMapY ) );

                // The real layout (-1) writes the original center and every alternate slot. An
                // alternate run writes only its own slot.
                if ( AlternateToUntangle == -1 )
                {
                    //no changes allowed past this point
                    p.GalaxyLocationOriginalCenter = goodLocation_NotInDiagramCoordinates;
                    for ( int i = 0; i < p.DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i++ )
                        p.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] = goodLocation_NotInDiagramCoordinates;
                }
                else
                    p.DisplayOnly_AlternateGalaxyLayoutLocationCenters[AlternateToUntangle] = goodLocation_NotInDiagramCoordinates;
            }
        }
    }
}
