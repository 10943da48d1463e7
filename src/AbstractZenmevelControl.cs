public abstract class AbstractZenmevelControl
{
    public abstract void Render( UnityEngine.Rect ParentZenmevelRectangle, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft ); //has to be abstract because each child will need to do different behavior

    //set when we do certain things. You can also use it for your own purposes...
    public AbstractZenmevelWindow LastDrawnInWindow = null;

    /// <summary>
    /// Width and height here are also the space the button centres its text and overlay image in.
    /// </summary>
    public UnityEngine.Rect childBounds = new UnityEngine.Rect(0, 0,0,0); //relative to the parent window, don't screw with this yourself unless you know what you're doing

    //set this to a number if you want to keep dropdown (and maybe other?) popup content from drawing below that Y
    //useful if you need a dropdown near the bottom of a window, but you need the popup to go upward
    public int RestrictExpandedDropdownToBeAboveThisY = -1;

    public string InternalUnityName = ""; //necessary to get the right UI behavior out of Unity, for some reason
    private static int NextInternalNameSuffix = 1; //used to look up controls okay

    public bool IsVisible = true;
    public bool IsEnabled = true;

    #region constructor
    protected AbstractZenmevelControl()
    {
        // Each new control takes the next number from a counter shared by all subclasses, so two
        // controls made in one run never share a name. The counter is static and unsynchronised,
        // so controls are expected to be built on one thread.
        this.InternalUnityName = "InternalName_" + AbstractZenmevelControl.NextInternalNameSuffix++;
    }
    #endregion

    #region accessors
    //SET
    public void SetBounds( UnityEngine.Rect NewBounds )
    {
        this.childBounds = NewBounds;
    }
    public void SetWidth( float NewWidth )
    {
        childBounds.width = NewWidth;
    }
    public void SetHeight( float NewHeight )
    {
        childBounds.height = NewHeight;
    }

    //GET
    protected UnityEngine.Rect GetBounds( UnityEngine.Rect ParentZenmevelRectangle )
    {
        // Converts the parent-relative childBounds to absolute coordinates by adding the parent's
        // top-left corner. Width and height carry over unchanged, e.g. parent at (100,50) and
        // child at (10,20) gives (110,70).
        return new UnityEngine.Rect( ParentZenmevelRectangle.xMin + this.childBounds.xMin, ParentZenmevelRectangle.yMin + this.childBounds.yMin, this.childBounds.width, this.childBounds.height );
    }
    #endregion

    #region mouseover functions
    ZenmevelControlMouseoverDelegate mouseoverDelegate = null;
    public void SetMouseoverDelegate( ZenmevelControlMouseoverDelegate NewMouseoverDelegate )
    {
        this.mouseoverDelegate = NewMouseoverDelegate;
    }
    
    //calls the registered mouseover delegate, if any, when the mouse is over this control
    protected bool TryMouseoverEvent( UnityEngine.Rect AbsoluteControlBounds, UnityEngine.Vector3 MousePositionFromTopLeft )
    {
        // Returns true whenever the mouse counts as over the control, even when no delegate is
        // set, so callers can test hover without registering a callback.
        if ( !AbsoluteControlBounds.Contains( MousePositionFromTopLeft ) )
            return false; //no mouseover on this window
        
        //See if something else has this as an active expanded dropdown, and the mouse is over that
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null && ZenmevelGUIManager.Instance.ExpandedDropdown != this 
            && ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().Contains(MousePositionFromTopLeft)) 
        {
            //can't mouse over a control if the mouse is over a different active expanded dropdown
            //but this only works for dropdowns
            return false;
        }
            

        if ( this.mouseoverDelegate == null )
            return true; //we've covered our bases

        this.mouseoverDelegate(); //call the callback

        return true;
    }
    #endregion

    #region popup content
    //idea being that this is called at the end of RenderGUI; set up here to render the popup list if you expand the control
    public virtual void RenderPopupContent()
    {
    }

    //useful for stuff like dropdowns that want to draw onto their window with a different stuff
    public virtual void RenderActualPopupContent( int WindowLeftX, int WindowTopY )
    {
    }

    //returns the area that the popup will render into
    public virtual UnityEngine.Rect GetLastPopupContentBounds()
    {
        // The default is an empty rect at the origin, which contains no point, so controls without
        // popups never block hover elsewhere.
        return new UnityEngine.Rect();
    }

    #endregion
}
