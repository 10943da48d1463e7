/*
 * Keeps the single list of off-road scenarios for the running game, saves and restores it, ticks
 * each scenario every game second and answers counting queries about which scenarios exist,
 * started or concluded. It also hands out rewards: hull unlocks by mark, module lines and fortress
 * techs picked from race-filtered pools, experience for champions and knowledge for the other
 * human players. When the option value at index 25 of AIMinorFactions is above zero, knowledge
 * grants also become champion experience, and crossing set experience levels unlocks hulls, module
 * lines, fortresses or an allied starbase. Every random pick here comes from a MersenneTwister
 * seeded from the map seed plus a level or planet number, so each machine makes the same picks.
 */
using System;
using System.Collections.Generic;

public class OffroadScenarioLogic
{
    /// <summary>
    /// Completed-scenario counts for destroyers, cruisers and battleships.
    /// GetHighestChampionMarkThatShouldBeRewarded uses the same numbers (1, 4, 8) as literals
    /// rather than reading these constants.
    /// </summary>
    public const int DO_NOT_GRANT_DESTROYER_UNTIL_COMPLETED_SCENARIO_COUNT = 1;
    public const int DO_NOT_GRANT_CRUISER_UNTIL_COMPLETED_SCENARIO_COUNT = 4;
    public const int DO_NOT_GRANT_BATTLESHIP_UNTIL_COMPLETED_SCENARIO_COUNT = 8;

    /// <summary>
    /// The one shared instance. Many methods below go through Instance even from instance code, so
    /// they all act on this same list and state.
    /// </summary>
    public static readonly OffroadScenarioLogic Instance = new OffroadScenarioLogic();
    /// <summary>
    /// When true, reward and hull-state code treats every race as unlocked and raises the reward
    /// amounts. GiveSuccessRewards sets it during a scenario balance test, and because it is static
    /// it stays on for every later call in the process.
    /// </summary>
    public static bool DEBUG_GIVE_EVERYTHING = false;

    /// <summary>
    /// Every scenario created for this game, in creation order. Queries that return the first match
    /// depend on this order.
    /// </summary>
    private readonly List<OffroadScenario> ScenariosInCurrentGame = new List<OffroadScenario>();
    /// <summary>
    /// Only saved, loaded and reset in this class; other code reads it.
    /// </summary>
    public bool AllowDuplicateScenarios = false;
    /// <summary>
    /// Saved from format version 11 on and reset to zero with the rest of the game state.
    /// </summary>
    public int TotalAlternateChampionUnlockMagnitude = 0;
    public int SpentAlternateChampionUnlockMagnitude = 0;
    /// <summary>
    /// Read and appended to only by
    /// AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld, and emptied by
    /// PerformClearEntireGameLogic.
    /// </summary>
    private List<ForegroundObjectType> OtherSplinterFactionsGrantedThisSession = new List<ForegroundObjectType>(); //this doesn't need to be serialized; it just prevents granting the same splinter faction twice in one session.

    /// <summary>
    /// Written first in every save. DeserializeScenarioDataFrom compares the stored value with 10
    /// and with this constant to decide which trailing fields exist, so adding a field means
    /// raising this and gating the read on the new number.
    /// </summary>
    private const int SCENARIO_DATA_VERSION = 11;

    /// <summary>
    /// Private so that Instance is the only object ever created.
    /// </summary>
    private OffroadScenarioLogic() // singleton
    {
    }

    #region save and load
    /// <summary>
    /// Write order is version, scenario count, each scenario, the duplicates flag, then the two
    /// magnitudes. DeserializeScenarioDataFrom reads the same values in the same order, so the two
    /// methods must change together.
    /// </summary>
    public void SerializeScenarioDataTo( ZenmevelSerializationBuffer Buffer )
	{
        Buffer.Add( SCENARIO_DATA_VERSION );

        Buffer.AddDelimiterAnd( ScenariosInCurrentGame.Count );
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            Buffer.AddDelimiter();
            ScenariosInCurrentGame[i].SerializeTo( Buffer );
        }

        Buffer.AddDelimiterAnd( AllowDuplicateScenarios );
        Buffer.AddDelimiterAnd( TotalAlternateChampionUnlockMagnitude );
    	Buffer.AddDelimiterAnd( SpentAlternateChampionUnlockMagnitude );
    }
    /// <summary>
    /// Reads what SerializeScenarioDataTo wrote. Scenarios are appended to the current list, so the
    /// list should be empty first, as PerformClearEntireGameLogic leaves it. The stored version
    /// also goes to each scenario so it can parse its own older layout.
    /// </summary>
    public void DeserializeScenarioDataFrom( ZenmevelDeserializationBuffer InputBuffer )
    {
        int version = InputBuffer.ReadInt32();

        int count = InputBuffer.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            ScenariosInCurrentGame.Add( OffroadScenario.DeserializeFrom( InputBuffer, version ) );
        }

        // Saves older than version 10 lack the duplicates flag, and those older than 11 lack the
        // magnitudes; such loads keep whatever values the fields already hold.
        if ( version >= 10 )
        {
            AllowDuplicateScenarios = InputBuffer.ReadBool();
        }
        if(version >= SCENARIO_DATA_VERSION )
        {
            TotalAlternateChampionUnlockMagnitude = InputBuffer.ReadInt32();
            SpentAlternateChampionUnlockMagnitude = InputBuffer.ReadInt32();
        }
    }
    #endregion

    /// <summary>
    /// Called once per game second. It makes sure the starting-shadow-ship journal entry exists
    /// whenever a champion is present, then lets each scenario run its own per-second logic.
    /// </summary>
    public void PerformPerGameSecondLogic()
    {
        if(Instance.GetDoesGameHaveAnyChampionPlayers())
        {
            // A positive option value selects the alternate journal entry; zero or less uses the
            // normal one. The existence check keeps the entry from being created again on later
            // seconds.
            if ( Game.Instance.Options.AIMinorFactions[25] > 0 )
            {
                if( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.Flavor_StartingWithAShadowShip_Alternate ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.Flavor_StartingWithAShadowShip_Alternate, -1 );
            }
            else
            {
                if( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.Flavor_StartingWithAShadowShip ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.Flavor_StartingWithAShadowShip, -1 );
            }
        }
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            ScenariosInCurrentGame[i].PerformPerGameSecondLogic();
        }
    }

    /// <summary>
    /// Puts every field back to its starting value for a new or reloaded game. It must run before
    /// DeserializeScenarioDataFrom, because loading only appends scenarios.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        ScenariosInCurrentGame.Clear();
        AllowDuplicateScenarios = false;
        TotalAlternateChampionUnlockMagnitude = 0;
        SpentAlternateChampionUnlockMagnitude = 0;
        OtherSplinterFactionsGrantedThisSession.Clear();
    }

    #region generate new scenarios as needed
    /// <summary>
    /// Each scenario adds its own entries to the same caller-owned list, in list order.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            ScenariosInCurrentGame[i].CheckForAlertsToAdd( AlertList );
        }
    }
    /// <summary>
    /// FillWorkingList rebuilds a shared static list for pre-game or in-game use, and one entry is
    /// taken from it with the caller's generator. Returns null when nothing is eligible, so callers
    /// must handle null.
    /// </summary>
    public OffroadScenarioTypeData PickRandomScenarioTypeData( MersenneTwister Random, bool IsForPreGame )
    {
        OffroadScenarioTypeData.FillWorkingList( IsForPreGame );
        if ( OffroadScenarioTypeData.WorkingList.Count < 1 )
            return null;

        return OffroadScenarioTypeData.WorkingList[Random.Next( 0, OffroadScenarioTypeData.WorkingList.Count )];
    }
    #endregion

    #region map generation
    /// <summary>
    /// Appends a new scenario of the given type without checking for an existing one of that type.
    /// Callers that want no duplicates must ask GetDoesGameAlreadyHaveScenarioOfType first.
    /// </summary>
    public OffroadScenario MapGenOnly_CreateNewScenario( OffroadScenarioType Type )
    {
        OffroadScenario scenario = OffroadScenario.Create( Type );
        ScenariosInCurrentGame.Add( scenario );
        return scenario;
    }
    #endregion map generation

    #region queries
    /// <summary>
    /// Returns the first scenario in list order whose involved planet IDs include this planet's
    /// number. A null planet, or a planet no scenario uses, gives null.
    /// </summary>
    public OffroadScenario GetScenarioContainingPlanet( Planet Planet )
    {
        if ( Planet == null )
            return null;

        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.InvolvedPlanetIDs.Contains( Planet.PlanetNumber ) )
                continue;

            return scenario;
        }

        return null;
    }
    /// <summary>
    /// True as soon as any scenario, finished or not, has this type.
    /// </summary>
    public bool GetDoesGameAlreadyHaveScenarioOfType( OffroadScenarioType Type )
    {
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;

            return true;
        }

        return false;
    }
    /// <summary>
    /// A champion player needs the Ancient Shadows expansion enabled and a non-AI player whose role
    /// is FreeAgent or NormalAndFreeAgent. With the expansion off this is always false, whatever
    /// the roles are.
    /// </summary>
    public bool GetDoesGameHaveAnyChampionPlayers()
    {
        if(!Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            return false;

        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;
            if ( p.HumanPlayerRole != HumanPlayerRole.FreeAgent
              && p.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent )
                continue;
            return true;
        }
        return false;
    }
    #region status level queries
    /// <summary>
    /// Counts only successes. Failed and unfinished scenarios add nothing.
    /// </summary>
    public int GetNumberOfScenariosCompletedSuccessfully()
    {
        int numScenariosCompleted = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.GetHasBeenCompletedSuccessfully() )
                continue;

            numScenariosCompleted++;
        }
        return numScenariosCompleted;
    }
    /// <summary>
    /// Passing -1 turns off the time cut-off, so every success of this type counts.
    /// </summary>
    public int GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType Type )
    {
        return GetNumberOfScenariosOfTypeCompletedSuccessfully( Type, -1 );
    }
    /// <summary>
    /// A non-negative cut-off excludes scenarios that concluded after that game second; one
    /// concluding exactly at the cut-off still counts. For example, with a cut-off of 600,
    /// successes concluded at 600 and 900 give a count of 1.
    /// </summary>
    public int GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType Type, int OnlyCountIfConcludedBeforeGameSecond )
    {
        int numScenariosCompleted = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;
            if ( !scenario.GetHasBeenCompletedSuccessfully() )
                continue;
            if ( OnlyCountIfConcludedBeforeGameSecond >= 0
              && scenario.GameSecondConcluded > OnlyCountIfConcludedBeforeGameSecond )
            {
                continue;
            }

            numScenariosCompleted++;
        }
        return numScenariosCompleted;
    }
    /// <summary>
    /// Same walk as the success count but for failures, with no time cut-off.
    /// </summary>
    public int GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType Type )
    {
        int numScenariosCompleted = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;
            if ( !scenario.GetHasBeenCompletedUnsuccessfully() )
                continue;

            numScenariosCompleted++;
        }
        return numScenariosCompleted;
    }
    /// <summary>
    /// Counts every scenario that has concluded either way. This is the number that drives
    /// GetHighestChampionMarkThatShouldBeRewarded.
    /// </summary>
    public int GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully()
    {
        int numScenariosCompleted = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.GetHasBeenCompletedSuccessfully()
              && !scenario.GetHasBeenCompletedUnsuccessfully() )
            {
                continue;
            }

            numScenariosCompleted++;
        }
        return numScenariosCompleted;
    }
    #endregion status level queries

    /// <summary>
    /// Returns the conclusion second of the first concluded scenario of this type in list order, or
    /// -1 if none has concluded. With duplicates allowed, that is the earliest-created one, not
    /// necessarily the earliest to finish.
    /// </summary>
    public int GetGameSecondOfConclusionOfScenarioType( OffroadScenarioType Type )
    {
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;
            if ( !scenario.GetHasBeenCompletedUnsuccessfully()
              && !scenario.GetHasBeenCompletedSuccessfully() )
            {
                continue;
            }

            return scenario.GameSecondConcluded;
        }
        return -1;
    }
    /// <summary>
    /// A negative GameSecondStarted marks a scenario that has not started and is skipped. Returns
    /// -1 if no scenario of this type has started.
    /// </summary>
    public int GetGameSecondOfStartingOfScenarioType( OffroadScenarioType Type )
    {
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;
            if ( scenario.GameSecondStarted < 0 )
                continue;

            return scenario.GameSecondStarted;
        }
        return -1;
    }

    /// <summary>
    /// Placeholder entries still typed ScenarioNotYetSelected are not counted, so this can be lower
    /// than the list size.
    /// </summary>
    public int GetNumberOfScenariosGenerated()
    {
        int numGenerated = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type == OffroadScenarioType.ScenarioNotYetSelected )
                continue;

            numGenerated++;
        }
        return numGenerated;
    }

    /// <summary>
    /// Counts scenarios of this type whatever their status. Passing ScenarioNotYetSelected counts
    /// the placeholders.
    /// </summary>
    public int GetNumberOfScenariosGeneratedOfType( OffroadScenarioType Type )
    {
        int numGenerated = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( scenario.TypeData.Type != Type )
                continue;

            numGenerated++;
        }
        return numGenerated;
    }

    /// <summary>
    /// True if any scenario of this type has concluded, whether it succeeded or failed.
    /// </summary>
    public bool GetHasThisTypeOfScenarioBeenCompleted( OffroadScenarioType Type )
    {
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.GetHasBeenCompletedSuccessfully()
              && !scenario.GetHasBeenCompletedUnsuccessfully() )
            {
                continue;
            }

            if ( scenario.TypeData.Type != Type )
                continue;

            return true;
        }
        return false;
    }

    #endregion queries

    #region common logic used in multiple places
    /// <summary>
    /// Builds a pool of champion module and projected-shadow unlocks from the race flags, where an
    /// entry can belong to several races, then picks one the players lack. For example, with only
    /// the human flag set the pool holds ten entries: the three bay modules, heavy beam, flak,
    /// paralyzer, nanosubverter, doom accelerator, rail cannon and the attack booster. All flags
    /// false gives an empty pool and TechType.None.
    /// </summary>
    public TechType GetNewModuleLineToOpenAsSuccessReward( MersenneTwister Random,
          bool IncludeHumanStuff, bool IncludeZenithStuff,
          bool IncludeNeinzulStuff, bool IncludeSpireStuff )
    {
        List<TechType> PossibleTechTypes = new List<TechType>();
        if ( IncludeHumanStuff || IncludeNeinzulStuff || IncludeZenithStuff )
        {
            PossibleTechTypes.Add( TechType.UnlockHeroBomberBayModule );
            PossibleTechTypes.Add( TechType.UnlockHeroSlicerBayModule );
            PossibleTechTypes.Add( TechType.UnlockHeroInterceptorBayModule );
        }
        if ( IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroHeavyBeamModule );
        if ( IncludeHumanStuff || IncludeZenithStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroFlakModule );
        if ( IncludeZenithStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroHeatBeamModule );
        if ( IncludeZenithStuff || IncludeNeinzulStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroAcidJetModule );
        if ( IncludeZenithStuff || IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroPolarizerModule );
        if ( IncludeZenithStuff || IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroImpulseReactionModule );
        if ( IncludeZenithStuff || IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroParalyzerModule );
        if ( IncludeNeinzulStuff || IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroNanosubverterModule );
        if ( IncludeNeinzulStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroInsanityInducerModule );
        if ( IncludeNeinzulStuff || IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroDoomAcceleratorModule );
        if ( IncludeNeinzulStuff || IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroTranslocatorModule );
        if ( IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroPhotonLanceModule );
        if ( IncludeSpireStuff || IncludeZenithStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroRailClusterModule );
        if ( IncludeSpireStuff || IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroRailCannonModule );
        if ( IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockHeroPlasmaSiegeCannonModule );
        if ( IncludeHumanStuff )
            PossibleTechTypes.Add( TechType.UnlockProjectedShadowAttackBooster );
        if ( IncludeZenithStuff || IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockProjectedShadowTachyonPulseEmitter );
        if ( IncludeNeinzulStuff )
            PossibleTechTypes.Add( TechType.UnlockProjectedShadowDecoy );

        return Helper_GetRandomEligibleTechFrom( Random, PossibleTechTypes );
    }

    /// <summary>
    /// Only the three modular fortresses can appear. The human flag adds nothing here, so a
    /// human-only call always yields TechType.None.
    /// </summary>
    public TechType GetNewNonChampionTechToOpenAsSuccessReward( MersenneTwister Random,
          bool IncludeHumanStuff, bool IncludeZenithStuff,
          bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        List<TechType> PossibleTechTypes = new List<TechType>();
        if ( IncludeZenithStuff )
            PossibleTechTypes.Add( TechType.UnlockModularZenithFortress );
        if ( IncludeNeinzulStuff )
            PossibleTechTypes.Add( TechType.UnlockModularNeinzulFortress );
        if ( IncludeSpireStuff )
            PossibleTechTypes.Add( TechType.UnlockModularSpireFortress );

        return Helper_GetRandomEligibleTechFrom( Random, PossibleTechTypes );
    }

    /// <summary>
    /// The pool is put through Configuration.Randomize three times with the caller's generator and
    /// then scanned in order. The first tech that no human player holds, and whose prerequisite (if
    /// any) some human player already holds, is returned. TechType.None means every entry is owned
    /// or blocked. Since granted techs become owned, repeated calls in a reward loop give different
    /// techs until the pool runs out.
    /// </summary>
    private TechType Helper_GetRandomEligibleTechFrom( MersenneTwister Random, List<TechType> PossibleTechTypes )
    {
        Configuration.Randomize( PossibleTechTypes, Random );
        Configuration.Randomize( PossibleTechTypes, Random );
        Configuration.Randomize( PossibleTechTypes, Random );
        for ( int i = 0; i < PossibleTechTypes.Count; i++ )
        {
            TechType tt = PossibleTechTypes[i];
            if ( GetDoPlayersHaveTechAlready( tt ) )
                continue;
            Tech tech = DatabaseContent.TechPrototypes[(int)tt];
            if ( tech.Prerequisite != TechType.None
              && !GetDoPlayersHaveTechAlready( tech.Prerequisite ) )
            {
                continue;
            }
            return tt;
        }
        return TechType.None;
    }

    /// <summary>
    /// True when at least one non-AI player has the tech. Ownership is therefore judged across all
    /// human players together, not for each one.
    /// </summary>
    public bool GetDoPlayersHaveTechAlready( TechType TechType )
    {
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;
            if ( p.UnlockedTechTypes.Contains( TechType ) )
                return true;
        }

        return false;
    }

    /// <summary>
    /// The highest level is read before any experience is added, so the alternate level-up check
    /// can see each level crossed by this grant. Players for whom GetShouldReceiveExperiencePoints
    /// is false get nothing.
    /// </summary>
    public void GrantBonusExperienceToAllChampions( int XP )
    {
        int highestLevelChampion = Instance.GetHighestLevelOfChampion();
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;
            if ( !p.GetShouldReceiveExperiencePoints() )
                continue;

            p.GainExperience( XP );
        }
        // Level-up rewards only run when the option value at index 25 is positive. Otherwise
        // experience is granted with no extra unlocks.
        int alternateBalancingMultiplier = Game.Instance.Options.AIMinorFactions[25];
        if ( alternateBalancingMultiplier > 0 )
        {
            AltProgress_CheckForLevelUpReward( highestLevelChampion );
        }
    }
    /// <summary>
    /// Goes through each level strictly above previousLevel up to the current highest and applies
    /// that level's reward, so a large jump collects every reward it passes. For example, going
    /// from level 5 to 14 hits 6 and 13 (two module lines), 10 (mark 2 hulls), and 8 (a starbase,
    /// only if the value is at least 5). Levels not listed give nothing.
    /// </summary>
    private void AltProgress_CheckForLevelUpReward( int previousLevel )
    {
        int highestLevelNow = GetHighestLevelOfChampion();
        int alternateBalancingMultiplier = Game.Instance.Options.AIMinorFactions[25];
        for ( int level = previousLevel + 1; level <= highestLevelNow; level++ )
        {
            switch ( level )
            {
                //a new module line
                case 2:
                case 6:
                case 13:
                case 22:
                case 28:
                case 37:
                case 46:
                case 55:
                case 64:
                case 67:
                case 70:
                case 73:
                case 76:
                case 79:
                case 82:
                case 85:
                case 88:
                case 91:
                case 94:
                case 97:
                case 100:
                    AltProgress_TryToGrantNewModuleLine( level );
                    break;
                //the hulls of another race
                case 4:
                case 25:
                case 49:
                    AltProgress_TryGrantHullRace( level );
                    break;
                //a larger hull size class
                case 10:
                    AltProgress_TryGrantHullSize( 2 );
                    break;
                case 31:
                    AltProgress_TryGrantHullSize( 3 );
                    break;
                case 52:
                    AltProgress_TryGrantHullSize( 4 );
                    break;
                //an allied splinter faction at the starting planet
                case 8:
                case 34:
                case 61:
                    if ( alternateBalancingMultiplier >= 5 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld( level );
                    break;
                case 19:
                    if ( alternateBalancingMultiplier >= 2 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld( level );
                    break;
                case 43:
                    if ( alternateBalancingMultiplier >= 4 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld( level );
                    break;
                //a modular fortress type
                case 16:
                    if ( alternateBalancingMultiplier >= 3 )
                        AltProgress_GrantOneRandomModFortType( level );
                    break;
                case 40:
                    if ( alternateBalancingMultiplier >= 4 )
                        AltProgress_GrantOneRandomModFortType( level );
                    break;
                case 58:
                    if ( alternateBalancingMultiplier >= 5 )
                        AltProgress_GrantOneRandomModFortType( level );
                    break;
            }
        }
    }

    /// <summary>
    /// Adds knowledge straight to each eligible human player's store. With the option value at
    /// index 25 positive, champions also receive that knowledge times the value as experience, for
    /// example 500 knowledge with a value of 3 gives 1500 experience, and that grant runs its own
    /// level-up check.
    /// </summary>
    public void GrantBonusKnowledgeToAllNonChampions( int Knowledge )
    {
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;
            if ( !p.GetShouldReceiveKnowledge() )
                continue;

            p.StoredKnowledge += Knowledge;
        }
        int alternateBalancingMultiplier = Game.Instance.Options.AIMinorFactions[25];
        if ( alternateBalancingMultiplier > 0 )
            Instance.GrantBonusExperienceToAllChampions( Knowledge * alternateBalancingMultiplier );
    }

    /// <summary>
    /// Seeded by the level plus half the map seed, so every machine picks the same race for the
    /// same level. One locked race among Zenith (1), Neinzul (2) and Spire (3) is chosen and marked
    /// unlocked, then hulls for human and all unlocked races are granted up to the highest mark
    /// already held. Non-human races always get their frigate as well. If all three are already
    /// unlocked, no race is picked and only missing hulls are filled in.
    /// </summary>
    public void AltProgress_TryGrantHullRace( int ForLevel ) //remember that determinism is important, so don't use a random unless you specify a seed!
    {
        MersenneTwister random = new MersenneTwister( ForLevel + ( Game.Instance.MapRandomSeed >> 1  ) );

        int highestUnlockedMark = GetHighestChampionMarkUnlocked();
        bool areZenithHullsUnlocked;
        bool areNeinzulHullsUnlocked;
        bool areSpireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls( out areZenithHullsUnlocked, out areNeinzulHullsUnlocked, out areSpireHullsUnlocked );

        List<int> RemainingRaces = new List<int>();
        if ( !areZenithHullsUnlocked )
            RemainingRaces.Add( 1 );
        if ( !areNeinzulHullsUnlocked )
            RemainingRaces.Add( 2 );
        if ( !areSpireHullsUnlocked )
            RemainingRaces.Add( 3 );
        if ( RemainingRaces.Count > 0 )
        {
            switch ( RemainingRaces[random.Next( 0, RemainingRaces.Count )] )
            {
                case 1: areZenithHullsUnlocked = true; break;
                case 2: areNeinzulHullsUnlocked = true; break;
                case 3: areSpireHullsUnlocked = true; break;
            }
        }

        bool dummy = Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark(
            true/*IncludeHuman*/, areZenithHullsUnlocked, areNeinzulHullsUnlocked, areSpireHullsUnlocked, highestUnlockedMark );
    }
    /// <summary>
    /// No randomness here. Human hulls and those of races already unlocked are raised to the given
    /// mark, and no new race is added.
    /// </summary>
    public void AltProgress_TryGrantHullSize( int NewMarkLevel )
    {
        int highestUnlockedMark = NewMarkLevel;
        bool areZenithHullsUnlocked;
        bool areNeinzulHullsUnlocked;
        bool areSpireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls( out areZenithHullsUnlocked, out areNeinzulHullsUnlocked, out areSpireHullsUnlocked );

        Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark(
            true/*IncludeHuman*/, areZenithHullsUnlocked, areNeinzulHullsUnlocked, areSpireHullsUnlocked, highestUnlockedMark );
    }
    /// <summary>
    /// The same seeding as the other level rewards gives one fixed module pick for each level. The
    /// pool covers human content plus whichever other races already have a hull unlocked, and
    /// nothing happens once the pool is used up.
    /// </summary>
    private static void AltProgress_TryToGrantNewModuleLine( int ForLevel ) //remember that determinism is important, so don't use a random unless you specify a seed!
    {
        MersenneTwister random = new MersenneTwister( ForLevel + ( Game.Instance.MapRandomSeed >> 1  ) );

        bool areZenithHullsUnlocked;
        bool areNeinzulHullsUnlocked;
        bool areSpireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls( out areZenithHullsUnlocked, out areNeinzulHullsUnlocked, out areSpireHullsUnlocked );

        TechType potentialTech = Instance.GetNewModuleLineToOpenAsSuccessReward( random,
            true/*IncludeHuman*/, areZenithHullsUnlocked, areNeinzulHullsUnlocked, areSpireHullsUnlocked );
        if ( potentialTech != TechType.None )
            Instance.Helper_DoTechUnlockForAllHumanPlayers( potentialTech, true/*IsHeroTech*/, false );
    }
    /// <summary>
    /// All race flags are set, so the pool is the three fortresses, and the seeded pick skips any
    /// already held. After all three are granted this does nothing.
    /// </summary>
    private void AltProgress_GrantOneRandomModFortType( int ForLevel ) //remember that determinism is important, so don't use a random unless you specify a seed!
    {
        MersenneTwister random = new MersenneTwister( ForLevel + ( Game.Instance.MapRandomSeed >> 1  ) );

        TechType potentialTech = GetNewNonChampionTechToOpenAsSuccessReward( random,
            true/*IncludeHumanStuff*/, true, true, true/*IncludeSpireStuff*/ );
        if ( potentialTech != TechType.None )
            Instance.Helper_DoTechUnlockForAllHumanPlayers( potentialTech, false/*IsHeroTech*/, false );
    }
    /// <summary>
    /// Spawns one large allied starbase at the planet of the human home command station. Types the
    /// planet already has, or that were granted earlier this session, are left out. The method
    /// stops with nothing done if there is no station, no planet or no remaining type.
    /// </summary>
    private void AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld( int ForLevel ) //remember that determinism is important, so don't use a random unless you specify a seed!
    {
        MersenneTwister random = new MersenneTwister( ForLevel + ( Game.Instance.MapRandomSeed >> 1  ) );

        List<ForegroundObjectType> Types = new List<ForegroundObjectType>();
        Types.Add( ForegroundObjectType.HumanMinerStarbaseLarge );
        Types.Add( ForegroundObjectType.HumanResistanceStarbaseLarge );
        Types.Add( ForegroundObjectType.ZenithRefugeeStarbaseLarge );
        Types.Add( ForegroundObjectType.NeinzulMournerStarbaseLarge );
        Types.Add( ForegroundObjectType.GraySpireStarbaseLarge );

        ForegroundObject startingStation = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if ( startingStation == null ) return;
        Planet planet = startingStation.CurrentPlanet;
        if ( planet == null ) return;
        List<ForegroundObjectType> grantableTypes = new List<ForegroundObjectType>();
        for ( int i = 0; i < Types.Count; i++ )
        {
            ForegroundObjectType type = Types[i];
            if ( planet.GetCountOfType( type ) > 0 ) //if the planet already has it, no need to grant!
                continue;
            if ( OtherSplinterFactionsGrantedThisSession.Contains( type ) ) //if already granted, don't double-grant!
                continue;
            grantableTypes.Add( type ); //it's grantable!
        }
        if ( grantableTypes.Count <= 0 ) return;

        ForegroundObjectType finalTypeToGrant = grantableTypes[random.Next( 0, grantableTypes.Count )];
        ForegroundUnitTypeImmutable immUnitType = DatabaseContent.ImmutableUnitTypes[(int)finalTypeToGrant];

        const int CREATES_AT_END_INSTEAD_OF_START_SOMETIMES = -97;
        // Only the non-sim host sends the buy-ship command, so the starbase is created once. Every
        // machine still records the type and shows the local message, which keeps the session list
        // the same everywhere.
        if ( Game.Instance.IsGameHostNonSim )
        {
            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
            command.Fill( -1, (int)finalTypeToGrant, startingStation.UnitData.Player.Number, planet.PlanetNumber, startingStation.LocationCenter.X, startingStation.LocationCenter.Y, CREATES_AT_END_INSTEAD_OF_START_SOMETIMES );
            Game.Instance.RequestGameCommand( command );
        }
        OtherSplinterFactionsGrantedThisSession.Add( finalTypeToGrant );
        ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine("", string.Format( Language.Current.GetValue("AltProgressAlliedStarbaseSpawn"), immUnitType.TypeName, planet.Name ), FontType.ChatText, ColorMath.Gold ) );
    }

    /// <summary>
    /// Adds up the scenario's own foldout count for this player over successfully completed
    /// scenarios only. A null player gives 0.
    /// </summary>
    public int GetFoldoutCountControlledByPlayer( ForegroundObjectType Type, Player Player )
    {
        if ( Player == null )
            return 0;

        int num = 0;
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.GetHasBeenCompletedSuccessfully() )
                continue;

            num += scenario.GetFoldoutCountControlledByPlayer( Type, Player );
        }
        return num;
    }

    /// <summary>
    /// Starts at 1, adds 0.1 for each win and 0.35 for each champion after the first, then
    /// multiplies by the mark factor: 1 for mark 1, 1.6 for mark 2, 2.2 for mark 3 and 2.8 for mark
    /// 4. For example, 2 wins, 2 champions and cruisers unlocked give (1 + 0.2 + 0.35) × 2.2 =
    /// 3.41.
    /// </summary>
    public FInt GetGeneralOffroadScenarioDifficultyMultiplier()
    {
        #region difficulty multiplier
        FInt difficultyMultiplier = Mat.One;
        int champList = GetNumberOfChampionsInGame();
        int numWins = GetNumberOfScenariosCompletedSuccessfully();
        // While a scenario type is being tested, the win count comes from that type's data and the
        // mark is fixed at 3, so the result does not depend on the save's history.
        if ( OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
          && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.Length ) //just a sanity check
        {
            numWins = OffroadScenarioTypeData.Lookup[(int)OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE].TestOnly_BalanceTestAssumeThisManyPreviousWins;
        }
        difficultyMultiplier += numWins * FInt.FromParts( 0, 100 ); //10% extra difficulty per win
        if ( champList > 1 )
            difficultyMultiplier += (champList - 1) * FInt.FromParts( 0, 350 ); //35% extra for every additional champion
        int markToUse = GetHighestChampionMarkUnlocked();
        if ( OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
          && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.Length ) //just a sanity check
        {
            markToUse = 3;
        }
        switch ( markToUse )
        {
            case 1:
                break;
            case 2: //destroyers unlocked
                difficultyMultiplier *= FInt.FromParts( 1, 600 ); //+60%
                break;
            case 3: //cruisers unlocked (this is the default for testing the maps themselves)
                difficultyMultiplier *= FInt.FromParts( 2, 200 ); //+120%
                break;
            case 4: //battleships unlocked
                difficultyMultiplier *= FInt.FromParts( 2, 800 ); //+180%
                break;
        }
        #endregion difficulty multiplier
        return difficultyMultiplier;
    }

    /// <summary>
    /// Counts hero ships, not players: every hero ship that is on a planet, owned by a FreeAgent or
    /// NormalAndFreeAgent player. One such player with two placed ships counts as 2.
    /// </summary>
    public int GetNumberOfChampionsInGame()
    {
        int num = 0;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.HumanPlayerRole != HumanPlayerRole.FreeAgent
                && p.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent )
            {
                continue;
            }

            for ( int j = 0; j < p.HumanHeroShips.Count; j++ )
            {
                ForegroundObject fgo = p.HumanHeroShips[j];
                if(fgo.CurrentPlanet == null)
                    continue;
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// Maps concluded scenarios, won or lost, to a mark: 0 gives 1, 1 to 3 give 2, 4 to 7 give 3,
    /// and 8 or more give 4.
    /// </summary>
    public int GetHighestChampionMarkThatShouldBeRewarded()
    {
        int numScenariosCompleted = GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully();
        if ( numScenariosCompleted < 1 ) return 1;
        if ( numScenariosCompleted < 4 ) return 2;
        if ( numScenariosCompleted < 8 ) return 3;
        else return 4;
    }
    /// <summary>
    /// Checks from the largest class down and returns the first mark where any race's hull is held
    /// by any human player: battleship 4, cruiser 3, destroyer 2, otherwise 1.
    /// </summary>
    public int GetHighestChampionMarkUnlocked()
    {
        if ( GetDoPlayersHaveTechAlready( TechType.UnlockHeroHumanBattleship )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithBattleship )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulBattleship )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireBattleship ) )
        {
            return 4;
        }
        if ( GetDoPlayersHaveTechAlready( TechType.UnlockHeroHumanCruiser )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithCruiser )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulCruiser )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireCruiser ) )
        {
            return 3;
        }
        if ( GetDoPlayersHaveTechAlready( TechType.UnlockHeroHumanDestroyer )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithDestroyer )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulDestroyer )
          || GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireDestroyer ) )
        {
            return 2;
        }
        return 1;
    }
    /// <summary>
    /// For each included race, grants hulls from the given mark down to destroyer, plus the frigate
    /// for non-human races. Human frigates are never granted here. A mark of 1 or less unlocks only
    /// non-human frigates. Returns true when any human player received any new hull.
    /// </summary>
    public bool UnlockAllLockedHullsOfTheseRacesUpToThisMark( bool IncludeHuman, bool IncludeZenith, bool IncludeNeinzul, bool IncludeSpire,
        int HighestMark )
    {
        bool anyReward = false;
        #region human
        if(IncludeHuman)
        {
            bool anyHumanReward = false;
            if ( HighestMark >= 4 )
            {
                // The call is placed before the OR so it always runs. The race's running flag is
                // passed as SuppressShowMessage, so only that race's first new unlock shows the
                // message bar and later ones are silent.
                anyHumanReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroHumanBattleship, true, anyHumanReward ) || anyHumanReward;
            }
            if ( HighestMark >= 3 )
            {
                anyHumanReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroHumanCruiser, true, anyHumanReward ) || anyHumanReward;
            }
            if ( HighestMark >= 2 )
            {
                anyHumanReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroHumanDestroyer, true, anyHumanReward ) || anyHumanReward;
            }
            anyReward = anyReward || anyHumanReward;
        }
        #endregion
        #region zenith
        if(IncludeZenith)
        {
            bool anyZenithReward = false;
            if ( HighestMark >= 4 )
            {
                anyZenithReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroZenithBattleship, true, anyZenithReward ) || anyZenithReward;
            }
            if ( HighestMark >= 3 )
            {
                anyZenithReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroZenithCruiser, true, anyZenithReward ) || anyZenithReward;
            }
            if ( HighestMark >= 2 )
            {
                anyZenithReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroZenithDestroyer, true, anyZenithReward ) || anyZenithReward;
            }
            anyZenithReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroZenithFrigate, true, anyZenithReward ) || anyZenithReward;
            anyReward = anyReward || anyZenithReward;
        }
        #endregion
        #region neinzul
        if(IncludeNeinzul)
        {
            bool anyNeinzulReward = false;
            if ( HighestMark >= 4 )
            {
                anyNeinzulReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroNeinzulBattleship, true, anyNeinzulReward ) || anyNeinzulReward;
            }
            if ( HighestMark >= 3 )
            {
                anyNeinzulReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroNeinzulCruiser, true, anyNeinzulReward ) || anyNeinzulReward;
            }
            if ( HighestMark >= 2 )
            {
                anyNeinzulReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroNeinzulDestroyer, true, anyNeinzulReward ) || anyNeinzulReward;
            }
            anyNeinzulReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroNeinzulFrigate, true, anyNeinzulReward ) || anyNeinzulReward;
            anyReward = anyReward || anyNeinzulReward;
        }
        #endregion
        #region spire
        if ( IncludeSpire )
        {
            bool anySpireReward = false;
            if ( HighestMark >= 4 )
            {
                anySpireReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroSpireBattleship, true, anySpireReward ) || anySpireReward;
            }
            if ( HighestMark >= 3 )
            {
                anySpireReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroSpireCruiser, true, anySpireReward ) || anySpireReward;
            }
            if ( HighestMark >= 2 )
            {
                anySpireReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroSpireDestroyer, true, anySpireReward ) || anySpireReward;
            }
            anySpireReward = Instance.Helper_DoTechUnlockForAllHumanPlayers( TechType.UnlockHeroSpireFrigate, true, anySpireReward ) || anySpireReward;
            anyReward = anyReward || anySpireReward;
        }
        #endregion
        return anyReward;
    }
    /// <summary>
    /// Researches the tech for every human player who lacks it. The message bar shows only to
    /// players for whom it applies: hero techs to players who receive experience, and other techs
    /// to players who start with a home command station. Returns true if at least one player newly
    /// gained it.
    /// </summary>
    public bool Helper_DoTechUnlockForAllHumanPlayers( TechType UnlockToGrant, bool IsHeroTech, bool SuppressShowMessage )
    {
        bool anyReward = false;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;
            if ( p.UnlockedTechTypes.Contains( UnlockToGrant ) ) //don't give it if they have it already
                continue;

            bool showMessage = false;
            if ( !SuppressShowMessage )
            {
                if ( IsHeroTech
                  && p.GetShouldReceiveExperiencePoints() )
                {
                    showMessage = true;
                }
                if ( !IsHeroTech
                  && p.GetStartsWithHumanHomeCommandStation() )
                {
                    showMessage = true;
                }
            }

            p.ResearchTech( UnlockToGrant, showUnlockOverlay: true, showUnlockMessageBar: showMessage, suppressJournalEntry: false );
            anyReward = true;
        }
        return anyReward;
    }
    /// <summary>
    /// Looks at all non-AI players, not only champions, and never returns less than 1.
    /// </summary>
    public int GetHighestLevelOfChampion()
    {
        int highestLevel = 1;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player p = Game.Instance.players[i];
            if ( p.Type == PlayerType.AI )
                continue;

            if ( p.ExperienceLevel > highestLevel )
                highestLevel = p.ExperienceLevel;
        }
        return highestLevel;
    }

    /// <summary>
    /// Returns a net score for a splinter faction from concluded scenarios it took part in. A
    /// success adds 1 for factions on the players' side and subtracts 1 for their opponents, and a
    /// failure does the opposite. For example, a HumanMiner with one win in
    /// HumanMinersVsHumanMarauders and one loss in BrawlRoyale scores 0. The cut-off works as in
    /// GetNumberOfScenariosOfTypeCompletedSuccessfully, and -1 disables it.
    /// </summary>
    public int GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType SplinterFactionType,
        int OnlyCountIfConcludedBeforeGameSecond )
    {
        // During a scenario test the allied factions are fixed at +1 and the hostile ones at -1.
        // Any other faction type falls through to the normal count.
        if ( OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected )
        {
            switch ( SplinterFactionType )
            {
                case SplinterFactionType.HumanMiner:
                case SplinterFactionType.ZenithRefugee:
                case SplinterFactionType.NeinzulMourner:
                case SplinterFactionType.GraySpire:
                case SplinterFactionType.HumanResistance:
                    return 1;
                case SplinterFactionType.HumanMarauder:
                case SplinterFactionType.NeinzulAstrid:
                case SplinterFactionType.DarkSpire:
                case SplinterFactionType.ZenithArchitect:
                    return -1;
            }
        }

        int ret = 0; //(default should be no change)
        for ( int i = 0; i < ScenariosInCurrentGame.Count; i++ )
        {
            OffroadScenario scenario = ScenariosInCurrentGame[i];
            if ( !scenario.GetHasBeenCompletedSuccessfully()
              && !scenario.GetHasBeenCompletedUnsuccessfully() )
            {
                continue;
            }
            if ( OnlyCountIfConcludedBeforeGameSecond >= 0
              && scenario.GameSecondConcluded > OnlyCountIfConcludedBeforeGameSecond )
            {
                continue;
            }

            bool wasSuccessful = scenario.GetHasBeenCompletedSuccessfully();
            //a success strengthens the factions the players fought for and weakens their enemies; a failure does the reverse
            switch ( SplinterFactionType )
            {
                case SplinterFactionType.HumanMiner:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.HumanMinersVsHumanMarauders:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret++;
                            else ret--;
                            break;
                    }
                    break;
                case SplinterFactionType.HumanMarauder:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.HumanMinersVsHumanMarauders:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret--;
                            else ret++;
                            break;
                    }
                    break;
                case SplinterFactionType.HumanResistance:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret++;
                            else ret--;
                            break;
                    }
                    break;
                case SplinterFactionType.ZenithRefugee:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                        case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret++;
                            else ret--;
                            break;
                    }
                    break;
                case SplinterFactionType.ZenithArchitect:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.GraySpireArcade:
                        case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret--;
                            else ret++;
                            break;
                    }
                    break;
                case SplinterFactionType.NeinzulMourner:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.MournersArcade:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret++;
                            else ret--;
                            break;
                    }
                    break;
                case SplinterFactionType.NeinzulAstrid:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret--;
                            else ret++;
                            break;
                    }
                    break;
                case SplinterFactionType.GraySpire:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.GraySpireArcade:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret++;
                            else ret--;
                            break;
                    }
                    break;
                case SplinterFactionType.DarkSpire:
                    switch ( scenario.TypeData.Type )
                    {
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if ( wasSuccessful ) ret--;
                            else ret++;
                            break;
                    }
                    break;
            }
        }
        return ret;
    }
    /// <summary>
    /// Grants the full reward for a won scenario, in this order: hulls, module lines, fortress
    /// techs, champion experience, then 500 knowledge. Because knowledge can also turn into
    /// experience, champions can receive two experience grants and two level-up checks from one
    /// call.
    /// </summary>
    public static void GiveSuccessRewards( OffroadScenarioType FromType,
        int FirstPlanetNumber,
        int NumberOfNewModuleLines, int NumberOfNewNonChampionTechs,
        FInt RewardScale,
        bool IncludeHumanStuff, bool IncludeZenithStuff,
        bool IncludeNeinzulStuff, bool IncludeSpireStuff )
    {
        // When the finished scenario is the one being tested, switches on give-everything mode
        // before any amounts are worked out.
        if ( !DEBUG_GIVE_EVERYTHING
          && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE == FromType
          && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected )
        {
            DEBUG_GIVE_EVERYTHING = true;
        }
        // Seeding from the scenario's first planet number means every machine makes the same picks
        // for the same scenario.
        MersenneTwister random = new MersenneTwister( FirstPlanetNumber + ( Game.Instance.MapRandomSeed >> 1 ) ); //we do need a consistent seed for things to work at all!

        int markToReward = Instance.GetHighestChampionMarkThatShouldBeRewarded();
        if ( FromType == OffroadScenarioType.BrawlRoyale ) //Brawl Royale is a major win
            markToReward = 4;
        else
        {
            // Outside a Brawl Royale, mark 4 is held back to 3 until players have cruisers. For
            // example, 8 concluded scenarios with only destroyers held give mark 3, not 4.
            if ( markToReward > 3
              && Instance.GetHighestChampionMarkUnlocked() < 3 )
            {
                markToReward = 3;
            }
        }
        if ( DEBUG_GIVE_EVERYTHING )
        {
            markToReward = 4;
            IncludeHumanStuff = true;
            IncludeNeinzulStuff = true;
            IncludeSpireStuff = true;
            IncludeZenithStuff = true;
            NumberOfNewModuleLines = 50;
            NumberOfNewNonChampionTechs = 50;
        }

        bool areZenithHullsUnlocked;
        bool areNeinzulHullsUnlocked;
        bool areSpireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls( out areZenithHullsUnlocked, out areNeinzulHullsUnlocked, out areSpireHullsUnlocked );

        // Races that already have hulls stay in, and a locked race is added only when its include
        // flag is set.
        areZenithHullsUnlocked = areZenithHullsUnlocked ? true : IncludeZenithStuff;
        areNeinzulHullsUnlocked = areNeinzulHullsUnlocked ? true : IncludeNeinzulStuff;
        areSpireHullsUnlocked = areSpireHullsUnlocked ? true : IncludeSpireStuff;

        bool anyNewHullStuff = Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark( true/*IncludeHumanStuff*/, areZenithHullsUnlocked, areNeinzulHullsUnlocked, areSpireHullsUnlocked, markToReward );
        // If the hull step gave nothing new, one more module line makes up for it.
        if ( !anyNewHullStuff )
            NumberOfNewModuleLines++;

        for ( int i = 0; i < NumberOfNewModuleLines; i++ )
        {
            TechType potentialTech = Instance.GetNewModuleLineToOpenAsSuccessReward( random,
                IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff );
            // TechType.None means the pool is used up, and later passes of the loop also find
            // nothing.
            if ( potentialTech != TechType.None )
                Instance.Helper_DoTechUnlockForAllHumanPlayers( potentialTech, true/*IsHeroTech*/, false );
        }
        for ( int i = 0; i < NumberOfNewNonChampionTechs; i++ )
        {
            TechType potentialTech = Instance.GetNewNonChampionTechToOpenAsSuccessReward( random,
                IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff );
            if ( potentialTech != TechType.None )
                Instance.Helper_DoTechUnlockForAllHumanPlayers( potentialTech, false/*IsHeroTech*/, false );
        }
        int highestLevelChampion = Instance.GetHighestLevelOfChampion();
        FInt BaseXP = (FInt)5000;
        if ( DEBUG_GIVE_EVERYTHING )
            BaseXP *= 100;
        // The multiplier is (9 + level) / 9. At level 1 that is 10/9, about 5555 experience from
        // the 5000 base; at level 9 it is 2, giving 10000. The total is then scaled by RewardScale
        // and truncated to an integer.
        FInt xpMultiplier = ( (FInt)9 + (FInt)highestLevelChampion ) / (FInt)9; // + 11% for each level you have
        Instance.GrantBonusExperienceToAllChampions( ( BaseXP * xpMultiplier * RewardScale ).IntValue );
        Instance.GrantBonusKnowledgeToAllNonChampions( 500 );
    }

    /// <summary>
    /// A race counts as unlocked when any human player holds any of its four hull sizes.
    /// Give-everything mode makes all three true.
    /// </summary>
    private static void GetUnlockStateOfNonHumanHulls( out bool areZenithHullsUnlocked, out bool areNeinzulHullsUnlocked, out bool areSpireHullsUnlocked )
    {
        areZenithHullsUnlocked = ( Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithFrigate )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithDestroyer )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithCruiser )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroZenithBattleship ) )
                               || DEBUG_GIVE_EVERYTHING;
        areNeinzulHullsUnlocked = ( Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulFrigate )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulDestroyer )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulCruiser )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroNeinzulBattleship ) )
                               || DEBUG_GIVE_EVERYTHING;
        areSpireHullsUnlocked = ( Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireFrigate )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireDestroyer )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireCruiser )
                                  || Instance.GetDoPlayersHaveTechAlready( TechType.UnlockHeroSpireBattleship ) )
                               || DEBUG_GIVE_EVERYTHING;
    }

    /// <summary>
    /// True, and a new journal entry generated, once at least one success exists in each of the
    /// five listed scenario types. The check does not look for an existing entry, so every call
    /// made while the condition holds creates another one.
    /// </summary>
    public bool GenerateAppropriateWinJournalEntryIfAny()
    {
        if ( Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanMinersVsHumanMarauders ) > 0
          && Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue ) > 0
          && Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire ) > 0
          && Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids ) > 0
          && Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.BrawlRoyale ) > 0 )
        {
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.AncientShadows_Win_ReterraformingOfEarth, -1 );
            return true;
        }
        return false;
    }
    #endregion
}
