/// <summary>
/// Draws a clickable button through Unity's immediate-mode GUI and, rather than calling the click
/// callback during drawing, hands it to the GUI manager to be called later. Each Render call first
/// decides whether a click happened, using either normal or repeat button mode. It then draws
/// centred text, an optional style box and an optional centred texture, and finishes with the
/// mouseover check. The text position is measured once and cached until SetText clears it.
/// IsMouseDown carries the press state from one Render call to the next.
/// </summary>
public class ZenmevelButton : AbstractZenmevelControl
{
    public const int DEFAULT_LINE_HEIGHT = 26; //like a menu entry line
    public const int DEFAULT_FULL_BUTTON_WIDTH = 190;
    public const int DEFAULT_FULL_BUTTON_HEIGHT = 40;

    public const int FREESTANDING_SPACER_X = 45;
    public const int FREESTANDING_SPACER_Y = 15;
    public const int FREESTANDING_LARGE_WIDTH = 200;
    public const int FREESTANDING_LARGE_HEIGHT = 60;
    public const int FREESTANDING_SMALL_WIDTH = 134;
    public const int FREESTANDING_SMALL_HEIGHT = 44;

    #region properties and accessors
    private string text;

    public IGameImage OverlayImage;
    public bool ShowStyleAsOverlayAndUnderlay = false;
    
    //the substyle of GUI skin that we want to override the defaults with (so you can have several of them)
    public UnityEngine.GUIStyle Style = null;
    public UnityEngine.Color TextColor = ColorMath.AlmostWhite;
    /// <summary>
    /// -100000 marks the offset as not yet measured; Render recomputes it whenever X equals this
    /// value.
    /// </summary>
    public ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);

    public FontType FontType = FontType.LightNormal;
    public bool IsRepeatButton = false;
    /// <summary>
    /// Set on every accepted click, and the fallback MouseDown check ignores presses while it is
    /// true. Normal buttons clear it on any render without a click; repeat buttons clear it only
    /// when the click is seen on a MouseUp event.
    /// </summary>
    public bool IsMouseDown = false;
    #region get/set
    public string GetText()
    {
        return text;
    }
    public void SetText( string NewText )
    {
        this.text = NewText;
        // Resetting to the marker makes the next Render re-measure and re-centre the new text.
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }
    #endregion
    #endregion

    #region positioning
    public void RevertTextColorToDefault()
    {
        this.TextColor = ColorMath.AlmostWhite;
    }
    #endregion

    #region onclick events
    /// <summary>
    /// Not invoked here; Render queues it with ZenmevelGUIManager.SetClickDelegateToBeCalled.
    /// </summary>
    ZenmevelButtonClickDelegate clickDelegate = null;
    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate )
    {
        clickDelegate = NewClickDelegate;
    }
    #endregion

    #region render
    public override void Render( UnityEngine.Rect ParentBounds, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft )
    {
        UnityEngine.Rect buttonArea = this.GetBounds( ParentBounds );

        {
            bool buttonClicked;
            if (this.IsRepeatButton)
            {
                buttonClicked = false; //don't issue the button click on the first render in which the button has been clicked
                if (this.Style != null)
                    buttonClicked = UnityEngine.GUI.RepeatButton(buttonArea, "", this.Style);
                else
                    buttonClicked = UnityEngine.GUI.RepeatButton(buttonArea, "");

                if (!buttonClicked)
                {
                   
                    // If GUI.RepeatButton reports nothing, a raw MouseDown inside the button area
                    // still counts as a click, unless a press is already being held.
                    if (UnityEngine.Event.current.isMouse && UnityEngine.Event.current.type == UnityEngine.EventType.MouseDown)
                    {
                        if( !IsMouseDown )
                            buttonClicked = buttonArea.Contains(MousePositionFromTopLeft);
                    }
                }


                // A disabled button still draws and still takes part in GUI event handling, but it
                // never registers a click.
                if( !IsEnabled )
                    buttonClicked = false;

                if( buttonClicked )
                {
                    IsMouseDown = true;
                    if ( this.clickDelegate != null ) //if we've got a delegate registered on this button, remind ourselves to call that delegte later
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.clickDelegate );

                    if( UnityEngine.Event.current.type == UnityEngine.EventType.MouseUp ) //if by some chance we go through two frames while the mouse is down, clear IsMouseDown
                        IsMouseDown = false;
                }

            }
            else
            {
                buttonClicked = false; //don't issue the button click on the first render in which the button has been clicked
                if (this.Style != null)
                    buttonClicked = UnityEngine.GUI.Button(buttonArea, "", this.Style);
                else
                    buttonClicked = UnityEngine.GUI.Button(buttonArea, "");

                if (!buttonClicked)
                {
                   
                    // Same fallback as the repeat branch: a MouseDown inside the area counts
                    // unless IsMouseDown is already set.
                    if (UnityEngine.Event.current.isMouse && UnityEngine.Event.current.type == UnityEngine.EventType.MouseDown)
                    {
                        if( !IsMouseDown )
                            buttonClicked = buttonArea.Contains(MousePositionFromTopLeft);
                    }
                }


                if( !IsEnabled )
                    buttonClicked = false;

                // In this branch IsMouseDown is cleared on any render without a click, which
                // re-arms the MouseDown fallback.
                if( buttonClicked )
                {
                    IsMouseDown = true;
                    // A click plays "ButtonClick" only when a delegate is registered and "Buzz"
                    // otherwise; the repeat branch plays no sound.
                    if ( this.clickDelegate != null ) //if we've got a delegate registered on this button, remind ourselves to call that delegte later
                    {
                        Game.Instance.PlaySound("ButtonClick", SoundType.Interface);
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.clickDelegate );
                    }
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                else
                    IsMouseDown = false;
            }
        }

        if ( this.text != null && this.text.Length > 0 )
        {
            // Centres the text inside childBounds, for example 190x40 bounds with text measuring
            // 100x20 give an offset of (45, 10). The offset is cached, so later width or height
            // changes do not move the text until SetText is called.
            if ( this.FontDrawOffset.X == -100000 )
            {
                ZenmevelSize fontSize = Game.Instance.renderer.MeasureGUIText( this.text, this.FontType );

                this.FontDrawOffset = ZenmevelPoint.Create( (int)UnityEngine.Mathf.Round((this.childBounds.width - fontSize.Width) / 2), (int)UnityEngine.Mathf.Round((this.childBounds.height - fontSize.Height) / 2) );
            }

            Game.Instance.renderer.DrawGUIText( this.text, (int) UnityEngine.Mathf.Round( buttonArea.x + this.FontDrawOffset.X ), (int) UnityEngine.Mathf.Round( buttonArea.y + this.FontDrawOffset.Y ), 1000, 1000, this.TextColor, this.FontType );
        }
        // Drawn after the text, so the style box covers it, while the button call above has
        // already drawn the same style underneath.
        if( this.ShowStyleAsOverlayAndUnderlay && this.Style != null )
        {
            UnityEngine.GUI.Box( buttonArea, "", this.Style );
        }
        if (this.OverlayImage != null)
        {
            UnityEngine.Texture2D image = this.OverlayImage.GetTexture();
            // A missing texture only asks for a load, so the image first appears on a later
            // render.
            if (image == null)
                this.OverlayImage.CheckIfNeedsToLoad();
            else
            {
                // image.width / 2 uses integer division. A 33-pixel image in a 190-wide button
                // gives 95 - 16 = 79.
                float imageXOffset = childBounds.width / 2 - image.width / 2;
                float imageYOffset = childBounds.height / 2 - image.height / 2;

                Game.Instance.renderer.DrawGUITexture(image, buttonArea.x + imageXOffset, buttonArea.y + imageYOffset);
            }
        }

        // Runs after drawing. The delegate fires only when the mouse is inside the button and not
        // over another control's expanded dropdown popup.
        this.TryMouseoverEvent( buttonArea, MousePositionFromTopLeft );
    }
    #endregion
}
