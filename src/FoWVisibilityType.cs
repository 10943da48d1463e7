/// <summary>
/// Fog-of-war visibility modes; Normal at 0 is the default.
/// </summary>
public enum FoWVisibilityType
{
    Normal,
    WormholesOnly,
    WormholesAndResources
}
