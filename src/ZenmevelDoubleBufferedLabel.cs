using UnityEngine;

/// <summary>
/// Similar to Zenmevel Label in most ways, but for text that gets updated often, this goes ahead and double-buffers the text, so that it doesn't need to run GUI text 
/// code every frame
/// </summary>
public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl
{
    # region fields

    private FontType fType;

    public Rect innerRect;
    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    public bool UseScrolling = false;
    public bool ScrollToBottomOnNextDraw = false;
    public bool CenterHorizontally = false;
    public bool CenterVertically = false;
	public Color InnerColor = ColorMath.AlmostWhite;

    /// <summary>
    /// Callers write the text into this buffer; a draw reads it and resets it for the next update.
    /// </summary>
    public ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();

    private Texture2D texture = null;

	public int TextureOffsetX = 0;
	public int TextureOffsetY = 0;

    #endregion

    #region constructor
    public ZenmevelDoubleBufferedLabel()
	{
	}
    #endregion

    #region Accessors

    public void SetFontType(FontType NewFontType)
    {
        this.fType = NewFontType;
    }

    /// <summary>
    /// Doesn't really do much to access this -- it mostly exists so that it is available for code to be able to tell what 
    /// FontType etc it is dealing with in case it needs to replace this control with an ZenmevelLabel
    /// </summary>
    public FontType FontType
    {
        get
        {
            return this.fType;
        }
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

    #endregion

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
	{
        Rect rect = this.GetBounds( ParentBounds );

        TryMouseoverEvent(rect, MousePositionFromTopLeft);

        // Returning here also leaves the buffer unread, so its content stays for the pass that
        // does draw.
        if (!Game.IsLastOnGUICallBeforeActualRepaint && !this.UseScrolling)
        {
            //avoid drawing a large piece of scrollable but unchanging text non-scrolly multiple times per frame
            //or else, avoid drawing items twice on the first OnGUI() of the frame
            return;
        }

        if (this.UseScrolling)
        {
            this.innerRect.x = 0f;
            this.innerRect.y = 0f;
            this.scrollViewRect.width = this.innerRect.width;
            this.scrollViewRect.height = this.innerRect.height;

            if (this.ScrollToBottomOnNextDraw)
            {
                this.scrollPosition = new Vector2(this.scrollViewRect.width, this.scrollViewRect.height);
                this.ScrollToBottomOnNextDraw = false;
            }

            // As in the plain label, nothing here sets the inner size for scrolling, so it keeps
            // whatever size was last assigned, including a texture's.
            this.scrollPosition = GUI.BeginScrollView(rect, this.scrollPosition, this.scrollViewRect, false, false);
        }
        else
            this.innerRect = rect;

        if (this.texture == null)
        {
            if (!this.Buffer.GetIsEmpty())
            {
                // Reading the buffer resets it, so text drawn once must be written again before it
                // shows on a later draw.
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(this.innerRect, this.Buffer.GetStringAndResetForNextUpdate(), this.fType, this.CenterHorizontally, this.CenterVertically, this.InnerColor);
            }
        }
		else
		{
			if(this.CenterHorizontally)
                this.innerRect.x += (this.innerRect.width - (float)this.texture.width) / 2f;

			if(this.CenterVertically)
                this.innerRect.y += (this.innerRect.height - (float)this.texture.height) / 2f;

            this.innerRect.x += this.TextureOffsetX;
            this.innerRect.y += this.TextureOffsetY;

            this.innerRect.height = this.texture.height;
            this.innerRect.width = this.texture.width;
            
            Game.Instance.renderer.DrawGUITexture(this.texture, this.innerRect);
		}

		if(this.UseScrolling)
			GUI.EndScrollView();

	}
}
