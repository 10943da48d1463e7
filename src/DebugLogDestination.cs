public enum DebugLogDestination
{
    /// <summary>
    /// ZenmevelDebugLog is 0, the default.
    /// </summary>
    ZenmevelDebugLog, //only the dev API
    LobbySetupScriptLog, //only the ingame API
}
