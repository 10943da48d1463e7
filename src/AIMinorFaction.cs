public enum AIMinorFaction : int
{
        HumanMarauders,
        HumanResistanceFighters,
        HumanColonyRebellions,
        ZenithTraders,
        ZenithMiners,
        ZenithDysonSphere,
        ZenithDevourer,
        NeinzulRocketryCorps,
        NeinzulPreservationWardens,
        NeinzulRoamingEnclaves,
        FallenSpire,
        SpireCivilianLeaders,
        BrokenGolemsEasy,
        BrokenGolemsModerate,
        BrokenGolemsHard,
        SpirecraftEasy,
        SpirecraftModerate,
        SpirecraftHard,
        BotnetGolemEasy,
        BotnetGolemModerate,
        BotnetGolemHard,
        DarkSpire,
        ShowdownDevices,
        NomadPlanets,
        ExodianBlade,
        ChampionAltProgress,
        ChampionNemesis,
        /// <summary>
        /// Length must stay last so it equals the number of factions.
        /// </summary>
        Length,
}
