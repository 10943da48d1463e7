/*
 * Converts draw requests for sprites, lines, text and GUI textures into either sprite entries for
 * a draw layer or immediate IMGUI calls. The sprite and line methods share one pipeline: subtract
 * the viewport for game-unit input, apply the optional render scale, cull results that are
 * off-screen or too small, flip Y from top-down screen space to bottom-up using ActualHeight, add
 * the platform half-pixel offset, rotate, and pass position, rotation and scale to an
 * ISpriteDrawer taken from the layer. The GUI methods draw only during the last OnGUI call before
 * a repaint, while the delayed-text methods measure, anchor and queue text through DelayedGUIText.
 * Reset should run before a frame's drawing so that the copied ActualHeight matches the game,
 * because culling reads Game.Instance directly while Y flipping uses this copy.
 */
using System;
using System.Linq;

using System.IO;

using UnityEngine;

/// <summary>
/// Settings on an instance (diffuse offset, render scale, hue shift, skip threshold) apply to every
/// later draw call until they are changed. The static line image is shared by all instances.
/// </summary>
public class UnityRenderer {
    /// <summary>
    /// Loaded lazily as "Line" with repeat wrapping by the first line method that needs it. It is
    /// used whenever DrawLineAngled gets no overriding image, and always by the horizontal and
    /// vertical line methods.
    /// </summary>
    public static IGameImage lineImage = null;

    /// <summary>
    /// When set, a shader that resolves to DontDrawAtAll writes a silent debug log entry before the
    /// method returns.
    /// </summary>
    public static bool Debug_DrawImage = false;
    public static bool Debug_DrawImage_DebugTextOnly = false;
    public static int Debug_NumberOfDrawImageCallsLastCycle = 0;
    public static int Debug_NumberOfDrawImageCallsToHonorThisCycle = 0;
    public static int Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;
    public static bool Debug_DisableCulling = false;
    public static int Debug_LastDebugDrawnIndex = -1;

    /// <summary>
    /// Subtracted through ColorMath.SubtractColors from every sprite, line and GUI text colour
    /// while UseDiffuseOffset is true. The default of black leaves colours unchanged.
    /// </summary>
    public Color DiffuseOffsets = Color.black;
    public bool UseDiffuseOffset = false;
    /// <summary>
    /// When false, the image and line methods return before queueing anything, and the GUI image
    /// and texture methods draw nothing. The GUI text methods ignore it.
    /// </summary>
    public bool ActuallyDrawImages = true;
    /// <summary>
    /// Copied from the game in Reset and used only to flip Y into bottom-up coordinates. For
    /// example, with 768, an upper-left sprite at Y 100 with half height 16 gets pos.y = 768 - 100
    /// - 32 = 636.
    /// </summary>
    public int ActualHeight = 0;
    /// <summary>
    /// Stays 0 except on the Windows player, editor and web player, where the constructor sets 0.5.
    /// It is added to x and y of every queued position.
    /// </summary>
    private float platformPixelOffset = 0f;
    /// <summary>
    /// Passed unchanged to every drawer call and kept until a caller changes it.
    /// </summary>
    public float NextHueShift = 0f;

    /// <summary>
    /// When true, sprite and line positions and sizes are multiplied by RenderScale, with positions
    /// shrinking toward the screen's top-left origin.
    /// </summary>
    public bool UseRenderScale = false;
    public float RenderScale = 1f;
    /// <summary>
    /// Only the full DrawImage overload reads the multiplier. It scales how far the effective scale
    /// moves away from 1.
    /// </summary>
    public bool UseRenderScaleMultiplier = false;
    public float RenderScaleMMultiplier = 1f;
    /// <summary>
    /// Minimum half width and half height, in screen pixels after scaling, for the full DrawImage
    /// overload to draw. That overload puts it back to 1 as it returns from most of its checks, so
    /// a caller sets it just before the call it should affect.
    /// </summary>
    public float NextSkipIfSmallerThan = 1f;

    /// <summary>
    /// One GUIContent reused by every measuring method. Each measurement overwrites its text, so
    /// the object holds only the most recently measured string.
    /// </summary>
    private GUIContent measurementContent = new GUIContent();
    public bool IsFarZoom = false;

    /// <summary>
    /// Chooses the half-pixel offset once, based on the platform the application is running on.
    /// </summary>
    public UnityRenderer() {
        switch (Application.platform) {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsWebPlayer:
                platformPixelOffset = .5f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Refreshes the values copied from the game. Until this runs, ActualHeight is 0 and every
    /// sprite's Y flip is computed against 0.
    /// </summary>
    public void Reset() {
        ActualHeight = Game.Instance.ActualHeight;
        IsFarZoom = Game.Instance.GetIsFarZoom();
    }
    
    /// <summary>
    /// The shorter overloads forward to the full DrawImage with a white tint where no colour is
    /// given, no flips, zero UV and draw sizes, and UVUseType.None.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, DrawFrom DrawFrom, DrawLayer Layer) {
        return DrawImage(Img, X, Y, Color.white, ShaderType.Normal, 0f, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }
    
    public bool DrawImage(IGameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom, DrawLayer Layer) {
        return DrawImage(Img, X, Y, Color.white, ShaderType, RotationDegrees, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }
    
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom, DrawLayer Layer) {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer) {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, FlipX, FlipY, 0f, 0f, 0f, 0f, SkipEffectivePositioning, UVUseType.None, DrawFrom, Layer);
    }
    
    /// <summary>
    /// Returns false when nothing is queued, and true when a sprite is queued or when the shader
    /// resolves to DontDrawAtAll, which counts as handled. UVX, UVY, DrawWidth and DrawHeight
    /// matter only for the Extended UV types.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, DrawLayer Layer) {
        if (Img == null) {
            NextSkipIfSmallerThan = 1f;
            return false;
        }
        // An image that still needs to load is skipped for this call rather than drawn blank.
        if (Img.CheckIfNeedsToLoad()) {
            NextSkipIfSmallerThan = 1f;
            return false;
        }
        if (!this.ActuallyDrawImages) {
            NextSkipIfSmallerThan = 1f;
            return false;
        }
        FinalShaderType finalShader = GameImage.GetFinalShaderType(ShaderType);
        if (finalShader == FinalShaderType.DontDrawAtAll) {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog(
                    "DrawImage:1g",
                    Verbosity.Silent
                );
            // The DontDrawAtAll case returns before any positioning, so it also bypasses the
            // culling and size checks.
            NextSkipIfSmallerThan = 1f;
            return true;
        }
        // Only the game-unit modes are made relative to the viewport. CenterScreen and any other
        // mode are taken as screen pixels already.
        switch (DrawFrom) {
            case global::DrawFrom.UpperLeftGameUnits:
            case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
            default:
                break;
        }

        if (UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);
        // The alpha test runs after the diffuse offset is subtracted, so an offset with alpha can
        // be enough to skip a draw.
        if (DiffuseColor.a <= 0.01f) return false;

        //rotations are clockwise. so if we are rotating by -90, add 360 so that we go untilt he sprite is rotated 270 degrees in the clockwise direction
        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        // Only one correction is applied: -90 becomes 270 and 450 becomes 90. An angle of exactly
        // 360 is left as 360.
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        Vector3 scaleVector;
        float renderScale = 1.0f;
        if (UseRenderScale) {
            renderScale = this.RenderScale;
            if (UseRenderScaleMultiplier)
                renderScale = 1.0f - ((1.0f-renderScale) * RenderScaleMMultiplier);
            // The position is rounded to whole pixels after scaling. For example, X 101 at scale
            // 0.9 gives 90.9, which becomes 91.
            X = Mathf.RoundToInt(X * renderScale);
            Y = Mathf.RoundToInt(Y * renderScale);
            scaleVector = new Vector3(renderScale, renderScale, 1);
        } else {
            scaleVector = new Vector3(1, 1, 1);
        }
        // Half sizes are used throughout, so the full width is 2 * spriteHalfWidth in every bound
        // and position below.
        float spriteHalfHeight = Img.SpriteHalfHeight;
        float spriteHalfWidth = Img.SpriteHalfWidth;
        if (UseRenderScale) {
            spriteHalfHeight *= renderScale;
            spriteHalfWidth *= renderScale;
        }

        //if its too small, then dont bother. small values will fail gracefully, but the image may be so tiny to render, that its not worth the gpu power
        if (spriteHalfHeight < this.NextSkipIfSmallerThan || spriteHalfWidth < this.NextSkipIfSmallerThan) {
            NextSkipIfSmallerThan = 1f;
            return false;
        }

        // For tiled drawing, the requested DrawHeight replaces the sprite's height after the size
        // test, so culling and placement use the tiled area's height while the width stays the
        // sprite's.
        if (UVUseType == UVUseType.ExtendedTiled) {
            spriteHalfHeight = DrawHeight / 2;
            if (UseRenderScale)
                spriteHalfHeight *= renderScale;
        }

        float fx = 0f;
        float fy = 0f;
        // fx and fy are the top-left corner in top-down screen pixels, which is the space the
        // visibility test below uses.
        switch (DrawFrom) {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                fx = X - spriteHalfWidth;
                fy = Y - spriteHalfHeight;
                break;
            case global::DrawFrom.UpperLeftGameUnits:
            default://its already in the right place
                fx = X;
                fy = Y;
                break;
        }

        float fMaxX = fx + spriteHalfWidth + spriteHalfWidth;
        float fMaxY = fy + spriteHalfHeight + spriteHalfHeight;
        // A sprite is culled only when its rectangle lies entirely off one side of the screen. For
        // example, fx = -40 with a half width of 16 gives fMaxX = -8, so it is skipped.
        if (fMaxX < 0 || fMaxY < 0 || fx > Game.Instance.ActualWidth || fy > Game.Instance.ActualHeight) {
            NextSkipIfSmallerThan = 1f;
            return false;
        }

        Vector3 pos;
        // pos is the bottom-left corner in bottom-up coordinates. For a centred sprite at Y 300
        // with half height 16 and ActualHeight 768, pos.y = 768 - 300 - 16 = 452, which is the
        // bottom edge of the span 436 to 468 from the top.
        switch (DrawFrom) {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                pos = new Vector3(X - spriteHalfWidth,
                      this.ActualHeight - Y - spriteHalfHeight,
                      1);
                break;
            case global::DrawFrom.UpperLeftGameUnits:
            default:
                pos = new Vector3((float)X,
                      this.ActualHeight - Y - (spriteHalfHeight + spriteHalfHeight),
                      1);
                break;
        }

        //it is easier to offset it by half a pixel itself here, rather than return a new Vector3 class
        //each time to GetPosition() (called from Renderer.Render() while we are setting the vertices of the quad)
        //we are really only setting up the position once per assembly though, so thats likely faster in the long run
        //if we don't do this offset,  you get a line of blurriness to the right and bottom, instead of left and top
        pos.x += platformPixelOffset;
        pos.y += platformPixelOffset;

        var layer = DelayedRenderer.GetDrawLayer(Layer);
        Quaternion rotation = Quaternion.identity;
        // Angles are negated because rotation about +Z in this Y-up space turns counterclockwise,
        // while callers pass clockwise degrees. The pivot is the sprite's centre, so pos moves to
        // where the rotated bottom-left corner lands.
        if (RotationDegrees > 0f) {
            //positive is clockwise rotation
            RotationDegrees = -RotationDegrees;

            rotation = RotateAround(
                    new Vector3(pos.x + spriteHalfWidth, pos.y + spriteHalfHeight, pos.z),
                    ref pos,//this takes in as a ref to set the pos back to something new
                    new Vector3(0, 0, 1),
                    ref RotationDegrees
                );
        }

        // When the layer is not BySeries, each call takes its own drawer from the layer through
        // GetNextFreeDelayedRenderer. Otherwise the layer itself receives the sprite.
        ISpriteDrawer whichRenderer = layer;
        if (!layer.BySeries)
            whichRenderer = layer.GetNextFreeDelayedRenderer();
        // The two Extended cases differ only in TileType: XY tiles the image across DrawWidth by
        // DrawHeight, while None stretches it. Every case passes a null mask.
        switch (UVUseType) {
            case UVUseType.None:
                whichRenderer.SetUVUseTypeNone(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    scaleVector,
                    DiffuseColor,
                    NextHueShift
                );
                break;
            case UVUseType.Basic:
                whichRenderer.SetUVUseTypeBasic(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    scaleVector,
                    DiffuseColor,
                    FlipX,
                    FlipY,
                    null, //mask
                    NextHueShift
                );
                break;
            case UVUseType.ExtendedTiled:
                whichRenderer.SetUVUseTypeExtended(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    scaleVector,
                    DiffuseColor,
                    FlipX,
                    FlipY,
                    null,//mask
                    DrawWidth,
                    DrawHeight,
                    UVX,
                    UVY,
                    NextHueShift,
                    TileType.XY
                );
                break;
            case UVUseType.ExtendedStretched:
                whichRenderer.SetUVUseTypeExtended(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    scaleVector,
                    DiffuseColor,
                    FlipX,
                    FlipY,
                    null,//mask
                    DrawWidth,
                    DrawHeight,
                    UVX,
                    UVY,
                    NextHueShift,
                    TileType.None
                );
                break;
        }
        NextSkipIfSmallerThan = 1f;
        return true;
    }

    /// <summary>
    /// Rotates position about point by angle degrees around axis, writes the result back through
    /// the ref, and returns the quaternion used. With point (10,10), position (0,0) and angle -90
    /// about Z, the offset (-10,-10) becomes (-10,10), so position ends at (0,20).
    /// </summary>
    private Quaternion RotateAround(Vector3 point, ref Vector3 position, Vector3 axis, ref float angle) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        Vector3 offset = position - point;
        offset = q * offset;
        position = point + offset;
        return q;
    }

    //this is a shortcut, but where the image renderer centers itself on the gamepoint, rather than the upper left corner
    public bool DrawImageScaled(IGameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float Rotation, float Scale, DrawFrom DrawFrom, DrawLayer Layer) {
        return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, Rotation, Scale, false, DrawFrom, Layer);
    }

    /// <summary>
    /// Differs from DrawImage in that Scale multiplies both the half sizes used for culling and the
    /// quad's scale. It also has no NextSkipIfSmallerThan test, no render-scale multiplier and only
    /// UVUseType.None, and it does not reset the skip threshold.
    /// </summary>
    public bool DrawImageScaled(IGameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer) {
        if (ChatPopup.Instance.ShouldBeDrawnNextGUIFrame) {
        }
        if (Img == null)
            return false;
        if (Img.CheckIfNeedsToLoad())
            return false;
        if (!this.ActuallyDrawImages)
            return false;
        FinalShaderType finalShader = GameImage.GetFinalShaderType(ShaderType);
        if (finalShader == FinalShaderType.DontDrawAtAll) {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog(
                    "DrawImage:1g",
                    Verbosity.Silent
                );
            return true;
        }
        switch (DrawFrom) {
            case global::DrawFrom.UpperLeftGameUnits:
            case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
            default:
                break;
        }

        if (UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);
        if (DiffuseColor.a <= 0.01f) return false;

        //rotations are clockwise. so if we are rotating by -90, add 360 so that we go untilt he sprite is rotated 270 degrees in the clockwise direction
        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        // With a half width of 16, Scale 2 and RenderScale 0.5, the half width used for bounds is
        // 16 and the quad scale is 1.
        float spriteHalfWidth = Img.SpriteHalfWidth * Scale;
        float spriteHalfHeight = Img.SpriteHalfHeight * Scale;
        Vector3 scaleVector;
        if (UseRenderScale) {
            spriteHalfWidth *= RenderScale;
            spriteHalfHeight *= RenderScale;
            // Although X and Y are floats here, render scaling still rounds them to whole pixels.
            X = Mathf.RoundToInt(X * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
            scaleVector = new Vector3(RenderScale * Scale, RenderScale * Scale, 1);
        } else {
            scaleVector = new Vector3(Scale, Scale, 1);
        }

        float fx = 0f;
        float fy = 0f;
        switch (DrawFrom) {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                fx = X - spriteHalfWidth;
                fy = Y - spriteHalfHeight;
                break;
            case global::DrawFrom.UpperLeftGameUnits:
            default://its already in the right place
                fx = X;
                fy = Y;
                break;
        }
        float fMaxX = fx + spriteHalfWidth + spriteHalfWidth;
        float fMaxY = fy + spriteHalfHeight + spriteHalfHeight;
        // The same whole-rectangle-off-screen test as DrawImage, computed with the scaled half
        // sizes.
        if (fMaxX < 0 || fMaxY < 0 || fx > Game.Instance.ActualWidth || fy > Game.Instance.ActualHeight)
            return false;

        Vector3 pos;
        switch (DrawFrom) {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                pos = new Vector3(X - spriteHalfWidth,
                      this.ActualHeight - Y - spriteHalfHeight,
                      1);
                break;
            case global::DrawFrom.UpperLeftGameUnits:
            default:
                pos = new Vector3(X,
                      this.ActualHeight - Y - (spriteHalfHeight + spriteHalfHeight),
                      1);
                break;
        }

        //it is easier to offset it by half a pixel itself here, rather than return a new Vector3 class
        //each time to GetPosition() (called from Renderer.Render() while we are setting the vertices of the quad)
        //we are really only setting up the position once per assembly though, so thats likely faster in the long run
        //if we don't do this offset,  you get a line of blurriness to the right and bottom, instead of left and top
        pos.x += platformPixelOffset;
        pos.y += platformPixelOffset;

        Quaternion rotation = Quaternion.identity;
        if (RotationDegrees > 0f) {
            //positive is clockwise rotation
            RotationDegrees = -RotationDegrees;
            rotation = RotateAround(
                    new Vector3(pos.x + spriteHalfWidth, pos.y + spriteHalfHeight, pos.z),
                    ref pos,//this takes in as a ref to set the pos back to something new
                    new Vector3(0, 0, 1),
                    ref RotationDegrees
                );
        }
        // The layer is fetched only after positioning, but drawer selection follows the same
        // BySeries rule as DrawImage.
        var layer = DelayedRenderer.GetDrawLayer(Layer);
        ISpriteDrawer whichRenderer = layer;
        if (!layer.BySeries)
            whichRenderer = layer.GetNextFreeDelayedRenderer();
        whichRenderer.SetUVUseTypeNone(
            Img.ID,
            Img,
            finalShader,
            pos,
            rotation,
            scaleVector,
            DiffuseColor,
            NextHueShift
        );
        
        return true;
    }
    
    /// <summary>
    /// Draws immediately through IMGUI, but only on the last OnGUI call before the actual repaint,
    /// so layout and earlier passes draw nothing. It always returns 0.
    /// </summary>
    public int DrawGUIText(string Text, int X, int Y, float Width, float Height, Color C, FontType Type) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return 0;

        if (this.UseDiffuseOffset)
            C = ColorMath.SubtractColors(C, this.DiffuseOffsets);

        GUIStyle style = GetGUIStyle(Type);
        // This sets the colour on the shared style object that GetGUIStyle returns, so the colour
        // stays on that style for any later user until it is set again.
        style.normal.textColor = C;
        // The rectangle is one pixel larger than requested in each direction.
        GUI.Label(new Rect(X, Y, Width + 1, Height + 1), Text, style);

        return 0;
    }
    
    /// <summary>
    /// Draws a box behind measured text. GUIStyleIndex must be a valid index into the current
    /// skin's customStyles array.
    /// </summary>
    public int DrawGUITextWithBox(string Text, int X, int Y, int MaxWidth, Color C, FontType Type, int GUIStyleIndex) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return 0;

        if (this.UseDiffuseOffset)
            C = ColorMath.SubtractColors(C, this.DiffuseOffsets);

        ZenmevelSize Measurement = MeasureGUIText(Text, MaxWidth, Type);

        // The box adds 4 pixels on the left and right and 2 above. With text measured at 100 by 18
        // at (50,60), the box spans x 46 to 154 and y 58 to 78.
        GUI.Box(new Rect(X - 4, Y - 2, Measurement.Width + 8, Measurement.Height + 2),
                "",
                MainCameraLogic.Instance.CurrentSkin.customStyles[GUIStyleIndex]);

        GUIStyle style = GetGUIStyle(Type);
        style.normal.textColor = C;
        GUI.Label(new Rect(X, Y, Measurement.Width + 1, Measurement.Height + 1), Text, style);

        return 0;
    }

    /// <summary>
    /// If the texture is not loaded yet, it is queued for loading unless an earlier load failed,
    /// and nothing is drawn on this pass. A loaded texture is drawn at its own pixel size.
    /// </summary>
    public void DrawGUIImage(GameImage Image, float X, float Y) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Image == null) return;
        if (Image.Texture == null) {
            if (!Image.FailedToLoad)
                Image.QueueForLoading();
            return;
        }
        if (!this.ActuallyDrawImages)
            return;
        if (Image.Texture.width <= 0 || Image.Texture.height <= 0) return;
        GUI.DrawTexture(new Rect(X, Y, (float)Image.Texture.width, (float)Image.Texture.height), Image.Texture);
    }
    
    /// <summary>
    /// The same loading and guard rules as the native-size overload, with the texture stretched to
    /// R. A zero or negative size skips the draw.
    /// </summary>
    public void DrawGUIImage(GameImage Image, Rect R) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Image == null) return;
        if (Image.Texture == null) {
            if (!Image.FailedToLoad)
                Image.QueueForLoading();
            return;
        }
        if (!this.ActuallyDrawImages)
            return;
        if (R.width <= 0 || R.height <= 0) return;
        GUI.DrawTexture(R, Image.Texture);
    }
    
    /// <summary>
    /// Same as the Rect overload, but passes the scale mode and alpha blending through to
    /// GUI.DrawTexture.
    /// </summary>
    public void DrawGUIImage(GameImage Image, Rect R, ScaleMode Scale, bool AlphaBlend = true) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Image == null) return;
        if (Image.Texture == null) {
            if (!Image.FailedToLoad)
                Image.QueueForLoading();
            return;
        }
        if (!this.ActuallyDrawImages)
            return;
        if (R.width <= 0 || R.height <= 0) return;
        GUI.DrawTexture(R, Image.Texture, Scale, AlphaBlend);
    }

    /// <summary>
    /// A raw-texture version of DrawGUIImage that has no loading step. A null texture or one with
    /// no size draws nothing.
    /// </summary>
    public void DrawGUITexture(Texture2D Texture, float X, float Y) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Texture == null) return;
        if (!this.ActuallyDrawImages)
            return;
        if (Texture.width <= 0 || Texture.height <= 0) return;
        GUI.DrawTexture(new Rect(X, Y, (float)Texture.width, (float)Texture.height), Texture);
    }
    
    /// <summary>
    /// Draws the raw texture stretched to R, skipping rectangles with no width or height.
    /// </summary>
    public void DrawGUITexture(Texture2D Texture, Rect R) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Texture == null) return;
        if (!this.ActuallyDrawImages)
            return;
        if (R.width <= 0 || R.height <= 0) return;
        GUI.DrawTexture(R, Texture);
    }
    
    /// <summary>
    /// Same as the Rect overload, with the scale mode and alpha blending passed through.
    /// </summary>
    public void DrawGUITexture(Texture2D Texture, Rect R, ScaleMode Scale, bool AlphaBlend) {
        if (!Game.IsLastOnGUICallBeforeActualRepaint)
            return;
        if (Texture == null) return;
        if (!this.ActuallyDrawImages)
            return;
        if (R.width <= 0 || R.height <= 0) return;
        GUI.DrawTexture(R, Texture, Scale, AlphaBlend);
    }

    /// <summary>
    /// Maps each FontType to a style instance held by MainCameraLogic.Instance. Any value not
    /// listed gives null. The returned object is shared, not copied, so changes made by callers
    /// persist.
    /// </summary>
    public static GUIStyle GetGUIStyle(FontType Type) {
        GUIStyle style = null;
        switch (Type) {
            case FontType.LightNormal:
                style = MainCameraLogic.Instance.StyleLightNormal;
                break;
            case FontType.LightNormalNowrap:
                style = MainCameraLogic.Instance.StyleLightNormalNowrap;
                break;
            case FontType.LightSmall:
                style = MainCameraLogic.Instance.StyleLightSmall;
                break;
            case FontType.BlackSemiSmall:
                style = MainCameraLogic.Instance.StyleBlackSemiSmall;
                break;
            case FontType.BlackSmall:
                style = MainCameraLogic.Instance.StyleBlackSmall;
                break;
            case FontType.BlackBig:
                style = MainCameraLogic.Instance.StyleBlackBig;
                break;
            case FontType.ChatText:
                style = MainCameraLogic.Instance.StyleChatText;
                break;
            case FontType.MediumBold:
                style = MainCameraLogic.Instance.StyleMediumBold;
                break;
            case FontType.MediumInfo:
                style = MainCameraLogic.Instance.StyleMediumInfo;
                break;
            case FontType.MediumSmallerInfo:
                style = MainCameraLogic.Instance.StyleMediumSmallerInfo;
                break;
            case FontType.MediumTooltip:
                style = MainCameraLogic.Instance.StyleMediumTooltip;
                break;
            case FontType.Normal:
                style = MainCameraLogic.Instance.StyleNormal;
                break;
            case FontType.NormalSmaller:
                style = MainCameraLogic.Instance.StyleNormalSmaller;
                break;
            case FontType.SemiMiniscule:
                style = MainCameraLogic.Instance.StyleSemiMiniscule;
                break;
            case FontType.SmallBold:
                style = MainCameraLogic.Instance.StyleSmallBold;
                break;
            case FontType.SmallInfo:
                style = MainCameraLogic.Instance.StyleSmallInfo;
                break;
            case FontType.TinyBold:
                style = MainCameraLogic.Instance.StyleTinyBold;
                break;
            case FontType.IngameOverlay:
                style = MainCameraLogic.Instance.StyleIngameOverlay;
                break;
            case FontType.WinLossGiant:
                style = MainCameraLogic.Instance.StyleWinLossGiant;
                break;
            case FontType.TinyTiny:
                style = MainCameraLogic.Instance.StyleTinyTiny;
                break;
        }
        return style;
    }
    /// <summary>
    /// Measures the text as one unwrapped line and rounds each dimension up to whole pixels. A null
    /// style gives a size of 0 by 0.
    /// </summary>
    public ZenmevelSize MeasureGUIText(string Text, FontType Type) {
        GUIStyle style = GetGUIStyle(Type);
        if (style != null) {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(this.measurementContent);
            return ZenmevelSize.Create(Mathf.CeilToInt(Size.x), Mathf.CeilToInt(Size.y));
        } else
            return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    /// If the text is wider than MaxWidth and MaxWidth is positive, the width is clamped and the
    /// height becomes the wrapped height from CalcHeight. For example, text 300 wide with MaxWidth
    /// 200 reports width 200 and the height of the wrapped lines. A MaxWidth of zero or less means
    /// no limit.
    /// </summary>
    public ZenmevelSize MeasureGUIText(string Text, int MaxWidth, FontType Type) {
        GUIStyle style = GetGUIStyle(Type);
        if (style != null) {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(this.measurementContent);
            if (Size.x > MaxWidth && MaxWidth > 0) {
                Size.x = MaxWidth;
                Size.y = style.CalcHeight(this.measurementContent, (float)MaxWidth);
            }
            return ZenmevelSize.Create(Mathf.CeilToInt(Size.x), Mathf.CeilToInt(Size.y));
        } else
            return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    /// Measures with the current skin's button style and returns the raw floating-point size
    /// without rounding.
    /// </summary>
    public Vector2 MeasureButtonText(string Text) {
        GUIStyle style = GUI.skin.button;
        if (style != null) {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(this.measurementContent);
            return Size;
        } else {
            Vector2 V;
            V.x = 0f;
            V.y = 0f;
            return V;
        }
    }
    
    /// <summary>
    /// Game-unit input is turned into screen pixels by PointToCursor. The fixed margins keep text
    /// starting up to 100 pixels left of or 40 above the screen. The 10000 size leaves the text
    /// area effectively unbounded, and style index -1 is passed.
    /// </summary>
    public void DrawDelayedGUIText(string Text, int X, int Y, Color DiffuseColor, FontType Type, DrawIn DrawIn) {
        if (DrawIn == global::DrawIn.GameUnits) {
            ZenmevelPoint point = Game.Instance.PointToCursor(X, Y);
            X = point.X;
            Y = point.Y;
        }
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -100 || Y < -40) return;
        DelayedGUIText delayed = DelayedGUIText.GetNextFree();
        delayed.SetTextToDisplay(Text, X, Y, 10000f, 10000f, DiffuseColor, Type, -1, false);
    }
    public void DrawDelayedGUIText(string Text, int X, int Y, float Width, float Height, Color DiffuseColor, FontType Type, DrawIn DrawIn) {
        DrawDelayedGUIText(Text, X, Y, Width, Height, DiffuseColor, Type, DrawIn, -1);
    }
    /// <summary>
    /// The culling margins come from the given Width and Height, so a label is kept while any part
    /// of its box could reach the screen.
    /// </summary>
    public void DrawDelayedGUIText(string Text, int X, int Y, float Width, float Height, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex) {

        if (DrawIn == global::DrawIn.GameUnits) {
            ZenmevelPoint point = Game.Instance.PointToCursor(X, Y);
            X = point.X;
            Y = point.Y;
        }
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Width || Y < -Height) return;
        DelayedGUIText delayed = DelayedGUIText.GetNextFree();
        delayed.SetTextToDisplay(Text, X, Y, Width, Height, DiffuseColor, Type, GUIStyleIndex, false);
    }

    public void DrawDelayedGUITextAutosized(string Text, int X, int Y, int MaxWidth, AnchorLocation Anchor, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex) {
        DrawDelayedGUITextAutosized(Text, X, Y, MaxWidth, Anchor, DiffuseColor, Type, DrawIn, GUIStyleIndex, false);
    }

    /// <summary>
    /// Measures the text first, then shifts the point so the anchor names where the point sits on
    /// the text box. For a 120 by 20 label anchored UpRight at (500,300), the label's top-left
    /// moves to (380,280). Down anchors leave Y unchanged, and Left anchors leave X unchanged.
    /// </summary>
    public void DrawDelayedGUITextAutosized(string Text, int X, int Y, int MaxWidth, AnchorLocation Anchor, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex, bool SuppressDrawingUnderMouse) {
        if (DrawIn == global::DrawIn.GameUnits) {
            ZenmevelPoint point = Game.Instance.PointToCursor(X, Y);
            X = point.X;
            Y = point.Y;
        }
        ZenmevelSize Size = MeasureGUIText(Text, MaxWidth, Type);
        switch (Anchor) {
            case AnchorLocation.Up:
            case AnchorLocation.UpLeft:
            case AnchorLocation.UpRight:
                Y -= Size.Height;
                break;
            case AnchorLocation.Center:
            case AnchorLocation.Left:
            case AnchorLocation.Right:
                // Integer division halves the size, so an odd height of 21 moves Y up by 10.
                Y -= Size.Height / 2;
                break;
        }
        switch (Anchor) {
            case AnchorLocation.Center:
            case AnchorLocation.Up:
            case AnchorLocation.Down:
                X -= Size.Width / 2;
                break;
            case AnchorLocation.Right:
            case AnchorLocation.UpRight:
            case AnchorLocation.DownRight:
                X -= Size.Width;
                break;
        }
        // After anchoring, culling uses the measured size as the margin on the left and top sides.
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Size.Width || Y < -Size.Height) return;
        DelayedGUIText delayed = DelayedGUIText.GetNextFree();
        delayed.SetTextToDisplay(Text, X, Y, Size.Width, Size.Height, DiffuseColor, Type, GUIStyleIndex, SuppressDrawingUnderMouse);
    }
    
    /// <summary>
    /// These overloads forward with no UV offsets, UVUseType.None and point flipping allowed. The
    /// first also uses the normal shader and the shared line image.
    /// </summary>
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer) {
        return DrawLineAngled(P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType.Normal, null, 0f, 0f, UVUseType.None, DrawIn, false, Layer);
    }

    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, GameImage OverridingImage, DrawIn DrawIn, DrawLayer Layer) {
        return DrawLineAngled(P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType, OverridingImage, 0f, 0f, UVUseType.None, DrawIn, false, Layer);
    }

    /// <summary>
    /// Draws a line as one quad anchored at the shifted start point. The image is scaled to the
    /// line's length and thickness and then rotated to the line's angle. It returns false when the
    /// image is unavailable, drawing is off, or the line is thinner than half a pixel or shorter
    /// than 5 pixels.
    /// </summary>
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, float UVX, float UVY, UVUseType UVUseType, DrawIn DrawIn, bool DisallowPointFlipping, DrawLayer Layer) {
        IGameImage Img;
        if (OverridingImage != null)
            Img = OverridingImage;
        else {
            if (lineImage == null)
                lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat);
            Img = lineImage;
        }
        if (Img == null)
            return false;
        if (Img.CheckIfNeedsToLoad())
            return false;
        if (!this.ActuallyDrawImages)
            return false;
        FinalShaderType finalShader = GameImage.GetFinalShaderType(ShaderType);
        if (DrawIn == global::DrawIn.GameUnits) {
            P1X -= Game.Instance.ViewportX;
            P1Y -= Game.Instance.ViewportY;
            P2X -= Game.Instance.ViewportX;
            P2Y -= Game.Instance.ViewportY;
        }

        // Without UseRenderScale, game-unit points are still multiplied by RenderScale while the
        // thickness is left as given.
        if (UseRenderScale) {
            FullThickness *= RenderScale;
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        } else if (DrawIn == global::DrawIn.GameUnits) {
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        }

        if (FullThickness < 0.5) return false; //if its too small, then dont bother. small values will fail gracefully, but the image may be so tiny to render, that its not worth the gpu power

        if (UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        float firstX, firstY;
        // Unless DisallowPointFlipping is set, the points are swapped whenever P1 is left of or
        // above P2 on either axis. For example, (0,0) to (10,0) becomes (10,0) to (0,0), so the
        // quad's anchor and angle follow the swapped order.
        if (!DisallowPointFlipping && (P1X < P2X || P1Y < P2Y)) {
            firstX = P2X;
            firstY = P2Y;
            P2X = P1X;
            P2Y = P1Y;
            P1X = firstX;
            P1Y = firstY;
        }
        // The length is measured after scaling and flipping. Lines under 5 pixels long are
        // dropped.
        float distance = (float)Mat.DistanceBetweenPointsD(P1X, P1Y, P2X, P2Y);
        if (distance < 5) return false; //if its too small, then dont bother

        float halfThickness = FullThickness / 2;
        float xDistance = P2X - P1X;
        float yDistance = P2Y - P1Y;
        float normalX, normalY, xPerpendicularX, xPerpendicularY;
        // Axis-aligned lines get a fixed positive offset along the other axis. Other lines use the
        // unit perpendicular (-dy/d, dx/d). For dx 6, dy 8, d 10 and a half thickness of 2, the
        // offset is (-1.6, 1.2).
        if (xDistance == 0) {
            normalX = halfThickness;
            normalY = 0;
        } else if (yDistance == 0) {
            normalX = 0;
            normalY = halfThickness;
        } else {
            xPerpendicularX = -(yDistance / distance);
            xPerpendicularY = xDistance / distance;

            normalX = halfThickness * xPerpendicularX;
            normalY = halfThickness * xPerpendicularY;
        }

        //now we shift the points appropriately
        P1X += normalX;
        P1Y += normalY;
        P2X += normalX;
        P2Y += normalY;

        float angleDegrees = (float)Mat.AngleBetweenPointsDegreesDouble(P1X, P1Y, P2X, P2Y);

        // This shader check comes after the geometry work and still reports true, like the other
        // draw methods.
        if (finalShader == FinalShaderType.DontDrawAtAll) {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog(
                    "DrawImage:1g",
                    Verbosity.Silent
                );
            return true;
        }

        Vector3 pos;
        // Unlike the sprite methods, no sprite height is subtracted. The quad is anchored directly
        // at the shifted P1 with only Y flipped.
        pos = new Vector3(P1X,
                      this.ActualHeight - P1Y,
                      1);

        //it is easier to offset it by half a pixel itself here, rather than return a new Vector3 class
        //each time to GetPosition() (called from Renderer.Render() while we are setting the vertices of the quad)
        //we are really only setting up the position once per assembly though, so thats likely faster in the long run
        //if we don't do this offset,  you get a line of blurriness to the right and bottom, instead of left and top
        pos.x += platformPixelOffset;
        pos.y += platformPixelOffset;

        Quaternion rotation = Quaternion.identity;
        angleDegrees = -angleDegrees;//positive is clockwise rotation, by the way
        // The pivot is pos itself, so pos does not move and only the returned quaternion is used.
        // The rotation is applied even when the angle is 0.
        rotation = RotateAround(
                new Vector3(pos.x, pos.y, pos.z),//doesn't matter if you make x = P1X,y = P1Y
                ref pos,//this takes in as a ref to set the pos back to something new
                new Vector3(0, 0, 1),
                ref angleDegrees
            );

        var layer = DelayedRenderer.GetDrawLayer(Layer);
        ISpriteDrawer whichRenderer = layer;
        if (!layer.BySeries)
            whichRenderer = layer.GetNextFreeDelayedRenderer();
        // Only None, ExtendedTiled and ExtendedStretched queue a quad. For None, a 4 by 4 line
        // image drawn 100 long and 2 thick gets scale (25, 0.5). Tiled keeps an x scale of 1 and
        // passes the length as the draw width, so the texture repeats along the line instead of
        // stretching.
        switch (UVUseType) {
            case UVUseType.None:
                float uvY = FullThickness / Img.SpriteHeight;
                whichRenderer.SetUVUseTypeNone(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    new Vector3(distance / Img.SpriteWidth, uvY, 1),
                    DiffuseColor,
                    NextHueShift
                );
                break;
            
            case UVUseType.ExtendedTiled:
                uvY = FullThickness / Img.SpriteHeight;
                whichRenderer.SetUVUseTypeExtended(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    new Vector3(1, uvY, 1),
                    DiffuseColor,
                    false,//flipx
                    false,//flipy
                    null,//mask
                    distance,
                    Img.SpriteHeight,//height
                    UVX,
                    UVY,
                    NextHueShift,
                    TileType.XY
                );
                break;
            case UVUseType.ExtendedStretched:
                // Stretched scales the quad the same way as None but goes through the extended
                // path with the sprite's own size as the draw area and TileType.XY.
                whichRenderer.SetUVUseTypeExtended(
                    Img.ID,
                    Img,
                    finalShader,
                    pos,
                    rotation,
                    new Vector3(distance / Img.SpriteWidth, FullThickness / Img.SpriteHeight, 1),
                    DiffuseColor,
                    false,//flipx
                    false,//flipy
                    null,//mask
                    Img.SpriteWidth,//width
                    Img.SpriteHeight,//height
                    UVX,
                    UVY,
                    NextHueShift,
                    TileType.XY
                );
                break;
        }
        return true;
    }

    /// <summary>
    /// Forwards with the normal shader.
    /// </summary>
    public bool DrawLineHorizontal(int X1, int X2, int Y, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer) {
        return DrawLineHorizontal(X1, X2, Y, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, Layer);
    }
    /// <summary>
    /// Draws a horizontal band centred on Y from X1 to X2, which assumes X1 is the left end. The
    /// quad's x scale is half the length, computed with a shift, so X1 100 and X2 301 give 100, and
    /// a reversed pair gives a negative scale.
    /// </summary>
    public bool DrawLineHorizontal(int X1, int X2, int Y, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, DrawLayer Layer) {
        if (lineImage == null)
            lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat);
        IGameImage Img = lineImage;
        if (Img == null)
            return false;
        if (Img.CheckIfNeedsToLoad())
            return false;
        if (!this.ActuallyDrawImages)
            return false;
        if (DrawIn == global::DrawIn.GameUnits) {
            X1 -= Game.Instance.ViewportX;
            X2 -= Game.Instance.ViewportX;
            Y -= Game.Instance.ViewportY;
        }

        // Without UseRenderScale, game-unit coordinates are still multiplied by RenderScale while
        // HalfThickness is left alone, as in the angled line method.
        if (UseRenderScale) {
            HalfThickness *= RenderScale;
            X1 = Mathf.RoundToInt(X1 * RenderScale);
            X2 = Mathf.RoundToInt(X2 * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
        } else if (DrawIn == global::DrawIn.GameUnits) {
            X1 = Mathf.RoundToInt(X1 * RenderScale);
            X2 = Mathf.RoundToInt(X2 * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
        }

        // Culling here is against Game.Instance.ViewportWidth and ViewportHeight rather than
        // ActualWidth and ActualHeight.
        if (X2 < 0 || Y + HalfThickness < 0 || X1 > Game.Instance.ViewportWidth || Y - HalfThickness > Game.Instance.ViewportHeight)
            return false;
        FinalShaderType finalShader = GameImage.GetFinalShaderType(ShaderType);

        if (UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        // The anchor is the band's bottom edge in bottom-up coordinates. For Y 200, a half
        // thickness of 2 and ActualHeight 768, pos.y is 566.
        Vector3 pos = new Vector3(X1,
                this.ActualHeight - Y - HalfThickness,
                1);

        //it is easier to offset it by half a pixel itself here, rather than return a new Vector3 class
        //each time to GetPosition() (called from Renderer.Render() while we are setting the vertices of the quad)
        //we are really only setting up the position once per assembly though, so thats likely faster in the long run
        //if we don't do this offset,  you get a line of blurriness to the right and bottom, instead of left and top
        pos.x += platformPixelOffset;
        pos.y += platformPixelOffset;

        // The shader check comes after culling, so a DontDrawAtAll line that is off-screen returns
        // false rather than true.
        if (finalShader == FinalShaderType.DontDrawAtAll) {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog(
                    "DrawImage:1g",
                    Verbosity.Silent
                );
            return true;
        }
        var layer = DelayedRenderer.GetDrawLayer(Layer);
        ISpriteDrawer whichRenderer = layer;
        if (!layer.BySeries)
            whichRenderer = layer.GetNextFreeDelayedRenderer();
        whichRenderer.SetUVUseTypeNone(
            Img.ID,
            Img,
            finalShader,
            pos,
            Quaternion.identity,
            new Vector3(((X2 - X1) >> 1), HalfThickness, 1),
            DiffuseColor,
            NextHueShift
        );
        return true;
    }
    
    /// <summary>
    /// Forwards with the normal shader.
    /// </summary>
    public bool DrawLineVertical(int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer) {
        return DrawLineVertical(X, Y1, Y2, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, Layer);
    }

    /// <summary>
    /// Draws a vertical band centred on X from Y1 down to Y2 in top-down coordinates, which assumes
    /// Y1 is the top end. The y scale is (Y2 - Y1) &gt;&gt; 1, so Y1 10 and Y2 111 give 50.
    /// </summary>
    public bool DrawLineVertical(int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, DrawLayer Layer) {
        if (lineImage == null)
            lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat);
        IGameImage Img = lineImage;
        if (Img == null)
            return false;
        if (Img.CheckIfNeedsToLoad())
            return false;
        if (!this.ActuallyDrawImages)
            return false;

        if (DrawIn == global::DrawIn.GameUnits) {
            X -= Game.Instance.ViewportX;
            Y1 -= Game.Instance.ViewportY;
            Y2 -= Game.Instance.ViewportY;
        }

        if (UseRenderScale) {
            HalfThickness *= RenderScale;
            X = Mathf.RoundToInt(X * RenderScale);
            Y1 = Mathf.RoundToInt(Y1 * RenderScale);
            Y2 = Mathf.RoundToInt(Y2 * RenderScale);
        } else if (DrawIn == global::DrawIn.GameUnits) {
            X = Mathf.RoundToInt(X * RenderScale);
            Y1 = Mathf.RoundToInt(Y1 * RenderScale);
            Y2 = Mathf.RoundToInt(Y2 * RenderScale);
        }

        // Culling treats Y2 as the bottom end and Y1 as the top end, and compares them against the
        // viewport size.
        if (X + HalfThickness < 0 || Y2 < 0 || X - HalfThickness > Game.Instance.ViewportWidth || Y1 > Game.Instance.ViewportHeight)
            return false;
        FinalShaderType finalShader = GameImage.GetFinalShaderType(ShaderType);

        if (UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        // Anchored at the band's left edge and its bottom end, which is Y2 flipped. With X 50, a
        // half thickness of 3, Y2 400 and ActualHeight 768, pos starts at (47, 368).
        Vector3 pos = new Vector3(X - HalfThickness,
                      this.ActualHeight - Y2,
                      1);

        //it is easier to offset it by half a pixel itself here, rather than return a new Vector3 class
        //each time to GetPosition() (called from Renderer.Render() while we are setting the vertices of the quad)
        //we are really only setting up the position once per assembly though, so thats likely faster in the long run
        //if we don't do this offset,  you get a line of blurriness to the right and bottom, instead of left and top
        pos.x += platformPixelOffset;
        pos.y += platformPixelOffset;

        if (finalShader == FinalShaderType.DontDrawAtAll) {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog(
                    "DrawImage:1g",
                    Verbosity.Silent
                );
            return true;
        }
        var layer = DelayedRenderer.GetDrawLayer(Layer);
        ISpriteDrawer whichRenderer = layer;
        if (!layer.BySeries)
            whichRenderer = layer.GetNextFreeDelayedRenderer();
        whichRenderer.SetUVUseTypeNone(
            Img.ID,
            Img,
            finalShader,
            pos,
            Quaternion.identity,
            new Vector3(HalfThickness, ((Y2 - Y1) >> 1), 1),
            DiffuseColor,
            NextHueShift
        );
        return true;
    }
}
