/*
 * Builds hop-count routes between planets by flood-filling a distance from one or more seed
 * planets into each planet's WorkingDistanceFromTargetPlanet, then walking from the start to any
 * linked planet with a smaller distance. The shortest-path methods seed the flood at the
 * destination, so the walk runs downhill toward it. The distances, a static working array and two
 * static scratch lists are shared by every call, so each flood overwrites the previous one. The
 * file also picks the nearest planet holding a given object type, scores attack difficulty outward
 * from a source planet, issues scrap commands and formats paths for logs.
 */
using System;
using System.Collections.Generic;

public static class AIRouting
{
	public static bool LOG_ROUTING = false;

	/// <summary>
	/// Holds the planets gathered by the last flood so the expansion passes can rescan them without
	/// touching the global list; both flood methods refill it from index zero.
	/// </summary>
	private static readonly AIPlanet[] workingPlanetArray_FindDistancesFromPlanets = new AIPlanet[500];

	#region (Public) FillListWithShortestPathBetweenPlanets Methods
	// IgnoreHostilityOfDestPlanet when true will make hostility not matter for the last hop to the target (use case would probably be a Mission to Attack Planet) -- but it won't affect the StartPlanet
	public static List<AIPlanet> FindShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets)
	{
		// Keeps both hostility exemptions off and applies no strength threshold.
		return FindShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, false, false);
	}

	public static List<AIPlanet> FindShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets, bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet)
	{
		List<AIPlanet> result = new List<AIPlanet>();
		// A new list is allocated per call, so a caller can keep several returned paths at once,
		// as the nearest-object search does.
		FillListWithShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, Mat.Zero, IgnoreHostilityOfStartPlanet, IgnoreHostilityOfDestPlanet, result);
		return result;
	}

	public static void FillListWithShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets, List<AIPlanet> ListToFill)
	{
		FillListWithShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, Mat.Zero, false, false, ListToFill);
	}

	/// <summary>
	/// The returned list excludes StartPlanet and ends with DestPlanet; it is empty when no route
	/// exists, and also when StartPlanet equals DestPlanet, because the walk loop never runs.
	/// </summary>
	public static List<AIPlanet> FillListWithShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan, bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet, List<AIPlanet> ListToFill)
	{
		// ListToFill is reused, so stale entries from an earlier route must go before the early
		// return below.
		ListToFill.Clear();

		// Quick case for when we're moving 1 hop to EXACTLY where we want to go (we're not doing "To Planet" missions where we can go close and stop, we're moving to the specific planet's space)
		if (StartPlanet.LinkedPlanets.Contains(DestPlanet))
		{
			ListToFill.Add(DestPlanet);
			return ListToFill;
		}

		// Distances are counted from DestPlanet, so each planet's value is its hop count to the
		// destination and -1 marks a planet the flood never reached.
		FindDistancesFromPlanets(AllowPlayerPlanets, IgnoreHostilityOfPlanetsWithStrengthLessThan, IgnoreHostilityOfStartPlanet ? StartPlanet : null, IgnoreHostilityOfDestPlanet, DestPlanet);

		AIPlanet CurrentPlanet = StartPlanet;
		AIPlanet LastPlanet = CurrentPlanet;
		// Each pass moves one hop to a linked planet closer to the destination, so a path of n
		// hops takes n passes.
		while (CurrentPlanet != DestPlanet)
		{
			for (int i = 0; i < CurrentPlanet.LinkedPlanets.Count; i++)
			{
				AIPlanet newWayPoint = CurrentPlanet.LinkedPlanets[i];
				// DestPlanet is allowed even if it is an obstacle, since it is the goal and is
				// never routed through.
				if (newWayPoint.WorkingDistanceFromTargetPlanet == -1 || (newWayPoint.IsObstacle && newWayPoint != DestPlanet))
					continue; // Planet is obstacle or blocked by player

				// The first closer neighbour in link order wins; for example, if links B and C
				// both have distance 2 from a planet at 3, whichever appears first in
				// LinkedPlanets is taken.
				if (newWayPoint.WorkingDistanceFromTargetPlanet < CurrentPlanet.WorkingDistanceFromTargetPlanet)
				{
					CurrentPlanet = newWayPoint;
					ListToFill.Add(CurrentPlanet);
					break;
				}
			}

			// No closer neighbour was found, which happens when the start itself has distance -1;
			// returning a cleared list marks the route unreachable instead of looping forever.
			if (CurrentPlanet == LastPlanet)
			{
				ListToFill.Clear();
				return ListToFill;
			}

			LastPlanet = CurrentPlanet;
		}

		return ListToFill;
	}
	#endregion

	/// <summary>
	/// Same breadth-first flood as FindDistancesFromPlanets but with no ownership or hostility
	/// filtering; only obstacles stop expansion, and an obstacle still receives its own distance.
	/// </summary>
	public static void FindDistancesFromPlanets_IgnoringOwnershipAndHostility(params AIPlanet[] StartingPlanets)
	{
		int numPlanets = 0;
		for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
		{
			AIPlanet CurrentPlanet = AILoop.Instance.globalPlanetsList[i];
			if (CurrentPlanet == null)
			{
				AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed("AIRouting.SendReinforcements:ParanoiaAssert21");
				return;
			}

			workingPlanetArray_FindDistancesFromPlanets[numPlanets++] = CurrentPlanet;
			// -1 means unvisited; the expansion step below only assigns distances to planets still
			// below zero.
			CurrentPlanet.WorkingDistanceFromTargetPlanet = -1;
		}

		if (StartingPlanets.Length == 0 || StartingPlanets == null)
			return;

		bool foundAny = false;
		for (int i = 0; i < StartingPlanets.Length; i++)
		{
			if (StartingPlanets[i] != null)
			{
				StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
				foundAny = true;
			}
		}

		if (!foundAny)
			return;

		// Each pass expands only from planets at distance fillDist - 1, e.g. pass 1 gives the
		// seeds' neighbours 1 and pass 2 gives their unvisited neighbours 2; the loop ends on the
		// first pass that sets nothing new, at the cost of rescanning every planet per pass.
		int fillDist = 0;
		int numLastSet = 1;
		while (numLastSet > 0)
		{
			fillDist++;
			int lookForDist = fillDist - 1;
			numLastSet = 0;

			for (int i = 0; i < numPlanets; i++)
			{
				AIPlanet CurrentPlanet = workingPlanetArray_FindDistancesFromPlanets[i];
				if (CurrentPlanet.IsObstacle)
					continue;

				if (CurrentPlanet.WorkingDistanceFromTargetPlanet == lookForDist)
				{ // (Set distance for planets on this hop)
					for (int k = 0; k < CurrentPlanet.LinkedPlanets.Count; k++)
					{
						AIPlanet W = CurrentPlanet.LinkedPlanets[k];
						if (W.WorkingDistanceFromTargetPlanet < 0) // Only set if not yet visited
						{
							W.WorkingDistanceFromTargetPlanet = fillDist;
							numLastSet++;  // Only keep expanding "flood fill" if at least one new planet was found
						}
					}
				}
			}
		}
	}

	#region FindDistancesFromPlanets
	/// <summary>
	/// Breadth-first flood from StartingPlanets that leaves player-controlled planets at -1 unless
	/// AllowPlayerPlanets is set or an exemption applies, so routes built on it detour around them.
	/// </summary>
	public static void FindDistancesFromPlanets(bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan, AIPlanet IgnoreHostilityOfThisPlanet, bool IgnoreHostilityOfStartingPlanets, params AIPlanet[] StartingPlanets)
	{
		int numPlanets = 0;
		for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
		{
			AIPlanet CurrentPlanet = AILoop.Instance.globalPlanetsList[i];
			if (CurrentPlanet == null)
			{
				AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed("AIRouting.SendReinforcements:ParanoiaAssert21");
				return;
			}

			workingPlanetArray_FindDistancesFromPlanets[numPlanets++] = CurrentPlanet;
			CurrentPlanet.WorkingDistanceFromTargetPlanet = -1;
		}

		if (StartingPlanets.Length == 0 || StartingPlanets == null)
			return;

		bool foundAny = false;
		for (int i = 0; i < StartingPlanets.Length; i++)
		{
			if (StartingPlanets[i] != null)
			{
				StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
				foundAny = true;
			}
		}

		if (!foundAny)
			return;

		int fillDist = 0;
		int lookForDist;
		int numLastSet = 1;
		while (numLastSet > 0)
		{
			fillDist++;
			lookForDist = fillDist - 1;
			numLastSet = 0;

			for (int i = 0; i < numPlanets; i++)
			{
				AIPlanet CurrentPlanet = workingPlanetArray_FindDistancesFromPlanets[i];
				if (CurrentPlanet.WorkingDistanceFromTargetPlanet == lookForDist)
				{ // (Set distance for planets on this hop)
					if (CurrentPlanet.IsObstacle)
						continue;
					for (int k = 0; k < CurrentPlanet.LinkedPlanets.Count; k++)
					{
						AIPlanet W = CurrentPlanet.LinkedPlanets[k];
						if (W.WorkingDistanceFromTargetPlanet < 0) // Only set if not yet visited
						{
							// Controlling player numbers 0 through 7 count as player-controlled
							// here, matching the split used by AIPlayer.AreSameTeam.
							if (!AllowPlayerPlanets && W.ControllingPlayer >= 0 && W.ControllingPlayer < 8)
							{
								bool ignoreHostile = false;
								if (IgnoreHostilityOfStartingPlanets)
								{
									for (int s = 0; s < StartingPlanets.Length; s++)
										if (StartingPlanets[s] == W)
										{ ignoreHostile = true; break; }
								}
								if (!ignoreHostile && IgnoreHostilityOfThisPlanet == W)
									ignoreHostile = true;
								// A threshold of zero turns the strength exemption off; otherwise
								// a planet whose human local strength is below it is treated as
								// passable.
								if (!ignoreHostile && IgnoreHostilityOfPlanetsWithStrengthLessThan > 0)
								{
									if (W.GetHumanLocalStrength() < IgnoreHostilityOfPlanetsWithStrengthLessThan)
										ignoreHostile = true;
								}
								if (!ignoreHostile)
									continue;
							}

							// A blocked planet stays at -1, so the flood never expands through it;
							// it can still be reached later from another side only if an exemption
							// applies.
							W.WorkingDistanceFromTargetPlanet = fillDist;
							numLastSet++;  // Only keep expanding "flood fill" if at least one new planet was found
						}
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Appends to ListToFill without clearing it; checks the allied ship-type counts at team index
	/// 1 on each planet.
	/// </summary>
	public static void FillListOfPlanetsWithAtLeastOneOfThisObjectType(List<AIPlanet> ListToFill, ForegroundObjectType TypeToFind, int IgnorePlanetIfHasThisManyHostileShips)  // Set IgnorePlanetIfHasThisManyHostileShips to zero to disable
	{
		int[] WorkingCountArray;
		AIPlanet workingPlanet;
		for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
		{
			workingPlanet = AILoop.Instance.globalPlanetsList[i];
			if (IgnorePlanetIfHasThisManyHostileShips > 0)
			{
				// The skip happens once the enemy count reaches the value, not only when it
				// exceeds it.
				if (workingPlanet.TeamUnits[1].EnemyUnits.Count >= IgnorePlanetIfHasThisManyHostileShips)
					continue;
			}
			WorkingCountArray = workingPlanet.TeamUnits[1].AlliedShipTypeCounts;
			if (WorkingCountArray[(int)TypeToFind] > 0)
				ListToFill.Add(workingPlanet);
		}
	}

	public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(AIPlanet StartPlanet, ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets)
	{
		return FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(StartPlanet, TypeToFind, PreferFriendlyPlanets, false, 0);
	}

	static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList = new List<AIPlanet>();
	/// <summary>
	/// Returns null when no planet holds the type; otherwise the chosen path, which may be empty
	/// when the start itself holds the type.
	/// </summary>
	public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(AIPlanet StartPlanet, ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets, bool IgnoreHostilityOfStartPlanet, int IgnorePlanetWithObjectIfMoreThanThisManyEnemies)  // Set IgnorePlanetWithObjectIfMoreThanThisManyEnemies to zero to disable
	{
		FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList.Clear();
		FillListOfPlanetsWithAtLeastOneOfThisObjectType(FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList, TypeToFind, IgnorePlanetWithObjectIfMoreThanThisManyEnemies);

		AIPlanet bestDest = null;
		List<AIPlanet> bestPath = null;
		bool isBestPreferred = false;
		List<AIPlanet> workingPath;

		// Each candidate triggers a fresh flood, so cost grows with the number of matching
		// planets.
		foreach (AIPlanet workingPlanet in FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList)
		{
			if (PreferFriendlyPlanets)
			{
				workingPath = FindShortestPathBetweenPlanets(StartPlanet, workingPlanet, false, IgnoreHostilityOfStartPlanet, false);
				// With PreferFriendlyPlanets, a route avoiding player planets beats any route that
				// needs them, and among such routes the shorter wins.
				if ((workingPath.Count > 0 || StartPlanet == workingPlanet) &&
					(bestDest == null || (!isBestPreferred || workingPath.Count < bestPath.Count)))
				{
					bestDest = workingPlanet;
					bestPath = workingPath;
					isBestPreferred = true;
				}
			}
			// The fallback runs only until some friendly-only route has been found, and then
			// allows player planets.
			if (! PreferFriendlyPlanets || ! isBestPreferred)
			{
				workingPath = FindShortestPathBetweenPlanets(StartPlanet, workingPlanet, true);
				bool workingReachable = workingPath.Count > 0 || StartPlanet == workingPlanet;
				bool bestReachable = bestDest != null && (bestPath.Count > 0 || StartPlanet == bestDest);
				// The first candidate is accepted even if unreachable; after that, a reachable
				// path replaces an unreachable best, and among reachable ones fewer hops wins.
				if (bestDest == null || (workingReachable && (!bestReachable || workingPath.Count < bestPath.Count)))
				{
					bestDest = workingPlanet;
					bestPath = workingPath;
					isBestPreferred = false;
				}
			}
		}
		return bestPath;
	}
	#region Router Debug Methods
	/// <summary>
	/// Joins planet numbers with colons, e.g. planets 3, 7, 12 give "3:7:12"; null or empty paths
	/// give an empty string.
	/// </summary>
	public static string ConvertPathToString(List<AIPlanet> Path)
	{
		string result = "";
		if (Path != null)
		{
			foreach (AIPlanet PathStep in Path)
			{
				if (result != "")
					result += ":";

				result += PathStep.PlanetNumber;
			}
		}
		return result;
	}
	#endregion

	public static int AIScrapShip(AIUnit Unit)
	{
		GameCommand command = GameCommand.Create(GameCommandType.ScrapUnits, true);
		command.Fill(Unit.FGObjectNumber);
		// The command's AICommand number is stored on the unit before the request is sent, and the
		// same number is returned to the caller.
		Unit.LastAICommand = command.AICommand;
		if (Unit.FGObjectNumber == AILoop.Debug_LogAILogicConcerningUnitID)
			AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Sending Scrap Command for unit, CommandNumber=").Add(Unit.LastAICommand).Add(Environment.NewLine);
		AILoop.Instance.RequestCommand(command);
		return command.AICommand;
	}

	static readonly List<AIPlanet> temp_PlanetsList = new List<AIPlanet>();
	/// <summary>
	/// Breadth-first from SourcePlanet, each planet's difficulty is its parent's difficulty plus 2,
	/// plus its own balance of power divided by balanceAdjustment; planets not linked to the source
	/// keep zero.
	/// </summary>
	public static void AssignAttackDifficultyValuesToAllPlanetsFrom(AIPlanet SourcePlanet, FInt StrengthOfAvailableForces)
	{
		temp_PlanetsList.Clear();

		// Halving the available strength sets how much power imbalance counts as one difficulty
		// point; the floor of 1 prevents division by zero, e.g. strength 1 halves to 0 and becomes
		// 1.
		int balanceAdjustment = (StrengthOfAvailableForces / 2).IntValue;
		if (balanceAdjustment < 1)
			balanceAdjustment = 1;

		// Reset working BoP for all planets
		for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; ++i)
		{
			AIPlanet P = AILoop.Instance.globalPlanetsList[i];
			if (P == null) return;

			P.WorkingDifficultyOfAttackingThisPlanet = 0;

			FInt humanStrength = P.GetHumanLocalAndNearbyMobileStrength();
			humanStrength /= AITactics.GetOverallAIEagernessToAttackMultiplier(null);
			// The balance is human strength, scaled down by the AI eagerness multiplier, minus AI
			// strength, floored at zero, so only planets where humans outweigh the AI add
			// difficulty.
			P.WorkingBalanceOfPowerOnThisPlanet = (humanStrength - P.GetAILocalStrength()).IntValue;
			if (P.WorkingBalanceOfPowerOnThisPlanet < 0)
				P.WorkingBalanceOfPowerOnThisPlanet = 0;
		}

		List<AIPlanet> PlanetsToConsiderNextIteration = temp_PlanetsList;
		PlanetsToConsiderNextIteration.Add(SourcePlanet);

		// The list doubles as queue and visited set; i marks the processed prefix and each outer
		// pass handles the batch added during the previous one.
		for (int i = 0; i < PlanetsToConsiderNextIteration.Count; )
		{
			int iterationCount = PlanetsToConsiderNextIteration.Count;  // (By caching count, we can have adds below that get caught next time instead of in same iteration (avoids O(n^2) and could more directly allow use of List.ForEach for this loop, if wanted)
			for (; i < iterationCount; ++i)
			{
				AIPlanet sourcePlanet = PlanetsToConsiderNextIteration[i];
				// Example: with balanceAdjustment 5 and source BoP 15 the source scores 3; a
				// neighbour with BoP 0 scores 3 + 2 = 5; its neighbour with BoP 10 scores 5 + 2 +
				// 2 = 9.
				sourcePlanet.WorkingDifficultyOfAttackingThisPlanet += (sourcePlanet.WorkingBalanceOfPowerOnThisPlanet / balanceAdjustment);

				for (int k = 0; k < sourcePlanet.LinkedPlanets.Count; ++k)
				{
					AIPlanet newTarget = sourcePlanet.LinkedPlanets[k];
					// Only process a planet that hasn't been considered yet
					if (!PlanetsToConsiderNextIteration.Contains(newTarget))
					{
						PlanetsToConsiderNextIteration.Add(newTarget);
						// Set at discovery, before the planet's own balance is added when it is
						// processed in the next batch.
						newTarget.WorkingDifficultyOfAttackingThisPlanet = sourcePlanet.WorkingDifficultyOfAttackingThisPlanet + 2;
					}
				}
			}
		}
		temp_PlanetsList.Clear();
	}
}
