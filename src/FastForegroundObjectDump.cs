using System;

/// <summary>
/// A plain growable array of foreground objects for hot loops: callers read InternalArray up to
/// NumberOfValidElements directly. Order is kept; removing shifts the later entries down.
/// </summary>
public class FastForegroundObjectDump
{
    public ForegroundObject[] InternalArray;
    public int NumberOfValidElements = 0;

    public FastForegroundObjectDump( int StartingSize )
    {
        this.InternalArray = new ForegroundObject[StartingSize > 0 ? StartingSize : 1];
    }

    /// <summary>
    /// Appends, doubling the array when it is full.
    /// </summary>
    public void AddItem( ForegroundObject Item )
    {
        if ( this.NumberOfValidElements >= this.InternalArray.Length )
        {
            ForegroundObject[] larger = new ForegroundObject[this.InternalArray.Length * 2];
            Array.Copy( this.InternalArray, larger, this.NumberOfValidElements );
            this.InternalArray = larger;
        }
        this.InternalArray[this.NumberOfValidElements] = Item;
        this.NumberOfValidElements++;
    }

    public void RemoveAt( int Index )
    {
        if ( Index < 0 || Index >= this.NumberOfValidElements )
            return;
        this.NumberOfValidElements--;
        if ( Index < this.NumberOfValidElements )
            Array.Copy( this.InternalArray, Index + 1, this.InternalArray, Index, this.NumberOfValidElements - Index );
        this.InternalArray[this.NumberOfValidElements] = null;
    }

    /// <summary>
    /// Removes every occurrence of the item; does nothing when it is not there.
    /// </summary>
    public void EnsureRemoved( ForegroundObject Item )
    {
        for ( int i = this.NumberOfValidElements - 1; i >= 0; i-- )
            if ( this.InternalArray[i] == Item )
                this.RemoveAt( i );
    }

    /// <summary>
    /// Empties the list slot by slot, releasing each object and clearing its back-reference to
    /// this list so it can be listed again elsewhere.
    /// </summary>
    public void SlowClear()
    {
        for ( int i = 0; i < this.NumberOfValidElements; i++ )
        {
            ForegroundObject item = this.InternalArray[i];
            if ( item != null && item.IsPotentialLeaderInThisAggregateTargettingList == this )
                item.IsPotentialLeaderInThisAggregateTargettingList = null;
            this.InternalArray[i] = null;
        }
        this.NumberOfValidElements = 0;
    }
}
