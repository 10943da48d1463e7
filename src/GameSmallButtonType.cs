using UnityEngine;
using Zenmevel.Universal;

/// <summary>
/// Small button kinds. Each group is offset from its digit: ZoomN is N+1 and PriorityN is N+5, so
/// Priority3 is 8. The group ends with the map buttons up to 22.
/// </summary>
public enum GameSmallButtonType : int
{
    None = 0,
    Zoom0 = 1,
    Zoom1 = 2,
    Zoom2 = 3,
    Zoom3 = 4,

    Priority0 = 5,
    Priority1 = 6,
    Priority2 = 7,
    Priority3 = 8,
    Priority4 = 9,
    Priority5 = 10,
    Priority6 = 11,
    Priority7 = 12,
    Priority8 = 13,
    Priority9 = 14,

    Flare = 15,
    FlareGalaxy = 16,
    FindGalaxy = 17,
    DisplayMinimap = 18,
    NotesGalaxy = 19,
    Map = 20,
    MinimapPlus = 21,
    MinimapMinus = 22,
}
