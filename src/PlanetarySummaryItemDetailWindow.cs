using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hover panel for the planetary summary: shows the stats of the unit type under the mouse in
/// PlanetarySummaryWindow, to the left of that window and level with the mouse. The hovered item is
/// set by the summary window's mouseover delegate and dropped once the mouse leaves that window.
/// </summary>
public class PlanetarySummaryItemDetailWindow : AbstractZenmevelWindow
{
    public static PlanetarySummaryItemDetailWindow Instance = new PlanetarySummaryItemDetailWindow();
    private const int WIDTH = 400;

    /// <summary>
    /// The summary entry under the mouse, or null.
    /// </summary>
    public ShipTypeSummary SummaryItem = null;
    /// <summary>
    /// The entry whose lines were last drawn; ShipTypeSummary highlights the matching icons.
    /// </summary>
    public ShipTypeSummary lastRenderedSummaryItem = null;
    private readonly List<TextLine> mouseOverLines = new List<TextLine>();

    private PlanetarySummaryItemDetailWindow()
        : base( WindowOrderTier.Top )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.SummaryItem = null;
        this.lastRenderedSummaryItem = null;
        this.mouseOverLines.Clear();
    }

    protected override void SubclassInit()
    {
        this.SetSize( WIDTH, 300 );
    }

    public override void PerformPreGUILogic()
    {
        // The item is forgotten as soon as the mouse is no longer over the summary window.
        if ( this.SummaryItem != null && !PlanetarySummaryWindow.Instance.Bounds.Contains(
                new Vector2( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y ) ) )
            this.SummaryItem = null;

        if ( Game.Instance == null ||
             Game.Instance.InLobby ||
             Game.Instance.IsExportingUnitRelativeChart ||
             !PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame ||
             this.SummaryItem == null ||
             ( this.SummaryItem.GlobalProtoType == null && this.SummaryItem.ControlGroupNumber < 0 ) ||
             ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            this.lastRenderedSummaryItem = null;
        }
        else
            this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY )
    {
        if ( Event.current.type != EventType.Repaint || this.SummaryItem == null )
            return;

        // The lines are rebuilt only when the hovered entry changes.
        if ( this.lastRenderedSummaryItem != this.SummaryItem )
        {
            this.lastRenderedSummaryItem = this.SummaryItem;
            this.mouseOverLines.Clear();
            if ( this.SummaryItem.ControlGroupNumber < 0 )
            {
                Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                // The local player's own version of the type shows their upgrades; other
                // players' types fall back to the shared prototype.
                ForegroundUnitType unitType = this.SummaryItem.LocalPlayerUnitData ?? this.SummaryItem.GlobalProtoType.UnitData;
                this.mouseOverLines.AddRange( unitType.GetTextLines( Game.Instance.renderer, UnitTypeTextLinesType.Normal, localPlayer ) );
            }
        }

        int top = 5;
        int layoutWidth = (int)this.Bounds.width - 10;
        if ( this.SummaryItem.ControlGroupNumber >= 0 )
        {
            string groupText = Language.ControlGroup + " " + this.SummaryItem.ControlGroupNumber + ": " + this.SummaryItem.TotalMy;
            Game.Instance.renderer.DrawGUIText( groupText, WindowLeftX + 5, WindowTopY + top, layoutWidth, 10000f, ColorMath.White, FontType.MediumTooltip );
            top += Game.Instance.renderer.MeasureGUIText( groupText, layoutWidth, FontType.MediumTooltip ).Height;
        }
        foreach ( TextLine line in this.mouseOverLines )
        {
            string text = line.UnitTypePurposeID == 1 ? line.UnitType.GetCostLineAsString() : line.DrawnText + line.AddedText;
            Game.Instance.renderer.DrawGUIText( text, WindowLeftX + 5, WindowTopY + top, layoutWidth, 10000f, line.InnerColor, FontType.MediumTooltip );
            top += Game.Instance.renderer.MeasureGUIText( text, layoutWidth, FontType.MediumTooltip ).Height;
        }
        this.SetHeight( top + 5 );

        // Left of the summary window, level with the mouse, kept on screen.
        int y = ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y;
        if ( y + (int)this.Bounds.height > Game.Instance.ActualHeight - 10 )
            y = Game.Instance.ActualHeight - 10 - (int)this.Bounds.height;
        if ( y < 10 )
            y = 10;
        this.SetPosition( PlanetarySummaryWindow.Instance.Bounds.xMin - this.Bounds.width - 10, y );
    }
}
