/// <summary>
/// Three combat style choices, with Normal at 0 as the default value.
/// </summary>
public enum CombatStyle {
    Normal,
    FastAndDangerous,
    Blitz
}
