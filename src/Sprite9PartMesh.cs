/*
 * Builds and updates one Unity mesh that draws an image as a nine-slice: corners keep their pixel
 * size, edges stretch along one axis and the center stretches both ways. The constructor fixes the
 * 36 vertices and the triangle list once. SetFromDefinition then rewrites colors, UVs and
 * positions from a Sprite9PartMeshDefinition and a target rectangle. Parts are numbered 0 to 8 row
 * by row from the bottom left. Each part's four vertices run upper left, bottom left, bottom
 * right, upper right, and the triangle indices, SetUVForIndex and SetVertexesForIndex all share
 * this order.
 */
using UnityEngine;

public class Sprite9PartMesh
{
    public Mesh mesh;
    /// <summary>
    /// Last color written to the mesh; SetColor skips the rewrite when the requested color equals
    /// it.
    /// </summary>
    private Color lastColor = Color.black;
    public Sprite9PartMesh( )
    {
        mesh = new Mesh();
        mesh.vertices = new Vector3[36]; //4 per part in the sprite so, 36
        mesh.uv = new Vector2[36];
        int[] tri = new int[54]; //6 per part in the sprite so, 54
        // Each quad becomes two triangles, (0,3,1) and (3,2,1) in its local vertex order, which
        // share the diagonal from upper right to bottom left.
        for (int i = 0; i < 9; i++)
        {
            tri[i * 6] = i * 4; //0 ... 32
            tri[i * 6 + 1] = i * 4 + 3; //3 ... 35
            tri[i * 6 + 2] = i * 4 + 1; //1 ... 33
            tri[i * 6 + 3] = i * 4 + 3; //3 ... 35
            tri[i * 6 + 4] = i * 4 + 2; //2 ... 34
            tri[i * 6 + 5] = i * 4 + 1; //1 ... 33
        } 
        mesh.triangles = tri;
        mesh.colors = new Color[36];
        mesh.Optimize();
        // Marks the mesh for frequent updates, since every SetFromDefinition rewrites its
        // vertices, UVs and colors.
        mesh.MarkDynamic();
        SetColor(ColorMath.White);
    }

    private void SetColor( Color Diffuse )
    {
        if ( Diffuse == lastColor ) return;
        lastColor = Diffuse;
        // mesh.colors returns a copy, so the filled array has to be assigned back before the mesh
        // sees it.
        Color[] colors = mesh.colors;
        for ( int i = 0; i < colors.Length; i++ )
            colors[i] = Diffuse;
        mesh.colors = colors;
    }
    public void SetFromDefinition(Sprite9PartMeshDefinition Def, Color Diffuse, float X, float Y, int Width, int Height)
    {
        // With no image nothing changes. If the texture is not loaded yet, loading is queued and
        // the mesh keeps its previous geometry until a later call finds the texture.
        if (Def.Image == null)
        {
            return;
        }
        if (Def.Image.Texture == null)
        {
            Def.Image.QueueForLoading();
            return;
        }

        SetColor( Diffuse );

        SetUVs(Def);
        CalcVertices(Def, X, Y, Width, Height);
    }
    private void SetUVs(Sprite9PartMeshDefinition Def)
    {
        // Slice lines are measured in texture pixels from each edge. For example, a 64-wide
        // texture with BorderLeft 8 and BorderRight 8 gives u cuts at 0.125 and 0.875.
        Vector2[] uvs = mesh.uv;

        SetUVForIndex( ref uvs, 0, 0, UVXFromX( Def.BorderLeft, Def ), UVYFromY( 0, Def ), UVYFromY( Def.BorderBottom, Def ) ); //bottom left
        SetUVForIndex( ref uvs, 1, UVXFromX( Def.BorderLeft, Def ), UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), UVYFromY( 0, Def ), UVYFromY( Def.BorderBottom, Def ) ); //bottom center
        SetUVForIndex( ref uvs, 2, UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), 1, UVYFromY( 0, Def ), UVYFromY( Def.BorderBottom, Def ) ); //bottom right

        SetUVForIndex( ref uvs, 3, 0, UVXFromX( Def.BorderLeft, Def ), UVYFromY( Def.BorderBottom, Def ), UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ) ); //middle left
        SetUVForIndex( ref uvs, 4, UVXFromX( Def.BorderLeft, Def ), UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), UVYFromY( Def.BorderBottom, Def ), UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ) ); //middle middle
        SetUVForIndex( ref uvs, 5, UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), 1, UVYFromY( Def.BorderBottom, Def ), UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ) ); //middle right

        SetUVForIndex( ref uvs, 6, 0, UVXFromX( Def.BorderLeft, Def ), UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ), UVYFromY( Def.Image.Texture.height, Def ) ); //top left
        SetUVForIndex( ref uvs, 7, UVXFromX( Def.BorderLeft, Def ), UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ), UVYFromY( Def.Image.Texture.height, Def ) ); //top center
        SetUVForIndex( ref uvs, 8, UVXFromX( Def.Image.Texture.width - Def.BorderRight, Def ), 1, UVYFromY( Def.Image.Texture.height - Def.BorderTop, Def ), UVYFromY( Def.Image.Texture.height, Def ) ); //top right

        mesh.uv = uvs;
    }
    /// <summary>
    /// Writes the part's UV rectangle in the vertex corner order: start x with end y is the upper
    /// left, and YStart is the bottom row.
    /// </summary>
    private void SetUVForIndex( ref Vector2[] uvs, int Index, float XStart, float XEnd, float YStart, float YEnd )
    {
        uvs[Index * 4].x = XStart; //0 ... 32
        uvs[Index * 4].y = YEnd;
        uvs[Index * 4 + 1].x = XStart;
        uvs[Index * 4 + 1].y = YStart;
        uvs[Index * 4 + 2].x = XEnd;
        uvs[Index * 4 + 2].y = YStart;
        uvs[Index * 4 + 3].x = XEnd;
        uvs[Index * 4 + 3].y = YEnd;
    }

    private void CalcVertices( Sprite9PartMeshDefinition Def, float X, float Y, int Width, int Height )
    {
        // Padding moves the origin inward and is subtracted from the middle size, so the borders
        // keep full size. For example, Width 100 with borders 10 and 10 and padding 2 and 2 gives
        // midWidth 76, starting at X + 2 + 10.
        X += Def.PaddingLeft;
        Y += Def.PaddingBottom;
        int midWidth = Width - Def.BorderLeft - Def.BorderRight - Def.PaddingLeft - Def.PaddingRight;
        // When the rectangle is smaller than borders plus padding, the middle collapses to 0
        // instead of going negative, and the right border then starts where the left one ends.
        if ( midWidth < 0 )
            midWidth = 0;
        int midHeight = Height - Def.BorderTop - Def.BorderBottom - Def.PaddingTop - Def.PaddingBottom;
        if ( midHeight < 0 )
            midHeight = 0;

        Vector3[] vertices = mesh.vertices; //this will return a copy, so we'll need to set it at the end

        SetVertexesForIndex( ref vertices, 0, X, Def.BorderLeft, Y, Def.BorderBottom );
        SetVertexesForIndex( ref vertices, 1, X + Def.BorderLeft, midWidth, Y, Def.BorderBottom );
        SetVertexesForIndex( ref vertices, 2, X + Def.BorderLeft + midWidth, Def.BorderRight, Y, Def.BorderBottom );
        SetVertexesForIndex( ref vertices, 3, X, Def.BorderLeft, Y + Def.BorderBottom, midHeight );
        SetVertexesForIndex( ref vertices, 4, X + Def.BorderLeft, midWidth, Y + Def.BorderBottom, midHeight );
        SetVertexesForIndex( ref vertices, 5, X + Def.BorderLeft + midWidth, Def.BorderRight, Y + Def.BorderBottom, midHeight );
        SetVertexesForIndex( ref vertices, 6, X, Def.BorderLeft, Y + Def.BorderBottom + midHeight, Def.BorderTop );
        SetVertexesForIndex( ref vertices, 7, X + Def.BorderLeft, midWidth, Y + Def.BorderBottom + midHeight, Def.BorderTop );
        SetVertexesForIndex( ref vertices, 8, X + Def.BorderLeft + midWidth, Def.BorderRight, Y + Def.BorderBottom + midHeight, Def.BorderTop );

        mesh.vertices = vertices;
        // Bounds are recomputed from the new vertex positions.
        mesh.RecalculateBounds();
    }
    private void SetVertexesForIndex( ref Vector3[] vertices, int Index, float X, float Width, float Y, float Height )
    {
        vertices[Index * 4] = new Vector3( X, Y + Height, 0 ); //upper left
        vertices[Index * 4 + 1] = new Vector3( X, Y, 0 ); //bottom left
        vertices[Index * 4 + 2] = new Vector3( X + Width, Y, 0 ); //bottom right
        vertices[Index * 4 + 3] = new Vector3( X + Width, Y + Height, 0 ); //upper right
    }
    /// <summary>
    /// Divides a pixel coordinate by the texture size to get a texture coordinate.
    /// </summary>
    private float UVXFromX( float SpriteX, Sprite9PartMeshDefinition Def )
    {
        return SpriteX / Def.Image.Texture.width;
    }
    private float UVYFromY( float SpriteY, Sprite9PartMeshDefinition Def )
    {
        return SpriteY / Def.Image.Texture.height;
    }
}
