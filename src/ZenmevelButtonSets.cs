/*
 * Three generic IMGUI controls keep a list of items alongside a per-item state list and draw them
 * each frame from Render. The toggle set lays items out as a grid of buttons inside a scroll view.
 * A click flips a bool per item, and the click callback is queued with a double-click flag after
 * the scroll view closes. The multi-select set stacks labelled toggles vertically and reports the
 * selected items once per frame when anything changed. The spinner set uses the same grid but
 * stores an int per item: it asks the click delegate for the new value and tells a change delegate
 * when that value differs. In all three, items and states must stay index-aligned, so the methods
 * here that add or clear items do the same to the states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/**
 * A means of switching between toggled buttons
 */
public class ZenmevelButtonToggleSet<ItemType> : AbstractZenmevelControl
{
    public ZenmevelButtonToggleSet()
    {
    }

    /// <summary>
    /// Replaces the whole item list and resets every selection to false; a null argument leaves the
    /// set empty.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        items.Clear();
        selectionStates.Clear();
        if ( Items == null )
            return;

        items.AddRange( Items );

        // Both lists were just cleared, so this adds exactly one false state per item, keeping
        // every item index valid in selectionStates.
        while ( selectionStates.Count < items.Count )
            selectionStates.Add( false );
    }

    /// <summary>
    /// Virtual content area passed to BeginScrollView; its width and height are recomputed at the
    /// start of every Render.
    /// </summary>
    private Rect scrollViewRect;
    /// <summary>
    /// Fed back into GUI.BeginScrollView each frame and replaced by its return value, which is how
    /// the scroll offset persists between frames.
    /// </summary>
    private Vector2 scrollPosition;
    /// <summary>
    /// When true, selected items are drawn with the default button style and their normal text
    /// colour, so selection shows no highlight.
    /// </summary>
    public bool SuppressHighlightStyleForSelectedItems = false;
    /// <summary>
    /// Records selected items by value, through Equals and GetHashCode, so RecallSelectionStates
    /// can restore them after the list is rebuilt in another order. Null items are skipped because
    /// they cannot be dictionary keys, and only true entries are stored.
    /// </summary>
    public void MemorizeSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            rememberedSelectionStates = new Dictionary<ItemType, bool>();
        else
            rememberedSelectionStates.Clear();

        for ( int i = 0; i < selectionStates.Count; i++ )
        {
            if ( selectionStates[i] && items[i] != null )
                rememberedSelectionStates[items[i]] = true;
        }
    }

    /// <summary>
    /// Only turns selections on; items selected now but not remembered keep their state, and
    /// nothing happens if MemorizeSelectionStates was never called. Example: remembered {A}, list
    /// rebuilt as [B, A], so index 1 becomes true.
    /// </summary>
    public void RecallSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            return;

        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i] != null && rememberedSelectionStates.ContainsKey( items[i] ) )
                selectionStates[i] = true;
        }
    }

    /// <summary>
    /// In single-select mode the selection is cleared first, so an item absent from the list leaves
    /// nothing selected. Null matches null, and every equal entry in the list is selected, not just
    /// the first.
    /// </summary>
    public void AddSelectedItem( ItemType NewSelectedItem )
    {
        if ( !this.AllowMultiSelect )
            this.ClearSelection();

        for ( int i = 0; i < items.Count; i++ )
        {
            if ( (items[i] == null && NewSelectedItem == null) ||
                 (items[i] != null && NewSelectedItem != null && items[i].Equals( NewSelectedItem )) )
                selectionStates[i] = true;
        }
    }
    /// <summary>
    /// Calls AddSelectedItem per element; in single-select mode each call clears the one before, so
    /// the outcome is that of the last element alone.
    /// </summary>
    public void AddSelectedItems(IEnumerable<ItemType> NewSelectedItem)
    {
        foreach ( ItemType item in NewSelectedItem )
            this.AddSelectedItem( item );
    }

    /// <summary>
    /// object.Equals copes with null on either side, and every matching entry is deselected.
    /// </summary>
    public void RemoveSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < items.Count; i++ )
            if ( object.Equals( items[i], NewSelectedItem ) )
                selectionStates[i] = false;
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = false;
    }

    public void SetAllSelected()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = true;
    }

    /// <summary>
    /// Each state is drawn independently from NonSimRandom, so any number of items can end up
    /// selected.
    /// </summary>
    public void RandomizeSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = Configuration.NonSimRandom.NextBool();
    }

    /// <summary>
    /// Returns the live list, not a copy; adding to it directly would leave selectionStates shorter
    /// than items, so AddItem is the way to grow the set.
    /// </summary>
    public List<ItemType> GetItems()
    {
        return items;
    }

    public void ClearItems()
    {
        items.Clear();
        selectionStates.Clear();
    }

    /// <summary>
    /// New items start unselected; pairing the two Adds keeps the lists aligned.
    /// </summary>
    public void AddItem( ItemType Item )
    {
        items.Add( Item );
        selectionStates.Add( false );
    }

    /// <summary>
    /// Lazy iterator: states are read when the result is enumerated, not when this is called, and
    /// items come back in list order.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( this.selectionStates[i] )
                yield return this.items[i];
        }
    }

    /// <summary>
    /// Returns default(ItemType) when nothing is selected: null for reference types, but for value
    /// types this cannot be told apart from a selected default value.
    /// </summary>
    public ItemType GetFirstSelectedItemOrNull()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( this.selectionStates[i] )
                return this.items[i];
        }
        return default(ItemType);
    }

    /// <summary>
    /// Recounted by a full scan on every access.
    /// </summary>
    public int SelectedItemCount
    {
        get
        {
            int result = 0;
            for ( int i = 0; i < items.Count; i++ )
            {
                if ( this.selectionStates[i] )
                    result++;
            }
            return result;
        }
    }

    public int TotalItemCount { get { return items.Count; } }

    /// <summary>
    /// A null argument always yields false, even if a null entry is selected; null entries are
    /// skipped before Equals is called on them.
    /// </summary>
    public bool GetHasSelectedItem(ItemType Item)
    {
        if ( Item == null )
            return false;

        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i] == null )
                continue;
            if ( items[i].Equals( Item ) &&
                 selectionStates[i] )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Render sizes the grid only when both dimensions are positive; the default 0 by 0 makes the
    /// content height fall back to 10.
    /// </summary>
    public void SetSizePerItem( ZenmevelSize SizePerItem )
    {
        this.sizePerItem = SizePerItem;
    }

    /// <summary>
    /// Render does not invoke this delegate itself; it hands it to ZenmevelGUIManager with the item
    /// and a double-click flag.
    /// </summary>
    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    /// <summary>
    /// Without this delegate each button's content is built from item.ToString() through
    /// ZenmevelGUIContent.GetNextFree.
    /// </summary>
    public void SetItemToGUIContentDelegate( ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate )
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    /// <summary>
    /// Computes the content height, opens the scroll view and draws each item as a label-less
    /// button with image and text overlaid through the game renderer. A cursor moves left to right
    /// and wraps to new rows; clicks are dispatched only after EndScrollView.
    /// </summary>
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect parentRect = this.GetBounds( ParentBounds );

        // Leaves 20 pixels beside the content for the vertical scrollbar.
        this.scrollViewRect.width = this.childBounds.width - 20;

        if ( sizePerItem.Width > 0 && sizePerItem.Height > 0 )
        {
            // Example: content width 380 with 100 by 40 items gives 3 per row; 7 items give
            // CeilToInt(7 / 3.0) = 3 rows, so the height is 120. itemsPerRow is a float, so the
            // division is not integer division.
            float itemsPerRow = Mathf.Floor(this.scrollViewRect.width / this.sizePerItem.Width);
            int numberOfRows = Mathf.CeilToInt( this.items.Count / itemsPerRow );
            this.scrollViewRect.height = this.sizePerItem.Height * numberOfRows;
        }
        else
            this.scrollViewRect.height = 10;

        // Content is never shorter than the viewport, so the view does not scroll when every item
        // fits.
        if ( this.scrollViewRect.height < parentRect.height )
            this.scrollViewRect.height = parentRect.height;

        this.scrollPosition = GUI.BeginScrollView( parentRect, this.scrollPosition, this.scrollViewRect, false, AlwaysShowScrollbar );

        //we actually want to use the whole thing, with less padding, because in this case we aren't doing the normal rows
        //arrangement, and the scroll bar is stuck to the right side
        float testIfNextWouldBeOutOfBounds = parentRect.width - 20;

        // The cursor is in scroll-content coordinates, because GUI calls between BeginScrollView
        // and EndScrollView are relative to the content.
        float incrementingRelativeRectY = 0;
        float incrementingRelativeRectX = 0;

        // Cleared every frame so only this frame's clicks are dispatched below.
        clickedItems.Clear();

        int itemCount = 0;
        bool makeEverythingMoreYellowish = false;
        // The active skin's custom style at index 8 is what marks selected buttons.
        GUIStyle usedStyle = GUI.skin.customStyles[8];
        Color textColorWhenSelected = ColorMath.Yellow;

        ZenmevelGUIContent gui;
        Rect toUse;
        Vector2 rectXY;

        // Visible region in content coordinates, built from the scroll offset plus the viewport
        // size; mouseover tests are limited to items touching it.
        Rect updateBoundsViewport = new Rect( scrollPosition.x, scrollPosition.y, parentRect.width, parentRect.height );

        foreach (ItemType item in this.items)
        {
            if ( itemToGUIContentDelegate == null )
                gui = ZenmevelGUIContent.GetNextFree( item.ToString() );
            else
                gui = itemToGUIContentDelegate( item );

            // itemCount advances in step with the foreach, so it is this item's index into
            // selectionStates.
            makeEverythingMoreYellowish = this.selectionStates[itemCount];
            Rect useRect = new Rect(incrementingRelativeRectX, incrementingRelativeRectY, this.sizePerItem.Width, this.sizePerItem.Height);
            // The button has an empty label; image and text are drawn afterwards so they sit on
            // top of it.
            if ( (makeEverythingMoreYellowish && !SuppressHighlightStyleForSelectedItems) ?
                    GUI.Button( useRect, "", usedStyle ) :
                    GUI.Button( useRect, "" ) )
            {
                // When disabled, a click is swallowed: no state change and no callback.
                if ( this.IsEnabled )
                {
                    bool wasChecked = this.selectionStates[itemCount];
                    // The old state is read before clearing, so in single-select mode clicking the
                    // only selected item clears it and leaves nothing selected, while clicking
                    // another item selects only that one.
                    if ( !this.AllowMultiSelect )
                        this.ClearSelection();
                    this.selectionStates[itemCount] = !wasChecked;
                    clickedItems.Add( item );
                }
            }
            // Drawn only on the last OnGUI call before the real repaint, so the texture goes out
            // once per frame rather than on every event pass. Example: a 100-wide button with a
            // 64-wide image puts it at x + 18, before BottomImageOffset is added.
            if ( gui.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint )
            {
                float bottomLeftX = useRect.x + (useRect.width - gui.BottomImage.width) / 2;
                float bottomLeftY = useRect.y + (useRect.height - gui.BottomImage.height) / 2;

                bottomLeftX += gui.BottomImageOffset.X;
                bottomLeftY += gui.BottomImageOffset.Y;

                Game.Instance.renderer.DrawGUITexture( gui.BottomImage, bottomLeftX, bottomLeftY );
            }
            if ( gui.Text != null && gui.Text != "" )
            {
                Rect useFontRenderRect = useRect;
                bool allowHorizontalMargin = true, allowVerticalMargin = true;

                // A nonzero TextOffset shifts the text rectangle and turns off both margins, so
                // the offset alone decides where the text sits.
                if ( gui.TextOffset != ZenmevelPoint.ZeroZeroInstance )
                {
                    useFontRenderRect.x += gui.TextOffset.X;
                    useFontRenderRect.y += gui.TextOffset.Y;
                    allowHorizontalMargin = false;
                    allowVerticalMargin = false;
                }
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( useFontRenderRect, gui.Text, FontType.LightNormal, allowVerticalMargin, allowHorizontalMargin,
                        (makeEverythingMoreYellowish && !SuppressHighlightStyleForSelectedItems) ? textColorWhenSelected : gui.TextMainColor );
            }
            // Secondary text follows the same offset and margin rule with its own offset and
            // colour.
            if ( gui.SecondaryText != null && gui.SecondaryText != "" )
            {
                Rect useFontRenderRect = useRect;
                bool allowHorizontalMargin = true, allowVerticalMargin = true;

                if ( gui.SecondaryTextOffset != ZenmevelPoint.ZeroZeroInstance )
                {
                    useFontRenderRect.x += gui.SecondaryTextOffset.X;
                    useFontRenderRect.y += gui.SecondaryTextOffset.Y;
                    allowHorizontalMargin = false;
                    allowVerticalMargin = false;
                }
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( useFontRenderRect, gui.SecondaryText, FontType.LightNormal, allowVerticalMargin, allowHorizontalMargin,
                        (makeEverythingMoreYellowish && !SuppressHighlightStyleForSelectedItems) ? textColorWhenSelected : gui.SecondaryTextMainColor );
            }
            // Advances the cursor and wraps when the next item's right edge would pass the row
            // limit. Example: viewport 400 gives a limit of 380; with 100-wide items, after the
            // third x is 300 and 300 + 100 > 380, so a new row starts.
            incrementingRelativeRectX += this.sizePerItem.Width;
            if ( incrementingRelativeRectX + this.sizePerItem.Width > testIfNextWouldBeOutOfBounds )
            {
                incrementingRelativeRectX = 0;
                incrementingRelativeRectY += this.sizePerItem.Height;
            }

            // useRect still holds this item's rectangle below, even though the cursor has moved
            // on.
            itemCount++;

            // Only items whose top-left or bottom-right corner lies in the visible region are
            // tested. Their rectangle is then moved from content to parent coordinates, and the
            // mouse must also be inside parentRect, which excludes clipped parts of partly visible
            // items.
            if ( itemMouseoverDelegate != null )
            {
                rectXY = new Vector2( useRect.xMin, useRect.yMin );
                toUse = new Rect( rectXY.x, rectXY.y, useRect.width, useRect.height );
                if ( updateBoundsViewport.Contains( rectXY ) || updateBoundsViewport.Contains( toUse.max ) )
                {
                    //we actually need to factor in scrolling and the child bounds
                    toUse.x += parentRect.x - this.scrollPosition.x;
                    toUse.y += parentRect.y - this.scrollPosition.y;
                    if ( toUse.Contains( MousePositionFromTopLeft ) && parentRect.Contains( MousePositionFromTopLeft ) )
                        itemMouseoverDelegate( item );
                }
            }
        }
        // The scroll view is closed before callbacks are queued, so dispatch happens outside the
        // scrolled GUI area.
        GUI.EndScrollView();

        // A click within 0.3 seconds of the previous click frame counts as a double click. The
        // timer belongs to the whole set, so two different items clicked quickly also count.
        if ( clickedItems.Count > 0 )
        {
            bool wasDoubleClick = false;
            if ( Time.time - lastClicked < 0.3f )
            {
                wasDoubleClick = true;
            }

            for ( int i = 0; i < clickedItems.Count; i++ )
            {
                ItemType item = clickedItems[i];
                // Each clicked item is handed to ZenmevelGUIManager together with the delegate and
                // the flag, rather than being invoked here.
                if ( itemClickedDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( itemClickedDelegate, item, wasDoubleClick );
            }
            // Updated only on frames that had a click, so the 0.3-second window is measured
            // between clicks.
            lastClicked = Time.time;
        }
    }
    /// <summary>
    /// Null until MemorizeSelectionStates first runs; holds only items that were selected.
    /// </summary>
    private Dictionary<ItemType, bool> rememberedSelectionStates;
    private List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Parallel to items: entry i is the selected flag of items[i].
    /// </summary>
    private List<bool> selectionStates = new List<bool>();
    private float lastClicked;

    private ZenmevelSize sizePerItem = ZenmevelSize.Create( 0, 0 );
    /// <summary>
    /// When false, both AddSelectedItem and clicks clear the other selections first.
    /// </summary>
    public bool AllowMultiSelect = true;
    public bool AlwaysShowScrollbar = false;

    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate = null;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

    private List<ItemType> clickedItems = new List<ItemType>();
}







/**
 * A dropdown-like box which instead shows you all options, with each being multi-selectable with a checkbox and text next to it
 */
public class ZenmevelMutiSelectToggleSet<ItemType> : AbstractZenmevelControl
{
    public ZenmevelMutiSelectToggleSet()
    {
    }

    /// <summary>
    /// Adds one false state per item as it copies, keeping the lists aligned; a null argument
    /// leaves the set empty.
    /// </summary>
    public void SetItems(IEnumerable<ItemType> Items)
    {
        items.Clear();
        selectionStates.Clear();
        if ( Items == null )
            return;

        foreach ( ItemType value in Items )
        {
            items.Add( value );
            selectionStates.Add( false );
        }
    }

    /// <summary>
    /// No single-select rule here: this only sets states, selecting every entry equal to the
    /// argument.
    /// </summary>
    public void AddSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i].Equals( NewSelectedItem ) )
                selectionStates[i] = true;
        }
    }
    public void AddSelectedItems( IEnumerable<ItemType> NewSelectedItem )
    {
        foreach ( ItemType item in NewSelectedItem )
            this.AddSelectedItem( item );
    }

    /// <summary>
    /// Deselects every equal entry; other states are left unchanged.
    /// </summary>
    public void RemoveSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < items.Count; i++ )
            if ( items[i].Equals( NewSelectedItem ) )
                selectionStates[i] = false;
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = false;
    }

    /// <summary>
    /// Each item's state comes independently from NonSimRandom, so any number can be selected.
    /// </summary>
    public void RandomizeSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = Configuration.NonSimRandom.NextBool();
    }

    /// <summary>
    /// Lazy iterator; the selection changed delegate receives this, so it reads states when
    /// enumerated.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( this.selectionStates[i] )
                yield return this.items[i];
        }
    }

    public int SelectedItemCount
    {
        get
        {
            int result = 0;
            for ( int i = 0; i < items.Count; i++ )
            {
                if ( this.selectionStates[i] )
                    result++;
            }
            return result;
        }
    }

    /// <summary>
    /// Every row uses this height; the field is -1 until set.
    /// </summary>
    public void SetHeightPerItem( int HeightPerItem )
    {
        this.heightPerItem = HeightPerItem;
    }

    /// <summary>
    /// The delegate is called at most once per Render, after all toggles are drawn, with the
    /// selected items.
    /// </summary>
    public void SetSelectionChangedDelegate( ZenmevelMultiSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate )
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }

    /// <summary>
    /// Sets the function that yields each toggle's label text; without it the label is
    /// value.ToString().
    /// </summary>
    public void SetItemToGUIContentDelegate( ZenmevelItemToStringDelegate<ItemType> NewItemToStringDelegate )
    {
        this.itemToStringDelegate = NewItemToStringDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    /// <summary>
    /// No scroll view: toggles are stacked down from the parent's top-left corner at full width,
    /// one row of heightPerItem per item.
    /// </summary>
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect parentRect = this.GetBounds( ParentBounds );
        
        float width = parentRect.width;
        float x = parentRect.x;
        float incrementingY = parentRect.y;

        string itemAsString;
        bool anyChanged = false;
        for ( int i = 0; i < items.Count; i++ )
        {
            ItemType value = items[i];
            if (itemToStringDelegate == null)
                itemAsString = value.ToString();
            else
                itemAsString = itemToStringDelegate(value);

            Rect toUse = new Rect(x, incrementingY, width, heightPerItem);

            bool oldSelState = this.selectionStates[i];

            // GUI.Toggle returns the new state after handling this event, so clicks land here
            // directly.
            this.selectionStates[i] = GUI.Toggle(toUse, this.selectionStates[i], itemAsString );

            // When disabled the toggle is still drawn, but its old state is put back so the click
            // has no effect and is not reported.
            if ( !IsEnabled )
                this.selectionStates[i] = oldSelState;

            // Any change in this pass sets the flag, so several changed items still produce a
            // single callback.
            anyChanged = anyChanged || (this.selectionStates[i] != oldSelState);

            incrementingY += toUse.height;

            // The rectangle is already in parent coordinates, so the mouse test needs no scroll
            // adjustment.
            if ( itemMouseoverDelegate != null && toUse.Contains( MousePositionFromTopLeft ) )
                itemMouseoverDelegate( value );
        }

        if ( anyChanged && selectionChangedDelegate != null )
            this.selectionChangedDelegate(this.GetSelectedItems());
    }
    private List<ItemType> items = new List<ItemType>();
    private List<bool> selectionStates = new List<bool>();

    private int heightPerItem = -1;

    private ZenmevelMultiSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    private ZenmevelItemToStringDelegate<ItemType> itemToStringDelegate = null;
    private ZenmevelItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
}




/**
 * A means of switching between buttons with spinners
 */
public class ZenmevelButtonSpinnerSet<ItemType> : AbstractZenmevelControl
{
    public ZenmevelButtonSpinnerSet()
    {
    }

    /// <summary>
    /// Every item starts at value 0, which the set treats as unselected.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        items.Clear();
        selectionStates.Clear();
        if ( Items == null )
            return;

        items.AddRange( Items );

        while ( selectionStates.Count < items.Count )
            selectionStates.Add( 0 );
    }

    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    public bool SuppressHighlightStyleForSelectedItems = false;
    /// <summary>
    /// Stores the value of each positive entry by item, skipping nulls. Example: A at 3 is
    /// remembered as 3 and restored as 3 by RecallSelectionStates, whatever index A then has.
    /// </summary>
    public void MemorizeSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            rememberedSelectionStates = new Dictionary<ItemType, int>();
        else
            rememberedSelectionStates.Clear();

        for ( int i = 0; i < selectionStates.Count; i++ )
        {
            if ( selectionStates[i] > 0 && items[i] != null )
                rememberedSelectionStates[items[i]] = selectionStates[i];
        }
    }

    /// <summary>
    /// Restores remembered values onto matching items and leaves all others unchanged.
    /// </summary>
    public void RecallSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            return;

        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i] != null && rememberedSelectionStates.ContainsKey( items[i] ) )
                selectionStates[i] = rememberedSelectionStates[items[i]];
        }
    }

    /// <summary>
    /// Sets the value on every equal entry, with null matching null; passing 0 makes the item count
    /// as unselected.
    /// </summary>
    public void AddSelectedItem( ItemType NewSelectedItem, int NewValue )
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( (items[i] == null && NewSelectedItem == null) ||
                 (items[i] != null && NewSelectedItem != null && items[i].Equals( NewSelectedItem )) )
                selectionStates[i] = NewValue;
        }
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = 0;
    }

    public List<ItemType> GetItems()
    {
        return items;
    }

    public void ClearItems()
    {
        items.Clear();
        selectionStates.Clear();
    }

    public void AddItem( ItemType Item )
    {
        items.Add( Item );
        selectionStates.Add( 0 );
    }

    /// <summary>
    /// An item counts as selected only when its value is above 0, so negative values are treated
    /// like 0 here.
    /// </summary>
    public ItemType GetFirstSelectedItemOrNull()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( this.selectionStates[i] > 0 )
                return this.items[i];
        }
        return default(ItemType);
    }

    public int SelectedItemCount
    {
        get
        {
            int result = 0;
            for ( int i = 0; i < items.Count; i++ )
            {
                if ( this.selectionStates[i] > 0 )
                    result++;
            }
            return result;
        }
    }

    /// <summary>
    /// Yields each positive entry with its value, in list order.
    /// </summary>
    public IEnumerable<Pair<ItemType,int>> GetSelectedItems()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( this.selectionStates[i] > 0 )
                yield return Pair<ItemType,int>.Create(this.items[i], this.selectionStates[i]);
        }
    }

    public int TotalItemCount { get { return items.Count; } }

    public void SetSizePerItem( ZenmevelSize SizePerItem )
    {
        this.sizePerItem = SizePerItem;
    }

    /// <summary>
    /// This delegate receives the item, its current value and the click type, and the int it
    /// returns becomes the item's new value.
    /// </summary>
    public void SetItemClickedDelegate( ZenmevelButtonSpinnerClickDelegate<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetOnChangeDelegate( ZenmevelButtonSpinnerOnChangeDelegate<ItemType> NewOnChangeDelegate )
    {
        this.onChangeDelegate = NewOnChangeDelegate;
    }

    /// <summary>
    /// Unlike the toggle set's delegate, this one also receives the current value, so content can
    /// reflect it.
    /// </summary>
    public void SetItemToGUIContentDelegate( ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate )
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    /// <summary>
    /// Same grid, scroll and mouseover layout as the toggle set. A click replaces the item's value
    /// with whatever the click delegate returns, and there is no deferred or double-click dispatch.
    /// </summary>
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect parentRect = this.GetBounds( ParentBounds );

        // Leaves 20 pixels beside the content for the vertical scrollbar.
        this.scrollViewRect.width = this.childBounds.width - 20;

        if ( sizePerItem.Width > 0 && sizePerItem.Height > 0 )
        {
            // Example: content width 380 with 100 by 40 items gives 3 per row; 7 items give 3 rows
            // and a height of 120.
            float itemsPerRow = Mathf.Floor(this.scrollViewRect.width / this.sizePerItem.Width);
            int numberOfRows = Mathf.CeilToInt( this.items.Count / itemsPerRow );
            this.scrollViewRect.height = this.sizePerItem.Height * numberOfRows;
        }
        else
            this.scrollViewRect.height = 10;

        if ( this.scrollViewRect.height < parentRect.height )
            this.scrollViewRect.height = parentRect.height;

        this.scrollPosition = GUI.BeginScrollView( parentRect, this.scrollPosition, this.scrollViewRect, false, AlwaysShowScrollbar );
        
        //we actually want to use the whole thing, with less padding, because in this case we aren't doing the normal rows
        //arrangement, and the scroll bar is stuck to the right side
        float testIfNextWouldBeOutOfBounds = parentRect.width - 20;

        float incrementingRelativeRectY = 0;
        float incrementingRelativeRectX = 0;

        ZenmevelGUIContent gui;
        int itemCount = 0;
        bool makeEverythingMoreYellowish = false;
        GUIStyle usedStyle = GUI.skin.customStyles[8];
        Color textColorWhenSelected = ColorMath.Yellow;
        Rect toUse;
        Vector2 rectXY;

        Rect updateBoundsViewport = new Rect( scrollPosition.x, scrollPosition.y, parentRect.width, parentRect.height );
        // Indexed rather than enumerated: a click's change callback may rebuild the items (the
        // lobby's minor faction and plot lists do), which would break an enumerator.
        for ( int i = 0; i < this.items.Count; i++ )
        {
            ItemType item = this.items[i];
            if ( itemToGUIContentDelegate == null )
                gui = ZenmevelGUIContent.GetNextFree(item.ToString());
            else
                gui = itemToGUIContentDelegate( item, this.selectionStates[itemCount] );

            // Any positive value highlights the button and its text.
            makeEverythingMoreYellowish = this.selectionStates[itemCount] > 0;
            Rect useRect = new Rect(incrementingRelativeRectX, incrementingRelativeRectY, this.sizePerItem.Width, this.sizePerItem.Height);
            if ( (makeEverythingMoreYellowish && !SuppressHighlightStyleForSelectedItems) ?
                    GUI.Button( useRect, "", usedStyle) :
                    GUI.Button( useRect, "" ) )
            {
                if ( this.IsEnabled )
                {
                    int wasAt = this.selectionStates[itemCount];
                    // The returned value is stored as is, and onChangeDelegate runs immediately,
                    // only when the value actually differs.
                    this.selectionStates[itemCount] = this.itemClickedDelegate(item, this.selectionStates[itemCount], ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() );
                    if ( wasAt != this.selectionStates[itemCount] && onChangeDelegate != null )
                        this.onChangeDelegate(item, this.selectionStates[itemCount]);
                }
            }
            if ( gui.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint )
            {
                // Centred on the button; unlike the toggle set, no offset is applied.
                float bottomLeftX = useRect.x + (useRect.width - gui.BottomImage.width) / 2;
                float bottomLeftY = useRect.y + (useRect.height - gui.BottomImage.height) / 2;

                Game.Instance.renderer.DrawGUITexture( gui.BottomImage, bottomLeftX, bottomLeftY );
            }
            if ( gui.Text != null && gui.Text != "" )
            {
                // Text uses both margins and is white unless the item is highlighted.
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( useRect, gui.Text, FontType.LightNormal, true, true,
                        (makeEverythingMoreYellowish && !SuppressHighlightStyleForSelectedItems) ? textColorWhenSelected : ColorMath.White );
            }
            incrementingRelativeRectX += this.sizePerItem.Width;
            // Wraps when the next item's right edge would pass the viewport width minus 20.
            if ( incrementingRelativeRectX + this.sizePerItem.Width > testIfNextWouldBeOutOfBounds )
            {
                incrementingRelativeRectX = 0;
                incrementingRelativeRectY += this.sizePerItem.Height;
            }

            itemCount++;
            // Mouseover uses the same visible-region and coordinate conversion as the toggle set.
            if ( this.itemMouseoverDelegate != null )
            {
                rectXY = new Vector2( useRect.xMin, useRect.yMin );
                toUse = new Rect( rectXY.x, rectXY.y, useRect.width, useRect.height );
                if ( updateBoundsViewport.Contains( rectXY ) || updateBoundsViewport.Contains( toUse.max ) )
                {
                    //we actually need to factor in scrolling and the child bounds
                    toUse.x += parentRect.x - this.scrollPosition.x;
                    toUse.y += parentRect.y - this.scrollPosition.y;
                    if ( toUse.Contains( MousePositionFromTopLeft ) && parentRect.Contains( MousePositionFromTopLeft ) )
                        itemMouseoverDelegate( item );
                }
            }
        }
        GUI.EndScrollView();
    }

    /// <summary>
    /// Returns the first equal entry's value, with null matching null; an item not in the list
    /// yields 0, the same as an unselected item.
    /// </summary>
    public int GetCurrentValueOf( ItemType Item )
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            ItemType item = items[i];
            if ( item == null || Item == null )
            {
                if ( item == null && Item == null )
                    return this.selectionStates[i];
            }
            else if ( item.Equals( Item ) )
                return this.selectionStates[i];
        }
        return 0;
    }
    private Dictionary<ItemType, int> rememberedSelectionStates;
    private List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Parallel to items: entry i is the value of items[i], where 0 or less means unselected.
    /// </summary>
    private List<int> selectionStates = new List<int>();

    private ZenmevelSize sizePerItem = ZenmevelSize.Create( 0, 0 );
    public bool AlwaysShowScrollbar = false;
    
    private ZenmevelButtonSpinnerClickDelegate<ItemType> itemClickedDelegate = null;
    private ZenmevelButtonSpinnerOnChangeDelegate<ItemType> onChangeDelegate = null;
    private ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
}
