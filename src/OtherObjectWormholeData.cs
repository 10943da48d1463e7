/*
 * Holds a wormhole's endpoint, exit offset index and active flag. Switching the flag swaps the
 * object's animator between the active and inactive wormhole animators, and Reset clears all of
 * these fields.
 */
using System;

public class OtherObjectWormholeData
{
    public Planet WormholeEndpoint = null;
    public int NextWormholeExitOffsetIndex = 0;
    public int LastGameSecondReset_NextWormholeExitOffsetIndex = 0;
    private bool isWormholeActive;
    public bool IsWormholeActive { get { return isWormholeActive; } }
    public void SetIsWormholeActive( OtherObject Obj, bool value )
    {
        // The flag changes only when the value differs and the object is a plain Wormhole type.
        // For any other type it stays as it is.
        if ( isWormholeActive == value )
            return;
        if ( !( Obj.TypeData.Type == ForegroundObjectType.Wormhole ) )
            return;
        isWormholeActive = value;
        if ( isWormholeActive )
            Obj.Animator = ForegroundObject.TypeAnimators[ForegroundObjectType.WormholeActive];
        else
            Obj.Animator = ForegroundObject.TypeAnimators[ForegroundObjectType.Wormhole];
    }

    public void Reset( OtherObject Obj )
    {
        WormholeEndpoint = null;
        // Goes through the setter, so an active wormhole also gets its inactive animator back.
        SetIsWormholeActive( Obj, false );
        NextWormholeExitOffsetIndex = 0;
        LastGameSecondReset_NextWormholeExitOffsetIndex = 0;
    }
}
