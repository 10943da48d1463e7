/*
 * A delegate type that reads a ForegroundObjectType from an AITypeData.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate ForegroundObjectType GetForegroundObjectTypeFromAITypeDataDelegate(AITypeData Data);
