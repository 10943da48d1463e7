/*
 * Runs a train plot for the AI players at indexes 8 and 9. It spawns groups of trains up to a
 * population target set by each player's intensity and sends each settled group together to one
 * randomly chosen station. Cargo trains that leave for another planet's station are counted as
 * deliveries. When a player's count passes an intensity-based threshold, a superfortress and a
 * threat fleet are requested for that player and the count resets. HandleCreationOfTrainForGroup
 * files new trains under group numbers, which spawn requests carry as their last argument, and
 * DoPostLoadExistingGameDataPatchup regroups ungrouped trains after a load. Groups and both
 * counters persist through the comma-separated serialize and read pair.
 */
using System.Collections.Generic;
using System.Text;

public class AIPlotLogic_AstroTrains
{
    /// <summary>
    /// Single shared instance; the private constructor keeps other code from creating a second set
    /// of groups and counters.
    /// </summary>
    public static AIPlotLogic_AstroTrains Instance = new AIPlotLogic_AstroTrains();
    private AIPlotLogic_AstroTrains() { }

    /// <summary>
    /// Written as the first field by SerializeStateToStringBuilder; ReadStateFromString skips that
    /// field without checking its value.
    /// </summary>
    private const int CurrentSerializationVersion = 1;
    /// <summary>
    /// Static so the static helpers can log into it too; it is cleared at the start and end of each
    /// timed pass and only written out with advanced logging on.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempLogging_AstroTrainBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Each inner list holds the object numbers of trains that travel together, and the outer index
    /// is the group number. IDs are not removed when a train is gone; routing skips those that no
    /// longer resolve.
    /// </summary>
    private readonly List<List<int>> TrainIDGroups = new List<List<int>>();
    /// <summary>
    /// Cargo deliveries counted for player 8, zeroed when its spawn check acts.
    /// </summary>
    private int FirstPlayerCargoTrainDeliveryCounter = 0;
    /// <summary>
    /// Cargo deliveries counted for player 9, zeroed when its spawn check acts.
    /// </summary>
    private int SecondPlayerCargoTrainDeliveryCounter = 0;

    /// <summary>
    /// Empties every group and zeroes both counters, giving the same state as a fresh instance.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        TrainIDGroups.Clear();
        FirstPlayerCargoTrainDeliveryCounter = 0;
        SecondPlayerCargoTrainDeliveryCounter = 0;
    }

    /// <summary>
    /// Writes the version, the group count, each group as its size followed by its IDs, and then
    /// the two counters, all comma-separated. Example: groups [5,7] and [9] with counters 3 and 0
    /// give "1,2,2,5,7,1,9,3,0".
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion );
        Builder.Append( ',' ).Append( TrainIDGroups.Count );
        for ( int i = 0; i < TrainIDGroups.Count; i++ )
        {
            Builder.Append( ',' ).Append( TrainIDGroups[i].Count );
            for ( int j = 0; j < TrainIDGroups[i].Count; j++ )
                Builder.Append( ',' ).Append( TrainIDGroups[i][j] );
        }
        Builder.Append( ',' ).Append( FirstPlayerCargoTrainDeliveryCounter );
        Builder.Append( ',' ).Append( SecondPlayerCargoTrainDeliveryCounter );
    }

    /// <summary>
    /// Reads the layout written by SerializeStateToStringBuilder. nextValue is a cursor that moves
    /// past each field consumed, and it starts at 1 to skip the version. Groups read here are
    /// appended to what TrainIDGroups already holds rather than replacing it. A string with fewer
    /// fields than its counts claim throws when indexed, and a non-numeric field throws from
    /// Convert.ToInt32.
    /// </summary>
    public void ReadStateFromString( string SerializedString )
    {
        string[] Parts = SerializedString.Split( ',' );

        int nextValue = 1;

        // Tracing "1,2,2,5,7,1,9,3,0": count is 2, the first group reads size 2 with IDs 5 and 7,
        // the second reads size 1 with ID 9, and 3 and 0 are left for the counters.
        int count = System.Convert.ToInt32( Parts[nextValue++] );
        for ( int i = 0; i < count; i++ )
        {
            int Count = System.Convert.ToInt32( Parts[nextValue++] );
            List<int> newList = new List<int>();
            for ( int j = 0; j < Count; j++ )
                newList.Add( System.Convert.ToInt32( Parts[nextValue++] ) );
            TrainIDGroups.Add( newList );
        }
        FirstPlayerCargoTrainDeliveryCounter = System.Convert.ToInt32( Parts[nextValue++] );
        SecondPlayerCargoTrainDeliveryCounter = System.Convert.ToInt32( Parts[nextValue++] );
    }

    /// <summary>
    /// Exits early when neither AI player has the plot, and on seconds that are neither a
    /// population nor a routing second. Otherwise it runs the per-player spawn check first, then
    /// routes groups and counts deliveries, then runs the delivery spawn checks for both players.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        tempLogging_AstroTrainBuffer.Clear();

        int FirstPlayerIntensity = Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.AstroTrains];
        int SecondPlayerIntensity = Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.AstroTrains];
        // When both intensities are zero or below, nothing runs, not even the log write.
        if ( FirstPlayerIntensity + SecondPlayerIntensity <= 0 )
            return;

        //only spawn in the 57th second of every 1200
        bool DoPopulationIncreaseCheck = Game.Instance.GameSecond % 1200 == 57;
        //check routing in the 53rd second of every minute
        bool DoRoutingCheck = Game.Instance.GameSecond % 60 == 53;
        // Second 1257 is a population second (1257 % 1200 = 57) and second 1253 is a routing
        // second. Because 57 % 60 is 57 and not 53, a population second is never also a routing
        // second, so each pass does one kind of work or the other.
        if ( !DoPopulationIncreaseCheck && !DoRoutingCheck )
            return;

        // Player 9 passes true, so its group number is one above what player 8 would get. When
        // both spawn in the same pass and no train has been filed in between, they do not share a
        // group number.
        Helper_PerPlayerLogic( DoPopulationIncreaseCheck, DoRoutingCheck, Game.Instance.players[8], FirstPlayerIntensity, false );
        Helper_PerPlayerLogic( DoPopulationIncreaseCheck, DoRoutingCheck, Game.Instance.players[9], SecondPlayerIntensity, true );


        //the part where we actually adjust routes themselves
        if ( DoRoutingCheck )
        {
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempLogging_AstroTrainBuffer.Add( "*** Doing Routing Check " ).Add( System.Environment.NewLine );
            // Each group is handled on its own. A first pass checks whether any member is still
            // travelling, and only a settled group gets a second pass that sends all its members
            // to one station.
            for ( int groupIndex = 0; groupIndex < TrainIDGroups.Count; groupIndex++ )
            {
                List<int> Group = TrainIDGroups[groupIndex];

                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    tempLogging_AstroTrainBuffer.Add( "* Routing for group index " ).Add( groupIndex ).Add( " of original size " ).Add( Group.Count ).Add( System.Environment.NewLine );

                // StillEnroute holds back the whole group until every live member has arrived.
                // playerToCommandVia takes the owner of the first live member.
                bool StillEnroute = false;
                Player playerToCommandVia = null;
                for ( int i = 0; i < Group.Count; i++ )
                {
                    // When every ID in a group fails to resolve, playerToCommandVia stays null and
                    // the group gets no routing.
                    ForegroundObject train = Game.Instance.TryGetFgObject( Group[i] );
                    if ( train == null )
                        continue;
                    if ( playerToCommandVia == null )
                        playerToCommandVia = train.UnitData.Player;

                    // A pending wormhole command, or having no current planet, marks the train as
                    // between planets.
                    if ( train.GetHasCommandOfType( UnitCommandType.Wormhole ) || train.CurrentPlanet == null )
                    {
                        StillEnroute = true;
                    }
                    // A train on a planet still counts as en route until it is near its owner's
                    // station on that planet; with no such station, this check is skipped.
                    ForegroundObject homeStation = Helper_GetStationOnPlanet( train );
                    if ( homeStation != null )
                    {
                        // Beyond 10000 from the station the train is still driving in. It is only
                        // given a new destination when it has none or its destination lies more
                        // than 9000 from the station, so a train already heading there keeps its
                        // order.
                        if ( Mat.VeryBasicWrongRange( train.LocationCenter, homeStation.LocationCenter ) > 10000 )
                        {
                            StillEnroute = true;
                            if ( Mat.IsPointEmpty( train.DestinationPoint ) || Mat.VeryBasicWrongRange( train.DestinationPoint, homeStation.LocationCenter ) > 9000 )
                            {
                                train.SetDestination( homeStation.LocationCenter, false, true );
                            }
                        }
                    }
                }
                if ( StillEnroute )
                {
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                        tempLogging_AstroTrainBuffer.Add( "group still has train enroute to station, so not doing further routing for it now " ).Add( System.Environment.NewLine );
                }
                else if ( playerToCommandVia != null )
                {
                    // An owner who has lost every station leaves the group where it is.
                    if ( playerToCommandVia.AstroTrainStations.Count <= 0 )
                    {
                        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                            tempLogging_AstroTrainBuffer.Add( "group ready for routing, but owner has no remaining stations, so no routing" ).Add( System.Environment.NewLine );
                    }
                    else
                    {
                        // One random station per group; Next(0, Count) gives an index from 0 to
                        // Count - 1.
                        ForegroundObject StationToRouteTo = playerToCommandVia.AstroTrainStations[Game.Instance.GameRandomSim.Next( 0, playerToCommandVia.AstroTrainStations.Count )];

                        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                            tempLogging_AstroTrainBuffer.Add( "group ready for routing, randomly chose " ).Add( StationToRouteTo.CurrentPlanet.Name ).Add( " station as destination " ).Add( System.Environment.NewLine );

                        // Counts this group's deliveries for the log only; the persistent counters
                        // are raised per train below.
                        int CurrentCountOfCarriedCargoTrains = 0;
                        for ( int i = 0; i < Group.Count; i++ )
                        {
                            ForegroundObject train = Game.Instance.TryGetFgObject( Group[i] );
                            if ( train == null )
                                continue;
                            // Only the non-simulating host requests the path command, but the
                            // delivery counting below runs whether or not this check holds.
                            if ( Game.Instance.IsGameHostNonSim )
                            {
                                GameCommand command = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                command.Fill( new object[]
                                {
                                    train.FGObjectNumber,
                                    "A" +  StationToRouteTo.CurrentPlanet.PlanetNumber,
                                    0, 0, 0, 0
                                } );
                                Game.Instance.RequestGameCommand( command );
                            }
                            // A cargo train counts one delivery when it sets off from a planet
                            // other than the chosen station's planet; if the random pick is its
                            // own planet, nothing is counted. Counting happens at departure, so a
                            // cargo train adds one each time its group is sent elsewhere.
                            if ( train.UnitData.Immutable.Type == ForegroundObjectType.AstroTrain_Cargo &&
                                train.CurrentPlanet != null &&
                                StationToRouteTo.CurrentPlanet != null &&
                                train.CurrentPlanet.PlanetNumber != StationToRouteTo.CurrentPlanet.PlanetNumber )
                            {
                                CurrentCountOfCarriedCargoTrains++;

                                // The counter is chosen by the train's own player number; a train
                                // of any other player number adds to neither counter.
                                if ( train.UnitData.PlayerNumber == 8 )
                                    FirstPlayerCargoTrainDeliveryCounter++;
                                else if ( train.UnitData.PlayerNumber == 9 )
                                    SecondPlayerCargoTrainDeliveryCounter++;
                            }
                        }
                        // The logged percent is the counter over the threshold. Example: at
                        // intensity 10 the threshold is 160, and a counter of 40 logs 25.
                        if ( CurrentCountOfCarriedCargoTrains > 0 && Game.Instance.GameSettings.EnableAdvancedLogging )
                        {
                            tempLogging_AstroTrainBuffer.Add( "Before leaving dropped off " ).Add( CurrentCountOfCarriedCargoTrains ).Add( " cargo deliveries, bringing owner's counter up to " );
                            int intensity;
                            int counter;
                            // Any owner other than 8 is reported with player 9's intensity and
                            // counter.
                            if ( playerToCommandVia.Number == 8 )
                            {
                                intensity = Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.AstroTrains];
                                counter = FirstPlayerCargoTrainDeliveryCounter;
                            }
                            else
                            {
                                intensity = Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.AstroTrains];
                                counter = SecondPlayerCargoTrainDeliveryCounter;
                            }
                            int thresholdNeeded = Helper_GetCargoThresholdForIntensity( intensity );
                            tempLogging_AstroTrainBuffer.Add( counter )
                                .Add( ".  Threshold is " )
                                .Add( thresholdNeeded )
                                .Add( " so percent is " )
                                .Add( ( counter * 100.0f / thresholdNeeded ).ToString( "0.##" ) )
                                .Add( System.Environment.NewLine );
                        }
                    }
                }
            }

            // Runs after all groups are routed, so this pass's deliveries are included. A counter
            // is zeroed whenever the check reports it acted, whether or not any spawn command was
            // issued.
            if ( Helper_DoCargoDeliverySpawnCheck( 8, FirstPlayerIntensity, FirstPlayerCargoTrainDeliveryCounter ) )
                FirstPlayerCargoTrainDeliveryCounter = 0;
            if ( Helper_DoCargoDeliverySpawnCheck( 9, SecondPlayerIntensity, SecondPlayerCargoTrainDeliveryCounter ) )
                SecondPlayerCargoTrainDeliveryCounter = 0;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            Configuration.WriteToInfoFile( "LogicLog_AIPlot_AstroTrains.txt", "Doing Astro Train Logic; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + System.Environment.NewLine + tempLogging_AstroTrainBuffer.ToString() );

        tempLogging_AstroTrainBuffer.Clear();
    }

    /// <summary>
    /// Threshold = 40 × (14 − intensity). Intensity 1 gives 520, 5 gives 360 and 10 gives 160; at
    /// 14 it is 0, and above 14 it is negative.
    /// </summary>
    private static int Helper_GetCargoThresholdForIntensity( int intensity )
    {
        return 10 * 4 * ( 14 - intensity );
    }

    /// <summary>
    /// Acts only when the intensity is above zero and the counter strictly exceeds the threshold;
    /// at intensity 10 that takes 161 deliveries. It then tries to place a superfortress and a
    /// threat fleet scaled by intensity for this player. It returns true once the threshold is
    /// passed, even if no planet qualified for either spawn.
    /// </summary>
    private static bool Helper_DoCargoDeliverySpawnCheck( int PlayerNumberToCheck, int IntensityToCheck, int CounterToCheck )
    {
        bool Actioned = false;
        if ( IntensityToCheck > 0 )
        {
            int thresholdNeeded = Helper_GetCargoThresholdForIntensity( IntensityToCheck );
            if ( CounterToCheck > thresholdNeeded )
            {
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    tempLogging_AstroTrainBuffer.Add( "** Doing Cargo-Delivery-generated spawn for player " ).Add( PlayerNumberToCheck ).Add( System.Environment.NewLine );
                Actioned = true;
                // Superfortress candidates are planets whose command station belongs to this
                // player, that were originally a home planet, are core AI planets or hold at least
                // one of the listed structure types, and that have no superfortress yet.
                List<Planet> possibleSuperFortPlanets = new List<Planet>();
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet p = Game.Instance.planets[i];
                    if ( p.OrbitalCommandStation == null )
                        continue;
                    if ( p.OrbitalCommandStation.UnitData.PlayerNumber != PlayerNumberToCheck )
                        continue;
                    //only place on planets that are part of traditional sweep candidates
                    if ( !p.WasOriginallyHomePlanet && !p.IsCoreAIPlanet && p.GetCountOfTypes( ForegroundObjectType.CoreShieldGeneratorGroupAPrime, ForegroundObjectType.CoreShieldGeneratorGroupBSecondary, ForegroundObjectType.CoreShieldGeneratorGroupCSecondary, ForegroundObjectType.CoreShieldGeneratorGroupDSecondary, ForegroundObjectType.CoreShieldGeneratorGroupESecondary, ForegroundObjectType.AdvancedResearchStation, ForegroundObjectType.AdvancedFactory, ForegroundObjectType.AdvancedStarshipConstructor ) <= 0 )
                        continue;
                    if ( p.GetCountOfType( ForegroundObjectType.AISuperFortress ) > 0 )
                        continue;
                    possibleSuperFortPlanets.Add( p );
                }
                if ( possibleSuperFortPlanets.Count > 0 )
                {
                    // One random candidate is chosen. With no candidates, no superfortress is
                    // requested, but the check still counts as having acted.
                    Planet planetToSpawnFortOn = possibleSuperFortPlanets[Game.Instance.GameRandomSim.Next( 0, possibleSuperFortPlanets.Count )];
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                        tempLogging_AstroTrainBuffer.Add( "spawning superfort on " ).Add( planetToSpawnFortOn.Name ).Add( System.Environment.NewLine );
                    if ( Game.Instance.IsGameHostNonSim )
                    {
                        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                        command.Fill( new object[]
                        {
                            -1,
                            (int)ForegroundObjectType.AISuperFortress,
                            PlayerNumberToCheck,
                            planetToSpawnFortOn.PlanetNumber,
                            planetToSpawnFortOn.OrbitalCommandStation.LocationCenter.X,
                            planetToSpawnFortOn.OrbitalCommandStation.LocationCenter.Y,
                            (int)AIWaveType.Cargo
                        } );
                        Game.Instance.RequestGameCommand( command );
                    }
                }

                // The threat planet is the first owned planet found that was originally a home
                // planet, or else a random owned planet. The list is replaced with a fresh one,
                // and planets gathered before a home planet turns up are discarded.
                Planet planetToSpawnAt = null;
                possibleSuperFortPlanets = new List<Planet>();
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet p = Game.Instance.planets[i];
                    if ( p.OrbitalCommandStation == null )
                        continue;
                    if ( p.OrbitalCommandStation.UnitData.PlayerNumber != PlayerNumberToCheck )
                        continue;
                    if ( p.WasOriginallyHomePlanet )
                    {
                        planetToSpawnAt = p;
                        break;
                    }

                    possibleSuperFortPlanets.Add( p );
                }
                // If the player owns no command station anywhere, no threats spawn.
                if ( planetToSpawnAt != null || possibleSuperFortPlanets.Count > 0 )
                {
                    Planet planetToSpawnThreatOn = planetToSpawnAt;
                    if ( planetToSpawnThreatOn == null )
                        planetToSpawnThreatOn = possibleSuperFortPlanets[Game.Instance.GameRandomSim.Next( 0, possibleSuperFortPlanets.Count )];
                    // Fleet size scales with intensity through shifts: intensity asteroid types,
                    // intensity/2 starships, intensity/4 golems and intensity/8 hunter-killers,
                    // each only where its category or option allows. Intensity 8 gives 8, 4, 2 and
                    // 1 of these; intensity 7 gives 7, 3, 1 and 0.
                    List<ForegroundObjectType> ThreatsToSpawn = new List<ForegroundObjectType>();
                    Player p2 = Game.Instance.players[PlayerNumberToCheck];

                    Buy asteroidsBuyCategory = p2.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsAny];
                    // Asteroid types come from the player's base buy category. An empty category
                    // adds none instead of indexing an empty list.
                    if ( asteroidsBuyCategory.SubTypes.Count > 0 )
                    {
                        for ( int i = 0; i < IntensityToCheck; i++ )
                            ThreatsToSpawn.Add( asteroidsBuyCategory.SubTypes[Game.Instance.GameRandomSim.Next( 0, asteroidsBuyCategory.SubTypes.Count )] );
                    }
                    if ( Game.Instance.Options.HasStarships )
                    {
                        for ( int i = 0; i < IntensityToCheck >> 1; i++ )
                            ThreatsToSpawn.Add( ForegroundObjectType.CoreStarship );
                    }
                    if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
                    {
                        // The third golem type joins the pool only with tractor beams enabled, so
                        // each golem is drawn from two or three types.
                        List<ForegroundObjectType> golemTypes = new List<ForegroundObjectType>();
                        golemTypes.Add( ForegroundObjectType.ArmoredGolemAIAdvanced );
                        golemTypes.Add( ForegroundObjectType.ArtilleryGolemAIAdvanced );
                        if ( Game.Instance.Options.HasTractorBeams )
                            golemTypes.Add( ForegroundObjectType.BlackWidowGolemAIAdvanced );
                        for ( int i = 0; i < IntensityToCheck >> 2; i++ )
                            ThreatsToSpawn.Add( golemTypes[Game.Instance.GameRandomSim.Next( 0, golemTypes.Count )] );
                    }
                    for ( int i = 0; i < IntensityToCheck >> 3; i++ )
                        ThreatsToSpawn.Add( ForegroundObjectType.AIHunterKiller );

                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                        tempLogging_AstroTrainBuffer.Add( "doing threatfleet spawn on " ).Add( planetToSpawnThreatOn.Name ).Add( ":" ).Add( System.Environment.NewLine );
                    // Each entry is logged and, on the host, requested as a separate spawn at the
                    // threat planet's command station with the Asteroids wave type.
                    for ( int i = 0; i < ThreatsToSpawn.Count; i++ )
                    {
                        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                            tempLogging_AstroTrainBuffer.Add( ThreatsToSpawn[i].ToString() ).Add( System.Environment.NewLine );
                        if ( Game.Instance.IsGameHostNonSim )
                        {
                            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                            command.Fill( new object[]
                            {
                                -1,
                                (int)ThreatsToSpawn[i],
                                PlayerNumberToCheck,
                                planetToSpawnThreatOn.PlanetNumber,
                                planetToSpawnThreatOn.OrbitalCommandStation.LocationCenter.X,
                                planetToSpawnThreatOn.OrbitalCommandStation.LocationCenter.Y,
                                (int)AIWaveType.Asteroids
                            } );
                            Game.Instance.RequestGameCommand( command );
                        }
                    }
                }
            }
        }
        return Actioned;
    }

    /// <summary>
    /// Returns the first of the owner's stations whose planet is the same object as the train's
    /// planet, or null when the owner has no station there.
    /// </summary>
    private ForegroundObject Helper_GetStationOnPlanet( ForegroundObject Train )
    {
        for ( int j = 0; j < Train.UnitData.Player.AstroTrainStations.Count; j++ )
        {
            ForegroundObject station = Train.UnitData.Player.AstroTrainStations[j];
            if ( station.CurrentPlanet != Train.CurrentPlanet )
                continue;
            return station;
        }
        return null;
    }

    /// <summary>
    /// Acts only on population seconds, and only for a player with at least one station. When the
    /// player's train count is below intensity × 10 (doubled for a train-master AI), one group of
    /// intensity trains (also doubled) is requested at a random station. Example: intensity 5
    /// without train master gives a target of 50. At 42 trains a group of 5 is requested, reaching
    /// 47, and the next population second adds another 5 for 52, because the target is only checked
    /// before a group is spawned.
    /// </summary>
    private void Helper_PerPlayerLogic( bool DoPopulationIncreaseCheck, bool DoRoutingCheck, Player PlayerToCheck, int PlayerToCheckIntensity, bool IncrementGroupNumberBy1 )
    {
        //if this player doesn't have a single train station left... 
        //don't check population
        if ( !( DoPopulationIncreaseCheck && PlayerToCheck.AstroTrainStations.Count > 0 ) )
            return;

        int CurrentPopulationCount = PlayerToCheck.AstroTrains.Count;
        // The multiplier is 2 when the AI type data has train-master logic, and it scales both the
        // target and the group size.
        int TrainMasterMultiplier = PlayerToCheck.AITypeData.GetsTrainMasterLogic ? 2 : 1;
        int PopulationTarget = PlayerToCheckIntensity * 10 * TrainMasterMultiplier;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempLogging_AstroTrainBuffer.Add( "*** Doing Population Increase check for player " ).Add( PlayerToCheck.Number ).Add( System.Environment.NewLine )
                .Add( "currentPopulation = " ).Add( CurrentPopulationCount ).Add( System.Environment.NewLine )
                .Add( "supportedPopulation = intensity * 10 ( * 2 if train master AI ) = " ).Add( PopulationTarget ).Add( System.Environment.NewLine );

        // An intensity of 0 gives a target of 0, so a player without the plot never spawns here,
        // even though this method is called for both players.
        if ( CurrentPopulationCount < PopulationTarget )
        {
            ForegroundObject controllingStation = PlayerToCheck.AstroTrainStations[Game.Instance.GameRandomSim.Next( 0, PlayerToCheck.AstroTrainStations.Count )];
            //find a random controlling one from that set of stns
            int trainsToSpawnAsGroup = PlayerToCheckIntensity * TrainMasterMultiplier;

            // The group number is taken before any train of this group has been filed; the caller
            // passes the +1 offset for player 9.
            int GroupNumber = TrainIDGroups.Count;
            if ( IncrementGroupNumberBy1 )
            {
                GroupNumber++;
            }

            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempLogging_AstroTrainBuffer.Add( "* spawning new group with ID # " ).Add( GroupNumber ).Add( System.Environment.NewLine )
                    .Add( "trainsToSpawnAsGroup = intensity ( * 2 if train master AI ) = " ).Add( trainsToSpawnAsGroup ).Add( System.Environment.NewLine );

            for ( int i = 0; i < trainsToSpawnAsGroup; i++ )
            {
                ForegroundObjectType newType;
                // At intensity 5 or above, Next(0, 100) gives 0 to 99 and <= 30 accepts 31 of
                // those values, so about 31% of trains are cargo trains. The rest come from the
                // intensity's own category.
                if ( PlayerToCheckIntensity >= 5 && Game.Instance.GameRandomSim.Next( 0, 100 ) <= 30 )
                    newType = ForegroundObjectType.AstroTrain_Cargo;
                else
                {
                    BuyCategory category = BuyCategory.AstroTrainsI;
                    // Intensities 1 through 10 each pick their own category; any other value falls
                    // to default, which shares the case 10 branch.
                    switch ( PlayerToCheckIntensity )
                    {
                        case 1:
                            category = BuyCategory.AstroTrainsI;
                            break;
                        case 2:
                            category = BuyCategory.AstroTrainsII;
                            break;
                        case 3:
                            category = BuyCategory.AstroTrainsIII;
                            break;
                        case 4:
                            category = BuyCategory.AstroTrainsIV;
                            break;
                        case 5:
                            category = BuyCategory.AstroTrainsV;
                            break;
                        case 6:
                            category = BuyCategory.AstroTrainsVI;
                            break;
                        case 7:
                            category = BuyCategory.AstroTrainsVII;
                            break;
                        case 8:
                            category = BuyCategory.AstroTrainsVIII;
                            break;
                        case 9:
                            category = BuyCategory.AstroTrainsIX;
                            break;
                        default:
                        case 10:
                            category = BuyCategory.AstroTrainsX;
                            break;
                    }
                    Buy Category = PlayerToCheck.AIBuyCategoriesBase[(int)category];
                    // An empty category gives None, which is logged and then skipped, so a group
                    // can come out smaller than trainsToSpawnAsGroup.
                    if ( Category.SubTypes.Count > 0 )
                        newType = Category.SubTypes[Game.Instance.GameRandomSim.Next( 0, Category.SubTypes.Count )];
                    else
                        newType = ForegroundObjectType.None;
                }

                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    tempLogging_AstroTrainBuffer.Add( newType.ToString() ).Add( System.Environment.NewLine );
                if ( newType == ForegroundObjectType.None )
                    continue;

                //do the spawn itself
                if ( Game.Instance.IsGameHostNonSim )
                {
                    // The random draws above happen whether or not IsGameHostNonSim holds; only
                    // the spawn request, placed at the station with GroupNumber as its last
                    // argument, is limited to the host.
                    GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                    command.Fill( new object[]
                    {
                    -1,
                    (int)newType,
                    controllingStation.UnitData.PlayerNumber,
                    controllingStation.CurrentPlanet.PlanetNumber,
                    controllingStation.LocationCenter.X,
                    controllingStation.LocationCenter.Y,
                    -1,
                    GroupNumber
                    } );
                    Game.Instance.RequestGameCommand( command );
                }
            }
        }
    }

    /// <summary>
    /// Adds at most one alert per AI player that has the plot, based on that player's current
    /// delivery counter.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        Helper_CheckForAlertsToAddForPlayer( AlertList, Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.AstroTrains], 8, this.FirstPlayerCargoTrainDeliveryCounter );
        Helper_CheckForAlertsToAddForPlayer( AlertList, Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.AstroTrains], 9, this.SecondPlayerCargoTrainDeliveryCounter );
    }

    /// <summary>
    /// No alert appears until the counter reaches half the threshold, and the percent shown is of
    /// the full threshold, truncated. Example: intensity 10 gives a threshold of 160 and a half of
    /// 80, and a counter of 120 shows 120 × 100 / 160 = 75. At intensity 14 the half is 0, so an
    /// alert always shows 0 instead of dividing by zero.
    /// </summary>
    private static void Helper_CheckForAlertsToAddForPlayer( List<IncomingWaveInfo> AlertList, int IntensityToCheck, int PlayerNumberToCheck, int CounterToCheck )
    {
        if ( IntensityToCheck <= 0 )
            return;
        int halfThreshold = Helper_GetCargoThresholdForIntensity( IntensityToCheck ) >> 1;
        bool AlertsShouldBeAdded = CounterToCheck >= halfThreshold;
        if ( AlertsShouldBeAdded )
        {
            int percentReady = halfThreshold == 0 ? 0 : ( CounterToCheck * 100 / ( halfThreshold << 1 ) );
            // The message key depends on the player, and the percent is formatted into it; the
            // alert points at this client's current planet.
            AlertList.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( PlayerNumberToCheck == 8 ? "CargoTrainBuildup_FirstAIPlayer" : "CargoTrainBuildup_SecondAIPlayer" ), percentReady ), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
        }
    }

    /// <summary>
    /// Files a train under GroupNumber, first padding with empty groups so that index exists.
    /// Example: with 4 groups and group number 5, groups 4 and 5 are added empty and the train goes
    /// into group 5, leaving group 4 empty. Routing passes over empty groups without issuing
    /// commands.
    /// </summary>
    public void HandleCreationOfTrainForGroup( ForegroundObject NewTrain, int GroupNumber )
    {
        while ( TrainIDGroups.Count <= GroupNumber )
            TrainIDGroups.Add( new List<int>() );

        TrainIDGroups[GroupNumber].Add( NewTrain.FGObjectNumber );
    }


    /// <summary>
    /// Every train of players 8 and 9 that is not already in a group gets a group of its own, so it
    /// is routed alone.
    /// </summary>
    public void DoPostLoadExistingGameDataPatchup()
    {
        Helper_DoPostLoadExistingGameDataPatchupForPlayer( Game.Instance.players[8] );
        Helper_DoPostLoadExistingGameDataPatchupForPlayer( Game.Instance.players[9] );
    }
    private void Helper_DoPostLoadExistingGameDataPatchupForPlayer( Player PlayerToCheck )
    {
        for ( int i = 0; i < PlayerToCheck.AstroTrains.Count; i++ )
        {
            ForegroundObject train = PlayerToCheck.AstroTrains[i];

            // Linear search through every group, so its cost grows with the number of trains times
            // the number of stored IDs.
            List<int> myGroup = HelperFindGroupForTrainID( train.FGObjectNumber );
            //group already exists
            if ( myGroup != null )
                continue;

            //group doesn't already exist; create a new one
            List<int> newGroup = new List<int>();
            newGroup.Add( train.FGObjectNumber );
            TrainIDGroups.Add( newGroup );
        }
    }
    private List<int> HelperFindGroupForTrainID( int TrainID )
    {
        for ( int i = 0; i < TrainIDGroups.Count; i++ )
        {
            List<int> currentGroup = TrainIDGroups[i];
            if ( !currentGroup.Contains( TrainID ) )
                continue;
            //train is in here
            return currentGroup;
        }
        return null;
    }

}
