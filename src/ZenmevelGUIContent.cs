/*
 * Describes what a GUI element draws: a main and a secondary text, each with color, font and
 * offset, and three stacked images with tints. GetNextFree returns a value with default fields;
 * because this is a struct, each call yields an independent copy. GetTextureByColorAndSideLength
 * keeps a static three-level cache of tinted masks keyed by source texture, color and side length,
 * creating each one once and returning it on later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ZenmevelGUIContent
{
    public string Text;
    public Color TextMainColor;
    public FontType TextFont;
    public ZenmevelPoint TextOffset;

    public string SecondaryText;
    public Color SecondaryTextMainColor;
    public FontType SecondaryTextFont;
    public ZenmevelPoint SecondaryTextOffset;

    public Texture2D BottomImage;
    public Color BottomImageDiffuseColor;
    public ZenmevelPoint BottomImageOffset;

    public Texture2D MiddleImage;
    public Color MiddleImageDiffuseColor;

    public Texture2D TopImage;
    public Color TopImageDiffuseColor;

    public static ZenmevelGUIContent GetNextFree()
    {
        ZenmevelGUIContent toReturn;

        toReturn.Text = "";
        toReturn.TextMainColor = ColorMath.AlmostWhite;
        toReturn.TextFont = FontType.LightNormal;
        toReturn.TextOffset = ZenmevelPoint.ZeroZeroInstance;

        toReturn.SecondaryText = null;
        toReturn.SecondaryTextMainColor = ColorMath.AlmostWhite;
        toReturn.SecondaryTextFont = FontType.LightNormal;
        toReturn.SecondaryTextOffset = ZenmevelPoint.ZeroZeroInstance;

        toReturn.BottomImage = null;
        toReturn.BottomImageDiffuseColor = ColorMath.White;
        toReturn.BottomImageOffset = ZenmevelPoint.ZeroZeroInstance;

        toReturn.MiddleImage = null;
        toReturn.MiddleImageDiffuseColor = ColorMath.White;

        toReturn.TopImage = null;
        toReturn.TopImageDiffuseColor = ColorMath.White;

        return toReturn;
    }

    /// <summary>
    /// Same defaults as the parameterless overload, with only Text replaced.
    /// </summary>
    public static ZenmevelGUIContent GetNextFree( string Text )
    {
        ZenmevelGUIContent toReturn = GetNextFree();
        toReturn.Text = Text;
        return toReturn;
    }

    #region tint saving
    /// <summary>
    /// Nothing in this type removes entries, so each distinct combination keeps its texture for as
    /// long as the process runs.
    /// </summary>
    private static readonly Dictionary<Texture2D,Dictionary<Color,Dictionary<int,Texture2D>>> texturesByColorAndSideLength = new Dictionary<Texture2D,Dictionary<Color,Dictionary<int,Texture2D>>>();

    public static Texture2D GetTextureByColorAndSideLength( Texture2D Original, Color Color, int SideLength )
    {
        // A null source returns null without touching the cache.
        if ( Original == null )
            return null;

        // The mask is built from the requested color combined with 0.4 through FromAlphaAndColor,
        // while the cache is keyed by the requested color itself.
        Color actualColor = ColorMath.FromAlphaAndColor( Color, 0.4f );

        // Each level is created on first use. The first call for a texture T, red and 16 creates
        // both inner dictionaries and the mask; a second identical call returns the stored texture
        // without creating anything.
        if ( !texturesByColorAndSideLength.ContainsKey( Original ) )
            texturesByColorAndSideLength[Original] = new Dictionary<Color, Dictionary<int, Texture2D>>();

        var colorDictionary = texturesByColorAndSideLength[Original];

        if ( !colorDictionary.ContainsKey( Color ) )
            colorDictionary[Color] = new Dictionary<int, Texture2D>();

        var lengthDictionary = colorDictionary[Color];

        if ( !lengthDictionary.ContainsKey( SideLength ) )
            lengthDictionary[SideLength] = ColorMath.CreateTextureColorMask( Original, actualColor, true );

        return lengthDictionary[SideLength];
    }
    #endregion
}
