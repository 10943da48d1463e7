using System;

public partial class ForegroundObject
{
    /// <summary>
    /// One sim cycle of movement: fading in, going through a wormhole it has faded out into,
    /// running its front command (executed once, then checked for completion), heading for the
    /// wormhole of its current wormhole order, and otherwise moving toward its destination,
    /// speeding up by its acceleration each cycle up to its effective speed (scaled to the cycle
    /// rate by the move speed table), or jumping there when it teleports. On arrival the next
    /// waypoint is taken. A unit ordered into a transport boards it on reaching it; a unit
    /// assisting another is in assistance range within its engineering range of it. Swallowers try
    /// to swallow their target on full-statistics cycles; idle units look for a queued waypoint on
    /// the first cycle of a turn.
    /// </summary>
    public void MovePlayerUnit(bool IsFullStatisticsCycle, bool IsFirstCycleOfTurn)
    {
        if (this.ToBeRemoved || this.health <= 0 || this.CurrentPlanet == null)
            return;
        // Carried units, modules and units in cold storage are moved by what holds them.
        if (this.TransportingObject != null || this.ParentShip != null || this.ColdStoragePlanet != null)
            return;

        int fadeStep = Game.Instance.Options.Performance.FadeInSpeedPerFrame;
        if (this.FadingOutToWormhole != null)
        {
            this.FadeInAmount -= fadeStep;
            if (this.FadeInAmount > 0)
                return;
            this.TransitThroughWormhole(this.FadingOutToWormhole);
            return;
        }
        if (!this.IsFadingOut && this.FadeInAmount < 255)
        {
            this.FadeInAmount += fadeStep;
            if (this.FadeInAmount > 255)
                this.FadeInAmount = 255;
        }

        this.CheckExecCommands();

        // A unit ordered into a transport follows it and boards once it reaches it; boarding takes
        // it off the planet (a full transport refuses it, and the order lapses).
        ForegroundObject transport = this.ObjectToTransport;
        if (transport != null)
        {
            if (transport.Health <= 0 || transport.ToBeRemoved || transport.CurrentPlanet != this.CurrentPlanet)
                this.ObjectToTransport = null;
            else if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, transport.LocationCenter, transport.UnitData.Immutable.LoneUnitRadius) <= transport.UnitData.Immutable.LoneUnitRadius)
            {
                this.TransportingObject = transport;
                if (this.TransportingObject == null)
                    this.ObjectToTransport = null;
                else
                    return;
            }
            else if (this.DestinationPoint != transport.LocationCenter)
                this.SetDestinationInner(transport.LocationCenter, false);
        }

        // A unit helping another (repairing it or boosting its build queue) helps only while the
        // target is within its engineering range; out of range and idle, it heads for the target.
        ForegroundObject assisted = this.ObjectToAssist;
        if (assisted != null && assisted.CurrentPlanet == this.CurrentPlanet)
        {
            int engineeringRange = this.UnitData.Immutable.EngineeringRange;
            this.IsInAssistanceRange = engineeringRange > 0 && Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, assisted.LocationCenter, engineeringRange) <= engineeringRange;
            if (!this.IsInAssistanceRange && this.UnitData.MoveSpeed > 0 && Mat.IsPointEmpty(this.DestinationPoint))
                this.SetDestinationInner(assisted.LocationCenter, false);
        }
        else
            this.IsInAssistanceRange = false;

        if (IsFullStatisticsCycle && this.UnitData.Immutable.SwallowsEnemyShips && this.ObjectToAssist != null && this.AbilityRechargeSeconds <= 0)
        {
            if (this.MovePlayerUnitHelper_TrySwallow(this.ObjectToAssist))
                this.SetObjectToAssist(null, "swl");
        }

        if (this.IsSelfBuilding || this.ParalysisSeconds > 0 || this.HeldByTractorBeam != null || this.EffectiveMoveSpeed <= 0)
            return;

        OtherObject wormhole = this.OtherObjectToMoveTowards;
        if (wormhole != null && wormhole.CurrentPlanet == this.CurrentPlanet && !wormhole.ToBeRemoved && this.GetEffectiveCanGoThroughWormholes())
        {
            if (this.DestinationPoint != wormhole.LocationCenter)
                this.SetDestinationInner(wormhole.LocationCenter, false);
            int entryRange = this.UnitData.Immutable.LoneUnitRadius;
            if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, wormhole.LocationCenter, entryRange) <= entryRange)
            {
                this.FadingOutToWormhole = wormhole;
                this.IsFadingOut = true;
                this.IsAIRefreshNeededNonSim = true;
                return;
            }
        }

        if (Mat.IsPointEmpty(this.DestinationPoint))
        {
            this.CurrentAcceleration = 1;
            if (IsFirstCycleOfTurn)
                this.CheckWaypoints();
            return;
        }

        if (this.GetEffectiveShouldTeleport() && Game.Instance.Options.HasTeleporting &&
            (this.CurrentRollup == null || this.CurrentRollup.EnemyTeleportPreventers.Count == 0))
        {
            this.LocationCenter = this.DestinationPoint;
            this.ArriveAtDestination();
            return;
        }

        int speed = this.CurrentAcceleration < this.EffectiveMoveSpeed ? this.CurrentAcceleration : this.EffectiveMoveSpeed;
        if (this.CurrentAcceleration < this.EffectiveMoveSpeed)
            this.CurrentAcceleration += this.EffectiveAcceleration > 0 ? this.EffectiveAcceleration : 1;
        int[] moveSpeedTable = Game.Instance.Options.Performance.MoveSpeedTable;
        if (speed >= moveSpeedTable.Length)
            speed = moveSpeedTable.Length - 1;
        int step = moveSpeedTable[speed];
        if (step <= 0)
            return;

        ZenmevelPoint destination = this.DestinationPoint;
        // Units that neither turn toward their target nor spin on their own face where they go.
        if (!this.UnitData.Immutable.RotatesToTarget && this.UnitData.Immutable.RotationSpeed == Mat.Zero)
            this.RotationRadiansSim = Mat.AngleBetweenPointsRadians(this.LocationCenter, destination) + Mat.DegreesToRadiansF((FInt)90);

        int distance = Mat.DistanceBetweenPoints(this.LocationCenter, destination);
        this.IsSettledAtLocation = false;
        if (distance <= step)
        {
            this.LocationCenter = destination;
            this.ArriveAtDestination();
        }
        else
            this.LocationCenter = Mat.GetPointOnLine(this.LocationCenter, destination, distance, step);
    }

    /// <summary>Stops at the reached destination and takes the next waypoint, if any.</summary>
    private void ArriveAtDestination()
    {
        this.IsDestinationLockedInForAttackRun = false;
        this.ClearDestination(true);
        this.IsSettledAtLocation = false;
        this.CheckWaypoints();
    }

    /// <summary>
    /// Puts the unit, now faded out, on the planet at the other end of the wormhole, at the
    /// wormhole there that leads back, and lets it fade in.
    /// </summary>
    private void TransitThroughWormhole(OtherObject Wormhole)
    {
        Planet fromPlanet = this.CurrentPlanet;
        Planet toPlanet = Wormhole.MobileData.WormholeData.WormholeEndpoint;
        this.FadingOutToWormhole = null;
        this.IsFadingOut = false;
        this.FadeInAmount = 0;
        this.OtherObjectToMoveTowards = null;
        if (toPlanet == null || toPlanet.IsRemovedFromGame)
        {
            this.FadeInAmount = 255;
            this.ClearDestination(true);
            return;
        }
        this.IsDestinationLockedInForAttackRun = false;
        this.ClearDestination(true);
        this.HitPlanetWithWormholeEMPIfAny(fromPlanet);
        this.SetCurrentPlanet(toPlanet, true, true);
        OtherObject arrival = toPlanet.GetWormholeToPlanet(fromPlanet);
        if (arrival == null)
            this.LocationCenter = Mat.DefaultNonEmptyPoint;
        else
        {
            // Arrivals are spread over the exit offsets around the wormhole; the walk through
            // them starts again once nobody has come out for 20 seconds.
            OtherObjectWormholeData exitData = arrival.MobileData.WormholeData;
            if (exitData.LastGameSecondReset_NextWormholeExitOffsetIndex + 20 < Game.Instance.GameSecond)
                exitData.NextWormholeExitOffsetIndex = 0;
            ZenmevelPoint offset = ShapeMoveFunctions.WormholeExitOffsets[exitData.NextWormholeExitOffsetIndex];
            exitData.LastGameSecondReset_NextWormholeExitOffsetIndex = Game.Instance.GameSecond;
            exitData.NextWormholeExitOffsetIndex++;
            if (exitData.NextWormholeExitOffsetIndex >= ShapeMoveFunctions.WormholeExitOffsets.Length)
                exitData.NextWormholeExitOffsetIndex = 0;
            this.LocationCenter = ZenmevelPoint.Create(arrival.LocationCenter.X + offset.X, arrival.LocationCenter.Y + offset.Y);
        }
        this.IsSettledAtLocation = false;
        this.IsAIRefreshNeededNonSim = true;
        this.HitPlanetWithWormholeEMPIfAny(toPlanet);

        if (toPlanet == Game.Instance.LocalCurrentPlanetNonSim || fromPlanet == Game.Instance.LocalCurrentPlanetNonSim)
        {
            bool onLocalTeam = Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
            if (this.GetShouldPlayWormholeTransitionSound(onLocalTeam))
                Game.Instance.PlaySound("Wormhole", SoundType.Interface);
        }
        this.CheckWaypoints();
    }

    /// <summary>Types with an enemy-only wormhole EMP set it off on the planets they leave and reach.</summary>
    private void HitPlanetWithWormholeEMPIfAny(Planet Planet)
    {
        int seconds = this.UnitData.Immutable.EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly;
        if (seconds <= 0 || Planet == null)
            return;
        bool isHumanSide = this.UnitData.PlayerNumber < 8;
        Planet.HitPlanetWithEMP(this, seconds, !isHumanSide, isHumanSide);
    }
}
