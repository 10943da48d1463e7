/// <summary>
/// Callback given the item under the pointer.
/// </summary>
public delegate void ZenmevelItemMouseoverDelegate<ItemType>( ItemType Item );
