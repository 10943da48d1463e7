/*
 * Checks a remote XML feed for newer official and beta builds, downloads the chosen packages into
 * a local cache folder, and hands them to an external updater program before closing the game. The
 * order of calls is CheckForUpdates, which fills OfficialUpdates and BetaUpdates through
 * ParseUpdatesIntoList; then StartUpdateProcess, which queues one list in UpdatesToDownload; then
 * repeated StartDownloadingNextUpdate calls, which fetch one package at a time and finally write
 * updatelist.txt and run the updater. UpdateWWW is the shared marker of a download in flight, and
 * clearing it during a download cancels the rest. The file also holds main-thread command
 * dispatch, window-focus checks, a few selection helpers and many static settings, images and
 * reusable working lists.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Ionic.Zlib;
using Ionic.Zip;
using ModApi.Common;
using Object = UnityEngine.Object;
using System.Security;

/// <summary>
/// This is the holder AIWar class.  There is actually a partial class hanging off of this with the bulk of the stuff in it too.
/// </summary>
public partial class Game {
	public void ForceClose() {
		// Only standalone builds shut down Steamworks and quit; in the editor and web players the
		// call does nothing, so callers such as RunExternalUpdater keep running there after
		// starting the external process.
		switch ( Application.platform ) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.WindowsEditor:
				//don't do anything, because it might cause problems with the editor
				break;
			default:
				SteamworksController.Shutdown();
				Application.Quit();
				break;
		}
	}
	public void CheckForUpdates( MonoBehaviour Behavior ) {
		// A check is skipped when the settings turn it off, when web calls are disabled, or after
		// a pthread error; isCheckingForUpdate stops a second coroutine from starting while one is
		// still waiting on the request.
		if ( GameSettings != null && !GameSettings.AutomaticallyCheckForUpdates ) return;
		if ( DisableAllWWWCallsExceptImages ) return;
		if ( HasHadPThreadError ) return;
		if ( !isCheckingForUpdate ) Behavior.StartCoroutine( CheckForUpdatesInner() );
	}
	private IEnumerator CheckForUpdatesInner() {
		// Set before the request and reset in the outer finally, so a failed parse or a network
		// error still allows a later check.
		isCheckingForUpdate = true;
		OfficialUpdates.Clear();
		BetaUpdates.Clear();

		try {
			string UpdateCheckFilenameWithoutExtension = "AIWarBetaUpdates4";
			// The feed file name comes from the settings when they are loaded; the hard-coded name
			// is only the fallback before settings exist.
			if ( Game.Instance.GameSettings != null ) UpdateCheckFilenameWithoutExtension = Game.Instance.GameSettings.UpdateCheckFilenameWithoutExtension;
			string WWWURL = "https://updates.example/newupdates/" + UpdateCheckFilenameWithoutExtension + ".xml";
			Debug.Log( "Forming www call for updates check..." );
			WWW www = new WWW( WWWURL );
			try {
				Debug.Log( WWWURL );
				Game.LoadedUpdateWWWs++;
				Game.Instance.inProgressWWWCount++;
				// Unity resumes the coroutine here once the request has finished, successfully or
				// with an error.
				yield return www;
				Debug.Log( "post-yield successf for www call" );
				try {
                    if ( www.error == null ) {
                        try {
                            // Parsing failures become an on-screen message rather than ending the
                            // coroutine; the old lists were already cleared above, so they stay
                            // empty.
                            ParseUpdatesIntoList( www.text );
                        } catch {
                            ZenmevelGUIManager.Instance.AddLocalMessage( "Error parsing updates list!" );
                        }
                    } else {
                        Game.LoadedUpdateWWWErrors++;
                        ZenmevelGUIManager.Instance.AddLocalMessage( www.error );
                    } 
					// The in-progress counter is decremented only on this path; the matching
					// increment happens before the yield.
					Game.Instance.inProgressWWWCount--;
				} catch ( Exception e ) {
					ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Updates check error: " + e.ToString(), Verbosity.Displayed );
				}
			} finally {
				// Disposed in finally so the request is released even if reading its text or error
				// throws.
				www.Dispose();
			}
		} finally {
			isCheckingForUpdate = false;
		}
	}
	private void ParseUpdatesIntoList( string Data ) {
		// Empty text leaves both lists untouched, and malformed XML returns with them cleared.
		if ( Data == null || Data == "" ) return;
        OfficialUpdates.Clear();
        BetaUpdates.Clear();

        XmlDocument doc = null;
		XmlElement top = null;
        try {
            using ( StringReader reader = new StringReader( Data ) ) {
                doc = new XmlDocument();
                // With no resolver, the document cannot pull in external entities or DTDs while
                // loading.
                doc.XmlResolver = null;
                doc.Load( reader );
                top = doc.DocumentElement;
            }
        } catch {
            return;
        }
		if ( top == null ) return;
		// Both running maximums start at the installed version, so only newer entries are kept,
		// and a beta is hidden once a newer official release has been seen.
		int LatestOfficial = GameVersion, LatestBeta = GameVersion; int VersionNumber;
        bool IsBeta = false;
        foreach ( XmlNode node in top.GetElementsByTagName( "update" ) ) {
            try {
                // Each update element holds "version|link"; a missing second part throws
                // IndexOutOfRange, which the catch below treats as a skipped entry.
                string[] Values = node.InnerText.Split(new char[] { '|' });
                // Entries whose link is not https are dropped before their version is even read.
                if ( !Values[1].StartsWith( "https://", StringComparison.OrdinalIgnoreCase ) ) continue; //Nothing but https vouches for a package; skip it like a malformed entry
                IsBeta = Values[0].StartsWith( "B" );
                // A leading B marks a beta and is stripped before parsing; for example, with
                // GameVersion 5000, B5005 becomes beta 5005 and 5010 becomes official 5010.
                VersionNumber = Convert.ToInt32( Values[0].Replace( "B", "" ) );
                if ( VersionNumber > GameVersion ) {
                    if ( IsBeta ) {
                        // LatestOfficial only reflects official entries earlier in the feed, so
                        // with the example above B5005 is skipped if 5010 comes first but kept if
                        // it comes after.
                        if ( VersionNumber < LatestOfficial ) {
                            continue; //This beta is older than the latest OFFICIAL release; don't show it!
                        }
                        if ( VersionNumber > LatestBeta ) LatestBeta = VersionNumber;
                        BetaUpdates.Add( VersionData.Create( VersionNumber, Values[1] ) );
                    } else {
                        if ( VersionNumber > LatestOfficial ) LatestOfficial = VersionNumber;
                        OfficialUpdates.Add( VersionData.Create( VersionNumber, Values[1] ) );
                    }
                }
            } catch {
                //Ignore it
            }
        }
	}
	public void SetUpdaterVariables() {
		string path = "";
		// Each platform gets its own updater path under the UDA folder of the install directory;
		// UpdaterNoShell picks which launch path RunExternalUpdater uses.
		if ( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ) {
			path = Configuration.CurrentBaseDirectory;
			UpdaterFile = path + "UDA/ZenmevelUpdater.exe";
			UpdaterArguments = "";
			UpdaterNoShell = false;
		} else if ( Application.platform == RuntimePlatform.LinuxPlayer ) {
			path = Configuration.CurrentBaseDirectory;
            // The 64-bit updater is chosen when the game's own command line names the .x86_64
            // executable; otherwise the 32-bit one is used.
            if (Environment.CommandLine.Contains(".x86_64"))
                UpdaterFile = path + "UDA/ZenmevelUpdater_Linux.x86_64";
            else
                UpdaterFile = path + "UDA/ZenmevelUpdater_Linux.x86";
			UpdaterArguments = "";
			UpdaterNoShell = false;
		} else {
			//If running out of the "UDA" mac has a fit
			path = Configuration.CurrentBaseDirectory;
			// On the remaining platforms the updater is an app bundle started through open; -n
			// asks for a new instance of it.
			UpdaterFile = "open";
			UpdaterArguments = "-a '"+path+"UDA/ZenmevelUpdater.app' -n";
			UpdaterNoShell = true;
		}
		if ( UpdaterFile == "" ) {
			Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "Err_NoUpdater" ) );
		} else {
			// The cache folder lives under local application data and is created if missing,
			// because StartUpdateProcess lists and empties it right afterwards.
			UpdateCacheFolder = Configuration.GetLocalApplicationDataFolder() + "updates/";
			if ( !Directory.Exists( UpdateCacheFolder ) ) Directory.CreateDirectory( UpdateCacheFolder );
		}
	}
	public void StartUpdateProcess() {
		SetUpdaterVariables();
		HasCanceledUpdate = false;
		UpdatesToDownload.Clear();
		VersionData ToAdd;
		// Official updates take priority: betas are queued only when no official update was found.
		// Sorting ascending makes downloads run oldest first, e.g. 5010 before 5020.
		if ( Game.Instance.OfficialUpdates.Count > 0 ) {
			Game.Instance.OfficialUpdates.Sort( delegate( VersionData v1, VersionData v2 ) {
				return v1.VersionNumber.CompareTo(v2.VersionNumber);
			} );
			foreach ( VersionData d in Game.Instance.OfficialUpdates ) {
				ToAdd = d;
				UpdatesToDownload.Add( ToAdd );
			}
		} else if ( Game.Instance.BetaUpdates.Count > 0 ) {
			Game.Instance.BetaUpdates.Sort( delegate( VersionData v1, VersionData v2 ) {
				return v1.VersionNumber.CompareTo(v2.VersionNumber);
			} );
			foreach ( VersionData d in Game.Instance.BetaUpdates ) {
				ToAdd = d;
				UpdatesToDownload.Add( ToAdd );
			}
		}
		// Every file already in the cache folder is deleted, so leftover packages or an old
		// updatelist.txt from an earlier attempt cannot be handed to the updater.
		string[] Files = Directory.GetFiles( UpdateCacheFolder );
		foreach ( string f in Files ) File.Delete( f );
	}
	public void StartDownloadingNextUpdate() {
		// Nothing happens until SetUpdaterVariables has filled the paths, or after the user
		// cancels.
		if ( UpdaterFile == "" || UpdateCacheFolder == "" || HasCanceledUpdate ) return;
		if ( DisableAllWWWCallsExceptImages ) return;
		if ( UpdatesToDownload.Count > 0 ) {
			// Only one download runs at a time: UpdateWWW is non-null while the coroutine's
			// request is in flight, so repeated calls just wait until it finishes.
			if ( UpdateWWW == null ) {
				if ( Game.HasHadPThreadError ) {
					ZenmevelGUIManager.Instance.AddLocalMessage( "Could not download update because of pthread_getschedparam error!  Advice: save your game and restart the program asap." );
				} else MainCameraLogic.Instance.StartCoroutine( StartDownloadingNextUpdateInner() );
			}
		} else if ( DownloadedUpdates.Count > 0 && UpdateWWW == null ) {
			// Once the queue is empty and nothing is downloading, the finished packages are listed
			// in version order as space-separated numbers, e.g. "5010 5020", matching the
			// <version>.zip names in the cache folder.
			DownloadedUpdates.Sort( delegate( VersionData v1, VersionData v2 ) {
				return v1.VersionNumber.CompareTo(v2.VersionNumber);
			} );
			using ( StreamWriter w = new StreamWriter( UpdateCacheFolder + "updatelist.txt", false ) ) {
				bool firstRun = true;
				foreach ( VersionData d in DownloadedUpdates ) {
					if ( firstRun ) firstRun = false;
					else w.Write( " " );
					w.Write( d.VersionNumber.ToString() );
				}
				w.Close();
			}
			DownloadedUpdates.Clear();
			// Passing false means the updater starts only once per session, guarded by
			// hasExternalBeenRun.
			this.RunExternalUpdater(false);
		}
	}
	public void RunExternalUpdater(bool ForceRun) {
		if(!ForceRun) {
			if(hasExternalBeenRun) return;
		}
		// The flag is set before the launch attempt, so a failed launch is not retried
		// automatically without ForceRun.
		hasExternalBeenRun = true;
		if ( UpdaterNoShell ) {
			try {
				// Used for the open command path; the arguments carry the quoted app bundle path,
				// and a failure shows a popup that includes the command line.
				System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( UpdaterFile, UpdaterArguments ){ UseShellExecute = false } );
				Game.Instance.ForceClose();
			} catch {
				Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "UpdatePackageFailed1" ) + UpdaterFile + UpdaterArguments + "\n\n" + Language.Current.GetValue( "UpdatePackageFailed2" ) );
			}
		} else {
			try {
				System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.StartInfo.UseShellExecute = true;
				// The updater runs from its own folder through the shell, so paths it resolves
				// relative to the working directory point at the UDA folder.
				p.StartInfo.WorkingDirectory = Path.GetDirectoryName(UpdaterFile);
				p.StartInfo.FileName = UpdaterFile;
				p.Start();
				Game.Instance.ForceClose();
			} catch ( Exception x ) {
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( x.ToString(), Verbosity.Displayed );
			}
		}
	}
	/// <summary>
	/// Works like RunExternalUpdater with its own once-per-session flag: launches the settings
	/// importer from the current directory, then closes the game.
	/// </summary>
	public void RunExternalImporter(bool ForceRun) {
        if (!ForceRun) {
            if (hasExternalImporterBeenRun) return;
        }
        hasExternalImporterBeenRun = true;
        try {
            System.Diagnostics.Process.Start(Configuration.CurrentDirectory + "AIWarImportSettings.exe");
            Game.Instance.ForceClose();
        } catch {
            Popup.Instance.Show(Language.Current.GetValue("ErrorStartingImporter"));
        }
	}
	private IEnumerator StartDownloadingNextUpdateInner() {
		// The entry is taken off the queue before downloading, so a failed download is not retried
		// by the next StartDownloadingNextUpdate call.
		if ( UpdatesToDownload.Count > 0 && UpdateWWW == null ) {
			VersionData Data = UpdatesToDownload[0];
			UpdatesToDownload.RemoveAt( 0 );
			WWW www = UpdateWWW = new WWW( Data.DownloadLocation );
			try {
				Game.Instance.inProgressWWWCount++;
				yield return www;
				bool successfulDownload = false;
				// If UpdateWWW was set to null while waiting, that counts as a cancel and the rest
				// of the queue is dropped; the local www is still disposed in finally.
				if ( UpdateWWW == null ) UpdatesToDownload.Clear();
				else {
					try {
						if ( UpdateWWW.error == null ) successfulDownload = true;
					} catch {
						UpdatesToDownload.Clear();
					}
				}
				if ( successfulDownload && !HasCanceledUpdate ) {
					if ( UpdateWWW.error == null ) {
						// Each package is saved as <version>.zip in the cache folder and only then
						// recorded in DownloadedUpdates; any error clears the queue, so later
						// versions are not fetched after a gap.
						FileStream SW = new FileStream( UpdateCacheFolder + Data.VersionNumber + ".zip", FileMode.Create );
						try {
							SW.Write( UpdateWWW.bytes, 0, UpdateWWW.bytes.Length );
							SW.Close();
						} finally {
							if ( SW != null ) SW.Dispose();
						}
						DownloadedUpdates.Add( Data );
					} else UpdatesToDownload.Clear();
				}
			} finally {
				www.Dispose();
			}
			Game.Instance.inProgressWWWCount--;
			// Clearing the marker lets the next StartDownloadingNextUpdate call start another
			// download or, when the queue is empty, launch the updater.
			UpdateWWW = null;
		}
	}
	#region The Central Queue
	public void InvokeCommand( RequestAICommandsQueueItem Item) {
		// Calls from other threads are queued for the main thread; on the main thread the item
		// runs right away.
		if ( InvokeRequired ) {
			QueueToMainThread.EnqueueCommandsTask( Item );
		} else {
			Item.Execute();
		}
	}
	public void InvokeGeneral( GeneralParameterlessQueueItem Item ) {
		if ( InvokeRequired ) QueueToMainThread.EnqueueGeneralTask( Item );
		else Item.Execute();
	}
	#endregion
	#region Keyboard and Controller input
	public static bool GetApplicationShouldActAsIfItDoesNotHaveFocus( bool ConsiderAutoPauseDisablingToggle, bool ReturnFalseIfWindowed ) {
		if ( Game.Instance != null && Game.Instance.GameSettings != null ) {
			// Checks run in order: windowed mode (when asked) and the auto-pause toggle (when
			// asked) both report focus; otherwise a process that lacks foreground focus reports no
			// focus.
			if ( ReturnFalseIfWindowed && !Game.Instance.GameSettings.IsFullscreen ) return false;
			if ( ConsiderAutoPauseDisablingToggle && Game.Instance.GameSettings.DisablePauseOnLostFocus )
				return false;
			if ( !(Game.GetProcessHasFocus()) )
				return true;
		}

		// Falls back to Unity's focus flag when there is no game or no settings, or when the
		// process check found focus.
		return !Game.ApplicationHasFocus;
	}
	public static bool GetProcessHasFocus() {
		// While the game is still starting up, focus is always assumed.
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			return true;

		try {
			switch ( Application.platform ) {
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					// After one failure of the native focus call, Windows stops trying and always
					// reports focus, so a missing library cannot disable input.
					if ( HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal ) return true;
					uint ProcessID;
					try {
						ProcessID = Game.GetProcessIDThatHasFocusInternal();
					} catch ( DllNotFoundException ) {
						HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = true;
						return true;
					}
					try {
						// The foreground window's process ID is compared with this process's ID; a
						// match means the game has focus.
						return ( ( long )ProcessID == System.Diagnostics.Process.GetCurrentProcess().Id );
					} catch ( Exception e ) {
						ZenmevelDebugging.ZenmevelDebugLog( "Well that is very odd to get an error on Process.GetCurrentProcess.  Error was caught, but just FYI:" + e );
						HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = true;
						return true;
					}
				default:
					return true; //Unity has this working for the other platforms
			}
		} catch ( Exception e ) {
			ZenmevelDebugging.ZenmevelDebugLog( "Error was caught, but just FYI:" + e );
			return true;
		}
	}
	#endregion
	private static int ComparePlanetsByNumber( Planet s1, Planet s2 ) {
		return s1.PlanetNumber.CompareTo( s2.PlanetNumber );
	}
	private void PerformDecolonizeOperation() {
		ActuallyPerformDecolonizeOperationHelper();
	}
	private void ConfirmScrapOperation() {
		// Scrapping ships that call for a second confirmation keeps the popup open with a warning,
		// and the scrap runs only when that confirmation is clicked; otherwise it runs
		// immediately.
		if ( GetDoesCurrentSelectionIncludeShipsThatShouldCauseDoubleConfirmationOfScrapping() ) {
			ConfirmPopup.Instance.ShouldStayShowingAfterProcessingConfirmClick = true;
			ConfirmPopup.Instance.Content = Language.Current.GetValue( "Input_NonReplaceableScrap" );
			ConfirmPopup.Instance.ConfirmClickedDelegate = ActuallyPerformScrapOperationHelper;
			ConfirmPopup.Instance.PerformLayoutFromContent();
		}  else ActuallyPerformScrapOperationHelper();
	}
	private static void ResetPlanetLayoutPositions() {
		Planet p;
		for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
			p = Game.Instance.planets[i];
			// Moves every planet's display position back to its original galaxy center.
			p.DisplayOnly_MoveAlternateLayoutPositionTo( p.GalaxyLocationOriginalCenter, true );
		}
	}
	#region Global varibales
	public static bool IsFirstOnGUICallOfGUIFrame = false;
	public static bool IsLastOnGUICallBeforeActualRepaint = false;
	#region Custom Button Variables
	public static GameSmallButton zoom0 = null;
	public static GameSmallButton zoom1 = null;
	public static GameSmallButton zoom2 = null;
	public static GameSmallButton zoom3 = null;
	public static GameSmallButton priority0 = null;
	public static GameSmallButton priority1 = null;
	public static GameSmallButton priority2 = null;
	public static GameSmallButton priority3 = null;
	public static GameSmallButton priority4 = null;
	public static GameSmallButton priority5 = null;
	public static GameSmallButton priority6 = null;
	public static GameSmallButton priority7 = null;
	public static GameSmallButton priority8 = null;
	public static GameSmallButton priority9 = null;
	public static GameSmallButton notes = null;
	public static GameSmallButton combat = null;
	public static GameSmallButton flare = null;
	public static GameSmallButton flareGalaxy = null;
	public static GameSmallButton message = null;
	public static GameSmallButton messageGalaxy = null;
	public static GameSmallButton dispGalaxy = null;
	public static GameSmallButton filterGalaxy = null;
	#endregion
	public static bool IS_STEAM_VERSION = false;
	public static ShipType TestAIType = ShipType.None;
	public static bool IsTrialMode = false;
	public static bool IsExpansionTrial = false;
	public static bool IsUILess = false;
	public static ExpansionsStatus[] ExpansionStatusesInternal = new ExpansionsStatus[7];
	public static GameImage[] ExpansionLogos = new GameImage[7];
	public static string VendorCode = "";
	/// <summary>
	/// The time limit in game seconds for one unit-relative chart fight; CheckExportUnitRelative
	/// ends a fight that reaches it with both sides still alive.
	/// </summary>
	public static int MAX_RELATIVE_TIME = 250;
	/// <summary>
	/// Reusable lists for the planet path and scouting searches, kept static so each search does
	/// not allocate new lists.
	/// </summary>
	private static readonly List<List<Planet>> WorkingSet_GetPathToNearestFriendlyPlanetSimOnly = new List<List<Planet>>();
	private static int nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
	private static readonly List<List<Planet>> WorkingSet_GetPathToNearestUnexploredPlanetSimOnly = new List<List<Planet>>();
	private static int nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
	private static readonly List<List<Planet>> WorkingSet_GetPathToNearestPlanetInList = new List<List<Planet>>();
	private static int nextRawIndex_GetPathToNearestPlanetInListSim = 0;
	private static readonly List<Planet> Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
	private static readonly List<Planet> WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
	private static readonly List<Planet> WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
	private static readonly List<Planet> WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
	private static readonly List<Planet> WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
	//runframe
	private static DateTime RunFrame_LastDateTime = DateTime.Now;
	/// <summary>
	/// Real time left over below a whole second carried between frames of the run loop.
	/// </summary>
	private static TimeSpan RunFrame_AccumulatedSubSecondRealTime = TimeSpan.Zero;
	public static System.Diagnostics.Stopwatch HyperspeedStopwatch = new System.Diagnostics.Stopwatch();
    public static System.Diagnostics.Stopwatch SimFrameLimiterStopwatch = new System.Diagnostics.Stopwatch();
    public static float TimeRemainingForNextFrame = 0f;

	public static bool IsThereAnyReasonToDrawAFrameRightNow = true;

	#endregion
	#region Global Settings
	public static bool DESYNC_LOG = false;
	public static bool COMMAND_LOG = false;
    public static string[] VendorLines = null;
    public static string VendorURL = "http://store.example/store.php";

    private static int ContinueInitializeGame_DatabaseUpdateStep = 0;
	#endregion
	#region Game Settings Vars
	#region Testing Hooks
	public static bool DEBUG_MODE = true;
	public static string StartingDirectory = "";
    public static bool HasHadPThreadError = false;
	#endregion
	#region Buttons, Images, and other UI objects
	#region Images
	public static GameImage imgMainMenu = null;
	public static float MainMenuImageAlpha = 0f;
    private static int drawCycleNonSim = 0;
    public static GameImage knowledgeImageSmall = null;
    public static GameImage hackingImageSmall = null;
    public static GameImage metalImageSmall = null;
    public static GameImage aiLevelImageSmall = null;
    private static GameImage[] energyImages = null;
    public static int currentEnergyImage = 0;
    public static GameImage gameLogo = null;
    public static GameImage zenmevelLogo = null;
    public static GameImage vendorLogo = null;
    public static ColorCycle attritionColors = new ColorCycle( new Color[]{ColorMath.Firebrick, ColorMath.DarkOrange} );
    private static Counter energyImageCounter = new Counter( 3, 0, 3, false, true );
    private static GameImage[] gatherPointImages = null;
    private static int currentGatherPointImage = 0;
    private static Counter gatherPointCounter = new Counter( 10, 0, 4, true, true );
	#endregion
    public static MiniMap miniMap = null;
    public static ScoreDisplay scoreDisplay = null;
    public static PlanetarySummary planetarySummary = null;
	#endregion
	#endregion
	#region Redundancy Fixing
	private static int RedundantCommandCount = 0;
	#endregion
	#region Command Logging
	private static int CommandSentCount = 0;
	private static int AICommandSentCount = 0;
	#endregion
	private static readonly List<OptionalShipCategoryData> tempOptionalShipCategoryDatas = new List<OptionalShipCategoryData>();
    #region Gameplay Variables
    /// <summary>
    /// The version number in thousandths as a three-decimal string; for example, 5010 becomes
    /// "5.010".
    /// </summary>
    public static string GameVersionString = ( GameVersion / 1000d ).ToString( "0.000" );
	public static bool ForceImmediateLoadOfAllImages = false;
	public static bool DisableAllImages = false;
	public static bool DisableAllWWWCallsExceptImages = false;
	public static int numberOfFrames = 0;
	public static float AverageFramesPerSecond = 0;
	public static int[] FramesPerSecond = new int[4];
	public static int lastUpdateSecond = 0;
	#endregion

    #region Input Detection
    public static bool ApplicationHasFocus = true;
	public static int NumberUpdateCallsSinceLastPostRender = 0;
	public static long NumberSkippedCallsWhileApplicationDoesNotHaveFocus = 0;
	public static int OnGUICallsSinceApplicationLastGotFocus = 0;
    private static bool HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = false;
    #endregion
    #region Game Setup
    /// <summary>
    /// The single shared game object, created when the class is first used; the code throughout
    /// this file reaches state through it.
    /// </summary>
    public static Game Instance = new Game();
	/// <summary>
	/// Counters for update-check requests started and requests that returned an error.
	/// </summary>
	public static int LoadedUpdateWWWs = 0;
	public static int LoadedUpdateWWWErrors = 0;
	#endregion
}
