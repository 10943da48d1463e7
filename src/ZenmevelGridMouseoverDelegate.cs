/// <summary>
/// Grid mouseover callback given the hovered cell's row and column indexes.
/// </summary>
public delegate void ZenmevelGridMouseoverDelegate( int RowIndex, int ColumnIndex );
