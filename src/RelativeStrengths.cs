using System;
using System.Collections.Generic;

/// <summary>
/// Holds, for one attacker type, the defender ship types it was recorded as beating, keyed by
/// ship type and also kept as a list for ranking. The counterpart of RelativeWeaknesses.
/// </summary>
public class RelativeStrengths {
  public ForegroundObjectType AttackerType;
  private ForegroundUnitType attackerUnitType;
  public Dictionary<ShipType, RelativeStrength> AgainstTypes = new Dictionary<ShipType, RelativeStrength>();
  public List<RelativeStrength> AgainstTypesList = new List<RelativeStrength>();

  public RelativeStrengths(ForegroundObjectType AttackerType) {
    this.AttackerType = AttackerType;
    this.attackerUnitType = DatabaseContent.FgPrototypes[(int)AttackerType].UnitData;
  }

  /// <summary>
  /// Same filter as RelativeWeaknesses.AddAgainstType, seen from the attacker: entries are
  /// dropped when levels differ, when the attacker ended at 0 health or hit the time cap, or when
  /// the defender's ship type already has an entry.
  /// </summary>
  public void AddAgainstType(ForegroundObjectType DefenderType, int AttackerHealthPercentRemaining, int AttackerTimeTaken) {
    if ( DatabaseContent.FgPrototypes[(int)DefenderType] == null ) return;
    ForegroundUnitType defenderUnitType = DatabaseContent.FgPrototypes[(int)DefenderType].UnitData;
    if ( attackerUnitType.Immutable.RelativeShipLevel != defenderUnitType.Immutable.RelativeShipLevel )
      return; //cannot compare different levels of power

    if ( AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= Game.MAX_RELATIVE_TIME )
      return; //not a meaningful entry

    if ( AgainstTypes.ContainsKey(defenderUnitType.Immutable.ShipType) )
      return;

    RelativeStrength rs = new RelativeStrength();
    rs.AttackerType = AttackerType;
    rs.DefenderType = defenderUnitType.Immutable.ShipType;
    rs.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
    rs.AttackerTimeTaken = AttackerTimeTaken;

    AgainstTypes.Add(rs.DefenderType, rs);
    AgainstTypesList.Add(rs);
  }

  /// <summary>
  /// Sorts by health remaining, highest first, then by time taken, shortest first; ranks start
  /// at 1.
  /// </summary>
  public void RankAgainstTypes() {
    AgainstTypesList.Sort(delegate(RelativeStrength rs1, RelativeStrength rs2) {
      int result = rs2.AttackerHealthPercentRemaining.CompareTo(rs1.AttackerHealthPercentRemaining);
      if ( result == 0 )
        return rs1.AttackerTimeTaken.CompareTo(rs2.AttackerTimeTaken);
      else
        return result;
    });

    int i = 1;
    foreach ( RelativeStrength rs in AgainstTypesList ) {
      rs.Rank = i;
      i++;
    }
  }
}
