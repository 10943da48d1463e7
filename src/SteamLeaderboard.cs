public enum SteamLeaderboard
{
	/// <summary>
	/// TOTAL_LEADERBOARDS is 2 here and must stay last, because it takes its value from the number
	/// of members above it.
	/// </summary>
	Ranked,
	RawScores,

	/// <summary>Count of Leaderboards. Update when adding enumerated values above this.</summary>
	TOTAL_LEADERBOARDS,
}
