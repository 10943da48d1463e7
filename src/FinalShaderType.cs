/// <summary>
/// Nine shader modes; DontDrawAtAll is 0 and so the default for unset fields.
/// </summary>
public enum FinalShaderType
{
    DontDrawAtAll,
    Normal,
    Additive,
    AdditiveDouble,
    Experimental,
    InverseAdditive,
    HSV,
    HSVAdditive,
    PartialBlend
}
