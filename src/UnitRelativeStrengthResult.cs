using System;
using System.Text;

/// <summary>
/// The outcome of one simulated fight of the unit relative chart export: how long the attacking
/// type took against the defending type and what it had left. Each export core writes its results
/// to a part file, one result per line.
/// </summary>
public class UnitRelativeStrengthResult
{
    public ForegroundObjectType AttackingType;
    public ForegroundObjectType DefendingType;
    /// <summary>
    /// Game seconds the fight lasted; Game.MAX_RELATIVE_TIME or more means it hit the cap.
    /// </summary>
    public int TimeTaken;
    public int ShipsRemaining;
    /// <summary>
    /// Attacker health left, 0 to 100.
    /// </summary>
    public int HealthPercentRemaining;

    public UnitRelativeStrengthResult( ForegroundObjectType AttackingType, ForegroundObjectType DefendingType, int TimeTaken, int ShipsRemaining, int HealthPercentRemaining )
    {
        this.AttackingType = AttackingType;
        this.DefendingType = DefendingType;
        this.TimeTaken = TimeTaken;
        this.ShipsRemaining = ShipsRemaining;
        this.HealthPercentRemaining = HealthPercentRemaining;
    }

    /// <summary>
    /// Appends one line: "attacker,defender,time,ships,health".
    /// </summary>
    public void CreateStateString( StringBuilder Builder )
    {
        Builder.Append( (int)this.AttackingType ).Append( ',' );
        Builder.Append( (int)this.DefendingType ).Append( ',' );
        Builder.Append( this.TimeTaken ).Append( ',' );
        Builder.Append( this.ShipsRemaining ).Append( ',' );
        Builder.Append( this.HealthPercentRemaining ).Append( '\n' );
    }

    /// <summary>
    /// Null for a blank or short line.
    /// </summary>
    public static UnitRelativeStrengthResult CreateFromStateString( string Line )
    {
        if ( string.IsNullOrEmpty( Line ) )
            return null;
        string[] fields = Line.Trim().Split( new char[] { ',' } );
        if ( fields.Length < 5 )
            return null;
        return new UnitRelativeStrengthResult( (ForegroundObjectType)Convert.ToInt32( fields[0] ), (ForegroundObjectType)Convert.ToInt32( fields[1] ),
            Convert.ToInt32( fields[2] ), Convert.ToInt32( fields[3] ), Convert.ToInt32( fields[4] ) );
    }
}
