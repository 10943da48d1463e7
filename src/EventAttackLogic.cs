/*
 * Picks target and spawn planets on the galaxy graph by building breadth-first hop layers from
 * sets of origin planets, then builds and launches AI attack forces against chosen targets. To
 * choose a planet, the code fills shared layer lists and each planet's WorkingInt hop distance,
 * takes the layer nearest a preferred distance, and returns a random planet among that layer's
 * closest ones. Attacks go through SendEventAttack, SendEventDefense, TriggerQuickExo,
 * TriggerWaveSubstitueExo or TriggerPreComposedExo. Each fills a spawn-planet list and has the one
 * shared armada split a point budget into battle groups. It then deploys each group as a
 * SpawnEventAttack game command whose contents are a "type,amount$type,amount" string. Battle
 * groups depend on static per-tier tables that the armada fills just before populating them and
 * empties just after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// The class is reached through the static Instance field, since its constructor is private.
/// </summary>
public class EventAttackLogic {
  #region Armada
  #region Round 1: Let's find some eligible planets!
  /// <summary>
  /// Spawn planets for an attack. They come from FillWorkingEligibleChaseSpawnPlanetList or are set
  /// to one forced planet, and the armada's Deploy reads them.
  /// </summary>
  private readonly List<Planet> workingEligibleChaseSpawnPlanetList = new List<Planet>();
  /// <summary>
  /// Breadth-first layers: entry 0 holds the origin planets and entry n the planets first reached
  /// after n hops. The last entry is always empty, because the search stops on an empty layer.
  /// </summary>
  private readonly List<List<Planet>> workingPlanetFindingList = new List<List<Planet>>();
  /// <summary>
  /// Holds the single origin planet while the one-planet overload of FillWorkingPlanetFindingList
  /// runs, and is emptied again afterwards.
  /// </summary>
  private readonly List<Planet> FillWorkingPlanetFindingList_tempList = new List<Planet>();

  /// <summary>
  /// Non-obstacle, on-road planets not controlled by an AI player. These are the origins when human
  /// non-homeworlds count.
  /// </summary>
  private readonly List<Planet> workingHumanTerritoryPlanetList = new List<Planet>();

  /// <summary>
  /// Planets whose orbital command station is of type OrbitalCommandStationHome. These are the
  /// origins when only homeworlds count.
  /// </summary>
  private readonly List<Planet> workingHumanHomeworldsPlanetList = new List<Planet>();

  /// <summary>
  /// Backing list returned by GetListOfPlanetsSortedByDistanceFromPlanet. Each call overwrites it,
  /// so callers must read it before calling again.
  /// </summary>
  private readonly List<Planet> GetListOfPlanetsSortedByDistanceFromPlanet_tempList = new List<Planet>();

  /// <summary>
  /// Empties every working list and the armada so no planet or battle group data carries over.
  /// Entries are set to null before each Clear.
  /// </summary>
  public void PerformClearEntireGameLogic() {
    ClearWorkingPlanetFindingList();
    ClearWorkingHumanTerritoryPlanetList();
    ClearWorkingHumanHomeworldsPlanetList();

    for (int i = 0; i < this.workingEligibleChaseSpawnPlanetList.Count; i++)
      this.workingEligibleChaseSpawnPlanetList[i] = null;
    this.workingEligibleChaseSpawnPlanetList.Clear();

    this.workingArmada.Clear();

    for (int i = 0; i < this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList.Count; i++)
      this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList[i] = null;
    this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList.Clear();
  }

  /// <summary>
  /// Prefers planets HopCount hops from human homeworlds only, and always tries to avoid AI core
  /// and AI home worlds first. No planet is forced, no reachability from AI homeworlds is required
  /// and nothing is logged.
  /// </summary>
  public int GetPlanetForFallenSpireSignalSpawn(int HopCount, MersenneTwister RandomToUse, bool TryToAvoidMkIVPlanetsAndWorse) {
    return Instance.GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(HopCount, 
                                                                                      RandomToUse, 
                                                                                      TryToAvoidMkIVPlanetsAndWorse,
                                                                                      true,
                                                                                      -1,
                                                                                      true,
                                                                                      false,
                                                                                      false,
                                                                                      null);
  }

  /// <summary>
  /// Static scratch list that GetNumberOfRandomAICorePlanet also uses. Both methods clear it before
  /// and after use.
  /// </summary>
  private static readonly List<Planet> GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList = new List<Planet>();
  /// <summary>
  /// Returns a planet number, or -1 if no layer holds a planet. Hop distances come from
  /// SetWorkingDistanceForAllPlanetsFromOriginList, which stores unfiltered counts in WorkingInt.
  /// The layers come from the filtered search in FillWorkingPlanetFindingList. The layer nearest
  /// PreferredDistance is chosen, then the planets in it with the lowest WorkingInt.
  /// </summary>
  public int GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(int PreferredDistance, 
                                                                               MersenneTwister Random, 
                                                                               bool TryToAvoidHighlyDangerousAIWorlds, 
                                                                               bool TryToAvoidAICoreWorlds, 
                                                                               int PickThisPlanetIDIfInEligibleSet,
                                                                               bool IgnoreHumanNonHomeworlds,
                                                                               bool RequireAccessibleFromAIHomeworlds,
                                                                               bool RequireAIPlanet,
                                                                               ZenmevelCharacterBuffer loggingBuffer) {
    int returnValue = -1;

    List<Planet> originPlanets;
    // With IgnoreHumanNonHomeworlds the origins are homeworld planets. Otherwise every usable
    // planet not controlled by an AI player is an origin, unowned ones included.
    if ( IgnoreHumanNonHomeworlds ) {
      FillWorkingHumanHomeworldsPlanetList();
      originPlanets = workingHumanHomeworldsPlanetList;
    } else {
      FillWorkingHumanTerritoryPlanetList();
      originPlanets = workingHumanTerritoryPlanetList;
    }

    // Must run before the filtered fills, because they overwrite workingPlanetFindingList. Only
    // the WorkingInt values this writes survive to pick the closest planets further down.
    SetWorkingDistanceForAllPlanetsFromOriginList(originPlanets);

    //Sets up workingPlanetFindingList as lists of planets by distance starting from originPlanets
    //Try 1: Avoid Highly Dangerous, Avoid Cores
    FillWorkingPlanetFindingList(originPlanets, 
                                 TryToAvoidHighlyDangerousAIWorlds,
                                 TryToAvoidAICoreWorlds,
                                 RequireAccessibleFromAIHomeworlds);

    //Try 2: Ignore Dangerous
    if ( workingPlanetFindingList.Count <= 0 && TryToAvoidHighlyDangerousAIWorlds ) {
      // Retries with dangerous worlds allowed, still avoiding core and AI home worlds. It runs
      // only if the first fill left the layer list without entries.
      FillWorkingPlanetFindingList(originPlanets,
                                   false,
                                   TryToAvoidAICoreWorlds,
                                   RequireAccessibleFromAIHomeworlds);
    }

    //Try 3: Ignore Cores
    if ( workingPlanetFindingList.Count <= 0 && TryToAvoidAICoreWorlds ) {
      // The last retry allows both dangerous and core worlds. RequireAccessibleFromAIHomeworlds is
      // kept in every attempt.
      FillWorkingPlanetFindingList(originPlanets,
                                   false,
                                   false,
                                   RequireAccessibleFromAIHomeworlds);
    }

    // Drops planets with no orbital command station, or whose station's owner has a player number
    // below 8. Layer 0, the origins, is filtered too.
    if ( RequireAIPlanet ) {
      int i;
      int k;
      List<Planet> thisLayer;
      for ( i = 0; i < workingPlanetFindingList.Count; i++ ) {
        thisLayer = workingPlanetFindingList[i];
        for ( k = 0; k < thisLayer.Count; k++ ) {
          Planet planet = thisLayer[k];
          if ( planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.PlayerNumber < 8 ) {
            // Removal happens in place, so k steps back after each RemoveAt; otherwise the planet
            // that slides into slot k would be skipped.
            thisLayer.RemoveAt(k);
            k--;
          }
        }
      }
    }

    // Logs the origin and layer counts, then one line per layer with its index, its count and the
    // names of its planets.
    if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
      loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: originPlanets.Count=").Add(originPlanets.Count).Add("; workingPlanetFindingList.Count=").Add(this.workingPlanetFindingList.Count).Add(Environment.NewLine);

      int i;
      int k;
      List<Planet> thisLayer;
      for (i = 0; i < this.workingPlanetFindingList.Count; i++) {
        thisLayer = this.workingPlanetFindingList[i];

        loggingBuffer.Add("____[").Add(i).Add("].Count=").Add(thisLayer.Count);
        for (k = 0; k < thisLayer.Count; k++) {
          loggingBuffer.Add(";").Add(thisLayer[k].Name);
        }
        loggingBuffer.Add(Environment.NewLine);
      }
    }

    List<Planet> workingList = null;

    #region Choose a List of Planets
    int index;
    //Layers match Distance pretty well, up until we try to loop around. We'll try to go further away first
    for (index = PreferredDistance; index < this.workingPlanetFindingList.Count; index++) {
      workingList = this.workingPlanetFindingList[index];
      if (workingList.Count > 0) {
        break;  //from for-loop: we've found a workingList
      } else {
        workingList = null;
      }
    }

    //Nothing? Go backwards (closer)
    if (workingList == null) {
      // Then searches inward from one hop closer, clamped to the last layer. In the example, index
      // 2 holds four planets and is chosen. A PreferredDistance of 0 starts at -1 and finds
      // nothing. The origins in layer 0 can be picked this way.
      index = PreferredDistance - 1;
      if (index > this.workingPlanetFindingList.Count - 1)
        index = this.workingPlanetFindingList.Count - 1;
      for (; index >= 0 && index < this.workingPlanetFindingList.Count; index--) {
        workingList = this.workingPlanetFindingList[index];
        if (workingList.Count > 0) {
          break;  //from for-loop: we've found a workingList
        } else {
          workingList = null;
        }
      }
    }
    #endregion

    // IndexOf logs -1 when no layer was found, since workingList is then null.
    if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked layer index ").Add(this.workingPlanetFindingList.IndexOf(workingList)).Add(Environment.NewLine);

    #region Fill GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList with closest planets
    // Keeps only the chosen layer's planets with the smallest WorkingInt. Excluded planets
    // lengthen the filtered search, so a planet in filtered layer 4 may sit only 2 unfiltered hops
    // away; such planets win. Example: WorkingInt values 4, 2, 3, 2 leave the two planets at 2.
    if (workingList != null && workingList.Count > 0) {
      GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList.Clear();
      List<Planet> closestList = GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList;
      Planet planet;
      for ( index = 0; index < workingList.Count; index++ ) {
        planet = workingList[index];
        if ( closestList.Count == 0 ) {
          closestList.Add(planet);
        } else if ( planet.WorkingInt < GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList[0].WorkingInt ) {
          closestList.Clear();
          closestList.Add(planet);
        } else if ( planet.WorkingInt == GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList[0].WorkingInt ) {
          closestList.Add(planet);
        }
      }
    #endregion

      if (closestList.Count > 0) {
        // A forced planet is returned only if it is among the closest planets of the chosen layer.
        // Otherwise the random pick below runs.
        if (PickThisPlanetIDIfInEligibleSet != -1) {
          for (index = 0; index < closestList.Count; index++) {
            Planet candidate = closestList[index];
            if (candidate.PlanetNumber != PickThisPlanetIDIfInEligibleSet) { continue; }
            returnValue = candidate.PlanetNumber;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked actual planet due to matching PickThisPlanetIDIfInEligibleSet: ").Add(candidate.Name).Add(Environment.NewLine);
            break;
          }
        }
        if (returnValue < 0) {
          // Uniform pick among the tied closest planets, using the caller's generator.
          Planet chosen = closestList[Random.Next(0, closestList.Count)];
          if (chosen != null) {
            returnValue = chosen.PlanetNumber;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked random planet from selected layer list: ").Add(chosen.Name).Add(Environment.NewLine);
          }
        }
      } else {
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: unable to find any eligible planets!").Add(Environment.NewLine);
      }
      GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList.Clear();
    }
    // The origin lists are emptied on the way out. workingPlanetFindingList keeps its layers until
    // the next fill.
    ClearWorkingHumanTerritoryPlanetList();
    ClearWorkingHumanHomeworldsPlanetList();
    return returnValue;
  }

  /// <summary>
  /// Returns a random AI core planet. If there is none, it returns the first usable planet that was
  /// originally a home planet and has an AI-owned command station. Failing that, it returns the
  /// first usable planet, and -1 only when no planet is usable at all.
  /// </summary>
  public int GetNumberOfRandomAICorePlanet(MersenneTwister Random) {
    int returnValue = -1;
    List<Planet> eligiblePlanets = GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList;
    eligiblePlanets.Clear();
    Planet fallBackToHomePlanet = null;
    Planet fallbackSecondary = null;
    int i;
    for ( i = 0; i < Game.Instance.planets.Count; i++ ) { 
      Planet planet = Game.Instance.planets[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      // The first non-obstacle, on-road planet in galaxy order becomes the last-resort fallback.
      if ( fallbackSecondary == null ) fallbackSecondary = planet;
      if ( fallBackToHomePlanet == null && planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI && planet.WasOriginallyHomePlanet ) fallBackToHomePlanet = planet;
      if ( planet.IsCoreAIPlanet ) {
        eligiblePlanets.Add(planet);
      }
    }
    if ( eligiblePlanets.Count > 0 ) {
      Planet planet = eligiblePlanets[Random.Next(0, eligiblePlanets.Count)];
      if ( planet != null )
        returnValue = planet.PlanetNumber;
    } else if ( fallBackToHomePlanet != null ) returnValue = fallBackToHomePlanet.PlanetNumber;
    else if ( fallbackSecondary != null ) returnValue = fallbackSecondary.PlanetNumber;
    eligiblePlanets.Clear();
    return returnValue;
  }

  /// <summary>
  /// Scans players in array order, skips AI players, and returns the first home command station of
  /// the first player that has one. Returns null when none does.
  /// </summary>
  public ForegroundObject GetHumanHomeCommandStation() {
    for ( int i = 0; i < Game.Instance.players.Length; i++ ) {
      Player player = Game.Instance.players[i];
      if ( player.Type == PlayerType.AI ) continue;
      if ( player.CommandStationsHome.Count > 0 )
        return player.CommandStationsHome[0];
    }
    return null;
  }

  /// <summary>
  /// Appends to ListToFill, without clearing it, command stations that are on usable planets, owned
  /// by non-AI players and not home stations. Each one is rolled against
  /// PercentChanceToIncludeEachStation out of 100. A MaximumToAdd of 0 or less means no limit.
  /// </summary>
  public void GetSomeNormalHumanCommandStations(int PercentChanceToIncludeEachStation, int MaximumToAdd, List<ForegroundObject> ListToFill, MersenneTwister RandomToUse) {
    int curCount = 0;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
      Planet planet = Game.Instance.planets[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      // Planets with no station, or an AI-owned one, are skipped.
      if ( planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) continue;
      if ( planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome ) continue;
      if ( RandomToUse.Next(0, 100) < PercentChanceToIncludeEachStation ) {
        ListToFill.Add(planet.OrbitalCommandStation);
        curCount++;
        if ( MaximumToAdd > 0 && curCount > MaximumToAdd ) return;
      }
    }
  }

  /// <summary>
  /// Appends to ListToFill allied units of team rollup 0 on usable planets that count as targets.
  /// Only units with Normal action status that are not foldouts qualify. Each is kept with
  /// PercentChanceToIncludeEachObject out of 100, and a MaximumToAdd of 0 or less means no limit.
  /// </summary>
  public void GetSomeHumanIrreplaceables(int PercentChanceToIncludeEachObject, int MaximumToAdd, bool RequireVeryImportantTarget, List<ForegroundObject> ListToFill, MersenneTwister RandomToUse) {
    // True when the AI type of player 8 or player 9 has DoesNotTargetNonGameWinningIrreplaceables
    // set. It then rules out every target kind below except the golems.
    bool playersCareAboutNormalProduction = Game.Instance.players[8].AITypeData.DoesNotTargetNonGameWinningIrreplaceables || Game.Instance.players[9].AITypeData.DoesNotTargetNonGameWinningIrreplaceables;
    int curCount = 0;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
      Planet planet = Game.Instance.planets[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      PlanetUnitRollup rollup = planet.TeamUnits[0];
      for ( int j = 0; j < rollup.AlliedUnits.Count; j++ ) {
        ForegroundObject fg = rollup.AlliedUnits[j];
        if ( fg.ActionStatus != ActionStatus.Normal ) continue;
        bool isTarget = false;        
        if ( fg.UnitData.Immutable.IsFoldout ) continue;
        // The ship-type switch gives a first answer, and the object-type switch below overwrites
        // it for the types it lists. A broken regenerator golem therefore keeps whatever its ship
        // type gave.
        switch ( fg.UnitData.Immutable.ShipType ) {
          case ShipType.FabricatorCore:
          case ShipType.FabricatorExperimental:
          case ShipType.FabricatorExperimentalStarship:
          case ShipType.CoreTurretController:
            // Fabricators and core turret controllers count only when the flag above is unset and
            // RequireVeryImportantTarget is false.
            isTarget = !playersCareAboutNormalProduction &&
                       !RequireVeryImportantTarget;
            break;
        }
        ForegroundObjectType fType = fg.UnitData.Immutable.Type;
        switch ( fType ) {
          // Golems are targets in every case, even with RequireVeryImportantTarget set.
          case ForegroundObjectType.RegeneratorGolem:
          case ForegroundObjectType.ArmoredGolem:
          case ForegroundObjectType.BlackWidowGolem:
          case ForegroundObjectType.CursedGolem:
          case ForegroundObjectType.HiveGolem:
          case ForegroundObjectType.BotnetGolem:
            isTarget = true;
            break;
          // These count even when a very important target is required, as long as the flag above
          // is unset.
          case ForegroundObjectType.AdvancedFactory:
          case ForegroundObjectType.ZenithPowerGenerator:
          case ForegroundObjectType.AdvancedStarshipConstructor:
            isTarget = !playersCareAboutNormalProduction;
            break;
          case ForegroundObjectType.CaptiveHumanSettlement:
          case ForegroundObjectType.GravityDrillStation:
          case ForegroundObjectType.SpireCivilianLeaderOutpost:
            isTarget = !playersCareAboutNormalProduction &&
                       !RequireVeryImportantTarget;
            break;
          case ForegroundObjectType.RegeneratorGolemBroken:
            break;
        }
        if ( !isTarget ) continue;
        if ( RandomToUse.Next(0, 100) < PercentChanceToIncludeEachObject ) {
          ListToFill.Add(fg);
          curCount++;
          if ( MaximumToAdd > 0 && curCount > MaximumToAdd ) return;
        }
      }
    }
  }

  /// <summary>
  /// Finds spawn planets for an attack aimed at Planet by walking its unfiltered hop layers
  /// outward. It keeps planets with no warp jammer that have a wave warp gate, or any such planet
  /// when player 8 or 9 gets warp-jumper logic. Once DesiredNumber is reached, the rest of that
  /// layer is still taken and later layers are skipped. Example: DesiredNumber 3, with 2 eligible
  /// in layer 1 and 4 in layer 2, yields 6. The target's own planet in layer 0 can qualify.
  /// </summary>
  private void FillWorkingEligibleChaseSpawnPlanetList(Planet Planet, int DesiredNumber) {
    this.workingEligibleChaseSpawnPlanetList.Clear();
    // No exclusions apply, and the one-planet overload requires no reachability from AI
    // homeworlds.
    FillWorkingPlanetFindingList(Planet,
                                 false,
                                 false);
    int lastLayerToUse = -1;
    for (int layer = 0; layer < this.workingPlanetFindingList.Count; layer++) {
      List<Planet> thisLayerOfPlanets = this.workingPlanetFindingList[layer];

      Planet planet;
      bool isEligible;
      for (int i = 0; i < thisLayerOfPlanets.Count; i++ ) {
        planet = thisLayerOfPlanets[i];
        //Cannot be spawning from a planet with a warp jammer!
        if ( planet.FgWarpJammers.Count > 0 ) isEligible = false;
        else isEligible = planet.FgWarpGatesWave.Count > 0 ||
                          Game.Instance.players[8].AITypeData.GetsWarpJumperLogic || 
                          Game.Instance.players[9].AITypeData.GetsWarpJumperLogic;
        // lastLayerToUse stays -1 until the count is met, so every layer counts until then.
        if ( isEligible && ( lastLayerToUse == -1 || layer <= lastLayerToUse ) ) {
          this.workingEligibleChaseSpawnPlanetList.Add(planet);
          if ( lastLayerToUse == -1 && this.workingEligibleChaseSpawnPlanetList.Count >= DesiredNumber )
            lastLayerToUse = layer;
        }
      }
    }
  }

  /// <summary>
  /// Wraps a single origin in the scratch list for the list overload, then empties the list so it
  /// no longer holds the planet.
  /// </summary>
  private void FillWorkingPlanetFindingList(Planet OriginPlanet, bool ExcludeHighlyDangerousAIWorlds, bool ExcludeAICoreWorlds) {
    this.FillWorkingPlanetFindingList_tempList.Clear();
    FillWorkingPlanetFindingList_tempList.Add(OriginPlanet);
    FillWorkingPlanetFindingList(FillWorkingPlanetFindingList_tempList, ExcludeHighlyDangerousAIWorlds, ExcludeAICoreWorlds, false);
    FillWorkingPlanetFindingList_tempList[0] = null;
    this.FillWorkingPlanetFindingList_tempList.Clear();
  }
  /// <summary>
  /// Breadth-first search from OriginPlanets into workingPlanetFindingList layers. A neighbour
  /// joins the next layer only if no layer holds it yet. Excluded planets are skipped and never
  /// expanded, so planets reachable only through them stay out. Origins are placed without any
  /// checks.
  /// </summary>
  private void FillWorkingPlanetFindingList(List<Planet> OriginPlanets, 
                                            bool ExcludeHighlyDangerousAIWorlds, 
                                            bool ExcludeAICoreWorlds, 
                                            bool ExcludeNonAccessibleFromAIWorlds) {
    this.ClearWorkingPlanetFindingList();
    int index = 0;
    // The list is empty after the clear, so this always creates the first layer.
    if (this.workingPlanetFindingList.Count < 1)
      this.workingPlanetFindingList.Add(new List<Planet>());
    this.workingPlanetFindingList[0].AddRange(OriginPlanets);
    // Ends on the first empty layer. Each planet enters at most one layer, so the search stops
    // once the reachable set runs out.
    while (this.workingPlanetFindingList[index].Count > 0) {
      List<Planet> thisRound = this.workingPlanetFindingList[index];
      // The next layer is created before it is filled, which always leaves an empty final layer.
      if ( this.workingPlanetFindingList.Count <= index + 1 )
        this.workingPlanetFindingList.Add(new List<Planet>());
      List<Planet> nextRound = this.workingPlanetFindingList[index + 1];
      for ( int i = 0; i < thisRound.Count; i++ ) {
        Planet planet = thisRound[i];
        for ( int k = 0; k < planet.LinkedPlanets.Count; k++ ) {
          Planet linkedPlanet = planet.LinkedPlanets[k];
          // Off-road planets are never entered; on-road ones are.
          if ( linkedPlanet.IsOffroad ) continue; //but onroad can be found
          bool found = false;
          // The seen test scans every layer, so each step costs time in proportion to the planets
          // found so far.
          for ( int j = 0; j < this.workingPlanetFindingList.Count; j++ ) {
            if ( this.workingPlanetFindingList[j].Contains(linkedPlanet) ) {
              found = true;
              break;
            }
          }
          if ( !found ) {
            // With either exclusion flag, AI-controlled planets that hold an AI home command
            // station or are flagged as core are dropped.
            if ( ExcludeAICoreWorlds || ExcludeHighlyDangerousAIWorlds ) {
              if ( linkedPlanet.ControllingPlayer >= 0 &&
                   Game.Instance.players[linkedPlanet.ControllingPlayer].Type == PlayerType.AI &&
                 ( ( linkedPlanet.OrbitalCommandStation != null &&
                     linkedPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation
                   ) ||
                   linkedPlanet.IsCoreAIPlanet ) ) {
                continue;
              }
              // With the danger flag only, planets whose original AI tech level is 4 or more are
              // dropped too.
              if ( ExcludeHighlyDangerousAIWorlds &&
                   linkedPlanet.AIOriginalTechLevel >= 4 ) //Tech level 4 planets also exclude all planets you'd have to go through them to get to
                continue;
            }
            // When reachability is required, planets missing from ThreatFleetLogic's set of planet
            // IDs reachable from an AI homeworld are dropped.
            if ( ExcludeNonAccessibleFromAIWorlds && !ThreatFleetLogic.Instance.PlanetIDsThatCanBeReachedFromAnAIHW.Contains(linkedPlanet.PlanetNumber) ) continue;

            nextRound.Add(linkedPlanet);
          }
        }
      }
      index++;
    }
  }

  /// <summary>
  /// Stores in every planet's WorkingInt its hop count from the nearest origin. Planets that can't
  /// be reached without crossing off-road planets keep 999. It also rebuilds
  /// workingPlanetFindingList as unfiltered layers. 999 doubles as the not-visited mark, so only
  /// the first planet to reach a neighbour adds it.
  /// </summary>
  public void SetWorkingDistanceForAllPlanetsFromOriginList(List<Planet> OriginPlanets) {
    ClearWorkingPlanetFindingList();
    int index = 0;
    if (workingPlanetFindingList.Count < 1)
      workingPlanetFindingList.Add(new List<Planet>());
    workingPlanetFindingList[0].AddRange(OriginPlanets);


    // Reset first; otherwise values left by an earlier search would look visited.
    for (int j = 0; j < Game.Instance.planets.Count; j++)
      Game.Instance.planets[j].WorkingInt = 999;
    

    while (this.workingPlanetFindingList[index].Count > 0) {
      List<Planet> thisRound = workingPlanetFindingList[index];
      if (workingPlanetFindingList.Count <= index + 1)
        workingPlanetFindingList.Add(new List<Planet>());
      List<Planet> nextRound = this.workingPlanetFindingList[index + 1];
      for (int i = 0; i < thisRound.Count; i++) {
        Planet planet = thisRound[i];
        // Origins get 0 here, when their layer is processed.
        planet.WorkingInt = index;
          
        for (int k = 0; k < planet.LinkedPlanets.Count; k++) {
          Planet linkedPlanet = planet.LinkedPlanets[k];
          if ( linkedPlanet.IsOffroad ) continue; //but onroad can be found
          if (linkedPlanet.WorkingInt == 999) {
            //its default value means that if we set it, we're the first
            nextRound.Add(linkedPlanet);
            // Set at discovery so a later neighbour in the same round sees the planet as taken.
            linkedPlanet.WorkingInt = index + 1;
          }
        }
      }
      index++;
    }
  }

  /// <summary>
  /// Nulls and clears each layer, then removes the layers themselves, so the next fill starts from
  /// zero layers with new lists.
  /// </summary>
  private void ClearWorkingPlanetFindingList() {
    for (int i = 0; i < workingPlanetFindingList.Count; i++) {
      if ( workingPlanetFindingList[i] != null ) {
        for (int j = 0; j < workingPlanetFindingList[i].Count; j++)
          workingPlanetFindingList[i][j] = null;
        workingPlanetFindingList[i].Clear();
      }
    }
    workingPlanetFindingList.Clear();
  }

  /// <summary>
  /// Includes unowned planets (ControllingPlayer below 0) as well as those held by non-AI players.
  /// </summary>
  private void FillWorkingHumanTerritoryPlanetList() {
    ClearWorkingHumanTerritoryPlanetList();
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet planet = Game.Instance.planets[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      if ( planet.ControllingPlayer >= 0 &&
           Game.Instance.players[planet.ControllingPlayer].Type == PlayerType.AI ) {
        continue;
      }
      workingHumanTerritoryPlanetList.Add(planet);
    }
  }
  private void ClearWorkingHumanTerritoryPlanetList() {
    for (int i = 0; i < workingHumanTerritoryPlanetList.Count; i++) {
      workingHumanTerritoryPlanetList[i] = null;
    }
    this.workingHumanTerritoryPlanetList.Clear();
  }

  /// <summary>
  /// Checks only the station type, not which player owns the station.
  /// </summary>
  private void FillWorkingHumanHomeworldsPlanetList() {
    ClearWorkingHumanHomeworldsPlanetList();
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet planet = Game.Instance.planets[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      if ( planet.OrbitalCommandStation == null || 
           planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome ) {
        continue;
      }
      workingHumanHomeworldsPlanetList.Add(planet);
    }
  }
  private void ClearWorkingHumanHomeworldsPlanetList() {
    for (int i = 0; i < workingHumanHomeworldsPlanetList.Count; i++)
    {
      workingHumanHomeworldsPlanetList[i] = null;
    }
    this.workingHumanHomeworldsPlanetList.Clear();
  }

  /// <summary>
  /// Returns the planets reachable from OriginPlanet in breadth-first order, so hop distance never
  /// decreases along the list, with the origin first. Linked obstacle and off-road planets are
  /// listed, but their links aren't followed. The result is the shared backing list, which the next
  /// call replaces.
  /// </summary>
  public List<Planet> GetListOfPlanetsSortedByDistanceFromPlanet(Planet OriginPlanet) {
    List<Planet> sortedList = GetListOfPlanetsSortedByDistanceFromPlanet_tempList;
    sortedList.Clear();
    sortedList.Add(OriginPlanet);
    for (int i = 0; i < sortedList.Count; i++) {
      Planet planet = sortedList[i];
      if ( planet.IsObstacle || planet.IsOffroad ) continue;
      for (int k = 0; k < planet.LinkedPlanets.Count; k++) {
        Planet linkedPlanet = planet.LinkedPlanets[k];
        // Contains scans the whole list, so each addition costs time in proportion to the list's
        // length.
        if ( !sortedList.Contains(linkedPlanet) )
          sortedList.Add(linkedPlanet);
      }
    }
    return sortedList;
  }
  #endregion Round 1


  #region Round 2: Let's create some Battlegroups to send at them!

  /// <summary>
  /// Scales the budget by TotalSpecialDifficultyModifier unless that was already applied. It picks
  /// spawn planets, has the shared armada split the points into battle groups and deploys them
  /// against Targets. Spawn planets come from AddGalacticControlShipAtThisPlanet first, then
  /// ForceOrigin, then the planets found near the first target. An empty Targets list does nothing.
  /// </summary>
  public void SendEventAttack(List<ForegroundObject> Targets, int ArmadaPoints, bool HaveAlreadyFactoredInDifficulty, Planet ForceOrigin, ArmadaCoordinationType CoordinationType, EventAttackCompositionType CompositionType, MersenneTwister RandomToUse, Planet AddGalacticControlShipAtThisPlanet = null) {
    if (Targets.Count <= 0) return;
    if (!HaveAlreadyFactoredInDifficulty)
      ArmadaPoints = (ArmadaPoints * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;
    // Attacks are always built and sent for player 8.
    Player player = Game.Instance.players[8];
    int minimumBattleGroupCount = 1;
    // A Normal composition without a control ship asks for one group per target plus one, so 3
    // targets give 4.
    if ( CompositionType == EventAttackCompositionType.Normal && AddGalacticControlShipAtThisPlanet == null ) minimumBattleGroupCount += Targets.Count;
    int maximumTotalShipsPerBattleGroup = 1;
    if (minimumBattleGroupCount > 1) maximumTotalShipsPerBattleGroup = 2;
    if ( AddGalacticControlShipAtThisPlanet != null ) {
      this.workingEligibleChaseSpawnPlanetList.Clear();
      this.workingEligibleChaseSpawnPlanetList.Add(AddGalacticControlShipAtThisPlanet);
    } else if (ForceOrigin != null) {
      this.workingEligibleChaseSpawnPlanetList.Clear();
      this.workingEligibleChaseSpawnPlanetList.Add(ForceOrigin);
    } else
      FillWorkingEligibleChaseSpawnPlanetList(Targets[0].CurrentPlanet, minimumBattleGroupCount);

    this.workingArmada.Populate(player.Number,
                          ArmadaPoints,
                          maximumTotalShipsPerBattleGroup,
                          minimumBattleGroupCount,
                          1000,
                          CompositionType);
    this.workingArmada.Deploy(this.workingEligibleChaseSpawnPlanetList,
                              Targets,
                              player.Number,
                              CoordinationType,
                              AddGalacticControlShipAtThisPlanet != null);
    // Runs even when Deploy spawned nothing, for example when no spawn planet qualified.
    AIPlotLogic_AdvancedHybrids.Instance.CallForGlobalMobilizationOfDefendersIfEnabled();
  }

  

  /// <summary>
  /// Always applies the difficulty modifier. It builds one group with every point on the biggest
  /// possible lead ship and spawns it at Planet with no target.
  /// </summary>
  public void SendEventDefense(Planet Planet,
                               int ArmadaPoints,
                               MersenneTwister RandomToUse) {
    ArmadaPoints = (ArmadaPoints * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;
    Player player = Game.Instance.players[8];
    int minimumBattleGroupCount = 1;
    int maximumTotalShipsPerBattleGroup = 1;
    
    this.workingArmada.Populate(player.Number,
                          ArmadaPoints,
                          maximumTotalShipsPerBattleGroup,
                          minimumBattleGroupCount,
                          1000,
                          EventAttackCompositionType.BiggestLeadShipPhysicallyPossible);
    this.workingArmada.DeployAsDefenseForce(Planet, player.Number);
    AIPlotLogic_AdvancedHybrids.Instance.CallForGlobalMobilizationOfDefendersIfEnabled();
  }

  /// <summary>
  /// Builds the armada as for an attack but doesn't deploy it; instead it sums the amounts per ship
  /// type across all groups. No difficulty scaling is applied. The returned lookup is a static
  /// shared instance, cleared at the start of the next call.
  /// </summary>
  public ZenmevelSparseLookup<ForegroundObjectType, int> GetQuasiExoArmadaContents(int MaximumShipCount, int ArmadaPoints, EventAttackCompositionType CompositionType, MersenneTwister RandomToUse) {
    working_QuasiArmadaContents.Clear();
    Player player = Game.Instance.players[8];
    this.workingArmada.Populate(player.Number,
                          ArmadaPoints,
                          1,
                          1,
                          MaximumShipCount,
                          CompositionType);
    for ( int i = 0; i < workingArmada.BattleGroups.Count; i++ ) {
      EventAttackBattleGroup battleGroup = workingArmada.BattleGroups[i];
      for ( int j = 0; j < battleGroup.LineItems.Count; j++ ) {
        EventAttackBattleGroupLineItem lineItem = battleGroup.LineItems[j];
        if ( !working_QuasiArmadaContents.GetHasKey(lineItem.FGType) )
          working_QuasiArmadaContents.AddPair(lineItem.FGType, lineItem.Amount);
        else working_QuasiArmadaContents.SetItemForKey(lineItem.FGType, working_QuasiArmadaContents.GetItemForKey(lineItem.FGType) + lineItem.Amount);
      }
    }
    return working_QuasiArmadaContents;
  }

  #region Armada Management
  /// <summary>
  /// Built lazily on the first call and indexed by ConvertTierAndSubTierToIndex.
  /// </summary>
  private static int[] internalReferenceCostByTier = null;
  /// <summary>
  /// Point cost of one ship of a tier and subtier. Within a tier, medium costs 1.5 times and heavy
  /// 2 times light. From Cutter on, each tier's light costs four times the tier below. Example:
  /// Cutter Medium is 6, or 24 under Low unit caps.
  /// </summary>
  public static int GetReferenceCostForTier(EventAttackTier Tier, EventAttackSubTier SubTier) {
    if (internalReferenceCostByTier == null) {
      internalReferenceCostByTier = new int[(int)EventAttackTier.Length * (int)EventAttackSubTier.Length];
      //Note: These mushy numbers need to be affected by any game settings that set performance baselines at every 20-25 ships, or the AIs will suicide-fleet.
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Light, 1);
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Medium, 2);
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Heavy, 3);

      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Light, 4);
      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Medium, 6);
      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Heavy, 8);
      //2^4=16, with a 2x modifier "per tier" of escorts seems to be about right.
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Light, 16);
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Medium, 24);
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Heavy, 32);

      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Light, 64);
      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Medium, 96);
      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Heavy, 128);

      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Light, 256);
      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Medium, 384);
      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Heavy, 512);

      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Light, 1024);
      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Medium, 1536);
      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Heavy, 2048);

      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Light, 4096);
      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Medium, 6144);
      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Heavy, 8192);

      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Light, 16384);
      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Medium, 24576);
      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Heavy, 32768);

      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Light, 65536);
      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Medium, 98304);
      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Heavy, 131702);

      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Light, 262144);
      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Medium, 393216);
      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Heavy, 524288);

    }
    int index = internalReferenceCostByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)];
    // Only tiers up to Corvette are scaled. Their cost doubles once per unit-cap step below High:
    // Normal ×2, Low ×4, UltraLow ×8. Any other scale type leaves it unchanged.
    if ( (int)Tier <= (int)EventAttackTier.Corvette ) {
      //escorts should be adjusted relatively to simulate a cost in points similar to what it would be with higher-cap settings
      switch ( Game.Instance.Options.UnitCapScale.Type ) {
        case UnitCapScaleType.High: break;
        case UnitCapScaleType.Normal: //one step LOWER than default 
          index <<= 1;
          break;
        case UnitCapScaleType.Low: //two steps LOWER than default
          index <<= 2;
          break;
        case UnitCapScaleType.UltraLow: //three steps LOWER than default
          index <<= 3;
          break;
      }
    }
    return index;
  }
  private static void SetReferenceCost(EventAttackTier Tier, EventAttackSubTier SubTier, int ReferenceCost) {
    internalReferenceCostByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)] = ReferenceCost;
  }
  /// <summary>
  /// Flattens a pair into one array index: tier times the number of subtiers, plus the subtier.
  /// </summary>
  private static int ConvertTierAndSubTierToIndex(EventAttackTier Tier, EventAttackSubTier SubTier) {
    return ((int)Tier * (int)EventAttackSubTier.Length) + (int)SubTier;
  }

  /// <summary>
  /// The battle groups of one attack. Groups are kept between calls and cleared in place, so their
  /// objects are reused.
  /// </summary>
  private class EventAttackArmada {
    public readonly List<EventAttackBattleGroup> BattleGroups = new List<EventAttackBattleGroup>();
    /// <summary>
    /// Points per group above which Populate adds another group, up to its maximum.
    /// </summary>
    private const int PreferBattleGroupsBelowThisPointTotal = 10000;
    public int Debug_LastDeployedShipCount = 0;
    /// <summary>
    /// Sums every line item's amount; cleared items count as 0.
    /// </summary>
    public int Debug_ShipCount {
      get {
        int total = 0;
        for (int i = 0; i < BattleGroups.Count; i++) {
          for ( int k = 0; k < BattleGroups[i].LineItems.Count; k++ )
            total += BattleGroups[i].LineItems[k].Amount;
        }
        return total;
      }
    }

    /// <summary>
    /// Starts at MinimumBattleGroupCount groups and adds one while each share would exceed 10000
    /// and the maximum isn't reached. Each group then gets an equal integer share, and the
    /// remainder is dropped. Example: 35000 points with a range of 1 to 5 gives shares of 35000,
    /// 17500 and 11666, then stops at 4 groups of 8750. Unused groups stay cleared with HasShips
    /// false, so Deploy skips them.
    /// </summary>
    public void Populate(int ForPlayerNumber, int TotalPoints, int MinimumBattleGroupCount, int MaximumBattleGroupCount, int MaximumTotalShipsPerBattleGroup, EventAttackCompositionType CompositionType) {
      Clear();
      int counter = MinimumBattleGroupCount;
      while (counter < MaximumBattleGroupCount
          && (TotalPoints / counter) > PreferBattleGroupsBelowThisPointTotal)
        counter++;
      int pointsForEach = TotalPoints / counter;
      if (counter > 0 && pointsForEach > 0) {
        // The static per-tier type lists must be filled before any group populates, and they are
        // emptied right after.
        EventAttackBattleGroup.FillPossibleTypesByTierList(ForPlayerNumber);
        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
          Configuration.WriteToInfoFile("LogicLog_EventAttackPopulation.txt", "Populating EventAttackArmada, " + TotalPoints + " total points; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond));
        }
        for (int i = 0; i < counter; i++) {
          if (BattleGroups.Count <= i)
            BattleGroups.Add(new EventAttackBattleGroup());
          BattleGroups[i].Populate(pointsForEach, CompositionType);
        }
        EventAttackBattleGroup.ClearPossibleTypesByTierList();
      }
    }

    /// <summary>
    /// A single group takes the preset contents; all other groups stay cleared.
    /// </summary>
    public void Populate(int ForPlayerNumber, ZenmevelSparseLookup<ForegroundObjectType, int> Contents) {
      Clear();
      if ( BattleGroups.Count <= 0 ) BattleGroups.Add(new EventAttackBattleGroup());

      BattleGroups[0].Populate(Contents);
    }

    /// <summary>
    /// Sends each group with ships at a target chosen round-robin, from a random eligible spawn
    /// planet. Example: 4 groups and 3 targets go to targets 0, 1, 2, 0. It returns at once when
    /// there are no spawn planets or no targets. The SpawnEventAttack command is issued only when
    /// IsGameHostNonSim is true.
    /// </summary>
    public void Deploy(List<Planet> EligibleSpawnPlanets, List<ForegroundObject> Targets, int PlayerNumber, ArmadaCoordinationType ArmadaCoordinationType, bool AddGalacticControlShip) {
      if (EligibleSpawnPlanets.Count <= 0 ||
          Targets.Count <= 0) {
        return;
      }
      int index = 0;
      int deployedShipCount = 0;
      EventAttackBattleGroup battleGroup;
      for (int i = 0; i < BattleGroups.Count; i++) {
        battleGroup = BattleGroups[i];
        if (!battleGroup.HasShips)
          continue;
        
        // The index advances even when the target is null, so a null target still uses up a group.
        ForegroundObject target = Targets[index];
        bool isFirstTarget = index == 0;
        index++;
        if (index >= Targets.Count) index = 0;

        if (target == null) continue;
        // Draws from the game's GameRandomSim, not from a caller's generator.
        Planet selectedSpawnPlanet = EligibleSpawnPlanets[Game.Instance.GameRandomSim.Next(0, EligibleSpawnPlanets.Count)];
        ZenmevelPoint useSpawnPoint;
        // The spawn point is the command station's centre when the control ship is added there.
        // Otherwise it is a random wave warp gate, or failing that a random point with each
        // coordinate drawn between 40000 and 60000.
        if ( AddGalacticControlShip && selectedSpawnPlanet.OrbitalCommandStation != null ) {
          //To be placed at the commandstation's position exactly.
          useSpawnPoint = selectedSpawnPlanet.OrbitalCommandStation.LocationCenter;
        } else if (selectedSpawnPlanet.FgWarpGatesWave.Count > 0)
          useSpawnPoint = selectedSpawnPlanet.FgWarpGatesWave[Game.Instance.GameRandomSim.Next(0, selectedSpawnPlanet.FgWarpGatesWave.Count)].LocationCenter;
        else
          useSpawnPoint = ZenmevelPoint.Create(Game.Instance.GameRandomSim.Next(40000, 60000), Game.Instance.GameRandomSim.Next(40000, 60000));

        StringBuilder Contents = new StringBuilder();
        bool appendComma = true;
        // The control ship goes first as one ship. Clearing the flag then puts a "$" separator
        // before every line item.
        if ( AddGalacticControlShip ) {
          Contents.Append((int)ForegroundObjectType.AIGalacticControlShip);
          Contents.Append(",");
          Contents.Append(1);
          deployedShipCount++;
          appendComma = false;
        }
        for (int j = 0; j < battleGroup.LineItems.Count; j++) {
          EventAttackBattleGroupLineItem lineItem = battleGroup.LineItems[j];
          // Cleared or empty line items are left out of the string.
          if ( lineItem.Amount <= 0 ) continue;
          if ( lineItem.FGType == ForegroundObjectType.None ) continue;
          if ( appendComma ) appendComma = false; else Contents.Append("$");
          Contents.Append((int)lineItem.FGType);
          Contents.Append(",");
          Contents.Append(lineItem.Amount);
          deployedShipCount += lineItem.Amount;
        }
        Debug_LastDeployedShipCount = deployedShipCount;
        //Contents sent to the network look like {int fgType},{int Amount}${int fgType},{int Amount}$...$etc.

        if (deployedShipCount > 0) {
          ForegroundObjectType overrideLeaderType = ForegroundObjectType.None;
          if ( AddGalacticControlShip ) overrideLeaderType = ForegroundObjectType.AIGalacticControlShip;
          else {
            // NoCoordination sends no leader. CoordinateAgainstAllButFirstTarget sends the group's
            // leader type except for groups aimed at the first target. CoordinateAgainstAllTargets
            // always sends it, and a control ship always leads its group.
            switch ( ArmadaCoordinationType ) {
              case ArmadaCoordinationType.NoCoordination:
                overrideLeaderType = ForegroundObjectType.None;
                break;
              case ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget:
                overrideLeaderType = isFirstTarget ? ForegroundObjectType.None : battleGroup.LeaderFGType;
                break;
              case ArmadaCoordinationType.CoordinateAgainstAllTargets:
                overrideLeaderType = battleGroup.LeaderFGType;
                break;
            }
          }
          if (Game.Instance.IsGameHostNonSim) {
            //Actually create the battle group as a game command, for combat sync reasons
            GameCommand GC = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
            // Arguments in order: negated ship count, player, spawn planet, spawn X and Y, target
            // object number, contents string, leader type as an int.
            GC.Fill(new object[] { -deployedShipCount,
                                   PlayerNumber,
                                   selectedSpawnPlanet.PlanetNumber, 
                                   useSpawnPoint.X, 
                                   useSpawnPoint.Y,
                                   target.FGObjectNumber, 
                                   Contents.ToString(),
                                   (int)overrideLeaderType});
            Game.Instance.RequestGameCommand(GC);
          } 
        }
      }
    }

    /// <summary>
    /// Builds the contents as Deploy does, but every group spawns at Planet with no target (object
    /// number -1) and always with its leader type. Without a wave warp gate, each coordinate is
    /// drawn between 10000 and 20000.
    /// </summary>
    public void DeployAsDefenseForce(Planet Planet, int PlayerNumber) {
      int deployedShipCount = 0;
      EventAttackBattleGroup battleGroup;
      for (int i = 0; i < BattleGroups.Count; i++) {
        battleGroup = BattleGroups[i];
        if (!battleGroup.HasShips)
          continue;

        Planet selectedSpawnPlanet = Planet;
        ZenmevelPoint useSpawnPoint;
        if (selectedSpawnPlanet.FgWarpGatesWave.Count > 0)
          useSpawnPoint = selectedSpawnPlanet.FgWarpGatesWave[Game.Instance.GameRandomSim.Next(0, selectedSpawnPlanet.FgWarpGatesWave.Count)].LocationCenter;
        else
          useSpawnPoint = ZenmevelPoint.Create(Game.Instance.GameRandomSim.Next(10000, 20000), Game.Instance.GameRandomSim.Next(10000, 20000));

        StringBuilder Contents = new StringBuilder();
        bool appendComma = true;
        for (int j = 0; j < battleGroup.LineItems.Count; j++) {
          EventAttackBattleGroupLineItem lineItem = battleGroup.LineItems[j];
          if ( lineItem.Amount <= 0 ) continue;
          if ( lineItem.FGType == ForegroundObjectType.None ) continue;
          if ( appendComma ) appendComma = false; else Contents.Append("$");
          Contents.Append((int)lineItem.FGType);
          Contents.Append(",");
          Contents.Append(lineItem.Amount);
          deployedShipCount += lineItem.Amount;
        }
        Debug_LastDeployedShipCount = deployedShipCount;
        //Contents sent to the network look like {int fgType},{int Amount}${int fgType},{int Amount}$...$etc.

        if (deployedShipCount > 0) {
          ForegroundObjectType overrideLeaderType = battleGroup.LeaderFGType;
          if (Game.Instance.IsGameHostNonSim) {
            //Actually create the battle group as a game command, for combat sync reasons
            GameCommand GC = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
            GC.Fill(new object[] { -deployedShipCount,
                                   PlayerNumber,
                                   selectedSpawnPlanet.PlanetNumber, 
                                   useSpawnPoint.X, 
                                   useSpawnPoint.Y,                                   
                                   -1, 
                                   Contents.ToString(),
                                   (int)overrideLeaderType});
            Game.Instance.RequestGameCommand(GC);
          } 
        }
      }
    }

    /// <summary>
    /// Resets each group's line items and HasShips in place. LeaderFGType is reset by the Populate
    /// overloads instead.
    /// </summary>
    public void Clear() {
      for (int i = 0; i < BattleGroups.Count; i++)
        BattleGroups[i].Clear();
    }
  }

  

  /// <summary>
  /// Turns a point budget into ship line items. It first books points per tier-subtier slot, then
  /// buys random types within each slot.
  /// </summary>
  private class EventAttackBattleGroup {
    #region Possible Types (per tier)

    /// <summary>
    /// Per slot, the unit types the player may field. The lists hold data only between
    /// FillPossibleTypesByTierList and ClearPossibleTypesByTierList, which the armada's Populate
    /// calls around its groups.
    /// </summary>
    private static readonly List<ForegroundUnitType>[] donotdirectly_possibleTypesByTier =
        new List<ForegroundUnitType>[(int)EventAttackTier.Length * (int)EventAttackSubTier.Length];
    private static void AddPossibleType(ForegroundUnitType UnitType) {
      donotdirectly_possibleTypesByTier[EventAttackLogic.ConvertTierAndSubTierToIndex(UnitType.Immutable.EventAttackTier, UnitType.Immutable.EventAttackSubTier)].Add(UnitType);
    }
    private static List<ForegroundUnitType> GetPossibleTypes(EventAttackTier Tier, EventAttackSubTier SubTier) {
      return donotdirectly_possibleTypesByTier[EventAttackLogic.ConvertTierAndSubTierToIndex(Tier, SubTier)];
    }
    /// <summary>
    /// Clears the lists, then adds each of the player's unit types that passes every filter. A type
    /// must have its expansion enabled, be an allowed bonus type, have both tiers set, be eligible
    /// for exos and not be disabled. If the player slot is null, the lists stay empty.
    /// </summary>
    public static void FillPossibleTypesByTierList(int PlayerNumber) {
      ClearPossibleTypesByTierList();
      Player DBPlayer = Game.Instance.players[PlayerNumber];
      if ( DBPlayer == null ) return;
      ForegroundUnitType[] DBUnitTypes = DBPlayer.UnitTypes;
      
      // Enum order matters: types ordered before SpireCivilianLeaderOutpost are never considered.
      for ( ForegroundObjectType fgot = ForegroundObjectType.SpireCivilianLeaderOutpost; fgot < ForegroundObjectType.Length; fgot++ ) {
        if ( DBUnitTypes[(int)fgot] == null ) continue;
        ForegroundUnitType unitType = DBUnitTypes[(int)fgot];
        // Expansion.Length and Expansion.None both mean the type needs no expansion check.
        if ( unitType.Immutable.AssociatedExpansion != Expansion.Length && 
             unitType.Immutable.AssociatedExpansion != Expansion.None && 
             !Game.Instance.Options.EnabledExpansions[(int)unitType.Immutable.AssociatedExpansion] ) continue; //Don't add
        if ( Configuration.ArrayContains<ShipType>(DatabaseContent.AllBonusShipTypes, unitType.Immutable.ShipType) &&
             !DBPlayer.GetCanUseBonusType(unitType.Immutable.ShipType) ) {
          continue; //don't add them as options
        }
        if ( unitType.Immutable.EventAttackTier == EventAttackTier.None || 
             unitType.Immutable.EventAttackSubTier == EventAttackSubTier.None    ) continue;
        if ( unitType.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier ) continue;
        if ( DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason(false, unitType.Immutable.Type) ) continue;
        
        //We also have to make sure to exclude the ones this Player type says will not be part of a wave composition
        if ( (int)unitType.Immutable.EventAttackTier < (int)EventAttackTier.Planetoid ) {
          if ( DBPlayer.AITypeData.UsesOnlyGuardians &&
              unitType.Immutable.ShipType != ShipType.Guardian &&
              !(unitType.Immutable.IsStarship && DBPlayer.AITypeData.UsesOnlyStarships) ) {
            continue; //then forbid all NON-guardians
          }
          if ( DBPlayer.AITypeData.UsesOnlyStarships &&
              !unitType.Immutable.IsStarship &&
              !(unitType.Immutable.ShipType == ShipType.Guardian && DBPlayer.AITypeData.UsesOnlyGuardians) ) {
            continue; //then forbid all NON-Starships
          }
        }

        //Then add the ones we now know are OK
        AddPossibleType(unitType);
      }

    }
    /// <summary>
    /// Also creates any slot list that is still null, so it must run before the first
    /// GetPossibleTypes. FillPossibleTypesByTierList calls it first.
    /// </summary>
    public static void ClearPossibleTypesByTierList() {
      List<ForegroundUnitType> list;
      for (int i = 0; i < donotdirectly_possibleTypesByTier.Length; i++) {
        list = donotdirectly_possibleTypesByTier[i];
        if ( list != null ) {
          for ( int k = 0; k < list.Count; k++ ) {
            list[k] = null;
          }
          list.Clear();
        } else {
          donotdirectly_possibleTypesByTier[i] = new List<ForegroundUnitType>();
        }
      }
    }

    /// <summary>
    /// Uniform pick. The point-booking steps only give points to slots whose list has types, so
    /// Populate doesn't ask an empty slot.
    /// </summary>
    private ForegroundUnitType GetRandomTypeForTier(EventAttackTier Tier, EventAttackSubTier SubTier, int MaxPointsToSpend, MersenneTwister Random) {
      List<ForegroundUnitType> possibleList = GetPossibleTypes(Tier, SubTier);
      return possibleList[Random.Next(0, possibleList.Count)];
    }
    #endregion
    #region Points (per tier)
    /// <summary>
    /// Points booked for each slot of the group being populated; zeroed at the start of each
    /// FillPointsByTier.
    /// </summary>
    private static readonly int[] doNotDirectly_PointsByTier = new int[(int)EventAttackTier.Length * (int)EventAttackSubTier.Length];
    private static void AddPointsForTier(EventAttackTier Tier, EventAttackSubTier SubTier, int PointsToAdd) {
      doNotDirectly_PointsByTier[EventAttackLogic.ConvertTierAndSubTierToIndex(Tier, SubTier)] += PointsToAdd;
    }
    private static int GetPointsForTier(EventAttackTier Tier, EventAttackSubTier SubTier) {
      return doNotDirectly_PointsByTier[EventAttackLogic.ConvertTierAndSubTierToIndex(Tier, SubTier)];
    }

    /// <summary>
    /// Splits the budget between one lead ship, escorts (Frigate and up) and pickets (Drone to
    /// Corvette), passing each role's unspent points on to the next. Example with 9000: Normal
    /// gives 3000 to each role, and LeadShipHeavy gives 6000, 1500 and 1500. NoPicketForce gives
    /// 4500, 4500 and none. BiggestLeadShipPhysicallyPossible puts all 9000 on the lead ship.
    /// </summary>
    private static void FillPointsByTier(int BudgetForBattleGroup,  EventAttackCompositionType CompositionType) {
      for (int i = 0; i < doNotDirectly_PointsByTier.Length; i++)
        doNotDirectly_PointsByTier[i] = 0;

      //First, we figure out a sizing of our forces to use for each role...
      //Now - the first thing that needs to happen is that we determine the cluster that will be allocated per role
      //We can break the cost down into 3 "clusters", one for each "role"
      
      int CommandShipRoleCost = BudgetForBattleGroup / 3;
      // Double and half of a third, used only by LeadShipHeavy.
      int PicketRoleCost = CommandShipRoleCost << 1;
      int EscortRoleCost = CommandShipRoleCost >> 1;

      //HOWEVER, if someone is choosing to focus on one thing, then the other two are going to have their entitlement rolled into that one
      int halfCost = BudgetForBattleGroup >> 1;

      int CommandShipCost;
      int EscortCost;
      int PicketCost;
      bool useExtremelyBigLeadShip = false;
      switch (CompositionType) {
        case EventAttackCompositionType.LeadShipHeavy:
          CommandShipCost = PicketRoleCost;
          EscortCost = EscortRoleCost;
          PicketCost = EscortRoleCost;
          break;
        case EventAttackCompositionType.BiggestLeadShipPhysicallyPossible:
          CommandShipCost = BudgetForBattleGroup;
          EscortCost = 0;
          PicketCost = 0;
          useExtremelyBigLeadShip = true;
          break;
        case EventAttackCompositionType.NoPicketForce:
          CommandShipCost = halfCost;
          EscortCost = halfCost;
          PicketCost = 0;
          break;
        case EventAttackCompositionType.Normal:
        default:
          CommandShipCost = CommandShipRoleCost;
          EscortCost = CommandShipRoleCost;
          PicketCost = CommandShipRoleCost;
          break;
      }

      //Then the remainder of stuff for each role...
      int initialCost = FillPointsByTierForCommandShip(CommandShipCost);
      int extraCost = 0;
      // For the biggest lead ship, half of the lead ship's leftover skips the escorts and goes to
      // the pickets. Example: 9000 with Battleship Heavy (8192) as the largest affordable slot
      // leaves 808. Escorts get 404, and pickets get the other 404 plus whatever the escorts
      // leave.
      if ( useExtremelyBigLeadShip ) {
        extraCost = initialCost >> 1; //i.e., + 50%
        initialCost -= extraCost;
      }
      initialCost = FillPointsByTierForEscorts(EscortCost + initialCost);
      // NoPicketForce skips the picket step; its picket share was already 0.
      if (CompositionType != EventAttackCompositionType.NoPicketForce)
        initialCost = FillPointsByTierForPickets(PicketCost + initialCost + extraCost, CompositionType);

      //Any remainder...
      int lastLeftoverCost = 0;
      // Spends what is left on escorts again, until nothing remains or a pass spends nothing.
      while (initialCost > 0 && initialCost != lastLeftoverCost) {
        lastLeftoverCost = initialCost;
        initialCost = FillPointsByTierForEscorts(initialCost);
      }
    }
    /// <summary>
    /// Only one ship will be spawned here
    /// </summary>
    private static int FillPointsByTierForCommandShip(int BudgetForCommandShip) {
      // Walks slots from Planetoid Heavy down to the lightest. It books one ship's cost in the
      // first slot that has types and costs strictly less than the budget, and returns the rest.
      // If nothing fits, the whole budget comes back. Example: 3000 picks Cruiser Heavy at 2048
      // when it has types and returns 952.
      int leftoverPointCost = BudgetForCommandShip;
      int referenceCost;

      for (EventAttackTier tier = EventAttackTier.Planetoid; tier > EventAttackTier.None; tier--) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Heavy; subTier > EventAttackSubTier.None; subTier--) {
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          referenceCost = GetReferenceCostForTier(tier, subTier);
          if ( referenceCost < leftoverPointCost ) {
            AddPointsForTier(tier, subTier, referenceCost);
            return BudgetForCommandShip - referenceCost;
          }
        }
      }
      return BudgetForCommandShip;
    }

    /// <summary>
    /// in addition to spending some of the points, the leftovers will ideally be spent on something
    /// </summary>
    private static int FillPointsByTierForEscorts(int BudgetForEscorts) {
      // Four thresholds sit at an eighth, a sixteenth, a 32nd and a 64th of the budget, and they
      // buy 3, 4, 6 and 12 ships. Each threshold goes to the first slot, from Planetoid Heavy down
      // to Frigate Light, that has types and costs below it; one slot may take several. 3/8 + 4/16
      // + 6/32 + 12/64 is exactly 1 and costs are strictly below their thresholds, so the booked
      // points stay under the budget.
      int firstTierThreshold = BudgetForEscorts >> 3;
      int firstTierMax = 3;
      bool firstTierUsed = false;
      int secondTierThreshold = BudgetForEscorts >> 4;
      int secondTierMax = 4;
      bool secondTierUsed = false;
      int thirdTierThreshold = BudgetForEscorts >> 5;
      int thirdTierMax = 6;
      bool thirdTierUsed = false;
      int fourthTierThreshold = BudgetForEscorts >> 6;
      int fourthTierMax = 12;
      bool fourthTierUsed = false;

      int leftOverPoints = 0;
      // Example with 8000 and every slot filled (thresholds 1000, 500, 250, 125): Destroyer Heavy
      // 512 takes the first (1536) and Destroyer Medium 384 the second (1536). Frigate Heavy 128
      // takes the third (768) and Frigate Medium 96 the fourth (1152). That books 4992 and returns
      // 3008.
      for (EventAttackTier tier = EventAttackTier.Planetoid; tier >= EventAttackTier.Frigate; tier--) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Heavy; subTier > EventAttackSubTier.None; subTier--) {
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          int referenceCost = GetReferenceCostForTier(tier, subTier);

          int tempLeftOverPoints = 0;
          if ( !firstTierUsed && 
               referenceCost < firstTierThreshold ) {
            tempLeftOverPoints += referenceCost * firstTierMax;
            firstTierUsed = true;
          }
          if ( !secondTierUsed && 
               referenceCost < secondTierThreshold ) {
            tempLeftOverPoints += referenceCost * secondTierMax;
            secondTierUsed = true;
          }
          if ( !thirdTierUsed &&
               referenceCost < thirdTierThreshold ) {
            tempLeftOverPoints += referenceCost * thirdTierMax;
            thirdTierUsed = true;
          }
          if ( !fourthTierUsed &&
               referenceCost < fourthTierThreshold ) {
            tempLeftOverPoints += referenceCost * fourthTierMax;
            fourthTierUsed = true;
          }

          if (tempLeftOverPoints > 0) {
            AddPointsForTier(tier, subTier, tempLeftOverPoints);
            leftOverPoints += tempLeftOverPoints;
          }
        }
      }
      return BudgetForEscorts - leftOverPoints;
    }


    /// <summary>
    /// Spreads the budget over the nine Drone-to-Corvette slots. minimumNumberPerTier caps the
    /// ships bought per slot. It starts at 32 and halves for each unit-cap step below High. It
    /// halves again for SmallPicketForce, or twice for TinyPicketForce, and never drops below 1.
    /// </summary>
    private static int FillPointsByTierForPickets(int BudgetForPickets, EventAttackCompositionType CompositionType) {
      int leftOverBudget = BudgetForPickets;

      int minimumNumberPerTier = 32;
      //Revert to standard capship counts by default, you'll want more of them
      switch ( Game.Instance.Options.UnitCapScale.Type ) {
        case UnitCapScaleType.High: break;
        case UnitCapScaleType.Normal: //one step LOWER than default
          minimumNumberPerTier >>= 1;
          break;
        case UnitCapScaleType.Low: //two steps LOWER than default
          minimumNumberPerTier >>= 2;
          break;
        case UnitCapScaleType.UltraLow: //three steps LOWER than default
          minimumNumberPerTier >>= 3;
          break;
      }
      //Adjust for the Picket force size by default
      switch (CompositionType) {
        case EventAttackCompositionType.SmallPicketForce:
          minimumNumberPerTier >>= 1;
          break;
        case EventAttackCompositionType.TinyPicketForce:
          minimumNumberPerTier >>= 2;
          break;
      }
      if (minimumNumberPerTier < 1)
        minimumNumberPerTier = 1;

      // The budget is cut into at most 9 shares, or three per capped ship when the cap is smaller:
      // a cap of 2 gives 6 shares.
      int tooManyWhyNotFewer = 9;
      if (tooManyWhyNotFewer > minimumNumberPerTier * 3)
        tooManyWhyNotFewer = minimumNumberPerTier * 3;

      int targetValuePerTypeGroup = BudgetForPickets / tooManyWhyNotFewer;
      int bagOfPoints = 0;
      for (EventAttackTier tier = EventAttackTier.Drone; tier <= EventAttackTier.Corvette; tier++) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Light; subTier < EventAttackSubTier.Length; subTier++) {
          // A slot's share is added even when the slot has no types, so it carries forward. After
          // buying, the bag holds the points spent rather than zero, and that amount is added to
          // the next slot's share.
          bagOfPoints += targetValuePerTypeGroup;
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          if (bagOfPoints > leftOverBudget) bagOfPoints = leftOverBudget;
          int referenceCost = GetReferenceCostForTier(tier, subTier);
          // Example at High scale with 900 points: each share is 100. Drone Light costs 1, so 100
          // ships are capped to 32 and 32 points are spent. Drone Medium then has 132 points, and
          // 66 ships are capped to 32, spending 64.
          int desiredTypeCount = bagOfPoints / referenceCost;
          if (desiredTypeCount > minimumNumberPerTier)
            desiredTypeCount = minimumNumberPerTier;
          bagOfPoints = desiredTypeCount * referenceCost;
          AddPointsForTier(tier, subTier, bagOfPoints);
          leftOverBudget -= bagOfPoints;
        }
      }


      return leftOverBudget;
    }
    #endregion

    /// <summary>
    /// Line items are reused after Clear. Cleared items have FGType None and Amount 0, and they
    /// always sit after the filled ones because AddShips fills from the front.
    /// </summary>
    public readonly List<EventAttackBattleGroupLineItem> LineItems = new List<EventAttackBattleGroupLineItem>();
    public bool HasShips = false;
    public ForegroundObjectType LeaderFGType = ForegroundObjectType.None;
    /// <summary>
    /// Books points per slot, then, from the smallest slot up, buys random types until each slot's
    /// points are spent. Each pass buys an eighth of the slot's starting points' worth of ships, at
    /// least one. Example: a Frigate Medium slot of 1152 at cost 96 buys 1 ship per pass over 12
    /// passes, each with a fresh random type, while a Battleship Heavy slot of 8192 buys a single
    /// ship. The last pass may take the slot below zero.
    /// </summary>
    public void Populate(int TotalPoints, EventAttackCompositionType CompositionType) {
      //Reset this, for safety AND precise composition
      LeaderFGType = ForegroundObjectType.None;

      FillPointsByTier(TotalPoints, CompositionType);
      //Now we have an extremely rough idea of how many points will be spent per tier
      //We use that to add a random ship type to our list of battle groups
      int pointsForThisTierLeft;
      int pointsForOneShip;
      ForegroundUnitType unitType;
      bool isFirst;
      for (EventAttackTier tier = EventAttackTier.Drone; tier < EventAttackTier.Length; tier++) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Light; subTier < EventAttackSubTier.Length; subTier++) {
          isFirst = true;
          pointsForThisTierLeft = GetPointsForTier(tier, subTier);
          pointsForOneShip = GetReferenceCostForTier(tier, subTier);
          if (pointsForThisTierLeft <= 0) continue;
          // Worked out once from the slot's starting points; it is a point amount, not a ship
          // count.
          int desiredMaxShipsThisTier = pointsForThisTierLeft >> 3;
          while (pointsForThisTierLeft > 0) {
            unitType = GetRandomTypeForTier(tier, subTier, pointsForThisTierLeft, Game.Instance.GameRandomSim);
            // Stops buying in this slot if the pick is null, has no tier, or isn't eligible for
            // exos.
            if (unitType == null || 
                unitType.Immutable.EventAttackTier == EventAttackTier.None ||
                unitType.Immutable.EventAttackSubTier == EventAttackSubTier.None ||
                unitType.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier) {
              break;
            }
            int subDivision = desiredMaxShipsThisTier;
            // A pass never spends more than the points still left in the slot.
            if (subDivision > pointsForThisTierLeft) subDivision = pointsForThisTierLeft; //not enough points left, deal with what you've got
            int plusOneShipsToAdd = subDivision / pointsForOneShip;
            if (plusOneShipsToAdd < 1) plusOneShipsToAdd = 1;
            AddShips(tier, subTier, unitType.Immutable.Type, plusOneShipsToAdd);

            //Set the Leader to be the first type that we come across, which will DEFINITELY be our biggest ship of the type that we add to the battle group
            if (isFirst) {
              this.LeaderFGType = unitType.Immutable.Type;
              isFirst = false;
            }
            pointsForThisTierLeft -= pointsForOneShip * plusOneShipsToAdd;
          }
        }
      }

      // Logs one row per line item with its reference cost, amount, total cost and unit strength,
      // then a summary line.
      if ( Game.Instance.GameSettings.EnableAdvancedLogging ) { 
        StringBuilder result = new StringBuilder();
        result.Append("BattleGroup of ").Append(TotalPoints).AppendLine(" Points");
        result.Append("FGType").Append("\t").Append("SubTier").Append("\t").Append("Tier").Append("\t").Append("CostEach").Append("\t").Append("Count").Append("\t").Append("TotalCost").Append("\t").Append("ReferenceOnly_StrengthEach").Append("\t").Append("ReferenceOnly_TotalStrength").AppendLine();
        EventAttackBattleGroupLineItem lineItem;
        int costForThisItem;
        int totalCost = 0;
        int totalCount = 0;
        FInt totalStrength = Mat.Zero;
        int strengthForThisItem;
        ForegroundUnitType theUnitType;
        for ( int i = 0; i < LineItems.Count; i++ ) {
          lineItem = LineItems[i];
          costForThisItem = GetReferenceCostForTier(lineItem.Tier, lineItem.SubTier);
          strengthForThisItem = lineItem.Amount * costForThisItem;
          totalCost += strengthForThisItem;
          totalCount += lineItem.Amount;
          theUnitType = DatabaseContent.UnitTypes[(int)lineItem.FGType];
          result.Append(lineItem.FGType.ToString()).Append("\t").Append(lineItem.SubTier.ToString()).Append("\t").Append(lineItem.Tier.ToString()).Append("\t").Append(costForThisItem).Append("\t").Append(lineItem.Amount).Append("\t").Append(strengthForThisItem);
          if ( theUnitType != null ) {
            result.Append("\t").Append(theUnitType.Strength.ReadableString).Append("\t").Append((theUnitType.Strength * lineItem.Amount).ReadableString);
            totalStrength += theUnitType.Strength;
          } else {
            result.Append("\tnull\tnull");
          }
          result.AppendLine();
        }
        result.Append("Battlegroup actual budget spent: ").AppendLine(totalCost + " on " + totalCount + " ships (for reference that is " + totalStrength.ReadableString + " strength).");
        Configuration.WriteToInfoFile("LogicLog_EventAttackPopulation.txt", result.ToString());
      }
    }

    /// <summary>
    /// Every preset entry is filed under Cruiser Heavy whatever its own tier, and the first key
    /// becomes the leader.
    /// </summary>
    public void Populate(ZenmevelSparseLookup<ForegroundObjectType, int> Contents) {
      LeaderFGType = ForegroundObjectType.None;
      for ( int i = 0; i < Contents.GetPairCount(); i++ ) {
        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = Contents.GetPairByIndex(i);
        AddShips(EventAttackTier.Cruiser, EventAttackSubTier.Heavy, pair.Key, pair.Value);
        if ( LeaderFGType == ForegroundObjectType.None )
          LeaderFGType = pair.Key;
      }
    }

    /// <summary>
    /// Adds to an existing item of the same type, else fills the first cleared item, else appends a
    /// new one. Cleared items sit at the end, so reaching one means the type isn't present yet.
    /// Zero or negative amounts are ignored and don't set HasShips.
    /// </summary>
    private void AddShips(EventAttackTier PowerTier, EventAttackSubTier SubTier, ForegroundObjectType Type, int Amount) {
      if (Amount <= 0) return;
      HasShips = true;

      //Add to existing line item, if possible...
      for ( int k = 0; k < LineItems.Count; k++ ) {
        if ( LineItems[k].FGType == Type ) {
          LineItems[k].Amount += Amount;
          return;
        } 
        if ( LineItems[k].FGType == ForegroundObjectType.None ) {
          LineItems[k].FGType = Type;
          LineItems[k].Tier = PowerTier;
          LineItems[k].SubTier = SubTier;
          LineItems[k].Amount = Amount;
          return;
        }
      }

      //Otherwise, create a new line item
      LineItems.Add(new EventAttackBattleGroupLineItem(PowerTier, SubTier, Type, Amount));
    }

    /// <summary>
    /// Keeps the item objects so AddShips can refill them.
    /// </summary>
    public void Clear() {
      for (int i = 0; i < LineItems.Count; i++) {
        LineItems[i].Tier = EventAttackTier.None;
        LineItems[i].SubTier = EventAttackSubTier.None;
        LineItems[i].FGType = ForegroundObjectType.None;
        LineItems[i].Amount = 0;
      }
      HasShips = false;
    }
  }

  /// <summary>
  /// One ship type and its count. Tier and SubTier feed the costs in the population log.
  /// </summary>
  private class EventAttackBattleGroupLineItem {
    public EventAttackTier Tier;
    public EventAttackSubTier SubTier;
    public ForegroundObjectType FGType;
    public int Amount;
    public EventAttackBattleGroupLineItem(EventAttackTier PowerTier, EventAttackSubTier SubTier, ForegroundObjectType FGType, int Amount) {
      this.Tier = PowerTier;
      this.SubTier = SubTier;
      this.FGType = FGType;
      this.Amount = Amount;
    }
  }

  /// <summary>
  /// The single armada shared by every send method. Each Populate clears it first, so a later call
  /// replaces the groups from an earlier one.
  /// </summary>
  private readonly EventAttackArmada workingArmada = new EventAttackArmada();

  #region Quasi-Exo Armada Contents
  //A very simple armada for always-on raid purposes
  private static ZenmevelSparseLookup<ForegroundObjectType, int> working_QuasiArmadaContents = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
  #endregion Quasi-Exo Armada Contents
  #endregion Round 2: Battlegroups
  #endregion


  #region Serialization support
  /// <summary>
  /// Appends one "type,amount" entry in the format Deploy builds, preceded by "$" when the builder
  /// already has text, and adds Amount to TotalShips.
  /// </summary>
  public static void AddEntryToCompositionStringBuilder(System.Text.StringBuilder SerializedComposition, ForegroundObjectType Type, int Amount, ref int TotalShips) {
    if (SerializedComposition.Length > 0)
      SerializedComposition.Append('$');
    SerializedComposition.Append((int)Type).Append(',').Append(Amount);
    TotalShips += Amount;
  }
  #endregion Serialization support

  /// <summary>
  /// Private, so code uses the static Instance.
  /// </summary>
  private EventAttackLogic() { }
  public static EventAttackLogic Instance = new EventAttackLogic();

  /// <summary>
  /// Overload without a specific target.
  /// </summary>
  public void TriggerQuickExo(int Budget, bool HaveAlreadyAppliedDifficulty, Planet FromPlanet = null) {
    TriggerQuickExo(Budget, HaveAlreadyAppliedDifficulty, FromPlanet, null);
  }

  /// <summary>
  /// With a Target, sends a Normal attack at it alone. Otherwise it starts from the first human
  /// home command station and rolls 0 to 9. A roll of 0 or 1 gives LeadShipHeavy, and adds
  /// important irreplaceables at 50 percent with a limit of 1 only when no station was found. A
  /// roll of 2 to 9 gives Normal, and adds important irreplaceables when there is no station or on
  /// a coin flip. Every group coordinates against all targets, and nothing is sent without a
  /// target.
  /// </summary>
  public void TriggerQuickExo(int Budget, bool HaveAlreadyAppliedDifficulty, Planet FromPlanet, ForegroundObject Target) {
    List<ForegroundObject> obList = new List<ForegroundObject>();
    EventAttackCompositionType compositionType;
    if (Target != null) {
      obList.Add(Target);
      compositionType = EventAttackCompositionType.Normal;
    } else {
      ForegroundObject commandStation = Instance.GetHumanHomeCommandStation();
      if (commandStation != null) obList.Add(commandStation);

      switch (Game.Instance.GameRandomSim.Next(0, 10)) {
        case 0:
        case 1:
          compositionType = EventAttackCompositionType.LeadShipHeavy;
          if (obList.Count <= 0) Instance.GetSomeHumanIrreplaceables(50, 1, true, obList, Game.Instance.GameRandomSim);
          break;
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        default:
          compositionType = EventAttackCompositionType.Normal;
          if (obList.Count <= 0 || Game.Instance.GameRandomSim.NextBool()) Instance.GetSomeHumanIrreplaceables(40, 2, true, obList, Game.Instance.GameRandomSim);
          break;
      }

      // Normal attacks, and any attack still without targets, also pick up normal human command
      // stations at 10 percent each.
      if (obList.Count <= 0 || compositionType == EventAttackCompositionType.Normal) Instance.GetSomeNormalHumanCommandStations(10, 2, obList, Game.Instance.GameRandomSim);
    }

    if (obList.Count > 0) {
      Instance.SendEventAttack(obList, 
                               Budget, 
                               HaveAlreadyAppliedDifficulty, 
                               FromPlanet, 
                               ArmadaCoordinationType.CoordinateAgainstAllTargets, 
                               compositionType, 
                               Game.Instance.GameRandomSim, 
                               null);
    }

  }

  #region Wave Substitutions

  private static readonly ZenmevelCharacterBuffer tempBuffer_TriggerWaveSubstitueExo = new ZenmevelCharacterBuffer();
  /// <summary>
  /// Converts an AI wave strength into an exo budget. Wave strength over the player's RailTriangle
  /// strength gives a ship count, which is multiplied by that unit's reference cost, by
  /// AITechLevel, by one plus StarshipBudgetMultiplier and by 4, with a floor of 200. Example: 1000
  /// over 10 is 100 ships; at cost 4 and tech level 3 that is 1200. A multiplier of 0.5 gives 1800,
  /// and the factor 4 gives 7200.
  /// </summary>
  public void TriggerWaveSubstitueExo(Player player, FInt WaveStrength) {
    tempBuffer_TriggerWaveSubstitueExo.Clear();
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("Starting TriggerWaveSubstitueExo at Game Time: ").Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
      tempBuffer_TriggerWaveSubstitueExo.Add(Environment.NewLine);
    }

    ForegroundUnitType referenceUnitForTriangle = player.UnitTypes[(int)ForegroundObjectType.RailTriangle];
    FInt strengthPerReferenceUnit = referenceUnitForTriangle.Strength;
    FInt theoreticalNumberOfShips = WaveStrength / strengthPerReferenceUnit;

    // The reference cost includes the unit-cap doubling when the RailTriangle's tier is Corvette
    // or lower.
    FInt exoValuePerReferenceUnit = (FInt)GetReferenceCostForTier(referenceUnitForTriangle.Immutable.EventAttackTier, referenceUnitForTriangle.Immutable.EventAttackSubTier);    
    FInt budgetForExo = theoreticalNumberOfShips * exoValuePerReferenceUnit * player.AITechLevel;

    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("WaveStrength = ").Add(WaveStrength.ReadableString).Add(Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("strengthPerReferenceUnit = ").Add(strengthPerReferenceUnit.ReadableString).Add(Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("theoreticalNumberOfShips = WaveStrength / strengthPerReferenceUnit = ").Add(theoreticalNumberOfShips.ReadableString).Add(Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("exoValuePerReferenceUnit = ").Add(exoValuePerReferenceUnit.ReadableString).Add(Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = theoreticalNumberOfShips * exoValuePerReferenceUnit * player.AITechLevel = ").Add(budgetForExo.ReadableString).Add(Environment.NewLine);
    }

    budgetForExo *= Mat.One + player.AITypeData.StarshipBudgetMultiplier;
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("player.AITypeData.StarshipBudgetMultiplier = ").Add(player.AITypeData.StarshipBudgetMultiplier.ReadableString).Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo *= 1 + player.AITypeData.StarshipBudgetMultiplier; = ").Add(budgetForExo.ReadableString).Add(System.Environment.NewLine);
    }
    budgetForExo *= 4;
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("roughRatioOfWaveStrengthToExoStrength = ").Add(4).Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = budgetForExo * roughRatioOfWaveStrengthToExoStrength = ").Add(budgetForExo.ReadableString).Add(System.Environment.NewLine);
    }
    if ( budgetForExo < 200 ) {
      budgetForExo = (FInt)200;
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = always at least 200 (otherwise exos tend to not launch properly) = ").Add(budgetForExo.ReadableString).Add(System.Environment.NewLine);
    }
    // The difficulty flag passed on is true, so TriggerQuickExo doesn't scale the budget again; no
    // origin is forced.
    TriggerQuickExo(budgetForExo.IntValue, true, null);
    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
      Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", tempBuffer_TriggerWaveSubstitueExo.ToString());
    tempBuffer_TriggerWaveSubstitueExo.Clear();
  }
  #endregion Wave Substitutions

  #region AIPlotLogic_PreComposedExo
  /// <summary>
  /// Sends a preset fleet from Origin at Target, and does nothing if either is null. The sender is
  /// the AI owning Origin's command station, else player 8. The contents form one group led by the
  /// first listed type, deployed with full coordination and no control ship.
  /// </summary>
  public void TriggerPreComposedExo(Planet Origin, ForegroundObject Target, ZenmevelSparseLookup<ForegroundObjectType, int> Contents) {
    if (Origin == null) return;
    if (Target == null) return;
    Player player;
    if ( Origin.OrbitalCommandStation != null && Origin.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
      player = Origin.OrbitalCommandStation.UnitData.Player;
    else
      player = Game.Instance.players[8];
    this.workingEligibleChaseSpawnPlanetList.Clear();
    this.workingEligibleChaseSpawnPlanetList.Add(Origin);

    workingArmada.Clear();
    workingArmada.Populate(player.Number, Contents);
    List<ForegroundObject> targets = new List<ForegroundObject>();
    targets.Add(Target);
    this.workingArmada.Deploy(this.workingEligibleChaseSpawnPlanetList,
                              targets,
                              player.Number,
                              ArmadaCoordinationType.CoordinateAgainstAllTargets,
                              false);
  }
  #endregion
#endregion Armada
}
