using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A texture built once from up to four stacked images, as used for button and summary icons.
/// Each layer is first copied onto the stack, then a mask of the layer in its colour is merged
/// over it with the layer's type and factor: a white Diffuse mask leaves the layer as drawn, a
/// coloured one tints it, and a CopyOver mask paints it a solid colour. The "MinusZero" variants
/// copy the bottom layer as it is. The result is built on first use of FinalTexture, once every
/// image has loaded.
/// </summary>
public class ManyLayerTexture
{
    private class Layer
    {
        public GameImage Image;
        public bool HasMask;
        public Color Color;
        public TextureLayerType LayerType;
        public float LayerFactor;
        public bool HasOffset;
        public int OffsetFromLeft;
        public int OffsetFromBottom;
    }

    private readonly List<Layer> layers = new List<Layer>();
    private bool allowPartialAlpha;
    private bool isMaterial;
    private bool compress;
    private Texture2D finalTexture = null;

    private ManyLayerTexture() { }

    private void AddLayer( GameImage Image, bool HasMask, Color Color, TextureLayerType LayerType, float LayerFactor )
    {
        // Missing images (no overlay for this button) are simply left out.
        if ( Image == null ) return;
        Layer layer = new Layer();
        layer.Image = Image;
        layer.HasMask = HasMask;
        layer.Color = Color;
        layer.LayerType = LayerType;
        layer.LayerFactor = LayerFactor;
        this.layers.Add( layer );
    }

    private void SetOffsetOfLastLayer( GameImage Image, int OffsetFromLeft, int OffsetFromBottom )
    {
        if ( Image == null ) return;
        Layer layer = this.layers[this.layers.Count - 1];
        layer.HasOffset = true;
        layer.OffsetFromLeft = OffsetFromLeft;
        layer.OffsetFromBottom = OffsetFromBottom;
    }

    public static ManyLayerTexture CreateQuadLayer( GameImage Image0, GameImage Image1, GameImage Image2, GameImage Image3,
        Color Color0, Color Color1, Color Color2, Color Color3,
        TextureLayerType LayerType0, TextureLayerType LayerType1, TextureLayerType LayerType2, TextureLayerType LayerType3,
        float LayerFactor0, float LayerFactor1, float LayerFactor2, float LayerFactor3,
        bool AllowPartialAlpha, bool IsMaterial, bool Compress, int Image3OffsetFromLeft, int Image3OffsetFromBottom )
    {
        ManyLayerTexture result = new ManyLayerTexture();
        result.SetOptions( AllowPartialAlpha, IsMaterial, Compress );
        result.AddLayer( Image0, true, Color0, LayerType0, LayerFactor0 );
        result.AddLayer( Image1, true, Color1, LayerType1, LayerFactor1 );
        result.AddLayer( Image2, true, Color2, LayerType2, LayerFactor2 );
        result.AddLayer( Image3, true, Color3, LayerType3, LayerFactor3 );
        result.SetOffsetOfLastLayer( Image3, Image3OffsetFromLeft, Image3OffsetFromBottom );
        return result;
    }

    public static ManyLayerTexture CreateQuadLayerMinusZero( GameImage Image0, GameImage Image1, GameImage Image2, GameImage Image3,
        Color Color1, Color Color2, Color Color3,
        TextureLayerType LayerType1, TextureLayerType LayerType2, TextureLayerType LayerType3,
        float LayerFactor1, float LayerFactor2, float LayerFactor3,
        bool AllowPartialAlpha, bool IsMaterial, bool Compress, int Image3OffsetFromLeft, int Image3OffsetFromBottom )
    {
        ManyLayerTexture result = new ManyLayerTexture();
        result.SetOptions( AllowPartialAlpha, IsMaterial, Compress );
        result.AddLayer( Image0, false, ColorMath.White, TextureLayerType.CopyOver, 0f );
        result.AddLayer( Image1, true, Color1, LayerType1, LayerFactor1 );
        result.AddLayer( Image2, true, Color2, LayerType2, LayerFactor2 );
        result.AddLayer( Image3, true, Color3, LayerType3, LayerFactor3 );
        result.SetOffsetOfLastLayer( Image3, Image3OffsetFromLeft, Image3OffsetFromBottom );
        return result;
    }

    public static ManyLayerTexture CreateTriLayer( GameImage Image0, GameImage Image1, GameImage Image2,
        Color Color0, Color Color1, Color Color2,
        TextureLayerType LayerType0, TextureLayerType LayerType1, TextureLayerType LayerType2,
        float LayerFactor0, float LayerFactor1, float LayerFactor2,
        bool AllowPartialAlpha, bool IsMaterial )
    {
        ManyLayerTexture result = new ManyLayerTexture();
        result.SetOptions( AllowPartialAlpha, IsMaterial, false );
        result.AddLayer( Image0, true, Color0, LayerType0, LayerFactor0 );
        result.AddLayer( Image1, true, Color1, LayerType1, LayerFactor1 );
        result.AddLayer( Image2, true, Color2, LayerType2, LayerFactor2 );
        return result;
    }

    public static ManyLayerTexture CreateTriLayerMinusZero( GameImage Image0, GameImage Image1, GameImage Image2,
        Color Color1, Color Color2,
        TextureLayerType LayerType1, TextureLayerType LayerType2,
        float LayerFactor1, float LayerFactor2,
        bool AllowPartialAlpha, bool IsMaterial )
    {
        ManyLayerTexture result = new ManyLayerTexture();
        result.SetOptions( AllowPartialAlpha, IsMaterial, false );
        result.AddLayer( Image0, false, ColorMath.White, TextureLayerType.CopyOver, 0f );
        result.AddLayer( Image1, true, Color1, LayerType1, LayerFactor1 );
        result.AddLayer( Image2, true, Color2, LayerType2, LayerFactor2 );
        return result;
    }

    private void SetOptions( bool AllowPartialAlpha, bool IsMaterial, bool Compress )
    {
        this.allowPartialAlpha = AllowPartialAlpha;
        // Textures drawn on meshes get mipmaps, since they are shown scaled; GUI ones do not.
        this.isMaterial = IsMaterial;
        this.compress = Compress;
    }

    /// <summary>
    /// The stacked texture, or null while any of its images is still loading (loads are queued
    /// here) or if there are no images at all. A layer whose image failed to load is left out.
    /// </summary>
    public Texture2D FinalTexture
    {
        get
        {
            if ( this.finalTexture != null || this.layers.Count == 0 )
                return this.finalTexture;

            bool allReady = true;
            for ( int i = 0; i < this.layers.Count; i++ )
            {
                GameImage image = this.layers[i].Image;
                if ( !image.IsTextureReady && !image.HasFailedToLoad )
                {
                    image.CheckIfNeedsToLoad();
                    allReady = false;
                }
            }
            if ( !allReady || !this.layers[0].Image.IsTextureReady )
                return null;

            Texture2D bottom = this.layers[0].Image.GetTexture();
            Texture2D result = new Texture2D( bottom.width, bottom.height, TextureFormat.ARGB32, this.isMaterial );
            Color[] clear = new Color[bottom.width * bottom.height];
            result.SetPixels( clear );
            result.Apply();

            for ( int i = 0; i < this.layers.Count; i++ )
            {
                Layer layer = this.layers[i];
                if ( !layer.Image.IsTextureReady ) continue;
                Texture2D source = layer.Image.GetTexture();
                int offsetFromLeft = layer.HasOffset ? layer.OffsetFromLeft : 0;
                int offsetFromBottom = layer.HasOffset ? layer.OffsetFromBottom : result.height - source.height;

                ColorMath.LayerTextureIntoTexture( source, result, TextureLayerType.CopyOver, 0f, this.allowPartialAlpha, offsetFromLeft, offsetFromBottom, false );
                if ( layer.HasMask )
                {
                    Texture2D mask = ColorMath.CreateTextureColorMask( source, layer.Color, false );
                    ColorMath.LayerTextureIntoTexture( mask, result, layer.LayerType, layer.LayerFactor, this.allowPartialAlpha, offsetFromLeft, offsetFromBottom, false );
                    Object.Destroy( mask );
                }
            }
            if ( this.compress )
                result.Compress( true );
            this.finalTexture = result;
            return this.finalTexture;
        }
    }
}
