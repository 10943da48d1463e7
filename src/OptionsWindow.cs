using System;

/// <summary>
/// Creates the options windows that are shared singletons but may have been dropped, such as the
/// lobby options window that the start-from-lobby steps read their settings from.
/// </summary>
public static class OptionsWindow
{
    /// <summary>
    /// Makes sure LobbyOptions.Instance exists and has built its controls. The window keeps its
    /// constructor private to stay a singleton, so a missing instance is made through it here.
    /// </summary>
    public static void InstantiateLobbyOptionsWindow()
    {
        if ( LobbyOptions.Instance == null )
            LobbyOptions.Instance = (LobbyOptions)Activator.CreateInstance( typeof( LobbyOptions ), true );
        if ( !LobbyOptions.Instance.HasInitialized )
            LobbyOptions.Instance.Init();
    }
}
