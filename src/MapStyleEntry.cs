/*
 * Describes each map style for selection: its localized name, a description, and the expansion it
 * belongs to, if any. The expansion is parsed from an EXPn_ prefix in the enum name. Its status
 * decides once, at construction, between real localized text and a marked fallback, while
 * IsEnabled asks for the status again on every read. Initialize builds the entries into a list and
 * a keyed lookup.
 */
using System;
using System.Collections.Generic;

public class MapStyleEntry
{
    public MapStyle Style;
    public string Text;
    public string Description;
    public Expansion AssociatedExpansion = Expansion.None;
    /// <summary>
    /// Styles with no expansion are always enabled, and the others only while their expansion is
    /// Available or TrialOnly. The status is asked for again on every read, so this can change
    /// after construction even though Text was fixed then.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            if (AssociatedExpansion != Expansion.None)
            {
                ExpansionsStatus expStat = Game.GetExpansionStatus(AssociatedExpansion);
                if (expStat == ExpansionsStatus.Available || expStat == ExpansionsStatus.TrialOnly)
                    return true;
                else
                    return false;
            }
            return true;
        }
    }

    public MapStyleEntry(MapStyle Style)
    {
        this.Style = Style;
        string ateText = this.Style.ToString();
        // For a name such as EXP3_Grid, the part before the first underscore is "EXP3", which
        // gives 3 and is cast to Expansion; names without the prefix keep Expansion.None.
        if (ateText.StartsWith("EXP"))
            AssociatedExpansion = (Expansion)Convert.ToInt32(ateText.Split('_')[0].Replace("EXP", ""));

        // Base styles start as Available, so only expansion styles can reach the Missing branch
        // below.
        ExpansionsStatus expStat = ExpansionsStatus.Available;
        if (AssociatedExpansion != Expansion.None)
            expStat = Game.GetExpansionStatus(AssociatedExpansion);
        // Any status other than Missing, TrialOnly included, gets the real localized text.
        if (expStat != ExpansionsStatus.Missing)
        {
            // Names come from the separate map style language table, keyed by the raw enum name,
            // while the descriptions below come from the general table.
            Text = Language.CurrentMapStyles.GetValue(ateText);
            switch (Style)
            {
                case MapStyle.Simple:
                    Description = Language.Current.GetValue("NMapSimple");
                    break;
                case MapStyle.Simple_Hubs:
                    Description = Language.Current.GetValue("NMapSimpleHubs");
                    break;
                case MapStyle.Realistic:
                    Description = Language.Current.GetValue("NMapReal");
                    break;
                case MapStyle.Realistic_Hubs:
                    Description = Language.Current.GetValue("NMapRealHubs");
                    break;
                case MapStyle.EXP1_Tree:
                    Description = Language.Current.GetValue("NMapTree");
                    break;
                case MapStyle.EXP1_Spokes:
                    Description = Language.Current.GetValue("NMapSpokes");
                    break;
                case MapStyle.EXP1_Snake:
                    Description = Language.Current.GetValue("NMapSnake");
                    break;
                case MapStyle.EXP1_Vines:
                    Description = Language.Current.GetValue("NMapVines");
                    break;
                case MapStyle.EXP1_Lattice:
                    Description = Language.Current.GetValue("NMapLattice");
                    break;
                case MapStyle.EXP2_ConcentricCircles:
                    Description = Language.Current.GetValue("NMapConcentricCircles");
                    break;
                case MapStyle.EXP2_XShaped:
                    Description = Language.Current.GetValue("NMapXShaped");
                    break;
                case MapStyle.EXP3_Grid:
                    Description = Language.Current.GetValue("NMapGrid");
                    break;
                case MapStyle.EXP3_Crosshatch:
                    Description = Language.Current.GetValue("NMapCrosshatch");
                    break;
                case MapStyle.EXP3_MazeRecursiveBacktracker:
                    Description = Language.Current.GetValue("NMapMazeRecursiveBacktracker");
                    break;
                case MapStyle.EXP3_MazeRecursiveBacktrackerEasy:
                    Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerEasy");
                    break;
                case MapStyle.EXP3_MazeRecursiveBacktrackerAngled:
                    Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerAngled");
                    break;
                case MapStyle.EXP3_MazeRecursiveBacktrackerAngledEasy:
                    Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerAngledEasy");
                    break;
                case MapStyle.EXP3_MazePrims:
                    Description = Language.Current.GetValue("NMapMazePrims");
                    break;
                case MapStyle.EXP3_MazePrimsAngled:
                    Description = Language.Current.GetValue("NMapMazePrimsAngled");
                    break;
                case MapStyle.EXP4_ClustersSimple:
                    Description = Language.Current.GetValue("NClustersSimple");
                    break;
                case MapStyle.EXP4_ClustersMicrocosm:
                    Description = Language.Current.GetValue("NClustersMicrocosm");
                    break;
                case MapStyle.EXP5_Pie:
                    Description = Language.Current.GetValue("NMapPie");
                    break;
                case MapStyle.EXP5_Honeycomb:
                    Description = Language.Current.GetValue("NMapHoneycomb");
                    break;
                case MapStyle.EXP6_Cookie:
                    Description = Language.Current.GetValue("NMapCookie");
                    break;
                // A style without its own case reuses its name as its description, so a new style
                // still shows text before it gets a description key.
                default:
                    Description = Text;
                    break;
            }
        }
        else
        {
            // With the expansion missing, no lookup is made: the raw enum name with an asterisk,
            // such as EXP3_Grid*, is used for both texts.
            Text = ateText + "*";
            Description = ateText + "*";
        }
    }

    public override string ToString() { return Text; }

    public static readonly Dictionary<MapStyle, MapStyleEntry> Dictionary = new Dictionary<MapStyle, MapStyleEntry>();
    public static readonly List<MapStyleEntry> List = new List<MapStyleEntry>();

    public static void Initialize()
    {
        MapStyleEntry type;
        // Walks the styles by integer value from Simple up to 23, so a style past that bound gets
        // no entry; a repeated call throws on Dictionary.Add.
        for (MapStyle value = MapStyle.Simple; (int)value < 24; value++)
        {
            type = new MapStyleEntry(value);
            List.Add(type);
            Dictionary.Add(value, type);
        }
    }
}
