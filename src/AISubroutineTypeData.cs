/*
 * Holds one static, per-type description of how each AI subroutine type behaves: which missions it
 * may take, which type it may mature into and after how much experience, which modules it may
 * auto-build, which drone ship types it prefers, and how many drones it may coordinate. Initialize
 * must run first; it builds one instance per enum value, stores each in Dictionary by enum index
 * and in ListOfAll sorted by OrderIndex, and only then can UpdateForScale rescale drone limits.
 * Every query method filters a small table of entries by the plots the caller reports as enabled,
 * each with a minimum magnitude. The weighted pickers then draw from a random source: the game's
 * sim random for maturation, the AI loop random for modules, and a caller-supplied generator for
 * drones.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// After the constructor returns, MaximumCoordinatedDrones is the only field that changes, and only
/// through UpdateForScale. The four lookup tables are filled once, inside the constructor's switch,
/// and are never modified afterwards.
/// </summary>
public class AISubroutineTypeData
{
	/// <summary>
	/// Set in the constructor to a localized name, or to the raw enum name followed by an asterisk.
	/// SortList uses it as the tie-breaker.
	/// </summary>
	public readonly string Name = "";
	/// <summary>
	/// The field shares its name with the enum type, so global:: is needed to reach the enum here.
	/// The constructor overwrites this initial value on every path.
	/// </summary>
	public readonly AISubroutineType AISubroutineType = global::AISubroutineType.Length;
	/// <summary>
	/// The constructor always overwrites this with Expansion.ChildrenOfNeinzul, and the name lookup
	/// depends on that value.
	/// </summary>
	public readonly Expansion AssociatedExpansion = Expansion.None;
	/// <summary>
	/// Equals the integer value of the type, so ListOfAll ends up in enum order.
	/// </summary>
	public readonly int OrderIndex = 0;
	/// <summary>
	/// Stays 0 for any type the constructor's switch does not handle. Handled types range from 1
	/// (Neophyte) to 5 (MasterBuilder, Queen and both hybrid types).
	/// </summary>
	public readonly int MaturityLevel = 0;
	/// <summary>
	/// Upper bound of MaturityLevel. The constructor assigns 5 to the highest tier and never
	/// anything above it.
	/// </summary>
	public const int MAX_MATURITY_LEVEL = 5;
	/// <summary>
	/// A value of -1 means the type cannot mature, and CanMature tests exactly that. Each type with
	/// a maturation table assigns a positive amount of points here, or 100 when the testing flag is
	/// set.
	/// </summary>
	public readonly int RequiredMaturityExperiencePointsForMaturingOutOfThisType = -1;
	/// <summary>
	/// The only mutable per-instance setting. UpdateForScale overwrites it from
	/// NonScaledMaximumCoordinatedDrones, so any value written here directly is lost on the next
	/// rescale.
	/// </summary>
	public int MaximumCoordinatedDrones = 0;
	/// <summary>
	/// Snapshot of the unscaled drone limit taken at the end of the constructor. Because
	/// UpdateForScale always derives from this value, repeated rescaling does not compound.
	/// </summary>
	private readonly int NonScaledMaximumCoordinatedDrones = 0;

	/// <summary>
	/// True exactly when a maturation threshold was assigned. Admiral, Annihilator, Ninja,
	/// Champion, ChampionOnOffense, MasterBuilder, Queen, SuperHybridInvestigatorWithArtifact and
	/// unhandled types all return false.
	/// </summary>
	public bool CanMature { get { return RequiredMaturityExperiencePointsForMaturingOutOfThisType != -1; } }



	/// <summary>
	/// One row of the mission table: a mission type, its weight, and the plot that must be enabled
	/// at or above the given magnitude for the row to count.
	/// </summary>
	private class MissionPossibilityTableEntry
	{
		public AISubroutineMissionType MissionType;
		public int ChanceOfPickingEntry;
		public AIPlot RequiredPlot;
		public int RequiredPlotMagnitude;
		public MissionPossibilityTableEntry(AISubroutineMissionType MissionType, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
		{
			this.MissionType = MissionType;
			this.ChanceOfPickingEntry = ChanceOfPickingEntry;
			this.RequiredPlot = RequiredPlot;
			this.RequiredPlotMagnitude = RequiredPlotMagnitude;
		}
	}
	/// <summary>
	/// Filled only by the constructor. Some types add one row here, others several, and a few types
	/// (the Defender, Stalwart and Champion families) add theirs inside an inner branch.
	/// </summary>
	private readonly List<MissionPossibilityTableEntry> MissionPossibilityTable = new List<MissionPossibilityTableEntry>();

	/// <summary>
	/// Answers whether this subroutine type may take a mission of the given type right now. The
	/// mission type's own galaxy-state rule must pass first, and then at least one matching row
	/// with a positive weight must have its plot enabled. The team number is only forwarded to the
	/// galaxy-state check.
	/// </summary>
	public bool GetCanTakeMissionsOfType(AISubroutineMissionType MissionType, List<Pair<AIPlot, int>> EnabledPlots, int ShipLookingForMissionBasicTeamNumber)
	{
		// The mission type is cast to an index into the mission-type lookup array, so every
		// mission type passed in needs an entry there.
		AISubroutineMissionTypeData MissionTypeData = AISubroutineMissionTypeData.Lookup[(int)MissionType];
		// This galaxy-wide gate is checked before the table, so a mission forbidden by galaxy
		// state is refused even when this type lists it.
		if (!MissionTypeData.GetIsMissionAllowedByCurrentGalaxyState(ShipLookingForMissionBasicTeamNumber))
			return false;
		MissionPossibilityTableEntry item;
		// Linear scan that returns true on the first qualifying row. The order of rows only
		// affects how soon the scan stops, never the answer.
		for (int i = 0; i < MissionPossibilityTable.Count; i++)
		{
			item = MissionPossibilityTable[i];
			// Rows with a weight of 0 or less are treated as absent even when their plot is
			// enabled. Example: SuperHybridInvestigatorWithArtifact lists BuildDysonConverter at
			// EXP2_AdvancedSubroutines magnitude 4, so a plot list holding
			// (EXP2_AdvancedSubroutines, 3) fails and (EXP2_AdvancedSubroutines, 4) passes.
			if (item.MissionType == MissionType && item.ChanceOfPickingEntry > 0 && GetDoesPlotListContainPlot(EnabledPlots, item.RequiredPlot, item.RequiredPlotMagnitude))
				return true;
		}
		return false;
	}


	/// <summary>
	/// Shared plot test used by the mission and module queries. These take plots as a list of
	/// (plot, magnitude) pairs, while maturation and drone picking take an array indexed by plot.
	/// </summary>
	private bool GetDoesPlotListContainPlot(List<Pair<AIPlot, int>> EnabledPlots, AIPlot Plot, int Magnitude)
	{
		// A null plot list means no plots are enabled, so every table row that goes through this
		// helper fails.
		if (EnabledPlots == null)
			return false;
		// Any pair with the same plot and a magnitude at least the required one is enough.
		// Duplicate plots in the list are harmless, because the first qualifying pair returns
		// true.
		for (int i = 0; i < EnabledPlots.Count; i++)
			if (EnabledPlots[i].LeftItem == Plot && EnabledPlots[i].RightItem >= Magnitude)
				return true;
		return false;
	}



	/// <summary>
	/// One row of the maturation table: the type to become, its weight, and the required plot and
	/// minimum magnitude.
	/// </summary>
	private class MaturationPossibilityTableEntry
	{
		public AISubroutineType TypeToMatureInto;
		public int ChanceOfPickingEntry;
		public AIPlot RequiredPlot;
		public int RequiredPlotMagnitude;
		public MaturationPossibilityTableEntry(AISubroutineType TypeToMatureInto, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
		{
			this.TypeToMatureInto = TypeToMatureInto;
			this.ChanceOfPickingEntry = ChanceOfPickingEntry;
			this.RequiredPlot = RequiredPlot;
			this.RequiredPlotMagnitude = RequiredPlotMagnitude;
		}
	}
	/// <summary>
	/// Empty for types that cannot mature. For types that can, the rows list the possible next
	/// types.
	/// </summary>
	private readonly List<MaturationPossibilityTableEntry> MaturationPossibilityTable = new List<MaturationPossibilityTableEntry>();

	/// <summary>
	/// Picks which type this subroutine matures into. The array is indexed by the plot's integer
	/// value and holds that plot's current magnitude. The method sums the weights of eligible rows,
	/// returns None when nothing is eligible, and otherwise walks the eligible rows again,
	/// subtracting weights from a random draw.
	/// </summary>
	public AISubroutineType GetTypeToMatureToSim(int[] EnabledPlots)
	{
		int TotalChance = 0;
		AISubroutineType AvailableType = AISubroutineType.None;
		MaturationPossibilityTableEntry item;
		// First pass: total the weights of rows whose plot requirement is met, and remember the
		// first such row.
		foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
		{
			item = Entry;
			// The array is indexed directly by the plot enum, so it must be long enough to cover
			// every plot used in this type's table.
			if (EnabledPlots[(int)item.RequiredPlot] >= item.RequiredPlotMagnitude)
			{
				// Keeps only the first eligible row's target. That target is what the early return
				// below gives back.
				if (AvailableType == AISubroutineType.None)
					AvailableType = item.TypeToMatureInto;
				TotalChance += item.ChanceOfPickingEntry;
			}
		}
		// A total of zero or less covers both an empty table and the case where every plot
		// requirement fails. Either way the caller gets None, meaning no maturation.
		if (TotalChance <= 0)
			return AISubroutineType.None;
		else if (TotalChance == 1)
			return AvailableType;
		else
		{
			// Draws from the game's sim random, giving a value from 0 up to one less than the
			// total.
			int Choice = Game.Instance.GameRandomSim.Next(0, TotalChance);
			// Second pass applies the same plot filter as the first, so the walked weights add up
			// to the total that was drawn against.
			foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
			{
				item = Entry;
				if (EnabledPlots[(int)item.RequiredPlot] >= item.RequiredPlotMagnitude)
				{
					// Subtracts each eligible weight in table order and returns the first row at
					// which the remainder drops to zero or below.
					Choice -= item.ChanceOfPickingEntry;
					if (Choice <= 0)
						return item.TypeToMatureInto;
				}
			}
			// Reached only if the subtraction loop runs out of rows. It returns the same None as
			// the no-eligibility case.
			return AISubroutineType.None;
		}
	}


	/// <summary>
	/// One row of the module auto-build table: the module object type, its weight, and the plot
	/// requirement.
	/// </summary>
	private class ModuleAutoBuildPossibilityTableEntry
	{
		public ForegroundObjectType TypeToBuild;
		public int ChanceOfPickingEntry;
		public AIPlot RequiredPlot;
		public int RequiredPlotMagnitude;
		public ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType TypeToBuild, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
		{
			this.TypeToBuild = TypeToBuild;
			this.ChanceOfPickingEntry = ChanceOfPickingEntry;
			this.RequiredPlot = RequiredPlot;
			this.RequiredPlotMagnitude = RequiredPlotMagnitude;
		}
	}
	/// <summary>
	/// Filled by the constructor with forcefield and weapon modules for every handled type.
	/// Builder-line types also get defense construction modules, and Nurturer-line types get
	/// facility construction modules.
	/// </summary>
	private readonly List<ModuleAutoBuildPossibilityTableEntry> ModuleAutoBuildPossibilityTable = new List<ModuleAutoBuildPossibilityTableEntry>();


	/// <summary>
	/// True if any row for this module type has its plot requirement met. Unlike GetModuleToBuild,
	/// it ignores weights and factory tech levels, so a module can pass here and still never be
	/// chosen there.
	/// </summary>
	public bool GetCanBuildModuleOfType(ForegroundObjectType ModuleType, List<Pair<AIPlot, int>> EnabledPlots)
	{
		foreach (ModuleAutoBuildPossibilityTableEntry item in ModuleAutoBuildPossibilityTable)
		{
			if (item.TypeToBuild == ModuleType && GetDoesPlotListContainPlot(EnabledPlots, item.RequiredPlot, item.RequiredPlotMagnitude))
					return true;
		}
		return false;
	}
	/// <summary>
	/// Picks a module for a slot. It keeps only table rows whose plot is enabled, whose module is
	/// in the slot's allowed list, whose unit data exists, and whose tech level the matching
	/// factory can reach. Among those, only rows at the highest tech level found survive, and a
	/// weighted draw chooses between them.
	/// </summary>
	public ForegroundObjectType GetModuleToBuild(ForegroundObjectType[] ModulesPossibleForSlot, List<Pair<AIPlot, int>> EnabledPlots, int LevelOfEquipmentFactoryAvailable, int LevelOfConstructionFactoryAvailable)
	{
		// Clears the shared static buffer left over from the previous call. Its contents are
		// meaningful only during this call.
		GetModuleToBuild_EligibleEntries.Clear();
		int TechLevel;
		// Starts at 0, so a module tech level below 0 would always be skipped by the comparison
		// below.
		int HighestTechLevelPicked = 0;
		ForegroundUnitType Unit;
		int TotalChancePickedAt = 0;
		ModuleAutoBuildPossibilityTableEntry item;
		// Outer loop over this type's rows, in constructor order. That order also becomes the
		// order of the later weighted walk.
		foreach (ModuleAutoBuildPossibilityTableEntry Entry in ModuleAutoBuildPossibilityTable)
		{
			item = Entry;
			if (GetDoesPlotListContainPlot(EnabledPlots, item.RequiredPlot, item.RequiredPlotMagnitude))
			{
				// Matches the row against every entry of the slot array. A module type listed
				// twice in that array adds the row twice, which doubles its weight.
				foreach (ForegroundObjectType PossibleModule in ModulesPossibleForSlot)
				{
					if (PossibleModule == item.TypeToBuild)
					{
						// A module type with no unit data in the database is skipped, because its
						// tech level and factory requirement cannot be read.
						if (DatabaseContent.UnitTypes[(int)item.TypeToBuild] != null)
						{
							Unit = DatabaseContent.UnitTypes[(int)item.TypeToBuild];
							// Modules flagged as needing the construction module factory are
							// limited by the construction factory level; all others are limited by
							// the equipment factory level.
							TechLevel = Unit.Immutable.RequiresConstructionModuleFactory ? LevelOfConstructionFactoryAvailable : LevelOfEquipmentFactoryAvailable;
							// Skips modules beyond what the relevant factory can produce. Example:
							// with an equipment factory level of 2, a level-3 weapon module is
							// skipped.
							if (Unit.Immutable.ModuleTechLevel > TechLevel)
								continue;
							// Skips modules below the best tech level found so far, so that lower
							// tiers never compete with higher ones.
							if (Unit.Immutable.ModuleTechLevel < HighestTechLevelPicked)
								continue;
							else if (Unit.Immutable.ModuleTechLevel > HighestTechLevelPicked)
							{
								// A strictly higher tier makes all earlier picks obsolete.
								// Example: if candidates arrive at levels 1, 2 and 2, the level-1
								// row is dropped when the first level-2 row appears, and the two
								// level-2 rows share the draw.
								GetModuleToBuild_EligibleEntries.Clear();
								TotalChancePickedAt = 0;
								HighestTechLevelPicked = Unit.Immutable.ModuleTechLevel;
							}
							// Rows at the current best level are added with their weight. The
							// total is kept in step with the buffer.
							GetModuleToBuild_EligibleEntries.Add(item);
							TotalChancePickedAt += item.ChanceOfPickingEntry;
						}
					}
				}
			}
		}
		// No candidates survived, so the slot gets None.
		if (GetModuleToBuild_EligibleEntries.Count <= 0)
			return ForegroundObjectType.None;
		else if (GetModuleToBuild_EligibleEntries.Count == 1)
			return GetModuleToBuild_EligibleEntries[0].TypeToBuild;
		else
		{
			// Draws from the AI loop's random, giving a value from 0 up to one less than the
			// summed weights of the surviving rows.
			int Choice = AILoop.Instance.AIRandom.Next(0, TotalChancePickedAt);
			foreach (ModuleAutoBuildPossibilityTableEntry Entry in GetModuleToBuild_EligibleEntries)
			{
				item = Entry;
				Choice -= item.ChanceOfPickingEntry;
				if (Choice <= 0)
					return item.TypeToBuild;
			}
			return ForegroundObjectType.None;
		}
	}
	/// <summary>
	/// Static scratch list shared by every instance and every call. GetModuleToBuild clears and
	/// refills it each time it runs.
	/// </summary>
	private static readonly List<ModuleAutoBuildPossibilityTableEntry> GetModuleToBuild_EligibleEntries = new List<ModuleAutoBuildPossibilityTableEntry>();



	/// <summary>
	/// One row of the drone preference table: a drone ship type, its weight, and the plot
	/// requirement.
	/// </summary>
	private class DronePreferenceTableEntry
	{
		public ShipType DroneShipType;
		public int ChanceOfPickingEntry;
		public AIPlot RequiredPlot;
		public int RequiredPlotMagnitude;
		public DronePreferenceTableEntry(ShipType DroneShipType, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
		{
			this.DroneShipType = DroneShipType;
			this.ChanceOfPickingEntry = ChanceOfPickingEntry;
			this.RequiredPlot = RequiredPlot;
			this.RequiredPlotMagnitude = RequiredPlotMagnitude;
		}
	}
	/// <summary>
	/// Only Besieger, Annihilator, Ninja and the two hybrid types add rows here. Every other type
	/// relies on the default weights in GetPreferabilityOfDroneType.
	/// </summary>
	private readonly List<DronePreferenceTableEntry> DronePreferenceTable = new List<DronePreferenceTableEntry>();
	
	/// <summary>
	/// Returns the draw weight of one candidate drone unit type for this subroutine type. It checks
	/// hard exclusions first, then the first table row for the ship type, then a fixed default.
	/// </summary>
	private int GetPreferabilityOfDroneType(ForegroundUnitType UnitData, int[] EnabledPlots)
	{
		// These ship types always get weight 0, before the table is even consulted.
		switch (UnitData.Immutable.ShipType)
		{
			case ShipType.Cutlass:
			case ShipType.Vampire:
			case ShipType.ZenithAutoBomb:
			case ShipType.ZenithViralShredder:
			case ShipType.SpireBladeSpawner:
			case ShipType.SpireMaw:
			case ShipType.SpireMiniRam:
			case ShipType.SpireStealthBattleship:
			case ShipType.SpireTractorPlatform:
			case ShipType.TackleDroneLauncher:
			case ShipType.NeinzulCombatCarrier:
			case ShipType.Powerslaver:
				return 0;
		}
		// Units that can use the Neinzul regenerator are also weighted 0, whatever the table says.
		if (UnitData.Immutable.CanUseNeinzulRegenerator)
			return 0;
		// Only the first row for a ship type is consulted. Once a row matches, the method returns
		// either its weight or 0 and never looks further.
		foreach (DronePreferenceTableEntry DronePreferenceTableEntry in DronePreferenceTable)
		{
			if (DronePreferenceTableEntry.DroneShipType == UnitData.Immutable.ShipType)
			{
				// Example: for Besieger with EXP2_Subroutines at magnitude 1 or more, a Bomber
				// gets weight 1000.
				if (EnabledPlots[(int)DronePreferenceTableEntry.RequiredPlot] >= DronePreferenceTableEntry.RequiredPlotMagnitude)
					return DronePreferenceTableEntry.ChanceOfPickingEntry;
				// A ship type listed in the table but with its plot requirement unmet gets 0, not
				// the default weight below.
				return 0;
			}
		}
		// Fallback for ship types that are neither excluded nor listed in this type's table.
		switch (UnitData.Immutable.ShipType)
		{
			case ShipType.ZenithElectricBomber:
			case ShipType.SentinelFrigate:
			case ShipType.ZenithBeamFrigate:
			case ShipType.ZenithMedicFrigate:
			case ShipType.ZenithSiegeEngine:
			case ShipType.SpireTractorPlatform:
			case ShipType.SpireStealthBattleship:
			case ShipType.SpireCorvette:
			case ShipType.SpireRailcluster:
			case ShipType.ZenithDevestator:
			case ShipType.ProtectorStarship:
				// These types fall back to a low weight of 10.
				return 10;
			default:
				// All remaining types fall back to a weight of 100, ten times the low group's.
				return 100;
		}
	}



	/// <summary>
	/// Weighted random pick of one unit type from the candidate list using the caller's generator.
	/// Each candidate's weight is stored by list position in a static buffer, and the method
	/// returns null when every weight is zero.
	/// </summary>
	public ForegroundUnitType PickUnitTypeForDrone(List<ForegroundUnitType> UnitTypesToChooseFrom, int[] EnabledPlots, MersenneTwister Random)
	{
		int TotalChance = 0;
		ForegroundUnitType AvailableUnit = null;
		// Fills the static weight buffer position by position; the second loop reads it back with
		// the same indices.
		for (int i = 0; i < UnitTypesToChooseFrom.Count; i++)
		{
			PickUnitTypeForDrone_ChanceByListIndex[i] = GetPreferabilityOfDroneType(UnitTypesToChooseFrom[i], EnabledPlots);
			TotalChance += PickUnitTypeForDrone_ChanceByListIndex[i];
			if (AvailableUnit == null)
				AvailableUnit = UnitTypesToChooseFrom[i];
		}
		// Returns null when no candidate has a positive weight, for example when every candidate
		// is excluded or lacks its plot.
		if (TotalChance <= 0)
			return null;
		else if (TotalChance == 1)
			return AvailableUnit;
		else
		{
			// Choice ranges from 0 up to TotalChance - 1.
			int Choice = Random.Next(0, TotalChance);
			for (int i = 0; i < UnitTypesToChooseFrom.Count; i++)
			{
				// Subtracting until the remainder goes negative gives each candidate exactly its
				// weight's share. Example: weights [1000, 100] give a total of 1100; draws 0–999
				// return the first candidate and 1000–1099 the second.
				Choice -= PickUnitTypeForDrone_ChanceByListIndex[i];
				if (Choice < 0)
					return UnitTypesToChooseFrom[i];
			}
			// Reached only if the subtraction loop never goes negative. Callers get null, as in
			// the zero-weight case.
			return null;
		}
	}
	/// <summary>
	/// Static weight buffer indexed by list position and shared across instances, so a candidate
	/// list may hold at most 2291 unit types.
	/// </summary>
	private static readonly int[] PickUnitTypeForDrone_ChanceByListIndex = new int[2291];



	/// <summary>
	/// Every constructed instance in OrderIndex order, filled by Initialize. UpdateForScale walks
	/// this list.
	/// </summary>
	public static readonly List<AISubroutineTypeData> ListOfAll = new List<AISubroutineTypeData>();
	/// <summary>
	/// Indexed by the integer value of the type. It has 23 slots, matching the bound of the loop in
	/// Initialize.
	/// </summary>
	public static readonly AISubroutineTypeData[] Dictionary = new AISubroutineTypeData[23];
	/// <summary>
	/// Target type used when a global rally call matures this subroutine. It stays None for types
	/// that do not assign it, such as Admiral, Builder or the hybrids.
	/// </summary>
	public readonly AISubroutineType GlobalRallyCallMaturesThisIntoType = AISubroutineType.None;


	/// <summary>
	/// Fills every table and limit for one type. The switch is the single place where per-type
	/// rules live, and types it does not handle end up with empty tables, no maturation and zero
	/// drones.
	/// </summary>
	public AISubroutineTypeData(AISubroutineType Type)
	{
		AISubroutineType = Type;
		// Always set before the availability check, so the name depends on this expansion's
		// status.
		AssociatedExpansion = Expansion.ChildrenOfNeinzul;
		// Availability is read from Game for this expansion, which means Game must answer
		// GetExpansionStatus by the time Initialize runs.
		ExpansionsStatus ModAvailability = (AssociatedExpansion == Expansion.None) ? ExpansionsStatus.Available : Game.GetExpansionStatus(AssociatedExpansion);
		// Example: Neophyte looks up the key "AISubroutineType_Name_Neophyte". If the expansion is
		// Missing, the name becomes "Neophyte*" and no localized text is used.
		if (ModAvailability != ExpansionsStatus.Missing)
			Name = Language.Current.GetValue("AISubroutineType_Name_" + AISubroutineType.ToString());
		else
			Name = AISubroutineType.ToString() + "*";
		// OrderIndex is the enum's integer value, which ties sort order to enum order.
		OrderIndex = (int)AISubroutineType;
		// Each case sets maturity level, missions, drone limit, modules and maturation for one
		// type. Paired cases then branch on the exact type to tell the defending variant from the
		// offense variant.
		switch (AISubroutineType)
		{
			// Entry tier, level 1. It defends planets, coordinates 16 drones before scaling, and
			// builds basic forcefield and weapon modules; the forcefield has weight 1 against 50
			// for each weapon.
			case AISubroutineType.Neophyte:
				MaturityLevel = 1;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 16;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				// 7 * 60 * 50 = 21000 points before this type can mature, or 100 when the testing
				// flag is set.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (7 * 60 * 50); // 7 Minutes to become Attacker (assuming Neophyte is Rank 1)
				// Matures into Attacker or Defender, weighted 60 to 40, both gated by
				// EXP2_Subroutines at magnitude 1.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Attacker, 60, AIPlot.EXP2_Subroutines, 1));
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Defender, 40, AIPlot.EXP2_Subroutines, 1));
				// A global rally call sends this type straight to Attacker, bypassing the weighted
				// choice.
				GlobalRallyCallMaturesThisIntoType = AISubroutineType.Attacker;
				break;
			// Level 2 attacker with 16 drones. It adds tier-II weapon modules.
			case AISubroutineType.Attacker:
				MaturityLevel = 2;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 16;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				// The only row in this type's module table that needs EXP2_AdvancedSubroutines;
				// without that plot, forcefield II never qualifies.
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				// 9 * 60 * 50 = 27000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (9 * 60 * 50); // 9 Minutes to become Captain (assuming Neophyte is Rank 1)
				// Matures into Captain or Besieger, weighted 30 to 70. A rally call picks
				// Besieger.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Captain, 30, AIPlot.EXP2_Subroutines, 1));
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Besieger, 70, AIPlot.EXP2_Subroutines, 1));
				GlobalRallyCallMaturesThisIntoType = AISubroutineType.Besieger;
				break;
			// Level 3 with 20 drones. Weapons go up to tier III, and only forcefield III needs the
			// advanced plot.
			case AISubroutineType.Captain:
				MaturityLevel = 3;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				// 11 * 60 * 50 = 33000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (11 * 60 * 50); // 11 Minutes to become Admiral (assuming Neophyte is Rank 1)
				// A single row, so when its plot is enabled maturation always yields Admiral.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Admiral, 1, AIPlot.EXP2_Subroutines, 1));
				GlobalRallyCallMaturesThisIntoType = AISubroutineType.Admiral;
				break;
			// Level 4 and the end of this line. With no threshold assigned, CanMature is false and
			// the maturation table stays empty.
			case AISubroutineType.Admiral:
				MaturityLevel = 4;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				// 28 drones before scaling. Only forcefield IV needs the advanced plot.
				MaximumCoordinatedDrones = 28;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 3 attacker with 20 drones. It is the first type here with drone preferences.
			case AISubroutineType.Besieger:
				MaturityLevel = 3;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				// 11 * 60 * 50 = 33000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (11 * 60 * 50); // 11 Minutes to become Annihilator (assuming Neophyte is Rank 1)
				// Both options need EXP2_AdvancedSubroutines. Without it the maturation draw finds
				// nothing eligible and returns None, even though CanMature is true.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Annihilator, 50, AIPlot.EXP2_AdvancedSubroutines, 1));
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Ninja, 50, AIPlot.EXP2_AdvancedSubroutines, 1));
				// Bomber and ZenithBombardment drones get weight 1000, against the default 100 or
				// 10 for unlisted types, so they dominate the drone draw.
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
				// A rally call sends this type to Annihilator.
				GlobalRallyCallMaturesThisIntoType = AISubroutineType.Annihilator;
				break;
			// Level 4 end state with 20 drones. Every module row, forcefield IV included, needs
			// only EXP2_Subroutines.
			case AISubroutineType.Annihilator:
				MaturityLevel = 4;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				// Same bombing drone preferences as Besieger.
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 4 end state with 20 drones and the same bombing drone preferences. Unlike
			// Annihilator, its forcefield IV row still needs the advanced plot.
			case AISubroutineType.Ninja:
				MaturityLevel = 4;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
				break;
			// The defending variant and its offense counterpart share level 2, 20 drones and the
			// same modules. Only their mission and maturation target differ, as set in the branch
			// below.
			case AISubroutineType.Defender:
			case AISubroutineType.DefenderOnOffense:
				MaturityLevel = 2;
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				// 9 * 60 * 50 = 27000 points, for both variants.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (9 * 60 * 50); // 9 Minutes to become Stalwart (assuming Neophyte is Rank 1)
				// Defender defends planets and matures into Stalwart. A rally call turns it into
				// DefenderOnOffense.
				if (AISubroutineType == AISubroutineType.Defender)
				{
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
					MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Stalwart, 1, AIPlot.EXP2_Subroutines, 1));
					GlobalRallyCallMaturesThisIntoType = AISubroutineType.DefenderOnOffense;
				}
				else
				{
					// DefenderOnOffense attacks planets and matures into StalwartOnOffense, so the
					// line stays on offense.
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
					MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.StalwartOnOffense, 1, AIPlot.EXP2_Subroutines, 1));
				}
				break;
			// Level 3 and 28 drones for both variants. None of their module rows needs the
			// advanced plot.
			case AISubroutineType.Stalwart:
			case AISubroutineType.StalwartOnOffense:
				MaturityLevel = 3;
				MaximumCoordinatedDrones = 28;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				// 11 * 60 * 50 = 33000 points, for both variants.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (11 * 60 * 50); // 11 Minutes to become Champion (assuming Neophyte is Rank 1)
				if (AISubroutineType == AISubroutineType.Stalwart)
				{
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
					// Stalwart needs EXP2_AdvancedSubroutines to become Champion, while
					// StalwartOnOffense needs only EXP2_Subroutines to become ChampionOnOffense.
					MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Champion, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
					// A rally call turns Stalwart into StalwartOnOffense.
					GlobalRallyCallMaturesThisIntoType = AISubroutineType.StalwartOnOffense;
				}
				else
				{
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
					MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.ChampionOnOffense, 1, AIPlot.EXP2_Subroutines, 1));
				}
				break;
			// Level 4 end state with 32 drones for both variants. No maturation threshold is set,
			// so neither can mature.
			case AISubroutineType.Champion:
			case AISubroutineType.ChampionOnOffense:
				MaturityLevel = 4;
				MaximumCoordinatedDrones = 32;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				// Champion defends, and a rally call turns it into ChampionOnOffense.
				// ChampionOnOffense attacks and has no rally target.
				if (AISubroutineType == AISubroutineType.Champion)
				{
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
					GlobalRallyCallMaturesThisIntoType = AISubroutineType.ChampionOnOffense;
				}
				else
				{
					MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
				}
				break;
			// Level 2 builder with 20 drones. Its mission is building defensive structures.
			case AISubroutineType.Builder:
				MaturityLevel = 2;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 20;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				// Defense construction module rows let the module picker place construction
				// modules alongside weapons.
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				// 9 * 60 * 50 = 27000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (9 * 60 * 50); // 9 Minutes to become Craftsman/Nurturer (assuming Neophyte is Rank 1)
				// Matures into Craftsman or Nurturer, weighted 75 to 25.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Craftsman, 75, AIPlot.EXP2_Subroutines, 1));
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Nurturer, 25, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 3 with 24 drones. It adds tier-II defense construction.
			case AISubroutineType.Craftsman:
				MaturityLevel = 3;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 24;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				// 11 * 60 * 50 = 33000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (11 * 60 * 50); // 11 Minutes to become Architect (assuming Neophyte is Rank 1)
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Architect, 1, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 4 with 24 drones. It adds tier-III defense construction.
			case AISubroutineType.Architect:
				MaturityLevel = 4;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 24;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				// 13 * 60 * 50 = 39000 points, the largest threshold assigned here.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (13 * 60 * 50); // 13 Minutes to become MasterBuilder (assuming Neophyte is Rank 1)
				// Becoming MasterBuilder needs the advanced plot.
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.MasterBuilder, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				break;
			// Level 5 end state with 28 drones and all four defense construction tiers.
			case AISubroutineType.MasterBuilder:
				MaturityLevel = 5;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 28;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 3 with 28 drones. Its mission is building subroutine facilities, and it has
			// facility construction modules up to tier II.
			case AISubroutineType.Nurturer:
				MaturityLevel = 3;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 28;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				// 11 * 60 * 50 = 33000 points.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (11 * 60 * 50); // 11 Minutes to become Matron (assuming Neophyte is Rank 1)
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Matron, 1, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 4 with 32 drones. Facility construction goes up to tier III.
			case AISubroutineType.Matron:
				MaturityLevel = 4;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 32;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				// 13 * 60 * 50 = 39000 points. Becoming Queen needs the advanced plot.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (13 * 60 * 50); // 13 Minutes to become Queen (assuming Neophyte is Rank 1)
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Queen, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
				break;
			// Level 5 end state with 36 drones and all four facility construction tiers.
			case AISubroutineType.Queen:
				MaturityLevel = 5;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
				MaximumCoordinatedDrones = 36;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 5 hybrid whose mission is recovering an artifact.
			case AISubroutineType.SuperHybridInvestigator:
				MaturityLevel = 5;
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.RecoverArtifact, 1, AIPlot.EXP2_Subroutines, 1));
				// 60 drones before scaling, or 10 under the testing flag.
				MaximumCoordinatedDrones = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 10 : 60;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				// 5 * 60 * 50 = 15000 points, the smallest threshold assigned here. Once reached,
				// it matures into the artifact-carrying hybrid.
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : (5 * 60 * 50); // 5 Minutes to become Artifact Hybrid (assuming Neophyte is Rank 1)
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.SuperHybridInvestigatorWithArtifact, 1, AIPlot.EXP2_Subroutines, 1));
				// Shield drones get weight 1000, and the listed frigates and Spire types get 750
				// each, instead of their default weight of 10.
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Shield, 1000, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithElectricBomber, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SentinelFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithMedicFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithSiegeEngine, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireTractorPlatform, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireStealthBattleship, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireCorvette, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireRailcluster, 750, AIPlot.EXP2_Subroutines, 1));
				break;
			// Level 5 hybrid with three construction missions. It has no maturation threshold.
			case AISubroutineType.SuperHybridInvestigatorWithArtifact:
				MaturityLevel = 5;
				// The magnitude of EXP2_AdvancedSubroutines unlocks these missions one by one: 2
				// for the antagonizer, 4 for the converter and 7 for the annihilator.
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonAntagonizer, 1, AIPlot.EXP2_AdvancedSubroutines, 2));
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonConverter, 1, AIPlot.EXP2_AdvancedSubroutines, 4));
				MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonAnnihilator, 1, AIPlot.EXP2_AdvancedSubroutines, 7));
				// 80 drones before scaling, or 10 under the testing flag.
				MaximumCoordinatedDrones = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 10 : 80;
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
				// The only row anywhere in the table for the antagonizer construction module.
				ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DysonAntagonizerConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
				// Same preference weights as the other hybrid. When a ship type appears in more
				// than one row, only the first row is ever read.
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Shield, 1000, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithElectricBomber, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SentinelFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithMedicFrigate, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithSiegeEngine, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireTractorPlatform, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireStealthBattleship, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireCorvette, 750, AIPlot.EXP2_Subroutines, 1));
				DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireRailcluster, 750, AIPlot.EXP2_Subroutines, 1));
				break;
		}
		// Must come after the switch, so that the snapshot holds the final per-type limit that
		// UpdateForScale scales from.
		NonScaledMaximumCoordinatedDrones = MaximumCoordinatedDrones;
	}



	/// <summary>
	/// Guard that makes Initialize run only once. Later calls return at once and keep the existing
	/// instances.
	/// </summary>
	private static bool HasInitialized = false;
	/// <summary>
	/// Builds every type's data and fills ListOfAll and Dictionary. It is not re-run, so anything
	/// the constructors read, such as language text and expansion status, is captured at the first
	/// call.
	/// </summary>
	public static void Initialize()
	{
		if (HasInitialized)
			return;
		HasInitialized = true;
		AISubroutineTypeData Type;
		// The loop variable shadows the enum's name, so global:: is needed to reach the enum. It
		// covers every integer value from None up to 22.
		for (AISubroutineType AISubroutineType = global::AISubroutineType.None; (int)AISubroutineType < 23; ++AISubroutineType)
		{
			// Each instance is stored both in the list, which is sorted below, and by index in
			// Dictionary, which keeps enum positions.
			Type = new AISubroutineTypeData(AISubroutineType);
			ListOfAll.Add(Type);
			Dictionary[(int)AISubroutineType] = Type;
		}
		// Sorting is done once, after all instances exist.
		SortList(ListOfAll);
	}

	/// <summary>
	/// Orders by OrderIndex and breaks ties by Name. Since OrderIndex is the enum value, names
	/// matter only when two entries share a value.
	/// </summary>
	private static void SortList(List<AISubroutineTypeData> ListToSort)
	{
		ListToSort.Sort((AISubroutineTypeData s1, AISubroutineTypeData s2) =>
		{
			// Compares the enum-derived order first.
			int Comp = s1.OrderIndex.CompareTo(s2.OrderIndex);
			if (Comp != 0)
				return Comp;
			// Name comparison uses culture-aware string ordering.
			return s1.Name.CompareTo(s2.Name);
		});
	}

	/// <summary>
	/// Rescales every type's drone limit to the current unit cap setting, always from the unscaled
	/// value. Before Initialize, ListOfAll is empty and this does nothing.
	/// </summary>
	public static void UpdateForScale()
	{
		foreach (AISubroutineTypeData Entry in ListOfAll)
		{
			// Unit cap scale types not listed here leave the current limit unchanged.
			switch (Game.Instance.Options.UnitCapScale.Type)
			{
				case UnitCapScaleType.UltraLow:
					// Shifting right by 3 divides by 8 and discards the remainder. Example:
					// Queen's 36 becomes 4, and Neophyte's 16 becomes 2.
					Entry.MaximumCoordinatedDrones = Entry.NonScaledMaximumCoordinatedDrones >> 3;
					break;
				case UnitCapScaleType.Low:
					// Divides by 4: 36 becomes 9 and 16 becomes 4.
					Entry.MaximumCoordinatedDrones = Entry.NonScaledMaximumCoordinatedDrones >> 2;
					break;
				case UnitCapScaleType.Normal:
					// Divides by 2: 36 becomes 18 and 16 becomes 8.
					Entry.MaximumCoordinatedDrones = Entry.NonScaledMaximumCoordinatedDrones >> 1;
					break;
				case UnitCapScaleType.High:
					// High uses the full unscaled limit, for example 36 for Queen.
					Entry.MaximumCoordinatedDrones = Entry.NonScaledMaximumCoordinatedDrones;
					break;
			}
		}
	}
}
