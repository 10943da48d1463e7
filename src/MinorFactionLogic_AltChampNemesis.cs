using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

/// <summary>
/// Optional faction logic: builds a threat counter toward surprise attacks at the human home
/// station, and separately spends timed progress on extra AI ships. Runs only with the Uprising
/// expansion, after the 30 minute mark, and while the warp grid is up.
/// </summary>
public class MinorFactionLogic_AltChampNemesis
{
    #region Constants        
    /// <summary>
    /// With the counter growing by the effective AI progression level once a minute, this many
    /// points takes a long time to reach. That delay is the gap before the first attack.
    /// </summary>
    private const int StartingRawEventWaveSize = 26000;//the amount of nemesis event size you need before the first event happens
    /// <summary>
    /// Upper bound on the threshold. Each attack raises it by 25%, and this cap stops it from
    /// rising without limit.
    /// </summary>
    private const int MaximumAllowableRawEventWaveSize = 110000;

    /// <summary>
    /// Written first in the save string. The reader skips that field, so a format change has to
    /// bump this value and also branch on it when reading.
    /// </summary>
    private const int CurrentSerializationVersion = 1;
    #endregion

    #region Member Variables        

    private int AccumulatedEventWaveCounter = 0;//the amount of nemesis event size that has accumulated
    /// <summary>
    /// The wave fires when AccumulatedEventWaveCounter reaches this value. CheckForExoAlert also
    /// divides by it, so it must stay above zero.
    /// </summary>
    private int NextRawEventWaveSize = StartingRawEventWaveSize;//the amount of nemesis event size you need before the NEXT event happens, when compared against AccumulatedEventWaveCounter
    /// <summary>
    /// Fixed-point total. Each 5000 of it buys one offensive spawn per AI player, and whatever is
    /// left over carries forward.
    /// </summary>
    private FInt SavedProgressForOffensiveNemesisSpawns = Mat.Zero;//used to track the amount of progress toward an offensive nemesis, as a sum over time
    #endregion

    #region Constructors & Destructors        
    /// <summary>
    /// Use Instance if you need a reference to the logic
    /// </summary>
    private MinorFactionLogic_AltChampNemesis() { }
    #endregion

    #region Public Methods        
    /// <summary>
    /// When we clear the game, clear the instance data
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = StartingRawEventWaveSize;
        SavedProgressForOffensiveNemesisSpawns = Mat.Zero;

        // The buffer is static and shared by every logging step. Clearing it here stops a
        // half-built log from a previous game ending up in this one.
        loggingBuffer.Clear();
    }

    /// <summary>
    /// Can be called either at the start or end of a save file.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append( CurrentSerializationVersion);
        Builder.Append(',').Append(AccumulatedEventWaveCounter);
        Builder.Append(',').Append(NextRawEventWaveSize);
        // The FInt is saved as its raw long value, so it reloads exactly. Field order has to match
        // ReadStateFromString.
        Builder.Append(',').Append(SavedProgressForOffensiveNemesisSpawns.RawValue);
    }

    /// <summary>
    /// Can be called either at the start or end of a save file.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        // parts[0] holds the version and is not read. A string with fewer than four fields throws
        // here.
        string[] parts = SerializedString.Split(',');
        AccumulatedEventWaveCounter = Convert.ToInt32(parts[1]);
        NextRawEventWaveSize = Convert.ToInt32(parts[2]);
        SavedProgressForOffensiveNemesisSpawns = FInt.Create(Convert.ToInt64(parts[3]), false);

        //caps just in case
        if ( NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
            NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;

        // Keeps a loaded save from firing an attack on the very first tick. For example, with a
        // threshold of 26000 a loaded 30000 becomes 25999.
        if (AccumulatedEventWaveCounter >= NextRawEventWaveSize)
            AccumulatedEventWaveCounter = NextRawEventWaveSize - 1;
    }

    /// <summary>
    /// This is a once-per-second Logic call happening on the main thread that you can respond to
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            return; //no nemesis ships if we don't support 'em
        int intensity = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionNemesis]; //use this type
        if (intensity <= 0 )
            return; //not enabled, bail
        // 60 * 30 = 1800 game seconds.
        if (Game.Instance.GameSecond < 60 * 30) //no nemesis ships before the 30 min mark
            return;
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown()) //since that event basically clears the map, no need to also have other stuff running
            return;

        // The offensive spawn check runs before the exo check. Both log into the same static
        // buffer, and each one clears it before starting.
        CheckForOffensiveNemesisSpawn( intensity);

        CheckForNemesisExo( intensity, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize );
    }
    #endregion
    #region Private and Internal Data        

    /// <summary>
    /// The static instance you can use to reference this class.
    /// </summary>
    public static MinorFactionLogic_AltChampNemesis Instance = new MinorFactionLogic_AltChampNemesis();
    private static readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

    /// <summary>
    /// Static with ref parameters, so the caller passes in the fields it owns and this method
    /// updates them directly.
    /// </summary>
    public static void CheckForNemesisExo( int intensity, ref int AccumulatedEventWaveCounter, ref int NextRawEventWaveSize )
    {
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            loggingBuffer.Clear();
            loggingBuffer.Add("= CheckForNemesisExo; Game Time: ")
                .Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
            loggingBuffer.Add(Environment.NewLine).Add("intensity: ").Add(intensity);
            loggingBuffer.Add(Environment.NewLine).Add("AccumulatedEventWaveCounter : ").Add(AccumulatedEventWaveCounter);
            loggingBuffer.Add(Environment.NewLine).Add("NextRawEventWaveSize : ").Add(NextRawEventWaveSize);
        }

        // Runs once per game minute, at second 22 of each minute. The log text says "% 22 == 0",
        // but the code tests for a remainder of 22.
        if (Game.Instance.GameSecond % 60 == 22)
        {
            Player aiPlayer = Game.Instance.players[(int)PlayerNumbers.AI_ControlledExpeditionaryForces];
            int effectivePL = aiPlayer.AIProgressionLevelEffective;
            // Raises the effective progression level to at least the difficulty floor, so the
            // counter keeps growing even when the AI is low.
            int minAllowedFloor
                = MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo( aiPlayer.AIDifficulty );
            if (effectivePL < minAllowedFloor)
                effectivePL = minAllowedFloor;

            // Multiplying by 1.0 only turns the value into an FInt and back again. The increment
            // is the floored progression level.
            int eventAttackCounterIncrement = ( effectivePL * FInt.FromParts(1, 0) ).IntValue;

            AccumulatedEventWaveCounter += eventAttackCounterIncrement; //the AI Player's AI Progression Level, basically

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("since GameSecond % 22 == 0, AccumulatedEventWaveCounter += eventAttackCounterIncrement ")
                    .Add(eventAttackCounterIncrement);
            }
        }

        // When the sync condition is true, the attack can start before the threshold is reached,
        // so that it lines up with the other timed event.
        bool isSynchronizingWithCPA
            = MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(true, AccumulatedEventWaveCounter, NextRawEventWaveSize);
        if (AccumulatedEventWaveCounter >= NextRawEventWaveSize || isSynchronizingWithCPA)
        {
            ForegroundObject commandShip = EventAttackLogic.Instance.GetHumanHomeCommandStation();
            // If there is no human home station, nothing is spent or changed. The check simply
            // happens again next second.
            if (commandShip == null)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    loggingBuffer.Clear();
                }
                return;
            }

            // Taking the max means an early, synced attack still spends the full threshold. For
            // example, with counter 20000 and threshold 26000, the budget is 26000 and the counter
            // drops to -6000.
            FInt adjustedExoBudget = ( FInt )System.Math.Max( NextRawEventWaveSize, AccumulatedEventWaveCounter );
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("adjustedExoBudget = Max( NextRawEventWaveSize, AccumulatedEventWaveCounter ) = ").Add(adjustedExoBudget.ReadableString);
            }
            AccumulatedEventWaveCounter -= adjustedExoBudget.IntValue;

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "AccumulatedEventWaveCounter -= adjustedExoBudget = " ).Add( AccumulatedEventWaveCounter );
            }
            // The same multiplier drives the offensive spawn rate, so champion count, difficulty,
            // intensity and early-game scaling all affect wave size.
            adjustedExoBudget *= GetTotalResponseMultiplier( intensity );
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "adjustedExoBudget *= this.GetTotalResponseMultiplier( intensity ) = " ).Add( adjustedExoBudget.ReadableString );
            }
            FInt strengthPerChampion = DatabaseContent.UnitTypes[(int)ForegroundObjectType.AIHeroFrigateFreeAgentShadow].GetCostForAIWave();
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("strengthPerChampion = (human shadow frigate).GetCostForAIWave() = ").Add(strengthPerChampion.ReadableString);
            }

            ForegroundUnitType exoReferenceUnit = DatabaseContent.UnitTypes[(int)ForegroundObjectType.Dreadnaught1];
            FInt strengthPerReferenceUnit = exoReferenceUnit.GetCostForAIWave();
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("strengthPerReferenceUnit = (mkI hunter killer).GetCostForAIWave() = ").Add(strengthPerReferenceUnit.ReadableString);
            }
            FInt exoCostPerRefernceUnit = (FInt) 
				EventAttackLogic.GetReferenceCostForTier(exoReferenceUnit.Immutable.EventAttackTier, exoReferenceUnit.Immutable.EventAttackSubTier);
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("exoCostPerRefernceUnit = (mkI hunter killer).GetReferenceCostForTier() = ").Add(exoCostPerRefernceUnit.ReadableString);
            }
            // Turns the champion's wave cost into the tier cost of the reference unit. For
            // example, a strength ratio of 3 with a reference tier cost of 100 gives 300 per
            // champion.
            FInt theoreticalExoCostPerChampion = exoCostPerRefernceUnit * 
                ( strengthPerChampion / strengthPerReferenceUnit );
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("theoreticalExoCostPerChampion = exoCostPerRefernceUnit * ( strengthPerChampion / strengthPerReferenceUnit ) = ").Add(theoreticalExoCostPerChampion.ReadableString);
            }
            // The budget is halved because it spawns once for each of the two AI players. The
            // division by strengthPerReferenceUnit earlier fails if that cost is zero.
            int championsPerExo = ( adjustedExoBudget / theoreticalExoCostPerChampion / 2 ).IntValue;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Add(Environment.NewLine).Add("championsPerExo = ( ( adjustedExoBudget / theoreticalExoCostPerChampion ) / 2 ).IntValue = ").Add(championsPerExo);
            }
            // Covers the expeditionary AI player and the player numbered right after it.
            for ( int playerNumber = (int)PlayerNumbers.AI_ControlledExpeditionaryForces; playerNumber <= (int)PlayerNumbers.AI_ControlledExpeditionaryForces + 1; playerNumber++) // spawn it once per AI player
            {
                Player player = Game.Instance.players[playerNumber];
                Planet playerPlanet = player.AIPlayerOnly_GetHomeworld();
                if ( playerPlanet == null )
                    continue; //not valid for exo
                ZenmevelSparseLookup<ForegroundObjectType, int> objectSpawns = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
                for ( int i = 0; i < championsPerExo; i++ )
                {
                    ForegroundObjectType exoType = GetRandomNemesisType();
                    // Each champion gets its own roll from the sim random, so the mix of ship
                    // types changes from wave to wave.
                    objectSpawns[ exoType ]++;
                }
                EventAttackLogic.Instance.TriggerPreComposedExo( playerPlanet, commandShip, objectSpawns );
            }
            // Multiplies the threshold by 1.25, truncated. For example, 26000 becomes 32500, then
            // 40625, and so on up to the cap.
            NextRawEventWaveSize = ( NextRawEventWaveSize * FInt.FromParts( 1, 250 ) ).IntValue;
            if ( NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
                NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                Configuration.WriteToInfoFile( "LogicLog_MinorFaction_AltNemesis.txt", loggingBuffer.ToString() );
                loggingBuffer.Clear();
            }
        }
        else
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                loggingBuffer.Clear();
            }
        }
    }

    private void CheckForOffensiveNemesisSpawn( int intensity )
    {
        // Offensive spawns happen only at intensity 5 or higher.
        if (intensity < 5)
            return;

        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Clear();
            loggingBuffer.Add( "= CheckForOffensiveNemesisSpawn; Game Time: " )
                .Add( Configuration.ToTimespanString( Game.Instance.GameSecond ) );
            loggingBuffer.Add( Environment.NewLine ).Add( "intensity: " ).Add( intensity );
        }
        // Progress per second equals the total multiplier. For example, a multiplier of 1.0
        // reaches 5000 in 5000 seconds.
        FInt progressToAddPerSecond = GetTotalResponseMultiplier( intensity );

        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "ProgressToAddPerSecond = GetTotalResponseMultiplier( intensity ) = " ).Add( progressToAddPerSecond.ReadableString );
        }
        SavedProgressForOffensiveNemesisSpawns += progressToAddPerSecond;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "SavedProgressForOffensiveNemesisSpawns += ProgressToAddPerSecond = " ).Add( SavedProgressForOffensiveNemesisSpawns.ReadableString );
        }

        int howMuchToSpendOnASpawn = 5000;
        int howManySpawnsTriggeredThisCheckForLoggingOnly = 0;
        // A loop rather than an if, so a large amount of saved progress pays for several spawns in
        // one tick and the remainder is kept.
        while ( SavedProgressForOffensiveNemesisSpawns >= howMuchToSpendOnASpawn )
        {
            howManySpawnsTriggeredThisCheckForLoggingOnly++;
            SavedProgressForOffensiveNemesisSpawns -= howMuchToSpendOnASpawn;

            for ( int playerNumber = (int)PlayerNumbers.AI_ControlledExpeditionaryForces; playerNumber <= (int)PlayerNumbers.AI_ControlledExpeditionaryForces + 1; playerNumber++ ) // spawn it once per AI player
            {
                Player player = Game.Instance.players[playerNumber];
                Helper_CheckPlayerForOffensiveNemesisSpawn( player );
            }
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            if ( howManySpawnsTriggeredThisCheckForLoggingOnly > 0 )
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "takes " ).Add( howMuchToSpendOnASpawn )
                    .Add( " to do one spawn, so triggered " ).Add( howManySpawnsTriggeredThisCheckForLoggingOnly ).Add( " times this check." );
                loggingBuffer.Add( Environment.NewLine ).Add( "SavedProgressForOffensiveNemesisSpawns is now " ).Add( SavedProgressForOffensiveNemesisSpawns.ReadableString );

                Configuration.WriteToInfoFile( "LogicLog_MinorFaction_AltNemesis.txt", loggingBuffer.ToString() );
            }
            loggingBuffer.Clear();
        }
    }

    private static FInt GetTotalResponseMultiplier( int intensity )
    {
        FInt multiplier = Mat.One;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "multiplier = " ).Add( multiplier.ReadableString );
        }
        int championCount = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
        if ( championCount > 1 )
        {
            // Each champion beyond the first adds 14.2%. For example, 3 champions gives 1 + 2 ×
            // 0.142 = 1.284.
            multiplier *= Mat.One + ( championCount - 1 ) * FInt.FromParts( 0, 142 ); //boost every champion over 1 up a bit
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "multiplier *= Mat.One + ( ( championCount - 1 ) * FInt.FromParts( 0, 142 ) ) = " ).Add( multiplier.ReadableString );
            }
        }
        multiplier *= Game.Instance.Options.TotalSpecialDifficultyModifier;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "multiplier *= Game.Instance.Options.TotalSpecialDifficultyModifier = " ).Add( multiplier.ReadableString );
        }
        multiplier *= GetStrengthMultiplierForPlotIntensity( intensity );
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "multiplier *= this.GetStrengthMultiplierForPlotIntensity( intensity ) = " ).Add( multiplier.ReadableString );
        }
        // Ramps in linearly until two hours, which is 7200 seconds. For example, at 3600 seconds
        // the multiplier is halved.
        if ( Game.Instance.GameSecond < 60 * 60 * 2 )
        {
            multiplier *= ( FInt )Game.Instance.GameSecond / ( FInt )( 60 * 60 * 2 ); //we wany this as a slow acceleration over the two hour mark, no point in doing them too early
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "since before the two-hour mark, multiplier *= ( (FInt)Game.Instance.GameSecond / (FInt)( 60 * 60 * 2 ) ) = " ).Add( multiplier.ReadableString );
            }
        }
        return multiplier;
    }

    private void Helper_CheckPlayerForOffensiveNemesisSpawn( Player aiPlayer )
    {
        Planet playerPlanet = aiPlayer.AIPlayerOnly_GetHomeworld();
        if ( playerPlanet == null )
            return; //not valid for champ

        ForegroundObjectType exoType = GetRandomNemesisType();
        if ( exoType == ForegroundObjectType.None )
            return;//no defined exo to spawn
        // Only the host sends the purchase command. The type is still rolled on every machine, so
        // the sim random stays in step across clients.
        if ( Game.Instance.IsGameHostNonSim ) //only do this on the host, or you get desyncs
        {
            GameCommand gameCommand = GameCommand.Create( GameCommandType.AIBuyShip, false );
            // Offsets come from the non-sim random, because using the sim random on the host alone
            // would put it out of step with the clients.
            gameCommand.Fill( -1, //if this is -1 it's based on who the host is, so it doesn't desync
                (int)exoType, //the unit type to purchase
                aiPlayer.Number, //the player to purchase this unit for
                playerPlanet.PlanetNumber, //the planet id to spawn it at
                Configuration.NonSimRandom.Next( 4000, 10000 ),//station spawn offset; in logic, they cannot use the game's random
                Configuration.NonSimRandom.Next( 4000, 10000 ),//station spawn offset; in logic, they cannot use the game's random
                -570 );//station spawn height is always the base height
            Game.Instance.RequestGameCommand( gameCommand );
        }
    }

    private static ForegroundObjectType GetRandomNemesisType()
    {
        // Rolls 1 to 4 with even odds. The default case makes sure a type is always returned.
        switch ( Game.Instance.GameRandomSim.NextWithInclusiveUpperBound( 1, 4 ) )
        {
            case 1: return ForegroundObjectType.AIFreeAgentBasicCommandShip;
            case 2: return ForegroundObjectType.AIHeroZenithFrigate;
            case 3: return ForegroundObjectType.AIHeroNeinzulFrigate;
            case 4: default:
                return ForegroundObjectType.AIHeroSpireFrigate;
        }
    }

    /// <summary>
    /// Intensities 1 to 10 map to 0.2 through 2.6. Anything else maps to 1.0.
    /// </summary>
    private static FInt GetStrengthMultiplierForPlotIntensity( int Intensity )
    {
        switch ( Intensity )
        {
            case 1: return FInt.FromParts( 0, 200 );

            case 2: return FInt.FromParts( 0, 400 );
            case 3: return FInt.FromParts( 0, 600 );
            case 4: return FInt.FromParts( 0, 800 );


            case 5: return FInt.FromParts( 1, 100 );
            case 6: return FInt.FromParts( 1, 400 );
            case 7: return FInt.FromParts( 1, 700 );


            case 8: return FInt.FromParts( 2, 0 );
            case 9: return FInt.FromParts( 2, 300 );
            case 10: return FInt.FromParts( 2, 600 );
            default: return Mat.One;
        }
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        CheckForExoAlert( AlertList, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize );
    }

    public static void CheckForExoAlert( List<IncomingWaveInfo> AlertList, ref int AccumulatedEventWaveCounter, ref int NextRawEventWaveSize )
    {
        //first check to see if the next wave is alerting for CPA synchronization
        if (MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(false, AccumulatedEventWaveCounter, NextRawEventWaveSize))
        {
            // Clamped to zero when shown, so a target that has already passed reads as 0 minutes
            // rather than a negative time.
            int secondsLeft = MinorFactionLogic_BrokenGolems.Instance.SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;

            AlertList.Add( new IncomingWaveInfo(
                Language.Current.GetValue("IncomingEventAttackSyncCPA")
                + " " + Configuration.ToMinutesString( secondsLeft > 0 ? secondsLeft : 0 )
                + Language.Current.GetValue("IncomingEventAttack_Nemesis"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
        }
        else
        {
            // The alert appears once half of the threshold has built up. It shows the percentage,
            // which can go over 100 after a load or a sync.
            int halfCounter = ( NextRawEventWaveSize >> 1 ); //bitshift >> 1 halves the value
            bool alertActive = AccumulatedEventWaveCounter >= halfCounter;

            if (alertActive)
            {
                // Multiplying by 100 first keeps the integer division precise. The counter stays
                // well within int range at these sizes.
                int percent = ( AccumulatedEventWaveCounter * 100 ) / NextRawEventWaveSize;
                AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttack") + " (" + percent + "%)"
                    + Language.Current.GetValue("IncomingEventAttack_Nemesis"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
            }
        }
    }
    #endregion
}
