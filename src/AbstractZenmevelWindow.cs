using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract window: subclasses supply SubclassInit and SubclassReinitializeForNewGame, and may
/// override the pre-show, pre-render, custom-render, pre-GUI and key hooks.
/// </summary>
public abstract class AbstractZenmevelWindow
{

	/// <summary>
	/// Tier passed to QueueWindowDisplay in Render; when IsCenteredDarkness is set, Render uses
	/// WindowOrderTier.CenteredDarkness instead.
	/// </summary>
	public WindowOrderTier OrderingTier;

	//what tires of control this window contains
	protected List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();
	//special buttons which should use their own GUIStyle rather than the base one
	protected List<ZenmevelButton> freestandingButtons = new List<ZenmevelButton>();

    /// <summary>
    /// Content rectangle of the window. Its x and y sit WINDOW_LEFT_PADDING and WINDOW_TOP_PADDING
    /// inside windowBoxBounds, and Render copies them back from the box whenever the background is
    /// drawn.
    /// </summary>
    private Rect bounds = new Rect( 0, 0, 0, 0 );

	//what location is the top-left corner actually at on screen, plus what size will we need if everything on us always uses their minimum size
	protected int nextRowOfControlsXMin = 0, nextRowOfControlsYMin = 0;

	//when using the manual layout, these are the holders for the next controls to be laid out
	protected int nextControlWithinRowXMin = INVALID_COORDINATE_VALUE,
		  nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	//this number will always be -999 if the value isn't being actively set
	const int INVALID_COORDINATE_VALUE = -999;


	//the max value for width of autosizing
	protected int MaxAutosizeWidth = 0;

	//title text
	private string toolbarText = "";
	/// <summary>
	/// Measured size of the title text, or 0x0 when the title is empty; its height is reserved
	/// above the content both in SetFromControls and in WindowFunctionCall.
	/// </summary>
	private ZenmevelSize toolbarSize;

	//used for tracking the actually filled size
	private float controlXMax = 0, controlYMax = 0;

	#region background specific variables
	public bool CanBeAutoClosed = true; //if true, then when a player outside of our area clicks we will close this window!  true is probably best for most windows
	public bool IsAlwaysOnTop = false; //if true, then there'll be no doubt this will always draw clicks aheads of every other window!  Obviously this should only be sued for things like the generic content window or the end turn button
	public bool IsPopupAndShouldPreventOtherInput = false; //if true, then when this window is open only it can receive clicks until it is closed... which it will do when a player clicks something not-in-our-area.  Should generally be used in tandem with CanBeAutoClosed
	public bool IsPaletteStyleWindow = false; //if true, then it doesn't get consumed when the player clicks inside of it
	public bool SkipsRenderDuringGameOverAnimations = false; //if it doesn't make sense to show it during gameover animates (and you aren't already overriding OnGUIEvenDuringTheEndOfGame), then set this to true;
	public bool IsTooltipStyleWindow = false;
	public bool CountsAsMainMenuWindow = true;
	public bool IsWindowBackgroundDrawn = true; //if false, this makes for a better "sans background" window as opposed to just setting the alpha to 0 and such.  Make sure you at least set a SetSize on it, though
	/// <summary>
	/// Added to the window box width before halving when WindowFunctionCall centres the title and
	/// content of a centered-darkness window, so a value of 40 shifts them 20 px right.
	/// </summary>
	public int CenteringOffsetX = 0;
	/// <summary>
	/// When true, Render centres bounds on screen, stretches the box over the whole screen, and
	/// queues it in the CenteredDarkness tier with skin custom style 7, while WindowFunctionCall
	/// centres the title and content inside that full-screen box.
	/// </summary>
	public bool IsCenteredDarkness = false;
	/// <summary>
	/// AddControl sets this to true whenever a ZenmevelTextbox or ZenmevelMultilineTextbox is
	/// added; ClearAndResetWindowContent leaves it as it was.
	/// </summary>
	public bool ContainsTextbox = false;
	public bool AllowsTitleScreenWindowOpeningButtons = false;
	public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;
	public bool AllowsSettingsButton = false;
	public bool IsInterruptWindow = false;
	public bool AllowsDragging = true;
	public bool SuppressesGameHUD = false; //if true, then no matter how many non-interrupt, non-SuppressesGameHUD windows there are, the hud will be suppressed by this otpion
	
	
	/// <summary>
	/// Backing field for ShouldBeDrawnNextGUIFrame; assign through the property so that other
	/// windows are hidden and NeedsPreShow is kept right.
	/// </summary>
	private bool isVisible = false;
	/// <summary>
	/// Showing a non-palette window first asks the manager to hide all windows; isVisible is
	/// assigned after that call returns, so this window's own value wins. NeedsPreShow becomes true
	/// only on a hidden-to-shown change; setting true again while visible leaves it alone, and
	/// hiding clears it.
	/// </summary>
	public bool ShouldBeDrawnNextGUIFrame
	{
		get
		{
			return isVisible;
		}
		set
		{
			// Palette-style windows open alongside others without closing them.
			if ( value && !IsPaletteStyleWindow )
				ZenmevelGUIManager.Instance.HideAllWindows();
			if (!value)
				NeedsPreShow = false;
			else if ( !isVisible )
				NeedsPreShow = true;
			isVisible = value;
		}
	}
	

	public bool ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;

	/// <summary>
	/// Set when the window goes from hidden to shown; PreShow clears it again after running.
	/// </summary>
	public bool NeedsPreShow = false;
	
	public bool WasDrawnLastNonInterruptRepaint = false; //this is needed to render the hud with the correct background
	#endregion

	/// <summary>
	/// Guard so that PreShow runs Init only on the first show; ClearAndResetWindowContent calls
	/// Init directly and does not touch it.
	/// </summary>
	private bool hasInitialized = false;

	/// <summary>
	/// Registers the instance in the manager's AllWindows at construction, before any controls
	/// exist; the content itself is only built later by Init.
	/// </summary>
	protected AbstractZenmevelWindow(WindowOrderTier Tier)
	{
		OrderingTier = Tier;
		ZenmevelGUIManager.Instance.AllWindows.Add( this );
	}

	/// <summary>
	/// Puts the within-row cursor at LAYOUT_PADDING (2,2) and then lets the subclass add its
	/// controls; the row cursors keep whatever values they already hold.
	/// </summary>
	public void Init()
	{
		// These are overwritten by BeginRow, so they only matter to placement when a subclass
		// calls row-mode helpers without a BeginRow.
		nextControlWithinRowXMin = LAYOUT_PADDING; 
		nextControlWithinRowYMin = LAYOUT_PADDING;
		SubclassInit();
	}
	/// <summary>
	/// Clears the controls and resets the size trackers and layout cursors, then runs Init, so the
	/// content is laid out again from the top-left.
	/// </summary>
	public void ClearAndResetWindowContent()
	{
		controls.Clear();
		freestandingButtons.Clear();
		// AddControl only ever raises these extents, so they must be zeroed here or old content
		// would keep counting.
		controlXMax = 0;
		controlYMax = 0;
		nextRowOfControlsXMin = 0; 
		nextRowOfControlsYMin = 0;
		// Marked invalid, but Init immediately below puts the within-row cursor back at
		// LAYOUT_PADDING.
		nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
		nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
		Init();
	}
	/// <summary>
	/// Where a subclass creates its controls through the AddX helpers and sizes or positions the
	/// window; it runs inside Init after the cursors are reset.
	/// </summary>
	protected abstract void SubclassInit();
	
	public bool HasInitialized
	{
		get
		{
			return hasInitialized;
		}
	}
	/// <summary>
	/// Runs lazy initialization once, clears NeedsPreShow, then gives the subclass its per-show
	/// hook; it runs every time it is called, not just after a hidden-to-shown change.
	/// </summary>
	public void PreShow()
	{
		if ( !hasInitialized )
		{
			Init();
			hasInitialized = true;
		}
		NeedsPreShow = false;
		SubclassPreShow();
	}
	/// <summary>
	/// Called on every PreShow, after the one-time Init.
	/// </summary>
	protected virtual void SubclassPreShow() { }
	/// <summary>
	/// Consulted only on the last OnGUI call before a real repaint; Render caches the result in
	/// shouldRender and applies it to the other event passes of the same frame.
	/// </summary>
	protected virtual bool SubclassPreRender() { return true; }
	/// <summary>
	/// Drawn after all controls, inside WindowFunctionCall, with the window's on-screen top-left
	/// corner.
	/// </summary>
	protected virtual void SubclassCustomRender(UnityRenderer R, int WindowLeftX, int WindowTopY) { }
	
	/// <summary>
	/// Empty hook that subclasses may override; this class never calls it.
	/// </summary>
	public virtual void PerformPreGUILogic() { }
	/// <summary>
	/// Delegates entirely to the subclass; controls and layout state are not cleared here.
	/// </summary>
	public void ReinitializeForNewGame()
	{
		SubclassReinitializeForNewGame();
	}
	protected abstract void SubclassReinitializeForNewGame();
	
    //bounds are already maintained; these are just useful aliases
    public Rect Bounds {
        get { return bounds; }
    }

	/// <summary>
	/// Height of the measured title, 0 when ToolbarText is empty.
	/// </summary>
	public int ToolbarHeight
	{
        get { return toolbarSize.Height; }
    }
    public int ToolbarWidth {
        get { return toolbarSize.Width; }
    }

	#region SettingPosition
	/// <summary>
	/// Replaces bounds only. windowBoxBounds is not touched, and once the box exists Render takes
	/// the position from it when drawing a background.
	/// </summary>
	protected void SetBounds(Rect ZenmevelRectangle)
	{
        bounds = ZenmevelRectangle;
	}
	/// <summary>
	/// Also moves the window to (0,0); the box is not rebuilt here.
	/// </summary>
	protected void SetSize(int Width, int Height)
	{
		bounds = new Rect( 0, 0, Width, Height );
	}
	/// <summary>
	/// Returns early when the new position equals the rounded current one. Otherwise it rebuilds
	/// the box around bounds: bounds (100,50,300,200) gives a box of (94,44,312,212).
	/// </summary>
	protected void SetPosition(float NewX, float NewY)
	{
        if ( NewX == Mathf.RoundToInt( bounds.x ) && NewY == Mathf.RoundToInt( bounds.y ) )
            return;
        bounds = new Rect( NewX, NewY, bounds.width, bounds.height );
		windowBoxBounds = new Rect(bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_BOTTOM_PADDING + WINDOW_TOP_PADDING);
	}
	/// <summary>
	/// Shifts the requested position so the window, at its current bounds size, fits inside
	/// PermittedRectangle, moving along each axis only as far as the room on the opposite side
	/// allows; set the size before calling.
	/// </summary>
	protected void SetPositionSuchThatWillRemainFullyWithinRectangle(int NewX, int NewY, ZenmevelRectangle PermittedRectangle)
	{
        // Width and height come from the current bounds, truncated to int.
        ZenmevelRectangle proposed = ZenmevelRectangle.Create( NewX, NewY, (int)bounds.width, (int)bounds.height );
		int adjustedX = 0, adjustedY = 0;
		int testX, testY;
        // Left overhang: push right by the overhang, but no further than the space between the two
        // right edges; if that space is 0 or less the window is wider than the area and X is left
        // as requested.
        if ( proposed.X < PermittedRectangle.X ) {
			testX = PermittedRectangle.X - proposed.X;
			if (testX > 0)
			{
				testY = PermittedRectangle.Right - proposed.Right;
				if (testY > 0) {
					// Example: permitted 0..800, proposed X -30 with width 200 (right edge 170):
					// overhang 30, room 630, so it moves right 30 to X 0.
					if (testX < testY) adjustedX = testX;
					else adjustedX = testY;
				}
			}
        } else if ( proposed.Right > PermittedRectangle.Right ) {
			testX = proposed.Right - PermittedRectangle.Right;
			if (testX > 0)
			{
				testY = proposed.X - PermittedRectangle.X;
				if (testY > 0)
				{
					if (testX < testY) adjustedX = -testX;
					else adjustedX = -testY;
				}
			}
        }

        // The vertical axis uses the same rules, using Y, Bottom and the same left/right logic
        // turned to top/bottom.
        if ( proposed.Y < PermittedRectangle.Y ) {
			testX = PermittedRectangle.Y - proposed.Y;
			if (testX > 0)
			{
				testY = PermittedRectangle.Bottom - proposed.Bottom;
				if (testY > 0)
				{
					if (testX < testY) adjustedY = testX;
					else adjustedY = testY;
				}
			}
        } else if ( proposed.Bottom > PermittedRectangle.Bottom ) {
			testX = proposed.Bottom - PermittedRectangle.Bottom;
			if (testX > 0)
			{
				testY = proposed.Y - PermittedRectangle.Y;
				if (testY > 0)
				{
					if (testX < testY) adjustedY = -testX;
					else adjustedY = -testY;
				}
			}
        }
        // SetPosition also rebuilds windowBoxBounds from the adjusted position.
        SetPosition( NewX + adjustedX, NewY + adjustedY );
	}
	/// <summary>
	/// No-op when the rounded Y is unchanged; X is passed through truncated to int.
	/// </summary>
	public void SetY(int NewY)
	{
        if ( NewY == Mathf.RoundToInt( bounds.y ) )
            return;
        // SetPosition repeats the equality check and rebuilds the window box.
        SetPosition( (int)bounds.x, NewY );
	}
	public void SetX(int NewX)
	{
        if ( NewX == Mathf.RoundToInt( bounds.x ) )
            return;
        SetPosition( NewX, (int)bounds.y );
	}
	/// <summary>
	/// No-op when the rounded width matches; otherwise the box is rebuilt from bounds, which also
	/// creates it if it was still unset, so Render will not rebuild it afterwards.
	/// </summary>
	public void SetWidth(int NewWidth)
	{
        if ( NewWidth == Mathf.RoundToInt( bounds.width ) )
            return;
        bounds.width = NewWidth;
		windowBoxBounds = new Rect(bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_BOTTOM_PADDING + WINDOW_TOP_PADDING);
	}
	public void SetHeight(int NewHeight)
	{
        if ( NewHeight == Mathf.RoundToInt( bounds.height ) )
            return;
        bounds.height = NewHeight;
		windowBoxBounds = new Rect(bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_BOTTOM_PADDING + WINDOW_TOP_PADDING);
	}
	#endregion


	#region ToolbarText
	/// <summary>
	/// Title of the window, drawn in the title strip when the background is drawn.
	/// </summary>
	public string ToolbarText
	{
		get
		{
			return toolbarText;
		}
		set
		{
			// Measures only when the text actually changes, using ToolbarTextFont as it is at that
			// moment; a later font change does not re-measure.
			if ( toolbarText != value )
			{
				toolbarText = value;
				// An empty title reserves no space: both toolbar dimensions become 0.
				if ( value == "" ) {
					toolbarSize.Width = 0;
					toolbarSize.Height = 0;
                }
                else
					toolbarSize = Game.Instance.renderer.MeasureGUIText( toolbarText, ToolbarTextFont );
			}
		}
	}
    /// <summary>
    /// Font used both to measure and to draw the title.
    /// </summary>
    public FontType ToolbarTextFont = FontType.BlackSemiSmall; //note that anything but BlackSemiSmall and BlackSmall is a REALLY bad choice for the title bar!
    #endregion

    #region setting window size automatically
    /// <summary>
    /// Autosizes counting every control, visible or not.
    /// </summary>
    protected void SetFromControls()
	{
		SetFromControls(true);
    }
	/// <summary>
	/// Sizes the window to enclose every control's childBounds plus the title strip, keeping the
	/// current position.
	/// </summary>
	protected void SetFromControls(bool IncludeInvisibleControls)
	{
		// Starting from the title size means a window with no controls is still as wide as its
		// title.
		float maxWidth = toolbarSize.Width;
		// With no controls and a 20 px title the height becomes 20 + 20 = 40, since the title
		// height is also added below.
		float maxHeight = toolbarSize.Height;
		AbstractZenmevelControl c;
		for ( int i = 0; i < controls.Count; i ++ ) {
			c = controls[i];
			if ( !IncludeInvisibleControls && !c.IsVisible )
				continue;
			if ( c.childBounds.xMax > maxWidth )
				maxWidth = c.childBounds.xMax;
            if ( c.childBounds.yMax > maxHeight )
                maxHeight = c.childBounds.yMax;
        }
		// Example: title 120x20 and controls reaching xMax 300, yMax 180 give a window of 300 x
		// 200.
		bounds.width = maxWidth;
		bounds.height = ( maxHeight + toolbarSize.Height );
        // Caps the width only when MaxAutosizeWidth is positive; the height is never capped.
        if ( MaxAutosizeWidth > 0 && MaxAutosizeWidth < bounds.width )
            bounds.width = MaxAutosizeWidth;

		// Resizes the box only once it has been built (width > 0), keeping its position; an
		// unbuilt box is left for Render to create from bounds.
		if ( windowBoxBounds.width > 0 ) {
			windowBoxBounds.width = bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING;
			windowBoxBounds.height = bounds.height + WINDOW_BOTTOM_PADDING + WINDOW_TOP_PADDING;
		}
	}
	#endregion

	#region layout shortcuts
	/// <summary>
	/// Centres bounds on the screen, offset up and left by the 6 px padding.
	/// </summary>
	protected void CenterWindow()
	{
        // Example: screen 1920x1080 and window 400x300 give x = 960 - 200 - 6 = 754 and y = 540 -
        // 150 - 6 = 384.
        bounds = new Rect( ( Game.Instance.ActualWidth / 2 ) - ( bounds.width / 2 ) - 
            WINDOW_TOP_PADDING, ( Game.Instance.ActualHeight / 2 ) - ( bounds.height / 2 ) - WINDOW_TOP_PADDING, bounds.width, bounds.height );
		// A built box is reset to the unset marker so Render rebuilds it around the new centred
		// bounds instead of pulling bounds back to the old box position.
		if ( windowBoxBounds.width > 0 )
			windowBoxBounds = new Rect(-1, -1, -1, -1);
	}
	/// <summary>
	/// Sets bounds to the full screen size at (0,0); windowBoxBounds is not changed here.
	/// </summary>
	protected void FillScreen()
	{
		bounds = new Rect( 0, 0, Game.Instance.ActualWidth, 
						   Game.Instance.ActualHeight );
	}
	#endregion

	#region layout helpers
	/// <summary>
	/// Puts the window's top edge at LAYOUT_PADDING (2 px) from the top of the screen.
	/// </summary>
	public void SetY_ToHaveAppropriatePadding()
	{
		SetY( LAYOUT_PADDING );
    }
    #endregion

    #region manual layout helpers
    //Note on manual layout: right now it is a bit faked; essentially, internally we have the controls on a 1-dimensional line (top-to-bottom),
    //       which is horizontally sectioned into vertical sections.  Each vertical section is a column which can have multiple controls vertically, but
    //       each block of those controls takes up the full column width regardless of how much it "needs" horizontally, since we cannot escape 
    //       the fact that we are in a 1-dimensional line right now.
    //       The above can lead to some odd diagonal orderings, albeit in a consistent way.  For example, Column A has a stack of 10; Column B has a stack of 20;
    //       Column C has a stack of 10.  Column A + B are in the first horizontal section, but Column C is in the 2nd horizontal section, so we'll have 10 at the top, 
    //       20 in the middle, and then just the bottom 10 of 20 for our stack in the B column, and Column C will appear top-aligned to the first shack of 10
    // This is not the greatest scheme, but it works better than it ought to.  A controller object for computing the layout could be done at some point if desired
    // It's mostly a result of needing an HTML-ish way to get a top level section and then sub-levels within it for different columns of controls (at varying
    //      top locations), while also wanting "here's another new second level which is fully top aligned without problem to its predecessor!".  
    //      The addingControlsToRow stuff is an attempt to not lead to edge cases in that second level
    bool addingControlsToRow = false, addingControlsToVerticalGroupWithinRow = false;
	/// <summary>
	/// Width of the current column: the widest stacked control plus padding, or the widest finished
	/// row, whichever is larger.
	/// </summary>
	int widthOfCurrentColumn = 0; //Also ignores padding
	/// <summary>
	/// Top Y at which each new column of the current horizontal section starts; 0 until
	/// EndLayoutHorizontalSectionAndStartAnother records a new section top.
	/// </summary>
	int nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
	/// <summary>
	/// Tallest extent below the row top seen so far in the current row; EndRow moves the row cursor
	/// down by it.
	/// </summary>
	int heightOfCurrentRow = 0;
	/// <summary>
	/// Widest control plus padding in the current vertical group; EndVerticalGroupWithinRow moves
	/// the row's X cursor by it.
	/// </summary>
	int widthOfCurrentVerticalGroupWithinRow = 0;

	/// <summary>
	/// Moves the row cursor right by the column's width and back up to the section top. Example:
	/// stacked controls 100 and 150 wide make the column 152, so the next column starts 152 px
	/// further right.
	/// </summary>
	protected void EndLayoutColumnAndStartAnother()
	{
		nextRowOfControlsXMin += widthOfCurrentColumn;
		widthOfCurrentColumn = 0;
		nextRowOfControlsYMin = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
	/// <summary>
	/// Starts a new band below the current column, with columns again beginning at X 0.
	/// </summary>
	protected void EndLayoutHorizontalSectionAndStartAnother()
	{
		// Recorded before ending the column, so the call below resets Y to the current bottom
		// rather than the old section top; only this column's bottom counts, not that of taller
		// earlier columns.
		nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMin;
		EndLayoutColumnAndStartAnother();
		nextRowOfControlsXMin = 0;
    }
	/// <summary>
	/// From here AddControl places controls left to right from the row cursor's position.
	/// </summary>
	protected void BeginRow()
	{
		addingControlsToRow = true;
		heightOfCurrentRow = 0;
		nextControlWithinRowXMin = nextRowOfControlsXMin;
		nextControlWithinRowYMin = nextRowOfControlsYMin;
	}
	/// <summary>
	/// Leaves row mode, moves down by the tallest control in the row, and widens the column to the
	/// row's used width.
	/// </summary>
	protected void EndRow()
	{
		addingControlsToRow = false;
		nextRowOfControlsYMin += heightOfCurrentRow;
		heightOfCurrentRow = 0;
		// Row width is how far the within-row cursor moved: controls 100 and 50 wide starting at X
		// 0 leave it at 154, so the column becomes at least 154.
		if ( widthOfCurrentColumn < nextControlWithinRowXMin - nextRowOfControlsXMin )
			widthOfCurrentColumn = nextControlWithinRowXMin - nextRowOfControlsXMin ;
		// The within-row cursor is marked invalid until the next BeginRow.
		nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
		nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    }
	/// <summary>
	/// Inside a row, stacks the next controls downward at the current X; it only has an effect
	/// between BeginRow and EndRow, since AddControl checks row mode first.
	/// </summary>
	public void BeginVerticalGroupWithinRow()
	{
		addingControlsToVerticalGroupWithinRow = true;
		widthOfCurrentVerticalGroupWithinRow = 0;
	}
	/// <summary>
	/// Moves the row's X cursor past the group and returns Y to the row top. Example: a group whose
	/// widest control is 80 moves the next control 82 px right.
	/// </summary>
	public void EndVerticalGroupWithinRow()
	{
		addingControlsToVerticalGroupWithinRow = false;
		nextControlWithinRowXMin += widthOfCurrentVerticalGroupWithinRow;
		widthOfCurrentVerticalGroupWithinRow = 0;
		nextControlWithinRowYMin = nextRowOfControlsYMin;
	}
	/// <summary>
	/// Cursor values saved while a scroll area is open; -1 when none is in progress.
	/// </summary>
	int vertical_currentScrollableAreaMaxY = -1, vertical_savedForScroll_nextRowOfControlsXMin = -1, vertical_savedForScroll_nextRowOfControlsYMin = -1;
	Rect vertical_ScrollAreaOnScreen = new Rect(), vertical_ScrollAreaInternalPlane = new Rect();
	Vector2 vertical_CurrentScrollPosition = Vector2.zero;
	/// <summary>
	/// Index of the first control inside the scroll view; WindowFunctionCall opens
	/// GUI.BeginScrollView when it reaches it, and -1 means no area. Only one area is recorded, so
	/// a second Begin replaces the first.
	/// </summary>
	int vertical_ScrollAreaFirstEnclosedControlIndex = -1;
	/// <summary>
	/// Index of the last enclosed control, set by EndVerticallyScrollableArea; WindowFunctionCall
	/// closes the scroll view after drawing it.
	/// </summary>
	protected int vertical_ScrollAreaLastEnclosedControlIndex = -1;
	/// <summary>
	/// Starts a scrollable region. XOffset and YOffset are relative to the content area, since
	/// WindowFunctionCall adds contentBounds to them. Controls added until
	/// EndVerticallyScrollableArea are drawn inside the scroll view in the internal plane's
	/// coordinates.
	/// </summary>
	protected void BeginVerticallyScrollableArea(int XOffset, int YOffset, int ExpectedWidth, int HeightOnScreen, int HeightOfInternalPlane)
	{
		vertical_CurrentScrollPosition = Vector2.zero;
		// Bottom of the visible area: from Y 100 with HeightOnScreen 300 this is 402, and the
		// layout cursor moves to 102.
		vertical_currentScrollableAreaMaxY = nextRowOfControlsYMin + HeightOnScreen + LAYOUT_PADDING;
		nextRowOfControlsYMin += LAYOUT_PADDING;

		int adjustedWidth = ExpectedWidth;
		vertical_ScrollAreaOnScreen = new Rect(XOffset, YOffset, adjustedWidth, HeightOnScreen );
		// The inner plane is 20 px narrower than the visible area, starts at X 0, and shares
		// YOffset as its Y.
		vertical_ScrollAreaInternalPlane = new Rect( 0, YOffset, adjustedWidth - 20, HeightOfInternalPlane );
		// Taken before any enclosed control is added, so it is the index of the first one.
		vertical_ScrollAreaFirstEnclosedControlIndex = controls.Count;

		// Only the row cursor is saved; the within-row cursor is zeroed, and BeginRow inside the
		// area overwrites it from the row cursor anyway.
		vertical_savedForScroll_nextRowOfControlsXMin = nextRowOfControlsXMin;
		nextControlWithinRowXMin = 0;
		vertical_savedForScroll_nextRowOfControlsYMin = nextRowOfControlsYMin;
		nextControlWithinRowYMin = 0;
	}
	/// <summary>
	/// Must follow the last enclosed AddX call, since the last index is taken from the current
	/// control count.
	/// </summary>
	protected void EndVerticallyScrollableArea()
	{
		// The visible area's bottom replaces the extent tracker, whatever taller content the
		// internal plane holds.
		controlYMax = vertical_currentScrollableAreaMaxY;
		
		vertical_ScrollAreaLastEnclosedControlIndex = controls.Count - 1;

		nextRowOfControlsXMin = vertical_savedForScroll_nextRowOfControlsXMin;
		vertical_savedForScroll_nextRowOfControlsXMin = -1;
		// Layout resumes below the visible area plus 10 px: saved Y 102 with height 300 gives 412.
		nextRowOfControlsYMin = vertical_savedForScroll_nextRowOfControlsYMin + (int)vertical_ScrollAreaOnScreen.height + (LAYOUT_PADDING * 5);
		vertical_savedForScroll_nextRowOfControlsYMin = -1;
    }
	/// <summary>
	/// Moves the visible area and the internal plane to a Y known only after the content was added.
	/// </summary>
	protected void AmendVerticallyScrollableYOffset(int CorrectedYOffset)
	{
		vertical_ScrollAreaOnScreen.y = CorrectedYOffset;
		vertical_ScrollAreaInternalPlane.y = CorrectedYOffset;
    }
	/// <summary>
	/// Lets the plane height be set after the enclosed content is measured, so the scroll range
	/// matches it.
	/// </summary>
	protected void AmendVerticallyScrollableAreaHeightOfInternalPlane( int CorrectedHeightOfInternalPlane)
	{
		vertical_ScrollAreaInternalPlane.height = CorrectedHeightOfInternalPlane;
    }
	/// <summary>
	/// Snapshot of layout state at the top of a unioned area, where several alternative contents
	/// are laid out over the same space.
	/// </summary>
	float topOfUnionedArea_ControlYMax = 0;
	int topOfUnionedArea_NextRowOfControlsYMin, topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	/// <summary>
	/// Records the state that each alternative rewinds to; call it before the first alternative.
	/// </summary>
	protected void BeginUnionedArea()
	{
		topOfUnionedArea_ControlYMax = controlYMax;
		topOfUnionedArea_NextRowOfControlsYMin = nextRowOfControlsYMin;
		topOfUnionedArea_NextControlWithinRowYMin = nextControlWithinRowYMin;

		topOfUnionedArea_WidthOfCurrentColumn = widthOfCurrentColumn;
		topOfUnionedArea_HeightOfCurrentRow = heightOfCurrentRow;
		topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
	/// <summary>
	/// Largest values seen across alternatives; they start at 0 or the invalid marker and are only
	/// ever raised.
	/// </summary>
	float bottomOfUnionedArea_ControlXMax = 0, bottomOfUnionedArea_ControlYMax = 0;
	int bottomOfUnionedArea_NextRowOfControlsXMin, bottomOfUnionedArea_NextRowOfControlsYMin, bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE, bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	/// <summary>
	/// Call between alternatives: folds the finished one into the maxima and rewinds the cursors to
	/// the snapshot so the next one overlaps it.
	/// </summary>
	protected void StartNewAlternateContentForUnionedArea()
	{
		// Must run before the rewind below, or the finished alternative's extents would be lost.
		UpdateBottomOfUnionedArea();

		// X extent and X cursors restart at 0 rather than at snapshot values.
		controlXMax = 0;
		controlYMax = topOfUnionedArea_ControlYMax;

		// X resets to 0 regardless of where the area began, so a unioned area is expected to start
		// at the left edge.
		nextRowOfControlsXMin = 0;
		nextRowOfControlsYMin = topOfUnionedArea_NextRowOfControlsYMin;

		nextControlWithinRowXMin = 0;
		nextControlWithinRowYMin = topOfUnionedArea_NextControlWithinRowYMin;

		widthOfCurrentColumn = topOfUnionedArea_WidthOfCurrentColumn;
		heightOfCurrentRow = topOfUnionedArea_HeightOfCurrentRow;
		nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	}
	/// <summary>
	/// Takes the largest value of each field separately, so the result can combine values from
	/// different alternatives: one 300 px tall and another 200 px wide give both 300 and 200.
	/// </summary>
	private void UpdateBottomOfUnionedArea()
	{
		if ( bottomOfUnionedArea_ControlXMax < controlXMax )
			bottomOfUnionedArea_ControlXMax = controlXMax;
		if ( bottomOfUnionedArea_ControlYMax < controlYMax )
			bottomOfUnionedArea_ControlYMax = controlYMax;
		if ( bottomOfUnionedArea_NextRowOfControlsXMin < nextRowOfControlsXMin )
			bottomOfUnionedArea_NextRowOfControlsXMin = nextRowOfControlsXMin;
		if ( bottomOfUnionedArea_NextRowOfControlsYMin < nextRowOfControlsYMin )
			bottomOfUnionedArea_NextRowOfControlsYMin = nextRowOfControlsYMin;
		if ( bottomOfUnionedArea_NextControlWithinRowXMin < nextControlWithinRowXMin )
			bottomOfUnionedArea_NextControlWithinRowXMin = nextControlWithinRowXMin;
		if ( bottomOfUnionedArea_NextControlWithinRowYMin < nextControlWithinRowYMin )
			bottomOfUnionedArea_NextControlWithinRowYMin = nextControlWithinRowYMin;

		if ( bottomOfUnionedArea_WidthOfCurrentColumn < widthOfCurrentColumn )
			bottomOfUnionedArea_WidthOfCurrentColumn = widthOfCurrentColumn;
        if ( bottomOfUnionedArea_HeightOfCurrentRow < heightOfCurrentRow )
            bottomOfUnionedArea_HeightOfCurrentRow = heightOfCurrentRow;
        if ( bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother < nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother )
            bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    int bottomOfUnionedArea_WidthOfCurrentColumn,
        bottomOfUnionedArea_HeightOfCurrentRow;
    int topOfUnionedArea_WidthOfCurrentColumn,
        topOfUnionedArea_HeightOfCurrentRow;
    int bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    int topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	/// <summary>
	/// Call after the last alternative: folds it in and continues layout from the largest extents
	/// of all alternatives, with X cursors back at 0.
	/// </summary>
	protected void EndUnionedArea()
	{
		// Needed so the last alternative, which has no following
		// StartNewAlternateContentForUnionedArea, is counted.
		UpdateBottomOfUnionedArea();
		
		controlXMax = 0;
		controlYMax = bottomOfUnionedArea_ControlYMax;

		nextRowOfControlsXMin = 0;
		nextRowOfControlsYMin = bottomOfUnionedArea_NextRowOfControlsYMin;

		nextControlWithinRowXMin = 0;
		nextControlWithinRowYMin = bottomOfUnionedArea_NextControlWithinRowYMin;

		widthOfCurrentColumn = bottomOfUnionedArea_WidthOfCurrentColumn;
		heightOfCurrentRow = bottomOfUnionedArea_HeightOfCurrentRow;
		nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
    //Note that even if when useful they maintain state; the caller is supposed to use nextControlWithin and nextRowOfControls themselves
    //in the ways described back up by EndLayoutColumnAndStartAnother


    //debugging stuff
    protected bool OutputBoundsComputationDebug = false;

    //sets the bounds of the control, and maintains nextControlWithin and nextRowOfControls (the former one uses if in a row, the latter otherwise)
    private void AddControl(AbstractZenmevelControl ControlToAdd, int Width, int Height)
	{
		// Marks the window as holding a text box.
		if ( ControlToAdd is ZenmevelTextbox || ControlToAdd is ZenmevelMultilineTextbox )
			ContainsTextbox = true;

		if ( OutputBoundsComputationDebug ) {
			Debug.Log( "Start" );
			Debug.Log( nextRowOfControlsXMin );
			Debug.Log( nextRowOfControlsYMin );
			Debug.Log( nextControlWithinRowXMin );
			Debug.Log( nextControlWithinRowYMin );
		}
		
		//figure out where we are within the overall row layout, and set our vars to prepare for the next control
		int ourWindowXMin, ourWindowYMin;
		// Stacked mode: the control goes at the row cursor and the cursor moves down. Example:
		// cursor (0,10) and a 100x20 control place it at (0,10), move Y to 32 and make the column
		// at least 102 wide.
		if ( !addingControlsToRow ) {
			ourWindowXMin = nextRowOfControlsXMin;
			ourWindowYMin = nextRowOfControlsYMin;
			// Each stacked control adds its height plus LAYOUT_PADDING.
			nextRowOfControlsYMin += Height + LAYOUT_PADDING;

			if ( widthOfCurrentColumn < Width + LAYOUT_PADDING)
				widthOfCurrentColumn = Width + LAYOUT_PADDING;
        } else {
			// Row mode: placed at the within-row cursor, which then moves right by width plus
			// padding.
			if ( !addingControlsToVerticalGroupWithinRow ) {
				ourWindowXMin = nextControlWithinRowXMin;
				ourWindowYMin = nextControlWithinRowYMin;
				nextControlWithinRowXMin += Width + LAYOUT_PADDING;

				// Row height counts the control's offset below the row top; inside a row that
				// offset is 0 unless a vertical group moved the cursor down.
				if ( heightOfCurrentRow < (ourWindowYMin - nextRowOfControlsYMin) + Height + LAYOUT_PADDING )
					heightOfCurrentRow = (ourWindowYMin - nextRowOfControlsYMin) + Height + LAYOUT_PADDING ;
			} else { //if we are being cleverer than just putting them all in a row, but rather are laying out the columns vertically
				ourWindowXMin = nextControlWithinRowXMin;
				ourWindowYMin = nextControlWithinRowYMin;
				nextControlWithinRowYMin += Height + LAYOUT_PADDING;

				if ( widthOfCurrentVerticalGroupWithinRow < Width + LAYOUT_PADDING )
					widthOfCurrentVerticalGroupWithinRow = Width + LAYOUT_PADDING;

				// Unlike plain row mode, no trailing padding is added to the row height here.
				if ( heightOfCurrentRow < ( ourWindowYMin - nextRowOfControlsYMin ) + Height)
					heightOfCurrentRow = ( ourWindowYMin - nextRowOfControlsYMin ) + Height;
			}
		}
		
		//set the bounds and update the overall size
        Rect bounds = new Rect(ourWindowXMin, ourWindowYMin, Width, Height );

        if ( OutputBoundsComputationDebug ) Debug.Log( bounds );
		// The extents below read childBounds after this call, so whatever the control stores as
		// its bounds is what counts.
		ControlToAdd.SetBounds(bounds);
		// Extents only grow; ClearAndResetWindowContent and the scroll and unioned-area calls are
		// where they are set lower.
		if ( ControlToAdd.childBounds.xMax > controlXMax )
			controlXMax = ControlToAdd.childBounds.xMax;
		if ( ControlToAdd.childBounds.yMax > controlYMax )
			controlYMax = ControlToAdd.childBounds.yMax;

		// Appended at the end, so list order is drawing order and the scroll-area indices refer to
		// positions in this list.
		controls.Add( ControlToAdd );

		if ( OutputBoundsComputationDebug )
			Debug.Log( "Stop" );
	}

	//provide these AddX calls for the various types of controls we constructed
	public ZenmevelLabel AddLabel(int Width, int Height, string Text)
	{
		// Label in FontType.LightNormal at the given size.
		ZenmevelLabel res = new ZenmevelLabel();
        res.SetText(Text, FontType.LightNormal);
		AddControl(res, Width, Height);
		return res;
	}
	public ZenmevelLabel AddLabel(int Width, int Height, string Text, FontType FontType)
	{
		ZenmevelLabel res = new ZenmevelLabel();
		res.SetText( Text, FontType );
		AddControl( res, Width, Height );
		return res;
	}
	public ZenmevelLabel AddLabel(int Width, int Height, string Text, FontType FontType, bool CenterVertically)
	{
		ZenmevelLabel res = new ZenmevelLabel();
		res.CenterVertically = CenterVertically;
		res.SetText( Text, FontType );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// Sized to the measured text plus 6 px width, with a fixed height of 26: text 120 px wide
	/// gives a 126x26 label.
	/// </summary>
	public ZenmevelLabel AddAutosizedOneLineLabel(string Text)
	{
		ZenmevelLabel res = new ZenmevelLabel();
		res.SetText(Text, FontType.LightNormal);
		ZenmevelSize sizeOfText = res.GetTextSize();
		AddControl(res, sizeOfText.Width + 6, 26);
		return res;
	}
    public ZenmevelLabel AddAutosizedOneLineLabel(string Text, FontType FontType)
    {
        ZenmevelLabel res = new ZenmevelLabel();
        res.SetText(Text, FontType );
        ZenmevelSize sizeOfText = res.GetTextSize();
        AddControl(res, sizeOfText.Width + 6, 26);
        return res;
    }
	/// <summary>
	/// Measures with wrapping at MaximumWidth and adds 6 px to both dimensions: text measured at
	/// 300x40 gives a 306x46 label.
	/// </summary>
	public ZenmevelLabel AddAutosizedMultiLineLabel(string Text, FontType FontType, int MaximumWidth)
	{
        ZenmevelSize sizeOfText = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(Text, FontType, MaximumWidth);
		ZenmevelLabel res = new ZenmevelLabel();
		res.SetText( Text, FontType );
        AddControl(res, sizeOfText.Width + 6, sizeOfText.Height + 6 );
		return res;
    }
	/// <summary>
	/// Same as the three-argument overload with FontType.LightNormal.
	/// </summary>
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height)
	{
		return AddDoubleBufferedLabel( Width, Height, FontType.LightNormal );
	}
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height, FontType FontType)
	{
		ZenmevelDoubleBufferedLabel res = new ZenmevelDoubleBufferedLabel();
		res.SetFontType( FontType );
		AddControl( res, Width, Height );
		return res;
	}
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height, FontType FontType, bool CenterVertically)
	{
		ZenmevelDoubleBufferedLabel res = new ZenmevelDoubleBufferedLabel();
		res.CenterVertically = CenterVertically;
		res.SetFontType( FontType );
		AddControl( res, Width, Height );
		return res;
	}
	public ZenmevelTextbox AddTextbox(int Width, int Height, string InitialText)
	{
		ZenmevelTextbox res = new ZenmevelTextbox();
		res.SetText( InitialText );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// The initial text is set after the control has been laid out.
	/// </summary>
	public ZenmevelMultilineTextbox AddMultilineTextbox(int Width, int Height, string InitialText)
	{
		ZenmevelMultilineTextbox res = new ZenmevelMultilineTextbox();
		AddControl( res, Width, Height );
		res.SetText( InitialText );
		return res;
    }
    /// <summary>
    /// Text and click handler are set before layout; the button uses the shared sizing and
    /// placement like any other control.
    /// </summary>
    public ZenmevelButton AddButton(int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate)
	{
		ZenmevelButton res = new ZenmevelButton();
		res.SetText( Text );
		res.SetClickDelegate( ClickDelegate );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// Button with a fixed size chosen by style, listed in freestandingButtons as well as in
	/// controls, so it is laid out and drawn like any other control.
	/// </summary>
	public ZenmevelButton AddFreestandingButton(string Text, int ButtonStyle, Color TextColor, ZenmevelButtonClickDelegate ClickDelegate)
	{
		ZenmevelButton res = new ZenmevelButton();
		res.FontType = FontType.BlackSemiSmall;
		res.SetText( Text );
		res.TextColor = TextColor;
		res.SetClickDelegate( ClickDelegate );
		// Default size for every style; a negative ButtonStyle also keeps the button's default
		// GUIStyle.
		int width = 200, height = 60;
		// Non-negative values index the current skin's custom styles.
		if ( ButtonStyle >= 0 ) {
			res.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[ButtonStyle];
			switch (ButtonStyle)
			{
				// Style 3 is the only one with its own size, 134x44.
				case 3: width = 134; height = 44; break;
				
			}
		}
		freestandingButtons.Add( res );
		AddControl( res, width, height );
		return res;
	}
	public ZenmevelCustomButton AddCustomButton(int Width, int Height)
	{
		ZenmevelCustomButton res = new ZenmevelCustomButton();
		AddControl( res, Width, Height );
		return res;
    }
	/// <summary>
	/// ChangedDelegate may be omitted, in which case null is passed on to the toggle.
	/// </summary>
	public ZenmevelToggle AddToggle(int Width, int Height, string LabelText, ZenmevelToggleChangedDelegate ChangedDelegate = null)
	{
		ZenmevelToggle res = new ZenmevelToggle();
		res.SetLabelText( LabelText );
		res.SetChangedDelegate( ChangedDelegate );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// A 20x20 toggle with an empty label.
	/// </summary>
	public ZenmevelToggle AddSimpleToggle(ZenmevelToggleChangedDelegate ChangedDelegate)
	{
		ZenmevelToggle res = new ZenmevelToggle();
		res.SetLabelText( "" );
		res.SetChangedDelegate( ChangedDelegate );
		AddControl( res, 20, 20 );
		return res;
	}

    /// <summary>
    /// Height is used both as the control's laid-out height and as the height of each item.
    /// </summary>
    public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>(int Width, int Height, IEnumerable<ItemType> Items, ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate, ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegate)
    {
		ZenmevelSingleSelectDropdown<ItemType> res = new ZenmevelSingleSelectDropdown<ItemType>();
        res.SetItems( Items );
        res.SetSelectionChangedDelegate( SelectionChangedDelegate );
        res.SetItemDelegate( ItemDelegate );
        // Per-item height equals the closed control's height.
        res.SetHeightPerItem( Height );
        AddControl( res, Width, Height );
        return res;
    }
	
	/// <summary>
	/// Both delegates may be omitted and null is passed on to the slider.
	/// </summary>
	public ZenmevelHorizontalSlider<ItemType> AddHorizontalSlider<ItemType>(int Width, int Height, int ValueDisplayWidth, IEnumerable<ItemType> Items, ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> SelectionChangedDelegate = null, ZenmevelHorizontalSliderItemDelegate<ItemType> ItemToStringDelegate = null)
	{
		ZenmevelHorizontalSlider<ItemType> res = new ZenmevelHorizontalSlider<ItemType>();
        res.SetItems( Items );
        res.SetValueDisplayWidth( ValueDisplayWidth );
        res.SetSelectionChangedDelegate( SelectionChangedDelegate );
        res.SetItemDelegate( ItemToStringDelegate );
        AddControl( res, Width, Height );
        return res;
    }
	/// <summary>
	/// Always 20 px wider than requested, the same margin AddButtonSet adds unless
	/// OmitRoomForScrollbar is set.
	/// </summary>
	public ZenmevelButtonTextlineSet AddButtonTextlineSet(int Width, int Height, IEnumerable<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<TextLine> ItemToStringDelegate)
    {
		Width += 20;
		ZenmevelButtonTextlineSet res = new ZenmevelButtonTextlineSet();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		res.SetItemToGUIContentDelegate( ItemToStringDelegate );
		AddControl( res, Width, Height);
		return res;
	}
	/// <summary>
	/// 20 px are added to Width here too; the per-item size is set after layout.
	/// </summary>
	public ZenmevelButtonFileDataSet AddButtonFileDataSet(int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ZenmevelButtonFileDataSet.FileData> Items, ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> ItemClickedDelegate)
    {
		Width += 20;
		ZenmevelButtonFileDataSet res = new ZenmevelButtonFileDataSet();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		AddControl(res, Width, Height);
        res.SetSizePerItem( SizePerItem );
      return res;
	}
	public ZenmevelButtonSet<ItemType> AddButtonSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToStringDelegate)
    {
		return AddButtonSet<ItemType>(Width, Height, HeightPerItem, Items, ItemClickedDelegate, ItemToStringDelegate, false);
	}
	/// <summary>
	/// Width 200 becomes 220 unless OmitRoomForScrollbar is true.
	/// </summary>
	public ZenmevelButtonSet<ItemType> AddButtonSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToStringDelegate, bool OmitRoomForScrollbar)
    {
		if ( !OmitRoomForScrollbar )
			Width += 20;

		ZenmevelButtonSet<ItemType> res = new ZenmevelButtonSet<ItemType>();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		res.SetItemToGUIContentDelegate( ItemToStringDelegate );
		res.SetHeightPerItem( HeightPerItem );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// Keeps the 20 px margin.
	/// </summary>
	public ZenmevelButtonSetSelfRender AddButtonSetSelfRender(int Width, int Height, int HeightPerItem, IEnumerable<IBoundedSelfRenderer> Items, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate)
    {
		return AddButtonSetSelfRender(Width, Height, HeightPerItem, Items, ItemClickedDelegate, false);
    }
	/// <summary>
	/// Items draw themselves; only the click handler and per-item height are configured here.
	/// </summary>
	public ZenmevelButtonSetSelfRender AddButtonSetSelfRender(int Width, int Height, int HeightPerItem, IEnumerable<IBoundedSelfRenderer> Items, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate, bool OmitRoomForScrollbar)
    {
		if ( !OmitRoomForScrollbar )
			Width += 20;
		ZenmevelButtonSetSelfRender res = new ZenmevelButtonSetSelfRender();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		res.SetHeightPerItem( HeightPerItem );
        AddControl( res, Width, Height );
		return res;
    }
    /// <summary>
    /// Always adds 20 px to Width before layout.
    /// </summary>
    public ZenmevelButtonToggleSet<ItemType> AddButtonToggleSet<ItemType>(int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate)
    {
		Width += 20;

		ZenmevelButtonToggleSet<ItemType> res = new ZenmevelButtonToggleSet<ItemType>();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		res.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		res.SetSizePerItem( SizePerItem );
        AddControl( res, Width, Height );
		return res;
    }
	/// <summary>
	/// Always adds 20 px to Width before layout.
	/// </summary>
	public ZenmevelMutiSelectToggleSet<ItemType> AddZenmevelMultiSelectToggleSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items, ZenmevelMultiSelectionChangedDelegate<ItemType> SelectionChangedDelegate, ZenmevelItemToStringDelegate<ItemType> ItemToContentDelegate, ZenmevelItemMouseoverDelegate<ItemType> ItemMouseoverDelegate)
    {
		Width += 20;
		ZenmevelMutiSelectToggleSet<ItemType> res = new ZenmevelMutiSelectToggleSet<ItemType>();
		res.SetItems( Items );
		res.SetSelectionChangedDelegate( SelectionChangedDelegate );
		res.SetItemToGUIContentDelegate( ItemToContentDelegate );
		res.SetItemMouseoverDelegate( ItemMouseoverDelegate );
		res.SetHeightPerItem( HeightPerItem );
        AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// Always adds 20 px to Width before layout.
	/// </summary>
	public ZenmevelButtonSpinnerSet<ItemType> AddButtonSpinnerSet<ItemType>(int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items, ZenmevelButtonSpinnerClickDelegate<ItemType> ItemClickedDelegate, ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate)
	{
		Width += 20;
		ZenmevelButtonSpinnerSet<ItemType> res = new ZenmevelButtonSpinnerSet<ItemType>();
		res.SetItems( Items );
		res.SetItemClickedDelegate( ItemClickedDelegate );
		res.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		res.SetSizePerItem( SizePerItem );
		AddControl( res, Width, Height );
		return res;
	}
	/// <summary>
	/// The grid also gets the 20 px margin; it is created empty for the caller to fill.
	/// </summary>
	public ZenmevelGrid AddZenmevelGrid(int Width, int Height)
	{
		Width += 20;
		ZenmevelGrid res = new ZenmevelGrid();
		AddControl( res, Width, Height );
		return res;
	}
	#endregion

	#region Alternate Auto-Layouts
	/// <summary>
	/// Rearranges all controls in a staircase from the bottom-right corner up and to the left,
	/// writing childBounds directly and ignoring the layout cursors.
	/// </summary>
	protected void StaggerControlsFromBottomBottomRight(int Bottom, int Right, int UpperMin, int XSpacer, int YSpacer, int ControlWidth, int ControlHeight, bool UseMainMenuOffsets, bool GroupControlPairsOnSameRow, bool IgnoreInvisibleControls)
	{
		// With no controls there is nothing to place, and the divisions by the control count below
		// would fail.
		if ( controls.Count == 0 )
			return;
		// Clamps the arrangement to at least 160 px from the top and 5 px inside the bottom and
		// right screen edges.
		if ( UpperMin < 160 )
			UpperMin = 160;
		if ( Bottom > Game.Instance.ActualHeight - 5 )
			Bottom = Game.Instance.ActualHeight - 5;
		if ( Right > Game.Instance.ActualWidth - 5 )
			Right = Game.Instance.ActualWidth - 5;
		// Counts every control, visible or not, when working out spacing.
		int startingX = Right - ControlWidth - ( controls.Count * XSpacer );
		// When the staircase would start left of X 10, XSpacer is shrunk to fit. Example: Right
		// 1000, ControlWidth 200, 10 controls, XSpacer 100 gives -200, so XSpacer becomes 790/10 =
		// 79 and the start becomes 10.
		if ( startingX < 10 ) {
			// Only this smaller XSpacer carries on; startingX is recomputed before placement.
			XSpacer = ( Right - ControlWidth - 10 ) / controls.Count;
			startingX = Right - ControlWidth - ( controls.Count * XSpacer );
			if ( startingX < 10 )
				startingX = 10;
		}
		// Total vertical space used by controls, counting each pair's taller member once in pair
		// mode.
		int combinedHeights = 0;
		float pairHeight = 0;
		bool highNext = true;
		AbstractZenmevelControl control;
		for ( int i = 0; i < controls.Count; i++ ) {
			control = controls[i];
			if ( IgnoreInvisibleControls && !control.IsVisible )
				continue;
			// In pair mode each two visible controls share a row, so only the taller of the two
			// adds to the total.
			if ( GroupControlPairsOnSameRow ) {
				if ( highNext ) {
					pairHeight = control.childBounds.height;
					highNext = false;
				} else {
					if ( pairHeight < control.childBounds.height )
						pairHeight = control.childBounds.height;
					combinedHeights += Mathf.RoundToInt( pairHeight );
					highNext = true;
				}
			} else {
				combinedHeights += Mathf.RoundToInt( control.childBounds.height );
			}
		}
		// Free space per control, at least 1; YSpacer is capped to it so the staircase stays below
		// UpperMin.
		int heightBetweenEach = ( Bottom - UpperMin - combinedHeights ) / controls.Count;
		if ( heightBetweenEach < 1 )
			heightBetweenEach = 1;
		// Example: Bottom 1000, UpperMin 160, heights 400 and 4 controls give 110, so a YSpacer of
		// 20 is kept.
		if ( heightBetweenEach < YSpacer )
			YSpacer = heightBetweenEach;
		// Continuing the example: 400 + 20 * 4 = 480 is under 840, so Bottom rises by (840 - 480)
		// / 2 = 180 to 820, centring the stack in the free band.
		int restingHeight = combinedHeights + ( YSpacer * ( GroupControlPairsOnSameRow ? controls.Count / 2 : controls.Count ) );
		if ( restingHeight < Bottom - UpperMin ) {
			//if we have the space, then nest nicely near the middle
			Bottom -= ( Bottom - UpperMin - restingHeight ) / 2;
		}
		// Placement restarts with the rightmost control flush with Right minus its width.
		startingX = Right - ControlWidth;
		int lastY = Bottom;
		control = null;
		AbstractZenmevelControl lastControlOnSameRow = null;
		highNext = true;
		// Walks from the last control to the first, so the last one lands lowest and furthest
		// right.
		for ( int i = controls.Count - 1; i >= 0; i-- ) {
			control = controls[i];
			if ( IgnoreInvisibleControls && !control.IsVisible )
				continue;
			// In pair mode the first control met in a pair sits at startingX and the next one at
			// the same Y to its right; only after the second do X and Y step on.
			if ( GroupControlPairsOnSameRow ) {
				// Y drops only by this control's height, and the pair's second control shares this
				// Y.
				if ( highNext ) {
					lastY -= Mathf.RoundToInt( control.childBounds.height );
					control.childBounds.x = startingX;
					control.childBounds.y = lastY;
					highNext = false;
				} else {
					// The partner goes 6 px to the right of the control placed just before it.
					if ( lastControlOnSameRow == null )
						control.childBounds.x = startingX;
					else
						control.childBounds.x = startingX + 6 + lastControlOnSameRow.childBounds.width;
					control.childBounds.y = lastY;
					// The staircase steps left by XSpacer and up by YSpacer once per pair.
					startingX -= XSpacer;
					lastY -= YSpacer;
					highNext = true;
                }
			} else {
				// Without pairing each control is its own step.
				lastY -= Mathf.RoundToInt( control.childBounds.height );
				control.childBounds.x = startingX;
				control.childBounds.y = lastY;
				startingX -= XSpacer;
				lastY -= YSpacer;
            }
			lastControlOnSameRow = control;
		}
    }
    #endregion


	#region Input handling
	/// <summary>
	/// Empty hook for key presses; subclasses override it.
	/// </summary>
	public virtual void HandleKeyDown(KeyCode KeyCode, EventModifiers EventModifiers) { }

    #endregion

    #region painting
    /// <summary>
    /// Padded window rectangle queued for drawing. The value (-1,-1,-1,-1) means unbuilt: Render
    /// builds it from bounds when its width is negative, and SetFromControls resizes it only when
    /// its width is positive.
    /// </summary>
    public Rect windowBoxBounds = new Rect( -1, -1, -1, -1 );
    /// <summary>
    /// Mouse position captured by Render so that WindowFunctionCall, which gets no mouse argument,
    /// can pass it to controls.
    /// </summary>
    Vector3 lastMousePositionFromTopLeft = new Vector3();
    /// <summary>
    /// When set, replaces the skin's window style for the background.
    /// </summary>
    protected GUIStyle OverrideGUIStyle = null;
    /// <summary>
    /// Cached SubclassPreRender result, reused for the event passes that do not recompute it.
    /// </summary>
    private bool shouldRender = true;
    //this is where we queue this window up in the window painting system
    public void Render(Vector3 MousePositionFromTopLeft)
    {
        // Stored before any early return, so the mouse position stays current even on frames that
        // skip drawing.
        lastMousePositionFromTopLeft = MousePositionFromTopLeft;

		// The subclass is asked only on the pass just before a repaint; earlier passes reuse the
		// previous answer.
		if (Game.IsLastOnGUICallBeforeActualRepaint)
			shouldRender = SubclassPreRender();

		// A false result skips queuing entirely, so WindowFunctionCall does not run and no
		// controls are drawn.
		if (!shouldRender)
			return;

        // Centered darkness queues a full-screen box in the dedicated tier and recentres bounds on
        // every call.
        if (IsCenteredDarkness)
        {
			CenterWindow();
			// The box covers the whole screen regardless of bounds, so WindowFunctionCall centres
			// the content within it.
			windowBoxBounds = new Rect(0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight);
			// Skin custom style 7 is used as the full-screen background.
			ZenmevelGUIManager.Instance.QueueWindowDisplay( windowBoxBounds, WindowOrderTier.CenteredDarkness, MainCameraLogic.Instance.CurrentSkin.customStyles[7], WindowFunctionCall, this );
			WasDrawnLastNonInterruptRepaint = true;
        } else if (IsWindowBackgroundDrawn)
        {
            // Builds the box lazily from bounds when it is still unset, e.g. after CenterWindow
            // reset it.
            if (windowBoxBounds.width < 0)
            {
                windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING,
                                                bounds.height + WINDOW_BOTTOM_PADDING + WINDOW_TOP_PADDING);
            }
            // The override style, if any, replaces the skin's window style.
            if (this.OverrideGUIStyle != null)
            {
				ZenmevelGUIManager.Instance.QueueWindowDisplay( windowBoxBounds, OrderingTier, OverrideGUIStyle, WindowFunctionCall, this );
            }
            else
            {
				ZenmevelGUIManager.Instance.QueueWindowDisplay( windowBoxBounds, OrderingTier, MainCameraLogic.Instance.CurrentSkin.window, WindowFunctionCall, this );
            }
			WasDrawnLastNonInterruptRepaint = true;
			// The box is the source of position: bounds is pulled to 6 px inside it each time the
			// background is drawn.
			bounds.x = windowBoxBounds.x + WINDOW_LEFT_PADDING;
			bounds.y = windowBoxBounds.y + WINDOW_TOP_PADDING;
        }
		else
		{
			// Without a background the box is queued as it stands; it is neither rebuilt nor
			// copied back into bounds, and WasDrawnLastNonInterruptRepaint is not set here.
			ZenmevelGUIManager.Instance.QueueWindowDisplay( windowBoxBounds, OrderingTier, MainCameraLogic.Instance.CurrentSkin.window, WindowFunctionCall, this );
		}
    }

	/// <summary>
	/// Padding around the content on each side: the box is 12 px wider and 12 px taller than
	/// bounds.
	/// </summary>
	public const int WINDOW_TOP_PADDING = 6, WINDOW_LEFT_PADDING = 6, WINDOW_BOTTOM_PADDING = 6, WINDOW_RIGHT_PADDING = 6;
	/// <summary>
	/// Gap left after each control by the automatic layout, and the unit for scroll-area spacing.
	/// </summary>
	public const int LAYOUT_PADDING = 2;
	public const int TOOLTIP_Y_PADDING = 30; //padding that tooltips need to get offset downwards, so as to not be on top of our controls

	/// <summary>
	/// Backing field, off by default.
	/// </summary>
	bool shouldRepositionAutomaticallyWithChangeInControlSize = false;

	/// <summary>
	/// When true, WindowFunctionCall re-fits the window to its controls after drawing and shifts it
	/// by half of any growth so it stays centred.
	/// </summary>
	protected bool ShouldRepositionAutomaticallyWithChangeInControlSize 
	{
		get
		{
			return shouldRepositionAutomaticallyWithChangeInControlSize;
		}
		set
		{
			shouldRepositionAutomaticallyWithChangeInControlSize = value;
		}
	}
    //The actual callback when GUI code gets called
    public void WindowFunctionCall(int WindowLeftX, int WindowTopY)
    {
		// Ends the callback at once when no camera logic instance remains.
		if ( MainCameraLogic.Instance == null ) return; //hack for after the game has exited

        // Title strip across the full content width, with the top padding included in its height.
        Rect toolbarBounds = new Rect(WindowLeftX, WindowTopY, this.bounds.width, toolbarSize.Height + WINDOW_TOP_PADDING);

		// For a centered-darkness window the title is moved into the middle of the full-screen
		// box.
		if (IsCenteredDarkness)
		{
			// Example: box width 1920, offset 0 and content width 400 move the title right by 760.
			toolbarBounds.x += (windowBoxBounds.width + CenteringOffsetX - this.bounds.width) / 2;
			toolbarBounds.y += (windowBoxBounds.height - this.bounds.height) / 2;
        }

        // The title is drawn only when the window has a background and a non-empty title.
        if (IsWindowBackgroundDrawn)
        {
			if ( toolbarText != "" )
				ZenmevelGUIManager.Instance.DrawTextViaRenderer( toolbarBounds, toolbarText, ToolbarTextFont, true, true );
        }

        // Window-sized rectangle at the callback's origin, used only to cull controls that fall
        // outside the window.
        Rect bounds = new Rect( WindowLeftX, WindowTopY, this.bounds.width, this.bounds.height );

        // Content origin: inside the padding and below the title strip.
        Rect contentBounds = new Rect(WindowLeftX + WINDOW_LEFT_PADDING, WindowTopY + WINDOW_TOP_PADDING + toolbarSize.Height, this.bounds.width, this.bounds.height );

		if (IsCenteredDarkness)
		{
            // Here the centring offset replaces the origin rather than being added to it.
            contentBounds.x = ( windowBoxBounds.width + CenteringOffsetX - this.bounds.width ) / 2;
            contentBounds.y = ( windowBoxBounds.height - this.bounds.height ) / 2;
        }
		// Records whether any control's extent grew during this pass.
		bool controlSetBoundsWithinHasChanged = true;
		// Extents before drawing, kept so the window can be shifted by half of any growth
		// afterwards.
		float lastWidth = controlXMax, lastHeight = controlYMax;
		// Controls outside a scroll view get the plain mouse position; inside it a translated copy
		// is used.
		Vector2 mousePos = lastMousePositionFromTopLeft, checkControlMousePos = mousePos;
		// Scroll distance subtracted from enclosed controls' Y for culling; reset to 0 after the
		// scroll view closes.
		float scrollAreaOffset = 0;
		Rect controlBoundsToActuallyUse = new Rect( 0, 0, 0, 0 );
		Rect controlBoundsWeDrawIn = contentBounds;
        for ( int i = 0; i < controls.Count; i ++ )
        {
			AbstractZenmevelControl checkControl = controls[i];
            
            //check if we are starting a vertically scrollable area.  If we are, then update some vars and then create the boundaries
            if ( i == vertical_ScrollAreaFirstEnclosedControlIndex ) {
				// The scroll area's stored offsets are relative to the content origin and become
				// absolute here.
				Rect scrollableAreaBounds = new Rect( vertical_ScrollAreaOnScreen.x, vertical_ScrollAreaOnScreen.y, vertical_ScrollAreaOnScreen.width, vertical_ScrollAreaOnScreen.height );
				scrollableAreaBounds.x += contentBounds.x;
				scrollableAreaBounds.y += contentBounds.y;
                // GUI.BeginScrollView returns the updated scroll position, which is kept for the
                // next frame.
                vertical_CurrentScrollPosition = GUI.BeginScrollView(scrollableAreaBounds, vertical_CurrentScrollPosition, vertical_ScrollAreaInternalPlane );
				scrollAreaOffset = vertical_CurrentScrollPosition.y;
				// Enclosed controls are drawn relative to the internal plane rather than the
				// content area.
				controlBoundsWeDrawIn = vertical_ScrollAreaInternalPlane;
				// Mouse translated into plane coordinates. Example: mouse (300,400), area at
				// (106,150), scrolled 50, plane Y 20 give (194, 400 + 50 - 150 + 20 = 320).
				checkControlMousePos = mousePos;
				checkControlMousePos.y += vertical_CurrentScrollPosition.y;
				checkControlMousePos.x -= scrollableAreaBounds.x;
				checkControlMousePos.y -= scrollableAreaBounds.y;
				checkControlMousePos.x += vertical_ScrollAreaInternalPlane.x;
				checkControlMousePos.y += vertical_ScrollAreaInternalPlane.y;
            }
			
            //draw each control if it is visible
			controlBoundsToActuallyUse.x = WindowLeftX + checkControl.childBounds.x;
			// Screen position for culling only, moved up by the scroll distance inside a scroll
			// view.
			controlBoundsToActuallyUse.y = WindowTopY + checkControl.childBounds.y - scrollAreaOffset;
			controlBoundsToActuallyUse.width = checkControl.childBounds.width;
			controlBoundsToActuallyUse.height = checkControl.childBounds.height;
			// Invisible controls and controls fully outside the window are skipped; touching edges
			// still count as overlap.
			if ( checkControl.IsVisible && DoRectanglesIntersect( bounds, controlBoundsToActuallyUse ) ) {
				// Each drawn control records the window that last drew it.
				checkControl.LastDrawnInWindow = this;
				checkControl.Render( controlBoundsWeDrawIn, vertical_CurrentScrollPosition, checkControlMousePos );
				// Growth of 1 px or less (LAYOUT_PADDING / 2 in integer maths) is ignored: xMax
				// going from 300 to 301 is not recorded, while 302 is.
				if ( checkControl.childBounds.xMax - controlXMax > LAYOUT_PADDING / 2 ) {
					controlSetBoundsWithinHasChanged = true;
					controlXMax = checkControl.childBounds.xMax;
				}
				if ( checkControl.childBounds.yMax - controlYMax > LAYOUT_PADDING / 2 ) {
					controlSetBoundsWithinHasChanged = true;
					controlYMax = checkControl.childBounds.yMax;
				}
			}

            //check if this is the end of a vertically scrollable area.  Close out the scrollable area if so
            if ( i == vertical_ScrollAreaLastEnclosedControlIndex ) {
				// Closes the view opened at the first enclosed index and restores the plain mouse
				// position, drawing area and offset for the controls that follow.
				GUI.EndScrollView();
				checkControlMousePos = mousePos;
				controlBoundsWeDrawIn = contentBounds;
				scrollAreaOffset = 0;
            }
        }
        // Creates a renderer when none exists, so SubclassCustomRender always receives one.
        if (Game.Instance.renderer == null) Game.Instance.renderer = new UnityRenderer();
		// Custom drawing happens after all controls, so it appears over them.
		SubclassCustomRender( Game.Instance.renderer, WindowLeftX, WindowTopY );

        //shrink the window if it is set to respond to changes in control size
		if ( controlSetBoundsWithinHasChanged && ShouldRepositionAutomaticallyWithChangeInControlSize ) {
            // Re-fits bounds to the controls, then moves the window back by half the growth: xMax
            // rising from 300 to 340 moves it 20 px left.
            SetFromControls();
            // Only bounds moves here; when a background is drawn, Render takes the position from
            // windowBoxBounds again on the next frame.
            this.bounds.x -= ( controlXMax - lastWidth ) / 2;
            this.bounds.y -= ( controlYMax - lastHeight ) / 2;
        }
    }
    /// <summary>
    /// Overlap test with inclusive edges: rectangles that only share a border, such as one ending
    /// at x 100 and another starting at x 100, count as intersecting.
    /// </summary>
    static bool DoRectanglesIntersect(Rect Rectangle1, Rect Rectangle2)
    {
		// The strict comparisons reject only rectangles with a real gap between them on either
		// axis.
		if ( Rectangle1.xMax < Rectangle2.xMin ||
			Rectangle2.xMax < Rectangle1.xMin )
			return false; //one rectangle is to the left of the other
		else if ( Rectangle1.yMax < Rectangle2.yMin ||
			Rectangle2.yMax < Rectangle1.yMin )
			return false; //one rectangle is above the other
		else return true;
    }
    #endregion

    

    #region for simple scrolling of text
    /// <summary>
    /// Adds a label sized to wrap within the scroll area less 40 px, centres it horizontally and
    /// stacks it at nextY, returning the advanced nextY through the ref parameter.
    /// </summary>
    protected ZenmevelLabel AddSizedLabelForScrollArea( string Text, FontType FType, int ScrollAreaWidth, Color InnerColor, int PaddingAmount, ref float nextY)
    {
        // The 40 px margin is LAYOUT_PADDING times 20.
        ZenmevelSize sizeOfText = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(Text, FType, ScrollAreaWidth - ( LAYOUT_PADDING * 20 ) );
        ZenmevelLabel label = AddLabel(sizeOfText.Width, sizeOfText.Height, Text, FType );
        // Overrides the position AddLabel chose. Example: area 400 and text 300 wide give X 50.
        // The extent trackers were already updated from the cursor position.
        label.childBounds.x = ( ScrollAreaWidth - label.childBounds.width ) / 2;
        label.childBounds.y = nextY;
        label.InnerColor = InnerColor;
        // The next label starts below this one plus PaddingAmount.
        nextY = label.childBounds.yMax + PaddingAmount;
        return label;    
    }
    #endregion

    #region Tooltip stuff
    /// <summary>
    /// Anchors tooltips to the open dropdown's popup when the manager has one expanded, whichever
    /// window owns it, and otherwise to this window's content left edge.
    /// </summary>
    public int GetTooltipAnchorX()
    {
        // The dropdown check comes first, so an expanded dropdown anywhere takes precedence over
        // this window.
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
        {
            return (int)ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().xMin;
        } else
        {
            return (int)Bounds.xMin;
        }
    }
    /// <summary>
    /// Same rule as GetTooltipAnchorX for the top edge.
    /// </summary>
    public int GetTooltipAnchorY()
    {
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
        {
            return (int)ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().yMin;
        }
        else
        {
            return (int)Bounds.yMin;
        }
    }
    #endregion Tooltip stuff

	/// <summary>
	/// Linear search of this window's controls, which also includes freestanding buttons since they
	/// are added to the same list.
	/// </summary>
	public bool GetContainsControl(AbstractZenmevelControl Control)
	{
		return this.controls.Contains( Control );
	}
}
