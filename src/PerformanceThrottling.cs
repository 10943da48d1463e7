/*
 * Meters out per-player work budgets, in points, for ten players and twenty-five action
 * categories, and remembers where each budget was last drawn on so a later pass can skip ahead.
 * Callers set CurrentPlanetIndex and CurrentFGObjectIndex as they walk planets and objects, ask
 * GetThrottlePermits before doing throttled work and call DeductFromThrottle after it.
 * InitializeThrottlesForThisTurn zeroes the categories from CollisionChecks upward and then sets
 * budgets for indices 0 to 19 each turn. UpdateThrottlesForNewCycle sets indices 20 to 24 each
 * cycle. All state is static and shared, and Initialize resets it.
 */
using System;
using System.Linq;
using System.Text;


public static class PerformanceThrottling
{
	/// <summary>
	/// A slot index is PlayerNumber * 25 + category, so player 3's category 4 sits at 79.
	/// </summary>
	public const int THROTTLES_PER_PLAYER = 25;
	/// <summary>
	/// Categories below this value count as per-turn throttles, and it and every higher one as
	/// per-cycle throttles, when deciding which resume markers to clear.
	/// </summary>
	private const ActionThrottlingCategory FIRST_PER_CYCLE_THROTTLE = ActionThrottlingCategory.CollisionChecks;
	/// <summary>
	/// The number of throttles per player * the number of players = the size of that array
	/// </summary>
	public static Int32[] RemainingThrottlingPointsByPlayerAndCategory = new Int32[THROTTLES_PER_PLAYER * 10];

	/// <summary>
	/// Resume markers hold the planet and object index current at the last deduction, or -1 when
	/// cleared; GetThrottlePermits refuses work at or before that position.
	/// </summary>
	public static Int32[] PlanetIDAtWhichToResumeByPlayerAndCategory = new Int32[THROTTLES_PER_PLAYER * 10];
	public static Int32[] FGObjectNumberAtWhichToResumeByPlayerAndCategory = new Int32[THROTTLES_PER_PLAYER * 10];

	/// <summary>
	/// Both GetThrottlePermits and DeductFromThrottle read these, so the caller must keep them
	/// current while walking planets and objects.
	/// </summary>
	public static Int32 CurrentPlanetIndex = -1;
	public static Int32 CurrentFGObjectIndex = -1;
	
	/// <summary>
	/// DeductFromThrottle adds this to the next CollisionChecks deduction and then resets it to
	/// zero.
	/// </summary>
	public static Int32 ApproximateCostOfLastCollisionCheck = 0;
	public static Int32 ApproximateCostOfLastTryFindOther = 0;
	public static Int32 ApproximateCostOfLastTryProtections = 0;

	/// <summary>
	/// Cached debug text and the game second, turn and cycle it was built for, so repeated requests
	/// within one cycle reuse it.
	/// </summary>
	static string LastDebugThrottleText = "";
	static int LastDebugThrottleTextGameSecond = -1;
	static int LastDebugThrottleTextGameTurn = -1;
	static int LastDebugThrottleTextGameCycle = -1;

	/// <summary>
	/// Leaves every slot of all ten players with no points and a cleared resume marker.
	/// </summary>
	public static void Initialize()
	{
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < THROTTLES_PER_PLAYER; j++)
			{
				RemainingThrottlingPointsByPlayerAndCategory[i * THROTTLES_PER_PLAYER + j] = 0;
				PlanetIDAtWhichToResumeByPlayerAndCategory[i * THROTTLES_PER_PLAYER + j] = -1;
				FGObjectNumberAtWhichToResumeByPlayerAndCategory[i * THROTTLES_PER_PLAYER + j] = -1;
			}
		}
	}

	public static void InitializeThrottlesForThisTurn()
	{

		for (int i = 0; i < 10; i++)
		{
			Int32 playerValueOffset = i * THROTTLES_PER_PLAYER;
			//first, check to see if there's any unresolved per-turn throttles that need us to resume
			for (int j = 0; j < (int)FIRST_PER_CYCLE_THROTTLE; j++)
			{
				// A budget still above zero means the last pass did not run dry, so the markers
				// are cleared and the next pass starts from the beginning; a spent budget keeps
				// its marker so work resumes after it. This reads last turn's values, so it must
				// run before the refills below.
				if (RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + j] > 0)
				{
					PlanetIDAtWhichToResumeByPlayerAndCategory[playerValueOffset + j] = -1;
					FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerValueOffset + j] = -1;
				}
			}

			//zeroing out all per-cycle throttles
			for (int j = (int)FIRST_PER_CYCLE_THROTTLE; j < THROTTLES_PER_PLAYER; j++)
			{
				// Zeroing first means any category not given a value below starts with no budget.
				RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + j] = 0;
			}

			// Doubles the budgets of indices 0 to 14; for example index 3 gets 150 * 2 = 300,
			// while indices 15 to 19 take their values as written.
			int mod = 2;

			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 13] = 50 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 0] = 100 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 1] = 50 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 2] = 25 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 7] = 100 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 8] = 25 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 12] = 10 * mod;

			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 3] = 150 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 4] = 50 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 5] = 25 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 6] = 10 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 9] = 100 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 10] = 50 * mod;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 11] = 50 * mod;
			
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 14] = 150 * mod;

			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 15] = 50;

			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 16] = 10;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 17] = 4000;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 18] = 1;
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 19] = 4;
		}
	}

	public static void UpdateThrottlesForNewCycle()
	{
		for (int i = 0; i < 10; i++)
		{
			Int32 playerValueOffset = i * THROTTLES_PER_PLAYER;
			//check to see if there's any unresolved per-cycle throttles that need us to resume
			for (int j = (int)FIRST_PER_CYCLE_THROTTLE; j < THROTTLES_PER_PLAYER; j++)
			{
				// Same rule as the per-turn check: only spent per-cycle budgets keep their marker,
				// and this must happen before the values below overwrite the old points.
				if (RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + j] > 0)
				{
					PlanetIDAtWhichToResumeByPlayerAndCategory[playerValueOffset + j] = -1;
					FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerValueOffset + j] = -1;
				}
			}

			//now set all the per-cycle things
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 20] = 50000; //set extremely high.
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 21] = 3; //this is set fairly low to make sure everyone can do at least some AI when there are a lot of objects
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 22] = 10000; //set extremely high.
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 23] = 5; //this is set fairly low to make sure everyone can do at least some AI when there are a lot of objects
			RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + 24] = 1000; //set extremely high.
		}
	}

	/// <summary>
	/// With a marker at (5, 12), a current position of (4, anything) or (5, 12) gives false, while
	/// (5, 13) or (6, 0) gives true only if points remain. A cleared marker (-1, -1) lets any
	/// position from planet 0 onward through.
	/// </summary>
	public static Boolean GetThrottlePermits(Int32 PlayerNumber, ActionThrottlingCategory Throttle)
	{
		Int32 throttleValueOffset = (PlayerNumber * THROTTLES_PER_PLAYER) + (Int32)Throttle;
		Int32 planetIdentForThrottle = PlanetIDAtWhichToResumeByPlayerAndCategory[throttleValueOffset];
		if (CurrentPlanetIndex - planetIdentForThrottle < 0 //we're totally before the last solar system our AI was in
			|| (CurrentPlanetIndex - planetIdentForThrottle == 0 &&
			CurrentFGObjectIndex <= FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleValueOffset]))
		{
			return false;
		}

		return RemainingThrottlingPointsByPlayerAndCategory[throttleValueOffset] > 0;
	}

	public static void DeductFromThrottle(Int32 PlayerNumber, ActionThrottlingCategory Throttle, Int32 Amount)
	{
		Int32 throttleValueOffset = (PlayerNumber * THROTTLES_PER_PLAYER) + (Int32)Throttle;
		// Recording the position means later permits at or before this spot are refused until a
		// turn or cycle update clears the marker.
		PlanetIDAtWhichToResumeByPlayerAndCategory[throttleValueOffset] = CurrentPlanetIndex;
		FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleValueOffset] = CurrentFGObjectIndex;
		//special case for collision checks
		switch (Throttle)
		{
			case ActionThrottlingCategory.CollisionChecks:
				Amount += ApproximateCostOfLastCollisionCheck;
				ApproximateCostOfLastCollisionCheck = 0;
				break;
		}

		// Nothing clamps the result, so remaining points can go below zero, and GetThrottlePermits
		// then refuses.
		RemainingThrottlingPointsByPlayerAndCategory[throttleValueOffset] -= Amount;
	}

	public static void WriteDebugThrottleTextToStringBuilder(StringBuilder Builder)
	{
		// Outside a running game the last built text is returned unchanged.
		if (Game.Instance.RunStatus != RunStatus.Running)
		{
			Builder.Append(LastDebugThrottleText);
			return;
		}
		if (Game.Instance.GameSecond == LastDebugThrottleTextGameSecond && Game.Instance.ProcessingTurn == LastDebugThrottleTextGameTurn && Game.Instance.ProcessCycle == LastDebugThrottleTextGameCycle)
		{
			Builder.Append(LastDebugThrottleText);
			return;
		}
		LastDebugThrottleTextGameSecond = Game.Instance.GameSecond;
		LastDebugThrottleTextGameTurn = Game.Instance.ProcessingTurn;
		LastDebugThrottleTextGameCycle = Game.Instance.ProcessCycle;
		StringBuilder temp = new StringBuilder();
		// Starts at GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST, so categories with a lower
		// value are never listed.
		for (ActionThrottlingCategory Throttle = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST; (int)Throttle < THROTTLES_PER_PLAYER; Throttle = (ActionThrottlingCategory)((int)Throttle + 1))
		{
			Int32 playerValueOffset;
			Boolean found = false;
			for (int i = 0; i < 10; i++)
			{
				playerValueOffset = i * THROTTLES_PER_PLAYER;
				if (PlanetIDAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle] != -1 || FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle] != -1)
				{
					found = true;
					break;
				}
			}
			// Categories whose markers are clear for all ten players are left out.
			if (!found)
				continue;
			temp.Append(Throttle.ToString());
			for (int i = 0; i < 10; i++)
			{
				playerValueOffset = i * THROTTLES_PER_PLAYER;
				// Each player shows "clr" for a cleared marker, otherwise planet, object and
				// remaining points, for example " 5,12:-3".
				if (PlanetIDAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle] == -1 && FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle] == -1)
				{
					temp.Append(" clr");
					continue;
				}
				temp.Append(" ");
				temp.Append(PlanetIDAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle]);
				temp.Append(",");
				temp.Append(FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerValueOffset + (int)Throttle]);
				temp.Append(":");
				temp.Append(RemainingThrottlingPointsByPlayerAndCategory[playerValueOffset + (int)Throttle]);
			}
			temp.Append("\n");
		}
		LastDebugThrottleText = temp.ToString();
		Builder.Append(LastDebugThrottleText);
	}

}
