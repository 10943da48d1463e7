using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a node in the graph.
/// </summary>
public class Node  
{
	#region Fields

	private Diagram mDiagram;
    private ZenmevelPoint mLocation;
	private List<Node> mConnections;
    public int PlanetID;

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the location of the node.
	/// </summary>
    public ZenmevelPoint Location
	{
		get { return mLocation; }
		set { mLocation = value; }
	}

	/// <summary>
	/// Gets the connections this node has.
	/// </summary>
	public IList<Node> Connections
	{
		get { return mConnections.AsReadOnly(); }
	}

	/// <summary>
	/// Gets or sets the diagram that contains this node.
	/// </summary>
	public Diagram Diagram
	{
		get { return mDiagram; }
		set 
		{
            // Setting the same diagram again returns at once, which stops the Diagram and AddNode
            // calls from recursing into each other forever.
            if (mDiagram == value)
                return;
			else if(mDiagram != null)
            	throw new Exception("Removing a node from a diagram is not supported");

			mDiagram = value;

			if(mDiagram != null)
				mDiagram.AddNode(this);
		}
	}

	/// <summary>
	/// Gets or sets the X location of the node.
	/// </summary>
	public int X
	{
		get { return mLocation.X; }
		// Setting X or Y writes into the stored point, so it updates the location in place only if
		// ZenmevelPoint is a struct.
		set { mLocation.X = value; }
	}

	/// <summary>
	/// Gets or sets the Y location of the node.
	/// </summary>
	public int Y
	{
		get { return mLocation.Y; }
		set { mLocation.Y = value; }
	}

	#endregion

	#region Methods
    /// <summary>
    /// Indexed by the other node's PlanetID in CalcRepulsionForce; it must be filled in before
    /// Arrange runs.
    /// </summary>
    public ZenmevelSparseLookup<int, int> hopCountByOtherPlanetID = ZenmevelSparseLookup<int, int>.Create();

	/// <summary>
	/// Initializes a new instance of the <see cref="Node"/> class.
	/// </summary>
	public Node()
	{
		mLocation = ZenmevelPoint.ZeroZeroInstance; 
		mDiagram = null;
		mConnections = new List<Node>();
	}

	/// <summary>
	/// Adds a child to this node.
	/// </summary>
	/// <param name="child">The child to add.</param>
	/// <returns><c>true</c> if the child was added, otherwise <c>false</c>.</returns>
	public bool AddChild(Node child)
	{
		if(child == null)
			throw new ArgumentNullException("child");

		// Self-links and duplicate links are rejected. If this node already has a diagram, the
		// child joins it too.
		if(child != this && !mConnections.Contains(child))
		{
			child.Diagram = this.Diagram;
			mConnections.Add(child);
			return true;
		}
		else
            return false;
	}

	/// <summary>
	/// Adds a parent to this node.
	/// </summary>
	/// <param name="parent">The parent to add.</param>
	/// <returns><c>true</c> if the parent was added, otherwise <c>false</c>.</returns>
	public bool AddParent(Node parent)
	{
		if(parent == null)
			throw new ArgumentNullException("parent");

		return parent.AddChild(this);
	}

	/// <summary>
	/// Disconnects this node from the specified node.
	/// </summary>
	/// <param name="other">The node to disconnect from.</param>
	/// <returns><c>true</c> if this node and the other node was disconnected, otherwise
	/// <c>false</c>.</returns>
	public bool Disconnect(Node other)
	{
        bool result1 = mConnections.Remove(other);
        // The link is removed in both directions, because either node may hold it. This throws if
        // other is null.
        bool result2 = other.mConnections.Remove(this);

		return result1 ? true : result2 ? true : false;
	}
	#endregion

    public ZenmevelSize Size
    {
        get
        {
            return ZenmevelSize.Create(8, 8);
        }
    }

#region fake nodes untangle

    public Node(Planet Planet)
        : this()
    {
        PlanetID = Planet.PlanetNumber;
        ZenmevelPoint GalaxyLocation;
        // An index of -1 selects the original galaxy layout; any other value picks an alternate
        // layout, which must exist for this planet.
        if (MapUntangling.AlternateToUntangle == -1)
            GalaxyLocation = Planet.GalaxyLocationOriginalCenter;
        else
            GalaxyLocation = Planet.DisplayOnly_AlternateGalaxyLayoutLocationCenters[MapUntangling.AlternateToUntangle];
        this.Location = ZenmevelPoint.Create(GalaxyLocation.X, GalaxyLocation.Y);
    }

#endregion
}
