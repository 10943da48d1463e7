using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// Groups far-zoom ship icons that lie close together on screen, so that each group is drawn as a single icon.
/// Groups are kept between cycles and only rebuilt when the view changes; the group objects are recycled through a pool.
/// </summary>
public static class FarZoomIconCombination
{
    // How often, in game seconds, ships that did not render last cycle are also included in the grouping.
    private const int SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET = 3;

    /// <summary>
    /// Used for debug purposes.
    /// Since the groups are now working groups in a pool, they may be recycled at any time.
    /// This extracts a list of the type used so that they can be sent to debug output later.
    /// </summary>
    private static List<string> DebugOnly_WorkingIconGroupListTypes
    {
        get
        {
            List<string> toReturn = new List<string>();
            // Builds one string for each far-zoom icon list, with the distinct unit types of its
            // groups joined by commas.
            foreach ( List<IconGroup> iconGroupList in WorkingIconGroupLists.Values )
            {
                string typeString = "";

                foreach ( IconGroup iconGroup in iconGroupList )
                {
                    List<ForegroundObjectType> typesPresentInThisIconGroup = new List<ForegroundObjectType>();
                    foreach ( ForegroundObject fgObject in iconGroup.FGObjectCollection )
                        if ( !typesPresentInThisIconGroup.Contains( fgObject.UnitData.Immutable.Type ) )
                            typesPresentInThisIconGroup.Add( fgObject.UnitData.Immutable.Type );

                    foreach ( ForegroundObjectType type in typesPresentInThisIconGroup )
                        if ( typeString == "" )
                            typeString += type;
                        else typeString = typeString + "," + type;
                }
                toReturn.Add( typeString );
            }
            return toReturn;
        }
    }

    #region Data Containers.
    /// <summary>
    /// This contains a list, regardless of type for all groups of ship-icons currently being computed during the current iteration cycle.
    /// Will be subject to recomputation if the list of ships changes, or a recalculation event is triggered.
    /// </summary>
    private static List<IconGroup> CurrentWorkingIconGroups = new List<IconGroup>();

    /// <summary>
    /// The working icon groups, listed by the far-zoom icon they are rendered with.
    /// </summary>
    private static Dictionary<FarZoomIcon, List<IconGroup>> WorkingIconGroupLists = new Dictionary<FarZoomIcon, List<IconGroup>>();
    #endregion

    #region Pool container and management.

    /// <summary>
    /// Pool of recycled icon groups.
    /// </summary>
    private static IconGroupAllocationPool iconGroupPool = new IconGroupAllocationPool();

    /// <summary>
    /// Tears down all the contents of the whole pool.
    /// </summary>
    public static void ClearAll()
    {
            iconGroupPool.ClearAll();        
    }

    #endregion
    

    #region Iteration monitoring variables in order to check if a recalculation of the icon groups is warranted.

    /// <summary>
    /// Starts at -1 so the first cycle always rebuilds, unless the planet number passed in is -1
    /// itself.
    /// </summary>
    private static int idOfPlanetLastRendered = -1;
    private static FInt zoomLevelAtLastCycle = Mat.Zero;
    private static int lastIconGroupingDistance = 0;
    private static int lastViewPortCenterX = 0;
    private static int lastViewPortCenterY = 0;
    private static FoWVisibilityType lastVisibility = FoWVisibilityType.WormholesOnly;
    /// <summary>
    /// Starts true so the first update puts every object into a group from scratch.
    /// </summary>
    private static bool ignoreWorkingIconGroupsForThisCycle = true;

    
    /// <summary>
    /// When set, all icon groups are rebuilt at the start of the next cycle.
    /// It is cleared again at the end of ResetIconGroupDataForNextCycle.
    /// </summary>
    private static bool iconGroupLeaderHasDiedRecently = false;


    /// <summary>
    /// If this is set to true, ships that did not render last cycle are also placed into groups.
    /// See notes for SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET.
    /// </summary>
    private static bool IncludeAllOnPlanetInGroupComputation = false;

    /// <summary>
    /// The game second at which ships that did not render were last included in the grouping.
    /// See notes for SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET.
    /// </summary>
    private static int gameSecondOfLastInclusionOfAllOnPlanet = 0;

    #endregion

    /// <summary>
    /// Counts the border colors of a group's members, so that the group's icon uses the most represented border color.
    /// </summary>
    private static BorderColorCounter BorderColorCounter = new BorderColorCounter();


    #region Performance monitoring
    private static Boolean UseIconCombinationDebugMode = false;

    /// <summary>
    /// How many icons joined an already existing group in this pass.
    /// </summary>
    private static int SkippedIcons = 0;

    /// <summary>
    /// How many icons were skipped only because they had been calculated in the past, and the group they belonged to hasn't moved significantly since last time?
    /// </summary>
    private static int IconsForWhichNoGroupRecalculationWasNecessary = 0;

    /// <summary>
    /// Stopwatch to find out how long all this has to run.
    /// </summary>
    private static Stopwatch IconCombinationStopwatch = null;
    private static long IconCombinationLastTimeConsumed = 0;

    /// <summary>
    /// This adds to total time consumed across the current calculation.
    /// </summary>
    private static long IconCombinationTotalTimeConsumed = 0;

    /// <summary>
    /// This is the total for the last few iterations, where the count is specified by IconCombinationIterationsBetweenRecentTotalClears.
    /// Note that this is NOT the difference between two consective frames
    /// </summary>
    private static long IconCombinationRecentTotalTimeConsumed = 0;
    private static int IconCombinationIterationsSinceRecentTotalLastCleared = 0;
    private static int IconCombinationIterationsBetweenRecentTotalClears = 20;
    private static int IconCombinationTotalRefreshes = 0;
    #endregion

    /// <summary>
    /// Prepares the state for the next cycle.
    /// If the planet, zoom, viewport, grouping distance or visibility changed, all groups are thrown away and rebuilt during the next update.
    /// Note that the groups are NOT being deleted when this happens, they're getting recycled so that we don't have to repeatedly renew all the objects.
    /// </summary>
    /// <param name="currentPlanetNumber"></param>
    public static void ResetIconGroupDataForNextCycle( int currentPlanetNumber )
    {
        if ( UseIconCombinationDebugMode )
        {
          Game.Instance.DebugText = "\n\n\nIconGrouping_SkippedIcons: " + SkippedIcons + "\nIconGrouping_IconsForWhichNoGroupRecalculationWasNecessary: " +
                                   IconsForWhichNoGroupRecalculationWasNecessary + "\nIconGrouping_ZoomLevelAtLastCycle: " + zoomLevelAtLastCycle.ToDoubleNonSim() +
                                   "\nIconGrouping_Direct3DWrapper_Zoom: " + Game.Instance.Zoom.ToDoubleNonSim() +
                                   "\nIconGrouping_IconCombinationTotalRefreshes: " + IconCombinationTotalRefreshes + "\nIconGroups: " + CurrentWorkingIconGroups.Count +
                                   "\nIconGrouping_Last/RecentTotal Time: " + IconCombinationLastTimeConsumed + "/" + IconCombinationRecentTotalTimeConsumed +
                                   "\nIconGrouping_Total Time: " + IconCombinationTotalTimeConsumed;
          if ( IconCombinationStopwatch == null ) IconCombinationStopwatch = new Stopwatch();
          IconCombinationStopwatch.Reset();
          IconCombinationStopwatch.Start();
          SkippedIcons = 0;
          IconsForWhichNoGroupRecalculationWasNecessary = 0;
        }
        
                // rebuild all groups whenever the view has changed, e.g. when the camera jumps to another planet
        if ( idOfPlanetLastRendered != currentPlanetNumber || zoomLevelAtLastCycle != Game.Instance.Zoom || lastViewPortCenterX != Game.Instance.ViewportCenterX
             || lastViewPortCenterY != Game.Instance.ViewportCenterY || lastIconGroupingDistance != Game.Instance.GameSettings.IconGroupingDistance ||
             lastVisibility != Game.Instance.currentVisNonSim || iconGroupLeaderHasDiedRecently )
        {
            foreach ( List<IconGroup> iconGroupList in WorkingIconGroupLists.Values )
                iconGroupList.Clear();
            foreach ( IconGroup iconGroup in CurrentWorkingIconGroups )
                iconGroupPool.Release( iconGroup, iconGroup.FGObjectCollection.Count != 0);
            CurrentWorkingIconGroups.Clear();
            // Objects still point at the released groups, so the next UpdateIconGroups must clear
            // every WorkingIconGroup instead of trusting it.
            ignoreWorkingIconGroupsForThisCycle = true;
            idOfPlanetLastRendered = currentPlanetNumber;

            IconCombinationTotalRefreshes++;
        }



        // These are stored every cycle, so a change in view causes exactly one rebuild and not one
        // on every following cycle.
        zoomLevelAtLastCycle = Game.Instance.Zoom;
        lastIconGroupingDistance = Game.Instance.GameSettings.IconGroupingDistance;
        lastViewPortCenterX = Game.Instance.ViewportCenterX;
        lastViewPortCenterY = Game.Instance.ViewportCenterY;
        lastVisibility = Game.Instance.currentVisNonSim;
        // The flag only asks for a rebuild; once the check above has run, it has done its job for
        // this cycle.
        iconGroupLeaderHasDiedRecently = false;

        IncludeAllOnPlanetInGroupComputation = false;
        // Strict comparison: if the last inclusion was at second 10 with a threshold of 3, ships
        // that did not render are included again at second 14, not 13.
        if ( gameSecondOfLastInclusionOfAllOnPlanet + SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET < Game.Instance.GameSecond )
        {
            gameSecondOfLastInclusionOfAllOnPlanet = Game.Instance.GameSecond;
            IncludeAllOnPlanetInGroupComputation = true;
        }
    }


    /// <summary>
    /// Evaluate each icon that exists to be rendered on the far zoom mode, and place it into a group.
    /// </summary>
    /// <param name="fgObjects"></param>
    public static void UpdateIconGroups( List<ForegroundObject>[] fgObjects )
    {
        List<IconGroup> iconGroupList = null;
        foreach ( List<ForegroundObject> typedObjectsList in fgObjects )
        {
            for ( Int32 fgIndex = 0; fgIndex < typedObjectsList.Count; fgIndex++ )
            {
                ForegroundObject fgObject = typedObjectsList[fgIndex];
                // Removed or dead ships never join or create a group.
                if ( fgObject.ToBeRemoved || fgObject.Health == 0 ) continue;

                // if it didn't render last loop, and we're not currently in
                // the once-every-SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET* wait time where ALL missing ships also need to be included,
                // then continue on to the next one.
                if ( !fgObject.DidRender && !IncludeAllOnPlanetInGroupComputation )
                    continue;

                // If we want to recalculate which object is in a given icon group, do so and go to next item.
                if ( ignoreWorkingIconGroupsForThisCycle ) fgObject.WorkingIconGroup = null;    
                else if ( fgObject.WorkingIconGroup != null )
                {
                    IconGroup workingIconGroup = fgObject.WorkingIconGroup;

                    // Screen distance between this object and the group's first object
                    int distanceBetweenPointsAggregate = workingIconGroup.FirstFGObject != null ? Math.Abs( fgObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.X - fgObject.WorkingScreenCenter.X ) +
                                                         Math.Abs( fgObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.Y - fgObject.WorkingScreenCenter.Y ) : 0;

                    // The distance is Manhattan distance to the group's first object, not to the
                    // group center. For dx 12 and dy 5 it is 17. A group whose leader was cleared
                    // also releases this member, which then searches for a new group.
                    if ( workingIconGroup.FirstFGObject == null || distanceBetweenPointsAggregate >= Game.Instance.GameSettings.IconGroupingLeaveGroupThreshold )
                    {
                        // if it has moved far enough away, recalculate its group
                        fgObject.WorkingIconGroup.FGObjectCollection.Remove( fgObject );
                        fgObject.WorkingIconGroup = null;
                    }
                    else
                    {
                        if ( UseIconCombinationDebugMode ) IconsForWhichNoGroupRecalculationWasNecessary++;
                        // A member that stays keeps its group alive.
                        // GetSelectionCountsByAllegiance resets this count to zero, so a group
                        // that nobody joined this pass is removed there.
                        fgObject.WorkingIconGroup.NumberOfShipsRepresented++;
                        continue;
                    }
                }

                IconGroup foundGroup = null;

                if ( !fgObject.UnitData.Immutable.CannotBePlacedInIconGroup )
                {
                    // Groups are only searched among those drawn with the same far-zoom icon, and
                    // the icon depends on ActionStatus. Ships with different icons never merge,
                    // however close they are.
                    if ( WorkingIconGroupLists.ContainsKey( fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus ) ) )
                    {
                        iconGroupList = WorkingIconGroupLists[fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus )];

                        for ( int groupIndex = 0; groupIndex < iconGroupList.Count; groupIndex++ )
                        {
                                            IconGroup tmpGroup = iconGroupList[groupIndex];
                            // Skip groups whose leader was dropped. Their distance cannot be
                            // measured, and the cleanup pass removes them.
                            if ( tmpGroup.FirstFGObject == null ) continue;
                            int distanceBetweenPointsAggregate = Math.Abs( tmpGroup.FirstFGObject.WorkingScreenCenter.X - fgObject.WorkingScreenCenter.X ) +
                                                                 Math.Abs( tmpGroup.FirstFGObject.WorkingScreenCenter.Y - fgObject.WorkingScreenCenter.Y );
                            // The first matching group in list order wins, even if a later group
                            // is nearer.
                            if ( distanceBetweenPointsAggregate < Game.Instance.GameSettings.IconGroupingDistance )
                            {
                                foundGroup = tmpGroup;
                                break;
                            }
                        }
                    }
                }

                if ( foundGroup == null )
                {
                                    // The object that opens a group becomes its leader. The leader
                                    // decides the group's icon, allegiance, cloak handling and
                                    // selection radius.
                                    foundGroup = iconGroupPool.GetNextFreeItem();
                    foundGroup.FirstFGObject = fgObject;
                    CurrentWorkingIconGroups.Add( foundGroup );
                    // The per-icon list is created on first use and then kept across rebuilds, so
                    // it is only emptied and never removed.
                    if(!WorkingIconGroupLists.ContainsKey( fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus ) )) WorkingIconGroupLists[fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus )] = new List<IconGroup>();
                    WorkingIconGroupLists[fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus )].Add( foundGroup );
                }
                else
                {
                    if ( UseIconCombinationDebugMode ) SkippedIcons++;
                }
                foundGroup.FGObjectCollection.Add( fgObject );
                fgObject.WorkingIconGroup = foundGroup;
                foundGroup.NumberOfShipsRepresented++;
                
            }
        }
        // once we're done, reset this, which means the next rendering cycle will NOT delete all
        // existing icons groups, but instead updates the existing ones.
        ignoreWorkingIconGroupsForThisCycle = false;
    }

    /// <summary>
    /// Removes stale groups, recomputes each group's center, color and detectability,
    /// and counts the ships of groups inside the selection rectangle by allegiance.
    /// </summary>
    public static void GetSelectionCountsByAllegiance( Boolean selectionRectangleCheck )
    {
        for ( Int32 groupID = 0; groupID < CurrentWorkingIconGroups.Count; groupID++ )
        {
            IconGroup currentGroup = CurrentWorkingIconGroups[groupID];
            if ( currentGroup.NumberOfShipsRepresented == 0 || currentGroup.FirstFGObject == null || currentGroup.FirstFGObject.ToBeRemoved ||
                 currentGroup.FirstFGObject.Health == 0 || currentGroup.FGObjectCollection.Count == 0 ) // first group member no longer exists, this is a leftover! remove it!
            {
                // Removing during a forward loop: the index steps back so the next group is not
                // skipped.
                CurrentWorkingIconGroups.RemoveAt( groupID );
                groupID--;
                // A group without a leader has no icon key to look up, so every per-icon list is
                // searched instead.
                if ( currentGroup.FirstFGObject == null )
                {
                    foreach ( KeyValuePair<FarZoomIcon, List<IconGroup>> kvp in WorkingIconGroupLists )
                    {
                        if ( kvp.Value.Contains( currentGroup ) ) kvp.Value.Remove( currentGroup );
                    }
                }
                else
                {
                    WorkingIconGroupLists[currentGroup.FirstFGObject.UnitData.GetCurrentFarZoomIcon( currentGroup.FirstFGObject.ActionStatus )].Remove( currentGroup );
                }
                iconGroupPool.Release( currentGroup, currentGroup.FGObjectCollection.Count != 0 );
                continue;
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            currentGroup.NumberOfShipsRepresented = 0;
            Int32 workingScreenCoordinatesCenterXSum = 0;
            Int32 workingScreenCoordinatesCenterYSum = 0;
            Int32 workingGameCoordinatesCenterXSum = 0;
            Int32 workingGameCoordinatesCenterYSum = 0;
            currentGroup.NumberOfShipsRendered = 0;
            currentGroup.FGObjectWithLowestHealthPercent = null;
            BorderColorCounter.ResetCount();
            currentGroup.MajorityBorderColor = BorderColor.Transparent;
            currentGroup.IsDetectable = false;

            // Whether fully cloaked members are counted depends on the leader's team, not on each
            // member's team.
            bool iconsLeaderIsAttachedToMyTeam = currentGroup.FirstFGObject.GetIsOnPlayersTeam( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) );

            for ( Int32 fgObjectID = 0; fgObjectID < currentGroup.FGObjectCollection.Count; fgObjectID++ )
            {
                ForegroundObject fgObject = currentGroup.FGObjectCollection[fgObjectID];

                // Drop members that are no longer on the planet being viewed.
                if ( fgObject.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim && fgObject.ColdStoragePlanet != Game.Instance.LocalCurrentPlanetNonSim )
                {
                    currentGroup.FGObjectCollection.RemoveAt( fgObjectID );
                    if ( currentGroup.FirstFGObject == fgObject ) currentGroup.FirstFGObject = null;
                    if ( currentGroup.FGObjectWithLowestHealthPercent == fgObject ) currentGroup.FGObjectWithLowestHealthPercent = null;
                    fgObject.WorkingIconGroup = null;
                    fgObjectID--;
                    continue;
                }


                if ( !fgObject.DidRender )
                {
                    continue;
                }
                // A fully cloaked member of a group whose leader is not on the viewer's team adds
                // nothing to the center, color, health or rendered count.
                if ( iconsLeaderIsAttachedToMyTeam || fgObject.CloakingLevel != CloakingLevel.Full )
                    currentGroup.IsDetectable = true;
                else
                    continue;
                currentGroup.NumberOfShipsRendered++;
                workingScreenCoordinatesCenterXSum += fgObject.WorkingScreenCenter.X;
                workingScreenCoordinatesCenterYSum += fgObject.WorkingScreenCenter.Y;
                workingGameCoordinatesCenterXSum += fgObject.LocationCenter.X;
                workingGameCoordinatesCenterYSum += fgObject.LocationCenter.Y;


                // the icon's color is the most represented border color
                BorderColorCounter.IncrementCountForColor( fgObject.CalculateBorderColor() );

                // Track the member with the lowest health percent for the health bar.
                if ( fgObject.Health != 0 && ( currentGroup.FGObjectWithLowestHealthPercent == null || fgObject.HealthPercentAsInteger + 5 < currentGroup.FGObjectWithLowestHealthPercent.HealthPercentAsInteger ) )
                {
                    currentGroup.FGObjectWithLowestHealthPercent = fgObject;
                }
            }

            // The leader left this planet during the loop above. Color and center are skipped, and
            // the group is removed on the next pass because its leader is null.
            if ( currentGroup.FirstFGObject == null ) {
                continue;
            }

            currentGroup.MajorityBorderColor = BorderColorCounter.GetColorWithHighestCount();

            // This guard prevents division by zero. With nothing rendered, the previous centers
            // are kept. Integer division truncates, so screen X values 100 and 141 give a center
            // of 120.
            if ( currentGroup.NumberOfShipsRendered > 0 )
            {
                currentGroup.WorkingScreenCoordinatesCenter = ZenmevelPoint.Create( workingScreenCoordinatesCenterXSum / currentGroup.NumberOfShipsRendered, workingScreenCoordinatesCenterYSum / currentGroup.NumberOfShipsRendered );
                currentGroup.WorkingGameCoordinatesCenter = ZenmevelPoint.Create( workingGameCoordinatesCenterXSum / currentGroup.NumberOfShipsRendered, workingGameCoordinatesCenterYSum / currentGroup.NumberOfShipsRendered );
            }



            if ( selectionRectangleCheck )
            {

                // count the group if its center circle touches the selection rectangle
                if (Mat.RectIntersectsCircle(Game.Instance.SelectionRectangle, currentGroup.WorkingGameCoordinatesCenter, currentGroup.FirstFGObject.UnitData.Immutable.LoneUnitRadius))
                {
                        // The whole group is counted under the leader's allegiance, with
                        // NumberOfShipsRendered as the amount. These counters are only added to
                        // here and never reset here.
                        switch (currentGroup.FirstFGObject.ActionStatus)
                        {
                            // Minor factions are sorted by stance rather than by player number.
                            // Any other stance adds nothing.
                            case ActionStatus.MinorFaction:                                
                                switch (currentGroup.FirstFGObject.UnitData.Immutable.MinorFactionStance)
                                {
                                    case MinorFactionStance.EnemyToAll:
                                    case MinorFactionStance.AIAlly:
                                        Game.Instance.SelectionRectangleAllEnemy += currentGroup.NumberOfShipsRendered;
                                        if (currentGroup.FirstFGObject.UnitData.AttackPower > 0)
                                            Game.Instance.SelectionRectangleMilitaryEnemy += currentGroup.NumberOfShipsRendered;
                                        break;
                                    case MinorFactionStance.PlayerAlly:
                                    case MinorFactionStance.AllyToAll:
                                        Game.Instance.SelectionRectangleAllAllied += currentGroup.NumberOfShipsRendered;
                                        if (currentGroup.FirstFGObject.UnitData.AttackPower > 0)
                                            Game.Instance.SelectionRectangleMilitaryAllied += currentGroup.NumberOfShipsRendered;
                                        break;
                                }

                                break;
                            default:
                                // The viewer's own ships are checked before teammates, so they are
                                // never counted as allied too. Fully cloaked enemies are left out
                                // of every count.
                                if (currentGroup.FirstFGObject.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                                {
                                    Game.Instance.SelectionRectangleAllMy += currentGroup.NumberOfShipsRendered;
                                    if (currentGroup.FirstFGObject.UnitData.AttackPower > 0)
                                        Game.Instance.SelectionRectangleMilitaryMy += currentGroup.NumberOfShipsRendered;
                                }
                                else if (Player.AreSameTeam(currentGroup.FirstFGObject.UnitData.PlayerNumber , Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                                {
                                    Game.Instance.SelectionRectangleAllAllied += currentGroup.NumberOfShipsRendered;
                                    if (currentGroup.FirstFGObject.UnitData.AttackPower > 0)
                                        Game.Instance.SelectionRectangleMilitaryAllied += currentGroup.NumberOfShipsRendered;
                                }
                                else if (currentGroup.FirstFGObject.CloakingLevel != CloakingLevel.Full)
                                {
                                    Game.Instance.SelectionRectangleAllEnemy += currentGroup.NumberOfShipsRendered;
                                    if (currentGroup.FirstFGObject.UnitData.AttackPower > 0)
                                        Game.Instance.SelectionRectangleMilitaryEnemy += currentGroup.NumberOfShipsRendered;
                                }
                                break;
                        }
                    
                }
            }

            if ( currentGroup.IsDetectable )
            {
                var spriteHalfWidth = currentGroup.FirstFGObject.UnitData.Immutable.Animator.FarZoomImage.SpriteHalfWidth;
                // Hover is tested against the group's screen center using the leader's sprite
                // half-width as the radius. When several groups are hovered, the last group wins
                // objectWithCursorOver.
                currentGroup.FirstFGObject.CursorIsOver = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, currentGroup.WorkingScreenCoordinatesCenter, spriteHalfWidth ) <= spriteHalfWidth;
                if ( currentGroup.FirstFGObject.CursorIsOver ) Game.Instance.objectWithCursorOver = currentGroup.FirstFGObject;
            }
        }

    }


    /// <summary>
    /// Rendering the final far-zoom results.
    /// </summary>
    /// <param name="R"></param>
    public static void RenderIconGroups( UnityRenderer R )
    {
        Game.Instance.ApplyNoZoomTransform();

        for (Int32 groupID = 0; groupID < CurrentWorkingIconGroups.Count; groupID++)
        {
            IconGroup currentGroup = CurrentWorkingIconGroups[groupID];
            // Groups with nothing rendered or nothing detectable produce no underlay, icon or
            // health bar.
            if(currentGroup.NumberOfShipsRendered <= 0 || !currentGroup.IsDetectable)
            continue;
            
            if ( currentGroup.FirstFGObject == null || !currentGroup.FirstFGObject.DidRender || (currentGroup.FirstFGObject.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim && 
                                                                                                (currentGroup.FirstFGObject.ColdStoragePlanet != Game.Instance.LocalCurrentPlanetNonSim)) )
            {
                continue;
            }

            Boolean iconsLeaderIsAttachedToMyTeam = Player.AreSameTeam(currentGroup.FirstFGObject.UnitData.PlayerNumber , Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));

            CloakingLevel cloakingLevel = currentGroup.FirstFGObject.CloakingLevel;
            // The stealth and force-field underlays are drawn before the selection circle and the
            // icon on the same far-zoom underlay layer.
            if ( cloakingLevel != CloakingLevel.None && currentGroup.IsDetectable )
                currentGroup.FirstFGObject.UnitData.Immutable.FarZoomCircle.RenderStealth( R, currentGroup.WorkingScreenCoordinatesCenter, ColorMath.White, DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries );
            if ( currentGroup.FirstFGObject.ProtectingForceField != null && currentGroup.IsDetectable)
            {
                currentGroup.FirstFGObject.UnitData.Immutable.FarZoomCircle.RenderForce( R, currentGroup.WorkingScreenCoordinatesCenter, ColorMath.White,
                    DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries);

            }
            if ( currentGroup.FirstFGObject.IsSelectedNonSim && Game.Instance.IsHUDEnabled && currentGroup.FirstFGObject.UnitData.Immutable.FarZoomCircle != null )
            {
                // selection circle around the group
                currentGroup.FirstFGObject.UnitData.Immutable.FarZoomCircle.Render( R, currentGroup.WorkingScreenCoordinatesCenter, ColorMath.White, true, DrawFrom.CenterScreen, DrawLayer.FarZoomShipUnderlaysBySeries );
            }

            // A cloaked leader that is not on the viewer's team gets only its underlays and no
            // icon.
            if ( !( cloakingLevel == CloakingLevel.None || iconsLeaderIsAttachedToMyTeam ) ) continue;

            // The leader's icon is drawn at the group center with the majority border color.
            // Rotation applies only when the animator allows it, and the gray tint marks a
            // disabled buy queue.
            currentGroup.FirstFGObject.UnitData.GetCurrentFarZoomIcon( currentGroup.FirstFGObject.ActionStatus ).Render( R, currentGroup.WorkingScreenCoordinatesCenter.X, currentGroup.WorkingScreenCoordinatesCenter.Y,
                currentGroup.MajorityBorderColor, currentGroup.FirstFGObject.FadeInAmount,
                currentGroup.FirstFGObject.UnitData.Immutable.Animator.FarZoomImageRotates ? currentGroup.FirstFGObject.rotationDegreesNonSim - currentGroup.FirstFGObject.UnitData.Immutable.Animator.FarZoomImageRotationOffsetDegrees.ToFloatNonSim() : 0,
                currentGroup.FirstFGObject.IsBuyQueueEnabled ? ColorMath.White : ColorMath.A100Gray, DrawLayer.FarZoomShipIconsBySeries );

        }
    }

    /// <summary>
    /// Render the health bar of each visible icon group, using the member with the lowest health percent.
    /// </summary>
    /// <param name="R"></param>
    public static void RenderIconGroupHealthBars(UnityRenderer R)
    {
        // Health bars are drawn only under normal visibility.
        if ( Game.Instance.currentVisNonSim != FoWVisibilityType.Normal ) return;

        Game.Instance.ApplyNoZoomTransform();

        // first pass
        int healthRenderLoop;
        // Two passes with the argument true and then false, so every group's first-pass output is
        // drawn before any second-pass output.
        for ( healthRenderLoop = 0; healthRenderLoop < CurrentWorkingIconGroups.Count; healthRenderLoop++ )
        {
            IconGroup workingGroup = CurrentWorkingIconGroups[healthRenderLoop];
            if ( workingGroup.NumberOfShipsRendered <= 0 || !workingGroup.IsDetectable ) continue;
            if ( workingGroup.FGObjectWithLowestHealthPercent == null )
            { 
                continue;
            }
            
            // The lowest-health member may sit on another planet than the leader, so its own
            // planet is checked.
            if ( workingGroup.FGObjectWithLowestHealthPercent.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim ||
                 workingGroup.FGObjectWithLowestHealthPercent.ColdStoragePlanet == Game.Instance.LocalCurrentPlanetNonSim )
            {
                workingGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, true );
            }
        }


        // second pass
        Game.Instance.ApplyNoZoomTransform();

        for ( healthRenderLoop = 0; healthRenderLoop < CurrentWorkingIconGroups.Count; healthRenderLoop++ )
        {
            IconGroup workingGroup = CurrentWorkingIconGroups[healthRenderLoop];
            if ( workingGroup.NumberOfShipsRendered <= 0 || !workingGroup.IsDetectable ) continue;
            if ( workingGroup.FGObjectWithLowestHealthPercent == null )
            {
                continue;
            }
            if ( workingGroup.FGObjectWithLowestHealthPercent.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim ||
                 workingGroup.FGObjectWithLowestHealthPercent.ColdStoragePlanet == Game.Instance.LocalCurrentPlanetNonSim )
            {
                workingGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, false );
            }
        }

        // The stopwatch started in ResetIconGroupDataForNextCycle when debug mode is on, so the
        // timing covers reset, update, counting and rendering.
        if ( UseIconCombinationDebugMode )
        {
        // The counter climbs to 20 and is cleared on the next call, so the recent total spans up
        // to 21 cycles.
        if ( IconCombinationIterationsSinceRecentTotalLastCleared >= IconCombinationIterationsBetweenRecentTotalClears )
        {
            IconCombinationRecentTotalTimeConsumed = 0;
            IconCombinationIterationsSinceRecentTotalLastCleared = 0;
        } else IconCombinationIterationsSinceRecentTotalLastCleared++;
        IconCombinationLastTimeConsumed = IconCombinationStopwatch.ElapsedMilliseconds;
        IconCombinationTotalTimeConsumed += IconCombinationLastTimeConsumed;
        IconCombinationRecentTotalTimeConsumed += IconCombinationLastTimeConsumed;
        IconCombinationStopwatch.Stop();
        }
    }

        
    /// <summary>
    /// Removes the group led by the given object and returns it to the pool.
    /// </summary>
    /// <param name="fgObject"></param>
    public static void HandleRemovalOfGroupLeader( ForegroundObject fgObject )
    {
        // Expects the object to have a group and a list for its current far-zoom icon; the
        // dictionary indexer throws if no such list exists.
        if ( CurrentWorkingIconGroups.Contains( fgObject.WorkingIconGroup ) ) CurrentWorkingIconGroups.Remove( fgObject.WorkingIconGroup );
        if ( WorkingIconGroupLists[fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus )].Contains( fgObject.WorkingIconGroup ) ) WorkingIconGroupLists[fgObject.UnitData.GetCurrentFarZoomIcon( fgObject.ActionStatus )].Remove( fgObject.WorkingIconGroup );
        iconGroupPool.Release( fgObject.WorkingIconGroup, fgObject.WorkingIconGroup.FGObjectCollection.Count != 0 );
    }

    /// <summary>
    /// Only the member is taken out. The group, its leader and its pool slot are left unchanged.
    /// </summary>
    public static void HandleRemovalOfGroupNonLeader( ForegroundObject fgObject )
    {
        if (fgObject.WorkingIconGroup.FGObjectCollection.Contains(fgObject)) fgObject.WorkingIconGroup.FGObjectCollection.Remove( fgObject );
    }
}
