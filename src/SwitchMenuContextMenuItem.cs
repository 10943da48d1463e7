using Zenmevel.Universal;

/// <summary>
/// A context-menu entry that, when left-clicked, plays the tab sound and either switches the
/// context menu to another item set or hides the menu when no set was given. Other clicks do
/// nothing.
/// </summary>
public class SwitchMenuContextMenuItem : ContextMenuItem
{
	private readonly ContextMenuItemSet menuToSwitchTo;
	public string DisplayText;
	public SwitchMenuContextMenuItem( ContextMenuItemSet MenuToSwitchTo, string DisplayText )
	{
		this.menuToSwitchTo = MenuToSwitchTo;
		this.DisplayText = DisplayText;
	}

	public override void HandleClick( ContextMenuClickData ClickData )
	{
		if ( ClickData.IsLeftClick )
		{
			Game.Instance.PlaySound( "TabChange", SoundType.Interface );

			// A null target set makes this entry act as a close button for the menu.
			if ( menuToSwitchTo == null )
				ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
			else
				ContextMenuWindow.Instance.SwitchTo( this.menuToSwitchTo );
		}
	}

	public override string GetStringForDisplay()
	{
		return this.DisplayText;
	}
}
