/*
 * Holds one row of a ZenmevelGrid: its cells in column order and the height limits that bound
 * them. RecalculateSizes has every cell re-measure and takes the tallest, clamped to the row's
 * limits. Render lays the cells out left to right at their column widths, shifted by the table's
 * horizontal scroll, and reports the cell under the mouse to the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelGridRow {

	public readonly ZenmevelGrid Table;
	public readonly int RowIndex = 0;
	/// <summary>
	/// Changing either limit marks the table for a size recheck.
	/// </summary>
	public int MinimumHeight {
		get { return this.minimumHeight; }
		set {
			if ( this.minimumHeight != value ) {
				this.Table.NeedsSizeRecheck = true;
				this.minimumHeight = value;
			}
		}
	}
	public int MaximumHeight {
		get { return this.maximumHeight; }
		set {
			if ( this.maximumHeight != value ) {
				this.Table.NeedsSizeRecheck = true;
				this.maximumHeight = value;
			}
		}
	}

	public readonly List<ZenmevelGridCell> Cells = new List<ZenmevelGridCell>();
	private int minimumHeight = 0;
	private int maximumHeight = 500;
	private int effectiveHeight = 0;
	public int EffectiveHeight { get { return this.effectiveHeight; } }

    public ZenmevelGridRow(int RowIndex, ZenmevelGrid Table) {
		this.Table = Table;
		this.RowIndex = RowIndex;
	}

	/// <summary>
	/// The new cell's column is the current cell count, so cells fill columns in the order they are
	/// added.
	/// </summary>
	public ZenmevelGridCell AddCell( string Text, bool IsBold = false ) {
		Table.NeedsSizeRecheck = true;
		ZenmevelGridCell cell = new ZenmevelGridCell(this.Cells.Count, this.RowIndex, this.Table, Text, IsBold);
		this.Cells.Add( cell );
		return cell;
	}
	public ZenmevelGridCell AddCell(GameImage Image) {
		Table.NeedsSizeRecheck = true;
		ZenmevelGridCell cell = new ZenmevelGridCell(this.Cells.Count, this.RowIndex, this.Table, Image);
		this.Cells.Add(cell);
		return cell;
	}
	/// <summary>
	/// Each cell already clamps itself to the row limits, and the row clamps its own height again;
	/// with no cells the result is 0 raised to the minimum.
	/// </summary>
	public void RecalculateSizes() {
		this.effectiveHeight = 0;
		ZenmevelGridCell cell;
		for ( int i = 0; i < this.Cells.Count; i++ ) {
			cell = this.Cells[i];
			cell.RecalculateSize();
			if ( this.effectiveHeight < cell.EffectiveHeight )
				this.effectiveHeight = cell.EffectiveHeight;
		}
		if ( this.effectiveHeight < this.minimumHeight )
			this.effectiveHeight = this.minimumHeight;
		if ( this.effectiveHeight > this.maximumHeight )
			this.effectiveHeight = this.maximumHeight;
	}

	public void Render( Rect RowInnerRect, bool MouseCursorOnRow, int CursorXWithinRow ) {
		// Example: with inner x 10, no scroll and column widths 100 and 80, the first cell starts
		// at 11 and the second at 112, since each column advances by its width plus a one-pixel
		// divider.
		float x = RowInnerRect.x;
		ZenmevelGridCell cell;
		ZenmevelGridColumnDefinition definition;
		Rect renderRect = new Rect();
		// Stops when either the columns or the cells run out, and breaks early once the next
		// column would start at or past the right edge.
		for ( int i = 0; i < this.Table.ColumnDefinitions.Count && i < this.Cells.Count; i++ ) {
			cell = this.Cells[i];
			definition = this.Table.ColumnDefinitions[i];
			if ( cell != null ) {
				renderRect.x = (float)x - this.Table.ScrollPosition.x + 1; //move it over by 1 pixel to accommodate the pixel for the cell
				renderRect.y = RowInnerRect.y;
				renderRect.width = (float)definition.EffectiveWidth;
				renderRect.height = (float)this.EffectiveHeight;
				cell.Render( renderRect );
				// The mouseover delegate receives the row and column whose horizontal span
				// contains the cursor.
				if ( MouseCursorOnRow && this.Table.OverallMouseoverDelegate != null && CursorXWithinRow >= renderRect.xMin && CursorXWithinRow <= renderRect.xMax ) {
					this.Table.OverallMouseoverDelegate( this.RowIndex, i );
				}
			}
			x += definition.EffectiveWidth + 1; //one pixel for the line
			if ( x - this.Table.ScrollPosition.x >= RowInnerRect.xMax )
				break;
		}
	}
}
