/*
 * Callback given a multi-select control's whole new selection as an IEnumerable.
 */
using System.Collections.Generic;

public delegate void ZenmevelMultiSelectionChangedDelegate<ItemType>( IEnumerable<ItemType> NewSelection );
