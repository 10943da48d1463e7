/*
 * Handles mouse-button presses and releases for the galaxy view, the planet view and the lobby. It
 * turns clicks into planet selection, unit selection, ship placement, flares and move, attack and
 * wormhole orders. MouseDown runs first and records which view was showing and whether the click
 * was consumed, in IsMouseDownGalaxyView and SkipNextMouseUp. MouseUp reads both flags, so a
 * release is ignored if the view changed in between or if the press already acted. A press can
 * start a selection rectangle; the release finishes it, and FilterNewSelection then trims the
 * units it picked up using the held filter keys. Most actions are sent as GameCommand objects
 * through RequestGameCommand rather than applied directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game {
    /// <summary>
    /// Reacts to a button press. Which branch runs depends on the context menu, the current view
    /// and InputMode. In galaxy view it picks the clicked planet and applies the mode's action. In
    /// planet view it handles the minimap, wormhole jumps, right-click orders and the start of a
    /// selection.
    /// </summary>
    private void MouseDown( ClickType ClickType, bool IsDoubleClick ) {
        // Nothing is recorded when there is no UI, so MouseUp never sees state from this press.
        if ( IsUILess ) return;

        // MouseUp compares this against ShowGalaxyView and drops the release if the view was
        // switched between press and release.
        IsMouseDownGalaxyView = ShowGalaxyView;
        // Assumed empty for now. The galaxy branch and the minimap branch clear it once the click
        // lands on something.
        if ( ClickType == ClickType.Left )
            IsMouseDownLeftOnEmpty = true;

        // Once the view and empty-click flags are recorded, no further handling happens until the
        // game has started.
        if ( RunStatus == RunStatus.GameStart )
            return;

        // Cleared on every press that gets this far. Each path below that fully consumes the press
        // sets it again, so the matching MouseUp is skipped.
        this.SkipNextMouseUp = false;

        //if the right mouse button is pressed while the alt modifier key is down, show all the default context menus by default - this does not fire mouse up events
        if ( ActiveKeyBinds[(int)KeyBind.OpenDefaultContextMenuWhenHeldWithRightClick] && ClickType == ClickType.Right ) {
            // Takes the place of all other right-click handling in both views. No planet, unit or
            // context-menu-closing logic runs for this press.
            ContextMenuWindow.Instance.ShowDefaultIfAny(
                ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false ); //if the right mouse button is pressed while the alt modifier key is down, show all the default context menus by default - this does not fire mouse up events
        } else {
            //if the right mouse button is pressed while there is a menu open and the mouse is not in the context menu, handle this
            if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame ) {
                // Only presses outside an open menu's bounds go through the outside-click check. A
                // press inside the menu falls through to normal handling.
                if ( !ContextMenuWindow.Instance.Bounds.Contains( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2() ) ) {
                    // The menu's verdict decides three things: whether it may auto-close, whether
                    // the release is skipped, and whether this press goes on to the map.
                    switch ( ContextMenuWindow.Instance.CheckOutsideMouseDownEvent( ClickType ) ) {
                        case ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult:
                            // The menu did not use the press, so it may close and the press
                            // carries on to the map below.
                            CheckForContextMenuAutoClose();
                            break;
                        case ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu:
                            CheckForContextMenuAutoClose();
                            // The menu used the press: the release is swallowed and the map never
                            // sees the click.
                            SkipNextMouseUp = true;
                            return;
                        // Same as the case above, except the menu is left open.
                        case ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu:
                            SkipNextMouseUp = true;
                            return;
                    }
                }
            }

            if ( ShowGalaxyView ) {
                // In galaxy view a press never counts as on empty space, whether or not it hits a
                // planet.
                IsMouseDownLeftOnEmpty = false;

                // Any open popup list is emptied on each galaxy press before the planet hit test.
                if ( PopupListbox.IsVisible )
                    PopupListbox.ClearItems();

                //galaxy view stuff
                bool ClickedOnAPlanet = false;
                // Walks backwards and stops at the first hit (see the break after the switch).
                // Where planet circles overlap, the planet later in the list wins.
                for ( int i = planets.Count - 1; i >= 0; i-- ) {
                    Planet planet = planets[i];
                    // Planets the humans do not know about cannot be clicked, even when the cursor
                    // is over them.
                    if ( !planet.KnownToHumans() )
                        continue;
                    // A planet is hit when the approximate distance from the cursor to its drawn
                    // galaxy centre is within Planet.GalaxyRadius.
                    if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius ) <= Planet.GalaxyRadius ) {
                        // Obstacles are passed over, so a click on one can still hit a planet
                        // under it further down the list.
                        if ( planet.IsObstacle ) continue;
                        //found one that could be planet - select it
                        ClickedOnAPlanet = true;

                        // Alt or Shift in the player's own alternate layout mean a layout drag;
                        // Shift picks up the planet to drag and no mode action runs.
                        if ( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                            // Only a left click with Alt or Shift counts. It still sets
                            // ClickedOnAPlanet, so the reset to Normal mode below does not run.
                            if ( ( ActiveKeyBinds[(int)KeyBind.Alt] || ActiveKeyBinds[(int)KeyBind.Shift] ) && ClickType == ClickType.Left ) {
                                if ( ActiveKeyBinds[(int)KeyBind.Shift] )
                                    Instance.PlanetCurrentlyBeingDragged = planet;
                                // Leaves the planet loop before the mode switch, so the dragging
                                // gesture never also selects the planet or sends an order.
                                break;
                            }
                        }

                        // Each mode decides what a left or right click on the hit planet does.
                        // Modes not listed here do nothing in galaxy view.
                        switch ( this.InputMode ) {
                            case InputMode.Normal:
                                // A left click views the planet. A right click sends the current
                                // selection toward it through SendWormholeCommand.
                                if ( ClickType == ClickType.Left )
                                    SetPlanet( planet, false, true );
                                else if ( ClickType == ClickType.Right )
                                    SendWormholeCommand( planet, true );
                                break;

                            case InputMode.PlanetPriority:
                                // -1 is sent for any button other than left. A left click sends
                                // the chosen PlanetPriorityLevel.
                                int index = -1;
                                if ( ClickType == ClickType.Left )
                                    index = PlanetPriorityLevel;

                                GameCommand gc = GameCommand.Create( GameCommandType.SetPlanetPriority, false );
                                // The arguments are the local player's number, the priority value
                                // and the target planet number, in that order.
                                gc.Fill( new object[] { Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), index, planet.PlanetNumber } );
                                RequestGameCommand( gc );

                                // Holding Shift keeps priority mode on, so several planets can be
                                // set in a row.
                                if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
                                    this.InputMode = InputMode.Normal;

                                break;

                            case InputMode.PlanetNotes:
                                if ( ClickType == ClickType.Left ) {
                                    // A left click opens the notes window for this planet and
                                    // stays in notes mode. Any other button leaves the mode.
                                    PlanetNotesWindow.Instance.Show( planet );
                                } else {
                                    this.InputMode = InputMode.Normal;
                                }
                                break;

                            case InputMode.Flare:
                                // A right click only leaves flare mode. A left click places a
                                // flare and leaves the mode unless Shift is held.
                                if ( ClickType == ClickType.Left ) {
                                    GameCommand gc2 = GameCommand.Create( GameCommandType.CreateFlare, false );
                                    // Sends the fixed pair 600000, 600000 as coordinates rather
                                    // than the cursor position, along with the clicked planet's
                                    // number.
                                    gc2.Fill( new object[] { Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), 600000, 600000, planet.PlanetNumber } );
                                    RequestGameCommand( gc2 );

                                    if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
                                        this.InputMode = InputMode.Normal;
                                } else {
                                    this.InputMode = InputMode.Normal;
                                }
                                break;

                            case InputMode.FindShips:
                                // Two search kinds share this flow. One matches by ShipType (this
                                // branch); the other matches by a concrete unit type held in
                                // FindShipType (the else-if branch).
                                if ( IsFindByShipShipType ) {
                                    if ( ClickType == ClickType.Left ) {
                                        // A left click toggles this planet as an origin. A right
                                        // click makes the clicked planet the destination and
                                        // orders the ships away.
                                        planet.IsFindSelected = !planet.IsFindSelected;
                                    } else if ( ClickType == ClickType.Right ) {
                                        // Holds the route as colon-separated planet numbers. For
                                        // example, a path through planets 3, 7 and 12 becomes
                                        // "3:7:12".
                                        string PlanetNumberList = "";
                                        // The free-roaming defender modifier gives write code 2 and the
                                        // attack-move modifier gives 1; the first wins if both are held.
                                        int WriteCode = ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0;

                                        // Only planets marked with IsFindSelected that also have a
                                        // positive FindCount give up ships.
                                        foreach ( Planet FoundOrigin in planets ) {
                                            Planet FoundOriginPlanet = FoundOrigin;
                                            if ( FoundOriginPlanet.FindCount <= 0 || !FoundOriginPlanet.IsFindSelected ) continue;

                                            // Reset for each origin planet, because each origin
                                            // has its own route to the destination.
                                            PlanetNumberList = "";

                                            // Only the local player's own units on the origin
                                            // planet are considered.
                                            List<ForegroundObject> Temp = FoundOriginPlanet.PlayerUnits[Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )].Units;
                                            foreach ( ForegroundObject TempFGO in Temp ) {
                                                ForegroundObject FoundFGOShip = TempFGO;
                                                if ( FoundFGOShip.UnitData.Immutable.ShipType != FindShipShipType ) continue;

                                                // The route is built once per origin, at the first
                                                // matching ship, and then reused for the rest of
                                                // that planet's ships.
                                                if ( PlanetNumberList == "" ) {
                                                    if ( FoundOriginPlanet == planet ) {
                                                        PlanetNumberList = planet.PlanetNumber.ToString();
                                                    } else {
                                                        // When the origin is not the destination, the
                                                        // shortest path is found for the local player and
                                                        // each of its planets is appended in order.
                                                        List<Planet> Path = FindShortestPathBetweenPlanetsSimOrNonSim( FoundOriginPlanet, planet, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), true, false, true, false, false );
                                                        foreach ( Planet PlanetInPath in Path ) {
                                                            if ( PlanetNumberList != "" )
                                                                PlanetNumberList += ":";
                                                            PlanetNumberList += PlanetInPath.PlanetNumber;
                                                        }
                                                    }
                                                }

                                                // One SetWormholePath command is sent per matching
                                                // ship. Each carries the ship's object number, the
                                                // route string and the write code from the modifier
                                                // keys.
                                                GameCommand GC = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                                GC.Fill( new object[] { FoundFGOShip.FGObjectNumber, PlanetNumberList, WriteCode, 0, 0, 0 } );
                                                RequestGameCommand( GC );
                                            }
                                        }

                                        // After the order goes out, the mode and every find
                                        // setting are reset, so the next search starts clean.
                                        this.InputMode = InputMode.Normal;
                                        FindShipType = null;
                                        IsFindByShipShipType = false;
                                        FindShipShipType = ShipType.None;
                                    }
                                } else if ( FindShipType != null ) {
                                    // Left and right clicks behave as in the ShipType branch
                                    // above. The difference is that units here are matched by
                                    // their exact Type, and routes through unseen links are
                                    // refused.
                                    if ( ClickType == ClickType.Left ) {
                                        planet.IsFindSelected = !planet.IsFindSelected;
                                    } else if ( ClickType == ClickType.Right ) {
                                        // Holds the colon-separated route for the current origin
                                        // planet.
                                        string PlanetNumberList = "";
                                        int WriteCode = ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0;

                                        // Origins are chosen as above: planets that are
                                        // find-selected and have a positive FindCount.
                                        foreach ( Planet FoundOrigin in planets ) {
                                            Planet FoundOriginPlanet = FoundOrigin;
                                            // Planets that are not origins are skipped before
                                            // their units are looked at.
                                            if ( FoundOriginPlanet.FindCount <= 0 || !FoundOriginPlanet.IsFindSelected ) continue;

                                            PlanetNumberList = "";

                                            List<ForegroundObject> Temp = FoundOriginPlanet.PlayerUnits[Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )].Units;
                                            foreach ( ForegroundObject TempFGO in Temp ) {
                                                ForegroundObject FoundFGOShip = TempFGO;
                                                // Per-ship flag that turns false when the route
                                                // passes a link the humans cannot see.
                                                bool Visible = true;
                                                // Matches on the exact unit Type of FindShipType, so
                                                // related variants of a ship are not included.
                                                if ( FoundFGOShip.UnitData.Immutable.Type != FindShipType.Immutable.Type ) continue;

                                                // As above, the route is built at the first matching
                                                // ship of each origin.
                                                if ( PlanetNumberList == "" ) {
                                                    if ( FoundOriginPlanet == planet ) {
                                                        PlanetNumberList = planet.PlanetNumber.ToString();
                                                    } else {
                                                        List<Planet> Path = FindShortestPathBetweenPlanetsSimOrNonSim( FoundOriginPlanet, planet, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), true, false, true, false, false );
                                                        // The previous planet on the path, so each step can
                                                        // be checked against the link before it.
                                                        Planet Last = null;
                                                        foreach ( Planet PlanetInPath in Path ) {
                                                            // At the first hidden link the route is dropped and
                                                            // emptied. The next matching ship from the same
                                                            // origin therefore builds the path again and is
                                                            // refused the same way.
                                                            if ( Last != null && !Last.HumansCanSeeLinkTo( PlanetInPath ) ) {
                                                                Visible = false;
                                                                PlanetNumberList = "";
                                                                break;
                                                            }
                                                            if ( PlanetNumberList != "" )
                                                                PlanetNumberList += ":";
                                                            PlanetNumberList += PlanetInPath.PlanetNumber;
                                                            Last = PlanetInPath;
                                                        }
                                                    }
                                                }

                                                // Ships whose route crossed a hidden link get no
                                                // command. The loop goes on to the next unit.
                                                if ( !Visible ) continue;

                                                // The command layout is the same as in the ShipType
                                                // branch: object number, route, write code, then
                                                // three zeros.
                                                GameCommand GC = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                                GC.Fill( new object[] { FoundFGOShip.FGObjectNumber, PlanetNumberList, WriteCode, 0, 0, 0 } );
                                                RequestGameCommand( GC );
                                            }
                                        }

                                        // The find state is cleared the same way as in the
                                        // ShipType branch.
                                        this.InputMode = InputMode.Normal;
                                        FindShipType = null;
                                        IsFindByShipShipType = false;
                                        FindShipShipType = ShipType.None;
                                    }
                                }
                                // A FindShips press with no search set up does nothing to the
                                // planet.
                                break;
                        }
                        // Stops at the first planet hit, whatever the mode did.
                        break;
                    }
                }

                // A left click on empty galaxy space cancels any special mode. A right click in
                // empty space leaves the mode alone.
                if ( ClickType == ClickType.Left && !ClickedOnAPlanet )
                    this.InputMode = InputMode.Normal;
            } else {
                // Without a current planet there is nothing to hit-test, so the press is dropped.
                // SetSelectedCenter does not run in that case either.
                if ( LocalCurrentPlanetNonSim == null )
                    return;
                // Worked out once and passed to every cursor-over test below, so all of them use
                // the same zoom level.
                bool isFarZoom = GetIsFarZoom();

                // If the minimap takes the press, it owns the whole gesture. The release is
                // skipped and the press does not count as on empty space.
                if ( miniMap != null && miniMap.CheckForMouseEvent() ) {

                    //the minimap has already been told the event, so we're just done with this event now
                    this.SkipNextMouseUp = true;
                    this.IsMouseDownLeftOnEmpty = false;
                    return;
                }

                // As in galaxy view, an open popup list is emptied before the map handles the
                // press.
                if ( PopupListbox.IsVisible )
                    PopupListbox.ClearItems();

                //standard map stuff
                switch ( this.InputMode ) {
                    // In Normal mode, a right click issues orders to the selection and a left
                    // click selects units.
                    case InputMode.Normal:
                        #region normal mode
                        // Set only by a right click on a wormhole with an endpoint. It then takes
                        // priority over attack and move orders.
                        Planet prelinkPlanet = null;
                        #region check wormhole
                        // The GoThroughWormhole key lets a left click on a wormhole jump to its visible endpoint; a
                        // right click keeps the endpoint as a move target for the selection.
                        if ( ActiveKeyBinds[(int)KeyBind.GoThroughWormhole] ) {
                            // Wormholes with no endpoint are skipped. Among the rest, only the
                            // first one under the cursor counts.
                            foreach ( OtherObject wormhole in LocalCurrentPlanetNonSim.FgWormholes ) {
                                if ( wormhole.MobileData.WormholeData.WormholeEndpoint == null )
                                    continue;

                                // Refreshes the wormhole's cursor-over state at the current zoom
                                // before CursorIsOver is read.
                                wormhole.MobileData.SetCursorIsOver( wormhole, isFarZoom, true );
                                if ( wormhole.MobileData.CursorIsOver ) {
                                    if ( ClickType == ClickType.Left ) {
                                        // The camera jumps only if the humans can see the link to
                                        // the endpoint.
                                        if ( LocalCurrentPlanetNonSim.HumansCanSeeLinkTo( wormhole.MobileData.WormholeData.WormholeEndpoint ) )
                                            SetPlanet( wormhole.MobileData.WormholeData.WormholeEndpoint, true, false );
                                        // Returns even when the jump was refused, so a left click
                                        // on a wormhole never starts a selection rectangle.
                                        return;
                                    } else if ( ClickType == ClickType.Right )
                                        prelinkPlanet = wormhole.MobileData.WormholeData.WormholeEndpoint;
                                    // Any button other than left or right still stops the search
                                    // at this wormhole without doing anything.
                                    break;
                                }
                            }
                        }
                        #endregion
                        #region check ship for targeting
                        List<ForegroundObject> fgPlayerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                        // Right click: decide whether the selected units should go through a
                        // wormhole, attack, or move.
                        if ( ClickType == ClickType.Right ) {
                            //find out if there's also a unit under the cursor that would be targetable
                            bool validTargetUnderCursor = false;
                            // Only units that pass the skip test below can set this, so a selected
                            // invincible or dead unit does not count as a selection.
                            bool anySelectedRightNow = false;
                            // Records an allied unit under the cursor. It is passed to
                            // SendMoveCommand so the move can take it into account.
                            ForegroundObject targetableUnderCursor = null;
                            // Walks backwards so the unit drawn on top is tested first. The scan
                            // can stop early through the check at the bottom of the loop.
                            for ( int i = fgPlayerUnits.Count - 1; i >= 0; i-- ) {
                                ForegroundObject fgo = fgPlayerUnits[i];
                                // Dead, removed and invincible units can be neither the selection
                                // nor a target in this scan.
                                if ( fgo.Health <= 0 ||
                                        fgo.ToBeRemoved ||
                                        fgo.UnitData.Immutable.IsInvincible )
                                        continue;

                                if ( fgo.IsSelectedNonSim ) anySelectedRightNow = true;
                                // The cursor-over flag is recomputed at this zoom before it is
                                // read.
                                fgo.SetCursorIsOver( isFarZoom, true );
                                if ( fgo.CursorIsOver ) {
                                    // Minor-faction units are judged by their stance rather than
                                    // by team.
                                    if ( fgo.ActionStatus == ActionStatus.MinorFaction ) {
                                        // Allied stances mark the unit as a move target. Hostile
                                        // stances allow an attack only if the unit is not fully
                                        // cloaked. Any other stance does neither.
                                        switch ( fgo.UnitData.Immutable.MinorFactionStance ) {
                                            case MinorFactionStance.PlayerAlly:
                                            case MinorFactionStance.AllyToAll:
                                                //allied ship, so don't attack generically
                                                targetableUnderCursor = fgo;
                                                break;
                                            case MinorFactionStance.EnemyToAll:
                                            case MinorFactionStance.AIAlly:
                                                //enemy ship, so attack generically
                                                if ( fgo.CloakingLevel != CloakingLevel.Full )
                                                    validTargetUnderCursor = true;
                                                break;
                                        }
                                    } else {
                                        // Player units on the local player's team are move
                                        // targets. Enemies must be not fully cloaked and manually
                                        // targetable by the local player to allow an attack.
                                        if ( Player.AreSameTeam( fgo.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ) {
                                            //allied ship, so don't attack generically
                                            targetableUnderCursor = fgo;
                                        } else {
                                            //enemy ship, so attack generically
                                            if ( fgo.CloakingLevel != CloakingLevel.Full && fgo.UnitData.Immutable.GetIsManuallyTargetable( Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                                                validTargetUnderCursor = true;
                                        }
                                    }
                                }

                                // Once a selection is known and a wormhole or attack target
                                // exists, no later unit can change the result, so the scan stops.
                                if ( anySelectedRightNow && ( prelinkPlanet != null || validTargetUnderCursor ) ) {
                                    break;
                                }
                            }

                            // Without a selection the right click does nothing. Otherwise the
                            // order is chosen in priority: wormhole, then attack at the cursor,
                            // then a plain move.
                            if ( anySelectedRightNow ) {
                                if ( prelinkPlanet != null )
                                    SendWormholeCommand( prelinkPlanet, false );
                                else if ( validTargetUnderCursor )
                                    SendAttackCommand( ZenmevelMouseInput.NonGUIInstance.WorldPoint );
                                else if ( !this.ActiveKeyBinds[(int)KeyBind.OpenMovementMenuModifier] ) //disabled this with the shift key being held down
                                    SendMoveCommand( ZenmevelMouseInput.NonGUIInstance.WorldPoint, targetableUnderCursor );
                            }
                        }
                        #endregion
                        #region check ship for selection
                        // Left click: a double click selects matching units in view; a single
                        // click starts a selection rectangle.
                        if ( ClickType == ClickType.Left ) {
                            #region handle newly selected units
                            // Counts as a quick follow-up click when the counter is below 0.3.
                            // Such a click widens the match from exact Type to ShipType families
                            // below.
                            bool DoubleClick = this.DeltaTimeSinceLastDoubleClickSelect < .3f;

                            // Either signal starts type selection. IsDoubleClick alone matches
                            // exact Type only, while the timer-based DoubleClick also matches by
                            // ShipType.
                            if ( IsDoubleClick || DoubleClick ) {
                                // The viewport edges in screen space. Units whose display bounds
                                // lie fully outside them are not selected.
                                int t_minX = ViewportX;
                                int t_maxX = ViewportX + ViewportWidth;
                                int t_minY = ViewportY;
                                int t_maxY = ViewportY + ViewportHeight;

                                //for shift-double click to select same type
                                for ( int i = fgPlayerUnits.Count - 1; i >= 0; i-- ) {
                                    ForegroundObject fgo = fgPlayerUnits[i];
                                    if ( fgo.IsSelectedNonSim )
                                        fgo.IsSelectedNonSim = true;
                                }

                                // Type selection needs a unit under the cursor to copy its type
                                // from. If there is none, only the timer reset below happens.
                                if ( this.objectWithCursorOver != null ) {
                                    bool WasSelected = false;

                                    // Every unit on the planet is checked against the hovered
                                    // unit, including enemy units in this list.
                                    foreach ( ForegroundObject Temp in fgPlayerUnits ) {
                                        bool Fits = false;

                                        // Same unit Type always matches. Matching by ShipType is
                                        // only tried on the timer-based DoubleClick.
                                        if ( Temp.UnitData.Immutable.Type == objectWithCursorOver.UnitData.Immutable.Type )
                                            Fits = true;
                                        else if ( DoubleClick ) {
                                            // For the ship types listed, a plain ShipType match is
                                            // too broad. The type names must also share the suffix
                                            // NormalCombatShip, AdvancedCombatShip or CommandShip.
                                            switch ( Temp.UnitData.Immutable.ShipType ) {
                                                case ShipType.HumanMinerCombatShip:
                                                case ShipType.ZenithRefugeeCombatShip:
                                                case ShipType.NeinzulMournerCombatShip:
                                                case ShipType.GraySpireCombatShip:
                                                case ShipType.HumanResistanceCombatShip:
                                                    {
                                                        if ( Temp.UnitData.Immutable.Type.ToString().EndsWith( "NormalCombatShip" ) && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith( "NormalCombatShip" ) )
                                                            Fits = true;
                                                        else if ( Temp.UnitData.Immutable.Type.ToString().EndsWith( "AdvancedCombatShip" ) && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith( "AdvancedCombatShip" ) )
                                                            Fits = true;
                                                        else if ( Temp.UnitData.Immutable.Type.ToString().EndsWith( "CommandShip" ) && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith( "CommandShip" ) )
                                                            Fits = true;
                                                    }
                                                    break;
                                                // Every other ship type matches on ShipType alone.
                                                default:
                                                    if ( Temp.UnitData.Immutable.ShipType == objectWithCursorOver.UnitData.Immutable.ShipType )
                                                        Fits = true;
                                                    break;
                                            }
                                        }
                                        if ( !Fits ) continue;

                                        // The on-screen bounds are compared with the viewport. A
                                        // unit that overlaps the viewport edge still counts as in
                                        // view.
                                        ZenmevelRectangle CurrentDisplayBounds = Temp.CalculateDisplayBounds();
                                        if ( CurrentDisplayBounds.Right < t_minX || CurrentDisplayBounds.Bottom < t_minY || CurrentDisplayBounds.X > t_maxX || CurrentDisplayBounds.Y > t_maxY )
                                            continue;

                                        // The previous state is kept so the sound plays only when
                                        // a unit's selection actually changes.
                                        WasSelected = Temp.IsSelectedNonSim;

                                        // With Alt held, a double click deselects the matching
                                        // units instead of selecting them.
                                        Temp.IsSelectedNonSim = !this.ActiveKeyBinds[(int)KeyBind.Alt];

                                        // PlaySoundIfNotPlaying stops many changed units from
                                        // stacking the same sound.
                                        if ( WasSelected != Temp.IsSelectedNonSim )
                                            PlaySoundIfNotPlaying( "SelectUnits", SoundType.Interface );
                                    }

                                    // The type selection is complete, so the release must not also
                                    // run rectangle selection.
                                    this.SkipNextMouseUp = true;
                                }

                                // The counter is reset only on a system double click that was not
                                // timer-based. A further click before it passes 0.3 then counts as
                                // DoubleClick and widens the match.
                                if ( !DoubleClick )
                                    this.DeltaTimeSinceLastDoubleClickSelect = 0f;
                            } else {
                                // Starts a 1 by 1 rectangle at the world point. MouseUp grows it
                                // from SelectionOrigin to the release point.
                                this.SelectionRectangle = ZenmevelRectangle.Create( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 1, 1 );
                                // MouseUp treats an origin at exactly 0,0 as having no rectangle,
                                // so a press at world 0,0 starts no drag selection.
                                this.SelectionOrigin = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                                // Asks for a redraw so the rectangle is shown at once.
                                IsThereAnyReasonToDrawAFrameRightNow = true;
                            }
                            #endregion
                        }
                        #endregion
                        break;
                    #endregion
                    // A left click drops a flare at the cursor's world point on the current
                    // planet. Any other button leaves flare mode.
                    case InputMode.Flare:
                        if ( ClickType == ClickType.Left ) {
                            // This check never fails here, because the branch already returned
                            // when the current planet was null.
                            if ( LocalCurrentPlanetNonSim != null ) {
                                GameCommand gc = GameCommand.Create( GameCommandType.CreateFlare, false );
                                // Arguments: the local player's number, the cursor's world X and
                                // Y, and the current planet number.
                                gc.Fill( new object[] { Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, LocalCurrentPlanetNonSim.PlanetNumber } );
                                RequestGameCommand( gc );

                                // Holding Shift keeps flare mode on for more flares.
                                if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
                                    this.InputMode = InputMode.Normal;
                            }
                        } else
                            this.InputMode = InputMode.Normal;

                        break;
                }

                //for planet and unit portrait
                this.SetSelectedCenter();
            }
        }
    }

    /// <summary>
    /// Handles a button release. In the lobby it claims or releases starting planets. Otherwise it
    /// finishes what the press began: rectangle or click selection, or ship placement. It does
    /// nothing if the press consumed the gesture or the view changed in between.
    /// </summary>
    private void MouseUp( ClickType ClickType, bool IsDoubleClick, bool IsInsideGUIWindow ) {
        // The lobby branch runs on every release while the lobby options are shown, before any
        // skip or view checks.
        if ( LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ) {
            //first step - figure out what the mouse was over, since we don't provide started controls down in this manner
            Planet planetUnderCursor = null;
            // The local player's number is worked out once for the claim and release requests
            // below.
            int controlPlayerNumber = Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
            List<Planet> tempPlanets = Instance.planets;
            // Walks backwards without breaking, so the last hit kept is the lowest index. Where
            // circles overlap, the planet earliest in the list wins. Unknown planets count here
            // too.
            for ( int i = tempPlanets.Count - 1; i >= 0; i-- ) {
                Planet planet = tempPlanets[i];
                // The hit test is the same distance check against Planet.GalaxyRadius as in galaxy
                // view.
                if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius ) > Planet.GalaxyRadius )
                    continue;

                planetUnderCursor = planet;
            }

            // A release away from every planet does nothing in the lobby.
            if ( planetUnderCursor == null )
                return;

            // Only valid starting planets can be claimed, released or given bonus ships.
            if ( !planetUnderCursor.IsValidStartingPosition )
                return;

            Player controllingOrigPlayer = null;
            if ( planetUnderCursor.ControllingPlayer >= 0 )
                controllingOrigPlayer = Instance.players[planetUnderCursor.ControllingPlayer];

            // Players who may not pick homeworlds cannot change ownership or open the bonus
            // window.
            if ( Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).GetMaySelectHomeworlds() ) {


                // With the bulk key held, the button decides the new controller for every eligible
                // planet, not just the one under the cursor.
                if ( ActiveKeyBinds[(int)KeyBind.SelectOrDeselectAllStartingPlanetsInLobby] ) {
                    // -999 means no action. Left sets the local player, right sets -1, and any
                    // other button leaves -999, so nothing is requested.
                    int newController = -999;
                    if ( ClickType == ClickType.Left )
                        newController = controlPlayerNumber;
                    else if ( ClickType == ClickType.Right )
                        newController = -1;

                    // The SelectOrDeselectAllStartingPlanetsInLobby key applies the claim or release to every unowned valid starting planet
                    // at once.
                    if ( newController > -999 )
                        foreach ( Planet p in tempPlanets )
                            if ( p.ControllingPlayer < 0 && p.IsValidStartingPosition )
                                Instance.RequestPlanetControl( p.PlanetNumber, newController );

                } else {
                    if ( ClickType == ClickType.Left ) {
                        // Left click toggles: a planet held by the local player is released with
                        // -1. Otherwise control is requested for the local player, whoever holds
                        // it now.
                        Instance.RequestPlanetControl( planetUnderCursor.PlanetNumber, planetUnderCursor.ControllingPlayer == controlPlayerNumber ? -1 : controlPlayerNumber );
                    } else if ( ClickType == ClickType.Right ) {
                        // A right click on a valid starting planet opens the bonus ship window for
                        // it instead of changing ownership.
                        BonusShipSelectionWindow.Instance.Show( planetUnderCursor.PlanetNumber );
                    }
                }
            }
        } else {
            // These are cleared on every left release, before the early returns below, so a drag
            // or empty-click state cannot outlive the gesture.
            if ( ClickType == ClickType.Left ) {
                this.IsMouseDownLeftOnEmpty = false;
                this.PlanetCurrentlyBeingDragged = null;
            }

            // Before game start or without a UI, releases do nothing beyond the reset above.
            if ( RunStatus == RunStatus.GameStart || Game.IsUILess )
                return;

            // Consumes the skip set by MouseDown exactly once, so only the release that pairs with
            // that press is dropped.
            if ( this.SkipNextMouseUp ) {
                this.SkipNextMouseUp = false;
                return;
            }

            // If the view changed between press and release, the release is ignored. Galaxy-view
            // releases have no handling here.
            if ( IsMouseDownGalaxyView == ShowGalaxyView ) {
                if ( !ShowGalaxyView ) {
                    #region standard view mouse handling
                    // Without a current planet there is nothing to select or place on.
                    if ( LocalCurrentPlanetNonSim == null )
                        return;

                    // Double clicks are fully handled by MouseDown, so their release is ignored.
                    if ( IsDoubleClick ) return;

                    List<ForegroundObject> fgPlayerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;

                    switch ( this.InputMode ) {
                        case InputMode.Normal:
                            #region normal mode
                            // Only a left release finishes a selection. Any release in Normal mode
                            // still resets the rectangle below.
                            if ( ClickType == ClickType.Left ) {
                                //handle a selection rectangle
                                if ( SelectionOrigin.X != 0 || SelectionOrigin.Y != 0 ) {
                                    // Stretches the rectangle from SelectionOrigin to the release
                                    // point.
                                    SetSelectionRectangleFromPoint( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );
                                    // A zero-size rectangle means the button went down and up at
                                    // one point. That is treated as a click on a unit rather than
                                    // a drag.
                                    bool mouseDownUp = this.SelectionRectangle.Width == 0 && this.SelectionRectangle.Height == 0;
                                    // Zero sizes become 1 so the rectangle intersection tests
                                    // still have an area to test.
                                    if ( this.SelectionRectangle.Width == 0 ) this.SelectionRectangle.Width = 1;
                                    if ( this.SelectionRectangle.Height == 0 ) this.SelectionRectangle.Height = 1;

                                    // Collects units that end up selected and lie inside the
                                    // rectangle, or under the cursor for a click. These are what
                                    // FilterNewSelection trims.
                                    List<ForegroundObject> allNew = new List<ForegroundObject>();

                                    // Collects every unit selected after this pass, whether it is
                                    // new or was already selected.
                                    List<ForegroundObject> oldSelected = new List<ForegroundObject>();

                                    bool isFarZoom = GetIsFarZoom();
                                    // Once an Alt-click has deselected one unit, no other unit
                                    // under the cursor is deselected by the same click.
                                    bool deselectConflict = false;
                                    // Shift adds to the selection. Alt (below) removes from it.
                                    // With neither, the selection is replaced by what the
                                    // rectangle covers.
                                    bool addOnly = ActiveKeyBinds[(int)KeyBind.Shift];
                                    bool toggle = ActiveKeyBinds[(int)KeyBind.Alt];

                                    // Walks backwards, so for a click the unit drawn on top is
                                    // handled first.
                                    for ( int i = fgPlayerUnits.Count - 1; i >= 0; i-- ) {
                                        ForegroundObject fgo = fgPlayerUnits[i];
                                        //for shift-click, this may be based on a left-down-left-up clicked unit rather than a drag rect!
                                        bool shouldBeInNew; ;
                                        // A click uses each unit's cursor-over test. A drag checks
                                        // whether the rectangle overlaps the unit's lone-unit
                                        // radius circle around its centre.
                                        if ( mouseDownUp ) {
                                            fgo.SetCursorIsOver( isFarZoom, true );
                                            shouldBeInNew = fgo.CursorIsOver;
                                        } else {
                                            shouldBeInNew = Mat.RectIntersectsCircle( SelectionRectangle, fgo.LocationCenter, fgo.UnitData.Immutable.LoneUnitRadius );
                                        }
                                        // Alt only ever deselects, and it takes precedence over
                                        // Shift.
                                        if ( toggle ) {
                                            //shift-click, so toggle the unit you clicked on
                                            if ( fgo.IsSelectedNonSim && !( mouseDownUp && deselectConflict ) ) {
                                                if ( shouldBeInNew ) {
                                                    fgo.IsSelectedNonSim = false;
                                                    deselectConflict = true;
                                                }

                                            }
                                        } else {
                                            // Shift-click adds at most one unit: once any unit
                                            // under the cursor is in allNew, no others are added.
                                            // Shift-drag adds every covered unit.
                                            if ( addOnly ) {
                                                //ctrl-click, so add units under the cursor rather than replace
                                                if ( shouldBeInNew ) {
                                                    if ( !fgo.IsSelectedNonSim && ( !mouseDownUp || allNew.Count == 0 ) ) {
                                                        //also make sure they aren't also in the selected list
                                                        fgo.IsSelectedNonSim = true;
                                                    }
                                                }
                                            } else
                                                fgo.IsSelectedNonSim = shouldBeInNew;
                                        }

                                        // The lists are filled after the choice above, so a
                                        // Shift-click's unit is seen in allNew when later units
                                        // are checked.
                                        if ( fgo.IsSelectedNonSim ) {
                                            if ( shouldBeInNew )
                                                allNew.Add( fgo );

                                            //old selection was the combination of both new and old, so track that
                                            oldSelected.Add( fgo );
                                        }
                                    }


                                    //filtering goes here
                                    if ( !toggle ) {
                                        // Filters are skipped for Alt, since Alt only removes
                                        // units. Military filtering is tried for both clicks and
                                        // drags.
                                        FilterNewSelection( allNew, true ); //handles mouse down-up for corvette
                                    }

                                    //for a mouse down-up only... or a shiftclick that deselected everything
                                    if ( mouseDownUp ) {
                                        // A plain click with anything selected narrows the
                                        // selection to a single unit. Shift- and Alt-clicks keep
                                        // what they chose and play no sound here.
                                        if ( oldSelected.Count > 0 && !addOnly && !toggle ) {
                                            // The unit nearest the click's world point. -1 marks
                                            // that no distance has been recorded yet.
                                            ForegroundObject mostCentral = null;
                                            int bestDistance = -1;
                                            // Each unit is first deselected, and only the nearest
                                            // one so far is reselected. For example, with units at
                                            // distances 40, 15 and 30, the 40 is taken first and
                                            // then replaced by the 15.
                                            for ( int i = 0; i < oldSelected.Count; i++ ) {
                                                ForegroundObject fgo = oldSelected[i];
                                                fgo.IsSelectedNonSim = false;
                                                int thisDist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.WorldPoint, fgo.LocationCenter, bestDistance );
                                                // A strictly smaller distance wins, so on a tie the
                                                // earlier unit in oldSelected stays selected.
                                                if ( thisDist < bestDistance || bestDistance == -1 ) {
                                                    if ( mostCentral != null )
                                                        mostCentral.IsSelectedNonSim = false;

                                                    bestDistance = thisDist;
                                                    fgo.IsSelectedNonSim = true;
                                                    mostCentral = fgo;
                                                } else
                                                    fgo.IsSelectedNonSim = false;
                                            }
                                            PlaySound( "SelectUnits", SoundType.Interface );
                                        }
                                    }
                                    //and just drag-selection
                                    else if ( allNew.Count > 0 ) {
                                        // The sound depends on allNew before filtering, so it
                                        // still plays if the filters deselected everything.
                                        PlaySound( "SelectUnits", SoundType.Interface );
                                    }
                                }

                                // The drag rectangle is cleared here, after a left release with or
                                // without an origin.
                                ClearSelectionRectangle();
                            }
                            // Stored as all -1 after every Normal-mode release, which is the
                            // rectangle's idle value.
                            this.SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
                            break;
                        #endregion
                        // While placing ships, a left release places and a right release outside
                        // any open context menu cancels placement.
                        case InputMode.ShipPlacement:
                            #region ship placement mode
                            // Needs a left release outside any GUI window, more than 300 ms after
                            // the last placement time stored by this handler.
                            if ( ClickType == ClickType.Left && !IsInsideGUIWindow && ( DateTime.Now - this.LastShipPlacementModeTime ).TotalMilliseconds > 300 ) {
                                // A red placement is refused with a buzz, and the mode stays on.
                                if ( this.LastShipPlacementModeRed ) {
                                    PlaySound( "Buzz", SoundType.Interface );
                                    return;
                                }
                                // Stamps the time first. The stamp is then moved five minutes back
                                // once the commands are sent.
                                this.LastShipPlacementModeTime = DateTime.Now;

                                // A custom template is sent one unit type at a time. The default
                                // single template instead places one unit type at the cursor,
                                // possibly several copies.
                                if ( Instance.ShipPlacementConstructionTemplate != Instance.DefaultSinglePlacementConstructionTemplate ) { //fire a templated placement
                                    // A null or empty template sends nothing.
                                    if ( Instance.ShipPlacementConstructionTemplate != null && Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 ) {
                                        int totalCount = 0;
                                        HashSet<ForegroundObjectType> alreadyWritten = new HashSet<ForegroundObjectType>();
                                        // Each pass sends one command for the first unit type not
                                        // yet sent. The passes stop once the counts sent add up to
                                        // the template's size.
                                        do {
                                            // None means this pass has not picked its unit type
                                            // yet.
                                            ForegroundObjectType lastType = ForegroundObjectType.None;
                                            int curCount = 0;
                                            // Builds the positions as "x,y" pairs joined by "@",
                                            // each one the snapped cursor plus the template
                                            // offset.
                                            ZenmevelCharacterBuffer units = new ZenmevelCharacterBuffer();
                                            foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                                                // The first unseen type claims the pass. Later
                                                // entries of that type are added even when other
                                                // types lie between them. For example, types A, A,
                                                // B, A give A with three positions, then B with one.
                                                if ( kv.RightItem != lastType ) {
                                                    // Once a type is claimed, every entry of another
                                                    // type is skipped. A type already sent in an earlier
                                                    // pass is skipped too.
                                                    if ( lastType != ForegroundObjectType.None || !alreadyWritten.Add( kv.RightItem ) )
                                                        continue;
                                                    lastType = kv.RightItem;
                                                }
                                                curCount++;
                                                if ( !units.GetIsEmpty() )
                                                    units.Add( '@' );
                                                // Offsets are added to SnappedCursorPosition, so the
                                                // template is placed relative to the snapped cursor
                                                // and not the raw world point.
                                                units.Add( SnappedCursorPosition.X + kv.LeftItem.X ).Add( ',' ).Add( SnappedCursorPosition.Y + kv.LeftItem.Y );
                                            }

                                            GameCommand gc = GameCommand.Create( GameCommandType.PlaceConstructionTemplate, false );
                                            // The count goes in negated. The last flags ask the
                                            // placement to respect other placed units when the
                                            // group has more than one unit.
                                            gc.Fill( new object[] {
                                                -curCount,
                                                buildingObject == null ? -1 : buildingObject.FGObjectNumber,
                                                (int)lastType,
                                                relatedPlayer,
                                                LocalCurrentPlanetNonSim.PlanetNumber,
                                                units.ToString(),
                                                0, //no x override
                                                0, //no y override
                                                ( curCount > 1 ? 1 : 0 ), //respect all other placed units if more than one
                                                0, //the destination, if any
                                                1 //should generally be valid
                                                } );
                                            Instance.RequestGameCommand( gc );
                                            // Each pass adds its own count, so the loop ends once
                                            // every template entry has been sent once.
                                            totalCount += curCount;

                                        } while ( totalCount < Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count );
                                    }
                                } else { //fire multiple single type placements
                                    // Build5 gives 5 copies and Build10 gives 10. If both are
                                    // held, Build5 wins.
                                    int mouseOffset = ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? 10 : 1;
                                    // The default template's first entry holds the unit type being
                                    // placed.
                                    ForegroundObjectType type = Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem;

                                    ForegroundUnitType actType = null;
                                    // The type's record is looked up so per-type placement limits
                                    // can be read.
                                    if ( DatabaseContent.UnitTypes[(int)type] != null )
                                        actType = DatabaseContent.UnitTypes[(int)type];

                                    // Types that disallow multi-placement always get a single
                                    // copy, whatever modifier is held.
                                    if ( actType != null && actType.Immutable.DisallowMultiPlace ) {
                                        mouseOffset = 1;
                                    }

                                    // Every copy is sent at the same world point. The last
                                    // argument is 1 when more than one copy is requested.
                                    for ( int i = 0; i < mouseOffset; i++ ) {
                                        GameCommand gc = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                                        gc.Fill( new object[] {
                                            -1, //don't bother with a temporary number
                                            buildingObject == null ? -1 : buildingObject.FGObjectNumber,
                                            (int)type,
                                            relatedPlayer,
                                            LocalCurrentPlanetNonSim.PlanetNumber,
                                            ZenmevelMouseInput.NonGUIInstance.WorldPoint.X,
                                            ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y,
                                            0, //no destination
                                            ( mouseOffset > 1 ? 1 : 0 )
                                            } );
                                        Instance.RequestGameCommand( gc );
                                    }
                                }
                                // Moves the stamp five minutes back, so the 300 ms gate does not
                                // block the next placement click.
                                this.LastShipPlacementModeTime = DateTime.Now.AddMinutes( -5 );
                                // Holding Shift keeps placement mode active for repeated drops;
                                // otherwise the single template's type is cleared and it becomes
                                // the active template again.
                                if ( !ActiveKeyBinds[(int)KeyBind.Shift] ) {
                                    // Without Shift, placement ends: the single template's type is
                                    // set to None and it becomes the active template again.
                                    InputMode = InputMode.Normal;
                                    Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                    Instance.ShipPlacementConstructionTemplate = Instance.DefaultSinglePlacementConstructionTemplate;
                                }
                            } else if ( ClickType == ClickType.Right ) {
                                // True only when an open context menu contains the pointer. In
                                // that case the right release belongs to the menu and placement
                                // continues.
                                bool isInsideMenu;
                                if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame ) {
                                    Rect Bounds = ContextMenuWindow.Instance.Bounds;
                                    isInsideMenu = Bounds.Contains( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2() );
                                } else isInsideMenu = false;

                                // Cancels placement exactly as a finished left-click placement
                                // without Shift does.
                                if ( !isInsideMenu ) {
                                    InputMode = InputMode.Normal;
                                    Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                    Instance.ShipPlacementConstructionTemplate = Instance.DefaultSinglePlacementConstructionTemplate;
                                }
                            }
                            break;
                            #endregion
                    }

                    //for planet and unit portrait
                    this.SetSelectedCenter();
                    #endregion
                }
            }
        }
    }

    //occurs after the new selection is determined, but before it's applied
    public void FilterNewSelection( List<ForegroundObject> NewlySelected, bool TryFilterToMilitary ) {
        //apply the control ctrl-1 through shift+ctrl+reback
        bool[] filtersEnabled = new bool[6];
        // Trims a freshly chosen selection by the held filter keys. It deselects units but never
        // removes them from NewlySelected. Filters run in order: mark level, engine damage,
        // health, then military. Later checks still see units that earlier ones deselected. Only
        // units in NewlySelected are affected, not ones selected before.
        bool anyFilter = false;
        // Every filter except the military one needs the selection-filter key held.
        if ( ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] ) { //ctrl
            // Mark-level filtering turns on only when at least one of the six level keys is held
            // with the filter key.
            if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel0_UKB1] || ActiveKeyBinds[(int)KeyBind.FilterMarkLevel1_UKB1] || ActiveKeyBinds[(int)KeyBind.FilterMarkLevel2_UKB1] || ActiveKeyBinds[(int)KeyBind.FilterMarkLevel3_UKB1] || ActiveKeyBinds[(int)KeyBind.FilterMarkLevel4_UKB1] || ActiveKeyBinds[(int)KeyBind.FilterMarkLevel5_UKB1] ) {
                anyFilter = true;
                // All six levels start as excluded. Then each held key lets its level through. For
                // example, with only level 2 held, levels 0, 1 and 3 to 5 are deselected.
                for ( int i = 0; i < filtersEnabled.Length; i++ ) filtersEnabled[i] = true;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel0_UKB1] ) filtersEnabled[0] = false;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel1_UKB1] ) filtersEnabled[1] = false;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel2_UKB1] ) filtersEnabled[2] = false;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel3_UKB1] ) filtersEnabled[3] = false;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel4_UKB1] ) filtersEnabled[4] = false;
                if ( ActiveKeyBinds[(int)KeyBind.FilterMarkLevel5_UKB1] ) filtersEnabled[5] = false;
            }
        }

        // ShipLevel is used directly as an index, so it must lie from 0 to 5.
        if ( anyFilter ) {
            foreach ( ForegroundObject fgo in NewlySelected ) {
                if ( filtersEnabled[fgo.UnitData.Immutable.ShipLevel] )
                    fgo.IsSelectedNonSim = false;
            }
        }

        //corvette keys
        if ( ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] && ActiveKeyBinds[(int)KeyBind.FilterHasEngineDamage_UKB1] ) { //ctrl and w
            // Runs only with both the filter key and the engine-damage key held.
            foreach ( ForegroundObject fgo in NewlySelected ) {
                // Ctrl+W alone keeps only units with engine damage; adding the ReverseEngineDamageFilter key
                // flips it to keep only undamaged engines.
                if ( ActiveKeyBinds[(int)KeyBind.ReverseEngineDamageFilter_UKB1] ) {
                    // With the reverse key, any unit with engine damage above zero is deselected.
                    // Without it, only damaged units are kept.
                    if ( fgo.EngineDamage > 0 )
                        fgo.IsSelectedNonSim = false;
                } else {
                    if ( !( fgo.EngineDamage > 0 ) )
                        fgo.IsSelectedNonSim = false;
                }
            }
        }

        // Zero means no health filter. The one-third key wins over the two-thirds key when both
        // are held.
        FInt healthFilter = Mat.Zero;
        if ( ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] ) { //ctrl
            if ( ActiveKeyBinds[(int)KeyBind.FilterLessThanThirdHealth_UKB1] ) healthFilter = FInt.FromParts( 0, 333 );
            else if ( ActiveKeyBinds[(int)KeyBind.FilterLessThanTwoThirdsHealth_UKB1] ) healthFilter = FInt.FromParts( 0, 666 );
        }

        if ( healthFilter > 0 ) {
            foreach ( ForegroundObject fgo in NewlySelected ) {
                // Units whose health ratio is above the threshold are deselected. For example,
                // with the one-third filter a unit at 90 of 300 stays and one at 150 of 300 is
                // dropped.
                if ( (FInt) fgo.Health / (FInt) fgo.UnitData.MaxHealth > healthFilter )
                    fgo.IsSelectedNonSim = false;
            }
        }

        //if we are applying a health filter, or selecting by civilian, don't apply military filtering; applying that would be irritating
        if ( ActiveKeyBinds[(int)KeyBind.SkipMilitaryRelatedExclusionWithDragSelection] ) TryFilterToMilitary = false;
        // A health filter turns off military filtering, just as the skip key above does.
        if ( healthFilter > 0 ) TryFilterToMilitary = false;

        //military filtering is last since it's the least flexible; should generally be for double click and drag select situations
        bool anyMilitary = false;
        //but only apply those two things if there are actually any military units in your selection already
        if ( TryFilterToMilitary ) {
            // Military filtering applies only if some unit in the list counts as military under
            // the broader test. That includes units already deselected by earlier filters.
            foreach ( ForegroundObject fgo in NewlySelected ) {
                //args: civ is self, include cargo ships as military this time
                if ( fgo.GetEffectiveIsMilitaryUnitForSelection( true ) ) {
                    anyMilitary = true;
                    break;
                }
            }
        }

        // When a military unit exists, every unit failing the narrower military test is
        // deselected, including units the broader test allowed.
        if ( anyMilitary ) {
            foreach ( ForegroundObject fgo in NewlySelected ) {
                if ( !fgo.GetEffectiveIsMilitaryUnitForSelection( false ) ) //civ is next, exclude cargo
                    fgo.IsSelectedNonSim = false;
            }
        }
    }
}
