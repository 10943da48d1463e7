/// <summary>
/// Int-backed enumeration of subroutine mission kinds from None at zero; the trailing Length equals
/// the fifteen entries before it.
/// </summary>
public enum AISubroutineMissionType : int
{
        None,
        ReplenishDrones,
        RefitModules,
        LevelUp,
        AttackPlanet,
        DefendPlanet,
        ReinforcePlanet,
        BuildSubroutineFacility,
        BuildDefensiveStructure,
        ColonizePlanet,
        NukePlanet,
        RecoverArtifact,
        BuildDysonAntagonizer,
        BuildDysonConverter,
        BuildDysonAnnihilator,
        Length,
}
