/// <summary>
/// Sent as a single byte, so there can be at most 256 codes, 0 to 255. The C_ and S_ prefixes tell
/// the two directions apart. A code that is no longer used keeps its number so that peers still
/// agree on the rest.
/// </summary>
public enum NetworkMessageType : byte
{
    None = 0,

    C_LobbyPlayerNameCheck = 1,
    S_LobbyPlayerConnecting = 2,
    C_LobbyPlayerNumberAssigned = 3,
    C_LobbyGameIsFull = 4,
    S_LobbyPlayerInit = 5,
    C_LobbyPlayerUpdate = 6,
    S_LobbyPlayerUpdate = 7,
    C_LobbyMapUpdate = 8,
    S_LobbyChatMessage = 9,
    C_LobbyChatMessage = 10,
    C_LobbyVersionCheck = 11,
    S_LobbyQueryAllPlanetControl = 12,
    C_BeginGameFromLobby = 13,
    C_LobbyPlanetControlChange = 14,
    S_PlanetControlChangeRequest = 15,

    //New for v1.1 AI release - unfortunately had to renumber a bit due to the patch 
    //  which got missed, so this is them too:
    C_ForceDisconnect = 16,
    C_ReconnectPlayer = 17,
    S_RequestFullSync = 18,
    C_ClearEntireGame = 19,
    C_SyncPlanet = 20,
    C_SyncForegroundObjectsOld = 21,
    C_SyncPlayer = 22,
    C_SyncComplete = 23,
    S_RememberPlayerConnection = 24,
    C_TurnTimer = 25,
    S_TurnStarting = 26, //26 == OPXOPXOPX - for eyeballing messages in the wireshark network log

    //New for v65.97 early multiplayer
    C_LobbyReadinessUpdate = 27,
    S_LobbyReadinessUpdate = 28,
    S_ReportPause = 29,
    C_ReportPause = 30,
    S_ChatMessage = 31,
    C_ChatMessage = 32,

    //New for 66.27, four player multiplayer
    C_LobbyGameOptionsUpdate = 33,

    //New for Microcosm when multiple ships are selected
    C_FullSync = 34,

    //New for 66.52
    S_RequestSpeedChange = 35,

    //New for 68.25 - multiple sub-PlanetaryMapServers at once
    C_Unused = 36,

    /// <summary>
    /// C_Unused still holds 36, so the codes after it keep their numbers.
    /// </summary>
    S_PingServer = 37,
    C_PingResponse = 38,
    C_PreSync = 39,
    C_GameBeingGeneratedByHost = 40,
    S_RequestNetworkChange = 41,
    C_SetNetworkChange = 42,
    S_LoadProgress = 43,
    C_LoadProgress = 44,
    C_SyncLegacyJournalEntry = 45,
    C_SyncOptions = 46,

    //New for 70.10 - lobby non-destructive peek
    S_LobbyQueryAllData = 47,

    C_SyncJournalEntry = 48,
    C_SyncGalaxyWideStateVariables = 49,
    C_StartSyncForegroundObjects = 50,
    C_SyncSingleForegroundObject = 51,
    C_FinishSyncForegroundObjects = 52,

    //New for 70.10 - turning off builds after first turn if desync has happened
    C_HasHadDesync = 53,

    //New for 70.17
    S_PlanetBonusShipChangeRequest = 54,
    /// <summary>
    /// The next new message takes 56; the byte type allows codes up to 255.
    /// </summary>
    C_LobbyPlanetBonusShipChange = 55

}
