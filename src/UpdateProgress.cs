/*
 * Shows progress for downloading update packages in a single shared window: packages downloaded
 * out of the total, plus the current download's percentage. Each frame the text is rebuilt from
 * the update queues on Game.Instance. Its Cancel button empties those queues, flags the update as
 * canceled, disposes any active download and hides the window.
 */
using System;

public class UpdateProgress : AbstractZenmevelWindow
{
	public static UpdateProgress Instance = new UpdateProgress();
	private ZenmevelLabel label;
	private ZenmevelButton btnCancel;
	/// <summary>
	/// Holds the text last passed to the label, so an unchanged frame skips SetText.
	/// </summary>
	private string lastLabelText = "";

	private UpdateProgress() : base(WindowOrderTier.Bottom)
	{
		this.AllowsDragging = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

	protected override void SubclassInit()
	{
		this.label = this.AddLabel(450, 75, "");
		this.IsAlwaysOnTop = true;
		this.CanBeAutoClosed = false;
		this.btnCancel = this.AddButton(200, 26, Language.Current.GetValue("Cancel"), delegate
		{
			Game.Instance.UpdatesToDownload.Clear();
			Game.Instance.DownloadedUpdates.Clear();
			Game.Instance.HasCanceledUpdate = true;
			if (Game.Instance.UpdateWWW != null)
			{
				Game.Instance.UpdateWWW.Dispose();
				// Setting this to null makes the progress count and percentage treat no download
				// as active.
				Game.Instance.UpdateWWW = null;
			}
			this.ShouldBeDrawnNextGUIFrame = false;
		});
		this.SetFromControls();
		this.CenterWindow();
	}

	protected override void SubclassPreShow()
	{
		this.label.SetText("", FontType.LightNormal);
		// The button is set below the label so SetFromControls sizes the window. The button is
		// then centred in the width that results.
		this.btnCancel.childBounds.y = this.label.childBounds.yMax + 10f;
		this.btnCancel.childBounds.x = this.label.childBounds.x;
		this.SetFromControls();
		this.btnCancel.childBounds.x = (this.Bounds.width - this.btnCancel.childBounds.width) / 2f;
	}

	protected override bool SubclassPreRender()
	{
		// The active download counts as one package. For example, 2 downloaded, 1 active and 3
		// queued gives "2 / 6".
		int num = Game.Instance.DownloadedUpdates.Count + ((Game.Instance.UpdateWWW == null) ? 0 : 1) + Game.Instance.UpdatesToDownload.Count;
		string value = string.Concat(new object[]
		{
			Language.Current.GetValue("UpdatePackages"),
			Game.Instance.DownloadedUpdates.Count,
			" / ",
			num,
			"\n",
			Language.Current.GetValue("UpdatePackageDownload"),
			(Game.Instance.UpdateWWW == null) ? "" : ((Game.Instance.UpdateWWW.progress * 100f).ToString("##0") + "%")
		});
		if (this.lastLabelText != value)
		{
			this.lastLabelText = value;
			this.label.SetText(value, FontType.LightNormal);
		}
		this.CenterWindow();
		return true;
	}
}
