using System;
using System.Text;

public partial class ForegroundObject
{
    /// <summary>
    /// Reads a line saved before field prefixes (version 0). Such a line holds every field in
    /// prefix order with the prefix left out, so each non-empty field is given its position as a
    /// two-digit prefix and the line is read as version 1, which also applies the conversions
    /// meant for the oldest saves.
    /// </summary>
    private bool ReadStateStringOld(string StateString)
    {
        string[] fields = StateString.Split('|');
        StringBuilder prefixed = new StringBuilder();
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].Length == 0)
                continue;
            if (prefixed.Length > 0)
                prefixed.Append('|');
            prefixed.Append(i.ToString("00")).Append(fields[i]);
        }
        if (prefixed.Length == 0)
            return false;
        return this.ReadStateString(prefixed.ToString(), 1);
    }
}
