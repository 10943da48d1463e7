/*
 * Holds one shot's state: damage, origin, the firing unit, the kill target, the emission delay,
 * and block and counter-shot details. Reset returns most of these to their defaults for the owning
 * object.
 */
using UnityEngine;
public class OtherObjectShotData
{
    public int ShotDamage;
    public int ShotEngineDamage;
    //where the shot came from
    public ZenmevelPoint ShotFrom;
    //which unit fired it
    public ForegroundObject ShotBy;
    public int ShotAttackRange;

    /// <summary>
    /// Clears the kill target through Obj.SetShotObjectToKill only when one is set, so shots
    /// without a target skip that call. ShotEngineDamage and ShotAttackRange are left unchanged.
    /// </summary>
    public void Reset( OtherObject Obj )
    {
        IsInstaKilling = false;
        ShotFrom = ZenmevelPoint.Create( 0, 0 );
        ShotBy = null;
        RemainingEmissionDelayInPartsOfASecond = Mat.Zero;
        if ( FGObjectToKill != null || OtherObjectToKill != null )
            Obj.SetShotObjectToKill( null, null, false, 0, 0, null );
        IsShotBlocked = false;
        IsCounterShot = false;
        IsShotBeingCountered = false;
        ShotBlockedCenter = ZenmevelPoint.Create( 0, 0 );
        ShotBlockedRadius = 0;
        ShotBlockedForceField = null;
        ShotDamage = 0;
        LastShotObjectToKillSetGameSecond = 0;
    }

    public ForegroundObject FGObjectToKill = null;
    public OtherObject OtherObjectToKill = null;
    public FInt RemainingEmissionDelayInPartsOfASecond = Mat.Zero;
    public int LastShotObjectToKillSetGameSecond = 0;
    public bool IsShotBlocked = false;
    public bool IsCounterShot = false;
    public bool IsShotBeingCountered = false;
    public ZenmevelPoint ShotBlockedCenter;
    public int ShotBlockedRadius = 0;
    public ForegroundObject ShotBlockedForceField = null;
    public bool IsInstaKilling = false;
}
