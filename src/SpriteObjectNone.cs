/*
 * Keeps a plain quad mesh that shows the whole texture unflipped, with no atlas cell, skew or
 * tiling. InitMeshNone sets the UVs and must run before SetColor and CalcSizeMeshNone, which write
 * into MeshNone.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpriteObjectNone
{
    public static List<SpriteObjectNone> AllSpriteObjects = new System.Collections.Generic.List<SpriteObjectNone>();

    public Mesh MeshNone = null;

    protected Vector3[] vertices = new Vector3[4];
    protected Vector2[] uvs = new Vector2[4];

	protected Color[] colors = new Color[4];

    protected int[] faces = new int[6];
    private Color lastColor = Color.black;

    public SpriteObjectNone()
    {
        // Two triangles, 0-3-1 and 3-2-1, cover corners 0 top-left, 1 bottom-left, 2 bottom-right
        // and 3 top-right, as placed by CalcSizeMeshNone.
        faces[0] = 0;
        faces[1] = 3;
        faces[2] = 1;
        faces[3] = 3;
        faces[4] = 2;
        faces[5] = 1;
    }

    public void InitMeshNone()
    {
        if (MeshNone != null) return;

        MeshNone = new Mesh();
        MeshNone.Clear();
        MeshNone.vertices = vertices;
        MeshNone.uv = uvs;
        MeshNone.triangles = faces;
        SetUVsMeshNone();
        MeshNone.Optimize();
        MeshNone.MarkDynamic();//////mark the mesh as being potentially at least semi-regularly updated
    }

    public void SetUVsMeshNone()
    {
        int vZero = 0;
        int vOne = 1;
        int vTwo = 2;
        int vThree = 3;
        int uvZero = 0;
        int uvOne = 1;
        int uvTwo = 2;
        int uvThree = 3;

        //no indexer, all flips false
        uvs[vZero].x = 0.000f;
        uvs[uvZero].y = 1.000f;
        uvs[vOne].x = 0.000f;
        uvs[uvOne].y = 0.000f;
        uvs[vTwo].x = 1.000f;
        uvs[uvTwo].y = 0.000f;
        uvs[vThree].x = 1.000f;
        uvs[uvThree].y = 1.000f;

        MeshNone.uv = uvs;
    }

    public void SetColor(Color Diffuse)
    {
        // There is no separate flag, so a first call with black matches the starting lastColor and
        // returns without setting mesh colors.
        if (Diffuse == lastColor) return;
        lastColor = Diffuse;
        for (int i = 0; i < colors.Length; i++) colors[i] = Diffuse;
        MeshNone.colors = colors;
    }

    public void CalcSizeMeshNone(float Width, float Height)
    {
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
        //set the vertices to match the desired draw size
        MeshNone.vertices = vertices;
        // Bounds are recalculated so culling uses the new size.
        MeshNone.RecalculateBounds();
    }

    #region AutoDestroyUnityObjects
    public void DestroyInternals()
    {
        // Releases the Unity mesh, which garbage collection does not free on its own.
        if (MeshNone != null)
            UnityEngine.Object.Destroy(MeshNone);
    }
    #endregion AutoDestroyUnityObjects
}
