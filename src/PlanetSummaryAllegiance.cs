/// <summary>
/// The allegiance slots of the planetary summary (the first index of
/// PlanetarySummary.CurrentPlanetShipGroups, which has room for four); All is the slot every side
/// shares when the icon colours are combined.
/// </summary>
public enum PlanetSummaryAllegiance : int
{
    Local = 0,
    Allies = 1,
    Enemies = 2,
    All = 3
}
