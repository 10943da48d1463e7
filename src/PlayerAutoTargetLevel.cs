/// <summary>
/// Do NOT change this through any form or reordering or altering of the enumerated values,
///     or it will break save games and network syncing!
/// </summary>
public enum PlayerAutoTargetLevel : int
{
    Normal = 0,
    /// <summary>
    /// Normal is 0, so a default value means normal targeting, not None.
    /// </summary>
    None = 1,
    DirectOnly = 2,
    AccordingToPlayerOptionForTargetingCarriers = 3
}
