/*
 * Holds an integer rectangle as an origin plus a size, and derives its edges from those four
 * fields. It tests points and other rectangles with inclusive bounds, so touching edges count as
 * inside or overlapping. GetUnionWith returns the smallest box around two rectangles. A static
 * region repeats the overlap test for UnityEngine.Rect and clips two such rects to their shared
 * area, returning a zero rect when they do not meet.
 */
using UnityEngine;

/// <summary>
/// Integer rectangle used in draw code, with edge accessors and intersection and containment tests.
/// </summary>
public struct ZenmevelRectangle {
    public static ZenmevelRectangle AllZerosInstance = ZenmevelRectangle.Create(0,0,0,0);

    public int X;
    public int Y;
    public int Width;
    public int Height;

    public static ZenmevelRectangle Create( int X, int Y, int Width, int Height ) {
        ZenmevelRectangle ZenmevelRectangle;
        ZenmevelRectangle.X = X;
        ZenmevelRectangle.Y = Y;
        ZenmevelRectangle.Width = Width;
        ZenmevelRectangle.Height = Height;
        return ZenmevelRectangle;
    }
    
    public int Right {
        get {
            return X + Width;
        }
    }

    public int Left {
        get {
            return X;
        }
    }

    public int Bottom {
        get {
            return Y + Height;
        }
    }
    public int Top {
        get {
            return Y;
        }
    }

    /// <summary>
    /// Both bounds are inclusive. With X=0 and Width=10, both x=0 and x=10 pass, so Width+1 integer
    /// columns count as inside.
    /// </summary>
    public bool ContainsPoint( int X, int Y ) {
        if ( X >= this.X && X <= this.X + this.Width && Y >= this.Y && Y <= this.Y + this.Height )
            return true;
        else
            return false;
    }
    public bool ContainsPoint( ZenmevelPoint ZenmevelPoint ) {
        return ContainsPoint( ZenmevelPoint.X, ZenmevelPoint.Y );
    }

    /// <summary>
    /// Returns false only when one rectangle lies strictly beyond an edge of the other. Edges that
    /// merely touch, such as a Right of 10 against an X of 10, still count as intersecting.
    /// </summary>
    public bool IntersectsWith( ZenmevelRectangle Rect ) {
        if ( Rect.X > this.Right )
            return false;

        if ( Rect.Right < this.X )
            return false;

        if ( Rect.Y > this.Bottom )
            return false;

        if ( Rect.Bottom < this.Y )
            return false;

        return true;
    }

    public override string ToString() {
        // Prints the corners rather than the size. For example, X=2, Y=3, Width=4, Height=5 gives
        // {(2,3),(6,8)}.
        return "{("+X+","+Y+"),("+(X+Width)+","+(Y+Height)+")}";
    }

    /// <summary>
    /// Takes the smaller origin and the larger far edge on each axis. For example, (0,0,4,4) with
    /// (2,2,4,4) gives (0,0,6,6).
    /// </summary>
    public ZenmevelRectangle GetUnionWith( ZenmevelRectangle Other ) {
        int Left = X < Other.X ? X : Other.X;
        int Top = Y < Other.Y ? Y : Other.Y;
        int Right = this.Right > Other.Right ? this.Right : Other.Right;
        int Bottom = this.Bottom > Other.Bottom ? this.Bottom : Other.Bottom;
        ZenmevelRectangle ZenmevelRectangle;
        ZenmevelRectangle.X = Left;
        ZenmevelRectangle.Y = Top;
        ZenmevelRectangle.Width = Right - Left;
        ZenmevelRectangle.Height = Bottom - Top;
        return ZenmevelRectangle;
    }

    #region Intersection helpers for UnityEngine.Rect
    public static bool UnityRect_Intersects( Rect Rectangle1, Rect Rectangle2 ) {
        if ( Rectangle2.x > Rectangle1.xMax )
            return false;
        if ( Rectangle2.xMax < Rectangle1.x )
            return false;
        if ( Rectangle2.y > Rectangle1.yMax )
            return false;
        if ( Rectangle2.yMax < Rectangle1.y )
            return false;
        return true;
    }
    /// <summary>
    /// Clamps each edge to the inner one of the two rects. Setting xMax and yMax after x and y lets
    /// the width and height follow the far edges. Rects that only touch yield a zero width or
    /// height.
    /// </summary>
    public static Rect UnityRect_GetIntersection( Rect Rectangle1, Rect Rectangle2 ) {
        if ( !UnityRect_Intersects( Rectangle1, Rectangle2 ) )
            return UnityRect_Empty;
        Rect intersection = new Rect();
        intersection.x = Rectangle1.x;
        if ( intersection.x < Rectangle2.x )
            intersection.x = Rectangle2.x;
        intersection.y = Rectangle1.y;
        if ( intersection.y < Rectangle2.y )
            intersection.y = Rectangle2.y;
        intersection.xMax = Rectangle1.xMax;
        if ( intersection.xMax > Rectangle2.xMax )
            intersection.xMax = Rectangle2.xMax;
        intersection.yMax = Rectangle1.yMax;
        if ( intersection.yMax > Rectangle2.yMax )
            intersection.yMax = Rectangle2.yMax;
        return intersection;
    }

    public static readonly Rect UnityRect_Empty = new Rect( 0, 0, 0, 0 );
    #endregion
}
