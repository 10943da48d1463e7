public enum OffroadScenarioType : int
{
    /// <summary>
    /// Never change the stuff on the list below, or you will screw
    ///     up save games! Just add them at the bottom.
    /// </summary>
    HumanMinersVsHumanMarauders,
    /// <summary>
    /// Values come from declaration order, so ScenarioNotYetSelected is 3, not 0, and inserting an
    /// entry shifts every later one.
    /// </summary>
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire,
    MournersArcade,

    //minor factions off only below
    ScenarioNotYetSelected,
    GraySpireArcade,
    ZenithRefugeesVZenithArchitectsAndColonyShips,
    HumanRebelsRoamingEnclaveRescue,
    HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire,
    HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids,
    BrawlRoyale,

    /// <summary>
    /// Length is one past the last scenario and moves up as scenarios are added at the end.
    /// </summary>
    Length
}
