using System;

/// <summary>
/// Reads back, in the same order, what a ZenmevelSerializationBuffer wrote. Values there are
/// separated by ',' (or '\n' from AddNewLineDelimiter); ints and longs are plain decimal text, a
/// bool is the single character '1' or '0', and a string is its length, a comma, then exactly that
/// many raw characters (a null or empty string is just "0"). Each Read consumes one value and the
/// delimiter after it, if any.
/// </summary>
public class ZenmevelDeserializationBuffer
{
    private string source;
    private int position;

    public static ZenmevelDeserializationBuffer Create( string SerializedString )
    {
        ZenmevelDeserializationBuffer toReturn = new ZenmevelDeserializationBuffer();
        toReturn.source = SerializedString ?? string.Empty;
        toReturn.position = 0;
        return toReturn;
    }

    private void SkipDelimiter()
    {
        if ( this.position < this.source.Length && ( this.source[this.position] == ',' || this.source[this.position] == '\n' ) )
            this.position++;
    }

    /// <summary>
    /// Reads an optional '-' and digits as a long. Throws if no digits are there, which means the
    /// reader has gone out of step with the writer.
    /// </summary>
    public long ReadInt64()
    {
        bool isNegative = false;
        if ( this.position < this.source.Length && this.source[this.position] == '-' )
        {
            isNegative = true;
            this.position++;
        }
        int start = this.position;
        long value = 0;
        while ( this.position < this.source.Length )
        {
            char c = this.source[this.position];
            if ( c < '0' || c > '9' )
                break;
            value = value * 10 + ( c - '0' );
            this.position++;
        }
        if ( this.position == start )
            throw new FormatException( "ZenmevelDeserializationBuffer: expected a number at position " + start + " of " + this.source.Length + "." );
        SkipDelimiter();
        return isNegative ? -value : value;
    }

    public int ReadInt32()
    {
        return (int)ReadInt64();
    }

    /// <summary>
    /// Reads the '1' or '0' that Add(bool) wrote.
    /// </summary>
    public bool ReadBool()
    {
        if ( this.position >= this.source.Length )
            throw new FormatException( "ZenmevelDeserializationBuffer: expected a bool at the end of the data." );
        char c = this.source[this.position++];
        SkipDelimiter();
        return c == '1';
    }

    /// <summary>
    /// Reads a string written by Add(string): the length, a comma and the raw characters. A null
    /// and an empty string were both written as "0", and come back as an empty string.
    /// </summary>
    public string ReadString()
    {
        int length = ReadInt32();
        if ( length <= 0 )
            return string.Empty;
        if ( this.position + length > this.source.Length )
            throw new FormatException( "ZenmevelDeserializationBuffer: string of length " + length + " runs past the end of the data." );
        string toReturn = this.source.Substring( this.position, length );
        this.position += length;
        SkipDelimiter();
        return toReturn;
    }
}
