/*
 * Runs one AI player's periodic reinforcement pass: it works out how many reinforcements the
 * player gets and how large each planet's fleet-ship budget is, then spends that budget planet by
 * planet and issues AIBuyShip commands. DoReinforcementsLogic scores and orders the AI planets,
 * then walks them in up to three widening passes, adding budget into each planet's stored fleet,
 * experimental and starship/guardian balances. Helper_PickUnitsForReinforcement turns a balance
 * into counted unit picks in the shared tempStatic_objectsToBuild lookup, using
 * PruneFGTypeListAccordingToPlanetReinforcementTypes to weight types toward the planet's preferred
 * ship types. Budget that cannot be spent on ships is pooled, scaled by difficulty and sent as a
 * single DoAIReinforcementsDonation command. All working buffers are static and reused between
 * calls, so calls must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Holds no per-call state of its own beyond the static scratch lists and lookups declared in it;
/// every call reuses them and clears them at the points where the code depends on them being empty.
/// </summary>
public static class ReinforcementLogic
{

    /// <summary>
    /// Reusable list of the objects near which picked units will be placed for the planet currently
    /// being reinforced; it is cleared before each planet is filled and again after that planet's
    /// buy commands are issued.
    /// </summary>
    readonly static List<ForegroundObject> workingUnits = new List<ForegroundObject>();
    /// <summary>
    /// Orders planets by descending WorkingReinforcePriority, then by descending guardable count
    /// taken in buckets of three. Used on the list of planets flagged IsLikelyToReinforce, which is
    /// shuffled first so that full ties do not always come out in the same order.
    /// </summary>
    static Comparison<Planet> planetComparer_ByReinforceableThenGuardables = delegate ( Planet r1, Planet r2 )
    {
        // Arguments are swapped (r2 against r1) so the higher priority sorts first.
        int result1 = r2.WorkingReinforcePriority.CompareTo( r1.WorkingReinforcePriority );
        if ( result1 != 0 )
            return result1;

        // Integer division groups guardable counts, so 3, 4 and 5 guardables all count as bucket 1
        // and tie, while 7 (bucket 2) sorts ahead of 5 (bucket 1).
        result1 = ( r2.GetNumberOfGuardables() / 3 ).CompareTo( r1.GetNumberOfGuardables() / 3 );
        return result1;
    };
    /// <summary>
    /// Used on the full list of reinforceable planets; it applies the same descending priority,
    /// then descending guardables-divided-by-three ordering as the comparer above.
    /// </summary>
    static Comparison<Planet> planetComparer_ByUnreinforceableThenGuardables = delegate ( Planet r1, Planet r2 )
    {
        // Higher WorkingReinforcePriority first, because r2 is compared against r1.
        int result1 = r2.WorkingReinforcePriority.CompareTo( r1.WorkingReinforcePriority );
        if ( result1 != 0 )
            return result1;

        // Only differences of whole groups of three guardables break a priority tie; anything
        // smaller stays tied and keeps whatever order the sort leaves after the shuffle.
        result1 = ( r2.GetNumberOfGuardables() / 3 ).CompareTo( r1.GetNumberOfGuardables() / 3 );
        return result1;
    };
    /// <summary>
    /// Empties the static scratch lists and logging totals that persist across calls, so nothing
    /// picked or logged in one game carries into the next.
    /// </summary>
    public static void ReinitializeAtEndOfGame ()
    {
        workingUnits.Clear();
        tempList_PossibleBuyableShips.Clear();

        logging_AIBuyShipsFromListTotals.Clear();
        logging_AIBuyShipsFromListTotalsByPlanet.Clear();
        loggingStatic_Helper_PickUnitsForReinforcement.Clear();
    }

    /// <summary>
    /// Entry point for one reinforcement pass for the given AI player. It decides the reinforcement
    /// count, scores and sorts candidate planets, spends budget on them until the count is used up
    /// or no planet can take more, then donates whatever budget was left unspent. Results leave
    /// this method only as queued game commands and as changes to each planet's stored
    /// reinforcement balances and working flags.
    /// </summary>
    public static void DoReinforcementsLogic ( Player player )
    {
        // Per-call logging totals are reset up front so the summary written at the end covers only
        // this pass.
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
        {
            logging_AIBuyShipsFromListTotals.Clear();
            logging_AIBuyShipsFromListTotalsByPlanet.Clear();
        }

        int numberOfReinforcements = 0;
        // Counts every ordinary planet not held by this player's team; obstacle and offroad
        // planets are left out of the count.
        foreach ( Planet planet in Game.Instance.planets )
        {
            if ( planet.IsObstacle || planet.IsOffroad )
                continue;

            if ( Player.AreSameTeam( player.Number, planet.ControllingPlayer ) )
                continue;

            numberOfReinforcements++;
        }

        // Integer halving: 9 such planets give 4 reinforcements, 1 planet gives 0, which the next
        // check lifts to 1.
        numberOfReinforcements /= 2;

        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "numberOfReinforcements = (number of planets not controlled by the AI / 2) = " ).Add( numberOfReinforcements );

        if ( numberOfReinforcements < 1 )
        {
            numberOfReinforcements = 1;
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "numberOfReinforcements = Max(1,numberOfReinforcements)" ).Add( numberOfReinforcements );
        }

        int reinforcementsRedirectedByCap = 0;
        // The count is capped at 15 and the excess is remembered; its full uncapped budget is
        // later added to the donation instead of being spent on ships. Example: 40 other planets
        // give 20, so 5 are redirected and 15 remain.
        if ( numberOfReinforcements > 15 )
        {
            reinforcementsRedirectedByCap = numberOfReinforcements - 15;
            numberOfReinforcements -= reinforcementsRedirectedByCap;

            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            {
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementsRedirectedByCap = numberOfReinforcements - 15 = " ).Add( reinforcementsRedirectedByCap );
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "numberOfReinforcements -= reinforcementsRedirectedByCap = " ).Add( numberOfReinforcements );
            }
        }


        // Difficulty bonuses are applied after the cap, so the count can reach 17 at difficulty 10
        // or 16 at difficulty 8 or 9.
        if ( player.AIDifficulty >= 10 )
        {
            numberOfReinforcements += 2;
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "since AIDifficulty >= 10, numberOfReinforcements += 2 = " ).Add( numberOfReinforcements );
        }
        else if ( player.AIDifficulty >= 8 )
        {
            numberOfReinforcements++;
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "since AIDifficulty >= 8, numberOfReinforcements += 1 = " ).Add( numberOfReinforcements );
        }

        // Pool of budget that is not spent on ships; it is fed by the AIP cap, the reinforcement
        // cap, blocked starship balances and leftover reinforcements, then sent as one donation
        // command near the end.
        FInt reinforcementBudgetToRedirectToOtherThings = Mat.Zero;

        // AIP used for the capped budget; it is only reduced below the effective AIP when the AI
        // type sends waves and the value exceeds 200.
        int realuncapped = player.AIProgressionLevelEffective;
        if ( !player.AITypeData.DoesNotSendWaves )
        {
            FInt twoHundred = 200;
            if ( realuncapped > twoHundred )
            {
                // Only the part above 200 is scaled. FInt.FromParts(0, 200) is 0.2, so each
                // counted spire city hub keeps 20% of the excess, up to all of it at five or more
                // hubs.
                FInt toobig = realuncapped - twoHundred;

                int numberOfStoryRelatedStructs = SpecialLogic_FallenSpire.Instance.GetStoryRelatedUnitTypeCountExcludingSelfBuildingUnits( ForegroundObjectType.FallenSpire_SpireCityHub );
                FInt multiplierToKeepConstantPercentage = numberOfStoryRelatedStructs * FInt.FromParts( 0, 200 );
                // Clamp so the multiplier never exceeds 1, keeping realuncapped at or below the
                // effective AIP.
                if ( multiplierToKeepConstantPercentage > Mat.One )
                    multiplierToKeepConstantPercentage = Mat.One;

                FInt adjustment = toobig * multiplierToKeepConstantPercentage;
                // Example: AIP 300 with 2 hubs gives an excess of 100, a multiplier of 0.4 and an
                // adjustment of 40, so realuncapped is 240; with no hubs it is 200.
                realuncapped = twoHundred.IntValue + adjustment.IntValue;

                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "Effective reinforcement AIP capped at 200 + (the extra * 20% * the number of completed spire city hubs:" ).Add( realuncapped );
            }
        }


        // The first list collects planets flagged IsLikelyToReinforce and is walked first; the
        // second collects every reinforceable planet, flagged or not, for the second pass.
        List<Planet> unalertedPlanets = new List<Planet>();
        List<Planet> planetsToReinforce = new List<Planet>();
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            if ( planet.IsObstacle || planet.IsOffroad )
                continue;

            // Index 1 of TeamUnits is used here and in the spend loop for the planet's warp gates,
            // command station, guard posts and strength figures; index 0 supplies the
            // reinforcement multipliers, starships and guardians.
            PlanetUnitRollup theirRollup = planet.TeamUnits[1];

            // Reset before the skip checks, so planets that cannot be reinforced end this pass
            // with priority 0 rather than a stale value from an earlier call.
            planet.WorkingReinforcePriority = 0;
            // A planet needs at least one reinforcing warp gate and either an orbital command
            // station or a command post to be a reinforcement candidate at all.
            if ( theirRollup.Planet.FgWarpGatesReinforce.Count == 0 )
                continue;

            if ( theirRollup.Planet.OrbitalCommandStation == null && theirRollup.Planet.CommandPosts.Count == 0 )
                continue;

            // Flagged planets go into both lists, so they can be visited in the first pass and
            // again in the wider second pass.
            if ( planet.IsLikelyToReinforce )
                unalertedPlanets.Add( planet );

            // Priority points add up: a core planet that is also outnumbered scores 300 + 2000 =
            // 2300.
            if ( planet.IsCoreAIPlanet )
                planet.WorkingReinforcePriority += 300;

            if ( planet.IsNomad )
                planet.WorkingReinforcePriority += 100;

            if ( planet.WasOriginallyHomePlanet )
            {
                planet.WorkingReinforcePriority += 500;

                // Chance out of 400 of a large homeworld boost: 4 (1%) at difficulty 9 and up, 2
                // at 8, 1 at 7, and none below 7.
                int roll = 0;
                if ( player.AIDifficulty >= 9 )
                    roll = 4;
                else if ( player.AIDifficulty >= 8 )
                    roll = 2;
                else if ( player.AIDifficulty >= 7 )
                    roll = 1;

                if ( roll > 0 && Configuration.NonSimRandom.Next( 0, 400 ) < roll )
                {//if we don't do this, then the AI always first assaults its own homeworld, and quickly takes all the nearby planets.  this will hopefully prevent them from being overwhelmed by the player
                    // A boost of 10000 puts this homeworld ahead of every planet that did not roll
                    // it, and also doubles its spend since it exceeds 2000.
                    planet.WorkingReinforcePriority += 10000;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "Homeworld " ).Add( planet.Name ).Add( " rolled under the occasionally-prioritize-homeworld threshold which is " ).Add( roll ).Add( " out of 400 on this difficulty, so +10000 to its priority" );
                }
            }

            // FInt.FromParts(1, 500) is 1.5, so human strength above one and a half times AI
            // strength gives +2000; otherwise human strength above 300 gives +1000. Either way the
            // planet is sorted ahead of quieter ones, and +2000 alone is enough to double its
            // spend later.
            if ( theirRollup.Planet.LastHumanMilitaryStrengthSim > theirRollup.Planet.LastAIMilitaryStrengthSim * FInt.FromParts( 1, 500 ) )
                planet.WorkingReinforcePriority += 2000;
            else if ( theirRollup.Planet.LastHumanMilitaryStrengthSim > (FInt)300 )
                planet.WorkingReinforcePriority += 1000;

            planetsToReinforce.Add( planet );
        }
        // With no candidate planets nothing is bought and no donation is sent in this call; only
        // the log is flushed.
        if ( planetsToReinforce.Count <= 0 )
        {
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            {
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "= no reinforceable planets at all!  I'm not sure I want to know what happened.  Anyway, skipping rest of reinforcement logic" );
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( Environment.NewLine );
                // The buffered log text is written out here because the normal write at the end of
                // the method is not reached on this branch.
                Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Reinforcements_MainThread.txt", true, true, Player.tempBuffer_ReinforcementsLoggingMainThread.ToString() );
                logging_AIBuyShipsFromListTotals.Clear();
                logging_AIBuyShipsFromListTotalsByPlanet.Clear();
            }
        }
        else
        {
            // Shuffling before sorting randomises the order among planets whose priority and
            // guardable bucket tie.
            Configuration.Randomize( unalertedPlanets, Configuration.NonSimRandom );
            Configuration.Randomize( planetsToReinforce, Configuration.NonSimRandom );
            #region Sort
            unalertedPlanets.Sort( planetComparer_ByReinforceableThenGuardables );
            planetsToReinforce.Sort( planetComparer_ByUnreinforceableThenGuardables );
            #endregion

            #region Reset
            for ( int i = 0; i < planetsToReinforce.Count; i++ )
            {
                //we always reset this, because it's possible to go from alerted to suddenly not so
                Planet planet = planetsToReinforce[i];
                // Only planets in the candidate list are reset; the spend loop sets the flag back
                // to true on planets it actually reinforces.
                planet.TeamUnits[1].WorkingWasReinforced = false;
            }
            #endregion

            #region Logging
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            {
                // Builds a readable preview of the planned visiting order; it affects only the log
                // text, not which planets are reinforced.
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( Environment.NewLine ).Add( "= Planets in order of planned reinforcement attempt (note: alerted planets will get two lines, and a line with priority >= 2000 will get tried twice) :" ).Add( Environment.NewLine );

                int skippedCount = 0;
                bool hasSeenAlertedPlanet = false;
                bool hasDoneShowNotAlertedLine = false;
                // Two passes mirror the spend loop: first the flagged list, then the full
                // candidate list.
                for ( int sort = 0; sort < 2; sort++ )
                {
                    List<Planet> theList;
                    if ( sort == 0 )
                        theList = unalertedPlanets;
                    else if ( sort == 1 )
                        theList = planetsToReinforce;
                    else
                        break;

                    for ( int i = 0; i < theList.Count; i++ )
                    {
                        Planet planet = theList[i];

                        PlanetUnitRollup theirRollup = planet.TeamUnits[1];

                        // Planets with none of the priority-raising conditions are counted rather
                        // than listed, to keep the preview short; the nomad bonus is not one of
                        // the conditions checked, so a nomad-only planet is counted here too.
                        if ( !planet.IsLikelyToReinforce && !planet.IsCoreAIPlanet && !planet.WasOriginallyHomePlanet && theirRollup.Planet.LastHumanMilitaryStrengthSim <= theirRollup.Planet.LastAIMilitaryStrengthSim * FInt.FromParts( 1, 500 ) && theirRollup.Planet.LastHumanMilitaryStrengthSim <= (FInt)300 )
                        {
                            skippedCount++;
                            continue;
                        }

                        // Prints a one-time separator where the order moves from flagged planets
                        // to unflagged ones.
                        if ( hasSeenAlertedPlanet == true && hasDoneShowNotAlertedLine == false && !planet.IsLikelyToReinforce )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "= (if it gets down here and was able to reinforce any of them, it goes back to the top of the list and tries them again.)" ).Add( Environment.NewLine );

                        hasSeenAlertedPlanet = hasSeenAlertedPlanet || planet.IsLikelyToReinforce;
                        hasDoneShowNotAlertedLine = hasDoneShowNotAlertedLine || !planet.IsLikelyToReinforce;

                        // Once an unflagged planet has been printed, later flagged planets are not
                        // repeated, since they already appeared earlier in the preview.
                        if ( hasDoneShowNotAlertedLine == true && planet.IsLikelyToReinforce )
                            continue;

                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( planet.PlanetNumber ).Add( " (" ).Add( planet.Name ).Add( ") " );

                        if ( planet.IsLikelyToReinforce )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(alerted) " );
                        if ( planet.IsCoreAIPlanet )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(core, +300) " );
                        if ( planet.IsNomad )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(nomad, +100) " );
                        if ( planet.WasOriginallyHomePlanet )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(homeworld, +500) " );
                        if ( theirRollup.Planet.LastHumanMilitaryStrengthSim > theirRollup.Planet.LastAIMilitaryStrengthSim * FInt.FromParts( 1, 500 ) )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(outnumbered, +2000) " );
                        else if ( theirRollup.Planet.LastHumanMilitaryStrengthSim > (FInt)300 )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(enemy strength nontrivial [> 300], +1000) " );

                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( " reinforce priority = " ).Add( planet.WorkingReinforcePriority ).Add( Environment.NewLine );
                    }
                }

                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "(" ).Add( skippedCount ).Add( " more reinforceable planets that are not alerted and have reinforcement priority = 0" ).Add( Environment.NewLine );
            }
            #endregion
            // Indexed by the integer value of a BuyCategory to get that category's list of buyable
            // subtypes.
            Buy[] buyCategories = player.AIBuyCategoriesBase;

            int chosenFocus;
            // Player number 8 reads the first AI player's plot options; every other number reads
            // the second AI player's.
            if ( player.Number == 8 )
                chosenFocus = Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.FocusMod];
            else
                chosenFocus = Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.FocusMod];

            FInt modAnalyzeMutationsSpecialFactor;
            // Maps focus settings 1 through 10 to a per-unit fraction between 0.05 and 1.0; any
            // other value gives 0, which turns the special marking below off.
            switch ( chosenFocus )
            {
                case 1:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 50 );
                    break;
                case 2:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 100 );
                    break;
                case 3:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 175 );
                    break;
                case 4:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 250 );
                    break;
                case 5:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 375 );
                    break;
                case 6:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 500 );
                    break;
                case 7:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 625 );
                    break;
                case 8:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 750 );
                    break;
                case 9:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 0, 875 );
                    break;
                case 10:
                    modAnalyzeMutationsSpecialFactor = FInt.FromParts( 1, 0 );
                    break;
                default:
                    modAnalyzeMutationsSpecialFactor = Mat.Zero;
                    break;
            };
            // Carries over between units and between planets within this call, so the marking
            // below falls at an even rate across the whole pass rather than per planet.
            FInt strengthAdded_AnalyzeMutationsSpecial = Mat.Zero;

            // The capped budget uses the adjusted AIP and the 35 ceiling; the uncapped one uses
            // the effective AIP with no ceiling. Ships are bought only from the capped budget.
            FInt baseReinforcementFleetShipBudget = CalculateBaseReinforcementFleetShipBudget( player, realuncapped, false );
            FInt uncappedAIPReinforcementFleetShipBudget = CalculateBaseReinforcementFleetShipBudget( player, player.AIProgressionLevelEffective, true );
            if ( uncappedAIPReinforcementFleetShipBudget > baseReinforcementFleetShipBudget )
            {
                // The per-reinforcement gap between uncapped and capped budget is donated instead
                // of bought. Example: capped 35, uncapped 50, 10 reinforcements add 150.
                reinforcementBudgetToRedirectToOtherThings += ( uncappedAIPReinforcementFleetShipBudget - baseReinforcementFleetShipBudget ) * numberOfReinforcements;

                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "**** reinforcementBudgetToRedirectToOtherThings += ( uncappedAIPReinforcementFleetShipBudget - baseReinforcementFleetShipBudget ) * numberOfReinforcements = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );
            }
            if ( reinforcementsRedirectedByCap > 0 )
            {
                // Each reinforcement removed by the cap of 15 donates a full uncapped budget.
                reinforcementBudgetToRedirectToOtherThings += ( uncappedAIPReinforcementFleetShipBudget )* reinforcementsRedirectedByCap;

                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "**** reinforcementBudgetToRedirectToOtherThings += uncappedAIPReinforcementFleetShipBudget * reinforcementsRedirectedByCap = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );
            }

            // lastReinforcements detects a pass that consumed nothing. The two flags record how
            // far the candidate set has widened: flagged planets, then all candidates, then every
            // team planet outside the candidates.
            int remainingReinforcements = numberOfReinforcements;
            int lastReinforcements = remainingReinforcements;
            bool hasAlertedLimitations = false;
            bool hasReusedSecondSet = false;
            int sanity = 0;
            List<Planet> planets = unalertedPlanets;
            // Each pass walks the current list in order; a planet whose unit cap is not full
            // consumes 1 reinforcement, or 2 if its priority is at least 2000. If a pass consumes
            // nothing, the list is widened, and after the last widening the loop stops.
            while ( remainingReinforcements > 0 )
            {
                for ( int i = 0; i < planets.Count; i++ )
                {
                    //1. Figure out which ship we building
                    Planet reinforcePlanet = planets[i];

                    PlanetUnitRollup humanRollup = reinforcePlanet.TeamUnits[1];
                    PlanetUnitRollup aiRollup = reinforcePlanet.TeamUnits[0];

                    #region Logging
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "= Trying to reinforce " ).Add( reinforcePlanet.Name ).Add( " (#" ).Add( reinforcePlanet.PlanetNumber ).Add( ")" ).Add( Environment.NewLine )
                            .Add( "planet.CurrentFleetshipReinforcementBalance = " ).Add( reinforcePlanet.CurrentFleetshipReinforcementBalance.ReadableString ).Add( Environment.NewLine )
                            .Add( "Reinforcement focus types: " ).Add( reinforcePlanet.PrimaryReinforcementType.ToString() ).Add( ',' ).Add( reinforcePlanet.SecondaryReinforcementType.ToString() ).Add( ',' ).Add( reinforcePlanet.TertiaryReinforcementType.ToString() );
                    #endregion

                    #region Determine planetReinforcementAITechLevel
                    // Guardable count drives both the population cap and the sort order used
                    // above.
                    int numberOfGuardables = reinforcePlanet.GetNumberOfGuardables();
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "numberOfGuardables = planet.FgNonWormholeNonSpecialForcesGuardPosts.Count + ( planet.OrbitalCommandStation == null ? 0 : 1 ) = " ).Add( numberOfGuardables );

                    // Current population counts the allied units in the TeamUnits[1] rollup plus
                    // the units held in the planet's cold storage.
                    int currentPopulation = humanRollup.AlliedUnits.Count + humanRollup.Planet.FgColdStorageUnits.Count;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "currentPopulation = rollup.AlliedUnits.Count + rollup.Planet.FgColdStorageUnits.Count = " ).Add( currentPopulation );


                    int populationCap = numberOfGuardables;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "populationCap = numberOfGuardables = " ).Add( populationCap );

                    // Example: 4 guardables with a per-post cap of 10 give a cap of 40, before the
                    // maximum and minimum clamps below.
                    populationCap *= Game.Instance.Options.UnitCapScale.AIShipCapPerPost;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "populationCap *= Game.Instance.Options.UnitCapScale.AIShipCapPerPost = " ).Add( populationCap );


                    int populationMax;
                    // Core and original home planets use their own, separately configured,
                    // maximum.
                    if ( reinforcePlanet.WasOriginallyHomePlanet || reinforcePlanet.IsCoreAIPlanet )
                    {
                        populationMax = Game.Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "since planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet, maximum = Game.Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome = " ).Add( populationMax );
                    }
                    else
                    {
                        populationMax = Game.Instance.Options.UnitCapScale.AIShipCapMaxNormal;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "since !(planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet), maximum = Game.Instance.Options.UnitCapScale.AIShipCapMaxNormal = " ).Add( populationMax );
                    }
                    if ( populationCap > populationMax )
                    {
                        populationCap = populationMax;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "populationCap = Min(populationCap,maximum) = " ).Add( populationCap );
                    }


                    int populationMin = Game.Instance.Options.UnitCapScale.AIShipCapMinimum;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "minimum = Game.Instance.Options.UnitCapScale.AIShipCapMinimum = " ).Add( populationMin );

                    // Home planets raise the minimum with difficulty. Example: a minimum of 10 at
                    // difficulty 8 becomes 10 * 8 / 2 = 40. The minimum is applied after the
                    // maximum, so it wins if it is larger.
                    if ( reinforcePlanet.WasOriginallyHomePlanet )
                    {
                        populationMin = ( populationMin * player.AIDifficulty / (FInt)2 ).IntValue;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "since planet.WasOriginallyHomePlanet minimum *= player.AIDifficulty / 2 = " ).Add( populationMin );
                    }
                    if ( populationCap < populationMin )
                    {
                        populationCap = populationMin;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "populationCap = Max(populationCap,mimimum) = " ).Add( populationCap );
                    }

                    // A full planet is skipped without consuming a reinforcement, which is what
                    // lets a whole pass make no progress and trigger widening.
                    if ( currentPopulation >= populationCap )
                    {
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "currentPopulation >= populationCap, so not spending reinforcements here" ).Add( Environment.NewLine );
                        continue;
                    }
                    else
                    {
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "currentPopulation < populationCap, so proceeding with reinforcement here" ).Add( Environment.NewLine );
                        // Marks the rollup as reinforced this pass; the flag was cleared for all
                        // candidates before the loop.
                        humanRollup.WorkingWasReinforced = true;
                    }
                    #endregion

                    #region Get all the guardables we can build near
                    // Both scratch buffers are cleared here so picks and build-near objects from
                    // the previous planet cannot leak into this one.
                    tempStatic_objectsToBuild.Clear();
                    workingUnits.Clear();
                    List<ForegroundObject> fgsWeCanBuildNearHere = workingUnits;
                    // The orbital command station is used as a build-near point only if its owner
                    // is on the same team as player 8.
                    if ( reinforcePlanet.OrbitalCommandStation != null && Player.AreSameTeam( reinforcePlanet.OrbitalCommandStation.UnitData.PlayerNumber, 8 ) )
                    {
                        ForegroundObject fg = reinforcePlanet.OrbitalCommandStation;
                        fgsWeCanBuildNearHere.Add( fg );
                    }
                    for ( int j = 0; j < humanRollup.Planet.FgNonWormholeNonSpecialForcesGuardPosts.Count; j++ )
                    {
                        ForegroundObject fg = humanRollup.Planet.FgNonWormholeNonSpecialForcesGuardPosts[j];
                        fgsWeCanBuildNearHere.Add( fg );
                    }
                    #endregion

                    #region Determine Tech Level
                    // Tech level selects which of the five buy categories the helper draws from,
                    // so it must fall between 1 and 5.
                    int planetReinforcementAITechLevel = reinforcePlanet.GetReinforcementTechLevel( player );
                    #endregion

                    #region Determine Reinforcement Multipliers
                    int multiplierFromPriority = 1;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "multiplierFromPriority = " ).Add( multiplierFromPriority );

                    // High-priority planets get twice the budget here and also consume two
                    // reinforcements at the end of their visit.
                    if ( reinforcePlanet.WorkingReinforcePriority >= 2000 )
                    {
                        multiplierFromPriority++;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "due to reinforce priority >= 2000, multiplierFromPriority += 1 = " ).Add( multiplierFromPriority );
                    }

                    int multiplierFromSpecialStructures = 1;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "multiplierFromSpecialStructures = " ).Add( multiplierFromSpecialStructures );
                    // One flag is shared by all structures marked
                    // OnlyAppliesAIReinforceBonusOnceForThisType, so only the first marked
                    // structure in the list contributes, whatever its type; unmarked structures
                    // all multiply.
                    bool hasAlreadyHadAnotherOfType = false;
                    for ( int j = 0; j < aiRollup.EnemyReinforcementMultipliers.Count; j++ )
                    {
                        ForegroundObject fg = aiRollup.EnemyReinforcementMultipliers[j];
                        if ( fg.UnitData.Immutable.AIReinforceBonus <= 1 )//since... multipying reinforcements by 0 or 1 makes no change, or even worse
                            continue;
                        if ( fg.UnitData.Immutable.OnlyAppliesAIReinforceBonusOnceForThisType )
                        {
                            if ( hasAlreadyHadAnotherOfType == true )
                                continue;

                            hasAlreadyHadAnotherOfType = true;
                        }

                        multiplierFromSpecialStructures *= fg.UnitData.Immutable.AIReinforceBonus;
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "because of " ).Add( fg.UnitData.Immutable.Type.ToString() ).Add( ", multiplierFromSpecialStructures *= " ).Add( fg.UnitData.Immutable.AIReinforceBonus ).Add( " = " ).Add( multiplierFromSpecialStructures );
                    }

                    FInt multiplierFromGuardPosts = Mat.One;
                    // FInt.FromParts(0, 100) is 0.1, so 5 guard posts give a multiplier of 1.5.
                    multiplierFromGuardPosts += reinforcePlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count * FInt.FromParts( 0, 100 );
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "multiplierFromGuardPosts = 1 + planet.FgNonWormholeNonSpecialForcesGuardPosts.Count * 0.1 = " ).Add( multiplierFromGuardPosts.ReadableString );

                    // Example: a base of 10 with priority multiplier 2, a structure bonus of 2 and
                    // 5 posts gives 10 * 2 * 2 * 1.5 = 60.
                    FInt reinforcementFleetShipBudget = baseReinforcementFleetShipBudget;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementFleetShipBudget = baseReinforcementFleetShipBudget = " ).Add( reinforcementFleetShipBudget.ReadableString );

                    reinforcementFleetShipBudget *= multiplierFromPriority;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementFleetShipBudget *= multiplierFromPriority = " ).Add( reinforcementFleetShipBudget.ReadableString );

                    reinforcementFleetShipBudget *= multiplierFromSpecialStructures;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementFleetShipBudget *= multiplierFromSpecialStructures = " ).Add( reinforcementFleetShipBudget.ReadableString );

                    reinforcementFleetShipBudget *= multiplierFromGuardPosts;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementFleetShipBudget *= multiplierFromGuardPosts = " ).Add( reinforcementFleetShipBudget.ReadableString );
                    #endregion

                    #region Adjust Starship Reinforcemnt Balance
                    // Factories limited to guardians or starships never buy fleet ships; their
                    // whole budget goes into the starship/guardian balance instead.
                    bool isSpecialStarshipOnlyFaction = player.AITypeData.UsesOnlyGuardians || player.AITypeData.UsesOnlyStarships;
                    if ( isSpecialStarshipOnlyFaction )
                    {
                        reinforcePlanet.CurrentStarshipGuardianReinforcementBalance += reinforcementFleetShipBudget;

                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "since AI is Vanguard or Starship Fanatic, planet.CurrentStarshipGuardianReinforcementBalance += reinforcementFleetShipBudget = " ).Add( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                    }
                    else
                    {
                        // Balances persist on the planet between calls, so budget that was not
                        // spent on an earlier call is added to this one.
                        reinforcePlanet.CurrentFleetshipReinforcementBalance += reinforcementFleetShipBudget;

                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "planet.CurrentFleetshipReinforcementBalance += reinforcementFleetShipBudget = " ).Add( reinforcePlanet.CurrentFleetshipReinforcementBalance.ReadableString ).Add( Environment.NewLine );

                        // The helper keeps picking until the balance reaches zero or below, so the
                        // amount spent can exceed the balance. The balance can then go negative,
                        // and that debt is paid off from future budget before this planet buys
                        // fleet ships again. Tech levels 4 and 5 both map to category IV.
                        reinforcePlanet.CurrentFleetshipReinforcementBalance -= Helper_PickUnitsForReinforcement( player, planetReinforcementAITechLevel, reinforcePlanet, buyCategories, reinforcePlanet.CurrentFleetshipReinforcementBalance, BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV, BuyCategory.IV );

                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "After picking fleet ships, planet.CurrentFleetshipReinforcementBalance = is now " ).Add( reinforcePlanet.CurrentFleetshipReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                    }
                    #endregion

                    #region Check Experimental
                    if ( player.AITypeData.GetsExperimentalistLogic )
                    {
                        // Experimental balance grows by 10% of this planet's budget on top of the
                        // fleet spend; it is not taken out of the fleet budget.
                        reinforcePlanet.CurrentExperimentalReinforcementBalance += reinforcementFleetShipBudget * FInt.FromParts( 0, 100 );
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        {
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "player.AITypeData has GetsExperimentalistLogic flag, so:" ).Add( Environment.NewLine );
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "= planet.CurrentExperimentalReinforcementBalance = reinforcementFleetShipBudget * 0.1 = " ).Add( reinforcePlanet.CurrentExperimentalReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                        }
                        // All five tech slots name the Experimental category, so the tech level
                        // does not change which list is used here.
                        reinforcePlanet.CurrentExperimentalReinforcementBalance -= Helper_PickUnitsForReinforcement( player, planetReinforcementAITechLevel, reinforcePlanet, buyCategories, reinforcePlanet.CurrentExperimentalReinforcementBalance, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental );

                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "After picking experimental ships, planet.CurrentExperimentalReinforcementBalance = " ).Add( reinforcePlanet.CurrentExperimentalReinforcementBalance.ReadableString ).Add( Environment.NewLine ).Add( Environment.NewLine );
                    }
                    #endregion

                    #region Spawn Starships
                    if ( player.AIDifficulty >= 6 || isSpecialStarshipOnlyFaction )
                    {
                        // Starship budget is eight times the fleet budget, scaled by the AI type's
                        // multiplier. Example: 60 * 0.5 * 8 = 240.
                        FInt reinforcementStarshipBudget = ( reinforcementFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier * 8 );
                        reinforcePlanet.CurrentStarshipGuardianReinforcementBalance += reinforcementStarshipBudget;

                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        {
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "= checking for starship or guardian reinforcements" ).Add( Environment.NewLine );
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "reinforcementFleetShipBudget: " ).Add( reinforcementFleetShipBudget.ReadableString ).Add( Environment.NewLine );
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "player.AITypeData.StarshipBudgetMultiplier: " ).Add( player.AITypeData.StarshipBudgetMultiplier.ReadableString ).Add( Environment.NewLine );
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "= reinforcementStarshipBudget = reinforcementFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier * 8 = " ).Add( reinforcementStarshipBudget.ReadableString ).Add( Environment.NewLine );
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "planet.CurrentStarshipGuardianReinforcementBalance += reinforcementStarshipBudget = " ).Add( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                        }

                        // A zero or negative balance, for example debt from an earlier overspend,
                        // skips starship and guardian picks this time.
                        if ( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance <= Mat.Zero )
                        {
                            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "since CurrentStarshipGuardianReinforcementBalance <= 0, skipping starship/guardians this time around." ).Add( Environment.NewLine );
                        }
                        else
                        {
                            bool canDoStarships, canDoGuardians;


                            // For limited factions, each kind is allowed exactly when the matching
                            // type flag is set.
                            if ( isSpecialStarshipOnlyFaction )
                            {//VANGUARD
                                canDoStarships = true;
                                canDoGuardians = true;

                                if ( !player.AITypeData.UsesOnlyGuardians )
                                    canDoGuardians = false;
                                if ( !player.AITypeData.UsesOnlyStarships )
                                    canDoStarships = false;
                            }
                            else
                            {//All other AIs
                                // Example: tech level 3 allows up to 9 starships at this planet.
                                int maxStarshipsAtPlanet = planetReinforcementAITechLevel * 3;
                                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                {
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "maxStarshipsAtPlanet = planetReinforcementAITechLevel * 3 = " ).Add( maxStarshipsAtPlanet ).Add( Environment.NewLine );
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "current starship count: " ).Add( aiRollup.EnemyStarships.Count ).Add( Environment.NewLine );
                                }


                                canDoStarships = true;
                                // GameSecond below 2400, the forty-minute mark, blocks starships.
                                if ( Game.Instance.GameSecond < 40 * 60 )
                                {
                                    canDoStarships = false;
                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "Game is before the 40-minute mark, so we can't pick starships this time." ).Add( Environment.NewLine );
                                }
                                if ( aiRollup.EnemyStarships.Count >= maxStarshipsAtPlanet )
                                {
                                    canDoStarships = false;
                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "humanRollup.EnemyStarships.Count is " ).Add( aiRollup.EnemyStarships.Count ).Add( " which is >= the max, so we can't pick starships this time" ).Add( Environment.NewLine );
                                }

                                canDoGuardians = true;
                                // Guardians are blocked if any linked planet was originally a
                                // homeworld and is now held by a player number below 8.
                                for ( int j = 0; j < reinforcePlanet.LinkedPlanets.Count; j++ )
                                {
                                    Planet adjacentPlanet = reinforcePlanet.LinkedPlanets[j];
                                    if ( !adjacentPlanet.WasOriginallyHomePlanet )
                                        continue;

                                    if ( adjacentPlanet.ControllingPlayer < 8 )
                                    {
                                        canDoGuardians = false;
                                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "this planet is adjacent to a human homeworld, so can't pick guardians" ).Add( Environment.NewLine );
                                        break;
                                    }
                                }

                                // One guardian per build-near object, rising to 2 at difficulty 8
                                // and 3 at difficulty 10.
                                int maxGuardiansPerGuardable = 1;
                                if ( player.AIDifficulty >= 8 )
                                    maxGuardiansPerGuardable++;
                                if ( player.AIDifficulty >= 10 )
                                    maxGuardiansPerGuardable++;

                                int totalGuardians = aiRollup.EnemyGuardians.Count;
                                // Counts the command station, if it qualified, plus guard posts;
                                // with 5 such objects at difficulty 8 this allows 10 guardians.
                                int totalAllowedGuardians = ( fgsWeCanBuildNearHere.Count * maxGuardiansPerGuardable );

                                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                {
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "maxGuardiansPerGuardable is 1, plus 1 if Diff >= 8, plus 1 if Diff >= 10: " ).Add( maxGuardiansPerGuardable ).Add( Environment.NewLine );
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "totalAllowedGuardians = numberOfGuardables * maxGuardiansPerGuardable = " ).Add( totalAllowedGuardians ).Add( Environment.NewLine );
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "currentGuardianCount: " ).Add( totalGuardians ).Add( Environment.NewLine );
                                }


                                if ( totalGuardians >= totalAllowedGuardians )
                                {
                                    canDoGuardians = false;
                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "currentGuardianCount >= totalAllowedGuardians, so can't pick guardians" ).Add( Environment.NewLine );
                                }
                            }

                            // When nothing can be bought, the positive balance is moved into the
                            // donation pool instead of piling up on the planet.
                            if ( !canDoStarships && !canDoGuardians )
                            {
                                //consume some of the reinforcement factor so we don't get inventive numbers the next time this planet comes up.
                                if ( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance > Mat.Zero )
                                {
                                    reinforcementBudgetToRedirectToOtherThings += reinforcePlanet.CurrentStarshipGuardianReinforcementBalance;
                                    reinforcePlanet.CurrentStarshipGuardianReinforcementBalance = Mat.Zero;

                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                    {
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "neither starships nor guardians are allowed for this reinforcemenmt, and starship budget is > 0, so:" );
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "**** reinforcementBudgetToRedirectToOtherThings += planet.CurrentStarshipGuardianReinforcementBalance = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "planet.CurrentStarshipGuardianReinforcementBalance = " ).Add( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                                    }
                                }
                                else
                                {
                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                    {
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "neither starships nor guardians are allowed for this reinforcemenmt" ).Add( Environment.NewLine );
                                    }
                                }
                            }
                            else
                            {
                                if ( canDoStarships && canDoGuardians )
                                {
                                    // Next(0, 5) is 0 one time in five, so starships are picked
                                    // about 20% of the time and guardians about 80%.
                                    bool rollForStarship = ( Configuration.NonSimRandom.Next( 0, 5 ) == 0 );
                                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "both starships and guardians are allowed for this reinforcemenmt, so flipping a coin: " ).Add( ( rollForStarship ? "starships" : "guardians" ) ).Add( Environment.NewLine );
                                    canDoStarships = rollForStarship;
                                    canDoGuardians = !rollForStarship;
                                }

                                if ( canDoStarships )
                                {
                                    reinforcePlanet.CurrentStarshipGuardianReinforcementBalance -= Helper_PickUnitsForReinforcement( player, planetReinforcementAITechLevel, reinforcePlanet, buyCategories, reinforcePlanet.CurrentStarshipGuardianReinforcementBalance, BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII, BuyCategory.StarshipIV, BuyCategory.StarshipCore );
                                }
                                else if ( canDoGuardians )
                                {
                                    // Guardians are picked one tech level below the planet's, but
                                    // never below level 1.
                                    int guardiansTechLevel = planetReinforcementAITechLevel;
                                    if ( guardiansTechLevel > 1 )
                                        guardiansTechLevel--;
                                    reinforcePlanet.CurrentStarshipGuardianReinforcementBalance -= Helper_PickUnitsForReinforcement( player, guardiansTechLevel, reinforcePlanet, buyCategories, reinforcePlanet.CurrentStarshipGuardianReinforcementBalance, BuyCategory.AIGuardiansI, BuyCategory.AIGuardiansII, BuyCategory.AIGuardiansIII, BuyCategory.AIGuardiansIV, BuyCategory.AIGuardiansV );
                                }

                                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "After picking, planet.CurrentStarshipGuardianReinforcementBalance = " ).Add( reinforcePlanet.CurrentStarshipGuardianReinforcementBalance.ReadableString ).Add( Environment.NewLine );
                            }
                        }
                    }
                    #endregion

                    #region Buy It
                    //3. Buy the objects we have picked, starting at another guard post
                    if ( fgsWeCanBuildNearHere.Count > 0 )
                    {
                        // Default position, used only when there is nothing to build near.
                        ZenmevelPoint locationUnitCentral = ZenmevelPoint.Create( 1000, 1000 );
                        int pairCount = tempStatic_objectsToBuild.GetPairCount();
                        int currentIndex = 0;

                        // Units are handed out to build-near objects in turn: with 3 objects and 7
                        // units, the objects receive units in the order 0,1,2,0,1,2,0.
                        for ( int j = 0; j < pairCount; j++ )
                        {
                            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = tempStatic_objectsToBuild.GetPairByIndex( j );
                            for ( int k = 0; k < pair.Value; k++ )
                            {
                                ZenmevelPoint locationUnitCentralClosestByLinks = ZenmevelPoint.ZeroZeroInstance;
                                int fgNumber = -1;

                                if ( fgsWeCanBuildNearHere.Count > 0 )
                                {
                                    if ( currentIndex >= fgsWeCanBuildNearHere.Count )
                                        currentIndex = 0;
                                    locationUnitCentralClosestByLinks = fgsWeCanBuildNearHere[currentIndex].LocationCenter;
                                    fgNumber = fgsWeCanBuildNearHere[currentIndex].FGObjectNumber;
                                    currentIndex++;
                                }
                                else
                                {
                                    locationUnitCentralClosestByLinks = locationUnitCentral;
                                }

                                // Example: a factor of 0.25 marks every fourth unit bought in this
                                // call, counted across all planets; a marked unit carries -570 in
                                // place of the build-near object's number.
                                strengthAdded_AnalyzeMutationsSpecial += modAnalyzeMutationsSpecialFactor;
                                if ( strengthAdded_AnalyzeMutationsSpecial >= Mat.One )
                                {
                                    strengthAdded_AnalyzeMutationsSpecial -= Mat.One;
                                    fgNumber = -570;
                                }

                                // Fill arguments, in order: -1, unit type, player number, planet
                                // number, position X and Y, and the build-near object number or
                                // -570.
                                GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, true );
                                command.Fill( -1, (int)pair.Key, player.Number, reinforcePlanet.PlanetNumber, locationUnitCentralClosestByLinks.X,
                                    locationUnitCentralClosestByLinks.Y, fgNumber );
                                Game.Instance.RequestGameCommand( command );

                            }
                            #region Logging
                            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            {
                                // Logging only: accumulates count and total strength per unit type
                                // and per planet for the summary at the end of the method.
                                ForegroundUnitType type = player.UnitTypes[(int)pair.Key];
                                FInt totalStrength = (FInt)pair.Value * type.Strength;
                                Pair<int, FInt> existingAmountAndStrength;

                                #region By Unit Type
                                existingAmountAndStrength = logging_AIBuyShipsFromListTotals.GetItemForKey( type.Immutable.Type );
                                existingAmountAndStrength.LeftItem += pair.Value;
                                existingAmountAndStrength.RightItem += totalStrength;
                                logging_AIBuyShipsFromListTotals.SetItemForKey( type.Immutable.Type, existingAmountAndStrength );
                                #endregion

                                #region By Unit Type x Planet
                                // Per-planet lookups are created the first time a planet is logged
                                // and are discarded when the outer lookup is cleared after
                                // writing.
                                if ( !logging_AIBuyShipsFromListTotalsByPlanet.GetHasKey( reinforcePlanet.PlanetNumber ) )
                                    logging_AIBuyShipsFromListTotalsByPlanet[reinforcePlanet.PlanetNumber] = ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>>.Create();

                                existingAmountAndStrength = logging_AIBuyShipsFromListTotalsByPlanet[reinforcePlanet.PlanetNumber][type.Immutable.Type];
                                existingAmountAndStrength.LeftItem += pair.Value;
                                existingAmountAndStrength.RightItem += totalStrength;
                                logging_AIBuyShipsFromListTotalsByPlanet[reinforcePlanet.PlanetNumber][type.Immutable.Type] = existingAmountAndStrength;
                                #endregion
                            }
                            #endregion
                        }
                        tempStatic_objectsToBuild.Clear();
                        workingUnits.Clear();
                    }
                    #endregion

                    #region Remaining Reinforcements
                    // Consumes 1 reinforcement, or 2 on planets with priority of at least 2000,
                    // whether or not any unit was actually picked.
                    remainingReinforcements -= multiplierFromPriority;
                    if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "remainingReinforcements -= multiplierFromPriority = " ).Add( remainingReinforcements ).Add( Environment.NewLine );

                    if ( remainingReinforcements <= 0 )//no more reinforcements so stop looking at planets
                        break;
                    #endregion
                }
                // A pass that consumed nothing first widens to all candidate planets, then to
                // every team-held planet outside the candidate list, and after that gives up.
                if ( lastReinforcements == remainingReinforcements )
                {
                    if ( hasReusedSecondSet )
                    {
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "still have reinforcements remaining, stopping planet checks since have already expanded to all planets, remainingReinforcements = " ).Add( remainingReinforcements ).Add( Environment.NewLine );
                        break;
                    }
                    else if ( hasAlertedLimitations )
                    {
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "still have reinforcements remaining, expanding to all planets" ).Add( Environment.NewLine );
                        List<Planet> neededToBuild = new List<Planet>();
                        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                        {
                            Planet planet = Game.Instance.planets[i];
                            // The third set is planets held by this player's team that failed the
                            // candidate checks earlier; it is shuffled, not sorted.
                            if ( !Player.AreSameTeam( planet.ControllingPlayer, player.Number ) )
                                continue;
                            if ( planetsToReinforce.Contains( planet ) )
                                continue;

                            neededToBuild.Add( planet );
                        }
                        hasReusedSecondSet = true;
                        Configuration.Randomize( neededToBuild, Configuration.NonSimRandom );
                        planets = neededToBuild;
                    }
                    else
                    {
                        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "still have reinforcements remaining, expanding to all reinforceable planets (both alerted and non-alerted)" ).Add( Environment.NewLine );
                        hasAlertedLimitations = true;
                        planets = planetsToReinforce;
                    }
                }
                // Updated after the widening check, so each pass is compared against the one
                // before it.
                lastReinforcements = remainingReinforcements;

                sanity++;
                // Hard limit on the number of passes, as a backstop on the loop.
                if ( sanity > 10000 )
                    break;
            }

            #region Remaining Reinforcements
            // Reinforcements that no planet could take are donated at the uncapped budget rate.
            if ( remainingReinforcements > 0 )
            {
                reinforcementBudgetToRedirectToOtherThings += uncappedAIPReinforcementFleetShipBudget * remainingReinforcements;
                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "**** reinforcementBudgetToRedirectToOtherThings += uncappedAIPReinforcementFleetShipBudget * remainingReinforcements = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );
            }
            #endregion
            if ( reinforcementBudgetToRedirectToOtherThings > 0 )
            {
                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "**** total resulting reinforcementBudgetToRedirectToOtherThings = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );

                FInt difficultyFactor;
                // Difficulty scales the donation: 0.5 at 7 and below, 0.6 at 8, 0.8 at 9 and 1.0
                // at 10, following the formulas below.
                if ( player.AIDifficulty <= 7 )
                    difficultyFactor = FInt.FromParts( 0, 500 );
                else if ( player.AIDifficulty <= 8 )
                    difficultyFactor = FInt.FromParts( 0, 500 ) + ( FInt.FromParts( 0, 100 ) * ( player.AIDifficulty - 7 ) );
                else if ( player.AIDifficulty <= 9 )
                    difficultyFactor = FInt.FromParts( 0, 600 ) + ( FInt.FromParts( 0, 200 ) * ( player.AIDifficulty - 8 ) );
                else
                    difficultyFactor = FInt.FromParts( 0, 800 ) + ( FInt.FromParts( 0, 200 ) * ( player.AIDifficulty - 9 ) );

                reinforcementBudgetToRedirectToOtherThings *= difficultyFactor;

                if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( "reinforcementBudgetToRedirectToOtherThings *= difficultyFactor = " ).Add( reinforcementBudgetToRedirectToOtherThings.ReadableString );

                GameCommand command = GameCommand.Create( GameCommandType.DoAIReinforcementsDonation, false );
                // The fixed-point value is sent as its raw integer, so the receiving side has to
                // read it back as an FInt.
                command.Fill( player.Number, reinforcementBudgetToRedirectToOtherThings.RawValue );
                Game.Instance.RequestGameCommand( command );

                // Zeroed after sending so the same budget cannot be counted twice within this
                // method.
                reinforcementBudgetToRedirectToOtherThings = Mat.Zero;
            }

            #region Logging
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            {
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( Environment.NewLine );

                int totalGrandTotalCount = 0;
                FInt totalGrandTotalStrength = Mat.Zero;
                // Prints one count and strength line per planet, then one line per unit type, then
                // the grand total of the per-type totals.
                for ( int i = 0; i < logging_AIBuyShipsFromListTotalsByPlanet.GetPairCount(); i++ )
                {
                    ZenmevelSparseLookupPair<int, ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>>> byPlanetPair = logging_AIBuyShipsFromListTotalsByPlanet.GetPairByIndex( i );
                    // The lookup key is a planet number used directly as an index into the planet
                    // list.
                    Planet planet = Game.Instance.planets[byPlanetPair.Key];
                    if ( planet == null )
                        continue;

                    int totalPlanetCount = 0;
                    FInt totalPlanetStrength = Mat.Zero;

                    for ( int j = 0; j < byPlanetPair.Value.GetPairCount(); j++ )
                    {
                        ZenmevelSparseLookupPair<ForegroundObjectType, Pair<int, FInt>> pair = byPlanetPair.Value.GetPairByIndex( j );

                        totalPlanetCount += pair.Value.LeftItem;
                        totalPlanetStrength += pair.Value.RightItem;
                    }

                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "totals for planet " ).Add( planet.PlanetNumber ).Add( " (" ).Add( planet.Name ).Add( "); count: " ).Add( totalPlanetCount ).Add( ", strength: " ).Add( totalPlanetStrength.ReadableString ).Add( Environment.NewLine );
                }
                for ( int i = 0; i < logging_AIBuyShipsFromListTotals.GetPairCount(); i++ )
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, Pair<int, FInt>> pair = logging_AIBuyShipsFromListTotals.GetPairByIndex( i );
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "totals for " ).Add( pair.Key.ToString() ).Add( "; count: " ).Add( pair.Value.LeftItem ).Add( ", strength: " ).Add( pair.Value.RightItem.ReadableString ).Add( Environment.NewLine );

                    totalGrandTotalCount += pair.Value.LeftItem;
                    totalGrandTotalStrength += pair.Value.RightItem;
                }
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "== grand totals; count: " ).Add( totalGrandTotalCount ).Add( ", strength: " ).Add( totalGrandTotalStrength.ReadableString ).Add( Environment.NewLine );

                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( Environment.NewLine );

                // Appends the whole buffered log for this pass to the log file, then empties the
                // totals for the next call.
                Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Reinforcements_MainThread.txt", true, true, Player.tempBuffer_ReinforcementsLoggingMainThread.ToString() );
                logging_AIBuyShipsFromListTotals.Clear();
                logging_AIBuyShipsFromListTotalsByPlanet.Clear();
            }
            #endregion
        }



    }

    /// <summary>
    /// Computes the fleet-ship budget for one reinforcement from difficulty, handicap, AIP, human
    /// homeworld count and the AI type multiplier; the 35 ceiling applies only when IsForUncapped
    /// is false. Both calls from DoReinforcementsLogic also log each step under the label chosen
    /// below.
    /// </summary>
    static FInt CalculateBaseReinforcementFleetShipBudget ( Player player, int AIProgressionLevel, bool IsForUncapped )
    {
        string logStr;
        if ( IsForUncapped )
            logStr = "uncappedAIPReinforcementFleetShipBudget";
        else
            logStr = "baseReinforcementFleetShipBudget";

        FInt MultiplierFromHumanHomeworlds = Mat.One;
        // With N human homeworlds the multiplier becomes N, for example 3 for three homeworlds,
        // and stays 1 for zero or one.
        if ( Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1 )
        {
            MultiplierFromHumanHomeworlds += ( Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1 );
        }

        // Example at difficulty 7 with a handicap multiplier of 1: 1.5 * 7 = 10.5.
        FInt reinforcementFleetShipBudget = FInt.FromParts( 1, 500 ) * player.AIDifficulty * player.GetHandicapMultiplier( false );
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " = 1.5 * AIDiff * handicapMultiplier = " ).Add( reinforcementFleetShipBudget.ReadableString );

        // Continuing the example: 10.5 + 4 + 3.5 = 18, then with AIP 100 the next line adds 10 *
        // 0.7 = 7, giving 25.
        reinforcementFleetShipBudget += 4 + ( player.AIDifficulty / (FInt)2 );
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " += 4 + ( player.AIDifficulty / 2 ) = " ).Add( reinforcementFleetShipBudget.ReadableString );
        reinforcementFleetShipBudget += ( (FInt)AIProgressionLevel / (FInt)10 ) * ( player.AIDifficulty / (FInt)10 );
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " += ((AIP/10) * (AIDiff/10)) = " ).Add( reinforcementFleetShipBudget.ReadableString );

        // Continuing: 25 * 0.175 = 4.375, which is under the 35 ceiling.
        reinforcementFleetShipBudget *= FInt.FromParts( 0, 175 );
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " *= 0.175 = " ).Add( reinforcementFleetShipBudget.ReadableString );

        if ( !IsForUncapped )
        {
            // The ceiling is applied before the AIP multiplier below, so a capped budget can still
            // grow past 35.
            reinforcementFleetShipBudget = Mat.Min( reinforcementFleetShipBudget, (FInt)35 );
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " must be at most 35; = " ).Add( reinforcementFleetShipBudget.ReadableString );
        }
        // FInt.FromParts(0, 50) is 0.05, so AIP 100 multiplies by 1 + 5 = 6, turning 4.375 into
        // 26.25 with one homeworld and an AI type multiplier of 1.
        reinforcementFleetShipBudget *= ( Mat.One + ( (FInt)AIProgressionLevel * FInt.FromParts( 0, 50 ) ) );
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " *= 1 + ( AIP * 0.08 ) = " ).Add( reinforcementFleetShipBudget.ReadableString );

        reinforcementFleetShipBudget *= MultiplierFromHumanHomeworlds;
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " *= MultiplierFromHumanHomeworlds = " ).Add( reinforcementFleetShipBudget.ReadableString );

        reinforcementFleetShipBudget *= player.AITypeData.ReinforcementsMultiplier;
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine ).Add( logStr ).Add( " *= player.AITypeData.ReinforcementsMultiplier = " ).Add( reinforcementFleetShipBudget.ReadableString ).Add( Environment.NewLine );

        return reinforcementFleetShipBudget;
    }
    /// <summary>
    /// Picks random units from the buy category for the given tech level until StrengthToSpend is
    /// used up, adds each pick to tempStatic_objectsToBuild, and returns the total strength picked.
    /// Callers subtract the return value from the balance they passed in. The last pick can
    /// overshoot, so the return value may exceed StrengthToSpend.
    /// </summary>
    static FInt Helper_PickUnitsForReinforcement ( Player player, int AITechLevel, Planet ToPlanet, Buy[] buyCategories, FInt StrengthToSpend, params BuyCategory[] CatsByTech )
    {
        // AITechLevel is 1-based, so it must lie between 1 and the number of categories passed;
        // level 3 selects the third.
        List<ForegroundObjectType> list = buyCategories[(int)CatsByTech[AITechLevel - 1]].SubTypes;
        int i;

        #region Logging
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
        {
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "called Helper_PickUnitsForReinforcement with: " );

            if ( list.Count <= 0 )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( " (... an empty list, how cute)" ).Add( Environment.NewLine );
            else
            {
                for ( i = 0; i < list.Count; i++ )
                {
                    if ( i > 0 )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( ", " );
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( list[i].ToString() );
                }
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine );
            }
        }
        #endregion

        // An empty category buys nothing and returns zero, leaving the caller's balance unchanged.
        if ( list.Count <= 0 )
            return Mat.Zero;

        // The returned list is the shared static buffer, used here only until the next call to the
        // pruning method.
        list = PruneFGTypeListAccordingToPlanetReinforcementTypes( list, ToPlanet, player );

        #region Logging
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
        {
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "which became, after calling PruneFGTypeListAccordingToPlanetReinforcementTypes, : " );

            if ( list.Count <= 0 )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( " (... an empty list, how cute)" ).Add( Environment.NewLine );
            else
            {
                for ( i = 0; i < list.Count; i++ )
                {
                    if ( i > 0 )
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add( ", " );
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add( list[i].ToString() );
                }
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( Environment.NewLine );
            }
        }
        #endregion

        if ( list.Count <= 0 )
            return Mat.Zero;

        FInt amountSpent = Mat.Zero;

        // Cleared per call so the "Picked" log lists only this call's picks;
        // tempStatic_objectsToBuild is not cleared, so picks from several helper calls for the
        // same planet add together.
        loggingStatic_Helper_PickUnitsForReinforcement.Clear();
        // Starting at zero or below picks nothing; otherwise it stops only once the remaining
        // strength has dropped to zero or below.
        while ( StrengthToSpend > Mat.Zero )
        {
            // Uniform choice over the weighted list, so a type listed 9 times is picked nine times
            // as often as one listed once.
            ForegroundUnitType type = player.UnitTypes[(int)( list[Configuration.NonSimRandom.Next( 0, list.Count )] )];

            if ( type == null )
                continue;

            FInt strength = type.Strength;
            StrengthToSpend -= strength;
            amountSpent += strength;

            // The lookup is read before being written, so an absent type starts from whatever the
            // lookup returns for a missing key and goes up by one.
            tempStatic_objectsToBuild[type.Immutable.Type] = tempStatic_objectsToBuild[type.Immutable.Type] + 1;

            #region Logging
            loggingStatic_Helper_PickUnitsForReinforcement[type.Immutable.Type] = loggingStatic_Helper_PickUnitsForReinforcement[type.Immutable.Type] + 1;

            #endregion
        }

        #region Logging
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
        {
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "** Picked " ).Add( Environment.NewLine );

            for ( i = 0; i < loggingStatic_Helper_PickUnitsForReinforcement.GetPairCount(); i++ )
            {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = loggingStatic_Helper_PickUnitsForReinforcement.GetPairByIndex( i );
                ForegroundUnitType type = player.UnitTypes[(int)pair.Key];
                if ( type == null )
                    continue;

                FInt strength = type.Strength;

                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( pair.Value ).Add( " " ).Add( type.Immutable.Type.ToString() ).Add( " @ " ).Add( strength.ReadableString ).Add( " each = " ).Add( ( (FInt)pair.Value * strength ).ReadableString ).Add( Environment.NewLine );

            }
        }
        #endregion

        return amountSpent;
    }
    /// <summary>
    /// Shared result buffer of PruneFGTypeListAccordingToPlanetReinforcementTypes; its contents are
    /// replaced on every call.
    /// </summary>
    static readonly List<ForegroundObjectType> tempList_PossibleBuyableShips = new List<ForegroundObjectType>();
    /// <summary>
    /// Returns a weighted copy of BuyableTypes in the shared static buffer: types matching the
    /// planet's primary, secondary and tertiary ship types appear 9, 3 and 1 times, and other types
    /// are dropped. A null planet, an empty result or a 5% roll returns the full unweighted list
    /// instead.
    /// </summary>
    public static List<ForegroundObjectType> PruneFGTypeListAccordingToPlanetReinforcementTypes ( List<ForegroundObjectType> BuyableTypes, Planet Planet, Player Player )
    {
        tempList_PossibleBuyableShips.Clear();

        //"tier" them into multiple balance types, based on the ship type associated with them.  Primary, secondary and tertiary hey.  If they are adjacent, so they have the mentality to actually spawn those.
        if ( Planet != null )
        {
            for ( int i = 0; i < BuyableTypes.Count; i++ )
            {
                ForegroundObjectType type = BuyableTypes[i];
                ForegroundUnitType FGType = Player.UnitTypes[(int)type];
                ShipType shipTypeOfFGType = FGType.Immutable.ShipType;

                // The checks run in order, so a type matching several slots keeps the last match:
                // a type that is both primary and tertiary gets weight 1.
                int multiplier = 0;
                if ( shipTypeOfFGType == Planet.PrimaryReinforcementType )
                    multiplier = 9;
                if ( shipTypeOfFGType == Planet.SecondaryReinforcementType )
                    multiplier = 3;
                if ( shipTypeOfFGType == Planet.TertiaryReinforcementType )
                    multiplier = 1;

                // A weight of 0 adds nothing, which is how types matching no slot are left out.
                for ( int j = 0; j < multiplier; j++ )
                    tempList_PossibleBuyableShips.Add( type );
            }
        }

        //If the re-tiered list came out empty, fall back to the full list so there is always something to buy.
        if ( tempList_PossibleBuyableShips.Count <= 0 || Configuration.NonSimRandom.Next( 0, 100 ) < 5 ) //to ensure variants of types, no matter what -- don't want them ALWAYS buying the same ship constantly
        {
            tempList_PossibleBuyableShips.Clear();
            tempList_PossibleBuyableShips.AddRange( BuyableTypes );
        }

        //Finally - return the PossibleBuyableShips as the real, live BuyableTypes
        return tempList_PossibleBuyableShips;
    }
    #region Temp Objects
    /// <summary>
    /// Per-call logging totals by unit type, holding count and summed strength; cleared at the
    /// start and end of a logged pass.
    /// </summary>
    readonly static ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>> logging_AIBuyShipsFromListTotals = ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>>.Create();
    /// <summary>
    /// Per-call logging totals keyed by planet number, each holding count and strength per unit
    /// type.
    /// </summary>
    readonly static ZenmevelSparseLookup<int, ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>>> logging_AIBuyShipsFromListTotalsByPlanet = ZenmevelSparseLookup<int, ZenmevelSparseLookup<ForegroundObjectType, Pair<int, FInt>>>.Create();
    /// <summary>
    /// Per-helper-call pick counts, kept only for the "Picked" log lines.
    /// </summary>
    readonly static ZenmevelSparseLookup<ForegroundObjectType, int> loggingStatic_Helper_PickUnitsForReinforcement = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// Count of each unit type picked for the planet being reinforced; it is filled by
    /// Helper_PickUnitsForReinforcement, read by the buy loop and cleared before each planet visit.
    /// </summary>
    readonly static ZenmevelSparseLookup<ForegroundObjectType, int> tempStatic_objectsToBuild = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    #endregion
}
