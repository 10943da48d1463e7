/*
 * Builds and runs a tabbed settings window in which the player shown on this process edits
 * galaxy-wide, per-planet, per-control-group and ally settings, designs modular ships and spends
 * unlock points on hero modules. SubclassInit creates every control once and files it under a tab,
 * and switching tabs hides all of them and shows one tab's list. Pre-show copies the stored
 * settings into the controls. Save or Apply turns only the current tab's controls back into a
 * settings object and sends it as a game command. Ship design selection lives in shared fields
 * that the Populate and CheckFor methods reset in parent-to-child order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// This window controls how the player desires for their own stuff to work.
/// </summary>
public class PerPlayerControlsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance. The constructor is private, so every caller reaches the window
    /// through this field.
    /// </summary>
    public static PerPlayerControlsWindow Instance = new PerPlayerControlsWindow();

    /// <summary>
    /// Passes the bottom order tier to the base window. Dragging is turned off and the game HUD is
    /// suppressed while this window is up.
    /// </summary>
    private PerPlayerControlsWindow() : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false; //this sucker is big enough, let's just limit it of one thing
        SuppressesGameHUD = true;
    }
    #region Setup
    /// <summary>
    /// The enum order fixes the order of the tab buttons and each button's index in tabButtons.
    /// Length is a count, not a tab: it bounds the button loop in SubclassInit and equals the array
    /// size of tabButtons.
    /// </summary>
    private enum PerPlayerControlsWindowTab : int { Global, PerPlanet, PerControlGroup, Allies,
        ShipDesign, ChampionUnlocks, Length }
    /// <summary>
    /// Items for the galaxy-wide auto-build sliders and the matter converter sliders: the ten
    /// values 0 to 9. ConstrainAutoBuildingControl also falls back to these when a unit type has no
    /// positive cap.
    /// </summary>
    private int[] validAutoBuildValues = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    /// <summary>
    /// Tab whose controls are visible. SwitchToTabInner is where it changes, and ApplyChanges and
    /// the confirm-abandon check both branch on it, so it decides which settings get sent or
    /// compared.
    /// </summary>
    private PerPlayerControlsWindowTab currentTab = PerPlayerControlsWindowTab.Global; //just some default
    private const PerPlayerControlsWindowTab DEFAULT_TAB = PerPlayerControlsWindowTab.Global;
    /// <summary>
    /// One button per tab, indexed by the enum's int value. Six entries, matching Length.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[6];
    /// <summary>
    /// Filled during SubclassInit by StartAddingControlsToTab and AddControlToCurrentTab.
    /// HideAllTabSpecificElements and ShowElementsForTab walk these lists, so a control missing
    /// from them stays visible on every tab.
    /// </summary>
    private Dictionary<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls
        = new Dictionary<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>>(); 
        //which tabs should show which controls
    private PerPlayerControlsWindowTab tabCurrentlyAddingControlsTo = PerPlayerControlsWindowTab.Global; //default
    /// <summary>
    /// Tab for the next pre-show to open. Global also stands for "no request", and SubclassPreShow
    /// resets it to Global once used.
    /// </summary>
    private PerPlayerControlsWindowTab externallyRequestedTab = PerPlayerControlsWindowTab.Global;

    //global controls
    private ZenmevelToggle isShipMovementGroupedToggle = null;
    private ZenmevelToggle pauseAllConstructorsToggle = null;
    private ZenmevelToggle allowTeamControlOfShipsToggle = null;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerISlider = null;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIISlider = null;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIIISlider = null;
    private ZenmevelHorizontalSlider<int> autoBuildRebuildersSlider = null;
    private ZenmevelToggle autoFRDMilitaryToggle = null;
    private ZenmevelToggle autoFRDEngineersToggle = null;
    private ZenmevelToggle autoFRDRebuildersToggle = null;
    private ZenmevelToggle fRDLimitedTo80000Toggle = null;
    private ZenmevelToggle engineersDoNotAutoAssistAlliesToggle = null;
    private ZenmevelToggle engineersDoNotAutoAssistQueuesToggle = null;
    private ZenmevelToggle makeFormationOffsetsStickyToggle = null;
    private ZenmevelToggle noEvadeBehaviorOnFriendlyPlanetsToggle = null;
    private ZenmevelToggle mRSRepairedShipsStayAtMRSToggle = null;
    private ZenmevelToggle engineersPreferNonMilitaryToggle = null;
    private ZenmevelToggle sniperFocusFireToggle = null;
    private ZenmevelToggle nonSniperFocusFireToggle = null;
    private ZenmevelToggle noRallyingToAlliedRallyPostToggle = null;
    private ZenmevelToggle reclaimedShipsRallyToRallyPostToggle = null;
    private ZenmevelToggle engineersDoNotAutoAssistLowPowerShipsToggle = null;
    private ZenmevelToggle nonMilitaryDoesNotRallyToRallyPostToggle = null;
    private ZenmevelTextbox useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox = null;
    private ZenmevelToggle autoBuildEnergyCollectorToggle = null;
    private ZenmevelHorizontalSlider<int> autoBuildMatterConverterSlider = null;
    private ZenmevelHorizontalSlider<int> energyBufferToMaintainSlider = null;
    private ZenmevelTextbox engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = null;
    private ZenmevelToggle mobileTractorsRallyToggle = null;
    private ZenmevelToggle preventWarheadFRDToggle = null;
    private ZenmevelToggle allowAllyRebuildersToRebuildMyRemainsToggle = null;
    private ZenmevelToggle preventGalaxyAutoBuildOnAllyPlanetsToggle = null;
    private ZenmevelToggle makeMultiPlanetFRDPatrolToggle = null;
    private ZenmevelToggle braveScoutsToggle = null;
    private ZenmevelToggle braveCloakerStarshipsToggle = null;
    private ZenmevelToggle harvesterAutobuildIgnoresCloakedShipsToggle = null;
    private ZenmevelToggle braveEnclaveStarshipsToggle = null;
    private ZenmevelToggle braveMobileSpaceDocksToggle = null;

    //per planet controls
    private ZenmevelSingleSelectDropdown<int> planetNumberSelect = null;
    /// <summary>
    /// The four per-planet auto-build sliders start with no items. ConstrainAutoBuildingControl
    /// fills them from the player's ship caps when a settings tab is shown.
    /// </summary>
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerISlider = null;
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerIISlider = null;
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerIIISlider = null;
    private ZenmevelHorizontalSlider<int> planetAutoBuildRebuildersSlider = null;
    private ZenmevelTextbox planetAlertOnXEnemyUnitsTextbox = null;
    private ZenmevelTextbox planetAlertOnXThreatUnitsTextbox = null;
    private ZenmevelTextbox planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox = null;
    private ZenmevelTextbox planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox = null;
    private ZenmevelToggle planetNonMilitaryDoesNotRallyToRallyPostToggle = null;
    private ZenmevelToggle planetAutoBuildEnergyCollectorToggle = null;
    private ZenmevelToggle planetAvoidThisPlanetDuringAutoPathingToggle = null;
    private ZenmevelHorizontalSlider<int> planetAutoBuildMatterConverterSlider = null;
    private ZenmevelTextbox planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = null;

    //per control group controls
    private ZenmevelSingleSelectDropdown<int> controlGroupNumberSelect = null;
    /// <summary>
    /// Three-way selects whose items are the ternaryOptions list built in SubclassInit: UseDefault,
    /// OverrideOn and OverrideOff, in that order.
    /// </summary>
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDMilitarySelect = null;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDEngineersSelect = null;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDRebuildersSelect = null;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoKiteSelect = null;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupIsShipMovementGroupedSelect = null;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupMakeFormationOffsetsStickySelect = null;
    private ZenmevelTextbox controlGroupSuspendBuildingIfMPlusCLessThan = null;
    private ZenmevelToggle controlGroupBatchAutoExplore = null;

    //ally controls
    private ZenmevelToggle enclavesAllowedToDefendHomeworldToggle = null;
    private ZenmevelToggle enclavesAllowedToDefendOtherPlanetsToggle = null;
    private ZenmevelToggle enclavesAllowedToAssistAttacksToggle = null;
    private ZenmevelToggle enclavesAllowedToAttackIndependentlyToggle = null;

    //ship design controls
    private ZenmevelButtonToggleSet<ForegroundUnitType> designableShipsButtonSet = null;
    private ZenmevelButtonToggleSet<ModularShipTemplate> templateButtonSet = null;
    private ZenmevelLabel shipTextureLabel = null;
    private readonly List<ZenmevelButton> shipModuleSlotButtons = new List<ZenmevelButton>();
    private ZenmevelButtonToggleSet<ForegroundUnitType> availableModulesButtonSet = null;
    private ZenmevelTextbox designNameTextbox = null;
    private ZenmevelTextbox designAbbreviationTextbox = null;
    private ZenmevelButton saveDesignButton = null;
    private ZenmevelButton deleteDesignButton = null;
    private ZenmevelButton applyDesignToShipButton = null;
    private ZenmevelButton switchToHeroShipButton = null;
    private ZenmevelButton upgradeModulesButton = null;

    //champion unlock controls
    private ZenmevelButtonToggleSet<ForegroundUnitType> championUnlocksButtonSet = null;
    private ZenmevelToggle showLightHardpointModulesToggle = null;
    private ZenmevelToggle showHeavyHardpointModulesToggle = null;
    private ZenmevelToggle showHumanUsableModulesToggle = null;
    private ZenmevelToggle showZenithUsableModulesToggle = null;
    private ZenmevelToggle showNeinzulUsableModulesToggle = null;
    private ZenmevelToggle showSpireUsableModulesToggle = null;

    /// <summary>
    /// Raised by NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer. SubclassPreRender rebuilds
    /// the ship design tab from it while that tab shows, and clears it on every frame.
    /// </summary>
    public bool NeedToRefreshShipDesignTabDueToReceivedGameCommand = false;
    /// <summary>
    /// Body picked in the designable ships list, or null for none. Changing it resets the design,
    /// the target and the slot selection below it.
    /// </summary>
    private ForegroundUnitType shipDesignSelectedUnitType = null;
    /// <summary>
    /// Working design being edited. When a stored design is opened this is a copy, so edits reach
    /// the stored list only through ApplyShipDesignChanges.
    /// </summary>
    private ModularShipTemplate shipDesignSelectedDesign = null;
    /// <summary>
    /// Design as held in the player's list, or the fresh template itself for a new design. Saving
    /// replaces it by reference and deleting removes it. It differs from shipDesignSelectedDesign
    /// only after a stored design was opened.
    /// </summary>
    private ModularShipTemplate targetDesignForSavingOrDeleting = null;
    /// <summary>
    /// Index into the body's ShipAttachmentPoints and into the design's ModuleTypes. The value -1
    /// means no slot is selected.
    /// </summary>
    private int shipDesignSelectedSlotIndex = -1;
    /// <summary>
    /// Set by module, name and abbreviation edits. It drives the Save Design button and decides
    /// whether leaving the ship design tab needs a confirm popup.
    /// </summary>
    private bool haveUnsavedDesignChanges = false;
    /// <summary>
    /// First animator image of the selected body's prototype. Its texture and sprite width may not
    /// be ready yet, which the slot placement has to wait for.
    /// </summary>
    private IGameImage shipDesignImage = null;
    /// <summary>
    /// Raised when slot buttons were placed before the image had a width, or when the image label
    /// moved. SubclassPreRender re-places the slots once a texture exists and then lowers it.
    /// </summary>
    private bool needToResetSlotPositionsWhenShipImageIsReady = false;
    /// <summary>
    /// Object numbers rather than references. Every use looks them up again through TryGetFgObject
    /// and skips ships that no longer exist.
    /// </summary>
    private List<int> fgObjectNumbersOfShipsBeingEdited = new List<int>();
    /// <summary>
    /// Tells the next PopulateShipDesignControlsForNewShow to load the first edited ship's body and
    /// current modules into a new design. That call lowers it again.
    /// </summary>
    private bool firstPopulateSinceSetToEditExistingShip = false;

    /// <summary>
    /// A new game drops every ship design selection and list item, so nothing from the previous
    /// game stays referenced.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.ClearAllShipDesignRelatedData();
    }
    /// <summary>
    /// Clears the design selection, image, target and edited ships, then empties the three design
    /// lists. The null checks allow a call before SubclassInit has created the lists. Callers reset
    /// haveUnsavedDesignChanges themselves where they need to.
    /// </summary>
    private void ClearAllShipDesignRelatedData()
    {
        this.shipDesignSelectedUnitType = null;
        this.shipDesignSelectedDesign = null;
        this.targetDesignForSavingOrDeleting = null;
        this.shipDesignImage = null;
        this.fgObjectNumbersOfShipsBeingEdited.Clear();
        if (this.designableShipsButtonSet != null)
        {
            this.designableShipsButtonSet.ClearSelection();
            this.designableShipsButtonSet.ClearItems();
        }
        if (this.templateButtonSet != null)
        {
            this.templateButtonSet.ClearSelection();
            this.templateButtonSet.ClearItems();
        }
        if (this.shipTextureLabel != null)
            this.shipTextureLabel.SetTexture(null);
        if (this.availableModulesButtonSet != null)
        {
            this.availableModulesButtonSet.ClearSelection();
            this.availableModulesButtonSet.ClearItems();
        }
    }

    /// <summary>
    /// Switches only when the tab changes, except during pre-show, which always re-runs the switch
    /// to refill the controls. Entering the ship design tab first fills its lists and abandons the
    /// switch if no body is designable. The switch itself waits on the unsaved-change check for the
    /// tab being left.
    /// </summary>
    private void SwitchToTab(PerPlayerControlsWindowTab NewTab, bool IsForPreShow)
    {
        if( this.currentTab != NewTab || IsForPreShow )
        {
            if (NewTab == PerPlayerControlsWindowTab.ShipDesign)
            {
                // PopulateShipDesignControlsForNewShow resets the selection to null, so the
                // previous body is kept here and written back after the refill.
                ForegroundUnitType oldSelectedUnitType = this.shipDesignSelectedUnitType;
                if (!this.PopulateShipDesignControlsForNewShow())
                {
                    //there are no designable ships, so abandon this switch and tell people
                    Popup.Instance.Show(Language.Current.GetValue("ShipDesign_NoDesignableShips"));
                    // The window is about to open in pre-show, so it is told not to draw rather
                    // than opening with an empty design tab.
                    if (IsForPreShow)
                        this.ShouldBeDrawnNextGUIFrame = false;
                    return;
                }
                if (oldSelectedUnitType != null)
                {
                    //If the player is currently edting a unit type, keep it looking at that unit type
                    this.shipDesignSelectedUnitType = oldSelectedUnitType;
                }
            }
            // With IsForPreShow true the helper skips every prompt and runs the delegate at once.
            // Otherwise the delegate runs only after the player confirms that edits on the current
            // tab may be abandoned.
            CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
            {
                // currentTab still names the tab being left here, since SwitchToTabInner has not
                // run yet. Design data is dropped whenever the window is on the design tab as the
                // switch runs.
                if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
                    this.ClearAllShipDesignRelatedData();
                this.SwitchToTabInner(NewTab);
            }, null, IsForPreShow, false);
        }
    }
    /// <summary>
    /// Restyles the old and new tab buttons, swaps which controls are visible and closes any open
    /// dropdown or text entry. It then refills the new tab from game state, and the refill needed
    /// depends on the tab.
    /// </summary>
    private void SwitchToTabInner(PerPlayerControlsWindowTab NewTab)
    {
        // Runs on currentTab before it is overwritten, so it is the old button that loses its
        // highlight colour and style.
        tabButtons[(int)currentTab].RevertTextColorToDefault();
        tabButtons[(int)currentTab].Style = null;
        currentTab = NewTab;
        tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
        // The new tab's button gets yellow text and a custom style taken by index from the main
        // camera's current skin. HighlightSelectedSlot uses the same style index for the selected
        // slot.
        tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

        HideAllTabSpecificElements();

        // Without this, an expanded dropdown or focused textbox from the tab just hidden could
        // stay active.
        ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();

        ShowElementsForTab(currentTab);

        switch (NewTab)
        {
            case PerPlayerControlsWindowTab.ChampionUnlocks:
            case PerPlayerControlsWindowTab.ShipDesign:
                //we don't ever need to update anything in a situation where we change these values away
                //as they are global and not snapshot at the start of a game like the others
                break;
            default:
                // Recomputes which controls are enabled and rebuilds the per-planet slider ranges.
                // The two cases above skip this.
                this.UpdateControlAvailabilityForCurrentConfiguration();
                break;
        }

        if (NewTab == PerPlayerControlsWindowTab.PerPlanet)
            this.PopulatePerPlanetControlsFromCurrentlySelectedPlanet();

        if (NewTab == PerPlayerControlsWindowTab.PerControlGroup)
            this.PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();

        if (NewTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            //if they clicked on a ship, retarget our list towards that ship.  No need to change the village, just the villager!
            List<ForegroundObject> ObjectsToTarget = Game.Instance.GetListOfSelectedShipsToDesignIfValid();
            if (ObjectsToTarget != null)
            {
                //we have at least one ship selected to target!  Time to configure for that.
                this.SetShipDesignToWorkWithTheseShips(ObjectsToTarget);
                // SetShipDesignToWorkWithTheseShips stores the ships and raises the flag. This
                // second populate consumes the flag and loads the first ship's body and modules
                // into a new design.
                if (this.fgObjectNumbersOfShipsBeingEdited.Count > 0)
                {
                    this.firstPopulateSinceSetToEditExistingShip = true;
                    this.PopulateShipDesignControlsForNewShow();
                }
            }
        }

        if (NewTab == PerPlayerControlsWindowTab.ChampionUnlocks)
            this.PopulateChampionUnlocksControlsForNewShow();
    }
    /// <summary>
    /// when adding controls this is how to set which tab they will be a part of.
    /// Even if that tab is simply always visible, you need to set this, so that
    /// ALL tabs can be treated identically.
    /// </summary>
    private void StartAddingControlsToTab(PerPlayerControlsWindowTab Tab)
    {
        // Creating the list only on first use lets the same tab be targeted more than once without
        // losing earlier controls. Each call also opens a new alternate content block in the
        // unioned area begun in SubclassInit.
        this.tabCurrentlyAddingControlsTo = Tab;
        if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo))
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

        this.StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// Controls added to will be added to the ones for whatever tab was last set
    /// as a target.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        // The dictionary indexer throws KeyNotFoundException if StartAddingControlsToTab has not
        // run yet, even for the default Global target.
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }
    /// <summary>
    /// Hides the controls of every tab, and the ship module slot buttons
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        // Slot buttons are not in tabSpecificControls, because
        // PopulateListOfSlotsForSelectedUnitType creates them later. They are hidden separately
        // here.
        foreach (KeyValuePair<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in kvp.Value)
                control.IsVisible = false;
        }
        int i;

        for (i = 0; i < this.shipModuleSlotButtons.Count; i++)
        {
            ZenmevelButton button = this.shipModuleSlotButtons[i];
            button.IsVisible = false;
        }
    }
    private void ShowElementsForTab(PerPlayerControlsWindowTab Tab)
    {
        // The indexer throws for a tab that never received controls. SubclassInit calls
        // StartAddingControlsToTab for all six real tabs. Slot buttons are not shown here and
        // appear only when the slots are populated.
        List<AbstractZenmevelControl> list = this.tabSpecificControls[Tab];

        foreach (AbstractZenmevelControl control in list)
            control.IsVisible = true;
    }
    /// <summary>
    /// Builds every control once, in layout order: the tab row, then each tab's columns inside one
    /// unioned area, then the bottom button row outside it. Each control is registered under the
    /// tab set by the last StartAddingControlsToTab. Tooltips come from mouseover delegates that
    /// look up localized text while hovered. After layout it calls SetFromControls, sizes the ship
    /// design lists against the Cancel button and moves the tab buttons to the end of the control
    /// list.
    /// </summary>
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_PerPlayerControls");

        //the tabs at the top
        this.BeginRow();
        // Stops before Length, so exactly one button per real tab.
        for (PerPlayerControlsWindowTab tab = PerPlayerControlsWindowTab.Global; tab < PerPlayerControlsWindowTab.Length; tab++)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Loop-local copy so each delegate captures its own tab. A C# for variable is one
            // shared variable, so capturing it directly would leave every button holding Length at
            // click time.
            PerPlayerControlsWindowTab tabForDelegate = tab;
            // The button text key is the prefix plus the enum name; for example, PerPlanet looks
            // up PerPlayerControlsWindowTab_Name_PerPlanet.
            this.tabButtons[(int)tab] = this.AddButton(150, 26, Language.Current.GetValue("PerPlayerControlsWindowTab_Name_" + tab.ToString()),
                delegate { this.SwitchToTab(tabForDelegate, false); });
        }
        this.EndRow();

        this.EndLayoutHorizontalSectionAndStartAnother(); //to align later columns to the _left_, after the immutable tab buttons
        // Everything until EndUnionedArea belongs to the shared tab region. Each tab's controls
        // start their own alternate block within it.
        this.BeginUnionedArea();


        // The order here is the order of the options in every control group three-way dropdown.
        List<TernarySetting> ternaryOptions = new List<TernarySetting>();
        ternaryOptions.Add(TernarySetting.UseDefault);
        ternaryOptions.Add(TernarySetting.OverrideOn);
        ternaryOptions.Add(TernarySetting.OverrideOff);


        // Base width in pixels. Most controls are sized as offsets from it, for example 320 for
        // the wide toggles and 240 for the short ones.
        int width = 300;



        //GLOBALS TAB
        //First column
        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.Global);
        // Holder reused for each new toggle, so one statement both stores the toggle in its field
        // and registers it with the tab.
        ZenmevelToggle toggle;

        // Toggles get no change callback. Their values are read only when the controls are
        // translated for Apply, Save or a confirm-abandon check.
        this.pauseAllConstructorsToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_PauseAllConstructorsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        // The delegate runs while the control is hovered and adds the localized tooltip line to
        // the next tooltip.
        this.pauseAllConstructorsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_PauseAllConstructorsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.allowTeamControlOfShipsToggle = toggle = this.AddToggle(width + 20, 20,
            Language.Current.GetValue("PerPlayerControls_Global_AllowTeamControlOfShips"), null);
        this.AddControlToCurrentTab(toggle);
        this.allowTeamControlOfShipsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AllowTeamControlOfShips_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.isShipMovementGroupedToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_IsShipMovementGrouped"), null);
        this.AddControlToCurrentTab(toggle);
        this.isShipMovementGroupedToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_IsShipMovementGrouped_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.makeFormationOffsetsStickyToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_MakeFormationOffsetsStickyToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.makeFormationOffsetsStickyToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_MakeFormationOffsetsStickyToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        //auto-building



        this.autoFRDMilitaryToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_AutoFRDMilitaryToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.autoFRDMilitaryToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoFRDMilitaryToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.fRDLimitedTo80000Toggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_FRDLimitedTo80000Toggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.fRDLimitedTo80000Toggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_FRDLimitedTo80000Toggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        // Keys for this and several later controls are the field names rather than the
        // PerPlayerControls_Global_ prefix. The toggle is 240 pixels wide against the 320 of its
        // neighbours.
        this.makeMultiPlanetFRDPatrolToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("makeMultiPlanetFRDPatrolToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.makeMultiPlanetFRDPatrolToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "makeMultiPlanetFRDPatrolToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.noEvadeBehaviorOnFriendlyPlanetsToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_NoEvadeBehaviorOnFriendlyPlanetsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.noEvadeBehaviorOnFriendlyPlanetsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_NoEvadeBehaviorOnFriendlyPlanetsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.braveScoutsToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("braveScoutsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.braveScoutsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "braveScoutsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.braveCloakerStarshipsToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("braveCloakerStarshipsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.braveCloakerStarshipsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "braveCloakerStarshipsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.braveEnclaveStarshipsToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("braveEnclaveStarshipsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.braveEnclaveStarshipsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "braveEnclaveStarshipsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.braveMobileSpaceDocksToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("braveMobileSpaceDocksToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.braveMobileSpaceDocksToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "braveMobileSpaceDocksToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.sniperFocusFireToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_SniperFocusFireToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.sniperFocusFireToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_SniperFocusFireToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.nonSniperFocusFireToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_NonSniperFocusFireToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.nonSniperFocusFireToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_NonSniperFocusFireToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.mRSRepairedShipsStayAtMRSToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_MRSRepairedShipsStayAtMRSToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.mRSRepairedShipsStayAtMRSToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_MRSRepairedShipsStayAtMRSToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.noRallyingToAlliedRallyPostToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_NoRallyingToAlliedRallyPostToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.noRallyingToAlliedRallyPostToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_NoRallyingToAlliedRallyPostToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.reclaimedShipsRallyToRallyPostToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_ReclaimedShipsRallyToRallyPostToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.reclaimedShipsRallyToRallyPostToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_ReclaimedShipsRallyToRallyPostToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.nonMilitaryDoesNotRallyToRallyPostToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("nonMilitaryDoesNotRallyToRallyPostToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.nonMilitaryDoesNotRallyToRallyPostToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "nonMilitaryDoesNotRallyToRallyPostToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.mobileTractorsRallyToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("mobileTractorsRallyToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.mobileTractorsRallyToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "mobileTractorsRallyToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.preventWarheadFRDToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("preventWarheadFRDToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.preventWarheadFRDToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "preventWarheadFRDToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        //auto-building


        //Second column
        this.EndLayoutColumnAndStartAnother();

        // Labels are registered with the tab too, so they hide and show together with the tab's
        // other controls.
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerI")));
        ZenmevelHorizontalSlider<int> slider;
        // Slider 210 pixels wide, with 40 as its third size argument, over the fixed items 0 to 9.
        this.autoBuildEngineerISlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.autoBuildEngineerISlider.SetMouseoverDelegate(
            delegate
            {
                // The tooltip is the localized text followed by the per-planet ship counts. -1 is
                // passed because the galaxy-wide tab has no selected planet to mark.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoBuildEngineerI_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDrone, -1),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerII")));
        this.autoBuildEngineerIISlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.autoBuildEngineerIISlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoBuildEngineerII_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneII, -1),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerIII")));
        this.autoBuildEngineerIIISlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.autoBuildEngineerIIISlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoBuildEngineerIII_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneIII, -1),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_AutoBuildRebuilders")));
        this.autoBuildRebuildersSlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.autoBuildRebuildersSlider.SetMouseoverDelegate(
            delegate
            {
                // The rebuilder slider counts ForegroundObjectType.MineLayer ships, the same type
                // UpdateControlAvailabilityForCurrentConfiguration constrains for the rebuilder
                // sliders.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoBuildRebuilders_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.MineLayer, -1),
                    TooltipLinePriorityType.Normal);
            });


        // Empty label used as vertical spacing between the slider block and the toggles below.
        this.AddControlToCurrentTab(this.AddLabel(20, 20, ""));



        this.autoFRDEngineersToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_AutoFRDEngineersToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.autoFRDEngineersToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_AutoFRDEngineersToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.autoFRDRebuildersToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("autoFRDRebuildersToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.autoFRDRebuildersToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "autoFRDRebuildersToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.engineersDoNotAutoAssistAlliesToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistAlliesToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.engineersDoNotAutoAssistAlliesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_EngineersDoNotAutoAssistAlliesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.engineersDoNotAutoAssistQueuesToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistQueuesToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.engineersDoNotAutoAssistQueuesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_EngineersDoNotAutoAssistQueuesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.engineersPreferNonMilitaryToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_EngineersPreferNonMilitaryToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.engineersPreferNonMilitaryToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_EngineersPreferNonMilitaryToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.engineersDoNotAutoAssistLowPowerShipsToggle = toggle = this.AddToggle(width + 20, 20,
          Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistLowPowerShipsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.engineersDoNotAutoAssistLowPowerShipsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_EngineersDoNotAutoAssistLowPowerShipsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox")));
        ZenmevelTextbox textbox;
        // Starts as "0" and holds integer text bounded 0 to 50000 by the delegates below.
        // TranslateGlobalControlsIntoSettingsObject parses it with Convert.ToInt32.
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = textbox = this.AddTextbox((width / 2) - 50, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 50000; };
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        //Third column
        this.EndLayoutColumnAndStartAnother();

        this.autoBuildEnergyCollectorToggle = toggle = this.AddToggle(width - 50, 20,
          Language.Current.GetValue("autoBuildEnergyCollectorToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.autoBuildEnergyCollectorToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "autoBuildEnergyCollectorToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(6, 6, "")); //this widens the column
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("autoBuildMatterConverterSlider")));
        this.autoBuildMatterConverterSlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.autoBuildMatterConverterSlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "autoBuildMatterConverterSlider_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        // 101 steps of 5000: index 0 holds 0, index 1 holds 5000 and index 100 holds 500000.
        int[] energyBufferValues = new int[101];
        for (int i = 0; i < energyBufferValues.Length; i++)
            energyBufferValues[i] = i * 5000;
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("energyBufferToMaintainSlider")));
        // Uses 70 as the third size argument instead of the 40 of the auto-build sliders.
        this.energyBufferToMaintainSlider = slider = this.AddHorizontalSlider(width - 90, 20, 70,
            energyBufferValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.energyBufferToMaintainSlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "energyBufferToMaintainSlider_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.AddControlToCurrentTab(this.AddLabel(20, 20, ""));


        this.preventGalaxyAutoBuildOnAllyPlanetsToggle = toggle = this.AddToggle(width - 60, 20,
         Language.Current.GetValue("preventGalaxyAutoBuildOnAllyPlanetsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.preventGalaxyAutoBuildOnAllyPlanetsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "preventGalaxyAutoBuildOnAllyPlanetsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.allowAllyRebuildersToRebuildMyRemainsToggle = toggle = this.AddToggle(width - 50, 20,
         Language.Current.GetValue("allowAllyRebuildersToRebuildMyRemainsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.allowAllyRebuildersToRebuildMyRemainsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "allowAllyRebuildersToRebuildMyRemainsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        this.harvesterAutobuildIgnoresCloakedShipsToggle = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("harvesterAutobuildIgnoresCloakedShipsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.harvesterAutobuildIgnoresCloakedShipsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "harvesterAutobuildIgnoresCloakedShipsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(20, 20, ""));

        this.AddControlToCurrentTab(this.AddLabel(width - 60, 20,
            Language.Current.GetValue("useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox")));
        // Integer text from 0 to 50000, parsed into
        // UseAutoRetreatBehaviorForShipsWithAtLeastThisRange when the global tab is translated.
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 50000; };
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        // A tall empty label that pads the bottom of the third global column.
        this.AddControlToCurrentTab(this.AddLabel(20, 84, ""));








        //PER PLANET
        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.PerPlanet);

        //First column
        ZenmevelSingleSelectDropdown<int> dropdown;
        // Items are planet numbers, set in SubclassPreShow. The selected value is a planet number,
        // not a list index.
        this.planetNumberSelect = dropdown = this.AddSingleSelect(300, 26, null,
        delegate(int Item, int OldItem)
        {
            // The old planet is put back at once. The new one is applied only inside the confirm
            // delegate, so cancelling the abandon prompt leaves both the dropdown and the controls
            // on the old planet.
            this.planetNumberSelect.SetSelectedItem(OldItem);

            this.CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
            {
                this.planetNumberSelect.SetSelectedItem(Item);

                this.PopulatePerPlanetControlsFromCurrentlySelectedPlanet();
            }, null, false, false);
        },
        delegate(int Item, bool IsForExpandedList)
        {
            // Display text comes from scanning for the matching PlanetNumber. A number with no
            // planet shows as an empty string.
            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                Planet p = Game.Instance.planets[i];
                if (p.PlanetNumber == Item)
                    return p.Name;
            }
            return "";
        });
        this.AddControlToCurrentTab(dropdown);

        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerI")));
        // Created with no items. ConstrainAutoBuildingControl later supplies a range derived from
        // the player's ship cap.
        this.planetAutoBuildEngineerISlider = slider = this.AddHorizontalSlider<int>(width - 90, 20, 40,
            null, null, null);
        this.AddControlToCurrentTab(slider);
        this.planetAutoBuildEngineerISlider.SetMouseoverDelegate(
            delegate
            {
                // Passing the selected planet number marks that planet's line in the count list
                // with the ThisPlanet text.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_PlanetAutoBuildEngineerI_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDrone,
                    this.planetNumberSelect.GetSelectedItem()),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerII")));
        this.planetAutoBuildEngineerIISlider = slider = this.AddHorizontalSlider<int>(width - 90, 20, 40,
            null, null, null);
        this.AddControlToCurrentTab(slider);
        this.planetAutoBuildEngineerIISlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_PlanetAutoBuildEngineerII_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneII,
                    this.planetNumberSelect.GetSelectedItem()),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerIII")));
        this.planetAutoBuildEngineerIIISlider = slider = this.AddHorizontalSlider<int>(width - 90, 20, 40,
            null, null, null);
        this.AddControlToCurrentTab(slider);
        this.planetAutoBuildEngineerIIISlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_PlanetAutoBuildEngineerIII_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneIII,
                    this.planetNumberSelect.GetSelectedItem()),
                    TooltipLinePriorityType.Normal);
            });
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildRebuilders")));
        this.planetAutoBuildRebuildersSlider = slider = this.AddHorizontalSlider<int>(width - 90, 20, 40,
            null, null, null);
        this.AddControlToCurrentTab(slider);
        this.planetAutoBuildRebuildersSlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "PerPlayerControls_Global_PlanetAutoBuildRebuilders_Tooltip")
                    + this.GetTooltipStringForAutoBuildingControl(ForegroundObjectType.MineLayer,
                    this.planetNumberSelect.GetSelectedItem()),
                    TooltipLinePriorityType.Normal);
            });

        //Second column
        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(20, 26, "")); //a vertical filler so that textboxes line up

        // The label joins the localized alert prefix with the alert type's name from
        // PlanetAlertTypeData.
        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("Alerts_AlertControlPrefix") + " " +
                PlanetAlertTypeData.Dictionary[PlanetAlertType.X_ENEMY_UNITS_PRESENT].Name));
        // A value of 0 means no alert. TranslatePerPlanetControlsIntoSettingsObject adds an
        // X_ENEMY_UNITS_PRESENT alert only for values above 0, up to the 999999 allowed here.
        this.planetAlertOnXEnemyUnitsTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.planetAlertOnXEnemyUnitsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetAlertOnXEnemyUnitsTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.planetAlertOnXEnemyUnitsTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 999999; };
        this.planetAlertOnXEnemyUnitsTextbox.SetMouseoverDelegate(
            delegate
            {
                // This tooltip is the alert type's own description rather than a language key.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(PlanetAlertTypeData
                    .Dictionary[PlanetAlertType.X_ENEMY_UNITS_PRESENT].Description,
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("Alerts_AlertControlPrefix") + " " +
                PlanetAlertTypeData.Dictionary[PlanetAlertType.X_THREAT_UNITS_PRESENT].Name));
        // Same pattern as the enemy-unit alert box, for X_THREAT_UNITS_PRESENT.
        this.planetAlertOnXThreatUnitsTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.planetAlertOnXThreatUnitsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetAlertOnXThreatUnitsTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.planetAlertOnXThreatUnitsTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 999999; };
        this.planetAlertOnXThreatUnitsTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(PlanetAlertTypeData
                    .Dictionary[PlanetAlertType.X_THREAT_UNITS_PRESENT].Description,
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox")));
        // Integer text from 0 to 999999, stored into the planet settings'
        // SuppressRedirectIfLessThanThisManyAlliedMobileMilitary.
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 999999; };
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox")));
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 999999; };
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox")));
        // Per-planet counterpart of the global textbox, with the same bounds of 0 to 50000.
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 50000; };
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(20, 20, "")); //a vertical filler so that textboxes line up

        this.planetNonMilitaryDoesNotRallyToRallyPostToggle = toggle = this.AddToggle(width + 60, 20,
          Language.Current.GetValue("planetNonMilitaryDoesNotRallyToRallyPostToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.planetNonMilitaryDoesNotRallyToRallyPostToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetNonMilitaryDoesNotRallyToRallyPostToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.planetAvoidThisPlanetDuringAutoPathingToggle = toggle = this.AddToggle(width - 50, 20,
          Language.Current.GetValue("planetAvoidThisPlanetDuringAutoPathingToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.planetAvoidThisPlanetDuringAutoPathingToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetAvoidThisPlanetDuringAutoPathingToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        //Third column
        this.EndLayoutColumnAndStartAnother();

        this.planetAutoBuildEnergyCollectorToggle = toggle = this.AddToggle(width - 50, 20,
          Language.Current.GetValue("planetAutoBuildEnergyCollectorToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.planetAutoBuildEnergyCollectorToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetAutoBuildEnergyCollectorToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(6, 6, "")); //this widens the column
        this.AddControlToCurrentTab(this.AddLabel(width - 50, 20,
            Language.Current.GetValue("planetAutoBuildMatterConverterSlider")));
        // The per-planet matter converter slider keeps the fixed 0 to 9 items.
        // ConstrainAutoBuildingControl does not touch it.
        this.planetAutoBuildMatterConverterSlider = slider = this.AddHorizontalSlider(width - 90, 20, 40,
            this.validAutoBuildValues, null, null);
        this.AddControlToCurrentTab(slider);
        this.planetAutoBuildMatterConverterSlider.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "planetAutoBuildMatterConverterSlider_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(20, 210, "")); //extra filler





        //PER CONTROL GROUP
        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.PerControlGroup);

        //First column
        List<int> controlGroupNumbers = new List<int>();
        // Control groups 0 to 9. The number doubles as the index into the player's
        // PerControlGroupSettings.
        for (int i = 0; i < 10; i++)
            controlGroupNumbers.Add(i);

        this.controlGroupNumberSelect = dropdown = this.AddSingleSelect(300, 26, controlGroupNumbers,
        delegate(int Item, int OldItem)
        {
            // Same revert-then-confirm pattern as the planet dropdown: the new group is applied
            // only after unsaved edits of the current group are confirmed as abandoned.
            this.controlGroupNumberSelect.SetSelectedItem(OldItem);

            this.CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
            {
                this.controlGroupNumberSelect.SetSelectedItem(Item);

                this.PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();
            }, null, false, false);
        },
        delegate(int Item, bool IsForExpandedList)
        {
            // Shows the ControlGroup language text with the number appended, so group 3 reads as
            // that text followed by 3.
            return Language.ControlGroup + Item;
        });
        this.AddControlToCurrentTab(dropdown);

        //set off a bit
        this.controlGroupNumberSelect.SetSelectedItem(0);

        this.AddControlToCurrentTab(this.AddLabel(20, 20, ""));

        // Shared label width, so each three-way dropdown row starts at the same x.
        int specialLeftLabelWidth = 300;

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupAutoFRDMilitarySelect")));
        ZenmevelSingleSelectDropdown<TernarySetting> tDropdown;
        // No change callback, because values are read when the tab is translated.
        // GetDisplayValueForTernarySetting supplies each option's localized text.
        this.controlGroupAutoFRDMilitarySelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupAutoFRDMilitarySelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupAutoFRDMilitarySelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupAutoFRDMilitarySelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupAutoFRDEngineersSelect")));
        this.controlGroupAutoFRDEngineersSelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupAutoFRDEngineersSelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupAutoFRDEngineersSelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupAutoFRDEngineersSelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupAutoFRDRebuildersSelect")));
        this.controlGroupAutoFRDRebuildersSelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupAutoFRDRebuildersSelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupAutoFRDRebuildersSelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupAutoFRDRebuildersSelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupAutoKiteSelect")));
        this.controlGroupAutoKiteSelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupAutoKiteSelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupAutoKiteSelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupAutoKiteSelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupIsShipMovementGroupedSelect")));
        this.controlGroupIsShipMovementGroupedSelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupIsShipMovementGroupedSelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupIsShipMovementGroupedSelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupIsShipMovementGroupedSelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(specialLeftLabelWidth, 20,
            Language.Current.GetValue("controlGroupMakeFormationOffsetsStickySelect")));
        this.controlGroupMakeFormationOffsetsStickySelect = tDropdown = this.AddSingleSelect(100, 26, ternaryOptions,
            null, this.GetDisplayValueForTernarySetting);
        this.AddControlToCurrentTab(tDropdown);
        this.controlGroupMakeFormationOffsetsStickySelect.childBounds.y -= 4; //for a weird out-of-xml mouseover
        this.controlGroupMakeFormationOffsetsStickySelect.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupMakeFormationOffsetsStickySelect_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.EndRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 20, "")); //spacer

        this.AddControlToCurrentTab(this.AddLabel(width, 20,
            Language.Current.GetValue("controlGroupSuspendBuildingIfMPlusCLessThan")));
        // Integer text from 0 to 500000000, the widest range of any textbox here. It is parsed
        // into SuspendBuildingIfMPlusCLessThan.
        this.controlGroupSuspendBuildingIfMPlusCLessThan = textbox = this.AddTextbox(100, 26, "0");
        this.AddControlToCurrentTab(textbox);
        this.controlGroupSuspendBuildingIfMPlusCLessThan.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.controlGroupSuspendBuildingIfMPlusCLessThan.MinimumValueDelegate = delegate(ZenmevelTextbox T) { return 0; };
        this.controlGroupSuspendBuildingIfMPlusCLessThan.MaximumValueDelegate = delegate(ZenmevelTextbox T) { return 500000000; };
        this.controlGroupSuspendBuildingIfMPlusCLessThan.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupSuspendBuildingIfMPlusCLessThan_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.controlGroupBatchAutoExplore = toggle = this.AddToggle(width - 60, 20,
          Language.Current.GetValue("controlGroupBatchAutoExplore"), null);
        this.AddControlToCurrentTab(toggle);
        this.controlGroupBatchAutoExplore.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "controlGroupBatchAutoExplore_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.AddControlToCurrentTab(this.AddLabel(20, 120, "")); //spacer



        //ALLIES
        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.Allies);

        // Ally toggles mirror the live flags of MinorFactionLogic_RoamingEnclaves, not the
        // player's settings. Apply sends them with a ChangeAllySettings command.
        this.enclavesAllowedToDefendHomeworldToggle = toggle = this.AddToggle(width + 140, 20,
            Language.Current.GetValue("enclavesAllowedToDefendHomeworldToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.enclavesAllowedToDefendHomeworldToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "enclavesAllowedToDefendHomeworldToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.enclavesAllowedToDefendOtherPlanetsToggle = toggle = this.AddToggle(width + 140, 20,
            Language.Current.GetValue("enclavesAllowedToDefendOtherPlanetsToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.enclavesAllowedToDefendOtherPlanetsToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "enclavesAllowedToDefendOtherPlanetsToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.enclavesAllowedToAssistAttacksToggle = toggle = this.AddToggle(width + 140, 20,
            Language.Current.GetValue("enclavesAllowedToAssistAttacksToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.enclavesAllowedToAssistAttacksToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "enclavesAllowedToAssistAttacksToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });

        this.enclavesAllowedToAttackIndependentlyToggle = toggle = this.AddToggle(width + 140, 20,
            Language.Current.GetValue("enclavesAllowedToAttackIndependentlyToggle"), null);
        this.AddControlToCurrentTab(toggle);
        this.enclavesAllowedToAttackIndependentlyToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "enclavesAllowedToAttackIndependentlyToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });


        //SHIP DESIGN
        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.ShipDesign);

        ZenmevelButtonToggleSet<ForegroundUnitType> tButtonToggleSet;
        // Lists one designable body per button and allows a single selection. A click first asks
        // about unsaved design edits.
        this.designableShipsButtonSet = tButtonToggleSet = this.AddButtonToggleSet<ForegroundUnitType>(200, 200
            , ZenmevelSize.Create(200, 52), null,
            delegate(ForegroundUnitType Item, bool IsDoubleClick)
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
                {
                    // On confirm the clicked body becomes the selection. This resets the design,
                    // slot and module lists and starts a new empty design.
                    this.CheckForControlUpdatesFromParentUnitTypeSelectionChange(Item);
                }, delegate
                {
                    // On cancel the selection is put back on the body held in
                    // shipDesignSelectedUnitType, so the list matches the fields.
                    this.designableShipsButtonSet.AddSelectedItem(this.shipDesignSelectedUnitType);
                }, false, true);
            },
            delegate(ForegroundUnitType Item)
            {
                return ZenmevelGUIContent.GetNextFree(Item.Immutable.TypeName);
            });
        this.AddControlToCurrentTab(tButtonToggleSet);
        this.designableShipsButtonSet.AllowMultiSelect = false;
        this.designableShipsButtonSet.SetItemMouseoverDelegate(
            delegate(ForegroundUnitType Item)
            {
                // Hovering a body opens its detail window.
                BuyTypeDetailWindow.Instance.Show(Item, true);
            });

        this.EndLayoutColumnAndStartAnother();

        // Lists the stored designs for the selected body, plus a null entry that the display
        // delegate shows as New.
        this.AddControlToCurrentTab(this.templateButtonSet = this.AddButtonToggleSet<ModularShipTemplate>(160, 200
            , ZenmevelSize.Create(160, 26), null, 
            delegate(ModularShipTemplate Item, bool IsDoubleClick)
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
                {
                    // Opening a design replaces the working design. The null entry starts a fresh
                    // one.
                    this.CloseCurrentDesignAndOpenThisDesign(Item);
                }, delegate
                {
                    // On cancel the list reselects what is being edited. That is the New entry
                    // when the target is the working design itself (a fresh template), and
                    // otherwise the stored design that was opened.
                    if (this.targetDesignForSavingOrDeleting == null || this.targetDesignForSavingOrDeleting == this.shipDesignSelectedDesign)
                        this.templateButtonSet.AddSelectedItem(null);
                    else
                        this.templateButtonSet.AddSelectedItem(this.targetDesignForSavingOrDeleting);
                }, false, true);
            },
            delegate(ModularShipTemplate Item)
            {
                ZenmevelGUIContent gui = ZenmevelGUIContent.GetNextFree();
                if (Item == null)
                {
                    gui.Text = Language.Current.GetValue("ShipDesign_New");
                }
                else
                {
                    gui.Text = Item.DisplayName;
                }
                return gui;
            }));
        this.templateButtonSet.AllowMultiSelect = false;

        this.AddControlToCurrentTab(this.AddLabel(20, 80, "")); //spacer


        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(60, 20, Language.Current.GetValue("ShipDesign_Name")));
        this.designNameTextbox = textbox = this.AddTextbox(180, 26, "");
        this.AddControlToCurrentTab(textbox);
        // Text validated by the textbox and limited to 13 characters. Any change marks the design
        // unsaved.
        this.designNameTextbox.ValidationType = ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT;
        this.designNameTextbox.MaxTextLength = 13;
        this.designNameTextbox.OnChangeDelegate = delegate(string OldValue, string NewValue)
        {
            this.haveUnsavedDesignChanges = true;
        };
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(60, 20, Language.Current.GetValue("ShipDesign_Abbreviation")));
        this.designAbbreviationTextbox = textbox = this.AddTextbox(80, 26, "");
        this.AddControlToCurrentTab(textbox);
        this.designAbbreviationTextbox.ValidationType = ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT;
        // Abbreviation limited to 6 characters. Edits mark the design unsaved in the same way.
        this.designAbbreviationTextbox.MaxTextLength = 6;
        this.designAbbreviationTextbox.OnChangeDelegate = delegate(string OldValue, string NewValue)
        {
            this.haveUnsavedDesignChanges = true;
        };
        this.EndRow();
        this.BeginRow();

        ZenmevelButton button;
        this.saveDesignButton = button = this.AddButton(120, 26, Language.Current.GetValue("ShipDesign_SaveDesign"),
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Saves without closing the window. A blank name or abbreviation shows a popup and
            // leaves the changes unsaved.
            this.ApplyShipDesignChanges();
        });
        this.AddControlToCurrentTab(button);

        this.applyDesignToShipButton = button = this.AddButton(120, 26, Language.Current.GetValue("ShipDesign_ApplyDesignToShip"),
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Checks first with error popups shown. Commands are sent only after the player
            // confirms.
            if (this.CheckIfCanApplyDesignToShipBeingEdited(true))
            {
                ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmApplyDesignToShip"), delegate
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    this.ApplyDesignToShipBeingEdited();
                    // After the commands are requested the window closes and all design state is
                    // dropped.
                    this.ShouldBeDrawnNextGUIFrame = false;
                    this.haveUnsavedDesignChanges = false;
                    this.ClearAllShipDesignRelatedData();
                }, delegate
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                });
            }
        });
        this.AddControlToCurrentTab(button);
        this.EndRow();
        this.BeginRow();

        this.deleteDesignButton = button = this.AddButton(120, 26, Language.Current.GetValue("ShipDesign_DeleteDesign"),
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmDeletion"), delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // With no target there is nothing to remove, so no command is sent.
                if (this.targetDesignForSavingOrDeleting == null)
                    return;
                // Removal happens on a copy of the galaxy settings that is then sent as a command;
                // the player's own list is not edited here.
                PlayerGalaxySettings newSettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
                    .WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();
                List<PlayerShipDesign> origDesignList = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
                    .WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.ShipDesigns;
                List<PlayerShipDesign> designList = newSettings.ShipDesigns;
                // The original list is searched by reference and the same index is removed from
                // the copy, which relies on the copy keeping the original order. With no match
                // nothing is removed, but the command is still sent.
                for (int i = 0; i < origDesignList.Count; i++)
                {
                    if (origDesignList[i].Design == this.targetDesignForSavingOrDeleting)
                    {
                        designList.RemoveAt(i);
                        break;
                    }
                }

                GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
                command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                    newSettings.SerializeToString());
                Game.Instance.RequestGameCommand(command);
                this.haveUnsavedDesignChanges = false;
            }, delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
            });
        });
        this.AddControlToCurrentTab(button);

        this.switchToHeroShipButton = button = this.AddButton(120, 26, Language.Current.GetValue("ShipDesign_HeroSwitchToShip"),
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // The check runs with popups before the confirm. The switch command is sent only on
            // confirm, after which the window closes.
            if (this.CheckIfHeroCanSwitchToDesign(true))
            {
                ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmHeroSwitchToShip"), delegate
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    this.DoHeroSwitchToDesign();
                    this.ShouldBeDrawnNextGUIFrame = false;
                    this.haveUnsavedDesignChanges = false;
                    this.ClearAllShipDesignRelatedData();
                }, delegate
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                });
            }
        });
        this.AddControlToCurrentTab(button);

        this.EndRow();
        this.BeginRow();
        this.upgradeModulesButton = button = this.AddButton(260, 26, Language.Current.GetValue("ShipDesign_UpgradeModules"),
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Upgrading edits the working design in place. No command is sent; saving is a
            // separate step.
            if (this.CheckIfHeroHasAutoUpgradeAvailable(true))
                this.DoAutoUpgrade();
        });
        this.AddControlToCurrentTab(button);
        this.EndRow();

        this.EndLayoutColumnAndStartAnother();
        // 256 by 256 label that shows the body texture. SubclassPreRender sets its texture and
        // position on each frame.
        this.AddControlToCurrentTab(this.shipTextureLabel = this.AddLabel(256, 256, ""));

        this.EndLayoutColumnAndStartAnother();
        // Lists the modules allowed in the selected slot, plus a null entry shown as Empty.
        // Clicking one writes it into the slot.
        this.availableModulesButtonSet = tButtonToggleSet = this.AddButtonToggleSet<ForegroundUnitType>(100, 200
            , ZenmevelSize.Create(100, 52), null,
            delegate(ForegroundUnitType Item, bool IsDoubleClick)
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.CheckForControlUpdatesFromModuleSelectionChange(Item);
            },
            delegate(ForegroundUnitType Item)
            {
                if (Item == null)
                {
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("ShipDesign_Empty"));
                }
                else
                {
                    ZenmevelGUIContent gui = ZenmevelGUIContent.GetNextFree();
                    Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    // The flag is set when GetDoesPlayerHavePrerequisite returns false, so the
                    // locked captions below apply to modules whose prerequisite is still missing.
                    bool playerHasPrerequisite = false;
                    if (!Item.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                        playerHasPrerequisite = true;
                    if (playerHasPrerequisite)
                    {
                        Tech techPrerequisite = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                        // Compares the prerequisite tech's cost with the player's module unlock
                        // points. A cost of 3 with 2 points gives the cannot-unlock caption; 3 or
                        // more points gives the can-unlock one.
                        if (techPrerequisite.PurchaseCost > localPlayer.GetAvailableModuleUnlockPoints())
                            gui.Text = Language.Current.GetValue("LockedModule_CannotUnlock");
                        else
                            gui.Text = Language.Current.GetValue("LockedModule_CanUnlock");
                    }

                    // The icon is the first animator image, used only once it reports no further
                    // loading. A still-loading image leaves this content without a picture.
                    ForegroundObject prototype = DatabaseContent.FgPrototypes[(int)Item.Immutable.Type];
                    if (prototype != null)
                    {
                        if (prototype.UnitData.Immutable.Animator.Images != null && prototype.UnitData.Immutable.Animator.Images.Length > 0)
                        {
                            if (prototype.UnitData.Immutable.Animator.Images[0] != null)
                            {
                                if (!prototype.UnitData.Immutable.Animator.Images[0].CheckIfNeedsToLoad())
                                {
                                    gui.BottomImage = prototype.UnitData.Immutable.Animator.Images[0].GetTexture();
                                }
                            }
                        }
                    }
                    return gui;
                }
            });
        this.AddControlToCurrentTab(tButtonToggleSet);
        this.availableModulesButtonSet.AllowMultiSelect = false;
        this.availableModulesButtonSet.SetItemMouseoverDelegate(
            delegate(ForegroundUnitType Item)
            {
                BuyTypeDetailWindow.Instance.Show(Item, true);
            });



        this.StartAddingControlsToTab(PerPlayerControlsWindowTab.ChampionUnlocks);

        int championUnlockButtonSetButtonWidth = 120;
        int championUnlockButtonSetButtonHeight = 68;
        // The set is eight buttons wide (8 × 120 = 960 pixels) and 300 high. Each button is 120 by
        // 68.
        this.championUnlocksButtonSet = tButtonToggleSet = this.AddButtonToggleSet<ForegroundUnitType>(championUnlockButtonSetButtonWidth * 8,
            300, ZenmevelSize.Create(championUnlockButtonSetButtonWidth, championUnlockButtonSetButtonHeight), null,
            delegate(ForegroundUnitType Item, bool IsDoubleClick)
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);

                //if this guy doesn't have the prereq, we need to ask for it instead!
                Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                // True here when the player lacks the module's prerequisite. A null item never
                // sets it.
                bool playerHasPrerequisite = false;
                if( Item != null )
                    if (!Item.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                        playerHasPrerequisite = true;
                if (playerHasPrerequisite)
                {
                    ZenmevelButtonClickDelegate confirmClick = null;

                    Tech prereqTech = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                    // Without enough points only an information popup appears. Otherwise a confirm
                    // popup sends ResearchTech for the prerequisite tech on the local player's
                    // behalf.
                    if (prereqTech.PurchaseCost > localPlayer.GetAvailableModuleUnlockPoints())
                    {
                        Popup.Instance.Show(string.Format(Language.Current.GetValue("NotEnoughUnlockPointsToUnlock"),
                            Item.Immutable.TypeName, prereqTech.PurchaseCost, localPlayer.GetAvailableModuleUnlockPoints()));
                    }
                    else
                    {
                        confirmClick = delegate
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.ResearchTech, false);
                            command.Fill((int)prereqTech.Type, localPlayer.Number);
                            Game.Instance.RequestGameCommand(command);
                        };
                        ConfirmPopup.Instance.Show(string.Format(Language.Current.GetValue("ConfirmSpendUnlockPointsOn"),
                            Item.Immutable.TypeName, prereqTech.PurchaseCost, localPlayer.GetAvailableModuleUnlockPoints()), confirmClick, null);
                    }
                }
                else
                {
                    // An unlocked module is treated as a pick for the selected design slot. That
                    // does nothing unless a body, design and slot are selected on the design tab.
                    this.CheckForControlUpdatesFromModuleSelectionChange(Item);
                }
            },
            delegate(ForegroundUnitType Item)
            {
                if (Item == null)
                {
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("ShipDesign_Empty"));
                }
                else
                {
                    ZenmevelGUIContent gui = ZenmevelGUIContent.GetNextFree();
                    Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    bool playerHasPrerequisite = false;
                    if (!Item.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                        playerHasPrerequisite = true;
                    if (playerHasPrerequisite)
                    {
                        Tech techPrerequisite = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                        // Locked entries show the unlock cost, red when unaffordable and yellow
                        // when affordable. Unlocked ones show MaxAlreadyUnlocked in green.
                        gui.Text = string.Format(Language.Current.GetValue("UnlockFor"),
                            techPrerequisite.PurchaseCost);
                        if (techPrerequisite.PurchaseCost > localPlayer.GetAvailableModuleUnlockPoints())
                            gui.TextMainColor = ColorMath.LightRed;
                        else
                            gui.TextMainColor = ColorMath.LightYellow;
                    }
                    else
                    {
                        gui.Text = Language.Current.GetValue("MaxAlreadyUnlocked");
                        gui.TextMainColor = ColorMath.LightGreen;
                    }

                    // Places the main text at the bottom right. A 50 × 14 text gives X = 120 − 50
                    // − 4 = 66 and Y = 68 − 14 − 1 = 53.
                    ZenmevelSize textSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(gui.Text, gui.TextFont);
                    gui.TextOffset.X = championUnlockButtonSetButtonWidth - textSize.Width - 4;
                    gui.TextOffset.Y = (championUnlockButtonSetButtonHeight - textSize.Height) - 1;

                    ForegroundObject prototype = DatabaseContent.FgPrototypes[(int)Item.Immutable.Type];
                    if (prototype != null)
                    {
                        string secondaryText = null;
                        switch (prototype.UnitData.Immutable.ShipLevel)
                        {
                            case 1: secondaryText = Language.Current.GetValue("LockedModuleCurrentNone");
                                break;
                            case 2: secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "I");
                                break;
                            case 3: secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "II");
                                break;
                            case 4: secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "III");
                                break;
                            case 5:
                                if (playerHasPrerequisite)
                                    secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "IV");
                                else
                                    secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "V");
                                break;
                        }
                        if (secondaryText != null)
                        {
                            gui.SecondaryText = secondaryText;
                            ZenmevelSize secondTextSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(gui.SecondaryText, gui.SecondaryTextFont);
                            // The secondary text is right-aligned 4 pixels from the button edge
                            // and 2 pixels from the top.
                            gui.SecondaryTextOffset.X = championUnlockButtonSetButtonWidth - secondTextSize.Width - 4;
                            gui.SecondaryTextOffset.Y = 2;
                        }

                        if (prototype.UnitData.Immutable.Animator.Images != null && prototype.UnitData.Immutable.Animator.Images.Length > 0)
                        {
                            if (prototype.UnitData.Immutable.Animator.Images[0] != null)
                            {
                                if (!prototype.UnitData.Immutable.Animator.Images[0].CheckIfNeedsToLoad())
                                {
                                    gui.BottomImage = prototype.UnitData.Immutable.Animator.Images[0].GetTexture();
                                    gui.BottomImageOffset.X = -28;
                                }
                            }
                        }
                    }
                    return gui;
                }
            });

        this.AddControlToCurrentTab(tButtonToggleSet);
        this.championUnlocksButtonSet.AllowMultiSelect = false;
        this.championUnlocksButtonSet.SetItemMouseoverDelegate(
            delegate(ForegroundUnitType Item)
            {
                BuyTypeDetailWindow.Instance.Show(Item, true);
            });

        this.BeginRow();
        this.BeginVerticalGroupWithinRow();
        this.showLightHardpointModulesToggle = toggle = this.AddToggle(150, 20,
            Language.Current.GetValue("showLightHardpointModulesToggle"), 
            delegate(bool val)
            {
                // Each flip of a filter toggle rebuilds the whole unlock list.
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showLightHardpointModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showLightHardpointModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        // All six filters start on, so the first fill shows every hero module that passes the
        // other checks.
        this.showLightHardpointModulesToggle.SetIsOn(true);

        this.showHeavyHardpointModulesToggle = toggle = this.AddToggle(150, 20,
            Language.Current.GetValue("showHeavyHardpointModulesToggle"),
            delegate(bool val)
            {
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showHeavyHardpointModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showHeavyHardpointModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.showHeavyHardpointModulesToggle.SetIsOn(true);
        this.EndVerticalGroupWithinRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 20, "")); //filler

        this.BeginVerticalGroupWithinRow();
        this.showHumanUsableModulesToggle = toggle = this.AddToggle(240, 20,
            Language.Current.GetValue("showHumanUsableModulesToggle"),
            delegate(bool val)
            {
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showHumanUsableModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showHumanUsableModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.showHumanUsableModulesToggle.SetIsOn(true);

        this.showZenithUsableModulesToggle = toggle = this.AddToggle(240, 20,
            Language.Current.GetValue("showZenithUsableModulesToggle"),
            delegate(bool val)
            {
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showZenithUsableModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showZenithUsableModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.showZenithUsableModulesToggle.SetIsOn(true);
        this.EndVerticalGroupWithinRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 20, "")); //filler

        this.BeginVerticalGroupWithinRow();
        this.showNeinzulUsableModulesToggle = toggle = this.AddToggle(240, 20,
            Language.Current.GetValue("showNeinzulUsableModulesToggle"),
            delegate(bool val)
            {
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showNeinzulUsableModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showNeinzulUsableModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.showNeinzulUsableModulesToggle.SetIsOn(true);

        this.showSpireUsableModulesToggle = toggle = this.AddToggle(240, 20,
            Language.Current.GetValue("showSpireUsableModulesToggle"),
            delegate(bool val)
            {
                this.PopulateChampionUnlocksControlsForNewShow();
                return true;
            });
        this.AddControlToCurrentTab(toggle);
        this.showSpireUsableModulesToggle.SetMouseoverDelegate(
            delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(
                    "showSpireUsableModulesToggle_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
        this.showSpireUsableModulesToggle.SetIsOn(true);
        this.EndVerticalGroupWithinRow();
        this.EndRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 40, "")); //extra filler


        // Controls after this point are outside the tab region and stay visible on every tab.
        this.EndUnionedArea();




        //But buttons to save, load, or activate the set
        this.AddLabel(20, 50, ""); //to space away from the top
        this.BeginRow();
        this.AddLabel(50, 20, ""); //to space away from the tab buttons
        // Saving writes the player's stored galaxy settings, not the unsaved values in the
        // controls.
        this.AddButton(200, 26, Language.Current.GetValue("SaveControlSet"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            this.SaveCurrentControlSetToDisk();
        });
        this.AddButton(200, 26, Language.Current.GetValue("LoadControlSet"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSureYouWantToLoadControlSet"), delegate
            {
                // After confirmation the file's settings are sent straight to the game as a
                // command, without going through the controls.
                this.LoadControlSetFromDiskIntoCurrentControlSet();
            }, null);
        });
        this.AddLabel(40, 20, ""); //to space away from the stuff on the other side

        // Only this button is stored, so button still holds Cancel when the SetHeight block below
        // measures against it.
        button = this.AddButton(150, 26, Language.Current.GetValue("Cancel"), 
        delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // The window closes only after any unsaved edits on the current tab are confirmed as
            // abandoned.
            this.CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            }, null, false, false);
        });

        this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Save applies the current tab and closes. A false result, from a design with a blank
            // name, keeps the window open.
            if (this.ApplyChanges())
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                this.haveUnsavedDesignChanges = false;
                this.ClearAllShipDesignRelatedData();
            }
        });
        
        this.AddButton(150, 26, Language.Current.GetValue("Apply"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Apply sends the current tab and keeps the window open.
            if (this.ApplyChanges())
                this.haveUnsavedDesignChanges = false;
        });
        EndRow();

        //update settings based on current settings
        SetFromControls();

        if (button != null)
        {
            // Each list ends 10 pixels above Cancel's top, measured from the designable ships
            // list's top. A list top of 100 and a button top of 500 give 500 − 100 − 10 = 390.
            this.designableShipsButtonSet.SetHeight((int) (button.childBounds.yMin - this.designableShipsButtonSet.childBounds.yMin) - 10);
            this.templateButtonSet.SetHeight((int) (button.childBounds.yMin - this.designableShipsButtonSet.childBounds.yMin) - 10);
            this.availableModulesButtonSet.SetHeight((int) (button.childBounds.yMin - this.designableShipsButtonSet.childBounds.yMin) - 10);
        }

    //sort to put the tab buttons last, so that they go on top
        this.controls.Sort(
        delegate (AbstractZenmevelControl Left, AbstractZenmevelControl Right)
        {
            // Returns 1 when only Left is a tab button, −1 when only Right is and 0 otherwise.
            // Every tab button therefore sorts after every other control.
            bool LeftIsTab = Configuration.ArrayContains(tabButtons, Left);
            bool RightIsTab = Configuration.ArrayContains(tabButtons, Right);
            
            if (LeftIsTab == RightIsTab)
                return 0;
            if (LeftIsTab)
                return 1;
            return -1;//RightIsTab
        } );
    }

    /// <summary>
    /// Runs before each show. It loads global and ally settings into the controls, rebuilds the
    /// visible planet list and re-enters a tab with IsForPreShow true, which skips the
    /// unsaved-change prompts.
    /// </summary>
    protected override void SubclassPreShow()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        this.TranslateGlobalSettingsIntoControls(localPlayer);

        List<int> planetNumbersToBeShown = new List<int>();
        foreach (Planet p in Game.Instance.planets)
        {
            // A planet is listed only when it is not an obstacle, is known to humans and, under
            // any fog-of-war type, has been scouted (LastScoutedGameSecond above 0).
            if (p.IsObstacle)
                continue;
            if (!p.KnownToHumans())
                continue;
            if (Game.Instance.Options.FowType != FogOfWarType.None)
            {
                if (p.LastScoutedGameSecond <= 0)
                    continue;
            }
            planetNumbersToBeShown.Add(p.PlanetNumber);
        }
        planetNumbersToBeShown.Sort(
        delegate(int Left, int Right)
        {
            // Sorts by planet name, using each planet number as an index into
            // Game.Instance.planets.
            return Game.Instance.planets[Left].Name.CompareTo(Game.Instance.planets[Right].Name);
        });

        this.planetNumberSelect.SetItems(planetNumbersToBeShown);
        // The planet the local view is on is preferred. SetSelectionToFirstItemIfCurrentlyNull
        // covers the case where nothing ends up selected.
        if (Game.Instance.LocalCurrentPlanetNonSim != null)
        {
            this.planetNumberSelect.SetSelectedItem(Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber);
        }
        this.planetNumberSelect.SetSelectionToFirstItemIfCurrentlyNull();

        // A requested tab is used once and the request goes back to Global, so later plain shows
        // open on Global.
        if (this.externallyRequestedTab != PerPlayerControlsWindowTab.Global)
        {
            this.SwitchToTab(this.externallyRequestedTab, true);
            this.externallyRequestedTab = PerPlayerControlsWindowTab.Global;
        }
        else
        {
            this.SwitchToTab(PerPlayerControlsWindowTab.Global, true);
        }
    }
    /// <summary>
    /// Copies the player's galaxy settings and the enclave faction's ally flags into the controls.
    /// Per-planet and control group controls are filled elsewhere, when their tab is entered.
    /// </summary>
    private void TranslateGlobalSettingsIntoControls(Player localPlayer)
    {
        this.pauseAllConstructorsToggle.SetIsOn(localPlayer.GalaxySettings.PauseAllConstructors);
        this.isShipMovementGroupedToggle.SetIsOn(localPlayer.GalaxySettings.IsShipMovementGrouped);
        this.allowTeamControlOfShipsToggle.SetIsOn(localPlayer.GalaxySettings.AllowTeamControlOfShips);

        // The stored counts are selected by value among the slider items 0 to 9.
        this.autoBuildEngineerISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerI);
        this.autoBuildEngineerIISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerII);
        this.autoBuildEngineerIIISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerIII);
        this.autoBuildRebuildersSlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildRebuilder);

        this.autoFRDMilitaryToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDMilitary);
        this.autoFRDEngineersToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDEngineers);
        this.autoFRDRebuildersToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDRebuilders);
        this.fRDLimitedTo80000Toggle.SetIsOn(localPlayer.GalaxySettings.FRDLimitedTo80000);
        this.engineersDoNotAutoAssistAlliesToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistAllies);
        this.engineersDoNotAutoAssistQueuesToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistQueues);
        this.makeFormationOffsetsStickyToggle.SetIsOn(localPlayer.GalaxySettings.MakeFormationOffsetsSticky);
        this.noEvadeBehaviorOnFriendlyPlanetsToggle.SetIsOn(localPlayer.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets);
        this.mRSRepairedShipsStayAtMRSToggle.SetIsOn(localPlayer.GalaxySettings.MRSRepairedShipsStayAtMRS);
        this.engineersPreferNonMilitaryToggle.SetIsOn(localPlayer.GalaxySettings.EngineersPreferNonMilitary);
        this.sniperFocusFireToggle.SetIsOn(localPlayer.GalaxySettings.SniperFocusFire);
        this.nonSniperFocusFireToggle.SetIsOn(localPlayer.GalaxySettings.NonSniperFocusFire);
        this.noRallyingToAlliedRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.NoRallyingToAlliedRallyPost);
        this.reclaimedShipsRallyToRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.ReclaimedShipsRallyToRallyPost);
        this.engineersDoNotAutoAssistLowPowerShipsToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips);
        this.nonMilitaryDoesNotRallyToRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.NonMilitaryDoesNotRallyToRallyPost);
        // Integer settings go into textboxes as text, and translation parses them back with
        // Convert.ToInt32.
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.SetText(localPlayer.GalaxySettings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange.ToString());
        this.autoBuildEnergyCollectorToggle.SetIsOn(localPlayer.GalaxySettings.AutoBuildEnergyCollector);
        this.autoBuildMatterConverterSlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildMatterConverter);
        this.energyBufferToMaintainSlider.SetSelectedItem(localPlayer.GalaxySettings.EnergyBufferToMaintain);
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetText(localPlayer.GalaxySettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge.ToString());
        this.mobileTractorsRallyToggle.SetIsOn(localPlayer.GalaxySettings.MobileTractorsRally);
        this.preventWarheadFRDToggle.SetIsOn(localPlayer.GalaxySettings.PreventWarheadFRD);
        this.allowAllyRebuildersToRebuildMyRemainsToggle.SetIsOn(localPlayer.GalaxySettings.AllowAllyRebuildersToRebuildMyRemains);
        this.preventGalaxyAutoBuildOnAllyPlanetsToggle.SetIsOn(localPlayer.GalaxySettings.PreventGalaxyAutoBuildOnAllyPlanets);
        this.makeMultiPlanetFRDPatrolToggle.SetIsOn(localPlayer.GalaxySettings.MakeMultiPlanetFRDPatrol);

        this.braveScoutsToggle.SetIsOn(localPlayer.GalaxySettings.MakeScoutsBrave);
        this.braveCloakerStarshipsToggle.SetIsOn(localPlayer.GalaxySettings.MakeCloakerStarshipsBrave);
        this.harvesterAutobuildIgnoresCloakedShipsToggle.SetIsOn(localPlayer.GalaxySettings.HarvesterAutobuildIgnoresCloakedShips);
        this.braveEnclaveStarshipsToggle.SetIsOn(localPlayer.GalaxySettings.MakeEnclaveStarshipsBrave);
        this.braveMobileSpaceDocksToggle.SetIsOn(localPlayer.GalaxySettings.MakeMobileSpaceDocksBrave);

        // Ally toggles read the enclave faction's live flags, which the Allies branch of the
        // confirm-abandon check compares against.
        this.enclavesAllowedToDefendHomeworldToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld);
        this.enclavesAllowedToDefendOtherPlanetsToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets);
        this.enclavesAllowedToAssistAttacksToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks);
        this.enclavesAllowedToAttackIndependentlyToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently);
    }

    /// <summary>
    /// Runs on every frame before drawing. It centres the window and shows the champion tab only in
    /// games with champion players. On the design tab it syncs the body image, its placement, the
    /// slot buttons and which action buttons show.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        // The chained assignment gives IsEnabled and IsVisible the same value.
        tabButtons[(int)PerPlayerControlsWindowTab.ChampionUnlocks].IsEnabled
            = tabButtons[(int)PerPlayerControlsWindowTab.ChampionUnlocks].IsVisible
            = OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers();


        if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            // The texture is pushed to the label only when it changes. The body's scale-down shift
            // is set at the same time, or 0 with no body.
            Texture2D image = this.shipDesignImage == null ? null : this.shipDesignImage.GetTexture();
            if (this.shipTextureLabel.GetTexture() != image)
            {
                this.shipTextureLabel.SetTexture(image);

                if (this.shipDesignSelectedUnitType != null)
                    this.shipTextureLabel.TextureScaleDownShift = this.shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller;
                else
                    this.shipTextureLabel.TextureScaleDownShift = 0;
            }
            Vector2 labelPosLoc = new Vector2();
            // The image sits 10 pixels right of the design list's right edge at the list's top,
            // moved by the body's positioning offset. Any move flags the slot buttons for
            // re-placement.
            labelPosLoc.x = this.templateButtonSet.childBounds.xMax + 10;
            labelPosLoc.y = this.templateButtonSet.childBounds.y;
            if (this.shipDesignSelectedUnitType != null)
            {
                labelPosLoc.x += this.shipDesignSelectedUnitType.Immutable.ShipDesignPositioningOffset.X;
                labelPosLoc.y += this.shipDesignSelectedUnitType.Immutable.ShipDesignPositioningOffset.Y;
            }
            if (this.shipTextureLabel.childBounds.x != labelPosLoc.x || this.shipTextureLabel.childBounds.y != labelPosLoc.y)
            {
                this.shipTextureLabel.childBounds.x = labelPosLoc.x;
                this.shipTextureLabel.childBounds.y = labelPosLoc.y;
                this.needToResetSlotPositionsWhenShipImageIsReady = true;
            }
            // Keeps the module list 2 pixels inside the window's right edge.
            this.availableModulesButtonSet.childBounds.x = this.Bounds.width - this.availableModulesButtonSet.childBounds.width - 2;

            // Slot placement reads the image's sprite width, so it waits until the texture exists.
            if (this.needToResetSlotPositionsWhenShipImageIsReady && image != null)
            {
                this.PopulateListOfSlotsForSelectedUnitType();
                this.needToResetSlotPositionsWhenShipImageIsReady = false;
            }

            if( this.NeedToRefreshShipDesignTabDueToReceivedGameCommand )
            {
                // After a settings command arrives the tab is rebuilt. The previous body is kept
                // and reselected, which starts a new empty design rather than keeping the open
                // one.
                ForegroundUnitType tempSelectedUnitType = this.shipDesignSelectedUnitType;
                this.PopulateShipDesignControlsForNewShow();
                this.shipDesignSelectedUnitType = null; //reset this
                this.shipDesignSelectedDesign = null;
                this.targetDesignForSavingOrDeleting = null;
                this.shipDesignSelectedSlotIndex = -1;
                if (tempSelectedUnitType != null)
                {
                    this.CheckForControlUpdatesFromParentUnitTypeSelectionChange(tempSelectedUnitType);
                    this.TryToStartNewDesign();
                }
            }

            // Delete shows only when a stored design is open. Opening one makes the working design
            // a copy that differs from the target, while a fresh template is its own target.
            if (this.targetDesignForSavingOrDeleting != null
                && this.targetDesignForSavingOrDeleting != this.shipDesignSelectedDesign)
                this.deleteDesignButton.IsVisible = true;
            else
                this.deleteDesignButton.IsVisible = false;

            // The other action buttons are re-evaluated on each frame with popups off.
            this.saveDesignButton.IsVisible = this.haveUnsavedDesignChanges;
            this.applyDesignToShipButton.IsVisible = this.CheckIfCanApplyDesignToShipBeingEdited(false);
            this.switchToHeroShipButton.IsVisible = this.CheckIfHeroCanSwitchToDesign(false);
            this.upgradeModulesButton.IsVisible = this.CheckIfHeroHasAutoUpgradeAvailable(false);
        }
        // Cleared on every frame, including frames on other tabs, so a refresh request acts only
        // if the design tab is showing at that moment.
        this.NeedToRefreshShipDesignTabDueToReceivedGameCommand = false;

        // When the resource window is open and overlaps this one, the window moves to 15 pixels
        // below it.
        if (ResourceWindow.Instance.ShouldBeDrawnNextGUIFrame) //in the way
            if (Bounds.yMin < ResourceWindow.Instance.Bounds.yMax)
                this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15);
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Sends only the current tab's values as one game command; edits on other tabs are not
    /// applied. Returns false only when saving a ship design fails, which keeps Save from closing
    /// the window.
    /// </summary>
    private bool ApplyChanges()
    {
        if (this.currentTab == PerPlayerControlsWindowTab.Global)
        {
            // The whole global settings object is serialized to one string for the command.
            PlayerGalaxySettings settings = this.TranslateGlobalControlsIntoSettingsObject();
            GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
            command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                    settings.SerializeToString());
            Game.Instance.RequestGameCommand(command);
        }

        if (this.currentTab == PerPlayerControlsWindowTab.PerPlanet)
        {
            PlayerPlanetSettings settings = this.TranslatePerPlanetControlsIntoSettingsObject();
            // Null when the selected number is not a non-obstacle planet. In that case nothing is
            // sent.
            if (settings != null)
            {
                StringBuilder sb = new StringBuilder();
                settings.SerializeToStringBuilder(sb);

                // The command carries the player number, the selected planet number and the
                // serialized per-planet settings.
                GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerPlanetSettings, false);
                command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                    this.planetNumberSelect.GetSelectedItem(), sb.ToString());
                Game.Instance.RequestGameCommand(command);
            }
        }

        if (this.currentTab == PerPlayerControlsWindowTab.PerControlGroup)
        {
            PlayerControlGroupSettings settings = this.TranslatePerControlGroupControlsIntoSettingsObject();
            StringBuilder sb = new StringBuilder();
            settings.SerializeToStringBuilder(sb);

            // The command carries the player number, the selected group number and the serialized
            // group settings.
            GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerControlGroupSettings, false);
            command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                this.controlGroupNumberSelect.GetSelectedItem(), sb.ToString());
            Game.Instance.RequestGameCommand(command);
        }

        if (this.currentTab == PerPlayerControlsWindowTab.Allies)
        {
            GameCommand command = GameCommand.Create(GameCommandType.ChangeAllySettings, false);
            // The four enclave flags go in the same order as the toggles appear on the tab.
            command.Fill(this.enclavesAllowedToDefendHomeworldToggle.GetIsOn(),
                this.enclavesAllowedToDefendOtherPlanetsToggle.GetIsOn(),
                this.enclavesAllowedToAssistAttacksToggle.GetIsOn(),
                this.enclavesAllowedToAttackIndependentlyToggle.GetIsOn()
            );
            Game.Instance.RequestGameCommand(command);
        }

        if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            // An unchanged design sends nothing. A failed save returns false before true can be
            // reached.
            if (this.haveUnsavedDesignChanges)
            {
                if (!this.ApplyShipDesignChanges())
                    return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Reads every control group control into a new object. Convert.ToInt32 throws on text that is
    /// not an integer.
    /// </summary>
    private PlayerControlGroupSettings TranslatePerControlGroupControlsIntoSettingsObject()
    {
        PlayerControlGroupSettings settings = new PlayerControlGroupSettings()
        {
            AutoFRDMilitary = this.controlGroupAutoFRDMilitarySelect.GetSelectedItem(),
            AutoFRDEngineer = this.controlGroupAutoFRDEngineersSelect.GetSelectedItem(),
            AutoFRDRebuilder = this.controlGroupAutoFRDRebuildersSelect.GetSelectedItem(),
            AutoKite = this.controlGroupAutoKiteSelect.GetSelectedItem(),
            IsShipMovementGrouped = this.controlGroupIsShipMovementGroupedSelect.GetSelectedItem(),
            MakeFormationOffsetsSticky = this.controlGroupMakeFormationOffsetsStickySelect.GetSelectedItem(),
            SuspendBuildingIfMPlusCLessThan = Convert.ToInt32(this.controlGroupSuspendBuildingIfMPlusCLessThan.GetText()),
            BatchAutoExplore = this.controlGroupBatchAutoExplore.GetIsOn(),
        };
        return settings;
    }
    /// <summary>
    /// Returns null when the selected number matches no non-obstacle planet. Otherwise it returns a
    /// new settings object built only from the controls.
    /// </summary>
    private PlayerPlanetSettings TranslatePerPlanetControlsIntoSettingsObject()
    {
        int planetNumber = this.planetNumberSelect.GetSelectedItem();
        bool planetNumberIsValid = false;
        foreach (Planet p in Game.Instance.planets)
        {
            if (p.IsObstacle)
                continue;
            if (p.PlanetNumber == planetNumber)
            {
                planetNumberIsValid = true;
                break;
            }
        }
            
        
        if (!planetNumberIsValid)
            return null;
        PlayerPlanetSettings settings = new PlayerPlanetSettings();
        settings.AutoBuildEngineerI = this.planetAutoBuildEngineerISlider.GetSelectedItem();
        settings.AutoBuildEngineerII = this.planetAutoBuildEngineerIISlider.GetSelectedItem();
        settings.AutoBuildEngineerIII = this.planetAutoBuildEngineerIIISlider.GetSelectedItem();
        settings.AutoBuildRebuilder = this.planetAutoBuildRebuildersSlider.GetSelectedItem();
        // Alerts are stored only for positive values. Enemy 5 with threat 0 gives a list with one
        // X_ENEMY_UNITS_PRESENT alert of 5; both at 0 leave Alerts null.
        int alertValue = Convert.ToInt32(this.planetAlertOnXEnemyUnitsTextbox.GetText());
        if (alertValue > 0)
        {
            if (settings.Alerts == null)
                settings.Alerts = new List<PlayerPlanetAlert>();
            settings.Alerts.Add(PlayerPlanetAlert.Create(PlanetAlertType.X_ENEMY_UNITS_PRESENT, alertValue));
        }
        int threatAlertValue = Convert.ToInt32(this.planetAlertOnXThreatUnitsTextbox.GetText());
        if (threatAlertValue > 0)
        {
            if (settings.Alerts == null)
                settings.Alerts = new List<PlayerPlanetAlert>();
            settings.Alerts.Add(PlayerPlanetAlert.Create(PlanetAlertType.X_THREAT_UNITS_PRESENT, threatAlertValue));
        }
        settings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary = Convert
            .ToInt32(this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.GetText());
        settings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary = Convert
            .ToInt32(this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.GetText());
        settings.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost = this.planetNonMilitaryDoesNotRallyToRallyPostToggle.GetIsOn();
        settings.AutoBuildEnergyCollector = this.planetAutoBuildEnergyCollectorToggle.GetIsOn();
        settings.AutoBuildMatterConverter = this.planetAutoBuildMatterConverterSlider.GetSelectedItem();
        settings.AvoidThisPlanetDuringAutoPathing = this.planetAvoidThisPlanetDuringAutoPathingToggle.GetIsOn();
        settings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert
            .ToInt32(this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.GetText());
        return settings;
    }

    /// <summary>
    /// Starts from a copy of the player's current settings and overwrites each field that has a
    /// control. Ship designs and anything else without a control keep their current value.
    /// </summary>
    private PlayerGalaxySettings TranslateGlobalControlsIntoSettingsObject()
    {
        PlayerGalaxySettings settings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();

        settings.IsShipMovementGrouped = this.isShipMovementGroupedToggle.GetIsOn();
        settings.PauseAllConstructors = this.pauseAllConstructorsToggle.GetIsOn();
        settings.AllowTeamControlOfShips = this.allowTeamControlOfShipsToggle.GetIsOn();

        settings.AutoBuildEngineerI =this.autoBuildEngineerISlider.GetSelectedItem();
        settings.AutoBuildEngineerII =this.autoBuildEngineerIISlider.GetSelectedItem();
        settings.AutoBuildEngineerIII =this.autoBuildEngineerIIISlider.GetSelectedItem();
        settings.AutoBuildRebuilder =this.autoBuildRebuildersSlider.GetSelectedItem();

        settings.AutoFRDMilitary = this.autoFRDMilitaryToggle.GetIsOn();
        settings.AutoFRDEngineers = this.autoFRDEngineersToggle.GetIsOn();
        settings.AutoFRDRebuilders = this.autoFRDRebuildersToggle.GetIsOn();
        settings.FRDLimitedTo80000 = this.fRDLimitedTo80000Toggle.GetIsOn();
        settings.EngineersDoNotAutoAssistAllies = this.engineersDoNotAutoAssistAlliesToggle.GetIsOn();
        settings.EngineersDoNotAutoAssistQueues = this.engineersDoNotAutoAssistQueuesToggle.GetIsOn();
        settings.MakeFormationOffsetsSticky = this.makeFormationOffsetsStickyToggle.GetIsOn();
        settings.NoEvadeBehaviorOnFriendlyPlanets = this.noEvadeBehaviorOnFriendlyPlanetsToggle.GetIsOn();
        settings.MRSRepairedShipsStayAtMRS = this.mRSRepairedShipsStayAtMRSToggle.GetIsOn();
        settings.EngineersPreferNonMilitary = this.engineersPreferNonMilitaryToggle.GetIsOn();
        settings.SniperFocusFire = this.sniperFocusFireToggle.GetIsOn();
        settings.NonSniperFocusFire = this.nonSniperFocusFireToggle.GetIsOn();
        settings.NoRallyingToAlliedRallyPost = this.noRallyingToAlliedRallyPostToggle.GetIsOn();
        settings.ReclaimedShipsRallyToRallyPost = this.reclaimedShipsRallyToRallyPostToggle.GetIsOn();
        settings.EngineersDoNotAutoAssistLowPowerShips = this.engineersDoNotAutoAssistLowPowerShipsToggle.GetIsOn();
        settings.NonMilitaryDoesNotRallyToRallyPost = this.nonMilitaryDoesNotRallyToRallyPostToggle.GetIsOn();
        settings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange = Convert
            .ToInt32(this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.GetText());
        settings.AutoBuildEnergyCollector = this.autoBuildEnergyCollectorToggle.GetIsOn();
        settings.AutoBuildMatterConverter = this.autoBuildMatterConverterSlider.GetSelectedItem();
        settings.EnergyBufferToMaintain = this.energyBufferToMaintainSlider.GetSelectedItem();
        settings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert
            .ToInt32(this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.GetText());
        settings.MobileTractorsRally = this.mobileTractorsRallyToggle.GetIsOn();
        settings.PreventWarheadFRD = this.preventWarheadFRDToggle.GetIsOn();
        settings.AllowAllyRebuildersToRebuildMyRemains = this.allowAllyRebuildersToRebuildMyRemainsToggle.GetIsOn();
        settings.PreventGalaxyAutoBuildOnAllyPlanets = this.preventGalaxyAutoBuildOnAllyPlanetsToggle.GetIsOn();
        settings.MakeMultiPlanetFRDPatrol = this.makeMultiPlanetFRDPatrolToggle.GetIsOn();

        settings.MakeScoutsBrave = this.braveScoutsToggle.GetIsOn();
        settings.MakeCloakerStarshipsBrave = this.braveCloakerStarshipsToggle.GetIsOn();
        settings.HarvesterAutobuildIgnoresCloakedShips = this.harvesterAutobuildIgnoresCloakedShipsToggle.GetIsOn();
        settings.MakeEnclaveStarshipsBrave = this.braveEnclaveStarshipsToggle.GetIsOn();
        settings.MakeMobileSpaceDocksBrave = this.braveMobileSpaceDocksToggle.GetIsOn();

        return settings;
    }

    /// <summary>
    /// The old file is copied to .bak, then the backup is deleted and rewritten, and the main file
    /// is rewritten after that only if the backup was written. Every step swallows its own errors,
    /// so a failure still leaves one complete copy.
    /// </summary>
    private void SaveCurrentControlSetToDisk()
    {
        // Writes the player's stored galaxy settings, not what the controls currently show.
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        // Both files sit in the local application data folder under fixed names.
        String filepath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.dat";
        String backupFilepath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.bak";
        try
        {
            // First step: copy the existing .dat to .bak, replacing an older .bak.
            if (File.Exists(filepath))
            {
                //delete any prior backup, move the current version up, and save the new one over the old path.
                //This way, if saving fails, there should always be a backup, which can be copied to the normal path
                if (File.Exists(backupFilepath))
                    File.Delete(backupFilepath);
                File.Copy(filepath, backupFilepath);
            }
        }
        catch { }
        try
        {
            // The .bak is removed again, so the append below starts from no file rather than
            // adding to the copied content.
            if (File.Exists(backupFilepath))
                File.Delete(backupFilepath);
        }
        catch { }
        // Guards the main file: it is deleted and rewritten only if writing the .bak did not
        // throw.
        bool backupWritten = false;
        try
        {
            Configuration.AppendTextToFile(backupFilepath,
                localPlayer.GalaxySettings.SerializeToString(),
                0);
            backupWritten = true;
        }
        catch { }
        try
        {
            if (backupWritten && File.Exists(filepath))
                File.Delete(filepath);
        }
        catch { }
        try
        {
            if (backupWritten)
                Configuration.AppendTextToFile(filepath,
                    localPlayer.GalaxySettings.SerializeToString(),
                    0);
        }
        catch { }

    }

    /// <summary>
    /// Reads the .dat and falls back to the .bak only when the .dat does not exist; a .dat that
    /// fails to parse is logged and the .bak is not tried. Loaded settings go out as a
    /// SyncPlayerGlobalSettings command, and nothing is sent when no settings were read.
    /// </summary>
    private void LoadControlSetFromDiskIntoCurrentControlSet()
    {
        PlayerGalaxySettings settings = null;
        String filepath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.dat";
        if (File.Exists(filepath))
        {
            try
            {
                settings = PlayerGalaxySettings.DeserializeFromString(File.ReadAllText(filepath));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
        }
        else
        {
            filepath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.bak";
            if (File.Exists(filepath))
            {
                try
                {
                    settings = PlayerGalaxySettings.DeserializeFromString(File.ReadAllText(filepath));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e);
                }
            }
        }
        if (settings != null)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
            command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
                    settings.SerializeToString());
            Game.Instance.RequestGameCommand(command);
        }
    }

    /// <summary>
    /// Sets IsEnabled on every settings control from one flag, then rebuilds the per-planet
    /// auto-build slider ranges from the player's ship caps.
    /// </summary>
    private void UpdateControlAvailabilityForCurrentConfiguration()
    {
        int owningPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        Player owningPlayer = Game.Instance.players[owningPlayerNumber];

        bool isDisabled = false;
        if( owningPlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
        {
            isDisabled = !owningPlayer.GetEffectiveAllowsLocalControl();
        }

        this.isShipMovementGroupedToggle.IsEnabled = !isDisabled;
        this.pauseAllConstructorsToggle.IsEnabled = !isDisabled;
        this.allowTeamControlOfShipsToggle.IsEnabled = !isDisabled;

        this.autoBuildEngineerISlider.IsEnabled = !isDisabled;
        this.autoBuildEngineerIISlider.IsEnabled = !isDisabled;
        this.autoBuildEngineerIIISlider.IsEnabled = !isDisabled;
        this.autoBuildRebuildersSlider.IsEnabled = !isDisabled;

        this.autoFRDMilitaryToggle.IsEnabled = !isDisabled;
        this.autoFRDEngineersToggle.IsEnabled = !isDisabled;
        this.autoFRDRebuildersToggle.IsEnabled = !isDisabled;
        this.fRDLimitedTo80000Toggle.IsEnabled = !isDisabled;
        this.engineersDoNotAutoAssistAlliesToggle.IsEnabled = !isDisabled;
        this.engineersDoNotAutoAssistQueuesToggle.IsEnabled = !isDisabled;
        this.makeFormationOffsetsStickyToggle.IsEnabled = !isDisabled;
        this.noEvadeBehaviorOnFriendlyPlanetsToggle.IsEnabled = !isDisabled;
        this.mRSRepairedShipsStayAtMRSToggle.IsEnabled = !isDisabled;
        this.engineersPreferNonMilitaryToggle.IsEnabled = !isDisabled;
        this.sniperFocusFireToggle.IsEnabled = !isDisabled;
        this.nonSniperFocusFireToggle.IsEnabled = !isDisabled;
        this.noRallyingToAlliedRallyPostToggle.IsEnabled = !isDisabled;
        this.reclaimedShipsRallyToRallyPostToggle.IsEnabled = !isDisabled;
        this.engineersDoNotAutoAssistLowPowerShipsToggle.IsEnabled = !isDisabled;
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.IsEnabled = !isDisabled;
        this.nonMilitaryDoesNotRallyToRallyPostToggle.IsEnabled = !isDisabled;

        this.autoBuildEnergyCollectorToggle.IsEnabled = !isDisabled;
        this.autoBuildMatterConverterSlider.IsEnabled = !isDisabled;
        this.energyBufferToMaintainSlider.IsEnabled = !isDisabled;
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.IsEnabled = !isDisabled;
        this.mobileTractorsRallyToggle.IsEnabled = !isDisabled;
        this.preventWarheadFRDToggle.IsEnabled = !isDisabled;
        this.allowAllyRebuildersToRebuildMyRemainsToggle.IsEnabled = !isDisabled;
        this.preventGalaxyAutoBuildOnAllyPlanetsToggle.IsEnabled = !isDisabled;
        this.makeMultiPlanetFRDPatrolToggle.IsEnabled = !isDisabled;

        this.braveScoutsToggle.IsEnabled = !isDisabled;
        this.braveCloakerStarshipsToggle.IsEnabled = !isDisabled;
        this.braveEnclaveStarshipsToggle.IsEnabled = !isDisabled;
        this.braveMobileSpaceDocksToggle.IsEnabled = !isDisabled;
        this.harvesterAutobuildIgnoresCloakedShipsToggle.IsEnabled = !isDisabled;
        
        this.planetAutoBuildEngineerISlider.IsEnabled = !isDisabled;
        this.planetAutoBuildEngineerIISlider.IsEnabled = !isDisabled;
        this.planetAutoBuildEngineerIIISlider.IsEnabled = !isDisabled;
        this.planetAutoBuildRebuildersSlider.IsEnabled = !isDisabled;
        this.planetAlertOnXEnemyUnitsTextbox.IsEnabled = !isDisabled;
        this.planetAlertOnXThreatUnitsTextbox.IsEnabled = !isDisabled;
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.IsEnabled = !isDisabled;
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.IsEnabled = !isDisabled;
        this.planetNonMilitaryDoesNotRallyToRallyPostToggle.IsEnabled = !isDisabled;
        this.planetAutoBuildEnergyCollectorToggle.IsEnabled = !isDisabled;
        this.planetAutoBuildMatterConverterSlider.IsEnabled = !isDisabled;
        this.planetAvoidThisPlanetDuringAutoPathingToggle.IsEnabled = !isDisabled;
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.IsEnabled = !isDisabled;

        this.ConstrainAutoBuildingControl(owningPlayer, ForegroundObjectType.EngineerDrone, TechType.None,
            this.autoBuildEngineerISlider, this.planetAutoBuildEngineerISlider);
        this.ConstrainAutoBuildingControl(owningPlayer, ForegroundObjectType.EngineerDroneII, TechType.UnlockEngineerDroneII,
            this.autoBuildEngineerIISlider, this.planetAutoBuildEngineerIISlider);
        this.ConstrainAutoBuildingControl(owningPlayer, ForegroundObjectType.EngineerDroneIII, TechType.UnlockEngineerDroneIII,
            this.autoBuildEngineerIIISlider, this.planetAutoBuildEngineerIIISlider);
        this.ConstrainAutoBuildingControl(owningPlayer, ForegroundObjectType.MineLayer, TechType.None,
            this.autoBuildRebuildersSlider, this.planetAutoBuildRebuildersSlider);

        this.enclavesAllowedToDefendHomeworldToggle.IsEnabled = !isDisabled;
        this.enclavesAllowedToDefendOtherPlanetsToggle.IsEnabled = !isDisabled;
        this.enclavesAllowedToAssistAttacksToggle.IsEnabled = !isDisabled;
        this.enclavesAllowedToAttackIndependentlyToggle.IsEnabled = !isDisabled;
    }
    /// <summary>
    /// Builds the per-planet slider items from the unit type's effective cap: cap 3 gives −1, 0, 1,
    /// 2 (cap + 1 values starting at −1). With no unit type, or a cap of 0 or less, the fixed 0 to
    /// 9 items are used. The planet slider gets the items and falls back to its first item when
    /// nothing is selected.
    /// </summary>
    private void ConstrainAutoBuildingControl(Player Player, ForegroundObjectType FGType,
        TechType TechType, ZenmevelHorizontalSlider<int> GalaxyWideControl, ZenmevelHorizontalSlider<int> PlanetControl)
    {
        int[] values;
        if (Player.UnitTypes[(int)FGType] != null)
        {
            ForegroundUnitType unitType = Player.UnitTypes[(int)FGType];
            int cap = unitType.GetEffectiveShipCap(null, true);
            if (cap > 0)
            {
                values = new int[cap + 1];
                for (int i = 0; i < values.Length; i++)
                    values[i] = i - 1;
            }
            else
                values = this.validAutoBuildValues;
        }
        else
            values = this.validAutoBuildValues;
        PlanetControl.SetItems(values);
        PlanetControl.SetSelectionToFirstItemIfCurrentlyNull();
    }
    /// <summary>
    /// Lists how many ships of FGType the local player has on each planet, one line per planet with
    /// a count above 0, such as "3 On Name (ThisPlanet)" in localized words. The marker goes only
    /// on the planet whose number is PlanetNumber. Returns an empty string when there are none,
    /// otherwise the lines after two newlines so they sit below the tooltip text.
    /// </summary>
    private string GetTooltipStringForAutoBuildingControl(ForegroundObjectType FGType, int PlanetNumber)
    {
        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if( localPlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
        {
            if (!Player.AreSameTeam(localPlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                return "";
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet p = Game.Instance.planets[i];
            // The counts come from each planet's first team rollup.
            PlanetUnitRollup rollup = p.TeamUnits[0];
            int count = rollup.GetNumberOfMyShipsOfType(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), FGType);
            if (count > 0)
                sb.AppendLine(count + " " + Language.Current.GetValue("On") + " " + p.Name
                    + (p.PlanetNumber == PlanetNumber ? " (" + Language.Current.GetValue("ThisPlanet") + ")" : ""));
        }
        if (sb.Length > 0)
            return "\n\n" + sb;
        else
            return "";
    }

    /// <summary>
    /// Loads the selected planet's stored settings into the controls. A planet with no entry gets a
    /// default PlayerPlanetSettings added to the player's dictionary, so later reads and the
    /// confirm-abandon comparison find it.
    /// </summary>
    private void PopulatePerPlanetControlsFromCurrentlySelectedPlanet()
    {
        int planetNumber = this.planetNumberSelect.GetSelectedItem();
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

        if (!localPlayer.PerPlanetSettings.ContainsKey(planetNumber))
            localPlayer.PerPlanetSettings[planetNumber] = new PlayerPlanetSettings();
        PlayerPlanetSettings settings = localPlayer.PerPlanetSettings[planetNumber];

        this.planetAutoBuildEngineerISlider.SetSelectedItem(settings.AutoBuildEngineerI);
        this.planetAutoBuildEngineerIISlider.SetSelectedItem(settings.AutoBuildEngineerII);
        this.planetAutoBuildEngineerIIISlider.SetSelectedItem(settings.AutoBuildEngineerIII);
        this.planetAutoBuildRebuildersSlider.SetSelectedItem(settings.AutoBuildRebuilder);

        // The textbox resets to 0, then takes the first positive X_ENEMY_UNITS_PRESENT alert. A
        // zero-valued alert leaves it at 0.
        this.planetAlertOnXEnemyUnitsTextbox.SetText("0");
        if (settings.Alerts != null)
            for (int i = 0; i < settings.Alerts.Count; i++)
            {
                if (settings.Alerts[i].AlertType == PlanetAlertType.X_ENEMY_UNITS_PRESENT)
                    if (settings.Alerts[i].Int1 > 0)
                    {
                        this.planetAlertOnXEnemyUnitsTextbox.SetText("" + settings.Alerts[i].Int1);
                        break;
                    }
            }

        // The same reset-then-search runs for the threat alert.
        this.planetAlertOnXThreatUnitsTextbox.SetText("0");
        if (settings.Alerts != null)
            for (int i = 0; i < settings.Alerts.Count; i++)
            {
                if (settings.Alerts[i].AlertType == PlanetAlertType.X_THREAT_UNITS_PRESENT)
                    if (settings.Alerts[i].Int1 > 0)
                    {
                        this.planetAlertOnXThreatUnitsTextbox.SetText("" + settings.Alerts[i].Int1);
                        break;
                    }
            }

        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.SetText(
            "" + settings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary);
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.SetText(
            "" + settings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary);
        this.planetNonMilitaryDoesNotRallyToRallyPostToggle.SetIsOn(
            settings.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost);
        this.planetAutoBuildEnergyCollectorToggle.SetIsOn(
            settings.AutoBuildEnergyCollector);
        this.planetAutoBuildMatterConverterSlider.SetSelectedItem(settings.AutoBuildMatterConverter);
        this.planetAvoidThisPlanetDuringAutoPathingToggle.SetIsOn(settings.AvoidThisPlanetDuringAutoPathing);
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetText(
            "" + settings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge);
    }
    /// <summary>
    /// Public because clicking on a control group can jump to this window, so it may need to populate itself too
    /// </summary>
    public void PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup()
    {
        // The selected group number indexes PerControlGroupSettings directly. SubclassInit selects
        // group 0, so the index is valid before any pick.
        int controlGroupNumber = this.controlGroupNumberSelect.GetSelectedItem();
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        PlayerControlGroupSettings settings = localPlayer.PerControlGroupSettings[controlGroupNumber];

        this.controlGroupAutoFRDMilitarySelect.SetSelectedItem(settings.AutoFRDMilitary);
        this.controlGroupAutoFRDEngineersSelect.SetSelectedItem(settings.AutoFRDEngineer);
        this.controlGroupAutoFRDRebuildersSelect.SetSelectedItem(settings.AutoFRDRebuilder);
        this.controlGroupAutoKiteSelect.SetSelectedItem(settings.AutoKite);
        this.controlGroupIsShipMovementGroupedSelect.SetSelectedItem(settings.IsShipMovementGrouped);
        this.controlGroupMakeFormationOffsetsStickySelect.SetSelectedItem(settings.MakeFormationOffsetsSticky);
        this.controlGroupSuspendBuildingIfMPlusCLessThan.SetText(settings.SuspendBuildingIfMPlusCLessThan.ToString());
        this.controlGroupBatchAutoExplore.SetIsOn(settings.BatchAutoExplore);
    }
    /// <summary>
    /// Refills the whole design tab from an empty selection and returns false when no body is
    /// designable, so the caller can abandon the tab switch. The first call after ships were
    /// targeted also selects the first ship's body, starts a new design and copies that ship's
    /// modules into it.
    /// </summary>
    private bool PopulateShipDesignControlsForNewShow()
    {
        // Passing null clears the selected body and everything under it before the lists are
        // rebuilt.
        this.CheckForControlUpdatesFromParentUnitTypeSelectionChange(null);

        if (!this.PopulateUnitTypesEligibleForDesign())
            return false;

        this.PopulateDesignsForSelectedUnitType();
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        this.haveUnsavedDesignChanges = false;
        this.designNameTextbox.SetText("");
        this.designAbbreviationTextbox.SetText("");
        if (this.firstPopulateSinceSetToEditExistingShip)
        {
            this.firstPopulateSinceSetToEditExistingShip = false;
            if (this.fgObjectNumbersOfShipsBeingEdited.Count > 0)
            {
                ForegroundObject o = Game.Instance.TryGetFgObject(this.fgObjectNumbersOfShipsBeingEdited[0]);
                if (o != null)
                {
                    // Only a ship whose body has attachment points can take modules.
                    if (o.UnitData.Immutable.ShipAttachmentPoints != null) //if it could accept them, then pre-populate this
                    {
                        this.CheckForControlUpdatesFromParentUnitTypeSelectionChange(o.UnitData);
                        this.TryToStartNewDesign();
                        ModularShipTemplate shipDesignSelectedDesign = this.shipDesignSelectedDesign;
                        if (shipDesignSelectedDesign != null)
                        {
                            if (o.Modules != null)
                            {
                                // Copies module types by slot index. Empty slots keep their entry
                                // from the freshly created array.
                                for (int i = 0; i < o.Modules.Length; i++)
                                {
                                    ForegroundObject m = o.Modules[i];
                                    if (m != null)
                                        shipDesignSelectedDesign.ModuleTypes[i] = m.UnitData.Immutable.Type;
                                }
                            }
                            // Forced, because the design object is the same one already selected.
                            // Without the force the early return would skip redrawing the slots
                            // and texts.
                            this.CheckForControlUpdatesFromDesignSelectionChange(shipDesignSelectedDesign, true);
                            this.needToResetSlotPositionsWhenShipImageIsReady = true;
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Does nothing for the body already selected. Otherwise it resets the design, target and slot,
    /// then refreshes in parent-to-child order: image, design list, slots, modules, and finally a
    /// fresh design. The image comes first because slot placement reads its sprite width.
    /// </summary>
    private void CheckForControlUpdatesFromParentUnitTypeSelectionChange(ForegroundUnitType NewlySelectedItem)
    {
        if (this.shipDesignSelectedUnitType == NewlySelectedItem)
            return;

        this.shipDesignSelectedUnitType = NewlySelectedItem;
        
        //the parent changed, so reset the child
        this.shipDesignSelectedDesign = null;
        this.targetDesignForSavingOrDeleting = null;
        this.shipDesignSelectedSlotIndex = -1;
        this.ShipDesignSetShipImage();
        this.PopulateDesignsForSelectedUnitType();
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        this.TryToStartNewDesign();
        this.haveUnsavedDesignChanges = false;
    }
    /// <summary>
    /// Swaps the working design, clears the slot selection and refreshes the slots, modules, name
    /// and abbreviation. ForceRefresh re-runs this for the same object after it was edited in
    /// place.
    /// </summary>
    private void CheckForControlUpdatesFromDesignSelectionChange(ModularShipTemplate NewlySelectedItem,
        bool ForceRefresh)
    {
        if (!ForceRefresh && this.shipDesignSelectedDesign == NewlySelectedItem)
            return;

        this.shipDesignSelectedDesign = NewlySelectedItem;

        //the parent did not change, so don't change any dropdowns
        this.shipDesignSelectedSlotIndex = -1;
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        if (this.shipDesignSelectedDesign == null)
        {
            this.designNameTextbox.SetText("");
            this.designAbbreviationTextbox.SetText("");
        }
        else
        {
            this.designNameTextbox.SetText(this.shipDesignSelectedDesign.DisplayName);
            this.designAbbreviationTextbox.SetText(this.shipDesignSelectedDesign.Abbreviation);
        }
    }
    /// <summary>
    /// A plain click selects a slot and lists its modules. A Shift-click copies the selected slot's
    /// module into the clicked slot when that slot allows the type or the module is None; the
    /// selection stays on the source slot. Clicking the slot already selected does nothing either
    /// way.
    /// </summary>
    private void CheckForControlUpdatesFromSlotSelectionChange(int NewlySelectedItem,
        bool IsTryingToCopyModule)
    {
        if (this.shipDesignSelectedSlotIndex == NewlySelectedItem)
            return;

        // Each nested check guards an index or a null. Both slot indexes must fit ModuleTypes, and
        // the target index must fit the body's attachment points.
        if (IsTryingToCopyModule)
        {
            if (this.shipDesignSelectedDesign != null)
                if (this.shipDesignSelectedDesign.ModuleTypes != null)
                    if (this.shipDesignSelectedSlotIndex >= 0)
                        if (this.shipDesignSelectedSlotIndex < this.shipDesignSelectedDesign.ModuleTypes.Length)
                            if (NewlySelectedItem >= 0)
                                if (NewlySelectedItem < this.shipDesignSelectedDesign.ModuleTypes.Length)
                                    if (this.shipDesignSelectedUnitType != null)
                                        if (this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints != null)
                                            if (NewlySelectedItem < this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length)
                                            {
                                                ForegroundObjectType typeToCopy = this.shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex];
                                                ShipAttachmentPoint target = this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints[NewlySelectedItem];
                                                if (target != null)
                                                {
                                                    if (Configuration.ArrayContains(target.AllowedObjectTypes, typeToCopy)
                                                        || typeToCopy == ForegroundObjectType.None)
                                                    {
                                                        this.shipDesignSelectedDesign.ModuleTypes[NewlySelectedItem] = typeToCopy;
                                                        this.haveUnsavedDesignChanges = true;
                                                        this.PopulateListOfSlotsForSelectedUnitType();
                                                        this.HighlightSelectedSlot();
                                                    }
                                                }
                                            }
        }
        else
        {
            this.shipDesignSelectedSlotIndex = NewlySelectedItem;
            this.HighlightSelectedSlot();
            this.PopulateModulesAvailableForSelectedSlot();
        }
    }
    /// <summary>
    /// Highlights only the button at the selected index. An index of −1 clears every highlight.
    /// </summary>
    private void HighlightSelectedSlot()
    {
        for (int i = 0; i < this.shipModuleSlotButtons.Count; i++)
        {
            ZenmevelButton button = this.shipModuleSlotButtons[i];
            if (i == this.shipDesignSelectedSlotIndex)
                button.Style = UnityEngine.GUI.skin.customStyles[8];
            else
                button.Style = null;
        }
    }
    /// <summary>
    /// Writes the picked module into the selected slot; null, from the Empty entry, writes None. It
    /// returns without a change when there is no body, design or slot, when the slot does not allow
    /// the type, or when the slot already holds it.
    /// </summary>
    private void CheckForControlUpdatesFromModuleSelectionChange(ForegroundUnitType NewlySelectedItem)
    {
        if (this.shipDesignSelectedUnitType == null)
            return;
        if (this.shipDesignSelectedDesign == null)
            return;
        if (this.shipDesignSelectedSlotIndex < 0)
            return;

        if (this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints == null)
            return;
        if (this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length <= this.shipDesignSelectedSlotIndex)
            return;

        ShipAttachmentPoint slot = this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints[this.shipDesignSelectedSlotIndex];

        if (this.shipDesignSelectedDesign.ModuleTypes == null)
            return;
        if (this.shipDesignSelectedDesign.ModuleTypes.Length <= this.shipDesignSelectedSlotIndex)
            return;

        ForegroundObjectType oldModule = this.shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex];
        if (NewlySelectedItem != null)
        {
            if (slot.AllowedObjectTypes == null)
                return;
            // The picked module must be one of the slot's allowed types.
            if (!Configuration.ArrayContains(slot.AllowedObjectTypes, NewlySelectedItem.Immutable.Type))
                return;

            if (oldModule == NewlySelectedItem.Immutable.Type)
                return;

            this.shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex] = NewlySelectedItem.Immutable.Type;
            this.haveUnsavedDesignChanges = true;
        }
        else
        {
            if (oldModule == ForegroundObjectType.None)
                return;
            this.shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex] = ForegroundObjectType.None;
            this.haveUnsavedDesignChanges = true;
        }
        this.PopulateListOfSlotsForSelectedUnitType();
        this.HighlightSelectedSlot();
    }

    /// <summary>
    /// Picks the first animator image of the body's prototype and runs its load check, so the
    /// texture can become ready for SubclassPreRender. With no body the image is cleared.
    /// </summary>
    private void ShipDesignSetShipImage()
    {
        if (this.shipDesignSelectedUnitType == null)
        {
            this.shipDesignImage = null;
        }
        else
            if (DatabaseContent.FgPrototypes[(int)shipDesignSelectedUnitType.Immutable.Type] != null)
        {
            ForegroundObject prototype = DatabaseContent.FgPrototypes[(int)shipDesignSelectedUnitType.Immutable.Type];
            if (prototype != null)
            {
                ForegroundObjectAnimator animator = prototype.UnitData.Immutable.Animator;
                if (animator != null)
                    if (animator.Images != null && animator.Images.Length > 0)
                    {
                        IGameImage image = animator.Images[0];
                        this.shipDesignImage = image;
                        if (image != null)
                            image.CheckIfNeedsToLoad();
                    }
            }
        }
    }
    /// <summary>
    /// Rebuilds the designable body list from types the player can build. A body needs a first
    /// attachment point whose first allowed type is not None, the player must have its
    /// prerequisite, and nothing unlocked may obsolete it. It reselects the previous body and
    /// returns false when the list ends up empty.
    /// </summary>
    private bool PopulateUnitTypesEligibleForDesign()
    {
        Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        ForegroundUnitType oldSelection = this.shipDesignSelectedUnitType;
        this.designableShipsButtonSet.ClearItems();
        ForegroundUnitType[] allShips = player.UnitTypes;
        // Scratch list kept as a field; it is cleared before filling and again after use.
        this.PopulateUnitTypesEligibleForDesign_tempList.Clear();
        player.FillListWithTypesBuildableByThisPlayer(this.PopulateUnitTypesEligibleForDesign_tempList, false, true);
        for (int i = 0; i < this.PopulateUnitTypesEligibleForDesign_tempList.Count; i++)
        {
            ForegroundObjectType type = this.PopulateUnitTypesEligibleForDesign_tempList[i];
            ForegroundUnitType unitType;
            if (allShips[(int)type] == null)
                continue;
            unitType = allShips[(int)type];
            if (unitType.Immutable.ShipAttachmentPoints == null
                || unitType.Immutable.ShipAttachmentPoints.Length <= 0
                || unitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes == null
                || unitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes.Length <= 0
                || unitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes[0] == ForegroundObjectType.None)
                continue;
            if (!unitType.Immutable.GetDoesPlayerHavePrerequisite(player))
                continue; 
            if (unitType.Immutable.ShipDesignOnly_GetDoesPlayerHaveUnlockedThatWhichObsoletesThis(player))
                continue;
            this.designableShipsButtonSet.AddItem(unitType);
        }
        this.PopulateUnitTypesEligibleForDesign_tempList.Clear();
        if (oldSelection != null)
        {
            this.designableShipsButtonSet.AddSelectedItem(oldSelection);
        }
        this.ShipDesignSetShipImage();
        if (this.designableShipsButtonSet.GetItems().Count <= 0)
            return false;
        return true;
    }
    List<ForegroundObjectType> PopulateUnitTypesEligibleForDesign_tempList = new List<ForegroundObjectType>();
    /// <summary>
    /// Lists the stored designs whose ParentShipType is the selected body, then a null entry that
    /// the display delegate shows as New. With no body the list stays empty and the texts are left
    /// alone.
    /// </summary>
    private void PopulateDesignsForSelectedUnitType()
    {
        Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        ForegroundUnitType oldUnit = this.shipDesignSelectedUnitType;
        ModularShipTemplate oldTemplate = this.shipDesignSelectedDesign;
        this.templateButtonSet.ClearItems();
        if (oldUnit == null)
            return;
        if (player.GalaxySettings.ShipDesigns != null)
        {
            for (int i = 0; i < player.GalaxySettings.ShipDesigns.Count; i++)
            {
                PlayerShipDesign design = player.GalaxySettings.ShipDesigns[i];
                if (design.Design.ParentShipType == oldUnit.Immutable.Type)
                    this.templateButtonSet.AddItem(design.Design);
            }
        }
        // The null New entry is added last, after all stored designs.
        this.templateButtonSet.AddItem(null);
        if (oldTemplate != null)
        {
            this.templateButtonSet.AddSelectedItem(oldTemplate);
            this.designNameTextbox.SetText(oldTemplate.DisplayName);
            this.designAbbreviationTextbox.SetText(oldTemplate.Abbreviation);
        }
        else
        {
            this.designNameTextbox.SetText("");
            this.designAbbreviationTextbox.SetText("");
        }
    }
    /// <summary>
    /// Hides every slot button, then shows one per attachment point, creating buttons on demand;
    /// buttons are kept for reuse and never removed. Each shows its slot's module image and detail
    /// tooltip, centred on the slot's scaled offset from the image centre.
    /// </summary>
    private void PopulateListOfSlotsForSelectedUnitType()
    {
        ForegroundUnitType oldUnit = this.shipDesignSelectedUnitType;
        ModularShipTemplate oldTemplate = this.shipDesignSelectedDesign;
        Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        for (int i = 0; i < this.shipModuleSlotButtons.Count; i++)
        {
            ZenmevelButton button = this.shipModuleSlotButtons[i];
            button.Style = null;
            button.IsVisible = false;
        }
        if (oldUnit == null || oldUnit.Immutable.ShipAttachmentPoints == null || oldUnit.Immutable.ShipAttachmentPoints.Length <= 0)
            return;

        // The sprite width is halved per step of the size shift: 256 with a shift of 1 gives 128.
        int shipSpriteWidth = this.shipDesignImage.SpriteWidth;
        if (oldUnit.Immutable.ShipDesignSizeShiftTowardsSmaller > 0)
            shipSpriteWidth >>= oldUnit.Immutable.ShipDesignSizeShiftTowardsSmaller;

        for (int i = 0; i < oldUnit.Immutable.ShipAttachmentPoints.Length; i++)
        {
            if (i >= this.shipModuleSlotButtons.Count)
            {
                // Captured per button, so each click reports its own slot index. Holding Shift
                // turns the click into a copy.
                int indexForDelegate = i;
                this.shipModuleSlotButtons.Add(this.AddButton(32, 32, "",
                delegate
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    bool isCopying = false;
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        isCopying = true;
                    this.CheckForControlUpdatesFromSlotSelectionChange(indexForDelegate, isCopying);
                }));
            }

            ZenmevelButton button = this.shipModuleSlotButtons[i];

            ShipAttachmentPoint slot = oldUnit.Immutable.ShipAttachmentPoints[i];

            button.OverlayImage = null;
            button.SetMouseoverDelegate(null);
            if (oldTemplate != null && oldTemplate.ModuleTypes != null)
                if (oldTemplate.ModuleTypes.Length > i)
                    if (oldTemplate.ModuleTypes[i] != ForegroundObjectType.None)
                        if (player.UnitTypes[(int)oldTemplate.ModuleTypes[i]] != null)
                        {
                            ForegroundUnitType module = player.UnitTypes[(int)oldTemplate.ModuleTypes[i]];
                            if (module.Immutable.Animator.Images != null && module.Immutable.Animator.Images.Length > 0)
                                if (module.Immutable.Animator.Images[0] != null)
                                    button.OverlayImage = module.Immutable.Animator.Images[0];

                            ForegroundUnitType unitTypeForDelegate = module;
                            button.SetMouseoverDelegate(
                            delegate
                            {
                                BuyTypeDetailWindow.Instance.Show(unitTypeForDelegate, true);
                            });
                        }

            // Example: a label at x 400, scaled width 128, slot XOffset 40 with shift 1 and a
            // 32-pixel button give 400 + 64 + 20 − 16 = 468. The vertical position also adds half
            // the sprite width.
            button.childBounds.x = this.shipTextureLabel.childBounds.x + (shipSpriteWidth / 2)
                + (slot.XOffset >> oldUnit.Immutable.ShipDesignSizeShiftTowardsSmaller) - (button.childBounds.width / 2);
            button.childBounds.y = this.shipTextureLabel.childBounds.y + (shipSpriteWidth / 2)
                + (slot.YOffset >> oldUnit.Immutable.ShipDesignSizeShiftTowardsSmaller) - (button.childBounds.height / 2);
            // A width of 0 means the image has not loaded. PreRender places the buttons again once
            // the texture exists.
            if (!(this.shipDesignImage.SpriteWidth > 0)) this.needToResetSlotPositionsWhenShipImageIsReady = true;
            button.IsVisible = true;
        }
    }
    /// <summary>
    /// Lists the modules the selected slot allows whose prerequisite the player has, selects the
    /// one in the slot, and appends a null entry for Empty. With no slot selected, or a slot
    /// without allowed types, the list stays empty.
    /// </summary>
    private void PopulateModulesAvailableForSelectedSlot()
    {
        Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        ForegroundUnitType oldUnit = this.shipDesignSelectedUnitType;
        ModularShipTemplate oldTemplate = this.shipDesignSelectedDesign;
        ShipAttachmentPoint slotAttachPoint = null;
        ForegroundObjectType typeInSlot = ForegroundObjectType.None;
        if( this.shipDesignSelectedSlotIndex >= 0 )
        {
            if (oldUnit != null && oldUnit.Immutable.ShipAttachmentPoints != null
                && oldUnit.Immutable.ShipAttachmentPoints.Length > shipDesignSelectedSlotIndex)
            {
                slotAttachPoint = oldUnit.Immutable.ShipAttachmentPoints[shipDesignSelectedSlotIndex];
            }
            if (oldTemplate != null && oldTemplate.ModuleTypes != null
                && oldTemplate.ModuleTypes.Length > shipDesignSelectedSlotIndex)
            {
                typeInSlot = oldTemplate.ModuleTypes[shipDesignSelectedSlotIndex];
            }
        }
        this.availableModulesButtonSet.ClearItems();
        if (slotAttachPoint == null || slotAttachPoint.AllowedObjectTypes == null)
            return;

        ForegroundUnitType[] allShips = player.UnitTypes;
        for (int i = 0; i < slotAttachPoint.AllowedObjectTypes.Length; i++)
        {
            ForegroundObjectType item = slotAttachPoint.AllowedObjectTypes[i];
            if (allShips[(int)item] == null)
                continue;
            ForegroundUnitType template = allShips[(int)item];
            if (!template.Immutable.GetDoesPlayerHavePrerequisite(player))
                continue;
            // A module flagged by its special module type, with a ShipLevel at most the body's
            // (below body level + 1), is hidden once its superseding tech is unlocked. A level 3
            // body hides such a level 3 module but keeps a level 4 one.
            if( template.Immutable.SpecialModuleType.GetShouldNotShowOnShipDesignWindowIfHigherMarkEligible()
                && template.Immutable.ShipLevel < this.shipDesignSelectedUnitType.Immutable.ShipLevel + 1)
            {
                //the body is small enough to use the higher mark, so don't show them the lower mark if they have the higher one
                Tech superseding = template.Immutable.HeroModulesOnly_GetSupersedingTech();
                if( superseding != null && player.UnlockedTechTypes.Contains(superseding.Type))
                    continue;
            }
            this.availableModulesButtonSet.AddItem(template);
            if (typeInSlot != ForegroundObjectType.None)
                if (item == typeInSlot)
                    this.availableModulesButtonSet.AddSelectedItem(template);
        }
        this.availableModulesButtonSet.AddItem(null);
    }
    /// <summary>
    /// Creates an empty design for the selected body with one module entry per attachment point. It
    /// becomes both the working design and its own target, so saving adds it as a new design and
    /// Delete stays hidden.
    /// </summary>
    private void TryToStartNewDesign()
    {
        if (this.shipDesignSelectedUnitType == null || this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints == null
            || this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length <= 0)
            return;
        ModularShipTemplate template = new ModularShipTemplate(shipDesignSelectedUnitType.Immutable.Type,
            new ForegroundObjectType[this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length]);
        this.CheckForControlUpdatesFromDesignSelectionChange(template, false);
        this.targetDesignForSavingOrDeleting = template;
        this.templateButtonSet.AddSelectedItem(null);
        this.designNameTextbox.SetText("");
        this.designAbbreviationTextbox.SetText("");
    }

    /// <summary>
    /// Returns true with nothing sent when there is no working design or target. A blank name or
    /// abbreviation shows a popup and returns false. Otherwise the texts go into the working
    /// design, which replaces the target in a settings copy, or is appended when the target is not
    /// stored, and the copy is sent.
    /// </summary>
    private bool ApplyShipDesignChanges()
    {
        if (this.shipDesignSelectedDesign == null)
            return true;
        if (this.targetDesignForSavingOrDeleting == null)
            return true; //shouldn't ever happen
        string name = this.designNameTextbox.GetText();
        string abbr = this.designAbbreviationTextbox.GetText();
        if (name == "" || abbr == "")
        {
            Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotSaveWithBlankStrings"));
            return false;
        }
        shipDesignSelectedDesign.DisplayName = name;
        shipDesignSelectedDesign.Abbreviation = abbr;
        PlayerGalaxySettings newSettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
            .WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();
        List<PlayerShipDesign> origDesignList = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
            .WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.ShipDesigns;
        List<PlayerShipDesign> designList = newSettings.ShipDesigns;
        bool foundMatch = false;
        for (int i = 0; i < origDesignList.Count; i++)
        {
            if (origDesignList[i].Design == this.targetDesignForSavingOrDeleting)
            {
                // The index from the original list is used on the copy, which relies on the copy
                // keeping the same order.
                designList[i].Design = this.shipDesignSelectedDesign;
                foundMatch = true;
                break;
            }
        }
        if (!foundMatch)
        {
            designList.Add(PlayerShipDesign.Create(this.shipDesignSelectedDesign));
        }

        GameCommand command = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
        command.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor),
            newSettings.SerializeToString());
        Game.Instance.RequestGameCommand(command);

        this.haveUnsavedDesignChanges = false;
        return true;
    }
    /// <summary>
    /// Opening a stored design edits a copy, so the stored one stays unchanged until saved. Null
    /// starts a new design, and either way the unsaved flag is cleared.
    /// </summary>
    private void CloseCurrentDesignAndOpenThisDesign(ModularShipTemplate Item)
    {
        if (Item == null)
        {
            this.TryToStartNewDesign();
        }
        else
        {
            this.CheckForControlUpdatesFromDesignSelectionChange(Item.GetCopy(), false);
            this.targetDesignForSavingOrDeleting = Item;
        }
        this.haveUnsavedDesignChanges = false;
    }

    /// <summary>
    /// True when every edited ship still present with attachment points and modules has the
    /// design's body type and one common owner, and that owner has the tech for the design. Missing
    /// ships are skipped, and none usable gives false.
    /// </summary>
    private bool CheckIfCanApplyDesignToShipBeingEdited(bool ShowErrorMessages)
    {
        if (this.shipDesignSelectedDesign == null)
            return false;
        if (this.fgObjectNumbersOfShipsBeingEdited.Count <= 0)
            return false;
        bool foundAtLeastOne = false;
        Player p = null;
        ForegroundObject o;
        for (int i = 0; i < this.fgObjectNumbersOfShipsBeingEdited.Count; i++)
        {
            o = Game.Instance.TryGetFgObject(this.fgObjectNumbersOfShipsBeingEdited[i]);
            if (o == null || o.UnitData.Immutable.ShipAttachmentPoints == null || o.Modules == null)
                continue;
            if (!(o.UnitData.Immutable.Type == shipDesignSelectedDesign.ParentShipType))
                return false; //all must be the same
            foundAtLeastOne = true;
            if (p == null)
                p = o.UnitData.Player;
            else if (p != o.UnitData.Player)
            {
                if( ShowErrorMessages )
                    Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignToShipsOfMultipleDifferentPlayers"));
                return false; //can't handle units being owned by different players
            }
            if (p != null)
                if (!p.GetHasTechForShipDesign(o.UnitData, shipDesignSelectedDesign))
                {
                    if (ShowErrorMessages)
                        Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignDueToMissingTech"));
                    return false;
                }
            // Every usable ship is checked, so all must share the type, owner and tech.
            continue;
        }
        if (!foundAtLeastOne)
            return false;
        if (p == null)
            return false;
        return true;
    }
    /// <summary>
    /// For each edited ship still present, clears its buy queue, then goes slot by slot. An empty
    /// slot gets the design's module queued; a different module is scrapped and the new one queued.
    /// Only slots present on both ship and design are visited. Returns true when any ship got
    /// commands.
    /// </summary>
    private bool ApplyDesignToShipBeingEdited()
    {
        if (this.shipDesignSelectedDesign == null)
            return false;
        if (this.fgObjectNumbersOfShipsBeingEdited.Count <= 0)
            return false;
        bool foundAtLeastOne = false;
        for (int i = 0; i < this.fgObjectNumbersOfShipsBeingEdited.Count; i++)
        {
            ForegroundObject o = Game.Instance.TryGetFgObject(this.fgObjectNumbersOfShipsBeingEdited[i]);
            if (o == null || o.UnitData.Immutable.ShipAttachmentPoints == null || o.Modules == null)
                continue;

            Player p = o.UnitData.Player;
            if (p == null)
                continue;

            // Clearing the queue first drops anything queued earlier, so only this design's
            // modules end up queued.
            GameCommand command = GameCommand.Create(GameCommandType.ClearBuyQueue, false);
            command.Fill(o.FGObjectNumber);
            Game.Instance.RequestGameCommand(command);

            for (int x = 0; x < o.Modules.Length && x < this.shipDesignSelectedDesign.ModuleTypes.Length; x++)
            {
                ForegroundObject m = o.Modules[x];
                ForegroundObjectType typeInSlot = this.shipDesignSelectedDesign.ModuleTypes[x];
                if (m == null)
                {
                    if (!(typeInSlot == ForegroundObjectType.None))
                    {
                        command = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                        command.Fill(o.FGObjectNumber, (int)typeInSlot, 1, 0, -1, 1, x);//queue it up for x being in this slot
                        Game.Instance.RequestGameCommand(command);
                    }
                }
                else if (m.UnitData.Immutable.Type != typeInSlot)
                {
                    // The old module is scrapped by its object number, sent as text, before the
                    // replacement is queued.
                    command = GameCommand.Create(GameCommandType.ScrapUnits, false);
                    command.Fill(m.FGObjectNumber.ToString());
                    Game.Instance.RequestGameCommand(command);

                    if (!(typeInSlot == ForegroundObjectType.None))
                    {
                        command = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                        command.Fill(o.FGObjectNumber, (int)typeInSlot, 1, 0, -1, 1, x);//queue it up for x being in this slot
                        Game.Instance.RequestGameCommand(command);
                    }
                }

                // Hero ships also get a SwitchHeroShip command carrying all the design's module
                // types as comma-separated ints; types 3, 0 and 7 give "3,0,7".
                if (o.UnitData.Immutable.IsHeroShip)
                {
                    ZenmevelCharacterBuffer heroBuffer = new ZenmevelCharacterBuffer();
                    for (int m1 = 0; m1 < this.shipDesignSelectedDesign.ModuleTypes.Length; m1++)
                    {
                        if (heroBuffer.GetLength() > 0)
                            heroBuffer.Add(',');
                        heroBuffer.Add((int)this.shipDesignSelectedDesign.ModuleTypes[m1]);
                    }
                    command = GameCommand.Create(GameCommandType.SwitchHeroShip, false);
                    command.Fill(o.UnitData.Player.Number, (int)o.UnitData.Immutable.Type,
                        heroBuffer.ToString());
                    Game.Instance.RequestGameCommand(command);
                }
            }
            foundAtLeastOne = true;
        }
        return foundAtLeastOne;
    }
    /// <summary>
    /// Checks to see if this design could possibly switch a player's hero to it
    /// </summary>
    private bool CheckIfHeroCanSwitchToDesign(bool ShowErrorMessages)
    {
        if (this.shipDesignSelectedDesign == null)
            return false;
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        //player must be alive in game to do this
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
            return false;
        //can't be the same ship they are already
        if (localPlayer.CurrentlySelectedHeroUnitType == this.shipDesignSelectedDesign.ParentShipType)
            return false;
        // The design's body must be a hero ship in the player's unit types and must differ from
        // the hero type currently selected.
        ForegroundUnitType upgradeUnit = localPlayer.UnitTypes[(int)this.shipDesignSelectedDesign.ParentShipType];
        if (!upgradeUnit.Immutable.IsHeroShip)
            return false;

        // The tech check uses the player's unit type for the design's body.
        if (!localPlayer.GetHasTechForShipDesign(
                localPlayer.UnitTypes[(int)this.shipDesignSelectedDesign.ParentShipType], this.shipDesignSelectedDesign))
        {
            if (ShowErrorMessages)
                Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignDueToMissingTech"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends one SwitchHeroShip command with the design's body type and module types as a
    /// comma-separated list. Returns true once the command is requested, whatever its outcome.
    /// </summary>
    private bool DoHeroSwitchToDesign()
    {
        if (this.shipDesignSelectedDesign == null)
            return false;
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);


        ZenmevelCharacterBuffer heroBuffer = new ZenmevelCharacterBuffer();
        for (int m1 = 0; m1 < this.shipDesignSelectedDesign.ModuleTypes.Length; m1++)
        {
            if (heroBuffer.GetLength() > 0)
                heroBuffer.Add(',');
            heroBuffer.Add((int)this.shipDesignSelectedDesign.ModuleTypes[m1]);
        }
        GameCommand command = GameCommand.Create(GameCommandType.SwitchHeroShip, false);
        command.Fill(localPlayer.Number, (int)this.shipDesignSelectedDesign.ParentShipType,
            heroBuffer.ToString());
        Game.Instance.RequestGameCommand(command);
        
        return true; //we requested it
    }


    /// <summary>
    /// True when any slot's module has an auto-upgrade type that is neither None nor the same type.
    /// Needs the same player roles and hero body as the hero switch.
    /// </summary>
    private bool CheckIfHeroHasAutoUpgradeAvailable(bool ShowErrorMessages)
    {
        if (this.shipDesignSelectedDesign == null || this.shipDesignSelectedDesign.ModuleTypes == null)
            return false;
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        //player must be alive in game to do this
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
            return false;
        
        ForegroundUnitType upgradeUnit = localPlayer.UnitTypes[(int)this.shipDesignSelectedDesign.ParentShipType];
        if (!upgradeUnit.Immutable.IsHeroShip)
            return false;

        for (int i = 0; i < this.shipDesignSelectedDesign.ModuleTypes.Length; i++)
        {
            ForegroundObjectType typeInSlot = this.shipDesignSelectedDesign.ModuleTypes[i];
            ForegroundObjectType upgradeType = upgradeUnit.GetAutoUpgradeModuleTypeForBaseModuleType(typeInSlot);
            if (typeInSlot == upgradeType || upgradeType == ForegroundObjectType.None)
                continue;

            return true;
        }

        return false;
    }
    /// <summary>
    /// Replaces each upgradeable module in the working design in place and redraws the slots. The
    /// stored design changes only when saved.
    /// </summary>
    private void DoAutoUpgrade()
    {
        if (this.shipDesignSelectedDesign == null || this.shipDesignSelectedDesign.ModuleTypes == null)
            return;
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        //player must be alive in game to do this
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent 
            && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
            return;
        
        ForegroundUnitType playerShip = localPlayer.UnitTypes[(int)this.shipDesignSelectedDesign.ParentShipType];
        if (!playerShip.Immutable.IsHeroShip)
            return;

        for (int i = 0; i < this.shipDesignSelectedDesign.ModuleTypes.Length; i++)
        {
            ForegroundObjectType typeInSlot = this.shipDesignSelectedDesign.ModuleTypes[i];
            ForegroundObjectType upgradeType = playerShip.GetAutoUpgradeModuleTypeForBaseModuleType(typeInSlot);
            if (typeInSlot == upgradeType || upgradeType == ForegroundObjectType.None)
                continue;

            this.shipDesignSelectedDesign.ModuleTypes[i] = upgradeType;
        }
        PopulateListOfSlotsForSelectedUnitType();
    }

    /// <summary>
    /// Opens the window on the design tab for these ships. The tab switch itself happens in the
    /// next pre-show, which reads externallyRequestedTab. Null or empty lists are ignored.
    /// </summary>
    public void ShowShipDesignFor(List<ForegroundObject> FGObjects)
    {
        if (FGObjects == null || FGObjects.Count <= 0)
            return;
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = PerPlayerControlsWindowTab.ShipDesign;
        this.SetShipDesignToWorkWithTheseShips(FGObjects);
    }
    /// <summary>
    /// Stores object numbers only, and raises the flag so the next populate loads the first ship's
    /// modules.
    /// </summary>
    private void SetShipDesignToWorkWithTheseShips(List<ForegroundObject> FGObjects)
    {
        this.fgObjectNumbersOfShipsBeingEdited.Clear();

        for (int i = 0; i < FGObjects.Count; i++)
            this.fgObjectNumbersOfShipsBeingEdited.Add(FGObjects[i].FGObjectNumber);
        this.firstPopulateSinceSetToEditExistingShip = true;
        //that's all the special logic needed since this is done on show anyway
    }



    /// <summary>
    /// Opens the window on the champion unlock tab. The list is only checked for being non-empty.
    /// </summary>
    public void ShowChampionUnlocks(List<ForegroundObject> FGObjects)
    {
        if (FGObjects == null || FGObjects.Count <= 0)
            return;
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = PerPlayerControlsWindowTab.ChampionUnlocks;
    }


    /// <summary>
    /// Passes on the fill's result: false means no hero module passed the filters.
    /// </summary>
    private bool PopulateChampionUnlocksControlsForNewShow()
    {
        if (!this.PopulateChampionUnlocksUnitTypes())
            return false;
        return true;
    }
    /// <summary>
    /// Lists hero module types from the player's unit types. A locked module is shown unless it is
    /// hidden until unlocked or its prerequisite tech needs another tech the player lacks. An
    /// unlocked one is skipped when a superseding tech exists. The size and usable-by toggles
    /// filter further.
    /// </summary>
    private bool PopulateChampionUnlocksUnitTypes()
    {
        Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        this.championUnlocksButtonSet.ClearItems();
        ForegroundUnitType[] allShips = player.UnitTypes;
        for (int i = 0; i < allShips.Length; i++)
        {
            ForegroundUnitType unitType = allShips[i];
            if (unitType == null)
                continue;
            if (!unitType.Immutable.SpecialModuleType.GetIsHeroType())
                continue;
            
            if (!unitType.Immutable.GetDoesPlayerHavePrerequisite(player))
            {
                if (unitType.Immutable.DoNotShowUnlessUnlocked)
                    continue;
                Tech techPrerequisite = DatabaseContent.TechPrototypes[(int)unitType.Immutable.Prerequisite];
                if (techPrerequisite.Prerequisite != TechType.None)
                    if (!player.UnlockedTechTypes.Contains(techPrerequisite.Prerequisite))
                        continue;//it requires another unredeemed module
            }
            else
            {//they have it, is there a better version?  Is it redeemed yet?
                if (unitType.Immutable.HeroModulesOnly_GetSupersedingTech() != null)
                    continue;
            }

            // Unchecking a size toggle hides modules of that special module type: HeroSmall for
            // light hardpoints, HeroLarge for heavy.
            if (!this.showLightHardpointModulesToggle.GetIsOn())
                if (unitType.Immutable.SpecialModuleType == SpecialModuleType.HeroSmall)
                    continue;
            if (!this.showHeavyHardpointModulesToggle.GetIsOn())
                if (unitType.Immutable.SpecialModuleType == SpecialModuleType.HeroLarge)
                    continue;
            
            
            if( !this.GetIsModuleUsableByAnyOf(unitType.Immutable.Type,
                    this.showHumanUsableModulesToggle.GetIsOn(),
                    this.showZenithUsableModulesToggle.GetIsOn(),
                    this.showNeinzulUsableModulesToggle.GetIsOn(),
                    this.showSpireUsableModulesToggle.GetIsOn()) )
                continue;

            this.championUnlocksButtonSet.AddItem(unitType);
        }
        if (this.championUnlocksButtonSet.GetItems().Count <= 0)
            return false;
        return true;
    }
    /// <summary>
    /// True when any checked hero battleship has a slot that allows the module. With all four
    /// toggles off, nothing passes.
    /// </summary>
    private bool GetIsModuleUsableByAnyOf(ForegroundObjectType ModuleType, bool CheckHumans, bool CheckZenith,
        bool CheckNeinzul, bool CheckSpire)
    {
        if (CheckHumans)
            if (this.GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroHumanBattleship))
                return true;
        if (CheckZenith)
            if (this.GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroZenithBattleship))
                return true;
        if (CheckNeinzul)
            if (this.GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroNeinzulBattleship))
                return true;
        if (CheckSpire)
            if (this.GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroSpireBattleship))
                return true;
        return false;
    }
    /// <summary>
    /// Uses the database unit type rather than the player's, and scans every attachment point of
    /// that base ship.
    /// </summary>
    private bool GetIsModuleUsableBy(ForegroundObjectType ModuleType, ForegroundObjectType ShipType)
    {
        ForegroundUnitTypeImmutable baseShip = DatabaseContent.UnitTypes[(int)ShipType].Immutable;
        ShipAttachmentPoint point;
        for (int i = 0; i < baseShip.ShipAttachmentPoints.Length; i++)
        {
            point = baseShip.ShipAttachmentPoints[i];
            //we do not check for direct prerequisites, as this will only ever call with module cards they have already
            if (Configuration.ArrayContains(point.AllowedObjectTypes, ModuleType))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes the list that depends on unlocked techs for whichever of the two tabs is showing.
    /// </summary>
    public void NotifyOfNewlyUnlockedTech()
    {
        if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            this.PopulateModulesAvailableForSelectedSlot();
        }
        if (this.currentTab == PerPlayerControlsWindowTab.ChampionUnlocks)
        {
            this.PopulateChampionUnlocksControlsForNewShow();
        }
    }
    /// <summary>
    /// A visible window is asked to reopen on the same tab, and NeedsPreShow is raised with it.
    /// SubclassPreRender consumes the refresh flag when the design tab is showing.
    /// </summary>
    public void NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer()
    {
        if( this.ShouldBeDrawnNextGUIFrame )
            this.externallyRequestedTab = this.currentTab;//keep us on the tab we were already on, since we need to redo all our controls
        this.NeedsPreShow = true;
        //to refresh the ship designs tab, if it was on that
        this.NeedToRefreshShipDesignTabDueToReceivedGameCommand = true;
    }
    #endregion

    #region Helper methods


    /// <summary>
    /// The key is the prefix plus the enum name, for example TernarySetting_OverrideOn.
    /// </summary>
    public string GetDisplayValueForTernarySetting(TernarySetting Item, bool IsForExpandedList)
    {
        return Language.Current.GetValue("TernarySetting_" + Item.ToString());
    }

    /// <summary>
    /// Runs ConfirmDelegate at once when IsForPreShow is true or the current tab has no unsaved
    /// edits. Otherwise it shows a confirm popup and returns. On confirm the tab's controls are
    /// first reset from saved values (design data is cleared after instead), then ConfirmDelegate
    /// runs. On cancel only CancelDelegate runs.
    /// </summary>
    private void CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(ZenmevelButtonClickDelegate ConfirmDelegate, ZenmevelButtonClickDelegate CancelDelegate, bool IsForPreShow, bool DoNotNeedToClearShipDesignData)
    {
        if (!IsForPreShow)
        {
            switch (this.currentTab)
            {
                case PerPlayerControlsWindowTab.ShipDesign:
                    // On the design tab the unsaved flag decides. On confirm the delegate runs
                    // first, then the flag clears and, unless told not to, all design data is
                    // dropped.
                    if (this.haveUnsavedDesignChanges)
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmAbandonUnsavedChanges"),
                        delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (ConfirmDelegate != null)
                                ConfirmDelegate();
                            this.haveUnsavedDesignChanges = false;
                            if (!DoNotNeedToClearShipDesignData)
                            {
                                this.ClearAllShipDesignRelatedData();
                            }
                        }, delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                                CancelDelegate();
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.Global:
                    // Compares the controls, translated into a settings object, with the stored
                    // settings, ignoring ship designs.
                    PlayerGalaxySettings currentForm = this.TranslateGlobalControlsIntoSettingsObject();
                    PlayerGalaxySettings saveFom = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
                        .WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings;
                    if (currentForm.GetHasNonShipDesignDifferencesWith(saveFom))
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("Global_ConfirmAbandonUnsavedChanges"),
                        delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            this.TranslateGlobalSettingsIntoControls(Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                            if (ConfirmDelegate != null)
                                ConfirmDelegate();
                        }, delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                                CancelDelegate();
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.PerPlanet:
                    PlayerPlanetSettings perPlanetForm = this.TranslatePerPlanetControlsIntoSettingsObject();
                    // An invalid planet selection has nothing to compare. A planet without stored
                    // settings is compared with defaults.
                    if (perPlanetForm != null)
                    {
                        PlayerPlanetSettings perPlanetSave;
                        if (!Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)
                            .PerPlanetSettings.TryGetValue(this.planetNumberSelect.GetSelectedItem(), out perPlanetSave)
                            || perPlanetSave == null)
                            perPlanetSave = new PlayerPlanetSettings();
                        if (perPlanetForm.GetHasNonShipDesignDifferencesWith(perPlanetSave))
                        {
                            ConfirmPopup.Instance.Show(Language.Current.GetValue("PerPlanet_ConfirmAbandonUnsavedChanges"),
                            delegate
                            {
                                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                                this.PopulatePerPlanetControlsFromCurrentlySelectedPlanet();
                                if (ConfirmDelegate != null)
                                    ConfirmDelegate();
                            }, delegate
                            {
                                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                                if (CancelDelegate != null)
                                    CancelDelegate();
                            });
                            return;
                        }
                    }
                    break;
                case PerPlayerControlsWindowTab.PerControlGroup:
                    PlayerControlGroupSettings perControlGroupForm = this.TranslatePerControlGroupControlsIntoSettingsObject();
                    // The stored group settings are read by the selected number, 0 to 9.
                    PlayerControlGroupSettings perControlGroupSave = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType
                        .WhichPlayerIsThisProcessShowingTheUIFor).PerControlGroupSettings[this.controlGroupNumberSelect.GetSelectedItem()];
                    if (perControlGroupForm.GetHasNonShipDesignDifferencesWith(perControlGroupSave))
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("PerControlGroup_ConfirmAbandonUnsavedChanges"),
                        delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            this.PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();
                            if (ConfirmDelegate != null)
                                ConfirmDelegate();
                        }, delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                                CancelDelegate();
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.Allies:
                    // Each ally toggle is compared with the enclave faction's live flag. Confirm
                    // reloads them through TranslateGlobalSettingsIntoControls.
                    bool factionSettingsOutOfSync = false;
                    if (this.enclavesAllowedToDefendHomeworldToggle.GetIsOn()
                        != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld)
                        factionSettingsOutOfSync = true;
                    if (this.enclavesAllowedToDefendOtherPlanetsToggle.GetIsOn()
                        != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets)
                        factionSettingsOutOfSync = true;
                    if (this.enclavesAllowedToAssistAttacksToggle.GetIsOn()
                        != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks)
                        factionSettingsOutOfSync = true;
                    if (this.enclavesAllowedToAttackIndependentlyToggle.GetIsOn()
                        != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently)
                        factionSettingsOutOfSync = true;

                    if (factionSettingsOutOfSync)
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("Allies_ConfirmAbandonUnsavedChanges"),
                        delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            this.TranslateGlobalSettingsIntoControls(Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                            if (ConfirmDelegate != null)
                                ConfirmDelegate();
                        }, delegate
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                                CancelDelegate();
                        });
                        return;
                    }
                    break;
            }
        }
        // Reached when no prompt was needed, including every pre-show call.
        if (ConfirmDelegate != null)
            ConfirmDelegate();
    }
    #endregion
}
