/*
 * A button contract with one click handler, told whether the click was left and whether a player
 * made it.
 */
using UnityEngine;
using Zenmevel.Universal;

public interface IGameButton 
{
    void DoTypeClicked( bool IsLeftClick, bool IsPlayerClick );
}
