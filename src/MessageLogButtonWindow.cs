/*
 * Places a small palette-style button at the top-right of the screen that opens InGameStatsWindow
 * on its Chat tab. PerformPreGUILogic decides each frame whether it is drawn, and
 * SubclassPreRender repositions it, moving it below ResourceWindow or off-screen when it would
 * overlap other windows.
 */
using UnityEngine;

public class MessageLogButtonWindow : AbstractZenmevelWindow
{
    public static MessageLogButtonWindow Instance = new MessageLogButtonWindow();

    private MessageLogButtonWindow():base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        //Do nothing
    }

    protected override void SubclassInit()
    {
        this.AddButton(100, 26, Language.Current.GetValue("OpenMessageLog"), delegate
        {
            InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Chat);
        });

        SetFromControls();
    }
    public override void PerformPreGUILogic()
    {
        // Hidden in the lobby, while IsExportingUnitRelativeChart is set, at game start, or while
        // any HUD-suppressing window is open; the null test comes first so the later tests never
        // touch a null Game.Instance.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart
            || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        // Right-aligned with a 10 px margin, e.g. ActualWidth 1920 and a bounds width of 100 give
        // xPos 1810; if that falls left of ResourceWindow's right edge the two would overlap.
        float xPos = Game.Instance.ActualWidth - this.Bounds.width - 10;
        float yPos = 10;
        if (xPos < ResourceWindow.Instance.Bounds.xMax) //Crossing ResourceWindow region?
        {
            // In galaxy view, or when the lowered spot would reach into a visible MessagesWindow,
            // a y of -400 places the button above the screen rather than hiding it.
            if (Game.Instance.ShowGalaxyView)
                yPos = -400;
            else
            {
                //We are in ground view mode
                yPos = ResourceWindow.Instance.Bounds.yMax + 15; //Go down into the MessageWindow area
                if (MessagesWindow.Instance.ShouldBeDrawnNextGUIFrame && yPos + this.Bounds.height > MessagesWindow.Instance.Bounds.yMin)
                    yPos = -400; //Collides with Messages Window
            }
        }
        this.SetPosition( xPos, yPos);
        return true;
    }
}
