/// <summary>
/// Two cloaking states; None is 0 and therefore the default.
/// </summary>
public enum CloakingLevel {
    None,
    Full
}
