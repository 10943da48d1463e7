/*
 * Lets a unit reuse the target lists of a nearby unit of the same player and type instead of
 * computing its own. SetAggregateTargeting first checks whether the unit's current leader
 * (AggregateTargettingDataSource) still qualifies. If not, it scans a lazily built list of
 * candidate leaders for that player, planet and unit type, pruning stale entries as it goes. When
 * a leader is found, its kill lists are copied into the follower, rotated by the leader's roll
 * amounts and capped, and the subscriber counts are adjusted; a unit with subscribers never
 * follows. The loop fields near the end are static and shared by all calls, so the method is not
 * reentrant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class AggregateTargetting
{
  public const int GAME_SECONDS_BETWEEN_AGGREGATE_TARGET_CHECKS = 4;
  public static bool UseAbsolutelyNoAutoTargetting = false;
  public static bool UseAggregateTargetting = true;
  private const int MAX_PLAYER_COUNT = 10;

  private const int MAX_PLANET_COUNT = 200;

  private const int STARTING_LIST_SIZE = 25;

  private const int MAX_ITEMS_TO_COPY = 100;
  /// <summary>
  /// Indexed as [player number][planet number][unit type]. The inner arrays are created on first
  /// use with MAX_PLANET_COUNT and 2291 slots, so player numbers must be below 10 and planet
  /// numbers below 200 or indexing throws.
  /// </summary>
  private static readonly FastForegroundObjectDump[][][] targettingLeaderListsByPlayerPlanetAndType = new FastForegroundObjectDump[MAX_PLAYER_COUNT][][]; //player number, planet number, quick type
  public static int Debug_TargetListRequests = 0;
  public static int Debug_TargetListRequestsAnsweredByAggregateDataSource = 0;
  public static int Debug_TargetListRequestsAnsweredByNormalCalculation = 0;
  public static long Debug_TotalOfAvgProcessTimes = 0;
  public static int Debug_CountOfAvgProcessTimes = 0;
  public static int Debug_FastDumpsAllocated = 0;
  public static int Debug_FastDumpResizes = 0;

  /// <summary>
  /// Returns true when fgObject received its kill lists from a leader and needs no search of its
  /// own, and false otherwise. eligibleForNormalTargetSearch decides whether a unit left without a
  /// leader is registered as a candidate leader for others.
  /// </summary>
  public static bool SetAggregateTargeting(ForegroundObject fgObject, bool eligibleForNormalTargetSearch)
  {
    // A unit that others copy from acts only as a leader. Resetting its roll amounts restarts the
    // rotation of copied lists from index 0.
    if (fgObject.AggregateTargettingDataSubscriberCount > 0)
    {
      if (fgObject.UnitData.Immutable.AggregateTargettingRollsCopiedLists)
      {
        fgObject.AggregateTargettingRollAmount_All = 0;
        fgObject.AggregateTargettingRollAmount_InRange = 0;
      }
      //it's already a target itself, so it's not eligible for any kind of aggregate targetting
      return false;
    }
    HadTargettingLeader = (fgObject.AggregateTargettingDataSource != null);
    FoundTargettingLeader = false;
    ForegroundObject targettingLeader = null;

    //first see if we already have a valid targetting leader
    if (HadTargettingLeader)
    {
      // The current leader is dropped if it is being removed, is on another planet, or differs in
      // movement mode (free-roaming with speed above zero or not). It is also dropped if this
      // unit's buy queue is off, or if it is outside the inclusion radius for a type that does not
      // cover the whole planet. Unlike the scan below, this check ignores ActionStatus.
      if (fgObject.AggregateTargettingDataSource.ToBeRemoved ||
          fgObject.AggregateTargettingDataSource.CurrentPlanet != fgObject.CurrentPlanet ||
          !fgObject.IsBuyQueueEnabled ||
          (fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0) != (fgObject.AggregateTargettingDataSource.IsFreeRoaming && fgObject.AggregateTargettingDataSource.EffectiveMoveSpeed > 0) ||
          (!fgObject.UnitData.Immutable.AggregateTargettingIncludesAllOnPlanet && (Mat.VeryBasicWrongRange(fgObject.LocationCenter, fgObject.AggregateTargettingDataSource.LocationCenter) > fgObject.UnitData.Immutable.AggregateTargettingInclusionRadius)))
      {
        //aw darn, it's not valid anymore. Unsubscribe us.
        fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
        fgObject.AggregateTargettingDataSource = null;
      }
      else
      {
        FoundTargettingLeader = true;
        targettingLeader = fgObject.AggregateTargettingDataSource;
      }
    }

    if (!FoundTargettingLeader)
    {
      // Levels are allocated on demand, so a player or planet that never used aggregate targetting
      // costs no arrays.
      FastForegroundObjectDump[][] playerListsByPlanetAndType = targettingLeaderListsByPlayerPlanetAndType[fgObject.UnitData.PlayerNumber];
      if (playerListsByPlanetAndType == null)
        playerListsByPlanetAndType = targettingLeaderListsByPlayerPlanetAndType[fgObject.UnitData.PlayerNumber] = new FastForegroundObjectDump[MAX_PLANET_COUNT][];

      FastForegroundObjectDump[] listsByType = playerListsByPlanetAndType[fgObject.CurrentPlanet.PlanetNumber];
      if (listsByType == null)
        listsByType = playerListsByPlanetAndType[fgObject.CurrentPlanet.PlanetNumber] = new FastForegroundObjectDump[2291];

      FastForegroundObjectDump thisList = listsByType[(int)fgObject.UnitData.Immutable.Type];
      if (thisList == null)
        thisList = listsByType[(int)fgObject.UnitData.Immutable.Type] = new FastForegroundObjectDump(STARTING_LIST_SIZE);
      // Stale entries are removed in place and the index is stepped back, so the element that
      // shifts into that slot is still checked. Clearing their marker lets them register again
      // later.
      for (TargettingLeaderListIndex = 0; TargettingLeaderListIndex < thisList.NumberOfValidElements; TargettingLeaderListIndex++)
      {
        targettingLeader = thisList.InternalArray[TargettingLeaderListIndex];
        if (targettingLeader.ToBeRemoved ||
            fgObject.CurrentPlanet != targettingLeader.CurrentPlanet ||
            !targettingLeader.IsBuyQueueEnabled)
        {
          thisList.RemoveAt(TargettingLeaderListIndex);
          TargettingLeaderListIndex--;
          targettingLeader.IsPotentialLeaderInThisAggregateTargettingList = null;
          continue;
        }
        else if (targettingLeader == fgObject)
          continue;

        // The first candidate that matches movement mode and ActionStatus and lies strictly inside
        // the radius wins, so list order decides the leader.
        if (fgObject.IsBuyQueueEnabled &&
            (fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0) == (targettingLeader.IsFreeRoaming && targettingLeader.EffectiveMoveSpeed > 0) &&
            fgObject.ActionStatus == targettingLeader.ActionStatus &&
            (fgObject.UnitData.Immutable.AggregateTargettingIncludesAllOnPlanet || (Mat.VeryBasicWrongRange(fgObject.LocationCenter, targettingLeader.LocationCenter) < fgObject.UnitData.Immutable.AggregateTargettingInclusionRadius)))
        {
          FoundTargettingLeader = true;
          break;
        }
      }
      // The marker stops the same unit from being added twice to one list across repeated calls.
      if (!FoundTargettingLeader &&
          eligibleForNormalTargetSearch &&
          fgObject.IsPotentialLeaderInThisAggregateTargettingList != thisList)
      {
        thisList.AddItem(fgObject);
        fgObject.IsPotentialLeaderInThisAggregateTargettingList = thisList;
      }
    }

    if (FoundTargettingLeader && targettingLeader != fgObject)
    {
      // Spreading takes precedence over always focusing; otherwise the follower inherits the
      // leader's choice.
      if (fgObject.UnitData.Immutable.PrioritizesSpreadingAcrossTargets)
        fgObject.useAggressiveFocusFiringAlgorithm = false;
      else if (fgObject.UnitData.Immutable.AlwaysUsesFocusFire)
        fgObject.useAggressiveFocusFiringAlgorithm = true;
      else
        fgObject.useAggressiveFocusFiringAlgorithm = targettingLeader.useAggressiveFocusFiringAlgorithm;

      // Each new follower advances the leader's offsets by one and wraps at the list count, so
      // successive followers start on different targets. Example: with 5 entries, an offset of 4
      // becomes 5 and then wraps to 0.
      if (targettingLeader.UnitData.Immutable.AggregateTargettingRollsCopiedLists)
      {
        targettingLeader.AggregateTargettingRollAmount_All++;
        if (targettingLeader.AggregateTargettingRollAmount_All >= targettingLeader.BestObjectsToKillAll.Count)
          targettingLeader.AggregateTargettingRollAmount_All = 0;
        targettingLeader.AggregateTargettingRollAmount_InRange++;
        if (targettingLeader.AggregateTargettingRollAmount_InRange >= targettingLeader.BestObjectsToKillInRange.Count)
          targettingLeader.AggregateTargettingRollAmount_InRange = 0;
      }

      if (fgObject.BestObjectsToKillAll == null)
        fgObject.BestObjectsToKillAll = new List<ForegroundObject>();
      else
        fgObject.BestObjectsToKillAll.Clear();

      if (targettingLeader.BestObjectsToKillAll != null)
      {
        // Copies as a rotation: first from the offset to the end, then from 0 up to the offset.
        // NumberOfCopiesMadeForList carries across both loops, so MAX_ITEMS_TO_COPY caps the
        // total. Example: 5 entries with offset 2 copy indexes 2, 3, 4, 0, 1.
        for (ListCopyingIndex = targettingLeader.AggregateTargettingRollAmount_All, NumberOfCopiesMadeForList = 0;
             ListCopyingIndex < targettingLeader.BestObjectsToKillAll.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY;
             ListCopyingIndex++, NumberOfCopiesMadeForList++)
          fgObject.BestObjectsToKillAll.Add(targettingLeader.BestObjectsToKillAll[ListCopyingIndex]);

        for (ListCopyingIndex = 0; ListCopyingIndex < targettingLeader.AggregateTargettingRollAmount_All && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++, NumberOfCopiesMadeForList++)
          fgObject.BestObjectsToKillAll.Add(targettingLeader.BestObjectsToKillAll[ListCopyingIndex]);
      }

      if (fgObject.BestObjectsToKillInRange == null)
        fgObject.BestObjectsToKillInRange = new List<ForegroundObject>();
      else
        fgObject.BestObjectsToKillInRange.Clear();

      if (targettingLeader.BestObjectsToKillInRange != null)
      {
        // Same rotated, capped copy as above, using the in-range offset.
        for (ListCopyingIndex = targettingLeader.AggregateTargettingRollAmount_InRange, NumberOfCopiesMadeForList = 0;
             ListCopyingIndex < targettingLeader.BestObjectsToKillInRange.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY;
             ListCopyingIndex++, NumberOfCopiesMadeForList++)
          fgObject.BestObjectsToKillInRange.Add(targettingLeader.BestObjectsToKillInRange[ListCopyingIndex]);

        for (ListCopyingIndex = 0; ListCopyingIndex < targettingLeader.AggregateTargettingRollAmount_InRange && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++, NumberOfCopiesMadeForList++)
          fgObject.BestObjectsToKillInRange.Add(targettingLeader.BestObjectsToKillInRange[ListCopyingIndex]);
      }

      // The whole-planet list is used only when fewer than 50 targets are in range and it holds
      // more. Example: 10 in range and 30 overall selects All; 60 in range selects InRange.
      if (fgObject.BestObjectsToKillInRange.Count < 50 &&
          fgObject.BestObjectsToKillAll.Count > fgObject.BestObjectsToKillInRange.Count)
        fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillAll;
      else
        fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillInRange;

      // The old leader is released before the new one is counted. If the leader is unchanged, the
      // decrement and increment cancel out.
      if (fgObject.AggregateTargettingDataSource != null)
        fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount -= 1;
      fgObject.AggregateTargettingDataSource = targettingLeader;
      fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount++;
      return true;
    }
    else
    {
      // With no leader, any previous subscription is released so that leader's count stays
      // accurate.
      if (fgObject.AggregateTargettingDataSource != null)
        fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount -= 1;
      fgObject.AggregateTargettingDataSource = null;

      return false;
    }
  }

  /// <summary>
  /// Scratch state for SetAggregateTargeting, kept in static fields rather than locals.
  /// </summary>
  private static int TargettingLeaderListIndex;
  private static bool FoundTargettingLeader;
  private static bool HadTargettingLeader;
  private static int ListCopyingIndex;
  private static int NumberOfCopiesMadeForList;

  /// <summary>
  /// Clears and nulls every list and level, so the next game rebuilds them lazily from empty.
  /// </summary>
  public static void PerformCleanupForClearEntireGame()
  {
    for (int playerIndex = 0; playerIndex < targettingLeaderListsByPlayerPlanetAndType.Length; playerIndex++)
    {
      FastForegroundObjectDump[][] listsByPlanetAndType = targettingLeaderListsByPlayerPlanetAndType[playerIndex];
      if (listsByPlanetAndType == null)
        continue;
      for (int planetIndex = 0; planetIndex < listsByPlanetAndType.Length; planetIndex++)
      {
        FastForegroundObjectDump[] listsByType = listsByPlanetAndType[planetIndex];
        if (listsByType == null)
          continue;
        for (int typeIndex = 0; typeIndex < listsByType.Length; typeIndex++)
        {
          FastForegroundObjectDump thisList = listsByType[typeIndex];
          if (thisList == null)
            continue;
          thisList.SlowClear();
          listsByType[typeIndex] = null;
        }
        listsByPlanetAndType[planetIndex] = null;
      }
      targettingLeaderListsByPlayerPlanetAndType[playerIndex] = null;
    }
  }
}
