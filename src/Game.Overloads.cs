using UnityEngine;

/// <summary>
/// The shorter forms callers use of Game methods declared elsewhere, each passing the usual value
/// for the arguments it leaves out.
/// </summary>
public partial class Game
{
    /// <summary>The player this process is logged in as.</summary>
    public int GetLocalPlayerNumber()
    {
        return this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
    }

    public ZenmevelPoint PointToCursor( int X, int Y )
    {
        return this.PointToCursor( ZenmevelPoint.Create( X, Y ) );
    }

    /// <summary>Changes the zoom without a zoom speed: immediate zooms ignore it.</summary>
    public void SetZoomWithSpeed( FInt value, bool GoImmediately, bool CenterZoom )
    {
        this.SetZoomWithSpeed( value, GoImmediately, CenterZoom, FInt.Zero );
    }

    /// <summary>Sets the run status and shows the windows that go with it.</summary>
    public void SetRunStatus( RunStatus Status )
    {
        this.SetRunStatus( Status, true );
    }

    public void SendTurnStarting( int OverridingTurn )
    {
        this.SendTurnStarting( OverridingTurn, false );
    }

    /// <summary>Sends this player's lobby slot to everyone.</summary>
    public void SendPlayerUpdate( int PlayerNumber )
    {
        this.SendPlayerUpdate( PlayerNumber, -1, false );
    }

    /// <summary>Sends this player's readiness to everyone.</summary>
    public void SendReadinessUpdate( int PlayerNumber )
    {
        this.SendReadinessUpdate( PlayerNumber, -1, false );
    }

    /// <summary>Sends a player's readiness to one player (or everyone for -1) whoever owns the slot.</summary>
    public void SendReadinessUpdate( int PlayerNumber, int ToPlayer )
    {
        this.SendReadinessUpdate( PlayerNumber, ToPlayer, true );
    }

    /// <summary>Saves without the chat notice (autosaves).</summary>
    public void DoSaveGame( string Filename )
    {
        this.DoSaveGame( Filename, false );
    }

    /// <summary>Lobby chat that the sender sees too.</summary>
    public void SendLobbyChat( string Message )
    {
        this.SendLobbyChat( Message, true );
    }

    /// <summary>An interface sound.</summary>
    public bool PlaySound( string Filename )
    {
        return this.PlaySound( Filename, SoundType.Interface );
    }

    /// <summary>An image that is not tiled.</summary>
    public GameImage GetGameImage( string TextureLookupName )
    {
        return this.GetGameImage( TextureLookupName, TextureWrapMode.Clamp );
    }

    /// <summary>The plain shortest path for a player: no preferences, no requirements.</summary>
    public System.Collections.Generic.List<Planet> FindShortestPathBetweenPlanetsSimOrNonSim( Planet StartPlanet, Planet DestPlanet, int PlayerToCheckFriendlinessFor )
    {
        return this.FindShortestPathBetweenPlanetsSimOrNonSim( StartPlanet, DestPlanet, PlayerToCheckFriendlinessFor, false, false, false, false, false );
    }

    /// <summary>Adds an object with no module slot chosen and no cancel on collision.</summary>
    public ForegroundObject AddFgObject( int FGObjectNumber, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber,
        bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying, bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection,
        bool IgnoreCaps, bool IgnoreDisabled, ActionStatus AStatus, ForegroundObject OverrideParentShipForModule )
    {
        return this.AddFgObject( FGObjectNumber, X, Y, Planet, Type, PlayerNumber, OffsetFromPlanetAreaCenter, IsPlayerBuying, PlaySound,
            ScheduleCollisionDetection, SkipCollisionDetection, IgnoreCaps, IgnoreDisabled, AStatus, OverrideParentShipForModule, -1 );
    }

    /// <summary>Adds an object that is not cancelled when it collides.</summary>
    public ForegroundObject AddFgObject( int FGObjectNumber, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber,
        bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying, bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection,
        bool IgnoreCaps, bool IgnoreDisabled, ActionStatus AStatus, ForegroundObject OverrideParentShipForModule, int OverrideSlotIndexForModule )
    {
        return this.AddFgObject( FGObjectNumber, X, Y, Planet, Type, PlayerNumber, OffsetFromPlanetAreaCenter, IsPlayerBuying, PlaySound,
            ScheduleCollisionDetection, SkipCollisionDetection, IgnoreCaps, IgnoreDisabled, AStatus, OverrideParentShipForModule, OverrideSlotIndexForModule, false );
    }
}
