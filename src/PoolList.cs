/// <summary>
/// Fixed-size ring buffer; one slot always stays empty so that a full buffer can be told apart from
/// an empty one, which means it holds at most maximumSize - 1 items.
/// </summary>
public class PoolList<ItemType>
    where ItemType : class
{
    private ItemType[] internalArray;
    private int maximumValidIndex;
    private int indexOfFirstValidItem;
    private int indexToPutNextItem;

    private int AddItem_firstValidItemIndexAtBeginningOfMethodCall;

    private int GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall;
    private ItemType GetAndRemoveItem_result;

    public PoolList( int maximumSize )
    {
        // A size below 2 would leave no usable slot once one is kept empty.
        if ( maximumSize < 2 )
            maximumSize = 2;
        this.internalArray = new ItemType[maximumSize];
        this.maximumValidIndex = maximumSize - 1;
        this.indexOfFirstValidItem = 0;
        this.indexToPutNextItem = 0;
    }
    public void AddItem( ItemType item )
    {
        //we'll lose this, but it's low cost and it prevents threading messups
        this.AddItem_firstValidItemIndexAtBeginningOfMethodCall = indexOfFirstValidItem;
        // we want to check against AddItem_firstValidItemIndexAtBeginningOfMethodCall, so that
        // we don't lose the start where it wouldn't show up otherwise.
        if ( this.indexToPutNextItem == AddItem_firstValidItemIndexAtBeginningOfMethodCall - 1 ||
            ( this.indexToPutNextItem == this.maximumValidIndex && this.AddItem_firstValidItemIndexAtBeginningOfMethodCall == 0 ) )
        {
            //nothing to do; the pool is full, so the item is dropped.
        }
        else
        {
            this.internalArray[this.indexToPutNextItem] = item;
            if ( this.indexToPutNextItem == this.maximumValidIndex )
                this.indexToPutNextItem = 0;
            else
                this.indexToPutNextItem++;
        }
    }
    public ItemType GetAndRemoveItem()
    {
        //we'll lose this, but it prevents threading messups
        this.GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall = indexToPutNextItem;
        // Equal indices mean the pool is empty, and null is returned.
        if ( this.GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall == this.indexOfFirstValidItem )
        {
            //nothing to give
            return default(ItemType);
        }
        else
        {
            // The slot is not cleared, so the array keeps a reference to the returned item until
            // that slot is overwritten.
            this.GetAndRemoveItem_result = this.internalArray[this.indexOfFirstValidItem];
            //no need to null out, since we hold a reference
            if ( this.indexOfFirstValidItem == this.maximumValidIndex )
                indexOfFirstValidItem = 0;
            else
                indexOfFirstValidItem++;
            return GetAndRemoveItem_result;
        }
    }
    public int Debug_PoolItemCount
    {
        get
        {
            if ( this.indexOfFirstValidItem == this.indexToPutNextItem )
                return 0;
            else if ( this.indexOfFirstValidItem < this.indexToPutNextItem )
                return this.indexToPutNextItem - this.indexOfFirstValidItem;
            else
                return this.maximumValidIndex + 1 - this.indexOfFirstValidItem + this.indexToPutNextItem;
        }
    }
}
