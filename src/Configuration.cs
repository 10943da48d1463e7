using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Game-wide helpers with no better owner: where files live, log and error files, non-simulation
/// randomness, list helpers, the option lists the settings and lobby screens offer, time and bool
/// formatting for the string-based save formats, and simple placement collision tests.
/// </summary>
public static partial class Configuration
{
    #region Folders
    private static string currentDirectory = null;
    /// <summary>
    /// Where the game's data lies (Images/, Language/, Music/, Save/ ...): the folder of the
    /// running program's assembly, with a trailing separator so callers can append "Save/".
    /// </summary>
    public static string CurrentDirectory
    {
        get
        {
            if ( currentDirectory == null )
                currentDirectory = WithTrailingSeparator( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ) );
            return currentDirectory;
        }
    }

    private static string currentBaseDirectory = null;
    /// <summary>
    /// The folder the program was started from (where its executable and the updater folder are),
    /// with a trailing separator.
    /// </summary>
    public static string CurrentBaseDirectory
    {
        get
        {
            if ( currentBaseDirectory == null )
                currentBaseDirectory = WithTrailingSeparator( AppDomain.CurrentDomain.BaseDirectory );
            return currentBaseDirectory;
        }
    }

    private static string localApplicationDataFolder = null;
    /// <summary>
    /// A writable per-user folder for settings, saves made from there, logs and error files,
    /// created on first use, with a trailing separator.
    /// </summary>
    public static string GetLocalApplicationDataFolder()
    {
        if ( localApplicationDataFolder == null )
        {
            string folder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Zenmevel" );
            if ( !Directory.Exists( folder ) )
                Directory.CreateDirectory( folder );
            localApplicationDataFolder = WithTrailingSeparator( folder );
        }
        return localApplicationDataFolder;
    }

    private static string WithTrailingSeparator( string Folder )
    {
        if ( Folder.EndsWith( "/" ) || Folder.EndsWith( "\\" ) )
            return Folder;
        return Folder + "/";
    }

    /// <summary>
    /// A bare file name goes into the per-user folder; a full path is used as it is.
    /// </summary>
    private static string GetLogFilePath( string Filename )
    {
        if ( Path.IsPathRooted( Filename ) )
            return Filename;
        return GetLocalApplicationDataFolder() + Filename;
    }
    #endregion

    #region Files
    private static readonly object fileWriteLock = new object();

    /// <summary>
    /// Appends a dated entry (title line, then the message) to an error file in the per-user
    /// folder. Logging must never take the game down, so a failed write is only reported to the
    /// console.
    /// </summary>
    public static void WriteToErrorFile( string Filename, string Title, string Message )
    {
        StringBuilder entry = new StringBuilder();
        entry.Append( DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) ).Append( "  " ).Append( Title ).Append( Environment.NewLine );
        entry.Append( Message ).Append( Environment.NewLine );
        entry.Append( "------------------------------------------------------------" ).Append( Environment.NewLine );
        WriteLogText( Filename, entry.ToString() );
    }

    /// <summary>
    /// Appends Text to an info (logic log) file in the per-user folder.
    /// </summary>
    public static void WriteToInfoFile( string Filename, string Text )
    {
        WriteToInfoFile( Filename, true, false, Text );
    }

    /// <summary>
    /// Writes Text to an info file in the per-user folder: appended when Append is true, else the
    /// file is replaced; with IncludeTimestamp the entry starts with the date and time on its own
    /// line.
    /// </summary>
    public static void WriteToInfoFile( string Filename, bool Append, bool IncludeTimestamp, string Text )
    {
        string path = GetLogFilePath( Filename );
        if ( IncludeTimestamp )
            Text = DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) + Environment.NewLine + Text;
        if ( !Text.EndsWith( "\n" ) )
            Text += Environment.NewLine;
        try
        {
            lock ( fileWriteLock )
            {
                if ( Append )
                    File.AppendAllText( path, Text );
                else
                    File.WriteAllText( path, Text );
            }
        }
        catch ( Exception e )
        {
            Console.WriteLine( "Could not write to " + path + ": " + e.Message );
        }
    }

    private static void WriteLogText( string Filename, string Text )
    {
        string path = GetLogFilePath( Filename );
        try
        {
            lock ( fileWriteLock )
                File.AppendAllText( path, Text );
        }
        catch ( Exception e )
        {
            Console.WriteLine( "Could not write to " + path + ": " + e.Message );
        }
    }

    /// <summary>
    /// Appends Text to the file at Path, creating it if needed. Exceptions reach the caller (the
    /// save code reports them).
    /// </summary>
    public static void AppendTextToFile( string Path, string Text )
    {
        AppendTextToFile( Path, Text, 0 );
    }

    /// <summary>
    /// As above; AttemptNumber counts earlier tries. A write that fails because the file is
    /// briefly locked (another process or thread) is retried up to three attempts in all before
    /// the exception is passed on.
    /// </summary>
    public static void AppendTextToFile( string Path, string Text, int AttemptNumber )
    {
        try
        {
            lock ( fileWriteLock )
                File.AppendAllText( Path, Text );
        }
        catch ( IOException )
        {
            if ( AttemptNumber >= 2 )
                throw;
            System.Threading.Thread.Sleep( 50 );
            AppendTextToFile( Path, Text, AttemptNumber + 1 );
        }
    }

    /// <summary>
    /// True when Filename can be used as a plain file name: not blank, no characters the file
    /// system rejects, and no folder separators.
    /// </summary>
    public static bool ValidateFilename( string Filename )
    {
        if ( Filename == null || Filename.Trim().Length == 0 )
            return false;
        if ( Filename.IndexOfAny( Path.GetInvalidFileNameChars() ) >= 0 )
            return false;
        if ( Filename.IndexOf( '/' ) >= 0 || Filename.IndexOf( '\\' ) >= 0 || Filename.IndexOf( ':' ) >= 0 )
            return false;
        return true;
    }

    /// <summary>
    /// A stamp for file names, sorting by time. Example: "2024-03-09_14-05-33".
    /// </summary>
    public static string GetFormattedDateTimeStamp( DateTime Time )
    {
        return Time.ToString( "yyyy-MM-dd_HH-mm-ss" );
    }
    #endregion

    #region Randomness
    /// <summary>
    /// Seed for non-simulation random generators: different on each run, so it must never feed
    /// anything that has to match between machines.
    /// </summary>
    public static readonly int NonSimRandomSeedBase = Environment.TickCount;
    /// <summary>
    /// Random numbers for display, faux values and other things outside the simulation.
    /// </summary>
    public static readonly MersenneTwister NonSimRandom = new MersenneTwister( NonSimRandomSeedBase );

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) with the given generator, so a simulation
    /// generator gives the same order on every machine.
    /// </summary>
    public static void Randomize<T>( IList<T> List, MersenneTwister Random )
    {
        for ( int i = List.Count - 1; i > 0; i-- )
        {
            int j = Random.Next( 0, i + 1 );
            T temp = List[i];
            List[i] = List[j];
            List[j] = temp;
        }
    }
    #endregion

    #region Collections
    /// <summary>
    /// Frees a list's spare capacity; null lists are skipped. Without TrimAggressively only lists
    /// that use half their capacity or less are trimmed, so lists that are about to grow again
    /// are not reallocated over and over.
    /// </summary>
    public static void SafelyTrim<T>( List<T> List, bool TrimAggressively )
    {
        if ( List == null )
            return;
        if ( TrimAggressively || List.Count <= ( List.Capacity >> 1 ) )
            List.Capacity = List.Count;
    }

    /// <summary>
    /// Clears a list; null lists are skipped.
    /// </summary>
    public static void SafelyClear<T>( List<T> List )
    {
        if ( List == null )
            return;
        List.Clear();
    }

    /// <summary>
    /// Whether the array or list holds Item (by Equals); a null collection holds nothing.
    /// </summary>
    public static bool ArrayContains<T>( IList<T> Array, T Item )
    {
        if ( Array == null )
            return false;
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for ( int i = 0; i < Array.Count; i++ )
        {
            if ( comparer.Equals( Array[i], Item ) )
                return true;
        }
        return false;
    }
    #endregion

    #region String-based serialization
    /// <summary>
    /// A bool in the string-based save formats: "1" or "0".
    /// </summary>
    public static string WriteBool( bool Value )
    {
        return Value ? "1" : "0";
    }

    /// <summary>
    /// Reads what WriteBool wrote; "True"/"true" (from older formats) are also true, anything else
    /// is false.
    /// </summary>
    public static bool ReadBool( string Value )
    {
        if ( Value == null )
            return false;
        Value = Value.Trim();
        return Value == "1" || string.Equals( Value, "true", StringComparison.OrdinalIgnoreCase );
    }

    /// <summary>
    /// Characters that separate fields in the string-based formats (profiles, results, settings,
    /// saves), and line breaks.
    /// </summary>
    private static readonly char[] SerializationSeparators = new char[]
    {
        ',', '|', ':', ';', '^', '@', '$', '#', '~', '°', '³', '²', '±', '\r', '\n', '\t'
    };

    /// <summary>
    /// Removes separator characters from user text (names, titles) so it can be stored as one
    /// field. Example: "Bob|1,2" becomes "Bob12". Null gives an empty string.
    /// </summary>
    public static string GetSanitizedStringForStringBasedSerialization( string Text )
    {
        if ( Text == null )
            return string.Empty;
        if ( Text.IndexOfAny( SerializationSeparators ) < 0 )
            return Text;
        StringBuilder builder = new StringBuilder( Text.Length );
        for ( int i = 0; i < Text.Length; i++ )
        {
            if ( Array.IndexOf( SerializationSeparators, Text[i] ) < 0 )
                builder.Append( Text[i] );
        }
        return builder.ToString();
    }
    #endregion

    #region Time formatting
    /// <summary>
    /// Seconds as hours, minutes and seconds. Example: 3725 gives "1:02:05", 65 gives "0:01:05".
    /// Negative values get a leading minus.
    /// </summary>
    public static string ToTimespanString( int Seconds )
    {
        string sign = Seconds < 0 ? "-" : "";
        long total = Math.Abs( (long)Seconds );
        return sign + ( total / 3600 ).ToString() + ":" + ( ( total / 60 ) % 60 ).ToString( "00" ) + ":" + ( total % 60 ).ToString( "00" );
    }

    /// <summary>
    /// Seconds as minutes and seconds, for countdowns. Example: 125 gives "2:05", 3725 gives
    /// "62:05". Negative values get a leading minus.
    /// </summary>
    public static string ToMinutesString( int Seconds )
    {
        string sign = Seconds < 0 ? "-" : "";
        long total = Math.Abs( (long)Seconds );
        return sign + ( total / 60 ).ToString() + ":" + ( total % 60 ).ToString( "00" );
    }
    #endregion

    #region Option lists offered by the settings and lobby screens
    /// <summary>
    /// Sound and music volume percentages, 0 to 100 in steps of 1 (the defaults include 98 and
    /// 95).
    /// </summary>
    public static readonly List<int> ValidVolumes = MakeRange( 0, 100, 1 );
    /// <summary>
    /// Planet counts for a new map, ascending (GameClass relies on the order): 10 to 120 in tens.
    /// </summary>
    public static readonly List<int> ValidPlanetCounts = MakeRange( 10, 120, 10 );
    /// <summary>
    /// AI difficulties 1 to 10; the lobby remembers the chosen index (6, difficulty 7, by default)
    /// and shows "AIDifficulty_" + the value as its label.
    /// </summary>
    public static readonly List<FInt> ValidPlayerAIDifficulties = MakeFIntRange( 1, 10 );
    /// <summary>
    /// Handicap percentages, -100 to +100 in tens; 0 (no handicap) is the default.
    /// </summary>
    public static readonly List<int> ValidPlayerHandicaps = MakeRange( -100, 100, 10 );
    /// <summary>
    /// Zoom speeds for mouse wheel and keyboard, 1 to 20 (default 10).
    /// </summary>
    public static readonly List<int> ValidZoomSpeeds = MakeRange( 1, 20, 1 );
    /// <summary>
    /// Number of zoom steps, 5 to 40 (default 20).
    /// </summary>
    public static readonly List<int> ValidZoomIncrements = MakeRange( 5, 40, 1 );
    /// <summary>
    /// Pan speeds 1 to 10 (default 4).
    /// </summary>
    public static readonly List<int> ValidPanSpeeds = MakeRange( 1, 10, 1 );
    /// <summary>
    /// Icon grouping distances 0 (no grouping) to 30 (12 recommended).
    /// </summary>
    public static readonly List<int> ValidIconGroupingDistances = MakeRange( 0, 30, 1 );
    /// <summary>
    /// Zoom step at which icons replace ships, 1 to 40 (default 21).
    /// </summary>
    public static readonly List<int> ValidFarZoomThresholds = MakeRange( 1, 40, 1 );
    /// <summary>
    /// Minutes between automatic AI progress increases.
    /// </summary>
    public static readonly List<int> ValidAutoAIProgressIntervals = new List<int>( new int[] { 1, 2, 3, 4, 5, 10, 15, 20, 30, 45, 60, 90, 120 } );
    /// <summary>
    /// AI progress added at each automatic increase; 0 turns it off.
    /// </summary>
    public static readonly List<int> ValidAutoAIProgressAmounts = new List<int>( new int[] { 0, 1, 2, 3, 4, 5, 10, 15, 20, 25, 50 } );

    private static List<int> MakeRange( int First, int Last, int Step )
    {
        List<int> toReturn = new List<int>();
        for ( int i = First; i <= Last; i += Step )
            toReturn.Add( i );
        return toReturn;
    }

    private static List<FInt> MakeFIntRange( int First, int Last )
    {
        List<FInt> toReturn = new List<FInt>();
        for ( int i = First; i <= Last; i++ )
            toReturn.Add( FInt.Create( i ) );
        return toReturn;
    }
    #endregion

    #region Game constants
    /// <summary>
    /// Side length in pixels of the galaxy-view background tiles, which are drawn edge to edge at
    /// this stride.
    /// </summary>
    public const int BaseImagePartSize = 512;
    /// <summary>
    /// Share of a planet's available salvage reclaimed each second: 1%.
    /// </summary>
    public static readonly FInt SalvagePercentPerSecond = FInt.FromParts( 0, 10 );
    #endregion
}
