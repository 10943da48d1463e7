/*
 * A generic delegate returning a List<T> for an AITypeData, with T chosen at each use.
 */
using UnityEngine;
using Zenmevel.Universal;
using System.Collections.Generic;

public delegate List<T> GetListFromAITypeDataDelegate<T>(AITypeData Data);
