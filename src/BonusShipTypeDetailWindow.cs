/*
 * A single shared lobby panel that lists the stat text lines of BonusShipPrototype.
 * PerformPreGUILogic shows it only while in the lobby, with a prototype set and LobbyOptions
 * visible. On each repaint it collects the unit's text lines and draws them one below the other.
 * It then sets its height to fit them and moves to LobbyOptions' top-left corner, pushed up if it
 * would run past the screen bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusShipTypeDetailWindow : AbstractZenmevelWindow
{
    public static BonusShipTypeDetailWindow Instance = new BonusShipTypeDetailWindow();
    public ForegroundObject BonusShipPrototype = null;

    private List<TextLine> mouseOverLines = new List<TextLine>();
    private ForegroundObject lastRenderedBonusShipPrototype = null;

    private BonusShipTypeDetailWindow()
        : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        // Clicks inside this panel are not consumed and still reach the game.
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.BonusShipPrototype = null;
        this.mouseOverLines.Clear();
        this.lastRenderedBonusShipPrototype = null;
    }

    protected override void SubclassInit()
    {
        this.SetSize(740, 300);
    }

    public override void PerformPreGUILogic()
    {
        // Evaluated every frame before the GUI runs, so clearing BonusShipPrototype or hiding
        // LobbyOptions hides this panel on the next frame.
        if ((Game.Instance == null) || !Game.Instance.InLobby || ((this.BonusShipPrototype == null) || !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame))
            this.ShouldBeDrawnNextGUIFrame = false;
        else
        {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    protected override void SubclassCustomRender(
        UnityRenderer R,
        int WindowLeftX,
        int WindowTopY)
    {
        // Unity's IMGUI also calls render code for layout and input events; drawing and resizing
        // happen only on Repaint.
        if (Event.current.type != EventType.Repaint || this.BonusShipPrototype == null)
            return;

        if (this.lastRenderedBonusShipPrototype != this.BonusShipPrototype)
        {
            List<TextLine> textLines = this.BonusShipPrototype.UnitData.GetTextLines(Game.Instance.renderer, UnitTypeTextLinesType.Normal, null);
            this.mouseOverLines.Clear();
            foreach (TextLine textLine in textLines)
            {
                // Lines whose Descriptor is "St" or "Wr" are left out of the panel.
                if (!(textLine.Descriptor == "St") && !(textLine.Descriptor == "Wr"))
                    this.mouseOverLines.Add(textLine);
            }
        }

        int top = 5;
        foreach (TextLine mouseOverLine in this.mouseOverLines)
        {
            string text;
            // Lines with UnitTypePurposeID 1 show the unit type's cost string instead of their own
            // text.
            if (mouseOverLine.UnitTypePurposeID == 1)
                text = mouseOverLine.UnitType.GetCostLineAsString();
            else
                text = mouseOverLine.DrawnText + mouseOverLine.AddedText;

            int layoutWidth = (int)this.Bounds.width - 10;

            // A height of 10000 leaves the text free to wrap; it is measured with the same width
            // and font, so top advances by the wrapped height.
            Game.Instance.renderer.DrawGUIText(text, WindowLeftX + 5, WindowTopY + top, layoutWidth, 10000f, mouseOverLine.InnerColor, FontType.MediumTooltip);

            ZenmevelSize zenmevelSize = Game.Instance.renderer.MeasureGUIText(text, layoutWidth, FontType.MediumTooltip);
            top += zenmevelSize.Height;
        }

        // Height equals the 5 px top margin plus all line heights, e.g. three 18 px lines give 59.
        this.SetHeight(top);

        this.SetPosition(LobbyOptions.Instance.Bounds.xMin, LobbyOptions.Instance.Bounds.yMin);
        // If the bottom edge passes ActualHeight, the panel moves up to end at the screen bottom,
        // e.g. height 300 on a 720 screen gives y 420.
        if (this.Bounds.yMin + this.Bounds.height <= Game.Instance.ActualHeight)
            return;
        this.SetY(Game.Instance.ActualHeight - (int)this.Bounds.height);
    }
}
