using System;
using UnityEngine;

/// <summary>
/// Popup that asks for one line of text, held as a single shared instance like ChatPopup. Show
/// sets the prompt and the delegate that receives the typed text when OK is clicked; Cancel
/// closes the popup without calling it.
/// </summary>
public class TextboxInputPopup : AbstractZenmevelWindow
{
    public static TextboxInputPopup Instance = new TextboxInputPopup();

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    public string Content = "";
    private ContextMenuCaptureTextInputDelegate textReceivingDelegate = null;

    private TextboxInputPopup()
        : base(WindowOrderTier.Top)
    {
        IsPaletteStyleWindow = true;
        CountsAsMainMenuWindow = false;
        AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        Content = "";
        textReceivingDelegate = null;
    }

    protected override void SubclassInit()
    {
        label = this.AddLabel(20, 20, Content);
        IsAlwaysOnTop = true;
        CanBeAutoClosed = false;

        //we'll set our positions after we know the size of our text above
        txtInput = AddTextbox(300, 26, "");
        txtInput.ShouldCaptureAllInputWhileDisplayed = true;
        txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        BeginRow();
        btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), TextboxInputPopup_Cancel);
        btnConfirm = AddButton(200, 26, Language.Current.GetValue("OK"), TextboxInputPopup_Confirm);
        EndRow();

        SetFromControls();
        CenterWindow();
    }

    public void TextboxInputPopup_Cancel()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void TextboxInputPopup_Confirm()
    {
        // The popup closes before the delegate runs, so the delegate may show it again.
        ShouldBeDrawnNextGUIFrame = false;
        if (textReceivingDelegate != null)
            textReceivingDelegate(txtInput.GetText());
    }

    protected override void SubclassPreShow()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(this.Content, 450, FontType.LightNormal);
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText(this.Content, FontType.LightNormal);

        // Stacks the textbox under the label's measured height, and the buttons under the textbox,
        // 10 apart.
        txtInput.childBounds.y = label.childBounds.yMax + 10;
        txtInput.childBounds.x = label.childBounds.x;

        btnConfirm.childBounds.y = txtInput.childBounds.yMax + 10;
        btnCancel.childBounds.y = txtInput.childBounds.yMax + 10;

        SetFromControls();

        txtInput.childBounds.x = (this.Bounds.width - (txtInput.childBounds.width)) / 2;
        btnCancel.childBounds.x = (this.Bounds.width - (btnConfirm.childBounds.width) - (btnCancel.childBounds.width) - 10) / 2;
        btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 10;
    }

    protected override bool SubclassPreRender()
    {
        // Centred again every frame because the size changes with the prompt set by each Show.
        CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show(string Content, ContextMenuCaptureTextInputDelegate TextReceivingDelegate)
    {
        this.Content = Content;
        this.textReceivingDelegate = TextReceivingDelegate;
        // The controls must exist before the textbox can be cleared and focused.
        if (!HasInitialized)
            PreShow();
        ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
        ShouldBeDrawnNextGUIFrame = true;
        txtInput.SetText("");
        txtInput.SetFocus();
    }
}
