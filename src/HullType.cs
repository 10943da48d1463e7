/*
 * Hull types with explicit values 0 to 16 and None as the default value. Length is therefore 17,
 * counting None.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum HullType : int 
{
    None = 0,
    Scout = 1,
    Light = 2,
    Medium = 3,
    Heavy = 4,
    Artillery = 5,
    Neutron = 6,
    Swarmer = 7,
    UltraLight = 8,
    CloseCombat = 9,
    CommandGrade = 10,
    Refractive = 11,
    Composite = 12,
    Turret = 13,
    UltraHeavy = 14,
    Structural = 15,
    Polycrystal = 16,

    Length,
}
