/// <summary>
/// Expansions after None at 0; Length is 7, a count that includes None.
/// </summary>
public enum Expansion {
    None,
    ZenithRemnant,
    ChildrenOfNeinzul,
    LightOfTheSpire,
    AncientShadows,
    Vengeance,
    DestroyerOfWorlds,
    Length
}
