using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// An AI wave announced ahead of time: where it comes from and goes to, when it emerges and what
/// it holds. Held on the target planet's InboundWaves and on Game.InboundWaves; saved and sent as
/// a comma string (see GetCommaString), so it never writes ':', '|', ';' or '#'.
/// </summary>
public class InboundWave
{
    public readonly int FromPlanetNumber;
    public readonly int ToPlanetNumber;
    public readonly int GameSecondToEmerge;
    public readonly int PlayerNumber;
    /// <summary>
    /// What launched the wave, shown before the alert text when not empty.
    /// </summary>
    public readonly string Source;
    /// <summary>
    /// A cross-planet attack gathers ships already on the map rather than spawning a wave;
    /// OverrideNumberOfShipsForCPA says how many.
    /// </summary>
    public bool IsCrossPlanetAttack = false;
    /// <summary>
    /// The CPA that launches everything; its alert comes from the real wave instead.
    /// </summary>
    public bool IsFinalCPA = false;
    public FInt OverrideNumberOfShipsForCPA = Mat.Zero;
    /// <summary>
    /// The ships picked for the wave, by type, before they are split between direct and carrier.
    /// </summary>
    public ZenmevelSparseLookup<ForegroundObjectType, int> Units = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// Ships that emerge on their own.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesForDirectAdd = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// Ships past the wave's fleet-ship overflow, which arrive inside a carrier.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesForCarrierAdd = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    public InboundWave( int FromPlanetNumber, int ToPlanetNumber, int GameSecondToEmerge, int PlayerNumber, string Source )
    {
        this.FromPlanetNumber = FromPlanetNumber;
        this.ToPlanetNumber = ToPlanetNumber;
        this.GameSecondToEmerge = GameSecondToEmerge;
        this.PlayerNumber = PlayerNumber;
        this.Source = Source == null ? "" : Source;
    }

    public Planet FromPlanet
    {
        get { return Game.Instance.planets[this.FromPlanetNumber]; }
    }

    public Planet ToPlanet
    {
        get { return Game.Instance.planets[this.ToPlanetNumber]; }
    }

    /// <summary>
    /// Direct and carrier ships together.
    /// </summary>
    public int TotalShipsInWave
    {
        get { return SumOf( TypesForDirectAdd ) + SumOf( TypesForCarrierAdd ); }
    }

    /// <summary>
    /// The one ship type the wave is made of, or None when it mixes types or is empty.
    /// </summary>
    public ForegroundObjectType WaveSingleFleetShipType
    {
        get
        {
            ForegroundObjectType single = ForegroundObjectType.None;
            if ( !GetSingleType( TypesForDirectAdd, ref single ) || !GetSingleType( TypesForCarrierAdd, ref single ) )
                return ForegroundObjectType.None;
            return single;
        }
    }

    private static bool GetSingleType( ZenmevelSparseLookup<ForegroundObjectType, int> Lookup, ref ForegroundObjectType Single )
    {
        int count = Lookup.GetPairCount();
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = Lookup.GetPairByIndex( i );
            if ( pair.Value <= 0 )
                continue;
            if ( Single == ForegroundObjectType.None )
                Single = pair.Key;
            else if ( Single != pair.Key )
                return false;
        }
        return true;
    }

    private static int SumOf( ZenmevelSparseLookup<ForegroundObjectType, int> Lookup )
    {
        int sum = 0;
        int count = Lookup.GetPairCount();
        for ( int i = 0; i < count; i++ )
            sum += Lookup.GetPairByIndex( i ).Value;
        return sum;
    }

    /// <summary>
    /// For example "Raid: 40 ships to Alpha in 02:10". A cross-planet attack counts its override
    /// number of ships.
    /// </summary>
    public string GetWaveAlertString()
    {
        int ships = this.IsCrossPlanetAttack ? this.OverrideNumberOfShipsForCPA.IntValue : this.TotalShipsInWave;
        int secondsLeft = this.GameSecondToEmerge - Game.Instance.GameSecond;
        if ( secondsLeft < 0 )
            secondsLeft = 0;
        StringBuilder builder = new StringBuilder();
        if ( this.Source.Length > 0 )
            builder.Append( this.Source ).Append( ": " );
        builder.Append( ships ).Append( ' ' ).Append( Language.Wave_To ).Append( ' ' ).Append( this.ToPlanet.Name )
            .Append( ' ' ).Append( Language.Wave_In ).Append( ' ' ).Append( Configuration.ToMinutesString( secondsLeft ) );
        return builder.ToString();
    }

    #region Emergence
    /// <summary>
    /// Run once per turn in the simulation. Until its second comes the wave waits (false). Then
    /// it leaves both wave lists (true) and emerges: a normal wave spawns its ships at the
    /// wormhole from its origin (the carrier share inside one AI carrier) and sets them loose; a
    /// cross-planet attack sends up to its number of the player's free ships into the threat
    /// fleet, topped up from the strategic reserve.
    /// </summary>
    public bool CheckWave()
    {
        if ( Game.Instance.GameSecond < this.GameSecondToEmerge )
            return false;
        Game.Instance.InboundWaves.Remove( this );
        this.ToPlanet.InboundWaves.Remove( this );

        if ( this.IsCrossPlanetAttack )
            this.LaunchCrossPlanetAttack();
        else
            this.SpawnWave();
        return true;
    }

    private void SpawnWave()
    {
        Planet planet = this.ToPlanet;
        ZenmevelPoint spawnPoint = this.GetEntryPoint( planet );

        int count = this.TypesForDirectAdd.GetPairCount();
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesForDirectAdd.GetPairByIndex( i );
            for ( int j = 0; j < pair.Value; j++ )
            {
                ForegroundObject ship = this.SpawnShip( planet, spawnPoint, pair.Key );
                if ( ship != null )
                    ship.SetIsFreeRoaming( true );
            }
        }

        count = this.TypesForCarrierAdd.GetPairCount();
        if ( count == 0 )
            return;
        ForegroundObject carrier = this.SpawnShip( planet, spawnPoint, ForegroundObjectType.AICarrier );
        if ( carrier == null )
            return;
        carrier.BarracksContainedUnits = new List<ForegroundObjectType>();
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesForCarrierAdd.GetPairByIndex( i );
            for ( int j = 0; j < pair.Value; j++ )
                carrier.BarracksContainedUnits.Add( pair.Key );
        }
        carrier.SetIsFreeRoaming( true );
    }

    private void LaunchCrossPlanetAttack()
    {
        int wanted = this.OverrideNumberOfShipsForCPA.IntValue;
        int drawn = 0;
        List<Planet> planets = Game.Instance.planets;
        for ( int p = 0; p < planets.Count && drawn < wanted; p++ )
        {
            List<ForegroundObject> units = planets[p].FgPlayerUnits;
            for ( int u = 0; u < units.Count && drawn < wanted; u++ )
            {
                ForegroundObject fg = units[u];
                if ( fg.UnitData.PlayerNumber != this.PlayerNumber || fg.ActionStatus != ActionStatus.Normal )
                    continue;
                if ( fg.Health <= 0 || fg.ToBeRemoved || fg.IsSelfBuilding )
                    continue;
                if ( fg.UnitData.MoveSpeed <= 0 || fg.UnitData.AttackPower <= 0 )
                    continue;
                if ( !fg.AIBehaviorType.GetIsEligibleForCPADraw( this.IsFinalCPA ) )
                    continue;
                ThreatFleetLogic.Instance.EnlistUnit( fg );
                drawn++;
            }
        }
        if ( drawn >= wanted )
            return;

        Player player = Game.Instance.players[this.PlayerNumber];
        List<ForegroundObjectType> fill = StrategicReservesLogic.Instance.DoCPAFillFromStrategicReserve( wanted - drawn, true, player.AITechLevel, false );
        Planet origin = this.FromPlanet;
        ZenmevelPoint spawnPoint = this.GetEntryPoint( origin );
        for ( int i = 0; i < fill.Count; i++ )
        {
            ForegroundObject ship = this.SpawnShip( origin, spawnPoint, fill[i] );
            if ( ship != null )
                ThreatFleetLogic.Instance.EnlistUnit( ship );
        }
    }

    /// <summary>
    /// The wormhole on the planet that leads back to the wave's origin; for a wave with no such
    /// wormhole (or a cross-planet attack), the planet's first wormhole.
    /// </summary>
    private ZenmevelPoint GetEntryPoint( Planet Planet )
    {
        OtherObject first = null;
        for ( int i = 0; i < Planet.FgWormholes.Count; i++ )
        {
            OtherObject wormhole = Planet.FgWormholes[i];
            if ( first == null )
                first = wormhole;
            if ( wormhole.MobileData.WormholeData.WormholeEndpoint == this.FromPlanet )
                return wormhole.LocationCenter;
        }
        return first != null ? first.LocationCenter : ZenmevelPoint.Create( 0, 0 );
    }

    private ForegroundObject SpawnShip( Planet Planet, ZenmevelPoint Point, ForegroundObjectType Type )
    {
        return Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), Point.X, Point.Y, Planet, Type, this.PlayerNumber,
            false, false, false, true, false, true, true, ActionStatus.Normal, null );
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Fields split by ','; each type list is "type~count" entries split by '_'.
    /// </summary>
    public string GetCommaString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append( this.FromPlanetNumber ).Append( ',' );
        builder.Append( this.ToPlanetNumber ).Append( ',' );
        builder.Append( this.GameSecondToEmerge ).Append( ',' );
        builder.Append( this.PlayerNumber ).Append( ',' );
        builder.Append( Uri.EscapeDataString( this.Source ) ).Append( ',' );
        builder.Append( Configuration.WriteBool( this.IsCrossPlanetAttack ) ).Append( ',' );
        builder.Append( Configuration.WriteBool( this.IsFinalCPA ) ).Append( ',' );
        builder.Append( this.OverrideNumberOfShipsForCPA.RawValue ).Append( ',' );
        AppendLookup( builder, this.TypesForDirectAdd );
        builder.Append( ',' );
        AppendLookup( builder, this.TypesForCarrierAdd );
        return builder.ToString();
    }

    private static void AppendLookup( StringBuilder Builder, ZenmevelSparseLookup<ForegroundObjectType, int> Lookup )
    {
        int count = Lookup.GetPairCount();
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = Lookup.GetPairByIndex( i );
            if ( i > 0 )
                Builder.Append( '_' );
            Builder.Append( (int)pair.Key ).Append( '~' ).Append( pair.Value );
        }
    }

    private static void ReadLookup( string Data, ZenmevelSparseLookup<ForegroundObjectType, int> Lookup )
    {
        if ( Data.Length == 0 )
            return;
        string[] entries = Data.Split( new char[] { '_' } );
        for ( int i = 0; i < entries.Length; i++ )
        {
            string[] parts = entries[i].Split( new char[] { '~' } );
            Lookup[(ForegroundObjectType)Convert.ToInt32( parts[0] )] = Convert.ToInt32( parts[1] );
        }
    }

    /// <summary>
    /// Null for an empty or unreadable string.
    /// </summary>
    public static InboundWave ReadCommaString( string Data )
    {
        if ( string.IsNullOrEmpty( Data ) )
            return null;
        string[] fields = Data.Split( new char[] { ',' } );
        if ( fields.Length < 10 )
            return null;
        InboundWave wave = new InboundWave( Convert.ToInt32( fields[0] ), Convert.ToInt32( fields[1] ),
            Convert.ToInt32( fields[2] ), Convert.ToInt32( fields[3] ), Uri.UnescapeDataString( fields[4] ) );
        wave.IsCrossPlanetAttack = Configuration.ReadBool( fields[5] );
        wave.IsFinalCPA = Configuration.ReadBool( fields[6] );
        wave.OverrideNumberOfShipsForCPA = FInt.Create( Convert.ToInt64( fields[7] ), false );
        ReadLookup( fields[8], wave.TypesForDirectAdd );
        ReadLookup( fields[9], wave.TypesForCarrierAdd );
        return wave;
    }
    #endregion
}
