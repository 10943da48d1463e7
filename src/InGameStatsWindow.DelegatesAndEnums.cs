public partial class InGameStatsWindow : AbstractZenmevelWindow {
    #region Statistics Window
    /// <summary>
    /// Six comparer delegate types, one per line-item type, each taking two items and returning an
    /// int. Because each is its own delegate type, a method with a matching signature converts to
    /// it directly, but an existing Comparison&lt;T&gt; instance has to be wrapped first.
    /// </summary>
    delegate int StatsTypesByPlayerLineItemComparer( StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right );
    delegate int StatsShipsByPlayerLineItemComparer( StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right );
    delegate int StatsEconomyLineItemComparer( StatsEconomyLineItem Left, StatsEconomyLineItem Right );
    delegate int StatsMilitaryLineItemComparer( StatsMilitaryLineItem Left, StatsMilitaryLineItem Right );
    delegate int StatsTechnologyLineItemComparer( StatsTechnologyLineItem Left, StatsTechnologyLineItem Right );
    delegate int ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right );


    /// <summary>
    /// Values 0 through 11 name the tabs, and Length = 12 equals their count, so the range 0 to
    /// Length - 1 covers every tab. A new tab would take 12 and push Length up to 13.
    /// </summary>
    public enum StatsWindowTab {
        Scores = 0,
        GalaxyStats = 1,
        Objectives = 2,
        Chat = 3,
        Reference = 4,
        Journal = 5,
        StatsMilitary = 6,
        StatsEconomy = 7,
        StatsTechnology = 8,
        ResourceFlowBreakout = 9,
        StatsShipsByPlayer = 10,
        StatsTypesByPlayer = 11,
        Length = 12
    }
    /// <summary>
    /// NoFilter is 0, the enum's default value, so a field of this type that was never set means no
    /// category filter. Length = 7 sits one past the last real filter.
    /// </summary>
    enum ReferenceCategoryFilter {
        NoFilter = 0,
        NonCombatants = 1,
        NonWarheadCombatants = 2,
        FleetShips = 3,
        Starships = 4,
        Turrets = 5,
        Warheads = 6,
        Length = 7
    }
    /// <summary>
    /// Same shape as the category filter: 0 means no filter, and Length = 7 closes the range.
    /// </summary>
    enum ReferenceMarkFilter {
        NoFilter = 0,
        MarkIShips = 1,
        MarkIIShips = 2,
        MarkIIIShips = 3,
        MarkIVShips = 4,
        MarkVShips = 5,
        /// <summary>
        /// NoMarkShips comes after the five mark values, so MarkIShips through MarkVShips stay
        /// contiguous at 1 to 5.
        /// </summary>
        NoMarkShips = 6,
        Length = 7
    }
    /// <summary>
    /// Nine scopes plus NoFilter give values 0 to 9, with Length = 10.
    /// </summary>
    enum ReferenceScopeFilter {
        NoFilter = 0,
        ShipsInMySelection = 1,
        MyShipsOnThisPlanet = 2,
        FriendlyShipsOnThisPlanet = 3,
        HostileShipsOnThisPlanet = 4,
        MyShipsInTheGalaxy = 5,
        FriendlyShipsInTheGalaxy = 6,
        HostileShipsInTheGalaxy = 7,
        ShipsICanBuild = 8,
        ShipsICanBuildOrUnlock = 9,
        Length = 10
    }
    delegate int ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right );
    /// <summary>
    /// Unlike the filter enums, this has no Length member, so nothing here counts the six reasons 0
    /// to 5.
    /// </summary>
    enum ResourceFlowReason : int {
        NormalOperation = 0,
        LowPowerOperation = 1,
        BuyQueue = 2,
        SelfBuilding = 3,
        Assisting = 4,
        Repairing = 5
    }
    #endregion Statistics Window
    /// <summary>
    /// None = 0 is the default, so the real categories run from 1 to 25 and Length = 26.
    /// </summary>
    enum BalanceCategory : int {
        None = 0,
        CapHealth = 1,
        ArmorRating = 2,
        MoveSpeed = 3,
        CapMetalCost = 4,
        CapEnergyCost = 5,
        AttackRange = 6,
        ArmorPiercing = 7,
        /// <summary>
        /// The sixteen CapDPSVs_ entries are contiguous from 8 to 23, so they form one unbroken
        /// range between AttackRange and BaseDamage.
        /// </summary>
        CapDPSVs_Scout = 8,
        CapDPSVs_Light = 9,
        CapDPSVs_Medium = 10,
        CapDPSVs_Heavy = 11,
        CapDPSVs_Artillery = 12,
        CapDPSVs_Neutron = 13,
        CapDPSVs_Swarmer = 14,
        CapDPSVs_UltraLight = 15,
        CapDPSVs_CloseCombat = 16,
        CapDPSVs_CommandGrade = 17,
        CapDPSVs_Refractive = 18,
        CapDPSVs_Composite = 19,
        CapDPSVs_Turret = 20,
        CapDPSVs_UltraHeavy = 21,
        CapDPSVs_Structural = 22,
        CapDPSVs_Polycrystal = 23,
        BaseDamage = 24,
        HighestBonus = 25,
        Length = 26
    }
    public enum ReferenceComparisonType {
        OneVsOne = 0,
        CapVsOne = 1,
        OneVsCap = 2,
        CapVsCap = 3,
        Length = 4,
        /// <summary>
        /// The two matchup-tooltip comparisons (ship count left out, and threat-range scaling);
        /// like CapVsCap, they take both sides at cap. They come after Length so the dropdown never
        /// lists them.
        /// </summary>
        Count = 5,
        ThreatRange = 6
    }
    /// <summary>
    /// Three outcomes with no Length member; Win = 0 is the enum's default value.
    /// </summary>
    public enum ReferenceComparisonResultType {
        Win = 0,
        Draw = 1,
        Loss = 2
    }
}
