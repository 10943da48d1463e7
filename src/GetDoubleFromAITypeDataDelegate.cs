/*
 * A delegate type that reads a double from an AITypeData.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate double GetDoubleFromAITypeDataDelegate(AITypeData Data);
