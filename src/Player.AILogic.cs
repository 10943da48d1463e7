/*
 * Decides, by game second, when an AI player adds champions, mining golems, rebel colonies and
 * normal waves, and computes the base strength of hacking-response spawns. Most checks run only
 * when GameSecond is a multiple of some period. They draw any choice that shapes the simulation
 * from GameRandomSim, and on the champion and respawn paths only the host queues AIBuyShip
 * commands through RequestGameCommand. Timers live in player fields that persist between calls:
 * ChampionCounter, LastMiningGolemGameSecond, LastRebelColonyGameSecond and
 * AccumulatedStrengthForNextWave. Wave timing combines a per-second strength gain with the
 * interval from GetNumberOfSecondsBetweenNormalWaves. GetBuyForRoll maps a hacking roll and tech
 * mark to a buy category.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Steamworks;

using Zenmevel.Universal;
using Zenmevel.Types;
using Zenmevel.Resources.Essential;
using Zenmevel.Assets.Planets;

    public partial class Player
    {
        #region AI Logic
        /// <summary>
        /// Builds the pulse strength from FromParts(14, 0), then multiplies in order by the
        /// handicap multiplier, the difficulty-caused special modifier and the knowledge raid
        /// multiplier. With advanced logging on, the running value goes into the shared
        /// HackingLogic buffer after each step, so the buffer shows every intermediate product.
        /// Both flags are only forwarded to GetMultiplierForKnowledgeRaidSpawns. Example: with
        /// factors 1, 2 and 1.5 the result is 14 × 1 × 2 × 1.5 = 42.
        /// </summary>
        public FInt GetHackingResponsePulseBaseStrength_NonSuperterminal( bool IsForSim, bool IsForPostResponse )
        {
            FInt spawnStrength = FInt.FromParts( 14, 0 );
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength = base value = " ).Add( spawnStrength.ReadableString );
            // Each multiply is followed by its own log line; keep them paired when adding or
            // moving a factor, or the log will label the wrong intermediate value.
            spawnStrength *= this.GetHandicapMultiplier( false );
            //special difficulty modifier
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength *= handicap = " ).Add( spawnStrength.ReadableString );
            spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier( true );
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier = " ).Add( spawnStrength.ReadableString );
            //and knowledge mult
            FInt multiplierForSabotageResponseSpawn = HackingLogic.Instance.GetMultiplierForKnowledgeRaidSpawns( IsForSim, IsForPostResponse );
            spawnStrength *= multiplierForSabotageResponseSpawn;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength *= multiplierForSabotageResponseSpawn = " ).Add( spawnStrength.ReadableString );
            return spawnStrength;
        }

        /// <summary>
        /// Every 25 game seconds after second 60, adds 25 to ChampionCounter. Once the counter
        /// reaches 1200, which takes 48 such checks, it picks a spawn planet and a hull type and
        /// has the host request that many champions.
        /// </summary>
        private void CheckForHeroicAIChampionSpawn()
        {
            bool SkipChecksForTesting = false;
            int ModulusValue = 25;
            
            if ( Game.Instance.GameSecond % ModulusValue == 0 || SkipChecksForTesting )
            {
                int CheckForChampionDelayAfterNewGame = 60;
                if ( Game.Instance.GameSecond > CheckForChampionDelayAfterNewGame || SkipChecksForTesting )
                {
                    // Adding ModulusValue keeps the counter in game seconds, since this block runs
                    // once per ModulusValue seconds.
                    ChampionCounter += ModulusValue;

                    int CounterAmount = 1200;
                    if ( ChampionCounter >= CounterAmount || SkipChecksForTesting )
                    {
                        // The shared candidate list is emptied before the scan and again after the
                        // pick, so no planet carries over into the next call.
                        CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                        bool ThereIsAtLeast1HumanPlanetWithNoHero = false;
                        bool ThereIsAtHomePlanetWithNoHero = false;
                        // The scan builds a preference tier: originally-home planets owned by this
                        // player, else any planets owned by this player, else every other planet
                        // considered. The first owned planet clears what was gathered so far, and
                        // the first owned home planet clears it again. Lower-tier planets seen
                        // earlier are dropped this way, and later ones are skipped by the continue
                        // statements.
                        foreach (Planet p in Game.Instance.planets)
                        {
                            // Planets whose ControllingPlayer is below 8 are never candidates, and
                            // neither are obstacles or offroad planets.
                            if ( p.ControllingPlayer < 8 || p.IsObstacle || p.IsOffroad ) continue;
                            if (p.ControllingPlayer == this.Number)
                            {
                                if ( !ThereIsAtLeast1HumanPlanetWithNoHero )
                                {
                                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                                    ThereIsAtLeast1HumanPlanetWithNoHero = true;
                                }
                                if ( p.WasOriginallyHomePlanet )
                                {
                                    if ( !ThereIsAtHomePlanetWithNoHero )
                                    {
                                        CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                                        ThereIsAtHomePlanetWithNoHero = true;
                                    }
                                }
                                else
                                {
                                    if ( ThereIsAtHomePlanetWithNoHero ) continue;//cannot be a valid spawn
                                }
                            }
                            else
                            {
                                if ( ThereIsAtLeast1HumanPlanetWithNoHero ) continue;//cannot be a valid spawn
                            }
                            CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Add( p );
                        }
                        // With no candidate, ChampionCounter is left at or above 1200, so the next
                        // 25-second check tries again.
                        if ( CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 0 ) return;

                        Planet spawnPlanet;
                        // With one candidate the random draw is skipped, so GameRandomSim is only
                        // consumed when there is a real choice.
                        if ( CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 1 )
                            spawnPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[0];
                        else
                            spawnPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[ Game.Instance.GameRandomSim.Next( 0, CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count ) ];
                        CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();

                        ForegroundObjectType spawnType = ForegroundObjectType.None;
                        // This GameRandomSim draw sits outside the host-only branch, while the
                        // coordinate draws inside that branch use NonSimRandom. Moving a
                        // GameRandomSim draw into the branch would make its sequence depend on
                        // which machine runs the code.
                        int RandomChoice = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1,4);
                        // AITechLevel 1, 2 and 3 select frigate, destroyer and cruiser hulls; any
                        // other value, including 0 or anything above 3, selects battleships. A
                        // roll outside 1 to 4 would leave spawnType at None, so nothing is
                        // requested, but the counter is still reset.
                        switch ( AITechLevel )
                        {
                            case 1: //zen / neinz / spire frigates
                                switch ( RandomChoice )
                                {                            
                                    case 1: spawnType = ForegroundObjectType.AIFreeAgentBasicCommandShip; break;
                                    case 2: spawnType = ForegroundObjectType.AIHeroZenithFrigate; break;
                                    case 3: spawnType = ForegroundObjectType.AIHeroNeinzulFrigate; break;
                                    case 4: spawnType = ForegroundObjectType.AIHeroSpireFrigate; break;
                                }
                                break;
                            case 2: //zen / neinz / spire / human destroyers
                                switch ( RandomChoice )
                                {
                                    case 1: spawnType = ForegroundObjectType.AIHeroHumanDestroyer; break;
                                    case 2: spawnType = ForegroundObjectType.AIHeroZenithDestroyer; break;
                                    case 3: spawnType = ForegroundObjectType.AIHeroNeinzulDestroyer; break;
                                    case 4: spawnType = ForegroundObjectType.AIHeroSpireDestroyer; break;
                                }
                                break;
                            case 3://zen / neinz / spire / human cruisers
                                switch ( RandomChoice )
                                {
                                    case 1: spawnType = ForegroundObjectType.AIHeroHumanCruiser; break;
                                    case 2: spawnType = ForegroundObjectType.AIHeroZenithCruiser; break;
                                    case 3: spawnType = ForegroundObjectType.AIHeroNeinzulCruiser; break;
                                    case 4: spawnType = ForegroundObjectType.AIHeroSpireCruiser; break;
                                }
                                break;
                            default: //zen / neinz / spire / human battleships
                                switch ( RandomChoice )
                                {
                                    case 1: spawnType = ForegroundObjectType.AIHeroHumanBattleship; break;
                                    case 2: spawnType = ForegroundObjectType.AIHeroZenithBattleship; break;
                                    case 3: spawnType = ForegroundObjectType.AIHeroNeinzulBattleship; break;
                                    case 4: spawnType = ForegroundObjectType.AIHeroSpireBattleship; break;
                                }
                                break;
                        }
                        if ( spawnType != ForegroundObjectType.None )
                        {
                            // The spawn count is the integer value of
                            // TotalSpecialDifficultyModifier; at zero or less no commands are
                            // sent.
                            int numberOfSpawns = Game.Instance.Options.TotalSpecialDifficultyModifier.IntValue;
                            for ( int i = 0; i < numberOfSpawns; i++ )
                            {
                                if ( Game.Instance.IsGameHostNonSim )
                                {
                                    GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                    // Values go into the command by position, matching the inline
                                    // labels. X and Y come from NonSimRandom rather than from the
                                    // planet. Only the trailing code differs among this file's
                                    // AIBuyShip requests: -33 here, -460 and -570 for the nemesis
                                    // checks, -1 for respawns.
                                    command.Fill( new object[]
                                    {
                                        -1, //dev account
                                        (int)spawnType,//testToCreate
                                        Number,//playerNumber
                                        spawnPlanet.PlanetNumber,//faux targetPlanet number
                                        Configuration.NonSimRandom.Next( 4000, 10000), //faux locationX
                                        Configuration.NonSimRandom.Next( 4000, 10000), //faux locationY
                                        -33 //code
                                    } );
                                    Game.Instance.RequestGameCommand( command );
                                }
                            }
                        }
                        // The reset happens whenever a candidate planet existed, even if no
                        // command was sent, so the next spawn again waits for the counter to climb
                        // to 1200.
                        this.ChampionCounter = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Every (55 + Number) game seconds, tops up the frigate-tier champions held in
        /// StrategicReserve on this AI's homeworld. The target comes from the number of champions
        /// in the game, AIDifficulty and the highest unlocked champion mark. Example: 2 champions,
        /// difficulty 7 and mark 3 give 42, halved to 21; below progression 30 no band factor
        /// applies, so the target stays 21.
        /// </summary>
        private void CheckForDefensiveNemesisChampionSpawn()
        {
            bool SkipChecksForTesting = false;
            // Adding Number gives each AI player a different period, so the checks of different
            // AIs do not all fall on the same seconds.
            int ModulusValue = 55 + Number;
            if ( Game.Instance.GameSecond % ModulusValue == 0 || SkipChecksForTesting )
            {
                FInt TargetChampionCount = (FInt)OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
                TargetChampionCount *= this.AIDifficulty;
                TargetChampionCount *= OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked();
                // A zero or negative product, such as no champions or no mark unlocked, stops
                // here, before the minimum-of-one clamp below could force a spawn.
                if ( TargetChampionCount <= FInt.Zero ) return;
                // After halving, higher effective AI progression shrinks the target. At 150 or
                // more the target becomes exactly 1, each lower band multiplies by a larger
                // FromParts factor, and below 30 the halved value is kept unchanged.
                TargetChampionCount /= 2;
                //less steep scaling
                if ( this.AIProgressionLevelEffective >= 150 )
                    TargetChampionCount = (FInt)1;
                else if ( this.AIProgressionLevelEffective >= 130 )
                    TargetChampionCount *= FInt.FromParts( 0, 100 );
                else if ( this.AIProgressionLevelEffective >= 110 )
                    TargetChampionCount *= FInt.FromParts( 0, 250 );
                else if ( this.AIProgressionLevelEffective >= 90 )
                    TargetChampionCount *= FInt.FromParts( 0, 400 );
                else if ( this.AIProgressionLevelEffective >= 70 )
                    TargetChampionCount *= FInt.FromParts( 0, 550 );
                else if ( this.AIProgressionLevelEffective >= 50 )
                    TargetChampionCount *= FInt.FromParts( 0, 700 );
                else if ( this.AIProgressionLevelEffective >= 30 )
                    TargetChampionCount *= FInt.FromParts( 0, 850 );
                // Whatever the band, the target ends up at least 1, so a positive product always
                // asks for at least one reserve champion.
                if ( TargetChampionCount < (FInt)1 )
                    TargetChampionCount = (FInt)1;
                int currentChampionCount = 0;
                // Only the homeworld is searched; without one (including for non-AI players)
                // nothing spawns.
                Planet planet = this.AIPlayerOnly_GetHomeworld();
                if ( planet == null ) return;
                ForegroundObject obj;
                for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                {
                    obj = planet.FgPlayerUnits[i];
                    // Only StrategicReserve units of the four frigate-tier types are counted; the
                    // continue in the switch skips the increment for every other type.
                    if ( obj.AIBehaviorType != AIBehaviorType.StrategicReserve )
                        continue;
                    switch ( obj.UnitData.Immutable.Type )
                    {
                        case ForegroundObjectType.AIFreeAgentBasicCommandShip:
                        case ForegroundObjectType.AIHeroZenithFrigate:
                        case ForegroundObjectType.AIHeroNeinzulFrigate:
                        case ForegroundObjectType.AIHeroSpireFrigate:
                            break; //valid
                        default:
                            continue;
                    }
                    currentChampionCount++;
                }
                if ( currentChampionCount < TargetChampionCount || SkipChecksForTesting )
                {
                    ForegroundObjectType spawnType;
                    // The default branch covers 4 and any other roll, so spawnType always receives
                    // one of the four frigate types.
                    switch ( Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4) )
                    {
                        case 1: spawnType = ForegroundObjectType.AIFreeAgentBasicCommandShip; break;
                        case 2: spawnType = ForegroundObjectType.AIHeroZenithFrigate; break;
                        case 3: spawnType = ForegroundObjectType.AIHeroNeinzulFrigate; break;
                        default: spawnType = ForegroundObjectType.AIHeroSpireFrigate; break;
                    }
                    if ( spawnType != ForegroundObjectType.None )
                    {
                        //uses planet
                        int numberOfSpawns = ( TargetChampionCount - currentChampionCount ).IntValue;
                        // The shortfall is truncated to an integer, then capped at a tenth of the
                        // target, with a cap of at least 1. Example: a target of 21 and 5 current
                        // champions give 16, capped at 2, so refilling spreads across several
                        // checks.
                        int maxToSpawnPerCheck = ( TargetChampionCount / 10 ).IntValue;
                        if ( maxToSpawnPerCheck < 1 ) maxToSpawnPerCheck = 1;
                        if ( numberOfSpawns > maxToSpawnPerCheck )
                            numberOfSpawns = maxToSpawnPerCheck;
                        for ( int i = 0; i < numberOfSpawns; i++ )
                        {
                            if ( Game.Instance.IsGameHostNonSim )
                            {
                                GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                command.Fill( new object[]
                                {
                                    -1, //dev account
                                    (int)spawnType,//testToCreate
                                    Number,//playerNumber
                                    planet.PlanetNumber,//faux targetPlanet number
                                    Configuration.NonSimRandom.Next( 4000, 10000), //faux locationX
                                    Configuration.NonSimRandom.Next( 4000, 10000), //faux locationY
                                    -460 //code
                                } );
                                Game.Instance.RequestGameCommand( command );
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends champions for duty outside reserve. There are no checks in the first game hour, or
        /// in the first three hours while no offroad scenario has ended either way; after that it
        /// checks every (289 + Number) seconds. The target uses AIDifficulty divided by 7 and is
        /// measured against the Champions list, not the homeworld. Example: 2 champions, difficulty
        /// 7 and mark 3 give 2 × 1 × 3 = 6, halved to 3.
        /// </summary>
        private void CheckForOffensiveNemesisChampionSpawn()
        {
            bool SkipChecksForTesting = false;
            if ( Game.Instance.GameSecond < 60 * 60 && !SkipChecksForTesting )
                return;
            // A scenario ended successfully or not both count; until one has, the first check
            // moves from 3600 to 10800 game seconds.
            if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully() <= 0 )
                if ( Game.Instance.GameSecond < ( 60 * 3 * 60 ) && !SkipChecksForTesting )
                    return;
            int ModulusValue = 289 + Number;
            if ( Game.Instance.GameSecond % ModulusValue == 0 || SkipChecksForTesting )
            {
                FInt TargetChampionCount = (FInt)OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
                TargetChampionCount *= ( this.AIDifficulty / (FInt)7 );
                TargetChampionCount *= OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked();
                if ( TargetChampionCount <= FInt.Zero ) return;
                TargetChampionCount /= 2;
                // Only the AI with Number 8 is raised to a target of 1; other players keep a
                // target below 1 as it is.
                if ( TargetChampionCount < (FInt)1 && Number == 8 )
                    TargetChampionCount = (FInt)1;
                int currentChampionCount = 0;
                Planet planet = this.AIPlayerOnly_GetHomeworld();
                if ( planet == null ) return;
                ForegroundObject obj;
                // Counts every champion this player owns whose behaviour is neither SpecialForces
                // nor StrategicReserve, wherever it is; the homeworld serves only as the spawn
                // location.
                for ( int i = 0; i < Champions.Count; i++ )
                {
                    obj = Champions[i];
                    switch ( obj.AIBehaviorType )
                    {
                        case AIBehaviorType.SpecialForces:
                        case AIBehaviorType.StrategicReserve:
                            //not counted for defensive waves
                            break;
                        default:
                            currentChampionCount++;
                            break;
                    }
                }
                if ( currentChampionCount < TargetChampionCount || SkipChecksForTesting )
                {
                    ForegroundObjectType spawnType;
                    switch ( Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4) )
                    {
                        case 1: spawnType = ForegroundObjectType.AIFreeAgentBasicCommandShip; break;
                        case 2: spawnType = ForegroundObjectType.AIHeroZenithFrigate; break;
                        case 3: spawnType = ForegroundObjectType.AIHeroNeinzulFrigate; break;
                        default: spawnType = ForegroundObjectType.AIHeroSpireFrigate; break;
                    }
                    if ( spawnType != ForegroundObjectType.None )
                    {
                        //uses planet
                        int numberOfSpawns = ( TargetChampionCount - currentChampionCount ).IntValue;
                        // The shortfall and one-tenth cap work as in the defensive check, and the
                        // new champions also appear at the homeworld; only the code value in the
                        // request differs.
                        int maxToSpawnPerCheck = ( TargetChampionCount / 10 ).IntValue;
                        if ( maxToSpawnPerCheck < 1 ) maxToSpawnPerCheck = 1;
                        if ( numberOfSpawns > maxToSpawnPerCheck )
                            numberOfSpawns = maxToSpawnPerCheck;
                        for ( int i = 0; i < numberOfSpawns; i++ )
                        {
                            if ( Game.Instance.IsGameHostNonSim )
                            {
                                GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                command.Fill( new object[]
                                {
                                    -1, //dev account
                                    (int)spawnType,//testToCreate
                                    Number,//playerNumber
                                    planet.PlanetNumber,//faux targetPlanet number
                                    Configuration.NonSimRandom.Next( 4000, 10000), //faux locationX
                                    Configuration.NonSimRandom.Next( 4000, 10000), //faux locationY
                                    -570 //code
                                } );
                                Game.Instance.RequestGameCommand( command );
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first planet, in Game.Instance.planets order, that is neither an obstacle
        /// nor offroad, was originally a home planet and has PlayerHomePlanet equal to this
        /// player's Number. Non-AI players, and AIs with no qualifying planet, get null, which both
        /// nemesis checks above test for.
        /// </summary>
        public Planet AIPlayerOnly_GetHomeworld()
        {
            if ( Type != PlayerType.AI )
                return null;
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet p = Game.Instance.planets[i];
                if ( p.IsObstacle || p.IsOffroad ) continue;
                if ( !p.WasOriginallyHomePlanet )
                    continue;
                if ( p.PlayerHomePlanet != this.Number )
                    continue;//not our home planet!
                return p;
            }
            return null;
        }
        /// <summary>
        /// Chooses where to respawn a unit of placementType and requests it through AIBuyShip on
        /// the host. Planets are scored by the count of enemy units in TeamUnits[0], lower being
        /// better, and sorted into three tiers. The tiers are same-team planets with a home command
        /// station, same-team planets with another station, and planets with no station. Planets
        /// with a station whose controller is on another team are never chosen.
        /// </summary>
        private void DoRespawn( ForegroundObjectType placementType, bool IsHeroRespawn )
        {
            //make 100% sure it doesn't respawn again right away
            this.LastHomeCoreCreatedSecond = Game.Instance.GameSecond;
            //find the best planet
            Planet bestPlanet = null;
            Planet heroPlanet = null;
            // Scores start at 100000, so a planet is taken only with fewer enemies than that; ties
            // keep the earliest planet because the comparisons are strict.
            int bestPlanetScore = 100000;
            Planet backupPlanet = null;
            int backupPlanetScore = 100000;
            Planet anyPlanet = null;
            int anyPlanetScore = 100000;
            int score = 0;
            ZenmevelPoint point = ZenmevelPoint.Create( 0, 0 );
            foreach ( Planet p in Game.Instance.planets )
            {
                if ( p.IsObstacle ) continue;
                score = p.TeamUnits[0].EnemyUnits.Count;
                if ( p.OrbitalCommandStation != null )
                {
                    if ( AreSameTeam(p.ControllingPlayer, Number ) )
                    {
                        if ( p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome )
                        {
                            // A hero respawn that finds its own home station ends the search at
                            // once, whatever the score; otherwise the home station with the fewest
                            // enemies wins.
                            if ( IsHeroRespawn && p.OrbitalCommandStation.UnitData.PlayerNumber == Number )
                            {
                                // they get their real HomeCore back instantly and always
                                bestPlanetScore = score;
                                bestPlanet = p;
                                break;
                            }
                            else
                            {
                                if ( score < bestPlanetScore )
                                {
                                    bestPlanetScore = score;
                                    bestPlanet = p;
                                    //keep going
                                }
                            }
                        }
                        else
                        {
                            //need a colony to replace the home core, or a backup if they got no colony
                            if ( score < backupPlanetScore )
                            {
                                backupPlanetScore = score;
                                backupPlanet = p;
                                //keep going
                            }
                        }
                    }
                }
                else
                {
                    if ( score < anyPlanetScore )
                    {
                        anyPlanetScore = score;
                        anyPlanet = p;
                    }
                }
            }
            // Tiers rank strictly: any best planet beats any backup, and any backup beats any
            // station-less planet, whatever their scores.
            if ( bestPlanet != null )
                heroPlanet = bestPlanet;
            else if ( backupPlanet != null )
                heroPlanet = backupPlanet;
            else heroPlanet = anyPlanet;//fallback, very desperate

            // The unit is placed at the command station's centre; a station-less fallback planet
            // leaves the point at 0, 0.
            if ( heroPlanet != null && heroPlanet.OrbitalCommandStation != null )
                point = heroPlanet.OrbitalCommandStation.LocationCenter;

            // Only the host issues the command. With placementType None or no planet found,
            // nothing is requested, though LastHomeCoreCreatedSecond was already set at the top.
            if ( Game.Instance.IsGameHostNonSim )
            {
                if ( heroPlanet != null && placementType != ForegroundObjectType.None )
                {
                    GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                    command.Fill( new object[]
                    {
                        -1, //dev account
                        (int)placementType,//testToCreate
                        Number,//playerNumber
                        heroPlanet.PlanetNumber,//faux targetPlanet number
                        point.X, //faux locationX
                        point.Y, //faux locationY
                        -1 //code
                    } );
                    Game.Instance.RequestGameCommand( command );
                }
            }
        }

        #region Mining Golem Logic
        /// <summary>
        /// When minor faction slot 4 is above 0, checks every 80 seconds whether enough time has
        /// passed since LastMiningGolemGameSecond. If so, it spawns golems on planets within
        /// distance 1 of planets not on this player's team. The setting picks the interval, the
        /// jitter and the number of planets; values above 10 keep the defaults, which match setting
        /// 4.
        /// </summary>
        private void CheckForZenithMiningGolem()
        {
            if (Game.Instance.Options.AIMinorFactions[4] <= 0)
                return;
            if (Game.Instance.GameSecond % 80 != 0)
                return;
            int secondsBaseInterval = 60 * 60 * 4;
            int randomIntervalRange = 3000;//from 3000 earlier to 3000 later than the above
            int numberOfSpawns = 2;
            switch ( Game.Instance.Options.AIMinorFactions[4] )
            {
                case 1: secondsBaseInterval = 60 * 60 * 16; randomIntervalRange = 12000; numberOfSpawns = 1; break;
                case 2: secondsBaseInterval = 60 * 60 * 8; randomIntervalRange = 6000; numberOfSpawns = 1; break;
                case 3: secondsBaseInterval = 60 * 60 * 8; randomIntervalRange = 6000; numberOfSpawns = 2; break;
                case 4: secondsBaseInterval = 60 * 60 * 4; randomIntervalRange = 3000; numberOfSpawns = 2; break;
                case 5: secondsBaseInterval = 10000; randomIntervalRange = 2100; numberOfSpawns = 2; break;
                case 6: secondsBaseInterval = 10000; randomIntervalRange = 2100; numberOfSpawns = 3; break;
                case 7: secondsBaseInterval = 8000; randomIntervalRange = 1680; numberOfSpawns = 3; break;
                case 8: secondsBaseInterval = 8000; randomIntervalRange = 1680; numberOfSpawns = 4; break;
                case 9: secondsBaseInterval = 8000; randomIntervalRange = 1680; numberOfSpawns = 5; break;
                case 10: secondsBaseInterval = 8000; randomIntervalRange = 1680; numberOfSpawns = 6; break;
            }
            // The threshold is now minus the interval plus a random offset drawn fresh on each
            // check, so the effective wait varies. Example at setting 4: at second 20000 a spawn
            // happens if LastMiningGolemGameSecond is below 20000 − 14400 = 5600, plus an offset
            // between -3000 and 3000.
            if ( LastMiningGolemGameSecond < Game.Instance.GameSecond - secondsBaseInterval + Game.Instance.GameRandomSim.Next( -randomIntervalRange, randomIntervalRange ) )
            {
                //valid to have a respawn
                List<Planet> bestPlanets = new List<Planet>();
                List<Planet> enemyPlanets = new List<Planet>();
                Player[] playerList = Game.Instance.players;
                // Every usable planet that is not a homeworld is a candidate, including this
                // team's own planets; planets on other teams are also collected as sources for the
                // distance pass.
                foreach ( Planet p in Game.Instance.planets )
                {
                    if ( p.IsObstacle || p.IsOffroad || p.IsDestroyed ) continue;
                    if ( p.WasOriginallyHomePlanet ) continue;//never spawn golems on the homeworlds
                    if ( !AreSameTeam(this.Number, p.ControllingPlayer) )
                        enemyPlanets.Add( p );
                    bestPlanets.Add( p );
                }
                // The filter below reads DistanceFromOtherPlanet right after this call, which
                // takes the enemy planets as its argument, so the call must stay before that loop.
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( this.Number, false, false, false, enemyPlanets.ToArray() );
                for ( int i = 0; i < bestPlanets.Count; i++ )
                {
                    // Planets farther than 1 are dropped; stepping i back after RemoveAt keeps the
                    // scan from skipping the element that shifts into slot i.
                    if ( bestPlanets[i].DistanceFromOtherPlanet > 1 )//we want opportunity rich colonies to be the prime spawn spots
                    {
                        bestPlanets.RemoveAt( i );
                        i--;
                    }
                }
                // If no planet qualifies, LastMiningGolemGameSecond is set to now, so the full
                // interval starts over instead of the check firing every 80 seconds.
                if ( bestPlanets.Count > 0 )
                {
                    // Each chosen planet gets one golem per player for whom
                    // GetShouldCountForNumberOfMiningGolemsPerSpawn is true, with a minimum of
                    // one. Example: setting 3 uses 2 planets; with 3 counted players that makes 6
                    // SpawnMiningGolem calls.
                    int numberOfSlotsRequiredForEachSpawn = 0;
                    for ( int i = 0; i < playerList.Length; i++ )
                    {
                        Player player = playerList[i];
                        if ( player.GetShouldCountForNumberOfMiningGolemsPerSpawn() )
                            numberOfSlotsRequiredForEachSpawn++;
                    }
                    if ( numberOfSlotsRequiredForEachSpawn < 1 ) numberOfSlotsRequiredForEachSpawn = 1;
                    // The loop runs once per spawn. Each chosen planet is removed from the pool, so
                    // no planet is picked twice, and the loop stops early once the pool is empty.
                    for ( int i = 0; i < numberOfSpawns; i++ )
                    {
                        if ( bestPlanets.Count <= 0 ) break;
                        Planet p = bestPlanets[Game.Instance.GameRandomSim.Next( 0, bestPlanets.Count )];
                        bestPlanets.Remove( p );
                        for ( int j = 0; j < numberOfSlotsRequiredForEachSpawn; j++ )
                            SpawnMiningGolem( p );
                    }
                }
                else
                    LastMiningGolemGameSecond = Game.Instance.GameSecond;//we do this because otherwise the mining golems can get stuck
            }
        }
        #endregion
        #endregion
        #region Human Colony Rebellion
        /// <summary>
        /// When minor faction slot 2 is above 0, checks every 80 seconds whether the jittered
        /// interval since LastRebelColonyGameSecond has passed. If so, it spawns one rebel colony
        /// on a low-tech planet of this player's team, at a chosen distance from enemy planets.
        /// Settings 1 to 10 cut the interval from 60000 to 12000 seconds; any other value keeps
        /// 36000 with a range of 8000.
        /// </summary>
        private void CheckForHumanColonyRebellion()
        {
            if (Game.Instance.Options.AIMinorFactions[2] <= 0)
                return;
            if (Game.Instance.GameSecond % 80 != 0)
                return;
            // A value below 1700, as at game start, is replaced by 2700 plus an offset from -1000
            // up to 1000. The result is at least 1700, so this seeding happens only once, and the
            // first spawn waits a full interval after it.
            if ( LastRebelColonyGameSecond < 1700 )
            {
                LastRebelColonyGameSecond = ( 60 * 45 ) + Game.Instance.GameRandomSim.Next( -1000, 1000 );//we want to allow some time between game start and the first spawn
            }
            int secondsBaseInterval = 60 * 60 * 10;//the difficulty modifier affects this;
            int randomIntervalRange = 8000;//from 8000 earlier to 8000 later than the above
            switch ( Game.Instance.Options.AIMinorFactions[2] )
            {
                case 1: secondsBaseInterval = 60000; randomIntervalRange = 14000; break;
                case 2: secondsBaseInterval = 52000; randomIntervalRange = 12000; break;
                case 3: secondsBaseInterval = 44000; randomIntervalRange = 10000; break;
                case 4: secondsBaseInterval = 36000; randomIntervalRange = 8000; break;
                case 5: secondsBaseInterval = 32000; randomIntervalRange = 7000; break;
                case 6: secondsBaseInterval = 28000; randomIntervalRange = 6000; break;
                case 7: secondsBaseInterval = 24000; randomIntervalRange = 5000; break;
                case 8: secondsBaseInterval = 20000; randomIntervalRange = 4000; break;
                case 9: secondsBaseInterval = 16000; randomIntervalRange = 3000; break;
                case 10: secondsBaseInterval = 12000; randomIntervalRange = 2000; break;
            }
            if ( LastRebelColonyGameSecond < Game.Instance.GameSecond - secondsBaseInterval + Game.Instance.GameRandomSim.Next( -randomIntervalRange, randomIntervalRange ) )
            {
                //valid to have a respawn
                List<Planet> bestPlanets = new List<Planet>();
                List<Planet> enemyPlanets = new List<Planet>();
                foreach ( Planet p in Game.Instance.planets )
                {
                    // Planets with a negative ControllingPlayer are skipped. The rest split into
                    // other-team planets, which serve as distance sources, and same-team
                    // candidates.
                    if ( p.IsObstacle || p.IsOffroad || p.IsDestroyed || p.ControllingPlayer < 0 ) continue;//never spawn on neutral planets
                    if ( !AreSameTeam( this.Number, p.ControllingPlayer ) )
                        enemyPlanets.Add( p );
                    else
                    {
                        if ( p.WasOriginallyHomePlanet || p.IsCoreAIPlanet || p.AIOriginalTechLevel > 2 ) continue;//never spawn on the homeworlds and Core AI and above level 2 planets
                        bestPlanets.Add( p );
                    }
                }
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( this.Number, false, false, false, enemyPlanets.ToArray() );
                // smallestDistance becomes the largest candidate distance that is above 0 and
                // below 4, and largestDistance becomes the smallest distance above 5, defaulting
                // to 10000. Example: distances 1, 2, 3, 6 and 8 give bounds 3 and 6, so only the
                // planets at 3 and 6 remain, plus any at 4 or 5. With nothing under 4 the lower
                // bound stays 0.
                int smallestDistance = 0;
                int largestDistance = 10000;
                foreach ( Planet p in bestPlanets )
                {
                    if ( p.DistanceFromOtherPlanet > smallestDistance && p.DistanceFromOtherPlanet < 4 )//generally, we spawn as far in as we can, but it has to be four away or less
                        smallestDistance = p.DistanceFromOtherPlanet;
                    if ( p.DistanceFromOtherPlanet < largestDistance && p.DistanceFromOtherPlanet > 5 )
                        largestDistance = p.DistanceFromOtherPlanet;
                }
                for ( int i = 0; i < bestPlanets.Count; i++ )
                {
                    if ( bestPlanets[i].DistanceFromOtherPlanet < smallestDistance || bestPlanets[i].DistanceFromOtherPlanet > largestDistance )
                    {
                        bestPlanets.RemoveAt( i );
                        i--;
                    }
                }
                // One colony is spawned per successful check, on a planet picked with
                // GameRandomSim.Next over the survivors.
                if ( bestPlanets.Count > 0 )
                {
                    SpawnRebelColony( bestPlanets[Game.Instance.GameRandomSim.Next( 0, bestPlanets.Count )] );
                }
                else
                    LastRebelColonyGameSecond = Game.Instance.GameSecond;//we do this because otherwise the rebel colonies can get stuck
            }
        }
        #endregion
        #region AI Mechanics (Waves)
        /// <summary>
        /// Maps a hacking wild-roll result and tech mark to an entry of AIBuyCategoriesBase through
        /// the matching ByMark table. Marks above 4 are clamped to 4. AI types that use only
        /// starships or only guardians ignore RollType, and any unlisted roll type falls back to
        /// the normal table.
        /// </summary>
        public Buy GetBuyForRoll( Hacking_WildRollResultType RollType, int EffectiveTechlevel )
        {
            if ( EffectiveTechlevel > 4 )
                EffectiveTechlevel = 4;
            if ( AITypeData.UsesOnlyStarships )
                return AIBuyCategoriesBase[(int)HackingResponse_StarshipsByMark[EffectiveTechlevel]];
            else if ( AITypeData.UsesOnlyGuardians )
                return AIBuyCategoriesBase[(int)HackingResponse_MainCombatGuardiansByMark[EffectiveTechlevel]];

            switch ( RollType )
            {
                case Hacking_WildRollResultType.SwitchToZombieGuardianSpawn:
                    return AIBuyCategoriesBase[(int)HackingResponse_ZombieByMark[EffectiveTechlevel]];
                case Hacking_WildRollResultType.SwitchToGravityGuardianSpawn:
                    return AIBuyCategoriesBase[(int)HackingResponse_GravityByMark[EffectiveTechlevel]];
                case Hacking_WildRollResultType.SwitchToSniperGuardianSpawn:
                    return AIBuyCategoriesBase[(int)HackingResponse_SniperByMark[EffectiveTechlevel]];
                case Hacking_WildRollResultType.SwitchToCombatGuardianSpawn:
                    return AIBuyCategoriesBase[(int)HackingResponse_MainCombatGuardiansByMark[EffectiveTechlevel]];
                case Hacking_WildRollResultType.SwitchToRaidStarshipSpawn:
                    return AIBuyCategoriesBase[(int)HackingResponse_RaidByMark[EffectiveTechlevel]];
                default:
                    return AIBuyCategoriesBase[(int)HackingResponse_NormalByMark[EffectiveTechlevel]];
            }
        }
        
        /// <summary>
        /// Decides whether this AI launches a normal wave now and, if so, its strength and arrival
        /// second, then hands it to WaveLogic.TriggerNormalWave. A wave forced through the
        /// ForceWave fields skips every timing and accumulation rule. Otherwise strength builds
        /// each call by GetNormalWaveStrengthGainedPerSecond until it reaches
        /// GetNormalWaveStrength.
        /// </summary>
        private void CheckForWave()
        {
            // The force request is copied to locals and cleared first, so each request is consumed
            // by exactly this call.
            bool localForceWaveOnNextCheck = this.ForceWaveOnNextCheck;
            ForegroundObjectType localFGObj = this.ForceWaveFGObjectType;
            int localPlanetNumber = this.ForceWavePlanetNumber;
            FInt localForceAmount = (FInt)this.ForceWaveAmount;

            this.ForceWaveOnNextCheck = false;
            this.ForceWaveFGObjectType = ForegroundObjectType.None;
            this.ForceWavePlanetNumber = -1;
            this.ForceWaveAmount = -1;

            FInt waveStrength;
            if ( localForceWaveOnNextCheck )
                waveStrength = localForceAmount;
            else
            {
                // Defender campaigns skip the first 20 game seconds, and the AIMods[5] flag blocks
                // non-forced waves outside defender mode.
                if ( Game.Instance.Options.Campaign.IsDefender && Game.Instance.GameSecond <= 20 )
                    return;//give the player a couple seconds, to breathe, then launch an offensive

                //if AIModifier.NoWaves != this.player.AIModifier  || campaig in dfender, we can wave
                //if it IS campaign in offense, we can't wave
                if ( Game.Instance.Options.AIMods[5] && !Game.Instance.Options.Campaign.IsDefender )//AIModifier.NoWaves
                    return;

                //do the wave

                FInt normalWaveStrength = GetNormalWaveStrength(null);
                FInt ModForNoWavesBeforeThisSecond;
                if ( Game.Instance.Options.Campaign.IsDefender )
                    ModForNoWavesBeforeThisSecond = (FInt)20;
                else
                {
                    // The grace period before any wave is (14 − AIDifficulty) × 60 seconds,
                    // multiplied by FromParts(1, 500) for player 9; at difficulty 7 that is 420
                    // seconds for other players.
                    ModForNoWavesBeforeThisSecond = ( 14 - AIDifficulty ) * 60;
                    if ( Number == 9 )
                        ModForNoWavesBeforeThisSecond *= FInt.FromParts( 1, 500 );
                }

                // During the grace period the accumulator is pinned to the full normal strength.
                // So on the first call after it ends, one second of gain is added and, when the
                // gain is not negative, a wave fires at once.
                if ( Game.Instance.GameSecond < ModForNoWavesBeforeThisSecond )
                {
                    //skip updates pre-wave
                    AccumulatedStrengthForNextWave = normalWaveStrength;
                    return;
                }

                // The gain is base strength divided by the wave interval, so adding it once per
                // call builds one base wave's worth of strength over that many calls.
                FInt amountToGainPerSecond = GetNormalWaveStrengthGainedPerSecond();
                AccumulatedStrengthForNextWave += amountToGainPerSecond;

                if ( AccumulatedStrengthForNextWave < normalWaveStrength )
                    return;
                // This block calls GetNormalWaveStrength and GetNumberOfSecondsBetweenNormalWaves
                // again only so they write their steps into the buffer; their return values are
                // discarded.
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                {
                    tempBuffer_WaveTimeOrCPACalculation.Clear();
                    tempBuffer_WaveTimeOrCPACalculation.Add( "= CheckForWave proceeding with wave for player " ).Add( Number )
                        .Add( " because AccumulatedStrengthForNextWave is now >= normalWaveStrength" )
                        .Add( " at Game Time: " ).Add( Configuration.ToTimespanString( Game.Instance.GameSecond ) );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( "normalWaveStrength:" ).Add( normalWaveStrength.ReadableString );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( "AccumulatedStrengthForNextWave:" ).Add( this.AccumulatedStrengthForNextWave.ReadableString );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( Environment.NewLine ).Add( "= computation of normalWaveStrength:" );
                    GetNormalWaveStrength( tempBuffer_WaveTimeOrCPACalculation );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( Environment.NewLine ).Add( "= AccumulatedStrengthForNextWave (after the first wave) is based on, every second, adding ( baseWaveStrength / normalWaveIntervalInSeconds )" );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( "computation of baseWaveStrength is the same as normalWaveStrength, but without the entry-point-multiplier and later stuff" );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( Environment.NewLine ).Add( "= computation of normalWaveIntervalInSeconds:" );
                    GetNumberOfSecondsBetweenNormalWaves( tempBuffer_WaveTimeOrCPACalculation );
                    tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( Environment.NewLine ).Add( "so, if you're curious, amountToGainPerSecond is " ).Add( amountToGainPerSecond.ReadableString );
                }

                //to this point, charge ahead
                waveStrength = this.AccumulatedStrengthForNextWave;
                // The whole accumulation, including any overshoot above normalWaveStrength,
                // becomes the wave, and the accumulator restarts at zero, so the next non-forced
                // wave needs a full build-up.
                this.AccumulatedStrengthForNextWave = FInt.Zero;

                // Surplus donated from reinforcements is spent once, on this wave, and then
                // zeroed; forced waves neither use nor clear it.
                if ( this.SurplusWaveStrengthDonatedFromReinforcements > FInt.Zero )
                {
                    waveStrength += this.SurplusWaveStrengthDonatedFromReinforcements;
                    this.SurplusWaveStrengthDonatedFromReinforcements = FInt.Zero;
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                        tempBuffer_WaveTimeOrCPACalculation.Add( Environment.NewLine ).Add( "since player.SurplusWaveStrengthDonatedFromReinforcements > 0 (from donated reinforcement budget that couldn't be used due to capping) :" ).Add( Environment.NewLine ).Add( "waveStrength += this.SurplusWaveStrengthDonatedFromReinforcements = " ).Add( waveStrength.ReadableString );
                }
                // The buffer is written to the info file and cleared only on this non-forced path,
                // after the surplus line has been added.
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                {
                    Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", tempBuffer_WaveTimeOrCPACalculation.ToString() );
                    tempBuffer_WaveTimeOrCPACalculation.Clear();
                }
            }

            // Forced waves arrive on the next second; all others get the normal announcement lead
            // time.
            int timeToWave;
            if ( localForceWaveOnNextCheck )
                timeToWave = Game.Instance.GameSecond + 1;
            else
            {
                timeToWave = Game.Instance.GameSecond + GetNormalWaveAnnouncementLeadTime();
            }

            int LittleTime = 90;
            // At AIDifficulty 8 or above, the first cross-planet attack in InboundWaves pushes
            // this wave to at least 90 seconds after that attack emerges. Because of the break,
            // only the first such wave in list order is checked. Example: a planned second of 1000
            // and a cross-planet wave emerging at 980 move this wave to 1070.
            if ( AIDifficulty >= (FInt)8 )
            {
                for ( int i = 0; i < Game.Instance.InboundWaves.Count; i++ )
                {
                    InboundWave wave = Game.Instance.InboundWaves[i];
                    if ( wave.IsCrossPlanetAttack )
                    {
                        int waveTime = wave.GameSecondToEmerge;
                        if ( timeToWave < waveTime + LittleTime )
                            timeToWave = waveTime + LittleTime;
                        break;
                    }
                }
            }


            bool isBeachhead = false;
            // Beachheads are only rolled for non-forced waves with EXP3_Beachheads intensity of at
            // least 1. The && short-circuit means GameRandomSim is not drawn otherwise, and a draw
            // of 10 or less marks the wave.
            if ( !localForceWaveOnNextCheck )
            {
                if ( Game.Instance.Options.GetPlayerPlotIntensity( this.Number, AIPlot.EXP3_Beachheads ) >= 1 &&
                     Game.Instance.GameRandomSim.Next( 0, 100 ) <= 10 )
                    isBeachhead = true;
            }

            // The forced unit type and planet number are passed as read, so a non-forced wave
            // sends None and -1.
            WaveLogic.TriggerNormalWave( this, localFGObj, localPlanetNumber, timeToWave, isBeachhead, waveStrength, false, -1, "", WaveOverrideType.None );

            // Defender campaigns add AI progression for each wave, with the description key chosen
            // by whether this is player 8.
            if ( Game.Instance.Options.Campaign.IsDefender && Game.Instance.Options.Campaign.AIPPerWave > 0 )
            {
                IncrementAIProgression( Game.Instance.Options.Campaign.AIPPerWave, Language.Current.GetValue( this.Number == 8
                    ? "AIPChangeDescription_DefenderCampaignAI1"
                    : "AIPChangeDescription_DefenderCampaignAI2" ) );
            }

            // After triggering, three values are recorded: the current count of wave-eligible
            // human planets, a waiting multiplier of One plus FromParts(0, 1) × AIDifficulty × a
            // Next(0, 10) draw, and the running wave total. A draw of 0 leaves the multiplier at
            // exactly One.
            this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave = this.FindNumberOfWaveEligibleHumanPlanets();
            this.WaitingBasedMultiplierForNextNormalWave = Mat.One + ( FInt.FromParts(0,1) * this.AIDifficulty * Game.Instance.GameRandomSim.Next( 0, 10 ) );
            this.TotalNormalWavesSentThusFar++;
        }
        /// <summary>
        /// Spreads one base wave's strength over the wave interval; for example, a base strength of
        /// 1260 over an interval of 1260 seconds gives 1 per second. Neither helper is asked to log
        /// here.
        /// </summary>
        private FInt GetNormalWaveStrengthGainedPerSecond()
        {
            FInt amountForBaseWave = GetBaseWaveStrength(null);
            int intervalBetweenNormalWavesInSecond = GetNumberOfSecondsBetweenNormalWaves(null);
            FInt result = amountForBaseWave / intervalBetweenNormalWavesInSecond;
            return result;
        }
        /// <summary>
        /// Returns the wave interval in seconds; when LogTarget is not null, each step appends its
        /// formula and value to it. Defender campaigns reuse the announcement lead time; otherwise
        /// it is (14 − AIDifficulty) × 3 × 60 truncated, for example 1260 at difficulty 7.
        /// AIMods[2] halves the interval and takes precedence over AIMods[3], which doubles it. A
        /// WaveIntervalMultiplier other than One scales the result last.
        /// </summary>
        public int GetNumberOfSecondsBetweenNormalWaves(ZenmevelCharacterBuffer LogTarget)
        {
            int mod;
            if ( Game.Instance.Options.Campaign.IsDefender )
            {
                mod = GetNormalWaveAnnouncementLeadTime();
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "since defender mode, interval = GetNormalWaveAnnouncementLeadTime() = " ).Add( mod );
                }
            }
            else
            {
                mod = ( ( 14 - AIDifficulty ) * 3 * 60 ).IntValue;
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "interval = floor( ( 14 - this.AIDifficulty ) * 3 * 60 ) = " ).Add( mod );
                }
            }
            if ( Game.Instance.Options.AIMods[2] ) //Double Waves
            {
                // Integer division: an odd interval such as 1261 becomes 630.
                mod = mod / 2;
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "Due to AIModifier.DoubleWaves, interval /= 2 = " ).Add( mod );
                }
            }
            else if ( Game.Instance.Options.AIMods[3] ) //Half Waves
            {
                mod = mod * 2;
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "Due to AIModifier.HalfWaves, interval *= 2 = " ).Add( mod );
                }
            }
            if ( this.AITypeData.WaveIntervalMultiplier != Mat.One )
            {
                // The product is truncated back to whole seconds; for example 631 × 1.5 = 946.5
                // becomes 946.
                mod = ( mod * this.AITypeData.WaveIntervalMultiplier ).IntValue;
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "Due to AITypeData.WaveIntervalMultiplier, interval *= " ).Add( this.AITypeData.WaveIntervalMultiplier.ReadableString ).Add( " = " ).Add( mod );
                }
            }
            return mod;
        }
        #endregion
    }
