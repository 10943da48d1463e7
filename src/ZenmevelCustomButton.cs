/*
 * A button control drawn with Unity's immediate-mode GUI. Render draws a button with no text in
 * the skin's second custom style, then draws an optional image and the button text on top, and
 * calls the click delegate when the button is pressed while enabled. IsMouseDown follows the press
 * and release.
 */
using UnityEngine;

public class ZenmevelCustomButton : AbstractZenmevelControl
{
	private string text;
	private ZenmevelButtonClickDelegate clickDelegate = null;
	public FontType FontType = FontType.LightNormal;
	public bool IsRepeatButton = false;
	public bool IsMouseDown = false;
	public bool IsImageCentered = false;
	public bool IncludeTextCorners = false;
	public GameImage Image = null;
	public int ImageDrawingOffsetX = 0;
	public int ImageDrawingOffsetY = 0;

	public void SetText(string NewText)
	{
		this.text = NewText;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
	{
		this.clickDelegate = NewClickDelegate;
	}

	public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
	{
		Rect bounds = base.GetBounds(ParentBounds);
		if (this.IsRepeatButton)
		{
			// RepeatButton returns true on every pass while held, so the delegate may run many
			// times per press. IsMouseDown clears when the delegate marks the event Used or on a
			// raw mouse-up.
			if (GUI.RepeatButton(bounds, "", GUI.skin.customStyles[1]) && this.IsEnabled)
			{
				this.IsMouseDown = true;
				if (this.clickDelegate != null)
				{
					this.clickDelegate();
				}
				if (Event.current.type == EventType.Used)
				{
					this.IsMouseDown = false;
				}
			}
			else if (Event.current.rawType == EventType.MouseUp)
			{
				this.IsMouseDown = false;
			}
		}
		else if (GUI.Button(bounds, "", GUI.skin.customStyles[1]) && this.IsEnabled)
		{
			this.IsMouseDown = true;
			if (this.clickDelegate != null)
			{
				this.clickDelegate();
			}
		}
		else if (Event.current.type == EventType.MouseUp)
		{
			this.IsMouseDown = false;
		}
		// The image is drawn only on the repaint pass.
		if (this.Image != null && Game.IsLastOnGUICallBeforeActualRepaint)
		{
			float imageOffsetX = 0f;
			float imageOffsetY = 0f;
			// Centering measures against childBounds rather than bounds: a 100-wide area and a
			// 40-wide texture give an x offset of 30, and the fixed drawing offsets are added
			// after that.
			if (this.IsImageCentered && this.Image.Texture != null)
			{
				imageOffsetX = (this.childBounds.width - this.Image.Texture.width) / 2f;
				imageOffsetY = (this.childBounds.height - this.Image.Texture.height) / 2f;
			}
			imageOffsetX += (float)this.ImageDrawingOffsetX;
			imageOffsetY += (float)this.ImageDrawingOffsetY;
			Game.Instance.renderer.DrawGUIImage(this.Image, bounds.x + imageOffsetX, bounds.y + imageOffsetY);
		}
		ZenmevelGUIManager.Instance.DrawTextViaRenderer(bounds, this.text, this.FontType, true, true);
		base.TryMouseoverEvent(bounds, MousePositionFromTopLeft);
	}
}
