/*
 * Keeps a quad mesh for a sprite whose texture can tile across a draw size larger or smaller than
 * the source image. The texture can also start at a UV offset, flip on either axis, and be limited
 * to one atlas cell. InitMeshExtended creates the mesh but leaves the UVs to SetUVsMeshExtended,
 * which needs the source image size. CalcSizeMeshExtended sizes the quad from ExtendedDrawWidth
 * and ExtendedDrawHeight. The setters all write into MeshExtended, so InitMeshExtended must run
 * first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpriteObjectExtended
{
    public static List<SpriteObjectExtended> AllSpriteObjects = new System.Collections.Generic.List<SpriteObjectExtended>();

    public Mesh MeshExtended = null;

    public float ExtendedDrawWidth = 0f;
    public float ExtendedDrawHeight = 0f;
    public bool ExtendedFlipX = false;
    public bool ExtendedFlipY = false;
    /// <summary>
    /// Chooses which axes repeat the texture in SetUVsMeshExtended; any axis not chosen stays at
    /// one copy.
    /// </summary>
    public TileType ExtendedTileType = TileType.XY;
    /// <summary>
    /// The uv coordinates, starting from the top left.
    /// U is for the horizontal axis, V is for the vertical axis
    /// </summary>
    public float ExtendedUVX = 0f;
    /// <summary>
    /// The uv coordinates, starting from the top left.
    /// U is for the horizontal axis, V is for the vertical axis
    /// </summary>
    public float ExtendedUVY = 0f;

    public GameImageIndexer BasicIndexer = null;
    public IZenmevelSkews BasicSkews = null;

    protected Vector3[] vertices = new Vector3[4];
    protected Vector2[] uvs = new Vector2[4];

    protected Color[] colors = new Color[4];

    /// <summary>
    /// Uses the same two-triangle layout over corners 0 top-left, 1 bottom-left, 2 bottom-right and
    /// 3 top-right, as placed by CalcSizeMeshExtended.
    /// </summary>
    protected int[] faces = new int[6];
    private Color lastColor = Color.black;
    /// <summary>
    /// Lets the first SetColor take effect even when it is black, the starting lastColor.
    /// </summary>
    private bool colorSet = false;

    public SpriteObjectExtended()
    {
        faces[0] = 0;
        faces[1] = 3;
        faces[2] = 1;
        faces[3] = 3;
        faces[4] = 2;
        faces[5] = 1;
    }

    public void InitMeshExtended()
    {
        if (MeshExtended != null) return;

        MeshExtended = new Mesh();
        MeshExtended.Clear();
        MeshExtended.vertices = vertices;
        MeshExtended.uv = uvs;
        MeshExtended.triangles = faces;
        MeshExtended.Optimize();
        MeshExtended.MarkDynamic();//////mark the mesh as being potentially at least semi-regularly updated
    }

    public void SetColor(Color Diffuse)
    {
        if (colorSet && Diffuse == lastColor) return;
        colorSet = true;
        lastColor = Diffuse;
        for (int i = 0; i < colors.Length; i++) colors[i] = Diffuse;
        MeshExtended.colors = colors;
    }

    public void SetUVsMeshExtended(float Width, float Height)
    {
        // pw and ph become how many copies of the source image span the draw size; a draw width of
        // 300 over a source width of 100 gives pw 3, and equal sizes leave 1.
        float pw = 1;
        float ph = 1;
        switch (ExtendedTileType)
        {
            case TileType.XY:
                if (!ExtendedDrawWidth.Equals(Width))
                    pw = ExtendedDrawWidth / (float)Width;
                if (!ExtendedDrawHeight.Equals(Height))
                    ph = ExtendedDrawHeight / (float)Height;
                break;
            case TileType.X:
                if (!ExtendedDrawWidth.Equals(Width))
                    pw = ExtendedDrawWidth / (float)Width;
                break;
            case TileType.Y:
                if (!ExtendedDrawHeight.Equals(Height))
                    ph = ExtendedDrawHeight / (float)Height;
                break;
        }
        //loop back to within bounds of the image itself
        while (ExtendedUVX > Width)
            ExtendedUVX -= Width;
        while (ExtendedUVY > Height)
            ExtendedUVY -= Height;

        // The loops above change the stored ExtendedUVX and ExtendedUVY fields. The offset then
        // becomes a fraction of the image: with Width 100 and ExtendedUVX 250, the loop leaves 50
        // and uvXstart is (100 - 50) / 100 = 0.5. uvYstart is simply ExtendedUVY / Height, and an
        // offset equal to the size gives 1.
        float uvXstart = 0;
        float uvYstart = 0;
        if (!ExtendedUVX.Equals(0f))
            if (ExtendedUVX.Equals(Width))
                uvXstart = 1f;
            else
                uvXstart = ((float)Width - ExtendedUVX) / (float)Width;
        if (!ExtendedUVY.Equals(0f))
            if (ExtendedUVY.Equals(Height))
                uvYstart = 1f;
            else
                uvYstart = ExtendedUVY / (float)Height;

        // The far edge shifts by the same offset so the span keeps its length; continuing the
        // example, u runs from 0.5 to 3.5.
        pw += uvXstart;
        ph += uvYstart;

        int vZero = ExtendedFlipX ? 2 : 0;
        int vOne = ExtendedFlipX ? 3 : 1;
        int vTwo = ExtendedFlipX ? 0 : 2;
        int vThree = ExtendedFlipX ? 1 : 3;
        int uvZero = ExtendedFlipY ? 2 : 0;
        int uvOne = ExtendedFlipY ? 3 : 1;
        int uvTwo = ExtendedFlipY ? 0 : 2;
        int uvThree = ExtendedFlipY ? 1 : 3;

        if (BasicIndexer == null)
        {
            //no indexer
            uvs[vZero].x = uvXstart;
            uvs[uvZero].y = ph;
            uvs[vOne].x = uvXstart;
            uvs[uvOne].y = uvYstart;
            uvs[vTwo].x = pw;
            uvs[uvTwo].y = uvYstart;
            uvs[vThree].x = pw;
            uvs[uvThree].y = ph;
        }
        else
        {
            //we have an indexer to work with!
            float w = BasicIndexer.Draw_WidthPercentage;
            float h = BasicIndexer.Draw_HeightPercentage;
            // Offsets and spans are counted in cells: with a cell width of 0.25, index 1, start 0
            // and pw 2, u runs from 0.25 to 0.75.
            float left = (BasicIndexer.Draw_IndexX + uvXstart) * w;
            float Bottom = (BasicIndexer.Draw_IndexY + uvYstart) * h;
            float right = (BasicIndexer.Draw_IndexX + pw) * w;
            float Top = (BasicIndexer.Draw_IndexY + ph) * h;

            uvs[vZero].x = left;
            uvs[uvZero].y = Top;
            uvs[vOne].x = left;
            uvs[uvOne].y = Bottom;
            uvs[vTwo].x = right;
            uvs[uvTwo].y = Bottom;
            uvs[vThree].x = right;
            uvs[uvThree].y = Top;
        }
        MeshExtended.uv = uvs;
    }

    public void CalcSizeMeshExtended()
    {
        // Sized from the stored draw size, not from the source size passed to SetUVsMeshExtended.
        float Width = ExtendedDrawWidth;
        float Height = ExtendedDrawHeight;
        if (BasicSkews != null) BasicSkews.SkewVertices(ref vertices, Width, Height);
        else
        {//no skew
            vertices[0].x = 0f;
            vertices[0].y = Height;
            vertices[0].z = 0f;

            vertices[1].x = 0f;
            vertices[1].y = 0.000f;
            vertices[1].z = 0f;

            vertices[2].x = Width;
            vertices[2].y = 0.000f;
            vertices[2].z = 0f;

            vertices[3].x = Width;
            vertices[3].y = Height;
            vertices[3].z = 0f;
        }
        //set the vertices to match the desired draw size
        MeshExtended.vertices = vertices;
        MeshExtended.RecalculateBounds();
    }

    #region AutoDestroyUnityObjects
    public void DestroyInternals()
    {
        // Releases the Unity mesh object, which garbage collection does not free on its own.
        if (MeshExtended != null)
            UnityEngine.Object.Destroy(MeshExtended);
    }
    #endregion AutoDestroyUnityObjects
}
