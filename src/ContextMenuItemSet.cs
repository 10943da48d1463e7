/*
 * Defines the shared base for groups of context-menu entries and keeps fixed registries of their
 * singleton instances. Each set carries its own explanation text buffer and an input context,
 * which subclasses overwrite in their constructors. Refresh rebuilds the set's entries, and
 * PopulateButtonSet hands them to a button set. Both registries are built lazily on first request
 * and then reused.
 */
using System.Collections.Generic;
using Zenmevel.HotM.ExternalVis;

public abstract class ContextMenuItemSet
{
    public readonly ZenmevelCharacterDoubleBuffer ExplanationBuffer = new ZenmevelCharacterDoubleBuffer();
    public InputContext InputContext = InputContext.AnyTime;

    protected ContextMenuItemSet()
	{}
	public abstract bool Refresh( bool ForceFullRefresh );
	public abstract void PopulateButtonSet( ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh );
    /// <summary>
    /// Filled on the first GetInstances call and returned as the same list afterwards; the eight
    /// sets are added in a fixed order.
    /// </summary>
    static List<ContextMenuItemSet> instances = null;
    public static List<ContextMenuItemSet> GetInstances()
    {
        if (instances == null)
        {
            instances = new List<ContextMenuItemSet>();

            instances.Add(TopLevelContextMenuItemSet.Instance);
            instances.Add(GiveResourcesContextMenuItemSet.Instance);
            instances.Add(SwitchGalaxyLayoutMenuItemSet.Instance);
            instances.Add(MapButtonContextMenuItemSet.Instance);
            instances.Add(GenericForegroundObjectTopLevelContextMenuItemSet.Instance);
            instances.Add(SpecialUnloadContextMenuItemSet.Instance);
            instances.Add(SpecialMoveContextMenuItemSet.Instance);
            instances.Add(ArcPlaceContextMenuItemSet.Instance);
        }
        return instances;
    }
    /// <summary>
    /// Same lazy pattern as the full registry, but with seven sets: the map button set is left out
    /// of this list.
    /// </summary>
    static List<ContextMenuItemSet> instancesWithBindings = null;
    public static List<ContextMenuItemSet> GetInstancesWithBindings()
    {
        if (instancesWithBindings == null)
        {
            instancesWithBindings = new List<ContextMenuItemSet>();

            instancesWithBindings.Add(TopLevelContextMenuItemSet.Instance);
            instancesWithBindings.Add(GiveResourcesContextMenuItemSet.Instance);
            instancesWithBindings.Add(SwitchGalaxyLayoutMenuItemSet.Instance);
            instancesWithBindings.Add(GenericForegroundObjectTopLevelContextMenuItemSet.Instance);
            instancesWithBindings.Add(SpecialUnloadContextMenuItemSet.Instance);
            instancesWithBindings.Add(SpecialMoveContextMenuItemSet.Instance);
            instancesWithBindings.Add(ArcPlaceContextMenuItemSet.Instance);
        }
        return instancesWithBindings;
    }
    /// <summary>
    /// Default for sets that ignore mouse-downs outside the menu: the result is EventHadNoResult
    /// for any click type.
    /// </summary>
    public virtual ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent( ClickType ClickType )
    { return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult; }
}
