/*
 * Keeps one dynamic Unity mesh with room for a fixed number of sprite quads and rewrites those
 * quads in place, giving each four vertices and six triangle indices. The constructor sizes the
 * vertex, UV and color arrays and builds the index buffer once. WriteSpriteSeriesItemIntoMesh then
 * fills one quad's UVs, color and transformed corners, choosing a UV scheme from the item's UV use
 * type. Unity's mesh setters copy the arrays, so writes land only in the local arrays until
 * FinalizeMesh pushes them into the mesh and refreshes its bounds; FinalizeMesh must therefore run
 * after the writes.
 */
using UnityEngine;

public class SpriteSeriesMesh
{
    public Mesh mesh;
    /// <summary>
    /// Quad capacity set at construction; the arrays hold four entries per quad and are not resized
    /// if this changes later.
    /// </summary>
    public int SpritesInMesh;
    /// <summary>
    /// Corner positions, four per quad, in the order top-left, bottom-left, bottom-right, top-right
    /// as laid out by the CalcSizePos methods.
    /// </summary>
    protected Vector3[] vertices;
    protected Vector2[] uvs;
    protected Color[] colors;
    public SpriteSeriesMesh(int BaseSpriteCount)
    {
        SpritesInMesh = BaseSpriteCount;

        mesh = new Mesh();
        vertices = new Vector3[SpritesInMesh * 4];
        uvs = new Vector2[SpritesInMesh * 4];
        colors = new Color[SpritesInMesh * 4];
        int[] triangles = new int[SpritesInMesh * 6];

        //Export sprite triangle info
        for (int index = 0; index < SpritesInMesh; index++)
        {
            // Each quad becomes two triangles that share the edge from its top-right corner (3) to
            // its bottom-left corner (1). For quad 2 the base vertex is 8, giving indices 8, 11, 9
            // and 11, 10, 9.
            triangles[(index * 6) + 0] = (index * 4) + 0;
            triangles[(index * 6) + 1] = (index * 4) + 3;
            triangles[(index * 6) + 2] = (index * 4) + 1;

            triangles[(index * 6) + 3] = (index * 4) + 3;
            triangles[(index * 6) + 4] = (index * 4) + 2;
            triangles[(index * 6) + 5] = (index * 4) + 1;
        }

        // Vertices are assigned before SetIndices so that the indices refer to vertices the mesh
        // already has.
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.SetIndices(triangles, MeshTopology.Triangles, 0);
        mesh.colors = colors;
        mesh.Optimize();
        // Marks the mesh for frequent updates, which suits the repeated rewrites through
        // FinalizeMesh.
        mesh.MarkDynamic();

        // These white values reach the mesh only at the next FinalizeMesh, because mesh.colors
        // above already took a copy while the array still held default colors.
        for(int index = 0; index < colors.Length; index++)
            colors[index] = ColorMath.White;
    }
    /// <summary>
    /// Collapses quad i to the origin by zeroing all twelve coordinates of its four corners. i is a
    /// quad index, so quad 3 starts at vertex 12; an index past capacity returns without change.
    /// </summary>
    private void ZeroQuad(int i)
    {
        i *= 4;
        if (i >= vertices.Length)
            return;
        vertices[i + 0].x = vertices[i + 0].y = vertices[i + 0].z =
        vertices[i + 1].x = vertices[i + 1].y = vertices[i + 1].z =
        vertices[i + 2].x = vertices[i + 2].y = vertices[i + 2].z =
        vertices[i + 3].x = vertices[i + 3].y = vertices[i + 3].z = 0;
    }
    /// <summary>
    /// ItemIndex is a vertex index already multiplied by four, so this tints exactly the four
    /// corners of that quad.
    /// </summary>
    private void SetColor(Color Diffuse, int ItemIndex)
    {
        for (int index = ItemIndex; index < ItemIndex + 4; index++)
            colors[index] = Diffuse;
    }
    /// <summary>
    /// Copies the edited arrays into the mesh and recomputes bounds so that culling uses the new
    /// positions. The triangle indices never change, so they are not sent again.
    /// </summary>
    public void FinalizeMesh()
    {
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.RecalculateBounds();
    }
    public void WriteSpriteSeriesItemIntoMesh(SpriteSeries Series, SpriteSeriesItem Item, int BaseArbitraryIndex)
    {
        // CheckOffsets runs before the indexer's sprite size and cell data are read below.
        if (Item.Indexer != null)
            Item.Indexer.CheckOffsets();

        //UVs
        int ItemIndex = BaseArbitraryIndex;
        // Turns a quad number into its first vertex index, so quad 5 starts at vertex 20. Zero
        // maps to vertex 0 either way, and negative numbers are left unscaled.
        if (BaseArbitraryIndex > 0)
            ItemIndex = BaseArbitraryIndex * 4;
        // The sprite size comes from the indexer's single sprite when there is one, and from the
        // series image otherwise.
        float Height = Item.Indexer != null ? Item.Indexer.SpriteHeight : Series.Image.SpriteHeight;
        float Width = Item.Indexer != null ? Item.Indexer.SpriteWidth : Series.Image.SpriteWidth;

        // Places the quad on its local corners: translation from the item's base position, with
        // depth equal to the outer z index plus the item's in-layer z, followed by the item's
        // rotation and scale.
        Matrix4x4 ScaleMatrix = Matrix4x4.TRS(new Vector3(Item.BasePosition.x, Item.BasePosition.y, (DelayedRenderer.OuterCurrentZIndex + Item.ZIndexInLayer)), Item.BaseQuaternion, Item.BaseScale);
        // A UV use type other than these three writes nothing, which leaves the quad's previous
        // contents in the arrays.
        switch (Item.UVUseType)
        {
            case UVUseType.None:
                SetUVsMeshNone(Item, ItemIndex);
                SetColor(Item.DiffuseColor, ItemIndex);
                CalcSizePosMeshNoneOrBasic(ItemIndex, Width, Height, ScaleMatrix);
                break;
            case UVUseType.Basic:
                SetUVsMeshBasic(Item, ItemIndex);
                SetColor(Item.DiffuseColor, ItemIndex);
                CalcSizePosMeshNoneOrBasic(ItemIndex, Width, Height, ScaleMatrix);
                break;
            case UVUseType.ExtendedTiled:
                SetUVsMeshExtended(Item, ItemIndex, Width, Height);
                SetColor(Item.DiffuseColor, ItemIndex);
                CalcSizePosMeshExtended(Item, ItemIndex, ScaleMatrix);
                break;
        }
    }
    /// <summary>
    /// Maps the whole texture once and ignores the item and its flip flags: top-left (0,1),
    /// bottom-left (0,0), bottom-right (1,0), top-right (1,1).
    /// </summary>
    public void SetUVsMeshNone(SpriteSeriesItem Item, int ItemIndex)
    {//No UVs, used only with tint colors
        int index0 = 0;
        int index1 = 1;
        int index2 = 2;
        int index3 = 3;

        int u0 = 0;
        int u1 = 1;
        int u2 = 2;
        int u3 = 3;

        uvs[ItemIndex + index0].x = 0.00f;
        uvs[ItemIndex + u0].y = 1.00f;

        uvs[ItemIndex + index1].x = 0.00f;
        uvs[ItemIndex + u1].y = 0.00f;

        uvs[ItemIndex + index2].x = 1.00f;
        uvs[ItemIndex + u2].y = 0.00f;

        uvs[ItemIndex + index3].x = 1.00f;
        uvs[ItemIndex + u3].y = 1.00f;
    }
    /// <summary>
    /// Lays out a Width by Height quad with its bottom-left corner at the local origin, then moves
    /// each corner through the matrix. The values read from the arrays are fully overwritten before
    /// use.
    /// </summary>
    public void CalcSizePosMeshNoneOrBasic(int ItemIndex, float Width, float Height, Matrix4x4 Matrix)
    {
        //Add the actual size and position
        Vector3 v0 = vertices[ItemIndex + 0];
        Vector3 v1 = vertices[ItemIndex + 1];
        Vector3 v2 = vertices[ItemIndex + 2];
        Vector3 v3 = vertices[ItemIndex + 3];

        v0.x = 0.00f;
        v0.y = Height;
        v0.z = 0.0f;

        v1.x = 0.00f;
        v1.y = 0.00f;
        v1.z = 0.0f;

        v2.x = Width;
        v2.y = 0.00f;
        v2.z = 0.0f;

        v3.x = Width;
        v3.y = Height;
        v3.z = 0.0f;

        // MultiplyPoint3x4 applies translation, rotation and scale without a projective divide.
        v0 = Matrix.MultiplyPoint3x4(v0);
        v1 = Matrix.MultiplyPoint3x4(v1);
        v2 = Matrix.MultiplyPoint3x4(v2);
        v3 = Matrix.MultiplyPoint3x4(v3);

        vertices[ItemIndex + 0] = v0;
        vertices[ItemIndex + 1] = v1;
        vertices[ItemIndex + 2] = v2;
        vertices[ItemIndex + 3] = v3;
    }
    /// <summary>
    /// The flip flags change which vertex receives each coordinate, not the coordinate values
    /// themselves.
    /// </summary>
    public void SetUVsMeshBasic(SpriteSeriesItem Item, int ItemIndex)
    {
        int index0, index1, index2, index3;
        int u0, u1, u2, u3;

        if (Item.Indexer == null)
        {//Just use the whole imag
            // With FlipX the left U goes to vertices 2 and 3 and the right U to vertices 0 and 1,
            // which mirrors the sprite horizontally. With FlipY, pairing 0 with 2 and 1 with 3
            // gives each top corner a bottom corner's V, which mirrors it vertically.
            index0 = Item.FlipX ? 2 : 0;
            index1 = Item.FlipX ? 3 : 1;
            index2 = Item.FlipX ? 0 : 2;
            index3 = Item.FlipX ? 1 : 3;

            u0 = Item.FlipY ? 2 : 0;
            u1 = Item.FlipY ? 3 : 1;
            u2 = Item.FlipY ? 0 : 2;
            u3 = Item.FlipY ? 1 : 3;

            uvs[ItemIndex + index0].x = 0.00f;
            uvs[ItemIndex + u0].y = 1.00f;

            uvs[ItemIndex + index1].x = 0.00f;
            uvs[ItemIndex + u1].y = 0.00f;

            uvs[ItemIndex + index2].x = 1.00f;
            uvs[ItemIndex + u2].y = 0.00f;

            uvs[ItemIndex + index3].x = 1.00f;
            uvs[ItemIndex + u3].y = 1.00f;
        }
        else
        {//Just use a single sprite
            index0 = Item.FlipX ? 2 : 0;
            index1 = Item.FlipX ? 3 : 1;
            index2 = Item.FlipX ? 0 : 2;
            index3 = Item.FlipX ? 1 : 3;

            u0 = Item.FlipY ? 2 : 0;
            u1 = Item.FlipY ? 3 : 1;
            u2 = Item.FlipY ? 0 : 2;
            u3 = Item.FlipY ? 1 : 3;

            // Selects one cell of a sprite sheet. With a width percentage of 0.25 and an X index
            // of 2, U runs from 0.5 to 0.75; the Y index counts cells upward from V zero in the
            // same way.
            float WidthPercentage = Item.Indexer.Draw_WidthPercentage;
            float HeightPercentage = Item.Indexer.Draw_HeightPercentage;
            float PercentageForFullXSprite = Item.Indexer.Draw_IndexX * WidthPercentage;
            float PercentageForFullYSprite = Item.Indexer.Draw_IndexY * HeightPercentage;

            float PercentageFullXSprite = PercentageForFullXSprite + WidthPercentage;
            float PercentageFullYSprite = PercentageForFullYSprite + HeightPercentage;

            uvs[ItemIndex + index0].x = PercentageForFullXSprite;
            uvs[ItemIndex + u0].y = PercentageFullYSprite;

            uvs[ItemIndex + index1].x = PercentageForFullXSprite;
            uvs[ItemIndex + u1].y = PercentageForFullYSprite;

            uvs[ItemIndex + index2].x = PercentageFullXSprite;
            uvs[ItemIndex + u2].y = PercentageForFullYSprite;

            uvs[ItemIndex + index3].x = PercentageFullXSprite;
            uvs[ItemIndex + u3].y = PercentageFullYSprite;
        }
    }
    /// <summary>
    /// Produces UVs beyond the 0 to 1 range, so the texture repeats across a quad sized by the
    /// item's draw size rather than by the sprite size.
    /// </summary>
    public void SetUVsMeshExtended(SpriteSeriesItem Item, int ItemIndex, float Width, float Height)
    {
        //Set values relating to the draw sizes
        float XScale = 1.0f;
        float YScale = 1.0f;

        // Sets the repeat count per tiled axis. TileType.X with a draw width of 256 and a sprite
        // width of 64 gives XScale 4; an axis that is not tiled keeps 1.
        switch(Item.TileType)
        {
            case TileType.XY:
                if (Item.DrawWidth != Width)
                    XScale = Item.DrawWidth / (float)Width;
                if (Item.DrawHeight != Height)
                    YScale = Item.DrawHeight / (float)Height;
                break;
            case TileType.X:
                if (Item.DrawWidth != Width)
                    XScale = Item.DrawWidth / (float)Width;
                break;
            case TileType.Y:
                if (Item.DrawHeight != Height)
                    YScale = Item.DrawHeight / (float)Height;
                break;
        }

        //Allow for basic wrapping
        while (Item.UVX > Width)
            Item.UVX -= Width;
        while (Item.UVY > Height)
            Item.UVY -= Height;

        //Set values relating to the arbitrary sizes
        float XIntersectPercent = 0;
        float YIntersectPercent = 0;

        //Determine the percentages
        if (Item.UVX != 0)
        {
            if (Item.UVX == Width)
                XIntersectPercent = 1;
            else
                XIntersectPercent = (Width - Item.UVX) / (float)Width;
        }
        if (Item.UVY != 0)
        {
            if (Item.UVY == Height)
                YIntersectPercent = 1;
            else
                YIntersectPercent = (Item.UVY) / (float)Height;
        }

        // The offset is added to the repeat span. With XScale 4 and an X offset of 0.75, the U
        // range below runs from 0.75 to 4.75, a shifted window four repeats wide.
        XScale += XIntersectPercent;
        YScale += YIntersectPercent;

        //Tiled images update UVs
        int index0 = Item.FlipX ? 2 : 0;
        int index1 = Item.FlipX ? 3 : 1;
        int index2 = Item.FlipX ? 0 : 2;
        int index3 = Item.FlipX ? 1 : 3;

        int u0 = Item.FlipY ? 2 : 0;
        int u1 = Item.FlipY ? 3 : 1;
        int u2 = Item.FlipY ? 0 : 2;
        int u3 = Item.FlipY ? 1 : 3;

        if (Item.Indexer == null)
        {
            uvs[ItemIndex + index0].x = XIntersectPercent;
            uvs[ItemIndex + u0].y = YScale;

            uvs[ItemIndex + index1].x = XIntersectPercent;
            uvs[ItemIndex + u1].y = YIntersectPercent;

            uvs[ItemIndex + index2].x = XScale;
            uvs[ItemIndex + u2].y = YIntersectPercent;

            uvs[ItemIndex + index3].x = XScale;
            uvs[ItemIndex + u3].y = YScale;
        }
        else
        {
            // Inside a sheet cell the start stays at the cell origin and only the span grows. A
            // width percentage of 0.25, an X index of 1 and an XScale of 2 give U from 0.25 to
            // 0.75, so here the offset enters only through the enlarged scale.
            float WidthPercentage = Item.Indexer.Draw_WidthPercentage;
            float HeightPercentage = Item.Indexer.Draw_HeightPercentage;
            float PercentageForFullXSprite = Item.Indexer.Draw_IndexX * WidthPercentage;
            float PercentageForFullYSprite = Item.Indexer.Draw_IndexY * HeightPercentage;

            float PercentageFullXSprite = PercentageForFullXSprite + (WidthPercentage * XScale);
            float PercentageFullYSprite = PercentageForFullYSprite + (HeightPercentage * YScale);

            uvs[ItemIndex + index0].x = PercentageForFullXSprite;
            uvs[ItemIndex + u0].y = PercentageFullYSprite;

            uvs[ItemIndex + index1].x = PercentageForFullXSprite;
            uvs[ItemIndex + u1].y = PercentageForFullYSprite;

            uvs[ItemIndex + index2].x = PercentageFullXSprite;
            uvs[ItemIndex + u2].y = PercentageForFullYSprite;

            uvs[ItemIndex + index3].x = PercentageFullXSprite;
            uvs[ItemIndex + u3].y = PercentageFullYSprite;
        }
    }
    /// <summary>
    /// Uses the same corner layout as CalcSizePosMeshNoneOrBasic, but sizes the quad by the item's
    /// draw width and height, so a tiled quad covers the full draw area.
    /// </summary>
    public void CalcSizePosMeshExtended(SpriteSeriesItem Item, int ItemIndex, Matrix4x4 Matrix)
    {
        //Add the actual size and position
        float Width = Item.DrawWidth;
        float Height = Item.DrawHeight;

        Vector3 v0 = vertices[ItemIndex + 0];
        Vector3 v1 = vertices[ItemIndex + 1];
        Vector3 v2 = vertices[ItemIndex + 2];
        Vector3 v3 = vertices[ItemIndex + 3];

        v0.x = 0;
        v0.y = Height;
        v0.z = 0;

        v1.x = 0;
        v1.y = 0;
        v1.z = 0;

        v2.x = Width;
        v2.y = 0;
        v2.z = 0;

        v3.x = Width;
        v3.y = Height;
        v3.z = 0;

        v0 = Matrix.MultiplyPoint3x4(v0);
        v1 = Matrix.MultiplyPoint3x4(v1);
        v2 = Matrix.MultiplyPoint3x4(v2);
        v3 = Matrix.MultiplyPoint3x4(v3);

        vertices[ItemIndex + 0] = v0;
        vertices[ItemIndex + 1] = v1;
        vertices[ItemIndex + 2] = v2;
        vertices[ItemIndex + 3] = v3;
    }
}
