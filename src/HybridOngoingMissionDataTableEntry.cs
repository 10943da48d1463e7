/*
 * Holds one per-iteration record of units on an attack mission, sorted by where they stand
 * relative to the target, plus flags recording orders already given this iteration.
 * EnsureInitializedForNewData prepares the lists and flags once and then does nothing while
 * IsInitialized stays true.
 */
using System.Collections.Generic;

public class HybridOngoingMissionDataTableEntry
{
	/// <summary>
	/// Clearing this flag is what lets the next EnsureInitializedForNewData call reset the lists
	/// and flags.
	/// </summary>
	public bool IsInitialized = false;
	public List<AIUnit> UnitsWithAttackMission = null;
	public List<AIUnit> UnitsWithAttackMissionOnDistantPlanet = null;
	public List<AIUnit> UnitsWithAttackMissionOnAdjacentPlanet = null;
	public List<AIUnit> UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet = null;
	public List<AIUnit> UnitsWithAttackMissionAtWormholeOnAdjacentPlanet = null;
	public List<AIUnit> UnitsWithAttackMissionOnTargetPlanet = null;
	public bool AlreadyGaveWormholeTraversalOrderThisIteration = false;
	public bool AlreadyGaveTargetingOrderThisIteration = false;

	public HybridOngoingMissionDataTableEntry()
	{
	}

	public void EnsureInitializedForNewData()
	{
		if (this.IsInitialized)
			return;

		// Existing lists are cleared and kept rather than replaced, so anything holding a
		// reference to them sees them emptied.
		if (this.UnitsWithAttackMission == null)
			this.UnitsWithAttackMission = new List<AIUnit>();
		else
			this.UnitsWithAttackMission.Clear();

		if (this.UnitsWithAttackMissionOnDistantPlanet == null)
			this.UnitsWithAttackMissionOnDistantPlanet = new List<AIUnit>();
		else
			this.UnitsWithAttackMissionOnDistantPlanet.Clear();

		if (this.UnitsWithAttackMissionOnAdjacentPlanet == null)
			this.UnitsWithAttackMissionOnAdjacentPlanet = new List<AIUnit>();
		else
			this.UnitsWithAttackMissionOnAdjacentPlanet.Clear();

		if (this.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet == null)
			this.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet = new List<AIUnit>();
		else
			this.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Clear();

		if (this.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet == null)
			this.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet = new List<AIUnit>();
		else
			this.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Clear();

		if (this.UnitsWithAttackMissionOnTargetPlanet == null)
			this.UnitsWithAttackMissionOnTargetPlanet = new List<AIUnit>();
		else
			this.UnitsWithAttackMissionOnTargetPlanet.Clear();

		// Both order flags restart false so each iteration can issue those orders again.
		this.AlreadyGaveWormholeTraversalOrderThisIteration = false;
		this.AlreadyGaveTargetingOrderThisIteration = false;
		this.IsInitialized = true;
	}
}
