using System;

/// <summary>
/// Fixed-point number used by the simulation instead of float, so that every machine in a
/// multiplayer game computes exactly the same result. The value is a 64-bit integer holding the
/// number times 4096 (12 fractional bits): RawValue 4096 is one, 2048 is one half, 1 is the smallest
/// step (FInt.Smallest, about 0.00024). Everything inside is integer arithmetic; only the *NonSim
/// members touch floating point, and those are for display and other non-simulation uses.
/// </summary>
public struct FInt : IComparable<FInt>
{
    /// <summary>
    /// Number of fractional bits. Callers that work on RawValue directly rely on this being 12
    /// (for example "95 &lt;&lt; 12" is a raw distance of 95).
    /// </summary>
    public const int SHIFT_AMOUNT = 12;
    /// <summary>
    /// RawValue of one whole unit (1 &lt;&lt; SHIFT_AMOUNT).
    /// </summary>
    public const long One_Raw = 1L << SHIFT_AMOUNT;

    /// <summary>
    /// The number times 4096. Public and writable so saves can store and restore the exact bits.
    /// </summary>
    public long RawValue;

    #region Constants
    public static readonly FInt Zero = FInt.Create( 0L, false );
    public static readonly FInt One = FInt.Create( One_Raw, false );
    /// <summary>
    /// The same value as One, as a plain field for code that wants a copy to start from.
    /// </summary>
    public static FInt OneF = FInt.Create( One_Raw, false );
    public static readonly FInt Two = FInt.Create( One_Raw << 1, false );
    /// <summary>
    /// The smallest positive value: RawValue 1.
    /// </summary>
    public static readonly FInt Smallest = FInt.Create( 1L, false );
    #endregion

    #region Creation
    /// <summary>
    /// A whole number. Example: Create(4) is four.
    /// </summary>
    public static FInt Create( int WholeNumber )
    {
        FInt toReturn;
        toReturn.RawValue = (long)WholeNumber << SHIFT_AMOUNT;
        return toReturn;
    }

    /// <summary>
    /// A single long is a raw value, as written out from RawValue by the save code. Example:
    /// Create(2048L) is one half.
    /// </summary>
    public static FInt Create( long RawValue )
    {
        return Create( RawValue, false );
    }

    /// <summary>
    /// With ShouldShift false the value is taken as a RawValue; with ShouldShift true it is a whole
    /// number and is shifted into place. Example: Create(3, true) is three, Create(3, false) is
    /// three times Smallest.
    /// </summary>
    public static FInt Create( long Value, bool ShouldShift )
    {
        FInt toReturn;
        toReturn.RawValue = ShouldShift ? Value << SHIFT_AMOUNT : Value;
        return toReturn;
    }

    /// <summary>
    /// Whole part plus thousandths, in integer arithmetic. Example: FromParts(0, 500) is one half,
    /// FromParts(1, 0) is one, FromParts(2, 250) is 2.25. The fraction is truncated to the nearest
    /// raw step below, so FromParts(0, 1) is RawValue 4.
    /// </summary>
    public static FInt FromParts( int WholeNumber, int Thousandths )
    {
        FInt toReturn;
        toReturn.RawValue = ( (long)WholeNumber << SHIFT_AMOUNT ) + ( ( (long)Thousandths << SHIFT_AMOUNT ) / 1000 );
        return toReturn;
    }

    /// <summary>
    /// Not for simulation: the double is converted with floating point. The scale is a power of
    /// two, so the multiplication itself is exact and only the truncation drops bits.
    /// </summary>
    public static FInt CreateFromDoubleNonSim( double Value )
    {
        FInt toReturn;
        toReturn.RawValue = (long)( Value * One_Raw );
        return toReturn;
    }
    #endregion

    #region Reading the value
    /// <summary>
    /// The whole part, rounded down (toward negative infinity). Example: 2.75 gives 2, -0.5 gives
    /// -1.
    /// </summary>
    public int IntValue
    {
        get { return (int)( this.RawValue >> SHIFT_AMOUNT ); }
    }

    /// <summary>
    /// Same as IntValue.
    /// </summary>
    public int ToInt()
    {
        return (int)( this.RawValue >> SHIFT_AMOUNT );
    }

    /// <summary>
    /// Rounds to the nearest whole number; an exact half goes up. Example: 2.5 gives 3, 2.4 gives
    /// 2.
    /// </summary>
    public int GetNearestIntPreferringHigher()
    {
        return (int)( ( this.RawValue + ( One_Raw >> 1 ) ) >> SHIFT_AMOUNT );
    }

    /// <summary>
    /// Rounds to the nearest whole number; an exact half goes down. Example: 2.5 gives 2, 2.6
    /// gives 3.
    /// </summary>
    public int GetNearestIntPreferringLower()
    {
        return (int)( ( this.RawValue + ( One_Raw >> 1 ) - 1 ) >> SHIFT_AMOUNT );
    }

    public double ToDoubleNonSim()
    {
        return (double)this.RawValue / One_Raw;
    }

    public float ToFloatNonSim()
    {
        return (float)( (double)this.RawValue / One_Raw );
    }

    /// <summary>
    /// For display: this value is an angle in radians, returned in degrees as a float.
    /// </summary>
    public float ToFloatNonSimRadiansToDegrees()
    {
        return (float)( ( (double)this.RawValue / One_Raw ) * ( 180.0 / Math.PI ) );
    }

    /// <summary>
    /// The value with three decimals, built with integer arithmetic so it is the same everywhere.
    /// Example: one half gives "0.500", -1.25 gives "-1.250".
    /// </summary>
    public string ReadableString
    {
        get
        {
            long raw = this.RawValue;
            bool isNegative = raw < 0;
            if ( isNegative )
                raw = -raw;
            long whole = raw >> SHIFT_AMOUNT;
            long thousandths = ( ( raw & ( One_Raw - 1 ) ) * 1000 ) >> SHIFT_AMOUNT;
            // A value too small to show (like -0.0002) is written without its minus sign.
            if ( whole == 0 && thousandths == 0 )
                isNegative = false;
            return ( isNegative ? "-" : "" ) + whole.ToString() + "." + thousandths.ToString( "000" );
        }
    }

    public override string ToString()
    {
        return this.ReadableString;
    }
    #endregion

    #region Conversions
    /// <summary>
    /// Whole numbers convert implicitly, so "FInt x = 800;" and comparisons with ints just work.
    /// </summary>
    public static implicit operator FInt( int WholeNumber )
    {
        return Create( WholeNumber );
    }

    public static explicit operator FInt( long WholeNumber )
    {
        return Create( WholeNumber, true );
    }

    /// <summary>
    /// For constants written as decimals in code, like (FInt)0.7. The scale is a power of two, so
    /// the multiplication is exact and the result is the same on every machine.
    /// </summary>
    public static explicit operator FInt( double Value )
    {
        return CreateFromDoubleNonSim( Value );
    }

    public static explicit operator int( FInt Value )
    {
        return Value.IntValue;
    }

    public static explicit operator float( FInt Value )
    {
        return Value.ToFloatNonSim();
    }

    public static explicit operator double( FInt Value )
    {
        return Value.ToDoubleNonSim();
    }
    #endregion

    #region Arithmetic
    public static FInt operator +( FInt One, FInt Other )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue + Other.RawValue;
        return toReturn;
    }

    public static FInt operator +( FInt One, int Other )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue + ( (long)Other << SHIFT_AMOUNT );
        return toReturn;
    }

    public static FInt operator +( int Other, FInt One )
    {
        return One + Other;
    }

    public static FInt operator -( FInt One, FInt Other )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue - Other.RawValue;
        return toReturn;
    }

    public static FInt operator -( FInt One, int Other )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue - ( (long)Other << SHIFT_AMOUNT );
        return toReturn;
    }

    public static FInt operator -( int Other, FInt One )
    {
        FInt toReturn;
        toReturn.RawValue = ( (long)Other << SHIFT_AMOUNT ) - One.RawValue;
        return toReturn;
    }

    public static FInt operator -( FInt Value )
    {
        FInt toReturn;
        toReturn.RawValue = -Value.RawValue;
        return toReturn;
    }

    /// <summary>
    /// The raw product carries 24 fractional bits, so it is shifted back by 12. Example: 1.5 × 2
    /// is (6144 × 8192) &gt;&gt; 12 = 12288, which is 3.
    /// </summary>
    public static FInt operator *( FInt One, FInt Other )
    {
        FInt toReturn;
        toReturn.RawValue = ( One.RawValue * Other.RawValue ) >> SHIFT_AMOUNT;
        return toReturn;
    }

    public static FInt operator *( FInt One, int Multi )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue * Multi;
        return toReturn;
    }

    public static FInt operator *( int Multi, FInt One )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue * Multi;
        return toReturn;
    }

    /// <summary>
    /// The dividend is shifted up by 12 first so the quotient keeps its fraction. Dividing by zero
    /// throws, as integer division does.
    /// </summary>
    public static FInt operator /( FInt One, FInt Other )
    {
        FInt toReturn;
        toReturn.RawValue = ( One.RawValue << SHIFT_AMOUNT ) / Other.RawValue;
        return toReturn;
    }

    public static FInt operator /( FInt One, int Divisor )
    {
        FInt toReturn;
        toReturn.RawValue = One.RawValue / Divisor;
        return toReturn;
    }

    public static FInt operator /( int Dividend, FInt One )
    {
        FInt toReturn;
        toReturn.RawValue = ( (long)Dividend << ( SHIFT_AMOUNT * 2 ) ) / One.RawValue;
        return toReturn;
    }

    /// <summary>
    /// Shifts the raw value: halving or doubling per step, like the integer shifts they replace.
    /// Example: 6 &gt;&gt; 1 is 3, 1.5 &lt;&lt; 2 is 6.
    /// </summary>
    public static FInt operator >>( FInt Value, int Shift )
    {
        FInt toReturn;
        toReturn.RawValue = Value.RawValue >> Shift;
        return toReturn;
    }

    public static FInt operator <<( FInt Value, int Shift )
    {
        FInt toReturn;
        toReturn.RawValue = Value.RawValue << Shift;
        return toReturn;
    }
    #endregion

    #region Comparison
    public static bool operator ==( FInt One, FInt Other )
    {
        return One.RawValue == Other.RawValue;
    }

    public static bool operator !=( FInt One, FInt Other )
    {
        return One.RawValue != Other.RawValue;
    }

    public static bool operator >( FInt One, FInt Other )
    {
        return One.RawValue > Other.RawValue;
    }

    public static bool operator <( FInt One, FInt Other )
    {
        return One.RawValue < Other.RawValue;
    }

    public static bool operator >=( FInt One, FInt Other )
    {
        return One.RawValue >= Other.RawValue;
    }

    public static bool operator <=( FInt One, FInt Other )
    {
        return One.RawValue <= Other.RawValue;
    }

    public static bool operator ==( FInt One, int Other )
    {
        return One.RawValue == ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator !=( FInt One, int Other )
    {
        return One.RawValue != ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator >( FInt One, int Other )
    {
        return One.RawValue > ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator <( FInt One, int Other )
    {
        return One.RawValue < ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator >=( FInt One, int Other )
    {
        return One.RawValue >= ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator <=( FInt One, int Other )
    {
        return One.RawValue <= ( (long)Other << SHIFT_AMOUNT );
    }

    public static bool operator ==( int Other, FInt One )
    {
        return One == Other;
    }

    public static bool operator !=( int Other, FInt One )
    {
        return One != Other;
    }

    public static bool operator >( int Other, FInt One )
    {
        return One < Other;
    }

    public static bool operator <( int Other, FInt One )
    {
        return One > Other;
    }

    public static bool operator >=( int Other, FInt One )
    {
        return One <= Other;
    }

    public static bool operator <=( int Other, FInt One )
    {
        return One >= Other;
    }

    public int CompareTo( FInt Other )
    {
        return this.RawValue.CompareTo( Other.RawValue );
    }

    public override bool Equals( object obj )
    {
        if ( !( obj is FInt ) )
            return false;
        return ( (FInt)obj ).RawValue == this.RawValue;
    }

    public override int GetHashCode()
    {
        return this.RawValue.GetHashCode();
    }
    #endregion
}
