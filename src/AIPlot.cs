/// <summary>
/// Int-backed enumeration of AI plots starting at zero; the trailing Length equals fifteen, the
/// number of plots declared before it.
/// </summary>
public enum AIPlot : int
{
        Avenger,
        Defender,
        WrathOfNature,
        EXP2_Subroutines,
        EXP2_AdvancedSubroutines,
        AstroTrains,
        EXP3_Beachheads,
        EXP5_Hunter,
        EXP5_Shark,
        EXP5_Shark_B,
        CounterAttackPosts,
        WarpRelays,
        EXP6_Preemption,
        AggressiveSpread,
        FocusMod,
        Length,
}
