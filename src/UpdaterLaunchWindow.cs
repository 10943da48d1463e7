/*
 * A singleton window in the bottom order tier that rebuilds its contents every time before it is
 * shown. It shows an explanation label and three buttons: one starts the update process, one
 * refreshes the updater settings and runs the external updater (its tooltip shows the updater file
 * and arguments), and one asks the main menu to be drawn on the next GUI frame.
 */
using Zenmevel.Universal;

public class UpdaterLaunchWindow : AbstractZenmevelWindow
{
	public static UpdaterLaunchWindow Instance = new UpdaterLaunchWindow();
	private UpdaterLaunchWindow() : base( WindowOrderTier.Bottom ) { }

	protected override void SubclassReinitializeForNewGame()
	{
	}
	protected override void SubclassInit()
	{
		this.ToolbarText = Language.Current.GetValue( "UpdateLaunchWindowH" ); //updater launch window
	}

	protected override void SubclassPreShow()
	{
		// Content is cleared first because this method runs on every show and would otherwise add
		// the label and buttons again.
		this.ClearAndResetWindowContent();

		// Filled before the tooltip closure is built, so UpdaterFile and UpdaterArguments hold
		// values when the tooltip reads them.
		Game.Instance.SetUpdaterVariables();

		this.AddLabel( 450, 120, Language.Current.GetValue( "UpdateLaunchWindowExplanation" ) );

		ZenmevelButtonClickDelegate click3 = delegate()
		{
			Game.Instance.StartUpdateProcess();
		};

		ZenmevelButtonClickDelegate click = delegate()
		{
			// Refreshed again at click time so the external updater runs with current settings,
			// not the values from when the window opened.
			Game.Instance.SetUpdaterVariables();
			Game.Instance.RunExternalUpdater(true);
		};
		this.AddButton( 450, 26, Language.Current.GetValue( "UpdateLaunchDownload" ),
			click3 );
		this.AddButton( 450, 26, Language.Current.GetValue( "UpdateLaunchUpdater" ),
			click ).SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "UpdatePackageMessage1") + Game.Instance.UpdaterFile + Game.Instance.UpdaterArguments + "\n\n" + Language.Current.GetValue( "UpdatePackageMessage2" ), TooltipLinePriorityType.Normal );
			} );
		ZenmevelButtonClickDelegate click2 = delegate()
		{
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		};
		this.AddButton( 450, 26, Language.Current.GetValue( "Cancel" ),
			click2 );
	
		// Applied after all controls have been added and before centring, so centring uses the
		// final size.
		this.SetFromControls();

		this.CenterWindow();
	}
}
