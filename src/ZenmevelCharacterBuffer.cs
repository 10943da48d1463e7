/// <summary>
/// Accumulates text in a growable char array and appends or prepends ints, strings, chars, bools
/// and other buffers of the same kind. Every Add returns the same instance so calls can be chained.
/// Before writing, each method checks whether the write position plus the incoming length would
/// reach the array's end and, if so, grows the array by powers of two. indexOfNextCharacter marks
/// both the current length and the next write slot, and all reads stop there.
/// </summary>
public class ZenmevelCharacterBuffer
{
	private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;

	private char[] buffer;

	private int indexOfNextCharacter;

	private char[] temporaryIntReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];

	public ZenmevelCharacterBuffer()
	{
		this.buffer = new char[512];
		this.indexOfNextCharacter = 0;
	}

	public ZenmevelCharacterBuffer Add(int Item)
	{
		// Reserves 16 slots before knowing the digit count, since a sign plus all digits of a
		// 32-bit value fit in that.
		if (this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT >= this.buffer.Length)
		{
			this.ResizeForAdditionalLength(MAX_CHARACTER_LENGTH_OF_32_BIT_INT);
		}
		if (Item == 0)
		{
			this.buffer[this.indexOfNextCharacter++] = '0';
		}
		else
		{
			if (Item < 0)
			{
				this.buffer[this.indexOfNextCharacter++] = '-';
				Item = -Item;
			}
			// Digits come out least significant first, so they are staged in the temporary array
			// and then copied back in reverse: for 305 the staged order is '5','0','3', which
			// writes "305".
			int digitCount = 0;
			while (Item > 0)
			{
				char value;
				switch (Item % 10)
				{
				case 0:
					value = '0';
					break;
				case 1:
					value = '1';
					break;
				case 2:
					value = '2';
					break;
				case 3:
					value = '3';
					break;
				case 4:
					value = '4';
					break;
				case 5:
					value = '5';
					break;
				case 6:
					value = '6';
					break;
				case 7:
					value = '7';
					break;
				case 8:
					value = '8';
					break;
				case 9:
					value = '9';
					break;
				default:
					value = '0';
					break;
				}
				this.temporaryIntReadingArray[digitCount++] = value;
				Item /= 10;
			}
			for (int i = digitCount - 1; i >= 0; i--)
			{
				this.buffer[this.indexOfNextCharacter++] = this.temporaryIntReadingArray[i];
			}
		}
		return this;
	}

	public ZenmevelCharacterBuffer Add(string Item)
	{
		int itemLength = Item.Length;
		if (this.indexOfNextCharacter + itemLength >= this.buffer.Length)
		{
			this.ResizeForAdditionalLength(itemLength);
		}
		for (int i = 0; i < itemLength; i++)
		{
			this.buffer[this.indexOfNextCharacter++] = Item[i];
		}
		return this;
	}

	public ZenmevelCharacterBuffer Add(char Item)
	{
		if (this.indexOfNextCharacter + 1 >= this.buffer.Length)
		{
			this.ResizeForAdditionalLength(1);
		}
		this.buffer[this.indexOfNextCharacter++] = Item;
		return this;
	}

	public ZenmevelCharacterBuffer Add(bool Item)
	{
		if (Item)
		{
			return this.Add("true");
		}
		return this.Add("false");
	}

	public ZenmevelCharacterBuffer Add(ZenmevelCharacterBuffer OtherBuffer)
	{
		int length = OtherBuffer.GetLength();
		if (this.indexOfNextCharacter + length >= this.buffer.Length)
		{
			this.ResizeForAdditionalLength(length);
		}
		for (int i = 0; i < length; i++)
		{
			this.buffer[this.indexOfNextCharacter++] = OtherBuffer.buffer[i];
		}
		return this;
	}

	public void Prepend(string Item)
	{
		int itemLength = Item.Length;
		if (this.indexOfNextCharacter + itemLength >= this.buffer.Length)
		{
			this.ResizeForAdditionalLength(itemLength);
		}
		// Shifts existing characters right starting from the end, so no character is overwritten
		// before it has been moved.
		for (int i = this.indexOfNextCharacter - 1; i >= 0; i--)
		{
			this.buffer[i + itemLength] = this.buffer[i];
		}
		this.indexOfNextCharacter += itemLength;
		for (int j = 0; j < itemLength; j++)
		{
			this.buffer[j] = Item[j];
		}
	}

	private void ResizeForAdditionalLength(int NeedsToAccomodateThisMuchMore)
	{
		// Starts at one doubling and adds more until the content fits: with capacity 512, position
		// 500 and 16 more needed, 516 is below 1024, so the new capacity is 1024.
		int doublingCount = 1;
		while (this.indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= this.buffer.Length << doublingCount)
		{
			doublingCount++;
		}
		this.ResizeTo(this.buffer.Length << doublingCount);
	}

	private void ResizeTo(int NewSize)
	{
		char[] array = new char[NewSize];
		// Copies the whole old array, so the slots past the old capacity start as '\0'.
		for (int i = 0; i < this.buffer.Length; i++)
		{
			array[i] = this.buffer[i];
		}
		this.buffer = array;
	}

	public override string ToString()
	{
		return new string(this.buffer, 0, this.indexOfNextCharacter);
	}

	public void Clear()
	{
		// Only resets the length; capacity and old characters stay in the array and are
		// overwritten by later adds.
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

	public char[] GetInternalBuffer()
	{
		// Returns the live array itself, so only the first GetLength() characters are meaningful,
		// and the reference goes stale after a resize.
		return this.buffer;
	}
}
