/// <summary>
/// Coordination modes: none, all targets but the first, or all targets.
/// </summary>
public enum ArmadaCoordinationType
{
	NoCoordination,
	CoordinateAgainstAllButFirstTarget,
	CoordinateAgainstAllTargets,
}
