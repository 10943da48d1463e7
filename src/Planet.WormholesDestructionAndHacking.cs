using System;
using System.Collections.Generic;
#if(UNITY_5 || UNITY_5_3)
using UnityEngine;
#endif
using System.IO;
//DO NOT REMOVE THIS USING!
using Object = System.Object;
using System.Text;
using Zenmevel.Universal;

public partial class Planet
{


    private void UnlinkFromWormholeGrid()
    {
        List<OtherObject> toKill = new List<OtherObject>();
        for ( int i = 0; i < LinkedPlanets.Count; i++ )
        {
            Planet linked = LinkedPlanets[ i ];
            for ( int j = 0; j < linked.FgWormholes.Count; j++ )
            {
                OtherObject wormhole = linked.FgWormholes[ j ];
                if ( wormhole.MobileData.WormholeData.WormholeEndpoint != this )
                    continue;
                if ( !toKill.Contains( wormhole ) )
                    toKill.Add( wormhole );
                linked.LinkedPlanets.Remove( this );
            }
        }
        for ( int i = 0; i < FgWormholes.Count; i++ )
        {
            OtherObject wormhole = FgWormholes[ i ];
            if ( !toKill.Contains( wormhole ) )
                toKill.Add( wormhole );
        }
        LinkedPlanets.Clear();
        for ( int i = 0; i < toKill.Count; i++ )
            Game.Instance.RemoveOtherObject( toKill[ i ] );
    }


    /// <summary>
    /// Cancels all wormhole orders related to this planet
    /// </summary>
    public void CancelAllRelatedWormholeOrders()
    {
        foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
        {
            if ( fgo.CurrentCommands == null )
                continue;
            if ( fgo.CurrentCommands.Count <= 0 )
                continue;
            int indexOfWormholeCmdToSplitAt = -1;
            bool hitWormholeCmd = false;
            for ( int i = 0; i < fgo.CurrentCommands.Count; i++ )
            {
                UnitCommand cmd = fgo.CurrentCommands[ i ];
                if ( cmd.Type != UnitCommandType.Wormhole )
                    continue;
                if ( indexOfWormholeCmdToSplitAt == -1 )
                    indexOfWormholeCmdToSplitAt = i;
                if ( cmd.TargetPlanet != this )
                    continue;
                hitWormholeCmd = true;
                break;
            }
            if ( !hitWormholeCmd )
                continue;
            for ( int i = fgo.CurrentCommands.Count - 1; i >= indexOfWormholeCmdToSplitAt; i-- )
            {
                UnitCommand cmdToRemove = fgo.CurrentCommands[ i ];
                fgo.RemoveCommand( cmdToRemove );
            }
        }
    }


    public void SpawnNecessaryWormholes( bool UseOldRandom, MersenneTwister MapRandomMajor,
                                         List<OtherObject> otherObjects, bool IsDuringMapgen )
    {
        MersenneTwister Random = MapRandomMajor;

        //Nomad mapgen stuff to allow map regeneration on a nomad
        //to not change the nomad home layout at all.
        if ( this.IsNomad )
            Random = new MersenneTwister( NomadMapSeedUsedForPlacingWormholes );
        
        foreach ( Planet linked in this.LinkedPlanets )
        {
            if ( linked.IsNomad )
                continue;
            if ( this.GetWormholeToPlanet( linked ) != null )
                continue;
            otherObjects = this.Helper_SpawnWormhole( UseOldRandom, otherObjects, IsDuringMapgen, Random, linked );
            if ( this.IsNomad && linked.GetWormholeToPlanet( this ) == null )
                linked.Helper_SpawnWormhole( UseOldRandom, null, IsDuringMapgen, Random, this );
        }
    }

    private List<OtherObject> Helper_SpawnWormhole( bool UseOldRandom, List<OtherObject> otherObjects,
                                                    bool IsDuringMapgen, MersenneTwister Random, Planet ToPlanet )
    {
        if ( !IsDuringMapgen || otherObjects == null )
        {
            otherObjects = new List<OtherObject>();
            otherObjects.AddRange( this.FgWormholes );
            otherObjects.AddRange( this.FgResources );
        }

        bool PointCollidesWithAnObject = true;

        ZenmevelPoint Point = ZenmevelPoint.Create( 0, 0 );


        int whLinkIndex = LinkedPlanets.IndexOf( ToPlanet );
        if ( IsDuringMapgen && this.OnLoadOnly_WormholePoints != null &&
             whLinkIndex >= 0 && whLinkIndex < this.OnLoadOnly_WormholePoints.Count )
            Point = this.OnLoadOnly_WormholePoints[ whLinkIndex ];
        else
        {
            for ( int numIterations = 0; PointCollidesWithAnObject; )//We re-do this until we're in a position that doesn't...intersect something?
            {

                bool OriginalCenterPoint = this.IsOffroad;
                if ( OriginalCenterPoint == true )//Offroaders have a direct connection to their one planet they can go to. Ignore if they begin to have more than one planet to go to.
                {
                    FInt HomeAndToPlanetAngle = Mat.AngleBetweenPointsDegrees( this.GalaxyLocationOriginalCenter,
                                                                               ToPlanet
                                                                                   .GalaxyLocationOriginalCenter );
                    Point = Mat.GetPointFromCircleCenter( ZenmevelPoint.Create( 0, 0 ),
                                                          ( FInt )Random.Next( 45000, 50000 ), HomeAndToPlanetAngle );
                    //We find the angle between this planet and the endpoint, then place the wormhole along that angle at a random distance between 45,000 and 50,000.
                }
                else
                    Point = Mat.GetRandomPointFromCircleCenter( Random, 
                                                                ZenmevelPoint.Create( 0, 0 ), 15000, 35000,
                                                                UseOldRandom );
                PointCollidesWithAnObject = false;

                if ( numIterations < 1000 )
                {
                    foreach ( OtherObject otherObject in otherObjects )
                    {
                        int distanceCheck =
                            otherObject.TypeData.Type == ForegroundObjectType.Wormhole
                                ? numIterations < 3
                                    ? 12000
                                    : numIterations < 5
                                          ? 6000
                                          : numIterations < 10
                                                ? 1200 : 600
                                : 200;

                        if ( Mat.ApproxDistanceBetweenPointsFast( otherObject.LocationCenter, Point, -1 ) <
                             distanceCheck )
                        {
                            PointCollidesWithAnObject = true;
                            break;
                        }
                    }
                }
                if ( PointCollidesWithAnObject )
                    numIterations++;
            }
        }

        OtherObject wormhole = DatabaseContent.GetNewReusableObject( Point.X, Point.Y, this,
                                                                     ForegroundObjectType.Wormhole );
        wormhole.MobileData.WormholeData.WormholeEndpoint = ToPlanet;

        if ( IsDuringMapgen )
            otherObjects.Add( wormhole );
        return otherObjects;
    }
    #region Landing Sites and Guard Posts

    #region General AI related things




    /// <summary>
    /// This will return guard posts and command stations, but not wormholes
    /// </summary>
    public int GetNumberOfGuardables()
    {
        return this.FgNonWormholeNonSpecialForcesGuardPosts.Count + ( this.OrbitalCommandStation == null ? 0 : 1 );
    }

    #endregion

    #endregion






    #region destruction consequences
    public void DoCompleteDestructionLogic( Planet PlanetResponsibleIfAny )
    {

        List<Planet> planetsToDestroy = new List<Planet>();
        planetsToDestroy.Add( this );
        if ( PlanetResponsibleIfAny != null && !planetsToDestroy.Contains( PlanetResponsibleIfAny ) )
            planetsToDestroy.Add( PlanetResponsibleIfAny );


        //Any planets no longer connected to the human home planet get destroyed as well,
        //and wormhole orders to destroyed planets are cancelled.

        Planet PlanetToSetPlayerTo = null;
        ForegroundObject fgo_playerHome = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if ( fgo_playerHome != null )
        {
            if ( fgo_playerHome.CurrentPlanet != null )
            {
                PlanetToSetPlayerTo = fgo_playerHome.CurrentPlanet;
                foreach ( Planet p in Game.Instance.planets )
                    p.WorkingInt = 0;
                this.WorkingInt = 1;
                if ( PlanetResponsibleIfAny != null )
                    PlanetResponsibleIfAny.WorkingInt = 1;
                fgo_playerHome.CurrentPlanet.Helper_DoCompleteDestructionLogic_MarkSelfAndNeighborsRecursively( this, PlanetResponsibleIfAny );
                foreach ( Planet p in Game.Instance.planets )
                {
                    if ( p.LinkedPlanets.Count <= 0 )
                        continue;
                    if ( p.WorkingInt != 0 )
                        continue;
                    planetsToDestroy.Add( p );
                }
            }
        }
        bool hasAnyHomesInDestructionList = false;
        for ( int i = 0; i < planetsToDestroy.Count; i++ )
        {
            Planet listedPlanet = planetsToDestroy[ i ];
            if ( listedPlanet == this )
                continue;
            if ( listedPlanet == PlanetResponsibleIfAny )
                continue;
            if ( listedPlanet.OrbitalCommandStation == null )
                continue;
            if ( !listedPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
                continue;
            
            hasAnyHomesInDestructionList = true;
            break;
        }
        if ( hasAnyHomesInDestructionList )
        {
            foreach ( Planet p in Game.Instance.planets )
            {
                if ( p.IsObstacle || p.IsOffroad )
                    continue;                
                if ( p == this || p == PlanetResponsibleIfAny )
                {
                    if ( p.OrbitalCommandStation != null )
                    {
                        if ( p.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
                        {
                            if ( PlanetResponsibleIfAny != null && PlanetResponsibleIfAny.IsNomad )
                                Achievement.ImmediatelyMarkComplete(AchievementType.EXP6_DestroyedAIHWWithNomad_Gold);
                        }
                    }
                    p.DestroyPlanet( true, true, true, true, true, true, false );
                }
                else
                    p.DestroyPlanet( true, true, true, true, true, false, false );
            }
        }
        else
        {


            for ( int i = 0; i < planetsToDestroy.Count; i++ )
            {
                Planet p = planetsToDestroy[ i ];

                //cancel wormholes
                p.CancelAllRelatedWormholeOrders();

                //destroy planet
                if ( p.OrbitalCommandStation != null )
                {
                    if ( p.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation )
                    {
                        if ( PlanetResponsibleIfAny != null && PlanetResponsibleIfAny.IsNomad )
                            Achievement.ImmediatelyMarkComplete(AchievementType.EXP6_DestroyedAIHWWithNomad_Gold);
                    }
                }                
                p.DestroyPlanet( true, true, true, true, true, true, true );                

                if ( p == Game.Instance.LocalCurrentPlanetNonSim )
                {
                    if ( PlanetToSetPlayerTo != null &&
                            !planetsToDestroy.Contains( PlanetToSetPlayerTo ) )
                    {
                        Game.Instance.SetPlanet( PlanetToSetPlayerTo, false, false );
                        Game.Instance.ShowGalaxyView = true;
                        AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                    }
                }
            }

            MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = true;
        }
    }





    public void Helper_DoCompleteDestructionLogic_MarkSelfAndNeighborsRecursively(params Planet[] planetsToNotPathThrough )
    {
        this.WorkingInt = 1;//mark it so we know we've traversed it
        //Note that we are told not to traverse our parents, so it won't affect them.
        for ( int i = 0; i < this.LinkedPlanets.Count; i++ )
        {
            Planet neighbor = this.LinkedPlanets[ i ];
            if ( neighbor.IsNomad )
            {
                neighbor.WorkingInt = 1;//mark them as hit so they don't get isolated
                continue;
            }
            if ( neighbor.WorkingInt != 0 )
                continue;//we hit this already
            if ( Configuration.ArrayContains<Planet>( planetsToNotPathThrough, neighbor ) ) 
                continue;//do not pass through the guy subsequently going along this path
            neighbor.Helper_DoCompleteDestructionLogic_MarkSelfAndNeighborsRecursively( planetsToNotPathThrough );
        }

    }

    #endregion
    #region Hacking Stuff

    public void DoSuperterminalHackResponseTick( ZenmevelPoint TerminalLocation, ref int TerminalRechargeSeconds, bool IsPostResponse )
    {
        HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( Configuration.ToTimespanString( Game.Instance.GameSecond ) );
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( '\t' );
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( "Counter-Superterminal-hack Spawn " );
        }

        FInt spawnStrength = HackingLogic.Instance.GetSuperterminalHackSpawnStrength( true, IsPostResponse );
        if ( IsPostResponse )
        {
            spawnStrength *= this.SuperterminalTicksToDoAfterSuperterminalDies * FInt.FromParts( 0, 084 );
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "since is post response, spawnStrength *= this.SuperterminalTicksToDoAfterSuperterminalDies * 0.084 = " ).Add( spawnStrength.ReadableString );
            }
        }
        ZenmevelPoint customPointSpawnLocation = ZenmevelPoint.ZeroZeroInstance;
        if ( !IsPostResponse )
        {
            int MaxSpawnRolls = HackingLogic.Instance.GetMaxNumberOfRollsForSuperterminalHackSpawn( true, IsPostResponse );
            int numSpawnRolls = 0;
            FInt baseSpawnStrength = spawnStrength;
            bool earlyOutRolls = false;
            bool didSuperterminalSurge = false;
            while ( numSpawnRolls < MaxSpawnRolls && !earlyOutRolls )
            {
                Hacking_WildRollResultType results = HackingLogic.Instance.GetSuperterminalHackSpawnRollResultType( Game.Instance.GameRandomSim, true );
                numSpawnRolls++;
                switch ( results )
                {
                    case Hacking_WildRollResultType.InnocuousRoll:
                        {
                            //no impact
                            break;
                        }
                    case Hacking_WildRollResultType.ShortRangeWarpJump:
                        {
                            //skip location, increase spawn
                            if ( customPointSpawnLocation.X != 0 || customPointSpawnLocation.Y != 0 )
                            {
                                spawnStrength += baseSpawnStrength * FInt.FromParts( 0, 500 );
                            }
                            else
                            {
                                customPointSpawnLocation.X = Game.Instance.GameRandomSim.Next( 5000, 50000 );
                                customPointSpawnLocation.Y = Game.Instance.GameRandomSim.Next( 5000, 50000 );
                                //if we got too close to the center of the map, just shunt us back out, whatever
                                int overDist = 50000 - customPointSpawnLocation.X - customPointSpawnLocation.Y;
                                if ( overDist > 0 )
                                {
                                    if ( Game.Instance.GameRandomSim.NextBool() )
                                        customPointSpawnLocation.X += overDist;
                                    else
                                        customPointSpawnLocation.Y += overDist;
                                }
                                if ( Game.Instance.GameRandomSim.NextBool() )
                                    customPointSpawnLocation.X = -customPointSpawnLocation.X;
                                if ( Game.Instance.GameRandomSim.NextBool() )
                                    customPointSpawnLocation.Y = -customPointSpawnLocation.Y;
                            }
                            break;
                        }
                    case Hacking_WildRollResultType.SuperterminalSurge:
                        {
                            //increase spawn
                            if ( didSuperterminalSurge)
                            {
                                spawnStrength += baseSpawnStrength * FInt.FromParts( 0, 500 );
                            }
                            else
                            {
                                FInt bonus = Player.GetHighestAIPlayerDifficulty() / 2;
                                if ( bonus > Mat.One )
                                    spawnStrength *= bonus;
                                didSuperterminalSurge = true;
                                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "AISuperTerminalSurge" ), ColorMath.LightRed );
                            }
                            break;
                        }
                    case Hacking_WildRollResultType.PickNeighboringAIPlanet:
                        {
                            //skip this step. Overly complex, for a result that's weird no one would do anyway.
                            break;
                        }
                }

                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "wild-roll:" ).Add( results.ToString() ).Add( ", spawnStrength = " ).Add( spawnStrength.ReadableString );
            }
        }
        if ( customPointSpawnLocation.X == 0 && customPointSpawnLocation.Y == 0 )
            customPointSpawnLocation = TerminalLocation;

        int TechLevel = 1;
        FInt TechJumpBaseCost = ( FInt )500;//This is different than the main spawn cost - we don't want to scale it with the number of players, as the # here is the base cost of a good ship to buy with our insanely powerful money compared to the player's
        while ( spawnStrength > TechJumpBaseCost )
        {
            if ( TechLevel < 5 && ( IsPostResponse || Game.Instance.GameRandomSim.NextBool() ) )
            {
                spawnStrength *= TechLevel;
                TechLevel++;
                spawnStrength /= TechLevel;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "multiplied by " ).Add( ( ( FInt )( TechLevel - 1 ) / ( FInt )TechLevel ).ReadableString ).Add( " to trade up to tech-level " ).Add( TechLevel ).Add( ", spawnStrength = " ).Add( spawnStrength.ReadableString );
            }
            else if ( TerminalRechargeSeconds > 1 && !IsPostResponse )
            {
                spawnStrength /= TerminalRechargeSeconds;
                TerminalRechargeSeconds--;
                spawnStrength *= TerminalRechargeSeconds;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "multiplied by " ).Add( ( ( FInt )TerminalRechargeSeconds / ( FInt )( TerminalRechargeSeconds + 1 ) ).ReadableString ).Add( " to reduce recharge to " ).Add( TerminalRechargeSeconds ).Add( ", spawnStrength = " ).Add( spawnStrength.ReadableString );
            }
            else
            {
                break;
            }
        }

        Player AIToSpawn;
        if ( Game.Instance.GameRandomSim.NextBool() )
            AIToSpawn = Game.Instance.players[ 8 ];
        else
            AIToSpawn = Game.Instance.players[ 9 ];
        Buy tempBuy = AIToSpawn.GetBuyForRoll( Hacking_WildRollResultType.SwitchBackToNormalSpawn, TechLevel );
        if ( tempBuy == null || tempBuy.SubTypes.Count <= 0 )
            return;
        
        bool spawnActualUnitsNotCarrier = IsPostResponse;
        if ( !spawnActualUnitsNotCarrier )
        {
            if ( TeamUnits[ 1 ].AlliedUnits.Count > 1500)
                spawnActualUnitsNotCarrier = true;
        }

        HackingLogic.temp_HackingResponseTypesSpawned.Clear();
        ForegroundUnitType SpawnedUType = null;
        FInt howFarUnderThreshold = Mat.One;
        while ( spawnStrength > Mat.Zero )
        {
            SpawnedUType = AIToSpawn.UnitTypes[ ( int )tempBuy.SubTypes[ Game.Instance.GameRandomSim.Next( 0, tempBuy.SubTypes.Count ) ] ];
            spawnStrength -= SpawnedUType.StrengthIgnoringMark;
            HackingLogic.temp_HackingResponseTypesSpawned[ SpawnedUType.Immutable.Type ] = HackingLogic.temp_HackingResponseTypesSpawned[ SpawnedUType.Immutable.Type ] + 1;
            if ( !spawnActualUnitsNotCarrier )
            {                
                if ( Game.Instance.IsGameHostNonSim )
                {
                    GameCommand cmd = GameCommand.Create( GameCommandType.AIBuyShip, false );
                    cmd.Fill( -1, ( int )SpawnedUType.Immutable.Type, AIToSpawn.Number, this.PlanetNumber, customPointSpawnLocation.X, customPointSpawnLocation.Y, -165 );
                    Game.Instance.RequestGameCommand( cmd );
                }
            }

            LocalPlayerLastAutoSpawnedNonSim = Game.Instance.GameSecond;
            LocalPlayerLastAutoSpawnTypeNonSim = ForegroundObjectType.AISuperTerminal;
            LocalPlayerLastAutoSpawnHowFarOverThreshold = -1;
        }

        if ( spawnActualUnitsNotCarrier )
        {
            const ForegroundObjectType Carrier = ForegroundObjectType.AICarrier;

            //we cannot allow this to traffic in enough data to make the host lag
            int threshhold = 1000;//Here we disregard the points spending, and just make sure we don't have too many units in a single.
            int numInThisCarrier = 0;
            StringBuilder sb = null;

            int numPairsInThisSpawn = HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount();
            for ( int i = 0; i < numPairsInThisSpawn; i++ )
            {
                ForegroundObjectType fType = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex( i ).Key;
                int numOfThisType = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex( i ).Value;
                for ( int a = 0; a < numOfThisType; a++ )
                {
                    if ( sb == null )
                    {
                        int capacity = threshhold;
                        sb = new StringBuilder(capacity * 7);//when we create the StringBuilder, make it large enough for a full carrier's worth of comma-separated type numbers.
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    sb.Append(( int )fType);
                    numInThisCarrier++;

                    if ( numInThisCarrier >= threshhold || ( i >= ( numPairsInThisSpawn - 1 ) && a >= ( numOfThisType - 1 ) ) )
                    {
                        if ( sb.Length > 0 )
                        {
                            if ( Game.Instance.IsGameHostNonSim )
                            {
                                GameCommand cmd = GameCommand.Create(
                                    GameCommandType.AICreateBarracks, true );
                                cmd.Fill( -1, ( int )Carrier, AIToSpawn.Number, this.PlanetNumber, customPointSpawnLocation.X, customPointSpawnLocation.Y,
                                          sb.ToString() );
                                Game.Instance.RequestGameCommand( cmd );
                            }
                        }
                        numInThisCarrier = 0;
                        sb = null;
                    }
                }
            }
        }
        HackingLogic.Instance.CheckForPunishTheNumericTransgressor( this, customPointSpawnLocation, AIToSpawn.Number );

        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        {
            for ( int i = 0; i < HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount(); i++ )
            {
                ForegroundObjectType fType = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex( i ).Key;
                ForegroundUnitType uType = AIToSpawn.UnitTypes[ ( int )fType ];
                HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnedType:" ).Add( fType.ToString() ).Add( " quantity:" ).Add( HackingLogic.temp_HackingResponseTypesSpawned.GetItemForKey( fType ) ).Add( " (strength-each:" ).Add( uType.StrengthIgnoringMark.ReadableString ).Add( ')' );
            }
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( Environment.NewLine );
            if ( HackingLogic.temp_HackingResponseLoggingBuffer.GetLength() > 0 )
            {
                Configuration.WriteToInfoFile( "LogicLog_AIMechanic_CounterHacking.txt", true, true, HackingLogic.temp_HackingResponseLoggingBuffer.ToString() );
                HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
            }
        }
    }

    #endregion
    #region UI and Logging (UnityMainThread Non-Multi-User-Sim)

    public FInt GetHumanSalvageRate()
    {
        FInt salvageRate = Mat.Zero;
        ForegroundObject cs = this.OrbitalCommandStation;
        if ( cs != null )
            salvageRate = cs.UnitData.Immutable.SalvageRate;
        if ( this.FgSpireHubs.Count > 0 )
            salvageRate += FInt.FromParts( 0, 100 );
        return salvageRate;
    }
    #endregion

    #region Galaxy Map Generator

    #endregion

    #region Screenshot Mode



    public static GameImage GalaxyImage = null;
    public static GameImage GalaxyMaskImage = null;
    public static GameImage GalaxyHomeImage = null;
    public static GameImage GalaxyHomeMaskImage = null;
    public static GameImage GalaxySmallImage = null;
    public static GameImage GalaxyOffroadImage = null;
    public static GameImage GalaxyOffroadSmallImage = null;
    public static GameImage GalaxyNomadImage = null;
    public static GameImage GalaxyNomadMaskImage = null;
    public static GameImage GalaxyNomadSmallImage = null;
    public static GameImage GalaxyDestroyedImage = null;


    public static GameImage ShipIconImage = null;
    public static GameImage ShipIconBorderImage = null;
    public static GameImage StarshipIconImage = null;
    public static GameImage StarshipIconBorderImage = null;
    
    public static GameImage WarpIconImage = null;
    public static GameImage WarpIconBorderImage = null;

    public static GameImage WarpAndShipIconImage = null;
    public static GameImage WarpAndShipIconBorderImage = null;
    public static GameImage WarpAndStarshipIconImage = null;
    public static GameImage WarpAndStarshipIconBorderImage = null;
    #endregion

    #region Alert

    #endregion
    #region Retaliation
    #endregion
    #region Planet Name Generator

    #region Galaxy Map and Ship Count Display
    public static int GalaxyRadius = 12;

    #endregion

    #endregion

    #region Performance Debug Logging
    #endregion

    #region MapDisplay Local Only Debug Logging
    #endregion
    #region Serialization
    #endregion
    #region Obsolete And/Or Unused Stuff

    #endregion

    #region MapSeed and MapScriptSeed Minimap
    #endregion

    #region Alt Planet Names

    #endregion
    #region Planet Priority Flag Stuff
    public static readonly string[] PlanetNameSyllables = new string[]
        {
            "xi","xu","nu","wa","ne","ver","nei","sho","shu","chu","chr","isi",
            "ini","ar","qa","qu","tin","to","ock","tic","shlo","urn","burn","fen",
            "fu","fi","ifi","iji","onno","has","ha","he","has","ges","gar","gin",
            "fo","quon","er","plu","udon","rex","ly","asi","asno","zup","zor","wep",
            "wig","gin","jo","ban","la","lo","lin","lik","gor","da","do","di","de",
            "du","de","au","ai","ao","ae","ra","re","rae","ri","ro","yo","yi","ye",
            "yae","uo","mb","so","si","se","suo","sa","co","cu","ci","ce","cen","me",
            "ma","mu","mi","bu","ba","bo","bi","vil","kin","kil","swo","mel","mic",
            "mik","mich","mar","et","des","tol","mond","vin","var","char","as","os",
            "is","ael","ca","rin","ther","vold","lu","lau","le","afr","dor","dic",
            "sic","suc","ra","rib","ro","po","ow","tune","ick","loc","sek","aeo",
            "eliu","lar","geo","or","gio","ios","sav","dis","bul","par","isa","aid",
            "din","ash","oor","ori","rew","an","dre","tho","mas","ark","lea","ach",
            "zon","ama","ja","jer","ji","je","jo","ju","ko","ka","ku","ki","ke",
            "na","ni","nu","no","pi","ip","pe","pu","ta","us","ur","uz","uv","ub",
            "un","um","ul","uh","va","ve","vi","vu","vo","wi","wo","za","zi","hag",
            "rev","enan","tus","qui","tch","haa","gen","ti","pih","phi","il","pan",
            "dem","ic","kal","zar","ius","cau","tio","cha","aos","adm","mir","ral",
            "now","ape","cave","boat","ed","murd","dur","murder","slov","aki","arran","samu",
            "tether","tooth","bark","bing","bang","boom","yar","har","maty","pira","yaq","yun",
            "hung","dark","sharp","ship","fall","moat","eras","zing","lanc","kill","way","road",
            "door"
        };
    public static readonly string[] BadNameList = new string[]
        {
            "rape"
        };
    public static string[] AllAltPlanetNames = null;
    public static List<string> CurrentAltPlanetNames = null;
    
    public static readonly UnityEngine.Color[] PlanetPriorityColorsInner = new UnityEngine.Color[]
        {
            ColorMath.FromRGB(148, 148, 218), //Planet_Priority_SeekingResources1
            ColorMath.FromRGB(141, 141, 225), //Planet_Priority_SeekingResources2
            ColorMath.FromRGB(127, 127, 239), //Planet_Priority_SeekingResources3
            ColorMath.FromRGB(101, 178, 87), //Planet_Priority_Nothing1
            ColorMath.FromRGB(83, 205, 61), //Planet_Priority_Nothing2
            ColorMath.FromRGB(64, 234, 32), //Planet_Priority_Nothing3
            ColorMath.FromRGB(165, 134, 61), //Planet_Priority_AttackingEnemies1
            ColorMath.FromRGB(194, 145, 32), //Planet_Priority_AttackingEnemies2
            ColorMath.FromRGB(226, 157, 0), //Planet_Priority_AttackingEnemies3
            ColorMath.FromRGB(226, 89, 0) //Planet_Priority_AttackingEnemies4			
        };
    #endregion

    #region section: SHIP COUNT MINIMAP and GALAXY MINIMAP widgets
    public Dictionary<ShipType, ShipCountData> WorkingShipCountData = new Dictionary<ShipType, ShipCountData>();
    public List<ShipCountData> WorkingShipCountList = new List<ShipCountData>();
    public Dictionary<int, ShipLevelCountData> WorkingShipLevelCountData = new Dictionary<int, ShipLevelCountData>();
    public List<ShipLevelCountData> WorkingShipLevelCountList = new List<ShipLevelCountData>();

    private static int CompareShipCountsByTypeName1( ShipCountData s1, ShipCountData s2 )
    {
        return s1.ShipTypeString.CompareTo( s2.ShipTypeString );
    }
    private static int CompareShipCountsByTypeName2( ShipCountData s1, ShipCountData s2 )
    {
        return s1.ShipTypeString.CompareTo( s2.ShipTypeString );
    }
    private static int CompareShipCountsByTypeName3( ShipCountData s1, ShipCountData s2 )
    {
        return s1.ShipTypeString.CompareTo( s2.ShipTypeString );
    }
    private static int CompareShipLevelCountsDescending( ShipLevelCountData s1, ShipLevelCountData s2 )
    {
        return s2.ShipLevel.CompareTo( s1.ShipLevel );
    }
    #endregion // ends the block pertaining to SHIP COUNT MINIMAP widget
    private static int CompareAnimatorDisplaysByShortName1( ForegroundObjectAnimatorDisplay s1, ForegroundObjectAnimatorDisplay s2 )
    {
        return s1.ShortName.CompareTo( s2.ShortName );
    }
    private static int CompareAnimatorDisplaysByShortName2( ForegroundObjectAnimatorDisplay s1, ForegroundObjectAnimatorDisplay s2 )
    {
        return s1.ShortName.CompareTo( s2.ShortName );
    }
}
