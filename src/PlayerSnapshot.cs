/*
 * Holds one player's counters at a given game second and converts them to and from a '%'-separated
 * string of integers. WritePercentStringToStringBuilder writes 22 slots in a fixed order, and
 * ReadPercentString reads the same slot positions back, so the two must change together.
 */
using System;

public class PlayerSnapshot
{
    public int GameSecond = 0;
    public int MetalPerSecond = 0;
    public int KnowledgePerSecond = 0;
    public int StoredMetal = 0;
    public int StoredKnowledge = 0;
    public int NetEnergy = 0;
    public int NumberTechnologies = 0;
    public int Score = 0;
    public int PlanetsHeld = 0;
    public int TotalShips = 0;
    public int MarkIShips = 0;
    public int MarkIIShips = 0;
    public int MarkIIIShips = 0;
    public int MarkIVShips = 0;
    public int MarkVShips = 0;
    public int TotalShipsBuilt = 0;
    public int TotalShipsKilled = 0;
    public int TotalShipsLost = 0;
    public int AIProgress = 0;
    public int TotalExploredPlanets = 0;
    public int NewShipsBuilt = 0;
    public int NewShipsKilled = 0;
    public int NewShipsLost = 0;

    /// <summary>
    /// Game time in hours; for example, GameSecond 5400 gives 1.5.
    /// </summary>
    public double PartialHour
    {
        get { return GameSecond / 3600.0; }
    }

    public PlayerSnapshot()
    {

    }

    /// <summary>
    /// MetalPerSecond goes in slot 0, and slots 1 and 4 get a constant 0 that only holds their
    /// positions, since the reader skips tokens 1 and 4. The three New* counters are not written.
    /// </summary>
    public void WritePercentStringToStringBuilder( System.Text.StringBuilder Builder )
    {
        Builder.Append( this.MetalPerSecond ).Append( '%' );
        Builder.Append( 0 ).Append( '%' );
        Builder.Append( this.KnowledgePerSecond ).Append( '%' );
        Builder.Append( this.StoredMetal ).Append( '%' );
        Builder.Append( 0 ).Append( '%' );
        Builder.Append( this.StoredKnowledge ).Append( '%' );
        Builder.Append( this.NetEnergy ).Append( '%' );
        Builder.Append( this.TotalShips ).Append( '%' );
        Builder.Append( this.MarkIShips ).Append( '%' );
        Builder.Append( this.MarkIIShips ).Append( '%' );
        Builder.Append( this.MarkIIIShips ).Append( '%' );
        Builder.Append( this.MarkIVShips ).Append( '%' );
        Builder.Append( this.TotalShipsBuilt ).Append( '%' );
        Builder.Append( this.TotalShipsKilled ).Append( '%' );
        Builder.Append( this.TotalShipsLost ).Append( '%' );
        Builder.Append( this.GameSecond ).Append( '%' );
        Builder.Append( this.NumberTechnologies ).Append( '%' );
        Builder.Append( this.Score ).Append( '%' );
        Builder.Append( this.PlanetsHeld ).Append( '%' );
        Builder.Append( this.MarkVShips ).Append( '%' );
        Builder.Append( this.AIProgress ).Append( '%' );
        // No '%' follows the last value, so splitting the result yields exactly 22 tokens.
        Builder.Append( this.TotalExploredPlanets );
    }

    public static PlayerSnapshot ReadPercentString( string PercentString )
    {
        // An empty string means no snapshot and yields null rather than an all-zero one.
        if ( PercentString == "" )
            return null;

        // Each token is read only if present, so a shorter string fills the leading fields and
        // leaves the rest, and the New* counters, at 0. A non-numeric token makes Convert.ToInt32
        // throw FormatException.
        string[] tokens = PercentString.Split( '%' );

        PlayerSnapshot snap = new PlayerSnapshot();
        if ( tokens.Length > 0 )
            snap.MetalPerSecond = Convert.ToInt32( tokens[0] );
        // Tokens 1 and 4 hold the placeholder zeros and are skipped.
        if ( tokens.Length > 2 )
            snap.KnowledgePerSecond = Convert.ToInt32( tokens[2] );
        if ( tokens.Length > 3 )
            snap.StoredMetal = Convert.ToInt32( tokens[3] );
        if ( tokens.Length > 5 )
            snap.StoredKnowledge = Convert.ToInt32( tokens[5] );
        if ( tokens.Length > 6 )
            snap.NetEnergy = Convert.ToInt32( tokens[6] );
        if ( tokens.Length > 7 )
            snap.TotalShips = Convert.ToInt32( tokens[7] );
        if ( tokens.Length > 8 )
            snap.MarkIShips = Convert.ToInt32( tokens[8] );
        if ( tokens.Length > 9 )
            snap.MarkIIShips = Convert.ToInt32( tokens[9] );
        if ( tokens.Length > 10 )
            snap.MarkIIIShips = Convert.ToInt32( tokens[10] );
        if ( tokens.Length > 11 )
            snap.MarkIVShips = Convert.ToInt32( tokens[11] );
        if ( tokens.Length > 12 )
            snap.TotalShipsBuilt = Convert.ToInt32( tokens[12] );
        if ( tokens.Length > 13 )
            snap.TotalShipsKilled = Convert.ToInt32( tokens[13] );
        if ( tokens.Length > 14 )
            snap.TotalShipsLost = Convert.ToInt32( tokens[14] );
        if ( tokens.Length > 15 )
            snap.GameSecond = Convert.ToInt32( tokens[15] );
        if ( tokens.Length > 16 )
            snap.NumberTechnologies = Convert.ToInt32( tokens[16] );
        if ( tokens.Length > 17 )
            snap.Score = Convert.ToInt32( tokens[17] );
        if ( tokens.Length > 18 )
            snap.PlanetsHeld = Convert.ToInt32( tokens[18] );
        if ( tokens.Length > 19 )
            snap.MarkVShips = Convert.ToInt32( tokens[19] );
        if ( tokens.Length > 20 )
            snap.AIProgress = Convert.ToInt32( tokens[20] );
        if ( tokens.Length > 21 )
            snap.TotalExploredPlanets = Convert.ToInt32( tokens[21] );
        return snap;
    }
}
