/*
 * Shows an editable multi-line text area inside a scroll view. SetText measures the text 20 pixels
 * narrower than the bounds and adds 50 to its height to size the content rect. Render writes edits
 * back through SetText, so the content grows with the text.
 */
using UnityEngine;

public class ZenmevelMultilineTextbox : AbstractZenmevelControl
{
	private Rect innerRect;
	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	private string text = "";
    private bool ShouldSetFocusOnNextRender = false;

	public ZenmevelMultilineTextbox()
	{
	}

	public void SetText( string NewText )
	{
		this.text = NewText;
		this.innerRect.width = this.childBounds.width - 20f;
        this.innerRect.height = (float)Game.Instance.renderer.MeasureGUIText(text, Mathf.RoundToInt(this.childBounds.width - 20f), FontType.LightNormal).Height + 50;
	}

	public string GetText()
	{
		return this.text;
	}

    public void SetFocus()
    {
        ShouldSetFocusOnNextRender = true;
    }

	public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
	{
		Rect rect = this.GetBounds( ParentBounds );

		// The content is never shorter than the control itself.
		if( this.innerRect.height < this.childBounds.height)
			this.innerRect.height = this.childBounds.height;

		this.scrollViewRect.width = this.innerRect.width;
		this.scrollViewRect.height = this.innerRect.height;


		this.scrollPosition = GUI.BeginScrollView(rect, this.scrollPosition, this.scrollViewRect, false, false);

        // The name has to be set before TextArea so that FocusControl can find the control.
        if (this.InternalUnityName != "")
            GUI.SetNextControlName( this.InternalUnityName );

		string newtext = GUI.TextArea( this.innerRect, this.text  );

        if (ShouldSetFocusOnNextRender)
        {
            GUI.FocusControl(this.InternalUnityName);
            ShouldSetFocusOnNextRender = false;
        }

		// When disabled, edits are not kept, and the old text is shown again on the next draw.
		if(this.IsEnabled)
        {
            if (newtext != this.text)
            {
                SetText(newtext);
            }
		}

		GUI.EndScrollView();

        this.TryMouseoverEvent(rect, MousePositionFromTopLeft);
    }
}
