/*
 * Sprite drawing at three levels of detail. Every method takes both a GameImageID and the
 * IGameImage itself, plus shader, transform, colour and hue shift.
 */
using UnityEngine;
using Zenmevel.Universal;

public interface ISpriteDrawer
{
    void SetUVUseTypeNone( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor, float HueShift );
    /// <summary>
    /// Adds FlipX, FlipY and an IZenmevelSkews to the plain form's parameters.
    /// </summary>
    void SetUVUseTypeBasic( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews BasicSkews, float HueShift );
    /// <summary>
    /// Adds explicit draw width and height, UV coordinates and a TileType on top of the basic form.
    /// </summary>
    void SetUVUseTypeExtended( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews BasicSkews, float DrawWidth, float DrawHeight, float UVX, float UVY, float HueShift, TileType TileType );
}
