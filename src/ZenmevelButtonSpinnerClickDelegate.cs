/// <summary>
/// Handles a spinner click given the prior value and click type, returning an int.
/// </summary>
public delegate int ZenmevelButtonSpinnerClickDelegate<ItemType>( ItemType Item, int ValueBeforeClick, ClickType ClickType );
