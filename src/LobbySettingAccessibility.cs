/// <summary>
/// Lobby setting access levels, implicitly numbered 0 to 2 in declared order.
/// </summary>
public enum LobbySettingAccessibility : int
{
    Normal,
    ShowButLock,
    LockAndDoNotShow
}
