/*
 * Builds the contents of one purchase category. InitializeType takes this object's Type and, for
 * an AI that has core logic, may swap it for a higher tier. One large switch then sets the display
 * text and Group, and registers the buildable object types through AddSubType or the CtorHelper
 * and Helper_ methods. Which entries are added depends on settings read from Game.Instance.Options
 * and on per-AI values such as AIData and AIDifficulty. Weights are computed before the switch
 * because many cases pass them as AddSubType's second argument. The method ends by making sure
 * SubCategories is never left null.
 */
#pragma warning disable 0162

using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Buy
{
    /// <summary>
    /// Reads Type, IsForAI, AIData, AIDifficulty, PlayerNumber and IsForAIReinforcements once each,
    /// so they must hold their final values before this runs. Most branches use Language.Current
    /// and Game.Instance.Options without null checks, so both must already be set up. The method
    /// only adds to the category and clears nothing. Calling it twice on one object would therefore
    /// make every AddSubType call a second time and overwrite the strings with the same values.
    /// </summary>
    void InitializeType()
    {
        // Six fixed weights rising in steps of one from 1 to 6. Only the AstroTrains cases read
        // them, as the second AddSubType argument. For example, AstroTrainsX gives
        // AstroTrain_ArmorBooster weighting_sevenElements (6) and AstroTrain_Nuclear
        // weighting_twoElements (1). Because every AstroTrains tier reads these same locals,
        // changing one value here changes that weight in all ten tiers at once.
        int weighting_twoElements = 1;
        // Value 2, passed to the EMP and AntiSupply trains, which appear from AstroTrainsVI and
        // AstroTrainsVII onward.
        int weighting_threeElements = 2;
        // Value 3, passed to the radar jammer, anti-forcefield and armor inhibitor trains.
        int weighting_fourElements = 3;
        // Value 4, used only for AstroTrain_AntiGravity from tier VI onward.
        int weighting_fiveElements = 4;
        // Value 5, used for the Gravity, Widow and AntiTractor trains. It is also the weight of
        // every Booster and Regenerator train that the index-1 expansion flag adds.
        int weighting_sixElements = 5;
        // Value 6, the highest of the six. It goes to the trains present in most tiers, such as
        // ArmorBooster, AttackBooster, Repair, Shield, Tachyon and Tractor.
        int weighting_sevenElements = 6;

        // Base multiplier for every entry in the AIGuardians, DireGuardians and
        // MainCombatGuardians cases. Nothing in this method changes it, so those entries get
        // weight 1. Entries that also multiply by artilleryWeighting get 1 * artilleryWeighting
        // instead.
        int generalVehicleAggressionWeighting = 1;

        // Starts at 1, so categories built for a player, or for an AI without AIData, get neutral
        // weights. It becomes 5 only when AIData exists and PrefersArtilleryUnits is true. It then
        // scales the Dreadnought entries and the sniper, artillery and spire-implosion guardians.
        // Example: AIGuardianSniper goes from weight 1 to 1 * 5 = 5.
        int artilleryWeighting = 1;
        // The two tests are nested rather than joined. PrefersArtilleryUnits is therefore read
        // only after AIData has been found non-null.
        if (AIData != null)
            if (AIData.PrefersArtilleryUnits)
                artilleryWeighting = 5;

        // Same pattern as the artillery weight: 1 unless AIData exists and
        // PrefersForcefieldImmuneUnits is true, then 5. Only the StarshipI to StarshipCore cases
        // use it, on the Dreadnought and AIRaidStarship lines. With both preferences set, a
        // Dreadnought entry gets 5 * 5 = 25. With only this one set, it gets 1 * 5 = 5.
        int shieldPreferenceWeightBonus = 1;
        if (AIData != null)
            if (AIData.PrefersForcefieldImmuneUnits)
                shieldPreferenceWeightBonus = 5;

        // AIDifficulty is copied so that the fallback below does not write back to the field. A
        // value of zero or less becomes 10. That is above both thresholds used later (7 and 8), so
        // a category with no difficulty set gets every difficulty-gated entry. AIDifficulty 7 gets
        // AIGuardianEMP and AIGuardianWarpGate but not AIGuardianSelfDestruction.
        FInt difficulty = AIDifficulty;
        if (difficulty <= Mat.Zero)
            difficulty = 10;

        // Everything after this point reads localType, never Type. The AI remap below can
        // therefore redirect the category without changing the stored Type. The remapped value
        // also feeds every key built from it, such as "D" + localType, and every later test like
        // localType == BuyCategory.ThiefI.
        BuyCategory localType = Type;
        // The remap applies only when all three conditions hold: the category is for an AI, AIData
        // is present, and AIData.GetsTheCoreLogic is true. Player categories and AIs without that
        // flag keep their own tier.
        if (IsForAI == true)
        {
            if (AIData != null)
            {
                if (AIData.GetsTheCoreLogic)
                {
                    // Each group of lower tiers collapses into one top category. For example,
                    // StarshipII becomes StarshipCore and AIMadBomberStarshipsIII becomes
                    // AIMadBomberStarshipsV. Values with no case in this inner switch keep their
                    // own value, including the AstroTrains, AIGuardians, AIGuardPosts and Zenith
                    // tiers. Adding a new tiered category here changes what every core-logic AI
                    // buys from it.
                    switch (localType)
                    {
                        // The four plain tiers become Core. The Core case later calls
                        // CtorHelperAddSpaceDockTypesForMarks with 5, 5 and the Starship flag set.
                        case BuyCategory.I:
                        case BuyCategory.II:
                        case BuyCategory.III:
                        case BuyCategory.IV:
                            {
                                localType = BuyCategory.Core;
                                break;
                            }
                        // The Explosive, Parasite, Bomber, Stealth and Thief tiers also collapse
                        // into Core, not into a top tier of their own kind. After this remap, the
                        // ThiefI to ThiefIV branches are never reached for such an AI. Their
                        // EtherJet and SpireTractorPlatform additions are therefore skipped, and
                        // the AI gets the Core list instead.
                        case BuyCategory.ExplosiveI:
                        case BuyCategory.ExplosiveII:
                        case BuyCategory.ExplosiveIII:
                        case BuyCategory.ExplosiveIV:
                        case BuyCategory.ParasiteI:
                        case BuyCategory.ParasiteII:
                        case BuyCategory.ParasiteIII:
                        case BuyCategory.ParasiteIV:
                        case BuyCategory.BomberI:
                        case BuyCategory.BomberII:
                        case BuyCategory.BomberIII:
                        case BuyCategory.BomberIV:
                        case BuyCategory.StealthI:
                        case BuyCategory.StealthII:
                        case BuyCategory.StealthIII:
                        case BuyCategory.StealthIV:
                        case BuyCategory.ThiefI:
                        case BuyCategory.ThiefII:
                        case BuyCategory.ThiefIII:
                        case BuyCategory.ThiefIV:
                            {
                                localType = BuyCategory.Core;
                                break;
                            }
                        // The starship tiers go to StarshipCore. It is the only starship tier that
                        // can add CoreStarship, and only when AIData.IsHarder is true.
                        case BuyCategory.StarshipI:
                        case BuyCategory.StarshipII:
                        case BuyCategory.StarshipIII:
                        case BuyCategory.StarshipIV:
                            {
                                localType = BuyCategory.StarshipCore;
                                break;
                            }
                        case BuyCategory.AIMadBomberStarshipsI:
                        case BuyCategory.AIMadBomberStarshipsII:
                        case BuyCategory.AIMadBomberStarshipsIII:
                        case BuyCategory.AIMadBomberStarshipsIV:
                            {
                                localType = BuyCategory.AIMadBomberStarshipsV;
                                break;
                            }
                        case BuyCategory.AIExtremeRaiderStarshipsI:
                        case BuyCategory.AIExtremeRaiderStarshipsII:
                        case BuyCategory.AIExtremeRaiderStarshipsIII:
                        case BuyCategory.AIExtremeRaiderStarshipsIV:
                            {
                                localType = BuyCategory.AIExtremeRaiderStarshipsV;
                                break;
                            }
                        // Both wormhole defense tiers become WormholeDefenseCore. That case uses
                        // StealthTachyonBeamEmitter instead of TachyonBeamEmitter, and
                        // TractorBeamTurretIII.
                        case BuyCategory.WormholeDefenseI:
                        case BuyCategory.WormholeDefenseII:
                            {
                                localType = BuyCategory.WormholeDefenseCore;
                                break;
                            }
                    }
                }
            }
        }

        // Main dispatch. Each case sets up one category. A value with no case here adds nothing
        // and sets no strings, leaving only the SubCategories fallback at the end. Most cases read
        // ButtonText, Name and Description from Language.Current with keys prefixed B, N and D,
        // then set Group, then register entries. Cases that skip the strings leave those fields as
        // they were before the call.
        switch (localType)
        {
            case BuyCategory.I:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(1, 1, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.II:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(2, 2, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.III:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(3, 3, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.IV:
                {
                    // Group "__Unused" is also used by IthruI to IthruIV. Anything that sorts or
                    // filters by Group treats all five categories alike.
                    this.ButtonText = Language.Current.GetValue("BMarkIV");
                    this.Name = Language.Current.GetValue("NMarkIV");
                    this.Description = Language.Current.GetValue("DMarkIV");
                    this.Group = "__Unused";

                    this.CtorHelperAddSpaceDockTypesForMarks(4, 4, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            // Economy category. The entries are mostly unconditional. Engineer drone III and the
            // cleanup pair depend on cloaking, and the survey ship depends on an expansion flag
            // and a faction slot.
            case BuyCategory.Economy:
                {
                    this.ButtonText = Language.Current.GetValue("BEconomic");
                    this.Name = Language.Current.GetValue("NEconomic");
                    this.Description = Language.Current.GetValue("DEconomic");
                    this.Group = "Command";

                    // Both lower engineer drones are always offered. The third tier is added only
                    // when cloaking is enabled.
                    this.AddSubType(ForegroundObjectType.EngineerDrone);
                    this.AddSubType(ForegroundObjectType.EngineerDroneII);

                    if (Game.Instance.Options.HasCloaking == true)
                    {
                        this.AddSubType(ForegroundObjectType.EngineerDroneIII);
                    }

                    // The three metal harvester tiers and the two science labs have no option
                    // checks. Every Economy category contains them.
                    this.AddSubType(ForegroundObjectType.MetalHarvester);
                    this.AddSubType(ForegroundObjectType.MetalHarvesterII);
                    this.AddSubType(ForegroundObjectType.MetalHarvesterIII);

                    this.AddSubType(ForegroundObjectType.ScienceLab);
                    this.AddSubType(ForegroundObjectType.ScienceLabII);

                    this.AddSubType(ForegroundObjectType.Hacker);

                    // SurveyShip needs the expansion flag at index 3 and a count of at least 1 in
                    // AIMinorFactions slot 10. The nested ifs make both conditions required.
                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[10] >= 1)
                        {
                            this.AddSubType(ForegroundObjectType.SurveyShip);
                        }
                    }

                    this.AddSubType(ForegroundObjectType.EnergyCollector);
                    this.AddSubType(ForegroundObjectType.MatterConverter);

                    // The if/else always adds exactly one pair. With cloaking on, the pair is
                    // CleanupDrone and MineLayer. With cloaking off, it is the NonCloaked cleanup
                    // drone and remains rebuilder. The two pairs never appear together.
                    if (Game.Instance.Options.HasCloaking == true)
                    {
                        this.AddSubType(ForegroundObjectType.CleanupDrone);
                        this.AddSubType(ForegroundObjectType.MineLayer);
                    }
                    else
                    {
                        this.AddSubType(ForegroundObjectType.CleanupDroneNonCloaked);
                        this.AddSubType(ForegroundObjectType.RemainsRebuilderNonCloaked);
                    }

                    break;
                }
            // Constructors category. The multiplanet, starship and faction-slot settings each
            // remove or add specific constructors.
            case BuyCategory.Constructors:
                {
                    this.ButtonText = Language.Current.GetValue("BConstructor");
                    this.Name = Language.Current.GetValue("NConstructor");
                    this.Description = Language.Current.GetValue("DConstructor");
                    this.Group = "Command";

                    // When IsSimpleMultiplanet is true, ColonyShip, both mercenary space docks and
                    // both missile silos are left out. SpaceDock, its warp-gate variant,
                    // MobileBuilder and the two warp-gate factory and fabricator entries remain.
                    // Starship constructors are still added when HasStarships is set.
                    if (Game.Instance.Options.Campaign.IsSimpleMultiplanet == false)
                        this.AddSubType(ForegroundObjectType.ColonyShip);
                    // SpaceDock and its intragalactic warp-gate variant are added in every
                    // configuration.
                    this.AddSubType(ForegroundObjectType.SpaceDock);
                    this.AddSubType(ForegroundObjectType.IntragalacticWarpGateSpaceDock);

                    if (Game.Instance.Options.Campaign.IsSimpleMultiplanet == false)
                    {
                        this.AddSubType(ForegroundObjectType.MercenarySpaceDock);
                        this.AddSubType(ForegroundObjectType.IntragalacticWarpGateMercenarySpaceDock);
                    }

                    // The starship constructor pair depends only on HasStarships, not on the
                    // multiplanet setting.
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.StarshipConstructor);
                        this.AddSubType(ForegroundObjectType.IntragalacticWarpGateStarshipConstructor);
                    }

                    // The missile silo pair uses the same multiplanet test as the colony ship and
                    // mercenary docks above.
                    if (Game.Instance.Options.Campaign.IsSimpleMultiplanet == false)
                    {
                        this.AddSubType(ForegroundObjectType.MissileSilo);
                        this.AddSubType(ForegroundObjectType.IntragalacticWarpGateMissileSilo);
                    }

                    this.AddSubType(ForegroundObjectType.MobileBuilder);

                    // SpireMiningShip needs the index-3 expansion flag and a value of 1 or more in
                    // any of AIMinorFactions slots 15, 16 or 17. The same three-slot test gates
                    // the spire mining enclosures in the asteroid cases further down.
                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            this.AddSubType(ForegroundObjectType.SpireMiningShip);
                        }
                    }

                    // The warp-gate advanced factory and fabricator are added unconditionally,
                    // after every gated entry.
                    this.AddSubType(ForegroundObjectType.IntragalacticWarpGateAdvancedFactory);
                    this.AddSubType(ForegroundObjectType.IntragalacticWarpGateFabricator);
                    
                    break;
                }
            // Defense category, ordered as detection and support first, then deterrents, then
            // heavy defenses. Each later group has its own option gate.
            case BuyCategory.Defense:
                {
                    this.ButtonText = Language.Current.GetValue("BDefense");
                    this.Name = Language.Current.GetValue("NDefense");
                    this.Description = Language.Current.GetValue("DDefense");
                    this.Group = "Command";

                    // Defense - Detect && Detain
                    this.AddSubType(ForegroundObjectType.Sensor);
                    // These six support units follow the Sensor and have no option checks.
                    this.AddSubType(ForegroundObjectType.MobileRallyPost);
                    this.AddSubType(ForegroundObjectType.RedirectorRallyPost);
                    this.AddSubType(ForegroundObjectType.TransportShip);
                    this.AddSubType(ForegroundObjectType.TransportShipII);
                    this.AddSubType(ForegroundObjectType.MobileRepairStation);
                    this.AddSubType(ForegroundObjectType.HarvesterExoShield);

                    // Each of these two flags adds at most one unit. Index 1 adds the space-time
                    // manipulator and index 2 adds the regeneration chamber. The two checks are
                    // independent.
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithSpaceTimeManipulator);
                    }

                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        this.AddSubType(ForegroundObjectType.NeinzulRegenerationChamber);
                    }

                    // Deterrent
                    if (Game.Instance.Options.HasCloaking == true)
                    {
                        // Tachyon drones and decloakers depend on cloaking. The mines are nested
                        // inside the same block, so with cloaking off no mine is added even when
                        // HasMines is true.
                        this.AddSubType(ForegroundObjectType.TachyonDrone);
                        this.AddSubType(ForegroundObjectType.Decloaker);

                        // Mine types need HasMines as well as cloaking. AreaMine and EMPMine also
                        // need the index-1 expansion flag. The Mines case further down applies the
                        // same three tests in the same order.
                        if (Game.Instance.Options.HasMines == true)
                        {
                            this.AddSubType(ForegroundObjectType.Mine);

                            if (Game.Instance.Options.EnabledExpansions[1] == true)
                            {
                                this.AddSubType(ForegroundObjectType.AreaMine);
                                this.AddSubType(ForegroundObjectType.EMPMine);
                            }
                        }
                    }

                    // Every force field and fortress in this category depends on HasHeavyDefense.
                    // With it off, the category offers only the detection, transport, repair and
                    // deterrent units above.
                    if (Game.Instance.Options.HasHeavyDefense == true)
                    {
                        this.AddSubType(ForegroundObjectType.LightForceFieldGenerator);
                        this.AddSubType(ForegroundObjectType.ForceFieldGenerator);
                        this.AddSubType(ForegroundObjectType.MobileForceFieldGenerator);

                        // The hardened generators come in three tiers, added alongside the light,
                        // normal and mobile generators above.
                        this.AddSubType(ForegroundObjectType.HardenedForceFieldGenerator);
                        this.AddSubType(ForegroundObjectType.HardenedForceFieldGeneratorII);
                        this.AddSubType(ForegroundObjectType.HardenedForceFieldGeneratorIII);

                        this.AddSubType(ForegroundObjectType.Fortress);
                        this.AddSubType(ForegroundObjectType.FortressII);
                        this.AddSubType(ForegroundObjectType.FlyingFortress);

                        // The four modular fortresses are added as a set under the index-4
                        // expansion flag. In call order they come between FlyingFortress and
                        // MiniFortress.
                        if (Game.Instance.Options.EnabledExpansions[4] == true)
                        {
                            this.AddSubType(ForegroundObjectType.ModularHumanFortress);
                            this.AddSubType(ForegroundObjectType.ModularNeinzulFortress);
                            this.AddSubType(ForegroundObjectType.ModularSpireFortress);
                            this.AddSubType(ForegroundObjectType.ModularZenithFortress);
                        }

                        this.AddSubType(ForegroundObjectType.MiniFortress);
                    }

                    break;
                }
            // Turret category. Its strings and Group are always set, but every entry sits inside
            // HasTurrets.
            case BuyCategory.Turret:
                {
                    this.ButtonText = Language.Current.GetValue("BTurret");
                    this.Name = Language.Current.GetValue("NTurret");
                    this.Description = Language.Current.GetValue("DTurret");
                    this.Group = "Command";

                    // All turrets sit inside this test, including the counter and gravitational
                    // turrets. With turrets off, this category has strings and Group but no
                    // entries.
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        // Each weapon family is added as four tiers in a row. Changing the order
                        // of these calls changes the order in which AddSubType receives them.
                        this.AddSubType(ForegroundObjectType.Turret);
                        this.AddSubType(ForegroundObjectType.TurretII);
                        this.AddSubType(ForegroundObjectType.TurretIII);
                        this.AddSubType(ForegroundObjectType.TurretIV);

                        this.AddSubType(ForegroundObjectType.LazerTurret);
                        this.AddSubType(ForegroundObjectType.LazerTurretII);
                        this.AddSubType(ForegroundObjectType.LazerTurretIII);
                        this.AddSubType(ForegroundObjectType.LaserTurretIV);

                        this.AddSubType(ForegroundObjectType.MLRSTurret);
                        this.AddSubType(ForegroundObjectType.MLRSTurretII);
                        this.AddSubType(ForegroundObjectType.MLRSTurretIII);
                        this.AddSubType(ForegroundObjectType.MLRSTurretIV);

                        this.AddSubType(ForegroundObjectType.MissileTurret);
                        this.AddSubType(ForegroundObjectType.MissileTurretII);
                        this.AddSubType(ForegroundObjectType.MissileTurretIII);
                        this.AddSubType(ForegroundObjectType.MissileTurretIV);

                        this.AddSubType(ForegroundObjectType.FlakTurret);
                        this.AddSubType(ForegroundObjectType.FlakTurretII);
                        this.AddSubType(ForegroundObjectType.FlakTurretIII);
                        this.AddSubType(ForegroundObjectType.FlakTurretIV);

                        this.AddSubType(ForegroundObjectType.LightningTurret);
                        this.AddSubType(ForegroundObjectType.LightningTurretII);
                        this.AddSubType(ForegroundObjectType.LightningTurretIII);
                        this.AddSubType(ForegroundObjectType.LightningTurretIV);

                        this.AddSubType(ForegroundObjectType.HeavyBeamTurret);
                        this.AddSubType(ForegroundObjectType.HeavyBeamTurretII);
                        this.AddSubType(ForegroundObjectType.HeavyBeamTurretIII);
                        this.AddSubType(ForegroundObjectType.HeavyBeamTurretIV);

                        this.AddSubType(ForegroundObjectType.SniperTurret);
                        this.AddSubType(ForegroundObjectType.SniperTurretII);
                        this.AddSubType(ForegroundObjectType.SniperTurretIII);
                        this.AddSubType(ForegroundObjectType.SniperTurretIV);

                        this.AddSubType(ForegroundObjectType.SpiderTurret);
                        this.AddSubType(ForegroundObjectType.SpiderTurretII);
                        this.AddSubType(ForegroundObjectType.SpiderTurretIII);
                        this.AddSubType(ForegroundObjectType.SpiderTurretIV);

                        // The three counter turrets come in a single tier each, unlike the
                        // four-tier families above.
                        this.AddSubType(ForegroundObjectType.CounterSniperTurret);
                        this.AddSubType(ForegroundObjectType.CounterNegativeEnergyTurret);
                        this.AddSubType(ForegroundObjectType.CounterMissileTurret);

                        // Tractor turrets need HasTractorBeams and the tachyon emitters below need
                        // HasCloaking. Both checks are nested inside HasTurrets.
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.TractorBeamTurret);
                            this.AddSubType(ForegroundObjectType.TractorBeamTurretII);
                            this.AddSubType(ForegroundObjectType.TractorBeamTurretIII);
                        }

                        // The gravitational turrets have no check beyond HasTurrets.
                        this.AddSubType(ForegroundObjectType.GravitationalTurret);
                        this.AddSubType(ForegroundObjectType.GravitationalTurretII);
                        this.AddSubType(ForegroundObjectType.GravitationalTurretIII);

                        if (Game.Instance.Options.HasCloaking == true)
                        {
                            this.AddSubType(ForegroundObjectType.TachyonBeamEmitter);
                            this.AddSubType(ForegroundObjectType.StealthTachyonBeamEmitter);
                        }
                    }

                    break;
                }
            // Core turret category. Its entries are hidden unless the team holds a core turret
            // controller or has hacked one of the listed controllers.
            case BuyCategory.CoreTurret:
                {
                    // The category is flagged to appear only when the team holds a core turret
                    // controller. A new list then names eight controllers whose hacking also
                    // reveals it. The list is created fresh on every call, so any list set earlier
                    // on this object is replaced.
                    this.OnlyShowsIfAnyCoreTurretControllerHeldByTeam = true;
                    this.AlsoShowsIfAnyOfTheseFabsHacked = new List<ForegroundObjectType>();
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreNeedlerTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreLaserTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreMLRSTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreMissileTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreSniperTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreSpiderTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreLightningTurretController);
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreFlakTurretController);

                    this.ButtonText = Language.Current.GetValue("BCoreTurret");
                    this.Name = Language.Current.GetValue("NCoreTurret");
                    this.Description = Language.Current.GetValue("DCoreTurret");
                    this.Group = "Command";

                    // Entries need both HasTurrets and the index-5 expansion flag. Without them
                    // the category keeps its visibility settings and strings but has no entries.
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        if (Game.Instance.Options.EnabledExpansions[5] == true)
                        {
                            this.AddSubType(ForegroundObjectType.CoreTurret);
                            this.AddSubType(ForegroundObjectType.CoreLaserTurret);
                            this.AddSubType(ForegroundObjectType.CoreMLRSTurret);
                            this.AddSubType(ForegroundObjectType.CoreMissileTurret);
                            this.AddSubType(ForegroundObjectType.CoreSniperTurret);
                            this.AddSubType(ForegroundObjectType.CoreSpiderTurret);
                            this.AddSubType(ForegroundObjectType.CoreFlakTurret);
                            this.AddSubType(ForegroundObjectType.CoreLightningTurret);
                        }
                    }

                    break;
                }
            // Command and CommandBuildingCommand share the station list but differ in description
            // key and Group.
            case BuyCategory.Command:
            case BuyCategory.CommandBuildingCommand:
                {
                    this.ButtonText = Language.Current.GetValue("BCommand");
                    this.Name = Language.Current.GetValue("NCommand");
                    // Description is looked up by the enum name of localType, giving "DCommand" or
                    // "DCommandBuildingCommand". The button text and name keys are shared.
                    // Concatenating an enum with a string uses its member name, so renaming either
                    // member changes which key is looked up.
                    this.Description = Language.Current.GetValue("D" + localType);
                    this.Group = localType == BuyCategory.Command ? "Colony" : "Command"; // hack to get the correct order

                    // Both cases register the same ten orbital command station types, with no
                    // option checks.
                    this.AddSubType(ForegroundObjectType.OrbitalCommandStation);
                    this.AddSubType(ForegroundObjectType.OrbitalCommandStationII);
                    this.AddSubType(ForegroundObjectType.OrbitalCommandStationIII);
                    this.AddSubType(ForegroundObjectType.MilitaryOrbitalCommandStation);
                    this.AddSubType(ForegroundObjectType.MilitaryOrbitalCommandStationII);
                    this.AddSubType(ForegroundObjectType.MilitaryOrbitalCommandStationIII);
                    this.AddSubType(ForegroundObjectType.LogisticalOrbitalCommandStation);
                    this.AddSubType(ForegroundObjectType.LogisticalOrbitalCommandStationII);
                    this.AddSubType(ForegroundObjectType.LogisticalOrbitalCommandStationIII);
                    this.AddSubType(ForegroundObjectType.OrbitalCommandStationWarpJammer);

                    break;
                }
            // Omnipotent category, holding a long fixed list of units.
            case BuyCategory.Omnipotent:
                {
                    // These strings are literals, not Language.Current lookups, so they never
                    // change with the current language. No option, expansion or AIData check
                    // guards any entry in this case.
                    this.ButtonText = "OMNI";
                    this.Name = "Omni";
                    this.Description = "Debugging";
                    this.Group = "Command";

                    // The starship list covers several families and tiers, including CoreStarship,
                    // which other cases add only under AIData.IsHarder.
                    this.AddSubType(ForegroundObjectType.ScoutStarship);
                    this.AddSubType(ForegroundObjectType.LightStarship);
                    this.AddSubType(ForegroundObjectType.Flagship);
                    this.AddSubType(ForegroundObjectType.ZinthStarship);
                    this.AddSubType(ForegroundObjectType.SpireStarship);
                    this.AddSubType(ForegroundObjectType.RaidStarship);
                    this.AddSubType(ForegroundObjectType.LeechStarship);
                    this.AddSubType(ForegroundObjectType.LeechStarshipII);
                    this.AddSubType(ForegroundObjectType.CloakerStarship);
                    this.AddSubType(ForegroundObjectType.CloakerStarshipII);
                    this.AddSubType(ForegroundObjectType.CloakerStarshipIII);
                    this.AddSubType(ForegroundObjectType.Dreadnought);
                    this.AddSubType(ForegroundObjectType.DreadnoughtII);
                    this.AddSubType(ForegroundObjectType.DreadnoughtIII);
                    this.AddSubType(ForegroundObjectType.CoreStarship);
                    this.AddSubType(ForegroundObjectType.WarbirdStarship);
                    this.AddSubType(ForegroundObjectType.BeamStarship);

                    // Fighter is passed four times in a row here, and again after many of the unit
                    // families below. The repeats are part of the list as written; removing one
                    // changes how many times AddSubType receives Fighter.
                    this.AddSubType(ForegroundObjectType.Fighter);
                    this.AddSubType(ForegroundObjectType.Fighter);
                    this.AddSubType(ForegroundObjectType.Fighter);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.FighterII);
                    this.AddSubType(ForegroundObjectType.FighterIII);
                    this.AddSubType(ForegroundObjectType.FighterIV);
                    this.AddSubType(ForegroundObjectType.CoreFighter);

                    this.AddSubType(ForegroundObjectType.Bomber);
                    this.AddSubType(ForegroundObjectType.BomberII);
                    this.AddSubType(ForegroundObjectType.BomberIII);
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.CoreBomber);

                    this.AddSubType(ForegroundObjectType.MissileShip);
                    this.AddSubType(ForegroundObjectType.MissileShipII);

                    this.AddSubType(ForegroundObjectType.Cruiser);
                    this.AddSubType(ForegroundObjectType.CruiserIV);
                    this.AddSubType(ForegroundObjectType.CoreBattleCruiser);
                    this.AddSubType(ForegroundObjectType.ZenithMirror);
                    this.AddSubType(ForegroundObjectType.ZenithMirrorII);
                    this.AddSubType(ForegroundObjectType.ZenithMirrorIII);
                    this.AddSubType(ForegroundObjectType.ZenithMirrorIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithMirror);

                    this.AddSubType(ForegroundObjectType.ZenithElectricBomber);
                    this.AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                    this.AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                    this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithElectricBomber);

                    this.AddSubType(ForegroundObjectType.SentinelFrigate);
                    this.AddSubType(ForegroundObjectType.SentinelFrigateII);
                    this.AddSubType(ForegroundObjectType.SentinelFrigateIII);
                    this.AddSubType(ForegroundObjectType.SentinelFrigateIV);
                    this.AddSubType(ForegroundObjectType.CoreSentinelFrigate);

                    this.AddSubType(ForegroundObjectType.ZenithParalyzer);
                    this.AddSubType(ForegroundObjectType.ZenithParalyzerII);
                    this.AddSubType(ForegroundObjectType.ZenithParalyzerIII);
                    this.AddSubType(ForegroundObjectType.ZenithParalyzerIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithParalyzer);

                    this.AddSubType(ForegroundObjectType.ZenithChameleon);
                    this.AddSubType(ForegroundObjectType.ZenithChameleonII);
                    this.AddSubType(ForegroundObjectType.ZenithChameleonIII);
                    this.AddSubType(ForegroundObjectType.ZenithChameleonIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithChameleon);

                    this.AddSubType(ForegroundObjectType.ZenithBeamFrigate);
                    this.AddSubType(ForegroundObjectType.ZenithBeamFrigateII);
                    this.AddSubType(ForegroundObjectType.ZenithBeamFrigateIII);
                    this.AddSubType(ForegroundObjectType.ZenithBeamFrigateIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithBeamFrigate);

                    this.AddSubType(ForegroundObjectType.ZenithViralShredder);
                    this.AddSubType(ForegroundObjectType.ZenithViralShredderII);
                    this.AddSubType(ForegroundObjectType.ZenithViralShredderIII);
                    this.AddSubType(ForegroundObjectType.ZenithViralShredderIV);

                    // Fighter appears again between families throughout the rest of this case,
                    // usually where a family has no core variant.
                    this.AddSubType(ForegroundObjectType.Fighter);
                    this.AddSubType(ForegroundObjectType.ImpulseReactionEmitter);
                    this.AddSubType(ForegroundObjectType.ImpulseReactionEmitterII);
                    this.AddSubType(ForegroundObjectType.ImpulseReactionEmitterIII);
                    this.AddSubType(ForegroundObjectType.ImpulseReactionEmitterIV);
                    this.AddSubType(ForegroundObjectType.CoreImpulseReactionEmitter);
                    this.AddSubType(ForegroundObjectType.AcidSprayer);
                    this.AddSubType(ForegroundObjectType.AcidSprayerII);
                    this.AddSubType(ForegroundObjectType.AcidSprayerIII);
                    this.AddSubType(ForegroundObjectType.AcidSprayerIV);
                    this.AddSubType(ForegroundObjectType.CoreAcidSprayer);
                    this.AddSubType(ForegroundObjectType.ShieldBooster);
                    this.AddSubType(ForegroundObjectType.ShieldBoosterII);
                    this.AddSubType(ForegroundObjectType.ShieldBoosterIII);
                    this.AddSubType(ForegroundObjectType.ShieldBoosterIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.ZenithPolarizer);
                    this.AddSubType(ForegroundObjectType.ZenithPolarizerII);
                    this.AddSubType(ForegroundObjectType.ZenithPolarizerIII);
                    this.AddSubType(ForegroundObjectType.ZenithPolarizerIV);
                    this.AddSubType(ForegroundObjectType.CoreZenithPolarizer);

                    this.AddSubType(ForegroundObjectType.ZenithAutoBomb);
                    this.AddSubType(ForegroundObjectType.ZenithAutoBombII);
                    this.AddSubType(ForegroundObjectType.ZenithAutoBombIII);
                    this.AddSubType(ForegroundObjectType.ZenithAutoBombIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.GrenadeLauncher);
                    this.AddSubType(ForegroundObjectType.GrenadeLauncherII);
                    this.AddSubType(ForegroundObjectType.GrenadeLauncherIII);
                    this.AddSubType(ForegroundObjectType.GrenadeLauncherIV);
                    this.AddSubType(ForegroundObjectType.CoreGrenadeLauncher);

                    this.AddSubType(ForegroundObjectType.AntiArmorShip);
                    this.AddSubType(ForegroundObjectType.AntiArmorShipII);
                    this.AddSubType(ForegroundObjectType.AntiArmorShipIII);
                    this.AddSubType(ForegroundObjectType.AntiArmorShipIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.ArmorShip);
                    this.AddSubType(ForegroundObjectType.ArmorShipII);
                    this.AddSubType(ForegroundObjectType.ArmorShipIII);
                    this.AddSubType(ForegroundObjectType.ArmorShipIV);
                    this.AddSubType(ForegroundObjectType.CoreArmorShip);

                    this.AddSubType(ForegroundObjectType.AutocannonMinipod);
                    this.AddSubType(ForegroundObjectType.AutocannonMinipodII);
                    this.AddSubType(ForegroundObjectType.AutocannonMinipodIII);
                    this.AddSubType(ForegroundObjectType.AutocannonMinipodIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.BulletproofFighter);
                    this.AddSubType(ForegroundObjectType.BulletproofFighterII);
                    this.AddSubType(ForegroundObjectType.BulletproofFighterIII);
                    this.AddSubType(ForegroundObjectType.BulletproofFighterIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.DeflectorDrone);
                    this.AddSubType(ForegroundObjectType.DeflectorDroneII);
                    this.AddSubType(ForegroundObjectType.DeflectorDroneIII);
                    this.AddSubType(ForegroundObjectType.DeflectorDroneIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.ElectricShuttle);
                    this.AddSubType(ForegroundObjectType.ElectricShuttleII);
                    this.AddSubType(ForegroundObjectType.ElectricShuttleIII);
                    this.AddSubType(ForegroundObjectType.ElectricShuttleIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.EtherJet);
                    this.AddSubType(ForegroundObjectType.EtherJetII);
                    this.AddSubType(ForegroundObjectType.EtherJetIII);
                    this.AddSubType(ForegroundObjectType.EtherJetIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.EyeBot);
                    this.AddSubType(ForegroundObjectType.EyeBotII);
                    this.AddSubType(ForegroundObjectType.EyeBotIII);
                    this.AddSubType(ForegroundObjectType.EyeBotIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.LazerGatling);
                    this.AddSubType(ForegroundObjectType.LazerGatlingII);
                    this.AddSubType(ForegroundObjectType.LazerGatlingIII);
                    this.AddSubType(ForegroundObjectType.LazerGatlingIV);
                    this.AddSubType(ForegroundObjectType.CoreDrone);

                    this.AddSubType(ForegroundObjectType.MicroFighter);
                    this.AddSubType(ForegroundObjectType.MicroFighterII);
                    this.AddSubType(ForegroundObjectType.MicroFighterIII);
                    this.AddSubType(ForegroundObjectType.MicroFighterIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.MLRS);
                    this.AddSubType(ForegroundObjectType.MLRSII);
                    this.AddSubType(ForegroundObjectType.MLRSIII);
                    this.AddSubType(ForegroundObjectType.MLRSIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.MunitionsBooster);
                    this.AddSubType(ForegroundObjectType.MunitionsBoosterII);
                    this.AddSubType(ForegroundObjectType.MunitionsBoosterIII);
                    this.AddSubType(ForegroundObjectType.MunitionsBoosterIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.Parasite);
                    this.AddSubType(ForegroundObjectType.ParasiteII);
                    this.AddSubType(ForegroundObjectType.ParasiteIII);
                    this.AddSubType(ForegroundObjectType.ParasiteIV);
                    this.AddSubType(ForegroundObjectType.CoreLeech);

                    this.AddSubType(ForegroundObjectType.Raider);
                    this.AddSubType(ForegroundObjectType.RaiderII);
                    this.AddSubType(ForegroundObjectType.RaiderIII);
                    this.AddSubType(ForegroundObjectType.RaiderIV);
                    this.AddSubType(ForegroundObjectType.CoreRaider);

                    this.AddSubType(ForegroundObjectType.Raptor);
                    this.AddSubType(ForegroundObjectType.RaptorII);
                    this.AddSubType(ForegroundObjectType.RaptorIII);
                    this.AddSubType(ForegroundObjectType.RaptorIV);
                    this.AddSubType(ForegroundObjectType.CorePredator);

                    this.AddSubType(ForegroundObjectType.ShieldBearer);
                    this.AddSubType(ForegroundObjectType.ShieldBearerII);
                    this.AddSubType(ForegroundObjectType.ShieldBearerIII);
                    this.AddSubType(ForegroundObjectType.ShieldBearerIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.Sniper);
                    this.AddSubType(ForegroundObjectType.SniperII);
                    this.AddSubType(ForegroundObjectType.SniperIII);
                    this.AddSubType(ForegroundObjectType.SniperIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.SpacePlane);
                    this.AddSubType(ForegroundObjectType.SpacePlaneII);
                    this.AddSubType(ForegroundObjectType.SpacePlaneIII);
                    this.AddSubType(ForegroundObjectType.SpacePlaneIV);
                    this.AddSubType(ForegroundObjectType.CoreAstroPlane);

                    this.AddSubType(ForegroundObjectType.Spider);
                    this.AddSubType(ForegroundObjectType.SpiderII);
                    this.AddSubType(ForegroundObjectType.SpiderIII);
                    this.AddSubType(ForegroundObjectType.SpiderIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.SpaceTank);
                    this.AddSubType(ForegroundObjectType.SpaceTankII);
                    this.AddSubType(ForegroundObjectType.SpaceTankIII);
                    this.AddSubType(ForegroundObjectType.SpaceTankIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.TeleportRaider);
                    this.AddSubType(ForegroundObjectType.TeleportRaiderII);
                    this.AddSubType(ForegroundObjectType.TeleportRaiderIII);
                    this.AddSubType(ForegroundObjectType.TeleportRaiderIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.TeleportBattleStation);
                    this.AddSubType(ForegroundObjectType.TeleportBattleStationII);
                    this.AddSubType(ForegroundObjectType.TeleportBattleStationIII);
                    this.AddSubType(ForegroundObjectType.TeleportBattleStationIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    this.AddSubType(ForegroundObjectType.VampireClaw);
                    this.AddSubType(ForegroundObjectType.VampireClawII);
                    this.AddSubType(ForegroundObjectType.VampireClawIII);
                    this.AddSubType(ForegroundObjectType.VampireClawIV);
                    this.AddSubType(ForegroundObjectType.CoreDemonHand);

                    this.AddSubType(ForegroundObjectType.VorticularCutlass);
                    this.AddSubType(ForegroundObjectType.VorticularCutlassII);
                    this.AddSubType(ForegroundObjectType.VorticularCutlassIII);
                    this.AddSubType(ForegroundObjectType.VorticularCutlassIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    // The five youngling families are listed back to back, each as four tiers plus
                    // a core variant.
                    this.AddSubType(ForegroundObjectType.YounglingCommando);
                    this.AddSubType(ForegroundObjectType.YounglingCommandoII);
                    this.AddSubType(ForegroundObjectType.YounglingCommandoIII);
                    this.AddSubType(ForegroundObjectType.YounglingCommandoIV);
                    this.AddSubType(ForegroundObjectType.CoreYounglingCommando);
                    this.AddSubType(ForegroundObjectType.YounglingTiger);
                    this.AddSubType(ForegroundObjectType.YounglingTigerII);
                    this.AddSubType(ForegroundObjectType.YounglingTigerIII);
                    this.AddSubType(ForegroundObjectType.YounglingTigerIV);
                    this.AddSubType(ForegroundObjectType.CoreYounglingTiger);
                    this.AddSubType(ForegroundObjectType.YounglingVulture);
                    this.AddSubType(ForegroundObjectType.YounglingVultureII);
                    this.AddSubType(ForegroundObjectType.YounglingVultureIII);
                    this.AddSubType(ForegroundObjectType.YounglingVultureIV);
                    this.AddSubType(ForegroundObjectType.CoreYounglingVulture);
                    this.AddSubType(ForegroundObjectType.YounglingWeasel);
                    this.AddSubType(ForegroundObjectType.YounglingWeaselII);
                    this.AddSubType(ForegroundObjectType.YounglingWeaselIII);
                    this.AddSubType(ForegroundObjectType.YounglingWeaselIV);
                    this.AddSubType(ForegroundObjectType.CoreYounglingWeasel);
                    this.AddSubType(ForegroundObjectType.YounglingNanoswarm);
                    this.AddSubType(ForegroundObjectType.YounglingNanoswarmII);
                    this.AddSubType(ForegroundObjectType.YounglingNanoswarmIII);
                    this.AddSubType(ForegroundObjectType.YounglingNanoswarmIV);
                    this.AddSubType(ForegroundObjectType.CoreYounglingNanoswarm);

                    this.AddSubType(ForegroundObjectType.NeinzulEnclaveStarship);
                    this.AddSubType(ForegroundObjectType.NeinzulEnclaveStarshipII);
                    this.AddSubType(ForegroundObjectType.NeinzulEnclaveStarshipIII);
                    this.AddSubType(ForegroundObjectType.NeinzulEnclaveStarshipIV);
                    this.AddSubType(ForegroundObjectType.Fighter);

                    break;
                }
            // Marks 1 to 5 with ShipType.None. RiotStarship, SpireCorvette and ProtectorStarship
            // use the same range with their own ShipType. AdvancedStarshipConstructor and the IV
            // variants use 4 to 4 instead.
            case BuyCategory.Starship:
                {
                    this.ButtonText = Language.Current.GetValue("BStarship");
                    this.Name = Language.Current.GetValue("NStarship");
                    this.Description = Language.Current.GetValue("DStarship");
                    this.Group = "Starship";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(1, 5, ShipType.None);

                    break;
                }
            // Group AdvancedStarshipConstructor is shared with SpireCorvetteIV and
            // ProtectorStarshipIV, which also pass 4, 4 to the same helper.
            case BuyCategory.AdvancedStarshipConstructor:
                {
                    this.ButtonText = Language.Current.GetValue("BAdvancedStarshipConstructor");
                    this.Name = Language.Current.GetValue("NAdvancedStarshipConstructor");
                    this.Description = Language.Current.GetValue("DAdvancedStarshipConstructor");
                    this.Group = "AdvancedStarshipConstructor";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(4, 4, ShipType.None);
                    
                    break;
                }
            // Same range as Starship but with ShipType.RiotStarship. This case sets no unlock
            // requirement and builds no hacked-fabricator list.
            case BuyCategory.RiotStarship:
                {
                    this.ButtonText = Language.Current.GetValue("BRiotStarship");
                    this.Name = Language.Current.GetValue("NRiotStarship");
                    this.Description = Language.Current.GetValue("DRiotStarship");
                    this.Group = "Starship";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(1, 5, ShipType.RiotStarship);

                    break;
                }
            // The category is shown only once the SpireCorvette bonus type is unlocked, or when
            // the listed fabricator has been hacked. The hacked list is rebuilt here with that
            // single fabricator, replacing any earlier list.
            case BuyCategory.SpireCorvette:
                {
                    this.OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.SpireCorvette;
                    this.AlsoShowsIfAnyOfTheseFabsHacked = new List<ForegroundObjectType>();
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreSpireCorvetteFabricator);

                    this.ButtonText = Language.Current.GetValue("BSpireCorvette");
                    this.Name = Language.Current.GetValue("NSpireCorvette");
                    this.Description = Language.Current.GetValue("DSpireCorvette");
                    this.Group = "Starship";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(1, 5, ShipType.SpireCorvette);

                    break;
                }
            // This tier sets the unlock requirement but builds no hacked-fabricator list, so
            // AlsoShowsIfAnyOfTheseFabsHacked keeps whatever it held before. It reuses the
            // SpireCorvette text keys and differs in Group and mark range.
            case BuyCategory.SpireCorvetteIV:
                {
                    this.OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.SpireCorvette;

                    this.ButtonText = Language.Current.GetValue("BSpireCorvette");
                    this.Name = Language.Current.GetValue("NSpireCorvette");
                    this.Description = Language.Current.GetValue("DSpireCorvette");
                    this.Group = "AdvancedStarshipConstructor";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(4, 4, ShipType.SpireCorvette);

                    break;
                }
            // Same structure as SpireCorvette, keyed to ShipType.ProtectorStarship and its core
            // fabricator.
            case BuyCategory.ProtectorStarship:
                {
                    this.OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.ProtectorStarship;
                    this.AlsoShowsIfAnyOfTheseFabsHacked = new List<ForegroundObjectType>();
                    this.AlsoShowsIfAnyOfTheseFabsHacked.Add(ForegroundObjectType.CoreProtectorStarshipFabricator);

                    this.ButtonText = Language.Current.GetValue("BProtectorStarship");
                    this.Name = Language.Current.GetValue("NProtectorStarship");
                    this.Description = Language.Current.GetValue("DProtectorStarship");
                    this.Group = "Starship";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(1, 5, ShipType.ProtectorStarship);

                    break;
                }
            // Like SpireCorvetteIV, this tier sets only the unlock requirement and uses marks 4 to
            // 4 under the AdvancedStarshipConstructor group.
            case BuyCategory.ProtectorStarshipIV:
                {
                    this.OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.ProtectorStarship;

                    this.ButtonText = Language.Current.GetValue("BProtectorStarship");
                    this.Name = Language.Current.GetValue("NProtectorStarship");
                    this.Description = Language.Current.GetValue("DProtectorStarship");
                    this.Group = "AdvancedStarshipConstructor";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(4, 4, ShipType.ProtectorStarship);

                    break;
                }
            // Every warhead family has three entries. Only the tachyon family depends on an
            // option, cloaking.
            case BuyCategory.Missile:
                {
                    this.ButtonText = Language.Current.GetValue("BWarhead");
                    this.Name = Language.Current.GetValue("NWarhead");
                    this.Description = Language.Current.GetValue("DWarhead");
                    this.Group = "Warhead";

                    this.AddSubType(ForegroundObjectType.LightningWarheadI);
                    this.AddSubType(ForegroundObjectType.LightningMissile);
                    this.AddSubType(ForegroundObjectType.LightningWarheadIII);

                    this.AddSubType(ForegroundObjectType.ArmoredMissileI);
                    this.AddSubType(ForegroundObjectType.ArmoredMissileII);
                    this.AddSubType(ForegroundObjectType.ArmoredMissile);

                    this.AddSubType(ForegroundObjectType.EMP);
                    this.AddSubType(ForegroundObjectType.EMPII);
                    this.AddSubType(ForegroundObjectType.EMPIII);

                    if (Game.Instance.Options.HasCloaking == true)
                    {
                        this.AddSubType(ForegroundObjectType.TachyonMissile);
                        this.AddSubType(ForegroundObjectType.TachyonMissileII);
                        this.AddSubType(ForegroundObjectType.TachyonMissileIII);
                    }

                    // The nuclear missiles have no gate and are added last.
                    this.AddSubType(ForegroundObjectType.NuclearMissile);
                    this.AddSubType(ForegroundObjectType.NuclearMissileII);
                    this.AddSubType(ForegroundObjectType.NuclearMissileIII);
                    
                    break;
                }
            // This case sets no strings or Group. Entries need both cloaking and mines; AreaMine
            // and EMPMine also need the index-1 expansion flag. With either option off, the
            // category is empty.
            case BuyCategory.Mines:
                {
                    if (Game.Instance.Options.HasCloaking == true &&
                        Game.Instance.Options.HasMines == true)
                    {
                        this.AddSubType(ForegroundObjectType.Mine);

                        if (Game.Instance.Options.EnabledExpansions[1] == true)
                        {
                            this.AddSubType(ForegroundObjectType.AreaMine);
                            this.AddSubType(ForegroundObjectType.EMPMine);
                        }
                    }

                    break;
                }
            // Always exactly one entry: MineLayer with cloaking on, otherwise
            // RemainsRebuilderNonCloaked. This follows the same cloaking split as the Economy
            // case.
            case BuyCategory.RemainsRebuilders:
                {
                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.MineLayer);
                    else
                        this.AddSubType(ForegroundObjectType.RemainsRebuilderNonCloaked);

                    break;
                }
            // Two turret entries with no strings, both dropped when HasTurrets is false.
            case BuyCategory.TurretCounterSniper:
                {
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        this.AddSubType(ForegroundObjectType.SniperTurret);
                        this.AddSubType(ForegroundObjectType.CounterSniperTurret);
                    }

                    break;
                }
            case BuyCategory.WormholeDefenseI:
                {
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.TachyonBeamEmitter);

                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.TractorBeamTurret);
                    }

                    break;
                }
            // Same checks as tier I. Only the tractor turret moves up to TractorBeamTurretII.
            case BuyCategory.WormholeDefenseII:
                {
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.TachyonBeamEmitter);

                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.TractorBeamTurretII);
                    }

                    break;
                }
            case BuyCategory.WormholeDefenseCore:
                {
                    if (Game.Instance.Options.HasTurrets == true)
                    {
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.StealthTachyonBeamEmitter);

                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.TractorBeamTurretIII);
                    }

                    break;
                }
            // ParasiteI and ThiefI share one helper call with only the Parasite flag set, so both
            // get the same base list. The Thief flag stays false even for ThiefI; the thief extras
            // are added by hand below.
            case BuyCategory.ParasiteI:
            case BuyCategory.ThiefI:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(1, 1, /*Explosive*/false, /*Stealth*/false, /*Parasite*/true, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    // The test reads localType. It can equal ThiefI here only when no remap
                    // happened, because the core-logic remap turns ThiefI into Core before the
                    // switch.
                    if (localType == BuyCategory.ThiefI)
                    {
                        this.AddSubType(ForegroundObjectType.EtherJet);
                        this.AddSubType(ForegroundObjectType.SpireTractorPlatform);
                    }

                    break;
                }
            // Tier II follows the same pattern with 2, 2 and the II versions of the thief extras.
            case BuyCategory.ParasiteII:
            case BuyCategory.ThiefII:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(2, 2, /*Explosive*/false, /*Stealth*/false, /*Parasite*/true, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    if (localType == BuyCategory.ThiefII)
                    {
                        this.AddSubType(ForegroundObjectType.EtherJetII);
                        this.AddSubType(ForegroundObjectType.SpireTractorPlatformII);
                    }

                    break;
                }
            // Tier III follows the same pattern with 3, 3.
            case BuyCategory.ParasiteIII:
            case BuyCategory.ThiefIII:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(3, 3, /*Explosive*/false, /*Stealth*/false, /*Parasite*/true, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    if (localType == BuyCategory.ThiefIII)
                    {
                        this.AddSubType(ForegroundObjectType.EtherJetIII);
                        this.AddSubType(ForegroundObjectType.SpireTractorPlatformIII);
                    }

                    break;
                }
            // Tier IV also adds CoreLeech when parasites are enabled, for both ParasiteIV and
            // ThiefIV. This happens before the thief-only extras.
            case BuyCategory.ParasiteIV:
            case BuyCategory.ThiefIV:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(4, 4, /*Explosive*/false, /*Stealth*/false, /*Parasite*/true, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    if (Game.Instance.Options.HasParasites == true)
                        this.AddSubType(ForegroundObjectType.CoreLeech);

                    if (localType == BuyCategory.ThiefIV)
                    {
                        this.AddSubType(ForegroundObjectType.EtherJetIV);
                        this.AddSubType(ForegroundObjectType.SpireTractorPlatformIV);
                    }

                    break;
                }
            // Explosive tiers are built by hand, not through the helper. Each has a missile ship
            // or cruiser plus a bomber of that tier. The index-1 expansion flag adds the Zenith
            // electric bomber and bombardment of the same tier.
            case BuyCategory.ExplosiveI:
                {
                    this.AddSubType(ForegroundObjectType.MissileShip);
                    this.AddSubType(ForegroundObjectType.Bomber);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomber);
                        this.AddSubType(ForegroundObjectType.ZenithBombardment);
                    }

                    break;
                }
            // Tier II uses the II versions of the same four types.
            case BuyCategory.ExplosiveII:
                {
                    this.AddSubType(ForegroundObjectType.MissileShipII);
                    this.AddSubType(ForegroundObjectType.BomberII);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentII);
                    }

                    break;
                }
            // From tier III the missile ship is replaced by Cruiser, and the bomber and Zenith
            // entries move to III.
            case BuyCategory.ExplosiveIII:
                {
                    this.AddSubType(ForegroundObjectType.Cruiser);
                    this.AddSubType(ForegroundObjectType.BomberIII);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentIII);
                    }

                    break;
                }
            // CruiserIV, BomberIV, ZenithElectricBomberIV and ZenithBombardmentIV are each passed
            // twice. CoreBomber and the two Zenith core entries are passed once. The repeat counts
            // are part of the list as written.
            case BuyCategory.ExplosiveIV:
                {
                    this.AddSubType(ForegroundObjectType.CruiserIV);
                    this.AddSubType(ForegroundObjectType.CruiserIV);

                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.CoreBomber);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);

                        this.AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentIV);

                        this.AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                        this.AddSubType(ForegroundObjectType.CoreZenithBombardment);
                    }

                    break;
                }
            // Bomber tiers hold just the bomber of that tier, plus the Zenith electric bomber when
            // the index-1 expansion flag is set.
            case BuyCategory.BomberI:
                {
                    this.AddSubType(ForegroundObjectType.Bomber);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomber);

                    break;
                }
            case BuyCategory.BomberII:
                {
                    this.AddSubType(ForegroundObjectType.BomberII);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberII);

                    break;
                }
            case BuyCategory.BomberIII:
                {
                    this.AddSubType(ForegroundObjectType.BomberIII);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIII);

                    break;
                }
            // BomberIV and ZenithElectricBomberIV are each passed four times, and CoreBomber and
            // CoreZenithElectricBomber once. This is the only bomber tier with core entries.
            case BuyCategory.BomberIV:
                {
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.BomberIV);
                    this.AddSubType(ForegroundObjectType.CoreBomber);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                    }

                    break;
                }
            // Each stealth tier calls the helper with only the Stealth flag set and equal start
            // and end numbers, for example 2, 2 for StealthII.
            case BuyCategory.StealthI:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(1, 1, /*Explosive*/false, /*Stealth*/true, /*Parasite*/false, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    break;
                }
            case BuyCategory.StealthII:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(2, 2, /*Explosive*/false, /*Stealth*/true, /*Parasite*/false, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    break;
                }
            case BuyCategory.StealthIII:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(3, 3, /*Explosive*/false, /*Stealth*/true, /*Parasite*/false, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    break;
                }
            case BuyCategory.StealthIV:
                {
                    this.CtorHelperAddSpaceDockTypesForMarks(4, 4, /*Explosive*/false, /*Stealth*/true, /*Parasite*/false, /*Bomber*/false, /*Thief*/false, /*Starship*/false, /*Core*/false);

                    break;
                }
            // Every starship tier entry needs HasStarships. Dreadnought gets weight
            // artilleryWeighting * shieldPreferenceWeightBonus, which is 1, 5 or 25. LeechStarship
            // also needs HasParasites. The other entries use the one-argument form of AddSubType.
            case BuyCategory.StarshipI:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.LightStarship);
                        this.AddSubType(ForegroundObjectType.Dreadnought, artilleryWeighting * shieldPreferenceWeightBonus);

                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.LeechStarship);
                    }

                    break;
                }
            case BuyCategory.StarshipII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.Flagship);
                        // AIRaidStarship takes only the shield bonus (1 or 5), while DreadnoughtII
                        // takes both multipliers. An AI preferring artillery but not
                        // forcefield-immune units gets 1 for the raider and 5 for the dreadnought.
                        this.AddSubType(ForegroundObjectType.AIRaidStarship, shieldPreferenceWeightBonus);
                        this.AddSubType(ForegroundObjectType.DreadnoughtII, artilleryWeighting * shieldPreferenceWeightBonus);

                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.LeechStarshipII);

                        // The bomber, Zenith and Spire starships first appear at tier II and have
                        // no weight argument.
                        this.AddSubType(ForegroundObjectType.BomberStarship);

                        this.AddSubType(ForegroundObjectType.ZenithStarshipI);

                        this.AddSubType(ForegroundObjectType.SpireStarshipI);
                    }

                    break;
                }
            // Tier III keeps the same structure. Its flagship entry is FlagshipIV and the raider
            // and dreadnought move to their next tier.
            case BuyCategory.StarshipIII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.FlagshipIV);
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipII, shieldPreferenceWeightBonus);

                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.LeechStarshipIII);

                        this.AddSubType(ForegroundObjectType.DreadnoughtIII, artilleryWeighting * shieldPreferenceWeightBonus);
                        this.AddSubType(ForegroundObjectType.BomberStarshipII);

                        this.AddSubType(ForegroundObjectType.ZenithStarshipII);

                        this.AddSubType(ForegroundObjectType.SpireStarshipII);
                    }

                    break;
                }
            // Tier IV uses FlagshipV and ends with ZinthStarship and SpireStarship instead of
            // numbered Zenith and Spire starships.
            case BuyCategory.StarshipIV:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.FlagshipV);
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipIII, shieldPreferenceWeightBonus);

                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.LeechStarshipIV);

                        this.AddSubType(ForegroundObjectType.DreadnoughtIV, artilleryWeighting * shieldPreferenceWeightBonus);
                        this.AddSubType(ForegroundObjectType.BomberStarshipIII);

                        this.AddSubType(ForegroundObjectType.ZinthStarship);

                        this.AddSubType(ForegroundObjectType.SpireStarship);
                    }

                    break;
                }
            // Highest starship tier, also reached from StarshipI to StarshipIV by the core-logic
            // remap. Unlike those tiers it has no Flagship entry. The raider and dreadnought keep
            // the same weight rules.
            case BuyCategory.StarshipCore:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipIV, shieldPreferenceWeightBonus);

                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.LeechStarshipV);

                        this.AddSubType(ForegroundObjectType.DreadnoughtV, artilleryWeighting * shieldPreferenceWeightBonus);
                        this.AddSubType(ForegroundObjectType.BomberStarshipIV);

                        this.AddSubType(ForegroundObjectType.ZenithStarshipIV);

                        this.AddSubType(ForegroundObjectType.SpireStarshipIV);

                        // WarbirdStarship and BeamStarship need the index-1 expansion flag, inside
                        // the HasStarships block.
                        if (Game.Instance.Options.EnabledExpansions[1] == true)
                        {
                            this.AddSubType(ForegroundObjectType.WarbirdStarship);
                            this.AddSubType(ForegroundObjectType.BeamStarship);
                        }

                        // CoreStarship needs AIData to exist and IsHarder to be true. A
                        // player-facing StarshipCore category therefore never offers it.
                        if (this.AIData != null)
                            if (this.AIData.IsHarder == true)
                                this.AddSubType(ForegroundObjectType.CoreStarship);
                    }

                    break;
                }
            case BuyCategory.AIMadBomberStarshipsI:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.BomberStarship);
                        this.AddSubType(ForegroundObjectType.Dreadnought);
                    }

                    break;
                }
            case BuyCategory.AIMadBomberStarshipsII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.BomberStarshipII);
                        this.AddSubType(ForegroundObjectType.DreadnoughtII);
                    }

                    break;
                }
            case BuyCategory.AIMadBomberStarshipsIII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.BomberStarshipIII);
                        this.AddSubType(ForegroundObjectType.DreadnoughtIII);
                    }

                    break;
                }
            case BuyCategory.AIMadBomberStarshipsIV:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.BomberStarshipIV);
                        this.AddSubType(ForegroundObjectType.DreadnoughtIV);
                    }

                    break;
                }
            case BuyCategory.AIMadBomberStarshipsV:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.BomberStarshipV);
                        this.AddSubType(ForegroundObjectType.DreadnoughtV);
                    }

                    break;
                }
            // Each extreme raider tier holds a single AIRaidStarship of its tier, gated only by
            // HasStarships.
            case BuyCategory.AIExtremeRaiderStarshipsI:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarship);
                    }

                    break;
                }
            case BuyCategory.AIExtremeRaiderStarshipsII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipII);
                    }

                    break;
                }
            case BuyCategory.AIExtremeRaiderStarshipsIII:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipIII);
                    }

                    break;
                }
            case BuyCategory.AIExtremeRaiderStarshipsIV:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipIV);
                    }

                    break;
                }
            case BuyCategory.AIExtremeRaiderStarshipsV:
                {
                    if (Game.Instance.Options.HasStarships == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIRaidStarshipV);
                    }

                    break;
                }
            case BuyCategory.AstroTrainsI:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairI, weighting_sevenElements);
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrain, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrain, weighting_sixElements);
                    }

                    break;
                }
            // Tier II adds the Shield, Tachyon and Tractor trains to tier I's three, all at weight
            // 6.
            case BuyCategory.AstroTrainsII:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairI, weighting_sevenElements);

                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorI, weighting_sevenElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrain, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrain, weighting_sixElements);
                    }

                    break;
                }
            // Tier III adds AstroTrain_AntiTachyon at weight 6, giving seven base trains.
            case BuyCategory.AstroTrainsIII:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorI, weighting_sevenElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrain, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrain, weighting_sixElements);
                    }

                    break;
                }
            // Tier IV is the first with Gravity (5), RadarJammer (3) and WidowI (5). The other
            // seven keep weight 6.
            case BuyCategory.AstroTrainsIV:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammer, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorI, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowI, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrain, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrain, weighting_sixElements);
                    }

                    break;
                }
            // Same set as tier IV, but attack booster, repair, shield, tractor and widow move to
            // their II versions. The expansion trains become BoosterTrainII and
            // RegeneratorTrainII.
            case BuyCategory.AstroTrainsV:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammer, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainII, weighting_sixElements);
                    }

                    break;
                }
            // Tier VI adds AntiGravity (4), AntiTractor (5) and AstroTrain_EMPI (2) to tier V's
            // ten trains.
            case BuyCategory.AstroTrainsVI:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiGravity, weighting_fiveElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTractor, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_EMPI, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammer, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainII, weighting_sixElements);
                    }

                    break;
                }
            // Tier VII adds AntiForcefield (3), AntiSupply (2) and ArmorInhibitor (3), and moves
            // EMP and RadarJammer to their II versions.
            case BuyCategory.AstroTrainsVII:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiForcefield, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiGravity, weighting_fiveElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiSupply, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTractor, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorInhibitor, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_EMPII, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammerII, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainII, weighting_sixElements);
                    }

                    break;
                }
            // Tier VIII moves attack booster, repair, shield, tractor and widow to their III
            // versions. The expansion trains become the III pair.
            case BuyCategory.AstroTrainsVIII:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiForcefield, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiGravity, weighting_fiveElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiSupply, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTractor, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorInhibitor, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_EMPII, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammerII, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowIII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainIII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainIII, weighting_sixElements);
                    }

                    break;
                }
            // Compared with tier VIII, the only change is AstroTrain_EMPII becoming
            // AstroTrain_EMPIII.
            case BuyCategory.AstroTrainsIX:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiForcefield, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiGravity, weighting_fiveElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiSupply, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTractor, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorInhibitor, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_EMPIII, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammerII, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowIII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainIII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainIII, weighting_sixElements);
                    }

                    break;
                }
            // Tier X adds AstroTrain_Nuclear at the lowest weight, weighting_twoElements = 1. This
            // is the only place that local is read.
            case BuyCategory.AstroTrainsX:
                {
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiForcefield, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiGravity, weighting_fiveElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiSupply, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AntiTractor, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorBooster, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ArmorInhibitor, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_AttackBoosterIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_EMPIII, weighting_threeElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Gravity, weighting_sixElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Nuclear, weighting_twoElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RadarJammerII, weighting_fourElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_RepairIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_ShieldIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_Tachyon, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_TractorIII, weighting_sevenElements);
                    this.AddSubType(ForegroundObjectType.AstroTrain_WidowIII, weighting_sixElements);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BoosterTrainIII, weighting_sixElements);
                        this.AddSubType(ForegroundObjectType.RegeneratorTrainIII, weighting_sixElements);
                    }

                    break;
                }
            case BuyCategory.ZenithI:
                {
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithBombardment);
                        this.AddSubType(ForegroundObjectType.ZenithAutoBomb);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomber);
                        this.AddSubType(ForegroundObjectType.ZenithMirror);
                        this.AddSubType(ForegroundObjectType.ZenithParalyzer);
                        this.AddSubType(ForegroundObjectType.ZenithBeamFrigate);
                        this.AddSubType(ForegroundObjectType.ZenithChameleon);
                        this.AddSubType(ForegroundObjectType.ZenithPolarizer);
                        this.AddSubType(ForegroundObjectType.ZenithViralShredder);
                    }

                    break;
                }
            // Tier II uses the II versions of the same nine types, in the same order.
            case BuyCategory.ZenithII:
                {
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentII);
                        this.AddSubType(ForegroundObjectType.ZenithAutoBombII);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                        this.AddSubType(ForegroundObjectType.ZenithMirrorII);
                        this.AddSubType(ForegroundObjectType.ZenithParalyzerII);
                        this.AddSubType(ForegroundObjectType.ZenithBeamFrigateII);
                        this.AddSubType(ForegroundObjectType.ZenithChameleonII);
                        this.AddSubType(ForegroundObjectType.ZenithPolarizerII);
                        this.AddSubType(ForegroundObjectType.ZenithViralShredderII);
                    }

                    break;
                }
            case BuyCategory.ZenithIII:
                {
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentIII);
                        this.AddSubType(ForegroundObjectType.ZenithAutoBombIII);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                        this.AddSubType(ForegroundObjectType.ZenithMirrorIII);
                        this.AddSubType(ForegroundObjectType.ZenithParalyzerIII);
                        this.AddSubType(ForegroundObjectType.ZenithBeamFrigateIII);
                        this.AddSubType(ForegroundObjectType.ZenithChameleonIII);
                        this.AddSubType(ForegroundObjectType.ZenithPolarizerIII);
                        this.AddSubType(ForegroundObjectType.ZenithViralShredderIII);
                    }

                    break;
                }
            case BuyCategory.ZenithIV:
                {
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        this.AddSubType(ForegroundObjectType.ZenithAutoBombIV);
                        this.AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        this.AddSubType(ForegroundObjectType.ZenithMirrorIV);
                        this.AddSubType(ForegroundObjectType.ZenithParalyzerIV);
                        this.AddSubType(ForegroundObjectType.ZenithBeamFrigateIV);
                        this.AddSubType(ForegroundObjectType.ZenithChameleonIV);
                        this.AddSubType(ForegroundObjectType.ZenithPolarizerIV);
                        this.AddSubType(ForegroundObjectType.ZenithViralShredderIV);
                    }

                    break;
                }
            // Tier V lists eight core variants under the same flag.
            case BuyCategory.ZenithV:
                {
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.CoreZenithBombardment);
                        this.AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                        this.AddSubType(ForegroundObjectType.CoreZenithMirror);
                        this.AddSubType(ForegroundObjectType.CoreZenithParalyzer);
                        this.AddSubType(ForegroundObjectType.CoreZenithBeamFrigate);
                        this.AddSubType(ForegroundObjectType.CoreZenithChameleon);
                        this.AddSubType(ForegroundObjectType.CoreZenithPolarizer);
                        this.AddSubType(ForegroundObjectType.CoreZenithViralShredder);
                    }

                    break;
                }
            // Entries require IsForAIReinforcements to be false, so a reinforcement category for
            // this tier has no entries. The index-2 flag gates five youngling types and the
            // index-4 flag gates YounglingFirefly. Each flag is checked on its own, so either
            // block can be present without the other.
            case BuyCategory.NeinzulI:
                {
                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingCommando);
                            this.AddSubType(ForegroundObjectType.YounglingTiger);
                            this.AddSubType(ForegroundObjectType.YounglingVulture);
                            this.AddSubType(ForegroundObjectType.YounglingWeasel);
                            this.AddSubType(ForegroundObjectType.YounglingNanoswarm);
                        }
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingFirefly);
                        }
                    }

                    break;
                }
            // Tier II repeats the same checks with the II youngling variants.
            case BuyCategory.NeinzulII:
                {
                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingCommandoII);
                            this.AddSubType(ForegroundObjectType.YounglingTigerII);
                            this.AddSubType(ForegroundObjectType.YounglingVultureII);
                            this.AddSubType(ForegroundObjectType.YounglingWeaselII);
                            this.AddSubType(ForegroundObjectType.YounglingNanoswarmII);
                        }
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingFireflyII);
                        }
                    }

                    break;
                }
            case BuyCategory.NeinzulIII:
                {
                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingCommandoIII);
                            this.AddSubType(ForegroundObjectType.YounglingTigerIII);
                            this.AddSubType(ForegroundObjectType.YounglingVultureIII);
                            this.AddSubType(ForegroundObjectType.YounglingWeaselIII);
                            this.AddSubType(ForegroundObjectType.YounglingNanoswarmIII);
                        }
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingFireflyIII);
                        }
                    }

                    break;
                }
            case BuyCategory.NeinzulIV:
                {
                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingCommandoIV);
                            this.AddSubType(ForegroundObjectType.YounglingTigerIV);
                            this.AddSubType(ForegroundObjectType.YounglingVultureIV);
                            this.AddSubType(ForegroundObjectType.YounglingWeaselIV);
                            this.AddSubType(ForegroundObjectType.YounglingNanoswarmIV);
                        }
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.YounglingFireflyIV);
                        }
                    }

                    break;
                }
            // Tier V repeats the same checks with the core youngling variants, including
            // CoreYounglingFirefly under the index-4 flag.
            case BuyCategory.NeinzulV:
                {
                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.CoreYounglingCommando);
                            this.AddSubType(ForegroundObjectType.CoreYounglingTiger);
                            this.AddSubType(ForegroundObjectType.CoreYounglingVulture);
                            this.AddSubType(ForegroundObjectType.CoreYounglingWeasel);
                            this.AddSubType(ForegroundObjectType.CoreYounglingNanoswarm);
                        }
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        if (this.IsForAIReinforcements == false)
                        {
                            this.AddSubType(ForegroundObjectType.CoreYounglingFirefly);
                        }
                    }

                    break;
                }
            // Each entry has an explicit weight. Most posts get 4; the sentinel, zenith bombard
            // and neinzul melee posts get 1. The index-3 and index-5 expansion flags each add
            // further posts at weight 4.
            case BuyCategory.AICoreGuardPosts:
                {
                    this.AddSubType(ForegroundObjectType.AICoreElectricGuardPost, 4);
                    this.AddSubType(ForegroundObjectType.AICoreMissileGuardPost, 4);
                    this.AddSubType(ForegroundObjectType.AICoreSentinelGuardPost, 1);
                    this.AddSubType(ForegroundObjectType.AICoreLeechGuardPost, 4);
                    this.AddSubType(ForegroundObjectType.AICoreZenithBombardGuardPost, 1);
                    this.AddSubType(ForegroundObjectType.AICoreZenithFortressGuardPost, 4);
                    this.AddSubType(ForegroundObjectType.AICoreSpireShieldSphere, 4);
                    this.AddSubType(ForegroundObjectType.AICoreNeinzulSpawnerGuardPost, 4);
                    this.AddSubType(ForegroundObjectType.AICoreNeinzulMeleeGuardPost, 1);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreBoosterGuardPost, 4);
                        this.AddSubType(ForegroundObjectType.AICoreHeavyBeamGuardPost, 4);
                    }

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreRiotControlGuardPost, 4);
                        this.AddSubType(ForegroundObjectType.AICoreArachnidGuardPost, 4);
                        this.AddSubType(ForegroundObjectType.AICoreImplosionDroneHostGuardPost, 4);
                    }

                    break;
                }
            // The five core eyes go in at weight 1. Each expansion block adds guard posts at
            // weight 5.
            case BuyCategory.AIHomeworld_ReallyReallyMeanStructures:
                {
                    this.AddSubType(ForegroundObjectType.CoreSentryEye, 1);
                    this.AddSubType(ForegroundObjectType.CoreRaidEye, 1);
                    this.AddSubType(ForegroundObjectType.CoreThreateningEye, 1);
                    this.AddSubType(ForegroundObjectType.CoreTranslocatorEye, 1);
                    this.AddSubType(ForegroundObjectType.CorePlasmaEye, 1);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreCrossPlanetAttackGuardPost, 5);
                        this.AddSubType(ForegroundObjectType.AICoreRaidEngineGuardPost, 5);
                    }

                    if (Game.Instance.Options.EnabledExpansions[4] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreCentripetalGuardPost, 5);
                        this.AddSubType(ForegroundObjectType.AICoreTeuthidaGuardPost, 5);
                        this.AddSubType(ForegroundObjectType.AICoreDualReactorGuardPost, 5);
                    }

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreShredderDroneGuardPost, 5);
                        // The hunter-killer factory post needs difficulty 8 or more after the
                        // fallback. An unset difficulty becomes 10 and includes it.
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AICoreHunterKillerFactoryGuardPost, 5);
                    }

                    // With none of the index-3, 4 and 5 flags set, no weight-5 post was added
                    // above. In that case only, AICoreNeinzulSpawnerGuardPost is added at weight
                    // 1, making six entries in total.
                    if (Game.Instance.Options.EnabledExpansions[3] == false &&
                        Game.Instance.Options.EnabledExpansions[4] == false &&
                        Game.Instance.Options.EnabledExpansions[5] == false)
                    {
                        this.AddSubType(ForegroundObjectType.AICoreNeinzulSpawnerGuardPost, 1);
                    }

                    break;
                }
            // Eight eye types, each at weight 1, with no option checks.
            case BuyCategory.AIEyes:
                {
                    this.AddSubType(ForegroundObjectType.AIEye, 1);
                    this.AddSubType(ForegroundObjectType.IonEye, 1);
                    this.AddSubType(ForegroundObjectType.ParasiteEye, 1);
                    this.AddSubType(ForegroundObjectType.RaidEye, 1);
                    this.AddSubType(ForegroundObjectType.NuclearEye, 1);
                    this.AddSubType(ForegroundObjectType.ThreateningEye, 1);
                    this.AddSubType(ForegroundObjectType.TranslocatorEye, 1);
                    this.AddSubType(ForegroundObjectType.PlasmaEye, 1);
                    
                    break;
                }
            // Base weights: 14 each for the short-range, MLRS and missile posts, 8 passive, 5
            // command-station shield, 4 spire shield sphere, and 2 each for the stealth and
            // arachnid posts. Tiers II to V use the same numbers.
            case BuyCategory.AIGuardPostsI:
                {
                    this.AddSubType(ForegroundObjectType.AISpireShieldSphereGuardPost, 4);

                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.AIStealthGuardPost, 2);

                    this.AddSubType(ForegroundObjectType.AIShortRangeGuardPost, 14);
                    this.AddSubType(ForegroundObjectType.AIMLRSGuardPost, 14);
                    this.AddSubType(ForegroundObjectType.AIMissileGuardPost, 14);
                    this.AddSubType(ForegroundObjectType.AIArachnidGuardPost, 2);
                    this.AddSubType(ForegroundObjectType.AIPassiveGuardPost, 8);
                    this.AddSubType(ForegroundObjectType.AICommandStationShieldGuardPost, 5);

                    // The counterattack post is added only when this player's CounterAttackPosts
                    // plot intensity is at least one. PlayerNumber selects which player's
                    // intensity is read.
                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.CounterAttackPosts) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AIWarpCounterattackGuardPost, 1);

                    // A stealth-master AI passes AIStealthGuardPost again at weight 50. With
                    // cloaking on, the type is therefore passed twice in this case, once at 2 and
                    // once at 50.
                    if (this.AIData != null)
                        if (this.AIData.GetsStealthMasterLogic == true)
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.AIStealthGuardPost, 50);

                    // Special-forces captain logic adds SpecialForcesCommandPost at 50 with no
                    // cloaking check. Every AIGuardPosts tier adds this same untiered post.
                    if (this.AIData != null)
                        if (this.AIData.GetsSpecialForcesCaptainLogic == true)
                            this.AddSubType(ForegroundObjectType.SpecialForcesCommandPost, 50);

                    // Posts gated by the index-5 flag, each at weight 1. Tractor and widow need
                    // tractor beams, tachyon needs cloaking, and disassembler needs HasSwallowers.
                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardPost_Sniper, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_Spider, 1);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIGuardPost_Tractor, 1);
                            this.AddSubType(ForegroundObjectType.AIGuardPost_Widow, 1);
                        }

                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_Tachyon, 1);

                        this.AddSubType(ForegroundObjectType.AIGuardPost_Gravity, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_MunitionsBoosting, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_Plasma, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_Enclave, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_Implosion, 1);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_Disassembler, 1);
                    }
                    
                    break;
                }
            case BuyCategory.AIGuardPostsII:
                {
                    this.AddSubType(ForegroundObjectType.AISpireShieldSphereGuardPostII, 4);

                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.AIStealthGuardPostII, 2);

                    this.AddSubType(ForegroundObjectType.AIShortRangeGuardPostII, 14);
                    this.AddSubType(ForegroundObjectType.AIMLRSGuardPostII, 14);
                    this.AddSubType(ForegroundObjectType.AIMissileGuardPostII, 14);
                    this.AddSubType(ForegroundObjectType.AIArachnidGuardPostII, 2);
                    this.AddSubType(ForegroundObjectType.AIPassiveGuardPostII, 8);
                    this.AddSubType(ForegroundObjectType.AICommandStationShieldGuardPostII, 5);

                    // Same plot test as tier I, but here the counterattack post gets weight 2.
                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.CounterAttackPosts) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AIWarpCounterattackGuardPostII, 2);

                    if (this.AIData != null)
                        if (this.AIData.GetsStealthMasterLogic == true)
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.AIStealthGuardPostII, 50);

                    if (this.AIData != null)
                        if (this.AIData.GetsSpecialForcesCaptainLogic == true)
                            this.AddSubType(ForegroundObjectType.SpecialForcesCommandPost, 50);

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SniperII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SpiderII, 1);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TractorII, 1);
                            this.AddSubType(ForegroundObjectType.AIGuardPost_WidowII, 1);
                        }

                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TachyonII, 1);

                        this.AddSubType(ForegroundObjectType.AIGuardPost_GravityII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_MunitionsBoostingII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_PlasmaII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_EnclaveII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_ImplosionII, 1);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_DisassemblerII, 1);
                    }
                    
                    break;
                }
            case BuyCategory.AIGuardPostsIII:
                {
                    this.AddSubType(ForegroundObjectType.AISpireShieldSphereGuardPostIII, 4);

                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.AIStealthGuardPostIII, 2);

                    this.AddSubType(ForegroundObjectType.AIShortRangeGuardPostIII, 14);
                    this.AddSubType(ForegroundObjectType.AIMLRSGuardPostIII, 14);
                    this.AddSubType(ForegroundObjectType.AIMissileGuardPostIII, 14);
                    this.AddSubType(ForegroundObjectType.AIArachnidGuardPostIII, 2);
                    this.AddSubType(ForegroundObjectType.AIPassiveGuardPostIII, 8);
                    this.AddSubType(ForegroundObjectType.AICommandStationShieldGuardPostIII, 5);

                    // In tier III the counterattack post gets weight 3. Tiers IV and V go back to
                    // 1.
                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.CounterAttackPosts) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AIWarpCounterattackGuardPostIII, 3);

                    if (this.AIData != null)
                        if (this.AIData.GetsStealthMasterLogic == true)
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.AIStealthGuardPostIII, 50);

                    if (this.AIData != null)
                        if (this.AIData.GetsSpecialForcesCaptainLogic == true)
                            this.AddSubType(ForegroundObjectType.SpecialForcesCommandPost, 50);

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SniperIII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SpiderIII, 1);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TractorIII, 1);
                            this.AddSubType(ForegroundObjectType.AIGuardPost_WidowIII, 1);
                        }

                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TachyonIII, 1);

                        this.AddSubType(ForegroundObjectType.AIGuardPost_GravityIII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_MunitionsBoostingIII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_PlasmaIII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_EnclaveIII, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_ImplosionIII, 1);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_DisassemblerIII, 1);
                    }

                    break;
                }
            case BuyCategory.AIGuardPostsIV:
                {
                    this.AddSubType(ForegroundObjectType.AISpireShieldSphereGuardPostIV, 4);

                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.AIStealthGuardPostIV, 2);

                    this.AddSubType(ForegroundObjectType.AIShortRangeGuardPostIV, 14);
                    this.AddSubType(ForegroundObjectType.AIMLRSGuardPostIV, 14);
                    this.AddSubType(ForegroundObjectType.AIMissileGuardPostIV, 14);
                    this.AddSubType(ForegroundObjectType.AIArachnidGuardPostIV, 2);
                    this.AddSubType(ForegroundObjectType.AIPassiveGuardPostIV, 8);
                    this.AddSubType(ForegroundObjectType.AICommandStationShieldGuardPostIV, 5);

                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.CounterAttackPosts) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AIWarpCounterattackGuardPostIV, 1);

                    if (this.AIData != null)
                        if (this.AIData.GetsStealthMasterLogic == true)
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.AIStealthGuardPostIV, 50);

                    if (this.AIData != null)
                        if (this.AIData.GetsSpecialForcesCaptainLogic == true)
                            this.AddSubType(ForegroundObjectType.SpecialForcesCommandPost, 50);

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SniperIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SpiderIV, 1);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TractorIV, 1);
                            this.AddSubType(ForegroundObjectType.AIGuardPost_WidowIV, 1);
                        }
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TachyonIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_GravityIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_MunitionsBoostingIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_PlasmaIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_EnclaveIV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_ImplosionIV, 1);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_DisassemblerIV, 1);
                    }

                    break;
                }
            case BuyCategory.AIGuardPostsV:
                {
                    this.AddSubType(ForegroundObjectType.AISpireShieldSphereGuardPostV, 4);

                    if (Game.Instance.Options.HasCloaking == true)
                        this.AddSubType(ForegroundObjectType.AIStealthGuardPostV, 2);

                    this.AddSubType(ForegroundObjectType.AIShortRangeGuardPostV, 14);
                    this.AddSubType(ForegroundObjectType.AIMLRSGuardPostV, 14);
                    this.AddSubType(ForegroundObjectType.AIMissileGuardPostV, 14);
                    this.AddSubType(ForegroundObjectType.AIArachnidGuardPostV, 2);
                    this.AddSubType(ForegroundObjectType.AIPassiveGuardPostV, 8);
                    this.AddSubType(ForegroundObjectType.AICommandStationShieldGuardPostV, 5);

                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.CounterAttackPosts) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AIWarpCounterattackGuardPostV, 1);

                    if (this.AIData != null)
                        if (this.AIData.GetsStealthMasterLogic == true)
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.AIStealthGuardPostV, 50);

                    if (this.AIData != null)
                        if (this.AIData.GetsSpecialForcesCaptainLogic == true)
                            this.AddSubType(ForegroundObjectType.SpecialForcesCommandPost, 50);

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SniperV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_SpiderV, 1);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TractorV, 1);
                            this.AddSubType(ForegroundObjectType.AIGuardPost_WidowV, 1);
                        }
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_TachyonV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_GravityV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_MunitionsBoostingV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_PlasmaV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_EnclaveV, 1);
                        this.AddSubType(ForegroundObjectType.AIGuardPost_ImplosionV, 1);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardPost_DisassemblerV, 1);
                    }

                    break;
                }
            // Nine base guardians. Sniper and artillery get generalVehicleAggressionWeighting *
            // artilleryWeighting (1 or 5); the rest get the base multiplier of 1.
            case BuyCategory.AIGuardiansI:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniper, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpider, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractor, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightning, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlak, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeam, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtillery, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaser, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaider, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardianCarrier, generalVehicleAggressionWeighting);
                        // Difficulty thresholds: the EMP and warp-gate guardians need 7 or more,
                        // and self-destruction needs 8. Example: AIDifficulty 7 gives EMP and
                        // WarpGate but not SelfDestruction. AIDifficulty 0 falls back to 10 and
                        // gives all three.
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianEMP, generalVehicleAggressionWeighting);
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AIGuardianSelfDestruction, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpecialForcesRally, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianVampire, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianWarpGate, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianZombie, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianGravity, generalVehicleAggressionWeighting);
                        // The starship disassembler guardian needs both HasStarships and
                        // HasSwallowers inside the index-3 block.
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassembler, generalVehicleAggressionWeighting);
                        // Spire implosion also takes the artillery multiplier, like the sniper and
                        // artillery guardians.
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosion, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    // Guardians gated by the index-5 flag. Widow needs tractor beams and
                    // infiltration needs cloaking; the rest are unconditional within the block.
                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_Widow, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MunitionsBoosting, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_Needler, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MLRS, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_Infiltration, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_Shield, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_Plasma, generalVehicleAggressionWeighting);
                    }

                    if (Game.Instance.Options.EnabledExpansions[6] == true)
                    {
                        this.AddSubType(ForegroundObjectType.TranslocatorGuardian, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.DevastatorGuardian, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.CombatCarrierGuardian, generalVehicleAggressionWeighting);
                    }

                    break;
                }
            // Tier II has the same structure with II variants: base nine, then the index-3 block
            // with its difficulty thresholds, then the index-5 block.
            case BuyCategory.AIGuardiansII:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderII, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardianCarrierII, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianEMPII, generalVehicleAggressionWeighting);
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AIGuardianSelfDestructionII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpecialForcesRallyII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianVampireII, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianWarpGateII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianZombieII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianGravityII, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionII, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_WidowII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MunitionsBoostingII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_NeedlerII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MLRSII, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_InfiltrationII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_ShieldII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_PlasmaII, generalVehicleAggressionWeighting);
                    }

                    break;
                }
            // Tier III repeats the structure with III variants and the same difficulty thresholds
            // of 7 and 8.
            case BuyCategory.AIGuardiansIII:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderIII, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardianCarrierIII, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianEMPIII, generalVehicleAggressionWeighting);
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AIGuardianSelfDestructionIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpecialForcesRallyIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianVampireIII, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianWarpGateIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianZombieIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianGravityIII, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_WidowIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MunitionsBoostingIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_NeedlerIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MLRSIII, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_InfiltrationIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_ShieldIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_PlasmaIII, generalVehicleAggressionWeighting);
                    }


                    break;
                }
            // Tier IV repeats the structure with IV variants.
            case BuyCategory.AIGuardiansIV:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderIV, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardianCarrierIV, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianEMPIV, generalVehicleAggressionWeighting);
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AIGuardianSelfDestructionIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpecialForcesRallyIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianVampireIV, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianWarpGateIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianZombieIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianGravityIV, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    }
                    
                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_WidowIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MunitionsBoostingIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_NeedlerIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MLRSIV, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_InfiltrationIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_ShieldIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_PlasmaIV, generalVehicleAggressionWeighting);
                    }

                    break;
                }
            // Tier V repeats the structure with V variants.
            case BuyCategory.AIGuardiansV:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderV, generalVehicleAggressionWeighting);
                                        
                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIGuardianCarrierV, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianEMPV, generalVehicleAggressionWeighting);
                        if (difficulty >= 8)
                            this.AddSubType(ForegroundObjectType.AIGuardianSelfDestructionV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpecialForcesRallyV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianVampireV, generalVehicleAggressionWeighting);
                        if (difficulty >= 7)
                            this.AddSubType(ForegroundObjectType.AIGuardianWarpGateV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianZombieV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianGravityV, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionV, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        if (Game.Instance.Options.HasTractorBeams == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_WidowV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MunitionsBoostingV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_NeedlerV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_MLRSV, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIGuardian_InfiltrationV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_ShieldV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardian_PlasmaV, generalVehicleAggressionWeighting);
                    }

                    break;
                }
            // Every entry sits under the index-5 flag. Artillery, implosion and sniper take the
            // artillery multiplier. Disassembler, infiltration, shield, tractor and widow each
            // depend on their own option.
            case BuyCategory.DireGuardians:
                {
                    if (Game.Instance.Options.EnabledExpansions[5] == true)
                    {
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Artillery, generalVehicleAggressionWeighting * artilleryWeighting);
                        if (Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIDireGuardian_Disassembler, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Gravity, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Implosion, generalVehicleAggressionWeighting * artilleryWeighting);
                        if (Game.Instance.Options.HasCloaking == true)
                            this.AddSubType(ForegroundObjectType.AIDireGuardian_Infiltration, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Laser, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_MLRS, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_MunitionsBoosting, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Needler, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Raider, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasHeavyDefense == true)
                            this.AddSubType(ForegroundObjectType.AIDireGuardian_Shield, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Sniper, generalVehicleAggressionWeighting * artilleryWeighting);
                        this.AddSubType(ForegroundObjectType.AIDireGuardian_Spider, generalVehicleAggressionWeighting);
                        if (Game.Instance.Options.HasTractorBeams == true)
                        {
                            this.AddSubType(ForegroundObjectType.AIDireGuardian_Tractor, generalVehicleAggressionWeighting);
                            this.AddSubType(ForegroundObjectType.AIDireGuardian_Widow, generalVehicleAggressionWeighting);
                        }
                    }

                    break;
                }
            // A subset of the matching AIGuardians tier: the nine base guardians, plus the
            // disassembler and spire implosion under the index-3 flag. It has none of the
            // difficulty-gated entries and no index-5 or index-6 blocks.
            case BuyCategory.MainCombatGuardiansI:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniper, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpider, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractor, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightning, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlak, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeam, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtillery, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaser, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaider, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassembler, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosion, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    break;
                }
            // Tier II of the same subset, with the same weights.
            case BuyCategory.MainCombatGuardiansII:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderII, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionII, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    break;
                }
            case BuyCategory.MainCombatGuardiansIII:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserIII, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderIII, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerIII, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionIII, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    break;
                }
            case BuyCategory.MainCombatGuardiansIV:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserIV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderIV, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerIV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionIV, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    break;
                }
            case BuyCategory.MainCombatGuardiansV:
                {
                    this.AddSubType(ForegroundObjectType.AIGuardianSniperV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianTractorV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLightningV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianFlakV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianBeamV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianArtilleryV, generalVehicleAggressionWeighting * artilleryWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianLaserV, generalVehicleAggressionWeighting);
                    this.AddSubType(ForegroundObjectType.AIGuardianRaiderV, generalVehicleAggressionWeighting);

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true &&
                            Game.Instance.Options.HasSwallowers == true)
                            this.AddSubType(ForegroundObjectType.AIGuardianStarshipDisassemblerV, generalVehicleAggressionWeighting);
                        this.AddSubType(ForegroundObjectType.AIGuardianSpireImplosionV, generalVehicleAggressionWeighting * artilleryWeighting);
                    }

                    break;
                }

            // In these range tiers the first number stays 1 and the second rises with the tier, so
            // IthruIII passes 1, 3. The first five flags are true; Starship and Core are false.
            case BuyCategory.IthruI:
                {
                    this.ButtonText = Language.Current.GetValue("BMarkIToI");
                    this.Name = Language.Current.GetValue("NMarkIToI");
                    this.Description = Language.Current.GetValue("DMarkIToI");
                    this.Group = "__Unused";

                    this.CtorHelperAddSpaceDockTypesForMarks(1, 1, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.IthruII:
                {
                    this.ButtonText = Language.Current.GetValue("BMarkIToII");
                    this.Name = Language.Current.GetValue("NMarkIToII");
                    this.Description = Language.Current.GetValue("DMarkIToII");
                    this.Group = "__Unused";

                    this.CtorHelperAddSpaceDockTypesForMarks(1, 2, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.IthruIII:
                {
                    this.ButtonText = Language.Current.GetValue("BMarkIToIII");
                    this.Name = Language.Current.GetValue("NMarkIToIII");
                    this.Description = Language.Current.GetValue("DMarkIToIII");
                    this.Group = "__Unused";

                    this.CtorHelperAddSpaceDockTypesForMarks(1, 3, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            case BuyCategory.IthruIV:
                {
                    this.ButtonText = Language.Current.GetValue("BMarkIToIV");
                    this.Name = Language.Current.GetValue("NMarkIToIV");
                    this.Description = Language.Current.GetValue("DMarkIToIV");
                    this.Group = "__Unused";

                    this.CtorHelperAddSpaceDockTypesForMarks(1, 4, true, true, true, true, true, false/*Starship*/, false/*Core*/);
                    break;
                }
            // Two pages of one listing. IthruV names IthruV_Page2 as its overflow, and the page-2
            // category sets PageOffset to 1. Both call the helper with identical arguments, 1 to 5
            // with every flag true, so they hold the same entries. They differ only in these
            // paging fields and in their text keys, built from the enum name, for example
            // "BIthruV_Page2".
            case BuyCategory.IthruV:
            case BuyCategory.IthruV_Page2:
                {
                    this.ButtonText = Language.Current.GetValue("B" + localType);
                    this.Name = Language.Current.GetValue("N" + localType);
                    this.Description = Language.Current.GetValue("D" + localType);
                    this.Group = "SpaceDock";

                    if (localType == BuyCategory.IthruV)
                        this.OverflowCategory = BuyCategory.IthruV_Page2;
                    else
                        this.PageOffset = 1;
                    
                    this.CtorHelperAddSpaceDockTypesForMarks(1, 5, true, true, true, true, true, true, true);
                    break;
                }
            // The three base mercenaries are unconditional. The rest depend on tractor beams,
            // parasites, the index-1 flag, or the index-2 flag together with starships.
            case BuyCategory.Mercenary:
                {
                    this.ButtonText = Language.Current.GetValue("BMercenary");
                    this.Name = Language.Current.GetValue("NMercenary");
                    this.Description = Language.Current.GetValue("DMercenary");
                    this.Group = "Mercenary";

                    this.AddSubType(ForegroundObjectType.MercenaryFighter);
                    this.AddSubType(ForegroundObjectType.MercenaryBomber);
                    this.AddSubType(ForegroundObjectType.MercenaryCruiser);

                    if (Game.Instance.Options.HasTractorBeams == true)
                        this.AddSubType(ForegroundObjectType.MercenaryEtherJet);

                    if (Game.Instance.Options.HasParasites == true)
                        this.AddSubType(ForegroundObjectType.MercenaryParasite);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                        this.AddSubType(ForegroundObjectType.MercenaryZenithBeamFrigate);

                    if (Game.Instance.Options.EnabledExpansions[2] == true)
                    {
                        if (Game.Instance.Options.HasStarships == true)
                            this.AddSubType(ForegroundObjectType.MercenaryNeinzulEnclaveStarship);
                    }

                    break;
                }
            // Passes 5, 5 with Starship true and the Core flag false. Most remapped lower tiers of
            // a core-logic AI end up in this case.
            case BuyCategory.Core:
                {
                    this.ButtonText = Language.Current.GetValue("BCore");
                    this.Name = Language.Current.GetValue("NCore");
                    this.Description = Language.Current.GetValue("DCore");
                    this.Group = "Core";

                    this.CtorHelperAddSpaceDockTypesForMarks(5, 5, true, true, true, true, true, true, false/*Core*/);
                    break;
                }
            // Everything needs the index-1 flag. Translocator also needs teleporting, and
            // MicroParasite also needs parasites.
            case BuyCategory.Experimental:
                {
                    this.ButtonText = Language.Current.GetValue("BExperimental");
                    this.Name = Language.Current.GetValue("NExperimental");
                    this.Description = Language.Current.GetValue("DExperimental");
                    this.Group = "Experimental";

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.SpeedBooster);
                        this.AddSubType(ForegroundObjectType.DecoyDrone);
                        if (Game.Instance.Options.HasTeleporting == true)
                            this.AddSubType(ForegroundObjectType.Translocator);
                        if (Game.Instance.Options.HasParasites == true)
                            this.AddSubType(ForegroundObjectType.MicroParasite);
                        this.AddSubType(ForegroundObjectType.ExperimentalEngineer);
                    }

                    break;
                }
            // Three fixed support units, plus the speed booster and decoy drone under the index-1
            // flag.
            case BuyCategory.SupportCorps:
                {
                    this.ButtonText = Language.Current.GetValue("BSupportCorps");
                    this.Name = Language.Current.GetValue("NSupportCorps");
                    this.Description = Language.Current.GetValue("DSupportCorps");
                    this.Group = "SupportCorps";

                    this.AddSubType(ForegroundObjectType.MunitionsBoosterII);
                    this.AddSubType(ForegroundObjectType.ShieldBearerII);
                    this.AddSubType(ForegroundObjectType.Decloaker);

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.SpeedBooster);
                        this.AddSubType(ForegroundObjectType.DecoyDrone);
                    }

                    break;
                }
            // Starship constructor types for 5, 5 with ShipType.None.
            case BuyCategory.ExperimentalStarship:
                {
                    this.ButtonText = Language.Current.GetValue("BExperimentalStar");
                    this.Name = Language.Current.GetValue("NExperimentalStar");
                    this.Description = Language.Current.GetValue("DExperimentalStar");
                    this.Group = "ExperimentalStar";

                    this.CtorHelperAddStarshipConstructorTypesForMarks(5, 5, ShipType.None);
                    break;
                }
            // No strings or Group; two fixed entries with no option checks.
            case BuyCategory.Marauders:
                {
                    this.AddSubType(ForegroundObjectType.MarauderBuzzBomb);
                    this.AddSubType(ForegroundObjectType.MarauderDaggerFrigate);
                    break;
                }
            case BuyCategory.ResistanceFighters:
                {
                    this.ButtonText = Language.Current.GetValue("BRebels");
                    this.Name = Language.Current.GetValue("NRebels");
                    this.Description = Language.Current.GetValue("DRebels");
                    this.Group = "Rebels";

                    this.AddSubType(ForegroundObjectType.ResistanceFighterBomber);
                    this.AddSubType(ForegroundObjectType.ResistanceFrigate);
                    break;
                }
            // Player-facing trader list. Ion cannons, CounterSpy, SuperFortress and the orbital
            // mass driver need HasHeavyDefense. The index-1 flag adds the machines and jammers.
            case BuyCategory.Traders:
                {
                    this.ButtonText = Language.Current.GetValue("BTraders");
                    this.Name = Language.Current.GetValue("NTraders");
                    this.Description = Language.Current.GetValue("DTraders");
                    this.Group = "Traders";

                    if (Game.Instance.Options.HasHeavyDefense == true)
                    {
                        this.AddSubType(ForegroundObjectType.IonCannonII);
                        this.AddSubType(ForegroundObjectType.IonCannonIII);
                        this.AddSubType(ForegroundObjectType.IonCannonIV);
                        this.AddSubType(ForegroundObjectType.IonCannonV);
                        this.AddSubType(ForegroundObjectType.IonCannonVI);
                        this.AddSubType(ForegroundObjectType.CounterSpy);
                        this.AddSubType(ForegroundObjectType.SuperFortress);
                    }

                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        if (Game.Instance.Options.HasHeavyDefense == true)
                            this.AddSubType(ForegroundObjectType.OrbitalMassDriver);
                        this.AddSubType(ForegroundObjectType.BlackHoleMachine);
                        this.AddSubType(ForegroundObjectType.ZenithPowerGenerator);
                        this.AddSubType(ForegroundObjectType.PlanetaryShieldBooster);
                        this.AddSubType(ForegroundObjectType.NewPlanetaryArmorInhibitor);
                        this.AddSubType(ForegroundObjectType.RadarJammer);
                        this.AddSubType(ForegroundObjectType.RadarJammerII);
                    }

                    break;
                }
            // Weighted AI version with no strings. Ion cannon weight falls as tier rises: 15, 10,
            // 6, 3 and 1 for II through VI.
            case BuyCategory.TradersAI:
                {
                    if (Game.Instance.Options.HasHeavyDefense == true)
                    {
                        this.AddSubType(ForegroundObjectType.IonCannonII, 15);
                        this.AddSubType(ForegroundObjectType.IonCannonIII, 10);
                        this.AddSubType(ForegroundObjectType.IonCannonIV, 6);
                        this.AddSubType(ForegroundObjectType.IonCannonV, 3);
                        this.AddSubType(ForegroundObjectType.IonCannonVI, 1);
                    }

                    this.AddSubType(ForegroundObjectType.WarpGateNoAIP, 9);
                    this.AddSubType(ForegroundObjectType.SpecialForcesCommandPostNoAIP, 20);

                    if (Game.Instance.Options.HasHeavyDefense == true)
                        this.AddSubType(ForegroundObjectType.CoreAIForceField, 9);

                    // The astro train station is added at weight 10 only when this player's
                    // AstroTrains plot intensity is at least one.
                    if (Game.Instance.Options.GetPlayerPlotIntensity(this.PlayerNumber, AIPlot.AstroTrains) >= Mat.One)
                        this.AddSubType(ForegroundObjectType.AstroTrainStationNoAIP, 10);

                    // With the index-1 flag, the black hole machine (10) and one-shot raid engine
                    // (8) are always added. The mass driver (5) and warhead interceptor (1) also
                    // need heavy defense.
                    if (Game.Instance.Options.EnabledExpansions[1] == true)
                    {
                        this.AddSubType(ForegroundObjectType.BlackHoleMachineNoAIP, 10);
                        this.AddSubType(ForegroundObjectType.OneShotRaidEngineNoAIP, 8);
                        if (Game.Instance.Options.HasHeavyDefense == true)
                        {
                            this.AddSubType(ForegroundObjectType.OrbitalMassDriver, 5);
                            this.AddSubType(ForegroundObjectType.CoreWarheadInterceptor, 1);
                        }
                    }

                    break;
                }
            case BuyCategory.RiotControlModulesI:
                {
                    this.ButtonText = Language.Current.GetValue("BModRiot");
                    this.Name = Language.Current.GetValue("NModRiot");
                    this.Description = Language.Current.GetValue("DModRiot");
                    this.Group = "Riot1";

                    this.AddSubType(ForegroundObjectType.RiotControlMachineGunI);
                    this.AddSubType(ForegroundObjectType.RiotControlLaserI);
                    this.AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    this.AddSubType(ForegroundObjectType.RiotControlTractorI);
                    this.AddSubType(ForegroundObjectType.RiotShieldI);

                    break;
                }
            case BuyCategory.RiotControlModulesII:
                {
                    this.ButtonText = Language.Current.GetValue("BModRiot2");
                    this.Name = Language.Current.GetValue("NModRiot2");
                    this.Description = Language.Current.GetValue("DModRiot2");
                    this.Group = "Riot2";

                    this.AddSubType(ForegroundObjectType.RiotControlMachineGunI);
                    this.AddSubType(ForegroundObjectType.RiotControlLaserI);
                    this.AddSubType(ForegroundObjectType.RiotControlMachineGunII);
                    this.AddSubType(ForegroundObjectType.RiotControlLaserII);
                    this.AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    this.AddSubType(ForegroundObjectType.RiotShieldI);
                    this.AddSubType(ForegroundObjectType.RiotControlShotgunII);
                    this.AddSubType(ForegroundObjectType.RiotControlTazerI);
                    this.AddSubType(ForegroundObjectType.RiotShieldII);

                    break;
                }
            case BuyCategory.RiotControlModulesIII:
                {
                    this.ButtonText = Language.Current.GetValue("BModRiot3");
                    this.Name = Language.Current.GetValue("NModRiot3");
                    this.Description = Language.Current.GetValue("DModRiot3");
                    this.Group = "Riot3";

                    this.AddSubType(ForegroundObjectType.RiotControlMachineGunII);
                    this.AddSubType(ForegroundObjectType.RiotControlLaserII);
                    this.AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    this.AddSubType(ForegroundObjectType.RiotControlTractorI);
                    this.AddSubType(ForegroundObjectType.RiotShieldI);
                    this.AddSubType(ForegroundObjectType.RiotControlShotgunII);
                    this.AddSubType(ForegroundObjectType.RiotControlTractorII);
                    this.AddSubType(ForegroundObjectType.RiotControlGravTazer);
                    this.AddSubType(ForegroundObjectType.RiotControlGravGenerator);
                    this.AddSubType(ForegroundObjectType.RiotShieldII);

                    break;
                }
            // All Protector starship modules come from Helper_AddProtectorStarshipModules. This
            // case only sets the generic module strings and the Group.
            case BuyCategory.ProtectorStarshipModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "ProtectorStarship";

                    this.Helper_AddProtectorStarshipModules();

                    break;
                }
            // The number passed to Helper_AddCorvetteModules, 1 to 5, matches the tier in the
            // category and Group name. SpireCorvetteIIIModules passes 3, for example.
            case BuyCategory.SpireCorvetteIModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "SpireCorvetteI";

                    this.Helper_AddCorvetteModules(1);

                    break;
                }
            case BuyCategory.SpireCorvetteIIModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "SpireCorvetteII";

                    this.Helper_AddCorvetteModules(2);

                    break;
                }
            case BuyCategory.SpireCorvetteIIIModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "SpireCorvetteIII";

                    this.Helper_AddCorvetteModules(3);

                    break;
                }
            case BuyCategory.SpireCorvetteIVModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "SpireCorvetteIV";

                    this.Helper_AddCorvetteModules(4);

                    break;
                }
            case BuyCategory.SpireCorvetteVModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "SpireCorvetteV";

                    this.Helper_AddCorvetteModules(5);

                    break;
                }
            // Helper_AddHeroModules receives a hull number and four flags. Judging by these cases,
            // Frigate passes 1, Destroyer 2, Cruiser 3 and Battleship 4. Exactly one flag is true,
            // in the order Human, Zenith, Neinzul, Spire.
            case BuyCategory.HeroHumanFrigateModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(1, true, false, false, false);

                    break;
                }
            case BuyCategory.HeroHumanDestroyerModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(2, true, false, false, false);

                    break;
                }
            case BuyCategory.HeroHumanCruiserModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(3, true, false, false, false);

                    break;
                }
            case BuyCategory.HeroHumanBattleshipModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(4, true, false, false, false);

                    break;
                }
            // Zenith hero modules set the second flag, with the same hull numbering.
            case BuyCategory.HeroZenithFrigateModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(1, false, true, false, false);

                    break;
                }
            case BuyCategory.HeroZenithDestroyerModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(2, false, true, false, false);

                    break;
                }
            case BuyCategory.HeroZenithCruiserModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(3, false, true, false, false);

                    break;
                }
            case BuyCategory.HeroZenithBattleshipModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(4, false, true, false, false);

                    break;
                }
            // Neinzul hero modules set the third flag.
            case BuyCategory.HeroNeinzulFrigateModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(1, false, false, true, false);

                    break;
                }
            case BuyCategory.HeroNeinzulDestroyerModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(2, false, false, true, false);

                    break;
                }
            case BuyCategory.HeroNeinzulCruiserModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(3, false, false, true, false);

                    break;
                }
            case BuyCategory.HeroNeinzulBattleshipModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(4, false, false, true, false);

                    break;
                }
            // Spire hero modules set the fourth flag.
            case BuyCategory.HeroSpireFrigateModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(1, false, false, false, true);

                    break;
                }
            case BuyCategory.HeroSpireDestroyerModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(2, false, false, false, true);

                    break;
                }
            case BuyCategory.HeroSpireCruiserModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(3, false, false, false, true);

                    break;
                }
            case BuyCategory.HeroSpireBattleshipModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Hero";

                    this.Helper_AddHeroModules(4, false, false, false, true);

                    break;
                }
            // Keys built from the enum name give "BHacker", "NHacker" and "DHacker".
            // NomadBeaconHacker and ExileSurveyHacker need the index-6 flag plus AIMinorFactions
            // slots 23 and 24 respectively.
            case BuyCategory.Hacker:
                {
                    this.ButtonText = Language.Current.GetValue("B" + localType);
                    this.Name = Language.Current.GetValue("N" + localType);
                    this.Description = Language.Current.GetValue("D" + localType);
                    this.Group = "Hacker";

                    this.AddSubType(ForegroundObjectType.ScienceLabIII);
                    this.AddSubType(ForegroundObjectType.ShipDesignHacker);
                    this.AddSubType(ForegroundObjectType.FabricatorHacker);
                    this.AddSubType(ForegroundObjectType.AdvancedConstructorHacker);
                    this.AddSubType(ForegroundObjectType.DesignServerCorruptionHacker);
                    this.AddSubType(ForegroundObjectType.DesignServerDownloadHacker);
                    this.AddSubType(ForegroundObjectType.UnitSabotageHacker);
                    this.AddSubType(ForegroundObjectType.SensorHacker);

                    if (Game.Instance.Options.EnabledExpansions[6] == true &&
                        Game.Instance.Options.AIMinorFactions[23] >= 1)
                        this.AddSubType(ForegroundObjectType.NomadBeaconHacker);

                    if (Game.Instance.Options.EnabledExpansions[6] == true &&
                        Game.Instance.Options.AIMinorFactions[24] >= 1)
                        this.AddSubType(ForegroundObjectType.ExileSurveyHacker);

                    break;
                }
            // IsHeroAbilityCategory is set before the helper runs. All four ability cases pass 1
            // and set exactly one faction flag.
            case BuyCategory.HeroHumanAbilities:
                {
                    this.ButtonText = Language.Current.GetValue("BHeroHumanAbilities");
                    this.Name = Language.Current.GetValue("NHeroHumanAbilities");
                    this.Description = Language.Current.GetValue("DHeroHumanAbilities");
                    this.Group = "Hero";

                    this.IsHeroAbilityCategory = true;
                    this.Helper_AddHeroAbilities(1, true, false, false, false);

                    break;
                }
            case BuyCategory.HeroZenithAbilities:
                {
                    this.ButtonText = Language.Current.GetValue("BHeroZenithAbilities");
                    this.Name = Language.Current.GetValue("NHeroZenithAbilities");
                    this.Description = Language.Current.GetValue("DHeroZenithAbilities");
                    this.Group = "Hero";

                    this.IsHeroAbilityCategory = true;
                    this.Helper_AddHeroAbilities(1, false, true, false, false);

                    break;
                }
            case BuyCategory.HeroNeinzulAbilities:
                {
                    this.ButtonText = Language.Current.GetValue("BHeroNeinzulAbilities");
                    this.Name = Language.Current.GetValue("NHeroNeinzulAbilities");
                    this.Description = Language.Current.GetValue("DHeroNeinzulAbilities");
                    this.Group = "Hero";

                    this.IsHeroAbilityCategory = true;
                    this.Helper_AddHeroAbilities(1, false, false, true, false);

                    break;
                }
            case BuyCategory.HeroSpireAbilities:
                {
                    this.ButtonText = Language.Current.GetValue("BHeroSpireAbilities");
                    this.Name = Language.Current.GetValue("NHeroSpireAbilities");
                    this.Description = Language.Current.GetValue("DHeroSpireAbilities");
                    this.Group = "Hero";

                    this.IsHeroAbilityCategory = true;
                    this.Helper_AddHeroAbilities(1, false, false, false, true);

                    break;
                }
            // Fortress modules follow the same one-flag pattern as the hero helpers, each with its
            // own Group.
            case BuyCategory.HumanFortressModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "H_Fort";

                    this.Helper_AddFortressModules(1, true, false, false, false);

                    break;
                }
            case BuyCategory.ZenithFortressModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "Z_Fort";

                    this.Helper_AddFortressModules(1, false, true, false, false);

                    break;
                }
            case BuyCategory.NeinzulFortressModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "N_Fort";

                    this.Helper_AddFortressModules(1, false, false, true, false);

                    break;
                }
            case BuyCategory.SpireFortressModules:
                {
                    this.ButtonText = Language.Current.GetValue("BModGeneric");
                    this.Name = Language.Current.GetValue("NModGeneric");
                    this.Description = Language.Current.GetValue("DModGeneric");
                    this.Group = "S_Fort";

                    this.Helper_AddFortressModules(1, false, false, false, true);

                    break;
                }
            // All four text fields hold the placeholder "Dummy". The list has
            // FreeAgentBasicCommandShip followed by the hero ships of each faction.
            case BuyCategory.HeroShips:
                {
                    this.ButtonText = "Dummy";
                    this.Name = "Dummy";
                    this.Description = "Dummy";
                    this.Group = "Dummy";

                    this.AddSubType(ForegroundObjectType.FreeAgentBasicCommandShip);

                    this.AddSubType(ForegroundObjectType.HeroHumanDestroyer);
                    this.AddSubType(ForegroundObjectType.HeroHumanCruiser);
                    this.AddSubType(ForegroundObjectType.HeroHumanBattleship);

                    this.AddSubType(ForegroundObjectType.HeroZenithFrigate);
                    this.AddSubType(ForegroundObjectType.HeroZenithDestroyer);
                    this.AddSubType(ForegroundObjectType.HeroZenithCruiser);
                    this.AddSubType(ForegroundObjectType.HeroZenithBattleship);

                    this.AddSubType(ForegroundObjectType.HeroNeinzulFrigate);
                    this.AddSubType(ForegroundObjectType.HeroNeinzulDestroyer);
                    this.AddSubType(ForegroundObjectType.HeroNeinzulCruiser);
                    this.AddSubType(ForegroundObjectType.HeroNeinzulBattleship);

                    this.AddSubType(ForegroundObjectType.HeroSpireFrigate);
                    this.AddSubType(ForegroundObjectType.HeroSpireDestroyer);
                    this.AddSubType(ForegroundObjectType.HeroSpireCruiser);
                    this.AddSubType(ForegroundObjectType.HeroSpireBattleship);

                    break;
                }
            // Each faction reward category lists that faction's normal combat ship, advanced
            // combat ship and command ship, with no option checks.
            case BuyCategory.HumanMinerRewardShips:
                {
                    this.ButtonText = Language.Current.GetValue("BHumanMinerRewardShips");
                    this.Name = Language.Current.GetValue("NHumanMinerRewardShips");
                    this.Description = Language.Current.GetValue("DHumanMinerRewardShips");
                    this.Group = "HumanMinerRewardShips";

                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanMinerNormalCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanMinerAdvancedCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanMinerCommandShip);

                    break;
                }
            case BuyCategory.HumanResistanceRewardShips:
                {
                    this.ButtonText = Language.Current.GetValue("BHumanResistanceRewardShips");
                    this.Name = Language.Current.GetValue("NHumanResistanceRewardShips");
                    this.Description = Language.Current.GetValue("DHumanResistanceRewardShips");
                    this.Group = "HumanResistanceRewardShips";

                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanResistanceNormalCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanResistanceAdvancedCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledHumanResistanceCommandShip);

                    break;
                }
            case BuyCategory.ZenithRefugeeRewardShips:
                {
                    this.ButtonText = Language.Current.GetValue("BZenithRefugeeRewardShips");
                    this.Name = Language.Current.GetValue("NZenithRefugeeRewardShips");
                    this.Description = Language.Current.GetValue("DZenithRefugeeRewardShips");
                    this.Group = "ZenithRefugeeRewardShips";

                    this.AddSubType(ForegroundObjectType.PlayerControlledZenithRefugeeNormalCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledZenithRefugeeAdvancedCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledZenithRefugeeCommandShip);

                    break;
                }
            case BuyCategory.NeinzulMournerRewardShips:
                {
                    this.ButtonText = Language.Current.GetValue("BNeinzulMournerRewardShips");
                    this.Name = Language.Current.GetValue("NNeinzulMournerRewardShips");
                    this.Description = Language.Current.GetValue("DNeinzulMournerRewardShips");
                    this.Group = "NeinzulMournerRewardShips";

                    this.AddSubType(ForegroundObjectType.PlayerControlledNeinzulMournerNormalCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledNeinzulMournerAdvancedCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledNeinzulMournerCommandShip);

                    break;
                }
            case BuyCategory.GraySpireRewardShips:
                {
                    this.ButtonText = Language.Current.GetValue("BGraySpireRewardShips");
                    this.Name = Language.Current.GetValue("NGraySpireRewardShips");
                    this.Description = Language.Current.GetValue("DGraySpireRewardShips");
                    this.Group = "GraySpireRewardShips";

                    this.AddSubType(ForegroundObjectType.PlayerControlledGraySpireNormalCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledGraySpireAdvancedCombatShip);
                    this.AddSubType(ForegroundObjectType.PlayerControlledGraySpireCommandShip);

                    break;
                }
            // Weights halve with ship size: 8, 4, 2 and 1, from light attack craft to command
            // ship. The two cases below use the same numbers for their factions.
            case BuyCategory.DimensionalPrisonControllerShips_HumanMarauder:
                {
                    this.ButtonText = "Dummy";
                    this.Name = "Dummy";
                    this.Description = "Dummy";
                    this.Group = "Dummy";

                    this.AddSubType(ForegroundObjectType.HumanMarauderLightAttackCraft, 8);
                    this.AddSubType(ForegroundObjectType.HumanMarauderNormalCombatShip, 4);
                    this.AddSubType(ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2);
                    this.AddSubType(ForegroundObjectType.HumanMarauderCommandShip, 1);

                    break;
                }
            case BuyCategory.DimensionalPrisonControllerShips_NeinzulAstrid:
                {
                    this.ButtonText = "Dummy";
                    this.Name = "Dummy";
                    this.Description = "Dummy";
                    this.Group = "Dummy";

                    this.AddSubType(ForegroundObjectType.NeinzulAstridEnemyToAllLightAttackCraft, 8);
                    this.AddSubType(ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 4);
                    this.AddSubType(ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 2);
                    this.AddSubType(ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 1);

                    break;
                }
            case BuyCategory.DimensionalPrisonControllerShips_DarkSpire:
                {
                    this.ButtonText = "Dummy";
                    this.Name = "Dummy";
                    this.Description = "Dummy";
                    this.Group = "Dummy";

                    this.AddSubType(ForegroundObjectType.DarkSpireLightAttackCraft, 8);
                    this.AddSubType(ForegroundObjectType.DarkSpireNormalCombatShip, 4);
                    this.AddSubType(ForegroundObjectType.DarkSpireAdvancedCombatShip, 2);
                    this.AddSubType(ForegroundObjectType.DarkSpireCommandShip, 1);

                    break;
                }
            // Each of these Fallen Spire categories lists a single structure or ship under a Group
            // named after the category.
            case BuyCategory.FallenSpire_FirstShard:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_FirstShard");
                    this.Name = Language.Current.GetValue("NFallenSpire_FirstShard");
                    this.Description = Language.Current.GetValue("DFallenSpire_FirstShard");
                    this.Group = "FallenSpire_FirstShard";

                    this.AddSubType(ForegroundObjectType.FallenSpire_SubspaceReceiver);

                    break;
                }
            case BuyCategory.FallenSpire_RefugeeShip:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_RefugeeShip");
                    this.Name = Language.Current.GetValue("NFallenSpire_RefugeeShip");
                    this.Description = Language.Current.GetValue("DFallenSpire_RefugeeShip");
                    this.Group = "FallenSpire_RefugeeShip";

                    this.AddSubType(ForegroundObjectType.FallenSpire_RefugeeOutpost);

                    break;
                }
            // Every shipyard hull case shares Group FallenSpire_SpireShipyard. Each adds the hull
            // of its case.
            case BuyCategory.FallenSpire_SpireShipyard_Frigate:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_Frigate");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_Frigate");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_Frigate");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.SpireHeavyBeamFrigate);

                    break;
                }
            case BuyCategory.FallenSpire_ShardBuiltColonyShip:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_ShardBuiltColonyShip");
                    this.Name = Language.Current.GetValue("NFallenSpire_ShardBuiltColonyShip");
                    this.Description = Language.Current.GetValue("DFallenSpire_ShardBuiltColonyShip");
                    this.Group = "FallenSpire_ShardBuiltColonyShip";

                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireColonyShip);

                    break;
                }
            case BuyCategory.FallenSpire_SpireExoGalacticTransceiver:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireExoGalacticTransceiver");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireExoGalacticTransceiver");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireExoGalacticTransceiver");
                    this.Group = "FallenSpire_SpireExoGalacticTransceiver";

                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver);

                    break;
                }
            case BuyCategory.FallenSpire_SpireCityHub:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireCityHub");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireCityHub");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireCityHub");
                    this.Group = "FallenSpire_SpireCityHub";

                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireCityHub);

                    break;
                }
            case BuyCategory.FallenSpire_SpireCityFacilities:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireCityFacilities");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireCityFacilities");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireCityFacilities");
                    this.Group = "FallenSpire_SpireCityFacilities";

                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireShardReactor);
                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireHabitationCenter);
                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireShipyard);
                    this.AddSubType(ForegroundObjectType.FallenSpire_SpireGalacticCapitol);

                    break;
                }
            // City defense modules: laser cannons in four tiers, and heavy beam, plasma siege,
            // rail and shield in three tiers each.
            case BuyCategory.FallenSpire_SpireDefenseModules:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireDefenseModules");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireDefenseModules");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireDefenseModules");
                    this.Group = "FallenSpire_SpireDefenseModules";

                    this.AddSubType(ForegroundObjectType.SpireCityLaserCannonModule);
                    this.AddSubType(ForegroundObjectType.SpireCityLaserCannonModuleII);
                    this.AddSubType(ForegroundObjectType.SpireCityLaserCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.SpireCityLaserCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.SpireCityHeavyBeamCannonModule);
                    this.AddSubType(ForegroundObjectType.SpireCityHeavyBeamCannonModuleII);
                    this.AddSubType(ForegroundObjectType.SpireCityHeavyBeamCannonModuleIII);

                    this.AddSubType(ForegroundObjectType.SpireCityPlasmaSiegeCannon);
                    this.AddSubType(ForegroundObjectType.SpireCityPlasmaSiegeCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCityPlasmaSiegeCannonIII);

                    this.AddSubType(ForegroundObjectType.SpireCityRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCityRailCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCityRailCannonIII);

                    this.AddSubType(ForegroundObjectType.SpireCityShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCityShieldGeneratorII);
                    this.AddSubType(ForegroundObjectType.SpireCityShieldGeneratorIII);

                    break;
                }
            case BuyCategory.FallenSpire_SpireShipyard_Destroyer:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_Destroyer");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_Destroyer");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_Destroyer");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.SpireDestroyer);

                    break;
                }
            // Module lists grow with hull size. The destroyer gets two marks each of laser, beam,
            // rail and shield. The cruiser gets three of each plus one plasma siege cannon. The
            // battleship gets four plus two plasma, and the dreadnought and super-dreadnought four
            // plus three plasma.
            case BuyCategory.FallenSpire_SpireModules_Destroyer:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireModules_Destroyer");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireModules_Destroyer");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireModules_Destroyer");
                    this.Group = "FallenSpire_SpireModules_Destroyer";

                    this.AddSubType(ForegroundObjectType.LaserCannonModule);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleII);

                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleI);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorII);

                    break;
                }
            case BuyCategory.FallenSpire_SpireShipyard_Cruiser:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_Cruiser");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_Cruiser");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_Cruiser");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.SpireCruiser);

                    break;
                }
            case BuyCategory.FallenSpire_SpireModules_Cruiser:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireModules_Cruiser");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireModules_Cruiser");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireModules_Cruiser");
                    this.Group = "FallenSpire_SpireModules_Cruiser";

                    this.AddSubType(ForegroundObjectType.LaserCannonModule);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIII);

                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleI);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannon);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIII);
                    
                    break;
                }
            case BuyCategory.FallenSpire_SpireShipyard_Battleship:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_Battleship");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_Battleship");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_Battleship");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.SpireBattleship);

                    break;
                }
            case BuyCategory.FallenSpire_SpireModules_Battleship:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireModules_Battleship");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireModules_Battleship");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireModules_Battleship");
                    this.Group = "FallenSpire_SpireModules_Battleship";

                    this.AddSubType(ForegroundObjectType.LaserCannonModule);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleI);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannonII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIV);

                    break;
                }
            case BuyCategory.FallenSpire_SpireShipyard_Dreadnought:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_Dreadnought");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_Dreadnought");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_Dreadnought");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.SpireDreadnought);

                    break;
                }
            case BuyCategory.FallenSpire_SpireModules_Dreadnought:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireModules_Dreadnought");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireModules_Dreadnought");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireModules_Dreadnought");
                    this.Group = "FallenSpire_SpireModules_Dreadnought";

                    this.AddSubType(ForegroundObjectType.LaserCannonModule);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleI);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannonIII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIV);
                    
                    break;
                }
            case BuyCategory.FallenSpire_SpireModules_SuperDreadnought:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireModules_SuperDreadnought");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireModules_SuperDreadnought");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireModules_SuperDreadnought");
                    this.Group = "FallenSpire_SpireModules_SuperDreadnought";

                    this.AddSubType(ForegroundObjectType.LaserCannonModule);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.LaserCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleI);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIII);
                    this.AddSubType(ForegroundObjectType.HeavyBeamCannonModuleIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipRailCannonIV);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannon);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannonII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipPlasmaSiegeCannonIII);

                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGenerator);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIII);
                    this.AddSubType(ForegroundObjectType.SpireCapitalShipShieldGeneratorIV);

                    break;
                }
            case BuyCategory.FallenSpire_SpireShipyard_ColonyShip:
                {
                    this.ButtonText = Language.Current.GetValue("BFallenSpire_SpireShipyard_ColonyShip");
                    this.Name = Language.Current.GetValue("NFallenSpire_SpireShipyard_ColonyShip");
                    this.Description = Language.Current.GetValue("DFallenSpire_SpireShipyard_ColonyShip");
                    this.Group = "FallenSpire_SpireShipyard";

                    this.AddSubType(ForegroundObjectType.FallenSpire_LocallyBuiltSpireColonyShip);
                    break;
                }
            case BuyCategory.AsteroidsI:
                {
                    this.AddSubType(ForegroundObjectType.Reptite, 20);
                    this.AddSubType(ForegroundObjectType.Pysite, 10);
                    this.AddSubType(ForegroundObjectType.Xampite, 1);
                    break;
                }
            case BuyCategory.AsteroidsII:
                {
                    this.AddSubType(ForegroundObjectType.Reptite, 5);
                    this.AddSubType(ForegroundObjectType.Pysite, 20);
                    this.AddSubType(ForegroundObjectType.Xampite, 10);
                    break;
                }
            case BuyCategory.AsteroidsIII:
                {
                    this.AddSubType(ForegroundObjectType.Pysite, 10);
                    this.AddSubType(ForegroundObjectType.Xampite, 20);
                    this.AddSubType(ForegroundObjectType.Ebonite, 1);
                    break;
                }
            case BuyCategory.AsteroidsIV:
                {
                    this.AddSubType(ForegroundObjectType.Xampite, 20);
                    this.AddSubType(ForegroundObjectType.Ebonite, 20);
                    this.AddSubType(ForegroundObjectType.Adamantite, 1);
                    break;
                }
            case BuyCategory.AsteroidsV:
                {
                    this.AddSubType(ForegroundObjectType.Ebonite, 30);
                    this.AddSubType(ForegroundObjectType.Adamantite, 5);
                    this.AddSubType(ForegroundObjectType.Titanite, 1);
                    break;
                }
            case BuyCategory.AsteroidsVI:
                {
                    this.AddSubType(ForegroundObjectType.Ebonite, 30);
                    this.AddSubType(ForegroundObjectType.Adamantite, 10);
                    this.AddSubType(ForegroundObjectType.Titanite, 5);
                    break;
                }
            // Mining enclosure entries need the index-3 flag and at least one of AIMinorFactions
            // slots 15, 16 or 17. Without them, only strings and Group are set.
            case BuyCategory.Reptite:
                {
                    this.ButtonText = Language.Current.GetValue("BReptite");
                    this.Name = Language.Current.GetValue("NReptite");
                    this.Description = Language.Current.GetValue("DReptite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRam_Reptite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftImplosion_Reptite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearer_Reptite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftSiegeTower_Reptite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftIon_Reptite_1_N);
                        }
                    }

                    break;
                }
            case BuyCategory.Pysite:
                {
                    this.ButtonText = Language.Current.GetValue("BPysite");
                    this.Name = Language.Current.GetValue("NPysite");
                    this.Description = Language.Current.GetValue("DPysite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            // Scout needs cloaking. Jumpship needs both cloaking and teleporting,
                            // because its check is nested. Martyr needs tractor beams; the
                            // remaining enclosures need only the outer checks.
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScout_Pysite_2_N);
                                if (Game.Instance.Options.HasTeleporting == true)
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpship_Pysite_2_N);
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRam_Pysite_4_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamII_Pysite_2_Y);
                            if (Game.Instance.Options.HasTractorBeams == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftMartyrII_Pysite_1_Y);
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftImplosionII_Pysite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftSiegeTowerII_Pysite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearer_Pysite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftAttritioner_Pysite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftIonII_Pysite_1_N);
                        }
                    }

                    break;
                }
            case BuyCategory.Xampite:
                {
                    this.ButtonText = Language.Current.GetValue("BXampite");
                    this.Name = Language.Current.GetValue("NXampite");
                    this.Description = Language.Current.GetValue("DXampite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScout_Xampite_4_N);
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutII_Xampite_2_Y);
                                if (Game.Instance.Options.HasTeleporting == true)
                                {
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpship_Xampite_4_N);
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipII_Xampite_2_Y);
                                }
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamII_Xampite_4_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamIII_Xampite_2_Y);
                            if (Game.Instance.Options.HasTractorBeams == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftMartyrIII_Xampite_1_Y);
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftImplosionIII_Xampite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftSiegeTowerIII_Xampite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearerII_Xampite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftAttritionerII_Xampite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftIonIII_Xampite_1_N);
                            // Cloaking is checked a second time for the penetrator, which is added
                            // after the unconditional entries rather than in the scout block.
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftPenetrator_Xampite_1_N);
                        }
                    }

                    break;
                }
            case BuyCategory.Ebonite:
                {
                    this.ButtonText = Language.Current.GetValue("BEbonite");
                    this.Name = Language.Current.GetValue("NEbonite");
                    this.Description = Language.Current.GetValue("DEbonite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutII_Ebonite_4_N);
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutIII_Ebonite_2_Y);
                                if (Game.Instance.Options.HasTeleporting == true)
                                {
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipII_Ebonite_4_N);
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipIII_Ebonite_2_Y);
                                }
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamIII_Ebonite_4_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamIV_Ebonite_2_Y);
                            if (Game.Instance.Options.HasTractorBeams == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftMartyrIV_Ebonite_1_Y);
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftImplosionIV_Ebonite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftSiegeTowerIV_Ebonite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearerIII_Ebonite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftAttritionerIII_Ebonite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftIonIV_Ebonite_1_N);
                            // Ebonite adds two penetrator entries under this second cloaking
                            // check.
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftPenetratorII_Ebonite_2_N);
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftPenetratorIII_Ebonite_1_Y);
                            }
                        }
                    }

                    break;
                }
            case BuyCategory.Adamantite:
                {
                    this.ButtonText = Language.Current.GetValue("BAdamantite");
                    this.Name = Language.Current.GetValue("NAdamantite");
                    this.Description = Language.Current.GetValue("DAdamantite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutIII_Adamantite_4_N);
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutIV_Adamantite_2_Y);
                                if (Game.Instance.Options.HasTeleporting == true)
                                {
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipIII_Adamantite_4_N);
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipIV_Adamantite_2_Y);
                                }
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamIV_Adamantite_4_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftRamV_Adamantite_2_Y);
                            if (Game.Instance.Options.HasTractorBeams == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftMartyrV_Adamantite_1_Y);
                            }
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftImplosionV_Adamantite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftSiegeTowerV_Adamantite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearerIV_Adamantite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftAttritionerIV_Adamantite_1_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftIonV_Adamantite_1_N);
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftPenetratorIV_Adamantite_1_N);
                        }
                    }

                    break;
                }
            case BuyCategory.Titanite:
                {
                    this.ButtonText = Language.Current.GetValue("BTitanite");
                    this.Name = Language.Current.GetValue("NTitanite");
                    this.Description = Language.Current.GetValue("DTitanite");
                    this.Group = "Asteroids";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        if (Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                            Game.Instance.Options.AIMinorFactions[17] >= 1)
                        {
                            if (Game.Instance.Options.HasCloaking == true)
                            {
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutIV_Titanite_4_N);
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftScoutV_Titanite_2_Y);
                                if (Game.Instance.Options.HasTeleporting == true)
                                {
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipIV_Titanite_4_N);
                                    this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftJumpshipV_Titanite_2_Y);
                                }
                            }
                            // Titanite has no ram, martyr, implosion, siege tower or ion
                            // enclosures, only scouts, jumpships, shield bearer, attritioner and
                            // penetrator.
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftShieldBearerV_Titanite_2_N);
                            this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftAttritionerV_Titanite_1_N);
                            if (Game.Instance.Options.HasCloaking == true)
                                this.AddSubType(ForegroundObjectType.SpireMiningEnclosure_SpirecraftPenetratorV_Titanite_1_N);
                        }
                    }

                    break;
                }
            // The strings are fixed at NeverVisibleToPlayer. The outer case groups five tiers, and
            // the inner switch on localType picks the matching raid starship. Each category
            // therefore holds one raid starship when starships are enabled, and none otherwise.
            case BuyCategory.HackingResponse_RaidI:
            case BuyCategory.HackingResponse_RaidII:
            case BuyCategory.HackingResponse_RaidIII:
            case BuyCategory.HackingResponse_RaidIV:
            case BuyCategory.HackingResponse_RaidV:
                {
                    this.ButtonText = "NeverVisibleToPlayer";
                    this.Name = "NeverVisibleToPlayer";
                    this.Description = "NeverVisibleToPlayer";
                    this.Group = "NeverVisibleToPlayer";

                    if (Game.Instance.Options.HasStarships == true)
                    {
                        switch (localType)
                        {
                            case BuyCategory.HackingResponse_RaidI:
                                {
                                    this.AddSubType(ForegroundObjectType.AIRaidStarship);
                                    break;
                                }
                            case BuyCategory.HackingResponse_RaidII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIRaidStarshipII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_RaidIII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIRaidStarshipIII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_RaidIV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIRaidStarshipIV);
                                    break;
                                }
                            case BuyCategory.HackingResponse_RaidV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIRaidStarshipV);
                                    break;
                                }
                        }
                    }

                    break;
                }
            // Same layout gated by the index-3 flag, with one zombie guardian per tier.
            case BuyCategory.HackingResponse_ZombieI:
            case BuyCategory.HackingResponse_ZombieII:
            case BuyCategory.HackingResponse_ZombieIII:
            case BuyCategory.HackingResponse_ZombieIV:
            case BuyCategory.HackingResponse_ZombieV:
                {
                    this.ButtonText = "NeverVisibleToPlayer";
                    this.Name = "NeverVisibleToPlayer";
                    this.Description = "NeverVisibleToPlayer";
                    this.Group = "NeverVisibleToPlayer";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        switch (localType)
                        {
                            case BuyCategory.HackingResponse_ZombieI:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianZombie);
                                    break;
                                }
                            case BuyCategory.HackingResponse_ZombieII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianZombieII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_ZombieIII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianZombieIII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_ZombieIV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianZombieIV);
                                    break;
                                }
                            case BuyCategory.HackingResponse_ZombieV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianZombieV);
                                    break;
                                }
                        }
                    }

                    break;
                }
            // Same layout with one gravity guardian per tier, also under the index-3 flag.
            case BuyCategory.HackingResponse_GravityI:
            case BuyCategory.HackingResponse_GravityII:
            case BuyCategory.HackingResponse_GravityIII:
            case BuyCategory.HackingResponse_GravityIV:
            case BuyCategory.HackingResponse_GravityV:
                {
                    this.ButtonText = "NeverVisibleToPlayer";
                    this.Name = "NeverVisibleToPlayer";
                    this.Description = "NeverVisibleToPlayer";
                    this.Group = "NeverVisibleToPlayer";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        switch (localType)
                        {
                            case BuyCategory.HackingResponse_GravityI:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianGravity);
                                    break;
                                }
                            case BuyCategory.HackingResponse_GravityII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianGravityII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_GravityIII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianGravityIII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_GravityIV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianGravityIV);
                                    break;
                                }
                            case BuyCategory.HackingResponse_GravityV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianGravityV);
                                    break;
                                }
                        }
                    }

                    break;
                }
            // Each sniper response tier adds two guardians, sniper and spider, of that tier.
            case BuyCategory.HackingResponse_SniperI:
            case BuyCategory.HackingResponse_SniperII:
            case BuyCategory.HackingResponse_SniperIII:
            case BuyCategory.HackingResponse_SniperIV:
            case BuyCategory.HackingResponse_SniperV:
                {
                    this.ButtonText = "NeverVisibleToPlayer";
                    this.Name = "NeverVisibleToPlayer";
                    this.Description = "NeverVisibleToPlayer";
                    this.Group = "NeverVisibleToPlayer";

                    if (Game.Instance.Options.EnabledExpansions[3] == true)
                    {
                        switch (localType)
                        {
                            case BuyCategory.HackingResponse_SniperI:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianSniper);
                                    this.AddSubType(ForegroundObjectType.AIGuardianSpider);
                                    break;
                                }
                            case BuyCategory.HackingResponse_SniperII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianSniperII);
                                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_SniperIII:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIII);
                                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIII);
                                    break;
                                }
                            case BuyCategory.HackingResponse_SniperIV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianSniperIV);
                                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderIV);
                                    break;
                                }
                            case BuyCategory.HackingResponse_SniperV:
                                {
                                    this.AddSubType(ForegroundObjectType.AIGuardianSniperV);
                                    this.AddSubType(ForegroundObjectType.AIGuardianSpiderV);
                                    break;
                                }
                        }
                    }

                    break;
                }
            // The drone helper is called with 1 as the start and the tier as the end, for example
            // 1, 3 for NeinzulDroneIthruIII. This matches the IthruN cases.
            case BuyCategory.NeinzulDroneIthruI:
                {
                    this.ButtonText = Language.Current.GetValue("BNeinzulDroneMarkIToI");
                    this.Name = Language.Current.GetValue("NNeinzulDroneMarkIToI");
                    this.Description = Language.Current.GetValue("DNeinzulDroneMarkIToI");
                    this.Group = "NeinzulEnclaveI";

                    this.CtorHelperAddNeinzulDroneTypesForMarks(1, 1);
                    break;
                }
            case BuyCategory.NeinzulDroneIthruII:
                {
                    this.ButtonText = Language.Current.GetValue("BNeinzulDroneMarkIToII");
                    this.Name = Language.Current.GetValue("NNeinzulDroneMarkIToII");
                    this.Description = Language.Current.GetValue("DNeinzulDroneMarkIToII");
                    this.Group = "NeinzulEnclaveII";

                    this.CtorHelperAddNeinzulDroneTypesForMarks(1, 2);
                    break;
                }
            case BuyCategory.NeinzulDroneIthruIII:
                {
                    this.ButtonText = Language.Current.GetValue("BNeinzulDroneMarkIToIII");
                    this.Name = Language.Current.GetValue("NNeinzulDroneMarkIToIII");
                    this.Description = Language.Current.GetValue("DNeinzulDroneMarkIToIII");
                    this.Group = "SpaceDock";

                    this.CtorHelperAddNeinzulDroneTypesForMarks(1, 3);
                    break;
                }
            case BuyCategory.NeinzulDroneIthruIV:
                {
                    this.ButtonText = Language.Current.GetValue("BNeinzulDroneMarkIToIV");
                    this.Name = Language.Current.GetValue("NNeinzulDroneMarkIToIV");
                    this.Description = Language.Current.GetValue("DNeinzulDroneMarkIToIV");
                    this.Group = "NeinzulEnclaveIV";

                    this.CtorHelperAddNeinzulDroneTypesForMarks(1, 4);
                    break;
                }
            // Only the Starship flag is true here, with range 1 to N for tier N, so IthruIV passes
            // 1, 4.
            case BuyCategory.NeinzulCombatCarrierInternalProductionIthruI:
                {
                    this.ButtonText = Language.Current.GetValue("NeinzulCombatCarrierInternalProductionIthruI");
                    this.Name = Language.Current.GetValue("NNeinzulCombatCarrierInternalProductionIthruI");
                    this.Description = Language.Current.GetValue("DNeinzulCombatCarrierInternalProductionIthruI");
                    this.Group = "NeinzulCombatCarrierI";

                    CtorHelperAddSpaceDockTypesForMarks(1, 1, false, false, false, false, false, true, false);
                    break;
                }
            case BuyCategory.NeinzulCombatCarrierInternalProductionIthruII:
                {
                    this.ButtonText = Language.Current.GetValue("NeinzulCombatCarrierInternalProductionIthruII");
                    this.Name = Language.Current.GetValue("NNeinzulCombatCarrierInternalProductionIthruII");
                    this.Description = Language.Current.GetValue("DNeinzulCombatCarrierInternalProductionIthruII");
                    this.Group = "NeinzulCombatCarrierII";

                    CtorHelperAddSpaceDockTypesForMarks(1, 2, false, false, false, false, false, true, false);
                    break;
                }
            case BuyCategory.NeinzulCombatCarrierInternalProductionIthruIII:
                {
                    this.ButtonText = Language.Current.GetValue("NeinzulCombatCarrierInternalProductionIthruIII");
                    this.Name = Language.Current.GetValue("NNeinzulCombatCarrierInternalProductionIthruIII");
                    this.Description = Language.Current.GetValue("DNeinzulCombatCarrierInternalProductionIthruIII");
                    this.Group = "NeinzulCombatCarrierIII";

                    CtorHelperAddSpaceDockTypesForMarks(1, 3, false, false, false, false, false, true, false);
                    break;
                }
            case BuyCategory.NeinzulCombatCarrierInternalProductionIthruIV:
                {
                    this.ButtonText = Language.Current.GetValue("NeinzulCombatCarrierInternalProductionIthruIV");
                    this.Name = Language.Current.GetValue("NNeinzulCombatCarrierInternalProductionIthruIV");
                    this.Description = Language.Current.GetValue("DNeinzulCombatCarrierInternalProductionIthruIV");
                    this.Group = "NeinzulCombatCarrierIV";

                    CtorHelperAddSpaceDockTypesForMarks(1, 4, false, false, false, false, false, true, false);
                    break;
                }
            case BuyCategory.NeinzulCombatCarrierInternalProductionIthruV:
                {
                    this.ButtonText = Language.Current.GetValue("NeinzulCombatCarrierInternalProductionIthruV");
                    this.Name = Language.Current.GetValue("NNeinzulCombatCarrierInternalProductionIthruV");
                    this.Description = Language.Current.GetValue("DNeinzulCombatCarrierInternalProductionIthruV");
                    this.Group = "NeinzulCombatCarrierV";

                    CtorHelperAddSpaceDockTypesForMarks(1, 5, false, false, false, false, false, true, false);
                    break;
                }
        }

        // Nothing in this method assigns SubCategories directly. If it is still null after the
        // switch, an empty array replaces it, so code reading it afterwards gets an empty array
        // and never null.
        if (this.SubCategories == null)
            this.SubCategories = new BuyCategory[] { }; // initialize to empty list if no sub-types.
    }
}
