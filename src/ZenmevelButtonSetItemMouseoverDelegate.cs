/// <summary>
/// Callback given the button-set item under the pointer.
/// </summary>
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>( ItemType Item );
