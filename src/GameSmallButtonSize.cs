/*
 * Two sizes with implicit numbering, Normal 0 and Half 1. Normal is therefore the default value.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GameSmallButtonSize : int
{
    Normal,
    Half,
}
