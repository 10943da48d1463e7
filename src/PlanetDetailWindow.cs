/*
 * Draws the hover summary for the planet under the mouse in the galaxy view, as a single top-tier
 * palette window. PerformPreGUILogic decides each frame whether the window is drawn. On repaint
 * only, SubclassCustomRender lays out the planet's summary lines from top to bottom, drawing icon
 * grids from the planet's two intel lists before the "IST" and "ISB" lines. The running Y offset
 * becomes the window height, and the window is then moved to a screen corner chosen from the mouse
 * position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlanetDetailWindow : AbstractZenmevelWindow
{
    #region Init
    /// <summary>
    /// Clicks inside the window are not consumed, so they still reach the game underneath, and the
    /// window cannot be dragged.
    /// </summary>
    private PlanetDetailWindow() : base(WindowOrderTier.Top)
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }
    /// <summary>
    /// The constructor is private, so this static field is the only instance.
    /// </summary>
    public static PlanetDetailWindow Instance = new PlanetDetailWindow();
    protected override void SubclassReinitializeForNewGame()
    {
        //Noop
    }

    protected override void SubclassInit()
    {
        SetSize(PLANETARY_SUMMARY_WIDTH, 300);
    }
    #endregion

    #region Pregui Logic
    public override void PerformPreGUILogic()
    {
        // Any one of these conditions hides the window for the next GUI frame, including the
        // minimap having drawn on the previous frame.
        if (Game.Instance == null ||
            Game.Instance.InLobby ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            Game.Instance.IsExportingUnitRelativeChart ||
            !Game.Instance.ShowGalaxyView ||
            Game.Instance.HoverPlanet == null ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
            Game.miniMap.DrewMiniMapLastFrame)
            ShouldBeDrawnNextGUIFrame = false;
        else
        {
            ShouldBeDrawnNextGUIFrame = true;
        }
    }
    #endregion

    #region Custom Render
    public const int PLANETARY_SUMMARY_WIDTH = 450;
    private const int WIDTH_PER_ICON = 36;
    private const int ITEMS_PER_ROW = 12;

    protected override void SubclassCustomRender(UnityRenderer R, int WindowLeftX, int WindowTopY)
    {
        if(Event.current.type != EventType.Repaint) return;//our drawing needs the paint event
        //code to actually draw the planet hover window

        if (Game.Instance.HoverPlanet == null) return; //just in case, don't act on null planet

        List<TextLine> lines = Game.Instance.HoverPlanet.GetPlanetSummary(Game.Instance.renderer);

        // ExtraYPadding is the running Y offset from the window top: it starts at 5, grows by 40
        // for each icon row and by each text line's measured height, and at the end sets the
        // window height.
        int ExtraYPadding = 5;
        int ExtraXPadding = 5;

        for (int i = 0; i < lines.Count; i++)
        {
            TextLine line = lines[i];
            // Reset for every summary line, so each icon grid starts at the left margin.
            int dynamicXPadding = 0;

            switch (line.Descriptor)
            {
                case "IST":
                    if (Game.Instance.HoverPlanet.IntelSummaryTopList.Count > 0)
                    {
                        int linesOnRow = 0;
                        //handles X size overflow
                        int skipVariable = 0;//scope
                        for (; skipVariable < Game.Instance.HoverPlanet.IntelSummaryTopList.Count;)
                        {
                            // The check runs before drawing, so a row takes 13 icons
                            // (ITEMS_PER_ROW plus one) before the grid wraps down 40 pixels.
                            if (linesOnRow > ITEMS_PER_ROW)
                            {
                                linesOnRow = 0;
                                dynamicXPadding = 0;
                                ExtraYPadding += 40;
                            }
                            linesOnRow++;
                            ForegroundObjectAnimatorDisplay FOAG = Game.Instance.HoverPlanet.IntelSummaryTopList[skipVariable];
                            FOAG.Icon.RenderGUI(WindowLeftX + ExtraXPadding + dynamicXPadding, WindowTopY + ExtraYPadding, BorderColor.AlmostWhite);
                            // The count label uses the icon's own position, one pixel lower, so it
                            // overlays the icon.
                            Game.Instance.renderer.DrawGUITextWithBox("x" + FOAG.Count, WindowLeftX + ExtraXPadding + dynamicXPadding, WindowTopY + ExtraYPadding + 1, 10000, ColorMath.White, FontType.TinyBold, 6);
                            dynamicXPadding += WIDTH_PER_ICON;
                            skipVariable += 1;
                        }
                        // Moves this line's text below the last icon row.
                        if(linesOnRow!=0)
                            ExtraYPadding += 40;

                    }
                    break;
                case "ISB":
                    if (Game.Instance.HoverPlanet.IntelSummaryBottomList.Count > 0)
                    {
                        int linesOnRow = 0;
                        //handles X size overflow
                        int skipVariable = 0;//scope
                        for (; skipVariable < Game.Instance.HoverPlanet.IntelSummaryBottomList.Count; )
                        {
                            if (linesOnRow > ITEMS_PER_ROW)
                            {
                                linesOnRow = 0;
                                dynamicXPadding = 0;
                                ExtraYPadding += 40;
                            }
                            linesOnRow++;
                            ForegroundObjectAnimatorDisplay FOAG = Game.Instance.HoverPlanet.IntelSummaryBottomList[skipVariable];
                            FOAG.Icon.RenderGUI(WindowLeftX + ExtraXPadding + dynamicXPadding, WindowTopY + ExtraYPadding, BorderColor.AlmostWhite);
                            Game.Instance.renderer.DrawGUITextWithBox("x" + FOAG.Count, WindowLeftX + ExtraXPadding + dynamicXPadding, WindowTopY + ExtraYPadding + 1, 10000, ColorMath.White, FontType.TinyBold, 6);
                            // Bottom-list icons step 40 pixels apart, while the top list steps by
                            // WIDTH_PER_ICON (36).
                            dynamicXPadding += 40;
                            skipVariable += 1;
                        }
                        if(linesOnRow!=0)
                            ExtraYPadding += 40;
                    }
                    break;
                default:
                    break;
            }

            //draw text outright
            string DrawLine = line.DrawnText+line.AddedText;
            // Text starts 5 pixels in from the left and wraps at the window width minus 10; at 450
            // wide that is 440.
            int wid = (int)this.Bounds.width - 10;
            Game.Instance.renderer.DrawGUIText(DrawLine, WindowLeftX + 5, WindowTopY + ExtraYPadding, wid, 10000, line.InnerColor, line.DrawnFontType);
            // Advancing by the measured wrapped height keeps multi-line entries from overlapping
            // the next line.
            ExtraYPadding += Game.Instance.renderer.MeasureGUIText(DrawLine, wid, line.DrawnFontType).Height;

        }

        SetHeight(ExtraYPadding+8); //not sure what the autosize works off of, so brute forcing it to be taller to fit everything
        //Note: this is VERY delayed, one draw call behind it seems

        int palLeft = Game.Instance.ActualHeight - 10 - (int)Bounds.height;

        // The first SetPosition argument is 10 unless the mouse X is below the window width plus
        // 100. In that case it becomes ActualWidth - 10 - width, for example 1920 - 10 - 450 =
        // 1460. The second argument is ActualHeight - 10 - window height.
        int palTop = 10;
        if (ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X < ((int)this.Bounds.width)+100)
            palTop = Game.Instance.ActualWidth - 10 - (int) this.Bounds.width;
        SetPosition(palTop, palLeft);
    }
    #endregion
}
