/*
 * Builds and draws the hover detail panel for the unit under the mouse cursor. PerformPreGUILogic
 * decides each frame whether the panel is drawn at all. SubclassCustomRender gathers the unit's
 * text lines, adds status, energy and addendum lines, draws them, and passes the total height it
 * reached to SetHeight. SubclassPreRender pins the window to the lower-left corner using its
 * current bounds height. The static scratch collections and the debug buffer are kept between
 * frames and cleared when a new game starts.
 */
using System.Collections.Generic;

public class ShipDetailWindow : AbstractZenmevelWindow {

  /// <summary>
  /// Single shared instance; the constructor is private, so all code uses this one.
  /// </summary>
  public static ShipDetailWindow Instance = new ShipDetailWindow();

  private static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
  /// <summary>
  /// Scratch list that holds the lone cloaked-unit notice. It is cleared and refilled on each
  /// render that needs it, so no new list is allocated per frame.
  /// </summary>
  private static List<TextLine> workingLines = new List<TextLine>();
  /// <summary>
  /// Reused buffer for the debug tooltip line; cleared before each rebuild so text from earlier
  /// frames never leaks in.
  /// </summary>
  private ZenmevelCharacterBuffer debugInfoForTooltipBuffer = new ZenmevelCharacterBuffer();

  #region Boilerplate

  /// <summary>
  /// Top-tier palette window that cannot be dragged and lets mouse clicks inside it pass through to
  /// the game, so hovering it never blocks play.
  /// </summary>
  private ShipDetailWindow() : base( WindowOrderTier.Top ) {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;

    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
  }

  /// <summary>
  /// Drops all per-frame working state when a new game begins, so nothing from the previous game
  /// carries over.
  /// </summary>
  protected override void SubclassReinitializeForNewGame() {
    workingCountByUnitType.Clear();
    workingLines.Clear();
    this.debugInfoForTooltipBuffer.Clear();
  }

  protected override void SubclassInit() {
    // Starting size only; every full render pass replaces the height via SetHeight.
    this.SetSize( 780, 300 );
  }

  /// <summary>
  /// Recomputed on each call, so the panel shows only while every condition below stays false and
  /// hides on the first frame any one becomes true.
  /// </summary>
  public override void PerformPreGUILogic() {
    if ( Game.Instance == null
         || Game.Instance.InLobby
         || Game.Instance.RunStatus == RunStatus.GameStart
         || Game.Instance.IsExportingUnitRelativeChart
         || ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow
         || ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow
         || Game.Instance.ShowGalaxyView
         || Game.Instance.objectWithCursorOver == null
         || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
         || BuyTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame
         || TechTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame
         || Game.miniMap.DrewMiniMapLastFrame
         || Game.Instance.InputMode != InputMode.Normal ) {
      // Any blocking condition hides the panel: lobby, game start, chart export, the mouse over a
      // GUI window now or last update, galaxy view, nothing hovered, a HUD-suppressing window,
      // another detail window about to draw, the minimap drawn last frame, or a non-normal input
      // mode.
      this.ShouldBeDrawnNextGUIFrame = false;
    } else {
      //no need to call the base, we only need to be active for one frame at a time
      this.ShouldBeDrawnNextGUIFrame = true;
    }
  }

  #endregion

  /// <summary>
  /// Lays out the panel from top to bottom. Extra tracks the running y offset from the window top,
  /// and its final value becomes the window height. The method also sends boss-damage and debug
  /// lines to the shared tooltip rather than drawing them in this window.
  /// </summary>
  protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY ) {
    // Second guard at draw time; an early return draws nothing and leaves the window height as it
    // was.
    if ( Game.Instance.InputMode != InputMode.Normal
         || Game.Instance.HadButtonMouseOver
         || Game.Instance.objectWithCursorOver == null
         || Game.Instance.TestMode ) return;

    bool cloakedAndNotYours = false;

    // A cloaked unit that is not on the team this process shows the UI for gets only a notice,
    // with no stats.
    if ( Game.Instance.objectWithCursorOver.CloakingLevel != CloakingLevel.None && !Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ) {
      cloakedAndNotYours = true;
    }

    // With nothing selected, this stays false. With a selection, a minor-faction unit keeps it
    // true whatever its stance; any other unit keeps it only when it is not on the local UI
    // player's team.
    bool showBossDetails = Game.Instance.selectedObjs.Count > 0;
    if ( showBossDetails ) {
      if ( Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.MinorFaction ) {
        switch ( Game.Instance.objectWithCursorOver.UnitData.Immutable.MinorFactionStance ) {
          case MinorFactionStance.EnemyToAll:
          case MinorFactionStance.AIAlly:
            showBossDetails = true;
            break;
        }
      } else {
        showBossDetails = !Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) );
      }
    }

    // info is either the scratch list holding one cloaked notice or the unit data's own line list.
    // The second is changed in place below through Insert, Add and AddedText.
    List<TextLine> info;
    if ( cloakedAndNotYours ) {
      workingLines.Clear();

      info = workingLines;
      workingLines.Add( new TextLine( "CloakedEnemyShipNotice", Language.CloakedEnemyShip, FontType.MediumTooltip, ColorMath.Salmon ) );
    } else {
      info = Game.Instance.objectWithCursorOver.UnitData.GetTextLines( R, UnitTypeTextLinesType.Normal );
    }


    // Four pixels of padding, used as the starting y offset and as the left inset of every line.
    const int ExtraLinesPaddingConst = 4;

    int cur = 0;
    int maxWidthFound = 0;
    // Records that an energy line was inserted so the end of the method can remove it again.
    bool showEnergy = false;

    //now set up a list of other info lines
    if ( !cloakedAndNotYours && Game.Instance.objectWithCursorOver.LastEnergyProduced >= 0 && !Game.Instance.objectWithCursorOver.IsSelfBuilding && Game.Instance.objectWithCursorOver.LastEnergyProduced < Game.Instance.objectWithCursorOver.UnitData.EnergyProduction ) {
      showEnergy = true;
      // Inserted at index 1 so the warning sits right under the first line, which the layout below
      // treats as the title line.
      info.Insert( 1, new TextLine( "Pr", (Game.Instance.objectWithCursorOver.IsBuyQueueEnabled ? Language.Ship_EnerEffDown : Language.Ship_ResEffDown)+ "    " 
                                          + Game.Instance.objectWithCursorOver.LastEnergyProduced.ToString("#,##0")+ " " + Language.Energy,
                                    FontType.MediumTooltip, ColorMath.Salmon ) );
    }

    if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.DescriptionIncludesAIBonusTypesFromThisPlanet
      && Game.Instance.objectWithCursorOver.CurrentPlanet != null ) {

      // Finds an existing "DBS" line. line is reset to null on each miss, so after the loop it is
      // either the match or null. A list that lives across frames therefore gains at most one such
      // line.
      TextLine line = null;
      for ( int i = 0; i < info.Count; i++ ) {
        line = info[i];
        if ( line.Descriptor == "DBS" ) break;

        line = null;
      }
      if ( line == null ) {
        line = new TextLine( "DBS", string.Format( Language.Current.GetValue( "DesignBackupAddendum" ), Game.Instance.objectWithCursorOver.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere() ), FontType.MediumTooltip, ColorMath.Salmon );
        info.Add( line );
      }
      
      // The text is refreshed on every render even when the line already existed, and
      // SetLastActualWidth recomputes its width to match the new string.
      line.DrawnText = string.Format( Language.Current.GetValue( "DesignBackupAddendum" ), Game.Instance.objectWithCursorOver.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere() );
      line.SetLastActualWidth();
    }
    if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.HackerType == HackerType.UnitSabotageHacker
      && Game.Instance.objectWithCursorOver.CurrentPlanet != null ) {

      // Falls back to "(None)" when the hacker has no current sabotage target on its planet.
      string targetName = "(None)";
      ForegroundObject target = Game.Instance.objectWithCursorOver.GetCurrentUnitSabotageTargetSimOrNonSim( Game.Instance.objectWithCursorOver.CurrentPlanet );
      if ( target != null )
        targetName = target.UnitData.Immutable.ShortName;

      // Same find-or-add pattern as the "DBS" line, keyed on "USH".
      TextLine line = null;
      for ( int i = 0; i < info.Count; i++ ) {
        line = info[i];
        if ( line.Descriptor == "USH" ) break;

        line = null;
      }
      if ( line == null ) {
        line = new TextLine( "USH", string.Format( Language.Current.GetValue( "UnitSabotageHackerAddendum" ), targetName ), FontType.MediumTooltip, ColorMath.Salmon );
        info.Add( line );
      }
      
      line.DrawnText = string.Format( Language.Current.GetValue( "UnitSabotageHackerAddendum" ), targetName );
      line.SetLastActualWidth();
    }

    // Only the "Nm" line is decorated. Its AddedText is first assigned with "=", which rebuilds it
    // from scratch each frame instead of appending to the last frame's text.
    foreach ( TextLine line in info ) {
      switch ( line.Descriptor ) {
        case "Nm":
          if ( Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.Normal ) {
            line.AddedText = " - " + Game.Instance.objectWithCursorOver.UnitData.Player.Name;
          } else {
            line.AddedText = " - " + Language.CurrentActionStatus.GetValue( Game.Instance.objectWithCursorOver.ActionStatus.ToString() );
          }

          // Build points appear only when above zero. A replicating unit shows progress, e.g. "(40
          // / 100 BP)", plus a warning when it lacks the health to replicate.
          if ( Game.Instance.objectWithCursorOver.InternalBuildPoints > 0 ) {
            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.ReplicatesAtBuildPointCount != 0 ) {
              line.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " / " + Game.Instance.objectWithCursorOver.GetEffectiveBuildPointsToReplicate() + " " + Language.BP + ")";
              if ( !Game.Instance.objectWithCursorOver.HasEnoughHealthToReplicate() )
                line.AddedText += " " + Language.InsufficientHealthToReplicate;
            } else {
              line.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " " + Language.BP + ")";
            }
          }
          if ( Game.Instance.objectWithCursorOver.StoredBuildMetal > Mat.Zero ) {
            line.AddedText += " (" + Game.Instance.objectWithCursorOver.StoredBuildMetal.IntValue + " " + Language.M + ")";
          }
          // Build time appears only for a self-building unit when boss details are off.
          // Instant-build types show a materializing note instead of a time.
          if ( !showBossDetails && Game.Instance.objectWithCursorOver.IsSelfBuilding ) {
            int timeToBuild = Game.Instance.objectWithCursorOver.UnitData.GetBuildSecondsDisplayOnly(Game.Instance.objectWithCursorOver, Game.Instance.objectWithCursorOver.AssistingObjects, Game.Instance.objectWithCursorOver.StoredBuildMetal);
            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.IsActuallyInstantBuild )
              line.AddedText += " (" + Language.Current.GetValue( "Materializing" ) + ")";
            else
              line.AddedText += " (" + Language.BuildTimeRemain + ": " + Configuration.ToMinutesString( timeToBuild ) + ")";
          }
          if ( Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount > 0 ) {
            // The munitions boost is shown as a multiplier of one plus the boost, so a boost of
            // 0.5 reads "1.50x".
            line.AddedText += " (" + Language.AttackBoosted + " " + (Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount + Mat.One).ToDoubleNonSim().ToString( "0.00" ) + "x)";
          }
          // External invincibility outranks armor state. Otherwise a positive armor boost count n
          // shows as (n+1)x, e.g. 2 shows "3x", and a negative count shows an inhibited note.
          int externalInvincibility = Game.Instance.objectWithCursorOver.GetTemporaryExternalInvincibilityCount();
          if ( externalInvincibility > 0 ) {
            line.AddedText += " (" + Language.ExternalInvincibilityProvided + " " + externalInvincibility + "x)";
          } else if ( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount > 0 ) {
            line.AddedText += " (" + Language.ArmorBoosted + " " + ( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount + 1 ) + "x)";
          } else if ( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount < 0 ) {
            line.AddedText += " (" + Language.ArmorInhibited + ")";
          }
          if ( Game.Instance.objectWithCursorOver.IsCloakingBoosted )
            line.AddedText += " (" + Language.CloakingBoosted + ")";

          // For units that die without guard posts, shows how many posts on their planet keep them
          // alive, but only when that count is above zero.
          if ( Game.Instance.objectWithCursorOver.CurrentPlanet != null
               && Game.Instance.objectWithCursorOver.UnitData.Immutable.IsDestroyedWhenNoGuardPosts ) {
            int count = Game.Instance.objectWithCursorOver.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count;
            if ( count > 0 ) {
              line.AddedText += " (" + Language.GuardPostsKeepingThisAlive + " " + count + ")";
            }
          }
        break;
      }
      cur += line.TextSize.Height;
      if ( line.TextSize.Width > maxWidthFound ) maxWidthFound = line.TextSize.Width;
    }

    // Single status string for health, engine, armor, paralysis, power, supply, speed and
    // movement. It stays empty with a 0x0 size when the type asks for minimum hover info or the
    // unit is a cloaked enemy.
    string sMoveTowards = "";
    ZenmevelSize sizeOfMoveTowards = ZenmevelSize.Create( 0, 0 );
    if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo && !cloakedAndNotYours ) {
      const string myNumberFormat = "#,##0";

      if ( !Game.Instance.objectWithCursorOver.UnitData.GetEffectiveIsHealthless() ) {
        // The percentage uses fixed-point division; health 750 of 1000 gives 75.
        sMoveTowards += Language.Health + ":    " + Game.Instance.objectWithCursorOver.Health.ToString( myNumberFormat ) + " (" + ( (FInt)Game.Instance.objectWithCursorOver.Health / (FInt)Game.Instance.objectWithCursorOver.UnitData.MaxHealth * 100 ).IntValue + ")%";
      }
      // Each optional segment starts with eight spaces and falls back to an empty string. The
      // engine value is the remaining fraction times 100, so 0.5 shows "50%". In low-power mode
      // two segments show the low-power use and the difference still needed to re-enable, e.g. 100
      // and 20 give 80.
      sMoveTowards +=
        ( Game.Instance.objectWithCursorOver.EngineDamage > 0 ? "        " + Language.Engine + ":    " + ( Game.Instance.objectWithCursorOver.EngineHealthRemaining.ToDoubleNonSim() * 100 ).ToString( "##0" ) + "%" : "" ) +
        ( Game.Instance.objectWithCursorOver.ArmorDamage > 0 ? "        " + Language.CurrentArmor + ":    " + ( Game.Instance.objectWithCursorOver.UnitData.ArmorRating - Game.Instance.objectWithCursorOver.ArmorDamage ).ToString( "#,##0" ) : "" ) +
        ( Game.Instance.objectWithCursorOver.ParalysisSeconds > 0 ? "        " + Language.Paralysis + ":    " + Configuration.ToMinutesString( Game.Instance.objectWithCursorOver.ParalysisSeconds ) : "" ) +
        ( !Game.Instance.objectWithCursorOver.IsBuyQueueEnabled && Game.Instance.objectWithCursorOver.UnitData.Immutable.UsesLessEnergyInLowPowerMode ? "        " + Language.LowPowerEnergy + ":    " + Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse.ToString( "#,##0" ) : "" ) +
        ( !Game.Instance.objectWithCursorOver.IsBuyQueueEnabled && Game.Instance.objectWithCursorOver.UnitData.Immutable.UsesLessEnergyInLowPowerMode ? "        " + Language.NeededEnergyReenable + ": " + ( Game.Instance.objectWithCursorOver.UnitData.EnergyUse - Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse ).ToString( "#,##0" ) : "" ) +
        ( !Game.Instance.objectWithCursorOver.HasSupply ? "        " + ( Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ? Language.NoSupply : Language.NoSupplyAI ) : "" );
      // Speed is left out while paralyzed. Otherwise a speed above base wins, then group movement,
      // then a speed below base.
      if ( Game.Instance.objectWithCursorOver.ParalysisSeconds <= 0 ) {
        if ( Game.Instance.objectWithCursorOver.EffectiveMoveSpeed > Game.Instance.objectWithCursorOver.UnitData.MoveSpeed ) {
          sMoveTowards += "    " + Language.SpeedUp + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
        } else if ( Game.Instance.objectWithCursorOver.GetIsGroupMovingForOnlyDisplay() ) {
          sMoveTowards += "    " + Language.GroupSpeed + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
        } else if ( Game.Instance.objectWithCursorOver.EffectiveMoveSpeed < Game.Instance.objectWithCursorOver.UnitData.MoveSpeed ) {
          sMoveTowards += Language.SpeedDown + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
        }
      }
      // Free roaming takes precedence over attack-move; only one of the two is shown.
      if ( Game.Instance.objectWithCursorOver.IsFreeRoaming )
        sMoveTowards += "    " + Language.FreeRoaming;
      else if ( Game.Instance.objectWithCursorOver.IsAttackMoving )
        sMoveTowards += "    " + Language.AttackMove;
      if ( Game.Instance.objectWithCursorOver.TransportObjects != null && Game.Instance.objectWithCursorOver.TransportObjects.Count > 0 ) {
        sMoveTowards += "    " + Language.Transporting + " " + Game.Instance.objectWithCursorOver.TransportObjects.Count;
      }
      
      // Debug details go to the shared tooltip as a separate small line, not into this window's
      // layout.
      if ( Game.Instance.DebugOutputOn ) {
        this.debugInfoForTooltipBuffer.Clear();
        this.debugInfoForTooltipBuffer.Add( " (# " ).Add( Game.Instance.objectWithCursorOver.FGObjectNumber )
                                                    .Add( ",S").Add( Game.Instance.objectWithCursorOver.ExistedSinceGameSecond ).Add( ")" );

        if ( Game.Instance.objectWithCursorOver.AIBehaviorType != AIBehaviorType.Normal ) this.debugInfoForTooltipBuffer.Add( "    " ).Add( Game.Instance.objectWithCursorOver.AIBehaviorType.ToString() );
        if ( Game.Instance.objectWithCursorOver.TargetOfGalaxyWideChase != null ) this.debugInfoForTooltipBuffer.Add( "    [GWC " ).Add( Game.Instance.objectWithCursorOver.TargetOfGalaxyWideChase.UnitData.Immutable.ShortName ).Add( "]" );
        if ( Game.Instance.objectWithCursorOver.GuardingObject != null ) this.debugInfoForTooltipBuffer.Add( "    [Guarding " ).Add( Game.Instance.objectWithCursorOver.GuardingObject.UnitData.Immutable.ShortName ).Add( "]" );
        if ( Game.Instance.objectWithCursorOver.ObjectToKill != null ) this.debugInfoForTooltipBuffer.Add( "    [Attacking " ).Add( Game.Instance.objectWithCursorOver.ObjectToKill.UnitData.Immutable.ShortName ).Add( "]" );
        if ( Game.Instance.objectWithCursorOver.ObjectToAssist != null ) this.debugInfoForTooltipBuffer.Add( "    [Assisting " ).Add( Game.Instance.objectWithCursorOver.ObjectToAssist.UnitData.Immutable.ShortName ).Add( "]" );
        if ( Game.Instance.objectWithCursorOver.CurrentCommands != null ) this.debugInfoForTooltipBuffer.Add( "    [CMD " ).Add( Game.Instance.objectWithCursorOver.CurrentCommands.Count ).Add( "]" );

        // Wormhole commands print as one path from the current planet. Current planet 3 with
        // wormhole commands to 5 and 8 yields "[Wm 3->5,8,]". A second line then lists a
        // two-letter code for every queued command.
        if ( Game.Instance.objectWithCursorOver.CurrentCommands != null && Game.Instance.objectWithCursorOver.CurrentCommands.Count > 0 && Game.Instance.objectWithCursorOver.CurrentPlanet != null ) {
          bool foundWH = false;
          foreach ( UnitCommand command in Game.Instance.objectWithCursorOver.CurrentCommands ) {
            if ( command.Type != UnitCommandType.Wormhole ) continue;

            if ( !foundWH ) {
              this.debugInfoForTooltipBuffer.Add( "    [Wm " ).Add( Game.Instance.objectWithCursorOver.CurrentPlanet.PlanetNumber ).Add( "->" );
              foundWH = true;
            }
            this.debugInfoForTooltipBuffer.Add( command.TargetPlanet.PlanetNumber ).Add( ',' );
          }
          if ( foundWH ) this.debugInfoForTooltipBuffer.Add( ']' );

          this.debugInfoForTooltipBuffer.Add( '\n' );
          foreach ( UnitCommand command in Game.Instance.objectWithCursorOver.CurrentCommands ) {
            switch ( command.Type ) {
              case UnitCommandType.Assist: this.debugInfoForTooltipBuffer.Add( "As" ); break;
              case UnitCommandType.Attack: this.debugInfoForTooltipBuffer.Add( "At" ); break;
              case UnitCommandType.GetInTransport: this.debugInfoForTooltipBuffer.Add( "GI" ); break;
              case UnitCommandType.Move: this.debugInfoForTooltipBuffer.Add( "Mv" ); break;
              case UnitCommandType.Wormhole: this.debugInfoForTooltipBuffer.Add( "WH" ); break;
              case UnitCommandType.None: this.debugInfoForTooltipBuffer.Add( "Nn" ); break;
              default: this.debugInfoForTooltipBuffer.Add( "??" ); break;
            }
            this.debugInfoForTooltipBuffer.Add( ' ' );
          }
          this.debugInfoForTooltipBuffer.Add( '\n' );
        }
        

        // Each remaining debug flag adds an empty string when it does not apply, so the chain
        // always runs in full.
        this.debugInfoForTooltipBuffer.Add( Game.Instance.objectWithCursorOver.OtherObjectToMoveTowards != null ? "    [OOMT " + Game.Instance.objectWithCursorOver.OtherObjectToMoveTowards.TypeData.Type+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.IsDestinationAIBlocking ? "    [AIB]" : "" )
                                      .Add( !Mat.IsPointEmpty(Game.Instance.objectWithCursorOver.DestinationPoint) ? "    [Dest " + Game.Instance.objectWithCursorOver.DestinationPoint+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots != Game.Instance.objectWithCursorOver.Health ? "    [HANSS " + Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots.ToString("#,##0")+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.HealthAfterSniperShots != Game.Instance.objectWithCursorOver.Health ? "    [HASS " + Game.Instance.objectWithCursorOver.HealthAfterSniperShots.ToString("#,##0")+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.IsWaitingAtFocalPoint ? "    [Wait " + Game.Instance.objectWithCursorOver.FocalPoint+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.BestObjectsToKillWorking != null && Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count > 0 ? "    [BOK "+ Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count+"]" : "" )
                                      .Add( Game.Instance.objectWithCursorOver.HeldByTractorBeam == null ? "" : " (Trac " + Game.Instance.objectWithCursorOver.HeldByTractorBeam.UnitData.Immutable.Type + "," + (Game.Instance.objectWithCursorOver.HeldByTractorBeam.CurrentPlanet == Game.Instance.objectWithCursorOver.CurrentPlanet) + ")" );

        // One short tag per protection source currently covering the unit.
        if ( Game.Instance.objectWithCursorOver.ProtectingCounterAll != null ) this.debugInfoForTooltipBuffer.Add( " [C-A]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingCounterDarkMatter != null ) this.debugInfoForTooltipBuffer.Add( " [C-D]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingCounterMissile != null ) this.debugInfoForTooltipBuffer.Add( " [C-M]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingCounterSniper != null ) this.debugInfoForTooltipBuffer.Add( " [C-S]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingDecoyMissile != null ) this.debugInfoForTooltipBuffer.Add( " [C-DM]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingDecoyLaser != null ) this.debugInfoForTooltipBuffer.Add( " [C-DL]" );
        if ( Game.Instance.objectWithCursorOver.ProtectingLaserReducer != null ) this.debugInfoForTooltipBuffer.Add( " [C-LR]" );

        if ( Game.Instance.objectWithCursorOver.SubroutineType != AISubroutineType.None ) {
          this.debugInfoForTooltipBuffer.Add( " [Subroutine " ).Add( Game.Instance.objectWithCursorOver.SubroutineType.ToString() ).Add( ',' ).Add( Game.Instance.objectWithCursorOver.SubroutineMaturityExperiencePoints ).Add( ']' );

          // Each subroutine mission adds its type, target planet number and construction type.
          if ( Game.Instance.objectWithCursorOver.SubroutineMissions != null ) {
            foreach ( AISubroutineMissionDescription desc in Game.Instance.objectWithCursorOver.SubroutineMissions ) {
              this.debugInfoForTooltipBuffer.Add( " [SubM " ).Add( desc.MissionType.ToString() ).Add( ',' ).Add( desc.MissionLocationPlanetNumber ).Add( ',' ).Add( desc.ObjectTypeToConstruct.ToString() ).Add( ']' );
            }
          }
        }
        

        ZenmevelGUIManager.Instance.AddLineToNextTooltip( this.debugInfoForTooltipBuffer.ToString(), FontType.LightSmall, TooltipLinePriorityType.Normal );
      }

      // The preferred target appears only for units on the local UI player's team. It goes on a
      // new line of the status text, and its ship-type name is looked up by the ship type's
      // integer value.
      if ( Game.Instance.objectWithCursorOver.PreferredTargetUnitType != null
        && Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ) {
        sMoveTowards += "\n" + Language.PreferredTarget + " " + Game.Instance.objectWithCursorOver.PreferredTargetUnitType.Immutable.TypeName + ", " + ShipTypeData.Dictionary[ (int)Game.Instance.objectWithCursorOver.PreferredTargetUnitType.Immutable.ShipType ].Name;
      }

      // Measured with wrapping at 750 pixels; this height is reserved for the status text in the
      // layout below.
      sizeOfMoveTowards = R.MeasureGUIText( sMoveTowards, 750, FontType.MediumTooltip );
      if ( sizeOfMoveTowards.Width > maxWidthFound ) maxWidthFound = sizeOfMoveTowards.Width;
    }

    if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo && !cloakedAndNotYours )
      cur += info[0].TextSize.Height * ( showBossDetails ? 1 : 0 ) + sizeOfMoveTowards.Height;

    // Extra starts at the padding; every drawn line advances it.
    int Extra = ExtraLinesPaddingConst;
    // The status text sits one first-line height below the title. When boss details are shown it
    // drops one more first-line height; with a 20-pixel title that is y 44 instead of 24.
    int bossY = Extra + info[ 0 ].TextSize.Height;
    int bossExtra2Y = bossY + info[ 0 ].TextSize.Height;
    if ( !showBossDetails )
      bossExtra2Y = bossY;
    // Marks that the first non-cost line has been placed, since that line alone also reserves room
    // for the status text.
    bool foundTimeDisplayAlready = false;
    if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo && !cloakedAndNotYours ) {
      if ( showBossDetails ) {
        // Finds the lowest and highest damage this unit deals to the selected units. The very
        // large start value is replaced by the first result, and showBossDetails guarantees the
        // selection is not empty. A reducing force field on a target scales its figure.
        int minFound = 100000000;
        int maxFound = 0, thisFound = 0;
        foreach ( ForegroundObject bossed in Game.Instance.selectedObjs ) {

          thisFound = Game.Instance.objectWithCursorOver.GetAttackPowerAgainstThis( bossed );
          if ( thisFound > 0
            && bossed.ProtectingHumanOnlyAttackReducingForceField != null
             )
            thisFound = ( thisFound * bossed.UnitData.Immutable.AttackMultiplierWhenUnderAttackReducingForceField ).IntValue;

          if ( minFound > thisFound ) minFound = thisFound;
          if ( maxFound < thisFound ) maxFound = thisFound;
        }

        // Equal extremes print one number, e.g. "250"; otherwise a range such as "100 - 300".
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( Game.Instance.objectWithCursorOver.UnitData.Immutable.TypeName
                                                     + "\n" + Language.DamageToDo + ": " + ( minFound == maxFound ? minFound.ToString( "#,##0" ) : ( minFound.ToString( "#,##0" ) + " - " + maxFound.ToString( "#,##0" ) ) )
                                                     + " " + Language.Damage,
                                                     FontType.LightSmall, TooltipLinePriorityType.Normal );
      }
      // The status text is drawn 31 pixels in, at the offset worked out above.
      Game.Instance.renderer.DrawGUIText( sMoveTowards,
                     WindowLeftX + 31, WindowTopY + bossExtra2Y, sizeOfMoveTowards.Width, sizeOfMoveTowards.Height, ColorMath.ExtraTextF, FontType.MediumTooltip );
    }

    // Holds the height of the last measured non-cost line, which a following cost line reuses to
    // advance.
    int lastHeight = 0;
    foreach ( TextLine line in info ) {
      // A cost line is one with purpose id 1 whose unit type reports a cost line. Its cost is
      // rendered at the current offset, and the line's own text is drawn at the same y.
      bool isCostLine = line.UnitTypePurposeID == 1
                   && line.UnitType != null
                   && line.UnitType.GetEffectiveHasCostLine();
      if ( isCostLine ) line.UnitType.RenderCostLine( Game.Instance.renderer, WindowLeftX + 5, WindowTopY + Extra, Game.Instance.selectedObjs );

      string finalDraw = line.DrawnText + line.AddedText;

      // Wrap width is the window width less 10 pixels; the 10000 height passed to the draw call
      // below leaves no vertical limit.
      int halfwaySize = (int)this.Bounds.width - 10;

      Game.Instance.renderer.DrawGUIText( finalDraw,
                                          WindowLeftX + ExtraLinesPaddingConst, WindowTopY + Extra, halfwaySize, 10000, line.InnerColor, FontType.MediumTooltip );
      if ( isCostLine ) {
        Extra += lastHeight;
      } else {
        lastHeight = Game.Instance.renderer.MeasureGUIText( finalDraw, halfwaySize, FontType.MediumTooltip ).Height;

        // The first measured line advances by its own height, plus one more if boss details are
        // shown, plus the status height. This matches where the status text was drawn. With a
        // 20-pixel title, 18-pixel status and boss details, Extra goes from 4 to 62.
        if ( !foundTimeDisplayAlready ) {
          foundTimeDisplayAlready = true;
          
          if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo )
            Extra += lastHeight * ( showBossDetails ? 2 : 1 ) + sizeOfMoveTowards.Height;
          else
            Extra += lastHeight;
        } else {
          Extra += lastHeight;
        }
      }
    }
    // The window's height becomes exactly the space the lines took.
    this.SetHeight( Extra );

    // Removes the energy warning inserted at index 1 so info no longer carries it after this
    // render.
    if ( showEnergy )
      info.RemoveAt( 1 );
  }

  /// <summary>
  /// Anchors the window 10 pixels from the left and its bottom 10 pixels above the screen bottom.
  /// With a 1080-pixel screen and a 150-pixel window, the top lands at 920.
  /// </summary>
  protected override bool SubclassPreRender() {
    float bottomY = Game.Instance.ActualHeight - 10;
    this.SetPosition( 10, bottomY - (int)this.Bounds.height );

    return true;
  }
}
