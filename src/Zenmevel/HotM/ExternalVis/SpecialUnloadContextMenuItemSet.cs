/*
 * Builds the special-unload menu from the units carried by the selected objects: one overall entry
 * plus one entry per carried unit type, each holding a count. On each Refresh the counts are
 * recomputed from zero, entries for newly seen types are appended, and entries whose count stays
 * at zero are dropped. The list is re-sorted when its membership changed, with the overall entry
 * (the one with no type) first and the rest ordered by short name.
 */
using System;
using Zenmevel.Universal;
using System.Collections.Generic;
using Zenmevel.HotM.External;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.Foreground;
using Zenmevel.HotM.Data;

namespace Zenmevel.HotM.ExternalVis
{
    public class SpecialUnloadContextMenuItemSet : ContextMenuItemSet<SpecialUnloadContextMenuItem>
    {
        /// <summary>
        /// The comparison is built on first use and kept for all later sorts.
        /// </summary>
        private static Comparison<SpecialUnloadContextMenuItem> sorter;

        private SpecialUnloadContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_SpecialUnload;
        }
        public static readonly SpecialUnloadContextMenuItemSet Instance = new SpecialUnloadContextMenuItemSet();

        /// <summary>
        /// While this is set, or when a refresh is forced, the entries are rebuilt around a fresh
        /// overall entry instead of being updated in place.
        /// </summary>
        private bool needsFullRefresh = true;
        /// <summary>
        /// Scratch list of selected objects that carry anything. It is reused across calls and
        /// cleared after counting.
        /// </summary>
        private readonly List<ForegroundObject> tempTransportingObjects = new List<ForegroundObject>();

        /// <summary>
        /// Every path returns true, so the button set is repopulated on every call.
        /// </summary>
        public override bool Refresh(bool ForceFullRefresh) {
            List<ForegroundObject> objs = Game.Instance.selectedObjs;
            if ( objs == null )
            {
                this.MenuItems.Clear();
                return true;
            }

            this.tempTransportingObjects.Clear();
            foreach (ForegroundObject obj in objs)
            {
                if (obj.TransportObjects != null && obj.TransportObjects.Count > 0)
                    this.tempTransportingObjects.Add(obj);
            }
            if (this.tempTransportingObjects.Count == 0)
            {
                this.MenuItems.Clear();
                return true;
            }

            bool needsSorting = false;
            if (this.needsFullRefresh || ForceFullRefresh)
            {
                this.MenuItems.Clear();
                // The overall entry has a null type and is added first, so index 0 holds the
                // total.
                this.MenuItems.Add(new SpecialUnloadContextMenuItem(null));
                needsSorting = true;
            }

            foreach (SpecialUnloadContextMenuItem item in this.MenuItems)
            {
                item.TransportedCount = 0;
            }
            foreach (ForegroundObject fg in this.tempTransportingObjects )
            {
                foreach ( ForegroundObject transporting in fg.TransportObjects )
                {
                    // Index 0 relies on the overall entry staying first. The sort puts the
                    // null-type entry ahead, and its count is at least one whenever this loop
                    // runs, so the zero-count removal never drops it. For example, one carrier
                    // holding 3 of type A and another holding 2 of A and 1 of B give counts of 6,
                    // 5 and 1.
                    this.MenuItems[0].TransportedCount++;

                    bool didNotFindSpot = true;
                    // Matching is by the carried unit's immutable type, and the search starts at 1
                    // to skip the overall entry.
                    for (int i = 1; i < this.MenuItems.Count; i++)
                    {
                        if (this.MenuItems[i].TransportedType.Immutable.Type == transporting.UnitData.Immutable.Type)
                        {
                            this.MenuItems[i].TransportedCount++;
                            didNotFindSpot = false;
                            break;
                        }
                    }
                    // The first unit of an unseen type gets a new entry, and that entry's count
                    // starts with this unit.
                    if (didNotFindSpot)
                    {
                        this.MenuItems.Add(new SpecialUnloadContextMenuItem(transporting.UnitData));
                        this.MenuItems[this.MenuItems.Count - 1].TransportedCount = 1;
                        needsSorting = true;
                    }
                }
            }
            this.tempTransportingObjects.Clear();
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            // Types no longer carried end this pass at zero and are removed here.
            for (int i = this.MenuItems.Count - 1; i >= 0; i--)
            {
                if (this.MenuItems[i].TransportedCount == 0)
                {
                    this.MenuItems.RemoveAt(i);
                    needsSorting = true;
                }
            }

            //put the overall entry at the top, and sort the rest
            if (needsSorting && this.MenuItems.Count > 1)
            {
                if (sorter == null)
                    sorter = delegate(SpecialUnloadContextMenuItem Left, SpecialUnloadContextMenuItem Right)
                    {
                        if (Left.TransportedType == null)
                        {
                            if (Right.TransportedType == null)
                                return 0;
                            else
                                return -1;
                        }
                        else
                        {
                            if (Right.TransportedType == null)
                                return 1;
                            else
                                return Left.TransportedType.Immutable.ShortName.CompareTo(Right.TransportedType.Immutable.ShortName);
                        }
                    };

                this.MenuItems.Sort(sorter);
            }

            return true;
        }
    }
}
