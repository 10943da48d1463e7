/*
 * Builds and runs the single shared lobby settings window, whose five tabs of dropdowns, toggles
 * and spinner sets edit the game options and drive lobby map generation. SubclassInit creates
 * every control once and files it under a tab. SubclassPreShow fills the controls from the saved
 * GameSettings, and ReadControlsIntoOptions copies them back into Game.Instance.Options, on the
 * host only. A control change takes one of two paths: GenericSomethingGameImpactingChangedMethod
 * applies and broadcasts it at once, while HandleChangeToMapGenerationImpactingOption starts a
 * two-pass countdown that SubclassPreRender runs down before it applies the change and regenerates
 * the map. The static temp lists, tempExpansions above all, carry the current expansion filter
 * between the Initialize*List methods, so that list has to be rebuilt before those methods run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// One instance serves every lobby, because SubclassReinitializeForNewGame is blank. Accessibility,
/// counters and control selections therefore carry over between lobbies unless SubclassPreShow
/// repopulates them.
/// </summary>
public class LobbyOptions : AbstractZenmevelWindow {

    //-------------------
    public static LobbyOptions Instance = new LobbyOptions();
    //-------------------
    private LobbyOptions() : base( WindowOrderTier.Bottom ) {
		// The constructor is private and the static Instance field is the only construction site.
		// The window sits in the bottom tier and cannot be dragged.
		IsPaletteStyleWindow = true;
		AllowsDragging = false;
		ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
	}
    //-------------------
    // Tab Buttons
    private LobbyOptionsWindowTab currentTab = LobbyOptionsWindowTab.Map;
    /// <summary>
    /// Indexed by (int)LobbyOptionsWindowTab, so its size comes from the Length member.
    /// SubclassInit fills one button per tab, and SwitchToTab restyles them by the same index.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)LobbyOptionsWindowTab.Length];
    /// <summary>
    /// Maps each tab to the controls that SwitchToTab hides and shows. Controls not added through
    /// AddControlToCurrentTab, such as the tab buttons and the blank spacer labels, keep their
    /// visibility on every tab.
    /// </summary>
    private Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// Only matters during SubclassInit: StartAddingControlsToTab sets it, and
    /// AddControlToCurrentTab files each new control under it.
    /// </summary>
    private LobbyOptionsWindowTab tabCurrentlyAddingControlsTo = LobbyOptionsWindowTab.Map; 

    // Map Tab
    public ZenmevelSingleSelectDropdown<TextScenario> LobbySetupScriptSelect = null;
    /// <summary>
    /// Items come from Configuration.ValidPlanetCounts. The selected count is read straight from
    /// this control whenever the map is generated, never through ReadControlsIntoOptions.
    /// </summary>
    public ZenmevelSingleSelectDropdown<int> NumberOfPlanetsSelect = null;
    public ZenmevelSingleSelectDropdown<MapStyleEntry> MapStyleSelect = null;
    public ZenmevelSingleSelectDropdown<CampaignTypeData> CampaignTypeSelect = null;
    /// <summary>
    /// Holds the seed as text. It is validated as an integer from 0 to 2000000000 and parsed with
    /// Convert.ToInt32 each time the map is generated.
    /// </summary>
    public ZenmevelTextbox MapSeedTextbox = null;
    public ZenmevelButton GenerateMapButton = null;
    public ZenmevelButton GenerateNewMapSeedButton = null;
    public ZenmevelButton UntangleMapButton = null;
    /// <summary>
    /// Starts with no items. InitializeExpansionsList later fills it with the available expansions
    /// and selects all of them.
    /// </summary>
    public ZenmevelButtonToggleSet<Expansion> EnabledExpansionsToggleSet = null;

    // Ships Tab
    public ZenmevelSingleSelectDropdown<ShipDifficultyData> ShipDifficultySelect = null;
    public ZenmevelButtonToggleSet<OptionalShipCategoryData> OptionalShipCategoryToggleSet = null;

    // Game Options Tab
    public ZenmevelSingleSelectDropdown<CombatStyleData> CombatStyleSelect = null;
    public ZenmevelSingleSelectDropdown<UnitCapScaleData> UnitCapScaleSelect = null;
    public ZenmevelSingleSelectDropdown<PerformanceModeData> PerformanceModeSelect = null;
    public ZenmevelSingleSelectDropdown<FogOfWarTypeData> FogOfWarTypeSelect = null;
    public ZenmevelToggle EnableCheatsToggle = null;
    public ZenmevelToggle ShowUnexploredPlanetsToggle = null;
    
    // AI Options Tab
    public ZenmevelButtonSpinnerSet<AIMinorFactionData> MinorFactionToggleSet = null;
    public ZenmevelButtonToggleSet<AIModifierData> AIModifierToggleSet = null;
    public ZenmevelSingleSelectDropdown<int> AutoAIProgressAmountSelect = null;
    public ZenmevelSingleSelectDropdown<int> AutoAIProgressIntervalSelect = null;

    // AI Plots Tab
    public ZenmevelButtonSpinnerSet<AIPlotData> FirstAIPlayerPlotsToggleSet = null;
    public ZenmevelButtonSpinnerSet<AIPlotData> SecondAIPlayerPlotsToggleSet = null;

    //-------------------
    private LobbySettingAccessibility accessibility_MinorFactions = LobbySettingAccessibility.Normal;
    private LobbySettingAccessibility accessibility_AIModifiers = LobbySettingAccessibility.Normal;
    private LobbySettingAccessibility accessibility_AutoAIP = LobbySettingAccessibility.Normal;
    private LobbySettingAccessibility accessibility_FirstPlayerAIPlots = LobbySettingAccessibility.Normal;
    private LobbySettingAccessibility accessibility_SecondPlayerAIPlots = LobbySettingAccessibility.Normal;

    //-------------------
    public bool NeedToPopulateControlsFromSettings = true;
    /// <summary>
    /// Both flags are cleared by PerformPreGUILogic when the lobby is left. SubclassPreShow sets
    /// the first one and SubclassPreRender sets the second.
    /// </summary>
    public bool HasInitializedSinceLastNonDraw = false;
    public bool HasDrawnSinceLastNonDraw = false;
    //-------------------
    public bool NeedToPopulateOptionsFromControls = true;
    /// <summary>
    /// Stored by the public GenerateMap and passed on to the MapGenerator. It is also compared
    /// there to spot a repeated request.
    /// </summary>
    private bool IsFirstOnClient = false;
    /// <summary>
    /// Counts the pre-render passes left before GenerateMapNow runs. GenerateMap sets it to 2 and
    /// SubclassPreRender decrements it, so generation happens when it reaches 0, for example 2,
    /// then 1, then 0 and generate.
    /// </summary>
    private int NeedsMapGenerationCounter = 0;
    /// <summary>
    /// The same kind of countdown, for HandleChangeToMapGenerationImpactingOptionNow. Each new
    /// change resets it to 2, so a burst of changes inside two passes is applied once.
    /// </summary>
    private int ChangeToMapGenerationImpactingOptionCounter = 0;
    /// <summary>
    /// Names the section ReadControlsIntoOptions reads when the pending countdown expires.
    /// HandleChangeToMapGenerationImpactingOption merges later requests into it.
    /// </summary>
    private LobbyReadControlsIntoOptionsType NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.None;

    //-------------------
    private static readonly List<Expansion> tempExpansions = new List<Expansion>();
    private static readonly List<MapStyleEntry> tempMapStyleEntries = new List<MapStyleEntry>();
    private static readonly List<CampaignTypeData> tempCampaignTypeDatas = new List<CampaignTypeData>();

    /// <summary>
    /// Holds pairs of faction type and intensity, captured from the spinner set before its items
    /// are replaced, so that InitializeMinorFactionList can restore them afterwards.
    /// </summary>
    private static readonly List<AIMinorFactionData> tempMinorFactions = new List<AIMinorFactionData>();
    private static readonly List<Pair<AIMinorFaction,int>> tempPreviousMinorFactions = new List<Pair<AIMinorFaction,int>>();

    /// <summary>
    /// The same capture, done for each AI player's plot spinner set. tempAIPlots is the item list
    /// both plot spinner sets share.
    /// </summary>
    private static readonly List<Pair<AIPlot, int>> tempPreviousFirstPlayerAIPlots = new List<Pair<AIPlot, int>>();
    private static readonly List<Pair<AIPlot, int>> tempPreviousSecondPlayerAIPlots = new List<Pair<AIPlot, int>>();
    private static readonly List<AIPlotData> tempAIPlots = new List<AIPlotData>();
    //-------------------
    protected override void SubclassReinitializeForNewGame() {
        //Intentionally blank - this window re-used across multiple lobbies
    }
    //-------------------
    private void SwitchToTab(LobbyOptionsWindowTab NewTab, bool IsForPreShow) {
        // IsForPreShow forces the restyle and the show/hide pass even when NewTab is already
        // current, so SubclassPreShow reapplies them to the Map tab every time the window opens.
        if( this.currentTab != NewTab || IsForPreShow ) {
            // The outgoing button is reset to its default colour and style before currentTab
            // changes, because after the assignment the index points at the new tab.
            tabButtons[(int)currentTab].RevertTextColorToDefault();
            tabButtons[(int)currentTab].Style = null;

            this.currentTab = NewTab;
            tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
            tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

            // All tabs' controls are hidden first and only then is the new tab's list shown, so
            // the final visibility does not depend on which tab was current before.
            HideAllTabSpecificElements();

            //HACK: To solve an issue with the dropdown remaining inactive and just hovering in an empty area when changing tabs
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();

            ShowElementsForTab( this.currentTab );
        }
    }
    //-------------------
    private void StartAddingControlsToTab(LobbyOptionsWindowTab Tab ) {
        // Called once per tab in SubclassInit, before that tab's controls are added. Creating the
        // list here lets AddControlToCurrentTab index tabSpecificControls without a key check.
        tabCurrentlyAddingControlsTo = Tab;

        //Inefficient, sure, but since it's only for initial loading, who cares?
        if( !tabSpecificControls.ContainsKey( tabCurrentlyAddingControlsTo ) )
            tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );

        // Each tab begins a new alternate content inside the BeginUnionedArea block of
        // SubclassInit.
        StartNewAlternateContentForUnionedArea();
    }
    //-------------------
    private void AddControlToCurrentTab(AbstractZenmevelControl Control) {
        // Throws KeyNotFoundException if StartAddingControlsToTab has not yet run for
        // tabCurrentlyAddingControlsTo.
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    //-------------------
    private void HideAllTabSpecificElements() {
        foreach( KeyValuePair<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> pair in tabSpecificControls ) {
            foreach( AbstractZenmevelControl ctrl in pair.Value ) {
                ctrl.IsVisible = false;
            }
        }
    }
    //-------------------
    private void ShowElementsForTab(LobbyOptionsWindowTab Tab) {
        // Relies on every tab having a list. That holds because SubclassInit calls
        // StartAddingControlsToTab for all five; a tab without a list would throw
        // KeyNotFoundException here.
        List<AbstractZenmevelControl> elements = tabSpecificControls[Tab];
        foreach( AbstractZenmevelControl ctrl in elements ) {
            ctrl.IsVisible = true;
        }
    }
    //-------------------
    public LobbySettingAccessibility Accessibility_MinorFactions {
        get { return accessibility_MinorFactions; }
        // The setter stores the value, enables the spinner set only for Normal, and suppresses its
        // selected-item highlight for every other value. It dereferences MinorFactionToggleSet,
        // which stays null until SubclassInit creates it.
        set {
            accessibility_MinorFactions = value;
            MinorFactionToggleSet.IsEnabled = accessibility_MinorFactions == LobbySettingAccessibility.Normal;
            MinorFactionToggleSet.SuppressHighlightStyleForSelectedItems = accessibility_MinorFactions != LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AIModifiers {
        get { return accessibility_AIModifiers; }
        // Same pattern as Accessibility_MinorFactions, applied to the AI modifier toggle set.
        set {
            accessibility_AIModifiers = value;
            AIModifierToggleSet.IsEnabled = accessibility_AIModifiers == LobbySettingAccessibility.Normal;
            AIModifierToggleSet.SuppressHighlightStyleForSelectedItems = accessibility_AIModifiers != LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AutoAIP {
        get { return accessibility_AutoAIP; }
        // Only IsEnabled changes here, on both auto AI progress dropdowns. Their label and tooltip
        // masking comes from delegates in SubclassInit, which read this property each time they
        // draw.
        set {
            accessibility_AutoAIP = value;
            AutoAIProgressAmountSelect.IsEnabled = accessibility_AutoAIP == LobbySettingAccessibility.Normal;
            AutoAIProgressIntervalSelect.IsEnabled = accessibility_AutoAIP == LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_FirstPlayerAIPlots {
        get { return accessibility_FirstPlayerAIPlots; }
        // Same pattern as the minor faction property, applied to the first AI player's plot
        // spinner set; the setter below does the same for the second.
        set {
            accessibility_FirstPlayerAIPlots = value;
            FirstAIPlayerPlotsToggleSet.IsEnabled = accessibility_FirstPlayerAIPlots == LobbySettingAccessibility.Normal;
            FirstAIPlayerPlotsToggleSet.SuppressHighlightStyleForSelectedItems = accessibility_FirstPlayerAIPlots != LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_SecondPlayerAIPlots {
        get { return accessibility_SecondPlayerAIPlots; }
        set {
            accessibility_SecondPlayerAIPlots = value;
            SecondAIPlayerPlotsToggleSet.IsEnabled = accessibility_SecondPlayerAIPlots == LobbySettingAccessibility.Normal;
            SecondAIPlayerPlotsToggleSet.SuppressHighlightStyleForSelectedItems = accessibility_SecondPlayerAIPlots != LobbySettingAccessibility.Normal;
        }
    }
    //-------------------
    protected override void SubclassInit() {
        // Tab buttons
        BeginRow();
            // Creates one button per tab below Length. The label key is the tab name plus "Tab",
            // so Map looks up MapTab.
            for( LobbyOptionsWindowTab tab = LobbyOptionsWindowTab.Map; (int)tab < (int)LobbyOptionsWindowTab.Length; tab++ ) {
                // A per-iteration copy is captured by the click delegate. A for loop's variable is
                // shared across iterations, so capturing tab itself would give every button the
                // final value, Length.
                LobbyOptionsWindowTab tabForDelegate = tab;
                tabButtons[(int)tab] = AddButton(120, 26, Language.Current.GetValue(tab.ToString() + "Tab"), delegate() { SwitchToTab( tabForDelegate, false ); } );
            }
        EndRow();
        EndLayoutHorizontalSectionAndStartAnother();

        // Controls from here up to EndUnionedArea belong to the shared tab area; the row of tab
        // buttons above stays outside it.
        BeginUnionedArea();
            //Map tab
        StartAddingControlsToTab(LobbyOptionsWindowTab.Map);

        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("LobbySetupScriptSelect")));
            // A null selection is the None entry added by InitializeLobbySetupScriptList. On the
            // host it only restores normal accessibility and schedules a full reread with map
            // regeneration.
            AddControlToCurrentTab(LobbySetupScriptSelect = AddSingleSelect<TextScenario>( 150, 26, null, delegate(TextScenario NewSelection, TextScenario OldSelection) {
                if (NewSelection == null) {
                    if (Game.Instance.IsGameHostNonSim) {
                        this.SetAllAccessibilityToNormal();
                        this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.All);
                    }
                    return;
                }
                if ( Game.Instance.IsGameHostNonSim ) {
                    try {
                        // Accessibility is reset before the scenario operations, so they run
                        // against Normal accessibility rather than the previous scenario's.
                        this.SetAllAccessibilityToNormal();

                        NewSelection.ExecuteStartOfScenarioOperations();

                        // After the scenario operations, an All request schedules a full read and
                        // a map regeneration. The AI control sets at indexes 0 and 1 are then told
                        // their player changed, which requires both to exist.
                        this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.All);
                        
                        LobbyPlayer.Instance.AIPlayerControlSets[0].HandleChangeToAIPlayer();
                        LobbyPlayer.Instance.AIPlayerControlSets[1].HandleChangeToAIPlayer();
                    } catch (Exception e) {
                        // An exception from the scenario or the later steps is logged here and
                        // goes no further than this change handler.
                        ZenmevelDebugging.ZenmevelDebugLog(e);
                    }
                }
            }, delegate(TextScenario Item, bool IsForExpandedList) {
                // Null shows the localized none text, in both the closed dropdown and the expanded
                // list.
                if (Item == null)
                    return Language.NoneSelected;
                else
                    return Item.Name;
            }) );
            LobbySetupScriptSelect.SetItemMouseoverDelegate(delegate(TextScenario Item) {
                // A tooltip is added only when no dropdown is expanded or this one is. Hovering
                // over this control while another dropdown's list is open adds nothing; the other
                // dropdowns below use the same check.
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == LobbySetupScriptSelect) {
                    ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
                    buffer.Add(Language.Current.GetValue("TLobbySetupScript"));
                    buffer.Add("\n");
                    buffer.Add(Language.Current.GetValue("DLobbySetupScript"));
                    if (Item != null)
                        buffer.Add("\n\n").Add(Item.Description);
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(buffer.ToString(), TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();
            
        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("NumPlanets") ));
            AddControlToCurrentTab(NumberOfPlanetsSelect = AddSingleSelect<int>(150, 26, Configuration.ValidPlanetCounts, delegate(int NewSelection, int OldSelection) {
                // None reads no control section into the options. The planet count is taken
                // straight from this control when the countdown regenerates the map.
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
            }, null));
            NumberOfPlanetsSelect.SetItemMouseoverDelegate(delegate(int Item) {
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == NumberOfPlanetsSelect) {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TNumPlanets") + "\n" + Language.Current.GetValue("DNumPlanets"), TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();
        
        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("MapStyle")));
            AddControlToCurrentTab(MapStyleSelect = this.AddSingleSelect<MapStyleEntry>(150, 26, null, delegate(MapStyleEntry NewSelection, MapStyleEntry OldSelection) {
                // Basics includes the map style, so the new style reaches the options before the
                // scheduled regeneration.
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
            }, null));
            MapStyleSelect.SetItemMouseoverDelegate(delegate(MapStyleEntry Item) {
                if( ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == MapStyleSelect ) {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapStyle") + "\n" + Language.Current.GetValue("DMapStyle") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();

        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("CampaignType")));
            AddControlToCurrentTab(CampaignTypeSelect = this.AddSingleSelect<CampaignTypeData>(150, 26, null, delegate(CampaignTypeData NewSelection, CampaignTypeData OldSelection) {
                // Basics also copies the campaign selection into options.Campaign, falling back to
                // Conquest when nothing is selected.
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
            }, null));
            CampaignTypeSelect.SetItemMouseoverDelegate(delegate(CampaignTypeData Item) {
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == CampaignTypeSelect) {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TCampaignType") + "\n" + Language.Current.GetValue("DCampaignType") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();
        
        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("MapSeed")));
            // The seed box has no change handler. An edited seed takes effect the next time the
            // map is regenerated, for example by Generate Map or by another map-impacting change.
            AddControlToCurrentTab(MapSeedTextbox = AddTextbox( 150, 26, "" ));
            MapSeedTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
            MapSeedTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Textbox) {
                return 0;
            };
            MapSeedTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Textbox) {
                return 2000000000;
            };
            MapSeedTextbox.SetMouseoverDelegate(delegate() {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapSeed") + "\n" + Language.Current.GetValue("DMapSeed"), TooltipLinePriorityType.Normal);
            });
          
        EndRow();
            // Generate Map reads no option section. It only schedules regeneration, which takes
            // the seed, planet count, style and campaign directly from the controls.
            GenerateMapButton = AddButton(272, 26, Language.Current.GetValue("GenerateMap"), delegate() {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
            });
            AddControlToCurrentTab(GenerateMapButton);

        // The next two buttons form a second column of the Map tab.
        EndLayoutColumnAndStartAnother();

            GenerateNewMapSeedButton = AddButton(100, 112, Language.Current.GetValue("NewSeed"), delegate () {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // The new seed is written into the textbox before the Basics request, so the
                // scheduled regeneration reads it from the box.
                MapSeedTextbox.SetText( Configuration.NonSimRandom.Next( 1, 2000000000 ).ToString() );
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
            });
            AddControlToCurrentTab(GenerateNewMapSeedButton);
            UntangleMapButton = AddButton(100, 26, Language.Current.GetValue("Untangle"), delegate () {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // The same button starts or stops untangling, depending on whether untangling is
                // running. SubclassPreRender changes its caption to match on every pass.
                if (MapUntangling.IsUntanglingRunningNow) {
                    MapUntangling.StopUntanglingMap();
                } else {
                    MapUntangling.StartUntanglingMap(-1);
                }
            });
            AddControlToCurrentTab(UntangleMapButton);
            UntangleMapButton.SetMouseoverDelegate(delegate () {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("UntangleTooltip"), TooltipLinePriorityType.Normal);
            });
        EndLayoutColumnAndStartAnother();

        // This label and toggle set are added outside any row, so they stack in the third column.
        AddControlToCurrentTab(AddLabel(250, 20, Language.Current.GetValue("Expansions")));
        AddControlToCurrentTab(EnabledExpansionsToggleSet = AddButtonToggleSet<Expansion>(250, 156, ZenmevelSize.Create(250, 26), null, delegate(Expansion Item, bool IsDoubleClick) {
                // EnabledExpansions causes the widest rebuild in ReadControlsIntoOptions: every
                // list filtered by expansion is recomputed from the new set.
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.EnabledExpansions);
            }, delegate(Expansion Item) {
                // The label key embeds the enum's integer value, so an expansion with value 2
                // reads Expansion2NamePart.
                return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("Expansion" + (int)Item + "NamePart"));
            }));
        EnabledExpansionsToggleSet.SetItemMouseoverDelegate(delegate(Expansion Item) {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TExpansions") + "\n" + Language.Current.GetValue("DExpansions"), TooltipLinePriorityType.Normal);
        });

        // Ships tab
        StartAddingControlsToTab(LobbyOptionsWindowTab.Ships);
        BeginRow();
            AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("AvailableShips")));
            AddControlToCurrentTab(ShipDifficultySelect = this.AddSingleSelect<ShipDifficultyData>(150, 26, null, delegate(ShipDifficultyData NewSelection, ShipDifficultyData OldSelection) {
                    // Basics copies the chosen difficulty into options.AvailableShips before the
                    // map is regenerated.
                    this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
                }, delegate(ShipDifficultyData Item, bool IsForExpandedList) {
                    return Item.Text;
                }));
            
            ShipDifficultySelect.SetItemMouseoverDelegate( delegate(ShipDifficultyData Item) {
                string extra;
                // Simple and Normal list the ship types they allow, leaving out any that
                // IsTriangleOrBonusShipTypeDisabled reports. Every other difficulty gets an empty
                // extra string.
                switch (Item.Type) {
                    case ShipDifficulty.Simple:
                        StringBuilder whichShipTypes = new StringBuilder();
                        foreach (ShipType type in DatabaseContent.SimpleShipTypeList) {
                            if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(type, true, true))
                                continue;

                            whichShipTypes.AppendLine(" - " + ShipTypeData.Dictionary[(int)type].Name);
                        }
                        extra = "\n\n" + whichShipTypes.ToString();
                        break;
                    case ShipDifficulty.Normal:
                        whichShipTypes = new StringBuilder();
                        foreach (ShipType type in DatabaseContent.ComplexShipTypeList) {
                            if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(type, true, true))
                                continue;

                            whichShipTypes.AppendLine(" - " + ShipTypeData.Dictionary[(int)type].Name);
                        }
                        extra = "\n\n" + whichShipTypes.ToString();
                        break;
                    default:
                        extra = "";
                        break;
                }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAvailShips") + "\n" + Language.Current.GetValue("DAvailShips") + "\n\n" + Item.Text + "\n" + Item.Description + extra, TooltipLinePriorityType.DropdownItem);
                });

        EndRow();

        // Items are fixed here from OptionalShipCategoryData.List, unlike the sets that receive
        // their items later. An OptionalShipCategories read rewrites every Has* flag from the
        // whole selection.
        AddControlToCurrentTab(OptionalShipCategoryToggleSet = AddButtonToggleSet<OptionalShipCategoryData>(360, 104, ZenmevelSize.Create(120, 26), OptionalShipCategoryData.List, delegate(OptionalShipCategoryData Item, bool IsDoubleClick) {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.OptionalShipCategories);
        }, delegate(OptionalShipCategoryData Item) {
            return ZenmevelGUIContent.GetNextFree(Item.Text);
        }));
        OptionalShipCategoryToggleSet.SetItemMouseoverDelegate(delegate(OptionalShipCategoryData Item) {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableShips") + "\n" + Language.Current.GetValue("DEnableShips") + "\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.Normal);
        });

        // Game Options tab
        StartAddingControlsToTab(LobbyOptionsWindowTab.GameOptions);
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("CombatStyle")));
            AddControlToCurrentTab(CombatStyleSelect = this.AddSingleSelect<CombatStyleData>(150, 26, CombatStyleData.List, delegate(CombatStyleData NewSelection, CombatStyleData OldSelection) {
                    // The Game Options dropdowns use GenericSomethingGameImpactingChangedMethod:
                    // the option is read and broadcast at once, and the map is not regenerated.
                    this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
                }, delegate(CombatStyleData Item, bool IsForExpandedList) {
                    return Item.Text;
                }));
            CombatStyleSelect.SetItemMouseoverDelegate( delegate (CombatStyleData Item) {
                if( ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == CombatStyleSelect ) {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue( "TLobbyCombatStyle" ) + "\n" + Language.Current.GetValue( "DLobbyCombatStyle" ) + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("UnitCapScale")));
            AddControlToCurrentTab(UnitCapScaleSelect = this.AddSingleSelect<UnitCapScaleData>(150, 26, UnitCapScaleData.List, delegate(UnitCapScaleData NewSelection, UnitCapScaleData OldSelection) {
                    this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
                }, delegate(UnitCapScaleData Item, bool IsForExpandedList) {
                    return Item.Text;
                }));
            UnitCapScaleSelect.SetItemMouseoverDelegate(delegate(UnitCapScaleData Item) {
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == UnitCapScaleSelect)
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("PerformanceMode")));
            AddControlToCurrentTab(PerformanceModeSelect = this.AddSingleSelect<PerformanceModeData>(150, 26, PerformanceModeData.List, delegate(PerformanceModeData NewSelection, PerformanceModeData OldSelection) {
                    this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
                }, delegate(PerformanceModeData Item, bool IsForExpandedList) {
                    return Item.Text;
                }));
            PerformanceModeSelect.SetItemMouseoverDelegate(delegate(PerformanceModeData Item) {
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PerformanceModeSelect)
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("Visibility")));
            AddControlToCurrentTab(FogOfWarTypeSelect = this.AddSingleSelect<FogOfWarTypeData>(150, 26, FogOfWarTypeData.List, delegate(FogOfWarTypeData NewSelection, FogOfWarTypeData OldSelection) {
                    this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
                }, delegate(FogOfWarTypeData Item, bool IsForExpandedList) {
                    return Item.Text;
                }));
            FogOfWarTypeSelect.SetItemMouseoverDelegate(delegate(FogOfWarTypeData Item) {
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == FogOfWarTypeSelect) {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TVisibility") + "\n" + Language.Current.GetValue("DVisibility") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
                }
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, ""));
            // The handler reads Basics immediately, and that read also resets
            // options.HasUsedCheats to false.
            AddControlToCurrentTab(EnableCheatsToggle = AddToggle(220, 20, Language.Current.GetValue("EnableCheats"), delegate(bool NewValue) {
                this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
                return true;
                }));
          EnableCheatsToggle.SetMouseoverDelegate(delegate() {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableCheats") + "\n" + Language.Current.GetValue("NEnableCheats"), TooltipLinePriorityType.Normal);
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AddLabel(200, 20, ""));
            // Unlike the other Game Options controls, this toggle goes through the map
            // regeneration countdown.
            AddControlToCurrentTab(ShowUnexploredPlanetsToggle = AddToggle(220, 20, Language.Current.GetValue("ShowsNonScoutedWormholeLinks"), delegate(bool NewValue) {
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
                return true;
                }));
            ShowUnexploredPlanetsToggle.SetMouseoverDelegate(delegate() {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TShowsNonScoutedWormholeLinks") + "\n" + Language.Current.GetValue("NShowsNonScoutedWormholeLinks"), TooltipLinePriorityType.Normal);
            });
        EndRow();

        // AI Options tab
        StartAddingControlsToTab(LobbyOptionsWindowTab.AIOptions);
        // Minor factions start with no items. InitializeMinorFactionList fills and selects them
        // once tempExpansions is set.
        AddControlToCurrentTab(AddLabel(220, 20, Language.Current.GetValue("IncludedMinorFactions")));
            AddControlToCurrentTab(MinorFactionToggleSet = this.AddButtonSpinnerSet<AIMinorFactionData>(220, 130, ZenmevelSize.Create(220, 26), null, delegate(AIMinorFactionData Item, int ValueBeforeClick, ClickType MouseClickType) {
                //if Left Click
                //-if ValueBeforeClick == 0, then you want the DefaultIntensity
                //-if ValueBeforeClick < MaximumIntensity, then you want ValueBeforeClick +1
                //-else you want 0
                //so otherwise it's basically just ValueBeforeClick

                //if Right Click
                //- if ValueBeforeClick > 0, then you want ValueBeforeClick -1
                //- else you want MaximumIntensity

                //else if Middle Click
                //- you get nothing, basically (VBC returned)

                int valueAfterClick = ValueBeforeClick;

                // Worked example with DefaultIntensity 2 and MaximumIntensity 3: left clicks go 0,
                // 2, 3, 0 and right clicks go 0, 3, 2, 1, 0. A middle click returns the value
                // unchanged.
                if( MouseClickType == ClickType.Left ) {
                    if( ValueBeforeClick == 0 )
                        valueAfterClick = Item.DefaultIntensity;
                    else if( ValueBeforeClick < Item.MaximumIntensity )
                        valueAfterClick = ValueBeforeClick + 1;
                    else
                        valueAfterClick = 0;
                } else if( MouseClickType == ClickType.Right ) {
                    if( ValueBeforeClick > 0 )
                        valueAfterClick = ValueBeforeClick - 1;
                    else
                        valueAfterClick = Item.MaximumIntensity;
                }

                return valueAfterClick;
            }, delegate(AIMinorFactionData Item, int CurrentValue) {
                if( Accessibility_MinorFactions == LobbySettingAccessibility.LockAndDoNotShow )
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
                else {
                    string text = Item.Name;
                    // The count suffix appears only for factions that can go above 1 and are
                    // switched on. A value of 2 out of 3 shows "Name 2/3"; single-level factions
                    // show the bare name.
                    if( Item.MaximumIntensity > 1 && CurrentValue > 0 ) {
                        text = text + " " + CurrentValue + "/" + Item.MaximumIntensity;
                    }
                    return ZenmevelGUIContent.GetNextFree(text);
                }
            }));
        MinorFactionToggleSet.SetOnChangeDelegate( delegate(AIMinorFactionData Item, int NewValue) {
            // Factions flagged ImpactsMapGen go through the delayed regeneration path. The rest
            // are read and broadcast at once, with no new map.
            if( Item != null && Item.ImpactsMapGen )
                this.HandleChangeToMapGenerationImpactingOption( LobbyReadControlsIntoOptionsType.MinorFactions );
            else
                this.GenericSomethingGameImpactingChangedMethod( LobbyReadControlsIntoOptionsType.MinorFactions );
        });
        MinorFactionToggleSet.SetItemMouseoverDelegate(delegate(AIMinorFactionData Item) {
            string text = "";

            // ShowButLock puts a locked note in front of the normal text. LockAndDoNotShow
            // replaces the whole text with the hidden note. Normal shows only the plain
            // description.
            switch( Accessibility_MinorFactions ) {
                case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
            }

            if( Accessibility_MinorFactions != LobbySettingAccessibility.LockAndDoNotShow )
                text = text + Language.Current.GetValue("TMinorFaction") + "\n" + Language.Current.GetValue("DMinorFaction") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
        });
        EndLayoutColumnAndStartAnother();

        // A blank spacer label between columns. It belongs to no tab, so switching tabs never
        // hides it.
        AddLabel(20, 20, "");
        EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("AIModifier")));
            // AI modifier changes are always read and broadcast at once and never regenerate the
            // map.
            AddControlToCurrentTab(AIModifierToggleSet = this.AddButtonToggleSet<AIModifierData>(180, 130, ZenmevelSize.Create(180, 26), null, delegate(AIModifierData Item, bool IsDoubleClick) {
                this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIMods);
            }, delegate (AIModifierData Item) {
                if (Accessibility_AIModifiers == LobbySettingAccessibility.LockAndDoNotShow)
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
                else
                    return ZenmevelGUIContent.GetNextFree(Item.Name);
            }));
            AIModifierToggleSet.SetItemMouseoverDelegate(delegate(AIModifierData Item) {
                string text = "";

                switch (Accessibility_AIModifiers) {
                    case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                    case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
                }

                if (Accessibility_AIModifiers != LobbySettingAccessibility.LockAndDoNotShow)
                    text = text + Language.Current.GetValue("TAIMod") + "\n" + Language.Current.GetValue("DAIMod") + "\n\n" + Item.Name + "\n" + Item.Description;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
            });

        EndLayoutColumnAndStartAnother();

        AddLabel(20, 20, "");
        EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("AutoAIProgress1")));
        BeginRow();
            // The amount and interval dropdowns both request the AutoAIProgress section, which
            // copies the two selections into the options together.
            AddControlToCurrentTab(AutoAIProgressAmountSelect = this.AddSingleSelect<int>(100, 26, Configuration.ValidAutoAIProgressAmounts, delegate(int NewSelection, int OldSelection) {
                this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
            }, delegate(int Item, bool IsForExpandedList) {
                // Under LockAndDoNotShow every item, the selected one included, renders as the
                // hidden text, so the value stays selected but unseen.
                if( Accessibility_AutoAIP == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue("HiddenByPreset_Inline");
                else
                    return Item.ToString();
            }));
            AddControlToCurrentTab(AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress2")));
            AutoAIProgressAmountSelect.SetMouseoverDelegate(delegate() {
                string text = "";

                switch (Accessibility_AutoAIP) {
                    case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                    case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
                }

                if (Accessibility_AutoAIP != LobbySettingAccessibility.LockAndDoNotShow)
                    text = text + Language.Current.GetValue("TAutoAIProgAmnt") + "\n" + Language.Current.GetValue("DAutoAIProgAmnt");
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
            });
        EndRow();
        BeginRow();
            AddControlToCurrentTab(AutoAIProgressIntervalSelect = this.AddSingleSelect<int>(100, 26, Configuration.ValidAutoAIProgressIntervals, delegate(int NewSelection, int OldSelection) {
                this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
            }, delegate(int Item, bool IsForExpandedList) {
                if( Accessibility_AutoAIP == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue("HiddenByPreset_Inline");
                else
                    return Item.ToString();
            }));
            AddControlToCurrentTab(AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress3")));
            AutoAIProgressIntervalSelect.SetMouseoverDelegate(delegate() {
                string text = "";

                switch (Accessibility_AutoAIP) {
                    case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                    case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
                }

                if (Accessibility_AutoAIP != LobbySettingAccessibility.LockAndDoNotShow)
                    text = text + Language.Current.GetValue("TAutoAIProgTime") + "\n" + Language.Current.GetValue("DAutoAIProgTime");
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
            });
        EndRow();

        // AI Plots tab
        StartAddingControlsToTab(LobbyOptionsWindowTab.AIPlots);
        AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("FirstAI")));
            // The plot spinner sets cycle their values with the same click rules as the minor
            // faction set.
            AddControlToCurrentTab(FirstAIPlayerPlotsToggleSet = this.AddButtonSpinnerSet<AIPlotData>(180, 130, ZenmevelSize.Create(180, 26), null, delegate(AIPlotData Item, int ValueBeforeClick, ClickType MouseClickType) {
                //if Left Click
                //-if ValueBeforeClick == 0, then you want the DefaultIntensity
                //-if ValueBeforeClick < MaximumIntensity, then you want ValueBeforeClick +1
                //-else you want 0
                //so otherwise it's basically just ValueBeforeClick

                //if Right Click
                //- if ValueBeforeClick > 0, then you want ValueBeforeClick -1
                //- else you want MaximumIntensity

                //else if Middle Click
                //- you get nothing, basically (VBC returned)

                int valueAfterClick = ValueBeforeClick;

                if( MouseClickType == ClickType.Left ) {
                    if( ValueBeforeClick == 0 )
                        valueAfterClick = Item.DefaultIntensity;
                    else if( ValueBeforeClick < Item.MaximumIntensity )
                        valueAfterClick = ValueBeforeClick + 1;
                    else
                        valueAfterClick = 0;
                } else if( MouseClickType == ClickType.Right ) {
                    if( ValueBeforeClick > 0 )
                        valueAfterClick = ValueBeforeClick - 1;
                    else
                        valueAfterClick = Item.MaximumIntensity;
                }

                return valueAfterClick;
            }, delegate(AIPlotData Item, int CurrentValue) {
                if (Accessibility_FirstPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow)
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
                else {
                    string text = Item.Name;
                    if (Item.MaximumIntensity > 1 && CurrentValue > 0) {
                        text = text + " " + CurrentValue + "/" + Item.MaximumIntensity;
                    }
                    return ZenmevelGUIContent.GetNextFree(text);
                }
            }));
        // A plot change for either AI player requests the AIPlots section, which rewrites both
        // players' plot arrays.
        FirstAIPlayerPlotsToggleSet.SetOnChangeDelegate(delegate(AIPlotData Item, int NewValue) {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
        });
        FirstAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate(AIPlotData Item) {
            string text = "";

            switch (Accessibility_FirstPlayerAIPlots) {
                case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
            }

            if (Accessibility_FirstPlayerAIPlots != LobbySettingAccessibility.LockAndDoNotShow)
                text = text + Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
        });
        
        EndLayoutColumnAndStartAnother();

        // A second spacer column between the two plot lists, again outside any tab.
        AddLabel(20, 20, "");
        EndLayoutColumnAndStartAnother();
        AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("SecondAI")));
            AddControlToCurrentTab(SecondAIPlayerPlotsToggleSet = this.AddButtonSpinnerSet<AIPlotData>(180, 130, ZenmevelSize.Create(180, 26), null, delegate(AIPlotData Item, int ValueBeforeClick, ClickType MouseClickType) {
                //if Left Click
                //-if ValueBeforeClick == 0, then you want the DefaultIntensity
                //-if ValueBeforeClick < MaximumIntensity, then you want ValueBeforeClick +1
                //-else you want 0
                //so otherwise it's basically just ValueBeforeClick

                //if Right Click
                //- if ValueBeforeClick > 0, then you want ValueBeforeClick -1
                //- else you want MaximumIntensity

                //else if Middle Click
                //- you get nothing, basically (VBC returned)

                int valueAfterClick = ValueBeforeClick;

                if( MouseClickType == ClickType.Left ) {
                    if( ValueBeforeClick == 0 )
                        valueAfterClick = Item.DefaultIntensity;
                    else if( ValueBeforeClick < Item.MaximumIntensity )
                        valueAfterClick = ValueBeforeClick + 1;
                    else
                        valueAfterClick = 0;
                } else if( MouseClickType == ClickType.Right ) {
                    if( ValueBeforeClick > 0 )
                        valueAfterClick = ValueBeforeClick - 1;
                    else
                        valueAfterClick = Item.MaximumIntensity;
                }

                return valueAfterClick;
            }, delegate(AIPlotData Item, int CurrentValue) {
                if (Accessibility_SecondPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow)
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
                else {
                    string text = Item.Name;
                    if (Item.MaximumIntensity > 1 && CurrentValue > 0) {
                        text = text + " " + CurrentValue + "/" + Item.MaximumIntensity;
                    }
                    return ZenmevelGUIContent.GetNextFree(text);
                }
            }));
        SecondAIPlayerPlotsToggleSet.SetOnChangeDelegate(delegate(AIPlotData Item, int NewValue) {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
        });
        SecondAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate(AIPlotData Item) {
            string text = "";

            switch (Accessibility_SecondPlayerAIPlots) {
                case LobbySettingAccessibility.ShowButLock: text = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n"; break;
                case LobbySettingAccessibility.LockAndDoNotShow: text = Language.Current.GetValue("HiddenByPreset_Tooltip"); break;
            }

            if (Accessibility_SecondPlayerAIPlots != LobbySettingAccessibility.LockAndDoNotShow)
                text = text + Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(text, TooltipLinePriorityType.Normal);
        });
        
        EndUnionedArea();

        SetFromControls();
    }

    //-------------------
    private void InitializeLobbySetupScriptList() {
        // Rebuilds the setup script dropdown from the XML files in Logic/LobbySetupScripts.
        // Scripts that need an expansion missing from tempExpansions are dropped, and the previous
        // selection is kept by name where possible.
        TextScenarioOperationTypeData.Initialize();

        List<TextScenario> TextScenarioList = new List<TextScenario>();
        //None
        TextScenarioList.Add(null);

        // Get Scenario Lists
        String[] files = Directory.GetFiles(Configuration.CurrentDirectory + "Logic/LobbySetupScripts/", "*.xml", SearchOption.TopDirectoryOnly);
        bool validForList;
        TextScenario scenario;

        // Each file is loaded on its own. A failure is logged and skips only that file.
        for (int i = 0; i < files.Length; i++) {
            String fileName = Path.GetFileNameWithoutExtension(files[i]);
            validForList = false;
            try {
                scenario = TextScenario.CreateBrandNewFromTemplateFilename(Configuration.CurrentDirectory + "Logic/LobbySetupScripts/" + fileName + ".xml");

                if (scenario != null) {
                    // validForList is set when a required expansion other than None is missing
                    // from tempExpansions, and a set flag skips the scenario. A script requiring
                    // only None and enabled expansions is kept.
                    for (int j = 0; j < scenario.RequiredExpansions.Count; j++) {
                        var v = scenario.RequiredExpansions[j];
                        if (v == Expansion.None || tempExpansions.Contains(v))
                            continue;
                        validForList = true;
                        break;
                    }
                }
                if (validForList)
                    continue;

                TextScenarioList.Add(scenario);
            } catch (Exception e) {
                ZenmevelDebugging.ZenmevelDebugLog(e);
            }
        }

        //Sort On SortOrder
        TextScenarioList.Sort((Left, Right) => {
            // Null sorts first: (Left != null) is false for null, and false.CompareTo(true) is
            // negative, so None stays at the top. Real scenarios are then ordered by SortOrder.
            if (Left == null || Right == null)
                return (Left != null).CompareTo(Right != null);
            else
                return Left.SortOrder.CompareTo(Right.SortOrder);
        });

        //Logic For Selecting Current Selection
        string currentSelectionName = LobbySetupScriptSelect.GetSelectedItem() == null ? null : LobbySetupScriptSelect.GetSelectedItem().Name;

        // The previous name is taken before SetItems, so the new list can be matched by Name
        // rather than by object.
        this.LobbySetupScriptSelect.SetItems(TextScenarioList);

        //Try to reselect item
        for (int i = 0; i < LobbySetupScriptSelect.GetItems().Count; i++ ) {
            TextScenario cur = LobbySetupScriptSelect.GetItems()[i];
            // A null entry matches only when nothing real was selected before, which restores
            // None. Otherwise the first scenario with the same Name is selected.
            if (cur == null) {
                if (currentSelectionName == null) {
                    LobbySetupScriptSelect.SetSelectedItemByIndex(i);
                    break;
                }
            } else if (cur.Name == currentSelectionName) {
                LobbySetupScriptSelect.SetSelectedItemByIndex(i);
                break;
            }
        }

        // If the previous script is no longer offered, this selects the first entry, which the
        // sort makes the None entry.
        this.LobbySetupScriptSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    //-------------------
    public void SetAllAccessibilityToNormal() {
        // Resets every AI control set held by LobbyPlayer, then the five window-level properties,
        // whose setters re-enable their controls.
        for (int i = 0; i < LobbyPlayer.Instance.AIPlayerControlSets.Count; i++) {
            LobbyAIPlayerControlSet controlSet = LobbyPlayer.Instance.AIPlayerControlSets[i];
            controlSet.Accessibility_AIDifficulty = LobbySettingAccessibility.Normal;
            controlSet.Accessibility_AIHandicap = LobbySettingAccessibility.Normal;
            controlSet.Accessibility_AIType = LobbySettingAccessibility.Normal;
        }

        this.Accessibility_MinorFactions = LobbySettingAccessibility.Normal;
        this.Accessibility_AIModifiers = LobbySettingAccessibility.Normal;
        this.Accessibility_AutoAIP = LobbySettingAccessibility.Normal;
        this.Accessibility_FirstPlayerAIPlots = LobbySettingAccessibility.Normal;
        this.Accessibility_SecondPlayerAIPlots = LobbySettingAccessibility.Normal;
    }

    //-------------------
    protected override void SubclassPreShow() {
        // The full repopulation runs only while the flag is set, and it begins by clearing the
        // game.
        if( NeedToPopulateControlsFromSettings ) {
            Game.Instance.ClearEntireGame(true, true);
            this.SetAllAccessibilityToNormal();

            //for now, just copy the last game settings into here, bleh

            GameSettings options = Game.Instance.GameSettings;
            
            NeedToPopulateControlsFromSettings = false;

            
            // Order matters: InitializeExpansionsList fills tempExpansions, which the script, map
            // style, campaign, minor faction and plot lists all filter by.
            InitializeExpansionsList();

            InitializeLobbySetupScriptList();

            InitializeMapStyleList();
            
            InitializeCampaignTypeList();

            NumberOfPlanetsSelect.SetSelectedItem(options.LastNumberOfPlanets);
            
            // Dropdowns take the entry looked up from the saved Last* key. If nothing ends up
            // selected, SetSelectionToFirstItemIfCurrentlyNull selects the first item.
            MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[options.LastMapStyle]);
            MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[options.LastCampaignType]);
            CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            
            MapSeedTextbox.SetText(options.LastMapSeed.ToString());

            // In trial mode the trial list replaces the full difficulty list, so a saved
            // difficulty missing from it falls back to the first item.
            if ( Game.Instance.IsTrialModeEffective ) ShipDifficultySelect.SetItems(ShipDifficultyData.TrialList); else ShipDifficultySelect.SetItems(ShipDifficultyData.List);
            ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[options.LastShipDifficulty]);
            ShipDifficultySelect.SetSelectionToFirstItemIfCurrentlyNull();

            // After the clear, each saved Has* flag adds its category, so the selection mirrors
            // the twelve saved flags exactly.
            OptionalShipCategoryToggleSet.ClearSelection();
            if( options.LastHasCloaking )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Cloaking]);
            if( options.LastHasHeavyDefense )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.HeavyDefense]);
            if (options.LastHasMines)
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Mines]);
            if( options.LastHasParasites )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Parasites]);
            if( options.LastHasStarships )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Starships]);
            if( options.LastHasTeleporting )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Teleporting]);
            if( options.LastHasTractorBeams )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.TractorBeams]);
            if( options.LastHasTurrets )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Turrets]);
            if( options.LastHasCoreShieldGenerators )
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.CoreShieldGenerators]);
            if (options.LastHasSwallowers)
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Swallowers]);
            if (options.LastHasFastDrones)
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.FastDrones]);
            if (options.LastHasDireGuardianLairs)
                OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.DireGuardianLairs]);

            CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[options.LastCombatStyle]);
            CombatStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            UnitCapScaleSelect.SetSelectedItem(UnitCapScaleData.Dictionary[(int)options.LastUnitCapScaleType]);
            UnitCapScaleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            PerformanceModeSelect.SetSelectedItem(PerformanceModeData.Dictionary[(int)options.LastPerformanceMode]);
            PerformanceModeSelect.SetSelectionToFirstItemIfCurrentlyNull();

            FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[options.LastFowType]);
            FogOfWarTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();

            EnableCheatsToggle.SetIsOn(options.LastEnableCheats);

            ShowUnexploredPlanetsToggle.SetIsOn(options.LastShowsNonScoutedWormholeLinks);

            // Passing false, false makes these lists take their selection from the saved
            // GameSettings, not from the current options or the current controls.
            InitializeMinorFactionList(false, false);

            InitializeAIModifiersList(false, false);

            AutoAIProgressAmountSelect.SetSelectedItem(options.LastAutoAIProgressAmount);
            AutoAIProgressAmountSelect.SetSelectionToFirstItemIfCurrentlyNull();

            AutoAIProgressIntervalSelect.SetSelectedItem(options.LastAutoAIProgressMinutes);
            AutoAIProgressIntervalSelect.SetSelectionToFirstItemIfCurrentlyNull();

            InitializePlotLists(false, false);
        }
        // Every control is enabled only on the host and disabled on clients. The tab buttons are
        // then re-enabled, so any player can browse the tabs.
        foreach( AbstractZenmevelControl ctrl in this.controls ) {
            ctrl.IsEnabled = Game.Instance.IsGameHostNonSim;
        }
        foreach( ZenmevelButton tab in tabButtons ) {
            tab.IsEnabled = true;
        }

        SwitchToTab( LobbyOptionsWindowTab.Map, true );

        //For extra flair
        Game.Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next(1, 14000001);

        HasInitializedSinceLastNonDraw = true;
    }

    //-------------------
    private void InitializeExpansionsList() {
        // Offers every expansion whose status is Available or TrialOnly, and selects all of them.
        InitializeTempExpansionsListFromAvailableList();

        EnabledExpansionsToggleSet.SetItems(tempExpansions);
        EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);
    }

    //-------------------
    private static void InitializeTempExpansionsListFromAvailableList() {
        // Walks the expansion values from ZenithRemnant up to, but not including, 7. Any status
        // other than TrialOnly or Available leaves the expansion out.
        tempExpansions.Clear();
        for (Expansion exp = Expansion.ZenithRemnant; (int)exp < 7; exp++) {
            switch (Game.GetExpansionStatus(exp)) {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    tempExpansions.Add(exp);
                    break;
            }
        }
    }

    //-------------------
    private void InitializeTempExpansionsListFromEnabledList() {
        tempExpansions.Clear();
        for (Expansion exp = Expansion.ZenithRemnant; (int)exp < 7; exp++) {
            switch (Game.GetExpansionStatus(exp)) {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    tempExpansions.Add(exp);
                    break;
            }
        }
        // Drops expansions not enabled in the current options. The i-- after RemoveAt stops the
        // next element being skipped: removing index 1 of [A, B, C] moves C to index 1, which is
        // checked next.
        for (int i = 0; i < tempExpansions.Count; i++) {
            if (!Game.Instance.Options.EnabledExpansions[(int)tempExpansions[i]]) {
                tempExpansions.RemoveAt(i);
                i--;
            }
        }
    }

    //-------------------
    private void InitializeMapStyleList() {
        // Keeps entries with no associated expansion or one in tempExpansions. It then restores
        // the previous selection if it is still offered, and otherwise selects the first entry.
        tempMapStyleEntries.Clear();
        foreach (MapStyleEntry entry in MapStyleEntry.List) {
            if (entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(entry.AssociatedExpansion))
                tempMapStyleEntries.Add(entry);
        }

        MapStyleEntry oldSelection = this.MapStyleSelect.GetSelectedItem();
        MapStyleSelect.SetItems(tempMapStyleEntries);
        MapStyleSelect.SetSelectedItem(oldSelection);

        MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    //-------------------
    private void InitializeCampaignTypeList() {
        // Same filter-and-reselect steps as InitializeMapStyleList, applied to campaign types.
        tempCampaignTypeDatas.Clear();
        foreach (CampaignTypeData entry in CampaignTypeData.List) {
            if (entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(entry.AssociatedExpansion))
                tempCampaignTypeDatas.Add(entry);
        }

        CampaignTypeData oldSelection = this.CampaignTypeSelect.GetSelectedItem();
        CampaignTypeSelect.SetItems(tempCampaignTypeDatas);
        CampaignTypeSelect.SetSelectedItem(oldSelection);

        CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    //-------------------
    private void InitializeMinorFactionList(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible) {
        GameSettings options = Game.Instance.GameSettings;
        CurrentOptions curOptions = Game.Instance.Options;

        tempMinorFactions.Clear();
        tempPreviousMinorFactions.Clear();

        // Previous intensities are captured before SetItems and ClearSelection wipe the set. Only
        // factions still allowed by tempExpansions are captured, so dropped factions are not
        // restored.
        foreach (AIMinorFactionData entry in AIMinorFactionData.List) {
            if (entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(entry.AssociatedExpansion)) {
                tempMinorFactions.Add(entry);

                if (MinorFactionToggleSet.GetCurrentValueOf(entry) > 0) {
                    tempPreviousMinorFactions.Add(Pair<AIMinorFaction, int>.Create(entry.Type, MinorFactionToggleSet.GetCurrentValueOf(entry)));
                }
            }
        }
        MinorFactionToggleSet.SetItems(tempMinorFactions);
        // Clearing after SetItems drops every selection, so the branches below rebuild it from a
        // single source.
        MinorFactionToggleSet.ClearSelection();
        
        // The first true flag picks the selection source: the captured current values first, then
        // Game.Instance.Options, then the saved GameSettings.
        if (UseCurrentSelectionWherePossible) {
            for (int i = 0; i < tempPreviousMinorFactions.Count; i++) {
                // Items are looked up by faction type, so each captured pair maps back onto the
                // new item objects.
                MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[(int)tempPreviousMinorFactions[i].LeftItem], tempPreviousMinorFactions[i].RightItem);
            }
        } else if (SetSelectionFromOptionsInsteadOfSettings) {
            for (int i = 0; i < curOptions.AIMinorFactions.Length; i++) {
                if (curOptions.AIMinorFactions[i] > 0)
                    MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], curOptions.AIMinorFactions[i]);
            }
        } else {
            for (int i = 0; i < options.LastAIMinorFactions.Length; i++) {
                if (options.LastAIMinorFactions[i] > 0)
                    MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], options.LastAIMinorFactions[i]);
            }
        }
    }

    //-------------------
    private void InitializeAIModifiersList(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible) {
        GameSettings options = Game.Instance.GameSettings;
        CurrentOptions curOptions = Game.Instance.Options;

        // Local lists are used here instead of static ones, and the filter is GetShouldBeShown
        // rather than tempExpansions.
        List<AIModifierData> tempItemList = new List<AIModifierData>();
        List<AIModifierData> tempPreviousAIModifiers = new List<AIModifierData>();

        foreach (AIModifierData entry in AIModifierData.List) {
            if (entry.GetShouldBeShown()) {
                tempItemList.Add(entry);

                if (AIModifierToggleSet.GetHasSelectedItem(entry)) {
                    tempPreviousAIModifiers.Add(entry);
                }
            }
        }
        AIModifierToggleSet.SetItems(tempItemList);
        AIModifierToggleSet.ClearSelection();
        
        if( UseCurrentSelectionWherePossible ) {
            for (int i = 0; i < tempPreviousAIModifiers.Count; i++) {
                AIModifierToggleSet.AddSelectedItem(tempPreviousAIModifiers[i]);
            }
        } else if (SetSelectionFromOptionsInsteadOfSettings) {
            for (int i = 0; i < curOptions.AIMods.Length; i++) {
                // Entries in the options whose modifier is no longer shown are skipped, so a
                // hidden modifier is not selected by this method.
                if (curOptions.AIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                    AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
            }
        } else {
            for (int i = 0; i < options.LastAIMods.Length; i++) {
                if (options.LastAIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                    AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
            }
        }
    }

    //-------------------
    private void InitializePlotLists(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible) {
        GameSettings options = Game.Instance.GameSettings;
        CurrentOptions curOptions = Game.Instance.Options;

        tempAIPlots.Clear();
        tempPreviousFirstPlayerAIPlots.Clear();
        tempPreviousSecondPlayerAIPlots.Clear();

        foreach (AIPlotData entry in AIPlotData.List) {
            if (entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(entry.AssociatedExpansion)) {
                tempAIPlots.Add(entry);

                // Each player's plot intensities are captured separately, because the two spinner
                // sets share one item list but not their values.
                if (FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(entry) > 0) {
                    tempPreviousFirstPlayerAIPlots.Add(Pair<AIPlot, int>.Create(entry.Type, FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(entry)));
                }
                if (SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(entry) > 0) {
                    tempPreviousSecondPlayerAIPlots.Add(Pair<AIPlot, int>.Create(entry.Type, SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(entry)));
                }
            }
        }
        // Both spinner sets receive the same tempAIPlots list as their items.
        FirstAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        FirstAIPlayerPlotsToggleSet.ClearSelection();

        SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        SecondAIPlayerPlotsToggleSet.ClearSelection();

        // Same order of selection sources as the minor faction list, applied to each player in
        // turn.
        if (UseCurrentSelectionWherePossible) {
            for (int i = 0; i < tempPreviousFirstPlayerAIPlots.Count; i++) {
                FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[(int)tempPreviousFirstPlayerAIPlots[i].LeftItem], tempPreviousFirstPlayerAIPlots[i].RightItem);
            }
            for (int i = 0; i < tempPreviousSecondPlayerAIPlots.Count; i++) {
                SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[(int)tempPreviousSecondPlayerAIPlots[i].LeftItem], tempPreviousSecondPlayerAIPlots[i].RightItem);
            }
        } else if (SetSelectionFromOptionsInsteadOfSettings) {
            for (int i = 0; i < curOptions.FirstAIPlayerPlots.Length; i++) {
                if (curOptions.FirstAIPlayerPlots[i] > 0)
                    FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], curOptions.FirstAIPlayerPlots[i]);
            }
            for (int i = 0; i < curOptions.SecondAIPlayerPlots.Length; i++) {
                if (curOptions.SecondAIPlayerPlots[i] > 0)
                    SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], curOptions.SecondAIPlayerPlots[i]);
            }
        } else {
            for (int i = 0; i < options.LastFirstAIPlayerPlots.Length; i++) {
                if (options.LastFirstAIPlayerPlots[i] > 0)
                    FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], options.LastFirstAIPlayerPlots[i]);
            }
            for (int i = 0; i < options.LastSecondAIPlayerPlots.Length; i++) {
                if (options.LastSecondAIPlayerPlots[i] > 0)
                    SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], options.LastSecondAIPlayerPlots[i]);
            }
        }
    }

    //-------------------
    public void PopulateFromGameOptions() {
        // Pushes Game.Instance.Options into the controls without refiltering the item lists. This
        // loop starts at Expansion.None and keeps every value below 7 that is marked enabled.
        tempExpansions.Clear();
        for (Expansion exp = Expansion.None; (int)exp < 7; exp++) {
            if (!Game.Instance.Options.EnabledExpansions[(int)exp])
                continue;
            tempExpansions.Add(exp);
        }

        EnabledExpansionsToggleSet.ClearSelection();
        EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);

        ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[Game.Instance.Options.AvailableShips]);

        OptionalShipCategoryToggleSet.ClearSelection();
        if (Game.Instance.Options.HasCloaking)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Cloaking]);
        if (Game.Instance.Options.HasHeavyDefense)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.HeavyDefense]);
        if (Game.Instance.Options.HasMines)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Mines]);
        if (Game.Instance.Options.HasParasites)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Parasites]);
        if (Game.Instance.Options.HasStarships)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Starships]);
        if (Game.Instance.Options.HasTeleporting)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Teleporting]);
        if (Game.Instance.Options.HasTractorBeams)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.TractorBeams]);
        if (Game.Instance.Options.HasTurrets)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Turrets]);
        if (Game.Instance.Options.HasCoreShieldGenerators)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.CoreShieldGenerators]);
        if (Game.Instance.Options.HasSwallowers)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Swallowers]);
        if (Game.Instance.Options.HasFastDrones)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.FastDrones]);
        if (Game.Instance.Options.HasDireGuardianLairs)
            OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.DireGuardianLairs]);

        CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[Game.Instance.Options.CurrentCombatStyle]);

        // UnitCapScale and Performance are passed as the options store them, while combat style
        // and fog type go through their Dictionary lookups.
        UnitCapScaleSelect.SetSelectedItem(Game.Instance.Options.UnitCapScale);

        PerformanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);

        FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[Game.Instance.Options.FowType]);

        EnableCheatsToggle.SetIsOn(Game.Instance.Options.EnableCheats);

        ShowUnexploredPlanetsToggle.SetIsOn(Game.Instance.Options.ShowsNonScoutedWormholeLinks);

        // Minor factions, modifiers and plots are cleared and then rebuilt from the option arrays;
        // only non-zero or true entries are selected.
        MinorFactionToggleSet.ClearSelection();
        for( int i = 0; i < Game.Instance.Options.AIMinorFactions.Length; i++ ) {
            if( Game.Instance.Options.AIMinorFactions[i] > 0 )
                MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], Game.Instance.Options.AIMinorFactions[i]);
        }

        AIModifierToggleSet.ClearSelection();
        for( int i = 0; i < Game.Instance.Options.AIMods.Length; i++ ) {
            if (Game.Instance.Options.AIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
        }

        AutoAIProgressAmountSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressAmount);

        AutoAIProgressIntervalSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressMinutes);

        FirstAIPlayerPlotsToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.FirstAIPlayerPlots.Length; i++) {
            if (Game.Instance.Options.FirstAIPlayerPlots[i] > 0)
                FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Game.Instance.Options.FirstAIPlayerPlots[i]);
        }

        // The second plot set reloads its items from tempAIPlots, as last filled by
        // InitializePlotLists, before its selection is rebuilt.
        SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        SecondAIPlayerPlotsToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.SecondAIPlayerPlots.Length; i++) {
            if (Game.Instance.Options.SecondAIPlayerPlots[i] > 0)
                SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Game.Instance.Options.SecondAIPlayerPlots[i]);
        }

        // The options hold only a hide flag per section, so this method sets accessibility to
        // LockAndDoNotShow or Normal and never to ShowButLock.
        Accessibility_MinorFactions = Game.Instance.Options.HideMinorFactionsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;

        Accessibility_AIModifiers = Game.Instance.Options.HideAIModifiersOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;

        Accessibility_AutoAIP = Game.Instance.Options.HideAutoAIPOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;

        Accessibility_FirstPlayerAIPlots = Game.Instance.Options.HideFirstAIPlayerPlotsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;

        Accessibility_SecondPlayerAIPlots = Game.Instance.Options.HideSecondAIPlayerPlotsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
    }

    //-------------------
    protected override bool SubclassPreRender() {
        // Only the host consumes the flag. On a client it stays set and nothing here acts on it.
        if( Game.Instance.IsGameHostNonSim && NeedToPopulateOptionsFromControls ) {
            this.NeedToPopulateOptionsFromControls = false;
            ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);

            GenerateMapNow();
        }

        // Anchors the window 10 pixels from the left and bottom edges. A window 300 high on a
        // screen 1080 high sits at y = 1080 - 300 - 10 = 770.
        SetPosition(10f, (float)(Game.Instance.ActualHeight - (int)this.Bounds.height - 10));
        // The option countdown runs before the map countdown in the same pass. Applying options
        // calls GenerateMap, which sets NeedsMapGenerationCounter to 2; the block below lowers it
        // to 1 in that same pass, so the map is built on the next pass.
        if (ChangeToMapGenerationImpactingOptionCounter > 0) {
            ChangeToMapGenerationImpactingOptionCounter--;
            if (ChangeToMapGenerationImpactingOptionCounter <= 0) {
                HandleChangeToMapGenerationImpactingOptionNow();
            }
        }
        if( NeedsMapGenerationCounter > 0 ) {
            NeedsMapGenerationCounter--;
            if( NeedsMapGenerationCounter <= 0 ) {
                GenerateMapNow();
            }
        } else {
            if( Game.Instance.planets.Count == 0 ) {
                //In this case, things have gotten fouled up in some way or another, so we want to prevent a
                //totally bad game from occurring

                GenerateMap();
            }
        }

        // Marks that a pre-render has happened since the lobby was entered. PerformPreGUILogic
        // clears the flag on leaving.
        HasDrawnSinceLastNonDraw = true;

        //For Untangle
        if (MapUntangling.IsUntanglingRunningNow)
            UntangleMapButton.SetText(Language.Current.GetValue("StopUntangle"));
        else
            UntangleMapButton.SetText(Language.Current.GetValue("Untangle"));

        return base.SubclassPreRender();
    }

    //-------------------
    public override void PerformPreGUILogic() {
        // Outside the lobby the window is hidden once and both tracking flags are cleared. On
        // entering, the window is shown again and, once initialized, every control is read into
        // the options; that read returns early on clients.
        if( Game.Instance == null || !Game.Instance.InLobby ) {
            if( ShouldBeDrawnNextGUIFrame ) {
                ShouldBeDrawnNextGUIFrame = false;
                HasInitializedSinceLastNonDraw = false;
                HasDrawnSinceLastNonDraw = false;
            }
        } else {
            if( !ShouldBeDrawnNextGUIFrame ) {
                ShouldBeDrawnNextGUIFrame = true;
                //prepopulating this first HACK
                if (this.HasInitialized)
                    this.ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);
            }
        }
    }

    //-------------------
    private void GenerateMap() {
        // The private overload clears the game first, then takes every map parameter from the
        // controls.
        Game.Instance.ClearEntireGame(					     false, false);

        // The seed is parsed at this moment, so the seed used is whatever the box holds now.
        int mapSeed = Convert.ToInt32(MapSeedTextbox.GetText());
        GenerateMap(mapSeed, NumberOfPlanetsSelect.GetSelectedItem(), MapStyleSelect.GetSelectedItem().Style, CampaignTypeSelect.GetSelectedItem().Type, false);
    }

    //-------------------
    public void GenerateMap(int MapSeed, int NumberOfPlanets, MapStyle Style, CampaignType CampaignType, bool IsFirstOnClient) {
        // A request identical to one still counting down is ignored, so repeated calls do not
        // restart the countdown. MapStyle and Campaign are compared against the options, which the
        // pending request already wrote.
        if( NeedsMapGenerationCounter > 0 && 
            Convert.ToInt32(MapSeedTextbox.GetText()) == MapSeed &&
            NumberOfPlanets == NumberOfPlanetsSelect.GetSelectedItem() &&
            Game.Instance.Options.MapStyle == Style &&
            Game.Instance.Options.Campaign.Type == CampaignType &&
            this.IsFirstOnClient == IsFirstOnClient )
            return;
        
        Game.Instance.Options.MapStyle = Style;
        Game.Instance.Options.Campaign = CampaignTypeData.Dictionary[CampaignType];

        

        // The host broadcasts the new map parameters. A client instead writes them into its own
        // seed, planet, style and campaign controls and into its options.
        if (Game.Instance.IsGameHostNonSim)
            Game.Instance.SendLobbyMapUpdate(NumberOfPlanets, MapSeed, Style, CampaignType, -1, false);
        else {
            MapSeedTextbox.SetText(MapSeed.ToString());
            NumberOfPlanetsSelect.SetSelectedItem(NumberOfPlanets);
            Game.Instance.Options.MapStyle = Style;
            MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[Style]);
            MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            Game.Instance.Options.Campaign = (CampaignTypeData.Dictionary[CampaignType]);
            CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[CampaignType]);
            CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        }

        this.IsFirstOnClient = IsFirstOnClient;
        // Generation itself is deferred to SubclassPreRender, which runs GenerateMapNow when this
        // countdown reaches zero.
        this.NeedsMapGenerationCounter = 2;
    }

    //-------------------
    private void GenerateMapNow() {
        // Returns early while any map control is missing or has no selection, as before
        // SubclassInit has run.
        if (MapSeedTextbox == null || NumberOfPlanetsSelect == null || !NumberOfPlanetsSelect.HasSelectedItem() || MapStyleSelect == null || !MapStyleSelect.HasSelectedItem() || CampaignTypeSelect == null || !CampaignTypeSelect.HasSelectedItem())
            return;

        UnityEngine.Debug.Log("Generating map now");

        // The MapGenerator gets the controls' current values and the IsFirstOnClient stored by the
        // last GenerateMap call. The new instance is not kept.
        new MapGenerator(Convert.ToInt32(MapSeedTextbox.GetText()), NumberOfPlanetsSelect.GetSelectedItem(), MapStyleSelect.GetSelectedItem().Style, CampaignTypeSelect.GetSelectedItem(), IsFirstOnClient);
    }

    //-------------------
    public void HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType Type) {
        //if we're already planning on a big change, then don't downgrade that to a small one by accident
        if (this.ChangeToMapGenerationImpactingOptionCounter > 0 && this.NextLobbyReadControlsIntoOptionsType != Type && this.NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None)
            this.NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.All;
        else
            this.NextLobbyReadControlsIntoOptionsType = Type;
        // Merging, traced: a pending Basics followed by EnabledExpansions becomes All, and a
        // pending None followed by Basics becomes Basics. A pending Basics followed by None also
        // becomes All, because the new type is kept only when the pending one is None or equal to
        // it. Every call restarts the two-pass countdown.
        this.ChangeToMapGenerationImpactingOptionCounter = 2;
    }

    //-------------------
    private void HandleChangeToMapGenerationImpactingOptionNow() {
        // Clients do nothing when the countdown expires. The host reads the pending section,
        // clears it, resets player readiness, broadcasts the options and regenerates the map, in
        // that order.
        if (Game.Instance.IsGameHostNonSim) {
            if (this.NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None) {
                ReadControlsIntoOptions(this.NextLobbyReadControlsIntoOptionsType);
            }
            this.NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.None;
            LobbyPlayer.Instance.ClearPlayerReadiness();
            Game.Instance.SendLobbyGameOptionsUpdate(-1);
            GenerateMap();
        }
    }

    //-------------------
    private void GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType Type) {
        // The immediate variant: the same read, readiness reset and broadcast, but with no
        // countdown and no map regeneration.
        if (Game.Instance.IsGameHostNonSim) {
            ReadControlsIntoOptions(Type);
            LobbyPlayer.Instance.ClearPlayerReadiness();
            Game.Instance.SendLobbyGameOptionsUpdate(-1);
        }
    }

    //-------------------
    public void ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType Type) {
        // Only the host writes options; on a client this returns at once.
        if( !Game.Instance.IsGameHostNonSim )
            return;

        CurrentOptions options = Game.Instance.Options;

        // Each section runs when Type is All or names it. Sections clear their arrays first, so
        // anything not selected in its control ends up false or 0.
        if( Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.EnabledExpansions ) {
            for (int i = 0; i < options.EnabledExpansions.Length; i++)
                options.EnabledExpansions[i] = false;

            foreach (Expansion ex in EnabledExpansionsToggleSet.GetSelectedItems())
                options.EnabledExpansions[(int)ex] = true;

            // The options and LobbyPlayer react to the new expansion set before tempExpansions is
            // rebuilt from it. The filtered lists are then rebuilt, keeping current selections
            // where they still apply.
            options.DoOnEnabledExpansionsPossiblyChangedLogic();

            LobbyPlayer.Instance.DoEnabledExpansionsPossiblyChangedLogic();

            InitializeTempExpansionsListFromEnabledList();
            InitializeLobbySetupScriptList();
            InitializeMapStyleList();
            InitializeCampaignTypeList();
            InitializeMinorFactionList(true, true);
            InitializeAIModifiersList(true, true);
            InitializePlotLists(true, true);
        }

        if( Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.MinorFactions ) {
            for (int i = 0; i < options.AIMinorFactions.Length; i++)
                options.AIMinorFactions[i] = 0;

            // Only selected factions are written, each at the slot of its type with the spinner
            // value as intensity. One faction at 2 of 3 leaves its slot at 2 and every other slot
            // at 0.
            foreach( Pair<AIMinorFactionData, int> pair in MinorFactionToggleSet.GetSelectedItems() )
                options.AIMinorFactions[(int)pair.LeftItem.Type] = pair.RightItem;
        }

        if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AIMods) {
            for (int i = 0; i < options.AIMods.Length; i++)
                options.AIMods[i] = false;

            // Each selected modifier sets its type's slot to true; all other slots stay false from
            // the reset above.
            foreach( AIModifierData data in AIModifierToggleSet.GetSelectedItems() )
                options.AIMods[(int)data.Type] = true;
        }

        if( Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AutoAIProgress ) {
            options.AutoAIProgressAmount = AutoAIProgressAmountSelect.GetSelectedItem();

            options.AutoAIProgressMinutes = AutoAIProgressIntervalSelect.GetSelectedItem();
        }

        if( Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.Basics ) {
            // A null selection leaves the previous option value in place for ship difficulty,
            // combat style, unit cap scale, fog and map style. The performance mode and both
            // toggles are copied without a check.
            ShipDifficultyData shipDiff = ShipDifficultySelect.GetSelectedItem();
            if (shipDiff != null)
                options.AvailableShips = shipDiff.Type;

            CombatStyleData combatStyle = CombatStyleSelect.GetSelectedItem();
            if (combatStyle != null)
                options.CurrentCombatStyle = combatStyle.Type;

            UnitCapScaleData unitCapScale = UnitCapScaleSelect.GetSelectedItem();
            if (unitCapScale != null)
                options.UnitCapScale = UnitCapScaleData.Dictionary[(int)unitCapScale.Type];

            options.Performance = PerformanceModeSelect.GetSelectedItem();

            options.EnableCheats = EnableCheatsToggle.GetIsOn();

            FogOfWarTypeData fow = FogOfWarTypeSelect.GetSelectedItem();
            if (fow != null)
                options.FowType = fow.Type;
            options.ShowsNonScoutedWormholeLinks = ShowUnexploredPlanetsToggle.GetIsOn();

            // Every Basics read sets HasUsedCheats and ParasitesSkipShipCap to false and
            // UseShipCap to true, whatever they held before.
            options.HasUsedCheats = false;

            MapStyleEntry style = MapStyleSelect.GetSelectedItem();
            if (style != null)
                options.MapStyle = style.Style;

            // An empty campaign selection is first pointed at Conquest, then at the first item. If
            // the dropdown still returns null, the options get Conquest directly.
            if (CampaignTypeSelect.GetSelectedItem() == null) {
                CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[CampaignType.Conquest]);
                CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            }
            options.Campaign = CampaignTypeSelect.GetSelectedItem();
            if (options.Campaign == null) {
                options.Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
            }

            options.ParasitesSkipShipCap = false;

            options.ShowsNonScoutedWormholeLinks = ShowUnexploredPlanetsToggle.GetIsOn();

            options.UseShipCap = true;
        }

        if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AIPlots) {
            for (int i = 0; i < options.FirstAIPlayerPlots.Length; i++)
                options.FirstAIPlayerPlots[i] = 0;

            // Each player's array is written from its own spinner set, slot by plot type, with the
            // spinner value.
            foreach (Pair<AIPlotData, int> pair in FirstAIPlayerPlotsToggleSet.GetSelectedItems())
                options.FirstAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;


            for (int i = 0; i < options.SecondAIPlayerPlots.Length; i++)
                options.SecondAIPlayerPlots[i] = 0;

            foreach (Pair<AIPlotData, int> pair in SecondAIPlayerPlotsToggleSet.GetSelectedItems())
                options.SecondAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;
        }

        // Builds the list of selected categories and sets all twelve Has* flags from it, so each
        // unselected category is switched off.
        if( Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.OptionalShipCategories ) {
            List<OptionalShipCategory> selected = new List<OptionalShipCategory>();
            foreach (OptionalShipCategoryData data in OptionalShipCategoryToggleSet.GetSelectedItems()) {
                selected.Add(data.Category);
            }
            options.HasCloaking = selected.Contains(OptionalShipCategory.Cloaking);
            options.HasTeleporting = selected.Contains(OptionalShipCategory.Teleporting);
            options.HasHeavyDefense = selected.Contains(OptionalShipCategory.HeavyDefense);
            options.HasMines = selected.Contains(OptionalShipCategory.Mines);
            options.HasParasites = selected.Contains(OptionalShipCategory.Parasites);
            options.HasStarships = selected.Contains(OptionalShipCategory.Starships);
            options.HasTurrets = selected.Contains(OptionalShipCategory.Turrets);
            options.HasTractorBeams = selected.Contains(OptionalShipCategory.TractorBeams);
            options.HasCoreShieldGenerators = selected.Contains(OptionalShipCategory.CoreShieldGenerators);
            options.HasSwallowers = selected.Contains(OptionalShipCategory.Swallowers);
            options.HasFastDrones = selected.Contains(OptionalShipCategory.FastDrones);
            options.HasDireGuardianLairs = selected.Contains(OptionalShipCategory.DireGuardianLairs);
        }

        // Runs after the sections above, for the types that can change which items are offered.
        // With UseCurrentSelectionWherePossible false, the rebuilt lists take their selection from
        // the options just written; for EnabledExpansions this follows the earlier rebuild that
        // kept current selections.
        if( Type == LobbyReadControlsIntoOptionsType.All ||
            Type == LobbyReadControlsIntoOptionsType.OptionalShipCategories ||
            Type == LobbyReadControlsIntoOptionsType.MinorFactions ||
            Type == LobbyReadControlsIntoOptionsType.AIPlots ||
            Type == LobbyReadControlsIntoOptionsType.EnabledExpansions ) {
            //Apply changes needed to the rest of the list - make sure this function is run after you populate the above, at any point
            this.InitializeTempExpansionsListFromEnabledList();
            this.InitializeLobbySetupScriptList();
            this.InitializeMapStyleList();
            this.InitializeCampaignTypeList();
            this.InitializeMinorFactionList(true, false);
            this.InitializeAIModifiersList(true, false);
            this.InitializePlotLists(true, false);
            // The AI control sets are reinitialized only when at least two exist: index 0 gets
            // true and index 1 gets false.
            if (LobbyPlayer.Instance.AIPlayerControlSets.Count >= 2 ) {
                AITypeData.ReinitializeDescriptions(true);
                if( LobbyPlayer.Instance.AIPlayerControlSets[0] != null )
                    LobbyPlayer.Instance.AIPlayerControlSets[0].Initialize(true);
                if( LobbyPlayer.Instance.AIPlayerControlSets[1] != null )
                    LobbyPlayer.Instance.AIPlayerControlSets[1].Initialize(false);
            }
        }

        // Hide flags are written only on a full All read: LockAndDoNotShow becomes true and any
        // other accessibility becomes false.
        if( Type == LobbyReadControlsIntoOptionsType.All ) {
            options.HideMinorFactionsOnGalaxyStats = Accessibility_MinorFactions == LobbySettingAccessibility.LockAndDoNotShow;

            options.HideAIModifiersOnGalaxyStats = Accessibility_AIModifiers == LobbySettingAccessibility.LockAndDoNotShow;

            options.HideAutoAIPOnGalaxyStats = Accessibility_AutoAIP == LobbySettingAccessibility.LockAndDoNotShow;

            options.HideFirstAIPlayerPlotsOnGalaxyStats = Accessibility_FirstPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow;

            options.HideSecondAIPlayerPlotsOnGalaxyStats = Accessibility_SecondPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow;
        }
    }

    //-------------------
    private enum LobbyOptionsWindowTab {
        /// <summary>
        /// The values are array indexes and loop bounds, so Length must stay last and equal the
        /// number of tabs. Each tab name also builds its label key, and each tab needs its own
        /// StartAddingControlsToTab block in SubclassInit.
        /// </summary>
        Map = 0,
        Ships = 1,
        GameOptions = 2,
        AIOptions = 3,
        AIPlots = 4,
        Length = 5,
    }
}
