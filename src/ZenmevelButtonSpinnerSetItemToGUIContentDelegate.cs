/// <summary>
/// Builds ZenmevelGUIContent for a spinner item from its current value.
/// </summary>
public delegate ZenmevelGUIContent ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType>( ItemType Item, int CurrentValue );
