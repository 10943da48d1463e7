/*
 * A context-menu entry that, on a left click, spreads an unload request across the selected
 * transports the local player owns, then sends one UnloadTransport command for each transport
 * given a nonzero share. The amount is 1 by default, or larger when a modifier key is held.
 * Transports take one unit per pass in turn, so the request is split as evenly as their cargo
 * allows. GetStringForDisplay labels the entry with either the unit type's short name or a generic
 * text, followed by TransportedCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialUnloadContextMenuItem : ContextMenuItem
{
    /// <summary>
    /// When null, the entry covers any cargo: each transport is assumed to hold TransportedCount
    /// units, and the command carries type None.
    /// </summary>
    public readonly ForegroundUnitType TransportedType;
    /// <summary>
    /// Set by whoever builds the menu. It appears in the label and, when TransportedType is null,
    /// is the amount each transport is taken to have available.
    /// </summary>
    public int TransportedCount;

    public SpecialUnloadContextMenuItem(ForegroundUnitType TransportedType)
    {
        this.TransportedType = TransportedType;
        this.TransportedCount = 0;
    }

    /// <summary>
    /// Static scratch data reused on every click: for each transport, the left item is the number
    /// of units still available and the right item the number assigned to unload.
    /// </summary>
    private static readonly Dictionary<ForegroundObject, RefPair<int,int>> temp_HandleClick_transportAvailableAndActualCounts = new Dictionary<ForegroundObject, RefPair<int, int>>();
    public override void HandleClick(ContextMenuClickData ClickData)
    {
        if (ClickData.IsLeftClick)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            int amountToUnload = 1;
            // When several keys are held, shift wins over control, and control over alt.
            if (Game.Instance.ActiveKeyBinds[153]) //shift
                amountToUnload = 50;
            else if (Game.Instance.ActiveKeyBinds[152]) //control
                amountToUnload = 10;
            else if (Game.Instance.ActiveKeyBinds[151]) // alt
                amountToUnload = 99999; //well, yeah. pretty much EVERYTHING is in there obviously.. but w/e we just cap it.

            int actualToUnload;
            ForegroundObjectType type = this.TransportedType == null ? ForegroundObjectType.None : this.TransportedType.Immutable.Type;
            temp_HandleClick_transportAvailableAndActualCounts.Clear();
            //so now, to reduce the number of events that are spawned, we're going to basically simulate the whole ordeal on all selected units
            foreach ( ForegroundObject unit in Game.Instance.selectedObjs )
            {
                // Transports with no cargo, or owned by a player other than the one this UI is
                // shown for, are skipped.
                if ( unit.TransportObjects == null || unit.TransportObjects.Count <= 0 || unit.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) continue;
                if( type == ForegroundObjectType.None)
                {
                    actualToUnload = this.TransportedCount;
                }
                else
                {
                    actualToUnload = 0;
                    foreach( ForegroundObject obj in unit.TransportObjects )
                    {
                        if( obj.UnitData.Immutable.Type == type )
                            actualToUnload++;
                    }
                }
                if( actualToUnload <= 0 ) continue;
                // Dictionary.Add throws if the same unit appears twice, so selectedObjs must not
                // repeat an object.
                temp_HandleClick_transportAvailableAndActualCounts.Add( unit, RefPair<int,int>.Create(actualToUnload,0));
            }

            bool tookAny = false;
            // Round-robin assignment: with 10 requested from transports A (3 units) and B (20
            // units), each pass gives one to each until A runs out, so A unloads 3 and B unloads
            // 7.
            while ( amountToUnload > 0 )
            {
                tookAny = false;
                foreach( KeyValuePair<ForegroundObject, RefPair<int,int>> kv in temp_HandleClick_transportAvailableAndActualCounts )
                {
                    RefPair<int,int> pair = kv.Value;
                    if( pair.LeftItem <= 0 ) continue;
                    pair.LeftItem--;
                    pair.RightItem++;
                    amountToUnload--;
                    tookAny = true;
                    if( amountToUnload <= 0 ) break;
                }
                // A pass that assigns nothing means every transport is empty, which ends a request
                // like 99999 without spinning through the rest.
                if( !tookAny ) break;
            }
            //and now send our events for each
            foreach( KeyValuePair<ForegroundObject, RefPair<int,int>> kv in temp_HandleClick_transportAvailableAndActualCounts )
            {
                RefPair<int,int> pair = kv.Value;
                if( pair.RightItem <= 0 ) continue;
                GameCommand gameCommand = GameCommand.Create(GameCommandType.UnloadTransport, false);
                // The command carries the transport's object number, the type (None for any cargo)
                // and the count assigned to that transport.
                gameCommand.Fill( kv.Key.FGObjectNumber, (int)type, pair.RightItem );
                Game.Instance.RequestGameCommand( gameCommand );
            }
        }
            
    }

    public override string GetStringForDisplay()
    {
        // The generic text comes from the current language table; typed entries use the unit's
        // short name.
        if (this.TransportedType == null)
        {
            return Language.Current.GetValue("TransportUnloadUnits") + " x" + TransportedCount;
        }
        else
        {
            return this.TransportedType.Immutable.ShortName + " x" + TransportedCount;
        }
    }


}
