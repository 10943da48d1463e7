/// <summary>
/// Lists the tutorials; Length comes last, so its value, 5, counts them.
/// </summary>
public enum TutorialType
{
	Basic1,
	Basic2,
	Basic3,
	Basic4,
	Intermediate,
	Length
}
