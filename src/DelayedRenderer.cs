/*
 * Queues sprite draws and replays them layer by layer, either immediately through
 * Graphics.DrawMeshNow or deferred through Graphics.DrawMesh. One of the SetUVUseType setters
 * fills each DelayedRenderer instance with the image, shader kind, transform, colour and UV
 * options. Render later turns that data into a pooled sprite mesh plus a material and issues the
 * draw. Static state is shared by all instances: per-layer DrawLayerData lists, per-blend-kind
 * material pools with cursors, the last-bound DrawMeshNow pass, the running z offset and per-frame
 * statistics counters. ResetUsage must run before a frame's draws are registered, since it creates
 * the layer lists and rewinds most pool cursors. RenderAll then walks layers from 1 upward,
 * drawing 9-part sprites, line batches, series, single renderers and texts in that order.
 */
using System;

using System.Collections.Generic;


using System.IO;



using UnityEngine;



public class DelayedRenderer : ISpriteDrawer
{
    /// <summary>
    /// Starting value of OuterCurrentZIndex when RenderAll runs in DrawMeshNow mode; each drawn
    /// layer then lowers it, so later layers get smaller z values.
    /// </summary>
    public const int MaxZIndexNow = 50000;

    /// <summary>
    /// Starting z offset for the deferred Graphics.DrawMesh pass, so the two passes begin from
    /// different depths (100000 here versus 50000).
    /// </summary>
    public const int MaxZIndexDelayed = 100000;


    private const int PREFER_DR_1 = -1;

    private const int PREFER_DR_2 = 1;

    private const int PREFER_NEITHER_DR = 0;



    /// <summary>
    /// Final tie-breaker in DelayedRendererSorterNormal. Render also compares it with
    /// UnityRenderer.Debug_LastDebugDrawnIndex to pick the single instance that gets debug logging
    /// and a white tint.
    /// </summary>
    public int DrawIndex = 1000000;



    /// <summary>
    /// Added to OuterCurrentZIndex to form the z of the draw matrix; e.g. an outer offset of 50000
    /// and a value of 3 give z = 50003. Reset returns it to 0.
    /// </summary>
    public int ZIndexInLayer = 0;



    /// <summary>
    /// One DrawLayerData per DrawLayer value, indexed by the enum's integer value, so any DrawLayer
    /// used must be below 100. Entries stay null until ResetUsage first runs, and GetDrawLayer and
    /// the Register methods index this array directly.
    /// </summary>
    public static DrawLayerData[] listsByDrawLayer = new DrawLayerData[100];


    /// <summary>
    /// Cursor into matNormalVectors: the index of the last material handed out this frame, or -1
    /// when none has been. Most pools below pair a cursor with a list in the same way.
    /// </summary>
    public static int CurrentMatNormalVectorsIndex = -1;

    public static List<Material> matNormalVectors = new List<Material>();


    public static int CurrentMatNormalImmediateIndex = -1;

    /// <summary>
    /// Each entry pairs the GameImageID it was last tagged with (left) and the material (right), so
    /// a pool can hand back a material already bound to that image this frame.
    /// </summary>
    public static List<RefPair<int, Material>> matNormalImmediates = new List<RefPair<int, Material>>();


    public static int CurrentMatNormalDelayedIndex = -1;

    public static List<RefPair<int, Material>> matNormalDelayeds = new List<RefPair<int, Material>>();


    public static int CurrentMatAdditiveIndex = -1;

    public static List<RefPair<int, Material>> matAdditives = new List<RefPair<int, Material>>();


    public static int CurrentMatExperimentalIndex = -1;

    public static List<RefPair<int, Material>> matExperimentals = new List<RefPair<int, Material>>();


    public static int CurrentMatAdditiveDoubleIndex = -1;

    public static List<RefPair<int, Material>> matAdditiveDoubles = new List<RefPair<int, Material>>();


    public static int CurrentMatInverseAdditiveIndex = -1;

    public static List<RefPair<int, Material>> matInverseAdditives = new List<RefPair<int, Material>>();


    public static int CurrentMatMultiplicativeIndex = -1;

    public static List<RefPair<int, Material>> matMultiplicatives = new List<RefPair<int, Material>>();


    public static int CurrentMatHSVIndex = -1;

    public static List<RefPair<int, Material>> matHSVs = new List<RefPair<int, Material>>();


    public static int CurrentMatHSVAdditiveIndex = -1;

    public static List<RefPair<int, Material>> matHSVAdditives = new List<RefPair<int, Material>>();


    public static int CurrentMatPartialBlendIndex = -1;

    public static List<RefPair<int, Material>> matPartialBlends = new List<RefPair<int, Material>>();




    /// <summary>
    /// Per-frame statistics. RenderAll zeroes the Indirect set at the start of a deferred pass and
    /// the Direct set at the start of a DrawMeshNow pass, and the draw paths increment them.
    /// </summary>
    public static int LastIndirect_Batches = 0;

    public static int LastIndirect_BatchItems = 0;

    public static int LastDirect_Batches = 0;

    public static int LastDirect_BatchItems = 0;



    public static int LastDirect_MaterialSetCount = 0;

    public static int LastDirect_RendererCount = 0;

    public static int LastIndirect_RendererCount = 0;



    public static int LastDirect_TextCount = 0;

    public static int LastIndirect_TextCount = 0;



    public static int LastExtraDrawCallCount = 0;



    /// <summary>
    /// Running z offset for the layer being drawn. RenderAll seeds it from MaxZIndexNow or
    /// MaxZIndexDelayed and lowers it after each layer; Render, texts and 9-part sprites add their
    /// own offsets to it.
    /// </summary>
    public static int OuterCurrentZIndex = 0;



    /// <summary>
    /// Image ID and shader kind of the pass last bound with SetPass in DrawMeshNow mode. The -1 ID
    /// means nothing is bound: it forces the next Render to rebind unless some image has ID -1.
    /// </summary>
    public static int LastGameImageIDForDrawMeshNow = -1;

    public static FinalShaderType LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;



    /// <summary>
    /// Copied from the image by each setter. When either renderer in a comparison has it set, the
    /// sorter does not compare shader kinds.
    /// </summary>
    private bool ShouldSkipSortingBasedOnShader = false;



    /// <summary>
    /// Copied from the image by each setter. When it is set on the first renderer of a comparison,
    /// draw order is compared descending instead of ascending.
    /// </summary>
    private bool ShouldInvertSortingBasedOnDrawOrder = false;



    /// <summary>
    /// Primary sort key, and the key for the DrawMeshNow pass-reuse check in Render.
    /// </summary>
    private int GameImageID;

    private IGameImage Image;

    /// <summary>
    /// The setters assign this only when the image is a GameImageIndexer and never clear it. A
    /// value left from an earlier use stays until Reset runs.
    /// </summary>
    public GameImageIndexer Indexer;

    /// <summary>
    /// Blend kind. It selects the material in Render, is the second sort key, and decides SetsHSV.
    /// </summary>
    private FinalShaderType FinalShaderType;

    /// <summary>
    /// Vertex colour for most shader kinds. For InverseAdditive, Render applies it as the material
    /// or property-block colour instead.
    /// </summary>
    private Color DiffuseColor;

    /// <summary>
    /// Skews handed to the sprite object in Basic and ExtendedTiled modes; the None path does not
    /// read them.
    /// </summary>
    private IZenmevelSkews BasicSkews;

    /// <summary>
    /// Chooses which sprite-object path Render takes: None, Basic or ExtendedTiled.
    /// </summary>
    private UVUseType UVUseType = UVUseType.None;



    private TileType TileType = TileType.XY;

    /// <summary>
    /// Mirror flags; SetUVUseTypeNone forces both to false.
    /// </summary>
    private bool FlipX = false;

    private bool FlipY = false;



    /// <summary>
    /// Draw size and UV origin used only in ExtendedTiled mode; they are passed straight to
    /// SpriteObjectExtended together with TileType.
    /// </summary>
    private float DrawWidth = 0f;

    private float DrawHeight = 0f;

    private float UVX = 0f;

    private float UVY = 0f;



    /// <summary>
    /// Transform fed to Matrix4x4.TRS in Render. Only the x and y of the position are used; z comes
    /// from the z offsets.
    /// </summary>
    private Vector3 BasePosition;

    private Quaternion BaseQuaternion;

    private Vector3 BaseScale;



    /// <summary>
    /// Passed as _HueShift, and only when SetsHSV is true (HSV and HSVAdditive shader kinds).
    /// </summary>
    private float HueShift;

    private bool SetsHSV;



    /// <summary>
    /// One property block shared by every instance for deferred draws. Render clears it before
    /// adding this instance's values, and passes it only when it added something.
    /// </summary>
    public static MaterialPropertyBlock ReusablePropertyBlock = new MaterialPropertyBlock();



    /// <summary>
    /// Prepares for a new frame. It creates any missing layer list (all 100 on the first call) or
    /// resets existing ones, and sets ten material pool cursors back to -1 so pooled materials are
    /// reused from slot 0. It also resets the 9-part sprite cursor and the sprite object lists.
    /// When the game setting asks for it, it destroys every pooled material so the pools refill
    /// from scratch.
    /// </summary>
    public static void ResetUsage()

    {

        DrawLayerData List;

        for( int i = 0; i < listsByDrawLayer.Length; i++ )

        {

            List = listsByDrawLayer[i];

            // Lists are built lazily on first use, so every slot is non-null after the first call;
            // later calls only reset the existing data.
            if( List == null)

                listsByDrawLayer[i] = List = new DrawLayerData( (DrawLayer)i );

            else

                List.Reset();

        }

        CurrentMatNormalVectorsIndex = -1;

        CurrentMatNormalImmediateIndex = -1;

        CurrentMatNormalDelayedIndex = -1;

        CurrentMatAdditiveIndex = -1;

        CurrentMatExperimentalIndex = -1;

        CurrentMatInverseAdditiveIndex = -1;

        CurrentMatMultiplicativeIndex = -1;

        CurrentMatHSVIndex = -1;

        CurrentMatHSVAdditiveIndex = -1;

        CurrentMatPartialBlendIndex = -1;



        Delayed9PartSprite.CurrentSprite9PartIndex = -1;

        SpriteObjectList.ResetAll();



        // After a pool is destroyed its list is empty, so the next GetNext call for that pool
        // always falls through to creating a fresh material.
        if( Game.Instance.GameSettings.DestroyMaterialsBetweenFrames )

        {

            DestroyMaterialsInListOldStyle( matNormalVectors );

            DestroyMaterialsInList( matNormalImmediates );

            DestroyMaterialsInList( matNormalDelayeds );

            DestroyMaterialsInList( matAdditives );

            DestroyMaterialsInList( matExperimentals );

            DestroyMaterialsInList( matAdditiveDoubles );

            DestroyMaterialsInList( matInverseAdditives );

            DestroyMaterialsInList( matMultiplicatives );

            DestroyMaterialsInList( matHSVs );

            DestroyMaterialsInList( matHSVAdditives );

            DestroyMaterialsInList( matPartialBlends );

        }

    }

    /// <summary>
    /// Walks backwards so RemoveAt always removes the last element and leaves unvisited indices
    /// unchanged. Each material is destroyed through Unity before its slot is dropped.
    /// </summary>
    private static void DestroyMaterialsInListOldStyle( System.Collections.Generic.List<Material> List )

    {

        for( int i = List.Count - 1; i >= 0; i-- )

        {

            UnityEngine.Object.Destroy( List[i] );

            List.RemoveAt( i );

        }

	}

    /// <summary>
    /// Same as the method above for the tagged pools; only the material half of each pair is
    /// destroyed.
    /// </summary>
    private static void DestroyMaterialsInList( System.Collections.Generic.List<RefPair<int, Material>> List )

    {

        for( int i = List.Count - 1; i >= 0; i-- )

        {

            UnityEngine.Object.Destroy( List[i].RightItem );

            List.RemoveAt( i );

        }

	}



    /// <summary>
    /// Hands out the next untextured normal-shader material, or null if ssNormal is missing. There
    /// is no image matching: each call takes a new slot, so N calls in a frame use N materials, and
    /// new ones are created only when the pool is shorter than N.
    /// </summary>
    public static Material GetNextMatNormalVectors()

    {

        if( Game.Instance.ssNormal == null )

            return null;



        CurrentMatNormalVectorsIndex++;

        // Slots below Count are materials kept from earlier frames.
        if( CurrentMatNormalVectorsIndex < matNormalVectors.Count )

            return matNormalVectors[CurrentMatNormalVectorsIndex];

        else

        {

            Material MatNormalVectors = new Material( Game.Instance.ssNormal );

            matNormalVectors.Add( MatNormalVectors );

            return MatNormalVectors;

        }

    }



    /// <summary>
    /// Unlike the other pools, this one shares a single material. Once the list holds an entry,
    /// every call returns entry 0 with its main texture swapped to Tex, and GameImageID is not
    /// consulted.
    /// </summary>
    public static Material GetNextMatNormalImmediate( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        if( matNormalImmediates.Count > 0 )

        {

            pair = matNormalImmediates[0];

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            // Reached only while the list is empty, so this search never runs. The cursor, which
            // only ever counts up from -1, is then at least 0 and never below Count, so this
            // branch always ends by creating the first material.
            for( int i = 0; i < matNormalImmediates.Count && i < CurrentMatNormalImmediateIndex; i++ )

            {

                pair = matNormalImmediates[i];

                if( pair.LeftItem == GameImageID )

                {

                    return pair.RightItem;

                }

            }



            CurrentMatNormalImmediateIndex++;

            if( CurrentMatNormalImmediateIndex < matNormalImmediates.Count )

            {

                pair = matNormalImmediates[CurrentMatNormalImmediateIndex];

                pair.LeftItem = GameImageID;

                pair.RightItem.mainTexture = Tex;

                return pair.RightItem;

            }

            else

            {

                Material MatNormalImmediates = new Material( Game.Instance.ssNormal );

                MatNormalImmediates.mainTexture = Tex;

                matNormalImmediates.Add( RefPair<int,Material>.Create( GameImageID, MatNormalImmediates ) );

                return MatNormalImmediates;

            }

        }

    }

    /// <summary>
    /// Returns a material for this image from the delayed normal pool. It first looks for a slot
    /// below the cursor tagged with the same GameImageID. Otherwise it advances the cursor and
    /// either retags and retextures a slot kept from an earlier frame, or creates a new material
    /// from ssNormal when the pool is exhausted. Returns null when ssNormal is missing.
    /// </summary>
    public static Material GetNextMatNormalDelayed( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        // Searches slots 0 up to but not including the cursor. After ResetUsage the cursor is -1,
        // so the first call of a frame skips the search.
        for( int i = 0; i < matNormalDelayeds.Count && i < CurrentMatNormalDelayedIndex; i++ )

        {

            pair = matNormalDelayeds[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        // Slots past the cursor hold materials from earlier frames. Reusing one overwrites its
        // image tag and texture instead of allocating.
        CurrentMatNormalDelayedIndex++;

        if( CurrentMatNormalDelayedIndex < matNormalDelayeds.Count )

        {

            pair = matNormalDelayeds[CurrentMatNormalDelayedIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatNormalDelayeds = new Material( Game.Instance.ssNormal );

            MatNormalDelayeds.mainTexture = Tex;

            matNormalDelayeds.Add( RefPair<int,Material>.Create( GameImageID, MatNormalDelayeds ) );

            return MatNormalDelayeds;

        }

    }



    /// <summary>
    /// Same pooling as GetNextMatNormalDelayed, but new materials are built from ssAdditive. The
    /// guard still tests ssNormal, so this returns null whenever ssNormal is missing.
    /// </summary>
    public static Material GetNextMatAdditive( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matAdditives.Count && i < CurrentMatAdditiveIndex; i++ )

        {

            pair = matAdditives[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatAdditiveIndex++;

        if( CurrentMatAdditiveIndex < matAdditives.Count )

        {

            pair = matAdditives[CurrentMatAdditiveIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatAdditives = new Material( Game.Instance.ssAdditive );

            MatAdditives.mainTexture = Tex;

            matAdditives.Add( RefPair<int,Material>.Create( GameImageID, MatAdditives ) );

            return MatAdditives;

        }

    }

    /// <summary>
    /// Same pooling, with new materials built from ssExperimental and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatExperimental( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matExperimentals.Count && i < CurrentMatExperimentalIndex; i++ )

        {

            pair = matExperimentals[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatExperimentalIndex++;

        if( CurrentMatExperimentalIndex < matExperimentals.Count )

        {

            pair = matExperimentals[CurrentMatExperimentalIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatExperimentals = new Material( Game.Instance.ssExperimental );

            MatExperimentals.mainTexture = Tex;

            matExperimentals.Add( RefPair<int,Material>.Create( GameImageID, MatExperimentals ) );

            return MatExperimentals;

        }

    }



    /// <summary>
    /// Same pooling, with new materials built from ssAdditiveDouble and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatAdditiveDouble( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matAdditiveDoubles.Count && i < CurrentMatAdditiveDoubleIndex; i++ )

        {

            pair = matAdditiveDoubles[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatAdditiveDoubleIndex++;

        if( CurrentMatAdditiveDoubleIndex < matAdditiveDoubles.Count )

        {

            pair = matAdditiveDoubles[CurrentMatAdditiveDoubleIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatAdditiveDoubles = new Material( Game.Instance.ssAdditiveDouble );

            MatAdditiveDoubles.mainTexture = Tex;

            matAdditiveDoubles.Add( RefPair<int,Material>.Create( GameImageID, MatAdditiveDoubles ) );

            return MatAdditiveDoubles;

        }

    }



    /// <summary>
    /// Same pooling, with new materials built from ssInverseAdditive and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatInverseAdditive( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matInverseAdditives.Count && i < CurrentMatInverseAdditiveIndex; i++ )

        {

            pair = matInverseAdditives[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatInverseAdditiveIndex++;

        if( CurrentMatInverseAdditiveIndex < matInverseAdditives.Count )

        {

            pair = matInverseAdditives[CurrentMatInverseAdditiveIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatInverseAdditives = new Material( Game.Instance.ssInverseAdditive );

            MatInverseAdditives.mainTexture = Tex;

            matInverseAdditives.Add( RefPair<int,Material>.Create( GameImageID, MatInverseAdditives ) );

            return MatInverseAdditives;

        }

    }

    /// <summary>
    /// Same pooling, with new materials built from ssMultiplicative and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatMultiplicative( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matMultiplicatives.Count && i < CurrentMatMultiplicativeIndex; i++ )

        {

            pair = matMultiplicatives[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatMultiplicativeIndex++;

        if( CurrentMatMultiplicativeIndex < matMultiplicatives.Count )

        {

            pair = matMultiplicatives[CurrentMatMultiplicativeIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material MatMultiplicatives = new Material( Game.Instance.ssMultiplicative );

            MatMultiplicatives.mainTexture = Tex;

            matMultiplicatives.Add( RefPair<int,Material>.Create( GameImageID, MatMultiplicatives ) );

            return MatMultiplicatives;

        }

    }

    /// <summary>
    /// Same pooling, with new materials built from ssHSV and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatHSV( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matHSVs.Count && i < CurrentMatHSVIndex; i++ )

        {

            pair = matHSVs[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatHSVIndex++;

        if( CurrentMatHSVIndex < matHSVs.Count )

        {

            pair = matHSVs[CurrentMatHSVIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material ss = new Material( Game.Instance.ssHSV );

            ss.mainTexture = Tex;

            matHSVs.Add( RefPair<int,Material>.Create( GameImageID, ss ) );

            return ss;

        }

    }

    /// <summary>
    /// Same pooling, with new materials built from ssHSVAdditive and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatHSVAdditive( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;



		RefPair<int, Material> pair;

        for( int i = 0; i < matHSVAdditives.Count && i < CurrentMatHSVAdditiveIndex; i++ )

        {

            pair = matHSVAdditives[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatHSVAdditiveIndex++;

        if( CurrentMatHSVAdditiveIndex < matHSVAdditives.Count )

        {

            pair = matHSVAdditives[CurrentMatHSVAdditiveIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material ss = new Material( Game.Instance.ssHSVAdditive );

            ss.mainTexture = Tex;

            matHSVAdditives.Add( RefPair<int,Material>.Create( GameImageID, ss ) );

            return ss;

        }

    }

    /// <summary>
    /// Same pooling, with new materials built from ssPartialBlend and the guard on ssNormal.
    /// </summary>
    public static Material GetNextMatPartialBlend( int GameImageID, Texture2D Tex )

    {

        if( Game.Instance.ssNormal == null )

            return null;

        RefPair<int, Material> pair;

        for( int i = 0; i < matPartialBlends.Count && i < CurrentMatPartialBlendIndex; i++ )

        {

            pair = matPartialBlends[i];

            if( pair.LeftItem == GameImageID )

            {

                return pair.RightItem;

            }

        }



        CurrentMatPartialBlendIndex++;

        if( CurrentMatPartialBlendIndex < matPartialBlends.Count )

        {

            pair = matPartialBlends[CurrentMatPartialBlendIndex];

            pair.LeftItem = GameImageID;

            pair.RightItem.mainTexture = Tex;

            return pair.RightItem;

        }

        else

        {

            Material ss = new Material( Game.Instance.ssPartialBlend );

            ss.mainTexture = Tex;

            matPartialBlends.Add( RefPair<int,Material>.Create( GameImageID, ss ) );

            return ss;

        }

    }

    /// <summary>
    /// Direct array lookup, so it returns null for any layer before the first ResetUsage.
    /// </summary>
    public static DrawLayerData GetDrawLayer( DrawLayer Layer )

    {

        return listsByDrawLayer[(int)Layer];

    }



    /// <summary>
    /// Clears the image, indexer, skews, shader kind and z offset, so a pooled instance draws
    /// nothing until a setter runs again; Render returns early while Image is null. Transform,
    /// colour, flips and sort flags are left as they were, and every setter overwrites them.
    /// </summary>
    public void Reset()

    {

        GameImageID = 0;

        ZIndexInLayer = 0;

        Image = null;

        Indexer = null;

        FinalShaderType = FinalShaderType.Normal;

        BasicSkews = null;

        UVUseType = UVUseType.None;

    }



    /// <summary>
    /// Adds the control to the layer's input list. The layer entry must exist, so ResetUsage must
    /// have run at least once.
    /// </summary>
    public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelControl c )

    {

        listsByDrawLayer[(int)Layer].ControlsForInput.Add( c );

    }

    /// <summary>
    /// Overload for windows, which go to the layer's separate WindowsForInput list.
    /// </summary>
    public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelWindow c )

    {

        listsByDrawLayer[(int)Layer].WindowsForInput.Add( c );

    }

    public static void RegisterLineBatchForDrawingInLayer( DrawLayer Layer, ZenmevelVectorLineBatch lb )

    {

        listsByDrawLayer[(int)Layer].RegisterLineBatchForDrawing( lb );

    }



    /// <summary>
    /// Asks each layer to reorder its own contents. Null slots are skipped, so calling this before
    /// ResetUsage does nothing.
    /// </summary>
    public static void SortToOptimize()

    {

        DrawLayerData List;

        for( int i = 0; i < listsByDrawLayer.Length; i++ )

        {

            List = listsByDrawLayer[i];

            if( List == null )

                continue;



            List.SortToOptimize();

        }

    }



    /// <summary>
    /// Comparison that groups renderers: GameImageID ascending, then FinalShaderType unless either
    /// side skips shader sorting, then DrawIndex. For example, (ID 4, Additive, draw 7) and (ID 4,
    /// Normal, draw 2) are decided by shader kind. If either skips shader sorting, draw 2 comes
    /// first, or last when the first argument inverts draw order. When a list is ordered this way,
    /// equal image and shader sit together, and Render's DrawMeshNow check can skip SetPass across
    /// them.
    /// </summary>
    public static int DelayedRendererSorterNormal( DelayedRenderer dr1, DelayedRenderer dr2 )

    {

        if( dr1.GameImageID < dr2.GameImageID )

            return -1;

        if( dr1.GameImageID > dr2.GameImageID )

            return 1;



        if( !dr1.ShouldSkipSortingBasedOnShader && !dr2.ShouldSkipSortingBasedOnShader )

        {

            if( dr1.FinalShaderType < dr2.FinalShaderType )

                return -1;

            if( dr1.FinalShaderType > dr2.FinalShaderType )

                return 1;

        }



        if( dr1.ShouldInvertSortingBasedOnDrawOrder )

        {

            if( dr1.DrawIndex < dr2.DrawIndex )

                return 1;

            if( dr1.DrawIndex > dr2.DrawIndex )

                return -1;

        }

        else

        {

            if( dr1.DrawIndex < dr2.DrawIndex )

                return -1;

            if( dr1.DrawIndex > dr2.DrawIndex )

                return 1;

        }



        return 0;

    }



    /// <summary>
    /// Fills the instance for a whole-sprite draw with no flips or skews. If the image is a
    /// GameImageIndexer, the mode is promoted to Basic so Render applies the indexer through the
    /// Basic path. Image must be non-null, because its sort flags are read straight away.
    /// </summary>
    public void SetUVUseTypeNone( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,

                              Vector3 Position, Quaternion Quaternion, Vector3 Scale,

                              Color DiffuseColor, float HueShift )

    {

        UVUseType = UVUseType.None;

        this.GameImageID = GameImageID;

        this.Image = Image;

        ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;

        ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

        this.FinalShaderType = FinalShaderType;

        BasePosition = Position;

        BaseQuaternion = Quaternion;

        BaseScale = Scale;

        this.DiffuseColor = DiffuseColor;

        this.FlipX = false;

        this.FlipY = false;

        this.HueShift = HueShift;

        if( Image is GameImageIndexer )

        {

            Indexer = (GameImageIndexer)Image;

            UVUseType = UVUseType.Basic;

        }

        // HSV and HSVAdditive are the only kinds that set this flag. It makes Render pass
        // _HueShift and, in DrawMeshNow mode, rebind the pass on every draw.
        switch( FinalShaderType )

        {

            case FinalShaderType.HSV:

            case FinalShaderType.HSVAdditive:

            SetsHSV = true;

            break;

            default:

            SetsHSV = false;

            break;

        }

    }

    /// <summary>
    /// Fills the instance for a Basic draw: the whole sprite with optional flips and skews, plus
    /// indexed UVs when the image is a GameImageIndexer.
    /// </summary>
    public void SetUVUseTypeBasic( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,

                                  Vector3 Position, Quaternion Quaternion, Vector3 Scale,

                                  Color DiffuseColor,

                                  bool FlipX, bool FlipY, IZenmevelSkews BasicSkews, float HueShift )

    {

        UVUseType = UVUseType.Basic;

        this.GameImageID = GameImageID;

        this.Image = Image;

        ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;

        ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

        this.FinalShaderType = FinalShaderType;

        BasePosition = Position;

        BaseQuaternion = Quaternion;

        BaseScale = Scale;

        this.DiffuseColor = DiffuseColor;

        this.FlipX = FlipX;

        this.FlipY = FlipY;

        this.BasicSkews = BasicSkews;

        this.HueShift = HueShift;

        if( Image is GameImageIndexer )

            Indexer = ( GameImageIndexer )Image;

        // Same HSV rule as in SetUVUseTypeNone.
        switch( FinalShaderType )

        {

            case FinalShaderType.HSV:

            case FinalShaderType.HSVAdditive:

            SetsHSV = true;

            break;

            default:

            SetsHSV = false;

            break;

        }

    }



    /// <summary>
    /// Fills the instance for an ExtendedTiled draw, adding an explicit draw size, UV origin and
    /// tile mode on top of the Basic options.
    /// </summary>
    public void SetUVUseTypeExtended( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType,

                                      Vector3 Position, Quaternion Quaternion, Vector3 Scale,

                                      Color DiffuseColor,

                                      bool FlipX, bool FlipY,

                                      IZenmevelSkews BasicSkews, /* extended below this point */

                                      float DrawWidth, float DrawHeight, float UVX, float UVY,

                                      float HueShift,

                                      TileType TileType )

    {

        UVUseType = UVUseType.ExtendedTiled;

        this.GameImageID = GameImageID;

        this.Image = Image;

        ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;

        ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

        this.FinalShaderType = FinalShaderType;

        BasePosition = Position;

        BaseQuaternion = Quaternion;

        BaseScale = Scale;

        this.DiffuseColor = DiffuseColor;

        this.FlipX = FlipX;

        this.FlipY = FlipY;

        this.BasicSkews = BasicSkews;

        this.DrawWidth = DrawWidth;

        this.DrawHeight = DrawHeight;

        this.UVX = UVX;

        this.UVY = UVY;

        this.HueShift = HueShift;

        this.TileType = TileType;

        if( Image is GameImageIndexer )

            Indexer = ( GameImageIndexer )Image;

        switch( FinalShaderType )

        {

            case FinalShaderType.HSV:

            case FinalShaderType.HSVAdditive:

            SetsHSV = true;

            break;

            default:

            SetsHSV = false;

            break;

        }

    }



    public static void RenderVectorLineBatchViaDrawMeshNow( ZenmevelVectorLineBatch Line )

    {

    }

    /// <summary>
    /// Draws this instance. It gets the material from the image for its shader kind and a pooled
    /// sprite object for its UV mode, and updates the mesh UVs, size and vertex colour. It then
    /// either binds the pass and calls Graphics.DrawMeshNow, or queues Graphics.DrawMesh with
    /// per-draw values in the shared property block. Returns early when the image, material or mesh
    /// is null.
    /// </summary>
    public void Render( bool UseDrawMeshNow )
    {
        // Debug hook: the instance whose DrawIndex matches the debugger's index logs checkpoints
        // and is tinted white. The field itself is overwritten, so the tint stays until the next
        // setter runs.
        bool test = DrawIndex == UnityRenderer.Debug_LastDebugDrawnIndex;

        if (test)
            DiffuseColor = ColorMath.White;

        if (test)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2a", Verbosity.Silent);

        if (this.Image == null)
            return;

        if (test)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2b", Verbosity.Silent);

        Material Mat = this.Image.GetMaterial(this.FinalShaderType, UseDrawMeshNow);




        if (Mat == null)
            return;

        // Sets a uniform texture scale on both axes from the image's TextureScale, on every draw.
        Mat.mainTextureScale = new Vector2(this.Image.TextureScale, this.Image.TextureScale);
        Color drawColor = this.DiffuseColor;
        // Inverse-additive draws keep white vertex colour; their tint goes to the material colour
        // (DrawMeshNow) or the _Color property (DrawMesh) instead.
        if (this.FinalShaderType == FinalShaderType.InverseAdditive)
            drawColor = Color.white;
        Mesh mehs2 = null;
        switch (this.UVUseType)
        {
            case UVUseType.None:
                // The sprite object comes from a pool per image, and its mesh size is recomputed
                // from the sprite's width and height on every draw.
                SpriteObjectNone spriteObjectNone = Game.Instance.GetSpriteNoneForImage(this.Image, UseDrawMeshNow);
                spriteObjectNone.InitMeshNone();
                mehs2 = spriteObjectNone.MeshNone;
                spriteObjectNone.SetColor(drawColor);
                spriteObjectNone.CalcSizeMeshNone(this.Image.SpriteWidth, this.Image.SpriteHeight);
                break;
            case UVUseType.Basic:
                SpriteObjectBasic spriteObjectBasic = Game.Instance.GetSpriteBasicForImage(this.Image, UseDrawMeshNow);
                spriteObjectBasic.InitMeshBasic();
                // UVs are rebuilt only when the flips differ from those cached on the sprite
                // object, or when either side has an indexer; otherwise the existing UVs are kept.
                if (spriteObjectBasic.BasicFlipX != this.FlipX || spriteObjectBasic.BasicFlipY != this.FlipY || spriteObjectBasic.BasicIndexer != null || this.Indexer != null)
                {
                    spriteObjectBasic.BasicFlipX = this.FlipX;
                    spriteObjectBasic.BasicFlipY = this.FlipY;
                    spriteObjectBasic.BasicIndexer = this.Indexer;
                    spriteObjectBasic.SetUVsMeshBasic();
                }
                spriteObjectBasic.BasicSkews = this.BasicSkews;
                spriteObjectBasic.CalcSizeMeshBasic(this.Image.SpriteWidth, this.Image.SpriteHeight);
                spriteObjectBasic.SetColor(drawColor);
                mehs2 = spriteObjectBasic.MeshBasic;
                break;


            case UVUseType.ExtendedTiled:
                SpriteObjectExtended spriteObjectExtended = Game.Instance.GetSpriteExtendedForImage(this.Image, UseDrawMeshNow);
                spriteObjectExtended.InitMeshExtended();
                // Cleared first so a sprite object reused from an earlier draw does not keep
                // another draw's indexer.
                spriteObjectExtended.BasicIndexer = null;
                if (this.Indexer != null)
                    spriteObjectExtended.BasicIndexer = this.Indexer;

                spriteObjectExtended.ExtendedDrawWidth = this.DrawWidth;
                spriteObjectExtended.ExtendedDrawHeight = this.DrawHeight;
                spriteObjectExtended.ExtendedUVX = this.UVX;
                spriteObjectExtended.ExtendedUVY = this.UVY;
                spriteObjectExtended.ExtendedFlipX = this.FlipX;
                spriteObjectExtended.ExtendedFlipY = this.FlipY;
                spriteObjectExtended.ExtendedTileType = this.TileType;
                // Unlike the Basic path, extended UVs are recalculated on every draw from the
                // sprite size, draw size, UV origin, flips and tile type.
                spriteObjectExtended.SetUVsMeshExtended(this.Image.SpriteWidth, this.Image.SpriteHeight);
                spriteObjectExtended.SetColor(drawColor);
                spriteObjectExtended.BasicSkews = this.BasicSkews;
                spriteObjectExtended.CalcSizeMeshExtended();
                mehs2 = spriteObjectExtended.MeshExtended;
                break;
        }
        // Also reached when no case matched the UV mode, since the mesh then stays null.
        if (mehs2 == null)
        {
            ZenmevelDebugging.ZenmevelDebugLog("null mesh!", Verbosity.Displayed);
            return;
        }











        if (test)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2c", Verbosity.Silent);
        if (UseDrawMeshNow)
        {


            // The pass is only re-bound when the image or shader changes from the previous
            // DrawMeshNow call; HSV and inverse-additive draws always re-bind because each one may
            // carry its own hue shift or diffuse colour. Any code that binds a different pass
            // between calls must reset LastGameImageIDForDrawMeshNow to -1, or the next draw
            // reuses the stale pass.
            if (this.GameImageID != DelayedRenderer.LastGameImageIDForDrawMeshNow || this.FinalShaderType != DelayedRenderer.LastShaderTypeForDrawMeshNow || this.SetsHSV || this.FinalShaderType == FinalShaderType.InverseAdditive)
            {
                DelayedRenderer.LastGameImageIDForDrawMeshNow = this.GameImageID;

                DelayedRenderer.LastShaderTypeForDrawMeshNow = this.FinalShaderType;

                // The tint lives on the material only for SetPass, which applies the current
                // properties to the bound pass; it is set back to white straight after.
                if (this.FinalShaderType == FinalShaderType.InverseAdditive)
                    Mat.color = this.DiffuseColor;
                else
                    Mat.color = Color.white;

                if (this.SetsHSV)
                    Mat.SetFloat("_HueShift", this.HueShift);

                // Pass 0 stays bound for the DrawMeshNow calls that follow until the next rebind.
                Mat.SetPass(0);
                Mat.color = Color.white;
                LastDirect_MaterialSetCount++;
            }



            // Z comes from the layer offset plus this instance's in-layer offset, not from
            // BasePosition.z; e.g. 49980 + 2 gives z = 49982.
            Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(this.BasePosition.x, this.BasePosition.y, DelayedRenderer.OuterCurrentZIndex + this.ZIndexInLayer), this.BaseQuaternion, this.BaseScale);

            if (test)
                ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2d", Verbosity.Silent);
            Graphics.DrawMeshNow(mehs2, matrix);

            LastDirect_RendererCount++;
        }
        else
        {
            // The flag ensures the shared block is cleared exactly once before any value is added.
            // The plain DrawMesh overload is used when nothing was added.
            bool didPropBlock = false;
            Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(this.BasePosition.x, this.BasePosition.y, DelayedRenderer.OuterCurrentZIndex + this.ZIndexInLayer), this.BaseQuaternion, this.BaseScale);
            if (this.FinalShaderType == FinalShaderType.InverseAdditive)
            {
                if (!didPropBlock)
                {
                    ReusablePropertyBlock.Clear();
                    didPropBlock = true;
                }

                ReusablePropertyBlock.AddColor("_Color", this.DiffuseColor);
            }
            if (this.SetsHSV)
            {
                if (!didPropBlock)
                {
                    ReusablePropertyBlock.Clear();
                    didPropBlock = true;
                }

                ReusablePropertyBlock.AddFloat("_HueShift", this.HueShift);
            }

            if (didPropBlock)
            {
                if (test)
                    ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2e:" + this.DiffuseColor + ":" + this.HueShift + ":" + matrix, Verbosity.Silent);
                // Queued with Unity layer 0, camera null (all cameras) and submesh 0, together
                // with the per-draw properties.
                Graphics.DrawMesh(mehs2, matrix, Mat, 0, null, 0, ReusablePropertyBlock);
            }
            else
            {
                if (test)
                    ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2e:" + this.DiffuseColor + ":" + this.HueShift + ":" + matrix, Verbosity.Silent);
                Graphics.DrawMesh(mehs2, matrix, Mat, 0);
            }
            LastIndirect_RendererCount++;
        }
    }


	/// <summary>
	/// Draws every registered layer for one pass. DrawMeshNow mode handles layers above
	/// DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed, and deferred mode handles layers
	/// from 1 up to just below it. Layer 0 is never visited, and neither mode draws the divisor
	/// layer itself.
	/// </summary>
	public static void RenderAll( bool UseDrawMeshNow )

    {

        if( UseDrawMeshNow )

            DelayedRenderer.OuterCurrentZIndex = MaxZIndexNow;

        else

            DelayedRenderer.OuterCurrentZIndex = MaxZIndexDelayed;



        // Only the counters of the current mode are zeroed, so the other mode's figures from its
        // last pass stay readable.
        if( UseDrawMeshNow )

        {

            DelayedRenderer.LastDirect_MaterialSetCount = 0;

            DelayedRenderer.LastDirect_RendererCount = 0;

            DelayedRenderer.LastDirect_TextCount = 0;



            DelayedRenderer.LastDirect_Batches = 0;

            DelayedRenderer.LastDirect_BatchItems = 0;

        }

        else

        {

            DelayedRenderer.LastIndirect_Batches = 0;

            DelayedRenderer.LastIndirect_BatchItems = 0;

            DelayedRenderer.LastIndirect_RendererCount = 0;

            DelayedRenderer.LastIndirect_TextCount = 0;

        }



        // Clears the DrawMeshNow pass cache so the first draw of this pass binds its material.
        DelayedRenderer.LastGameImageIDForDrawMeshNow = -1;

        DelayedRenderer.LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;



        DrawLayerData srcInfo;

        SpriteSeries itemBase;

        DelayedRenderer itemRender;

		DelayedSpriteText itemText;

        Delayed9PartSprite item9PartExtended;

		ZenmevelVectorLineBatch itemLine;



        DrawLayer DrawLayerEnum;

        for( int i = 1; i < listsByDrawLayer.Length; i++ )

        {

            srcInfo = listsByDrawLayer[i];

            if( srcInfo == null )

                continue;

            DrawLayerEnum = (DrawLayer)i;

            if( UseDrawMeshNow )

            {

                // With DrawMeshNow, layers up to and including the divisor are skipped.
                if( DrawLayerEnum <= DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )

                    continue; //we only want to use this with the last one

            }

            else

            {

                // Layers are visited in ascending order, so the first layer at or past the divisor
                // ends the deferred pass.
                if( DrawLayerEnum >= DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )

                    return; //we're done with all the layers now, skip those last few, they are only to be done in DrawMeshNow mode

            }



#region RenderSlices

#region Render9Parts



            // 9-part sprites always draw through their DrawMeshNow path and count as direct
            // renderers, even in the deferred pass. The pass cache is cleared before them, as
            // before each group in this loop.
            if( srcInfo.Sprite9Parts.Count > 0 )

            {

                LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

                LastGameImageIDForDrawMeshNow = -1;

                for( int j = 0; j < srcInfo.Sprite9Parts.Count; j++ )

                {

                    item9PartExtended = srcInfo.Sprite9Parts[j];

                    LastDirect_RendererCount++;

                    item9PartExtended.RenderUseDrawMeshNow( DelayedRenderer.OuterCurrentZIndex );

                }

                // A layer below the divisor is only reached in deferred mode, where these
                // immediate draws mix with queued ones, so a warning is written to the debug text.
                if( DrawLayerEnum < DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )

                    Game.Instance.DebugText = "Sprite9Parts at layer " + DrawLayerEnum + " -- these will flicker!";

            }

            #endregion //Render9Parts



            // Line batches go to RenderVectorLineBatchViaDrawMeshNow, with the same deferred-mode
            // warning as 9-part sprites.
            if( srcInfo.LineBatches.Count > 0 )

            {

                for( int j = 0; j < srcInfo.LineBatches.Count; j++ )

                {

                    itemLine = srcInfo.LineBatches[j];

                    RenderVectorLineBatchViaDrawMeshNow( itemLine );

                }



                if( DrawLayerEnum < DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )

                    Game.Instance.DebugText = "LineBatches at layer " + DrawLayerEnum + " -- these will flicker!";

            }





                #region RenderNormalSlices

                // Each series draws its own items. The batch counters record how many series and
                // items this pass handled.
                LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

                LastGameImageIDForDrawMeshNow = -1;

                for( int j = 0; j < srcInfo.BaseSeries.Count; j++ )

                {

                    itemBase = srcInfo.BaseSeries[j];



                    if( UseDrawMeshNow )

                    {

                        LastDirect_Batches++;

                        LastDirect_BatchItems += itemBase.Items.Count;

                    }

                    else

                    {

                        LastIndirect_Batches++;

                        LastIndirect_BatchItems += itemBase.Items.Count;

                    }



                    itemBase.Render( UseDrawMeshNow );

                }

                #endregion //RenderNormalSlices



            // Cleared again before the single renderers so the first one always binds its own
            // pass.
            LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

            LastGameImageIDForDrawMeshNow = -1;

            for( int j = 0; j < srcInfo.BaseRenderers.Count; j++ )

            {

                itemRender = srcInfo.BaseRenderers[j];

                itemRender.Render( UseDrawMeshNow );

            }

            #endregion //RenderSlices





            #region RenderTexts

            // Texts are drawn only up to lastUsedTextIndex inclusive, and a value below 0 skips
            // them all.
            if( srcInfo.BaseTexts.Count > 0 && srcInfo.lastUsedTextIndex >= 0 )

            {

                LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

                LastGameImageIDForDrawMeshNow = -1;

                for( int j = 0; j < srcInfo.BaseTexts.Count; j++ )

                {

                    if( j > srcInfo.lastUsedTextIndex )

                        break;

                    itemText = srcInfo.BaseTexts[j];

                    itemText.Render( OuterCurrentZIndex, UseDrawMeshNow );

                }

            }

            #endregion //RenderTexts





            // Moves the offset for the next layer by adding MinZIndexInLayer and then subtracting
            // one; e.g. from 100000, a MinZIndexInLayer of 0 gives 99999 and -20 gives 99979.
            DelayedRenderer.OuterCurrentZIndex += srcInfo.MinZIndexInLayer;

            DelayedRenderer.OuterCurrentZIndex--;

        }

    }

}
