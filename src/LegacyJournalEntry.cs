using System;
using System.Text;

/// <summary>
/// An older-style journal entry that carries its own title and text, such as the epilogue written
/// at the end of a game.
/// </summary>
public class LegacyJournalEntry
{
    public readonly LegacyJournalEntryType Type;
    public readonly string Title;
    public readonly string Text;
    public readonly int GameSecond;

    public LegacyJournalEntry( LegacyJournalEntryType Type, string Title, string Text, int GameSecond )
    {
        this.Type = Type;
        this.Title = Title;
        this.Text = Text;
        this.GameSecond = GameSecond;
    }

    /// <summary>
    /// Fields split by ','; title and text are escaped so they hold no separators.
    /// </summary>
    public void CreateStateString( StringBuilder Builder )
    {
        Builder.Append( (int)this.Type ).Append( ',' );
        Builder.Append( Uri.EscapeDataString( this.Title ) ).Append( ',' );
        Builder.Append( Uri.EscapeDataString( this.Text ) ).Append( ',' );
        Builder.Append( this.GameSecond );
    }

    /// <summary>
    /// Reads an entry written by CreateStateString, as a full sync sends it.
    /// </summary>
    public static LegacyJournalEntry CreateFromStateString( string Data )
    {
        string[] fields = Data.Split( new char[] { ',' } );
        return new LegacyJournalEntry( (LegacyJournalEntryType)Convert.ToInt32( fields[0] ), Uri.UnescapeDataString( fields[1] ),
            Uri.UnescapeDataString( fields[2] ), Convert.ToInt32( fields[3] ) );
    }
}
