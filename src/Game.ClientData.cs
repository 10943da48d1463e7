using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Messages from the host to this process (and, on the host, the ones it sends itself), and the
/// reading of a full sync. A save file is the same full sync written out, so loading a game reads
/// it through here too (ContinueLoadingGame feeds it line by line via ClientReceivingEncodedData).
/// </summary>
public partial class Game
{
    /// <summary>The foreground object format version announced by C_StartSyncForegroundObjects.</summary>
    private int clientReceivingData_fgSyncVersion = 0;
    /// <summary>Objects read in this sync whose links to other objects still have to be made.</summary>
    private readonly List<ForegroundObject> clientReceivingData_objectsToLink = new List<ForegroundObject>();

    public void ClientReceivingData( NetworkMessageType Type, string Message )
    {
        try
        {
            string[] parts;
            switch ( Type )
            {
                #region Connecting and the lobby
                case NetworkMessageType.C_LobbyPlayerNameCheck:
                    // The host asks who is connecting: "name|trial|expansions" (see AssignNumberToPlayer).
                    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyPlayerConnecting,
                        this.GameSettings.CurrentPlayerName + "|" + this.IsTrialModeLocal + "|" + this.GetLocalExpansionsForLobby() );
                    break;
                case NetworkMessageType.C_LobbyVersionCheck:
                    // The host's version comes first; a different version cannot play together.
                    parts = Message.Split( '|' );
                    if ( Convert.ToInt32( parts[0] ) != GameVersion )
                        this.ClientDisconnectedFromServer( "GameVersion " + parts[0] + " / " + GameVersion );
                    break;
                case NetworkMessageType.C_LobbyPlayerNumberAssigned:
                    {
                        // "number|name|options": take the slot under our profile, then introduce
                        // ourselves; the lobby opens in place of the connection status.
                        parts = Message.Split( '|' );
                        int number = Convert.ToInt32( parts[0] );
                        this.SetLoggedInLocalPlayerNumberAs( number );
                        Player me = this.players[number];
                        me.Type = PlayerType.Player;
                        me.IsConnected = true;
                        me.Name = parts[1];
                        me.Color = this.GameSettings.CurrentProfile.PreferredColor;
                        this.Options.ReadStateString( parts[2], false );
                        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyPlayerInit,
                            ColorMath.SerializeToInt( me.Color ) + "|" + me.Name + "|" + this.IsTrialModeLocal + "|" + this.GetLocalExpansionsForLobby() );
                        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        this.InLobby = true;
                    }
                    break;
                case NetworkMessageType.C_ReconnectPlayer:
                    // "number|name": back into a game in progress, which the host then syncs to us.
                    parts = Message.Split( '|' );
                    this.SetLoggedInLocalPlayerNumberAs( Convert.ToInt32( parts[0] ) );
                    this.FreezeGameLoop = true;
                    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RequestFullSync, "" );
                    break;
                case NetworkMessageType.C_LobbyGameIsFull:
                case NetworkMessageType.C_ForceDisconnect:
                    this.ClientDisconnectedFromServer( Message );
                    break;
                case NetworkMessageType.C_LobbyPlayerUpdate:
                    this.ReadLobbyPlayerUpdate( Message );
                    break;
                case NetworkMessageType.C_LobbyReadinessUpdate:
                    {
                        parts = Message.Split( '|' );
                        int number = Convert.ToInt32( parts[0] );
                        this.players[number].IsReadyToStart = Convert.ToBoolean( parts[1] );
                        LobbyPlayer.Instance.UpdatePlayerReadinessFromData( number );
                    }
                    break;
                case NetworkMessageType.C_LobbyMapUpdate:
                    // "planets|seed|isFirst|style|campaign"; the host has already built it.
                    if ( this.IsGameHostNonSim )
                        break;
                    parts = Message.Split( '|' );
                    LobbyOptions.Instance.GenerateMap( Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[0] ),
                        (MapStyle)Convert.ToInt32( parts[3] ), (CampaignType)Convert.ToInt32( parts[4] ), Convert.ToBoolean( parts[2] ) );
                    break;
                case NetworkMessageType.C_LobbyGameOptionsUpdate:
                    if ( !this.IsGameHostNonSim )
                        this.Options.ReadStateString( Message, true );
                    break;
                case NetworkMessageType.S_LobbyChatMessage:
                    this.AddLobbyMessage( Message, false );
                    break;
                case NetworkMessageType.C_LobbyPlanetControlChange:
                    parts = Message.Split( '|' );
                    this.planets[Convert.ToInt32( parts[0] )].SetControllingPlayer( Convert.ToInt32( parts[1] ) );
                    break;
                case NetworkMessageType.C_LobbyPlanetBonusShipChange:
                    parts = Message.Split( '|' );
                    this.planets[Convert.ToInt32( parts[0] )].StartingBonusShipType = (ShipType)Convert.ToInt32( parts[1] );
                    break;
                #endregion

                #region The game in progress
                case NetworkMessageType.C_TurnTimer:
                    {
                        // The next turn: "turn|gameSecond|seed|commands|fullRun|cycles|speed|addedCycles".
                        // Turn itself moves on when the simulation takes the turn off NextTurns.
                        this.NextTurns.Add( new NextTurnData( Message ) );
                        this.WaitingOnNextTurn = false;
                        this.ConsecutiveTurnCount++;
                        this.LastTurnEnd = DateTime.Now;
                    }
                    break;
                case NetworkMessageType.S_ChatMessage:
                    this.AddIngameChatMessageRaw( Message, false );
                    break;
                case NetworkMessageType.C_ReportPause:
                    // A request to toggle pause: a running game pauses at the next turn boundary
                    // (see RunNextCycle); a paused one runs again at once.
                    if ( this.RunStatus == RunStatus.Paused )
                    {
                        this.IsPausing = false;
                        this.SetRunStatus( RunStatus.Running, false );
                    }
                    else if ( this.RunStatus == RunStatus.Running )
                        this.IsPausing = !this.IsPausing;
                    break;
                case NetworkMessageType.C_PingResponse:
                    this.LastServerPing = DateTime.Now;
                    break;
                case NetworkMessageType.C_SetNetworkChange:
                    this.AddedNetworkCycles += Convert.ToInt32( Message );
                    if ( this.AddedNetworkCycles < 0 )
                        this.AddedNetworkCycles = 0;
                    break;
                case NetworkMessageType.C_LoadProgress:
                    this.CurrentMultiStageProcessMessage = Message;
                    break;
                case NetworkMessageType.C_HasHadDesync:
                    this.HasHadDesync = true;
                    break;
                case NetworkMessageType.C_GameBeingGeneratedByHost:
                    this.FreezeGameLoop = true;
                    break;
                #endregion

                #region Full sync
                case NetworkMessageType.C_PreSync:
                    // The length of the sync that follows in parts; the client joins the parts
                    // until it has this much.
                    this.FreezeGameLoop = true;
                    NetworkClientWrapper.Instance.workingExpectedMessageLength = Convert.ToInt32( Message );
                    NetworkClientWrapper.Instance.workingExpectedMessageLabelText = Language.Current.GetValue( "LoadingGame3" );
                    break;
                case NetworkMessageType.C_FullSync:
                    this.ReadWholeFullSync( Message );
                    break;
                case NetworkMessageType.C_ClearEntireGame:
                    this.FreezeGameLoop = true;
                    this.ClearEntireGame( false, false );
                    this.Turn = Convert.ToInt32( Message );
                    this.ProcessingTurn = this.Turn;
                    break;
                case NetworkMessageType.C_SyncOptions:
                    this.Options.ReadStateString( Message, false );
                    break;
                case NetworkMessageType.C_SyncPlayer:
                    Player.ReadStateString( Message );
                    break;
                case NetworkMessageType.C_SyncPlanet:
                    {
                        parts = Message.Split( '|' );
                        int number = Convert.ToInt32( parts[0] );
                        if ( number >= this.planets.Count )
                            this.AddPlanet( number, Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[2] ), (PlanetType)Convert.ToInt32( parts[3] ), 0 );
                        this.planets[number].ReadStateString( Message );
                    }
                    break;
                case NetworkMessageType.C_SyncLegacyJournalEntry:
                    this.LegacyJournalEntries.Add( LegacyJournalEntry.CreateFromStateString( Message ) );
                    break;
                case NetworkMessageType.C_SyncJournalEntry:
                    this.JournalEntries.Add( JournalEntry.DeserializeFromString( Message ) );
                    break;
                case NetworkMessageType.C_SyncGalaxyWideStateVariables:
                    this.ReadGalaxyWideStateVariables( Message );
                    break;
                case NetworkMessageType.C_StartSyncForegroundObjects:
                    this.clientReceivingData_fgSyncVersion = Convert.ToInt32( Message );
                    this.clientReceivingData_objectsToLink.Clear();
                    this.ClientReceivingData_tempParentToModuleFGNumberMappings.Clear();
                    break;
                case NetworkMessageType.C_SyncSingleForegroundObject:
                    {
                        ForegroundObject fg = new ForegroundObject();
                        if ( fg.ReadStateString( Message, this.clientReceivingData_fgSyncVersion ) )
                        {
                            this.globalFgObjectsInternal[fg.FGObjectNumber] = fg;
                            this.GlobalShipCount++;
                            if ( fg.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType )
                                this.ChangeGalaxyWideCountOfSpecialType( fg.UnitData.Immutable.Type, 1 );
                            fg.UnitData.Player.AddShip( fg );
                            this.clientReceivingData_objectsToLink.Add( fg );
                        }
                    }
                    break;
                case NetworkMessageType.C_FinishSyncForegroundObjects:
                    this.LinkObjectsReadInSync();
                    break;
                case NetworkMessageType.C_SyncComplete:
                    this.ReadSyncComplete( Message );
                    break;
                case NetworkMessageType.C_BeginGameFromLobby:
                    this.InLobby = false;
                    LobbyPlayer.Instance.BeginGameFromLobby();
                    break;
                #endregion

                default:
                    Configuration.WriteToErrorFile( "ClientReceivingData.txt", "Unknown client message type", Type + "|" + Message );
                    break;
            }
        }
        catch ( Exception e )
        {
            Configuration.WriteToErrorFile( "ClientReceivingData.txt", "Client Receiving Data Error", Type + ": " + e.ToString() );
        }
    }

    /// <summary>
    /// The expansions this process may play (owned or trial), as dash-separated indexes such as "1-3".
    /// </summary>
    private string GetLocalExpansionsForLobby()
    {
        StringBuilder expansions = new StringBuilder();
        for ( int i = 1; i < ExpansionStatusesInternal.Length; i++ )
        {
            if ( ExpansionStatusesInternal[i] != ExpansionsStatus.TrialOnly && ExpansionStatusesInternal[i] != ExpansionsStatus.Available )
                continue;
            if ( expansions.Length > 0 )
                expansions.Append( '-' );
            expansions.Append( i );
        }
        return expansions.ToString();
    }

    /// <summary>
    /// A lobby player line as SendPlayerUpdate writes it: number, type, color, name, difficulty
    /// (raw), AI types (comma-joined), handicap, trial, the three hide flags, role, reserved.
    /// </summary>
    private void ReadLobbyPlayerUpdate( string Message )
    {
        string[] parts = Message.Split( '|' );
        int number = Convert.ToInt32( parts[0] );
        Player p = this.players[number];
        // The own slot is only taken from the host when it is not this process's to set.
        bool isOwnSlot = number == this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) && !this.IsGameHostNonSim;
        p.Type = (PlayerType)Convert.ToInt32( parts[1] );
        if ( !isOwnSlot )
        {
            p.Color = ColorMath.DeserializeFromInt( Convert.ToInt32( parts[2] ) );
            p.Name = parts[3];
        }
        p.AIDifficulty = FInt.Create( Convert.ToInt64( parts[4] ), false );
        string[] aiTypeIds = parts[5].Split( ',' );
        if ( aiTypeIds.Length == 1 )
            p.AITypeData = AITypeData.Dictionary[Convert.ToInt32( aiTypeIds[0] )];
        else
        {
            List<AIType> aiTypes = new List<AIType>();
            for ( int i = 0; i < aiTypeIds.Length; i++ )
                aiTypes.Add( (AIType)Convert.ToInt32( aiTypeIds[i] ) );
            p.AITypeData = new AITypeData( aiTypes );
        }
        p.HandicapInteger = Convert.ToInt32( parts[6] );
        p.IsTrialPlayer = Convert.ToBoolean( parts[7] );
        p.HideAITypeOnGalaxyStats = Convert.ToBoolean( parts[8] );
        p.HideAIDifficultyOnGalaxyStats = Convert.ToBoolean( parts[9] );
        p.HideHandicapOnGalaxyStats = Convert.ToBoolean( parts[10] );
        p.HumanPlayerRole = (HumanPlayerRole)Convert.ToInt32( parts[11] );
        p.SlotIsReservedInLobby = Convert.ToBoolean( parts[12] );
        LobbyPlayer.Instance.UpdatePlayerDisplayFromData( number );
    }

    /// <summary>
    /// A whole sync as DoFullSync sends it: compressed, a version line, then one message per line,
    /// each "type|payload", read in order.
    /// </summary>
    private void ReadWholeFullSync( string Message )
    {
        string text = Message;
        try
        {
            text = Compressor.DecompressStringGZip( Message, false );
        }
        catch
        {
            // Sent uncompressed.
        }
        string[] lines = text.Split( '\n' );
        // Line 0 is "version|internalVersion".
        for ( int i = 1; i < lines.Length; i++ )
            this.ClientReceivingEncodedData( lines[i] );
    }

    /// <summary>
    /// The galaxy-wide section: '@'-separated records "name|version-or-type|data" for the minor
    /// factions, the AI plots and the single logics, in DoFullSync's order.
    /// </summary>
    private void ReadGalaxyWideStateVariables( string Message )
    {
        string[] records = Message.Split( '@' );
        for ( int i = 0; i < records.Length; i++ )
        {
            string record = records[i];
            int first = record.IndexOf( '|' );
            if ( first < 0 )
                continue;
            int second = record.IndexOf( '|', first + 1 );
            if ( second < 0 )
                continue;
            string name = record.Substring( 0, first );
            int typeOrVersion = Convert.ToInt32( record.Substring( first + 1, second - first - 1 ) );
            string data = record.Substring( second + 1 );
            switch ( name )
            {
                case "MinorFactionState":
                    AIMinorFactionData.Dictionary[typeOrVersion].ReadStateFromString( data );
                    break;
                case "AIPlotState":
                    AIPlotData.Dictionary[typeOrVersion].ReadStateFromString( data );
                    break;
                case "HackingState":
                    HackingLogic.Instance.ReadStateFromString( data );
                    break;
                case "SpecialForcesState":
                    SpecialForcesLogic.Instance.ReadStateFromString( data );
                    break;
                case "CounterChampionDirtyTricksLogic":
                    CounterChampionDirtyTricksLogic.Instance.ReadStateFromString( data );
                    break;
                case "SpecialLogic_WaitingThreat":
                    SpecialLogic_CoreGameShenanigans.Instance.ReadStateFromString( data );
                    break;
                case "ThreatFleetState":
                    ThreatFleetLogic.Instance.ReadStateFromString( data );
                    break;
                case "StrategicReservesState":
                    StrategicReservesLogic.Instance.ReadStateFromString( data );
                    break;
                case "OffroadScenarioState":
                    OffroadScenarioLogic.Instance.DeserializeScenarioDataFrom( ZenmevelDeserializationBuffer.Create( data ) );
                    break;
                case "NonSimRealSecondsElapsedDuringGame":
                    this.NonSimRealSecondsElapsedDuringGame = Convert.ToInt32( data );
                    break;
            }
        }
    }

    /// <summary>
    /// Once every object of the sync exists: puts each on its planet, hooks modules to their
    /// parents, and turns the saved object numbers back into targets, guards, transports, tractor
    /// beams and orders. The loading data is then let go.
    /// </summary>
    private void LinkObjectsReadInSync()
    {
        // Each planet read only its linked planet numbers; every planet exists now, so the links
        // are made here, before the orders below check them and the wormholes that follow them
        // are placed.
        for ( int i = 0; i < this.planets.Count; i++ )
            for ( int j = 0; j < this.planets[i].LinkedPlanetIds.Count; j++ )
                this.planets[i].AddLinkedPlanet( this.planets[this.planets[i].LinkedPlanetIds[j]] );
        List<ForegroundObject> objects = this.clientReceivingData_objectsToLink;
        for ( int i = 0; i < objects.Count; i++ )
        {
            ForegroundObject fg = objects[i];
            if ( fg.OnlyForDuringLoadingData != null && fg.OnlyForDuringLoadingData.LoadedPlanet != null )
                fg.SetCurrentPlanet( fg.OnlyForDuringLoadingData.LoadedPlanet, false, true );
        }
        for ( int i = 0; i < objects.Count; i++ )
        {
            ForegroundObject fg = objects[i];
            ForegroundObject.LoadedForegroundObjectData data = fg.OnlyForDuringLoadingData;
            if ( data == null )
                continue;
            if ( data.LoadingState_ShipAttachmentPointToFGObjectMappings != null && fg.Modules != null )
            {
                for ( int m = 0; m < data.LoadingState_ShipAttachmentPointToFGObjectMappings.Length && m < fg.Modules.Length; m++ )
                {
                    ForegroundObject module = this.TryGetFgObject( data.LoadingState_ShipAttachmentPointToFGObjectMappings[m] );
                    fg.Modules[m] = module;
                    if ( module != null )
                        module.ParentShip = fg;
                }
            }
            ForegroundObject linked = this.TryGetFgObject( data.LoadedObjectToKillNumber );
            if ( linked != null )
                fg.SetObjectToKill( linked, false, "load", false );
            linked = this.TryGetFgObject( data.LoadedObjectToAssistNumber );
            if ( linked != null )
                fg.SetObjectToAssist( linked, "load", false );
            linked = this.TryGetFgObject( data.LoadedGuardingObjectNumber );
            if ( linked != null )
            {
                if ( data.LoadedGuardingIsObjectCoordinator )
                    fg.AssignToCoordinator( linked );
                else
                    fg.SetGuardingObject( linked, false );
            }
            fg.ObjectToTransport = this.TryGetFgObject( data.LoadedObjectToTransportNumber );
            fg.TargetOfGalaxyWideChase = this.TryGetFgObject( data.LoadedTargetOfGalaxyWideChaseFGObjectNumber );
            if ( data.LoadedTransportObjects != null )
            {
                if ( fg.TransportObjects == null )
                    fg.TransportObjects = new List<ForegroundObject>();
                for ( int t = 0; t < data.LoadedTransportObjects.Length; t++ )
                {
                    ForegroundObject carried = this.TryGetFgObject( data.LoadedTransportObjects[t] );
                    if ( carried != null && !fg.TransportObjects.Contains( carried ) )
                    {
                        fg.TransportObjects.Add( carried );
                        carried.TransportingObject = fg;
                    }
                }
            }
            if ( data.LoadedTractorBeamObjects != null )
            {
                for ( int t = 0; t < data.LoadedTractorBeamObjects.Length; t++ )
                {
                    ForegroundObject held = this.TryGetFgObject( data.LoadedTractorBeamObjects[t] );
                    if ( held != null )
                        fg.AddTractorBeamObject( held );
                }
            }
            if ( data.LoadedUnitCommands != null )
            {
                for ( int c = 0; c < data.LoadedUnitCommands.Length; c++ )
                {
                    if ( data.LoadedUnitCommands[c] != null )
                        fg.AddCommand( data.LoadedUnitCommands[c], false, false );
                }
            }
        }
        for ( int i = 0; i < objects.Count; i++ )
        {
            if ( objects[i].OnlyForDuringLoadingData == null )
                continue;
            objects[i].OnlyForDuringLoadingData.ClearHeapReferences();
            objects[i].OnlyForDuringLoadingData = null;
        }
        objects.Clear();
        this.ClientReceivingData_tempParentToModuleFGNumberMappings.Clear();
    }

    /// <summary>
    /// The closing record:
    /// "turn|gameSecond|hasTutorial|tutorial|step|turn|lastResourceSecond|mapSeed|A<lastEventsSecond>|options|T1".
    /// Sets the clocks, the seed, the tutorial and the options; a client then starts running.
    /// </summary>
    private void ReadSyncComplete( string Message )
    {
        string[] parts = Message.Split( '|' );
        this.Turn = Convert.ToInt32( parts[0] );
        this.ProcessingTurn = this.Turn;
        this.ProcessCycle = 0;
        this.GameSecond = Convert.ToInt32( parts[1] );
        this.NextServerGameSecond = this.GameSecond;
        this.LastResourceGameSecondSim = Convert.ToInt32( parts[6] );
        this.MapRandomSeed = Convert.ToInt32( parts[7] );
        int.TryParse( parts[8].Replace( "A", "" ), out this.LastGameSecondCheckedPerGameSecondEvents );

        this.CurrentTutorial = null;
        if ( Convert.ToInt32( parts[2] ) == 1 )
        {
            TutorialType tutorialType = (TutorialType)Convert.ToInt32( parts[3] );
            int stepNumber = Convert.ToInt32( parts[4] );
            foreach ( Tutorial tutorial in Tutorial.Tutorials )
            {
                if ( tutorial.InternalTutorialNumber != tutorialType )
                    continue;
                tutorial.Reset();
                // Steps already done are dropped, so the saved step is the first again.
                while ( tutorial.Steps.Count > 0 && tutorial.Steps[0].InternalStepNumber != stepNumber )
                    tutorial.Steps.RemoveAt( 0 );
                this.CurrentTutorial = tutorial;
                break;
            }
        }

        // The options sit between the ninth '|' and the closing "|T1".
        int start = 0;
        for ( int i = 0; i < 9; i++ )
            start = Message.IndexOf( '|', start ) + 1;
        int end = Message.LastIndexOf( "|T1", StringComparison.Ordinal );
        if ( start > 0 && end >= start )
            this.Options.ReadStateString( Message.Substring( start, end - start ), false );

        // Capsules, wormholes and the other objects are not in the sync: they are placed again
        // from the map seed as at the start (capsules at the points each planet wrote).
        this.PopulateJunk( false, 1 );

        // A save being read (not yet host) is started by its own last steps; a client joining, and
        // the host reading its own sync (a tutorial's start, a player rejoining, a resync), start here.
        if ( this.CurrentMultiStageProcess != MultiStageProcessType.LoadSavegame || this.IsGameHostNonSim )
        {
            this.InLobby = false;
            this.SetRunStatus( RunStatus.Running, false );
            LobbyPlayer.Instance.BeginGameAfterFullSync();
            this.ResetLatency();
            this.WaitingOnNextTurn = true;
            this.LastTurnEnd = DateTime.Now;
        }
    }
}
