/*
 * Assigns each game button type a category that groups its buttons. Initialize runs once and
 * builds one record per type into both List and Dictionary, where Dictionary is indexed by the
 * type's integer value.
 */
using System.Collections.Generic;

/// <summary>
/// Holds extra data for GameButtonTypes
/// In practice, most of this is information about how to fit the simple and shared "title,subtitle,description,etc" set of labels... with what is in some cases quite different game data
/// and indeed, sometimes in a single menu we mix multiple tooltip formats
/// </summary>
public class GameButtonTypeData
{
    //fields
    public GameButtonType Type = GameButtonType.None;
    public GameButtonCategory Category = GameButtonCategory.None;

    //static methods
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;

        GameButtonTypeData Datum;
        // Stops before 32, which is the size of Dictionary, so only values 0 to 31 get a record.
        // Dictionary[(int)Type] and List hold the same instances in the same order.
        for (GameButtonType Type = GameButtonType.None; (int)Type < 32; Type++)
        {
            Datum = new GameButtonTypeData(Type);
            List.Add(Datum);
            Dictionary[(int)Type] = Datum;
        }
    }

    //instance methods
    public GameButtonTypeData(GameButtonType Type)
    {
        this.Type = Type;
        // Any type not named in a case keeps Category None, as None itself does. For example, Buy
        // becomes ShipSpecific, BuyMenuSpacer becomes BuyOrTech, Scroll becomes Global and
        // BuyQueueReset becomes BuyQueue.
        switch (this.Type)
        {
            case GameButtonType.None:
                this.Category = GameButtonCategory.None;
                break;
            case GameButtonType.Buy:
            case GameButtonType.Give:
            case GameButtonType.Tech:
            case GameButtonType.Unload:
            case GameButtonType.ProductionPlayPause:
                this.Category = GameButtonCategory.ShipSpecific;
                break;
            case GameButtonType.BuyType:
            case GameButtonType.BuyTypeCategory:
            case GameButtonType.BuyTypeOmni:
            case GameButtonType.TechType:
            case GameButtonType.TechTypeCategory:
            case GameButtonType.BuyMenuSpacer:
            case GameButtonType.ChampionModuleMenuText:
                this.Category = GameButtonCategory.BuyOrTech;
                break;
            case GameButtonType.Reactors:
            case GameButtonType.OpenPerPlayerControlsWindow:
            case GameButtonType.OpenStatsWindow:
            case GameButtonType.LowPower:
            case GameButtonType.ShipColony:
            case GameButtonType.ShipCommand:
            case GameButtonType.ShipEngineer:
            case GameButtonType.ShipMobileBuilder:
            case GameButtonType.ShipSpaceDock:
            case GameButtonType.ShipScience:
            case GameButtonType.ShipScouts:
            case GameButtonType.Scroll:
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                this.Category = GameButtonCategory.Global;
                break;
            case GameButtonType.BuyQueueType:
            case GameButtonType.BuyQueuePlayPause:
            case GameButtonType.BuyQueueItemDisplay:
            case GameButtonType.BuyQueueReset:
            case GameButtonType.ConstructorQueue:
                this.Category = GameButtonCategory.BuyQueue;
                break;
        }
    }

    //static readonly
    public static List<GameButtonTypeData> List = new List<GameButtonTypeData>();
    /// <summary>
    /// Fixed at 32 slots to match the loop in Initialize. A type value of 32 or more would fall
    /// outside the array.
    /// </summary>
    public static GameButtonTypeData[] Dictionary = new GameButtonTypeData[32];

    //local fields
    private static bool HasInitialized = false;
}
