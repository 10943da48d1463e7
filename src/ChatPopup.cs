/*
 * Shows a single-instance chat entry window with a text label, a textbox and Cancel/Send buttons.
 * The controls are created in SubclassInit and repositioned in SubclassPreShow. Show clears and
 * focuses the textbox only when the window is not already visible. Send, or Return in the textbox,
 * passes non-empty text to the game's in-game chat and then hides the window. A few exact messages
 * trigger extra actions before the text is sent.
 */
using System;
using UnityEngine;

public class ChatPopup : AbstractZenmevelWindow
{
    /// <summary>
    /// Only instance, since the constructor is private; every caller shares its Content and
    /// LastDrawnTime.
    /// </summary>
    public static ChatPopup Instance = new ChatPopup();

    ZenmevelLabel label;
    ZenmevelTextbox txtInput;
    ZenmevelButton btnConfirm;
    ZenmevelButton btnCancel;
    public string Content = "";
    /// <summary>
    /// Starts one minute in the past and is restamped by Show and by every SubclassPreRender, so it
    /// holds the latest time the popup was opened or drawn.
    /// </summary>
    public DateTime LastDrawnTime = DateTime.Now.AddMinutes(-1);

    private ChatPopup()
        : base(WindowOrderTier.Top)
    {
        IsPaletteStyleWindow = true;
        CountsAsMainMenuWindow = false;
        AllowsDragging = false;
        ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        Content = "";
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("WindowHeader_Chat");

        label = this.AddLabel(20, 20, Content);
        IsAlwaysOnTop = true;
        CanBeAutoClosed = false;

        // Content is cleared after the label has taken its value; SubclassPreShow later sizes and
        // fills the label from whatever Content holds at that point.
        Content = "";
        //we'll set our positions after we know the size of our text above
        txtInput = AddTextbox(300, 26, "");
        txtInput.ShouldCaptureAllInputWhileDisplayed = true;
        txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        BeginRow();
        btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), ChatPopup_Cancel);
        btnConfirm = AddButton(200, 26, Language.Current.GetValue("Send"), ChatPopup_Send);
        EndRow();

        SetFromControls();
        CenterWindow();
    }

    public void ChatPopup_Cancel()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void ChatPopup_Send()
    {
        string message = txtInput.GetText();
        // Null or empty text sends nothing, but the popup still closes below.
        if (message != null && message != "")
        {
            //standard cheatcodes 
            if (message == "grabtagyambottle")
            {
                // Marks at most one achievement per send: the loop stops at the first type not
                // already complete, so with the first two types done, only the third is marked.
                for (AchievementType type = AchievementType.Detrencher_Bronze; type < AchievementType.Length; type++)
                {
                    if (false == Achievement.GetIsAlreadyComplete(type, true))
                    {
                        Achievement.ImmediatelyMarkComplete(type);
                        break;
                    }
                }
            }
            else if (message == "talktome")
            {
                Game.Instance.SendAIVoiceCommand(AIVoiceCommand.HumanPlanetLost);
            }
            // Both special messages are still sent as ordinary chat afterwards.
            Game.Instance.ComposeAndSendIngameChat(message);
        }
        ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Return pressed in the textbox sends the message as the Send button does. The Return that
    /// opened it comes before the textbox has the keyboard and does not send.
    /// </summary>
    public override void HandleKeyDown(KeyCode KeyCode, EventModifiers EventModifiers)
    {
        if (KeyCode == KeyCode.Return && Event.current.type == EventType.KeyDown && GUIUtility.keyboardControl != 0)
            ChatPopup_Send();
    }

    protected override void SubclassPreShow()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(this.Content, 450, FontType.LightNormal);
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText(this.Content, FontType.LightNormal);

        // Stacks the controls with 10-pixel gaps: the textbox goes under the measured label and
        // the buttons under the textbox.
        txtInput.childBounds.y = label.childBounds.yMax + 10;
        txtInput.childBounds.x = label.childBounds.x;

        btnConfirm.childBounds.y = txtInput.childBounds.yMax + 10;
        btnCancel.childBounds.y = txtInput.childBounds.yMax + 10;

        SetFromControls();

        //Now that we know the real width of those buttons above, we can CENTER them
        txtInput.childBounds.x = (this.Bounds.width - (txtInput.childBounds.width)) / 2;
        btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 10;
        // Centers both 200-wide buttons plus their 10-pixel gap; for a 500-wide window, x = (500 -
        // 200 - 200 - 10) / 2 = 45.
        btnCancel.childBounds.x = (this.Bounds.width - (btnConfirm.childBounds.width) - (btnCancel.childBounds.width) - 10) / 2;
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        LastDrawnTime = DateTime.Now;
        return base.SubclassPreRender();
    }

    public void Show()
    {
        LastDrawnTime = DateTime.Now;
        // A repeated Show while the popup is visible only refreshes LastDrawnTime and keeps the
        // typed text.
        if (ShouldBeDrawnNextGUIFrame == false)
        {
            if (!HasInitialized)
                PreShow();
            ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
            ShouldBeDrawnNextGUIFrame = true;
            txtInput.SetText("");
            txtInput.SetFocus();
        }
    }
}
