/// <summary>
/// Callback given the single-select item under the pointer.
/// </summary>
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<ItemType>( ItemType Item );
