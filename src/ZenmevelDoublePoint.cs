using System;

/// <summary>
/// A 2D point or offset with double coordinates, for values given in fractions of a unit. It turns
/// into a ZenmevelPoint implicitly, each coordinate rounded to the nearest whole number, so it can
/// be used wherever a whole-number point is wanted.
/// </summary>
public struct ZenmevelDoublePoint
{
    public double X;
    public double Y;

    public static implicit operator ZenmevelPoint( ZenmevelDoublePoint Point )
    {
        return ZenmevelPoint.Create( (int)Math.Round( Point.X ), (int)Math.Round( Point.Y ) );
    }
}
