/*
 * Keeps one shared icon per distinct mix of tint color, border, icon and overlay images and
 * overlay offset, looked up by a comma-joined text key. Each icon builds one combined texture per
 * border color the first time it is drawn, once its source images are usable, and keeps it for
 * later draws. Render and RenderGUI both call Combine first and draw nothing while it returns
 * false, so a caller can simply retry each frame until loading finishes.
 */
using System.Collections.Generic;
using UnityEngine;



public class FarZoomIcon
{

	public Color IconColor;
	public IGameImage BorderImage;
	public IGameImage IconImage;
	public IGameImage OverlayImage;
	public int OverlayImageYOffset;

	public string FarZoomName;
	static Dictionary<string, FarZoomIcon> farZoomIconsByName = new Dictionary<string, FarZoomIcon>();

	public static FarZoomIcon GetFarZoomIcon(Color IconColor, IGameImage BorderImage, IGameImage IconImage, IGameImage OverlayImage, int OverlayImageYOffset)
	{
		// A null image contributes -1 and the offset is appended only when positive, so offset 0
		// gives four fields and offset 3 adds ",3".
		string FarZoomName = ColorMath.SerializeToInt(IconColor) + "," 
			+ (BorderImage == null ? -1 : BorderImage.ID)
			 + "," + (IconImage == null ? -1 : IconImage.ID)
			 + "," + (OverlayImage == null ? -1 : OverlayImage.ID) + (OverlayImageYOffset > 0 ? ","+OverlayImageYOffset : "");

		if (farZoomIconsByName.ContainsKey(FarZoomName))
			return farZoomIconsByName[FarZoomName];
		FarZoomIcon f = new FarZoomIcon(IconColor, BorderImage, IconImage, OverlayImage, OverlayImageYOffset);
		f.FarZoomName = FarZoomName;
		farZoomIconsByName[FarZoomName] = f;
		return f;
	}


	public int HalfIconSize = 0;

	/// <summary>
	/// Slots are indexed by the BorderColor cast to int, so that value must be 0 to 15 or indexing
	/// throws.
	/// </summary>
	public GameImage[] BorderColorTextures = new GameImage[16];


	FarZoomIcon(Color IconColor, IGameImage BorderImage, IGameImage IconImage, IGameImage OverlayImage, int OverlayImageYOffset)
	{
		this.IconColor = IconColor;
		this.BorderImage = BorderImage;
		this.IconImage = IconImage;
		this.OverlayImage = OverlayImage;
		this.OverlayImageYOffset = OverlayImageYOffset;
		if (IconImage != null)
			this.HalfIconSize = IconImage.SpriteHalfWidth;
	}



	bool Combine(BorderColor BorderColor)
	{
		// A failed border or overlay counts as settled and lets combining go ahead, but the icon
		// image must actually be ready.
		if (!IconImage.IsTextureReady || !(BorderImage.IsTextureReady || BorderImage.HasFailedToLoad) || (OverlayImage != null && !OverlayImage.IsTextureReady && !OverlayImage.HasFailedToLoad))
		{
			IconImage.CheckIfNeedsToLoad();
			BorderImage.CheckIfNeedsToLoad();
			if (OverlayImage != null)
				OverlayImage.CheckIfNeedsToLoad();
			return false;
		}

		if (BorderColorTextures[(int)BorderColor] == null)
		{
			// Layers, in order: the icon copied as is, its color mask tinted on top, the border
			// mask copied over, then the overlay.
			Texture2D Border = ColorMath.CreateTextureColorMask(BorderImage.GetTexture(), ColorMath.GetColorFromBorderColor(BorderColor));
			Texture2D Icon = ColorMath.CreateTextureColorMask(IconImage.GetTexture(), IconColor);
			Texture2D Combined = ColorMath.CreateColoredTexture(IconImage.GetTexture().width, IconImage.GetTexture().height, new Color(0,0,0,0));
			ColorMath.LayerTextureIntoTexture(IconImage.GetTexture(), Combined, TextureLayerType.CopyOver);
			if (Icon != null)
				ColorMath.LayerTextureIntoTexture(Icon, Combined, TextureLayerType.Diffuse);
			if (Border != null)
				ColorMath.LayerTextureIntoTexture(Border, Combined, TextureLayerType.CopyOver);
			if (OverlayImage != null)
			{
				// The overlay is centered horizontally: a 32-wide icon and an 8-wide overlay give
				// x = 16 - 4 = 12; 8-wide overlay sprites get two extra pixels of y offset.
				ColorMath.LayerTextureIntoTexture(OverlayImage.GetTexture(), Combined, TextureLayerType.CopyOver, 0, true, IconImage.GetTexture().width / 2 - OverlayImage.GetTexture().width / 2, OverlayImageYOffset + (OverlayImage.SpriteWidth == 8 ? 2 : 0));
			}
			// The temporary masks are destroyed once layered; only Combined is kept, inside the
			// cached GameImage.
			if (Icon != null)
				GameObject.Destroy(Icon);
			if (Border != null)
				GameObject.Destroy(Border);
			BorderColorTextures[(int)BorderColor] = new GameImage(Combined);
		}
		return true;
	}


	public void Render(UnityRenderer R, int CenterX, int CenterY, BorderColor BorderColor, int FadeInAmount, float RotationDegrees, Color FinalTextureDiffuse, DrawLayer Layer)
	{
			if (!Combine(BorderColor))
				return;
			// Below 255, FadeInAmount replaces the diffuse color's alpha; at 255 or more the color
			// is used unchanged.
			Color FadeInColor = FadeInAmount < 255 ? ColorMath.FromARGB(FadeInAmount, FinalTextureDiffuse) : FinalTextureDiffuse;
			
			GameImage Overlay = BorderColorTextures[(int)BorderColor];
			

			R.DrawImage(Overlay, CenterX, CenterY, FadeInColor, ShaderType.Normal, RotationDegrees, DrawFrom.CenterScreen, Layer);
	}



	public void RenderGUI(int X, int Y, BorderColor BorderColor)
	{
			if (!Combine(BorderColor))
				return;
			

			GameImage Overlay = BorderColorTextures[(int)BorderColor];
		 	Game.Instance.renderer.DrawGUIImage(Overlay, X, Y);

	}


}
