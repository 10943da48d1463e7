/*
 * Drives the special-move context menu. It holds the move options the player toggles (group,
 * formation, stance, queued and the arc settings) and turns the window's destination, plus a point
 * on a circle in arc mode, into a move command for the selected ships. Refresh rebuilds entries
 * and explanation only when an option or a watched window value differs from what it cached on the
 * last call. A forced refresh resets both points and may reload options from the selected ships.
 * Key binds flip options or arm a point pick, and outside clicks store picked points; both paths
 * can end in IssueSpecialMoveOrder, which chooses one of three command types and requests it from
 * the game.
 */
using System.Text;
using Zenmevel.Universal;
using System.Collections.Generic;
using Zenmevel.HotM.External;
using Zenmevel.HotM.Data;
using Zenmevel.HotM.Foreground;
using Zenmevel.HotM.Core;
namespace Zenmevel.HotM.ExternalVis
{
    public class SpecialMoveContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        #region class-level vars

        /// <summary>
        /// Arc width moves in 30-degree steps and stays within 30 to 360 through HandleKeyBind.
        /// </summary>
        public const int DEGREES_OF_ARC_INCREMENT = 30;
        public const int MAX_DEGREES = 360;
        public const int MIN_DEGREES = 30;


        /// <summary>
        /// Move options. A forced Refresh overwrites the first four from the selected ships unless
        /// IsRememberingModes is set.
        /// </summary>
        public bool IsGroupMove = false;
        public bool IsFormationMove = false;
        public bool IsAttackMove = false;
        public bool IsFreeRoamingDefenderMove = false;
        public bool IsQueuedMove = false;
        public bool IsRememberingModes = false;

        /// <summary>
        /// Right-click catching is stored separately for normal mode and arc mode and read through
        /// IsCatchingRightClicks. Arc mode starts with it on, and the arc layout of the menu lists
        /// no entry to change it.
        /// </summary>
        private bool IsCatchingRightClicks_Move = false;
        private bool IsCatchingRightClicks_ArcMove = true;
        /// <summary>
        /// Switches the menu between the normal and arc layouts, and makes IssueSpecialMoveOrder
        /// send an arc move, which takes priority over a formation move.
        /// </summary>
        public bool IsArcMoveEnabled = false;
        /// <summary>
        /// Arc width in degrees, starting at the full 360.
        /// </summary>
        public int DegreesOfArc = MAX_DEGREES;
        public bool IsFilledArc = false;

        #region cached state vars
        /// <summary>
        /// Values seen by the previous Refresh, compared against the live ones to decide whether
        /// the menu must be rebuilt.
        /// </summary>
        private bool LastIsGroupMove = false;
        private bool LastIsFormationMove = false;
        private bool LastIsAttackMove = false;
        private bool LastIsFreeRoamingDefenderMove = false;
        private bool LastIsQueuedMove = false;

        /// <summary>
        /// Holds the property's value, which reads the flag for whichever mode was active at the
        /// time.
        /// </summary>
        private bool LastIsCatchingRightClicks = false;
        private bool LastIsRememberingModes = false;

        private bool LastIsArcMoveEnabled = false;
        private int LastDegreesOfArc = MAX_DEGREES;
        private bool LastIsFilledArc = false;

        /// <summary>
        /// These two watch window state rather than this object, so picking a point on the circle
        /// or arming that pick also rebuilds the menu.
        /// </summary>
        private ZenmevelPoint LastPointOnCircle = ZenmevelPoint.ZeroZeroInstance;
        public bool LastIsSettingPointOnCircle = false;

        #endregion
        #endregion

        private SpecialMoveContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_SpecialMove;
        }
        /// <summary>
        /// The constructor is private, so Instance is the only object, and the methods below use
        /// Instance and this interchangeably.
        /// </summary>
        public static readonly SpecialMoveContextMenuItemSet Instance = new SpecialMoveContextMenuItemSet();

        /// <summary>
        /// Returns true when the entries were rebuilt or cleared, and false when nothing watched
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

            #region check if anything changed and decide what do to
            bool changed;

            if ( ForceFullRefresh )
            {
                changed = true;
                ContextMenuWindow.Instance.ShouldDrawDestination = true;
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;
                ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;

                // With remember modes off, each forced refresh reloads the group, formation,
                // attack and free-roaming flags from the selected ships through out parameters.
                // The queued and arc settings are kept.
                if ( !this.IsRememberingModes )
                    Game.Instance.SetMoveFlagsFromSelectedShips(out this.IsGroupMove, out this.IsFormationMove, out this.IsAttackMove, out this.IsFreeRoamingDefenderMove);
            }
            else
            {
                changed = (this.LastIsGroupMove != this.IsGroupMove ||
                           this.LastIsFormationMove != this.IsFormationMove ||
                           this.LastIsAttackMove != this.IsAttackMove ||
                           this.LastIsFreeRoamingDefenderMove != this.IsFreeRoamingDefenderMove ||
                           this.LastIsQueuedMove != this.IsQueuedMove ||
                           this.LastIsCatchingRightClicks != this.IsCatchingRightClicks ||
                           this.LastIsRememberingModes != this.IsRememberingModes ||
                           this.LastIsArcMoveEnabled != this.IsArcMoveEnabled ||
                           this.LastDegreesOfArc != this.DegreesOfArc ||
                           this.LastIsFilledArc != this.IsFilledArc ||
                           this.LastPointOnCircle != ContextMenuWindow.Instance.PointOnCircle);
                // Arming or disarming the point-on-circle pick counts as a change even when no
                // other value moved.
                changed = changed || (this.LastIsSettingPointOnCircle != ContextMenuWindow.Instance.IsSettingPointOnCircle);
            }

            // The cache is updated whether or not this call was forced, so the next call compares
            // against these values.
            this.LastIsGroupMove = this.IsGroupMove;
            this.LastIsFormationMove = this.IsFormationMove;
            this.LastIsAttackMove = this.IsAttackMove;
            this.LastIsFreeRoamingDefenderMove = this.IsFreeRoamingDefenderMove;
            this.LastIsQueuedMove = this.IsQueuedMove;

            this.LastIsCatchingRightClicks = this.IsCatchingRightClicks;
            this.LastIsRememberingModes = this.IsRememberingModes;

            this.LastIsArcMoveEnabled = this.IsArcMoveEnabled;
            this.LastDegreesOfArc = this.DegreesOfArc;
            this.LastIsFilledArc = this.IsFilledArc;

            this.LastPointOnCircle = ContextMenuWindow.Instance.PointOnCircle;
            this.LastIsSettingPointOnCircle = ContextMenuWindow.Instance.IsSettingPointOnCircle;
            #endregion

            if ( !changed )
                return false;

            // In arc mode the explanation asks for the center, then for the point on circle. Once
            // both are set, or outside arc mode, a single space is added instead.
            if (this.IsArcMoveEnabled)
            {
                if (Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
                    ExplanationBuffer.Add(Language.Current.GetValue("ArcMoveExplanation_1_SetCircleCenter"));
                else if (Mat.IsPointEmpty(ContextMenuWindow.Instance.PointOnCircle))
                    ExplanationBuffer.Add(Language.Current.GetValue("ArcMoveExplanation_2_SetPointOnCircle"));
                else
                    ExplanationBuffer.Add(' ');
            }
            else
                ExplanationBuffer.Add(' ');

            // The entry layout depends on mode. Normal mode lists Set Destination, Formation,
            // Execute and the right-click toggle. Arc mode lists arc degrees and the filled toggle
            // instead. Group, stance, queued, remember modes and Back appear in both.
            this.MenuItems.Clear();

            if (!this.IsArcMoveEnabled)
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_SetDestination, Language.Current.GetValue("ContextMenu_SetDestination")));

            if (this.IsArcMoveEnabled)
            {
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_IncreaseDegreesOfArc, KeyBind.ContextMenu_Move_DecreaseDegreesOfArc, Language.Current.GetValue("ArcMove_DegreesOfArc") + this.DegreesOfArc));
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleIsFilledArc, (this.IsFilledArc ? "*" : "") + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleIsFilledArc).Name));
            }

            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleGroupMove, (this.IsGroupMove ? "*" : "") + Language.Current.GetValue("ContextMenu_GroupMove")));
            
            if (!this.IsArcMoveEnabled)
            {
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleFormationMove, (this.IsFormationMove ? "*" : "") + Language.Current.GetValue("ContextMenu_FormationMove")));
            }

            // A single stance entry shows the current stance: free roaming defender takes
            // precedence over attack, and fire-while-moving is the fallback. Its bind cycles
            // through them in HandleKeyBind.
            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleMoveStance, Language.Current.GetValue(
                this.IsFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" :
                this.IsAttackMove ? "ContextMenu_AttackMove" :
                "ContextMenu_FireWhileMoving")));

            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleQueuedMove, (this.IsQueuedMove ? "*" : "") + Language.Current.GetValue("ContextMenu_QueuedMove")));

            if (!this.IsArcMoveEnabled)
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_Execute, Language.Current.GetValue("ContextMenu_Execute")));

            if (!this.IsArcMoveEnabled)
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute, (this.IsCatchingRightClicks ? "*" : "") + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute).Name));

            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleRememberModes, (this.IsRememberingModes ? "*" : "") + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleRememberModes).Name));
            this.MenuItems.Add(new SwitchMenuContextMenuItem(GenericForegroundObjectTopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back")));
            return true;
        }

        /// <summary>
        /// Left clicks store the mouse world point into whichever pick is armed, destination first,
        /// and keep the menu open. Right clicks drive the whole order when right clicks are being
        /// caught; otherwise they only cancel an armed pick. Other click types, and clicks with
        /// nothing to do, report no result.
        /// </summary>
        public override ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent(ClickType ClickType)
        {
            if (ClickType == ClickType.Left)
            {
                if (ContextMenuWindow.Instance.IsSettingDestination)
                {
                    ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                    ContextMenuWindow.Instance.IsSettingDestination = false;

                    return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                }
                else if ( ContextMenuWindow.Instance.IsSettingPointOnCircle )
                {
                    ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                    ContextMenuWindow.Instance.IsSettingPointOnCircle = false;

                    return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                }
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
            }
            else if (ClickType == ClickType.Right)
            {
                //if catching right clicks, issue order and indicate that yes we changed state
                if (this.IsCatchingRightClicks)
                {
                    // A caught right click sets the destination when not in arc mode, or when arc
                    // mode has no center yet. In arc mode the next caught click sets the point on
                    // circle instead.
                    if (!this.IsArcMoveEnabled || Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
                    {
                        //handle arc move set destination
                        ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                        ContextMenuWindow.Instance.IsSettingDestination = false;
                        if (!this.IsArcMoveEnabled)
                        { //in non-arc mode, we stop once we have the destination
                            // In normal mode one right click is a complete order, so the menu is
                            // asked to close.
                            this.IssueSpecialMoveOrder();

                            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu;
                        }
                        else
                        { //in arc mode, want to set the point on circle next
                            // In arc mode the first click only sets the center, so the
                            // point-on-circle pick is armed and the menu stays open.
                            ContextMenuWindow.Instance.IsSettingPointOnCircle = true;
                            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                        }
                    }
                    else
                    {
                        //handle the arc setting the last point
                        ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                        ContextMenuWindow.Instance.IsSettingDestination = false;
                        ContextMenuWindow.Instance.IsSettingPointOnCircle = false;

                        // The order is issued before the points are reset because
                        // IssueSpecialMoveOrder reads both from the window.
                        this.IssueSpecialMoveOrder();

                        //reset it all
                        ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;
                        ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;

                        return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu;
                    }
                }
                else
                {
                    // Without catching, a right click backs out of an armed pick, destination
                    // first, and keeps the menu open. With nothing armed it falls through to no
                    // result.
                    if (ContextMenuWindow.Instance.IsSettingDestination)
                    {
                        ContextMenuWindow.Instance.IsSettingDestination = false;
                        return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                    }
                    if (ContextMenuWindow.Instance.IsSettingPointOnCircle)
                    {
                        ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                        return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                    }
                }
            }

            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
        }

        /// <summary>
        /// Does nothing without a destination. In arc mode it also needs a point on circle distinct
        /// from the center, since radius and angle are derived from those two points.
        /// </summary>
        public void IssueSpecialMoveOrder() {
            if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) )
                return;
            if ( this.IsArcMoveEnabled )
            {
                if (Mat.IsPointEmpty(ContextMenuWindow.Instance.PointOnCircle))
                    return;

                if ( ContextMenuWindow.Instance.DestinationPoint.X == ContextMenuWindow.Instance.PointOnCircle.X &&
                     ContextMenuWindow.Instance.DestinationPoint.Y == ContextMenuWindow.Instance.PointOnCircle.Y )
                    return;
            }

            StringBuilder temp = new StringBuilder();
            int groupNum = 0;
            int placement = 0;
            bool group = Instance.IsGroupMove;
            // Fills temp with the selected ships' numbers, comma-delimited. group is passed by
            // ref, and its value after the call decides whether groupNum and placement are kept or
            // zeroed.
            Game.Instance.GetSelectedShipsAsCommaDelimitedFGObjectNumberList(temp, ref groupNum, ref placement, false, false, ref group);
            if (!group)
            {
                groupNum = 0;
                placement = 0;
            }

            // An empty ship list means no command is built.
            if ( temp.Length > 0 )
            {
                GameCommand command;
                
                if ( this.IsArcMoveEnabled )
                {
                    // The arc is sent as center, radius and angle. Radius is the distance from the
                    // center to the point on circle, and angle is the direction of that point,
                    // truncated to whole degrees through IntValue.
                    int radius = Mat.DistanceBetweenPoints( ContextMenuWindow.Instance.DestinationPoint, 
                                                            ContextMenuWindow.Instance.PointOnCircle );
                    int angle = Mat.AngleBetweenPointsDegrees(  ContextMenuWindow.Instance.DestinationPoint,
                                                            ContextMenuWindow.Instance.PointOnCircle ).IntValue;

                    command = GameCommand.Create(GameCommandType.ArcMove, false );
                    // Fill takes a positional array. Stance is encoded as 2 for free roaming
                    // defender, 1 for attack and 0 otherwise; flags are 1 or 0. Then come group
                    // number, placement, a fixed 0, radius, angle, arc degrees and the filled
                    // flag.
                    command.Fill( new object[] { temp,
                                                 ContextMenuWindow.Instance.DestinationPoint.X,
                                                 ContextMenuWindow.Instance.DestinationPoint.Y,
                                                 this.IsFreeRoamingDefenderMove ? 2 : this.IsAttackMove ? 1 : 0,
                                                 this.IsQueuedMove ? 1 : 0,
                                                 groupNum,
                                                 placement,
                                                 0,
                                                 radius,
                                                 angle,
                                                 DegreesOfArc,
                                                 IsFilledArc ? 1 : 0 } );
                }
                else if (Instance.IsFormationMove)
                {
                    // A formation move uses the same leading fields as a plain move, plus a
                    // trailing 1.
                    command = GameCommand.Create(GameCommandType.SetFormation, false);
                    command.Fill(new object[] { temp,
                                                ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y,
                                                Instance.IsFreeRoamingDefenderMove ? 2 : Instance.IsAttackMove ? 1 : 0,
                                                Instance.IsQueuedMove ? 1 : 0,
                                                groupNum,
                                                placement,
                                                1 });
                }
                else
                {
                    // A plain move sends the ship list, destination, stance, queued flag, group
                    // number and placement.
                    command = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                    command.Fill(new object[] { temp,
                                                ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y,
                                                Instance.IsFreeRoamingDefenderMove ? 2 : Instance.IsAttackMove ? 1 : 0,
                                                Instance.IsQueuedMove ? 1 : 0,
                                                groupNum,
                                                placement });
                }

                Game.Instance.RequestGameCommand(command);
            }
        }

        /// <summary>
        /// Routes to the setting for the current mode, so toggling it in one mode leaves the other
        /// mode's value unchanged.
        /// </summary>
        public bool IsCatchingRightClicks
        {
            get
            {
                if (this.IsArcMoveEnabled)
                    return this.IsCatchingRightClicks_ArcMove;
                else
                    return this.IsCatchingRightClicks_Move;
            }
            set
            {
                if (this.IsArcMoveEnabled)
                    this.IsCatchingRightClicks_ArcMove = value;
                else
                    this.IsCatchingRightClicks_Move = value;
            }
        }

        /// <summary>
        /// Binds only change state. The menu text catches up on the next Refresh, which sees the
        /// changed values.
        /// </summary>
        public void HandleKeyBind(KeyBind Bind)
        {
            switch ( Bind )
            {
                case KeyBind.ContextMenu_Move_SetDestination:
                    // Toggles the destination pick and always disarms the point-on-circle pick, so
                    // at most one pick stays armed.
                    ContextMenuWindow.Instance.IsSettingDestination = !ContextMenuWindow.Instance.IsSettingDestination;
                    ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                    break;
                case KeyBind.ContextMenu_Move_ToggleGroupMove:
                    Instance.IsGroupMove = !Instance.IsGroupMove;
                    break;
                case KeyBind.ContextMenu_Move_ToggleFormationMove:
                    Instance.IsFormationMove = !Instance.IsFormationMove;
                    break;
                case KeyBind.ContextMenu_Move_ToggleMoveStance:
                    // The stance cycles from fire-while-moving to attack, then to free roaming
                    // defender, and back. With neither flag set, attack turns on; from attack it
                    // switches to free roaming; from free roaming it clears to fire-while-moving.
                    if ( !Instance.IsAttackMove )
                    {
                        if ( !Instance.IsFreeRoamingDefenderMove )
                            Instance.IsAttackMove = true;
                        else
                            Instance.IsFreeRoamingDefenderMove = false;
                    }
                    else
                    {
                        Instance.IsAttackMove = false;
                        Instance.IsFreeRoamingDefenderMove = true;
                    }
                    break;
                case KeyBind.ContextMenu_Move_ToggleQueuedMove:
                    Instance.IsQueuedMove = !Instance.IsQueuedMove;
                    break;
                case KeyBind.ContextMenu_Move_Execute:
                    IssueSpecialMoveOrder();
                    break;
                case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
                    this.IsCatchingRightClicks = !this.IsCatchingRightClicks;
                    break;
                case KeyBind.ContextMenu_Move_ToggleRememberModes:
                    this.IsRememberingModes = !this.IsRememberingModes;
                    break;
                case KeyBind.ContextMenu_Move_IncreaseDegreesOfArc:
                    // Arc-only binds return early outside arc mode. return and break have the same
                    // effect here because nothing follows the switch.
                    if (!this.IsArcMoveEnabled)
                        return;
                    // Clamped to the range: 360 plus 30 stays at 360, and 30 minus 30 comes back
                    // to 30.
                    this.DegreesOfArc += DEGREES_OF_ARC_INCREMENT;
                    if (this.DegreesOfArc > MAX_DEGREES)
                        this.DegreesOfArc = MAX_DEGREES;
                    break;
                case KeyBind.ContextMenu_Move_DecreaseDegreesOfArc:
                    if (!this.IsArcMoveEnabled)
                        return;
                    this.DegreesOfArc -= DEGREES_OF_ARC_INCREMENT;
                    if (this.DegreesOfArc < MIN_DEGREES)
                        this.DegreesOfArc = MIN_DEGREES;
                    break;
                case KeyBind.ContextMenu_Move_ToggleIsFilledArc:
                    if (!this.IsArcMoveEnabled)
                        return;
                    this.IsFilledArc = !this.IsFilledArc;
                    break;
                case KeyBind.ContextMenu_Move_ToggleIsSettingPointOnCircle:
                    if (!this.IsArcMoveEnabled)
                        return;
                    // Arms or disarms the point-on-circle pick, and cancels any destination pick.
                    ContextMenuWindow.Instance.IsSettingPointOnCircle = !ContextMenuWindow.Instance.IsSettingPointOnCircle;
                    ContextMenuWindow.Instance.IsSettingDestination = false;
                    break;
            }
        }     
    }
}
