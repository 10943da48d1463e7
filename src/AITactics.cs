using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The AI thread's unit-level tactics. AILoop runs the passes in turn (combat, waiting, and once
/// per round the wormhole-path, carrier, non-combat, cleanup and removal passes) over the AI's
/// copy of the units; the orders go out as AI game commands through AILoop.RequestCommand, so the
/// simulation carries them out on every peer. Only units of the AI players (8 and up) are given
/// orders here.
/// </summary>
public static class AITactics
{
    /// <summary>
    /// Ships of one kind gathered idle on one planet beyond this many are put into a carrier.
    /// </summary>
    private const int CARRIER_SHIP_THRESHOLD = 100;
    /// <summary>
    /// Game seconds a group waits at its wait point before it goes in regardless.
    /// </summary>
    private const int MAX_WAIT_SECONDS = 300;
    /// <summary>
    /// Distance past which a guard is sent back to what it guards.
    /// </summary>
    private const int GUARD_LEASH_RANGE = 2000;
    /// <summary>
    /// AI sync cycles a unit may go unmentioned before the AI assumes it is gone. An unchanged
    /// unit is sent again only once its last sync is 20 cycles old, and the
    /// update carries the cycle of the send before it, so a live unit's lag reaches about two
    /// such rounds (up to 60 seen); four rounds leave room for a stalled budget.
    /// </summary>
    private const int SYNC_CYCLES_BEFORE_LATENT_REMOVAL = 4 * 20;

    private static readonly List<AIUnit> tempUnitList = new List<AIUnit>();
    private static readonly StringBuilder tempBuilder = new StringBuilder();

    #region Orders
    /// <summary>
    /// Sends one unit to a point on its planet; the unit's known destination is updated at once
    /// so the same order is not given again before the next sync.
    /// </summary>
    public static void Move( AIUnit Unit, ZenmevelPoint Point, int AttackMove, int Waypoint )
    {
        if ( Unit == null )
            return;
        GameCommand command = GameCommand.Create( GameCommandType.SetMoveDestination, true );
        command.Fill( Unit.FGObjectNumber.ToString(), Point.X, Point.Y, AttackMove, Waypoint, 0, 0 );
        AILoop.Instance.RequestCommand( command );
        Unit.DestinationPoint = Point;
    }

    /// <summary>
    /// Orders a unit along a wormhole path (planet numbers split by ':', or "A" and a planet
    /// number for an automatic path). False when there is no path to give.
    /// </summary>
    public static bool SetWormholePath( AIUnit Unit, string Path, bool ClearCommands )
    {
        if ( Unit == null )
            return false;
        tempUnitList.Clear();
        tempUnitList.Add( Unit );
        bool result = SetWormholePath( tempUnitList, Path, ClearCommands );
        tempUnitList.Clear();
        return result;
    }

    /// <summary>
    /// Orders the whole group along the path in one command. False when the group is empty or
    /// there is no path.
    /// </summary>
    public static bool SetWormholePath( List<AIUnit> Units, string Path, bool ClearCommands )
    {
        if ( Units == null || Units.Count == 0 || string.IsNullOrEmpty( Path ) )
            return false;
        string objects = GetObjectList( Units, null );
        if ( objects.Length == 0 )
            return false;
        GameCommand command = GameCommand.Create( GameCommandType.SetWormholePath, true );
        command.Fill( objects, Path, 0, ClearCommands ? 1 : 0, 0, GetSlowestMoveSpeed( Units ) );
        AILoop.Instance.RequestCommand( command );
        return true;
    }

    /// <summary>
    /// Orders the units to attack one target. Units already on it, units still building and
    /// units that cannot hurt it can be left out; false when nobody was given the order.
    /// </summary>
    public static bool Attack( List<AIUnit> Units, int TargetFGObjectNumber, int AttackMove, int Waypoint,
        bool SkipUnitsAlreadyAttackingIt, bool SkipSelfBuildingUnits, bool SkipUnitsThatCannotHurtIt )
    {
        if ( Units == null || Units.Count == 0 )
            return false;
        AIUnit target = AILoop.Instance.TryGetAIUnit( TargetFGObjectNumber );
        if ( target == null )
            return false;
        tempUnitList.Clear();
        for ( int i = 0; i < Units.Count; i++ )
        {
            AIUnit unit = Units[i];
            if ( unit == null || unit.FGObjectNumber == TargetFGObjectNumber )
                continue;
            if ( SkipUnitsAlreadyAttackingIt && unit.ObjectToKillNumber == TargetFGObjectNumber )
                continue;
            if ( SkipSelfBuildingUnits && unit.IsSelfBuilding )
                continue;
            if ( SkipUnitsThatCannotHurtIt && target.GetAttackPowerAgainstThis( unit, true ) <= 0 )
                continue;
            tempUnitList.Add( unit );
        }
        if ( tempUnitList.Count == 0 )
            return false;
        GameCommand command = GameCommand.Create( GameCommandType.SetAttackTarget, true );
        command.Fill( GetObjectList( tempUnitList, null ), TargetFGObjectNumber.ToString(), AttackMove, Waypoint,
            GetSlowestMoveSpeed( tempUnitList ), 0 );
        AILoop.Instance.RequestCommand( command );
        for ( int i = 0; i < tempUnitList.Count; i++ )
            tempUnitList[i].ObjectToKillNumber = TargetFGObjectNumber;
        tempUnitList.Clear();
        return true;
    }

    private static void Stop( List<AIUnit> Units )
    {
        if ( Units.Count == 0 )
            return;
        GameCommand command = GameCommand.Create( GameCommandType.StopUnit, true );
        command.Fill( GetObjectList( Units, null ) );
        AILoop.Instance.RequestCommand( command );
    }

    private static void ClearWaitPoint( List<AIUnit> Units )
    {
        if ( Units.Count == 0 )
            return;
        GameCommand command = GameCommand.Create( GameCommandType.ClearWaitPoint, true );
        command.Fill( GetObjectList( Units, null ), 0 );
        AILoop.Instance.RequestCommand( command );
    }

    private static string GetObjectList( List<AIUnit> Units, Predicate<AIUnit> Filter )
    {
        tempBuilder.Length = 0;
        for ( int i = 0; i < Units.Count; i++ )
        {
            if ( Filter != null && !Filter( Units[i] ) )
                continue;
            if ( tempBuilder.Length > 0 )
                tempBuilder.Append( ',' );
            tempBuilder.Append( Units[i].FGObjectNumber );
        }
        return tempBuilder.ToString();
    }

    private static int GetSlowestMoveSpeed( List<AIUnit> Units )
    {
        int slowest = 0;
        for ( int i = 0; i < Units.Count; i++ )
        {
            int speed = Units[i].EffectiveMoveSpeed;
            if ( speed > 0 && ( slowest == 0 || speed < slowest ) )
                slowest = speed;
        }
        return slowest;
    }
    #endregion

    /// <summary>
    /// How boldly the AI weighs human defences: human strength is divided by this. Harder AIs
    /// are bolder (difficulty 7 is 1), cowardly ones half as bold. With no player given, the
    /// boldest AI player counts.
    /// </summary>
    public static FInt GetOverallAIEagernessToAttackMultiplier( AIPlayer Player )
    {
        if ( Player != null )
            return GetEagerness( Player );
        FInt best = Mat.Zero;
        for ( int i = 0; i < AILoop.Instance.players.Length; i++ )
        {
            AIPlayer aiPlayer = AILoop.Instance.players[i];
            if ( aiPlayer == null || aiPlayer.Type != PlayerType.AI )
                continue;
            FInt eagerness = GetEagerness( aiPlayer );
            if ( eagerness > best )
                best = eagerness;
        }
        return best > Mat.Zero ? best : Mat.One;
    }

    private static FInt GetEagerness( AIPlayer Player )
    {
        FInt eagerness = Player.AIDifficulty / (FInt)7;
        if ( eagerness < FInt.FromParts( 0, 500 ) )
            eagerness = FInt.FromParts( 0, 500 );
        if ( Player.AITypeData != null && Player.AITypeData.IsCowardly )
            eagerness = eagerness / (FInt)2;
        return eagerness;
    }

    #region Passes
    private static bool GetIsAIControlled( AIUnit Unit )
    {
        if ( Unit == null || Unit.PlayerNumber < 8 || Unit.CurrentPlanet == null || Unit.UnitData == null )
            return false;
        AIPlayer player = AILoop.Instance.players[Unit.PlayerNumber];
        return player != null && player.Type == PlayerType.AI;
    }

    private static bool GetIsMobileCombatUnit( AIUnit Unit )
    {
        return Unit.EffectiveMoveSpeed > 0 && Unit.UnitData.AttackPower > 0 && !Unit.IsSelfBuilding
            && !Unit.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat;
    }

    private static AIUnitRollup GetRollup( AIUnit Unit )
    {
        AIUnitRollup[] rollups = Unit.CurrentPlanet.TeamUnits;
        if ( Unit.TeamNumber < 0 || Unit.TeamNumber >= rollups.Length )
            return null;
        return rollups[Unit.TeamNumber];
    }

    /// <summary>
    /// Idle AI fighters on a planet with enemy military go for the nearest enemy fighter they can
    /// hurt; units already fighting or under way keep their orders.
    /// </summary>
    public static void ShipCombatTactics()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || !GetIsMobileCombatUnit( unit ) )
                continue;
            if ( unit.ObjectToKill != null || unit.CurrentCommandCount > 0 || unit.IsFreeRoaming )
                continue;
            AIUnitRollup rollup = GetRollup( unit );
            if ( rollup == null || rollup.EnemyToAIMilitary.Count == 0 )
                continue;
            AIUnit nearest = null;
            int nearestRange = int.MaxValue;
            for ( int j = 0; j < rollup.EnemyToAIMilitary.Count; j++ )
            {
                AIUnit enemy = rollup.EnemyToAIMilitary[j];
                if ( enemy.GetAttackPowerAgainstThis( unit, true ) <= 0 )
                    continue;
                int range = Mat.VeryBasicWrongRange( unit.LocationCenter, enemy.LocationCenter );
                if ( range < nearestRange )
                {
                    nearestRange = range;
                    nearest = enemy;
                }
            }
            if ( nearest == null )
                continue;
            List<AIUnit> single = new List<AIUnit>( 1 );
            single.Add( unit );
            Attack( single, nearest.FGObjectNumber, 1, 0, true, true, true );
        }
    }

    /// <summary>
    /// Groups waiting at a wait point go in once their strength beats the human strength around
    /// the planet (weighed by eagerness), or once they have waited MAX_WAIT_SECONDS.
    /// </summary>
    public static void ShipWaiting()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        Dictionary<int, List<AIUnit>> waitingByPlanet = new Dictionary<int, List<AIUnit>>();
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || Mat.IsPointEmpty( unit.WaitPoint ) )
                continue;
            if ( unit.DoneWaitingOnPlanetNumber == unit.PlanetNumber )
                continue;
            if ( unit.GameSecondWaitOrderWasGiven < 0 )
                unit.GameSecondWaitOrderWasGiven = AILoop.Instance.GameSecond;
            List<AIUnit> group;
            if ( !waitingByPlanet.TryGetValue( unit.PlanetNumber, out group ) )
                waitingByPlanet[unit.PlanetNumber] = group = new List<AIUnit>();
            group.Add( unit );
        }
        foreach ( KeyValuePair<int, List<AIUnit>> pair in waitingByPlanet )
        {
            List<AIUnit> group = pair.Value;
            AIPlanet planet = group[0].CurrentPlanet;
            FInt waitingStrength = Mat.Zero;
            int longestWait = 0;
            for ( int i = 0; i < group.Count; i++ )
            {
                waitingStrength = waitingStrength + group[i].GetCurrentStrength( true );
                int waited = AILoop.Instance.GameSecond - group[i].GameSecondWaitOrderWasGiven;
                if ( waited > longestWait )
                    longestWait = waited;
            }
            FInt humanStrength = Mat.Zero;
            for ( int i = 0; i < planet.LinkedPlanets.Count; i++ )
            {
                FInt strength = planet.LinkedPlanets[i].GetHumanLocalAndNearbyMobileStrength();
                if ( strength > humanStrength )
                    humanStrength = strength;
            }
            humanStrength = humanStrength / GetOverallAIEagernessToAttackMultiplier( null );
            if ( waitingStrength <= humanStrength && longestWait < MAX_WAIT_SECONDS )
                continue;
            ClearWaitPoint( group );
            for ( int i = 0; i < group.Count; i++ )
            {
                group[i].DoneWaitingOnPlanetNumber = group[i].PlanetNumber;
                group[i].GameSecondWaitOrderWasGiven = -1;
            }
        }
    }

    /// <summary>
    /// Once per round, before any pass weighs it: each planet's human and AI strength, mobile
    /// and static, summed from the units the AI knows there, then surplus human mobile strength
    /// spread to nearby planets.
    /// </summary>
    private static void UpdatePlanetStrengths()
    {
        List<AIPlanet> planets = AILoop.Instance.globalPlanetsList;
        for ( int i = 0; i < planets.Count; i++ )
        {
            AIPlanet planet = planets[i];
            planet.HumanMobileStrength = planet.HumanStaticStrength = planet.HumanNearbyMobileStrength = Mat.Zero;
            planet.AIMobileStrength = planet.AIStaticStrength = Mat.Zero;
            AIUnitRollup aiRollup = planet.TeamUnits[1];
            for ( int j = 0; j < aiRollup.EnemyUnits.Count; j++ )
            {
                AIUnit unit = aiRollup.EnemyUnits[j];
                if ( unit.EffectiveMoveSpeed > 0 )
                    planet.HumanMobileStrength += unit.GetCurrentStrength( true );
                else
                    planet.HumanStaticStrength += unit.GetCurrentStrength( true );
            }
            for ( int j = 0; j < aiRollup.AlliedUnits.Count; j++ )
            {
                AIUnit unit = aiRollup.AlliedUnits[j];
                if ( unit.EffectiveMoveSpeed > 0 )
                    planet.AIMobileStrength += unit.GetCurrentStrength( true );
                else
                    planet.AIStaticStrength += unit.GetCurrentStrength( true );
            }
        }
        for ( int i = 0; i < planets.Count; i++ )
            planets[i].ConsiderForNearbyStrengthPropogation();
    }

    /// <summary>
    /// Threat ships heading for a planet that is no longer worth it (now held by the AI side, or
    /// with nothing of the humans left there) are stopped where they are.
    /// </summary>
    public static void CheckForCancellingNormalThreatWormholePaths()
    {
        UpdatePlanetStrengths();
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        List<AIUnit> toStop = new List<AIUnit>();
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || unit.UltimateWormholePathDestinationPlanet == null )
                continue;
            if ( !unit.AIBehaviorType.MayHaveWormholePathCancelledPreemptivelyWhenUltimateTargetIsNoLongerDesirable() )
                continue;
            AIPlanet destination = unit.UltimateWormholePathDestinationPlanet;
            bool heldByAISide = destination.ControllingPlayer >= 0 && AIPlayer.AreSameTeam( destination.ControllingPlayer, unit.PlayerNumber );
            bool nothingHuman = destination.HumanMobileStrength <= Mat.Zero && destination.HumanStaticStrength <= Mat.Zero;
            if ( heldByAISide || nothingHuman )
                toStop.Add( unit );
        }
        Stop( toStop );
        for ( int i = 0; i < toStop.Count; i++ )
        {
            toStop[i].UltimateWormholePathDestinationPlanet = null;
            toStop[i].UltimateWormholePathDestinationPlanetNumber = -1;
        }
    }

    /// <summary>
    /// Where too many idle ships that may ride in carriers gather on one AI planet, they are
    /// packed into a carrier of the same kind of type as the AI's barracks, built at the group.
    /// </summary>
    public static void CarrierCreationChecks()
    {
        Dictionary<long, List<AIUnit>> byPlanetAndPlayer = new Dictionary<long, List<AIUnit>>();
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || !unit.AIBehaviorType.ShouldBeConsideredForCarrier() )
                continue;
            if ( unit.CurrentCommandCount > 0 || unit.ObjectToKill != null || unit.IsSelfBuilding || unit.IsFreeRoaming )
                continue;
            // Only free fleet ships ride in carriers: not guards, stations or other structures.
            if ( unit.GuardingUnitNumber >= 0 || unit.UnitData.MoveSpeed <= 0 || !unit.UnitData.Immutable.UsesShipCap )
                continue;
            long key = (long)unit.PlanetNumber * 100 + unit.PlayerNumber;
            List<AIUnit> group;
            if ( !byPlanetAndPlayer.TryGetValue( key, out group ) )
                byPlanetAndPlayer[key] = group = new List<AIUnit>();
            group.Add( unit );
        }
        foreach ( List<AIUnit> group in byPlanetAndPlayer.Values )
        {
            if ( group.Count <= CARRIER_SHIP_THRESHOLD )
                continue;
            AIUnit first = group[0];
            tempBuilder.Length = 0;
            for ( int i = 0; i < group.Count; i++ )
            {
                if ( i > 0 )
                    tempBuilder.Append( ',' );
                tempBuilder.Append( (int)group[i].Type );
            }
            string carried = tempBuilder.ToString();
            GameCommand command = GameCommand.Create( GameCommandType.AICreateBarracks, true );
            command.Fill( -1, (int)ForegroundObjectType.AICarrier, first.PlayerNumber, first.PlanetNumber,
                first.LocationCenter.X, first.LocationCenter.Y, carried );
            AILoop.Instance.RequestCommand( command );
            GameCommand scrap = GameCommand.Create( GameCommandType.ScrapUnits, true );
            scrap.Fill( GetObjectList( group, null ) );
            AILoop.Instance.RequestCommand( scrap );
        }
    }

    /// <summary>
    /// Away from any fight, guards that have strayed too far return to what they guard.
    /// </summary>
    public static void ShipNonCombatTactics()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || !GetIsMobileCombatUnit( unit ) )
                continue;
            if ( unit.GuardingUnit == null || unit.GuardingUnit.CurrentPlanet != unit.CurrentPlanet )
                continue;
            if ( unit.ObjectToKill != null || unit.CurrentCommandCount > 0 )
                continue;
            AIUnitRollup rollup = GetRollup( unit );
            if ( rollup != null && rollup.EnemyToAIMilitary.Count > 0 )
                continue;
            if ( Mat.VeryBasicWrongRange( unit.LocationCenter, unit.GuardingUnit.LocationCenter ) <= GUARD_LEASH_RANGE )
                continue;
            if ( !Mat.IsPointEmpty( unit.DestinationPoint )
                && Mat.VeryBasicWrongRange( unit.DestinationPoint, unit.GuardingUnit.LocationCenter ) <= GUARD_LEASH_RANGE )
                continue;
            Move( unit, unit.GuardingUnit.LocationCenter, 0, 0 );
        }
        SendIdleAttackersOn();
    }

    /// <summary>
    /// Idle threat-fleet ships away from the fleet's current target go there (the fleet gathers
    /// on its rally planet and strikes once the simulation picks a human target), and idle special
    /// forces ships to the special forces' current target. Idle wave ships
    /// (free-roaming) with nothing human left on their planet, such as a wave that emerged on an
    /// AI planet, go to the nearest planet with human strength.
    /// </summary>
    private static void SendIdleAttackersOn()
    {
        AIPlanet threatTarget = AILoop.Instance.TryGetAIPlanet( AILoop.Instance.CurrentThreatFleetTargetPlanetID );
        AIPlanet specialForcesTarget = AILoop.Instance.TryGetAIPlanet( AILoop.Instance.CurrentSpecialForcesTargetPlanetID );
        Dictionary<AIPlanet, List<AIUnit>> threatByPlanet = new Dictionary<AIPlanet, List<AIUnit>>();
        Dictionary<AIPlanet, List<AIUnit>> specialForcesByPlanet = new Dictionary<AIPlanet, List<AIUnit>>();
        Dictionary<AIPlanet, List<AIUnit>> waveByPlanet = new Dictionary<AIPlanet, List<AIUnit>>();
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !GetIsAIControlled( unit ) || !GetIsMobileCombatUnit( unit ) )
                continue;
            if ( unit.ObjectToKill != null || unit.CurrentCommandCount > 0 || unit.GuardingUnitNumber >= 0 )
                continue;
            AIUnitRollup rollup = GetRollup( unit );
            if ( rollup != null && rollup.EnemyToAIMilitary.Count > 0 )
                continue;
            Dictionary<AIPlanet, List<AIUnit>> groups;
            if ( unit.AIBehaviorType == AIBehaviorType.ThreatFleet )
            {
                if ( threatTarget == null || unit.CurrentPlanet == threatTarget )
                    continue;
                groups = threatByPlanet;
            }
            else if ( unit.AIBehaviorType == AIBehaviorType.SpecialForces )
            {
                if ( specialForcesTarget == null || unit.CurrentPlanet == specialForcesTarget )
                    continue;
                groups = specialForcesByPlanet;
            }
            else if ( unit.AIBehaviorType == AIBehaviorType.Normal && unit.IsFreeRoaming )
            {
                if ( GetHasHumanStrength( unit.CurrentPlanet ) )
                    continue;
                groups = waveByPlanet;
            }
            else
                continue;
            List<AIUnit> group;
            if ( !groups.TryGetValue( unit.CurrentPlanet, out group ) )
                groups[unit.CurrentPlanet] = group = new List<AIUnit>();
            group.Add( unit );
        }
        foreach ( KeyValuePair<AIPlanet, List<AIUnit>> pair in threatByPlanet )
            SetWormholePath( pair.Value, AIRouting.ConvertPathToString( AIRouting.FindShortestPathBetweenPlanets( pair.Key, threatTarget, true ) ), false );
        foreach ( KeyValuePair<AIPlanet, List<AIUnit>> pair in specialForcesByPlanet )
            SetWormholePath( pair.Value, AIRouting.ConvertPathToString( AIRouting.FindShortestPathBetweenPlanets( pair.Key, specialForcesTarget, false ) ), false );
        foreach ( KeyValuePair<AIPlanet, List<AIUnit>> pair in waveByPlanet )
        {
            AIRouting.FindDistancesFromPlanets_IgnoringOwnershipAndHostility( pair.Key );
            AIPlanet nearest = null;
            List<AIPlanet> planets = AILoop.Instance.globalPlanetsList;
            for ( int i = 0; i < planets.Count; i++ )
            {
                AIPlanet planet = planets[i];
                if ( planet.WorkingDistanceFromTargetPlanet <= 0 || planet.IsObstacle || !GetHasHumanStrength( planet ) )
                    continue;
                if ( nearest == null || planet.WorkingDistanceFromTargetPlanet < nearest.WorkingDistanceFromTargetPlanet )
                    nearest = planet;
            }
            if ( nearest != null )
                SetWormholePath( pair.Value, AIRouting.ConvertPathToString( AIRouting.FindShortestPathBetweenPlanets( pair.Key, nearest, true ) ), false );
        }
    }

    /// <summary>
    /// Something human on the planet: the same test that cancels a normal threat's path.
    /// </summary>
    private static bool GetHasHumanStrength( AIPlanet Planet )
    {
        return Planet.HumanMobileStrength > Mat.Zero || Planet.HumanStaticStrength > Mat.Zero;
    }

    /// <summary>
    /// Drops references to units that are gone, so no later pass acts on them.
    /// </summary>
    public static void CleanupShips()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( unit.ObjectToKill != null && AILoop.Instance.TryGetAIUnit( unit.ObjectToKill.FGObjectNumber ) == null )
            {
                unit.ObjectToKill = null;
                unit.ObjectToKillNumber = -1;
            }
            if ( unit.FirstTargetInKillQueue != null && AILoop.Instance.TryGetAIUnit( unit.FirstTargetInKillQueue.FGObjectNumber ) == null )
            {
                unit.FirstTargetInKillQueue = null;
                unit.FirstTargetInKillQueueNumber = -1;
            }
            if ( unit.TargetOfGalaxyWideChase != null && AILoop.Instance.TryGetAIUnit( unit.TargetOfGalaxyWideChase.FGObjectNumber ) == null )
                unit.TargetOfGalaxyWideChase = null;
            if ( unit.ObjectsGuardingThis != null )
                for ( int j = unit.ObjectsGuardingThis.Count - 1; j >= 0; j-- )
                    if ( AILoop.Instance.TryGetAIUnit( unit.ObjectsGuardingThis[j].FGObjectNumber ) == null )
                        unit.ObjectsGuardingThis.RemoveAt( j );
        }
    }

    /// <summary>
    /// Units that several full syncs in a row have not mentioned are no longer in the game;
    /// the AI forgets them.
    /// </summary>
    public static void CheckForLatentRemovals()
    {
        int currentCycle = AILoop.Instance.CurrentAISyncCycle;
        if ( currentCycle <= SYNC_CYCLES_BEFORE_LATENT_REMOVAL )
            return;
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        List<int> stale = new List<int>();
        for ( int i = 0; i < units.Count; i++ )
            if ( currentCycle - units[i].LastAISyncCycle > SYNC_CYCLES_BEFORE_LATENT_REMOVAL )
                stale.Add( units[i].FGObjectNumber );
        for ( int i = 0; i < stale.Count; i++ )
            AILoop.Instance.RemoveUnit( stale[i], true );
    }
    #endregion
}
