/// <summary>
/// Plain record of attacker type, defender ship type, health left, time taken and rank.
/// </summary>
public class RelativeStrength
{
    public ForegroundObjectType AttackerType = ForegroundObjectType.None;
    public ShipType DefenderType = ShipType.None;
    public int AttackerHealthPercentRemaining = 0;
    public int AttackerTimeTaken = 0;
    public int Rank = 0;
}
