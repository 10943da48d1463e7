/// <summary>
/// Indexes into the per-AI plot intensity arrays (FirstAIPlayerPlots, SecondAIPlayerPlots) for the
/// plots that belong to the Revenge of the Hybrids content. They are the AIPlot values, so the
/// arrays stay indexed by (int)AIPlot.
/// </summary>
public static class AIPlotIndex_Expansion_RevengeOfTheHybrids
{
    public const int StandardHybrids = (int)AIPlot.EXP2_Subroutines;
    public const int AdvancedHybrids = (int)AIPlot.EXP2_AdvancedSubroutines;
}
