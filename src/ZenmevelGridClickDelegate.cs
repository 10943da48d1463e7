/// <summary>
/// Grid click callback given the clicked cell's row and column indexes.
/// </summary>
public delegate void ZenmevelGridClickDelegate( int RowIndex, int ColumnIndex );
