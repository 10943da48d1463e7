using System;
using System.Collections.Generic;
using System.Text;

public partial class ForegroundObject
{
    #region Health
    public int Health { get { return this.health; } }

    /// <summary>Health as a whole percent of max health, rounded down; 100 for types without max health.</summary>
    public int HealthPercentAsInteger
    {
        get
        {
            if (this.UnitData.MaxHealth <= 0)
                return 100;
            return (int)((long)this.health * 100 / this.UnitData.MaxHealth);
        }
    }

    public void SetHealth(int NewHealth, bool IsDamage, bool IsFromAttack, bool IgnoresInvincibility)
    {
        int extraHealthHealed;
        this.SetHealth(NewHealth, IsDamage, IsFromAttack, IgnoresInvincibility, null, out extraHealthHealed);
    }

    public void SetHealth(int NewHealth, bool IsDamage, bool IsFromAttack, bool IgnoresInvincibility, ForegroundObject Source)
    {
        int extraHealthHealed;
        this.SetHealth(NewHealth, IsDamage, IsFromAttack, IgnoresInvincibility, Source, out extraHealthHealed);
    }

    /// <summary>
    /// Sets health, kept between 0 and max health. Damage (IsDamage) does nothing to an invincible
    /// type unless IgnoresInvincibility; it marks the unit as recently damaged. Attack damage to a
    /// loaded carrier is taken first by the ships inside it, last loaded first: each takes damage up
    /// to its max health and is lost when that is used up. ExtraHealthHealed reports the damage the
    /// carried ships took, so callers can count it as absorbed.
    /// </summary>
    public void SetHealth(int NewHealth, bool IsDamage, bool IsFromAttack, bool IgnoresInvincibility, ForegroundObject Source, out int ExtraHealthHealed)
    {
        ExtraHealthHealed = 0;
        int oldHealth = this.health;
        bool isLoss = NewHealth < oldHealth;
        if (IsDamage && isLoss && !IgnoresInvincibility && this.UnitData.Immutable.IsInvincible)
            return;

        if (IsDamage && IsFromAttack && isLoss && this.UnitData.Immutable.ShipType == ShipType.Carrier &&
            this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0)
        {
            int damageLeft = oldHealth - NewHealth;
            while (damageLeft > 0 && this.BarracksContainedUnits.Count > 0)
            {
                ForegroundObjectType carriedType = this.BarracksContainedUnits[this.BarracksContainedUnits.Count - 1];
                ForegroundUnitType carried = this.UnitData.Player.UnitTypes[(int)carriedType];
                int carriedHealthLeft = (carried == null ? 0 : carried.MaxHealth) - this.CarrierOnly_PartialDamageDone;
                if (damageLeft >= carriedHealthLeft)
                {
                    if (carriedHealthLeft > 0)
                    {
                        damageLeft -= carriedHealthLeft;
                        ExtraHealthHealed += carriedHealthLeft;
                    }
                    this.BarracksContainedUnits.RemoveAt(this.BarracksContainedUnits.Count - 1);
                    this.CarrierOnly_PartialDamageDone = 0;
                }
                else
                {
                    this.CarrierOnly_PartialDamageDone += damageLeft;
                    ExtraHealthHealed += damageLeft;
                    damageLeft = 0;
                }
            }
            NewHealth = oldHealth - damageLeft;
        }

        if (NewHealth > this.UnitData.MaxHealth)
            NewHealth = this.UnitData.MaxHealth;
        if (NewHealth < 0)
            NewHealth = 0;
        this.health = NewHealth;

        if (IsDamage && (NewHealth < oldHealth || ExtraHealthHealed > 0))
        {
            this.LastDamagedGameSecond = Game.Instance.GameSecond;
            if (this.UnitData.Immutable.GainsBuildPointsWhenTakesDamage && this.InternalBuildPoints < this.UnitData.AutoCreateAtBuildPointCount)
                this.InternalBuildPoints++;
            // Feeds the "command station under attack" alert of the player watching this screen.
            if (this.UnitData.Immutable.ShipType == ShipType.Command_Station && this.CurrentPlanet != null &&
                this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                this.CurrentPlanet.LastLocalPlayerCommandHitNonSim = Game.Instance.GameSecond;
        }
        if (NewHealth != oldHealth)
            this.IsAIRefreshNeededNonSim = true;
        this.HealthCalculations();
    }

    /// <summary>Refreshes what is derived from health after it changes.</summary>
    private void HealthCalculations()
    {
        this.RecalculateHealthAfter();
    }

    /// <summary>
    /// Projects health after the shots already on their way land. Snipers see every incoming shot;
    /// other shooters only the non-sniper ones, which arrive before the slow sniper shots.
    /// </summary>
    public void RecalculateHealthAfter()
    {
        this.HealthAfterNonSniperShots = this.health - this.NonSniperIncomingShotDamage;
        this.HealthAfterSniperShots = this.HealthAfterNonSniperShots - this.SniperIncomingShotDamage;
        if (this.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH || this.UnitData.EngineHealth <= 0)
        {
            this.EngineHealthAfterShots = this.UnitData.EngineHealth;
            this.EngineHealthPercentageAfterShots = Mat.One;
            return;
        }
        this.EngineHealthAfterShots = this.UnitData.EngineHealth - this.EngineDamage - this.IncomingEngineDamage;
        if (this.EngineHealthAfterShots < 0)
            this.EngineHealthAfterShots = 0;
        this.EngineHealthPercentageAfterShots = (FInt)this.EngineHealthAfterShots / (FInt)this.UnitData.EngineHealth;
    }

    /// <summary>
    /// Counts the living guard posts of this unit's team on its planet that shield AI command
    /// stations; only command stations are shielded by them.
    /// </summary>
    public int GetTemporaryExternalInvincibilityCount()
    {
        if (this.CurrentPlanet == null || this.UnitData.Immutable.ShipType != ShipType.Command_Station)
            return 0;
        int count = 0;
        List<ForegroundObject> shields = this.CurrentPlanet.FgAICommandShieldingGuardPosts;
        for (int i = 0; i < shields.Count; i++)
        {
            ForegroundObject shield = shields[i];
            if (shield.Health <= 0 || shield.ToBeRemoved || shield.IsSelfBuilding)
                continue;
            if (!Player.AreSameTeam(shield.UnitData.PlayerNumber, this.UnitData.PlayerNumber))
                continue;
            count++;
        }
        return count;
    }

    public bool GetHasTemporaryInvincibility()
    {
        return this.GetTemporaryExternalInvincibilityCount() > 0;
    }
    #endregion

    #region Sides and selection
    /// <summary>
    /// Minor-faction units side by stance: player allies with the human players (0 to 7), AI allies
    /// with the rest, and other stances with nobody.
    /// </summary>
    public bool GetIsOnPlayersTeam(int PlayerNumber)
    {
        if (PlayerNumber < 0)
            return false;
        if (this.ActionStatus == ActionStatus.MinorFaction)
        {
            switch (this.UnitData.Immutable.MinorFactionStance)
            {
                case MinorFactionStance.PlayerAlly:
                    return PlayerNumber < 8;
                case MinorFactionStance.AIAlly:
                    return PlayerNumber >= 8;
                default:
                    return false;
            }
        }
        return Player.AreSameTeam(this.UnitData.PlayerNumber, PlayerNumber);
    }

    public bool IsSelectedNonSim
    {
        get { return this.isSelectedNonSim; }
        set
        {
            if (this.isSelectedNonSim == value)
                return;
            this.isSelectedNonSim = value;
            Game.Instance.SelectedChangedNonSim = true;
        }
    }

    /// <summary>Only live units on a planet, outside transports and cold storage, can be selected.</summary>
    public bool CanBeSelectedNonSim
    {
        get
        {
            if (this.health <= 0 || this.ToBeRemoved)
                return false;
            if (this.CurrentPlanet == null || this.ColdStoragePlanet != null || this.TransportingObject != null)
                return false;
            if (this.UnitData.Immutable.ShipType == ShipType.ShipModule)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Mobile military counts, and so do units flagged as military for selection; cargo ships
    /// (transports) count only when IncludeCargoShips is set.
    /// </summary>
    public bool GetEffectiveIsMilitaryUnitForSelection(bool IncludeCargoShips)
    {
        ForegroundUnitTypeImmutable immutable = this.UnitData.Immutable;
        if (immutable.TransportCapacity > 0 && this.UnitData.AttackPower <= 0)
            return IncludeCargoShips;
        return immutable.IsMilitaryUnitForSelection || immutable.IsOfficialMobileMilitary ||
            immutable.IsExtendedMobileMilitary || immutable.IsUnofficialMobileMilitary;
    }

    /// <summary>Units still building themselves pause unless their type forbids it; others need CanPauseProduction.</summary>
    public bool GetEffectiveCanPause()
    {
        if (this.IsSelfBuilding)
            return !this.UnitData.Immutable.CannotBePausedEvenWhileSelfBuilding;
        return this.UnitData.Immutable.CanPauseProduction;
    }

    /// <summary>Units held in strategic reserve stay on their planet even when their type could travel.</summary>
    public bool GetEffectiveCanGoThroughWormholes()
    {
        if (!this.UnitData.Immutable.CanGoThroughWormholes)
            return false;
        if (this.AIBehaviorType == AIBehaviorType.StrategicReserve)
            return false;
        return true;
    }

    public int GetEffectiveNumberOfSecondaryShots()
    {
        return this.UnitData.Immutable.GetEffectiveNumberOfSecondaryShots(
            this.BarracksContainedUnits == null ? Mat.Zero : (FInt)this.BarracksContainedUnits.Count,
            this.TransportObjects == null ? 0 : this.TransportObjects.Count);
    }

    /// <summary>A live, finished unit on a planet may create one; a transport only while it has room.</summary>
    public bool GetEffectiveMayAutoCreateUnit()
    {
        if (this.health <= 0 || this.ToBeRemoved || this.IsSelfBuilding || this.CurrentPlanet == null)
            return false;
        if (this.UnitData.Immutable.TransportCapacity > 0)
            return (this.TransportObjects == null ? 0 : this.TransportObjects.Count) < this.UnitData.Immutable.TransportCapacity;
        return true;
    }

    /// <summary>
    /// A unit leaving a cloaked parent starts out cloaked too, unless it is forced visible; the
    /// next cloaking check keeps or drops that by the unit's own abilities.
    /// </summary>
    public void InheritTemporaryCloakingFromParentObject()
    {
        if (this.CloakingNoneSeconds > 0)
            return;
        if (this.CloakingLevel != CloakingLevel.Full)
        {
            this.CloakingLevel = CloakingLevel.Full;
            this.IsAIRefreshNeededNonSim = true;
        }
    }
    #endregion

    #region Input helpers
    public void InputHelper_TogglePauseOnUnit()
    {
        if (!this.GetEffectiveCanPause())
            return;
        GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
        command.Fill(this.FGObjectNumber, this.IsBuyQueueEnabled ? 0 : 1);
        Game.Instance.RequestGameCommand(command);
    }

    /// <summary>Shows the unit's planet centred on the unit (or its transport); false when it is on none.</summary>
    public bool InputHelper_GotoUnit()
    {
        ForegroundObject shown = this;
        while (shown.TransportingObject != null && shown.TransportingObject != this)
            shown = shown.TransportingObject;
        Planet planet = shown.CurrentPlanet ?? shown.ColdStoragePlanet;
        if (planet == null)
            return false;
        Game.Instance.GoToPlanet(planet.PlanetNumber, shown.LocationCenter.X, shown.LocationCenter.Y);
        return true;
    }
    #endregion

    #region Carriers, barracks and alarms
    /// <summary>
    /// Releases ships held in BarracksContainedUnits onto Planet: all of them, or with IsPartial at
    /// most MaxToDeploy, last loaded first. Every player drops them from the list; the host sends
    /// one spawn order for the lot, tallied by type, which places them around this unit. Returns
    /// true once nothing is left inside.
    /// </summary>
    public bool CarrierOrBarracksDeploy(Planet Planet, PlanetUnitRollup Rollup, Player Owner, int MaxToDeploy, bool IsPartial)
    {
        if (this.BarracksContainedUnits == null || this.BarracksContainedUnits.Count == 0)
            return true;
        if (Planet == null || Owner == null)
            return false;
        int toDeploy = this.BarracksContainedUnits.Count;
        if (IsPartial && MaxToDeploy < toDeploy)
            toDeploy = MaxToDeploy;
        if (toDeploy <= 0)
            return false;

        if (static_CarrierOrBarracksDeploy_InputCounts == null)
            static_CarrierOrBarracksDeploy_InputCounts = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
        static_CarrierOrBarracksDeploy_InputCounts.Clear();
        for (int i = 0; i < toDeploy; i++)
        {
            ForegroundObjectType type = this.BarracksContainedUnits[this.BarracksContainedUnits.Count - 1];
            this.BarracksContainedUnits.RemoveAt(this.BarracksContainedUnits.Count - 1);
            if (Owner.UnitTypes[(int)type] == null)
                continue;
            int soFar = static_CarrierOrBarracksDeploy_InputCounts.GetHasKey(type) ? static_CarrierOrBarracksDeploy_InputCounts.GetItemForKey(type) : 0;
            static_CarrierOrBarracksDeploy_InputCounts.SetItemForKey(type, soFar + 1);
        }
        this.CarrierOnly_PartialDamageDone = 0;
        Planet.LastCarrierDeployedSecondSim = Game.Instance.GameSecond;
        this.IsAIRefreshNeededNonSim = true;

        // The sets read "type,count$type,count", as the spawn order expects.
        StringBuilder contents = new StringBuilder();
        int shipCount = 0;
        for (int i = 0; i < static_CarrierOrBarracksDeploy_InputCounts.GetPairCount(); i++)
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = static_CarrierOrBarracksDeploy_InputCounts.GetPairByIndex(i);
            if (contents.Length > 0)
                contents.Append('$');
            contents.Append((int)pair.Key).Append(',').Append(pair.Value);
            shipCount += pair.Value;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            if (logStatic_CarrierOrBarracksDeploy == null)
                logStatic_CarrierOrBarracksDeploy = new ZenmevelCharacterBuffer();
            logStatic_CarrierOrBarracksDeploy.Clear();
            logStatic_CarrierOrBarracksDeploy.Add(this.UnitData.Immutable.Type.ToString()).Add(" (").Add(this.FGObjectNumber).Add(") on ").Add(Planet.Name)
                .Add(" deploys ").Add(shipCount).Add(": ").Add(contents.ToString()).Add(", ").Add(this.BarracksContainedUnits.Count).Add(" left");
            Configuration.WriteToInfoFile("LogicLog_CarrierOrBarracksDeploy.txt", true, true, logStatic_CarrierOrBarracksDeploy.ToString());
        }
        if (shipCount > 0 && Game.Instance.IsGameHostNonSim)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
            // A negative count asks the host for that many object numbers; no target, no leader.
            command.Fill(new object[] { -shipCount, Owner.Number, Planet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                -1, contents.ToString(), (int)ForegroundObjectType.None });
            Game.Instance.RequestGameCommand(command);
        }
        return this.BarracksContainedUnits.Count == 0;
    }

    /// <summary>
    /// An alarm post going off: its team's guards on the planet leave their posts and are angered,
    /// and the post is spent. PlanetOverride names the planet when the post is already gone.
    /// </summary>
    public void TriggerAlarm(Planet PlanetOverride)
    {
        Planet planet = PlanetOverride ?? this.CurrentPlanet;
        if (planet == null)
            return;
        List<ForegroundObject> units = planet.FgPlayerUnits;
        for (int i = 0; i < units.Count; i++)
        {
            ForegroundObject unit = units[i];
            if (unit == this || unit.health <= 0 || unit.ToBeRemoved)
                continue;
            if (!Player.AreSameTeam(unit.UnitData.PlayerNumber, this.UnitData.PlayerNumber) || unit.ActionStatus == ActionStatus.MinorFaction)
                continue;
            if (unit.UnitData.MoveSpeed <= 0)
                continue;
            if (unit.GuardingObject != null)
                unit.SetGuardingObject(null, true);
            unit.Anger();
        }
        if (this.health > 0 && !this.ToBeRemoved && this.CurrentPlanet == planet)
            this.Die(DeathCause.SpecialForcesAlarmPostDyingWhenTriggered, null);
    }
    #endregion

    #region Death
    /// <summary>
    /// Hands the dead unit to the player that did the most reclamation damage to it, as a ship of
    /// the same type with that much health. Returns true when it is reclaimed.
    /// </summary>
    private bool DoJustGotKilledCheckingForReclamationReprocessingEtc(ForegroundObject Killer)
    {
        if (this.PlayerReclamationAmounts == null || this.CurrentPlanet == null)
            return false;
        if (this.UnitData.Immutable.IsImmuneToReclamation || this.IsSelfBuilding)
            return false;
        int bestPlayer = -1;
        int bestAmount = 0;
        for (int i = 0; i < this.PlayerReclamationAmounts.Length; i++)
        {
            if (i == this.UnitData.PlayerNumber)
                continue;
            if (this.PlayerReclamationAmounts[i] > bestAmount)
            {
                bestAmount = this.PlayerReclamationAmounts[i];
                bestPlayer = i;
            }
        }
        if (bestPlayer < 0)
            return false;
        int reclaimedHealth = bestAmount > this.UnitData.MaxHealth ? this.UnitData.MaxHealth : bestAmount;
        if (Game.Instance.IsGameHostNonSim)
        {
            // The last value 1 reclaims a normal ship, which may go over the ship cap; 0, used for
            // zombie reclamators, raises a zombie.
            bool asZombie = Killer != null && Killer.UnitData.Immutable.IsZombieReclamator;
            GameCommand command = GameCommand.Create(GameCommandType.ReclaimUnits, false);
            command.Fill(-1, bestPlayer, this.CurrentPlanet.PlanetNumber, reclaimedHealth,
                this.LocationCenter.X, this.LocationCenter.Y, (int)this.UnitData.Immutable.Type, asZombie ? 0 : 1);
            Game.Instance.RequestGameCommand(command);
        }
        Game.Instance.players[bestPlayer].Stats.LogReclaimedShip();
        return true;
    }

    /// <summary>
    /// Feeds the planet's insta-kill alert (mines and the like) when a unit of the player this
    /// process shows is insta-killed.
    /// </summary>
    private void NoteInstaKillOfLocalPlayerUnitNonSim(DeathCause Cause, ForegroundObject Killer)
    {
        if (Cause != DeathCause.Instakilled || Killer == null || this.CurrentPlanet == null)
            return;
        if (this.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            return;
        this.CurrentPlanet.LocalPlayerLastInstaKilledNonSim = Game.Instance.GameSecond;
        this.CurrentPlanet.LocalPlayerLastInstaKilledByTypeNonSim = Killer.UnitData.Immutable.Type;
    }

    /// <summary>Only finished units that die on a planet leave salvage; minor factions never do.</summary>
    private bool GetEligibleForSalvage(ForegroundObject Killer)
    {
        if (this.CurrentPlanet == null || this.IsSelfBuilding)
            return false;
        if (this.ActionStatus == ActionStatus.MinorFaction)
            return false;
        return true;
    }
    #endregion

    #region Targeting helpers
    /// <summary>
    /// Units this one can insta-kill come first, the toughest of them first; the rest follow the
    /// normal order.
    /// </summary>
    public int CompareTargetsForBestToKill_InstaKills(ForegroundObject s1, ForegroundObject s2)
    {
        bool s1Killable = this.GetCanInstaKill(s1);
        bool s2Killable = this.GetCanInstaKill(s2);
        if (s1Killable && !s2Killable)
            return -1;
        if (s2Killable && !s1Killable)
            return 1;
        if (s1Killable && s2Killable && s1.UnitData.MaxHealth != s2.UnitData.MaxHealth)
            return s2.UnitData.MaxHealth.CompareTo(s1.UnitData.MaxHealth);
        return this.CompareTargetsForBestToKill_Normal(s1, s2);
    }

    private bool GetCanInstaKill(ForegroundObject Target)
    {
        ForegroundUnitTypeImmutable mine = this.UnitData.Immutable;
        if (mine.InstaKillsLowerShips && Target.UnitData.Immutable.InstaKillShipLevel < mine.ShipLevel)
            return true;
        if (mine.InstaKillsCloakedShips && Target.CloakingLevel == CloakingLevel.Full && Target.UnitData.Immutable.CanBeCloakingInstaKilled)
            return true;
        return false;
    }

    /// <summary>
    /// Reclaimable units come first, and among them the ones this player has already done the most
    /// reclamation damage to; the rest follow the normal order.
    /// </summary>
    public int CompareTargetsForBestToKill_Reclamator(ForegroundObject s1, ForegroundObject s2)
    {
        bool s1Immune = s1.UnitData.Immutable.IsImmuneToReclamation;
        bool s2Immune = s2.UnitData.Immutable.IsImmuneToReclamation;
        if (!s1Immune && s2Immune)
            return -1;
        if (!s2Immune && s1Immune)
            return 1;
        int player = this.UnitData.PlayerNumber;
        int s1Progress = s1.PlayerReclamationAmounts == null || player < 0 || player >= s1.PlayerReclamationAmounts.Length ? 0 : s1.PlayerReclamationAmounts[player];
        int s2Progress = s2.PlayerReclamationAmounts == null || player < 0 || player >= s2.PlayerReclamationAmounts.Length ? 0 : s2.PlayerReclamationAmounts[player];
        if (s1Progress != s2Progress)
            return s2Progress.CompareTo(s1Progress);
        return this.CompareTargetsForBestToKill_Normal(s1, s2);
    }

    /// <summary>
    /// Units that area damage can hurt come first, then those fewer shooters already target, so
    /// the blasts spread over more of the enemy; the rest follow the normal order.
    /// </summary>
    public int CompareTargetsForBestToKill_AOE(ForegroundObject s1, ForegroundObject s2)
    {
        bool s1Immune = s1.UnitData.Immutable.IsImmuneToAreaOfEffectDamage;
        bool s2Immune = s2.UnitData.Immutable.IsImmuneToAreaOfEffectDamage;
        if (!s1Immune && s2Immune)
            return -1;
        if (!s2Immune && s1Immune)
            return 1;
        if (s1.TargetedBy != s2.TargetedBy)
            return s1.TargetedBy.CompareTo(s2.TargetedBy);
        return this.CompareTargetsForBestToKill_Normal(s1, s2);
    }

    /// <summary>
    /// For a unit sabotage hacker: its kill target if that can be sabotaged, otherwise the nearest
    /// enemy unit on Planet that can be. The same on every machine, as it uses only sim state.
    /// </summary>
    public ForegroundObject GetCurrentUnitSabotageTargetSimOrNonSim(Planet Planet)
    {
        if (Planet == null)
            return null;
        tempStatic_eligibleSabotageTargets.Clear();
        List<ForegroundObject> candidates = Planet.FgCanBeSabotagedUnits;
        for (int i = 0; i < candidates.Count; i++)
        {
            if (this.GetIsValidSabotageTarget(candidates[i]))
                tempStatic_eligibleSabotageTargets.Add(candidates[i]);
        }
        ForegroundObject best = null;
        if (this.ObjectToKill != null && tempStatic_eligibleSabotageTargets.Contains(this.ObjectToKill))
            best = this.ObjectToKill;
        else
        {
            int bestDistance = 0;
            for (int i = 0; i < tempStatic_eligibleSabotageTargets.Count; i++)
            {
                ForegroundObject candidate = tempStatic_eligibleSabotageTargets[i];
                int distance = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, candidate.LocationCenter, -1);
                if (best == null || distance < bestDistance)
                {
                    best = candidate;
                    bestDistance = distance;
                }
            }
        }
        tempStatic_eligibleSabotageTargets.Clear();
        return best;
    }

    private bool GetIsValidSabotageTarget(ForegroundObject Candidate)
    {
        if (Candidate.health <= 0 || Candidate.ToBeRemoved)
            return false;
        return !Candidate.GetIsOnPlayersTeam(this.UnitData.PlayerNumber);
    }

    /// <summary>
    /// The wormhole this unit's queued wormhole orders end at: the one leading from the next-to-last
    /// planet on the route into the last. Null without wormhole orders.
    /// </summary>
    public OtherObject CalculateTargetWormhole()
    {
        if (this.CurrentCommands == null || this.CurrentPlanet == null)
            return null;
        Planet from = this.CurrentPlanet;
        OtherObject result = null;
        for (int i = 0; i < this.CurrentCommands.Count; i++)
        {
            UnitCommand command = this.CurrentCommands[i];
            if (command == null || command.Type != UnitCommandType.Wormhole || command.TargetPlanet == null || command.TargetPlanet == from)
                continue;
            OtherObject wormhole = from.GetWormholeToPlanet(command.TargetPlanet);
            if (wormhole == null)
                break;
            result = wormhole;
            from = command.TargetPlanet;
        }
        return result;
    }
    #endregion

    #region Memory
    public void TrimHeapUsageDuringPlay(bool TrimAggressively)
    {
        Configuration.SafelyTrim(this.ExtraBeamWeaponPoints, TrimAggressively);
        Configuration.SafelyTrim(this.BarracksContainedUnits, TrimAggressively);
        Configuration.SafelyTrim(this.CurrentCommands, TrimAggressively);
        Configuration.SafelyTrim(this.TargetedByShots, TrimAggressively);
        Configuration.SafelyTrim(this.BestObjectsToKillWorking, TrimAggressively);
        Configuration.SafelyTrim(this.BestObjectsToKillAll, TrimAggressively);
        Configuration.SafelyTrim(this.BestObjectsToKillInRange, TrimAggressively);
        Configuration.SafelyTrim(this.CoordinatedShips, TrimAggressively);
        Configuration.SafelyTrim(this.SubroutineMissions, TrimAggressively);
        Configuration.SafelyTrim(this.TachyonBeamObjects, TrimAggressively);
        Configuration.SafelyTrim(this.CloakingBoostObjects, TrimAggressively);
        Configuration.SafelyTrim(this.MultiRepairObjects, TrimAggressively);
        Configuration.SafelyTrim(this.MunitionsBoostObjects, TrimAggressively);
        Configuration.SafelyTrim(this.ArmorBoostObjects, TrimAggressively);
        Configuration.SafelyTrim(this.TransportObjects, TrimAggressively);
        Configuration.SafelyTrim(this.TransportUnloadQueue, TrimAggressively);
        Configuration.SafelyTrim(this.TractorBeamObjects, TrimAggressively);
        Configuration.SafelyTrim(this.AssistingObjects, TrimAggressively);
        Configuration.SafelyTrim(this.GuardingObjects, TrimAggressively);
        Configuration.SafelyTrim(this.ProtectingFiniteCounters, TrimAggressively);
        Configuration.SafelyTrim(this.BuyQueue, TrimAggressively);
    }
    #endregion
}
