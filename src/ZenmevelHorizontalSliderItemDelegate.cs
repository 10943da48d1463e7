/// <summary>
/// Gives the string a horizontal slider shows for an item.
/// </summary>
public delegate string ZenmevelHorizontalSliderItemDelegate<ItemType>( ItemType Item );
