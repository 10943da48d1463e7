using System;
using System.Collections.Generic;

/// <summary>
/// The registry of live foreground objects: lookup by number, removal, and the galaxy-wide counts
/// of special unit types.
/// </summary>
public partial class Game
{
    private readonly List<ForegroundObject> workingForegoundObjects = new List<ForegroundObject>();

    /// <summary>The live object with this number, or null when there is none (or it was removed).</summary>
    public ForegroundObject TryGetFgObject( int FGObjectNumber )
    {
        ForegroundObject fg;
        if ( !this.globalFgObjectsInternal.TryGetValue( FGObjectNumber, out fg ) )
            return null;
        return fg;
    }

    /// <summary>
    /// Takes an object out of the game: the story logic's list, its owner's lists (first, so the
    /// victory check sees a dying home command station gone), its removal clean-up (with its events,
    /// such as victory checks, when TriggerEvents is set; a unit handed to another player skips
    /// them), the selection and cursor, the special-type counts and the registry. The
    /// AI's copy is dropped through the AI command queue.
    /// </summary>
    public void RemoveFgObject( ForegroundObject FGObject, bool TriggerEvents )
    {
        if ( FGObject == null )
            return;
        if ( FGObject.UnitData != null && FGObject.UnitData.Immutable.IsRelatedToFallenSpireSpecialLogic )
            SpecialLogic_FallenSpire.Instance.PerformPreRemovalLogicForObject( FGObject );
        if ( FGObject.UnitData != null && FGObject.UnitData.Player != null )
            FGObject.UnitData.Player.RemoveShip( FGObject );
        FGObject.RemovalEventCleanup( TriggerEvents );

        if ( this.selectedObjs.Remove( FGObject ) )
            this.SelectedChangedNonSim = true;
        if ( this.objectWithCursorOver == FGObject )
            this.objectWithCursorOver = null;
        if ( this.buildingObject == FGObject )
            this.buildingObject = null;

        ForegroundObject registered;
        if ( this.globalFgObjectsInternal.TryGetValue( FGObject.FGObjectNumber, out registered ) && registered == FGObject )
        {
            this.globalFgObjectsInternal.Remove( FGObject.FGObjectNumber );
            if ( this.GlobalShipCount > 0 )
                this.GlobalShipCount--;
            if ( FGObject.UnitData != null && FGObject.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType )
                this.ChangeGalaxyWideCountOfSpecialType( FGObject.UnitData.Immutable.Type, -1 );
            if ( AILoop.Instance.IsAIRunning )
                AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.RemoveUnit, FGObject.FGObjectNumber ) );
        }
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }

    /// <summary>
    /// Takes a shot, wormhole, resource or other non-unit object off its planet, out of every
    /// list of that planet that can hold it.
    /// </summary>
    public void RemoveOtherObject( OtherObject Other )
    {
        if ( Other == null )
            return;
        Planet planet = Other.CurrentPlanet;
        if ( planet != null )
        {
            planet.FgOther.Remove( Other );
            planet.FgOtherMoving.Remove( Other );
            planet.FgOtherShotsExplosions.Remove( Other );
            planet.FgResources.Remove( Other );
            planet.FgWormholes.Remove( Other );
            planet.FgEnergyCapsules.Remove( Other );
        }
        Other.ToBeRemoved = true;
        IsThereAnyReasonToDrawAFrameRightNow = true;
    }

    /// <summary>How many live objects of a special (tracked) type exist in the whole galaxy.</summary>
    public int GetGalaxyWideCountOfSpecialType( ForegroundObjectType Type )
    {
        int count;
        if ( !this.galaxyWideUnitTypeCountsForSpecialTypesOnly.TryGetValue( Type, out count ) )
            return 0;
        return count;
    }

    /// <summary>Adds Change to the galaxy-wide count of a tracked type; counts never go below zero.</summary>
    public void ChangeGalaxyWideCountOfSpecialType( ForegroundObjectType Type, int Change )
    {
        int count;
        this.galaxyWideUnitTypeCountsForSpecialTypesOnly.TryGetValue( Type, out count );
        count += Change;
        if ( count < 0 )
            count = 0;
        this.galaxyWideUnitTypeCountsForSpecialTypesOnly[Type] = count;
    }
}
