/*
 * Each method decides, for a saved foreground object being read back, whether its stored type
 * should be dropped or rewritten. The type is passed by ref. The removal check returns true when
 * an AI-owned object should be discarded. The three upgrade checks swap legacy types for current
 * ones and return true only when the type actually changed. The AI checks act only for AI players,
 * the non-AI check ignores the owner, and the module check finds its parent through the
 * client-side parent-to-module mapping on Game.Instance.
 */
using System.Collections.Generic;

public partial class ForegroundObject
{
	/// <summary>
	/// Returns true when an object owned by an AI player should be discarded; for any non-AI owner
	/// it returns false without looking at the type. Type is taken by ref but never reassigned.
	/// PlanetToBe may be null, and only the DataCenter and core shield cases read it, each behind a
	/// null check.
	/// </summary>
	bool CheckAIRemoveUnusedFGTypeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber, int FGVersion)
	{
		// The players array is indexed directly, so PlayerNumber must be a valid index here.
		if (Game.Instance.players[PlayerNumber].Type != PlayerType.AI) return false;
		switch (Type)
		{
			// Every type in this block is dropped for AI owners, whatever the planet or save
			// version.
			case ForegroundObjectType.Turret:
			case ForegroundObjectType.SniperTurret:
			case ForegroundObjectType.MissileTurret:
			case ForegroundObjectType.TractorBeamTurret:
			case ForegroundObjectType.MLRSTurret:
			case ForegroundObjectType.MLRSTurretII:
			case ForegroundObjectType.TractorBeamTurretII:
			case ForegroundObjectType.CounterSniperTurret:
			case ForegroundObjectType.TachyonBeamEmitter:
			case ForegroundObjectType.StealthTachyonBeamEmitter:
			case ForegroundObjectType.CounterMissileTurret:
			case ForegroundObjectType.CoreTurret:
			case ForegroundObjectType.LightningTurret:
			case ForegroundObjectType.LazerTurret:
			case ForegroundObjectType.MineLayer:
			case ForegroundObjectType.TurretII:
			case ForegroundObjectType.TurretIII:
			case ForegroundObjectType.EngineerDrone:
			case ForegroundObjectType.EngineerDroneII:
			case ForegroundObjectType.EngineerDroneIII:
			case ForegroundObjectType.MLRSTurretIII:
			case ForegroundObjectType.CounterNegativeEnergyTurret:
			case ForegroundObjectType.MobileRepairStation:
			case ForegroundObjectType.SpiderTurret:
			case ForegroundObjectType.MissileTurretII:
			case ForegroundObjectType.MissileTurretIII:
			case ForegroundObjectType.LazerTurretII:
			case ForegroundObjectType.LazerTurretIII:
			case ForegroundObjectType.TractorBeamTurretIII:
			case ForegroundObjectType.LightningTurretII:
			case ForegroundObjectType.LightningTurretIII:
			case ForegroundObjectType.GravitationalTurret:
			case ForegroundObjectType.GravitationalTurretII:
			case ForegroundObjectType.GravitationalTurretIII:
			case ForegroundObjectType.ExperimentalEngineer:
			case ForegroundObjectType.CleanupDrone:
			case ForegroundObjectType.TurretRemains:
			case ForegroundObjectType.TurretIIRemains:
			case ForegroundObjectType.TurretIIIRemains:
			case ForegroundObjectType.SniperTurretRemains:
			case ForegroundObjectType.SpiderTurretRemains:
			case ForegroundObjectType.MLRSTurretRemains:
			case ForegroundObjectType.MLRSTurretIIRemains:
			case ForegroundObjectType.MLRSTurretIIIRemains:
			case ForegroundObjectType.MissileTurretRemains:
			case ForegroundObjectType.MissileTurretIIRemains:
			case ForegroundObjectType.MissileTurretIIIRemains:
			case ForegroundObjectType.LazerTurretRemains:
			case ForegroundObjectType.LazerTurretIIRemains:
			case ForegroundObjectType.LazerTurretIIIRemains:
			case ForegroundObjectType.LightningTurretRemains:
			case ForegroundObjectType.LightningTurretIIRemains:
			case ForegroundObjectType.LightningTurretIIIRemains:
			case ForegroundObjectType.CounterSniperTurretRemains:
			case ForegroundObjectType.CounterNegativeEnergyTurretRemains:
			case ForegroundObjectType.CounterMissileTurretRemains:
			case ForegroundObjectType.TractorBeamTurretRemains:
			case ForegroundObjectType.TractorBeamTurretIIRemains:
			case ForegroundObjectType.TractorBeamTurretIIIRemains:
			case ForegroundObjectType.GravitationalTurretRemains:
			case ForegroundObjectType.GravitationalTurretIIRemains:
			case ForegroundObjectType.GravitationalTurretIIIRemains:
			case ForegroundObjectType.TachyonBeamEmitterRemains:
			case ForegroundObjectType.StealthTachyonBeamEmitterRemains:
			case ForegroundObjectType.CoreTurretRemains:
			case ForegroundObjectType.HeavyBeamTurret:
			case ForegroundObjectType.HeavyBeamTurretII:
			case ForegroundObjectType.HeavyBeamTurretIII:
			case ForegroundObjectType.HeavyBeamTurretRemains:
			case ForegroundObjectType.HeavyBeamTurretIIRemains:
			case ForegroundObjectType.HeavyBeamTurretIIIRemains:
			case ForegroundObjectType.FlakTurret:
			case ForegroundObjectType.FlakTurretII:
			case ForegroundObjectType.FlakTurretIII:
			case ForegroundObjectType.FlakTurretRemains:
			case ForegroundObjectType.FlakTurretIIRemains:
			case ForegroundObjectType.FlakTurretIIIRemains:
			case ForegroundObjectType.FortressIRemains:
			case ForegroundObjectType.FortressIIRemains:
			case ForegroundObjectType.FortressIIIRemains:
			case ForegroundObjectType.ForcefieldIRemains:
			case ForegroundObjectType.ForcefieldIIRemains:
			case ForegroundObjectType.ForcefieldIIIRemains:
			case ForegroundObjectType.HardenedForcefieldIRemains:
			case ForegroundObjectType.HardenedForcefieldIIRemains:
			case ForegroundObjectType.HardenedForcefieldIIIRemains:
			case ForegroundObjectType.EconICommandStationRemains:
			case ForegroundObjectType.EconIICommandStationRemains:
			case ForegroundObjectType.EconIIICommandStationRemains:
			case ForegroundObjectType.LogisticsICommandStationRemains:
			case ForegroundObjectType.LogisticsIICommandStationRemains:
			case ForegroundObjectType.LogisticsIIICommandStationRemains:
			case ForegroundObjectType.MilitaryICommandStationRemains:
			case ForegroundObjectType.MilitaryIICommandStationRemains:
			case ForegroundObjectType.MilitaryIIICommandStationRemains:
			case ForegroundObjectType.WarpJammerCommandStationRemains:
			case ForegroundObjectType.MiniFortressRemains:
				return true;
			// A DataCenter is dropped only on a core AI planet; elsewhere it breaks out and still
			// faces the player-unit test below.
			case ForegroundObjectType.DataCenter:
				if ((PlanetToBe != null) && PlanetToBe.IsCoreAIPlanet) return true;
				break;
			case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
			case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
			case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
			case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
			case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
				// Core shield generators are dropped on any planet that was or is a player home,
				// meaning PlayerHomePlanet is 0 or higher.
				if ((PlanetToBe != null) && (PlanetToBe.WasOriginallyHomePlanet || (PlanetToBe.PlayerHomePlanet >= 0))) return true;
				// If the planet check passes, they are still dropped whenever the game options
				// turn core shield generators off.
				if (!Game.Instance.Options.HasCoreShieldGenerators) return true;
				break;
			case ForegroundObjectType.SpireBladeSpawner:
			case ForegroundObjectType.SpireBladeSpawnerII:
			case ForegroundObjectType.SpireBladeSpawnerIII:
			case ForegroundObjectType.SpireBladeSpawnerIV:
			case ForegroundObjectType.CoreSpireBladeSpawner:
				// The version gate is strict: FGVersion 7 drops the spawner, while 8 or later
				// breaks out to the player-unit test.
				if (FGVersion < 8) return true;
				break;
			case ForegroundObjectType.AstroTrain:
			case ForegroundObjectType.AstroTrainII:
			case ForegroundObjectType.AstroTrainIII:
			case ForegroundObjectType.TurretTrain:
			case ForegroundObjectType.TurretTrainII:
			case ForegroundObjectType.TurretTrainIII:
			case ForegroundObjectType.BoosterTrain:
			case ForegroundObjectType.BoosterTrainII:
			case ForegroundObjectType.BoosterTrainIII:
			case ForegroundObjectType.RegeneratorTrain:
			case ForegroundObjectType.RegeneratorTrainII:
			case ForegroundObjectType.RegeneratorTrainIII:
				// Trains are dropped from versions 0 through 8 and kept from 9 onward, subject to
				// the test below.
				if (FGVersion < 9) return true;
				break;
			case ForegroundObjectType.LightningTorpedoFrigate:
			case ForegroundObjectType.LightningTorpedoFrigateII:
			case ForegroundObjectType.LightningTorpedoFrigateIII:
			case ForegroundObjectType.LightningTorpedoFrigateIV:
			case ForegroundObjectType.CoreLightningTorpedoFrigate:
				// Dropped from saves older than version 10.
				if (FGVersion < 10) return true;
				break;
		}
		
		// Every type that breaks out of the switch, and every type not named in it, must be
		// flagged in FgObjectIsPlayerUnit or it is dropped. The enum value is used directly as the
		// table index.
		if (!DatabaseContent.FgObjectIsPlayerUnit[(int)Type]) return true;
		
		return false;
	}
	
	/// <summary>
	/// Rewrites player-style or retired types into their AI counterparts for AI owners. Non-AI
	/// owners get false with Type untouched. The result compares the final type with the type on
	/// entry.
	/// </summary>
	bool CheckAIUpgradeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber)
	{
		Player playerBuyingNow = Game.Instance.players[PlayerNumber];
		if (playerBuyingNow.Type != PlayerType.AI) return false;
		
		// Kept so the return value covers changes from both the switch and the home-planet pass
		// that follows it.
		ForegroundObjectType OldType = Type;
		
		switch (Type)
		{
			case ForegroundObjectType.ForceFieldGenerator: Type = ForegroundObjectType.AIForceFieldII; break;
			case ForegroundObjectType.MobileForceFieldGenerator: Type = ForegroundObjectType.AIForceFieldIII; break;
			case ForegroundObjectType.LightForceFieldGenerator: Type = ForegroundObjectType.AIForceField; break;
			case ForegroundObjectType.FortressII: Type = ForegroundObjectType.AIFortressII; break;
			case ForegroundObjectType.SuperFortress: Type = ForegroundObjectType.AISuperFortress; break;
			
			// Seeding the generator with FGObjectNumber makes the draw repeatable for a given
			// object.
			case ForegroundObjectType.OrbitalCommandStation: Type = playerBuyingNow.AIPlayersOnly_GetNormalOrbitalCommandStationType(PlanetToBe, new MersenneTwister(FGObjectNumber)); break;
			
			case ForegroundObjectType.ArmoredGolem: Type = ForegroundObjectType.ArmoredGolemAI; break;
			case ForegroundObjectType.ArtilleryGolem: Type = ForegroundObjectType.ArtilleryGolemAI; break;
			case ForegroundObjectType.BlackWidowGolem: Type = ForegroundObjectType.BlackWidowGolemAI; break;
			case ForegroundObjectType.RegeneratorGolem: Type = ForegroundObjectType.RegeneratorGolemAI; break;
			case ForegroundObjectType.BotnetGolem: Type = ForegroundObjectType.BotnetGolemAI; break;
			case ForegroundObjectType.UnusedCoreCommandStationOld: Type = playerBuyingNow.AIPlayersOnly_GetHomeCommandStationType(); break;
			
			case ForegroundObjectType.UnusedCoreCommandPostOld:
			case ForegroundObjectType.UnusedCoreCommandPostStealthOld:
				// Category 72's subtype list supplies the candidates, and an index seeded by the
				// object number picks one.
				List<ForegroundObjectType> CCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[72].SubTypes;
				Type = CCSubTypeList[new MersenneTwister(FGObjectNumber).Next(0, CCSubTypeList.Count)];
				break;
			
			case ForegroundObjectType.UnusedCommandPostOld:
			case ForegroundObjectType.UnusedStealthCommandPostOld:
				List<ForegroundObjectType> PirateCCSubTypeList = null;
				// This branch reads PlanetToBe without a null check, so it relies on a planet
				// being supplied.
				if (PlanetToBe.PlayerHomePlanet >= 0)
				{
					PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[72].SubTypes;
				}
				else if (PlanetToBe.IsCoreAIPlanet)
				{
					PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[78].SubTypes;
				}
				else
				{
					// Original tech levels 2 to 5 map to categories 75 to 78, and any other level,
					// such as 1, falls back to 74. Core AI planets share category 78 with level 5,
					// and player home planets use 72.
					switch (PlanetToBe.AIOriginalTechLevel)
					{
						case 2: PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[75].SubTypes; break;
						case 3: PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[76].SubTypes; break;
						case 4: PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[77].SubTypes; break;
						case 5: PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[78].SubTypes; break;
						default: PirateCCSubTypeList = playerBuyingNow.AIBuyCategoriesBase[74].SubTypes; break;
					}
				}
				// The same seeded-draw pattern as above, applied to whichever category list was
				// chosen.
				Type = PirateCCSubTypeList[new MersenneTwister(FGObjectNumber).Next(0, PirateCCSubTypeList.Count)];
				break;
			
			case ForegroundObjectType.UnusedPermaMineOld: Type = ForegroundObjectType.Mine; break;
			
			case ForegroundObjectType.RaidStarship: Type = ForegroundObjectType.AIRaidStarship; break;
			case ForegroundObjectType.RaidStarshipII: Type = ForegroundObjectType.AIRaidStarshipII; break;
			case ForegroundObjectType.RaidStarshipIII: Type = ForegroundObjectType.AIRaidStarshipIII; break;
			case ForegroundObjectType.Fortress: Type = ForegroundObjectType.AIFortressI; break;
			case ForegroundObjectType.FlyingFortress: Type = ForegroundObjectType.AIFortressIII; break;
			case ForegroundObjectType.SpirecraftShieldBearer: Type = ForegroundObjectType.AISpirecraftShieldBearer; break;
			case ForegroundObjectType.SpirecraftShieldBearerII: Type = ForegroundObjectType.AISpirecraftShieldBearerII; break;
			case ForegroundObjectType.SpirecraftShieldBearerIII: Type = ForegroundObjectType.AISpirecraftShieldBearerIII; break;
			case ForegroundObjectType.SpirecraftShieldBearerIV: Type = ForegroundObjectType.AISpirecraftShieldBearerIV; break;
			case ForegroundObjectType.SpirecraftShieldBearerV: Type = ForegroundObjectType.AISpirecraftShieldBearerV; break;
			case ForegroundObjectType.PlanetaryShieldInhibitor: Type = ForegroundObjectType.NewPlanetaryArmorInhibitor; break;
		}
		
		// The second pass runs after the switch, so rewrites chain. A ForceFieldGenerator on an
		// original home planet goes to AIForceFieldII and then to CoreAIForceField. A type that
		// was already AIForceField is also converted, even though the switch left it alone.
		if (PlanetToBe != null)
		{
			if (PlanetToBe.WasOriginallyHomePlanet)
			{
				switch (Type)
				{
					case ForegroundObjectType.AIForceField:
					case ForegroundObjectType.AIForceFieldII:
					case ForegroundObjectType.AIForceFieldIII:
						Type = ForegroundObjectType.CoreAIForceField;
						break;
				}
			}
		}
		
		// True when either pass changed the type, including a case where the result differs from
		// the entry value after a chained rewrite.
		return (OldType != Type);
	}
	
	/// <summary>
	/// Applies to every owner, AI or not. Retired crystal deposit and crystal harvester types
	/// become energy capsules and metal harvesters of the same tier. PlanetaryShieldInhibitor gets
	/// the same rewrite here that the AI check gives it, so the result is the same for all owners.
	/// </summary>
	bool CheckNonAIUpgradeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber)
	{
		Player playerBuyingNow = Game.Instance.players[PlayerNumber];
		
		ForegroundObjectType OldType = Type;
		
		switch (Type)
		{
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalDeposit: Type = ForegroundObjectType.EnergyCapsule; break;
			
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvester: Type = ForegroundObjectType.MetalHarvester; break;
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterII: Type = ForegroundObjectType.MetalHarvesterII; break;
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterIII: Type = ForegroundObjectType.MetalHarvesterIII; break;
			
			case ForegroundObjectType.PlanetaryShieldInhibitor: Type = ForegroundObjectType.NewPlanetaryArmorInhibitor; break;
		}
		
		return (OldType != Type);
	}
	
	/// <summary>
	/// Upgrades module types according to the parent that carries the module. The parent is looked
	/// up by this object's FGObjectNumber in the temporary mapping. It stays null when there is no
	/// entry or when TryGetFgObject finds nothing, and that null case changes which rules apply
	/// below.
	/// </summary>
	public bool CheckModuleUpgradeOnLoad(ref ForegroundObjectType Type, int PlayerNumber)
	{
		ForegroundObject parentFG = null;
		if (Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings.ContainsKey(FGObjectNumber))
			parentFG = Game.Instance.TryGetFgObject(Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings[FGObjectNumber]);

		ForegroundObjectType OldType = Type;
		
		bool playerIsHumanPlayer = false;
		bool moduleIsSpireCityModule = false;
		bool moduleIsSpireCapitalShipModule = false;
		if (parentFG != null)
		{
			// The parent's immutable type sorts it into one of three groups: a spire city
			// building, a spire capital ship, or neither, which sets neither flag.
			switch (parentFG.UnitData.Immutable.Type)
			{
				case ForegroundObjectType.FallenSpire_SpireShardReactor:
				case ForegroundObjectType.FallenSpire_SpireHabitationCenter:
					moduleIsSpireCityModule = true;
					break;
				case ForegroundObjectType.SpireDestroyer:
				case ForegroundObjectType.SpireCruiser:
				case ForegroundObjectType.SpireBattleship:
				case ForegroundObjectType.SpireDreadnought:
				case ForegroundObjectType.SpireSuperDreadnought:
					moduleIsSpireCapitalShipModule = true;
					break;
			}
		}
		
		// Unlike the other checks, this one bounds-checks PlayerNumber and null-checks the player.
		// An out-of-range number or an empty slot counts as not human.
		if ((PlayerNumber >= 0) && (PlayerNumber < Game.Instance.players.Length))
		{
			Player playerWhoseShipOwnsModule = Game.Instance.players[PlayerNumber];
			if ((playerWhoseShipOwnsModule != null) &&
			    (playerWhoseShipOwnsModule.Type != PlayerType.AI))
			{
				playerIsHumanPlayer = true;
			}
		}
		
		// Laser cannon and heavy beam cannon modules on a spire city parent become their spire
		// city variants of the same tier. Other module types pass through unchanged.
		if (moduleIsSpireCityModule)
		{
			switch (Type)
			{
				case ForegroundObjectType.LaserCannonModule: Type = ForegroundObjectType.SpireCityLaserCannonModule; break;
				case ForegroundObjectType.LaserCannonModuleII: Type = ForegroundObjectType.SpireCityLaserCannonModuleII; break;
				case ForegroundObjectType.LaserCannonModuleIII: Type = ForegroundObjectType.SpireCityLaserCannonModuleIII; break;
				case ForegroundObjectType.LaserCannonModuleIV: Type = ForegroundObjectType.SpireCityLaserCannonModuleIV; break;
				
				case ForegroundObjectType.HeavyBeamCannonModuleI: Type = ForegroundObjectType.SpireCityHeavyBeamCannonModule; break;
				case ForegroundObjectType.HeavyBeamCannonModuleII: Type = ForegroundObjectType.SpireCityHeavyBeamCannonModuleII; break;
				case ForegroundObjectType.HeavyBeamCannonModuleIII: Type = ForegroundObjectType.SpireCityHeavyBeamCannonModuleIII; break;
			}
		}
		
		// Forcefield modules become capital-ship shield generators on spire capital ships, and on
		// human-owned modules whose parent is not known yet.
		if (moduleIsSpireCapitalShipModule || (parentFG == null && playerIsHumanPlayer))
		{
			// For example, a ForcefieldModuleII under a SpireCruiser becomes
			// SpireCapitalShipShieldGeneratorII. If the parent is known but is not a spire capital
			// ship, the module keeps its type even when its owner is human.
			switch (Type)
			{
				case ForegroundObjectType.ForcefieldModule: Type = ForegroundObjectType.SpireCapitalShipShieldGenerator; break;
				case ForegroundObjectType.ForcefieldModuleII: Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorII; break;
				case ForegroundObjectType.ForcefieldModuleIII: Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorIII; break;
				case ForegroundObjectType.ForcefieldModuleIV: Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorIV; break;
			}
		}
			
		// True only if one of the two rewrite blocks changed the type.
		return (Type != OldType);
	}
}
