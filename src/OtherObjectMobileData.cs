/// <summary>
/// Per-object mutable state for map objects that move; pooled and restored through Reset.
/// </summary>
public class OtherObjectMobileData
{
    public OtherObjectMobileData()
    {
    }

    /// <summary>
    /// Returns fields to their initial values for reuse; ExistedSinceGameSecond, WorkingDistance
    /// and cursor state are left as they are.
    /// </summary>
    public void Reset( OtherObject Obj )
    {
        // -1 marks no fixed lifetime.
        RemainingSecondsNonSim = -1f;
        VisibilityDelay = 0;
        DrawScale = 1f;
        if ( ShotData != null )
            ShotData.Reset( Obj );
        if ( WormholeData != null )
            WormholeData.Reset( Obj );
        LastMovedX = 0;
        LastMovedY = 0;
        IsMoving = false;
        CheckSkipCount = 0;
        DestinationPoint.X = 0;
        DestinationPoint.Y = 0;
    }

    public int LastMovedX = 0;
    public int LastMovedY = 0;
    public bool IsMoving = false;
    public int ExistedSinceGameSecond = 0;
    public float DrawScale = 1f;
    public int WorkingDistance = 0;
    public int VisibilityDelay = 0;
    public OtherObjectShotData ShotData = null; //only used for certain projectiles
    public OtherObjectWormholeData WormholeData = null; //only used for certain objects
    /// <summary>
    /// Used for bullets and for missiles with a constant lifetime.
    /// </summary>
    public float RemainingSecondsNonSim = -1f;
    /// <summary>
    /// This is used for objects moving around that they don't collide with until they hadve moved for some distance.
    /// </summary>
    public int CheckSkipCount = 0;
    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);

    //Non-sim and random glitches shouldn't matter, because this does not go anywhere near Sim code
    public bool CursorIsOver = false;
    int lastCursorIsOverTurn = 0;
    public void ClearCursorIsOver()
    {
        CursorIsOver = false;
        lastCursorIsOverTurn = 0;
    }
    public void SetCursorIsOver( OtherObject Obj, bool IsFarZoom, bool OverrideLastTurn )
    {
        // Throttles the hit test to once per turn while running, unless overridden; while waiting
        // on the next turn it always runs and leaves the stored turn alone.
        if ( !Game.Instance.WaitingOnNextTurn )
        {
            if ( lastCursorIsOverTurn >= Game.Instance.Turn && Game.Instance.RunStatus == RunStatus.Running && !OverrideLastTurn && Game.Instance.RunStatus != RunStatus.Paused )
                return;
            lastCursorIsOverTurn = Game.Instance.Turn;
        }

        // At far zoom the test is in screen space against the sprite's half width; up close it
        // uses world points and fixed radii.
        if ( IsFarZoom )
        {
            switch ( Obj.TypeData.Type )
            {
                //The energy capsule absolutely needs this, as does the wormhole
                case ForegroundObjectType.EnergyCapsule:
                case ForegroundObjectType.Wormhole:
                    {
                        ZenmevelPoint point = Game.Instance.PointToCursor( Obj.LocationCenter );
                        int width = Obj.Animator.FarZoomImage.SpriteHalfWidth;

                        // The width passed in also serves as the limit compared against on the
                        // next line.
                        int distance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, point, width );

                        CursorIsOver = distance <= width;
                    }
                    break;
            }
        }
        else
        {
            switch ( Obj.TypeData.Type )
            {
                case ForegroundObjectType.Wormhole:
                    {
                        //Here we only care about the world point
                        const int distance = 120;
                        // Wormholes use a larger world-space hover radius (120) than energy
                        // capsules (30).
                        int dist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.WorldPoint, Obj.LocationCenter, distance );
                        CursorIsOver = dist <= distance;
                    }
                    break;

                case ForegroundObjectType.EnergyCapsule:
                    {
                        const int width = 30;
                        int dist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.WorldPoint, Obj.LocationCenter, width );
                        CursorIsOver = dist <= width;
                    }
                    break;
            }
        }
    }
}
