/*
 * Loads one tip per key in the current language's tip table, shuffles the tips with the
 * non-simulation random source, and splits a link out of each tip's text. Initialize runs once.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// As you might have guessed from the file name, this simply holds the daily tip and its optional URL
/// </summary>
public class DailyTip
{
    public String Text = "";
    public String Hyperlink = "";

    static public List<DailyTip> ListOfAll = new List<DailyTip>();

    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;
        foreach (string Key in Language.CurrentTips.Dictionary.Keys)
        {
            ListOfAll.Add(new DailyTip(Language.CurrentTips.Dictionary[Key]));
        }
        Configuration.Randomize(ListOfAll, Configuration.NonSimRandom);
        Configuration.Randomize(ListOfAll, Configuration.NonSimRandom);
        Configuration.Randomize(ListOfAll, Configuration.NonSimRandom);
        // An empty placeholder keeps ListOfAll from being empty when no tips load.
        if (ListOfAll.Count <= 0)
            ListOfAll.Add(new DailyTip(""));
    }

    public DailyTip(String Text)
    {
        this.Text = Text;
        int HyperlinkStart = this.Text.IndexOf("http://",StringComparison.InvariantCultureIgnoreCase);
        if (HyperlinkStart>0)
            Hyperlink = this.Text.Substring(HyperlinkStart);
    }
    private static bool HasInitialized = false;
}
