/*
 * Collects, for one defender prototype, how other unit types fared against it, then orders them.
 * AddAgainstType filters each reported result and keeps at most one per ship type, storing it in
 * both a lookup dictionary and a list. RankAgainstTypes then sorts that list and numbers the
 * entries from 1.
 */
using System;
using System.Collections.Generic;

public class RelativeWeaknesses {
  public ForegroundObjectType DefenderType;
  private ForegroundUnitType defenderUnitType;
  public Dictionary<ShipType, RelativeWeakness> AgainstTypes = new Dictionary<ShipType, RelativeWeakness>();
  public List<RelativeWeakness> AgainstTypesList = new List<RelativeWeakness>();

  public RelativeWeaknesses(ForegroundObjectType DefenderType) {
    this.DefenderType = DefenderType;
    // The defender's prototype must exist in FgPrototypes, because its UnitData is read directly.
    this.defenderUnitType = DatabaseContent.FgPrototypes[(int)DefenderType].UnitData;
  }

  /// <summary>
  /// Filters run in this order: missing prototype, a different RelativeShipLevel, no health left or
  /// time at the MAX_RELATIVE_TIME cap, a ship type already recorded (the first result is kept), an
  /// Astro_Train taking over 60, and starships or turrets.
  /// </summary>
  public void AddAgainstType(ForegroundObjectType AttackerType, int AttackerHealthPercentRemaining, int AttackerTimeTaken) {
    if ( DatabaseContent.FgPrototypes[(int)AttackerType] == null ) return;
    ForegroundUnitType attackerUnitType = DatabaseContent.FgPrototypes[(int)AttackerType].UnitData;
    if ( attackerUnitType.Immutable.RelativeShipLevel != defenderUnitType.Immutable.RelativeShipLevel )
      return; //cannot compare different levels of power

    if ( AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= Game.MAX_RELATIVE_TIME )
      return; //not a meaningful entry

    if ( AgainstTypes.ContainsKey(attackerUnitType.Immutable.ShipType) )
      return; //already have one! Doesn't have to be accurate for everyone...

    if ( attackerUnitType.Immutable.ShipType == ShipType.Astro_Train && AttackerTimeTaken > 60 )
      return; //doesn't count

    if ( attackerUnitType.Immutable.IsStarship || attackerUnitType.Immutable.IsTurret )
      return;

    RelativeWeakness rw = new RelativeWeakness();
    rw.DefenderType = DefenderType;
    rw.AttackerType = attackerUnitType.Immutable.ShipType;
    rw.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
    rw.AttackerTimeTaken = AttackerTimeTaken;

    AgainstTypes.Add(rw.AttackerType, rw);
    AgainstTypesList.Add(rw);
  }

  public void RankAgainstTypes() {
    // Higher remaining health ranks first, and ties go to the shorter time. For example, (90%,
    // 30), (90%, 20) and (50%, 10) rank as (90%, 20) = 1, (90%, 30) = 2, (50%, 10) = 3.
    AgainstTypesList.Sort(delegate(RelativeWeakness rw1, RelativeWeakness rw2) {
      int result = rw2.AttackerHealthPercentRemaining.CompareTo(rw1.AttackerHealthPercentRemaining);
      if ( result == 0 )
        return rw1.AttackerTimeTaken.CompareTo(rw2.AttackerTimeTaken);
      else
        return result;
    });

    int i = 1;
    foreach ( RelativeWeakness rw in AgainstTypesList ) {
      rw.Rank = i;
      i++;
    }
  }
}
