using System;
using Zenmevel.Universal;
using Zenmevel.HotM.ExternalVis;
using UnityEngine;


/// <summary>
/// Holds one line of GUI text with its measured size. LastActualWidth caches the draw width, and
/// 10000 in it means no width could be worked out yet.
/// </summary>
public class TextLine{
public string DrawnText;
	public FontType DrawnFontType;
	public Color InnerColor;
	public string Descriptor = "";
	public ZenmevelSize TextSize;
	public string AddedText = "";
	public bool DropsToNextLine = true;
	public int MaxTextWidth = 750;
	public bool IsNew = false;
	public bool IsDisplayUntilSet = false;
	public DateTime DisplayUntil = DateTime.Now;
	public ForegroundUnitType UnitType;
	public int UnitTypePurposeID = 0;
	public ZenmevelControlMouseoverDelegate MouseoverDelegate = null;
	public ZenmevelButtonClickDelegate ClickDelegate = null;
	private bool wasManuallySet = false;
	
	public int LastActualWidth = 0;
	public string LastAddedText = "";

	public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor ) : 
			this( Descriptor, DrawnText, DrawnFontType, InnerColor, true )
	{
	}
	/// <summary>
	/// The bool DropsToNextLine is used by LabelA when it is split up into different spans. If you want every sentence to be a separate line in a LabelA control, then each TextLine should have DropsToNextLine set to true
	/// </summary>
	public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, bool DropsToNextLine ) {
		this.Descriptor = Descriptor;
		this.DrawnText = DrawnText;
		this.DrawnFontType = DrawnFontType;
		this.InnerColor = InnerColor;
		this.DropsToNextLine = DropsToNextLine;
		// An empty string is never measured: it gets a zero-width, 24-high size and MaxTextWidth
		// drops to 0, so any later text is measured without wrapping.
		if ( this.DrawnText == "" ) {
			TextSize = ZenmevelSize.Create( 0, 24 );
			MaxTextWidth = 0;
		} else {
			if ( MaxTextWidth > 0 )
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, MaxTextWidth, this.DrawnFontType );
			else
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, this.DrawnFontType );
		}
		// Measure before this call. SetLastActualWidth reads TextSize and MaxTextWidth, so calling
		// it first would cache a stale width.
		this.SetLastActualWidth();
	}
	public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, int MaxTextWidth ) {
		this.Descriptor = Descriptor;
		this.DrawnText = DrawnText;
		this.DrawnFontType = DrawnFontType;
		this.InnerColor = InnerColor;
		this.DropsToNextLine = true;
		this.MaxTextWidth = MaxTextWidth;
		if ( this.DrawnText == "" ) {
			TextSize = ZenmevelSize.Create( 0, 24 );
			this.MaxTextWidth = 0;
		} else {
			if ( this.MaxTextWidth > 0 )
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, this.MaxTextWidth, this.DrawnFontType );
			else
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, this.DrawnFontType );
		}
		this.SetLastActualWidth();
	}
	/// <summary>
	/// This constructor measures nothing. TextSize is fixed at 650 by 18 and DrawnText stays null,
	/// so Render draws only AddedText.
	/// </summary>
	public TextLine( ForegroundUnitType UnitType, int UnitTypePurposeID, Color InnerColor ) {
		this.UnitType = UnitType;
		this.UnitTypePurposeID = UnitTypePurposeID;
		this.TextSize = ZenmevelSize.Create( 650, 18 );
		this.InnerColor = InnerColor;
	}
	public void SetDrawnText( string NewText ) {
		// The flag is set even when the text is unchanged. After that, a line with no MaxTextWidth
		// still gets a real width instead of the 10000 fallback.
		wasManuallySet = true;
		if ( this.DrawnText == NewText )
			return;
		this.DrawnText = NewText;
		if ( this.DrawnText == "" ) {
			TextSize = ZenmevelSize.Create( 0, 24 );
			this.MaxTextWidth = 0;
		} else {
			if ( this.MaxTextWidth > 0 )
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, this.MaxTextWidth, this.DrawnFontType );
			else
				TextSize = Game.Instance.renderer.MeasureGUIText( this.DrawnText, this.DrawnFontType );
		}
		this.SetLastActualWidth();
	}
/// <summary>
/// Below 10000 the cached width is real. Otherwise it falls back to the measured TextSize width.
/// </summary>
public int GetLastDisplayActualWidth() {
		if ( LastActualWidth < 10000 )
			return LastActualWidth;
		return TextSize.Width;
	}
	/// <summary>
	/// Width rules: with MaxTextWidth above 0, width is text + AddedText + 30, e.g. 200 + 40 + 30 =
	/// 270. With no max, a manually set line gets text + 30. Otherwise the width stays at 10000, so
	/// drawing is effectively unbounded.
	/// </summary>
	public void SetLastActualWidth() {
		LastActualWidth = 10000; //force overflow
		if ( MaxTextWidth > 0 ) {
			LastActualWidth = TextSize.Width;
			if ( AddedText != "" ) {
				LastActualWidth += Game.Instance.renderer.MeasureGUIText( AddedText, MaxTextWidth, this.DrawnFontType ).Width;
			}
			LastActualWidth += 30; //Magic Number. Safer to have too much room
		} else if ( wasManuallySet ) {
			LastActualWidth = TextSize.Width;
			LastActualWidth += 30; //Magic Number. Safer to have too much room
		}
	}

	/// <summary>
	/// A function to render a Textline
	/// </summary>
	/// <param name="X">The top left corner of the label (x-axis)</param>
	/// <param name="Y">The top left corner of the label (y-axis)</param>
	public void Render( int X, int Y ) {
		// Re-measures when nothing is cached yet or AddedText has changed. LastAddedText is never
		// written here, so while it differs from AddedText the width is re-measured on every call.
		if ( LastActualWidth == 0 || LastAddedText != AddedText )
			this.SetLastActualWidth();
		Game.Instance.renderer.DrawGUIText( this.DrawnText + this.AddedText, X, Y, LastActualWidth, 10000f, InnerColor, this.DrawnFontType );
	}
}
