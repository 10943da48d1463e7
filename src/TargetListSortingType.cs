/// <summary>How Fleets priortize the targets in their target list.</summary>
public enum TargetListSortingType
{
	/// <summary>
	/// Normal is 0 and is therefore the default for any unset fleet.
	/// </summary>
	Normal,
	PrioritizesEngineDamage,
	InstaKiller,
	PrioritizesParalysisDamage,
	Reclamator,
	AOE,
}
