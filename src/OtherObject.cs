using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map object that is not a unit: shots, explosions and shields, energy capsules, wormholes, and
/// the junk and rocks scattered over a planet. Objects are pooled per type by DatabaseContent,
/// which readies them with Initialize and files them into the planet's lists.
/// </summary>
public class OtherObject
{
    #region Kinds of reclamation-style damage, as reported by GetHasTargetTakenCriticalReclamationDamage
    public const int DAMAGE_KIND_RECLAMATION = 0;
    public const int DAMAGE_KIND_REPROCESSING = 1;
    public const int DAMAGE_KIND_OVERLOADING = 2;
    #endregion

    #region State
    public OtherObjectTypeData TypeData = null;
    /// <summary>
    /// Shared with every object of the type, except for explosions and shields, which get their
    /// own so each plays from its first frame.
    /// </summary>
    public ForegroundObjectAnimator Animator = null;
    /// <summary>
    /// Only set for types whose type data needs it; see OtherObjectTypeData.NeedsMobileData.
    /// </summary>
    public OtherObjectMobileData MobileData = null;
    public Planet CurrentPlanet = null;
    public ZenmevelPoint LocationCenter = ZenmevelPoint.Create( 0, 0 );
    public FInt RotationRadians = Mat.Zero;
    /// <summary>
    /// Set when the object should go; the sim collects such objects at the end of the turn.
    /// </summary>
    public bool ToBeRemoved = false;
    /// <summary>
    /// Whether the object was inside the viewport in the current frame's draw pass.
    /// </summary>
    public bool DidRender = false;
    #endregion

    #region Life cycle
    /// <summary>
    /// Objects are pooled per type, so the type is fixed here; Initialize readies the object each
    /// time it is handed out.
    /// </summary>
    public OtherObject( ForegroundObjectType Type )
    {
        if ( OtherObjectTypeData.List[(int)Type] == null )
            OtherObjectTypeData.List[(int)Type] = new OtherObjectTypeData( Type );
        this.TypeData = OtherObjectTypeData.List[(int)Type];
        this.Animator = this.TypeData.BaseAnimator;
        if ( this.TypeData.NeedsMobileData )
        {
            this.MobileData = new OtherObjectMobileData();
            if ( this.TypeData.NeedsShotData )
                this.MobileData.ShotData = new OtherObjectShotData();
            if ( this.TypeData.NeedsWormholeData )
                this.MobileData.WormholeData = new OtherObjectWormholeData();
        }
    }

    /// <summary>
    /// Readies this (new or reused) object at the given point on the planet, with its state as
    /// for a new object. Filing it into the planet's lists is up to the caller.
    /// </summary>
    public void Initialize( int X, int Y, Planet Planet )
    {
        // Explosions and shields get a fresh animator each time, so they play from their first
        // frame; without a UI there are no frames to play and the type's animator is kept.
        if ( !Game.IsUILess )
            this.Animator = this.TypeData.GetAnimatorForUse();
        this.CurrentPlanet = Planet;
        this.LocationCenter = ZenmevelPoint.Create( X, Y );
        this.RotationRadians = Mat.Zero;
        this.ToBeRemoved = false;
        this.DidRender = false;

        if ( this.MobileData != null )
        {
            this.MobileData.Reset( this );
            this.MobileData.ExistedSinceGameSecond = Game.Instance.GameSecond;
            this.MobileData.DestinationPoint = this.LocationCenter;
            if ( this.TypeData.StartingRemainingSecondsNonSim > 0 )
                this.MobileData.RemainingSecondsNonSim = this.TypeData.StartingRemainingSecondsNonSim;
        }
    }
    #endregion

    #region Shots
    /// <summary>
    /// Aims this shot. FGObjectToKill is the unit it will damage, OtherObjectToKill a shot it is
    /// sent to stop (a counter-shot). IsMiss makes the shot fly but do no damage; it then ends at
    /// the edge of the target. A force field takes the hit in place of the target, and the shot
    /// ends at the field's edge. The shot is listed in TargetedByShots of the unit it will damage,
    /// so that unit can count the damage on its way.
    /// </summary>
    public void SetShotObjectToKill( ForegroundObject FGObjectToKill, OtherObject OtherObjectToKill, bool IsMiss, int ShotDamage, int ShotEngineDamage, ForegroundObject ForceField )
    {
        OtherObjectShotData shot = this.MobileData.ShotData;
        if ( shot.FGObjectToKill != null && shot.FGObjectToKill.TargetedByShots != null )
            shot.FGObjectToKill.TargetedByShots.Remove( this );
        if ( shot.ShotBlockedForceField != null && shot.ShotBlockedForceField.TargetedByShots != null )
            shot.ShotBlockedForceField.TargetedByShots.Remove( this );

        shot.FGObjectToKill = FGObjectToKill;
        shot.OtherObjectToKill = OtherObjectToKill;
        shot.IsShotBlocked = IsMiss;
        shot.ShotDamage = ShotDamage;
        shot.ShotEngineDamage = ShotEngineDamage;
        shot.ShotBlockedForceField = ForceField;
        shot.LastShotObjectToKillSetGameSecond = Game.Instance.GameSecond;
        shot.ShotBlockedCenter = ZenmevelPoint.Create( 0, 0 );
        shot.ShotBlockedRadius = 0;

        ForegroundObject takesTheHit = ForceField != null ? ForceField : ( IsMiss ? null : FGObjectToKill );
        if ( ForceField != null )
        {
            shot.ShotBlockedCenter = ForceField.LocationCenter;
            shot.ShotBlockedRadius = ForceField.CurrentForceFieldRadius;
        }
        else if ( IsMiss && FGObjectToKill != null )
        {
            shot.ShotBlockedCenter = FGObjectToKill.LocationCenter;
            shot.ShotBlockedRadius = FGObjectToKill.UnitData.Immutable.LoneUnitRadius;
        }
        if ( takesTheHit != null )
        {
            if ( takesTheHit.TargetedByShots == null )
                takesTheHit.TargetedByShots = new List<OtherObject>();
            if ( !takesTheHit.TargetedByShots.Contains( this ) )
                takesTheHit.TargetedByShots.Add( this );
        }
    }

    /// <summary>
    /// A random one of the type's shot sounds, or "" if it has none.
    /// </summary>
    public string GetShotSoundNonSim()
    {
        string[] sounds = this.TypeData.ShotSounds;
        if ( sounds == null || sounds.Length == 0 )
            return "";
        return sounds[Configuration.NonSimRandom.Next( 0, sounds.Length )];
    }

    /// <summary>
    /// Lands the shot: the unit (or the force field in its way) takes the shot's damage, engine
    /// damage and any reclamation-style damage of the shooter, and dies if that took its last
    /// health. A miss, a countered shot or a counter-shot does no damage to units; a counter-shot
    /// removes the shot it was sent against. With SkipDamage the shot is only detached from its
    /// target. Either way the shot no longer counts as incoming damage afterwards.
    /// </summary>
    public void DoShotHit( bool SkipDamage )
    {
        OtherObjectShotData shot = this.MobileData.ShotData;
        if ( !SkipDamage )
        {
            if ( shot.OtherObjectToKill != null )
                shot.OtherObjectToKill.ToBeRemoved = true;
            else if ( !shot.IsShotBlocked && !shot.IsShotBeingCountered && !shot.IsCounterShot )
            {
                ForegroundObject victim = shot.ShotBlockedForceField != null ? shot.ShotBlockedForceField : shot.FGObjectToKill;
                if ( victim != null && victim.Health > 0 && !victim.ToBeRemoved && victim.CurrentPlanet == this.CurrentPlanet &&
                     !victim.GetHasTemporaryInvincibility() )
                    ApplyShotDamage( shot.ShotBy, victim, shot.ShotDamage, shot.ShotEngineDamage, shot.IsInstaKilling );
            }
        }
        if ( shot.FGObjectToKill != null || shot.OtherObjectToKill != null || shot.ShotBlockedForceField != null )
            this.SetShotObjectToKill( null, null, false, 0, 0, null );
    }

    private void ApplyShotDamage( ForegroundObject Attacker, ForegroundObject Victim, int Damage, int EngineDamage, bool IsInstaKilling )
    {
        if ( Attacker != null && !Attacker.ToBeRemoved )
        {
            if ( Attacker.UnitData.Immutable.IsReclamator ) CheckForReclamationDamage( Attacker, Victim, Damage );
            if ( Attacker.UnitData.Immutable.IsReprocessor ) CheckForReprocessingDamage( Attacker, Victim, Damage );
            if ( Attacker.UnitData.Immutable.IsOverloader ) CheckForOverloadDamage( Attacker, Victim, Damage );
        }
        if ( EngineDamage > 0 && Victim.UnitData.EngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH )
            Victim.EngineDamage += EngineDamage;

        int previousHealth = Victim.Health;
        Victim.SetHealth( previousHealth - Damage, true, true, false, Attacker );
        KillTargetFromShotHit( Attacker, previousHealth, Victim, IsInstaKilling );

        if ( this.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart && !Victim.ToBeRemoved )
            Victim.DisplayShotImpact();
    }

    /// <summary>
    /// Kills the victim if this hit is the one that took its last health: it had health before and
    /// has none now. A unit damaging itself dies of a self-damaging shot.
    /// </summary>
    public static void KillTargetFromShotHit( ForegroundObject Attacker, int PreviousHealth, ForegroundObject Victim, bool IsInstaKill )
    {
        if ( Victim.Health > 0 || PreviousHealth <= 0 || Victim.ToBeRemoved )
            return;
        DeathCause cause;
        if ( Attacker != null && Attacker == Victim )
            cause = DeathCause.SelfDamagingShot;
        else if ( IsInstaKill )
            cause = DeathCause.Instakilled;
        else
            cause = DeathCause.KilledFromShotHit;
        Victim.Die( cause, Attacker );
    }
    #endregion

    #region Reclamation, reprocessing and overloading
    /// <summary>
    /// Books the part of Damage that the target's remaining health can take against the attacker's
    /// player, in the target's per-player amounts; allies and immune targets book nothing.
    /// </summary>
    private static void AddReclamationStyleDamage( ref int[] Amounts, ForegroundObject Attacker, ForegroundObject Target, int Damage )
    {
        if ( Damage <= 0 || Target.Health <= 0 || Target.UnitData.Immutable.IsImmuneToReclamation )
            return;
        if ( Player.AreSameTeam( Attacker.UnitData.PlayerNumber, Target.UnitData.PlayerNumber ) )
            return;
        if ( Amounts == null )
            Amounts = new int[Game.Instance.players.Length];
        Amounts[Attacker.UnitData.PlayerNumber] += Damage > Target.Health ? Target.Health : Damage;
    }

    public static void CheckForReclamationDamage( ForegroundObject Attacker, ForegroundObject Target, int Damage )
    {
        AddReclamationStyleDamage( ref Target.PlayerReclamationAmounts, Attacker, Target, Damage );
    }

    public static void CheckForReprocessingDamage( ForegroundObject Attacker, ForegroundObject Target, int Damage )
    {
        AddReclamationStyleDamage( ref Target.PlayerReprocessingAmounts, Attacker, Target, Damage );
    }

    public static void CheckForOverloadDamage( ForegroundObject Attacker, ForegroundObject Target, int Damage )
    {
        AddReclamationStyleDamage( ref Target.PlayerOverloadingAmounts, Attacker, Target, Damage );
    }

    /// <summary>
    /// True once one player has done at least half the target's maximum health as reclamation,
    /// reprocessing or overloading damage, which means that player takes the unit over when it
    /// dies. Who is that player and How the kind of damage (the DAMAGE_KIND_ constants); both are
    /// -1 when false. Of several such players the one with the most damage wins.
    /// </summary>
    public static bool GetHasTargetTakenCriticalReclamationDamage( ForegroundObject Target, out int Who, out int How )
    {
        Who = -1;
        How = -1;
        int best = 0;
        int threshold = ( Target.UnitData.MaxHealth + 1 ) / 2;
        FindLargestAmount( Target.PlayerReclamationAmounts, DAMAGE_KIND_RECLAMATION, threshold, ref best, ref Who, ref How );
        FindLargestAmount( Target.PlayerReprocessingAmounts, DAMAGE_KIND_REPROCESSING, threshold, ref best, ref Who, ref How );
        FindLargestAmount( Target.PlayerOverloadingAmounts, DAMAGE_KIND_OVERLOADING, threshold, ref best, ref Who, ref How );
        return Who >= 0;
    }

    private static void FindLargestAmount( int[] Amounts, int Kind, int Threshold, ref int Best, ref int Who, ref int How )
    {
        if ( Amounts == null ) return;
        for ( int i = 0; i < Amounts.Length; i++ )
        {
            if ( Amounts[i] < Threshold || Amounts[i] <= Best ) continue;
            Best = Amounts[i];
            Who = i;
            How = Kind;
        }
    }

    /// <summary>
    /// An overloaded unit discharges when it dies: the overload booked by the player with the most
    /// of it is dealt out evenly to the dead unit's allies (the units not on that player's team)
    /// within four of its radii, which can kill them in turn.
    /// </summary>
    public static void CheckForOverloadingOnDeath( ForegroundObject Dead, Planet DeathPlanet )
    {
        int[] amounts = Dead.PlayerOverloadingAmounts;
        if ( amounts == null || DeathPlanet == null )
            return;
        int overloader = -1;
        int amount = 0;
        for ( int i = 0; i < amounts.Length; i++ )
        {
            if ( amounts[i] <= amount ) continue;
            amount = amounts[i];
            overloader = i;
        }
        if ( overloader < 0 )
            return;

        int range = Dead.UnitData.Immutable.LoneUnitRadius * 4;
        List<ForegroundObject> victims = new List<ForegroundObject>();
        List<ForegroundObject> units = DeathPlanet.FgPlayerUnits;
        for ( int i = 0; i < units.Count; i++ )
        {
            ForegroundObject unit = units[i];
            if ( unit == Dead || unit.Health <= 0 || unit.ToBeRemoved || unit.UnitData.Immutable.IsInvincible ) continue;
            if ( Player.AreSameTeam( unit.UnitData.PlayerNumber, overloader ) ) continue;
            if ( !Player.AreSameTeam( unit.UnitData.PlayerNumber, Dead.UnitData.PlayerNumber ) ) continue;
            if ( Mat.ApproxDistanceBetweenPointsFast( Dead.LocationCenter, unit.LocationCenter, range ) > range ) continue;
            victims.Add( unit );
        }
        if ( victims.Count == 0 )
            return;
        int share = amount / victims.Count;
        if ( share <= 0 )
            return;
        for ( int i = 0; i < victims.Count; i++ )
        {
            ForegroundObject victim = victims[i];
            int previousHealth = victim.Health;
            victim.SetHealth( previousHealth - share, true, true, false, null );
            KillTargetFromShotHit( null, previousHealth, victim, false );
        }
    }
    #endregion

    #region Movement
    /// <summary>
    /// The sim step: turns turning objects, flies shots towards their target and ends them on
    /// arrival, and ends explosions whose animation has played. With MoveInstantly a shot does its
    /// whole remaining flight at once.
    /// </summary>
    public void MoveOther( bool MoveInstantly )
    {
        if ( this.ToBeRemoved )
            return;
        if ( this.TypeData.OtherRotationSpeed != Mat.Zero )
        {
            this.RotationRadians += this.TypeData.OtherRotationSpeed;
            if ( this.RotationRadians >= Mat.PI + Mat.PI )
                this.RotationRadians -= Mat.PI + Mat.PI;
        }
        if ( this.MobileData == null )
            return;
        if ( this.MobileData.ShotData != null )
            this.MoveShot( MoveInstantly );
        else if ( this.TypeData.DiesWithAnimatorNonSim && this.GetHasAnimationFinished() )
            this.ToBeRemoved = true;
    }

    private void MoveShot( bool MoveInstantly )
    {
        OtherObjectMobileData mobile = this.MobileData;
        OtherObjectShotData shot = mobile.ShotData;

        // A shot waits out its emission delay before it leaves the shooter.
        if ( shot.RemainingEmissionDelayInPartsOfASecond > Mat.Zero && !MoveInstantly )
        {
            shot.RemainingEmissionDelayInPartsOfASecond -= Game.Instance.Options.Performance.PercentOfSecondPerFrame;
            return;
        }

        // Follow the target while it lives on this planet; a shot aimed at a force field or a miss
        // keeps its set destination.
        if ( shot.OtherObjectToKill != null )
        {
            if ( shot.OtherObjectToKill.ToBeRemoved || shot.OtherObjectToKill.CurrentPlanet != this.CurrentPlanet )
                shot.OtherObjectToKill = null;
            else
                mobile.DestinationPoint = shot.OtherObjectToKill.LocationCenter;
        }
        else if ( shot.FGObjectToKill != null && !shot.IsShotBlocked )
        {
            ForegroundObject target = shot.FGObjectToKill;
            if ( target.Health <= 0 || target.ToBeRemoved || target.CurrentPlanet != this.CurrentPlanet )
                this.RetargetOrLoseTarget();
            else if ( shot.ShotBlockedForceField == null )
                mobile.DestinationPoint = target.LocationCenter;
        }

        // A shot type without a speed lands at once.
        int speed = MoveInstantly || this.TypeData.MoveSpeed <= 0 ? int.MaxValue / 4 : this.TypeData.MoveSpeed;
        bool arrived = false;
        int distance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, mobile.DestinationPoint, -1 );
        if ( distance <= speed )
        {
            mobile.LastMovedX = mobile.DestinationPoint.X - this.LocationCenter.X;
            mobile.LastMovedY = mobile.DestinationPoint.Y - this.LocationCenter.Y;
            this.LocationCenter = mobile.DestinationPoint;
            arrived = true;
        }
        else
        {
            FInt angle = Mat.AngleBetweenPointsRadians( this.LocationCenter, mobile.DestinationPoint );
            this.RotationRadians = angle;
            mobile.LastMovedX = ( speed * Mat.Cos( angle ) ).IntValue;
            mobile.LastMovedY = ( speed * Mat.Sin( angle ) ).IntValue;
            this.LocationCenter = ZenmevelPoint.Create( this.LocationCenter.X + mobile.LastMovedX, this.LocationCenter.Y + mobile.LastMovedY );
        }
        mobile.IsMoving = mobile.LastMovedX != 0 || mobile.LastMovedY != 0;

        // A shot stops at the edge of whatever blocks it, and never flies past its range.
        if ( !arrived && shot.ShotBlockedRadius > 0 &&
             Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, shot.ShotBlockedCenter, shot.ShotBlockedRadius ) <= shot.ShotBlockedRadius )
            arrived = true;
        if ( !arrived && shot.ShotAttackRange > 0 &&
             Mat.ApproxDistanceBetweenPointsFast( shot.ShotFrom, this.LocationCenter, shot.ShotAttackRange ) > shot.ShotAttackRange )
            arrived = true;

        if ( arrived )
        {
            mobile.IsMoving = false;
            this.ToBeRemoved = true;
        }
    }

    /// <summary>
    /// The target is gone. A homing shot takes the shooter's current target if it has one here;
    /// any other shot flies on to its last destination and does no damage there.
    /// </summary>
    private void RetargetOrLoseTarget()
    {
        OtherObjectShotData shot = this.MobileData.ShotData;
        ForegroundObject shooter = shot.ShotBy;
        ForegroundObject newTarget = null;
        if ( this.TypeData.CanAcquireNewTargetIfFirstGoesAway && shooter != null && !shooter.ToBeRemoved )
            newTarget = shooter.ObjectToKill;
        if ( newTarget != null && newTarget.Health > 0 && !newTarget.ToBeRemoved && newTarget.CurrentPlanet == this.CurrentPlanet )
        {
            this.SetShotObjectToKill( newTarget, null, false, newTarget.GetAttackPowerAgainstThis( shooter ), shot.ShotEngineDamage, null );
            this.MobileData.DestinationPoint = newTarget.LocationCenter;
        }
        else
            this.SetShotObjectToKill( null, null, true, 0, 0, null );
    }

    /// <summary>
    /// The frame-time step for objects that move outside the sim: counts down a timed lifetime and
    /// ends the object when it runs out or when its animation has played.
    /// </summary>
    public void MoveNonSim()
    {
        if ( this.ToBeRemoved || this.MobileData == null )
            return;
        if ( this.MobileData.RemainingSecondsNonSim > 0 )
        {
            this.MobileData.RemainingSecondsNonSim -= Time.deltaTime;
            if ( this.MobileData.RemainingSecondsNonSim <= 0 )
            {
                this.MobileData.RemainingSecondsNonSim = 0;
                this.ToBeRemoved = true;
            }
        }
        if ( this.TypeData.DiesWithAnimatorNonSim && this.GetHasAnimationFinished() )
            this.ToBeRemoved = true;
    }

    /// <summary>
    /// True when a one-shot animation has reached its last frame; also true when there are no
    /// frames to play (as on a process without UI), so such objects do not linger.
    /// </summary>
    private bool GetHasAnimationFinished()
    {
        if ( this.Animator == null || this.Animator.Images == null || this.Animator.Images.Length <= 1 )
            return true;
        if ( this.Animator.IsAnimationLooping )
            return false;
        return this.Animator.LastAnimation >= this.Animator.Images.Length - 1;
    }
    #endregion

    #region Rendering
    /// <summary>
    /// The area the object's image covers, in game units, for viewport culling.
    /// </summary>
    public ZenmevelRectangle CalculateDisplayBounds()
    {
        IGameImage image = this.Animator == null ? null : ( this.Animator.Image ?? this.Animator.FarZoomImage );
        if ( image == null )
            return ZenmevelRectangle.Create( this.LocationCenter.X, this.LocationCenter.Y, 0, 0 );
        float scale = this.MobileData == null ? 1f : this.MobileData.DrawScale;
        int halfWidth = (int)( image.SpriteHalfWidth * scale );
        int halfHeight = (int)( image.SpriteHalfHeight * scale );
        return ZenmevelRectangle.Create( this.LocationCenter.X - halfWidth, this.LocationCenter.Y - halfHeight, halfWidth + halfWidth, halfHeight + halfHeight );
    }

    /// <summary>
    /// At far zoom only objects with a far-zoom icon are drawn, in screen space; up close the
    /// current animation frame is drawn at the object's scale and rotation. A shot still waiting
    /// to be fired is not drawn.
    /// </summary>
    public void Render( UnityRenderer R, DrawLayer Layer )
    {
        if ( this.Animator == null || this.ToBeRemoved )
            return;
        if ( this.MobileData != null )
        {
            if ( this.MobileData.VisibilityDelay > 0 )
                return;
            if ( this.MobileData.ShotData != null && this.MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond > Mat.Zero )
                return;
        }

        if ( R.IsFarZoom )
        {
            if ( this.Animator.FarZoomImage == null )
                return;
            ZenmevelPoint screenPoint = Game.Instance.PointToCursor( this.LocationCenter );
            float rotation = this.Animator.FarZoomImageRotates ? ( this.RotationRadians - this.Animator.FarZoomImageRotationOffsetRadians ).ToFloatNonSimRadiansToDegrees() : 0f;
            R.DrawImage( this.Animator.FarZoomImage, screenPoint.X, screenPoint.Y, ColorMath.White, this.TypeData.Shader, rotation, DrawFrom.CenterScreen, Layer );
            return;
        }

        if ( this.Animator.Image == null )
            return;
        float rotationDegrees = this.RotationRadians.ToFloatNonSimRadiansToDegrees();
        float scale = this.MobileData == null ? 1f : this.MobileData.DrawScale;
        if ( scale != 1f )
            R.DrawImageScaled( this.Animator.Image, this.LocationCenter.X, this.LocationCenter.Y, ColorMath.White, this.TypeData.Shader, rotationDegrees, scale, DrawFrom.CenterGameUnits, Layer );
        else
            R.DrawImage( this.Animator.Image, this.LocationCenter.X, this.LocationCenter.Y, ColorMath.White, this.TypeData.Shader, rotationDegrees, DrawFrom.CenterGameUnits, Layer );
    }

    /// <summary>
    /// Text drawn over the object in screen space: a wormhole shows the name of the planet it leads
    /// to below itself, in red while it is active.
    /// </summary>
    public void RenderTextOverlay( UnityRenderer R )
    {
        if ( this.MobileData == null || this.MobileData.WormholeData == null || this.MobileData.WormholeData.WormholeEndpoint == null )
            return;
        IGameImage image = this.Animator == null ? null : ( R.IsFarZoom ? this.Animator.FarZoomImage : this.Animator.Image );
        int belowImage = image == null ? 0 : image.SpriteHalfHeight;
        ZenmevelPoint screenPoint = R.IsFarZoom
            ? Game.Instance.PointToCursor( this.LocationCenter )
            : Game.Instance.PointToCursor( this.LocationCenter.X, this.LocationCenter.Y + belowImage );
        if ( R.IsFarZoom )
            screenPoint.Y += belowImage;
        Color color = this.MobileData.WormholeData.IsWormholeActive ? ColorMath.Red : ColorMath.White;
        R.DrawDelayedGUITextAutosized( this.MobileData.WormholeData.WormholeEndpoint.Name, screenPoint.X, screenPoint.Y, 300, AnchorLocation.Up, color, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
    }
    #endregion
}
