/*
 * Galaxy display filters numbered 0 to 9 in Units and Firepower pairs: each even value is a Units
 * filter and the next odd value is its Firepower form. Length is 10.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GalaxyDisplayFilter : int
{
    AllUnits = 0,
    AllFirepower = 1,
    MyUnits = 2,
    MyFirepower = 3,
    AlliedUnits = 4,
    AlliedFirepower = 5,
    MyAndAlliedUnits = 6,
    MyAndAlliedFirepower = 7,
    MobileMilitaryUnits = 8,
    MobileMilitaryFirepower = 9,

    Length,
}
