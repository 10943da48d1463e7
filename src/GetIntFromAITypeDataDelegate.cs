/*
 * A delegate type that reads an int from an AITypeData.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate int GetIntFromAITypeDataDelegate(AITypeData Data);
