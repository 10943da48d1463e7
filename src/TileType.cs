/// <summary>
/// Lists the tiling modes, both axes, X or Y; None is the default.
/// </summary>
public enum TileType
{
	None,
	XY,
	X,
	Y
}
