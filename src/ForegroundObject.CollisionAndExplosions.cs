/*
 * Collision resolution, death and hit effects, and per-tick helper-target searches for a
 * foreground unit. RunCollisionDetection scans every unit list of the unit's planet for overlaps
 * and then rechecks a shortlist, stepping the test point in one random direction until it is
 * clear. It then either teleports the unit there or redirects it there, and it wakes
 * lower-priority allies it found blocking. The explosion and shield methods spawn pooled effect
 * objects and play sounds only for the locally viewed planet or player. TryFindOtherTargets asks
 * PerformanceThrottling for permits before each search and deducts the cost each search returns.
 */
using System.Collections.Generic;
using System.Linq;

public partial class ForegroundObject
{
    /// <summary>
    /// Returns false when the unit is skipped (never checked, already settled, carrying a
    /// transport, off-planet, fading out or heading into a wormhole) and true in every other case.
    /// The true cases include waypoint handling that leaves a destination and any run of the
    /// placement loop. The loop only ends at a clear spot, so a true from it means the unit was
    /// moved, redirected or marked settled there. The work done is added to
    /// PerformanceThrottling.ApproximateCostOfLastCollisionCheck.
    /// </summary>
    public bool RunCollisionDetection
        (
            bool IsForRedirection, 
            bool CollidesWithWormholes, 
            bool UseCollisionPriorities, 
            List<ForegroundObject> DoNotCollideWithThese
        )
    {
        // The cost counter is reset per call, so after the call it holds only this check's
        // estimated work: unit-list sizes, recheck-list sizes and 10 for each waypoint pass.
        PerformanceThrottling.ApproximateCostOfLastCollisionCheck = 0;
        // An empty center is replaced before it is used as the starting test point of the search
        // loop.
        if (Mat.IsPointEmpty(this.LocationCenter))
        {
            this.LocationCenter = Mat.DefaultNonEmptyPoint;
        }

        // Units flagged as never collision-checked are marked settled so later calls exit early at
        // the IsSettledAtLocation test.
        if (this.UnitData.Immutable.ShouldNeverBeConsideredForCollisionChecks)
        {
            this.IsSettledAtLocation = true;
            return false;
        }

        // Self-building units skip the settled, movement and fade exits and always go on to
        // placement, which is forced to teleport rather than redirect.
        if (!this.IsSelfBuilding)
        {
            if (this.IsSettledAtLocation)
            {
                return false;
            }

            // A moving unit with a destination only has its waypoints checked. If a destination
            // still remains, it keeps travelling and placement is deferred until it stops.
            if (this.EffectiveMoveSpeed > 0 && !Mat.IsPointEmpty(this.DestinationPoint))
            {
                // Add 10 to the approximate cost of the collision check, because we're going to go through
                // all of this object's waypoints to find if any are empty; if they are, we fix them before
                // they cause any trouble
                PerformanceThrottling.ApproximateCostOfLastCollisionCheck += 10;
                // CheckWaypoints may clear the destination, which is why the destination is tested
                // again right after it runs.
                CheckWaypoints();
                if (!Mat.IsPointEmpty(this.DestinationPoint))
                {
                    return true;
                }
            }
            else if ((this.ObjectToKill == null || (!this.IsAttackMoving && !this.ShouldChaseObjectToKill && !this.IsFreeRoaming)) && this.ObjectToAssist == null)
            {
                // Add 10 to the approximate cost of the collision check, because we're going to go through
                // all of this object's waypoints to find if any are empty; this is only done for objects
                // that have no destination currently
                PerformanceThrottling.ApproximateCostOfLastCollisionCheck += 10;
                if (CheckWaypoints())
                {
                    return true;
                }
            }

            // A unit carrying another object, or one on neither a current nor a cold-storage
            // planet, has no planet to search, so it returns here before planetToCheck would be
            // null.
            if (this.ObjectToTransport != null ||  (this.CurrentPlanet == null && this.ColdStoragePlanet == null))
            {
                return false;
            }

            if (this.FadeInAmount < 255 && this.IsFadingOut)
            {
                return false;
            }

            if (this.FadingOutToWormhole != null)
            {
                return false;
            }
        }
        else
        {
            // A self-building unit is always placed by setting its location directly, never by
            // giving it a new destination.
            IsForRedirection = false;
        }

        // Immobile units get wormhole checks forced on, with WormholeCommandPost excluded so a
        // wormhole post is never pushed off its own wormhole.
        if (this.UnitData.MoveSpeed == 0 &&
            this.UnitData.Immutable.Type != ForegroundObjectType.WormholeCommandPost)
        {
            //units that can't move are always treated as if they're going through a wormhole so that they don't get snagged inside of one
            //don't move a wormhole when it initializes though, or we are stuck in a loop
            CollidesWithWormholes = true;
        }

        // Units held by a tractor beam, units that cannot move or create force fields once fully
        // faded in, and units in cold storage are teleported instead of redirected.
        if (this.HeldByTractorBeam != null ||
            ((this.EffectiveMoveSpeed <= 0 || this.UnitData.Immutable.CreatesForceField) && this.FadeInAmount == 255) ||
            this.ColdStoragePlanet != null)
        {
            IsForRedirection = false;
        }

        ForegroundObject objectThatWouldHaveCollided = null;
        OtherObject wormholeThatWouldHaveCollided = null;

        // Counts the steps since shiftBy last grew; every fourth step it grows by this unit's
        // radius.
        int numberOfChecksSinceLastReduction = 0;
        int numberOfChecksThisCheck = 0;
        // shiftBy is extra distance added to each step beyond the blocker's radius plus 20. It is
        // doubled for AI players of difficulty 7 or more, and doubled again for those waiting at a
        // focal point, so crowded AI units spread out in fewer iterations.
        int shiftBy = this.UnitData.Immutable.CollisionShiftBy;

        // Units whose working point is at or beyond this radius on either axis are dropped before
        // any distance math.
        int collisionSearchRadius = this.UnitData.Immutable.LoneUnitRadiusTimes100;

        // Cold storage takes precedence, so a stored unit is placed against the stored units of
        // that planet rather than its current one.
        Planet planetToCheck = (this.ColdStoragePlanet != null ? this.ColdStoragePlanet : this.CurrentPlanet);
        if (this.UnitData.Player.Type == PlayerType.AI && this.UnitData.Player.AIDifficulty >= 7)
        {
            shiftBy += shiftBy;
            if (this.IsWaitingAtFocalPoint)
            {
                shiftBy += shiftBy;
            }
        }

        List<ForegroundObject>[] unitLists = planetToCheck.AllUnitLists;
        List<OtherObject> wormholesToCheck = planetToCheck.FgWormholes;
        int wormholeCollisionRadius = 0;
        // With wormhole checks on, the clearance is 120 plus this unit's radius; for example, a
        // radius of 40 gives 160.
        if (CollidesWithWormholes)
        {
            wormholeCollisionRadius = 120 + this.UnitData.Immutable.LoneUnitRadius;
        }
        int actualRadiusThatWasUsed = 0;

        // Both lists are kept outside this method and are emptied at the start and end, so no
        // entries carry over from a previous call.
        objectsToRecheck.Clear();
        objectsToMakeMove.Clear();

        // effectiveX/Y is the candidate spot being tested; it starts at the current center and is
        // moved by each step of the loop.
        int effectiveX = this.LocationCenter.X;
        int effectiveY = this.LocationCenter.Y;
        int loneUnitRadius     = this.UnitData.Immutable.LoneUnitRadius;
        // For a human player whose rollup has no human allies with vision, units of the other side
        // (player number 8 or more versus below 8) are ignored entirely.
        bool filteringByPlayer = this.UnitData.Player.Type != PlayerType.AI && this.CurrentRollup != null && !(this.CurrentRollup.HumanAlliedNonBlind.Count > 0);

        bool workingBecauseOfAlliance = false;
        int loops = 0;
        int dx;
        int dy;

        bool shiftDirectionChosen = false;
        FInt shiftDirectionY = Mat.Zero;
        FInt shiftDirectionX = Mat.Zero;

        int playerNumber = this.UnitData.PlayerNumber;
        // Sides are split by player number: 0 to 7 count as one side and 8 and up as the other,
        // and alliance below means being on the same side of that split.
        bool isHumanSide = playerNumber < 8;
        // When true, moving allies created earlier (lower FGObjectNumber) are tested at their
        // destination rather than their position, so this unit avoids spots they have already
        // claimed.
        bool waypointTakenIntoAccount = this.UnitData.Immutable.CollidesWithDestination && !this.UnitData.Immutable.BuiltViaDirectPlacement;

        // Each pass either finds the test point clear and breaks, or records the blocking unit or
        // wormhole and steps the point further out. There is no iteration cap; growth of shiftBy
        // lengthens the steps over time.
        while (true)
        {
            objectThatWouldHaveCollided = null;
            wormholeThatWouldHaveCollided = null;
            // The full scan runs whenever the shortlist is empty, which is always true on the
            // first pass. Later passes only recheck the shortlist it built.
            if (objectsToRecheck.Count == 0)
            {
                for (int listNumber = 0; listNumber < unitLists.Length; listNumber++)
                {
                    List<ForegroundObject> units = unitLists[listNumber];
                    int maxIndex = units.Count;
                    PerformanceThrottling.ApproximateCostOfLastCollisionCheck += maxIndex;
                    for (int unitIndex = 0; unitIndex < maxIndex; unitIndex++)
                    {
                        ForegroundObject fgUnit = units[unitIndex];

                        if (DoNotCollideWithThese != null && DoNotCollideWithThese.Contains(fgUnit))
                        {
                            continue;
                        }

                        // Working collision point, distance and skip flag are scratch fields
                        // written on each other unit here and read again by later recheck passes
                        // of this call.
                        int otherPlayerNumber = fgUnit.UnitData.PlayerNumber;
                        
                        // Checks for AI alliance
                        workingBecauseOfAlliance = isHumanSide == (otherPlayerNumber < 8);

                        // fg.DestinationPoint is a ZenmevelPoint, contains 2 ints
                        if (workingBecauseOfAlliance &&
                            waypointTakenIntoAccount &&
                            fgUnit.UnitData.Immutable.CollidesWithDestination &&
                            (fgUnit.EffectiveMoveSpeed > 0) &&
                            (fgUnit.DestinationPoint.X != 0 || fgUnit.DestinationPoint.Y != 0) &&
                            fgUnit.FGObjectNumber < this.FGObjectNumber
                           )
                        {
                            // A destination of (0,0) counts as no destination and falls through to
                            // the unit's current center.
                            fgUnit.WorkingCollisionPointX = fgUnit.DestinationPoint.X;
                            fgUnit.WorkingCollisionPointY = fgUnit.DestinationPoint.Y;
                        } else
                        {
                            fgUnit.WorkingCollisionPointX = fgUnit.locationCenter.X;
                            fgUnit.WorkingCollisionPointY = fgUnit.locationCenter.Y;
                        }

                        {
                            // Per-axis rejection against the search radius runs before the
                            // distance estimate, which is only computed for units inside the
                            // square.
                            dx = effectiveX - fgUnit.WorkingCollisionPointX;
                            if (dx < 0) dx = -dx;
                            if (dx > collisionSearchRadius) continue; // X doesn't collide; why bother doing Y?
                            
                            dy = effectiveY - fgUnit.WorkingCollisionPointY;
                            if (effectiveY < fgUnit.WorkingCollisionPointY) dy = -dy;
                            if (dy > collisionSearchRadius) continue; // Y doesn't collide
                            
                            // Integer estimate of the Euclidean distance, in 1/1024 units: big
                            // axis times 1007 plus small axis times 441, minus big times 40 unless
                            // big is at least 16 times small. Example: dx 30 and dy 40 give 40280
                            // plus 13230 minus 1600, which is 51910, and (51910 plus 512) shifted
                            // right by 10 is 51, against a true distance of 50.
                            long big;
                            if (dx < dy)
                            {
                                big = dy * 1007 + dx * 441;
                                if (dy < (dx << 4)) { big -= dy * 40; } //NOTE: that is a shift-by-4, so dx<<4 means "dx times 16."
                            }
                            else
                            {
                                big = dx * 1007 + dy * 441;
                                if (dx < (dy << 4)) { big -= dx * 40; } //NOTE: that is a shift-by-4, so dy<<4 means "dy times 16."
                            }

                            // Adding 512 before shifting by 10 rounds to the nearest whole unit
                            // instead of truncating.
                            fgUnit.WorkingDistance = (int)((big + 512) >> 10);
                            if (fgUnit.WorkingDistance < 0) fgUnit.WorkingDistance = -fgUnit.WorkingDistance;
                        }
                        
                        // Only units within the search radius reach the self, removal, health and
                        // player filters below.
                        if (fgUnit.WorkingDistance >= collisionSearchRadius) continue;

                        // Dead units still count as obstacles while they are self-building.
                        if (fgUnit == this || fgUnit.ToBeRemoved ||                                 // Check for self
                            (fgUnit.health <= 0 && !fgUnit.IsSelfBuilding))    continue;

                        if (filteringByPlayer && !workingBecauseOfAlliance) continue;

                        if (fgUnit.UnitData.Immutable.ShouldNeverBeConsideredForCollisionChecks) continue;

                        // Overlap threshold is the sum of both radii; for example, radii of 30 and
                        // 40 collide below a distance of 70.
                        fgUnit.WorkingDistanceComparator = fgUnit.UnitData.Immutable.LoneUnitRadius + loneUnitRadius;
                        
                        numberOfChecksThisCheck++;

                        // With priorities on, a mobile, unparalysed, fully built ally of lower
                        // priority is queued to be woken instead of blocking, and it is left out
                        // of the shortlist.
                        if (fgUnit.WorkingDistance < fgUnit.WorkingDistanceComparator)
                        {
                            // If UseCollisionPriorities is enabled and the collision belongs to a ally make it step;
                            if(UseCollisionPriorities && 
                                workingBecauseOfAlliance && 
                                fgUnit.UnitData.Immutable.CollisionPriority < this.UnitData.Immutable.CollisionPriority && 
                                fgUnit.IsBuyQueueEnabled && 
                                !fgUnit.IsSelfBuilding && 
                                fgUnit.ParalysisSeconds <= 0 &&
                                fgUnit.EffectiveMoveSpeed > 0
                            )
                            {
                                objectsToMakeMove.Add(fgUnit);
                                continue;
                            }
                            else {
                                // No break here, so when several units overlap, the last one
                                // scanned becomes the blocker, and its radius sets the step
                                // length.
                                objectThatWouldHaveCollided = fgUnit;
                                actualRadiusThatWasUsed = objectThatWouldHaveCollided.UnitData.Immutable.LoneUnitRadius;
                                fgUnit.WorkingToBeSkipped = false;
                            }
                        }
                        else
                        {
                            fgUnit.WorkingToBeSkipped = false;
                        }

                        // Near units that do not overlap are also kept on the shortlist, since
                        // they may block once the test point moves.
                        objectsToRecheck.Add(fgUnit);
                    }
                }

                // Thresholds are checked from the top, so more than 2000 checks gives 4x rather
                // than 3x. Any later full scan applies this scaling again to the already scaled
                // value.
                if (numberOfChecksThisCheck > 2000)
                {
                    shiftBy = shiftBy + shiftBy + shiftBy + shiftBy; //4x
                }
                else if (numberOfChecksThisCheck > 1000)
                {
                    shiftBy = shiftBy + shiftBy + shiftBy; //3x
                }
                else if (numberOfChecksThisCheck > 500)
                {
                    shiftBy = shiftBy + shiftBy; //2x
                }
            }
            else
            {
                // Recheck pass: only shortlisted units are tested against the moved point, and the
                // first overlap found stops the pass.
                int wd = 0;
                PerformanceThrottling.ApproximateCostOfLastCollisionCheck +=
                    objectsToRecheck.Count;
                for (int unitIndex = 0; unitIndex < objectsToRecheck.Count;unitIndex++)
                {
                    ForegroundObject fg = objectsToRecheck[unitIndex];
                    if (DoNotCollideWithThese != null && DoNotCollideWithThese.Contains(fg))
                    {
                        continue;
                    }
                    if (fg.WorkingToBeSkipped || fg == this) continue;
                    wd = Mat.ApproxDistanceBetweenPointsFast
                        (
                            ZenmevelPoint.Create(fg.WorkingCollisionPointX, fg.WorkingCollisionPointY),
                            ZenmevelPoint.Create(effectiveX, effectiveY),
                            collisionSearchRadius
                        );
                    numberOfChecksThisCheck++;
                    // Each shortlisted unit keeps its own comparator, the sum of both radii, from
                    // the full scan.
                    if (wd < fg.WorkingDistanceComparator)
                    {
                        fg.WorkingDistance = wd;
                        objectThatWouldHaveCollided = fg;
                        actualRadiusThatWasUsed = objectThatWouldHaveCollided.UnitData.Immutable.LoneUnitRadius;
                        break;
                    }
                    else if (wd > fg.WorkingDistance || wd >= collisionSearchRadius)
                    {
                        fg.WorkingToBeSkipped = true;
                    }
                    // The stored distance becomes the baseline for the moving-away test on the
                    // next pass.
                    fg.WorkingDistance = wd;

                }
            }

            // Detect collision with wormholes
            if (CollidesWithWormholes && objectThatWouldHaveCollided == null)
            {
                for (int whIndex = 0; whIndex < wormholesToCheck.Count; whIndex++)
                {
                    OtherObject oo = wormholesToCheck[whIndex];
                    numberOfChecksThisCheck++;
                    if (Mat.ApproxDistanceBetweenPointsFast
                        (
                            oo.LocationCenter,
                            ZenmevelPoint.Create(effectiveX, effectiveY),
                            wormholeCollisionRadius
                        ) < wormholeCollisionRadius)
                    {
                        wormholeThatWouldHaveCollided = oo;
                        actualRadiusThatWasUsed = 120; //this code always assumes the wormhole radius is 120
                        break;
                    }
                }
            }

            // No blocker remains, so the current test point is accepted.
            if (objectThatWouldHaveCollided == null && wormholeThatWouldHaveCollided == null)
            {
                // Queued lower-priority allies lose their settled flag, so their own collision
                // check will run and move them out of the way.
                for(int i = 0; i < objectsToMakeMove.Count; i++) {
                    ForegroundObject otherShip = objectsToMakeMove[i];
                    if(otherShip == this) continue;
                    otherShip.IsSettledAtLocation = false;
                }

                // (0,0) is treated as an empty point elsewhere in this method, so a final spot of
                // (0,0) is nudged to (1,1).
                if (effectiveX == 0 && effectiveY == 0)
                {
                    effectiveX = 1;
                    effectiveY = 1;
                }
                // Redirected units travel to the free spot through SetDestination; all others are
                // placed there at once and marked settled.
                if (effectiveX != this.LocationCenter.X || effectiveY != this.LocationCenter.Y)
                {
                    if (IsForRedirection && this.UnitData.MoveSpeed > 0)
                    {
                        this.SetDestination(ZenmevelPoint.Create(effectiveX, effectiveY), false, false);
                    }
                    else
                    {
                        this.LocationCenter = ZenmevelPoint.Create(effectiveX, effectiveY);
                        this.IsSettledAtLocation = true;
                    }
                }
                else
                {
                    this.IsSettledAtLocation = true;
                }
                break;
            }

            // A blocker was found, so the wake list from this pass is dropped. Allies queued in
            // the full scan are not on the shortlist, so they are woken only if a later full scan
            // queues them again.
            objectsToMakeMove.Clear();

            // The direction is drawn once from the simulation random source and then kept, so the
            // point moves along a straight ray away from the start.
            if(!shiftDirectionChosen) {
                FInt radians = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
                shiftDirectionY = Mat.Sin(radians);
                shiftDirectionX = Mat.Cos(radians);
                shiftDirectionChosen = true;
            }
            // Step length is the blocker's radius plus 20 plus shiftBy. For example, a blocker
            // radius of 30 and shiftBy of 10 with direction (1,0) move X by 60. A wormhole blocker
            // uses 120 as its radius.
            effectiveX += ((actualRadiusThatWasUsed + 20 + shiftBy)*shiftDirectionX).IntValue;
            effectiveY += ((actualRadiusThatWasUsed + 20 + shiftBy)*shiftDirectionY).IntValue;
            numberOfChecksSinceLastReduction++;
            loops++;
            // The counter must exceed 3, so shiftBy grows after every fourth step. With a radius
            // of 40 and shiftBy 10, steps past a radius-30 blocker grow from 60 to 100.
            if (numberOfChecksSinceLastReduction > 3)
            {
                numberOfChecksSinceLastReduction = 0;
                shiftBy += this.UnitData.Immutable.LoneUnitRadius;
            }
        }

        // The shared lists are emptied so the next call, by any unit, starts from empty.
        objectsToRecheck.Clear();
        objectsToMakeMove.Clear();
        return true;
    }



    /// <summary>
    /// Death effects: a sound chosen by owner and location, then a burst of pooled explosion
    /// objects. The burst is only spawned on the locally viewed planet, outside galaxy view, for a
    /// unit that rendered.
    /// </summary>
    public void ExplodeNonSim()
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
        {
            //we don't show any of this when we're working on unit-relative charts
            return;
        }
        if (this.UnitData.Immutable.MakesExplosionSoundOnDeath)
        {
            // Local player's own normal-status units get ShipExplode when on the viewed planet and
            // ShipExplodeAnotherSystem anywhere else. Other players' units get ShipExplodeEnemy
            // only when hostile and on the viewed planet, so allied deaths there are silent.
            if (this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                this.ActionStatus == ActionStatus.Normal)
            {
                if (this.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim)
                {
                    Game.Instance.PlaySound("ShipExplode", SoundType.Explosion);
                }
                else
                {
                    Game.Instance.PlaySound("ShipExplodeAnotherSystem", SoundType.Explosion);
                }
            }
            else if (this.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim &&
                     !Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
            {
                Game.Instance.PlaySound("ShipExplodeEnemy", SoundType.Explosion);
            }
        }

        // Sound plays even from other planets, but visuals return here when the unit is not
        // visible.
        if (this.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim ||
            Game.Instance.ShowGalaxyView ||
            !this.DidRender)
        {
            return;
        }
        int superStartX = this.LocationCenter.X;
        int superStartY = this.LocationCenter.Y;
        int diameter = this.UnitData.Immutable.LoneUnitRadius;

        // Counts are chosen by radius and then divided by 8 with a minimum of 2. Radius below 60
        // gives 2 explosions at scale 1, 60 to 499 gives 10 at scale 1.8, and 500 or more gives 18
        // at scale 2.0.
        int howMany = 20;
        float drawScale = 1;
        if (diameter >= 500)
        {
            howMany = 150;
            drawScale = 2.0f;
        }
        else if (diameter >= 60)
        {
            howMany = 80;
            drawScale = 1.8f;
        }


        // The scatter spread is twice the radius, so explosions can land outside the unit's
        // outline.
        diameter *= 2;

        howMany /= 8;

        if (howMany < 2)
        {
            howMany = 2;
        }
        FInt radians;
        int shiftX, shiftY;
        // Each explosion takes a random angle, and the X and Y offsets use separate random
        // magnitudes below the spread, so the scatter is not a uniform disc.
        for (int i = 0; i < howMany; i++)
        {
            radians = Mat.DegreesToRadiansF(Configuration.NonSimRandom.Next(0, 360));
            shiftX = (Configuration.NonSimRandom.Next(0, diameter) * Mat.Cos(radians)).IntValue;
            shiftY = (Configuration.NonSimRandom.Next(0, diameter) * Mat.Sin(radians)).IntValue;

            AddExplosionNonSim(superStartX + shiftX, superStartY + shiftY, drawScale);
        }
    }
    /// <summary>
    /// Overload that spawns a random self-explosion effect at scale 1.0.
    /// </summary>
    private void AddExplosionNonSim(int X, int Y)
    {
        this.AddExplosionNonSim(X, Y, 1.0f);
    }
    /// <summary>
    /// Picks a random entry of the unit's SelfExplosionTypes and spawns it as a pooled object with
    /// the given scale and a random rotation. Every value comes from the non-sim random source.
    /// </summary>
    private void AddExplosionNonSim(int X, int Y, float DrawScale)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
        {
            return;
        }

        OtherObject oo = DatabaseContent.GetNewReusableObject
            (
                X,
                Y,
                this.CurrentPlanet,
                this.UnitData.Immutable.SelfExplosionTypes[Configuration.NonSimRandom.Next(0, this.UnitData.Immutable.SelfExplosionTypes.Length)]
            );
        oo.MobileData.DrawScale = DrawScale;
        oo.RotationRadians = Mat.DegreesToRadiansF(Configuration.NonSimRandom.Next(0, 360));

    }
    /// <summary>
    /// Spawns one explosion of a given type at the unit's center on the given planet, sized to a
    /// given radius. Unlike the non-sim effects, its rotation draws from GameRandomSim.
    /// </summary>
    public void AddSpecialCentralExplosionSim(Planet PlanetToAdd, ForegroundObjectType ExplosionType, int ExplosionRadius)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
        {
            return;
        }
        OtherObject oo = DatabaseContent.GetNewReusableObject
            (
                this.LocationCenter.X,
                this.LocationCenter.Y,
                PlanetToAdd,
                ExplosionType
            );
        // Scale is the wanted radius over the effect type's own radius; for example, a radius of
        // 300 on a type of radius 100 gives 3.0.
        oo.MobileData.DrawScale = (float)ExplosionRadius / (float)oo.TypeData.Radius;
        oo.RotationRadians = Mat.DegreesToRadiansF(Game.Instance.GameRandomSim.Next(0, 360));
        // Sound is limited to the locally viewed planet and uses the effect's shot sound, with an
        // Enemy suffix when the unit is not on the local player's team.
        if (PlanetToAdd == Game.Instance.LocalCurrentPlanetNonSim)
        {
            if (this.UnitData.Immutable.MakesExplosionSoundOnDeath)
            {
                string sound = oo.GetShotSoundNonSim();
                if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), this.UnitData.PlayerNumber))
                {
                    Game.Instance.PlaySound(sound + "Enemy", SoundType.Weapon);
                }
                else
                {
                    Game.Instance.PlaySound(sound, SoundType.Weapon);
                }
            }
        }


    }
    /// <summary>
    /// Shows a small hit explosion near the unit's center, offset by at most a quarter of its
    /// radius on each axis; a radius of 80 gives offsets of 0 to 19.
    /// </summary>
    public void DisplayShotImpact()
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
        {
            return;
        }
        int diameter = this.UnitData.Immutable.LoneUnitRadius / 4;
        FInt radians = Mat.DegreesToRadiansF(Configuration.NonSimRandom.Next(0, 360));
        int shiftX = (Configuration.NonSimRandom.Next(0, diameter) * Mat.Cos(radians)).IntValue;
        int shiftY = (Configuration.NonSimRandom.Next(0, diameter) * Mat.Sin(radians)).IntValue;
        OtherObject oo = DatabaseContent.GetNewReusableObject
            (
                this.LocationCenter.X + shiftX,
                this.LocationCenter.Y + shiftY,
                this.CurrentPlanet,
                ForegroundObjectType.ExplosionSmall
            );
        oo.RotationRadians = Mat.DegreesToRadiansF(Configuration.NonSimRandom.Next(0, 360));
        // Records the game second at which one of the local player's non-minor-faction units was
        // hit, on that unit's planet.
        if (this.CurrentPlanet != null &&
            this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
            this.ActionStatus != ActionStatus.MinorFaction)
        {
            this.CurrentPlanet.LocalPlayerLastFiredOnNonSim = Game.Instance.GameSecond;
        }
    }

    
    /// <summary>
    /// Spawns the unit's shield effect at the given impact point, only on the locally viewed planet
    /// and only when a UI exists, and records the hit time just like DisplayShotImpact.
    /// </summary>
    public void ShieldBlockNonSim
        (
            ZenmevelPoint CenterPoint
        )
    {
        if (this.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim ||
            Game.IsUILess)
        {
            return;
        }

        OtherObject oo = DatabaseContent.GetNewReusableObject
            (
                CenterPoint.X,
                CenterPoint.Y,
                this.CurrentPlanet,
                this.UnitData.Immutable.ShieldType
            );

        if (this.CurrentPlanet != null &&
            this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
            this.ActionStatus != ActionStatus.MinorFaction)
        {
            this.CurrentPlanet.LocalPlayerLastFiredOnNonSim = Game.Instance.GameSecond;
        }
    }


    /// <summary>
    /// Runs per-unit helper searches, each gated by a throttle permit and charged the cost its
    /// search returns. Only one search in the first chain runs: assist, multi-repair, rebuild,
    /// cleanup or swallow. The later blocks run independently.
    /// </summary>
    public void TryFindOtherTargets()
    {
        // AI engineers on a planet held by a non-allied player first try to retreat, at a cost of
        // 1 permit. A successful retreat ends this method before any other search.
        if (this.UnitData.Player.Type == PlayerType.AI && 
            this.UnitData.Immutable.ShipType == ShipType.Engineer && 
            this.CurrentPlanet != null && !Player.AreSameTeam(this.UnitData.PlayerNumber, this.CurrentPlanet.ControllingPlayer))
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryAIEngineerRetreat))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryAIEngineerRetreat, 1);
                if (CheckForAIEngineerRetreat()) return;
            }
        }

        // Limited searches apply to free-roaming units in normal status when the player's galaxy
        // setting for them is on.
        bool doLimitedSearch = this.IsFreeRoaming && this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.FRDLimitedTo80000;

        // The assist search runs only without player-set destinations and with no queued commands,
        // unless the unit type is flagged to check anyway. Units that repair all nearby go to the
        // multi-repair branch instead.
        if (this.UnitData.Immutable.EngineeringRange > 0 && 
            !this.IsDestinationSetByPlayer && 
            (this.CurrentCommands == null || this.CurrentCommands.Count == 0 || this.UnitData.Immutable.IsChampionOrNebulaUnitThatShouldCheckTryAssistEvenWithOrders) &&
            !this.UnitData.Immutable.RepairsAllNearby)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindAssistTarget))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindAssistTarget, TryFindAssistTarget(doLimitedSearch));
            }
        }
        else if (this.UnitData.Immutable.RepairsAllNearby)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindMultiRepairTargets(doLimitedSearch));
            }
        }
        else if (this.UnitData.Immutable.RebuildsShips &&
            !this.IsDestinationSetByPlayer &&
            (this.CurrentCommands == null || this.CurrentCommands.Count == 0))
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindRebuildTarget(doLimitedSearch));
            }
        }
        else if (this.UnitData.Immutable.CleansUpRemains &&
            !this.IsDestinationSetByPlayer &&
            (this.CurrentCommands == null || this.CurrentCommands.Count == 0))
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindCleanupTarget(doLimitedSearch));
            }
        }
        else if (this.UnitData.Immutable.SwallowsEnemyShips)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindTargetToSwallow());
            }
        }


        if (this.UnitData.Immutable.AIHidesAtNearestCommandPost &&
            this.UnitData.Player.Type == PlayerType.AI &&
            this.CurrentPlanet != null)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindPlaceToHideAICivilianShip());
            }
        }
        if (this.UnitData.Immutable.TachyonBeamRange > 0)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindTachyonTargets))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindTachyonTargets, TryFindTachyonTargets());
            }
        }


        if (this.UnitData.Immutable.CloakingBoostRange > 0)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, this.TryFindCloakingBoostTargets(null));
            }
            // Every unit in CloakingBoostObjects gets its boost time refreshed, even when the
            // throttle denied a new search this time, in which case the list is the one left from
            // an earlier search.
            ForegroundObject boostedObject;
            if (this.CloakingBoostObjects != null)
            {
                for(int i = 0; i < this.CloakingBoostObjects.Count; i++) 
                {
                    boostedObject = this.CloakingBoostObjects[i];
                    boostedObject.LastCloakingBoostedGameSecond = Game.Instance.GameSecond;
                    if (boostedObject.UnitData.Immutable.HasCloaking)
                    {
                        //reset cloaking none states, to fix a visual glitch with
                        //cloak flickering in and out
                        boostedObject.CloakingNoneSeconds = 0;
                    }
                }
            }

        }
        if (this.UnitData.Immutable.ExoShieldShipType != ShipType.None)
        {
            // ExoShield runs its search unthrottled and only while it is guarding an object, which
            // is passed as the search argument.
            if (this.GuardingObject != null)
            {
                //We always use TryFindCloakingBoostTargets for this purpose.  It is actually of course not doing any cloaking boost work: it is just looking for nearby
                //units that have higher level AI, so that ExoShield can use that to decide what ships to boost
                TryFindCloakingBoostTargets(this.GuardingObject);
                ForegroundObject boostedObject;
                if (this.CloakingBoostObjects != null)
                {
                    for (int i = 0; i < this.CloakingBoostObjects.Count; i++)
                    {
                        boostedObject = this.CloakingBoostObjects[i];
                        boostedObject.LastCloakingBoostedGameSecond = Game.Instance.GameSecond;
                        if (boostedObject.UnitData.Immutable.HasCloaking)
                        {
                            //reset cloaking none states, to fix a visual glitch with
                            //cloak flickering in and out
                            boostedObject.CloakingNoneSeconds = 0;
                        }
                    }
                }
            }
        }

        if (this.UnitData.Immutable.MunitionsBoostRange > 0)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindMunitionsBoostTargets());
            }
        }

        if (this.UnitData.Immutable.ShieldBoostRange > 0)
        {
            if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther))
            {
                PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.TryFindOther, TryFindArmorBoostTargets());
            }
        }

        ShipType ourShipType = this.UnitData.Immutable.ShipType;
        // Command-station logic for non-AI players needs a finished station that has existed more
        // than 2 game seconds, sits on a planet with a rollup, and last ran more than 1 second
        // ago. It runs only when the planet has supply.
        if ((ourShipType == ShipType.Command_Station || this.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout) && 
            (!this.IsSelfBuilding &&
            this.ExistedSinceGameSecond < Game.Instance.GameSecond - 2 &&
            this.CurrentRollup != null &&
            this.UnitData.Player.Type != PlayerType.AI &&
            this.CurrentPlanet != null &&
            this.LastCommandStationLogicSecond < Game.Instance.GameSecond - 1)
            )
        {
            if(this.CurrentRollup.PlanetHasSupply) {
                if (PerformanceThrottling.GetThrottlePermits(this.UnitData.PlayerNumber, ActionThrottlingCategory.DoCommandStationLogic))
                {
                    // The first argument is always true for a command station. For the foldout
                    // builder it is true only when auto-building on ally planets is not prevented
                    // by the galaxy settings.
                    PerformanceThrottling.DeductFromThrottle(this.UnitData.PlayerNumber, ActionThrottlingCategory.DoCommandStationLogic, DoCommandStationLogic
                        (
                                ourShipType == ShipType.Command_Station || !this.UnitData.Player.GalaxySettings.PreventGalaxyAutoBuildOnAllyPlanets,
                                true
                        )
                    );
                }
            }
        }

    }
    /// <summary>
    /// Picks an auto-build count: a non-negative local value wins when enabled, then a non-negative
    /// global value, otherwise 0. For example, global 5 enabled with local -1 enabled gives 5, and
    /// with both disabled gives 0.
    /// </summary>
    private int ComputeAutoBuildCount(int globalNum, bool useGlobal, int localNum, bool useLocal)
    {
        if (useLocal && localNum >= 0) return localNum;
        if (useGlobal && globalNum >= 0) return globalNum;
        return 0;
    }
}
