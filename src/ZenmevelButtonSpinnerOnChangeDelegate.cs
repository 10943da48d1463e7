/// <summary>
/// Callback given a spinner's item and its current integer value.
/// </summary>
public delegate void ZenmevelButtonSpinnerOnChangeDelegate<ItemType>( ItemType Item, int CurrentValue );
