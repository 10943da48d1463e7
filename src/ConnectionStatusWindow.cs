/*
 * Modal popup that reports connection progress. SetStatus queues text and shows the window unless
 * the loading window is up. Each pre-render applies queued text to the label and recenters the
 * window. Cancel closes it and, while the game is still starting, returns to the LAN game search.
 */
using UnityEngine;

public class ConnectionStatusWindow : AbstractZenmevelWindow
{
  private ConnectionStatusWindow()
      : base(WindowOrderTier.Bottom)
  {
    this.IsPopupAndShouldPreventOtherInput = true;
    this.IsPaletteStyleWindow = true;
    this.CountsAsMainMenuWindow = false;
    this.IsInterruptWindow = true;
    this.IsCenteredDarkness = true;
  }

  protected override void SubclassReinitializeForNewGame()
  {

  }

  private ZenmevelLabel statusLabel = null;
  private string statusText = "";
  public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();
  /// <summary>
  /// The text is stored rather than set directly because the label exists only after SubclassInit;
  /// SubclassPreRender applies it.
  /// </summary>
  public void SetStatus(string StatusText)
  {
    if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
      return;

    if (!this.ShouldBeDrawnNextGUIFrame) this.ShouldBeDrawnNextGUIFrame = true;

    this.statusText = StatusText;
  }

  protected override void SubclassInit()
  {
    this.statusLabel = this.AddLabel(400, 120, Language.Current.GetValue("Connecting"));
    this.AddButton(400, 52, Language.Current.GetValue("Cancel"), delegate()
    {
      this.Close();
    });

    this.SetFromControls();
  }
  protected override bool SubclassPreRender()
  {
    if (this.statusLabel != null && this.statusText != "")
    {
      this.statusLabel.SetText(this.statusText);

      // Clearing marks the text as applied, so the label changes only when new text arrives.
      this.statusText = "";
    }

    this.CenterWindow();
    return true;
  }

  public void Close()
  {
    Game.Instance.PlaySound("TabChange", SoundType.Interface);
    this.ShouldBeDrawnNextGUIFrame = false;

    // Only during game start does closing also shut down the network client, stop the AI and
    // reopen the LAN window.
    if (Game.Instance.RunStatus == RunStatus.GameStart)
    {
      NetworkClientWrapper.Instance.ShutDown(false);
      AILoop.Instance.IsAIRunning = false;
      FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
  }
}
