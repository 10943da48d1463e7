using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ShipModuleFunctions {

    /// <summary>
    /// This is used when type is a ship module to determine how many of that kind to show
    /// in each column in the planetary summary window
    /// </summary>
    public static int GetLowestModuleCapAmongShips(List<ForegroundObject> parentShips, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue) {
        // -1 marks that no ship has been seen yet, since a real slot count is never negative.
        int lowestValue = -1;
        int currentSize;
        foreach (ForegroundObject unit in parentShips) {
            currentSize = GetNumberOfAttachmentPointsAvailableForModuleType(unit, moduleType, countPointsThatWouldBeUsedByModulesInBuyQueue);
            if (lowestValue == -1 || lowestValue > currentSize)
                lowestValue = currentSize;
        }
        // An empty ship list returns 0 instead of -1.
        if (lowestValue == -1) //in case the parents don't have any modules at all
            return 0;
        return lowestValue;
    }

    public static int GetNumberOfAttachmentPointsAvailableForModuleType(ForegroundObject parentShip, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue) {
        if (parentShip.UnitData.Immutable.ShipAttachmentPoints == null
            || parentShip.UnitData.Immutable.ShipAttachmentPoints.Length == 0
            || parentShip.Modules == null) {
            return 0;
        }

        int valueToReturn = 0;

        // When queued modules are to be ignored, the slots they would take are reserved first so
        // they are not counted as free; otherwise the shared list is emptied so nothing is
        // reserved.
        if (!countPointsThatWouldBeUsedByModulesInBuyQueue)
            FillWorkingReservedAttachmentPointList(parentShip);
        else
            WorkingReservedAttachmentPointList.Clear();
        // Assumes Modules and ShipAttachmentPoints have the same length, since index i is used for
        // both.
        for (int i = 0; i < parentShip.Modules.Length; i++) {
            if (parentShip.Modules[i] == null
                && !WorkingReservedAttachmentPointList.Contains(i)
                && parentShip.UnitData.Immutable.ShipAttachmentPoints[i].CanMountModule( moduleType )) 
            {
                valueToReturn++;
            }
        }
        
        return valueToReturn;
    }

    /// <summary>
    /// Shared scratch list, rebuilt on every call, so these methods are not reentrant.
    /// </summary>
    static List<int> WorkingReservedAttachmentPointList = new List<int>();
    static void FillWorkingReservedAttachmentPointList(ForegroundObject parentShip) {
        WorkingReservedAttachmentPointList.Clear();
        if (parentShip.BuyQueue == null)
            return;
        foreach (BuyQueueItem item in parentShip.BuyQueue) {
            if (DatabaseContent.UnitTypes[(int)item.TypeToBuild] == null) {
                //this could mean an old mod, but that shouldn't happen because of the checksum stuff
                //so it probably means a programmer error somewhere
                continue;
            }
            if (DatabaseContent.UnitTypes[(int)item.TypeToBuild].Immutable.ShipType != ShipType.ShipModule)
                continue;

            // Reserves one slot per still-unbuilt module; with 3 scheduled and 1 built, up to 2
            // slots are reserved. If no free matching slot exists, nothing is reserved for that
            // module.
            for (int i = 0; i < item.NumberScheduled - item.NumberBuilt; i++) {
                for (int i2 = 0; i2 < parentShip.Modules.Length; i2++) {
                    if (parentShip.Modules[i2] == null
                        && !WorkingReservedAttachmentPointList.Contains(i2)
                        && parentShip.UnitData.Immutable.ShipAttachmentPoints[i2].CanMountModule(item.TypeToBuild)) {
                            WorkingReservedAttachmentPointList.Add(i2);
                            // Stops after the first fitting slot so that each queued module claims
                            // only one.
                            break;
                        }
                }
            }
        }
    }
}
