/// <summary>
/// Do NOT change this, or your save games will be broken! Just add
///     more at the end if needed
/// </summary>
public enum OffroadScenarioStage : int //give it an int value for save games and network safety
{
    //1 faction off
    NotActive = 0,
    /// <summary>
    /// Values come in one consecutive block per scenario, starting with a HeroArrived stage, then
    /// numbered progress stages, and ending with a Lost stage; this first block spans 1 to 3.
    /// </summary>
    HumanMinersVsHumanMarauders_1_HeroArrived = 1,
    HumanMinersVsHumanMarauders_2_MaraudersDestroyed = 2,
    HumanMinersVsHumanMarauders_Lost_MinersDestroyed = 3,
    /// <summary>
    /// This block spans five values, 4 to 8, because stage 2 splits into 2a and 2b by which enemy
    /// is destroyed first, and both lead to stage 3.
    /// </summary>
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived = 4,
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst = 5,
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst = 6,
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire_3_EnemiesDestroyed = 7,
    ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed = 8,
    /// <summary>
    /// From here on each block uses exactly three values: hero arrival, one completion stage and
    /// the loss stage, as in 9, 10 and 11.
    /// </summary>
    MournersArcade_1_HeroArrived = 9,
    MournersArcade_2_PrisonsAndPrisonersCleared = 10,
    MournersArcade_Lost_MournersDestroyed = 11,
    GraySpireArcade_1_HeroArrived = 12,
    GraySpireArcade_2_MalfunctionsStopped = 13,
    GraySpireArcade_Lost_GraySpireDestroyed = 14,
    ZenithRefugeesVZenithArchitectsAndColonyShips_1_HeroArrived = 15,
    ZenithRefugeesVZenithArchitectsAndColonyShips_2_ArchitectsDestroyed = 16,
    ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed = 17,
    HumanRebelsRoamingEnclaveRescue_1_HeroArrived = 18,
    HumanRebelsRoamingEnclaveRescue_2_BossDestroyed = 19,
    HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed = 20,
    HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_HeroArrived = 21,
    HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_2_EnemiesDestroyed = 22,
    HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed = 23,
    HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_HeroArrived = 24,
    HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_2_EnemiesDestroyed = 25,
    HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed = 26,
    /// <summary>
    /// BrawlRoyale closes the list at 29, so the next stage added would take 30.
    /// </summary>
    BrawlRoyale_1_HeroArrived = 27,
    BrawlRoyale_2_EnemiesDestroyed = 28,
    BrawlRoyale_Lost_AlliesDestroyed = 29
}
