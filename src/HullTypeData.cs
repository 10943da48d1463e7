/// <summary>
/// Runtime data per HullType. Dictionary is indexed by the HullType value, so every value from
/// None up to Length has an entry once Initialize has run.
/// </summary>
public class HullTypeData
{
    //fields
    public readonly HullType HullType;
    public readonly string Name;

    //static methods
    /// <summary>
    /// Rebuilds every entry, so a language change is picked up when this runs again.
    /// </summary>
    public static void Initialize()
    {
        for (HullType type = HullType.None; type < HullType.Length; type++)
            Dictionary[(int)type] = new HullTypeData(type);
    }

    //instance methods
    public HullTypeData(HullType HullType)
    {
        this.HullType = HullType;
        // Key pattern "HullType_<HullType>" must exist in the language file.
        this.Name = Language.Current.GetValue("HullType_" + HullType.ToString());
    }

    //static readonly
    public static readonly HullTypeData[] Dictionary = new HullTypeData[(int)HullType.Length];
}
