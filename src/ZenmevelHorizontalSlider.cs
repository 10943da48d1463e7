/*
 * Presents a list of items as a horizontal slider whose position selects an item, and draws the
 * selected item's text in a strip to the right of the slider. selectedIndex is the shared state:
 * the selection methods set it, Render reads and changes it, and -1 means nothing is selected.
 * Render draws nothing for an empty list; otherwise it reads the slider, clamps it to the last
 * index, and on an enabled change updates the selection and calls the change delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZenmevelHorizontalSlider<ItemType> : AbstractZenmevelControl
{
    private List<ItemType> items = new List<ItemType>();
    private int selectedIndex = -1;
    /// <summary>
    /// Pixel width taken from the control's bounds for the value text beside the slider.
    /// </summary>
    private int sliderValueDisplayWidth = 30;

    private ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    private ZenmevelHorizontalSliderItemDelegate<ItemType> itemDelegate = null;

    /// <summary>
    /// The selection index is kept as it was; GetSelectedItem and Render guard against an index
    /// past the new end.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if (Items != null)
            this.items.AddRange(Items);
    }

    /// <summary>
    /// Selects the first equal item; an item that is not in the list clears the selection to -1.
    /// </summary>
    public void SetSelectedItem( ItemType NewSelectedItem )
    {
        if (items.Contains(NewSelectedItem))
            this.selectedIndex = this.items.IndexOf(NewSelectedItem);
        else
            selectedIndex = -1;
    }
    public void SetSelectedItemToRandom()
    {
        if (items.Count == 0)
            return;
        this.selectedIndex = Configuration.NonSimRandom.Next(0, items.Count - 1);
    }
    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( this.selectedIndex == -1 &&
             this.items.Count > 0 )
            this.selectedIndex = 0;
    }
    ///<summary>Can return null</summary>
    public ItemType GetSelectedItem()
    {
        // Returns default(ItemType) for no selection or for an index past the end, which is null
        // for reference types.
        if (this.selectedIndex == -1 || this.selectedIndex >= this.items.Count)
            return default(ItemType);
        else
            return this.items[this.selectedIndex];
    }
    public bool HasSelection()
    {
        // Only compares against -1, so an index left past the end of a shortened list still counts
        // as a selection.
        return this.selectedIndex != -1;
    }

    public void SetValueDisplayWidth( int NewValueDisplayWidth )
    {
        this.sliderValueDisplayWidth = NewValueDisplayWidth;
    }

    public void SetSelectionChangedDelegate( ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate )
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    public void SetItemDelegate(ZenmevelHorizontalSliderItemDelegate<ItemType> NewItemDelegate)
    {
        this.itemDelegate = NewItemDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        if (this.items.Count > 0)
        {
            Rect bounds = GetBounds(ParentBounds);

            Rect sliderBounds = new Rect(bounds.xMin, bounds.yMin, bounds.width - this.sliderValueDisplayWidth, bounds.height);
            // The value strip starts 2 px right of the slider and sits 6 px higher than it.
            Rect valueDisplay = new Rect(sliderBounds.xMax + 2, sliderBounds.yMin - 6, this.sliderValueDisplayWidth - 2, sliderBounds.height);

            // The slider runs from 0 to Count, and the top value is clamped to the last index;
            // with 3 items a value of 3 becomes 2, while 1.7 later truncates to item 1.
            float newIndex = GUI.HorizontalSlider(sliderBounds, this.selectedIndex, 0, this.items.Count);
            if (newIndex >= this.items.Count && newIndex > 0)
                newIndex = this.items.Count - 1;

            string text;
            if ( this.selectedIndex == -1 ||
                 this.selectedIndex >= this.items.Count )
                text = Language.NoneSelected;
            else if ( this.itemDelegate == null )
                text = this.items[ this.selectedIndex ].ToString();
            else
                text = this.itemDelegate(this.items[this.selectedIndex]);

            ZenmevelGUIManager.Instance.DrawTextViaRenderer(valueDisplay, text, FontType.LightNormal, false, true);

            // Only an enabled control with an in-range value that differs from the current index
            // changes the selection and fires the delegate.
            if (IsEnabled &&
                newIndex != this.selectedIndex &&
                newIndex >= 0 &&
                newIndex < this.items.Count)
            {
                this.SetSelectedItem(this.items[(int)newIndex]);
                if (this.selectionChangedDelegate != null)
                    this.selectionChangedDelegate(this.items[this.selectedIndex]);
            }

            TryMouseoverEvent(bounds, MousePositionFromTopLeft);
        }
    }
}
