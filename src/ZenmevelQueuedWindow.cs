/*
 * Holds everything needed to draw one window later: its bounds, tier, GUIStyle, the delegate that
 * builds its contents and the owning window object. Instances come only from Create, because the
 * constructor is private; FirstTierToDraw and LastTierToDraw name the tier range from Bottom
 * through CenteredDarkness.
 */
using System;
using UnityEngine;

public class ZenmevelQueuedWindow
{
    public const WindowOrderTier FirstTierToDraw = WindowOrderTier.Bottom;
    public const WindowOrderTier LastTierToDraw = WindowOrderTier.CenteredDarkness;

    public Rect Bounds;
    public WindowOrderTier OrderTier;
    public GUIStyle Style;
    public ZenmevelQueuedWindowDelegate ContentGenerationDelegate;
    public AbstractZenmevelWindow WindowObject;
    /// <summary>
    /// Copied once from WindowObject in the constructor, so later changes on that window do not
    /// reach an entry already queued; false when WindowObject is null.
    /// </summary>
    public Boolean ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;


    private ZenmevelQueuedWindow( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject )
    {
        this.Bounds = Bounds;
        this.OrderTier = OrderTier;
        this.Style = Style;
        this.ContentGenerationDelegate = ContentGenerationDelegate;
        this.WindowObject = WindowObject;
        if (this.WindowObject != null)
            this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = this.WindowObject.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;
        else
            this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = false;
    }
    //Creates a new instance of this queued window.
    public static ZenmevelQueuedWindow Create( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style,
        ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject
        )
    {
        // Plain pass-through to the private constructor; no argument is checked, so a null Style
        // or delegate is stored as given.
        return new ZenmevelQueuedWindow( Bounds, OrderTier, Style, ContentGenerationDelegate, WindowObject );
    }
}
