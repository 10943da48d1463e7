/// <summary>
/// Never change any of the values, or you'll screw up save games. Only add to the end.
/// </summary>
public enum ShaderType : int
{
    /// <summary>
    /// Invalid is 0, so an unset shader value is never taken for Normal.
    /// </summary>
    Invalid = 0,
    Normal = 1,
    Additive = 2,
    AdditiveDouble = 3,
    Experimental = 4,
    HSV = 5,
    HSVAdditive = 6,
}
