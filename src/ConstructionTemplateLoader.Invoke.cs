using System;

internal partial class ConstructionTemplateLoader
{
    /// <summary>
    /// Context-menu entry: starts placing the saved construction template in this slot, if the
    /// slot holds one with any placements.
    /// </summary>
    public void Invoke(ContextMenuClickData ClickData)
    {
        if (Index < 0 || Index >= Game.Instance.GameSettings.ConstructionTemplates.Count)
            return;
        ConstructionTemplate template = Game.Instance.GameSettings.ConstructionTemplates[Index];
        if (template == null || template.UnitPlacements.Count <= 0)
            return;
        Game.Instance.ShipPlacementConstructionTemplate = template;
        Game.Instance.InputMode = InputMode.ShipPlacement;
    }
}
