/// <summary>
/// One result of a ship type facing a defender type, with the rank assigned after sorting.
/// </summary>
public class RelativeWeakness {
  public ForegroundObjectType DefenderType = ForegroundObjectType.None;
  public ShipType AttackerType = ShipType.None;
  public int AttackerHealthPercentRemaining = 0;
  public int AttackerTimeTaken = 0;
  public int Rank = 0;
}
