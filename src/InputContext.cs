/*
 * Input contexts with explicit values 0 to 13 and AnyTime as the default value.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum InputContext : int
{
    AnyTime = 0,
    InGame = 1,
    GalaxyView = 2,
    PlanetView = 3,
    WithSelection = 4,
    WithHeroSelected = 5,
    /// <summary>
    /// The ContextMenu_ contexts run from 6 to 13, so Length is 14.
    /// </summary>
    ContextMenu_SpecialUnload = 6,
    ContextMenu_Selection_TopLevel = 7,
    ContextMenu_SpecialMove = 8,
    ContextMenu_MapButton = 9,
    ContextMenu_GiveResources = 10,
    ContextMenu_TopLevel = 11,
    ContextMenu_SwitchGalaxyLayout = 12,
    ContextMenu_ArcPlace = 13,

    Length,
}
