/*
 * Draws either a text string or a texture inside bounds taken from the parent, optionally wrapped
 * in a scroll view. When scrolling is on, SetText measures the wrapped text and stores the size in
 * innerRect, and Render uses that as the scroll view's content area. Without scrolling, Render
 * replaces innerRect with the control's own bounds on each draw. UseScrolling and childBounds must
 * be set before SetText, or the content area is not sized. A texture, once set, is drawn in place
 * of the text.
 */
using UnityEngine;

public class ZenmevelLabel : AbstractZenmevelControl
{
	private string text;
	private FontType fType;

	public Rect innerRect;
	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	public bool UseScrolling = false;
    public bool ScrollToBottomOnNextDraw = false;
	public bool CenterHorizontally = false;
	public bool CenterVertically = false;
	public Color InnerColor = ColorMath.AlmostWhite;

	private Texture2D texture = null;
	/// <summary>
	/// Each step halves the drawn texture size by a right shift, e.g. 256 with a shift of 2 draws
	/// at 64.
	/// </summary>
	public int TextureScaleDownShift = 0;
    public int TextureOffsetX = 0;
    public int TextureOffsetY = 0;
    public GUIStyle CustomBoxStyle = null;

    /// <summary>
    /// This is mostly useful for one-line text.
    /// </summary>
    public int MaximumWidthForAutosizeToText = -1;

	public ZenmevelLabel()
	{
	}

	public void SetText( string NewText)
	{
        SetText(NewText, this.fType);
	}

    public void SetText( string NewText, FontType FType)
    {
        this.text = NewText;
        this.fType = FType;

        // The text is measured 20 pixels narrower than the bounds, the same width used for
        // innerRect, so the measured height matches how the text will wrap; 10 pixels are added to
        // the height.
        if (UseScrolling)
        {
            this.innerRect.width = this.childBounds.width - 20f;
            this.innerRect.height = (float)Game.Instance.renderer.MeasureGUIText(text, Mathf.RoundToInt(this.childBounds.width - 20f), this.fType).Height + 10;
        }
    }

	public string GetText()
	{
        return this.text;
	}

	public FontType FontType
	{
		get
		{
			return this.fType;
		}
	}

    /// <summary>
    /// This method exists mostly so that we can really easily replace this control with the double buffered version, and have things still work.
    /// </summary>
    public ZenmevelSize GetTextSize()
    {
        return ZenmevelGUIManager.Instance.MeasureTextViaRenderer(text, this.FontType);
    }

    /// <summary>
    /// Will adjust the childBounds of this control to exactly match the size of the text contained within it
    /// </summary>
    public void AutosizeToText()
    {
        ZenmevelSize size;
        // The default of -1, or any value of zero or less, measures the text with no width limit
        // through GetTextSize.
        if (this.MaximumWidthForAutosizeToText > 0)
            size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( text, this.fType, this.MaximumWidthForAutosizeToText );
        else
            size = GetTextSize();
        this.childBounds.width = size.Width;
        this.childBounds.height = size.Height;
    }

    public Texture2D GetTexture()
    {
        return this.texture;
    }

    public void SetTexture(Texture2D NewTexture)
	{
        this.texture = NewTexture;
	}

    public void ResetScrolling()
    {
        this.scrollPosition.x = 0;
        this.scrollPosition.y = 0;
    }

	public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
	{
        Rect rect = this.GetBounds( ParentBounds );

        TryMouseoverEvent(rect, MousePositionFromTopLeft);

        // Scrolling labels are still drawn on every OnGUI call.
        if (!Game.IsLastOnGUICallBeforeActualRepaint && !this.UseScrolling)
        {
            //avoid drawing a large piece of scrollable but unchanging text non-scrolly multiple times per frame
            //or else, avoid drawing items twice on the first OnGUI() of the frame
            return;
        }

        // The box is drawn with an empty string as a background, then the content rect is inset by
        // 4 pixels on every side, e.g. 100x40 becomes 92x32.
        if (this.CustomBoxStyle != null)
        {
            GUI.Box(rect, "", this.CustomBoxStyle);

            rect.x += 4;
            rect.y += 4;
            rect.width -= 8;
            rect.height -= 8;
        }


        if (this.UseScrolling)
        {
            // In scroll mode innerRect is the content rect, so it starts at the scroll view's own
            // origin; its size comes from SetText.
            this.innerRect.x = 0f;
            this.innerRect.y = 0f;
            this.scrollViewRect.width = this.innerRect.width;
            this.scrollViewRect.height = this.innerRect.height;

            if (this.ScrollToBottomOnNextDraw)
            {
                // The content size is used as a position at the end of the content, so the view
                // opens at the bottom; the flag is cleared so this happens only once.
                this.scrollPosition = new Vector2(this.scrollViewRect.width, this.scrollViewRect.height);
                this.ScrollToBottomOnNextDraw = false;
            }

            // The returned position is stored back so the user's scrolling is kept between frames.
            this.scrollPosition = GUI.BeginScrollView(rect, this.scrollPosition, this.scrollViewRect, false, false);
        }
        else
            this.innerRect = rect;

        if (this.texture == null)
        {
            if (!string.IsNullOrEmpty(this.text))
            {
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(this.innerRect, this.text, this.fType, this.CenterHorizontally, this.CenterVertically, this.InnerColor);
            }
        }
		else
		{
			int width = this.texture.width;
			int height = this.texture.height;

			if(this.TextureScaleDownShift > 0){
				width = width >> this.TextureScaleDownShift;
				height = height >> this.TextureScaleDownShift;
			}

			// Centering adds half the spare space, e.g. a 200-wide rect and a 64-wide texture move
			// x by 68.
			if(this.CenterHorizontally)
                this.innerRect.x += (this.innerRect.width - (float)width) / 2f;

			if(this.CenterVertically)
                this.innerRect.y += (this.innerRect.height - (float)height) / 2f;

            this.innerRect.x += this.TextureOffsetX;
            this.innerRect.y += this.TextureOffsetY;

			this.innerRect.width = width;
			this.innerRect.height = height;

			// With a shift set, ScaleToFit shrinks the whole texture into the smaller rect instead
			// of drawing it at full size.
			if(this.TextureScaleDownShift > 0)
                Game.Instance.renderer.DrawGUITexture(this.texture, this.innerRect, ScaleMode.ScaleToFit, true);
			else
                Game.Instance.renderer.DrawGUITexture(this.texture, this.innerRect);
		}

		// Closes the scroll view opened above, under the same flag.
		if(this.UseScrolling)
			GUI.EndScrollView();


	}
}
