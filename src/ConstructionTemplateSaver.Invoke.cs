using System;
using System.Collections.Generic;

internal partial class ConstructionTemplateSaver
{
    /// <summary>
    /// Context-menu entry: saves the selected units that may go in templates into this slot, each
    /// as its offset from the middle of the selection, and writes the settings to disk.
    /// </summary>
    public void Invoke(ContextMenuClickData ClickData)
    {
        List<ForegroundObject> selected = Game.Instance.selectedObjs;
        long sumX = 0;
        long sumY = 0;
        int count = 0;
        foreach (ForegroundObject obj in selected)
        {
            if (!obj.UnitData.Immutable.IsEligibleForConstructionTemplates)
                continue;
            sumX += obj.LocationCenter.X;
            sumY += obj.LocationCenter.Y;
            count++;
        }
        if (count == 0)
            return;
        ZenmevelPoint middle = ZenmevelPoint.Create((int)(sumX / count), (int)(sumY / count));

        ConstructionTemplate template = new ConstructionTemplate();
        template.Title = "Construction Template " + (Index + 1);
        foreach (ForegroundObject obj in selected)
        {
            if (!obj.UnitData.Immutable.IsEligibleForConstructionTemplates)
                continue;
            ZenmevelPoint offset = ZenmevelPoint.Create(obj.LocationCenter.X - middle.X, obj.LocationCenter.Y - middle.Y);
            template.UnitPlacements.Add(new RefPair<ZenmevelPoint, ForegroundObjectType>(offset, obj.UnitData.Immutable.Type));
        }

        List<ConstructionTemplate> templates = Game.Instance.GameSettings.ConstructionTemplates;
        // Earlier empty slots are filled with empty templates so the slot number stays the index.
        while (templates.Count <= Index)
        {
            ConstructionTemplate empty = new ConstructionTemplate();
            empty.Title = "Construction Template " + (templates.Count + 1);
            templates.Add(empty);
        }
        templates[Index] = template;
        Game.Instance.GameSettings.SaveToDisk();
    }
}
