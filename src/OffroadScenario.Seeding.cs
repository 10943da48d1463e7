public partial class OffroadScenario
{
    /// <summary>
    /// Places the starting objects for this scenario's type on one planet. Each handled case does
    /// the same setup first: it finds the planet's slot in InvolvedPlanetIDs, looks up the
    /// normal-space neighbor, and finds the wormhole that leads to it. Positions are built from
    /// angles and whole-number distances passed to Mat helpers, measured either from that wormhole
    /// or from the planet's zero point. Every object is handed to
    /// Helper_SpawnMinorFactionOrFirstNormalPlayerUnit with 1 as the last argument. Only the
    /// miners-versus-marauders and MournersArcade layouts draw from Random, so in those two the
    /// seed changes the layout.
    /// </summary>
    public void DoSeedingLogicForPlanet( Planet Planet, MersenneTwister Random )
    {
        // A planet that is not in InvolvedPlanetIDs gives -1 and returns before anything is
        // spawned. For a listed planet, the index found here is what each case below tests to
        // decide whether this planet is the one that gets seeded.
        int index = this.InvolvedPlanetIDs.IndexOf( Planet.PlanetNumber );
        if ( index < 0 )
            return;

        // A type value with no case here falls out of the switch, so that scenario seeds nothing
        // through this method. Each case below repeats its own neighbor and wormhole lookups
        // instead of sharing them, so a change to that setup has to be made in every case.
        switch ( this.TypeData.Type )
        {
            // Miners and marauders get mirrored clusters. A large miner base sits on the wormhole,
            // with three ring bases and three midpoint bases around it. A large marauder base sits
            // ahead of the wormhole with the same seven-base pattern turned back toward the
            // miners. That makes fourteen spawn calls in all.
            case OffroadScenarioType.HumanMinersVsHumanMarauders:
                // An index above 0 leads straight to break with nothing placed, so calling this
                // method for the other listed planets is harmless; only the first listed planet is
                // built up.
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    // The neighbor is needed for both the base heading and the wormhole lookup.
                    // Without it no position can be derived, so the case reports the failure and
                    // returns with nothing spawned.
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    // The wormhole returned here is the anchor for every miner position in this
                    // case, and its distance from the zero point sets the scale of both clusters.
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    // A missing wormhole is handled the same way as a missing neighbor: the
                    // failure is reported and the method returns before any spawn.
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    // This case takes its base heading from galaxy-map centers, the neighbor's and
                    // this planet's GalaxyLocationOriginalCenter, rather than from in-planet
                    // coordinates. The heading therefore follows how the two planets sit on the
                    // map. The other cases measure from the wormhole to the planet's zero point
                    // instead.
                    FInt angleFromMainSpaceToWormhole = Mat.AngleBetweenPointsDegrees( neighbor.GalaxyLocationOriginalCenter, Planet.GalaxyLocationOriginalCenter );
                    // A jitter drawn by Random.Next(-20, 20) is added to the heading through
                    // SafeAddAngle. This is the first draw from Random in this case. Every later
                    // Next call follows it in sequence, so reordering or adding draws moves the
                    // whole layout for a given seed.
                    FInt angleToHead = this.SafeAddAngle( angleFromMainSpaceToWormhole, Random.Next( -20, 20 ) );

                    // The zone size is twice the wormhole's distance from the planet's zero point.
                    // For example, a wormhole 30000 out gives 60000. The three ring radii below
                    // are fractions of this value, so the whole pattern grows or shrinks with how
                    // far out the wormhole sits.
                    int marauderZoneRange = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance ) * 2;
                    // The marauder anchor is computed before anything is spawned, so it can serve
                    // later as the center of the second cluster. It is found with the wormhole
                    // center as center, marauderZoneRange as distance and the jittered heading as
                    // angle.
                    ZenmevelPoint forwardOfWormholeTarget = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, marauderZoneRange, angleToHead );

                    // The large miner base sits exactly on the wormhole center. That same center
                    // then serves as the hub for the three miner rings.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, wormhole.LocationCenter, ForegroundObjectType.HumanMinerStarbaseLarge, 1 );
                    // Each ring has an angle window and a radius. The tight and mid windows are
                    // added to the heading and the wide window is subtracted, so the rings fan out
                    // on both sides of it.
                    int tight_range_minimum_angle = 1;
                    int tight_range_maximum_angle = 10;
                    // The ring radii use integer division of the zone size. With marauderZoneRange
                    // 60000 they are 20000 for tight, 30000 for mid and 30000 for wide; with
                    // 61000, tight is 20333.
                    int tight_range = marauderZoneRange / 3;
                    int mid_range_minimum_angle = 45;
                    int mid_range_maximum_angle = 55;
                    int mid_range = marauderZoneRange / 2;
                    int wide_range_minimum_angle = 15;
                    int wide_range_maximum_angle = 25;
                    // Wide and mid share the same radius and differ only in their angle windows
                    // and in which side of the heading they fall on.
                    int wide_range = marauderZoneRange / 2;
                    FInt angleFromWormhole;
                    ZenmevelPoint ringBaseLocation;
                    ZenmevelPoint midpointBaseLocation;

                    // The tight offset goes through SafeAddAngle, while the mid and wide offsets
                    // below are wrapped by hand. Each hand wrap shifts the angle by 360 at most
                    // once.
                    angleFromWormhole = this.SafeAddAngle( angleToHead, Random.Next( tight_range_minimum_angle, tight_range_maximum_angle ) );
                    // Ring bases are placed with the wormhole as center, the ring radius as
                    // distance and the offset heading as angle.
                    ringBaseLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, tight_range, angleFromWormhole );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                    // midpointBaseLocation starts from the zero point and then has both coordinates
                    // overwritten, so only the averaged midpoint is kept.
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    // Worked example: a wormhole at (10000, 0) and a ring base at (10000, 20000)
                    // give a midpoint base at (10000, 10000), halfway along the segment between
                    // them.
                    midpointBaseLocation.X = ( wormhole.LocationCenter.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( wormhole.LocationCenter.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                    // For the mid ring, a sum above 360 has 360 taken off once. For example, a
                    // heading of 340 plus 50 gives 390, which becomes 30. A sum of exactly 360 is
                    // left as 360.
                    angleFromWormhole = angleToHead + Random.Next( mid_range_minimum_angle, mid_range_maximum_angle );
                    if ( angleFromWormhole > 360 )
                        angleFromWormhole -= 360;
                    // The mid ring uses half the zone size, so this base is farther out than the
                    // tight one. Its midpoint base then lands at a quarter of the zone size from
                    // the wormhole.
                    ringBaseLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, mid_range, angleFromWormhole );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    midpointBaseLocation.X = ( wormhole.LocationCenter.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( wormhole.LocationCenter.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                    // The wide ring falls on the other side of the heading because its offset is
                    // subtracted. A negative result gets 360 added once: a heading of 10 minus 20
                    // gives -10, which becomes 350.
                    angleFromWormhole = angleToHead - Random.Next( wide_range_minimum_angle, wide_range_maximum_angle );
                    if ( angleFromWormhole < 0 )
                        angleFromWormhole += 360;
                    // With the wide ring and the tight ring on opposite sides of the heading, the
                    // three miner ring bases flank the heading rather than all leaning one way.
                    ringBaseLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, wide_range, angleFromWormhole );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    midpointBaseLocation.X = ( wormhole.LocationCenter.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( wormhole.LocationCenter.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                    // The large marauder base goes on the forward target computed earlier. The
                    // same three rings are then rebuilt around it instead of around the wormhole.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, forwardOfWormholeTarget, ForegroundObjectType.HumanMarauderStarbaseLarge, 1 );
                    //back towards the wormhole
                    angleToHead = angleToHead + 180;
                    // Turning the heading by 180 makes the marauder rings open back toward the
                    // miner side; for example, 200 plus 180 is 380, which wraps to 20. The angle
                    // windows and radii are reused unchanged, so both clusters have the same
                    // shape.
                    if ( angleToHead > 360 )
                        angleToHead -= 360;
                    // Unlike the miner tight ring, this tight offset is wrapped by hand with the
                    // same single subtraction of 360 used for the mid rings. It draws from Random
                    // again, so the marauder ring angles are independent of the miner ones.
                    angleFromWormhole = angleToHead + Random.Next( tight_range_minimum_angle, tight_range_maximum_angle );
                    if ( angleFromWormhole > 360 )
                        angleFromWormhole -= 360;
                    // From here on, the marauder ring bases use forwardOfWormholeTarget as their
                    // center and the same radii as the miner rings.
                    ringBaseLocation = Mat.GetPointFromCircleCenter( forwardOfWormholeTarget, tight_range, angleFromWormhole );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    // Marauder midpoints average forwardOfWormholeTarget with the ring base,
                    // rather than the wormhole with the ring base, so they sit halfway between the
                    // large marauder base and each marauder ring base.
                    midpointBaseLocation.X = ( forwardOfWormholeTarget.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( forwardOfWormholeTarget.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );

                    // The mid marauder ring takes a fresh draw from the 45 to 55 window, added to
                    // the flipped heading.
                    angleFromWormhole = angleToHead + Random.Next( mid_range_minimum_angle, mid_range_maximum_angle );
                    if ( angleFromWormhole > 360 )
                        angleFromWormhole -= 360;
                    ringBaseLocation = Mat.GetPointFromCircleCenter( forwardOfWormholeTarget, mid_range, angleFromWormhole );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    midpointBaseLocation.X = ( forwardOfWormholeTarget.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( forwardOfWormholeTarget.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );

                    // The wide marauder ring subtracts from the flipped heading, mirroring the
                    // miner wide ring around the reversed direction.
                    angleFromWormhole = angleToHead - Random.Next( wide_range_minimum_angle, wide_range_maximum_angle );
                    if ( angleFromWormhole < 0 )
                        angleFromWormhole += 360;
                    ringBaseLocation = Mat.GetPointFromCircleCenter( forwardOfWormholeTarget, wide_range, angleFromWormhole );
                    // Every marauder small base in this case is the HumanMarauderStarbaseSmall
                    // type, matching the six miner small bases one for one.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ringBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                    midpointBaseLocation = ZenmevelPoint.ZeroZeroInstance;
                    midpointBaseLocation.X = ( forwardOfWormholeTarget.X + ringBaseLocation.X ) / 2;
                    midpointBaseLocation.Y = ( forwardOfWormholeTarget.Y + ringBaseLocation.Y ) / 2;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midpointBaseLocation, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                }
                break;
            // Zenith refugees get a large base with four small ones around it. Two enclaves sit
            // 50000 from that base, one Neinzul Astrid and one Dark Spire, and each has three
            // small bases of its own. Nothing here draws from Random, so for a given wormhole the
            // layout is always the same.
            case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    // In this case and those after it, the heading is measured from the wormhole
                    // center to the planet's zero point. angle_distance is the length of that same
                    // segment.
                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    int angle_distance = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    // The distance passed is the wormhole-to-zero distance plus 15000, taken from
                    // the wormhole along the heading. For example, with the wormhole 40000 out,
                    // the large refugee base is placed 55000 from it.
                    ZenmevelPoint body = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance + 15000, angle );
                    // The enclave headings are 150 and 210 added to the base heading, which is 30
                    // degrees either side of its reverse. Both enclaves sit 50000 from the large
                    // refugee base.
                    FInt angleInnerEnclaveLeft = this.SafeAddAngle( angle, 150 );
                    ZenmevelPoint enclaveInnerLeft = Mat.GetPointFromCircleCenter( body, 50000, angleInnerEnclaveLeft );
                    FInt angleInnerEnclaveRight = this.SafeAddAngle( angle, 210 );
                    ZenmevelPoint enclaveInnerRight = Mat.GetPointFromCircleCenter( body, 50000, angleInnerEnclaveRight );

                    // The large refugee base goes on body. Body is also the center for the four
                    // refugee moons and the two enclave positions computed above.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, body, ForegroundObjectType.ZenithRefugeeStarbaseLarge, 1 );
                    int range = 15000;
                    FInt innerMoonLeft = angle;
                    // Four moons sit 15000 from body, a quarter turn apart. The first uses the
                    // base heading itself, and the others add 90, 180 and 270.
                    FInt innerMoonUp = this.SafeAddAngle( angle, 90 );
                    FInt innerMoonRight = this.SafeAddAngle( angle, 180 );
                    FInt innerMoonDown = this.SafeAddAngle( angle, 270 );
                    ZenmevelPoint spawnLocation;
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonUp );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonRight );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonDown );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );

                    // The large Astrid base goes on the enclave computed with the 150 offset. Its
                    // small bases are placed around it just below.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclaveInnerLeft, ForegroundObjectType.NeinzulAstridStarbaseLarge, 1 );
                    // Adding 180 to the enclave's own heading from body aims the first small base
                    // back toward body. The other two add -40 and 40. With an enclave heading of
                    // 150, the headings passed come from 330 with offsets of 0, -40 and 40.
                    FInt innerEnclaveAngle = this.SafeAddAngle( angleInnerEnclaveLeft, 180 );
                    FInt innerEnclaveAngleLeft = innerEnclaveAngle;
                    FInt innerEnclaveAngleUp = this.SafeAddAngle( innerEnclaveAngle, -40 );
                    FInt innerEnclaveAngleDown = this.SafeAddAngle( innerEnclaveAngle, 40 );
                    // Each enclave's small bases are 15000 out, the same range as the refugee
                    // moons, because range is reused here.
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerLeft, range, innerEnclaveAngleLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerLeft, range, innerEnclaveAngleUp );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerLeft, range, innerEnclaveAngleDown );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );

                    // The large Dark Spire base goes on the enclave computed with the 210 offset.
                    // The angle variables used for the Astrid enclave are reassigned before its
                    // three small bases are placed.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclaveInnerRight, ForegroundObjectType.DarkSpireStarbaseLarge, 1 );
                    innerEnclaveAngle = this.SafeAddAngle( angleInnerEnclaveRight, 180 );
                    innerEnclaveAngleLeft = innerEnclaveAngle;
                    innerEnclaveAngleUp = this.SafeAddAngle( innerEnclaveAngle, -40 );
                    innerEnclaveAngleDown = this.SafeAddAngle( innerEnclaveAngle, 40 );
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerRight, range, innerEnclaveAngleLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerRight, range, innerEnclaveAngleUp );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( enclaveInnerRight, range, innerEnclaveAngleDown );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                }
                break;
            // MournersArcade places one small Mourner base along the wormhole heading. It also
            // scatters twenty DimensionalPrisonController objects around the zero point.
            case OffroadScenarioType.MournersArcade:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    // The heading and distance are measured from the wormhole center to the
                    // planet's zero point, the same way as in the refugee case.
                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    int angle_distance = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    // The base goes 5000 short of the wormhole-to-zero distance, measured from the
                    // wormhole along the heading. With the wormhole 30000 out, it is placed 25000
                    // from it.
                    ZenmevelPoint spawnLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance - 5000, angle );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.NeinzulMournerStarbaseSmall, 1 );

                    // The loop spawns exactly spawnObjectCount controllers, each in a band between
                    // innerRange and outerRange of the zero point, that is 20000 to 40000 out.
                    int spawnObjectCount = 20;
                    int innerRange = 20000;
                    int outerRange = 40000;
                    for ( int i = 0; i < spawnObjectCount; i++ )
                    {
                        // Each pass draws from the Random argument, so the scatter follows the
                        // seed. Any draw added before this loop would shift every controller
                        // position.
                        ZenmevelPoint point = Mat.GetRandomPointFromCircleCenter( Random, ZenmevelPoint.ZeroZeroInstance, innerRange, outerRange, false );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, point, ForegroundObjectType.DimensionalPrisonController, 1 );
                    }
                }
                break;
            // GraySpireArcade puts two bases on one line from the wormhole along the heading. The
            // large base is 20000 short of the wormhole-to-zero distance and the small base is
            // 5000 short.
            case OffroadScenarioType.GraySpireArcade:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    int angle_distance = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    // Worked example: with the wormhole 50000 out, the large base is placed 30000
                    // from the wormhole.
                    ZenmevelPoint spawnLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance - 20000, angle );

                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.GraySpireStarbaseLarge, 1 );

                    // Continuing the example, the small base is placed 45000 from the wormhole,
                    // which is 15000 farther along the same heading than the large base.
                    ZenmevelPoint smallBaseLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance - 5000, angle );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallBaseLocation, ForegroundObjectType.GraySpireStarbaseSmall, 1 );
                }
                break;
            // Zenith refugees with architects get a large refugee base, four small refugee bases
            // at 12000 and four architect bases at 29000. All eight small bases use the same four
            // headings.
            case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    int angle_distance = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    // Body is placed 5000 short of the wormhole-to-zero distance, just as the
                    // Mourner base is in MournersArcade. The large refugee base sits there and
                    // anchors every other position in this case.
                    ZenmevelPoint body = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance - 5000, angle );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, body, ForegroundObjectType.ZenithRefugeeStarbaseLarge, 1 );
                    int range = 12000;
                    // The four moon headings add 60, 120, 240 and 300 to the base heading. They
                    // leave out offsets 0 and 180, which gives two pairs 60 degrees apart on
                    // opposite sides.
                    FInt innerMoonUpLeft = this.SafeAddAngle( angle, 60 );
                    FInt innerMoonUpRight = this.SafeAddAngle( angle, 120 );
                    FInt innerMoonDownLeft = this.SafeAddAngle( angle, 240 );
                    FInt innerMoonDownRight = this.SafeAddAngle( angle, 300 );
                    ZenmevelPoint spawnLocation;
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonUpLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonUpRight );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonDownLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range, innerMoonDownRight );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );

                    // range plus additionalOuterRange is 29000, so each architect base lies 17000
                    // farther out than its refugee moon, on the same heading from body.
                    int additionalOuterRange = 17000;
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range + additionalOuterRange, innerMoonUpLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range + additionalOuterRange, innerMoonUpRight );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range + additionalOuterRange, innerMoonDownLeft );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                    spawnLocation = Mat.GetPointFromCircleCenter( body, range + additionalOuterRange, innerMoonDownRight );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, spawnLocation, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                }
                break;
            // The rebel rescue case strings objects along the base heading: a large resistance
            // base near the wormhole, an inner enclave with two moons, RavenousShadow units
            // farther out, and a roaming enclave beyond them.
            case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    int angle_distance = Mat.DistanceBetweenPoints( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                    // Unlike the other cases, this large base uses a fixed 10000 from the wormhole
                    // rather than a distance derived from angle_distance.
                    ZenmevelPoint body = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, 10000, angle );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, body, ForegroundObjectType.HumanResistanceStarbaseLarge, 1 );

                    // The inner enclave is 20000 short of the wormhole-to-zero distance. Its two
                    // moons sit 20000 from it, at 90 and 270 added to the heading, one on each
                    // side.
                    ZenmevelPoint innerEnclaveLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance - 20000, angle );
                    FInt angleCross1 = this.SafeAddAngle( angle, 90 );
                    FInt angleCross2 = this.SafeAddAngle( angle, 270 );
                    ZenmevelPoint moon1 = Mat.GetPointFromCircleCenter( innerEnclaveLocation, 20000, angleCross1 );
                    ZenmevelPoint moon2 = Mat.GetPointFromCircleCenter( innerEnclaveLocation, 20000, angleCross2 );
                    // Three small resistance bases are spawned: one on the inner enclave point and
                    // one on each moon.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, innerEnclaveLocation, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, moon1, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, moon2, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );

                    // The shadow anchor is 20000 beyond the wormhole-to-zero distance along the
                    // heading. That puts it 40000 farther out than the inner enclave.
                    ZenmevelPoint outerEnclaveLocation = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance + 20000, angle );
                    // One RavenousShadow is placed on the anchor regardless of the champion count.
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, outerEnclaveLocation, ForegroundObjectType.RavenousShadow, 1 );
                    // Extra shadows come only with more than two champions. Their number is
                    // (champions - 1) / 2 with integer division: 3 champions give 1 extra, 5 give
                    // 2, and 6 also give 2.
                    int champions = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
                    if ( champions > 2 )
                    {
                        int extras = ( champions - 1 ) / 2;
                        for ( int i = 0; i < extras; i++ )
                        {
                            // Extra shadows draw their positions from Game.Instance.GameRandomSim
                            // rather than from the Random argument. Each lands 8000 to 12000 from
                            // the shadow anchor.
                            ZenmevelPoint point = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, outerEnclaveLocation, 8000, 12000, false );
                            this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, point, ForegroundObjectType.RavenousShadow, 1 );
                        }
                    }

                    // The roaming enclave sits 45000 beyond the wormhole-to-zero distance, 25000
                    // past the shadow anchor on the same heading.
                    ZenmevelPoint outerEnclaveLocationReactor = Mat.GetPointFromCircleCenter( wormhole.LocationCenter, angle_distance + 45000, angle );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, outerEnclaveLocationReactor, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, 1 );
                }
                break;
            // Four factions are placed 30000 from the zero point. Each gets one large base and two
            // or three small ones, and the third small base depends on how earlier scenarios
            // ended.
            case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                    // angleClose and angleFar add 45 and 315 to the reversed heading, and the top
                    // and bottom headings add 135 and 225. The four positions therefore sit 90
                    // degrees apart around the zero point.
                    FInt angle180 = this.SafeAddAngle( angle, 180 );
                    FInt angleClose = this.SafeAddAngle( angle180, 45 );
                    FInt angleFar = this.SafeAddAngle( angle180, 315 );

                    FInt angle180Top = this.SafeAddAngle( angle180, 135 );
                    FInt angle180Bottom = this.SafeAddAngle( angle180, 225 );

                    // All four large bases are measured from the zero point, not from the
                    // wormhole. The wormhole only contributes the heading here.
                    ZenmevelPoint locationClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, angleClose );
                    ZenmevelPoint locationFar = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, angleFar );

                    ZenmevelPoint locationTop = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, angle180Top );
                    ZenmevelPoint locationBottom = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, angle180Bottom );

                    // The sub_spawn variables are reassigned for each faction block below. Each
                    // block's spawns rely on the values set just above them, so moving a spawn
                    // call ahead of its block's assignments would use the previous faction's
                    // position or types.
                    int sub_spawnDist = 10000;
                    int sub_spawnAngle = 40;
                    ZenmevelPoint sub_spawnDestination = locationClose;
                    FInt sub_spawnAngleReference = angleClose;
                    ForegroundObjectType sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanResistanceStarbaseLarge;
                    ForegroundObjectType sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanResistanceStarbaseSmall;

                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    // Small bases sit 10000 from their large base, with 140, 180 and 220 added to
                    // the reference heading. With a reference of 45, the headings passed are 185,
                    // 225 and 265. The middle one, 180 from the reference, is optional.
                    ZenmevelPoint childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    // The middle small resistance base appears only while no
                    // HumanRebelsRoamingEnclaveRescue scenario has been completed unsuccessfully.
                    // A single such result drops it.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue ) <= 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    // The Mourner block repeats the same three-child pattern around locationFar.
                    sub_spawnDestination = locationFar;
                    sub_spawnAngleReference = angleFar;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.NeinzulMournerStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.NeinzulMournerStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    // The optional Mourner base depends on MournersArcade having no unsuccessful
                    // completions.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.MournersArcade ) <= 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    // The architect block uses the same spacing around locationTop.
                    sub_spawnDestination = locationTop;
                    sub_spawnAngleReference = angle180Top;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.ZenithArchitectStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.ZenithArchitectStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    // The architect block repeats the HumanRebelsRoamingEnclaveRescue check used
                    // by the resistance block, so one unsuccessful rescue removes a middle base
                    // from both groups.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue ) <= 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    // The Dark Spire block is last and uses locationBottom.
                    sub_spawnDestination = locationBottom;
                    sub_spawnAngleReference = angle180Bottom;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.DarkSpireStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.DarkSpireStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    // Dark Spire repeats the MournersArcade check, so both the Mourner and Dark
                    // Spire middle bases depend on that one result.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.MournersArcade ) <= 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                }
                break;
            // Three large bases of the first group named in the type sit 3000 from the zero point,
            // 120 degrees apart. Two clusters of the other group sit 40000 out, at 90 and 270
            // added to the reversed heading.
            case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                    // The close headings add 60, 180 and 300 to the reversed heading, spacing the
                    // three near-center bases evenly around the circle.
                    FInt angle180 = this.SafeAddAngle( angle, 180 );
                    FInt angleClose = this.SafeAddAngle( angle180, 60 );
                    FInt angleTop = this.SafeAddAngle( angle180, 180 );
                    FInt angleFar = this.SafeAddAngle( angle180, 300 );

                    FInt angle180Top = this.SafeAddAngle( angle180, 90 );
                    FInt angle180Bottom = this.SafeAddAngle( angle180, 270 );

                    ZenmevelPoint locationClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, angleClose );
                    ZenmevelPoint locationTop = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, angleTop );
                    ZenmevelPoint locationFar = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, angleFar );

                    // The two outer clusters face each other across the zero point, 80000 apart
                    // along the line through it.
                    ZenmevelPoint locationTopBig = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 40000, angle180Top );
                    ZenmevelPoint locationBottomBig = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 40000, angle180Bottom );

                    // sub_spawnDist is the offset for children of the close bases. sub_spawnDist2
                    // is for the three regular children of each outer cluster, and sub_spawnDist3
                    // is for their optional child. With sub_spawnAngle 50, the regular children
                    // use headings of reference plus 130, 180 and 230.
                    int sub_spawnDist = 6000;
                    int sub_spawnDist2 = 9000;
                    int sub_spawnDist3 = 16000;
                    int sub_spawnAngle = 50;

                    ZenmevelPoint sub_spawnDestination = locationClose;
                    FInt sub_spawnAngleReference = angleClose;
                    ForegroundObjectType sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanMinerStarbaseLarge;
                    ForegroundObjectType sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanMinerStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    // Each close group gets at most one child, 6000 out on the same heading that
                    // placed its large base from the zero point. The child appears only while the
                    // group's earlier scenario type has no unsuccessful completions.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanMinersVsHumanMarauders ) <= 0 )
                    {
                        ZenmevelPoint childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, sub_spawnAngleReference );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }

                    // The refugee block reuses the same single-child pattern, this time around
                    // locationTop.
                    sub_spawnDestination = locationTop;
                    sub_spawnAngleReference = angleTop;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.ZenithRefugeeStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.ZenithRefugeeStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    // The extra refugee base depends on ZenithRefugeesVsNeinzulAstridsVsDarkSpire
                    // having no unsuccessful completions.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire ) <= 0 )
                    {
                        ZenmevelPoint childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, sub_spawnAngleReference );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }

                    sub_spawnDestination = locationFar;
                    sub_spawnAngleReference = angleFar;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.GraySpireStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.GraySpireStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    // The extra Gray Spire base depends on GraySpireArcade having no unsuccessful
                    // completions.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.GraySpireArcade ) <= 0 )
                    {
                        ZenmevelPoint childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, sub_spawnAngleReference );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }

                    // From here on, the outer clusters always get three children, plus a possible
                    // fourth.
                    sub_spawnDestination = locationTopBig;
                    sub_spawnAngleReference = angle180Top;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanMarauderStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanMarauderStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    // childObjectx is a new variable because each childObject above is declared
                    // inside its own if block and is not in scope here.
                    ZenmevelPoint childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    // This check counts successful completions. The extra marauder base at 16000
                    // appears while HumanMinersVsHumanMarauders has never been completed
                    // successfully, and it sits on the same heading as the middle 9000 child, 7000
                    // farther out.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanMinersVsHumanMarauders ) <= 0 )
                    {
                        childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist3, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );

                    // The Astrid cluster uses the NeinzulAstridEnemyToAll types. The refugee case
                    // used the plain NeinzulAstrid types instead.
                    sub_spawnDestination = locationBottomBig;
                    sub_spawnAngleReference = angle180Bottom;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    // The extra Astrid base appears while
                    // ZenithRefugeesVsNeinzulAstridsVsDarkSpire has never been completed
                    // successfully.
                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire ) <= 0 )
                    {
                        childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist3, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObjectx = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist2, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObjectx, sub_spawnDestinationTypeMinor, 1 );
                }
                break;
            // BrawlRoyale sets five factions in a ring 48000 out and four in an inner ring 4000
            // out. Each faction's optional small base depends on
            // GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions for its splinter
            // type at GameSecondStarted being above zero.
            case OffroadScenarioType.BrawlRoyale:
                if ( index == 0 )
                {
                    //the first planet gets all the stuff; the other planet a no action purely to be a disaster dump destination
                    Planet neighbor = GetNormalSpaceNeighborToPlanet( Planet );
                    if ( neighbor == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                        return;
                    }
                    OtherObject wormhole = Planet.GetWormholeToPlanet( neighbor );
                    if ( wormhole == null )
                    {
                        ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                        return;
                    }

                    FInt angle = Mat.AngleBetweenPointsDegrees( wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                    FInt angle180 = this.SafeAddAngle( angle, 180 );
                    // The outer-ring headings add 30, 102, 174, 246 and 318 to the reversed
                    // heading, 72 degrees apart, which splits the circle into five equal slices.
                    FInt angleMinerClose = this.SafeAddAngle( angle180, 30 );
                    FInt angleResistanceClose = this.SafeAddAngle( angle180, 102 );
                    FInt angleZenithClose = this.SafeAddAngle( angle180, 174 );
                    FInt angleMournerClose = this.SafeAddAngle( angle180, 246 );
                    FInt angleSpireClose = this.SafeAddAngle( angle180, 318 );

                    // The inner-ring headings add 60, 150, 240 and 330, 90 degrees apart, and are
                    // offset from the outer headings.
                    FInt angle180Top = this.SafeAddAngle( angle180, 60 );
                    FInt angle180TopOpposing = this.SafeAddAngle( angle180, 150 );
                    FInt angle180Bottom = this.SafeAddAngle( angle180, 240 );
                    FInt angle180BottomOpposing = this.SafeAddAngle( angle180, 330 );

                    int angle_spawnBigOuterRange = 48000;
                    int angle_spawnSmallOuterRange = 4000;
                    ZenmevelPoint locationMinerClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnBigOuterRange, angleMinerClose );
                    ZenmevelPoint locationResistanceClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnBigOuterRange, angleResistanceClose );
                    ZenmevelPoint locationZenithClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnBigOuterRange, angleZenithClose );
                    ZenmevelPoint locationMournerClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnBigOuterRange, angleMournerClose );
                    ZenmevelPoint locationSpireClose = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnBigOuterRange, angleSpireClose );

                    ZenmevelPoint locationTopBig = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnSmallOuterRange, angle180Top );
                    ZenmevelPoint locationBottomBig = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnSmallOuterRange, angle180Bottom );

                    ZenmevelPoint locationTopBigOpposing = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnSmallOuterRange, angle180TopOpposing );
                    ZenmevelPoint locationBottomBigOpposing = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, angle_spawnSmallOuterRange, angle180BottomOpposing );

                    // Outer groups get children 8000 out with 145 and 215 added to the reference,
                    // plus an optional one at 180. Inner groups get children at -20, 40 and -40
                    // from the reference, plus an optional one at 20.
                    int sub_spawnDist = 8000;
                    int sub_spawnAngle = 35;
                    int sub_spawnAngle2 = 20;

                    ZenmevelPoint sub_spawnDestination = locationMinerClose;
                    FInt sub_spawnAngleReference = angleMinerClose;
                    ForegroundObjectType sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanMinerStarbaseLarge;
                    ForegroundObjectType sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanMinerStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    ZenmevelPoint childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    // A modifier of zero or below skips the middle small base; only a positive
                    // value adds it.
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanMiner, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    sub_spawnDestination = locationResistanceClose;
                    sub_spawnAngleReference = angleResistanceClose;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanResistanceStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanResistanceStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanResistance, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    sub_spawnDestination = locationZenithClose;
                    sub_spawnAngleReference = angleZenithClose;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.ZenithRefugeeStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.ZenithRefugeeStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.ZenithRefugee, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    sub_spawnDestination = locationMournerClose;
                    sub_spawnAngleReference = angleMournerClose;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.NeinzulMournerStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.NeinzulMournerStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.NeinzulMourner, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    sub_spawnDestination = locationSpireClose;
                    sub_spawnAngleReference = angleSpireClose;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.GraySpireStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.GraySpireStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 - sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.GraySpire, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, 180 + sub_spawnAngle ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    // The inner groups fan their children around the same heading that placed the
                    // large base from the zero point, rather than around its reverse as the outer
                    // groups do.
                    sub_spawnDestination = locationTopBig;
                    sub_spawnAngleReference = angle180Top;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.HumanMarauderStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.HumanMarauderStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanMarauder, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    // Three children are always placed here. With a reference of 60, the headings
                    // passed are 40, 100 and 20, plus 80 when the modifier is positive.
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, -sub_spawnAngle2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * 2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * -2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );

                    // The architect inner group sits at 150 added to the reversed heading and uses
                    // the same four-child fan.
                    sub_spawnDestination = locationTopBigOpposing;
                    sub_spawnAngleReference = angle180TopOpposing;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.ZenithArchitectStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.ZenithArchitectStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.ZenithArchitect, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, -sub_spawnAngle2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * 2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * -2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );


                    // The Astrid inner group sits at 240 and uses the NeinzulAstridEnemyToAll
                    // types, as in the previous case.
                    sub_spawnDestination = locationBottomBig;
                    sub_spawnAngleReference = angle180Bottom;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.NeinzulAstrid, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, -sub_spawnAngle2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * 2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * -2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );


                    // The Dark Spire inner group is the last block, at 330 added to the reversed
                    // heading.
                    sub_spawnDestination = locationBottomBigOpposing;
                    sub_spawnAngleReference = angle180BottomOpposing;
                    sub_spawnDestinationTypeMajor = ForegroundObjectType.DarkSpireStarbaseLarge;
                    sub_spawnDestinationTypeMinor = ForegroundObjectType.DarkSpireStarbaseSmall;
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, sub_spawnDestination, sub_spawnDestinationTypeMajor, 1 );
                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.DarkSpire, this.GameSecondStarted ) > 0 )
                    {
                        childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 ) );
                        this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    }
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, -sub_spawnAngle2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * 2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                    childObject = Mat.GetPointFromCircleCenter( sub_spawnDestination, sub_spawnDist, SafeAddAngle( sub_spawnAngleReference, sub_spawnAngle2 * -2 ) );
                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, childObject, sub_spawnDestinationTypeMinor, 1 );
                }
                // Each case ends with break, and nothing follows the switch, so the method returns
                // after placing at most one case's layout.
                break;
        }
    }
}
