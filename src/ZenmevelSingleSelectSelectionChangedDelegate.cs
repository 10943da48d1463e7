/// <summary>
/// Callback given both the new selection and the one it replaced.
/// </summary>
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<ItemType>( ItemType NewSelection, ItemType OldSelection );
