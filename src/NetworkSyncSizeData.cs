using System.Collections.Generic;

/// <summary>
/// This is static data that is specific to network sync size, but all are runtime only and not generated ahead of time (thus not in StaticData)
/// </summary>
public class NetworkSyncSizeData
{
    //fields
    public readonly NetworkSyncSize Type;
    public readonly string Name;

    //static methods
    public static void Initialize()
    {
        NetworkSyncSizeData Datum;
        // Covers sizes One through the member with value 8; calling twice throws on the duplicate
        // Dictionary key.
        for (NetworkSyncSize Type = NetworkSyncSize.One; (int)Type <= 8; Type++)
        {
            Datum = new NetworkSyncSizeData(Type);
            List.Add(Datum);
            Dictionary.Add(Type, Datum);
        }
    }
    
    //instance methods
    public NetworkSyncSizeData(NetworkSyncSize Type)
    {
        this.Type = Type;
        // Names are read from the language at construction and do not follow later language
        // changes.
        this.Name = Language.Current.GetValue("NetSync" + Type.ToString());
    }

    //static readonly
    public static readonly Dictionary<NetworkSyncSize, NetworkSyncSizeData> Dictionary = new Dictionary<NetworkSyncSize, NetworkSyncSizeData>();
    public static readonly List<NetworkSyncSizeData> List = new List<NetworkSyncSizeData>();
}
