using System;
using System.Collections.Generic; //for making new dictionary references

public partial class Player {
  private void Helper_SpawnRoamingEnclave(MinorFactionStance MinorFactionStance, ForegroundObjectType TypeToSpawn, int PlayerNumberToSpawnUnder) {
    // Reuses a cached list to avoid allocating every call; it is cleared before and after use, so
    // nothing carries over between calls.
    List<Planet> possibleSpawnPlanets = CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets;
    possibleSpawnPlanets.Clear();
    foreach (Planet p in Game.Instance.planets) {
      if (p.IsObstacle || p.IsOffroad)
        continue;
      if (MinorFactionStance == MinorFactionStance.EnemyToAll) {
        // Enemy-to-all spawns only at planets controlled by player 8 or higher that border at
        // least one planet below 8; the break stops a planet being added once per qualifying link.
        if (p.ControllingPlayer >= 8) {
          foreach (Planet linkedP in p.LinkedPlanets) {
            if (linkedP.ControllingPlayer < 8) {
              possibleSpawnPlanets.Add(p);
              break;
            }
          }
        }
      } else if (MinorFactionStance == MinorFactionStance.AIAlly) {
        if (p.ControllingPlayer >= 8)
          possibleSpawnPlanets.Add(p);
      } else if (MinorFactionStance == MinorFactionStance.PlayerAlly) {
        if (p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
          possibleSpawnPlanets.Add(p);
      }
      //neutral has nothing to do here
    }
    if (possibleSpawnPlanets.Count > 0) {
      // One ship per 75 points of effective AI progression, plus one: progression 0 gives 1, 150
      // gives 3. Integer division, so 74 still gives 1.
      int number = 1 + this.AIProgressionLevelEffective / 75;
      // The point is rolled once, so every ship in this wave shares the same deep-space coordinate
      // 50000 to 70000 from the origin.
      ZenmevelPoint coord = Mat.GetRandomPointFromCircleCenter(Game.Instance.GameRandomSim, ZenmevelPoint.ZeroZeroInstance, 50000, 70000);
      for (int i = 0; i < number; i++) {
        Planet planet;
        // With a single candidate the list entry is taken directly, so no random number is drawn.
        if (possibleSpawnPlanets.Count == 1)
          planet = possibleSpawnPlanets[0];
        else
          planet = possibleSpawnPlanets[Game.Instance.GameRandomSim.Next(0, possibleSpawnPlanets.Count)];
        // Every machine runs the counting and the random rolls; only the host issues the command.
        // Moving a GameRandomSim call inside this check would make the simulations diverge.
        if (Game.Instance.IsGameHostNonSim) {
          GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
          command.Fill(-1, (int)TypeToSpawn, PlayerNumberToSpawnUnder, planet.PlanetNumber, coord.X, coord.Y, -97);
          Game.Instance.RequestGameCommand(command);
        }
      }
      possibleSpawnPlanets.Clear(); //as a safety

      // Reset only when something was eligible to spawn; with no candidate planets the counter
      // keeps its value.
      this.RoamingEnclaveCounter = 0; //reset to 0 here
    }
  }

  public void SpawnMarauders(Planet TargetPlanet, ref int PointsToSpend, int DesiredNumber, int DeepSpaceDistanceUsed) { //caller is responsible for checking tech availability; here we'll pick randomly
    Buy marauderCategory = this.AIBuyCategoriesBase[(int)BuyCategory.Marauders];
    if (marauderCategory.SubTypes.Count == 0) //shouldn't happen since that's in debug sites, but just for safety
      return;
    if (TargetPlanet == null) //shouldn't happen
      return;

    int number = DesiredNumber;
    // Each unit costs one point. Clamped to the points available, so asking for 5 with 3 points
    // spawns 3 and leaves 0. A zero or negative DesiredNumber spawns nothing.
    if (number > PointsToSpend)
      number = PointsToSpend;
    //we're going to spend all the points of number, so we'll just do this now
    PointsToSpend -= number;

    FInt angle = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
    ZenmevelPoint location = ZenmevelPoint.Create(0, 0);
    // Point at DeepSpaceDistanceUsed from the origin in a random whole-degree direction; all ships
    // in this call share it.
    location.Y += (DeepSpaceDistanceUsed * Mat.Sin(angle)).IntValue;
    location.X += (DeepSpaceDistanceUsed * Mat.Cos(angle)).IntValue;
    
    //here we go
    for (int i = 0; i < number; i++ ) {
      // Marauder types are picked at random per ship, which draws one extra random number per
      // ship.
      ForegroundObjectType type = marauderCategory.SubTypes[Game.Instance.GameRandomSim.Next(0,marauderCategory.SubTypes.Count)];
      if (Game.Instance.IsGameHostNonSim) {
        //Spawn the actual marauder.
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (int)type, 0, TargetPlanet.PlanetNumber, location.X, location.Y, -97);
        Game.Instance.RequestGameCommand(command);//We have to do this through the command to deal with netcode.
      }
    }
  }

  public void SpawnResistanceFighters(Planet TargetPlanet, ref int PointsToSpend, int DesiredNumber, int DeepSpaceDistanceUsed) { //caller is responsible for checking tech availability; here we'll pick randomly
    Buy resistanceCategory = this.AIBuyCategoriesBase[(int)BuyCategory.ResistanceFighters];
    if (resistanceCategory.SubTypes.Count == 0) //shouldn't happen since that's in debug sites, but just for safety
      return;
    if (TargetPlanet == null) //shouldn't happen
      return;

    int number = DesiredNumber;
    if (number > PointsToSpend)
      number = PointsToSpend;
    //we're going to spend all the points of number, so we'll just do this now
    PointsToSpend -= number;

    FInt angle = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
    ZenmevelPoint location = ZenmevelPoint.Create(0, 0);
    location.Y += (DeepSpaceDistanceUsed * Mat.Sin(angle)).IntValue;
    location.X += (DeepSpaceDistanceUsed * Mat.Cos(angle)).IntValue;
    
    //here we go
    for (int i = 0; i < number; i++ ) {
      // Resistance types cycle in list order instead: with 3 subtypes and 5 ships the order is
      // 0,1,2,0,1.
      ForegroundObjectType type = resistanceCategory.SubTypes[i % resistanceCategory.SubTypes.Count];
      if (Game.Instance.IsGameHostNonSim) {
        //Spawn the actual resistance fighter.
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (int)type, 0, TargetPlanet.PlanetNumber, location.X, location.Y, -97);
        Game.Instance.RequestGameCommand(command);//We have to do this through the command to deal with netcode.
      }
    }
  }

  public void SpawnMiningGolem(Planet TargetPlanet) {
    // The timestamp is set before any early return, so a disabled expansion or small map still
    // counts as an attempt.
    this.LastMiningGolemGameSecond = Game.Instance.GameSecond;
    if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
      return;

    // Planets that are obstacles or offroad are not counted toward map size.
    int numNotNulledPlanets = 0;
    foreach (Planet p in Game.Instance.planets) {
      if (!p.IsObstacle && !p.IsOffroad)
        ++numNotNulledPlanets;
    }
    //because in the Nth slot we only have 20 planets; now with the 4 new ones, 24.
    if (numNotNulledPlanets < 30)
      return;
    
    // Spawn radius is 26666 up to 79999; Next excludes its upper bound.
    int number = Game.Instance.GameRandomSim.Next(26666, 80000);
    FInt angle = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
    ZenmevelPoint location = ZenmevelPoint.Create(0, 0);
    location.Y += (number * Mat.Sin(angle)).IntValue;
    location.X += (number * Mat.Cos(angle)).IntValue;
    
    if (Game.Instance.IsGameHostNonSim) {
      //Spawn the actual Mining Golem.
      GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
      // The golem is issued under player 8, unlike marauders, resistance fighters and rebel
      // colonies, which use player 0.
      command.Fill(-1, (int)ForegroundObjectType.MinerGolem, 8, TargetPlanet.PlanetNumber, location.X, location.Y, -97);
      Game.Instance.RequestGameCommand(command);//We have to do this through the command to deal with netcode.
    }
  }

  public void SpawnRebelColony(Planet TargetPlanet) { 
    // As with the golem, the timestamp updates even when the map is too small to spawn.
    this.LastRebelColonyGameSecond = Game.Instance.GameSecond;
    int numNotNulledPlanets = 0;
    foreach (Planet p in Game.Instance.planets) {
      if (!p.IsObstacle && !p.IsOffroad)
        ++numNotNulledPlanets;
    }
    //because in the Nth slot we only have 20 planets; now with the 4 new ones, 24.
    if (numNotNulledPlanets < 30)
      return;
    
    // Radius 100 up to 39999, so rebel colonies appear much closer to the origin than golems.
    int number = Game.Instance.GameRandomSim.Next(100, 40000);
    FInt angle = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
    ZenmevelPoint location = ZenmevelPoint.Create(0, 0);
    location.Y += (number * Mat.Sin(angle)).IntValue;
    location.X += (number * Mat.Cos(angle)).IntValue;
    
    if (Game.Instance.IsGameHostNonSim) {
      //Spawn the actual Rebel Colony.
      GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
      command.Fill(-1, (int)ForegroundObjectType.ScionOfStabil, 0, TargetPlanet.PlanetNumber, location.X, location.Y, -97);
      Game.Instance.RequestGameCommand(command);//We have to do this through the command to deal with netcode.
    }
  }

  public void PreCompileConstructionEventData() {
    bool humanEvents = this.HasHadResourceEvent;
    // Human players without any resource event skip this; AI players always run it.
    if (!humanEvents && this.Type != PlayerType.AI)
      return;
    ForegroundObject unit;
    ForegroundObject assistant;

    for (int i = 0; i < Repairers.Count; i++) {
      unit = Repairers[i];
      unit.PerSecondMetalGathered = Mat.Zero;
    }

    for (int i = 0; i < SelfBuilders.Count; i++) {
      unit = SelfBuilders[i];
      unit.PerSecondMetalGathered = Mat.Zero;
      // Assisting lists may be null; repairers' assistants are not reset here.
      if (unit.AssistingObjects != null) {
        for (int j = 0; j < unit.AssistingObjects.Count; j++) {
          assistant = unit.AssistingObjects[j];
          assistant.PerSecondMetalGathered = Mat.Zero;
        }
      }
    }

    for (int i = 0; i < HumanBuildQueues.Count; i++) {
      unit = HumanBuildQueues[i];
      unit.PerSecondMetalGathered = Mat.Zero;
      if (unit.AssistingObjects != null) {
        for (int j = 0; j < unit.AssistingObjects.Count; j++) {
          assistant = unit.AssistingObjects[j];
          assistant.PerSecondMetalGathered = Mat.Zero;
        }
      }
    }
  }
  public void PostCompileConstructionEventData() {
    bool humanEvents = this.HasHadResourceEvent;
    if (!humanEvents && this.Type != PlayerType.AI)
      return;

    if (this.Type != PlayerType.AI) {
      // Rolls the per-event total over at most once per game second, so repeated calls within the
      // same second keep accumulating into the current total.
      if (this.LastConstructionEventGameSecond < Game.Instance.GameSecond) {
        //remember that these start at 0
        this.LastConstructionEventGameSecond = Game.Instance.GameSecond;

        //only if we are a human player
        this.LastActualMetalOutPerEvent = this.CurrentActualMetalOutPerEvent;
        this.CurrentActualMetalOutPerEvent = Mat.Zero;
      }
    }
  }
  //class end
}
