/// <summary>
/// Unit action states; Normal is 0, so it is the default.
/// </summary>
public enum ActionStatus {
	Normal,
	Zombie,
	MinorFaction,
	Launching
}
