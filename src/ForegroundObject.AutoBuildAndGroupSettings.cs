/*
 * Per-unit automation for a player's ships. A command-station routine compares the unit counts
 * wanted on its planet with those present and requests new placements. A set of resolvers combines
 * galaxy-wide settings with per-control-group overrides. Two boost finders pick allies to
 * armor-boost or munitions-boost. Most resolvers share one pattern: walk the control-group flags,
 * let any OverrideOff win at once, let OverrideOn force the feature on, and otherwise use the
 * galaxy setting. The station routine calls the three free-roaming resolvers on every unit it
 * counts, and the boost finders keep state across calls in each booster's target list and in
 * counters on the targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class ForegroundObject
{
    /// <summary>
    /// Runs one pass of a command station's automation: works out wanted counts, counts what
    /// exists, requests placements, destroys flagged enemy cloakers and manages metal harvesters.
    /// The two flags decide whether galaxy-wide values, per-planet values or both feed the wanted
    /// counts. With both false, every wanted count stays 0 and the harvester block is skipped.
    /// </summary>
    private int DoCommandStationLogic(bool ObeyGlobalAutoBuildControls, bool ObeyPerPlanetAutoBuildControls)
    {
        // Stamps the game second of this pass before any work is done, including passes that end
        // up requesting nothing.
        this.LastCommandStationLogicSecond = Game.Instance.GameSecond;

        //how many workers does the player want on this planet
        PlayerPlanetSettings localPlanetSettings;
        //it would be good if this didn't do a dictionary lookup every single time we do this, but it's not actively a problem so just doing it for safety at the moment
        int thisPlanetID = this.CurrentRollup.Planet.PlanetNumber;
        // The per-planet entry is created with default settings on first use, so the read on the
        // next line always finds one.
        if (!this.UnitData.Player.PerPlanetSettings.ContainsKey(thisPlanetID))
            this.UnitData.Player.PerPlanetSettings[thisPlanetID] = new PlayerPlanetSettings();
        localPlanetSettings = this.UnitData.Player.PerPlanetSettings[thisPlanetID];

        int autoBuildWorkerCount = 0;
        if (ObeyGlobalAutoBuildControls)                                                        // glob enabled
            autoBuildWorkerCount += this.UnitData.Player.GalaxySettings.AutoBuildEngineerI;    // insert into glob
        if (ObeyPerPlanetAutoBuildControls)                                                     // glob/local enabled
            autoBuildWorkerCount += localPlanetSettings.AutoBuildEngineerI;                     // insert into local

        // The count used from here on is whatever ComputeAutoBuildCount returns for the galaxy
        // value, the planet value and their two flags; it replaces the running sum built above.
        autoBuildWorkerCount = this.ComputeAutoBuildCount(
            this.UnitData.Player.GalaxySettings.AutoBuildEngineerI, ObeyGlobalAutoBuildControls,
            localPlanetSettings.AutoBuildEngineerI, ObeyPerPlanetAutoBuildControls);

        int autoBuildWorker2Count = 0;
        // Until the tech is unlocked the wanted count stays 0, so the later test worker2Count < 0
        // can never pass and no Engineer II is requested.
        if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockEngineerDroneII))
        {
            if (ObeyGlobalAutoBuildControls)                                                        // glob enabled
                autoBuildWorker2Count += this.UnitData.Player.GalaxySettings.AutoBuildEngineerII;   // insert into glob
            if (ObeyPerPlanetAutoBuildControls)                                                     // glob/local enabled
                autoBuildWorker2Count += localPlanetSettings.AutoBuildEngineerII;                   // insert into local

            autoBuildWorker2Count = this.ComputeAutoBuildCount(
                this.UnitData.Player.GalaxySettings.AutoBuildEngineerII, ObeyGlobalAutoBuildControls,
                localPlanetSettings.AutoBuildEngineerII, ObeyPerPlanetAutoBuildControls);
        }

        int autoBuildWorker3Count = 0;
        // Same gating as Engineer II: without the unlock the wanted count stays 0 and nothing is
        // placed.
        if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockEngineerDroneIII))
        {
            if (ObeyGlobalAutoBuildControls)                                                        // glob enabled
                autoBuildWorker3Count += this.UnitData.Player.GalaxySettings.AutoBuildEngineerIII;  // insert into glob
            if (ObeyPerPlanetAutoBuildControls)                                                     // glob/local enabled
                autoBuildWorker3Count += localPlanetSettings.AutoBuildEngineerIII;                  // insert into local

            autoBuildWorker3Count = this.ComputeAutoBuildCount(
                this.UnitData.Player.GalaxySettings.AutoBuildEngineerIII, ObeyGlobalAutoBuildControls,
                localPlanetSettings.AutoBuildEngineerIII, ObeyPerPlanetAutoBuildControls);
        }

        // Rebuilders are counted below as MineLayer units and placed as that type.
        int autoBuildRebuilderCount = 0;
        if (ObeyGlobalAutoBuildControls)                                                        // glob enabled
            autoBuildRebuilderCount += this.UnitData.Player.GalaxySettings.AutoBuildRebuilder;  // insert into glob
        if (ObeyPerPlanetAutoBuildControls)                                                     // glob/local enabled
            autoBuildRebuilderCount += localPlanetSettings.AutoBuildRebuilder;                  // insert into local

        autoBuildRebuilderCount = this.ComputeAutoBuildCount(
             this.UnitData.Player.GalaxySettings.AutoBuildRebuilder, ObeyGlobalAutoBuildControls,
             localPlanetSettings.AutoBuildRebuilder, ObeyPerPlanetAutoBuildControls);

        // Ends as 1 if any enabled source has the flag set, otherwise 0. A false planet flag does
        // not clear a true galaxy flag, because the assignment happens only when a flag is true.
        int autoBuildEnergyCollectorCount = 0;
        if (ObeyGlobalAutoBuildControls) // is an int; bools are 0/1
            if (this.UnitData.Player.GalaxySettings.AutoBuildEnergyCollector)
                autoBuildEnergyCollectorCount = this.UnitData.Player.GalaxySettings.AutoBuildEnergyCollector ? 1 : 0;
        if (ObeyPerPlanetAutoBuildControls) // is an int; bools are 0/1
            if (localPlanetSettings.AutoBuildEnergyCollector)
                autoBuildEnergyCollectorCount = localPlanetSettings.AutoBuildEnergyCollector ? 1 : 0;

        // Takes the larger of the enabled galaxy and planet values. Example: galaxy 2 and planet 3
        // with both enabled gives 3; only galaxy enabled gives 2.
        int autoBuildMatterConverterCount = 0;
        if (ObeyGlobalAutoBuildControls)
            if (autoBuildMatterConverterCount < this.UnitData.Player.GalaxySettings.AutoBuildMatterConverter)
                autoBuildMatterConverterCount = this.UnitData.Player.GalaxySettings.AutoBuildMatterConverter;
        if (ObeyPerPlanetAutoBuildControls)
            if (autoBuildMatterConverterCount < localPlanetSettings.AutoBuildMatterConverter)
                autoBuildMatterConverterCount = localPlanetSettings.AutoBuildMatterConverter;

        int workerCount = 0;
        int worker2Count = 0;
        int worker3Count = 0;
        int rebuilderCount = 0;
        int energyCollectorCount = 0;
        int matterConverterCount = 0;
        // One walk over this player's units in the rollup does two jobs: it switches qualifying
        // units to free roaming and tallies each tracked type.
        for (int i = 0; i < this.CurrentMyRollup.Units.Count; i++)
        {
            ForegroundObject fg = this.CurrentMyRollup.Units[i];

            //setup FRD while we're at it
            if (fg.GetEffectiveShouldAutoFRDMilitary()
                || fg.GetEffectiveShouldAutoFRDEngineers()
                || fg.GetEffectiveShouldAutoFRDRebuilder())
            {
                fg.SetIsFreeRoaming(true);
                // A zero focal point is replaced with the destination, or with the current
                // location when there is no destination, so a newly free-roaming unit has a point
                // to work from.
                if (fg.FocalPoint == Mat.ZeroPoint)
                    if (fg.DestinationPoint == Mat.ZeroPoint)
                        fg.FocalPoint = fg.LocationCenter;
                    else
                        fg.FocalPoint = fg.DestinationPoint;
            }

            if (fg.UnitData.Immutable.Type == ForegroundObjectType.EngineerDrone)
                workerCount++;
            if (fg.UnitData.Immutable.Type == ForegroundObjectType.EngineerDroneII)
                worker2Count++;
            if (fg.UnitData.Immutable.Type == ForegroundObjectType.EngineerDroneIII)
                worker3Count++;
            if (fg.UnitData.Immutable.Type == ForegroundObjectType.MineLayer)
                rebuilderCount++;
            // Remains count toward the tally, so a destroyed collector or converter still fills
            // its slot and does not trigger another placement.
            if (fg.UnitData.Immutable.Type == ForegroundObjectType.EnergyCollector
                    || fg.UnitData.Immutable.Type == ForegroundObjectType.EnergyCollectorRemains)
                energyCollectorCount++;
            if (fg.UnitData.Immutable.Type == ForegroundObjectType.MatterConverter
                    || fg.UnitData.Immutable.Type == ForegroundObjectType.MatterConverterRemains)
                matterConverterCount++;
        }

        // Placements are requested only on the non-sim host, and only while fewer than 100 enemy
        // mobile units are in the rollup.
        if (Game.Instance.IsGameHostNonSim && CurrentRollup.EnemyMobile.Count < 100)
        {
            // At most one placement per type is requested each pass, however large the shortfall.
            if (workerCount < autoBuildWorkerCount)
            {
                ForegroundUnitType worker =
                        this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDrone]; //WorkDrone
                // Passes if the type has cap left and uses no energy, or if its energy use is
                // below net energy minus the buffer. Example: with EnergyUse 50 and
                // net-minus-buffer 80, the second test passes without the cap being checked.
                if ((worker.GetShipCapRemaining(this.CurrentPlanet) > 0 && worker.EnergyUse == 0)
                    || worker.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer())
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDrone, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }

            if (worker2Count < autoBuildWorker2Count)
            {
                ForegroundUnitType worker3 =
                        this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDroneII]; //WorkDroneII
                if ((worker3.GetShipCapRemaining(this.CurrentPlanet) > 0 && worker3.EnergyUse == 0)
                    || worker3.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer())
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDroneII, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }

            if (worker3Count < autoBuildWorker3Count)
            {
                ForegroundUnitType worker4 =
                       this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDroneIII]; //WorkDroneIII
                if ((worker4.GetShipCapRemaining(this.CurrentPlanet) > 0 && worker4.EnergyUse == 0)
                    || worker4.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer())
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDroneIII, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }

            if (rebuilderCount < autoBuildRebuilderCount)
            {
                ForegroundUnitType rebuilder =
                        this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.MineLayer]; //MineLayer
                if ((rebuilder.GetShipCapRemaining(this.CurrentPlanet) > 0 && rebuilder.EnergyUse == 0)
                    || rebuilder.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer())
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.MineLayer, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }

            // Unlike the ships above, this placement and the matter converter one have no cap or
            // energy test, and they pass a fixed type number instead of an enum cast.
            if (energyCollectorCount < autoBuildEnergyCollectorCount)
            {
                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                command.Fill(-1, this.FGObjectNumber, 1415, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                Game.Instance.RequestGameCommand(command);
            }

            if (matterConverterCount < autoBuildMatterConverterCount)
            {
                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                command.Fill(-1, this.FGObjectNumber, 1416, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, 1, 0, 1);
                Game.Instance.RequestGameCommand(command);
            }
        }

        // Runs on every pass, with no host check. Enemy cloakers flagged to die when an enemy
        // command station is built are destroyed, but only if they are in normal status and on
        // another team.
        for (int i = 0; i < this.CurrentRollup.EnemyCloaking.Count; i++)
        {
            ForegroundObject cloakerFG = this.CurrentRollup.EnemyCloaking[i];
            if (cloakerFG.UnitData.Immutable.IsDestroyedWithConstructionOfEnemyCommandStation
                    && cloakerFG.ActionStatus == ActionStatus.Normal
                    && !Player.AreSameTeam(cloakerFG.UnitData.PlayerNumber, this.UnitData.PlayerNumber))
            {
                cloakerFG.Die(DeathCause.IsDestroyedWithConstructionOfEnemyCommandStation, null);
            }
        }

        // Harvester management needs the global flag and either no tutorial or tutorial number 2
        // or later.
        if (ObeyGlobalAutoBuildControls && (Game.Instance.CurrentTutorial == null || (int)Game.Instance.CurrentTutorial.InternalTutorialNumber >= 2)) //don't let this come into play until you find the first outpost, later on, that's a different kettle of fish
        {
            bool enemyCloseBy = false;
            // Any enemy military non-mine counts as close by unless the player has set harvester
            // auto-build to ignore cloaked ships.
            if (CurrentRollup.EnemyMilitaryNonMines.Count > 0)
            {
                if (!UnitData.Player.GalaxySettings.HarvesterAutobuildIgnoresCloakedShips)
                    enemyCloseBy = true;
                else
                {
                    for (int i = 0; i < CurrentRollup.EnemyMilitaryNonMines.Count; i++)
                    {
                        ForegroundObject fg = CurrentRollup.EnemyMilitaryNonMines[i];
                        // When cloaked ships are ignored, immobile enemies (move speed 0 or less)
                        // and fully cloaked ones are skipped as well; the first enemy that is
                        // neither ends the search.
                        if (fg.UnitData.Immutable.BaseMoveSpeed <= 0)
                            continue;
                        if (fg.CloakingLevel == CloakingLevel.Full)
                            continue;
                        enemyCloseBy = true;
                        break;
                    }
                }
            }

            if (!enemyCloseBy)
            {
                // The harvester and capsule counts are compared for the whole planet; when they
                // are equal, nothing happens.
                if (CurrentPlanet.FgMetalHarvesters.Count < CurrentPlanet.FgEnergyCapsules.Count)
                {
                    //we're going to get a big list of all the energy capsules on the entire planet, and then just loop through it until we find something that has nothing building on it.  
                    //We determine whether or not we can build one by if it has the ship resources for it, since we may be mid-loop and multiple of
                    //our command stations may be trying to build one, and obviously oner is going to win instead of the both of us)
                    ForegroundUnitType metalHarvesterToUse;
                    // Uses the highest tier the player has unlocked: III, then II, then the basic
                    // harvester.
                    if (UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII))
                        metalHarvesterToUse = UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvesterIII];
                    else if (UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterII))
                        metalHarvesterToUse = UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvesterII];
                    else
                        metalHarvesterToUse = UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvester];

                    // The same cap and energy test used for drones is checked once for the chosen
                    // tier, before any capsule is tried.
                    if ((metalHarvesterToUse.GetShipCapRemaining(CurrentPlanet) > 0 && metalHarvesterToUse.EnergyUse == 0)
                        || metalHarvesterToUse.EnergyUse < UnitData.Player.GetNetEnergyMinusBuffer())
                    {
                        // One placement request is sent for each capsule on the planet. The loop
                        // does not check whether a capsule already has a harvester.
                        for (int i = 0; i < CurrentPlanet.FgEnergyCapsules.Count; i++)
                        {
                            OtherObject capsule = CurrentPlanet.FgEnergyCapsules[i];
                            if (Game.Instance.IsGameHostNonSim)
                            {
                                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                command.Fill(-1, this.FGObjectNumber, (int)metalHarvesterToUse.Immutable.Type, UnitData.PlayerNumber, CurrentPlanet.PlanetNumber, capsule.LocationCenter.X, capsule.LocationCenter.Y, 1, 0);
                                Game.Instance.RequestGameCommand(command);
                            }
                        }
                    }
                }
                else if (CurrentPlanet.FgMetalHarvesters.Count > CurrentPlanet.FgEnergyCapsules.Count)
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("MetalHarvestersReset") + CurrentPlanet.Name);
                    for (int i = 0; i < CurrentPlanet.FgMetalHarvesters.Count; i++)
                        CurrentPlanet.FgMetalHarvesters[i].Die(DeathCause.ResetMetalHarvester, null);
                }
            }
        }
        // Every path returns 1.
        return 1;
    }
    #region NON-SIM
    #region FreeRoaming
    /// <summary>
    /// Wanted free-roaming state for a military unit. Units already free roaming give false, so the
    /// station pass does not switch them again.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDMilitary()
    {
        if (this.IsFreeRoaming)
        {
            return false;
        }

        // Galaxy-wide default for military auto free-roaming.
        bool localGuy = this.UnitData.Player.GalaxySettings.AutoFRDMilitary;
        bool shouldOnBecauseOfLocal = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings localGroup;
            PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
            // Control-group flags and per-group settings are indexed together over the 10 control
            // groups. Both arrays must hold at least that many entries.
            for (int i = 0; i < 10; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                localGroup = settingsList[i];
                // Any group set to OverrideOff ends the method with false at once, even if an
                // earlier group was OverrideOn; Inherit leaves the flags unchanged.
                switch (localGroup.AutoFRDMilitary)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        shouldOnBecauseOfLocal = true;
                        break;
                }
            }
        }

        // Once turned on by a group or by the galaxy setting, the unit must still have attack
        // power, be able to move, not be attack-moving, have its buy queue enabled, have no queued
        // commands and be eligible by type.
        if (shouldOnBecauseOfLocal || localGuy)
        {
            if (this.UnitData.AttackPower <= 0)
                return false;
            if (this.UnitData.MoveSpeed <= 0)
                return false;
            if (this.IsAttackMoving)
                return false;
            if (!this.IsBuyQueueEnabled)
                return false;
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false;
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false;
            return true;
        }

        // Reached only when both flags are false, so this returns false.
        return localGuy;
    }
    /// <summary>
    /// Same resolution as the military version for engineers. MineLayer units are left to the
    /// rebuilder resolver, so each engineer is judged by exactly one of the two.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDEngineers()
    {
        if (this.IsFreeRoaming)
            return false;
        if (this.UnitData.Immutable.ShipType != ShipType.Engineer)
            return false;
        if (this.UnitData.Immutable.Type == ForegroundObjectType.MineLayer)
            return false;

        bool localGuy = this.UnitData.Player.GalaxySettings.AutoFRDEngineers;
        bool shouldOnBecauseOfLocal = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings localGroup;
            PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
            for (int i = 0; i < 10; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                localGroup = settingsList[i];
                switch (localGroup.AutoFRDEngineer)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        shouldOnBecauseOfLocal = true;
                        break;
                }
            }
        }

        // Engineers skip the attack-power, move-speed and attack-move checks that military units
        // need.
        if (shouldOnBecauseOfLocal || localGuy)
        {
            if (!this.IsBuyQueueEnabled)
                return false;
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false;
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false;
            return true;
        }

        return localGuy;
    }
    /// <summary>
    /// Handles only engineer-type MineLayer units, which the station pass counts as rebuilders.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDRebuilder()
    {
        if (this.IsFreeRoaming)
            return false;
        if (this.UnitData.Immutable.ShipType != ShipType.Engineer)
            return false;
        if (this.UnitData.Immutable.Type != ForegroundObjectType.MineLayer)
            return false;

        bool localGuy = this.UnitData.Player.GalaxySettings.AutoFRDRebuilders;
        bool shouldOnBecauseOfLocal = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings localGroup;
            PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
            for (int i = 0; i < 10; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                localGroup = settingsList[i];
                switch (localGroup.AutoFRDRebuilder)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        shouldOnBecauseOfLocal = true;
                        break;
                }
            }
        }

        if (shouldOnBecauseOfLocal || localGuy)
        {
            if (!this.IsBuyQueueEnabled)
                return false;
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false;
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false;

            return true;
        }

        return localGuy;
    }
    #endregion
    #region AutoRetreat
    /// <summary>
    /// Decides whether a unit should automatically retreat while fighting. Ineligible types and
    /// units not in normal status always give false.
    /// </summary>
    private bool GetEffectiveShouldAutoKite()
    {
        if (!this.UnitData.Immutable.EligibleForAutoRetreatBehavior)
            return false;
        if (this.ActionStatus != ActionStatus.Normal)
            return false;

        // A minimum range of 0 or less turns the default off for this player.
        int minRange = this.UnitData.Player.GalaxySettings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange;
        // AI players that kite with everything use a threshold of 1000 instead of the galaxy
        // setting.
        if (this.UnitData.Player.AITypeData.KitesWithEverything)
            minRange = 1000;
        bool shouldBeOnByDefault = false;
        // The range must be strictly greater. Example: with a threshold of 1000, attack range 1000
        // stays off and 1200 turns on.
        if (minRange > 0 && this.UnitData.Immutable.AttackRange > minRange)
            shouldBeOnByDefault = true;

        if (this.ControlGroup == null)
        {
            return shouldBeOnByDefault;
        }

        PlayerControlGroupSettings localGroup;
        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        bool shouldBeOnByOverride = false;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            localGroup = settingsList[i];
            switch (localGroup.AutoKite)
            {
                case TernarySetting.OverrideOff:
                    return false;
                case TernarySetting.OverrideOn:
                    shouldBeOnByOverride = true;
                    break;
            }
        }

        // OverrideOn beats the range default only when no group has OverrideOff, since that case
        // has already returned.
        if (shouldBeOnByOverride)
        {
            return true;
        }
        else
        {
            return shouldBeOnByDefault;
        }
    }
    #endregion
    #region Grouped Movement
    /// <summary>
    /// Decides whether a move order defaults to grouped movement. A selection with only teleporters
    /// is never grouped, and holding Shift flips the result.
    /// </summary>
    public bool GetEffectiveShouldDefaultToGroupMoveNonSim(bool DoesSelectionHaveNonTeleporters)
    {
        if (DoesSelectionHaveNonTeleporters == false)
            return false;

        bool galaxyDefaultOn = this.UnitData.Player.GalaxySettings.IsShipMovementGrouped;
        bool shiftKeyIsPressed = Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift];
        if (this.ControlGroup == null)
        {
            // Without control groups, the galaxy setting is used, inverted while Shift is held.
            return shiftKeyIsPressed ? galaxyDefaultOn == false : galaxyDefaultOn;
        }

        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        bool forceOn = false;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings localGroup = settingsList[i];
            switch (localGroup.IsShipMovementGrouped)
            {
                case TernarySetting.OverrideOff:
                    // A group with OverrideOff makes the answer off, or on while Shift is held.
                    return shiftKeyIsPressed ? true : false;
                case TernarySetting.OverrideOn:
                    forceOn = true;
                    break;
            }
        }

        if (forceOn)
        {
            // A group with OverrideOn makes the answer on, or off while Shift is held.
            return shiftKeyIsPressed ? false : true;
        }

        return shiftKeyIsPressed ? galaxyDefaultOn == false : galaxyDefaultOn;
    }
    #endregion
    #region ShipSettingsDefault->Custom resolution
    /// <summary>
    /// Resolves sticky formation offsets with the usual order: OverrideOff in any group, then
    /// OverrideOn in any group, then the galaxy setting.
    /// </summary>
    public bool GetEffectiveShouldStickyFormationOffsets()
    {
        bool galaxyDefaultOn = this.UnitData.Player.GalaxySettings.MakeFormationOffsetsSticky;
        if (this.ControlGroup == null)
            return galaxyDefaultOn;

        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        bool forceOn = false;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings localGroup = settingsList[i];
            switch (localGroup.MakeFormationOffsetsSticky)
            {
                case TernarySetting.OverrideOff:
                    return false;
                case TernarySetting.OverrideOn:
                    forceOn = true;
                    break;
            }
        }

        if (forceOn)
            return true;

        return galaxyDefaultOn;
    }
    /// <summary>
    /// Uses the highest threshold among the unit's groups. Spending is suspended when that
    /// threshold exceeds stored metal. With no groups, or all thresholds at 0, it never suspends.
    /// </summary>
    public bool GetEffectiveShouldSuspendSpendingDueToLowReserves()
    {
        if (this.ControlGroup == null)
            return false;

        // Example: groups with thresholds 500 and 2000 give 2000; with 1500 stored metal, 2000 >
        // 1500, so spending is suspended.
        int highestMToC = 0;
        PlayerControlGroupSettings localGroup;
        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            localGroup = settingsList[i];
            if (highestMToC < localGroup.SuspendBuildingIfMPlusCLessThan)
                highestMToC = localGroup.SuspendBuildingIfMPlusCLessThan;
        }

        return highestMToC > this.UnitData.Player.StoredMetal.IntValue;
    }
    /// <summary>
    /// True when any control group the unit belongs to has batch auto-explore set; there is no
    /// galaxy fallback.
    /// </summary>
    public bool GetEffectiveShouldBatchAutoExplore()
    {
        if (this.ControlGroup == null)
            return false;
        PlayerControlGroupSettings localGroup;
        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            localGroup = settingsList[i];
            if (localGroup.BatchAutoExplore)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True when any control group the unit belongs to has batch auto-scout-picket set; there is no
    /// galaxy fallback.
    /// </summary>
    public bool GetEffectiveShouldBatchAutoScoutPicket()
    {
        if (this.ControlGroup == null)
            return false;
        PlayerControlGroupSettings localGroup;
        PlayerControlGroupSettings[] settingsList = this.UnitData.Player.PerControlGroupSettings;
        for (int i = 0; i < 10; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            localGroup = settingsList[i];
            if (localGroup.BatchAutoScoutPicket)
                return true;
        }
        return false;
    }
    #endregion
    #region Boosting
    /// <summary>
    /// Rebuilds this booster's armor-boost target list. It returns 1 when targets were chosen again
    /// and 0 otherwise.
    /// </summary>
    private int TryFindArmorBoostTargets()
    {
        int friendlyInCluster = 0;
        // With negative energy, every current target is released and its boost count lowered, so
        // those units can be boosted by another booster.
        if (this.PlayerHasNegativeEnergy)
        {
            if (this.ArmorBoostObjects != null) //reset what we're buffing
            {
                for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
                {
                    ForegroundObject target = this.ArmorBoostObjects[i];
                    target.InternalArmorBoostedCount--;
                    target.IsAIRefreshNeededNonSim = true;
                }
                this.ArmorBoostObjects.Clear();
            }
        }
        else
        {
            // With positive energy, the list is created on first use, before anything reads its
            // Count.
            if (this.ArmorBoostObjects == null)
                this.ArmorBoostObjects = new List<ForegroundObject>();

            List<ForegroundObject> possibleBoostObjects = this.CurrentRollup.AlliedArmored;

            // With only one allied armored unit, the old targets stay boosted and the method
            // returns 0.
            if (possibleBoostObjects.Count > 1)
            {
                for (int i = 0; i < this.ArmorBoostObjects.Count; i++)  //reset what we're buffing - make sure to mark all objects we're reset as dirty so we can accurately tell when they're updated on the next AI Refresh, else we might get two different objects buffing the same thing
                {
                    ForegroundObject target = this.ArmorBoostObjects[i];
                    target.InternalArmorBoostedCount--;
                    target.IsAIRefreshNeededNonSim = true;
                }
                this.ArmorBoostObjects.Clear();

                int boostRange = this.UnitData.Immutable.ShieldBoostRange;
                // Reports 1 whenever a fresh selection is made, however many targets are found.
                friendlyInCluster = 1;
                int circularAreaUsed = 0;
                ForegroundObject fg = null;
                for (int i = 0; i < possibleBoostObjects.Count; i++)
                {
                    fg = possibleBoostObjects[i];
                    // Capacity is checked before each add, so the last target can go past it.
                    // Example: capacity 100 with 90 used and a target of area 30 ends at 120, and
                    // the next iteration stops.
                    if (circularAreaUsed >= this.UnitData.ShieldBoostCircularArea)
                        break;

                    // Skips self, dead, removed, immune, fully cloaked and minor-faction units,
                    // and units already boosted by anyone, since the count must be 0 to qualify.
                    if (fg == this || fg.Health <= 0 || fg.ToBeRemoved || fg.UnitData.Immutable.ImmuneToShieldBoosting
                            || fg.InternalArmorBoostedCount > 0 /*only allow one person at a time to buff your shields!  Stupid ragers*/
                            || fg.CloakingLevel == CloakingLevel.Full
                            || fg.ActionStatus == ActionStatus.MinorFaction
                           )
                        continue;

                    // A cheap range test first, then an approximate distance check against the
                    // same range.
                    if (!Mat.BasicRangeCheck(this.LocationCenter, fg.LocationCenter, this.UnitData.Immutable.ShieldBoostRange))
                        continue;
                    if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, fg.LocationCenter, boostRange) > boostRange)
                        continue;
                    this.ArmorBoostObjects.Add(fg);
                    // The count on the target marks it as taken, so other boosters skip it until
                    // this booster releases it.
                    fg.InternalArmorBoostedCount++;
                    circularAreaUsed += fg.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                    fg.IsAIRefreshNeededNonSim = true;
                }
            }
        }

        return friendlyInCluster;
    }
    /// <summary>
    /// Rebuilds this booster's munitions-boost target list, with the same return rule as the armor
    /// version. Here a target holds a boost amount and a link to the unit that last boosted it, not
    /// a count.
    /// </summary>
    private int TryFindMunitionsBoostTargets()
    {
        int friendlyInCluster = 0;
        if (this.PlayerHasNegativeEnergy)
        {
            if (this.MunitionsBoostObjects != null) //reset what we're buffing
            {
                for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
                    this.MunitionsBoostObjects[i].InternalMunitionsBoostedAmount = Mat.Zero;
                this.MunitionsBoostObjects.Clear();
            }
        }
        else
        {
            if (this.MunitionsBoostObjects == null)
                this.MunitionsBoostObjects = new List<ForegroundObject>();

            List<ForegroundObject> possibleBoostObjects = this.CurrentRollup.AlliedMilitary;

            if (possibleBoostObjects.Count > 1)
            {
                for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)  //reset what we're buffing
                {
                    ForegroundObject target = this.MunitionsBoostObjects[i];
                    target.InternalMunitionsBoostedAmount = Mat.Zero;
                }
                this.MunitionsBoostObjects.Clear();

                int boostRange = this.UnitData.Immutable.MunitionsBoostRange;
                friendlyInCluster = 1;
                int circularAreaUsed = 0;
                ForegroundObject fg = null;
                for (int i = 0; i < possibleBoostObjects.Count; i++)
                {
                    fg = possibleBoostObjects[i];
                    // Skips self, dead, removed, immune and fully cloaked units, and units already
                    // at their personal boost maximum.
                    if (fg == this || fg.Health <= 0 || fg.ToBeRemoved || fg.UnitData.Immutable.ImmuneToMunitionsBoosting
                            || fg.InternalMunitionsBoostedAmount >= fg.UnitData.Immutable.MaximumPersonalMunitionsBoost
                            || fg.CloakingLevel == CloakingLevel.Full
                           )
                        continue;

                    // A range of 100000 or more is treated as unlimited, so the capacity limit and
                    // distance checks are skipped.
                    if (boostRange < 100000)
                    {
                        if (circularAreaUsed >= this.UnitData.MunitionsBoostCircularArea)
                            break;

                        if (!Mat.BasicRangeCheck(this.LocationCenter, fg.LocationCenter, this.UnitData.Immutable.MunitionsBoostRange))
                            continue;
                        if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, fg.LocationCenter, boostRange) > boostRange)
                            continue;
                    }

                    // A unit already boosted by at least this booster's amount is left as it is.
                    if (fg.InternalMunitionsBoostedAmount >= this.UnitData.Immutable.MunitionsBoostAmount)
                        continue;
                    // If another booster still lists this unit, it is taken from that booster and
                    // its amount reset, so it ends with exactly this booster's amount. If the old
                    // booster no longer lists it, the new amount is added to what the unit already
                    // has.
                    if (fg.LastMunitionsBoostedBy != null && fg.LastMunitionsBoostedBy.MunitionsBoostObjects != null)
                    {
                        if (fg.LastMunitionsBoostedBy.MunitionsBoostObjects.Contains(fg))
                        {
                            fg.LastMunitionsBoostedBy.MunitionsBoostObjects.Remove(fg);
                            fg.InternalMunitionsBoostedAmount = Mat.Zero;
                        }
                    }

                    this.MunitionsBoostObjects.Add(fg);
                    fg.LastMunitionsBoostedBy = this;
                    fg.InternalMunitionsBoostedAmount += this.UnitData.Immutable.MunitionsBoostAmount;
                    circularAreaUsed += fg.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                }
            }
        }

        return friendlyInCluster;
    }
    #endregion
    #endregion
}
