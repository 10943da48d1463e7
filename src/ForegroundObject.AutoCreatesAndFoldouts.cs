using System;
using System.Collections.Generic;

public partial class ForegroundObject
{
  //MARK: defined methods

  public bool GetEffectiveIsHostileToHumanTeam()
  {
    if (this.ActionStatus == ActionStatus.MinorFaction)
    {
      switch (UnitData.Immutable.MinorFactionStance)
      {
        case MinorFactionStance.PlayerAlly:
        case MinorFactionStance.AllyToAll:
          return false;
        case MinorFactionStance.EnemyToAll:
        case MinorFactionStance.AIAlly:
          return true;
      }
    }

    return this.UnitData.PlayerNumber >= 8;
  }

  private void DoOneExecutionOfAutoCreatesInsideLogic( bool ThisShipIsInProcessOfDying, Planet Planet )
  {
    int mult = this.UnitData.Immutable.AutoCreatesInsideBatchSize;

    if ( this.UnitData.Immutable.GainsBuildPointsWhenTakesDamage )
    {
      // Build points only scale the batch once they pass the threshold; at or below it the base
      // batch size is used unchanged.
      if ( this.InternalBuildPoints > this.UnitData.AutoCreateAtBuildPointCount
        && this.UnitData.AutoCreateAtBuildPointCount > 0)
      {
        // Integer division: with 250 build points and a threshold of 100, extra is 2, so a batch
        // size of 3 becomes 6. The threshold must be positive or this division throws.
        int extra = this.InternalBuildPoints / this.UnitData.AutoCreateAtBuildPointCount;
        if ( extra >= 1 ) //if the extra wasn't enough for a complete check, leave the mult alone
          mult *= extra;
      }
    }

    if ( this.UnitData.Immutable.AutoCreatesInside.Count > 0 )
    {
      for ( int i = 0; i < this.UnitData.Immutable.AutoCreatesInside.Count; i++ )
      {
        Pair<TechType, ForegroundObjectType> pair = this.UnitData.Immutable.AutoCreatesInside[i];
        // A tech gate only applies to non-AI owners; AI players spawn every listed type whether or
        // not they have unlocked it.
        if ( pair.LeftItem != TechType.None && this.UnitData.Player.Type != PlayerType.AI && !this.UnitData.Player.UnlockedTechTypes.Contains( pair.LeftItem ) )
          continue;
        
        for ( int j = 0; j < mult; j++ )
        {
          // Only the non-sim host issues the commands, so each spawn is requested once and reaches
          // every peer through the command stream.
          if ( Game.Instance.IsGameHostNonSim )
          {
            if ( !ThisShipIsInProcessOfDying )
            {
              GameCommand command = GameCommand.Create( GameCommandType.AutoCreateUnitInside, false );
              command.Fill( -1, this.FGObjectNumber, (Int32)pair.RightItem );
              Game.Instance.RequestGameCommand( command );
            }
            else
            {
              //must use this if the unit itself is in the process of being killed, otherwise it will die because the unit is dead
              GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
              // A dying carrier cannot hold new units, so the spawn is placed at its center on the
              // given planet and owned by the same player.
              command.Fill( -1, (Int32)pair.RightItem, this.UnitData.PlayerNumber, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33 );
              Game.Instance.RequestGameCommand( command );
            }
          }
        }
      }
    }

    if ( this.UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count > 0 )
    {
      List<BuyCategory> workingList = new List<BuyCategory>();
      for ( int i = 0; i < this.UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count; i++ )
      {
        Pair<TechType, BuyCategory> pair = this.UnitData.Immutable.AutoCreatesOneFromCategoryInside[i];
        if ( pair.LeftItem != TechType.None && this.UnitData.Player.Type != PlayerType.AI && !this.UnitData.Player.UnlockedTechTypes.Contains( pair.LeftItem ) )
          continue;
        
        workingList.Add( pair.RightItem );
      }
      // When every category is tech-locked, nothing is spawned and no random number is drawn.
      if ( workingList.Count > 0 )
      {
        // The random pick uses the simulation generator, so the host and every client draw the
        // same category and subtype in the same order.
        BuyCategory category = workingList[Game.Instance.GameRandomSim.Next( 0, workingList.Count )];

        Buy buyCatOptions = this.UnitData.Player.AIBuyCategoriesBase[(int)category];

        // A category with no buy options or no subtypes quietly produces nothing.
        if ( buyCatOptions != null  && buyCatOptions.SubTypes != null && buyCatOptions.SubTypes.Count > 0 )
        {
          ForegroundObjectType toBuy = buyCatOptions.SubTypes[Game.Instance.GameRandomSim.Next( 0, buyCatOptions.SubTypes.Count )];

          if (toBuy != ForegroundObjectType.None)
          {
            // The subtype is drawn once per execution, so the whole batch is the same type rather
            // than a fresh pick per unit.
            for ( int j = 0; j < mult; j++ )
            {
              if ( Game.Instance.IsGameHostNonSim )
              {
                if ( !ThisShipIsInProcessOfDying )
                {
                  GameCommand command = GameCommand.Create( GameCommandType.AutoCreateUnitInside, false );
                  command.Fill( -1, this.FGObjectNumber, (Int32)toBuy );
                  Game.Instance.RequestGameCommand( command );
                }
                else
                {
                  //must use this if the unit itself is in the process of being killed, otherwise it will die because the unit is dead
                  GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                  command.Fill( -1, (Int32)toBuy, this.UnitData.PlayerNumber, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33 );
                  Game.Instance.RequestGameCommand( command );
                }
              }
            }
          }
        }
      }

    }
  }

  /// <summary>
  /// Keeps at most one foldout of each listed type per player on this planet: missing ones are
  /// bought for eligible players, duplicates and ones owned by players who no longer qualify are
  /// killed.
  /// </summary>
  private void EnsureOneFoldoutPerHumanPlayerForCapturable()
  {
    // Does nothing while the unit has no planet or belongs to an AI player.
    if ( this.CurrentPlanet == null || this.UnitData.Player.Type == PlayerType.AI )
      return;

    for ( int i = 0; i < this.UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Count; i++ )
    {
      Pair<TechType, ForegroundObjectType> pair = this.UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured[i];
      if ( pair.RightItem == ForegroundObjectType.None )
        continue;

      // With no tech gate the reward goes to every player except the owner; with an unlocked tech
      // gate it goes only to the owner.
      bool requiredCheckForCurrentPlayer = false;
      bool requiredCheckForOtherPlayers = true;

      if (pair.LeftItem != TechType.None)
      {
        if (!this.UnitData.Player.UnlockedTechTypes.Contains(pair.LeftItem))
          continue; //don't even bother going further, as we won't ever trigger if we get to this point
        else
        {
          requiredCheckForCurrentPlayer = true;
          requiredCheckForOtherPlayers = false;
        }
      }

      ForegroundObjectType toCheck = pair.RightItem;
      // The scratch array is indexed by player number and must be at least as long as the highest
      // player number in use.
      for ( int j = 0; j < workingPlayerHasThisFoldoutOnThisPlanet.Length; j++)
      {
        workingPlayerHasThisFoldoutOnThisPlanet[j] = null;
      }
      for ( int j = 0; j < this.CurrentPlanet.FgFoldouts.Count; j++ )
      {
        ForegroundObject fo = this.CurrentPlanet.FgFoldouts[j];
        if ( fo.UnitData.Immutable.Type == toCheck )
        {
          // The first foldout found for a player is kept, and any later one of the same type is
          // removed.
          if ( workingPlayerHasThisFoldoutOnThisPlanet[fo.UnitData.PlayerNumber] == null )
            workingPlayerHasThisFoldoutOnThisPlanet[fo.UnitData.PlayerNumber] = fo;
          else  //remove the excess. Because the initial AND cap of ONE only kicks in if there's at least one foldout, this is relatively safe to do
            fo.Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved ); //there should only ever be one of these, so just kill em all + make a new one
        }
      }
      for ( int j = 0; j < Game.Instance.players.Length; j++ )
      {
        Player player = Game.Instance.players[j];
        if (((requiredCheckForCurrentPlayer && player.Number == this.UnitData.PlayerNumber)
          || (requiredCheckForOtherPlayers && player.Number != this.UnitData.PlayerNumber))
          && player.GetIsEligibleForFoldouts()
          && workingPlayerHasThisFoldoutOnThisPlanet[player.Number] == null )
        {
          // Each player who should hold this foldout but has none gets one bought at this unit's
          // location.
          Cheats.BuyShip( toCheck, player.Number, CurrentPlanet.PlanetNumber, this.LocationCenter, -35 );
        }
        else if ( ((!requiredCheckForCurrentPlayer && player.Number == this.UnitData.PlayerNumber)
          || (!requiredCheckForOtherPlayers && player.Number != this.UnitData.PlayerNumber)
          || !player.GetIsEligibleForFoldouts())
          && workingPlayerHasThisFoldoutOnThisPlanet[player.Number] != null )
        {
          //common case, winning player has an excess because capturing player already did this,
          //but also can happen if planet delevels while removing the bonus, if two players with the same tech trigger it, or if somehow still triggered after it was removed from the data
          workingPlayerHasThisFoldoutOnThisPlanet[player.Number].Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved );
        }
      }
      // The scratch array is shared between types and calls, so it is emptied again here to drop
      // its references.
      for (int j = 0; j < workingPlayerHasThisFoldoutOnThisPlanet.Length; j++ )
      {
        workingPlayerHasThisFoldoutOnThisPlanet[j] = null; //clear and let it be GC'ed if required
      }
    }
    //offroad version
    if ( UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace != ForegroundObjectType.None )
    {
      //on completing a world, each human player will get the reward
      bool requiredCheckForCurrentPlayer = true;

      ForegroundObjectType toCheck = UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace;
      for ( int j = 0; j < workingPlayerHasThisFoldoutOnThisPlanet.Length; j++ )
      {
        workingPlayerHasThisFoldoutOnThisPlanet[j] = null;
      }
      // Unlike the captured branch this uses the planet without its own null check, relying on the
      // early return above.
      for ( int j = 0; j < CurrentPlanet.FgFoldouts.Count; j++ )
      {
        ForegroundObject fo = CurrentPlanet.FgFoldouts[j];
        if ( fo.UnitData.Immutable.Type == toCheck )
        {
          if ( workingPlayerHasThisFoldoutOnThisPlanet[fo.UnitData.PlayerNumber] == null )
            workingPlayerHasThisFoldoutOnThisPlanet[fo.UnitData.PlayerNumber] = fo;
          else //remove the excess. Because the initial AND cap of ONE only kicks in if there's at least one foldout, this is relatively safe to do
            fo.Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved ); //there should only ever be one of these, so just kill em all + make a new one
        }
      }
      for ( int j = 0; j < Game.Instance.players.Length; j++ )
      {
        Player player = Game.Instance.players[j];
        if ( ( requiredCheckForCurrentPlayer || player.Number != UnitData.PlayerNumber )
          && player.GetIsEligibleForFoldouts()
          && workingPlayerHasThisFoldoutOnThisPlanet[player.Number] == null )
        {
          Cheats.BuyShip( toCheck, player.Number, CurrentPlanet.PlanetNumber, LocationCenter, -35 );
        }
        else if ( ( ( !requiredCheckForCurrentPlayer && player.Number == UnitData.PlayerNumber )
                  || !player.GetIsEligibleForFoldouts() )
          && workingPlayerHasThisFoldoutOnThisPlanet[player.Number] != null )
        {
          //common case, winning player has an excess because capturing player already did this,
          //but also can happen if planet delevels while removing the bonus, if two players with the same tech trigger it, or if somehow still triggered after it was removed from the data
          workingPlayerHasThisFoldoutOnThisPlanet[player.Number].Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved );
        }
      }
      for ( int j = 0; j < workingPlayerHasThisFoldoutOnThisPlanet.Length; j++ )
      {
        workingPlayerHasThisFoldoutOnThisPlanet[j] = null; //clear and let it be GC'ed if required
      }
    }
  }
}
