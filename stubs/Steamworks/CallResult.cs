// Stands in for Steamworks.NET's CallResult<T> and Callback<T>. Without a Steam client no
// call completes and no event is raised, so neither ever fires.
namespace Steamworks
{
    /// <summary>Waits for the result of one API call; with no Steam client it never completes.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;
        private readonly APIDispatchDelegate m_Func;

        public CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        /// <summary>Tracks the given call; since SteamAPI.RunCallbacks dispatches nothing, the delegate is never invoked.</summary>
        public void Set(SteamAPICall_t hAPICall)
        {
            m_hAPICall = hAPICall;
        }
    }

    /// <summary>Subscription to a Steam event; no Steam client raises events, so it never fires.</summary>
    public sealed class Callback<T>
    {
    }
}
