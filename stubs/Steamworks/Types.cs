// Stands in for the Steamworks.NET handle, result and enum types the game names.
namespace Steamworks
{
    /// <summary>Handle of an asynchronous API call.</summary>
    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0x0ul);
        internal ulong m_SteamAPICall;

        /// <summary>
        /// This constructor is internal here, unlike in Steamworks.NET, where it is public, so code
        /// outside this assembly can get no handle but Invalid and the default value.
        /// </summary>
        internal SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public override bool Equals(object other) { return other is SteamAPICall_t && this == (SteamAPICall_t)other; }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall == y.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) { return !(x == y); }
    }

    /// <summary>Handle of a leaderboard; the default value means none.</summary>
    public struct SteamLeaderboard_t
    {
        internal ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        public override bool Equals(object other) { return other is SteamLeaderboard_t && this == (SteamLeaderboard_t)other; }
        public override int GetHashCode() { return m_SteamLeaderboard.GetHashCode(); }
        public override string ToString() { return m_SteamLeaderboard.ToString(); }
        public static bool operator ==(SteamLeaderboard_t x, SteamLeaderboard_t y) { return x.m_SteamLeaderboard == y.m_SteamLeaderboard; }
        public static bool operator !=(SteamLeaderboard_t x, SteamLeaderboard_t y) { return !(x == y); }
    }

    /// <summary>Handle of a set of downloaded leaderboard entries.</summary>
    public struct SteamLeaderboardEntries_t
    {
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public byte m_bScoreChanged;
    }

    /// <summary>
    /// This struct has no fields in this stub, unlike in Steamworks.NET, where an entry carries the
    /// user's id, global rank, score and detail count.
    /// </summary>
    public struct LeaderboardEntry_t
    {
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultBusy = 10,
        k_EResultIOFailure = 15,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
    }

    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodDescending = 2,
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNumeric = 1,
    }
}
