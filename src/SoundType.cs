/// <summary>Categorizes the types of sounds that can be played. Mixer Track
/// names must match the values here.</summary>
public enum SoundType
{
	/// <summary>Sounds for weapons firing.</summary>
	Weapon,
	/// <summary>Sounds for ship and object explosions.</summary>
	Explosion,
	/// <summary>Sound for some kind of Voice sample.</summary>
	Voice,
	/// <summary>Sounds for UI buttons, alerts, and everything else in the UI.</summary>
	Interface,
	/// <summary>Sounds reserved for ongoing continuous sounds that don't have a better category elsewhere.</summary>
	ShipSounds,
	/// <summary>Sounds used for alerting the player of data changes (ex. planet lost or being attacked).</summary>
	Alerts,
}
