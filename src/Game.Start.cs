using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

/// <summary>
/// How Game starts: MainCameraLogic.StartInternal calls DoFirstUpdateInitialization, sets the
/// shaders, sound objects and camera, and then calls LoadFirstCriticalData. Settings and language
/// are loaded there; the rest of the start runs as the GameInit multi-stage process (InitializeGame,
/// ContinueInitializeGame).
/// </summary>
public partial class Game
{
    #region Sound, music and shaders
    /// <summary>Pooled sources for instant sounds; MainCameraLogic fills each slot with a copy of the "audio" object.</summary>
    public GameObject[] soundObjs = new GameObject[16];
    /// <summary>The "audio" object of the scene, which plays the music.</summary>
    public GameObject musicObj = null;
    /// <summary>Further audio objects that follow the camera centre.</summary>
    public readonly List<GameObject> audioObjects = new List<GameObject>();
    /// <summary>Instant sounds by file name; a null entry marks a clip that was not found.</summary>
    private readonly Dictionary<string, RefPair<AudioClip, DateTime>> InstantSounds = new Dictionary<string, RefPair<AudioClip, DateTime>>();
    public GameMusic currentMusic = null;
    private readonly List<string> ingameMusicList = new List<string>();
    private readonly List<string> ingameMusicRemainingList = new List<string>();
    private readonly List<string> titleMusicList = new List<string>();
    private readonly List<string> titleMusicRemainingList = new List<string>();
    private string victoryMusic = "";
    private string defeatMusic = "";
    public Shader ssNormal = null;
    public Shader ssAdditive = null;
    public Shader ssPartialBlend = null;
    public Shader ssMultiplicative = null;
    public Shader ssInverseAdditive = null;
    public Shader ssAdditiveDouble = null;
    public Shader ssExperimental = null;
    public Shader ssHSV = null;
    public Shader ssHSVAdditive = null;
    public Camera MainCameraCamera = null;
    #endregion

    #region Group placement
    /// <summary>Where each ship of a group goes around a shared destination; see BuildCircularShipPositionOffsets.</summary>
    public readonly ZenmevelPoint[] CircularShipPostionOffsets = BuildCircularShipPositionOffsets();
    #endregion

    #region DoFirstUpdateInitialization
    /// <summary>
    /// Runs once, on the first Update, before the shaders and sound objects are looked up: notes
    /// the main thread, the starting folder, UI-less mode and the export switches, and makes the
    /// renderer.
    /// </summary>
    public void DoFirstUpdateInitialization()
    {
        this.MainThread = Thread.CurrentThread;
        if ( StartingDirectory == "" )
            StartingDirectory = Environment.CurrentDirectory;
        // A batch-mode run has no screen to draw to. The unit relative chart export is also
        // asked for on the command line.
        foreach ( string arg in Environment.GetCommandLineArgs() )
        {
            if ( arg.Equals( "-batchmode", StringComparison.OrdinalIgnoreCase ) )
                IsUILess = true;
            else
                this.ReadUnitRelativeChartCommandLine( arg );
        }
        if ( this.renderer == null )
            this.renderer = new UnityRenderer();
    }

    /// <summary>
    /// Offsets for placing a group of ships around one point: the point itself, then rings of six,
    /// twelve, eighteen ... positions on a hexagonal grid. Integer arithmetic only, so every
    /// peer builds the same table.
    /// </summary>
    private static ZenmevelPoint[] BuildCircularShipPositionOffsets()
    {
        const int rings = 8;
        const int spacing = 60;
        List<ZenmevelPoint> offsets = new List<ZenmevelPoint>();
        offsets.Add( ZenmevelPoint.Create( 0, 0 ) );
        // Axial hex directions, walked in turn around each ring.
        int[] dq = { 1, 1, 0, -1, -1, 0 };
        int[] dr = { 0, -1, -1, 0, 1, 1 };
        for ( int ring = 1; ring <= rings; ring++ )
        {
            // Each ring starts at (-ring, ring) and walks its six sides back round to there.
            int q = -ring, r = ring;
            for ( int side = 0; side < 6; side++ )
            {
                for ( int step = 0; step < ring; step++ )
                {
                    // Axial to pixel: x = spacing * (q + r / 2), y = spacing * r * sqrt(3) / 2.
                    int x = spacing * ( 2 * q + r ) / 2;
                    int y = spacing * r * 866 / 1000;
                    offsets.Add( ZenmevelPoint.Create( x, y ) );
                    q += dq[side];
                    r += dr[side];
                }
            }
        }
        return offsets.ToArray();
    }
    #endregion

    #region LoadFirstCriticalData
    /// <summary>
    /// Loads what must exist before anything is drawn: the settings (OnGUI draws nothing while
    /// they are null), the language, and the expansion and trial statuses.
    /// </summary>
    public void LoadFirstCriticalData()
    {
        try
        {
            // Finished games kept in the profiles name their campaign, performance and unit cap
            // types, whose tables need the text set, so the saved language is read first and the
            // settings after those tables exist.
            Language.Initialize( GetLanguageSetToUse( ReadSavedLanguage() ) );
            DailyTip.Initialize();
            CampaignTypeData.Initialize();
            PerformanceModeData.Initialize();
            UnitCapScaleData.Initialize();
            this.GameSettings = GameSettings.LoadFromDisk();
            this.DetermineExpansionStatuses();
            this.GalaxyDisplay = this.GameSettings.LastGalaxyDisplay;
            this.GalaxyFilter = this.GameSettings.LastGalaxyFilter;
        }
        catch ( Exception e )
        {
            MainCameraLogic.Instance.LogWritten( "LoadFirstCriticalData: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
    }

    /// <summary>The "Language:" line of the settings file, or "" when there is none.</summary>
    private static string ReadSavedLanguage()
    {
        string file = Configuration.GetLocalApplicationDataFolder() + GameSettings.FileAddendum + "settings.dat";
        if ( !File.Exists( file ) )
            return "";
        foreach ( string line in File.ReadAllLines( file ) )
            if ( line.StartsWith( "Language:" ) )
                return line.Substring( "Language:".Length );
        return "";
    }

    /// <summary>
    /// The saved language set, or English when none is saved, or else the first language folder
    /// there is ("trans" holds overrides, not a language).
    /// </summary>
    private static string GetLanguageSetToUse( string Saved )
    {
        if ( Saved != null && Saved != "" )
            return Saved;
        string folder = Configuration.CurrentDirectory + "/Language/";
        if ( Directory.Exists( folder + "English" ) || !Directory.Exists( folder ) )
            return "English";
        foreach ( string dir in Directory.GetDirectories( folder ) )
        {
            string name = Path.GetFileName( dir );
            if ( name != "trans" )
                return name;
        }
        return "English";
    }

    /// <summary>
    /// Works out each expansion's status the way the licence window does: missing when its folder
    /// is absent; otherwise full when owned (proof outside keys, or a valid key below Vengeance)
    /// and trial when not; each of them off when the player disabled it. Then sets the trial flags.
    /// </summary>
    private void DetermineExpansionStatuses()
    {
        ExpansionStatusesInternal[(int)Expansion.None] = ExpansionsStatus.Available;
        for ( Expansion i = Expansion.ZenithRemnant; i < Expansion.Length; i++ )
        {
            if ( !Directory.Exists( Configuration.CurrentDirectory + "Expansions/" + (int)i ) )
            {
                ExpansionStatusesInternal[(int)i] = ExpansionsStatus.Missing;
                continue;
            }
            bool trialOnly = !CheckForNonLicenseKeyProofOfExpansionOwnership( (int)i );
            if ( trialOnly && i < Expansion.Vengeance )
            {
                string key = this.GameSettings.ExpansionLicenseKeys[(int)i];
                trialOnly = key == null || key == "" || !this.IsValidExpansionKey( key, i, true );
            }
            bool isOn = !this.GameSettings.ExpansionsDisabled[(int)i];
            if ( trialOnly )
                ExpansionStatusesInternal[(int)i] = isOn ? ExpansionsStatus.TrialOnly : ExpansionsStatus.DisabledTrial;
            else
                ExpansionStatusesInternal[(int)i] = isOn ? ExpansionsStatus.Available : ExpansionsStatus.DisabledFull;
        }

        this.IsTrialModeBaseGame = !this.IsValidLicenseKey( this.GameSettings.LicenseKey );
        bool isExpansionTrial = false;
        for ( int i = 0; i < ExpansionStatusesInternal.Length; i++ )
        {
            if ( ExpansionStatusesInternal[i] == ExpansionsStatus.TrialOnly )
                isExpansionTrial = true;
        }
        IsExpansionTrial = isExpansionTrial;
        IsTrialMode = this.IsTrialModeBaseGame || isExpansionTrial;
    }

    /// <summary>
    /// The status of one expansion as worked out at start (and changed by the licence window).
    /// </summary>
    public static ExpansionsStatus GetExpansionStatus( Expansion Expansion )
    {
        if ( Expansion == Expansion.None )
            return ExpansionsStatus.Available;
        int index = (int)Expansion;
        if ( index < 0 || index >= ExpansionStatusesInternal.Length )
            return ExpansionsStatus.Missing;
        return ExpansionStatusesInternal[index];
    }

    /// <summary>
    /// Ownership shown some way other than a licence key. Only the store build counts: there the
    /// store installs an expansion's content only for an owner, so the content being present
    /// while the store client runs proves ownership.
    /// </summary>
    public static bool CheckForNonLicenseKeyProofOfExpansionOwnership( int ExpansionNumber )
    {
        if ( !IS_STEAM_VERSION || !SteamworksController.IsRunning )
            return false;
        return Directory.Exists( Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber );
    }
    #endregion

    #region LoadImages
    /// <summary>
    /// Queues the game logo and registers the interface images the game later looks up by name
    /// with GetGameImage (which only finds registered images); those load when first asked for.
    /// </summary>
    private void LoadImages()
    {
        if ( gameLogo == null )
            gameLogo = LoadImage( "Logo", true, CompressionType.None, TextureWrapMode.Clamp );
        foreach ( string name in new string[] { "MetalSmall", "AILevelSmall", "KnowledgeSmall", "HackingSmall", "Energy1", "Energy2", "Energy3",
            "Resources/GatherPoint/1", "Resources/GatherPoint/2", "Resources/GatherPoint/3", "Resources/GatherPoint/4", "Resources/GatherPoint/5",
            "ButtonBuy", "ButtonColony", "ButtonCommand", "ButtonEmpty", "ButtonEngineer", "ButtonLowPower", "ButtonMobileBuilder", "ButtonQueue",
            "ButtonReactors", "ButtonScience", "ButtonScouts", "ButtonSmallPanelBottom", "ButtonSmallPanelCenter", "ButtonSmallPanelTop",
            "ButtonSpaceDock", "ButtonTech", "ButtonUnload", "Buy/Fighter", "BuyQueueOnce", "BuyQueuePause", "BuyQueuePlay", "BuyQueueRepeat",
            "BuyQueueReset", "FlareTiny", "GalaxyView/Cloaked/Border", "GalaxyView/Cloaked/Icon", "GiveButton", "MapButton", "MiniMapArrow",
            "MiniMapBlip", "MiniMapBlipMetal", "MiniMapFlare", "MiniMapFlareBorder", "MiniMapWormhole", "MiniMapWormholeActive",
            "PlayerAlly", "PlayerAllyBorder", "PlayerEnemy",
            "PlayerEnemyBorder", "PlayerMe", "PlayerMeBorder", "Starfield/Planets/Cloaked", "Starfield/Planets/Exploded", "Tech/Check" } )
            LoadImage( name, false, CompressionType.None, TextureWrapMode.Clamp );
        LoadImage( "Line", false, CompressionType.None, TextureWrapMode.Repeat );
    }
    #endregion

    #region Popups
    /// <summary>A notice that does not hold the rest of the interface while it shows.</summary>
    public void ShowModelessPopup( string Header, string Text )
    {
        Popup.Instance.IsPopupAndShouldPreventOtherInput = false;
        this.ShowInternalPopup( Header, Text );
    }

    /// <summary>A notice that takes all input until it is closed.</summary>
    public void ShowPopup( string Header, string Text )
    {
        Popup.Instance.IsPopupAndShouldPreventOtherInput = true;
        this.ShowInternalPopup( Header, Text );
    }
    #endregion

    #region Game result and shutdown
    /// <summary>
    /// Records the end of the game in the current profile: seed, options, players, the local
    /// player, the end second and whether it is over.
    /// </summary>
    private void LogGameResult()
    {
        if ( this.GameSettings == null || this.GameSettings.CurrentProfile == null || this.CurrentTutorial != null )
            return;
        PlayerGameResult result = new PlayerGameResult( this.MapRandomSeed, this.Options, this.players,
            this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ), this.GameSecondDisplay, this.IsGameOver );
        this.GameSettings.CurrentProfile.LogGameResult( result );
        this.GameSettings.SaveToDisk();
    }

    /// <summary>
    /// Leaves the game in progress: stops the network (the server too when hosting), clears the
    /// galaxy and returns to the main menu when ShowMainMenu is set; quits the program when
    /// ExitProgram is set.
    /// </summary>
    public void ShutdownGame( bool ExitProgram, bool ShowMainMenu )
    {
        NetworkClientWrapper.Instance.ShutDown( ExitProgram );
        if ( NetworkServerWrapper.Instance.IsServerRunning )
            NetworkServerWrapper.Instance.ShutDown( ExitProgram );
        this.IsGameHostNonSim = false;
        this.FreezeGameLoop = false;
        this.DisconnectedFromServer = false;
        this.InLobby = false;
        this.ShowGalaxyView = false;
        this.ClearEntireGame( true, true );
        this.SetRunStatus( RunStatus.GameStart, ShowMainMenu );
        if ( ExitProgram )
        {
            this.ForceClose();
            return;
        }
        this.HideAllWindows();
        if ( ShowMainMenu )
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
    #endregion

    #region Focus
    [DllImport( "user32.dll" )]
    private static extern IntPtr GetForegroundWindow();
    [DllImport( "user32.dll" )]
    private static extern uint GetWindowThreadProcessId( IntPtr hWnd, out uint lpdwProcessId );

    /// <summary>
    /// The id of the process owning the foreground window (Windows only; elsewhere the call
    /// throws DllNotFoundException, which GetProcessHasFocus catches).
    /// </summary>
    public static uint GetProcessIDThatHasFocusInternal()
    {
        uint processId;
        GetWindowThreadProcessId( GetForegroundWindow(), out processId );
        return processId;
    }
    #endregion
}
