/*
 * Pools SpriteSeriesMesh objects that share one sprite capacity. GetNextFreeSpriteSeriesMesh hands
 * them out in order and creates a new one only when every existing mesh has been handed out. Reset
 * makes the whole pool reusable from the first mesh without discarding any.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSeriesMeshList
{
    public const int MAX_SPRITES_PER_BATCH = 100;

    private readonly int SpritesInMesh;
    /// <summary>
    /// Starts at -1 so that the first call's increment lands on index 0.
    /// </summary>
    private int CurrentSpriteSeriesMeshIndex = -1;

    private List<SpriteSeriesMesh> snMeshes = new List<SpriteSeriesMesh>();

    public SpriteSeriesMeshList(int SpriteCount)
    {
        SpritesInMesh = SpriteCount;
    }

    public SpriteSeriesMesh GetNextFreeSpriteSeriesMesh()
    {
        CurrentSpriteSeriesMeshIndex++;
        if(CurrentSpriteSeriesMeshIndex >= snMeshes.Count)
        {
            //Then we need to make a new one
            SpriteSeriesMesh SpriteSeriesMesh = new SpriteSeriesMesh(SpritesInMesh);
            snMeshes.Add(SpriteSeriesMesh);
            return SpriteSeriesMesh;
        }
        else
        {
            //Use the one at the current index.
            return snMeshes[CurrentSpriteSeriesMeshIndex];
        }
    }
    public void Reset()
    {
        CurrentSpriteSeriesMeshIndex = -1;
    }
}
