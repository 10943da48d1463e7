using System;

/// <summary>
/// Simulation maths over FInt and ZenmevelPoint. Everything that can affect the game state uses
/// integer arithmetic only (sine and cosine by fixed-point series, arctangent by CORDIC with a
/// table of integer constants, square roots by integer bisection), so every machine gets the same
/// bits. The *Double members and DistanceBetweenPointsD use floating point and are for drawing
/// only.
/// Angles: 0 points along +X and angles grow toward +Y, so GetPointFromCircleCenter(c, r, a)
/// and AngleBetweenPointsDegrees(c, that point) agree. Angles that come back are in [0, 360)
/// degrees or [0, 2π) radians.
/// </summary>
public static class Mat
{
    #region Constants
    public static readonly FInt Zero = FInt.Create( 0L, false );
    public static readonly FInt One = FInt.Create( FInt.One_Raw, false );
    public static readonly FInt NegativeOne = FInt.Create( -FInt.One_Raw, false );
    /// <summary>
    /// π rounded to the FInt step (12868 / 4096).
    /// </summary>
    public static readonly FInt PI = FInt.Create( 12868L, false );
    public static readonly FInt QuarterPIF = FInt.Create( 3217L, false );
    public static readonly FInt TwoPIF = FInt.Create( 25736L, false );

    /// <summary>
    /// The planet centre, (0, 0). Also the "empty" point: see IsPointEmpty.
    /// </summary>
    public static readonly ZenmevelPoint ZeroPoint = ZenmevelPoint.Create( 0, 0 );
    /// <summary>
    /// A point next to the centre that IsPointEmpty does not treat as empty, for objects whose
    /// location must be set to something.
    /// </summary>
    public static readonly ZenmevelPoint DefaultNonEmptyPoint = ZenmevelPoint.Create( 1, 1 );

    // Internal high-precision angles use 30 fractional bits.
    private const int HP_SHIFT = 30;
    private const long HP_ONE = 1L << HP_SHIFT;
    private const long HP_PI = 3373259426L;
    private const long HP_TWO_PI = 6746518852L;
    private const long HP_HALF_PI = 1686629713L;
    private const int RAW_TO_HP_SHIFT = HP_SHIFT - FInt.SHIFT_AMOUNT;

    /// <summary>
    /// atan(2^-i) with 30 fractional bits, for the CORDIC arctangent.
    /// </summary>
    private static readonly long[] AtanTable = new long[]
    {
        843314857, 497837829, 263043837, 133525159, 67021687, 33543516, 16775851, 8388437, 4194283, 2097149,
        1048576, 524288, 262144, 131072, 65536, 32768, 16384, 8192, 4096, 2048,
        1024, 512, 256, 128, 64, 32, 16, 8, 4, 2, 1
    };
    #endregion

    #region Basic helpers
    public static FInt FromInt( int Value )
    {
        return FInt.Create( Value );
    }

    public static FInt Min( FInt One, FInt Other )
    {
        return One < Other ? One : Other;
    }

    /// <summary>
    /// Integer square root of a non-negative long: the largest r with r*r &lt;= Value.
    /// </summary>
    private static long IntegerSqrt( long Value )
    {
        if ( Value <= 0 )
            return 0;
        long result = 0;
        long bit = 1L << 62;
        while ( bit > Value )
            bit >>= 2;
        while ( bit != 0 )
        {
            if ( Value >= result + bit )
            {
                Value -= result + bit;
                result = ( result >> 1 ) + bit;
            }
            else
                result >>= 1;
            bit >>= 2;
        }
        return result;
    }

    /// <summary>
    /// Square root in fixed point; zero or negative values give zero. Example: Sqrt(4) is 2,
    /// Sqrt(2) is 1.414 (5792 raw).
    /// </summary>
    public static FInt Sqrt( FInt Value )
    {
        if ( Value.RawValue <= 0 )
            return Zero;
        return FInt.Create( IntegerSqrt( Value.RawValue << FInt.SHIFT_AMOUNT ), false );
    }
    #endregion

    #region Trigonometry
    /// <summary>
    /// Brings a high-precision angle into [0, 2π).
    /// </summary>
    private static long NormalizeHighPrecisionAngle( long Angle )
    {
        Angle %= HP_TWO_PI;
        if ( Angle < 0 )
            Angle += HP_TWO_PI;
        return Angle;
    }

    /// <summary>
    /// sin of an angle in [0, π/2], both with 30 fractional bits, by its series to x^13.
    /// </summary>
    private static long SinFirstQuadrant( long X )
    {
        long x2 = ( X * X ) >> HP_SHIFT;
        long term = HP_ONE;
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 156 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 110 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 72 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 42 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 20 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 6 );
        return ( X * term ) >> HP_SHIFT;
    }

    /// <summary>
    /// cos of an angle in [0, π/2], both with 30 fractional bits, by its series to x^14.
    /// </summary>
    private static long CosFirstQuadrant( long X )
    {
        long x2 = ( X * X ) >> HP_SHIFT;
        long term = HP_ONE;
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 182 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 132 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 90 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 56 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 30 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 12 );
        term = HP_ONE - ( ( ( x2 * term ) >> HP_SHIFT ) / 2 );
        return term;
    }

    /// <summary>
    /// sin (IsCosine false) or cos (IsCosine true) of a high-precision angle, as an FInt rounded
    /// to the nearest step.
    /// </summary>
    private static FInt SinOrCos( long Angle, bool IsCosine )
    {
        Angle = NormalizeHighPrecisionAngle( Angle );
        int quadrant = (int)( Angle / HP_HALF_PI );
        if ( quadrant > 3 )
            quadrant = 3;
        long rest = Angle - quadrant * HP_HALF_PI;
        if ( IsCosine )
            quadrant = ( quadrant + 1 ) & 3;
        long result;
        switch ( quadrant )
        {
            case 0: result = SinFirstQuadrant( rest ); break;
            case 1: result = CosFirstQuadrant( rest ); break;
            case 2: result = -SinFirstQuadrant( rest ); break;
            default: result = -CosFirstQuadrant( rest ); break;
        }
        return FInt.Create( ( result + ( 1L << ( RAW_TO_HP_SHIFT - 1 ) ) ) >> RAW_TO_HP_SHIFT, false );
    }

    /// <summary>
    /// Sine of an angle in radians. Example: Sin(QuarterPIF) is 0.707 (2896 raw).
    /// </summary>
    public static FInt Sin( FInt Radians )
    {
        return SinOrCos( Radians.RawValue << RAW_TO_HP_SHIFT, false );
    }

    /// <summary>
    /// Cosine of an angle in radians. Example: Cos(Zero) is One.
    /// </summary>
    public static FInt Cos( FInt Radians )
    {
        return SinOrCos( Radians.RawValue << RAW_TO_HP_SHIFT, true );
    }

    /// <summary>
    /// Arcsine in radians, in [-π/2, π/2]; inputs outside [-1, 1] are clamped. Found by bisection
    /// on Sin, so Sin(Asin(x)) is as close to x as the FInt step allows.
    /// </summary>
    public static FInt Asin( FInt Value )
    {
        if ( Value.RawValue >= FInt.One_Raw )
            return FInt.Create( HP_HALF_PI >> RAW_TO_HP_SHIFT, false );
        if ( Value.RawValue <= -FInt.One_Raw )
            return FInt.Create( -( HP_HALF_PI >> RAW_TO_HP_SHIFT ), false );
        long low = -( HP_HALF_PI >> RAW_TO_HP_SHIFT );
        long high = HP_HALF_PI >> RAW_TO_HP_SHIFT;
        while ( low < high )
        {
            long middle = low + ( ( high - low + 1 ) >> 1 );
            if ( Sin( FInt.Create( middle, false ) ).RawValue <= Value.RawValue )
                low = middle;
            else
                high = middle - 1;
        }
        return FInt.Create( low, false );
    }

    /// <summary>
    /// atan2(Y, X) with 30 fractional bits, in [0, 2π), by CORDIC vectoring. (0, 0) gives 0.
    /// </summary>
    private static long HighPrecisionAtan2( long Y, long X )
    {
        if ( X == 0 && Y == 0 )
            return 0;
        // Scale the vector up so the shifts below keep their precision.
        while ( Math.Abs( X ) < ( 1L << 40 ) && Math.Abs( Y ) < ( 1L << 40 ) )
        {
            X <<= 1;
            Y <<= 1;
        }
        long angle = 0;
        // Rotate into the right half-plane first, since CORDIC only converges within ±99°.
        if ( X < 0 )
        {
            long oldX = X;
            if ( Y >= 0 )
            {
                X = Y;
                Y = -oldX;
                angle = HP_HALF_PI;
            }
            else
            {
                X = -Y;
                Y = oldX;
                angle = -HP_HALF_PI;
            }
        }
        for ( int i = 0; i < AtanTable.Length; i++ )
        {
            long shiftedX = X >> i;
            long shiftedY = Y >> i;
            if ( Y > 0 )
            {
                X += shiftedY;
                Y -= shiftedX;
                angle += AtanTable[i];
            }
            else
            {
                X -= shiftedY;
                Y += shiftedX;
                angle -= AtanTable[i];
            }
        }
        return NormalizeHighPrecisionAngle( angle );
    }

    /// <summary>
    /// Direction from From to To in radians, [0, 2π). Equal points give 0.
    /// </summary>
    public static FInt AngleBetweenPointsRadians( ZenmevelPoint From, ZenmevelPoint To )
    {
        long angle = HighPrecisionAtan2( (long)To.Y - From.Y, (long)To.X - From.X );
        FInt toReturn = FInt.Create( ( angle + ( 1L << ( RAW_TO_HP_SHIFT - 1 ) ) ) >> RAW_TO_HP_SHIFT, false );
        if ( toReturn.RawValue >= TwoPIF.RawValue )
            toReturn.RawValue -= TwoPIF.RawValue;
        return toReturn;
    }

    /// <summary>
    /// Direction from From to To in degrees, [0, 360). Example: from (0,0) to (0,10) is 90.
    /// </summary>
    public static FInt AngleBetweenPointsDegrees( ZenmevelPoint From, ZenmevelPoint To )
    {
        long angle = HighPrecisionAtan2( (long)To.Y - From.Y, (long)To.X - From.X );
        long raw = ( angle * 180 * FInt.One_Raw + ( HP_PI >> 1 ) ) / HP_PI;
        if ( raw >= 360 * FInt.One_Raw )
            raw -= 360 * FInt.One_Raw;
        return FInt.Create( raw, false );
    }

    /// <summary>
    /// For drawing only (floating point): direction from From to To in radians, (-π, π].
    /// </summary>
    public static double AngleBetweenPointsRadiansDouble( ZenmevelPoint From, ZenmevelPoint To )
    {
        return Math.Atan2( (double)To.Y - From.Y, (double)To.X - From.X );
    }

    /// <summary>
    /// For drawing only (floating point): direction from (X1, Y1) to (X2, Y2) in degrees,
    /// (-180, 180].
    /// </summary>
    public static double AngleBetweenPointsDegreesDouble( double X1, double Y1, double X2, double Y2 )
    {
        return Math.Atan2( Y2 - Y1, X2 - X1 ) * ( 180.0 / Math.PI );
    }

    public static FInt DegreesToRadiansF( FInt Degrees )
    {
        // Degrees × π (30 fractional bits) / 180, brought back to 12 fractional bits.
        long divisor = 180L << HP_SHIFT;
        return FInt.Create( ( Degrees.RawValue * HP_PI ) / divisor, false );
    }

    public static FInt RadiansToDegrees( FInt Radians )
    {
        // π with 20 fractional bits keeps the product inside a long for any sensible angle.
        const long piWith20Bits = HP_PI >> 10;
        return FInt.Create( ( Radians.RawValue * 180 * ( 1L << 20 ) ) / piWith20Bits, false );
    }

    /// <summary>
    /// Adds Degrees to Angle and wraps the sum into [0, 360). Example: 350 + 20 is 10, 10 - 90 is
    /// 280.
    /// </summary>
    public static FInt SafeAngleAddDegrees( FInt Angle, FInt Degrees )
    {
        long fullCircle = 360 * FInt.One_Raw;
        long raw = ( Angle.RawValue + Degrees.RawValue ) % fullCircle;
        if ( raw < 0 )
            raw += fullCircle;
        return FInt.Create( raw, false );
    }
    #endregion

    #region Distances
    /// <summary>
    /// Exact distance, rounded down to a whole number.
    /// </summary>
    public static int DistanceBetweenPoints( ZenmevelPoint One, ZenmevelPoint Other )
    {
        long dx = (long)One.X - Other.X;
        long dy = (long)One.Y - Other.Y;
        return (int)IntegerSqrt( dx * dx + dy * dy );
    }

    /// <summary>
    /// For drawing only (floating point).
    /// </summary>
    public static double DistanceBetweenPointsD( double X1, double Y1, double X2, double Y2 )
    {
        double dx = X2 - X1;
        double dy = Y2 - Y1;
        return Math.Sqrt( dx * dx + dy * dy );
    }

    /// <summary>
    /// Fast approximate distance for range checks. When either axis alone is already farther apart
    /// than MaxDistance, that axis difference is returned at once (it is more than MaxDistance), so
    /// "result &gt; MaxDistance" works as an out-of-range test; a negative (or left out)
    /// MaxDistance turns this shortcut off. Otherwise an octagonal estimate without a square root, the same one the
    /// collision code uses: the larger axis times 1007/1024 plus the smaller times 441/1024, less
    /// 40/1024 of the larger when the axes are within a factor of 16, rounded. Example: dx 30, dy
    /// 40 gives 52 (true distance 50).
    /// </summary>
    public static int ApproxDistanceBetweenPointsFast( ZenmevelPoint One, ZenmevelPoint Other, int MaxDistance = -1 )
    {
        long dx = Math.Abs( (long)One.X - Other.X );
        long dy = Math.Abs( (long)One.Y - Other.Y );
        if ( MaxDistance >= 0 && ( dx > MaxDistance || dy > MaxDistance ) )
            return (int)( dx > dy ? dx : dy );
        long big;
        if ( dx < dy )
        {
            big = dy * 1007 + dx * 441;
            if ( dy < ( dx << 4 ) )
                big -= dy * 40;
        }
        else
        {
            big = dx * 1007 + dy * 441;
            if ( dx < ( dy << 4 ) )
                big -= dx * 40;
        }
        return (int)( ( big + 512 ) >> 10 );
    }

    /// <summary>
    /// A cheap lower bound on the distance: the larger of the two axis differences. It is "wrong"
    /// as a distance (too short on diagonals), but anything it calls too far really is.
    /// </summary>
    public static int VeryBasicWrongRange( ZenmevelPoint One, ZenmevelPoint Other )
    {
        long dx = Math.Abs( (long)One.X - Other.X );
        long dy = Math.Abs( (long)One.Y - Other.Y );
        return (int)( dx > dy ? dx : dy );
    }

    /// <summary>
    /// True when the points lie within Range of each other on both axes (a square, not a circle):
    /// a cheap first filter before a real distance check.
    /// </summary>
    public static bool BasicRangeCheck( ZenmevelPoint One, ZenmevelPoint Other, int Range )
    {
        return BasicRangeCheck( One.X, One.Y, Other.X, Other.Y, Range );
    }

    public static bool BasicRangeCheck( int X1, int Y1, int X2, int Y2, int Range )
    {
        return Math.Abs( (long)X1 - X2 ) <= Range && Math.Abs( (long)Y1 - Y2 ) <= Range;
    }
    #endregion

    #region Points
    /// <summary>
    /// (0, 0) counts as "no point set": DestinationPoint and similar fields start there.
    /// </summary>
    public static bool IsPointEmpty( ZenmevelPoint Point )
    {
        return Point.X == 0 && Point.Y == 0;
    }

    /// <summary>
    /// The point at Radius from Center in the direction AngleDegrees, rounded to the nearest
    /// whole coordinate.
    /// </summary>
    public static ZenmevelPoint GetPointFromCircleCenter( ZenmevelPoint Center, FInt Radius, FInt AngleDegrees )
    {
        FInt radians = DegreesToRadiansF( AngleDegrees );
        return ZenmevelPoint.Create( Center.X + ( Radius * Cos( radians ) ).GetNearestIntPreferringHigher(),
            Center.Y + ( Radius * Sin( radians ) ).GetNearestIntPreferringHigher() );
    }

    /// <summary>
    /// A point at a random whole distance in [MinRadius, MaxRadius) and a random whole angle in
    /// [0, 360) around Center. UseOldRandom is handed to MersenneTwister.NextNewOrOld, so the
    /// old-style draws can be asked for where a map must come out as it used to.
    /// </summary>
    public static ZenmevelPoint GetRandomPointFromCircleCenter( MersenneTwister Random, ZenmevelPoint Center, int MinRadius, int MaxRadius, bool UseOldRandom )
    {
        int radius = Random.NextNewOrOld( MinRadius, MaxRadius, UseOldRandom );
        int angle = Random.NextNewOrOld( 0, 360, UseOldRandom );
        return GetPointFromCircleCenter( Center, radius, angle );
    }

    /// <summary>
    /// The point Distance along the line from Start toward End (beyond End if Distance is longer
    /// than the line). Start itself when the two are the same point.
    /// </summary>
    public static ZenmevelPoint GetPointOnLine( ZenmevelPoint Start, ZenmevelPoint End, int Distance )
    {
        return GetPointOnLine( Start, End, DistanceBetweenPoints( Start, End ), Distance );
    }

    /// <summary>
    /// As above, with the length of the line already known: Start + (End - Start) * Distance /
    /// LineLength.
    /// </summary>
    public static ZenmevelPoint GetPointOnLine( ZenmevelPoint Start, ZenmevelPoint End, int LineLength, int Distance )
    {
        if ( LineLength <= 0 )
            return Start;
        return ZenmevelPoint.Create( Start.X + (int)( ( (long)End.X - Start.X ) * Distance / LineLength ),
            Start.Y + (int)( ( (long)End.Y - Start.Y ) * Distance / LineLength ) );
    }
    #endregion

    #region Intersections
    /// <summary>
    /// Does the segment from LineStart to LineEnd pass within Radius of Center? Rejects by the
    /// bounding box first and only then does the exact test.
    /// </summary>
    public static bool LineIntersectsCircle( ZenmevelPoint LineStart, ZenmevelPoint LineEnd, ZenmevelPoint Center, int Radius )
    {
        int minX = Math.Min( LineStart.X, LineEnd.X ) - Radius;
        int maxX = Math.Max( LineStart.X, LineEnd.X ) + Radius;
        int minY = Math.Min( LineStart.Y, LineEnd.Y ) - Radius;
        int maxY = Math.Max( LineStart.Y, LineEnd.Y ) + Radius;
        if ( Center.X < minX || Center.X > maxX || Center.Y < minY || Center.Y > maxY )
            return false;
        return PotentiallySlowLineIntersectsCircle( LineStart, LineEnd, Center, Radius );
    }

    /// <summary>
    /// Exact test, in integers: is the closest point of the segment to Center within Radius?
    /// </summary>
    public static bool PotentiallySlowLineIntersectsCircle( ZenmevelPoint LineStart, ZenmevelPoint LineEnd, ZenmevelPoint Center, int Radius )
    {
        long dx = (long)LineEnd.X - LineStart.X;
        long dy = (long)LineEnd.Y - LineStart.Y;
        long fx = (long)Center.X - LineStart.X;
        long fy = (long)Center.Y - LineStart.Y;
        long radiusSquared = (long)Radius * Radius;
        long lengthSquared = dx * dx + dy * dy;
        long projection = fx * dx + fy * dy;
        if ( lengthSquared == 0 || projection <= 0 )
            return fx * fx + fy * fy <= radiusSquared;
        if ( projection >= lengthSquared )
        {
            long ex = (long)Center.X - LineEnd.X;
            long ey = (long)Center.Y - LineEnd.Y;
            return ex * ex + ey * ey <= radiusSquared;
        }
        // Distance from Center to the line is |cross| / length. The squares could overflow a long
        // at planet scale, so compare against Radius times the whole-number length instead.
        long cross = fx * dy - fy * dx;
        return Math.Abs( cross ) <= (long)Radius * IntegerSqrt( lengthSquared );
    }

    /// <summary>
    /// Which side of the line through A and B the point C lies on: 1, -1, or 0 on the line.
    /// </summary>
    private static int Orientation( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint C )
    {
        long value = ( (long)B.X - A.X ) * ( (long)C.Y - A.Y ) - ( (long)B.Y - A.Y ) * ( (long)C.X - A.X );
        return value > 0 ? 1 : ( value < 0 ? -1 : 0 );
    }

    private static bool IsOnSegment( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint C )
    {
        return C.X >= Math.Min( A.X, B.X ) && C.X <= Math.Max( A.X, B.X ) &&
            C.Y >= Math.Min( A.Y, B.Y ) && C.Y <= Math.Max( A.Y, B.Y );
    }

    /// <summary>
    /// Do the segments One1-One2 and Other1-Other2 cross or touch?
    /// </summary>
    public static bool LineIntersectsLine( ZenmevelPoint One1, ZenmevelPoint One2, ZenmevelPoint Other1, ZenmevelPoint Other2 )
    {
        int o1 = Orientation( One1, One2, Other1 );
        int o2 = Orientation( One1, One2, Other2 );
        int o3 = Orientation( Other1, Other2, One1 );
        int o4 = Orientation( Other1, Other2, One2 );
        if ( o1 != o2 && o3 != o4 )
            return true;
        if ( o1 == 0 && IsOnSegment( One1, One2, Other1 ) )
            return true;
        if ( o2 == 0 && IsOnSegment( One1, One2, Other2 ) )
            return true;
        if ( o3 == 0 && IsOnSegment( Other1, Other2, One1 ) )
            return true;
        if ( o4 == 0 && IsOnSegment( Other1, Other2, One2 ) )
            return true;
        return false;
    }

    /// <summary>
    /// Does any part of the segment from LineStart to LineEnd lie in the rectangle at (X, Y) of
    /// Width by Height (edges included)? Used to skip drawing lines that are entirely off screen.
    /// </summary>
    public static bool LineIntersectsRectangle( int X, int Y, int Width, int Height, ZenmevelPoint LineStart, ZenmevelPoint LineEnd )
    {
        ZenmevelRectangle rectangle = ZenmevelRectangle.Create( X, Y, Width, Height );
        if ( rectangle.ContainsPoint( LineStart ) || rectangle.ContainsPoint( LineEnd ) )
            return true;
        ZenmevelPoint topLeft = ZenmevelPoint.Create( rectangle.Left, rectangle.Top );
        ZenmevelPoint topRight = ZenmevelPoint.Create( rectangle.Right, rectangle.Top );
        ZenmevelPoint bottomLeft = ZenmevelPoint.Create( rectangle.Left, rectangle.Bottom );
        ZenmevelPoint bottomRight = ZenmevelPoint.Create( rectangle.Right, rectangle.Bottom );
        return LineIntersectsLine( LineStart, LineEnd, topLeft, topRight ) ||
            LineIntersectsLine( LineStart, LineEnd, topRight, bottomRight ) ||
            LineIntersectsLine( LineStart, LineEnd, bottomRight, bottomLeft ) ||
            LineIntersectsLine( LineStart, LineEnd, bottomLeft, topLeft );
    }

    /// <summary>
    /// Does the circle of Radius around Center overlap the rectangle (edges included)?
    /// </summary>
    public static bool RectIntersectsCircle( ZenmevelRectangle Rectangle, ZenmevelPoint Center, int Radius )
    {
        long closestX = Math.Max( Rectangle.Left, Math.Min( Center.X, Rectangle.Right ) );
        long closestY = Math.Max( Rectangle.Top, Math.Min( Center.Y, Rectangle.Bottom ) );
        long dx = Center.X - closestX;
        long dy = Center.Y - closestY;
        return dx * dx + dy * dy <= (long)Radius * Radius;
    }
    #endregion
}
