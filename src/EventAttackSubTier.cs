/// <summary>
/// Sub-tiers Light to Heavy after None; Length is 4, the count of values.
/// </summary>
public enum EventAttackSubTier {
    None,
    Light,
    Medium,
    Heavy,
    Length
}
