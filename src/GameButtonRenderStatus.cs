/*
 * Render states for game buttons with explicit values 0 to 9, where 6 to 9 are the hardpoint buy
 * variants. There is no Length member.
 */
using UnityEngine;

public enum GameButtonRenderStatus : int
{
    Normal = 0,
    Light = 1,
    Red = 2,
    Maroon = 3,
    DisabledFull = 4,
    DisabledLight = 5,

    LightHardpointBuy = 6,
    AdvancedLightHardpointBuy = 7,
    MediumHardpointBuy = 8,
    HeavyHardpointBuy = 9,
}
