/*
 * Shows a small scrolling log of recent local messages, plus an optional frame-rate line, near the
 * top right of the screen. Each frame, PerformPreGUILogic decides whether the window should show
 * and rebuilds the shared list of visible lines. SubclassPreRender then sizes and places the
 * window to fit those lines and hands the list to the button text line set built in SubclassInit.
 * A message stays visible for 10 seconds from the first frame it is processed with the HUD on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessagesWindow : AbstractZenmevelWindow
{
    public static MessagesWindow Instance = new MessagesWindow();
    private ZenmevelButtonTextlineSet buttonSet = null;


    private MessagesWindow()
        : base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
    protected override void SubclassReinitializeForNewGame()
    {
        messageTextLines.Clear();
    }

    protected override void SubclassInit()
    {
        // The line set starts at 300 by 115. Its width and height are reset from the visible lines
        // before each render.
        this.buttonSet = this.AddButtonTextlineSet(300, 115, null,
            //on click
            delegate(TextLine Item, bool IsDoubleClick)
            {
                if (Game.Instance == null) return;
                // Clicking a line whose descriptor is "E" counts as pressing Enter for the running
                // tutorial.
                if (Game.Instance.CurrentTutorial != null && Item.Descriptor == "E") Game.Instance.CurrentTutorial.OnEnterKeyPressed();
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left)
                {
                }
                else if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                {
                }
            },

            //to gui content
            delegate(TextLine Item)
            {
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                // The added text holds the debug countdown, so the drawn row and its tooltip both
                // show it when debug output is on.
                content.Text = Item.DrawnText + Item.AddedText;
                content.TextMainColor = Item.InnerColor;
                content.TextFont = Item.DrawnFontType;
                return content;
            }
            );
        buttonSet.SetItemMouseoverDelegate(
            delegate(TextLine Item)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.DrawnText + Item.AddedText, TooltipLinePriorityType.Normal);
            }
            );
        this.buttonSet.AlwaysShowScrollbar = true;
        this.buttonSet.CenterTextHorizontally = false;
        this.buttonSet.SetGetGUIStyleForItemDelegate(delegate(TextLine Item)
        {
            // Every row uses the skin's custom style at index 1.
            return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
        });
        this.SetFromControls();
    }

    public void ResetScrollPosition()
    {
        if (this.buttonSet != null) this.buttonSet.ResetScrollPosition();
    }

    public override void PerformPreGUILogic()
    {
        // Any of these states hides the window without touching the line list, so the previous
        // frame's lines remain until the next rebuild.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || Game.Instance.ActiveKeyBinds[(int)KeyBind.HotKey_HideGeneralInfoText])
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        // The galaxy map only hides the window while the matching hotkey is held.
        this.ShouldBeDrawnNextGUIFrame = !(Game.Instance.ShowGalaxyView && Game.Instance.ActiveKeyBinds[(int)KeyBind.HotKey_HideTacticalMessagesWhenGalaxyMapIsOpen]);

        if (!this.ShouldBeDrawnNextGUIFrame) return;

        // The list is rebuilt from scratch each frame. If the HUD is disabled, it stays empty and
        // the window hides.
        messageTextLines.Clear();
        if (Game.Instance.IsHUDEnabled)
        {
            if (Game.Instance.GameSettings != null && Game.Instance.GameSettings.ShowFPSInChatLog)
            {
                // The frame-rate line is created once and reused, and only its text is refreshed
                // each frame.
                if (fpsDisplayLine == null) fpsDisplayLine = new TextLine("", "", FontType.ChatText, ColorMath.White, 700);
                fpsDisplayLine.SetDrawnText(String.Format(Language.FPS, new object[] { Game.AverageFramesPerSecond.ToString( "0.0" ),
                    (DelayedRenderer.LastIndirect_RendererCount + DelayedRenderer.LastIndirect_TextCount + DelayedRenderer.LastExtraDrawCallCount ),
                    (DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount ),
                    DelayedRenderer.LastDirect_MaterialSetCount,
                    DelayedRenderer.LastIndirect_Batches,
                    DelayedRenderer.LastIndirect_BatchItems,
                    DelayedRenderer.LastDirect_Batches,
                    DelayedRenderer.LastDirect_BatchItems} ));
                messageTextLines.Add(fpsDisplayLine);
            }

            DateTime now = DateTime.Now;
            for (int i = 0; i < ZenmevelGUIManager.Instance.LocalMessages.Count; i++)
            {
                TextLine current = ZenmevelGUIManager.Instance.LocalMessages[i];
                if (current.IsNew) current.IsNew = false;
                if (current.IsDisplayUntilSet) continue;

                // Each message is timestamped only once, guarded by IsDisplayUntilSet, so its 10
                // second window starts the first frame it is seen here.
                current.DisplayUntil = DateTime.Now.AddSeconds(10);
                current.IsDisplayUntilSet = true;
            }

            TextLine currentLine = null;
            for (int i = 0; i < ZenmevelGUIManager.Instance.LocalMessages.Count; i++)
            {
                currentLine = ZenmevelGUIManager.Instance.LocalMessages[i];
                // Expired messages are skipped but stay in the manager's list.
                if (currentLine.DisplayUntil < now) continue;

                if (Game.Instance.DebugOutputOn)
                {
                    // In debug mode, a line with 7.6 seconds left shows "  8,True": the rounded
                    // remaining seconds and the timestamp flag.
                    currentLine.AddedText = "  " + Math.Round((currentLine.DisplayUntil - now).TotalSeconds, 0) + "," + currentLine.IsDisplayUntilSet;
                }
                else currentLine.AddedText = "";

                messageTextLines.Add(currentLine);
            }
        }
        // The window is drawn only when at least one line survived the filters.
        if (messageTextLines.Count == 0)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    #region Update GUI
    private static TextLine fpsDisplayLine = null;

    /// <summary>
    /// Static and shared, and filled before rendering. A new game clears it.
    /// </summary>
    static readonly List<TextLine> messageTextLines = new List<TextLine>();

    protected override bool SubclassPreRender()
    {
        float totalHeight = buttonSet.GetTotalHeightOfItems();
        // The height follows the content but is capped at 115, beyond which the always-visible
        // scrollbar takes over.
        if (totalHeight > 115) totalHeight = 115;
        buttonSet.SetHeight(totalHeight);

        int highestWidth = 30;
        TextLine current;
        for (int i = 0; i < messageTextLines.Count; i++)
        {
            current = messageTextLines[i];
            current.SetLastActualWidth();
            if (current.LastActualWidth < 10000 && current.LastActualWidth > highestWidth) highestWidth = current.LastActualWidth;
        }
        
        buttonSet.SetWidth(highestWidth + 20 + 5); //5 is for the scroll bar
        SetFromControls();
        // The window's right edge sits 10 pixels from the screen's right edge. Its top is placed
        // at 190 minus its height minus 15, so its bottom always lands at 175.
        SetPosition(Game.Instance.ActualWidth - this.Bounds.width - 10, 190 - Bounds.height - 15);
        this.buttonSet.SetItems(messageTextLines);

        return true;
    }
    #endregion
}
