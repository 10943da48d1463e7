/*
 * Implements a single-select dropdown whose closed form is a button showing the current selection.
 * Clicking the button makes this control ZenmevelGUIManager's expanded dropdown;
 * RenderPopupContent then lays out the popup and RenderActualPopupContent draws its rows. Render
 * stores the control's scroll-adjusted bounds and the mouse position, so the popup passes can
 * place the list next to the button and test mouseover. Each item is shown as text, a Texture2D or
 * a GameImage array, depending on what the item delegate returns. With AllowTextFiltering, the
 * expanded button becomes a text field, and items whose text does not contain its content,
 * ignoring case, are hidden. Choosing a row queues the change delegate through the manager and
 * collapses the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ZenmevelSingleSelectDropdown<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// Provides an amount to change the size of the popup display beyond the size of the base "dropdown button" itself
    /// </summary>
    public int AmountToAddToPopupWidth = 0;
    /// <summary>
    /// If set, associates a color with an item by index, rather than relying on the color within the texts themselves
    /// Type is Int,Color
    /// </summary>
    public Dictionary<int, Color> ItemTextColors = null;
    /// <summary>
    /// When the dropdown is closed, there is always what looks like a text editor.
    /// Normally it just shows the current text, but if AllowTextFiltering is enabled,
    /// it will also filter the dropdown by any text you type in.
    /// </summary>
    public bool AllowTextFiltering = false;

    private readonly List<ItemType> items = new List<ItemType> ();
    /// <summary>
    /// -1 means no selection; SetSelectedItemByIndex stores any value without checking it.
    /// </summary>
    private int selectedIndex = -1;
    /// <summary>
    /// Popup row height in pixels; it stays -1 until SetHeightPerItem is called, and the popup
    /// height is derived from it.
    /// </summary>
    private int heightPerItem = -1;
    /// <summary>
    /// Backing field for AutoSizesToItems; it is read only inside SetItems, so changing it later
    /// has no effect until the items are set again.
    /// </summary>
    private bool autoSizesWidthToItems = false;

    /// <summary>
    /// Adds a "ClearSelection" row of heightPerItem at the top of the popup that clears the
    /// selection.
    /// </summary>
    public bool IncludeClearingButtonInDropdown = false;

    private ZenmevelSingleSelectSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    private ZenmevelSingleSelectItemDelegate<ItemType> itemDelegate = null;
    private ZenmevelSingleSelectItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

    /// <summary>
    /// The bounds from the last Render, minus the effective scroll position; RenderPopupContent
    /// places the popup against them.
    /// </summary>
    private Rect lastAbsBounds;
    /// <summary>
    /// Mouse position from the last Render, reused by RenderActualPopupContent for row mouseover
    /// tests.
    /// </summary>
    private Vector3 lastMousePositionFromTopLeft;

    /// <summary>
    /// These offsets apply only when a single Texture2D is drawn, not to GameImage arrays or text.
    /// </summary>
    public int InternalContentDrawingOffsetX = 0;
    public int InternalContentDrawingOffsetY = 0;

    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    /// <summary>
    /// Taken from the Top window tier once, at construction.
    /// </summary>
    public int DropdownWindowID;

    /// <summary>
    /// Filter text, compared in lower case against each item's text.
    /// </summary>
    private string TextFiltering_Content = "";
    /// <summary>
    /// 0 or less means no limit; otherwise an edit is accepted only while the new text is shorter
    /// than this value.
    /// </summary>
    private int TextFiltering_MaxTextLength = 0;
    /// <summary>
    /// While positive, each Render that shows the filter field moves its cursor to the end of the
    /// text and counts down by one.
    /// </summary>
    private int TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders = 0;
    /// <summary>
    /// One-shot request to focus the filter field on the next Render that draws it.
    /// </summary>
    private bool ShouldSetTexboxFocusOnNextRender = false;

    public ZenmevelSingleSelectDropdown()
    {
        this.DropdownWindowID = ZenmevelGUIManager.GetNextWindowIDForTier(WindowOrderTier.Top);
    }
    /// <summary>
    /// Replaces the items and always clears the selection, then re-measures them when auto-sizing
    /// is on.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if (Items != null)
            this.items.AddRange(Items);
        selectedIndex = -1;

        // Auto-sizing sets width and height to the largest item. An image array counts as its
        // first texture's width times the array length and its first texture's height, so three
        // 16x16 images measure 48x16.
        if (this.AutoSizesToItems)
        {
            object item;
            Vector2 measure;
            float maxWidth = 0;
            float maxHeight = 0;

            ItemType type;
            for(int i = 0; i < this.items.Count; i++)
            {
                type = this.items[i];
                // The delegate is asked for the closed-button form (false), the same form Render
                // shows.
                if (itemDelegate != null)
                    item = itemDelegate(type, false);
                else if (type == null)
                    item = null;
                else
                    item = type.ToString();

                if (item != null)
                {
                    if (item is Texture2D)
                    {
                        Texture2D tex = (Texture2D)item;
                        if (maxWidth < tex.width)
                            maxWidth = tex.width;
                        if (maxHeight < tex.height)
                            maxHeight = tex.height;
                    }
                    else if (item is GameImage[])
                    {
                        GameImage[] array = (GameImage[])item;
                        if (array.Length > 0 && array[0].Texture != null)
                        {
                            float width = (array[0].Texture.width * array.Length);
                            float height = array[0].Texture.height;
                            if (maxWidth < width)
                                maxWidth = width;
                            if (maxHeight < height)
                                maxHeight = height;
                        }
                    }
                    else if (item is string)
                    {
                        // Strings are measured with the renderer's button-text measure; results of
                        // any other type add nothing to the size.
                        measure = Game.Instance.renderer.MeasureButtonText(item.ToString());
                        if (maxWidth < measure.x)
                            maxWidth = measure.x;
                        if (maxHeight < measure.y)
                            maxHeight = measure.y;
                    }
                }
            }
            // Width and height are set to the separate maxima, so they may come from different
            // items; an empty list sets 0 by 0.
            this.SetWidth(maxWidth);
            this.SetHeight(maxHeight);
        }
    }
    public List<ItemType> GetItems()
    {
        return this.items;
    }

    /// <summary>
    /// Selects the first equal item in the list; an absent item clears the selection to -1.
    /// </summary>
    public void SetSelectedItem( ItemType NewSelectedItem )
    {
        if (items.Contains(NewSelectedItem))
            this.selectedIndex = this.items.IndexOf(NewSelectedItem);
        else
            selectedIndex = -1;
    }
    /// <summary>
    /// With an out-of-range index, Render shows NoneSelected and GetSelectedItem returns default,
    /// but HasSelectedItem still returns true.
    /// </summary>
    public void SetSelectedItemByIndex( int NewIndex )
    {
        this.selectedIndex = NewIndex;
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
    public void ClearSelectedItem()
    {
        this.selectedIndex = -1;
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
    public int GetIndexOfSelection()
    {
        return selectedIndex;
    }
    public bool HasSelectedItem()
    {
        return (this.selectedIndex != -1);
    }

    public void SetHeightPerItem( int HeightPerItem )
    {
        this.heightPerItem = HeightPerItem;
    }


    public bool AutoSizesToItems
    {
        get
        {
            return autoSizesWidthToItems;
        }
        set
        {
            autoSizesWidthToItems = value;
        }
    }

    public void SetSelectionChangedDelegate( ZenmevelSingleSelectSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate )
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    public void SetItemDelegate( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegate )
    {
        this.itemDelegate = NewItemDelegate;
    }
    public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    /// <summary>
    /// Draws the closed control, handles opening and closing of the popup, and stores the state the
    /// popup passes read.
    /// </summary>
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = GetBounds(ParentBounds);
        Rect screenFriendlyBounds = bounds;

        // Removing the scroll offset puts the button's rectangle in the space the popup is placed
        // and tested in.
        lastAbsBounds = bounds;
        lastAbsBounds.x -= EffectiveScrollPosition.x;
        lastAbsBounds.y -= EffectiveScrollPosition.y;

        this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;

        object selectedItem = null;
        Texture2D tex = null;
        GameImage[] array = null;
        // An unset or out-of-range index shows NoneSelected; a null item without a delegate shows
        // nothing.
        if ( this.selectedIndex == -1 ||
             this.selectedIndex >= this.items.Count )
            selectedItem = Language.NoneSelected;
        else if (itemDelegate == null)
            selectedItem = items[selectedIndex] == null ? null : items[selectedIndex].ToString();
        else
        {
            // The closed form (false) is requested; a Texture2D or GameImage[] result is drawn as
            // an image, and any other non-string result is not drawn.
            selectedItem = itemDelegate(items[selectedIndex], false);
            if (selectedItem is Texture2D)
                tex = (Texture2D)selectedItem;
            else if (selectedItem is GameImage[])
                array = (GameImage[])selectedItem;
        }

        bool clicked;
        // The plain button is used unless filtering is on and this dropdown is the expanded one. A
        // frame without a click releases the manager's active textbox if it is this control.
        if (!AllowTextFiltering ||
            ZenmevelGUIManager.Instance.ExpandedDropdown != this)
        {
            clicked = GUI.Button(bounds, "", GUI.skin.customStyles[1]);
            if (!clicked)
            {
                if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
                    ZenmevelGUIManager.Instance.ActiveTextbox = null;
            }
        }
        else
        {
            // While the filter field shows, the selection text is replaced by an empty string so
            // it does not draw over the typed text.
            selectedItem = "";
            clicked = false;
            // A mouse-up inside the bounds counts as a click, which toggles the expanded popup
            // closed.
            if (bounds.Contains(MousePositionFromTopLeft) && Event.current.isMouse && Event.current.type == EventType.MouseUp)
            {
                clicked = true;
            }
            else if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
            {
                // The name lets FocusControl target this field; it is a static name, so every
                // instance shares it.
                GUI.SetNextControlName(TextFiltering_CurrentActiveTextboxName);
                string prev = TextFiltering_Content;
                string next = GUI.TextField(bounds, TextFiltering_Content);
                if (ShouldSetTexboxFocusOnNextRender)
                {
                    GUI.FocusControl(TextFiltering_CurrentActiveTextboxName);
                    ShouldSetTexboxFocusOnNextRender = false;
                }
                if (TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders > 0)
                {
                    // Gets the TextEditor state of the control that has keyboard focus and moves
                    // its cursor to the end of the text.
                    TextEditor txt = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                    if (txt != null)
                    {
                        txt.MoveTextEnd();
                    }
                    TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders--;
                }
                if (IsEnabled)
                {
                    // Edits are kept only while enabled and under the length limit; for example,
                    // with a limit of 10, a 9-character text is kept and a 10-character one is
                    // discarded.
                    if (TextFiltering_MaxTextLength <= 0 || next.Length < TextFiltering_MaxTextLength)
                        TextFiltering_Content = next;
                }
            }
        }
        // A disabled control ignores clicks from either branch.
        clicked = IsEnabled ? clicked : false;

        if (clicked)
        {
            // Closes when already expanded or when the expanded dropdown changed less than 200 ms
            // ago; for example, a click 150 ms after another dropdown opened closes instead of
            // opening this one.
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == this ||
                (System.DateTime.Now - ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime).TotalMilliseconds < 200)
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            else
            {
                ZenmevelGUIManager.Instance.ExpandedDropdown = this;
                ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime = DateTime.Now;
                // With filtering on, opening also makes this control the active textbox, which
                // makes the next Render show the filter field.
                if (this.AllowTextFiltering)
                    this.TextFiltering_SetAsActiveTextbox();
            }
        }

        if (selectedItem is string)
        {
            Color mainColor = ColorMath.White;
            // Colors are looked up by the selected index, which is -1 when nothing is selected.
            if ( this.ItemTextColors != null &&
                 this.ItemTextColors.ContainsKey(this.selectedIndex) )
                mainColor = this.ItemTextColors[this.selectedIndex];
            ZenmevelGUIManager.Instance.DrawTextViaRenderer(bounds, selectedItem.ToString(), FontType.LightNormalNowrap, true, true, mainColor);
        }
        // Images are drawn only on the last OnGUI call before the actual repaint, so they appear
        // once per frame.
        if (Game.IsLastOnGUICallBeforeActualRepaint)
        {
            if (tex != null)
                Game.Instance.renderer.DrawGUITexture(tex, bounds.xMin + 2 + this.InternalContentDrawingOffsetX, bounds.yMin + 2 + this.InternalContentDrawingOffsetY);
            else if (array != null)
            {
                // Array images run left to right from 2 px inside the button, each moving by its
                // texture width; an image with a null texture does not advance the position.
                float renderedX = bounds.xMin + 2;
                for (int i = 0; i < array.Length; i++)
                {
                    GameImage gameImage = array[i];
                    Game.Instance.renderer.DrawGUIImage(gameImage, renderedX, bounds.yMin + 2);
                    if (gameImage.Texture != null)
                        renderedX += gameImage.Texture.width;
                }
            }
        }


        // The item mouseover delegate fires only when TryMouseoverEvent returns true, the mouse is
        // inside the bounds and the selection index is valid.
        if ( TryMouseoverEvent( bounds, MousePositionFromTopLeft ) )
        {
            if ( this.itemMouseoverDelegate != null &&
                 bounds.Contains(MousePositionFromTopLeft) &&
                 this.selectedIndex > -1 &&
                 this.selectedIndex < this.items.Count )
                this.itemMouseoverDelegate(this.items[this.selectedIndex]);
        }
    }

    /// <summary>
    /// Returns the popup rectangle computed by the last RenderPopupContent.
    /// </summary>
    public override Rect GetLastPopupContentBounds()
    {
        return popupBounds;
    }
    private Rect popupBounds;
    private Rect windowBoxBounds;
    private int maxPossibleHeight;

    /// <summary>
    /// Computes the popup's size and position and publishes its window box; the rows are drawn by
    /// RenderActualPopupContent.
    /// </summary>
    public override void RenderPopupContent()
    {
        // Pixel gap kept between the button and the popup, and from the screen edge when the popup
        // is shortened.
        int spacer = 12;

        //only the non-filtered-out items should count in this
        int amountOfItems;
        // The filter test here matches the one in RenderActualPopupContent, so the height covers
        // only the rows that will be drawn.
        if (!AllowTextFiltering)
            amountOfItems = items.Count;
        else
        {
            amountOfItems = 0;
            for (int i = 0; i < items.Count; i++)
            {
                ItemType item = items[i];
                object itemToRender = null;
                // A null item has no text, so any filter text filters it out.
                if (itemDelegate == null)
                    itemToRender = item == null ? null : item.ToString();
                else
                {
                    itemToRender = itemDelegate(item, true);
                }
                if (this.AllowTextFiltering &&
                    TextFiltering_Content.Length > 0 &&
                    (itemToRender == null || !itemToRender.ToString().ToLower().Contains(TextFiltering_Content.ToLower())))
                {
                    //this is filtered out, so don't count this one
                    continue;
                }

                amountOfItems++;
            }
        }

        // For example, heightPerItem 20 with 5 visible items and the clearing row gives 20*5+20 =
        // 120.
        this.maxPossibleHeight = heightPerItem * amountOfItems + (IncludeClearingButtonInDropdown ? this.heightPerItem : 0);
        this.popupBounds = lastAbsBounds;
        this.popupBounds.height = this.maxPossibleHeight;
        // Extra 20 px for the vertical scrollbar, plus the caller's AmountToAddToPopupWidth.
        this.popupBounds.width += 20 + this.AmountToAddToPopupWidth;
        // The popup height is capped at the screen height minus 30 px.
        if (popupBounds.height > Game.Instance.ActualHeight - 30)
        {
            popupBounds.height = Game.Instance.ActualHeight - 30;
        }

        // amountAbove is the room from the button's bottom edge plus the spacer down to the screen
        // bottom; amountBelow is the room above the button's top edge minus the spacer.
        int amountAbove = Game.Instance.ActualHeight - ((int)lastAbsBounds.yMax + spacer);
        int amountBelow = (int)lastAbsBounds.yMin - spacer;

        // The popup goes under the button if it fits, else over it, else on the roomier side,
        // shortened to fit. For example, with a screen height of 800, a button spanning y 700 to
        // 720 and a popup of 200, amountAbove is 68 and amountBelow is 688, so y = 700-12-200 =
        // 488.
        if (popupBounds.height < amountAbove)
        {
            //can SHOW this way
            popupBounds.y = lastAbsBounds.yMax + spacer;
        }
        else if (popupBounds.height < amountBelow)
        {
            //can SHOW this way
            popupBounds.y = lastAbsBounds.yMin - spacer - popupBounds.height;
        }
        else if (amountAbove > amountBelow)
        {
            //have to push it up and shorten it some
            popupBounds.y = lastAbsBounds.yMax + spacer;
            popupBounds.height = Game.Instance.ActualHeight - spacer - popupBounds.yMin;
        }
        else
        {
            //have to push it down and shorten it some
            popupBounds.y = spacer;
            popupBounds.height = lastAbsBounds.yMin - spacer;
        }

        // A popup that would cross the right edge is shifted left so its right edge meets the
        // screen width.
        if (popupBounds.xMax > Game.Instance.ActualWidth)
        {
            popupBounds.x = Game.Instance.ActualWidth - popupBounds.width;
        }
        // -1 disables this limit; otherwise the popup is cut short so its bottom stops at the
        // given y.
        if (this.RestrictExpandedDropdownToBeAboveThisY != -1)
        {
            if (popupBounds.yMax > this.RestrictExpandedDropdownToBeAboveThisY)
            {
                popupBounds.height = this.RestrictExpandedDropdownToBeAboveThisY - popupBounds.y;
            }
        }

        // The window box adds 6 px of padding on each side and is published to the manager as the
        // expanded dropdown's bounds.
        this.windowBoxBounds = new Rect( popupBounds.x - 6, popupBounds.y - 6, popupBounds.width + 12, popupBounds.height + 12 );
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = this.windowBoxBounds;
    }
    /// <summary>
    /// Draws the popup rows inside the window whose top-left corner is given, using popupBounds and
    /// maxPossibleHeight from RenderPopupContent.
    /// </summary>
    public override void RenderActualPopupContent(int WindowLeftX, int WindowTopY)
    {
        this.scrollViewRect.width = this.popupBounds.width - 20;
        // The content is as tall as all the rows, but never shorter than the popup, so scrolling
        // starts only when the rows overflow.
        this.scrollViewRect.height = this.maxPossibleHeight;
        if (this.scrollViewRect.height < this.popupBounds.height)
            this.scrollViewRect.height = this.popupBounds.height;

        // The 6 px inset matches the padding of windowBoxBounds.
        Rect scrollViewStatic = new Rect(WindowLeftX + 6, WindowTopY + 6, this.popupBounds.width, (this.popupBounds.height));
        this.scrollPosition = GUI.BeginScrollView(scrollViewStatic, this.scrollPosition, this.scrollViewRect, false, false);

        // Narrowed after the scroll view opens, so the rows leave 20 px for the scrollbar.
        scrollViewStatic.width -= 20;

        float rectYDelta = 0;

        Rect buttonRectToReuse;
        // The visible part of the content, in content coordinates, used to skip mouseover tests on
        // rows scrolled out of view.
        Rect visibleArea = new Rect(this.scrollPosition.x, this.scrollPosition.y, scrollViewStatic.width, scrollViewStatic.height);

        if (IncludeClearingButtonInDropdown)
        {
            buttonRectToReuse = new Rect(0, rectYDelta, scrollViewStatic.width, this.heightPerItem);
            if (GUI.Button(buttonRectToReuse, "", GUI.skin.customStyles[1]))
            {
                // Clearing queues the change delegate with default(ItemType) as the new value and
                // the previous selection as the old one, then collapses the popup.
                ItemType oldSelection = this.GetSelectedItem();
                this.ClearSelectedItem();
                if (this.selectionChangedDelegate != null)
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<ItemType> ( this.selectionChangedDelegate, default(ItemType), oldSelection );

                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
            }
            ZenmevelGUIManager.Instance.DrawTextViaRenderer(buttonRectToReuse, Language.Current.GetValue("ClearSelection"), FontType.LightNormalNowrap, true, true);
            rectYDelta += buttonRectToReuse.height;
        }

        // Incremented before the filter check, so it matches the item's index in the full list;
        // ItemTextColors is keyed by that index.
        int i_asDisplay = -1;
        Texture2D tex = null;
        // array is reset for each item, like tex.
        GameImage[] array = null;
        for (int i = 0; i < items.Count; i++)
        {
            ItemType item = items[i];
            object itemToRender = null;
            tex = null;
            array = null;
            i_asDisplay++;
            if (itemDelegate == null)
                itemToRender = item == null ? null : item.ToString();
            else
            {
                itemToRender = itemDelegate(item, true);
                // Images come only from the delegate's result; without a delegate every item is
                // text.
                if (itemToRender is Texture2D)
                    tex = (Texture2D)itemToRender;
                else if (itemToRender is GameImage[])
                    array = (GameImage[])itemToRender;
            }
            // Uses the same case-insensitive containment test as RenderPopupContent; a null result
            // is hidden whenever filter text is present.
            if (this.AllowTextFiltering &&
                this.TextFiltering_Content.Length > 0 &&
                (itemToRender == null || !itemToRender.ToString().ToLower().Contains(this.TextFiltering_Content.ToLower())))
            {
                //this is filtered out, so don't count this one
                continue;
            }

            buttonRectToReuse = new Rect(0, rectYDelta, scrollViewStatic.width, this.heightPerItem);
            if (GUI.Button(buttonRectToReuse, "", GUI.skin.customStyles[1]))
            {
                ItemType oldSelection = this.GetSelectedItem();
                // Selection is by equality, so with duplicate equal items the first one is
                // selected.
                this.SetSelectedItem(item);
                if (this.selectionChangedDelegate != null)
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<ItemType>(this.selectionChangedDelegate, item, oldSelection);
                // Setting ExpandedDropdown to null collapses the popup after the change is queued.
                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
            }

            if (Game.IsLastOnGUICallBeforeActualRepaint)
            {
                if (tex != null)
                    Game.Instance.renderer.DrawGUITexture(tex, buttonRectToReuse.xMin + 2 + InternalContentDrawingOffsetX, buttonRectToReuse.yMin + 2 + InternalContentDrawingOffsetY);
                else if (array != null)
                {
                    float renderedX = buttonRectToReuse.xMin + 2;
                    for ( int j = 0; j < array.Length; j++ )
                    {
                        GameImage gameImage = array[j];
                        // Images here are positioned at the row's top.
                        Game.Instance.renderer.DrawGUIImage(gameImage, renderedX, buttonRectToReuse.yMin + 2);
                        if (gameImage.Texture != null)
                            renderedX += gameImage.Texture.width;
                    }
                }
            }
            // Only string results draw text; a delegate result of any other type draws nothing
            // here.
            if (itemToRender is string)
            {
                Color mainColor = ColorMath.White;
                if ( this.ItemTextColors != null &&
                     this.ItemTextColors.ContainsKey(i_asDisplay) )
                    mainColor = this.ItemTextColors[i_asDisplay];
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(buttonRectToReuse, itemToRender.ToString(), FontType.LightNormalNowrap, true, true, mainColor);
            }

            rectYDelta += buttonRectToReuse.height;

            // Rows are tested only when their top-left or bottom-right corner is in view, then
            // moved into the space of lastMousePositionFromTopLeft using the window box and the
            // scroll offset.
            if (itemMouseoverDelegate != null)
            {
                Vector2 rectTopLeft = new Vector2( buttonRectToReuse.xMin, buttonRectToReuse.yMin );
                Vector2 rectBottomRight = new Vector2(buttonRectToReuse.xMax, buttonRectToReuse.yMax);
                if (visibleArea.Contains(rectTopLeft) || visibleArea.Contains(rectBottomRight))
                {
                    //get the correct window position
                    buttonRectToReuse.x += this.windowBoxBounds.x - scrollPosition.x;
                    buttonRectToReuse.y += this.windowBoxBounds.y - scrollPosition.y;
                    
                    // The mouse must also be inside the window box, so rows that stick out past
                    // the popup do not react.
                    if (buttonRectToReuse.Contains(this.lastMousePositionFromTopLeft) && this.windowBoxBounds.Contains( this.lastMousePositionFromTopLeft ))
                    {
                        itemMouseoverDelegate(item);
                    }
                }
            }
        }

        // Closes the scroll view opened at the top of this method; the two calls must stay paired.
        GUI.EndScrollView();
    }


    private void TextFiltering_SetText(string NewText)
    {
        this.TextFiltering_Content = NewText;
    }
    private string TextFiltering_GetText()
    {
        return this.TextFiltering_Content;
    }

    /// <summary>
    /// Static, so every dropdown's filter field uses this same control name.
    /// </summary>
    private static string TextFiltering_CurrentActiveTextboxName = "onlytextbox";

    /// <summary>
    /// Does nothing if this control is already the active textbox or another dropdown is expanded;
    /// otherwise it claims the textbox and requests focus for the next Render.
    /// </summary>
    private void TextFiltering_SetAsActiveTextbox()
    {
        if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
            return;

        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
            ZenmevelGUIManager.Instance.ExpandedDropdown != this)
            return;

        ZenmevelGUIManager.Instance.ActiveTextbox = this;
        this.ShouldSetTexboxFocusOnNextRender = true;
    }
}
