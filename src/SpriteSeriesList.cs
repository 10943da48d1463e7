/*
 * Pools the objects used to batch sprites so they are reused across passes instead of reallocated.
 * Each SpriteSeriesList keeps its own list of series and a cursor counting how many are in use.
 * Items, and meshes grouped by sprite count, live in static pools shared by every instance.
 * Objects are handed out by advancing a cursor and become free again only when Reset rewinds every
 * cursor. Reset keeps the objects, so anything returned earlier is handed out again after a Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine; 

public class SpriteSeriesList
{
    private int CurrentSpriteSeriesIndex = -1;
    private List<SpriteSeries> snSeries = new List<SpriteSeries>();
    /// <summary>
    /// Looks for a matching series among those in use, skipping any that hold 100 or more items. If
    /// none matches, it claims the next pooled series and reinitializes it for this image, shader
    /// and hue, or allocates a new one. Example: with CurrentSpriteSeriesIndex at 1 and four pooled
    /// series, misses on series 0 and 1 move the index to 2 and reinitialize snSeries[2].
    /// </summary>
    public SpriteSeries GetSpriteSeriesForImage(GameImage Image, FinalShaderType Shader, float HueShift)
    {
        SpriteSeries lastSeries;
        for (var i = 0; i < snSeries.Count; i++)
        {
            // Series past the cursor are not in use in this pass, so they are never matched; they
            // are claimed only below, through Init.
            if (i > CurrentSpriteSeriesIndex)
            {
                //if we past what we've been using, we should use a new one
                break;
            }
            lastSeries = snSeries[i];
            if (lastSeries.Items.Count >= 100)
            {
                continue;
            }
            if (lastSeries.GetIsMatch(Image, Shader, HueShift))
            {
                return lastSeries;
            }
        }
        CurrentSpriteSeriesIndex++;
        if (CurrentSpriteSeriesIndex < snSeries.Count)
        {
            //we used to have a bunch of these, more than we have in use now
            //so, reuse
            lastSeries = snSeries[CurrentSpriteSeriesIndex];
            lastSeries.Init(Image, Shader, HueShift);
            return lastSeries;
        }
        else
        {
            //we never allocated this many yet, so add a new one
            SpriteSeries series = new SpriteSeries(Image, Shader, HueShift);
            snSeries.Add(series);
            return series;
        }
    }
    private static int CurrentSpriteSeriesItemIndex = -1;
    private static List<SpriteSeriesItem> snSeriesItems = new List<SpriteSeriesItem>();
    /// <summary>
    /// The item cursor is static, so every instance draws from one shared pool, and a Reset on any
    /// instance rewinds it for all of them.
    /// </summary>
    public static SpriteSeriesItem GetNextFreeSpriteSeriesItem()
    {
        CurrentSpriteSeriesItemIndex++;
        if (CurrentSpriteSeriesItemIndex < snSeriesItems.Count)
        {
            return snSeriesItems[CurrentSpriteSeriesItemIndex];
        }
        else
        {
            //none left, so add a new one
            SpriteSeriesItem item = new SpriteSeriesItem();
            snSeriesItems.Add(item);
            return item;
        }
    }
    /// <summary>
    /// One mesh list per sprite count from 0 to 100, each created the first time its count is
    /// requested; a SpriteCount outside that range throws IndexOutOfRangeException.
    /// </summary>
    private static SpriteSeriesMeshList[] snSeriesMeshLists = new SpriteSeriesMeshList[101];
    public static SpriteSeriesMesh GetNextFreeSpriteSeriesMesh(int SpriteCount)
    {
        if (snSeriesMeshLists[SpriteCount] == null)
        {
            snSeriesMeshLists[SpriteCount] = new SpriteSeriesMeshList(SpriteCount);
        }

        return snSeriesMeshLists[SpriteCount].GetNextFreeSpriteSeriesMesh();
    }
    public void Reset()
    {
        CurrentSpriteSeriesIndex = -1;
        CurrentSpriteSeriesItemIndex = -1;
        for (var i = 0; i < snSeries.Count; i++)
        {
            snSeries[i].Reset();
        }
        for (var i = 0; i < snSeriesMeshLists.Length; i++) //NOT using .Count here - .Length is INTENTIONALLY used instead, as this is NOT a List<T> - its a T[101]
        {
            // Slots for sprite counts never requested are still null.
            SpriteSeriesMeshList list = snSeriesMeshLists[i];
            if (list != null)
            {
                list.Reset();
            }
        }
    }
}


public class SpriteSeriesItem
{
    public UVUseType UVUseType = UVUseType.None;
    public int ZIndexInLayer;
    public GameImageIndexer Indexer;
    public Color DiffuseColor;
    public TileType TileType = TileType.XY;
    public bool FlipX = false;
    public bool FlipY = false;
    public float DrawWidth = 0;
    public float DrawHeight = 0;
    public float UVX = 0;
    public float UVY = 0;
    public Vector3 BasePosition;
    public Quaternion BaseQuaternion;
    public Vector3 BaseScale;

    /// <summary>
    /// Sets the transform and color and clears flipping. If the image is a GameImageIndexer, the
    /// item switches to Basic so its indexer is used; otherwise it stays None with no indexer.
    /// </summary>
    public void SetUVUseTypeNone(IGameImage Image, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor)
    {
        this.UVUseType = UVUseType.None;
        this.BasePosition = Position;
        this.BaseQuaternion = Quaternion;
        this.BaseScale = Scale;
        this.DiffuseColor = DiffuseColor;
        this.FlipX = false;
        this.FlipY = false;
        this.Indexer = null;
        if (Image is GameImageIndexer)
        {
            this.Indexer = (GameImageIndexer)Image;
            this.UVUseType = UVUseType.Basic;
        }
    }
    /// <summary>
    /// The type stays Basic whether or not the image is a GameImageIndexer. Draw size, UV offsets
    /// and tile type are not touched, so on a reused item they keep whatever an earlier extended
    /// call set.
    /// </summary>
    public void SetUVUseTypeBasic(IGameImage Image, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor, bool FlipX, bool FlipY)
    {
        this.UVUseType = UVUseType.Basic;
        this.BasePosition = Position;
        this.BaseQuaternion = Quaternion;
        this.BaseScale = Scale;
        this.DiffuseColor = DiffuseColor;
        this.FlipX = FlipX;
        this.FlipY = FlipY;
        this.Indexer = null;
        if (Image is GameImageIndexer)
        {
            this.Indexer = (GameImageIndexer)Image;
        }
    }
    public void SetUVUseTypeExtended(IGameImage Image, Vector3 Position, Quaternion Quaternion, Vector3 Scale, Color DiffuseColor,
        bool FlipX, bool FlipY, float DrawWidth, float DrawHeight, float UVX, float UVY, TileType TileType)
    {
        this.UVUseType = UVUseType.ExtendedTiled;
        this.BasePosition = Position;
        this.BaseQuaternion = Quaternion;
        this.BaseScale = Scale;
        this.DiffuseColor = DiffuseColor;
        this.FlipX = FlipX;
        this.FlipY = FlipY;
        this.DrawWidth = DrawWidth;
        this.DrawHeight = DrawHeight;
        this.UVX = UVX;
        this.UVY = UVY;
        this.TileType = TileType;
        this.Indexer = null;
        if (Image is GameImageIndexer)
        {
            this.Indexer = (GameImageIndexer)Image;
        }
    }

}

public class Sprite9PartMeshDefinition
{
    public GameImage Image = null;
    public int BorderTop = 0;
    public int BorderLeft = 0;
    public int BorderRight = 0;
    public int BorderBottom = 0;
    public int OffsetX = 0;
    public int OffsetY = 0;
    public int PaddingTop = 0;
    public int PaddingLeft = 0;
    public int PaddingRight = 0;
    public int PaddingBottom = 0;

    /// <summary>
    /// Borders are given in the order top, left, right, bottom; Offsets and Padding return the same
    /// instance, so calls can be chained after construction.
    /// </summary>
    public Sprite9PartMeshDefinition(int BorderTop, int BorderLeft, int BorderRight, int BorderBottom)
    {
        this.BorderTop = BorderTop;
        this.BorderLeft = BorderLeft;
        this.BorderRight = BorderRight;
        this.BorderBottom = BorderBottom;
    }
    public Sprite9PartMeshDefinition Offsets(int OffsetX, int OffsetY)
    {
        this.OffsetX = OffsetX;
        this.OffsetY = OffsetY;
        return this;
    }
    public Sprite9PartMeshDefinition Padding(int PaddingTop, int PaddingLeft, int PaddingRight, int PaddingBottom)
    {
        this.PaddingTop = PaddingTop;
        this.PaddingLeft = PaddingLeft;
        this.PaddingRight = PaddingRight;
        this.PaddingBottom = PaddingBottom;
        return this;
    }
}
