/*
 * Integer 2D point with equality by X and Y, a text form and conversion to a Unity Vector2.
 */
using UnityEngine;

public struct ZenmevelPoint
{
    public int X;
    public int Y;

    public static ZenmevelPoint Create( int X, int Y )
    {
        ZenmevelPoint toReturn;
        toReturn.X = X;
        toReturn.Y = Y;
        return toReturn;
    }

    /// <summary>
    /// Returns false for null or any non-point object; two points are equal only when both
    /// coordinates match.
    /// </summary>
    public override bool Equals( object obj )
    {
        if ( obj == null || !(obj is ZenmevelPoint) )
            return false;

        ZenmevelPoint other = (ZenmevelPoint)obj;

        return ( this.X == other.X && this.Y == other.Y );
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==( ZenmevelPoint one, ZenmevelPoint other )
    {
        return ( one.X == other.X && one.Y == other.Y );
    }

    public static bool operator !=( ZenmevelPoint one, ZenmevelPoint other )
    {
        return ( one.X != other.X || one.Y != other.Y );
    }

    public override string ToString()
    {
        // Example: X 3 and Y -4 give (3,-4).
        return "(" + this.X.ToString() + "," + this.Y.ToString() + ")";
    }

    /// <summary>
    /// Each int coordinate becomes a float, which is exact only up to 2^24 in magnitude.
    /// </summary>
    public Vector2 ToVector2()
    {
        Vector2 toReturn;
        toReturn.x = X;
        toReturn.y = Y;
        return toReturn;
    }

    public static ZenmevelPoint ZeroZeroInstance = Create(0, 0);
}
