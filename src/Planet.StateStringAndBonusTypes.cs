/*
 * Builds short unit-name labels for drawing, picks this planet's bonus ship offers and
 * reinforcement types, and writes and reads the planet's one-line save state. The two
 * galaxy-filter helpers work as a pair: the check helper collects cleaned unit names into a list
 * and a space-joined buffer, and the render helper draws that buffer in black and then each name
 * in color over it. Bonus offers are drawn from a generator seeded with the map seed, while
 * reinforcement picks consume the shared simulation RNG, so the number and order of those calls
 * matter. CreateStateString and ReadStateString share one pipe-separated field order: fields 0 to
 * 30 are positional with the version at field 29, and everything after is read with a running
 * index in exactly the order it was written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public partial class Planet
{
	/// <summary>
	/// Draws the space-joined names in buffer at a point offset from centerPoint: first the whole
	/// joined text in black, then each entry of fabStrings in its own color from the same origin.
	/// fabStrings and buffer are expected to come from Helper_GalaxyFilterCheckForAddString so
	/// their entries line up.
	/// </summary>
	private static void Helper_GalaxyFilterRenderStrings(UnityRenderer R, ZenmevelPoint centerPoint, List<string> fabStrings, ZenmevelCharacterBuffer buffer)
	{
		// An empty buffer means no names were collected, so nothing is measured or drawn.
		if (buffer.GetLength() <= 0)
		{
			return;
		}
		string stringCompressed = buffer.ToString();
		FontType smallInfo = FontType.SmallInfo;
		// The width of one underscore serves as the gap between colored names, in place of the
		// single space that joins them in the buffer.
		ZenmevelSize zenmevelSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer("_", smallInfo);
		ZenmevelSize sizeToDraw = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(stringCompressed, smallInfo);
		// The black box is widened by one gap per join; with 3 names and an underscore width of 6
		// it grows by 12.
		sizeToDraw.Width += (fabStrings.Count - 1) * zenmevelSize.Width;
		int kerningWidth = zenmevelSize.Width;
		int drawX = centerPoint.X - 3;
		int drawY = centerPoint.Y - 16;
		// The full joined text is drawn once in black at the widened size before the colored names
		// are drawn over it.
		R.DrawDelayedGUIText(stringCompressed, drawX, drawY, (float)sizeToDraw.Width, (float)sizeToDraw.Height, ColorMath.Black, smallInfo, DrawIn.ScreenUnits, 6);
		int colorIndex = 0;
		for (int i = 0; i < fabStrings.Count; i++)
		{
			string text = fabStrings[i];
			// Colors cycle through DistinctListColors and wrap to the start, so more names than
			// colors reuse colors in order.
			UnityEngine.Color color = ColorMath.DistinctListColors[colorIndex];
			colorIndex++;
			if (colorIndex >= ColorMath.DistinctListColors.Length)
			{
				colorIndex = 0;
			}
			R.DrawDelayedGUITextAutosized(text, drawX, drawY, 1000, AnchorLocation.DownLeft, color, smallInfo, DrawIn.ScreenUnits, -1, true);
			// The pen advances by this name's measured width plus one underscore width.
			drawX += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(text, smallInfo).Width + kerningWidth;
		}
	}

	/// <summary>
	/// Adds the display name of fabType to fabStrings and buffer, keeping both in the same order.
	/// None, unknown types, names that end up empty and names already in the list are skipped, so
	/// each name appears once.
	/// </summary>
	private static void Helper_GalaxyFilterCheckForAddString(List<string> fabStrings, ZenmevelCharacterBuffer buffer, ForegroundObjectType fabType)
	{
		if (fabType == ForegroundObjectType.None)
		{
			return;
		}
		ForegroundUnitTypeImmutable foregroundUnitTypeImmutable = DatabaseContent.ImmutableUnitTypes[(int)fabType];
		if (foregroundUnitTypeImmutable == null)
		{
			return;
		}
		string text = foregroundUnitTypeImmutable.TypeName;
		// A leading "Core " and a trailing " Mark V" are trimmed, so "Core Raider Mark V" becomes
		// "Raider" and is then deduplicated against a plain "Raider".
		if (text.StartsWith("Core "))
		{
			text = text.Substring("Core ".Length, text.Length - "Core ".Length);
		}
		if (text.EndsWith(" Mark V"))
		{
			text = text.Substring(0, text.Length - " Mark V".Length);
		}
		if (text.Length <= 0)
		{
			return;
		}
		if (fabStrings.Contains(text))
		{
			return;
		}
		fabStrings.Add(text);
		// Buffer entries are separated by a single space, with none before the first.
		if (buffer.GetLength() > 0)
		{
			buffer.Add(" ");
		}
		buffer.Add(text);
	}

	/// <summary>
	/// Returns the names of AIBonusTypesTiedToThisPlanet joined with ", ", for example "A, B" for
	/// two types, but only when FgDesignBackupServers is non-empty; otherwise nothing is added to
	/// the buffer.
	/// </summary>
	public string GetStringOfAllAIBonusShipDesignsTiedToHere()
	{
		ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
		if (this.FgDesignBackupServers.Count > 0)
		{
			bool isFirst = true;
			for (int i = 0; i < this.AIBonusTypesTiedToThisPlanet.Count; i++)
			{
				ShipType shipType = this.AIBonusTypesTiedToThisPlanet[i];
				// ShipTypeData.Dictionary is indexed by the ship type's numeric value.
				ShipTypeData shipTypeData = ShipTypeData.Dictionary[(int)shipType];
				if (isFirst)
				{
					isFirst = false;
				}
				else
				{
					buffer.Add(", ");
				}
				buffer.Add(shipTypeData.Name);
			}
		}
		string result = buffer.ToString();
		return result;
	}

	/// <summary>
	/// Makes sure a planet holding AI-owned advanced research stations offers enough bonus ship
	/// types: the station count raises every per-player unlock count and sets a target of three
	/// offered types per station. New types are drawn with a generator seeded from the map seed,
	/// preferring types no planet offers yet.
	/// </summary>
	public void EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS()
	{
		if (this.haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS)
		{
			return;
		}
		// The flag is set before any early return, so even a planet with no stations is not
		// rescanned on later calls while the flag stays set.
		this.haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS = true;
		int stationCount = 0;
		for (int i = 0; i < Game.Instance.players.Length; i++)
		{
			Player player = Game.Instance.players[i];
			if (player.Type == PlayerType.AI)
			{
				for (int j = 0; j < player.AdvancedResearchStations.Count; j++)
				{
					ForegroundObject foregroundObject = player.AdvancedResearchStations[j];
					// A station counts whether it is on this planet now or held in cold storage
					// for it.
					if (foregroundObject.CurrentPlanet == this || foregroundObject.ColdStoragePlanet == this)
					{
						stationCount++;
					}
				}
			}
		}
		if (stationCount <= 0)
		{
			return;
		}
		// Each of the eight per-player slots is only raised, never lowered: with 2 stations a slot
		// at 1 becomes 2 and a slot at 3 stays 3.
		for (int k = 0; k < 8; k++)
		{
			if (this.RemainingBonusShipTypeUnlocksByPlayer[k] < stationCount)
			{
				this.RemainingBonusShipTypeUnlocksByPlayer[k] = stationCount;
			}
		}
		// Example: 2 stations give a target of 6; with 4 types already offered, the loop below
		// adds at most 2.
		int targetCount = 3 * stationCount;
		if (this.AvailableBonusTypes.Count >= targetCount)
		{
			return;
		}
		// unofferedTypes is a subset of candidateTypes: both exclude disabled types and types any
		// non-AI player has unlocked, and unofferedTypes also excludes types any planet already
		// offers.
		List<ShipType> unofferedTypes = new List<ShipType>();
		List<ShipType> candidateTypes = new List<ShipType>();
		for (int l = 0; l < DatabaseContent.AllBonusShipTypes.Length; l++)
		{
			ShipType shipType = DatabaseContent.AllBonusShipTypes[l];
			if (!DatabaseContent.IsTriangleOrBonusShipTypeDisabled(shipType, false, false))
			{
				bool unlockedByHuman = false;
				for (int m = 0; m < Game.Instance.players.Length; m++)
				{
					Player player2 = Game.Instance.players[m];
					if (player2.Type != PlayerType.AI && player2.UnlockedBonusShipTypes.Contains(shipType))
					{
						unlockedByHuman = true;
						break;
					}
				}
				if (!unlockedByHuman)
				{
					candidateTypes.Add(shipType);
					bool offeredElsewhere = false;
					for (int n = 0; n < Game.Instance.planets.Count; n++)
					{
						Planet planet = Game.Instance.planets[n];
						// This scan covers every planet, this one included.
						if (planet.AvailableBonusTypes.Contains(shipType))
						{
							offeredElsewhere = true;
							break;
						}
					}
					if (!offeredElsewhere)
					{
						unofferedTypes.Add(shipType);
					}
				}
			}
		}
		if (candidateTypes.Count <= 0)
		{
			return;
		}
		// A fresh generator seeded from MapRandomSeed yields the same draw sequence on each call,
		// so the same map and inputs give the same picks.
		MersenneTwister mersenneTwister = new MersenneTwister(Game.Instance.MapRandomSeed);
		// If both pools run dry before the target, the remaining iterations add nothing and the
		// planet ends with fewer than targetCount types.
		for (int index = this.AvailableBonusTypes.Count; index < targetCount; index++)
		{
			if (unofferedTypes.Count > 0)
			{
				ShipType shipType2 = unofferedTypes[mersenneTwister.Next(0, unofferedTypes.Count)];
				this.AvailableBonusTypes.Add(shipType2);
				// A picked type is removed from both pools so it is not added twice in this call.
				unofferedTypes.Remove(shipType2);
				candidateTypes.Remove(shipType2);
			}
			else if (candidateTypes.Count > 0)
			{
				// Picks from this fallback pool can be types that some planet already offers.
				ShipType shipType3 = candidateTypes[mersenneTwister.Next(0, candidateTypes.Count)];
				this.AvailableBonusTypes.Add(shipType3);
				candidateTypes.Remove(shipType3);
			}
		}
	}

	/// <summary>
	/// Chooses three reinforcement ship types for this planet; during a tutorial it returns at once
	/// and leaves the previous types in place. Controllers with an index below 8 get Fighter for
	/// all three; other controllers draw from their buy category 1 subtypes, weighted by
	/// special-forces role.
	/// </summary>
	public void PickNewReinforcementTypes()
	{
		if (Game.Instance.CurrentTutorial != null)
		{
			return;
		}
		ShipType shipType = ShipType.None;
		ShipType shipType2 = ShipType.None;
		ShipType shipType3 = ShipType.None;
		if (this.ControllingPlayer < 8)
		{
			shipType = ShipType.Fighter;
			shipType2 = ShipType.Fighter;
			shipType3 = ShipType.Fighter;
		}
		else
		{
			Player player = Game.Instance.players[this.ControllingPlayer];
			Buy buy = player.AIBuyCategoriesBase[1];
			// allTypes holds each distinct ship type among the subtypes and is the fallback pool;
			// each role list holds the distinct ship types with that role, and subtypes with any
			// other role only reach allTypes.
			List<ShipType> allTypes = new List<ShipType>();
			List<ShipType> antiBomberTypes = new List<ShipType>();
			List<ShipType> longRangeTypes = new List<ShipType>();
			List<ShipType> tractorTypes = new List<ShipType>();
			List<ShipType> reclamatorTypes = new List<ShipType>();
			List<ShipType> gravityTypes = new List<ShipType>();
			List<ShipType> copperTypes = new List<ShipType>();
			for (int i = 0; i < buy.SubTypes.Count; i++)
			{
				ForegroundObjectType key = buy.SubTypes[i];
				ForegroundUnitType foregroundUnitType = player.UnitTypes[(int)key];
				ShipType shipType4 = foregroundUnitType.Immutable.ShipType;
				if (!allTypes.Contains(shipType4))
				{
					allTypes.Add(shipType4);
				}
				switch (foregroundUnitType.Immutable.GetSpecialForcesRole())
				{
				case SpecialForcesShipRole.Reclamator:
					if (!reclamatorTypes.Contains(shipType4))
					{
						reclamatorTypes.Add(shipType4);
					}
					break;
				case SpecialForcesShipRole.Tractor:
					if (!tractorTypes.Contains(shipType4))
					{
						tractorTypes.Add(shipType4);
					}
					break;
				case SpecialForcesShipRole.AntiBomber:
					if (!antiBomberTypes.Contains(shipType4))
					{
						antiBomberTypes.Add(shipType4);
					}
					break;
				case SpecialForcesShipRole.LongRange:
					if (!longRangeTypes.Contains(shipType4))
					{
						longRangeTypes.Add(shipType4);
					}
					break;
				case SpecialForcesShipRole.Gravity:
					if (!gravityTypes.Contains(shipType4))
					{
						gravityTypes.Add(shipType4);
					}
					break;
				case SpecialForcesShipRole.CopperPlatedBastard:
					if (!copperTypes.Contains(shipType4))
					{
						copperTypes.Add(shipType4);
					}
					break;
				}
			}
			// Each of the three picks rolls 0-9 against its own table; a roll with no case leaves
			// tryThisList null, which sends the helper to allTypes.
			int roleRollRange = 10;
			int roll = Game.Instance.GameRandomSim.Next(0, roleRollRange);
			List<ShipType> tryThisList = null;
			// First pick: anti-bomber 3 in 10; long-range, copper, gravity, reclamator and tractor
			// 1 in 10 each; rolls 8 and 9 fall back to all types.
			switch (roll)
			{
			case 0:
			case 1:
			case 2:
				tryThisList = antiBomberTypes;
				break;
			case 3:
				tryThisList = longRangeTypes;
				break;
			case 4:
				tryThisList = copperTypes;
				break;
			case 5:
				tryThisList = gravityTypes;
				break;
			case 6:
				tryThisList = reclamatorTypes;
				break;
			case 7:
				tryThisList = tractorTypes;
				break;
			}
			// The first pick has nothing to avoid.
			shipType = Planet.Helper_PickReinforcementType(allTypes, tryThisList, new ShipType[0]);
			roll = Game.Instance.GameRandomSim.Next(0, roleRollRange);
			tryThisList = null;
			// Second pick: every roll maps to a role list, with anti-bomber, long-range,
			// reclamator and tractor 2 in 10 each and copper and gravity 1 in 10 each; the first
			// pick is avoided when possible.
			switch (roll)
			{
			case 0:
			case 1:
				tryThisList = antiBomberTypes;
				break;
			case 2:
			case 3:
				tryThisList = longRangeTypes;
				break;
			case 4:
				tryThisList = copperTypes;
				break;
			case 5:
				tryThisList = gravityTypes;
				break;
			case 6:
			case 7:
				tryThisList = reclamatorTypes;
				break;
			case 8:
			case 9:
				tryThisList = tractorTypes;
				break;
			}
			shipType2 = Planet.Helper_PickReinforcementType(allTypes, tryThisList, new ShipType[]
			{
				shipType
			});
			roll = Game.Instance.GameRandomSim.Next(0, roleRollRange);
			tryThisList = null;
			// Third pick: anti-bomber, long-range, copper and gravity 2 in 10 each, reclamator and
			// tractor 1 in 10 each; both earlier picks are avoided when possible.
			switch (roll)
			{
			case 0:
			case 1:
				tryThisList = antiBomberTypes;
				break;
			case 2:
			case 3:
				tryThisList = longRangeTypes;
				break;
			case 4:
			case 5:
				tryThisList = copperTypes;
				break;
			case 6:
			case 7:
				tryThisList = gravityTypes;
				break;
			case 8:
				tryThisList = reclamatorTypes;
				break;
			case 9:
				tryThisList = tractorTypes;
				break;
			}
			shipType3 = Planet.Helper_PickReinforcementType(allTypes, tryThisList, new ShipType[]
			{
				shipType,
				shipType2
			});
		}
		this.PrimaryReinforcementType = shipType;
		this.SecondaryReinforcementType = shipType2;
		this.TertiaryReinforcementType = shipType3;
	}

	/// <summary>
	/// Returns a random entry from tryThisList, switching to fallbackList when tryThisList is null
	/// or holds only types to avoid, and returns Fighter when the chosen list is empty. Every draw
	/// consumes the shared simulation RNG.
	/// </summary>
	private static ShipType Helper_PickReinforcementType(List<ShipType> fallbackList, List<ShipType> tryThisList, params ShipType[] ShipTypesToAvoidIfPossible)
	{
		bool hasUsableType = false;
		if (tryThisList != null)
		{
			for (int i = 0; i < tryThisList.Count; i++)
			{
				if (!Configuration.ArrayContains<ShipType>(ShipTypesToAvoidIfPossible, tryThisList[i]))
				{
					hasUsableType = true;
					break;
				}
			}
		}
		// Example: tryThisList [A] with A to avoid switches to fallbackList, while [A, B] is kept
		// and draws of A are simply retried.
		if (!hasUsableType)
		{
			tryThisList = fallbackList;
		}
		if (tryThisList.Count <= 0)
		{
			return ShipType.Fighter;
		}
		ShipType shipType = ShipType.Fighter;
		// Up to 100 draws stop at the first type not in the avoid list; if every draw hits an
		// avoided type, as when the fallback holds only avoided types, the last draw is returned
		// anyway.
		int attemptsLeft = 100;
		while (attemptsLeft > 0)
		{
			attemptsLeft--;
			shipType = tryThisList[Game.Instance.GameRandomSim.Next(0, tryThisList.Count)];
			if (!Configuration.ArrayContains<ShipType>(ShipTypesToAvoidIfPossible, shipType))
			{
				break;
			}
		}
		return shipType;
	}

	/// <summary>
	/// Appends this planet's full state as one pipe-separated line that ReadStateString parses.
	/// Fields 0 to 30 are positional and nested lists inside them use ':' between items; from field
	/// 31 on each value follows the previous one, with lists written as a count followed by their
	/// entries, so the reader depends on this exact order.
	/// </summary>
	public void CreateStateString(StringBuilder Builder)
	{
		bool isFirst = true;
		Builder.Append(this.PlanetNumber).Append('|');
		Builder.Append(this.GalaxyLocationOriginalCenter.X).Append('|');
		Builder.Append(this.GalaxyLocationOriginalCenter.Y).Append('|');
		Builder.Append((int)this.Type).Append('|');
		// Field 4 is always written as 0, and the reader does not read it.
		Builder.Append(0).Append('|');
		Builder.Append(this.ControllingPlayer).Append('|');
		Builder.Append(this.Name).Append('|');
		isFirst = true;
		for (int i = 0; i < this.LastKnownControllingPlayers.Length; i++)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			// Field 7 holds the last known controllers joined by ':'.
			Builder.Append(this.LastKnownControllingPlayers[i]);
		}
		Builder.Append('|');
		isFirst = true;
		foreach (Planet linkedPlanet in this.LinkedPlanets)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			// Field 8 holds linked planets by planet number; the reader stores these as ids.
			Builder.Append(linkedPlanet.PlanetNumber);
		}
		Builder.Append('|');
		Builder.Append(this.DistanceFromFirstPlanet).Append('|');
		Builder.Append(this.PlayerHomePlanet).Append('|');
		Builder.Append(this.AIStrengthLevel).Append('|');
		// Bools appended directly become "True" or "False" and are read with Convert.ToBoolean,
		// while fields written with Configuration.WriteBool are read back with
		// Configuration.ReadBool.
		Builder.Append(this.IsCoreAIPlanet).Append('|');
		Builder.Append(this.AIStrengthLevelFinal).Append('|');
		foreach (InboundWave inboundWave in this.InboundWaves)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			// Field 14 holds each inbound wave's own comma string, joined by ':'.
			Builder.Append(inboundWave.GetCommaString());
		}
		Builder.Append('|');
		Builder.Append(this.AIOriginalTechLevel).Append('|');
		Builder.Append(this.AIUpgradeTechLevelAmount).Append('|');
		Builder.Append(this.LastScoutedGameSecond).Append('|');
		isFirst = true;
		foreach (int priority in this.PlanetPriorities)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			Builder.Append(priority);
		}
		Builder.Append('|');
		isFirst = true;
		foreach (int setBy in this.PlanetPriorityLastSetBy)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			Builder.Append(setBy);
		}
		Builder.Append('|');
		isFirst = true;
		foreach (Flare flare in this.Flares)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append(':');
			}
			// Field 20 holds each flare's own state string, joined by ':'.
			Builder.Append(flare.CreateStateString());
		}
		Builder.Append('|');
		Builder.Append(this.IsDestroyed).Append('|');
		Builder.Append(this.ImageTypeAddendum).Append('|');
		Builder.Append(0).Append('|');
		Builder.Append(this.WasOriginallyHomePlanet).Append('|');
		// Field 25 holds the notes GZip-compressed; the reader restores them with
		// DecompressStringGZip.
		Builder.Append(Compressor.CompressStringGZip(this.Notes, false)).Append('|');
		Builder.Append(this.AIDefensiveLevel).Append('|');
		Builder.Append(this.HasEverBeenSeen).Append('|');
		isFirst = true;
		for (int j = 0; j < Planet.DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS; j++)
		{
			// Field 28 lists only layout slots that are set and differ from the original center,
			// as "slot;x,y" items joined by ':', with coordinates multiplied by the galaxy width
			// and height scales; slot 2 at (100, 50) with scales 2 and 3 is written "2;200,150".
			if (!(this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[j] == Mat.ZeroPoint) && !(this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[j] == this.GalaxyLocationOriginalCenter))
			{
				int scaledX = (this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[j].X * Game.Instance.WidthScaleFGalaxy).IntValue;
				int scaledY = (this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[j].Y * Game.Instance.HeightScaleFGalaxy).IntValue;
				if (isFirst)
				{
					isFirst = false;
				}
				else
				{
					Builder.Append(':');
				}
				Builder.Append(j).Append(';').Append(scaledX).Append(',').Append(scaledY);
			}
		}
		Builder.Append('|');
		// Field 29 is the format version, which the reader takes first to decide how to parse the
		// rest.
		Builder.Append(PLANET_DATA_VERSION).Append('|');
		Builder.Append(this.DevelopmentLevel).Append('|');
		// From here values are sequential: the offered bonus type count, then each type, then the
		// eight per-player unlock counts.
		Builder.Append(this.AvailableBonusTypes.Count).Append('|');
		for (int k = 0; k < this.AvailableBonusTypes.Count; k++)
		{
			Builder.Append((int)this.AvailableBonusTypes[k]).Append('|');
		}
		for (int l = 0; l < 8; l++)
		{
			Builder.Append(this.RemainingBonusShipTypeUnlocksByPlayer[l]).Append('|');
		}
		Builder.Append(this.HasEverBeenControlledByHumanPlayer).Append('|');
		Builder.Append(this.HumanCommandStationDeathRebuildStalledUntil).Append('|');
		// From here the separator comes before each value instead of after, so the line ends
		// without a trailing '|'.
		Builder.Append(Configuration.WriteBool(this.IsOffroad));
		Builder.Append('|').Append(Configuration.WriteBool(this.IsNomad));
		Builder.Append('|').Append(this.NomadMapSeedUsedForPlacingWormholes);
		Builder.Append('|').Append((int)this.PrimaryReinforcementType);
		Builder.Append('|').Append((int)this.SecondaryReinforcementType);
		Builder.Append('|').Append((int)this.TertiaryReinforcementType);
		Builder.Append('|').Append((int)this.SubcommanderType);
		Builder.Append('|').Append(this.LastCarrierDeployedSecondSim);
		Builder.Append('|').Append(this.AIBonusTypesTiedToThisPlanet.Count);
		for (int m = 0; m < this.AIBonusTypesTiedToThisPlanet.Count; m++)
		{
			Builder.Append('|').Append((int)this.AIBonusTypesTiedToThisPlanet[m]);
		}
		Builder.Append('|').Append(this.PreviouslyPerformedHackingTypes.Count);
		for (int n = 0; n < this.PreviouslyPerformedHackingTypes.Count; n++)
		{
			Builder.Append('|').Append((int)this.PreviouslyPerformedHackingTypes[n]);
		}
		Builder.Append('|').Append(this.DecolonizingAtGameSecond);
		int pairCount = this.HackingExpirationGameSecondsByType.GetPairCount();
		Builder.Append('|').Append(pairCount);
		for (int pairIndex = 0; pairIndex < pairCount; pairIndex++)
		{
			Builder.Append('|').Append((int)this.HackingExpirationGameSecondsByType.GetPairByIndex(pairIndex).Key);
			Builder.Append('|').Append(this.HackingExpirationGameSecondsByType.GetPairByIndex(pairIndex).Value);
		}
		Builder.Append('|').Append(this.AvailableSalvage);
		// Fixed-point values are written in raw integer form and rebuilt with FInt.Create on load.
		Builder.Append('|').Append(this.CurrentStarshipGuardianReinforcementBalance.RawValue);
		Builder.Append('|').Append(this.CurrentFleetshipReinforcementBalance.RawValue);
		Builder.Append('|').Append(this.CurrentExperimentalReinforcementBalance.RawValue);
		Builder.Append('|').Append(Configuration.WriteBool(this.IsRemovedFromGame));
		Builder.Append('|').Append(this.SuperterminalTicksToDoAfterSuperterminalDies);
		Builder.Append('|').Append(this.HackingResponseSecondsToDoAfterProvocationEnds.RawValue);
		Builder.Append('|').Append(this.DistanceFromHiddenExodianBlade);
		Builder.Append('|').Append(Configuration.WriteBool(this.DistanceFromHiddenExodianBladeIsKnownToHumans));
		Builder.Append('|').Append(Configuration.WriteBool(this.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture));
		// A null capsule list is written as count 0 so the reader still finds a count.
		if (this.FgEnergyCapsules == null)
		{
			Builder.Append('|').Append(0);
		}
		else
		{
			Builder.Append('|').Append(this.FgEnergyCapsules.Count);
			for (int capsuleIndex = 0; capsuleIndex < this.FgEnergyCapsules.Count; capsuleIndex++)
			{
				Builder.Append('|').Append(this.FgEnergyCapsules[capsuleIndex].LocationCenter.X);
				Builder.Append('|').Append(this.FgEnergyCapsules[capsuleIndex].LocationCenter.Y);
			}
		}
		// Wormholes are handled the same way; as this is the final field, the early return skips
		// nothing else.
		if (this.FgWormholes == null)
		{
			Builder.Append('|').Append(0);
			return;
		}
		Builder.Append('|').Append(this.FgWormholes.Count);
		for (int wormholeIndex = 0; wormholeIndex < this.FgWormholes.Count; wormholeIndex++)
		{
			Builder.Append('|').Append(this.FgWormholes[wormholeIndex].LocationCenter.X);
			Builder.Append('|').Append(this.FgWormholes[wormholeIndex].LocationCenter.Y);
		}
	}

	/// <summary>
	/// Restores state written by CreateStateString, accepting older formats by checking the version
	/// in field 29 and how many fields are present. Several lists are appended to rather than
	/// cleared, so this expects a planet whose lists are still empty; InitializeDependentVariables
	/// runs last, after every field is set.
	/// </summary>
	public void ReadStateString(string StateString)
	{
		if (StateString == "")
		{
			return;
		}
		// A missing required field such as 9 or 10, or text that is not a number, makes the
		// Convert calls throw.
		string[] parts = StateString.Split(new char[]
		{
			'|'
		});
		// Lines without a field 29 are treated as version 0, which takes every legacy branch
		// below.
		int version = 0;
		if (parts.Length > 29)
		{
			version = Convert.ToInt32(parts[29]);
		}
		this.PlanetNumber = Convert.ToInt32(parts[0]);
		this.GalaxyLocationOriginalCenter.X = Convert.ToInt32(parts[1]);
		this.GalaxyLocationOriginalCenter.Y = Convert.ToInt32(parts[2]);
		// For lines older than version 2, both original-center coordinates are shifted by 16 on
		// load.
		if (version < 2)
		{
			this.GalaxyLocationOriginalCenter.X = this.GalaxyLocationOriginalCenter.X + 16;
			this.GalaxyLocationOriginalCenter.Y = this.GalaxyLocationOriginalCenter.Y + 16;
		}
		this.Type = (PlanetType)Convert.ToInt32(parts[3]);
		// Fields 4 and 23 are skipped.
		this.ControllingPlayer = Convert.ToInt32(parts[5]);
		this.Name = parts[6];
		if (parts.Length > 7 && parts[7].Length > 0)
		{
			string[] controllerFields = parts[7].Split(new char[]
			{
				':'
			});
			for (int i = 0; i < controllerFields.Length; i++)
			{
				// Entries fill LastKnownControllingPlayers from index 0; slots past the written
				// count keep their prior values.
				this.LastKnownControllingPlayers[i] = Convert.ToInt32(controllerFields[i]);
			}
		}
		if (parts.Length > 8 && parts[8].Length > 0)
		{
			string[] linkFields = parts[8].Split(new char[]
			{
				':'
			});
			for (int j = 0; j < linkFields.Length; j++)
			{
				this.LinkedPlanetIds.Add(Convert.ToInt32(linkFields[j]));
			}
		}
		this.DistanceFromFirstPlanet = Convert.ToInt32(parts[9]);
		this.PlayerHomePlanet = Convert.ToInt32(parts[10]);
		if (parts.Length > 11)
		{
			this.AIStrengthLevel = Convert.ToInt32(parts[11]);
		}
		if (parts.Length > 12)
		{
			this.IsCoreAIPlanet = Convert.ToBoolean(parts[12]);
		}
		if (parts.Length > 13)
		{
			this.AIStrengthLevelFinal = Convert.ToInt32(parts[13]);
		}
		if (parts.Length > 15)
		{
			this.AIOriginalTechLevel = Convert.ToInt32(parts[15]);
		}
		if (parts.Length > 16)
		{
			this.AIUpgradeTechLevelAmount = Convert.ToInt32(parts[16]);
		}
		if (parts.Length > 17)
		{
			this.LastScoutedGameSecond = Convert.ToInt32(parts[17]);
		}
		// Waves come from field 14 though they are parsed after fields 15-17; each parsed wave
		// goes into both this planet's list and the game-wide list, and entries for which
		// ReadCommaString returns null are dropped.
		if (parts.Length > 14 && parts[14].Length > 0)
		{
			string[] waveFields = parts[14].Split(new char[]
			{
				':'
			});
			InboundWave inboundWave = null;
			for (int k = 0; k < waveFields.Length; k++)
			{
				inboundWave = InboundWave.ReadCommaString(waveFields[k]);
				if (inboundWave != null)
				{
					this.InboundWaves.Add(inboundWave);
					Game.Instance.InboundWaves.Add(inboundWave);
				}
			}
		}
		if (parts.Length > 18 && parts[18].Length > 0)
		{
			string[] priorityFields = parts[18].Split(new char[]
			{
				':'
			});
			for (int l = 0; l < priorityFields.Length; l++)
			{
				this.PlanetPriorities[l] = Convert.ToInt32(priorityFields[l]);
			}
		}
		if (parts.Length > 19 && parts[19].Length > 0)
		{
			string[] setByFields = parts[19].Split(new char[]
			{
				':'
			});
			for (int m = 0; m < setByFields.Length; m++)
			{
				this.PlanetPriorityLastSetBy[m] = Convert.ToInt32(setByFields[m]);
			}
		}
		if (parts.Length > 20 && parts[20].Length > 0)
		{
			string[] flareFields = parts[20].Split(new char[]
			{
				':'
			});
			foreach (string flareString in flareFields)
			{
				this.Flares.Add(Flare.ReadFromStateString(flareString, this));
			}
		}
		if (parts.Length > 21)
		{
			this.IsDestroyed = Convert.ToBoolean(parts[21]);
		}
		if (parts.Length > 22)
		{
			this.ImageTypeAddendum = Convert.ToInt32(parts[22]);
		}
		// The rotation uses the non-simulation RNG, so it does not shift the simulation sequence;
		// black holes roll it again at the end.
		this.GalaxyRotationDegreesNonSim = Configuration.NonSimRandom.Next(0, 360);
		if (parts.Length > 24)
		{
			this.WasOriginallyHomePlanet = Convert.ToBoolean(parts[24]);
		}
		else
		{
			// Lines without field 24 infer it from PlayerHomePlanet: -1 gives false and 0 gives
			// true.
			this.WasOriginallyHomePlanet = (this.PlayerHomePlanet >= 0);
		}
		if (parts.Length > 25)
		{
			this.Notes = Compressor.DecompressStringGZip(parts[25], false);
		}
		else
		{
			this.Notes = "";
		}
		if (parts.Length > 26)
		{
			this.AIDefensiveLevel = Convert.ToInt32(parts[26]);
		}
		else
		{
			// Lines without field 26 default the defensive level to 7.
			this.AIDefensiveLevel = 7;
		}
		if (parts.Length > 27)
		{
			this.HasEverBeenSeen = Convert.ToBoolean(parts[27]);
		}
		else
		{
			this.HasEverBeenSeen = false;
		}
		if (parts.Length > 28 && parts[28].Length > 0)
		{
			string[] layoutFields = parts[28].Split(new char[]
			{
				':'
			});
			foreach (string text in layoutFields)
			{
				string[] layoutParts = text.Split(new char[]
				{
					';'
				});
				int layoutIndex = Convert.ToInt32(layoutParts[0]);
				string[] coordinates = layoutParts[1].Split(new char[]
				{
					','
				});
				// Each "slot;x,y" item is split apart and divided by the same scales the writer
				// multiplied by, so "2;200,150" with scales 2 and 3 restores (100, 50) in slot 2.
				this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[layoutIndex] = ZenmevelPoint.Create(Convert.ToInt32(coordinates[0]), Convert.ToInt32(coordinates[1]));
				this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[layoutIndex].X = (this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[layoutIndex].X / Game.Instance.WidthScaleFGalaxy).IntValue;
				this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[layoutIndex].Y = (this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[layoutIndex].Y / Game.Instance.HeightScaleFGalaxy).IntValue;
			}
		}
		if (parts.Length > 30 && parts[30].Length > 0)
		{
			this.DevelopmentLevel = Convert.ToInt32(parts[30]);
		}
		// Hacking history is cleared first because several legacy branches below add to it one
		// flag at a time.
		this.PreviouslyPerformedHackingTypes.Clear();
		// index tracks the next unread field from 31 on; each branch must advance it by exactly as
		// many fields as the writer emitted.
		int index = 31;
		// Version 3 and later lines start with the offered bonus type count and its entries;
		// entries beyond the end of parts are skipped, but index still moves past the full count.
		if (version >= 3)
		{
			if (parts.Length > index)
			{
				int bonusCount = Convert.ToInt32(parts[index]);
				index++;
				for (int j = 0; j < bonusCount; j++)
				{
					int bonusIndex = index + j;
					if (parts.Length > bonusIndex)
					{
						this.AvailableBonusTypes.Add((ShipType)Convert.ToInt32(parts[bonusIndex]));
					}
				}
				index += bonusCount;
			}
			// Versions 3 to 12 stored one flag here, which becomes a ShipDesignHacker entry.
			if (parts.Length > index && version < 13)
			{
				if (Convert.ToBoolean(parts[index]))
				{
					this.PreviouslyPerformedHackingTypes.Add(HackerType.ShipDesignHacker);
				}
				index++;
			}
			if (parts.Length > index)
			{
				// Versions before 4 stored one shared flag: true sets all eight unlock counts to
				// 0, and false sets them to 1.
				if (version < 4)
				{
					bool alreadyUnlocked = Convert.ToBoolean(parts[index]);
					for (int playerIndex = 0; playerIndex < 8; playerIndex++)
					{
						if (alreadyUnlocked)
						{
							this.RemainingBonusShipTypeUnlocksByPlayer[playerIndex] = 0;
						}
						else
						{
							this.RemainingBonusShipTypeUnlocksByPlayer[playerIndex] = 1;
						}
					}
					index++;
				}
				else
				{
					for (int playerIndex = 0; playerIndex < 8; playerIndex++)
					{
						this.RemainingBonusShipTypeUnlocksByPlayer[playerIndex] = Convert.ToInt32(parts[index]);
						index++;
					}
				}
			}
		}
		if (version >= 5)
		{
			this.HasEverBeenControlledByHumanPlayer = Convert.ToBoolean(parts[index]);
			index++;
		}
		else
		{
			// Older lines infer human control from a controlling player index of 0 to 7.
			this.HasEverBeenControlledByHumanPlayer = (this.ControllingPlayer >= 0 && this.ControllingPlayer < 8);
		}
		if (version >= 6)
		{
			this.HumanCommandStationDeathRebuildStalledUntil = Convert.ToInt32(parts[index]);
			index++;
		}
		if (version >= 7)
		{
			this.IsOffroad = Configuration.ReadBool(parts[index]);
			index++;
		}
		// These checks follow the writer's field order rather than version order, which is why
		// version 17 fields come before version 8 ones.
		if (version >= 17)
		{
			this.IsNomad = Configuration.ReadBool(parts[index]);
			index++;
			this.NomadMapSeedUsedForPlacingWormholes = Convert.ToInt32(parts[index]);
			index++;
		}
		if (version >= 8)
		{
			this.PrimaryReinforcementType = (ShipType)Convert.ToInt32(parts[index]);
			index++;
			this.SecondaryReinforcementType = (ShipType)Convert.ToInt32(parts[index]);
			index++;
			this.TertiaryReinforcementType = (ShipType)Convert.ToInt32(parts[index]);
			index++;
		}
		if (version >= 9)
		{
			this.SubcommanderType = (AISubcommanderType)Convert.ToInt32(parts[index]);
			index++;
		}
		if (version >= 10)
		{
			this.LastCarrierDeployedSecondSim = Convert.ToInt32(parts[index]);
			index++;
		}
		// Versions 11 and 12 stored two more hacking flags; parts[index++] reads a flag and moves
		// index in one step.
		if (version >= 11 && version < 13)
		{
			if (Configuration.ReadBool(parts[index++]))
			{
				this.PreviouslyPerformedHackingTypes.Add(HackerType.FabricatorHacker);
			}
			if (Configuration.ReadBool(parts[index++]))
			{
				this.PreviouslyPerformedHackingTypes.Add(HackerType.AdvancedConstructorHacker);
			}
		}
		if (version >= 12)
		{
			int tiedCount = Convert.ToInt32(parts[index]);
			index++;
			for (int tiedIndex = 0; tiedIndex < tiedCount; tiedIndex++)
			{
				this.AIBonusTypesTiedToThisPlanet.Add((ShipType)Convert.ToInt32(parts[index++]));
			}
			// Version 12 also stored two flags here, before version 13 replaced all these flags
			// with the counted hacking list.
			if (version < 13)
			{
				if (Configuration.ReadBool(parts[index++]))
				{
					this.PreviouslyPerformedHackingTypes.Add(HackerType.ShipDesignCorruptor);
				}
				if (Configuration.ReadBool(parts[index++]))
				{
					this.PreviouslyPerformedHackingTypes.Add(HackerType.ShipDesignDownloader);
				}
			}
		}
		if (version >= 13)
		{
			int hackCount = Convert.ToInt32(parts[index++]);
			for (int hackIndex = 0; hackIndex < hackCount; hackIndex++)
			{
				this.PreviouslyPerformedHackingTypes.Add((HackerType)Convert.ToInt32(parts[index++]));
			}
		}
		if (version >= 14)
		{
			this.DecolonizingAtGameSecond = Convert.ToInt32(parts[index++]);
			int expirationCount = Convert.ToInt32(parts[index++]);
			for (int expirationIndex = 0; expirationIndex < expirationCount; expirationIndex++)
			{
				// C# evaluates arguments left to right, so each key is read before its expiration
				// second, matching the writer's key-then-value pairs.
				this.HackingExpirationGameSecondsByType.SetItemForKey((HackerType)Convert.ToInt32(parts[index++]), Convert.ToInt32(parts[index++]));
			}
		}
		if (version >= 15)
		{
			this.AvailableSalvage = Convert.ToInt32(parts[index++]);
		}
		if (version >= 16)
		{
			this.CurrentStarshipGuardianReinforcementBalance = FInt.Create(Convert.ToInt64(parts[index++]), false);
		}
		if (version >= 18)
		{
			this.CurrentFleetshipReinforcementBalance = FInt.Create(Convert.ToInt64(parts[index++]), false);
			this.CurrentExperimentalReinforcementBalance = FInt.Create(Convert.ToInt64(parts[index++]), false);
		}
		if (version >= 19)
		{
			this.IsRemovedFromGame = Configuration.ReadBool(parts[index++]);
		}
		if (version >= 20)
		{
			this.SuperterminalTicksToDoAfterSuperterminalDies = Convert.ToInt32(parts[index++]);
			this.HackingResponseSecondsToDoAfterProvocationEnds = FInt.Create(Convert.ToInt64(parts[index++]), false);
		}
		if (version >= 21)
		{
			this.DistanceFromHiddenExodianBlade = Convert.ToInt32(parts[index++]);
			this.DistanceFromHiddenExodianBladeIsKnownToHumans = Configuration.ReadBool(parts[index++]);
			this.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture = Configuration.ReadBool(parts[index++]);
		}
		// The current format ends with two counted lists of x,y pairs; each list is created only
		// when its count is above 0 and otherwise stays null.
		if (version >= PLANET_DATA_VERSION)
		{
			int pointCount = Convert.ToInt32(parts[index++]);
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				if (this.OnLoadOnly_MetalDepositPoints == null)
				{
					this.OnLoadOnly_MetalDepositPoints = new List<ZenmevelPoint>();
				}
				// X is read before Y because arguments are evaluated left to right.
				this.OnLoadOnly_MetalDepositPoints.Add(ZenmevelPoint.Create(Convert.ToInt32(parts[index++]), Convert.ToInt32(parts[index++])));
			}
			pointCount = Convert.ToInt32(parts[index++]);
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				if (this.OnLoadOnly_WormholePoints == null)
				{
					this.OnLoadOnly_WormholePoints = new List<ZenmevelPoint>();
				}
				this.OnLoadOnly_WormholePoints.Add(ZenmevelPoint.Create(Convert.ToInt32(parts[index++]), Convert.ToInt32(parts[index++])));
			}
		}
		if (this.Type == PlanetType.BlackHole)
		{
			this.GalaxyRotationDegreesNonSim = Configuration.NonSimRandom.Next(0, 360);
		}
		this.InitializeDependentVariables();
	}
}
