/*
 * Turns the first key-down of each bound key into game actions for the local client. Input is
 * dropped while the map loads, and AnyTime bindings pass in any state. Other bindings need a
 * running or paused game with no menu open. Repeated presses of the same bind are timed through
 * two timestamp dictionaries to flag double and triple presses. A single switch then routes the
 * bind to UI windows, server messages, GameCommand requests, galaxy display settings, context menu
 * item sets or unit selection flags, reading ActiveKeyBinds for held modifiers, and ends with an
 * optional context menu auto-close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Zenmevel.HotM.ExternalVis;

public partial class Game
{
    /// <summary>
    /// Handles one press of Bind and returns nothing. Some control group paths leave through early
    /// returns, and those returns skip the context menu auto-close check at the end of the method,
    /// as do the loading and state gates.
    /// </summary>
    public void OnKeyDownFirst(KeyBind Bind) {
        // Returning here also happens before the press timestamps are written, so a press during
        // loading never counts toward a later double or triple press.
        if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame) return; //no keybinds work while the map is loading

        // AnyTime bindings skip the running-state gate, so they still work at game start, in
        // menus and after the game ends.
        InputBindings.InputKeyBinding binding;
        // When the bind has no entry in the settings, TryGetValue leaves binding null, so the
        // state gate below applies and the auto-close check at the end is skipped as well.
        if (!this.GameSettings.Bindings.Bindings.TryGetValue(Bind, out binding) || binding.InputContext != InputContext.AnyTime) {
            // Non-AnyTime binds need CanDoFullInputCheck, no open menu, and a Running or Paused
            // status. The check comes before the timestamps are updated, so blocked presses leave
            // the click timing untouched.
            if (!CanDoFullInputCheck || Instance.IsMenuShowing || (Instance.RunStatus != RunStatus.Running && Instance.RunStatus != RunStatus.Paused))
                return;
        }

        // Only the control group cases further down read these two flags. A double press there
        // centres the view, and a triple press lets the group jump to another planet.
        bool isDoubleClicked = false;
        bool isTripleClicked = false;
        // The first recorded press of a bind only stores its time. It can be neither a double nor
        // a triple press.
        if (!lastButtonDownFirst.ContainsKey(Bind))
            lastButtonDownFirst[Bind] = DateTime.Now;
        else
        {
            // oldTime is the previous press of this same bind. Each bind keeps its own timing, so
            // pressing two different binds quickly never forms a double press.
            DateTime oldTime = lastButtonDownFirst[Bind];
            lastButtonDownFirst[Bind] = DateTime.Now;
            // Worked example: presses at 0 ms and 200 ms give a gap of 200, which is within 350,
            // so the second press is a double press. A gap of 400 would not be.
            isDoubleClicked = (DateTime.Now - oldTime).TotalMilliseconds <= 350.0;
            // On the second recorded press there is no earlier time yet, so the previous press
            // only moves down into the next-to-last slot, and a triple press can't be detected.
            if (!nextToLastButtonDownFirst.ContainsKey(Bind))
                nextToLastButtonDownFirst[Bind] = oldTime;
            else
            {
                // nextTime is the press before oldTime. Both slots shift forward by one on every
                // press after the second.
                DateTime nextTime = nextToLastButtonDownFirst[Bind];
                nextToLastButtonDownFirst[Bind] = oldTime;
                // A triple press needs both gaps within 350 ms. Presses at 0, 200 and 400 ms give
                // gaps of 200 and 200, so the third press is a triple press. A fourth press at 600
                // ms gives gaps of 200 and 200 again and is also reported as a triple press.
                isTripleClicked = isDoubleClicked && (oldTime - nextTime).TotalMilliseconds <= 350.0;
                // The two flags are kept mutually exclusive, so code testing isDoubleClicked never
                // also runs triple-press logic for the same press.
                if (isTripleClicked)
                    isDoubleClicked = false;
            }
        }

        // Each case handles one bind or a group of alias binds. Cases that call a helper leave the
        // helper to decide whether the current selection or view is valid.
        switch (Bind)
        {
            // A non-empty DebugText is cleared first, and that press toggles nothing. Otherwise,
            // with LocalOnlyQualifier held, network output is toggled and debug output forced off;
            // without it, debug output is toggled and network output forced off. At most one of
            // the two outputs is on after the press.
            case KeyBind.Debug:
                if (DebugText != "")
                    DebugText = "";
                else if (ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                {
                    DebugOutputOn = false;
                    NetworkOutputOn = !NetworkOutputOn;
                }
                else
                {
                    NetworkOutputOn = false;
                    DebugOutputOn = !DebugOutputOn;
                }
                break;
            case KeyBind.ShowInGameMenu:
                // An AnyTime bind, so it also closes the menu; the main menu and the lobby are GameStart.
                if (RunStatus != RunStatus.GameStart)
                    InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = !InGameMenu.Instance.ShouldBeDrawnNextGUIFrame;
                break;
            // The screenshot goes into a Screenshots folder under the local application data
            // folder, which is created on first use. Its file name carries a formatted time stamp,
            // so presses at different times don't overwrite each other.
            case KeyBind.TakeScreenshot:
                string folder1 = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
                if (!Directory.Exists(folder1))
                    Directory.CreateDirectory(folder1);
                string path = folder1 + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(DateTime.Now) + ".png";
                // Application.CaptureScreenshot takes the full path built above. Unity writes the
                // PNG out after the frame, not during this call.
                Application.CaptureScreenshot(path);
                break;
            // The chat popup opens only when it is not already showing and no tutorial is running.
            // During a tutorial this bind therefore does nothing.
            case KeyBind.OpenChatPopup:
                if (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame && CurrentTutorial == null) 
                    ChatPopup.Instance.Show();
                break;
            // Without an active tutorial this bind is ignored.
            case KeyBind.AdvanceTutorial:
                if (CurrentTutorial != null)
                    CurrentTutorial.OnEnterKeyPressed();
                break;
            // Speed changes are not applied locally. The request goes to the server as the text
            // "1". With LocalOnlyQualifier held, a network change request is sent instead of a
            // speed change.
            case KeyBind.SimSpeedPlus:
            case KeyBind.AliasSimSpeedPlus:
                if (ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestNetworkChange, "1");
                else
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestSpeedChange, "1");
                break;
            // Mirrors the plus case with the text "-1". It too sends a network change request when
            // LocalOnlyQualifier is held.
            case KeyBind.SimSpeedMinus:
            case KeyBind.AliasSimSpeedMinus:
                if (ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestNetworkChange, "-1");
                else
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestSpeedChange, "-1");
                break;
            // Holding PlanetFocusOverrideModifier suppresses the view switch and its TabChange
            // sound, so that modifier can pair with this key for other binds.
            case KeyBind.SwitchBetweenPlanetAndGalaxyView:
                if (!ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier])
                {
                    SwitchBetweenPlanetAndGalaxyView();
                    this.PlaySound("TabChange", SoundType.Interface);
                }
                break;
            // The four zoom levels each forward to their own zoom object. A level whose object is
            // still null ignores the key.
            case KeyBind.ZoomToPredefinedLevel1:
                if (zoom0 != null)
                    zoom0.DoTypeClicked(true, false);
                break;
            case KeyBind.ZoomToPredefinedLevel2:
                if (zoom1 != null)
                    zoom1.DoTypeClicked(true, false);
                break;
            case KeyBind.ZoomToPredefinedLevel3:
                if (zoom2 != null)
                    zoom2.DoTypeClicked(true, false);
                break;
            case KeyBind.ZoomToPredefinedLevel4:
                if (zoom3 != null)
                    zoom3.DoTypeClicked(true, false);
                break;
            // The pause request is only reported to the server and RunStatus isn't changed here.
            // "1" is sent from Running and "0" from Paused. Nothing is sent while IsPausing is set
            // or in any other status.
            case KeyBind.InitiateTogglePauseGame:
            case KeyBind.InitiateTogglePauseGameAlias:
                if (!IsPausing)
                {
                    if (this.RunStatus == RunStatus.Running)
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "1");
                    else if (this.RunStatus == RunStatus.Paused)
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "0");
                }
                break;
            // Every flare on every planet is scanned. Only flares sent by a player on the same
            // team as the player whose UI is shown are counted.
            case KeyBind.GoToMostRecentFlare:
                Flare mostRecentFlare = null;
                foreach (Planet p in planets)
                {
                    foreach (Flare f in p.Flares)
                    {
                        if (!Player.AreSameTeam(f.FromPlayer, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                        { continue; }
                        // The flare with the highest TurnsRemaining is kept. On a tie the flare
                        // found first stays, because the comparison is strict.
                        if (mostRecentFlare == null || mostRecentFlare.TurnsRemaining < f.TurnsRemaining)
                            mostRecentFlare = f;
                    }
                }
                if (mostRecentFlare != null)
                {
                    // The flare's planet is made current before the view is positioned, so either
                    // branch below works on that planet.
                    SetPlanet(mostRecentFlare.CurrentPlanet, false, false);
                    // A flare whose centre X exceeds 60000 switches to galaxy view, and if galaxy
                    // view is already showing nothing more happens. Any other flare centres the
                    // planet viewport on its location.
                    if (mostRecentFlare.LocationCenter.X > 60000)
                    {
                        if (!ShowGalaxyView)
                        {
                            ShowGalaxyView = true;
                            //this also nukes the alerts window and the context menu
                            AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }
                    else 
                        SetViewportCenter(mostRecentFlare.LocationCenter.X, mostRecentFlare.LocationCenter.Y);
                }
                else
                    PlaySound("Buzz", SoundType.Interface);
                break;
            // Picks the first idle unit in selectedObjs order. Idle means alive, not being
            // removed, with an empty destination, no player-set kill target and no queued
            // commands. A kill target the player did not set doesn't block it.
            case KeyBind.SelectFirstIdleShipInSelection:
                ForegroundObject firstNewIdleShip = null;
                foreach (ForegroundObject obj in selectedObjs)
                {
                    // Units with ObjectToKill set by the sim rather than the player still pass,
                    // because only ObjectToKillSetByPlayer makes the target count.
                    if (obj.Health > 0 && !obj.ToBeRemoved && Mat.IsPointEmpty(obj.DestinationPoint)
                        && (obj.ObjectToKill == null || !obj.ObjectToKillSetByPlayer)
                        && (obj.CurrentCommands == null || obj.CurrentCommands.Count == 0))
                    {
                        firstNewIdleShip = obj;
                        break;
                    }
                }
                if (firstNewIdleShip != null)
                {
                    // The selection is cleared before the unit is added, so that unit ends up as
                    // the only selected object. Reversing the two steps would clear it again.
                    ClearLocalShipSelection();
                    selectedObjs.Add(firstNewIdleShip);
                    firstNewIdleShip.IsSelectedNonSim = true;
                    // These two flags tell the rest of the UI that the selection changed and that
                    // a frame should be drawn, since nothing else in this case would ask for one.
                    SelectedChangedNonSim = true;
                    IsThereAnyReasonToDrawAFrameRightNow = true;
                }
                break;
            case KeyBind.ControlGroup_0:
            case KeyBind.ControlGroup_1:
            case KeyBind.ControlGroup_2:
            case KeyBind.ControlGroup_3:
            case KeyBind.ControlGroup_4:
            case KeyBind.ControlGroup_5:
            case KeyBind.ControlGroup_6:
            case KeyBind.ControlGroup_7:
            case KeyBind.ControlGroup_8:
            case KeyBind.ControlGroup_9:
                // Control groups need a current planet and a game past GameStart. Without them the
                // later FgPlayerUnits reads would have no planet to use.
                if (LocalCurrentPlanetNonSim == null || this.RunStatus == RunStatus.GameStart)
                    break;
                if (ActiveKeyBinds[(int)KeyBind.ModifierToRequireBeingLoginUINotViewingRemotePlayer] && !LocalCurrentPlanetNonSim.DoesPlayerHaveShipHere(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                    break;//if we are not the login player, and we are not able to see anything on this planet, then bail out (that would otherwise cause errors occasionally)
                // The group index comes from the enum name. ControlGroup_7 becomes "7" after the
                // replace, then 7 after conversion, so the enum names must keep this pattern.
                int ctrlID = Convert.ToInt32(Bind.ToString().Replace("ControlGroup_", ""));
                // The group list belongs to the player whose UI is shown, which is not always the
                // login player, and can hold units on any planet.
                List<ForegroundObject> ctrlGroup = Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).HumanControlGroups[ctrlID];
                // Assignment mode runs when either the assign or the additive-assign modifier is
                // held. Otherwise the press selects the group.
                if (ActiveKeyBinds[(int)KeyBind.AssignToControlGroup_UKB1] || ActiveKeyBinds[(int)KeyBind.MakeControlGroupAssignmentAdditive])
                {
                    // Keyed by FGObjectNumber, so each object number goes into the commands below
                    // at most once.
                    var selectedUnitsByObjID = new Dictionary<int, ForegroundObject>();
                    List<ForegroundObject> playerUnits = Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        // Only selected, living, not-removed units on the current planet that
                        // belong to the UI player are gathered. Selected units of other players
                        // are ignored.
                        if (f.IsSelectedNonSim && f.Health > 0 && !f.ToBeRemoved && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            //there may already be an object with the same number selected, so a duplicate key must not crash here.
                            try
                            {
                                // Dictionary.Add throws on a repeated key. The catch swallows it,
                                // so the first unit stored under that number stays.
                                selectedUnitsByObjID.Add(f.FGObjectNumber, f);
                            }
                            catch
                            {
                                foreach (ForegroundObject p in playerUnits)
                                {
                                    if (f.FGObjectNumber == p.FGObjectNumber)
                                    {//Break here and see if it hits due to identical FG object numbers, assumably!
                                    }
                                }
                            }
                        }
                    }
                    // Without the additive modifier, the group is replaced: members not in the
                    // selection are unset and selected units are set.
                    if (!ActiveKeyBinds[(int)KeyBind.MakeControlGroupAssignmentAdditive])
                    {
                        if (!ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])//only do this for the real one, not a local
                        {
                            //unset the those that should not be part of it anymore.
                            StringBuilder unsetNums = new StringBuilder();
                            // Members not currently selected are written as a comma list. For
                            // example, members 12, 40 and 55 with only 40 selected give "12,55".
                            foreach (ForegroundObject f in ctrlGroup)
                            {
                                if (selectedUnitsByObjID.ContainsKey(f.FGObjectNumber))
                                    continue;
                                if (unsetNums.Length > 0)
                                    unsetNums.Append(",");
                                unsetNums.Append(f.FGObjectNumber);
                            }
                            if (unsetNums.Length > 0)
                            {
                                // The unset command carries the group index and that list, and is
                                // only sent when the list is non-empty.
                                GameCommand command = GameCommand.Create(GameCommandType.UnsetControlGroup);
                                command.Fill(new object[2]
                                {
                                    ctrlID,
                                    unsetNums.ToString()
                                }//notice that we do not really need to set a group count.  
                                 //    If a single unit gets missed, it probably will be picked up 
                                 //    by the group count check in the client reaction to the command.
                                );
                                Instance.RequestGameCommand(command);
                            }
                        }
                        // The set list is built from the selected units, not from the current
                        // group members.
                        StringBuilder idList = new StringBuilder();
                        // The efficient modifier also decides which units are listed, and its
                        // value is sent as the third command argument.
                        bool isEfficient = ActiveKeyBinds[(int)KeyBind.ModifierToMakeControlGroupEfficient];
                        foreach (ForegroundObject f in selectedUnitsByObjID.Values)
                        {
                        // Units already in this group are skipped unless efficient is on. For
                        // example, 3 selected units with 1 already in group 2 give two numbers
                        // normally, and all three with efficient held.
                        if (f.ControlGroup != null && f.ControlGroup[ctrlID] && !isEfficient)//don't set it for ones that already have it, unless it's an efficient one
                                continue;
                            if (idList.Length > 0)
                            {
                            idList.Append(",");
                            }
                            idList.Append(f.FGObjectNumber);
                        }
                        if (idList.Length > 0)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.SetControlGroup);
                            // The command carries the group index, the id list and the efficient
                            // flag.
                            command.Fill(new object[3]
                            {
                                ctrlID,
                                idList.ToString(),
                                isEfficient
                            }//notice that we do not really need to set a group count.  
                             //    If a single unit gets missed, it probably will be picked up 
                             //    by the group count check in the client reaction to the command.
                            );
                            Instance.RequestGameCommand(command);
                        }
                    }
                    else
                    {
                        // With the add modifier held, the selected members of the group are sent
                        // as one unset.
                        StringBuilder nums = new StringBuilder();
                        // ctrlGroup is not filtered by planet, health or removal, so selected
                        // members anywhere are listed. This branch runs whenever the
                        // additive-assign modifier is held, whatever the assign modifier's state.
                        foreach (ForegroundObject f in ctrlGroup)
                        {
                            if (f.IsSelectedNonSim)
                            {
                                if (nums.Length > 0)
                                    nums.Append(",");
                                nums.Append(f.FGObjectNumber);
                            }
                        }
                        if (nums.Length > 0)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.UnsetControlGroup);
                            command.Fill(new object[2]
                            {
                                ctrlID,
                                nums.ToString()
                            }//notice that we do not really need to set a group count.  
                             //    If a single unit gets missed, it probably will be picked up 
                             //    by the group count check in the client reaction to the command.
                            );
                            Instance.RequestGameCommand(command);
                        }
                    }
                }
                else
                {
                    // A press on a group with members selects them. The else branch below covers
                    // an empty group.
                    if (ctrlGroup.Count > 0)
                    {
                        // With RemoveFromControlGroup held and members present, this case makes no
                        // change.
                        if (!ActiveKeyBinds[(int)KeyBind.RemoveFromControlGroup])
                        {
                            // useOmittedUnits picks which side to act on: units omitted from group
                            // selection, or normal units. Only one side is selected per press.
                            bool useOmittedUnits = ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionUseOmittedUnitsInstead];
                            // Without the additive selection modifier, selected units on this
                            // planet are dropped unless they are in the group and on the chosen
                            // omitted side. Selected group members here are kept, so a repeated
                            // press doesn't lose them.
                            if (!ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionAdditive])
                            {
                                List<ForegroundObject> planetUnits = Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                                foreach (ForegroundObject f in planetUnits)
                                {
                                    if (f.IsSelectedNonSim && (f.ControlGroup == null || !f.ControlGroup[ctrlID] || f.UnitData.Immutable.IsOmittedFromControlGroupSelection != useOmittedUnits))
                                        f.IsSelectedNonSim = false;
                                }
                            }
                            // A double press centres on the current selection and stops, but only
                            // when a living group member of the chosen side is on this planet.
                            // Otherwise the press goes on as a single press.
                            if (isDoubleClicked)
                            {
                                bool hasMemberHere = false;
                                foreach (ForegroundObject f in ctrlGroup)
                                {
                                    if (f.CurrentPlanet != LocalCurrentPlanetNonSim || f.Health <= 0 || f.ToBeRemoved)
                                        continue;
                                    if (f.UnitData.Immutable.IsOmittedFromControlGroupSelection != useOmittedUnits)
                                        continue;
                                    hasMemberHere = true;
                                    break;
                                }
                                if (hasMemberHere)
                                {
                                    SetViewportCenteredOnSelectedUnits();
                                    // The early return skips the planet cycling and the reselect
                                    // loop, and also the final auto-close check.
                                    return;
                                }
                            }
                            // Collects the planets that hold members of the chosen side. Members
                            // selected on other planets are deselected. hasSelectedMemberHere records that some
                            // member is already selected here.
                            List<Planet> memberPlanets = new List<Planet>();
                            bool hasSelectedMemberHere = false;
                            // Dead, removed or planet-less members are skipped, as are members on
                            // the other omitted side. Members already selected on this planet only
                            // set the flag and don't add their planet.
                            foreach (ForegroundObject f in ctrlGroup)
                            {
                                if (f.CurrentPlanet == null || f.Health <= 0 || f.ToBeRemoved)
                                    continue;
                                if (f.UnitData.Immutable.IsOmittedFromControlGroupSelection != useOmittedUnits)
                                    continue;
                                if (f.IsSelectedNonSim)
                                {
                                    if (f.CurrentPlanet == LocalCurrentPlanetNonSim)
                                    {
                                        hasSelectedMemberHere = true;
                                        continue;
                                    }
                                    // A selected member on another planet is deselected, and its
                                    // planet is still added as a candidate target.
                                    f.IsSelectedNonSim = false;
                                }
                                if (!memberPlanets.Contains(f.CurrentPlanet))
                                    memberPlanets.Add(f.CurrentPlanet);
                            }
                            // Planets are sorted by PlanetNumber, and the first with a number at
                            // or above the current planet is chosen, wrapping to the lowest. With
                            // members on planets 3, 8 and 15: current 8 gives 8, current 9 gives
                            // 15, and current 16 wraps to 3.
                            memberPlanets.Sort((Planet s1, Planet s2) => s1.PlanetNumber.CompareTo(s2.PlanetNumber));
                            Planet targetPlanet = null;
                            if (memberPlanets.Count > 0)
                            {
                                foreach (Planet p in memberPlanets)
                                {
                                    if (p.PlanetNumber >= LocalCurrentPlanetNonSim.PlanetNumber)
                                    {
                                        targetPlanet = p;
                                        break;
                                    }
                                }
                                if (targetPlanet == null)
                                    targetPlanet = memberPlanets[0];
                            }
                            // No planet qualifies when every member is dead, removed, off-planet,
                            // of the other side, or already selected here. The press then does
                            // nothing more.
                            if (targetPlanet == null)
                                return;
                            bool isChangingPlanet = LocalCurrentPlanetNonSim != targetPlanet;
                            // When some member here is already selected and the target is another
                            // planet, only a triple press moves on. For example, with all members
                            // on planet 8 selected and more on 15, a single or double press stays
                            // on 8 and a triple press jumps to 15.
                            if (isChangingPlanet && hasSelectedMemberHere != false && !isTripleClicked)
                                return;
                            // The old planet's selection is cleared before SetCurrentPlanet,
                            // because only the planet current at each point is cleared.
                            if (isChangingPlanet)
                            {
                                List<ForegroundObject> planetUnits = Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                                foreach (ForegroundObject f in planetUnits)
                                {
                                    if (f.IsSelectedNonSim)
                                        f.IsSelectedNonSim = false;
                                }
                                // The restore-zoom setting comes from GameSettings and is passed
                                // straight through.
                                SetCurrentPlanet(targetPlanet, GameSettings.RestoreZoomWhenActivatingControlGroup);
                                // After the switch, the new planet's selection is also cleared
                                // unless MakeControlGroupAssignmentAdditive is held.
                                if (!ActiveKeyBinds[(int)KeyBind.MakeControlGroupAssignmentAdditive])
                                {
                                    planetUnits = Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                                    foreach (ForegroundObject f in planetUnits)
                                    {
                                        if (f.IsSelectedNonSim)
                                            f.IsSelectedNonSim = false;
                                    }
                                }
                                // InputMode goes back to Normal after a planet change.
                                InputMode = InputMode.Normal;
                            }
                            // Members of the chosen side on the planet that is now current are
                            // selected. After a switch, that is the target planet.
                            foreach (ForegroundObject f in ctrlGroup)
                            {
                                if (f.CurrentPlanet == LocalCurrentPlanetNonSim && f.UnitData.Immutable.IsOmittedFromControlGroupSelection == useOmittedUnits)
                                    f.IsSelectedNonSim = true;
                            }
                            // The view is centred only when the planet changed. On the same planet
                            // the camera stays where it is.
                            if (isChangingPlanet)
                                SetViewportCenteredOnSelectedUnits();
                        }
                    }
                    else
                    {//on empty control group:
                        // For an empty group with RemoveFromControlGroup held, units on this
                        // planet whose ControlGroup flag for this index is still set are
                        // deselected. The flags on units are checked because the group list itself
                        // is empty.
                        if (ActiveKeyBinds[(int)KeyBind.RemoveFromControlGroup])
                        {
                            List<ForegroundObject> playerUnits = Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                            foreach (ForegroundObject f in playerUnits)
                            {
                                if (f.ControlGroup != null && f.ControlGroup[ctrlID])
                                    f.IsSelectedNonSim = false;
                            }
                        }
                    }
                }
                break;
            // All ten priority binds share one rule. The priority object must exist,
            // ModifierForPlanetFocus must be held, and neither PlanetFocusOverrideModifier nor
            // LocalOnlyQualifier may be held.
            case KeyBind.SetPriorityTo_0:
                if (priority0 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority0.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_1:
                if (priority1 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority1.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_2:
                if (priority2 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority2.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_3:
                if (priority3 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority3.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_4:
                if (priority4 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority4.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_5:
                if (priority5 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority5.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_6:
                if (priority6 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority6.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_7:
                if (priority7 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority7.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_8:
                if (priority8 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority8.DoTypeClicked(true, false);
                break;
            case KeyBind.SetPriorityTo_9:
                if (priority9 != null && ActiveKeyBinds[(int)KeyBind.ModifierForPlanetFocus] && !ActiveKeyBinds[(int)KeyBind.PlanetFocusOverrideModifier] && !ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    priority9.DoTypeClicked(true, false);
                break;
            // Opens planet notes through its object when that object exists.
            case KeyBind.OpenPlanetNotes:
                if (notes != null)
                    notes.DoTypeClicked(true, false);
                break;
            // Galaxy view uses the galaxy flare object and planet view the planet flare object. A
            // missing object ignores the key.
            case KeyBind.StartFlare:
                if (ShowGalaxyView)
                {
                    if (flareGalaxy != null)
                        flareGalaxy.DoTypeClicked(true, false);
                }
                else
                {
                    if (flare != null)
                        flare.DoTypeClicked(true, false);
                }
                break;
            // Each filter bind sets the filter, stores it in LastGalaxyFilter and saves the
            // settings to disk, so the choice is kept across sessions. Every press writes the
            // file, even when the filter was already set.
            case KeyBind.SetGalaxyFilterTo_All:
                GalaxyFilter = GalaxyDisplayFilter.AllUnits;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_Allied:
                GalaxyFilter = GalaxyDisplayFilter.AlliedUnits;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_MyAndAllied:
                GalaxyFilter = GalaxyDisplayFilter.MyAndAlliedUnits;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_MobileMilitary:
                GalaxyFilter = GalaxyDisplayFilter.MobileMilitaryUnits;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_MobileMilitaryFirepower:
                GalaxyFilter = GalaxyDisplayFilter.MobileMilitaryFirepower;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_My:
                GalaxyFilter = GalaxyDisplayFilter.MyUnits;
                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                Instance.GameSettings.SaveToDisk();
                break;
            //Begin Setting Galaxy display modes by hotkeys
            case KeyBind.SetGalaxyDisplayModeTo_Normal:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Normal);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_AlliedShips:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Allied_Ships);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_KnowledgeFound:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Knowledge_Found);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyAndAlliedShips:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.My_And_Allied_Ships);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyShips:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.My_Ships);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MetalUsed:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Metal_Used);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyScienceLabs:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.My_Science_Labs);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_ScoutsAndMissiles:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Scouts_And_Missiles);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_LastScouted:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Last_Scouted);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_Starships:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Starships);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_IncomingWaves:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Incoming_Waves);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HostileWormholes:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Hostile_Wormholes);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_UnexploredWormholes:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Unexplored_Wormholes);
                break;
            // The nebula wormhole and champion modes are only offered when OffroadScenarioLogic
            // reports at least one champion player. Otherwise those keys do nothing.
            case KeyBind.SetGalaxyDisplayModeTo_NebulaWormholes:
                if (OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                    CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Nebula_Wormholes);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_Champions:
                if (OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                    CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Champions);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_AllConstructors:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.All_Constructors);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HybridHives:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Detected_Hybrids);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HybridFacilities:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Detected_HybridFacilities);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAdvancedResearchStations:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAdvancedResearchStations);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAdvancedFactories:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAdvancedFactories);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAdvancedStarshipConstructors:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAdvancedStarshipConstructors);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAIPReducers:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAIPReducers);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAIDesignBackupServers:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAIDesignBackupServers);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedFabricators:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedFabricators);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedBrokenGolems:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedBrokenGolems);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedAsteroids:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedAsteroids);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedThreat:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedThreat);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedCoreShieldGenerators:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedCoreShieldGenerators);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_DetectedMinorFactionObjects:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.DetectedMinorFactionObjects);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_Custom:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.Custom);
                break;
            case KeyBind.SetGalaxyDisplayModeTo_CustomShipType:
                CheckForSwitchToGalaxyDisplay(GalaxyDisplayMode.CustomShipType);
                break;
            //End galaxy display modes by hotkeys!
            case KeyBind.CenterOnFriendlyUnits:
                SetViewportCenteredOnFriendlyUnits();
                break;
            // Candidates are the UI player's mobile builders, command station foldouts and command
            // stations on this planet. Colony ships are used only when none of those exist. The
            // exclusive and deselect modifiers are passed to GotoNextSelectedFromGroup.
            case KeyBind.SelectCommandStationOrMobileBuilder:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> colonyShips = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            // A unit matches when either its Type or its ShipType fits, so command
                            // stations are found by ship type.
                            if (f.UnitData.Immutable.Type == ForegroundObjectType.MobileBuilder || f.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout || f.UnitData.Immutable.ShipType == ShipType.Command_Station || f.UnitData.Immutable.ShipType == ShipType.Command_Station_Core)
                                selectableUnits.Add(f);
                            if (f.UnitData.Immutable.Type == ForegroundObjectType.ColonyShip)
                                colonyShips.Add(f);
                        }
                    }
                    if (selectableUnits.Count == 0)
                        selectableUnits = colonyShips;
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // Three lab types count, and only those owned by the UI player. The list then goes to
            // the same cycling helper as the other select binds.
            case KeyBind.SelectScienceLab:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        switch (f.UnitData.Immutable.Type)
                        {
                            case ForegroundObjectType.ScienceLab:
                            case ForegroundObjectType.AdvancedResearchStation:
                            case ForegroundObjectType.ScienceLabII:
                                if (f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                                    selectableUnits.Add(f);
                                break;
                        }
                    }
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // In galaxy view the current planet is ignored. The search then goes straight to the
            // player's first lab, and a planet switch is always requested.
            case KeyBind.GalaxyWideSelectOwnScienceLab:
                ForegroundObject firstScience = null;
                Planet currentPlanetForScience = LocalCurrentPlanetNonSim;
                if (ShowGalaxyView)
                    currentPlanetForScience = null;

                if (currentPlanetForScience != null)
                {
                    // PlayerUnits is indexed by player number. Its entry can be null, which is
                    // checked before the lab list is read.
                    PlanetUnitHumanRollup planetUnitRollup =
                        currentPlanetForScience.PlayerUnits[Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];

                    if (planetUnitRollup != null)
                    {
                        if (planetUnitRollup.HumanMyScienceLabs.Count > 0)
                        {
                            firstScience = planetUnitRollup.HumanMyScienceLabs[0];
                        }
                    }
                }

                // The fallback is the first lab in the player's ScienceLabs list, which can be on
                // another planet.
                if (firstScience == null)
                {
                    Player localPlayer = Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    if (localPlayer != null && localPlayer.ScienceLabs.Count > 0)
                    {
                        firstScience = localPlayer.ScienceLabs[0];
                    }
                }

                if (firstScience != null)
                {
                    if (firstScience.CurrentPlanet != null)
                    {
                        // The planet is changed and the view centred only when the lab is
                        // elsewhere. A lab on the current planet keeps the current view.
                        if (firstScience.CurrentPlanet != currentPlanetForScience)
                        {
                            SetPlanet(firstScience.CurrentPlanet, false, false);
                            SetViewportCenter(firstScience.LocationCenter.X, firstScience.LocationCenter.Y);
                        }
                        // Every unit on the planet is deselected before the lab is selected, so
                        // the lab ends up the only selected unit. This step is skipped in galaxy
                        // view.
                        if (LocalCurrentPlanetNonSim != null && !ShowGalaxyView)
                        {
                            for (int i = 0; i < LocalCurrentPlanetNonSim.FgPlayerUnits.Count; i++)
                                LocalCurrentPlanetNonSim.FgPlayerUnits[i].IsSelectedNonSim = false;

                            firstScience.IsSelectedNonSim = true;
                        }

                    }
                }
                break;
            case KeyBind.GalaxyWideSelectChampion:
                ForegroundObject firstChamp = null;
                ForegroundObject selectedChamp = null;
                // A champion is remembered only when it is the single selected object. That
                // enables cycling to the next champion below.
                if (selectedObjs.Count == 1)
                {
                    ForegroundObject obj = selectedObjs[0];
                    if (obj != null && obj.UnitData.Immutable.IsHeroShip)
                        selectedChamp = obj;
                }

                Planet currentPlanetForChampion = LocalCurrentPlanetNonSim;
                // With a champion selected or galaxy view open, the same-planet search is skipped
                // so repeated presses move through champions.
                if (ShowGalaxyView || selectedChamp != null)
                    currentPlanetForChampion = null;

                Player localPlayer2 = Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

                // The UI player's own heroes on this planet are tried first. Then heroes of every
                // player whose GetEffectiveAllowsLocalControl is true are tried.
                if (currentPlanetForChampion != null)
                {
                    //try to find one on the same planet, first of all...
                    for (int i = 0; i < localPlayer2.HumanHeroShips.Count; i++)
                    {
                        ForegroundObject f = localPlayer2.HumanHeroShips[i];
                        if (f.CurrentPlanet != currentPlanetForChampion)
                            continue;
                        firstChamp = f;
                        break;
                    }
                    if (firstChamp == null)
                    {
                        for (int u = 0; u < players.Length; u++)
                        {
                            Player player = players[u];
                            if (!player.GetEffectiveAllowsLocalControl()) continue;
                            for (int i = 0; i < player.HumanHeroShips.Count; i++)
                            {
                                ForegroundObject f = player.HumanHeroShips[i];
                                if (f.CurrentPlanet != currentPlanetForChampion)
                                    continue;
                                firstChamp = f;
                                break;
                            }
                        }
                    }
                }
                if (firstChamp == null)
                {
                    // With no planet match and no selected champion, the UI player's first hero is
                    // taken, else the first hero of any locally controllable player.
                    if (selectedChamp == null)
                    {//no planet, no selected champion
                        if (localPlayer2.HumanHeroShips.Count > 0)
                        {
                            firstChamp = localPlayer2.HumanHeroShips[0];
                        }
                        else
                        {//just find anybody!
                            for (int u = 0; u < players.Length; u++)
                            {
                                Player player = players[u];
                                if (!player.GetEffectiveAllowsLocalControl()) continue;
                                if (player.HumanHeroShips.Count > 0)
                                {
                                    firstChamp = player.HumanHeroShips[0];
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {//pick one after
                        // Heroes of controllable players are walked in player order. The hero
                        // after the selected one is chosen, wrapping to the very first. With
                        // heroes A, B and C: B selected gives C, and C selected gives A.
                        ForegroundObject firstCandidate = null;
                        bool firstCandidateSet = false;
                        for (int u = 0; u < players.Length; u++)
                        {
                            Player player = players[u];
                            if (!player.GetEffectiveAllowsLocalControl()) continue;
                            if (player.HumanHeroShips.Count > 0)
                            {
                                for (int i = 0; i < player.HumanHeroShips.Count; i++)
                                {
                                    ForegroundObject obj = player.HumanHeroShips[i];
                                    if (firstCandidate == null)
                                        firstCandidate = obj;
                                    if (firstCandidateSet)
                                    {
                                        firstChamp = obj;
                                        break;
                                    }
                                    else if (obj == selectedChamp)
                                    {
                                        firstCandidateSet = true;
                                    }
                                }
                                if (firstChamp != null)
                                {
                                    break;
                                }
                            }
                        }
                        // If the selected champion is not found in any list, firstCandidateSet
                        // stays false and no champion is chosen.
                        if (firstChamp == null && firstCandidateSet && firstCandidate != null)
                            firstChamp = firstCandidate;
                    }
                }

                if (firstChamp != null)
                {
                    if (firstChamp.CurrentPlanet != null)
                    {
                        // currentPlanetForChampion is null when a champion was selected or galaxy
                        // view is open, so SetPlanet is then always called.
                        if (firstChamp.CurrentPlanet != currentPlanetForChampion)
                        {
                            SetPlanet(firstChamp.CurrentPlanet, false, false);
                        }
                        // In planet view the planet's selection is cleared, the view is centred on
                        // the champion, and it is selected. If the champion belongs to another
                        // local player, the UI switches to that player first.
                        if (LocalCurrentPlanetNonSim != null && !ShowGalaxyView)
                        {
                            for (int i = 0; i < LocalCurrentPlanetNonSim.FgPlayerUnits.Count; i++)
                                LocalCurrentPlanetNonSim.FgPlayerUnits[i].IsSelectedNonSim = false;

                            SetViewportCenter(firstChamp.LocationCenter.X, firstChamp.LocationCenter.Y);
                            if (localPlayer2.Number != firstChamp.UnitData.PlayerNumber)
                                Instance.SetUserInterfaceLocalPlayerNumber(firstChamp.UnitData.PlayerNumber, false);
                            firstChamp.IsSelectedNonSim = true;
                        }
                    }
                }

                break;
            // A unit qualifies if its Type, ShipType or SimulationType matches one of the lists
            // below. isValid is then ANDed with ownership, so only the UI player's units remain.
            case KeyBind.SelectSpaceDockOrOtherQueueBuilder:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        bool isValid = false;
                        switch (f.UnitData.Immutable.Type)
                        {
                            case ForegroundObjectType.SpaceDock:
                            case ForegroundObjectType.StarshipConstructor:
                            case ForegroundObjectType.AdvancedFactory:
                            case ForegroundObjectType.MissileSilo:
                            case ForegroundObjectType.MobileRepairStation:
                            case ForegroundObjectType.MercenarySpaceDock:
                            case ForegroundObjectType.AdvancedFactoryCore:
                            case ForegroundObjectType.FallenSpire_RefugeeOutpost:
                            case ForegroundObjectType.FallenSpire_SpireShipyard:
                            case ForegroundObjectType.FallenSpire_RefugeeOutpostFoldout:
                            case ForegroundObjectType.FallenSpire_SpireShipyardFoldout:
                            case ForegroundObjectType.HumanMinerOffroadRewardStructure:
                            case ForegroundObjectType.ZenithRefugeeOffroadRewardStructure:
                            case ForegroundObjectType.NeinzulMournerOffroadRewardStructure:
                            case ForegroundObjectType.GraySpireOffroadRewardStructure:
                            case ForegroundObjectType.HumanResistanceOffroadRewardStructure:
                            case ForegroundObjectType.AdvancedStarshipConstructor:
                            case ForegroundObjectType.AdvancedStarshipConstructorFoldout:
                                isValid = true;
                                break;
                        }
                        switch (f.UnitData.Immutable.ShipType)
                        {
                            case ShipType.FabricatorCore:
                            case ShipType.FabricatorExperimental:
                            case ShipType.FabricatorExperimentalStarship:
                                isValid = true;
                                break;
                        }
                        switch (f.UnitData.Immutable.SimulationType)
                        {
                            case ForegroundObjectType.CoreArmorShipFabricatorFoldout:
                                isValid = true;
                                break;
                            default:
                                break;
                        }
                        isValid &= f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                        if (isValid)
                            selectableUnits.Add(f);
                    }
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // Starships owned by the UI player on this planet are cycled with the usual modifiers.
            case KeyBind.SelectStarship:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.UnitData.Immutable.IsStarship && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            selectableUnits.Add(f);
                    }
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // Candidates use IsScoutForListings rather than a ship type.
            case KeyBind.SelectScout:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.UnitData.Immutable.IsScoutForListings && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            selectableUnits.Add(f);
                    }
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // Only units whose ShipType is Engineer and that are owned by the UI player are
            // included.
            case KeyBind.SelectEngineer:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> selectableUnits = new List<ForegroundObject>();
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.UnitData.Immutable.ShipType == ShipType.Engineer && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            selectableUnits.Add(f);
                    }
                    GotoNextSelectedFromGroup(selectableUnits, playerUnits, ActiveKeyBinds[(int)KeyBind.ModifierToMakeUnitSelectionExclusive], ActiveKeyBinds[(int)KeyBind.ModifierToDeselectUnitsFromSelection], false);
                }
                break;
            // These two binds pass the planet's wormhole or energy capsule list to
            // GotoNextOnScreenFromGroup and ignore the selection.
            case KeyBind.CenterOnWormhole:
                if (LocalCurrentPlanetNonSim != null)
                    GotoNextOnScreenFromGroup(LocalCurrentPlanetNonSim.FgWormholes);
                break;
            case KeyBind.CenterOnMetalDeposit:
                if (LocalCurrentPlanetNonSim != null)
                    GotoNextOnScreenFromGroup(LocalCurrentPlanetNonSim.FgEnergyCapsules);
                break;
            // Both binds thin the selection per unit type, deselecting in FgPlayerUnits order, so
            // units earlier in that list are dropped first.
            case KeyBind.SelectHalfOfSelection:
            case KeyBind.SelectThirdOfSelection:
                if (LocalCurrentPlanetNonSim != null)
                {
                    if (Bind == KeyBind.SelectThirdOfSelection)
                    {
                        List<ForegroundObject> justSelectedList = new List<ForegroundObject>();
                        List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                        var selectedObjsById = new Dictionary<ForegroundObjectType, int>();
                        foreach (ForegroundObject f in playerUnits)
                        {
                            if (f.IsSelectedNonSim)
                            {
                                justSelectedList.Add(f);
                                if (selectedObjsById.ContainsKey(f.UnitData.Immutable.Type))
                                    selectedObjsById[f.UnitData.Immutable.Type] = selectedObjsById[f.UnitData.Immutable.Type] + 1;
                                else
                                    selectedObjsById[f.UnitData.Immutable.Type] = 1;
                            }
                        }
                        // Despite the name, each value is the number of units of that type to
                        // deselect: floor(n*2/3). For 7 selected fighters, 4 are deselected and 3
                        // stay. A single unit gives 0 and is always kept.
                        var toKeepById = new Dictionary<ForegroundObjectType, int>();
                        foreach (var kv in selectedObjsById)
                            toKeepById[kv.Key] = (int)Math.Floor((double)kv.Value * 2.0 / 3.0);

                        foreach (ForegroundObject f in justSelectedList)
                        {
                            if (!toKeepById.ContainsKey(f.UnitData.Immutable.Type))
                                continue;
                            if (toKeepById[f.UnitData.Immutable.Type] <= 0)
                                continue;
                            f.IsSelectedNonSim = false;
                            toKeepById[f.UnitData.Immutable.Type] = toKeepById[f.UnitData.Immutable.Type] - 1;
                        }
                    }
                    else
                    {
                        List<ForegroundObject> justSelectedList = new List<ForegroundObject>();
                        List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                        var selectedObjsById = new Dictionary<ForegroundObjectType, int>();
                        foreach (ForegroundObject f in playerUnits)
                        {
                            if (f.IsSelectedNonSim)
                            {
                                justSelectedList.Add(f);
                                if (selectedObjsById.ContainsKey(f.UnitData.Immutable.Type))
                                    selectedObjsById[f.UnitData.Immutable.Type] = selectedObjsById[f.UnitData.Immutable.Type] + 1;
                                else
                                    selectedObjsById[f.UnitData.Immutable.Type] = 1;
                            }
                        }
                        // The number to deselect here is floor(n/2). For 7 selected, 3 are
                        // deselected and 4 stay. For 1 selected, none are deselected.
                        var toKeepById = new Dictionary<ForegroundObjectType, int>();
                        foreach (var kv in selectedObjsById)
                            toKeepById[kv.Key] = (int)Math.Floor((double)kv.Value / 2.0);

                        foreach (ForegroundObject f in justSelectedList)
                        {
                            if (!toKeepById.ContainsKey(f.UnitData.Immutable.Type))
                                continue;
                            if (toKeepById[f.UnitData.Immutable.Type] <= 0)
                                continue;
                            f.IsSelectedNonSim = false;
                            toKeepById[f.UnitData.Immutable.Type] = toKeepById[f.UnitData.Immutable.Type] - 1;
                        }
                    }
                }
                break;
            // Only selected own units that can pause or have a buy queue are used. If any of them
            // has its queue disabled, the disabled ones are all enabled; if all are enabled, they
            // are all disabled.
            case KeyBind.ToggleLowPowerMode:
                if (LocalCurrentPlanetNonSim != null)
                {
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    bool canEnable = true;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.IsSelectedNonSim && f.CanBeSelectedNonSim && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            if (f.GetEffectiveCanPause() || (f.UnitData.Immutable.BuyCategories.Length > 0 && f.UnitData.Immutable.HasBuildQueue))
                            {
                                if (!f.IsBuyQueueEnabled)
                                {
                                    canEnable = false;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (ForegroundObject f in playerUnits)
                    {
                        if (f.IsSelectedNonSim && f.CanBeSelectedNonSim && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            if (f.GetEffectiveCanPause() || (f.UnitData.Immutable.BuyCategories.Length > 0 && f.UnitData.Immutable.HasBuildQueue))
                            {
                                // Only units whose state differs from the target are sent
                                // commands. The value is 1 to enable and 0 to disable. For
                                // example, three units with one disabled send a single command
                                // with 1.
                                if (canEnable == f.IsBuyQueueEnabled)
                                {
                                    GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueEnabled);
                                    command.Fill(new object[2]
                                    {
                                        f.FGObjectNumber,
                                        canEnable ? 0 : 1
                                    });
                                    Instance.RequestGameCommand(command);
                                }
                            }
                        }
                    }
                    SelectedChangedNonSim = true;
                    IsThereAnyReasonToDrawAFrameRightNow = true;
                }
                break;
            case KeyBind.SelectNextIdleMilitaryUnit:
            case KeyBind.SelectAllMilitaryUnits:
            case KeyBind.SelectAllIdleMilitaryUnits:
                if (LocalCurrentPlanetNonSim != null)
                {
                    // isIdleOnly is true for the next-idle and all-idle binds. continueHere is
                    // false only for next-idle, which selects one unit, centres on it and stops.
                    bool isIdleOnly = Bind != KeyBind.SelectAllMilitaryUnits;
                    bool continueHere = Bind != KeyBind.SelectNextIdleMilitaryUnit; //other one does early bail
                    List<ForegroundObject> playerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
                    ForegroundObject alreadySelected = null;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        // Only the next-idle bind remembers a selected unit. It takes the last
                        // selected own military unit in Normal status, in list order.
                        if (f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && f.ActionStatus == ActionStatus.Normal && f.GetEffectiveIsMilitaryUnitForSelection(false) && continueHere == false && f.IsSelectedNonSim)
                            alreadySelected = f;
                        // This pass deselects every unit in the planet's FgPlayerUnits list,
                        // whatever its owner.
                        f.IsSelectedNonSim = false;
                    }
                    ForegroundObject selectedSomething = null;
                    foreach (ForegroundObject f in playerUnits)
                    {
                        // Units up to and including the remembered one are skipped, so the search
                        // resumes after it. For idle units U1, U2 and U3 with U2 selected, U3 is
                        // chosen.
                        if (alreadySelected != null)
                        {
                            if (f == alreadySelected)
                                alreadySelected = null;
                            continue;
                        }
                        else if (!f.GetEffectiveIsMilitaryUnitForSelection(false)) continue;
                        else if (isIdleOnly && Mat.IsPointEmpty(f.DestinationPoint) == false) continue;
                        else if (isIdleOnly && f.ObjectToKill != null) continue;
                        selectedSomething = f;
                        f.IsSelectedNonSim = true;
                        if (!continueHere)
                        {
                            SetViewportCenter(f.LocationCenter.X, f.LocationCenter.Y);
                            break;
                        }
                    }
                    // If nothing qualified after the remembered unit, the scan restarts from the
                    // top. In the example, with U3 selected the choice wraps to U1.
                    if (selectedSomething == null)
                    {
                        //we've hit the end, and we are continuing...
                        foreach (ForegroundObject f in playerUnits)
                        {
                            if (!f.GetEffectiveIsMilitaryUnitForSelection(false)) continue;
                            else if (isIdleOnly && Mat.IsPointEmpty(f.DestinationPoint) == false) continue;
                            else if (isIdleOnly && f.ObjectToKill != null) continue;
                            selectedSomething = f;
                            f.IsSelectedNonSim = true;
                            if (!continueHere)
                            {
                                SetViewportCenter(f.LocationCenter.X, f.LocationCenter.Y);
                                break;
                            }
                        }
                    }
                }
                break;
            case KeyBind.Stop:
            case KeyBind.SelectionContextMenuTop_Stop:
                IssueOrderToSelection_Stop();
                break;
            case KeyBind.AutoLoad:
            case KeyBind.SelectionContextMenuTop_AutoLoad:
                IssueOrderToSelection_AutoLoad();
                break;
            // Opens the reference tab on the type of the first selected object. Nothing happens
            // with an empty selection.
            case KeyBind.SelectionContextMenuTop_OpenReferenceForShip:
                if (selectedObjs.Count > 0)
                {
                    InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Reference);
                    InGameStatsWindow.Instance.ReferenceTabShouldUseThisTypeOnNextOpen = selectedObjs[0].UnitData.Immutable.Type;
                }
                break;
            case KeyBind.SelectionContextMenuTop_OpenReferenceForTarget:
                // Uses the kill target type of the first selected object whose target has a type
                // other than None.
                ForegroundObjectType typeToUse = ForegroundObjectType.None;
                for (int i = 0; i < selectedObjs.Count; i++)
                {
                    ForegroundObject f = selectedObjs[i];
                    if (f.ObjectToKill != null && f.ObjectToKill.UnitData.Immutable.Type != ForegroundObjectType.None)
                    {
                        typeToUse = f.ObjectToKill.UnitData.Immutable.Type;
                        break;
                    }
                }
                if (typeToUse != ForegroundObjectType.None)
                {
                    InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Reference);
                    InGameStatsWindow.Instance.ReferenceTabShouldUseThisTypeOnNextOpen = typeToUse;
                }
                break;
            case KeyBind.SelectionContextMenuTop_OpenShipDesignForTarget:
            case KeyBind.OpenShipDesignForSelected:
                TryToOpenShipDesignForSelection();
                break;
            //begin hero ability keybinds
            case KeyBind.UseFirstHeroAbility:
            case KeyBind.UseSecondHeroAbility:
            case KeyBind.UseThirdHeroAbility:
            case KeyBind.UseFourthHeroAbility:
                // Ability keys need a champion type from the helper. They then need its ability
                // buy category, which must not be null.
                ForegroundUnitType championType = GetTypeOfChampionSelectedIfThatIsOnlyUnitSelected();
                if (championType == null)
                    break;
                Buy heroBuyCategory = championType.Immutable.GetAbilityBuyCategoryObject();
                if (heroBuyCategory == null)
                    break;

                int abilityIndex = 0;
                // The four binds map to indexes 0 to 3 in the category's SubTypes.
                switch (Bind)
                {
                    case KeyBind.UseFirstHeroAbility:
                        abilityIndex = 0;
                        break;
                    case KeyBind.UseSecondHeroAbility:
                        abilityIndex = 1;
                        break;
                    case KeyBind.UseThirdHeroAbility:
                        abilityIndex = 2;
                        break;
                    case KeyBind.UseFourthHeroAbility:
                        abilityIndex = 3;
                        break;
                }
                // The index must be inside SubTypes, and the subtype must lie strictly between
                // None and Max. For example, the third ability on a category with two subtypes
                // gives index 2, which is not less than 2, so the key does nothing.
                if (abilityIndex >= heroBuyCategory.SubTypes.Count)
                    break;
                ForegroundObjectType subtype = heroBuyCategory.SubTypes[abilityIndex];
                if (subtype <= ForegroundObjectType.None || subtype >= ForegroundObjectType.Max)
                    break;

                // The unit type is looked up by subtype in the champion's owning player's
                // UnitTypes. Placement starts only if that player meets its prerequisite.
                ForegroundUnitType abilityToUse = championType.Player.UnitTypes[(int)subtype];
                if (!abilityToUse.Immutable.GetDoesPlayerHavePrerequisite(abilityToUse.Player))
                    break;

                Instance.BeginPlacementOfSelfBuildingUnit(abilityToUse);
                break;
            //end hero ability keybinds
            case KeyBind.SwitchBackToLocalPlayerUI:
                // The UI switches back only when the player shown differs from the login player.
                int currentUIPlayerID = Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                int loginPlayerID = Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs);
                if (loginPlayerID != currentUIPlayerID)
                    Instance.SetUserInterfaceLocalPlayerNumber(loginPlayerID, false);
                break;
            // With LocalOnlyQualifier held the guide mark resets to -1. Otherwise it steps through
            // 0 to 5 and wraps, so a value of 5 becomes 6 and then -1.
            case KeyBind.ShowUnitGuidesInsteadOfPlanetarySummary:
                if (ActiveKeyBinds[(int)KeyBind.LocalOnlyQualifier])
                    ShowGuideForMark = -1;
                else
                {
                    ShowGuideForMark++;
                    if (ShowGuideForMark > 5)
                        ShowGuideForMark = -1;
                }
                // The planetary summary is reset so it redraws with the new mark.
                if (planetarySummary != null)
                    planetarySummary.Reset(true);
                break;
            // The three debug binds act only while DebugOutputOn is set, which the Debug bind
            // toggles.
            case KeyBind.DebugOnlyExportUnitRelativeChart:
                if (DebugOutputOn)
                    StartExportUnitRelativeChart(false);
                break;

            case KeyBind.DebugOnlyFreezeGameLoop:
                if (DebugOutputOn)
                {
                    FreezeGameLoop = !FreezeGameLoop;
                }
                break;
            case KeyBind.DebugOnlyExportExcelSecondaries:
                if (DebugOutputOn)
                {
                    Instance.DebugText = "Exporting excel secondaries...";
                    DatabaseContent.ExportExcelSecondaries(true);
                }
                break;
            // The prompt text defaults to the scrap message. A champion context changes it, and a
            // selection that should offer decolonize overrides it and adds a Decolonize button
            // whose delegate runs the decolonize helper.
            case KeyBind.Scrap:
            case KeyBind.AliasScrap:
                string input_message = Language.Input_ScrapUnits;
                if (InputBindings.ActiveInputContexts[(int)InputContext.WithHeroSelected])
                    input_message = Language.Current.GetValue("Input_ScrapUnits_Champion");

                ZenmevelButtonClickDelegate alternateDelegate = null;
                string alternateButtonLabel = null;
                if (GetDoesCurrentSelectionIncludeShipsThatShouldOfferDecolonizeOption())
                {
                    input_message = Language.Current.GetValue("Input_ScrapUnits_Decolonization");
                    if (alternateButtonLabel == null)
                        alternateButtonLabel = Language.Current.GetValue("Decolonize");
                    if (alternateDelegate == null)
                        alternateDelegate = new ZenmevelButtonClickDelegate(() =>
                        {
                            ActuallyPerformDecolonizeOperationHelper();
                        });
                }

                // On confirm, a selection that needs a second confirmation keeps the popup open.
                // Its text and confirm delegate are swapped, so the second confirm runs the scrap.
                // Any other selection is scrapped right away.
                ConfirmPopup.Instance.Show(
                    input_message,
                    new ZenmevelButtonClickDelegate(() =>
                    {
                        //starships need a extra confirm to prompt about them being permadead had replacements
                        if (GetDoesCurrentSelectionIncludeShipsThatShouldCauseDoubleConfirmationOfScrapping())
                        {
                            ConfirmPopup.Instance.ShouldStayShowingAfterProcessingConfirmClick = true;
                            ConfirmPopup.Instance.Content = Language.Current.GetValue("Input_NonReplaceableScrap");
                            ConfirmPopup.Instance.ConfirmClickedDelegate = new ZenmevelButtonClickDelegate(ActuallyPerformScrapOperationHelper);
                            ConfirmPopup.Instance.PerformLayoutFromContent();
                        }
                        else
                            ActuallyPerformScrapOperationHelper();
                    }),
                    null,
                    null,
                    null,
                    alternateDelegate,
                    alternateButtonLabel);
                break;
            case KeyBind.OpenInGameStatsWindow:
                InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            // Each selected own transport with cargo gets its own UnloadTransport command. Empty
            // transports and other players' units are skipped.
            case KeyBind.UnloadAll:
                foreach (ForegroundObject f in Instance.selectedObjs)
                {
                    if (f.TransportObjects != null && f.TransportObjects.Count > 0 && f.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.UnloadTransport);
                        command.Fill(new object[1]
                        {
                            f.FGObjectNumber
                        });
                        Instance.RequestGameCommand(command);
                    }
                }
                break;
            // One CancelUnload command carries a comma list. Each own transport's number is
            // followed by its modules' numbers, with -1 for a null module. For example, transport
            // 10 with modules 22 and null plus transport 11 give "10,22,-1,11".
            case KeyBind.SpecialUnload_CancelUnload:
                StringBuilder builder = new StringBuilder();
                foreach (ForegroundObject f in selectedObjs)
                {
                    if (f.UnitData.Immutable.TransportCapacity <= 0 || f.UnitData.PlayerNumber != Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        continue;

                    if (builder.Length > 0)
                        builder.Append(",");
                    builder.Append(f.FGObjectNumber);
                    if (f.Modules != null)
                    {
                        foreach (ForegroundObject module in f.Modules)
                            builder.Append(",").Append(module == null ? -1 : module.FGObjectNumber);
                    }
                }
                if (builder.Length > 0)
                {
                    GameCommand command = GameCommand.Create(GameCommandType.CancelUnload);
                    command.Fill(new object[1]
                    {
                        builder.ToString()
                    });
                    RequestGameCommand(command);
                }
                break;
            case KeyBind.OpenSpecialUnload:
                // The menu opens at the mouse X, with its Y taken from the top of the game button
                // window.
                ContextMenuWindow.Instance.Show(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), SpecialUnloadContextMenuItemSet.Instance, true);
                break;
            case KeyBind.CloseContextMenu:
                ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                break;
            case KeyBind.ToggleMinimap:
                // This bind only clears ForcingMinimapOpen and sets nothing else.
                MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
                break;
            case KeyBind.OpenDefaultContextMenu:
                ContextMenuWindow.Instance.ShowDefaultIfAny(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false);
                break;
            case KeyBind.OpenMoveContextMenu:
            case KeyBind.SelectionContextMenuTop_OpenMoveContextMenu:
                // Move and arc move share one item set. The arc flag is set before switching, so
                // the menu opens in the right mode.
                SpecialMoveContextMenuItemSet.Instance.IsArcMoveEnabled = false;
                ContextMenuWindow.Instance.SwitchTo(SpecialMoveContextMenuItemSet.Instance);
                break;
            case KeyBind.OpenArcMoveContextMenu:
            case KeyBind.SelectionContextMenuTop_OpenArcMoveContextMenu:
                SpecialMoveContextMenuItemSet.Instance.IsArcMoveEnabled = true;
                ContextMenuWindow.Instance.SwitchTo(SpecialMoveContextMenuItemSet.Instance);
                break;
            case KeyBind.ContextMenu_Move_SetDestination:
            case KeyBind.ContextMenu_Move_ToggleGroupMove:
            case KeyBind.ContextMenu_Move_ToggleFormationMove:
            case KeyBind.ContextMenu_Move_ToggleMoveStance:
            case KeyBind.ContextMenu_Move_ToggleQueuedMove:
            case KeyBind.ContextMenu_Move_Execute:
            case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
            case KeyBind.ContextMenu_Move_ToggleRememberModes:
            case KeyBind.ContextMenu_Move_IncreaseDegreesOfArc:
            case KeyBind.ContextMenu_Move_DecreaseDegreesOfArc:
            case KeyBind.ContextMenu_Move_ToggleIsFilledArc:
            case KeyBind.ContextMenu_Move_ToggleIsSettingPointOnCircle:
                // All these move menu keys are passed to the item set, which handles each by its
                // bind.
                SpecialMoveContextMenuItemSet.Instance.HandleKeyBind(Bind);
                break;
            case KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace:
            case KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace:
            case KeyBind.ContextMenu_ArcPlace_TogglePackItIn:
            case KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace:
            case KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace:
                ArcPlaceContextMenuItemSet.Instance.HandleKeyBind(Bind);
                break;
            case KeyBind.SetAutoExplore:
            case KeyBind.SelectionContextMenuTop_SetAutoExplore:
                IssueOrderToSelection_SetAutoExplore();
                break;
            case KeyBind.AutoPicket:
                IssueOrderToSelection_AutoPicket();
                break;
            case KeyBind.SetAutoGatherKnowledge:
            case KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge:
                IssueOrderToSelection_SetAutoGatherKnowledge();
                break;
            case KeyBind.OpenArcPlaceContextMenu:
            case KeyBind.SelectionContextMenuTop_OpenArcPlaceContextMenu:
                // Switching to arc placement also sets IsSettingDestination on the menu window.
                ContextMenuWindow.Instance.SwitchTo(ArcPlaceContextMenuItemSet.Instance);
                ContextMenuWindow.Instance.IsSettingDestination = true;
                break;
            case KeyBind.OpenGiveResourcesContextMenu:
            case KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu:
                ContextMenuWindow.Instance.SwitchTo(GiveResourcesContextMenuItemSet.Instance);
                break;
            // Each key toggles one player ordinal, from 0 to 7, through the helper.
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer1:
                ToggleGivingToPlayerHelper(0);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer2:
                ToggleGivingToPlayerHelper(1);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer3:
                ToggleGivingToPlayerHelper(2);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer4:
                ToggleGivingToPlayerHelper(3);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer5:
                ToggleGivingToPlayerHelper(4);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer6:
                ToggleGivingToPlayerHelper(5);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer7:
                ToggleGivingToPlayerHelper(6);
                break;
            case KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer8:
                ToggleGivingToPlayerHelper(7);
                break;
            case KeyBind.ContextMenu_GiveResources_IncreaseMetal:
                // The amount grows by the helper's step and is capped at 1,000,000. For example,
                // 999,500 plus a step of 1,000 gives 1,000,500, which is cut back to 1,000,000.
                GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive += GetGiveResourcesAmountForThisKeyPress();
                if (GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive > 1000000)
                    GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive = 1000000;
                break;
            case KeyBind.ContextMenu_GiveResources_DecreaseMetal:
                // The amount shrinks by the same step and never drops below 0.
                GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive -= GetGiveResourcesAmountForThisKeyPress();
                if (GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive < 0)
                    GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive = 0;
                break;
            // One GiveResources command is sent per indicated ordinal, carrying the UI player, the
            // target ordinal and the amount. The amount is not reset after sending.
            case KeyBind.ContextMenu_GiveResources_ExecuteGive:
                for (int i = 0; i < GiveResourcesContextMenuItemSet.Instance.IsIndicated_ByPlayerOrdinal.Length; i++)
                    if (GiveResourcesContextMenuItemSet.Instance.IsIndicated_ByPlayerOrdinal[i])
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.GiveResources);
                        command.Fill(new object[3]
                        {
                            Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                            i,
                            GiveResourcesContextMenuItemSet.Instance.AmountOfMetalToGive
                        });
                        Instance.RequestGameCommand(command);
                    }
                break;
            case KeyBind.OpenContextMenu_SwitchGalaxyLayout:
            case KeyBind.ContextMenu_TopLevel_OpenContextMenu_SwitchGalaxyLayout:
                // All layout binds act only in galaxy view. -1 selects the official layout, the UI
                // player's number selects their own alternate, and 0 to 7 select a given player's
                // alternate.
                if (Instance.ShowGalaxyView)
                    ContextMenuWindow.Instance.SwitchTo(SwitchGalaxyLayoutMenuItemSet.Instance);
                break;
            case KeyBind.SwitchGalaxyLayoutToOfficial:
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToOfficial:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
                break;
            case KeyBind.SwitchGalaxyLayoutToMyAlternate:
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToMyAlternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer1Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 0;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer2Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 1;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer3Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 2;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer4Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 3;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer5Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 4;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer6Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 5;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer7Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 6;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer8Alternate:
                if (Instance.ShowGalaxyView)
                    Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = 7;
                break;
            case KeyBind.ContextMenu_SwitchGalaxyLayout_ResetMyAlternateLayoutToOfficial:
                // After confirmation, every planet's alternate layout position is moved back to
                // its original galaxy centre.
                if (Instance.ShowGalaxyView)
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("ResetMyAlternateLayoutOfficial_ConfirmExplanation"), new ZenmevelButtonClickDelegate(() =>
                    {
                        for (int i = 0; i < Instance.planets.Count; i++)
                        {
                            Planet p = Instance.planets[i];
                            p.DisplayOnly_MoveAlternateLayoutPositionTo(p.GalaxyLocationOriginalCenter, true);
                        }
                    }), null);
                break;
            // The popup answer keys work only while the popup is showing, and they run the same
            // handlers as its buttons.
            case KeyBind.AnswerConfirmPopupAffirmative:
                if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
                    ConfirmPopup.Instance.HandleConfirmClick();
                break;
            case KeyBind.AnswerConfirmPopupNegative:
                if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
                    ConfirmPopup.Instance.HandleCancelClick();
                break;
            case KeyBind.ToggleGlobalIsShipMovementGrouped:
                // The flag is flipped on the settings object and the serialized settings are sent
                // as SyncPlayerGlobalSettings. The change takes effect through that command.
                PlayerGalaxySettings settings = Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();
                bool startState = settings.IsShipMovementGrouped;
                settings.IsShipMovementGrouped = !settings.IsShipMovementGrouped;
                GameCommand command2 = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings);
                command2.Fill(new object[2]
                {
                    Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                    settings.SerializeToString()
                });
                Instance.RequestGameCommand(command2);

                // The notice gives the old state and then the new one. For example, when grouping
                // was on, it reads with "On" and then "Off".
                string noticeText = string.Format(Language.Current.GetValue("IsShipMovementGrouped_ChangedNotice"), (startState ? Language.Current.GetValue("On") : Language.Current.GetValue("Off")), (startState ? Language.Current.GetValue("Off") : Language.Current.GetValue("On")));
                TextLine noticeLine = new TextLine("", noticeText, FontType.ChatText, ColorMath.LightYellow);

                // The notice is shown only as a local chat message.
                ZenmevelGUIManager.Instance.AddLocalMessage(noticeLine);

                break;
        }

        //we do this even for context menu use, as it will auto-fail, plus gives some suggeestions on potential scrolling
        if (binding != null && binding.TriesToAutoCloseContextMenu)
            Instance.CheckForContextMenuAutoClose();
    }
}
