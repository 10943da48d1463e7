/*
 * Runs the per-unit side effects of death, the weapon, ability and cloaking recharge timers, a
 * build-point store that releases squadrons, and the travel and chase choices of wardens, enclaves
 * and other minor-faction units. DyingActions applies its effects in a fixed order: feedback
 * amplification credit, splinter scenario notice, ships bought at random from a buy category, a
 * resource grant, the command-station rebuild stall and alarm, and finally a drop.
 * ProcessAbstractedAutoFactoryLogic adds to InternalBuildPoints each call and, once the unit is
 * angered, calls TriggerSpawnOfInternalSquadrons, which spends the whole store. The movement
 * methods turn shortest planet paths into chains of wormhole commands, and the two searches keep
 * their work lists in shared fields that they clear before use. Changes that go through game
 * commands are sent only when IsGameHostNonSim is true, while local state such as build points
 * changes on every caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

public partial class ForegroundObject
{
    /// <summary>
    /// Looks through the finite counters protecting this unit for a module that still has enough counter energy
    /// to deflect a shot from the given shooter.
    /// </summary>
    private ForegroundObject GetEffectiveCounterEnergyShotShooterToActuallyDeflectShot( out int CounterShooterIsFinite_ShotsNeeded, ForegroundObject ObjectFiring )
    {
        // Returns the first module, in counter order and then module order, that has finite
        // counter capacity and at least the needed shots stored in InternalBuildPoints. The out
        // value is -1 when nothing can deflect.
        if ( this.ProtectingFiniteCounters != null )
        {
            // -1 means the shot cost has not been worked out yet, so ComputeShotDamage runs at
            // most once per call, and only when a candidate module exists.
            int shotsNeeded = -1;
            for ( int i = 0; i < this.ProtectingFiniteCounters.Count; i++ )
            {
                ForegroundObject counter = this.ProtectingFiniteCounters[i];
                if ( counter.Modules == null )
                    continue;
                for ( int j = 0; j < counter.Modules.Length; j++ )
                {
                    ForegroundObject module = counter.Modules[j];
                    if ( module == null )
                        continue;
                    // Modules with no finite counter capacity can never deflect, so they are
                    // skipped before the shot cost is computed.
                    if ( module.UnitData.Immutable.MaxFiniteCounterEnergyShots <= 0 )
                        continue;
                    if ( shotsNeeded == -1 )
                    {
                        ForegroundObject objectBeingFiredAt = this;
                        int shieldDrainAmount = 0;
                        int shieldContribution = 0;
                        bool isHacked = false;
                        // The shooter works out its own shot against this unit, and the result
                        // comes back through the shotsNeeded ref. The drain, contribution and
                        // hacked outputs are discarded here.
                        ObjectFiring.ComputeShotDamage( ref objectBeingFiredAt, null, ref shieldDrainAmount, ref shieldContribution, ref isHacked, ref shotsNeeded, false, true );
                    }
                    // Example: the shot needs 3. A module holding 2 points is skipped, and the
                    // next module holding 5 is returned with an out value of 3.
                    if ( module.InternalBuildPoints < shotsNeeded )
                        continue;
                    CounterShooterIsFinite_ShotsNeeded = shotsNeeded;
                    return module;
                }
            }
        }
        // Reached when there are no protecting counters or no module has enough stored points.
        CounterShooterIsFinite_ShotsNeeded = -1;
        return null;
    }

    /// <summary>
    /// Handles the side effects of this unit dying.
    /// </summary>
    public void DyingActions( int KillingPlayer, bool CanDropOnDeath, DeathCause CauseOfDeath )
    {
        // A unit that is not on a planet gets no death effects, and neither does any unit while
        // the relative chart is being exported.
        if ( this.CurrentPlanet == null || Game.Instance.IsExportingUnitRelativeChart )
            return;
        if ( CurrentRollup != null )
        {
            if ( CurrentRollup.EnemyAttritionEmitters.Count > 0 )
            {
                // Each attrition emitter with a positive multiplier adds this unit's MaxHealth
                // times that multiplier, truncated to int, to the rollup's total. Example: 10000
                // max health and a multiplier of 0.25 add 2500.
                for ( int i = 0; i < CurrentRollup.EnemyAttritionEmitters.Count; i++ )
                {
                    ForegroundObject fgo = CurrentRollup.EnemyAttritionEmitters[i];
                    if ( fgo.UnitData.Immutable.FeedbackAmplificationMultiplier > Mat.Zero )
                        CurrentRollup.TotalAmountOfFeedbackAmplificationToReceive += ( this.UnitData.MaxHealth * fgo.UnitData.Immutable.FeedbackAmplificationMultiplier ).IntValue;
                }
            }
        }
        // Units of any non-default splinter faction tell the offroad scenario holding their planet
        // that they died, if such a scenario exists.
        if ( this.UnitData.Immutable.SplinterFactionType != SplinterFactionType.Default )
        {
            OffroadScenario offroad = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet( this.CurrentPlanet );
            if ( offroad != null )
                offroad.HandleDeathOf( this );
        }

        if ( this.UnitData.Immutable.SpawnsShipsOnDeath )
        {
            // A negative KillingPlayer means no player got the kill, so spawns through a killer are
            // skipped unless a later case names a player.
            Player spawningPlayer = KillingPlayer >= 0
                ? Game.Instance.players[KillingPlayer] : null;
            // A killer who may not be given ships is replaced by the first player, in array order,
            // who may. If no player qualifies, the killer stays as the recipient.
            if ( spawningPlayer != null && !spawningPlayer.GetMayBeGivenResourcesOrShips() )
            {
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    Player p = Game.Instance.players[i];
                    if ( !p.GetMayBeGivenResourcesOrShips() )
                        continue;
                    spawningPlayer = p;
                    break;
                }
            }
            // These are the defaults: 800 points centred on the dying unit at Z height -33. Types
            // not matched below leave buyCategory null, so nothing spawns for them.
            Buy buyCategory = null;
            FInt pointsToSpend = 800;
            ZenmevelPoint Center = this.LocationCenter;
            int randomZHeightToUse = -33;
            switch ( this.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.ZenithReserveShipsI:
                    buyCategory = DatabaseContent.BuyCategories[49];
                    break;
                case ForegroundObjectType.ZenithReserveShipsII:
                    buyCategory = DatabaseContent.BuyCategories[50];
                    break;
                case ForegroundObjectType.ZenithReserveShipsIII:
                    buyCategory = DatabaseContent.BuyCategories[51];
                    break;
                case ForegroundObjectType.ZenithReserveShipsIV:
                    buyCategory = DatabaseContent.BuyCategories[52];
                    break;
                case ForegroundObjectType.ZenithReserveShipsV:
                    buyCategory = DatabaseContent.BuyCategories[53];
                    break;
                case ForegroundObjectType.DimensionalPrisonController:
                    // Picks one of three buy categories with equal odds, because the draw includes
                    // both 1 and 3.
                    switch ( Game.Instance.GameRandomSim.NextWithInclusiveUpperBound( 1, 3 ) )
                    {
                        case 1:
                            buyCategory = DatabaseContent.BuyCategories[146];
                            break;
                        case 2:
                            buyCategory = DatabaseContent.BuyCategories[147];
                            break;
                        case 3:
                            buyCategory = DatabaseContent.BuyCategories[148];
                            break;
                    }
                    // The prison overrides the defaults. Ships go to player 0 at Z -97 and at a
                    // random point around the origin, with 60000 for both radius arguments. The
                    // budget is 100 points times the scenario difficulty multiplier, for example
                    // 300 at a multiplier of 3.
                    spawningPlayer = Game.Instance.players[0];
                    randomZHeightToUse = -97;
                    Center = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, ZenmevelPoint.ZeroZeroInstance, 60000, 60000, false );
                    pointsToSpend = 100;
                    OffroadScenario offroad = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet( this.CurrentPlanet );
                    if ( offroad != null )
                        pointsToSpend *= offroad.GetDifficultyMultiplier();
                    break;
            }

            if ( spawningPlayer != null && buyCategory != null )
            {
                ForegroundUnitType chosen = null;
                FInt fightersCost = Mat.One;
                // Draws random subtypes until the budget reaches zero or below, so the last ship
                // can overspend. Example: 800 points and capped ships of strength 300 leave 500,
                // then 200, then -100, which gives three ships.
                while ( pointsToSpend > 0 )
                {
                    chosen =
                        spawningPlayer.UnitTypes[
                            (int)buyCategory.SubTypes[Game.Instance.GameRandomSim.Next( 0, buyCategory.SubTypes.Count )] ];
                    // A ship outside the ship cap costs a flat 1. A capped ship costs its
                    // strength.
                    if ( !chosen.Immutable.UsesShipCap )
                        pointsToSpend -= fightersCost;
                    else
                        pointsToSpend -= chosen.StrengthIgnoringMark;
                    // The random draw and the point deduction happen on every machine, but only
                    // the host asks for the ship.
                    if ( Game.Instance.IsGameHostNonSim )
                    {
                        // Buys the chosen unit type for the spawning player on this planet, at
                        // Center and the chosen Z height.
                        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                        command.Fill( -1, (int)chosen.Immutable.Type, spawningPlayer.Number, CurrentPlanet.PlanetNumber, Center.X, Center.Y, randomZHeightToUse );
                        Game.Instance.RequestGameCommand( command );
                    }
                }
            }
        }
        // Resources are granted only when a player got the kill. Only a DistributionNode sets a
        // nonzero amount, and any other type adds 0 metal.
        if ( this.UnitData.Immutable.SpawnsResourcesOnDeath && KillingPlayer >= 0 )
        {
            int amount = 0;
            switch ( this.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.DistributionNode:
                    // The amount comes from Next(600000, 700000), and the alert shows it with
                    // thousands separators.
                    amount = Game.Instance.GameRandomSim.Next( 600000, 700000 );
                    Player.AddGeneralTextAlert( Language.Current.GetValue( "DistributionFound" ) + amount.ToString( "#,##0" ) + " " + Language.Metal, ColorMath.Gold );
                    break;
            }
            // Uses the same fallback as ship spawns: the first player, in array order, who may
            // receive resources.
            Player metalPlayer = Game.Instance.players[KillingPlayer];
            if ( !metalPlayer.GetMayBeGivenResourcesOrShips() )
            {
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    Player p = Game.Instance.players[i];
                    if ( !p.GetMayBeGivenResourcesOrShips() )
                        continue;
                    metalPlayer = p;
                    break;
                }
            }
            metalPlayer.StoredMetal += amount;
        }

        // Deaths from sabotage hacking skip both the rebuild stall and the alarm chance. The
        // resource grant above and the drop below still apply.
        if ( CauseOfDeath == DeathCause.SabotageHackered )
        {
            //do nothing
        }
        else
        {
            this.DyingAction_CheckForStallingHumanCommandStationRebuild();

            switch ( this.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.AlarmPost:
                    // About half of alarm post deaths trigger the alarm on this planet.
                    if ( Game.Instance.GameRandomSim.Next( 0, 100 ) < 50 )
                        TriggerAlarm( this.CurrentPlanet );
                    break;
            }
        }

        // Only the host sends the drop, and only when the caller allows it. The dropped unit
        // belongs to the dying unit's own player and appears at its centre with Z height -1.
        if ( this.UnitData.Immutable.DropsOnDeath != ForegroundObjectType.None && Game.Instance.IsGameHostNonSim
            && CanDropOnDeath )
        {
            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
            command.Fill( -1, (int)this.UnitData.Immutable.DropsOnDeath, this.UnitData.PlayerNumber,
                this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -1 );
            Game.Instance.RequestGameCommand( command );
        }


    }

    /// <summary>
    /// Called by DyingActions. Do not call this otherwise.
    /// </summary>
    public void DyingAction_CheckForStallingHumanCommandStationRebuild()
    {
        // Moves the stall end later only when this unit's stall is longer than the time left.
        // Example: at second 100, stalled until 105, a 20-second stall moves the end to 120, while
        // a 3-second stall changes nothing. A stall that already ended counts as negative time
        // left.
        if ( this.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds >
            this.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil - Game.Instance.GameSecond )
            this.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil =
                Game.Instance.GameSecond +
                this.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds;
    }

    /// <summary>
    /// Sets the fire recharge and last fired variables.
    /// </summary>
    public void SetAttackRecharge( bool SetLastShotFired, bool ShouldSuspendCloaking, bool SetToHalfRechargeInsteadOfFull )
    {
        // LastShotFiredGameSecond updates on every recorded shot, but the sustained-fire start is
        // set only while it is 0.
        if ( SetLastShotFired )
        {
            this.LastShotFiredGameSecond = Game.Instance.GameSecond;
            if ( this.HasBeenFiringAtSameTargetSinceSecond == 0 )
                this.HasBeenFiringAtSameTargetSinceSecond = Game.Instance.GameSecond;
        }
        // Units using reaimable photon lance logic change no recharge or cloaking timers here.
        if ( !this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic )
        {
            int recharge = this.UnitData.AttackRechargeSeconds;
            if ( SetToHalfRechargeInsteadOfFull )
            {
                // Halving uses a right shift, so 7 becomes 3, and 1 would become 0 but is clamped
                // to 1.
                recharge = recharge >> 1;
                if ( recharge < 1 )
                    recharge = 1;

            }
            // Only raises the timer, so a longer recharge already running is never shortened.
            // FullAttackRechargeSeconds always stores the unhalved value from UnitData.
            if ( this.AttackRechargeSeconds < recharge )
            {
                this.AttackRechargeSeconds = recharge;
                this.FullAttackRechargeSeconds = this.UnitData.AttackRechargeSeconds;
            }
            if ( ShouldSuspendCloaking )
            {
                if ( !this.UnitData.Immutable.IsAbsolutelyPositivelyAlwaysCloaked )
                {
                    // Cloaking stays suspended for the full attack recharge plus 8 seconds, for
                    // example 13 for a 5-second recharge. Like the attack timer, this only raises
                    // the unit's and the parent ship's timers.
                    int cloakingRecharge = this.FullAttackRechargeSeconds + 8;
                    if ( cloakingRecharge > this.CloakingRechargeSeconds )
                        this.CloakingRechargeSeconds = cloakingRecharge;
                    if ( this.ParentShip != null && cloakingRecharge > this.ParentShip.CloakingRechargeSeconds )
                        this.ParentShip.CloakingRechargeSeconds = cloakingRecharge;
                }
            }
        }
    }

    /// <summary>
    /// Raises the ability timer to the type's full value and never lowers it. The cloak suspension
    /// is based on the timer after that raise, plus 8 seconds, and is applied to this unit and its
    /// parent ship only when it is longer than theirs.
    /// </summary>
    public void SetAbilityRecharge( bool ShouldSuspendCloaking )
    {
        if ( this.AbilityRechargeSeconds < this.UnitData.Immutable.AbilityRechargeSeconds )
        {
            this.AbilityRechargeSeconds = this.UnitData.Immutable.AbilityRechargeSeconds;
        }
        if ( ShouldSuspendCloaking )
        {
            if ( !this.UnitData.Immutable.IsAbsolutelyPositivelyAlwaysCloaked )
            {
                int cloakingRecharge = this.AbilityRechargeSeconds + 8;
                if ( cloakingRecharge > this.CloakingRechargeSeconds )
                    this.CloakingRechargeSeconds = cloakingRecharge;
                if ( this.ParentShip != null && cloakingRecharge > this.ParentShip.CloakingRechargeSeconds )
                    this.ParentShip.CloakingRechargeSeconds = cloakingRecharge;
            }
        }
    }

    /// <summary>
    /// Run once per game second: the attack, ability and cloaking recharges and the paralysis each
    /// count down by one second and stop at zero.
    /// </summary>
    public void CountDownSecondsTimers()
    {
        if ( this.AttackRechargeSeconds > 0 )
            this.AttackRechargeSeconds--;
        if ( this.AbilityRechargeSeconds > 0 )
            this.AbilityRechargeSeconds--;
        if ( this.ParalysisSeconds > 0 )
            this.ParalysisSeconds--;
        if ( this.CloakingRechargeSeconds > 0 )
            this.CloakingRechargeSeconds--;
        // CloakingNoneSeconds counts down the same way, stopping at zero.
        if ( this.CloakingNoneSeconds > 0 )
            this.CloakingNoneSeconds--;
    }

    /// <summary>
    /// The main work done by the Dormant Ships abilities.
    /// </summary>
    public void ProcessAbstractedAutoFactoryLogic()
    {
        if ( this.CurrentPlanet == null )
            return;

        // Points are added only while below the stored maximum, so one call can go past it.
        // Example: with a maximum of 1000 and 980 stored, adding 50 gives 1030. Full cold storage
        // adds 100 instead of 50, and wardens also add the human extractor count, doubled in cold
        // storage.
        if ( this.InternalBuildPoints < this.UnitData.AbstractedAutoFactoryMaxBuildPointsStored )
        {
            if ( CurrentPlanet.IsFullColdStorage )
            {
                this.InternalBuildPoints += 100;
                if ( this.UnitData.Immutable.IsPreservationWarden )
                    this.InternalBuildPoints += Game.Instance.LastNumberOfHumanControlledExtractors << 1;
            }
            else
            {
                this.InternalBuildPoints += 50;
                if ( this.UnitData.Immutable.IsPreservationWarden )
                    this.InternalBuildPoints += Game.Instance.LastNumberOfHumanControlledExtractors;
            }
        }

        // Calculate amount of availible ships
        int shipsAvailible = this.InternalBuildPoints / this.UnitData.AbstractedAutoFactoryBuildPointsPerShip;
        // Only spawm ships if above threshold
        if ( shipsAvailible >= this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn )
        {
            // Without a rollup no anger checks can run, so the points stay stored.
            if ( this.CurrentRollup == null )
                return;

            // When the rollup reports enemies that should provoke building, units without any of
            // these anger flags return and release nothing.
            if ( this.CurrentRollup.GetHasAnyEnemiesThatShouldProvokeAutoBuilding() )
            {
                if ( !this.UnitData.Immutable.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet
                    && !this.UnitData.Immutable.IsAngeredByAdjacentNonAIPlanet
                    && !this.UnitData.Immutable.IsAngeredByScoutProximity
                    && !this.UnitData.Immutable.IsPreservationWarden
                    && !this.UnitData.Immutable.IsRoamingEnclave
                    )
                    return;
            }

            bool shouldActuallyAutoBuild;
            // Friendly roaming enclaves leave the launch decision entirely to the enclave logic.
            if ( this.UnitData.Immutable.IsRoamingEnclave && this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.PlayerAlly )
            {
                shouldActuallyAutoBuild = MinorFactionLogic_RoamingEnclaves.Instance.GetShouldEnclaveLaunchSquadrons( this );
            }
            else
            {
                shouldActuallyAutoBuild = this.UnitData.Immutable.IsAlwaysAngry;
                // Recent anger is only looked at once the game is past its 11th second.
                if ( !shouldActuallyAutoBuild && Game.Instance.GameSecond > 11 )
                {
                    // The unit stays angry for 10 seconds after it or its guarded object was last
                    // angered.
                    if ( Game.Instance.GameSecond - this.LastAngeredGameSecond < 10 )
                        shouldActuallyAutoBuild = true;
                    // Anger on the guarded object within the last 10 seconds also counts.
                    if ( this.GuardingObject != null &&
                        Game.Instance.GameSecond - this.GuardingObject.LastAngeredGameSecond <
                            10 )
                        shouldActuallyAutoBuild = true;
                }
                if ( this.UnitData.Immutable.IsRoamingEnclave || this.UnitData.Immutable.IsPreservationWarden )
                {
                    // Wardens and roaming enclaves count as angered while they or their guarded
                    // object have a target. They also refresh LastAngeredGameSecond, so the
                    // 10-second window keeps running after the target is gone.
                    if ( ObjectToKill != null )
                    {
                        shouldActuallyAutoBuild = true;
                        this.LastAngeredGameSecond = Game.Instance.GameSecond;
                    }
                    if ( this.GuardingObject != null && this.GuardingObject.ObjectToKill != null )
                    {
                        shouldActuallyAutoBuild = true;
                        this.LastAngeredGameSecond = Game.Instance.GameSecond;
                    }
                }
                if ( !shouldActuallyAutoBuild )
                {
                    // Takes the first enemy in normal status, not fully cloaked, within 4000 of
                    // this unit. Scouts count only for units angered by scouts.
                    for ( int i = 0; i < CurrentRollup.EnemyUnits.Count; i++ )
                    {
                        ForegroundObject fgoOfEnemy = CurrentRollup.EnemyUnits[i];
                        if ( fgoOfEnemy.ActionStatus != ActionStatus.Normal )
                            continue;
                        if ( fgoOfEnemy.CloakingLevel == CloakingLevel.Full )
                            continue;
                        if ( fgoOfEnemy.UnitData.Immutable.IsScoutForListings && !this.UnitData.Immutable.IsAngeredByScoutProximity )
                            continue;
                        if ( Mat.BasicRangeCheck( fgoOfEnemy.LocationCenter, this.LocationCenter, 4000 ) )
                        {
                            shouldActuallyAutoBuild = true;
                            this.LastAngeredGameSecond = Game.Instance.GameSecond;
                            break;
                        }
                    }
                }
                if ( !shouldActuallyAutoBuild &&
                     ( this.UnitData.Immutable.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet
                     || this.UnitData.Immutable.IsAngeredByAdjacentNonAIPlanet
                     || this.UnitData.Immutable.IsPreservationWarden
                     ) )
                {
                    // Picks the player number used for the team comparison. A unit in normal
                    // status uses its own player. Otherwise the AI-allied, enemy-to-all and
                    // ally-to-all stances use player 8, and all other stances use player 0.
                    int playerNumberToUse;
                    if ( this.ActionStatus == ActionStatus.Normal )
                        playerNumberToUse = this.UnitData.PlayerNumber;
                    else
                    {
                        if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ||
                            this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ||
                            this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AllyToAll )
                            playerNumberToUse = 8;
                        else
                            playerNumberToUse = 0;
                    }
                    bool activelyHuntingAdjacentAIPlanets = this.UnitData.Immutable.IsAngeredByAdjacentNonAIPlanet;
                    // Index -1 stands for the current planet, so it is checked before its linked
                    // planets. Offroad planets are never counted.
                    for ( int i = -1; i < this.CurrentPlanet.LinkedPlanets.Count; i++ )
                    {
                        Planet planet;
                        if ( i == -1 )
                            planet = this.CurrentPlanet;
                        else
                            planet = this.CurrentPlanet.LinkedPlanets[i];
                        if ( planet.IsOffroad )
                            continue;
                        if ( activelyHuntingAdjacentAIPlanets )
                        {
                            // Any checked planet controlled by another team angers units that hunt
                            // adjacent planets.
                            if ( !Player.AreSameTeam( playerNumberToUse, planet.ControllingPlayer ) )
                            {
                                shouldActuallyAutoBuild = true;
                                this.LastAngeredGameSecond = Game.Instance.GameSecond;
                                break;
                            }
                        }
                        if ( this.UnitData.Immutable.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet )
                        {
                            // Only AI-owned units react to ally deaths. A recorded death counts
                            // when it is nonzero and less than 10 seconds old.
                            if ( this.UnitData.Player.Type == PlayerType.AI )
                            {
                                // This scans death slots starting at player 8 (the AI side) up to
                                // the end of the per-player array.
                                for ( int j = 8; 
                                    j < planet.GameSecondOfLastViolentUnitDeathByControllingPlayer.Length; j++ )
                                {
                                    int tickOfThatDeath = planet.GameSecondOfLastViolentUnitDeathByControllingPlayer[j];
                                    if ( tickOfThatDeath > 0 &&
                                         Game.Instance.GameSecond - tickOfThatDeath < 10 )
                                    {
                                        shouldActuallyAutoBuild = true;
                                        this.LastAngeredGameSecond = Game.Instance.GameSecond;
                                        break; //this if is JUST for the bottom
                                    }
                                }
                                // The inner break leaves only the death-slot loop, so this second
                                // break is needed to stop the planet loop.
                                if ( shouldActuallyAutoBuild )
                                    break; //and this is for the linked planet loop
                            }
                        }
                        else if ( this.UnitData.Immutable.IsPreservationWarden )
                        {
                            // This is an else-if, so a warden that is also angered by ally deaths
                            // never reaches it. Otherwise any metal producer on a checked planet
                            // angers the warden.
                            if ( planet.FgMetalProducers.Count > 0 )
                            {
                                shouldActuallyAutoBuild = true;
                                this.LastAngeredGameSecond = Game.Instance.GameSecond;
                                break;
                            }
                        }
                    }
                }
            }
            if ( shouldActuallyAutoBuild )
            {
                this.TriggerSpawnOfInternalSquadrons();
            }
        }
    }

    /// <summary>
    /// This sends an AutoCreateUnitOutside gamecommand with a negative number, which is the number of ships to spawn out.
    /// </summary>
    private void TriggerSpawnOfInternalSquadrons()
    {
        if ( this.CurrentPlanet == null )
            return;

        // Ships are whole multiples of the per-ship cost, capped at the quasi-stored maximum.
        int shipsAvailible = this.InternalBuildPoints / this.UnitData.AbstractedAutoFactoryBuildPointsPerShip;
        if ( shipsAvailible <= 0 )
            return;
        if ( shipsAvailible > this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored )
            shipsAvailible = this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored;

        if ( Game.Instance.IsGameHostNonSim )
        {
            GameCommand command = GameCommand.Create( GameCommandType.AutoCreateUnitOutside, false );
            command.Fill( -shipsAvailible, //request amount of spawn, with negative flag
                this.CurrentPlanet.PlanetNumber,
                this.UnitData.PlayerNumber,
                (int)this.UnitData.Immutable.Type,
                (int)this.ActionStatus,
                this.LocationCenter.X,
                this.LocationCenter.Y
                );
            Game.Instance.RequestGameCommand( command );
        }
        // Every point is cleared even when the cap or the remainder left some unspent. Example:
        // 750 points at 100 per ship with a cap of 5 release 5 ships, and all 750 points are lost.
        this.InternalBuildPoints = 0;
    }
    /// <summary>
    /// Decides where preservation wardens and enclaves should travel, issuing the needed wormhole commands.
    /// </summary>
    public void ProcessMinorFactionNeinzulEnclaveMainThreadLogic()
    {
        if ( this.CurrentPlanet == null )
            return;

        if ( this.UnitData.Immutable.IsPreservationWarden )
        {
            //Preservation wardens should be moving at all times
            if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
            {
                if ( this.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                {
                    // In space controlled by players 0 to 7, a wormhole chain is kept only if one
                    // of its leading wormhole steps targets a planet whose PlayerHomePlanet is 8
                    // or more. The scan stops at the first non-wormhole command.
                    if ( this.CurrentPlanet.ControllingPlayer >= 0 && this.CurrentPlanet.ControllingPlayer < 8 )
                    {
                        bool doesLeadToAIHomePlanet = false;
                        for ( int i = 0; i < this.CurrentCommands.Count; i++ )
                        {
                            UnitCommand command = this.CurrentCommands[i];
                            if ( command.Type != UnitCommandType.Wormhole )
                            {
                                break;
                            }
                            if ( command.TargetPlanet.PlayerHomePlanet >= 8 )
                            {
                                doesLeadToAIHomePlanet = true;
                                break;
                            }
                        }
                        //they are in human space, and their commands do not lead to an AI home planet
                        if ( !doesLeadToAIHomePlanet )
                            this.ClearCommands( true, false, false, true );
                    }
                }
                else
                {
                    //they are in an invalid state, clear any commands, and choose a random planet to go to
                    this.ClearCommands( true, false, false, true );
                }
            }
            if ( this.CurrentCommands == null || this.CurrentCommands.Count == 0 )
            {
                // In space controlled by players 0 to 7, the flag is false, and the list takes
                // planets whose PlayerHomePlanet is 8 or more. Anywhere else, it takes planets
                // controlled by players 0 to 7. Obstacle and offroad planets are never chosen.
                bool chooseAiHomePlanet;
                if ( this.CurrentPlanet.ControllingPlayer >= 0 && this.CurrentPlanet.ControllingPlayer < 8 )
                    chooseAiHomePlanet = false;
                else
                    chooseAiHomePlanet = true;

                ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Clear();
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet p = Game.Instance.planets[i];
                    if ( p.IsObstacle || p.IsOffroad )
                        continue;
                    if ( chooseAiHomePlanet )
                    {
                        if ( p.ControllingPlayer >= 0 &&
                            p.ControllingPlayer < 8 )
                            ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Add( p );
                    }
                    else
                    {
                        if ( p.PlayerHomePlanet >= 8 )
                            ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Add( p );
                    }
                }
                // With no candidates the warden stays idle for this call, and the search repeats
                // on the next call while its commands are empty.
                if ( ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count <= 0 )
                    return;
                Planet chosenDestination;
                //if only one planet, don't even bother generating a random number
                if ( ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count == 1 )
                    chosenDestination = ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList[0];
                else
                    chosenDestination = ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList[Game.Instance.GameRandomSim.Next( 0, ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count )];
                // Queues one wormhole command per planet on the path, in path order.
                List<Planet> path =
                    Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim(
                    this.CurrentPlanet,
                    chosenDestination,
                    this.UnitData.PlayerNumber,
                    false,
                    false,
                    false,
                    false,
                    false
                    );
                if ( path.Count > 0 )
                {
                    for ( int i = 0; i < path.Count; i++ )
                    {
                        Planet planet = path[i];
                        UnitCommand command = UnitCommand.Create();
                        command.Fill( UnitCommandType.Wormhole, planet.PlanetNumber, 0, 0, 0 );
                        AddCommand( command, false, false );
                    }
                }
            }
        }
        else if ( this.UnitData.Immutable.IsControlledByHumanFriendlyRoamingEnclaveLogic )
        {
            MinorFactionLogic_RoamingEnclaves.Instance.DoPerSecondLogicForFriendlyEnclave( this );
        }
        else
        {
            bool tryToGoHome;
            if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ||
                this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.PlayerAlly )
            {
                // For AI allies, a command station counts as friendly when its owner is player 8
                // or above. For player allies, it counts when the owner is below 8.
                ForegroundObject commandStation = this.CurrentPlanet.OrbitalCommandStation;
                bool commandStationIsFriendly;
                if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly )
                    commandStationIsFriendly = commandStation != null && commandStation.UnitData.PlayerNumber >= 8;
                else
                    commandStationIsFriendly = commandStation != null && commandStation.UnitData.PlayerNumber < 8;
                // True when stored points exceed the room above the spawn minimum. For example,
                // with 100 points per ship, a max of 10 and a minimum of 4, that means above 600.
                bool hasAmpleStoredPoints = this.InternalBuildPoints > this.UnitData.AbstractedAutoFactoryBuildPointsPerShip * (this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored - this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn);
                // Uses the lowest of current health and both expected health values after shots,
                // so shots already in flight count as damage.
                int healthToConsider = health;
                if ( healthToConsider > HealthAfterSniperShots )
                    healthToConsider = HealthAfterSniperShots;
                if ( healthToConsider > HealthAfterNonSniperShots )
                    healthToConsider = HealthAfterNonSniperShots;
                const int ENEMY_CS_DAMAGE_RACK_UP_QUANT = 2;
                // A shift of 2 gives a quarter of max health, so the threshold is three quarters.
                // Example: 10000 max health gives 7500, and health below that allows a retreat.
                int enemyCSHealthThresholdToRetreat = UnitData.MaxHealth - ( UnitData.MaxHealth >> ENEMY_CS_DAMAGE_RACK_UP_QUANT );
                bool canAuthorizeRepairDueToEnemyCSHealth = healthToConsider < enemyCSHealthThresholdToRetreat;
                // With a friendly station here, the unit stays near it when points are low or it
                // is damaged. It moves only when both the unit and its destination are more than
                // 6000 from the station.
                if ( commandStationIsFriendly && (!hasAmpleStoredPoints || canAuthorizeRepairDueToEnemyCSHealth) )
                {
                    if ( Mat.IsPointEmpty( this.DestinationPoint ) )
                    {
                        if ( Mat.VeryBasicWrongRange( this.LocationCenter, commandStation.LocationCenter ) > 6000 )
                        {
                            this.ClearCommands( true, false, false, true );
                            this.SetDestination( commandStation.LocationCenter, false, true );
                        }
                    }
                    else
                    {
                        if ( Mat.VeryBasicWrongRange( this.LocationCenter, commandStation.LocationCenter ) > 6000 && Mat.VeryBasicWrongRange( this.DestinationPoint, commandStation.LocationCenter ) > 6000 )
                        {
                            this.ClearCommands( true, false, false, true );
                            this.SetDestination( commandStation.LocationCenter, false, true );
                        }
                    }
                    tryToGoHome = false;
                }
                else if ( !commandStationIsFriendly && canAuthorizeRepairDueToEnemyCSHealth )
                {
                    // Away from a friendly station, existing commands are kept only if every one
                    // is a wormhole with a target planet. The final command's target must also
                    // have a command station whose owner type matches the stance: AI for AI
                    // allies, non-AI otherwise.
                    if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
                    {
                        bool hasInvalidOrder = false;
                        bool commandStationIsCorrectlyEnemy = false;
                        for ( int i = 0; i < CurrentCommands.Count; i++ )
                        {
                            UnitCommand rc = CurrentCommands[i];
                            if ( rc.Type != UnitCommandType.Wormhole )
                            {
                                hasInvalidOrder = true;
                                break;
                            }
                            if ( rc.TargetPlanet == null )
                            {
                                // Target planet does not exist
                                hasInvalidOrder = true;
                                break;
                            }
                            //By up here we can guarantee that the thing will have a variable "TargetPlanet"
                            if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly )
                                commandStationIsCorrectlyEnemy = rc.TargetPlanet.OrbitalCommandStation != null &&
                                    rc.TargetPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI;
                            else
                                commandStationIsCorrectlyEnemy = rc.TargetPlanet.OrbitalCommandStation != null &&
                                    rc.TargetPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI;
                        }
                        if ( hasInvalidOrder || !commandStationIsCorrectlyEnemy )
                            this.ClearCommands( true, false, false, true );
                    }
                    tryToGoHome = true;
                }
                else
                {
                    tryToGoHome = true;
                }
            }
            else
            {
                // Units of other stances head out only while their health percent is above the
                // retreat threshold.
                if ( this.HealthPercentAsInteger > ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent )
                    tryToGoHome = true;
                else
                    tryToGoHome = false;
            }

            // A first command that is not a wormhole is dropped, so the wormhole chain issued
            // below can take over.
            if ( tryToGoHome && this.CurrentCommands != null && this.CurrentCommands.Count > 0 &&
                this.CurrentCommands[0].Type != UnitCommandType.Wormhole )
                ClearCommands(true, false, false, true);

            //Issue commands - requires that there are no commands, that they can go home, and that their destination point is unset
            if ( this.CurrentCommands == null || ( this.CurrentCommands.Count == 0 &&
                Mat.IsPointEmpty( this.DestinationPoint ) &&
                tryToGoHome ) )
            {
                Planet destinationPlanet;
                // The flag is recomputed here and picks the station owner to look for: true looks
                // for a non-AI station, false looks for an AI station. AI allies look for non-AI
                // stations while healthy, and player allies do so once at or below the threshold.
                if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly )
                    tryToGoHome = this.HealthPercentAsInteger > ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent;
                else if ( this.UnitData.Immutable.MinorFactionStance == MinorFactionStance.PlayerAlly )
                    tryToGoHome = this.HealthPercentAsInteger <= ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent;
                else
                    tryToGoHome = true;

                ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Clear();
                // This is a breadth-first search starting from the current planet. Each matching
                // planet has a 70 in 100 chance to stop the search. Otherwise it continues, and a
                // later match replaces the earlier one.
                ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Add( this.CurrentPlanet );
                Planet owningPlanet = null;
                bool foundAtLeastOnePlanetThatSeemsLikeANormalTargetToChase = false;
                for ( int i = 0; i < ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count; i++ )
                {
                    Planet p = ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList[i];
                    bool consideredOwner = false;
                    if ( p.OrbitalCommandStation != null )
                    {
                        if ( tryToGoHome )
                            consideredOwner = p.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI;
                        else
                            consideredOwner = p.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI;
                    }

                    if ( consideredOwner )
                    {
                        foundAtLeastOnePlanetThatSeemsLikeANormalTargetToChase = true;
                        owningPlanet = p;
                        if ( Game.Instance.GameRandomSim.Next( 0, 100 ) < 70 )
                        {
                            break;
                        }
                    }

                    // Before any match, every visited planet's links are queued. After a match,
                    // only matching planets are expanded, although planets already in the list are
                    // still visited.
                    if ( !foundAtLeastOnePlanetThatSeemsLikeANormalTargetToChase || consideredOwner )
                    {
                        for ( int j = 0; j < p.LinkedPlanets.Count; j++ )
                        {
                            Planet linkedPlanet = p.LinkedPlanets[j];
                            if ( !ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Contains( linkedPlanet ) )
                                ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Add( linkedPlanet );
                        }
                    }
                }
                // Clears the list after the search so it holds no planets between calls.
                ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Clear();
                if ( owningPlanet != null )
                {
                    destinationPlanet = owningPlanet;
                    // Queues one wormhole command per planet on the path to the chosen planet.
                    List<Planet> path =
                        Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim(
                        this.CurrentPlanet,
                        destinationPlanet,
                        this.UnitData.PlayerNumber,
                        false,
                        false,
                        false,
                        false,
                        false
                        );
                    if ( path.Count > 0 )
                    {
                        for ( int i = 0; i < path.Count; i++ )
                        {
                            Planet planet = path[i];
                            UnitCommand command = UnitCommand.Create();
                            command.Fill( UnitCommandType.Wormhole, planet.PlanetNumber, 0, 0, 0 );
                            AddCommand( command, false, false );
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Galaxy-wide chase logic for units that are not AI controlled.
    /// </summary>
    public void ProcessGalaxyWideChaseLogicForNonAIUnits()
    {
        if ( this.TargetOfGalaxyWideChase == null || this.CurrentPlanet == null )
            return;

        // Only player-ally and enemy-to-all units use this chase.
        if ( UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly && UnitData.Immutable.MinorFactionStance != MinorFactionStance.EnemyToAll )
            return;

        if ( this.CoordinatingShip != null ) //deliberately do NOT deactivate the chase - we want this to resume
            return;

        bool activelyChasingCommandStation;
        List<ForegroundObject> eligibleShieldingGuardPosts =
            this.CurrentPlanet.FgAICommandShieldingGuardPosts;

        // Counts the shielding guard posts on this unit's current planet, not on the target's
        // planet.
        bool hasShieldingGuardPostsAvailable = eligibleShieldingGuardPosts.Count > 0;

        if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 &&
            this.CurrentCommands[0].Type == UnitCommandType.Wormhole )
        {
            //don't interrupt them going through the wormholes!
            return;
        }
        else
        {
            // The unit attacks guard posts instead only when the target is a command station and
            // this planet has shielding posts.
            activelyChasingCommandStation = hasShieldingGuardPostsAvailable &&
                this.TargetOfGalaxyWideChase.UnitData.Immutable.ShipType == ShipType.Command_Station;
        }

        if ( this.TargetOfGalaxyWideChase.CurrentPlanet != null &&
            this.TargetOfGalaxyWideChase.CurrentPlanet == this.CurrentPlanet )
        {
            //we're on the same planet as our target
            if ( activelyChasingCommandStation )
            {
                //attack the nearest guard post shielding the command station
                if ( this.ObjectToKill != null && this.ObjectToKill.UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations )
                {
                    return;
                }
                ForegroundObject bestShieldingGuardPost = null;
                int bestDistance = 0;
                // Picks the closest post by VeryBasicWrongRange. On ties the earlier post in the
                // list wins.
                for ( int i = 0; i < eligibleShieldingGuardPosts.Count; i++ )
                {
                    ForegroundObject fgo = eligibleShieldingGuardPosts[i];
                    int distance = ( Mat.VeryBasicWrongRange( this.LocationCenter, fgo.LocationCenter ) );
                    if ( bestShieldingGuardPost == null || distance < bestDistance )
                    {
                        bestShieldingGuardPost = fgo;
                        bestDistance = distance;
                    }
                }
                if ( bestShieldingGuardPost != null )
                {
                    // Replaces all commands with a single attack order.
                    this.ClearCommands( true, false, false, true );
                    //add the command
                    UnitCommand command = UnitCommand.Create();
                    command.Fill( UnitCommandType.Attack, bestShieldingGuardPost.FGObjectNumber, 0, 0, 0, 0 );
                    this.AddCommand( command, false, false );
                }
            }
            else
            {
                if ( this.ObjectToKill != null && this.ObjectToKill == this.TargetOfGalaxyWideChase )
                {
                    return;
                }
                else if ( this.TargetOfGalaxyWideChase.CloakingLevel == CloakingLevel.Full )
                {
                    //can't chase a fully cloaked ship/enclave!
                }
                else
                {
                    //we've found someone clearly vulnerable to attack - chase them
                    this.ClearCommands( true, false, false, true );
                    //add the command
                    UnitCommand command = UnitCommand.Create();
                    command.Fill( UnitCommandType.Attack, this.TargetOfGalaxyWideChase.FGObjectNumber, 0, 0, 0, 0 );
                    this.AddCommand( command, false, false );
                }
            }
        }
        else
        {

            //we need to move towards that planet
            if ( this.CoordinatingShip != null )
            {
                //forget it
                return;
            }
            // When the path is empty, the commands below are still cleared, which leaves the unit
            // idle until the next call.
            List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim(
                this.CurrentPlanet,
                this.TargetOfGalaxyWideChase.CurrentPlanet,
                this.UnitData.PlayerNumber,
                false,
                true,
                false,
                false,
                false
                );
            this.ClearCommands( true, false, false, true );
            for ( int i = 0; i < path.Count; i++ )
            {
                Planet chosenDestination = path[i];
                UnitCommand command = UnitCommand.Create();
                command.Fill( UnitCommandType.Wormhole, chosenDestination.PlanetNumber, 0, 0, 0 );
                AddCommand( command, false, false );
            }
        }
    }

    /// <summary>
    /// NOT THREAD SAFE (hits things that are not thread safe)
    /// </summary>
    public void TryToFindHumanCommandStationToChase()
    {
        if ( this.CurrentPlanet == null )
            return;

        // This is a breadth-first search outward from the current planet. Every visited planet's
        // links are queued, so the search can reach every connected planet.
        TryToFindHumanCommandStationToChase_tempList.Clear();
        TryToFindHumanCommandStationToChase_tempList.Add( this.CurrentPlanet );
        Planet bestPlanetToChaseDownCS = null;
        for ( int i = 0; i < TryToFindHumanCommandStationToChase_tempList.Count; i++ )
        {
            Planet p = TryToFindHumanCommandStationToChase_tempList[i];
            if ( p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Player.Type !=
                PlayerType.AI )
            {
                // Each planet with a non-AI command station becomes the best choice, and a coin
                // flip may stop the search there. Example: a station one jump away is found, the
                // flip fails, and a station two jumps away replaces it.
                bestPlanetToChaseDownCS = p;
                if ( Game.Instance.GameRandomSim.Next( 0, 100 ) < 50 )
                {
                    break;
                }
            }
            for ( int j = 0; j < p.LinkedPlanets.Count; j++ )
            {
                Planet linkedPlanet = p.LinkedPlanets[j];
                if ( !TryToFindHumanCommandStationToChase_tempList.Contains( linkedPlanet ) )
                    TryToFindHumanCommandStationToChase_tempList.Add( linkedPlanet );
            }
        }
        // When no station is found, any previous chase target is kept.
        if ( bestPlanetToChaseDownCS != null )
            this.TargetOfGalaxyWideChase = bestPlanetToChaseDownCS.OrbitalCommandStation;
        TryToFindHumanCommandStationToChase_tempList.Clear();
    }
}
