/*
 * Wraps GUI callbacks together with their arguments so a click can be recorded now and run later
 * through the single Execute method. Each subclass stores one delegate plus the values it was
 * raised with and passes them back unchanged when Execute runs.
 */
using System;

//This is a class to wrap the various different events, so that we can handle
//them all more cleanly.
public abstract class ZenmevelQueuedClickDelegate
{
    /// <summary>
    /// Nothing marks a wrapper as used, so each call invokes the stored callback again.
    /// </summary>
    public abstract void Execute();
}
public class ZenmevelQueuedButtonClickDelegate : ZenmevelQueuedClickDelegate
{
    private ZenmevelButtonClickDelegate Delegate;
    public ZenmevelQueuedButtonClickDelegate( ZenmevelButtonClickDelegate Delegate )
    {
        this.Delegate = Delegate;
    }
    public override void Execute()
    {
        Delegate.Invoke();
    }
}
public class ZenmevelQueuedButtonSetItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private ZenmevelButtonSetItemClicked<T> Delegate;
    private T Item;
    /// <summary>
    /// Captured when the click is queued, so Execute reports the click kind as it was at that
    /// moment.
    /// </summary>
    private Boolean IsDoubleClick;
    public ZenmevelQueuedButtonSetItemClickDelegate( ZenmevelButtonSetItemClicked<T> Delegate, T Item, Boolean IsDoubleClick)
    {
        this.Delegate = Delegate;
        this.Item = Item;
        this.IsDoubleClick = IsDoubleClick;
    }
    public override void Execute()
    {
        Delegate.Invoke( Item, IsDoubleClick );
    }
}
public class ZenmevelQueuedSingleSelectItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate;
    private T Item;
    /// <summary>
    /// Previous selection, handed to the delegate after the new item.
    /// </summary>
    private T OldItem;
    public ZenmevelQueuedSingleSelectItemClickDelegate( ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item, T OldItem )
    {
        this.Delegate = Delegate;
        this.Item = Item;
        this.OldItem = OldItem;
    }
    public override void Execute()
    {
        Delegate.Invoke( Item, OldItem );
    }
}
