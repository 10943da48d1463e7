/*
 * Loads AI taunt voice lines for each AIVoiceCommand from localized text and plays one on request,
 * with throttling. Intialize fills each command's full list. ExecuteAIVoiceCommand refills the
 * partial list from the full list whenever it runs empty, takes out one random entry and asks for
 * a PlayAIVoiceCommandClient game command with its sound name. AICommandsLastPlayed and
 * LastVoiceGameSecond hold the throttle state, which ResetAIVoiceHistory clears along with the
 * partial lists.
 */
using System.Collections.Generic;

public class VoiceCommands
{
    public static Dictionary<AIVoiceCommand, List<VoiceLineItem>> AICommandListsFull = new Dictionary<AIVoiceCommand, List<VoiceLineItem>>();
    public static Dictionary<AIVoiceCommand, List<VoiceLineItem>> AICommandListsPartial = new Dictionary<AIVoiceCommand, List<VoiceLineItem>>();
    public static Dictionary<AIVoiceCommand, int> AICommandsLastPlayed = new Dictionary<AIVoiceCommand, int>();
    public static Dictionary<string, VoiceLineItem> VoiceItemsByFilename = new Dictionary<string, VoiceLineItem>();

    public static int LastVoiceGameSecond = 0;

    public static void Intialize()
    {
        // Any entry in the full dictionary means loading already ran, so a second call does
        // nothing.
        if (AICommandListsFull.Count > 0) return;

        for (AIVoiceCommand av = AIVoiceCommand.HumanPlanetLost; av < AIVoiceCommand.Length; av++)
        {
            AICommandListsFull[av] = new List<VoiceLineItem>();
            AICommandListsPartial[av] = new List<VoiceLineItem>();
            int index = 0;
            bool found = true;
            // Numbering starts at 1 and stops at the first missing key. With _1 and _2 present and
            // _3 missing, two lines load, and a _4 after the gap is never read.
            while (found)
            {
                found = false;
                index++;
                string nameString = "Taunt_" + av + "_" + index;
                string filename = "AI/" + nameString;
                if (!Language.Current.Contains(nameString))
                    continue;
                if (AddFileToLists(filename, Language.Current.GetValue(nameString), AICommandListsFull[av]))
                    found = true;
            }
        }
    }
    /// <summary>
    /// Always returns true. Items are indexed by SoundName, and a later item with the same name
    /// replaces the earlier index entry.
    /// </summary>
    public static bool AddFileToLists(string Filename, string RelatedText, params List<VoiceLineItem>[] Lists)
    {
        VoiceLineItem item = new VoiceLineItem(Filename, RelatedText);
        for (int i = 0; i < Lists.Length; i++)
            Lists[i].Add(item);
        VoiceItemsByFilename[item.SoundName] = item;
        return true;
    }
    public static void ResetAIVoiceHistory()
    {
        if (Game.IsUILess)
            return;

        AICommandsLastPlayed.Clear();
        LastVoiceGameSecond = 0;
        for (AIVoiceCommand av = AIVoiceCommand.HumanPlanetLost; av < AIVoiceCommand.Length; av++)
        {
            if (AICommandListsPartial.ContainsKey(av))
                AICommandListsPartial[av].Clear();
        }
    }
    public static void ExecuteAIVoiceCommand(AIVoiceCommand Command)
    {
        if (!Game.Instance.IsGameHostNonSim)
            return;

        // Allows at most one voice line per game second, across all commands.
        if (LastVoiceGameSecond == Game.Instance.GameSecond)
            return;

        if (AICommandsLastPlayed.ContainsKey(Command))
        {
            // Each command has a cooldown of 300 game seconds, or 60 for the two listed. If
            // HumanPlanetLost last played at second 100, requests before second 160 are dropped.
            int delay = 300;
            switch (Command)
            {
                case AIVoiceCommand.HumanPlanetLost:
                    delay = 60;
                    break;
                case AIVoiceCommand.HumanFailedAttack:
                    delay = 60;
                    break;
            }
            if (AICommandsLastPlayed[Command] + delay > Game.Instance.GameSecond)
                return;
        }

        if (!AICommandListsPartial.ContainsKey(Command) || !AICommandListsFull.ContainsKey(Command))
            return;

        // Both timestamps are set before the lists are checked, so a command with no lines still
        // uses up the cooldown.
        LastVoiceGameSecond = Game.Instance.GameSecond;
        AICommandsLastPlayed[Command] = Game.Instance.GameSecond;

        List<VoiceLineItem> itemsPartial = AICommandListsPartial[Command];
        if (itemsPartial.Count == 0)
        {
            List<VoiceLineItem> itemsFull = AICommandListsFull[Command];
            if (itemsFull.Count <= 0)
                return;

            // Every line is added twice, once at the end and once at the front. Three lines give
            // six entries, so each can play twice before the next refill.
            for (int i = 0; i < itemsFull.Count; i++)
            {
                itemsPartial.Add(itemsFull[i]);
                itemsPartial.Insert(0, itemsFull[i]);
            }
            //fairly shuffle
            Configuration.Randomize(itemsPartial, Configuration.NonSimRandom);
            Configuration.Randomize(itemsPartial, Configuration.NonSimRandom);
            Configuration.Randomize(itemsPartial, Configuration.NonSimRandom);
        }

        if (itemsPartial.Count <= 0)
            return;

        // The upper bound of Next is exclusive. Removing the chosen entry stops it repeating
        // beyond its copies until the list empties.
        int index = Configuration.NonSimRandom.Next(0, itemsPartial.Count);
        VoiceLineItem item = itemsPartial[index];
        itemsPartial.RemoveAt(index);

        // The line is requested as a game command rather than played here. Only the non-sim host
        // reaches this point.
        GameCommand command = GameCommand.Create(GameCommandType.PlayAIVoiceCommandClient, false);
        command.Fill(item.SoundName);
        Game.Instance.RequestGameCommand(command);
    }
}
