/// <summary>
/// Lists the texture layer kinds; with no None member, the default is CopyOver.
/// </summary>
public enum TextureLayerType
{
	CopyOver,
	Lerp,
	Diffuse,
	DiffuseLerp
}
