/// <summary>
/// Int-backed enumeration of AI modifiers; Length equals the entries before it, and removing any
/// member, the deprecated one included, renumbers those after it.
/// </summary>
public enum AIModifier : int
{
        None,
        Schizophrenic,
        DoubleWaves,
        HalfWaves,
        NuclearCommandStations,
        NoWaves,
        RevealRandomAITypes,
        NoWaveWarnings,
        CrossPlanetWaves,
        LazyAI,
        DeprecatedDoNotRemove_NonNebulaChampions,
        ExtraMajorFactions,
        HuntersHomeworldDefenseExo,
        Length,
}
