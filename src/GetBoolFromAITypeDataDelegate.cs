/*
 * A delegate type that reads a bool from an AITypeData.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate bool GetBoolFromAITypeDataDelegate(AITypeData Data);
