using UnityEngine;

/// <summary>
/// The mouse state for game (non-GUI) code, refreshed once a frame by MainCameraLogic from
/// Unity's Input: the cursor on screen (top-left origin) and in game coordinates, which buttons
/// are held, and whether the cursor is over one of the game's windows.
/// </summary>
public class ZenmevelMouseInput
{
    /// <summary>
    /// The one instance game code reads.
    /// </summary>
    public static readonly ZenmevelMouseInput NonGUIInstance = new ZenmevelMouseInput();

    /// <summary>
    /// Cursor position in screen pixels, origin at the top left.
    /// </summary>
    public ZenmevelPoint ScreenPoint;
    /// <summary>
    /// Cursor position in game coordinates on the current planet view.
    /// </summary>
    public ZenmevelPoint WorldPoint;
    public bool LeftBeingHeldDown;
    public bool RightBeingHeldDown;
    public bool MiddleBeingHeldDown;
    /// <summary>
    /// True when the cursor is over a shown window or floating control that takes clicks before
    /// the game does.
    /// </summary>
    public bool InsideGUIWindow;
    /// <summary>
    /// InsideGUIWindow as it was on the previous update, so code can also ignore the frame just
    /// after the cursor left a window.
    /// </summary>
    public bool PreviousUpdateWasInsideGUIWindow;

    /// <summary>
    /// Called once a frame with the cursor in screen pixels (top-left origin).
    /// </summary>
    public void Update( int ScreenX, int ScreenY )
    {
        this.ScreenPoint = ZenmevelPoint.Create( ScreenX, ScreenY );
        this.LeftBeingHeldDown = Input.GetMouseButton( 0 );
        this.RightBeingHeldDown = Input.GetMouseButton( 1 );
        this.MiddleBeingHeldDown = Input.GetMouseButton( 2 );
        this.PreviousUpdateWasInsideGUIWindow = this.InsideGUIWindow;
        this.InsideGUIWindow = ZenmevelGUIManager.Instance != null && ZenmevelGUIManager.Instance.GetIsZenmevelPointWithinAShownWindow( this.ScreenPoint );
        if ( Game.Instance != null )
            this.WorldPoint = Game.Instance.PointFromCursor( this.ScreenPoint );
    }

    /// <summary>
    /// For GUI handlers: which button the current GUI event is for. Outside a mouse event, the
    /// first held button (left, right, then middle) is reported, and Unrecognized if none is.
    /// </summary>
    public ClickType ForGUI_GetClickType()
    {
        Event current = Event.current;
        if ( current != null && current.isMouse )
        {
            switch ( current.button )
            {
                case 0: return ClickType.Left;
                case 1: return ClickType.Right;
                case 2: return ClickType.Middle;
                default: return ClickType.Unrecognized;
            }
        }
        if ( this.LeftBeingHeldDown )
            return ClickType.Left;
        if ( this.RightBeingHeldDown )
            return ClickType.Right;
        if ( this.MiddleBeingHeldDown )
            return ClickType.Middle;
        return ClickType.Unrecognized;
    }
}
