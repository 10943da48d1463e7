using UnityEngine;

/// <summary>
/// Serialization buffer specific to how we write our serialization functions. This is actually very fast, despite
/// being basically a vector of chars.
/// </summary>
public class ZenmevelSerializationBuffer {
    //I got these numbers via doing Debug.Log(int.MinValue.ToString().Length) from within the game, not the most efficient, but good enough
    private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;
    private const int MAX_CHARACTER_LENGTH_OF_64_BIT_INT = 32;

    private char[] buffer;//holds the current string that we're building
    private int indexOfNextCharacter;//when we append a character, we add it here then advance this











    /// <summary>
    /// This is a bit of a hack... having a shared "temp" buffer, so that we can send/receive strings with almost no memory
    /// allocations. This isn't perfect, of course, and you still need to be a bit careful about what you're using it
    /// for and such...anything involving event handling is right out, for example. Same thread only, preferably.
    /// </summary>
    private static readonly ZenmevelSerializationBuffer temporaryBuffer = new ZenmevelSerializationBuffer();
    /// <summary>
    /// This is a bit of a hack... having a shared "temp" buffer, so that we can send/receive strings with almost no memory
    /// allocations. This isn't perfect, of course, and you still need to be a bit careful about what you're using it
    /// for and such...anything involving event handling is right out, for example. Same thread only, preferably.
    /// </summary>
    private static bool temporaryBufferIsAvailable = true;
    /// <summary>
    /// Intended to be run on a per-thread basis!
    /// This is a bit of a hack... having a shared "temp" buffer, so that we can send/receive strings with almost no memory
    /// allocations. This isn't perfect, of course, and you still need to be a bit careful about what you're using it
    /// for and such...anything involving event handling is right out, for example.
    /// </summary>
    public static ZenmevelSerializationBuffer AcquireTemporaryBuffer()
    {
        // A second acquire without a release first clears and frees the shared instance and then
        // throws, so the earlier holder loses its contents and the buffer is available again
        // afterwards.
        if (temporaryBufferIsAvailable == false)
        {
            ReleaseTemporaryBuffer();
            throw new System.Exception("ZenmevelSerializationBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance.");
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }
    /// <summary>
    /// Intended to be run on a per-thread basis!
    /// This is a bit of a hack... having a shared "temp" buffer, so that we can send/receive strings with almost no memory
    /// allocations. This isn't perfect, of course, and you still need to be a bit careful about what you're using it
    /// for and such...anything involving event handling is right out, for example.
    /// </summary>
    public static void ReleaseTemporaryBuffer()
    {
        if (temporaryBufferIsAvailable == true)
            throw new System.Exception("ZenmevelSerializationBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!");
        // Clearing here means each acquirer starts from an empty buffer. Anything still holding
        // the instance after release will see its contents overwritten by the next user.
        temporaryBufferIsAvailable = true;
        temporaryBuffer.Clear(); 
    }

	public ZenmevelSerializationBuffer() {
        buffer = new char[512]; // we'll help it get bigger if we need to
        indexOfNextCharacter = 0;
    }

    public ZenmevelSerializationBuffer AddDelimiter()
    {
        return this.Add(',');
    }
    public ZenmevelSerializationBuffer AddNewLineDelimiter()
    {
        return this.Add('\n');
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(int Item)
    {
        return this.Add(',').Add(Item);
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(long Item)
    {
        return this.Add(',').Add(Item);
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(bool Item)
    {
        return this.Add(',').Add(Item);
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(float Item)
    {
        return this.Add(',').Add(Item);
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(char Item)
    {
        return this.Add(',').Add(Item);
    }
    public ZenmevelSerializationBuffer AddDelimiterAnd(string Item)
    {
        return this.Add(',').Add(Item);
    }

    //we use temporaryInt32ReadingArray to buffer values which we use to determine the character value. This is how we're able to avoid memory allocation, so make sure you don't empty it during the typing process!
    char[] temporaryInt32ReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];
    char[] temporaryInt64ReadingArray = new char[MAX_CHARACTER_LENGTH_OF_64_BIT_INT];

    public ZenmevelSerializationBuffer Add(int Item) {
        // Space is reserved for the longest possible number before anything is written, so the
        // sign and digit writes below need no further bounds checks.
        if (!(indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT < buffer.Length))
            ResizeForAdditionalLength(MAX_CHARACTER_LENGTH_OF_32_BIT_INT);

        // Zero is written directly because the digit loop below only runs while the value is above
        // zero and would write nothing.
        if (Item == 0) {
            buffer[indexOfNextCharacter++] = '0';
            return this;
        }
        if (Item < 0) {
            buffer[indexOfNextCharacter++] = '-';
            Item = -Item;
        }
        //now write the character to the temporary buffer in reverse order
        int i = 0;
        // Digits come out least significant first, so they are gathered in the per-instance
        // scratch array and then copied out in reverse. Example: 305 gives scratch '5','0','3',
        // and the buffer gets "305". The scratch arrays belong to each instance, so separate
        // instances don't share them.
        while (Item > 0) {
            char character;
            switch (Item%10)
            {
                case 0:
                    character = '0';
                    break;
                case 1:
                    character = '1';
                    break;
                case 2:
                    character = '2';
                    break;
                case 3:
                    character = '3';
                    break;
                case 4:
                    character = '4';
                    break;
                case 5:
                    character = '5';
                    break;
                case 6:
                    character = '6';
                    break;
                case 7:
                    character = '7';
                    break;
                case 8:
                    character = '8';
                    break;
                case 9:
                    character = '9';
                    break;
                default:
                    character = '0';
                    break;
            }

            temporaryInt32ReadingArray[i++] = (character);
            Item = Item / 10;
        }
        //now reverse the order when writing to the buffer
        for (int j = i - 1; j >= 0; j--)
        {
            buffer[indexOfNextCharacter++]= temporaryInt32ReadingArray[j];
        }
        return this;
    }

    public ZenmevelSerializationBuffer Add(long Item) {
        // This mirrors the int path but reserves the larger 64-bit width and uses its own scratch
        // array.
        if (!(indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_64_BIT_INT < buffer.Length))
            ResizeForAdditionalLength(MAX_CHARACTER_LENGTH_OF_64_BIT_INT);

        if (Item == 0) {
            buffer[indexOfNextCharacter++]='0';
            return this;
        }
        if (Item < 0) {
            buffer[indexOfNextCharacter++]='-';
            Item = -Item;
        }
        //now write the character to the temporary buffer in reverse order
        int i = 0;
        while (Item > 0) {
            char character;
            switch (Item % 10)
            {
                case 0:
                    character = '0';
                    break;
                case 1:
                    character = '1';
                    break;
                case 2:
                    character = '2';
                    break;
                case 3:
                    character = '3';
                    break;
                case 4:
                    character = '4';
                    break;
                case 5:
                    character = '5';
                    break;
                case 6:
                    character = '6';
                    break;
                case 7:
                    character = '7';
                    break;
                case 8:
                    character = '8';
                    break;
                case 9:
                    character = '9';
                    break;
                default:
                    character = '0';
                    break;
            }
            temporaryInt64ReadingArray[i++]= character;
            
            Item = Item / 10;
        }
        //now reverse the order when writing to the buffer
        for (int j = i - 1; j >= 0; j--)
        {
            buffer[indexOfNextCharacter++]= temporaryInt64ReadingArray[j];
        }
        
        return this;
    }

    public ZenmevelSerializationBuffer Add(float Item) {
        return Add(Item, 4);
    }

    /// <summary>
    /// Only four places are accepted; any other count throws before anything is written.
    /// </summary>
    public ZenmevelSerializationBuffer Add(float Item, int NumberOfPlacesAfterTheDecimal) {
        switch (NumberOfPlacesAfterTheDecimal) {
            default:
               throw new System.Exception("ZenmevelCharacterBuffer.Add(float,NumberOfPlacesAfterTheDecimal) called with NumberOfPlacesAfterTheDecimal != 4; if you want numbers other than 4 supported, add the support ;)");
            case 4:
                //see if it has a decimal portion
                if (Item < 0) { this.Add('-'); Item = -Item; }
                float whole = Mathf.Floor(Item);
                int wholeInt = Mathf.RoundToInt(whole);
                // The fraction is scaled by 10000 and rounded, then written after the whole part
                // as four digits. Example: 3.25 gives whole 3 and decimal 2500, written as
                // "3.2500".
                int decimalInt = Mathf.RoundToInt((Item - whole) * 10000);
                if (decimalInt >= 10000) { wholeInt++; decimalInt -= 10000; }
                this.Add(wholeInt).Add('.');
                for (int place = 1000; place > 1 && decimalInt < place; place /= 10) this.Add('0');
                this.Add(decimalInt);
                return this;
        }
    }

    public ZenmevelSerializationBuffer Add(char Item) {
        // The same strict "<" check as in the resize loop keeps one slot spare after the write.
        if (!(indexOfNextCharacter + 1 < buffer.Length))
            ResizeForAdditionalLength(1);
        buffer[indexOfNextCharacter++]=Item;
        return this;
    }

    public ZenmevelSerializationBuffer Add(bool Item) {
        // A flag is written as a single character, '1' for true and '0' for false.
        return Add(Item ? '1' : '0');
    }

    public ZenmevelSerializationBuffer Add(string Item) {
        // Null and empty strings both become "0", a zero length with no delimiter or body, so a
        // reader can't tell the two apart.
        if (Item == null || Item.Length <= 0)
            return Add('0');
        int length = Item.Length;
        // The format is length, comma, then the raw characters. Example: "abc" becomes "3,abc".
        // The comma isn't escaped, so a reader must take the body by its length rather than by
        // splitting on delimiters.
        Add(length).AddDelimiter();
        return AddRaw(Item);
    }

    /// <summary>
    /// Adds a string without first writing the string length... be careful with this,
    /// make sure you are able to know the length when you reconstruct it!
    /// </summary>
    public ZenmevelSerializationBuffer AddRaw(string RawString) {
        int itemLength = RawString.Length;
        // Room for the whole string is made once, so the copy loop writes without checks.
        if (!(indexOfNextCharacter + itemLength < buffer.Length))
            ResizeForAdditionalLength(itemLength);
        for (int i = 0; i < itemLength; i++)
            buffer[indexOfNextCharacter++]=RawString[i];
        return this;
    }
    

    #region privates
    /// <summary>
    /// Picks the smallest power-of-two multiple of the current size that leaves room, and keeps the
    /// strict "&lt;" so at least one slot stays spare. Example: size 512, next index 500, 32 more
    /// needed: 532 &lt; 1024, so one shift and the array grows to 1024.
    /// </summary>
    private void ResizeForAdditionalLength(int NeedsToAccomodateThisMuchMore) {
        int shifts = 1;
        while (!(this.indexOfNextCharacter + NeedsToAccomodateThisMuchMore < (buffer.Length << shifts))) {
            shifts++;
        }
        this.ResizeTo(buffer.Length << shifts);
    }
    private void ResizeTo(int NewSize) {
        // Only the old contents are copied, and the position is unchanged, so everything written
        // so far is kept.
        char[] temp = new char[NewSize];
        for (int i = 0; i < buffer.Length; i++) {
            temp[i] = buffer[i];
        }
        buffer = temp;
    }
    #endregion

    #region publics
    /// <summary>
    /// Returns the serialized string. This needs to allocate a string.
    /// </summary>
    public override string ToString()
    {
        // Only the written part is copied into the new string; the spare capacity is left out.
        return new string(this.buffer, 0, this.indexOfNextCharacter);
    }

    /// <summary>
    /// The array and its capacity are kept and old characters stay in memory; only the write
    /// position resets.
    /// </summary>
    public void Clear() {
        indexOfNextCharacter = 0;
    }

    public bool GetIsEmpty()
    {
        return (indexOfNextCharacter == 0);
    }


    public int GetLength() {
        return indexOfNextCharacter;
    }

    public string DebugOnly_GetStringAfterLength(int Length)
    {
        // This reads from the given offset to the end of the whole array, not to the write
        // position, so it can include leftovers from before a Clear. It returns an empty string
        // when the offset is at or past the array's end.
        int remainingLength = (this.buffer.Length - Length);
        if (!(remainingLength > 0))
            return "";
        return new string(this.buffer, Length, remainingLength);
    }

    public string DebugOnly_GetInternalBuffer()
    {
        // The result spans the full array capacity, including unwritten and stale slots.
        return new string(this.buffer);
    }
    #endregion
}
