/*
 * Builds one bottom-tier palette window per GameButtonCategory and fills each window with the
 * visible game buttons of its category, taken from Game.Instance.ButtonRows. Initialize creates
 * the windows once, in category order, into the static Instances list. SubclassInit gives each
 * window a fixed number of self-rendering button sets. Each frame, PerformPreGUILogic decides
 * whether the window is drawn. SubclassPreRender then copies buttons into the sets, sizes the
 * window and stacks it above the windows that come earlier in Instances. Clicks and mouseovers on
 * a set are passed back to the GameButton itself.
 */
using Zenmevel.Universal;
using System.Collections.Generic;
using UnityEngine;

public class GameButtonWindow: AbstractZenmevelWindow
{
    public readonly GameButtonCategory GameButtonCategory;

    /// <summary>
    /// Upper bound on how many button rows this window can show. One button set is made per row,
    /// and source rows beyond this count are not drawn.
    /// </summary>
    private readonly int MaxRows;
    /// <summary>
    /// Runs only once, since a non-empty Instances means it already ran. Windows are added in enum
    /// order from Global up to, but not including, Length. That list order later drives vertical
    /// stacking. Every category in that range needs a case in the constructor, or construction
    /// throws.
    /// </summary>
    public static void Initialize()
    {
        if ( Instances.Count > 0 )
            return; //already inited
        for ( GameButtonCategory category = GameButtonCategory.Global;
            category < GameButtonCategory.Length;
            category++ )
            { Instances.Add( new GameButtonWindow( category ) ); }
    }
    private GameButtonWindow( GameButtonCategory GameButtonCategory ): base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.GameButtonCategory = GameButtonCategory;
        // Only BuyOrTech gets six rows, and the other listed categories get one. Any other value
        // throws, which also aborts Initialize.
        switch ( GameButtonCategory )
        {
            case GameButtonCategory.Global: this.MaxRows = 1; break;
            case GameButtonCategory.ShipSpecific: this.MaxRows = 1; break;
            case GameButtonCategory.BuyOrTech: this.MaxRows = 6; break;
            case GameButtonCategory.BuyQueue: this.MaxRows = 1; break;
            default: throw new System.Exception( "GameButtonWindow.ctor: invalid GameButtonCategory" );
        }
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Filled once by SubclassInit. SubclassPreRender hands rows to these sets in index order, so
    /// the first N sets are the ones that received a row this frame.
    /// </summary>
    private readonly List<ZenmevelButtonSetSelfRender> buttonSets = new List<ZenmevelButtonSetSelfRender>();
    protected override void SubclassInit()
    {
        // Creates MaxRows sets. Only the count matters here, because sets are later assigned by
        // index and not by this loop's row variable.
        for ( int row = this.MaxRows - 1; row >= 0; row-- )
        {
            ZenmevelButtonSetSelfRender buttonSet = this.AddButtonSetSelfRender( 800, 48, 35 /*padding*/, null, HandleButtonClick );
            // Each item is 40 wide, which is why SubclassPreRender sizes sets and the window as 40
            // times a slot count.
            buttonSet.SetWidthPerItem( 40 );
            buttonSet.AlwaysShowScrollbar = false;
            buttonSet.NeverShowScrollbar = true;
            buttonSet.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForGameButtonWindow;
            buttonSet.SetItemMouseoverDelegate( HandleButtonMouseover );

            this.buttonSets.Add( buttonSet );
        }

        this.SetFromControls();
    }
    public override void PerformPreGUILogic()
    {
        // The window is hidden while there is no game, in the lobby, during chart export or game
        // start, or while a HUD-suppressing window is open. In galaxy view it is hidden for every
        // category except Global.
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart
            || Game.Instance.RunStatus == RunStatus.GameStart
            || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() == true
            || (Game.Instance.ShowGalaxyView && this.GameButtonCategory != GameButtonCategory.Global) )
            this.ShouldBeDrawnNextGUIFrame = false;
        else
        {
            // Only the first visible button of each row is tested, because the inner loop breaks
            // at it whatever its category. A row counts when that button belongs to this window's
            // category.
            bool anyButtons = false;
            for ( int i = 0; i < Game.Instance.ButtonRows.Count; i++ )
            {
                GameButton[] buttonRow = Game.Instance.ButtonRows[i];
                for ( int j = 0; j < buttonRow.Length; j++ )
                {
                    GameButton button = buttonRow[j];
                    if ( button.IsVisible )
                    {
                        if (GameButtonTypeData.Dictionary[(int)(button.Type)].Category == this.GameButtonCategory)
                            anyButtons = true;
                        break;
                    }
                }
                if ( anyButtons ) break;
            }
            if ( anyButtons != this.ShouldBeDrawnNextGUIFrame )
                this.ShouldBeDrawnNextGUIFrame = anyButtons;
        }
    }
    /// <summary>
    /// Scratch list shared by every window. It is cleared per row before SetItems receives it.
    /// </summary>
    private static readonly List<IBoundedSelfRenderer> tempButtonList = new List<IBoundedSelfRenderer>();
    protected override bool SubclassPreRender()
    {
        //final all buttons into our own list, for display.
        int row = 0;
        int usedButtonSetCount = 0;
        int maxTotalWidth = 0;
        bool anyButtons = false;
        // Walks source rows until they run out or every button set has been given a row. Rows that
        // yield no matching button do not use up a set.
        while ( row < Game.Instance.ButtonRows.Count && usedButtonSetCount < this.buttonSets.Count )
        {
            GameButton[] buttonRow = Game.Instance.ButtonRows[row];
            ZenmevelButtonSetSelfRender buttonSet = this.buttonSets[usedButtonSetCount];

            tempButtonList.Clear();
            int totalRowWidth = 0;
            int addsSinceLastRealButton = 0;
            bool wasUsedForDrawing = false;

            for ( int buttonIndex = 0; buttonIndex < buttonRow.Length; buttonIndex++ )
            {
                GameButton button = buttonRow[buttonIndex];
                if ( button.IsVisible )
                {
                    if ( GameButtonTypeData.Dictionary[(int)(button.Type)].Category != this.GameButtonCategory )
                        //not in the right category, skip this button
                        continue;

                    tempButtonList.Add( button );
                    // Width counts real buttons plus only those gaps that sit between two real
                    // buttons. Gaps wait in addsSinceLastRealButton until the next real button
                    // confirms them. Example: visible A, hidden, visible C, hidden gives items A,
                    // null, C, null and a width of 3, so the trailing gap adds no width.
                    totalRowWidth++;
                    totalRowWidth += addsSinceLastRealButton;
                    addsSinceLastRealButton = 0;
                    anyButtons = true;
                    wasUsedForDrawing = true;
                }
                else if ( tempButtonList.Count > 0 || anyButtons )
                {
                    //only add gaps once there has been a real button
                    tempButtonList.Add( null );
                    // anyButtons carries over from earlier rows. Once any row has matched, the
                    // leading hidden buttons of later rows also become null gaps.
                    addsSinceLastRealButton++;
                }
            }

            // A row that produced only gaps is skipped, leaving its set free for the next row.
            if ( tempButtonList.Count > 0 && wasUsedForDrawing )
            {
                buttonSet.SetItems( tempButtonList );
                buttonSet.SetWidth( 40 * totalRowWidth );

                usedButtonSetCount++;

                if ( maxTotalWidth < totalRowWidth )
                    maxTotalWidth = totalRowWidth;
            }

            row++;
        }

        // Stacks used sets 50 apart so the last used one sits at 10. With three used sets they get
        // 110, 60 and 10. Unused sets are hidden and reset to 0.
        int posY = 10 + 50 * (usedButtonSetCount - 1);
        for ( int buttonSetIndex = 0; buttonSetIndex < this.buttonSets.Count; buttonSetIndex++ )
        {
            ZenmevelButtonSetSelfRender buttonSet = this.buttonSets[buttonSetIndex];
            if ( buttonSetIndex >= usedButtonSetCount )
            {
                buttonSet.IsVisible = false;
                buttonSet.childBounds.y = 0;
            }
            else
            {
                buttonSet.IsVisible = true;
                buttonSet.childBounds.y = posY;
                posY -= 50;
            }
        }

        this.SetFromControls();
        // Window width follows the widest row; for example, a widest row of 5 slots gives 200.
        this.SetWidth( 40 * maxTotalWidth );
        int myBottom = Game.Instance.ActualHeight - 10;

        // Because Instances is in category order, only windows created before this one are
        // checked. Among those that will be drawn, the highest top minus 15 becomes this window's
        // bottom. Example: ActualHeight 1080 starts myBottom at 1070, and a drawn Global window
        // with yMin 1000 lowers it to 985. This window is then placed at 985 minus its height.
        for ( int i = 0; i < Instances.Count; i++ )
        {
            GameButtonWindow otherWindow = Instances[i];
            if ( otherWindow == this )
                break; //we hit our index, which means that we want to end here, because we render in bottom up order

            int otherTop = (int)otherWindow.Bounds.yMin - 15;
            if ( otherWindow.ShouldBeDrawnNextGUIFrame && otherTop < myBottom )
                myBottom = otherTop;
        }

        this.SetPosition( 10, myBottom - this.Bounds.height );
        return true;
    }
    private void HandleButtonClick( IBoundedSelfRenderer ClickedBaseItem, bool IsDoubleClick )
    {
        // Null items are the gap placeholders from SubclassPreRender, so clicks on them are
        // ignored. The bool passed on is whether the click was a left click.
        if ( ClickedBaseItem == null )
            return;
        GameButton clickedButton = (GameButton)ClickedBaseItem;
        ClickType click = ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType();
        clickedButton.DoTypeClicked( click == ClickType.Left, true );
    }
    private void HandleButtonMouseover( IBoundedSelfRenderer BaseItem  )
    {
        // Same rule as clicks: mouseovers on gap placeholders do nothing.
        if ( BaseItem == null )
            return;
        GameButton clickedButton = (GameButton)BaseItem;
        clickedButton.HandleMouseover();
    }
    public static int GetTopYOfGlobalGameButtonWindow()
    {
        // Returns 0 when no Global window exists, otherwise that window's current top edge.
        int yMin = 0;
        for ( int i = 0; i < GameButtonWindow.Instances.Count; i++ )
        {
            GameButtonWindow window = GameButtonWindow.Instances[i];
            if ( window.GameButtonCategory == GameButtonCategory.Global )
                yMin = (int) window.Bounds.yMin;
        }
        return yMin;
    }

    public static List<GameButtonWindow> Instances = new List<GameButtonWindow>();
}
