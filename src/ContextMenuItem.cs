/// <summary>
/// Base for one context-menu entry: subclasses handle clicks, mouseover and display text.
/// </summary>
public abstract class ContextMenuItem
{
    protected ContextMenuItem()
	{}
    public abstract void HandleClick( ContextMenuClickData ClickData );
    public virtual void HandleMouseover() {}
    public abstract string GetStringForDisplay();
}
