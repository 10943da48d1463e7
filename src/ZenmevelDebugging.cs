using System;

/// <summary>
/// Debug output for the game: messages go to a log file in the per-user folder
/// (Configuration.GetLocalApplicationDataFolder), and those with Verbosity.Displayed also go to
/// the Unity console. Failed assertions and developer notes are kept in error files with a
/// stack trace.
/// </summary>
public static class ZenmevelDebugging
{
    /// <summary>
    /// File for DebugLogDestination.ZenmevelDebugLog (the developer log).
    /// </summary>
    public const string DebugLogFilename = "ZenmevelDebugLog.txt";
    /// <summary>
    /// File for DebugLogDestination.LobbySetupScriptLog (what lobby setup scripts did).
    /// </summary>
    public const string LobbySetupScriptLogFilename = "LobbySetupScriptLog.txt";

    /// <summary>
    /// Logs to the developer log, shown on the console too (Verbosity.Displayed).
    /// </summary>
    public static void ZenmevelDebugLog( string Message )
    {
        ZenmevelDebugLog( Message, DebugLogDestination.ZenmevelDebugLog, Verbosity.Displayed );
    }

    /// <summary>
    /// Logs an exception (its message and stack trace) to the developer log and the console.
    /// </summary>
    public static void ZenmevelDebugLog( Exception Error )
    {
        ZenmevelDebugLog( Error == null ? "null exception" : Error.ToString(), DebugLogDestination.ZenmevelDebugLog, Verbosity.Displayed );
    }

    public static void ZenmevelDebugLog( string Message, Verbosity Verbosity )
    {
        ZenmevelDebugLog( Message, DebugLogDestination.ZenmevelDebugLog, Verbosity );
    }

    /// <summary>
    /// Appends a dated entry to the destination's log file; Verbosity.Displayed also writes it to
    /// the Unity console, Verbosity.Silent only to the file.
    /// </summary>
    public static void ZenmevelDebugLog( string Message, DebugLogDestination Destination, Verbosity Verbosity )
    {
        string filename = Destination == DebugLogDestination.LobbySetupScriptLog ? LobbySetupScriptLogFilename : DebugLogFilename;
        Configuration.WriteToInfoFile( filename, true, true, Message );
        if ( Verbosity == Verbosity.Displayed )
            UnityEngine.Debug.Log( Message );
    }

    /// <summary>
    /// As ZenmevelDebugLog, with the message folded onto one line (line breaks become spaces), for
    /// short status messages.
    /// </summary>
    public static void ZenmevelDebugLogSingleLine( string Message, Verbosity Verbosity )
    {
        string singleLine = ( Message ?? "" ).Replace( "\r\n", " " ).Replace( '\n', ' ' ).Replace( '\r', ' ' );
        ZenmevelDebugLog( singleLine, DebugLogDestination.ZenmevelDebugLog, Verbosity );
    }

    /// <summary>
    /// A check in the code failed: the message and the current stack trace go to the console and
    /// to FailedAssertions.txt. The game carries on.
    /// </summary>
    public static void ProcessAssertionFailure( string Message )
    {
        string debugMessage = Message + "\n-----------------------------------Stack Trace: " + Environment.StackTrace + "\n";
        UnityEngine.Debug.Log( debugMessage );
        Configuration.WriteToErrorFile( "FailedAssertions.txt", "FailedAssertions", debugMessage );
    }

    /// <summary>
    /// Something the developers should fix (a missing image or localization key and the like) but
    /// the player need not see: logged to DeveloperNotes.txt with the stack trace, and to the
    /// console.
    /// </summary>
    public static void TellTheDeveloper( string Message )
    {
        UnityEngine.Debug.Log( Message );
        Configuration.WriteToErrorFile( "DeveloperNotes.txt", "Note for the developer", Message + "\n" + Environment.StackTrace );
    }
}
