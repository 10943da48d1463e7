/*
 * Runs the arc-placement context menu. The player picks a center point and then a point on a
 * circle, and the set turns those two points, the ship count, line count and packing option into
 * the game's ship placement construction template for one unit type. Refresh rebuilds the menu
 * entries and the step-by-step explanation only when a counter, the pack flag or either window
 * point differs from what it cached on the previous call. Clicks outside the menu pick the two
 * points in order, key binds change the counts and packing, and both paths rebuild the template
 * through RecalculateConstructionTemplate. The template it builds is remembered, so a forced
 * Refresh accepts it as the current source.
 */
using System;
using Zenmevel.Universal;
using System.Collections.Generic;
using Zenmevel.HotM.Data;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.External;
using Zenmevel.HotM.Foreground;

namespace Zenmevel.HotM.ExternalVis
{
    public class ArcPlaceContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        #region class-level vars

        /// <summary>
        /// Unit type being laid out. A forced Refresh sets it from the first placement of the
        /// accepted template, and RecalculateConstructionTemplate reads it for spacing and for the
        /// type written into each placement.
        /// </summary>
        public ForegroundUnitType DataOfUnitBeingPlaced = null;
        /// <summary>
        /// Units per line, kept within 1 to 9999 by HandleKeyBind.
        /// </summary>
        private int shipsToPlace = 10;
        /// <summary>
        /// Number of parallel lines, kept within 1 to 9999; 1 means only the base line.
        /// </summary>
        private int linesToPlace = 1;
        /// <summary>
        /// Passed to the point-filling call as its packing option, and shown in the menu with a
        /// leading asterisk when on.
        /// </summary>
        private bool packItIn = false;

        #region cached state vars
        /// <summary>
        /// Values seen by the previous Refresh; a non-forced Refresh rebuilds the menu only when
        /// one of these differs from the live value.
        /// </summary>
        private int last_shipsToPlace = 10;
        private int last_linesToPlace = 1;
        private bool last_packItIn = false;
        private ZenmevelPoint last_point1 = ZenmevelPoint.ZeroZeroInstance;
        private ZenmevelPoint last_point2 = ZenmevelPoint.ZeroZeroInstance;
        /// <summary>
        /// The template this set produced last. A forced Refresh accepts it as well as the default
        /// single placement template, so an arc layout already in place does not empty the menu.
        /// </summary>
        private ConstructionTemplate last_builtTemplate = null;
        #endregion

        #endregion

        /// <summary>
        /// The constructor is private and Instance is the only object, so counts, packing and
        /// cached values persist between uses of the menu.
        /// </summary>
        private ArcPlaceContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_ArcPlace;
        }
        public static readonly ArcPlaceContextMenuItemSet Instance = new ArcPlaceContextMenuItemSet();

        /// <summary>
        /// Returns true when the entries were rebuilt or cleared, and false when nothing it watches
        /// changed. A missing or empty selection always clears the menu and returns true.
        /// </summary>
        public override bool Refresh(bool ForceFullRefresh)
        {
            List<ForegroundObject> objs = Game.Instance.selectedObjs;
            if ( objs == null || objs.Count == 0 )
            {
                this.MenuItems.Clear();
                return true;
            }

            bool changed;
            if ( ForceFullRefresh )
            {
                changed = true;
                // A forced refresh restarts the pick: both window points go back to
                // ZeroZeroInstance, and the window is told to draw the destination and the arc
                // radius.
                ContextMenuWindow.Instance.ShouldDrawDestination = true;
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;
                ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;
                ConstructionTemplate template = Game.Instance.ShipPlacementConstructionTemplate;

                #region invalid/empty template. punt and see if maybe a forced refresh cleaared this up
                // The default single placement template, or the template this menu last built, is
                // accepted as the source; anything else, or an empty one, empties the menu.
                if (template == null || (template != Game.Instance.DefaultSinglePlacementConstructionTemplate && template != this.last_builtTemplate) || template.UnitPlacements.Count <= 0)
                {
                    this.MenuItems.Clear();
                    return true;
                }
                // Only the first placement decides the unit type; a None type empties the menu.
                ForegroundObjectType type = template.UnitPlacements[0].RightItem;
                if (type == ForegroundObjectType.None)
                {
                    this.MenuItems.Clear();
                    return true;
                }
                // Unit data comes from the UI player's UnitTypes table, indexed by the object
                // type's numeric value.
                Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

                this.DataOfUnitBeingPlaced = player.UnitTypes[(int)type];
                #endregion
            }
            else
            {
                // Compares each cached value with its live counterpart, including both window
                // points, so moving either point or changing any counter triggers a rebuild.
                changed = ((this.last_shipsToPlace != this.shipsToPlace ||
                            this.last_linesToPlace != this.linesToPlace ||
                            this.last_packItIn != this.packItIn ||
                            this.last_point1 != ContextMenuWindow.Instance.DestinationPoint) ||
                            this.last_point2 != ContextMenuWindow.Instance.PointOnCircle);
            }

            // The cache is updated on every call, forced or not, so the next non-forced call
            // compares against this call's values.
            this.last_shipsToPlace = this.shipsToPlace;
            this.last_linesToPlace = this.linesToPlace;
            this.last_packItIn = this.packItIn;

            this.last_point1 = ContextMenuWindow.Instance.DestinationPoint;
            this.last_point2 = ContextMenuWindow.Instance.PointOnCircle;

            if (changed)
            {
                // The explanation names the first step still open (center, then point on circle,
                // then quantity), judged by Mat.IsPointEmpty on the window points.
                this.ExplanationBuffer.Clear();
                if (Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
                    this.ExplanationBuffer.Add(Language.Current.GetValue("ArcPlaceExplanation_1_SetCircleCenter"));
                else if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) )
                    this.ExplanationBuffer.Add(Language.Current.GetValue("ArcPlaceExplanation_2_SetPointOnCircle"));
                else
                    this.ExplanationBuffer.Add(Language.Current.GetValue("ArcPlaceExplanation_3_SpecifyQuantity"));

                // Entries in order: ship count, line count, pack toggle and Back to the generic
                // top-level menu. The two count entries each carry an increase bind and a decrease
                // bind.
                this.MenuItems.Clear();
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace, KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace, Language.Current.GetValue("ArcPlace_ShipsToPlace") + this.shipsToPlace));
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace, KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace, Language.Current.GetValue("ArcPlace_LinesToPlace") + this.linesToPlace));
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_ArcPlace_TogglePackItIn, (this.packItIn ? "*" : "") + KeyBindData.GetDataForBind(KeyBind.ContextMenu_ArcPlace_TogglePackItIn).Name));
                this.MenuItems.Add(new SwitchMenuContextMenuItem(GenericForegroundObjectTopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back")));
                return true;
            }
            return false;
        }

        /// <summary>
        /// ClickType is not consulted, so any outside click advances the pick. The first click
        /// stores the center and arms the point-on-circle pick. The second stores that point,
        /// rebuilds the template and disarms both picks. With neither pick armed, both flags are
        /// cleared and the event is reported as unhandled.
        /// </summary>
        public override ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent(ClickType ClickType)
        {
            if ( ContextMenuWindow.Instance.IsSettingDestination )
            {
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = true;

                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            else if (ContextMenuWindow.Instance.IsSettingPointOnCircle)
            {
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                // The point is stored before the rebuild because the rebuild reads both points
                // from the window.
                this.RecalculateConstructionTemplate();
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;

                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            else
            {
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;

                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
            }
        }

        /// <summary>
        /// Rebuilds the placement template from the window's two points and the current counts. It
        /// returns without touching the template while either point is empty or the two coincide.
        /// It reads DataOfUnitBeingPlaced, which a forced Refresh fills in.
        /// </summary>
        private void RecalculateConstructionTemplate()
        {
            if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) )
                return;
            if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) )
                return;

            if ( ContextMenuWindow.Instance.DestinationPoint.X == ContextMenuWindow.Instance.PointOnCircle.X &&
                 ContextMenuWindow.Instance.DestinationPoint.Y == ContextMenuWindow.Instance.PointOnCircle.Y )
                return; //we don't want to divide by 0

            #region main code for how it works
            ZenmevelPoint a;
            a.X = ContextMenuWindow.Instance.DestinationPoint.X;
            a.Y = ContextMenuWindow.Instance.DestinationPoint.Y;
            ZenmevelPoint b;
            b.X = ContextMenuWindow.Instance.PointOnCircle.X;
            b.Y = ContextMenuWindow.Instance.PointOnCircle.Y;

            #region Make Listy of Points
            List<ZenmevelPoint> list = new List<ZenmevelPoint>();

            // Spacing between positions is twice the unit's LoneUnitRadius multiplied by buffer.
            // For a radius of 20 and a buffer of 1, spaceNeeded is 20 and distanceApart is 40.
            int radius = this.DataOfUnitBeingPlaced.Immutable.LoneUnitRadius;

            FInt buffer = FInt.FromParts(1, 0);
            FInt spaceNeeded = ((FInt)radius) * buffer;

            FInt distanceApart = spaceNeeded + spaceNeeded;

            // The filling call receives the ship count, spacing and packing flag, and every later
            // step works only on the points it put into list.
            ShapeMoveFunctions.FillListWithPointsOnLine_NonSim(list, a, b, this.shipsToPlace, distanceApart, this.packItIn);
            #endregion

            #region  Mat.Transform Points .'. 
            // An empty list skips all shaping, and the template below is then replaced by one with
            // no placements, which makes the next forced Refresh empty the menu.
            if (list.Count > 0)
            {
                ZenmevelPoint middle;// find middle point and make it 0,0
                // The anchor is the integer midpoint of the first and last generated points. Every
                // position is shifted by it later, so placements are relative to the middle of the
                // base line.
                middle.X = list[0].X + list[list.Count - 1].X;
                middle.X = middle.X / 2;
                middle.Y = list[0].Y + list[list.Count - 1].Y;
                middle.Y = middle.Y / 2;

                //Make Up aka a matrix to determine one square, it's simple manipulation and averaging out
                int listCount = list.Count;
                int h, ha, bc;
                // (h, ha) is the step between neighbouring base points. A single point has no
                // neighbour, so a horizontal step of twice distanceApart, rounded by
                // GetNearestIntPreferringHigher, is used instead.
                if (list.Count == 1)
                {
                    h = (distanceApart*2).GetNearestIntPreferringHigher();
                    ha = 0;
                }
                else
                {
                    h = (list[1].X - list[0].X);
                    ha = (list[1].Y - list[0].Y);
                }
                //for the buidling of the shapes
                for (int i = 1; i < linesToPlace; i++)
                {
                    // Extra lines alternate sides of the base line at growing distance: i = 1, 2,
                    // 3 and 4 give dis = -1, 1, -2 and 2.
                    int dis = ((i - 1) / 2) + 1;
                    if (i % 2 == 1)
                        dis = -dis;

                    ZenmevelPoint newLoc;
                    // The offset is the step (h, ha) turned a quarter turn to (ha, -h) and scaled
                    // by dis. For a step of (30, 0), line i = 1 shifts by (0, 30) and line i = 2
                    // by (0, -30).
                    newLoc.X = ha * dis;
                    newLoc.Y = -h * dis;

                    //building rest of the shape column
                    for (int j = 0; j < listCount; j++)
                    {
                        // Only the first listCount entries, the base line, are copied. listCount
                        // was taken before any line was appended, so copies are never copied
                        // again.
                        ZenmevelPoint spot = list[j];
                        list.Add(ZenmevelPoint.Create(spot.X + newLoc.X, spot.Y + newLoc.Y));
                    }
                }

                //setting to the middle (0,0) for the game
                for (bc = 0; bc < list.Count; bc++)
                {
                    // The point is read, changed and written back because ZenmevelPoint is a
                    // struct and the list indexer returns a copy.
                    ZenmevelPoint thing = list[bc];
                    thing.X -= middle.X;
                    thing.Y -= middle.Y;
                    list[bc] = thing;
                }
            }
            #endregion
            #endregion

            // The new template goes into both the game and last_builtTemplate, which is what lets
            // a later forced Refresh accept it.
            Game.Instance.ShipPlacementConstructionTemplate = this.last_builtTemplate = new ConstructionTemplate();
            foreach (ZenmevelPoint spot in list)
            {
                ZenmevelPoint thing = spot;
                Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Add(new RefPair<ZenmevelPoint, ForegroundObjectType>(thing, this.DataOfUnitBeingPlaced.Immutable.Type));
            }
        }

        /// <summary>
        /// Every handled bind ends with a template rebuild, which returns early until both points
        /// have been set.
        /// </summary>
        public void HandleKeyBind(KeyBind Bind)
        {
            switch ( Bind )
            {
                case KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace:
                case KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace:
                    // The ship step is 1, times 10 with Build10 held and times 5 with Build5 held,
                    // so both together give 50. From 10 ships, decreasing by 50 gives -40, which
                    // is clamped to 1.
                    int change = 1;
                    if (Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10])
                        change *= 10;
                    if (Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5])
                        change *= 5;
                    if (Bind == KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace)
                        change = -change;

                    this.shipsToPlace += change;
                    if (this.shipsToPlace < 1)
                        this.shipsToPlace = 1;
                    if (this.shipsToPlace > 9999)
                        this.shipsToPlace = 9999;

                    this.RecalculateConstructionTemplate();
                    break;
                case KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace:
                case KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace:
                    // Lines always step by one; modifier keys are not read here.
                    change = 1;
                    
                    if (Bind == KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace)
                        change = -change;

                    this.linesToPlace += change;
                    if (this.linesToPlace < 1)
                        this.linesToPlace = 1;
                    if (this.linesToPlace > 9999)
                        this.linesToPlace = 9999;

                    this.RecalculateConstructionTemplate();
                    break;
                case KeyBind.ContextMenu_ArcPlace_TogglePackItIn:
                    this.packItIn = !this.packItIn;
                    this.RecalculateConstructionTemplate();
                    break;
            }
        }
    }
}
