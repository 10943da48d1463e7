using System;
using System.Collections.Generic;

public partial class OffroadScenario
{
    #region Outcome
    /// <summary>True once the mission has reached its won stage.</summary>
    public bool GetHasBeenCompletedSuccessfully()
    {
        switch (this.Stage)
        {
            case OffroadScenarioStage.HumanMinersVsHumanMarauders_2_MaraudersDestroyed:
            case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_3_EnemiesDestroyed:
            case OffroadScenarioStage.MournersArcade_2_PrisonsAndPrisonersCleared:
            case OffroadScenarioStage.GraySpireArcade_2_MalfunctionsStopped:
            case OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_2_ArchitectsDestroyed:
            case OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_2_BossDestroyed:
            case OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_2_EnemiesDestroyed:
            case OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_2_EnemiesDestroyed:
            case OffroadScenarioStage.BrawlRoyale_2_EnemiesDestroyed:
                return true;
            default:
                return false;
        }
    }

    /// <summary>True once the mission has reached its lost stage.</summary>
    public bool GetHasBeenCompletedUnsuccessfully()
    {
        switch (this.Stage)
        {
            case OffroadScenarioStage.HumanMinersVsHumanMarauders_Lost_MinersDestroyed:
            case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed:
            case OffroadScenarioStage.MournersArcade_Lost_MournersDestroyed:
            case OffroadScenarioStage.GraySpireArcade_Lost_GraySpireDestroyed:
            case OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed:
            case OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed:
            case OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed:
            case OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed:
            case OffroadScenarioStage.BrawlRoyale_Lost_AlliesDestroyed:
                return true;
            default:
                return false;
        }
    }

    private bool GetIsInProgress()
    {
        return this.Stage != OffroadScenarioStage.NotActive && !this.GetHasBeenCompletedSuccessfully() && !this.GetHasBeenCompletedUnsuccessfully();
    }

    /// <summary>Live units of the type that the player owns on the planets of this mission.</summary>
    public int GetFoldoutCountControlledByPlayer(ForegroundObjectType Type, Player Player)
    {
        if (Player == null)
            return 0;
        int count = 0;
        for (int p = 0; p < this.InvolvedPlanetIDs.Count; p++)
        {
            List<ForegroundObject> foldouts = Game.Instance.planets[this.InvolvedPlanetIDs[p]].FgFoldouts;
            for (int i = 0; i < foldouts.Count; i++)
            {
                ForegroundObject fg = foldouts[i];
                if (fg.UnitData.Immutable.Type != Type || fg.UnitData.PlayerNumber != Player.Number)
                    continue;
                if (fg.Health <= 0 || fg.ToBeRemoved)
                    continue;
                count++;
            }
        }
        return count;
    }

    /// <summary>While the mission runs, tells the players where it is; the enclave rescue also counts enclaves.</summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (!this.GetIsInProgress() || this.InvolvedPlanetIDs.Count <= 0)
            return;
        Planet planet = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
        if (!planet.KnownToHumans())
            return;
        string text;
        if (this.TypeData.Type == OffroadScenarioType.HumanRebelsRoamingEnclaveRescue)
            text = string.Format(Language.Current.GetValue("OffroadScenario_EnclaveRescueAlert"), planet.Name, this.NumberOfEnclavesSaved, this.EnclaveSpawnsLeft);
        else
            text = string.Format(Language.Current.GetValue("OffroadScenario_InProgressAlert"), planet.Name);
        AlertList.Add(new IncomingWaveInfo(text, ColorMath.LightOrange, planet));
    }

    /// <summary>A splinter-faction unit of this mission died: its production record goes with it.</summary>
    public void HandleDeathOf(ForegroundObject Dead)
    {
        for (int i = this.ObjectEntries.Count - 1; i >= 0; i--)
        {
            if (this.ObjectEntries[i].FGObjectNumber == Dead.FGObjectNumber)
                this.ObjectEntries.RemoveAt(i);
        }
    }
    #endregion

    #region Targeting
    /// <summary>Enemy splinter-faction units of a running mission have their targets filtered by it.</summary>
    public bool GetShouldThisUnitAskForSpecialTargetFilteringFromThisScenario(ForegroundObject Unit)
    {
        if (!this.GetIsInProgress())
            return false;
        if (Unit.ActionStatus != ActionStatus.MinorFaction || Unit.UnitData.Immutable.SplinterFactionType == SplinterFactionType.Default)
            return false;
        return Unit.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ||
            Unit.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly;
    }

    /// <summary>
    /// A filtered unit may shoot any mobile target, but of the immobile splinter-faction
    /// starbases only the one nearest to it, so the enemy pushes through the bases one at a time.
    /// The nearest base is worked out once per unit per second.
    /// </summary>
    public bool GetMayThisUnitTargetThisOtherUnit(ForegroundObject Attacker, ForegroundObject Target)
    {
        if (!GetIsSplinterStarbase(Target))
            return true;
        if (this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber != Attacker.FGObjectNumber ||
            this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond != Game.Instance.GameSecond)
        {
            this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber = Attacker.FGObjectNumber;
            this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond = Game.Instance.GameSecond;
            this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = -1;
            if (Attacker.CurrentPlanet != null)
            {
                int bestDistance = 0;
                List<ForegroundObject> units = Attacker.CurrentPlanet.FgPlayerUnits;
                for (int i = 0; i < units.Count; i++)
                {
                    ForegroundObject candidate = units[i];
                    if (!GetIsSplinterStarbase(candidate) || candidate.Health <= 0 || candidate.ToBeRemoved)
                        continue;
                    if (candidate.GetIsOnPlayersTeam(Attacker.UnitData.PlayerNumber) && candidate.ActionStatus == Attacker.ActionStatus &&
                        candidate.UnitData.Immutable.MinorFactionStance == Attacker.UnitData.Immutable.MinorFactionStance)
                        continue;
                    int distance = Mat.ApproxDistanceBetweenPointsFast(Attacker.LocationCenter, candidate.LocationCenter, -1);
                    if (this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber == -1 || distance < bestDistance)
                    {
                        bestDistance = distance;
                        this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = candidate.FGObjectNumber;
                    }
                }
            }
        }
        return Target.FGObjectNumber == this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber;
    }

    private static bool GetIsSplinterStarbase(ForegroundObject Unit)
    {
        return Unit.UnitData.Immutable.SplinterFactionType != SplinterFactionType.Default && Unit.UnitData.Immutable.BaseMoveSpeed <= 0;
    }
    #endregion

    #region Production helpers
    /// <summary>The progress record of the object, created on first use.</summary>
    private OffroadScenarioObjectEntry GetEntryForObject(ForegroundObject Object)
    {
        for (int i = 0; i < this.ObjectEntries.Count; i++)
        {
            if (this.ObjectEntries[i].FGObjectNumber == Object.FGObjectNumber)
                return this.ObjectEntries[i];
        }
        OffroadScenarioObjectEntry entry = OffroadScenarioObjectEntry.Create(Object.FGObjectNumber);
        this.ObjectEntries.Add(entry);
        return entry;
    }

    /// <summary>Drops the records of objects that no longer exist.</summary>
    private void CleanOutUnusedObjectEntries()
    {
        for (int i = this.ObjectEntries.Count - 1; i >= 0; i--)
        {
            ForegroundObject fg = Game.Instance.TryGetFgObject(this.ObjectEntries[i].FGObjectNumber);
            if (fg == null || fg.ToBeRemoved || fg.Health <= 0)
                this.ObjectEntries.RemoveAt(i);
        }
    }

    /// <summary>
    /// With nothing queued, rolls 0 to 99: below FirstChanceBelow queues the first type with its
    /// build point goal, below SecondChanceBelow the second; anything higher queues nothing this
    /// time.
    /// </summary>
    private void Helper_PickSingleRandomShipType(OffroadScenarioObjectEntry Entry, ForegroundObjectType FirstType, int FirstChanceBelow, int FirstGoal,
        ForegroundObjectType SecondType, int SecondChanceBelow, int SecondGoal)
    {
        this.Helper_PickSingleRandomShipType(Entry, FirstType, FirstChanceBelow, FirstGoal, SecondType, SecondChanceBelow, SecondGoal, ForegroundObjectType.None, 0, 0);
    }

    /// <summary>The same with a third type, queued for rolls below ThirdChanceBelow.</summary>
    private void Helper_PickSingleRandomShipType(OffroadScenarioObjectEntry Entry, ForegroundObjectType FirstType, int FirstChanceBelow, int FirstGoal,
        ForegroundObjectType SecondType, int SecondChanceBelow, int SecondGoal, ForegroundObjectType ThirdType, int ThirdChanceBelow, int ThirdGoal)
    {
        if (Entry.GetHasAnyQuasiBuildingType())
            return;
        int roll = Game.Instance.GameRandomSim.Next(0, 100);
        if (roll < FirstChanceBelow)
        {
            Entry.AddQuasiBuildingType(FirstType);
            Entry.AccumulatedQuasiBuildPointGoal = FirstGoal;
        }
        else if (roll < SecondChanceBelow)
        {
            Entry.AddQuasiBuildingType(SecondType);
            Entry.AccumulatedQuasiBuildPointGoal = SecondGoal;
        }
        else if (roll < ThirdChanceBelow)
        {
            Entry.AddQuasiBuildingType(ThirdType);
            Entry.AccumulatedQuasiBuildPointGoal = ThirdGoal;
        }
    }

    /// <summary>
    /// Queues one of the three batches the large starbases build: command-heavy, advanced-heavy
    /// or normal-heavy, a third of the time each, with the batch's build point goal.
    /// </summary>
    private void DoStandardLargeStarbaseProductionSelection(OffroadScenarioObjectEntry Entry, ForegroundObjectType NormalType, ForegroundObjectType AdvancedType, ForegroundObjectType CommandType)
    {
        this.DoStandardLargeStarbaseProductionSelection(Entry, NormalType, AdvancedType, CommandType,
            34, 3, 3, 3, 4020,
            67, 2, 6, 4, 3940,
            100, 2, 3, 10, 4040);
    }

    /// <summary>
    /// Rolls 0 to 99 and queues the first batch whose cutoff is above the roll, each batch given as
    /// its command, advanced and normal ship counts and its build point goal. A batch comes out
    /// command ship first, then the advanced and normal ships, then its last command ship.
    /// </summary>
    private void DoStandardLargeStarbaseProductionSelection(OffroadScenarioObjectEntry Entry, ForegroundObjectType NormalType, ForegroundObjectType AdvancedType, ForegroundObjectType CommandType,
        int FirstBelow, int FirstCommands, int FirstAdvanced, int FirstNormals, int FirstGoal,
        int SecondBelow, int SecondCommands, int SecondAdvanced, int SecondNormals, int SecondGoal,
        int ThirdBelow, int ThirdCommands, int ThirdAdvanced, int ThirdNormals, int ThirdGoal)
    {
        int roll = Game.Instance.GameRandomSim.Next(0, 100);
        if (roll < FirstBelow)
            QueueLargeStarbaseBatch(Entry, NormalType, AdvancedType, CommandType, FirstCommands, FirstAdvanced, FirstNormals, FirstGoal);
        else if (roll < SecondBelow)
            QueueLargeStarbaseBatch(Entry, NormalType, AdvancedType, CommandType, SecondCommands, SecondAdvanced, SecondNormals, SecondGoal);
        else if (roll < ThirdBelow)
            QueueLargeStarbaseBatch(Entry, NormalType, AdvancedType, CommandType, ThirdCommands, ThirdAdvanced, ThirdNormals, ThirdGoal);
    }

    private static void QueueLargeStarbaseBatch(OffroadScenarioObjectEntry Entry, ForegroundObjectType NormalType, ForegroundObjectType AdvancedType, ForegroundObjectType CommandType,
        int Commands, int Advanced, int Normals, int Goal)
    {
        for (int i = 0; i < Commands - 1; i++)
            Entry.AddQuasiBuildingType(CommandType);
        for (int i = 0; i < Advanced; i++)
            Entry.AddQuasiBuildingType(AdvancedType);
        for (int i = 0; i < Normals; i++)
            Entry.AddQuasiBuildingType(NormalType);
        if (Commands > 0)
            Entry.AddQuasiBuildingType(CommandType);
        Entry.AccumulatedQuasiBuildPointGoal = Goal;
    }

    /// <summary>
    /// Adds the points to the object's queued batch. When the goal is reached the whole batch is
    /// spawned at the object and the record is emptied for the next batch.
    /// </summary>
    private void Helper_DoQuasiBuildingIncrement(Planet Planet, ForegroundObject Producer, OffroadScenarioObjectEntry Entry, int Increment)
    {
        if (!Entry.GetHasAnyQuasiBuildingType())
            return;
        Entry.AccumulatedQuasiBuildPoints += Increment;
        if (Entry.AccumulatedQuasiBuildPoints < Entry.AccumulatedQuasiBuildPointGoal)
            return;
        for (int i = 0; i < Entry.QuasiBuildingTypes.Count; i++)
            this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit(Planet, Producer.LocationCenter, Entry.QuasiBuildingTypes[i], 1);
        Entry.QuasiBuildingTypes.Clear();
        Entry.AccumulatedQuasiBuildPoints = 0;
        Entry.AccumulatedQuasiBuildPointGoal = 0;
    }

    /// <summary>
    /// Spawns Count units of the type at Location. Types with a minor-faction stance come as minor
    /// faction units (held by the first AI player when AI-allied or hostile, else by the first
    /// human player); other types go to the first human player. Only the host sends the orders.
    /// </summary>
    private void Helper_SpawnMinorFactionOrFirstNormalPlayerUnit(Planet Planet, ZenmevelPoint Location, ForegroundObjectType Type, int Count)
    {
        if (!Game.Instance.IsGameHostNonSim || Planet == null)
            return;
        MinorFactionStance stance = DatabaseContent.ImmutableUnitTypes[(int)Type].MinorFactionStance;
        bool isMinorFaction = stance != MinorFactionStance.NeverAMinorFaction;
        int owner = -1;
        if (isMinorFaction && (stance == MinorFactionStance.EnemyToAll || stance == MinorFactionStance.AIAlly))
            owner = GetFirstPlayerOfType(PlayerType.AI);
        if (owner < 0)
            owner = GetFirstPlayerOfType(PlayerType.Player);
        if (owner < 0)
            return;
        for (int i = 0; i < Count; i++)
        {
            GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
            // -97 spawns as a minor faction unit and -33 as a finished, ordinary one.
            command.Fill(-1, (int)Type, owner, Planet.PlanetNumber, Location.X, Location.Y, isMinorFaction ? -97 : -33);
            Game.Instance.RequestGameCommand(command);
        }
    }

    private static int GetFirstPlayerOfType(PlayerType Type)
    {
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            if (Game.Instance.players[i] != null && Game.Instance.players[i].Type == Type)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Kills every unit of the type on the planet, with or without the explosions and dying
    /// actions of a normal death.
    /// </summary>
    private void RemoveAllOfType(Planet Planet, ForegroundObjectType Type, bool WithExplosionAndDyingActions)
    {
        List<ForegroundObject> victims = new List<ForegroundObject>();
        for (int i = 0; i < Planet.FgPlayerUnits.Count; i++)
        {
            ForegroundObject fg = Planet.FgPlayerUnits[i];
            if (fg.UnitData.Immutable.Type == Type && !fg.ToBeRemoved)
                victims.Add(fg);
        }
        for (int i = 0; i < victims.Count; i++)
            victims[i].Die(WithExplosionAndDyingActions ? DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions :
                DeathCause.OffroadScenario_RemoveAllOfType_NoExplosionAndDyingActions, null);
    }

    /// <summary>Points the unit's chase at the nearest live unit of the type on the planet, if there is one.</summary>
    private void MakeSureIsChasingNearestOfTypes(Planet Planet, ForegroundObject Chaser, ForegroundObjectType Type)
    {
        ForegroundObject nearest = null;
        int bestDistance = 0;
        for (int i = 0; i < Planet.FgPlayerUnits.Count; i++)
        {
            ForegroundObject fg = Planet.FgPlayerUnits[i];
            if (fg.UnitData.Immutable.Type != Type || fg.Health <= 0 || fg.ToBeRemoved)
                continue;
            int distance = Mat.ApproxDistanceBetweenPointsFast(Chaser.LocationCenter, fg.LocationCenter, -1);
            if (nearest == null || distance < bestDistance)
            {
                nearest = fg;
                bestDistance = distance;
            }
        }
        if (nearest == null || Chaser.TargetOfGalaxyWideChase == nearest)
            return;
        Chaser.TargetOfGalaxyWideChase = nearest;
        Chaser.IsAIRefreshNeededNonSim = true;
    }
    #endregion

    #region Balance
    public FInt GetDifficultyMultiplier()
    {
        return OffroadScenarioLogic.Instance.GetGeneralOffroadScenarioDifficultyMultiplier();
    }

    /// <summary>
    /// Build speed multipliers for the allied and the enemy side, each its base plus one per
    /// StepInThousands thousand of human military strength on the planet; the enemy's is then
    /// scaled by the difficulty, so the mission keeps pace with the force the players bring.
    /// </summary>
    private void ComputeAllyAndEnemyStrengthMultiplier(Planet Planet, FInt AllyBase, FInt EnemyBase, int AllyStepInThousands, int EnemyStepInThousands,
        out FInt AllyMultiplier, out FInt EnemyMultiplier)
    {
        FInt humanStrength = Planet.LastHumanMilitaryStrengthSim;
        AllyMultiplier = AllyBase + humanStrength / (FInt)(AllyStepInThousands * 1000);
        EnemyMultiplier = (EnemyBase + humanStrength / (FInt)(EnemyStepInThousands * 1000)) * this.GetDifficultyMultiplier();
        this.logging_lastAllyMultiplier = AllyMultiplier;
        this.logging_lastEnemyMultiplier = EnemyMultiplier;
    }

    /// <summary>Twelve seconds between enclaves at the base difficulty, sooner as it rises, never under four.</summary>
    private FInt Helper_RoamingEnclaveRescue_GetNumberOfSecondsPerSpawn()
    {
        FInt seconds = (FInt)12 / this.GetDifficultyMultiplier();
        if (seconds < (FInt)4)
            seconds = (FInt)4;
        return seconds;
    }

    /// <summary>Hero ships of any player on the planets of this mission.</summary>
    private int Helper_GetNumberOfHeroUnitsOnAnyInvolvedPlanet()
    {
        int count = 0;
        for (int p = 0; p < this.InvolvedPlanetIDs.Count; p++)
        {
            List<ForegroundObject> units = Game.Instance.planets[this.InvolvedPlanetIDs[p]].FgPlayerUnits;
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].UnitData.Immutable.IsHeroShip && units[i].Health > 0 && !units[i].ToBeRemoved)
                    count++;
            }
        }
        return count;
    }
    #endregion

    #region Geometry
    /// <summary>The first linked planet that is not offroad, or null.</summary>
    public static Planet GetNormalSpaceNeighborToPlanet(Planet Planet)
    {
        for (int i = 0; i < Planet.LinkedPlanets.Count; i++)
        {
            if (!Planet.LinkedPlanets[i].IsOffroad)
                return Planet.LinkedPlanets[i];
        }
        return null;
    }

    /// <summary>Adds degrees to an angle and wraps the result into 0 to 360.</summary>
    public FInt SafeAddAngle(FInt Angle, int Degrees)
    {
        FInt result = Angle + (FInt)Degrees;
        while (result >= (FInt)360)
            result -= (FInt)360;
        while (result < Mat.Zero)
            result += (FInt)360;
        return result;
    }
    #endregion
}
