/*
 * Runs a singleton story state machine for one minor faction. Each game second,
 * PerformPerGameSecondMainThreadLogic advances Stage, turns accumulated build points into event
 * attacks and defenses through EventAttackLogic, and then runs PerformPerSecondLogicForObject on
 * every registered story object. Objects enter and leave StoryRelatedObjects through the
 * post-create and pre-removal hooks, and most checks (surveys, city counts, development levels,
 * attack targets) scan that list by type and planet. Spawns are game commands requested only on
 * the host, so new objects join the list later. Stage, counters, wave threshold and the
 * accounted-planet list round-trip through a comma-separated string, and version corrections run
 * on the first tick after loading.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// All story state lives in instance fields of the one static Instance. The private constructor
/// stops other code from creating a second copy, so PerformClearEntireGameLogic is how the state is
/// reset between games.
/// </summary>
public class SpecialLogic_FallenSpire
{
    //use this when we've ended up in negatives, to make problems a bit better
    private const int StartingRawEventWaveSize = 10000;

    /// <summary>
    /// Written as the fourth serialized field. Saves reporting a lower number set the deferred
    /// correction flags in ReadStateFromString: below 3 for the attack counter, below 4 for the
    /// defense counter.
    /// </summary>
    private const int CurrentSerializationVersion = 4;

    /// <summary>
    /// Player slot range scanned for AI home command stations when a super dreadnought fleet picks
    /// its target. The defense logic also skips planets whose home or controlling player number is
    /// below FirstAIPlayerNumber.
    /// </summary>
    private const int FirstAIPlayerNumber = 8;
    private const int LastAIPlayerNumber = 9;


    /// <summary>
    /// When true, survey durations are divided by 60 with a floor of one second, so a 300-second
    /// survey takes 5 seconds. Cleared by PerformClearEntireGameLogic and not serialized.
    /// </summary>
    public bool UseTestTimingValues = false;
    /// <summary>
    /// Compared numerically throughout, for example Stage &lt; BuildFirstCityToLevel2 or Stage
    /// &lt;= FinalShowdown, so the declaration order of the enum members is part of the logic.
    /// </summary>
    public FallenSpireStoryStage Stage = FallenSpireStoryStage.StoryNotActive;




    /// <summary>
    /// Build points toward the next event wave, added at each game-minute boundary by finished
    /// story objects. A wave fires when the counter exceeds NextRawEventWaveSize or when the CPA
    /// sync check asks for one, and the counter is then reset to 0.
    /// </summary>
    private int AccumulatedEventWaveCounter = 0;
    /// <summary>
    /// Threshold the counter must pass. It is rescaled after each non-sync wave and capped by the
    /// summed AddsThisToMaximumEventAttackThreshold of story objects, or by 2097151 once Stage
    /// reaches BuildExoGalacticTransceiver.
    /// </summary>
    private int NextRawEventWaveSize = StartingRawEventWaveSize;

    /// <summary>
    /// Receives one fifth of each wave's build points and is spent in full on a single event
    /// defense at the first qualifying AI home planet under pressure. An old-save correction can
    /// also overwrite it.
    /// </summary>
    private int AccumulatedDefenseCounter = 0;



    #region Same-pass enforcement of unique targets for event attacks
    /// <summary>
    /// Planet numbers already chosen as fleet targets.
    /// PickAIPlanetThatHasNotBeenAccountedForFromList and the super dreadnought branch consult it
    /// to spread fleets across AI planets. It is saved as the '$'-separated sixth field.
    /// </summary>
    private readonly List<int> planetNumbersAlreadyAccountedForAttackWiseThisPass = new List<int>();
    #endregion

    /// <summary>
    /// Registry of every live story object, filled by PerformPostCreateLogicForObject and emptied
    /// by PerformPreRemovalLogicForObject. It is not serialized, so after a load it holds only what
    /// those hooks add again.
    /// </summary>
    private readonly List<ForegroundObject> StoryRelatedObjects = new List<ForegroundObject>();
    /// <summary>
    /// Rebuilt each game second. It is cleared before the per-object pass, and then each survey
    /// marker that gains a point is added, so alerts and health labels read the markers that
    /// progressed in the latest tick.
    /// </summary>
    public readonly List<ForegroundObject> SurveyableObjectsSurveyedThisGameSecond = new List<ForegroundObject>();


    /// <summary>
    /// Achievements met in this game. An entry is added at most once, and the list is cleared only
    /// on a full game reset.
    /// </summary>
    public readonly List<AchievementType> SatisfiedAchievements = new List<AchievementType>();

    /// <summary>
    /// Set by ReadStateFromString for old saves and consumed by the first call of
    /// PerformPerGameSecondMainThreadLogic, which runs CorrectForChangesFromOlderVersions and then
    /// clears both flags.
    /// </summary>
    private bool needToCheckForCorrectingOldVersionEventAttackCounter = false;
    private bool needToCheckForCorrectingOldVersionEventDefenseCounter = false;

    /// <summary>
    /// True when GameSecond is a multiple of 60: 120 sets it and 121 clears it. Per-minute build
    /// point gains and the transceiver's fleet spawns happen only on such seconds.
    /// </summary>
    private bool isFirstGameSecondOfGameMinute = false;

    /// <summary>
    /// Process-wide single instance, so the class holds story state for one game at a time.
    /// </summary>
    public static SpecialLogic_FallenSpire Instance = new SpecialLogic_FallenSpire();
    private SpecialLogic_FallenSpire() { }



    /// <summary>
    /// Resets every field to its starting state for a new game. StoryRelatedObjects entries are
    /// nulled before Clear, and the accounted-planet list is emptied so fleet targeting starts
    /// fresh.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        // Stage returns to StoryNotActive, so the next per-second call with the faction enabled
        // restarts the story from the initial signal.
        this.Stage = FallenSpireStoryStage.StoryNotActive;
        this.AccumulatedEventWaveCounter = 0;
        this.AccumulatedDefenseCounter = 0;
        this.NextRawEventWaveSize = StartingRawEventWaveSize;
        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ ) this.StoryRelatedObjects[i] = null;
        this.StoryRelatedObjects.Clear();
        this.SurveyableObjectsSurveyedThisGameSecond.Clear();
        this.SatisfiedAchievements.Clear();

        this.UseTestTimingValues = false;

        this.needToCheckForCorrectingOldVersionEventAttackCounter = false;
        this.needToCheckForCorrectingOldVersionEventDefenseCounter = false;

        this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Clear();
    }

    /// <summary>
    /// Writes seven comma-separated fields: stage as int, wave counter, wave threshold, version, a
    /// literal placeholder, the accounted planet numbers joined by '$', and the defense counter.
    /// For example, stage 3, counter 1200, threshold 10000, planets 17 and 42, and defense 500 give
    /// "3,1200,10000,4,unused,17$42,500". An empty planet list leaves the sixth field empty, which
    /// the reader skips.
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( (int)this.Stage );
        Builder.Append( ',' ).Append( this.AccumulatedEventWaveCounter );
        Builder.Append( ',' ).Append( this.NextRawEventWaveSize );
        Builder.Append( ',' ).Append( CurrentSerializationVersion );

        //we've changed the format a bit here, since we changed the max size of the event waves
        Builder.Append( ",unused" );


        // The separator is written even when the list is empty, so the defense counter stays in
        // the seventh position.
        Builder.Append( ',' );
        bool first = true;
        for ( int i = 0; i < this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Count; i++ )
        {
            // A '$' goes only between entries, not before the first, because commas already
            // separate the fields.
            if ( first ) first = false; else Builder.Append( '$' );
            Builder.Append( this.planetNumbersAlreadyAccountedForAttackWiseThisPass[i] );
        }

        Builder.Append( ',' ).Append( this.AccumulatedDefenseCounter );
    }
    /// <summary>
    /// Parses the string written by SerializeStateToStringBuilder and accepts shorter strings from
    /// older versions: each field past the first is read only if present. Planet numbers are
    /// appended to the existing list rather than replacing it, and Convert.ToInt32 throws on a
    /// non-numeric field.
    /// </summary>
    public void ReadStateFromString( string SerializedString )
    {
        // An empty string leaves every field as it is.
        if ( SerializedString.Length <= 0 ) return;

        string[] data = SerializedString.Split( ',' );

        // The first field is required; every later one is guarded by data.Length.
        this.Stage = (FallenSpireStoryStage)Convert.ToInt32( data[0] );
        if ( data.Length > 1 ) this.AccumulatedEventWaveCounter = Convert.ToInt32( data[1] );
        if ( data.Length > 2 ) this.NextRawEventWaveSize = Convert.ToInt32( data[2] );
        // Strings with no version field count as version 0, which triggers the rescale and both
        // correction flags below.
        int loadedVersion = 0;
        if ( data.Length > 3 ) loadedVersion = Convert.ToInt32( data[3] );
        // This field is kept only for its position; its content is ignored.
        if ( data.Length > 4 && data[4].Length > 0 )
        {
            //just forget this old value now, since we've invalidated it
        }
        // The Length check skips an empty sixth field. Split would otherwise yield one empty
        // string, and Convert.ToInt32 rejects an empty string.
        if ( data.Length > 5 && data[5].Length > 0 )
        {
            string[] attackAccountingPlanetData = data[5].Split( '$' );
            for ( int i = 0; i < attackAccountingPlanetData.Length; i++ )
                this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Add( Convert.ToInt32( attackAccountingPlanetData[i] ) );
        }
        if ( data.Length > 6 )
        {
            this.AccumulatedDefenseCounter = Convert.ToInt32( data[6] );
        }
        // Version-0 values are scaled by a fixed-point factor with whole part 0 and fraction part
        // 350. The threshold is then raised back to StartingRawEventWaveSize if it came out lower.
        if ( loadedVersion == 0 )
        {
            this.AccumulatedEventWaveCounter = ((FInt)this.AccumulatedEventWaveCounter * FInt.FromParts( 0, 350 )).IntValue;
            this.NextRawEventWaveSize = ((FInt)this.NextRawEventWaveSize * FInt.FromParts( 0, 350 )).IntValue;
            if ( this.NextRawEventWaveSize < StartingRawEventWaveSize )
                this.NextRawEventWaveSize = StartingRawEventWaveSize;
        }
        // Any stage before the first city uses the starting wave size and an empty counter,
        // whatever the save held.
        if ( (int)this.Stage < (int)FallenSpireStoryStage.BuildFirstCityToLevel2 )
        {
            //make sure we're back to the starting values, to avoid any potential weirdness in the final showdown
            this.NextRawEventWaveSize = StartingRawEventWaveSize;
            this.AccumulatedEventWaveCounter = 0;
        }

        // The corrections read the live story objects, so they are only flagged here and carried
        // out on the next per-second tick.
        if ( loadedVersion<3 ) this.needToCheckForCorrectingOldVersionEventAttackCounter = true;
        if ( loadedVersion < 4 ) this.needToCheckForCorrectingOldVersionEventDefenseCounter = true;
    }

    /// <summary>
    /// Runs once after loading an old save. With the attack flag set, it caps the wave threshold at
    /// the summed AddsThisToMaximumEventAttackThreshold of story objects. It then kills
    /// refugee-ship signal markers that share no planet with a subspace receiver, and
    /// first-city-shard signal markers that share no planet with a refugee outpost. When only the
    /// defense flag is set, it sets the defense counter to that same sum instead. When both flags
    /// are set, only the first branch runs.
    /// </summary>
    void CorrectForChangesFromOlderVersions()
    {
        if ( this.needToCheckForCorrectingOldVersionEventAttackCounter )
        {
            int newAdjustedTargetMax = 0;
            for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
            {
                ForegroundObject fg = this.StoryRelatedObjects[i];
                // Only positive contributions are summed, so a zero or negative value in the unit
                // data leaves the cap unchanged.
                if ( fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold > 0 )
                    newAdjustedTargetMax += fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold;
            }
            // This step only lowers the threshold, never raises it.
            if ( this.NextRawEventWaveSize > newAdjustedTargetMax )
                this.NextRawEventWaveSize = newAdjustedTargetMax;

            for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
            {
                ForegroundObject fg = this.StoryRelatedObjects[i];
                // PerformPerSecondLogicForObject places such a marker on a finished receiver's
                // planet while Stage is SurveyForRefugeeShipSignal and no marker of that type is
                // registered.
                if ( fg.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_RefugeeShipSignalSurveyMarker )
                {
                    bool foundSubspaceReceiverOnPlanet = false;
                    for ( int j = 0; j < this.StoryRelatedObjects.Count; j++ )
                    {
                        ForegroundObject fg2 = this.StoryRelatedObjects[j];
                        if ( fg2.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SubspaceReceiver &&
                            fg2.CurrentPlanet == fg.CurrentPlanet )
                        {
                            foundSubspaceReceiverOnPlanet = true;
                            break;
                        }
                    }

                    if ( !foundSubspaceReceiverOnPlanet )
                        fg.Die( DeathCause.FallenSpireObjectNoLongerNeeded );
                }
                // Same pairing rule for the first city shard signal marker, matched here against
                // any refugee outpost on the marker's planet, finished or not.
                if ( fg.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FirstCityShardSignalSurveyMarker )
                {
                    bool foundSubspaceReceiverOnPlanet = false;
                    for ( int j = 0; j < this.StoryRelatedObjects.Count; j++ )
                    {
                        ForegroundObject fg2 = this.StoryRelatedObjects[j];
                        if ( fg2.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_RefugeeOutpost &&
                            fg2.CurrentPlanet == fg.CurrentPlanet )
                        {
                            foundSubspaceReceiverOnPlanet = true;
                            break;
                        }
                    }

                    if ( !foundSubspaceReceiverOnPlanet )
                        fg.Die( DeathCause.FallenSpireObjectNoLongerNeeded );
                }
            }
        }
        else
        {
            int newAdjustedTargetMax = 0;
            for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
            {
                ForegroundObject fg = this.StoryRelatedObjects[i];
                if ( fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold > 0 )
                    newAdjustedTargetMax += fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold;
            }

            // The sum replaces, rather than adds to, any defense counter loaded from the save.
            this.AccumulatedDefenseCounter = newAdjustedTargetMax;
        }
    }

    /// <summary>
    /// Main per-second entry point; it does nothing unless the expansion is enabled and the faction
    /// intensity option is above zero. Steps run in this order: old-save correction, minute flag,
    /// one-off work for the current stage, wave check and launch, defense check, then the
    /// per-object pass. The minute flag has to be set before the per-object pass, which reads it.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] ) return;
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.FallenSpire] <= 0 ) return;

        // Both flags are cleared after one call, so the correction runs at most once per load.
        if ( this.needToCheckForCorrectingOldVersionEventAttackCounter ||
            this.needToCheckForCorrectingOldVersionEventDefenseCounter )
        {
            this.CorrectForChangesFromOlderVersions();
            this.needToCheckForCorrectingOldVersionEventAttackCounter = false;
            this.needToCheckForCorrectingOldVersionEventDefenseCounter = false;
        }

        // Computed once here so that every object in this second's pass agrees on whether it is a
        // minute boundary.
        this.isFirstGameSecondOfGameMinute = Game.Instance.GameSecond % 60 == 0;

        switch ( this.Stage )
        {
            // The first active tick advances the stage in any case. The initial marker is placed
            // only if a human home command station with a planet exists; otherwise the stage still
            // moves on and no marker appears.
            case FallenSpireStoryStage.StoryNotActive:
                this.Stage = FallenSpireStoryStage.SurveyInitialSignal;
                int planetForInitialSignal = -1;
                // The marker goes on the planet of the human home command station;
                // planetForInitialSignal stays -1 when the station or its planet is absent.
                ForegroundObject ai = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                if ( ai != null && ai.CurrentPlanet != null )
                    planetForInitialSignal = ai.CurrentPlanet.PlanetNumber;
                if ( planetForInitialSignal != -1 )
                {
                    this.SpawnMarker( ForegroundObjectType.FallenSpire_InitialSurveyMarker, planetForInitialSignal );
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_0_IntialSignalDetected, planetForInitialSignal );
                }
                break;
            // Runs every second during the final stage. Each AI core guard post not already
            // flagged ToBeRemoved is killed, and one chat message is shown for any second in which
            // at least one post was killed.
            case FallenSpireStoryStage.FinalShowdown:
                //if we don't do this in the middle of the previous migration stage, it'll happen here
                bool invaded = false;
                // Posts already flagged ToBeRemoved are skipped, so a post is not killed again
                // while its removal is pending.
                for ( int i = 0; i < Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count; i++ )
                {
                    ForegroundObject fg = Game.Instance.LastAIProtectingCoreAIGuardPostsSim[i];
                    if ( !fg.ToBeRemoved )
                    {
                        fg.Die( DeathCause.CoreShieldGenPlotNukedByEndOfFallenSpire );
                        invaded = true;
                    }
                }
                // The message carries the current game time and is shown locally in light red.
                if ( invaded )
                {
                    string eventMessage = Configuration.ToTimespanString( Game.Instance.GameSecond ) +
                        ": " + Language.Current.GetValue( "AICoreShieldNetworkDestroyed" );

                    TextLine line = new TextLine( string.Empty, eventMessage, FontType.ChatText, ColorMath.LightRed );

                    ZenmevelGUIManager.Instance.AddLocalMessage( line );
                }
                break;
        }

        //check if we need to sync with the cpa, or like right now
        bool shouldWeSyncWithCPAYet = MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA( true,
            this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize );

        // A wave fires when the counter strictly exceeds the threshold, or when the sync check
        // from MinorFactionLogic_BrokenGolems asks for one regardless of the counter. While the
        // warp grid is shut down, nothing is spent and the counter keeps growing.
        if ( ( this.AccumulatedEventWaveCounter > this.NextRawEventWaveSize ) || shouldWeSyncWithCPAYet )
        {
            // The points spent are the larger of threshold and counter. With threshold 10000, a
            // counter of 12000 sends 12000, and a sync at counter 3000 still sends a full 10000.
            if ( !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            {
                //do this fancy thing instead, to make sure that we get a proper full wave as a minimum now,
                //and otherwise still use the proper buffer value
                int relevantBuildPoints = Math.Max( this.NextRawEventWaveSize, this.AccumulatedEventWaveCounter );

                //lose all the build points that we will be spending right now
                this.AccumulatedEventWaveCounter -= relevantBuildPoints;
            
                // The attack is aimed at the human home command station. Without one, no attack is
                // sent, but the defense share and the counter reset below still happen.
                ForegroundObject ai = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                if ( ai != null )
                {
                    List<ForegroundObject> targets = this.GetTargetsForFallenSpireEventAttack( ai, true, Game.Instance.GameRandomSim );
                    // relevantBuildPoints is reassigned to the intensity-adjusted value, and the
                    // defense share below uses it. For example, 12000 at intensity 2 becomes 6000
                    // and adds 1200 to the defense pool; without a home station, the unadjusted
                    // 12000 adds 2400.
                    relevantBuildPoints = this.GetEventAttackStrengthAdjustedByFactionIntensity( relevantBuildPoints );
                    EventAttackLogic.Instance.SendEventAttack( targets, relevantBuildPoints, false, null,
                            ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim );
                }
                // Integer division: 6000 adds 1200, and anything under 5 adds nothing.
                this.AccumulatedDefenseCounter += (relevantBuildPoints/5);
                // The counter is zeroed outright after the subtraction above, so no negative
                // balance survives the wave.
                this.AccumulatedEventWaveCounter = 0;

                // A sync-triggered wave leaves the threshold as it was.
                if ( !shouldWeSyncWithCPAYet )
                {
                    // Below FinalShowdown the threshold is rescaled by a factor with whole part 1
                    // and fraction part 250. From FinalShowdown on, the factor has whole part 0
                    // and fraction part 900. Both results are truncated to int.
                    if ( (int)this.Stage < (int)FallenSpireStoryStage.FinalShowdown )
                        this.NextRawEventWaveSize = ((FInt)this.NextRawEventWaveSize * FInt.FromParts( 1, 250 )).IntValue;
                    else
                        this.NextRawEventWaveSize = ((FInt)this.NextRawEventWaveSize * FInt.FromParts( 0, 900 )).IntValue;

                    // Before BuildExoGalacticTransceiver, the cap is the sum of positive
                    // AddsThisToMaximumEventAttackThreshold values over story objects, so more of
                    // those objects raise the ceiling.
                    int newAdjustedTargetMax = 0;
                    if ( (int)this.Stage < (int)FallenSpireStoryStage.BuildExoGalacticTransceiver )
                    {
                        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
                        {
                            ForegroundObject fg = this.StoryRelatedObjects[i];
                            if ( fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold > 0 )
                                newAdjustedTargetMax += fg.UnitData.Immutable.AddsThisToMaximumEventAttackThreshold;
                        }
                    }
                    else
                    {
                        //and once we're on the way to the CPA!
                        newAdjustedTargetMax = 2097151;
                    }
                    // A threshold already under the cap is kept as it is.
                    if ( this.NextRawEventWaveSize > newAdjustedTargetMax )
                        this.NextRawEventWaveSize = newAdjustedTargetMax;
                }
            }
        }

        // Spends the whole defense pool at the first qualifying planet in Game.Instance.planets
        // order. A qualifying planet is not an obstacle or offroad, has home and controlling
        // player numbers of at least FirstAIPlayerNumber, and has a command station owned by an AI
        // player with a current rollup. If no planet qualifies, the pool carries over to later
        // seconds; while the warp grid is shut down, it is not spent.
        if ( this.AccumulatedDefenseCounter > 0 )
        {
            if ( !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            {
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet planet = Game.Instance.planets[i];
                    // Obstacle and offroad planets are never defended.
                    if ( planet.IsObstacle || planet.IsOffroad ) continue;
                    if ( planet.PlayerHomePlanet < FirstAIPlayerNumber
                        || planet.ControllingPlayer < FirstAIPlayerNumber
                        || planet.OrbitalCommandStation == null
                        || planet.OrbitalCommandStation.UnitData.Player == null ) continue;

                    // The owner type is checked on the command station's player, so a non-AI
                    // station on such a planet is skipped.
                    Player player = planet.OrbitalCommandStation.UnitData.Player;
                    if ( player.Type != PlayerType.AI ) continue;

                    // Without a current rollup there are no strength figures to compare, so the
                    // planet is passed over.
                    if ( planet.OrbitalCommandStation.CurrentRollup == null ) continue;
                    PlanetUnitRollup rollup = planet.OrbitalCommandStation.CurrentRollup;

                    // The shift halves the allied strength: allied 1000 gives 500, so human
                    // strength 600 triggers the defense and 500 does not.
                    if ( rollup.AIEnemyHumanStrength > (rollup.AIAlliedStrength >> 1) )
                    {
                        // The pool is scaled by faction intensity when spent; a pool of 2000 at
                        // intensity 6 sends 4000.
                        int adjustedDefenseStrength = this.GetEventAttackStrengthAdjustedByFactionIntensity( this.AccumulatedDefenseCounter );
                        EventAttackLogic.Instance.SendEventDefense( planet, adjustedDefenseStrength, Game.Instance.GameRandomSim );
                        this.AccumulatedDefenseCounter = 0;
                        break;
                    }
                }
            }
        }

        // Cleared before the per-object pass, so the list ends up holding exactly the markers that
        // gained a point this second.
        this.SurveyableObjectsSurveyedThisGameSecond.Clear();

        // Every registered object gets the full per-object logic each second, in registration
        // order. The order matters where objects change the shared wave counter.
        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
        {
            ForegroundObject fg = this.StoryRelatedObjects[i];

            this.PerformPerSecondLogicForObject( fg );
        }
    }
    /// <summary>
    /// Scales an attack or defense strength by the faction intensity option, multiplying before
    /// dividing in integer math. For example, 10000 becomes 2500 at intensity 1, 7500 at 3, 10000
    /// at 4, 15000 at 5 and 60000 at 10. An option value outside 1 to 10 returns the input
    /// unchanged.
    /// </summary>
    private int GetEventAttackStrengthAdjustedByFactionIntensity( int PreAdjustmentStrength )
    {
        int result = PreAdjustmentStrength;
        switch ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.FallenSpire] )
        {
            case 1:
                result /= 4;
                break;
            case 2:
                result /= 2;
                break;
            case 3:
                result *= 3;
                result /= 4;
                break;
            case 4:
                break;
            case 5:
                result *= 3;
                result /= 2;
                break;
            case 6:
                result *= 2;
                break;
            case 7:
                result *= 3;
                break;
            case 8:
                result *= 4;
                break;
            case 9:
                result *= 5;
                break;
            case 10:
                result *= 6;
                break;
        }
        return result;
    }

    /// <summary>
    /// Per-second work for one story object, in this order: per-minute build points, planet
    /// development level, construction journal entries and stage changes, survey progress and
    /// completion, timed event attacks or recovery checks, flagship targeting, and final-stage
    /// fleet spawns.
    /// </summary>
    private void PerformPerSecondLogicForObject( ForegroundObject Obj )
    {
        // An object without a planet does nothing this second, including survey progress and
        // attacks.
        if ( Obj.CurrentPlanet == null ) return;

        //if in main spire phase, gain build points
        if ( (int)this.Stage >= (int)FallenSpireStoryStage.BuildFirstCityToLevel2 )
        {
            //get per-minute points
            if ( this.isFirstGameSecondOfGameMinute )
            {
                //make sure they aren't self-building
                if ( !Obj.IsSelfBuilding )
                {
                    if ( Obj.UnitData.Immutable.IncrementsEventWaveCounterByThisPerMinute > 0 &&
                        !Obj.IsSelfBuilding )
                    {
                        this.AccumulatedEventWaveCounter += Obj.UnitData.Immutable.IncrementsEventWaveCounterByThisPerMinute;
                    }
                    // The transceiver scales the whole counter accumulated so far by a factor with
                    // whole part 1 and fraction part 500. That includes points added by objects
                    // earlier in StoryRelatedObjects this minute; objects after it in the list add
                    // unscaled points.
                    if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver )
                    {
                        this.AccumulatedEventWaveCounter = ((FInt)this.AccumulatedEventWaveCounter * FInt.FromParts( 1, 500 )).IntValue;
                    }
                }
            }
        }

        //see if the planet meets dev level requirements
        if ( Obj.UnitData.Immutable.LocalTypesRequiredForAdvancementByDevelopmentTier != null &&
            !Obj.IsSelfBuilding )
        {
            // The development level is the highest tier reached without a gap, starting at 0. For
            // example, if tiers 0 and 1 are met and tier 2 fails, the planet gets level 1. A tier
            // whose requirement array is null counts as met, subject to the adjacency gate below.
            // The result is written to the planet even when it is lower than before.
            int localDevelopmentLevel = 0;
            for ( int i = 0; i < Obj.UnitData.Immutable.LocalTypesRequiredForAdvancementByDevelopmentTier.Length; i++ )
            { //iterate every possible dev level
                ForegroundObjectType[] reqTypesForTier =
                    Obj.UnitData.Immutable.LocalTypesRequiredForAdvancementByDevelopmentTier[i];
                if ( reqTypesForTier != null )
                { //make sure we have some requirement defined
                    bool hasAllRequiredTypes = true;
                    // The shared static list holds objects already matched for this tier, so two
                    // requirements of the same type need two distinct objects on the planet.
                    PerformPerSecondLogicForObject_TempFGNumberList.Clear();
                    for ( int j = 0; j < reqTypesForTier.Length; j++ )
                    { //each requirement
                        ForegroundObjectType requiredType = reqTypesForTier[j];
                        bool foundThisRequirement = false;
                        for ( int k = 0; k < this.StoryRelatedObjects.Count; k++ )
                        { //look through the story stuff
                            ForegroundObject fg = this.StoryRelatedObjects[k];
                            // Only objects on Obj's planet count, and Obj itself can match a
                            // requirement if it is registered and its type is listed.
                            if ( fg.CurrentPlanet != Obj.CurrentPlanet ) continue; //limit to this planet

                            if ( fg.IsSelfBuilding ) continue; //if it's self building, it can't count!
                            if ( PerformPerSecondLogicForObject_TempFGNumberList.Contains( fg.FGObjectNumber ) ) continue;

                            if ( fg.UnitData.Immutable.Type == requiredType )
                            { //check if it's one of the types we are looking for
                                foundThisRequirement = true;
                                PerformPerSecondLogicForObject_TempFGNumberList.Add( fg.FGObjectNumber );
                                break; //and if so, stop looking; we found it!
                            }
                        }
                        // One absent type fails the whole tier.
                        if ( !foundThisRequirement )
                        {
                            hasAllRequiredTypes = false; //mark thing false because we're missing one
                            break; //might as well stop looking now; everything has to be true
                        }
                    }
                    // Cleared again so no object numbers carry into the next tier or the next
                    // call.
                    PerformPerSecondLogicForObject_TempFGNumberList.Clear();
                    if ( !hasAllRequiredTypes )
                    { //if we're missing a requirement for this tier, we're done
                        break; //end the loop
                    }
                }
                
                // From tier 2 up, a tier also fails when the planet's own command station is
                // AI-owned, or when a non-nomad linked planet has an AI command station. From tier
                // 3 up, any link where neither planet is nomad fails the tier whatever its owner,
                // so only a nomad planet or one with no links can pass.
                if ( i >= 2 )
                {
                    if ( Obj.CurrentPlanet.OrbitalCommandStation != null
                        && Obj.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
                    {
                        break;
                    }
                    // Linked-planet scan for the adjacency gate; a link is ignored when the planet
                    // on either side is nomad.
                    bool attackableAIPlanetFound = false;
                    for ( int j = 0; j < Obj.CurrentPlanet.LinkedPlanets.Count; j++ )
                    {
                        Planet linked = Obj.CurrentPlanet.LinkedPlanets[j];
                        if ( linked.IsNomad || Obj.CurrentPlanet.IsNomad ) continue;

                        if ( linked.OrbitalCommandStation != null &&
                            linked.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
                        {
                            attackableAIPlanetFound = true;
                            break;
                        }
                        if ( i >= 3 )
                        {
                            attackableAIPlanetFound = true;
                            break;
                        }
                    }
                    if ( attackableAIPlanetFound )
                    {
                        break;//we're not meeting this tier, so we can't progress no matter what
                    }
                }
                
                //if we're past here, then we know we meet this requirement tier for dev level!
                localDevelopmentLevel = i;
            }
            // Set on every call, so the level follows buildings being added or lost.
            Obj.CurrentPlanet.DevelopmentLevel = localDevelopmentLevel;
        }

        //check for championship stuff
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SubspaceReceiver &&
            !Obj.IsSelfBuilding )
        {
            // The achievement is satisfied only when every AI player has difficulty of at least 10
            // and the game counts at least 8 human players plus extra homeworlds. The check is
            // skipped once the profile records the achievement as completed.
            PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
            if (!profile.CompletedAchievements.ContainsKey( AchievementType.EXP3_IHaveABadFeelingAboutThis_Bronze) )
            {
                // Becomes true as soon as any AI player is below difficulty 10, which rules the
                // achievement out.
                bool canPossiblyBeSuccessful = false;
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    Player player = Game.Instance.players[i];
                    if ( player == null || player.Type != PlayerType.AI ) continue;

                    if ( player.AIDifficulty < (FInt)10 ) canPossiblyBeSuccessful = true;
                }

                if ( !canPossiblyBeSuccessful && Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount >= 8 )
                {
                    // The achievement is added to the list once per game, but
                    // CheckSpecificIngameCompletion is called every second that the conditions
                    // hold.
                    if ( !this.SatisfiedAchievements.Contains( AchievementType.EXP3_IHaveABadFeelingAboutThis_Bronze ) )
                    {
                        this.SatisfiedAchievements.Add( AchievementType.EXP3_IHaveABadFeelingAboutThis_Bronze );
                    }

                    Achievement.CheckSpecificIngameCompletion( AchievementType.EXP3_IHaveABadFeelingAboutThis_Bronze );
                }
            }

            // Each construction journal entry is guarded by an existence check, so it is generated
            // once per game however long the building stands.
            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_4_ReceiverConstructed ) )
            {
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_4_ReceiverConstructed, Obj.CurrentPlanet.PlanetNumber );
            }

            //make sure to put the marker at this spot as well
            if ( this.Stage == FallenSpireStoryStage.SurveyForRefugeeShipSignal )
            {
                // The registry is checked by type, so another receiver does not get a second
                // marker while one is registered.
                if ( this.FindPlanetWithStoryRelatedObjectOfType( ForegroundObjectType.FallenSpire_RefugeeShipSignalSurveyMarker ) == null )
                    this.SpawnMarker( ForegroundObjectType.FallenSpire_RefugeeShipSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );
            }
        }

        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_RefugeeOutpost &&
                !Obj.IsSelfBuilding )
        {
            // The refugee outpost mirrors the receiver: one journal entry, and during
            // SurveyForFirstCityShardSignal a signal marker on its planet if none is registered.
            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_8_RefugeeOutpostConstructed ) )
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_8_RefugeeOutpostConstructed, Obj.CurrentPlanet.PlanetNumber );

            //make sure to put the marker at this spot as well
            if ( this.Stage == FallenSpireStoryStage.SurveyForFirstCityShardSignal )
            {
                if ( this.FindPlanetWithStoryRelatedObjectOfType( ForegroundObjectType.FallenSpire_FirstCityShardSignalSurveyMarker ) == null )
                    this.SpawnMarker( ForegroundObjectType.FallenSpire_FirstCityShardSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );
            }
        }

        // A finished colony ship only adds its journal entry; no stage change here depends on it.
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireColonyShip &&
                !Obj.IsSelfBuilding )
        {
            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_12_ColonyShipConstructed ) )
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_12_ColonyShipConstructed, Obj.CurrentPlanet.PlanetNumber );
        }

        // A finished hub in RecoverFirstCityShard moves the story to BuildFirstCityToLevel2. The
        // development level computed earlier in this call then decides whether the first city has
        // reached level 2.
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireCityHub && !Obj.IsSelfBuilding )
        {
            switch ( this.Stage )
            {
                case FallenSpireStoryStage.RecoverFirstCityShard:
                    {
                        this.Stage = FallenSpireStoryStage.BuildFirstCityToLevel2;
                    }
                    break;
            }

            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_13_CityHubConstructed ) )
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_13_CityHubConstructed, Obj.CurrentPlanet.PlanetNumber );

            // DevelopmentLevel was set above in this same call whenever the hub type defines tier
            // requirements, so this check sees the current value.
            if ( Obj.CurrentPlanet.DevelopmentLevel >= 2 )
            {
                switch ( this.Stage )
                {
                    case FallenSpireStoryStage.BuildFirstCityToLevel2:
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForSecondCityShardSignal;

                            this.SpawnMarker( ForegroundObjectType.FallenSpire_SecondCityShardSignalSurveyMarker,
                                Obj.CurrentPlanet.PlanetNumber );
                        }
                        break;
                }
                if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_15_CityReachedLevel2 ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_15_CityReachedLevel2, Obj.CurrentPlanet.PlanetNumber );
            }
            // During the second- to fifth-city stages, finished hubs are counted across all
            // planets. Reaching the required hub count moves a Recover stage to its Build stage.
            // Reaching the same count of hubs that also have a finished habitation center and no
            // adjacent AI planet moves a Build stage to the next survey stage and places that
            // stage's marker on this hub's planet.
            switch ( this.Stage )
            {
                case FallenSpireStoryStage.RecoverSecondCityShard:
                case FallenSpireStoryStage.BuildSecondCity:
                case FallenSpireStoryStage.RecoverThirdCityShard:
                case FallenSpireStoryStage.BuildThirdCity:
                case FallenSpireStoryStage.RecoverFourthCityShard:
                case FallenSpireStoryStage.BuildFourthCity:
                case FallenSpireStoryStage.RecoverFifthCityShard:
                case FallenSpireStoryStage.BuildFifthCity:
                    {
                        // Maps each city's Recover and Build stages to its city number, 2 to 5.
                        int cityNumberRequired = 0;
                        switch ( this.Stage )
                        {
                            case FallenSpireStoryStage.RecoverSecondCityShard:
                            case FallenSpireStoryStage.BuildSecondCity: cityNumberRequired = 2; break;
                            case FallenSpireStoryStage.RecoverThirdCityShard:
                            case FallenSpireStoryStage.BuildThirdCity: cityNumberRequired = 3; break;
                            case FallenSpireStoryStage.RecoverFourthCityShard:
                            case FallenSpireStoryStage.BuildFourthCity: cityNumberRequired = 4; break;
                            case FallenSpireStoryStage.RecoverFifthCityShard:
                            case FallenSpireStoryStage.BuildFifthCity: cityNumberRequired = 5; break;
                        }
                        // cityNumberRequired stays 0 only for stages outside the listed ones,
                        // which the outer switch already excludes.
                        if ( cityNumberRequired > 0 )
                        {
                            // A hub counts toward the habitation total only when
                            // GetCityGrowthBlockingFlags reports a finished habitation center on
                            // its planet and no non-nomad linked AI planet.
                            int totalCities = 0, totalCitiesWithAHabCenter = 0;
                            for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
                            {
                                ForegroundObject fg = this.StoryRelatedObjects[i];
                                // Unfinished hubs are left out of both totals.
                                if ( fg.IsSelfBuilding ) continue;

                                if ( fg.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireCityHub && !fg.IsSelfBuilding )
                                {
                                    totalCities++;
                                    bool foundAdjacentAIPlanet;
                                    bool foundHabitationCenterOnPlanet;
                                    this.GetCityGrowthBlockingFlags( fg, out foundAdjacentAIPlanet, out foundHabitationCenterOnPlanet );
                                    if ( !foundAdjacentAIPlanet && foundHabitationCenterOnPlanet ) totalCitiesWithAHabCenter++;
                                }
                            }
                            // Each stage change happens only from the exact stage named, so
                            // meeting a hub count in a later stage produces at most the journal
                            // entry.
                            if ( totalCities >= cityNumberRequired )
                            {
                                switch ( cityNumberRequired )
                                {
                                    case 2:
                                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_19_SecondCityHubConstructed ) )
                                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_19_SecondCityHubConstructed, Obj.CurrentPlanet.PlanetNumber );
                                        if ( this.Stage == FallenSpireStoryStage.RecoverSecondCityShard )
                                            this.Stage = FallenSpireStoryStage.BuildSecondCity;
                                        break;
                                    case 3:
                                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_23_ThirdCityHubConstructed ) )
                                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_23_ThirdCityHubConstructed, Obj.CurrentPlanet.PlanetNumber );
                                        if ( this.Stage == FallenSpireStoryStage.RecoverThirdCityShard )
                                            this.Stage = FallenSpireStoryStage.BuildThirdCity;
                                        break;
                                    case 4:
                                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_27_FourthCityHubConstructed ) )
                                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_27_FourthCityHubConstructed, Obj.CurrentPlanet.PlanetNumber );
                                        if ( this.Stage == FallenSpireStoryStage.RecoverFourthCityShard )
                                            this.Stage = FallenSpireStoryStage.BuildFourthCity;
                                        break;
                                    // With five hubs, the stage passes through BuildFifthCity to
                                    // BuildGalacticCapitol in a single call; the habitation switch
                                    // below has no case for the fifth city.
                                    case 5:
                                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_31_FifthCityHubConstructed ) )
                                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_31_FifthCityHubConstructed, Obj.CurrentPlanet.PlanetNumber );
                                        if ( this.Stage == FallenSpireStoryStage.RecoverFifthCityShard )
                                            this.Stage = FallenSpireStoryStage.BuildFifthCity;
                                        if ( this.Stage == FallenSpireStoryStage.BuildFifthCity )
                                        {
                                            this.Stage = FallenSpireStoryStage.BuildGalacticCapitol;
                                        }
                                        break;
                                }
                            }
                            // For example, in BuildThirdCity with three finished hubs, of which
                            // only two have habitation centers and no AI neighbour, the stage
                            // stays. A third qualifying hub moves it to
                            // SurveyForFourthCityShardSignal.
                            if ( totalCitiesWithAHabCenter >= cityNumberRequired )
                            {
                                switch ( cityNumberRequired )
                                {
                                    case 2:
                                        if ( this.Stage == FallenSpireStoryStage.BuildSecondCity )
                                        {
                                            this.Stage = FallenSpireStoryStage.SurveyForThirdCityShardSignal;
                                            //again, immediately place it where it is, just to make life easier for the player
                                            this.SpawnMarker( ForegroundObjectType.FallenSpire_ThirdCityShardSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );
                                        }
                                        break;
                                    case 3:
                                        if ( this.Stage == FallenSpireStoryStage.BuildThirdCity )
                                        {
                                            this.Stage = FallenSpireStoryStage.SurveyForFourthCityShardSignal;
                                            //again, immediately place it where it is, just to make life easier for the player
                                            this.SpawnMarker( ForegroundObjectType.FallenSpire_FourthCityShardSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );
                                        }
                                        break;
                                    case 4:
                                        if ( this.Stage == FallenSpireStoryStage.BuildFourthCity )
                                        {
                                            this.Stage = FallenSpireStoryStage.SurveyForFifthCityShardSignal;
                                            //again, immediately place it where it is, just to make life easier for the player
                                            this.SpawnMarker( ForegroundObjectType.FallenSpire_FifthCityShardSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // A finished habitation center adds its journal entry here; its effect on stages comes
        // through GetCityGrowthBlockingFlags.
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireHabitationCenter && !Obj.IsSelfBuilding )
        {
            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_14_CityHabitationCenterConstructed ) )
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_14_CityHabitationCenterConstructed, Obj.CurrentPlanet.PlanetNumber );
        }

        // A finished galactic capitol in BuildGalacticCapitol opens the core shard survey and
        // places its marker on the capitol's planet.
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireGalacticCapitol && !Obj.IsSelfBuilding )
        {
            switch ( this.Stage )
            {
                case FallenSpireStoryStage.BuildGalacticCapitol:
                    this.Stage = FallenSpireStoryStage.SurveyForCoreShardSignal;

                    //again, immediately place it where it is, just to make life easier for the player
                    this.SpawnMarker( ForegroundObjectType.FallenSpire_CoreShardSignalSurveyMarker, Obj.CurrentPlanet.PlanetNumber );

                    break;
            }

            if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_32_GalacticCapitolConstructed ) )
                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_32_GalacticCapitolConstructed, Obj.CurrentPlanet.PlanetNumber );
        }

        // The transceiver journals both the start of construction, while it is self-building, and
        // its completion. Completion during BuildExoGalacticTransceiver opens the transit stage
        // and places a marker on its planet.
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver )
        {
            if ( Obj.IsSelfBuilding )
            {
                if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_36_ExogalacticTransceiverConstructionBegun ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_36_ExogalacticTransceiverConstructionBegun, Obj.CurrentPlanet.PlanetNumber );
            }
            else
            {
                switch ( this.Stage )
                {
                    case FallenSpireStoryStage.BuildExoGalacticTransceiver:
                        this.Stage = FallenSpireStoryStage.EstablishExoGalacticTransit;

                        //again, immediately place it where it is, just to make life easier for the player
                        this.SpawnMarker( ForegroundObjectType.FallenSpire_EstablishingExoGalacticTransitMarker,
                            Obj.CurrentPlanet.PlanetNumber );

                        break;
                }
                if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_37_ExogalacticTransceiverConstructionCompleted ) )
                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_37_ExogalacticTransceiverConstructionCompleted, Obj.CurrentPlanet.PlanetNumber );
            }
        }


        
        // Objects with a positive GameSecondsToSurvey are survey markers, and InternalBuildPoints
        // counts the seconds surveyed so far.
        if ( Obj.UnitData.Immutable.GameSecondsToSurvey > 0 )
        {
            ForegroundObject surveyedObject = null;

            // Read from the unit data on each call, so switching UseTestTimingValues takes effect
            // on the next tick.
            int gameSecondsToSurvey = Obj.UnitData.Immutable.GameSecondsToSurvey;
            if ( this.UseTestTimingValues )
            {
                // Integer division: 300 seconds become 5, and anything under 60 becomes 0 and is
                // raised to 1.
                gameSecondsToSurvey = gameSecondsToSurvey / 60;
                if ( gameSecondsToSurvey < 1 ) gameSecondsToSurvey = 1;
            }

            //if the object lacks build points, top them up when the requirement is in the system
            if ( Obj.InternalBuildPoints < gameSecondsToSurvey )
            {
                // A point is gained only in a second when a finished object of the marker's
                // CanBeSurveyedByType is on the same planet. The marker gains at most one point
                // per second however many surveyors are present, and the first surveyor found is
                // remembered for the transit stage.
                for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
                {
                    ForegroundObject testFG = this.StoryRelatedObjects[i];
                    if ( testFG.CurrentPlanet == Obj.CurrentPlanet &&
                        testFG.UnitData.Immutable.Type == Obj.UnitData.Immutable.CanBeSurveyedByType &&
                        !testFG.IsSelfBuilding )
                    {
                        // The marker is added to the surveyed list only in seconds when it gains a
                        // point.
                        Obj.InternalBuildPoints++;
                        this.SurveyableObjectsSurveyedThisGameSecond.Add( Obj );
                        surveyedObject = testFG;
                        break;
                    }
                }
            }

            // Once enough points exist, the marker completes. The stage advances only if the
            // marker's type matches what the current stage expects, but the marker is killed
            // either way.
            if ( Obj.InternalBuildPoints >= gameSecondsToSurvey )
            {
                switch ( this.Stage )
                {
                    case FallenSpireStoryStage.SurveyInitialSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_InitialSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForFirstShard;
                            // If no planet is found (-1), the stage has still advanced, but no
                            // marker or journal entry is created.
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 2,
                                Game.Instance.GameRandomSim, true );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_FirstShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_1_FirstShardDetected,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFirstShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FirstShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverFirstShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_FirstShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_2_FirstShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            // Finding a recoverable pauses the game through a server message and
                            // opens the journal entry, unless the player's setting disables
                            // dangerous-event auto-pause. The same pattern repeats for each
                            // recoverable below.
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForRefugeeShipSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_RefugeeShipSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForRefugeeShip;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 2,
                                Game.Instance.GameRandomSim, true );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_RefugeeShipSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_5_RefugeeShipSingalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForRefugeeShip:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_RefugeeShipSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverRefugeeShip;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_RefugeeShip, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_6_RefugeeShipSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFirstCityShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FirstCityShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForFirstCityShard;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 3,
                                Game.Instance.GameRandomSim, false );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_FirstCityShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_9_FirstCityShardSignalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                                // Adds a flavour journal entry when OffroadScenarioLogic reports
                                // any champion players.
                                if ( OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers() )
                                    JournalEntry.GenerateNewJournalEntry( JournalEntryType.Flavor_ImperialSpireTalkAboutShadowSpireChampionShip,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFirstCityShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FirstCityShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverFirstCityShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_FirstCityShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_10_FirstCityShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForSecondCityShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SecondCityShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForSecondCityShard;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 4,
                                Game.Instance.GameRandomSim, false );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_SecondCityShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_16_SecondCityShardSignalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForSecondCityShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SecondCityShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverSecondCityShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_SecondCityShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_17_SecondCityShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForThirdCityShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_ThirdCityShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForThirdCityShard;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 4,
                                Game.Instance.GameRandomSim, false );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_ThirdCityShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_20_ThirdCityShardSignalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForThirdCityShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_ThirdCityShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverThirdCityShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_ThirdCityShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_21_ThirdCityShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFourthCityShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FourthCityShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForFourthCityShard;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 4,
                                Game.Instance.GameRandomSim, false );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_FourthCityShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_24_FourthCityShardSignalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFourthCityShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FourthCityShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverFourthCityShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_FourthCityShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_25_FourthCityShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFifthCityShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FifthCityShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForFifthCityShard;
                            int planetForFallenSpireSignalSpawn = EventAttackLogic.Instance.GetPlanetForFallenSpireSignalSpawn( 4,
                                Game.Instance.GameRandomSim, false );
                            if ( planetForFallenSpireSignalSpawn != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_FifthCityShardSurveyMarker,
                                    planetForFallenSpireSignalSpawn );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_28_FifthCityShardSignalSurveyed,
                                    planetForFallenSpireSignalSpawn );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForFifthCityShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_FifthCityShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverFifthCityShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_FifthCityShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_29_FifthCityShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForCoreShardSignal:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_CoreShardSignalSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.SurveyForCoreShard;
                            // The core shard marker goes on a random AI core planet; a result of
                            // -1 means none was found and no marker is placed.
                            int aiPlanetNumber = EventAttackLogic.Instance.GetNumberOfRandomAICorePlanet( Game.Instance.GameRandomSim );
                            if ( aiPlanetNumber != -1 )
                            {
                                this.SpawnMarker( ForegroundObjectType.FallenSpire_CoreShardSurveyMarker, aiPlanetNumber );
                                JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_33_CoreShardSignalSurveyed, aiPlanetNumber );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.SurveyForCoreShard:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_CoreShardSurveyMarker )
                        {
                            this.Stage = FallenSpireStoryStage.RecoverCoreShard;
                            this.SpawnRecoverable( ForegroundObjectType.FallenSpire_CoreShard, Obj.CurrentPlanet.PlanetNumber );
                            JournalEntry journal = JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_34_CoreShardSurveyed,
                                Obj.CurrentPlanet.PlanetNumber );
                            if ( !Game.Instance.GameSettings.DisableDangerousEventAutoPause )
                            {
                                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, "1" );
                                InGameStatsWindow.Instance.ShowJournal( journal );
                            }
                        }
                        break;
                    case FallenSpireStoryStage.EstablishExoGalacticTransit:
                        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_EstablishingExoGalacticTransitMarker )
                        {
                            // Reaching FinalShowdown spawns the Imperial Spire forces. Two super
                            // dreadnought fleets each pick an AI home command station. One
                            // battleship fleet is sent per registered city hub, targeting that
                            // hub, and four per home command station of each non-AI player,
                            // targeting that station.
                            this.Stage = FallenSpireStoryStage.FinalShowdown;

                            //these ones are to be on the front for extra forcefulness
                            ForegroundObject firstDirectVector = surveyedObject;
                            // surveyedObject is null when the marker had already reached its total
                            // without gaining a point this second; the marker itself then anchors
                            // the spawns.
                            if ( firstDirectVector == null ) firstDirectVector = Obj;
                            this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireSuperDreadnought,
                                firstDirectVector, -1 );
                            this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireSuperDreadnought,
                                firstDirectVector, -1 );
                            //these ones are to be in a defensive position spawning right on top of every city planet
                            for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
                            {
                                // Every registered hub is used as a target, finished or not.
                                if ( this.StoryRelatedObjects[i].UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireCityHub )
                                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireBattleship,
                                        firstDirectVector, this.StoryRelatedObjects[i].FGObjectNumber );
                            }
                            for ( int i = 0; i < Game.Instance.players.Length; i++ )
                            {
                                Player player = Game.Instance.players[i];
                                if ( player.Type == PlayerType.AI ) continue;

                                for ( int j = 0; j < player.CommandStationsHome.Count; j++ )
                                {
                                    ForegroundObject fg = player.CommandStationsHome[j];
                                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireBattleship,
                                        firstDirectVector, fg.FGObjectNumber );
                                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireBattleship,
                                        firstDirectVector, fg.FGObjectNumber );
                                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireBattleship,
                                        firstDirectVector, fg.FGObjectNumber );
                                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireBattleship,
                                        firstDirectVector, fg.FGObjectNumber );
                                }
                            }
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_38_ExogalacticTransitEstablished,
                                Obj.CurrentPlanet.PlanetNumber );
                        }
                        break;
                }

                //in all cases, the survey object is now useless
                Obj.Die( DeathCause.FallenSpireObjectNoLongerNeeded );
            }
        }


        
        // Timed event attacks. The switch below sets a raw strength, a period in seconds and a
        // targeting mode.
        int eventAttackPeriod = 60;
        int eventAttackRawStrength = 0;
        bool alsoTargetHumansAndSpire = false;
        ArmadaCoordinationType targetCoordination = ArmadaCoordinationType.NoCoordination;

        // Shards and the refugee ship attack whenever they exist. The city hub, galactic capitol
        // and transceiver attack only while self-building. Any other type keeps strength 0 and
        // never attacks.
        switch ( Obj.UnitData.Immutable.Type )
        {
            case ForegroundObjectType.FallenSpire_FirstShard: 
                eventAttackRawStrength = 2000; eventAttackPeriod = 60;
                break;
            case ForegroundObjectType.FallenSpire_RefugeeShip:
                eventAttackRawStrength = 4500; eventAttackPeriod = 60;
                break;
            case ForegroundObjectType.FallenSpire_FirstCityShard:
                eventAttackRawStrength = 9000; eventAttackPeriod = 35;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_SpireCityHub:
                if ( Obj.IsSelfBuilding )
                {
                    // A building hub's raw strength grows with the story: 50000 up to the first
                    // city, multiplied by 4 for the second-city stages, 6 for the third, 8 for the
                    // fourth and 10 from the fifth city on. During the third-city stages it is
                    // therefore 300000 before intensity scaling.
                    eventAttackRawStrength = 50000;
                    switch ( this.Stage )
                    {
                        case FallenSpireStoryStage.StoryNotActive:
                        case FallenSpireStoryStage.SurveyInitialSignal:
                        case FallenSpireStoryStage.SurveyForFirstShard:
                        case FallenSpireStoryStage.RecoverFirstShard:
                        case FallenSpireStoryStage.SurveyForRefugeeShipSignal:
                        case FallenSpireStoryStage.SurveyForRefugeeShip:
                        case FallenSpireStoryStage.RecoverRefugeeShip:
                        case FallenSpireStoryStage.SurveyForFirstCityShardSignal:
                        case FallenSpireStoryStage.SurveyForFirstCityShard:
                        case FallenSpireStoryStage.RecoverFirstCityShard:
                        case FallenSpireStoryStage.BuildFirstCityToLevel2:
                            break;
                        case FallenSpireStoryStage.SurveyForSecondCityShardSignal:
                        case FallenSpireStoryStage.SurveyForSecondCityShard:
                        case FallenSpireStoryStage.RecoverSecondCityShard:
                        case FallenSpireStoryStage.BuildSecondCity:
                            eventAttackRawStrength *= 4; break;
                        case FallenSpireStoryStage.SurveyForThirdCityShardSignal:
                        case FallenSpireStoryStage.SurveyForThirdCityShard:
                        case FallenSpireStoryStage.RecoverThirdCityShard:
                        case FallenSpireStoryStage.BuildThirdCity:
                            eventAttackRawStrength *= 6; break;
                        case FallenSpireStoryStage.SurveyForFourthCityShardSignal:
                        case FallenSpireStoryStage.SurveyForFourthCityShard:
                        case FallenSpireStoryStage.RecoverFourthCityShard:
                        case FallenSpireStoryStage.BuildFourthCity:
                            eventAttackRawStrength *= 8; break;
                        case FallenSpireStoryStage.SurveyForFifthCityShardSignal:
                        case FallenSpireStoryStage.SurveyForFifthCityShard:
                        case FallenSpireStoryStage.RecoverFifthCityShard:
                        case FallenSpireStoryStage.BuildFifthCity:
                        case FallenSpireStoryStage.BuildGalacticCapitol:
                        case FallenSpireStoryStage.SurveyForCoreShardSignal:
                        case FallenSpireStoryStage.SurveyForCoreShard:
                        case FallenSpireStoryStage.RecoverCoreShard:
                        case FallenSpireStoryStage.BuildExoGalacticTransceiver:
                        case FallenSpireStoryStage.EstablishExoGalacticTransit:
                        case FallenSpireStoryStage.FinalShowdown:
                            eventAttackRawStrength *= 10; break;
                    }
                    // With a period of 7200 seconds, a building hub sends one attack every two
                    // hours of construction.
                    eventAttackPeriod = 7200;

                    alsoTargetHumansAndSpire = true;
                    targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllTargets;
                }
                break;
            case ForegroundObjectType.FallenSpire_SecondCityShard:
                eventAttackRawStrength = 40000; eventAttackPeriod = 32;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_ThirdCityShard:
                eventAttackRawStrength = 50000; eventAttackPeriod = 27;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_FourthCityShard:
                eventAttackRawStrength = 60000; eventAttackPeriod = 30;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_FifthCityShard: 
                eventAttackRawStrength = 70000; eventAttackPeriod = 34;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_CoreShard: 
                eventAttackRawStrength = 80000; eventAttackPeriod = 36;
                alsoTargetHumansAndSpire = true;
                targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget;
                break;
            case ForegroundObjectType.FallenSpire_SpireGalacticCapitol:
                if ( Obj.IsSelfBuilding )
                {
                    // A capitol or transceiver under construction attacks every 10800 seconds,
                    // three hours.
                    eventAttackRawStrength = 240000;
                    eventAttackPeriod = 10800;

                    alsoTargetHumansAndSpire = true;
                    targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllTargets;
                }
                break;
            case ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver:
                if ( Obj.IsSelfBuilding )
                {
                    eventAttackRawStrength = 360000;
                    eventAttackPeriod = 10800;

                    alsoTargetHumansAndSpire = true;
                    targetCoordination = ArmadaCoordinationType.CoordinateAgainstAllTargets;
                }
                break;
        }

        // Zero strength means no attack. An object other than the transceiver also skips its
        // attacks while its planet's command station is of the home type, and takes the branch
        // that completes Recover stages instead.
        bool couldReadilyTarget = eventAttackRawStrength <= 0;
        if ( !couldReadilyTarget )
            couldReadilyTarget = Obj.CurrentPlanet.OrbitalCommandStation != null
                && Obj.CurrentPlanet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome
                && !(Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver);

        // While the warp grid is shut down, attacks pause, and send seconds that pass meanwhile
        // are not made up later.
        if ( !couldReadilyTarget )
        {
            if ( !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            {
                // Attacks fire when the object's age modulo its period is 2: with period 60 at
                // ages 2, 62 and 122, with period 35 at 2, 37 and 72. Age counts from
                // ExistedSinceGameSecond, so each object keeps its own schedule.
                int timeSpawned = Game.Instance.GameSecond - Obj.ExistedSinceGameSecond;
                int adjustmentTarget = timeSpawned % eventAttackPeriod;
                bool isSend = adjustmentTarget == 2;
                if ( isSend )
                {
                    List<ForegroundObject> targets = this.GetTargetsForFallenSpireEventAttack( Obj, alsoTargetHumansAndSpire,
                        Game.Instance.GameRandomSim );
                    // Obj is the primary target unless it is a city hub. With
                    // alsoTargetHumansAndSpire set, human home stations and spire buildings join
                    // the target list.
                    int adjustedEventAttackRawStrength = this.GetEventAttackStrengthAdjustedByFactionIntensity( eventAttackRawStrength );
                    EventAttackLogic.Instance.SendEventAttack( targets, adjustedEventAttackRawStrength, false, null,
                        targetCoordination, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim );
                }
            }
        }
        else
        {
            // Objects with zero strength also land here, so a subspace receiver or refugee outpost
            // advances its Recover stage from any planet. Each recoverable advances only its own
            // Recover stage, and only while that stage is current.
            switch ( Obj.UnitData.Immutable.Type )
            {
                case ForegroundObjectType.FallenSpire_FirstShard:
                case ForegroundObjectType.FallenSpire_SubspaceReceiver:
                    if ( this.Stage == FallenSpireStoryStage.RecoverFirstShard )
                    {
                        this.Stage = FallenSpireStoryStage.SurveyForRefugeeShipSignal;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_3a_FirstShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_3a_FirstShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_RefugeeShip:
                case ForegroundObjectType.FallenSpire_RefugeeOutpost:
                    if ( this.Stage == FallenSpireStoryStage.RecoverRefugeeShip )
                    {
                        this.Stage = FallenSpireStoryStage.SurveyForFirstCityShardSignal;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_7a_RefugeeShipRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_7a_RefugeeShipRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_FirstCityShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverFirstCityShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildFirstCityToLevel2;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_11a_FirstCityShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_11a_FirstCityShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_SecondCityShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverSecondCityShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildSecondCity;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_18a_SecondCityShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_18a_SecondCityShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_ThirdCityShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverThirdCityShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildThirdCity;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_22a_ThirdCityShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_22a_ThirdCityShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_FourthCityShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverFourthCityShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildFourthCity;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_26a_FourthCityShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_26a_FourthCityShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_FifthCityShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverFifthCityShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildFifthCity;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_30a_FifthCityShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_30a_FifthCityShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
                case ForegroundObjectType.FallenSpire_CoreShard:
                    if ( this.Stage == FallenSpireStoryStage.RecoverCoreShard )
                    {
                        this.Stage = FallenSpireStoryStage.BuildExoGalacticTransceiver;
                        if ( !JournalEntry.CheckForExistenceOfJournalEntry( JournalEntryType.FallenSpire_35a_CoreShardRecovered ) )
                            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_35a_CoreShardRecovered, Obj.CurrentPlanet.PlanetNumber );
                    }
                    break;
            }
        }

        // Flagship targeting for the Imperial Spire fleets. Only a fleet leader, one with no
        // CoordinatingShip, chooses a target, and it passes the choice to its CoordinatedShips.
        switch ( Obj.UnitData.Immutable.Type )
        {
            case ForegroundObjectType.ImperialSpireDreadnought:
            case ForegroundObjectType.ImperialSpireSuperDreadnought:
                //give them a galaxy-wide chase command
                if ( Obj.CoordinatingShip == null && Obj.TargetOfGalaxyWideChase == null )
                {
                    // A dreadnought leader without a chase target takes the first non-invincible
                    // AI warp gate on its planet.
                    ForegroundObject galaxyChaseTarget = null;
                    for ( int j = 0; j < Obj.CurrentPlanet.FgWarpGates.Count; j++ )
                    {
                        ForegroundObject checkGate = Obj.CurrentPlanet.FgWarpGates[j];
                        if ( checkGate.UnitData.Immutable.IsInvincible )
                            continue;

                        if ( checkGate.UnitData.Player.Type == PlayerType.AI )
                        {
                            galaxyChaseTarget = checkGate;
                            break;
                        }
                    }
                    // Otherwise it falls back to the planet list sorted by distance from the
                    // current planet, so the nearest unaccounted AI planet wins.
                    if ( galaxyChaseTarget == null )
                    {
                        int galaxyChaseTargetPlanetNumber =
                            this.PickAIPlanetThatHasNotBeenAccountedForFromList( EventAttackLogic.Instance
                                .GetListOfPlanetsSortedByDistanceFromPlanet( Obj.CurrentPlanet ) );

                        // PickAIPlanetThatHasNotBeenAccountedForFromList returns a command
                        // station's object number, or -1, so TryGetFgObject looks it up. A null
                        // result leaves the chase target unset, and the search repeats next
                        // second.
                        galaxyChaseTarget = Game.Instance.TryGetFgObject( galaxyChaseTargetPlanetNumber );
                    }
                    // The target is copied to every coordinated ship so the whole fleet chases one
                    // object; once it is set, the outer test skips this block on later seconds.
                    if ( galaxyChaseTarget != null )
                    {
                        Obj.TargetOfGalaxyWideChase = galaxyChaseTarget;

                        if ( Obj.CoordinatedShips != null )
                        {
                            for ( int i = 0; i < Obj.CoordinatedShips.Count; i++ )
                            {
                                Obj.CoordinatedShips[i].TargetOfGalaxyWideChase = galaxyChaseTarget;
                            }
                        }
                    }
                }
                break;
            // A battleship leader keeps its orders while heading through a wormhole or while it
            // has an ObjectToKill, and it needs a rollup that lists enemy units. Otherwise it
            // picks one AI-owned, auto-targetable, hittable, not fully cloaked enemy and orders
            // itself and its escorts to attack it.
            case ForegroundObjectType.ImperialSpireBattleship:
                //give them a galaxy-wide proximity target command
                if ( Obj.CoordinatingShip == null )
                {
                    if ( Obj.CurrentCommands != null && Obj.CurrentCommands.Count > 0 &&
                        Obj.CurrentCommands[0] != null && Obj.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                    {
                        break;
                    }

                    if ( Obj.ObjectToKill != null )
                    {
                        break;
                    }

                    if ( Obj.CurrentRollup == null )
                    {
                        break;
                    }

                    if ( !(Obj.CurrentRollup.EnemyUnits.Count > 0) )
                    {
                        break;
                    }

                    // Ranking: an enemy whose ObjectToKill is this planet's command station beats
                    // one whose target is not. Among those equal on that, an enemy with
                    // coordinated ships beats one without, and remaining ties go to the smaller
                    // VeryBasicWrongRange. A distant unit targeting the station therefore wins
                    // over a close unit that is not, and of two such units the nearer wins.
                    ForegroundObject closestEnemy = null;
                    int distToClosestEnemy = 0;
                    bool bestTargetIsStayAtHomeLeader = false;
                    bool bestTargetIsAlreadyFightingSomething = false;
                    for ( int j = 0; j < Obj.CurrentRollup.EnemyUnits.Count; j++ )
                    {
                        ForegroundObject checkUnit = Obj.CurrentRollup.EnemyUnits[j];
                        if ( checkUnit.UnitData.Immutable.IsInvincible )
                        {
                            continue;
                        }

                        if ( checkUnit.UnitData.Player.Type != PlayerType.AI )
                        {
                            continue;
                        }
                        // UnhittableTypes is indexed by the candidate's type, so each flagship
                        // type has its own list of types it cannot hit.
                        if ( !(checkUnit.UnitData.Immutable.GetIsAutoTargetable( Obj, Obj.UnitData.Player )) )
                        {
                            continue;
                        }
                        if ( checkUnit.CloakingLevel == CloakingLevel.Full )
                        {
                            continue;
                        }
                        if ( Obj.UnitData.Immutable.UnhittableTypes[(int)checkUnit.UnitData.Immutable.Type] )
                        {
                            continue;
                        }
                        bool useUnit = false;
                        // A stay-at-home leader here is an enemy whose ObjectToKill is this
                        // planet's orbital command station.
                        bool isAStayAtHomeLeader = checkUnit.ObjectToKill != null &&
                            checkUnit.ObjectToKill == Obj.CurrentPlanet.OrbitalCommandStation;
                        // isAttackingSomething is true when the enemy has a non-empty
                        // CoordinatedShips list, whatever its current order.
                        bool isAttackingSomething = checkUnit.CoordinatedShips != null &&
                            checkUnit.CoordinatedShips.Count > 0;
                        int vwd = Mat.VeryBasicWrongRange( Obj.LocationCenter, checkUnit.LocationCenter );
                        // The first eligible enemy is taken unconditionally to seed the
                        // comparison.
                        if ( closestEnemy == null )
                        {
                            useUnit = true;
                        }
                        else
                        {
                            if ( bestTargetIsStayAtHomeLeader != isAStayAtHomeLeader )
                            {
                                if ( isAStayAtHomeLeader ) useUnit = true;
                                else continue;
                            }

                            if ( !useUnit && bestTargetIsAlreadyFightingSomething != isAttackingSomething )
                            {
                                if ( isAttackingSomething ) useUnit = true;
                                else continue; //don't use this unit at all
                            }

                            if ( !useUnit )
                            {
                                vwd = Mat.VeryBasicWrongRange( Obj.LocationCenter, checkUnit.LocationCenter );
                                if ( vwd < distToClosestEnemy ) useUnit = true;
                            }
                        }

                        if ( useUnit )
                        {
                            bestTargetIsStayAtHomeLeader = isAStayAtHomeLeader;
                            bestTargetIsAlreadyFightingSomething = isAttackingSomething;
                            distToClosestEnemy = vwd;
                            closestEnemy = checkUnit;
                        }
                    }

                    // Commands are cleared before the attack is added, first for the leader and
                    // then for each escort, and each gets its own UnitCommand from
                    // UnitCommand.Create.
                    if ( closestEnemy != null )
                    {
                        Obj.ClearCommands( true );
                        UnitCommand comm = UnitCommand.Create();
                        comm.Fill( UnitCommandType.Attack, closestEnemy.FGObjectNumber, 0, 0, 0, 0 );
                        Obj.AddCommand( comm );

                        if ( Obj.CoordinatedShips != null )
                        {
                            for ( int j = 0; j < Obj.CoordinatedShips.Count; j++ )
                            {
                                Obj.CoordinatedShips[j].ClearCommands( true );
                                comm = UnitCommand.Create();
                                comm.Fill( UnitCommandType.Attack, closestEnemy.FGObjectNumber, 0, 0, 0, 0 );
                                Obj.CoordinatedShips[j].AddCommand( comm );
                            }
                        }
                    }
                }
                break;
        }

        //exogalactic class fleet spawner
        if ( Obj.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver &&
            this.Stage == FallenSpireStoryStage.FinalShowdown )
        {
            // During FinalShowdown, the transceiver spawns two dreadnought fleets at each minute
            // boundary.
            if ( this.isFirstGameSecondOfGameMinute )
            {
                this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireDreadnought,
                    Obj, -1 );
                this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireDreadnought,
                    Obj, -1 );
                // From 3600 seconds after the transceiver came into existence, it spawns two more,
                // four fleets per minute in all.
                if ( Game.Instance.GameSecond - Obj.ExistedSinceGameSecond >= 3600 )
                {
                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireDreadnought,
                        Obj, -1 );
                    this.SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireDreadnought,
                        Obj, -1 );
                }
            }
        }
    }

    /// <summary>
    /// Reports two reasons a city may not grow. adjacentAIPlanetFound is set when the object's
    /// planet is not nomad and a non-nomad linked planet has an AI command station.
    /// habCenterFoundOnPlanet is set when a finished habitation center is registered on the same
    /// planet.
    /// </summary>
    public void GetCityGrowthBlockingFlags( ForegroundObject storyRelatedObject, out bool adjacentAIPlanetFound,
        out bool habCenterFoundOnPlanet )
    {
        adjacentAIPlanetFound = false;
        habCenterFoundOnPlanet = false;

        // With no planet, both flags stay false.
        if ( storyRelatedObject.CurrentPlanet != null )
        {
            if ( !storyRelatedObject.CurrentPlanet.IsNomad )
            {
                for ( int j = 0; j < storyRelatedObject.CurrentPlanet.LinkedPlanets.Count; j++ )
                {
                    Planet linked = storyRelatedObject.CurrentPlanet.LinkedPlanets[j];
                    if ( linked.IsNomad ) continue;

                    if ( linked.OrbitalCommandStation != null &&
                        linked.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
                    {
                        adjacentAIPlanetFound = true;
                        break;
                    }
                }
            }
            // One finished, registered habitation center on the same planet is enough to set the
            // flag.
            for ( int k = 0; k < this.StoryRelatedObjects.Count; k++ )
            {
                ForegroundObject fg = this.StoryRelatedObjects[k];
                if ( fg.CurrentPlanet != storyRelatedObject.CurrentPlanet ) continue;

                if ( fg.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_SpireHabitationCenter &&
                    !fg.IsSelfBuilding )
                {
                    habCenterFoundOnPlanet = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the planet of the first registered object of the given type that has a planet, or
    /// null; callers use it to avoid placing a second marker.
    /// </summary>
    Planet FindPlanetWithStoryRelatedObjectOfType( ForegroundObjectType FGType )
    {
        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
        {
            ForegroundObject fg = this.StoryRelatedObjects[i];
            if ( fg.UnitData.Immutable.Type == FGType && fg.CurrentPlanet != null )
                return fg.CurrentPlanet;
        }
        return null;
    }

    /// <summary>
    /// Registration hook. The Contains check keeps an object from being listed twice, which would
    /// double its per-second logic and its counts.
    /// </summary>
    public void PerformPostCreateLogicForObject( ForegroundObject Obj )
    {
        if ( !this.StoryRelatedObjects.Contains( Obj ) )
            this.StoryRelatedObjects.Add( Obj );
    }

    /// <summary>
    /// Deregistration hook; objects not in the list are ignored.
    /// </summary>
    public void PerformPreRemovalLogicForObject( ForegroundObject Obj )
    {
        if ( this.StoryRelatedObjects.Contains( Obj ) )
            this.StoryRelatedObjects.Remove( Obj );
    }

    /// <summary>
    /// Requests an AIBuyShip game command that spawns a story marker with fixed literal coordinates
    /// and duration, owned by player 0. On instances that are not the host, the call does nothing.
    /// </summary>
    void SpawnMarker( ForegroundObjectType Type, int PlanetNumber )
    {
        if ( !Game.Instance.IsGameHostNonSim ) return;

        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip );
        command.Fill( new object[]{ -1, //spawns are always done by a command station, which we want the system to pick for us from the player list
                (int)Type, //the type of unit to spawn
                0,//player of the wot
                PlanetNumber, //planet to spawn it on
                100000, //x coordinate of spawn
                100000, //y coordinate of spawn
                -97 } ); //spawn duration
        Game.Instance.RequestGameCommand( command );
    }

    /// <summary>
    /// Spawns a recoverable object on the host. Each axis offset takes its magnitude from
    /// Next(5000, 50000) with an independent coin-flip sign, so the object lands in one of four
    /// quadrants around the origin.
    /// </summary>
    void SpawnRecoverable( ForegroundObjectType Type, int PlanetNumber )
    {
        if ( !Game.Instance.IsGameHostNonSim ) return;

        int offsetX = Configuration.NonSimRandom.Next( 5000, 50000 );
        if ( Configuration.NonSimRandom.Next( 0, 2 ) == 1 ) offsetX = -offsetX;
        int offsetY = Configuration.NonSimRandom.Next( 5000, 50000 );
        if ( Configuration.NonSimRandom.Next( 0, 2 ) == 1 ) offsetY = -offsetY;


        // Ownership goes to players[0] if it may be given ships, otherwise to the first player in
        // slot order that may. If none may, players[0] is kept.
        Player player = Game.Instance.players[0];
        //iterate up to find one
        if ( !player.GetMayBeGivenResourcesOrShips() )
        {
            for ( int i=0; i<Game.Instance.players.Length; i++ )
            {
                Player any = Game.Instance.players[i];
                if ( !any.GetMayBeGivenResourcesOrShips() )
                    continue;

                player = any;
                break;
            }
        }

        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip );
        command.Fill( new object[]{ -1, //spawns are always done by a command station, which we want the system to pick for us from the player list
                (int)Type, //the type of unit to spawn
                player.Number, //player of the wot
                PlanetNumber, //planet to spawn it on
                offsetX, //x coordinate of spawn
                offsetY, //y coordinate of spawn
                -33 } ); //spawn duration
        Game.Instance.RequestGameCommand( command );
    }

    /// <summary>
    /// Builds a fleet composition string for one flagship type and picks an interception target
    /// when TargetFGNumber is negative. On the host, it then requests a SpawnEventAttack command at
    /// the anchor object's location, owned by that object's player. A flagship type not listed adds
    /// no entries, so nothing is spawned.
    /// </summary>
    public void SpawnImperialSpireAssaultFleet( ForegroundObjectType FlagshipType, ForegroundObject ExogalacticTransceiver, int TargetFGNumber )
    {
        // Without an anchor object, or an anchor with no planet, there is no spawn location.
        if ( ExogalacticTransceiver == null || ExogalacticTransceiver.CurrentPlanet == null ) return;

        int numberToSpawn = 0;
        StringBuilder sb = new StringBuilder();
        int toIntercept = TargetFGNumber;
        switch ( FlagshipType )
        {
            case ForegroundObjectType.ImperialSpireSuperDreadnought:
                //add the base ship
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireSuperDreadnought, 1, ref numberToSpawn );
                //some escorts
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireDreadnought, 8, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireBattleship, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireCruiser, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireDestroyer, 32, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireFrigate, 64, ref numberToSpawn );


                // Super dreadnoughts go after AI home command stations in player slots
                // FirstAIPlayerNumber to LastAIPlayerNumber, preferring one whose planet is not
                // yet accounted for. The break leaves only the inner loop, so an unaccounted
                // station of a later AI player replaces an earlier player's pick. If all stations
                // are accounted for, the first station seen is kept. Unlike the shared picker,
                // this branch does not clear the list.
                if ( toIntercept < 0 )
                {
                    ForegroundObject hqToChase = null;
                    Planet planetToChaseTo = null;
                    bool alreadyChasedTo = true;
                    for ( int i = FirstAIPlayerNumber; i <= LastAIPlayerNumber; i++ )
                    {
                        Player player = Game.Instance.players[i];
                        for ( int j = 0; j < player.CommandStationsHome.Count; j++ )
                        {
                            ForegroundObject test = player.CommandStationsHome[j];
                            if ( test.CurrentPlanet == null ) continue;

                            // Accounted status is looked up by planet number in the list shared
                            // with the other fleet targeting code.
                            bool alreadyChased = this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Contains( test.CurrentPlanet.PlanetNumber );

                            if ( planetToChaseTo == null || !alreadyChased )
                            {
                                hqToChase = test;
                                planetToChaseTo = test.CurrentPlanet;
                                alreadyChasedTo = alreadyChased;

                                if ( !alreadyChasedTo )
                                { //we want an unchased planet always, if available; otherwise just any!
                                    break;
                                }
                            }
                        }
                    }

                    // The station's object number becomes the interception target, and its planet
                    // is marked as accounted for.
                    if ( hqToChase != null && planetToChaseTo != null )
                    {
                        toIntercept = hqToChase.FGObjectNumber;
                        this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Add( planetToChaseTo.PlanetNumber );
                    }
                }
                break;
            case ForegroundObjectType.ImperialSpireDreadnought:
                //add the base ship
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireDreadnought, 1, ref numberToSpawn );
                //some escorts
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireBattleship, 8, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireCruiser, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireDestroyer, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireFrigate, 32, ref numberToSpawn );

                // Dreadnoughts and battleships with no given target take the command station of
                // the nearest unaccounted AI planet, measured from the anchor's planet.
                if ( toIntercept < 0 )
                {
                    toIntercept = this.PickAIPlanetThatHasNotBeenAccountedForFromList( EventAttackLogic.Instance
                        .GetListOfPlanetsSortedByDistanceFromPlanet( ExogalacticTransceiver.CurrentPlanet ) );
                }
                break;
            case ForegroundObjectType.ImperialSpireBattleship:
                //add the base ship
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireBattleship, 1, ref numberToSpawn );
                //some escorts
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireCruiser, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireDestroyer, 16, ref numberToSpawn );
                EventAttackLogic.AddEntryToCompositionStringBuilder( sb, ForegroundObjectType.ImperialSpireFrigate, 32, ref numberToSpawn );

                if ( toIntercept < 0 )
                {
                    toIntercept = this.PickAIPlanetThatHasNotBeenAccountedForFromList( EventAttackLogic.Instance
                        .GetListOfPlanetsSortedByDistanceFromPlanet( ExogalacticTransceiver.CurrentPlanet ) );
                }
                break;
        }

        // No spawn happens when the flagship type produced no entries or no target object number
        // was found.
        if ( numberToSpawn == 0 || toIntercept == -1 ) return;

        // The fleet appears at the anchor object's centre, on the anchor's planet.
        int spawnX = ExogalacticTransceiver.LocationCenter.X;
        int spawnY = ExogalacticTransceiver.LocationCenter.Y;

        // Only the host requests the command; on other instances the target selection above has
        // still run and updated the accounted list.
        if ( Game.Instance.IsGameHostNonSim )
        {
            GameCommand command = GameCommand.Create( GameCommandType.SpawnEventAttack );
			// The negated count goes first, followed by owner, planet, position, target object
			// number, composition string and flagship type.
			command.Fill( new object[] { -numberToSpawn,
					ExogalacticTransceiver.UnitData.PlayerNumber,
					ExogalacticTransceiver.CurrentPlanet.PlanetNumber,
					spawnX,
					spawnY,
                    toIntercept,
                    sb.ToString(),
                    (int)FlagshipType} );
            Game.Instance.RequestGameCommand( command );
        }
    }

    /// <summary>
    /// Static scratch lists shared by all calls. Each use clears them before and after, so they
    /// carry no state from one call to the next.
    /// </summary>
    static readonly List<int> PerformPerSecondLogicForObject_TempFGNumberList = new List<int>();

    static readonly List<ForegroundObject> GetTargetsForFallenSpireEventAttack_tempList = new List<ForegroundObject>();

    /// <summary>
    /// Builds the target list for one attack. The primary target comes first unless it is a city
    /// hub. When asked, every non-AI player's home command stations and the finished refugee
    /// outposts follow, plus one random finished shard reactor, habitation center or shipyard per
    /// finished city hub. For example, two hubs and five such buildings add two distinct buildings.
    /// </summary>
    List<ForegroundObject> GetTargetsForFallenSpireEventAttack( ForegroundObject PrimaryTarget, bool AlsoChaseSpireAndHumanSettlements,
        MersenneTwister RandomToUse )
    {
        List<ForegroundObject> targets = new List<ForegroundObject>();

        // A city hub does not appear as a target of its own attack; with the flag off, a hub's
        // list is empty.
        if ( PrimaryTarget.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub )
            targets.Add( PrimaryTarget );

        // numberOfCityHubsToSure counts finished hubs, and the loop below makes one building pick
        // per hub.
        int numberOfCityHubsToSure = 0;
        GetTargetsForFallenSpireEventAttack_tempList.Clear();
        if ( AlsoChaseSpireAndHumanSettlements )
        {
            for ( int i = 0; i < Game.Instance.players.Length; i++ )
            {
                Player player = Game.Instance.players[i];
                if ( player.Type == PlayerType.AI ) continue;

                for ( int j = 0; j < player.CommandStationsHome.Count; j++ )
                {
                    targets.Add( player.CommandStationsHome[j] );
                }
            }
            for ( int j = 0; j < this.StoryRelatedObjects.Count; j++ )
            {
                ForegroundObject testFG = this.StoryRelatedObjects[j];
                // Unfinished story objects are not added as targets.
                if ( testFG.IsSelfBuilding ) continue;

                switch ( testFG.UnitData.Immutable.Type )
                {
                    case ForegroundObjectType.FallenSpire_RefugeeOutpost:
                        targets.Add( testFG );
                        break;
                    case ForegroundObjectType.FallenSpire_SpireCityHub:
                        numberOfCityHubsToSure++;
                        break;
                    case ForegroundObjectType.FallenSpire_SpireShardReactor:
                    case ForegroundObjectType.FallenSpire_SpireHabitationCenter:
                    case ForegroundObjectType.FallenSpire_SpireShipyard:
                        GetTargetsForFallenSpireEventAttack_tempList.Add( testFG );
                        break;
                }
            }
        }

        // Stops when either the hub count or the building pool runs out, so one hub and no
        // buildings adds nothing.
        while ( numberOfCityHubsToSure > 0 && GetTargetsForFallenSpireEventAttack_tempList.Count > 0 )
        {
            // The pool is shuffled three times with the given random before each pick. The last
            // element is then taken and removed, so no building is chosen twice.
            Configuration.Randomize( GetTargetsForFallenSpireEventAttack_tempList, RandomToUse );
            Configuration.Randomize( GetTargetsForFallenSpireEventAttack_tempList, RandomToUse );
            Configuration.Randomize( GetTargetsForFallenSpireEventAttack_tempList, RandomToUse );
            targets.Add( GetTargetsForFallenSpireEventAttack_tempList[GetTargetsForFallenSpireEventAttack_tempList.Count - 1] );
            GetTargetsForFallenSpireEventAttack_tempList.RemoveAt( GetTargetsForFallenSpireEventAttack_tempList.Count - 1 );
            numberOfCityHubsToSure--;
        }

        // Cleared again so leftover buildings do not stay in the static list.
        GetTargetsForFallenSpireEventAttack_tempList.Clear();

        return targets;
    }

    /// <summary>
    /// Walks planets in the given order, nearest first as callers pass it, ignoring those without
    /// an AI command station. The first AI planet is kept as a fallback, and the first unaccounted
    /// one wins: with A accounted and B not, B is chosen. The winner's planet number is recorded.
    /// If it was already accounted for, meaning no unaccounted AI planet exists, the list is then
    /// cleared, entry included, so the next pick starts over. Returns the command station's object
    /// number, or -1 when no AI planet is found.
    /// </summary>
    int PickAIPlanetThatHasNotBeenAccountedForFromList( List<Planet> planetList )
    {
        Planet planetToChaseTo = null;
        bool alreadyChased = true;
        for ( int i = 0; i < planetList.Count; i++ )
        {
            Planet planet = planetList[i];
            if ( planet.OrbitalCommandStation == null ||
                planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI )
                continue; //ignore non-AI planets

            // Membership is by planet number.
            bool planetAlreadyChasedTo = this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Contains( planet.PlanetNumber );

            if ( planetToChaseTo == null || !planetAlreadyChasedTo )
            {
                planetToChaseTo = planet;
                alreadyChased = planetAlreadyChasedTo;

                if ( !alreadyChased )
                { //we want an unchased planet always, if available; otherwise just any!
                    break;
                }
            }
        }

        // -1 also results when the chosen planet somehow has no station.
        int toInterceptFGNumber = -1;
        if ( planetToChaseTo != null && planetToChaseTo.OrbitalCommandStation != null )
        {
            toInterceptFGNumber = planetToChaseTo.OrbitalCommandStation.FGObjectNumber;

            this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Add( planetToChaseTo.PlanetNumber );

            if ( alreadyChased )
            {
                //seems that we'll be running out of new planets soon.
                //clear the list to keep things from getting loopy
                this.planetNumbersAlreadyAccountedForAttackWiseThisPass.Clear();
            }
        }
        return toInterceptFGNumber;
    }

    /// <summary>
    /// Chooses the win journal entry from how far the story got, relying on enum order. Stages up
    /// to BuildGalacticCapitol, up to EstablishExoGalacticTransit, and up to FinalShowdown each
    /// give a different entry. Returns false when the story never started or the stage lies beyond
    /// FinalShowdown.
    /// </summary>
    public bool GenerateAppropriateWinJournalEntryIfAny()
    {
        //if they haven't tried to initiate the spire story, doesn't matter
        if ( this.Stage == FallenSpireStoryStage.StoryNotActive ) return false;

        // Each threshold is inclusive, and the earlier test has already taken lower stages.
        if ( this.Stage <= FallenSpireStoryStage.BuildGalacticCapitol )
        {
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_Win_AssistedGuerilla, -1 );
            return true;
        }
        if ( this.Stage <= FallenSpireStoryStage.EstablishExoGalacticTransit )
        {
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_Win_Empire, -1 );
            return true;
        }
        if ( this.Stage <= FallenSpireStoryStage.FinalShowdown )
        {
            JournalEntry.GenerateNewJournalEntry( JournalEntryType.FallenSpire_Win_Alliance, -1 );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts registered objects of one type that have finished building.
    /// </summary>
    public int GetStoryRelatedUnitTypeCountExcludingSelfBuildingUnits( ForegroundObjectType Type )
    {
        int count = 0;
        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
        {
            ForegroundObject fg = this.StoryRelatedObjects[i];
            if ( fg.UnitData.Immutable.Type == Type && !fg.IsSelfBuilding )
                count++;
        }
        return count;
    }

    /// <summary>
    /// Adds the incoming-wave alert to AlertList: a countdown while syncing with the CPA, otherwise
    /// a percentage once the counter reaches half the threshold. Survey marker notices go to
    /// Game.Instance.incomingWaveInfo instead.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        if ( MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA( false, this.AccumulatedEventWaveCounter, this.NextRawEventWaveSize ) )
        {
            // Time left runs to the golem sync target second and is clamped at zero for display.
            int timeLeft = MinorFactionLogic_BrokenGolems.Instance.SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
            AlertList.Add( new IncomingWaveInfo(
                Language.Current.GetValue( "IncomingEventAttackSyncCPA" ) + " " + 
                Configuration.ToMinutesString( timeLeft > 0 ? timeLeft : 0 ) + Language.Current.GetValue( "IncomingEventAttack_FallenSpireRelated" ),
                AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
        }
        else
        {
            // The shift halves the threshold: 10000 gives 5000, so a counter of 6000 shows 60%.
            // The zero check keeps a zero threshold from dividing by zero.
            int relativeBuildPointsTarget = this.NextRawEventWaveSize >> 1;
            bool eventAttackSoon = this.AccumulatedEventWaveCounter >= relativeBuildPointsTarget;
            if ( eventAttackSoon )
            {
                int percentage = this.NextRawEventWaveSize == 0 ? 0 : ((this.AccumulatedEventWaveCounter * 100) / this.NextRawEventWaveSize);
                AlertList.Add( new IncomingWaveInfo(
                    Language.Current.GetValue( "IncomingEventAttack" ) + " (" + percentage + "%)" + Language.Current.GetValue( "IncomingEventAttack_FallenSpireRelated" ),
                    AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
            }
        }

        // One notice per marker on a planet.
        for ( int i = 0; i < this.StoryRelatedObjects.Count; i++ )
        {
            ForegroundObject fg = this.StoryRelatedObjects[i];
            if ( fg.CurrentPlanet == null ) continue;

            // A marker that did not progress this second shows a plain signal notice. One that
            // progressed shows its remaining seconds, GameSecondsToSurvey minus
            // InternalBuildPoints, with special wording for the transit marker.
            if ( fg.UnitData.Immutable.GameSecondsToSurvey > 0 )
            {
                if ( !this.SurveyableObjectsSurveyedThisGameSecond.Contains( fg ) )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Current.GetValue( "SubspaceSignalOn" ) +
                        " " + fg.CurrentPlanet.Name, AlertsWindow.HARMLESS_TEXT_MESSAGE, fg.CurrentPlanet ) );
                }
                else
                {
                    string describe;
                    if ( fg.UnitData.Immutable.Type == ForegroundObjectType.FallenSpire_EstablishingExoGalacticTransitMarker )
                    {
                        describe = Language.Current.GetValue( "ExogalacticTransitNetworkEstablishedIn" ) + " " +
                        Configuration.ToTimespanString( ( fg.UnitData.Immutable.GameSecondsToSurvey - fg.InternalBuildPoints ) );
                    }
                    else
                    {
                        describe = Language.Current.GetValue( "SurveyOperationOn" ) +
                        " " + fg.CurrentPlanet.Name + " " + Language.Current.GetValue( "CompletesIn" ) + " " +
                        Configuration.ToTimespanString( ( fg.UnitData.Immutable.GameSecondsToSurvey - fg.InternalBuildPoints ) );
                    }

                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( describe,
                        AlertsWindow.HARMLESS_TEXT_MESSAGE, fg.CurrentPlanet ) );
                }
            }
        }
    }

    /// <summary>
    /// Health-bar label for a surveying object. It finds a marker on the same planet whose
    /// CanBeSurveyedByType is this object's type and that progressed this second, and returns that
    /// marker's remaining seconds as a timespan.
    /// </summary>
    public string GetLabelForRenderHealthPhaseOfStoryRelatedObject( ForegroundObject Obj )
    {
        // Nothing is shown for an object off-planet or still building.
        if ( Obj.CurrentPlanet == null ) return null;
        if ( Obj.IsSelfBuilding ) return null;

        ForegroundObject surveyor = null;
        for ( int i = 0; i < this.SurveyableObjectsSurveyedThisGameSecond.Count; i++ )
        {
            ForegroundObject testFG = this.SurveyableObjectsSurveyedThisGameSecond[i];
            if ( testFG.CurrentPlanet != Obj.CurrentPlanet ) continue;
            if ( testFG.UnitData.Immutable.CanBeSurveyedByType != Obj.UnitData.Immutable.Type ) continue;

            surveyor = testFG;
            break;
        }

        // Null also when no marker on this planet progressed this second.
        if ( surveyor == null ) return null;
        return Configuration.ToTimespanString( (surveyor.UnitData.Immutable.GameSecondsToSurvey - surveyor.InternalBuildPoints) );
    }

    /// <summary>
    /// Sums the positive IncrementsEventWaveCounterByThisPerMinute values over all registered
    /// objects, self-building ones included.
    /// </summary>
    public FInt GetSuperweaponMultiplierBasedOnCurrentState()
    {
        int basevalue = 0;
        for ( int i = 0; i < StoryRelatedObjects.Count; i++ )
        {
            ForegroundObject obj = StoryRelatedObjects[i];
            if ( obj.UnitData.Immutable.IncrementsEventWaveCounterByThisPerMinute <= 0 )
                continue;

            basevalue += obj.UnitData.Immutable.IncrementsEventWaveCounterByThisPerMinute;
        }

        // Fixed-point division keeps the fraction: a sum of 6000 gives 1.5 and 8000 gives 2.
        FInt increaseScaler = (FInt)basevalue / (FInt)4000;

        return increaseScaler;
    }

}
