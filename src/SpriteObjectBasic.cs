/*
 * Keeps a four-vertex quad mesh for drawing one sprite, which can show one cell of an image atlas,
 * be flipped on either axis, or have skewed corners. InitMeshBasic must run first, because
 * SetUVsMeshBasic, SetColor and CalcSizeMeshBasic all write into MeshBasic. Each of them fills a
 * reused array and reassigns it to the mesh. DestroyInternals frees the Unity mesh.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpriteObjectBasic
{
    public static List<SpriteObjectBasic> AllSpriteObjects = new System.Collections.Generic.List<SpriteObjectBasic>();

    public Mesh MeshBasic = null;
    public bool BasicFlipX = false;
    public bool BasicFlipY = false;
    public GameImageIndexer BasicIndexer = null;
    public IZenmevelSkews BasicSkews = null;

    protected Vector3[] vertices = new Vector3[4];
    protected Vector2[] uvs = new Vector2[4];

    protected Color[] colors = new Color[4];

    /// <summary>
    /// Two triangles, 0-3-1 and 3-2-1, cover the quad whose corners CalcSizeMeshBasic places as 0
    /// top-left, 1 bottom-left, 2 bottom-right and 3 top-right.
    /// </summary>
    protected int[] faces = new int[6];
    private Color lastColor = Color.black;
    /// <summary>
    /// colorSet lets the first SetColor take effect even when its color equals the starting black
    /// in lastColor.
    /// </summary>
    private bool colorSet = false;

    public SpriteObjectBasic()
    {
        faces[0] = 0;
        faces[1] = 3;
        faces[2] = 1;
        faces[3] = 3;
        faces[4] = 2;
        faces[5] = 1;
    }

    public void InitMeshBasic()
    {
        if (MeshBasic != null) return;

        MeshBasic = new Mesh();
        MeshBasic.Clear();
        MeshBasic.vertices = vertices;
        MeshBasic.uv = uvs;
        MeshBasic.triangles = faces;
        // Called only after MeshBasic exists, because it ends by assigning the mesh's uv array.
        SetUVsMeshBasic();
        MeshBasic.Optimize();
        MeshBasic.MarkDynamic();//////mark the mesh as being potentially at least semi-regularly updated
    }

    public void SetUVsMeshBasic()
    {
        int vZero;
        int vOne;
        int vTwo;
        int vThree;
        int uvZero;
        int uvOne;
        int uvTwo;
        int uvThree;
        if (BasicIndexer == null)
        {
            // With BasicFlipX, corners 2 and 3 take u 0 and corners 0 and 1 take u 1, mirroring
            // the image horizontally; BasicFlipY likewise gives the top corners v 0 and the bottom
            // corners v 1.
            vZero = BasicFlipX ? 2 : 0;
            vOne = BasicFlipX ? 3 : 1;
            vTwo = BasicFlipX ? 0 : 2;
            vThree = BasicFlipX ? 1 : 3;
            uvZero = BasicFlipY ? 2 : 0;
            uvOne = BasicFlipY ? 3 : 1;
            uvTwo = BasicFlipY ? 0 : 2;
            uvThree = BasicFlipY ? 1 : 3;

            uvs[vZero].x = 0.000f;
            uvs[uvZero].y = 1.000f;
            uvs[vOne].x = 0.000f;
            uvs[uvOne].y = 0.000f;
            uvs[vTwo].x = 1.000f;
            uvs[uvTwo].y = 0.000f;
            uvs[vThree].x = 1.000f;
            uvs[uvThree].y = 1.000f;
        }
        else
        {
            vZero = BasicFlipX ? 2 : 0;
            vOne = BasicFlipX ? 3 : 1;
            vTwo = BasicFlipX ? 0 : 2;
            vThree = BasicFlipX ? 1 : 3;
            uvZero = BasicFlipY ? 2 : 0;
            uvOne = BasicFlipY ? 3 : 1;
            uvTwo = BasicFlipY ? 0 : 2;
            uvThree = BasicFlipY ? 1 : 3;

            float w = BasicIndexer.Draw_WidthPercentage;
            float h = BasicIndexer.Draw_HeightPercentage;
            // The indices pick an atlas cell, and the percentages scale it into UV space; with a
            // width of 0.25 and Draw_IndexX 2, u runs from 0.5 to 0.75.
            float left = (BasicIndexer.Draw_IndexX) * w;
            float Bottom = (BasicIndexer.Draw_IndexY) * h;
            float right = left + w;
            float Top = Bottom + h;

            //Go Go Gadget favorite corner of the image!
            uvs[vZero].x = left;
            uvs[uvZero].y = Top;
            uvs[vOne].x = left;
            uvs[uvOne].y = Bottom;
            uvs[vTwo].x = right;
            uvs[uvTwo].y = Bottom;
            uvs[vThree].x = right;
            uvs[uvThree].y = Top;
        }
        MeshBasic.uv = uvs;
    }

    public void SetColor(Color Diffuse)
    {
        // Skips the mesh update when the color is unchanged since the last call.
        if (colorSet && Diffuse == lastColor) return;
        colorSet = true;
        lastColor = Diffuse;
        for (int i = 0; i < colors.Length; i++) colors[i] = Diffuse;
        MeshBasic.colors = colors;
    }

    public void CalcSizeMeshBasic(float Width, float Height)
    {
        // A skew object writes the vertices itself instead of the plain rectangle below.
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
        MeshBasic.vertices = vertices;
        // Bounds are recalculated so culling uses the new size.
        MeshBasic.RecalculateBounds();
    }

    #region AutoDestroyUnityObjects
    public void DestroyInternals()
    {
        // Releases the Unity mesh object, which garbage collection does not free on its own.
        if (MeshBasic != null)
            UnityEngine.Object.Destroy(MeshBasic);
    }
    #endregion AutoDestroyUnityObjects
}
