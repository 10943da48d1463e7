/// <summary>
/// Wraps a GameListboxItem as a context-menu entry that shows the item's text; a click the item
/// reports as handled clears the game's popup listbox.
/// </summary>
public class LegacyPopupListboxContextMenuItem : ContextMenuItem
{
    private readonly GameListboxItem internalItem;

    public LegacyPopupListboxContextMenuItem( GameListboxItem Item )
    {
        internalItem = Item;
    }

    public override void HandleClick( ContextMenuClickData ClickData )
    {
        if ( internalItem.DoTypeClicked( ClickData.IsLeftClick ) )
            Game.Instance.PopupListbox.ClearItems();
    }

    public override string GetStringForDisplay()
    {
        return internalItem.Text;
    }

}
