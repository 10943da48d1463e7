/// <summary>
/// Int-backed enumeration with two values: Normal is zero and ExistedSinceStart is one.
/// </summary>
public enum AIBuyShipType : int
{
        Normal,
        ExistedSinceStart,
}
