/*
 * Part of the Game class that copies setup values into GameSettings, builds full-state save and
 * network sync strings, assigns per-planet AI strength, and queues commands for each turn.
 * DoSaveGame calls DoFullSync with IsForSave true and writes the returned text to disk; a host
 * network sync sends the same kind of text as a length notice followed by the payload.
 * RequestGameCommand fills ClientRequestedCommands, and SendTurnStarting drains and compresses
 * that queue once per turn. Images are cached in two static dictionaries, chosen by wrap mode:
 * LoadImageInner fills them and GetGameImage reads them. DoFullAISync clears the AI loop's pending
 * commands and rebuilds its view of planets, objects and plots.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

using ZenmevelExceptionHandling;

public partial class Game {
    /// <summary>
    /// Snapshots the lobby widgets from LobbyOptions.Instance and LobbyPlayer.Instance into the
    /// GameSettings Last* fields. Convert.ToInt32 on the seed textbox throws if the text is not a
    /// whole number that fits in an int, and nothing here catches that.
    /// </summary>
    public void CopyGameSetupFromLobbyWindowsToGameSettingsLastLobbyValues() {
        GameSettings settings = this.GameSettings;
        LobbyOptions LO = LobbyOptions.Instance;
        LobbyPlayer LP = LobbyPlayer.Instance;

        settings.LastNumberOfPlanets = LO.NumberOfPlanetsSelect.GetSelectedItem();
        settings.LastMapStyle = LO.MapStyleSelect.GetSelectedItem().Style;
        settings.LastCampaignType = LO.CampaignTypeSelect.GetSelectedItem().Type;
        settings.LastMapSeed = Convert.ToInt32(LO.MapSeedTextbox.GetText());
        settings.LastShipDifficulty = LO.ShipDifficultySelect.GetSelectedItem().Type;

        // The reused temp list is cleared first so an earlier call's selections cannot count. Each
        // Last* flag below is true only when that category's entry from
        // OptionalShipCategoryData.Dictionary is among the selected items.
        tempOptionalShipCategoryDatas.Clear();
        tempOptionalShipCategoryDatas.AddRange(LO.OptionalShipCategoryToggleSet.GetSelectedItems());
        settings.LastHasCloaking = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Cloaking]);
        settings.LastHasHeavyDefense = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.HeavyDefense]);
        settings.LastHasMines = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Mines]);
        settings.LastHasParasites = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Parasites]);
        settings.LastHasStarships = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Starships]);
        settings.LastHasTeleporting = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Teleporting]);
        settings.LastHasTractorBeams = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.TractorBeams]);
        settings.LastHasTurrets = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Turrets]);
        settings.LastHasCoreShieldGenerators = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.CoreShieldGenerators]);
        settings.LastHasSwallowers = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Swallowers]);
        settings.LastHasFastDrones = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.FastDrones]);
        settings.LastHasDireGuardianLairs = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.DireGuardianLairs]);
        settings.LastCombatStyle = LO.CombatStyleSelect.GetSelectedItem().Type;
        settings.LastUnitCapScaleType = LO.UnitCapScaleSelect.GetSelectedItem().Type;
        settings.LastPerformanceMode = LO.PerformanceModeSelect.GetSelectedItem().Mode;
        settings.LastFowType = LO.FogOfWarTypeSelect.GetSelectedItem().Type;
        settings.LastEnableCheats = LO.EnableCheatsToggle.GetIsOn();
        settings.LastShowsNonScoutedWormholeLinks = LO.ShowUnexploredPlanetsToggle.GetIsOn();

        //minor factions handled sort of differently
        for ( int i = 0; i < settings.LastAIMinorFactions.Length; i++ ) settings.LastAIMinorFactions[i] = 0;
        // The array was zeroed on the line above, so any faction left unselected reads 0. Each
        // selected pair writes its RightItem at the index of its faction type. Example: one
        // faction picked with value 3 gives 3 at that index and 0 everywhere else.
        foreach ( Pair<AIMinorFactionData, int> selected in LO.MinorFactionToggleSet.GetSelectedItems() ) settings.LastAIMinorFactions[(int)selected.LeftItem.Type] = selected.RightItem;
        
        //mods handled sort of differently
        for ( int i = 0; i < settings.LastAIMods.Length; i++ ) settings.LastAIMods[i] = false;
        // Same reset-then-mark pattern as the factions, but the values are booleans: only the
        // selected modifiers end up true.
        foreach ( AIModifierData selected in LO.AIModifierToggleSet.GetSelectedItems() ) settings.LastAIMods[(int)selected.Type] = true;

        settings.LastAutoAIProgressAmount = LO.AutoAIProgressAmountSelect.GetSelectedItem();
        settings.LastAutoAIProgressMinutes = LO.AutoAIProgressIntervalSelect.GetSelectedItem();

        //plots handled sort of differently
        for ( int i = 0; i < settings.LastFirstAIPlayerPlots.Length; i++ ) settings.LastFirstAIPlayerPlots[i] = 0;
        // Both AI players' plot arrays use the zero-then-fill pattern. The first control set feeds
        // the first array and the second set feeds the second.
        foreach ( Pair<AIPlotData, int> selected in LO.FirstAIPlayerPlotsToggleSet.GetSelectedItems() ) settings.LastFirstAIPlayerPlots[(int)selected.LeftItem.Type] = selected.RightItem;

        for ( int i = 0; i < settings.LastSecondAIPlayerPlots.Length; i++ ) settings.LastSecondAIPlayerPlots[i] = 0;
        foreach ( Pair<AIPlotData, int> selected in LO.SecondAIPlayerPlotsToggleSet.GetSelectedItems() ) settings.LastSecondAIPlayerPlots[(int)selected.LeftItem.Type] = selected.RightItem;

        // AI control set 0 fills the AI1 fields and set 1 fills AI2. Difficulty is stored as the
        // position of the selection in the widget. The other copy method stores the position
        // within Configuration.ValidPlayerAIDifficulties instead.
        settings.LastAI1Color = LP.AIPlayerControlSets[0].PlayerColorSelect.GetSelectedItem();
        settings.LastAI1Difficulty = LP.AIPlayerControlSets[0].PlayerAIDifficultySelect.GetIndexOfSelection();
        settings.LastAI1Handicap = LP.AIPlayerControlSets[0].PlayerHandicapSelect.GetSelectedItem();
        // The type list is rebuilt from scratch. It gets the primary selection's first AIType,
        // plus the secondary's first AIType only when EnabledExpansions[5] is set and a secondary
        // is selected. It therefore ends with one or two entries.
        settings.LastAI1Type.Clear();
        settings.LastAI1Type.Add(LP.AIPlayerControlSets[0].PlayerAITypeSelect.GetSelectedItem().AITypes[0]);
        if ( Game.Instance.Options.EnabledExpansions[5] ) {
            if ( LP.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.GetSelectedItem() != null ) {
                settings.LastAI1Type.Add(LP.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.GetSelectedItem().AITypes[0]);
            }
        }

        settings.LastAI2Color = LP.AIPlayerControlSets[1].PlayerColorSelect.GetSelectedItem();
        settings.LastAI2Difficulty = LP.AIPlayerControlSets[1].PlayerAIDifficultySelect.GetIndexOfSelection();
        settings.LastAI2Handicap = LP.AIPlayerControlSets[1].PlayerHandicapSelect.GetSelectedItem();
        settings.LastAI2Type.Clear();
        settings.LastAI2Type.Add(LP.AIPlayerControlSets[1].PlayerAITypeSelect.GetSelectedItem().AITypes[0]);
        if ( Game.Instance.Options.EnabledExpansions[5] ) {
            if ( LP.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.GetSelectedItem() != null ) {
                settings.LastAI2Type.Add(LP.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.GetSelectedItem().AITypes[0]);
            }
        }
    }
    /// <summary>
    /// Fills the same Last* fields from the running game instead of the lobby widgets, then writes
    /// the settings to disk.
    /// </summary>
    public void CopyGameSetupFromCurrentOptionsToGameSettingsLastLobbyValues() {
        GameSettings settings = this.GameSettings;
        CurrentOptions source = this.Options;
        //let's work off the sim, shall we?  it WILL speed the load

        int count = 0;
        // Only planets that are neither obstacles nor offroad count toward the planet total.
        for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
            if ( Game.Instance.planets[i].IsObstacle || Game.Instance.planets[i].IsOffroad )
                continue;
            count++;
        }

        int correctPlanetCount = -1;
        // Takes the last ValidPlanetCounts entry that comes before the first entry larger than
        // count. The first entry is always taken, even when it exceeds count. Example: entries 40,
        // 60, 80 and count 70 give 40, then 60, then stop at 80, so the result is 60. A count of
        // 30 gives 40. An empty list leaves -1.
        for ( int i = 0; i < Configuration.ValidPlanetCounts.Count; i++ )
        {
            if ( correctPlanetCount == -1 || Configuration.ValidPlanetCounts[i] <= count )
            {
                correctPlanetCount = Configuration.ValidPlanetCounts[i];
            }
            else
            {
                break;
            }
        }

        settings.LastNumberOfPlanets = correctPlanetCount;
        settings.LastMapStyle = source.MapStyle;
        settings.LastCampaignType = source.Campaign.Type;
        settings.LastMapSeed = Game.Instance.MapRandomSeed;
        settings.LastShipDifficulty = source.AvailableShips;
        settings.LastHasCloaking = source.HasCloaking;
        settings.LastHasHeavyDefense = source.HasHeavyDefense;
        settings.LastHasMines = source.HasMines;
        settings.LastHasParasites = source.HasParasites;
        settings.LastHasStarships = source.HasStarships;
        settings.LastHasTeleporting = source.HasTeleporting;
        settings.LastHasTractorBeams = source.HasTractorBeams;
        settings.LastHasTurrets = source.HasTurrets;
        settings.LastHasCoreShieldGenerators = source.HasCoreShieldGenerators;
        settings.LastHasSwallowers = source.HasSwallowers;
        settings.LastHasFastDrones = source.HasFastDrones;
        settings.LastHasDireGuardianLairs = source.HasDireGuardianLairs;
        settings.LastCombatStyle = source.CurrentCombatStyle;
        settings.LastUnitCapScaleType = source.UnitCapScale.Type;
        settings.LastPerformanceMode = source.Performance.Mode;
        settings.LastFowType = source.FowType;
        settings.LastEnableCheats = source.EnableCheats;
        settings.LastShowsNonScoutedWormholeLinks = source.ShowsNonScoutedWormholeLinks;

        // Each loop runs to the length of the settings array. The matching source array must be at
        // least that long, or indexing past its end throws.
        for ( int i = 0; i < settings.LastAIMinorFactions.Length; i++ ) settings.LastAIMinorFactions[i] = source.AIMinorFactions[i];
        for ( int i = 0; i < settings.LastAIMods.Length; i++ ) settings.LastAIMods[i] = source.AIMods[i];
        settings.LastAutoAIProgressAmount = source.AutoAIProgressAmount;
        settings.LastAutoAIProgressMinutes = source.AutoAIProgressMinutes;
        for ( int i = 0; i < settings.LastFirstAIPlayerPlots.Length; i++ ) settings.LastFirstAIPlayerPlots[i] = source.FirstAIPlayerPlots[i];
        for ( int i = 0; i < settings.LastSecondAIPlayerPlots.Length; i++ ) settings.LastSecondAIPlayerPlots[i] = source.SecondAIPlayerPlots[i];

        // Player slots 8 and 9 are read as the first and second AI. A null slot or a non-AI slot
        // leaves that AI's earlier Last* values untouched. Difficulty is only overwritten when the
        // player's value appears in ValidPlayerAIDifficulties.
        Player player = Game.Instance.players[8];
        if ( player != null && player.Type == PlayerType.AI ) {
            settings.LastAI1Color = player.Color;
            int index = Configuration.ValidPlayerAIDifficulties.IndexOf(player.AIDifficulty);
            if ( index >= 0 ) settings.LastAI1Difficulty = index;
            settings.LastAI1Handicap = player.HandicapInteger;
            settings.LastAI1Type.Clear();
            // All of the player's AI types are copied here, while the lobby path copies at most
            // two.
            settings.LastAI1Type.AddRange(player.AITypeData.AITypes);
        }
        player = Game.Instance.players[9];
        if ( player != null && player.Type == PlayerType.AI ) {
            settings.LastAI2Color = player.Color;
            int index = Configuration.ValidPlayerAIDifficulties.IndexOf(player.AIDifficulty);
            if ( index >= 0 ) settings.LastAI2Difficulty = index;
            settings.LastAI2Handicap = player.HandicapInteger;
            settings.LastAI2Type.Clear();
            settings.LastAI2Type.AddRange(player.AITypeData.AITypes);
        }

        // This path saves the settings itself. The lobby copy method above leaves saving to its
        // caller.
        settings.SaveToDisk();
    }

    /// <summary>
    /// Sets AIStrengthLevel on every planet whose ControllingPlayer matches OwnerPlanet's, using
    /// each planet's distance from human-held planets. A null owner planet changes nothing.
    /// </summary>
    public void CalculateAIStrengthsForPlanetOwnerSimOnly( Planet OwnerPlanet ) {
        if ( OwnerPlanet == null ) return;

        List<Planet> planetsControlledByHumans = new List<Planet>();
        foreach ( Planet p in Game.Instance.planets ) {
            Planet planet = p;
            // Player slots 0 through 7 are the human players. A negative ControllingPlayer, or
            // an AI slot (8 and up), is left out of the distance sources.
            if ( planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8 ) planetsControlledByHumans.Add(planet);
        }

        int ownerPlayerNumber = OwnerPlanet.ControllingPlayer;
        // planetsCopy2 refers to the same list object as Game.Instance.planets; no copy is made.
        List<Planet> planetsCopy2 = Game.Instance.planets;
        // Distances are measured from the human-held planets gathered above. Each planet's
        // DistanceFromOtherPlanet is read below, so this call must run before both loops.
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(OwnerPlanet.ControllingPlayer, false, false, false, planetsControlledByHumans.ToArray());
        // maxDistance becomes the largest DistanceFromOtherPlanet among the owner's planets. It
        // starts at 0, so an owner whose planets all sit at distance 0 keeps 0.
        int maxDistance = 0;
        foreach ( Planet p in planetsCopy2 ) {
            Planet planet = p;
            if ( planet.ControllingPlayer != ownerPlayerNumber ) continue;
            if ( maxDistance < planet.DistanceFromOtherPlanet ) maxDistance = planet.DistanceFromOtherPlanet;
        }
        int reverseDist = 0;
        foreach ( Planet p in planetsCopy2 ) {
            Planet planet = p;
            if ( planet.ControllingPlayer != ownerPlayerNumber ) continue;
            // Measures how far below the maximum distance this planet sits. Planets close to
            // human-held planets get a large value here.
            reverseDist = maxDistance - planet.DistanceFromOtherPlanet;
            // Floors reverseDist at 2, so the farthest planets never reach 0 before the inversion.
            // With maxDistance 10, a planet at distance 9 gives 1, is raised to 2,
            // scales to 20, and ends at 80.
            if ( reverseDist < 2 ) reverseDist = 2;
            // Rescales the distance into a 0 to 100 band against the farthest owned planet.
            // Example: maxDistance 10, distance 3 gives reverseDist 7, so 70, then 100 - 70 = 30.
            // The nearest planets get the lowest strength after the inversion. If maxDistance is
            // 0, every owned planet sits at distance 0 and the divide is by zero.
            planet.AIStrengthLevel = ((FInt)reverseDist / (FInt)maxDistance * 100).IntValue;
            // The clamp catches cases where reverseDist exceeds maxDistance. Example: maxDistance
            // 1 and distance 0 give reverseDist 1, which is raised to 2. That scales to 200,
            // clamps to 100, and inverts to strength 0.
            if ( planet.AIStrengthLevel > 100 ) planet.AIStrengthLevel = 100;
            planet.AIStrengthLevel = 100 - planet.AIStrengthLevel; //higher reverseDist = lower strength
        }
    }
    
    /// <summary>
    /// Builds the full state with IsForSave true, which skips the host check, the AI stop and every
    /// network send. It then replaces any existing file with that text. Errors from the file steps
    /// show a popup instead of propagating. The chat notice and the menu hiding still run
    /// afterward, whether or not the write succeeded.
    /// </summary>
    public void DoSaveGame( string Filename, bool ShowDialogs ) {
        bool DoCompression = Instance.GameSettings.CompressSavegames;
        string message = DoFullSync( true, false, -1, DoCompression );
        try {
            string dir = Path.GetDirectoryName( Filename );
            if ( !Directory.Exists( dir ) ) Directory.CreateDirectory( dir );
            // AppendTextToFile appends, so the old file is deleted first; without this the new
            // save would be tacked onto the old one.
            if ( File.Exists( Filename ) ) File.Delete( Filename );
            // With compression on, the file starts with a plain-text line holding "COMP" and the
            // game version, and the compressed payload follows it.
            if ( DoCompression ) Configuration.AppendTextToFile( Filename, "COMP " + Game.GameVersionString + "\n" );
            Configuration.AppendTextToFile( Filename, message );
        } catch ( Exception e ) {
            Game.Instance.ShowModelessPopup( Language.Current.GetValue( "SaveFailedT" ), Language.Current.GetValue( "SaveFailed1" ) + "\n" + e );
        }
        message = null; //not hopeful, but maybe this'll let it get GC'd quicker
        
        if ( ShowDialogs ) {
            // The chat text is the local player number, a pipe, and then the localized saving
            // message wrapped around the bare file name.
            Game.Instance.SendIngameChat( Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) + "|" + Language.Current.GetValue( "Saving1" ) + Path.GetFileName( Filename ) + Language.Current.GetValue( "Saving2" ), true );
        }
        InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
        SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
    }

    
    
    
    //network state synchronization
    public string DoFullSync( bool IsForSave, bool SendBeginFromLobby, int JustForPlayerNumber, bool DoCompression ) {
        // Serializes the whole game into one string. That string is returned for saving, or sent
        // as a network sync when IsForSave is false. A non-host asking for a network sync gets an
        // empty string and nothing is sent.
        if ( !IsGameHostNonSim && !IsForSave ) return ""; //can't send a full sync if you aren't the host!  at all!  this is especially true for sim!

        // The AI loop is stopped only for network syncs; a save leaves it running.
        if ( !IsForSave ) AILoop.Instance.IsAIRunning = false;
        Configuration.PrepareForGarbageCollection(true);
        GC.Collect();
        
        //make a good faith effort to size it more or less exactly correct, to help out our router a bit
        int foregroundLimit = globalFgObjectsInternal.Values.Count * 145; //145 is starting low enough to be safe-ish, 150 is a bit too close
        int sizeLimit = ( 290 * planets.Count ) + foregroundLimit + 6000; //290~ per planet is a bit much, 200 maybe safer, we end up around 230 for a fully normalized game //also added 6000 because with low planet counts and campaigns, we can go much higher!
        StringBuilder sb = new StringBuilder( sizeLimit );
        // Sections follow in a fixed order, each opened with its own message header. The order is:
        // versions, clear-game plus turn, options, players, planets, legacy journal, journal,
        // galaxy-wide state, foreground objects, and then the closing trailer.
        sb.Append( GameVersion.ToString() ).Append( "|" ).Append( GameVersionInternal.ToString() );
        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_ClearEntireGame ); //to clear out all sims (we do this here so we don't have to use the special object guids)
        sb.Append( Game.Instance.Turn );

        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncOptions );
        Options.CreateStateString(sb);

        foreach ( Player p in players ) {
            NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncPlayer );
            p.CreateStateString( sb );
        }

        foreach ( Planet p in planets ) {
            NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncPlanet );
            p.CreateStateString( sb );
        }


        foreach ( LegacyJournalEntry lje in LegacyJournalEntries ) {
            NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncLegacyJournalEntry );
            lje.CreateStateString( sb );
        }

        for ( int i = 0; i < JournalEntries.Count; i++ ) {
            NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncJournalEntry );
            JournalEntries[i].SerializeToStringBuilder( sb );
        }


        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncGalaxyWideStateVariables );
        //XXX HAX this is a gigantic mess.  Very bad coding, to have to track all of this here
        //but the alternative was creating like 5 total messages per planet, which is not ideal
        //so we could possibly restructure everything like for how we do the planet strings, but that would be fairly drastic... :(
        bool dirtyState = true; //if they're all fine, we just skippy right past to the next thing!
        for ( int i = 0; i < AIMinorFactionData.List.Count; i++ ) {
            AIMinorFactionData factionData = AIMinorFactionData.List[i];
            if ( factionData.SerializeStateToStringBuilder( sb, !dirtyState ) ) dirtyState = false;
        }
        for ( int i = 0; i < AIPlotData.List.Count; i++ ) {
            AIPlotData plotData = AIPlotData.List[i];
            if ( plotData.SerializeStateToStringBuilder( sb, !dirtyState ) ) dirtyState = false;
        }
        if(!dirtyState) sb.Append( '@' );
        // Each named block that follows is written as name, "|1|", then its data, and a '@'
        // separates it from the next block.
        sb.Append( "HackingState" ).Append( "|" ).Append( "1" ).Append( "|" );
        HackingLogic.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "SpecialForcesState" ).Append( "|" ).Append( "1" ).Append( "|" );
        SpecialForcesLogic.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "CounterChampionDirtyTricksLogic" ).Append( "|" ).Append( "1" ).Append( "|" );
        CounterChampionDirtyTricksLogic.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "SpecialLogic_WaitingThreat" ).Append( "|" ).Append( "1" ).Append( "|" );
        SpecialLogic_CoreGameShenanigans.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "ThreatFleetState" ).Append( "|" ).Append( "1" ).Append( "|" );
        ThreatFleetLogic.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "StrategicReservesState" ).Append( "|" ).Append( "1" ).Append( "|" );
        StrategicReservesLogic.Instance.SerializeStateToStringBuilder( sb );
        sb.Append( '@' );
        sb.Append( "OffroadScenarioState" ).Append( "|" ).Append( "1" ).Append( "|" );
        // Offroad scenario data goes through a ZenmevelSerializationBuffer. The buffer's text is
        // then appended to the builder.
        ZenmevelSerializationBuffer SerializeBuffer = new ZenmevelSerializationBuffer();
        OffroadScenarioLogic.Instance.SerializeScenarioDataTo( SerializeBuffer );
        sb.Append( SerializeBuffer.ToString() );
        sb.Append( '@' );
        // The elapsed-seconds block is the last one in this section, so no '@' follows it.
        sb.Append( "NonSimRealSecondsElapsedDuringGame" ).Append( "|" ).Append( "1" ).Append( "|" ).Append( Instance.NonSimRealSecondsElapsedDuringGame );
        
        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_StartSyncForegroundObjects );
        sb.Append( 11.ToString() );
        // Every foreground object gets its own header. HasHadDesync is passed to each object's
        // serializer.
        foreach ( ForegroundObject fgo in globalFgObjectsInternal.Values ) {
            NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncSingleForegroundObject );
            fgo.CreateStateString( sb, this.HasHadDesync );
        }
        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_FinishSyncForegroundObjects );

        // Without a tutorial the trailer carries 0, -1, -1. With one, stepNumber is the
        // InternalStepNumber of the first entry in Steps, or -1 if Steps is empty.
        int hasTutorial = 0;
        int tutorialNumber = -1;
        int stepNumber = -1;
        if ( CurrentTutorial != null ) {
            hasTutorial = 1;
            tutorialNumber = (int)CurrentTutorial.InternalTutorialNumber;
            if ( hasTutorial == 1 && CurrentTutorial.Steps.Count > 0 )
                stepNumber = CurrentTutorial.Steps[0].InternalStepNumber;
        }

        // The trailer is pipe-separated. Its fields are Turn, GameSecond, the three tutorial
        // fields, a second Turn, the last paid resource second, the map seed, and "A" followed by
        // the last checked game second.
        NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_SyncComplete );
        sb.Append( Turn ).Append( "|" );
        sb.Append( GameSecond ).Append( "|" );
        sb.Append( hasTutorial ).Append( "|" );
        sb.Append( tutorialNumber ).Append( "|" );
        sb.Append( stepNumber ).Append( "|" );
        // This second Turn only keeps the field positions stable. Removing it shifts every later
        // field the reader parses. The last game second whose income was paid goes after it
        // (older saves hold 0 there, so their first cycle pays that second again), and the last
        // one whose per-second events ran goes on the "A" after the seed (older saves hold "A"
        // alone, read as 0, so their first cycle runs that second's events again).
        sb.Append( Turn ).Append( "|" ); //old option, no longer used
        sb.Append( LastResourceGameSecondSim ).Append( "|" );
        sb.Append( MapRandomSeed ).Append( "|" );
        sb.Append( "A" ).Append( LastGameSecondCheckedPerGameSecondEvents ).Append( "|" );
        
        // Options are serialized a second time here, after the trailer fields. The first copy came
        // right after the C_SyncOptions header. The string then ends with "|T1".
        Options.CreateStateString(sb);

        sb.Append( "|" ).Append( "T1" );
        // The begin-from-lobby header is added at the very end, and only when the caller asks for
        // it.
        if ( SendBeginFromLobby ) NetworkServerWrapper.Instance.AppendMessageHeader( sb, NetworkMessageType.C_BeginGameFromLobby );
        string fullMessage = sb.ToString();
        // The builder reference is dropped before the collection so its buffer can be reclaimed.
        // Until then both the builder and the finished string are held in memory.
        sb = null;
        GC.Collect();

        string finalMessage = fullMessage;
        // Compression applies to both saves and network syncs. The length sent below is that of
        // the compressed text.
        if ( DoCompression ) finalMessage = Compressor.CompressStringGZip( fullMessage, false );
        if ( !IsForSave ) {
            // A negative JustForPlayerNumber sends to everyone. Otherwise only that player gets
            // the length notice and the payload.
            if ( JustForPlayerNumber < 0 ) NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_PreSync, finalMessage.Length.ToString() );
            else NetworkServerWrapper.Instance.SendPerPlayerMessage( true, NetworkMessageType.C_PreSync, finalMessage.Length.ToString(), JustForPlayerNumber );

            // The divisor is passed as the last argument of the send. The NOverN settings divide
            // the message length by N and apply a floor. Example: NOver1200 with 600000 characters
            // gives 500, while 120000 characters gives 100, which is raised to 200. A setting that
            // matches no case leaves 1.
            int divisor = 1;
            switch ( this.GameSettings.NetworkSyncSize ) {
                case NetworkSyncSize.One: divisor = 1; break;
                case NetworkSyncSize.OneHundred: divisor = 100; break;
                case NetworkSyncSize.OneThousand: divisor = 1000; break;
                case NetworkSyncSize.NOver1200: divisor = finalMessage.Length / 1200; if ( divisor < 200 ) divisor = 200; break;
                case NetworkSyncSize.NOver1600: divisor = finalMessage.Length / 1600; if ( divisor < 150 ) divisor = 150; break;
                case NetworkSyncSize.NOver2000: divisor = finalMessage.Length / 2000; if ( divisor < 100 ) divisor = 100; break;
                case NetworkSyncSize.NOver2400: divisor = finalMessage.Length / 2400; if ( divisor < 50 ) divisor = 50; break;
                case NetworkSyncSize.NOver400: divisor = finalMessage.Length / 400; if ( divisor < 200 ) divisor = 200; break;
                case NetworkSyncSize.NOver800: divisor = finalMessage.Length / 800; if ( divisor < 800 ) divisor = 800; break;
            }

            if ( JustForPlayerNumber < 0 ) NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_FullSync, finalMessage, divisor );
            else NetworkServerWrapper.Instance.SendPerPlayerMessage( true, NetworkMessageType.C_FullSync, finalMessage, JustForPlayerNumber, divisor );
        }
        GC.Collect();

        // The returned text is what DoSaveGame writes. For network syncs it has already been sent
        // by this point.
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        return finalMessage;
    }

    //actual game

    #region IsTrialMode
    public bool IsTrialModeLocal {
        // True when the base game is in trial, or when any expansion entry from index 1 onward is
        // TrialOnly. Index 0 is never checked. A null status array leaves only the base-game
        // check.
        get {
            if ( this.IsTrialModeBaseGame ) {
                return true;
            }
            if ( Game.ExpansionStatusesInternal != null ) {
                for ( int i = 1; i < Game.ExpansionStatusesInternal.Length; i++ ) {
                    if ( Game.ExpansionStatusesInternal[i] == ExpansionsStatus.TrialOnly ) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool IsTrialModeEffective {
        // Extends the local check to the whole game: a single trial player in the players array
        // makes the game count as trial.
        get {
            if ( this.IsTrialModeLocal )
                return true;
            if ( this.players != null ) {
                Player[] array = this.players;
                for ( int i = 0; i < array.Length; i++ ) {
                    Player player = array[i];
                    if ( player.IsTrialPlayer )
                        return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region sprites
    //Sprite * 
    public SpriteObjectList GetSpriteListForImage(IGameImage Img)
    {
        // Once the image passes the checks, the result is always the spriteObjectList field;
        // nothing in it depends on which image was passed.
        if (Img == null || !Img.IsTextureReady)
            return null;

        // One repair attempt is made, then the sizes are checked again. An image still at zero
        // width or height yields null.
        if (Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0)
        {
            //attempt a fix, point it at these guys who hopefully have it loaded...
            Img.TryToRepairMissingTexture();

            if (Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0)
            {
                //We've already sent people to log, now return null
                return null;
            }
        }

        return spriteObjectList;
    }

    //SpriteObjectNone * 
    public SpriteObjectNone GetSpriteNoneForImage( IGameImage Img, bool UseDrawMeshNow ) {
        SpriteObjectList SL = GetSpriteListForImage( Img );
        if ( SL == null ) return null;
        // UseDrawMeshNow returns the list's single direct instance, while the other path takes the
        // next object from the list. The Basic and Extended methods below follow the same pattern.
        if ( UseDrawMeshNow ) return SL.SpriteObjectNoneDirect;
        return SL.GetNextSpriteObjectNone();
    }

    //SpriteObjectBasic * 
    public SpriteObjectBasic GetSpriteBasicForImage( IGameImage Img, bool UseDrawMeshNow ) {
        SpriteObjectList SL = GetSpriteListForImage( Img );
        if ( SL == null ) return null;
        if ( UseDrawMeshNow ) return SL.SpriteObjectBasicDirect;
        return SL.GetNextSpriteObjectBasic();
    }

    //SpriteObjectExtended *
    public SpriteObjectExtended GetSpriteExtendedForImage( IGameImage Img, bool UseDrawMeshNow ) {
        SpriteObjectList SL = GetSpriteListForImage( Img );
        if ( SL == null ) return null;
        if ( UseDrawMeshNow ) return SL.SpriteObjectExtendedDirect;
        return SL.GetNextSpriteObjectExtended();
    }
    #endregion

    /// <summary>
    /// Counts the images in GameImage.LoadingGameImages, the static collection of images still
    /// loading.
    /// </summary>
    public int RemainingItems { get { return GameImage.LoadingGameImages.Count; } }
    public void ProcessProducerConsumerQueue() {
    }

    public bool InvokeRequired {
        get {
            // True whenever the calling thread is not the stored MainThread.
            return MainThread != Thread.CurrentThread;
        }
    }

    public bool PlatformSupportsInGameResolutionChanges {
        get { return true; }
    }

    #region loading images
    //GameImage * //use the quicker one when possible
    public GameImage LoadImage( string TextureLookupName,bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode ) {
        // Same as the fuller overload, with high-priority loading turned off.
        return LoadImage( TextureLookupName, LoadImmediately, false, Compression, WrapMode );
    }

    //GameImage * //use the quicker one when possible
	public GameImage LoadImage( string TextureLookupName, bool LoadImmediately, bool IsHighPriorityLoad, CompressionType Compression, TextureWrapMode WrapMode ) {
        // Forwards with IsRaw false; LoadImageRaw below is the path that passes true.
        return LoadImageInner( TextureLookupName, false, Compression, LoadImmediately, IsHighPriorityLoad, WrapMode );
    }

    //GameImage * //use the quicker one when possible
	public GameImage LoadImageInner( string TextureLookupName, bool IsRaw, CompressionType Compression, bool LoadImmediately, bool IsHighPriorityLoad, TextureWrapMode WrapMode ) {
        // Clamp images live in one dictionary and every other wrap mode shares the repeat
        // dictionary. The same name can therefore map to two different images. A cache hit is
        // returned as-is: the raw flag, compression, priority and load-now arguments are not
        // applied to it.
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesClamp[TextureLookupName];
        } else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesRepeat[TextureLookupName];
        }

		// The new image is stored in its cache before any loading starts. It is queued for loading
		// only when LoadImmediately is true; otherwise the caller must load it later.
		GameImage aImg = new GameImage( TextureLookupName, IsRaw, Compression, WrapMode, true, LoadImmediately );
        aImg.IsHighPriorityLoad = IsHighPriorityLoad;

        if ( WrapMode == TextureWrapMode.Clamp )
            GameImage.GameImagesClamp[TextureLookupName] = aImg;
        else
		    GameImage.GameImagesRepeat[TextureLookupName] = aImg;

        if ( LoadImmediately )
		    aImg.QueueForLoading();
        return aImg;
    }
    public GameImage LoadImageRaw( string TextureLookupName, bool LoadImmediately, bool IsHighPriorityLoad, CompressionType CompressionType, TextureWrapMode WrapMode ) {
        return LoadImageInner( TextureLookupName, true, CompressionType, LoadImmediately, IsHighPriorityLoad, WrapMode );
    }

    /// <summary>
    /// Pure lookup: returns null when the name is not cached and never creates an image.
    /// </summary>
    public GameImage GetGameImage( string TextureLookupName, TextureWrapMode WrapMode ) {
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesClamp[TextureLookupName];
        } else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesRepeat[TextureLookupName];
        }
        return null;
    }

    /// <summary>
    /// Like the lookup above, but an existing non-null image is also queued for loading when
    /// LoadImmediately is true.
    /// </summary>
    public GameImage GetGameImage( string TextureLookupName, bool LoadImmediately, TextureWrapMode WrapMode ) {
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) ) {
                GameImage aImg = GameImage.GameImagesClamp[TextureLookupName];
                if ( LoadImmediately && aImg != null ) aImg.QueueForLoading();
                return aImg;
            }
        } else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) ) {
                GameImage aImg = GameImage.GameImagesRepeat[TextureLookupName];
                if ( LoadImmediately && aImg != null ) aImg.QueueForLoading();
                return aImg;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends this client's per-turn status and any queued commands to the server. It runs once per
    /// turn, and ClientRequestedCommands is empty after it has run.
    /// </summary>
    public void SendTurnStarting( int OverridingTurn, bool SkipRandom ) {
        string aString = "";
        if ( ClientRequestedCommands.Count > 0 ) {
            //called every turn, as it must be, it will happen in Processing
            this.SendTurnStarting_commandBuffer.Clear();
            foreach ( GameCommand command in ClientRequestedCommands ) {
                if ( command.AICommand > 0 ) {
                    // The counters reset to 0 once they pass two billion, before the increment, so
                    // they stay below int.MaxValue. A command with AICommand above 0 counts as an
                    // AI command.
                    if ( Game.AICommandSentCount > 2000000000 ) Game.AICommandSentCount = 0;
                    Game.AICommandSentCount++;
                } else {
                    if ( Game.CommandSentCount > 2000000000 ) Game.CommandSentCount = 0;
                    Game.CommandSentCount++;
                }
                // Each command becomes one newline-terminated line in the reused buffer. The whole
                // buffer is gzip-compressed into a single string.
                command.WriteStateString( this.SendTurnStarting_commandBuffer );
                this.SendTurnStarting_commandBuffer.Add( '\n' );
            }
            aString = Compressor.CompressStringGZip(this.SendTurnStarting_commandBuffer.ToString(), true );
            ClientRequestedCommands.Clear();
        }
        StringBuilder sb = new StringBuilder();
        // Only players in the game are listed, joined by " : ". Human players also report energy,
        // metal and knowledge. Example: "P0 Sc10 Sh5 En3 Ma100 Kn50".
        foreach ( Player player in players ) {
            if ( player.GetIsHumanOrAIPlayerInTheGame() ) {
                if ( sb.Length > 0 ) sb.Append( " : " );
                sb.Append( "P" ).Append( player.Number );
                sb.Append( " Sc" ).Append( player.Score );
                sb.Append( " Sh" ).Append( player.AllMyShipCount );
                if ( player.Type == PlayerType.Player ) {
                    sb.Append( " En" ).Append( player.NetEnergy );
                    sb.Append( " Ma" ).Append( player.StoredMetal );
                    sb.Append( " Kn" ).Append( player.StoredKnowledge );
                }
            }
        }
        // Drawing from GameRandomSim advances that generator, so SkipRandom or a null generator
        // sends 0 and leaves the generator untouched.
        sb.Append( " : Rd" ).Append( (!SkipRandom && GameRandomSim != null) ? GameRandomSim.Next() : 0 );
        sb.Append( " : Ash" ).Append( AggregateShipHash.ToString() );
        sb.Append( "|" );
        // A negative OverridingTurn falls back to ProcessingTurn.
        sb.Append( OverridingTurn >= 0 ? OverridingTurn : ProcessingTurn );
        sb.Append( "|" );
        sb.Append( aString );
        sb.Append( "|" );
        sb.Append( IsTrialMode );
        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_TurnStarting, sb.ToString() );
    }
    #endregion


    /// <summary>
    /// Queues a command for the next SendTurnStarting. Commands are dropped while exporting the
    /// unit chart, and so are commands with null Data.
    /// </summary>
    public void RequestGameCommand( GameCommand Command ) {
        if ( IsExportingUnitRelativeChart ) return;
        if ( Command.Data == null ) return;

        if ( Command.AICommand <= 0 ) { // don't redundancy obfuscate AI commands.  actually, don't redundancy obfuscate non-global commands
            GameCommand gameCommand;
            for ( int i = 0; i < ClientRequestedCommands.Count; i++ ) {
                gameCommand = ClientRequestedCommands[i];
                // A non-AI command replaces the first queued non-AI command that
                // IsRedundantCommand matches. It overwrites that command's Data, AICommand and
                // Type, keeping its place in the queue. It only grows the queue when no match
                // exists.
                bool redundant = gameCommand.AICommand <= 0 && gameCommand.IsRedundantCommand( Command );
                if ( redundant ) {
                    if ( Game.RedundantCommandCount > 2000000000 ) Game.RedundantCommandCount = 0; //safety
                    Game.RedundantCommandCount++;
                    gameCommand.Data = Command.Data; //use most recent data
                    gameCommand.AICommand = Command.AICommand;
                    gameCommand.Type = Command.Type;
                    return;
                }
            }
        }
        ClientRequestedCommands.Add( Command ); //queue it for sending upon next turn
    }

    /// <summary>
    /// Hosts never ping. Clients send at most one ping per two seconds of wall-clock time.
    /// </summary>
    public void PingServer() {
        if ( IsGameHostNonSim ) return;
        if ( ( DateTime.Now - LastServerPing ).TotalSeconds < 2 ) return; //too soon
        LastServerPing = DateTime.Now;
        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_PingServer, "" );
    }

    #region SetDebugText

    public void SetDebugText( string Text ) {
        DebugText = Text;
    }

    #endregion

    /// <summary>
    /// Rebuilds the AI loop's state from scratch and records GameSecond as the last full AI sync.
    /// Any acquired command list is emptied and released, and queued commands are cleared before
    /// new ones are added. The completion markers are queued after their data: planets first, then
    /// units and plots, then FullSyncComplete.
    /// </summary>
    public void DoFullAISync() {
        try {
            LastFullAISyncGameSecond = GameSecond;
            List<AICommand> cmds = AILoop.Instance.AcquireAICommands( true, 10000 );
            if ( cmds != null ) {
                cmds.Clear();
                AILoop.Instance.ReleaseAICommands( true );
            }
            AILoop.Instance.QueuedCommands.Clear();

            
            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.SyncUnitScale, new UnitCapScaleData( Game.Instance.Options.UnitCapScale.Type ) ) );
            for ( int i = 0; i < this.planets.Count; i++ ) {
                AIPlanet.SendStateToAI( this.planets[i] );
            }

            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.PlanetSyncComplete ) );

            foreach ( ForegroundObject obj in globalFgObjectsInternal.Values ) {
                AIUnit.SendMissionDataToAI( obj );
                AIUnit.SendStateToAI( obj );
                // Clearing the refresh flag here marks each object's full state as already sent to
                // the AI.
                obj.IsAIRefreshNeededNonSim = false;
            }
            foreach ( Player player in Game.Instance.players ) player.SendPlotsToAI();
            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.FullSyncComplete ) );

            AILoop.Instance.SendAllQueuedAICommands( true );
            AILoop.Instance.SendAllQueuedAIUnitUpdates( false );
        } catch ( Exception e ) {
            throw new Exception( e.ToString() );
        }
    }




    //voice commands
    public void SendAIVoiceCommand( AIVoiceCommand Command ) {
        // Voice commands go through RequestGameCommand, with the enum value filled in as an int.
        // They are therefore subject to the same coalescing and are sent with the next turn.
        GameCommand command = GameCommand.Create( GameCommandType.PlayAIVoiceCommandServer, false );
        command.Fill( (int)Command );
        this.RequestGameCommand( command );
    }
}
