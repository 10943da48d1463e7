/*
 * Accumulates one player's game statistics: resource totals, best rates, ship counts per unit
 * type, the first time each tech was logged, and periodic snapshots. Game code calls the Log
 * methods as events happen, and most of them raise both a per-type dictionary entry and a matching
 * total. LogPlayerSnapshot appends a timestamped sample of the live Player.
 * CalculateMilitaryDefensiveEconomicTotals and PrepareSnapshotsForGraph work out further figures
 * from that data when called. GetCommaString and ReadCommaString round-trip most of the data
 * through a fixed-position comma-separated string, but the military, defensive and economic counts
 * and the running fractional values are not written, so after a read the buckets stay zero until
 * recalculated.
 */
using System;
using System.Collections.Generic;

public class PlayerStats
{
    /// <summary>
    /// Kills per loss as a percentage, truncated to an int by IntValue; with no losses it reports
    /// 100 whatever the kill count. Example: 30 killed and 10 lost gives 30/10*100 = 300.
    /// </summary>
    public int KillToLossRatio
    {
        get
        {
            if (TotalShipsLost == 0)
                return 100;

            return ((FInt)TotalShipsKilled / (FInt)TotalShipsLost * 100).IntValue;
        }
    }

    /// <summary>
    /// Share of built ships not lost, as a percent: 50 built and 10 lost gives 40/50*100 = 80. With
    /// nothing built it reports 100. Losses are not limited to built ships, so the result goes
    /// negative when losses exceed builds.
    /// </summary>
    public int PercentSurvivingShips
    {
        get
        {
            if (TotalShipsBuilt == 0)
                return 100;

            return ((FInt)(TotalShipsBuilt - TotalShipsLost) / (FInt)TotalShipsBuilt * 100).IntValue;
        }
    }

    /// <summary>
    /// Sorts the per-type built, killed and lost counts into buckets using the given player's unit
    /// type stats. Zero attack power counts as economic, positive attack power with zero move speed
    /// counts as defensive, and anything else counts as military. Mines, remains and types with a
    /// null entry in p.UnitTypes are left out, so the three buckets can sum to less than the
    /// matching total. Example: a type with AttackPower 40 and MoveSpeed 0 that was built 6 times
    /// adds 6 to DefensiveShipsBuilt.
    /// </summary>
    public void CalculateMilitaryDefensiveEconomicTotals( Player p )
    {
        // Counters are reset first, so a repeat call recomputes them instead of adding to the
        // earlier results; the killed and lost loops below do the same.
        MilitaryShipsBuilt = 0;
        DefensiveShipsBuilt = 0;
        EconomicShipsBuilt = 0;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsBuilt )
        {
            ForegroundUnitType unitType = p.UnitTypes[(int)pair.Key];
            if ( unitType == null )
                continue;
            if ( unitType.Immutable.ShipType == ShipType.Mine || unitType.Immutable.ShipType == ShipType.Remains )
                continue;

            if ( unitType.AttackPower == 0 )
                EconomicShipsBuilt += pair.Value;
            else if ( unitType.AttackPower > 0 && unitType.MoveSpeed == 0 )
                DefensiveShipsBuilt += pair.Value;
            else
                MilitaryShipsBuilt += pair.Value;
        }

        MilitaryShipsKilled = 0;
        DefensiveShipsKilled = 0;
        EconomicShipsKilled = 0;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsKilled )
        {
            // Killed entries are classified with this player's own UnitTypes entry for that type,
            // not the owner's.
            ForegroundUnitType unitType = p.UnitTypes[(int)pair.Key];
            if ( unitType == null )
                continue;
            if ( unitType.Immutable.ShipType == ShipType.Mine || unitType.Immutable.ShipType == ShipType.Remains )
                continue;

            if ( unitType.AttackPower == 0 )
                EconomicShipsKilled += pair.Value;
            else if ( unitType.AttackPower > 0 && unitType.MoveSpeed == 0 )
                DefensiveShipsKilled += pair.Value;
            else
                MilitaryShipsKilled += pair.Value;
        }

        MilitaryShipsLost = 0;
        DefensiveShipsLost = 0;
        EconomicShipsLost = 0;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsLost )
        {
            ForegroundUnitType unitType = p.UnitTypes[(int)pair.Key];
            if ( unitType == null )
                continue;
            if ( unitType.Immutable.ShipType == ShipType.Mine || unitType.Immutable.ShipType == ShipType.Remains )
                continue;

            if ( unitType.AttackPower == 0 )
                EconomicShipsLost += pair.Value;
            else if ( unitType.AttackPower > 0 && unitType.MoveSpeed == 0 )
                DefensiveShipsLost += pair.Value;
            else
                MilitaryShipsLost += pair.Value;
        }
    }

    public long MetalGatheredTotal = 0;
    public long MetalGatheredRunningFractionalRawValue = 0; //no need to sync, used for calculations
    public long MetalSpentTotal = 0;
    public long MetalSpentRunningFractionalRawValue = 0; //no need to sync, used for calculations
    public long KnowledgeGathered = 0;
    public long KnowledgeSpent = 0;

    public int BestMetalRate = 0;
    public int BestKnowledgeRate = 0;

    public int TotalShipsBuilt = 0;
    public int TotalShipsKilled = 0;
    public int TotalShipsLost = 0;
    public int TotalShipsSold = 0;
    public int TotalShipsGiven = 0;
    public int TotalShipsReceived = 0;
    public int TotalShipsReclaimed = 0;

    /// <summary>
    /// Filled only by CalculateMilitaryDefensiveEconomicTotals and never serialized.
    /// </summary>
    public int MilitaryShipsBuilt = 0;
    public int DefensiveShipsBuilt = 0;
    public int EconomicShipsBuilt = 0;
    public int MilitaryShipsKilled = 0;
    public int DefensiveShipsKilled = 0;
    public int EconomicShipsKilled = 0;
    public int MilitaryShipsLost = 0;
    public int DefensiveShipsLost = 0;
    public int EconomicShipsLost = 0;

    /// <summary>
    /// Entries appear only after the first logged event for a type. ShipsKilledBy is keyed by the
    /// killer's type, while ShipsKilled is keyed by the victim's type.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> ShipsBuilt = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ForegroundObjectType, int> ShipsKilled = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ForegroundObjectType, int> ShipsKilledBy = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ForegroundObjectType, int> ShipsLost = new Dictionary<ForegroundObjectType, int>();
    /// <summary>
    /// Game second recorded for each tech on its first LogTechTime call.
    /// </summary>
    public Dictionary<TechType, int> TechTimes = new Dictionary<TechType, int>();
    public List<PlayerSnapshot> snapShots = new List<PlayerSnapshot>();


    /// <summary>
    /// Returns at once while a unit relative chart export is running, so nothing is counted during
    /// that export.
    /// </summary>
    public void LogBuiltShip( ForegroundObjectType ShipType )
    {
        if ( Game.Instance.IsExportingUnitRelativeChart )
            return;

        // The key is seeded with 0 because ++ on a Dictionary indexer throws KeyNotFoundException
        // when the key is absent.
        if ( !ShipsBuilt.ContainsKey( ShipType ) )
            ShipsBuilt[ShipType] = 0;

        ShipsBuilt[ShipType]++;
        TotalShipsBuilt++;
    }

    /// <summary>
    /// Bulk version that adds Quantity to both the type count and the total; a zero quantity still
    /// creates a zero entry for the type.
    /// </summary>
    public void LogBuiltShip( ForegroundObjectType ShipType, int Quantity )
    {
        if ( Game.Instance.IsExportingUnitRelativeChart )
            return;

        if ( !ShipsBuilt.ContainsKey( ShipType ) )
            ShipsBuilt[ShipType] = 0;

        ShipsBuilt[ShipType] += Quantity;
        TotalShipsBuilt += Quantity;
    }


    /// <summary>
    /// The victim type and the total always count the kill, but a KillerType of None leaves
    /// ShipsKilledBy untouched.
    /// </summary>
    public void LogKilledShip( ForegroundObjectType KilledType, ForegroundObjectType KillerType )
    {
        if ( Game.Instance.IsExportingUnitRelativeChart )
            return;

        if ( !ShipsKilled.ContainsKey( KilledType ) )
            ShipsKilled[KilledType] = 0;

        ShipsKilled[KilledType]++;
        TotalShipsKilled++;

        if ( KillerType != ForegroundObjectType.None )
        {
            if ( !ShipsKilledBy.ContainsKey( KillerType ) )
                ShipsKilledBy[KillerType] = 0;

            ShipsKilledBy[KillerType]++;
        }
    }

    public void LogLostShip( ForegroundObjectType ShipType )
    {
        if ( Game.Instance.IsExportingUnitRelativeChart )
            return;

        if ( !ShipsLost.ContainsKey( ShipType ) )
            ShipsLost[ShipType] = 0;

        ShipsLost[ShipType]++;
        TotalShipsLost++;
    }

    /// <summary>
    /// Sold, given, received and reclaimed are plain totals with no per-type breakdown, and they
    /// are counted even during the chart export.
    /// </summary>
    public void LogSoldShip()
    {
        TotalShipsSold++;
    }

    public void LogGivenShip()
    {
        TotalShipsGiven++;
    }


    public void LogReceivedShip()
    {
        TotalShipsReceived++;
    }

    public void LogReclaimedShip()
    {
        TotalShipsReclaimed++;
    }


    /// <summary>
    /// Only the first call for a tech stores a time and later calls are ignored, so the stored
    /// second is the earliest one reported.
    /// </summary>
    public void LogTechTime( TechType Tech )
    {
        if ( TechTimes.ContainsKey( Tech ) )
            return;

        TechTimes[Tech] = Game.Instance.GameSecond;
    }


    /// <summary>
    /// Appends a sample of the player's current economy, fleet, tech count, score and map control,
    /// stamped with the current game second; fixed-point values are truncated by IntValue.
    /// </summary>
    public void LogPlayerSnapshot( Player p )
    {
        PlayerSnapshot snapShot = new PlayerSnapshot();

        snapShot.GameSecond = Game.Instance.GameSecond;
        snapShot.MetalPerSecond = p.MetalInPerEvent.IntValue;
        snapShot.KnowledgePerSecond = p.LastKnowledgePerEvent;
        snapShot.StoredMetal = p.StoredMetal.IntValue;
        snapShot.StoredKnowledge = p.StoredKnowledge;
        snapShot.NetEnergy = p.NetEnergy;

        snapShot.TotalShips = p.AllMyShipCount;
        snapShot.MarkIShips = p.MarkIShipCount;
        snapShot.MarkIIShips = p.MarkIIShipCount;
        snapShot.MarkIIIShips = p.MarkIIIShipCount;
        snapShot.MarkIVShips = p.MarkIVShipCount;
        snapShot.MarkVShips = p.MarkVShipCount;

        snapShot.TotalShipsBuilt = TotalShipsBuilt;
        snapShot.TotalShipsKilled = TotalShipsKilled;
        snapShot.TotalShipsLost = TotalShipsLost;

        snapShot.NumberTechnologies = p.GetUnlockedTechTypesCount();

        snapShot.Score = p.Score;
        snapShot.AIProgress = p.AIProgressionLevelEffective;

        snapShot.PlanetsHeld = 0;
        snapShot.TotalExploredPlanets = 0;
        // PlanetsHeld counts the planets controlled by this player. TotalExploredPlanets counts
        // each planet ever scouted (LastScoutedGameSecond not negative) and each
        // neutral-controlled planet, whether scouted or not.
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.ControllingPlayer == p.Number)
                snapShot.PlanetsHeld++;
            if (planet.LastScoutedGameSecond >= 0 || Player.PlayerToTeam(planet.ControllingPlayer, true) == (int)PlanetTeamType.Neutrals)
                snapShot.TotalExploredPlanets++;
        }
        snapShots.Add( snapShot );
    }

    /// <summary>
    /// Sets the New* fields of each snapshot to the change since the previous one, so it must run
    /// after all snapshots are logged or read and before graphing. Example: built totals of 12 then
    /// 20 give the second snapshot NewShipsBuilt 8. The first snapshot is compared with a freshly
    /// constructed PlayerSnapshot.
    /// </summary>
    public void PrepareSnapshotsForGraph()
    {
        PlayerSnapshot prev = new PlayerSnapshot();
        foreach ( PlayerSnapshot snapShot in this.snapShots )
        {
            snapShot.NewShipsBuilt = snapShot.TotalShipsBuilt - prev.TotalShipsBuilt;
            snapShot.NewShipsKilled = snapShot.TotalShipsKilled - prev.TotalShipsKilled;
            snapShot.NewShipsLost = snapShot.TotalShipsLost - prev.TotalShipsLost;
            prev = snapShot;
        }
    }

    /// <summary>
    /// Writes 22 comma-separated fields at the fixed indices ReadCommaString uses: 0-8 resources,
    /// 9-14 ship totals, 15-17 the built, killed and lost maps, 18 reclaimed, 19 tech times, 20 the
    /// killed-by map and 21 snapshots.
    /// </summary>
    public System.Text.StringBuilder GetCommaString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append( MetalGatheredTotal ).Append( ',' );//0
        // Fields 1, 4 and 7 are always zero and are skipped on read; they hold the later fields at
        // their indices.
        builder.Append( (long)0 ).Append( ',' );
        builder.Append( KnowledgeGathered ).Append( ',' );//2
        builder.Append( BestMetalRate ).Append( ',' );
        builder.Append( (long)0 ).Append( ',' );
        builder.Append( BestKnowledgeRate ).Append( ',' );//5
        builder.Append( MetalSpentTotal ).Append( ',' );
        builder.Append( (long)0 ).Append( ',' );
        builder.Append( KnowledgeSpent ).Append( ',' );//8

        builder.Append( TotalShipsBuilt ).Append( ',' );//9
        builder.Append( TotalShipsKilled ).Append( ',' );//10
        builder.Append( TotalShipsLost ).Append( ',' );//11
        builder.Append( TotalShipsSold ).Append( ',' );//12
        builder.Append( TotalShipsGiven ).Append( ',' );//13
        builder.Append( TotalShipsReceived ).Append( ',' );//14

        // Each map is written as key^value entries joined by '@', and the flag puts '@' only
        // between entries. Example: ShipsBuilt {3:5, 7:2} becomes 3^5@7^2 in dictionary
        // enumeration order. An empty map leaves an empty field between two commas.
        bool needSep = true;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsBuilt )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            builder.Append( (int)pair.Key ).Append( '^' ).Append( pair.Value );
        }
        builder.Append( ',' );
        needSep = true;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsKilled )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            builder.Append( (int)pair.Key ).Append( '^' ).Append( pair.Value );
        }
        builder.Append( ',' );
        needSep = true;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsLost )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            builder.Append( (int)pair.Key ).Append( '^' ).Append( pair.Value );
        }
        builder.Append( ',' );
        builder.Append( TotalShipsReclaimed ).Append( ',' );
        needSep = true;
        foreach ( KeyValuePair<TechType, int> pair in TechTimes )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            builder.Append( (int)pair.Key ).Append( '^' ).Append( pair.Value );
        }

        builder.Append( ',' );
        needSep = true;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in ShipsKilledBy )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            builder.Append( (int)pair.Key ).Append( '^' ).Append( pair.Value );
        }

        builder.Append( ',' );
        needSep = true;
        // Snapshots come last and are joined by '@', so a snapshot's own text must contain neither
        // ',' nor '@' or ReadCommaString splits it wrongly.
        foreach ( PlayerSnapshot snapShot in this.snapShots )
        {
            if ( needSep )
                needSep = false;
            else
                builder.Append( '@' );

            snapShot.WritePercentStringToStringBuilder( builder );
        }

        return builder;
    }

    /// <summary>
    /// Rebuilds stats from GetCommaString output and returns null for an empty string. Fields 0-18
    /// must be present and numeric or Convert throws. Fields 19-21 are read only when the string
    /// has them, and the matching collections stay empty otherwise.
    /// </summary>
    public static PlayerStats ReadCommaString( string CommaString )
    {
        if ( CommaString == "" )
            return null;

        string[] parts = CommaString.Split( new char[] { ',' } );
        PlayerStats toReturn = new PlayerStats();

        toReturn.MetalGatheredTotal = Convert.ToInt64( parts[0] );
        toReturn.KnowledgeGathered = Convert.ToInt64( parts[2] );
        toReturn.BestMetalRate = Convert.ToInt32( parts[3] );
        toReturn.BestKnowledgeRate = Convert.ToInt32( parts[5] );
        toReturn.MetalSpentTotal = Convert.ToInt64( parts[6] );
        toReturn.KnowledgeSpent = Convert.ToInt64( parts[8] );

        toReturn.TotalShipsBuilt = Convert.ToInt32( parts[9] );
        toReturn.TotalShipsKilled = Convert.ToInt32( parts[10] );
        toReturn.TotalShipsLost = Convert.ToInt32( parts[11] );
        toReturn.TotalShipsSold = Convert.ToInt32( parts[12] );
        toReturn.TotalShipsGiven = Convert.ToInt32( parts[13] );
        toReturn.TotalShipsReceived = Convert.ToInt32( parts[14] );
        toReturn.TotalShipsReclaimed = Convert.ToInt32( parts[18] );

        // An empty map field means no entries. Otherwise each '@'-separated key^value entry is
        // parsed, and a repeated key keeps its last value.
        if ( parts[15] != "" )
        {
            string[] unitPairs = parts[15].Split( new char[] { '@' } );
            if ( unitPairs.Length > 0 )
            {
                foreach ( string unitString in unitPairs )
                {
                    string[] oneUnit = unitString.Split( new char[] { '^' } );
                    toReturn.ShipsBuilt[(ForegroundObjectType)Convert.ToInt32( oneUnit[0] )] = Convert.ToInt32( oneUnit[1] );
                }
            }
        }

        if ( parts[16] != "" )
        {
            string[] unitPairs = parts[16].Split( new char[] { '@' } );
            if ( unitPairs.Length > 0 )
            {
                foreach ( string unitString in unitPairs )
                {
                    string[] oneUnit = unitString.Split( new char[] { '^' } );
                    toReturn.ShipsKilled[(ForegroundObjectType)Convert.ToInt32( oneUnit[0] )] = Convert.ToInt32( oneUnit[1] );
                }
            }
        }

        if ( parts[17] != "" )
        {
            string[] unitPairs = parts[17].Split( new char[] { '@' } );
            if ( unitPairs.Length > 0 )
            {
                foreach ( string unitString in unitPairs )
                {
                    string[] oneUnit = unitString.Split( new char[] { '^' } );
                    toReturn.ShipsLost[(ForegroundObjectType)Convert.ToInt32( oneUnit[0] )] = Convert.ToInt32( oneUnit[1] );
                }
            }
        }

        if ( parts.Length > 19 && parts[19] != "" )
        {
            string[] pairs = parts[19].Split( new char[] { '@' } );
            if ( pairs.Length > 0 )
            {
                foreach ( string unitString in pairs )
                {
                    string[] one = unitString.Split( new char[] { '^' } );
                    toReturn.TechTimes[(TechType)Convert.ToInt32( one[0] )] = Convert.ToInt32( one[1] );
                }
            }
        }

        if ( parts.Length > 20 && parts[20] != "" )
        {
            string[] pairs = parts[20].Split( new char[] { '@' } );
            if ( pairs.Length > 0 )
            {
                foreach ( string unitString in pairs )
                {
                    string[] one = unitString.Split( new char[] { '^' } );
                    toReturn.ShipsKilledBy[(ForegroundObjectType)Convert.ToInt32( one[0] )] = Convert.ToInt32( one[1] );
                }
            }
        }

        if ( parts.Length > 21 && parts[21] != "" )
        {
            string[] pairs = parts[21].Split( new char[] { '@' } );
            if ( pairs.Length > 0 )
            {
                foreach ( string snapShot in pairs )
                {
                    toReturn.snapShots.Add( PlayerSnapshot.ReadPercentString( snapShot ) );
                }
            }
        }

        return toReturn;
    }
}
