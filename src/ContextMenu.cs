/// <summary>
/// Callback types for a context menu: capturing other clicks and text input, and handling item
/// clicks, plus a three-way result for checks of mouse-downs outside the menu.
/// </summary>
public delegate bool ContextMenuCaptureOtherClickDelegate(bool IsMouseMove);
public delegate void ContextMenuCaptureTextInputDelegate(string Input);
public delegate void ContextMenuClickDelegate(ContextMenuClickData ClickData);
public enum ContextMenuCheckOutsideMouseDownEventResultType
{
    EventHadNoResult,
    EventHadResultShouldTryToCloseContextMenu,
    EventHadResultShouldNotTryToCloseContextMenu
}
