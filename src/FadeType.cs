/// <summary>
/// Fade kinds: None (0, the default) or Top.
/// </summary>
public enum FadeType
{
    None,
    Top,
}
