using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenmevel.Universal;

/// <summary>
/// Singleton holding the points bank that buys extra AI units against champion players, plus the
/// counters fed to the nemesis exo check. All state is per game and is reset, saved and loaded
/// through the methods below.
/// </summary>
public class CounterChampionDirtyTricksLogic
{
	#region Static
	/// <summary>
	/// This must be set. Everything will use this single, static instance.
	/// </summary>
	public static CounterChampionDirtyTricksLogic Instance = new CounterChampionDirtyTricksLogic();
	/// <summary>
	/// Shared character buffer for activity that needs it.
	/// </summary>
	private static readonly ZenmevelCharacterBuffer tempLogging_Buffer = new ZenmevelCharacterBuffer();
	#endregion

	#region Constants
	/// <summary>
	/// Starting budget for the nemesis exo; ReadStateFromString caps the saved budget at
	/// MaximumAllowableRawEventWaveSize.
	/// </summary>
	private const int StartingRawEventWaveSize = 26000;
	private const int MaximumAllowableRawEventWaveSize = 110000;

	/// <summary>
	/// Version 1 saves hold only the points, so the loader reads the wave counter and budget only
	/// when the version is 2 or higher.
	/// </summary>
	private const int CurrentSerializationVersion = 2; //must update this anytime the Serialization/Deserialization functions change

	private static readonly FInt DirtyTricksPointsPerMinuteBaseValue = (FInt)100;
	/// <summary>
	/// One spawn costs one hour of base income: 100 * 60 = 6000 points.
	/// </summary>
	private static readonly FInt DirtyTricksPointsNeededForSpecialForcesSpawn = DirtyTricksPointsPerMinuteBaseValue * 60;
	#endregion

	#region Current Save-Worthy Variables
	/// <summary>
	/// Points accumulated toward triggering special forces.
	/// </summary>
	public FInt CurrentAccumulatedPoints = Mat.Zero;
	/// <summary>
	/// We increment this every time a game wave starts that promptly finishes. When it reaches NextExoBudget, it triggers an exo, then subtracts NextExoBudget.
	/// Since each slower battle is still compared against the same NextExoBudget, we effectively ensure the same curve that we trigger exos in the context of
	/// time, not in the context of total efforts regardless of speed of battles.
	/// </summary>
	private int AccumulatedEventWaveCounter = 0;
	/// <summary>
	/// The size of next exo, dynamically adjusted based on number of waves and speed of battles alike. It will double the
	/// size of the previous exo if it is found naturally reached via waves; if it instead forcibly triggered at half the
	/// required limit due to too slow a wave speed, then it will just be set to 50% higher than the prior exo's numeric value.
	/// Either way, after reaching a certain point, each exo will trigger 50% of the required battles for the prior exo.
	/// </summary>
	private int NextRawEventWaveSize = StartingRawEventWaveSize;
	#endregion

	#region Constructors
	/// <summary>
	/// Don't call this. Please. Only the static constructor should do that so we keep only one copy in the singleton above
	/// </summary>
	private CounterChampionDirtyTricksLogic()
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
		// Must match the field initializers, otherwise a fresh game would inherit the previous
		// game's bank and exo progress.
		CurrentAccumulatedPoints = Mat.Zero;
		AccumulatedEventWaveCounter = 0;
		NextRawEventWaveSize = StartingRawEventWaveSize;
		tempLogging_Buffer.Clear();
	}
	/// <summary>
	/// Serialization for saving and loading games, so you can save and reload the current state of this logic object
	/// </summary>
	public void SerializeStateToStringBuilder(StringBuilder Builder)
	{
		//this value must be changed any time the below fields/order changes
		Builder.Append(CurrentSerializationVersion);

		// Stored as the raw fixed-point value, so loading it back with FInt.Create(raw, false)
		// restores it exactly, with no rounding through text.
		Builder.Append(',').Append(CurrentAccumulatedPoints.RawValue);

		Builder.Append(',').Append(AccumulatedEventWaveCounter);
		Builder.Append(',').Append(NextRawEventWaveSize);
	}
	/// <summary>
	/// Deserialization for loading games that had previously been saved using the serializer function.
	/// </summary>
	public void ReadStateFromString(String SerializedString)
	{
		// Field order here must mirror SerializeStateToStringBuilder: version, points, counter,
		// budget.
		String[] split = SerializedString.Split (',');

		//careful to handle bringing back games from other versions, where fields might not exist
		int serializationVersion = Convert.ToInt32(split [0]);

		CurrentAccumulatedPoints = FInt.Create(Convert.ToInt64(split[1]), false);

		// For older saves the counter and budget keep whatever is already in the fields, normally
		// the defaults after a clear.
		if (serializationVersion >= 2)
		{
			AccumulatedEventWaveCounter = Convert.ToInt32(split[2]);
			NextRawEventWaveSize = Convert.ToInt32(split[3]);
		}

		// The clamp order matters: the budget is capped first, then the counter is pulled below
		// it. For example, a budget of 200000 becomes 110000, and a counter of 150000 then becomes
		// 109999.
		if(NextRawEventWaveSize > MaximumAllowableRawEventWaveSize) NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
		if(AccumulatedEventWaveCounter >= NextRawEventWaveSize) AccumulatedEventWaveCounter = NextRawEventWaveSize - 1;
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
		// Cleared at the start so that an early return never leaves stale text to be written out
		// in a later second.
		tempLogging_Buffer.Clear();

		if (Game.Instance.CurrentTutorial != null)
			return; //no thermonuclear logic in tutorial

		// Nothing happens in the first hour of game time (3600 seconds).
		if (Game.Instance.GameSecond < 3600) //keeping this bit at one hour
			return;

		if (OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() <= 0 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress] > 0) 
			return; //no champion-targeting logic if there are no champions, or if Irentzis is in the player's fleet

		// Spending starts once any scenario has ended, or after 3 hours (10800 seconds), whichever
		// comes first. The nemesis exo check below runs regardless.
		if(OffroadScenarioLogic.Instance.GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully() > 0 || Game.Instance.GameSecond >= 10800) //3 hours
		{
			CheckForSpendingDirtyTricksPoints();
		}

		MinorFactionLogic_AltChampNemesis.CheckForNemesisExo(5, ref AccumulatedEventWaveCounter,
			ref NextRawEventWaveSize);
		
		tempLogging_Buffer.Clear();
	}
	private void CheckForSpendingDirtyTricksPoints()
	{
		// The odd offsets (9 and 17) keep the per-minute upkeep and the per-5-minute trigger from
		// landing on the same seconds as each other or on round numbers.
		bool doTotalPointsUpkeep = Game.Instance.GameSecond % 60 == 9; //only update the points total once per minute, to save cycles
		bool doSpecialForcesTrigger = Game.Instance.GameSecond % 300 == 17; //only trigger special forces once per 5 minutes, since it is much less of a time-sink
		
		if(doTotalPointsUpkeep)
		{
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("Checking for adding points to dirty tricks bank.").Add(Environment.NewLine);
			
			FInt baseValue = DirtyTricksPointsPerMinuteBaseValue; //starting value, before multipliers
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("baseValue = ").Add(baseValue.ReadableString).Add(Environment.NewLine);
		
			FInt numberOfChampionsInGame = (FInt)OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("numberOfChampionsInGame = ").Add(numberOfChampionsInGame.ReadableString).Add(Environment.NewLine);

			FInt humanChampionHullSizeFactor = (FInt)OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked(); //this is here just to reward players who have done more campaigning for more harassing activity
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("humanChampionHullSizeFactor = ").Add(humanChampionHullSizeFactor.ReadableString).Add(Environment.NewLine);

			FInt difficultyFactor = Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier(false);
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("difficultyFactor = (standard non-linear difficulty factor for special threats) = ").Add(difficultyFactor.ReadableString).Add(Environment.NewLine);

			// Index 8 is the AI player whose AIP scales income and whose homeworld receives the
			// spawns.
			Player dirtyTricksPlayer = Game.Instance.players[8]; //just use the first group, since the difficulty should be the same regardless of which group the AIs are in

			FInt lowAIPFactor;
			// Income falls as AIP rises: the factor is 1.0 below 30, then drops 0.1 for every 20
			// AIP, reaching a floor of 0.3 at 150 or more.
			if(dirtyTricksPlayer.AIProgressionLevelEffective >= 150)
				lowAIPFactor = FInt.FromParts(0, 300); //happens for AIP >= 150
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 130)
				lowAIPFactor = FInt.FromParts(0, 400);
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 110)
				lowAIPFactor = FInt.FromParts(0, 500);
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 90)
				lowAIPFactor = FInt.FromParts(0, 600);
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 70)
				lowAIPFactor = FInt.FromParts(0, 700);
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 50)
				lowAIPFactor = FInt.FromParts(0, 800);
			else if (dirtyTricksPlayer.AIProgressionLevelEffective >= 30)
				lowAIPFactor = FInt.FromParts(0, 900);
			else
				lowAIPFactor = Mat.One; //happens for AIP < 30
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("lowAIPFactor = (if AIP < 30, then 1, else if AIP < 50, then 0.9, and so on until 0.3 for AIP >= 150) = ").Add(lowAIPFactor.ReadableString).Add(Environment.NewLine);

			// Worked example: 100 base * 2 champions * mark 3 * difficulty 1.5 * 0.8 = 720 points
			// per minute.
			FInt dirtyTricksPointsToAdd = baseValue * numberOfChampionsInGame * humanChampionHullSizeFactor * difficultyFactor * lowAIPFactor;
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("dirtyTricksPointsToAdd = baseValue * numberOfChampionsInGame * humanChampionHullSizeFactor * difficultyFactor * lowAIPFactor = ").Add(dirtyTricksPointsToAdd.ReadableString).Add(Environment.NewLine);

			CurrentAccumulatedPoints += dirtyTricksPointsToAdd;
			if (Game.Instance.GameSettings.EnableAdvancedLogging)
				tempLogging_Buffer.Add("CurrentAccumulatedPoints = CurrentAccumulatedPoints + dirtyTricksPointsToAdd = ").Add(CurrentAccumulatedPoints.ReadableString).Add(Environment.NewLine);
		}

		if (doSpecialForcesTrigger)
		{
			// The check is only for a non-negative balance, not for a full 6000, so a spawn can
			// push the bank negative. Income then has to repay the debt before the next spawn can
			// happen.
			if (CurrentAccumulatedPoints >= Mat.Zero)
			{
				Player dirtyTricksPlayer = Game.Instance.players[8]; //just use the first group, since the difficulty should be the same regardless of which group the AIs are in
				// Both outcomes follow the same path; the roll only changes the last Fill argument
				// (-45 or -570) and the log text.
				Int32 specialForcesTriggerType = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 2); //1 for special forces, 2 for threat fleet
				switch (specialForcesTriggerType)
				{
					case 1:
					case 2:
						Planet homeworld = dirtyTricksPlayer.AIPlayerOnly_GetHomeworld(); //trigger at home, no need to bother extrasolar
						if (homeworld == null)
						{
							// The spawn is skipped and no points are deducted.
							break; //abort
						}

						ForegroundObjectType unitTypeToTriggerToBuy;
						Int32 randomRoll = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4); //randomize a bit
						switch(randomRoll)
						{
							case 1:
								unitTypeToTriggerToBuy = ForegroundObjectType.AIFreeAgentBasicCommandShip;
								break;
							case 2:
								unitTypeToTriggerToBuy = ForegroundObjectType.AIHeroZenithFrigate;
								break;
							case 3:
								unitTypeToTriggerToBuy = ForegroundObjectType.AIHeroNeinzulFrigate;
								break;
							case 4:
							default:
								unitTypeToTriggerToBuy = ForegroundObjectType.AIHeroSpireFrigate;
								break;
						}

						if (unitTypeToTriggerToBuy != ForegroundObjectType.None)
						{
							// Only the host issues the command. Every peer still deducts the
							// points below, which keeps the simulated bank identical across
							// clients.
							if (Game.Instance.IsGameHostNonSim)
							{
								GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
								// The two coordinates come from NonSimRandom, which is acceptable
								// only because this runs on the host alone and the command carries
								// the result to everyone.
								command.Fill(-1, (Int32)unitTypeToTriggerToBuy, dirtyTricksPlayer.Number, homeworld.PlanetNumber,
									Configuration.NonSimRandom.Next(4000, 10000),
									Configuration.NonSimRandom.Next(4000, 10000),
									specialForcesTriggerType == 1 ? -45
										: -570);
								Game.Instance.RequestGameCommand(command);
							}
							CurrentAccumulatedPoints -= DirtyTricksPointsNeededForSpecialForcesSpawn;
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
								tempLogging_Buffer.Add("Spent ").Add(DirtyTricksPointsNeededForSpecialForcesSpawn.IntValue)
									.Add(" points to spawn a ").Add(specialForcesTriggerType == 1 ? "special-forces" : "threatfleet").Add(" nemesis unit; remaining total = ")
									.Add(CurrentAccumulatedPoints.ReadableString).Add(Environment.NewLine);
						}

						break;
				}
			}
		}

		if (!tempLogging_Buffer.GetIsEmpty() && Game.Instance.GameSettings.EnableAdvancedLogging)
			Configuration.WriteToInfoFile("LogicLog_AIMechanic_CounterChampionDirtyTricks.txt", "Doing Counter-Champion-Dirty-Tricks check; Game Time: "
				+ Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempLogging_Buffer.ToString());
	}
	
	/// <summary>
	/// Passes this object's counter and budget by reference, so the alert check shares the same
	/// state as the exo trigger.
	/// </summary>
	public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
	{
		MinorFactionLogic_AltChampNemesis.CheckForExoAlert(AlertList, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
	}
	#endregion
}
