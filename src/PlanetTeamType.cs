/// <summary>
/// Team numbers as Player.PlayerToTeam gives them, used to pick a planet's per-team unit rollup
/// (Planet.TeamUnits, AIPlanet.TeamUnits).
/// </summary>
public enum PlanetTeamType : int
{
    /// <summary>
    /// The human players (0 to 7), the AI's enemy.
    /// </summary>
    Enemy = 0,
    /// <summary>
    /// The AI players (8 and up) and the units on their side.
    /// </summary>
    AI = 1,
    /// <summary>
    /// Unowned; only when PlayerToTeam is asked to separate neutrals.
    /// </summary>
    Neutrals = 2
}
