/// <summary>
/// Describes one mount spot at a pixel offset that accepts a fixed list of module types, plus a
/// fill priority. CanMountModule answers whether a type is accepted by scanning that list linearly.
/// </summary>
public class ShipAttachmentPoint
{
    public readonly int XOffset,YOffset;
    public readonly ForegroundObjectType[] AllowedObjectTypes;
    public readonly int FillPriority; //0 is default, and mirrors what would happen without any sprites being defined for fill priority

    public ShipAttachmentPoint(int XOffset, int YOffset, ForegroundObjectType[] AllowedObjectTypes)
    {
        this.XOffset = XOffset;
        this.YOffset = YOffset;
        this.AllowedObjectTypes = AllowedObjectTypes;
        FillPriority = 0;
    }

    /// <summary>
    /// Chains to the other constructor, which sets FillPriority to 0, then overwrites it.
    /// </summary>
    public ShipAttachmentPoint(int FillPriority, int XOffset, int YOffset, ForegroundObjectType[] AllowedObjectTypes) : this(XOffset, YOffset, AllowedObjectTypes)
    {
        this.FillPriority = FillPriority;
    }

    public bool CanMountModule(ForegroundObjectType moduleType)
    {
        for (int i = 0; i < AllowedObjectTypes.Length; i++)
            if (AllowedObjectTypes[i] == moduleType)
                return true;
        return false;
    }
}
