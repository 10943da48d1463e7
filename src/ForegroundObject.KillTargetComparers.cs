/*
 * Ranks two candidate targets for the calling unit. Each method returns -1 when s1 is the better
 * one to attack, 1 when s2 is, and 0 when no rule separates them, so a list sorted ascending with
 * one of them puts the best target first. Each of the three comparers walks a fixed ladder of
 * tests and returns at the first test that separates the pair, so earlier tests always outrank
 * later ones. Target figures come from the Working* values and UnitData on s1 and s2, and these
 * are only read here, so whatever fills them has to run before sorting. Attacker figures come from
 * this object's own UnitData, preferred types, coordinator target and
 * useAggressiveFocusFiringAlgorithm. The engine and paralysis variants keep the same opening
 * ladder and add their own tests after the reflection check.
 */
using System;

public partial class ForegroundObject
{
    /// <summary>
    /// Default ladder. Hard filters come first: low priority, the preference list, counter-all
    /// protection, decoys and forcefields. Then come this attacker's preferences, then the
    /// focus-fire and grav turret flags, and finally the fleet-mode tie-breakers. Each test is
    /// written as a mirrored pair, so swapping s1 and s2 flips the sign of the result.
    /// </summary>
    public int CompareTargetsForBestToKill_Normal(ForegroundObject s1, ForegroundObject s2)
    {
        // Targets flagged IsGeneralLowPriorityTarget sort after ones that are not. When both or
        // neither carry the flag, this test passes on to the next.
        if (s1.UnitData.Immutable.IsGeneralLowPriorityTarget)
        {
            if (!s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return 1;
            }
        }
        else
        {
            if (s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return -1;
            }
        }

        // A set WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList pulls a target ahead.
        // Because it is checked after the low-priority test, a low-priority target carrying this
        // flag still sorts behind any normal target.
        if (s1.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
        {
            if (!s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return -1;
            }
        }
        else
        {
            if (s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return 1;
            }
        }


        // Melee attackers prefer the target that more units already have on it. This is the
        // reverse of the margin test near the end. For example, TargetedBy 4 against 2 puts the 4
        // first, and equal counts fall through.
        if (UnitData.Immutable.ShotIsMelee)
        {
            if (s1.TargetedBy > s2.TargetedBy)
            {
                return -1;
            }
            else if (s2.TargetedBy > s1.TargetedBy)
            {
                return 1;
            }
        }

        // A target with no ProtectingCounterAll comes first. Only when both targets are protected,
        // or both are unprotected, does the comparison enter the else block, which holds every
        // remaining rule.
        if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
        {
            return -1;
        }
        else if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
        {
            return 1;
        }
        else
        {
            // Decoy protection is only checked for the matching weapon. Missile shooters rank
            // targets without a ProtectingDecoyMissile first, and laser shooters do the same for
            // ProtectingDecoyLaser. A unit with both shot flags applies both tests, missile first.
            if (UnitData.Immutable.ShotIsMissile)
            {
                if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null)
                {
                    return 1;
                }
            }

            if (UnitData.Immutable.ShotIsLazer)
            {
                if (s1.ProtectingDecoyLaser == null && s2.ProtectingDecoyLaser != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyLaser == null && s1.ProtectingDecoyLaser != null)
                {
                    return 1;
                }
            }

            // Unshielded targets come first for attackers that cannot shoot through forcefields,
            // but only under a further condition. The two targets must share the same Type, or the
            // shielded target's field must be neither the target itself nor a field whose
            // ParentShip is the target. So an unshielded ship against a different-type ship
            // covered only by its own field gets no decision here.
            if (!UnitData.Immutable.CanShootThroughForcefields)
            {
                if (s1.ProtectingForceField == null && s2.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                    (s2.ProtectingForceField != s2 && s2.ProtectingForceField.ParentShip != s2)))
                {
                    return -1;
                }
                if (s2.ProtectingForceField == null && s1.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                     (s1.ProtectingForceField != s1 && s1.ProtectingForceField.ParentShip != s1)))
                {
                    return 1;
                }
            }

            // A PreferredTargetType of None turns this test off. Otherwise a target whose Type
            // matches sorts ahead of one that does not, and two matches or two misses fall
            // through.
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                if (s1.UnitData.Immutable.Type == PreferredTargetType && s2.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.Type == PreferredTargetType && s1.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return 1;
                }
            }

            // Matching is by the ShipType of PreferredTargetUnitType.Immutable, not by object
            // identity, so any unit sharing that ship type qualifies.
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s2.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s1.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return 1;
                }
            }

            // This test only runs when the attacker is not immune to reflection and at least one
            // target reflects. In that case the reflecting target is the one placed first.
            if ((s1.UnitData.Immutable.ReflectsIncomingAttacks || s2.UnitData.Immutable.ReflectsIncomingAttacks) &&
                !(UnitData.Immutable.IsImmuneToShotReflection))
            {
                if (s1.UnitData.Immutable.ReflectsIncomingAttacks && !s2.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ReflectsIncomingAttacks && !s1.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return 1;
                }
            }

            // Under aggressive focus fire, a target with a positive WorkingShotsToKill wins only
            // if it needs more than one Mat.One step fewer shots than the other. In Mat.One steps,
            // 2 against 3.5 gives 2 + 1 < 3.5, so s1 comes first; 2 against 3 gives 3 < 3, so
            // there is no decision. A count of zero or less never wins this test.
            if (useAggressiveFocusFiringAlgorithm)
            {
                if (s1.WorkingShotsToKill.RawValue > 0 && s1.WorkingShotsToKill.RawValue + Mat.One.RawValue < s2.WorkingShotsToKill.RawValue)
                {
                    return -1;
                }
                if (s2.WorkingShotsToKill.RawValue > 0 && s2.WorkingShotsToKill.RawValue + Mat.One.RawValue < s1.WorkingShotsToKill.RawValue)
                {
                    return 1;
                }
            }

            // The grav turret flag outranks all the armor and fleet-mode tie-breakers, which sit
            // inside its else branch and run only when both targets share the flag's value.
            if (s1.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow && !s2.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow)
            {
                return -1;
            }
            else if (s2.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow && !s1.WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow)
            {
                return 1;
            }
            else
            {
                // If this attacker deals armor damage, the target with less armor left
                // (ArmorRating minus ArmorDamage) comes first. For example, a rating of 100 with
                // 30 damage leaves 70, which beats a rating of 90 with no damage.
                if (UnitData.Immutable.ArmorDamageStrength > 0)
                {
                    if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                    {
                        return -1;
                    }
                    if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                    {
                        return 1;
                    }
                }

                // this section is generic for free roaming fleets
                if (IsFreeRoaming)
                {
                    // A non-teleporting attacker pushes back targets that both use teleportation
                    // and have a WorkingRange above 40000. If both targets or neither meet both
                    // conditions, this test passes on.
                    if (!(UnitData.Immutable.UsesTeleportation))
                    {
                        if (!(s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000) && s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000)
                        {
                            return -1;
                        }
                        if (!(s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000) && s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000)
                        {
                            return 1;
                        }
                    }

                    // Each side's WorkingQuadRange is compared against the other side's
                    // WorkingRange. s1 wins when its WorkingQuadRange is below s2's WorkingRange,
                    // and the mirrored check then tests s2 the same way.
                    if (s1.WorkingQuadRange < s2.WorkingRange)
                    {
                        return -1;
                    }
                    if (s2.WorkingQuadRange < s1.WorkingRange)
                    {
                        return 1;
                    }

                    // A target is pulled ahead only when its WorkingDamage exceeds the other
                    // target's WorkingDamage10X, not merely the other target's WorkingDamage.
                    if (s1.WorkingDamage > s2.WorkingDamage10X)
                    {
                        return -1;
                    }
                    if (s2.WorkingDamage > s1.WorkingDamage10X)
                    {
                        return 1;
                    }

                    // The target already chosen by the parent or coordinator ship comes first. The
                    // s1 != s2 guard keeps an object compared with itself at 0 instead of -1.
                    if (s1 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                    {
                        return -1;
                    }
                    if (s2 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                    {
                        return 1;
                    }

                    // Without aggressive focus fire, the target with fewer attackers wins, but
                    // only by a margin above 5. TargetedBy 2 against 8 gives 7 < 8, so s1 comes
                    // first; 3 against 8 gives 8 < 8, so there is no decision.
                    if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                    {
                        return -1;
                    }
                    if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                    {
                        return 1;
                    }

                    // Moving targets (MoveSpeed above zero) come ahead of ones with zero or
                    // negative speed.
                    if (s1.UnitData.MoveSpeed > 0 && s2.UnitData.MoveSpeed <= 0)
                    {
                        return -1;
                    }
                    if (s2.UnitData.MoveSpeed > 0 && s1.UnitData.MoveSpeed <= 0)
                    {
                        return 1;
                    }

                    // The nearer target wins if it is nearer by more than 500 of WorkingRange.
                    // 1000 against 1600 gives 1500 < 1600, so s1 comes first; 1000 against 1500
                    // falls through.
                    if (s1.WorkingRange + 500 < s2.WorkingRange)
                    {
                        return -1;
                    }
                    if (s2.WorkingRange + 500 < s1.WorkingRange)
                    {
                        return 1;
                    }
                }

                // this section is generic for stationary fleets
                else
                {
                    // Stationary fleets rank by damage first, using the same
                    // WorkingDamage-against-WorkingDamage10X test as free roaming.
                    if (s1.WorkingDamage > s2.WorkingDamage10X)
                    {
                        return -1;
                    }
                    if (s2.WorkingDamage > s1.WorkingDamage10X)
                    {
                        return 1;
                    }

                    // For beam weapons the farther target wins if it is farther by more than 500,
                    // the reverse of the nearer-first rule used by free-roaming fleets.
                    if (UnitData.Immutable.ShotIsBeamWeapon)
                    {
                        if (s1.WorkingRange > s2.WorkingRange + 500)
                        {
                            return -1;
                        }
                        if (s2.WorkingRange > s1.WorkingRange + 500)
                        {
                            return 1;
                        }
                    }

                    // A WorkingHitPercent more than 50 above the other's wins. 80 against 20 puts
                    // s1 first; 60 against 20 falls through, since 60 > 70 fails.
                    if (s1.WorkingHitPercent > s2.WorkingHitPercent + 50)
                    {
                        return -1;
                    }
                    if (s2.WorkingHitPercent > s1.WorkingHitPercent + 50)
                    {
                        return 1;
                    }

                    // Unlike the free-roaming version, this check tests the coordinator target for
                    // null first, so a pair with no coordinator target moves straight on.
                    if (WorkingTargetOfParentOrCoordinatorShip != null && s1 != s2)
                    {
                        if (s1 == WorkingTargetOfParentOrCoordinatorShip)
                        {
                            return -1;
                        }
                        if (s2 == WorkingTargetOfParentOrCoordinatorShip)
                        {
                            return 1;
                        }
                    }
                }

                // The remaining-armor rule from before the fleet-mode block is applied again here,
                // after the fleet-mode tie-breakers.
                if (UnitData.Immutable.ArmorDamageStrength > 0)
                {
                    if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                    {
                        return -1;
                    }
                    if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                    {
                        return 1;
                    }
                }

                // this section is generic for stationary and free roaming fleets
                {
                    // This block is shared by both fleet modes, so stationary attackers reach the
                    // TargetedBy margin test only here.
                    if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                    {
                        return -1;
                    }
                    else if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                    {
                        return 1;
                    }
                    else
                    {
                        // Unless this attacker ignores power state, a target with its buy queue
                        // enabled comes ahead of one without. Every other path returns 0: both
                        // enabled, both disabled, or an attacker that does not care.
                        if (!UnitData.Immutable.DoesNotCareWhetherAPotentialTargetIsLowPower)
                        {
                            if (s1.IsBuyQueueEnabled == true)
                            {
                                if (!s2.isBuyQueueEnabled)
                                {
                                    return -1;
                                }
                            }
                            else
                            {
                                if (s2.isBuyQueueEnabled)
                                {
                                    return 1;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            return 0;
                        }
                        return 0;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Follows the same ladder as CompareTargetsForBestToKill_Normal up to the reflection test.
    /// After that it ranks by engine state before any focus-fire or fleet-mode rule, and it has no
    /// grav turret test.
    /// </summary>
    public int CompareTargetsForBestToKill_PrioritizesEngineDamage(ForegroundObject s1, ForegroundObject s2)
    {
        // Low-priority targets go last, exactly as in the default ladder.
        if (s1.UnitData.Immutable.IsGeneralLowPriorityTarget)
        {
            if (!s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return 1;
            }
        }
        else
        {
            if (s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return -1;
            }
        }

        // A target on the preference list is pulled forward, but only after the low-priority
        // split.
        if (s1.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
        {
            if (!s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return -1;
            }
        }
        else
        {
            if (s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return 1;
            }
        }


        // Melee attackers favor the target with more units already on it.
        if (UnitData.Immutable.ShotIsMelee)
        {
            if (s1.TargetedBy > s2.TargetedBy)
            {
                return -1;
            }
            else if (s2.TargetedBy > s1.TargetedBy)
            {
                return 1;
            }
        }

        // Targets without counter-all protection come first. Everything after this point lives in
        // the else branch and is reached only when both targets match on that protection.
        if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
        {
            return -1;
        }
        else if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
        {
            return 1;
        }
        else
        {
            // The missile decoy test applies only to missile shots, and the laser decoy test that
            // follows applies only to laser shots.
            if (UnitData.Immutable.ShotIsMissile)
            {
                if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null)
                {
                    return 1;
                }
            }

            if (UnitData.Immutable.ShotIsLazer)
            {
                if (s1.ProtectingDecoyLaser == null && s2.ProtectingDecoyLaser != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyLaser == null && s1.ProtectingDecoyLaser != null)
                {
                    return 1;
                }
            }

            // The forcefield rule is the same as in the default comparer: an unshielded target
            // wins only if the types match or the other target's field is not its own.
            if (!UnitData.Immutable.CanShootThroughForcefields)
            {
                if (s1.ProtectingForceField == null && s2.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                    (s2.ProtectingForceField != s2 && s2.ProtectingForceField.ParentShip != s2)))
                {
                    return -1;
                }
                if (s2.ProtectingForceField == null && s1.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                     (s1.ProtectingForceField != s1 && s1.ProtectingForceField.ParentShip != s1)))
                {
                    return 1;
                }
            }

            // A PreferredTargetType of None turns off the type preference.
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                if (s1.UnitData.Immutable.Type == PreferredTargetType && s2.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.Type == PreferredTargetType && s1.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return 1;
                }
            }

            // Ship-type preference compares ShipType values, so any unit of the preferred ship
            // type qualifies.
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s2.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s1.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return 1;
                }
            }

            // Reflecting targets come first, but only for attackers that are not immune to
            // reflection.
            if ((s1.UnitData.Immutable.ReflectsIncomingAttacks || s2.UnitData.Immutable.ReflectsIncomingAttacks) &&
                !(UnitData.Immutable.IsImmuneToShotReflection))
            {
                if (s1.UnitData.Immutable.ReflectsIncomingAttacks && !s2.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ReflectsIncomingAttacks && !s1.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return 1;
                }
            }

            // A target whose EngineHealth is below INFINITE_ENGINE_HEALTH comes ahead of one at or
            // above it. Two finite engines, or two infinite ones, fall through to the percentage
            // tests.
            if (s1.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s2.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
            {
                return -1;
            }
            else if (s2.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s1.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
            {
                return 1;
            }

            // EngineHealthPercentageAfterShots is compared against this attacker's
            // EngineDamagePercentFloor, and a target still above the floor beats one at or below
            // it. When both are on the same side of the floor, the lower percentage wins by any
            // raw difference; for example, raw 40 against 60 with a floor of 20 puts the 40 first.
            if (s1.EngineHealthPercentageAfterShots.RawValue > UnitData.Immutable.EngineDamagePercentFloor.RawValue && s2.EngineHealthPercentageAfterShots.RawValue <= UnitData.Immutable.EngineDamagePercentFloor.RawValue)
            {
                return -1;
            }
            else if (s2.EngineHealthPercentageAfterShots.RawValue > UnitData.Immutable.EngineDamagePercentFloor.RawValue && s1.EngineHealthPercentageAfterShots.RawValue <= UnitData.Immutable.EngineDamagePercentFloor.RawValue)
            {
                return 1;
            }
            else if (s1.EngineHealthPercentageAfterShots.RawValue < s2.EngineHealthPercentageAfterShots.RawValue)
            {
                return -1;
            }
            else if (s2.EngineHealthPercentageAfterShots.RawValue < s1.EngineHealthPercentageAfterShots.RawValue)
            {
                return 1;
            }
            else if (s1.WorkingRange - 500 > s2.WorkingRange)
            {
                return -1;
            }
            else if (s2.WorkingRange - 500 > s1.WorkingRange)
            {
                return 1;
            }
            else
            {
                // From the focus-fire test onward, this ladder mirrors the default comparer. It
                // sits inside this else, so it runs only when engine state and range give no
                // decision.
                if (useAggressiveFocusFiringAlgorithm)
                {
                    if (s1.WorkingShotsToKill.RawValue > 0 && s1.WorkingShotsToKill.RawValue + Mat.One.RawValue < s2.WorkingShotsToKill.RawValue)
                    {
                        return -1;
                    }
                    if (s2.WorkingShotsToKill.RawValue > 0 && s2.WorkingShotsToKill.RawValue + Mat.One.RawValue < s1.WorkingShotsToKill.RawValue)
                    {
                        return 1;
                    }
                }

                // If this attacker deals armor damage, the target with less remaining armor
                // (rating minus damage) comes first.
                if (UnitData.Immutable.ArmorDamageStrength > 0)
                {
                    if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                    {
                        return -1;
                    }
                    if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                    {
                        return 1;
                    }
                }

                // this section is generic for free roaming fleets
                if (IsFreeRoaming)
                {
                    // A non-teleporting attacker ranks teleporting targets with a WorkingRange
                    // above 40000 last.
                    if (!(UnitData.Immutable.UsesTeleportation))
                    {
                        if (!(s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000) && s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000)
                        {
                            return -1;
                        }
                        if (!(s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000) && s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000)
                        {
                            return 1;
                        }
                    }

                    // Each side's WorkingQuadRange is compared against the other side's
                    // WorkingRange, in both directions.
                    if (s1.WorkingQuadRange < s2.WorkingRange)
                    {
                        return -1;
                    }
                    if (s2.WorkingQuadRange < s1.WorkingRange)
                    {
                        return 1;
                    }

                    // Damage only decides when one target's WorkingDamage exceeds the other
                    // target's WorkingDamage10X.
                    if (s1.WorkingDamage > s2.WorkingDamage10X)
                    {
                        return -1;
                    }
                    if (s2.WorkingDamage > s1.WorkingDamage10X)
                    {
                        return 1;
                    }

                    // The coordinator's current target wins, and the s1 != s2 guard keeps
                    // self-comparison at 0.
                    if (s1 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                    {
                        return -1;
                    }
                    if (s2 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                    {
                        return 1;
                    }

                    // When not focus firing, the target with fewer attackers wins if it has fewer
                    // by more than 5.
                    if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                    {
                        return -1;
                    }
                    if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                    {
                        return 1;
                    }

                    // Moving targets come ahead of ones with zero or negative MoveSpeed.
                    if (s1.UnitData.MoveSpeed > 0 && s2.UnitData.MoveSpeed <= 0)
                    {
                        return -1;
                    }
                    if (s2.UnitData.MoveSpeed > 0 && s1.UnitData.MoveSpeed <= 0)
                    {
                        return 1;
                    }

                    // The nearer target wins if it is nearer by more than 500 of WorkingRange.
                    if (s1.WorkingRange + 500 < s2.WorkingRange)
                    {
                        return -1;
                    }
                    if (s2.WorkingRange + 500 < s1.WorkingRange)
                    {
                        return 1;
                    }
                }

                // this section is generic for stationary fleets
                else
                {
                    // For stationary fleets, damage against WorkingDamage10X is checked first.
                    if (s1.WorkingDamage > s2.WorkingDamage10X)
                    {
                        return -1;
                    }
                    if (s2.WorkingDamage > s1.WorkingDamage10X)
                    {
                        return 1;
                    }

                    // Beam weapons prefer the farther target if it is farther by more than 500.
                    if (UnitData.Immutable.ShotIsBeamWeapon)
                    {
                        if (s1.WorkingRange > s2.WorkingRange + 500)
                        {
                            return -1;
                        }
                        if (s2.WorkingRange > s1.WorkingRange + 500)
                        {
                            return 1;
                        }
                    }

                    // A WorkingHitPercent more than 50 above the other's wins.
                    if (s1.WorkingHitPercent > s2.WorkingHitPercent + 50)
                    {
                        return -1;
                    }
                    if (s2.WorkingHitPercent > s1.WorkingHitPercent + 50)
                    {
                        return 1;
                    }

                    // The coordinator target is checked only when it is non-null and the two
                    // targets are distinct.
                    if (WorkingTargetOfParentOrCoordinatorShip != null && s1 != s2)
                    {
                        if (s1 == WorkingTargetOfParentOrCoordinatorShip)
                        {
                            return -1;
                        }
                        if (s2 == WorkingTargetOfParentOrCoordinatorShip)
                        {
                            return 1;
                        }
                    }
                }

                // The remaining-armor rule is repeated after the fleet-mode tests.
                if (UnitData.Immutable.ArmorDamageStrength > 0)
                {
                    if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                    {
                        return -1;
                    }
                    if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                    {
                        return 1;
                    }
                }

                // this section is generic for stationary and free roaming fleets
                {
                    // The TargetedBy margin test is shared by both fleet modes and is skipped
                    // under aggressive focus fire.
                    if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                    {
                        return -1;
                    }
                    else if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                    {
                        return 1;
                    }
                    else
                    {
                        // An enabled buy queue puts a target first unless this attacker ignores
                        // power state. Otherwise the comparison ends at 0.
                        if (!UnitData.Immutable.DoesNotCareWhetherAPotentialTargetIsLowPower)
                        {
                            if (s1.IsBuyQueueEnabled == true)
                            {
                                if (!s2.isBuyQueueEnabled)
                                {
                                    return -1;
                                }
                            }
                            else
                            {
                                if (s2.isBuyQueueEnabled)
                                {
                                    return 1;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            return 0;
                        }
                        return 0;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Keeps the default opening ladder through the reflection test. It then ranks paralysable
    /// targets that have supply, and paralyzer counts, before the focus-fire, armor and fleet-mode
    /// rules. There is no grav turret test, and the tail is not nested in an extra else.
    /// </summary>
    public int CompareTargetsForBestToKill_PrioritizesParalysisDamage(ForegroundObject s1, ForegroundObject s2)
    {
        // Low-priority targets sort last.
        if (s1.UnitData.Immutable.IsGeneralLowPriorityTarget)
        {
            if (!s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return 1;
            }
        }
        else
        {
            if (s2.UnitData.Immutable.IsGeneralLowPriorityTarget)
            {
                return -1;
            }
        }

        // A target flagged for the preference list moves ahead once the low-priority split is
        // settled.
        if (s1.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
        {
            if (!s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return -1;
            }
        }
        else
        {
            if (s2.WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList)
            {
                return 1;
            }
        }


        // Melee attackers favor the target that more units are already attacking.
        if (UnitData.Immutable.ShotIsMelee)
        {
            if (s1.TargetedBy > s2.TargetedBy)
            {
                return -1;
            }
            else if (s2.TargetedBy > s1.TargetedBy)
            {
                return 1;
            }
        }

        // Targets without counter-all protection come first. The rest of the ladder sits in this
        // else branch.
        if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
        {
            return -1;
        }
        else if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
        {
            return 1;
        }
        else
        {
            // Decoy tests apply only to the matching weapon: missile decoys for missile shots,
            // laser decoys for laser shots.
            if (UnitData.Immutable.ShotIsMissile)
            {
                if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null)
                {
                    return 1;
                }
            }

            if (UnitData.Immutable.ShotIsLazer)
            {
                if (s1.ProtectingDecoyLaser == null && s2.ProtectingDecoyLaser != null)
                {
                    return -1;
                }
                if (s2.ProtectingDecoyLaser == null && s1.ProtectingDecoyLaser != null)
                {
                    return 1;
                }
            }

            // Unshielded targets come first for attackers that cannot pierce forcefields, subject
            // to the same-type or not-its-own-field condition.
            if (!UnitData.Immutable.CanShootThroughForcefields)
            {
                if (s1.ProtectingForceField == null && s2.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                    (s2.ProtectingForceField != s2 && s2.ProtectingForceField.ParentShip != s2)))
                {
                    return -1;
                }
                if (s2.ProtectingForceField == null && s1.ProtectingForceField != null &&
                    (s1.UnitData.Immutable.Type == s2.UnitData.Immutable.Type ||
                     (s1.ProtectingForceField != s1 && s1.ProtectingForceField.ParentShip != s1)))
                {
                    return 1;
                }
            }

            // Type preference is skipped when PreferredTargetType is None.
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                if (s1.UnitData.Immutable.Type == PreferredTargetType && s2.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.Type == PreferredTargetType && s1.UnitData.Immutable.Type != PreferredTargetType)
                {
                    return 1;
                }
            }

            // Ship-type preference matches on ShipType, not on the unit object.
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s2.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ShipType == PreferredTargetUnitType.Immutable.ShipType && s1.UnitData.Immutable.ShipType != PreferredTargetUnitType.Immutable.ShipType)
                {
                    return 1;
                }
            }

            // Reflecting targets are ranked first unless this attacker is immune to reflection.
            if ((s1.UnitData.Immutable.ReflectsIncomingAttacks || s2.UnitData.Immutable.ReflectsIncomingAttacks) &&
                !(UnitData.Immutable.IsImmuneToShotReflection))
            {
                if (s1.UnitData.Immutable.ReflectsIncomingAttacks && !s2.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return -1;
                }
                if (s2.UnitData.Immutable.ReflectsIncomingAttacks && !s1.UnitData.Immutable.ReflectsIncomingAttacks)
                {
                    return 1;
                }
            }

            {
                // target supply first
                if (s1.HasSupply && !s1.UnitData.Immutable.IsImmuneToParalysisAttacks && s1.ParalysisSeconds < 10 && 
                    (!s2.HasSupply || s2.UnitData.Immutable.IsImmuneToParalysisAttacks || s2.ParalysisSeconds >= 10))
                {
                    // s1 wins when it has supply, is not immune to paralysis and has
                    // ParalysisSeconds under 10, while s2 fails at least one of these. A target at
                    // 10 seconds or more counts like one without supply, so if both have supply
                    // and are not immune, 9 seconds against 12 puts the 9 first.
                    return -1;
                }
                if (s2.HasSupply && !s2.UnitData.Immutable.IsImmuneToParalysisAttacks && s2.ParalysisSeconds < 10 &&
                    (!s1.HasSupply || s1.UnitData.Immutable.IsImmuneToParalysisAttacks || s1.ParalysisSeconds >= 10))
                {
                    return 1;
                }

                // The target already drawing more TargetedByParalyzers comes first, and equal
                // counts fall through.
                if (s1.TargetedByParalyzers > s2.TargetedByParalyzers)
                {
                    return -1;
                }
                if (s2.TargetedByParalyzers > s1.TargetedByParalyzers)
                {
                    return 1;
                }
            }

            // Under aggressive focus fire, a positive shot count more than one Mat.One step below
            // the other's wins.
            if (useAggressiveFocusFiringAlgorithm)
            {
                if (s1.WorkingShotsToKill.RawValue > 0 && s1.WorkingShotsToKill.RawValue + Mat.One.RawValue < s2.WorkingShotsToKill.RawValue)
                {
                    return -1;
                }
                if (s2.WorkingShotsToKill.RawValue > 0 && s2.WorkingShotsToKill.RawValue + Mat.One.RawValue < s1.WorkingShotsToKill.RawValue)
                {
                    return 1;
                }
            }

            // If this attacker damages armor, less remaining armor wins. For example, 100 minus 30
            // leaves 70, which beats an undamaged 90.
            if (UnitData.Immutable.ArmorDamageStrength > 0)
            {
                if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                {
                    return -1;
                }
                if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                {
                    return 1;
                }
            }

            // this section is generic for free roaming fleets
            if (IsFreeRoaming)
            {
                // A non-teleporting attacker ranks teleporting targets beyond a WorkingRange of
                // 40000 last.
                if (!(UnitData.Immutable.UsesTeleportation))
                {
                    if (!(s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000) && s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000)
                    {
                        return -1;
                    }
                    if (!(s2.UnitData.Immutable.UsesTeleportation && s2.WorkingRange > 40000) && s1.UnitData.Immutable.UsesTeleportation && s1.WorkingRange > 40000)
                    {
                        return 1;
                    }
                }

                // Each side's WorkingQuadRange is compared against the other side's WorkingRange.
                if (s1.WorkingQuadRange < s2.WorkingRange)
                {
                    return -1;
                }
                if (s2.WorkingQuadRange < s1.WorkingRange)
                {
                    return 1;
                }

                // Damage decides only when one target's WorkingDamage exceeds the other target's
                // WorkingDamage10X.
                if (s1.WorkingDamage > s2.WorkingDamage10X)
                {
                    return -1;
                }
                if (s2.WorkingDamage > s1.WorkingDamage10X)
                {
                    return 1;
                }

                // The coordinator's current target wins, and a target compared with itself stays
                // at 0.
                if (s1 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                {
                    return -1;
                }
                if (s2 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
                {
                    return 1;
                }

                // When not focus firing, fewer attackers wins only by a margin above 5: 2 against
                // 8 puts s1 first, 3 against 8 falls through.
                if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                {
                    return -1;
                }
                if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                {
                    return 1;
                }

                // Moving targets come ahead of ones with zero or negative MoveSpeed.
                if (s1.UnitData.MoveSpeed > 0 && s2.UnitData.MoveSpeed <= 0)
                {
                    return -1;
                }
                if (s2.UnitData.MoveSpeed > 0 && s1.UnitData.MoveSpeed <= 0)
                {
                    return 1;
                }

                // The nearer target wins if it is nearer by more than 500 of WorkingRange.
                if (s1.WorkingRange + 500 < s2.WorkingRange)
                {
                    return -1;
                }
                if (s2.WorkingRange + 500 < s1.WorkingRange)
                {
                    return 1;
                }
            }

            // this section is generic for stationary fleets
            else
            {
                // Stationary fleets start with the damage test against WorkingDamage10X.
                if (s1.WorkingDamage > s2.WorkingDamage10X)
                {
                    return -1;
                }
                if (s2.WorkingDamage > s1.WorkingDamage10X)
                {
                    return 1;
                }

                // Beam weapons prefer the target that is farther by more than 500.
                if (UnitData.Immutable.ShotIsBeamWeapon)
                {
                    if (s1.WorkingRange > s2.WorkingRange + 500)
                    {
                        return -1;
                    }
                    if (s2.WorkingRange > s1.WorkingRange + 500)
                    {
                        return 1;
                    }
                }

                // A WorkingHitPercent lead of more than 50 decides the pair.
                if (s1.WorkingHitPercent > s2.WorkingHitPercent + 50)
                {
                    return -1;
                }
                if (s2.WorkingHitPercent > s1.WorkingHitPercent + 50)
                {
                    return 1;
                }

                // The coordinator target is checked only when it exists and the two targets
                // differ.
                if (WorkingTargetOfParentOrCoordinatorShip != null && s1 != s2)
                {
                    if (s1 == WorkingTargetOfParentOrCoordinatorShip)
                    {
                        return -1;
                    }
                    if (s2 == WorkingTargetOfParentOrCoordinatorShip)
                    {
                        return 1;
                    }
                }
            }

            // The remaining-armor rule is applied again after the fleet-mode tests.
            if (UnitData.Immutable.ArmorDamageStrength > 0)
            {
                if (s1.UnitData.ArmorRating - s1.ArmorDamage < s2.UnitData.ArmorRating - s2.ArmorDamage)
                {
                    return -1;
                }
                if (s2.UnitData.ArmorRating - s2.ArmorDamage < s1.UnitData.ArmorRating - s1.ArmorDamage)
                {
                    return 1;
                }
            }

            // this section is generic for stationary and free roaming fleets
            {
                // The TargetedBy margin test, shared by both fleet modes, is skipped under
                // aggressive focus fire.
                if (!useAggressiveFocusFiringAlgorithm && s1.TargetedBy + 5 < s2.TargetedBy)
                {
                    return -1;
                }
                else if (!useAggressiveFocusFiringAlgorithm && s2.TargetedBy + 5 < s1.TargetedBy)
                {
                    return 1;
                }
                else
                {
                    // Unless this attacker ignores power state, an enabled buy queue puts a target
                    // first. Every other outcome is 0.
                    if (!UnitData.Immutable.DoesNotCareWhetherAPotentialTargetIsLowPower)
                    {
                        if (s1.IsBuyQueueEnabled == true)
                        {
                            if (!s2.isBuyQueueEnabled)
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            if (s2.isBuyQueueEnabled)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                    else
                    {
                        return 0;
                    }
                    return 0;
                }
            }
        }
    }
}
