/*
 * Builds a sorted catalogue of screen resolutions, once, in the static List and Dictionary keyed
 * "WxH". Initialize adds the display's reported resolutions first, marked supported, then the
 * fixed DefinedResolutions table, unmarked. Because duplicates are skipped by key, a size found in
 * both sources keeps its supported mark. Sizes under 1024 wide or 600 tall are dropped from both
 * sources, and the list ends up sorted smallest first.
 */
using System.Collections.Generic;

public class ScreenResolutionData
{
    public static ScreenResolutionData BestMatchingAvailableNativeResolution;
    public static List<ScreenResolutionData> List = new List<ScreenResolutionData>();
    public static Dictionary<string, ScreenResolutionData> Dictionary = new Dictionary<string, ScreenResolutionData>();

    public string Name = "";
    public string Key = "";
    public int Width = 0;
    public int Height = 0;
    public int TotalPixels = 0;
    public bool IsDefinitelySupported = false;

    /// <summary>
    /// The key is width "x" height, and the name appends " *" when supported. A supported 1280x720
    /// gets key "1280x720", name "1280x720 *" and 921600 total pixels.
    /// </summary>
    public ScreenResolutionData(int Width, int Height, bool IsDefinitelySupported)
    {
        this.Width = Width;
        this.Height = Height;
        this.TotalPixels = this.Width * this.Height;
        this.IsDefinitelySupported = IsDefinitelySupported;
        this.Key = this.Width + "x" + this.Height;
        this.Name = this.Key + (this.IsDefinitelySupported ? " *" : "");
    }

    private static bool HasInitialized = false;

    public static int[][] DefinedResolutions = { // 10, but there is no 1600 x 900
        new int[] { 800, 600 },
        new int[] { 1024, 600 },
        new int[] { 1024, 768 },
        new int[] { 1280, 600 },
        new int[] { 1280, 720 },
        new int[] { 1280, 768 },
        new int[] { 1280, 960 },
        new int[] { 1280, 1024 },
        new int[] { 1400, 1050 },
        new int[] { 1680, 1050 }
    };

    public static void Initialize()
    {
        // Later calls return at once, so entries are never added twice.
        if (HasInitialized)
            return;

        HasInitialized = true;

        ScreenResolutionData data;
        foreach (var resolution in UnityEngine.Screen.resolutions)
        {
            if (resolution.height < 600 || resolution.width < 1024)
                continue;

            data = new ScreenResolutionData(resolution.width, resolution.height, true);
            if (Dictionary.ContainsKey(data.Key))
                continue;

            Dictionary.Add(data.Key, data);
            List.Add(data);
        }

        foreach (var resolution in DefinedResolutions)
        {
            if (resolution[1] < 600 || resolution[0] < 1024)
                continue;

            data = new ScreenResolutionData(resolution[0], resolution[1], false);
            if (Dictionary.ContainsKey(data.Key))
                continue;

            Dictionary.Add(data.Key, data);
            List.Add(data);
        }

        SortListOfResolutions(List);
    }

    private static void SortListOfResolutions(List<ScreenResolutionData> ListToSort)
    {
        // Orders by total pixels, then height, then width. 1024x768 (786432) comes before 1280x720
        // (921600). At an equal 1228800 pixels, 1600x768 sorts before 1280x960 because its height
        // is lower.
        ListToSort.Sort(delegate (ScreenResolutionData s1, ScreenResolutionData s2)
        {
            int result = s1.TotalPixels.CompareTo(s2.TotalPixels);
            if (result != 0)
                return result;

            result = s1.Height.CompareTo(s2.Height);
            if (result != 0)
                return result;

            result = s1.Width.CompareTo(s2.Width);
            if (result != 0)
                return result;

            return result;
        });
    }
}
