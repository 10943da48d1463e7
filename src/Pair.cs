/// <summary>
/// Holds two values of possibly different types; Create sets both fields, and as a struct it is
/// copied on assignment.
/// </summary>
public struct Pair<LeftType,RightType>
{
  public LeftType LeftItem;
  public RightType RightItem;

  public static Pair<LeftType, RightType> Create(LeftType LeftTypeItem, RightType RightTypeItem)
  {
    var ReturnValue = new Pair<LeftType, RightType>();

    ReturnValue.LeftItem = LeftTypeItem;
    ReturnValue.RightItem = RightTypeItem;

    return ReturnValue;
  }
}
