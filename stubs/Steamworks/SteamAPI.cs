// Stands in for the Steamworks.NET client API (SteamAPI, SteamFriends, SteamUserStats).
// No Steam client is ever present: every call answers as Steam does when none runs.
namespace Steamworks
{
    /// <summary>Steam start-up and callback pump; Init always fails because no Steam client runs.</summary>
    public static class SteamAPI
    {
        /// <summary>Always false: there is no running Steam client to attach to.</summary>
        public static bool Init()
        {
            return false;
        }

        /// <summary>Nothing was started, so there is nothing to release.</summary>
        public static void Shutdown()
        {
        }

        /// <summary>No call results or callbacks are ever pending, so none are dispatched.</summary>
        public static void RunCallbacks()
        {
        }
    }

    public static class SteamFriends
    {
        /// <summary>No user is signed in, so the persona name is empty.</summary>
        public static string GetPersonaName()
        {
            return "";
        }
    }

    /// <summary>User stats and leaderboards; without Steam every request fails or starts no call.</summary>
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            return SteamAPICall_t.Invalid;
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            return "";
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            return SteamAPICall_t.Invalid;
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default(LeaderboardEntry_t);
            return false;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            return SteamAPICall_t.Invalid;
        }
    }
}
