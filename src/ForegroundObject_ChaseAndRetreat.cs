/*
 * Drives a unit's combat movement and the resolution of each shot it fires. ChaseObjectToKill runs
 * at most once per game second. It either moves the unit away to hold a retreat or kiting distance
 * from ObjectToKill, or moves it toward the target until it is in range. It steers only through
 * SetDestination, ClearDestination and LockInChaseDestinationForAttackRun, and it caches the last
 * hit chance in LastChaseObjectToKillHitPercent. FireAtObject rejects unusable targets, then uses
 * GetCounterShooterIfAny to pick one of three outcomes: an intercepting counter-shooter, a force
 * field that absorbs the shot, or a direct hit whose damage comes from ComputeShotDamage. The
 * counter lookups scan finite counter modules and ask the firing unit's ComputeShotDamage how many
 * counter shots are needed, which FireAtObject then deducts from the module's InternalBuildPoints.
 */
using System;
using System.Linq;

using Zenmevel.Universal;

public partial class ForegroundObject
{
    /// <summary>
    /// HitPercentToUse is the caller's hit chance. A negative value makes the method compute its
    /// own. A positive value is recomputed only when the unit has tractor beams. Zero, or a
    /// positive value without tractor beams, is stored unchanged. The method returns nothing; its
    /// only effects are destination changes and LastChaseObjectToKillHitPercent.
    /// </summary>
    public void ChaseObjectToKill( int HitPercentToUse )
    {
        // Throttles the method to one pass per game second. A second call within the same second,
        // or a stamp already ahead of GameSecond, does nothing.
        if (LastChaseObjectToKillGameSecond >= Game.Instance.GameSecond)
            return;
        // The stamp is written before the target checks, so an early return below still uses up
        // this second's pass.
        LastChaseObjectToKillGameSecond = Game.Instance.GameSecond;

        //if we are not supposed to kill anything, you are done
        if (ObjectToKill == null || ObjectToKill.Health <= 0 || ObjectToKill.ToBeRemoved)
        {
            // Nothing to chase: there is no target, it is already at zero health, or it is marked
            // for removal.
            return;
        }
        if (OtherObjectToMoveTowards != null)
        {
            // An explicit move toward OtherObjectToMoveTowards takes precedence, so chasing is
            // skipped for this second.
            return;
        }

        // Units flagged not to pursue stay put under a non-AI player unless that player chose the
        // target and the unit is not free-roaming. Units owned by the AI, or with no player, skip
        // this gate.
        if (UnitData.Immutable.DoesNotMoveToPursueUnlessOrderGivenByPlayer)
            if (UnitData.Player != null && UnitData.Player.Type != PlayerType.AI && (!ObjectToKillSetByPlayer || IsFreeRoaming))
            {
                return;
            }

        bool ShouldAutoKite = GetEffectiveShouldAutoKite();
        // AI units do not kite targets the AI only treats as targets of opportunity while the
        // unit's status is Normal.
        if (ShouldAutoKite && UnitData.Player.Type == PlayerType.AI && ObjectToKill.UnitData.Immutable.AIIgnoresExceptAsTargetOfOpportunity && this.ActionStatus == ActionStatus.Normal)
            ShouldAutoKite = false;
        bool ShouldChase = ShouldChaseObjectToKill;
        if (!ShouldChase && !ShouldAutoKite)
        {
            return; 
        }

        // Outside kiting, the unit does not chase a target that pending shots already overkill.
        // With AttackPower2x 200, a target whose projected health is -250 is below -200, so the
        // method returns.
        if (!ShouldAutoKite && (UnitData.Immutable.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots) < -UnitData.AttackPower2x)
        {
            return;
        }

        //if we retreat, then that is mostly the same as a combat chase step, just with some different parameters (beyond just negating things)
        if (UnitData.Immutable.RetreatRange > 0 || ShouldAutoKite)
        {
            // RetreatRange wins when it is positive. Otherwise the unit kites at its attack range,
            // and the flag makes the jammer halving and the 500 shrink below apply.
            int MyRange = UnitData.Immutable.RetreatRange;
            bool MyRangeIsOurAttackRange = false;
            if (MyRange <= 0)
            {
                MyRange = UnitData.Immutable.AttackRange;
                MyRangeIsOurAttackRange = true;
            }
            
            // A target's radar dampening caps the standoff range unless this unit is immune. The
            // capped value is also treated like an attack range, so it is halved and shrunk as
            // well.
            if (ObjectToKill.UnitData.Immutable.RadarDampeningRange > 0 && !UnitData.Immutable.ImmuneToRadarDampening && MyRange > ObjectToKill.UnitData.Immutable.RadarDampeningRange)
            {
                MyRange = ObjectToKill.UnitData.Immutable.RadarDampeningRange;
                MyRangeIsOurAttackRange = true;
            }
            //still, we have not chased even though we theoretically could reach it
            //so now we need to determine if we are in range or not
            if (MyRangeIsOurAttackRange)
            {
                //jammers reduce attack ranges by 50%
                if ((CurrentRollup != null && CurrentRollup.EnemyRadarJammers.Count > 0) || (CurrentPlanet != null && CurrentPlanet.IsOffroad))
                {
                    // Integer halving, so 9001 becomes 4500. After this, 500 more is subtracted.
                    MyRange = MyRange / 2;
                }

                //we have to shrink a bit since we are checking the X/Y center, and need to give the unit that must move some leeway (otherwise it won't stop retreating when they should)
                MyRange = MyRange - 500;
            }

            //if our range is zero or negative, do not bother with retreating since we either refuse
            //or we can't move
            //also, if we are way too close it should not, either, especially
            //as many units seem to be stuck up near the (0,0) point
            int PointDistance = Mat.VeryBasicWrongRange(LocationCenter, Mat.ZeroPoint);
            // Retreats only when the shrunk range is still above 500 and the unit is within 59000
            // of the origin. An attack range of 1200 under a jammer becomes 600 - 500 = 100, so
            // there is no retreat.
            if (MyRange > 500 && PointDistance < 59000)
            {
                int Dist = Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter);
                // The buffer adds both units' radii to the range. With a range of 4000 and radii
                // of 300 and 200, the unit backs off whenever it is closer than 4500.
                int BufferDist = MyRange + UnitData.Immutable.LoneUnitRadius + ObjectToKill.UnitData.Immutable.LoneUnitRadius;

                if (Dist < BufferDist)
                {
                    ZenmevelPoint Destination;
                    // For near-coincident centers, the unit steps BufferDist outward from its own
                    // center. It uses sine and cosine of the angle from the target toward itself.
                    if(Dist < 10)
                    {
                        //the line code is so poor for very near values, resulting in apparently no movement, so use this fallback
                        FInt AngleRadians = Mat.AngleBetweenPointsRadians( ObjectToKill.LocationCenter, this.LocationCenter );
                        Destination = LocationCenter;
                        Destination.Y += (BufferDist * Mat.Sin( AngleRadians )).IntValue;
                        Destination.X += (BufferDist * Mat.Cos( AngleRadians )).IntValue;
                    }
                    else
                    {
                        // Otherwise the destination is taken from the line through the target
                        // center and the unit's center, at BufferDist.
                        Destination = Mat.GetPointOnLine(ObjectToKill.LocationCenter, LocationCenter, BufferDist);
                    }
                    // Lock-in happens at most once per attack run, guarded by
                    // IsDestinationLockedInForAttackRun. The lock-in call sets its own far
                    // destination first, and SetDestination on the next line then sets the retreat
                    // point.
                    if ( UnitData.Immutable.LocksInFirstChaseDestinationForAttackRun && !IsDestinationLockedInForAttackRun )
                        LockInChaseDestinationForAttackRun( Destination );

                    SetDestination(Destination, false, false);
                    // A retreat step replaces any chase for this second.
                    return;
                }
                else if( UnitData.Immutable.ShotIsSniper && ObjectToKill.UnitData.Immutable.RadarDampeningRange <= 0 )
                {
                    // A sniper already outside the buffer, against a target without dampening,
                    // stops moving so it can shoot from where it is.
                    ClearDestination( true );
                }
            }
        }

        //Note: if we were supposed to auto-retreat, but we just found ourselves in a situation where we don't have a clear route
        //to retreating, then we'll just continue on as if we didn't have to auto-retread. This is more user friendly I think than
        //standing still when they otherwise should attack. It would be mostly useless to have a hard lock like that, with how little
        //control the AI usually has and how much control the player ends up having.
        if (ShouldChase && (!UnitData.Immutable.ShotIsSniper || ObjectToKill.UnitData.Immutable.RadarDampeningRange > 0))
        {
            //compute the hit percent that would apply; this might also result in losing our target
            if (UnitData.Immutable.ExplosionRange <= 0)
            {
                // The hit chance is only computed for non-explosive shots. When ExplosionRange is
                // positive, LastChaseObjectToKillHitPercent keeps whatever an earlier pass stored.
                if (HitPercentToUse < 0 || (HitPercentToUse > 0 && UnitData.Immutable.NumberTractorBeams > 0))
                {
                    // A protecting force field decides the hit chance unless this unit shoots
                    // through force fields. In that case the target's own hit percent is used.
                    ForegroundObject ForceField = UnitData.Immutable.CanShootThroughForcefields ? null : ObjectToKill.ProtectingForceField;
                    if (ForceField != null)
                        LastChaseObjectToKillHitPercent = ForceField.GetForceFieldHitPercent(this);
                    else
                        LastChaseObjectToKillHitPercent = ObjectToKill.GetHitPercent(this, -1, false, true);
                }
                else
                    LastChaseObjectToKillHitPercent = HitPercentToUse;

                // A negative hit chance ends this pass with no movement, and the negative value
                // stays cached for the checks below on later passes.
                if (LastChaseObjectToKillHitPercent < 0)
                    return;
            }

            // AI closers drive to the target center while the edge-to-edge gap exceeds a quarter
            // of their attack range. A distance of 5000 with radii of 300 and 200 gives a gap of
            // 4500, which beats a quarter-range of 2000, so the unit moves.
            if (UnitData.Immutable.AIClosesOnTargets && UnitData.Player.Type == PlayerType.AI)
            {
                if (Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter) - (UnitData.Immutable.LoneUnitRadius + ObjectToKill.UnitData.Immutable.LoneUnitRadius) > UnitData.Immutable.AttackRangeQuarter)
                {
                    SetDestination(ObjectToKill.LocationCenter, false, false);
                    if ( UnitData.Immutable.LocksInFirstChaseDestinationForAttackRun && !IsDestinationLockedInForAttackRun )
                        LockInChaseDestinationForAttackRun( ObjectToKill.LocationCenter );
                    return;
                }
            }

            // A positive ClosesAttackDistanceTo takes this branch alone and skips the else-if
            // chain. Its check is center to center, without radii.
            if (UnitData.Immutable.ClosesAttackDistanceTo > 0)
            {
                if (Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter) > UnitData.Immutable.ClosesAttackDistanceTo)
                {
                    SetDestination(ObjectToKill.LocationCenter, false, false);
                    if ( UnitData.Immutable.LocksInFirstChaseDestinationForAttackRun && !IsDestinationLockedInForAttackRun )
                        LockInChaseDestinationForAttackRun( ObjectToKill.LocationCenter );
                }
            }
            else if (UnitData.Immutable.ExplosionRange > 0 && UnitData.Immutable.ExplosionsEqualsDeath)
            {
                // Units whose explosion kills them head straight for the target center whatever
                // their hit chance.
                SetDestination(ObjectToKill.LocationCenter, false, false);
                if ( UnitData.Immutable.LocksInFirstChaseDestinationForAttackRun && !IsDestinationLockedInForAttackRun )
                    LockInChaseDestinationForAttackRun( ObjectToKill.LocationCenter );
                return;
            }
            else if (LastChaseObjectToKillHitPercent < 90 || 
                (TractorBeamObjects != null && !ObjectToKill.UnitData.Immutable.IsImmuneToTractorBeams && ObjectToKill.HeldByTractorBeam == null && UnitData.Immutable.NumberTractorBeams > TractorBeamObjects.Count))
            {
                //first we need to determine in we are in range or not
                bool AttackRangeIsNegative = (UnitData.Immutable.AttackRange <= -1000);
                // The chase below runs when the cached hit chance is under 90, or when a free
                // tractor beam could grab an unheld, non-immune target. The distance is computed
                // once here, before any target swap.
                int DistanceToTarget = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToKill.LocationCenter, UnitData.Immutable.AttackRange);// cannot use attack power because that is AFTER attack range is considered, so that logic is nonsense! attack range could be 2x the ap in this scenario.
                // A target that teleports and is out of range is swapped for the first
                // non-teleporting entry in BestObjectsToKillWorking. The only units that skip the
                // swap are free-roaming units under a non-AI player whose status is Normal.
                if (ObjectToKill.UnitData.Immutable.UsesTeleportation && DistanceToTarget > UnitData.Immutable.AttackRange && ( !IsFreeRoaming ||  ( UnitData.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal ) ))
                {
                    //try to fix it
                    ForegroundObject ObjectWeWouldPrefer = null;
                    if (BestObjectsToKillWorking != null)
                    {
                        // List order decides the replacement, and the first non-teleporting entry
                        // wins.
                        for (int i = 0; i < BestObjectsToKillWorking.Count; i++)
                        {
                            if (BestObjectsToKillWorking[i].UnitData.Immutable.UsesTeleportation)
                                continue;
                            ObjectWeWouldPrefer = BestObjectsToKillWorking[i];
                            break;
                        }
                    }
                    // DistanceToTarget is not recomputed after this swap, so the range test below
                    // still uses the distance to the previous target.
                    if (ObjectWeWouldPrefer != null)
                        SetObjectToKill(ObjectWeWouldPrefer, false, "tpt", true);
                }
                // The unit chases when its attack range is -1000 or lower (the
                // AttackRangeIsNegative flag), or when the edge-to-edge gap exceeds 400. Otherwise
                // it is already close enough and holds position.
                if (ObjectToKill != null) //have to redo this since we might have modified it just above
                {
                    //second, if we are already in range we will not need to chase it
                    if (AttackRangeIsNegative || DistanceToTarget - (UnitData.Immutable.LoneUnitRadius + ObjectToKill.UnitData.Immutable.LoneUnitRadius) > 
                        400) //give it leeway
                    {
                        // Guard leash. A guard with no coordinating ship, on a planet whose
                        // command station is calm and whose AI type lacks tag-teamer logic, gets
                        // the flag set to true when the target is too far from the guarded object.
                        // When the flag is true, the chase is skipped.
                        bool FollowAnyway = false;
                        if (GuardingObject != null && CoordinatingShip == null && CurrentPlanet.OrbitalCommandStation != null && !CurrentPlanet.OrbitalCommandStation.GetIsAngry() && !UnitData.Player.AITypeData.GetsTagTeamerLogic)
                        {
                            int OurRange = CalculateEffectiveRangeICanFireOn(ObjectToKill);
                            // The leash is 13000 plus the range the guard can fire at this target.
                            // A range of 3000 lets it pursue targets up to 16000 from what it
                            // guards.
                            int TotalRange = 13000 + OurRange;
                            if (Mat.ApproxDistanceBetweenPointsFast(ObjectToKill.LocationCenter, GuardingObject.LocationCenter, TotalRange) > TotalRange)
                                FollowAnyway = true;
                        }

                        if (!FollowAnyway)
                        {
                            SetDestination(ObjectToKill.LocationCenter, false, false);
                            if ( UnitData.Immutable.LocksInFirstChaseDestinationForAttackRun && !IsDestinationLockedInForAttackRun )
                                LockInChaseDestinationForAttackRun( ObjectToKill.LocationCenter );
                        }
                    }
                }
            }
            else
            {
                // A hit chance of 90 or more with no tractor work means the unit is close enough.
                // Any pending destination is cleared and an AI refresh is flagged.
                if (!Mat.IsPointEmpty(DestinationPoint))
                {
                    ClearDestination(true);
                    IsAIRefreshNeededNonSim = true;
                }
            }
        }
    }

    /// <summary>
    /// Computes the range this unit can fire at Target. Negative ranges clamp to 0, jammers or
    /// offroad planets halve the range, and the target's radar dampening caps it. Unlike the
    /// retreat path, it has no 500 shrink. Example: 7000 halves to 3500, and a 3000 dampener caps
    /// that to 3000.
    /// </summary>
    private int CalculateEffectiveRangeICanFireOn(ForegroundObject Target)
    {
        int MyRange = UnitData.Immutable.AttackRange;
        if (MyRange < 0)
            MyRange = 0;

        //jammers reduce ranges by 50%
        if ((CurrentRollup != null && CurrentRollup.EnemyRadarJammers.Count > 0) || (CurrentPlanet != null && CurrentPlanet.IsOffroad))
        {
            MyRange = MyRange >> 1;
        }


        //radar dampener serves to hard cap all ranges
        if (Target.UnitData.Immutable.RadarDampeningRange > 0 && !UnitData.Immutable.ImmuneToRadarDampening && MyRange > Target.UnitData.Immutable.RadarDampeningRange)
            MyRange = Target.UnitData.Immutable.RadarDampeningRange;

        return MyRange;
    }
    /// <summary>
    /// Sets the destination to a point 100000 away from the unit's own center, in the direction of
    /// ChaseTargetCurrentPoint. The unit then keeps flying past the target instead of stopping on
    /// it. It also sets IsDestinationLockedInForAttackRun, which the callers check so the lock
    /// happens only once.
    /// </summary>
    private void LockInChaseDestinationForAttackRun( ZenmevelPoint ChaseTargetCurrentPoint )
    {
        ZenmevelPoint ChaseTargetOutmovedPoint = ChaseTargetCurrentPoint;
        FInt Range = (FInt)100000;
        // The angle runs from this unit toward the target, in degrees, to match
        // GetPointFromCircleCenter on the next line.
        FInt AngleDegrees = Mat.AngleBetweenPointsDegrees( LocationCenter, ChaseTargetCurrentPoint );
        ChaseTargetOutmovedPoint = Mat.GetPointFromCircleCenter(LocationCenter, Range, AngleDegrees);
        SetDestination( ChaseTargetOutmovedPoint, false, false ); //starts it moving
        IsDestinationLockedInForAttackRun = true;
    }

    /// <summary>
    /// Tries one shot at ObjectToFireAt. Returns -1 when there is no usable shot: null or shielded
    /// cloaked target, another planet, a self-damage risk, a countered railgun, or a negative hit
    /// chance. Returns 100 when the target is already dead or overkilled, and 0 when the shot is
    /// deliberately held back. Otherwise it returns the hit percent. ShotFiredButFiniteCounter
    /// becomes true whenever the counter-shooter branch fires.
    /// </summary>
    private int FireAtObject(ForegroundObject ObjectToFireAt, int OffsetAmount, FInt OffsetAngle, FInt EmissionDelayInPartOfASecond, bool IsPlayerChosenTarget, out bool ShotFiredButFiniteCounter)
    {
        // The out parameter is assigned first so every early return leaves it set.
        ShotFiredButFiniteCounter = false;
        if (ObjectToFireAt == null)
        {
            return -1;
        }
        else if (ObjectToFireAt.CloakingLevel == CloakingLevel.Full && (!UnitData.Immutable.InstaKillsCloakedShips || !ObjectToFireAt.UnitData.Immutable.CanBeCloakingInstaKilled))
        {
            // Fully cloaked targets can be fired at only by units that insta-kill cloaked ships,
            // and only when the target can be killed that way.
            return -1;
        }
        else if (ObjectToFireAt.Health <= 0 || ObjectToFireAt.ToBeRemoved || (!IntentionallyOverkilling && (UnitData.Immutable.ShotIsSniper ? ObjectToFireAt.HealthAfterSniperShots : ObjectToFireAt.HealthAfterNonSniperShots) < -UnitData.AttackPower2x))
        {
            // Reports 100 without firing. IntentionallyOverkilling bypasses the projected-health
            // test, but not the dead or removed checks.
            return 100;
        }
        else
        {
            // Self-damaging units that need manual targeting, or that advance AI progression when
            // they die, drop the target instead of firing a shot stronger than their remaining
            // health.
            if (UnitData.Immutable.IsSelfDamaging && (UnitData.Immutable.MustBeManuallyTargeted || UnitData.Immutable.PositiveAIProgressionOnDeath > 0))
            {
                if (UnitData.AttackPower > Health)
                {
                    SetObjectToKill(null, false, "sd", false);
                    return -1;
                }
            }

            //special case; units will not kill important constructions unless the player chose them as the target
            if( !IsPlayerChosenTarget && UnitData.Player.Type != PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction)
            {
                // These skips apply only to targets not chosen by the player, for non-AI units
                // whose status is not MinorFaction. Each one returns 0 and keeps the current
                // target.
                if (ObjectToFireAt.UnitData.Immutable.PlayersSkipAttackingIfLowPower && !ObjectToFireAt.IsBuyQueueEnabled)
                {
                    return 0;
                }
                else if ( ObjectToFireAt.UnitData.Immutable.PlayersSkipAttackingIfHasNotBeenAngered && ObjectToFireAt.LastAngeredGameSecond <= 0 )
                {
                    // A LastAngeredGameSecond of zero or less means the target has never been
                    // angered.
                    return 0;
                }
                else if (ObjectToFireAt.UnitData.Immutable.PlayersSkipAttackingIfHasNotBeenAngeredAndIsGuarding 
                    && ObjectToFireAt.LastAngeredGameSecond <= 0 
                    && ObjectToFireAt.GuardingObject != null 
                    && !ObjectToFireAt.GuardingObject.GetIsAngry())
                {
                    // The target is skipped only while what it guards is also calm, per
                    // GetIsAngry.
                    return 0;
                }
            }

            // Adds a random extra emission delay drawn with Next(100, 800). The draw happens
            // before the planet check, so a -1 return there has still advanced GameRandomSim.
            EmissionDelayInPartOfASecond += FInt.FromParts( 0, Game.Instance.GameRandomSim.Next( 100, 800 ) );

            int LastHitPercent = 0;
            // Targets on another planet cannot be fired at.
            if (ObjectToFireAt.CurrentPlanet != CurrentPlanet)
                return -1;

            ForegroundObject ForceField = null;
            ForegroundObject CounterShooter = null;
            ForegroundObject AltShooter = null;

            int CounterShooterIsFinite_ShotsNeeded;
            // The three references start null, and GetCounterShooterIfAny fills them. A
            // counter-shooter wins over a force field, and a redirect leaves only AltShooter set,
            // which falls through to the direct branch.
            GetCounterShooterIfAny(ObjectToFireAt, ref ForceField, ref CounterShooter, ref AltShooter, out CounterShooterIsFinite_ShotsNeeded);
            
            if (CounterShooter != null)
            {
                // A positive shots-needed count marks a finite counter module that spends stock
                // per interception. -1 marks an unlimited counter.
                bool IsFinite = CounterShooterIsFinite_ShotsNeeded > 0;

                if (UnitData.Immutable.ShotType == ForegroundObjectType.ShotRailgun)
                {
                    return -1; //fine, you can't counter it.  If you want to actually fire it then you'll have to turn your eyes away and fire blind
                }

                bool dodge;
                LastHitPercent = ObjectToFireAt.GetHitPercent(this, -1, true, false, out dodge);

                //don't fire if we are at <= 0 percent and we're not checking on dodge
                if (IsFinite && LastHitPercent <= 0 && !dodge) return 0; 

                if (LastHitPercent < 0) return -1;

                //we only end up here if we really are going to hit it
                LastHitPercent = IsFinite ? 0 : -1; //hard replace here, since what we are doing might be a counter-missile

                // The visible shot starts at this unit's center and heads for the target.
                // IsShotBeingCountered marks the finite case.
                OtherObject MyFakeShot = DatabaseContent.GetNewReusableObject(LocationCenter.X, LocationCenter.Y, CurrentPlanet, UnitData.Immutable.ShotType);
                MyFakeShot.MobileData.DestinationPoint = ObjectToFireAt.LocationCenter;
                MyFakeShot.MobileData.ShotData.IsShotBeingCountered = IsFinite;
                MyFakeShot.SetShotObjectToKill(ObjectToFireAt, null, !IsFinite, 0, 0, null);
                MyFakeShot.MobileData.ShotData.ShotFrom = MyFakeShot.LocationCenter;
                MyFakeShot.MobileData.ShotData.ShotBy = this;
                MyFakeShot.MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;

                // Finite counters reach as far as their counter radius plus this unit's attack
                // range. Unlimited ones use the counter-shooter's own attack range. With a radius
                // of 2000 and a range of 5000, the countering range is 7000, and with a radius of
                // 100 the shot's range becomes 5000 + 7000 + 100 = 12100.
                int RangeForCountering = IsFinite ? CounterShooter.UnitData.Immutable.CounterShooterRadius + UnitData.Immutable.AttackRange : CounterShooter.UnitData.Immutable.AttackRange;

                MyFakeShot.MobileData.ShotData.ShotAttackRange = UnitData.Immutable.AttackRange + RangeForCountering + UnitData.Immutable.LoneUnitRadius;

                //all 3 are previously set in SetShotObjectToKill, so we want to modify them after if we want to change them

                //We don't set this for successful counters because we need the projectile or whatever to come all the way
                //past the blocker, to hide the issue. So we want to force it to visually travel away from us (and the blocker)
                //and all direct lines between those points will have a point along the shot's line
                if (!IsFinite)
                {
                    MyFakeShot.MobileData.ShotData.ShotBlockedCenter = CounterShooter.LocationCenter;
                    MyFakeShot.MobileData.ShotData.ShotBlockedRadius = IsFinite ? 0 : CounterShooter.UnitData.Immutable.CounterShooterRadius;
                }


                // The counter shot starts at the counter-shooter and targets the shot object
                // itself, not a unit.
                OtherObject CounterKillShot = DatabaseContent.GetNewReusableObject(CounterShooter.LocationCenter.X, CounterShooter.LocationCenter.Y, CounterShooter.CurrentPlanet, CounterShooter.UnitData.Immutable.ShotType);
                
                // This destination, and the counter-shooter's rotation further down, use the
                // shot's position before the optional offset below moves it.
                CounterKillShot.MobileData.DestinationPoint = MyFakeShot.LocationCenter;
                CounterKillShot.SetShotObjectToKill( null, MyFakeShot, false, 0,0,null);
                CounterKillShot.MobileData.ShotData.ShotFrom = CounterShooter.LocationCenter;
                CounterKillShot.MobileData.ShotData.ShotBy = CounterShooter;
                CounterKillShot.MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;
                CounterKillShot.MobileData.ShotData.ShotAttackRange = RangeForCountering + CounterShooter.UnitData.Immutable.LoneUnitRadius;
                // Right after this, finite counters pay CounterShooterIsFinite_ShotsNeeded from
                // InternalBuildPoints, the same stock the lookup helpers checked.
                CounterKillShot.MobileData.ShotData.IsCounterShot = IsFinite;

                //now remove the counter-shooter's turn
                if( IsFinite )
                    CounterShooter.InternalBuildPoints -= CounterShooterIsFinite_ShotsNeeded;
                //see if that counter ship has a barrel, then rotate it to face the dang thing
                if( CounterShooter.UnitData.Immutable.RotatesToTarget )
                    CounterShooter.RotationRadiansSim = Mat.AngleBetweenPointsRadians( CounterShooter.LocationCenter, MyFakeShot.LocationCenter );
                //implement the optional changes
                if (OffsetAmount > 0)
                {
                    // OffsetAngle is in degrees and is converted to radians. OffsetAmount 100 at
                    // 90 degrees moves the shot about 100 in Y and about 0 in X, each truncated by
                    // IntValue.
                    ZenmevelPoint NewLocation = MyFakeShot.LocationCenter;
                    int OffsetXAmount = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                    int OffsetYAmount = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                    NewLocation.X += OffsetXAmount;
                    NewLocation.Y += OffsetYAmount;
                    MyFakeShot.LocationCenter = NewLocation;
                }
                // Sounds play only for the planet the local process is showing and never while
                // exporting the unit chart.
                if (CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart)
                {
                    string SoundToPlay = MyFakeShot.GetShotSoundNonSim();
                    // Shooters not on the local viewer's team play the "Enemy" variant of the
                    // sound.
                    if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), UnitData.PlayerNumber))
                        Game.Instance.PlaySound(SoundToPlay + "Enemy", SoundType.Weapon);
                    else
                        Game.Instance.PlaySound(SoundToPlay, SoundType.Weapon);

                    // The counter shot's sound variant depends on the counter-shooter's team, not
                    // this unit's.
                    SoundToPlay = CounterKillShot.GetShotSoundNonSim();
                    if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), CounterShooter.UnitData.PlayerNumber))
                        Game.Instance.PlaySound(SoundToPlay + "Enemy", SoundType.Weapon);
                    else
                        Game.Instance.PlaySound(SoundToPlay, SoundType.Weapon);
                }
                // An unlimited counter blocks every shot at this target, so the target is dropped.
                // A finite counter leaves the target in place.
                if (ObjectToKill == ObjectToFireAt && !IsFinite)
                    SetObjectToKill(null, false, "canh", true);
                // The attack still recharges even though the shot was intercepted.
                SetAttackRecharge(true, true, false);
                ShotFiredButFiniteCounter = true;
            }
            //note that we don't counter lazers that are going through a forcefield, since the idea is that you had
            //better friendly units in that are firing in the right direction; it is thus a deliberate square off against
            //the forcefield being in the way
            else if (ForceField != null)
            {
                // The force field's hit chance is returned as-is. A chance of zero or less fires
                // nothing and starts no recharge.
                int ChanceToProceed = ForceField.GetForceFieldHitPercent(this);
                LastHitPercent = ChanceToProceed;

                if (ChanceToProceed > 0)
                {
                    //retrieve and deal damage to the force field
                    int AttackPower = ForceField.GetAttackPowerAgainstThis(this);
                    // The shot flies at the force field center, carries the attack power against
                    // the field, and passes both the intended target and the field to
                    // SetShotObjectToKill.
                    OtherObject MyFakeShot = DatabaseContent.GetNewReusableObject(LocationCenter.X, LocationCenter.Y, CurrentPlanet, UnitData.Immutable.ShotType);

                    MyFakeShot.MobileData.DestinationPoint = ForceField.LocationCenter;
                    MyFakeShot.SetShotObjectToKill( ObjectToFireAt, null, false, AttackPower, 0, ForceField );
                    MyFakeShot.MobileData.ShotData.ShotFrom = MyFakeShot.LocationCenter;
                    MyFakeShot.MobileData.ShotData.ShotBy = this;
                    MyFakeShot.MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;
                    MyFakeShot.MobileData.ShotData.ShotAttackRange = UnitData.Immutable.AttackRange + UnitData.Immutable.LoneUnitRadius;
                    // Shots are stopped at a generated field's current radius. Other protectors
                    // block at the target's own radius around its center.
                    if (ForceField.UnitData.Immutable.CreatesForceField)
                    {
                        MyFakeShot.MobileData.ShotData.ShotBlockedRadius = ForceField.CurrentForceFieldRadius;
                        MyFakeShot.MobileData.ShotData.ShotBlockedCenter = ForceField.LocationCenter;
                    }
                    else
                    { 
                        MyFakeShot.MobileData.ShotData.ShotBlockedRadius = ObjectToFireAt.UnitData.Immutable.LoneUnitRadius;
                        MyFakeShot.MobileData.ShotData.ShotBlockedCenter = ObjectToFireAt.LocationCenter;
                    }
                    //implement the optional changes
                    if (OffsetAmount > 0)
                    {
                        ZenmevelPoint NewLocation = MyFakeShot.LocationCenter;
                        int OffsetXAmount = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                        int OffsetYAmount = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                        NewLocation.X += OffsetXAmount;
                        NewLocation.Y += OffsetYAmount;
                        MyFakeShot.LocationCenter = NewLocation;
                    }
                    
                    bool DoRecharge = true;
                    // Melee, beam and railgun shots, and every shot while exporting the chart,
                    // resolve at once through DoShotHit and are then removed instead of
                    // travelling.
                    if (UnitData.Immutable.ShotIsMelee || UnitData.Immutable.ShotIsBeamWeapon || UnitData.Immutable.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
                    {
                        MyFakeShot.DoShotHit(false);
                        Game.Instance.RemoveOtherObject(MyFakeShot);
                        // A per-frame beam with at least one frame's fraction of a second left
                        // does not start the recharge.
                        if (UnitData.Immutable.BeamWeaponUsesPerFrameLogic && BeamWeaponSecondsRemaining >= Game.Instance.Options.Performance.PercentOfSecondPerFrame)
                            DoRecharge = false;
                    }
                    if (CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart)
                    {
                        string SoundToPlay = MyFakeShot.GetShotSoundNonSim();
                        if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), UnitData.PlayerNumber))
                            Game.Instance.PlaySound(SoundToPlay + "Enemy", SoundType.Weapon);
                        else
                            Game.Instance.PlaySound(SoundToPlay, SoundType.Weapon);
                    }
                    if(DoRecharge)
                        SetAttackRecharge(true, true, false);
                }
            }
            else
            {
                // The direct branch is also taken when an attractor was found, because AltShooter
                // is then set and ComputeShotDamage redirects the target.
                LastHitPercent = ObjectToFireAt.GetHitPercent(this, -1, true, false);

                bool IsGoingToFire = LastHitPercent > 0;


                int ShotDamage = 0;
                int ShotEngineDamage = 0;
                bool IsInstaKilling = false;
                int numberOfCounterShotsNeededToStop = 0;
                // ObjectToFireAt is passed by ref, so it may become AltShooter. An insta-kill here
                // also drops this unit's target.
                if (IsGoingToFire)
                    ComputeShotDamage(ref ObjectToFireAt, AltShooter, ref ShotDamage, ref ShotEngineDamage, ref IsInstaKilling, ref numberOfCounterShotsNeededToStop, true, false);
                if ( LastHitPercent > 0 || IsGoingToFire )
                {
                    OtherObject MyFakeShot = DatabaseContent.GetNewReusableObject(LocationCenter.X, LocationCenter.Y, CurrentPlanet, UnitData.Immutable.ShotType);

                    // The destination uses ObjectToFireAt after any redirect, so the shot heads
                    // for the attractor.
                    MyFakeShot.MobileData.DestinationPoint = ObjectToFireAt.LocationCenter;
                    MyFakeShot.MobileData.ShotData.ShotBy = this;
                    MyFakeShot.MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;
                    MyFakeShot.SetShotObjectToKill(ObjectToFireAt, null, !IsGoingToFire, ShotDamage, ShotEngineDamage, null);
                    MyFakeShot.MobileData.ShotData.ShotFrom = MyFakeShot.LocationCenter;
                    MyFakeShot.MobileData.ShotData.ShotAttackRange = UnitData.Immutable.AttackRange + UnitData.Immutable.LoneUnitRadius;
                    MyFakeShot.MobileData.ShotData.IsInstaKilling = IsInstaKilling;
                    //implement the optional changes
                    if (OffsetAmount > 0)
                    {
                        ZenmevelPoint NewLocation = MyFakeShot.LocationCenter;
                        int OffsetXAmount = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                        int OffsetYAmount = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                        NewLocation.X += OffsetXAmount;
                        NewLocation.Y += OffsetYAmount;
                        MyFakeShot.LocationCenter = NewLocation;
                    }


                    bool DoRecharge = true;
                    // Same instant-resolution and beam rules as the force field branch.
                    if (UnitData.Immutable.ShotIsMelee || UnitData.Immutable.ShotIsBeamWeapon || UnitData.Immutable.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
                    {
                        MyFakeShot.DoShotHit(false);
                        Game.Instance.RemoveOtherObject(MyFakeShot);

                        if (UnitData.Immutable.BeamWeaponUsesPerFrameLogic && BeamWeaponSecondsRemaining >= Game.Instance.Options.Performance.PercentOfSecondPerFrame)
                            DoRecharge = false;
                    }
                    if (CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart)
                    {
                        string SoundToPlay = MyFakeShot.GetShotSoundNonSim();
                        if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), UnitData.PlayerNumber))
                            Game.Instance.PlaySound(SoundToPlay + "Enemy", SoundType.Weapon);
                        else
                            Game.Instance.PlaySound(SoundToPlay, SoundType.Weapon);
                    }

                    if (DoRecharge)
                    {
                        SetAttackRecharge(true, true, false);
                    }
                }
            }
            // This is 0 or less when no shot was created in the force field or direct branches.
            return LastHitPercent;
        }
    }

    /// <summary>
    /// True when the object was angered within the last 30 game seconds. At GameSecond 100, a value
    /// of 70 counts and 69 does not. An object never angered (0) also counts as angry while
    /// GameSecond is below 30.
    /// </summary>
    public bool GetIsAngry()
    {
        return this.LastAngeredGameSecond >= Game.Instance.GameSecond - 30;
    }

    /// <summary>
    /// Fills the ref outputs for a shot at ObjectToFireAt. Base damage comes from the original
    /// target's GetAttackPowerAgainstThis, before any redirect to AltShooter. Engine damage is
    /// capped at a floor, insta-kill may replace the damage, and with CareAboutCounterShots set it
    /// derives how many counter shots stop this shot.
    /// </summary>
    public void ComputeShotDamage(ref ForegroundObject ObjectToFireAt, ForegroundObject AltShooter,
        ref int ShotDamage, ref int ShotEngineDamage, ref bool IsInstaKilling, ref int numberOfCounterShotsNeededToStop, bool IsPrimaryFiring, bool CareAboutCounterShots)
    {
        ShotDamage = ObjectToFireAt.GetAttackPowerAgainstThis(this);
        ShotEngineDamage = UnitData.Immutable.EngineDamageStrength;
        // A living, unremoved attractor becomes the target for the rest of the calculation and for
        // the caller.
        if( AltShooter != null && AltShooter.Health > 0 && !AltShooter.ToBeRemoved )
            ObjectToFireAt = AltShooter;

        // Engine damage is limited so the target's projected engine health stays above the
        // shooter's percent floor. A zero floor skips this.
        if( ShotEngineDamage > 0 && UnitData.Immutable.EngineDamagePercentFloor != Mat.Zero )
        {
            FInt RemainingPercentAfterEngineShot = ObjectToFireAt.EngineHealthPercentageAfterShots - UnitData.Immutable.EngineDamagePercentFloor;

            if( RemainingPercentAfterEngineShot < 0 )
                ShotEngineDamage = 0;
            else
            {
                // Example: EngineHealth 1000, projected 0.5 and floor 0.3 leave 0.2 of headroom,
                // which is 200. Engine damage of 300 is then capped to 200, and a negative
                // headroom zeroes it.
                int NumberOfShotsAfterInts = ( (FInt)ObjectToFireAt.UnitData.EngineHealth * RemainingPercentAfterEngineShot ).ToInt();
                //this can be done because of the above math, if we would do the 0th shot that would underflow to zero, but just barely. 
                if ( NumberOfShotsAfterInts == 0 && RemainingPercentAfterEngineShot != Mat.Zero )
                {
                    // A small but nonzero headroom that truncates to 0 still allows one point of
                    // engine damage.
                    NumberOfShotsAfterInts = 1;
                }
                if ( ShotEngineDamage > NumberOfShotsAfterInts )
                    ShotEngineDamage = NumberOfShotsAfterInts;
            }
        }
             
        // Insta-kill needs positive damage and one of three matches: a low enough ship level, a
        // cloak-killable target, or a launched missile hit by a warhead killer.
        bool IsShouldActuallyComputeInstaKill = ShotDamage > 0 && 
            (
                ( UnitData.Immutable.InstaKillsLowerShips && ObjectToFireAt.UnitData.Immutable.InstaKillShipLevel <= UnitData.Immutable.ShipLevel )
                ||
                ( UnitData.Immutable.InstaKillsCloakedShips && ObjectToFireAt.UnitData.Immutable.CanBeCloakingInstaKilled )
                ||
                ( UnitData.Immutable.InstaKillsWarheads && ObjectToFireAt.UnitData.Immutable.ShipType == ShipType.Launched_Missile )
            );
        if ( IsShouldActuallyComputeInstaKill )
        {
            // Twice the current health guarantees the kill whatever the damage roll.
            ShotDamage = ObjectToFireAt.Health + ObjectToFireAt.Health;
            IsInstaKilling = true;
            // Only primary fire marks the target scrapped and drops it here. Calls that only
            // compute damage leave both alone. A warhead killed by a unit that does not
            // insta-kill warheads keeps its death effects.
            if ( IsPrimaryFiring )
            {
                if ( UnitData.Immutable.InstaKillsWarheads || ObjectToFireAt.UnitData.Immutable.ShipType != ShipType.Launched_Missile )
                    ObjectToFireAt.WasScrapped = ScrappedType.DeathEffectsDisabled;
                SetObjectToKill( null, false, "ghp", true );
            }
        }

        if ( CareAboutCounterShots )
        {
            // Insta-kills and shots under 1000 damage need one counter shot. Bigger shots need
            // damage / 500 using integer division, so 1000 needs 2 and 2600 needs 5. The result is
            // always at least 1.
            if (IsInstaKilling || ShotDamage < 1000 )
                numberOfCounterShotsNeededToStop = 1;
            else
                numberOfCounterShotsNeededToStop = ShotDamage / 500; //this does mean that you need to have a huge one, like in the 250s+ to counter a catapult
        }
			
    }
    /// <summary>
    /// Finds what stands between this unit's shot and ObjectToFireAt. The order is: type-specific
    /// counters (missile, dark matter, sniper), then finite counters for lasers, shells and energy,
    /// then a force field, then decoys and counter-all. Attractors found last are turned into
    /// AltShooter. It only assigns the refs and never clears them, so callers pass nulls. The
    /// shots-needed count stays -1 unless a finite module is chosen.
    /// </summary>
    public void GetCounterShooterIfAny(ForegroundObject ObjectToFireAt, ref ForegroundObject ForceField, ref ForegroundObject CounterShooter, ref ForegroundObject AltShooter, out int CounterShooterIsFinite_ShotsNeeded)
    {
        CounterShooterIsFinite_ShotsNeeded = -1;
				
        if (UnitData.Immutable.ShotCanBeCountered)
        {
            // The missile lookup prefers an unlimited counter-missile protector before any finite
            // module.
            if (UnitData.Immutable.ShotIsMissile)
            {
                CounterShooter = ObjectToFireAt.GetEffectiveCounterMissileShooterToActuallyDeflectShot(out CounterShooterIsFinite_ShotsNeeded, this);
            }
            else if (UnitData.Immutable.ShotIsDarkMatter)
                CounterShooter = ObjectToFireAt.ProtectingCounterDarkMatter;
            else if (UnitData.Immutable.ShotIsSniperBlockable)
                CounterShooter = ObjectToFireAt.ProtectingCounterSniper;
				
            // The finite laser, shell and energy lookups run only when no first-stage counter was
            // found.
            if (CounterShooter == null)
            {
                if (UnitData.Immutable.ShotIsLazer)
                    CounterShooter = ObjectToFireAt.GetEffectiveCounterLaserShooterToActuallyDeflectShot(out CounterShooterIsFinite_ShotsNeeded, this);
                else if (UnitData.Immutable.ShotIsShell)
                    CounterShooter = ObjectToFireAt.GetEffectiveCounterShellShooterToActuallyDeflectShot(out CounterShooterIsFinite_ShotsNeeded, this);
                else if (UnitData.Immutable.ShotIsInEnergyShotCategory )
                    CounterShooter = ObjectToFireAt.GetEffectiveCounterEnergyShotShooterToActuallyDeflectShot(out CounterShooterIsFinite_ShotsNeeded, this);
            }
        }
        
        // A force field is considered only when nothing counters the shot and this unit cannot
        // shoot through fields.
        if( CounterShooter == null && !UnitData.Immutable.CanShootThroughForcefields )
            ForceField = ObjectToFireAt.ProtectingForceField;
							
        // Decoys and counter-all protectors apply only when neither a counter nor a field was
        // found. The missile decoy is checked first, then the laser decoy, then counter-all.
        if (CounterShooter == null && ForceField == null && UnitData.Immutable.ShotCanBeCountered)
        {
            if (CounterShooter == null && UnitData.Immutable.ShotIsMissile)
                CounterShooter = ObjectToFireAt.ProtectingDecoyMissile;
            if (CounterShooter == null && UnitData.Immutable.ShotIsLazer)
                CounterShooter = ObjectToFireAt.ProtectingDecoyLaser;
            if (CounterShooter == null)
                CounterShooter = ObjectToFireAt.ProtectingCounterAll;
        }
        //this is primarily for the missile collector
        if (CounterShooter != null && (CounterShooter.UnitData.Immutable.AttractsAllIncomingMissiles || CounterShooter.UnitData.Immutable.AttractsAllIncomingLasers))
        {
            // Attractors do not intercept. Moving them to AltShooter sends FireAtObject into its
            // direct branch, where ComputeShotDamage retargets the shot at the attractor.
            AltShooter = CounterShooter;
            CounterShooter = null;
        }
        else if (CounterShooter != null
            && CounterShooter.UnitData.Immutable.AttractsAllIncomingShots )
        {
            // Catch-all attractors redirect only units that cannot shoot through force fields.
            if( !UnitData.Immutable.CanShootThroughForcefields )
            {
                AltShooter = CounterShooter;
                CounterShooter = null;
            }
            else
            {
                CounterShooter = null; //this stops you from accidentally counter-exploding projectors when you march on past, if you won't have to go through the forcefield. Too much otherwise
            }
        }
    }

    /// <summary>
    /// Returns the protector that would deflect a missile aimed at this object. An unlimited
    /// counter-missile protector comes first and reports -1. Otherwise it scans the modules of each
    /// ProtectingFiniteCounters carrier and returns the first armed module with enough
    /// InternalBuildPoints, along with the count of counter shots needed.
    /// </summary>
    private ForegroundObject GetEffectiveCounterMissileShooterToActuallyDeflectShot(out int CounterShooterIsFinite_ShotsNeeded, ForegroundObject ObjectFiring )
    {
        if( ProtectingCounterMissile != null )
        {
            CounterShooterIsFinite_ShotsNeeded = -1;
            return ProtectingCounterMissile;
        }

        if ( ProtectingFiniteCounters != null)
        {
            int MissilesNeededToCounterThis = -1;
            for ( int i = 0; i < ProtectingFiniteCounters.Count; i++ )
            {
                ForegroundObject FC = ProtectingFiniteCounters[i];
                if ( FC.Modules == null )
                    continue;
                for ( int j = 0; j < FC.Modules.Length; j++ )
                {
                    ForegroundObject FM = FC.Modules[j];
                    if ( FM == null )
                        continue;
                    if ( FM.UnitData.Immutable.MaxFiniteCounterMissiles <= 0 )
                        continue;
                    if ( FM.InternalBuildPoints <= 0 )
                        continue;
                    // The needed count is computed lazily, once per lookup, and only when an armed
                    // module is found. For example, 3000 damage needs 6, so a module holding 4 is
                    // skipped and one holding 6 is chosen.
                    if ( MissilesNeededToCounterThis == -1 )
                    {
                        ForegroundObject Dummy1 = this;
                        int Dummy2 = 0;
                        int Dummy3 = 0;
                        bool Dummy4 = false;
                        // Damage is computed against this protected object with no alt shooter.
                        // IsPrimaryFiring is false, so the firing unit's target is not dropped
                        // even on an insta-kill.
                        ObjectFiring.ComputeShotDamage( ref Dummy1, null, ref Dummy2, ref Dummy3, ref Dummy4, ref MissilesNeededToCounterThis, false, true ); //to get the numberOfCounterShotsNeededToStop
                    }
                    if ( FM.InternalBuildPoints < MissilesNeededToCounterThis )
                        continue;
                    CounterShooterIsFinite_ShotsNeeded = MissilesNeededToCounterThis;
                    return FM;
                }
                // Reset after each carrier without a usable module. The final assignment below
                // sets -1 again if nothing is found.
                CounterShooterIsFinite_ShotsNeeded = -1;
            }
        }
        CounterShooterIsFinite_ShotsNeeded = -1;
        return null;
    }
    /// <summary>
    /// Shell variant of the missile lookup, without an unlimited protector check or an empty-stock
    /// pre-check. Because the needed count is at least 1, the stock comparison also rejects empty
    /// modules.
    /// </summary>
    private ForegroundObject GetEffectiveCounterShellShooterToActuallyDeflectShot( out int CounterShooterIsFinite_ShotsNeeded, ForegroundObject ObjectFiring )
    {
        if( ProtectingFiniteCounters != null)
        {
            int ShellsNeededToCounterThis = -1;
            for ( int i = 0; i < ProtectingFiniteCounters.Count; i++ )
            {
                ForegroundObject FC = ProtectingFiniteCounters[i];
                if ( FC.Modules == null )
                    continue;
                for ( int j = 0; j < FC.Modules.Length; j++ )
                {
                    ForegroundObject FM = FC.Modules[j];
                    if ( FM == null )
                        continue;
                    if ( FM.UnitData.Immutable.MaxFiniteCounterShells <= 0 )
                        continue;
                    if ( ShellsNeededToCounterThis == -1 )
                    {
                        ForegroundObject Dummy1 = this;
                        int Dummy2 = 0;
                        int Dummy3 = 0;
                        bool Dummy4 = false;
                        ObjectFiring.ComputeShotDamage( ref Dummy1, null, ref Dummy2, ref Dummy3, ref Dummy4, ref ShellsNeededToCounterThis, false, true ); //to get the numberOfCounterShotsNeededToStop
                    }
                    // The module must hold at least as many points as the shots needed.
                    // FireAtObject deducts that many when the counter happens.
                    if ( FM.InternalBuildPoints < ShellsNeededToCounterThis )
                        continue;
                    CounterShooterIsFinite_ShotsNeeded = ShellsNeededToCounterThis;
                    return FM;
                }

                CounterShooterIsFinite_ShotsNeeded = -1;
            }
        }
        CounterShooterIsFinite_ShotsNeeded = -1;
        return null;
    }
    /// <summary>
    /// Laser variant, which checks MaxFiniteCounterLasers and otherwise follows the shell lookup
    /// step for step.
    /// </summary>
    private ForegroundObject GetEffectiveCounterLaserShooterToActuallyDeflectShot( out int CounterShooterIsFinite_ShotsNeeded, ForegroundObject ObjectFiring )
    {
        if ( ProtectingFiniteCounters != null)
        {
            int LasersNeededToCounterThis = -1;
            for ( int i = 0; i < ProtectingFiniteCounters.Count; i++ )
            {
                ForegroundObject FC = ProtectingFiniteCounters[i];
                if ( FC.Modules == null )
                    continue;
                for ( int j = 0; j < FC.Modules.Length; j++ )
                {
                    ForegroundObject FM = FC.Modules[j];
                    if ( FM == null )
                        continue;
                    if ( FM.UnitData.Immutable.MaxFiniteCounterLasers <= 0 )
                        continue;
                    if ( LasersNeededToCounterThis == -1 )
                    {
                        ForegroundObject Dummy1 = this;
                        int Dummy2 = 0;
                        int Dummy3 = 0;
                        bool Dummy4 = false;
                        ObjectFiring.ComputeShotDamage( ref Dummy1, null, ref Dummy2, ref Dummy3, ref Dummy4, ref LasersNeededToCounterThis, false, true ); //to get the numberOfCounterShotsNeededToStop
                    }
                    // The first module with enough stock wins, in carrier order and then module
                    // order.
                    if ( FM.InternalBuildPoints < LasersNeededToCounterThis )
                        continue;
                    CounterShooterIsFinite_ShotsNeeded = LasersNeededToCounterThis;
                    return FM;
                }
                CounterShooterIsFinite_ShotsNeeded = -1;
            }
        }
        CounterShooterIsFinite_ShotsNeeded = -1;
        return null;
    }
}
