using System;
using System.Collections.Generic;

/// <summary>
/// One achievement. Its level comes from the _Bronze/_Silver/_Gold ending of its type name and
/// its texts from the achievement strings; what earns it is read from the name too:
/// "Beat{AIType}" and the named AI-type puns are won against that AI, "WonWith{plot or minor
/// faction}" is won with it enabled, the "10" ones by the profile's finished games reaching ten,
/// and the _Ingame_ ones are reached during play (points, hours, knowledge saved, kills, losses,
/// excess energy, reclaims, scraps, planets held). Completion is kept in the current profile and
/// passed on to Steam.
/// </summary>
public class Achievement
{
    /// <summary>
    /// The lowest AI difficulty each level asks for when beating an AI.
    /// </summary>
    private const int BRONZE_DIFFICULTY = 7;
    private const int SILVER_DIFFICULTY = 8;
    private const int GOLD_DIFFICULTY = 9;

    public readonly AchievementType Type;
    public readonly AchievementLevel Level;
    public readonly string Name;
    public readonly string Description;
    /// <summary>
    /// Sort key for the achievements list: the name without its level, then the level.
    /// </summary>
    public readonly string OrderName;
    /// <summary>
    /// Only achievements with a text are listed and sent to Steam.
    /// </summary>
    public readonly bool IsToBeDisplayed;

    private Achievement( AchievementType Type )
    {
        this.Type = Type;
        string key = Type.ToString();
        if ( key.EndsWith( "_Gold" ) )
            this.Level = AchievementLevel.Gold;
        else if ( key.EndsWith( "_Silver" ) )
            this.Level = AchievementLevel.Silver;
        else
            this.Level = AchievementLevel.Bronze;
        this.IsToBeDisplayed = Language.CurrentAchievements != null && Language.CurrentAchievements.Contains( key );
        this.Name = this.IsToBeDisplayed ? Language.CurrentAchievements.GetValue( key ) : key;
        this.Description = Language.CurrentAchievements != null && Language.CurrentAchievements.Contains( key + "_Desc" )
            ? Language.CurrentAchievements.GetValue( key + "_Desc" ) : "";
        this.OrderName = GetBaseName( key ) + " " + (int)this.Level;
    }

    private static string GetBaseName( string Key )
    {
        int cut = Key.LastIndexOf( '_' );
        if ( Key.EndsWith( "_Gold" ) || Key.EndsWith( "_Silver" ) || Key.EndsWith( "_Bronze" ) )
            return Key.Substring( 0, cut );
        return Key;
    }

    #region Static
    public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();

    public static void Initialize()
    {
        Achievements.Clear();
        for ( AchievementType type = AchievementType.None + 1; type < AchievementType.Length; type++ )
            Achievements[type] = new Achievement( type );
    }

    /// <summary>
    /// True when the current profile has it, or, with IncludeSteam, when Steam reported it.
    /// </summary>
    public static bool GetIsAlreadyComplete( AchievementType Type, bool IncludeSteam )
    {
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
        if ( profile == null )
            return false;
        if ( profile.CompletedAchievements.ContainsKey( Type ) )
            return true;
        return IncludeSteam && profile.CompletedAchievementsSteam.ContainsKey( Type );
    }

    /// <summary>
    /// Records the achievement in the current profile and on Steam, once. Nothing is recorded in
    /// trial mode.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementType Type )
    {
        if ( Game.Instance.IsTrialModeEffective )
            return;
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
        if ( profile == null || profile.CompletedAchievements.ContainsKey( Type ) )
            return;
        profile.CompletedAchievements[Type] = DateTime.Now;
        Game.Instance.GameSettings.SaveToDisk();
        SteamworksController.SetAchievement( Type.ToString() );
        SteamworksController.FinishSetAchievements();
        Achievement achievement;
        if ( Achievements.TryGetValue( Type, out achievement ) && achievement.IsToBeDisplayed )
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", Language.Current.GetValue( "AchievementUnlocked" ) + ": " + achievement.Name, FontType.ChatText, ColorMath.Gold ) );
    }

    /// <summary>
    /// Checks every in-game achievement for the local player.
    /// </summary>
    public static void CheckAllIngameCompletion()
    {
        for ( AchievementType type = AchievementType.None + 1; type < AchievementType.Length; type++ )
            if ( type.ToString().Contains( "_Ingame_" ) )
                CheckSpecificIngameCompletion( type );
    }

    public static void CheckSpecificIngameCompletion( AchievementType Type )
    {
        if ( GetIsAlreadyComplete( Type, false ) )
            return;
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
        if ( player == null || player.Type != PlayerType.Player )
            return;
        if ( GetIsIngameConditionMet( Type, player ) )
            ImmediatelyMarkComplete( Type );
    }

    private static bool GetIsIngameConditionMet( AchievementType Type, Player Player )
    {
        switch ( Type )
        {
            case AchievementType.PointsFiveHundredK_Ingame_Bronze: return Player.Score >= 500000;
            case AchievementType.PointsOneMillion_Ingame_Silver: return Player.Score >= 1000000;
            case AchievementType.PointsFiveMillion_Ingame_Silver: return Player.Score >= 5000000;
            case AchievementType.PointsTenMillion_Ingame_Gold: return Player.Score >= 10000000;
            case AchievementType.TimeOneHour_Ingame_Bronze: return Game.Instance.GameSecond >= 1 * 3600;
            case AchievementType.TimeFiveHours_Ingame_Bronze: return Game.Instance.GameSecond >= 5 * 3600;
            case AchievementType.TimeTenHours_Ingame_Bronze: return Game.Instance.GameSecond >= 10 * 3600;
            case AchievementType.TimeFifteenHours_Ingame_Silver: return Game.Instance.GameSecond >= 15 * 3600;
            case AchievementType.TimeTwentyFourHours_Ingame_Gold: return Game.Instance.GameSecond >= 24 * 3600;
            case AchievementType.TimeThirtySixHours_Ingame_Gold: return Game.Instance.GameSecond >= 36 * 3600;
            case AchievementType.ExtremeKSaver_Ingame_Gold: return Player.StoredKnowledge >= 100000;
            case AchievementType.MaxedOutResources_Ingame_Gold: return Player.StoredMetal >= (FInt)Player.GetEffectiveResourceCap();
            case AchievementType.Kill30K_Ingame_Bronze: return Player.Stats.TotalShipsKilled >= 30000;
            case AchievementType.Kill75K_Ingame_Silver: return Player.Stats.TotalShipsKilled >= 75000;
            case AchievementType.Kill200K_Ingame_Gold: return Player.Stats.TotalShipsKilled >= 200000;
            case AchievementType.Lose30K_Ingame_Bronze: return Player.Stats.TotalShipsLost >= 30000;
            case AchievementType.Lose75K_Ingame_Silver: return Player.Stats.TotalShipsLost >= 75000;
            case AchievementType.Lose200K_Ingame_Gold: return Player.Stats.TotalShipsLost >= 200000;
            case AchievementType.Energy50kExcess_Ingame_Bronze: return Player.NetEnergy >= 50000;
            case AchievementType.Energy150kExcess_Ingame_Silver: return Player.NetEnergy >= 150000;
            case AchievementType.Energy300kExcess_Ingame_Silver: return Player.NetEnergy >= 300000;
            case AchievementType.Energy2mExcess_Ingame_Gold: return Player.NetEnergy >= 2000000;
            case AchievementType.Reclaim1K_Ingame_Bronze: return Player.Stats.TotalShipsReclaimed >= 1000;
            case AchievementType.Reclaim5K_Ingame_Silver: return Player.Stats.TotalShipsReclaimed >= 5000;
            case AchievementType.Reclaim15K_Ingame_Gold: return Player.Stats.TotalShipsReclaimed >= 15000;
            case AchievementType.Reclaim30K_Ingame_Gold: return Player.Stats.TotalShipsReclaimed >= 30000;
            case AchievementType.Scrap100_Ingame_Bronze: return Player.Stats.TotalShipsSold >= 100;
            case AchievementType.Scrap1000_Ingame_Bronze: return Player.Stats.TotalShipsSold >= 1000;
            case AchievementType.Scrap10000_Ingame_Silver: return Player.Stats.TotalShipsSold >= 10000;
            case AchievementType.Scrap20000_Ingame_Gold: return Player.Stats.TotalShipsSold >= 20000;
            case AchievementType.Control2Planets_Ingame_Bronze: return GetControlledPlanetCount( Player ) >= 2;
            case AchievementType.Control5Planets_Ingame_Bronze: return GetControlledPlanetCount( Player ) >= 5;
            case AchievementType.Control15Planets_Ingame_Bronze: return GetControlledPlanetCount( Player ) >= 15;
            case AchievementType.Control25Planets_Ingame_Silver: return GetControlledPlanetCount( Player ) >= 25;
            case AchievementType.Control35Planets_Ingame_Silver: return GetControlledPlanetCount( Player ) >= 35;
            case AchievementType.Control50Planets_Ingame_Gold: return GetControlledPlanetCount( Player ) >= 50;
            case AchievementType.Control80Planets_Ingame_Gold: return GetControlledPlanetCount( Player ) >= 80;
            case AchievementType.Control110Planets_Ingame_Gold: return GetControlledPlanetCount( Player ) >= 110;
            case AchievementType.EXP3_IHaveABadFeelingAboutThis_Bronze: return SpecialLogic_FallenSpire.Instance.SatisfiedAchievements.Contains( Type );
        }
        return false;
    }

    private static int GetControlledPlanetCount( Player Player )
    {
        int count = 0;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            if ( Game.Instance.planets[i].ControllingPlayer == Player.Number )
                count++;
        return count;
    }

    /// <summary>
    /// Run once when the game ends: losses and victories (and their ten-game versions), the
    /// map-size wins, co-op, and the achievements for beating a kind of AI or winning with a plot
    /// or minor faction on.
    /// </summary>
    public static void CheckAllEndGameCompletion()
    {
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
        if ( player == null || player.Type != PlayerType.Player )
            return;
        // Victory is judged the same way as for the logged game result.
        PlayerGameResult finished = new PlayerGameResult( Game.Instance.MapRandomSeed, Game.Instance.Options, Game.Instance.players,
            player.Number, Game.Instance.GameSecond, true );
        foreach ( AchievementType type in GetTenGameAchievementsReached( Game.Instance.GameSettings.CurrentProfile, finished ) )
            ImmediatelyMarkComplete( type );
        if ( !finished.IsVictory )
        {
            ImmediatelyMarkComplete( AchievementType.FirstLoss );
            return;
        }
        ImmediatelyMarkComplete( AchievementType.FirstVictory_Silver );

        int humanPlayers = 0;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
            if ( Game.Instance.players[i] != null && Game.Instance.players[i].Type == PlayerType.Player )
                humanPlayers++;
        if ( humanPlayers > 1 )
            ImmediatelyMarkComplete( AchievementType.FirstCoOpGameComplete );

        int planetCount = 0;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            if ( !Game.Instance.planets[i].IsObstacle && !Game.Instance.planets[i].IsOffroad )
                planetCount++;
        if ( planetCount >= 10 ) ImmediatelyMarkComplete( AchievementType.Win10Planets_Ingame_Bronze );
        if ( planetCount >= 40 ) ImmediatelyMarkComplete( AchievementType.Win40Planets_Ingame_Silver );
        if ( planetCount >= 80 ) ImmediatelyMarkComplete( AchievementType.Win80Planets_Ingame_Silver );
        if ( planetCount >= 100 ) ImmediatelyMarkComplete( AchievementType.Win100Planets_Ingame_Gold );
        if ( planetCount >= 120 ) ImmediatelyMarkComplete( AchievementType.Win120Planets_Ingame_Gold );

        for ( AchievementType type = AchievementType.None + 1; type < AchievementType.Length; type++ )
        {
            string name = GetBaseName( type.ToString() );
            int underscore = name.IndexOf( '_' );
            if ( underscore >= 0 && name.StartsWith( "EXP" ) )
                name = name.Substring( underscore + 1 );
            AIType beaten;
            if ( name.StartsWith( "Beat" ) && TryParseEnum( name.Substring( "Beat".Length ), out beaten ) )
            {
                if ( GetHasBeatenAIType( beaten, GetDifficultyForLevel( type ) ) )
                    ImmediatelyMarkComplete( type );
            }
            else if ( name.StartsWith( "WonWith" ) && GetIsWonWithEnabled( name.Substring( "WonWith".Length ) ) )
                ImmediatelyMarkComplete( type );
        }
        foreach ( KeyValuePair<AchievementType, AIType> pair in PunsForBeatenAITypes )
            if ( GetHasBeatenAIType( pair.Value, GetDifficultyForLevel( pair.Key ) ) )
                ImmediatelyMarkComplete( pair.Key );
    }

    /// <summary>
    /// The ten-game achievements (each ten version is its first one + 1) that the profile's
    /// finished games reach with Finished, the game just ended (it is logged after the checks):
    /// ten losses, ten victories, twenty victories (double ten), and ten or twenty finished games
    /// all won (full ten). The profile keeps one result per map seed, so a map played again
    /// counts once.
    /// </summary>
    public static List<AchievementType> GetTenGameAchievementsReached( PlayerProfile Profile, PlayerGameResult Finished )
    {
        int victories = Finished.IsVictory ? 1 : 0;
        int losses = 1 - victories;
        if ( Profile != null )
            foreach ( PlayerGameResult result in Profile.BestMapResults.Values )
                if ( result.IsGameOver && result.MapSeed != Finished.MapSeed )
                {
                    if ( result.IsVictory ) victories++;
                    else losses++;
                }
        List<AchievementType> reached = new List<AchievementType>();
        if ( losses >= 10 ) reached.Add( AchievementType.FirstLoss + 1 );
        if ( victories >= 10 ) reached.Add( AchievementType.FirstVictory_Silver + 1 );
        if ( victories >= 20 ) reached.Add( AchievementType.FirstDouble10Victory_Gold );
        if ( losses == 0 && victories >= 10 ) reached.Add( AchievementType.Full10Victory_Gold );
        if ( losses == 0 && victories >= 20 ) reached.Add( AchievementType.Full10DoubleVictory_Gold );
        return reached;
    }

    /// <summary>
    /// The original achievements for beating an AI are named with a pun on the AI type.
    /// </summary>
    private static readonly Dictionary<AchievementType, AIType> PunsForBeatenAITypes = BuildPuns();

    private static Dictionary<AchievementType, AIType> BuildPuns()
    {
        Dictionary<AchievementType, AIType> puns = new Dictionary<AchievementType, AIType>();
        AddPun( puns, AchievementType.Detrencher_Bronze, AIType.Entrenched_Homeworlder );
        AddPun( puns, AchievementType.FortBuster_Bronze, AIType.Fortress_Baron );
        AddPun( puns, AchievementType.BrokenSledge_Bronze, AIType.Sledge_Hammer );
        AddPun( puns, AchievementType.TurtleSoup_Bronze, AIType.Turtle );
        AddPun( puns, AchievementType.TrainWreck_Bronze, AIType.Train_Master );
        AddPun( puns, AchievementType.TankBuster_Bronze, AIType.The_Tank );
        AddPun( puns, AchievementType.RaidFail_Bronze, AIType.Vicious_Raider );
        AddPun( puns, AchievementType.TrulyMad_Bronze, AIType.Mad_Bomber );
        AddPun( puns, AchievementType.NotHungry_Bronze, AIType.Feeding_Parasite );
        AddPun( puns, AchievementType.ISawThat_Bronze, AIType.Stealth_Master );
        AddPun( puns, AchievementType.CounterThis_Bronze, AIType.Counter_Spy );
        AddPun( puns, AchievementType.ElectricTurtleSoup_Bronze, AIType.Teleporter_Turtle );
        AddPun( puns, AchievementType.PickOnSomeoneElse_Bronze, AIType.Bully );
        AddPun( puns, AchievementType.IAmBadlyBurned_Bronze, AIType.Scorched_Earth );
        AddPun( puns, AchievementType.TurnOnTheLights_Bronze, AIType.Shadow_Master );
        AddPun( puns, AchievementType.TechnoHouse_Bronze, AIType.Technologist_Homeworlder );
        AddPun( puns, AchievementType.FancyHammer_Bronze, AIType.Technologist_Sledge_Hammer );
        AddPun( puns, AchievementType.UltimateLeech_Bronze, AIType.Technologist_Parasite );
        return puns;
    }

    /// <summary>
    /// Adds the Bronze entry and the Silver and Gold entries that follow it.
    /// </summary>
    private static void AddPun( Dictionary<AchievementType, AIType> Puns, AchievementType Bronze, AIType Type )
    {
        Puns[Bronze] = Type;
        Puns[Bronze + 1] = Type;
        Puns[Bronze + 2] = Type;
    }

    private static int GetDifficultyForLevel( AchievementType Type )
    {
        string key = Type.ToString();
        if ( key.EndsWith( "_Gold" ) )
            return GOLD_DIFFICULTY;
        if ( key.EndsWith( "_Silver" ) )
            return SILVER_DIFFICULTY;
        return BRONZE_DIFFICULTY;
    }

    private static bool GetHasBeatenAIType( AIType Type, int MinimumDifficulty )
    {
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player ai = Game.Instance.players[i];
            if ( ai == null || ai.Type != PlayerType.AI || ai.AITypeData == null )
                continue;
            if ( ai.AITypeData.AITypes.Contains( Type ) && ai.AIDifficulty >= (FInt)MinimumDifficulty )
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when a plot of that name (after its expansion prefix, as EXP5_Hunter) or a minor
    /// faction of that name (or starting with it) was on.
    /// </summary>
    private static bool GetIsWonWithEnabled( string Name )
    {
        for ( AIPlot plot = (AIPlot)0; plot < AIPlot.Length; plot++ )
            if ( plot.ToString() == Name || plot.ToString().EndsWith( "_" + Name ) )
                return Game.Instance.Options.FirstAIPlayerPlots[(int)plot] > 0 || Game.Instance.Options.SecondAIPlayerPlots[(int)plot] > 0;
        for ( AIMinorFaction faction = (AIMinorFaction)0; faction < AIMinorFaction.Length; faction++ )
            if ( faction.ToString().StartsWith( Name ) && Game.Instance.Options.AIMinorFactions[(int)faction] > 0 )
                return true;
        return false;
    }

    private static bool TryParseEnum<T>( string Name, out T Value ) where T : struct
    {
        if ( Enum.IsDefined( typeof( T ), Name ) )
        {
            Value = (T)Enum.Parse( typeof( T ), Name );
            return true;
        }
        Value = default( T );
        return false;
    }
    #endregion
}
