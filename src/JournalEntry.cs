using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A story entry shown on the stats window's journal tab. The texts come from the journal
/// strings by type ("<type>_ShortTitle", "<type>_LongTitle" and "<type>_Text"); the text may
/// name the planet the entry is about with {0}.
/// </summary>
public class JournalEntry
{
    public readonly JournalEntryType Type;
    /// <summary>
    /// The planet the entry is about, or -1 for none.
    /// </summary>
    public readonly int PlanetNumber;
    public readonly int GameSecondCreated;

    private JournalEntry( JournalEntryType Type, int PlanetNumber, int GameSecondCreated )
    {
        this.Type = Type;
        this.PlanetNumber = PlanetNumber;
        this.GameSecondCreated = GameSecondCreated;
    }

    public string GetJournalShortTitle()
    {
        return GetString( "_ShortTitle" );
    }

    public string GetJournalLongTitle()
    {
        return GetString( "_LongTitle" );
    }

    public string GetJournalText()
    {
        string text = GetString( "_Text" );
        if ( this.PlanetNumber >= 0 && this.PlanetNumber < Game.Instance.planets.Count )
            text = string.Format( text, Game.Instance.planets[this.PlanetNumber].Name );
        return text;
    }

    private string GetString( string Suffix )
    {
        return Language.CurrentJournalStrings.GetValue( this.Type.ToString() + Suffix );
    }

    /// <summary>
    /// Fields split by ','.
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( (int)this.Type ).Append( ',' );
        Builder.Append( this.PlanetNumber ).Append( ',' );
        Builder.Append( this.GameSecondCreated );
    }

    #region Static
    /// <summary>
    /// Reads an entry written by SerializeToStringBuilder, as a full sync sends it.
    /// </summary>
    public static JournalEntry DeserializeFromString( string Data )
    {
        string[] fields = Data.Split( new char[] { ',' } );
        return new JournalEntry( (JournalEntryType)Convert.ToInt32( fields[0] ), Convert.ToInt32( fields[1] ), Convert.ToInt32( fields[2] ) );
    }

    public static bool CheckForExistenceOfJournalEntry( JournalEntryType Type )
    {
        List<JournalEntry> entries = Game.Instance.JournalEntries;
        for ( int i = 0; i < entries.Count; i++ )
            if ( entries[i].Type == Type )
                return true;
        return false;
    }

    /// <summary>
    /// Adds the entry to the game's journal and marks it unread, so the alerts list offers it.
    /// </summary>
    public static JournalEntry GenerateNewJournalEntry( JournalEntryType Type, int PlanetNumber = -1 )
    {
        JournalEntry entry = new JournalEntry( Type, PlanetNumber, Game.Instance.GameSecond );
        Game.Instance.JournalEntries.Add( entry );
        if ( InGameStatsWindow.Instance != null )
            InGameStatsWindow.Instance.JournalEntriesNotViewedYet.Add( entry );
        return entry;
    }

    public static void RemoveJournalEntriesOfType( JournalEntryType Type )
    {
        List<JournalEntry> entries = Game.Instance.JournalEntries;
        for ( int i = entries.Count - 1; i >= 0; i-- )
        {
            if ( entries[i].Type != Type )
                continue;
            if ( InGameStatsWindow.Instance != null )
                InGameStatsWindow.Instance.JournalEntriesNotViewedYet.Remove( entries[i] );
            entries.RemoveAt( i );
        }
    }
    #endregion

    public override string ToString()
    {
        return this.GetJournalShortTitle();
    }
}
