/*
 * Input modes numbered 0 to 6 with None as the default value and no Length member.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum InputMode : int
{
    None = 0,
    Normal = 1,
    ShipPlacement = 2,
    PlanetPriority = 3,
    Flare = 4,
    FindShips = 5,
    PlanetNotes = 6,
}
