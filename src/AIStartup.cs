/*
 * Sets up a map's starting forces before play begins, and only on the non-simulation game host.
 * SetAITechLevel works out an AI planet's final strength, its defensive level and its tech level,
 * and stores them on the Planet. CreateStartingUnits later reads those stored values to size and
 * choose that planet's garrison. For a human player, CreateStartingUnits instead places a fixed
 * home base around a point from GetLocationForIrreplaceableThatShouldNotGoNearWormhole. Both
 * public methods draw from the map's MersenneTwister, so the order and number of calls change
 * every later draw.
 */
using System;
using System.Collections.Generic;

public static partial class AIStartup
{
	/// <summary>
	/// Places a planet's starting objects for one player and returns early for non-hosts, negative
	/// player numbers and offroad planets. Humans get positions computed from pHome. AI players get
	/// a command station first, then lists of ships and guardians that are bought in bulk at its
	/// location.
	/// </summary>
	public static void CreateStartingUnits(int PlayerNumber, Planet Planet, MersenneTwister mapRandom, bool IsForTutorial, bool IsIntermediateTutorial)
	{
		if ( !Game.Instance.IsGameHostNonSim )
			return;

		if ( PlayerNumber < 0 )
			return;

		if ( Planet.IsOffroad )
			return;

		// A planet with no primary reinforcement type gets new types picked before anything is
		// placed, because the AI branch later prunes guardian lists by these types.
		if ( Planet.PrimaryReinforcementType == ShipType.None )
			Planet.PickNewReinforcementTypes();

		Player localPlayer = Game.Instance.players[PlayerNumber];

		// Counts human players for the mobile builder check, and finds the highest AI difficulty
		// among all players. maxAIDifficulty starts at one, so it is never below one even with no
		// AI players.
		int numPlayers = 0;
		FInt maxAIDifficulty = Mat.One;
		foreach ( Player p2 in Game.Instance.players )
		{
			if ( p2.Type == PlayerType.Player)
				numPlayers++;
			if ( p2.AIDifficulty > maxAIDifficulty )
				maxAIDifficulty = p2.AIDifficulty;
		}

		if ( localPlayer.Type == PlayerType.Player )
		{
			// Advances the shared map generator once per planet number, so the point drawn next
			// depends on which planet this is.
			for ( int i = 0; i < Planet.PlanetNumber; i++ )
				mapRandom.Next();

			ZenmevelPoint pHome = AIStartup.GetLocationForIrreplaceableThatShouldNotGoNearWormhole( Planet, false, mapRandom ); //make sure the orbitals and defensive posts are not near wormholes either
			// Every offset below is measured from pHome. With pHome at (1000, 2000), the space
			// dock goes to (1800, 2000) and the science lab to (500, 2000).
			if ( localPlayer.GetStartsWithHumanHomeCommandStation() )
			{
				if ( Game.Instance.Options.Campaign.IsDefender )
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X, pHome.Y,    Planet, ForegroundObjectType.OrbitalCommandStationIII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				else
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X, pHome.Y,    Planet, ForegroundObjectType.OrbitalCommandStationHome, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				if ( Game.Instance.Options.HasHeavyDefense && (!IsForTutorial || IsIntermediateTutorial) )
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X-400, pHome.Y,  Planet, ForegroundObjectType.PlayerHomeForceFieldGenerator, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 );
				Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X,     pHome.Y+400,Planet, ForegroundObjectType.EnergyCollector, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X-500, pHome.Y,    Planet, ForegroundObjectType.ScienceLab, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 );

				Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-600, pHome.Y+400,    Planet, ForegroundObjectType.EngineerDroneII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				if ( !Game.Instance.Options.Campaign.IsDefender )
				{
					Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-520, pHome.Y+400,    Planet, ForegroundObjectType.EngineerDroneII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
					Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-600, pHome.Y+500,    Planet, ForegroundObjectType.ArmoredScout, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
					Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-520, pHome.Y+500,    Planet, ForegroundObjectType.ArmoredScout, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				}
				// The mobile builder is only added in a non-tutorial game with at least two human
				// players.
				if ( numPlayers > 1 && !IsForTutorial )
					Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-290, pHome.Y+740,    Planet, ForegroundObjectType.MobileBuilder, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X+800, pHome.Y,    Planet, ForegroundObjectType.SpaceDock, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				if ( Game.Instance.Options.Campaign.IsDefender )
				{
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X+800, pHome.Y-600,    Planet, ForegroundObjectType.AdvancedFactory, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1 ); 
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X+800, pHome.Y-600,    Planet, ForegroundObjectType.AdvancedStarshipConstructor, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1 ); 
				}
				else if ( maxAIDifficulty >= 7 && !IsForTutorial )
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X+800, pHome.Y-600,    Planet, ForegroundObjectType.MercenarySpaceDock, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				if ( !IsForTutorial || IsIntermediateTutorial )
				{
					Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), pHome.X+800, pHome.Y+400,    Planet, ForegroundObjectType.StarshipConstructor, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
				}
				if ( !IsForTutorial || IsIntermediateTutorial )
				{
					if ( !IsIntermediateTutorial )
					{
						// One settlement per difficulty step above 5, spaced 200 apart. At
						// difficulty 8 that gives 3 settlements at X-1200, X-1000 and X-800.
						if ( maxAIDifficulty >= 6 )
						{
							int colonyCount = maxAIDifficulty.IntValue - 5;
							for ( int i = 0; i < colonyCount; i++ )
								Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-1200 + (200*i), pHome.Y+900,  Planet, ForegroundObjectType.HomeHumanSettlement, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
						}
						if ( maxAIDifficulty >= 7 )
						{
							// Ten pods per difficulty step above 6, so difficulty 8 gives 20 pods.
							int cryogenicCount = (maxAIDifficulty.IntValue - 6) * 10;
							int perRow = 10;
							int yPos = 0;
							int col = 0;
							for ( int i = 0; i < cryogenicCount; i++ )
							{
								Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X-1400 + (120*col), pHome.Y+1100 + yPos,  Planet, ForegroundObjectType.HumanCryogenicPod, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
								col++;
								// The wrap happens only once col exceeds perRow, so col runs from
								// 0 to 10 and each row holds 11 pods. With 20 pods, the first row
								// gets 11 and the second row, 120 lower, gets 9.
								if ( col > perRow ) //out of room for this row
								{
									col = 0;
									yPos += 120; //roughly the size of a settlement plus a tiny bit
								}
							}
						}
					}
					// One metal harvester is placed on the center of each energy capsule on the
					// planet. This only happens outside tutorials, or in the intermediate
					// tutorial.
					foreach ( OtherObject energyCapsule in Planet.FgEnergyCapsules )
						Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), energyCapsule.LocationCenter.X, energyCapsule.LocationCenter.Y,  Planet, ForegroundObjectType.MetalHarvester, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1 ); 
				}
			} //above is hard-coded base everything placement for the player's main 'home' planet
			
			// This runs for any human planet that reaches this branch, whether or not the home
			// base was placed, and it reuses pHome.
			ForegroundObjectType startingHeroType = localPlayer.GetStartingHeroUnitType();
			if ( startingHeroType != ForegroundObjectType.None && localPlayer.HumanHeroShips.Count <= 0 ) //give the commander his ship! only if he needs one, and doesn't already have one...
			{
				Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), pHome.X, pHome.Y, Planet, startingHeroType, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1 ); 
			}
		}
		else if ( localPlayer.Type == PlayerType.AI )
		{
			// The subcommander type is chosen only once per planet, and the choice consumes map
			// random draws.
			if ( Planet.SubcommanderType == AISubcommanderType.None )
				Planet.SubcommanderType = localPlayer.AITypeData.SelectSubcommanderTypeForPlanet(Planet, mapRandom);

			//must be done before the below for the subcommander type to be considered
			AISubcommanderTypeData subcommanderData = AISubcommanderTypeData.Lookup[(int)Planet.SubcommanderType];

			// The home command station type is used when this planet is this AI's own home. Other
			// planets get a normal type chosen with the map generator.
			if ( Planet.OrbitalCommandStation == null )
			{
				ForegroundObjectType typeToMake;
				if ( Planet.PlayerHomePlanet == localPlayer.Number )
					typeToMake = localPlayer.AIPlayersOnly_GetHomeCommandStationType();
				else
					typeToMake = localPlayer.AIPlayersOnly_GetNormalOrbitalCommandStationType(Planet, mapRandom);

				ZenmevelPoint commandStationPoint = subcommanderData.GetPointToTryForCommandStation(typeToMake, Planet, mapRandom);
				AIBuyShip( typeToMake,
					localPlayer.Number, Planet.PlanetNumber,
					commandStationPoint,
					-1, AIBuyShipType.ExistedSinceStart );
			}

			if ( IsForTutorial ) //tutorials want an empty AI player ready to attack, don't drop some random fleet
				return;

			if ( Planet.OrbitalCommandStation == null ) //if somehow it failed (for distance reasons maybe), just bail
				return;

			// Fixed indexes into AIBuyCategoriesBase pick the lists used below. The budget reads
			// AIStrengthLevelFinal, AIDefensiveLevel and AIOriginalTechLevel, which SetAITechLevel
			// writes.
			Buy[] buyCategories = localPlayer.AIBuyCategoriesBase;
			ZenmevelPoint pos = Planet.OrbitalCommandStation.LocationCenter;
			double defensivePercent = localPlayer.AITypeData.StartupOnly_PercentDefensive;
			double explosivePercent = localPlayer.AITypeData.StartupOnly_PercentExplosive;

			List<ForegroundObjectType> buildIndividually = new List<ForegroundObjectType>();
			List<ForegroundObjectType> guardians = new List<ForegroundObjectType>();

			bool doForceField = false;
			bool doRockForceField = false;
			int sctCount = 0;
			int lctCount = 0;
			int mctCount = 0;
			double startingGuardianCount = 0;
			int warpGateCount = 1;
			bool forceFieldIIINeededForCoreSolarAI = false;
			// AI planets fall into three tiers: the AI's home, core planets, and the rest. Counts
			// for the rest stay zero when the planet borders a human homeworld.
			if ( Planet.PlayerHomePlanet == PlayerNumber ) //player's own systems need a little extra help
			{
				doForceField = true;
				doRockForceField = true;
				forceFieldIIINeededForCoreSolarAI = true;

				warpGateCount = 0; //arguably not needed for the player systems

				mctCount = mapRandom.Next(2,4); //decent amount starting capital ships for home worlds
				lctCount = mapRandom.Next(1,3);
				startingGuardianCount = mapRandom.Next(80,200); //lots of initial guardians
			}
			else if ( Planet.IsCoreAIPlanet )
			{
				// A higher AIDefensiveLevel passes more of these draws, so core planets get force
				// fields more often when their defensive level is high.
				doForceField = mapRandom.Next(0,10) <= Planet.AIDefensiveLevel;
				doRockForceField = mapRandom.Next(0,15) <= Planet.AIDefensiveLevel;

				warpGateCount = 2;
				forceFieldIIINeededForCoreSolarAI = true;

				mctCount = mapRandom.Next(1,2);
				lctCount = mapRandom.Next(1,3);
				startingGuardianCount = mapRandom.Next(30,70);
			}
			else
			{
				if ( !Planet.GetHasAdjacentHumanHomeworld() )
				{
					doForceField =  mapRandom.Next(0,150) <= Planet.AIDefensiveLevel;
					doRockForceField =  mapRandom.Next(0,100) <= Planet.AIDefensiveLevel;

					// A capital ship or SCT is granted here only when the draw is at most 4 or at
					// most 12 respectively.
					lctCount =  mapRandom.Next(1,100) <= 4 ? 1 : 0;
					sctCount =  mapRandom.Next(1,100) <= 12 ? 1 : 0;
				}
			}

			// Doubling leaves a zero count at zero, so only planets that already rolled ships get
			// more.
			if ( localPlayer.AIDifficulty >= 7 ) //T7 AI gets extra
			{
				sctCount *= 2;
				lctCount *= 2;
				mctCount *= 2;
			}

			// totalCount is AIStrengthLevelFinal rounded back from the /800 ratio. A final
			// strength of 400 gives a ratio of 0.5 and a totalCount of 400 before the unit cap
			// scale is applied.
			double thisPlanetsStartStrength = Planet.AIStrengthLevelFinal / 800d;
			int totalCount = (int)Math.Round( 800 * thisPlanetsStartStrength );
			totalCount = (totalCount * Game.Instance.Options.UnitCapScale.AIShipCountScale).IntValue;
			if ( totalCount < 5 )
				totalCount = 5; //always a _little_ something, cause 0 seems eh.
			// With 400 total, 20% defensive and 10% explosive, this yields 80, 40 and 280 ships.
			// guardianCountToMake scales startingGuardianCount by the same 0.5 ratio.
			int microGuardiansToMake = (int)Math.Round( totalCount * defensivePercent );
			int rockCountToMake = (int)Math.Round( totalCount * explosivePercent );
			int shipCountToMake = totalCount - microGuardiansToMake - rockCountToMake;
			int guardianCountToMake = (int)Math.Round( startingGuardianCount * thisPlanetsStartStrength );

			// Without heavy defense, each force field that is not bought is turned into extra
			// regular ships added to the budget: 40 here and 30 below.
			if ( doForceField )
			{
				if ( Game.Instance.Options.HasHeavyDefense )
					AIBuyShip( ForegroundObjectType.AIFortressIII,
						PlayerNumber, Planet.PlanetNumber,
						pos, -1, AIBuyShipType.ExistedSinceStart );
				else
					shipCountToMake += 40;
			}
			// On spoke maps, a planet with five or more links always gets a core force field, and
			// the rock force field branch is skipped.
			if ( Game.Instance.Options.MapStyle == MapStyle.EXP1_Spokes && Planet.LinkedPlanets.Count >= 5 )
			{
				AIBuyShip( ForegroundObjectType.CoreAIForceField,
						PlayerNumber, Planet.PlanetNumber,
						pos, -1, AIBuyShipType.ExistedSinceStart );
			}
			else if ( doRockForceField )
			{
				if ( Game.Instance.Options.HasHeavyDefense )
				{
					if ( forceFieldIIINeededForCoreSolarAI )
						AIBuyShip( ForegroundObjectType.CoreAIForceField,
							PlayerNumber, Planet.PlanetNumber,
							pos, -1, AIBuyShipType.ExistedSinceStart );
					if ( Planet.AIOriginalTechLevel > 2 )
						AIBuyShip( ForegroundObjectType.AIForceFieldIII,
							PlayerNumber, Planet.PlanetNumber,
							pos, -1, AIBuyShipType.ExistedSinceStart );
					else
						AIBuyShip( ForegroundObjectType.AIForceFieldII,
							PlayerNumber, Planet.PlanetNumber,
							pos, -1, AIBuyShipType.ExistedSinceStart );
				}
				else
					shipCountToMake += 30;
			}

			// Every AI planet gets 9 ships added to the budget on top of its share of totalCount.
			shipCountToMake += 9;

			// Starship-only AIs always enter this block. Guardian-only AIs enter it only if they
			// are also starship-only.
			if ( !localPlayer.AITypeData.UsesOnlyGuardians || localPlayer.AITypeData.UsesOnlyStarships ) //v1.45, prevents exploit thing
			{
				List<ForegroundObjectType> szList = buyCategories[15].SubTypes;
				if ( Planet.IsCoreAIPlanet || Planet.PlayerHomePlanet >= 8 )
					szList = buyCategories[36].SubTypes;
				// Starship-only AIs triple their first nonzero count, checked as capital, then
				// large, then small. If all three are zero, they get three small ones.
				if ( localPlayer.AITypeData.UsesOnlyStarships )
				{
                    if ( mctCount > 0 )
                        mctCount *= 3;
                    else if ( lctCount > 0 )
                        lctCount *= 3;
                    else if ( sctCount > 0 )
                        sctCount *= 3;
                    else
						sctCount = 3; //fall back to at least having _some_ ships, in case they're otherwise an unusual faction
				}

				// These picks use AILoop's random generator, not mapRandom, so they do not shift
				// later map draws. When a list is empty, the ships that could not be placed become
				// extra regular ships: 40 per capital, 20 per SCT and 30 per LCT.
				while ( mctCount > 0 && szList.Count > 0 )
				{
					buildIndividually.Add( szList[AILoop.Instance.AIRandom.Next( 0, szList.Count )] );
					mctCount -= 1;
				}
				if ( mctCount > 0 ) //extra capital ship prices for the first T3s. Helps scale the T3s better against various tier AIs
					shipCountToMake += mctCount * 40;

				szList = buyCategories[13].SubTypes;
				while ( sctCount > 0 && szList.Count > 0 )
				{
					buildIndividually.Add( szList[AILoop.Instance.AIRandom.Next( 0, szList.Count )] );
					sctCount -= 1;
				}
				if ( sctCount > 0 ) //extra SCT prices for the first T3s. Helps scale the T3s better against various tier AIs
					shipCountToMake += sctCount * 20;

				szList = buyCategories[14].SubTypes;
				while ( lctCount > 0 && szList.Count > 0 )
				{
					buildIndividually.Add( szList[AILoop.Instance.AIRandom.Next( 0, szList.Count )] );
					lctCount -= 1;
				}
				if ( lctCount > 0 ) //extra LCT prices for the first T3s. Helps scale the T3s better against various tier AIs
					shipCountToMake += lctCount * 30;
			}

			if ( !localPlayer.AITypeData.UsesOnlyStarships && !localPlayer.AITypeData.UsesOnlyGuardians )
			{

				List<ForegroundObjectType> giList = buyCategories[17].SubTypes;
				giList = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes( giList, Planet, localPlayer );

				// The guardian type list is pruned to the planet's reinforcement types first.
				// Guardians that cannot be placed because the list is empty turn into 3 regular
				// ships each.
				while ( guardianCountToMake > 0 && giList.Count > 0 )
				{
					guardians.Add( giList[mapRandom.Next( 0, giList.Count )] );
					guardianCountToMake -= 1;
				}
				if ( guardianCountToMake > 0 ) //extra spam prices for the first T3s. Helps scale the T3s better against various tier AIs
					shipCountToMake += guardianCountToMake * 3;
			}
            // The loop counts warpGateCount down to zero in every case. A gate is only added for
            // AIs without warp jumper logic.
            for (;warpGateCount > 0; warpGateCount-- )
            {
                if (!localPlayer.AITypeData.GetsWarpJumperLogic)
                    buildIndividually.Add( ForegroundObjectType.WarpGate );
			}

			ForegroundObjectType currentType = ForegroundObjectType.None;

			List<ForegroundObjectType> instalCategory = buyCategories[44].SubTypes;
			if ( localPlayer.AITypeData.GetsExperimentalistLogic &&
					instalCategory.Count > 0 )
			{
				// Makes four tries, each a coin flip on AILoop's generator, so an experimentalist
				// AI gets 0 to 4 installations.
				for ( int i = 0; i < 4; i++ ) //give some installations
				{
					if ( AILoop.Instance.AIRandom.Next(0, 100) < 50 )
						buildIndividually.Add( instalCategory[ AILoop.Instance.AIRandom.Next( 0, instalCategory.Count ) ] );
				}
			}

			instalCategory = buyCategories[54].SubTypes;
			if ( instalCategory.Count > 0 &&
					localPlayer.AITypeData.GetsMineEnthusiastLogic )
			{
				// The FInt cast keeps the strength fraction. With difficulty 7 and AIStrengthLevel
				// 80, the count is 7 * 8 * (100/100) = 56 mines.
				int mineCount = ( localPlayer.StartupEffectiveAIDifficulty * 8 * ((Planet.AIStrengthLevel + 20) / (FInt)100)).IntValue;
				for ( int i = 0; i < mineCount; i++ )
				{
					buildIndividually.Add( instalCategory[ mapRandom.Next( 0, instalCategory.Count ) ] );
				}
			}
			
			if ( !localPlayer.AITypeData.UsesOnlyStarships && !localPlayer.AITypeData.UsesOnlyGuardians ) //v1.45, prevents exploit thing
			{
				List<ForegroundObjectType> giList;
				// Rocks draw from categories 7 to 10, chosen by tech level: tech 4 uses 10, 3 uses
				// 9, 2 uses 8, and anything else uses 7. Ships below use categories 1 to 4 in the
				// same way. Both lists are pruned to the planet's reinforcement types.
				if ( Planet.AIOriginalTechLevel == 4 )
					giList = buyCategories[10].SubTypes;
				else if ( Planet.AIOriginalTechLevel == 3 )
					giList = buyCategories[9].SubTypes;
				else if ( Planet.AIOriginalTechLevel == 2 )
					giList = buyCategories[8].SubTypes;
				else
					giList = buyCategories[7].SubTypes;
				giList = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes( giList, Planet, localPlayer );

				while ( rockCountToMake > 0 && giList.Count > 0 )
				{
					rockCountToMake -= 1;
					currentType = giList[mapRandom.Next( 0, giList.Count ) ];
					guardians.Add( currentType );
				}

				if ( Planet.AIOriginalTechLevel == 1 )
					giList = buyCategories[1].SubTypes;
				else if ( Planet.AIOriginalTechLevel == 2 )
					giList = buyCategories[2].SubTypes;
				else if ( Planet.AIOriginalTechLevel == 3 )
					giList = buyCategories[3].SubTypes;
				else
					giList = buyCategories[4].SubTypes;
				giList = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes( giList, Planet, localPlayer );

				// This loop uses up the whole remaining ship budget, including every conversion
				// added above. It only stops early if the pruned list is empty.
				while ( shipCountToMake > 0 && giList.Count > 0 )
				{
					shipCountToMake -= 1;
					currentType = giList[mapRandom.Next( 0, giList.Count )];
					guardians.Add( currentType );
				}
			}


			// Both lists are bought at the command station's position. Individually built items
			// and the guardians differ only in the final flag passed.
			PreGameAIBuyShipsFromList( buildIndividually, localPlayer.Number, Planet.PlanetNumber, pos, Planet.OrbitalCommandStation.FGObjectNumber, localPlayer.UnitTypes, false );
			PreGameAIBuyShipsFromList( guardians, localPlayer.Number, Planet.PlanetNumber, pos, Planet.OrbitalCommandStation.FGObjectNumber, localPlayer.UnitTypes, true );
		}
	}
	/// <summary>
	/// Behaves like the four-argument form with AlsoAvoidGuardPosts false.
	/// </summary>
	public static ZenmevelPoint GetLocationForIrreplaceableThatShouldNotGoNearWormhole( Planet Planet, bool TryForReallyOutOfTheWay, MersenneTwister Random )
	{
		return GetLocationForIrreplaceableThatShouldNotGoNearWormhole( Planet, TryForReallyOutOfTheWay, false, Random );
	}
	/// <summary>
	/// Returns a point on the planet for a structure that must stay away from wormholes. It can
	/// either pick the farthest point on a fixed ring, or keep drawing random points until one
	/// clears wormholes and resources.
	/// </summary>
	public static ZenmevelPoint GetLocationForIrreplaceableThatShouldNotGoNearWormhole( Planet Planet, bool TryForReallyOutOfTheWay, bool AlsoAvoidGuardPosts, MersenneTwister Random )
	{
		List<OtherObject> wormholes = Planet.FgWormholes;
		List<OtherObject> resources = Planet.FgResources;
		List<ForegroundObject> posts = Planet.CommandPosts;

		if ( TryForReallyOutOfTheWay )
		{
			// Tests 36 candidates, one every 10 degrees on a ring of radius 52000 around the
			// origin. It keeps the one whose nearest wormhole, or guard post when asked, is
			// farthest away. Resources are not considered in this branch.
			int range = 52000;
			ZenmevelPoint best = ZenmevelPoint.ZeroZeroInstance;
			int bestDist = -1;
			OtherObject r;
			for ( int circle = 0; circle < 360; circle += 10 )
			{
				ZenmevelPoint possibility = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, range, circle );

				// With no wormholes and no posts, dist stays 9000000, so the first candidate
				// (angle 0) wins.
				int dist = 9000000;
				foreach ( OtherObject wormhole in wormholes )
				{
					r = wormhole;
					dist = Math.Min( dist, Mat.ApproxDistanceBetweenPointsFast( possibility, r.LocationCenter ) );
				}
				if ( AlsoAvoidGuardPosts )
				{
					foreach ( ForegroundObject post in posts )
						dist = Math.Min( dist, Mat.ApproxDistanceBetweenPointsFast( possibility, post.LocationCenter ) );
				}

				if ( bestDist == -1 || dist > bestDist )
				{
					best = possibility;
					bestDist = dist;
				}
			}
			if ( bestDist == -1 ) //nothing found, go back to the default route
				return GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet, false, Random);

			return best;
		}
		else
		{
			bool badPoint = true;
			ZenmevelPoint best = ZenmevelPoint.Create(0,0);
			OtherObject r;
			int step = 0; //prevents too long running
			while ( badPoint )
			{
				// Draws a new candidate on each pass using the caller's generator, so how many
				// passes run changes later draws from it.
				best = Mat.GetRandomPointFromCircleCenter( Random, ZenmevelPoint.Create(0,0), 600, 51100, false );

				badPoint = false;
				foreach ( OtherObject wormhole in wormholes )
				{
					r = wormhole;
					// The required wormhole clearance shrinks as failures pile up: 20000 for the
					// first 100 tries, then 15000, 10000 and finally 600 from try 300 onward.
					if ( Mat.ApproxDistanceBetweenPointsFast( r.LocationCenter, best ) < (step < 100 ? 20000 : step < 200 ? 15000 : step < 300 ? 10000 : 600 ) )
					{
						badPoint = true;
						break;
					}
				}
				if ( !badPoint )
				{
					foreach ( OtherObject resource in resources )
					{
						r = resource;
						// Resource clearance relaxes ten times faster: 2000 for the first 10
						// tries, then 1500, 1000 and 600 from try 30 onward.
						if ( Mat.ApproxDistanceBetweenPointsFast( r.LocationCenter, best ) < ( step < 10 ? 2000 : step < 20 ? 1500 : step < 30 ? 1000 : 600 ) ) //as resources are more thematic, they can be closer too
						{
							badPoint = true;
							break;
						}
					}
				}
				step++;
			}
			return best;
		}
	}


	/// <summary>
	/// Computes one AI planet's final strength, defensive level and tech level from 1 to 4, and
	/// stores them on the Planet for CreateStartingUnits. It returns early for non-hosts and
	/// negative player numbers.
	/// </summary>
	public static void SetAITechLevel( int PlayerNumber, Planet Planet, MersenneTwister mapRandom )
	{
		if ( !Game.Instance.IsGameHostNonSim )
			return;

		if ( PlayerNumber < 0 )
			return;

		int numPlayerPlanets = 0;
		foreach ( Planet p in Game.Instance.planets ) //note this is counting /human-owned/ systems
		{
			// Counts systems whose home owner is 0 to 7 inclusive; this count multiplies the
			// strength, so more home systems make every AI system stronger.
			if ( p.PlayerHomePlanet >= 0 && p.PlayerHomePlanet < 8 )
				numPlayerPlanets++;
		}

		Player aiPlayer = Game.Instance.players[PlayerNumber];
		int techLevel = 1;

		// Strength is the number of human home systems times the AI's effective difficulty,
		// multiplied below by a defensive level. For example, 2 homes, difficulty 7, regular level
		// 50 and AIStrengthLevel 80 give 2 * 7 * round(50 * 0.8) = 560.
		FInt combinedDifficultyScale = numPlayerPlanets * aiPlayer.StartupEffectiveAIDifficulty;

		double AIStrengthOfThisPlanetPercent = Planet.AIStrengthLevel / 100d;

		// Difficulty 4 or higher starts regular planets at tech 2 instead of 1.
		if ( aiPlayer.AIDifficulty >= 4 )
			techLevel = 2;
		int regularDefensiveLevel = aiPlayer.AITypeData.StartupOnly_RegularPlanetDefensiveLevel;
		int corePlanetDefensiveLevel = aiPlayer.AITypeData.StartupOnly_CorePlanetDefensiveLevel;
		int homeworldDefensiveLevel = aiPlayer.AITypeData.StartupOnly_HomePlanetDefensiveLevel;

		// The AI home and core planets take their full defensive level. Regular planets scale
		// theirs by AIStrengthLevel but still store the unscaled regular level.
		if ( Planet.PlayerHomePlanet == PlayerNumber ) //always max tech for the AI home!
		{
			techLevel = 4;
			combinedDifficultyScale *= homeworldDefensiveLevel;
			Planet.AIDefensiveLevel = homeworldDefensiveLevel;
		}
		else if ( Planet.IsCoreAIPlanet ) //and the core AI should get max as well!
		{
			techLevel = 4;
			combinedDifficultyScale *= corePlanetDefensiveLevel;
			Planet.AIDefensiveLevel = corePlanetDefensiveLevel;
		}
		else
		{
			combinedDifficultyScale *= (int)Math.Round( regularDefensiveLevel * AIStrengthOfThisPlanetPercent );
			Planet.AIDefensiveLevel = regularDefensiveLevel;
		}

		Planet.AIStrengthLevelFinal = combinedDifficultyScale.IntValue;

		double thisPlanetsStartStrength = Planet.AIStrengthLevelFinal / 800d;
		// percent compares the final strength to 800, so 560 gives 70.
		int percent = (int)Math.Round( thisPlanetsStartStrength * 100 );

		if ( !Planet.GetHasAdjacentHumanHomeworld() )
		{
			if ( techLevel <= 2 )
			{
				if ( percent < 100 ) //if not maxed, has some chance to be higher tech
				{
					// Each tier draws in 0..(101 - percent), needing at most 1. With percent 70
					// the range is 0..31, so stronger planets reach higher tech more often. The
					// tiers are tried in order, with one fresh draw each. A percent of 100 or more
					// skips the draws and takes tech 4.
					if ( mapRandom.Next(0, 101 - percent) <= 1 )
						techLevel = 4;
					else if ( mapRandom.Next(0, 101 - percent) <= 1 )
						techLevel = 3;
					else if ( mapRandom.Next(0, 101 - percent) <= 1 )
						techLevel = 2;
				}
				else //if it's around 800 value vanilla, just go max
					techLevel = 4;
			}

			// The planet's upgrade amount raises the tech level, capped at 4. Like the draws
			// above, it only applies when no human homeworld is adjacent.
			if ( Planet.AIUpgradeTechLevelAmount > 0 )
			{
				techLevel += Planet.AIUpgradeTechLevelAmount;
				if ( techLevel > 4 )
					techLevel = 4;
			}
		}


		// AIs with high tech levels never go below tech 3, although the linked drop below can
		// still take one away.
		if ( aiPlayer.AITypeData.GetsHighTechLevels )
			if ( techLevel < 3 )
				techLevel = 3;

		bool linkedToTip = false;
		foreach ( Planet p in Planet.LinkedPlanets )
		{
			// Uses "< 8", like the count above, so home number 8 does not count as
			// linked.
			if ( p.PlayerHomePlanet >= 0 && p.PlayerHomePlanet < 8 )
			{
				linkedToTip = true;
				break;
			}
		}

		// Planets next to a human home, with no upgrade and above tech 1, lose one level when a
		// draw in 0..800 exceeds the final strength. A strength of 560 loses the level only on
		// draws above 560.
		if ( Planet.AIUpgradeTechLevelAmount <= 0 && linkedToTip && techLevel > 1 && mapRandom.Next( 0, 800 ) > Planet.AIStrengthLevelFinal )
			techLevel--;


		// Nomad planets are set last, so tech 4 overrides every earlier adjustment.
		if ( Planet.IsNomad )
			techLevel = 4; //slam them with the best possible

		Planet.AIOriginalTechLevel = techLevel;
	}
}
