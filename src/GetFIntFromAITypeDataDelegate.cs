/*
 * A delegate type that reads an FInt from an AITypeData.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate FInt GetFIntFromAITypeDataDelegate(AITypeData Data);
