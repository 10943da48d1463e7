/// <summary>
/// Int-backed enumeration of AI subroutine kinds from None at zero; the trailing Length equals
/// twenty-three, the number of kinds declared before it.
/// </summary>
public enum AISubroutineType : int
{
        None,
        Neophyte,
        Attacker,
        Defender,
        Builder,
        Nurturer,
        Captain,
        Admiral,
        Besieger,
        Annihilator,
        Ninja,
        Stalwart,
        Champion,
        Craftsman,
        Architect,
        MasterBuilder,
        Matron,
        Queen,
        DefenderOnOffense,
        StalwartOnOffense,
        ChampionOnOffense,
        SuperHybridInvestigator,
        SuperHybridInvestigatorWithArtifact,
        Length,
}
