/*
 * Describes, for each AI subroutine mission type, whether the mission can be taken now, which
 * planets qualify as its target, and how highly each planet scores. Initialize builds one instance
 * per type into ListOfAll and Lookup, which are then read by the type's integer value.
 * GetIsMissionAllowedByCurrentGalaxyState reuses GetIsPlanetValidTarget to scan planets for the
 * planet-targeted types. GetPriorityValueForPlanet scores a single planet. All three methods
 * switch on the same Type field, so a new mission type needs a case in each, or it hits the
 * assertion branch.
 */
using System;
using System.Collections.Generic;

public class AISubroutineMissionTypeData {
  public static readonly List<AISubroutineMissionTypeData> ListOfAll = new List<AISubroutineMissionTypeData>();
  /// <summary>
  /// Indexed by the mission type's integer value and sized to 15 slots, matching the loop bound in
  /// Initialize, so a type whose value is 15 or more has no entry.
  /// </summary>
  public static readonly AISubroutineMissionTypeData[] Lookup = new AISubroutineMissionTypeData[15];
  private static bool HasInitialized = false;

  public AISubroutineMissionTypeData(AISubroutineMissionType Type) {
    this.Type = Type;
  }

  /// <summary>
  /// The guard makes later calls return at once, so ListOfAll never gets duplicate entries and
  /// Lookup slots are never replaced.
  /// </summary>
  public static void Initialize() {
    if ( HasInitialized ) return;
    HasInitialized = true;

    // Walks the enum upward from None by integer value, creating one instance for each value below
    // 15 and storing it both in the list and at that value's index in Lookup.
    AISubroutineMissionType ThisMissionType = AISubroutineMissionType.None;
    while ( (int)ThisMissionType < 15 ) {
      AISubroutineMissionTypeData data = new AISubroutineMissionTypeData(ThisMissionType);
      ListOfAll.Add(data);
      Lookup[(int)ThisMissionType] = data;

      ThisMissionType++;
    }
  }

  /// <summary>
  /// The Length initializer runs before the constructor body and is then overwritten, so every
  /// instance built carries the type it was created for.
  /// </summary>
  public readonly AISubroutineMissionType Type = AISubroutineMissionType.Length;

  /// <summary>
  /// Answers whether this mission type has any possible work in the current galaxy for a ship on
  /// the given team; the team number is used only by the planet-scan branch.
  /// </summary>
  public bool GetIsMissionAllowedByCurrentGalaxyState(int ShipLookingForMissionBasicTeamNumber) {
    switch( Type ) {
      // These types are allowed as soon as one planet in the global list passes
      // GetIsPlanetValidTarget; the scan stops at the first match, and an empty planet list gives
      // false.
      case AISubroutineMissionType.AttackPlanet: case AISubroutineMissionType.DefendPlanet: case AISubroutineMissionType.BuildSubroutineFacility: case AISubroutineMissionType.BuildDefensiveStructure: case AISubroutineMissionType.ColonizePlanet:
        for ( int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++ ) {
          if ( GetIsPlanetValidTarget(AILoop.Instance.globalPlanetsList[i], ShipLookingForMissionBasicTeamNumber) )
            return true;
        }
        return false;
      // These types need no galaxy condition here and are always allowed; RecoverArtifact's planet
      // rules apply only through GetIsPlanetValidTarget.
      case AISubroutineMissionType.ReplenishDrones: case AISubroutineMissionType.RefitModules: case AISubroutineMissionType.LevelUp: case AISubroutineMissionType.ReinforcePlanet: case AISubroutineMissionType.NukePlanet: case AISubroutineMissionType.RecoverArtifact:
        return true;

      // The three Dyson build types form a chain gated by galaxy-wide counts. Antagonizer needs
      // neither an Antagonizer nor a Converter to exist. Converter needs an Antagonizer but no
      // Converter. Annihilator needs a Converter. Each also needs at least one DysonSphereGolem,
      // and failing that test breaks out to the final return false.
      case AISubroutineMissionType.BuildDysonAntagonizer:
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) > 0 )
          return false; //we already have one being built
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) > 0 )
          return false; //we already have one being built
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonSphereGolem) > 0 )
          return true;
        break;
      case AISubroutineMissionType.BuildDysonConverter:
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) <= 0 )
          return false;
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) > 0 )
          return false;
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonSphereGolem) > 0 )
          return true;
        break;
      case AISubroutineMissionType.BuildDysonAnnihilator:
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) <= 0 )
          return false;
        if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonSphereGolem) > 0 )
          return true;
        break;
      // An unlisted type raises an assertion and then falls through to return false.
      default:
        ZenmevelDebugging.ProcessAssertionFailure("AISubroutineMissionTypeData.GetIsMissionAllowedByCurrentGalaxyState: unexpected mission type " + Type.ToString());
        break;
    }
    return false;
  }

  /// <summary>
  /// Decides whether one planet suits this mission for a ship on the given team. Every neighbor
  /// scan skips linked planets marked IsOffroad, so those never make a planet qualify or fail.
  /// </summary>
  public bool GetIsPlanetValidTarget(AIPlanet Planet, int ShipLookingForMissionBasicTeamNumber) {
    switch ( Type ) {
      // Defensive types want a frontier planet of the ship's own team: the planet's owner must be
      // on that team, and at least one linked planet must have a controller not on the owner's
      // team.
      case AISubroutineMissionType.DefendPlanet: case AISubroutineMissionType.BuildSubroutineFacility: case AISubroutineMissionType.BuildDefensiveStructure:
        {
          if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam(Planet.ControllingPlayer) )
            return false;

          int length2 = Planet.LinkedPlanets.Count;
          for ( int i = 0; i < length2; i++ ) {
            AIPlanet linkedPlanet = Planet.LinkedPlanets[i];
            if ( linkedPlanet.IsOffroad )
              continue;
            if ( !AIPlayer.AreSameTeam(Planet.ControllingPlayer, linkedPlanet.ControllingPlayer) )
              return true;
          }
          return false;
        }
      // Attack wants an enemy frontier planet. A negative ControllingPlayer is rejected before
      // PlayerToTeam is called, and the owner's team must differ from the ship's. Some linked
      // planet must also be held by a different team than the owner.
      case AISubroutineMissionType.AttackPlanet:
        {
          if ( Planet.ControllingPlayer < 0 )
            return false;
          if ( ShipLookingForMissionBasicTeamNumber == AIPlayer.PlayerToTeam(Planet.ControllingPlayer) )
            return false;

          int length2 = Planet.LinkedPlanets.Count;
          for ( int i = 0; i < length2; i++ ) {
            AIPlanet linkedPlanet = Planet.LinkedPlanets[i];
            if ( linkedPlanet.IsOffroad )
              continue;
            if ( !AIPlayer.AreSameTeam(Planet.ControllingPlayer, linkedPlanet.ControllingPlayer) )
              return true;
          }
          return false;
        }
      // Colonizing checks neither the planet's owner nor its team; it needs a planet that was not
      // originally a home planet and that has a linked planet held by the ship's team.
      case AISubroutineMissionType.ColonizePlanet:
        if ( Planet.WasOriginallyHomePlanet )
          return false; //never colonize other home planets; that seems mean
        int length = Planet.LinkedPlanets.Count;
        for ( int i = 0; i < length; i++ ) {
          AIPlanet linkedPlanet = Planet.LinkedPlanets[i];
          if ( linkedPlanet.IsOffroad )
            continue;
          if ( ShipLookingForMissionBasicTeamNumber == AIPlayer.PlayerToTeam(linkedPlanet.ControllingPlayer) )
            return true;
        }
        return false;

      // Accepts own-team planets where neither the planet nor any linked planet was originally a
      // home planet. A planet with no links also passes, because the loop simply ends and true is
      // returned.
      case AISubroutineMissionType.RecoverArtifact:
        if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam(Planet.ControllingPlayer) )
          return false;
        if ( Planet.WasOriginallyHomePlanet )
          return false; //we don't count; someone else will take over from here

        int length3 = Planet.LinkedPlanets.Count;
        for ( int i = 0; i < length3; i++ ) {
          AIPlanet linkedPlanet = Planet.LinkedPlanets[i];
          if ( linkedPlanet.IsOffroad )
            continue;
          if ( linkedPlanet.WasOriginallyHomePlanet )
            return false;
        }
        return true;
      // Same rule as RecoverArtifact: the ship's own team, not originally a home planet, and no
      // linked planet that was originally a home planet.
      case AISubroutineMissionType.BuildDysonAntagonizer:
        {
          if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam(Planet.ControllingPlayer) )
            return false;
          if ( Planet.WasOriginallyHomePlanet )
            return false; //we don't count; someone else will take over from here

          int length2 = Planet.LinkedPlanets.Count;
          for ( int i = 0; i < length2; i++ ) {
            AIPlanet linkedPlanet = Planet.LinkedPlanets[i];
            if ( linkedPlanet.IsOffroad )
              continue;
            if ( linkedPlanet.WasOriginallyHomePlanet )
              return false;
          }
          return true;
        }
      // Qualifies any planet where the ship's team's unit rollup reports a positive count at index
      // 1363; the planet's owner is not checked.
      case AISubroutineMissionType.BuildDysonConverter:
        {
          AIUnitRollup TeamUnits = Planet.TeamUnits[ShipLookingForMissionBasicTeamNumber];
          if ( TeamUnits.AlliedShipTypeCounts[1363] > 0 )
            return true;
          return false;
        }
      // Same test as the Converter case, using index 1364.
      case AISubroutineMissionType.BuildDysonAnnihilator:
        {
          AIUnitRollup TeamUnits = Planet.TeamUnits[ShipLookingForMissionBasicTeamNumber];
          if ( TeamUnits.AlliedShipTypeCounts[1364] > 0 )
            return true;
          return false;
        }
      default:
        ZenmevelDebugging.ProcessAssertionFailure("AISubroutineMissionTypeData.GetIsPlanetValidTarget: unexpected mission type " + Type.ToString());
        return false;
    }
  }

  /// <summary>
  /// Scores a planet for this mission, with larger values for preferred planets; the opponent flag
  /// is passed on only for the planet-targeted types.
  /// </summary>
  public int GetPriorityValueForPlanet(AIPlanet Planet, bool DoesOpponentTeamHaveReplaceableMkIVCapacity) {
    switch ( Type ) {
      case AISubroutineMissionType.AttackPlanet: 
      case AISubroutineMissionType.DefendPlanet: 
      case AISubroutineMissionType.BuildSubroutineFacility: 
      case AISubroutineMissionType.BuildDefensiveStructure: 
      case AISubroutineMissionType.ColonizePlanet:
        // Planet-targeted types share one scoring routine, given a base of 1000, 100 per distance
        // unit and 20 per unit-count unit; how these combine is decided inside
        // AssignPlanetPriority.
        int baseValueForTypeOfPlanet = 1000;
        int valuePerEquivalentDistanceUnit = 100;
        int valuePerEquivalentUnitCountUnit = 20;
        return SpecialAISubroutineLogic.AssignPlanetPriority(DoesOpponentTeamHaveReplaceableMkIVCapacity, baseValueForTypeOfPlanet, valuePerEquivalentDistanceUnit, valuePerEquivalentUnitCountUnit, Planet);

      case AISubroutineMissionType.RecoverArtifact:
        // The score falls tenfold per step beyond distance 3. Distance 3 gives 1000, 4 gives 100
        // and 5 gives 10. Any other value under 6, such as 2 or a negative one, gives 1, and 6 or
        // more gives 0.
        int distance = Planet.GetDistanceToBorderOfFriendlyTerritory(6);
        switch ( distance ) {
          case 3: return 1000;
          case 4: return 100;
          case 5: return 10;
          default: if ( distance < 6 )
              return 1;
            return 0;
        }
      case AISubroutineMissionType.BuildDysonAntagonizer:
        // Only a distance of exactly 2 earns a score of 1000; every other result, including those
        // at or beyond 7, returns 0.
        distance = Planet.GetDistanceToBorderOfFriendlyTerritory(7);
        switch ( distance ) {
          case 2: return 1000;
          case 3: return 0;
          case 4: return 0;
          case 5: return 0;
          default: if ( distance < 7 )
              return 0;
            return 0;
        }
      // Both later Dyson stages score every planet equally at 1000, so their choice of target
      // rests on GetIsPlanetValidTarget alone.
      case AISubroutineMissionType.BuildDysonConverter:
      case AISubroutineMissionType.BuildDysonAnnihilator:
        return 1000;
      // Unexpected types raise an assertion and score 0.
      default:
        ZenmevelDebugging.ProcessAssertionFailure("AISubroutineMissionTypeData.GetPriorityValueForPlanet: unexpected mission type " + Type.ToString());
        return 0;
    }
  }
}
