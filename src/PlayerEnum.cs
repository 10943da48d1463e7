/// <summary>
/// Player numbers, the index of each player in Game.players. Numbers 0 to 7 are the human slots
/// and 8 and 9 the two AI players; None is one past the last and so is the number of players.
/// </summary>
public enum PlayerEnum : int
{
    /// <summary>
    /// Player 0, who owns the free-agent roaming minor-faction units that cheats spawn.
    /// </summary>
    FreeAgentRoamingMinorFactions_0 = 0,
    /// <summary>
    /// The first AI player. It also directs the minor factions, and its team is the one planets
    /// held by neither side count as.
    /// </summary>
    S0_HumanPlayer = 8,
    /// <summary>
    /// The second AI player.
    /// </summary>
    S1_NeinzulQPlayer = 9,
    None = 10
}
