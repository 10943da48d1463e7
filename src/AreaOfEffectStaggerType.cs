/// <summary>
/// Stagger types for electric and lightning area effects. None is 0, members are numbered in
/// declaration order rather than by weapon line, and Length counts them all.
/// </summary>
public enum AreaOfEffectStaggerType {
	None = 0,

	ElectricShuttle,
	ElectricShuttleII,
	ElectricShuttleIII,
	ElectricShuttleIV,

	LightningTurret,
	LightningTurretII,
	LightningTurretIII,
	RiotTazer,
	ElectricShuttleV,
	LightningTurretIV,

	LightningStarship,
	LightningStarshipII,
	LightningStarshipIII,
	LightningStarshipIV,
	LightningStarshipV,

	Length
}
