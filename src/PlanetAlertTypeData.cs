using System.Collections.Generic;

/// <summary>
/// This is static data that is specific to PlanetAlertTypes, but all are runtime only and not generated ahead of time (thus nots in StaticData)
/// </summary>
public class PlanetAlertTypeData
{
    //fields
    public readonly PlanetAlertType Type;
    public readonly string Name, Description;

    //static methods
    public static void Initialize()
    {
        PlanetAlertTypeData Datum;
        // Covers the three alert types starting at X_ENEMY_UNITS_PRESENT; a second call throws on
        // the duplicate Dictionary key.
        for (PlanetAlertType Type = PlanetAlertType.X_ENEMY_UNITS_PRESENT; (int)Type < 3; Type++)
        {
            Datum = new PlanetAlertTypeData(Type);
            List.Add(Datum);
            Dictionary.Add(Type, Datum);
        }
    }
    
    //instance methods
    public PlanetAlertTypeData(PlanetAlertType Type)
    {
        this.Type = Type;
        // Key pattern "PlanetAlertType_<Type>_Name" and "_Description" must exist in the language
        // file.
        this.Name = Language.Current.GetValue("PlanetAlertType_" + Type.ToString() + "_Name");
        this.Description = Language.Current.GetValue("PlanetAlertType_" + Type.ToString() + "_Description");
    }

    //static readonly
    public static readonly Dictionary<PlanetAlertType, PlanetAlertTypeData> Dictionary = new Dictionary<PlanetAlertType, PlanetAlertTypeData>();
    public static readonly List<PlanetAlertTypeData> List = new List<PlanetAlertTypeData>();
}
