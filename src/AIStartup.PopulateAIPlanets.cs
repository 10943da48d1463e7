/*
 * Seeds the AI side of a new map with ships and trims unit populations in loaded games. AIBuyShip
 * is the spawn routine that PopulateFabricatorsFromList, SmallChanceToRandomlyAdd and
 * PreGameAIBuyShipsFromList call to create one ship at a planet point, optionally as guard of an
 * existing object. PopulateCommandPosts picks ship types for each command post from the
 * controlling player's buy categories, by tech level and difficulty, and PreGameAIBuyShipsFromList
 * turns those lists into spawn counts. The other placement methods spread types over shuffled AI
 * planets, preferring planets far from human planets and easing that distance when too few
 * qualify. Results depend on the order of calls into the shared mapRandom and AIRandom generators.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;


public static partial class AIStartup
{


  #region PopulateAIPlanets



  //General use, used by a bunch of things
  static Planet GetRandomPlanetWithCommandStationFrom( List<Planet> PlanetList, MersenneTwister Random )
  {
    // Shuffles the caller's list in place, then returns the first planet in the new order that has
    // an orbital command station, or null when none has one.
    Configuration.Randomize( PlanetList, Random );
    Configuration.Randomize( PlanetList, Random );
    Configuration.Randomize( PlanetList, Random );
    Planet toReturn;
    
    for ( int i = 0; i < PlanetList.Count; i++ )
    {
      toReturn = PlanetList[i];
      if ( toReturn.OrbitalCommandStation == null )
        continue;
      return toReturn;
    }
    //This is probably a bug, but we just don't want to crash
    return null;
  }

  public static void CleanupErroneousShipPopulationsFromPreviousVersions()
  {
    // Caps is cleared for each planet, so the per-type limits count units on one planet only.
    // ToRemove spans all planets and is emptied only after every loop ends.
    Dictionary<ForegroundObjectType, int> Caps = new Dictionary<ForegroundObjectType, int>();
    List<ForegroundObject> ToRemove = new List<ForegroundObject>();
    ForegroundObject unit;
    bool hasAtLeastOneFactory;

    foreach ( Planet planet in Game.Instance.planets )
    {
      hasAtLeastOneFactory = false;
      Caps.Clear(); //clear every time

      foreach ( ForegroundObject fg in planet.FgCapturablesGood )
      {
        unit = fg;
        // The factory check ignores the owner. The first AdvancedFactory found among a planet's
        // good capturables is kept and every later one on that planet is queued for removal.
        if ( unit.UnitData.Immutable.Type == ForegroundObjectType.AdvancedFactory )
        {
          if ( !hasAtLeastOneFactory )
            hasAtLeastOneFactory = true; //allow this one to not fail the check
          else
            ToRemove.Add( unit );
        }
      }

      int cap;
      List<ForegroundObject> list;

      for ( int j = 0; j < planet.AllUnitLists.Length; j++ )
      {
        list = planet.AllUnitLists[j];
        for ( int i = 0; i < list.Count; i++ )
        {
          unit = list[i];
          if ( unit.UnitData.Player.Type != PlayerType.AI &&
              unit.ActionStatus != ActionStatus.MinorFaction )
            continue;
          // Units that take part in coordination or a galaxy-wide chase are left alone. They are
          // neither counted against the cap nor removed.
          if ( unit.CoordinatingShip != null ||
              ( unit.CoordinatedShips != null && unit.CoordinatedShips.Count > 0 ) ||
              unit.TargetOfGalaxyWideChase != null )
            continue;

          cap = unit.UnitData.Immutable.GetEffectiveAIPerPlanetShipCap( planet.AIOriginalTechLevel );
          // A cap of zero or less means no limit for this type. Example: with cap 2 and three
          // planetary roamers of one type, the first two raise the count to 2 and the third is
          // queued for removal.
          if ( cap <= 0 )
            continue;
          if ( unit.AIBehaviorType == AIBehaviorType.PlantaryRoamer ||
                unit.GuardingObject != null )
          {
            if ( !Caps.ContainsKey( unit.UnitData.Immutable.Type ) )
              Caps[unit.UnitData.Immutable.Type] = 0;
            if ( Caps[unit.UnitData.Immutable.Type] < cap )
              Caps[unit.UnitData.Immutable.Type]++;
            else
              ToRemove.Add( unit ); //kill it off, we're over cap
          }
        }
      }
    }

    // Removal is deferred to this point so the planet lists are not changed while the loops above
    // walk them.
    foreach ( ForegroundObject fg in ToRemove )
    {
      unit = fg;
      Game.Instance.RemoveFgObject( unit, false );
    }
  }

  /// <summary>
  /// Places ToAdd ships, taking types from TypesToAdd in round-robin order. A strict first pass
  /// uses only planets with a command station that are at least FirstPassDistanceFromPlayerHomes
  /// away and are neither player homes nor core planets. Retry rounds then ease the distance step
  /// by step until any planet with a command station qualifies. The final parameter is not read.
  /// </summary>
  static void PopulateFabricatorsFromList( Player player, MersenneTwister mapRandom, List<ForegroundObjectType> TypesToAdd, List<Planet> humanPlanets, List<Planet> myPlanets, int ToAdd, int FirstPassDistanceFromPlayerHomes, AIBuyShipType Unused )
  {
    if ( TypesToAdd.Count <= 0 )
      return;

    Configuration.Randomize( TypesToAdd, mapRandom ); //avoid patterns
    Configuration.Randomize( TypesToAdd, mapRandom ); //avoid patterns
    Configuration.Randomize( TypesToAdd, mapRandom ); //avoid patterns

    // Runs before the loops below read planet.DistanceFromOtherPlanet, so those checks use values
    // computed from the human planets passed in.
    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( player.Number, false, false, false, humanPlanets.ToArray() );
    Configuration.Randomize( myPlanets, mapRandom );
    Configuration.Randomize( myPlanets, mapRandom );
    Configuration.Randomize( myPlanets, mapRandom );

    ZenmevelPoint RandomPoint;
    int added = 0;
    int typeIndex = 0;

    //NOTE: This function was show to always put the levels in the same place at save/load;
    //      I believe this is because the cores were loaded onto its fg_capturables_X, and
    //      then subsequently *removed* at planetoid load; thus ruining the thing that
    //      was shared here, so you did loop over mapRandom and such...
    //      That has been fixed now, and these things should be unaffected.
    foreach ( Planet planet in myPlanets )
    {
      if ( planet.OrbitalCommandStation == null )
        continue;
      if ( planet.DistanceFromOtherPlanet < FirstPassDistanceFromPlayerHomes )
        continue; //needs to be way far away
      // Home and core planets are excluded only in this first pass. The retry rounds below drop
      // the core check, and they drop the home check once the distance requirement reaches zero.
      if ( planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet )
        continue;

      RandomPoint = GetLocationForIrreplaceableThatShouldNotGoNearWormhole( planet, true, mapRandom );
      AIBuyShip( TypesToAdd[typeIndex], player.Number, planet.PlanetNumber, RandomPoint, -1, AIBuyShipType.ExistedSinceStart );
      typeIndex++;
      // Wraps the index, so with types A and B and five placements the order is A, B, A, B, A.
      if ( typeIndex >= TypesToAdd.Count )
        typeIndex = 0;
      added++;
      if ( added >= ToAdd )
        break;
    }

    // Example: with FirstPassDistanceFromPlayerHomes 5, the decrement happens before each round's
    // loop, so the retry rounds require distances of 3, 2 and 1, and after that no distance at
    // all. Starting previousAdded at -1 lets the first unrestricted round always run.
    int previousAdded = -1;
    int requiredHumanDistance = FirstPassDistanceFromPlayerHomes - 1;
    while ( added < ToAdd )
    {
      //randomize the list again
      Configuration.Randomize( myPlanets, mapRandom );
      Configuration.Randomize( myPlanets, mapRandom );
      Configuration.Randomize( myPlanets, mapRandom );

      if ( requiredHumanDistance <= 0 )
      {
        // Only unrestricted rounds reach this check. If a whole unrestricted round placed nothing,
        // later rounds cannot either, so the while loop stops even though added is still below
        // ToAdd.
        if ( previousAdded == added )
        {
          //This means that we made absolutely zero changes... and thus
          //are on a planet where no one can be added
          //(this replaces a check that used to be at the bottom of a loop)
          break;
        }
        previousAdded = added;
      }
      else
      {
        requiredHumanDistance--;
      }

      Planet planet;
      for ( int planetIndex = 0; planetIndex < myPlanets.Count; planetIndex++ )
      {
        planet = myPlanets[planetIndex];
        if ( planet.OrbitalCommandStation == null )
          continue;
        // When the required distance is zero or less, any planet with a command station is used,
        // including player homes and core planets.
        if ( requiredHumanDistance > 0 )
        {
          if ( planet.DistanceFromOtherPlanet < requiredHumanDistance )
            continue; //needs to be way far away
          if ( planet.PlayerHomePlanet >= 0 )
            continue; //don't put them on a player world for now
        }

        RandomPoint = GetLocationForIrreplaceableThatShouldNotGoNearWormhole( planet, true, mapRandom );
        AIBuyShip( TypesToAdd[typeIndex], player.Number, planet.PlanetNumber, RandomPoint, -1, AIBuyShipType.ExistedSinceStart );
        typeIndex++;
        if ( typeIndex >= TypesToAdd.Count )
          typeIndex = 0;
        added++;
        if ( added >= ToAdd )
          break;
      }

    }
  }

  /// <summary>
  /// For saves older than internal version 5040, repeatedly kills one matter converter owned by
  /// this player until the player's net energy is no longer above the threshold. Each kill targets
  /// the planet holding the most of the player's live converters. The loop also stops when no such
  /// converter is found.
  /// </summary>
  public static void CheckPlayerPopulation( Player player, int InternalVersion )
  {
    //5.04 change: get rid of AI tweaks
    if ( InternalVersion < 5040 )
    {
      Planet planetWithMostConverters = null;
      while ( player.CalculateNetEnergy( true ) > 60000 ) // 600/second
      {
        planetWithMostConverters = null;
        int mostConvertersCount = 0;

        ForegroundObject converter = null;
        foreach ( Planet planet in Game.Instance.planets )
        {
          int converterCount = 0;
          ForegroundObject resultingSelection = null;
          ForegroundObject unit;
          int i;
          for ( i = 0; i < planet.FgMatterConverters.Count; i++ )
          {
            unit = planet.FgMatterConverters[i];
            // Units already pending removal are not counted, so converters killed in earlier
            // rounds are not picked again.
            if ( unit.ToBeRemoved == true )
              continue;

            if ( unit.UnitData.Player.Number != player.Number )
              continue;
            converterCount++;
            resultingSelection = unit;
          }
          // Uses a strict comparison, so on a tie the planet met first in Game.Instance.planets
          // wins. The converter chosen is the last matching one in that planet's list.
          if ( converterCount > mostConvertersCount )
          {
            planetWithMostConverters = planet;
            mostConvertersCount = converterCount;
            converter = resultingSelection;
          }
        }
        if ( planetWithMostConverters == null || converter == null )
          break; //punt

        converter.Die( DeathCause.RemoveExcessEnergyReactorsOnLoad, null );
      }
    }
  }


  //returns true if a new population was added
  public static bool SmallChanceToRandomlyAdd( ForegroundObjectType TypeToAdd, List<Planet> myPlanets, List<Planet> humanPlanets,
    MersenneTwister mapRandom, Player player, int ChancesToAdd, int RequiredDistanceFromHumans, int OutOfPercent,
    AIBuyShipType AIBuyShipType, List<Planet> FilterPlanets = null, bool FilterToGood = false, bool DoNotPlaceOnCoreOrHomeAIWorlds = false,
    bool RequirePlacement = false )
  {
    // Returns true whenever the type was not yet in AIUnitCapturablePopulation, even if no ship
    // ends up placed. This method does not add the type to that list; SetAICapture does. A
    // defender campaign with FilterToGood returns false before any random draws.
    if ( Game.Instance.Options.Campaign.IsDefender && FilterToGood )
      return false;
    
    bool notAlreadyASpawn = false;
    if ( !player.AIUnitCapturablePopulation.Contains( TypeToAdd ) ) //don't do this again if it's on the list
    {
      notAlreadyASpawn = true;
      MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( player.Number, false, false, false, humanPlanets.ToArray() );
      Configuration.Randomize( myPlanets, mapRandom );
      Configuration.Randomize( myPlanets, mapRandom );
      Configuration.Randomize( myPlanets, mapRandom );
      List<Planet> to_search;

      // FilterPlanets is cleared and refilled in place with the least crowded of myPlanets, so the
      // caller's list is overwritten.
      if ( FilterPlanets != null )
      {
        if ( FilterToGood )
          FillViableGoodCapturablesLocation( FilterPlanets, myPlanets );
        else
          FillViableBadCapturablesLocation( FilterPlanets, myPlanets );
        to_search = FilterPlanets;
      }
      else
        to_search = myPlanets;

      int added = 0;
      foreach ( Planet planet in to_search )
      {
        // Without RequirePlacement, every planet visited uses up a chance before the roll, so
        // ChancesToAdd limits how many planets are tried. With it, a chance is used up only after
        // a planet passes every check below, so ChancesToAdd limits how many ships are placed.
        // Example: with ChancesToAdd 3 and RequirePlacement, three ships are placed if three
        // planets pass.
        if ( !RequirePlacement )
        { //if we're requiring placement, we want to keep going
          if ( ChancesToAdd <= 0 )
            break;
          ChancesToAdd--;
        }
        if ( mapRandom.Next( 0, OutOfPercent ) > 10 ) //11 in OutOfPercent odds
          continue;
        if ( planet.OrbitalCommandStation == null )
          continue;
        if ( planet.DistanceFromOtherPlanet < RequiredDistanceFromHumans )
          continue; //needs to be way far away
        if ( ( planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0 ) && DoNotPlaceOnCoreOrHomeAIWorlds )
          continue;

        if ( RequirePlacement )
        { //if we're requiring placement, we want to keep going
          if ( ChancesToAdd <= 0 )
            break;
          ChancesToAdd--;
        }
        ZenmevelPoint RandomPoint;
        // Puts the ship at a random command post's centre, or at the orbital command station when
        // the planet has no command posts.
        if ( planet.CommandPosts.Count == 0 )
          RandomPoint = planet.OrbitalCommandStation.LocationCenter;
        else
          RandomPoint = planet.CommandPosts[mapRandom.Next( 0, planet.CommandPosts.Count )].LocationCenter;
        AIBuyShip( TypeToAdd, player.Number, planet.PlanetNumber, RandomPoint, -1, AIBuyShipType.ExistedSinceStart );
        added++;
      }
      // Debug text is added only when at least one ship was placed.
      if ( Game.Instance.TestMode || Game.Instance.DebugOutputOn )
        if ( added > 0 )
          Game.Instance.NextDebugText += " +" + added + " " + TypeToAdd;
    }
    return notAlreadyASpawn;
  }

  public static void PopulateCommandPosts( MersenneTwister mapRandom )
  {
    // Visits only planets that have command posts and whose ControllingPlayer is 8 or more.
    foreach ( Planet planet in Game.Instance.planets )
    {
      if ( planet.CommandPosts.Count == 0 ||
          planet.ControllingPlayer < 8 )
        continue;
      PopulatePlanetCommandPosts( planet, mapRandom );
    }
  }

  static void PopulatePlanetCommandPosts( Planet Planet, MersenneTwister mapRandom )
  {
    // Chooses one set of ship types for the whole planet, then fills each ordinary command post
    // with its own random picks. Tier choice draws on mapRandom, while the per-post picks draw on
    // AIRandom.
    if ( Planet.ControllingPlayer < 0 )
      return;

    Player player = Game.Instance.players[Planet.ControllingPlayer];
    Buy[] allTypes = player.AIBuyCategoriesBase;

    //determine whether this planet is technically canon,
    //in which case we may get upgrades on capture
    bool isCanon = false;
    // The planet counts as canon when any linked planet has a PlayerHomePlanet from 0 to 7.
    foreach ( Planet link in Planet.LinkedPlanets )
    {
      if ( link.PlayerHomePlanet >= 0 &&
          link.PlayerHomePlanet < 8 )
      {
        isCanon = true;
        break;
      }
    }

    List<ForegroundObjectType> hardShells; //best logic
    List<ForegroundObjectType> reflectors; //second best
    List<ForegroundObjectType> repositioners; //a little something extra from there

    //now base it on the capture level and possibly on upgrades
    int techLevel = Planet.AIOriginalTechLevel;
    // Applies only to canon planets with no tech upgrade. Example: with AIStrengthLevelFinal 400,
    // a roll of 500 lowers tech level 3 to 2, while a roll of 300 keeps it.
    if ( Planet.AIUpgradeTechLevelAmount <= 0 && isCanon == true &&
        techLevel > 1 )
    { //if it's not upgradeable, considerably lower the tech level on
      //half of the planets
      if ( mapRandom.Next( 0, 800 ) > Planet.AIStrengthLevelFinal )
        techLevel--;
    }
    //just in case
    if ( techLevel < 1 )
      techLevel = 1;

    // Index positions in BuyCategoryOrder are tiers: 0 to 3 follow tech levels 1 to 4, and 4 is
    // the top tier used for core and home planets.
    BuyCategory[] BuyCategoryOrder;
    if ( player.AITypeData.UsesOnlyGuardians )
      BuyCategoryOrder = new BuyCategory[] { BuyCategory.MainCombatGuardiansI, BuyCategory.MainCombatGuardiansII, BuyCategory.MainCombatGuardiansIII, BuyCategory.MainCombatGuardiansIV, BuyCategory.MainCombatGuardiansV };
    else if ( player.AITypeData.UsesOnlyStarships )
      BuyCategoryOrder = new BuyCategory[] { BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII, BuyCategory.StarshipIV, BuyCategory.StarshipCore };
    else
      BuyCategoryOrder = new BuyCategory[] { BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV, BuyCategory.Core };
    if ( player.AITypeData.GetsHighTechLevels )
      hardShells = allTypes[(int)BuyCategoryOrder[1]].SubTypes;
    else if ( player.AIDifficulty >= 9 )
      hardShells = allTypes[(int)BuyCategoryOrder[1]].SubTypes;
    else
      hardShells = allTypes[(int)BuyCategoryOrder[0]].SubTypes;

    // Tech levels of 4 or more all map to tier index 3. Core and home planets skip the tech level
    // and take index 4.
    if ( Planet.IsCoreAIPlanet || Planet.PlayerHomePlanet >= 0 )
    { //core worlds always get the highest tech
      reflectors = allTypes[(int)BuyCategoryOrder[4]].SubTypes;
    }
    else if ( techLevel == 1 )
    {
      reflectors = allTypes[(int)BuyCategoryOrder[0]].SubTypes;
    }
    else if ( techLevel == 2 )
    {
      reflectors = allTypes[(int)BuyCategoryOrder[1]].SubTypes;
    }
    else if ( techLevel == 3 )
    {
      reflectors = allTypes[(int)BuyCategoryOrder[2]].SubTypes;
    }
    else
    {
      reflectors = allTypes[(int)BuyCategoryOrder[3]].SubTypes;
    }

    // Only ordinary AI types have their tier list narrowed by the planet's reinforcement types. If
    // the pruned list is empty, the posts get no standard spawns.
    if ( !player.AITypeData.UsesOnlyGuardians && !player.AITypeData.UsesOnlyStarships ) //guardian types don't get reinforced
      reflectors = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes( reflectors, Planet, player );

    repositioners = allTypes[(int)BuyCategory.RepositionSubTypes].SubTypes;


    int percentChanceOfExpensiveExperimental = 0;
    int amountOfExpensive = (player.StartupEffectiveAIDifficulty / 2).IntValue;
    amountOfExpensive = ( amountOfExpensive * Game.Instance.Options.UnitCapScale.AIShipCountScale ).IntValue;
    if ( amountOfExpensive < 3 ) amountOfExpensive = 3;
    // Example: with effective difficulty 7 and upgrade amount 1, the count becomes 7 + 3 = 10. A
    // canon planet that first loses the roll is halved, 7 / 2 = 3, and then becomes 3 + 1 = 4.
    int amountOfStandard = player.StartupEffectiveAIDifficulty.IntValue;
    if ( isCanon )
    {
      if ( mapRandom.Next( 0, 800 ) > Planet.AIStrengthLevelFinal )
        amountOfStandard /= 2;
      //method this is called from ignores canon... so actually, let's just not have expensives then; that gets repetitive
    }
    if ( Planet.AIUpgradeTechLevelAmount == 2 ) //massive upgrade
      amountOfStandard *= 2;
    else if ( Planet.AIUpgradeTechLevelAmount == 1 )
      amountOfStandard += amountOfStandard / 2;
    if ( amountOfStandard < 1 ) amountOfStandard = 1;


    // Example: with amountOfStandard 10, a roll of 14 and a ship count scale of 1, each post gets
    // 14 standard picks. The result never falls below 2.
    int amountOfStandard2 = mapRandom.Next( amountOfStandard, amountOfStandard * 2 );
    amountOfStandard2 = ( amountOfStandard2 * Game.Instance.Options.UnitCapScale.AIShipCountScale ).IntValue;
    if ( amountOfStandard2 < 2 )
      amountOfStandard2 = 2;

    List<ForegroundObjectType> ExpensivePowerCoresToSpawn = new List<ForegroundObjectType>();
    List<ForegroundObjectType> StandardSpawns = new List<ForegroundObjectType>();

    foreach ( ForegroundObject fgObj in Planet.CommandPosts )
    {
      // Both lists are reused across posts and cleared first, so each post gets its own
      // independent picks.
      ExpensivePowerCoresToSpawn.Clear();
      StandardSpawns.Clear();

      if ( fgObj.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPost ||
          fgObj.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPostNoAIP )
        continue; //don't touch these; they're special

      int j;
      if ( reflectors.Count > 0 )
      {
        for ( j = 0; j < amountOfStandard2; j++ )
          StandardSpawns.Add( reflectors[AILoop.Instance.AIRandom.Next( 0, reflectors.Count )] );
      }

      if ( repositioners.Count > 0 )
      {
        if ( percentChanceOfExpensiveExperimental > 0 &&
            AILoop.Instance.AIRandom.Next( 0, 100 ) > percentChanceOfExpensiveExperimental )
        {
          for ( j = 0; j < amountOfExpensive; j++ )
            ExpensivePowerCoresToSpawn.Add( repositioners[AILoop.Instance.AIRandom.Next( 0, repositioners.Count )] );
        }
      }

      // Experimentalist AIs add up to four death toll picks per post, one for each of four 50
      // percent rolls.
      if ( player.AITypeData.GetsExperimentalistLogic )
      {
        List<ForegroundObjectType> DeathTolls = allTypes[(int)BuyCategory.DeathTolls].SubTypes;
        if ( DeathTolls.Count > 0 )
        {
          for ( j = 0; j < 4; j++ )
          {
            if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < 50 )
              ExpensivePowerCoresToSpawn.Add( DeathTolls[AILoop.Instance.AIRandom.Next( 0, DeathTolls.Count )] );
          }
        }
      }

      // Expensive picks are spawned at their listed counts, scaled by ship cap. Standard picks use
      // the pay-for model, which doubles them before scaling.
      PreGameAIBuyShipsFromList( ExpensivePowerCoresToSpawn, player.Number, Planet.PlanetNumber, fgObj.LocationCenter, fgObj.FGObjectNumber, player.UnitTypes, false );
      PreGameAIBuyShipsFromList( StandardSpawns, player.Number, Planet.PlanetNumber, fgObj.LocationCenter, fgObj.FGObjectNumber, player.UnitTypes, true );
    }
  }

  /// <summary>
  /// Counts each type in ObjectsToBuild and rebuilds that caller's list in place before spawning.
  /// Pay-for model example: three of a type with a fit-per-strength of 1 become 6 ships; with 0.5
  /// they become 3. Without the pay-for model the original entries stay, and only the surplus is
  /// appended. Three entries with a fit of 2 give 6 - 3 = 3 extras, six ships in all. A fit of 1
  /// gives no extras.
  /// </summary>
  public static void PreGameAIBuyShipsFromList( List<ForegroundObjectType> ObjectsToBuild, int PlayerNumber, int PlanetNumber,
    ZenmevelPoint PlacementLocation, int GuardingObjectNumber, ForegroundUnitType[] UnitTypes, bool UsePayForModel )
  {
    Configuration.Randomize( ObjectsToBuild, AILoop.Instance.AIRandom ); //So, the ordering in the building logic doesn't always end up the same.

    //Consolidate to avoid identical types (3x Foxtrot -> IncreasePower 3x foo! :X )
    Dictionary<ForegroundObjectType, int> counts = new Dictionary<ForegroundObjectType, int>();
    ForegroundObjectType type;
    foreach ( ForegroundObjectType shipToSpawn in ObjectsToBuild )
    {
      type = shipToSpawn;
      if ( !counts.ContainsKey( type ) )
        counts[type] = 1;
      else
        counts[type] += 1;
    }

    if ( UsePayForModel == true )
      ObjectsToBuild.Clear();

    foreach ( KeyValuePair<ForegroundObjectType, int> pair in counts )
    {
      int i = pair.Value;
      if ( UsePayForModel )
        i *= 2;
      ForegroundUnitType utype = UnitTypes[(int)pair.Key];
      if ( utype.Immutable.UsesShipCap && utype.NumberThatFitInOneStrengthIgnoringMark != Mat.One )
        i = ( ( (FInt)i ) * utype.NumberThatFitInOneStrengthIgnoringMark ).IntValue;
      // The floor of 1 is applied before the subtraction. Without the pay-for model the result can
      // therefore be zero or negative, and then the loop appends nothing.
      if ( i < 1 )
        i = 1;
      if ( UsePayForModel == false )
        i -= pair.Value; //we've already got these, so dial it down some
      for ( int j = 0; j < i; j++ )
        ObjectsToBuild.Add( pair.Key );
    }

    // Shuffled again because the rebuilt list groups identical types together.
    Configuration.Randomize( ObjectsToBuild, AILoop.Instance.AIRandom );
    foreach ( ForegroundObjectType shipToSpawn in ObjectsToBuild )
    {
      type = shipToSpawn;
      AIBuyShip( type, PlayerNumber, PlanetNumber, PlacementLocation, GuardingObjectNumber, AIBuyShipType.ExistedSinceStart );
    }
  }

  /// <summary>
  /// Clears the output list, then collects planets with no good capturables. If none qualify, it
  /// collects planets with at most one. The output can still be empty.
  /// </summary>
  static void FillViableGoodCapturablesLocation( List<Planet> PlanetsToReturn, List<Planet> PlanetsToSearch )
  {
    PlanetsToReturn.Clear();
    for ( int i = 0; PlanetsToReturn.Count == 0 && !( i > 1 ); i++ ) //up to 2 (was 3)
    {
      foreach ( Planet planet in PlanetsToSearch )
      {
        if ( planet.FgCapturablesGood.Count > i )
          continue;
        PlanetsToReturn.Add( planet );
      }
    }
  }

  /// <summary>
  /// Same as the good variant, but it allows up to two bad capturables before giving up, leaving an
  /// empty list.
  /// </summary>
  static void FillViableBadCapturablesLocation( List<Planet> PlanetsToReturn, List<Planet> PlanetsToSearch )
  {
    PlanetsToReturn.Clear();
    for ( int i = 0; PlanetsToReturn.Count == 0 && !( i > 2 ); i++ ) //up to 3
    {
      foreach ( Planet planet in PlanetsToSearch )
      {
        if ( planet.FgCapturablesBad.Count > i )
          continue;
        PlanetsToReturn.Add( planet );
      }
    }
  }

  /// <summary>
  /// Shuffles the list, then removes and returns the first planet at least
  /// OptimalDistanceOtherPlanet away, lowering that bound by one down to 0 until a planet
  /// qualifies. Example: with bound 4 and planet distances 2 and 3, the passes at 4 find nothing
  /// and the pass at 3 returns the planet at 3. Returns null on an empty list.
  /// </summary>
  static Planet FindAndRemoveRandomPlanetFromListIdeallyXFarAway( List<Planet> WorkingPlanets, int OptimalDistanceOtherPlanet,
    MersenneTwister MapRandom )
  {
    if ( WorkingPlanets.Count <= 0 )
      return null;

    Configuration.Randomize( WorkingPlanets, MapRandom );

    Planet toReturn;
    while ( OptimalDistanceOtherPlanet >= 0 )
    {
      for ( int i = 0; i < WorkingPlanets.Count; i++ )
      {
        toReturn = WorkingPlanets[i];
        if ( toReturn.DistanceFromOtherPlanet < OptimalDistanceOtherPlanet )
          continue;
        WorkingPlanets.RemoveAt( i );
        return toReturn;
      }

      OptimalDistanceOtherPlanet--;
    }

    //if we got here, there's no... eligible planet, oddly enough. So just pick the first one
    toReturn = WorkingPlanets[0];
    WorkingPlanets.RemoveAt( 0 );
    return toReturn;
  }

  #endregion


  #region Common

  /// <summary>
  /// Returns null without spawning when the guarded object cannot take another guard of this type.
  /// AddFgObject may also return null, and callers ignore the result. A GuardingObjectNumber of -97
  /// spawns the ship with MinorFaction status.
  /// </summary>
  public static ForegroundObject AIBuyShip( ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation, int GuardingObjectNumber, AIBuyShipType AIBuyShipType )
  {
    ForegroundObject GuardingObject = Game.Instance.TryGetFgObject( GuardingObjectNumber );
    if ( GuardingObject != null && !GuardingObject.GetCanHaveAdditionalGuardOfType( BuyType ) )
      return null;
    ForegroundObject spawnedObject = Game.Instance.AddFgObject(
      Game.Instance.GetNextFGObjectNumber(),
      PlacementLocation.X,
      PlacementLocation.Y,
      Game.Instance.planets[PlanetNumber],
      BuyType,
      PlayerNumber, false, false, false, false, false, false, false,
      GuardingObjectNumber == -97 ? ActionStatus.MinorFaction : ActionStatus.Normal,
      null, -1, false );

    if ( spawnedObject != null )
    {
      //list the amount of time of existence
      if ( AIBuyShipType == AIBuyShipType.ExistedSinceStart )
        spawnedObject.ExistedSinceGameSecond = 0;
      if ( GuardingObject != null )
        spawnedObject.SetGuardingObject( GuardingObject, true );
    }

    return spawnedObject;
  }

  /// <summary>
  /// Adds the type at most once; this is the list that SmallChanceToRandomlyAdd checks to skip
  /// repeat spawns.
  /// </summary>
  static void SetAICapture( Player player, ForegroundObjectType Type )
  {
    if ( !player.AIUnitCapturablePopulation.Contains( Type ) )
      player.AIUnitCapturablePopulation.Add( Type );
  }
  #endregion

  static int SortPlanetByOtherPlanetCountDESC( Planet Left, Planet Right )
  {
    // Comparison for List.Sort that orders planets by DistanceFromOtherPlanet, largest first.
    // Example: distances 2, 5 and 3 sort as 5, 3, 2.
    return Right.DistanceFromOtherPlanet.CompareTo( Left.DistanceFromOtherPlanet );
  }
}
