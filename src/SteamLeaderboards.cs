using UnityEngine;
using System.Collections;
using System;
using Steamworks;

/// <summary>
/// Class to handle leaderboard related functions.
/// </summary>
public class SteamLeaderboards
{
    /// <summary>
    /// Caps the download size. Around the user, this gives a range from -5 to 5 about the player's
    /// own entry.
    /// </summary>
    public const int k_nMaxLeaderboardEntries = 10;
    public const int k_nNumLeaderboards = 2;

    /// <summary>
    /// Indexed by (int)SteamLeaderboard, so the enum must run from 0 to k_nNumLeaderboards - 1 in
    /// the same order as SteamworksController.LeaderboardNames. A default handle means the board
    /// has not been found yet.
    /// </summary>
    private SteamLeaderboard_t[] m_LeaderboardHandles = new SteamLeaderboard_t[k_nNumLeaderboards];

    /// <summary>
    /// There is one CallResult per kind, so only one find, one download and one upload are tracked
    /// at a time.
    /// </summary>
    CallResult<LeaderboardFindResult_t> m_callResultFindLeaderboard;
    CallResult<LeaderboardScoresDownloaded_t> m_callResultDownloadedEntries;
    CallResult<LeaderboardScoreUploaded_t> m_callResultUploadScore;

    bool m_bLoading;
    bool m_bDownloading;
    bool m_bIOFailure;
	
    #region LeaderboardEvents
    public delegate void LeaderboardDownloadedDelegate(LeaderboardEntry_t[] t);
    private event LeaderboardDownloadedDelegate m_LeaderboardDownloadedCallback;

    public delegate void ScoreUploadedDelegate();
    private event ScoreUploadedDelegate m_ScoreUploadedCallback;
    #endregion

    public void Init()
    {
        // Cache the SteamLeaderboard CallResults that we'll need...
        m_callResultFindLeaderboard = new CallResult<LeaderboardFindResult_t>(OnFindLeaderboard);
        m_callResultUploadScore = new CallResult<LeaderboardScoreUploaded_t>(OnScoreUploaded);
        m_callResultDownloadedEntries = new CallResult<LeaderboardScoresDownloaded_t>(OnLeaderboardDownloadedEntries);

        m_bLoading = false;

        // check that the number of leaderboard names is the same as the number selected in the game
        if (k_nNumLeaderboards != SteamworksController.Leaderboards.Length)
        {
            // The mismatch is only logged; initialisation carries on.
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("SteamLeaderboard and LeaderboardNames are not in sync!", Verbosity.Displayed);
        }
    }

    /// <summary>
    /// LeaderboardDownloaded and ScoreUploaded methods are passed in from SteamworksController so we can 
    /// set the delegates
    /// </summary>
    /// <param name="OnLeaderboardDownloaded"></param>
    /// <param name="OnScoreUploaded"></param>
    public void SetCallbacks(LeaderboardDownloadedDelegate OnLeaderboardDownloaded, ScoreUploadedDelegate OnScoreUploaded)
    {
        m_LeaderboardDownloadedCallback = OnLeaderboardDownloaded;
        m_ScoreUploadedCallback = OnScoreUploaded;
    }

    /// <summary>
    /// Returns the current state of search, sort, and loading operations
    /// </summary>
    /// <returns></returns>
    public EResult GetCurrentState()
    {
        // Order matters: not running outranks busy, and busy outranks the IO failure from the last
        // download. m_bIOFailure is set only by the download callback.
        if (!SteamworksController.IsRunning)
        {
            return EResult.k_EResultFail;
        }

        if (m_bLoading || m_bDownloading)
        {
            return EResult.k_EResultBusy;
        }

        if (m_bIOFailure)
        {
            return EResult.k_EResultIOFailure;
        }

        return EResult.k_EResultOK;
    }
   
    /// <summary>
    /// Waits one frame at a time until the leaderboard search clears m_bLoading, then tries again.
    /// The result of that retry is discarded.
    /// </summary>
    private IEnumerator RetryGetLeaderboard(SteamLeaderboard board, ELeaderboardDataRequest requesttype)
    {
        // hold on while we're loading...
        while (m_bLoading)
        {
            yield return null;
        }
        GetLeaderboard(board, requesttype);
    }

    /// <summary>
    /// Retrieves the specified leaderboard entries. Returns true if the call
    /// has started successfully and will have can use a delegate to
    /// handle the result once it has completed.
    /// <para/>Relevant E-Results : OK: method successfully started</para>
    /// </summary>
    /// <param name="board"></param>
    /// <param name="requesttype"></param>
    /// <returns></returns>
    public bool GetLeaderboard(SteamLeaderboard board, ELeaderboardDataRequest requesttype)
    {
        if (!SteamworksController.IsRunning)
        {
            return false;
        }

        if (Game.DisableAllWWWCallsExceptImages) return false;

        // hold on, we're still trying to retrieve something.  Retry after the callback has returned.
        if (m_bLoading)
        {
            // start our IEnumerator to wait for the search to finish then run the required code
			MainCameraLogic.Instance.StartCoroutine(RetryGetLeaderboard(board, requesttype));
            // False here means the request was deferred, not refused.
            return false;
        }

        // center the range on our own entry when requesting global data around the user
        int start = 0;
        if (requesttype == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
        {
            // Example: around the user the range is -5 to 5; for other request types it is 0 to
            // 10.
            start = -(k_nMaxLeaderboardEntries / 2);
        }

        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_LeaderboardHandles[(int)board], requesttype, start, start + k_nMaxLeaderboardEntries);
        if (hSteamAPICall == SteamAPICall_t.Invalid)
        {
            return false;
        }
        m_callResultDownloadedEntries.Set(hSteamAPICall);

        // Cleared in OnLeaderboardDownloadedEntries; until then GetCurrentState reports busy.
        m_bDownloading = true;
        return true;
    }

    /// <summary>
    /// Uploads a score to the specified leaderboard. using the KeepBest enum
    /// <para/>Relevant E-Results : OK: method successfully started</para>
    /// </summary>
    /// <param name="leaderboard"></param>
    /// <param name="score"></param>
    public void UploadScore(SteamLeaderboard leaderboard, Int32 score)
    {
        if (!SteamworksController.IsRunning)
        {
            return;
        }

        // Only upload if the current score is actual greater than the previous leaderboard score
        if (m_LeaderboardHandles[(int)leaderboard] != default(SteamLeaderboard_t))
        {
            // On a board created by FindLeaderboards (sorted descending), KeepBest keeps the
            // higher of the old and new score.
            SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(m_LeaderboardHandles[(int)leaderboard], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            // start an update
            m_callResultUploadScore.Set(hSteamAPICall);
            return;
        }
    }

    /// <summary>
    /// Uploads a score to the specified leaderboard via the passed in name. using the KeepBest enum
    /// <para/>Relevant E-Results : OK: method successfully started</para>
    /// </summary>
    /// <param name="leaderboard"></param>
    /// <param name="score"></param>
    public void UploadScoreDirect(SteamLeaderboard leaderboard, Int32 score)
    {
        if (!SteamworksController.IsRunning)
        {
            return;
        }

        // Only upload if the current score is actual greater than the previous leaderboard score
        if (SteamworksController.Leaderboards[(int)leaderboard] != default(SteamLeaderboard_t))
        {
            // Reads the handles held by SteamworksController instead of m_LeaderboardHandles, so
            // it does not wait for FindLeaderboards.
            SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(SteamworksController.Leaderboards[(int)leaderboard], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            // start an update
            m_callResultUploadScore.Set(hSteamAPICall);
            return;
        }
    }  

    #region FindOrCreateLeaderboard
    /// <summary>
    /// Get the leaderboards handles after they've been found or created
    /// </summary>
    private void FindLeaderboards()
    {
        // Requests one board per call, the first one with no handle. OnFindLeaderboard calls this
        // again, so boards are looked up one after another. Once every board is set, the call
        // stays Invalid and the chain ends.
        SteamAPICall_t hSteamAPICall = SteamAPICall_t.Invalid;

        // check in the leaderboard array if our leaderboards have been found.  once all are found, stop
        for (int i = 0;i < k_nNumLeaderboards;i++)
        {
            if (m_LeaderboardHandles[i] == default(SteamLeaderboard_t))
            {
                // Creates the board if it is missing, sorted descending with numeric display.
                hSteamAPICall = SteamUserStats.FindOrCreateLeaderboard(SteamworksController.LeaderboardNames[i], ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
                break;
            }
        }

        // only if we're not at the end of the checks
        if (hSteamAPICall != SteamAPICall_t.Invalid)
        {
            m_callResultFindLeaderboard.Set(hSteamAPICall);
            m_bLoading = true;
        }
    }

    /// <summary>
    /// Callback from our leaderboards.  This is called for every leaderboard we send a request for
    /// </summary>
    /// <param name="pFindLeaderboardResult"></param>
    /// <param name="bIOFailure"></param>
    void OnFindLeaderboard(LeaderboardFindResult_t pFindLeaderboardResult, bool bIOFailure)
    {
        // Cleared before any early return, so deferred GetLeaderboard retries go ahead even when
        // the find fails.
        m_bLoading = false;

        // On an IO failure or a missing board the chain stops here, and later boards keep default
        // handles.
        if (bIOFailure)
        {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("bIOFailure " + pFindLeaderboardResult.m_hSteamLeaderboard, Verbosity.Displayed);
            return;
        }

        if (pFindLeaderboardResult.m_bLeaderboardFound == 0)
        {
             ZenmevelDebugging.ZenmevelDebugLogSingleLine("Could not find Leaderboard, was it named correctly?", Verbosity.Displayed);
            return;
        }

        // get the name of the leaderboard here.  We should search our leaderboard arrays for it
        string leaderboardname = SteamUserStats.GetLeaderboardName(pFindLeaderboardResult.m_hSteamLeaderboard);

        // Matched by name because the result carries only a handle, not which request it answers.
        for (int i = 0;i < k_nNumLeaderboards;i++)
        {
            if (leaderboardname == SteamworksController.LeaderboardNames[i])
            {
                // found in our third party names
                m_LeaderboardHandles[i] = pFindLeaderboardResult.m_hSteamLeaderboard;
                break;
            }
        }

        // finds the current leaderboard, start the search for the next
        FindLeaderboards();
    }
    #endregion

    #region SteamAPICallbacks
    /// <summary>
    /// Our Callback when the leaderboard has downloaded entries.  Fills up the entries array and notifies
    /// the other delegates of the results already.
    /// </summary>
    /// <param name="pLeaderboardScoresDownloaded"></param>
    /// <param name="bIOFailure"></param>
    void OnLeaderboardDownloadedEntries(LeaderboardScoresDownloaded_t pLeaderboardScoresDownloaded, bool bIOFailure)
    {
        m_bDownloading = false;
        m_bIOFailure = bIOFailure;
        // Never more than k_nMaxLeaderboardEntries, even if Steam returns more. The delegate can
        // receive an empty array but never null.
        int numentries = Mathf.Min(pLeaderboardScoresDownloaded.m_cEntryCount, k_nMaxLeaderboardEntries);
        LeaderboardEntry_t[] entries = new LeaderboardEntry_t[numentries];
        for (int i = 0;i < numentries; ++i)
        {
            // No per-entry details are requested (null buffer, size 0).
            SteamUserStats.GetDownloadedLeaderboardEntry(pLeaderboardScoresDownloaded.m_hSteamLeaderboardEntries, i, out entries[i], null, 0);
        }

        if (m_LeaderboardDownloadedCallback != null)
        {
            m_LeaderboardDownloadedCallback(entries);
        }
    }

    /// <summary>
    /// User has uploaded a new score.  Set it as a new high score.
    /// </summary>
    /// <param name="pScoreUploadedResult"></param>
    /// <param name="bIOFailure"></param>
    void OnScoreUploaded(LeaderboardScoreUploaded_t pScoreUploadedResult, bool bIOFailure)
    {
        // Fires only when Steam kept the new score; under KeepBest, a score no better than the
        // stored one reports no change.
        if (pScoreUploadedResult.m_bSuccess == 1 && pScoreUploadedResult.m_bScoreChanged == 1)
        {
            if (m_ScoreUploadedCallback != null)
            {
                m_ScoreUploadedCallback();
            }
        }
    }
    #endregion
}
