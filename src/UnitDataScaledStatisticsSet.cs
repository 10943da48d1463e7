/// <summary>
/// Groups a unit's scaled statistics: int fields for health, cost, combat, regeneration, areas and
/// auto-building, a long raw ship cap value, and three FInt strength values. It is a struct, so
/// assigning it copies all fields, and changing a copy leaves the original unchanged.
/// </summary>
public struct UnitDataScaledStatisticsSet
{
	public int ScaledMaxHealth;

	public int ScaledMetalCost;

	public int ScaledEnergyUse;

	public int ScaledAttackPower;

	public int ScaledArmorRating;

	public int ScaledArmorPiercing;

	public long ShipCapScaleRawValue;

	public int ScaledRegenPerSecond;

	public int ScaledGetsEatenPerSecond;

	public int ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;

	public int ScaledMunitionsBoostCircularArea;

	public int ScaledShieldBoostCircularArea;

	public int ScaledAutoCreateAtBuildPointCount;

	public int ScaledAbstractedAutoFactoryBuildPointsPerShip;

	public int ScaledAbstractedAutoFactoryMaxShipsQuasiStored;

	public int ScaledAbstractedAutoFactoryMinimumShipsForSpawn;

	public int ScaledAttackRechargeSeconds;

	public FInt ScaledStrength;

	public FInt ScaledStrengthIgnoringMark;

	public FInt ScaledNumberThatFitIntoOneStrengthIgnoringMark;
}
