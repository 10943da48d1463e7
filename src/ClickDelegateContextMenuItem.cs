/// <summary>
/// A context menu item that shows a fixed caption and passes each click's data to a delegate given
/// at construction. A null delegate makes clicks do nothing.
/// </summary>
public class ClickDelegateContextMenuItem : ContextMenuItem
{
	private readonly ContextMenuClickDelegate clickDelegate;

	public string DisplayText;

	public ClickDelegateContextMenuItem(ContextMenuClickDelegate ClickDelegate, string DisplayText)
	{
		clickDelegate = ClickDelegate;
		this.DisplayText = DisplayText;
	}

	public override void HandleClick(ContextMenuClickData ClickData)
	{
		if (clickDelegate != null)
		{
			clickDelegate(ClickData);
		}
	}

	public override string GetStringForDisplay()
	{
		return DisplayText;
	}
}
