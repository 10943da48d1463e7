/*
 * Generic base that keeps the menu entries as a typed list. PopulateButtonSet calls Refresh and
 * refills the button set from MenuItems whenever Refresh reports a change or a full refresh is
 * forced.
 */
using Zenmevel.Universal;
using System.Collections.Generic;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.Foreground;

namespace Zenmevel.HotM.ExternalVis
{
    public abstract class ContextMenuItemSet<ItemType> : ContextMenuItemSet where ItemType : ContextMenuItem
    {
        #region base override

        public override void PopulateButtonSet(ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh)
        {
            bool doPopulate = Refresh(ForceFullRefresh);
            if (doPopulate || ForceFullRefresh)
            {
                ButtonSet.ClearItems();
                foreach (ItemType item in MenuItems)
                    ButtonSet.AddItem(item);
            }
        }

        #endregion
        public readonly List<ItemType> MenuItems = new List<ItemType>();
    }
}
