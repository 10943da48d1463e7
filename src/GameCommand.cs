/*
 * Carries one queued game order as a value: a GameCommandType, a positional object[] payload and
 * an AI sequence number, and applies it to the shared game state through Execute. Execute switches
 * on Type. Each case reads its arguments by position through GetInt, GetString, GetBool and
 * GetInt64, looks units up by number through Game.Instance.TryGetFgObject, and skips or returns
 * when a lookup fails. Move, formation and arc orders share one private helper that gives each
 * unit a destination point. Commands become text through WriteStateString and come back through
 * CreateFromStateString, after which every payload element is a string, which is why the accessors
 * convert rather than cast. IsRedundantCommand compares two commands by type and payload text, and
 * three static lists serve as scratch space that the code clears before each use.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// As a struct, assigning a GameCommand copies Type and AICommand, but the copy and the original
/// share the same Data array reference.
/// </summary>
public struct GameCommand {
  /// <summary>
  /// Scratch list for arc-move destination points, shared by every instance. The move helper clears
  /// and refills it before reading it, so its contents only matter within one helper call.
  /// </summary>
  private static readonly List<ZenmevelPoint> WorkingPointsOnCircleList = new List<ZenmevelPoint>();
  /// <summary>
  /// Scratch list for the evenly spread points used when a plain move covers more than 300 units.
  /// The move helper clears and refills it before reading it.
  /// </summary>
  private static readonly List<ZenmevelPoint> WorkingDestinationPointsList = new List<ZenmevelPoint>();
  /// <summary>
  /// Scratch list of the object numbers created by one SpawnEventAttack. It is cleared when that
  /// case starts and again when it ends, and read in between to assign coordinators and wormhole
  /// paths.
  /// </summary>
  private static readonly List<int> WorkingFGObjectNumberList = new List<int>();
  /// <summary>
  /// Chooses which case of Execute runs and which branch of IsRedundantCommand applies.
  /// </summary>
  public GameCommandType Type;
  /// <summary>
  /// Positional arguments, with each case fixing the meaning of every index. Commands rebuilt by
  /// CreateFromStateString hold only strings here, so values are read through the Convert-based
  /// accessors. It is null until Fill is called, and null for the empty command.
  /// </summary>
  public object[] Data;
  /// <summary>
  /// Zero for commands not issued by the AI, otherwise the number handed out by Create. Execute
  /// passes AICommand &gt; 0 as a flag to ClearCommands and AddCommand.
  /// </summary>
  public int AICommand;

  /// <summary>
  /// Makes an empty command of the given type, and its arguments are attached afterwards with Fill.
  /// For AI commands the shared counter on AILoop.Instance is pre-incremented and its new value
  /// stored: a counter at 41 becomes 42 and the command gets 42.
  /// </summary>
  public static GameCommand Create( GameCommandType Type, bool IsForAI = false ) {
    GameCommand newCommand;
    newCommand.Type = Type;
    newCommand.Data = null;
    if ( IsForAI ) {
      AILoop loop = AILoop.Instance;
      newCommand.AICommand = ++loop.NextAICommand;
    } else {
      newCommand.AICommand = 0;
    }
    return newCommand;
  }

  public void Execute() {
    // On the host, LastAICommandNonSim keeps the highest AI number executed so far, so running
    // commands numbered 7 then 5 leaves it at 7. Non-AI commands carry 0 and so do not raise a
    // non-negative value.
    if ( Game.Instance.IsGameHostNonSim ) {
      if ( this.AICommand > Game.Instance.LastAICommandNonSim ) 
        Game.Instance.LastAICommandNonSim = this.AICommand;
    }
    // Every case ends with break or an early return. A return leaves Execute at once, which has
    // the same effect as break because nothing follows the switch.
    switch ( Type ) {
#region SetMoveDestination
      case GameCommandType.SetMoveDestination:
        HandleSetMoveDestinationCommand();
        break;
#endregion
#region SetFormation
      case GameCommandType.SetFormation:
        HandleFormationMoveCommand();
        break;
#endregion
#region ArcMove
      case GameCommandType.ArcMove:
        HandleArcMoveCommand();
        break;
#endregion
#region SetAutoExplore
      case GameCommandType.SetAutoExplore: {
        #region Calculate
        // SetAutoExplore payload: [0] is a comma-separated list of object numbers. Each entry must
        // parse as an integer, because Convert.ToInt32 throws on text such as an empty entry.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        #endregion
        bool anyPlayerOwned = false;
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null )
            continue;
          if ( fgObject.UnitData.Immutable.IsHeroShip )
            continue; //no autoexploring for heroes
          // Only the first unit owned by the player this process shows the UI for sets the flag,
          // so at most one confirmation sound plays per command. It plays even if that unit turns
          // out not to qualify below.
          if ( !anyPlayerOwned 
              && fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                anyPlayerOwned = true;
          
          // Only scouts, or units that produce knowledge and can move, start auto-exploring, and
          // other units in the list are left untouched. Hero ships were already skipped above.
          if ( 
              fgObject.UnitData.Immutable.IsScout 
              || ( fgObject.UnitData.Immutable.BaseKnowledgeProduction > 0 &&
                   fgObject.UnitData.MoveSpeed > 0 )
              ) {
            fgObject.IsAutoExploring = true;
          } 
        }
        if ( anyPlayerOwned ) 
          Game.Instance.PlaySound( "MoveCommand", SoundType.Interface );
        break;
      }
#endregion
#region SetGatherPoint
      case GameCommandType.SetGatherPoint: {
        #region Calculate
        // SetGatherPoint payload: [0] the object, [1] and [2] the point's X and Y, and [3] the
        // mode, where 1 attack-moves, 2 free-roams and any other value sets neither. Nothing
        // happens unless the object exists and sits on a planet.
        int gatherPointFGObject = GetInt( 0 );
        ForegroundObject gatherPointObject = Game.Instance.TryGetFgObject( gatherPointFGObject );
        if ( gatherPointObject != null ) {
          ZenmevelPoint gatherPoint = ZenmevelPoint.Create( GetInt( 1 ), GetInt( 2 ) );
          int attackMove = GetInt( 3 );
          if ( gatherPointObject.CurrentPlanet != null ) {
            bool setAttackMove = attackMove == 1;
            bool setFreeRoam = attackMove == 2;
            // Existing commands are cleared before the new gather state is written, so the unit
            // does not keep an older order alongside the rally point.
            gatherPointObject.ClearCommands( true, true, AICommand > 0 );
            gatherPointObject.GatherPoint = gatherPoint;
            gatherPointObject.IsAttackMoving = setAttackMove;
            gatherPointObject.SetIsFreeRoaming( setFreeRoam );
            // The focal point moves to the gather point only in the two movement modes; otherwise
            // the previous focal point stays.
            if ( setAttackMove || setFreeRoam )
              gatherPointObject.FocalPoint = gatherPoint;
            if (gatherPointObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )) 
              Game.Instance.PlaySound( "GatherPoint", SoundType.Interface );
          }
        }
        #endregion
        break;
      }
#endregion
#region UpdateAlternateGalaxyLayout
      case GameCommandType.UpdateAlternateGalaxyLayout: {
        // UpdateAlternateGalaxyLayout payload: [0] the player whose layout changed, [1] the
        // planet, [2] and [3] the scaled position. The local player's own layout is skipped,
        // because this process already holds that data.
        int playerNumber = GetInt( 0 );
        if ( playerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
          return; //no adjusting our own local data
        int settingPlanetNumber = GetInt( 1 );
        // Coordinates arrive multiplied by the galaxy scale and are divided back here, e.g. 1000
        // with a width scale of 2 gives 500. IntValue turns the FInt result back into an int.
        int settingX = ( GetInt(2) / Game.Instance.WidthScaleFGalaxy ).IntValue;
        int settingY = ( GetInt(3) / Game.Instance.HeightScaleFGalaxy ).IntValue;
        // Planet numbers outside the planet list are ignored rather than used as an index.
        if ( settingPlanetNumber >= 0 && settingPlanetNumber < Game.Instance.planets.Count ) {
          Planet planet = Game.Instance.planets[settingPlanetNumber];
          planet.DisplayOnly_MoveAlternateLayoutPositionTo( playerNumber, ZenmevelPoint.Create( settingX, settingY ), false, true );
        }
        break;
      }
#endregion
#region GiveResources
      case GameCommandType.GiveResources: {
        int giverNumber = GetInt( 0 );
        int receiverNumber = GetInt( 1 );
        int metalToGive = GetInt( 2 );
        // GiveResources payload: [0] giver, [1] receiver, [2] metal. The player numbers index the
        // players array directly, and both players must allow gifts or the command does nothing.
        Player giver = Game.Instance.players[ giverNumber ];
        Player receiver = Game.Instance.players[ receiverNumber ];
        if ( !giver.GetMayBeGivenResourcesOrShips() || !receiver.GetMayBeGivenResourcesOrShips() ) 
          // AI can never give or receive free resources
          return;
        // The amount is clamped to what the giver holds, so asking to give 500 with 300 stored
        // moves 300. A zero or negative amount moves nothing and prints no message.
        if ( metalToGive > giver.StoredMetal ) 
          metalToGive = giver.StoredMetal.IntValue;
        if ( metalToGive > 0 ) {
          giver.StoredMetal -= metalToGive;
          receiver.StoredMetal += metalToGive;
        }
        if ( metalToGive > 0 ) {
          // The chat line is built from localized words and appears only when metal actually
          // moved.
          string message = giver.Name + " " + Language.Current.GetValue( "Gave" ) + " ";
          if ( metalToGive > 0 )
            message += metalToGive + " " + Language.Metal + " ";

          message += Language.Current.GetValue( "To" ) + " ";

          message += receiver.Name;

          ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", message, FontType.ChatText, ColorMath.Gold ) );
        }
        break;
      }
#endregion
#region SetBuyQueueEnabled
      case GameCommandType.SetBuyQueueEnabled: {
        #region Calculate
        // SetBuyQueueEnabled payload: [0] the object, [1] equal to 1 to enable. Energy bookkeeping
        // runs only for units in ActionStatus.Normal; for other statuses the flag is set without
        // touching energy.
        int fgObjectNumber = GetInt( 0 );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        #endregion
        if ( fgObject != null ) {
          bool isEnabled = GetInt( 1 ) == 1;
          if ( fgObject.ActionStatus == ActionStatus.Normal ) {
            if ( isEnabled ) {
              // Enabling swaps the unit's low-power draw for its full draw, so the difference has
              // to fit in spare energy. With EnergyUse 1000 and LowPowerEnergyUse 200 the
              // difference is 800: 500 spare refuses the change and 900 accepts it. The early
              // return also leaves IsBuyQueueEnabled unchanged.
              if ( fgObject.UnitData.Player.GetNetEnergyMinusBuffer() < fgObject.UnitData.EnergyUse - fgObject.UnitData.LowPowerEnergyUse && fgObject.UnitData.EnergyUse - fgObject.UnitData.LowPowerEnergyUse > 0
                )
                //not enough idle energy
                return;

              // NetEnergy falls and NegativeEnergy rises by EnergyUse minus LowPowerEnergyUse,
              // which is 800 in the example above. The change is applied as four separate
              // adjustments.
              fgObject.UnitData.Player.NetEnergy += fgObject.UnitData.LowPowerEnergyUse;
              fgObject.UnitData.Player.NetEnergy -= fgObject.UnitData.EnergyUse;
              fgObject.UnitData.Player.NegativeEnergy -= fgObject.UnitData.LowPowerEnergyUse;
              fgObject.UnitData.Player.NegativeEnergy += fgObject.UnitData.EnergyUse;
            } else {
              //no issue, so toggle off
              if ( fgObject.LastEnergyProduced > 0
                  && fgObject.LastEnergyProduced > fgObject.UnitData.Player.GetNetEnergyMinusBuffer()
                  && !fgObject.IsSelfBuilding
                ) {
                // Disabling is refused, with a buzz for the local owner, when the unit last
                // produced more energy than the player has spare and is not self-building. The
                // steps below subtract that output from NetEnergy, which would push the player
                // below the buffer.
                if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                  Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                return;
              }

              // Disabling reverses the enabling swap, then removes the unit's last energy output
              // from PositiveEnergy and NetEnergy, so a producer of 300 lowers both by 300.
              fgObject.UnitData.Player.NetEnergy -= fgObject.UnitData.LowPowerEnergyUse;
              fgObject.UnitData.Player.NetEnergy += fgObject.UnitData.EnergyUse;
              fgObject.UnitData.Player.NegativeEnergy += fgObject.UnitData.LowPowerEnergyUse;
              fgObject.UnitData.Player.NegativeEnergy -= fgObject.UnitData.EnergyUse;

              if ( fgObject.LastEnergyProduced > 0 ) {
                fgObject.UnitData.Player.PositiveEnergy -= fgObject.LastEnergyProduced;
                fgObject.UnitData.Player.NetEnergy -= fgObject.LastEnergyProduced;
              }
            }
          }
          // ShipPauseChangedNonSim is raised only when the stored flag actually changes, so
          // repeating the same setting signals nothing.
          if ( fgObject.IsBuyQueueEnabled != isEnabled )
            Game.Instance.ShipPauseChangedNonSim = true;
          fgObject.IsBuyQueueEnabled = isEnabled;
          fgObject.IsAIRefreshNeededNonSim = true;
          // Selected units mark the selection as changed and request a frame so the UI shows the
          // new state. The other buy-queue cases repeat this pattern.
          if ( fgObject.IsSelectedNonSim ) {
            Game.Instance.SelectedChangedNonSim = true;
            Game.IsThereAnyReasonToDrawAFrameRightNow = true;
          }
        }
        break;
      }
#endregion
#region ClearBuyQueue
      case GameCommandType.ClearBuyQueue: {
        #region Calculate
        // ClearBuyQueue payload: [0] the object. A null queue is replaced by an empty list first,
        // so after this case BuyQueue is non-null and empty.
        int fgObjectNumber = GetInt( 0 );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        #endregion
        if ( fgObject != null ) {
          if ( fgObject.BuyQueue == null )
            fgObject.BuyQueue = new List<BuyQueueItem>();
          fgObject.BuyQueue.Clear();
          //refund costs
          if ( !fgObject.IsSelfBuilding && fgObject.NextBuildType != ForegroundObjectType.None ) {
            // The refund reads StoredBuildMetal, so it has to run before the stored resources are
            // zeroed below. Self-building units get no refund and keep their stored resources.
            DatabaseContent.FgPrototypes[( int )fgObject.NextBuildType].UnitData.ReturnCostsToPlayer( fgObject.UnitData.Player, fgObject.StoredBuildMetal );
          }
          fgObject.NextBuildType = ForegroundObjectType.None;
          if ( !fgObject.IsSelfBuilding )
            fgObject.SetStoredBuildResources( Mat.Zero, false );//nuke the build metal, if not a colony ship

          if ( fgObject.IsSelectedNonSim ) {
            Game.Instance.SelectedChangedNonSim = true;
            Game.IsThereAnyReasonToDrawAFrameRightNow = true;
          }
        }
        break;
      }
#endregion
#region SetBuyQueueLooping
      case GameCommandType.SetBuyQueueLooping: {
        #region Calculate
        int fgObjectNumber = GetInt( 0 );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        #endregion
        if ( fgObject != null ) {
          // SetBuyQueueLooping payload: [0] the object, [1] equal to 1 to loop; any other value
          // turns looping off.
          fgObject.IsBuyQueueLooping = GetInt(1) == 1;
          if ( fgObject.IsSelectedNonSim ) {
            Game.Instance.SelectedChangedNonSim = true;
            Game.IsThereAnyReasonToDrawAFrameRightNow = true;
          }
        }
        break;
      }
#endregion
#region SetControlGroup
      case GameCommandType.SetControlGroup: {
        #region Calculate
        // SetControlGroup payload: [0] the group index, [1] a comma-separated object list, [2]
        // whether to first remove each object from every group. The index must be 0 to 9, because
        // it indexes the ten-slot array below.
        string objects = GetString( 1 );
        string[] objectsList = objects.Split(new char[]{','});
        int group = GetInt( 0 );
        bool clear = GetBool( 2 );
        #endregion
        Player curPlayer = null;
        // Marks which of the ten groups need recalculating. The target group is always marked, and
        // clearing also marks every group an object leaves: a unit in groups 2 and 5 assigned to
        // group 3 with clearing marks 2, 3 and 5.
        bool[] groupsToUpdate = new bool[10];
        groupsToUpdate[group] = true;
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null )
            continue;
          if ( fgObject.UnitData.Immutable.ShipType == ShipType.ShipModule )
            continue; //modules can't have control groups

          // The tracker is created on first use, so a unit that was never assigned starts without
          // one.
          if ( fgObject.ControlGroup == null )
            fgObject.ControlGroup = new ForegroundObject.ControlGroupTracker( fgObject );
          if ( clear ) {
            for ( int i = 0; i < 10; i++ ) {
              if ( fgObject.ControlGroup[i] ) {
                groupsToUpdate[i] = true;
                fgObject.ControlGroup.Set( i, false );
              }
            }
          }
          // The first object's owner decides whose groups are recalculated. An object owned by
          // someone else is still added to the group, but the mismatch is written to
          // ControlGroupErrors.txt.
          if ( curPlayer == null )
            curPlayer = fgObject.UnitData.Player;
          else if ( curPlayer != fgObject.UnitData.Player )
            Configuration.WriteToErrorFile( "ControlGroupErrors.txt", "Control Group Belongs To Another Player!", "SetControlGroup" );
          fgObject.ControlGroup.Set( group, true );
        }
        // If no listed object existed, curPlayer stays null and nothing is recalculated.
        if ( curPlayer != null ) {
          for ( int i = 0; i < 10; i++ ) {
            if ( groupsToUpdate[i] )
              curPlayer.RecalculateControlGroup( i );
          }
        }
        break;
      }
#endregion
#region UnsetControlGroup
      case GameCommandType.UnsetControlGroup: {
        #region Calculate
        // UnsetControlGroup payload: [0] group index, [1] object list. Objects without a tracker
        // are in no group and are left alone, and only the named group is recalculated afterwards.
        string objects = GetString( 1 );
        string[] objectsList = objects.Split( new char[] { ',' } );
        int group = GetInt( 0 );
        #endregion
        Player curPlayer = null;
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null )
            continue;
          if ( fgObject.UnitData.Immutable.ShipType == ShipType.ShipModule )
            continue; //modules can't have control groups

          if ( fgObject.ControlGroup != null )
            fgObject.ControlGroup.Set( group, false );
          if ( curPlayer == null )
            curPlayer = fgObject.UnitData.Player;
          else if ( curPlayer != fgObject.UnitData.Player )
            Configuration.WriteToErrorFile( "ControlGroupErrors.txt", "Control Group Belongs To Another Player!", "SetControlGroup" );
        }
        if ( curPlayer != null ) 
          curPlayer.RecalculateControlGroup( group );
        break;
      }
#endregion
#region ScrapUnits
      case GameCommandType.ScrapUnits: {
        #region Calculate
        // ScrapUnits payload: [0] comma-separated object list. Scrapping needs CanScrap and a
        // status of Normal or Zombie; otherwise the local owner hears a buzz and the unit stays.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        #endregion
        foreach (string ShipString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ShipString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject != null ) {
            if ( fgObject.UnitData.Immutable.CanScrap && ( fgObject.ActionStatus == ActionStatus.Normal || fgObject.ActionStatus == ActionStatus.Zombie ) ) {
              // AI-owned units are destroyed without a metal refund. Other owners get metal back
              // in proportion to the unit's remaining health.
              if ( fgObject.UnitData.Player.Type != PlayerType.AI ) {
                //give back the metal!
                FInt effectiveness; 
                // The two branches build different fractional factors through FInt.FromParts, and
                // units flagged ScrapsInefficiently take the first one.
                if ( fgObject.UnitData.Immutable.ScrapsInefficiently )
                  effectiveness = FInt.FromParts( 0, ( 1 * 100 ) / 100 );
                else
                  effectiveness = FInt.FromParts( 0, ( 100 * 100 ) / 100 );
                // Health is cast to FInt before dividing so integer division does not lose the
                // fraction. Health 500 of 1000 on a 2000-metal unit gives 1000 before the
                // effectiveness factor, and negative results are raised to 0.
                int metalReturned = (  ( ( FInt ) fgObject.Health / ( FInt ) fgObject.UnitData.MaxHealth
                                        * ( FInt ) fgObject.UnitData.MetalCost )
                                         * effectiveness ).IntValue;
                if ( metalReturned < 0 )
                  metalReturned = 0;
                Game.Instance.players[fgObject.UnitData.PlayerNumber].StoredMetal += metalReturned;
              }
              // The sale is logged for every scrapped unit, AI or not, and the death cause records
              // whether the unit was in cold storage.
              Game.Instance.players[fgObject.UnitData.PlayerNumber].Stats.LogSoldShip();
              if (fgObject.ColdStoragePlanet != null)
                fgObject.Die( DeathCause.ScrapCommand_FromColdStorage, null );
              else 
                fgObject.Die( DeathCause.ScrapCommand_NotFromColdStorage, null );
            } else {
              if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
            }
          }
        }
        break;
      }
#endregion
#region IntializePlanetDecolonization
      case GameCommandType.IntializePlanetDecolonization: {
        #region Calculate
        // IntializePlanetDecolonization payload: [0] planet number, range-checked before it is
        // used as an index. The planet needs a command station whose owner number is below 8, or
        // the command is dropped.
        int planetNumber = GetInt( 0 );
        if ( planetNumber < 0 || planetNumber >= Game.Instance.planets.Count )
          return;
        Planet planet = Game.Instance.planets[planetNumber];
        if ( planet == null ) 
          return;
        #endregion
        //validation step
        if ( planet.OrbitalCommandStation == null
            || planet.OrbitalCommandStation.UnitData.PlayerNumber >= 8 )
          return;
        // A new countdown starts only when no later one is pending. At game second 1000 with the
        // field at 0 it becomes 1120, and a repeat at second 1050 sees 1120 and leaves it
        // unchanged.
        if ( planet.DecolonizingAtGameSecond < Game.Instance.GameSecond ) {
          //proceed!
          planet.DecolonizingAtGameSecond = Game.Instance.GameSecond + 120;
        }
        break;
      }
#endregion
#region DoAIReinforcementsDonation
      case GameCommandType.DoAIReinforcementsDonation: {
        #region Calculate
        // DoAIReinforcementsDonation payload: [0] the donating player, range-checked, and [1] the
        // strength as a 64-bit value.
        int donationerPlayerNumber = GetInt( 0 );
        long strengthDonated = GetInt64( 1 );
        if ( donationerPlayerNumber < 0 || donationerPlayerNumber >= Game.Instance.players.Length )
          return;
        Player donationer = Game.Instance.players[donationerPlayerNumber];

        FInt strengthDonatedAsFInt = FInt.Create( strengthDonated, false );
        // StrategicReservesLogic takes its share first and returns that amount, and only what
        // remains becomes surplus strength.
        FInt restrictionAmount = StrategicReservesLogic.Instance.ProcessDonationFromReinforcements( donationer, strengthDonatedAsFInt, null );
        
        strengthDonatedAsFInt -= restrictionAmount;
        if ( strengthDonatedAsFInt > 0 ) {
          // A positive remainder is scaled by the donor's AITechLevel and split between wave and
          // CPA surplus using two fixed fractional weights. A remainder at or below zero adds
          // nothing.
          donationer.SurplusWaveStrengthDonatedFromReinforcements += strengthDonatedAsFInt * donationer.AITechLevel * FInt.FromParts(0,900);
          donationer.SurplusCPAStrengthDonatedFromReinforcements += strengthDonatedAsFInt * donationer.AITechLevel * FInt.FromParts(0,100);
        }
        #endregion
        break;
      }
#endregion
#region ChangeAllySettings
      case GameCommandType.ChangeAllySettings:
        // ChangeAllySettings payload: four booleans, in order homeworld defense, other-planet
        // defense, attack assistance and independent attacks, written to the single
        // RoamingEnclaves logic instance.
        MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = GetBool(0);
        MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = GetBool(1);
        MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = GetBool(2);
        MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = GetBool(3);
        break;
#endregion
#region AIReplaceModule
      case GameCommandType.AIReplaceModule: {
        // AIReplaceModule payload: [0] owner player for the new module, [1] the module owner, [2]
        // the slot index, [3] the type expected in that slot, [4] the type to place. Each check
        // returns when the owner is missing, has no modules, is off-planet or the slot is out of
        // range.
        int ownerObjectNumber = GetInt( 1 );
        if ( ownerObjectNumber < 0 )
          return;
        ForegroundObject moduleOwner = Game.Instance.TryGetFgObject( ownerObjectNumber );
        if ( moduleOwner == null )
          return;
        if ( moduleOwner.Modules == null || moduleOwner.CurrentPlanet == null )
          return;
        int moduleIndex = GetInt( 2 );
        if ( moduleIndex < 0 )
          return;
        if ( moduleOwner.Modules.Length <= moduleIndex )
          return;
        ForegroundObject existingModule = moduleOwner.Modules[moduleIndex];
        if ( existingModule != null ) {
          ForegroundObjectType existingModuleType = ( ForegroundObjectType )GetInt( 3 );
          // The existing module is removed only if it still has the expected type. A slot holding
          // another type stays occupied, so the null check below fails and nothing is built.
          if ( existingModule.UnitData.Immutable.Type == existingModuleType ) {
            //it's the same as we thought it'd be, so just blow it away
            Game.Instance.players[existingModule.UnitData.PlayerNumber].Stats.LogSoldShip();
            // After Die, the parent link and the slot are both cleared so the creation step below
            // sees an empty slot, and both objects are flagged for an AI refresh.
            existingModule.Die( DeathCause.AIModuleBeingReplaced, null );
            existingModule.ParentShip = null;
            moduleOwner.Modules[moduleIndex] = null;
            existingModule.IsAIRefreshNeededNonSim = true;
            moduleOwner.IsAIRefreshNeededNonSim = true;
          }
        }
        if ( moduleOwner.Modules[moduleIndex] == null ) {
          //we're good to go
          int forPlayerNumber = GetInt( 0 );
          ForegroundObjectType intendedType = ( ForegroundObjectType )GetInt( 4 );
          // The new module is created at the owner's position, with the owner's action status, the
          // owner object and the slot index passed to AddFgObject.
          ForegroundObject newLiveModule = Game.Instance.AddFgObject( forPlayerNumber, moduleOwner.LocationCenter.X, moduleOwner.LocationCenter.Y, moduleOwner.CurrentPlanet, intendedType, moduleOwner.UnitData.PlayerNumber, false, false, true, true, false, true, true, moduleOwner.ActionStatus, moduleOwner, moduleIndex );
          if ( newLiveModule != null ) {
            if ( newLiveModule.UnitData.Immutable.EffectsLostBuiltAndScore )
              moduleOwner.UnitData.Player.Score += newLiveModule.UnitData.Immutable.BuildScore;
            // New units that are not fully skipped start their fade-in from 0, as ships bought by
            // the AI do further down.
            if ( !newLiveModule.UnitData.Immutable.IsAllProcessingSkipped )
              newLiveModule.FadeInAmount = 0;
            moduleOwner.IsAIRefreshNeededNonSim = true;
          }
        }
        break;
      }
#endregion
#region AICreateBarracks
      case GameCommandType.AICreateBarracks: {
        // AICreateBarracks payload: [0] new object number, [1] unit type, [2] player, [3] planet,
        // [4] and [5] position, [6] comma-separated carried unit types, optional [7] special mode.
        // A negative object number, or a planet number at or beyond the list size, stops the
        // command.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;
        ForegroundObjectType unitType = ( ForegroundObjectType )GetInt( 1 );
        int onBehalfOfPlayerNumber2 = GetInt( 2 );
        int ownerPlanetNumber = GetInt( 3 );
        string carriedUnitsString = GetString( 6 );
        // The carried list is split before the planet check, and each entry is later parsed with
        // Convert.ToInt32, so every entry must be an integer.
        string[] carriedUnitsStringSplit = carriedUnitsString.Split( new char[]{','} );
        int specialModeNumber = 0;
        if ( Data.Length > 7 )
          specialModeNumber = GetInt( 7 );
        if ( Game.Instance.planets.Count > ownerPlanetNumber ) {
          Planet planet = Game.Instance.planets[ownerPlanetNumber];
          Player onBehalfOfPlayer = Game.Instance.players[onBehalfOfPlayerNumber2];
          ForegroundObject newObject = Game.Instance.AddFgObject( forFgObject, GetInt( 4 ), GetInt( 5 ), planet, unitType, onBehalfOfPlayerNumber2, false, false, true, true, false, true, true, ActionStatus.Normal, null );
          if (newObject != null) {
            // Mode -570 enlists the barracks with ThreatFleetLogic and -45 marks it SpecialForces.
            // Any other mode, including the default 0, changes nothing.
            switch ( specialModeNumber ) {
              case -570: //Hostile barracks that can spawn threat fleets
                ThreatFleetLogic.Instance.EnlistUnit( newObject );
                break;
              case -45: //ARCHON Military Unit
                newObject.AIBehaviorType = AIBehaviorType.SpecialForces;
                break;
            }
            if (newObject.UnitData.Immutable.EffectsLostBuiltAndScore)
              onBehalfOfPlayer.Score += newObject.UnitData.Immutable.BuildScore;
            // The contained-unit list is replaced rather than appended to, so any earlier contents
            // are dropped.
            newObject.BarracksContainedUnits = new List<ForegroundObjectType>();
            foreach (string type in carriedUnitsStringSplit) {
              ForegroundObjectType carriedType = ( ForegroundObjectType )Convert.ToInt32(type);
              newObject.BarracksContainedUnits.Add( carriedType );
            }
          }
        }
        break;
      }
#endregion
#region StopUnit
      case GameCommandType.StopUnit: {
        #region Calculate
        // StopUnit payload: [0] comma-separated object list. Each unit loses its commands, is told
        // to hold its current location, and forgets preferred targets, unloading work and
        // formation offsets.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        #endregion
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject != null ) {
            fgObject.ClearCommands( true, true, AICommand > 0, true );
            fgObject.SetDestination( fgObject.LocationCenter, false, true );
            fgObject.PreferredTargetType = ForegroundObjectType.None;
            fgObject.PreferredTargetUnitType = null;
            // The zeroed offsets matter to the move helper, because a later formation move
            // recomputes offsets only for units whose X and Y offsets are both 0.
            fgObject.FormationOffsetX = 0;
            fgObject.FormationOffsetY = 0;
            fgObject.Unloading = false; 
            if ( fgObject.TransportUnloadQueue != null )
              fgObject.TransportUnloadQueue.Clear();
          }
        }
        break;
      }
#endregion
#region CancelUnload
      case GameCommandType.CancelUnload: {
        #region Calculate
        // CancelUnload payload: [0] object list. It only stops unloading and empties the unload
        // queue, leaving other commands in place.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        #endregion
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject != null ) {
            fgObject.Unloading = false;
            if ( fgObject.TransportUnloadQueue != null )
              fgObject.TransportUnloadQueue.Clear();
          }
        }
        break;
      }
#endregion
#region SetWormholePath
      case GameCommandType.SetWormholePath: {
        #region Calculate
        // SetWormholePath payload: [0] object list; [1] either 'A' followed by a planet number to
        // path there automatically, or planet numbers separated by ':' as an explicit route; [2]
        // attack-move mode; [3] append flag; [4] an extra int forwarded into each command;
        // optional [5] slowest group speed; optional [6] whether full wormholes may be used. An
        // empty object list or route string ends the command.
        string wormholeNumberString = GetString( 1 );
        if ( wormholeNumberString == "" )
          return;
        string objectsOrPlanets = GetString(0);
        if ( objectsOrPlanets == "" )
          return;
        string[] objectsOrPlanetsList = objectsOrPlanets.Split( new char[] { ',' } );
        int overrideInt = GetInt( 4 );
        // With [3] equal to 1, existing commands are kept and the hops are appended after them.
        // With any other value, each unit's commands are cleared before the hops are added.
        bool clearCommands = GetInt( 3 ) == 1;
        int attackMove = GetInt( 2 );
        int slowestGroupMoveSpeed = 0;
        if ( Data.Length > 5 )
          slowestGroupMoveSpeed = GetInt( 5 );
        // Defaults to true when the payload has no [6], and it reaches pathfinding only combined
        // with allowOffroadWormholes.
        bool allowWormholesFilledBeyondTheirRemainingCapacity = true;
        if ( Data.Length > 6 )
          allowWormholesFilledBeyondTheirRemainingCapacity = GetInt( 6 ) == 1;
        #endregion
        // Offroad routes start out allowed and are turned off for the whole order as soon as any
        // listed unit is AI-owned or a minor faction.
        bool allowOffroadWormholes = true;
        // Both failure messages and both branches share this flag, so the player sees at most one
        // failure message per command.
        bool alreadyReportedOffRoadBounceFail = false;
        if ( wormholeNumberString.StartsWith( "A" ) ) {
          #region AutoPathToWormhole
          Planet targetSourceWormholePlanet = null;
          try {
            // Everything after the 'A' must name an existing planet. A parse failure or bad index
            // is caught and ends the command.
            int targetPlanetNumber = Convert.ToInt32( wormholeNumberString.Replace( "A", "" ) );
            targetSourceWormholePlanet = Game.Instance.planets[targetPlanetNumber];
          } catch {
            return;
          }
          if ( targetSourceWormholePlanet == null || targetSourceWormholePlanet.IsObstacle )
            return;
          // Set when any listed unit is not a scout, and passed negated as the last pathfinding
          // argument. Like allowOffroadWormholes, it is updated before the exclusion checks, so
          // units excluded later still count.
          bool atLeastOneExplorer = false;
          UnitCommand wormholeCommand = null;
          // Units are grouped by the planet their route starts from, so each group needs only one
          // pathfinding call.
          Dictionary<Planet, List<ForegroundObject>> groupsOfDestinationWormholes = new Dictionary<Planet,List<ForegroundObject>>();
          Planet exitWormholePlanet = null;
          List<ForegroundObject> wormholeGroup = null;
          int startWormholeCommandCount = 0;

          foreach (string thisID in objectsOrPlanetsList) {
            int fgObjectNumber = Convert.ToInt32( thisID );
            ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
            if ( fgObject == null ) continue;

            bool debugLogging = AILoop.Debug_LogAILogicConcerningUnitID == fgObject.FGObjectNumber;
            #region Log
            if ( debugLogging )
              Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***GameCommand.Execute:SetWormholePath (auto-path branch) with FGObjectNumber ")
                .Add( fgObject.FGObjectNumber ).Add( Environment.NewLine )
                .Add("Target Planet: ").Add( targetSourceWormholePlanet.Name ).Add(" ").Add( targetSourceWormholePlanet.PlanetNumber ).Add(Environment.NewLine);
            #endregion
            if ( !fgObject.UnitData.Immutable.IsScout )
              atLeastOneExplorer = true;

            if ( ( allowOffroadWormholes && fgObject.UnitData.Player.Type == PlayerType.AI )
                || fgObject.ActionStatus == ActionStatus.MinorFaction )
              //too hard to bounce them, currently!
              allowOffroadWormholes = false;

            // A unit whose rollup holds enemy black hole machines is left out of the order unless
            // it is immune. The message and buzz go only to the local human owner, and only once.
            if ( fgObject.CurrentRollup != null 
                && fgObject.CurrentRollup.EnemyBlackHoleMachines.Count > 0
                && !fgObject.UnitData.Immutable.IsImmuneToBlackHoleMachines ) {
              //they have black hole machines in their rollup, that they can't go through!
              if ( !alreadyReportedOffRoadBounceFail
                  && fgObject.UnitData.Player.Type != PlayerType.AI 
                  && fgObject.UnitData.Immutable.MinorFactionStance == MinorFactionStance.NeverAMinorFaction 
                  && fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "WormholeOrderFailed_BlackHoleMachine" ) );
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                alreadyReportedOffRoadBounceFail = true;
              }
              #region Log
              if ( debugLogging )
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to black hole machine")
                  .Add( Environment.NewLine );
              #endregion
              continue;
            } else if ( targetSourceWormholePlanet.IsOffroad && 
                       ( !fgObject.UnitData.Immutable.IsHeroShip ) ) {
              //they're not a champion, so they can't go through!
              if ( !alreadyReportedOffRoadBounceFail
                  && fgObject.UnitData.Player.Type != PlayerType.AI 
                  && fgObject.UnitData.Immutable.MinorFactionStance == MinorFactionStance.NeverAMinorFaction 
                  && fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "WormholeOrderFailed_ChampionOnlyWormhole" ) );
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                alreadyReportedOffRoadBounceFail = true;
              }
              #region Log
              if ( debugLogging )
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to champion-only wormhole")
                  .Add( Environment.NewLine );
              #endregion
              continue;
            }

            // When the attack-move value is -67, units that already have commands are left as they
            // are, and only idle units are ordered.
            if ( attackMove == -67 ) {
              // auto
              if ( ( fgObject.CurrentCommands != null && fgObject.CurrentCommands.Count > 0) ) {
                #region Log
                if ( debugLogging )
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to already having commands and no override signal included in command")
                    .Add( Environment.NewLine );
                #endregion
                continue; //skip modifying commands in this scenario
              }
            }
            // Units that cannot use wormholes right now are excluded, for example a unit riding a
            // transport that is itself moving.
            if ( !fgObject.GetEffectiveCanGoThroughWormholes() ) {
              //condition will occur if a unit was in a transport, which itself is en route through a wormhole
              #region Log
              if ( debugLogging )
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to GetEffectiveCanGoThroughWormholes() returning false")
                  .Add( Environment.NewLine );
              #endregion
              continue; 
            }
            // Immobile units are kept only when they can set a gather point, or have a buy menu
            // with a build queue that allows one.
            if ( fgObject.UnitData.MoveSpeed <= 0
                && !fgObject.UnitData.Immutable.CanSetGatherPoint ) {
              if ( !( fgObject.UnitData.Immutable.BuyCategories.Length > 0
                  && fgObject.UnitData.Immutable.HasBuildQueue
                  && !fgObject.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu
                  ) ) {
                #region Log
                if ( debugLogging )
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to being immobile and not being able to set a gather-point for constructed units")
                    .Add( Environment.NewLine );
                #endregion
                continue; //don't set any commands on these!
              }
            }
            // The route normally starts at the unit's current planet. In append mode, if the last
            // queued command is a wormhole hop, it starts at that hop's target instead.
            exitWormholePlanet = fgObject.CurrentPlanet;
            wormholeCommand = null;
           
            if ( clearCommands && fgObject.CurrentCommands != null && fgObject.CurrentCommands.Count > 0 ) {
              wormholeCommand = fgObject.CurrentCommands[fgObject.CurrentCommands.Count - 1];
              if ( wormholeCommand.Type == UnitCommandType.Wormhole )
                exitWormholePlanet = wormholeCommand.TargetPlanet;
            }
            // A unit with neither a current planet nor a queued hop target has no starting planet
            // and is left out.
            if ( exitWormholePlanet == null ) {
              #region Log
              if ( debugLogging )
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to wormhole-planet == null")
                    .Add( Environment.NewLine );
              #endregion
              continue;
            }
            if ( !groupsOfDestinationWormholes.ContainsKey(exitWormholePlanet) )
              groupsOfDestinationWormholes[exitWormholePlanet] = new List<ForegroundObject>();
            wormholeGroup = groupsOfDestinationWormholes[exitWormholePlanet];
            wormholeGroup.Add( fgObject );
            #region Log
            if ( debugLogging )
              Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("no exclusion rule found, so adding unit to this planet group for auto-pathing")
                .Add( Environment.NewLine );
            #endregion
          }

          
          // One path is found per starting planet, using the first unit's owner for the
          // pathfinding rules. Groups already at the target are skipped and keep their commands.
          foreach (KeyValuePair<Planet,List<ForegroundObject>> kvp in groupsOfDestinationWormholes) {
            if ( kvp.Value == null || kvp.Value.Count == 0 )
              continue;
            if (kvp.Key == targetSourceWormholePlanet )
              continue; //no change

            // The last flag is true only when every listed unit is a scout.
            List<Planet> planets = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( kvp.Key, targetSourceWormholePlanet, kvp.Value[0].UnitData.PlayerNumber, allowOffroadWormholes && allowWormholesFilledBeyondTheirRemainingCapacity, false, allowOffroadWormholes, false, !atLeastOneExplorer );
            foreach (ForegroundObject fgObject in kvp.Value) {
              #region Log
              bool debugLogging = AILoop.Debug_LogAILogicConcerningUnitID == fgObject.FGObjectNumber;
              if ( debugLogging ) {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("now giving auto-path order to the planet-group including FGObjectNumber ")
                  .Add( fgObject.FGObjectNumber ).Add( Environment.NewLine ).Add("Path Length ").Add( planets.Count ).Add(":");
                for ( int i = 0; i < planets.Count; i++ ) {
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("Target Planet: ")
                    .Add(planets[i].Name).Add(" ").Add( planets[i].PlanetNumber ).Add(Environment.NewLine);
                }
              }
              #endregion
              if ( !clearCommands ) {
                fgObject.ClearCommands( true, true, AICommand > 0, true );
                #region Log
                if ( debugLogging ) {
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("clearing existing commands before adding wormhole commands")
                    .Add( Environment.NewLine );
                }
                #endregion
              }
              // Counting commands before and after adding the hops shows whether anything was
              // added. Only then does the local owner hear the wormhole sound, once for each unit
              // that gained a hop.
              startWormholeCommandCount = fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count;
              foreach ( Planet destPlanet in planets ) {

                wormholeCommand = UnitCommand.Create();
                wormholeCommand.Fill( UnitCommandType.Wormhole,
                    destPlanet.PlanetNumber,
                    attackMove,
                    overrideInt,
                    slowestGroupMoveSpeed
                    );
                fgObject.AddCommand( wormholeCommand, true, AICommand > 0 );
              }
              #region Play Sound
              if ( (fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count) > startWormholeCommandCount ) {
                if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )
                      == fgObject.UnitData.PlayerNumber )
                  Game.Instance.PlaySound( "Wormhole", SoundType.Interface );
              }       
              #endregion
            }
          }
          #endregion
        } else {
          #region Specified Path
          // Explicit route: each ':'-separated entry becomes one Wormhole command, so "12:15:20"
          // gives three hops targeting planets 12, 15 and 20.
          string[] specifiedWormholeNumbers = wormholeNumberString.Split(new char[]{':'});

          int startWormholeCommandCount = 0;
          foreach (string objectNumberString in objectsOrPlanetsList) {
            int objectNumber = Convert.ToInt32( objectNumberString );
            ForegroundObject fgObject = Game.Instance.TryGetFgObject( objectNumber );
            if ( fgObject == null ) continue;

            bool debugLogging = AILoop.Debug_LogAILogicConcerningUnitID == fgObject.FGObjectNumber;
            #region Log
            if ( debugLogging )
              Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***GameCommand.Execute:SetWormholePath (specified-path branch) with FGObjectNumber ")
                .Add( fgObject.FGObjectNumber ).Add( Environment.NewLine );
            #endregion

            if ( fgObject.CurrentRollup != null 
                && fgObject.CurrentRollup.EnemyBlackHoleMachines.Count > 0
                && !fgObject.UnitData.Immutable.IsImmuneToBlackHoleMachines ) {
              //they have black hole machines in their rollup, that they can't go through!
              if ( !alreadyReportedOffRoadBounceFail
                  && fgObject.UnitData.Player.Type != PlayerType.AI 
                  && fgObject.UnitData.Immutable.MinorFactionStance == MinorFactionStance.NeverAMinorFaction 
                  && fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "WormholeOrderFailed_BlackHoleMachine" ) );
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                alreadyReportedOffRoadBounceFail = true;
              }
              #region Log
              if ( debugLogging )
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to black hole machine on current planet")
                  .Add( Environment.NewLine );
              #endregion
              continue;
            }
            if ( attackMove == -67 ) {
              // auto
              if ( ( fgObject.CurrentCommands != null && fgObject.CurrentCommands.Count > 0) ) {
                #region Log
                if ( debugLogging )
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to already having commands and no override signal included in command")
                    .Add( Environment.NewLine );
                #endregion
                continue; //skip modifying commands in this scenario
              }
            }
            if ( !fgObject.GetEffectiveCanGoThroughWormholes() ) {
              //condition will occur if a unit was in a transport, which itself is en route through a wormhole
              if ( debugLogging ) {
                #region Log
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to GetEffectiveCanGoThroughWormholes() returning false")
                  .Add( Environment.NewLine );
                #endregion
              }
              // Unlike the auto-path branch, this branch buzzes for the local owner when a unit is
              // dropped for being unable to use wormholes or for being immobile.
              if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
              continue; 
            }
            if ( fgObject.UnitData.MoveSpeed <= 0
                && !fgObject.UnitData.Immutable.CanSetGatherPoint ) {
              if ( !( fgObject.UnitData.Immutable.BuyCategories.Length > 0
                  && fgObject.UnitData.Immutable.HasBuildQueue
                  && !fgObject.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu
                  ) ) {
                #region Log
                if ( debugLogging )
                  Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to being immobile and not being able to set a gather-point for constructed units")
                    .Add( Environment.NewLine );
                #endregion
                if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                  Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                continue;
              }
            }

            // Every planet on the route is checked, and a single offroad planet blocks non-hero
            // units from the whole order. Entries that fail to parse or index are caught and
            // skipped.
            bool blockedByChampionOnlyWormhole = false;
            foreach (string planetNumberString in specifiedWormholeNumbers) {
              try {
                  int planetNumber = Convert.ToInt32( planetNumberString );
                  Planet otherPlanet = Game.Instance.planets[planetNumber];
                  if ( otherPlanet.IsOffroad && !fgObject.UnitData.Immutable.IsHeroShip ) {
                    blockedByChampionOnlyWormhole = true;
                    break;
                  }
              } catch {
              }
            }
            if ( blockedByChampionOnlyWormhole ) {
              //they're not a champion, so they can't go through!
              if ( !alreadyReportedOffRoadBounceFail
                  && fgObject.UnitData.Player.Type != PlayerType.AI 
                  && fgObject.UnitData.Immutable.MinorFactionStance == MinorFactionStance.NeverAMinorFaction 
                  && fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "WormholeOrderFailed_ChampionOnlyWormhole" ) );
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                alreadyReportedOffRoadBounceFail = true;
              }
              #region Log
              if ( debugLogging )
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("excluding unit from wormhole order due to champion-only wormhole on path")
                  .Add( Environment.NewLine );
              #endregion
              continue;
            }

            if ( !clearCommands ) {
              fgObject.ClearCommands( true, true, AICommand > 0, true );
              #region Log
              if ( debugLogging ) {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("clearing existing commands before adding wormhole commands")
                  .Add( Environment.NewLine );
              }
              #endregion
            }
            startWormholeCommandCount = fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count;
            // Entries that fail to parse are caught and produce no command, so the route keeps the
            // remaining valid hops in their order.
            foreach (string planetNumberString in specifiedWormholeNumbers) {
              try {
                  int planetNumber = Convert.ToInt32( planetNumberString );
                  UnitCommand wormholeCommand = UnitCommand.Create();
                  wormholeCommand.Fill( UnitCommandType.Wormhole,
                      planetNumber,
                      attackMove,
                      overrideInt,
                      slowestGroupMoveSpeed
                      );
                  fgObject.AddCommand( wormholeCommand, true, AICommand > 0 );
              } catch {
              }
            }
            if ( (fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count) > startWormholeCommandCount ) {
              if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )
                    == fgObject.UnitData.PlayerNumber )
                Game.Instance.PlaySound( "Wormhole", SoundType.Interface );
            } 
          }
          #endregion
        }
        break;
      }
#endregion
#region AdjustBuyQueue
      case GameCommandType.AdjustBuyQueue: {
        #region Calculate
        // AdjustBuyQueue payload: [0] the object, [1] unit type, [2] count change, [3] position
        // move, optional [4] the in-progress item being edited (default -1), optional [5] a count
        // followed by that many sub-module values starting at [6]. For example, [5] equal to 2
        // reads [6] and [7].
        int fgunitNumber = GetInt(0);
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgunitNumber );
        #endregion
        if ( fgObject != null ) {
          // Objects that are off every planet or marked for removal are not changed.
          if ( fgObject.CurrentPlanet != null 
              && !fgObject.ToBeRemoved ) {
            ForegroundObjectType unitType = ( ForegroundObjectType )GetInt( 1 );
            int adjustBy = GetInt(2);
            int moveBy = GetInt(3);
            int targetInProgressEditingItemNumber = -1;
            if ( Data.Length > 4 ) 
              targetInProgressEditingItemNumber = GetInt( 4 );
            List<int> addSubModuleBuyQueueTypes = null;
            if ( Data.Length > 5 ) {
              int count = GetInt( 5 );
              addSubModuleBuyQueueTypes = new List<int>();
              for ( int i = 0; i < count; i++ )
                addSubModuleBuyQueueTypes.Add( GetInt( 6 + i ) );
            }
            // A nonzero count change takes precedence. Otherwise a nonzero move shifts the item
            // one way or the other according to its sign, and both zero does nothing.
            if ( adjustBy != 0 )
              fgObject.AdjustBuyQueue( unitType, adjustBy, targetInProgressEditingItemNumber, addSubModuleBuyQueueTypes );
            else if ( moveBy != 0 )
              fgObject.AdjustBuyQueuePosition( unitType, moveBy > 0, targetInProgressEditingItemNumber );
          }
        }
        break;
      }
#endregion
#region AIBuyShip
      case GameCommandType.AIBuyShip: {
        // AIBuyShip payload: [0] new object number (a negative one stops the command), [1] type,
        // [2] player, [3] planet, [4] and [5] position, [6] a parent object number or a negative
        // marker value, optional [7] a train group number.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;
        ForegroundObjectType unitType = ( ForegroundObjectType )GetInt( 1 );
        int ownerPlanetNumber = GetInt( 3 );
        int parentObjectNumber = GetInt( 6 );
        int onBehalfOfPlayerNumber2 = GetInt( 2 );
        int overrideInt = -1;
        if ( Data.Length > 7 )
          overrideInt = GetInt( 7 );
        bool cloakedHere = parentObjectNumber == -34;
        bool cloakedPending = parentObjectNumber == -35;
        bool pendingUnit = parentObjectNumber == -38;
        // Marker values -33, -34, -35 and -38 all make spawningAlive true, and it is passed to
        // AddFgObject twice. Markers -35 and -38 also change the action status after creation.
        bool spawningAlive = (parentObjectNumber == -33 || cloakedHere || cloakedPending || pendingUnit);
        if ( Game.Instance.planets.Count > ownerPlanetNumber ) {
          Planet planet = Game.Instance.planets[ownerPlanetNumber];
          ForegroundObject parentSubroutine = Game.Instance.TryGetFgObject( parentObjectNumber );
          // A non-negative parent number must name an existing object, or nothing is created.
          if ( parentObjectNumber >= 0 && parentSubroutine == null )
            return;

          bool overridesCap = false;
          Player onBehalfOfPlayer = Game.Instance.players[onBehalfOfPlayerNumber2];
          if ( onBehalfOfPlayer != null ) {
            // The player's entry for this type can be null, and the command then stops before any
            // cap check.
            if ( onBehalfOfPlayer.UnitTypes[( int )unitType] == null )
              return; //can happen for some odd ownership situations
            ForegroundUnitType buyType = onBehalfOfPlayer.UnitTypes[( int )unitType];
            if ( buyType.Immutable.OverridesAbsoluteAIPerPlanetShipCap )
              overridesCap = true;
            // When a parent exists, the new unit counts as its guard, so the parent's per-type
            // guard cap is checked first.
            if ( parentSubroutine != null && !parentSubroutine.GetCanHaveAdditionalGuardOfType( unitType ) )
              return; //per-planet guard cap would be exceeded!
          }
          // Unless the type overrides it, nothing is added once TeamUnits[1] on the planet holds
          // more than 5000 allied units.
          if ( !overridesCap )
            if ( planet.TeamUnits[1].AlliedUnits.Count > 5000 )
              return;
          // Marker -97 creates the unit with minor-faction status; every other value uses Normal.
          ForegroundObject newObject = Game.Instance.AddFgObject( forFgObject, GetInt( 4 ), GetInt( 5 ), planet, unitType, onBehalfOfPlayerNumber2, false, false, false, true, false, spawningAlive, spawningAlive, parentObjectNumber == -97 ? ActionStatus.MinorFaction : ActionStatus.Normal, null );
          if ( newObject == null )
            return;
          if ( newObject.UnitData.Immutable.EffectsLostBuiltAndScore )
            onBehalfOfPlayer.Score += newObject.UnitData.Immutable.BuildScore;
          if ( !newObject.UnitData.Immutable.IsAllProcessingSkipped )
            newObject.FadeInAmount = 0;
          // A parent makes the new unit guard it, and the marker values then choose special
          // behavior such as SpecialForces, strategic reserve, threat fleet enlistment or free
          // roaming.
          if ( parentSubroutine != null )
            newObject.SetGuardingObject( parentSubroutine, true );
          if ( parentObjectNumber == -45 ) {
            newObject.AIBehaviorType = AIBehaviorType.SpecialForces;
          } else if ( parentObjectNumber == -570 ) {
            ThreatFleetLogic.Instance.EnlistUnit( newObject );
          } else if ( parentObjectNumber == -460 ) {
            newObject.AIBehaviorType = AIBehaviorType.StrategicReserve;
          } else if ( parentObjectNumber == -165 ) {
            newObject.AIBehaviorType = AIBehaviorType.Normal;
            //leave homeworld
          } else if ( parentObjectNumber == -48 ) {
            newObject.AIBehaviorType = AIBehaviorType.Normal;
            newObject.SetIsFreeRoaming( true );
          }
          // Marker -35 resets the status to Normal and -38 to Zombie after creation.
          if ( cloakedPending ) {
            newObject.ActionStatus = ActionStatus.Normal;
          } else if ( pendingUnit ) {
            newObject.ActionStatus = ActionStatus.Zombie;
          }
          if ( newObject.UnitData.Immutable.ShipType == ShipType.Command_Station
              && newObject.CurrentPlanet != null ) { //probably impossible, but checked for safety's sake
            // A new command station takes control of its planet for its owner.
            newObject.CurrentPlanet.SetControllingPlayer( newObject.UnitData.PlayerNumber );
          }
          // A train group number of zero or more passes the unit to AIPlotLogic_AstroTrains, and
          // the default -1 skips that step.
          if (overrideInt >= 0) {
            AIPlotLogic_AstroTrains.Instance.HandleCreationOfTrainForGroup( newObject, overrideInt );
          }
          if (onBehalfOfPlayer.Type != PlayerType.AI 
              && newObject.ActionStatus == ActionStatus.Normal) 
            onBehalfOfPlayer.Stats.LogBuiltShip( newObject.UnitData.Immutable.Type );

          // AI units of types that send a chat message announce themselves after game second 0,
          // but only when the planet links to at least one planet without an AI-owned command
          // station.
          if ( newObject.UnitData.Immutable.SendsChatMessageOnCreation
              && newObject.UnitData.Player.Type == PlayerType.AI
              && planet != null
              && Game.Instance.GameSecond > 0
              ) {
            //this can include the various AI fleets appearing, and outposts appearing in one-off NPC fights
            bool foundEnemyPlanetLink = false;
            foreach ( Planet linkedPlanet in planet.LinkedPlanets ) {
              if ( linkedPlanet.OrbitalCommandStation == null 
                  || linkedPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI ) {
                foundEnemyPlanetLink = true;
                break;
              }
            }
            if ( foundEnemyPlanetLink )
              ZenmevelGUIManager.Instance.AddLocalMessage( newObject.UnitData.Immutable.TypeName + Language.Current.GetValue("ShipAddedOn") + planet.Name );
          }
          // A new hero queues its owner's last chosen module loadout, one buy per slot. A loadout
          // of [A, None, B] queues A for slot 0 and B for slot 2, each first mapped through
          // GetAutoUpgradeModuleTypeForBaseModuleType.
          if ( newObject.UnitData.Immutable.IsHeroShip ) {
            //queue up the hero's last chosen module loadout
            for ( int i = 0; i < newObject.UnitData.Player.LastChosenHeroUnitModuleLoadout.Count; i++ ) {
              ForegroundObjectType moduleType = newObject.UnitData.Player.LastChosenHeroUnitModuleLoadout[i];
              if ( moduleType == ForegroundObjectType.None )
                continue;
              moduleType = newObject.UnitData.GetAutoUpgradeModuleTypeForBaseModuleType( moduleType );
              List<int> moduleList = new List<int>();
              moduleList.Add( i );
              newObject.AdjustBuyQueue( moduleType, 1, -1, moduleList );
            }
          }
        }
        break;
      }
#endregion
#region RebuildShip
      case GameCommandType.RebuildShip: {
        // RebuildShip payload: [0] new object number, [1] the object to rebuild, [2] the object
        // doing the rebuild. If either one is self-building or fading out, the command stops, with
        // a buzz from StopIfSelfBuilding.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;
        int onObjectNumber = GetInt( 1 );
        int offObjectNumber = GetInt( 2 );
        if (StopIfSelfBuilding( onObjectNumber ) || StopIfSelfBuilding( offObjectNumber ))
          return;
        ForegroundObject onObject = Game.Instance.TryGetFgObject( onObjectNumber );
        ForegroundObject offObject = Game.Instance.TryGetFgObject( offObjectNumber );
        if ( onObject != null && offObject != null ) {
          // Rebuilding needs the remains on a planet and not marked for removal, a living
          // rebuilder that is not marked for removal, and a RebuildsInto type other than None.
          if ( onObject.CurrentPlanet != null 
              && !onObject.ToBeRemoved 
              && offObject.Health > 0
              && !offObject.ToBeRemoved
              && onObject.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None ) {
            // Types flagged CannotBeRebuiltWithoutCommandStation need a command station on the
            // planet owned by the same team as the remains.
            if ( onObject.UnitData.Immutable.CannotBeRebuiltWithoutCommandStation
                && ( onObject.CurrentPlanet.OrbitalCommandStation == null
                  || !Player.AreSameTeam( onObject.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, onObject.UnitData.PlayerNumber )
                  )
                )
              return;

            // When the rebuilt type stalls command station construction after death and the
            // planet's stall time is still in the future, the command returns without rebuilding.
            if ( onObject.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None
                && DatabaseContent.ImmutableUnitTypes[( int )onObject.UnitData.Immutable.RebuildsInto].OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0
                && onObject.CurrentPlanet != null
                && onObject.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond
              )
              return;

            bool forPlayerCountActually = !(onObject.UnitData.Player.Type == PlayerType.AI);
            ForegroundObject newObject = Game.Instance.AddFgObject( forFgObject, onObject.LocationCenter.X, onObject.LocationCenter.Y, onObject.CurrentPlanet, onObject.UnitData.Immutable.RebuildsInto, onObject.UnitData.PlayerNumber, false, true, false, false, true, false, false, ActionStatus.Normal, null );
            if ( newObject != null ) {
              // The remains are removed only after the new object exists. The score goes to the
              // rebuilder's owner, and only when the remains' owner is not AI.
              Game.Instance.RemoveFgObject( onObject, true );
              if ( forPlayerCountActually ) {
                if ( newObject.UnitData.Immutable.EffectsLostBuiltAndScore )
                  offObject.UnitData.Player.Score += newObject.UnitData.Immutable.BuildScore;
              }
              if ( newObject.UnitData.Player.Type != PlayerType.AI && newObject.ActionStatus == ActionStatus.Normal ) 
                newObject.UnitData.Player.Stats.LogBuiltShip( newObject.UnitData.Immutable.Type );
              // Once the rebuild starts, the rebuilder's ability recharge is reset and its assist
              // target is cleared.
              offObject.SetAbilityRecharge( true );
              offObject.SetObjectToAssist( null, "rebd", false );
              // The new object starts with part of its cost already stored: half normally, or one
              // hundredth for types whose base costs total at least 500000. A 1000-metal unit
              // stores 500, and a 600000-metal unit stores 6000.
              if ( ( newObject.UnitData.Immutable.BaseMetalCost + newObject.UnitData.Immutable.BaseOtherMetalCost ) >= 500000 )
                newObject.SetStoredBuildResources( ( FInt )newObject.UnitData.MetalCost / 100, false );
              else
                newObject.SetStoredBuildResources( ( FInt ) newObject.UnitData.MetalCost / 2, false );
            } else if ( onObject.UnitData.Player.Type == PlayerType.AI
                || onObject.UnitData.Player.UnitTypes[( int )onObject.UnitData.Immutable.RebuildsInto].GetShipCapRemaining( onObject.CurrentPlanet ) <= 0
                ) {
              //kill the object, since it was hypothetically built but then something happened and it's no longer valid
              if ( onObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", 
                      onObject.UnitData.Player.UnitTypes[( int )onObject.UnitData.Immutable.RebuildsInto].Immutable.ShortName + " " +
                      Language.Current.GetValue("ShipRebuildFailed1") + onObject.CurrentPlanet.Name + Language.Current.GetValue("ShipRebuildFailed2"),
                      FontType.ChatText, ColorMath.Gold ) );
              // Removal here covers only the AI-owner and exhausted-cap cases; any other creation
              // failure leaves the remains in place.
              Game.Instance.RemoveFgObject( onObject, true );
            }
          }
        }
        break;
      }
#endregion
#region PlaceNewShip / PlaceConstructionTemplate
      case GameCommandType.PlaceNewShip:
      case GameCommandType.PlaceConstructionTemplate: {
        // PlaceNewShip and PlaceConstructionTemplate payload: [0] comma-separated object numbers,
        // [1] the builder, [2] the type, [3] the player, [4] the planet, [5] the point or points,
        // [7] equal to 1 to skip spots near other objects, optional [9] must-place flag, optional
        // [10] skip-collision flag.
        string objectNumbersString = GetString(0);
        string[] objectNumbersStringList = objectNumbersString.Split(',');
        List<int> objectNumbers = new List<int>();
        
        for (int i = 0; i < objectNumbersStringList.Length; i++) {
          string numberString = objectNumbersStringList[i];
          int theInt;
          // TryParse drops entries that are not integers instead of throwing, so the number list
          // can end up shorter than the entry list.
          if (int.TryParse(numberString, out theInt)) {
            objectNumbers.Add(theInt);
          }
        }

        int buildFGObjectNumber = GetInt(1);
        if (StopIfSelfBuilding( buildFGObjectNumber ))
          return;
        ForegroundObjectType unitToBuild = (ForegroundObjectType)GetInt(2);
        int onBehalfOfPlayerNumber2 = GetInt(3);

        ForegroundObject buildObject = Game.Instance.TryGetFgObject( buildFGObjectNumber );
        ForegroundObjectType buildObjectType = buildObject == null ? ForegroundObjectType.None : buildObject.UnitData.Immutable.Type;
        
        bool mustBePlaced = false;
        if ( Data.Length > 9 )
          mustBePlaced = GetInt( 9 ) == 1;

        bool skipCollisionCheck = false;
        if ( Data.Length > 10 )
          skipCollisionCheck = GetInt( 10 ) == 1;

        int ownerPlanetNumber = GetInt( 4 );

        bool onlyPlaceIfNotOnTopOfResource = GetInt(7) == 1;

        List<ZenmevelPoint> sourcePoints = new List<ZenmevelPoint>();
        // PlaceNewShip reads [5] and [6] as one X and Y. A template reads [5] as 'x,y' pairs
        // joined by '@', such as "10,20@30,40", and skips any pair without exactly two integers.
        switch ( Type ) {
          case GameCommandType.PlaceNewShip:
            sourcePoints.Add( ZenmevelPoint.Create( GetInt( 5 ), GetInt( 6 ) ) );
            break;
          case GameCommandType.PlaceConstructionTemplate:
            string sourcePointsString = GetString( 5 );
            string[] sourcePointsStringSplit = sourcePointsString.Split( new char[] { '@' } );
            foreach (string sourcePointString in sourcePointsStringSplit) {
              string[] possiblePoint = sourcePointString.Split( new char[] { ',' } );
              if ( possiblePoint.Length != 2 )
                continue;
              int theIX;
              if ( !int.TryParse( possiblePoint[0], out theIX ) )
                continue;
              int theIY;
              if ( !int.TryParse( possiblePoint[1], out theIY ) )
                continue;
              sourcePoints.Add( ZenmevelPoint.Create( theIX, theIY ) );
            }
            break;
        }
        List<ForegroundObject> otherNewObjects = new List<ForegroundObject>();
        AddFGObjectFailureReason failureReason;
        // Numbers and points pair up by index, and the loop stops at the shorter list. A negative
        // number skips its point.
        for (int i = 0; i < objectNumbers.Count && i < sourcePoints.Count; i++) {
          int forFgObjectNumber = objectNumbers[i];
          if ( forFgObjectNumber < 0 ) continue;
          ZenmevelPoint sourcePoint = sourcePoints[i];
          if ( DatabaseContent.UnitTypes[( int )unitToBuild] != null ) {
            ForegroundUnitType inProgressType = DatabaseContent.UnitTypes[( int )unitToBuild];
            if ( inProgressType != null ) {
              // Types that cost shadow capacitor are skipped when a valid player holds too little.
              // The cost is deducted only after each successful placement below.
              if ( inProgressType.Immutable.ShadowCapacitorCost > 0 ) {
                if ( onBehalfOfPlayerNumber2 >= 0 && onBehalfOfPlayerNumber2 < Game.Instance.players.Length ) {
                  Player onBehalfOfPlayer = Game.Instance.players[ onBehalfOfPlayerNumber2 ];
                  if ( onBehalfOfPlayer.StoredShadowCapacitor < inProgressType.Immutable.ShadowCapacitorCost )
                    continue; //We don't have enough shadow capacitor to build this
                }
              }
              // The spot search runs only when collision checks are skipped or resource spots must
              // be avoided.
              if ( skipCollisionCheck || onlyPlaceIfNotOnTopOfResource ) {
                bool skipThisOne = false;
                while ( true ) {
                  bool found = false;
                  foreach ( ForegroundObject otherFG in Game.Instance.planets[ownerPlanetNumber].FgPlayerUnits ) {
                    // The coarse range test is a quick first rejection, and the exact distance is
                    // computed only for objects it does not rule out.
                    if ( Mat.VeryBasicWrongRange(sourcePoint, otherFG.LocationCenter) 
                        >= inProgressType.Immutable.LoneUnitRadius + otherFG.UnitData.Immutable.LoneUnitRadius )
                      continue; //definitely out of range
                    // The search ignores objects placed earlier in this same command; they are
                    // passed to AddFgObject in otherNewObjects instead.
                    if ( otherNewObjects.Contains( otherFG ) )
                      continue;
                    if ( Mat.DistanceBetweenPoints( sourcePoint, otherFG.LocationCenter )
                        >= inProgressType.Immutable.LoneUnitRadius + otherFG.UnitData.Immutable.LoneUnitRadius )
                      continue;
                    found = true;
                    break;
                  }
                  if ( !found ) {
                    List<OtherObject> otherResources = Game.Instance.planets[ownerPlanetNumber].FgResources;
                    foreach ( OtherObject otherO in otherResources ) {
                      // A resource blocks a spot within the unit's radius plus 210.
                      if ( Mat.VeryBasicWrongRange(sourcePoint, otherO.LocationCenter) 
                        >= inProgressType.Immutable.LoneUnitRadius + 210 )
                        continue; //definitely out of range
                      if ( Mat.DistanceBetweenPoints( sourcePoint, otherO.LocationCenter )
                          >= inProgressType.Immutable.LoneUnitRadius + 210 )
                        continue;
                      found = true;
                      break;
                    }
                  }
                  if ( !found )
                    break; //we're done, it's fine to place it here
                  // With resource avoidance on, a blocked point is skipped. Otherwise the point
                  // moves right by twice the unit's radius and is tested again, so radius 100
                  // tries X, X+200, X+400 and so on until a free spot turns up.
                  if ( onlyPlaceIfNotOnTopOfResource ) {
                    //skip this guy, and try the next one, because we should not have a collision here
                    skipThisOne = true;
                    break;
                  }
                  //a collision -- keep expanding the radius a bit until we find a place that isn't hitting stuff
                  sourcePoint.X += inProgressType.Immutable.LoneUnitRadius + inProgressType.Immutable.LoneUnitRadius;
                }
                if ( skipThisOne )
                  continue; //for the mass-place stuff
              }
            }
          }

          // mustBePlaced and skipCollisionCheck come from [9] and [10]. The flag built from
          // buildObjectType is false only when the builder is a colony ship.
          ForegroundObject newObject = Game.Instance.AddFgObject( forFgObjectNumber, sourcePoint.X, sourcePoint.Y, Game.Instance.planets[ownerPlanetNumber], unitToBuild, onBehalfOfPlayerNumber2, false, true, mustBePlaced, false, false, false, false, ActionStatus.Normal, null, -1, skipCollisionCheck, false, false, buildObjectType != ForegroundObjectType.ColonyShip, otherNewObjects, out failureReason );
          if ( newObject == null )
            continue;
          otherNewObjects.Add( newObject );
          // The builder is looked up again after every placement, and it dies if it is consumed by
          // buying.
          ForegroundObject buildObjectToDestroy = Game.Instance.TryGetFgObject( buildFGObjectNumber );
          if (buildObjectToDestroy != null) {
            if (buildObjectToDestroy.UnitData.Immutable.IsConsumedAfterBuy) {
              buildObjectToDestroy.Die( DeathCause.ColonyShipBeingConsumedByPlacingSomething, null );
            }
          }
          if ( newObject.UnitData.Immutable.ShadowCapacitorCost > 0 )
            newObject.UnitData.Player.DeductShadowCapacitor( newObject.UnitData.Immutable.ShadowCapacitorCost );
        }
 
        break;
      }
#endregion
#region ReclaimUnits
      case GameCommandType.ReclaimUnits: {
        // ReclaimUnits payload: [0] new object number, [1] player, [2] planet, [3] the value
        // passed to SetHealth, [4] and [5] location, [6] type, [7] equal to 1 to allow going over
        // the ship cap. Negative object or player numbers stop the command.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;

        ZenmevelPoint scrappingLocation = ZenmevelPoint.Create( GetInt( 4 ), GetInt( 5 ) );
        int onBehalfOfPlayerNumber2 = GetInt( 1 );
        if ( onBehalfOfPlayerNumber2 < 0 )
          return;
        Player reclaimingPlayer = Game.Instance.players[onBehalfOfPlayerNumber2];
        
        ForegroundObjectType reclaimUnitType = ( ForegroundObjectType )GetInt( 6 );
        if ( reclaimingPlayer.UnitTypes[( int )reclaimUnitType] == null )
          return;
        ForegroundUnitType reclaimType = reclaimingPlayer.UnitTypes[( int )reclaimUnitType];
        // A non-AI player needs enough spare energy for a type that uses energy, or no ship is
        // created.
        if ( reclaimingPlayer.Type != PlayerType.AI 
            && reclaimType.EnergyUse > reclaimingPlayer.GetNetEnergyMinusBuffer() && reclaimType.EnergyUse > 0 )
          return;//this reclaimed ship would put us in the negative energy, which we can't have :)

        int reclaimedPercent = GetInt( 3 );
        bool allowOverShipCap = GetInt( 7 ) == 1;
        AddFGObjectFailureReason failureReason;
        // Without permission to go over the cap, the ship is created with Zombie status.
        // ParasitesSkipShipCap in the game options turns the cap-skip argument on regardless,
        // while the status still follows [7].
        ForegroundObject newShip = Game.Instance.AddFgObject( forFgObject, scrappingLocation.X, scrappingLocation.Y, Game.Instance.planets[GetInt(2)], reclaimUnitType, onBehalfOfPlayerNumber2, false, false, false, false, false, Game.Instance.Options.ParasitesSkipShipCap ? true : allowOverShipCap, true, allowOverShipCap ? ActionStatus.Normal : ActionStatus.Zombie, null, -1, false, false, true, false, null, out failureReason );
        if (newShip != null) {
          newShip.SetHealth( reclaimedPercent, false, false, false, null );
          newShip.LocationCenter = scrappingLocation;
          // The new ship heads to a rally post when its owner's settings ask for that, a suitable
          // post exists and the ship can move. Otherwise it heads to the nearest allied repair
          // station, if there is one.
          if (newShip.CurrentRollup != null) {
            if ( newShip.UnitData.Player.GalaxySettings.ReclaimedShipsRallyToRallyPost 
                && ( ( !newShip.UnitData.Player.GalaxySettings.NoRallyingToAlliedRallyPost
                        && newShip.CurrentRollup.AlliedRallyPosts.Count > 0 )
                    || ( newShip.UnitData.Player.GalaxySettings.NoRallyingToAlliedRallyPost
                        && newShip.CurrentMyRollup.MyRallyPosts.Count > 0 )
                    )
                && ( newShip.UnitData.MoveSpeed > 0 )
                ) {
              ZenmevelPoint rallyPoint;
              // NoRallyingToAlliedRallyPost picks from the owner's own rally posts instead of
              // allied ones, and in both cases the post is drawn from GameRandomSim.
              if ( newShip.UnitData.Player.GalaxySettings.NoRallyingToAlliedRallyPost )
                rallyPoint = newShip.CurrentMyRollup.MyRallyPosts[Game.Instance.GameRandomSim.Next( 0, newShip.CurrentMyRollup.MyRallyPosts.Count )].LocationCenter;
              else 
                rallyPoint = newShip.CurrentRollup.AlliedRallyPosts[Game.Instance.GameRandomSim.Next( 0, newShip.CurrentRollup.AlliedRallyPosts.Count )].LocationCenter;
              newShip.SetDestination( rallyPoint, false, false );
            } else {
              ForegroundObject closestRepairStation = null;
              int closestDistance = -1;
              foreach ( ForegroundObject fgObject in newShip.CurrentRollup.AlliedRepairStations ) {
                // The first station is taken unconditionally, and later ones replace it only when
                // strictly closer.
                int distanceToPoint = Mat.ApproxDistanceBetweenPointsFast( fgObject.LocationCenter, newShip.LocationCenter, closestDistance );
                if ( closestRepairStation == null || distanceToPoint < closestDistance ) {
                  closestRepairStation = fgObject;
                  closestDistance = distanceToPoint;
                }
              }
              if ( closestRepairStation != null )
                newShip.SetDestination( closestRepairStation.LocationCenter, false, false );
            }
          }
        }

        // Both stats are logged after the creation attempt, whatever its outcome.
        Game.Instance.players[onBehalfOfPlayerNumber2].Stats.LogBuiltShip( reclaimUnitType );
        Game.Instance.players[onBehalfOfPlayerNumber2].Stats.LogReclaimedShip();

        break;
      }
#endregion
#region MetamorphoseUnits
      case GameCommandType.MetamorphoseUnit: {
        // MetamorphoseUnit payload: [0] new object number, [1] the object to transform. The source
        // must exist, not be marked for removal, be at full health and have a BecomesAtFullHealth
        // type.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;

        int onFgObjectNumber = GetInt( 1 );
        ForegroundObject onFgObject = Game.Instance.TryGetFgObject( onFgObjectNumber );
        if ( onFgObject == null )
          return;
        if ( onFgObject.ToBeRemoved || onFgObject.Health < onFgObject.UnitData.MaxHealth || onFgObject.UnitData.Immutable.BecomesAtFullHealth == ForegroundObjectType.None )
          return;
        // Only owners of PlayerType.Player are checked for spare energy before the new form
        // appears.
        if ( onFgObject.UnitData.Player.Type == PlayerType.Player ) {
          ForegroundUnitType startType = onFgObject.UnitData.Player.UnitTypes[( int )onFgObject.UnitData.Immutable.BecomesAtFullHealth];
          if ( startType.EnergyUse > 0 && startType.EnergyUse > onFgObject.UnitData.Player.GetNetEnergyMinusBuffer() ) 
            return;//not enough energy
        }

        // The new form takes the source's planet, owner, position and rotation. Only after it
        // exists is the source set to 0 health and killed.
        ForegroundObject startBecomingObject = Game.Instance.AddFgObject( forFgObject, onFgObject.LocationCenter.X, onFgObject.LocationCenter.Y, onFgObject.CurrentPlanet, onFgObject.UnitData.Immutable.BecomesAtFullHealth, onFgObject.UnitData.PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal, null );
        if ( startBecomingObject != null ) {
          startBecomingObject.RotationRadiansSim = onFgObject.RotationRadiansSim;
          startBecomingObject.LocationCenter = onFgObject.LocationCenter;
          if ( startBecomingObject.UnitData.Immutable.EffectsLostBuiltAndScore )
            Game.Instance.players[startBecomingObject.UnitData.PlayerNumber].Stats.LogBuiltShip( startBecomingObject.UnitData.Immutable.Type );
          onFgObject.SetHealth( 0, false, false, false, null );
          onFgObject.Die( DeathCause.BrokenGolemMetamorphingIntoNormalVersion, null );
          Game.Instance.PlaySound( "GolemComplete", SoundType.Alerts );
          ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "",
                        onFgObject.UnitData.Player.Name + " " + Language.Current.GetValue("CoopCompletedRebuilding")
                        + " " + startBecomingObject.UnitData.Immutable.TypeName,
                        FontType.ChatText, ColorMath.Gold ) );
          if (startBecomingObject.UnitData.Player.Type != PlayerType.AI 
              && startBecomingObject.ActionStatus == ActionStatus.Normal)
            startBecomingObject.UnitData.Player.Stats.LogBuiltShip( startBecomingObject.UnitData.Immutable.Type );
          // AI progression comes from the source when it has a positive amount, and otherwise from
          // the new form.
          if ( onFgObject.UnitData.PositiveAIProgressionOnMetamorphosis > 0 )
            Player.IncrementAIProgression( onFgObject.UnitData.PositiveAIProgressionOnMetamorphosis, onFgObject.UnitData.Immutable.TypeName );
          else if ( startBecomingObject.UnitData.PositiveAIProgressionOnMetamorphosis > 0 )
            Player.IncrementAIProgression( startBecomingObject.UnitData.PositiveAIProgressionOnMetamorphosis, startBecomingObject.UnitData.Immutable.TypeName );
        }
        break;
      }
#endregion
#region ReplicateUnits
      case GameCommandType.ReplicateUnit: {
        // ReplicateUnit payload: [0] new object number, [1] the object to copy. Units inside a
        // transport are not copied, and neither are non-AI units already at their type's absolute
        // cap.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;

        int onFgObjectNumber = GetInt( 1 );
        ForegroundObject onFgObject = Game.Instance.TryGetFgObject( onFgObjectNumber );
        if ( onFgObject == null )
          return;
        if ( onFgObject.CurrentPlanet == null )
          return; //Attempt to replicate a unit already in a transport
        if ( onFgObject.UnitData.Player.Type != PlayerType.AI && onFgObject.UnitData.Player.GetUnitTypeCount( onFgObject.UnitData.Immutable.Type ) >= onFgObject.UnitData.Immutable.AbsoluteShipCap )
          return; //Too many of these guys!

        ForegroundObject replicatedObject = Game.Instance.AddFgObject( forFgObject, onFgObject.LocationCenter.X, onFgObject.LocationCenter.Y, onFgObject.CurrentPlanet, onFgObject.UnitData.Immutable.Type, onFgObject.UnitData.PlayerNumber, false, false, false, true, false, true, true, ActionStatus.Normal, null );
        if ( replicatedObject != null ) {
          // Both the copy and the original have their health multiplied by
          // ReplicationHealthMultiplier, so a multiplier of 0.5 on an original at 800 leaves it at
          // 400.
          replicatedObject.SetHealth( ( int )( ( FInt )replicatedObject.Health * replicatedObject.UnitData.Immutable.ReplicationHealthMultiplier ), false, false, false, null );
          onFgObject.SetHealth( ( int )( ( FInt )onFgObject.Health * onFgObject.UnitData.Immutable.ReplicationHealthMultiplier ), false, false, false, null );
          replicatedObject.RotationRadiansSim = onFgObject.RotationRadiansSim;
          replicatedObject.LocationCenter = onFgObject.LocationCenter;
          // The copy joins every control group the original belongs to and takes over its
          // selection state.
          if (onFgObject.ControlGroup != null) {
            for ( int i = 0; i < 10; i++ ) {
              if ( replicatedObject.ControlGroup == null )
                replicatedObject.ControlGroup = new ForegroundObject.ControlGroupTracker( replicatedObject );
              if ( onFgObject.ControlGroup[i] )
                replicatedObject.ControlGroup.Set( i, true, true );
            }
          }
          if ( onFgObject.IsSelectedNonSim )
            replicatedObject.IsSelectedNonSim = true;
          // Non-AI copies in Normal status inherit attack-move, free roaming, focal point,
          // destination, and copies of queued Move and Wormhole commands. Other command types are
          // not copied.
          if (replicatedObject.UnitData.Player.Type != PlayerType.AI
              && replicatedObject.ActionStatus == ActionStatus.Normal) {
            replicatedObject.UnitData.Player.Stats.LogBuiltShip( replicatedObject.UnitData.Immutable.Type );
            if ( onFgObject.IsAttackMoving )
              replicatedObject.IsAttackMoving = true;
            if ( onFgObject.IsFreeRoaming )
              replicatedObject.SetIsFreeRoaming( true );
            if ( onFgObject.FocalPoint != ZenmevelPoint.ZeroZeroInstance )
              replicatedObject.FocalPoint = onFgObject.FocalPoint;
            if ( onFgObject.DestinationPoint != ZenmevelPoint.ZeroZeroInstance )
              replicatedObject.SetDestination( onFgObject.DestinationPoint, false, onFgObject.IsDestinationSetByPlayer );
            if ( onFgObject.CurrentCommands != null && onFgObject.CurrentCommands.Count > 0 ) {
              for ( int i = 0; i < onFgObject.CurrentCommands.Count; i++ ) {
                UnitCommand command = onFgObject.CurrentCommands[i];
                switch ( command.Type ) {
                  case UnitCommandType.Move:
                  case UnitCommandType.Wormhole:
                    replicatedObject.AddCommand( command.CreateCopy(), true, false );
                    break;
                }
              }
            }
          }
          if ( replicatedObject.UnitData.Immutable.EffectsLostBuiltAndScore )
            Game.Instance.players[replicatedObject.UnitData.PlayerNumber].Stats.LogBuiltShip( replicatedObject.UnitData.Immutable.Type );
        }
        break;
      }
#endregion
#region RefreshForAIIfExists
      case GameCommandType.RefreshForAIIfExists: {
        // Runs only on the host: it flags the object for an AI refresh and runs AISyncChecking on
        // it with a counter that starts at 1.
        if ( !Game.Instance.IsGameHostNonSim )
          return;

        int onFgObjectNumber = GetInt( 0 );
        ForegroundObject onFgObject = Game.Instance.TryGetFgObject( onFgObjectNumber );
        if ( onFgObject == null )
          return;
        onFgObject.IsAIRefreshNeededNonSim = true;
        int otherCleanupCounter = 1;
        onFgObject.AISyncChecking( 0, ref otherCleanupCounter );
        break;
      }
#endregion
#region AutoCreateUnitInside
      case GameCommandType.AutoCreateUnitInside: {
        // AutoCreateUnitInside payload: [0] new object number, [1] parent, [2] type. Nothing
        // happens when the type is None, the parent is missing, or the parent may not auto-create
        // right now.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;

        int onFgObjectNumber = GetInt( 1 );
        ForegroundObjectType createUnitType = ( ForegroundObjectType )GetInt( 2 );
        if ( createUnitType == ForegroundObjectType.None )
          return;
        ForegroundObject onFgObject = Game.Instance.TryGetFgObject( onFgObjectNumber );
        if ( onFgObject == null )
          return;
        bool isTransport = (onFgObject.UnitData.Immutable.TransportCapacity > 0);
        bool mayAutoCreateUnit = onFgObject.GetEffectiveMayAutoCreateUnit();
        if ( !mayAutoCreateUnit )
          return;
        // The transport's passenger list is made to exist before the new unit is linked to the
        // transport.
        if ( isTransport && onFgObject.TransportObjects == null )
          onFgObject.TransportObjects = new List<ForegroundObject>();
        ForegroundObject newShip2 = Game.Instance.AddFgObject( forFgObject, onFgObject.LocationCenter.X, onFgObject.LocationCenter.Y, onFgObject.CurrentPlanet, createUnitType, onFgObject.UnitData.PlayerNumber, false, false, false, true, false, true, true, ActionStatus.Normal, null );
        if ( newShip2 != null ) {
          // Build points reset to 0 only after the unit is created. A transport carries the new
          // unit, while a cloaked non-transport passes its cloak on.
          onFgObject.InternalBuildPoints = 0;
          if ( isTransport )
            newShip2.TransportingObject = onFgObject;
          else if ( onFgObject.CloakingLevel != CloakingLevel.None )
            newShip2.InheritTemporaryCloakingFromParentObject();
          if ( newShip2.UnitData.Immutable.EffectsLostBuiltAndScore )
            Game.Instance.players[newShip2.UnitData.PlayerNumber].Stats.LogBuiltShip( newShip2.UnitData.Immutable.Type );
          // With PassesTargetListToAutoCreatedUnits, the parent's current kill target and its
          // working target list are handed on. AddRange copies the entries into the child's own
          // list.
          if ( onFgObject.UnitData.Immutable.PassesTargetListToAutoCreatedUnits ) {
            if ( onFgObject.ObjectToKill != null )
              newShip2.SetObjectToKill( onFgObject.ObjectToKill, true, "ac", true );
            if ( onFgObject.BestObjectsToKillWorking != null && onFgObject.BestObjectsToKillWorking.Count > 0 ) {
              if ( newShip2.BestObjectsToKillWorking == null )
                newShip2.BestObjectsToKillWorking = new List<ForegroundObject>();
              newShip2.BestObjectsToKillWorking.AddRange( onFgObject.BestObjectsToKillWorking );
            }
          }
        }
        break;
      }
#endregion
#region AutoCreateUnitOutside
      case GameCommandType.AutoCreateUnitOutside: {
        // AutoCreateUnitOutside payload: [0] object numbers, [1] planet, [2] player, [3] the
        // producing type, [4] action status, [5] and [6] the centre point.
        string objectNumbersString = GetString( 0 );
        string[] objectNumbersStringList = objectNumbersString.Split(',');
        
        int forPlanetNumber = GetInt( 1 );
        Planet forPlanet = Game.Instance.planets[forPlanetNumber];
        if ( forPlanet == null ) 
          return;
        int forPlayerNumber = GetInt( 2 );
        
        Player forPlayer = Game.Instance.players[forPlayerNumber];
        if ( forPlayer == null )
          return;
        ForegroundObjectType createUnitType = ( ForegroundObjectType )GetInt( 3 );
        ForegroundUnitType createUnit = forPlayer.UnitTypes[( int )createUnitType];
        if ( createUnit == null )
          return;
        ActionStatus createStatus = ( ActionStatus )GetInt(4);
        int createX = GetInt(5);
        int createY = GetInt(6);

        if ( createUnit.Immutable.AutoCreatesOutsidePossibilities == null )
          return;

        // AIPlot.Length means no plot is required. Otherwise at least one of the two AI players
        // must have that plot at or above the required magnitude.
        if (createUnit.Immutable.AutoCreatesOutsideRequiresAIPlot != AIPlot.Length ) {
          if ( Game.Instance.Options.FirstAIPlayerPlots[( int )createUnit.Immutable.AutoCreatesOutsideRequiresAIPlot] < createUnit.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude &&
                Game.Instance.Options.SecondAIPlayerPlots[( int )createUnit.Immutable.AutoCreatesOutsideRequiresAIPlot] < createUnit.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude )
            return;
        }

        ForegroundObjectType[] possibilities = createUnit.Immutable.AutoCreatesOutsidePossibilities;
        if ( possibilities == null || possibilities.Length == 0 )
          return;
        // With one possibility, or with round-robin production, the first possibility is picked.
        // Otherwise one is drawn from GameRandomSim for the whole batch.
        if ( possibilities.Length == 1 || createUnit.Immutable.AbstractedAutoFactoryUsesHeterogenousProduction )
          createUnitType = possibilities[0];
        else
          createUnitType = possibilities[Game.Instance.GameRandomSim.Next( 0, possibilities.Length )];
        if ( createUnitType == ForegroundObjectType.None )
          return;

        int createdCount = 0;

        int heterogenousProductionMarker = 0;
        for (int i = 0; i < objectNumbersStringList.Length; i++) {
          int onFgObjectNumber2 = System.Convert.ToInt32(objectNumbersStringList[i]);
          if ( onFgObjectNumber2 < 0 )
            continue;

          ForegroundObjectType useCreateUnitType;
          if ( createUnit.Immutable.AbstractedAutoFactoryUsesHeterogenousProduction ) {
            // Round-robin production cycles through the possibilities object by object, so [A, B,
            // C] with five numbers makes A, B, C, A, B.
            useCreateUnitType = possibilities[heterogenousProductionMarker];
            heterogenousProductionMarker++;
            if ( heterogenousProductionMarker >= possibilities.Length )
              heterogenousProductionMarker = 0;
          } else {
            useCreateUnitType = createUnitType;
          }

          ZenmevelPoint positionToUse;
          // Objects past the end of the offset table all use the first offset and so share one
          // spot.
          if ( i < Game.Instance.CircularShipPostionOffsets.Length )
            positionToUse = Game.Instance.CircularShipPostionOffsets[i];
          else
            positionToUse = Game.Instance.CircularShipPostionOffsets[0];

          ForegroundObject newShip4 = Game.Instance.AddFgObject( onFgObjectNumber2, createX + positionToUse.X, createY + positionToUse.Y, forPlanet, useCreateUnitType, forPlayerNumber, false, false, false, true, false, true, true, createStatus, null );
          if ( newShip4 != null ) {
            if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
              Configuration.WriteToInfoFile( "LogicLog_AIPlot_HybridHives_MainThread.txt", true, true, Configuration.ToTimespanString( Game.Instance.GameSecond )
                + "\tAutoCreateUnitOutside from " + createUnit.Immutable.Type + " Spawned:" +  useCreateUnitType + " (" + newShip4.FGObjectNumber  + ")  on " + ( forPlanet == null ? "null-planet" : forPlanet.Name )    );
            }
            createdCount++;
          }
        }
        if ( createdCount > 0 ) {
          // Stats log the whole batch under createUnitType, which in round-robin mode is the first
          // possibility.
          Game.Instance.players[forPlayerNumber].Stats.LogBuiltShip( createUnitType, createdCount );
        }
        break;
      }
#endregion
#region AutoCreateDroneForHybridHive
      case GameCommandType.AutoCreateDroneForHybridHive: {
        // AutoCreateDroneForHybridHive payload: [0] new object number, [1] the source object, [2]
        // type, [3] a target object on the same planet. The drone appears at the source and is
        // then passed to AssignToCoordinator with the target.
        int forFgObject = GetInt( 0 );
        if ( forFgObject < 0 )
          return;
        int coordinatorFgObjectNumber = GetInt( 1 );
        ForegroundObject coordinatorFgObject = Game.Instance.TryGetFgObject( coordinatorFgObjectNumber );
        if ( coordinatorFgObject == null )
          return;
        if ( coordinatorFgObject.CurrentPlanet == null )
          return;
        ForegroundObjectType createUnitType = ( ForegroundObjectType )GetInt( 2 );
        if ( createUnitType == ForegroundObjectType.None )
          return;
        int givenTargetShip = GetInt( 3 );
        ForegroundObject givenTargetFgObject = Game.Instance.TryGetFgObject( givenTargetShip );
        if ( givenTargetFgObject == null )
          return;
        if ( coordinatorFgObject.CurrentPlanet == null 
            || coordinatorFgObject.CurrentPlanet != givenTargetFgObject.CurrentPlanet )
          return;

        ForegroundObject newShip3 = Game.Instance.AddFgObject( forFgObject, coordinatorFgObject.LocationCenter.X, coordinatorFgObject.LocationCenter.Y, coordinatorFgObject.CurrentPlanet, createUnitType, coordinatorFgObject.UnitData.PlayerNumber, false, false, false, true, false, true, true, ActionStatus.Normal, null );
        if ( newShip3 != null ) {
          if ( newShip3.UnitData.Immutable.EffectsLostBuiltAndScore )
            Game.Instance.players[newShip3.UnitData.PlayerNumber].Stats.LogBuiltShip( newShip3.UnitData.Immutable.Type );
          newShip3.AssignToCoordinator( givenTargetFgObject );
        }
        break;
      }
#endregion
#region SpawnEventAttack
      case GameCommandType.SpawnEventAttack: {
        // SpawnEventAttack payload: [0] object numbers, [1] player, [2] planet, [3] and [4] start
        // point, [5] a target object or -1, [6] sets written as 'type,count' and joined by '$',
        // optional [7] a type whose first spawned unit leads the group.
        string objectNumbersString = GetString( 0 );
        string[] objectNumbersStringList = objectNumbersString.Split(',');
        int spawningPlayerNumber = GetInt( 1 );
        if ( spawningPlayerNumber < 0 || spawningPlayerNumber >= Game.Instance.players.Length || Game.Instance.players[spawningPlayerNumber] == null )
          return;
        int spawnOnPlanet = GetInt( 2 );
        if ( spawnOnPlanet < 0 || spawnOnPlanet >= Game.Instance.planets.Count || Game.Instance.planets[spawnOnPlanet] == null )
          return;
        Planet spawnOnActualPlanet = Game.Instance.planets[spawnOnPlanet];
        int startX = GetInt( 3 );
        int startY = GetInt( 4 );
        int targetObjectNumber = GetInt( 5 );
        ForegroundObject targetObject = null;
        bool isForPlayer = false;
        bool chasePlayer = false;
        // With -1 the spawn has no target object. Otherwise the target must exist, and chasing is
        // set when the target is on another team.
        if ( targetObjectNumber == -1 ) {
          isForPlayer = true;
        } else {
          targetObject = Game.Instance.TryGetFgObject( targetObjectNumber );
          if ( targetObject == null )
            return;
          chasePlayer = !Player.AreSameTeam( spawningPlayerNumber, targetObject.UnitData.PlayerNumber );
        }
        string setString = GetString( 6 );
        ForegroundObjectType useShipType = ForegroundObjectType.None;
        if ( Data.Length > 7 )
          useShipType = ( ForegroundObjectType )GetInt( 7 );
        string[] sets = setString.Split(new char[]{'$'});
        // Serves as a running index into both the object numbers and the position offsets, and
        // advances only when an object is created. A negative entry, or one whose creation fails,
        // is therefore used again by the next unit of the set.
        int overrideInt = 0;
        ForegroundObject speciallyHandledObject = null;
        WorkingFGObjectNumberList.Clear();
        for ( int i = 0; i < sets.Length; i++ ) {
          string ThisString = sets[i];
          string[] oneSet = ThisString.Split(new char[]{','});
          ForegroundObjectType objectType = ( ForegroundObjectType )Convert.ToInt32( oneSet[0] );
          int count = Convert.ToInt32( oneSet[1] );
          // Sets with a count of 0, type None, or no known unit type are skipped.
          if ( count == 0 
              || objectType == ForegroundObjectType.None 
              || DatabaseContent.UnitTypes[( int )objectType] == null )
            continue; //only seen when spawning super-old galaxies
          ForegroundUnitType uType = DatabaseContent.UnitTypes[( int )objectType];
          if ( uType == null )
            continue;
          ActionStatus status;
          // EnemyToAll types spawn as minor factions, and all other types spawn with Normal
          // status.
          if ( uType.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll )
            status = ActionStatus.MinorFaction;
          else
            status = ActionStatus.Normal;
          for ( int j = 0; j < count; j++ ) {
            int forFgObjectNumber = Convert.ToInt32( objectNumbersStringList[overrideInt] );
            if ( forFgObjectNumber < 0 )
              continue;

            ZenmevelPoint positionToUse;
            if ( overrideInt < Game.Instance.CircularShipPostionOffsets.Length )
              positionToUse = Game.Instance.CircularShipPostionOffsets[overrideInt];
            else
              positionToUse = Game.Instance.CircularShipPostionOffsets[0];

            ForegroundObject newObject = Game.Instance.AddFgObject( forFgObjectNumber, startX + positionToUse.X, startY + positionToUse.Y, spawnOnActualPlanet, objectType, spawningPlayerNumber, false, false, false, true, false, true, true, status, null );
            if ( newObject != null ) {
              if ( !isForPlayer
                  && chasePlayer ) 
                newObject.TargetOfGalaxyWideChase = targetObject;
              overrideInt++;
              if ( speciallyHandledObject == null //not assigned yet
                  && useShipType != ForegroundObjectType.None
                  && newObject.UnitData.Immutable.Type == useShipType ) {
                speciallyHandledObject = newObject;
              }
              WorkingFGObjectNumberList.Add( newObject.FGObjectNumber );
              // A spawning AIGalacticControlShip kills the AI home command station on its planet.
              if (newObject.UnitData.Immutable.Type == ForegroundObjectType.AIGalacticControlShip
                  && newObject.CurrentPlanet != null 
                  && newObject.CurrentPlanet.OrbitalCommandStation != null
                  && newObject.CurrentPlanet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.AIHomeCommandStation
                ) {
                newObject.CurrentPlanet.OrbitalCommandStation.Die( DeathCause.AIHomeCommandStationDyingWhenGCSSpawns, null );
              }
            }
          }
          // Stats log the requested count for the set, not the number actually created.
          if ( count > 0 ) {
            Game.Instance.players[spawningPlayerNumber].Stats.LogBuiltShip( objectType, count );
          }
        }

        // Every other spawned unit that still exists is assigned to the leader.
        if ( speciallyHandledObject != null ) {
          overrideInt = 0;
          while ( overrideInt < WorkingFGObjectNumberList.Count ) {
            int thisFGObjectNumber = WorkingFGObjectNumberList[overrideInt];
            if ( thisFGObjectNumber == speciallyHandledObject.FGObjectNumber ) {
              overrideInt++;
              continue;
            }
            ForegroundObject fgo2 = Game.Instance.TryGetFgObject( thisFGObjectNumber );
            if ( fgo2 == null ) {
              overrideInt++;
              continue;
            }
            fgo2.AssignToCoordinator( speciallyHandledObject );
            overrideInt++;
          }
        }
        // With a same-team target, the group is sent to the target's planet. When a leader exists
        // only the leader gets the wormhole hops; otherwise every spawned unit gets them.
        if ( !chasePlayer && !isForPlayer ) {
          //send the whole group TO the planet of interest as well
          List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( spawnOnActualPlanet, targetObject.CurrentPlanet, spawningPlayerNumber );
          if ( speciallyHandledObject != null ) {
            speciallyHandledObject.ClearCommands( true, false, false, true );
            for ( int i = 0; i < path.Count; i++ ) {
              Planet destination = path[i];
              UnitCommand command = UnitCommand.Create();
              command.Fill( UnitCommandType.Wormhole, destination.PlanetNumber, 0, 0, 0 );
              speciallyHandledObject.AddCommand( command, false, false );
            }
          } else {

            for ( int i = 0; i < WorkingFGObjectNumberList.Count; i++ ) {
              ForegroundObject fgo2 = Game.Instance.TryGetFgObject( WorkingFGObjectNumberList[i] );
              if ( fgo2 == null ) continue; //not possible
              fgo2.ClearCommands( true, false, false, true );
              for ( int p = 0; p < path.Count; p++ ) {
                Planet destination = path[p];
                UnitCommand command = UnitCommand.Create();
                command.Fill( UnitCommandType.Wormhole, destination.PlanetNumber, 0, 0, 0 );
                fgo2.AddCommand( command, false, false );
              }
            }
          }
        }
        WorkingFGObjectNumberList.Clear();
        break;
      }
#endregion
#region AppendAISubroutineMission
      case GameCommandType.AppendAISubroutineMission: {
        // AppendAISubroutineMission payload: [0] object, [1] mission text, optional [2] whether to
        // clear older missions first (default true). An empty mission text clears the list and
        // ends the command.
        int missionUnitFGObjectNumber = GetInt( 0 );
        ForegroundObject missionUnitFGObject = Game.Instance.TryGetFgObject( missionUnitFGObjectNumber );
        if ( missionUnitFGObject == null )
          return;
        string missionString = GetString( 1 );
        if ( missionString == "" ) {
          if ( missionUnitFGObject.SubroutineMissions != null )
            missionUnitFGObject.SubroutineMissions.Clear();
          return;
        }
        bool clearOldMissionsInGroup = true;
        if ( Data.Length > 2 )
          clearOldMissionsInGroup = GetBool( 2 );
        if ( missionUnitFGObject.SubroutineMissions == null )
          missionUnitFGObject.SubroutineMissions = new List<AISubroutineMissionDescription>();
        else if ( clearOldMissionsInGroup )
          missionUnitFGObject.SubroutineMissions.Clear();
        missionUnitFGObject.SubroutineMissions.Add( new AISubroutineMissionDescription( missionString ) );
        break;
      }
#endregion
#region PrependAISubroutineMission
      case GameCommandType.PrependAISubroutineMission: {
        int missionUnitFGObjectNumber = GetInt( 0 );
        ForegroundObject missionUnitFGObject = Game.Instance.TryGetFgObject( missionUnitFGObjectNumber );
        if ( missionUnitFGObject == null )
          return;
        string missionString = GetString( 1 );
        if ( missionString == "" ) {
          if ( missionUnitFGObject.SubroutineMissions != null )
            missionUnitFGObject.SubroutineMissions.Clear();
          return;
        }
        if ( missionUnitFGObject.SubroutineMissions == null )
          missionUnitFGObject.SubroutineMissions = new List<AISubroutineMissionDescription>();
        // Prepend puts the new mission first and keeps the existing ones; an empty text clears
        // them instead.
        missionUnitFGObject.SubroutineMissions.Insert( 0, new AISubroutineMissionDescription( missionString ) );
        break;
      }
#endregion
#region RemoveFirstAISubroutineMission
      case GameCommandType.RemoveFirstAISubroutineMission: {
        int missionUnitFGObjectNumber = GetInt( 0 );
        ForegroundObject missionUnitFGObject = Game.Instance.TryGetFgObject( missionUnitFGObjectNumber );
        if ( missionUnitFGObject == null )
          return;
        // An empty or missing list is left as it is.
        if ( missionUnitFGObject.SubroutineMissions != null && missionUnitFGObject.SubroutineMissions.Count > 0 )
          missionUnitFGObject.SubroutineMissions.RemoveAt( 0 );
        break;
      }
#endregion
#region ClearAISubroutineMission
      case GameCommandType.ClearAISubroutineMissions: {
        int missionUnitFGObjectNumber = GetInt( 0 );
        ForegroundObject missionUnitFGObject = Game.Instance.TryGetFgObject( missionUnitFGObjectNumber );
        if ( missionUnitFGObject == null )
          return;
        if ( missionUnitFGObject.SubroutineMissions != null )
          missionUnitFGObject.SubroutineMissions.Clear();
        break;
      }
#endregion
#region SendLocalMessageFromAI
      case GameCommandType.SendLocalMessageFromAI: {
        string messageText = GetString( 0 );
        Player.AddGeneralTextAlert( messageText );
        break;
      }
#endregion
#region AllocateFgObjectNumber
      case GameCommandType.AllocateFgObjectNumber: {
        int buildFGObjectNumber = GetInt( 1 );
        ForegroundObject buildFgObject = Game.Instance.TryGetFgObject( buildFGObjectNumber );
        // Stores [0] as the number that the builder at [1] uses for its next built object.
        if ( buildFgObject != null )
          buildFgObject.NextBuildFGObjectNumber = GetInt( 0 );
        break;
      }
#endregion
#region SetPlanetPriority
      case GameCommandType.SetPlanetPriority: {
        // SetPlanetPriority payload: [0] setter, [1] value, [2] planet. The value and the setter
        // are written for every player on the setter's team, the setter included.
        int prioritySetter = GetInt( 0 );
        int prioritySettingPlanetNumber = GetInt( 2 );
        int priorityValue = GetInt( 1 );
        if ( Game.Instance.planets.Count > prioritySettingPlanetNumber ) {
          Planet planet = Game.Instance.planets[prioritySettingPlanetNumber];
          for ( int i = 0; i < Game.Instance.players.Length; i++ ) {
            if ( !Player.AreSameTeam( prioritySetter, i ) ) continue;
            planet.PlanetPriorities[i] = priorityValue;
            planet.PlanetPriorityLastSetBy[i] = prioritySetter;
          }
        }
        break;
      }
#endregion
#region SetPlanetNotes
      case GameCommandType.SetPlanetNotes: {
        int notesSettingPlanetNumber = GetInt( 0 );
        if ( Game.Instance.planets.Count > notesSettingPlanetNumber ) {
          Planet planet = Game.Instance.planets[notesSettingPlanetNumber];
          // Notes and names arrive GZip-compressed and are decompressed before they are stored.
          planet.Notes = Compressor.DecompressStringGZip( GetString( 1 ), false );
        }
        break;
      }
#endregion
#region SetPlanetName
      case GameCommandType.SetPlanetName: {
        int notesSettingPlanetNumber = GetInt( 0 );
        if ( Game.Instance.planets.Count > notesSettingPlanetNumber ) {
          Planet planet = Game.Instance.planets[notesSettingPlanetNumber];
          planet.Name = Compressor.DecompressStringGZip( GetString( 1 ), false );
        }
        break;
      }
#endregion
#region PlayAIVoiceCommand
      // On the host, PlayAIVoiceCommandServer runs the voice command given by [0]. The client
      // variant plays [0] only when it names a file in VoiceItemsByFilename, and adds that item's
      // text to chat.
      case GameCommandType.PlayAIVoiceCommandServer:
        if (Game.Instance.IsGameHostNonSim) {
          VoiceCommands.ExecuteAIVoiceCommand( ( AIVoiceCommand ) GetInt( 0 ) );
        }
        break;
      case GameCommandType.PlayAIVoiceCommandClient: {
        string soundToPlay = GetString( 0 );
        if ( VoiceCommands.VoiceItemsByFilename.ContainsKey( soundToPlay ) ) {
          VoiceLineItem item = VoiceCommands.VoiceItemsByFilename[soundToPlay];
          Game.Instance.PlaySound( soundToPlay, SoundType.Voice );
          ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", item.LocaText, FontType.ChatText, ColorMath.Gold ) );
        }
        break;
      }
#endregion
#region ExecuteCheat
      case GameCommandType.ExecuteCheat: {
        int targetedPlanet = GetInt(1);
        if ( Game.Instance.planets.Count > targetedPlanet ) {
          Planet planet = Game.Instance.planets[targetedPlanet];
          // ExecuteCheat payload: [0] passed to RunCheat, [1] planet, [2] cheat text. Planet
          // numbers at or beyond the list size are ignored.
          Cheats.RunCheat( GetString(2), GetInt(0), planet );
        }
        break;
      }
#endregion
#region SetWaitPoint/ClearWaitPoint
      case GameCommandType.SetWaitPoint: {
        // SetWaitPoint clears any wait first. When CalculateTargetWormhole finds a wormhole, the
        // unit waits at that planet's standard wait point and roams freely.
        int waitUnitObjectNumber = GetInt( 0 );
        ForegroundObject waitUnitObject = Game.Instance.TryGetFgObject( waitUnitObjectNumber );
        if ( waitUnitObject != null ) {
          waitUnitObject.IsWaitingAtFocalPoint = false;
          waitUnitObject.FocalPoint = ZenmevelPoint.Create( 0, 0 );
          OtherObject wormholeToIdle = waitUnitObject.CalculateTargetWormhole();
          if ( wormholeToIdle != null ) {
            waitUnitObject.IsWaitingAtFocalPoint = true;
            waitUnitObject.FocalPoint = wormholeToIdle.CurrentPlanet.GetStandardWaitPoint( wormholeToIdle );
            waitUnitObject.SetIsFreeRoaming( true );
          }
          if ( waitUnitObject.ColdStoragePlanet != null )
            waitUnitObject.RemoveFromColdStorage();
          waitUnitObject.IsAIRefreshNeededNonSim = true;
        }
        break;
      }
      case GameCommandType.ClearWaitPoint: {
        #region Calculate
        // ClearWaitPoint payload: [0] object list, optional [1] equal to 1 to skip the shared
        // speed step.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        bool clearToNone = Data.Length > 1 && GetInt( 1 ) == 1;
        #endregion
        bool atLeastOne = false;
        bool setSharedMovementSpeedRestriction = false;
        int overrideInt = 0;
        int otherCleanupCounter = 0;
        foreach (string ThisString in objectsList) {
          //turn off the waiting stuff
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject != null ) {
            // setSharedMovementSpeedRestriction turns true only when a second existing object is
            // found, so a lone unit gets no group speed.
            if ( !atLeastOne )
              atLeastOne = true;
            else if ( !setSharedMovementSpeedRestriction )
              setSharedMovementSpeedRestriction = true;
            fgObject.IsWaitingAtFocalPoint = false;
            if ( fgObject.ColdStoragePlanet != null )
              fgObject.RemoveFromColdStorage();
            fgObject.IsAIRefreshNeededNonSim = true;
            // The slowest speed is tracked separately for units immune to speed boosts and for
            // boostable ones. A speed of 0 does not stay the minimum, because the next positive
            // speed replaces it. Boostable speeds 300 and 500 with an immune unit at 200 give 300
            // and 200.
            if ( !clearToNone ) {
              if ( fgObject.UnitData.Immutable.ImmuneToSpeedBoosting ) {
                if (otherCleanupCounter <= 0)
                  otherCleanupCounter = fgObject.UnitData.MoveSpeed;
                else if ( fgObject.UnitData.MoveSpeed < otherCleanupCounter )
                  otherCleanupCounter = fgObject.UnitData.MoveSpeed;
              } else {
                if (overrideInt <= 0)
                  overrideInt = fgObject.UnitData.MoveSpeed;
                else if ( fgObject.UnitData.MoveSpeed < overrideInt )
                  overrideInt = fgObject.UnitData.MoveSpeed;
              }
            }
          }
        }
        // Both minima are written to every listed object, and one of them may be 0.
        if ( setSharedMovementSpeedRestriction && ( otherCleanupCounter > 0 || overrideInt > 0 ) ) {
          foreach (string ThisString in objectsList) {
            int fgObjectNumber = Convert.ToInt32( ThisString );
            ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
            if ( fgObject != null ) {
              fgObject.SlowestBoostableGroupMoveSpeed = overrideInt;
              fgObject.SlowestNonBoostableGroupMoveSpeed = otherCleanupCounter;
            }
          }
        }
        break;
      }
#endregion
#region CreateFlare
      case GameCommandType.CreateFlare: {
        int flareSetter = GetInt( 0 );
        int flareSettingPlanetNumber = GetInt( 3 );
        if ( Game.Instance.planets.Count > flareSettingPlanetNumber ) {
          Planet planet = Game.Instance.planets[flareSettingPlanetNumber];
          // CreateFlare payload: [0] setter, [1] and [2] position, [3] planet. The sound plays
          // when the setter is on the local player's team.
          planet.Flares.Add( new Flare( flareSetter, 50, ZenmevelPoint.Create( GetInt( 1 ), GetInt( 2 ) ), planet ) );
          if ( Player.AreSameTeam( flareSetter, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
            Game.Instance.PlaySound( "Flare", SoundType.Interface );
        }
        break;
      }
#endregion
#region SyncPlayerLocalData
      case GameCommandType.SyncPlayerLocalData: {
        Player targetPlayer = Game.Instance.players[GetInt(0)];
        // The sync payloads give the player number in [0] and a serialized settings string last,
        // and each one replaces the player's settings object outright.
        targetPlayer.SyncedLocalDataSim = PlayerSyncedLocalData.DeserializeFromString( GetString( 1 ) );
        break;
      }
#endregion
#region SyncPlayerGlobalSettings
      case GameCommandType.SyncPlayerGlobalSettings: {
        Player targetPlayer = Game.Instance.players[GetInt(0)];
        targetPlayer.GalaxySettings = PlayerGalaxySettings.DeserializeFromString( GetString( 1 ) );
        // The local player's controls window is notified when that player's own global settings
        // change.
        if ( targetPlayer.Number == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
          PerPlayerControlsWindow.Instance.NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer();
        }
        break;
      }
#endregion
#region SyncPlayerPlanetSettings
      case GameCommandType.SyncPlayerPlanetSettings: {
        Player targetPlayer = Game.Instance.players[GetInt(0)];
        int planetNumber = GetInt(1);
        targetPlayer.PerPlanetSettings[planetNumber] = PlayerPlanetSettings.DeserializeFromString( GetString( 2 ) );
        break;
      }
#endregion
#region SyncPlayerControlGroupSettings
      case GameCommandType.SyncPlayerControlGroupSettings: {
        Player targetPlayer = Game.Instance.players[GetInt(0)];
        int controlGroupNumber = GetInt(1);
        targetPlayer.PerControlGroupSettings[controlGroupNumber] = PlayerControlGroupSettings.DeserializeFromString( GetString( 2 ) );
        break;
      }
#endregion
#region SwitchHeroShip
      case GameCommandType.SwitchHeroShip: {
        Player targetPlayer = Game.Instance.players[GetInt(0)];
        ForegroundObjectType newHeroType = ( ForegroundObjectType )GetInt(1);
        string newHeroModuleList = GetString(2);
        string[] newHeroModules = newHeroModuleList.Split(',');
        // The loadout list is rebuilt from [2]. When the hero type changes, each hero ship still
        // owned by the player is killed.
        targetPlayer.LastChosenHeroUnitModuleLoadout.Clear();
        for ( int i = 0; i < newHeroModules.Length; i++ )
          targetPlayer.LastChosenHeroUnitModuleLoadout.Add( ( ForegroundObjectType )Convert.ToInt32(newHeroModules[i]) );
        if ( targetPlayer.CurrentlySelectedHeroUnitType != newHeroType ) { 
          targetPlayer.CurrentlySelectedHeroUnitType = newHeroType;
          for ( int i = 0; i < targetPlayer.HumanHeroShips.Count; i++ ) {
            ForegroundObject testHero = targetPlayer.HumanHeroShips[i];
            // Heroes in the list that are now owned by another player are skipped.
            if ( testHero.UnitData.PlayerNumber != targetPlayer.Number ) continue;
            testHero.Die( DeathCause.HeroUnitBeingSwitchedOut, null );
          }
        }
        break;
      }
#endregion
#region ChangePerformanceProfile
      case GameCommandType.ChangePerformanceProfile: {
        PerformanceMode newPerformanceMode = ( PerformanceMode )System.Convert.ToInt32(GetInt(0));
        // Nothing changes when the mode has no profile or is already active. Otherwise every
        // object's FullRecalculateSkipCount is set to 100.
        if ( PerformanceModeData.Dictionary[( int )newPerformanceMode] != null
            && Game.Instance.Options.Performance.Mode != newPerformanceMode ) {
          Game.Instance.Options.Performance = PerformanceModeData.Dictionary[( int )newPerformanceMode];
          foreach (ForegroundObject fgObject in Game.Instance.globalFgObjectsInternal.Values) {
            fgObject.FullRecalculateSkipCount = 100;
          }
        }
        break;
      }
#endregion
#region DoAutosave
      case GameCommandType.DoAutosave: {
        // Save name: the localized autosave word, plus a game-over suffix when the game has ended
        // and a date stamp when autosaves are kept. The file goes under Save in the local
        // application data folder, and then in-game achievements are checked.
        string saveName = Language.Current.GetValue( "Autosave" );
        if ( Game.Instance.IsGameOver )
          saveName += "_" + Language.Current.GetValue( "Autosave_AfterGameOver" );
        if ( Game.Instance.GameSettings.KeepAutosaves )
          saveName += "_" + Configuration.GetFormattedDateTimeStamp( DateTime.Now );
        Game.Instance.DoSaveGame( Configuration.GetLocalApplicationDataFolder() + "/Save/" + saveName + ".sav" );
        Achievement.CheckAllIngameCompletion();
        break;
      }
#endregion
#region ResearchTech
      case GameCommandType.ResearchTech: {
        int researchingPlayerNumber = GetInt(1);
        Player researchingPlayer = Game.Instance.players[researchingPlayerNumber];
        int techTypeID = GetInt(0);
        Tech techType = DatabaseContent.TechPrototypes[techTypeID];
        // From the hacked-design category the command carries the planet: its design is unlocked
        // for the team at no knowledge, using up one of the player's unlocks there.
        if ( Data.Length > 2 ) {
          Planet planet = Game.Instance.planets[GetInt(2)];
          // With zero unlocks left on that planet, the command does nothing.
          if ( planet.RemainingBonusShipTypeUnlocksByPlayer[researchingPlayerNumber] <= 0 )
            break;
          planet.RemainingBonusShipTypeUnlocksByPlayer[researchingPlayerNumber]--;
          researchingPlayer.UnlockSpecificBonusUnitTypeForPlayerTeam( planet, DatabaseContent.TechShipTypes[techTypeID], true, true );
          break;
        }
        researchingPlayer.ResearchTech( techType.Type );
        break;
      }
#endregion
#region SetAttackTarget
      case GameCommandType.SetAttackTarget: {
        #region Calculate
        // SetAttackTarget payload: [0] attackers, [1] targets, [2] attack-move, [3] waypoint mode
        // (1 re-adds, -67 leaves busy units alone), [4] slowest boostable speed, optional [5]
        // slowest non-boostable speed, optional [6] sorted-targets flag.
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        string targetObjects = GetString( 1 );
        string[] targetObjectsList = targetObjects.Split(new char[]{','});
        int attackMove = GetInt( 2 );
        int waypoint = GetInt( 3 );
        int slowestBoostGroupMoveSpeed = GetInt( 4 );
        int slowestNonBoostGroupMoveSpeed = 0;
        if ( Data.Length > 5 )
          slowestNonBoostGroupMoveSpeed = GetInt( 5 );
        
        int overrideInt = 0;
        bool alwaysSortedTargets = false;
        Dictionary<ForegroundObjectType, List<ForegroundObject>> cachedBetterTargets = null;
        // Sorting is honoured only for non-AI commands.
        if ( Data.Length > 6 && AICommand <= 0 ) {
          alwaysSortedTargets = targetObjectsList.Length > 0 && GetInt( 6 ) == 1;
          if ( alwaysSortedTargets )
            cachedBetterTargets = new Dictionary<ForegroundObjectType, List<ForegroundObject>>();
        }
        List<ForegroundObject> oneShipBetterTargets = null;
        // Split returns at least one entry, so non-AI commands take this path: each attacker type
        // builds its filtered target list once, and later attackers of that type reuse it. AI
        // commands leave it null and add attack commands as targets are found.
        if ( targetObjectsList.Length > 0 && AICommand <= 0 ) {
          oneShipBetterTargets = new List<ForegroundObject>();
          if ( cachedBetterTargets == null )
            cachedBetterTargets = new Dictionary<ForegroundObjectType, List<ForegroundObject>>();
        }
        List<ForegroundObject> overrideBetterTargets = null;
        bool playedSound = false;
        #endregion
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null ) continue;

          if ( fgObject.Health <= 0 || fgObject.ToBeRemoved )
            continue; //skip if dead

          if ( waypoint == -67 ) {
            // auto
            if ( ( fgObject.CurrentCommands != null && fgObject.CurrentCommands.Count > 0) )
              continue; //skip modifying commands in this scenario
          }

          bool isFirstTarget = true;
          if ( cachedBetterTargets != null && cachedBetterTargets.ContainsKey( fgObject.UnitData.Immutable.Type ) ) {
            overrideBetterTargets = cachedBetterTargets[fgObject.UnitData.Immutable.Type];
          } else {
            if ( oneShipBetterTargets != null ) {
              oneShipBetterTargets.Clear();
              overrideBetterTargets = oneShipBetterTargets;
            }
            foreach (string targetObjectString in targetObjectsList) {
              int targetObjectNumber = Convert.ToInt32( targetObjectString );
              ForegroundObject targetObject = Game.Instance.TryGetFgObject( targetObjectNumber );
              if ( targetObject == null )
                continue;
              // Targets must be alive, on the attacker's planet and hittable by it. AI orders also
              // skip attackers held by a tractor beam.
              if ( targetObject.Health <= 0 || targetObject.ToBeRemoved || targetObject.CurrentPlanet != fgObject.CurrentPlanet )
                continue;
              if ( fgObject.UnitData.Immutable.UnhittableTypes[( int )targetObject.UnitData.Immutable.Type] )
                continue;
              if ( this.AICommand > 0 && fgObject.HeldByTractorBeam != null ) //the static targets guys are shared between AI and players, so permit players to attack tractored fleets
                continue;
              // In the AI path, commands are cleared only before the first accepted target, unless
              // re-adding, so each later target is queued after it.
              if ( oneShipBetterTargets == null ) {
                if ( waypoint != 1 && isFirstTarget ) //1 is READD
                  fgObject.ClearCommands( true, true, AICommand > 0, true );

                overrideInt = ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count );

                #region AddAttackTargetCommand
                UnitCommand attackTargetCommand = UnitCommand.Create();
                attackTargetCommand.Fill( UnitCommandType.Attack,
                    targetObject.FGObjectNumber,
                    attackMove,
                    slowestBoostGroupMoveSpeed,
                    alwaysSortedTargets ? 1 : 0,
                    slowestNonBoostGroupMoveSpeed
                    );
                fgObject.AddCommand( attackTargetCommand, true, AICommand > 0 );
                #endregion

                if ( !playedSound ) {
                  if ( ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count ) > overrideInt ) {
                    if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                      Game.Instance.PlaySound( "AttackCommand", SoundType.Interface );
                    playedSound = true; //so it can only happen once no matter what
                  }
                }
              } else {
                oneShipBetterTargets.Add( targetObject );
              }
              isFirstTarget = false;
            }
            if ( oneShipBetterTargets != null ) {

              // A sorted list is ordered for the attacker's type, and a copy is then cached under
              // that type. Later attackers reuse the cached list without re-filtering it for their
              // own planet.
              if ( alwaysSortedTargets )
                ForegroundObject.SortPredeterminedTargetListForAttackingType( fgObject, oneShipBetterTargets );

              if ( cachedBetterTargets != null )
                cachedBetterTargets[fgObject.UnitData.Immutable.Type] = new List<ForegroundObject>( oneShipBetterTargets );
            }
          }
          // In the cached path, the attacker's commands are cleared unless re-adding, then one
          // attack command is queued per target in list order.
          if ( overrideBetterTargets != null ) {
            if ( waypoint != 1 ) //1 is READD
              fgObject.ClearCommands( true, true, AICommand > 0, true );

            overrideInt = ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count );
            foreach (ForegroundObject targetObject in overrideBetterTargets) {
              #region AddAttackTargetCommand
              UnitCommand attackTargetCommand = UnitCommand.Create();
              attackTargetCommand.Fill( UnitCommandType.Attack,
                  targetObject.FGObjectNumber,
                  attackMove,
                  slowestBoostGroupMoveSpeed,
                  alwaysSortedTargets ? 1 : 0,
                  slowestNonBoostGroupMoveSpeed
                  );
              fgObject.AddCommand( attackTargetCommand, true, AICommand > 0 );
              #endregion
              // The sound plays at most once per command, for the first unit whose queue grew.
              if ( !playedSound ) {
                if ( ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count ) > overrideInt ) {
                  if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                    Game.Instance.PlaySound( "AttackCommand", SoundType.Interface );
                  playedSound = true; //so it can only happen once no matter what
                }
              }
            }
          }
        }
        break;
      }
#endregion
#region OrderCoordinatedUnitsToAttackTarget 
      case GameCommandType.OrderCoordinatedUnitsToAttackTarget: {
        #region Calculate
        string objects = GetString( 0 );
        string[] coordinatorsList = objects.Split(',');
        int targetMCLSObjectNumber = GetInt(1);
        // OrderCoordinatedUnitsToAttackTarget payload: [0] coordinators, [1] target, [2] equal to
        // 1 to use only directly attached ships. With any other value the command does nothing.
        bool onlyDirectlyAttachedShips = GetInt(2) == 1;
        ForegroundObject targetMCLSObject = Game.Instance.TryGetFgObject( targetMCLSObjectNumber );
        if ( targetMCLSObject == null )
          return;
        if ( targetMCLSObject.Health <= 0 || targetMCLSObject.ToBeRemoved )
          return;
        if ( !onlyDirectlyAttachedShips )
          return;
        #endregion
        foreach (string thisString in coordinatorsList) {
          int coordinatorObjectNumber = Convert.ToInt32( thisString );
          ForegroundObject coordinatorObject = Game.Instance.TryGetFgObject( coordinatorObjectNumber );
          if ( coordinatorObject == null )
            continue;
          // Coordinated ships other than bombers are skipped. The rest must be alive, on the
          // target's planet, able to hit it and not already targeting it, and their commands are
          // replaced by a single attack.
          if ( coordinatorObject.CoordinatedShips != null ) {
            foreach (ForegroundObject fgObject in coordinatorObject.CoordinatedShips) {
              if ( fgObject.ObjectToKill == targetMCLSObject )
                continue;
              if ( onlyDirectlyAttachedShips
                  && fgObject.UnitData.Immutable.ShipType != ShipType.Bomber ) {
                //This is the non-clean approach. It would be better to have the actual lists of CoordinatedLoneShips and CoordinatedFleetShips, such that
                //we don't just constantly go through this check. But because all this logic happens when the player clicks, it doesn't need to be performant,
                //and the lists of coordinated units may change at any time outside our control. (For example, units backing out when attacking indefinitely.)
                //So rather than try to always keep track of who is where, we just check on the fly.
                continue;
              }
              if ( fgObject.Health <= 0 || fgObject.ToBeRemoved )
                continue;
              if ( fgObject.CurrentPlanet != targetMCLSObject.CurrentPlanet )
                continue;
              if ( fgObject.UnitData.Immutable.UnhittableTypes[( int )targetMCLSObject.UnitData.Immutable.Type] )
                continue;
              if ( this.AICommand > 0 && fgObject.HeldByTractorBeam != null ) //the static targets guys are shared between AI and players, so permit players to attack tractored fleets
                continue;

              #region SetPreferredTargetCommand
              fgObject.ClearCommands( true, true, AICommand > 0, true );

              UnitCommand div2PreferredTargetCommand = UnitCommand.Create();
              div2PreferredTargetCommand.Fill( UnitCommandType.Attack,
                  targetMCLSObject.FGObjectNumber,
                  0,
                  0,
                  0,
                  0
                  );
              fgObject.AddCommand( div2PreferredTargetCommand, true, AICommand > 0 );
              #endregion
            }
          }
          // The coordinator's modules go through the same filter except for the bomber test.
          if ( coordinatorObject.Modules != null ) {
            foreach (ForegroundObject moduleObject in coordinatorObject.Modules) {
              if ( moduleObject == null )
                continue;
              if ( moduleObject.ObjectToKill == targetMCLSObject )
                continue;
              if ( moduleObject.Health <= 0 || moduleObject.ToBeRemoved )
                continue;
              if ( moduleObject.CurrentPlanet != targetMCLSObject.CurrentPlanet )
                continue;
              if ( moduleObject.UnitData.Immutable.UnhittableTypes[( int )targetMCLSObject.UnitData.Immutable.Type] )
                continue;
              if ( this.AICommand > 0 && moduleObject.HeldByTractorBeam != null ) //the static targets guys are shared between AI and players, so permit players to attack tractored fleets
                continue;

              #region SetPreferredTargetCommand
              moduleObject.ClearCommands( true, true, AICommand > 0, true );

              UnitCommand div2PreferredTargetCommand = UnitCommand.Create();
              div2PreferredTargetCommand.Fill( UnitCommandType.Attack,
                  targetMCLSObject.FGObjectNumber,
                  0,
                  0,
                  0,
                  0
                  );
              moduleObject.AddCommand( div2PreferredTargetCommand, true, AICommand > 0 );
              #endregion
            }
          }
        }
        break;
      }
#endregion
#region SetAssistTarget(Old Name SetRecoverTarget)
      case GameCommandType.SetAssistTarget: {
        #region Calculate
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        // SetAssistTarget payload: [0] units, [1] the object to assist, [2] attack-move, [3]
        // waypoint (1 re-adds), [4] and [5] slowest speeds. A missing assist object stops the
        // command.
        int supportID = GetInt( 1 );
        int attackMove = GetInt( 2 );
        int waypoint = GetInt( 3 );
        int slowestBoostMove = GetInt( 4 );
        int slowestNonBoostMove = GetInt( 5 );
        #endregion
        ForegroundObject supportObject = Game.Instance.TryGetFgObject( supportID );
        if ( supportObject == null )
          return;
        int overrideInt = 0;
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null ) continue;
          if ( waypoint != 1 ) //1 is READD
            fgObject.ClearCommands( true, true, AICommand > 0, true );

          overrideInt = ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count );

          #region AddAssistTargetCommand
          UnitCommand assistTargetCommand = UnitCommand.Create();
          assistTargetCommand.Fill( UnitCommandType.Assist,
              supportObject.FGObjectNumber,
              attackMove,
              slowestBoostMove,
              slowestNonBoostMove
              );
          fgObject.AddCommand( assistTargetCommand, true, AICommand > 0 );
          #endregion

          // Unlike the attack order, the sound check runs for every unit whose queue grew.
          if ( ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count ) > overrideInt ) {
            if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
              Game.Instance.PlaySound( "SetAssistTarget", SoundType.Interface );
          }
        }
        break;
      }
#endregion
#region SetTransportTarget
      case GameCommandType.SetTransportTarget: {
        #region Calculate
        string objects = GetString( 0 );
        string[] objectsList = objects.Split(new char[]{','});
        int targetTransportID = GetInt( 1 );
        int attackMove = GetInt( 2 );
        int waypoint = GetInt( 3 );
        int slowestBoostMove = GetInt( 4 );
        int slowestNonBoostMove = GetInt( 5 );
        #endregion
        ForegroundObject targetTransport = Game.Instance.TryGetFgObject( targetTransportID );
        if ( targetTransport == null )
          return;
        int overrideInt = 0;
        foreach (string ThisString in objectsList) {
          int fgObjectNumber = Convert.ToInt32( ThisString );
          ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
          if ( fgObject == null ) continue;
          // Only units on the transport's team are ordered aboard.
          if ( !Player.AreSameTeam( fgObject.UnitData.PlayerNumber, targetTransport.UnitData.PlayerNumber ) )
            continue;
          if ( waypoint != 1 ) //1 is READD
            fgObject.ClearCommands( true, true, AICommand > 0, true );

          overrideInt = ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count );

          #region AddTransportTargetCommand
          UnitCommand transportTargetCommand = UnitCommand.Create();
          transportTargetCommand.Fill( UnitCommandType.GetInTransport,
              targetTransport.FGObjectNumber,
              attackMove,
              slowestBoostMove,
              slowestNonBoostMove
              );
          fgObject.AddCommand( transportTargetCommand, true, AICommand > 0 );
          #endregion

          if ( ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count ) > overrideInt ) {
            if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
              Game.Instance.PlaySound( "SetAssistTarget", SoundType.Interface );
          }
        }
        break;
      }
#endregion
#region UnloadTransport
      case GameCommandType.UnloadTransport: {
        // UnloadTransport payload: [0] transport, optional [1] type, optional [2] amount.
        // Unloading is switched on in every case. No type with an amount queues that many units; a
        // type with no amount queues 9999 of that type; a type with an amount queues that many of
        // it; no type with no amount queues nothing.
        int unloadFromObjectNumber = GetInt(0);
        ForegroundObjectType unloadType = ForegroundObjectType.None;
        if ( Data.Length > 1 )
          unloadType = ( ForegroundObjectType )GetInt(1);
        int unloadAmount = 0;
        if ( Data.Length > 2 )
          unloadAmount = GetInt(2);
        ForegroundObject unloadFromObject = Game.Instance.TryGetFgObject( unloadFromObjectNumber );
        if ( unloadFromObject == null )
          return;
        unloadFromObject.Unloading = true;
        if ( unloadType == ForegroundObjectType.None ) {
          if ( unloadAmount == 0 ) {
            //this should not happen. ignore
          } else {
            if ( unloadFromObject.TransportUnloadQueue == null )
              unloadFromObject.TransportUnloadQueue = new List<TransportUnloadQueueItem>();
            unloadFromObject.TransportUnloadQueue.Add( new TransportUnloadQueueItem( ForegroundObjectType.None, unloadAmount ) );
          }
        } else {
          if ( unloadAmount == 0 ) {
            if ( unloadFromObject.TransportUnloadQueue == null )
              unloadFromObject.TransportUnloadQueue = new List<TransportUnloadQueueItem>();
            unloadFromObject.TransportUnloadQueue.Add( new TransportUnloadQueueItem( unloadType, 9999 ) );
          } else {
            if ( unloadFromObject.TransportUnloadQueue == null )
              unloadFromObject.TransportUnloadQueue = new List<TransportUnloadQueueItem>();
            unloadFromObject.TransportUnloadQueue.Add( new TransportUnloadQueueItem( unloadType, unloadAmount ) );
          }
        }
        break;
      }
#endregion
#region AddInboundWave
      case GameCommandType.AddInboundWave: {
        // The wave is added both to its planet's list and to the game list. The NoWaveWarnings
        // modifier suppresses the warning sound.
        InboundWave wave = InboundWave.ReadCommaString( GetString(0) );
        if ( wave != null ) {
          wave.ToPlanet.InboundWaves.Add( wave );
          Game.Instance.InboundWaves.Add( wave );
          if ( !Game.Instance.Options.AIMods[( int )AIModifier.NoWaveWarnings] )
            Game.Instance.PlaySoundIfNotPlaying( "IncomingWaveAdded", SoundType.Interface );
        }
        break;
      }
#endregion
#region GiveUnits
      case GameCommandType.GiveUnits: {
        // GiveUnits payload: [0] new object numbers, [1] the objects to hand over, matched by
        // index, [2] recipient, [3] equal to 1 to force the transfer. A negative new number skips
        // its pair.
        string fromObjectsString = GetString( 0 );
        string[] fromObjectsList = fromObjectsString.Split(new char[]{','});
        string onObjectsString = GetString( 1 );
        string[] onObjectsList = onObjectsString.Split(new char[]{','});
        int overrideInt = GetInt(3);
        bool forceUpgrade = overrideInt == 1;
        Player recipient = Game.Instance.players[GetInt(2)];
        if ( !recipient.GetMayBeGivenResourcesOrShips() ) 
          // AI can never give or receive free resources
          return;
        bool playedSound = false;
        for (int i = 0; i < fromObjectsList.Length; i++) {
          string obj = fromObjectsList[i];
          int fromToken = System.Convert.ToInt32(obj);
          if ( fromToken < 0 )
            continue;
          string onToken1 = onObjectsList[i];
          int onToken = System.Convert.ToInt32(onToken1);
          ForegroundObject onObject = Game.Instance.TryGetFgObject( onToken );
          if ( onObject != null ) {
            // Objects already owned by the recipient in Normal status need no replacement.
            if ( onObject.UnitData.PlayerNumber == recipient.Number
                && onObject.ActionStatus == ActionStatus.Normal )
              continue; //don't need to replace if it was given to you
            if ( onObject.CurrentPlanet != null ) { //in non-solo, this can be some weird self-building stuff, so disregard
              // Without forcing, the recipient must have the tech or be omnipotent, the type must
              // be giveable, and energy must stay non-negative on both sides. Any failure skips
              // the object and buzzes for the local owner at most once per command.
              if ( !forceUpgrade ) {
                if ( !recipient.IsOmnipotent
                  && !recipient.GetHasTechForShip( onObject ) ) {
                  if ( onObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) 
                      && !playedSound ) {
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                    playedSound = true;
                  }
                  continue; //can't swap in buildings you haven't unlocked
                }
                if ( !onObject.UnitData.Immutable.CanGive ) {
                  if ( onObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) 
                      && !playedSound ) {
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                    playedSound = true;
                  }
                  continue; //can't give some stuff away, like the main command stations
                }
                // For example, a producer of 500 with no energy use, given away when its owner has
                // 300 spare, leaves 300 - 500 = -200, so it stays with its owner.
                if ( onObject.UnitData.EnergyProduction > 0 && !onObject.IsSelfBuilding && onObject.IsBuyQueueEnabled ) {
                  //this unit produces energy, so make sure the replacement won't put us in the negative
                  if ( onObject.UnitData.Player.GetNetEnergyMinusBuffer() - onObject.UnitData.EnergyProduction + onObject.UnitData.EnergyUse < 0 ) {
                    if ( onObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) 
                        && !playedSound ) {
                      Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                      playedSound = true;
                    }
                    continue;
                  }
                }
                if ( onObject.UnitData.EnergyUse > 0 ) {
                  //consumes energy, so make sure we have enough to let our replacement live
                  if ( recipient.GetNetEnergyMinusBuffer() - onObject.UnitData.EnergyUse + onObject.UnitData.EnergyProduction < 0 ) {
                    if ( onObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) 
                        && !playedSound ) {
                      Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                      playedSound = true;
                    }
                    continue;
                  }
                }
              }
              
              // Health and planet are read before the old object is removed, so the replacement
              // can copy them.
              int health = onObject.Health;
              Planet planet2 = onObject.CurrentPlanet;
              ForegroundObject newObject2 = Game.Instance.AddFgObject( fromToken, onObject.LocationCenter.X, onObject.LocationCenter.Y, planet2, 
                  onObject.UnitData.Immutable.Type, recipient.Number, false, false, false, false, true, forceUpgrade, forceUpgrade, ActionStatus.Normal, null );
              if ( newObject2 != null ) {
                newObject2.SetHealth( health, false, false, false, null );
                newObject2.RotationRadiansSim = onObject.RotationRadiansSim;

                // Self-building state and stored resources carry over, and the replacement is
                // added to its owner's self-builders only once.
                newObject2.IsSelfBuilding = onObject.IsSelfBuilding;
                newObject2.InternalBuildPoints = onObject.InternalBuildPoints;
                if ( onObject.IsSelfBuilding ) {
                  newObject2.SetStoredBuildResources( onObject.StoredBuildMetal, false );
                  if ( !newObject2.UnitData.Player.SelfBuilders.Contains( newObject2 ) )
                    newObject2.UnitData.Player.SelfBuilders.Add( newObject2 );
                }

                newObject2.LastAngeredGameSecond = onObject.LastAngeredGameSecond;
                newObject2.LastDamagedGameSecond = onObject.LastDamagedGameSecond;
                newObject2.AttackRechargeSeconds = onObject.AttackRechargeSeconds;
                newObject2.CloakingLevel = onObject.CloakingLevel;
                newObject2.CloakingNoneSeconds = onObject.CloakingNoneSeconds;
                newObject2.CloakingRechargeSeconds = onObject.CloakingRechargeSeconds;
                newObject2.HasSupply = onObject.HasSupply;
                Game.Instance.players[onObject.UnitData.PlayerNumber].Stats.LogGivenShip();
                Game.Instance.players[newObject2.UnitData.PlayerNumber].Stats.LogReceivedShip();
                Game.Instance.RemoveFgObject( onObject, false );
                if ( newObject2.UnitData.Immutable.ShipType == ShipType.Command_Station ) 
                  Game.Instance.players[newObject2.UnitData.PlayerNumber].ResetUnitTypes();
                // Leaving the planet and re-entering it registers the replacement there again
                // after the original was removed.
                newObject2.SetCurrentPlanet( null, true, true );
                newObject2.SetCurrentPlanet( planet2, true, true );
                newObject2.IsSettledAtLocation = true;
                newObject2.LocationCenter = onObject.LocationCenter;
                if ( forceUpgrade )
                  newObject2.ActionStatus = ActionStatus.Normal;
              }
              // Forcing also grants capture knowledge to all non-champions, and, when the
              // replacement exists, can unlock a ship type unless the planet was already hacked
              // for designs.
              if ( forceUpgrade ) {
                if ( onObject.UnitData.Immutable.KnowledgeGainOnCapture > 0 ) {
                  OffroadScenarioLogic.Instance.GrantBonusKnowledgeToAllNonChampions( onObject.UnitData.Immutable.KnowledgeGainOnCapture );
                }

                if ( newObject2 != null && onObject.UnitData.Immutable.UnlocksShipTypeOnCapture ) {
                  if ( newObject2.CurrentPlanet == null || !newObject2.CurrentPlanet.PreviouslyPerformedHackingTypes.Contains( HackerType.ShipDesignHacker ) ) {
                    ShipType unlockedType = recipient.UnlockBonusUnitTypeForPlayerTeam( newObject2.CurrentPlanet, false, true );
                    if ( unlockedType == ShipType.None )
                      ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", Language.Current.GetValue( "ShipUnlockedRandom" ), FontType.ChatText, ColorMath.Gold ) );
                    else
                      ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", Language.Current.GetValue( "ShipUnlocked" ) + ShipTypeData.Dictionary[( int )unlockedType].Name, FontType.ChatText, ColorMath.Gold ) );
                  }
                }
              }
            }
          }
        }
        break;
      }
#endregion
    }
    return;
  }

  /// <summary>
  /// Turns one move order into a Move command per unit. Formation moves keep each unit's offset
  /// from the group's average position, and arc moves spread units over points on an arc. Plain
  /// moves of more than 300 units spread them over a filled circle, and all other units aim at the
  /// destination plus any sticky offset.
  /// </summary>
  private void HandleSetMoveDestinationFormationMoveAndArcMoveCommands(string[] objects, ZenmevelPoint destPoint,
                                                                       int attackMove, int waypoint,
                                                                       int slowestMoveBoost, int slowestMoveNon,
                                                                       bool isFormationMove,
                                                                       int arcMoveRadius, int arcMoveCenterDegreeOfArc, int arcMoveDegreesOfArc, bool arcMoveFillArc) {
    bool isArcMove = arcMoveRadius != 0;
    bool usingBigMove = false;
    // The big-move circle is sized from the average LoneUnitRadius of the in-space units without
    // sticky offsets, doubled, and holds one point per such unit.
    if ( !isFormationMove && !isArcMove && objects.Length > 300 ) {
      //this is a big group. For performance when a lot of units are present, it should use a big above ring thing
      usingBigMove = true;
      int bigMoveDiameter = 0;
      int moveCount = 0;
      foreach (string ThisString in objects) {
        int fgObjectNumber = Convert.ToInt32( ThisString );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        if ( fgObject == null )
          continue;
        if ( fgObject.CurrentPlanet == null )
          continue; //not in space
        if ( fgObject.GetEffectiveShouldStickyFormationOffsets() )
          continue; //not important here
        bigMoveDiameter += fgObject.UnitData.Immutable.LoneUnitRadius;
        moveCount++;
      }
      if ( moveCount > 0 )
        bigMoveDiameter /= moveCount;
      
      WorkingDestinationPointsList.Clear();
      ShapeMoveFunctions.FillListWithPointsInCircleFromOrigin( WorkingDestinationPointsList, destPoint, Mat.Zero, (FInt)360, (FInt)(bigMoveDiameter * 2), moveCount, !usingBigMove, false );
    }


    ZenmevelPoint formationAverage = ZenmevelPoint.Create(0,0);
    if ( isFormationMove ) {
      int sumForAverageX = 0;
      int sumForAverageY = 0;
      int totalCount = 0;
      foreach (string ThisString in objects) {
        int fgObjectNumber = Convert.ToInt32( ThisString );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        if ( fgObject == null )
          continue;
        if ( fgObject.CurrentPlanet == null )
          continue; //not in space
        sumForAverageX += fgObject.LocationCenter.X;
        sumForAverageY += fgObject.LocationCenter.Y;
        totalCount++;
      }
      if ( totalCount > 0 ) {
        // Integer division truncates the average, so X positions 100 and 301 average to 200.
        formationAverage.X = sumForAverageX / totalCount;
        formationAverage.Y = sumForAverageY / totalCount;
      }
    }

    int circleOffsetInstance = 0;
    int circleDiameter = 0;
    int circleCount = 0;
    // Arc points use the average unit radius: doubled as spacing when filling the arc, and as-is
    // when only placing points on the line.
    if ( isArcMove ) {
      int sumForAverageR = 0;
      foreach (string ThisString in objects) {
        int fgObjectNumber = Convert.ToInt32( ThisString );
        ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
        if ( fgObject == null )
          continue;
        if ( fgObject.CurrentPlanet == null )
          continue; //not in space
        sumForAverageR += fgObject.UnitData.Immutable.LoneUnitRadius;
        circleCount++;
      }
      if ( circleCount > 0 )
        circleDiameter = sumForAverageR / circleCount;

      WorkingPointsOnCircleList.Clear();
      if ( arcMoveFillArc )
        ShapeMoveFunctions.FillListWithPointsInCircleFromOuterEdge(WorkingPointsOnCircleList, destPoint, arcMoveRadius, (FInt)arcMoveCenterDegreeOfArc, (FInt)arcMoveDegreesOfArc, (FInt)( circleDiameter * 2 ), circleCount);
      else
        ShapeMoveFunctions.FillListWithPointsOnCircle(WorkingPointsOnCircleList, destPoint, arcMoveRadius, (FInt)arcMoveCenterDegreeOfArc, (FInt)arcMoveDegreesOfArc, (FInt)circleDiameter, circleCount, false);
    }

    int bigMoveOffsetInstance = 0;
    bool playedSound = false;
    foreach (string ThisString in objects) {
      int fgObjectNumber = Convert.ToInt32( ThisString );
      ForegroundObject fgObject = Game.Instance.TryGetFgObject( fgObjectNumber );
      if ( fgObject == null )
        continue;
      if ( fgObject.CurrentPlanet == null )
        continue; //not in space
      if ( this.AICommand > 0 && fgObject.HeldByTractorBeam != null ) //the static targets guys are shared between AI and players, so permit players to attack tractored fleets
        continue;

      // Unless re-adding, commands are cleared; auto-exploring stops in either case.
      if ( waypoint != 1 ) //1 is READD
        fgObject.ClearCommands( true, true, AICommand > 0, true );
      fgObject.IsAutoExploring = false;

      int startCommandCount = ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count );

      ZenmevelPoint pointToUseHere = destPoint;

      bool useStickyFormationOffsets = fgObject.GetEffectiveShouldStickyFormationOffsets();
      if ( isFormationMove ) {
        // A formation offset is computed only while both parts are 0, so a unit keeps its earlier
        // offset across formation moves. Units at X 100 and 300 average 200, get offsets -100 and
        // +100, and aim 100 to either side of the destination.
        if ( fgObject.FormationOffsetX == 0 && fgObject.FormationOffsetY == 0 ) {
          fgObject.FormationOffsetX = fgObject.LocationCenter.X - formationAverage.X;
          fgObject.FormationOffsetY = fgObject.LocationCenter.Y - formationAverage.Y;
        }
        pointToUseHere.X += fgObject.FormationOffsetX;
        pointToUseHere.Y += fgObject.FormationOffsetY;
      } else {
        // Outside formation moves, units with sticky offsets keep them and all other units have
        // theirs reset.
        if ( useStickyFormationOffsets ) {
          pointToUseHere.X += fgObject.FormationOffsetX;
          pointToUseHere.Y += fgObject.FormationOffsetY;
        } else {
          fgObject.FormationOffsetX = 0;
          fgObject.FormationOffsetY = 0;
        }
      }

      // An arc point replaces any offset. Points are taken in turn and wrap around when units
      // outnumber points.
      if (isArcMove && WorkingPointsOnCircleList.Count > 0) {
        pointToUseHere = WorkingPointsOnCircleList[(circleOffsetInstance) % WorkingPointsOnCircleList.Count];
        circleOffsetInstance++;
      } 
      // Big-move points go in order to units without sticky offsets, and the modulo wraps if more
      // units arrive than points were made.
      if (usingBigMove && !useStickyFormationOffsets) {
        if ( bigMoveOffsetInstance < WorkingDestinationPointsList.Count ) {
          pointToUseHere = WorkingDestinationPointsList[bigMoveOffsetInstance];
        } else {
          pointToUseHere = WorkingDestinationPointsList[bigMoveOffsetInstance % WorkingDestinationPointsList.Count];
        }
        bigMoveOffsetInstance++;
      }
      UnitCommand moveCommand = UnitCommand.Create();
      moveCommand.Fill( UnitCommandType.Move, 
        pointToUseHere.X,
        pointToUseHere.Y,
        attackMove,
        slowestMoveBoost,
        slowestMoveNon
        );
      fgObject.AddCommand( moveCommand, true, AICommand > 0 );

      // Only a local player's unit whose queue grew can trigger the single move sound played after
      // the loop.
      if ( !playedSound ) {
        if ( ( fgObject.CurrentCommands == null ? 0 : fgObject.CurrentCommands.Count ) > startCommandCount ) {
          if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) == fgObject.UnitData.PlayerNumber )
            playedSound = true;
        }
      }
    }
    if ( playedSound )
      Game.Instance.PlaySound( "MoveCommand", SoundType.Interface );
  }
  /// <summary>
  /// SetMoveDestination payload: [0] units, [1] and [2] destination, [3] attack-move, [4] waypoint,
  /// [5] and [6] slowest speeds. It uses neither formation nor arc.
  /// </summary>
  private void HandleSetMoveDestinationCommand() {
    string objects = GetString(0);
    string[] objectsList = objects.Split(new char[]{','});
    ZenmevelPoint destPoint = ZenmevelPoint.Create(GetInt(1), GetInt(2));
    int attackMove = GetInt(3);
    int waypoint = GetInt(4);
    int slowestMoveBoost = GetInt(5);
    int slowestMoveNon = GetInt(6);

    HandleSetMoveDestinationFormationMoveAndArcMoveCommands( objectsList, destPoint, attackMove, waypoint,
        slowestMoveBoost, slowestMoveNon, false, 0, 0,0, false );
  }
  private void HandleFormationMoveCommand() {
    string objects = GetString(0);
    string[] objectsList = objects.Split(new char[]{','});
    ZenmevelPoint destPoint = ZenmevelPoint.Create(GetInt(1), GetInt(2));
    int attackMove = GetInt(3);
    int waypoint = GetInt(4);
    int slowestMoveBoost = GetInt(5);
    int slowestMoveNon = GetInt(6);
    bool isFormation;
    // Formation is on only when [7] exists and equals 1.
    if ( Data.Length > 7 )
      isFormation = GetInt( 7 ) == 1;
    else
      isFormation = false;
    HandleSetMoveDestinationFormationMoveAndArcMoveCommands( objectsList, destPoint, attackMove, waypoint,
        slowestMoveBoost, slowestMoveNon, isFormation, 0, 0, 0, false );
  }

  private void HandleArcMoveCommand() {
    string objects = GetString(0);
    string[] objectsList = objects.Split(new char[]{','});
    ZenmevelPoint destPoint = ZenmevelPoint.Create(GetInt(1), GetInt(2));
    int attackMove = GetInt(3);
    int waypoint = GetInt(4);
    int slowestMoveBoost = GetInt(5);
    int slowestMoveNon = GetInt(6);

    // Here [7] is passed as the shared helper's formation flag. The arc itself is switched on by a
    // nonzero radius, which is read from [8] to [11] only when the payload has at least twelve
    // entries.
    bool isArcMove;
    if ( Data.Length > 7 )
      isArcMove = GetInt( 7 ) == 1;
    else
      isArcMove = false;

    int arcMoveRadius;
    int arcMoveCenterDegreeOfArc;
    int arcMoveDegreesOfArc;
    bool arcMoveFillarc;

    if ( Data.Length > 11 ) {
      arcMoveRadius = GetInt( 8 );
      arcMoveCenterDegreeOfArc = GetInt( 9 );
      arcMoveDegreesOfArc = GetInt( 10 );
      arcMoveFillarc = GetInt(11) == 1;
    } else {
      arcMoveRadius = 0;
      arcMoveCenterDegreeOfArc = 0;
      arcMoveDegreesOfArc = 0;
      arcMoveFillarc = false;
    }

    HandleSetMoveDestinationFormationMoveAndArcMoveCommands( objectsList, destPoint, attackMove, waypoint,
        slowestMoveBoost, slowestMoveNon, isArcMove, arcMoveRadius, arcMoveCenterDegreeOfArc, arcMoveDegreesOfArc, arcMoveFillarc );
  }

  /// <summary>
  /// Returns true, with a buzz for the local owner, when the object is self-building or is fading
  /// out before it has fully faded in. Otherwise a found object is flagged for an AI refresh as a
  /// side effect, and a missing object returns false.
  /// </summary>
  public static bool StopIfSelfBuilding( int FgObjectNumber ) {
    ForegroundObject fgObject = Game.Instance.TryGetFgObject( FgObjectNumber );
    if ( fgObject != null ) {
      if ( fgObject.IsSelfBuilding || (fgObject.FadeInAmount < 255 && fgObject.IsFadingOut) ) {
        if ( fgObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
          Game.Instance.PlaySound( "Buzz", SoundType.Interface );
        return true;
      }
      fgObject.IsAIRefreshNeededNonSim = true;
    }
    return false;
  }

  /// <summary>
  /// Tells whether this command repeats OtherCommand, with the rule chosen by this command's type.
  /// </summary>
  public bool IsRedundantCommand( GameCommand OtherCommand ) {
    if ( Data == null || OtherCommand.Data == null )
      return false; //should not really happen, but in case there's a bug with use of this structure elsewhere, falling through

    switch ( Type ) {
      //never treated as redundant
      case GameCommandType.AddInboundWave:
      case GameCommandType.AdjustBuyQueue:
      case GameCommandType.PlaceNewShip:
      case GameCommandType.SetBuyQueueLooping:
      case GameCommandType.SetBuyQueueEnabled:
      case GameCommandType.AIBuyShip:
      case GameCommandType.SetPlanetPriority:
      case GameCommandType.RebuildShip:
      case GameCommandType.DoAutosave:
      case GameCommandType.ClearBuyQueue:
      case GameCommandType.SetPlanetNotes:
      case GameCommandType.ExecuteCheat:
      case GameCommandType.SetWaitPoint:
      case GameCommandType.SetPlanetName:
      case GameCommandType.PlayAIVoiceCommandServer:
      case GameCommandType.PlayAIVoiceCommandClient:
      case GameCommandType.ReclaimUnits:
      case GameCommandType.AllocateFgObjectNumber:
      case GameCommandType.MetamorphoseUnit:
      case GameCommandType.ReplicateUnit:
      case GameCommandType.AutoCreateUnitInside:
      case GameCommandType.GiveResources:
      case GameCommandType.ClearWaitPoint:
      case GameCommandType.AutoCreateUnitOutside:
      case GameCommandType.AutoCreateDroneForHybridHive:
      case GameCommandType.AppendAISubroutineMission:
      case GameCommandType.RemoveFirstAISubroutineMission:
      case GameCommandType.PrependAISubroutineMission:
      case GameCommandType.ClearAISubroutineMissions:
      case GameCommandType.AIReplaceModule:
      case GameCommandType.AICreateBarracks:
      case GameCommandType.SyncPlayerGlobalSettings:
      case GameCommandType.SyncPlayerPlanetSettings:
      case GameCommandType.ChangePerformanceProfile:
      case GameCommandType.SyncPlayerLocalData:
      case GameCommandType.SpawnEventAttack:
      case GameCommandType.RefreshForAIIfExists:
      case GameCommandType.SendLocalMessageFromAI:
      case GameCommandType.SwitchHeroShip:
      case GameCommandType.SyncPlayerControlGroupSettings:
      case GameCommandType.DoAIReinforcementsDonation:
      case GameCommandType.PlaceConstructionTemplate:
      case GameCommandType.ChangeAllySettings:
        return false;
      case GameCommandType.ResearchTech:
      case GameCommandType.GiveUnits:
      case GameCommandType.SetControlGroup:
      case GameCommandType.ScrapUnits:
      case GameCommandType.CreateFlare:
      case GameCommandType.StopUnit:
      case GameCommandType.UnsetControlGroup:
      case GameCommandType.CancelUnload:
      case GameCommandType.IntializePlanetDecolonization:
        // These types count as redundant only when type, length and every element's text all
        // match. Comparing ToString results keeps an int 5 equal to the string "5" from a parsed
        // command.
        if ( OtherCommand.Type != Type )
          return false;
        if ( OtherCommand.Data.Length != Data.Length )
          return false;
        bool allMatch = true;
        for ( int i = 0; i < Data.Length; i++ ) {
          if ( Data[i].ToString() != OtherCommand.Data[i].ToString() ) {
            allMatch = false;
            break;
          }
        }
        return allMatch;
      case GameCommandType.UnloadTransport:
        if ( OtherCommand.Type != GameCommandType.UnloadTransport )
          return false;
        if ( OtherCommand.Data.Length != Data.Length )
          return false;
        // Unload orders that give an amount are not treated as redundant.
        if ( OtherCommand.Data.Length > 2 ) //if it's ordering a number, like 2 stormcallers or something, don't bother with redundancy
          return false;
        allMatch = true;
        for ( int i = 0; i < Data.Length; i++ ) {
          if ( Data[i].ToString() != OtherCommand.Data[i].ToString() ) {
            allMatch = false;
            break;
          }
        }
        return allMatch;
      case GameCommandType.SetMoveDestination:
      case GameCommandType.SetWormholePath:
      case GameCommandType.SetGatherPoint:
      case GameCommandType.SetAssistTarget:
      case GameCommandType.SetTransportTarget:
      case GameCommandType.SetFormation:
      case GameCommandType.ArcMove:
      case GameCommandType.SetAutoExplore:
        // Movement-style orders are redundant when they have the same type and the same unit-list
        // text, whatever their destinations.
        if ( OtherCommand.Type != Type )
          return false;
        if ( GetString( 0 ) == OtherCommand.GetString( 0 ) )
          return true;
        break;
      case GameCommandType.UpdateAlternateGalaxyLayout:
        if ( OtherCommand.Type != Type )
          return false;
        // Layout updates match on player and planet.
        if ( GetString( 0 ) == OtherCommand.GetString( 0 ) && GetString( 1 ) == OtherCommand.GetString( 1 ) )
          return true;
        break;
      case GameCommandType.SetAttackTarget:
        if ( OtherCommand.Type != Type )
          return false;
        if ( GetString( 0 ) == OtherCommand.GetString( 0 ) ) {
          // Attack orders for the same units are redundant unless either one is a re-add, which is
          // marked by 1 in [3].
          if ( ( Data.Length < 3 || GetInt( 3 ) != 1 )
            && ( OtherCommand.Data.Length < 3 || OtherCommand.GetInt( 3 ) != 1 ) )
            return true;
        }
        break;
      case GameCommandType.OrderCoordinatedUnitsToAttackTarget:
        if ( OtherCommand.Type != Type )
          return false;
        if ( GetString( 0 ) == OtherCommand.GetString( 0 ) && GetInt( 1 ) == OtherCommand.GetInt( 1 ) && GetInt( 2 ) == OtherCommand.GetInt( 2 ) ) {
          return true;
        }
        break;
      // Types with no case throw, so each new command type needs an entry here.
      default:
        throw new NotImplementedException( "You forgot to add IsRedundantCommand logic!" );
    }
    return false;
  }
  
  /// <summary>
  /// With params, separate arguments are packed into a new array, while passing a single object[]
  /// stores that array itself.
  /// </summary>
  public void Fill( params object[] FillData ) {
    Data = FillData;
  }

  /// <summary>
  /// On strings, Convert.ToBoolean accepts "True" or "False" in any case and throws on text such as
  /// "1". bool.ToString produces "True", so serialized bools read back correctly.
  /// </summary>
  public bool GetBool( int index ) {
    return Convert.ToBoolean( Data[index] );
  }
  /// <summary>
  /// Works on boxed ints and on digit strings; any other text makes Convert.ToInt32 throw a
  /// FormatException.
  /// </summary>
  public int GetInt( int index ) {
    return Convert.ToInt32( Data[index] );
  }
  public long GetInt64( int index ) {
    return Convert.ToInt64( Data[index] );
  }
  /// <summary>
  /// Boxed values are rendered through ToString, so numbers read back as their decimal text.
  /// </summary>
  public string GetString( int index ) {
    return Data[index].ToString();
  }

  public string GetStringForDisplay() {
    if ( Data == null ) return "";
    // Format: the type as an int, ';', AICommand, ';', then the elements joined by '#'. Type 3
    // with AICommand 0 and data [5, "x"] gives "3;0;5#x".
    string commandString = ( int )Type + ";" + AICommand + ";";
    bool first = true;
    foreach ( object item in Data ) {
      if ( first )
        first = false;
      else
        commandString += "#";
      commandString += item;
    }
    return commandString;
  }

  /// <summary>
  /// Writes the same format as GetStringForDisplay into the buffer, and a command with no data
  /// writes nothing. Elements must not contain ';' or '#', or CreateFromStateString would split
  /// them apart.
  /// </summary>
  public void WriteStateString( ZenmevelCharacterBuffer TargetBuffer ) {
    if ( Data == null )
      return;
    TargetBuffer.Add( (int)Type );
    TargetBuffer.Add( ';' );
    TargetBuffer.Add( AICommand );
    TargetBuffer.Add( ";" );
    bool first = true;
    foreach ( object item in Data ) {
      if ( first )
        first = false;
      else
        TargetBuffer.Add( '#' );
      TargetBuffer.Add( item.ToString() );
    }
  }
  public static GameCommand CreateFromStateString( string StateString ) {
    GameCommand returnValue;
    // An empty string gives the None command with null data.
    if ( StateString == "" ) {
      returnValue.Type = GameCommandType.None;
      returnValue.AICommand = 0;
      returnValue.Data = null;
      return returnValue;
    }

    string[] parts = StateString.Split(new char[]{';'});
    returnValue.Type = ( GameCommandType ) Convert.ToInt32(parts[0]);
    returnValue.AICommand = Convert.ToInt32(parts[1]);
    string data = parts[2];
    // Every element of Data becomes a string, so "3;0;5#x" gives Type 3, AICommand 0 and Data
    // ["5", "x"]. An empty data part gives a single empty string, and any text after a third ';'
    // is dropped.
    returnValue.Data = data.Split(new char[]{'#'});
    return returnValue;
  }
    
  /// <summary>
  /// Writes AICommand, the type name and each element separated by tabs, or the word null when
  /// there is no data, and ends with a newline.
  /// </summary>
  public void DebugWriteDescriptionToBuffer( ZenmevelCharacterBuffer Buffer ) {
    Buffer.Add( AICommand ).Add('\t').Add(Type.ToString());
    if ( Data == null )
      Buffer.Add( "\tnull" );
    else
      for ( int i = 0; i < Data.Length; i++ )
        Buffer.Add( '\t' ).Add( Data[i].ToString() );
    Buffer.Add( Environment.NewLine );
  }
}
