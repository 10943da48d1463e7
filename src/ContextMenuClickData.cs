/// <summary>
/// Records which kinds of mouse click reached a context menu item, as four independent flags.
/// Create sets all four, and a default value has every flag false.
/// </summary>
public struct ContextMenuClickData
{
	public bool IsLeftClick;

	public bool IsDoubleLeftClick;

	public bool IsRightClick;

	public bool IsMiddleClick;

	public static ContextMenuClickData Create(bool IsLeftClick, bool IsDoubleLeftClick, bool IsRightClick, bool IsMiddleClick)
	{
		ContextMenuClickData result = default(ContextMenuClickData);
		result.IsLeftClick = IsLeftClick;
		result.IsDoubleLeftClick = IsDoubleLeftClick;
		result.IsRightClick = IsRightClick;
		result.IsMiddleClick = IsMiddleClick;
		return result;
	}
}
