using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The unit relative chart export, a debug tool: every mobile armed unit type fights every other
/// one, a group against a group on an empty planet, and the outcome of each fight is recorded;
/// FinishExportUnitRelativeChart writes the chart. The work can be shared among several running
/// copies ("cores"): each takes every n-th fight, and core 1 gathers the others' part files.
/// Started from the command line (-exportunitrelativechart, -core=N, -cores=M) or by the debug key.
/// </summary>
public partial class Game
{
    /// <summary>Ships on each side of a fight.</summary>
    private const int UNIT_RELATIVE_GROUP_SIZE = 10;
    /// <summary>How far apart the two groups start.</summary>
    private const int UNIT_RELATIVE_START_DISTANCE = 3000;

    /// <summary>The fights this core still has to run: attacker type, then defender type.</summary>
    private readonly List<KeyValuePair<ForegroundObjectType, ForegroundObjectType>> unitRelativeMatchups = new List<KeyValuePair<ForegroundObjectType, ForegroundObjectType>>();
    private readonly List<ForegroundObject> unitRelativeAttackers = new List<ForegroundObject>();
    private readonly List<ForegroundObject> unitRelativeDefenders = new List<ForegroundObject>();
    private int unitRelativeFightStartSecond = 0;
    private Planet unitRelativePlanet = null;

    /// <summary>Reads the export switches from the command line; called by DoFirstUpdateInitialization.</summary>
    private void ReadUnitRelativeChartCommandLine( string Arg )
    {
        string arg = Arg.ToLowerInvariant();
        if ( arg == "-exportunitrelativechart" )
            this.IsExportingUnitRelativeChart = true;
        else if ( arg.StartsWith( "-core=" ) )
            this.UnitTypesCoreIndex = Math.Max( 1, Convert.ToInt32( arg.Substring( 6 ) ) );
        else if ( arg.StartsWith( "-cores=" ) )
            this.UnitTypesNumberOfCores = Math.Max( 1, Convert.ToInt32( arg.Substring( 7 ) ) );
    }

    /// <summary>
    /// Sets up the export: the list of this core's fights, a cleared galaxy with one empty planet,
    /// a human side (player 0) and an AI side (player 8), then the first fight. With
    /// KeepEarlierResults the results already gathered are kept (a restart after a reload).
    /// </summary>
    private void StartExportUnitRelativeChart( bool KeepEarlierResults )
    {
        this.IsExportingUnitRelativeChart = true;
        this.UnitRelativeHasFinished = false;
        if ( !KeepEarlierResults )
            this.UnitRelativeStrengthResults.Clear();
        if ( this.UnitTypesCoreIndex > this.UnitTypesNumberOfCores )
            this.UnitTypesNumberOfCores = this.UnitTypesCoreIndex;
        this.UnitTypesCoreFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + this.UnitTypesCoreIndex + ".dat";
        // The part files and the chart go to the Data folder.
        System.IO.Directory.CreateDirectory( Configuration.GetLocalApplicationDataFolder() + "Data" );

        this.ClearEntireGame( true, true );
        this.IsGameHostNonSim = true;
        this.SetLoggedInLocalPlayerNumberAs( 0 );
        this.players[0].Type = PlayerType.Player;
        this.players[8].Type = PlayerType.AI;
        // Started from the command line no game has made the sides' unit types yet.
        this.players[0].ResetUnitTypes();
        this.players[8].ResetUnitTypes();
        this.unitRelativePlanet = this.AddPlanet( 0, 0, 0, PlanetType.None, 0 );
        this.SetCurrentPlanet( this.unitRelativePlanet );

        // Every pair of distinct fighting types the game fields (none of a disabled expansion, as
        // AddFgObject refuses them); fight i belongs to core (i % cores) + 1.
        List<ForegroundObjectType> fighters = new List<ForegroundObjectType>();
        ForegroundUnitType[] types = this.players[0].UnitTypes;
        for ( int i = 0; i < types.Length; i++ )
        {
            ForegroundUnitType type = types[i];
            if ( type == null || !type.Immutable.IsInitialized )
                continue;
            if ( type.MoveSpeed <= 0 || type.AttackPower <= 0 || type.MaxHealth <= 0 )
                continue;
            if ( type.Immutable.AssociatedExpansion != Expansion.None && !this.Options.EnabledExpansions[(int)type.Immutable.AssociatedExpansion] )
                continue;
            fighters.Add( type.Immutable.Type );
        }
        this.unitRelativeMatchups.Clear();
        int index = 0;
        for ( int a = 0; a < fighters.Count; a++ )
        {
            for ( int d = 0; d < fighters.Count; d++ )
            {
                if ( a == d )
                    continue;
                if ( index % this.UnitTypesNumberOfCores == this.UnitTypesCoreIndex - 1 )
                    this.unitRelativeMatchups.Add( new KeyValuePair<ForegroundObjectType, ForegroundObjectType>( fighters[a], fighters[d] ) );
                index++;
            }
        }

        this.Turn = 1;
        this.ProcessingTurn = 1;
        this.ProcessCycle = 0;
        this.CurrentCyclesPerTurn = this.Options.Performance.BaseCyclesPerTurn;
        this.SetRunStatus( RunStatus.Running, false );
        this.FreezeGameLoop = false;
        this.StartNextUnitRelativeFight();
    }

    /// <summary>Places the two groups of the next fight, or finishes when none is left.</summary>
    private void StartNextUnitRelativeFight()
    {
        this.RemoveUnitRelativeFighters();
        if ( this.unitRelativeMatchups.Count == 0 )
        {
            this.FinishExportUnitRelativeChart();
            return;
        }
        KeyValuePair<ForegroundObjectType, ForegroundObjectType> fight = this.unitRelativeMatchups[0];
        // The fight number seeds the turns' random stream, so a fight plays out the same on every run.
        this.unitTypesForExportTimer++;
        int half = UNIT_RELATIVE_START_DISTANCE / 2;
        for ( int i = 0; i < UNIT_RELATIVE_GROUP_SIZE; i++ )
        {
            ZenmevelPoint offset = this.CircularShipPostionOffsets[i % this.CircularShipPostionOffsets.Length];
            ForegroundObject attacker = this.AddFgObject( this.GetNextFGObjectNumber(), -half + offset.X, offset.Y, this.unitRelativePlanet, fight.Key, 0,
                false, false, false, false, true, true, true, ActionStatus.Normal, null, -1, false );
            if ( attacker != null )
                this.unitRelativeAttackers.Add( attacker );
            ForegroundObject defender = this.AddFgObject( this.GetNextFGObjectNumber(), half + offset.X, offset.Y, this.unitRelativePlanet, fight.Value, 8,
                false, false, false, false, true, true, true, ActionStatus.Normal, null, -1, false );
            if ( defender != null )
                this.unitRelativeDefenders.Add( defender );
        }
        // Carriers start with an empty hold, as the game's other spawners give them one; drawing
        // a carrier's health reads it.
        foreach ( ForegroundObject fighter in this.unitRelativeAttackers.Concat( this.unitRelativeDefenders ) )
            fighter.BarracksContainedUnits = new List<ForegroundObjectType>();
        // Both groups close in on each other; once in range they fight on their own.
        for ( int i = 0; i < this.unitRelativeAttackers.Count; i++ )
            this.unitRelativeAttackers[i].SetDestination( ZenmevelPoint.Create( half, 0 ), false, true );
        for ( int i = 0; i < this.unitRelativeDefenders.Count; i++ )
            this.unitRelativeDefenders[i].SetDestination( ZenmevelPoint.Create( -half, 0 ), false, true );
        this.unitRelativeFightStartSecond = this.GameSecond;
    }

    /// <summary>
    /// Each cycle of the export: a fight is over when one side is gone or MAX_RELATIVE_TIME game
    /// seconds have passed. Its result (the attackers' health left, ships left and time taken) is
    /// recorded and the next fight begins.
    /// </summary>
    private void CheckExportUnitRelative()
    {
        if ( this.UnitRelativeHasFinished || this.unitRelativeMatchups.Count == 0 )
            return;
        int attackersLeft = CountLiving( this.unitRelativeAttackers );
        int defendersLeft = CountLiving( this.unitRelativeDefenders );
        int timeTaken = this.GameSecond - this.unitRelativeFightStartSecond;
        if ( attackersLeft > 0 && defendersLeft > 0 && timeTaken < MAX_RELATIVE_TIME )
            return;

        long health = 0, maxHealth = 0;
        for ( int i = 0; i < this.unitRelativeAttackers.Count; i++ )
        {
            ForegroundObject fg = this.unitRelativeAttackers[i];
            maxHealth += fg.UnitData.MaxHealth;
            if ( !fg.ToBeRemoved && fg.Health > 0 )
                health += fg.Health;
        }
        KeyValuePair<ForegroundObjectType, ForegroundObjectType> fight = this.unitRelativeMatchups[0];
        this.unitRelativeMatchups.RemoveAt( 0 );
        UnitRelativeStrengthResult result = new UnitRelativeStrengthResult( fight.Key, fight.Value, timeTaken, attackersLeft,
            maxHealth > 0 ? (int)( health * 100 / maxHealth ) : 0 );
        this.UnitRelativeStrengthResults.Add( result );

        this.StartNextUnitRelativeFight();
    }

    private static int CountLiving( List<ForegroundObject> Group )
    {
        int count = 0;
        for ( int i = 0; i < Group.Count; i++ )
        {
            if ( !Group[i].ToBeRemoved && Group[i].Health > 0 )
                count++;
        }
        return count;
    }

    /// <summary>Takes the last fight's survivors (and anything left over) off the planet.</summary>
    private void RemoveUnitRelativeFighters()
    {
        this.UnitRelativeObjectsToRemove.AddRange( this.unitRelativeAttackers );
        this.UnitRelativeObjectsToRemove.AddRange( this.unitRelativeDefenders );
        for ( int i = 0; i < this.UnitRelativeObjectsToRemove.Count; i++ )
        {
            ForegroundObject fg = this.UnitRelativeObjectsToRemove[i];
            if ( this.TryGetFgObject( fg.FGObjectNumber ) == fg )
                this.RemoveFgObject( fg, false );
        }
        this.UnitRelativeObjectsToRemove.Clear();
        this.unitRelativeAttackers.Clear();
        this.unitRelativeDefenders.Clear();
    }
}
