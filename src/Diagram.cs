using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This layout implementation uses Force-Directed Graph Drawing Algorithms.  
/// the algorithms are described at:
/// http://en.wikipedia.org/wiki/Graph_drawing
/// </summary>
public class Diagram  {
	#region Fields

	private const double ATTRACTION_CONSTANT = 0.1;
	private const double REPULSION_CONSTANT = 10000;
    private const double CENTER_OF_MAP_ATTRACTION_CONSTANT = 0.05;

	private const double DEFAULT_DAMPING = 0.5;
	private const int DEFAULT_SPRING_LENGTH = 100;
	private const int DEFAULT_MAX_ITERATIONS = 500;

	private List<Node> mNodes;

	#endregion

	/// <summary>
	/// Gets the nodes in the diagram.
	/// </summary>
	public IList<Node> Nodes
	{
		get { return mNodes.AsReadOnly(); }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Diagram"/> class.
	/// </summary>
	public Diagram()
	{
        mNodes = new List<Node>();
	}

	/// <summary>
	/// Adds the node to the diagram.
	/// </summary>
	/// <param name="node">The node to add.</param>
	/// <returns><c>true</c> if the node was added, otherwise <c>false</c>.</returns>
	public bool AddNode(Node node)
	{
		if(node == null)
			throw new ArgumentNullException("node");

		if(!mNodes.Contains(node))
		{
			mNodes.Add(node);
			node.Diagram = this;

			foreach(Node n in node.Connections)
				AddNode(n);

			return true;
		}
		else
			return false;
	}

	/// <summary>
	/// Arranges the nodes in the diagram using the default parameters.
	/// </summary>
	public void Arrange()
	{
		Arrange(DEFAULT_DAMPING, DEFAULT_SPRING_LENGTH, DEFAULT_MAX_ITERATIONS, true);
	}

    public void Arrange(bool deterministic)
    {
        Arrange(DEFAULT_DAMPING, DEFAULT_SPRING_LENGTH, DEFAULT_MAX_ITERATIONS, deterministic);
    }

	/// <summary>
	/// Arranges the nodes in the diagram.
	/// </summary>
	/// <param name="damping">The damping value to use when moving the nodes around.</param>
	/// <param name="springLength">The spring length between nodes.</param>
	/// <param name="maxIterations">The maximum number of iterations to run the algorithm.</param>
	public void Arrange(double damping, int springLength, int maxIterations, bool deterministic)
	{
        try
        {
            // A fixed seed of 0 makes every deterministic run start from the same random state;
            // the other path seeds from the non-simulation generator, so it cannot disturb
            // simulation randomness.
            MersenneTwister mt = deterministic ? new MersenneTwister(0) : new MersenneTwister(Configuration.NonSimRandom.Next());
            // setup initial node information
            NodeLayoutInfo[] nodes = new NodeLayoutInfo[mNodes.Count];

            for (int i = 0; i < mNodes.Count; i++)
            {
                nodes[i] = new NodeLayoutInfo(mNodes[i], new Vector(), ZenmevelPoint.ZeroZeroInstance);
            }

            // the main algorithm
            int iterations = 0;
            int tooSmall = 0;

            // The map view is pushed once before the first step and again after each step, pausing
            // between pushes so each step can be seen on screen.
            MapUntangling.UpdateMapFromDiagram(this);
            System.Threading.Thread.Sleep(MapUntangling.WaitMilliseconds);
            do
            {
                // Despite its name, this adds up every node's movement in the step rather than
                // keeping the largest single movement.
                double maxChanged = 0;

                // calc repulsive/attractive forces between nodes and spring forces between adjacent nodes
                for (int i = 0; i < nodes.Length; i++)
                {
                    NodeLayoutInfo nodeInfo = nodes[i];
                    Vector resultantForce = new Vector(0, 0);

                    // calc force from other nodes
                    foreach (Node node in mNodes)
                    {
                        if (node != nodeInfo.Node)
                            resultantForce += CalcRepulsionForce(nodeInfo.Node, node);
                    }

                    // calc force to all children
                    foreach (Node child in nodeInfo.Node.Connections)
                    {
                        resultantForce += CalcAttractionForce(nodeInfo.Node, child, springLength);
                    }

                    // incorporate input from all parents
                    foreach (Node node in mNodes)
                    {
                        if (node.Connections.Contains(nodeInfo.Node))
                            resultantForce += CalcAttractionForce(nodeInfo.Node, node, springLength);
                    }

                    // finally, update the velocity
                    nodeInfo.Velocity = (nodeInfo.Velocity + resultantForce) * damping;

                    // make temp calc easier
                    Vector currentForce = new Vector(
                        Diagram.CalcDistance(ZenmevelPoint.ZeroZeroInstance, nodeInfo.Node.Location), 
                        GetBearingAngle(ZenmevelPoint.ZeroZeroInstance, nodeInfo.Node.Location));

                    nodeInfo.NextPosition = (currentForce + nodeInfo.Velocity).ToZenmevelPoint();
                }

                // update node locations
                for (int i = 0; i < nodes.Length; i++)
                {
                    NodeLayoutInfo nodeInfo = nodes[i];

                    maxChanged += CalcDistance(nodeInfo.Node.Location, nodeInfo.NextPosition);

                    nodeInfo.Node.Location = nodeInfo.NextPosition;
                }
                MapUntangling.UpdateMapFromDiagram(this);
                System.Threading.Thread.Sleep(MapUntangling.WaitMilliseconds);
                iterations++;

                // A step counts as settled when the total movement is under 10 units; settled
                // steps are counted over the whole run, not only in a row.
                if (maxChanged < 10)
                    tooSmall++;

                // break early if things are good
                if (tooSmall > 15)
                {
                    break;
                }

                // or if we're taking too long
                if (iterations > maxIterations)
                {
                    break;
                }
            } while (true);
        } catch { }
    }

	/// <summary>
	/// Calculates the attractive force between two nodes.
	/// </summary>
	/// <param name="x">The first node.</param>
	/// <param name="y">The second node.</param>
	/// <param name="springLength">The desired spring length.</param>
	/// <returns>The attractive force.</returns>
	private Vector CalcAttractionForce(Node x, Node y, double springLength)
	{
		// The distance is clamped to at least 1. Nodes closer than springLength feel no pull, so
		// springs only pull and never push.
		int distance = Math.Max(CalcDistance(x.Location, y.Location), 1);
		double magnitude = ATTRACTION_CONSTANT * Math.Max(distance - springLength, 0);
		double direction = GetBearingAngle(x.Location, y.Location);

        return new Vector(magnitude, direction);
	}

    private Vector CalcCenterPointAttractionForce(Node x, ZenmevelPoint CenterPoint, double springLength)
    {
        // This works like a spring toward a single point, using the weaker center constant.
        int distance = Math.Max(Diagram.CalcDistance(x.Location, CenterPoint), 1);
        double magnitude = CENTER_OF_MAP_ATTRACTION_CONSTANT * Math.Max(distance - springLength, 0);
        double direction = GetBearingAngle(x.Location, CenterPoint);

        return new Vector(magnitude, direction);
    }


    public static int CalcDistance(ZenmevelPoint a, ZenmevelPoint b)
    {
        double xDiff = a.X - b.X;
        double yDiff = a.Y - b.Y;
        // The result is truncated to an int, so a 3.9-unit gap counts as 3.
        return (int)Math.Sqrt( Math.Pow(xDiff, 2) + Math.Pow(yDiff, 2) );
    }


	/// <summary>
	/// Calculates the repulsive force between two nodes.
	/// </summary>
	/// <param name="x">The first node.</param>
	/// <param name="y">The second node.</param>
	/// <returns>The repulsive force.</returns>
	private Vector CalcRepulsionForce(Node x, Node y)
	{
		// Clamping the distance to 1 keeps the division below finite when two nodes share a
		// location.
		int distance = Math.Max(CalcDistance(x.Location, y.Location), 1);
        double forceMultiplier = 1;
        // The indexer must hold an entry for every other planet. Each hop past the first adds 0.5,
        // capped at 2.5: one hop gives 1, three hops give 2, and five or more give 2.5.
        for (int hopCount = 1; hopCount < x.hopCountByOtherPlanetID[y.PlanetID]; hopCount++)
        {
            if (hopCount >= 4)
                break;
            forceMultiplier += 0.5;
        }
        double repulsionForce = REPULSION_CONSTANT * forceMultiplier;
		// The magnitude is negative, and the Vector constructor flips a negative magnitude by 180
		// degrees, so this pushes away from y.
		double magnitude = -(repulsionForce / Math.Pow(distance, 2));
		double direction = GetBearingAngle(x.Location, y.Location);

        return new Vector(magnitude, direction);
	}

	/// <summary>
	/// Removes all nodes from the diagram.
	/// </summary>
	public void Clear()
	{
		mNodes.Clear();
	}

	/// <summary>
	/// Determines whether the diagram contains the specified node.
	/// </summary>
	/// <param name="node">The node to test for.</param>
	/// <returns><c>true</c> if the diagram contains the node, otherwise <c>false</c>.</returns>
	public bool ContainsNode(Node node)
	{
		return mNodes.Contains(node);
	}

	/// <summary>
	/// Calculates the bearing angle from one point to another.
	/// </summary>
	/// <param name="start">The starting point.</param>
	/// <param name="end">The ending point.</param>
	/// <returns>The bearing angle in degrees.</returns>
	private double GetBearingAngle(ZenmevelPoint start, ZenmevelPoint end)
	{
		// first, calculate the distance vector
		ZenmevelPoint distance = ZenmevelPoint.Create(start.X + (end.X - start.X) / 2, start.Y + (end.Y - start.Y) / 2);
		double xDiff = distance.X - start.X;
		double yDiff = distance.Y - start.Y;

        // Zero differences are nudged to 0.001 so the divisions below never divide by zero.
        if (xDiff == 0)
            xDiff = 0.001;
        if (yDiff == 0)
            yDiff = 0.001;

		// then calculate the angle
		double bearingAngle;

		if (Math.Abs(xDiff) > Math.Abs(yDiff)) // use X as the 0 degree index
		{
			// The angle comes from Tanh rather than Atan, so it is exact only near zero and never
			// goes past about 57 degrees before the quadrant shift.
			bearingAngle = Math.Tanh(yDiff / xDiff) * (180 / Math.PI);
			if ((xDiff < 0 && yDiff > 0) || (xDiff < 0 && yDiff < 0))
				bearingAngle += 180;
		}
		else // use Y as the 0 degree index
		{
			bearingAngle = Math.Tanh(xDiff / yDiff) * (180 / Math.PI);
			if ((yDiff < 0 && xDiff > 0) || (yDiff < 0 && xDiff < 0))
				bearingAngle += 180;
			bearingAngle = 180 - (bearingAngle + 90);
		}

		return bearingAngle;
    }

	/// <summary>
	/// This function returns the boundary rectangle for the diagram.
	/// </summary>
	/// <returns>The diagram bounds.</returns>
	private ZenmevelRectangle GetDiagramBounds()
	{
		// With no nodes, these starting values pass straight through to the rectangle unchanged.
		int minX = int.MaxValue;
		int minY = int.MaxValue;

		int maxX = int.MinValue;
		int maxY = int.MinValue;

		// get min and max values for x and y
		foreach(Node node in mNodes)
		{
			if(node.X < minX)
				minX = node.X;

			if(node.X > maxX)
				maxX = node.X;

			if(node.Y < minY)
				minY = node.Y;

			if(node.Y > maxY)
				maxY = node.Y;
		}

		return ZenmevelRectangle.Create(minX, minY, maxX - minX, maxY - minY);
	}

    /// <summary>
    /// A utility function that scales a point by the specified amount.
    /// </summary>
    /// <param name="ZenmevelPoint">The original point.</param>
    /// <param name="scale">The amount to scale by.</param>
    /// <returns>The scaled point.</returns>
	private ZenmevelPoint ScaleZenmevelPoint(ZenmevelPoint ZenmevelPoint, double scale)
	{
        return global::ZenmevelPoint.Create((int)(ZenmevelPoint.X * scale), (int)(ZenmevelPoint.Y * scale));
	}

	/// <summary>
	/// This nested class just stores some information about the layout while it's going on.
	/// </summary>
	private class NodeLayoutInfo
	{
		/// <summary>
		/// Holds per-node working state for a single Arrange run; nothing here outlives that call.
		/// </summary>
		public Node Node;
		public Vector Velocity;
		public ZenmevelPoint NextPosition;

		public NodeLayoutInfo(Node node, Vector velocity, ZenmevelPoint nextPosition)
		{
			this.Node = node;
			this.Velocity = velocity;
			this.NextPosition = nextPosition;
		}
	}

    public Node GetNodeForPlanet(Planet planet)
    {
        foreach (Node node in this.Nodes)
        {
            if (node.PlanetID == planet.PlanetNumber)
                return node;
        }
        return null;
    }
}
