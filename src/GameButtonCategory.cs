/*
 * Button categories 0 to 4, with None as the default value. Length is 5.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GameButtonCategory : int  
{ 
    None = 0,
    Global = 1,
    BuyOrTech = 2,
    BuyQueue = 3,
    ShipSpecific = 4,

    Length
}
