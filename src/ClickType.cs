/// <summary>
/// Mouse click kinds pinned to explicit values 0 to 3, so stored integers stay stable.
/// </summary>
public enum ClickType
{
	Left = 0,
	Right = 1,
	Middle = 2,
	Unrecognized = 3
}
