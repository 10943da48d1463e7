using System.Collections.Generic;
using Zenmevel.Universal;

/// <summary>
/// Count of ships of one type, created when the first one of that type is found.
/// </summary>
public class ShipCountData
{
    /// the shipType that we count
    public ShipType ShipType;
    /// the name of this ShipType (for non-player to consume)
    public string ShipTypeString;
    /// the count of this ShipType (we know its the same level)
    public int ShipCount;

    /// <summary>
    /// Sets defaults
    /// </summary>
    /// <param name="ShipType">the shipType that we count</param>
    public ShipCountData( ShipType ShipType )
    {
        this.ShipType = ShipType;
        ShipTypeString = ShipTypeData.Dictionary[(int)this.ShipType].Name;
        // Starts at 1 because the instance is built for a ship that has just been found. Callers
        // add to it for each ship after that.
        ShipCount = 1; //we start at 1 since its the first one we found
    }
}

/// <summary>
/// Count of ships at one mark level, created when the first one at that level is found.
/// </summary>
public class ShipLevelCountData
{
    /// the level of this ShipType (We assume only one level is coming, but I'd rather safe than sorry).
    public int ShipLevel;
    /// the name of this ShipLevel (for non-player to consume)
    public string ShipLevelString;
    /// the count of this ShipType (we know its the same level)
    public int ShipCount;

    /// <summary>
    /// Sets defaults
    /// </summary>
    /// <param name="ShipLevel">the ship level that we count</param>
    public ShipLevelCountData( int ShipLevel )
    {
        this.ShipLevel = ShipLevel;
        ShipCount = 1; //we start at 1 since its the first one we found
        // Levels outside 0 to 5 leave ShipLevelString null.
        switch( this.ShipLevel )
        {
            case 0: ShipLevelString = Language.Current.GetValue( "EnemyOther" ); break;
            case 1: ShipLevelString = Language.Current.GetValue( "EnemyMarkI" ); break;
            case 2: ShipLevelString = Language.Current.GetValue( "EnemyMarkII" ); break;
            case 3: ShipLevelString = Language.Current.GetValue( "EnemyMarkIII" ); break;
            case 4: ShipLevelString = Language.Current.GetValue( "EnemyMarkIV" ); break;
            case 5: ShipLevelString = Language.Current.GetValue( "EnemyMarkV" ); break;
        }
    }
}
