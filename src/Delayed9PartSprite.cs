/*
 * Holds one deferred nine-part sprite draw: the owner stores a definition, position, size and
 * colour with Set9PartMeshToDisplay, then calls RenderUseDrawMeshNow during layer rendering.
 * Rendering skips anything fully off screen, takes a mesh from a static pool that all instances
 * share, fills it from the definition and draws it immediately with Graphics.DrawMeshNow. The pool
 * index CurrentSprite9PartIndex only moves forward inside this class, so each call uses a fresh
 * pool slot until something outside resets the index.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;

public class Delayed9PartSprite
{
	/// <summary>
	/// A null Def makes RenderUseDrawMeshNow draw nothing.
	/// </summary>
	public Sprite9PartMeshDefinition Def;
	private float X;
	private float Y;
	private int Width;
	private int Height;
	private Color DiffuseColor;
	public int ZIndexInLayer;

	public Delayed9PartSprite( int DelayedIndex )
	{
		this.DelayedIndex = DelayedIndex;
	}

	public void Set9PartMeshToDisplay( Sprite9PartMeshDefinition Def,
		float X, float Y, int Width, int Height, Color DiffuseColor )
	{
		this.Def = Def;
		this.X = X;
		this.Y = Y;
		this.Width = Width;
		this.Height = Height;
		this.DiffuseColor = DiffuseColor;
	}

	/// <summary>
	/// Starts at -1 so the first GetNextSprite9PartMesh call moves to slot 0.
	/// </summary>
	public static int CurrentSprite9PartIndex = -1;
	/// <summary>
	/// Advances the shared index and reuses the mesh at that slot, or grows the pool by one. With
	/// index -1 and an empty pool, the index becomes 0, 0 is not below 0, so a new mesh is created,
	/// stored at slot 0 and returned.
	/// </summary>
	public static Sprite9PartMesh GetNextSprite9PartMesh()
	{
		CurrentSprite9PartIndex++;

		if ( CurrentSprite9PartIndex < sn9Parts.Count )
			return sn9Parts[CurrentSprite9PartIndex];

		//else, make a new one
		Sprite9PartMesh result = new Sprite9PartMesh();
		sn9Parts.Add( result );
		return result;
	}

	private static List<Sprite9PartMesh> sn9Parts = new List<Sprite9PartMesh>();

	public int DelayedIndex = 0;

	public void RenderUseDrawMeshNow( int OuterCurrentZIndex )
	{
		if ( Def == null )
			return;
		if ( X > Game.Instance.ActualWidth )
			return; //off right side of screen
		if ( Y > Game.Instance.ActualHeight )
			return; //off bottom of screen
		// The right and bottom edges are X + Width and Y + Height, so the sprite is culled only
		// when it lies entirely outside the screen.
		if ( X + Width < 0 )
			return; //off left side of screen
		if ( Y + Height < 0 )
			return; //off top of screen

		Sprite9PartMesh m = GetNextSprite9PartMesh();
		// The definition's X offset is added and its Y offset subtracted before the mesh is built.
		m.SetFromDefinition( this.Def, DiffuseColor,
			this.X + Def.OffsetX, this.Y - Def.OffsetY, this.Width, this.Height );
		if ( Def.Image != null &&
			Def.Image.Texture != null )
		{
			Material material = Def.Image.GetMaterial( FinalShaderType.Normal, true );
			// The pooled mesh has already been consumed at this point even though nothing gets
			// drawn.
			if ( material == null )
				return;

			// SetPass is skipped when the previous DrawMeshNow used the same image, because that
			// image's material pass is still active.
			if ( Def.Image.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow )
			{
				Def.Image.GetMaterial( FinalShaderType.Normal, true ).SetPass( 0 );
				DelayedRenderer.LastDirect_MaterialSetCount++;
			}

			Graphics.DrawMeshNow( m.mesh,
				new Vector3( 0, 0, OuterCurrentZIndex + this.ZIndexInLayer ),
				Quaternion.identity );
			// Records this image so the next immediate draw can skip its own SetPass.
			DelayedRenderer.LastGameImageIDForDrawMeshNow = this.Def.Image.ID;
		}
	}
}
