/*
 * Refreshes one ForegroundObject's derived state from its own data, its planet, its rollup of
 * nearby units and its owning player. It covers cloak level, AI behaviour, conditional deaths and
 * captures, build-queue assistability, move speed and acceleration, build-point growth, force
 * fields, armour and munitions boosts, supply, links to protectors, and incoming shot totals.
 * After that, type-specific behaviours run, such as AI eyes, raid engines, carriers, barracks and
 * the Dyson golem. RecalculateFull gates most of this work, and IsDuringTheGameAndNotDuringLoad
 * keeps most spawning behaviour from firing while a game loads. Effects that other machines must
 * see are sent as GameCommand requests, and only on the host. Most changes that alter how AIs see
 * the unit raise IsAIRefreshNeededNonSim.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public partial class ForegroundObject {
        /// <summary>
        /// When RecalculateFull is false, only the skip check, buy-queue enabling, assistable-queue
        /// test, speed and acceleration, auto-create build points and finite counter reloads run.
        /// The cloak, death, force-field, protection and per-type sections need a full pass.
        /// IsDuringTheGameAndNotDuringLoad set to false stops the auto-create increment and most
        /// per-type spawns, but not the deaths of warp counterattack guard posts.
        /// </summary>
        public void DoRecalculations( Boolean RecalculateFull, Boolean IsDuringTheGameAndNotDuringLoad ) {
            if ( RecalculateFull ) {
                // A unit carried by a parent ship copies the parent's cloak level. AI refresh is
                // flagged only when the value actually changes, so calling this repeatedly with a
                // stable parent raises no refresh.
                if ( ParentShip != null ) {
                    if ( this.CloakingLevel != this.ParentShip.CloakingLevel ) {
                        this.CloakingLevel = this.ParentShip.CloakingLevel;
                        this.IsAIRefreshNeededNonSim = true;
                    }
                } else {
                    // Without a parent, the level is rebuilt from None on every full pass, and the
                    // first matching rule below wins. A cloak earned earlier is therefore lost as
                    // soon as its condition stops holding. oldCloak is kept so the end of this
                    // block can tell whether anything changed.
                    CloakingLevel oldCloak = this.CloakingLevel;
                    this.CloakingLevel = global::CloakingLevel.None;
                    // This check comes before the paralysis, self-building and immunity checks, so
                    // an always-cloaked unit gets Full even while paralysed or self-building.
                    if ( this.UnitData.Immutable.IsAbsolutelyPositivelyAlwaysCloaked ) {
                        this.CloakingLevel = global::CloakingLevel.Full;
                    } else if ( this.ParalysisSeconds == 0 && !this.IsSelfBuilding && !this.UnitData.Immutable.ImmuneToCloaking ) {
                        // This flag is true when the sensor-hacker debuff is active on the current
                        // planet. When the unit has no current planet, its cold-storage planet is
                        // checked instead.
                        Boolean detectsCloakedHere = false;
                        if ( this.CurrentPlanet != null ) {
                            if ( this.CurrentPlanet.GetIsHackingDebuffActive( HackerType.SensorHacker ) ) {
                                detectsCloakedHere = true;
                            }
                        } else if ( this.ColdStoragePlanet != null ) {
                            if ( this.ColdStoragePlanet.GetIsHackingDebuffActive( HackerType.SensorHacker ) ) {
                                detectsCloakedHere = true;
                            }
                        }
                        // This branch is empty on purpose. A unit that is hostile to the human
                        // team on such a planet keeps None and skips every later rule. For any
                        // other unit, the same flag later counts as a cloak source.
                        if ( detectsCloakedHere && this.GetEffectiveIsHostileToHumanTeam() ) {//you should always decloak on anti-cloaker planets if...
                        } else if ( this.UnitData.Immutable.InvisibilityCloakTimer > 0 ) {
                            // Timed invisibility holds only while the fail count is below the
                            // timer. For example, with a timer of 3, counts 0, 1 and 2 give Full,
                            // and from 3 on the unit stays None. The RebellingHumanColony case
                            // further down treats a count above the timer as decloaked.
                            if ( this.InvisibilityCloakFailCount < this.UnitData.Immutable.InvisibilityCloakTimer ) {
                                this.CloakingLevel = global::CloakingLevel.Full;  
                            }                            
                        } else if ( this.IsCamouflaged ) {
                            this.CloakingLevel = global::CloakingLevel.Full;
                        } else if ( this.CurrentRollup != null && this.CurrentRollup.AlliedPlanetaryCloakers.Count > 0 ) {
                            if ( this.UnitData.Immutable.Type != ForegroundObjectType.PlanetaryCloaker ) {//planetary cloakers aren't cloakable by planetary cloakers
                                this.CloakingLevel = global::CloakingLevel.Full;
                            }
                        } else if ( ( this.UnitData.Immutable.HasCloaking || this.IsCloakingBoosted || detectsCloakedHere ) && this.CloakingRechargeSeconds <= 0 ) {                        
                            // On a sensor-hacked planet, a non-hostile unit gets Full without the
                            // engine, energy and CloakingNoneSeconds checks that apply otherwise.
                            if ( detectsCloakedHere ) {
                                this.CloakingLevel = global::CloakingLevel.Full;
                            } else {
                                // Dead engines or negative player energy leave the level at None.
                                // A positive CloakingNoneSeconds also keeps it at None. Cloaking
                                // boosters reset that timer to zero further down, which lets a
                                // boosted unit reach Full on its next pass.
                                if ( this.EngineHealthRemaining <= 0 ) {
                                    //No cloak
                                } else if ( this.PlayerHasNegativeEnergy ) {
                                    //No cloak
                                } else if ( this.CloakingNoneSeconds > 0 ) {
                                    this.CloakingLevel = global::CloakingLevel.None;
                                } else {
                                    this.CloakingLevel = global::CloakingLevel.Full;
                                }
                            }
                        }
                    }
                    // Refresh is flagged only when the level differs from its value at the start
                    // of this block. A pass that ends at the same level triggers no refresh.
                    if ( oldCloak != this.CloakingLevel ) {
                        this.IsAIRefreshNeededNonSim = true;//this is for stuff like planetary barracks, to let them tell planetary AIs that they're no longer available
                    }
                }

                // PlantaryRoamer is kept only while the current planet has a command station on
                // the unit's team. Having no planet, no station, or a station on another team
                // drops the unit back to Normal on every full pass.
                if ( this.AIBehaviorType == global::AIBehaviorType.PlantaryRoamer && (this.CurrentPlanet == null || this.CurrentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam( this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, this.UnitData.PlayerNumber) ) ) {//Use Normal if not owned by the command station owner
                    this.AIBehaviorType = global::AIBehaviorType.Normal;
                }

                // A unit dies with its command station if it is flagged for that. It also dies if
                // it has a DiesOnPlanetOwnershipChangeIfNotHackedWith hacker type and its planet
                // lacks that hacking debuff. In either case, death follows when there is no
                // planet, no station, or the station belongs to another team. With the flag set, a
                // unit with no planet dies as well.
                if ( this.UnitData.Immutable.IsDestroyedWithCommandStation || ( this.UnitData.Immutable.DiesOnPlanetOwnershipChangeIfNotHackedWith != HackerType.None && this.CurrentPlanet != null && !this.CurrentPlanet.GetIsHackingDebuffActive( this.UnitData.Immutable.DiesOnPlanetOwnershipChangeIfNotHackedWith ) ) ) {
                    if ( this.CurrentPlanet == null || this.CurrentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam( this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) ) {
                        this.Die( DeathCause.DyingWithCommandStation, null );
                    }
                }

                // The move-toward target is recalculated on every full pass. This follows the
                // AI-behaviour reset above.
                this.OtherObjectToMoveTowards = this.CalcOtherObjectToMoveTowards();

                // The unit dies once its planet holds no guard posts, not counting wormhole and
                // special-forces guard posts, or once it has no planet at all.
                if ( this.UnitData.Immutable.IsDestroyedWhenNoGuardPosts ) {
                    if ( this.CurrentPlanet == null || this.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count == 0 ) {
                        this.Die( DeathCause.AIEyeDyingDueToNoSupportingGuardPosts, null );
                    }
                }

                // Capture applies to a flagged unit owned by the AI or in minor-faction status.
                // The unit must sit on a controlled planet (ControllingPlayer is zero or more)
                // whose command station is not owned by the AI.
                if ( this.UnitData.Immutable.IsCapturedOnPlanetOwnershipChange && ( this.UnitData.Player.Type == PlayerType.AI || this.ActionStatus == global::ActionStatus.MinorFaction ) && this.CurrentPlanet != null && this.CurrentPlanet.ControllingPlayer >= 0 && this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI ) {
                    // Health above starting health is cut back to starting health on every machine
                    // before ownership moves, so extra health does not carry over to the new
                    // owner.
                    if ( this.Health > this.UnitData.StartingHealth ) {
                        this.SetHealth( this.UnitData.StartingHealth, false, false, false, null );
                    }
                    // Only the host requests the transfer. The GiveUnits command names this unit
                    // and the station owner's player number, and every machine applies the change
                    // when that command is executed.
                    if ( Game.Instance.IsGameHostNonSim ) {
                        GameCommand gc = GameCommand.Create( GameCommandType.GiveUnits, false );
                        gc.Fill( -1, this.FGObjectNumber, this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, 1 );
                        Game.Instance.RequestGameCommand( gc );
                    }
                }

                // Free upgrades apply only to finished units that are not marked for removal. A
                // plain MetalHarvester becomes a III if that tech is unlocked, else a II if that
                // tech is unlocked. A II becomes a III. Every other type leaves newType at None.
                if ( this.UnitData.Immutable.ChecksForAutomaticFreeUpgrading && !this.IsSelfBuilding && !this.ToBeRemoved ) {
                    ForegroundObjectType newType = ForegroundObjectType.None;
                    switch ( this.UnitData.Immutable.Type ) {
                        case ForegroundObjectType.MetalHarvester://one for specifically just the one that drops out on normal play by default.
                            if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII)) {
                                newType = ForegroundObjectType.MetalHarvesterIII;
                            } else if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterII)) {
                                newType = ForegroundObjectType.MetalHarvesterII;
                            }
                            break;
                        case ForegroundObjectType.MetalHarvesterII://If some other tech drops in a Metal Harvester II, this will autoupgrade it.
                            if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII)) {
                                newType = ForegroundObjectType.MetalHarvesterIII;
                            }
                            break;
                    }

                    // The upgrade replaces the unit. It dies with AutoupgradedUnit, and the host
                    // requests a purchase of the new type at the same planet and centre point. The
                    // request reads CurrentPlanet.PlanetNumber, so this path expects the unit to
                    // be on a planet.
                    if ( newType != ForegroundObjectType.None ) {
                        this.Die( DeathCause.AutoupgradedUnit, null );
                        if ( Game.Instance.IsGameHostNonSim ) {
                            GameCommand gc = GameCommand.Create( GameCommandType.AIBuyShip, false );
                            gc.Fill( -1, (Int32)newType, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33 );
                            Game.Instance.RequestGameCommand( gc );
                        }
                    }
                }
            }

            // Invincible units and light passes skip these deaths. AI-owned gates and remains,
            // except a WarpRelay, die once their current planet is controlled by a player who is
            // not on the AI's team.
            if ( !this.UnitData.Immutable.IsInvincible && RecalculateFull ) {//No death checks on invincible units, except for just the core clearing
                switch ( this.UnitData.Immutable.ShipType ) {
                    case ShipType.Gate:
                    case ShipType.Remains:
                        if ( this.UnitData.Player.Type == PlayerType.AI && this.UnitData.Immutable.Type != ForegroundObjectType.WarpRelay ) {//warpwatchers should remain after wipe
                            if ( this.CurrentPlanet != null && !Player.AreSameTeam( this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber ) ) {
                                this.Die( DeathCause.LackOfAlliedCommandStation, null );
                            }
                        }
                        break;
                }
            }

            // Skipped units return here, after the cloak, capture and death checks but before any
            // speed, build, force-field or protection work.
            if ( this.UnitData.Immutable.IsAllProcessingSkipped ) {
                return;
            }

            // GameSecond & 7 equals zero only on seconds divisible by eight, such as 0, 8 and 16.
            // So on a full pass the foldout check runs at most once every eight game seconds. It
            // requires a non-AI owner and Normal action status.
            if ( this.UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Count > 0 && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus == global::ActionStatus.Normal && RecalculateFull != false && ( Game.Instance.GameSecond & 7 ) == 0 ) {
                this.EnsureOneFoldoutPerHumanPlayerForCapturable();
            }
            // The offroad foldout runs only for units on a planet. On an offroad planet it waits
            // until the scenario containing that planet has been completed successfully. On any
            // other planet it always proceeds.
            if ( this.UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace != ForegroundObjectType.None && RecalculateFull != false && ( Game.Instance.GameSecond & 7 ) == 0 ) {
                if ( this.CurrentPlanet != null ) {
                    Boolean proceed = false;
                    if ( this.CurrentPlanet.IsOffroad ) {
                        OffroadScenario oss = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet( this.CurrentPlanet );
                        if ( oss != null && oss.GetHasBeenCompletedSuccessfully() ) {
                            proceed = true;
                        }
                    } else {//non offroad planet, and we want to process offroad objects there if the player is in a different team than the neutral dudes
                        proceed = true;
                    }
                    if ( proceed ) {
                        this.EnsureOneFoldoutPerHumanPlayerForCapturable();
                    }
                }
            }

            if ( this.ActionStatus == global::ActionStatus.Normal ) {
                // A Normal unit that cannot pause, and that lacks a build queue with buy
                // categories, is forced to keep building. This step can switch IsBuyQueueEnabled
                // on but never off.
                if (!this.IsBuyQueueEnabled && !GetEffectiveCanPause() && (!this.UnitData.Immutable.HasBuildQueue || this.UnitData.Immutable.BuyCategories.Length == 0)) {
                    this.IsBuyQueueEnabled = true;//if it can't pause, and doesn't have an auto-build queue, it must ALWAYS be building
                }
            }

            // The galaxy-wide constructor pause clears the flag first. A unit with neither the
            // pause nor a categorised build queue keeps whatever HasAssistableBuildQueue value it
            // had before this pass.
            if ( this.UnitData.Player.GalaxySettings.PauseAllConstructors ) {
                this.HasAssistableBuildQueue = false;
            } else if ( this.UnitData.Immutable.BuyCategories.Length > 0 && this.UnitData.Immutable.HasBuildQueue ) {
                this.HasAssistableBuildQueue = this.IsBuyQueueEnabled;
                if ( this.HasAssistableBuildQueue ) {
                    // The garrison constraint applies when the unit's planet has per-planet
                    // settings for this player. A threshold of 0 disables it. For example, with a
                    // threshold of 20, 20 or more allied mobile military units in the rollup
                    // suppress assistance, and 19 do not.
                    if ( this.UnitData.Immutable.BuildQueueShouldObeyGarrisonConstraints &&
                        this.CurrentPlanet != null && this.CurrentRollup != null &&
                        this.UnitData.Player.PerPlanetSettings.ContainsKey( this.CurrentPlanet.PlanetNumber ) ) {
                        PlayerPlanetSettings settings = this.UnitData.Player.PerPlanetSettings[this.CurrentPlanet.PlanetNumber];
                        if (
                        settings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary > 0 &&
                        this.CurrentRollup.AlliedMobileMilitary.Count >= settings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary ) {
                            this.HasAssistableBuildQueue = false;
                        }
                    }
                }
                if ( this.HasAssistableBuildQueue ) {
                    // An empty or null queue means there is nothing to assist. So does negative
                    // player energy, unless the unit is unaffected by negative energy.
                    if ( this.BuyQueue == null || this.BuyQueue.Count == 0 || ( this.PlayerHasNegativeEnergy && !this.UnitData.Immutable.IsUnaffectedByNegativeEnergy ) ) {
                        this.HasAssistableBuildQueue = false;
                    } else {
                        //Check to see if we actually need help.
                        this.HasAssistableBuildQueue = false;

                        Boolean shouldCareAboutHavingEnoughMetal = true;//this used to be based on how many ships we can build per second, but decided that since construction speeds are no longer directly exposed, the new way was reasonable
                        for ( Int32 i = 0; i < this.BuyQueue.Count; i++ ) {//Goes through every buy, to the end, so that if for ANY reason we can't meet that one, we'll still be able to move on down the list and try other things.
                            BuyQueueItem bqi = this.BuyQueue[i];
                            ForegroundUnitType fut = this.UnitData.Player.UnitTypes[(Int32)bqi.TypeToBuild];
                            // shouldCareAboutHavingEnoughMetal is always true here, so the energy
                            // test runs for every item whose metal cost the stored build metal
                            // already covers. Such an item needing more energy than the net energy
                            // minus buffer ends the whole scan with false, and later items are not
                            // examined.
                            if ( shouldCareAboutHavingEnoughMetal && this.StoredBuildMetal >= fut.MetalCost ) {
                                if ( fut.EnergyUse > 0 && ( fut.EnergyUse > this.UnitData.Player.GetNetEnergyMinusBuffer() ) ) {
                                    this.HasAssistableBuildQueue = false;
                                    break;//if we're blocked by energy, give up
                                }
                            }
                            //Check to see if it can fit ANYWHERE
                            if ( fut.Immutable.ShipType == ShipType.ShipModule ) {
                                if ( ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType( this, bqi.TypeToBuild, true ) > 0 ) {
                                    this.HasAssistableBuildQueue = true;
                                    break;//SHOULD be able to get at least one point of module, if any is available
                                }
                            } else {
                                if ( fut.GetShipCapRemaining( this.CurrentPlanet ) > 0 ) {
                                    this.HasAssistableBuildQueue = true;
                                    break;//SHOULD be able to get a ship, if any is available
                                }
                            }
                        }
                    }
                }
            }

            // Units with no base move speed skip both the speed and the acceleration work, so
            // their effective values stay as they were.
            if ( this.UnitData.MoveSpeed > 0 ) {
                // Paralysis sets the speed to zero. The acceleration switch below still runs and
                // then picks its lowest tier.
                if ( this.ParalysisSeconds > 0 ) {
                    this.EffectiveMoveSpeed = 0;
                } else {
                    // A threat-fleet unit in Normal status takes both group speeds from the global
                    // threat-fleet limit. A negative limit becomes zero, and zero later means no
                    // group cap.
                    if ( this.AIBehaviorType == global::AIBehaviorType.ThreatFleet && this.ActionStatus == global::ActionStatus.Normal ) {
                        if ( ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit < 0 ) {
                            this.SlowestBoostableGroupMoveSpeed = 0;
                            this.SlowestNonBoostableGroupMoveSpeed = 0;
                        } else {
                            this.SlowestBoostableGroupMoveSpeed = ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit;
                            this.SlowestNonBoostableGroupMoveSpeed = ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit;
                        }
                    }
                    // Group speeds from 1 to 5 are treated as 0, which removes the group cap
                    // entirely instead of dragging the group down to a crawl.
                    if ( this.SlowestBoostableGroupMoveSpeed > 0 && this.SlowestBoostableGroupMoveSpeed < 6 ) {
                        this.SlowestBoostableGroupMoveSpeed = 0;//special case, anything moving this slow should be all or nothing... you shouldn't be able to max out a group of very fast units' speed BECAUSE of a single slower unit.
                    }
                    if ( this.SlowestNonBoostableGroupMoveSpeed > 0 && this.SlowestNonBoostableGroupMoveSpeed < 6 ) {
                        this.SlowestNonBoostableGroupMoveSpeed = 0;//special case, anything moving this slow should be all or nothing... you shouldn't be able to max out a group of very fast units' speed BECAUSE of a single slower unit.
                    }

                    Int32 unboostableSpeed = 0;
                    Int32 preBoostNonGravityLimitedSpeed = 0;

                    // The boosted group speed is capped at 1400, the same ceiling applied to the
                    // unit's own speed below.
                    Int32 boostableSpeed = BoostSpeed( this.SlowestBoostableGroupMoveSpeed, true );
                    if ( boostableSpeed > 1400 ) {
                        boostableSpeed = 1400;
                    }

                    // The non-boostable group speed becomes the limit only when it is positive and
                    // is either below the boosted group speed or that speed is under 6. For
                    // example, with a boosted group speed of 240 and a non-boostable one of 120,
                    // the limit is 120. With the non-boostable speed at 0, the limit is 240.
                    if ( this.SlowestNonBoostableGroupMoveSpeed > 0 && ( this.SlowestNonBoostableGroupMoveSpeed < boostableSpeed || boostableSpeed < 6 ) ) {
                        preBoostNonGravityLimitedSpeed = this.SlowestNonBoostableGroupMoveSpeed;//Non-boostable, means we might need to cap at the group's lowest speed.
                    } else {
                        preBoostNonGravityLimitedSpeed = boostableSpeed;
                    }

                    // Units immune to speed boosting and minor-faction units are not subject to
                    // boosting. A teleporting unit whose rollup has no enemy teleport preventers
                    // is also excluded, but only while the teleporting game option is on. With
                    // that option off, the unit stays subject.
                    Boolean subjectToBoosting = !this.UnitData.Immutable.ImmuneToSpeedBoosting && !( this.ActionStatus == global::ActionStatus.MinorFaction );
                    // An undamaged engine uses the full base speed, and any engine damage switches
                    // to the precomputed damaged speed.
                    if ( this.engineDamage == 0 ) {
                        unboostableSpeed = this.UnitData.MoveSpeed;
                    } else {
                        unboostableSpeed = this.damagedMoveSpeed;
                    }
                    if ( subjectToBoosting ) {//bases start out as 'subject to boosting'... do we override this to 'not subject' because of their local teleporter?
                        subjectToBoosting = !(this.GetEffectiveShouldTeleport() && this.CurrentRollup != null && this.CurrentRollup.EnemyTeleportPreventers.Count == 0) || !Game.Instance.Options.HasTeleporting;
                    }
                    // EffectiveMoveSpeedBeforeGravityEffectsOrLimits is captured after boosting
                    // but before the 1400 cap, the group limit, gravity and the coordination
                    // rules. It can therefore exceed the speed the unit actually moves at.
                    unboostableSpeed = BoostSpeed( unboostableSpeed, subjectToBoosting );//Even if not subject to boosting directly, stuff like the Boost Satellite will still give us a raw boost
                    this.EffectiveMoveSpeedBeforeGravityEffectsOrLimits = unboostableSpeed;//Use this for display purposes so that AIs can see what their 'real' move speed is.
                    if ( unboostableSpeed > 1400 ) {
                        unboostableSpeed = 1400;
                    }

                    // The group limit only ever lowers the speed. For example, a unit at 300 in a
                    // group limited to 120 moves at 120, while a unit at 100 stays at 100.
                    if ( preBoostNonGravityLimitedSpeed > 0 && preBoostNonGravityLimitedSpeed < unboostableSpeed ) {
                        unboostableSpeed = preBoostNonGravityLimitedSpeed;
                    }

                    if ( this.CurrentRollup != null ) {
                        if ( !this.UnitData.Immutable.ImmuneToGravity ) {
                            // Gravity applies only when the unit has a rollup and is not immune.
                            // The first tier halves the speed and also covers every offroad
                            // planet, so the offroad tests in the later tiers never decide the
                            // result. For example, 200 becomes 100.
                            if ( this.CurrentRollup.ReducesEnemySpeedByFiftyPercent.Count > 0 || ( this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad ) ) {
                                unboostableSpeed >>= 1;
                            } else if ( this.CurrentRollup.ReducesEnemySpeedByThirtySevenPointFivePercent.Count > 0 || ( this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad ) ) {
                                // A 37.5 percent cut is done with shifts, as speed minus an eighth
                                // minus a quarter. For example, 200 minus 25 minus 50 gives 125.
                                // Each shift rounds down on its own, so 101 gives 101 minus 12
                                // minus 25, which is 64.
                                unboostableSpeed -= ( unboostableSpeed >> 3 ) + ( unboostableSpeed >> 2 );
                            } else if ( this.CurrentRollup.ReducesEnemySpeedByEighteenPointSevenFivePercent.Count > 0 || ( this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad ) ) {
                                // An 18.75 percent cut is speed minus a sixteenth minus an eighth.
                                // For example, 200 minus 12 minus 25 gives 163.
                                unboostableSpeed -= ( unboostableSpeed >> 4 ) + ( unboostableSpeed >> 3 );
                            }                                                            
                        }
                    }

                    // A positive gravity cap remembered from earlier only ever lowers the result.
                    // A cap of 0 means no cap.
                    if ( this.LastSpeedCapFromGravity > 0 && this.LastSpeedCapFromGravity < unboostableSpeed ) {
                        this.EffectiveMoveSpeed = this.LastSpeedCapFromGravity;
                    } else {
                        this.EffectiveMoveSpeed = unboostableSpeed;
                    } 

                    // A coordinated follower that is subject to boosting is pinned to its leader's
                    // speed plus 5. This happens when the leader uses tight rules, when the
                    // follower has no engine damage, or when the follower is faster. For example,
                    // with a leader at 100, a follower at 150 drops to 105, a damaged follower at
                    // 80 under loose rules keeps 80, and under tight rules it rises to 105.
                    if ( this.CoordinatingShip != null && this.EffectiveMoveSpeed != this.CoordinatingShip.EffectiveMoveSpeed + 5 && subjectToBoosting ) {//The +5 is for the BPFP thing... so it means a unit can move just ever so slightly faster to stay at the same distance apart.
                        if ( this.CoordinatingShip.UnitData.Immutable.UseTightCoordinationRules || this.engineDamage == 0 || this.EffectiveMoveSpeed > this.CoordinatingShip.EffectiveMoveSpeed + 5 ) {
                            this.EffectiveMoveSpeed = this.CoordinatingShip.EffectiveMoveSpeed + 5;
                        }
                    }
                }

                // Human players' Normal units far from the origin are slowed. The rough range
                // picks a tier, and the approximate distance must confirm it. Beyond 160000 the
                // speed drops to 1, beyond 100000 to 8, and beyond 80000 to 16. The chain runs on
                // the rough range, so a unit matching the outer tier roughly but not confirmed by
                // the approximate distance is not tested against the inner tiers in that pass.
                if ( this.UnitData.Player.Type == PlayerType.Player && this.ActionStatus == global::ActionStatus.Normal ) {
                    Int32 roughDistanceFromOrigin = Mat.VeryBasicWrongRange( this.LocationCenter, Mat.ZeroPoint );
                    if ( roughDistanceFromOrigin > 160000 && this.EffectiveMoveSpeed > 1 ) {
                        if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, Mat.ZeroPoint, 160000 ) > 160000 ) {
                            this.EffectiveMoveSpeed = 1;
                        }
                    } else if ( roughDistanceFromOrigin > 100000 && this.EffectiveMoveSpeed > 8 ) {
                        if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, Mat.ZeroPoint, 100000 ) > 100000 ) {
                            this.EffectiveMoveSpeed = 8;
                        }
                    } else if ( roughDistanceFromOrigin > 80000 && this.EffectiveMoveSpeed > 16 ) {
                        if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, Mat.ZeroPoint, 80000 ) > 80000 ) {
                            this.EffectiveMoveSpeed = 16;
                        }
                    }
                }

                // Acceleration tiers double from one style to the next. Normal uses thresholds 40
                // and 18 for values 3, 2 and 1. FastAndDangerous uses 80 and 36 for 6, 4 and 2.
                // Blitz uses 160 and 72 for 12, 8 and 4. For example, speed 50 gets 3 under Normal
                // and 4 under FastAndDangerous. Any other style leaves acceleration unchanged.
                switch ( Game.Instance.Options.CurrentCombatStyle ) {
                    case CombatStyle.Normal:
                        if ( this.EffectiveMoveSpeed >= 40 ) {
                            this.EffectiveAcceleration = 3;
                        } else if ( this.EffectiveMoveSpeed >= 18 ) {
                            this.EffectiveAcceleration = 2;
                        } else {
                            this.EffectiveAcceleration = 1;
                        }
                        break;
                    case CombatStyle.FastAndDangerous:
                        if ( this.EffectiveMoveSpeed >= 80 ) {
                            this.EffectiveAcceleration = 6;
                        } else if ( this.EffectiveMoveSpeed >= 36 ) {
                            this.EffectiveAcceleration = 4;
                        } else {
                            this.EffectiveAcceleration = 2;
                        }
                        break;
                    case CombatStyle.Blitz:
                        if ( this.EffectiveMoveSpeed >= 160 ) {
                            this.EffectiveAcceleration = 12;
                        } else if ( this.EffectiveMoveSpeed >= 72 ) {
                            this.EffectiveAcceleration = 8;
                        } else {
                            this.EffectiveAcceleration = 4;
                        }
                        break;
                }
            }

            // Auto-creation advances at most once per game second, tracked through
            // LastRebuildGameSecond. It needs an enabled buy queue and never runs during a load.
            if ( ( this.UnitData.Immutable.AutoCreatesInside.Count > 0 || this.UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count > 0 ) && 
                this.LastRebuildGameSecond < Game.Instance.GameSecond && IsDuringTheGameAndNotDuringLoad && this.IsBuyQueueEnabled ) {
                Boolean proceed = true;
                // Units that only build on alerted planets advance only when standing on a planet
                // controlled by another team, or on a planet likely to reinforce.
                if ( this.UnitData.Immutable.OnlyIncrementsBuildPointsWhenOnAlertedPlanet ) {
                    proceed = false;
                    if ( this.CurrentPlanet != null && !Player.AreSameTeam( this.UnitData.PlayerNumber, this.CurrentPlanet.ControllingPlayer ) ) {
                        proceed = true;
                    } else if ( this.CurrentPlanet != null && this.CurrentPlanet.IsLikelyToReinforce ) {
                        proceed = true;
                    }
                }
                // hackAlert keeps the planet decision. Units that gain build points from taking
                // damage lose only the passive increment, and still stamp the second and still
                // check the threshold. For example, with a threshold of 5 and 4 points, the
                // increment reaches 5 and creation runs in the same pass if
                // GetEffectiveMayAutoCreateUnit allows it.
                Boolean hackAlert = proceed;//Because it's also true if we're on a hacked planet, which should always increment buildups.
                if ( this.UnitData.Immutable.GainsBuildPointsWhenTakesDamage ) {
                    proceed = false;//So that it doesn't regen the build points
                }
                if ( hackAlert ) {
                    this.LastRebuildGameSecond = Game.Instance.GameSecond;
                    if ( proceed && this.InternalBuildPoints < this.UnitData.AutoCreateAtBuildPointCount ) {
                        this.InternalBuildPoints++;
                    }
                    if ( this.InternalBuildPoints >= this.UnitData.AutoCreateAtBuildPointCount ) {
                        if ( this.GetEffectiveMayAutoCreateUnit() ) {
                            this.DoOneExecutionOfAutoCreatesInsideLogic( false, this.CurrentPlanet );
                        }
                    }
                }
            }
            // Finite counter reloads share LastRebuildGameSecond and InternalBuildPoints with
            // auto-creation. When the auto-create block has already stamped this second, this
            // block skips it for that second.
            if ( this.UnitData.Immutable.NumberOfFiniteCounterReloadsPerSecond > 0 && this.LastRebuildGameSecond < Game.Instance.GameSecond && this.IsBuyQueueEnabled ) {
                this.LastRebuildGameSecond = Game.Instance.GameSecond;

                // The cap is the first non-zero maximum, checked in order: missiles, lasers,
                // shells, then energy shots.
                Int32 max = this.UnitData.Immutable.MaxFiniteCounterMissiles;
                if ( max == 0 ) {
                    max = this.UnitData.Immutable.MaxFiniteCounterLasers;
                }
                if ( max == 0 ) {
                    max = this.UnitData.Immutable.MaxFiniteCounterShells;
                }
                if ( max == 0 ) {
                    max = this.UnitData.Immutable.MaxFiniteCounterEnergyShots;
                }

                // Reloads are added per second and clamped to the cap. For example, with a cap of
                // 10, 8 points and 3 reloads per second, the sum of 11 is cut back to 10.
                if ( this.InternalBuildPoints < max ) {
                    this.InternalBuildPoints += this.UnitData.Immutable.NumberOfFiniteCounterReloadsPerSecond;
                    if ( this.InternalBuildPoints > max ) {
                        this.InternalBuildPoints = max;
                    }
                }
            }

            if ( RecalculateFull ) {
                // Exo-shield units take part in the force-field logic even if they do not create a
                // force field themselves.
                Boolean needsExoShield = ( this.UnitData.Immutable.ExoShieldShipType != ShipType.None );
                if ( this.UnitData.Immutable.CreatesForceField || needsExoShield ) {
                    Boolean isForceFieldEnabled = true;
                    // The field is off without a planet, while self-building, under negative
                    // energy, with the buy queue disabled, when suppressed by cloak, without
                    // supply, or while paralysed. HasSupply and PlayerHasNegativeEnergy are the
                    // values left by the previous full pass, since both are recomputed further
                    // down.
                    if ( this.CurrentPlanet == null || this.IsSelfBuilding || this.PlayerHasNegativeEnergy || !this.IsBuyQueueEnabled || this.GetEffectiveIsForcefieldSuppressedByCloak() || !this.HasSupply || this.ParalysisSeconds > 0 ) {
                        isForceFieldEnabled = false;
                    }
                    if ( isForceFieldEnabled && this.CurrentRollup != null && this.CurrentRollup.EnemyOldStylePlanetArmorInhibitors.Count > 0 ) {
                        isForceFieldEnabled = false;
                    }
                    // A planet with AI forcefield jammers shuts the field off, unless
                    // GetIsOnPlayersTeam(8) is true for this unit.
                    if ( isForceFieldEnabled && this.CurrentPlanet != null && this.CurrentPlanet.FgAIForcefieldJammers.Count > 0 && !this.GetIsOnPlayersTeam(8) ) {
                        isForceFieldEnabled = false;
                    }
                    // An exo-shield unit with no guarded object looks in its own rollup for one of
                    // its owner's units of the required ship type. The search radius is
                    // LoneUnitRadius2X plus 500, and the unit starts guarding the first match
                    // returned.
                    if ( needsExoShield && this.GuardingObject == null ) {
                        ForegroundObject nearbyExoAttacker = Configuration.ObjectCollidesWithSpecificShipTypeOfMineFromList( this.LocationCenter, this.UnitData.Immutable.LoneUnitRadius2X + 500, this.CurrentMyRollup.Units, this.UnitData.Immutable.ExoShieldShipType, this.UnitData.PlayerNumber, true );
                        if ( nearbyExoAttacker != null ) {
                            this.SetGuardingObject( nearbyExoAttacker, false );
                        }
                    }

                    // Work happens only on a change. Turning the field on re-applies the unit's
                    // current position, and both this unit and the object it guards get an AI
                    // refresh.
                    if ( isForceFieldEnabled != this.IsForceFieldOn ) {
                        this.SetIsForceFieldOn( isForceFieldEnabled );
                        if ( isForceFieldEnabled ) {
                            this.SetPosition( this.locationCenter.X, this.locationCenter.Y );
                        }
                        this.IsAIRefreshNeededNonSim = true;
                        if ( needsExoShield && this.GuardingObject != null ) {
                            this.GuardingObject.IsAIRefreshNeededNonSim = true;
                        }
                    }
                }
                // Command stations get their field switched on and sized to LoneUnitRadius on
                // every full pass. This comes after the general check, so it overrides that
                // result.
                switch ( this.UnitData.Immutable.ShipType ) {
                    case ShipType.Command_Station:
                        this.SetIsForceFieldOn( true );
                        this.CurrentForceFieldRadius = this.UnitData.Immutable.LoneUnitRadius;
                        break;
                }

                // The internal boost count is doubled. Minor-faction units get 0, and enemy armour
                // inhibitors force -2 whatever the boosts. Otherwise each allied booster adds 2,
                // and the total is capped at 2. For example, one internal boost gives 2, and one
                // internal boost plus a booster gives 4, which is cut to 2.
                Int32 effectiveBoostCount = this.InternalArmorBoostedCount + this.InternalArmorBoostedCount;
                if ( this.ActionStatus == global::ActionStatus.MinorFaction ) {
                    effectiveBoostCount = 0;
                } else {
                    if ( this.CurrentRollup != null ) { 
                        if ( this.CurrentRollup.EnemyOldStylePlanetArmorInhibitors.Count > 0 || this.CurrentRollup.EnemyNewStylePlanetArmorInhibitors.Count > 0 ) {
                            effectiveBoostCount = -2;
                        } else if ( this.CurrentRollup.AlliedPlanetArmorBoosters.Count > 0 ) {
                            effectiveBoostCount += this.CurrentRollup.AlliedPlanetArmorBoosters.Count + this.CurrentRollup.AlliedPlanetArmorBoosters.Count;
                        }
                    }
                }
                if ( effectiveBoostCount > 2 ) {
                    effectiveBoostCount = 2;
                }
                if ( this.EffectiveArmorBoostedCount != effectiveBoostCount ) {
                    this.EffectiveArmorBoostedCount = effectiveBoostCount;
                    this.IsAIRefreshNeededNonSim = true;
                }

                // Each allied inter-planet munitions source adds one to the unit's own boost, and
                // the total is capped at MaximumPersonalMunitionsBoost. AI refresh follows only a
                // change.
                FInt newMunitions = this.InternalMunitionsBoostedAmount;
                if ( this.CurrentRollup != null && this.CurrentRollup.AlliedInterPlanetMunitions.Count > 0 ) {
                    newMunitions += this.CurrentRollup.AlliedInterPlanetMunitions.Count;
                }
                if ( newMunitions > this.UnitData.Immutable.MaximumPersonalMunitionsBoost ) {
                    newMunitions = this.UnitData.Immutable.MaximumPersonalMunitionsBoost;
                }
                if ( this.EffectiveMunitionsBoostedAmount != newMunitions ) {
                    this.EffectiveMunitionsBoostedAmount = newMunitions;
                    this.IsAIRefreshNeededNonSim = true;//this does effect OtherObjectToMoveTowards, unfortunately.
                }

                // The flag is recomputed only for non-AI owners in Normal status after a resource
                // event. It is true when net energy, ignoring the buffer, is below -30000 and the
                // unit is not immune. All other units keep the previous value.
                if ( this.UnitData.Player.Type != PlayerType.AI && this.UnitData.Player.HasHadResourceEvent && this.ActionStatus == global::ActionStatus.Normal ) {
                    if ( this.UnitData.Player.GetNetEnergyIgnoringBuffer() < -30000 && !this.UnitData.Immutable.IsUnaffectedByNegativeEnergy ) {
                        this.PlayerHasNegativeEnergy = true;//hit tanks if very negative energy is on
                    } else {
                        this.PlayerHasNegativeEnergy = false;
                    }
                }

                // A camouflage-capable unit is camouflaged when it is not moving, its attack
                // recharge has expired, it has a positive effective speed, and it does not
                // teleport. The cloak block reads this value on the next full pass.
                if ( this.UnitData.Immutable.UsesCamouflageWhenNotMoving || ( this.UnitData.Player.AITypeData.GetsCamouflagerLogic && !this.UnitData.Immutable.ImmuneToCamouflaging ) ) {
                    this.IsCamouflaged = !this.IsMoving && this.AttackRechargeSeconds <= 0 && this.EffectiveMoveSpeed > 0 && !this.UnitData.Immutable.UsesTeleportation;
                }

                // Supply changes only while the unit has a rollup. Units not in Normal status
                // always have supply. RequiresSupply, and RequiresSupplyToOperate once building
                // has finished, follow the planet's supply. Everything else always has supply.
                if ( this.CurrentRollup != null ) {
                    if ( this.ActionStatus != global::ActionStatus.Normal ) {
                        this.HasSupply = true;
                    } else if ( this.UnitData.Immutable.RequiresSupply ) {
                        this.HasSupply = this.CurrentRollup.PlanetHasSupply;
                    } else if ( this.UnitData.Immutable.RequiresSupplyToOperate && !this.IsSelfBuilding ) {
                        this.HasSupply = this.CurrentRollup.PlanetHasSupply;
                    } else {
                        this.HasSupply = true;
                    }
                }            

                // Boost targets are dropped when dead, marked for removal, on another planet, or
                // out of range. The range check applies only for ranges below 100000, so larger
                // ranges cover the whole planet. A dropped target's internal munitions boost is
                // zeroed, and i is stepped back so the next entry is not skipped.
                if ( this.MunitionsBoostObjects != null && this.MunitionsBoostObjects.Count > 0 ) {
                    for ( Int32 i = 0; i < this.MunitionsBoostObjects.Count; i++ ) {
                        ForegroundObject candidate = this.MunitionsBoostObjects[i];
                        if ( candidate.Health <= 0 || candidate.ToBeRemoved || candidate.CurrentPlanet != this.CurrentPlanet ||
                            ( this.UnitData.Immutable.MunitionsBoostRange < 100000 && Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, candidate.LocationCenter, this.UnitData.Immutable.MunitionsBoostRange ) > this.UnitData.Immutable.MunitionsBoostRange ) ) {
                                this.MunitionsBoostObjects.RemoveAt( i );
                                candidate.InternalMunitionsBoostedAmount = Mat.Zero;
                                i--;
                        }
                    }
                }
                // A dropped armour target loses one from its internal count and gets an AI
                // refresh. Its effective armour changes on its own next full pass. The range check
                // always applies here.
                if ( this.ArmorBoostObjects != null && this.ArmorBoostObjects.Count > 0 ) {
                    for ( Int32 i = 0; i < this.ArmorBoostObjects.Count; i++ ) {
                        ForegroundObject candidate = this.ArmorBoostObjects[i];
                        if ( candidate.Health <= 0 || candidate.ToBeRemoved || candidate.CurrentPlanet != this.CurrentPlanet ||
                            Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, candidate.LocationCenter, this.UnitData.Immutable.ShieldBoostRange ) > this.UnitData.Immutable.ShieldBoostRange ) {
                                this.ArmorBoostObjects.RemoveAt( i );
                                candidate.InternalArmorBoostedCount--;
                                candidate.IsAIRefreshNeededNonSim = true;
                                i--;
                        }
                    }
                }
                // Every target still in range has CloakingNoneSeconds reset to 0 on each full
                // pass, which keeps the boosted unit eligible for Full cloak.
                if ( this.CloakingBoostObjects != null && this.CloakingBoostObjects.Count > 0 ) {
                    for ( Int32 i = 0; i < this.CloakingBoostObjects.Count; i++ ) {
                        ForegroundObject candidate = this.CloakingBoostObjects[i];
                        if ( candidate.Health <= 0 || candidate.ToBeRemoved || candidate.CurrentPlanet != this.CurrentPlanet ||
                            Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, candidate.LocationCenter, this.UnitData.Immutable.CloakingBoostRange ) > this.UnitData.Immutable.CloakingBoostRange ) {
                                this.CloakingBoostObjects.RemoveAt( i );
                                i--;
                        } else {
                            candidate.CloakingNoneSeconds = 0;
                        }
                    }
                }

                // Incoming damage totals are rebuilt at most once per game second, from zero.
                if ( this.LastTotalIncomingShotDamageSetGameSecond < Game.Instance.GameSecond ) {
                    this.LastTotalIncomingShotDamageSetGameSecond = Game.Instance.GameSecond;
                    this.SniperIncomingShotDamage = 0;
                    this.NonSniperIncomingShotDamage = 0;
                    this.IncomingEngineDamage = 0;
                    if ( this.TargetedByShots != null ) {
                        for ( Int32 i = 0; i < this.TargetedByShots.Count; i++ ) {
                            OtherObject shot = this.TargetedByShots[i];                            
                            // Counter shots and shots being countered are skipped and stay in the
                            // list. Shots that are off-planet, removed, no longer aimed at or
                            // blocked by this unit, or whose target was set before second 3 are
                            // detached, marked for removal and dropped, with i stepped back.
                            if ( shot.MobileData.ShotData.IsCounterShot || shot.MobileData.ShotData.IsShotBeingCountered ) {//already DONE, most likely
                                //already handled it earlier, should have removed it from this list, most likely
                            } else if ( shot.CurrentPlanet != this.CurrentPlanet || shot.ToBeRemoved || 
                                (shot.MobileData.ShotData.FGObjectToKill != this && shot.MobileData.ShotData.ShotBlockedForceField != this) || 
                                shot.MobileData.ShotData.LastShotObjectToKillSetGameSecond < 3 ) {
                                //don't allow stale damage to still be alive in this structure... we cannot properly track it.
                                shot.SetShotObjectToKill( null, null, false, 0, 0, null );
                                shot.ToBeRemoved = true;
                                if ( this.TargetedByShots.Contains( shot ) ) {
                                    this.TargetedByShots.Remove( shot );
                                }
                                i--;
                            } else {
                                // A shot with an attack range above 10000000 counts as sniper
                                // damage, and any other shot counts as non-sniper damage. Engine
                                // damage is summed from all kept shots, and the health
                                // recalculation afterwards uses the new totals.
                                if ( shot.MobileData.ShotData.ShotAttackRange > 10000000 ) {
                                    this.SniperIncomingShotDamage += shot.MobileData.ShotData.ShotDamage;
                                } else {
                                    this.NonSniperIncomingShotDamage += shot.MobileData.ShotData.ShotDamage;
                                }
                                this.IncomingEngineDamage += shot.MobileData.ShotData.ShotEngineDamage;
                            }
                        }
                    }
                    this.RecalculateHealthAfter();
                }
                
                // The human-only attack-reducing field link is dropped when its source dies, is
                // removed, leaves the planet, or no longer covers this unit. If that source was
                // also the main protecting field, that link is cleared too. Units flagged to retry
                // then request an immediate protection retry.
                if ( this.ProtectingHumanOnlyAttackReducingForceField != null ) {
                    if ( this.ProtectingHumanOnlyAttackReducingForceField.Health <= 0 || this.ProtectingHumanOnlyAttackReducingForceField.ToBeRemoved ||
                        this.ProtectingHumanOnlyAttackReducingForceField.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingHumanOnlyAttackReducingForceField.LocationCenter, this.ProtectingHumanOnlyAttackReducingForceField.CurrentForceFieldRadius ) ) {
                            if ( this.ProtectingForceField == this.ProtectingHumanOnlyAttackReducingForceField ) {
                                this.ProtectingForceField = null;
                            }
                            this.ProtectingHumanOnlyAttackReducingForceField = null;
                            if ( this.UnitData.Immutable.RetryProtectionsImmediatelyAfterLosingForcefieldProtections ) {
                                this.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
                            }
                    }
                }
                // The main field link is checked only when it is a different object, because the
                // case where both links share a source was handled just above.
                if ( this.ProtectingForceField != null && this.ProtectingForceField != this.ProtectingHumanOnlyAttackReducingForceField ) {
                    if ( this.ProtectingForceField.Health <= 0 || this.ProtectingForceField.ToBeRemoved ||
                        this.ProtectingForceField.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingForceField.LocationCenter, this.ProtectingForceField.CurrentForceFieldRadius ) ) {
                            this.ProtectingForceField = null;
                            if ( this.UnitData.Immutable.RetryProtectionsImmediatelyAfterLosingForcefieldProtections ) {
                                this.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
                            }
                    }
                }

                // The exo-shield link is dropped only on death or removal, with no planet or range
                // test.
                if ( this.CurrentExoShield != null ) {
                    if ( this.CurrentExoShield.Health <= 0 || this.CurrentExoShield.ToBeRemoved ) {
                        this.CurrentExoShield = null;
                    }
                }
                // Counter-protector links are dropped on the same conditions as the field links,
                // with range measured by each protector's own CounterShooterRadius. The same check
                // repeats for each protector link below.
                if ( this.ProtectingCounterMissile != null ) {
                    if ( this.ProtectingCounterMissile.Health <= 0 || this.ProtectingCounterMissile.ToBeRemoved ||
                        this.ProtectingCounterMissile.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingCounterMissile.LocationCenter, this.ProtectingCounterMissile.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingCounterMissile = null;
                    }
                }
                // Finite counters are kept in a list, so removal steps i back to avoid skipping
                // the next entry.
                if ( this.ProtectingFiniteCounters != null && this.ProtectingFiniteCounters.Count > 0 ) {
                    for ( Int32 i = 0; i < this.ProtectingFiniteCounters.Count; i++ ) {
                        ForegroundObject counter = this.ProtectingFiniteCounters[i];
                        if ( counter.Health <= 0 || counter.ToBeRemoved ||
                            counter.CurrentPlanet != this.CurrentPlanet ||
                            !Mat.BasicRangeCheck( this.LocationCenter, counter.LocationCenter, counter.UnitData.Immutable.CounterShooterRadius ) ) {
                                this.ProtectingFiniteCounters.RemoveAt( i );
                                i--;
                        }
                    }
                }
                if ( this.ProtectingCounterDarkMatter != null ) {
                    if ( this.ProtectingCounterDarkMatter.Health <= 0 || this.ProtectingCounterDarkMatter.ToBeRemoved ||
                        this.ProtectingCounterDarkMatter.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingCounterDarkMatter.LocationCenter, this.ProtectingCounterDarkMatter.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingCounterDarkMatter = null;
                    }
                }
                if ( this.ProtectingCounterSniper != null ) {
                    if ( this.ProtectingCounterSniper.Health <= 0 || this.ProtectingCounterSniper.ToBeRemoved ||
                        this.ProtectingCounterSniper.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingCounterSniper.LocationCenter, this.ProtectingCounterSniper.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingCounterSniper = null;
                    }
                }
                if ( this.ProtectingLaserReducer != null ) {
                    if ( this.ProtectingLaserReducer.Health <= 0 || this.ProtectingLaserReducer.ToBeRemoved ||
                        this.ProtectingLaserReducer.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingLaserReducer.LocationCenter, this.ProtectingLaserReducer.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingLaserReducer = null;
                    }
                }
                if ( this.ProtectingCounterAll != null ) {
                    if ( this.ProtectingCounterAll.Health <= 0 || this.ProtectingCounterAll.ToBeRemoved ||
                        this.ProtectingCounterAll.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingCounterAll.LocationCenter, this.ProtectingCounterAll.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingCounterAll = null;
                    }
                }
                if ( this.ProtectingDecoyMissile != null ) {
                    if ( this.ProtectingDecoyMissile.Health <= 0 || this.ProtectingDecoyMissile.ToBeRemoved ||
                        this.ProtectingDecoyMissile.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingDecoyMissile.LocationCenter, this.ProtectingDecoyMissile.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingDecoyMissile = null;
                    }
                }
                if ( this.ProtectingDecoyLaser != null ) {
                    if ( this.ProtectingDecoyLaser.Health <= 0 || this.ProtectingDecoyLaser.ToBeRemoved ||
                        this.ProtectingDecoyLaser.CurrentPlanet != this.CurrentPlanet ||
                        !Mat.BasicRangeCheck( this.LocationCenter, this.ProtectingDecoyLaser.LocationCenter, this.ProtectingDecoyLaser.UnitData.Immutable.CounterShooterRadius ) ) {
                            this.ProtectingDecoyLaser = null;
                    }
                }

                // Once the unit's age exceeds the set number of seconds, it destroys its planet
                // and sets its own health to 0. For example, with a limit of 30 and a unit present
                // since second 100, this happens at second 131. The call expects the unit to have
                // a planet.
                if ( this.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds > 0 ) {
                    if ( Game.Instance.GameSecond - this.ExistedSinceGameSecond > this.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds ) {
                        this.CurrentPlanet.DestroyPlanet( true, true, false, false, false );
                        this.SetHealth( 0, false, false, false, null );
                    }
                }
                // For non-AI scouts in Normal status, a LastScoutedGameSecond below 0 marks a
                // planet never scouted before, so the intel sound plays only on the first visit.
                // Every pass then stamps the second and marks the planet as seen.
                if ( this.CurrentPlanet != null && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus == global::ActionStatus.Normal ) {
                    if ( this.UnitData.Immutable.IsScout ) {
                        if ( this.CurrentPlanet.LastScoutedGameSecond < 0 ) {
                            Game.Instance.PlaySound( "NewPlanetIntel", SoundType.Interface );
                        }
                        this.CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
                        if ( this.CurrentPlanet.HasEverBeenSeen == false ) {
                            this.CurrentPlanet.HasEverBeenSeen = true;
                        }
                        
                    }
                }

                // Metamorphosis at full health requires energy headroom for the new type's use
                // when the owner is a Player. For an AI owner, the type must be flagged to assist
                // construction. Other player types always proceed, and only the host requests the
                // change.
                if ( this.UnitData.Immutable.BecomesAtFullHealth != ForegroundObjectType.None && this.Health >= this.UnitData.MaxHealth ) {
                    Boolean proceed = true;
                    if ( this.UnitData.Player.Type == PlayerType.Player ) {//for people, check energy - AI ignores energy
                        ForegroundUnitType becomesType = this.UnitData.Player.UnitTypes[(Int32)this.UnitData.Immutable.BecomesAtFullHealth];
                        if ( becomesType.EnergyUse > 0 && becomesType.EnergyUse > this.UnitData.Player.GetNetEnergyMinusBuffer() ) {
                            proceed = false;
                        }
                    } else if ( this.UnitData.Player.Type == PlayerType.AI ) {//for AIs, check whether it should adjust to functionality or not.
                        if (!this.UnitData.Immutable.AIAutomaticallyAssistsConstruction) {
                            proceed = false;
                        }
                    }
                    if ( Game.Instance.IsGameHostNonSim && proceed ) {
                        GameCommand gc = GameCommand.Create( GameCommandType.MetamorphoseUnit, false );
                        gc.Fill( -1, this.FGObjectNumber );
                        Game.Instance.RequestGameCommand( gc );
                    }
                }

                // A finished unit with this flag removes itself at once. The host then requests
                // BuildLimitedToCount copies of the limited type at its spot, or one copy when
                // that count is 0 or 1. For example, a count of 3 gives three purchases.
                if ( this.UnitData.Immutable.AutoBuildsLimitedToTypeWhenComplete && !this.IsSelfBuilding ) {
                    // Kill self.
                    this.ToBeRemoved = true;
                    this.SetHealth( 0, false, false, false, null );

                    // See if we need to spawn more.
                    if ( Game.Instance.IsGameHostNonSim && this.UnitData.Immutable.BuildLimitedToType != ForegroundObjectType.None ) {
                        Int32 howManyToBuild = 1;
                        if ( this.UnitData.Immutable.BuildLimitedToCount > 1 ) {
                            howManyToBuild = this.UnitData.Immutable.BuildLimitedToCount;
                        }
                        for ( Int32 i = 0; i < howManyToBuild; i++ ) {
                            GameCommand gc = GameCommand.Create( GameCommandType.AIBuyShip, false );
                            gc.Fill( -1, (Int32)this.UnitData.Immutable.BuildLimitedToType, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33 );
                            Game.Instance.RequestGameCommand( gc );
                        }
                        
                    }
                }

                if (this.UnitData.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None) {
                    if ( RecalculateFull && !Game.Instance.IsExportingUnitRelativeChart ) {//since this is a conditional autobuy, we don't run the full logic, there's no need unless it explodes
                        // The eye triggers when enemy human units outnumber twice the allied
                        // units. For example, with 10 allied units, 21 enemies trigger it and 20
                        // do not. difference is that surplus: 25 enemies against 10 allied gives
                        // 5.
                        Boolean isTriggered = this.CurrentPlanet != null && this.CurrentRollup != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.CurrentRollup.EnemyHumanUnits.Count > this.CurrentRollup.AlliedUnits.Count + this.CurrentRollup.AlliedUnits.Count;
                        Int32 difference = this.CurrentRollup == null ? 0 : this.CurrentRollup.EnemyHumanUnits.Count - ( this.CurrentRollup.AlliedUnits.Count + this.CurrentRollup.AlliedUnits.Count );
                        if ( this.UnitData.Immutable.AIEyeBehaviorType.Contains( AIEyeBehaviorType.StandardSpawning ) ) {
                            if ( isTriggered ) {
                                // The budget is difference times the Fighter's strength, halved.
                                // The per-unit cap is twice that strength, but never more than the
                                // budget. For example, a difference of 5 and a strength of 10 give
                                // a budget of 25 and a cap of 20.
                                FInt spentBudget = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.Fighter].StrengthIgnoringMark;//battleship
                                FInt howMuchBudget = (FInt)difference;
                                howMuchBudget *= spentBudget;
                                howMuchBudget /= (FInt)2;

                                FInt maxStrengthInindividual = spentBudget * (FInt)2;
                                if ( maxStrengthInindividual > howMuchBudget ) {
                                    maxStrengthInindividual = howMuchBudget;
                                }

                                // Tech levels 1 to 4 map to the base buy category of the same
                                // index, and any other level uses index 17. Only a non-null
                                // category with subtypes is used.
                                Int32 techLevel = this.UnitData.Player.AITechLevel + 1;
                                Buy whichCategory = null;
                                switch ( techLevel ) {
                                    case 1:
                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[1];
                                        break;
                                    case 2:
                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[2];
                                        break;
                                    case 3:
                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[3];
                                        break;
                                    case 4:
                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[4];
                                        break;
                                    default:
                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[17];
                                        break;
                                }
                                if ( whichCategory != null ) {
                                    if ( whichCategory.SubTypes.Count > 0 ) {



                                        ForegroundUnitType whichUnit = null;

                                        Int32 retryCount = 100;
                                        Int32 retryCountRemaining = retryCount;
                                        // Each draw picks a random subtype. One stronger than the
                                        // cap costs a retry, and 100 rejections in a row end the
                                        // loop. An accepted unit subtracts its strength and resets
                                        // the retries, so the last purchase can push the budget
                                        // below zero. For example, 25 minus 15 leaves 10, and a
                                        // second 15 leaves -5.
                                        while ( howMuchBudget > 0 ) {
                                            whichUnit = this.UnitData.Player.UnitTypes[(Int32)whichCategory.SubTypes[Game.Instance.GameRandomSim.Next( 0, whichCategory.SubTypes.Count )]];
                                            FInt strengthOfCandidate = whichUnit.StrengthIgnoringMark;
                                            if ( strengthOfCandidate > maxStrengthInindividual ) {
                                                retryCountRemaining--;
                                                if ( retryCountRemaining <= 0 ) {
                                                    break;
                                                }
                                                continue;
                                            }

                                            howMuchBudget -= strengthOfCandidate;

                                            // The random draws and planet bookkeeping run on every
                                            // machine, and only the purchase request is limited to
                                            // the host.
                                            if ( Game.Instance.IsGameHostNonSim ) {
                                                GameCommand gc = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                                gc.Fill( -1, (Int32)whichUnit.Immutable.Type, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -38 );
                                                Game.Instance.RequestGameCommand( gc );
                                            }

                                            this.CurrentPlanet.LocalPlayerLastAutoSpawnedNonSim = Game.Instance.GameSecond;
                                            this.CurrentPlanet.LocalPlayerLastAutoSpawnTypeNonSim = this.UnitData.Immutable.Type;
                                            this.CurrentPlanet.LocalPlayerLastAutoSpawnHowFarOverThreshold = difference;
                                            retryCountRemaining = retryCount;
                                        }
                                    }
                                }
                            }
                        }
                        if ( this.UnitData.Immutable.AIEyeBehaviorType.Contains( AIEyeBehaviorType.StandsDownWhenNotTriggered ) ) {
                            // A stand-down eye's buy queue follows the trigger directly, so it
                            // builds only while triggered.
                            this.IsBuyQueueEnabled = isTriggered;
                            if ( isTriggered ) {
                                this.CurrentPlanet.LocalPlayerLastAutoSpawnedNonSim = Game.Instance.GameSecond;
                                this.CurrentPlanet.LocalPlayerLastAutoSpawnTypeNonSim = this.UnitData.Immutable.Type;
                                this.CurrentPlanet.LocalPlayerLastAutoSpawnHowFarOverThreshold = difference;
                                switch ( this.UnitData.Immutable.Type ) {
                                    // A triggered NuclearEye with its ability ready raises AI
                                    // progression by 50, destroys its planet and starts its
                                    // recharge.
                                    case ForegroundObjectType.NuclearEye:
                                        if ( this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0 ) {
                                            Player.IncrementAIProgression( 50, Language.Current.GetValue( "AIPChangeDescription_DetonationOf" ) + " " + this.UnitData.Immutable.ShortName );
                                            this.CurrentPlanet.DestroyPlanet( true, true, true, true, true );
                                            this.SetAbilityRecharge( false );
                                        }
                                        break;
                                    case ForegroundObjectType.ThreateningEye:
                                        if ( this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0 ) {
                                            // temp_EligibleSpawnTargets is a shared static list.
                                            // It is cleared before being filled and again after
                                            // use, so no entries leak into other callers. It
                                            // collects every planet's command station on this
                                            // unit's team.
                                            ForegroundObject.temp_EligibleSpawnTargets.Clear();
                                            Planet planet = null;
                                            for ( Int32 i = 0; i < Game.Instance.planets.Count; i++ ) {
                                                planet = Game.Instance.planets[i];
                                                if ( planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.CurrentPlanet != null && Player.AreSameTeam( this.UnitData.PlayerNumber, planet.OrbitalCommandStation.UnitData.PlayerNumber ) ) {
                                                    ForegroundObject.temp_EligibleSpawnTargets.Add( planet.OrbitalCommandStation );
                                                }
                                            }
                                            if ( ForegroundObject.temp_EligibleSpawnTargets.Count > 0 ) {
                                                planet = this.CurrentPlanet;

                                                Buy whichCategory = null;
                                                Int32 techLevel = this.UnitData.Player.AITechLevel + 1;
                                                // The tech level is the AI's level plus one, forced
                                                // to 5 on core AI planets and home planets, then
                                                // clamped to the range 1 to 5. Level 5 maps to base
                                                // category 17.
                                                if ( planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0 ) {
                                                    techLevel = 5;
                                                }
                                                if ( techLevel > 5 ) {
                                                    techLevel = 5;
                                                }
                                                if ( techLevel < 1 ) {
                                                    techLevel = 1;
                                                }
                                                switch ( techLevel ) {
                                                    case 1:
                                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[1];
                                                        break;
                                                    case 2:
                                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[2];
                                                        break;
                                                    case 3:
                                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[3];
                                                        break;
                                                    case 4:
                                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[4];
                                                        break;
                                                    case 5:
                                                        whichCategory = this.UnitData.Player.AIBuyCategoriesBase[17];
                                                        break;
                                                }
                                                if ( whichCategory != null ) {
                                                    if ( whichCategory.SubTypes.Count > 0 ) {
                                                        // The budget is AI difficulty times 10 times the
                                                        // handicap multiplier, divided by the strength of
                                                        // one randomly chosen subtype. The quantity is its
                                                        // integer value, raised to at least 1. Every unit is
                                                        // bought at a single randomly chosen allied station.
                                                        FInt budget = this.UnitData.Player.AIDifficulty * (FInt)10 * this.UnitData.Player.GetHandicapMultiplier( false );



                                                        ForegroundObjectType whichType = whichCategory.SubTypes[Game.Instance.GameRandomSim.Next( 0, whichCategory.SubTypes.Count )];
                                                        ForegroundUnitType whichUnit = this.UnitData.Player.UnitTypes[(Int32)whichType];
                                                        budget /= whichUnit.StrengthIgnoringMark;
                                                        Int32 quantity = budget.IntValue;
                                                        if ( quantity < 1 ) {
                                                            quantity = 1;
                                                        }

                                                        ForegroundObject chooseOne = ForegroundObject.temp_EligibleSpawnTargets[Game.Instance.GameRandomSim.Next( 0, ForegroundObject.temp_EligibleSpawnTargets.Count )];
                                                        for ( Int32 i = 0; i < quantity; i++ ) {
                                                            if ( Game.Instance.IsGameHostNonSim ) {
                                                                GameCommand gc = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                                                gc.Fill( -1, (Int32)whichType, this.UnitData.PlayerNumber, chooseOne.CurrentPlanet.PlanetNumber, chooseOne.LocationCenter.X, chooseOne.LocationCenter.Y, -570 );
                                                                Game.Instance.RequestGameCommand( gc );
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            ForegroundObject.temp_EligibleSpawnTargets.Clear();

                                            // The recharge starts whenever the ability was ready,
                                            // even if no station or category allowed a spawn.
                                            this.SetAbilityRecharge( false );
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                //In keeping with FG's paradigm of really avoiding logic on the main thread, particularly in commonly
                //used places, we instead do this during DoRecalculations, so that this isn't actually done during DoLogic
                if ( this.UnitData.Immutable.IsBugsprayerForBugsprayPurposes && this.CurrentPlanet != null) {
                    Int32 activeBugs = 0;
                    for ( Int32 i = 0; i < this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Count; i++ ) {
                        ForegroundObject enemy = this.CurrentPlanet.FgBugsForBugsprayPurposesUnits[i];
                        if ( enemy.GetIsOnPlayersTeam(this.UnitData.PlayerNumber) ) {
                            continue;
                        }
                        if ( enemy.Health <= 0 || enemy.ToBeRemoved ) {
                            continue;
                        }
                        activeBugs++;
                    }
                    if (activeBugs > 40) {
                        for ( Int32 i = 0; i < this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Count; i++ ) {
                            ForegroundObject enemy = this.CurrentPlanet.FgBugsForBugsprayPurposesUnits[i];
                            if ( enemy.Health <= 0 || enemy.ToBeRemoved ) {
                                continue;
                            }
                            enemy.SetHealth(0, false, false, true, null );
                            enemy.Die( DeathCause.BugSpray, this );
                        }
                        ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue( "AIDeployedBugspray" ), this.CurrentPlanet.Name ), ColorMath.LightRed );
                    }
                }

                // Most cases below stop during a load. The warp counterattack guard posts do not,
                // so their death check runs in either mode.
                switch ( this.UnitData.Immutable.Type ) {
                    case ForegroundObjectType.RaidEngine:
                    case ForegroundObjectType.AICoreRaidEngineGuardPost:
                    case ForegroundObjectType.OneShotRaidEngineNoAIP:
                    case ForegroundObjectType.RaidEye:
                    case ForegroundObjectType.CoreRaidEye:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        // Raids need a planet, a warp grid that is not shut down, a ready ability,
                        // no chart export, and more than 60 game seconds elapsed.
                        if ( this.CurrentPlanet != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart ) {
                            if ( Game.Instance.GameSecond > 60 ) {
                                Boolean successfullySpawnedAtLinked = false;
                                // The tech level is the higher of the AI's level and the planet's
                                // original level, forced to 5 on home planets, core AI planets and
                                // for the core raid guard post.
                                Int32 techLevel = this.UnitData.Player.AITechLevel;
                                if ( this.CurrentPlanet.AIOriginalTechLevel > techLevel ) {
                                    techLevel = this.CurrentPlanet.AIOriginalTechLevel;
                                }
                                if ( this.CurrentPlanet.PlayerHomePlanet >= 0 || this.CurrentPlanet.IsCoreAIPlanet || this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost ) {
                                    techLevel = 5;
                                }
                                // Only units with no AI-eye behaviour raid linked planets. Offroad
                                // links are skipped. An AI-owned link needs at least one
                                // Normal-status enemy human military unit present, while a link
                                // with no station or a non-AI station always qualifies. Only the
                                // first qualifying link gets a wave.
                                Boolean areRaidsEnabled = this.UnitData.Immutable.AIEyeBehaviorType == AIEyeBehaviorType.None;//it's only suppressed if it's an AIEye with raids disabled
                                if ( areRaidsEnabled ) {
                                    for ( Int32 i = 0; i < this.CurrentPlanet.LinkedPlanets.Count; i++ ) {
                                        Planet linked = this.CurrentPlanet.LinkedPlanets[i];
                                        if ( linked.IsOffroad ) {
                                            continue;//Don't perform this on offroad planets - that can only harass other offroad planets, now
                                        }
                                        if ( linked.OrbitalCommandStation != null && linked.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) {
                                            List<ForegroundObject> objects = linked.TeamUnits[1].EnemyHumanMilitaryUnits;
                                            if ( objects.Count < 1 ) {
                                                continue;
                                            }
                                            Boolean foundNonTransport = false;
                                            for ( Int32 k = 0; k < objects.Count; k++ ) {
                                                if ( objects[k].ActionStatus == global::ActionStatus.Normal ) {
                                                    foundNonTransport = true;
                                                    break;
                                                }
                                            }
                                            if ( !foundNonTransport ) {
                                                continue;
                                            }
                                        }//Otherwise it's the player, where they're obviously a human player for sure at this point

                                        // strengthMulti evaluates to 2 for every type here.
                                        FInt strengthMulti = this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost ? FInt.FromParts( 2, 0 ) : FInt.FromParts( 2, 0 );
                                        Boolean didLogStuff = false;
                                        if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
                                            Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", "Triggering " + this.UnitData.Immutable.Type + " for linked planet " + linked.Name + ", wave size factor: " + strengthMulti.ReadableString + " ; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) );
                                            didLogStuff = true;
                                        }
                                        successfullySpawnedAtLinked = true;
                                        if ( Game.Instance.IsGameHostNonSim ) {
                                            StringBuilder lots = null;
                                            if ( didLogStuff ) {
                                                lots = new StringBuilder();
                                            }
                                            // The player-count factor equals the total of human
                                            // players and extra homeworlds when that total is
                                            // above 1, so three gives 3. Wave strength is 2 times
                                            // the base wave strength times that factor, launching
                                            // 60 seconds from now.
                                            FInt multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts = Mat.One;
                                            if ( Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1 ) {
                                                multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts += Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1;
                                            }
                                            WaveLogic.CreateWaveToPlanet( this.UnitData.Player, linked, this.CurrentPlanet, Game.Instance.GameSecond + 60, this.UnitData.Player.AIProgressionLevelEffective, techLevel, strengthMulti * this.UnitData.Player.GetBaseWaveStrength( null ) * multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts, ForegroundObjectType.None, false, this.UnitData.Immutable.ShortName, WaveOverrideType.None, true, lots );
                                        }
                                        break;//just do one AI's worth at the most
                                    }
                                }
                                // Without a linked target, the unit's own planet gets a wave when
                                // it holds more than one enemy human military unit, has no
                                // station, or has a non-AI station. With exactly one such unit
                                // under an AI station, that unit must be in Normal status.
                                if ( !successfullySpawnedAtLinked ) {
                                    //Check own planets
                                    List<ForegroundObject> objects = this.CurrentPlanet.TeamUnits[1].EnemyHumanMilitaryUnits;
                                    Boolean isAWorldWorthSpawning = objects.Count > 1 || this.CurrentPlanet.OrbitalCommandStation == null || this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI;
                                    if ( !isAWorldWorthSpawning ) {
                                        for ( Int32 i = 0; i < objects.Count; i++ ) {
                                            if ( objects[i].ActionStatus == global::ActionStatus.Normal ) {
                                                isAWorldWorthSpawning = true;
                                                break;
                                            }
                                        }
                                    }
                                    if ( isAWorldWorthSpawning ) {
                                        FInt strengthMulti = this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost ? FInt.FromParts( 2, 0 ) : FInt.FromParts( 2, 0 );
                                        Boolean didLogStuff = false;
                                        if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
                                            Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", "Triggering " + this.UnitData.Immutable.Type + " for own planet " + this.CurrentPlanet.Name + ", wave size factor: " + strengthMulti.ReadableString + " ; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) );
                                            didLogStuff = true;
                                        }
                                        successfullySpawnedAtLinked = true;
                                        if ( Game.Instance.IsGameHostNonSim ) {
                                            StringBuilder lots = null;
                                            if ( didLogStuff ) {
                                                lots = new StringBuilder();
                                            }
                                            FInt multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts = Mat.One;
                                            if ( Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1 ) {
                                                multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts += Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1;
                                            }
                                            WaveLogic.CreateWaveToPlanet( this.UnitData.Player, this.CurrentPlanet, this.CurrentPlanet, Game.Instance.GameSecond + 60, this.UnitData.Player.AIProgressionLevelEffective, techLevel, strengthMulti * this.UnitData.Player.GetBaseWaveStrength( null ) * multiplyStrengthToKeepItConsistentOverDifferentHumanPlayerCounts, ForegroundObjectType.None, false, this.UnitData.Immutable.ShortName, WaveOverrideType.None, true, lots );
                                        }
                                    }
                                }
                                // A successful spawn kills the one-shot engine. Every other raid
                                // type starts its recharge instead.
                                if ( successfullySpawnedAtLinked ) {

                                    if ( this.UnitData.Immutable.Type == ForegroundObjectType.OneShotRaidEngineNoAIP ) {
                                        this.Die( DeathCause.OneShotRaidEnginePostUse, null );
                                    } else {
                                        this.SetAbilityRecharge( true );
                                    }
                                }
                            }
                        }
                        break;
                    case ForegroundObjectType.AICoreCrossPlanetAttackGuardPost:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        // After 60 seconds, any enemy human military on the planet triggers a
                        // cross-planet attack 10 seconds later and starts the recharge.
                        if ( this.CurrentPlanet != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart ) {
                            if ( Game.Instance.GameSecond > 60 ) {
                                if ( this.CurrentPlanet.TeamUnits[1].EnemyHumanMilitaryUnits.Count >= 1 ) {
                                    WaveLogic.TriggerCPA( this.UnitData.Player, this.CurrentPlanet.PlanetNumber, Game.Instance.GameSecond + 10, this.UnitData.Immutable.ShortName, false, false );
                                    this.SetAbilityRecharge( true );
                                }
                            }
                        }
                        break;
                    case ForegroundObjectType.AIWarpCounterattackGuardPost:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                        // These guard posts die once their planet is controlled by another team,
                        // and this check runs even during a load.
                        if ( this.CurrentPlanet != null && !Player.AreSameTeam( this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber ) ) {
                            this.Die( DeathCause.LackOfAlliedCommandStation, null );
                        }
                        break;
                    case ForegroundObjectType.AIBarracks:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        // Barracks with contents deploy everything when hurt, when on a planet
                        // controlled by another team, or when the planet's AI home station has a
                        // temporary invincibility count of 2 or less. The barracks dies right
                        // after deploying.
                        if ( this.CurrentPlanet != null && this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0 ) {
                            Boolean shouldDeploy = this.Health < this.UnitData.MaxHealth;//Deploy if hurt
                            if ( !shouldDeploy && !Player.AreSameTeam( this.UnitData.PlayerNumber, this.CurrentPlanet.ControllingPlayer ) ) {
                                shouldDeploy = true;//Deploy if on an enemy planet
                            }
                            if ( !shouldDeploy ) {
                                if ( this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation && this.CurrentPlanet.OrbitalCommandStation.GetTemporaryExternalInvincibilityCount() <= 2 ) {
                                    shouldDeploy = true;//Deploy if weakened home planet... keep it from getting caught at the gate, AI!
                                }                                
                            }
                            if ( shouldDeploy ) {
                                this.CarrierOrBarracksDeploy( this.CurrentPlanet, this.CurrentRollup, this.UnitData.Player, 0, false );
                                this.Die( DeathCause.FullyDeployedCarrierOrBarracks, null );
                            }
                        }
                        break;
                    case ForegroundObjectType.AICarrier:
                    case ForegroundObjectType.AICarrierII:
                    case ForegroundObjectType.AICarrierIII:
                    case ForegroundObjectType.AICarrierIV:
                    case ForegroundObjectType.AICarrierV:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        if ( this.CurrentPlanet != null && this.CurrentRollup != null && this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0 ) {
                            //The idea here is that the planet strength is on a log scale, and we want to have all spawned planetary carriers to regroup at a larger strength level each time, in order to make a single large assault wave that
                            //will hit the human if he attacks.  Additionally, if it was a defeat, we want to spawn another batch to head towards him.  Lastly, if there's a significant audience of human military present, we want to have the carriers return.
                            Int32 carrierSize = 250;
                            // The size is chosen by comparing human strength with shifted AI
                            // strength. Above a half gives 2000, above a quarter 1500, above an
                            // eighth 1000, above a sixteenth 500, and otherwise 250. For example,
                            // with AI strength 1600 and human strength 500, 500 beats 400 but not
                            // 800, so the size is 1500.
                            if ( this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 1 ) {
                                carrierSize = 2000;
                            } else if ( this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 2 ) {
                                carrierSize = 1500;
                            } else if ( this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 3 ) {
                                carrierSize = 1000;
                            } else if ( this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 4 ) {
                                carrierSize = 500;
                            }

                            // The margin is a fifth of the size, clamped to between 50 and 100.
                            // Size 1500 gives 100 and a spawn threshold of 1400. Size 250 gives 50
                            // and a threshold of 200.
                            Int32 threshold = carrierSize / 5;
                            if ( threshold < 50 ) {
                                threshold = 50;//if the planet strength is absurdly low, we still want SOME minimal requirement, or there'll be way too many carriers... this accomplishes that without getting weird
                            } else if ( threshold > 100 ) {
                                threshold = 100;//if the planet strength is too high, we want to dial things down so that we aren't getting aggravatingly large groups that the player doesn't get to see
                            }
                            Int32 thresholdToSpawnAnother = carrierSize - threshold;

                            if ( this.CurrentRollup.AlliedUnits.Count < thresholdToSpawnAnother ) {//count the carrier itself
                                // A carrier deploys when the human is strong or the planet belongs
                                // to another team, when there are enemies or a station, and when
                                // at least 2 seconds have passed since the last deployment. It
                                // deploys only the shortfall up to its size, and dies only when
                                // the deploy call returns true.
                                if ( ( this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 2 ||
                                    !Player.AreSameTeam( this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber ) ) && //if the human is close, or we should defend an enemy planet
                                    ( this.CurrentRollup.EnemyMilitaryNonMines.Count > 0 || this.CurrentPlanet.OrbitalCommandStation != null ) && //and either there's an enemy around to attack, or this is a base
                                    Game.Instance.GameSecond - this.CurrentPlanet.LastCarrierDeployedSecondSim >= 2 ) {//and it's somewhat safe to deploy new units, avoid a log jam
                                    Int32 stillNeeded = carrierSize - CurrentRollup.AlliedUnits.Count;
                                    if ( this.CarrierOrBarracksDeploy( this.CurrentPlanet, this.CurrentRollup, this.UnitData.Player, stillNeeded, true ) ) {
                                        this.Die( DeathCause.FullyDeployedCarrierOrBarracks, null );
                                    }
                                }
                            }
                        }
                        break;
                    case ForegroundObjectType.AISuperTerminal:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        // When the ability is ready on a planet a human has ever controlled, each
                        // tick adds 1 AI progression and a -2 alert, and raises every player's
                        // NegativeAIProgressionOffset by 2. The response tick receives
                        // AbilityRechargeSeconds by reference, so it can change the recharge that
                        // was just set.
                        if ( RecalculateFull && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0 && this.CurrentPlanet.HasEverBeenControlledByHumanPlayer && !Game.Instance.IsExportingUnitRelativeChart ) {
                            this.SetAbilityRecharge( true );
                            Player.IncrementAIProgression( 1, Language.Current.GetValue( "AIPChangeDescription_SuperTerminal" ) );
                            Player.AddAIProgressionAlert( -2, Game.Instance.GameSecond, Language.Current.GetValue( "AIPChangeDescription_SuperTerminal" ) );
                            foreach ( Player player in Game.Instance.players ) {
                                player.NegativeAIProgressionOffset += 2;
                            }
                            HackingLogic.Instance.RecordSuperTerminalTick();
                            this.CurrentPlanet.SuperterminalTicksToDoAfterSuperterminalDies++;
                            this.CurrentPlanet.DoSuperterminalHackResponseTick( this.LocationCenter, ref this.AbilityRechargeSeconds, false );
                        }
                        break;
                    case ForegroundObjectType.RebellingHumanColony:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        // Once the fail count passes the timer, every enemy military unit in the
                        // rollup with Normal or roamer behaviour is set to Normal. Its commands
                        // are cleared and it is ordered to attack this colony, on every full pass.
                        if ( this.CurrentRollup != null && InvisibilityCloakFailCount > UnitData.Immutable.InvisibilityCloakTimer ) {//this means that we're now decloaked
                            List<ForegroundObject> enemies = CurrentRollup.EnemyMilitary;
                            for ( Int32 i = 0; i < enemies.Count; i++ ) {
                                ForegroundObject enemy = enemies[i];
                                if ( enemy.AIBehaviorType == global::AIBehaviorType.Normal || enemy.AIBehaviorType == global::AIBehaviorType.PlantaryRoamer ) {
                                    enemy.AIBehaviorType = global::AIBehaviorType.Normal;
                                    enemy.ClearCommands( true, false, false, false );//To really force it, don't wait for AI behavior type changing, if it's currently in a rally sequence or the like
                                    enemy.SetObjectToKill( this, true, "rhc", true );
                                }
                            }
                        }
                        break;
                    case ForegroundObjectType.DysonSphereGolem:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        {
                            // maxOnMap starts from the effective AI progression of player slot 8,
                            // and the option value picks the wait time and a quarter-based
                            // multiplier. For example, with a level of 100, value 7 gives 12
                            // seconds and a cap of 175. Value 3 gives 27 seconds and 75, because
                            // the integer multiply runs before the divide. Values outside 1 to 10
                            // keep 20 seconds and the full level.
                            Int32 dysonWaitSeconds = 20;
                            Int32 maxOnMap = Game.Instance.players[8].AIProgressionLevelEffective;
                            switch ( Game.Instance.Options.AIMinorFactions[5] ) {
                                case 1:
                                    dysonWaitSeconds = 80;
                                    maxOnMap /= 4;
                                    break;
                                case 2:
                                    dysonWaitSeconds = 40;
                                    maxOnMap /= 2;
                                    break;
                                case 3:
                                    dysonWaitSeconds = 27;
                                    maxOnMap *= 3;
                                    maxOnMap /= 4;
                                    break;
                                case 4:
                                    dysonWaitSeconds = 20;
                                    break;
                                case 5:
                                    dysonWaitSeconds = 17;
                                    maxOnMap *= 5;
                                    maxOnMap /= 4;
                                    break;
                                case 6:
                                    dysonWaitSeconds = 15;
                                    maxOnMap *= 6;
                                    maxOnMap /= 4;
                                    break;
                                case 7:
                                    dysonWaitSeconds = 12;
                                    maxOnMap *= 7;
                                    maxOnMap /= 4;
                                    break;
                                case 8:
                                    dysonWaitSeconds = 10;
                                    maxOnMap *= 2;
                                    break;
                                case 9:
                                    dysonWaitSeconds = 8;
                                    maxOnMap *= 9;
                                    maxOnMap /= 4;
                                    break;
                                case 10:
                                    dysonWaitSeconds = 6;
                                    maxOnMap *= 10;
                                    maxOnMap /= 4;
                                    break;
                            }
                            // LastRebuildGameSecond is shared with the build-point logic, and the
                            // wait is strictly greater. With 20 seconds, a golem stamped at second
                            // 100 spawns again at 121.
                            if ( this.CurrentRollup != null && this.CurrentPlanet != null && Game.Instance.GameSecond - this.LastRebuildGameSecond > dysonWaitSeconds ) {
                                this.LastRebuildGameSecond = Game.Instance.GameSecond;
                                Boolean isAntagonized = Game.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonAntagonizer ) > 0;
                                Boolean isConverted = Game.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonConverter ) > 0;
                                ForegroundObjectType type = ForegroundObjectType.None;
                                Int32 howManyToSpawn = 0;
                                Int32 ownerPlayerNumber = 0;
                                // Converted wins over antagonized. Converted spawns 8 allied
                                // gatlings, antagonized spawns 2, and either adds 5 when the
                                // planet's station is not AI-owned. Both give the units to player
                                // number 8.
                                if ( isConverted ) {
                                    Int32 totalNumberGatling = 8;
                                    if ( this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI ) {
                                        totalNumberGatling += 5;
                                    }
                                    type = ForegroundObjectType.DysonGatlingAIAlly;
                                    howManyToSpawn = totalNumberGatling;
                                    ownerPlayerNumber = 8;
                                } else if ( isAntagonized ) {
                                    Int32 totalNumberStriker = 2;
                                    if ( this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI ) {
                                        totalNumberStriker += 5;
                                    }
                                    type = ForegroundObjectType.DysonGatlingAIAlly;
                                    howManyToSpawn = totalNumberStriker;
                                    ownerPlayerNumber = 8;
                                } else {                                    
                                    // With no special state, an AI-owned station spawns one
                                    // DysonGatling for player 0, and only when the rollup has
                                    // allied non-minor-faction units. A non-AI station gets five
                                    // AI-ally gatlings. A planet without a station gets one
                                    // player-ally gatling.
                                    if ( this.CurrentPlanet.OrbitalCommandStation != null ) {
                                        if ( this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) {
                                            if ( this.CurrentRollup.AlliedNonMinorFaction.Count > 0 ) {
                                                type = ForegroundObjectType.DysonGatling;
                                                howManyToSpawn = 1;
                                                ownerPlayerNumber = 0;
                                            } else {
                                                type = ForegroundObjectType.None;
                                                howManyToSpawn = 0;
                                                ownerPlayerNumber = 0;
                                            }
                                        } else {//when player-owned, we want to lower the per-planet limit substantially
                                            type = ForegroundObjectType.DysonGatlingAIAlly;
                                            howManyToSpawn = 5;
                                            ownerPlayerNumber = 8;
                                        }
                                    } else {
                                        type = ForegroundObjectType.DysonGatlingPlayerAlly;
                                        howManyToSpawn = 1;
                                        ownerPlayerNumber = 0;
                                    }
                                }
                                if ( type != ForegroundObjectType.None ) {
                                    // The galaxy-wide cap is checked once per batch, so a batch
                                    // can go past it. For example, with a cap of 10 and 9 present,
                                    // a batch of 8 brings the count to 17.
                                    if ( Game.Instance.GetGalaxyWideCountOfSpecialType( type ) < maxOnMap ) {
                                        for ( Int32 i = 0; i < howManyToSpawn; i++ ) {
                                            if ( Game.Instance.IsGameHostNonSim ) {
                                                GameCommand gc = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                                gc.Fill( -1, (Int32)type, ownerPlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -97 );
                                                Game.Instance.RequestGameCommand( gc );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case ForegroundObjectType.SpireCivilianLeaderOutpost:
                        if ( !IsDuringTheGameAndNotDuringLoad ) {
                            break;
                        }
                        if ( this.CurrentPlanet != null && AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart ) {
                            // After 3600 game seconds with the ability ready, an AI-owned outpost
                            // on a planet with an AI station adds 1 AI progression. In every other
                            // case, it posts a -3 alert and adds 3 to every player's offset. The
                            // recharge starts either way.
                            if ( Game.Instance.GameSecond > 3600 ) {
                                if ( UnitData.Player.Type == PlayerType.AI && CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) {
                                    //give no report, because it's an AI attacking another AI
                                    Player.IncrementAIProgression( 1, Language.Current.GetValue( "AIPChangeDescription_SpireCivilianLeaders" ) );
                                } else {
                                    //report it as behind the fog to the human player
                                    Player.AddAIProgressionAlert( -3, Game.Instance.GameSecond, Language.Current.GetValue( "AIPChangeDescription_SpireCivilianLeaders" ) );
                                    for ( Int32 i = 0; i < Game.Instance.players.Length; i++ ) {
                                        Player player = Game.Instance.players[i];
                                        player.NegativeAIProgressionOffset += 3;
                                    }
                                }

                                this.SetAbilityRecharge( true );
                            }
                        }
                        break;
                }
            }
        }

    }
