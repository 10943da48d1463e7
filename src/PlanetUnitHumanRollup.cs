/*
 * Keeps, for one planet and one player number, lists of that player's units sorted by role, plus a
 * key set that makes adding and removing idempotent. AddShip filters by owner, records the unit's
 * key, and then puts the unit into every role list whose condition it meets. RemoveShip drops the
 * key and takes the unit out of every list without checking any condition again.
 * TrimHeapUsageDuringPlay shrinks list capacity during play. ClearAllReferencesToTheHeap empties
 * and nulls everything, so it must be the last call on an instance.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Per-planet tally of one player's own units, beside the per-team PlanetUnitRollup. Every entry
/// AddShip makes is undone by RemoveShip under the same conditions.
/// </summary>
public class PlanetUnitHumanRollup
{
    public Planet Planet;
    /// <summary>
    /// Only units whose UnitData.PlayerNumber equals this are accepted; IsEmptyPlayer also uses it
    /// directly as an index into Game.Instance.players, so it must be in range.
    /// </summary>
    public readonly int PlayerNumber;

    /// <summary>
    /// Keys of the units tallied, so a repeated add or remove does nothing.
    /// </summary>
    private Dictionary<int, bool> ContainedFGObjectNumbers = new Dictionary<int, bool>();

    /// <summary>
    /// Holds every accepted unit; each role list below is a subset of it, and one unit can sit in
    /// several of them.
    /// </summary>
    public List<ForegroundObject> Units = new List<ForegroundObject>();
    /// <summary>
    /// Units with a build queue and something to build, like HumanAlliedConstructors.
    /// </summary>
    public List<ForegroundObject> HumanMyConstructors = new List<ForegroundObject>();
    /// <summary>
    /// Mobile means MoveSpeed above zero when AddShip runs; the condition is not checked again
    /// while the unit stays tallied.
    /// </summary>
    public List<ForegroundObject> HumanMyMobileScouts = new List<ForegroundObject>();
    /// <summary>
    /// The same kinds as Player.ScienceLabs.
    /// </summary>
    public List<ForegroundObject> HumanMyScienceLabs = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyStarships = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyUnofficialMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> MyRallyPosts = new List<ForegroundObject>();
    public List<ForegroundObject> MyRemains = new List<ForegroundObject>();

    public PlanetUnitHumanRollup( Planet Planet, int PlayerNumber )
    {
        this.Planet = Planet;
        this.PlayerNumber = PlayerNumber;
    }

    /// <summary>
    /// True for a slot nobody plays, whose rollup is never filled.
    /// </summary>
    public bool IsEmptyPlayer
    {
        get
        {
            Player player = Game.Instance.players[this.PlayerNumber];
            return player == null || player.Type == PlayerType.Closed || player.Type == PlayerType.Open;
        }
    }

    public void AddShip( ForegroundObject unit )
    {
        // Null units and units owned by any other player number are ignored.
        if ( unit == null || unit.UnitData.PlayerNumber != this.PlayerNumber )
            return;
        // A repeated add returns here before any list is touched, so no unit appears twice in a
        // list.
        if ( ContainedFGObjectNumbers.ContainsKey( unit.FGObjectNumber ) )
            return;
        ContainedFGObjectNumbers[unit.FGObjectNumber] = true;

        Units.Add( unit );
        // A unit counts as a constructor only with both a build queue and at least one buy
        // category; a build queue with no categories does not count.
        if ( unit.UnitData.Immutable.BuyCategories.Length > 0 && unit.UnitData.Immutable.HasBuildQueue ) HumanMyConstructors.Add( unit );
        if ( unit.UnitData.Immutable.IsScout && unit.UnitData.MoveSpeed > 0 ) HumanMyMobileScouts.Add( unit );
        if ( unit.UnitData.Immutable.IsStarship ) HumanMyStarships.Add( unit );
        if ( unit.UnitData.Immutable.IsUnofficialMobileMilitary ) HumanMyUnofficialMobileMilitary.Add( unit );
        if ( unit.UnitData.Immutable.ShipType == ShipType.Remains ) MyRemains.Add( unit );
        if ( GetIsScienceLab( unit ) ) HumanMyScienceLabs.Add( unit );
        if ( GetIsRallyPost( unit ) ) MyRallyPosts.Add( unit );
    }

    public void RemoveShip( ForegroundObject unit )
    {
        // Only the key set is consulted, not the owner; a unit that was never added, or was
        // already removed, returns here.
        if ( unit == null || !ContainedFGObjectNumbers.ContainsKey( unit.FGObjectNumber ) )
            return;
        ContainedFGObjectNumbers.Remove( unit.FGObjectNumber );

        // Every list is searched whichever ones AddShip filled; List.Remove on an absent item just
        // returns false.
        Units.Remove( unit );
        HumanMyConstructors.Remove( unit );
        HumanMyMobileScouts.Remove( unit );
        HumanMyStarships.Remove( unit );
        HumanMyUnofficialMobileMilitary.Remove( unit );
        MyRemains.Remove( unit );
        HumanMyScienceLabs.Remove( unit );
        MyRallyPosts.Remove( unit );
    }

    private static bool GetIsScienceLab( ForegroundObject unit )
    {
        // Four unit types count as labs; a match on any one of them adds the unit to
        // HumanMyScienceLabs.
        switch ( unit.UnitData.Immutable.Type )
        {
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.SpireArchive:
            case ForegroundObjectType.AdvancedResearchStation:
                return true;
        }
        return false;
    }

    private static bool GetIsRallyPost( ForegroundObject unit )
    {
        switch ( unit.UnitData.Immutable.Type )
        {
            case ForegroundObjectType.MobileRallyPost:
            case ForegroundObjectType.RedirectorRallyPost:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Shrinks list capacity to release memory, unless the settings suppress midgame trimming.
    /// </summary>
    public void TrimHeapUsageDuringPlay( bool TrimAggressively )
    {
        // The setting is read on each call, so a change takes effect at the next trim.
        if ( Game.Instance.GameSettings.SuppressMidgameMemoryTrimming )
            return;
        Configuration.SafelyTrim( this.Units, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMyConstructors, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMyMobileScouts, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMyScienceLabs, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMyStarships, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMyUnofficialMobileMilitary, TrimAggressively );
        Configuration.SafelyTrim( this.MyRallyPosts, TrimAggressively );
        Configuration.SafelyTrim( this.MyRemains, TrimAggressively );
    }

    /// <summary>
    /// Clears every list and drops it with the planet reference; the instance cannot be used
    /// afterwards.
    /// </summary>
    public void ClearAllReferencesToTheHeap()
    {
        // After this the lists and the key set are null, so a later AddShip of a matching unit,
        // RemoveShip of a non-null unit, or trim would throw NullReferenceException.
        Configuration.SafelyClear( this.Units ); this.Units = null;
        Configuration.SafelyClear( this.HumanMyConstructors ); this.HumanMyConstructors = null;
        Configuration.SafelyClear( this.HumanMyMobileScouts ); this.HumanMyMobileScouts = null;
        Configuration.SafelyClear( this.HumanMyScienceLabs ); this.HumanMyScienceLabs = null;
        Configuration.SafelyClear( this.HumanMyStarships ); this.HumanMyStarships = null;
        Configuration.SafelyClear( this.HumanMyUnofficialMobileMilitary ); this.HumanMyUnofficialMobileMilitary = null;
        Configuration.SafelyClear( this.MyRallyPosts ); this.MyRallyPosts = null;
        Configuration.SafelyClear( this.MyRemains ); this.MyRemains = null;
        // The key set is emptied before its reference is dropped, matching how each list is
        // cleared before being nulled.
        this.ContainedFGObjectNumbers.Clear();
        this.ContainedFGObjectNumbers = null;
        this.Planet = null;
    }
}
