/*
 * Holds one cell of a ZenmevelGrid, showing either text or a set of images, and keeps the size the
 * grid uses for layout. Any change to text, boldness or images marks the owning table for a size
 * recheck. RecalculateSize then measures the content, flows images into wrapped rows, and clamps
 * the result to the column's width limits and the row's height limits. Render draws the text
 * centered or as a clickable button, or draws each loaded image at the offset computed during
 * sizing. A size pass must therefore follow any image change before images are drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelGridCell {

	public readonly ZenmevelGrid Table;
	public readonly int ColumnIndex;
	public readonly int RowIndex;
	public string Text {
		get { return this.text; }
		set {
			// Only a real change marks the table and the button text for re-measuring.
			if ( this.text != value ) {
				this.Table.NeedsSizeRecheck = true;
				this.needToRemeasureButtonText = true;
				this.text = value;
			}
		}
	}
	private bool isBold = false;
	private bool needToRemeasureButtonText = false;
	public bool IsBold {
		get { return this.isBold; }
		set {
			if ( this.isBold != value ) {
				this.Table.NeedsSizeRecheck = true;
				this.needToRemeasureButtonText = true;
				this.isBold = value;
			}
		}
	}
	private string text = null;
	private List<GameImage> images = null;
	/// <summary>
	/// ImageIndex must be below GetImageCount.
	/// </summary>
	public GameImage GetImage( int ImageIndex ) {
		return this.images[ImageIndex];
	}
	public int GetImageCount() {
		if ( this.images == null )
			return 0;
		else
			return this.images.Count;
	}
	public void AddImage(GameImage Image) {
		if ( this.images == null )
			this.images = new List<GameImage>();
		this.images.Add(Image);
		this.Table.NeedsSizeRecheck = true;
	}
	public void ClearImages() {
		if ( this.images == null )
			return;
		this.images.Clear();
		this.Table.NeedsSizeRecheck = true;
	}
	public int EffectiveWidth {
		get {
			return this.effectiveWidth;
		}
	}
	public int EffectiveHeight {
		get {
			return this.effectiveHeight;
		}
	}

	public Color BackgroundColor = Color.blue;
	public Color ForegroundColor = Color.white;
	public ZenmevelButtonClickDelegate ClickDelegate = null;
	public bool ShouldDrawAsButton = false;

	/// <summary>
	/// Defaults until RecalculateSize runs; every pass first resets both to 4.
	/// </summary>
	private int effectiveWidth = 300;
	private int effectiveHeight = 50;

	/// <summary>
	/// The far-off value marks an offset not yet computed; Render fills it the first time the cell
	/// draws as a button.
	/// </summary>
	private ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );

	/// <summary>
	/// Position of each image relative to the cell's inner rectangle, one entry per image in the
	/// same order.
	/// </summary>
	private List<Rect> imageRectangles = null;
	
    /// <summary>
    /// Creating a cell also marks the table for a size recheck.
    /// </summary>
    public ZenmevelGridCell(int ColumnIndex, int RowIndex, ZenmevelGrid Table, string Text, bool IsBold) {
		this.ColumnIndex = ColumnIndex;
		this.RowIndex = RowIndex;
		this.Table = Table;
		this.text = Text;
		this.isBold = IsBold;
		this.Table.NeedsSizeRecheck = true;
	}
	public ZenmevelGridCell( int ColumnIndex, int RowIndex, ZenmevelGrid Table, GameImage Image ) {
		this.ColumnIndex = ColumnIndex;
		this.RowIndex = RowIndex;
		this.Table = Table;
		AddImage( Image );
		this.Table.NeedsSizeRecheck = true;
	}
	public FontType GetFont() {
		if ( this.isBold )
			return this.Table.FontBold;
		else
			return this.Table.FontNormal;
	}
	public void RecalculateSize() {
		this.effectiveWidth = 4;
		this.effectiveHeight = 4;
		ZenmevelGridColumnDefinition definition = this.Table.ColumnDefinitions[this.ColumnIndex];
		ZenmevelGridRow row = this.Table.Rows[this.RowIndex];
		if ( this.images != null && this.images.Count > 0 ) {
			if ( this.imageRectangles == null )
				this.imageRectangles = new List<Rect>();
			else
				this.imageRectangles.Clear();
			int curWidth = 0;
			int curMaxHeight = 0;
			GameImage image;
			Rect rect = new Rect();
			// Images wrap like words: each sits one pixel after the previous, and a new row starts
			// when the next image would pass the column maximum. With maximum 50 and three 20x10
			// images, the first two land at x 0 and 21 on y 4. The third would end at 63, so it
			// wraps to x 0, y 15, giving width 42 and height 26.
			for ( int i = 0; i < this.images.Count; i++ ) {
				image = this.images[i];
				rect.width = (float)image.SpriteWidth;
				rect.height = (float)image.SpriteHeight;
				//move it over by one pixel to account for the empty separation pixel
				if ( curWidth != 0 && curWidth + 1 + image.SpriteWidth > definition.MaximumWidth ) {
					// A wrap closes the current row: its width is kept if it is the widest so far,
					// and the height grows by the row's tallest image plus one pixel.
					if ( this.effectiveWidth < curWidth )
						this.effectiveWidth = curWidth;
					this.effectiveHeight += (curMaxHeight + 1);
					curWidth = 0;
					curMaxHeight = 0;
					rect.x = (float)(curWidth);
					rect.y = (float)(this.effectiveHeight);
					curWidth = image.SpriteWidth + 1;
					curMaxHeight = image.SpriteHeight;
				} else {
					rect.x = (float)curWidth;
					rect.y = (float)this.effectiveHeight;
					curWidth += image.SpriteWidth + 1;
					if ( curMaxHeight < image.SpriteHeight )
						curMaxHeight = image.SpriteHeight;
				}
				this.imageRectangles.Add(rect);
			}
			if ( this.effectiveWidth < curWidth )
				this.effectiveWidth = curWidth;
			// Adds the height of the final row, which the loop never closes.
			if ( curMaxHeight != 0 )
				this.effectiveHeight += (curMaxHeight + 1);
		} else if ( this.text != null ) {
			// Text wraps at the column's maximum width; a cell with a click delegate gets 8 extra
			// pixels in each dimension.
			ZenmevelSize Size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.GetFont(), definition.MaximumWidth );
			this.effectiveWidth = Size.Width;
			this.effectiveHeight = Size.Height;
            if ( this.ClickDelegate != null ) {
				this.effectiveWidth += 8;
				this.effectiveHeight += 8;
			}
		}
		// Column limits bound the width and row limits bound the height, whichever kind of content
		// was measured.
		if ( this.effectiveWidth < definition.MinimumWidth )
			this.effectiveWidth = definition.MinimumWidth;
		if ( this.effectiveWidth > definition.MaximumWidth )
			this.effectiveWidth = definition.MaximumWidth;

		if ( this.effectiveHeight < row.MinimumHeight )
			this.effectiveHeight = row.MinimumHeight;
		if ( this.effectiveHeight > row.MaximumHeight )
			this.effectiveHeight = row.MaximumHeight;
	}

	//the inner rectangle is where we are actually allowed to draw, and which subtracts out the borders of this object
	public void Render( Rect CellInnerRect ) {
		// Text takes precedence over images when a cell has both.
		if ( this.text != null && this.text.Length > 0 ) {
			FontType fontType = this.GetFont();
			ZenmevelSize Size = Game.Instance.renderer.MeasureGUIText( this.Text, fontType );
			// Centered horizontally, but text wider than the cell starts at its left edge instead.
			int x = Mathf.RoundToInt( CellInnerRect.x + (CellInnerRect.width - Size.Width)/2);
			if (x < CellInnerRect.x)
				x = Mathf.RoundToInt(CellInnerRect.x);
			int y = Mathf.RoundToInt(CellInnerRect.y);
			if (this.ClickDelegate != null || this.ShouldDrawAsButton) {
				Rect ourRect = new Rect(CellInnerRect.x, CellInnerRect.y, CellInnerRect.width, CellInnerRect.height);
				// The button has no label of its own, and a press counts only while the table is
				// enabled. The cell's own delegate takes precedence over the table-wide one, which
				// receives the row and column.
				bool pressedButton = GUI.Button(ourRect, "") && Table.IsEnabled;
				if (pressedButton) {
					Game.Instance.PlaySound("ButtonClick", SoundType.Interface);
					if (this.ClickDelegate != null)
						this.ClickDelegate();
					else if (Table.OverallClickDelegate != null)
						Table.OverallClickDelegate(RowIndex, ColumnIndex);
				}
				// The offset centers the text in the button rectangle and is recomputed when no
				// offset is cached yet or when the text or boldness has changed.
				if (this.FontDrawOffset.X == -100000 || this.needToRemeasureButtonText) {
					this.FontDrawOffset = ZenmevelPoint.Create(Mathf.RoundToInt((ourRect.width - Size.Width) / 2), Mathf.RoundToInt((ourRect.height - Size.Height) / 2));
				}
				Game.Instance.renderer.DrawGUIText( this.text, Mathf.RoundToInt(ourRect.x + this.FontDrawOffset.X), Mathf.RoundToInt(ourRect.y + this.FontDrawOffset.Y), 
                    CellInnerRect.width, CellInnerRect.height, this.ForegroundColor, fontType );
			} else {
				Game.Instance.renderer.DrawGUIText( this.text, x, y, 
                    CellInnerRect.width, CellInnerRect.height, this.ForegroundColor, fontType ); 
			}
		} else if (this.images != null && this.images.Count > 0) {
			if ( this.imageRectangles == null )
				this.imageRectangles = new List<Rect>();
			Rect screenRect = CellInnerRect;
			Rect imageRect;
			GameImage image;
			for (int i = 0; i < this.images.Count; i++) {
				image = this.images[i];
				// An image whose texture is not loaded yet is queued for loading and skipped on
				// this frame.
				if ( image.Texture == null ) {
					image.QueueForLoading();
				} else {
					// Placement comes from the rectangles RecalculateSize laid out, offset by the
					// cell's position.
					imageRect = this.imageRectangles[i];
					screenRect.x = CellInnerRect.x + imageRect.x;
					screenRect.y = CellInnerRect.y + imageRect.y;
					screenRect.width = image.SpriteWidth;
					screenRect.height = image.SpriteHeight;
					if (screenRect != ZenmevelRectangle.UnityRect_Empty)
						Game.Instance.renderer.DrawGUIImage(image, screenRect, ScaleMode.ScaleAndCrop, true);
				}
				
			}
		}
	}
}
