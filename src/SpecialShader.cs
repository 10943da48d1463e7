/// <summary>
/// Shader choices: None, the default value 0, then UV as 1.
/// </summary>
public enum SpecialShader
{
	None,
	UV,
}
