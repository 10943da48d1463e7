/*
 * Keeps a list of left/right pairs with no duplicates, comparing both sides with Equals.
 * EnsureContains adds a pair only when the same scan HasPair uses finds no match. Both lookups are
 * linear scans, so their cost grows with the number of pairs.
 */
using System.Collections.Generic;

public class RefPairCollection<LeftType, RightType>
{
    private List<RefPair<LeftType,RightType>> internalCollection = new List<RefPair<LeftType,RightType>>();
    
    public bool HasPair( LeftType LeftItem, RightType RightItem )
    {
        for( int i=0; i< this.internalCollection.Count; i++ )
        {
            RefPair<LeftType,RightType> theseItems = this.internalCollection[i];
            // Equals is called on the stored items, with the arguments passed in, so the stored
            // item's own Equals decides a match.
            if( theseItems.LeftItem.Equals( LeftItem ) && theseItems.RightItem.Equals( RightItem ) )
                return true;
        }
        return false;
    }
    public void EnsureContains( LeftType LeftItem, RightType RightItem )
    {
        for( int i=0; i< this.internalCollection.Count; i++ )
        {
            RefPair<LeftType,RightType> theseItems = this.internalCollection[i];
            if( theseItems.LeftItem.Equals( LeftItem ) && theseItems.RightItem.Equals( RightItem ) )
                return;
        }
        this.internalCollection.Add( new RefPair<LeftType, RightType>( LeftItem, RightItem ) );
    }
    public List<RefPair<LeftType,RightType>> GetCollectionAsList()
    {
        // Returns the internal list itself, not a copy. Anything the caller adds or removes
        // changes this collection directly and bypasses the duplicate check.
        return this.internalCollection;
    }
}
