using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

public class SpecialForcesLogic
{
	/// <summary>
	/// Single shared instance; all state here and in the static scratch lists is global for the
	/// game.
	/// </summary>
	public static SpecialForcesLogic Instance = new SpecialForcesLogic();

	private const int SECONDS_PER_SPAWN_CHECK = 63;
	private const int CurrentSerializationVersion = 4;
	public int CurrentTargetPlanetID = -1;
	public FInt CurrentStrengthDebt = Mat.Zero;
	/// <summary>
	/// Charge seconds per hunter intensity, one array per AI player (8 and 9), both saved to state.
	/// </summary>
	private readonly int[] FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity = new int[10];
	private readonly int[] SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity = new int[10];
	private readonly List<int> lastSpawnCheck_PlanetNumbersWithSFGuardians = new List<int>();

	//not saved to persistent state
	private static readonly ZenmevelCharacterBuffer tempLogging_SpecialForcesBuffer = new ZenmevelCharacterBuffer();
	private static readonly ZenmevelSparseLookup<ForegroundObjectType, int> tempLogging_SpecialForcesTypesSpawned = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
	private static readonly List<ForegroundObject> temp_SpecialForcesPosts = new List<ForegroundObject>();
	private static readonly List<ForegroundObject> temp_SpecialForcesUnits = new List<ForegroundObject>();
	private static readonly List<ForegroundUnitType>[] temp_BuyableTypesByRole = new List<ForegroundUnitType>[(int)SpecialForcesShipRole.Length];
	private static readonly FInt[] temp_TargetStrengthPercentageByRole = new FInt[(int)SpecialForcesShipRole.Length];
	private static readonly List<ForegroundObjectType> temp_TypesToBuy = new List<ForegroundObjectType>();

	#region constructor, init, and structure
	private SpecialForcesLogic() { }

	public void PerformClearEntireGameLogic()
	{
		this.CurrentTargetPlanetID = -1;
		this.CurrentStrengthDebt = Mat.Zero;

		for (int i = 0; i < this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i] = 0;
		for (int i = 0; i < this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i] = 0;
		lastSpawnCheck_PlanetNumbersWithSFGuardians.Clear();

		SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Clear();
		SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.Clear();
		SpecialForcesLogic.temp_SpecialForcesPosts.Clear();
		SpecialForcesLogic.temp_SpecialForcesUnits.Clear();
	}

	public void SerializeStateToStringBuilder(StringBuilder Builder)
	{
		// The leading number is the format version; the reader uses it to skip fields added later.
		Builder.Append(SpecialForcesLogic.CurrentSerializationVersion);
		//this is done in the same order as the fields are declared, to make version compatibility easier
		Builder.Append(',').Append(this.CurrentTargetPlanetID);
		Builder.Append(',').Append(this.CurrentStrengthDebt.RawValue);
		for (int i = 0; i < this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) Builder.Append(',').Append(this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i]);
		for (int i = 0; i < this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) Builder.Append(',').Append(this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i]);
		Builder.Append(',').Append(this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Count);
		for (int i = 0; i < this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Count; i++) Builder.Append(',').Append(this.lastSpawnCheck_PlanetNumbersWithSFGuardians[i]);
	}

	public void ReadStateFromString(string SerializedString)
	{
		string[] split = SerializedString.Split(new char[] { ',' });
		int currentIndex = 0;
		int serializationVersion = Convert.ToInt32(split[currentIndex++]);
		//this is done in the same order as the fields are declared, to make version compatibility easier
		this.CurrentTargetPlanetID = Convert.ToInt32(split[currentIndex++]);
		// Older saves lack later fields, which keep their current values; callers reset state
		// first so these are the cleared defaults.
		if (serializationVersion >= 2) this.CurrentStrengthDebt = FInt.Create(Convert.ToInt64(split[currentIndex++]));
		if (serializationVersion >= 3)
		{
			for (int i = 0; i < this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i] = Convert.ToInt32(split[currentIndex++]);
			for (int i = 0; i < this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity.Length; i++) this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity[i] = Convert.ToInt32(split[currentIndex++]);
		}
		if (serializationVersion >= 4)
		{
			int count = Convert.ToInt32(split[currentIndex++]);
			// Entries are appended, not replacing the list, so the list must be cleared before
			// reading.
			for (int i = 0; i < count; i++) this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Add(Convert.ToInt32(split[currentIndex++]));
		}
	}
	#endregion

	#region ongoing logic
	public void PerformPerGameSecondMainThreadLogic() //main thread
	{
		SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Clear();
		SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.Clear();

		if (Game.Instance.CurrentTutorial != null) return; //always skip during tutorials, we expect the tutorials to handle spawning of SF when needed

		int SecondsPerSpawnCheck = SpecialForcesLogic.SECONDS_PER_SPAWN_CHECK;
		// Both checks skip second zero, so nothing spawns or retargets on the first tick.
		bool doingSpawnLogic = Game.Instance.GameSecond > 0 && Game.Instance.GameSecond % SecondsPerSpawnCheck == 0;
		bool doingEverySoOften_HunterSpawningCheck = Game.Instance.GameSecond > 0 && Game.Instance.GameSecond % 11 == 0;

		// No spawning while the warp grid is shut down, but the 11-second target search still
		// runs.
		if (doingSpawnLogic && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
		{
			//this occurs on the main thread only, and only on the host
			lastSpawnCheck_PlanetNumbersWithSFGuardians.Clear();

			SpecialForcesLogic.temp_SpecialForcesPosts.Clear();
			SpecialForcesLogic.temp_SpecialForcesUnits.Clear();
			for (int i = 0; i < SpecialForcesLogic.temp_BuyableTypesByRole.Length; i++)
			{
				if (SpecialForcesLogic.temp_BuyableTypesByRole[i] == null) SpecialForcesLogic.temp_BuyableTypesByRole[i] = new List<ForegroundUnitType>();
				SpecialForcesLogic.temp_BuyableTypesByRole[i].Clear();
				SpecialForcesLogic.temp_TargetStrengthPercentageByRole[i] = Mat.Zero;
			}
			SpecialForcesLogic.temp_TypesToBuy.Clear();

			int totalAIPlanets = 0;
			FInt totalExistingSpecialForcesStrength = Mat.Zero;
			FInt totalExistingSpecialForcesHunterStrength = Mat.Zero;
			int totalRiotDroneStarshipCount = 0;
			for (int p = 0; p < Game.Instance.planets.Count; p++)
			{
				Planet planet = Game.Instance.planets[p];
				if (planet.IsObstacle || planet.IsOffroad) continue;
				// Despite its name this counts planets with no command station or a non-AI one;
				// that count feeds nonAIPlanetCountMultiplier.
				if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) totalAIPlanets++;

				for (int i = 0; i < planet.FgPlayerUnits.Count; i++)
				{
					ForegroundObject unit = planet.FgPlayerUnits[i];
					// Player numbers below 8 are skipped, so only 8 and above feed the posts, unit
					// list and strength totals.
					if (unit.UnitData.PlayerNumber < 8) continue; //do not give SF to humans, or to owner less objects
					if (unit.Health <= 0 || unit.ToBeRemoved) continue;
					switch (unit.UnitData.Immutable.Type)
					{
						case ForegroundObjectType.SpecialForcesCommandPost:
						case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
							{
								// Posts are collected only where the post's team still controls
								// the planet.
								if (unit.CurrentPlanet != null) //we have to add it up here, as the foreach a bit lower will only process spawning posts, not paste ones
								{
									if (Player.AreSameTeam(unit.CurrentPlanet.ControllingPlayer, unit.UnitData.PlayerNumber))//short circuit checks around paste unit leaving border takeovers
									{
										if (!SpecialForcesLogic.temp_SpecialForcesPosts.Contains(unit)) SpecialForcesLogic.temp_SpecialForcesPosts.Add(unit);
									}
								}
							}
							break;
						case ForegroundObjectType.AIGuardianSpecialForcesRally:
						case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
						case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
						case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
						case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
							{
								if (unit.CurrentPlanet != null)  //we have to add it up here, as the foreach a bit lower will only process spawning posts, not paste ones
								{
									if (Player.AreSameTeam(unit.CurrentPlanet.ControllingPlayer, unit.UnitData.PlayerNumber))//short circuit checks around paste unit leaving border takeovers
									{
										if (!SpecialForcesLogic.temp_SpecialForcesPosts.Contains(unit)) SpecialForcesLogic.temp_SpecialForcesPosts.Add(unit);
									}
									// Guardian planets are remembered even when not controlled, so
									// the target search can still choose non-AI planets holding a
									// guardian; this list is saved to state.
									if (!this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Contains(unit.CurrentPlanet.PlanetNumber)) this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Add(unit.CurrentPlanet.PlanetNumber);
								}
							}
							break;
						default:
							{
								if (unit.UnitData.Immutable.IsAIHomeCommandStation || unit.UnitData.Immutable.IsMobileAIHomeCommand)
								{
									if (unit.CurrentPlanet != null)
									{
										if (!SpecialForcesLogic.temp_SpecialForcesPosts.Contains(unit)) SpecialForcesLogic.temp_SpecialForcesPosts.Add(unit);
									}
								}
								else if (unit.AIBehaviorType == AIBehaviorType.SpecialForces)
								{
									// Ship modules are left out entirely: neither counted as units
									// nor added to strength.
									if (unit.UnitData.Immutable.ShipType == ShipType.ShipModule) continue; //shortstop on shipmodules
									SpecialForcesLogic.temp_SpecialForcesUnits.Add(unit);
									FInt strength = unit.UnitData.Strength;
									totalExistingSpecialForcesStrength += strength;
									if (this.GetIsHunterUnitType(unit.UnitData.Immutable.Type)) totalExistingSpecialForcesHunterStrength += strength;
									if (unit.UnitData.Immutable.Type == ForegroundObjectType.RiotControlStarshipI) totalRiotDroneStarshipCount++;
									// Carried units add their type's unmarked strength so carriers
									// made by the stuffing below still count toward the cap.
									if (unit.BarracksContainedUnits != null)
									{
										for (int u = 0; u < unit.BarracksContainedUnits.Count; u++)
										{
											ForegroundObjectType type = unit.BarracksContainedUnits[u];
											ForegroundUnitType unitType = unit.UnitData.Player.UnitTypes[(int)type];
											strength = unitType.StrengthIgnoringMark;
											totalExistingSpecialForcesStrength += strength;
											if (this.GetIsHunterUnitType(type)) totalExistingSpecialForcesHunterStrength += strength;
										}
									}
								}
							}
							break;
					}
				}
			}

			//Add a bit more strictness on the count just for riot ship control, in case there's some glitch causing them to accumulate indefinitely
			if (totalRiotDroneStarshipCount > 150)
			{
				int numToDestroy = totalRiotDroneStarshipCount - 100;
				ZenmevelCharacterBuffer groupByIDBuffer = new ZenmevelCharacterBuffer();
				for (int i = 0; i < temp_SpecialForcesUnits.Count; i++)
				{
					ForegroundObject fgObjectWeControl = temp_SpecialForcesUnits[i];
					if (fgObjectWeControl.UnitData.Immutable.Type != ForegroundObjectType.RiotControlStarshipI) continue;

					// Counts down before adding, so exactly count-100 ships are listed.
					numToDestroy--;
					if (groupByIDBuffer.GetLength() > 0) groupByIDBuffer.Add(',');
					groupByIDBuffer.Add(fgObjectWeControl.FGObjectNumber);
					if (numToDestroy <= 0) break;
				}

				//have to be sneaky here and use remote commands to prevent OOS issues
				GameCommand fgObject_KillUnitGroup = GameCommand.Create(GameCommandType.ScrapUnits);
				fgObject_KillUnitGroup.Fill(groupByIDBuffer.ToString());
				Game.Instance.RequestGameCommand(fgObject_KillUnitGroup);
			}

			// **This should not be sims limited for now, because further down it will fail if it tries to absorb in units from another sim**
			if (SpecialForcesLogic.temp_SpecialForcesUnits.Count >= 3000) //collect excess specialforces strength into the CPA so we don't hit performance problems 
			{
				int unitsToRemove = SpecialForcesLogic.temp_SpecialForcesUnits.Count - 1500;

				ZenmevelSparseLookup<int, int> byCountOfForcesInSameLocation = ZenmevelSparseLookup<int, int>.Create();
				Planet mostPopulatedPlanet = null;

				for (int i = 0; i < SpecialForcesLogic.temp_SpecialForcesUnits.Count; i++)
				{
					ForegroundObject fgObject = SpecialForcesLogic.temp_SpecialForcesUnits[i];
					byCountOfForcesInSameLocation.SetItemForKey(fgObject.CurrentPlanet.PlanetNumber, byCountOfForcesInSameLocation.GetItemForKey(fgObject.CurrentPlanet.PlanetNumber) + 1);
					// Tracks the planet with the highest running count; on a tie the earlier
					// leader is kept.
					if (mostPopulatedPlanet == null
						|| (mostPopulatedPlanet != fgObject.CurrentPlanet && byCountOfForcesInSameLocation.GetItemForKey(fgObject.CurrentPlanet.PlanetNumber) > byCountOfForcesInSameLocation.GetItemForKey(mostPopulatedPlanet.PlanetNumber)))
					{
						mostPopulatedPlanet = fgObject.CurrentPlanet;
					}
				}

				if (mostPopulatedPlanet != null)
				{
					// Healthy units fill the first list and damaged ones the second; damaged units
					// are added only after healthy ones run out, so healthy units are absorbed
					// first.
					List<ForegroundObject> unitsToRemove_HealthyFirst = new List<ForegroundObject>(unitsToRemove);
					List<ForegroundObject> unitsToRemove_DmgDFirst = new List<ForegroundObject>(unitsToRemove);
					//Loop over them all first to see who has the highest count by owner, so we know what to reassign the CPA for
					int mostFrequentOwner = -1;
					long groupWeightedPosX = 0;
					long groupWeightedPosY = 0;
					int groupCount = 0;
					for (int i = 0; i < SpecialForcesLogic.temp_SpecialForcesUnits.Count; i++)
					{
						ForegroundObject fgObject = SpecialForcesLogic.temp_SpecialForcesUnits[i];
						if (fgObject.CurrentPlanet != mostPopulatedPlanet) continue;

						switch (fgObject.UnitData.Immutable.ShipType)
						{
							case ShipType.RiotStarship://don't include this one, it has its own trick for preserving itself
							case ShipType.FreeAgentMainShip://don't include this one, as we need to preserve surg/spec/tactician
								break;
							default:
								{
									// Carriers, riot starships and free-agent main ships still
									// move the average position but are never absorbed.
									if (fgObject.UnitData.Immutable.ShipType != ShipType.Carrier  //don't include these, because they can never be destroyed, and respawning them with full load is the dumbest thing ever
										&& unitsToRemove_HealthyFirst.Count < unitsToRemove)
									{
										if (fgObject.Health < fgObject.UnitData.MaxHealth) unitsToRemove_DmgDFirst.Add(fgObject);
										else unitsToRemove_HealthyFirst.Add(fgObject);

										// The owner is taken from the first absorbed unit rather
										// than by count; it stays -1 if none qualified on that
										// planet, which would break the player lookup below.
										if (mostFrequentOwner == -1) mostFrequentOwner = fgObject.UnitData.PlayerNumber;
									}
									//still include it in the coordinate determination
									groupWeightedPosX += fgObject.LocationCenter.X;
									groupWeightedPosY += fgObject.LocationCenter.Y;
									groupCount++;
								}
								break;
						}
					}
					if (groupCount > 0)
					{
						ZenmevelPoint groupAveragePos = ZenmevelPoint.Create((int)(groupWeightedPosX / groupCount), (int)(groupWeightedPosY / groupCount));
						if (unitsToRemove_HealthyFirst.Count < unitsToRemove)
						{
							//If there's not enough to fill it up with units from that planet, then go for the ones on other planets too
							for (int i = 0; i < SpecialForcesLogic.temp_SpecialForcesUnits.Count; i++)
							{
								ForegroundObject fgObject = SpecialForcesLogic.temp_SpecialForcesUnits[i];
								if (fgObject.CurrentPlanet == mostPopulatedPlanet) continue;

								switch (fgObject.UnitData.Immutable.ShipType)
								{
									case ShipType.Carrier:  //don't include these
									case ShipType.RiotStarship://don't include this one, it has its own trick for preserving itself
									case ShipType.FreeAgentMainShip://don't include this one, as we need to preserve surg/spec/tactician
										continue;
								}
								// Hunters on other planets are left alone so their counts stay
								// tied to the hunter charge logic; on the crowded planet itself
								// this filter is not applied.
								if (GetIsHunterUnitType(fgObject.UnitData.Immutable.Type)) continue; //do not try to destroy hunter ships this way, as that can 100% screw up their whole spawning mechanism
								if (unitsToRemove_HealthyFirst.Contains(fgObject)) continue;	//skip it if we already added it

								if (fgObject.Health < fgObject.UnitData.MaxHealth) unitsToRemove_DmgDFirst.Add(fgObject);
								else unitsToRemove_HealthyFirst.Add(fgObject);

								if (unitsToRemove_HealthyFirst.Count >= unitsToRemove) break; //bail if we have enough
							}
						}

						//Add in the lingering ones to get to the cap
						int addIndex = 0;
						while (unitsToRemove_HealthyFirst.Count < unitsToRemove && addIndex < unitsToRemove_DmgDFirst.Count)
						{
							unitsToRemove_HealthyFirst.Add(unitsToRemove_DmgDFirst[addIndex++]);
						}
						unitsToRemove_DmgDFirst.Clear();

						// One carrier per started block of 1000. Example: 1500 units gives 2
						// carriers holding 1000 and 500.
						int numCarriersToSpawn = unitsToRemove_HealthyFirst.Count / 1000 + 1;
						Player hunterOwner = Game.Instance.players[mostFrequentOwner];
						ForegroundObjectType carrierTypeToSpawn = ForegroundObjectType.AICarrier;
						// Tech levels 2 to 5 pick the matching carrier tier; any other level uses
						// the base carrier.
						switch (hunterOwner.AITechLevel)
						{
							case 2:
								carrierTypeToSpawn = ForegroundObjectType.AICarrierII;
								break;
							case 3:
								carrierTypeToSpawn = ForegroundObjectType.AICarrierIII;
								break;
							case 4:
								carrierTypeToSpawn = ForegroundObjectType.AICarrierIV;
								break;
							case 5:
								carrierTypeToSpawn = ForegroundObjectType.AICarrierV;
								break;
							default:
								carrierTypeToSpawn = ForegroundObjectType.AICarrier;
								break;
						}
						for (int carrierIndex = 0; carrierIndex < numCarriersToSpawn; carrierIndex++)
						{
							StringBuilder bldr = new StringBuilder(7000);
							bool first = true;
							for (int i = carrierIndex * 1000; i < unitsToRemove_HealthyFirst.Count && i < (carrierIndex + 1) * 1000; i++)
							{
								ForegroundObject fgObject = unitsToRemove_HealthyFirst[i];
								if (first)
									first = false;
								else
									bldr.Append(",");
								bldr.Append((int)fgObject.UnitData.Immutable.Type);
								// Units die on every machine, while the carrier command is only
								// sent by the host; the carrier's contents are the comma-separated
								// type numbers.
								fgObject.Die(DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA);
							}
							if (Game.Instance.IsGameHostNonSim && bldr.Length > 0)
							{
								GameCommand command = GameCommand.Create(GameCommandType.AICreateBarracks);
								command.Fill( -1, //placeholder for playerstartingupgrades
									(int)carrierTypeToSpawn,
									mostFrequentOwner,
									mostPopulatedPlanet.PlanetNumber,
									groupAveragePos.X,
									groupAveragePos.Y,
									bldr.ToString(),
									-45 //reserve
								);
								Game.Instance.RequestGameCommand(command);
							}
						}
					}
				}
			} //end of CPA stuffing 

			Player hunterPlotter_FirstPlayer = Game.Instance.players[8];
			Player hunterPlotter_SecondPlayer = Game.Instance.players[9];
			if (SpecialForcesLogic.temp_SpecialForcesPosts.Count > 0)
			{
				FInt baseSizeFactor = FInt.FromParts( 30, 0 );
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("baseSizeFactor = ").Add(baseSizeFactor.ReadableString).Add(Environment.NewLine);
				}

				FInt specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier;
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier (based on difficulty, homeworld count, handicap) = ").Add(specialDifficultyFactor.ReadableString).Add(Environment.NewLine);
				}

				FInt effectiveAIP = (FInt)hunterPlotter_FirstPlayer.AIProgressionLevelEffective ;//this can get as high as the 50s due to lab stuff
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("effectiveAIP = ").Add(effectiveAIP.ReadableString).Add(Environment.NewLine);
				}

				FInt aiTypeMultiplier = Mat.One;
				if (hunterPlotter_FirstPlayer.AITypeData.GetsSpecialForcesCaptainLogic) aiTypeMultiplier += (FInt)2;
				if (hunterPlotter_SecondPlayer.AITypeData.GetsSpecialForcesCaptainLogic) aiTypeMultiplier += (FInt)2;
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("aiTypeMultiplier = (1 + 2 per Special Forces Captain AI) = ").Add(aiTypeMultiplier.ReadableString).Add(Environment.NewLine);
				}

				//If you heavily spread out and have lots of planets, you will pick up more special forces due to scouting forces and lingering guardians
				FInt nonAIPlanetCountMultiplier = Mat.One + (FInt.FromParts(0, 20) * totalAIPlanets); //was 100, which is really high for late game. was 15, then lowered to 5 after the logging showed it needed it with the strengths above
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("nonAIPlanetCountMultiplier = Mat.One + ( FInt.FromParts( 0, 020 ) * numberOfSpecialForcesPostsInNonAITerritory ) = ").Add(nonAIPlanetCountMultiplier.ReadableString).Add(Environment.NewLine);
				}

				// Example: 30 * difficulty 1 * AIP 10 * one captain AI (3) * 5 non-AI planets (1 +
				// 0.02*5 = 1.1) gives a cap of 990.
				FInt specialForcesStrengthCap = baseSizeFactor * specialDifficultyFactor
					* effectiveAIP
					* aiTypeMultiplier * nonAIPlanetCountMultiplier
					;
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("specialForcesStrengthCap = baseSizeFactor * difficultyFactor * effectiveAIP * aiTypeMultiplier * nonAIPlanetCountMultiplier = ").Add(specialForcesStrengthCap.ReadableString).Add(Environment.NewLine);
				}

				// Hunter strength is subtracted out so hunters never count toward the cap; losing
				// regular ships is always refilled even when hunters are plentiful.
				FInt strengthMissing = specialForcesStrengthCap - (totalExistingSpecialForcesStrength - totalExistingSpecialForcesHunterStrength) //ignore hunters when computing this, so that we always respawn non hunters if you kill some with special objectives
					;
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("strengthMissing = specialForcesStrengthCap - totalExistingSpecialForcesStrength = ").Add(strengthMissing.ReadableString).Add(Environment.NewLine);
				}

				int specialForcesPostIndex = 0;

				string logicDecision;
				if (strengthMissing <= Mat.Zero) //if we already have enough strength, do no spawning right now
				{
					logicDecision = "Skipping Special Forces Spawn Due To Having Sufficient SF Strength";
				}
				else
				{
					// Only reached when strengthMissing is positive, so the cap is nonzero here
					// and the division is defined; the result falls in (0,1] unless existing
					// non-hunter strength is negative.
					FInt percentMissing = strengthMissing / specialForcesStrengthCap;
					if (Game.Instance.GameSettings.EnableAdvancedLogging)
					{
						SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("percentMissing = strengthMissing / specialForcesStrengthCap = ").Add(percentMissing.ReadableString).Add(Environment.NewLine);
					}

					// Seconds to build 196 strength shrink as the cap grows. Example: a cap of 588
					// gives (58800/588)*60 = 6000 seconds.
					FInt maxNumberOfSecondsToSpawn196Strength = (((196 * 300) / specialForcesStrengthCap) * 60); // was 240 seconds, which was great for speedy games, but slow for longer ones - update it so it looks at the expected strength per hour, so that those that play on felxible speed can still feel special forces build up
					if (Game.Instance.GameSettings.EnableAdvancedLogging)
					{
						SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("maxNumberOfSecondsToSpawn196Strength = ( ( 196 * 300 ) / specialForcesStrengthCap ) * 60 = ").Add(maxNumberOfSecondsToSpawn196Strength.ReadableString).Add(Environment.NewLine);
					}

					// The more is missing the faster it spawns, down to half the time: 100%
					// missing halves it, 0% leaves it unchanged. Example: 6000 with 50% missing
					// gives 4500.
					FInt actualNumberOfSecondsToSpawn196Strength = maxNumberOfSecondsToSpawn196Strength - ((maxNumberOfSecondsToSpawn196Strength / 2) * percentMissing);
					if (Game.Instance.GameSettings.EnableAdvancedLogging)
					{
						SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("actualNumberOfSecondsToSpawn196Strength = maxNumberOfSecondsToSpawn196Strength - ( ( maxNumberOfSecondsToSpawn196Strength / 2 ) * percentMissing ) = ").Add(actualNumberOfSecondsToSpawn196Strength.ReadableString).Add(Environment.NewLine);
					}

					// Strength earned for one 63-second interval. Example: 63*196 / 4500 is about
					// 2.74.
					FInt strengthToSpawn = ((FInt)(SecondsPerSpawnCheck * 196)) / actualNumberOfSecondsToSpawn196Strength;
					if (Game.Instance.GameSettings.EnableAdvancedLogging)
					{
						SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("strengthToSpawn = (FInt)( secondsPerSpawnCheck * 196 ) / actualNumberOfSecondsToSpawn196Strength = ").Add(strengthToSpawn.ReadableString).Add(Environment.NewLine);
					}
					// Debt is overspend carried from earlier passes; it is paid off from this
					// pass's allowance before anything new is bought.
					if (this.CurrentStrengthDebt <= Mat.Zero)
					{
						if (Game.Instance.GameSettings.EnableAdvancedLogging)
						{
							SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("CurrentStrengthDebt is zero, so not deducting anything.").Add(Environment.NewLine);
						}
					}
					else
					{
						if (Game.Instance.GameSettings.EnableAdvancedLogging)
						{
							SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("CurrentStrengthDebt is ").Add(this.CurrentStrengthDebt.ReadableString);
						}
						if (this.CurrentStrengthDebt >= strengthToSpawn)
						{
							this.CurrentStrengthDebt -= strengthToSpawn;
							strengthToSpawn = Mat.Zero;
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
							{
								SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" so reducing strengthToSpawn to zero and CurrentStrengthDebt to ").Add(this.CurrentStrengthDebt.ReadableString);
							}
						}
						else
						{
							strengthToSpawn -= this.CurrentStrengthDebt;
							this.CurrentStrengthDebt = Mat.Zero;
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
							{
								SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" so reducing CurrentStrengthDebt to zero and strengthToSpawn to ").Add(strengthToSpawn.ReadableString);
							}
						}
						if (Game.Instance.GameSettings.EnableAdvancedLogging)
						{
							SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(".").Add(Environment.NewLine);
						}
					}

					if (strengthToSpawn <= Mat.Zero)
					{
						logicDecision = "Skipping Special Forces Spawn Due To Still Paying Down Strength Debt";
					}
					else
					{
						logicDecision = "Doing Special Forces Spawn";
						// Capped to what is missing so one pass never pushes past the cap on
						// allowance alone; rounding up by whole ships is handled by the debt
						// below.
						if (strengthToSpawn > strengthMissing) strengthToSpawn = strengthMissing;
						if (Game.Instance.GameSettings.EnableAdvancedLogging)
						{
							SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("strengthToSpawn = Min(strengthToSpawn,strengthMissing) = ").Add(strengthToSpawn.ReadableString).Add(Environment.NewLine);
						}

						int aiLogicLayer = hunterPlotter_FirstPlayer.AITechLevel;
						if (aiLogicLayer < hunterPlotter_SecondPlayer.AITechLevel) aiLogicLayer = hunterPlotter_SecondPlayer.AITechLevel;
						// Tech layer is the higher of the two AIs, capped at 4.
						if (aiLogicLayer > 4) aiLogicLayer = 4;
						Buy firstPlayer_GroupedBuy = hunterPlotter_FirstPlayer.GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, aiLogicLayer);
						Buy secondPlayer_GroupedBuy = hunterPlotter_SecondPlayer.GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, aiLogicLayer);
						for (int i = 0; i < firstPlayer_GroupedBuy.SubTypes.Count; i++)
						{
							ForegroundObjectType outerType = firstPlayer_GroupedBuy.SubTypes[i];
							ForegroundUnitType unit = DatabaseContent.UnitTypes[(int)outerType];
							SpecialForcesShipRole role = unit.Immutable.GetSpecialForcesRole();
							if (!SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Contains(unit)) SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Add(unit);
						}
						for (int i = 0; i < secondPlayer_GroupedBuy.SubTypes.Count; i++)
						{
							ForegroundObjectType outerType = secondPlayer_GroupedBuy.SubTypes[i];
							ForegroundUnitType unit = DatabaseContent.UnitTypes[(int)outerType];
							SpecialForcesShipRole role = unit.Immutable.GetSpecialForcesRole();
							if (!SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Contains(unit)) SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Add(unit);
						}

						if (Game.Instance.Options.HasStarships && totalRiotDroneStarshipCount < 75
							&& temp_SpecialForcesUnits.Count <= 2000
							) //now that we let SF build elements that are disassemblers, they can accumulate rapidly for no reason
							SpecialForcesLogic.temp_BuyableTypesByRole[8].Add(DatabaseContent.UnitTypes[(int)ForegroundObjectType.RiotControlStarshipI]);
						// Role shares are fractions of the pass's strength; roles with no buyable
						// type drop to zero, and any leftover below 1 is spread proportionally
						// among the rest.
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Tactical] = FInt.FromParts(0, 313);//switched from 33 to 38 on transports (which are few but expensive), and then with the strength modification changed them to be 25% of all special forces strength; was 20% for a while, was 15% for a while, was 30% per blueprint, was 25% per blueprint, was 25%->35% for comp
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Antiship] = FInt.FromParts(0, 100);//this doesn't matter much since there are so few of them
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.UtilityTactical] = FInt.FromParts(0, 70);//was 40-50% per blueprint; was 90% when you could only get artillery, but slipping them down real low now so they're waves for the swallowers
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Carrier] = FInt.FromParts(0, 90);//this doesn't matter much since there are so few of them
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Support] = FInt.FromParts(0, 70);
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.AntiSupport] = FInt.FromParts(0, 100);
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.DefenseCracker] = FInt.FromParts(0, 70);
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.RiotControl] = FInt.FromParts(0, 50); //since it can reach 2000 strength easy; actually jumped this up for the disassemblers
						SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Hunter] = FInt.FromParts(0, 147);// increased it for the sake of the the  Hunters, which then don't spawn elsewhere
						for (SpecialForcesShipRole role = SpecialForcesShipRole.None; role < SpecialForcesShipRole.Length; role++)
						{
							// Zeroing here keeps the random pick below from indexing an empty
							// list, because only roles with a positive share enter the buy loop.
							if (SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Count <= 0) SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role] = Mat.Zero; //if there are no units of that role of the ratios we've assigned, then set that %age for that role to zero
						}
						//messy way to make sure we are using all of the strength. The typical problem I'm concerned about is only having a couple of roles, and never tipping over to the role quotas for other specialized roles
						FInt sumOfWeightedRoleQuotas = Mat.Zero;
						for (SpecialForcesShipRole role = SpecialForcesShipRole.None; role < SpecialForcesShipRole.Length; role++) sumOfWeightedRoleQuotas += SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role];
						if (sumOfWeightedRoleQuotas > Mat.Zero) //primarily prevents division by zero in an edge case
						{
							FInt percentToBeSplitEvenly = Mat.One - sumOfWeightedRoleQuotas;
							if (percentToBeSplitEvenly > Mat.Zero) //if they've totaled above 100%, don't do this; if that happens, we've probably improperly configured something
							{
								for (SpecialForcesShipRole role = SpecialForcesShipRole.None; role < SpecialForcesShipRole.Length; role++)
								{
									//scale it by the proportion of the original value to the wider value
									FInt upgradeRawAmount = (SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role] / sumOfWeightedRoleQuotas) * percentToBeSplitEvenly;
									if (upgradeRawAmount <= Mat.Zero) continue;
									SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role] += upgradeRawAmount;
								}
							}
							for (SpecialForcesShipRole role = SpecialForcesShipRole.None; role < SpecialForcesShipRole.Length; role++)
							{
								FInt strengthToSpecfiallySpawnInForThisRole = SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role] * strengthToSpawn;
								if (Game.Instance.GameSettings.EnableAdvancedLogging)
								{
									SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("allocating ").Add(SpecialForcesLogic.temp_TargetStrengthPercentageByRole[(int)role].ReadableString)
										.Add(" out of 1 (")
										.Add(strengthToSpecfiallySpawnInForThisRole.ReadableString).Add(" strength) for role: ").Add(role.ToString()).Add(" , eligible types:");
										for (int i = 0; i < SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Count; i++)
									{
											if (i > 0) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(", ");
											SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(SpecialForcesLogic.temp_BuyableTypesByRole[(int)role][i].Immutable.Type.ToString());
									}
									SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(Environment.NewLine);
								}
								// Ships are whole, so each role usually overshoots its share by
								// part of a ship; that overshoot becomes debt below.
								while (strengthToSpecfiallySpawnInForThisRole > Mat.Zero)
								{
										ForegroundUnitType unitTypeToAdd = SpecialForcesLogic.temp_BuyableTypesByRole[(int)role][Game.Instance.GameRandomSim.Next(0, SpecialForcesLogic.temp_BuyableTypesByRole[(int)role].Count)];
										SpecialForcesLogic.temp_TypesToBuy.Add(unitTypeToAdd.Immutable.Type);
										SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.SetItemForKey(unitTypeToAdd.Immutable.Type, SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.GetItemForKey(unitTypeToAdd.Immutable.Type) + 1);
										strengthToSpecfiallySpawnInForThisRole -= unitTypeToAdd.StrengthIgnoringMark;
								}
							}
							for (int i = 0; i < SpecialForcesLogic.temp_TypesToBuy.Count; i++)
							{
								// Posts are used round-robin, wrapping to the first after the
								// last.
								ForegroundObject specialForcesPost = SpecialForcesLogic.temp_SpecialForcesPosts[specialForcesPostIndex];
								specialForcesPostIndex++;
								if (specialForcesPostIndex >= SpecialForcesLogic.temp_SpecialForcesPosts.Count) specialForcesPostIndex = 0;
								int ownerToBuyAs = specialForcesPost.UnitData.PlayerNumber;
								if (specialForcesPost.UnitData.PlayerNumber == 8)
								{
									// A type is bought as the other AI when the post owner's buy
									// does not offer it, so each ship is owned by a player that
									// has that type.
									if (!firstPlayer_GroupedBuy.SubTypes.Contains(SpecialForcesLogic.temp_TypesToBuy[i])) ownerToBuyAs++;
								}
								else if (specialForcesPost.UnitData.PlayerNumber == 9)
								{
									if (!secondPlayer_GroupedBuy.SubTypes.Contains(SpecialForcesLogic.temp_TypesToBuy[i])) ownerToBuyAs--;
								}
								//no injections here as this is deterministic, and only runs on the host
								if (Game.Instance.IsGameHostNonSim)
								{
									GameCommand addUnitCommand = GameCommand.Create(GameCommandType.AIBuyShip);
									addUnitCommand.Fill( -1, //placeholder for playerstartingupgrades
										(int)SpecialForcesLogic.temp_TypesToBuy[i],
										ownerToBuyAs,
										specialForcesPost.CurrentPlanet.PlanetNumber,
										specialForcesPost.LocationCenter.X,
										specialForcesPost.LocationCenter.Y,
										-45 //reserve
									);
									Game.Instance.RequestGameCommand(addUnitCommand);
								}
							}
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
							{
								SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("actually bought: ").Add(Environment.NewLine);
							}
							int totalShipsSpawned = 0;
							FInt totalStrengthSpawned = Mat.Zero;
							for (int i = 0; i < SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.GetPairCount(); i++)
							{
								ZenmevelSparseLookupPair<ForegroundObjectType, int> couple = SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.GetPairByIndex(i);
								totalShipsSpawned += couple.Value;
								FInt strengthIgnoringMark = DatabaseContent.UnitTypes[(int)couple.Key].StrengthIgnoringMark;
								FInt overallStrengthOfLine = (couple.Value * strengthIgnoringMark);
								totalStrengthSpawned += overallStrengthOfLine;
								if (Game.Instance.GameSettings.EnableAdvancedLogging)
								{
									SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(couple.Value).Add(" ").Add(couple.Key.ToString()).Add(" @ ").Add(strengthIgnoringMark.ReadableString).Add(" each, so total for line = ").Add(overallStrengthOfLine.ReadableString).Add(Environment.NewLine);
								}
							}
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
							{
								SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("Grand total: ").Add(totalShipsSpawned).Add(" ships, ").Add(totalStrengthSpawned.ReadableString).Add(" strength ").Add(Environment.NewLine);
							}
							// Overspend becomes debt, which slows the next passes and keeps
							// long-run spawning near the rate computed above.
							FInt totalStrengthOverspent = totalStrengthSpawned - strengthToSpawn;
							if (totalStrengthOverspent > Mat.Zero)
							{
								this.CurrentStrengthDebt += totalStrengthOverspent;
								if (Game.Instance.GameSettings.EnableAdvancedLogging)
								{
									SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("Overspent by ").Add(totalStrengthOverspent.ReadableString).Add(" so CurrentStrengthDebt is now ").Add(this.CurrentStrengthDebt.ReadableString).Add(" and will be considered by next spawning pulse.").Add(Environment.NewLine);
								}
							}
						}
					}
				}

				if (Game.Instance.Options.EnabledExpansions[5])
				{ //hunter subplot is in effect
					// The post index is threaded through both players and the regular spawn so
					// purchases keep rotating across posts instead of restarting at the first one.
					specialForcesPostIndex = this.GetTypesToSpawnForHunterFromPlayer( specialForcesPostIndex, Game.Instance.Options.FirstAIPlayerPlots[7], hunterPlotter_FirstPlayer.Number );
					specialForcesPostIndex = this.GetTypesToSpawnForHunterFromPlayer( specialForcesPostIndex, Game.Instance.Options.SecondAIPlayerPlots[7], hunterPlotter_SecondPlayer.Number );
				}
				if (Game.Instance.GameSettings.EnableAdvancedLogging)
				{
					string loggingFileName = "LogicLog_AIMechanic_SpecialForces.txt";
					Configuration.WriteToInfoFile(loggingFileName, logicDecision + "; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + SpecialForcesLogic.tempLogging_SpecialForcesBuffer.ToString());
				}
			}

			SpecialForcesLogic.temp_SpecialForcesPosts.Clear();
			SpecialForcesLogic.temp_SpecialForcesUnits.Clear();
			for (int i = 0; i < SpecialForcesLogic.temp_BuyableTypesByRole.Length; i++)
			{
				SpecialForcesLogic.temp_BuyableTypesByRole[i].Clear();
				SpecialForcesLogic.temp_TargetStrengthPercentageByRole[i] = Mat.Zero;
			}
			SpecialForcesLogic.temp_TypesToBuy.Clear();
		}


		// The target is recomputed every 11 seconds, apart from the spawn pass; it relies on
		// guardian planets recorded at the last 63-second pass.
		if (doingEverySoOften_HunterSpawningCheck)
		{
			//this occurs on the main thread only, and only on the host
			SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Clear();

			string logicDecision = "Checking For New Special Forces Target Planet";
			Planet bestPlanet = null;
			//Search for the next SF target
			for (int p = 0; p < Game.Instance.planets.Count; p++)
			{
				Planet planet = Game.Instance.planets[p];
				if (planet.IsObstacle || planet.IsOffroad) continue;
				if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("*Considering planet ").Add(planet.Name).Add(":");

				if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
				{
					if (!this.lastSpawnCheck_PlanetNumbersWithSFGuardians.Contains(planet.PlanetNumber))
					{
						if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing since it is not an AI planet.").Add(Environment.NewLine);
						continue;
					}
					else
					{
						if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" considering despite being non-AI due to presence of SF guardian. ");
					}
				}
				else if (!planet.GetIsAtLeastMildlyImportantToTheAI())
				{
					if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing due to not at least mildly important to the AI. ").Add(Environment.NewLine);
					continue;
				}
				if (planet.LastHumanMilitaryStrengthSim < (FInt)50)
				{
					if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing because LastHumanMilitaryStrengthSim < 50 (specifically, is ").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(").").Add(Environment.NewLine);
					continue;
				}

				if (!ThreatFleetLogic.Instance.PlanetIDsThatCanBeReachedFromAnAIHW.Contains(planet.PlanetNumber))
				{
					if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing planet was not found to be accessible from the AI HWs in the last Threatfleet logic sweep.").Add(Environment.NewLine);
					continue;
				}

				// Priority order: original homeworld, then core world, then higher human military
				// strength; ties keep the earlier planet.
				if (bestPlanet != null)
				{
					//the low homeworld bonus is the initial one for the AIs...sort of. This should help improve late games a little, since the first phase will happen gradually anyway
					if (bestPlanet.WasOriginallyHomePlanet && !planet.WasOriginallyHomePlanet)
					{
						if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing because is not a homeworld and the current best planet (").Add(bestPlanet.Name).Add(") is a homeworld.").Add(Environment.NewLine);
						continue;
					}
					else if (bestPlanet.WasOriginallyHomePlanet || !planet.WasOriginallyHomePlanet)
					{
						if (bestPlanet.IsCoreAIPlanet && !planet.IsCoreAIPlanet)
						{
							if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing because is not a core world and the current best planet (").Add(bestPlanet.Name).Add(") is a core world.").Add(Environment.NewLine);
							continue;
						}
						else if (bestPlanet.IsCoreAIPlanet || !planet.IsCoreAIPlanet)
						{
							if (bestPlanet.LastHumanMilitaryStrengthSim >= planet.LastHumanMilitaryStrengthSim)
							{
								if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" dismissing because the current best planet's human strength (").Add(bestPlanet.LastHumanMilitaryStrengthSim.ReadableString).Add(") is greater than or equal to this planet's (").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(").").Add(Environment.NewLine);
								continue;
							}
						}
					}
				}

				if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add(" Accepting as new best SF planet.").Add(Environment.NewLine);
				bestPlanet = planet;
			}
			if (bestPlanet == null)
			{
				// With no qualifying planet, a random staging planet three hops from human
				// homeworlds is chosen, skipping the current target so the reserve moves somewhere
				// new.
				int bestRandomPlanetIndex = EventAttackLogic.Instance.GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(3, Game.Instance.GameRandomSim
					, false //do not require a possible path
					, false //do not favor core planets
					, CurrentTargetPlanetID //if this is the current target planet, skip it, because we want to get somewhere new
					, false	//do not require remotely viable
					, true //make it acceptable to do this even if all AI planets are marked as remotely viable
					, true //ignore planets that have been remote or maximally violated
					, tempLogging_SpecialForcesBuffer
					);
				if (bestRandomPlanetIndex >= 0) {
					bestPlanet = Game.Instance.planets[bestRandomPlanetIndex];
					if (bestPlanet != null && Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("Since no suitable SF target found, picking staging area: ").Add(bestPlanet.Name).Add(Environment.NewLine);
				}
			}
			// -1 means no target; it is also the value after a reset and in saved state.
			CurrentTargetPlanetID = bestPlanet == null ? -1 : bestPlanet.PlanetNumber;

			if (Game.Instance.GameSettings.EnableAdvancedLogging) SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Add("Final result, new SF target: ").Add(bestPlanet != null ? bestPlanet.Name : "(none)").Add(Environment.NewLine);

			if (Game.Instance.GameSettings.EnableAdvancedLogging)
			{
				string loggingFileName = "LogicLog_AIMechanic_SpecialForces.txt";
				Configuration.WriteToInfoFile(loggingFileName, logicDecision + "; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + SpecialForcesLogic.tempLogging_SpecialForcesBuffer.ToString());
			}
		}

		SpecialForcesLogic.tempLogging_SpecialForcesBuffer.Clear();
		SpecialForcesLogic.tempLogging_SpecialForcesTypesSpawned.Clear();
	}

	//we need to implement this because SF would prefer to buy spec ops units first, and we don't want to throw a ton of those at hunters
	private int GetTypesToSpawnForHunterFromPlayer(int specialForcesPostIndex, int hunterPlayerIntensity, int hunterPlayerNumber)
	{
		// temp_TypesToBuy is shared with the main spawn; clearing it here is required so types
		// already bought there are not bought again.
		SpecialForcesLogic.temp_TypesToBuy.Clear();

		for( int intensityIndex = 0; intensityIndex < hunterPlayerIntensity; intensityIndex++ ) 
			this.CheckForSpawningHunterUnitsForIntensity(intensityIndex + 1, hunterPlayerNumber , SpecialForcesLogic.temp_SpecialForcesUnits , SpecialForcesLogic.temp_TypesToBuy );
		for (int i = 0; i < SpecialForcesLogic.temp_TypesToBuy.Count; i++)
		{
			ForegroundObject specialForcesPost = SpecialForcesLogic.temp_SpecialForcesPosts[specialForcesPostIndex];
			specialForcesPostIndex++;
			if (specialForcesPostIndex >= SpecialForcesLogic.temp_SpecialForcesPosts.Count) specialForcesPostIndex = 0;
			// Hunter ships are always bought as the hunter player, without the 8/9 swap done for
			// the regular spawn.
			int ownerToBuyAs = hunterPlayerNumber;
			//no injections here as this is deterministic, and only runs on the host
			if (Game.Instance.IsGameHostNonSim)
			{
				GameCommand addUnitCommand = GameCommand.Create( GameCommandType.AIBuyShip );
				addUnitCommand.Fill( -1, //placeholder for playerstartingupgrades
					(int)SpecialForcesLogic.temp_TypesToBuy[i] ,
					ownerToBuyAs ,
					specialForcesPost.CurrentPlanet.PlanetNumber ,
					specialForcesPost.LocationCenter.X ,
					specialForcesPost.LocationCenter.Y,
					-45 //reserve
				);
				Game.Instance.RequestGameCommand(addUnitCommand);
			}
		}

		return specialForcesPostIndex;
	}

	/// <summary>
	/// Adds ships of the type tied to one intensity to ListToPopulate once that player's live count
	/// is below its target and enough seconds have been charged. Intensities outside 1..9 use the
	/// tenth-tier settings.
	/// </summary>
	private void CheckForSpawningHunterUnitsForIntensity(int IntensityToCheck, int ForPlayerNumber, List<ForegroundObject> CurrentSFUnits, List<ForegroundObjectType> ListToPopulate)
	{
		int numberOfUnitsToCheckFor;
		ForegroundObjectType typeOfUnitToCheckFor;
		int secondsToRespawn;
		switch (IntensityToCheck)
		{
			case 1:
				// The disassembler branch applies only when expansion 3, starships and swallowers
				// are all enabled; otherwise artillery stands in with its own count.
				if (Game.Instance.Options.EnabledExpansions[3] && Game.Instance.Options.HasStarships && Game.Instance.Options.HasSwallowers)
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianStarshipDisassembler;
					numberOfUnitsToCheckFor = 4;
				}
				else
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianArtillery;
					numberOfUnitsToCheckFor = 10; //was 3
				}
				secondsToRespawn = 1800;//was 2400, was 3600
				break;
			case 2:
				typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianArtilleryII;
				numberOfUnitsToCheckFor = 10; //was 4
				secondsToRespawn = 1800;//was 4800; 
				break;
			case 3:
				if (Game.Instance.Options.EnabledExpansions[3] && Game.Instance.Options.HasStarships && Game.Instance.Options.HasSwallowers)
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianStarshipDisassemblerIII;
					numberOfUnitsToCheckFor = 4;
				}
				else
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianArtilleryIII;
					numberOfUnitsToCheckFor = 10; //was 3
				}
				secondsToRespawn = 1800;//was 6000
				break;
			case 4:
				typeOfUnitToCheckFor = ForegroundObjectType.AIHunterKiller;
				numberOfUnitsToCheckFor = 1;
				secondsToRespawn = 3600;//was 6000
				break;
			case 5:
				if (Game.Instance.Options.EnabledExpansions[3] && Game.Instance.Options.HasStarships && Game.Instance.Options.HasSwallowers)
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianStarshipDisassemblerIV;
					numberOfUnitsToCheckFor = 10;
				}
				else
				{
					typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianArtilleryIV;
					numberOfUnitsToCheckFor = 25; //was 7
				}
				secondsToRespawn = 1800;//was 10800
				break;
			case 6:
				typeOfUnitToCheckFor = ForegroundObjectType.AIHunterKillerII;
				numberOfUnitsToCheckFor = 1;
				secondsToRespawn = 3600;//was 10200;
				break;
			case 7:
				typeOfUnitToCheckFor = ForegroundObjectType.AIGuardianArtilleryV;
				numberOfUnitsToCheckFor = 50; //was 15
				secondsToRespawn = 1800; //was 15000?
				break;
			case 8:
				typeOfUnitToCheckFor = ForegroundObjectType.AIHunterKillerIII;
				numberOfUnitsToCheckFor = 1;
				secondsToRespawn = 3600;//was 15000
				break;
			case 9:
				typeOfUnitToCheckFor = ForegroundObjectType.AIHunterKillerIV;
				numberOfUnitsToCheckFor = 1;
				secondsToRespawn = 3600;//was 21000
				break;
			case 10:
			default:
				typeOfUnitToCheckFor = ForegroundObjectType.AIHunterKillerV;
				numberOfUnitsToCheckFor = 1;
				secondsToRespawn = 3600;//was 21000
				break;
		}
		if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_SpecialForcesBuffer.Add("HunterPlot checking player ").Add(ForPlayerNumber).Add(" intensity ").Add(IntensityToCheck).Add(" (supports ").Add(numberOfUnitsToCheckFor).Add(" units of ").Add(typeOfUnitToCheckFor.ToString()).Add(" with respawn ").Add(secondsToRespawn).Add(" seconds after count falls below that) : ");
		for (int i = 0; i < CurrentSFUnits.Count; i++)
		{
			ForegroundObject unit = CurrentSFUnits[i];
			if (unit.UnitData.Immutable.Type != typeOfUnitToCheckFor) continue;
			if (unit.UnitData.PlayerNumber != ForPlayerNumber) continue;

			// numberOfUnitsToCheckFor is reused as "still missing" from here on, so after the loop
			// it holds how many ships to spawn. Example: 10 wanted and 7 found leaves 3 to spawn.
			numberOfUnitsToCheckFor--;
			if (numberOfUnitsToCheckFor <= 0)
			{
				if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_SpecialForcesBuffer.Add(" found enough ships, no charge towards respawn.").Add(Environment.NewLine);
				// Enough ships already exist, so no charge is added at all; charging only builds
				// up while the count is below target.
				return; //no need to count any further, we have enough supply now and don't need to do any logic
			}
		}

		// Player 8 uses the first array and every other player number uses the second, so callers
		// must pass 8 or 9 for the charge to land in the intended array.
		int[] numberOfSecondsSpentChargingUpToHunterUnitsByIntensity; 
		if (ForPlayerNumber == 8) numberOfSecondsSpentChargingUpToHunterUnitsByIntensity = this.FirstPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity;
		else numberOfSecondsSpentChargingUpToHunterUnitsByIntensity = this.SecondPlayerNumberOfSecondsSpentChargingUpToHunterUnitsByIntensity;
		// Intensity is one-based (1..10) while the arrays are zero-based with length 10; an
		// intensity above 10 falls into the default type but would index past the arrays here.
		int zeroBasedIntensity = IntensityToCheck - 1;

		// Adds SECONDS_PER_SPAWN_CHECK (63) rather than the 11-second cadence of the hunter check,
		// because this runs only from the 63-second spawn pass; each call stands for one full
		// spawn interval of charging.
		numberOfSecondsSpentChargingUpToHunterUnitsByIntensity[zeroBasedIntensity] += SpecialForcesLogic.SECONDS_PER_SPAWN_CHECK;
		if (numberOfSecondsSpentChargingUpToHunterUnitsByIntensity[zeroBasedIntensity] < secondsToRespawn)
		{
			if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_SpecialForcesBuffer.Add(" lacking ships, but only been charging respawn for ").Add(numberOfSecondsSpentChargingUpToHunterUnitsByIntensity[zeroBasedIntensity]).Add(" seconds out of ").Add(secondsToRespawn).Add(" (").Add(((((FInt)numberOfSecondsSpentChargingUpToHunterUnitsByIntensity[zeroBasedIntensity]) * 100) / ((FInt)secondsToRespawn)).IntValue).Add("%)").Add(Environment.NewLine);
			// Returning early keeps the accumulated charge; only a successful spawn draws it down.
			return; //we haven't charged up enough for spawning, do not reset it to zero
		}

		if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_SpecialForcesBuffer.Add(" lacking ships, spawning charged, so spawning ").Add(numberOfUnitsToCheckFor).Add(Environment.NewLine);
		for (int i = 0; i < numberOfUnitsToCheckFor; i++) ListToPopulate.Add(typeOfUnitToCheckFor);

		// Subtracts the respawn time instead of zeroing, so overshoot carries into the next cycle.
		// Example: 1827 charged against 1800 leaves 27, and the next charge starts from there.
		numberOfSecondsSpentChargingUpToHunterUnitsByIntensity[zeroBasedIntensity] -= secondsToRespawn;
	}

	public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
	{
	}

	private bool GetIsHunterUnitType(ForegroundObjectType Type)
	{
		switch (Type)
		{
			case ForegroundObjectType.AIGuardianArtillery:
			case ForegroundObjectType.AIGuardianArtilleryII:
			case ForegroundObjectType.AIGuardianArtilleryIII:
			case ForegroundObjectType.AIGuardianArtilleryIV:
			case ForegroundObjectType.AIGuardianArtilleryV:
			case ForegroundObjectType.AIHunterKiller:
			case ForegroundObjectType.AIHunterKillerII:
			case ForegroundObjectType.AIHunterKillerIII:
			case ForegroundObjectType.AIHunterKillerIV:
			case ForegroundObjectType.AIHunterKillerV:
			case ForegroundObjectType.AIGuardianStarshipDisassembler:
			case ForegroundObjectType.AIGuardianStarshipDisassemblerII:
			case ForegroundObjectType.AIGuardianStarshipDisassemblerIII:
			case ForegroundObjectType.AIGuardianStarshipDisassemblerIV:
			case ForegroundObjectType.AIGuardianStarshipDisassemblerV:
				return true;
			default:
				return false;
		}
	}
	#endregion
}
