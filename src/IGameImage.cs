/*
 * An image contract that hands out both a Material per FinalShaderType, with a flag for immediate
 * drawing, and a raw Texture2D. It reports load state through three separate members, alongside
 * sprite dimensions, wrap mode and texture scale.
 */
using UnityEngine;
using Zenmevel.Universal;

public interface IGameImage
{
    int ID { get; }

    Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw );
    Texture2D GetTexture();

    bool CheckIfNeedsToLoad();

    /// <summary>
    /// Only this flag, the two sorting flags and TextureScale have setters; every other property is
    /// read-only through the interface.
    /// </summary>
    bool IsImmuneToOverallRotations { get; set; }

    bool HasFailedToLoad { get; }

    bool IsTextureReady { get; }

    bool ShouldSkipSortingBasedOnShader { get; set; }
    bool ShouldInvertSortingBasedOnDrawOrder { get; set; }
    
    int DesiredImageSize { get; }

    int SpriteWidth { get; }
    int SpriteHalfWidth { get; }
    int SpriteHeight { get; }
    int SpriteHalfHeight { get; }

    string ImageDisplayName { get; }

    void TryToRepairMissingTexture();
    void UnloadTexture();
    
    TextureWrapMode WrapMode { get; }

    bool UseTextureScale { get; }
    float TextureScale { get; set; }
}
