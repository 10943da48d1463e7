/*
 * Turns the local player's current selection into game commands, works out camera and selection
 * centers, and also finishes the multi-process unit relative-strength export. SendMoveCommand and
 * SendAttackCommand scan the current planet's unit list for selected, selectable units owned by
 * the local player. They split these units into group and solo lists, take the slowest boostable
 * and non-boostable speeds among the group movers, and pass comma-separated object numbers to
 * RequestGameCommand. SendAttackCommand hands a clicked ally over to SendMoveCommand. The viewport
 * helpers average unit positions using long totals and use Mat.IsPointEmpty to decide when to fall
 * back. FinishExportUnitRelativeChart is guarded by UnitRelativeHasFinished: a core above 1 writes
 * its part file and quits, while core 1 gathers every part and writes the chart and data file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Steamworks;


public partial class Game
{
    /// <summary>
    /// Runs at most once per process because of the UnitRelativeHasFinished flag. A process with
    /// UnitTypesCoreIndex above 1 only saves its own results and exits. Core 1 waits for every
    /// other core's part file, merges the parts into UnitRelativeStrengthResults, and writes an
    /// .xls chart and a pipe-delimited UnitRelative.dat from the combined list. A core index of 0
    /// or below skips the waiting and writes both outputs from its own results alone.
    /// </summary>
    private void FinishExportUnitRelativeChart()
    {
        if (UnitRelativeHasFinished)
            return;
        UnitRelativeHasFinished = true;

        if (UnitTypesCoreIndex > 1)
        {
            // Core 1 later reads this part file line by line and parses each line with
            // CreateFromStateString.
            StringBuilder SB = new StringBuilder();
            foreach (UnitRelativeStrengthResult RSR in UnitRelativeStrengthResults)
            {
                RSR.CreateStateString(SB);
            }
            // The file is deleted first because AppendTextToFile would otherwise add to a stale
            // file from an earlier run. It is written under a temporary name and then moved, so
            // core 1 never sees a half-written part file.
            string tempCoreFilename = UnitTypesCoreFilename + ".tmp";
            if (System.IO.File.Exists(tempCoreFilename))
                System.IO.File.Delete(tempCoreFilename);
            Configuration.AppendTextToFile(tempCoreFilename, SB.ToString(), 0);
            if (System.IO.File.Exists(UnitTypesCoreFilename))
                System.IO.File.Delete(UnitTypesCoreFilename);
            System.IO.File.Move(tempCoreFilename, UnitTypesCoreFilename);
            // The return keeps the rest of the method from running in this helper process after
            // Quit has been requested.
            Application.Quit();
            return;
        }
        string[] filenames2 = null;
        bool[] retrieved2 = null;
        if (UnitTypesCoreIndex == 1)
        {
            // Part files are numbered from 2 up to UnitTypesNumberOfCores, so index u maps to core
            // u + 2; with 4 cores the arrays cover parts 2, 3 and 4.
            filenames2 = new string[UnitTypesNumberOfCores - 1];
            retrieved2 = new bool[UnitTypesNumberOfCores - 1];
            for (int u = 0; u < filenames2.Length; u++)
                filenames2[u] = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + (u + 2) + ".dat";
            // retval starts non-empty only so the loop is entered. Each pass rebuilds it as the
            // list of cores whose part files are still missing, such as "3, 4", and the loop ends
            // on the first pass that finds none missing. This blocks the calling thread, polling
            // every 200 ms, with no time limit.
            string retval = "2";
            while (retval != "")
            {
                retval = "";
                for (int u = 0; u < retrieved2.Length; u++)
                {
                    if (retrieved2[u])
                        continue;
                    // A missing file is retried on the next pass, and retrieved2 stops a file that
                    // has already been merged from being read again.
                    if (!System.IO.File.Exists(filenames2[u]))
                    {
                        if (retval != "")
                            retval += ", ";
                        retval += ( u + 2 );
                        continue;
                    }
                    string[] lines = System.IO.File.ReadAllLines(filenames2[u]);
                    // Deleted once read, so a later run never takes it for one of its own parts.
                    System.IO.File.Delete(filenames2[u]);
                    retrieved2[u] = true;
                    foreach (String line in lines)
                    {
                        // Lines that fail to parse come back null and are dropped.
                        UnitRelativeStrengthResult relativeData = UnitRelativeStrengthResult.CreateFromStateString(line);
                        if (relativeData != null)
                            UnitRelativeStrengthResults.Add(relativeData);
                    }
                }
                // The pause also runs after the final pass, the one that found nothing missing.
                System.Threading.Thread.Sleep(200);
            }
            
        }
        // Used as a set of every unit type that appears as attacker or defender in any result.
        Dictionary<ForegroundObjectType, bool> Types = new Dictionary<ForegroundObjectType, bool>();
        foreach (UnitRelativeStrengthResult RSR in UnitRelativeStrengthResults)
        {
            Types[RSR.AttackingType] = true;
            Types[RSR.DefendingType] = true;
        }
        List<ForegroundUnitType> TypesList = new List<ForegroundUnitType>();
        // Unit types come from player 0's table, indexed by the enum's integer value; a type with
        // no entry there is left out of the chart.
        ForegroundUnitType[] UnitTypes = players[0].UnitTypes;
        foreach (ForegroundObjectType type in Types.Keys)
        {
            if (UnitTypes[(int)type] != null)
                TypesList.Add(UnitTypes[(int)type]);
        }
        // Sorts by short name and breaks ties by the type's enum name, so rows and columns share
        // one stable order.
        TypesList.Sort(delegate(ForegroundUnitType r1, ForegroundUnitType r2) { int retval = r1.Immutable.ShortName.CompareTo(r2.Immutable.ShortName); if (retval == 0) retval = r1.Immutable.Type.ToString().CompareTo(r2.Immutable.Type.ToString()); return retval; });
        // Lookup[attacker][defender] gives the result for that pairing; if a pairing appears more
        // than once, the later result wins.
        Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>> Lookup = new Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>>();
        foreach (UnitRelativeStrengthResult RSR in UnitRelativeStrengthResults)
        {
            if (!Lookup.ContainsKey(RSR.AttackingType))
                Lookup[RSR.AttackingType] = new Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>();
            Lookup[RSR.AttackingType][RSR.DefendingType] = RSR;
        }
        string Filename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeChart.xls";
        ExcelDataTable SheetData = new ExcelDataTable();
        SheetData.TableName = "Relative Ship Strengths " + GameVersionString;

        // The header row has a column for every type, including types that never attack.
        ExcelDataRow SheetRow = SheetData.AddRow();
        // Text is written as the "&gt;" entity, so the exporter writes it into the sheet's markup
        // as is.
        SheetRow.AddCell("Attacking --&gt;", "s22");
        foreach (ForegroundUnitType type in TypesList)
            SheetRow.AddCell(type.Immutable.ShortName, "s22");

        // Alt flips after each written row, so rows alternate between the s22/s23 and s27/s26
        // style pairs.
        bool Alt = false;
        UnitRelativeStrengthResult RSREntry = null;
        foreach (ForegroundUnitType type in TypesList)
        {
            // Only types with attack power and at least one result as attacker get a row, so the
            // chart can have fewer rows than columns.
            if (type.AttackPower <= 0)
                continue;
            if (!Lookup.ContainsKey(type.Immutable.Type))
                continue;
            SheetRow = SheetData.AddRow();
            SheetRow.AddCell(type.Immutable.ShortName, Alt ? "s27" : "s22");
            foreach (ForegroundUnitType type2 in TypesList)
            {
                string style = (Alt ? "s26" : "s23");
                if ((Lookup.ContainsKey(type.Immutable.Type)) && (Lookup[type.Immutable.Type].ContainsKey(type2.Immutable.Type)))
                    RSREntry = Lookup[type.Immutable.Type][type2.Immutable.Type];
                else
                    RSREntry = null;
                if (RSREntry != null)
                {
                    // A fight that reached the time limit shows a capped "more than
                    // MAX_RELATIVE_TIME seconds" marker. When ShipsRemaining is positive, the cell
                    // shows time and health percent, such as "1,234s 57%". Otherwise, or when no
                    // result exists, the cell is blank.
                    if (RSREntry.TimeTaken >= MAX_RELATIVE_TIME)
                        SheetRow.AddCell("&gt;" + MAX_RELATIVE_TIME + "s", style);
                    else if (RSREntry.ShipsRemaining > 0)
                    {
                        SheetRow.AddCell(RSREntry.TimeTaken.ToString("#,##0") + "s " + (RSREntry.HealthPercentRemaining).ToString("##0") + "%", style);
                    }
                    else
                        SheetRow.AddCell("", style);
                }
                else
                    SheetRow.AddCell("", style);
            }
            Alt = !Alt;
        }
        ExcelExport.ExportExcel(Filename, SheetData);
        

        TypesList.Sort(delegate(ForegroundUnitType r1, ForegroundUnitType r2) { int retval = r1.Immutable.ShortName.CompareTo(r2.Immutable.ShortName); if (retval == 0) retval = r1.Immutable.Type.ToString().CompareTo(r2.Immutable.Type.ToString()); return retval; });

        // Format: one line per attacking type,
        // "attackerId|defenderId,health,time:defenderId,health,time", using enum integer values.
        // Lines are joined with \n and no newline follows the last one.
        Filename = Configuration.GetLocalApplicationDataFolder() + "UnitRelative.dat";
        if (System.IO.File.Exists(Filename))
            System.IO.File.Delete(Filename);
        StringBuilder SB2 = new StringBuilder();
        foreach (ForegroundUnitType type in TypesList)
        {
            // Unlike the chart, this file includes attacking types with zero attack power, as long
            // as they have results.
            if (!Lookup.ContainsKey(type.Immutable.Type))
                continue;
            if (SB2.Length > 0)
                SB2.Append("\n");
            SB2.Append((int)type.Immutable.Type + "|");
            bool isFirst = true;
            foreach (ForegroundUnitType type2 in TypesList)
            {
                if ((Lookup.ContainsKey(type.Immutable.Type)) && (Lookup[type.Immutable.Type].ContainsKey(type2.Immutable.Type)))
                    RSREntry = Lookup[type.Immutable.Type][type2.Immutable.Type];
                else
                    RSREntry = null;
                // Pairings with no result are left out entirely, not written as empty entries.
                if (RSREntry == null)
                    continue;
                if (isFirst)
                    isFirst = false;
                else
                    SB2.Append(":");
                SB2.Append((int)type2.Immutable.Type + "," + RSREntry.HealthPercentRemaining + "," + RSREntry.TimeTaken);
            }
        }
        Configuration.AppendTextToFile(Filename, SB2.ToString(), 0);
        Instance.DebugText = "Export Completed Successfully for " + UnitRelativeStrengthResults.Count.ToString("#,##0") + " combat scenarios.";
    }

    /// <summary>
    /// Appends the object numbers of the local player's selected units on the current planet to
    /// stringBuilder, separated by commas, and lowers the two ref speeds. A speed of 0 or less
    /// means "not set yet", so the first qualifying unit sets it and later units only lower it;
    /// speeds 600 then 400 on non-immune units leave SlowestBoostableGroupMoveSpeed at 400.
    /// IsGroupMove is both read and written: it lets teleporters count toward the speeds, and it is
    /// cleared when no selected unit moves without teleporting.
    /// </summary>
    public void GetSelectedShipsAsCommaDelimitedFGObjectNumberList(StringBuilder stringBuilder, ref int SlowestBoostableGroupMoveSpeed, ref int SlowestNonBoostableGroupMoveSpeed, bool IncludeStationaryShips, bool IncludeModulesOfShips, ref bool IsGroupMove)
    {
        bool HasAtLeastOneMovingShip = false;
        foreach (ForegroundObject obj in LocalCurrentPlanetNonSim.FgPlayerUnits)
        {
            if (obj.IsSelectedNonSim &&
                 obj.CanBeSelectedNonSim &&
                 obj.UnitData.PlayerNumber == GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                 (obj.UnitData.MoveSpeed != 0 || IncludeStationaryShips))
            {
                // The comma depends on the builder's current length, so any text already in the
                // builder before the call is continued with a comma.
                if (stringBuilder.Length != 0)
                    stringBuilder.Append(",");
                stringBuilder.Append(obj.FGObjectNumber);

                // Teleporting units do not count as moving ships here, so a selection of only
                // teleporters clears IsGroupMove at the end.
                if (obj.UnitData.MoveSpeed > 0 && (!obj.UnitData.Immutable.UsesTeleportation)) HasAtLeastOneMovingShip = true;

                // MoveSpeed >= 1 keeps out the stationary units that IncludeStationaryShips let
                // into the list. Teleporters only affect the speeds when IsGroupMove was already
                // true on entry.
                if (obj.UnitData.MoveSpeed >= 1 && (IsGroupMove || !obj.UnitData.Immutable.UsesTeleportation))
                {
                    if (obj.UnitData.Immutable.ImmuneToSpeedBoosting)
                    {
                        if (SlowestNonBoostableGroupMoveSpeed <= 0)
                            SlowestNonBoostableGroupMoveSpeed = obj.UnitData.MoveSpeed;
                        else if (obj.UnitData.MoveSpeed < SlowestNonBoostableGroupMoveSpeed)
                            SlowestNonBoostableGroupMoveSpeed = obj.UnitData.MoveSpeed;
                    }
                    else
                    {
                        if (SlowestBoostableGroupMoveSpeed <= 0)
                            SlowestBoostableGroupMoveSpeed = obj.UnitData.MoveSpeed;
                        else if (obj.UnitData.MoveSpeed < SlowestBoostableGroupMoveSpeed)
                            SlowestBoostableGroupMoveSpeed = obj.UnitData.MoveSpeed;
                    }
                }
                // Modules are appended right after their parent's number. They are not checked for
                // selection or owner and do not change the speeds.
                if (IncludeModulesOfShips && obj.Modules != null)
                {
                    foreach (ForegroundObject subObj in obj.Modules)
                        if (subObj != null)
                            stringBuilder.Append(",").Append(subObj.FGObjectNumber);
                }
            }  
        }

        if (!HasAtLeastOneMovingShip) IsGroupMove = false;
    }

    /// <summary>
    /// Reports which move modes are already set among the selected mobile units, judged by their
    /// stored group speeds, formation offsets and roaming or attack-move flags. Unlike the command
    /// senders, it does not filter units by owner.
    /// </summary>
    public void SetMoveFlagsFromSelectedShips( out bool IsGroupMove, out bool IsFormationMove, out bool IsAttackMove, out bool IsFreeRoamingDefenderMove)
    {
        IsGroupMove = false;
        IsFormationMove = false;
        IsAttackMove = false;
        IsFreeRoamingDefenderMove = false;
        foreach (ForegroundObject obj in LocalCurrentPlanetNonSim.FgPlayerUnits)
        {
            if ( obj.IsSelectedNonSim &&
                 obj.CanBeSelectedNonSim &&
                 obj.UnitData.MoveSpeed != 0)
            {
                if (obj.SlowestNonBoostableGroupMoveSpeed > 0 || obj.SlowestBoostableGroupMoveSpeed > 0)
                    IsGroupMove = true;
                if (obj.FormationOffsetX != 0 || obj.FormationOffsetY != 0)
                    IsFormationMove = true;
                // Free roaming takes precedence whatever order the units come in: once any
                // selected unit is free roaming, IsAttackMove is set false, and later attack
                // movers can no longer set it.
                if (obj.IsFreeRoaming)
                {
                    IsFreeRoamingDefenderMove = true;
                    IsAttackMove = false;
                }
                else if (obj.IsAttackMoving && !IsFreeRoamingDefenderMove)
                    IsAttackMove = true;
            }
        }
    }

    /// <summary>
    /// Sends move, transport, assist and gather-point orders for the local player's selected units
    /// toward CommandPoint, using ClickedAlly, when not null, as the transport or assist target.
    /// Mobile units go into ToMove. Stationary units go into ToCenter, and those with a usable buy
    /// menu or the CanSetGatherPoint flag also go into ToGatherPoint. Gather points are only set
    /// when no mobile unit is selected, so a mixed selection moves the ships and leaves stations
    /// alone.
    /// </summary>
    public void SendMoveCommand( ZenmevelPoint CommandPoint, ForegroundObject ClickedAlly )
    {
        List<ForegroundObject> list = LocalCurrentPlanetNonSim.FgPlayerUnits;
        List<ForegroundObject> ToMove = new List<ForegroundObject>(),
                               ToCenter = new List<ForegroundObject>(),
                               ToGatherPoint = new List<ForegroundObject>();

        foreach (ForegroundObject obj in list)
        {
            // Enemy units may be selected to look at them, but only the player's own take orders.
            if (!obj.IsSelectedNonSim || !obj.CanBeSelectedNonSim || obj.UnitData.PlayerNumber != GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                continue;
            if (obj.UnitData.MoveSpeed == 0)
            {
                if ((obj.UnitData.Immutable.HasBuildQueue && obj.UnitData.Immutable.BuyCategories.Length > 0 && !obj.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu) || obj.UnitData.Immutable.CanSetGatherPoint)
                    ToGatherPoint.Add(obj);
                ToCenter.Add(obj);
            }
            else
                ToMove.Add(obj);
        }

        // Nothing selected can be ordered: a buzz sounds if at least one stationary unit was
        // selected, and no command is sent.
        if ( ToMove.Count == 0 && ToGatherPoint.Count == 0) {
            if ( ToCenter.Count > 0) 
                PlaySoundIfNotPlaying( "Buzz", SoundType.Interface);
            return;
        }

        if (ToMove.Count > 0) {                        
            foreach (ForegroundObject centerObj in ToCenter)
                ToMove.Remove(centerObj);
            SetSelectedCenter();
            ToGatherPoint.Clear();
        }
            
        // Computed once for the whole selection and passed to every
        // GetEffectiveShouldDefaultToGroupMoveNonSim call below, so each unit is judged against
        // the same group.
        bool groupHasNonTeleporters = GetDoesGroupHaveNonTeleporters( ToMove );
        int slowestBoostable = 0,
            slowestNonBoostable = 0;
        // Only group movers set these speed caps, and only the group commands carry them; the solo
        // commands below always pass 0, 0. Boost-immune units keep their own minimum apart from
        // the rest, and 0 means no unit of that kind is present.
        foreach (ForegroundObject mover in ToMove)
        {
            if (mover.UnitData.MoveSpeed <= 0)
                continue;
            if (!mover.GetEffectiveShouldDefaultToGroupMoveNonSim(groupHasNonTeleporters))
                continue;
            if (mover.UnitData.Immutable.ImmuneToSpeedBoosting)
            {
                if (slowestNonBoostable <= 0)
                    slowestNonBoostable = mover.UnitData.MoveSpeed;
                else if (mover.UnitData.MoveSpeed < slowestNonBoostable)
                    slowestNonBoostable = mover.UnitData.MoveSpeed;
            }
            else
            {
                if (slowestBoostable <= 0)
                    slowestBoostable = mover.UnitData.MoveSpeed;
                else if (mover.UnitData.MoveSpeed < slowestBoostable)
                    slowestBoostable = mover.UnitData.MoveSpeed;
            }
        }

        bool isFreeRoamingDefenderMove = ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier];
        // attackOption is 2 while the free-roaming-defender modifier is held, which overrides
        // attack-move; otherwise it is 1 for attack-move, or 0. shouldForceExitForAllies is 1
        // while Shift is held.
        int attackOption = ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 :
                            ( ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0 ),
            shouldForceExitForAllies = ActiveKeyBinds[(int)KeyBind.Shift] ? 1 : 0;
        // Transport, assist and plain move lists, each split into group and solo; 7 characters per
        // ship is only a starting capacity.
        StringBuilder groupTransportList         = new StringBuilder(),
                        soloTransportList      = new StringBuilder(),
                        groupAssistList = new StringBuilder(),
                        soloAssistList  = new StringBuilder(),
                        groupMoveList         = new StringBuilder( ToMove.Count * 7 ),
                        soloMoveList      = new StringBuilder( ToMove.Count * 7 );

        foreach (ForegroundObject ship in ToMove)
        {
            bool isInGroupMove = ship.GetEffectiveShouldDefaultToGroupMoveNonSim(groupHasNonTeleporters);
            StringBuilder stringBuilder;
            // Transport is checked before assist. A transportable ship clicked onto another ally
            // that has TransportCapacity, is not self-building and does not block entry, boards
            // that ally. Otherwise a ship with engineering range that does not repair all nearby
            // units assists it. Every other ship, including one whose click landed on itself,
            // plainly moves.
            if ( ship.UnitData.Immutable.CanBeTransported && ClickedAlly != null && ClickedAlly != ship && (ClickedAlly.UnitData.Immutable.TransportCapacity > 0 && !ClickedAlly.IsSelfBuilding && !ClickedAlly.UnitData.Immutable.BlocksShipsFromEnteringTransport))
                stringBuilder = isInGroupMove ? groupTransportList : soloTransportList;
            else if ( ship.UnitData.Immutable.EngineeringRange > 0 && !ship.UnitData.Immutable.RepairsAllNearby && ClickedAlly != null && ClickedAlly != ship )
                stringBuilder = isInGroupMove ? groupAssistList : soloAssistList;
            else 
                stringBuilder = isInGroupMove ? groupMoveList : soloMoveList;
            if ( stringBuilder.Length > 0 )
                stringBuilder.Append( ",");
            stringBuilder.Append( ship.FGObjectNumber );
        }

        GameCommand command;
        // Each non-empty list becomes one command, so a click sends up to six commands, or only
        // gather-point commands when no ship moves.
        if (ClickedAlly != null && groupTransportList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetTransportTarget, false);
            command.Fill(groupTransportList, ClickedAlly.FGObjectNumber, attackOption, shouldForceExitForAllies, slowestBoostable, slowestNonBoostable );
            RequestGameCommand( command );
        }
        if (ClickedAlly != null && soloTransportList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetTransportTarget, false);
            command.Fill(soloTransportList, ClickedAlly.FGObjectNumber, attackOption, shouldForceExitForAllies, 0, 0 );
            RequestGameCommand( command );
        }
        if (ClickedAlly != null && groupAssistList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetAssistTarget, false);
            command.Fill(groupAssistList, ClickedAlly.FGObjectNumber, attackOption, shouldForceExitForAllies, slowestBoostable, slowestNonBoostable );
            RequestGameCommand( command );
        }
        if (ClickedAlly != null && soloAssistList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetAssistTarget, false);
            command.Fill(soloAssistList, ClickedAlly.FGObjectNumber, attackOption, shouldForceExitForAllies, 0, 0 );
            RequestGameCommand( command );
        }

        ZenmevelPoint point = CommandPoint;
        if (groupMoveList.Length > 0)
        {
            // With the free-roaming-defender modifier, the move is sent as SetFormation with a
            // trailing flag of 1 instead of SetMoveDestination.
            if (isFreeRoamingDefenderMove)
            {
                command = GameCommand.Create( GameCommandType.SetFormation, false);
                command.Fill(groupMoveList, point.X, point.Y, attackOption, shouldForceExitForAllies, slowestBoostable, slowestNonBoostable, isFreeRoamingDefenderMove ? 1 : 0);
            }
            else
            {
                command = GameCommand.Create( GameCommandType.SetMoveDestination, false);
                command.Fill(groupMoveList, point.X, point.Y, attackOption, shouldForceExitForAllies, slowestBoostable, slowestNonBoostable);
            }
            RequestGameCommand( command );
        }
        if (soloMoveList.Length > 0)
        {
            if (isFreeRoamingDefenderMove)
            {
                command = GameCommand.Create( GameCommandType.SetFormation, false);
                command.Fill(soloMoveList, point.X, point.Y, attackOption, shouldForceExitForAllies, 0, 0, isFreeRoamingDefenderMove ? 1 : 0);
            }
            else
            {
                command = GameCommand.Create( GameCommandType.SetMoveDestination, false);
                command.Fill(soloMoveList, point.X, point.Y, attackOption, shouldForceExitForAllies, 0, 0);
            }
            RequestGameCommand( command );
        }

        // Each station gets its own command; a station that is itself the clicked ally is given
        // (0, 0) as its point.
        foreach (ForegroundObject station in ToGatherPoint)
        {
            command = GameCommand.Create( GameCommandType.SetGatherPoint, false);
            command.Fill( station.FGObjectNumber, station == ClickedAlly ? 0 : CommandPoint.X, station == ClickedAlly ? 0 : CommandPoint.Y, attackOption);
            RequestGameCommand( command );
        }

        SetSelectedCenter();
    }
    /// <summary>
    /// Returns true at the first unit with positive MoveSpeed that does not teleport. Stationary
    /// units and teleporters never count, and an empty list gives false.
    /// </summary>
    public bool GetDoesGroupHaveNonTeleporters(List<ForegroundObject> Group)
    {
        for (int i = 0; i < Group.Count; i++)
        {
            ForegroundObject obj = Group[i];
            if (obj.UnitData.MoveSpeed <= 0)
                continue;
            if (!obj.UnitData.Immutable.UsesTeleportation)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Averages the centers of all selected, selectable units on the current planet, of any owner,
    /// into SelectedCenter. The sums are kept as long so that adding many coordinates cannot
    /// overflow an int. The division truncates, so X values 10 and 15 give 12. With nothing
    /// selected, the center becomes (0, 0), and if Convert.ToInt32 throws, SelectedCenter keeps its
    /// old value.
    /// </summary>
    public void SetSelectedCenter()
    {
        List<ForegroundObject> list = LocalCurrentPlanetNonSim.FgPlayerUnits;
        long total_X = 0;
        long total_Y = 0;
        int points = 0;

        foreach (ForegroundObject obj in list)
        {
            if (obj.IsSelectedNonSim && obj.CanBeSelectedNonSim)
            {
                total_X += obj.LocationCenter.X;
                total_Y += obj.LocationCenter.Y;
                points++;
            }
        }

        try
        {
            if (points > 0)
            {
                SelectedCenter = ZenmevelPoint.Create(Convert.ToInt32(total_X / points), Convert.ToInt32(total_Y / points));
            }
            else
            {
                SelectedCenter = ZenmevelPoint.Create(0, 0);
            }
        }
        catch
        {
            //do nothing if error
        }
    }
    /// <summary>
    /// Falls back to the local player's friendly-unit center when no wormhole on the current planet
    /// leads to WormholeFrom, or when the point found still counts as empty to Mat.IsPointEmpty.
    /// </summary>
    public void SetViewportCenteredOnWormhole( Planet WormholeFrom )
    {
        ZenmevelPoint point = ZenmevelPoint.Create(0,0);
        foreach ( OtherObject obj in LocalCurrentPlanetNonSim.FgWormholes )
        {
            if (obj.MobileData.WormholeData.WormholeEndpoint == WormholeFrom) {
                point = obj.LocationCenter;
                break;
            }
        }
        if (Mat.IsPointEmpty(point)) 
            point = GetFriendlyUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
        SetViewportCenter(point.X, point.Y);
    }
    /// <summary>
    /// Tries the friendly-unit center first, then the planet's orbital command station if it is on
    /// the local player's team, then (0, 0).
    /// </summary>
    public void SetViewportCenteredOnFriendlyUnits()
    {
        if ( LocalCurrentPlanetNonSim == null )
            return;

        ZenmevelPoint point = GetFriendlyUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
        if (Mat.IsPointEmpty(point)) {
            if ( LocalCurrentPlanetNonSim.OrbitalCommandStation != null && Player.AreSameTeam( LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                point = LocalCurrentPlanetNonSim.OrbitalCommandStation.LocationCenter;
        }

        if (Mat.IsPointEmpty(point))
            point = ZenmevelPoint.Create(0, 0);

        SetViewportCenter(point.X, point.Y);
    }
    /// <summary>
    /// Leaves the viewport where it is when the local player has nothing selected on the current
    /// planet.
    /// </summary>
    public  void SetViewportCenteredOnSelectedUnits()
    {
        if ( LocalCurrentPlanetNonSim == null )
            return;

        ZenmevelPoint point = GetSelectedUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));

        if (Mat.IsPointEmpty(point))
            return;

        SetViewportCenter(point.X, point.Y);
    }
    /// <summary>
    /// Chooses a focus point for PlayerNumber on P in this order: own command station, own
    /// constructor, a teammate's command station, a teammate's constructor, the average of own
    /// armed or mobile non-constructor units, the same average over teammates, and finally (0, 0).
    /// Minor-faction units are ignored. When several units match a station or constructor slot, the
    /// last one in the list wins. A point that Mat.IsPointEmpty counts as empty falls through to
    /// the next rule.
    /// </summary>
    public  ZenmevelPoint GetFriendlyUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
            return ZenmevelPoint.Create(0, 0);

        List<ForegroundObject> list = P.FgPlayerUnits;
        long total_X = 0;
        long total_Y = 0;
        int points = 0;
        long total_X2 = 0;
        long total_Y2 = 0;
        int points2 = 0;
        ZenmevelPoint CommandStationPoint = ZenmevelPoint.Create(0,0);
        ZenmevelPoint ConstructorPoint = ZenmevelPoint.Create(0,0);
        ZenmevelPoint CommandStationPoint2 = ZenmevelPoint.Create(0,0);
        ZenmevelPoint ConstructorPoint2 = ZenmevelPoint.Create(0,0);
        foreach (ForegroundObject obj in list)
        {
            if (obj.ActionStatus == ActionStatus.MinorFaction)
                continue;
            if (obj.UnitData.PlayerNumber == PlayerNumber)
            {
                if ((obj.UnitData.AttackPower > 0 || obj.UnitData.MoveSpeed > 0) && obj.UnitData.Immutable.ShipType != ShipType.Constructor)
                {
                    total_X2 += obj.LocationCenter.X;
                    total_Y2 += obj.LocationCenter.Y;
                    points2++;
                }
                if (obj.UnitData.Immutable.ShipType == ShipType.Constructor)
                    ConstructorPoint = obj.LocationCenter;
                if (obj.UnitData.Immutable.ShipType == ShipType.Command_Station)
                    CommandStationPoint = obj.LocationCenter;
                    
            }
            else if (Player.AreSameTeam(obj.UnitData.PlayerNumber, PlayerNumber))
            {
                if ((obj.UnitData.AttackPower > 0 || obj.UnitData.MoveSpeed > 0) && obj.UnitData.Immutable.ShipType != ShipType.Constructor)
                {
                    total_X += obj.LocationCenter.X;
                    total_Y += obj.LocationCenter.Y;
                    points++;
                }
                if (obj.UnitData.Immutable.ShipType == ShipType.Constructor)
                    ConstructorPoint2 = obj.LocationCenter;
                if (obj.UnitData.Immutable.ShipType == ShipType.Command_Station)
                    CommandStationPoint2 = obj.LocationCenter;
            }
        }
        if (!Mat.IsPointEmpty(CommandStationPoint))
            return CommandStationPoint;
        if (!Mat.IsPointEmpty(ConstructorPoint))
            return ConstructorPoint;
        if (!Mat.IsPointEmpty(CommandStationPoint2))
            return CommandStationPoint2;
        if (!Mat.IsPointEmpty(ConstructorPoint2))
            return ConstructorPoint2;

        try
        {
            if (points2 > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(total_X2 / points2), Convert.ToInt32(total_Y2 / points2));
            }
            else if (points > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(total_X / points), Convert.ToInt32(total_Y / points));
            }
        }
        catch
        {
            //do nothing if error
        }
        return ZenmevelPoint.Create(0, 0);
    }
    /// <summary>
    /// Averages the positions of selected units owned by PlayerNumber; unlike SetSelectedCenter, it
    /// does not check CanBeSelectedNonSim. It returns (0, 0) when nothing matches or the conversion
    /// fails, and callers test for that with Mat.IsPointEmpty.
    /// </summary>
    public  ZenmevelPoint GetSelectedUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
            return ZenmevelPoint.Create(0, 0);

        List<ForegroundObject> list = P.FgPlayerUnits;
        long total_X = 0;
        long total_Y = 0;
        int points = 0;

        foreach (ForegroundObject obj in list)
        {
            if (obj.UnitData.PlayerNumber != PlayerNumber || !obj.IsSelectedNonSim)
                continue;

            total_X += obj.LocationCenter.X;
            total_Y += obj.LocationCenter.Y;
            points++;
        }

        try
        {
            if (points > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(total_X / points), Convert.ToInt32(total_Y / points));

            }
        }
        catch
        {
            //do nothing if error
        }
        return ZenmevelPoint.Create(0, 0);
    }
    /// <summary>
    /// Orders the local player's selected units, plus their live modules, to attack obj, and turns
    /// a click on an ally into SendMoveCommand. It buzzes and sends nothing in four cases: nothing
    /// is selected, or the target is neither enemy nor ally (a fully cloaked hostile minor-faction
    /// unit, for example), or no collected unit has attack power, or the target is not manually
    /// targetable on a planet whose ControllingPlayer is outside 0 to 7.
    /// </summary>
    public void SendAttackCommand( ForegroundObject obj )
    {
        List<ForegroundObject> list = LocalCurrentPlanetNonSim.FgPlayerUnits,
                               ToMove = new List<ForegroundObject>();
        ForegroundObject Enemy = null;
        bool isFarZoom = GetIsFarZoom();
        ForegroundObject AlliedTarget = null;
        
        // Collect and firstly sort ships so we can build the command
        foreach (ForegroundObject objItr in list)
        {
            if (objItr.IsSelectedNonSim && objItr.CanBeSelectedNonSim && objItr.UnitData.PlayerNumber == GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                    ( objItr.UnitData.Immutable.ShipType != ShipType.ShipModule || !ToMove.Contains( objItr ) )){
                ToMove.Add(objItr);
                if ( objItr.Modules != null )
                    foreach ( ForegroundObject subObj in objItr.Modules )
                        if ( subObj != null ){
                            // A module is added only while alive and not marked for removal, and
                            // only once, even if several selected parents share it or it was
                            // already added.
                            if (!subObj.ToBeRemoved && subObj.Health > 0 && !ToMove.Contains(subObj))
                                ToMove.Add(subObj);
                        }
            }
        }

        ForegroundObject obj2 = obj;
        // Minor-faction units are sorted by stance: player-allied or ally-to-all units count as
        // allies, and hostile or AI-allied ones count as enemies unless fully cloaked. Any other
        // stance leaves both Enemy and AlliedTarget null.
        if (obj2.ActionStatus == ActionStatus.MinorFaction) {
            switch (obj2.UnitData.Immutable.MinorFactionStance) {
                case MinorFactionStance.PlayerAlly:
                case MinorFactionStance.AllyToAll:
                    AlliedTarget = obj2;
                    break;
                case MinorFactionStance.EnemyToAll:
                case MinorFactionStance.AIAlly:
                    if ( obj2.CloakingLevel != CloakingLevel.Full )
                        Enemy = obj2;
                    break;
            }
        }
        else {
            // Other units count as enemies when they are not on the local player's team, and as
            // allies otherwise.
            if (!Player.AreSameTeam(obj2.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                Enemy = obj2;
            else
                AlliedTarget = obj2;
        }

        if ( Enemy == null && AlliedTarget != null ) {
            SendMoveCommand(obj.LocationCenter, AlliedTarget);
            return;
        }

        if (ToMove.Count == 0 || Enemy == null) { // Either no ship to move with whilst clicking in an empty space, or selecting empty ships
            PlaySoundIfNotPlaying( "Buzz", SoundType.Interface);
            return;
        }

        bool hasWeapons = false;
        // hasWeapons stays true once any collected unit, modules included, has attack power.
        foreach (ForegroundObject objItr in ToMove)
        {
            if (!hasWeapons)
                hasWeapons = objItr.UnitData.AttackPower > 0;
        }

        if (!hasWeapons) { // No selected ships have weaponry
            PlaySoundIfNotPlaying( "Buzz", SoundType.Interface);
            return;
        }
        
        if (Enemy == null) 
            return;
        if ( !Enemy.UnitData.Immutable.GetIsManuallyTargetable(Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) 
                 && ( LocalCurrentPlanetNonSim.ControllingPlayer < 0 || LocalCurrentPlanetNonSim.ControllingPlayer >= 8 ))
        { 
            PlaySound( "Buzz", SoundType.Interface);
            return;
        }

        bool groupHasNonTeleporters = GetDoesGroupHaveNonTeleporters( ToMove );
        int slowestBoostable = 0,
            slowestNonBoostable = 0;
        StringBuilder inGroupList = new StringBuilder( ToMove.Count * 7 ),
                        nonGroupList = new StringBuilder( ToMove.Count * 7 );
        // Speeds are gathered only from group movers with a speed of at least 1, and only the
        // group command carries them.
        foreach (ForegroundObject objItr in ToMove)
        {
            bool moveAsAGroup = objItr.GetEffectiveShouldDefaultToGroupMoveNonSim(groupHasNonTeleporters);
            if (moveAsAGroup && objItr.UnitData.MoveSpeed >= 1)
            {
                if (objItr.UnitData.Immutable.ImmuneToSpeedBoosting)
                {
                    if (slowestNonBoostable <= 0)
                        slowestNonBoostable = objItr.UnitData.MoveSpeed;
                    else if (objItr.UnitData.MoveSpeed < slowestNonBoostable)
                        slowestNonBoostable = objItr.UnitData.MoveSpeed;
                }
                else
                {
                    if (slowestBoostable <= 0)
                        slowestBoostable = objItr.UnitData.MoveSpeed;
                    else if (objItr.UnitData.MoveSpeed < slowestBoostable)
                        slowestBoostable = objItr.UnitData.MoveSpeed;
                }
            }                     
            StringBuilder stringBuilder = moveAsAGroup ? inGroupList : nonGroupList;
            if ( stringBuilder.Length > 0 )
                stringBuilder.Append( ",");
            stringBuilder.Append( objItr.FGObjectNumber );
        }        

        // Uses the same modifier encoding as SendMoveCommand; the last argument to Fill is always
        // 0 here.
        int attackOption = ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 :
                                (ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0);
        int shouldForceAttackForAllies = ActiveKeyBinds[(int)KeyBind.Shift] ? 1 : 0; 
        GameCommand command;
        if (inGroupList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetAttackTarget, false);
            command.Fill( inGroupList, Enemy.FGObjectNumber, attackOption, shouldForceAttackForAllies, slowestBoostable, slowestNonBoostable, 0 );
            RequestGameCommand( command );
        }

        if (nonGroupList.Length > 0)
        {
            command = GameCommand.Create( GameCommandType.SetAttackTarget, false);
            command.Fill( nonGroupList, Enemy.FGObjectNumber, attackOption, shouldForceAttackForAllies, 0, 0, 0 );
            RequestGameCommand( command );
        }
    }
}
