/// <summary>
/// A mutable pair of two values of any types, held in public fields. Create does the same as
/// calling the constructor.
/// </summary>
public class RefPair<LeftType, RightType>
{
	public LeftType LeftItem;

	public RightType RightItem;

	public RefPair(LeftType LeftItem, RightType RightItem)
	{
		this.LeftItem = LeftItem;
		this.RightItem = RightItem;
	}

	public static RefPair<LeftType, RightType> Create(LeftType LeftItem, RightType RightItem)
	{
		RefPair<LeftType, RightType> result = new RefPair<LeftType, RightType>(LeftItem, RightItem);
		return result;
	}
}
