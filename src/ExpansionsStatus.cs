/// <summary>
/// Five availability states for expansions, with Missing at 0 as the default.
/// </summary>
public enum ExpansionsStatus
{
    Missing,
    TrialOnly,
    DisabledTrial,
    DisabledFull,
    Available
}
