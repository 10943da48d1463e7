/*
 * Wraps the Steamworks API for the game. It starts and shuts down Steam, reads the player's
 * persona name, tracks the overlay, sets and reads achievements and uploads leaderboard scores.
 * Most Steam calls first check IsRunning, which comes from SteamAPI.Init in Initialize, and most
 * also do nothing in effective trial mode. Steam calls are wrapped so their exceptions are caught
 * or logged. The expected order is Initialize, then RunningCheck (which runs InitData once), then
 * frequent PerCycleCheck calls, with Shutdown at the end. PerCycleCheck pumps Steam callbacks and,
 * once the main menu is showing, moves through the IsGettingStats and HasLoadedStats states to
 * sync the current profile's achievements.
 */
using System;
using Steamworks;

internal class SteamworksController {
    private static Callback<GameOverlayActivated_t> overlayCallback;
    /// <summary>
    /// Created by InitData; LogScoreToLeaderboard depends on it existing.
    /// </summary>
    private static SteamLeaderboards leaderboards;

    public static bool IsRunning = false;
    public static string PersonaName = "";

    /// <summary>
    /// Entries line up by index with LeaderboardNames, two each.
    /// </summary>
    public readonly static SteamLeaderboard_t[] Leaderboards = new[] {
        new SteamLeaderboard_t(2989ul), //normal ranked score
        new SteamLeaderboard_t(3056ul), //ranked score as a raw score
    };
    public readonly static string[] LeaderboardNames = new string[] {
        "AI War Ranked",
        "AI War Raw Scores",
    };

    /// <summary>
    /// Makes InitData run only once. It is set before the work, so a failure inside is not retried
    /// on a later call.
    /// </summary>
    static bool didInit = false;

    /// <summary>
    /// Set by OnOverlayChanged. The public IsOverlayActive below is refreshed from it on each
    /// PerCycleCheck pass.
    /// </summary>
    static bool isOverlayActive = false;

    /// <summary>
    /// IsGettingStats and HasLoadedStats form a small state machine. GetCurrentStats raises the
    /// first, and PerCycleCheck clears it and raises the second once stats are valid.
    /// </summary>
    static bool IsGettingStats = false;
    public static bool HasLoadedStats = false;

    public static bool IsOverlayActive = false;

    public static bool IsRunningAchievements { get {
            if (IsRunning && !Game.Instance.IsTrialModeEffective)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// If the Steam native library is missing, the method returns quietly with IsRunning false and
    /// skips the final log line. Other exceptions are logged and IsRunning stays false.
    /// </summary>
    public static void Initialize() {
        ZenmevelDebugging.ZenmevelDebugLogSingleLine("Steamworks Init", Verbosity.Silent);
        try {
            IsRunning = SteamAPI.Init();
        } catch (Exception e) {
            if ( e is DllNotFoundException )
                return;
            ZenmevelDebugging.ZenmevelDebugLog(e.ToString(), Verbosity.Silent);
        }
        ZenmevelDebugging.ZenmevelDebugLogSingleLine("Steamworks IsRunning: " + IsRunning, Verbosity.Silent);
    }

    public static void InitData() {
        if (didInit)
            return;

        didInit = true;
        leaderboards = new SteamLeaderboards();
        leaderboards.Init();

        TestScoreboard();
    }


	public static void OnOverlayChanged( GameOverlayActivated_t pCallback ) {
        // Steam reports m_bActive as a number, and any nonzero value means the overlay is open.
        isOverlayActive = !( pCallback.m_bActive == 0 );
		if ( isOverlayActive )
			ZenmevelDebugging.ZenmevelDebugLogSingleLine( "overlayChanged!" + pCallback.m_bActive, Verbosity.Displayed );
    }


    public static void TestScoreboard() {
    }

    /// <summary>
    /// Returns an error message only in the Steam version of the game. It returns an empty string
    /// both on success and in other versions.
    /// </summary>
    public static string RunningCheck() {
        if (!IsRunning)
            return Game.Instance.IsSteamVersion ? "InitSteam Failed!" : "";
        else {
            if (IsRunning)
                PersonaName = GetSteamPersona();

            try {
                InitData();
            } catch (Exception e) {
                ZenmevelDebugging.ZenmevelDebugLog(e);
                return Game.Instance.IsSteamVersion ? "InitData Failed" : "";
            }

            ZenmevelGUIManager.Instance.AddLocalMessage("Steam User logged in: " + PersonaName, ColorMath.White);
            return "";
        }
    }

    private static string GetSteamPersona() {
        return SteamFriends.GetPersonaName();
    }

    /// <summary>
    /// IsRunning is cleared before SteamAPI.Shutdown, so every later gated call becomes a no-op
    /// even if shutdown throws.
    /// </summary>
    public static void Shutdown() {
        if (!IsRunning)
            return;
        IsRunning = false;
        try {
            SteamAPI.Shutdown();
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Starts at most one stats request. It does nothing once stats are loaded or while a request
    /// is pending.
    /// </summary>
    public static void GetCurrentStats() {
        if (!IsRunning || IsGettingStats || HasLoadedStats)
            return;
        IsGettingStats = true;

        try {}
        catch (Exception) {
            IsGettingStats = false;
        }
    }

	public static bool GetHasValidStats() {
        if (!IsRunning)
            return false;

        try {
            return true;
        } catch (Exception) {
            return false;
        }
    }

    /// <summary>
    /// Only marks the achievement; FinishSetAchievements must follow to store it through
    /// SteamUserStats.StoreStats.
    /// </summary>
    public static void SetAchievement(string AchievementName) {
        if (!IsRunning || Game.Instance.IsTrialModeEffective)
            return;

        try {
            SteamUserStats.SetAchievement(AchievementName);
        } catch (Exception) { }
    }
    public static void FinishSetAchievements() {
        if (!IsRunning || Game.Instance.IsTrialModeEffective)
            return;
        try {
            SteamUserStats.StoreStats();
        } catch (Exception) { }
    }
    /// <summary>
    /// Returns false until stats have loaded. It also returns false when Steam reports failure, so
    /// false can mean either not achieved or unknown.
    /// </summary>
    public static bool GetAchievement(string AchievementName) {
        if (!IsRunning || !HasLoadedStats || Game.Instance.IsTrialModeEffective)
            return false;
        try {
            bool pAchieved = false;
            if (SteamUserStats.GetAchievement(AchievementName, out pAchieved))
                return pAchieved;
            return false;
        } catch (Exception) {
            return false;
        }
    }

	public static bool GetIsOverlayActive() {
		if ( !IsRunning )
			return false;
		try {
			return isOverlayActive;
		} catch ( Exception ) {
			return false;
		}
	}

    /// <summary>
    /// Also respects the player's SubmitHighScoresToSteam setting. Upload errors are logged at
    /// displayed verbosity.
    /// </summary>
    public static void LogScoreToLeaderboard( SteamLeaderboard Leaderboard, int Score ) {
        if ( !IsRunning || Game.Instance.IsTrialModeEffective )
            return;
        if ( !Game.Instance.GameSettings.SubmitHighScoresToSteam ) {
            return;
        }
        try {
            leaderboards.UploadScoreDirect( Leaderboard, Score );
        } catch (Exception e) {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( e.ToString(), Verbosity.Displayed );
        }
    }

    //called MUCH more than CheckAchievements, this just handles a few essential checks
    public static void PerCycleCheck() {
        if (!IsRunning)
            return;
		// Throttles the work to run only when at least 500 ms have passed since LastChecked.
		if ( ( DateTime.Now - LastChecked ).TotalMilliseconds < 500 )
			return;
        if (Game.Instance == null || Game.Instance.GameSettings == null) {
            return;
        }
        try {
            // Dispatches pending Steam callbacks such as overlay changes; any error is ignored.
            SteamAPI.RunCallbacks();
        } catch { }
        IsOverlayActive = GetIsOverlayActive();

        //Keep from doing OS-thread-waiting actions before the main menu loads, to avoid freezes
        if ( !MainMenu.Instance.ShouldBeDrawnNextGUIFrame || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            return; //nothing to do; we'll be back in a frame or so

        bool hadToSetNew;
        PlayerProfile lastProfileToFetch;
        string achievementName;
        // Once stats are valid, CompletedAchievementsSteam is rebuilt from Steam for displayed
        // achievements only. Achievements recorded in the old CompletedAchievements but not on
        // Steam are set on Steam, and StoreStats runs once at the end if any were set.
        if ( IsGettingStats ) {
            if ( GetHasValidStats() ) {
                HasLoadedStats = true;
                IsGettingStats = false;
                hadToSetNew = false;

                lastProfileToFetch = Game.Instance.GameSettings.CurrentProfile;
                if ( lastProfileToFetch != null ) {
                    lastProfileToFetch.CompletedAchievementsSteam.Clear();
                    achievementName = "";

                    foreach ( Achievement achievement in Achievement.Achievements.Values ) {
                        achievementName = achievement.Type.ToString();
                        if ( !achievement.IsToBeDisplayed )//we don't care about this achievement at all
                            continue;
                        if ( GetAchievement( achievementName ) ) {
                            lastProfileToFetch.CompletedAchievementsSteam[achievement.Type] = true;
                            continue;
                        }
                        if ( lastProfileToFetch.CompletedAchievements != null && lastProfileToFetch.CompletedAchievements.ContainsKey( achievement.Type ) ) {//it was done in the old style
                            SetAchievement( achievementName );
                            hadToSetNew = true;
                        }
                    }
                }

                if ( hadToSetNew ) //needed to set new achievements
                    FinishSetAchievements();
            }
        } else {//if we're doing this simply because we're waiting for the achievements to come back in...
            if ( !HasLoadedStats )
                GetCurrentStats();
        }
    }



    /// <summary>
    /// Takes its value when the class's static fields are initialized.
    /// </summary>
    public static DateTime LastChecked = DateTime.Now;
}
