/*
 * Holds one off-road scenario's state: its type data, stage, involved planet numbers, object
 * entries and several counters. It writes them to a delimited buffer in a fixed order and reads
 * them back, checking each newer field against ScenarioDataVersion so older data leaves those
 * fields at their initial values. The Stage setter records the game second when the scenario
 * starts and when it concludes, each only once. During map generation, a seeding step searches for
 * a free spot near an entrance planet, places a linked off-road planet there and records its
 * number.
 */
using System;
using System.Collections.Generic;

public partial class OffroadScenario
{
	public OffroadScenarioTypeData TypeData;
	private OffroadScenarioStage _Stage = OffroadScenarioStage.NotActive;
	public readonly List<int> InvolvedPlanetIDs = new List<int>();
	private readonly List<OffroadScenarioObjectEntry> ObjectEntries = new List<OffroadScenarioObjectEntry>();
	private int HighestExperienceValueOfEnemiesAtOnce = 0;
	private int EnemySpawnCounter = 0;
	private int TimePassedCounter = 0;
	private int EnclaveSpawnsLeft = 0;
	private int NumberOfEnclavesSaved = 0;
	/// <summary>
	/// -1 means not yet recorded; the Stage setter writes these only while they are still -1.
	/// </summary>
	public int GameSecondStarted = -1;
	public int GameSecondConcluded = -1;
	private FInt logging_lastAllyMultiplier = Mat.Zero;
	private FInt logging_lastEnemyMultiplier = Mat.Zero;

	private int temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber = -1;
	private int temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond = -1;
	private int temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = -1;

	private OffroadScenario(OffroadScenarioTypeData TypeData)
	{
		this.TypeData = TypeData;
	}
	public static OffroadScenario Create(OffroadScenarioType Type)
	{
		return new OffroadScenario(OffroadScenarioTypeData.Lookup[(int)Type]);
	}
	public void SerializeTo(ZenmevelSerializationBuffer Buffer)
	{
		// Runs before the entry count is written, so the count matches the entries actually
		// serialized below.
		CleanOutUnusedObjectEntries();

		// The field order here must match DeserializeFrom exactly; the type goes first with no
		// delimiter, and each later field is preceded by one, with newer fields appended at the
		// end.
		Buffer.Add((int)this.TypeData.Type);
		Buffer.AddDelimiterAnd((int)this.Stage);

		Buffer.AddDelimiterAnd(this.InvolvedPlanetIDs.Count);
		for (int i = 0; i < this.InvolvedPlanetIDs.Count; i++)
			Buffer.AddDelimiterAnd(this.InvolvedPlanetIDs[i]);

		Buffer.AddDelimiterAnd(this.ObjectEntries.Count);
		for (int i = 0; i < this.ObjectEntries.Count; i++)
		{
			// The delimiter is written here because each entry serializes its own fields.
			Buffer.AddDelimiter();
			this.ObjectEntries[i].SerializeTo(Buffer);
		}

		//v5
		Buffer.AddDelimiterAnd(this.HighestExperienceValueOfEnemiesAtOnce);

		//v6
		Buffer.AddDelimiterAnd(this.EnemySpawnCounter);
		Buffer.AddDelimiterAnd(this.TimePassedCounter);

		//v7
		Buffer.AddDelimiterAnd(this.EnclaveSpawnsLeft);
		Buffer.AddDelimiterAnd(this.NumberOfEnclavesSaved);

		//v8
		Buffer.AddDelimiterAnd(this.GameSecondConcluded);

		//v9
		Buffer.AddDelimiterAnd(this.GameSecondStarted);
	}
	/// <summary>
	/// Fields newer than ScenarioDataVersion are skipped, e.g. version 6 data stops after
	/// TimePassedCounter and leaves EnclaveSpawnsLeft at 0 and GameSecondConcluded at -1.
	/// </summary>
	public static OffroadScenario DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int ScenarioDataVersion)
	{
		OffroadScenarioType Type = (OffroadScenarioType)InputBuffer.ReadInt32();
		OffroadScenario ToReturn = OffroadScenario.Create(Type);

		//v2
		if (ScenarioDataVersion >= 2)
			ToReturn.Stage = (OffroadScenarioStage)InputBuffer.ReadInt32();

		{
			// The planet list is present in every version, so it is read unconditionally.
			int Count = InputBuffer.ReadInt32();
			for (int i = 0; i < Count; i++)
				ToReturn.InvolvedPlanetIDs.Add(InputBuffer.ReadInt32());
		}
		
		if (ScenarioDataVersion >= 3)
		{
			int Count = InputBuffer.ReadInt32();
			for (int i = 0; i < Count; i++)
				ToReturn.ObjectEntries.Add(OffroadScenarioObjectEntry.DeserializeFrom(InputBuffer, ScenarioDataVersion));
		}

		//v5
		if (ScenarioDataVersion >= 5)
			ToReturn.HighestExperienceValueOfEnemiesAtOnce = InputBuffer.ReadInt32();
		//v6
		if (ScenarioDataVersion >= 6)
		{
			ToReturn.EnemySpawnCounter = InputBuffer.ReadInt32();
			ToReturn.TimePassedCounter = InputBuffer.ReadInt32();
		}
		//v7
		if (ScenarioDataVersion >= 7)
		{
			ToReturn.EnclaveSpawnsLeft = InputBuffer.ReadInt32();
			ToReturn.NumberOfEnclavesSaved = InputBuffer.ReadInt32();
		}
		//v8
		if (ScenarioDataVersion >= 8)
		{
			// Overwrites whatever the Stage setter recorded when the stage was read above; data
			// below version 8 keeps that setter value instead.
			ToReturn.GameSecondConcluded = InputBuffer.ReadInt32();
		}
		//v9
		if (ScenarioDataVersion >= 9)
		{
			ToReturn.GameSecondStarted = InputBuffer.ReadInt32();
		}
		return ToReturn;
	}

	private OffroadScenarioStage Stage
	{
		get { return this._Stage; }
		set
		{
			// The completion checks run after _Stage is updated, so they see the new stage.
			if (this._Stage == value)
				return;
			this._Stage = value;

			// Once set, the conclusion second stays fixed even if the stage changes again later.
			if (this.GameSecondConcluded == -1)
			{
				if (this.GetHasBeenCompletedSuccessfully() || this.GetHasBeenCompletedUnsuccessfully())
					this.GameSecondConcluded = Game.Instance.GameSecond;
			}

			if (this.GameSecondStarted == -1)
			{
				// Recorded on the first move away from NotActive.
				if (value != OffroadScenarioStage.NotActive)
					this.GameSecondStarted = Game.Instance.GameSecond;
			}
		}
	}

	#region Generation
	/// <summary>
	/// Only acts while the type is ScenarioNotYetSelected; any other type returns at once.
	/// </summary>
	public void MapGenOnly_DoPlanetSeeding(Planet NormalSpaceEntrancePlanet, MapGenerator MapGenerator, MersenneTwister Random)
	{
		OffroadScenarioType Type = this.TypeData.Type;
		if (Type != OffroadScenarioType.ScenarioNotYetSelected)
			return; //do not do this

		Planet Colony = null;
		FInt Angle = Mat.Zero;

		ZenmevelPoint ColonyStart = ZenmevelPoint.ZeroZeroInstance;
		//until we have found a suitable place for the colony, try permutations of Cos/Sin on X/Y to push the colony around the start
		bool StillTrying = true;
		int DistanceOffset = 0;
		bool UseAngleOffset = false;
		int AngleOffset = 0;
		// Search pattern: pick a random angle at radius 20 + DistanceOffset; on conflict, step the
		// angle by 10 degrees up to an offset of 350, then grow the radius by 4 and pick a new
		// random angle. E.g. angle 100 conflicts, then 110, 120, and so on, wrapping 450 to 90,
		// before radius 24 is tried.
		while (StillTrying)
		{
			if (!UseAngleOffset)
				Angle = (FInt)Random.Next(1, 359);
			FInt AngleWithOffset = Angle + AngleOffset;
			// One subtraction is enough, since at most 358 + 350 = 708 becomes 348.
			if (AngleWithOffset > (FInt)360)
				AngleWithOffset -= (FInt)360;

			int RoomNeeded = 20 + DistanceOffset;
			ColonyStart = NormalSpaceEntrancePlanet.GalaxyLocationOriginalCenter;
			ColonyStart.X += (Mat.Cos(Mat.DegreesToRadiansF(AngleWithOffset)) * RoomNeeded).IntValue;
			ColonyStart.Y += (Mat.Sin(Mat.DegreesToRadiansF(AngleWithOffset)) * RoomNeeded).IntValue;

			// The candidate is clamped to the map with a margin of 20 before the conflict test
			// with spacing 40.
			ColonyStart = MapGenerator.ConstrainPlanetLocationToMapArea(ColonyStart, 20);

			StillTrying = GetDoesProposedPlanetLocationConflictWithExistingPlanet(ColonyStart, 40);

			if (StillTrying)
			{
				if (UseAngleOffset && AngleOffset >= 350)
				{
					DistanceOffset += 4;
					UseAngleOffset = false;
					AngleOffset = 0;
				}
				else
				{
					UseAngleOffset = true;
					AngleOffset += 10;
				}
			}

			// After DistanceOffset passes 1000 the loop gives up, and the last candidate is still
			// used below.
			if (DistanceOffset > 1000)
			{
				//nope, we failed
				break;
			}
		}

		//shift the colony position back by half its size
		ColonyStart.X -= 16;
		ColonyStart.Y -= 16;

		Planet ReturnValue = MapGenerator.PlacePlanet(ColonyStart);
		// The new planet is marked off-road, linked to the entrance planet and added to the
		// involved planets.
		ReturnValue.IsOffroad = true;

		NormalSpaceEntrancePlanet.AddLinkedPlanet(ReturnValue);
		ReturnValue.SetRandomName(Random, false);
		this.MapGenOnly_AddPlanet(ReturnValue.PlanetNumber);
	
		Colony = ReturnValue;
		Angle = Mat.AngleBetweenPointsDegrees(NormalSpaceEntrancePlanet.GalaxyLocationOriginalCenter, ReturnValue.GalaxyLocationOriginalCenter);
	}

	/// <summary>
	/// Obstacle planets are ignored, and the comparison is strict, so a planet exactly RoomNeeded
	/// away is not a conflict.
	/// </summary>
	private static bool GetDoesProposedPlanetLocationConflictWithExistingPlanet(ZenmevelPoint ProposedLocation, int RoomNeeded)
	{
		for (int i = 0; i < Game.Instance.planets.Count; i++)
		{
			Planet Other = Game.Instance.planets[i];
			if (Other.IsObstacle)
				continue;
			if (Mat.DistanceBetweenPoints(Other.GalaxyLocationOriginalCenter, ProposedLocation) < RoomNeeded)
				return true;
		}
		return false;
	}

	private void MapGenOnly_AddPlanet(int PlanetID)
	{
		// No duplicate check; each call appends.
		InvolvedPlanetIDs.Add(PlanetID);
	}
	#endregion
}
