/*
 * Builds and runs one shared settings window that edits the game's GameSettings. SubclassInit
 * creates a row of tab buttons, then every control for each tab, and files each control under its
 * tab so that SwitchToTab can hide them all and show one tab's set. The controls below the tabbed
 * area and the bottom buttons are not filed under any tab, so they stay visible on every tab. Each
 * time the window opens, SubclassPreShow copies the current settings into the controls and records
 * the volumes. The volume sliders apply their values at once, Cancel and View Controls restore the
 * recorded volumes, and Save validates the window size, writes every control back to the settings
 * and saves them to disk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SettingsMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// The tabs in button order. Each value's integer is also its index into tabButtons, and its
    /// name plus "Settings" is the localization key for its button caption.
    /// </summary>
    private enum SettingsWindowTab
    {
        Game, 
        Interface,
        Graphics,
        Audio,
        Advanced,
        /// <summary>
        /// Not a real tab. It sizes tabButtons and stops the button loop in SubclassInit, so it
        /// must stay the last member; a tab added after it would get no button.
        /// </summary>
        Length
    }
    /// <summary>
    /// The only instance, built when the type is first used; the private constructor keeps other
    /// code from making a second one.
    /// </summary>
    public static SettingsMenu Instance = new SettingsMenu();
    /// <summary>
    /// Opens in the bottom window tier, cannot be dragged, and asks for the game HUD to be hidden
    /// while it is shown.
    /// </summary>
    private SettingsMenu() : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Used both as the starting value of currentTab and as the tab every opening returns to in
    /// SubclassPreShow.
    /// </summary>
    const SettingsWindowTab DEFAULT_TAB = SettingsWindowTab.Game;

    /// <summary>
    /// The tab whose controls are visible now and whose button is highlighted; SwitchToTab is the
    /// only method that changes it.
    /// </summary>
    SettingsWindowTab currentTab = DEFAULT_TAB;
    /// <summary>
    /// One button per tab, indexed by the tab's integer value and filled by the loop in
    /// SubclassInit.
    /// </summary>
    readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];

    /// <summary>
    /// Maps each tab to the controls shown only on that tab. It is filled in SubclassInit and read
    /// by HideAllTabSpecificElements and ShowElementsForTab.
    /// </summary>
    Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// Tells AddControlToCurrentTab which list to append to. StartAddingControlsToTab moves it to
    /// the next tab as SubclassInit builds each section.
    /// </summary>
    SettingsWindowTab tabCurrentlyAddingControlsTo = DEFAULT_TAB;

    /// <summary>
    /// Shows the data directory as read-only text. It is built after the tabbed area, so it is
    /// never hidden by a tab change.
    /// </summary>
    ZenmevelTextbox gameDataDirectoryTextbox = null;
    
    ZenmevelTextbox networkPortTextbox = null;
    ZenmevelTextbox maximumTransmissionUnitTextbox = null;
    ZenmevelTextbox autosaveIntervalTextbox = null;
    ZenmevelToggle dontOverwriteAutosavesToggle = null;
    ZenmevelToggle automaticallyCheckForUpdatesOnGameStartToggle = null;
    /// <summary>
    /// Stays null unless SteamworksController.IsRunning was true when SubclassInit ran. Every later
    /// use checks that same flag before touching it.
    /// </summary>
    ZenmevelToggle chkSubmitHighScoresToSteam = null;
    ZenmevelToggle useTBSFriendlyPauseToggle = null;
    ZenmevelToggle playMusicAndDontDimScreenWhilePausedToggle = null;
    ZenmevelSingleSelectDropdown<NetworkSyncSizeData> networkSyncSizeSelect = null;
    ZenmevelToggle skipBatchNetworkSendingToggle = null;
    //Zoom and pan
    ZenmevelToggle defaultPanSpeedIsFastToggle = null;
    ZenmevelToggle defaultZoomSpeedIsFastToggle = null;
    ZenmevelToggle mousePansViewWhenAtScreenEdgeToggle = null;
    ZenmevelToggle restoreZoomWhenActivatingControlGroupToggle = null;
    ZenmevelToggle zoomInHotkeysCenterOnCursorToggle = null;
    ZenmevelHorizontalSlider<int> zoomIncrementsSlider = null;
    ZenmevelHorizontalSlider<int> zoomMouseWheelSpeedSlider = null;
    ZenmevelHorizontalSlider<int> zoomKeyboardSpeedSlider = null;
    ZenmevelHorizontalSlider<int> panSpeedSlider = null;
    ZenmevelHorizontalSlider<int> farZoomThresholdSlider = null;
    ZenmevelSingleSelectDropdown<int> iconGroupingDistanceSelect = null;
    //Window
    ZenmevelToggle useGameWindowSizeToggle = null;
    ZenmevelTextbox gameWindowWidthTextbox = null;
    ZenmevelTextbox gameWindowHeightTextbox = null;
    //Interface
    ZenmevelToggle isFullscreenToggle = null;
    ZenmevelToggle useVSyncToggle = null;
    ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown = null;
    ZenmevelHorizontalSlider<int> fullscreenRefreshSlider = null;
    ZenmevelToggle showShipRechargeBarsToggle = null;
    ZenmevelToggle hideShipBarsInFarZoomToggle = null;
    ZenmevelToggle omitNumeralFromMarkIShipIconsToggle = null;
    ZenmevelToggle showInGameScoreByDefaultToggle = null;
    ZenmevelToggle alwaysShowPlanetNamesInGalaxyMapToggle = null;
    ZenmevelToggle alwaysDisplayWormholeNamesInFrontOfShipsToggle = null;
    ZenmevelToggle showStrengthInsteadOfShipCountsInResourceBarToggle = null;
    ZenmevelToggle showIntelSummaryByCursorToggle = null;
    ZenmevelToggle showMinimapBoxOnTopOfShipBlipsToggle = null;
    ZenmevelToggle disableHoldShiftToMultiPlaceToggle = null;
    ZenmevelToggle treatLeftAndRightModifiersAsSeparateKeysToggle = null;
    ZenmevelToggle disableGravWellDisplayToggle = null;
    ZenmevelToggle disablePauseOnLostFocusToggle = null;
    ZenmevelToggle showFPSInChatLogToggle = null;
    ZenmevelToggle preloadAllImagesToggle = null;
    
    //Graphics
    ZenmevelToggle DisableNewTitleScreenToggle = null;
    ZenmevelToggle disableStarBackgroundsToggle = null;
    ZenmevelToggle disableNebulaBackgroundsToggle = null;
    ZenmevelToggle disablePlanetDisplayToggle = null;
    ZenmevelToggle disableJunkAndRockDisplayToggle = null;
    ZenmevelToggle hideShotsToggle = null;
    ZenmevelToggle hideExplosionsToggle = null;
    ZenmevelToggle disableDamagedShipSmokeToggle = null;
    ZenmevelToggle disableMunitionsAndShieldBoostingLinesToggle = null;
    ZenmevelToggle disableForcefieldRotationToggle = null;
    ZenmevelToggle reduceVisualStimulationToggle = null;
    ZenmevelHorizontalSlider<int> maxLoadingThreadsSlider = null;
    ZenmevelHorizontalSlider<int> nebulaAlphaSlider = null;

    //Audio
    ZenmevelHorizontalSlider<int> musicVolumeSlider = null;
    ZenmevelHorizontalSlider<int> masterSoundVolumeSlider = null;
    ZenmevelHorizontalSlider<int> weaponSoundVolumeSlider = null;
    ZenmevelHorizontalSlider<int> explosionSoundVolumeSlider = null;
    ZenmevelHorizontalSlider<int> voiceSoundVolumeSlider = null;
    ZenmevelHorizontalSlider<int> interfaceSoundVolumeSlider = null;
    ZenmevelHorizontalSlider<int> shipSoundsVolumeSlider = null;
    ZenmevelHorizontalSlider<int> alertsSoundVolumeSlider = null;
    ZenmevelToggle disableMusicToggle = null;
    ZenmevelToggle disableSoundToggle = null;

    ZenmevelToggle disableDangerousEventAutoPauseToggle = null;
    ZenmevelToggle enabledAdvancedLoggingToggle = null;
    ZenmevelToggle enabledReinforcementLoggingToggle = null;
    ZenmevelToggle dontCompressSavegamesToggle = null;
    ZenmevelToggle showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle = null;

    /// <summary>
    /// The volumes captured when the window opens and again after each Save. RevertToStartingVolume
    /// writes them back to undo the slider changes applied live.
    /// </summary>
    int StartingMasterSoundVolume = 0;
    int StartingWeaponVolume = 0;
    int StartingExplosionVolume = 0;
    int StartingVoiceVolume = 0;
    int StartingInterfaceVolume = 0;
    int StartingShipSoundsVolume = 0;
    int StartingAlertsVolume = 0;
    int StartingMusicVolume = 0;
    
    /// <summary>
    /// The resolution chosen in the fullscreen dropdown. The dropdown's change callback and
    /// SubclassPreShow set it, and Save reads it. It may be null, and Save then leaves the stored
    /// fullscreen size as it was.
    /// </summary>
    ScreenResolutionData currentlySelectedFullscreenResolutionData = null;
    
    /// <summary>
    /// Empty because the window keeps no per-game state; it is rebuilt from GameSettings each time
    /// it opens.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Makes NewTab the visible tab. IsForPreShow forces a full refresh even when NewTab is already
    /// current, which SubclassPreShow needs because currentTab can already equal DEFAULT_TAB.
    /// </summary>
    void SwitchToTab( SettingsWindowTab NewTab, bool IsForPreShow )
    {
		if ( this.currentTab != NewTab || IsForPreShow )
		{
            // The old button's color and style are reset before currentTab changes; if the order
            // were reversed, the old button would keep its highlight.
            tabButtons[(int)currentTab].RevertTextColorToDefault();
            tabButtons[(int)currentTab].Style = null;
            this.currentTab = NewTab;
            tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
            // The selected button is drawn in yellow with a style taken from the active skin's
            // custom styles.
            tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

			// Hiding every tab's controls first means controls from any earlier tab cannot stay on
			// screen, whichever tab was shown before.
			this.HideAllTabSpecificElements();

            // Any expanded dropdown or active textbox is closed before the swap, so none stays
            // open over controls that are about to be hidden.
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            
			this.ShowElementsForTab( this.currentTab );
		}
    }
    /// <summary>
    /// Must run before a tab's first AddControlToCurrentTab call. It creates the tab's list if
    /// needed and starts a new block of content inside the area opened by BeginUnionedArea.
    /// </summary>
    void StartAddingControlsToTab( SettingsWindowTab Tab )
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        // The ContainsKey check matters because Dictionary.Add throws on a duplicate key. With it,
        // a second call for the same tab adds to that tab's existing list.
        if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
            this.tabSpecificControls.Add(  this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
        this.StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// Appends to the list of the tab chosen last by StartAddingControlsToTab. Calling it before
    /// any such call throws KeyNotFoundException, because no list exists yet.
    /// </summary>
    void AddControlToCurrentTab( AbstractZenmevelControl Control )
    {
        this.tabSpecificControls[ this.tabCurrentlyAddingControlsTo ].Add( Control );
    }

    /// <summary>
    /// Hides every control filed under any tab. Controls never passed to AddControlToCurrentTab are
    /// left as they are.
    /// </summary>
    void HideAllTabSpecificElements()
    {
        foreach ( KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls )
            foreach ( AbstractZenmevelControl Control in kvp.Value )
                Control.IsVisible = false;
    }
    /// <summary>
    /// The indexer throws if Tab was never given a list. SubclassInit registers all five tabs, so
    /// every tab that has a button can be shown.
    /// </summary>
    void ShowElementsForTab( SettingsWindowTab Tab )
    {
        List<AbstractZenmevelControl> ver = this.tabSpecificControls[Tab];
        foreach ( AbstractZenmevelControl Control in ver )
            Control.IsVisible = true;
    }

    /// <summary>
    /// Called at the end of SubclassPreShow, so the recorded values are the stored settings as the
    /// window opens, before any slider is moved.
    /// </summary>
    void RememberStartingVolume()
    {
	    GameSettings settings = Game.Instance.GameSettings;
        StartingMasterSoundVolume = settings.MasterSoundVolume;
        StartingWeaponVolume = settings.WeaponVolume;
        StartingExplosionVolume = settings.ExplosionVolume;
        StartingVoiceVolume = settings.VoiceVolume;
        StartingInterfaceVolume = settings.InterfaceVolume;
        StartingShipSoundsVolume = settings.ShipSoundsVolume;
        StartingAlertsVolume = settings.AlertsVolume;
        StartingMusicVolume = settings.MusicVolume;
	}

    /// <summary>
    /// Used by Cancel and View Controls to undo the live changes made by
    /// TemporarilyChangeRealVolume. It only restores the in-memory settings and does not save to
    /// disk.
    /// </summary>
    void RevertToStartingVolume()
    {
	    Game.Instance.GameSettings.MasterSoundVolume = StartingMasterSoundVolume;
        Game.Instance.GameSettings.WeaponVolume = StartingWeaponVolume;
        Game.Instance.GameSettings.ExplosionVolume = StartingExplosionVolume;
        Game.Instance.GameSettings.VoiceVolume = StartingVoiceVolume;
        Game.Instance.GameSettings.InterfaceVolume = StartingInterfaceVolume;
        Game.Instance.GameSettings.ShipSoundsVolume = StartingShipSoundsVolume;
        Game.Instance.GameSettings.AlertsVolume = StartingAlertsVolume;
        Game.Instance.GameSettings.MusicVolume = StartingMusicVolume;
	}

    /// <summary>
    /// Copies all eight volume sliders into the live settings, whichever slider moved, so changes
    /// are heard at once. Nothing is written to disk here; only Save persists the values.
    /// </summary>
    void TemporarilyChangeRealVolume()
    {
	    Game.Instance.GameSettings.MasterSoundVolume = masterSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.WeaponVolume = weaponSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ExplosionVolume = explosionSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.VoiceVolume = voiceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.InterfaceVolume = interfaceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ShipSoundsVolume = shipSoundsVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.AlertsVolume = alertsSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.MusicVolume = musicVolumeSlider.GetSelectedItem();
	}

    /// <summary>
    /// Runs once to build the window. The order of calls is the layout: tab row first, then each
    /// tab's controls inside the unioned area, then the shared directory row and the bottom
    /// buttons.
    /// </summary>
    protected override void SubclassInit()
    {
	    this.ToolbarText = Language.Current.GetValue( "WindowHeader_Settings" );
        
        //Start the button row
		BeginRow();
		// The loop runs from Game up to but not including Length, giving one button for each of
		// the five tabs.
		for ( SettingsWindowTab thisTab = SettingsWindowTab.Game; thisTab < SettingsWindowTab.Length; thisTab++ )
		{
			// A C# for-loop has one variable shared by every iteration, so each delegate gets its
			// own copy here. Without the copy, every button would pass the final value, Length,
			// which is out of range for tabButtons.
			SettingsWindowTab tabForDelegate = thisTab;
			// The caption key is the tab's enum name plus "Settings"; for example, the Game tab
			// reads the key "GameSettings".
			this.tabButtons[(int)thisTab] = this.AddButton( 120, 26, Language.Current.GetValue( thisTab.ToString()+"Settings" ),
			    delegate{ this.SwitchToTab( tabForDelegate, false); } );
		}
		this.EndRow();

        //Now, do the settings controls themselves
        this.EndLayoutHorizontalSectionAndStartAnother();
        // Opens the area shared by all five tabs. It stays open until EndUnionedArea, after the
        // Advanced tab's last control.
        this.BeginUnionedArea();
        
        //Game
        this.StartAddingControlsToTab( SettingsWindowTab.Game );
        
        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 250, 20, Language.Current.GetValue( "NetworkPort" ) ) );
        this.AddControlToCurrentTab( this.networkPortTextbox = this.AddTextbox( 70, 26, "" ) );
        this.networkPortTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		// The port textbox accepts integers from 0 to ushort.MaxValue, which is 65535, the full
		// range of a 16-bit port number.
		this.networkPortTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox A ) { return 0; };
        this.networkPortTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox A ) { return ushort.MaxValue; };
        this.EndRow();
        
        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 250, 20, Language.Current.GetValue( "MTU" ) ) );
        this.AddControlToCurrentTab( this.maximumTransmissionUnitTextbox = this.AddTextbox( 70, 26, "" ) );
        this.maximumTransmissionUnitTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		// The MTU textbox accepts integers from 0 to 99999.
		this.maximumTransmissionUnitTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox A ) { return 0; };
        this.maximumTransmissionUnitTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox A ) { return 99999; };
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 250, 40, Language.Current.GetValue( "AutosaveEvery1" ) ) );
        this.AddControlToCurrentTab( this.autosaveIntervalTextbox = this.AddTextbox( 70, 26, "" ) );
        this.autosaveIntervalTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		// The autosave interval accepts integers from 0 to 999.
		this.autosaveIntervalTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox A ) { return 0; };
        this.autosaveIntervalTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox A ) { return 999; };
        this.EndRow();

        this.AddControlToCurrentTab( this.dontOverwriteAutosavesToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "chkKeepAutosaves" ) ) );
        
        this.AddControlToCurrentTab( this.automaticallyCheckForUpdatesOnGameStartToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "chkAutomaticallyCheckForUpdates" ) ) );

        // The high-score toggle and its tooltip are created only while SteamworksController
        // reports running; otherwise the field stays null.
        if ( SteamworksController.IsRunning )
        {
            this.AddControlToCurrentTab( this.chkSubmitHighScoresToSteam = this.AddToggle( 360, 20, Language.Current.GetValue( "chkSubmitHighScoresToSteam" ) ) );
            this.chkSubmitHighScoresToSteam.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "chkSubmitHighScoresToSteam_Tooltip" ), TooltipLinePriorityType.DropdownItem ); } );
        }

		this.EndLayoutColumnAndStartAnother();
        
        // A 30-wide empty label between two column breaks leaves a blank column between the tab's
        // left and right groups. The same pattern recurs on the Interface and Graphics tabs.
        this.AddControlToCurrentTab( this.AddLabel( 30, 20, "" ) );
        
        this.EndLayoutColumnAndStartAnother();
        
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "TBSStyle" ) ) );

        this.AddControlToCurrentTab( this.useTBSFriendlyPauseToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "TBSPause" ) ) );
        
        this.AddControlToCurrentTab( this.playMusicAndDontDimScreenWhilePausedToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "MusicDimPause" ) ) );

        this.AddControlToCurrentTab( this.AddLabel( 20, 30, "" ) );
        
        this.AddControlToCurrentTab( this.AddLabel( 400, 20, Language.Current.GetValue( "NetworkPerformanceSettings" ) ) );
		this.BeginRow();
		this.AddControlToCurrentTab( this.AddLabel( 180, 26, Language.Current.GetValue( "NetworkSyncSize" ) ) );
        // The choices come from NetworkSyncSizeData.List, each shown by its Name, and there is no
        // change callback. Save stores the chosen item's Type, and SubclassPreShow maps the stored
        // Type back to an item through NetworkSyncSizeData.Dictionary.
        this.AddControlToCurrentTab( this.networkSyncSizeSelect = this.AddSingleSelect<NetworkSyncSizeData>( 300, 26, NetworkSyncSizeData.List, null, delegate ( NetworkSyncSizeData Item, bool IsForExpandedList )
        {
	        return Item.Name;
        } ) );
		this.EndRow();
        this.AddControlToCurrentTab( this.skipBatchNetworkSendingToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "SkipBatchNetworkSending" ) ) );

		//Start the network help section
		this.EndLayoutHorizontalSectionAndStartAnother();
        this.AddControlToCurrentTab( this.AddLabel( 20, 30, "" ) );  
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "grpNetworkHelp" ), FontType.TinyBold  ) );
        this.AddControlToCurrentTab( this.AddAutosizedMultiLineLabel(
            Language.Current.GetValue( "lblNetworkingDetailedHelp" ), FontType.TinyBold, 900 ) );

        this.BeginRow();
        // Each link button plays the interface sound and then passes a web address to
        // System.Diagnostics.Process.Start. Nothing in the settings changes.
        this.AddControlToCurrentTab(this.AddButton( 200, 20, Language.Current.GetValue( "lnkPortForward" ),
                                              delegate
	                                              { 
                                                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                    System.Diagnostics.Process.Start("http://portforward.com/help/portforwarding.htm"); 
	                                              } ));
        this.AddControlToCurrentTab(this.AddButton( 200, 20, Language.Current.GetValue( "lnkWhatIsMyIP" ),
                                              delegate
	                                              { 
                                                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                    System.Diagnostics.Process.Start("http://whatismyipaddress.com/"); 
	                                              } ));
        this.AddControlToCurrentTab(this.AddButton( 250, 20, Language.Current.GetValue( "lnkAIWarTechSupport" ),
                                              delegate
	                                              { 
                                                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                    System.Diagnostics.Process.Start("http://studio.example/forums/index.php/board,3.0.html"); 
	                                              } ));
        this.AddControlToCurrentTab(this.AddButton( 200, 20, Language.Current.GetValue( "lnkAIWarIRC" ),
                                              delegate
	                                              { 
                                                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                    System.Diagnostics.Process.Start("http://studio.example/irc/aiwar_irc.php"); 
	                                              } ));
		this.EndRow();

        //Interface
        this.StartAddingControlsToTab( SettingsWindowTab.Interface );
        
        this.AddControlToCurrentTab( this.AddLabel( 360, 20, Language.Current.GetValue( "ZoomPanSettings" ) ) );
        
        this.AddControlToCurrentTab( this.defaultPanSpeedIsFastToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "DefPanSpeed" ) ) );
        
        this.AddControlToCurrentTab( this.defaultZoomSpeedIsFastToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "DefZoomSpeed" ) ) );
        
        this.AddControlToCurrentTab( this.mousePansViewWhenAtScreenEdgeToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "MousePan" ) ) );
        
        this.AddControlToCurrentTab( this.restoreZoomWhenActivatingControlGroupToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "RestoreZoom" ) ) );
        
        this.AddControlToCurrentTab( this.zoomInHotkeysCenterOnCursorToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "ZoomCenterOnCursor" ) ) );
        
        // Label width shared by the zoom and pan rows, so their sliders line up in one column.
        int labelWidth = 200;
		this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "ZoomIncrements" ) ) );
        // The slider can only pick values from Configuration.ValidZoomIncrements. The Set to
        // Default button next to it only moves the slider to 20; nothing is stored until Save.
        this.AddControlToCurrentTab( this.zoomIncrementsSlider = this.AddHorizontalSlider<int>( 120, 20, 0, Configuration.ValidZoomIncrements ) );
        this.AddControlToCurrentTab( this.AddButton( 120, 26, Language.Current.GetValue( "SetToDef" ),
	                                      delegate{ this.zoomIncrementsSlider.SetSelectedItem( 20 ); } ) );
		this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "MouseWheelZoomSpeed" ) ) );
        // The mouse wheel and keyboard zoom sliders share the Configuration.ValidZoomSpeeds list
        // and both reset to 10; the pan slider below resets to 4 and the far zoom slider to 21.
        this.AddControlToCurrentTab( this.zoomMouseWheelSpeedSlider = this.AddHorizontalSlider<int>( 120, 20, 0, Configuration.ValidZoomSpeeds ) );
        this.AddControlToCurrentTab( this.AddButton( 120, 26, Language.Current.GetValue( "SetToDef" ),
	                                      delegate{ this.zoomMouseWheelSpeedSlider.SetSelectedItem( 10 ); } ) );
		this.EndRow();
    
        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "KeyboardZoomSpeed" ) ) );
        this.AddControlToCurrentTab( this.zoomKeyboardSpeedSlider = this.AddHorizontalSlider<int>( 120, 20, 0, Configuration.ValidZoomSpeeds ) );
        this.AddControlToCurrentTab( this.AddButton( 120, 26, Language.Current.GetValue( "SetToDef" ),
	                                      delegate{ this.zoomKeyboardSpeedSlider.SetSelectedItem( 10 ); } ) );
		this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "PanSpeed" ) ) );
        this.AddControlToCurrentTab( this.panSpeedSlider = this.AddHorizontalSlider<int>( 120, 20, 0, Configuration.ValidPanSpeeds ) );
        this.AddControlToCurrentTab( this.AddButton( 120, 26, Language.Current.GetValue( "SetToDef" ),
	                                      delegate{ this.panSpeedSlider.SetSelectedItem( 4 ); } ) );
		this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "ShowIconsAt" ) ) );
        this.AddControlToCurrentTab( this.farZoomThresholdSlider = this.AddHorizontalSlider<int>( 120, 20, 0, Configuration.ValidFarZoomThresholds ) );
        this.AddControlToCurrentTab( this.AddButton( 120, 26, Language.Current.GetValue( "SetToDef" ),
	                                      delegate{ this.farZoomThresholdSlider.SetSelectedItem( 21 ); } ) );
		this.EndRow();

		this.BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( labelWidth, 20, Language.Current.GetValue( "IconGroupingDistance" ) ) );
        // The formatter adds localized notes to two entries. For example, 0 is shown as "0 "
        // followed by the "none" text, 12 as "12 " followed by the "recommended" text, and any
        // other value as the bare number.
        this.AddControlToCurrentTab( this.iconGroupingDistanceSelect = this.AddSingleSelect<int>( 180, 26, Configuration.ValidIconGroupingDistances, null, delegate ( int Item, bool IsForExpandedList )
        {
            switch ( Item )
            {
                case 0: return Item + " " + Language.Current.GetValue( "IconGroupingDistanceNone" );
                case 12: return Item + " " + Language.Current.GetValue( "IconGroupingDistanceRecommended" );
                default:
	                return Item.ToString();
            }
        } ) );
		this.EndRow();

        this.AddControlToCurrentTab( this.AddLabel( 20, 20, "" ) );  
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "WindowSettings" ) ) );

        // These width and height textboxes only accept integers and have no range delegates. Their
        // range is checked on Save: width 800 to 6000, height 600 to 6000.
        this.BeginRow();
        this.AddControlToCurrentTab( this.useGameWindowSizeToggle = this.AddToggle( 170, 20, Language.Current.GetValue( "SizeWindow" ) ) );
        this.AddControlToCurrentTab( this.gameWindowWidthTextbox = this.AddTextbox( 80, 26, "" ) );
        this.gameWindowWidthTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.AddControlToCurrentTab( this.AddLabel( 20, 20, "x" ) );
        this.AddControlToCurrentTab( this.gameWindowHeightTextbox = this.AddTextbox( 80, 26, "" ) );
        this.gameWindowHeightTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		this.EndRow();

        this.AddControlToCurrentTab( this.AddLabel( 20, 20, "" ) );  
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "ShipDisplay" ) ) );
        
        this.AddControlToCurrentTab( this.showShipRechargeBarsToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "ShowRechargeBars" ) ) );
        
        this.AddControlToCurrentTab( this.hideShipBarsInFarZoomToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "HideBarsInFarZoom" ) ) );
        
        this.AddControlToCurrentTab( this.omitNumeralFromMarkIShipIconsToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "OmitMarkINums" ) ) );
        
		this.EndLayoutColumnAndStartAnother();
        
        this.AddControlToCurrentTab( this.AddLabel( 30, 20, "" ) );
        
        this.EndLayoutColumnAndStartAnother();
        
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "MiscInterface" ) ) );

        this.AddControlToCurrentTab( this.showInGameScoreByDefaultToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DefScore" ) ) );
        
        this.AddControlToCurrentTab( this.alwaysShowPlanetNamesInGalaxyMapToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "AlwaysPlanetNames" ) ) );
        
        this.AddControlToCurrentTab( this.alwaysDisplayWormholeNamesInFrontOfShipsToggle = this.AddToggle( 400, 20, Language.Current.GetValue( "AlwaysWormholeNames" ) ) );
        
        this.AddControlToCurrentTab( this.showStrengthInsteadOfShipCountsInResourceBarToggle = this.AddToggle( 400, 20, Language.Current.GetValue( "ShowFirepowerInsteadOfShipCountsInResourceBar" ) ) );
        
        this.AddControlToCurrentTab( this.showIntelSummaryByCursorToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "IntelByCursor" ) ) );
        
        this.AddControlToCurrentTab( this.showMinimapBoxOnTopOfShipBlipsToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "MinimapBoxAboveBlips" ) ) );
		
		this.AddControlToCurrentTab(this.disableHoldShiftToMultiPlaceToggle = this.AddToggle(300, 20, Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle")));
        disableHoldShiftToMultiPlaceToggle.SetMouseoverDelegate(delegate () { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle_Tooltip"), TooltipLinePriorityType.Normal); });

		this.AddControlToCurrentTab(this.treatLeftAndRightModifiersAsSeparateKeysToggle = this.AddToggle(300, 20, Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle")));
        treatLeftAndRightModifiersAsSeparateKeysToggle.SetMouseoverDelegate(delegate () { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle_Tooltip"), TooltipLinePriorityType.Normal); });

		this.AddControlToCurrentTab(this.disableGravWellDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("disableGravWellDisplayToggle")));
        disableGravWellDisplayToggle.SetMouseoverDelegate(delegate () { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableGravWellDisplayToggle_Tooltip"), TooltipLinePriorityType.Normal); });

		this.AddControlToCurrentTab(this.disablePauseOnLostFocusToggle = this.AddToggle(300, 20, Language.Current.GetValue("disablePauseOnLostFocusToggle")));
        disablePauseOnLostFocusToggle.SetMouseoverDelegate(delegate () { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disablePauseOnLostFocusToggle_Tooltip"), TooltipLinePriorityType.Normal); });

		this.AddControlToCurrentTab(this.showFPSInChatLogToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_ShowFPSInChatLog")));
        showFPSInChatLogToggle.SetMouseoverDelegate(delegate () { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_ShowFPSInChatLog_Tooltip"), TooltipLinePriorityType.Normal); });
        
		this.AddControlToCurrentTab( this.AddLabel( 30, 15, "" ) );
        
        this.AddControlToCurrentTab( this.AddLabel( 300, 26, Language.Current.GetValue( "Settings_FullscreenResolution" ) ) );
        // Created with no item list. SubclassPreShow fills it from ScreenResolutionData.List only
        // when the platform supports resolution changes. The change callback stores each new
        // choice in currentlySelectedFullscreenResolutionData, which Save reads.
        this.AddControlToCurrentTab( this.fullscreenResolutionDropdown = this.AddSingleSelect<ScreenResolutionData>( 360, 26, null, delegate ( ScreenResolutionData NewSelection, ScreenResolutionData OldSelection )
        {
            this.currentlySelectedFullscreenResolutionData = NewSelection;
        }, delegate ( ScreenResolutionData Item, bool IsForExpandedList )
        {
	        return Item.Name;
        } ) );
        this.AddControlToCurrentTab( this.isFullscreenToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "Settings_chkIsFullscreen" ) ) );
        isFullscreenToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "Settings_chkIsFullscreen_ToolTip" ), TooltipLinePriorityType.Normal ); } );
        this.AddControlToCurrentTab( this.AddLabel( 300, 26, Language.Current.GetValue( "Settings_FullscreenRefresh" ) ) );
        // The refresh slider's choices are the integers 0 to 299, one entry per index.
        int[] list = new int[300];
        for ( int i = 0; i < list.Length; i++ )
            list[i] = i;
        this.AddControlToCurrentTab( this.fullscreenRefreshSlider = this.AddHorizontalSlider<int>( 300, 20, 50, list ) );
        fullscreenRefreshSlider.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "Settings_FullscreenRefresh_Tooltip" ), TooltipLinePriorityType.Normal ); } );

        
        // A tall empty label at the end of the Interface tab.
        this.AddControlToCurrentTab( this.AddLabel( 20, 100, "" ) );

        //Graphics
        this.StartAddingControlsToTab( SettingsWindowTab.Graphics );
        
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "Backgrounds" ) ) );
        
        this.AddControlToCurrentTab( this.DisableNewTitleScreenToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DisableNewTitleScreen" ) ) );
        
        this.AddControlToCurrentTab( disableStarBackgroundsToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DisableStarBGs" ) ) );
        
        this.AddControlToCurrentTab( disableNebulaBackgroundsToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DisableNebulaBGs" ) ) );
        
        this.AddControlToCurrentTab( this.disablePlanetDisplayToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DisablePlanetDisplay" ) ) );
        
        this.AddControlToCurrentTab( this.disableJunkAndRockDisplayToggle = this.AddToggle( 300, 20, Language.Current.GetValue( "DisableJunkRock" ) ) );
        
        this.AddControlToCurrentTab( preloadAllImagesToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "Settings_PreloadAllImages" ) ) );
        preloadAllImagesToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "Settings_PreloadAllImages_Tooltip" ), TooltipLinePriorityType.Normal ); } );
        
        this.AddControlToCurrentTab( this.AddLabel( 30, 8, "" ) );
		this.BeginRow();
		this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "maxLoadingThreadsSlider" ) ) );
        // The loading-thread slider can only pick these 46 values, which rise in uneven steps from
        // 140 to 5000.
        int[] validThreads = new int[]{ 140, 160, 180, 200, 220, 240, 260, 280, 300, 320, 340, 360, 380, 400, 440, 480, 520, 560, 600,
            650, 700, 750, 800, 850, 900, 950, 1000, 1050, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 2000, 2200, 2400, 2600, 2800, 3000,
            3500, 4000, 4500, 5000 };
        this.AddControlToCurrentTab( this.maxLoadingThreadsSlider = this.AddHorizontalSlider<int>( 250, 20, 40, validThreads ) );
        maxLoadingThreadsSlider.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "maxLoadingThreadsSlider_Tooltip" ), TooltipLinePriorityType.Normal ); } );
		this.EndRow();

        this.AddControlToCurrentTab( this.AddLabel( 30, 8, "" ) );
		this.BeginRow();
		this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "nebulaAlphaSlider" ) ) );
        // 101 entries hold 0 to 100 inclusive, so the loop's bound is <= 100, matching the array
        // size.
        int[] validAlphas = new int[101];
        for ( int i = 0; i <= 100; i++ )
            validAlphas[i] = i;
        this.AddControlToCurrentTab( this.nebulaAlphaSlider = this.AddHorizontalSlider<int>( 250, 20, 40, validAlphas ) );
        nebulaAlphaSlider.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "nebulaAlphaSlider_Tooltip" ), TooltipLinePriorityType.Normal ); } );
        this.EndRow();

         
		this.EndLayoutColumnAndStartAnother();
        
        this.AddControlToCurrentTab( this.AddLabel( 30, 20, "" ) );
        
        this.EndLayoutColumnAndStartAnother();
        
        this.AddControlToCurrentTab( this.AddLabel( 300, 20, Language.Current.GetValue( "SpecialFX" ) ) );

        this.AddControlToCurrentTab( this.hideShotsToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "HideShots" ) ) );
        
        this.AddControlToCurrentTab( this.hideExplosionsToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "HideExplosions" ) ) );
        
        this.AddControlToCurrentTab( this.disableDamagedShipSmokeToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "DisableDamagedShipSmoke" ) ) );
        
        this.AddControlToCurrentTab( this.disableMunitionsAndShieldBoostingLinesToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "DisableBoostLines" ) ) );
        
        this.AddControlToCurrentTab( this.disableForcefieldRotationToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "DisableForceFieldRotation" ) ) );
        
        this.AddControlToCurrentTab( this.reduceVisualStimulationToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "ReduceVisualStimulationToggle" ) ) );
        reduceVisualStimulationToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "ReduceVisualStimulationToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );
        
        this.AddControlToCurrentTab( this.useVSyncToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "Settings_UseVSync" ) ) );
        this.useVSyncToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "Settings_UseVSync_Tooltip" ), TooltipLinePriorityType.Normal ); } );

        //Audio
        this.StartAddingControlsToTab( SettingsWindowTab.Audio );

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "MusicVolume" ) ) );
        // Moving any one of the eight volume sliders sends all eight slider values to GameSettings
        // at once.
        this.AddControlToCurrentTab( musicVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();
        
		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "MasterSoundVolume" ) ) );
        this.AddControlToCurrentTab( this.masterSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
		masterSoundVolumeSlider.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "MasterSoundVolume_Tooltip" ), TooltipLinePriorityType.Normal ); } );
		EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "WeaponVolume" ) ) );
        this.AddControlToCurrentTab( this.weaponSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "ExplosionVolume" ) ) );
        this.AddControlToCurrentTab( this.explosionSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "VoiceVolume" ) ) );
        this.AddControlToCurrentTab( this.voiceSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "InterfaceVolume" ) ) );
        this.AddControlToCurrentTab( this.interfaceSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "ShipVolume" ) ) );
        this.AddControlToCurrentTab( this.shipSoundsVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();

		BeginRow();
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue( "AlertVolume" ) ) );
        this.AddControlToCurrentTab( this.alertsSoundVolumeSlider = this.AddHorizontalSlider<int>( 360, 20, 0, Configuration.ValidVolumes,
                             delegate ( int NewItem ) { this.TemporarilyChangeRealVolume(); } ) );
        this.EndRow();
        
		BeginRow();
		
        // After setting all eight sliders to their default levels, one explicit
        // TemporarilyChangeRealVolume call puts the defaults into the live settings. As with the
        // sliders, nothing reaches disk until Save.
        this.AddControlToCurrentTab(  AddButton( 200, 26, Language.Current.GetValue( "SetDefaultLevels" ),
	        delegate
	        {
		        this.musicVolumeSlider.SetSelectedItem( 90 );
		        this.masterSoundVolumeSlider.SetSelectedItem( 75 );
		        this.weaponSoundVolumeSlider.SetSelectedItem( 70 );
		        this.explosionSoundVolumeSlider.SetSelectedItem( 80 );
		        this.voiceSoundVolumeSlider.SetSelectedItem( 98 );
		        this.interfaceSoundVolumeSlider.SetSelectedItem( 95 );
		        this.shipSoundsVolumeSlider.SetSelectedItem( 70 );
		        this.alertsSoundVolumeSlider.SetSelectedItem( 80 );
		        this.TemporarilyChangeRealVolume();
	        }
		) );
		
        // The music and sound toggles are not applied live; they only take effect when Save copies
        // them into the settings.
        this.AddControlToCurrentTab( this.disableMusicToggle = this.AddToggle( 175, 20, Language.Current.GetValue( "DisableMusic" ) ) );
        
        this.AddControlToCurrentTab( this.disableSoundToggle = this.AddToggle( 175, 20, Language.Current.GetValue( "DisableSound" ) ) );
        
		this.EndRow();

        //Advanced
        this.StartAddingControlsToTab( SettingsWindowTab.Advanced );

        this.AddControlToCurrentTab( this.disableDangerousEventAutoPauseToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "disableDangerousEventAutoPauseToggle" ) ) );
        disableDangerousEventAutoPauseToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "disableDangerousEventAutoPauseToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );
        
        this.AddControlToCurrentTab( this.enabledAdvancedLoggingToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "enabledAdvancedLoggingToggle" ) ) );
        enabledAdvancedLoggingToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "enabledAdvancedLoggingToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );

        this.AddControlToCurrentTab( this.enabledReinforcementLoggingToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "enabledReinforcementLoggingToggle" ) ) );
        enabledReinforcementLoggingToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "enabledReinforcementLoggingToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );

		this.AddControlToCurrentTab(  this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle" ) ) );
        showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );

		this.AddControlToCurrentTab(  this.dontCompressSavegamesToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "dontCompressSavegamesToggle" ) ) );
        dontCompressSavegamesToggle.SetMouseoverDelegate( delegate{ ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "dontCompressSavegamesToggle_Tooltip" ), TooltipLinePriorityType.Normal ); } );

		// A small empty label at the end of the last tab, still inside the unioned area.
		this.AddControlToCurrentTab( this.AddLabel( 30, 8, "" ) );
        
		// Closes the tabbed area. Controls added after this are not filed under a tab, so they
		// stay visible whichever tab is selected.
		this.EndUnionedArea();
        
        //Game data directory and window buttons
        this.AddLabel( 20, 10, "" );
		this.BeginRow();
		this.AddLabel( 394, 20, Language.Current.GetValue( "GameDataDir" ) );
		// The textbox is disabled, so it only shows the directory that SubclassPreShow writes into
		// it each time the window opens.
		this.gameDataDirectoryTextbox = this.AddTextbox( 500, 26, "" );
        this.gameDataDirectoryTextbox.IsEnabled = false;
		this.EndRow();

		this.BeginRow();
        // Leaving for the controls window restores the recorded volumes and does not save the
        // other edits. The next SubclassPreShow reloads every control from the stored settings
        // anyway.
        this.AddButton( 150, 26, Language.Current.GetValue( "ViewControls" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            
            RevertToStartingVolume();
            
            ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        this.AddLabel( 100, 20, "" );
        // The importer button is added only when running on Windows, either in the editor or as a
        // player.
        if ( Application.platform == RuntimePlatform.WindowsEditor
             || Application.platform == RuntimePlatform.WindowsPlayer )
        {
            this.AddButton(150, 26, Language.Current.GetValue("ImportSettings"),
                delegate
                 {
                     // The importer runs only if the user confirms the popup; the null second
                     // callback means declining does nothing.
                     ConfirmPopup.Instance.Show( Language.Current.GetValue( "ConfirmOpenSettingsImporter" ),
                                                 delegate{ Game.Instance.RunExternalImporter( false ); }, null );
                 });
        }
        else
        {
            // On other platforms an empty label of the same 150 width keeps the Cancel and Save
            // buttons in the same place.
            this.AddLabel(150, 20, "");
        }
        this.AddLabel( 190, 20, "" );
        // Cancel restores the recorded volumes and closes the window without writing any control
        // back to the settings.
        this.AddButton( 150, 26, Language.Current.GetValue( "Cancel" ), delegate 
        { 
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            
            RevertToStartingVolume();
            
            ShouldBeDrawnNextGUIFrame = false;
        } );
        // Save checks the window size first. Only when it passes does it copy every control into
        // GameSettings, reset networking if needed, save to disk and close.
        this.AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            
            GameSettings settings = Game.Instance.GameSettings;
            
            int newGameWindowWidth = Convert.ToInt32( this.gameWindowWidthTextbox.GetText() );
            int newGameWindowHeight = Convert.ToInt32( this.gameWindowHeightTextbox.GetText() );
            // Width is checked before height, so if both are out of range only the width message
            // is shown. For example, 799 by 500 reports the width. On failure nothing is saved and
            // the window stays open.
            if ( newGameWindowWidth > 6000 || newGameWindowWidth < 800 )
            {
                Game.Instance.ShowPopup( Language.Current.GetValue( "InvalidSettings" ), Language.Current.GetValue( "InvalidWindowWidth" ) );
            }
            else if (newGameWindowHeight > 6000 || newGameWindowHeight < 600)
            {
                Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowHeight"));
            }
            else
            {
                // This must run before settings.DisableMusic is overwritten further down. It flags
                // the case where music was disabled in the stored settings and the toggle now
                // turns it back on.
                if (disableMusicToggle.GetIsOn() == false && settings.DisableMusic == true)
                    Game.Instance.WasMusicJustEnabled = true;
                
                // This also has to be computed before the port and MTU are overwritten. For
                // example, changing the port from 1 to 2 while the MTU stays the same makes it
                // true.
                bool neededToResetNetworking = Convert.ToInt32( this.networkPortTextbox.GetText() ) != settings.NetworkPort || Convert.ToInt32( this.maximumTransmissionUnitTextbox.GetText() ) != settings.MaximumTransmissionUnit;

                settings.NetworkPort = Convert.ToInt32( this.networkPortTextbox.GetText() );
                settings.MaximumTransmissionUnit = Convert.ToInt32( this.maximumTransmissionUnitTextbox.GetText() );
                settings.AutosaveInterval = Convert.ToInt32( this.autosaveIntervalTextbox.GetText() );
                settings.KeepAutosaves = this.dontOverwriteAutosavesToggle.GetIsOn();
                settings.AutomaticallyCheckForUpdates = this.automaticallyCheckForUpdatesOnGameStartToggle.GetIsOn();

                // Same guard as at creation, since the toggle exists only when
                // SteamworksController was running during SubclassInit.
                if ( SteamworksController.IsRunning )
                    settings.SubmitHighScoresToSteam = this.chkSubmitHighScoresToSteam.GetIsOn();

                settings.UseTBSFriendlyPause = this.useTBSFriendlyPauseToggle.GetIsOn();
                settings.KeepPlayingMusicWhilePaused = this.playMusicAndDontDimScreenWhilePausedToggle.GetIsOn();

                // The dropdown holds NetworkSyncSizeData items; only the chosen item's Type is
                // stored.
                settings.NetworkSyncSize = this.networkSyncSizeSelect.GetSelectedItem().Type;
                settings.SkipBatchNetworkSending = this.skipBatchNetworkSendingToggle.GetIsOn();

                settings.ReversePanSpeed = this.defaultPanSpeedIsFastToggle.GetIsOn();
                settings.ReverseZoomSpeed = this.defaultZoomSpeedIsFastToggle.GetIsOn();
                settings.AllowEdgePanning = this.mousePansViewWhenAtScreenEdgeToggle.GetIsOn();
                settings.RestoreZoomWhenActivatingControlGroup = this.restoreZoomWhenActivatingControlGroupToggle.GetIsOn();
                settings.ZoomInHotkeysCenterOnCursor = this.zoomInHotkeysCenterOnCursorToggle.GetIsOn();
                settings.ZoomIncrements = this.zoomIncrementsSlider.GetSelectedItem();
                settings.MouseWheelZoomSpeed = this.zoomMouseWheelSpeedSlider.GetSelectedItem();
                settings.KeyboardZoomSpeed = this.zoomKeyboardSpeedSlider.GetSelectedItem();
                settings.PanLevel = this.panSpeedSlider.GetSelectedItem();
                settings.ShowIconsAt = this.farZoomThresholdSlider.GetSelectedItem();
                settings.IconGroupingDistance = this.iconGroupingDistanceSelect.GetSelectedItem();
                
                settings.SizeWindow = this.useGameWindowSizeToggle.GetIsOn();
                settings.WindowWidth = Convert.ToInt32(this.gameWindowWidthTextbox.GetText());
                settings.WindowHeight = Convert.ToInt32(this.gameWindowHeightTextbox.GetText());
                settings.ShowShipRechargeBars = this.showShipRechargeBarsToggle.GetIsOn();
                settings.HideShipBarsInFarZoom = this.hideShipBarsInFarZoomToggle.GetIsOn();
                settings.OmitMarkINumerals = this.omitNumeralFromMarkIShipIconsToggle.GetIsOn();
                settings.ShowScoreByDefault = this.showInGameScoreByDefaultToggle.GetIsOn();
                settings.AlwaysShowPlanetNames = this.alwaysShowPlanetNamesInGalaxyMapToggle.GetIsOn();
                settings.AlwaysDisplayWormholeNamesTopmost = this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.GetIsOn();
                settings.ShowStrengthInsteadOfShipCountsInResourceBar = this.showStrengthInsteadOfShipCountsInResourceBarToggle.GetIsOn();
                settings.ShowIntelSummaryByCursor = this.showIntelSummaryByCursorToggle.GetIsOn();
                settings.ShowMinimapBoxOnTopOfShipBlips = this.showMinimapBoxOnTopOfShipBlipsToggle.GetIsOn();
                settings.DisableHoldShiftToMultiPlace = this.disableHoldShiftToMultiPlaceToggle.GetIsOn();
				settings.TreatLeftAndRightModifiersAsSeparateKeys = this.treatLeftAndRightModifiersAsSeparateKeysToggle.GetIsOn();
				settings.DisableGravWellDisplay = this.disableGravWellDisplayToggle.GetIsOn();
				settings.DisablePauseOnLostFocus = this.disablePauseOnLostFocusToggle.GetIsOn();
				settings.ShowFPSInChatLog = this.showFPSInChatLogToggle.GetIsOn();
                settings.PreloadAllImages = preloadAllImagesToggle.GetIsOn();
                // Fullscreen width and height are written only when a resolution is selected; with
                // none selected, the stored fullscreen size stays as it was.
                if ( this.currentlySelectedFullscreenResolutionData != null )
                {
                    settings.FullscreenWidth = currentlySelectedFullscreenResolutionData.Width;
                    settings.FullscreenHeight = currentlySelectedFullscreenResolutionData.Height;
                }
                // The refresh rate is written on every Save, whether or not the platform showed
                // resolution controls.
                settings.FullscreenPreferredRefreshRate = fullscreenRefreshSlider.GetSelectedItem();

                settings.IsFullscreen = isFullscreenToggle.GetIsOn();
                settings.DisableNewTitleScreen = this.DisableNewTitleScreenToggle.GetIsOn();
                settings.DisableStarfields = this.disableStarBackgroundsToggle.GetIsOn();
                settings.DisableNebulae = this.disableNebulaBackgroundsToggle.GetIsOn();
                settings.DisablePlanetDisplay = this.disablePlanetDisplayToggle.GetIsOn();
                settings.DisableJunkRockDisplay = this.disableJunkAndRockDisplayToggle.GetIsOn();
                settings.HideShots = hideShotsToggle.GetIsOn();
                settings.HideExplosions = hideExplosionsToggle.GetIsOn();
                settings.DisableDamagedShipSmoke = this.disableDamagedShipSmokeToggle.GetIsOn();
                settings.DisableBoostLines = this.disableMunitionsAndShieldBoostingLinesToggle.GetIsOn();
                settings.DisableForceFieldRotation = this.disableForcefieldRotationToggle.GetIsOn();
                settings.ReduceVisualStimulation = this.reduceVisualStimulationToggle.GetIsOn();
                settings.UseVSync = this.useVSyncToggle.GetIsOn();
                settings.NebulaAlpha = this.nebulaAlphaSlider.GetSelectedItem();
                settings.MaxLoadingThreads = this.maxLoadingThreadsSlider.GetSelectedItem();
                settings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
                settings.MasterSoundVolume = this.masterSoundVolumeSlider.GetSelectedItem();
                settings.WeaponVolume = this.weaponSoundVolumeSlider.GetSelectedItem();
                settings.ExplosionVolume = this.explosionSoundVolumeSlider.GetSelectedItem();
                settings.VoiceVolume = this.voiceSoundVolumeSlider.GetSelectedItem();
                settings.InterfaceVolume = this.interfaceSoundVolumeSlider.GetSelectedItem();
                settings.ShipSoundsVolume = this.shipSoundsVolumeSlider.GetSelectedItem();
                settings.AlertsVolume = this.alertsSoundVolumeSlider.GetSelectedItem();
                settings.DisableMusic = this.disableMusicToggle.GetIsOn();
                settings.DisableSound = this.disableSoundToggle.GetIsOn();
                settings.DisableDangerousEventAutoPause = this.disableDangerousEventAutoPauseToggle.GetIsOn();
                settings.EnableAdvancedLogging = this.enabledAdvancedLoggingToggle.GetIsOn();
                settings.EnableReinforcementLogging = this.enabledReinforcementLoggingToggle.GetIsOn();
                settings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton = this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.GetIsOn();
                // The toggle is worded as "don't compress", so its value is inverted here.
                // SubclassPreShow inverts it back when loading.
                settings.CompressSavegames = !this.dontCompressSavegamesToggle.GetIsOn();

                // Both the client and the server wrappers are shut down when the port or MTU
                // changed, so any later connection uses the new values.
                if ( neededToResetNetworking )
                {
				    NetworkClientWrapper.Instance.ShutDown( true );
				    NetworkServerWrapper.Instance.ShutDown( true );
                }

                // Saved to disk first, then SetScreenResolution runs after every field has been
                // assigned, so it sees the new window and fullscreen values.
                settings.SaveToDisk();
                Game.SetScreenResolution();
                // The saved volumes become the new recorded values, so a later Cancel in this same
                // session does not undo what was just saved.
                this.StartingMasterSoundVolume = settings.MasterSoundVolume;
				this.StartingWeaponVolume = settings.WeaponVolume;
				this.StartingExplosionVolume = settings.ExplosionVolume;
				this.StartingVoiceVolume = settings.VoiceVolume;
                this.StartingInterfaceVolume = settings.InterfaceVolume;
                this.StartingShipSoundsVolume = settings.ShipSoundsVolume;
                this.StartingAlertsVolume = settings.AlertsVolume;
                this.StartingMusicVolume = settings.MusicVolume;
                this.ShouldBeDrawnNextGUIFrame = false;
            }
        } );
		this.EndRow();
        this.SetFromControls();
    }

    /// <summary>
    /// Runs each time the window is about to be shown. It reloads every control from the stored
    /// settings, so edits left unsaved from the last opening are discarded.
    /// </summary>
    protected override void SubclassPreShow()
    {
	    GameSettings settings = Game.Instance.GameSettings;
        this.gameDataDirectoryTextbox.SetText( Configuration.CurrentDirectory );
        this.networkPortTextbox.SetText( settings.NetworkPort.ToString() );
        this.maximumTransmissionUnitTextbox.SetText( settings.MaximumTransmissionUnit.ToString() );
        this.autosaveIntervalTextbox.SetText( settings.AutosaveInterval.ToString() );
        this.dontOverwriteAutosavesToggle.SetIsOn( settings.KeepAutosaves );
        this.automaticallyCheckForUpdatesOnGameStartToggle.SetIsOn( settings.AutomaticallyCheckForUpdates );

        if ( SteamworksController.IsRunning )
            this.chkSubmitHighScoresToSteam.SetIsOn( settings.SubmitHighScoresToSteam );

        this.useTBSFriendlyPauseToggle.SetIsOn( settings.UseTBSFriendlyPause );
        this.playMusicAndDontDimScreenWhilePausedToggle.SetIsOn( settings.KeepPlayingMusicWhilePaused );
        
        // The dictionary indexer throws KeyNotFoundException if the stored sync size has no entry
        // in NetworkSyncSizeData.Dictionary.
        this.networkSyncSizeSelect.SetSelectedItem( NetworkSyncSizeData.Dictionary[ settings.NetworkSyncSize ] );
        this.skipBatchNetworkSendingToggle.SetIsOn( settings.SkipBatchNetworkSending );

        this.defaultPanSpeedIsFastToggle.SetIsOn( settings.ReversePanSpeed );
        this.defaultZoomSpeedIsFastToggle.SetIsOn( settings.ReverseZoomSpeed );
        this.mousePansViewWhenAtScreenEdgeToggle.SetIsOn( settings.AllowEdgePanning );
        this.restoreZoomWhenActivatingControlGroupToggle.SetIsOn( settings.RestoreZoomWhenActivatingControlGroup );
        this.zoomInHotkeysCenterOnCursorToggle.SetIsOn( settings.ZoomInHotkeysCenterOnCursor );
        this.zoomIncrementsSlider.SetSelectedItem( settings.ZoomIncrements );
        this.zoomMouseWheelSpeedSlider.SetSelectedItem( settings.MouseWheelZoomSpeed );
        this.zoomKeyboardSpeedSlider.SetSelectedItem( settings.KeyboardZoomSpeed );
        this.panSpeedSlider.SetSelectedItem( settings.PanLevel );
        this.farZoomThresholdSlider.SetSelectedItem( settings.ShowIconsAt );
        this.iconGroupingDistanceSelect.SetSelectedItem( settings.IconGroupingDistance );

        this.useGameWindowSizeToggle.SetIsOn(settings.SizeWindow);
        this.hideShipBarsInFarZoomToggle.SetIsOn( settings.HideShipBarsInFarZoom );
        this.omitNumeralFromMarkIShipIconsToggle.SetIsOn( settings.OmitMarkINumerals );
        this.showInGameScoreByDefaultToggle.SetIsOn( settings.ShowScoreByDefault );
        this.alwaysShowPlanetNamesInGalaxyMapToggle.SetIsOn( settings.AlwaysShowPlanetNames );
        this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.SetIsOn( settings.AlwaysDisplayWormholeNamesTopmost );
        this.showStrengthInsteadOfShipCountsInResourceBarToggle.SetIsOn( settings.ShowStrengthInsteadOfShipCountsInResourceBar );
        this.showIntelSummaryByCursorToggle.SetIsOn( settings.ShowIntelSummaryByCursor );
        this.showMinimapBoxOnTopOfShipBlipsToggle.SetIsOn( settings.ShowMinimapBoxOnTopOfShipBlips );
        this.disableHoldShiftToMultiPlaceToggle.SetIsOn( settings.DisableHoldShiftToMultiPlace );
		this.treatLeftAndRightModifiersAsSeparateKeysToggle.SetIsOn( settings.TreatLeftAndRightModifiersAsSeparateKeys );
		this.disableGravWellDisplayToggle.SetIsOn( settings.DisableGravWellDisplay );
		this.disablePauseOnLostFocusToggle.SetIsOn( settings.DisablePauseOnLostFocus );
		this.showFPSInChatLogToggle.SetIsOn( settings.ShowFPSInChatLog );
        this.preloadAllImagesToggle.SetIsOn( settings.PreloadAllImages );
        this.useVSyncToggle.SetIsOn( settings.UseVSync );

        // The fullscreen toggle, resolution dropdown and refresh slider are loaded only when the
        // platform supports in-game resolution changes; otherwise they are left as they were.
        if ( Game.Instance.PlatformSupportsInGameResolutionChanges )
        {
            isFullscreenToggle.SetIsOn( settings.IsFullscreen );

            // The selection is cleared before the search, so a choice from an earlier opening
            // cannot carry over.
            this.currentlySelectedFullscreenResolutionData = null;
            foreach ( ScreenResolutionData current in ScreenResolutionData.List )
            {
                // The first choice is the listed resolution that exactly matches the stored
                // fullscreen width and height.
                if ( settings.FullscreenWidth == current.Width && settings.FullscreenHeight == current.Height )
                {
                    this.currentlySelectedFullscreenResolutionData = current;
                    break;
                }
            }

            // If no listed resolution matches the stored fullscreen size, the current actual
            // window size is tried next. If neither matches, the selection stays null.
            if ( this.currentlySelectedFullscreenResolutionData == null )
            {
                foreach ( ScreenResolutionData current in ScreenResolutionData.List )
                {
                    if ( Game.Instance.ActualWidth == current.Width && Game.Instance.ActualHeight == current.Height )
                    {
                        this.currentlySelectedFullscreenResolutionData = current;
                        break;
                    }
                }
            }

            this.fullscreenResolutionDropdown.SetItems( ScreenResolutionData.List );
            // The selection may be null here, and Save then keeps the stored fullscreen size.
            this.fullscreenResolutionDropdown.SetSelectedItem( this.currentlySelectedFullscreenResolutionData );
            this.fullscreenRefreshSlider.SetSelectedItem( settings.FullscreenPreferredRefreshRate );
        }
        this.gameWindowWidthTextbox.SetText(settings.WindowWidth.ToString());
        this.gameWindowHeightTextbox.SetText(settings.WindowHeight.ToString());
        this.showShipRechargeBarsToggle.SetIsOn( settings.ShowShipRechargeBars );
        this.DisableNewTitleScreenToggle.SetIsOn( settings.DisableNewTitleScreen );
        this.disableStarBackgroundsToggle.SetIsOn( settings.DisableStarfields );
        this.disableNebulaBackgroundsToggle.SetIsOn( settings.DisableNebulae );
        this.disablePlanetDisplayToggle.SetIsOn( settings.DisablePlanetDisplay );
        this.disableJunkAndRockDisplayToggle.SetIsOn( settings.DisableJunkRockDisplay );
        this.hideShotsToggle.SetIsOn( settings.HideShots );
        this.hideExplosionsToggle.SetIsOn( settings.HideExplosions );
        this.disableDamagedShipSmokeToggle.SetIsOn( settings.DisableDamagedShipSmoke );
        this.disableMunitionsAndShieldBoostingLinesToggle.SetIsOn( settings.DisableBoostLines );
        this.disableForcefieldRotationToggle.SetIsOn( settings.DisableForceFieldRotation );
        this.reduceVisualStimulationToggle.SetIsOn( settings.ReduceVisualStimulation );
        this.nebulaAlphaSlider.SetSelectedItem( settings.NebulaAlpha );
        this.maxLoadingThreadsSlider.SetSelectedItem( settings.MaxLoadingThreads );
        this.musicVolumeSlider.SetSelectedItem( settings.MusicVolume );
        this.masterSoundVolumeSlider.SetSelectedItem( settings.MasterSoundVolume );
        this.weaponSoundVolumeSlider.SetSelectedItem( settings.WeaponVolume );
        this.explosionSoundVolumeSlider.SetSelectedItem( settings.ExplosionVolume );
        this.voiceSoundVolumeSlider.SetSelectedItem( settings.VoiceVolume );
        this.interfaceSoundVolumeSlider.SetSelectedItem( settings.InterfaceVolume );
        this.shipSoundsVolumeSlider.SetSelectedItem( settings.ShipSoundsVolume );
        this.alertsSoundVolumeSlider.SetSelectedItem( settings.AlertsVolume );
        this.disableMusicToggle.SetIsOn( settings.DisableMusic );
        this.disableSoundToggle.SetIsOn( settings.DisableSound );
        this.disableDangerousEventAutoPauseToggle.SetIsOn( settings.DisableDangerousEventAutoPause );
        this.enabledAdvancedLoggingToggle.SetIsOn( settings.EnableAdvancedLogging );
        this.enabledReinforcementLoggingToggle.SetIsOn( settings.EnableReinforcementLogging );
		this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.SetIsOn( settings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton );
        this.dontCompressSavegamesToggle.SetIsOn( !settings.CompressSavegames );

        // The volumes are recorded last, from GameSettings rather than the sliders, so Cancel
        // returns to the values in effect when the window opened.
        this.RememberStartingVolume();

        // Passing true forces the refresh even when currentTab already equals DEFAULT_TAB, so
        // every opening starts on the Game tab with correct visibility and highlight.
        this.SwitchToTab( DEFAULT_TAB, true );
    }

    /// <summary>
    /// Each frame the window is centered first. It is then moved clear of the resource window when
    /// both fit on screen, or pinned near the top when they do not.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        if ( ResourceWindow.Instance.ShouldBeDrawnNextGUIFrame )
        {
            // For example, a 600-high window and a 50-high resource window need 660 pixels. On a
            // 720-high screen they fit, and if the centered top edge sits at 40 while the resource
            // window ends at 50, the window moves to 65.
            float totalHeight = this.Bounds.height + ResourceWindow.Instance.Bounds.height + 10f;
            if ( totalHeight < Game.Instance.ActualHeight )
            {
                if ( this.Bounds.yMin < ResourceWindow.Instance.Bounds.yMax )
                    this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15 );
            }
            else
            {
                // When both windows cannot fit together, the window is placed 15 pixels from the
                // top and may overlap the resource window.
                this.SetY( 15 );
            }
        }
        // The base class result is returned unchanged after the position has been adjusted.
        return base.SubclassPreRender();
    }
}
