/*
 * A skew contract whose Skew methods take their values by ref, so they can overwrite the caller's
 * bounds, offsets or vertex array.
 */
using UnityEngine;
using Zenmevel.Universal;

public interface IZenmevelSkews
{
    void CalculateSkews();
    void SkewBoundingValues( ref float x, ref float y, ref float right, ref float bottom );
    void SkewOffsetValues( ref int OffsetWest, ref int OffsetNorth, ref int OffsetEast, ref int OffsetSouth );
    void SkewVertices( ref Vector3[] vertices, float width, float height );
}
