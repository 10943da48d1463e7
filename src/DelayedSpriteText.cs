/*
 * Holds one deferred text draw for a draw layer: the caller takes an instance from the layer's
 * pool with GetNextFree, fills it with SetTextToDisplay, and the renderer later calls Render. Each
 * instance owns a SpriteText that persists between frames, so Render changes font, size, colour,
 * alignment and text only where they differ and re-lays out the glyphs only when a setting changed
 * while the text stayed the same. Drawing is either immediate with Graphics.DrawMeshNow, sharing
 * the last-image tracking in DelayedRenderer, or queued with Graphics.DrawMesh using a shared
 * property block.
 */
using Zenmevel.Universal;
using UnityEngine;

public class DelayedSpriteText
{
	public string Text;
	private float X;
	private float Y;
	private int Width;
	private int Height;
	private float CharacterSize;
	private Color TextColor;
	private SpriteText.Alignment_Type Alignment;
	public int ZIndexInLayer;

	/// <summary>
	/// The layer enum's integer value is used as the index into DelayedRenderer.listsByDrawLayer.
	/// </summary>
	public static DelayedSpriteText GetNextFree( DrawLayer Layer )
	{
		return DelayedRenderer.listsByDrawLayer[( int )Layer].GetNextFreeDelayedSpriteText();
	}


	public int DelayedIndex = 0;
	private SpriteText sprite = null;
	private BitmapFontType FontType = BitmapFontType.None;

	public DelayedSpriteText( int DelayedIndex )
	{
		this.DelayedIndex = DelayedIndex;
		// The SpriteText is created once per pooled instance and reused on every later render.
		this.sprite = new SpriteText();
	}

	public void SetTextToDisplay( string Text,
			float X, float Y,
			int Width, int Height,
			float CharacterSize,
			Color TextColor, BitmapFontType FontType, SpriteText.Alignment_Type Alignment )
	{
		this.Text = Text;
		this.X = X;
		this.Y = Y;
		this.Width = Width;
		this.Height = Height;
		this.CharacterSize = CharacterSize;
		this.TextColor = TextColor;
		this.FontType = FontType;
		this.Alignment = Alignment;
	}

	public void Render( int OuterCurrentZIndex, bool UseDrawMeshNow )
	{
		// A null or empty string, or a font type of None, ends rendering before any SpriteText
		// work is done.
		if ( Text == null || Text.Length <= 0 || this.FontType == BitmapFontType.None )
			return; //no need to finalize the text for this, if it's empty
		if ( X > Game.Instance.ActualWidth )
			return; //off right side of screen
		if ( Y > Game.Instance.ActualHeight )
			return; //off bottom of screen
		if ( X + Width < 0 )
			return; //off left side of screen
		if ( Y + Height < 0 )
			return; //off top of screen

		bool needToLayout = false;
		// Each setter is passed false and returns true when its value changed; those results are
		// combined into needToLayout.
		if ( this.sprite.SetFont( this.FontType, false ) )
			needToLayout = true;

		this.sprite.EnsureHasBeenStarted();

		if ( this.sprite.fontImage == null )
			 return;
		// If the font texture is not loaded yet, loading is requested and this frame draws
		// nothing; a later Render retries.
		if ( this.sprite.fontImage.Texture == null )
		{
			sprite.fontImage.QueueForLoading();
			return;
		}

		if ( this.sprite.SetCharacterSize( this.CharacterSize, false ) )
			needToLayout = true;
		if ( this.sprite.SetColor( this.TextColor, false ) )
			needToLayout = true;
		if ( this.sprite.SetAlignment( this.Alignment, false ) )
			needToLayout = true;
		// When SetText reports the text unchanged, a layout is still forced if the font, size,
		// colour or alignment changed above.
		if ( !this.sprite.SetText( Text ) )
		{ //if the text is the same as it was last frame, it shouldn't have to lay out again
			if ( needToLayout )
				sprite.LayoutText( this.sprite.removeUnsupportedCharacters );
		}
		if ( this.sprite.fontImage != null )
		{
			if ( this.sprite.fontImage.Texture == null )
				sprite.fontImage.QueueForLoading();
			else
			{
				// The pixel-to-UV mapping is computed only on the first render that reaches this
				// point for this sprite.
				if ( !sprite.hasEverSetPixelToUV )
					sprite.SetPixelToUV();

				if ( UseDrawMeshNow )
				{
					// Same skip as for nine-part sprites: SetPass is needed only when the font
					// image differs from the one used by the last immediate draw.
					if ( this.sprite.fontImage.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow )
					{
						this.sprite.fontImage.GetMaterial( FinalShaderType.Normal, true ).SetPass( 0 );
						DelayedRenderer.LastDirect_MaterialSetCount++;
					}

					DelayedRenderer.LastDirect_TextCount++;
					// Y is flipped against ActualHeight because the stored Y counts downward from
					// the top of the screen. For example, with a height of 1080 and Y = 100, the
					// mesh is placed at 980.
					Graphics.DrawMeshNow( sprite.mesh,
						new Vector3( X, Game.Instance.ActualHeight - Y, OuterCurrentZIndex + this.ZIndexInLayer ),
						Quaternion.identity );
					DelayedRenderer.LastGameImageIDForDrawMeshNow = sprite.fontImage.ID;
				}
				else
				{
					DelayedRenderer.LastIndirect_TextCount++;
					// The shared property block is cleared so values left by an earlier draw do
					// not carry over into this text's material.
					DelayedRenderer.ReusablePropertyBlock.Clear();
					Material m = sprite.fontImage.GetMaterial( FinalShaderType.Normal, false );
					Graphics.DrawMesh( sprite.mesh,
						Matrix4x4.TRS( new Vector3( X, Game.Instance.ActualHeight - Y, OuterCurrentZIndex + this.ZIndexInLayer ),
							Quaternion.identity, Vector3.one ),
						m, 0, null, 0, DelayedRenderer.ReusablePropertyBlock );
				}
			}
		}
	}
}
