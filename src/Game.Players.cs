using System;
using System.Collections.Generic;

/// <summary>
/// Which player this process is: the one it is logged in as (whose commands it sends) and the one
/// whose interface it shows (which can be another player it may control), and whether it hosts.
/// </summary>
public partial class Game
{
    /// <summary>True on the process that runs the authoritative game and issues the turns.</summary>
    public bool IsGameHostNonSim = false;
    private int loggedInLocalPlayerNumber = 0;
    private int userInterfaceLocalPlayerNumber = 0;

    public int GetLocalPlayerNumber( GetLocalPlayerCallType CallType )
    {
        switch ( CallType )
        {
            case GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor:
                return this.userInterfaceLocalPlayerNumber;
            case GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs:
            default:
                return this.loggedInLocalPlayerNumber;
        }
    }

    /// <summary>The player for GetLocalPlayerNumber, or null before the players exist.</summary>
    public Player GetLocalPlayer( GetLocalPlayerCallType CallType )
    {
        int number = this.GetLocalPlayerNumber( CallType );
        if ( this.players == null || number < 0 || number >= this.players.Length )
            return null;
        return this.players[number];
    }

    /// <summary>Logs this process in as PlayerNumber and shows that player's interface.</summary>
    public void SetLoggedInLocalPlayerNumberAs( int PlayerNumber )
    {
        this.loggedInLocalPlayerNumber = PlayerNumber;
        this.SetUserInterfaceLocalPlayerNumber( PlayerNumber, true );
    }

    /// <summary>
    /// Shows another player's interface (a hero's owner, or back to the logged-in player). Units
    /// of other players are dropped from the selection unless KeepSelection is set; the build
    /// buttons and summaries are rebuilt for the new player.
    /// </summary>
    public void SetUserInterfaceLocalPlayerNumber( int PlayerNumber, bool KeepSelection )
    {
        if ( this.userInterfaceLocalPlayerNumber == PlayerNumber )
            return;
        this.userInterfaceLocalPlayerNumber = PlayerNumber;
        if ( !KeepSelection )
        {
            for ( int i = this.selectedObjs.Count - 1; i >= 0; i-- )
            {
                ForegroundObject fg = this.selectedObjs[i];
                if ( fg.UnitData.PlayerNumber == PlayerNumber )
                    continue;
                fg.IsSelectedNonSim = false;
                this.selectedObjs.RemoveAt( i );
            }
        }
        this.relatedPlayer = PlayerNumber;
        this.SelectedChangedNonSim = true;
        this.LastCurrentPlanetShipTypesGameSecond = -1;
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }
}
