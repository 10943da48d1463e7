/*
 * Player roles 0 to 4 with None first and as the default value. Length is 5.
 */
using UnityEngine;

public enum HumanPlayerRole : int
{
    None = 0,
    Normal = 1,
    HelperOnly = 2,
    FreeAgent = 3,
    NormalAndFreeAgent = 4,

    Length,
}
