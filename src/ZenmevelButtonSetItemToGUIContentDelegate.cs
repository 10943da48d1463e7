/// <summary>
/// Turns one button-set item into the ZenmevelGUIContent that displays it.
/// </summary>
public delegate ZenmevelGUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>( ItemType Item );
