/// <summary>
/// Planet summary groups numbered 0 to 3, with Length 4 giving the count.
/// </summary>
public enum PlanetarySummaryGroupType : int
{
    ALL = 0,
    MINE = 1,
    ALLIED = 2,
    ENEMY = 3,
    Length = 4
}
