/*
 * Keeps, for one team on one planet, lists of that team's units sorted by role, plus tallies per
 * unit type, so later code can read them instead of scanning every unit. AddShip and RemoveShip
 * mirror each other: each files a unit into this rollup's lists and also into the opposing team's
 * rollup. That opposing rollup is looked up in the planet's TeamUnits on the first accepted
 * AddShip. Team 1 is treated as the AI: only its rollup fills the AI-specific lists, and units of
 * the other team are also entered into the AI rollup's EnemyToAI threat lists. The query methods
 * then count or scan these lists, and TrimHeapUsageDuringPlay hands each list to a configuration
 * helper.
 */
using System;
using System.Collections.Generic;

public class AIUnitRollup //This class collects all combat units and places that combat units may gather so that the program will know where to stage them
{
    /// <summary>
    /// Planet whose TeamUnits gives the opposing rollup when AddShip first runs, and whose home and
    /// core flags set the mine cap; GetMineCap allows null here, but AddShip reads it while
    /// EnemyRollup is still null.
    /// </summary>
    public AIPlanet Planet;
    /// <summary>
    /// Only units whose TeamNumber equals this value are added or removed; the constructor replaces
    /// the -1 default.
    /// </summary>
    public Int32 BasicTeamNumber = -1;
    /// <summary>
    /// True only for team 1. It gates every AI-specific list and decides which side's EnemyToAI
    /// lists get filled.
    /// </summary>
    public Boolean IsAITeam = false;
    /// <summary>
    /// Unlike AlliedCommandStations, this also gets the other team's command stations, because the
    /// other rollup's AddShip writes its stations in here too.
    /// </summary>
    public readonly List<AIUnit> AllCommandStations = new List<AIUnit>();

    public readonly List<AIUnit> AlliedCommandStations = new List<AIUnit>();
    /// <summary>
    /// Filled only on the AI rollup. It holds guard posts and also the special-forces rally types,
    /// which join only this guard post list.
    /// </summary>
    public readonly List<AIUnit> AlliedGuardPostsForRegularReinforcement = new List<AIUnit>();
    public readonly List<AIUnit> AlliedGuardPostsAll = new List<AIUnit>();
    /// <summary>
    /// Guard posts whose foreground type is not WormholeCommandPost; together with
    /// AlliedCommandStations it sets the regular mine cap.
    /// </summary>
    public readonly List<AIUnit> AlliedGuardPostsNonWormhole = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIStarships = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIWarpGatesReinforce = new List<AIUnit>();
    /// <summary>
    /// Units with attack power above zero that are not scouts.
    /// </summary>
    public readonly List<AIUnit> AlliedMilitaryShips = new List<AIUnit>();
    public readonly List<AIUnit> AlliedExtendedMobileMilitary = new List<AIUnit>();
    public readonly List<AIUnit> AlliedForceFields = new List<AIUnit>();
    public readonly List<AIUnit> AlliedCounterMissiles = new List<AIUnit>();
    public readonly List<AIUnit> AlliedCounterSnipers = new List<AIUnit>();
    public readonly List<AIUnit> AlliedCounterNegativeEnergy = new List<AIUnit>();
    public readonly List<AIUnit> AlliedLaserReducers = new List<AIUnit>();
    public readonly List<AIUnit> AlliedCounterAll = new List<AIUnit>();
    public readonly List<AIUnit> AlliedUnits = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAINonCombatUnits = new List<AIUnit>();

    /// <summary>
    /// Written only by the opposing rollup's AddShip, so it holds the other team's units.
    /// </summary>
    public readonly List<AIUnit> EnemyUnits = new List<AIUnit>();
    /// <summary>
    /// Filled only when a non-AI rollup adds a unit, and then only in the rollup at
    /// Planet.TeamUnits[1].
    /// </summary>
    public readonly List<AIUnit> EnemyToAIMilitary = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIStarships = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIForceFields = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIIrreplaceables = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIWarpJammers = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAISnipers = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIMissileShips = new List<AIUnit>();
    public readonly List<AIUnit> EnemyToAIMajorWeapons = new List<AIUnit>();
    /// <summary>
    /// Gets this team's own RadarJammer units from this rollup's AddShip, and the other team's
    /// RadarJammer and RadarJammerII units from the opposing rollup's AddShip.
    /// </summary>
    public readonly List<AIUnit> EnemyRadarJammers = new List<AIUnit>();
    //Now AI-specific items:
    public readonly List<AIUnit> AlliedAIExperimental = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIRemainsRebuilders = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIMines = new List<AIUnit>();
    /// <summary>
    /// AI units with AIReinforceBonus above zero land here on the AI rollup. The other team's such
    /// units arrive through the opposing rollup's AddShip, which writes into its EnemyRollup's copy
    /// of this list.
    /// </summary>
    public readonly List<AIUnit> AlliedAIReinforceAccelerate = new List<AIUnit>(); //Includes enemy units
    public readonly List<AIUnit> AlliedAIAttacksForceFields = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIUnitsWithUniqueBehavior = new List<AIUnit>();
    public readonly List<AIUnit> AlliedAIExternalInvincibilityProvidingUnits = new List<AIUnit>(); //Things that provide AIExternalInvincibility
    /// <summary>
    /// Tally per foreground object type, indexed by the enum's integer value. AddShip increments it
    /// and RemoveShip decrements it, so any type used must fall below the array length.
    /// </summary>
    public Int32[] AlliedShipTypeCounts = new Int32[2291];
    /// <summary>
    /// Same kind of tally, indexed by ShipType instead of foreground type.
    /// </summary>
    public Int32[] AlliedShipShipTypeCounts = new Int32[257];
    /// <summary>
    /// Stays null until the first accepted AddShip. RemoveShip uses it without a null check, which
    /// holds because RemoveShip only goes on for units already in AlliedUnits.
    /// </summary>
    public AIUnitRollup EnemyRollup = null;

    /// <summary>
    /// Derives IsAITeam from the team number. All lists start empty, and linking to the enemy
    /// rollup is left to AddShip.
    /// </summary>
    public AIUnitRollup(Int32 BasicTeamNumber, AIPlanet Planet)
    {
        this.BasicTeamNumber = BasicTeamNumber;
        this.Planet = Planet;
        IsAITeam = (this.BasicTeamNumber == 1);
    }

    /// <summary>
    /// Files a unit under every role list it matches, bumps both type tallies, and copies it into
    /// the enemy rollup's lists. Null units, units of another team and units already in AlliedUnits
    /// are ignored, so a second call has no effect. That guard is also what keeps the lists added
    /// below without their own Contains check free of duplicates.
    /// </summary>
    public void AddShip(AIUnit unit)
    {
        if (unit == null)
            return;
        if (unit.TeamNumber != BasicTeamNumber)
            return;
        if (AlliedUnits.Contains(unit)) //already added
            return;
        // The AI rollup links to TeamUnits[0] and any other team to TeamUnits[1]; Planet must be
        // non-null by this point.
        if (EnemyRollup == null)
        {
            if (IsAITeam)
                EnemyRollup = Planet.TeamUnits[0];
            else
                EnemyRollup = Planet.TeamUnits[1];
        }
        if (unit.UnitData.Immutable.ShipType == ShipType.Command_Station)
        {
            AllCommandStations.Add(unit);
            AlliedCommandStations.Add(unit);
        }
        if (unit.UnitData.Immutable.CreatesForceField && !AlliedForceFields.Contains(unit))
            AlliedForceFields.Add(unit);
        if (unit.UnitData.Immutable.FiresCounterMissiles && !AlliedCounterMissiles.Contains(unit))
            AlliedCounterMissiles.Add(unit);
        if (unit.UnitData.Immutable.FiresCounterSniperFlares && !AlliedCounterSnipers.Contains(unit))
            AlliedCounterSnipers.Add(unit);
        if (unit.UnitData.Immutable.FiresCounterDarkMatterFlares && !AlliedCounterNegativeEnergy.Contains(unit))
            AlliedCounterNegativeEnergy.Add(unit);
        if (unit.UnitData.Immutable.ReducesLazers && !AlliedLaserReducers.Contains(unit))
            AlliedLaserReducers.Add(unit);
        if (unit.UnitData.Immutable.AttractsAllIncomingShots && !AlliedCounterAll.Contains(unit))
            AlliedCounterAll.Add(unit);
        if (IsAITeam)
        {
            if (unit.UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations)
                AlliedAIExternalInvincibilityProvidingUnits.Add(unit);
            // A unit joins only if it can move, uses non-combat tactics and still accepts orders
            // from the AI thread.
            if (unit.UnitData.MoveSpeed > 0 && unit.UnitData.Immutable.AIUsesNonCombatTactics && !unit.UnitData.Immutable.AIThreadNeverIssuesOrdersToThis)
                AlliedAINonCombatUnits.Add(unit);
            if (unit.UnitData.Immutable.IsStarship)
                AlliedAIStarships.Add(unit);
            if (unit.UnitData.Immutable.IsWarpGateReinforce)
            {
                if (!AlliedAIWarpGatesReinforce.Contains(unit))
                    AlliedAIWarpGatesReinforce.Add(unit);
            }
            if (unit.UnitData.Immutable.AIReinforceBonus > 0)
            {
                if (!AlliedAIReinforceAccelerate.Contains(unit))
                    AlliedAIReinforceAccelerate.Add(unit);
            }
            if (unit.UnitData.Immutable.AIAttacksForceFields)
            {
                if (!AlliedAIAttacksForceFields.Contains(unit))
                    AlliedAIAttacksForceFields.Add(unit);
            }
            if (unit.UnitData.Immutable.AIUniqueBehavior)
            {
                if (!AlliedAIUnitsWithUniqueBehavior.Contains(unit))
                    AlliedAIUnitsWithUniqueBehavior.Add(unit);
            }
            // Guard posts are picked by ship type, but the non-wormhole split checks the
            // foreground type. So a WormholeGuardPost whose foreground type is not
            // WormholeCommandPost still lands in the non-wormhole list.
            if (unit.UnitData.Immutable.ShipType == ShipType.Command_Post ||
                unit.UnitData.Immutable.ShipType == ShipType.WormholeGuardPost)
            {
                AlliedGuardPostsAll.Add(unit);
                AlliedGuardPostsForRegularReinforcement.Add(unit);
                if (unit.Type != ForegroundObjectType.WormholeCommandPost)
                    AlliedGuardPostsNonWormhole.Add(unit);
            }
            // Mine layers are filed with the remains rebuilders, not with the mines.
            switch (unit.Type)
            {
                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    if (!AlliedAIRemainsRebuilders.Contains(unit))
                        AlliedAIRemainsRebuilders.Add(unit);
                    break;
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMine:
                case ForegroundObjectType.AreaMineRemains:
                    if (!AlliedAIMines.Contains(unit))
                        AlliedAIMines.Add(unit);
                    break;
                // The rally types count toward regular reinforcement only, not toward the guard
                // post totals or the mine cap.
                case ForegroundObjectType.AIGuardianSpecialForcesRally:
                case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
                case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
                case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
                case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
                    AlliedGuardPostsForRegularReinforcement.Add(unit);
                    break;
            }
            switch (unit.UnitData.Immutable.ShipType)
            {
                case ShipType.Experimental:
                    if (!AlliedAIExperimental.Contains(unit))
                        AlliedAIExperimental.Add(unit);
                    break;
            }
        }
        // Runs for every team, unlike the AI block above, and checks only RadarJammer, not
        // RadarJammerII.
        switch (unit.Type)
        {
            case ForegroundObjectType.RadarJammer:
                if (!EnemyRadarJammers.Contains(unit))
                    EnemyRadarJammers.Add(unit);
                break;
        }
        // AlliedUnits is filled after the role lists; the early Contains check at the top of the
        // method reads this list.
        AlliedUnits.Add(unit);
        if (unit.UnitData.AttackPower > 0 && unit.UnitData.Immutable.ShipType != ShipType.Scout && !AlliedMilitaryShips.Contains(unit))
            AlliedMilitaryShips.Add(unit);
        if (unit.UnitData.Immutable.IsExtendedMobileMilitary && !AlliedExtendedMobileMilitary.Contains(unit))
            AlliedExtendedMobileMilitary.Add(unit);


        // Casting the enum gives the array index; a value past the array bounds throws here, after
        // the unit is already in AlliedUnits.
        AlliedShipTypeCounts[(Int32)unit.Type]++;
        AlliedShipShipTypeCounts[(Int32)unit.UnitData.Immutable.ShipType]++;
        // Units of the non-AI team are written into the enemy rollup's threat lists; AI units
        // never enter the other side's EnemyToAI lists.
        if (!IsAITeam)
        {
            if (unit.UnitData.AttackPower > 0 && !EnemyRollup.EnemyToAIMilitary.Contains(unit))
                EnemyRollup.EnemyToAIMilitary.Add(unit);
            if (unit.UnitData.Immutable.IsStarship && !EnemyRollup.EnemyToAIStarships.Contains(unit))
                EnemyRollup.EnemyToAIStarships.Add(unit);
            if (unit.UnitData.Immutable.IsMajorWeapon && !EnemyRollup.EnemyToAIMajorWeapons.Contains(unit))
                EnemyRollup.EnemyToAIMajorWeapons.Add(unit);
            if (unit.UnitData.Immutable.IsWarpJammer && !EnemyRollup.EnemyToAIWarpJammers.Contains(unit))
                EnemyRollup.EnemyToAIWarpJammers.Add(unit);
            if (unit.UnitData.Immutable.ShotIsSniper && !EnemyRollup.EnemyToAISnipers.Contains(unit))
                EnemyRollup.EnemyToAISnipers.Add(unit);
            if (unit.UnitData.Immutable.ShotIsMissile && !EnemyRollup.EnemyToAIMissileShips.Contains(unit))
                EnemyRollup.EnemyToAIMissileShips.Add(unit);
            if (unit.UnitData.Immutable.CreatesForceField && !EnemyRollup.EnemyToAIForceFields.Contains(unit))
                EnemyRollup.EnemyToAIForceFields.Add(unit);
            if (unit.UnitData.Immutable.IrreplaceableRelativeValue > 0 &&
                !EnemyRollup.EnemyToAIIrreplaceables.Contains(unit))
                EnemyRollup.EnemyToAIIrreplaceables.Add(unit);
        }
        // Every accepted unit, AI or not, becomes an enemy unit in the other rollup, along with
        // any command station or reinforce-bonus role.
        if (!EnemyRollup.EnemyUnits.Contains(unit))
            EnemyRollup.EnemyUnits.Add(unit);
        if (unit.UnitData.Immutable.ShipType == ShipType.Command_Station && !EnemyRollup.AllCommandStations.Contains(unit))
            EnemyRollup.AllCommandStations.Add(unit);
        if (unit.UnitData.Immutable.AIReinforceBonus > 0)
        {
            if (!EnemyRollup.AlliedAIReinforceAccelerate.Contains(unit))
                EnemyRollup.AlliedAIReinforceAccelerate.Add(unit);
        }
        switch (unit.Type)
        {
            case ForegroundObjectType.RadarJammer:
            case ForegroundObjectType.RadarJammerII:
                if (!EnemyRollup.EnemyRadarJammers.Contains(unit))
                    EnemyRollup.EnemyRadarJammers.Add(unit);
                break;
        }
    }
    /// <summary>
    /// Undoes AddShip, removing the unit from each list it could have joined here and in
    /// EnemyRollup. Most lists are cleared by membership, but the tallies and the switch cases use
    /// the unit's current Type and ShipType. These must still match their values at AddShip, or the
    /// wrong tally slots are decremented and mines or rebuilders stay listed.
    /// </summary>
    public void RemoveShip(AIUnit unit)
    {
        if (unit == null)
            return;
        if (unit.TeamNumber != BasicTeamNumber)
            return;
        // Nothing to undo unless AddShip accepted the unit; passing this check also means
        // EnemyRollup has been set.
        if (!AlliedUnits.Contains(unit))
            return;

        if (AlliedCommandStations.Contains(unit))
            AlliedCommandStations.Remove(unit);
        if (AllCommandStations.Contains(unit))
            AllCommandStations.Remove(unit);
        if (AlliedForceFields.Contains(unit))
            AlliedForceFields.Remove(unit);
        if (AlliedCounterMissiles.Contains(unit))
            AlliedCounterMissiles.Remove(unit);
        if (AlliedCounterSnipers.Contains(unit))
            AlliedCounterSnipers.Remove(unit);
        if (AlliedCounterNegativeEnergy.Contains(unit))
            AlliedCounterNegativeEnergy.Remove(unit);
        if (AlliedLaserReducers.Contains(unit))
            AlliedLaserReducers.Remove(unit);
        if (AlliedCounterAll.Contains(unit))
            AlliedCounterAll.Remove(unit);
        if (AlliedMilitaryShips.Contains(unit))
            AlliedMilitaryShips.Remove(unit);
        if (AlliedExtendedMobileMilitary.Contains(unit))
            AlliedExtendedMobileMilitary.Remove(unit);
        if (IsAITeam)
        {
            if (AlliedAIExternalInvincibilityProvidingUnits.Contains(unit))
                AlliedAIExternalInvincibilityProvidingUnits.Remove(unit);
            if (AlliedAINonCombatUnits.Contains(unit))
                AlliedAINonCombatUnits.Remove(unit);
            if (AlliedAIStarships.Contains(unit))
                AlliedAIStarships.Remove(unit);
            if (AlliedAIWarpGatesReinforce.Contains(unit))
                AlliedAIWarpGatesReinforce.Remove(unit);
            if (AlliedAIReinforceAccelerate.Contains(unit))
                AlliedAIReinforceAccelerate.Remove(unit);
            if (AlliedAIAttacksForceFields.Contains(unit))
                AlliedAIAttacksForceFields.Remove(unit);
            if (AlliedAIUnitsWithUniqueBehavior.Contains(unit))
                AlliedAIUnitsWithUniqueBehavior.Remove(unit);
            // The guard post lists are cleared by membership rather than by type, so rally units
            // that only joined the regular reinforcement list are removed too.
            if (AlliedGuardPostsAll.Contains(unit))
                AlliedGuardPostsAll.Remove(unit);
            if (AlliedGuardPostsNonWormhole.Contains(unit))
                AlliedGuardPostsNonWormhole.Remove(unit);
            if (AlliedGuardPostsForRegularReinforcement.Contains(unit))
                AlliedGuardPostsForRegularReinforcement.Remove(unit);
            switch (unit.Type)
            {
                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    if (AlliedAIRemainsRebuilders.Contains(unit))
                        AlliedAIRemainsRebuilders.Remove(unit);
                    break;
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMine:
                case ForegroundObjectType.AreaMineRemains:
                    if (AlliedAIMines.Contains(unit))
                        AlliedAIMines.Remove(unit);
                    break;
            }
            switch (unit.UnitData.Immutable.ShipType)
            {
                case ShipType.Experimental:
                    if (AlliedAIExperimental.Contains(unit))
                        AlliedAIExperimental.Remove(unit);
                    break;
            }
        }
        // Mirrors AddShip: only RadarJammer is taken out of this rollup's own list.
        switch (unit.Type)
        {
            case ForegroundObjectType.RadarJammer:
                if (EnemyRadarJammers.Contains(unit))
                    EnemyRadarJammers.Remove(unit);
                break;
        }
        // Once out of AlliedUnits, a repeat call stops at the check above, so each tally is
        // decremented once per removal.
        AlliedUnits.Remove(unit);
        AlliedShipTypeCounts[(Int32)unit.Type]--;
        AlliedShipShipTypeCounts[(Int32)unit.UnitData.Immutable.ShipType]--;
        // Only the non-AI team ever wrote into the enemy's threat lists, so only it clears them.
        if (!IsAITeam)
        {
            if (EnemyRollup.EnemyToAIMilitary.Contains(unit))
                EnemyRollup.EnemyToAIMilitary.Remove(unit);
            if (EnemyRollup.EnemyToAIStarships.Contains(unit))
                EnemyRollup.EnemyToAIStarships.Remove(unit);
            if (EnemyRollup.EnemyToAIMajorWeapons.Contains(unit))
                EnemyRollup.EnemyToAIMajorWeapons.Remove(unit);
            if (EnemyRollup.EnemyToAIWarpJammers.Contains(unit))
                EnemyRollup.EnemyToAIWarpJammers.Remove(unit);
            if (EnemyRollup.EnemyToAISnipers.Contains(unit))
                EnemyRollup.EnemyToAISnipers.Remove(unit);
            if (EnemyRollup.EnemyToAIMissileShips.Contains(unit))
                EnemyRollup.EnemyToAIMissileShips.Remove(unit);
            if (EnemyRollup.EnemyToAIForceFields.Contains(unit))
                EnemyRollup.EnemyToAIForceFields.Remove(unit);
            if (EnemyRollup.EnemyToAIIrreplaceables.Contains(unit))
                EnemyRollup.EnemyToAIIrreplaceables.Remove(unit);
        }
        // These three enemy-side lists get entries from both teams, so they are cleared whatever
        // IsAITeam is.
        if (EnemyRollup.EnemyUnits.Contains(unit))
            EnemyRollup.EnemyUnits.Remove(unit);
        if (EnemyRollup.AllCommandStations.Contains(unit))
            EnemyRollup.AllCommandStations.Remove(unit);
        if (EnemyRollup.AlliedAIReinforceAccelerate.Contains(unit))
            EnemyRollup.AlliedAIReinforceAccelerate.Remove(unit);
        // Both jammer types are removed from the enemy list, matching what AddShip put there.
        switch (unit.Type)
        {
            case ForegroundObjectType.RadarJammer:
            case ForegroundObjectType.RadarJammerII:
                if (EnemyRollup.EnemyRadarJammers.Contains(unit))
                    EnemyRollup.EnemyRadarJammers.Remove(unit);
                break;
        }
    }
    /// <summary>
    /// Gives the mine limit: ten per non-wormhole guard post and command station, raised to the AI
    /// ship cap minimum, then clipped to 100 on home or core planets and 50 elsewhere. Example: 3
    /// posts and 1 station on an ordinary planet give 40, which stays 40 if the minimum is lower.
    /// Mine-enthusiast AI types ignore all this and get 300 or 150. Player must be non-null.
    /// </summary>
    public Int32 GetMineCap(AIPlayer Player, Boolean CalculateMax)
    {
        Boolean HomePlanet = (Planet != null && (Planet.WasOriginallyHomePlanet || Planet.IsCoreAIPlanet));
        // CalculateMax assumes 100 posts, giving 1000 before clipping, so the result is always the
        // clip value of 100 or 50. The guard post list is filled only on the AI rollup, so
        // elsewhere only command stations count.
        Int32 RelevantGuardPostCount = (CalculateMax ?
            100 : AlliedGuardPostsNonWormhole.Count + AlliedCommandStations.Count);
        Int32 ReportedMineMax = RelevantGuardPostCount * 10;
        // The floor is applied before the clip, so a minimum above 100 or 50 is still cut down to
        // the clip.
        if (ReportedMineMax < AILoop.Instance.UnitCapScale.AIShipCapMinimum)
            ReportedMineMax = AILoop.Instance.UnitCapScale.AIShipCapMinimum;
        if (HomePlanet)
        {
            if (ReportedMineMax > 100)
                ReportedMineMax = 100;
        }
        else { if (ReportedMineMax > 50) ReportedMineMax = 50; }
        // This override comes last, so it replaces every value worked out above.
        if (Player.AITypeData.GetsMineEnthusiastLogic)
            ReportedMineMax = (HomePlanet ? 300 : 150);
        return ReportedMineMax;
    }
    /// <summary>
    /// Counts AI starships owned by the given player. The list is filled only on the AI rollup, so
    /// other rollups return 0.
    /// </summary>
    public Int32 GetAIPlayerStarshipCount(Int32 PlayerNumber)
    {
        Int32 counter = 0;
        for (int i = 0; i < AlliedAIStarships.Count; ++i)
        {
            AIUnit unit = AlliedAIStarships[i];
            if (unit.PlayerNumber == PlayerNumber)
                counter++;
        }
        return counter;
    }
    /// <summary>
    /// Counts mines of every listed kind owned by the player; mine layers are not in this list. On
    /// a non-AI rollup the list is empty, so the count is 0.
    /// </summary>
    public Int32 GetAIPlayerMineCount(Int32 PlayerNumber)
    {
        Int32 counter = 0;
        for (int i = 0; i < AlliedAIMines.Count; ++i)
        {
            AIUnit unit = AlliedAIMines[i];
            if (unit.PlayerNumber == PlayerNumber)
                counter++;
        }
        return counter;
    }
    /// <summary>
    /// Counts the player's units whose ship type is Experimental; like the other AI lists, it is
    /// filled only on the AI rollup.
    /// </summary>
    public Int32 GetAIPlayerExperimentalCount(Int32 PlayerNumber)
    {
        Int32 counter = 0;
        for (int i = 0; i < AlliedAIExperimental.Count; ++i)
        {
            AIUnit unit = AlliedAIExperimental[i];
            if (unit.PlayerNumber == PlayerNumber)
                counter++;
        }
        return counter;
    }
    /// <summary>
    /// Returns true at the first of the player's units not marked
    /// ShouldNeverBeConsideredAttackOrThreat. It returns false when the player has no such unit
    /// here, including when the rollup is empty.
    /// </summary>
    public Boolean GetAreThereAnyUnitsBelongingToThisPlayerThatShouldEverRunShipCombatTactics(Int32 PlayerNumber)
    {
        for (int i = 0; i < AlliedUnits.Count; ++i)
        {
            AIUnit unit = AlliedUnits[i];
            if (unit.PlayerNumber != PlayerNumber)
                continue;
            if (!unit.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Static, so a single value is shared by every rollup.
    /// </summary>
    public static Boolean LOG_AIDEFENSIVE = false;

    /// <summary>
    /// Returns at once when game settings suppress midgame trimming; otherwise it passes each list
    /// field to Configuration.SafelyTrim with the same aggressiveness flag. The two tally arrays
    /// are not passed, and a new list field needs its own call here.
    /// </summary>
    public void TrimHeapUsageDuringPlay(Boolean TrimAggressively)
    {
        if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming)
            return;
        Configuration.SafelyTrim(AllCommandStations, TrimAggressively);
        Configuration.SafelyTrim(AlliedCommandStations, TrimAggressively);
        Configuration.SafelyTrim(AlliedGuardPostsAll, TrimAggressively);
        Configuration.SafelyTrim(AlliedGuardPostsForRegularReinforcement, TrimAggressively);
        Configuration.SafelyTrim(AlliedGuardPostsNonWormhole, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIStarships, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIWarpGatesReinforce, TrimAggressively);
        Configuration.SafelyTrim(AlliedMilitaryShips, TrimAggressively);
        Configuration.SafelyTrim(AlliedExtendedMobileMilitary, TrimAggressively);
        Configuration.SafelyTrim(AlliedForceFields, TrimAggressively);
        Configuration.SafelyTrim(AlliedCounterMissiles, TrimAggressively);
        Configuration.SafelyTrim(AlliedCounterSnipers, TrimAggressively);
        Configuration.SafelyTrim(AlliedCounterNegativeEnergy, TrimAggressively);
        Configuration.SafelyTrim(AlliedLaserReducers, TrimAggressively);
        Configuration.SafelyTrim(AlliedCounterAll, TrimAggressively);
        Configuration.SafelyTrim(AlliedUnits, TrimAggressively);
        Configuration.SafelyTrim(AlliedAINonCombatUnits, TrimAggressively);
        Configuration.SafelyTrim(EnemyUnits, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIMilitary, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIStarships, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIForceFields, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIIrreplaceables, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIWarpJammers, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAISnipers, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIMissileShips, TrimAggressively);
        Configuration.SafelyTrim(EnemyToAIMajorWeapons, TrimAggressively);
        Configuration.SafelyTrim(EnemyRadarJammers, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIExperimental, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIRemainsRebuilders, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIMines, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIReinforceAccelerate, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIAttacksForceFields, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIUnitsWithUniqueBehavior, TrimAggressively);
        Configuration.SafelyTrim(AlliedAIExternalInvincibilityProvidingUnits, TrimAggressively);
    }
}
