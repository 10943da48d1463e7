/// <summary>
/// Multi-stage process kinds, implicitly numbered 0 to 3 with None first.
/// </summary>
public enum MultiStageProcessType : int
{
    None,
    GameInit,
    LoadSavegame,
    StartGameFromLobby
}
