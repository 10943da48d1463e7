/*
 * A textbox for Unity's immediate-mode GUI that can be edited only while it is the GUI manager's
 * active textbox; otherwise it draws its text as a label styled like a text field. Each Render
 * call draws the field and applies any pending focus or caret requests. It then filters the edit
 * through the validation type and length limit, and reports any change to OnChangeDelegate. A
 * mouse-up inside its bounds makes it active unless a dropdown is expanded, and an expanded
 * dropdown also takes active status away. GetText normalises integer content when it is read.
 */
using ModApi.Common;
using System;
using UnityEngine;

public class ZenmevelTextbox : AbstractZenmevelControl {

	private string content = "";
	/// <summary>
	/// Zero or less means no limit; otherwise an edit is kept only if it is strictly shorter, so 10
	/// allows at most 9 characters.
	/// </summary>
	public int MaxTextLength = 0;
	public bool IsPasswordField = false;
	public bool ShouldCaptureAllInputWhileDisplayed = false;
	private ZenmevelTextboxValidationType validationType = ZenmevelTextboxValidationType.NONE;
	private ZenmevelIntegerForTextboxDelegate minimumValueDelegate = null;
	private ZenmevelIntegerForTextboxDelegate maximumValueDelegate = null;

    public OnChangeDelegate OnChangeDelegate = null;
    private bool ShouldSetFocusOnNextRender = false;
    /// <summary>
    /// While this is positive, each active render moves the caret to the end of the focused field
    /// and decrements it.
    /// </summary>
    private int SetCursorToEndOfControlOnNextNumberOfRenders = 0;
    public bool ShouldAlwaysBecomeActiveTextboxWhenVisible = false;
    /// <summary>
    /// -1 means no control number is assigned; a number is taken on the first active render and
    /// dropped when inactive.
    /// </summary>
    private int MyTextboxNumber = -1;

    /// <summary>
    /// Shared by all textboxes and starting at 1, so control names run textb1, textb2 and so on.
    /// </summary>
    private static int LastActiveTextboxNumber = 1;
	#region Constructors
	public ZenmevelTextbox() {
	}
	#endregion
	#region Methods
    public void SetText( string NewText ) {
        content = NewText;
    }
    /// <summary>
    /// Integer content may be "" or "-" while typing; neither parses, so both are read as "0".
    /// </summary>
    public string GetText() {
        //for now, always do the returns at the full string length
        if ( ValidationType == ZenmevelTextboxValidationType.INTEGER ) {
            int ParsedValue;
            if ( int.TryParse( content, out ParsedValue ) ) return ParsedValue.ToString();
            else return "0";
        } else if ( ValidationType == ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT ) {
            return content;
        } else return content;
    }
	#endregion
	#region Properties
	/// <summary>
	/// This is the validation for the type of input that will be accepted.<br />But note
	/// that even having something NONE won't make it just take anything -- if you want
	/// to add more chars... tough shit!  Come up and support them...
	/// </summary>
	public ZenmevelTextboxValidationType ValidationType {
		get {
			return this.validationType;
		}
		set {
			this.validationType = value;
		}
	}
	/// <summary>
	/// This is the minimum allowed value, for use only with an INTEGER validation type.
	/// </summary>
	public ZenmevelIntegerForTextboxDelegate MinimumValueDelegate {
		get {
			return this.minimumValueDelegate;
		}
		set {
			this.minimumValueDelegate = value;
		}
	}
	/// <summary>
	/// This is the maximum allowed value, for use only with an INTEGER validation type.
	/// </summary>
	public ZenmevelIntegerForTextboxDelegate MaximumValueDelegate {
		get {
			return this.maximumValueDelegate;
		}
		set {
			this.maximumValueDelegate = value;
		}
	}
	#endregion
    /// <summary>
    /// Only raises a flag; focus is applied on the next render in which this box is active.
    /// </summary>
    public void SetFocus() {
        ShouldSetFocusOnNextRender = true;
    }
	/// <summary>
	/// This gives this textbox input focus... should only be called by the MouseEvent stuff,
	/// because there is some cleanup that it does via the gui manager.
	/// </summary>
	public void SetAsActiveTextbox() {
		// Returns without change when already active or while a dropdown is expanded, so an open
		// dropdown keeps textboxes from taking focus.
		if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) return;
		if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) return;
		ZenmevelGUIManager.Instance.ActiveTextbox = this;
        ShouldSetFocusOnNextRender = true;
	}
	#region Rendering
	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
		Rect Bounds = this.GetBounds(ParentBounds);
		if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) {
            if ( MyTextboxNumber < 0 ) { //this helps us keep our control names clear
                MyTextboxNumber = LastActiveTextboxNumber;
                LastActiveTextboxNumber++;
            }
            // The name must be set before the field is drawn so FocusControl below can find it by
            // the same string.
            GUI.SetNextControlName( "textb" + MyTextboxNumber );
			string OldContent = this.content;
			string NewContent = "";
			if ( IsPasswordField )
				NewContent = GUI.PasswordField( Bounds, this.content, '*' );
			else {
				NewContent = GUI.TextField( Bounds, this.content );
            }
            if ( this.ShouldSetFocusOnNextRender ) {
                GUI.FocusControl( "textb" + MyTextboxNumber );
                ShouldSetFocusOnNextRender = false;
            }
            if ( this.SetCursorToEndOfControlOnNextNumberOfRenders > 0 ) {
                // Fetches the editor state of whichever control holds keyboard focus, which is
                // this field once focused.
                TextEditor te = ( TextEditor )GUIUtility.GetStateObject( typeof( TextEditor ), GUIUtility.keyboardControl );
                if ( te != null ) {
                    te.MoveTextEnd();
                }
                this.SetCursorToEndOfControlOnNextNumberOfRenders--;
            }
            // When disabled, the typed text is drawn but discarded because content is not updated.
            if ( IsEnabled ) {
                switch ( this.ValidationType ) {
                    case ZenmevelTextboxValidationType.NONE:
                        if ( this.MaxTextLength <= 0 || NewContent.Length < this.MaxTextLength )
                            content = NewContent;
                        break;
                    case ZenmevelTextboxValidationType.INTEGER:
                        // "" and "-" are kept so a number can be typed from scratch or begun with
                        // a minus sign. Parsed values are reformatted, so "007" becomes "7". A
                        // value outside the delegate bounds keeps the old content: with a minimum
                        // of 5, typing "3" is dropped. MaxTextLength is not applied here.
                        if ( NewContent == "" ) this.content = "";
                        else if ( NewContent == "-" ) this.content = "-";
						int ContentInt;
                        if ( int.TryParse( NewContent, out ContentInt ) ) {
							if ( this.MinimumValueDelegate != null && ContentInt < this.MinimumValueDelegate.Invoke(this) ) {
								break;
							}
							if ( this.MaximumValueDelegate != null && ContentInt > this.MaximumValueDelegate.Invoke(this) ) {
								break;
							}
							this.content = ContentInt.ToString();
						}
						break;
					case ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT:
						if ( this.MaxTextLength <= 0 || NewContent.Length < this.MaxTextLength ) {
							char ch = ' ';
							bool shouldskip = false;
							// The first character that is not a letter, digit, space, hyphen or
							// underscore rejects the whole edit: "ab,c" is refused and "a b-c_1"
							// is kept.
							for ( int i = 0; i < NewContent.Length; i++ ) {
								ch = NewContent[i];
								if ( !char.IsLetterOrDigit( ch ) ) {
									switch ( ch ) {
										case ' ':
										case '-':
										case '_':
											break;
										default:
											shouldskip = true;
											break;
									}
								}
								if ( shouldskip ) {
									break;
								}
							}
							if ( !shouldskip ) this.content = NewContent;
						}
						break;
                }
            }

            //Call the OnChange
            if (OldContent != content && this.OnChangeDelegate != null)
                this.OnChangeDelegate(OldContent, content);
		} else {
            // Clearing the number means the next activation takes a fresh control name.
            MyTextboxNumber = -1;
			GUI.Label( Bounds, this.content, MainCameraLogic.Instance.CurrentSkin.textField );
            // Auto-activation waits while the popup is due to be drawn.
            if ( this.ShouldAlwaysBecomeActiveTextboxWhenVisible && !Popup.Instance.ShouldBeDrawnNextGUIFrame )
                SetAsActiveTextbox();
        }
		// An expanded dropdown strips active status from this box and skips the click and
		// mouseover handling below.
		if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) {
			if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) ZenmevelGUIManager.Instance.ActiveTextbox = null;
		} else {
			if ( Bounds.Contains( MousePositionFromTopLeft ) ) {
				// Activation happens on mouse release inside the bounds, not on press.
				if ( Event.current.isMouse && Event.current.type == EventType.MouseUp && ZenmevelGUIManager.Instance.ActiveTextbox != this ) {
					SetAsActiveTextbox();
				}
			}
			TryMouseoverEvent( Bounds, MousePositionFromTopLeft );
		}
	}
	#endregion
}
