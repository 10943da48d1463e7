/// <summary>
/// Callback given the clicked item and whether it was a double click.
/// </summary>
public delegate void ZenmevelButtonSetItemClicked<ItemType>( ItemType ClickedItem, bool IsDoubleClick );
