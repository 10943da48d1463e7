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
    /// Builds every entry; running it again rebuilds them.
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
        // The language files hold no hull names, so the name is the enum name split into words:
        // UltraHeavy becomes "Ultra Heavy".
        System.Text.StringBuilder name = new System.Text.StringBuilder();
        foreach (char c in HullType.ToString())
        {
            if (char.IsUpper(c) && name.Length > 0)
                name.Append(' ');
            name.Append(c);
        }
        this.Name = name.ToString();
    }

    //static readonly
    public static readonly HullTypeData[] Dictionary = new HullTypeData[(int)HullType.Length];
}
