/// <summary>
/// Runtime data per ShipType (the ship class shown in lists and tooltips). Dictionary is indexed by
/// the ShipType value, so every value from None up to Length has an entry.
/// </summary>
public class ShipTypeData
{
    //fields
    public readonly ShipType ShipType;
    public readonly string Name;

    //static methods
    /// <summary>
    /// Rebuilds every entry, so a language change is picked up when this runs again.
    /// </summary>
    public static void Initialize()
    {
        for (ShipType type = ShipType.None; type < ShipType.Length; type++)
            Dictionary[(int)type] = new ShipTypeData(type);
    }

    //instance methods
    public ShipTypeData(ShipType ShipType)
    {
        this.ShipType = ShipType;
        // The ship type texts are keyed by the enum name.
        this.Name = Language.CurrentShipTypes.GetValue(ShipType.ToString());
    }

    //static readonly
    public static readonly ShipTypeData[] Dictionary = new ShipTypeData[(int)ShipType.Length];
}
