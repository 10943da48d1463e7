/// <summary>
/// Maps an item to an object, told whether the list is expanded.
/// </summary>
public delegate object ZenmevelSingleSelectItemDelegate<ItemType>( ItemType Item, bool IsForExpandedList);
