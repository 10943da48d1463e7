/*
 * Shows a tooltip-style panel describing one unit type for purchase. The unit type is either the
 * item handed in through Show or, in ship placement mode, the type of the first placement in the
 * current construction template. PerformPreGUILogic decides each frame whether the panel is drawn.
 * SubclassCustomRender then picks the item, clears Item, and rebuilds the text lines only when one
 * of the inputs recorded in the lastRendered fields has changed. The rebuilt lines go into
 * mouseOverLines, which each repaint draws top to bottom; the panel then sizes itself to the text
 * and docks either in the bottom-right corner or above the visible button bars at the left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BuyTypeDetailWindow : AbstractZenmevelWindow {
    
	/// <summary>
	/// Single shared instance; the constructor is private, so all callers go through this field.
	/// </summary>
	public static BuyTypeDetailWindow Instance = new BuyTypeDetailWindow();

	/// <summary>
	/// Sits in the top window tier, cannot be dragged, and lets mouse clicks inside it fall through
	/// to the game.
	/// </summary>
	private BuyTypeDetailWindow() : base(WindowOrderTier.Top) {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    /// <summary>
    /// Set by Show and cleared by each repaint, so the panel stays up only if Show supplies an item
    /// again before the next PerformPreGUILogic, or if ship placement mode is active.
    /// </summary>
    private ForegroundUnitType Item = null;
    /// <summary>
    /// Index of a modular ship template for the item; -1 means none, and then no template line is
    /// added.
    /// </summary>
    public int TemplateIndex = -1;
    public bool IsForShipPlacement = false;
    public bool ParentButtonIsEnabled = false;
    public bool AreAllButtonsDisabled = false;
    public bool IsNonStandardDisplay = false;

    /// <summary>
    /// Lines from the item, plus temporary lines tagged "tmp" that are stripped from the end again
    /// after each rebuild.
    /// </summary>
    private List<TextLine> workingLines = new List<TextLine>();
    /// <summary>
    /// The subset of lines actually drawn; it persists between frames and is refilled only when the
    /// cached inputs change.
    /// </summary>
    private List<TextLine> mouseOverLines = new List<TextLine>();

    /// <summary>
    /// Snapshot of every input used in the last line rebuild; a difference in any one of them
    /// triggers a rebuild in SubclassCustomRender.
    /// </summary>
    private ForegroundUnitType lastRenderedItem = null;
    private int lastRenderedTemplateIndex = -1;
    private bool lastRenderedIsForShipPlacement = false;
    private bool lastRenderedParentButtonIsEnabled = false;
    private bool lastRenderedAreAllButtonsDisabled = false;
    private bool lastRenderedForReferenceTab = false;
    private bool lastRenderedIsNonStandardDisplay = false;
    private string lastRenderedCannotPlaceReason = "";
    private int lastRenderedShipCapUsed = 0;

    /// <summary>
    /// Resets both the request fields and the cache, so a new game cannot match the snapshot left
    /// by the previous one and reuse its lines.
    /// </summary>
    protected override void SubclassReinitializeForNewGame ()
    {
        this.Item = null;
        this.TemplateIndex = -1;
        this.IsForShipPlacement = false;
        this.ParentButtonIsEnabled = false;
        this.AreAllButtonsDisabled = false;
        this.IsNonStandardDisplay = false;
        this.workingLines.Clear();
        this.mouseOverLines.Clear();

        this.lastRenderedItem = null;
        this.lastRenderedTemplateIndex = -1;
        this.lastRenderedIsForShipPlacement = false;
        this.lastRenderedParentButtonIsEnabled = false;
        this.lastRenderedAreAllButtonsDisabled = false;
        this.lastRenderedForReferenceTab = false;
        this.lastRenderedIsNonStandardDisplay = false;
        this.lastRenderedCannotPlaceReason = "";
        this.lastRenderedShipCapUsed = 0;
    }

    protected override void SubclassInit() {
        // Only the width lasts; the render sets the height to the drawn text on each repaint.
        this.SetSize(740, 300);
    }

    public override void PerformPreGUILogic() {
        // Cleared every frame and set again below only while ship placement input mode is active,
        // so placement display never lingers after that mode ends.
        this.IsForShipPlacement = false;
        // Hidden in the lobby, during chart export, at game start and in galaxy view. It is also
        // hidden while a HUD-suppressing window is open, unless the stats, unit type selection or
        // per-player controls window is drawn as well.
        if (Game.Instance == null ||
            Game.Instance.InLobby ||
            Game.Instance.IsExportingUnitRelativeChart ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            Game.Instance.ShowGalaxyView ||
            (ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() &&
            !InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame &&
            !UnitTypeSelectionWindow.Instance.ShouldBeDrawnNextGUIFrame &&
            !PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame)) {
            this.ShouldBeDrawnNextGUIFrame = false;
        } else if ( this.Item == null ) {
            // With no item requested, the panel appears only during ship placement, where the
            // render finds the item itself.
            if ( Game.Instance.InputMode == InputMode.ShipPlacement ) {
                this.ShouldBeDrawnNextGUIFrame = true;
                this.IsForShipPlacement = true;
                this.IsNonStandardDisplay = false;
            } else {
                this.ShouldBeDrawnNextGUIFrame = false;
            }
        } else {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY ) {
        // IMGUI calls this for layout and input events too; acting only on Repaint keeps Item from
        // being cleared on an earlier pass of the same frame before anything is drawn.
        if ( Event.current.type != EventType.Repaint )
            return;
        ForegroundUnitType item = null;
        string cannotPlaceReason = "";
        if ( IsForShipPlacement ) {
            // The placed type comes from the first placement's RightItem, looked up in the local
            // player's unit types. If the template is missing, has no placements or has None
            // there, item stays null and nothing is drawn.
            if ( Game.Instance.ShipPlacementConstructionTemplate != null &&
                 Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 &&
                  Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem != ForegroundObjectType.None ) {
                ForegroundObjectType item2 = Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem;
                Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                if ( localPlayer.UnitTypes[(int)item2] != null )
                    item = localPlayer.UnitTypes[(int)item2];
                cannotPlaceReason = Game.Instance.LastShipPlacementModeRedReason;
            }
        } else {
            item = Item;
        }
        // Clearing here means a request from Show is drawn on one repaint only, never on later
        // frames.
        Item = null;
        if ( item == null )
            return;

        // True when any of the three overlay windows is drawn, during ship placement, or for a
        // non-standard display. In that mode a disabled button's name line gets no lock text, and
        // the panel docks in the bottom-right corner.
        bool areButtonsForReference = !( !InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame &&
            !UnitTypeSelectionWindow.Instance.ShouldBeDrawnNextGUIFrame &&
            !PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame &&
            !IsForShipPlacement ) || IsNonStandardDisplay;

        List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;
        // The ships in service change as they are built and lost, so their count is an input too.
        int shipCapUsedNow = item.Player == null ? 0 : item.ShipCapUsed;
        // Rebuild only when an input differs from the snapshot. For example, building a ship moves
        // shipCapUsedNow from 3 to 4, which forces new ship-count text even though the item is the
        // same.
        if ( item != lastRenderedItem || lastRenderedTemplateIndex != TemplateIndex || lastRenderedIsForShipPlacement != IsForShipPlacement ||
        lastRenderedParentButtonIsEnabled != ParentButtonIsEnabled || lastRenderedAreAllButtonsDisabled != AreAllButtonsDisabled ||
        lastRenderedForReferenceTab != areButtonsForReference || lastRenderedIsNonStandardDisplay != IsNonStandardDisplay ||
        lastRenderedCannotPlaceReason != cannotPlaceReason || lastRenderedShipCapUsed != shipCapUsedNow ) {
            lastRenderedItem = item;
            lastRenderedTemplateIndex = TemplateIndex;
            lastRenderedIsForShipPlacement = IsForShipPlacement;
            lastRenderedParentButtonIsEnabled = ParentButtonIsEnabled;
            lastRenderedAreAllButtonsDisabled = AreAllButtonsDisabled;
            lastRenderedForReferenceTab = areButtonsForReference;
            lastRenderedIsNonStandardDisplay = IsNonStandardDisplay;
            lastRenderedCannotPlaceReason = cannotPlaceReason;
            lastRenderedShipCapUsed = shipCapUsedNow;
            this.mouseOverLines.Clear();
            // Takes the buy-mode lines as seen by the local player; the extra lines below are
            // appended after them.
            workingLines = item.GetTextLines(R, UnitTypeTextLinesType.Buy, Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
            int curHeight = 0;
            int curWidth = 550;
            // Appends a hint built around the type name when the type can be placed at a planet
            // automatically.
            if (item.Immutable.CanAutoPlaceAtPlanet ) {
                workingLines.Add(new TextLine("tmp", Language.CtrlClickBuild1 + item.Immutable.TypeName + Language.CtrlClickBuild2, FontType.MediumTooltip, ColorMath.TemplateColor));
            }
            if (this.TemplateIndex != -1) {
                ModularShipTemplate moduleTemplateObjectFromTemplateIndex = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex(item, this.TemplateIndex);
                if (moduleTemplateObjectFromTemplateIndex != null) {
                    workingLines.Add(new TextLine("tmp", Language.ModularShipTemplate + ": " + moduleTemplateObjectFromTemplateIndex.DisplayName + "\n" + moduleTemplateObjectFromTemplateIndex.Description, FontType.MediumTooltip, ColorMath.TemplateColor));
                }
            }
            // The red reason is shown only while the last placement check failed and supplied a
            // non-empty reason.
            if ( IsForShipPlacement && Game.Instance.LastShipPlacementModeRed &&
                cannotPlaceReason != "" )
                workingLines.Add( new TextLine("tmp", Language.CannotPlace + cannotPlaceReason, FontType.MediumTooltip, ColorMath.DarkRed) );
            foreach ( TextLine line in workingLines ) {
                // The "Nm" line gets its suffix here. With the parent button enabled it shows
                // ships in service; otherwise it shows empty text for reference or all-disabled
                // displays, or the locked text.
                switch ( line.Descriptor ) {
                    case "Nm":
                        if ( this.ParentButtonIsEnabled ) {
                            bool show = true;
                            bool useLocalPlayerCount;
                            // When the first selected object's type asks for it, the local
                            // player's own count is shown instead of the item's.
                            if ( selectedObjs != null && selectedObjs.Count > 0 )
                                useLocalPlayerCount = selectedObjs[0].UnitData.Immutable.NeedToDisplayLocalPlayerShipCapOnBuyUI;
                            else
                                useLocalPlayerCount = false;
                            int shipCapUsed;
                            if ( useLocalPlayerCount ) {
                                shipCapUsed = item.ShipCapUsedByLocalPlayer_NonSimOnly;
                            } else if ( item.Player == null ) {
                                shipCapUsed = 0;
                                show = false;
                            } else if ( item.Player.Number >= 0 ) {
                                // For a type with a per-planet human cap, count only this player's
                                // units of the type on the current planet; otherwise use the
                                // item's overall ship cap usage.
                                if ( item.Immutable.HumanPerPlanetShipCap > 0 && Game.Instance.LocalCurrentPlanetNonSim != null )
                                {
                                    shipCapUsed = Game.Instance.LocalCurrentPlanetNonSim.GetNumberOfHumanPerPlanetCapUnitsOfThisTypeAndPlayer(item.Immutable.Type, item.PlayerNumber);
                                }
                                else
                                {
                                    shipCapUsed = item.ShipCapUsed;
                                }
                            } else {
                                shipCapUsed = 0;
                            }
                            // With a ship cap the suffix holds the used count, the first
                            // in-service text and the effective cap; for 3 used of 10, "(3", then
                            // ShipsInService1, then "10". Without a cap only the count appears.
                            // The leading spaces push the suffix away from the name.
                            if ( show )
                                line.AddedText =
                                    "                    (" + (item.Immutable.UsesShipCap
                                                                ? shipCapUsed + Language.ShipsInService1 + item.GetEffectiveShipCap(null, false)
                                                                : shipCapUsed.ToString()) + Language.ShipsInService2;
                        } else {
                            if ( areButtonsForReference )
                                line.AddedText = "";
                            else {
                                if ( AreAllButtonsDisabled == true )
                                    line.AddedText = "";
                                else {
                                    line.AddedText = Language.Locked;
                                    // Hero module types behind a prerequisite tech with a positive
                                    // purchase cost also show that cost after the locked text.
                                    if ( item.Immutable.SpecialModuleType.GetIsHeroType() && item.Immutable.Prerequisite != TechType.None ) {
                                        Tech prototype = DatabaseContent.TechPrototypes[(int)item.Immutable.Prerequisite];
                                        if ( prototype.PurchaseCost > 0 )
                                            line.AddedText = line.AddedText + ' ' + string.Format(Language.Current.GetValue("LockedSuffixForHeroModuleCost"), prototype.PurchaseCost);
                                    }
                                }
                            }
                        }
                        break;
                    case "tmp":
                        break;
                    default:
                        // In ship placement only the name and temporary lines are kept; every
                        // other descriptor is skipped.
                        if ( IsForShipPlacement ) {
                            continue;
                        }
                        break;
                }
                curHeight += line.TextSize.Height;
                if ( line.TextSize.Width > curWidth )
                    curWidth = line.TextSize.Width;
            }
            // mouseOverLines receives the same selection the first loop measured: name and
            // temporary lines always, the rest only outside ship placement.
            foreach ( TextLine line in workingLines ) {
                switch ( line.Descriptor ) {
                    case "Nm":
                    case "tmp":
                        break;
                    default:
                        if ( IsForShipPlacement ) {
                            continue;
                        }
                        break;
                }
                mouseOverLines.Add( line );
            }

            // Drops the temporary lines appended above from the end of workingLines;
            // mouseOverLines keeps its own references, so those lines are still drawn.
            while ( workingLines.Count > 0 && workingLines[workingLines.Count - 1].Descriptor == "tmp" )
                workingLines.RemoveAt( workingLines.Count - 1 );
        }
        // Lines are drawn from a 5-pixel top margin, and the final y becomes the window height.
        int y = 5;
        int lastLineHeight = 0;
        foreach ( TextLine line in mouseOverLines ) {
            string cachedText = line.DrawnText + line.AddedText;
            // Purpose 1 marks a cost line on a unit type that has one; the cost graphics are drawn
            // at the same spot before the text.
            bool hasCostLine = (line.UnitTypePurposeID == 1) && line.UnitType != null && line.UnitType.GetEffectiveHasCostLine();
            if (hasCostLine )
                line.UnitType.RenderCostLine(Game.Instance.renderer, WindowLeftX + 5, WindowTopY + y, Game.Instance.selectedObjs );
            int width = (int)Bounds.width - 10;
            Game.Instance.renderer.DrawGUIText(cachedText, WindowLeftX + 5, WindowTopY + y, width, 10000f, line.InnerColor, FontType.MediumTooltip);
            // A cost line advances by the previous line's measured height instead of measuring its
            // own text.
            if ( hasCostLine ) {
                y += lastLineHeight;
            } else {
                lastLineHeight = Game.Instance.renderer.MeasureGUIText( cachedText, width, FontType.MediumTooltip ).Height;
                y += lastLineHeight;
            }
        }
        this.SetHeight( y );
        if ( areButtonsForReference ) {
            // Reference mode anchors the bottom-right corner 10 pixels from the screen edges.
            this.SetPosition( Game.Instance.ActualWidth - 10 - (int)Bounds.width, Game.Instance.ActualHeight - 10 - (int)Bounds.height );
        } else {
            // Otherwise the bottom edge sits 15 pixels above the highest visible global,
            // buy-or-tech or buy-queue button window, or 10 pixels above the screen bottom. For
            // example, screen height 1080 and a bar whose top is at 900 give bottomY 885, so a
            // 200-pixel panel goes at y 685.
            float bottomY = Game.Instance.ActualHeight - 10;

            foreach ( GameButtonWindow window in GameButtonWindow.Instances ) {
                if ( !window.ShouldBeDrawnNextGUIFrame )
                    continue;
                switch ( window.GameButtonCategory ) {
                    case GameButtonCategory.Global:
                    case GameButtonCategory.BuyOrTech:
                    case GameButtonCategory.BuyQueue:
                        if ( window.Bounds.yMin - 15 < bottomY )
                            bottomY = window.Bounds.yMin - 15;
                        break;
                    default:

                        break;
                }
            }

            this.SetPosition( 10, bottomY - (int)Bounds.height );
        }
    }

    /// <summary>
    /// Requests the panel for a single repaint; the next repaint consumes the request.
    /// </summary>
    public void Show( ForegroundUnitType Item, bool IsNonStandardDisplay) {
        this.Item = Item;
        this.IsNonStandardDisplay = IsNonStandardDisplay;
    }
}
