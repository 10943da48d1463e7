/*
 * Keeps the Dark Spire faction's running state in a single shared instance. Whenever a
 * non-Dark-Spire unit dies on a planet that holds a DarkSpireVengeanceSpawner, the unit's strength
 * is added to a total; once the total reaches 200, vengeance ships are requested on every planet
 * that has ever triggered a spawn, and the amount spent is taken back off the total.
 * PerformPerGameSecondMainThreadLogic builds the spawner-planet list that ProcessDeathOfUnitOn
 * checks first. Every 297 game seconds it also recounts vengeance ships, ties non-command ships to
 * command ships, and sends idle command ships chasing targets; that recount shifts the mix of ship
 * types spawned. The state round-trips through a comma-separated string, and
 * PerformClearEntireGameLogic resets it.
 */
using System;
using System.Collections.Generic;
using System.Text;

/*****
 * This holds all the special logic for the minor faction, the Dark Spire.  This is not core game logic -- this is specific to this faction.  May it serve as an example for others.
*****/
public class MinorFactionLogic_DarkSpire
{


    /// <summary>
    /// The constructor is private, so this field is the only instance, and all faction state lives
    /// on it.
    /// </summary>
    public static MinorFactionLogic_DarkSpire Instance = new MinorFactionLogic_DarkSpire();

    /// <summary>
    /// These multipliers scale the MRUDarkSpireWraith strength in GetSpawnCostFor. With a base
    /// strength of 10, for example, a normal combat ship costs 50, an advanced one 250 and a
    /// command ship 1250, while a wraith costs the base 10.
    /// </summary>
    private const int COST_MULTIPLIER_NORMAL_COMBAT_SHIP = 5;
    private const int COST_MULTIPLIER_ADVANCED_COMBAT_SHIP = 25;
    private const int COST_MULTIPLIER_COMMAND_SHIP = 125;

    #region variables
    /// <summary>
    /// The running budget for spawning. Counted death strength is added to it, and a trigger fires
    /// at 200 or more; after a trigger it is either 0 or negative, carrying over what was
    /// overspent.
    /// </summary>
    private FInt AccumulatedDeadStrength = Mat.Zero;
    private int NumberOfSpawnsThusFar = 0;
    /// <summary>
    /// Recounted from scratch every 297 seconds and raised by one for each ship requested; its size
    /// picks the spawn-chance tier in ProcessDeathOfUnitOn.
    /// </summary>
    private int NumberOfDarkSpireVengeanceShipsLastCheck = 0;
    /// <summary>
    /// Every planet that has ever set off a spawn, in the order first seen. Each later trigger
    /// spawns on all of them, and only PerformClearEntireGameLogic empties the list.
    /// </summary>
    private readonly List<int> PlanetIDsThatSpawnsHaveBeenTriggeredFrom = new List<int>();
    /// <summary>
    /// Per-type counts of the deaths counted since the last trigger. These feed only the log and
    /// the saved state, not the spawn amounts.
    /// </summary>
    private readonly ZenmevelSparseLookup<ForegroundObjectType,int> TypesGainedStrengthFromSinceLastTrigger = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// This list is not saved. After a clear it stays empty until the per-second logic rescans the
    /// planets, and until then ProcessDeathOfUnitOn ignores every death.
    /// </summary>
    private readonly List<int> PlanetIDsThatHaveDarkSpireBasesOnThem = new List<int>();
    /// <summary>
    /// Tally of ships requested across all planets in one trigger, used for the log. It is cleared
    /// at the start and end of each trigger.
    /// </summary>
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesSpawnedByTrigger = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// The same tally for the planet currently being spawned on, cleared before and after each
    /// planet.
    /// </summary>
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesSpawnedByTriggerOnThisPlanet = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    /// <summary>
    /// Written as the first field. ReadStateFromString expects the trailing vengeance-ship count
    /// only when the version is 2 or higher.
    /// </summary>
    private const int CurrentSerializationVersion = 2;

    /// <summary>
    /// Reused for every trigger and cleared at its start, so each log entry holds only that
    /// trigger's text.
    /// </summary>
    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    #endregion

    private MinorFactionLogic_DarkSpire() { }

    #region Handling Various Events
    /// <summary>
    /// The three spawn tallies used only during a trigger are cleared at each use, so they need no
    /// reset here.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        AccumulatedDeadStrength = Mat.Zero;
        NumberOfSpawnsThusFar = 0;
        NumberOfDarkSpireVengeanceShipsLastCheck = 0;
        this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Clear();
        this.PlanetIDsThatHaveDarkSpireBasesOnThem.Clear();
        TypesGainedStrengthFromSinceLastTrigger.Clear();
    }
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        // Field order: version, raw strength, spawn count, planet-ID count and IDs, pair count and
        // type/count pairs, vengeance-ship count. For example, "2,R,3,1,5,1,40,2,12" means version
        // 2, raw strength R, 3 spawns, one planet (ID 5), one pair (type 40 seen 2 times) and 12
        // ships.
        Builder.Append(CurrentSerializationVersion);

        Builder.Append(',').Append(this.AccumulatedDeadStrength.RawValue);
        Builder.Append(',').Append(this.NumberOfSpawnsThusFar);

        Builder.Append(',').Append(this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count);
        for (int i = 0; i < this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count; i++)
            Builder.Append(',').Append(this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom[i]);

        Builder.Append(',').Append(this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount());
        // Pairs are written key then value, which is the order ReadStateFromString reads them
        // back.
        for (int i = 0; i < this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount(); i++)
        {
            Builder.Append(',').Append((int)this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(i).Key);
            Builder.Append(',').Append(this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(i).Value);
        }

        Builder.Append(',').Append(this.NumberOfDarkSpireVengeanceShipsLastCheck);
    }
    public void ReadStateFromString(string SerializedString)
    {
        // Positions are fixed, so a malformed number makes Convert throw FormatException, and a
        // string that is too short throws IndexOutOfRangeException.
        string[] split = SerializedString.Split(',');
        //Do NOT use ZenmevelParse for this in general, since this one is SACRED and must stay locked in forever, while the parser can be updated to optimize
        
        int serializedVersion = Convert.ToInt32(split[0]);
        // Field 0 is the version; each read below advances index past the field it consumed.
        int index = 1;

        this.AccumulatedDeadStrength.RawValue = Convert.ToInt64(split[index++]);
        this.NumberOfSpawnsThusFar = Convert.ToInt32(split[index++]);

        int count = Convert.ToInt32(split[index++]);
        // IDs are appended without clearing the list first, so PerformClearEntireGameLogic must
        // run before loading, or the loaded IDs will be added to the stale ones.
        for (int i = 0; i < count; i++)
            this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Add(Convert.ToInt32(split[index++]));

        count = Convert.ToInt32(split[index++]);
        for (int i = 0; i < count; i++)
        {
            // C# evaluates arguments left to right, so the key's index++ runs before the value's;
            // swapping the two reads would pair each type with the wrong count.
            this.TypesGainedStrengthFromSinceLastTrigger.SetItemForKey((ForegroundObjectType)Convert.ToInt32(split[index++]),
                                                                       Convert.ToInt32(split[index++]));
        }

        // A version 1 string ends before this field, so the count keeps its current value, which
        // is 0 after a clear.
        if (serializedVersion >= 2)
            this.NumberOfDarkSpireVengeanceShipsLastCheck = Convert.ToInt32(split[index++]);
    }
    #endregion

    #region Main Thread Logic
    public void PerformPerGameSecondMainThreadLogic()
    {
        // Nothing runs while the expansion flag at index 4 is off or the faction setting at index
        // 21 is 0 or less; that same setting is used as the spawn intensity multiplier.
        if (!Game.Instance.Options.EnabledExpansions[4])
            return;

        if (Game.Instance.Options.AIMinorFactions[21] <= 0)
            return;

        // The scan runs only while the list is empty. Once any spawner planet is recorded, it is
        // not repeated until a clear; if no planet has a spawner, it repeats every second.
        if ( PlanetIDsThatHaveDarkSpireBasesOnThem.Count <= 0 )
        {
            for ( int planetIndex = 0; planetIndex < Game.Instance.planets.Count; planetIndex++ )
            {
                Planet planet = Game.Instance.planets[planetIndex];
                if ( planet.IsObstacle ) continue;
                if ( PlanetIDsThatHaveDarkSpireBasesOnThem.Contains( planet.PlanetNumber ) ) continue;
                if ( planet.GetCountOfType( ForegroundObjectType.DarkSpireVengeanceSpawner ) <= 0 )
                    continue;

                PlanetIDsThatHaveDarkSpireBasesOnThem.Add( planet.PlanetNumber );
            }
        }

        // Work runs when GameSecond % 297 == 29, for example at seconds 29, 326 and 623.
        int doWorkEveryThisManyTicks = 297;
        int checkOn = 29;
        if ( Game.Instance.GameSecond % doWorkEveryThisManyTicks == checkOn )
        {
            // Reset here and rebuilt across all planets below, so the count reflects only the
            // ships present at this check.
            NumberOfDarkSpireVengeanceShipsLastCheck = 0;

            for ( int planetIndex = 0; planetIndex < Game.Instance.planets.Count; planetIndex++ )
            {
                Planet planet = Game.Instance.planets[planetIndex];
                if ( planet.IsObstacle ) continue;

                //Boids style thinking
                //Start by identifying whether there are any command ships in our fleet on the planet
                //If there are, we'll associate all our other non-command Dark Spire ships with them
                //Then we'll have all our command ships all look for something to chase

                tempStatic_CommandShips.Clear();
                // These static lists are shared scratch space and are emptied before and after
                // each planet, so no planet sees another's ships.
                tempStatic_NonCommandShips.Clear();

                ForegroundObject mobileObject;

                //OK we need to sort out the Dark Spire ships
                for ( int unitIndex = 0; unitIndex < planet.FgPlayerUnits.Count; unitIndex++ )
                {
                    mobileObject = planet.FgPlayerUnits[unitIndex];
                    // Wraiths, normal ships and advanced ships are all counted, but only those
                    // with no coordinator yet are queued for assignment; every command ship is
                    // counted and queued.
                    switch ( mobileObject.UnitData.Immutable.Type )
                    {
                        case ForegroundObjectType.DarkSpireWraith:
                        case ForegroundObjectType.VengeanceDarkSpireNormalCombatShip:
                        case ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip:
                            NumberOfDarkSpireVengeanceShipsLastCheck++;

                            if ( mobileObject.CoordinatingShip == null )
                                tempStatic_NonCommandShips.Add( mobileObject );
                            break;
                        case ForegroundObjectType.VengeanceDarkSpireCommandShip:
                            NumberOfDarkSpireVengeanceShipsLastCheck++;
                            tempStatic_CommandShips.Add( mobileObject );
                            break;
                    }
                }

                //OK now if there's both, we can associate them
                if ( tempStatic_NonCommandShips.Count > 0 && tempStatic_CommandShips.Count > 0 )
                {
                    // Non-command ships are handed out round-robin. With 5 free ships and command
                    // ships A and B, the ships go to A, B, A, B, A.
                    int commandIndex = 0;
                    for ( int nonCommandIndex = 0; nonCommandIndex < tempStatic_NonCommandShips.Count; nonCommandIndex++ )
                    {
                        mobileObject = tempStatic_NonCommandShips[nonCommandIndex];

                        mobileObject.AssignToCoordinator( tempStatic_CommandShips[commandIndex] );

                        commandIndex++;
                        if ( commandIndex >= tempStatic_CommandShips.Count )
                            commandIndex = 0;
                    }
                }

                //And finally, we need to make the command ships chase stuff
                if (tempStatic_CommandShips.Count > 0)
                {
                    for (int unitIndex = 0; unitIndex < tempStatic_CommandShips.Count; unitIndex++)
                    {
                        mobileObject = tempStatic_CommandShips[unitIndex];
                        // Command ships that already have a chase target keep it.
                        if (mobileObject.TargetOfGalaxyWideChase != null)
                        {
                            //already chasing something
                            continue;
                        }

                        // Remainder 0 seeks a human command station, 1 seeks an AI guard post, and
                        // 2 does nothing at this check.
                        switch (mobileObject.FGObjectNumber % 3) //use a modulo to isolate this into 3 sets, this way it runs of different frames than the rest of the AI code and doesn't need to share that variable
                        {
                            case 0:
                                mobileObject.TryToFindHumanCommandStationToChase();
                                break;
                            case 1:
                                mobileObject.TryToFindAIGuardPostToChase();
                                break;
                            case 2:
                                break;
                        }
                    }
                }

                // Emptied again after each planet, so the static lists hold no ship references
                // between calls.
                tempStatic_CommandShips.Clear();
                tempStatic_NonCommandShips.Clear();
            }
        }
    }
    /// <summary>
    /// The body is empty, so the alert list passed in is left unchanged.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        //we may not use this
    }
    #endregion




    #region When Dark Spire MRU's die in vengeance


    /// <summary>
    /// Called for a unit that died on a planet. Only deaths of non-Dark-Spire units on recorded
    /// spawner planets add strength. Reaching the threshold spends the budget across the triggered
    /// planets and leaves the remainder or debt in AccumulatedDeadStrength.
    /// </summary>
    public void ProcessDeathOfUnitOn(ForegroundObject Unit, Planet Planet)
    {
        if (Planet == null)
            return;

        // This depends on the list filled by the per-second logic; deaths that come before that
        // scan are not counted.
        if (!PlanetIDsThatHaveDarkSpireBasesOnThem.Contains(Planet.PlanetNumber))
            return; //not a planet they're on


        if (Unit.UnitData.Immutable.SplinterFactionType == SplinterFactionType.DarkSpire)
            return; //this was a Dark Spire unit, not a vengeance form; we don't care.

        // The per-type tally feeds only the log and the saved state; spawn amounts come from
        // strength alone.
        this.TypesGainedStrengthFromSinceLastTrigger.SetItemForKey(Unit.UnitData.Immutable.Type, this.TypesGainedStrengthFromSinceLastTrigger.GetItemForKey(Unit.UnitData.Immutable.Type) + 1);

        FInt strengthCounted = Unit.UnitData.Strength;

        if (Unit.TargetOfGalaxyWideChase != null)
            strengthCounted /= 10; //when being hunted, extra deaths have a limited effect

        AccumulatedDeadStrength += strengthCounted;

        // The trigger level: with a total of 195, a death adding 10 brings it to 205 and fires a
        // spawn.
        FInt spawnThreshold = (FInt)200;

        if (AccumulatedDeadStrength >= spawnThreshold)
        {
            loggingBuffer.Clear();

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add("AccumulatedDeadStrength has reached ")
                             .Add(AccumulatedDeadStrength.ReadableString)
                             .Add(", exceeding spawn threshold of ")
                             .Add(spawnThreshold.ReadableString)
                             .Add(", contributing deaths since last spawn:")
                             .Add(Environment.NewLine);
                // This block only writes log lines listing the deaths behind this trigger, with
                // each type's database strength.
                int totalCount = 0;
                FInt inputStrength = Mat.Zero, lineStrength = Mat.Zero;
                for (int pairIndex = 0; pairIndex < this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount(); pairIndex++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(pairIndex);
                    totalCount += pair.Value;


                    FInt unitStrength = DatabaseContent.UnitTypes[(int)pair.Key].Strength;

                    lineStrength = pair.Value * unitStrength;
                    inputStrength += lineStrength;

                    loggingBuffer.Add(pair.Value).Add(" ")
                                 .Add(pair.Key.ToString()).Add(" @ ")
                                 .Add(unitStrength.ReadableString).Add(" each, so total for line = ").Add(lineStrength.ReadableString)
                                 .Add(Environment.NewLine);
                }
                loggingBuffer.Add("Dark Spire spawn response:")
                             .Add(Environment.NewLine);
            }

            // The triggering planet is recorded once, so it also receives spawns on every later
            // trigger.
            if (!PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Contains(Planet.PlanetNumber))
                PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Add(Planet.PlanetNumber);

            
            TypesSpawnedByTrigger.Clear();
            FInt totalStrengthSpawned = Mat.Zero, totalStrengthOfRespawnCosts = Mat.Zero;
            // Game.Instance.planets is indexed by the stored PlanetNumber, so this relies on each
            // planet's number matching its position in that list.
            for (int planetIndex = 0; planetIndex < PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count; planetIndex++)
            {
                Planet triggeredFromThisPlanet = Game.Instance.planets[PlanetIDsThatSpawnsHaveBeenTriggeredFrom[planetIndex]];
                
                if( Game.Instance.GameSettings.EnableAdvancedLogging )
                    loggingBuffer.Add("Spawning on planet ")
                                 .Add(triggeredFromThisPlanet.Name)
                                 .Add(Environment.NewLine);

                // Every planet gets the same base from the total. For example, a total of 240
                // gives a base of 6.
                FInt baseStrengthForPlanet = AccumulatedDeadStrength / (FInt)40;

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    loggingBuffer.Add("baseStrengthForPlanet = this.AccumulatedDeadStrength / (FInt)40 = ")
                                 .Add(baseStrengthForPlanet.ReadableString)
                                 .Add(Environment.NewLine);

                FInt isPlanetCausingSpawnMultiplier = Mat.One;
                if (triggeredFromThisPlanet == Planet)
                    isPlanetCausingSpawnMultiplier += Mat.One; //OK so the whole point of saving the planet this one came into existence on is so that may be doubled up

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    loggingBuffer.Add("isPlanetCausingSpawnMultiplier = (2 if the same planet as triggered this spawn, 1 otherwise) = ")
                                 .Add(isPlanetCausingSpawnMultiplier.ReadableString)
                                 .Add(Environment.NewLine);


                // The faction setting is at least 1 here, since the per-second logic stops at 0 or
                // less.
                FInt factionIntensityMultiplier = (FInt)Game.Instance.Options.AIMinorFactions[21];
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    loggingBuffer.Add("factionIntensityMultiplier = ").Add(factionIntensityMultiplier.ReadableString)
                                 .Add(Environment.NewLine);

                // Worked example: a total of 240, the triggering planet, and intensity 3 give 6 *
                // 2 * 3 = 36; every other triggered planet gets 18.
                FInt strengthForPlanet = (baseStrengthForPlanet * isPlanetCausingSpawnMultiplier * factionIntensityMultiplier);
                
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    loggingBuffer.Add("strengthForPlanet = baseStrengthForPlanet * isPlanetCausingSpawnMultiplier * factionIntensityMultiplier = ")
                                 .Add(strengthForPlanet.ReadableString)
                                 .Add(Environment.NewLine);

                totalStrengthSpawned += strengthForPlanet;
                
                #region spawn on the planet
                this.TypesSpawnedByTriggerOnThisPlanet.Clear();

                // Caps each planet at 1000 ship requests per trigger, so the loop ends even if
                // unit costs were zero or tiny.
                int pointsToSpawnAt = 1000;
                // Ships are bought until the budget reaches 0 or below, so the last ship can
                // overshoot. A budget of 36 against ships costing 10 and 25 can spend 40, for
                // example.
                while (strengthForPlanet > Mat.Zero && pointsToSpawnAt > 0)
                {
                    pointsToSpawnAt--;

                    // Next(0, 100) returns 0 to 99, so each chance below is a percentage.
                    int result = Game.Instance.GameRandomSim.Next(0, 100);

                    int specialSpawnChance = this.NumberOfDarkSpireVengeanceShipsLastCheck;
                    int commandSpawnChance,
                        advancedSpawnChance,
                        normalCombatSpawnChance;
                    // The tier follows the current ship count. At 600 ships, for example, the
                    // chances are 8/20/40: a roll of 0-7 gives a command ship, 8-27 advanced,
                    // 28-67 normal, and 68-99 a wraith. From 1000 ships up the three chances add
                    // to 100, so no wraiths spawn; from 5000 up, no normal ships spawn either.
                    if (specialSpawnChance < 100)
                    {
                        commandSpawnChance = 2;
                        advancedSpawnChance = 5;
                        normalCombatSpawnChance = 10;
                    }
                    else if (specialSpawnChance < 500)
                    {
                        commandSpawnChance = 4;
                        advancedSpawnChance = 10;
                        normalCombatSpawnChance = 20;
                    }
                    else if (specialSpawnChance < 1000)
                    {
                        commandSpawnChance = 8;
                        advancedSpawnChance = 20;
                        normalCombatSpawnChance = 40;
                    }
                    else if (specialSpawnChance < 5000)
                    {
                        commandSpawnChance = 16;
                        advancedSpawnChance = 40;
                        normalCombatSpawnChance = 100 - commandSpawnChance - advancedSpawnChance;
                    }
                    else if (specialSpawnChance < 10000)
                    {
                        commandSpawnChance = 32;
                        advancedSpawnChance = 100 - commandSpawnChance;
                        normalCombatSpawnChance = 0;
                    }
                    else
                    {
                        commandSpawnChance = 64;
                        advancedSpawnChance = 100 - commandSpawnChance;
                        normalCombatSpawnChance = 0;
                    }

                    ForegroundObjectType spawnType;
                    if (result < commandSpawnChance)
                        spawnType = ForegroundObjectType.VengeanceDarkSpireCommandShip;
                    else if (result < commandSpawnChance + advancedSpawnChance)
                        spawnType = ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip;
                    else if (result < commandSpawnChance + advancedSpawnChance + normalCombatSpawnChance)
                        spawnType = ForegroundObjectType.VengeanceDarkSpireNormalCombatShip;
                    else
                        spawnType = ForegroundObjectType.DarkSpireWraith;

                    FInt costOfUnit = GetSpawnCostFor(spawnType);

                    // A random point around the origin at a radius from 1000 to 49999 and an angle
                    // from 0 to 359.
                    ZenmevelPoint targetLoc = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, (FInt)Game.Instance.GameRandomSim.Next(1000, 50000), (FInt)Game.Instance.GameRandomSim.Next(0, 360));

                    // Only the host sends the command, but the random draws above and the
                    // bookkeeping below run on every process, so GameRandomSim and the tallies
                    // advance in the same way everywhere.
                    if (Game.Instance.IsGameHostNonSim)
                    {
                        //Request that the game create a dark spire unit using the native AI buy ship commands
                        GameCommand buyShipCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        buyShipCommand.Fill(-1, (int)spawnType, 0, triggeredFromThisPlanet.PlanetNumber, targetLoc.X, targetLoc.Y, -97);
                        Game.Instance.RequestGameCommand(buyShipCommand);
                    }

                    // The count grows during the loop, so a large spawn can push later rolls in
                    // the same trigger into a higher tier.
                    this.NumberOfDarkSpireVengeanceShipsLastCheck++;
                    strengthForPlanet -= costOfUnit;

                    totalStrengthOfRespawnCosts += costOfUnit;

                    this.TypesSpawnedByTriggerOnThisPlanet.SetItemForKey(spawnType, this.TypesSpawnedByTriggerOnThisPlanet.GetItemForKey(spawnType) + 1);
                    this.TypesSpawnedByTrigger.SetItemForKey(spawnType, this.TypesSpawnedByTrigger.GetItemForKey(spawnType) + 1);
                }

                #region spawn on the planet
                // Writes a log summary for this planet, costed at spawn cost rather than database
                // strength.
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    loggingBuffer.Add("This-Planet Spawn Summary: ")
                                 .Add(Environment.NewLine);
                    int totalCount = 0;
                    FInt inputStrength = Mat.Zero,
                         lineStrength = Mat.Zero;
                    for (int pairIndex = 0; pairIndex < this.TypesSpawnedByTriggerOnThisPlanet.GetPairCount(); pairIndex++)
                    {
                        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesSpawnedByTriggerOnThisPlanet.GetPairByIndex(pairIndex);
                        totalCount += pair.Value;

                        FInt costOfUnit = GetSpawnCostFor(pair.Key);

                        lineStrength = pair.Value * costOfUnit;
                        inputStrength += lineStrength;

                        loggingBuffer.Add(pair.Value).Add(" ")
                                     .Add(pair.Key.ToString()).Add(" @ ")
                                     .Add(costOfUnit.ReadableString).Add(" each, so total for line = ").Add(lineStrength.ReadableString)
                                     .Add(Environment.NewLine);
                    }
                    loggingBuffer.Add("Planet total: ").Add(totalCount).Add(" ships, ")
                                                       .Add(inputStrength.ReadableString).Add(" strength ")
                                 .Add(Environment.NewLine);
                }

                this.TypesSpawnedByTriggerOnThisPlanet.Clear();
                #endregion
            }
            #endregion

            if( Game.Instance.GameSettings.EnableAdvancedLogging )
            {
                loggingBuffer.Add("All-Planets Spawn Summary: ")
                             .Add(Environment.NewLine);
                int totalCount = 0;
                FInt inputStrength = Mat.Zero, lineStrength = Mat.Zero;
                for (int pairIndex = 0; pairIndex < this.TypesSpawnedByTrigger.GetPairCount(); pairIndex++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesSpawnedByTrigger.GetPairByIndex(pairIndex);
                    totalCount += pair.Value;

                    FInt costOfUnit = GetSpawnCostFor(pair.Key);

                    lineStrength = pair.Value * costOfUnit;
                    inputStrength += lineStrength;

                    loggingBuffer.Add(pair.Value).Add(" ")
                                 .Add(pair.Key.ToString()).Add(" @ ")
                                 .Add(costOfUnit.ReadableString).Add(" each, so total for line = ").Add(lineStrength.ReadableString)
                                 .Add(Environment.NewLine);
                }
                loggingBuffer.Add("Grand total: ").Add(totalCount).Add(" ships, ")
                                                  .Add(inputStrength.ReadableString).Add(" strength ")
                             .Add(Environment.NewLine);
            }

            // The planned budget minus what was actually spent. A leftover surplus is dropped to
            // 0, while an overspend is kept as debt: 36 planned against 40 spent leaves -4, so the
            // next trigger needs 204 more counted strength.
            AccumulatedDeadStrength = totalStrengthSpawned - totalStrengthOfRespawnCosts;
            if (AccumulatedDeadStrength > Mat.Zero)
                AccumulatedDeadStrength = Mat.Zero;
            else
            {
                if( Game.Instance.GameSettings.EnableAdvancedLogging )
                {
                    this.loggingBuffer.Add("Now in debt, balance: ")
                                      .Add(AccumulatedDeadStrength.ReadableString)
                                      .Add(Environment.NewLine);
                }
            }

            // Clearing here starts the death tally fresh for the next trigger.
            this.TypesGainedStrengthFromSinceLastTrigger.Clear();
            this.TypesSpawnedByTrigger.Clear();
            NumberOfSpawnsThusFar++;

            // The log file is written only when advanced logging is on, once per trigger.
            if( Game.Instance.GameSettings.EnableAdvancedLogging )
                Configuration.WriteToInfoFile("LogicLog_MinorFaction_DarkSpire.txt", "During on-death Dark Spire logic check, faction intensity set at " + Game.Instance.Options.AIMinorFactions[21] + "; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + loggingBuffer.ToString());
        }
    }
    /// <summary>
    /// Every cost derives from the MRUDarkSpireWraith strength in the unit database. Wraiths and
    /// any type not listed in the switch cost that base once.
    /// </summary>
    private FInt GetSpawnCostFor(ForegroundObjectType SpawnType)
    {
        FInt costOfUnit = DatabaseContent.UnitTypes[(int)ForegroundObjectType.MRUDarkSpireWraith].Strength;

        switch (SpawnType)
        {
            case ForegroundObjectType.VengeanceDarkSpireNormalCombatShip:
                costOfUnit *= COST_MULTIPLIER_NORMAL_COMBAT_SHIP;
                break;
            case ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip:
                costOfUnit *= COST_MULTIPLIER_ADVANCED_COMBAT_SHIP;
                break;
            case ForegroundObjectType.VengeanceDarkSpireCommandShip:
                costOfUnit *= COST_MULTIPLIER_COMMAND_SHIP;
                break;
        }

        return costOfUnit;
    }
    #endregion

    /// <summary>
    /// Static scratch lists shared by every call, used only inside the periodic loop.
    /// </summary>
    private static readonly List<ForegroundObject> tempStatic_CommandShips = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> tempStatic_NonCommandShips = new List<ForegroundObject>();
}
