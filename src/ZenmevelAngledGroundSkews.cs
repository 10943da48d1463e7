/*
 * Holds four corner skews and uses them to place a quad's corners. Only SkewVertices does any
 * work; the other interface methods leave their arguments untouched.
 */
using UnityEngine;

public class ZenmevelAngledGroundSkews : IZenmevelSkews
{
    public int NWYSkew = 0;
    public int SWYSkew = 0;
    public int NEYSkew = 0;
    public int SEYSkew = 0;

    public ZenmevelAngledGroundSkews(int NWYSkew, int SWYSkew, int NEYSkew, int SEYSkew)
    {
        this.NWYSkew = NWYSkew;
        this.SWYSkew = SWYSkew;
        this.NEYSkew = NEYSkew;
        this.SEYSkew = SEYSkew;
    }

    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is ZenmevelAngledGroundSkews)) return false;

        ZenmevelAngledGroundSkews Compare = (ZenmevelAngledGroundSkews)obj;

        // Two instances are equal when all four skew values match.
        return NWYSkew == Compare.NWYSkew && SWYSkew == Compare.SWYSkew && NEYSkew == Compare.NEYSkew && SEYSkew == Compare.SEYSkew;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public void CalculateSkews()
    {
    }

    public void SkewBoundingValues(ref float x, ref float y, ref float right, ref float bottom)
    {
    }

    public void SkewOffsetValues(ref int OffsetWest, ref int OffsetNorth, ref int OffsetEast, ref int OffsetSouth)
    {
    }

    /// <summary>
    /// Writes the corners top-left, bottom-left, bottom-right, top-right; the array needs at least
    /// four entries. Each skew moves its corner diagonally: width 64, height 32 and all skews 4
    /// give (4,28), (-4,-4), (68,-4), (60,28).
    /// </summary>
    public void SkewVertices(ref Vector3[] vertices, float width, float height)
    {
        vertices[0].x = NWYSkew;
        vertices[0].y = height - NWYSkew;
        vertices[0].z = 0;
        vertices[1].x = -SWYSkew;
        vertices[1].y = -SWYSkew;
        vertices[1].z = 0;
        vertices[2].x = 0+width+SEYSkew;
        vertices[2].y = -SEYSkew;
        vertices[2].z = 0;
        vertices[3].x = 0+width-NEYSkew;
        vertices[3].y = height - NEYSkew;
        vertices[3].z = 0;
    }
}
