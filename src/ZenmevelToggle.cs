/*
 * A checkbox control that keeps its own on/off state. Render draws a Unity toggle with a label 20
 * pixels to the right and reports each change to a delegate that can refuse it.
 */
using UnityEngine;

public class ZenmevelToggle : AbstractZenmevelControl
{
	private bool isOn = false;
	private string labelText = "";
	private ZenmevelToggleChangedDelegate changedDelegate = null;

	public void SetIsOn(bool NewValue)
	{
		this.isOn = NewValue;
	}

	public bool GetIsOn()
	{
		return this.isOn;
	}

	public void SetLabelText(string NewLabelText)
	{
		this.labelText = NewLabelText;
	}

	public void SetChangedDelegate(ZenmevelToggleChangedDelegate NewChangedDelegate)
	{
		this.changedDelegate = NewChangedDelegate;
	}

	public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
	{
		Rect bounds = base.GetBounds(ParentBounds);
		// A change is taken only while enabled. The delegate receives the new value, and if it
		// returns false the flip is undone.
		if (this.isOn != GUI.Toggle(bounds, this.isOn, "") && this.IsEnabled)
		{
			this.isOn = !this.isOn;
			if (this.changedDelegate != null && !this.changedDelegate(this.isOn))
			{
				this.isOn = !this.isOn;
			}
		}
		if (this.labelText != null && this.labelText != "")
		{
			ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(bounds.x + 20f, bounds.y + 7f, bounds.width - 20f, bounds.height), this.labelText, FontType.LightNormalNowrap, false, false);
		}
		base.TryMouseoverEvent(bounds, MousePositionFromTopLeft);
	}
}
