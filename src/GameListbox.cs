using System;
using System.Collections.Generic;

/// <summary>
/// The shared popup list (Game.PopupListbox). Callers fill it between StartAddingItems and
/// EndAddingItems; it is then shown through the context menu window, one
/// LegacyPopupListboxContextMenuItem per entry, which runs the entry's DoTypeClicked.
/// </summary>
public class GameListbox
{
    private const int HeightPerItem = 26;
    private const int MaxItemsShownAtOnce = 20;
    private const int HorizontalPadding = 20;

    public string Title = "";
    public readonly List<GameListboxItem> Items = new List<GameListboxItem>();
    public bool IsVisible = false;
    public ZenmevelRectangle Bounds = ZenmevelRectangle.Create( 0, 0, 0, 0 );
    /// <summary>
    /// Set when the list shows counts that change with ship pausing; Game clicks this button again
    /// to rebuild the list after such a change.
    /// </summary>
    public GameButton ButtonThatSpawnedThisListbox = null;
    /// <summary>
    /// Set by an ExecuteDelegate entry after it rebuilt the list; preferred over the button for
    /// the rebuild.
    /// </summary>
    public ZenmevelProcedureDelegate DelegateThatSpawnedThisListbox = null;

    public void StartAddingItems( string Title, object SpawnedBy )
    {
        StartAddingItems( Title, true, SpawnedBy );
    }

    /// <summary>
    /// Empties the list and starts a new one. When RebuildOnShipPauseChange is set and SpawnedBy is
    /// a GameButton, that button is remembered so the list can be rebuilt later.
    /// </summary>
    public void StartAddingItems( string Title, bool RebuildOnShipPauseChange, object SpawnedBy )
    {
        this.Items.Clear();
        this.Title = Title;
        this.ButtonThatSpawnedThisListbox = RebuildOnShipPauseChange ? SpawnedBy as GameButton : null;
        this.DelegateThatSpawnedThisListbox = null;
    }

    public void AddItem( GameListboxItem Item )
    {
        this.Items.Add( Item );
    }

    /// <summary>
    /// Sizes the list to its widest entry (or title) and up to MaxItemsShownAtOnce rows; longer
    /// lists scroll.
    /// </summary>
    public void RecalculateBounds()
    {
        int width = Game.Instance.renderer.MeasureGUIText( this.Title, FontType.SmallInfo ).Width;
        for ( int i = 0; i < this.Items.Count; i++ )
        {
            if ( this.Items[i].TextWidth > width )
                width = this.Items[i].TextWidth;
        }
        int rows = Math.Max( 1, Math.Min( this.Items.Count, MaxItemsShownAtOnce ) );
        this.Bounds.Width = width + HorizontalPadding;
        this.Bounds.Height = rows * HeightPerItem;
    }

    /// <summary>
    /// Shows the finished list at Point; with PositionIsForBottomLeft the point is the list's
    /// bottom-left corner, otherwise its top-left. An empty list is not shown.
    /// </summary>
    public void EndAddingItems( ZenmevelPoint Point, bool PositionIsForBottomLeft )
    {
        this.RecalculateBounds();
        this.Bounds.X = Point.X;
        this.Bounds.Y = PositionIsForBottomLeft ? Point.Y - this.Bounds.Height : Point.Y;
        if ( this.Items.Count == 0 )
        {
            this.ClearItems();
            return;
        }
        List<ContextMenuItem> menuItems = new List<ContextMenuItem>( this.Items.Count );
        for ( int i = 0; i < this.Items.Count; i++ )
            menuItems.Add( new LegacyPopupListboxContextMenuItem( this.Items[i] ) );
        ContextMenuWindow.Instance.Show( Point.X, Point.Y, menuItems, PositionIsForBottomLeft );
        this.IsVisible = true;
    }

    /// <summary>
    /// Empties and hides the list. Title and the spawning button or delegate are kept, so a caller
    /// can still rebuild the list after clearing it.
    /// </summary>
    public void ClearItems()
    {
        this.Items.Clear();
        if ( this.IsVisible && ContextMenuWindow.Instance.Menu == null )
            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        this.IsVisible = false;
    }

    /// <summary>
    /// The entries are drawn by the context menu window; this only notices when that window was
    /// closed or switched to another menu, and then clears the list.
    /// </summary>
    public void Render( UnityRenderer Renderer )
    {
        if ( !this.IsVisible )
            return;
        if ( !ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame || ContextMenuWindow.Instance.Menu != null )
        {
            this.Items.Clear();
            this.IsVisible = false;
        }
    }
}
