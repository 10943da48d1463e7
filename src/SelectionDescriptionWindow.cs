/*
 * Shows the current selection with one row per unit type, giving the count, average health percent
 * and minimum health percent, and lets clicks narrow the selection. PerformPreGUILogic decides
 * each frame whether the window is drawn and applies pending type choices. SubclassPreRender then
 * rebuilds the static per-type tallies from Game.Instance.selectedObjs, sorts the types, feeds
 * them to the button set, and sizes and places the window. The row display delegate reads those
 * same tallies. A click either deselects units at once or, while ModulePreserveExisting is held,
 * edits pendingSelection, which is applied once that key is released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SelectionDescriptionWindow : AbstractZenmevelWindow {

    #region Constants

    /// <summary>
    /// Row height of the button set, and the unit for its height when fewer than
    /// MAX_TYPES_WITHOUT_SCROLLING types are listed.
    /// </summary>
    public const int LINE_HEIGHT = 16;

    /// <summary>
    /// Used to determine when scrolling is required.
    /// Default value is 30
    /// </summary>
    private const int MAX_TYPES_WITHOUT_SCROLLING = 30;

    #endregion

    #region Static Variables

    /// <summary>
    /// The singleton instance of this class.<br />
    /// Default value is an instantiation of this class.<br />
    /// </summary>
    public static SelectionDescriptionWindow Instance = new SelectionDescriptionWindow();

    /// <summary>
    /// One shared buffer reused for every row's text and cleared before each use.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();

    #endregion

    #region Instance Variables

    /// <summary>
    /// The ZenmevelButtonSet that contains all the clickable buttons for this window
    /// </summary>
    private ZenmevelButtonSet<ForegroundUnitType> buttonSet = null;

    /// <summary>
    /// The height for the ZenmevelButtonSet of this Window
    /// </summary>
    private int maxButtonSetHeight = 0;

    /// <summary>
    /// Entrypoint for class logic.<br />
    /// <br />
    /// Default Values:<br />
    /// isPaletteStyleWindow = true<br />
    /// allowsDragging = false<br />
    /// </summary>
    private SelectionDescriptionWindow() : base(WindowOrderTier.Bottom) {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
    }

    /// <summary>
    /// Clears the static tallies and lists, which outlive a single game, so types from the previous
    /// game don't show.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {
        if (buttonSet != null)
            buttonSet.ClearItems();

        if (tempKeysList != null)
            tempKeysList.Clear();

        workingCountByUnitType.Clear();
        workingTotalHealthByUnitType.Clear();
        workingMinimumHealthByUnitType.Clear();
    }

    /// <summary>
    /// Starts the logic within this class:<br />
    /// ToolbarTextFont = BlackSmall<br />
    /// ToolbarText = WindowHeader_Selection<br />
    /// </summary>
    protected override void SubclassInit() {
        this.ToolbarTextFont = FontType.BlackSmall;
        this.ToolbarText = Language.WindowHeader_Selection;

        // Equals MAX_TYPES_WITHOUT_SCROLLING times LINE_HEIGHT (30 × 16 = 480). The list grows one
        // line per type up to 464 at 29 types and stays at 480 from 30 types on.
        maxButtonSetHeight = 480;

        //dimensions used for the ZenmevelButtonSet
        int defaultWidth = 200;
        int defaultHeight = maxButtonSetHeight;
        int defaultLineHeight = LINE_HEIGHT;

        //the ZenmevelButtonSet
        this.buttonSet = this.AddButtonSet<ForegroundUnitType>(defaultWidth, defaultHeight, defaultLineHeight, null, 
            AssignFirstClickedItem, 
            delegate(ForegroundUnitType ItemToDisplay) {
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                if (workingCountByUnitType.ContainsKey(ItemToDisplay)) {
                    tempBuffer.Clear();
                    FInt thisCount = (FInt)workingCountByUnitType[ItemToDisplay];
                    // Dividing by health per percent turns raw health into a percent of MaxHealth.
                    // Example: MaxHealth 2000 gives 20 per percent. Three units at 1500, 1000 and
                    // 500 total 3000, so the average of 1000 shows as 50% and the minimum of 500
                    // as 25%, giving "Name x3  50%/25%".
                    FInt healthPerPercent = (FInt)ItemToDisplay.MaxHealth / (FInt)100;
                    // Falls back to one when MaxHealth / 100 is zero or negative, so the divisions
                    // below never divide by zero.
                    if (healthPerPercent <= 0)
                        healthPerPercent = Mat.One;
                    // The total and minimum dictionaries hold a key whenever the count dictionary
                    // does, since SubclassPreRender fills all three in the same loop.
                    FInt totalAverageHealth = workingTotalHealthByUnitType[ItemToDisplay] / thisCount / healthPerPercent;
                    FInt minimumHealth = workingMinimumHealthByUnitType[ItemToDisplay] / healthPerPercent;
                    tempBuffer.Add(ItemToDisplay.Immutable.ShortName).Add(" x").Add(thisCount.IntValue).Add("  ")
                        .Add(totalAverageHealth.IntValue).Add("%/")
                        .Add(minimumHealth.IntValue).Add("%");
                    content.Text = tempBuffer.ToString();
                } else {
                    content.Text = ItemToDisplay.Immutable.ShortName;
                }
                content.TextFont = FontType.SmallInfo;
                // Types queued in pendingSelection are drawn light orange until they are applied.
                if (pendingSelection.Contains(ItemToDisplay))
                    content.TextMainColor = ColorMath.LightOrange;
                return content;
            } );
        this.buttonSet.AlwaysShowScrollbar = false;
        // Every row uses the same style, customStyles[1] of the current skin.
        this.buttonSet.SetGetGUIStyleForItemDelegate((ForegroundUnitType Item) => {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
        });

        SetFromControls();
    }

    /// <summary>
    /// With ModulePreserveExisting held, a click only edits pendingSelection and no unit is
    /// deselected here. Without it, the selection is narrowed at once by setting IsSelectedNonSim
    /// to false on units outside the chosen set.
    /// </summary>
    private static void AssignFirstClickedItem(ForegroundUnitType ClickedItem, bool IsDoubleClick) {
        if (Game.Instance == null || Game.Instance.selectedObjs == null) {
            return;
        }

        if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ModulePreserveExisting]) {
            if (!Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll]) {
                // A plain click toggles the clicked type in pendingSelection; with
                // MassSelectShiftWithinShipType held it always removes it.
                if (!Game.Instance.ActiveKeyBinds[(int)KeyBind.MassSelectShiftWithinShipType]
                    && !pendingSelection.Contains(ClickedItem)) {
                    pendingSelection.Add(ClickedItem);
                } else {
                    pendingSelection.Remove(ClickedItem);
                }
            } else {
                // When a selected unit of the clicked ShipType has a type not yet pending, every
                // selected type of that ShipType is added and the method returns. If all are
                // already pending, or MassSelectShiftWithinShipType is held, control falls through
                // to remove them all.
                if (!Game.Instance.ActiveKeyBinds[(int)KeyBind.MassSelectShiftWithinShipType]) {
                    foreach (ForegroundObject FGO in Game.Instance.selectedObjs) {
                        if (FGO.UnitData.Immutable.ShipType == ClickedItem.Immutable.ShipType && !pendingSelection.Contains(FGO.UnitData)) {
                            #region if-pendingSelection-doesn't-contain-FGO.UnitData
                            foreach ( ForegroundObject FGO2 in Game.Instance.selectedObjs )
                            {
                                if (FGO2.UnitData.Immutable.ShipType == ClickedItem.Immutable.ShipType) {
                                    pendingSelection.Add(FGO2.UnitData);
                                }
                            }
                            return;
                            #endregion
                        }
                    }
                }
                foreach (ForegroundObject FGO2 in Game.Instance.selectedObjs) {
                    if (FGO2.UnitData.Immutable.ShipType == ClickedItem.Immutable.ShipType) {
                        pendingSelection.Remove(FGO2.UnitData);
                    }
                }
            }
        } else {
            // In immediate mode, MassSelectShiftWithinShipType deselects only units of the clicked
            // type. SelectAll keeps only units sharing its ShipType, and a plain click keeps only
            // units of exactly the clicked type.
            foreach (ForegroundObject FGO in Game.Instance.selectedObjs) {
                if (Game.Instance.ActiveKeyBinds[(int)KeyBind.MassSelectShiftWithinShipType]) {
                    if (FGO.UnitData == ClickedItem)
                        FGO.IsSelectedNonSim = false;
                }
                else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll]) {
                    if (FGO.UnitData.Immutable.ShipType != ClickedItem.Immutable.ShipType)
                        FGO.IsSelectedNonSim = false;
                }
                else {
                    if (FGO.UnitData != ClickedItem)
                        FGO.IsSelectedNonSim = false;
                }
            }
        }
    }

    /// <summary>
    /// The checks run in order, and each one hides the window and returns. The empty-selection and
    /// galaxy-view cases also drop pendingSelection so stale choices are never applied later.
    /// </summary>
    public override void PerformPreGUILogic() {
        if (Game.Instance == null
            || Game.Instance.InLobby
            || Game.Instance.RunStatus == RunStatus.GameStart) {
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        if (Game.Instance.selectedObjs == null
            || Game.Instance.selectedObjs.Count == 0) {
            pendingSelection.Clear();
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        if (ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()) {
            // no point in drawing if it's suppressed
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        if (Game.Instance.ShowGalaxyView
            && Game.Instance.ActiveKeyBinds[(int)KeyBind.StopShowingSelectionWindowWhenZoomedInOnGalaxy]) {
            pendingSelection.Clear();
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }


        #region If-Not-Clear-Selection-Key
        // Once ModulePreserveExisting is released with types pending, every selected unit whose
        // type isn't pending is deselected and the set is emptied. Example: with fighters and
        // bombers selected and only the fighter type pending, the bombers are deselected.
        if (pendingSelection.Count != 0
            && !Game.Instance.ActiveKeyBinds[(int)KeyBind.ModulePreserveExisting]) {
            foreach (ForegroundObject FGO in Game.Instance.selectedObjs)
            {
                if (!pendingSelection.Contains(FGO.UnitData)) {
                    FGO.IsSelectedNonSim = false;
                }
            }
            pendingSelection.Clear();
        }
        #endregion

        ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender() {
        // The header shows the selection count after WindowHeader_Selection.
        this.ToolbarText = Language.WindowHeader_Selection + Game.Instance.selectedObjs.Count;

        // The tallies are rebuilt from scratch on every render, so they always match the current
        // selection.
        workingCountByUnitType.Clear();
        workingTotalHealthByUnitType.Clear();
        workingMinimumHealthByUnitType.Clear();
        foreach (ForegroundObject unit in Game.Instance.selectedObjs) {
            #region Working Count By Unit Type
            if (workingCountByUnitType.ContainsKey( unit.UnitData ) == false)
                workingCountByUnitType[unit.UnitData] = 1;
            else
                workingCountByUnitType[unit.UnitData]++;
            #endregion
            #region Working Total Health By Unit Type
            if (workingTotalHealthByUnitType.ContainsKey(unit.UnitData) == false) {
                // The total is kept as FInt; the minimum stays int and is replaced only by a
                // strictly lower health.
                workingTotalHealthByUnitType[unit.UnitData] = (FInt)unit.Health;
            } else {
                workingTotalHealthByUnitType[unit.UnitData] += unit.Health;
            }
            #endregion
            #region Working Minimum Health By Unit Type
            if (workingMinimumHealthByUnitType.ContainsKey(unit.UnitData) == false) {
                workingMinimumHealthByUnitType[unit.UnitData] = unit.Health;
            } else if (workingMinimumHealthByUnitType[unit.UnitData] > unit.Health) {
                workingMinimumHealthByUnitType[unit.UnitData] = unit.Health;
            }
            #endregion
        }

        tempKeysList.Clear();
        tempKeysList.AddRange(workingCountByUnitType.Keys);

        // Orders rows by ShipTypeName, then by ShipLevel ascending, then by TypeName. Names are
        // compared only when the underlying values differ.
        tempKeysList.Sort((ForegroundUnitType Left, ForegroundUnitType Right) => {
            if (Left.Immutable.ShipType != Right.Immutable.ShipType)
                return Left.Immutable.ShipTypeName.CompareTo(Right.Immutable.ShipTypeName);
            if (Left.Immutable.ShipLevel != Right.Immutable.ShipLevel)
                return Left.Immutable.ShipLevel.CompareTo(Right.Immutable.ShipLevel);
            if (Left.Immutable.Type != Right.Immutable.Type)
                return Left.Immutable.TypeName.CompareTo(Right.Immutable.TypeName);
            return 0;
        });

        //We fill the Button Set with the data of the items selected by the user.
        this.buttonSet.SetItems(tempKeysList);
        // Example: 5 types give a height of 80; 30 or more types give the fixed 480, and the list
        // scrolls.
        if (tempKeysList.Count >= MAX_TYPES_WITHOUT_SCROLLING) {
            this.buttonSet.SetHeight(maxButtonSetHeight);
        } else {
            this.buttonSet.SetHeight(LINE_HEIGHT * tempKeysList.Count);
        }

        SetFromControls();

        //Try to follow the PlanetarySummaryWindow if it is open.
        if (PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame) {
            this.SetPosition(PlanetarySummaryWindow.Instance.Bounds.x - this.Bounds.width - 15, Game.Instance.ActualHeight - this.Bounds.height - 10);
        } else {
            this.SetPosition(Game.Instance.ActualWidth - this.Bounds.width - 10, Game.Instance.ActualHeight-this.Bounds.height-10);
        }

        return true;
    }

    /// <summary>
    /// These collections are static, so the static click handler and the instance methods share
    /// them, and they are reused each frame rather than reallocated.
    /// </summary>
    static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
    static readonly Dictionary<ForegroundUnitType, FInt> workingTotalHealthByUnitType = new Dictionary<ForegroundUnitType, FInt>();
    static readonly Dictionary<ForegroundUnitType, int> workingMinimumHealthByUnitType = new Dictionary<ForegroundUnitType, int>();
    static readonly List<ForegroundUnitType> tempKeysList = new List<ForegroundUnitType>();
    static readonly HashSet<ForegroundUnitType> pendingSelection = new HashSet<ForegroundUnitType>();

    #endregion
}
