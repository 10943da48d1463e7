/*
 * Holds a palette of named colors and static helpers that convert 0–255 integer channels to Unity
 * Color floats and to and from a packed 32-bit ARGB int, shift brightness and saturation, and
 * build or blend Texture2D pixels. Most named colors are static readonly fields built while the
 * type initializes, through FromRGB or FromARGB, which both end in CreateColor. The *Serialized
 * ints are packed from colors declared above them. Two static dictionaries cache generated
 * textures, solid 16x16 squares by color and health bars by width and fill level, so repeated
 * requests return the same instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ColorMath
{
	#region "String converters"

	/// <summary>
	/// Divides each channel by 255 and sets alpha to 1, so 128 becomes about 0.502. Nothing is
	/// clamped, so an input above 255 gives a channel above 1.
	/// </summary>
	public static Color FromRGB(int R, int G, int B)
	{
		return CreateColor(((float)R / 255f), ((float)G / 255f), ((float)B / 255f), 1f);
	}

	/// <summary>
	/// Same scaling as FromRGB, with the alpha also taken from a 0–255 value; for example A=128
	/// gives alpha about 0.502.
	/// </summary>
	public static Color FromARGB(int A, int R, int G, int B)
	{
		return CreateColor(((float)R / 255f), ((float)G / 255f), ((float)B / 255f), ((float)A / 255f));
	}

	/// <summary>
	/// Keeps the red, green and blue of C and replaces only the alpha with A/255.
	/// </summary>
	public static Color FromARGB(int A, Color C)
	{
		float FloatAlpha = ((float)A / 255f);
		return CreateColor(C.r, C.g, C.b, FloatAlpha);
	}

	/// <summary>
	/// Unpacks the layout written by SerializeToInt: alpha in the top byte, then red, green and
	/// blue. The left shift drops the higher bytes and the right shift brings the wanted byte to
	/// the bottom. The &amp; 0xFF is needed because &gt;&gt; on an int copies the sign bit. Without
	/// it, an alpha of 128 or more would give a negative value. For 0x80102030 the result is A=128,
	/// R=16, G=32, B=48.
	/// </summary>
	public static Color DeserializeFromInt(int ARGB)
	{
		int A = (ARGB >> (3 * 8)) & 0xFF;
		int R = (ARGB << (1 * 8) >> (3 * 8)) & 0xFF;
		int G = (ARGB << (2 * 8) >> (3 * 8)) & 0xFF;
		int B = (ARGB << (3 * 8) >> (3 * 8)) & 0xFF;
		return FromARGB(A, R, G, B);
	}

	public static int SerializeToInt(Color C)
	{
		// The byte casts drop the fraction instead of rounding, so a channel of 0.5 (127.5) is
		// stored as 127.
		byte bA = (byte)(C.a * 255f);
		byte bR = (byte)(C.r * 255f);
		byte bG = (byte)(C.g * 255f);
		byte bB = (byte)(C.b * 255f);
		// The bytes do not overlap, so the sums act as a bitwise OR. Any alpha of 128 or more
		// makes the result negative; opaque black packs to 0xFF000000, which is -16777216.
		int Combined = (bA << (3 * 8)) + (bR << (2 * 8)) + (bG << (1 * 8)) + bB;
		return Combined;
	}

	/// <summary>
	/// Like FromARGB(int, Color), but the new alpha is already on the 0–1 scale.
	/// </summary>
	public static Color FromAlphaAndColor(Color C, float A)
	{
		return CreateColor(C.r, C.g, C.b, A);
	}

	public static readonly Color WhiteHalfA = ColorMath.FromARGB(128, 255, 255, 255);

	public static readonly Color WhiteQuarterA = ColorMath.FromARGB(64, 255, 255, 255);

	public static readonly Color AlmostBlack = ColorMath.FromRGB(1, 1, 1);

	public static readonly Color AlmostWhite = ColorMath.FromRGB(254, 254, 254);

	/// <summary>
	/// Static field initializers run in the order they are written. Every *Serialized field must
	/// therefore come after the color it packs, or it would pack the default (0,0,0,0).
	/// </summary>
	public static readonly int AlmostWhiteSerialized = ColorMath.SerializeToInt(AlmostWhite);

	public static readonly Color Pink = ColorMath.FromRGB(255, 70, 255);

	public static readonly Color DarkOrange = ColorMath.FromRGB(230, 114, 0);

	public static readonly Color LightOrange = ColorMath.FromRGB(255, 205, 33);

	public static readonly Color LightOrangeHalfA = ColorMath.FromARGB(128, 255, 205, 33);

	public static readonly Color LightYellow = ColorMath.FromRGB(255, 255, 144);

	public static readonly Color LightYellowHalfA = ColorMath.FromARGB(128, 255, 255, 144);

	public static readonly Color Yellow = ColorMath.FromRGB(220, 220, 144);

	public static readonly Color YellowFull = ColorMath.FromRGB(255, 255, 60);

	public static readonly int YellowFullSerialized = ColorMath.SerializeToInt(YellowFull);

	public static readonly Color DarkYellow = ColorMath.FromRGB(140, 140, 60);

	public static readonly Color LightRed = ColorMath.FromRGB(255, 120, 120);

	public static readonly Color DarkKhaki = ColorMath.FromRGB(152, 152, 79);

	public static readonly Color LightGray = ColorMath.FromRGB(188, 188, 188);

	public static readonly Color ReallyLightGray = ColorMath.FromRGB(225, 225, 225);

	public static readonly Color DarkGray = ColorMath.FromRGB(108, 108, 18);

	public static readonly Color DarkerGray = ColorMath.FromRGB(48, 48, 0);

	public static readonly Color LightestGray = ColorMath.FromRGB(255, 255, 230);

	public static readonly Color DarkBlue = ColorMath.FromRGB(0, 39, 108);

	public static readonly Color TemplateColor = ColorMath.FromRGB(40, 88, 243);

	public static readonly Color DarkRed = ColorMath.FromRGB(108, 0, 0);

	public static readonly int DarkRedSerialized = ColorMath.SerializeToInt(DarkRed);

	public static readonly Color DarkerRed = ColorMath.FromRGB(48, 0, 0);

	public static readonly Color LightestRed = ColorMath.FromRGB(255, 230, 230);

	public static readonly Color DarkGreen = ColorMath.FromRGB(0, 65, 0);

	public static readonly Color LightGreen = ColorMath.FromRGB(70, 255, 70);

	public static readonly Color LightSkyBlue = ColorMath.FromRGB(140, 140, 255);

	public static readonly Color RoyalBlue = ColorMath.FromRGB(36, 128, 187);

	public static readonly Color FreeButtonOrange = ColorMath.FromRGB(187, 95, 36);

	public static readonly Color SuccessGreenInner = ColorMath.FromRGB(0, 160, 0);

	public static readonly Color SuccessGreenOuter = ColorMath.FromRGB(0, 255, 0);

	public static readonly Color FailureRedInner = ColorMath.FromRGB(160, 0, 0);

	public static readonly Color FailureRedOuter = ColorMath.FromRGB(255, 0, 0);

	public static readonly Color MatchCompleteYellowInner = ColorMath.FromRGB(160, 160, 0);

	public static readonly Color MatchCompleteYellowOuter = ColorMath.FromRGB(255, 255, 0);

	public static readonly Color MetalInner = ColorMath.FromRGB(255, 186, 129);

	public static readonly Color MetalOuter = ColorMath.FromRGB(192, 87, 0);

	public static readonly Color CrystalInner = ColorMath.FromRGB(89, 255, 15);

	public static readonly Color CrystalOuter = ColorMath.FromRGB(42, 135, 0);

	public static readonly Color KnowledgeInner = ColorMath.FromRGB(0, 238, 255);

	public static readonly Color KnowledgeOuter = ColorMath.FromRGB(0, 0, 255);

	public static readonly Color EnergyInner = ColorMath.FromRGB(255, 235, 173);

	public static readonly Color EnergyOuter = ColorMath.FromRGB(199, 159, 0);

	/// <summary>
	/// PlanetarySummaryBorder and Border hold the same value, white at alpha 110/255.
	/// </summary>
	public static readonly Color PlanetarySummaryBorder = ColorMath.FromARGB(110, 255, 255, 255);

	public static readonly Color Border = ColorMath.FromARGB(110, 255, 255, 255);

	public static readonly int BorderSerialized = ColorMath.SerializeToInt(Border);

	public static readonly Color BorderBuildingInner = ColorMath.FromARGB(140, 0, 255, 0);

	public static readonly int BorderBuildingInnerSerialized = ColorMath.SerializeToInt(BorderBuildingInner);

	public static readonly Color LIGHT_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 240, 128);

	public static readonly Color ADVANCED_LIGHT_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 128, 240);

	public static readonly Color MEDIUM_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 240, 240);

	public static readonly Color HEAVY_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(240, 128, 240);

	/// <summary>
	/// Unity's white with its alpha replaced by 120/255.
	/// </summary>
	public static readonly Color A120White = ColorMath.FromARGB(120, Color.white);

	/// <summary>
	/// Settings and cache for GetSolidColorTexture_SideLength16_Alpha1. The dictionary is keyed by
	/// the requested color. The array is allocated on first use and then reused for each texture
	/// that method builds.
	/// </summary>
	private const int textureSideLength_SideLength16_Alpha1 = 16;

	private const float textureAlpha_SideLength16_Alpha1 = 1f;

	private static readonly Dictionary<Color, Texture2D> textures_SideLength16_Alpha1 = new Dictionary<Color, Texture2D>();

	private static Color[] colorArrayForSetPixelsCall_SideLength16 = null;

	#endregion

	/// <summary>
	/// Sets the four fields directly with no clamping, so out-of-range channels pass through
	/// unchanged.
	/// </summary>
	public static Color CreateColor(float R, float G, float B, float A)
	{
		Color C;
		C.r = R;
		C.g = G;
		C.b = B;
		C.a = A;
		return C;
	}

	#region "Adjust brightness"

	/// <summary>
	/// Adds the same amount to red, green and blue, clamps each to 0–1 and keeps alpha. For
	/// example, (0.9, 0.5, 0.1) with +0.2 gives (1, 0.7, 0.3).
	/// </summary>
	public static Color AdjustBrightness(Color C, float AdjustmentAmount)
	{
		float NewRed = C.r + AdjustmentAmount;
		float NewGreen = C.g + AdjustmentAmount;
		float NewBlue = C.b + AdjustmentAmount;

		if (NewRed < 0)
			NewRed = 0;
		if (NewGreen < 0)
			NewGreen = 0;
		if (NewBlue < 0)
			NewBlue = 0;

		if (NewRed > 1)
			NewRed = 1;
		if (NewGreen > 1)
			NewGreen = 1;
		if (NewBlue > 1)
			NewBlue = 1;

		return CreateColor(NewRed, NewGreen, NewBlue, C.a);
	}

	/// <summary>
	/// Converts a 0–255 level to the 0–1 scale; for example, 150 becomes about 0.588.
	/// </summary>
	public static Color ConditionallyAdjustBrightness(Color C, int OptimalLevel)
	{
		return ConditionallyAdjustBrightness(C, OptimalLevel / 255f);
	}

	/// <summary>
	/// A positive level shifts all three channels so that the darkest one lands on that level. A
	/// zero or negative level shifts them so that the brightest one lands on its absolute value.
	/// AdjustBrightness then clamps the result. For example, DarkViolet (148, 0, 211) with 150 gets
	/// +0.588 and becomes about (255, 150, 255). A level of -0.2 on a color whose maximum is 0.8
	/// gives a shift of -0.6. A level of exactly 0 takes the second branch and shifts by minus the
	/// maximum, which gives black.
	/// </summary>
	public static Color ConditionallyAdjustBrightness(Color C, float OptimalLevel)
	{
		float AdjustmentAmount = OptimalLevel;
		if (OptimalLevel > 0)
		{
			float MinimumColor = System.Math.Min(C.r, C.g);
			MinimumColor = System.Math.Min(MinimumColor, C.b);
			AdjustmentAmount -= MinimumColor;
		}
		else
		{
			// The sign is flipped here, so the amount becomes the target for the brightest channel
			// minus that channel's current value.
			AdjustmentAmount *= -1;
			float MaximumColor = System.Math.Max(C.r, C.g);
			MaximumColor = System.Math.Max(MaximumColor, C.b);
			AdjustmentAmount -= MaximumColor;
		}
		return ColorMath.AdjustBrightness(C, AdjustmentAmount);
	}

	#endregion

	#region "Make a color more intense"

	/// <summary>
	/// Adds the offsets channel by channel and keeps C's alpha; the offsets' alpha is ignored. Only
	/// the upper bound of 1 is clamped here.
	/// </summary>
	public static Color AddColors(Color C, Color DiffuseOffsets)
	{
		// An all-zero offset returns C unchanged, without rebuilding it.
		if (DiffuseOffsets.r == 0 && DiffuseOffsets.g == 0 && DiffuseOffsets.b == 0)
			return C;
		float NewRed = C.r + DiffuseOffsets.r;
		float NewGreen = C.g + DiffuseOffsets.g;
		float NewBlue = C.b + DiffuseOffsets.b;
		if (NewRed > 1)
			NewRed = 1;
		if (NewGreen > 1)
			NewGreen = 1;
		if (NewBlue > 1)
			NewBlue = 1;
		return CreateColor(NewRed, NewGreen, NewBlue, C.a);
	}

	/// <summary>
	/// Mirror of AddColors: subtracts the offsets, clamps only at 0 and keeps C's alpha.
	/// </summary>
	public static Color SubtractColors(Color C, Color DiffuseOffsets)
	{
		if (DiffuseOffsets.r == 0 && DiffuseOffsets.g == 0 && DiffuseOffsets.b == 0)
			return C;
		float NewRed = C.r - DiffuseOffsets.r;
		float NewGreen = C.g - DiffuseOffsets.g;
		float NewBlue = C.b - DiffuseOffsets.b;
		if (NewRed < 0)
			NewRed = 0;
		if (NewGreen < 0)
			NewGreen = 0;
		if (NewBlue < 0)
			NewBlue = 0;
		return new Color(NewRed, NewGreen, NewBlue, C.a);
	}

	/// <summary>
	/// Lightens the darkest color(s) of C so that the difference between its lightest and darkest color is <= MaxDifference.
	/// </summary>
	public static Color ReduceStaturation(Color C, float MaxDifference)
	{
		// Example: C = (0.9, 0.2, 0.5) with MaxDifference 0.4 gives a floor of 0.5 and a result of
		// (0.9, 0.5, 0.5). If MaxDifference is larger than the brightest channel, the floor
		// becomes 0 and nothing changes.
		float Red = C.r;
		float Green = C.g;
		float Blue = C.b;
		float MaximumColor = System.Math.Max(Red, System.Math.Max(Green, Blue));
		float MinimumAcceptableColor = MaximumColor - MaxDifference;
		if (MinimumAcceptableColor < 0)
			MinimumAcceptableColor = 0;
		if (Red < MinimumAcceptableColor)
			Red = MinimumAcceptableColor;
		if (Green < MinimumAcceptableColor)
			Green = MinimumAcceptableColor;
		if (Blue < MinimumAcceptableColor)
			Blue = MinimumAcceptableColor;
		return CreateColor(Red, Green, Blue, C.a);
	}

	/// <summary>
	/// Counterpart of ReduceStaturation that darkens the brightest channels instead of lightening
	/// the darkest ones. The ceiling is the darkest channel plus MaxDifference, capped at 1. The
	/// same (0.9, 0.2, 0.5) with 0.4 gets a ceiling of 0.6 and becomes (0.6, 0.2, 0.5).
	/// </summary>
	public static Color ReduceStaturation2(Color C, float MaxDifference)
	{
		float Red = C.r;
		float Green = C.g;
		float Blue = C.b;
		float MinimumColor = System.Math.Min(Red, System.Math.Min(Green, Blue));
		float MaximumAcceptableColor = MinimumColor + MaxDifference;
		if (MaximumAcceptableColor > 1)
			MaximumAcceptableColor = 1;
		if (Red > MaximumAcceptableColor)
			Red = MaximumAcceptableColor;
		if (Green > MaximumAcceptableColor)
			Green = MaximumAcceptableColor;
		if (Blue > MaximumAcceptableColor)
			Blue = MaximumAcceptableColor;
		return CreateColor(Red, Green, Blue, C.a);
	}

	#endregion

	#region "Textures"

	/// <summary>
	/// Builds a new, non-mipmapped ARGB32 texture the size of Original. Pixels with alpha exactly 0
	/// are copied as they are. Every other pixel, including partly transparent ones, becomes Color,
	/// with Color's own alpha. A null Original returns null. The returned texture ends with
	/// bilinear filtering.
	/// </summary>
	public static Texture2D CreateTextureColorMask(Texture2D Original, Color Color, bool Compress = false)
	{
		if (Original == null)
			return null;
		Color[] OriginalColors = Original.GetPixels();
		Texture2D NewTexture = new Texture2D(Original.width, Original.height, TextureFormat.ARGB32, false);
		NewTexture.filterMode = FilterMode.Point;

		Color[] NewColors = new Color[OriginalColors.Length];

		for (int Index = 0; Index < NewColors.Length; Index++)
		{
			if (OriginalColors.Length > Index && OriginalColors[Index].a == 0)
				NewColors[Index] = OriginalColors[Index];
			else
				NewColors[Index] = Color;
		}

		NewTexture.SetPixels(NewColors);
		NewTexture.Apply();
		NewTexture.filterMode = FilterMode.Bilinear;

		return NewTexture;
	}

	/// <summary>
	/// Fills a new Width x Height ARGB32 texture with a single color. Apply uploads the pixels, and
	/// the texture is returned with bilinear filtering.
	/// </summary>
	public static Texture2D CreateColoredTexture(int Width, int Height, Color ColorToUse, bool Compress = false)
	{
		Texture2D NewTexture = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
		NewTexture.filterMode = FilterMode.Point;
		Color[] NewColors = new Color[Width * Height];
		for (int Index = 0; Index < NewColors.Length; Index++)
			NewColors[Index] = ColorToUse;
		NewTexture.SetPixels(NewColors);
		NewTexture.Apply();
		NewTexture.filterMode = FilterMode.Bilinear;
		return NewTexture;
	}

	/// <summary>
	/// Returns a cached 16x16 texture for Color, building it on the first request. The texture's
	/// alpha is forced to 1, but the cache key keeps the caller's alpha. Two colors that differ
	/// only in alpha therefore get separate but identical textures. Every later call with the same
	/// key returns the same Texture2D instance, so any change to it is seen by all callers.
	/// </summary>
	public static Texture2D GetSolidColorTexture_SideLength16_Alpha1(Color Color)
	{
		if (!textures_SideLength16_Alpha1.ContainsKey(Color))
		{
			Texture2D NewTexture = new Texture2D(textureSideLength_SideLength16_Alpha1, textureSideLength_SideLength16_Alpha1, TextureFormat.ARGB32, false);
			NewTexture.filterMode = FilterMode.Point;
			Color ColorToUse = FromAlphaAndColor(Color, 1);
			// The 256-entry scratch array is created once and refilled with the new color on every
			// cache miss.
			if (colorArrayForSetPixelsCall_SideLength16 == null)
				colorArrayForSetPixelsCall_SideLength16 = new Color[textureSideLength_SideLength16_Alpha1 * textureSideLength_SideLength16_Alpha1];
			for (int Index = 0; Index < colorArrayForSetPixelsCall_SideLength16.Length; Index++)
				colorArrayForSetPixelsCall_SideLength16[Index] = ColorToUse;
			NewTexture.SetPixels(colorArrayForSetPixelsCall_SideLength16);
			NewTexture.Apply();
			NewTexture.filterMode = FilterMode.Bilinear;
			textures_SideLength16_Alpha1[Color] = NewTexture;
		}
		return textures_SideLength16_Alpha1[Color];
	}

	/// <summary>
	/// Shorthand that draws the source at column 0 with a row offset of Over.height - From.height.
	/// Unity pixel arrays start at the bottom row, so this lines the source up with the top edge of
	/// the destination. Both textures must be non-null here, because their heights are read before
	/// the null check in the full overload.
	/// </summary>
	public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType, float LayerFactor = 0, bool AllowPartialAlpha = true, bool Compress = false)
	{
		LayerTextureIntoTexture(TextureToCopyFrom, TextureToCopyOver, LayerType, LayerFactor, AllowPartialAlpha, 0, TextureToCopyOver.height - TextureToCopyFrom.height, Compress);
	}

	/// <summary>
	/// Blends TextureToCopyFrom into TextureToCopyOver in place, shifted by the two offsets. Only
	/// source pixels with alpha above 0 affect the destination. The destination's pixels are
	/// written back and applied, and both textures end with bilinear filtering.
	/// </summary>
	public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType, float LayerFactor, bool AllowPartialAlpha, int OffsetFromLeft, int OffsetFromBottom, bool Compress = false)
	{
		if (TextureToCopyFrom == null || TextureToCopyOver == null)
			return;

		TextureToCopyFrom.filterMode = FilterMode.Point;
		TextureToCopyOver.filterMode = FilterMode.Point;

		Color[] TextureToCopyFromColors = TextureToCopyFrom.GetPixels();
		Color[] TextureToCopyOverColors = TextureToCopyOver.GetPixels();

		// The column counter starts at -1 so that the first increment in the loop puts index 0 at
		// column 0.
		int RowFromTop = 0;
		int ColumnFromLeft = -1;

		int RowInBottomTextureThatPixelIsCopiedInto = 0;
		int ColumnInBottomTextureThatPixelIsCopiedInto = 0;

		int TextureToCopyFromColorsIndex;

		// Walks the destination's pixel array once, row by row in GetPixels order, tracking the
		// row and column by hand instead of dividing the index.
		for (int Index = 0; Index < TextureToCopyOverColors.Length; Index++)
		{
			ColumnFromLeft += 1;
			if (!(ColumnFromLeft < TextureToCopyOver.width))
			{
				ColumnFromLeft = 0;
				RowFromTop += 1;
			}

			// Maps the destination cell back into source coordinates. For example, with a 64-tall
			// destination, a 16-tall source and the default offset of 48, destination row 50 reads
			// source row 2, and rows 0–47 are skipped.
			RowInBottomTextureThatPixelIsCopiedInto = RowFromTop - OffsetFromBottom;
			ColumnInBottomTextureThatPixelIsCopiedInto = ColumnFromLeft - OffsetFromLeft;

			// Cells that fall outside the source's bounds are left unchanged.
			if (RowInBottomTextureThatPixelIsCopiedInto < 0 || ColumnInBottomTextureThatPixelIsCopiedInto < 0 || RowInBottomTextureThatPixelIsCopiedInto >= TextureToCopyFrom.height || ColumnInBottomTextureThatPixelIsCopiedInto >= TextureToCopyFrom.width)
				continue;

			TextureToCopyFromColorsIndex = RowInBottomTextureThatPixelIsCopiedInto * TextureToCopyFrom.width + ColumnInBottomTextureThatPixelIsCopiedInto;

			if (TextureToCopyFromColors[TextureToCopyFromColorsIndex].a > 0)
			{
				switch (LayerType)
				{
					case TextureLayerType.Diffuse:
						// Diffuse multiplies the colors channel by channel, including alpha, so
						// the result can only get darker or more transparent.
						TextureToCopyOverColors[Index] = TextureToCopyOverColors[Index] * TextureToCopyFromColors[TextureToCopyFromColorsIndex];
						break;
					case TextureLayerType.Lerp:
						// Lerp moves the destination toward the source by LayerFactor; 0 keeps the
						// destination and 1 copies the source.
						TextureToCopyOverColors[Index] = Color.Lerp(TextureToCopyOverColors[Index], TextureToCopyFromColors[TextureToCopyFromColorsIndex], LayerFactor);
						break;
					case TextureLayerType.DiffuseLerp:
						// DiffuseLerp multiplies the destination by its own lerp toward the
						// source. With destination channel 0.8, source 0.2 and factor 0.5, the
						// lerp is 0.5 and the result is 0.4.
						TextureToCopyOverColors[Index] = TextureToCopyOverColors[Index] * Color.Lerp(TextureToCopyOverColors[Index], TextureToCopyFromColors[TextureToCopyFromColorsIndex], LayerFactor);
						break;
					case TextureLayerType.CopyOver:
					default:
						TextureToCopyOverColors[Index] = TextureToCopyFromColors[TextureToCopyFromColorsIndex];
						break;
				}
				// When partial alpha is not allowed, every blended pixel ends fully opaque,
				// whatever alpha the blend produced.
				if (!AllowPartialAlpha)
					TextureToCopyOverColors[Index].a = 1;
			}
		}

		TextureToCopyOver.SetPixels(TextureToCopyOverColors);
		TextureToCopyOver.Apply();

		TextureToCopyFrom.filterMode = FilterMode.Bilinear;
		TextureToCopyOver.filterMode = FilterMode.Bilinear;
	}

	/// <summary>
	/// Per-width cache of health bar images, one 21-slot array per width, indexed by fill from 0 to
	/// 20 twentieths.
	/// </summary>
	private static readonly Dictionary<int, GameImage[]> GetHealthBarTexture_texturesByWidth = new Dictionary<int, GameImage[]>();

	/// <summary>
	/// Returns a cached bar image, building it on first use. Fill is clamped to 0–20. The colors
	/// depend on fill: 0–6 uses the red pair, 7–13 the yellow pair and 14–20 the green pair. For
	/// example, Width 50 with fill 10 builds a yellow bar once and then returns that same instance.
	/// </summary>
	public static GameImage GetHealthBarTexture(int Width, int HowManyTwentiethsToFill)
	{

		if (!GetHealthBarTexture_texturesByWidth.ContainsKey(Width))
			GetHealthBarTexture_texturesByWidth.Add(Width, new GameImage[21]);
		GameImage[] Textures = GetHealthBarTexture_texturesByWidth[Width];

		// The clamp comes after the width's array is fetched and before it is indexed, so
		// out-of-range fills still land in slot 0 or 20.
		if (HowManyTwentiethsToFill < 0)
			HowManyTwentiethsToFill = 0;
		if (HowManyTwentiethsToFill > 20)
			HowManyTwentiethsToFill = 20;
		if (Textures[HowManyTwentiethsToFill] == null)
		{
			Color OuterColor;
			Color InnerColor;
			if (HowManyTwentiethsToFill <= 6)
			{
				OuterColor = ColorMath.HealthRedOuter;
				InnerColor = ColorMath.HealthRedInner;
			}
			else if (HowManyTwentiethsToFill <= 13)
			{
				OuterColor = ColorMath.HealthYellowOuter;
				InnerColor = ColorMath.HealthYellowInner;
			}
			else
			{
				OuterColor = ColorMath.HealthGreenOuter;
				InnerColor = ColorMath.HealthGreenInner;
			}
			Textures[HowManyTwentiethsToFill] = CreateHealthBarTexture(Width, HowManyTwentiethsToFill, OuterColor, InnerColor);
		}
		return Textures[HowManyTwentiethsToFill];
	}

	/// <summary>
	/// Draws a 4-row bar into an otherwise transparent square texture. Row 0, row 3, column 0 and
	/// every column from the filled width onward use BarColor; the rest of the first Width columns
	/// use FillColor. The texture is then compressed and wrapped in a GameImage.
	/// </summary>
	private static GameImage CreateHealthBarTexture(int Width, int HowManyTwentiethsToFill, Color BarColor, Color FillColor)
	{
		int TextureSideLength;
		// The texture side is the smallest power of two at or above Width, at least 4 so the four
		// bar rows fit, and capped at 128.
		if (Width <= 2)
			TextureSideLength = 4;
		else if (Width <= 4)
			TextureSideLength = 4;
		else if (Width <= 8)
			TextureSideLength = 8;
		else if (Width <= 16)
			TextureSideLength = 16;
		else if (Width <= 32)
			TextureSideLength = 32;
		else if (Width <= 64)
			TextureSideLength = 64;
		else if (Width <= 128)
			TextureSideLength = 128;
		else
		{
			// Above 128 the texture stays 128 wide, so only the first 128 columns are drawn. The
			// filled width is still computed from the full requested Width.
			Debug.Log("A healthbar wider than 128 was requested: " + Width);
			TextureSideLength = 128;
		}

		// The filled width scales with the fill and is rounded. Width 50 with 10 twentieths gives
		// 25, so columns 1–24 in rows 1–2 take FillColor.
		int HowWideToFill = Mathf.RoundToInt((float)Width / 20f * (float)HowManyTwentiethsToFill);
		int ColumnsToDraw = Math.Min(Width, TextureSideLength);
		Texture2D NewTexture = CreateColoredTexture(TextureSideLength, TextureSideLength, new Color(0f, 0f, 0f, 0f), false);
		// A new Color array defaults every entry to (0,0,0,0), so every pixel outside the bar rows
		// stays transparent.
		Color[] NewColors = new Color[TextureSideLength * TextureSideLength];
		for (int Column = 0; (Column <= (ColumnsToDraw - 1)); Column++)
		{
			for (int Row = 0; (Row <= 3); Row++)
			{
				if ((Row == 0 || Row == 3 || Column == 0 || (Column >= HowWideToFill)))
				{
					// Row r goes to texture row side-1-r. Unity counts rows from the bottom, so
					// the bar fills the top four rows of the texture.
					NewColors[(((TextureSideLength - 1) - Row) * TextureSideLength + Column)] = BarColor;
				}
				else
				{
					NewColors[(((TextureSideLength - 1) - Row) * TextureSideLength + Column)] = FillColor;
				}
			}
		}
		NewTexture.SetPixels(NewColors);
		NewTexture.Apply();
		// Compress(true) asks Unity for high-quality compression. It runs after Apply, so the
		// compressed pixels are the ones just written.
		NewTexture.Compress(true);
		GameImage NewImage = new GameImage(NewTexture);
		return NewImage;
	}

	#endregion

	#region "Stock XNA colors"

	/// <summary>
	/// BlackSerialized is negative: opaque black packs to 0xFF000000.
	/// </summary>
	public static readonly Color Black = Color.black;

	public static readonly int BlackSerialized = ColorMath.SerializeToInt(Black);

	/// <summary>
	/// The three-argument Unity constructor gives alpha 1. Each channel of 0.3 packs to 76 after
	/// truncation.
	/// </summary>
	public static readonly Color SemiBlack = new Color(.3f, .3f, .3f);

	public static readonly int SemiBlackSerialized = ColorMath.SerializeToInt(SemiBlack);

	public static readonly Color Gray = Color.gray;

	public static readonly Color A120Crimson = ColorMath.FromARGB(120, 220, 20, 60);

	public static readonly Color A120DarkSlateGray = ColorMath.FromARGB(120, 47, 79, 79);

	/// <summary>
	/// These grays are built with FromRGB, so each has alpha 1. The number in the name matches the
	/// channel value.
	/// </summary>
	public static readonly Color A140Gray = FromRGB(140, 140, 140);

	public static readonly Color A150Gray = FromRGB(150, 150, 150);

	public static readonly Color A160Gray = FromRGB(160, 160, 160);

	public static readonly Color A100Gray = FromRGB(100, 100, 100);

	public static readonly Color A80Gray = FromRGB(80, 80, 80);

	public static readonly Color A40Gray = FromRGB(40, 40, 40);

	public static readonly Color A180Gray160 = FromARGB(180, 160, 160, 160);

	public static readonly Color A230Gray30 = FromARGB(230, 30, 30, 30);

	public static readonly Color A160White = FromARGB(160, 255, 255, 255);

	public static readonly Color A140White = FromARGB(140, 255, 255, 255);

	public static readonly Color A60Plum = FromARGB(60, 221, 160, 221);

	#endregion

	#region "i e m spectrum"

	public static readonly Color YouBlue = FromRGB(110, 180, 252);

	public static readonly Color AlliesYellow = FromRGB(246, 221, 80);

	public static readonly Color EnemyRed = FromRGB(246, 123, 100);

	#endregion

	#region "Visibility"

	public static readonly Color ZoomIndicator = FromARGB(190, 0, 0, 0);

	public static readonly Color A180Gray40 = FromARGB(180, 40, 40, 40);

	public static readonly Color FogOfWar = FromARGB(140, 10, 10, 10);

	public static readonly Color HoverBackground = FromARGB(230, 20, 20, 20);

	public static readonly Color HitChanceLT30 = FromRGB(242, 0, 0);

	public static readonly Color HitChanceGT70 = FromRGB(0, 210, 0);

	public static readonly Color HoverPlanetPath = FromARGB(180, 160, 200, 160);

	public static readonly Color HoverPlanetSelectedPath = FromARGB(180, 255, 0, 0);

	public static readonly Color HoverPlanetAdjacent = FromARGB(160, 240, 240, 160);

	public static readonly Color UnitCountInner = FromRGB(167, 206, 201);

	#endregion

	#region "GUISelectionPanel"

	public static readonly Color IncomingBG = FromARGB(160, 30, 30, 30);

	public static readonly Color IncomingBorder = FromRGB(49, 79, 79);

	public static readonly Color MessageBG = FromARGB(180, 9, 15, 80);

	public static readonly Color SelectedBG = FromARGB(180, 20, 20, 60);

	public static readonly Color SelectionBox = FromARGB(220, 2, 93, 0);

	public static readonly Color PaintAttackBox = FromARGB(220, 93, 2, 0);

	public static readonly Color ShipPlacementBG = FromARGB(180, 10, 70, 10);

	public static readonly Color ShipHighlightBG = FromARGB(180, 70, 10, 10);

	#endregion

	public static readonly Color Tractor = FromARGB(200, 80, 80, 190);

	public static readonly Color Tachyon = FromARGB(200, 255, 248, 63);

	public static readonly Color CloakingBoost = FromRGB(191, 130, 253);

	public static readonly Color MunitionsBoost = FromARGB(40, 253, 255, 191);

	public static readonly Color ShieldBoost = FromARGB(40, 255, 243, 51);

	public static readonly Color ExoShield = FromARGB(80, 191, 191, 191);

	#region "Galaxy Lines"

	public static readonly Color GalaxyLineEmpty = FromARGB(60, 200, 200, 200);

	public static readonly Color GalaxyLineAllyNeutral = FromARGB(100, 255, 255, 80);

	public static readonly Color GalaxyLineAllyAlly = FromARGB(100, 100, 255, 100);

	public static readonly Color GalaxyLineAllyEnemy = FromARGB(150, 255, 140, 40);

	public static readonly Color GalaxyLineEnemyEnemy = FromARGB(100, 255, 70, 70);

	#endregion

	#region "Selection Box"

	public static readonly Color HullBonusesF = FromRGB(168, 240, 170);

	public static readonly Color StrengthsF = FromRGB(168, 170, 240);

	public static readonly Color StrengthsB = FromRGB(72, 61, 139);

	public static readonly Color WeaknessesF = FromRGB(238, 94, 94);

	public static readonly Color WeaknessesB = FromRGB(100, 0, 0);

	public static readonly Color AbilitiesF = FromRGB(176, 154, 175);

	public static readonly Color AbilitiesB = FromRGB(86, 80, 94);

	public static readonly Color ImmunitiesF = FromRGB(114, 136, 135);

	public static readonly Color ImmunitiesB = FromRGB(40, 46, 54);

	public static readonly Color ResourcesF = FromRGB(255, 255, 0);

	public static readonly Color ResourcesB = FromRGB(47, 81, 0);

	public static readonly Color DescriptionF = FromRGB(136, 185, 236);

	public static readonly Color DescriptionB = FromRGB(8, 107, 107);

	public static readonly Color ExtraTextF = FromRGB(255, 255, 0);

	public static readonly Color ExtraTextB = FromRGB(47, 81, 0);
	#endregion

	#region Ship placement

	public static readonly Color PlacementBorderRed = ColorMath.FromARGB(255, 255, 60, 60);

	public static readonly Color PlacementBorderGreen = ColorMath.FromARGB(255, 60, 255, 60);

	public static readonly Color PlacementIconRed = ColorMath.FromARGB(220, 255, 60, 60);

	public static readonly Color PlacementIconGreen = ColorMath.FromARGB(220, 60, 255, 60);
	#endregion

	#region Unit Health Bars

	public static readonly Color HealthGreenOuter = FromARGB(200, 0, 77, 0);

	public static readonly Color HealthGreenInner = FromARGB(200, 0, 179, 0);

	public static readonly Color HealthYellowOuter = FromARGB(200, 77, 77, 0);

	public static readonly Color HealthYellowInner = FromARGB(200, 179, 179, 0);

	public static readonly Color HealthRedOuter = FromARGB(200, 77, 0, 0);

	public static readonly Color HealthRedInner = FromARGB(200, 179, 0, 0);

	public static readonly Color RechargeOuter = FromARGB(200, 77, 77, 77);

	public static readonly Color RechargeInner = FromARGB(200, 179, 179, 179);

	public static readonly Color ShipBasedForcefieldStrengthOuter = FromARGB(200, 0, 0, 77);

	public static readonly Color ShipBasedForcefieldStrengthInner = FromARGB(200, 45, 90, 179);

	public static readonly Color ChampionShieldResourceBarText = FromARGB(220, 75, 120, 220);

	#endregion

	public static readonly Color FloatingDisplayBox = FromARGB(80, Color.gray);

	public static readonly Color FloatingDisplayHeaderDivider = FromARGB(80, Color.white);

	/// <summary>
	/// Opaque white, the same value as Unity's Color.white and as Pysite.
	/// </summary>
	public static readonly Color White = FromARGB(255, 255, 255, 255);

	public static readonly Color MinimapCanBuildCircle = FromARGB(64, 0, 255, 0);

	public static readonly Color MinimapCanMoveWithoutPenaltyCircle = FromARGB(64, 255, 255, 0);

	public static readonly Color MainDisplayCanBuildCircle = FromARGB(32, 0, 255, 0);

	public static readonly Color MainDisplayCanMoveWithoutPenaltyCircle = FromARGB(32, 255, 255, 0);

	#region "KoPF colors"

	public static readonly Color Red = FromRGB(255, 0, 0);

	public static readonly int RedSerialized = ColorMath.SerializeToInt(Red);

	public static readonly Color Green = FromRGB(0, 128, 0);

	public static readonly Color Blue = FromRGB(0, 0, 255);

	public static readonly Color Tomato = FromRGB(255, 99, 71);

	public static readonly Color YellowGreen = FromRGB(154, 205, 50);

	public static readonly int YellowGreenSerialized = ColorMath.SerializeToInt(YellowGreen);

	public static readonly Color PowderBlue = FromRGB(176, 224, 230);

	public static readonly int PowderBlueSerialized = ColorMath.SerializeToInt(PowderBlue);

	public static readonly Color DarkViolet = FromRGB(148, 0, 211);

	public static readonly int DarkVioletSerialized = ColorMath.SerializeToInt(DarkViolet);

	/// <summary>
	/// Relies on DarkViolet being initialized above it. Its value works out to about (255, 150,
	/// 255), as traced in ConditionallyAdjustBrightness.
	/// </summary>
	public static readonly Color LightViolet = ConditionallyAdjustBrightness(DarkViolet, 150);

	public static readonly Color HotPink = FromRGB(255, 105, 180);

	public static readonly int HotPinkSerialized = ColorMath.SerializeToInt(HotPink);

	public static readonly Color Turquoise = FromRGB(64, 224, 208);

	public static readonly int TurquoiseSerialized = ColorMath.SerializeToInt(Turquoise);

	public static readonly Color LightBlue = FromRGB(173, 216, 230);

	public static readonly int LightBlueSerialized = ColorMath.SerializeToInt(LightBlue);

	/// <summary>
	/// White with zero alpha. It packs to 0x00FFFFFF, which is 16777215, not to 0.
	/// </summary>
	public static readonly Color Transparent = FromARGB(0, 255, 255, 255);

	public static readonly int TransparentSerialized = ColorMath.SerializeToInt(Transparent);

	public static readonly Color DarkMagenta = FromRGB(139, 0, 139);

	public static readonly Color UnlockTextColor = FromRGB(208, 69, 208);

	public static readonly Color Maroon = FromRGB(128, 0, 0);

	public static readonly Color Crimson = FromRGB(220, 20, 60);

	public static readonly Color SlateGray = FromRGB(112, 128, 144);

	public static readonly Color DarkSlateGray = FromRGB(47, 79, 79);

	public static readonly Color DarkSlateBlue = FromRGB(72, 61, 139);

	public static readonly Color Lime = FromRGB(0, 255, 0);

	public static readonly Color DarkOliveGreen = FromRGB(85, 107, 47);

	public static readonly Color SeaGreen = FromRGB(46, 139, 87);

	public static readonly Color Orange = FromRGB(255, 165, 0);

	public static readonly Color OrangeRed = FromRGB(255, 69, 0);

	public static readonly Color Plum = FromRGB(221, 160, 221);

	public static readonly Color Cyan = FromRGB(0, 255, 255);

	public static readonly Color DeepSkyBlue = FromRGB(0, 191, 255);

	public static readonly Color Brown = FromRGB(165, 42, 42);

	public static readonly Color Beige = FromRGB(245, 245, 220);

	public static readonly Color Salmon = FromRGB(250, 128, 114);

	public static readonly Color LightSalmon = FromRGB(255, 160, 122);

	public static readonly Color Gold = FromRGB(255, 215, 0);

	public static readonly Color SkyBlue = FromRGB(135, 206, 235);

	public static readonly Color LimeGreen = FromRGB(50, 205, 50);

	public static readonly Color Purple = FromRGB(128, 0, 128);

	public static readonly Color IndianRed = FromRGB(205, 92, 92);

	public static readonly Color Tan = FromRGB(210, 180, 140);

	public static readonly Color Thistle = FromRGB(216, 191, 216);

	public static readonly Color RosyBrown = FromRGB(188, 143, 143);

	public static readonly Color SandyBrown = FromRGB(244, 164, 96);

	public static readonly Color PaleVioletRed = FromRGB(219, 112, 147);

	public static readonly Color Orchid = FromRGB(218, 112, 214);

	public static readonly Color Firebrick = FromRGB(178, 34, 34);
	#endregion

	public static readonly Color Reptite = FromRGB(160, 160, 160);

	public static readonly Color Pysite = FromARGB(255, 255, 255, 255);

	public static readonly Color Xampite = FromRGB(70, 240, 70);

	public static readonly Color Ebonite = FromRGB(115, 144, 230);

	public static readonly Color Adamantite = FromRGB(192, 85, 192);

	public static readonly Color Titanite = FromRGB(255, 205, 33);

	/// <summary>
	/// Holds the same six values as Xampite, Ebonite, Adamantite, Titanite, Reptite and Pysite, in
	/// that order. It is built from its own literals, so changing one of those fields does not
	/// change this array.
	/// </summary>
	public static readonly Color[] DistinctListColors = new Color[] { FromRGB(70, 240, 70), FromRGB(115, 144, 230), FromRGB(192, 85, 192), FromRGB(255, 205, 33), FromRGB(160, 160, 160), FromARGB(255, 255, 255, 255) };

	/// <summary>
	/// Maps each listed BorderColor to the matching static field. Any value not listed falls
	/// through to Unity's opaque white.
	/// </summary>
	public static Color GetColorFromBorderColor(BorderColor C)
	{
		switch (C)
		{
			case BorderColor.Border:
				return Border;
			case BorderColor.AlmostWhite:
				return AlmostWhite;
			case BorderColor.Transparent:
				return Transparent;
			case BorderColor.Black:
				return Black;
			case BorderColor.YellowGreen:
				return YellowGreen;
			case BorderColor.PowderBlue:
				return PowderBlue;
			case BorderColor.DarkViolet:
				return DarkViolet;
			case BorderColor.DarkRed:
				return DarkRed;
			case BorderColor.Red:
				return Red;
			case BorderColor.HotPink:
				return HotPink;
			case BorderColor.YellowFull:
				return YellowFull;
			case BorderColor.Turquoise:
				return Turquoise;
			case BorderColor.LightBlue:
				return LightBlue;
			case BorderColor.BorderBuildingInner:
				return BorderBuildingInner;
			case BorderColor.SemiBlack:
				return SemiBlack;
			default:
				return Color.white;
		}
	}
}
