public partial class OffroadScenario
{
    /// <summary>
    /// Runs once per game second for one scenario. It starts with an optional testing reward, then
    /// branches first on TypeData.Type and then on Stage. In most types the NotActive stage waits
    /// for a trigger starbase, then advances Stage, writes a journal entry and spawns escorts
    /// around every faction starbase. The active stage checks for loss before victory, pays rewards
    /// with a multiplier capped at 5, and otherwise advances quasi-building on each starbase. Lost
    /// and won stages have no case here, so after one is reached only the testing check still runs
    /// each second.
    /// </summary>
    public void PerformPerGameSecondLogic()
    {
        // This block runs before the type switch on every call, whatever the Stage. It needs three
        // things: the TESTING constant names this scenario's type, that constant is not
        // ScenarioNotYetSelected, and the highest unlocked champion mark is below 3. While all
        // three hold, GiveSuccessRewards is called again each game second, so the rewards build up
        // until one of the conditions stops holding.
        if ( OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE == this.TypeData.Type
                && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
                && OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked() < 3
            )
        {
            // Passes planet number 1, both bonus counts as 1, Mat.One as the multiplier and all
            // four flags as true. The real victory calls below differ: each passes the scenario's
            // actual planet, a multiplier worked out from performance, and only some of the flags.
            OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, 1, 1, 1, Mat.One, true, true, true, true );
        }
        // Each type case ends with its own break, so only one type's logic runs per call. A type
        // value with no case here does nothing this second apart from the testing block above.
        switch ( this.TypeData.Type )
        {
            // An unselected scenario picks its type late, and only once a hero unit is on one of
            // its planets. The pick uses a MersenneTwister seeded from map data, not
            // GameRandomSim. So the same map and the same first planet always give the same type
            // and the same per-planet seeding, however play went before that moment.
            case OffroadScenarioType.ScenarioNotYetSelected:
          // This return leaves the whole method, not just the switch. The testing block has
          // already run by then, and nothing else happens for this scenario until a hero unit
          // arrives.
          if ( Helper_GetNumberOfHeroUnitsOnAnyInvolvedPlanet() <= 0 )
                    return;

                // Worked seed: with first involved planet 12 and MapRandomSeed 1000, the seed is
                // 12 + (1000 >> 1) = 512. With no involved planets, the seed is only the shifted
                // map seed, so every scenario without planets on that map shares one seed.
                int seed = 0;
                if ( this.InvolvedPlanetIDs.Count > 0 )
                    seed = this.InvolvedPlanetIDs[0];
                // This is an arithmetic right shift on an int. A non-negative map seed is halved
                // with the remainder dropped (1001 gives 500). A negative seed rounds toward
                // negative infinity, so -3 gives -2.
                seed += ( Game.Instance.MapRandomSeed >> 1 );
                MersenneTwister sim = new MersenneTwister( seed );
                
                // The same sim instance is handed to DoSeedingLogicForPlanet below. The type pick
                // draws its values first, and the planet seeding continues the same sequence.
                // Changing the order of these calls, or drawing extra values between them, changes
                // what every planet receives.
                OffroadScenarioTypeData newType = OffroadScenarioLogic.Instance.PickRandomScenarioTypeData(sim, false);

                // A successful pick only replaces TypeData; Stage is left alone. Because this case
                // breaks after seeding, the new type's own logic first runs on the next call, when
                // the switch dispatches on the new type.
                if ( newType != null )
                {
                    this.TypeData = newType;

                    // Seeds every involved planet in list order, looking each one up by ID in
                    // Game.Instance.planets and sharing the one sim, so each planet's seeding
                    // depends on how much the earlier ones drew.
                    for ( int i = 0; i < this.InvolvedPlanetIDs.Count; i++ )
                        this.DoSeedingLogicForPlanet( Game.Instance.planets[this.InvolvedPlanetIDs[i]], sim );
                }
                else
                {
                    // This branch is reached again every second while a hero is present and no
                    // type can be picked. The existence check keeps it to one journal entry of
                    // this kind, and the seed is passed as that entry's argument.
                    if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.OffroadScenario_NoEligibleScenariosToSpawn ) )
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_NoEligibleScenariosToSpawn, seed );
                }
            break;
            // For this type only a large miner starbase starts the scenario. A planet holding just
            // a small miner starbase stays NotActive, although small bases are counted in the loss
            // check once the scenario is running.
            case OffroadScenarioType.HumanMinersVsHumanMarauders:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        // Reads only the first involved planet, so this stage assumes
                        // InvolvedPlanetIDs has at least one entry. In C#, all sections of one
                        // switch share a declaration space, which is why later cases assign planet
                        // and containsHeroB without declaring them again.
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseLarge ) > 0;
                        if ( !containsHeroB )
                            break;
                        // Stage moves on before the escort loop runs. The next call lands in the
                        // HeroArrived case, so escorts are spawned exactly once per scenario, at
                        // the moment the trigger starbase is first seen.
                        this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_1_HeroArrived;
                        // Hero-arrival entries take the planet ID from InvolvedPlanetIDs[0], while
                        // later entries in this case use planet.PlanetNumber.
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        // Gives escorts to every starbase on the planet, miner and marauder alike,
                        // by size: a small base gets 1 advanced and 2 normal ships, a large base
                        // gets 1 command, 2 advanced and 4 normal. For example, one large miner
                        // base and two small marauder bases produce 7 + 3 + 3 = 13 ships.
                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.HumanMinersVsHumanMarauders_1_HeroArrived:
                        // TimePassedCounter counts the seconds spent in HeroArrived. It is raised
                        // before the victory check, so the divisor used for the reward already
                        // includes the current second.
                        TimePassedCounter++;

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        FInt buildSpeedMultiplierAlly;
                        FInt buildSpeedMultiplierEnemy;
                        // Both build multipliers are worked out every second, even on a second
                        // that ends in loss or victory, where they go unused. The
                        // scenario-specific arguments here are FInt.FromParts(0, 200),
                        // FInt.FromParts(0, 500), 7 and 7; only the large-starbase production
                        // below reads the two outputs.
                        ComputeAllyAndEnemyStrengthMultiplier( planet, FInt.FromParts( 0, 200 ), FInt.FromParts( 0, 500 ), 7, 7, out buildSpeedMultiplierAlly, out buildSpeedMultiplierEnemy );

                        // The loss check counts both sizes of miner starbase and runs before the
                        // marauder check. If the last bases on both sides fall in the same second,
                        // the scenario is recorded as lost, not won.
                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseSmall ) > 0
                                        || planet.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseLarge ) > 0;
                        if ( !containsHeroB )
                        {
                            // Once this loss stage is set, this type's switch has no case for it,
                            // so from the next call on the scenario does nothing more here.
                            this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_Lost_MinersDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_Lost_MinersDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            // Victory needs every marauder starbase of both sizes to be gone.
                            // Marauder ships still on the planet do not block the win.
                            containsHeroB = planet.GetCountOfType( ForegroundObjectType.HumanMarauderStarbaseSmall ) > 0
                                            || planet.GetCountOfType( ForegroundObjectType.HumanMarauderStarbaseLarge ) > 0;
                            if ( !containsHeroB )
                            {
                                // The reward multiplier falls as the seconds pass. A counter of
                                // 700 gives 2100 / 700 = 3, 1050 gives 2, and 4200 gives 0.5. Any
                                // counter below 420 gives more than 5 and is capped to 5 on the
                                // next line.
                                FInt speedMultFromSpeed = ( (FInt)2100 ) / this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                // The two fixed bonus counts are 1 and 0, so only the multiplier
                                // reflects speed. Of the four flags, only the first is set for
                                // this scenario type.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 0, speedMultFromSpeed, true, false, false, false );
                                this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_2_MaraudersDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_1_MaraudersDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // The production pass runs only while both sides still have a
                                // starbase. Each starbase has its own OffroadScenarioObjectEntry
                                // from GetEntryForObject, and build progress stays in that entry
                                // from one second to the next.
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            // A small starbase gets one ship type chosen by
                                            // Helper_PickSingleRandomShipType. It advances by a
                                            // flat 1 point per second, which is not touched by the
                                            // strength multipliers worked out above.
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 50, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            // The loop always runs at least once. It repeats only
                                            // when the increment leaves the entry with no
                                            // quasi-building types. In that case a new plan is
                                            // rolled and a second increment applied, so one second
                                            // can finish one plan and start the next.
                                            bool firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // A roll below 34 picks the nine-type plan with goal
                                                    // 4020 (3 command, 3 advanced, 3 normal). A roll
                                                    // from 34 to 66 picks twelve types with goal 3940 (2
                                                    // command, 6 advanced, 4 normal). A roll from 67 to
                                                    // 99 picks sixteen types with goal 4040 (2 command,
                                                    // 3 advanced, 11 normal).
                                                    int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                    if ( roll < 34 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        // The goal is set after the types are queued. It
                                                        // overwrites whatever goal the finished plan left,
                                                        // so each plan is judged against its own total.
                                                        entry.AccumulatedQuasiBuildPointGoal = 4020;
                                                    }
                                                    else if ( roll < 67 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3940;
                                                    }
                                                    else if ( roll < 100 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 4040;
                                                    }
                                                }
                                                // Build points per second for an allied large base
                                                // are ten times the ally multiplier, converted by
                                                // IntValue, with a floor of 20. A multiplier of 3
                                                // gives 30; a multiplier of 1.5 gives 15, which is
                                                // raised to 20.
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 20 )
                                                    increment = 20;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            // Marauder small bases use the same candidate numbers
                                            // and flat increment of 1 as miner small bases, so the
                                            // two small-base factions build at equal speed.
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // The marauder large-base plans match the miner
                                                    // tables type for type and goal for goal. The only
                                                    // difference is that progress below uses the enemy
                                                    // multiplier instead of the ally one.
                                                    int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                    if ( roll < 34 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 4020;
                                                    }
                                                    else if ( roll < 67 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3940;
                                                    }
                                                    else if ( roll < 100 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 4040;
                                                    }
                                                }
                                                // Same floor of 20 as the miner side. With an enemy
                                                // multiplier of 4 this gives 40 points a second,
                                                // against whatever the ally side earns from its own
                                                // multiplier.
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 20 )
                                                    increment = 20;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
                break;
            // This scenario has three sides, and it starts only when a large refugee starbase is
            // on the planet; a small refugee base alone does not trigger it.
            case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        // Escorts go to all six starbase types present, allied and enemy alike,
                        // with the same 3-ship (small) and 7-ship (large) sets used in the miners
                        // scenario.
                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                            }
                        }

                        break;
                    // Three stages share this body. 1_HeroArrived waits for the first enemy
                    // faction to lose all its starbases. 2a and 2b then wait for the other
                    // faction. The counter, multipliers, loss check and production loop are common
                    // to all three.
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived:
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst:
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst:
                        TimePassedCounter++;

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        FInt buildSpeedMultiplierAlly;
                        FInt buildSpeedMultiplierEnemy;
                        // The arguments differ from the miners scenario: FInt.FromParts(0, 200),
                        // FInt.FromParts(1, 000), 5 and 8. So this scenario's two sides get their
                        // build multipliers from a different set of inputs.
                        ComputeAllyAndEnemyStrengthMultiplier( planet, FInt.FromParts( 0, 200 ), FInt.FromParts( 1, 000 ), 5, 8, out buildSpeedMultiplierAlly, out buildSpeedMultiplierEnemy );

                        // Loss takes priority here too: losing every refugee starbase ends the
                        // scenario as lost, whichever enemy stage it had reached and whatever
                        // enemies remain.
                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0
                                        || planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0;
                        if ( !containsHeroB )
                        {
                            this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            // success is set only from stage 2a or 2b. A second that moves the
                            // scenario from stage 1 into 2a or 2b leaves it false, so that second
                            // still runs the production loop.
                            bool success = false;
                            switch ( this.Stage )
                            {
                                // If both enemy factions fall in the same second, the Astrid check
                                // wins and Stage becomes 2a. The DarkSpire check then passes on
                                // the next call, which sets success.
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived:
                                    containsHeroB = planet.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseSmall ) > 0
                                                    || planet.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseLarge ) > 0;
                                    if ( !containsHeroB )
                                    {
                                        // The stage name records which enemy fell first. It only
                                        // decides which faction the next stage waits for; the
                                        // reward below is the same whichever order the enemies
                                        // fall in.
                                        Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst;
                                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1a_AstridsDestroyedFirst, planet.PlanetNumber );
                                    }
                                    else
                                    {
                                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseSmall ) > 0
                                                        || planet.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseLarge ) > 0;
                                        if ( !containsHeroB )
                                        {
                                            Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst;
                                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1b_DarkSpireDestroyedFirst, planet.PlanetNumber );
                                        }
                                        else
                                        {
                                            // This break leaves the inner Stage switch with Stage
                                            // and success unchanged, so the method goes on to the
                                            // production loop.
                                            break;
                                        }
                                    }
                                    break;
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst:
                                    // Stage 2a waits only for the DarkSpire bases, since the
                                    // Astrid bases were already gone when the stage was entered.
                                    containsHeroB = planet.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseSmall ) > 0
                                                    || planet.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseLarge ) > 0;
                                    if ( !containsHeroB )
                                    {
                                        success = true;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    break;
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst:
                                    // Stage 2b is the mirror case: DarkSpire fell first, so only
                                    // Astrid starbases are counted now.
                                    containsHeroB = planet.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseSmall ) > 0
                                                    || planet.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseLarge ) > 0;
                                    if ( !containsHeroB )
                                    {
                                        success = true;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    break;
                            }

                            if ( success )
                            {
                                // Same shape as the miners reward with a larger numerator: a
                                // counter of 800 gives 3, 1200 gives 2, and anything below 480 is
                                // capped at 5.
                                FInt speedMultFromSpeed = ((FInt)2400)/this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                // Both fixed bonus counts are 1 here, and only the second flag is
                                // set.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 1, speedMultFromSpeed, false, true, false, false );
                                this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_3_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2_EnemiesDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // Runs while at least one enemy faction still holds a starbase,
                                // including the second that moves Stage from 1 to 2a or 2b.
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 50, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            // Refugee large bases use the same three plans as the
                                            // miner tables, but the floor on the increment is 30
                                            // instead of 20. Allies here gain at least 30 points a
                                            // second even when the ally multiplier is low.
                                            bool firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                    if ( roll < 34 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 4020;
                                                    }
                                                    else if ( roll < 67 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3940;
                                                    }
                                                    else if ( roll < 100 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 4040;
                                                    }
                                                }
                                                // Example: an ally multiplier of 2 gives 20, which
                                                // is raised to the floor of 30; a multiplier of 4
                                                // gives 40 points a second.
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        // Astrid large bases use smaller plans. A roll below 34
                                        // gives five types with goal 3020 (3 command, 1 advanced,
                                        // 1 normal); 34 to 66 gives eight types with goal 2940 (2,
                                        // 4, 2); 67 to 99 gives eleven types with goal 3060 (2, 2,
                                        // 7).
                                        case ForegroundObjectType.NeinzulAstridStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                    if ( roll < 34 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3020;
                                                    }
                                                    else if ( roll < 67 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 2940;
                                                    }
                                                    else if ( roll < 100 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3060;
                                                    }
                                                }
                                                // Enemy large bases keep the floor of 20 against the
                                                // allies' 30, and they draw on the enemy multiplier.
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 20 )
                                                    increment = 20;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        // DarkSpire large bases use the same reduced plans and
                                        // goals as the Astrid ones, and the same enemy increment
                                        // rule.
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                    if ( roll < 34 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3020;
                                                    }
                                                    else if ( roll < 67 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 2940;
                                                    }
                                                    else if ( roll < 100 )
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 3060;
                                                    }
                                                }
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 20 )
                                                    increment = 20;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridNormalCombatShip:
                                        case ForegroundObjectType.NeinzulAstridAdvancedCombatShip:
                                        case ForegroundObjectType.NeinzulAstridCommandShip:
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
                break;
            // The Mourner arcade starts when a small mourner starbase is on the planet. It keeps
            // no time counter: the reward depends on the largest experience total seen among the
            // planet's other units.
            case OffroadScenarioType.MournersArcade:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.MournersArcade_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_MournersArcade_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                // The small mourner base gets the full escort of 1 command, 2
                                // advanced and 4 normal ships. Most other scenarios give that set
                                // to a large base.
                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.MournersArcade_1_HeroArrived:

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        // Loss is tied only to the small mourner starbase, the same type that
                        // starts the scenario.
                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            this.Stage = OffroadScenarioStage.MournersArcade_Lost_MournersDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_MournersArcade_Lost_MournersDestroyed, planet.PlanetNumber );


                            // On loss, every dimensional prison controller on the planet is
                            // removed through RemoveAllOfType with its flag set to true. This
                            // happens after the journal entry is written.
                            RemoveAllOfType( planet, ForegroundObjectType.DimensionalPrisonController, true );
                        }
                        else
                        {
                            // Victory needs no prison controllers and no unit from any of three
                            // buy-category subtype lists, entries 146, 147 and 148. Checking the
                            // controllers and the prisoners separately lets the loop below remove
                            // controllers only once prisoners are gone.
                            bool containsAnyDimensionalPrisonController = planet.GetCountOfType( ForegroundObjectType.DimensionalPrisonController ) > 0;
                            bool containsAnyPrisoners = planet.GetCountOfTypes( DatabaseContent.BuyCategories[146].SubTypes ) > 0
                                                            || planet.GetCountOfTypes( DatabaseContent.BuyCategories[147].SubTypes ) > 0
                                                            || planet.GetCountOfTypes( DatabaseContent.BuyCategories[148].SubTypes ) > 0;
                            if ( !containsAnyDimensionalPrisonController && !containsAnyPrisoners )
                            {
                                // Worked case: a peak of 2500 gives 2.5, so speedBonus is 2 and
                                // partBonus is 1. A peak of 900 gives 0.9, so the bonuses are 1
                                // and 0. A peak of 4000 or more gives speedBonus 3, and anything
                                // above 5000 is capped at 5.
                                FInt speedMultFromSpeed = ((FInt)this.HighestExperienceValueOfEnemiesAtOnce)/(FInt)1000;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                int speedBonus = 1;
                                int partBonus = 0;
                                if ( speedMultFromSpeed >=  ((FInt)1) )
                                    partBonus += 1;
                                if ( speedMultFromSpeed >=  ((FInt)2) )
                                    speedBonus += 1;
                                if ( speedMultFromSpeed >=  ((FInt)4) )
                                    speedBonus += 1;

                                // Unlike the timed scenarios, both bonus counts vary here. Only
                                // the third flag is set.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, speedBonus, partBonus, speedMultFromSpeed, false, false, true, false );
                                this.Stage = OffroadScenarioStage.MournersArcade_2_PrisonsAndPrisonersCleared;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_MournersArcade_1_PrisonsAndPrisonersCleared, planet.PlanetNumber );
                            }
                            else
                            {
                                // somethingDied limits prison-controller deaths to one per second.
                                // The experience sum is rebuilt from zero on every pass, so it
                                // reflects only the units counted in this second.
                                bool somethingDied = false;
                                int largestExperienceValueOfDeadPlayerUnits = 0;
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    // Units already marked ToBeRemoved are skipped. They cannot be
                                    // made to die again, and they do not add to this second's
                                    // experience sum.
                                    if ( fgo.ToBeRemoved )
                                        continue;
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 60, 12, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 100, 24 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.DimensionalPrisonController:
                                            // A controller is made to die only when no prisoners
                                            // are counted, and at most one per second. With
                                            // several controllers left, they fall over several
                                            // seconds, one a second, before the victory check can
                                            // pass.
                                            if ( !containsAnyPrisoners && !somethingDied)
                                            {
                                                fgo.Die( DeathCause.OffroadScenario_DimensionalPrison );
                                                somethingDied = true;
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulMournerNormalCombatShip:
                                        case ForegroundObjectType.NeinzulMournerAdvancedCombatShip:
                                        case ForegroundObjectType.NeinzulMournerCommandShip:
                                            // A mourner ship whose first queued command is a
                                            // wormhole order has its commands cleared. A null or
                                            // empty command list is skipped by the checks before
                                            // the indexing.
                                            if ( fgo.CurrentCommands != null && fgo.CurrentCommands.Count > 0 && fgo.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                                                fgo.ClearCommands( true, false, false, true );
                                            break;
                                        default:
                                            // Every other unit not marked for removal that has
                                            // positive experience worth adds it to this second's
                                            // total. The sum covers units present in FgPlayerUnits
                                            // this second, whatever the variable name says.
                                            if ( fgo.UnitData.Immutable.WorthThisManyExperiencePoints > 0 )
                                                largestExperienceValueOfDeadPlayerUnits += fgo.UnitData.Immutable.WorthThisManyExperiencePoints;
                                            break;
                                    }
                                }
                                // Only the highest per-second total is kept. If the totals over
                                // three seconds are 800, 2300 and 1500, the stored peak is 2300,
                                // and that value drives the reward.
                                if ( largestExperienceValueOfDeadPlayerUnits > this.HighestExperienceValueOfEnemiesAtOnce )
                                    this.HighestExperienceValueOfEnemiesAtOnce = largestExperienceValueOfDeadPlayerUnits;
                            }
                        }
                        break;
                }
                break;
            // The gray spire arcade starts on either size of gray spire starbase. It then runs a
            // timed malfunction phase before victory can be checked.
            case OffroadScenarioType.GraySpireArcade:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.GraySpireStarbaseLarge ) > 0
                                                || planet.GetCountOfType( ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.GraySpireArcade_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_GraySpireArcade_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                // Large bases get 1 command, 2 advanced and 4 normal escorts;
                                // small bases get 1 advanced and 2 normal.
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.GraySpireArcade_1_HeroArrived:

                        // Unlike most active stages, this one does not raise TimePassedCounter at
                        // the top. The counter moves only in the branch below that is still under
                        // the malfunction cap.
                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.GraySpireStarbaseLarge ) > 0
                                                || planet.GetCountOfType( ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            // On loss, ten malfunctioning gatlings are also spawned near the edge
                            // by the wormhole to a neighbouring planet, and they stay because the
                            // scenario goes inert.
                            this.Stage = OffroadScenarioStage.GraySpireArcade_Lost_GraySpireDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_GraySpireArcade_Lost_GraySpireDestroyed, planet.PlanetNumber );


                            // The spawn needs both a neighbour from GetNormalSpaceNeighborToPlanet
                            // and a wormhole to it. If either is null, the scenario is still
                            // marked lost but nothing spawns.
                            Planet neighbor = GetNormalSpaceNeighborToPlanet(planet);
                            if ( neighbor != null )
                            {
                                OtherObject wormhole = planet.GetWormholeToPlanet(neighbor);
                                if ( wormhole != null )
                                {
                                    // The spawn point lies 60000 from the origin. Its angle comes
                                    // from Mat.AngleBetweenPointsDegrees for the wormhole and the
                                    // origin, shifted through SafeAddAngle by a random offset
                                    // between -22 and 22, so each spawn lands in a band near the
                                    // wormhole's bearing.
                                    FInt angleB = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                    FInt newAngleB = this.SafeAddAngle( angleB, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                    ZenmevelPoint newTarget = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)60000, newAngleB );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newTarget, ForegroundObjectType.MalfunctioningDysonGatling, 10 );
                                }
                            }
                        }
                        else
                        {
                            // The gatling count is read once, before the counter moves, and both
                            // the spawn check and the victory check use this value.
                            int existingMalfunctions = planet.GetCountOfType( ForegroundObjectType.MalfunctioningDysonGatling );
                            // The malfunction phase lasts 480 counter steps. One step is added per
                            // call while below the cap, so it ends after 480 calls in this stage.
                            int malfunctionsCap = 480;
                            if ( this.TimePassedCounter < malfunctionsCap )
                            {
                                this.TimePassedCounter++;
                                // The spawn scale rises from just over 1 to 3 across the phase. A
                                // counter of 240 gives 1 + (240 / 480) * 2 = 2, and a counter of
                                // 480 gives 3.
                                FInt reliability = Mat.One + ( ( (FInt)this.TimePassedCounter ) / (FInt)malfunctionsCap ) * 2;
                                // Target count example: with a difficulty multiplier of 1 and a
                                // counter of 240, the target is 5 * 1 * 2 = 10 gatlings on the
                                // planet.
                                int desiredMalfunctions = ( (FInt)5 * GetDifficultyMultiplier() * reliability ).IntValue;
                                if ( existingMalfunctions < desiredMalfunctions )
                                {
                                    Planet neighbor = GetNormalSpaceNeighborToPlanet( planet );
                                    if ( neighbor != null )
                                    {
                                        OtherObject wormhole = planet.GetWormholeToPlanet( neighbor );
                                        if ( wormhole != null )
                                        {
                                            FInt angleB = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                            FInt newAngleB = this.SafeAddAngle( angleB, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                            ZenmevelPoint newTarget = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)60000, newAngleB );
                                            // Integer division limits how many can be added early
                                            // in the phase. At counter 35 at most 3 are added even
                                            // if 10 are wanted, and at counters below 10 the limit
                                            // is 0.
                                            int maxSpawnAllowedBecauseOfProgress = this.TimePassedCounter/10;
                                            int desiresSpawnsAdded = desiredMalfunctions - existingMalfunctions;
                                            if ( desiresSpawnsAdded > maxSpawnAllowedBecauseOfProgress )
                                                desiresSpawnsAdded = maxSpawnAllowedBecauseOfProgress;
                                            Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newTarget, ForegroundObjectType.MalfunctioningDysonGatling, desiresSpawnsAdded );
                                            // EnemySpawnCounter counts batches, not ships: at most
                                            // one per second, and only when below target with a
                                            // reachable wormhole. It still goes up when the batch
                                            // size was limited to 0.
                                            this.EnemySpawnCounter++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // After the cap, victory comes on the first second with no
                                // malfunctioning gatlings left. Until then production keeps
                                // running, but no new gatlings are spawned.
                                if ( existingMalfunctions <= 0 )
                                {
                                    // Worked values: 66 batches give 3, so speedBonus is 2 and
                                    // partBonus is 1. 40 batches give about 1.8, so the bonuses
                                    // are 1 and 0. 110 or more batches reach the cap of 5.
                                    FInt speedMultFromSpeed = ( (FInt)this.EnemySpawnCounter ) / (FInt)22;
                                    if ( speedMultFromSpeed > (FInt)5 )
                                        speedMultFromSpeed = (FInt)5;

                                    int speedBonus = 1;
                                    int partBonus = 0;
                                    if ( speedMultFromSpeed >= ( (FInt)2 ) )
                                        speedBonus += 1;
                                    if ( speedMultFromSpeed >= ( (FInt)3 ) )
                                        partBonus += 1;

                                    // Only the fourth flag is set for this type, and both bonus
                                    // counts depend on the batch count.
                                    OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, speedBonus, partBonus, speedMultFromSpeed, false, false, false, true );

                                    // Extra player-controlled gatlings are dropped at point (1000,
                                    // 1000), five times the multiplier: 15 at a multiplier of 3
                                    // and 25 at the cap.
                                    int additionalGatlingsToDrop = ( (FInt)5 * speedMultFromSpeed ).IntValue;
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, ZenmevelPoint.Create(1000,1000), ForegroundObjectType.PlayerControlledDysonGatling, additionalGatlingsToDrop );
                                    this.Stage = OffroadScenarioStage.GraySpireArcade_2_MalfunctionsStopped;
                                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_GraySpireArcade_1_MalfunctionsStopped, planet.PlanetNumber );
                                    // This break leaves the Stage switch, so on the winning second
                                    // the production loop below is skipped.
                                    break;
                                }
                            }

                            // Production runs both during the malfunction phase and after it for
                            // as long as gatlings remain. Units marked ToBeRemoved are skipped.
                            for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                            {
                                ForegroundObject fgo = planet.FgPlayerUnits[i];
                                if ( fgo.ToBeRemoved )
                                    continue;
                                switch ( fgo.UnitData.Immutable.Type )
                                {
                                    case ForegroundObjectType.GraySpireStarbaseSmall:
                                        OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                        Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 60, 12, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 24 );
                                        Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                        break;
                                    case ForegroundObjectType.GraySpireStarbaseLarge:
                                        entry = this.GetEntryForObject( fgo );
                                        // Large gray spire bases also use
                                        // Helper_PickSingleRandomShipType, here with three
                                        // candidate types, and add a flat 2 per second. They do
                                        // not use the plan tables used elsewhere.
                                        Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 60, 12, ForegroundObjectType.GraySpireAdvancedCombatShip, 90, 24, ForegroundObjectType.GraySpireCommandShip, 100, 72 );
                                        Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 2 );
                                        break;
                                    case ForegroundObjectType.GraySpireNormalCombatShip:
                                    case ForegroundObjectType.GraySpireAdvancedCombatShip:
                                    case ForegroundObjectType.GraySpireCommandShip:
                                        // Gray spire ships lose their orders when the first one is
                                        // a wormhole command, the same handling as mourner ships
                                        // get in their arcade.
                                        if ( fgo.CurrentCommands != null && fgo.CurrentCommands.Count > 0 && fgo.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                                            fgo.ClearCommands( true, false, false, true );
                                        break;
                                }
                            }
                        }
                        break;
                }
                break;
            // Starts on either size of refugee starbase. The enemy side is a single architect
            // starbase type plus waves of colony ships.
            case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0
                                                || planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                // A small architect base gets the full 7-ship escort of 1 command,
                                // 2 advanced and 4 normal. This is the only starbase size that
                                // type gets escorts for in this scenario.
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_1_HeroArrived:
                        // The counter goes up once per second; it drives both the victory divisor
                        // and the five-second reinforcement cycle.
                        TimePassedCounter++;

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0
                                        || planet.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            // The loss stage is set first, and then 200 colony ships are spawned,
                            // when a neighbour and wormhole exist, at the same kind of edge point
                            // used for gatlings in the gray spire arcade.
                            this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed, planet.PlanetNumber );


                            Planet neighbor = GetNormalSpaceNeighborToPlanet(planet);
                            if ( neighbor != null )
                            {
                                OtherObject wormhole = planet.GetWormholeToPlanet(neighbor);
                                if ( wormhole != null )
                                {
                                    FInt angleB = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                    FInt newAngleB = this.SafeAddAngle( angleB, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                    ZenmevelPoint newTarget = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)60000, newAngleB );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newTarget, ForegroundObjectType.MysteriousColonyShip, 200 );
                                }
                            }
                        }
                        else
                        {
                            // Victory needs both the small architect starbase and every colony
                            // ship gone. Colony ships left on the planet hold off the win even
                            // after the base falls.
                            bool containsEnemy = planet.GetCountOfType( ForegroundObjectType.ZenithArchitectStarbaseSmall ) > 0;
                            bool hasColonyShips = planet.GetCountOfType( ForegroundObjectType.MysteriousColonyShip ) > 0;
                            if ( !containsEnemy && !hasColonyShips )
                            {
                                // A counter of 180 gives 5; 450 gives 2; 900 gives 1; 1800 gives
                                // 0.5.
                                FInt speedMultFromSpeed = ((FInt)900)/this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 1, speedMultFromSpeed, false, true, false, false );
                                this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_2_ArchitectsDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_1_ArchitectsDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // Colony ships arrive only while the architect base stands, on
                                // seconds where the counter mod 5 is 1: counters 1, 6, 11 and so
                                // on. The random offset here is -120 to 120, much wider than the
                                // edge spawns elsewhere.
                                if ( containsEnemy && this.TimePassedCounter % 5 == 1 )
                                {
                                    Planet neighbor = GetNormalSpaceNeighborToPlanet(planet);
                                    if ( neighbor != null )
                                    {
                                        OtherObject wormhole = planet.GetWormholeToPlanet(neighbor);
                                        if ( wormhole != null )
                                        {
                                            FInt angleB = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                            FInt newAngleB = this.SafeAddAngle( angleB, Game.Instance.GameRandomSim.Next( -120, 120 ) );
                                            ZenmevelPoint newTarget = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)60000, newAngleB );

                                            // The count grows at half the rate of the difficulty
                                            // multiplier: 5 * (1 + (d - 1) / 2). A multiplier of 1
                                            // gives 5 ships, 3 gives 10, and 2 gives 7.5 before
                                            // IntValue.
                                            FInt countMultiplier = GetDifficultyMultiplier();
                                            countMultiplier -= Mat.One;
                                            countMultiplier /= 2;
                                            countMultiplier += Mat.One;
                                            int count = ( (FInt)5 * countMultiplier ).IntValue;
                                            Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newTarget, ForegroundObjectType.MysteriousColonyShip, count );
                                        }
                                    }
                                }

                        // This loop sits inside the not-yet-won branch. Starbases keep producing
                        // while either the architect base or any colony ship remains.
                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            if ( fgo.ToBeRemoved )
                                continue;
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                    // Refugee small bases here pass much larger numbers, 1200 and
                                    // 2400, than elsewhere. To match, they advance 135 points a
                                    // second instead of 1.
                                    Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 60, 1200, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 2400 );
                                    Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 135 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    entry = this.GetEntryForObject( fgo );
                                    bool firstTry = true;
                                    while ( firstTry )
                                    {
                                        if ( !entry.GetHasAnyQuasiBuildingType() )
                                        {
                                            int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                            if ( roll < 34 )
                                            {
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AccumulatedQuasiBuildPointGoal = 4020;
                                            }
                                            else if ( roll < 67 )
                                            {
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AccumulatedQuasiBuildPointGoal = 3940;
                                            }
                                            else if ( roll < 100 )
                                            {
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                entry.AccumulatedQuasiBuildPointGoal = 4040;
                                            }
                                        }
                                        // Refugee large bases advance a flat 70 a second. This
                                        // scenario computes no strength multiplier, so their build
                                        // speed does not depend on how the battle is going.
                                        int increment = 70;
                                        Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                        firstTry = !entry.GetHasAnyQuasiBuildingType();
                                    }
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    entry = this.GetEntryForObject( fgo );
                                    Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 60, 1200, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 100, 2400 );
                                    // Architect production scales with difficulty: 120 times the
                                    // multiplier per second, so a multiplier of 1.5 gives 180
                                    // points a second.
                                    Helper_DoQuasiBuildingIncrement( planet, fgo, entry, ((FInt)120 * GetDifficultyMultiplier()).IntValue );
                                    break;
                            }
                        }
                            }
                        }
                        break;
                }
                break;
            // Starts on either size of resistance starbase. The player must get fleeing enclaves
            // out through a wormhole while a RavenousShadow hunts them.
            case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseLarge ) > 0
                                                || planet.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_1_HeroArrived;
                        // A budget of 47 enclave spawns is set once, at arrival. It goes down by
                        // one for each enclave spawned, and any spawns left unused still count
                        // toward the victory bonus.
                        this.EnclaveSpawnsLeft = 47;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_1_HeroArrived:

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        containsHeroB = planet.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseLarge ) > 0
                                                || planet.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            // On loss, the enclaves still on the planet are removed first. Then
                            // the stage and journal entry are written.
                            RemoveAllOfType( planet, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, false );


                            this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            // The scoring branch runs when no RavenousShadow is on the planet;
                            // while one remains, the rescue loop below keeps running.
                            bool possiblyWinning = planet.GetCountOfType( ForegroundObjectType.RavenousShadow ) > 0;
                            if ( !possiblyWinning )
                            {
                                FInt healthBonus = Mat.Zero;
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            // Each starbase adds its health fraction times a size
                                            // weight: FInt.FromParts(1, 500) for a large base and
                                            // FInt.FromParts(0, 750) for a small one. Damaged
                                            // bases therefore lower the bonus in proportion to
                                            // their health.
                                            healthBonus += ( (FInt)fgo.Health / (FInt)fgo.UnitData.MaxHealth ) * FInt.FromParts( 1, 500 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            healthBonus += ( (FInt)fgo.Health / (FInt)fgo.UnitData.MaxHealth ) * FInt.FromParts( 0, 750 );
                                            break;
                                    }
                                }
                                // Each enclave still unspawned, already saved or still present
                                // adds FInt.FromParts(0, 30). They are counted on this line before
                                // the next line removes them, so enclaves still alive at victory
                                // still score.
                                healthBonus += ( (FInt)this.EnclaveSpawnsLeft + (FInt)this.NumberOfEnclavesSaved + (FInt)( planet.GetCountOfType( ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave ) ) ) * FInt.FromParts( 0, 30 );
                                RemoveAllOfType( planet, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, false );

                                // Capped at 5. The thresholds below then turn it into counts: 1 or
                                // more gives a shield bonus, 2 or more adds a strength bonus, and
                                // 4 or more adds another.
                                if ( healthBonus > (FInt)5 )
                                    healthBonus = (FInt)5;

                                int strBonus = 1;
                                int shieldBonus = 0;

                                if ( healthBonus >= ( (FInt)1 ) )
                                    shieldBonus += 1;
                                if ( healthBonus >= ( (FInt)2 ) )
                                    strBonus += 1;
                                if ( healthBonus >= ( (FInt)4 ) )
                                    strBonus += 1;

                                // Both bonus counts and the multiplier come from healthBonus, and
                                // the first and third flags are set.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, strBonus, shieldBonus, healthBonus, true, false, true, false );

                                // Allied enclaves are sent to the human home command station only
                                // if it exists, has a current planet and expansion flag 2 is
                                // enabled. Otherwise this part of the reward is skipped.
                                ForegroundObject humanHomeCommand = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                                if ( humanHomeCommand != null && humanHomeCommand.CurrentPlanet != null && Game.Instance.Options.EnabledExpansions[2] )
                                {
                                    // Twice the bonus, with a minimum of 1: a bonus of 2.5 gives 5
                                    // enclaves, and 0.3 gives 0, which is raised to 1.
                                    int addedCount = ( (FInt)2 * healthBonus ).IntValue;
                                    if ( addedCount < 1 )
                                        addedCount = 1;
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( humanHomeCommand.CurrentPlanet, humanHomeCommand.LocationCenter, ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly, addedCount );
                                }

                                this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_2_BossDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_1_BossDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // The neighbour and its wormhole are looked up once per second.
                                // Both the enclave steering and the spawn angle below depend on
                                // newWormhole.
                                Planet newDest = GetNormalSpaceNeighborToPlanet(planet);
                                OtherObject newWormhole = planet.GetWormholeToPlanet(newDest);
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    if ( fgo.ToBeRemoved )
                                        continue;
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 60, 12, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 24 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        // In this scenario a large resistance base rolls its plan
                                        // without the repeat loop and advances a flat 70, so at
                                        // most one plan is touched per second.
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            if ( !entry.GetHasAnyQuasiBuildingType() )
                                            {
                                                int roll = Game.Instance.GameRandomSim.Next( 0, 100 );
                                                if ( roll < 34 )
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 4020;
                                                }
                                                else if ( roll < 67 )
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 3940;
                                                }
                                                else if ( roll < 100 )
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 4040;
                                                }
                                            }
                                            int increment = 70;
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                            break;
                                        case ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave:
                                            // An enclave within 3000 of the exit wormhole is made
                                            // to die with the rescue cause and counted as saved.
                                            // That count feeds the victory bonus.
                                            int eDist = Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, newWormhole.LocationCenter, 3000);
                                            if ( eDist <= 3000 )
                                            {
                                                fgo.Die( DeathCause.RescuedEnclaveInNebulaMission );
                                                this.NumberOfEnclavesSaved++;
                                            }
                                            else
                                            {
                                                // The enclave is re-aimed only when its destination
                                                // is 1000 or more from the wormhole. An enclave
                                                // already heading there does not get a new order
                                                // every second.
                                                if ( Mat.ApproxDistanceBetweenPointsFast( fgo.DestinationPoint, newWormhole.LocationCenter, 1000 ) >= 1000 )
                                                    fgo.SetDestination( newWormhole.LocationCenter, false );
                                            }
                                            break;
                                        case ForegroundObjectType.RavenousShadow:
                                            // The shadow's target order is the nearest enclave
                                            // first, then a small resistance starbase, then a
                                            // large one. Each fallback is tried only if the
                                            // previous call did not leave it chasing that type.
                                            MakeSureIsChasingNearestOfTypes(planet, fgo, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave);
                                            if ( fgo.TargetOfGalaxyWideChase == null || fgo.TargetOfGalaxyWideChase.UnitData.Immutable.Type != ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave )
                                            {
                                                MakeSureIsChasingNearestOfTypes(planet, fgo, ForegroundObjectType.HumanResistanceStarbaseSmall);
                                                if ( fgo.TargetOfGalaxyWideChase == null || fgo.TargetOfGalaxyWideChase.UnitData.Immutable.Type != ForegroundObjectType.HumanResistanceStarbaseSmall )
                                                    MakeSureIsChasingNearestOfTypes(planet, fgo, ForegroundObjectType.HumanResistanceStarbaseLarge);
                                            }
                                            break;
                                    }
                                }

                                // The counter goes up only while a shadow remains, so the spawn
                                // cycle pauses on the second the scoring branch runs.
                                this.TimePassedCounter++;
                                FInt numberOfSecondsPerSpawn = Helper_RoamingEnclaveRescue_GetNumberOfSecondsPerSpawn();
                                // The FInt interval is rounded up to whole seconds: 4.25 becomes
                                // 5, while exactly 4 stays 4. The modulo on the next test needs
                                // this result to be non-zero.
                                int numberOfSecondsPerSpawnInt = numberOfSecondsPerSpawn.IntValue;
                                if ( numberOfSecondsPerSpawn - numberOfSecondsPerSpawnInt > Mat.Zero )
                                    numberOfSecondsPerSpawnInt++;
                                // With a 5-second interval, enclaves spawn at counters 5, 10, 15
                                // and so on until the budget of 47 is used up.
                                if ( this.TimePassedCounter % numberOfSecondsPerSpawnInt == 0 && this.EnclaveSpawnsLeft > 0 )
                                {
                                    int spawnAngleOffset = Game.Instance.GameRandomSim.Next( -40, 40 );
                                    FInt angleB = Mat.AngleBetweenPointsDegrees(newWormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance);
                                    FInt newAngleB = this.SafeAddAngle( angleB, spawnAngleOffset );
                                    // Enclaves appear 45000 to 50000 from the origin, within 40
                                    // degrees of the exit wormhole's bearing.
                                    int spawnToCenterDistance = Game.Instance.GameRandomSim.Next( 45000, 50000 );
                                    ZenmevelPoint newTarget = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)spawnToCenterDistance, newAngleB );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newTarget, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, 1 );
                                    this.EnclaveSpawnsLeft--;
                                }
                            }
                        }
                        break;
                }
                break;
            // Allies are resistance and mourner bases; enemies are architect and dark spire bases.
            // Any of the four allied starbase types starts the scenario.
            case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanResistanceStarbaseLarge, ForegroundObjectType.HumanResistanceStarbaseSmall, ForegroundObjectType.NeinzulMournerStarbaseLarge, ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        // All eight starbase types get the usual 3-ship (small) or 7-ship (large)
                        // escort sets.
                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_HeroArrived:
                        // This is the first of two increments per second; the second comes at the
                        // start of the production branch below.
                        TimePassedCounter++;

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        FInt buildSpeedMultiplierAlly;
                        FInt buildSpeedMultiplierEnemy;
                        // Here the inputs are Mat.Zero, FInt.FromParts(0, 200), 8 and 8.
                        ComputeAllyAndEnemyStrengthMultiplier( planet, Mat.Zero, FInt.FromParts( 0, 200 ), 8, 8, out buildSpeedMultiplierAlly, out buildSpeedMultiplierEnemy );

                        containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanResistanceStarbaseLarge, ForegroundObjectType.HumanResistanceStarbaseSmall, ForegroundObjectType.NeinzulMournerStarbaseLarge, ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            // Victory needs all four enemy starbase types gone, large and small
                            // for both factions.
                            containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.ZenithArchitectStarbaseLarge, ForegroundObjectType.ZenithArchitectStarbaseSmall, ForegroundObjectType.DarkSpireStarbaseLarge, ForegroundObjectType.DarkSpireStarbaseSmall ) > 0;
                            if ( !containsHeroB )
                            {
                                // The counter goes up by two on each second that does not end the
                                // scenario, so 900 such seconds add 1800. The multiplier then
                                // falls to about 1, and it is capped at 5 while the counter is
                                // below 360.
                                FInt speedMultFromSpeed = ((FInt)1800)/this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 1, speedMultFromSpeed, true, false, true, false );
                                this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_EnemiesDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // The second increment only happens on seconds that keep the
                                // scenario running, which is what makes the counter step by two.
                                TimePassedCounter++;
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            // Allied small bases pass 65, 16, 100 and 34; enemy
                                            // small bases below pass 50, 16, 80 and 34. This split
                                            // between allies and enemies runs through all the
                                            // mixed scenarios.
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 65, 16, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            bool firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // Large bases here choose their plan through
                                                    // DoStandardLargeStarbaseProductionSelection with
                                                    // default arguments, in place of the inline roll
                                                    // tables.
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanResistanceNormalCombatShip, ForegroundObjectType.HumanResistanceAdvancedCombatShip, ForegroundObjectType.HumanResistanceCommandShip );
                                                }
                                                // Allied large bases get ten times the ally
                                                // multiplier with a floor of 30, so a multiplier of
                                                // 2 still gives 30.
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 50, 16, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, ForegroundObjectType.ZenithArchitectCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }

                                            // Reinforcements depend on outcomes elsewhere: a
                                            // failed refugees-versus-architects scenario adds
                                            // colony ships here. The check runs once for each
                                            // large architect base, so two bases each spawn their
                                            // own wave.
                                            if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips ) > 0 )
                                            {
                                                // The counter rises by two each second and is always
                                                // even here, so the modulo test compares against an
                                                // even value.
                                                if ( this.TimePassedCounter % 20 == 0 )
                                                {
                                                    // Waves appear at a random point 4000 to 6000 from
                                                    // the base, drawn from GameRandomSim, and contain 5
                                                    // times the difficulty multiplier in colony ships.
                                                    ZenmevelPoint newPoint = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, fgo.LocationCenter, 4000, 6000, false );
                                                    int count = ( (FInt)5 * GetDifficultyMultiplier() ).IntValue;
                                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newPoint, ForegroundObjectType.MysteriousColonyShip, count );
                                                }
                                            }

                                            // A failed gray spire arcade adds malfunctioning
                                            // gatlings. With the counter stepping by two and 23
                                            // being odd, the counter hits a value of 1 mod 23 once
                                            // every 23 seconds.
                                            if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.GraySpireArcade ) > 0 )
                                            {
                                                if ( this.TimePassedCounter % 23 == 1 )
                                                {
                                                    ZenmevelPoint newPoint = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, fgo.LocationCenter, 4000, 6000, false );
                                                    // One gatling per wave times the difficulty
                                                    // multiplier, so a multiplier of 2 gives 2 per wave.
                                                    int count = ( Mat.One * GetDifficultyMultiplier() ).IntValue;
                                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, newPoint, ForegroundObjectType.MalfunctioningDysonGatling, count );
                                                }
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, ForegroundObjectType.NeinzulMournerCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.DarkSpireNormalCombatShip, ForegroundObjectType.DarkSpireAdvancedCombatShip, ForegroundObjectType.DarkSpireCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
                break;
            // Allies are miner, refugee and gray spire bases; enemies are marauder and
            // enemy-to-all Astrid bases. Any of the six allied starbase types starts it.
            case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMinerStarbaseLarge, ForegroundObjectType.HumanMinerStarbaseSmall, ForegroundObjectType.ZenithRefugeeStarbaseLarge, ForegroundObjectType.ZenithRefugeeStarbaseSmall
                                                                            , ForegroundObjectType.GraySpireStarbaseLarge, ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;
                                // Only the enemy-to-all Astrid starbases get escorts here, not the
                                // plain Astrid types.
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_HeroArrived:
                        TimePassedCounter++;

                        FInt buildSpeedMultiplierAlly;
                        FInt buildSpeedMultiplierEnemy;
                        // The allied speed boost grows with time: at 690 counter steps it is 1 +
                        // 690 / 1380 = 1.5. It is capped at FInt.FromParts(2, 200).
                        FInt extraSpeedMult = Mat.One + ((FInt)this.TimePassedCounter) / ((FInt)23 * 60);
                        if ( extraSpeedMult > FInt.FromParts( 2, 200 ) )
                            extraSpeedMult = FInt.FromParts( 2, 200 );

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // The multipliers are computed after the boost, using Mat.Zero,
                        // FInt.FromParts(0, 200), 6 and 10.
                        ComputeAllyAndEnemyStrengthMultiplier( planet, Mat.Zero, FInt.FromParts( 0, 200 ), 6, 10, out buildSpeedMultiplierAlly, out buildSpeedMultiplierEnemy );

                        containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMinerStarbaseLarge, ForegroundObjectType.HumanMinerStarbaseSmall, ForegroundObjectType.ZenithRefugeeStarbaseLarge, ForegroundObjectType.ZenithRefugeeStarbaseSmall
                                                                        , ForegroundObjectType.GraySpireStarbaseLarge, ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMarauderStarbaseLarge, ForegroundObjectType.HumanMarauderStarbaseSmall, ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge, ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall ) > 0;
                            if ( !containsHeroB )
                            {
                                // Same divisor as the rebels scenario: with the counter stepping
                                // by two, 900 seconds bring the multiplier down to 1.
                                FInt speedMultFromSpeed = ((FInt)1800)/this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                // Three flags are set here: first, second and fourth.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 1, speedMultFromSpeed, true, true, false, true );
                                this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_EnemiesDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                // The second increment runs only on seconds that keep the scenario
                                // going, as in the rebels scenario.
                                TimePassedCounter++;
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 65, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            bool firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanMinerNormalCombatShip, ForegroundObjectType.HumanMinerAdvancedCombatShip, ForegroundObjectType.HumanMinerCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                // The boost is applied after the floor. An ally
                                                // multiplier of 2 gives 20, raised to 30, then times
                                                // 1.5 gives 45.
                                                increment = ( (FInt)increment * extraSpeedMult ).IntValue;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanMarauderNormalCombatShip, ForegroundObjectType.HumanMarauderAdvancedCombatShip, ForegroundObjectType.HumanMarauderCommandShip );
                                                }
                                                // Enemy large bases get no time boost, only the
                                                // floor of 30.
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 65, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, ForegroundObjectType.ZenithRefugeeCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                increment = ( (FInt)increment * extraSpeedMult ).IntValue;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 65, 16, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.GraySpireNormalCombatShip, ForegroundObjectType.GraySpireAdvancedCombatShip, ForegroundObjectType.GraySpireCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                increment = ( (FInt)increment * extraSpeedMult ).IntValue;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip );
                                                }
                                                int increment = (10*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < 30 )
                                                    increment = 30;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
                break;
            // Free-for-all across every faction. Ten allied starbase types can start it, and eight
            // enemy types must fall for victory.
            case OffroadScenarioType.BrawlRoyale:
                switch ( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMinerStarbaseLarge, ForegroundObjectType.HumanMinerStarbaseSmall, ForegroundObjectType.HumanResistanceStarbaseLarge, ForegroundObjectType.HumanResistanceStarbaseSmall, ForegroundObjectType.ZenithRefugeeStarbaseLarge, ForegroundObjectType.ZenithRefugeeStarbaseSmall, ForegroundObjectType.NeinzulMournerStarbaseLarge, ForegroundObjectType.NeinzulMournerStarbaseSmall
                                                                            , ForegroundObjectType.GraySpireStarbaseLarge, ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                            break;
                        this.Stage = OffroadScenarioStage.BrawlRoyale_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_BrawlRoyale_0_HeroArrived, this.InvolvedPlanetIDs[0] );

                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject fgo = planet.FgPlayerUnits[i];
                            switch ( fgo.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( planet, fgo.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;
                            }
                        }
                        break;
                    case OffroadScenarioStage.BrawlRoyale_1_HeroArrived:
                        TimePassedCounter++;

                        planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        FInt buildSpeedMultiplierAlly;
                        FInt buildSpeedMultiplierEnemy;
                        // Both floors are raised to 20 here, and the multipliers are then scaled
                        // on the next lines.
                        ComputeAllyAndEnemyStrengthMultiplier( planet, Mat.Zero, FInt.FromParts( 0, 200 ), 20, 20, out buildSpeedMultiplierAlly, out buildSpeedMultiplierEnemy );

                        // The ally multiplier is scaled by FInt.FromParts(1, 100) and the enemy
                        // one by FInt.FromParts(0, 650) before production uses them.
                        buildSpeedMultiplierAlly *= FInt.FromParts(1,100);
                        buildSpeedMultiplierEnemy *= FInt.FromParts(0,650);


                        containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMinerStarbaseLarge, ForegroundObjectType.HumanMinerStarbaseSmall, ForegroundObjectType.HumanResistanceStarbaseLarge, ForegroundObjectType.HumanResistanceStarbaseSmall, ForegroundObjectType.ZenithRefugeeStarbaseLarge, ForegroundObjectType.ZenithRefugeeStarbaseSmall, ForegroundObjectType.NeinzulMournerStarbaseLarge, ForegroundObjectType.NeinzulMournerStarbaseSmall
                                                                       , ForegroundObjectType.GraySpireStarbaseLarge, ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if ( !containsHeroB )
                        {
                            this.Stage = OffroadScenarioStage.BrawlRoyale_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_BrawlRoyale_Lost_AlliesDestroyed, planet.PlanetNumber );
                        }
                        else
                        {
                            // The enemies are marauder, architect, enemy-to-all Astrid and dark
                            // spire bases; every one of their large and small starbases must be
                            // gone.
                            containsHeroB = planet.GetCountOfTypes( ForegroundObjectType.HumanMarauderStarbaseLarge, ForegroundObjectType.HumanMarauderStarbaseSmall, ForegroundObjectType.ZenithArchitectStarbaseLarge, ForegroundObjectType.ZenithArchitectStarbaseSmall
                                                                           , ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge, ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall, ForegroundObjectType.DarkSpireStarbaseLarge, ForegroundObjectType.DarkSpireStarbaseSmall ) > 0;
                            if ( !containsHeroB )
                            {
                                // The counter steps by two, so 1200 seconds bring this multiplier
                                // down to 1, and any counter below 480 is capped at 5.
                                FInt speedMultFromSpeed = ((FInt)2400)/this.TimePassedCounter;
                                if ( speedMultFromSpeed > (FInt)5 )
                                    speedMultFromSpeed = (FInt)5;

                                // All four flags are set, the only victory call in this method
                                // that does so.
                                OffroadScenarioLogic.GiveSuccessRewards( this.TypeData.Type, planet.PlanetNumber, 1, 1, speedMultFromSpeed, true, true, true, true );
                                this.Stage = OffroadScenarioStage.BrawlRoyale_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.OffroadScenario_BrawlRoyale_1_EnemiesDestroyed, planet.PlanetNumber );
                            }
                            else
                            {
                                TimePassedCounter++;
                                // The floor for large bases here is 250 points a second, shared by
                                // both sides.
                                int minStarbaseBonusProduction = 250;
                                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fgo = planet.FgPlayerUnits[i];
                                    switch ( fgo.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 65, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            bool firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // These numbers match the inline tables used
                                                    // elsewhere: the roll limits 34, 67 and 100, and the
                                                    // command, advanced and normal counts 3/3/3, 2/6/4
                                                    // and 2/3/11. The goals are ten times the inline
                                                    // ones: 40200, 39400 and 40400.
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanMinerNormalCombatShip, ForegroundObjectType.HumanMinerAdvancedCombatShip, ForegroundObjectType.HumanMinerCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                // Large bases add a hundred times the scaled ally
                                                // multiplier, to go with goals ten times the inline
                                                // ones. A multiplier of 3 gives 300 points, while 2
                                                // gives 200, which is raised to 250.
                                                int increment = (100*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 65, 16, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanResistanceNormalCombatShip, ForegroundObjectType.HumanResistanceAdvancedCombatShip, ForegroundObjectType.HumanResistanceCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 65, 16, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.GraySpireNormalCombatShip, ForegroundObjectType.GraySpireAdvancedCombatShip, ForegroundObjectType.GraySpireCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 65, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, ForegroundObjectType.ZenithRefugeeCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 65, 16, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 100, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, ForegroundObjectType.NeinzulMournerCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierAlly).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 50, 16, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, ForegroundObjectType.ZenithArchitectCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                // Enemy large bases use the scaled enemy multiplier
                                                // with the same floor of 250. At low multipliers
                                                // both sides build at the same speed.
                                                int increment = (100*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.HumanMarauderNormalCombatShip, ForegroundObjectType.HumanMarauderAdvancedCombatShip, ForegroundObjectType.HumanMarauderCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fgo );
                                            Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34 );
                                            Helper_DoQuasiBuildingIncrement( planet, fgo, entry, 1 );
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fgo );
                                            firstTry = true;
                                            while ( firstTry )
                                            {
                                                if ( !entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    DoStandardLargeStarbaseProductionSelection(entry, ForegroundObjectType.DarkSpireNormalCombatShip, ForegroundObjectType.DarkSpireAdvancedCombatShip, ForegroundObjectType.DarkSpireCommandShip, 34, 3, 3, 3, 40200, 67, 2, 6, 4, 39400, 100, 2, 3, 11, 40400 );
                                                }
                                                int increment = (100*buildSpeedMultiplierEnemy).IntValue;
                                                if ( increment < minStarbaseBonusProduction )
                                                    increment = minStarbaseBonusProduction;
                                                Helper_DoQuasiBuildingIncrement( planet, fgo, entry, increment );
                                                firstTry = !entry.GetHasAnyQuasiBuildingType();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
                break;
        }
    }
}
