/*
 * A license-key screen that lets the player enter a base-game key and per-expansion keys, and
 * switch expansions on or off. SubclassInit builds one row per shown expansion, with a toggle and
 * a key textbox for each expansion not reported Missing. SubclassPreShow refreshes those controls
 * from the current license and expansion status each time the window opens. SaveChanges reads the
 * controls back, stores valid keys and enabled flags in GameSettings, and rewrites
 * Game.ExpansionStatusesInternal. It then recomputes the global trial flags from those statuses
 * and reports accepted and rejected keys in a popup.
 */
using System;
using UnityEngine;

public class LicenseKeysWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared instance; the constructor is private, so every caller uses this object and its
	/// state carries over between showings.
	/// </summary>
	public static LicenseKeysWindow Instance = new LicenseKeysWindow();
	/// <summary>
	/// This is the maximum expansion that we'll display on this window
	/// </summary>
    private const Expansion MostRecentExpansionToShow = Expansion.DestroyerOfWorlds;
	/// <summary>
	/// Expansions from this one on do not take a license key in this window.
	/// </summary>
	public const Expansion EarliestNonLicenseKeyExpansion = Expansion.Vengeance;
    /// <summary>
    /// Size of the per-expansion control arrays. A control's slot is the expansion's enum value
    /// minus one, while the GameSettings and status arrays are indexed by the raw enum value.
    /// </summary>
    private const int NumberOfExpansionElements = 6;
    ZenmevelTextbox licenseKeyTextbox = null;
    ZenmevelTextbox[] expansionLicenseKeyTextboxes = new ZenmevelTextbox[ NumberOfExpansionElements ];
    ZenmevelToggle[] expansionEnabledToggles = new ZenmevelToggle[ NumberOfExpansionElements ];
    ZenmevelButton buyLicenseButton = null;
    ZenmevelButton cancelButton = null;
    public string BuyLocation = "http://www.gamestore.example/aiwar_buy.php";
    /// <summary>
    /// Only ever set to true in the shown code, by vendor code in SubclassPreShow.
    /// </summary>
    public bool IsUpdateDisabled = false;
    public bool IsTrialDisabled = false;

    private LicenseKeysWindow() : base( WindowOrderTier.Bottom )
    {
        // The window is centered on every render in SubclassPreRender, so dragging is turned off.
        this.AllowsDragging = false;
    }

	protected override void SubclassReinitializeForNewGame()
    {
    }

	protected override void SubclassInit()
	{
		this.ToolbarText = Language.Current.GetValue( "LicenseKeysHeader" );

        this.BeginRow();
		this.AddLabel( 260, 20, Language.Current.GetValue( "LicenseKeyMain" ) );
        this.licenseKeyTextbox = this.AddTextbox( 300, 20, "" );
        this.EndRow();
        this.AddLabel(460, 20, Language.Current.GetValue("LicenseKeyExpansions"), FontType.BlackSemiSmall);
        this.AddLabel(460, 80, Language.Current.GetValue("LicenseKeyExpansionsExplanation"), FontType.LightSmall);
        // Each shown expansion gets one row. A Missing expansion gets only a label, which leaves
        // its toggle and textbox slots null; SubclassPreShow skips those null slots.
        for (Expansion i = Expansion.ZenithRemnant; i <= MostRecentExpansionToShow; i++) // Ignore GalacticCivilizations -- always enabled and unavailable
        {
            this.BeginRow();
            // Slot index into the control arrays, one less than the expansion's enum value.
            int x = (int)i-1;
            if (Game.GetExpansionStatus(i) == ExpansionsStatus.Missing)
                this.AddLabel(460, 20, Language.Current.GetValue("Expansion" + (int)i + "NameFull") + " " + Language.Current.GetValue("ExpansionMissing"));
            else
            {
                this.expansionEnabledToggles[x] = this.AddToggle(300, 20, Language.Current.GetValue("Expansion" + (int)i + "NameFull"), null);
                this.expansionLicenseKeyTextboxes[x] = this.AddTextbox(300, 20, "");
            }
            this.EndRow();
        }
        this.AddLabel(460, 30, Language.Current.GetValue("PostVotMLicenseKeyExpansionsExplanation"), FontType.LightSmall);
        this.AddLabel( 20, 20, "" );
        this.BeginRow();
		this.buyLicenseButton = this.AddButton( 115, 26, Language.Current.GetValue( "BuyLicense" ), delegate { System.Diagnostics.Process.Start( this.BuyLocation ); } );
        this.cancelButton = this.AddButton( 115, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        ZenmevelButton saveButton = this.AddButton( 115, 26, Language.Current.GetValue( "Save" ), SaveChanges );
        this.EndRow();
        // Overrides the laid-out x positions of the buttons after SetFromControls.
        this.SetFromControls();
        
        // Pushes Save flush to the right edge. For example, with a window width of 460 and a
        // button width of 115, x becomes 345.
        saveButton.childBounds.x = this.Bounds.width - saveButton.childBounds.width;
        // Cancel sits 10 units left of Save: 345 - 10 - 115 = 220 in the same example.
        cancelButton.childBounds.x = saveButton.childBounds.x - 10 - cancelButton.childBounds.width;
	}


	protected override void SubclassPreShow()
	{
        // Some vendor codes clear the purchase location or set the update and trial flags.
        // Unlisted codes keep whatever BuyLocation already holds.
        switch ( Game.VendorCode )
        {
            case "IMPULSE":
                BuyLocation = "";
                IsUpdateDisabled = true;
                break;
            case "REALGAMES":
                BuyLocation = "";
                break;
            case "TGC":
                BuyLocation = "";
                IsTrialDisabled = true;
                break;
            case "NOVIY":
                BuyLocation = "";
                break;
            case "YAWMA":
                BuyLocation = "http://www.yawma.net/games/ai-war";
                break;
        }
        // With no purchase location there is nothing to open, so the buy button is hidden rather
        // than left to start an empty process.
        if (BuyLocation == "")
            buyLicenseButton.IsVisible = false;
        // Once a valid base key is stored, the textbox is locked and shows the unlocked message.
        // Without one, Cancel is relabelled to continue the trial.
        if ( Game.Instance.IsValidLicenseKey( Game.Instance.GameSettings.LicenseKey ) )
        {
            this.licenseKeyTextbox.SetText(Language.Current.GetValue("BaseGameUnlocked"));
            this.licenseKeyTextbox.IsEnabled = false;
            this.cancelButton.SetText(Language.Current.GetValue("Cancel"));
        }
        else
        {
            this.licenseKeyTextbox.SetText( "" );
            this.licenseKeyTextbox.IsEnabled = true;
            this.cancelButton.SetText( Language.Current.GetValue("ContinueTrial"));
        }
        ZenmevelToggle toggle;
        ZenmevelTextbox textbox;
        for (Expansion i = Expansion.ZenithRemnant; i <= MostRecentExpansionToShow; i++) // Ignore GalacticCivilizations -- always enabled and unavailable
        {
            toggle = expansionEnabledToggles[(int)i-1];
            textbox = expansionLicenseKeyTextboxes[(int)i - 1];
            // Null here means the expansion was Missing when SubclassInit built the rows, so it
            // has no controls to refresh.
            if (toggle == null || textbox == null)
                continue;
            // The toggle shows whether the expansion is in use. Disabled and Missing statuses turn
            // it off; TrialOnly and Available turn it on. Any other status leaves the toggle
            // unchanged.
            switch (Game.GetExpansionStatus(i))
            {
                case ExpansionsStatus.DisabledTrial:
                case ExpansionsStatus.DisabledFull:
                case ExpansionsStatus.Missing:
                    toggle.SetIsOn(false);
                    break;
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    toggle.SetIsOn(true);
                    break;
            }
            // Unlocked means fully owned, whether enabled or not. Its key box is locked with the
            // unlocked message so the key is not entered again.
            if (Game.ExpansionStatusesInternal[(int)i] == ExpansionsStatus.Available || Game.ExpansionStatusesInternal[(int)i] == ExpansionsStatus.DisabledFull)
            {
                textbox.SetText(Language.Current.GetValue("ExpansionUnlocked"));
                textbox.IsEnabled = false;
            }
            else if ( i >= Expansion.Vengeance )
            {
                textbox.IsVisible = false;
                textbox.IsEnabled = false;
            }
            else
            {
                textbox.SetText("");
                textbox.IsEnabled = true;
            }
            this.EndRow();
        }
    }

	protected override bool SubclassPreRender()
	{
        this.CenterWindow();

		return base.SubclassPreRender();
	}

    private void SaveChanges()
    {
        string resultsT = "";
        string errorsT = "";

        string licenseKeyTemp;
        // The base key is read from the textbox only while no valid key is stored. A locked box
        // holding the unlocked message is therefore never validated as a key.
        if (!Game.Instance.IsValidLicenseKey(Game.Instance.GameSettings.LicenseKey))
        {
            // Whitespace is stripped before validation, so "AB CD\n" is checked as "ABCD". An
            // empty result is ignored rather than reported as an error.
            licenseKeyTemp = this.licenseKeyTextbox.GetText().Replace(" ", "").Replace("\t", "").Replace("\n", "").Replace("\r", "");
            if (licenseKeyTemp != "")
            {
                if (Game.Instance.IsValidLicenseKey(licenseKeyTemp))
                {
                    // A valid key is persisted at once and the base game leaves trial mode before
                    // the expansions are processed below.
                    Game.Instance.GameSettings.LicenseKey = licenseKeyTemp;
                    Game.Instance.GameSettings.SaveToDisk();
                    Game.Instance.IsTrialModeBaseGame = false;
                    this.licenseKeyTextbox.SetText(Language.Current.GetValue("BaseGameUnlocked"));
                    resultsT += Language.Current.GetValue("InvalidKeyBaseGameSuffix");
                }
                else
                {
                    errorsT += Language.Current.GetValue("InvalidKeyBaseGameSuffix");
                }
            }
        }
		licenseKeyTemp = null;
        ZenmevelToggle toggle;
        for (Expansion i = Expansion.ZenithRemnant; i <= MostRecentExpansionToShow; i++) // Ignore GalacticCivilizations -- always enabled and unavailable
        {
            this.BeginRow();
            if (Game.GetExpansionStatus(i) == ExpansionsStatus.Missing)
                continue;
            toggle = expansionEnabledToggles[(int)i-1];
            bool isOn = toggle.GetIsOn();
            // This writes the enabled flag whenever the stored flag is false or the toggle is on.
            // It skips only when the expansion is already disabled and the toggle is off. Each
            // write also marks the lobby to repopulate its controls and options.
            if ( !Game.Instance.GameSettings.ExpansionsDisabled[ (int)i ] || Game.Instance.GameSettings.ExpansionsDisabled[ (int)i ] != !isOn )
            {
                LobbyOptions.Instance.NeedToPopulateControlsFromSettings = true;
                LobbyOptions.Instance.NeedToPopulateOptionsFromControls = true;
                Game.Instance.GameSettings.ExpansionsDisabled[ (int)i ] = !isOn;
                Game.Instance.GameSettings.SaveToDisk();
            }
            // Ownership proven outside license keys settles the expansion as full. Otherwise a key
            // decides, and expansions from Vengeance on remain trial because this window takes no
            // key for them.
            bool trialOnly = !Game.CheckForNonLicenseKeyProofOfExpansionOwnership( (int)i );
            if ( trialOnly )
            {
                if ( i >= Expansion.Vengeance )
                    trialOnly = true;
                else if ( Game.Instance.GameSettings.ExpansionLicenseKeys[ (int)i ] == "" || !Game.Instance.IsValidExpansionKey( Game.Instance.GameSettings.ExpansionLicenseKeys[ (int)i ], i, true ) )
                {
                    trialOnly = true;
                    licenseKeyTemp = this.expansionLicenseKeyTextboxes[ (int)i-1 ].GetText().Replace( " ", "" ).Replace( "\t", "" ).Replace( "\n", "" ).Replace( "\r", "" );
                    if ( licenseKeyTemp != "" )
                    {
                        if ( Game.Instance.IsValidExpansionKey( licenseKeyTemp, i, true ) )
                        {
                            Game.Instance.GameSettings.ExpansionLicenseKeys[ (int)i ] = licenseKeyTemp;
                            Game.Instance.GameSettings.SaveToDisk();
                            this.expansionLicenseKeyTextboxes[ (int)i - 1 ].SetText( Language.Current.GetValue("ExpansionUnlocked") );
                            // Names of accepted and rejected expansions are collected one per line
                            // for the popup.
                            if ( resultsT != "" )
                                resultsT += "\n";
                            resultsT += Language.Current.GetValue( "Expansion" + (int)i + "NameFull" );
                            trialOnly = false;
                        }
                        else
                        {
                            if ( errorsT != "" )
                                errorsT += "\n";
                            errorsT += Language.Current.GetValue( "Expansion" + (int)i + "NameFull" );
                        }
                    }
                }
                else
                    trialOnly = false;
            }
            // The stored status combines ownership (trial or full) with the toggle (on or off)
            // into one of four values that SubclassPreShow reads back.
            if ( trialOnly )
            {
                if ( isOn )
                    Game.ExpansionStatusesInternal[ (int)i ] = ExpansionsStatus.TrialOnly;
                else
                    Game.ExpansionStatusesInternal[ (int)i ] = ExpansionsStatus.DisabledTrial;
            }
            else
            {
                if ( isOn )
                    Game.ExpansionStatusesInternal[ (int)i ] = ExpansionsStatus.Available;
                else
                    Game.ExpansionStatusesInternal[ (int)i ] = ExpansionsStatus.DisabledFull;
            }
        }
        toggle = null;

        //now, see if we're in some stuff, otherwise
        if ( !Game.Instance.IsTrialModeBaseGame )
        {
            bool isTrialMode = false;
            for ( int i = 0; i < Game.ExpansionStatusesInternal.Length; i++ )
            {
                switch ( Game.ExpansionStatusesInternal[ i ] )
                {
                    case ExpansionsStatus.TrialOnly:
                        isTrialMode = true;
                        break;
                }
            }
            if ( !isTrialMode )
            {
                Game.IsTrialMode = false;
                Game.IsExpansionTrial = false;
            }
            else
            {
                Game.IsTrialMode = true;
                Game.IsExpansionTrial = true;
            }
        }
        else
        {
            Game.IsTrialMode = true;
            bool isExpansionTrial = false;
            for ( int i = 0; i < Game.ExpansionStatusesInternal.Length; i++ )
            {
                switch ( Game.ExpansionStatusesInternal[ i ] )
                {
                    case ExpansionsStatus.TrialOnly:
                        isExpansionTrial = true;
                        break;
                }
            }
            if ( isExpansionTrial )
                Game.IsExpansionTrial = true;
            else
                Game.IsExpansionTrial = false;
        }
        // Music lists are rebuilt after the statuses change.
        Game.Instance.PopulateMusicLists();
        if ( errorsT != "" || resultsT != "" )
        {
            string message = "";
			if ( resultsT != "" )
				message += Language.Current.GetValue( "LicenseKey_Succesful_Header" ) + "\n\n" + resultsT + "\n\n" + Language.Current.GetValue( "LicenseKey_Succesful_Suffix" );
            if ( errorsT != "" )
            {
				// Four blank lines separate the success block from the error block when both are
				// present.
				if ( message != "" ) message += "\n\n\n\n";
				message += Language.Current.GetValue( "InvalidKeyT" ) + " " + Language.Current.GetValue( "InvalidKeyMidfix" ) + "\n\n" + errorsT + "\n\n" + Language.Current.GetValue( "InvalidKey1" ) + "\n" + Language.Current.GetValue( "InvalidKey2" );
            }
			if ( message != "" )
				Popup.Instance.Show( message );
        }
		// The window closes only when no key was rejected, so the player can correct a bad key
		// without reopening it.
		if ( errorsT == "" )
		{
			this.ShouldBeDrawnNextGUIFrame = false;
		}
    }
}
