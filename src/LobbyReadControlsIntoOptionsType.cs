public enum LobbyReadControlsIntoOptionsType : int
{
    //Never change the order of any new or existing entries on the list below, or you will screw
    //up save games!
    None = 0,
    /// <summary>
    /// New groups take the next number after OptionalShipCategories, 9.
    /// </summary>
    All = 1,
    MinorFactions = 2,
    AIMods = 3,
    AutoAIProgress = 4,
    EnabledExpansions = 5,
    Basics = 6,
    AIPlots = 7,
    OptionalShipCategories = 8
}
