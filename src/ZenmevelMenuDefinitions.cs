/*
 * Defines the concrete context-menu sets, each a singleton reached through its static Instance,
 * with a private constructor that sets its input context. Refresh rebuilds the MenuItems list from
 * current game state, and most sets return true only when the list was cleared or rebuilt. Items
 * are key-bind entries, click delegates, or switch-menu entries that move to another set; the
 * sub-menus point back to the top-level set. The top-level and galaxy-layout sets rebuild when
 * forced or empty, the give-resources set rebuilds when its tracked inputs change, and the
 * map-button and selection sets rebuild only when forced.
 */
using System.Collections.Generic;
using Zenmevel.HotM.ExternalVis;

/// <summary>
/// Root menu: a give-resources entry, then either the layout switch in galaxy view or four template
/// loaders in normal input mode, then a back entry.
/// </summary>
public class TopLevelContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    public static readonly TopLevelContextMenuItemSet Instance = new TopLevelContextMenuItemSet();
    private TopLevelContextMenuItemSet()
        : base()
    {
        this.InputContext = InputContext.ContextMenu_TopLevel;
    }
    public override bool Refresh( bool ForceFullRefresh )
    {
        // Rebuilds when forced or when the list is still empty, so the first Refresh fills it even
        // unforced; after that the entries stay as built until a forced refresh, even if the
        // galaxy view flag changes.
        if (ForceFullRefresh || this.MenuItems.Count <= 0)
        {
            this.MenuItems.Clear();

            //special case: top level
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu, KeyBindData.GetDataForBind( KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu ).Name ) );
            // Galaxy view takes precedence: while it is shown, the template loaders are not
            // offered even in normal input mode.
            if (Game.Instance.ShowGalaxyView)
            {
                this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_TopLevel_OpenContextMenu_SwitchGalaxyLayout, KeyBindData.GetDataForBind( KeyBind.ContextMenu_TopLevel_OpenContextMenu_SwitchGalaxyLayout ).Name ) );
            }
            else if (Game.Instance.InputMode == InputMode.Normal)
            {
            	// Slots are zero-based for the loader but shown one-based: i = 0 yields the label
            	// ending in 1, and i = 3 the one ending in 4.
            	for ( int i = 0; i < 4; i++ ) {
					MenuItems.Add( new ClickDelegateContextMenuItem( new ConstructionTemplateLoader( i ).Invoke, "Load Construction Template "+(i+1) ) );
            	}
            }

            // Back entry with a null target, unlike the sub-menus, whose back entries point to the
            // top-level set.
            this.MenuItems.Add( new SwitchMenuContextMenuItem( null, Language.Current.GetValue("ContextMenu_Back") ) );
            return true;
        }
        else
        {
            return false;
        }
    }
}
/// <summary>
/// Lets the local player pick recipients and a metal amount; the public fields are the inputs, and
/// the private last-copies record the values the list was built from.
/// </summary>
public class GiveResourcesContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    public static readonly GiveResourcesContextMenuItemSet Instance = new GiveResourcesContextMenuItemSet();
    /// <summary>
    /// Indexed by player ordinal 0 to 7; a true entry puts a leading asterisk on that player's name
    /// in the list.
    /// </summary>
    public bool[] IsIndicated_ByPlayerOrdinal = new bool[8];
    private bool[] lastIsIndicated_ByPlayerOrdinal = new bool[8];
    /// <summary>
    /// Shown as-is in the metal label, whatever its value.
    /// </summary>
    public int AmountOfMetalToGive = 0;
    private int lastAmountOfMetalToGive = 0;
    private GiveResourcesContextMenuItemSet()
        : base()
    {
        this.InputContext = InputContext.ContextMenu_GiveResources;
    }
    public override bool Refresh( bool ForceFullRefresh )
    {
        bool anyChanges;
        // A forced refresh skips the comparison; otherwise a rebuild needs a change in the amount
        // or in any of the eight flags.
        if (ForceFullRefresh)
        {
            anyChanges = true;
        }
        else
        {
            anyChanges = this.lastAmountOfMetalToGive != this.AmountOfMetalToGive;
            if (!anyChanges)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (this.lastIsIndicated_ByPlayerOrdinal[i] != this.IsIndicated_ByPlayerOrdinal[i])
                    {
                        anyChanges = true;
                        break;
                    }
                }
            }
        }
        // The snapshot is taken on every call, changed or not, so the next call compares against
        // the state as of this call. Example: the amount goes from 0 to 100; this call rebuilds
        // with Metal:100, and the next unforced call with 100 still set returns false.
        this.lastAmountOfMetalToGive = this.AmountOfMetalToGive;
        for (int i = 0; i < 8; i++)
            this.lastIsIndicated_ByPlayerOrdinal[i] = this.IsIndicated_ByPlayerOrdinal[i];
        if (anyChanges)
        {
            this.MenuItems.Clear();
            for ( int i = 0; i < 8; i++ )
            {
                // The player whose UI this process shows is never offered as a recipient, nor is
                // any player for whom GetMayBeGivenResourcesOrShips is false.
                if ( i != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                {
                    Player player = Game.Instance.players[i];
                    if ( !player.GetMayBeGivenResourcesOrShips() )
                    {
                        continue;
                    }
                    // Ordinal i maps to the toggle binding for player i + 1, so ordinal 0 uses the
                    // Player1 toggle.
                    KeyBind b = GetKeyBindForTogglingGivingToPlayerNumber( i );

                    this.MenuItems.Add( new KeyBindContextMenuItem( b, ( this.IsIndicated_ByPlayerOrdinal[i]?"*":"" )+player.Name ) );
                }
            }
            // One entry carries both the increase and decrease bindings and is labelled with the
            // current amount, for example Metal:250.
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_GiveResources_IncreaseMetal, KeyBind.ContextMenu_GiveResources_DecreaseMetal, Language.Metal + ":" + this.AmountOfMetalToGive ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_GiveResources_ExecuteGive, KeyBindData.GetDataForBind( KeyBind.ContextMenu_GiveResources_ExecuteGive ).Name ) );
            this.MenuItems.Add( new SwitchMenuContextMenuItem( TopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back") ) );
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Maps ordinals 0 to 7 onto the eight toggle bindings; anything outside that range yields
    /// KeyBind.None rather than an exception.
    /// </summary>
    private static KeyBind GetKeyBindForTogglingGivingToPlayerNumber( int PlayerNumber )
    {
        if ( PlayerNumber < 0 || PlayerNumber >= 8 )
            return KeyBind.None;
        switch ( PlayerNumber )
        {
            case 0:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer1;
            case 1:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer2;
            case 2:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer3;
            case 3:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer4;
            case 4:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer5;
            case 5:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer6;
            case 6:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer7;
            case 7:
                return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer8;
        }
        return KeyBind.None;
    }
}
/// <summary>
/// Offers the official layout, the local alternate, each of the eight players' alternates, a reset
/// of the local alternate to official, and back to the top level. Its content never depends on game
/// state, so it rebuilds only when forced or empty.
/// </summary>
public class SwitchGalaxyLayoutMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    public static readonly SwitchGalaxyLayoutMenuItemSet Instance = new SwitchGalaxyLayoutMenuItemSet();
    private SwitchGalaxyLayoutMenuItemSet()
        : base()
    {
        this.InputContext = InputContext.ContextMenu_SwitchGalaxyLayout;
    }
    public override bool Refresh( bool ForceFullRefresh )
    {
        if (ForceFullRefresh || this.MenuItems.Count <= 0)
        {
            this.MenuItems.Clear();

            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToOfficial, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToOfficial ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToMyAlternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToMyAlternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer1Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer1Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer2Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer2Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer3Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer3Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer4Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer4Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer5Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer5Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer6Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer6Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer7Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer7Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer8Alternate, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer8Alternate ).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_SwitchGalaxyLayout_ResetMyAlternateLayoutToOfficial, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_ResetMyAlternateLayoutToOfficial ).Name ) );
            this.MenuItems.Add( new SwitchMenuContextMenuItem( TopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back") ) ); 
            return true;
        }
        else
        {
            return false;
        }
    }
}
/// <summary>
/// Entries depend on the view at rebuild time: planet view offers minimap and galaxy map, and
/// galaxy view offers planet view.
/// </summary>
public class MapButtonContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    public static readonly MapButtonContextMenuItemSet Instance = new MapButtonContextMenuItemSet();
    private MapButtonContextMenuItemSet()
        : base()
    {
        this.InputContext = InputContext.ContextMenu_MapButton;
    }
    /// <summary>
    /// Set true by the minimap entry instead of switching views; nothing in this class sets it back
    /// to false.
    /// </summary>
    public bool ForcingMinimapOpen = false;
    public override bool Refresh( bool ForceFullRefresh )
    {
        // Rebuilds only on a forced refresh, and the result is false on both paths.
        if (ForceFullRefresh)
        {
            this.MenuItems.Clear();

            if (!Game.Instance.ShowGalaxyView)
            {
                this.MenuItems.Add(new ClickDelegateContextMenuItem(delegate(ContextMenuClickData A_1)
                    {
                        // The view is checked again at click time because the list reflects the
                        // view at its last rebuild; an entry left over from the other view does
                        // nothing. Each entry that acts plays the tab sound and hides the menu for
                        // the next GUI frame.
                        if (!Game.Instance.ShowGalaxyView)
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            this.ForcingMinimapOpen = true;
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_Minimap")));

                this.MenuItems.Add(new ClickDelegateContextMenuItem(delegate(ContextMenuClickData A_0)
                    {
                        if (!Game.Instance.ShowGalaxyView)
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_OpenGalaxyMap")));
            }
            else
            {
                this.MenuItems.Add(new ClickDelegateContextMenuItem(delegate(ContextMenuClickData A_0)
                    {
                        if (Game.Instance.ShowGalaxyView)
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_PlanetView")));
            }
        }
        return false;
    }

}
/// <summary>
/// Menu for the current selection, with options chosen by what the selected objects can do.
/// </summary>
public class GenericForegroundObjectTopLevelContextMenuItemSet: ContextMenuItemSet<ContextMenuItem>
{
    public static readonly GenericForegroundObjectTopLevelContextMenuItemSet Instance = new GenericForegroundObjectTopLevelContextMenuItemSet();
    private GenericForegroundObjectTopLevelContextMenuItemSet()
        : base()
    {
        this.InputContext = InputContext.ContextMenu_Selection_TopLevel;
    }
    public override bool Refresh( bool ForceFullRefresh )
    {
        List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;
        // With no selection, the list is emptied and true is returned on every call, forced or
        // not.
        if ( selectedObjs == null || selectedObjs.Count <= 0 )
        {
            //in this case, don't provide a menu at all
            this.MenuItems.Clear();
            return true;
        }

        if (ForceFullRefresh)
        {
            this.MenuItems.Clear();

            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_OpenMoveContextMenu, Language.Current.GetValue("ContextMenu_SpecialMove") ));
            this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_Stop, Language.Current.GetValue("ContextMenu_Stop") ));
            // One pass over the selection sets these flags: a scout that is not a hero ship, a
            // knowledge producer with nonzero move speed, and any transportable object.
            bool anyScouts = false;
            bool anyKnowledgeProducers = false;
            bool anyTransportables = false;

            bool anySameTypeWithAttachments = false;
            ForegroundObjectType sameTypeWithSlots = ForegroundObjectType.None;
            bool anyDifferentTypeWithAttachments = false;
            foreach ( ForegroundObject o in selectedObjs )
            {
                ForegroundObject obj = o;
                if ( obj.UnitData.Immutable.IsScout && !obj.UnitData.Immutable.IsHeroShip )
                    anyScouts = true;
                if ( obj.UnitData.Immutable.BaseKnowledgeProduction > 0 && obj.UnitData.MoveSpeed > 0 )
                    anyKnowledgeProducers = true;
                if ( obj.UnitData.Immutable.CanBeTransported )
                    anyTransportables = true;

                // Tracks whether all objects with attachment points share one type; objects
                // without points are ignored. Example: types A, A gives sameTypeWithSlots = A and
                // the design option; A then B clears that flag, sets the different-type flag, and
                // later objects are skipped.
                if ( !anyDifferentTypeWithAttachments )
                {
                    if ( obj.UnitData.Immutable.ShipAttachmentPoints != null && obj.UnitData.Immutable.ShipAttachmentPoints.Length > 0 )
                    {
                        if ( sameTypeWithSlots == ForegroundObjectType.None || sameTypeWithSlots == obj.UnitData.Immutable.Type )
                        {
                            sameTypeWithSlots = obj.UnitData.Immutable.Type;
                            anySameTypeWithAttachments = true;
                        }
                        else if ( !( sameTypeWithSlots == obj.UnitData.Immutable.Type ) )
                        {
                            anySameTypeWithAttachments = false;
                            anyDifferentTypeWithAttachments = true;
                        }
                    }
                }
            }
            // Auto-load appears if even one selected object can be transported.
            if ( anyTransportables )
            {
                this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_AutoLoad, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_AutoLoad ).Name ) );
            }
            // Scouts get both the auto explore and auto picket entries.
            if (anyScouts)
            {
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_SetAutoExplore, Language.Current.GetValue("ContextMenu_SetAutoExplore") ));
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.AutoPicket, KeyBindData.GetDataForBind(KeyBind.AutoPicket).Name));
            }
            if (anyKnowledgeProducers)
            {
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge, Language.Current.GetValue("ContextMenu_SetAutoGatherKnowledge") ));
            }
            //only show the ship placements option if the ship in question can produce at least one other ship
            //n.b. if not, then selecting it for placement will do nothing > as will clicking on a friendly planet while holding the placement thing
            if ( Game.Instance.ShipPlacementConstructionTemplate == Game.Instance.DefaultSinglePlacementConstructionTemplate && Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 && Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem != ForegroundObjectType.None )
            {
                // Reached only when the placement template is the default single template and its
                // first placement has a right item. The arc place option then needs the local
                // player's unit type at that index to be non-null.
                ForegroundUnitType middleUnitType = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).UnitTypes[(int)Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem];
                if (middleUnitType != null )
                {
                    this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_OpenArcPlaceContextMenu, Language.Current.GetValue("ContextMenu_ArcPlace")));
                }
            }
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenReferenceForShip, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenReferenceForShip ).Name ) );
            // The target reference option uses the first selected object whose kill target exists
            // and has a type other than None.
            ForegroundObject firstKillableObject = null;
            for ( int i = 0; i < Game.Instance.selectedObjs.Count; i++ )
            {
                ForegroundObject o = Game.Instance.selectedObjs[i];
                if ( o.ObjectToKill != null && o.ObjectToKill.UnitData.Immutable.Type != ForegroundObjectType.None )
                {
                    firstKillableObject = o.ObjectToKill;
                    break;
                }
            }
            if ( firstKillableObject != null )
            {
                this.MenuItems.Add(new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_OpenReferenceForTarget, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenReferenceForTarget ).Name ) );
            }

            // Offered only when the pass above found one shared type among the objects with
            // attachment points.
            if ( anySameTypeWithAttachments )
            {
                this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenShipDesignForTarget, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenShipDesignForTarget ).Name ) );
            }

            // Save entries need normal input mode and every selected object built via direct
            // placement; one object without it suppresses all four.
            if ( Game.Instance.InputMode == InputMode.Normal )
            {
                bool anyDirectPlaceableObjs = true;
                foreach ( ForegroundObject obj in Game.Instance.selectedObjs )
                {
                    if ( !obj.UnitData.Immutable.BuiltViaDirectPlacement )
                    {
                        anyDirectPlaceableObjs = false;
                        break;
                    }
                }

                if ( anyDirectPlaceableObjs )
                {
					// Same zero-based slots and one-based labels as the loader entries in the
					// top-level set.
					for ( int i = 0; i < 4; i++ ) {
						this.MenuItems.Add( new ClickDelegateContextMenuItem( new ConstructionTemplateSaver( i ).Invoke, "Save Construction Template "+(i+1) ) );
					}

                }
            }

            return true;
        }
        else
        {
            // An unforced refresh with a non-empty selection leaves the list untouched and returns
            // false.
            return false;
        }
    }
}
