using System;

/// <summary>
/// Localized name of each hull type, shown in unit stats. Names are read under "Hull_<type>".
/// </summary>
public class HullTypeData
{
    public readonly HullType Type;
    public readonly string Name;

    public HullTypeData( HullType Type )
    {
        this.Type = Type;
        this.Name = Language.Current.GetValue( "Hull_" + Type.ToString() );
    }

    /// <summary>
    /// One entry per HullType, indexed by its value.
    /// </summary>
    public static readonly HullTypeData[] Dictionary = new HullTypeData[(int)HullType.Length];

    public static void Initialize()
    {
        for ( HullType type = HullType.None; type < HullType.Length; type++ )
            Dictionary[(int)type] = new HullTypeData( type );
    }
}
