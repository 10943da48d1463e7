/*
 * Keeps a weighted bag in which each item has a count, and draws items at random with chances
 * proportional to those counts. totalCount is kept equal to the sum of the counts by every method
 * that changes them, since draws use it as the upper bound of the random number. A draw either
 * leaves the bag as it is or takes one unit of the drawn item out.
 */
using System.Collections.Generic;

public class ZenmevelRandomDrawBag<T>
{
    /// <summary>
    /// Each pair holds an item on the left and its count on the right. RefPair is a reference type,
    /// since AddItem changes a count through the list indexer.
    /// </summary>
    readonly List<RefPair<T, int>> internalList = new List<RefPair<T, int>>();
    int totalCount = 0;

    private ZenmevelRandomDrawBag()
    {

    }

    public static ZenmevelRandomDrawBag<T> Create()
    {
        ZenmevelRandomDrawBag<T> Set = new ZenmevelRandomDrawBag<T>();
        return Set;
    }


    /// <summary>
    /// Counts of zero or less are ignored. Adding an item already present, compared with Equals,
    /// raises its count instead of adding an entry: A with 2, then A with 3, leaves one entry of 5.
    /// </summary>
    public void AddItem( T Item, int Count )
    {
        if ( Count <= 0 )
            return;

        int existing = GetIndexOfItem( Item );
        if ( existing >= 0 )
            internalList[existing].RightItem += Count;
        else
            internalList.Add( RefPair<T, int>.Create( Item, Count ) );

        totalCount += Count;
    }

    public int InternalListSize {  get { return this.internalList.Count; } }
    public T GetInternalListItemAtIndex( int Index )
    {
        return this.internalList[Index].LeftItem;
    }

    /// <summary>
    /// Gives every listed item the same count.
    /// </summary>
    public void AddItems( int Count, params T[] Items )
    {
        for ( int i = 0; i < Items.Length; i++ )
            AddItem( Items[i], Count );
    }

    /// <summary>
    /// Fresh pairs are created rather than sharing the other bag's, so draws without replacement on
    /// one bag leave the other's counts alone.
    /// </summary>
    public void CopyFrom( ZenmevelRandomDrawBag<T> OtherBag )
    {
        Clear();
        for ( int i = 0; i < OtherBag.internalList.Count; i++ )
            this.internalList.Add( RefPair<T, int>.Create( OtherBag.internalList[i].LeftItem, OtherBag.internalList[i].RightItem ) );
        this.totalCount = OtherBag.totalCount;
    }

    public T PickRandomItemAndReplace( MersenneTwister RandomToUse )
    {
        if ( internalList.Count == 0 )
            return default( T );

        // Draws from 1 to totalCount inclusive and takes the first entry whose running sum reaches
        // the draw. With counts A=2, B=3 a draw of 1 or 2 gives A and 3, 4 or 5 gives B, so each
        // entry gets as many chances as its count.
        int count = RandomToUse.NextWithInclusiveUpperBound( 1, totalCount );
        for ( int i = 0; i < internalList.Count; i++ )
        {
            RefPair<T, int> Inner = internalList[i];
            count -= Inner.RightItem;
            if ( count <= 0 )
                return Inner.LeftItem;
        }
        ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelRandomDrawBag.PickRandomItemAndReplace did not pick an item, returning default value", Verbosity.Silent );
        return default( T );
    }
    /// <summary>
    /// The drawn entry loses one from its count and is removed at zero. With A=1 and B=3, a draw of
    /// 1 returns A, deletes its entry and leaves totalCount at 3, so later draws only see B.
    /// </summary>
    public T PickRandomItemAndDoNotReplace( MersenneTwister RandomToUse )
    {
        if ( internalList.Count == 0 )
            return default( T );

        int count = RandomToUse.NextWithInclusiveUpperBound( 1, totalCount );
        T result;
        for ( int i = 0; i < internalList.Count; i++ )
        {
            RefPair<T, int> Inner = internalList[i];
            count -= Inner.RightItem;
            if ( count <= 0 )
            {
                result = Inner.LeftItem;

                Inner.RightItem--;
                totalCount--;
                if ( Inner.RightItem <= 0 )
                    internalList.RemoveAt( i );
                return result;
            }
        }
        ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelRandomDrawBag.PickRandomItemAndDoNotReplace did not pick an item, returning default value", Verbosity.Silent );
        return default( T );
    }
    public void Clear()
    {
        internalList.Clear();
        totalCount = 0;
    }
    /// <summary>
    /// Based on totalCount, so it turns false once every unit has been drawn without replacement.
    /// </summary>
    public bool GetHasItems()
    {
        return totalCount > 0;
    }

    public int GetIndexOfItem( T Item )
    {
        for ( int i = 0; i < internalList.Count; i++ )
            if ( internalList[i].LeftItem.Equals( Item ) )
                return i;
        return -1;
    }
    /// <summary>
    /// Returns default(T) for an index out of range, whereas GetInternalListItemAtIndex lets the
    /// list throw.
    /// </summary>
    public T GetItemByIndex( int Index )
    {
        if ( Index < 0 || Index >= internalList.Count )
            return default( T );
        return internalList[Index].LeftItem;
    }
    public bool GetHasItem( T Item )
    {
        for ( int i = 0; i < internalList.Count; i++ )
            if ( internalList[i].LeftItem.Equals( Item ) )
                return true;
        return false;
    }
    /// <summary>
    /// Sums the counts of all matching entries; because AddItem merges duplicates, this is one
    /// entry's count, or 0 when the item is absent.
    /// </summary>
    public int GetTotalCountOfItemInListHasItem( T Item )
    {
        int result = 0;
        for ( int i = 0; i < internalList.Count; i++ )
        {
            RefPair<T, int> Inner = internalList[i];
            if ( Inner.LeftItem.Equals( Item ) )
                result += Inner.RightItem;
        }
        return result;
    }

    public void RemoveAnyItemsMatching( T Item )
    {
        for ( int i = 0; i < internalList.Count; i++ )
        {
            if ( internalList[i].LeftItem.Equals( Item ) )
            {
                totalCount -= internalList[i].RightItem;
                internalList.RemoveAt( i );
                // Steps back after a removal so the entry that shifted into this index is checked
                // as well.
                i--;
            }
        }
    }
}
