/*
 * Shows a tooltip-style panel describing a unit type that a tech unlocks. Callers set Item, Tech
 * and the flags on the shared Instance. PerformPreGUILogic then decides whether the window draws.
 * SubclassCustomRender rebuilds the text lines only when those inputs change, lays them out and
 * draws a knowledge or unlock-point cost. It then sizes the window and places it above the lowest
 * visible global or buy/tech button window. Because rendering clears Item, the window stays
 * visible only while a caller sets Item every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechTypeDetailWindow : AbstractZenmevelWindow {
    /// <summary>
    /// This is the single shared instance; the constructor is private, so every caller goes through
    /// this field.
    /// </summary>
    public static TechTypeDetailWindow Instance = new TechTypeDetailWindow();
    private TechTypeDetailWindow() : base( WindowOrderTier.Top ) {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }
    /// <summary>
    /// Inputs written by the caller. When IsShipDesignHack is false, Tech must be non-null, because
    /// its prerequisite and cost are read while rendering.
    /// </summary>
    public ForegroundUnitType Item = null;
    public Tech Tech = null;
    public bool ParentButtonIsEnabled = false;
    public bool IsAlreadyUnlocked = false;
    public bool IsShipDesignHack = false;
    private List<TextLine> workingLines = null;
    /// <summary>
    /// These are the lines actually drawn; they are kept between frames and rebuilt only when the
    /// cache key below changes.
    /// </summary>
    private readonly List<TextLine> mouseOverLines = new List<TextLine>();
    /// <summary>
    /// Cache key holding the inputs used for the last rebuild; Item and Tech are compared by
    /// reference.
    /// </summary>
    private ForegroundUnitType lastRenderedItem = null;
    private Tech lastRenderedTech = null;
    private bool lastRenderedParentButtonIsEnabled = false;
    private bool lastRenderedIsAlreadyUnlocked = false;
    /// <summary>
    /// Resets every input, cache field and line list so nothing from a previous game is reused.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {
        this.Item = null;
        this.Tech = null;
        this.ParentButtonIsEnabled = false;
        this.IsAlreadyUnlocked = false;
        this.IsShipDesignHack = false;
        this.workingLines = null;
        this.mouseOverLines.Clear();
        this.lastRenderedItem = null;
        this.lastRenderedTech = null;
        this.lastRenderedParentButtonIsEnabled = false;
        this.lastRenderedIsAlreadyUnlocked = false;
    }
    protected override void SubclassInit() {
        // This is only the starting size; every repaint replaces the height with the laid-out text
        // height.
        this.SetSize( 740, 300 );
    }
    /// <summary>
    /// Hides the window in the lobby, during chart export, at game start, in galaxy view or under a
    /// HUD-suppressing window. It is also hidden when no Item was set since the last render.
    /// </summary>
    public override void PerformPreGUILogic() {
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.ShowGalaxyView ||
            this.Item == null || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() )
            this.ShouldBeDrawnNextGUIFrame = false;
        else
            this.ShouldBeDrawnNextGUIFrame = true;
    }
    protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY ) {
        // Non-repaint events return early, so Item survives until the repaint clears it.
        if ( Event.current.type != EventType.Repaint ) return;
        if ( this.Item == null ) return;
        if ( !object.ReferenceEquals(this.lastRenderedItem, this.Item) || !object.ReferenceEquals(this.lastRenderedTech, this.Tech) ||
             this.lastRenderedParentButtonIsEnabled != this.ParentButtonIsEnabled ||
             this.lastRenderedIsAlreadyUnlocked != this.IsAlreadyUnlocked ) {
            this.lastRenderedItem = this.Item;
            this.lastRenderedTech = this.Tech;
            this.lastRenderedParentButtonIsEnabled = this.ParentButtonIsEnabled;
            this.lastRenderedIsAlreadyUnlocked = this.IsAlreadyUnlocked;
            this.mouseOverLines.Clear();
            this.workingLines = this.Item.GetTextLines(R, UnitTypeTextLinesType.Normal, null);
            this.mouseOverLines.Add(new TextLine(string.Empty, Language.Current.GetValue("Unlock") + " " + this.Item.Immutable.TypeName +
                (this.IsAlreadyUnlocked ? Language.AlreadyUnlocked : string.Empty), FontType.MediumTooltip, ColorMath.UnlockTextColor));
            if (this.IsShipDesignHack && !this.IsAlreadyUnlocked)
                this.mouseOverLines.Add(new TextLine(string.Empty,
                    Language.Current.GetValue("TechTypeDetailWindow_IsShipDesignHack_Prefix"), FontType.MediumTooltip, ColorMath.YouBlue));
            // Shows the prerequisite tech's full name, or "---" when the tech has none.
            if (!this.IsShipDesignHack)
                this.mouseOverLines.Add(new TextLine(string.Empty,
                    Language.Prereq + (this.Tech.Prerequisite == TechType.None ? "---" :
                        DatabaseContent.TechPrototypes[(int)this.Tech.Prerequisite].NameFull), FontType.MediumTooltip, ColorMath.YouBlue));

            // Added only for a negative HumanPerPlanetShipCap. It shows the effective cap when the
            // type uses caps and the unlimited text otherwise, with a different suffix before and
            // after unlock.
            if ( this.Item.Immutable.HumanPerPlanetShipCap < 0 ) {
                this.mouseOverLines.Add( new TextLine( string.Empty,
                    ( this.Item.Immutable.UsesShipCap ? this.Item.GetEffectiveShipCap(null, true).ToString() : Language.Unlimited ) +
                    (this.IsAlreadyUnlocked ? Language.AvailPostLock : Language.AvailPreLock), 
                    FontType.MediumTooltip, ColorMath.YouBlue ) );
            }
            this.mouseOverLines.Add(new TextLine(string.Empty, this.Item.Immutable.TypeName + Language.ShipDetails,
                FontType.MediumTooltip, ColorMath.SlateGray));
            // Starts at index 1, so the first line from GetTextLines is never shown.
            for ( int i = 1; i < this.workingLines.Count; i++ ) this.mouseOverLines.Add( this.workingLines[i] );
            int height = 0; int innerWidth = 0;
            foreach ( TextLine line in this.mouseOverLines ) {
                TextLine realLine = line;
                height += realLine.TextSize.Height;
                if ( realLine.TextSize.Width > innerWidth ) innerWidth = realLine.TextSize.Width;
            }
            height += this.mouseOverLines[0].TextSize.Height * 2;
        }

        int tooltipY = 5;
        int costLineHeight = 0; int writeFromNow = 0; int actuallyWriteY = 0;
        foreach ( TextLine line in this.mouseOverLines ) {
            TextLine realLine = line;
            // For lines with purpose ID 1 whose unit type has a cost line, that cost line is drawn
            // at the same Y before the text.
            bool hasCostLine = realLine.UnitTypePurposeID == 1 && realLine.UnitType != null && realLine.UnitType.GetEffectiveHasCostLine();
            if ( hasCostLine ) realLine.UnitType.RenderCostLine( Game.Instance.renderer, WindowLeftX + 5, WindowTopY + tooltipY, Game.Instance.selectedObjs );

            string drawnText = realLine.DrawnText + realLine.AddedText;
            int width = (int)this.Bounds.width - 10;
            Game.Instance.renderer.DrawGUIText( drawnText, WindowLeftX + 5, WindowTopY + tooltipY, width, 10000, realLine.InnerColor, FontType.MediumTooltip );

            // Non-cost lines advance by their measured height, and the first and third lines
            // advance by twice that. The first gap holds the knowledge cost: with tooltipY at 5
            // and a 20px title, actuallyWriteY becomes 25 and tooltipY becomes 45. Cost lines
            // advance by the last measured non-cost height, or 0 if none was measured yet.
            if (!hasCostLine) {
                costLineHeight = Game.Instance.renderer.MeasureGUIText(drawnText, width, FontType.MediumTooltip).Height;
                if (writeFromNow == 0) {
                    actuallyWriteY = tooltipY + costLineHeight; tooltipY += costLineHeight * 2;
                } else if (writeFromNow == 2) tooltipY += costLineHeight * 2;
                else tooltipY += costLineHeight;
            } else tooltipY += costLineHeight;
            writeFromNow++;
        }

        //knowledge
        if (!this.IsShipDesignHack) {
            if (Game.knowledgeImageSmall.Texture != null) {
                // The icon sits 10px above the cost text in the gap after the title, and nothing
                // is drawn until the texture loads. The cost is formatted with grouping, so 12500
                // shows as "12,500".
                Game.Instance.renderer.DrawGUIImage(Game.knowledgeImageSmall, WindowLeftX + 5, WindowTopY + actuallyWriteY - 10);
                Game.Instance.renderer.DrawGUIText((this.Tech.CostsHeroUnlockPointsInsteadOfKnowledge ? Language.Current.GetValue("ReqUnlockPoints") :
                    Language.ReqKnowledge) + this.Tech.PurchaseCost.ToString("#,###0"), WindowLeftX + 5 + Game.knowledgeImageSmall.ImageWidth + 2, WindowTopY + actuallyWriteY, 10000, 10000,
                    ColorMath.KnowledgeOuter, FontType.MediumInfo);
            }
        }

        // The height ends at the last advanced Y, which includes the 5px top margin.
        this.SetHeight(tooltipY);

        // Starts 10px above the screen bottom and moves up to 15px above the highest top of any
        // visible Global or BuyOrTech window. For example, a 1080 screen with a window at yMin 900
        // gives 885.
        float sourceMaxY = Game.Instance.ActualHeight - 10;
        foreach ( GameButtonWindow window in GameButtonWindow.Instances ) {
            if ( !window.ShouldBeDrawnNextGUIFrame ) continue;
            switch ( window.GameButtonCategory ) {
                case GameButtonCategory.Global:
                case GameButtonCategory.BuyOrTech:
                    if ( window.Bounds.yMin - 15 < sourceMaxY )
                        sourceMaxY = window.Bounds.yMin - 15;
                    break;
                default: break;
            }
        }
        // The bottom edge is aligned to sourceMaxY, so taller content grows upward.
        this.SetPosition( 10, sourceMaxY - (int)this.Bounds.height );
        // The next frame hides the window unless Item is set again; the cache keeps the built
        // lines for when the same inputs return.
        this.Item = null;
    }
}
