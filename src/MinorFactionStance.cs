/// <summary>
/// Faction stances, where 0 marks a faction that is never minor.
/// </summary>
public enum MinorFactionStance : int
{
    NeverAMinorFaction = 0,
    EnemyToAll = 1,
    PlayerAlly = 2,
    AIAlly = 3,
    AllyToAll = 4
}
