/*
 * Groups sprite items that share an image, a shader and, for the HSV shaders only, a hue shift, so
 * they can be drawn from one combined mesh. GetIsMatch decides whether a new item can join an
 * existing series. Render gets a mesh sized to the item count, writes every item into it once and
 * caches the result, then draws it either immediately with the material's pass set or queued
 * through Graphics.DrawMesh. Reset empties the series so it can be reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;

/// <summary>
/// This class groups sprite series items that all use the same image/shader into a single draw call
/// </summary>
public class SpriteSeries
{
	/// <summary>
	/// A single block is shared by all series so that queued HSV draws can pass their hue without
	/// changing the shared material.
	/// </summary>
	public static MaterialPropertyBlock ReusablePropertyBlock = new MaterialPropertyBlock();
	public FinalShaderType Shader;
	public float HueShift;
	public GameImage Image = null;
	public bool UsesHSV = false;
	public List<SpriteSeriesItem> Items = new List<SpriteSeriesItem>();
	public SpriteSeriesMesh Mesh = null;
	bool hasRenderedYet = false;

	public SpriteSeries( GameImage Img, FinalShaderType Shad, float Hue )
	{
		Init( Img, Shad, Hue );
	}

	public void Init( GameImage Img, FinalShaderType Shad, float Hue )
	{
		this.Image = Img; this.Shader = Shad; this.HueShift = Hue;
		switch ( Shader )
		{
			case FinalShaderType.HSV:
			case FinalShaderType.HSVAdditive:
				this.UsesHSV = true; break;
		}
	}

	/// <summary>
	/// Hue shift counts only for HSV shaders. Two Normal series whose hue values differ still
	/// match; two HSV series with hues 0.2 and 0.3 do not.
	/// </summary>
	public bool GetIsMatch( IGameImage OtherImage, FinalShaderType OtherShader, float OtherHueShift )
	{
		if ( this.Image.ID != OtherImage.ID )
			return false;

		if ( this.Shader != OtherShader )
			return false;

		if ( UsesHSV )
		{
			if ( this.HueShift != OtherHueShift )
				return false;
		}

		return true;
	}


	public void Reset()
	{
		Items.Clear();
		Mesh = null;
		this.hasRenderedYet = false;
	}


	public void Render( bool UseDrawMeshNow )
	{
		// A new mesh is needed when none is held or when the item count changed. For example, if 5
		// items were written before and there are now 6, SpritesInMesh 5 differs from 6, so a
		// fresh mesh is taken and everything is rewritten.
		if ( Mesh == null || Mesh.SpritesInMesh != Items.Count )
		{ //why is it null? Something is borked! Or... just got ejected from the cache.
			Mesh = SpriteSeriesList.GetNextFreeSpriteSeriesMesh( Items.Count );
			hasRenderedYet = false;
		}

		// After one write and finalize, later calls reuse the cached mesh until Reset or a count
		// change clears hasRenderedYet.
		if ( !hasRenderedYet )
		{
			for ( int i = 0; i < Items.Count; i++ )
				Mesh.WriteSpriteSeriesItemIntoMesh( this, Items[i], i );
			Mesh.FinalizeMesh();
			hasRenderedYet = true;
		}

		Material m = this.Image.GetMaterial( this.Shader, UseDrawMeshNow );
		
		if ( UseDrawMeshNow )
		{
			// On the immediate path the hue is set on the material itself before SetPass, so the
			// pass uses this series' hue.
			if ( UsesHSV )
				m.SetFloat( "_HueShift", this.HueShift );

			m.SetPass( 0 );
			m.color = Color.white;
			Graphics.DrawMeshNow( Mesh.mesh, Matrix4x4.identity );
		}
		else
		{
			if ( UsesHSV )
			{
				ReusablePropertyBlock.Clear();
				ReusablePropertyBlock.AddFloat( "_HueShift", this.HueShift );
				Graphics.DrawMesh( Mesh.mesh, Matrix4x4.identity, m, 0, null, 0, ReusablePropertyBlock );
			}
			else //can use real meshes
				Graphics.DrawMesh( Mesh.mesh, Matrix4x4.identity, m, 0 );
		}
	}

}
