using Zenmevel.Universal;

/// <summary>
/// This represents a collection of vector lines that get drawn together in a draw layer.
/// </summary>
public class ZenmevelVectorLineBatch
{
	public int ZIndexInLayer = 0;

	public ZenmevelVectorLineBatch()
	{ //don't need any sort of caching because this is ENTIRELY ephemeral, and gets cleaned up every frame

	}
}
