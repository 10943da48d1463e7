/*
 * Runs a single shared modal popup that shows a message with a confirm button, a cancel button and
 * an optional third button. Show stores the message, the click callbacks and the button captions,
 * records the other windows then marked to draw, and marks the popup to draw. The pre-show hook
 * sizes the label to the measured text, stacks the buttons under it and centers them, and the
 * window is recentered before each render. Each click handler runs its callback and then hides the
 * popup, unless a confirm callback asks it to stay.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmPopup : AbstractZenmevelWindow
{
    private ZenmevelLabel label;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    private ZenmevelButton btnThirdOption;
    public  string Content = "";
    public  ZenmevelButtonClickDelegate ConfirmClickedDelegate = null;
    private ZenmevelButtonClickDelegate CancelClickedDelegate = null;
    private ZenmevelButtonClickDelegate ThirdOptionClickedDelegate = null;
    public bool ShouldStayShowingAfterProcessingConfirmClick = false;
    /// <summary>
    /// Refilled on each Show with every other window marked to draw next frame, and emptied on a
    /// new game.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// Created eagerly; the constructor is private, so this is the only instance.
    /// </summary>
    public static ConfirmPopup Instance = new ConfirmPopup();
    private ConfirmPopup() : base( WindowOrderTier.Bottom )
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsInterruptWindow = true;
        this.IsCenteredDarkness = true;
    }
    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = "";
        this.windowsVisibleOnLastShow.Clear();
    }
    protected override void SubclassInit()
    {
        // The label starts with whatever Content holds at init; PerformLayoutFromContent later
        // resets its text and size.
        this.label = this.AddLabel( 20, 20, Content );
        this.btnConfirm = this.AddButton( 200, 26, Language.Current.GetValue( "OK" ), HandleConfirmClick );
        this.btnCancel = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), HandleCancelClick );
        this.btnThirdOption = this.AddButton( 200, 26, "(default)", HandleThirdOptionClick );
        this.SetFromControls();
        this.CenterWindow();
    }
    protected override void SubclassPreShow()
    {
        this.PerformLayoutFromContent();
    }
    public void PerformLayoutFromContent()
    {
        // The text is measured with 450 passed as the width, and the label takes the measured
        // size.
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Content, 450, FontType.LightNormal );
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText( Content, FontType.LightNormal );
        btnConfirm.childBounds.y = label.childBounds.yMax+10;
        btnConfirm.childBounds.x = label.childBounds.x;
        ZenmevelButton lastButton = btnConfirm;
            // The third button is shown and clickable only while a third-option callback is set.
            this.btnThirdOption.IsVisible = this.btnThirdOption.IsEnabled = !(this.ThirdOptionClickedDelegate == null);
        if ( this.btnThirdOption.IsVisible )
        {
            btnThirdOption.childBounds.y = btnConfirm.childBounds.yMax + 10;
            btnThirdOption.childBounds.x = btnConfirm.childBounds.x;
            lastButton = btnThirdOption;
        }
        // Cancel goes 10 below the last visible button: if the label ends at y 60, confirm sits at
        // 70 and ends at 96, the third button sits at 106 and ends at 132, and cancel sits at 142,
        // or at 106 with no third button.
        btnCancel.childBounds.y = lastButton.childBounds.yMax+10;
        btnCancel.childBounds.x = lastButton.childBounds.x;
        // Runs after all positions are set and before Bounds.width is read for the centering
        // below.
        SetFromControls();
        // Horizontal centering: a window 300 wide and a button 200 wide give x = 50.
        btnConfirm.childBounds.x = ( this.Bounds.width - btnConfirm.childBounds.width         ) / 2;
        btnCancel.childBounds.x  = ( this.Bounds.width - btnCancel.childBounds.width          ) / 2;
        if ( this.btnThirdOption.IsVisible ) this.btnThirdOption.childBounds.x = ( this.Bounds.width - this.btnThirdOption.childBounds.width ) / 2;
    }
    protected override bool SubclassPreRender()
    {
        // Recentered every frame, so a size change after the layout still leaves the popup
        // centered.
        this.CenterWindow();
        return base.SubclassPreRender();
    }
    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate = null)
    {
        this.Show( Content, ConfirmClickedDelegate, null, CancelClickedDelegate, null, null, null );
    }
    public void Show( string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, string CustomConfirmButtonContent, ZenmevelButtonClickDelegate CancelClickedDelegate, string CustomCancelButtonContent, ZenmevelButtonClickDelegate ThirdOptionClickedDelegate, string CustomThirdOptionButtonContent )
    {
        // While the popup is already showing, a new request is ignored, so the visible message and
        // its callbacks are not replaced.
        if ( !this.ShouldBeDrawnNextGUIFrame )
        {
            // Forces the first-time setup so the buttons exist before their captions are set
            // below.
            if ( !this.HasInitialized )
                this.PreShow();
            // Only windows other than this popup are recorded.
            this.windowsVisibleOnLastShow.Clear();
            foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
                if ( window.ShouldBeDrawnNextGUIFrame && window != this )
                    this.windowsVisibleOnLastShow.Add( window );
            this.Content = Content;
            this.ConfirmClickedDelegate = ConfirmClickedDelegate;
            this.CancelClickedDelegate = CancelClickedDelegate;
            this.ThirdOptionClickedDelegate = ThirdOptionClickedDelegate;
            // A null caption falls back to the localized default for that button.
            if ( CustomConfirmButtonContent == null ) this.btnConfirm.SetText      ( Language.Current.GetValue( "OK"      ) );
            else                                      this.btnConfirm.SetText      ( CustomConfirmButtonContent              );
            if ( CustomCancelButtonContent == null ) this.btnCancel.SetText        ( Language.Current.GetValue( "Cancel"  ) );
            else                                     this.btnCancel.SetText        ( CustomCancelButtonContent               );
            if ( CustomThirdOptionButtonContent == null ) this.btnThirdOption.SetText( "(default)"                          );
            else                                          this.btnThirdOption.SetText( CustomThirdOptionButtonContent      );
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    public void HandleConfirmClick()
    {
        // Ignores clicks that arrive while the popup is hidden.
        if (!this.ShouldBeDrawnNextGUIFrame)
            return;
        // Cleared before the callback, so the callback can set it to keep the popup open; it is
        // cleared again afterward so the request covers only this click.
        this.ShouldStayShowingAfterProcessingConfirmClick = false;
        if (this.ConfirmClickedDelegate != null)
            this.ConfirmClickedDelegate();
        if ( this.ShouldStayShowingAfterProcessingConfirmClick )
            this.ShouldStayShowingAfterProcessingConfirmClick = false;
        else
            this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void HandleCancelClick()
    {
        if (!this.ShouldBeDrawnNextGUIFrame)
            return;
        if (this.CancelClickedDelegate != null)
            this.CancelClickedDelegate();
        // The popup hides after the callback runs, whether or not a callback is set.
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void HandleThirdOptionClick()
    {
        if (!this.ShouldBeDrawnNextGUIFrame)
            return;
        if (this.ThirdOptionClickedDelegate != null)
            this.ThirdOptionClickedDelegate();
        this.ShouldBeDrawnNextGUIFrame = false;
    }
}
