/// <summary>
/// Converts an item to its display string.
/// </summary>
public delegate string ZenmevelItemToStringDelegate<ItemType>( ItemType Item );
