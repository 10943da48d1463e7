/*
 * Draws a vertical list of TextLine items as stacked buttons with empty labels, optionally inside
 * a GUI scroll view, and layers up to three images and two text strings over each button. Each
 * Render pass clears clickedItems and records the buttons pressed during that pass while the
 * control is enabled. After the scroll view is closed, it hands those items to ZenmevelGUIManager
 * together with a double-click flag based on the time since the previous click. Row heights come
 * from each item's TextSize.Height, and their sum also sizes the scrollable content. Callers set
 * content, style, mouseover and click behaviour through the Set...Delegate methods, and set scroll
 * requests as flags that Render consumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZenmevelButtonTextlineSet : AbstractZenmevelControl
{
    /// <summary>
    /// Content rectangle for BeginScrollView, rebuilt at the start of each Render from childBounds
    /// width and the summed item heights.
    /// </summary>
    private Rect scrollViewRect;
    /// <summary>
    /// Kept between frames so the scroll offset persists; Render also subtracts its y from row
    /// positions for mouseover tests.
    /// </summary>
    private Vector2 scrollPosition;

    /// <summary>
    /// Time.time of the last Render pass that collected any click; a click in a later pass less
    /// than 0.3 seconds after it counts as a double click.
    /// </summary>
    private float lastClicked;

    /// <summary>
    /// List order is draw order, from the top row down.
    /// </summary>
    private List<TextLine> items = new List<TextLine>();
    /// <summary>
    /// Label attributes
    /// </summary>
    public bool CenterTextHorizontally = true;
    public bool CenterTextVertically = true;

    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;

    public Vector2 ImageOffset = new Vector2(0, 0);
    public Vector2 TextOffset = new Vector2(0, 0);
    public Vector2 SecondaryTextOffset = new Vector2(0, 0);

    /// <summary>
    /// Passed to BeginScrollView as the vertical-scrollbar flag; it has no effect when
    /// NeverShowScrollbar is true.
    /// </summary>
    public bool AlwaysShowScrollbar = true;
    /// <summary>
    /// When true, Render opens no scroll view and draws the rows directly in parent coordinates,
    /// starting at the bounds origin.
    /// </summary>
    public bool NeverShowScrollbar = false;
    /// <summary>
    /// One-shot request that Render clears once applied; it is ignored while NeverShowScrollbar is
    /// true.
    /// </summary>
    public bool ScrollToBottomOnNextDraw = false;


    private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate = null;
    private ZenmevelButtonSetItemToGUIContentDelegate<TextLine> itemToGUIContentDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate = null;
    private ZenmevelGetGUIStyleForItemDelegate<TextLine> getGUIStyleForItemDelegate = null;

    /// <summary>
    /// Reused buffer that holds the items clicked during the current Render pass only.
    /// </summary>
    private List<TextLine> clickedItems = new List<TextLine>();

    /// <summary>
    /// Replaces the whole list; a null argument leaves the list empty.
    /// </summary>
    public void SetItems(IEnumerable<TextLine> Items)
    {
        items.Clear();
        if (Items != null)
            items.AddRange(Items);
    }
    /// <summary>
    /// Returns the live list, so changes the caller makes to it show up on the next Render.
    /// </summary>
    public List<TextLine> GetItems()
    {
        return this.items;
    }
    public void AddItem( TextLine NewItem )
    {
        items.Add(NewItem);
    }
    public void ClearItems()
    {
        this.items.Clear();
    }
    /// <summary>
    /// Removes only the first equal occurrence; an item that is not present is ignored.
    /// </summary>
    public void RemoveItem(TextLine ItemToRemove)
    {
        if (items.Contains(ItemToRemove))
            items.Remove(ItemToRemove);
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }
    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<TextLine> NewItemToGUIContentDelegate)
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    public void SetGetGUIStyleForItemDelegate(ZenmevelGetGUIStyleForItemDelegate<TextLine> NewGetGUIStyleForItemDelegate)
    {
        this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
    }

    /// <summary>
    /// Stays true across passes until BeginScrollView reports a position of (0,0), so the reset is
    /// applied again on each pass until it takes effect.
    /// </summary>
    private bool resetScrollPositionNext = false;
    public void ResetScrollPosition()
    {
        this.resetScrollPositionNext = true;
    }

    /// <summary>
    /// Sums TextSize.Height over all items; for example, rows of 20, 20 and 30 give 70, and an
    /// empty list gives 0.
    /// </summary>
    public float GetTotalHeightOfItems()
    {
        float toReturn = 0;
        TextLine item;
        for ( int i = 0; i < this.items.Count; i++ )
        {
            item = this.items[i];
            toReturn += item.TextSize.Height;
        }
        return toReturn;
    }
    
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect bounds = GetBounds(ParentBounds);
        Rect windowPosition = (this.LastDrawnInWindow.Bounds);

        float shiftX = 0;
        float shiftY = 0;
        if (!NeverShowScrollbar)
        {
            // The content is 20 px narrower than childBounds to leave room for the scrollbar, and
            // it is never shorter than the view, so a short list still fills it.
            this.scrollViewRect.width = this.childBounds.width - 20;
            this.scrollViewRect.height = this.GetTotalHeightOfItems();
            if (this.scrollViewRect.height < bounds.height)
                this.scrollViewRect.height = bounds.height;

            // Moves the scroll position to the content's full size. This runs before the reset
            // check, so a pending reset wins on the same pass.
            if (this.ScrollToBottomOnNextDraw)
            {
                this.scrollPosition = new Vector2(this.scrollViewRect.width, this.scrollViewRect.height);
                this.ScrollToBottomOnNextDraw = false;
            }

            if (this.resetScrollPositionNext)
                this.scrollPosition = new Vector2(0, 0);
            this.scrollPosition = GUI.BeginScrollView(bounds, this.scrollPosition, this.scrollViewRect, false, this.AlwaysShowScrollbar);

            if (this.resetScrollPositionNext && this.scrollPosition.x == 0 && this.scrollPosition.y == 0)
                this.resetScrollPositionNext = false;
        }
        else
        {
            // Without a scroll view, rows are laid out from the bounds origin; inside one, they
            // start at (0,0) of the content.
            shiftX = bounds.x;
            shiftY = bounds.y;
        }
        

        float currentX = shiftX;
        float currentY = shiftY;
        // The row width always leaves 20 px for a scrollbar, even when no scroll view is open.
        float width = bounds.width - 20;


        clickedItems.Clear();
        ZenmevelGUIContent guiContent;
        GUIStyle specialStyle = null;
        int i = 0;
        Rect buttonRect;
        TextLine item;
        for (int j = 0; j < items.Count; j++)
        {
            item = items[j];
            // Without a content delegate, the item's ToString text goes into content obtained from
            // ZenmevelGUIContent.GetNextFree.
            if (itemToGUIContentDelegate == null)
                guiContent = ZenmevelGUIContent.GetNextFree(item.ToString());
            else
            {
                guiContent = this.itemToGUIContentDelegate(item);
            }

            if (this.getGUIStyleForItemDelegate == null)
                specialStyle = null;
            else
                specialStyle = this.getGUIStyleForItemDelegate(item);

            // Each row is as tall as its item's TextSize.Height, so rows may differ in height.
            buttonRect = new Rect(currentX, currentY, width, item.TextSize.Height);

            if ( specialStyle == null )
            {
                // A press is only recorded here; the click delegate runs after the loop, and only
                // when the control is enabled.
                if (GUI.Button(buttonRect, ""))
                    if (IsEnabled)
                        clickedItems.Add(item);
            }
            else
            {
                if (GUI.Button(buttonRect, "", specialStyle))
                    if (IsEnabled)
                        clickedItems.Add(item);
            }
            // Images are drawn only on the last OnGUI call before the actual repaint, so they
            // appear once per frame. The bottom, middle and top layers share the same spot, 4 px
            // plus ImageOffset inside the row, and a non-white diffuse color draws a tinted copy
            // over the plain texture.
            if (guiContent.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Game.Instance.renderer.DrawGUITexture(guiContent.BottomImage, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                if (guiContent.BottomImageDiffuseColor != ColorMath.White)
                {
                    Texture2D coloredButtonIcon = ZenmevelGUIContent.GetTextureByColorAndSideLength(guiContent.BottomImage, guiContent.BottomImageDiffuseColor, guiContent.BottomImage.width);
                    Game.Instance.renderer.DrawGUITexture(coloredButtonIcon, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                }
            }
            if (guiContent.MiddleImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Game.Instance.renderer.DrawGUITexture(guiContent.MiddleImage, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                if (guiContent.MiddleImageDiffuseColor != ColorMath.White)
                {
                    Texture2D coloredButtonIcon = ZenmevelGUIContent.GetTextureByColorAndSideLength(guiContent.MiddleImage, guiContent.MiddleImageDiffuseColor, guiContent.MiddleImage.width);
                    Game.Instance.renderer.DrawGUITexture(coloredButtonIcon, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                }
            }
            if (guiContent.TopImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Game.Instance.renderer.DrawGUITexture(guiContent.TopImage, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                if (guiContent.TopImageDiffuseColor != ColorMath.White)
                {
                    Texture2D coloredButtonIcon = ZenmevelGUIContent.GetTextureByColorAndSideLength(guiContent.TopImage, guiContent.TopImageDiffuseColor, guiContent.TopImage.width);
                    Game.Instance.renderer.DrawGUITexture(coloredButtonIcon, buttonRect.xMin + 4 + ImageOffset.x, buttonRect.yMin + 4 + ImageOffset.y);
                }
            }
            // Null or empty text is skipped; otherwise the text is drawn into a rectangle the size
            // of the row, moved by TextOffset.
            if (guiContent.Text != null && guiContent.Text != "")
            {
                float labelX = buttonRect.xMin + TextOffset.x;
                float labelY = buttonRect.yMin + TextOffset.y;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(labelX, labelY, buttonRect.width, buttonRect.height), guiContent.Text, guiContent.TextFont, 
                    this.CenterTextHorizontally, this.CenterTextVertically, guiContent.TextMainColor);
            }
            // Secondary text is drawn the same way, with its own offset, centering flags, font and
            // color.
            if (guiContent.SecondaryText != null && guiContent.SecondaryText != "")
            {
                float labelX = buttonRect.xMin + SecondaryTextOffset.x;
                float labelY = buttonRect.yMin + SecondaryTextOffset.y;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(labelX, labelY, buttonRect.width, buttonRect.height), guiContent.SecondaryText, guiContent.SecondaryTextFont, 
                    this.CenterSecondaryTextHorizontally, this.CenterSecondaryTextVertically, guiContent.SecondaryTextMainColor);
            }
            i++;
            currentY += buttonRect.height;

            //offset by the overall window position
            buttonRect.x += windowPosition.x + childBounds.x;
            buttonRect.y += windowPosition.y + childBounds.y;
            //and then adjust by the scroll, as the item is living below the normal base for the button
            if ( !NeverShowScrollbar )
                buttonRect.y -= scrollPosition.y;
            
            // buttonRect is now in the same space as MousePositionFromTopLeft; for example, a row
            // at content y 40, with window y 100, childBounds y 10 and scroll y 25, ends at
            // 40+100+10-25 = 125.
            if (this.itemMouseoverDelegate != null &&
                buttonRect.Contains(MousePositionFromTopLeft) )
                this.itemMouseoverDelegate(item);
        }

        // Must pair with the BeginScrollView above, so it uses the same condition.
        if (!NeverShowScrollbar)
            GUI.EndScrollView();

        {
            if ( this.clickedItems.Count > 0 )
            {
                bool isDoubleClicked = false;
                // All items clicked in this pass share one flag; for example, lastClicked 10.0 and
                // Time.time 10.2 give a gap of 0.2, which is under 0.3, so the flag is true.
                if (Time.time - lastClicked < 0.3f)
                    isDoubleClicked = true;
                for ( int j = 0; j < clickedItems.Count; j++ )
                {
                    item = clickedItems[j];

                    // Each clicked item is handed to ZenmevelGUIManager with the double-click flag
                    // rather than the delegate being invoked here.
                    if (itemClickedDelegate != null)
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<TextLine>(itemClickedDelegate, item, isDoubleClicked);
                }

                // Updated whenever any click was collected, even when no click delegate is set.
                lastClicked = Time.time;
            }
        }
    }
}
