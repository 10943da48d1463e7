/// <summary>
/// Galaxy map styles numbered 0 to 23 without gaps, the first four being base styles and the rest
/// grouped under EXP1 to EXP6 prefixes, with Unknown placed last.
/// </summary>
public enum MapStyle : int
{
    Simple = 0,
    Realistic = 1,
    Simple_Hubs = 2,
    Realistic_Hubs = 3,

    //EXP1
    EXP1_Tree = 4,
    EXP1_Spokes = 5,
    EXP1_Snake = 6,
    EXP1_Vines = 7,
    EXP1_Lattice = 8,

    //EXP2
    EXP2_ConcentricCircles = 9,
    EXP2_XShaped = 10,

    //EXP3
    EXP3_Grid = 11,
    EXP3_Crosshatch = 12,
    EXP3_MazeRecursiveBacktracker = 13,
    EXP3_MazeRecursiveBacktrackerEasy = 14,
    EXP3_MazeRecursiveBacktrackerAngled = 15,
    EXP3_MazeRecursiveBacktrackerAngledEasy = 16,
    EXP3_MazePrims = 17,
    EXP3_MazePrimsAngled = 18,

    //EXP4
    EXP4_ClustersSimple = 19,
    EXP4_ClustersMicrocosm = 20,

    //EXP5
    EXP5_Pie = 21,
    EXP5_Honeycomb = 22,

    //EXP6
    EXP6_Cookie = 23,

    /// <summary>
    /// Unknown holds 24, right after EXP6_Cookie, so a style added after it would take 25.
    /// </summary>
    Unknown = 24
}
