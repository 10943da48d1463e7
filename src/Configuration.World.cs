using System.Collections.Generic;

/// <summary>
/// The Configuration helpers that work on the game world (players, planets, units), kept apart
/// from Configuration.cs so the rest can build before those classes do.
/// </summary>
public static partial class Configuration
{
    #region Memory
    /// <summary>
    /// Before a forced garbage collection: every player and planet frees the spare capacity of
    /// its unit lists (aggressively or not), so the collection can give the memory back.
    /// </summary>
    public static void PrepareForGarbageCollection( bool TrimAggressively )
    {
        if ( Game.Instance == null )
            return;
        if ( Game.Instance.players != null )
        {
            foreach ( Player player in Game.Instance.players )
            {
                if ( player != null )
                    player.TrimHeapUsageDuringPlay( TrimAggressively );
            }
        }
        if ( Game.Instance.planets != null )
        {
            foreach ( Planet planet in Game.Instance.planets )
            {
                if ( planet != null )
                    planet.TrimHeapUsageDuringPlay( TrimAggressively );
            }
        }
    }
    #endregion

    #region Placement collision tests
    /// <summary>
    /// The first unit in Units whose lone radius, plus Radius and ExtraDistance, reaches Point; or
    /// null. Removed units and those never considered for collisions are skipped. With
    /// OnlyCompletedUnits, units still building themselves are skipped too.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Point, int Radius, List<ForegroundObject> Units, int ExtraDistance, bool OnlyCompletedUnits )
    {
        if ( Units == null )
            return null;
        for ( int i = 0; i < Units.Count; i++ )
        {
            ForegroundObject unit = Units[i];
            if ( unit == null || unit.ToBeRemoved || unit.UnitData.Immutable.ShouldNeverBeConsideredForCollisionChecks )
                continue;
            if ( OnlyCompletedUnits && unit.IsSelfBuilding )
                continue;
            int reach = Radius + ExtraDistance + unit.UnitData.Immutable.LoneUnitRadius;
            if ( Mat.ApproxDistanceBetweenPointsFast( Point, unit.LocationCenter, reach ) < reach )
                return unit;
        }
        return null;
    }

    /// <summary>
    /// Placement test for a new unit of PlacedType at Point with the given lone radius: the first
    /// unit of Units it would overlap, or null. Units in DoNotCollideWithThese, removed units and
    /// those never considered for collisions are skipped. With OnlyAlliedUnits, only units on
    /// RelatedPlayer's side (human players 0-7 or the AI side 8 and up, as the collision code
    /// splits them) count. With UseCollisionPriorities, allied units of lower collision priority
    /// than the placed type are skipped, since they would move out of its way. PlacedType is the
    /// type being placed; an overlap with a unit of that same type counts like any other.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Point, int Radius, List<ForegroundObject> Units, bool OnlyAlliedUnits, Player RelatedPlayer,
        ForegroundObjectType PlacedType, int PlacedCollisionPriority, bool UseCollisionPriorities, List<ForegroundObject> DoNotCollideWithThese )
    {
        if ( Units == null )
            return null;
        bool placerIsHumanSide = RelatedPlayer == null || RelatedPlayer.Number < 8;
        for ( int i = 0; i < Units.Count; i++ )
        {
            ForegroundObject unit = Units[i];
            if ( unit == null || unit.ToBeRemoved || unit.UnitData.Immutable.ShouldNeverBeConsideredForCollisionChecks )
                continue;
            if ( DoNotCollideWithThese != null && DoNotCollideWithThese.Contains( unit ) )
                continue;
            bool isAllied = placerIsHumanSide == ( unit.UnitData.PlayerNumber < 8 );
            if ( OnlyAlliedUnits && !isAllied )
                continue;
            if ( UseCollisionPriorities && isAllied && unit.UnitData.Immutable.CollisionPriority < PlacedCollisionPriority )
                continue;
            int reach = Radius + unit.UnitData.Immutable.LoneUnitRadius;
            if ( Mat.ApproxDistanceBetweenPointsFast( Point, unit.LocationCenter, reach ) < reach )
                return unit;
        }
        return null;
    }

    /// <summary>
    /// Whether anything in Objects (wormholes, energy capsules and other non-unit objects) lies
    /// within Radius plus ExtraDistance of Point, also counting each object's own radius when
    /// IncludeObjectRadius is true.
    /// </summary>
    public static bool DoesObjectCollidesWithList( ZenmevelPoint Point, int Radius, List<OtherObject> Objects, int ExtraDistance, bool IncludeObjectRadius )
    {
        if ( Objects == null )
            return false;
        for ( int i = 0; i < Objects.Count; i++ )
        {
            OtherObject other = Objects[i];
            if ( other == null || other.ToBeRemoved )
                continue;
            int reach = Radius + ExtraDistance + ( IncludeObjectRadius ? other.TypeData.Radius : 0 );
            if ( Mat.ApproxDistanceBetweenPointsFast( Point, other.LocationCenter, reach ) < reach )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Whether some unit in Units is centred exactly on Point (a harvester already on a node).
    /// </summary>
    public static bool ObjectInListHasCenterAtLocation( ZenmevelPoint Point, List<ForegroundObject> Units )
    {
        if ( Units == null )
            return false;
        for ( int i = 0; i < Units.Count; i++ )
        {
            ForegroundObject unit = Units[i];
            if ( unit != null && !unit.ToBeRemoved && unit.LocationCenter == Point )
                return true;
        }
        return false;
    }

    /// <summary>
    /// The first unit in Units of the given ship type, owned by PlayerNumber, within Range of
    /// Point; or null. With SkipUnitsAlreadyGuarded, units that already have a guard (an exo
    /// shield, say) are passed over.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithSpecificShipTypeOfMineFromList( ZenmevelPoint Point, int Range, List<ForegroundObject> Units, ShipType ShipType, int PlayerNumber, bool SkipUnitsAlreadyGuarded )
    {
        if ( Units == null )
            return null;
        for ( int i = 0; i < Units.Count; i++ )
        {
            ForegroundObject unit = Units[i];
            if ( unit == null || unit.ToBeRemoved )
                continue;
            if ( unit.UnitData.PlayerNumber != PlayerNumber || unit.UnitData.Immutable.ShipType != ShipType )
                continue;
            if ( SkipUnitsAlreadyGuarded && unit.GuardingObjects != null && unit.GuardingObjects.Count > 0 )
                continue;
            if ( Mat.ApproxDistanceBetweenPointsFast( Point, unit.LocationCenter, Range ) <= Range )
                return unit;
        }
        return null;
    }
    #endregion
}
