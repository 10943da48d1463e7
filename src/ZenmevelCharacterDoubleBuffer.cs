//helper object to store characters. This has fewer garbage collection impacts than calling ToString all the time
//Figure out the max size a given string is likely to be, and then create a StringBuffer of that size in your object
//Clear it out whenever you are making your next string, and then pass it to be turned into a string
//
//if you do that every frame, then the string will be different and it is no better than just concatenating it yourself.
//If, however, you only pass it once and then it will not change for a while (say, if it is a calendar, or if it only 
//updates one a second), then the string will be identical.
//HOWEVER but also, if it is big enough, you might be better off NOT turning it into a string, and instead having the method
//which would take a string instead take a StringBuffer
public class ZenmevelCharacterDoubleBuffer
{
    /// <summary>
    /// Worst case for an int is 11 characters ("-2147483648"), so 16 leaves slack; the comma form
    /// asks for 3 more on top.
    /// </summary>
    const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;
    const int MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS = 16;
    char[] buffer;
    int indexOfNextCharacter = 0;
    public ZenmevelCharacterDoubleBuffer()
    {
        this.buffer = new char[32];
        this.indexOfNextCharacter = 0;
    }
    #region temporaries
    /// <summary>
    /// Digits are produced lowest first, so they are staged here and copied back in reverse. With
    /// commas the worst case is 10 digits, 3 commas and a sign written straight to the buffer,
    /// which fits in 16.
    /// </summary>
    char[] temporaryIntReadingArray = new char[16]; //used to temporarily store integers. No locking as this will be safe
    #endregion
    #region adding
    public ZenmevelCharacterDoubleBuffer Add( int Item )
    {
        return this.Add( Item, ZenmevelCharacterBufferIntSpecialFormat.None );
    }
    public ZenmevelCharacterDoubleBuffer Add( string Item )
    {
        int length = Item.Length;
        // The check is >= rather than >, so at least one free slot always remains after an add.
        if (this.indexOfNextCharacter + length >= this.buffer.Length)
            this.ResizeForAdditionalLength( length );
        for (int i = 0; i < length; i++)
            this.buffer[this.indexOfNextCharacter++] = Item[i];
        return this;
    }
    public ZenmevelCharacterDoubleBuffer Add( int Item, ZenmevelCharacterBufferIntSpecialFormat Format )
    {
        switch (Format)
        {
            case ZenmevelCharacterBufferIntSpecialFormat.None:
            case ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas:
                bool AddCommas = Format == ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas;
                // At most three commas are ever inserted, after the 3rd, 6th and 9th digit.
                int commaExtra = (AddCommas) ? 3 : 0;
                if (this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT + commaExtra >= this.buffer.Length)
                    this.ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_32_BIT_INT + commaExtra );

                if (Item == 0)
                {
                    this.buffer[this.indexOfNextCharacter++] = '0';
                }
                else
                {
                    if (Item < 0)
                    {
                        this.buffer[this.indexOfNextCharacter++] = '-';
                        // Negating int.MinValue leaves it negative, so the while loop below writes
                        // no digits for it and only the '-' appears.
                        Item = -Item;
                    }
                    int arrayUsedSoFar = 0;
                    int charactersUsedSoFar = 0;
                    while (Item > 0)
                    {
                        char c;
                        switch (Item % 10)
                        {
                            case 0:
                                c = '0';
                                break;
                            case 1:
                                c = '1';
                                break;
                            case 2:
                                c = '2';
                                break;
                            case 3:
                                c = '3';
                                break;
                            case 4:
                                c = '4';
                                break;
                            case 5:
                                c = '5';
                                break;
                            case 6:
                                c = '6';
                                break;
                            case 7:
                                c = '7';
                                break;
                            case 8:
                                c = '8';
                                break;
                            case 9:
                                c = '9';
                                break;
                            default:
                                c = '0';
                                break;
                        }
                        if (AddCommas)
                        {
                            // A comma goes in before the 4th, 7th and 10th digit. Since the
                            // staging array is read backwards, 1234567 comes out as "1,234,567".
                            switch (charactersUsedSoFar)
                            {
                                case 3:
                                case 6:
                                case 9:
                                    this.temporaryIntReadingArray[arrayUsedSoFar++] = ',';
                                    break;
                            }
                        }
                        this.temporaryIntReadingArray[arrayUsedSoFar++] = c;
                        charactersUsedSoFar++;
                        Item /= 10;
                    }
                    //now copy in everything
                    for (int i = arrayUsedSoFar - 1; i >= 0; i--)
                        this.buffer[this.indexOfNextCharacter++] = this.temporaryIntReadingArray[i];
                }
                break;
            case ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS:
                if (this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS >= this.buffer.Length)
                    this.ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS );

                // Splits total seconds into parts: 3725 gives 1 hour, 2 minutes, 5 seconds,
                // written as "1:02:05". Under an hour the hours part is dropped, so 125 gives
                // "02:05".
                int seconds = Item % 60;
                Item /= 60;
                int minutes = Item % 60;
                Item /= 60;
                int hours = Item;
                if (hours > 0)
                {
                    // Hours go through the plain int path, which resizes on its own, so the
                    // up-front reservation only has to cover the padded minutes and seconds.
                    this.Add( hours );
                    this.buffer[this.indexOfNextCharacter++] = ':';
                }
                if (minutes < 10)
                    this.buffer[this.indexOfNextCharacter++] = '0';
                this.Add( minutes );
                this.buffer[this.indexOfNextCharacter++] = ':';
                if (seconds < 10)
                    this.buffer[this.indexOfNextCharacter++] = '0';
                this.Add( seconds );
                break;
        }
        return this;
    }
    public ZenmevelCharacterDoubleBuffer Add( char Item )
    {
        if (this.indexOfNextCharacter + 1 >= this.buffer.Length)
            this.ResizeForAdditionalLength( 1 );
        this.buffer[this.indexOfNextCharacter++] = Item;
        return this;
    }
    public ZenmevelCharacterDoubleBuffer Add( ZenmevelCharacterDoubleBuffer OtherBuffer )
    {
        // Copies only the used part of the other buffer and leaves the other buffer's index alone.
        int length = OtherBuffer.GetLength();
        if (this.indexOfNextCharacter + length >= this.buffer.Length)
            this.ResizeForAdditionalLength( length );
        for (int i = 0; i < length; i++)
            this.buffer[this.indexOfNextCharacter++] = OtherBuffer.buffer[i];
        return this;
    }
    public void Prepend( string Item )
    {
        int length = Item.Length;
        // Makes room so every character can move up by the new length before anything is
        // overwritten.
        if (this.indexOfNextCharacter + length >= this.buffer.Length)
            this.ResizeForAdditionalLength( length );
        //first, bump everything up by the required space (backwards for loop to avoid overwriting anything)
        for (int i = indexOfNextCharacter - 1; i >= 0; i--)
        {
            buffer[i + length] = buffer[i];
        }
        //now move the index
        indexOfNextCharacter += length;
        //now add the text
        for (int i = 0; i < length; i++)
        {
            buffer[i] = Item[i];
        }
    }
    #endregion
    #region resizing
    void ResizeForAdditionalLength( int NeedsToAccomodateThisMuchMore )
    {
        int newIndex = 1;
        // Keeps doubling the shift until the request fits with a slot to spare. At length 32 with
        // 20 used and 40 more needed, a shift of 1 gives 64, which is too small, and a shift of 2
        // gives 128.
        while (this.indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= this.buffer.Length << newIndex)
            newIndex++;

        this.ResizeTo( this.buffer.Length << newIndex ); //n.b. the bit shifting establishes a doubling
    }
    void ResizeTo( int NewSize )
    {
        char[] newBuffer = new char[NewSize];
        // Copies the whole old array rather than just the used part, so positions past the index
        // carry over too.
        for (int i = 0; i < this.buffer.Length; i++)
            newBuffer[i] = this.buffer[i];
        this.buffer = newBuffer;
    }
    #endregion
    #region extraction
    string lastToStringResult = "";
    /// <summary>
    /// When the text equals the last result, the cached string instance is returned and no new
    /// string is allocated. Either way the buffer is emptied for the next round.
    /// </summary>
    public string GetStringAndResetForNextUpdate()
    {
        //special case; if nothing at all changed, then return the same string
        if (this.indexOfNextCharacter == this.lastToStringResult.Length)
        {
            //then we need to check, actually, to see if it is a full match
            for (int i = 0; i < this.indexOfNextCharacter; i++)
            {
                if (this.buffer[i] != this.lastToStringResult[i])
                {
                    this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
                    this.indexOfNextCharacter = 0;
                    return this.lastToStringResult;
                }
            }
            //if we made it this far without breaking, there should have been no changes at all to the string
            this.indexOfNextCharacter = 0;
            return this.lastToStringResult;
        }
        else
        {
            this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
            this.indexOfNextCharacter = 0;
            return this.lastToStringResult;
        }
    }
    #endregion
    #region functions
    public void Clear()
    {
        this.indexOfNextCharacter = 0;
    }
    public bool GetIsEmpty()
    {
        return this.indexOfNextCharacter == 0;
    }
    public int GetLength()
    {
        return this.indexOfNextCharacter;
    }
    /// <summary>
    /// Hands out the live array, which is replaced on every resize, so any reference held across an
    /// Add can point to a stale array.
    /// </summary>
    public char[] GetInternalBuffer()
    {
        return this.buffer;
    }
    #endregion
}
