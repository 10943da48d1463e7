/// <summary>
/// Kinds of AI attack waves; Normal is 0, the default.
/// </summary>
public enum AIWaveType {
	Normal,
	Parasite,
	Bomber,
	Stealth,
	Cargo,
	Asteroids
}
