/// <summary>
/// Callback given the horizontal slider's newly selected item.
/// </summary>
public delegate void ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>( ItemType NewSelection );
