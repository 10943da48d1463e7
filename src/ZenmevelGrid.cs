using System;
using System.Collections.Generic;
using UnityEngine;

/*Here's the idea - in GUI, we're creating a table to put things in, basically. I've created row and cell structures, and kind of a basic set of functionality
 *that basically acts as a glorified html table system. It keeps track of column sizes so they stay together, for instance. It handles scrolling. */
public class ZenmevelGrid : AbstractZenmevelControl
{
    public const int GRID_BORDER_WIDTH = 2;
    public const int GRID_COLUMN_DIVIDER_WIDTH = 1;
    public const int GRID_ROW_DIVIDER_WIDTH = 1;
    private static GameImage imgBackgroundNormal = null;
    private static GameImage imgBorderNormal = null;
    private FontType fontNormal;
    private FontType fontBold;
    
    public FontType FontNormal { get { return fontNormal; } }
    public FontType FontBold { get { return fontBold; } }

    /*Use OverallClickDelegate if you want one function to deal with a bunch of different clickable things, instead of having a delegate on each individual
     * clickable object. It passes in a data object you pass in as well, and then there's another int you can determine based on what you're doing - 
     * maybe to figure out what data in particular to examine, if it's a set - for instance if it's data[cell[i][j]], you could pass in the overall array as
     * the data object, and cell's index as the Tag. */
    public ZenmevelGridClickDelegate OverallClickDelegate = null;
    public ZenmevelGridMouseoverDelegate OverallMouseoverDelegate = null;
    private ZenmevelSize totalSize = ZenmevelSize.Create(0, 0) ;
    //set explicitly if you want to freeze the first row forcibly - for titles of columns, almost certainly
    public bool FreezeFirstRow = true;
    public bool DisableDrawingOfDividers = false;
    public bool UseDefinedBoundsEvenIfActualContentIsSmaller = true;
    public readonly List<ZenmevelGridColumnDefinition> ColumnDefinitions = new List<ZenmevelGridColumnDefinition>();
    public readonly List<ZenmevelGridRow> Rows = new List<ZenmevelGridRow>();
    //Deprecated, doesn't work correctly - happens when the renderer ends up deciding that 
    //the overall size is larger than the container, but overall size is being discovered AFTER rendering starts. No obvious answer for how to fix it besides a revamp
    public float OverallSizeShrinkageHack= -1f;
    public Vector2 ScrollPosition = new Vector2(0,0);
    public bool DisableDrawingOfBackground = false;
    public bool NeedsSizeRecheck = false;

    private readonly List<float> rowDividerYCoordinates = new List<float>();
    private readonly List<float> columnDividerXCoordinates = new List<float>();
        
    public ZenmevelGrid()
    {
        // The images are static, so they are fetched once and shared by every grid instance.
        if (imgBackgroundNormal == null) imgBackgroundNormal = Game.Instance.GetGameImage("Misc/GUI_ZenmevelGrid_BackgroundNormal", TextureWrapMode.Repeat);
        if (imgBorderNormal== null) imgBorderNormal = Game.Instance.GetGameImage("Misc/GUI_ZenmevelGrid_BorderNormal", TextureWrapMode.Repeat);
            
        fontNormal = FontType.LightNormal;
        fontBold = FontType.LightNormal;
    }

    public ZenmevelGridColumnDefinition AddColumn()
    {
        // The column is created with its position in the list at the moment it is added.
        ZenmevelGridColumnDefinition column = new ZenmevelGridColumnDefinition(ColumnDefinitions.Count, this);
        ColumnDefinitions.Add(column);
        // Adding a column changes the layout, so sizes are recomputed on the next Render.
        NeedsSizeRecheck = true;
        return column;
    }

    public ZenmevelGridRow AddRow()
    {
        // The row is created with its position in the list at the moment it is added.
        ZenmevelGridRow row = new ZenmevelGridRow(Rows.Count, this);
        Rows.Add(row);
        NeedsSizeRecheck = true;
        return row;
    }
    public void ClearRowCellContents(int FirstRowToClear, bool ActuallyRemoveClearedRows = false)
    {
        for (int i = FirstRowToClear; i < Rows.Count; i++)
        {
            if (ActuallyRemoveClearedRows)
            {
                // Stepping i back after RemoveAt keeps the index on the row that shifted into this
                // slot, so every row from FirstRowToClear to the end is removed. If
                // FirstRowToClear is at or past Rows.Count, nothing happens.
                Rows.RemoveAt(i);
                i--;
            }
            else
            {
                ZenmevelGridRow row = Rows[i];
                for (int j = 0; j < ColumnDefinitions.Count; j++)
                {
                    // A row can hold fewer cells than there are columns, so missing cells are
                    // skipped rather than indexed.
                    if (row.Cells.Count > j)
                    {
                        ZenmevelGridCell cell = Rows[i].Cells[j];
                        cell.Text = "";
                        cell.ClearImages();
                        cell.ClickDelegate = null;
                    }
                }
            }
        }
        NeedsSizeRecheck = true;
    }

    private void RecalculateSizes()
    {
        totalSize.Width = 0;
        totalSize.Height = 0;

        // An empty grid, or one whose first row has no cells, keeps a total size of 0 by 0. Only
        // the first row's cell count is checked here.
        if (Rows.Count == 0) return;
        if (Rows[0].Cells.Count == 0) return;
            
        // The size is built as border + (row height + divider) for each row + border. Two rows of
        // 20 give 2+21+21+2 = 46.
        totalSize.Height += 2;// GRID_BORDER_WIDTH;
        for (int i = 0; i < Rows.Count; i++)
        {
            ZenmevelGridRow row = Rows[i];
            row.RecalculateSizes();
            totalSize.Height += row.EffectiveHeight + 1;// GRID_ROW_DIVIDER_WIDTH;
        }
        totalSize.Height += 2;// GRID_BORDER_WIDTH;
        totalSize.Width += 2;// GRID_BORDER_WIDTH;
        // Width follows the same pattern: two columns of 50 and 30 give 2+51+31+2 = 86.
        for (int i = 0; i < ColumnDefinitions.Count; i++)
        {
            ZenmevelGridColumnDefinition column = ColumnDefinitions[i];
            column.RecalculateSizes();
            totalSize.Width += column.EffectiveWidth + 1;// GRID_COLUMN_DIVIDER_WIDTH;
        }
        totalSize.Width += 2;// GRID_BORDER_WIDTH;
    }

    public override void Render(Rect ParentZenmevelRectangle, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        // Sizes are recomputed only when a structural change has set the flag. Otherwise the
        // effective sizes from the last recalculation are used.
        if (NeedsSizeRecheck)
            RecalculateSizes();
            
        Rect actualZenmevelRectangle = GetBounds(ParentZenmevelRectangle);
        // The mouse hit test and the relative coordinates use the grid's own bounds, not the
        // parent's.
        bool mouseContainedInGrid = actualZenmevelRectangle.Contains(MousePositionFromTopLeft);
        Vector2 mouseRelativeToGridCoords;
        mouseRelativeToGridCoords.x = MousePositionFromTopLeft.x - actualZenmevelRectangle.x;
        mouseRelativeToGridCoords.y = MousePositionFromTopLeft.y - actualZenmevelRectangle.y;
            
        this.rowDividerYCoordinates.Clear();
        this.columnDividerXCoordinates.Clear();

        ZenmevelSize actualSize = ZenmevelSize.Create(0, 0);

        // With no columns, the content size stays 0 by 0 and no divider coordinates are recorded.
        if (ColumnDefinitions.Count > 0)
        {
            actualSize.Width += 2;// GRID_BORDER_WIDTH;
            for (int i = 0; i < ColumnDefinitions.Count; i++)
            {
                ZenmevelGridColumnDefinition column = ColumnDefinitions[i];
                actualSize.Width += column.EffectiveWidth;
                // The recorded x is taken before the divider width is added, so it marks the right
                // edge of this column. With columns of 50 and 30 the entries are 52 and 83, and
                // the content width ends at 2+50+1+30+1+2 = 86.
                this.columnDividerXCoordinates.Add(actualSize.Width);
                actualSize.Width += 1;// GRID_COLUMN_DIVIDER_WIDTH;
            }
            actualSize.Width += 2;// GRID_BORDER_WIDTH;
            actualSize.Height += 2;// GRID_BORDER_WIDTH;
            for (int i = 0; i < Rows.Count; i++)
            {
                ZenmevelGridRow row = Rows[i];
                actualSize.Height += row.EffectiveHeight;
                // The same as the columns: each y is the bottom edge of its row. Rows of 20 and 20
                // give 22 and 43.
                this.rowDividerYCoordinates.Add(actualSize.Height);
                actualSize.Height += 1;// GRID_ROW_DIVIDER_WIDTH;
            }
            actualSize.Height += 2;// GRID_BORDER_WIDTH;
        }

        // This applies only when the multiplier is positive and the content is taller than the
        // container minus 20. The result is never allowed below that container height minus 20.
        if (this.OverallSizeShrinkageHack > 0 && actualSize.Height > actualZenmevelRectangle.height- 20)
        {
            actualSize.Height = Mathf.CeilToInt((float)actualSize.Height * this.OverallSizeShrinkageHack);
            if (actualSize.Height < actualZenmevelRectangle.height - 20) actualSize.Height = Mathf.CeilToInt(actualZenmevelRectangle.height) - 20;
        }
            
        // Content smaller than the container is padded out to the container size minus 20. The
        // background and border then fill the control even when there are few rows.
        if (this.UseDefinedBoundsEvenIfActualContentIsSmaller)
        {
            if (actualSize.Width < actualZenmevelRectangle.width - 20) actualSize.Width = Mathf.CeilToInt(actualZenmevelRectangle.width) - 20;
            if (actualSize.Height < actualZenmevelRectangle.height - 20) actualSize.Height = Mathf.CeilToInt(actualZenmevelRectangle.height) - 20;
        }

        // BeginScrollView returns the scroll position after this frame's input, so it is stored
        // back. It must stay paired with the EndScrollView at the end of Render.
        ScrollPosition = GUI.BeginScrollView(actualZenmevelRectangle, ScrollPosition, new Rect(0, 0, actualSize.Width, actualSize.Height));
        {
            //background
            if (!this.DisableDrawingOfBackground)
            {
                // While the texture is still loading, the background is only queued and is skipped
                // for this frame. It appears on a later frame once loading completes.
                if (imgBackgroundNormal.Texture == null)
                {
                    imgBackgroundNormal.QueueForLoading();
                }
                else
                {
                    if (actualSize.Width > 0 && actualSize.Height > 0)
                        Game.Instance.renderer.DrawGUIImage(imgBackgroundNormal, new Rect(0, 0, actualSize.Width, actualSize.Height), ScaleMode.StretchToFill);
                }
            }

            if (!this.DisableDrawingOfBackground)
            {
                //fake border
                if (imgBorderNormal.Texture == null)
                {
                    imgBorderNormal.QueueForLoading();
                }
                else
                {
                    if (actualSize.Width > 0 && actualSize.Height > 0)
                    {
                        //top border
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, new Rect(ScrollPosition.x + 1, 1, actualSize.Width, 2), ScaleMode.StretchToFill);
                        //right border
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, new Rect(ScrollPosition.x + 1 + actualSize.Width, ScrollPosition.y + 1, 2, actualSize.Height), ScaleMode.StretchToFill);
                        
                        //bottom border
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, new Rect(ScrollPosition.x + 1, ScrollPosition.y + 1 + actualSize.Height, actualSize.Width, 2), ScaleMode.StretchToFill);
                        //left border
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, new Rect(ScrollPosition.x + 1, ScrollPosition.y + 1, 2, actualSize.Height), ScaleMode.StretchToFill);
                    }
                }
            }
            //row and column dividers
            if (!this.DisableDrawingOfDividers)
            {
                if (imgBorderNormal.Texture == null)
                {
                    imgBorderNormal.QueueForLoading();
                }
                else
                {
                    //row dividers
                    for(int i = 0; i < rowDividerYCoordinates.Count; i++)
                    {
                        float yCoord = rowDividerYCoordinates[i];
                        Rect dividerRect = new Rect();
                        dividerRect.x = 0;
                        // When the first row is frozen, its divider ignores the vertical scroll
                        // and is always drawn, so it stays under the pinned header.
                        if (FreezeFirstRow && i == 0)
                        {
                            dividerRect.y = yCoord;
                        }
                        else
                        {
                            dividerRect.y = yCoord - ScrollPosition.y;
                        }
                        dividerRect.width = actualSize.Width;
                        dividerRect.height = 2;
                        
                        if (!FreezeFirstRow || i != 0)
                        {
                            //skip it if scrolled out of view
                            if (dividerRect.yMax < ScrollPosition.y)
                                continue;
                            if (dividerRect.y > ScrollPosition.y + actualZenmevelRectangle.height)
                                break;
                        }
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, dividerRect, ScaleMode.StretchToFill);
                    }
                }

                if (imgBorderNormal.Texture == null)
                {
                    imgBorderNormal.QueueForLoading();
                }
                else
                {
                    //column dividers
                    for (int i = 0; i < columnDividerXCoordinates.Count; i++)
                    {
                        float xCoord = columnDividerXCoordinates[i];
                        Rect dividerRect = new Rect(xCoord - ScrollPosition.x, 0, 2, actualSize.Height);
                        //skip it if scrolled out of view
                        if (dividerRect.xMax < ScrollPosition.x)
                            continue;
                        if (dividerRect.x > ScrollPosition.x + actualZenmevelRectangle.width)
                            break;
                        Game.Instance.renderer.DrawGUIImage(imgBorderNormal, dividerRect, ScaleMode.StretchToFill);
                    }
                }
            }
                
                
            if (Rows.Count> 0)
            {
                // Rows start 2 units down, just inside the top border.
                float rowY = 2; //just below the border

                // The frozen row is not drawn by the loop below. Scrolled rows therefore start
                // just past its height plus one divider.
                if (FreezeFirstRow)
                {
                    ZenmevelGridRow frozenRow = Rows[0];
                    rowY += frozenRow.EffectiveHeight + 1;//row divider width is 1
                }
                Rect rowRect = new Rect();
                for (int i = (FreezeFirstRow ? 1 : 0); i < Rows.Count; i++)
                {
                    ZenmevelGridRow row = Rows[i];
                    // Rows start 2 units in, just inside the left border. Their width excludes
                    // both 2-unit borders.
                    rowRect.x = 2; //just to the right of the border
                    rowRect.y = rowY- ScrollPosition.y;
                    rowRect.width = actualSize.Width - 2 - 2;
                    rowRect.height = row.EffectiveHeight;

                    // Rows are in ascending y order, so the first row that starts below the view
                    // ends the loop.
                    if (rowRect.y > ScrollPosition.y + actualZenmevelRectangle.height)
                    {
                        //no point displaying rows that are not visible
                        break;
                    }
                    // Only rows that reach into the view are rendered. A row is told the mouse is
                    // over it only when the mouse is inside the grid and inside that row's
                    // rectangle, in grid-relative coordinates.
                    if (rowRect.yMax >= ScrollPosition.y)
                        row.Render(rowRect, mouseContainedInGrid && rowRect.Contains(mouseRelativeToGridCoords), (int)mouseRelativeToGridCoords.x);
                    rowY += row.EffectiveHeight + 1;//row divider width is 1
                }

                // The frozen row is drawn after all scrolled rows so it overlaps them. Its y
                // follows ScrollPosition.y, which keeps it at the top of the visible area.
                if (FreezeFirstRow)
                {
                    //we'll skip actually drawing the horizontal border; the whole point of a freeze is to overlap it

                    ZenmevelGridRow frozenRow = Rows[0];
                    rowRect = new Rect();
                    rowRect.x = 0;
                    rowRect.y = ScrollPosition.y;
                    rowRect.width = actualSize.Width - 2 - 2;
                    rowRect.height = frozenRow.EffectiveHeight;

                    // The background is painted under the frozen row first so scrolled rows
                    // beneath it don't show through.
                    Game.Instance.renderer.DrawGUIImage(imgBackgroundNormal, rowRect, ScaleMode.StretchToFill);
                    frozenRow.Render(rowRect, mouseContainedInGrid && rowRect.Contains(mouseRelativeToGridCoords), (int)mouseRelativeToGridCoords.x);
                }    
            }
        }
        GUI.EndScrollView();
    }
        
}
