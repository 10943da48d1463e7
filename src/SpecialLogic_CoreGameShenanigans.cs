using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Zenmevel.Universal;

/// <summary>
/// Singleton that drives the warp relay build-up on planets where AI threat is waiting, and the
/// timed counter-exos that follow once AI homeworld core posts are damaged or destroyed.
/// </summary>
public class SpecialLogic_CoreGameShenanigans
{
	#region Static
	public static SpecialLogic_CoreGameShenanigans Instance = new SpecialLogic_CoreGameShenanigans();

	/// <summary>
	/// Ratio of current health to maximum health; for example, 700 out of 1000 gives 0.7, which is
	/// below 0.75 and starts the timer.
	/// </summary>
	private static readonly FInt HOMEWORLD_DEFENSE_EXO_CORE_POST_HEALTH_THRESHOLD = FInt.FromParts(0, 750); //a core post below 75% health starts the exo timer

	/// <summary>
	/// Shared character buffer for activity that needs it.
	/// </summary>
	private static readonly ZenmevelCharacterBuffer tempLogging_Buffer = new ZenmevelCharacterBuffer();
	#endregion

	#region Constants
	private const int StartingRawEventWaveSize = 20000;

	private const int MaximumAllowableRawEventWaveSize = 990000;

	/// <summary>
	/// Caps per-planet progress at 1000 per second. At that rate a relay costs 2400000 / 1000 =
	/// 2400 seconds, or 40 minutes, of maximum threat.
	/// </summary>
	private const int BASE_MAX_GROWTH_PER_SECOND = 1000;
	private const int MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL = 500;

	private const int WARP_RELAY_COST = 2400000;

	private const int HOMEWORLD_DEFENSE_EXO_FIRST_TIMER = 600; //10 minutes, first time they trigger after the core post dies
	private const int HOMEWORLD_DEFENSE_EXO_LATER_TIMER = 1800; //30 minutes, after that

	private const int CurrentSerializationVersion = 2; //must update this anytime the Serialization/Deserialization functions change
	#endregion

	#region Current Save-Worthy Variables

	/// <summary>
	/// Keyed by planet number; a planet without an entry is treated as zero.
	/// </summary>
	public readonly ZenmevelSparseLookup<Int32, FInt> CurrentAccumulatedPointsByPlanet = ZenmevelSparseLookup<Int32, FInt>.Create();
	/// <summary>
	/// Seconds until the next homeworld defense exo; -1 if none is pending
	/// </summary>
	private Int32 TimeUntilNextHomeworldDefenseExo_FirstPlayer = -1;
	/// <summary>
	/// The second player (index 9) follows the same rules as the first player (index 8).
	/// </summary>
	private Int32 TimeUntilNextHomeworldDefenseExo_SecondPlayer = -1;
	/// <summary>
	/// Size of the next homeworld defense exo; doubles after each one, up to the maximum allowed size.
	/// </summary>
	private Int32 NextRawEventWaveSize_FirstPlayer = StartingRawEventWaveSize;
	private Int32 NextRawEventWaveSize_SecondPlayer = StartingRawEventWaveSize;
	#endregion

	#region Constructors
	/// <summary>
	/// Don't call this. Please. Only the static constructor should do that so we keep only one copy in the singleton above
	/// </summary>
	private SpecialLogic_CoreGameShenanigans()
	{
	}
	#endregion

	#region Logic Actions, Non-Frame-Dependent
	/// <summary>
	/// This gets the game back to "factory defaults," particularly as far as prepping a brand-new game instance; this is
	/// also called by null game instances on a title screen, to make sure none of this is populated in a null game
	/// </summary>
	public void PerformClearEntireGameLogic()
	{
		// This replaces the static Instance, while the caller keeps its reference to the old
		// object. Callers must therefore go through Instance afterwards, not a saved reference.
		Instance = new SpecialLogic_CoreGameShenanigans(); //just wipe the whole thing so it is guaranteed to be fresh
		tempLogging_Buffer.Clear();
	}
	/// <summary>
	/// Serialization for saving and loading games, so you can save and reload the current state of this logic object
	/// </summary>
	public void SerializeStateToStringBuilder(StringBuilder Builder)
	{
		//this value must be changed any time the below fields/order changes
		Builder.Append(CurrentSerializationVersion);

		// The loader reads these fields in exactly this order, followed by the planet count and
		// then key/raw-value pairs.
		Builder.Append(',').Append(TimeUntilNextHomeworldDefenseExo_FirstPlayer);
		Builder.Append(',').Append(TimeUntilNextHomeworldDefenseExo_SecondPlayer);
		Builder.Append(',').Append(NextRawEventWaveSize_FirstPlayer);
		Builder.Append(',').Append(NextRawEventWaveSize_SecondPlayer);

		Builder.Append(',').Append(CurrentAccumulatedPointsByPlanet.GetPairCount());
		for (Int32 i = 0; i < CurrentAccumulatedPointsByPlanet.GetPairCount(); i++)
		{
			ZenmevelSparseLookupPair<Int32, FInt> pair = CurrentAccumulatedPointsByPlanet.GetPairByIndex(i);
			Builder.Append(',').Append(pair.Key);
			Builder.Append(',').Append(pair.Value.RawValue);
		}
	}
	/// <summary>
	/// Deserialization for loading games that had previously been saved using the serializer function.
	/// </summary>
	public void ReadStateFromString(String SerializedString)
	{
		String[] split = SerializedString.Split(',');

		//careful to handle bringing back games from other versions, where fields might not exist
		int serializationVersion = Convert.ToInt32(split[0]);
		// Tracker advances through the array in the same sequence the fields were written.
		int tracker = 1;


		// Version 1 saves have no timers, so the planet count sits right after the version.
		if (serializationVersion >= 2)
		{
			TimeUntilNextHomeworldDefenseExo_FirstPlayer = Convert.ToInt32(split[tracker++]);
			TimeUntilNextHomeworldDefenseExo_SecondPlayer = Convert.ToInt32(split[tracker++]);
			NextRawEventWaveSize_FirstPlayer = Convert.ToInt32(split[tracker++]);
			NextRawEventWaveSize_SecondPlayer = Convert.ToInt32(split[tracker++]);
		}

		Int32 accumulatedPointsByPlanetCount = Convert.ToInt32(split[tracker++]);
		for (Int32 i = 0; i < accumulatedPointsByPlanetCount; i++)
		{
			Int32 key = Convert.ToInt32(split[tracker++]);
			FInt value = FInt.Create(Convert.ToInt64(split[tracker++]), false);
			// Entries are written into the existing lookup, so it must already be empty, as it is
			// after PerformClearEntireGameLogic.
			CurrentAccumulatedPointsByPlanet[key] = value;
		}

		if (NextRawEventWaveSize_FirstPlayer > MaximumAllowableRawEventWaveSize) NextRawEventWaveSize_FirstPlayer = MaximumAllowableRawEventWaveSize;
		if (NextRawEventWaveSize_SecondPlayer > MaximumAllowableRawEventWaveSize) NextRawEventWaveSize_SecondPlayer = MaximumAllowableRawEventWaveSize;
	}
	#endregion

	#region Per-Frame Non-Window Logic

	/// <summary>
	/// This occurs whenever the in-game timer hits a new second, and you have parts of the logic you want to do at that exact increment.
	/// If you need that logic to occur at these events, DO THEM IN THIS FUNCTION.
	/// This function is called during frame(s) for the beginning of a new in-game second, and happens BEFORE the per-frame version of the logic.
	/// Particularly if you need to do something before the below per-frame version below is called, this is the place to do it.
	/// </summary>

	public void PerformPerGameSecondMainThreadLogic()
	{
		tempLogging_Buffer.Clear();

		if (Game.Instance.CurrentTutorial != null)
			return; //no thermonuclear logic in tutorial

		CheckForWarpRelayConstruction();
		// Each AI player is passed its own timer and budget by reference, so each one's countdown
		// runs independently.
		CheckForHomeworldDefenseExos(8, ref TimeUntilNextHomeworldDefenseExo_FirstPlayer, ref NextRawEventWaveSize_FirstPlayer);
		CheckForHomeworldDefenseExos(9, ref TimeUntilNextHomeworldDefenseExo_SecondPlayer, ref NextRawEventWaveSize_SecondPlayer);

		tempLogging_Buffer.Clear();
	}

	private void CheckForHomeworldDefenseExos(int PlayerNumber, ref int Timer, ref int NextExoBudget)
	{
		// Returns when this AIMods flag is not set, without touching the timer.
		if (!Game.Instance.Options.AIMods[(int)AIModifier.HuntersHomeworldDefenseExo])
			return; //nothing to do if this is turned off!
		if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
		{
			// Once the warp grid is shut down, the timer is forced to -1 on every call, so no exo
			// or alert fires from then on.
			Timer = -1; //abort all future timing if the player ever shuts down the warp gate
			return;
		}

		Planet planet = Game.Instance.players[PlayerNumber].AIPlayerOnly_GetHomeworld();
		if (planet == null || planet.OrbitalCommandStation == null || !planet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
		{
			Timer = -1; //abort all future timing...shouldn't ever really happen in practice
		}
		else if (Timer >= 0)
		{
			// Counts down once per game second; when it reaches zero it fires, doubles the budget
			// (capped at 990000), and re-arms for 1800 seconds. From then on it repeats
			// indefinitely.
			Timer -= 1;
			if (Timer <= 0)
			{
				EventAttackLogic.Instance.TriggerQuickExo(NextExoBudget, false, planet);
				NextExoBudget *= 2;
				if (NextExoBudget > MaximumAllowableRawEventWaveSize) NextExoBudget = MaximumAllowableRawEventWaveSize;
				Timer = HOMEWORLD_DEFENSE_EXO_LATER_TIMER; //set up the next down-timer, which will then trigger exo again
			}
		}
		else
		{
			//if we don't have a time set, check to see if a core post is badly damaged -- if so, set the timer
			for (int i = 0; i < planet.CommandPosts.Count; i++)
			{
				ForegroundObject FG = planet.CommandPosts[i];
				// Only posts with a positive exo budget count as core posts.
				if (FG.UnitData.Immutable.TriggersExoOfThisBudgetOnDeathIfNonLazyAI <= 0)
					continue; //not a core post
				if (FG.UnitData.MaxHealth <= 0)
					continue; //a core post in name only; will never trigger
				FInt healthProportionLeft = (FInt) FG.Health / (FInt) FG.UnitData.MaxHealth;
				if (healthProportionLeft >= HOMEWORLD_DEFENSE_EXO_CORE_POST_HEALTH_THRESHOLD)
					continue; //still healthy enough, nothing to do

				// Any qualifying post sets the timer to 600; repeat hits in the same loop do
				// nothing more.
				Timer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
			}
		}
	}

	private void CheckForWarpRelayConstruction()
	{
		if (Game.Instance.GameSecond < 3600)
			return;

		if (Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.WarpRelays] <= 0 && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.WarpRelays] <= 0)
			return; //if both are off, then skip this

		for (int i = 0; i < Game.Instance.planets.Count; i++)
		{
			Planet planet = Game.Instance.planets[i];
			if (planet.IsObstacle || planet.IsOffroad)
				continue;

			// Weak waiting threat drains progress by 1000 per second, never going below zero.
			if (planet.LastWaitingAIThreatSim <= MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL)
			{
				CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] -= BASE_MAX_GROWTH_PER_SECOND;
				if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] < Mat.Zero)
					CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] = Mat.Zero;
			}
			else
			{
				if (planet.FgWarpRelays.Count > 0)
				{
					// An existing relay resets the planet's progress, so a second relay cannot be
					// banked up.
					CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] = Mat.Zero;
				}
				else
				{
					
					FInt progressThisSecond = planet.LastWaitingAIThreatSim;
					if (progressThisSecond > BASE_MAX_GROWTH_PER_SECOND)
						progressThisSecond = (FInt)BASE_MAX_GROWTH_PER_SECOND;
					CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] += progressThisSecond;
					if(CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] >= WARP_RELAY_COST)
					{
						// Only the cost is subtracted, so any overflow carries into the next
						// relay's progress.
						CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] -= WARP_RELAY_COST;
						if(Game.Instance.IsGameHostNonSim)
						{
							GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
							// Always issued for player 8, whichever AI player is plotting the warp
							// grid.
							command.Fill(-1, 2206, 8, planet.PlanetNumber,
								Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), -33);
							Game.Instance.RequestGameCommand(command);
						}
					}
				}
			}
		}
	}

	public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
	{
		if (Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.WarpRelays] > 0 || Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.WarpRelays] > 0)
		{
			for (int i = 0; i < Game.Instance.planets.Count; i++)
			{
				Planet planet = Game.Instance.planets[i];
				if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] <= 0)
					continue;

				if (planet.LastWaitingAIThreatSim <= MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL
					|| planet.FgWarpRelays.Count > 0)
				{
					
					//way down on progress; no alert
				}
				else
				{
					// 50 * 2400000 / 100 = 1200000; there is no alert below this point.
					int alertThreshold = 50 * WARP_RELAY_COST / 100; //50% of max before we tell them
					if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] >= alertThreshold)
					{
						// For example, 1800000 * 100 / 2400000 gives 75.
						int percentProgress = (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] * 100 / WARP_RELAY_COST).IntValue;
						AlertList.Add(new IncomingWaveInfo(String.Format(Language.Current.GetValue("WaitingAIThreatConstructingWarpRelay"), percentProgress, planet.Name),
							AlertsWindow.WARP_ME, planet));
					}
				}
			}
		}

		CheckForHomeworldDefenseExoAlert(AlertList, 8, ref TimeUntilNextHomeworldDefenseExo_FirstPlayer);
		CheckForHomeworldDefenseExoAlert(AlertList, 9, ref TimeUntilNextHomeworldDefenseExo_SecondPlayer);
	}

	private void CheckForHomeworldDefenseExoAlert(List<IncomingWaveInfo> AlertList, int PlayerNumber, ref int Timer)
	{
		if (Timer < 0)
			return;
		if (Game.Instance.CurrentTutorial != null)
			return;

		Planet planet = Game.Instance.players[PlayerNumber].AIPlayerOnly_GetHomeworld();
		if (planet == null)
			return;

		AlertList.Add(new IncomingWaveInfo(String.Format(Language.Current.GetValue("HomeworldDefenseExo"), Configuration.ToMinutesString(Timer), planet.Name),
			AlertsWindow.WARP_ME, planet));

	}

	public void HandleDeathOfCorePost(Planet OnPlanet)
	{
		// Only an AI home command station of player 8 or 9 starts a timer, and only when none is
		// running already.
		if (OnPlanet == null) return;
		if (OnPlanet.OrbitalCommandStation == null) return;
		if (!OnPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation) return;
		if (OnPlanet.OrbitalCommandStation.UnitData.Player.Number == 8)
		{
			if (TimeUntilNextHomeworldDefenseExo_FirstPlayer < 0)
			{
				TimeUntilNextHomeworldDefenseExo_FirstPlayer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
			}
		}
		else if (OnPlanet.OrbitalCommandStation.UnitData.Player.Number == 9)
		{
			if (TimeUntilNextHomeworldDefenseExo_SecondPlayer < 0)
			{
				TimeUntilNextHomeworldDefenseExo_SecondPlayer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
			}
		}
	}
	#endregion
}
