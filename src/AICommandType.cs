/// <summary>
/// Int-backed enumeration of AI command kinds numbered in declaration order, so moving or removing
/// any entry, including the Unused ones, renumbers every entry after it.
/// </summary>
public enum AICommandType : int
{
        None,
        AITurn,
        Unused4,
        Unused2,
        Unused3,
        Unused5,
        RemoveUnit,
        Planet,
        PlanetSyncComplete,
        FullSyncComplete,
        PlanetUpdate,
        Unused6,
        Unused7,
        Unused1,
        Unused8,
        SetInitialMissionsForUnit,
        AddPlot,
        SyncUnitScale,
        WormholeGridUpdate,
}
