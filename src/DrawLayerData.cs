using UnityEngine;
using System.Collections.Generic;
using System;
using Zenmevel.Universal;

/// <summary>
/// This class holds the data for each layer, as well as some methods for accessing that data.
/// </summary>
public class DrawLayerData : ISpriteDrawer
{
	#region Per-Instance Persistent State
	/// <summary>
	/// This is the layer that this data holder is storing stuff for.
	/// </summary>
	public DrawLayer Layer; //persistent

	public List<DelayedRenderer> BaseRenderers = new List<DelayedRenderer>(); //persistent
	public List<SpriteSeries> BaseSeries = new List<SpriteSeries>(); //persistent
	public List<DelayedSpriteText> BaseTexts = new List<DelayedSpriteText>(); //persistent
	public List<Delayed9PartSprite> Sprite9Parts = new List<Delayed9PartSprite>(); //persistent
	public List<ZenmevelVectorLineBatch> LineBatches = new List<ZenmevelVectorLineBatch>(); //persistent

	public List<AbstractZenmevelControl> ControlsForInput = new List<AbstractZenmevelControl>(); //persistent
	public List<AbstractZenmevelWindow> WindowsForInput = new List<AbstractZenmevelWindow>();	 //persistent

	public SpriteSeriesList SeriesList = new SpriteSeriesList(); //persistent
	#endregion
	#region Ephemeral State
	public int MinZIndexInLayer = 0; //ephemeral
	public int lastUsedTextIndex = -1; //ephemeral
	/// <summary>
	/// This index is static and shared across all layers, while BaseRenderers is per layer.
	/// </summary>
	private static int lastUsedRendererIndex = -1; //ephemeral
	public bool SkipSorting = false; //ephemeral
	public bool BySeries = false; //ephemeral
	public bool UseDrawMeshNow = false; //ephemeral
	private static List<DelayedRenderer> BaseGlobalRenderers = new List<DelayedRenderer>(); //ephemeral
	#endregion
	#region Helper Methods
	public DrawLayerData( DrawLayer Layer )
	{
		this.Layer = Layer;
		// Layers before Layer_1000_FG_Cluster, and layers named "Unsorted" or "BySeries", are
		// drawn in the order they were queued.
		if ( ( int )this.Layer < (int)DrawLayer.PreGUI_Popups )
			SkipSorting = true; //we don't want to sort the stuff done with the original method. Actually, should we? Could really help a lot on FPS.
		else if ( this.Layer.ToString().EndsWith( "Unsorted" ) )
			SkipSorting = true; //we'll just give up on the z-index and draw it in the order it was created
		if ( this.Layer.ToString().EndsWith( "BySeries" ) )
		{
			BySeries = true;
			SkipSorting = true;
		}

		// Layers from Layer_1000_FG_Cluster onward draw immediately with DrawMeshNow instead of
		// queued DrawMesh calls.
		UseDrawMeshNow = ( int )this.Layer >= ( int )DrawLayer.PreGUI_Popups;
	}

	/// <summary>
	/// Reuses a pooled renderer, growing the pool by one when it runs out; every object handed out
	/// must be reset before use.
	/// </summary>
	public DelayedRenderer GetNextFreeDelayedRenderer()
	{
		lastUsedRendererIndex++;
		if ( lastUsedRendererIndex >= BaseGlobalRenderers.Count )
		{ //it was too big; make a new one!
			DelayedRenderer newDR = new DelayedRenderer();
			BaseGlobalRenderers.Add( newDR );
		}
		DelayedRenderer toReturn = BaseGlobalRenderers[lastUsedRendererIndex];
		toReturn.Reset();
		toReturn.DrawIndex = lastUsedRendererIndex;
		toReturn.ZIndexInLayer = MinZIndexInLayer;
		MinZIndexInLayer--; //drop Z index one step per object in this kind of layer, to ensure that we're drawing the BG stuff first
		BaseRenderers.Add( toReturn );
		return toReturn;
	}

	#region Set_UVUseType
	public void SetUVUseTypeNone( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,
		Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor,
		float HueShift )
	{
		SpriteSeries series;
		SpriteSeriesItem item = GetBaseSpriteSeries( Image, FinalShaderType, HueShift, out series );
		item.SetUVUseTypeNone( Image, Position, Quaternion, Scale, DiffuseColor );
		// The series is added to BaseSeries only when it receives its first item in this frame, so
		// no series is listed twice.
		if ( series.Items.Count == 1 ) //if it's a new one, add the series in too. This will only run once for each series.
			BaseSeries.Add( series );
	}
	public void SetUVUseTypeBasic( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,
		Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor,
		bool FlipX, bool FlipY, IZenmevelSkews BasicSkews,
		float HueShift )
	{
		SpriteSeries series;
		SpriteSeriesItem item = GetBaseSpriteSeries( Image, FinalShaderType, HueShift, out series );
		item.SetUVUseTypeBasic( Image, Position, Quaternion, Scale, DiffuseColor,
				FlipX, FlipY );
		if ( series.Items.Count == 1 ) //if it's a new one, add the series in too. This will only run once for each series.
			BaseSeries.Add( series );
	}
	public void SetUVUseTypeExtended( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,
		Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor,
		bool FlipX, bool FlipY, IZenmevelSkews BasicSkews,
		float DrawWidth, float DrawHeight, float UVX, float UVY,
		float HueShift, TileType TileType )
	{
		SpriteSeries series;
		SpriteSeriesItem item = GetBaseSpriteSeries( Image, FinalShaderType, HueShift, out series );
		item.SetUVUseTypeExtended( Image, Position, Quaternion, Scale, DiffuseColor,
				FlipX, FlipY, DrawWidth, DrawHeight, UVX, UVY, TileType );
		if ( series.Items.Count == 1 ) //if it's a new one, add the series in too. This will only run once for each series.
			BaseSeries.Add( series );
	}

	/// <summary>
	/// Accepts either an image indexer or a plain GameImage; any other IGameImage type throws on
	/// the cast.
	/// </summary>
	private SpriteSeriesItem GetBaseSpriteSeries( IGameImage Img, FinalShaderType Shader, float HueShift, out SpriteSeries Series )
	{
		GameImage img = null;
		if ( Img is GameImageIndexer )
			img = ( ( GameImageIndexer )Img ).Image;
		else
			img = ( GameImage )Img;

		Series = this.SeriesList.GetSpriteSeriesForImage( img, Shader, HueShift );
		SpriteSeriesItem item =	SpriteSeriesList.GetNextFreeSpriteSeriesItem();
		item.ZIndexInLayer = MinZIndexInLayer;
		Series.Items.Add( item );
		MinZIndexInLayer--; //drop Z index one step per object in this kind of layer, to ensure that we're drawing the BG stuff first
		return item;
	}
	#endregion

	/// <summary>
	/// Texts are pooled per layer; the text is blanked so a reused entry draws nothing until it is
	/// set.
	/// </summary>
	public DelayedSpriteText GetNextFreeDelayedSpriteText()
	{
		lastUsedTextIndex++;
		if ( lastUsedTextIndex >= BaseTexts.Count )
		{ //it was too big; make a new one!
			// This passes the shared renderer index, not the text index.
			DelayedSpriteText newDST = new DelayedSpriteText( lastUsedRendererIndex );
			BaseTexts.Add( newDST );
		}
		DelayedSpriteText toReturn = BaseTexts[lastUsedTextIndex];
		toReturn.Text = "";
		toReturn.ZIndexInLayer = MinZIndexInLayer;
		MinZIndexInLayer--; //drop Z index one step per object in this kind of layer, to ensure that we're drawing the BG stuff first
		return toReturn;
	}

	private static int lastUsed9PartSpriteIndex = -1; //ephemeral
	private static List<Delayed9PartSprite> Base9PartSprites = new List<Delayed9PartSprite>(); //ephemeral
	public Delayed9PartSprite GetNextFreeDelayed9PartSprite()
	{
		lastUsed9PartSpriteIndex++;
		if ( lastUsed9PartSpriteIndex >= Base9PartSprites.Count )
		{ //it was too big; make a new one!
			Delayed9PartSprite new9P = new Delayed9PartSprite( lastUsed9PartSpriteIndex );
			Base9PartSprites.Add( new9P );
		}
		Delayed9PartSprite toReturn = Base9PartSprites[lastUsed9PartSpriteIndex];
		// Clearing Def makes a reused entry skip drawing until Set9PartMeshToDisplay is called.
		toReturn.Def = null;
		toReturn.ZIndexInLayer = MinZIndexInLayer;
		MinZIndexInLayer--; //drop Z index one step per object in this kind of layer, to ensure that we're drawing the BG stuff first
		Sprite9Parts.Add( toReturn );
		return toReturn;
	}


	public void RegisterLineBatchForDrawing( ZenmevelVectorLineBatch lb )
	{
		LineBatches.Add( lb );
		lb.ZIndexInLayer = MinZIndexInLayer;
		MinZIndexInLayer--; //drop Z index one step per object in this kind of layer, to ensure that we're drawing the BG stuff first
	}

	#endregion
	#region Sorting Stuff
	public void SortToOptimize()
	{
		if ( SkipSorting )
			return; //at least none of the stuff being drawn by the actual mesh class, since the draw layer priorities handle it

		if ( this.BaseRenderers.Count > 0 )
			this.BaseRenderers.Sort( DelayedRenderer.DelayedRendererSorterNormal );
	}
	#endregion
	#region Reset
	/// <summary>
	/// Must run each frame before any objects are requested; the pooled objects stay allocated and
	/// only the indices and lists are reset.
	/// </summary>
	public void Reset()
	{
		// Resetting the static indices from any layer rewinds the shared pools for all layers.
		lastUsedRendererIndex = -1;
		lastUsedTextIndex = -1;
		lastUsed9PartSpriteIndex = -1;
		MinZIndexInLayer = 0;

		this.BaseSeries.Clear();
		this.BaseRenderers.Clear();
		this.Sprite9Parts.Clear();
		this.LineBatches.Clear();
		this.ControlsForInput.Clear();
		this.WindowsForInput.Clear();
		
		this.SeriesList.Reset();
	}
	#endregion
}
