using Ionic.Zlib;

public partial class Buy
{
	/// <summary>
	/// Builds the space dock's offer list for marks StartingMark through EndingMark. Each call
	/// below passes one family of ship types, up to four ordinary marks and a fifth type, so the
	/// order of the types inside a call matches the mark order. The calls run in a fixed order, so
	/// the list fills in that same order. A type is added only when its category flag is set and
	/// the game options or expansions it needs are on.
	/// </summary>
	private void CtorHelperAddSpaceDockTypesForMarks(int StartingMark, int EndingMark, bool IncludeNormal, bool IncludeStealth, bool IncludeParasite, bool IncludeBomber, bool IncludeExplosive, bool IncludeYounglings, bool IncludeExperimentals)
	{
#region Base classes
		// Scouts are offered only to a buyer that is not the computer opponent, and only when
		// cloaking is on. The computer opponent never gets this scout family from this method,
		// even with IncludeNormal set.
		if(!IsForAI && Game.Instance.Options.HasCloaking && IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ScoutDrone, ForegroundObjectType.ArmoredScout, ForegroundObjectType.StealthScout, ForegroundObjectType.TachyonScout); //starting mark, ending mark, type 1, type 2, type 3, type 4
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Fighter, ForegroundObjectType.FighterII, ForegroundObjectType.FighterIII, ForegroundObjectType.FighterIV, ForegroundObjectType.CoreFighter); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		// Bombers have their own flag, so a caller can ask for bombers without the normal combat
		// ships, or the other way round.
		if(IncludeBomber)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Bomber, ForegroundObjectType.BomberII, ForegroundObjectType.BomberIII, ForegroundObjectType.BomberIV, ForegroundObjectType.CoreBomber); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.MissileShip, ForegroundObjectType.MissileShipII, ForegroundObjectType.Cruiser, ForegroundObjectType.CruiserIV, ForegroundObjectType.CoreBattleCruiser); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Raider, ForegroundObjectType.RaiderII, ForegroundObjectType.RaiderIII, ForegroundObjectType.RaiderIV, ForegroundObjectType.CoreRaider); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LazerGatling, ForegroundObjectType.LazerGatlingII, ForegroundObjectType.LazerGatlingIII, ForegroundObjectType.LazerGatlingIV, ForegroundObjectType.CoreDrone); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.DeflectorDrone, ForegroundObjectType.DeflectorDroneII, ForegroundObjectType.DeflectorDroneIII, ForegroundObjectType.DeflectorDroneIV, ForegroundObjectType.CoreDeflectorDrone); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpaceTank, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpaceTankIII, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.CoreSpaceTank); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ArmorShip, ForegroundObjectType.ArmorShipII, ForegroundObjectType.ArmorShipIII, ForegroundObjectType.ArmorShipIV, ForegroundObjectType.CoreArmorShip); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.AntiArmorShip, ForegroundObjectType.AntiArmorShipII, ForegroundObjectType.AntiArmorShipIII, ForegroundObjectType.AntiArmorShipIV, ForegroundObjectType.CoreAntiArmorShip); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.MLRS, ForegroundObjectType.MLRSII, ForegroundObjectType.MLRSIII, ForegroundObjectType.MLRSIV, ForegroundObjectType.CoreMLRS); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
#endregion
#region Subexpansion 1
		// The teleport families here also need IncludeNormal. With teleporting off, they drop out
		// even when every flag is set.
		if(Game.Instance.Options.HasTeleporting)
		{
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.TeleportRaider, ForegroundObjectType.TeleportRaiderII, ForegroundObjectType.TeleportRaiderIII, ForegroundObjectType.TeleportRaiderIV, ForegroundObjectType.CoreTeleportRaider); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.TeleportBattleStation, ForegroundObjectType.TeleportBattleStationII, ForegroundObjectType.TeleportBattleStationIII, ForegroundObjectType.TeleportBattleStationIV, ForegroundObjectType.CoreTeleportBattleStation); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
		// The families from here to the end of the region are not inside any expansion check. They
		// depend only on their flags and on the option checks shown next to them.
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.BulletproofFighter, ForegroundObjectType.BulletproofFighterII, ForegroundObjectType.BulletproofFighterIII, ForegroundObjectType.BulletproofFighterIV, ForegroundObjectType.CoreBulletproofFighter); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ElectricShuttle, ForegroundObjectType.ElectricShuttleII, ForegroundObjectType.ElectricShuttleIII, ForegroundObjectType.ElectricShuttleIV, ForegroundObjectType.CoreElectricShuttle); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Sniper, ForegroundObjectType.SniperII, ForegroundObjectType.SniperIII, ForegroundObjectType.SniperIV, ForegroundObjectType.CoreSniper); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ShieldBearer, ForegroundObjectType.ShieldBearerII, ForegroundObjectType.ShieldBearerIII, ForegroundObjectType.ShieldBearerIV, ForegroundObjectType.CoreShieldBearer); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		// Parasite families come only from IncludeParasite, never from IncludeNormal, and then
		// only when the parasites option is on.
		if(Game.Instance.Options.HasParasites)
		{
			if(IncludeParasite)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Parasite, ForegroundObjectType.ParasiteII, ForegroundObjectType.ParasiteIII, ForegroundObjectType.ParasiteIV, ForegroundObjectType.CoreLeech); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.VorticularCutlass, ForegroundObjectType.VorticularCutlassII, ForegroundObjectType.VorticularCutlassIII, ForegroundObjectType.VorticularCutlassIV, ForegroundObjectType.CoreVorticularCutlass); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Spider, ForegroundObjectType.SpiderII, ForegroundObjectType.SpiderIII, ForegroundObjectType.SpiderIV, ForegroundObjectType.AntiStarshipArachnid); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		// Stealth families need both the cloaking option and IncludeStealth. With cloaking off,
		// IncludeStealth has no effect here.
		if(Game.Instance.Options.HasCloaking)
		{
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Infiltrator, ForegroundObjectType.InfiltratorII, ForegroundObjectType.InfiltratorIII, ForegroundObjectType.InfiltratorIV, ForegroundObjectType.CoreInfiltrator); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.EyeBot, ForegroundObjectType.EyeBotII, ForegroundObjectType.EyeBotIII, ForegroundObjectType.EyeBotIV, ForegroundObjectType.CoreEyeBot); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.MunitionsBooster, ForegroundObjectType.MunitionsBoosterII, ForegroundObjectType.MunitionsBoosterIII, ForegroundObjectType.MunitionsBoosterIV, ForegroundObjectType.CoreMunitionsBooster); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		if(Game.Instance.Options.HasCloaking)
		{
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.VampireClaw, ForegroundObjectType.VampireClawII, ForegroundObjectType.VampireClawIII, ForegroundObjectType.VampireClawIV, ForegroundObjectType.CoreDemonHand); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Raptor, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorIII, ForegroundObjectType.RaptorIV, ForegroundObjectType.CorePredator); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.AutocannonMinipod, ForegroundObjectType.AutocannonMinipodII, ForegroundObjectType.AutocannonMinipodIII, ForegroundObjectType.AutocannonMinipodIV, ForegroundObjectType.CoreAutocannonMinipod); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeStealth)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpacePlane, ForegroundObjectType.SpacePlaneII, ForegroundObjectType.SpacePlaneIII, ForegroundObjectType.SpacePlaneIV, ForegroundObjectType.CoreAstroPlane); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// EtherJet is nested under both cloaking and tractor beams, so turning off either
			// option removes it.
			if(Game.Instance.Options.HasTractorBeams)
			{
				if(IncludeStealth)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.EtherJet, ForegroundObjectType.EtherJetII, ForegroundObjectType.EtherJetIII, ForegroundObjectType.EtherJetIV, ForegroundObjectType.CoreEtherJet); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
		}
		if(IncludeNormal)
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.MicroFighter, ForegroundObjectType.MicroFighterII, ForegroundObjectType.MicroFighterIII, ForegroundObjectType.MicroFighterIV, ForegroundObjectType.CoreMicroFighter); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
#endregion
#region Subexpansion 2
		// EnabledExpansions is indexed from zero, and the base game takes no slot. Subexpansion N
		// reads index N-1, so this array needs at least seven entries, because index 6 is read
		// further down.
		if(Game.Instance.Options.EnabledExpansions[1])
		{
			if(IncludeBomber)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithBombardment, ForegroundObjectType.ZenithBombardmentII, ForegroundObjectType.ZenithBombardmentIII, ForegroundObjectType.ZenithBombardmentIV, ForegroundObjectType.CoreZenithBombardment); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// The auto-bomb family is asked for through IncludeExplosive, like the mini ram and
			// the railpod. A caller that asks only for Normal never gets these.
			if(IncludeExplosive)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithAutoBomb, ForegroundObjectType.ZenithAutoBombII, ForegroundObjectType.ZenithAutoBombIII, ForegroundObjectType.ZenithAutoBombIV, ForegroundObjectType.CoreZenithAutoBomb); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.GrenadeLauncher, ForegroundObjectType.GrenadeLauncherII, ForegroundObjectType.GrenadeLauncherIII, ForegroundObjectType.GrenadeLauncherIV, ForegroundObjectType.CoreGrenadeLauncher); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeBomber)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithElectricBomber, ForegroundObjectType.ZenithElectricBomberII, ForegroundObjectType.ZenithElectricBomberIII, ForegroundObjectType.ZenithElectricBomberIV, ForegroundObjectType.CoreZenithElectricBomber); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SentinelFrigate, ForegroundObjectType.SentinelFrigateII, ForegroundObjectType.SentinelFrigateIII, ForegroundObjectType.SentinelFrigateIV, ForegroundObjectType.CoreSentinelFrigate); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithMirror, ForegroundObjectType.ZenithMirrorII, ForegroundObjectType.ZenithMirrorIII, ForegroundObjectType.ZenithMirrorIV, ForegroundObjectType.CoreZenithMirror); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithParalyzer, ForegroundObjectType.ZenithParalyzerII, ForegroundObjectType.ZenithParalyzerIII, ForegroundObjectType.ZenithParalyzerIV, ForegroundObjectType.CoreZenithParalyzer); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ShieldBooster, ForegroundObjectType.ShieldBoosterII, ForegroundObjectType.ShieldBoosterIII, ForegroundObjectType.ShieldBoosterIV, ForegroundObjectType.CoreShieldBooster); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithBeamFrigate, ForegroundObjectType.ZenithBeamFrigateII, ForegroundObjectType.ZenithBeamFrigateIII, ForegroundObjectType.ZenithBeamFrigateIV, ForegroundObjectType.CoreZenithBeamFrigate); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithChameleon, ForegroundObjectType.ZenithChameleonII, ForegroundObjectType.ZenithChameleonIII, ForegroundObjectType.ZenithChameleonIV, ForegroundObjectType.CoreZenithChameleon); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithPolarizer, ForegroundObjectType.ZenithPolarizerII, ForegroundObjectType.ZenithPolarizerIII, ForegroundObjectType.ZenithPolarizerIV, ForegroundObjectType.CoreZenithPolarizer); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithViralShredder, ForegroundObjectType.ZenithViralShredderII, ForegroundObjectType.ZenithViralShredderIII, ForegroundObjectType.ZenithViralShredderIV, ForegroundObjectType.CoreZenithViralShredder); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ImpulseReactionEmitter, ForegroundObjectType.ImpulseReactionEmitterII, ForegroundObjectType.ImpulseReactionEmitterIII, ForegroundObjectType.ImpulseReactionEmitterIV, ForegroundObjectType.CoreImpulseReactionEmitter); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.AcidSprayer, ForegroundObjectType.AcidSprayerII, ForegroundObjectType.AcidSprayerIII, ForegroundObjectType.AcidSprayerIV, ForegroundObjectType.CoreAcidSprayer); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
#endregion
#region Subexpansion 3
		// The Youngling families are skipped entirely when IsForAIReinforcements is set, whatever
		// the flags say. This is separate from IsForAI, so a computer opponent buying for some
		// other purpose can still get them.
		if(Game.Instance.Options.EnabledExpansions[2])
		{
			if(!IsForAIReinforcements)
			{
				// Younglings pass with either IncludeNormal or IncludeYounglings. A caller that
				// asks only for Younglings gets this group without pulling in the normal ships.
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingCommando, ForegroundObjectType.YounglingCommandoII, ForegroundObjectType.YounglingCommandoIII, ForegroundObjectType.YounglingCommandoIV, ForegroundObjectType.CoreYounglingCommando); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingTiger, ForegroundObjectType.YounglingTigerII, ForegroundObjectType.YounglingTigerIII, ForegroundObjectType.YounglingTigerIV, ForegroundObjectType.CoreYounglingTiger); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingVulture, ForegroundObjectType.YounglingVultureII, ForegroundObjectType.YounglingVultureIII, ForegroundObjectType.YounglingVultureIV, ForegroundObjectType.CoreYounglingVulture); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingWeasel, ForegroundObjectType.YounglingWeaselII, ForegroundObjectType.YounglingWeaselIII, ForegroundObjectType.YounglingWeaselIV, ForegroundObjectType.CoreYounglingWeasel); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingNanoswarm, ForegroundObjectType.YounglingNanoswarmII, ForegroundObjectType.YounglingNanoswarmIII, ForegroundObjectType.YounglingNanoswarmIV, ForegroundObjectType.CoreYounglingNanoswarm); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
		}
#endregion
#region Subexpansion 4
		if(Game.Instance.Options.EnabledExpansions[3])
		{
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireArmorRotter, ForegroundObjectType.SpireArmorRotterII, ForegroundObjectType.SpireArmorRotterIII, ForegroundObjectType.SpireArmorRotterIV, ForegroundObjectType.CoreSpireArmorRotter); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// Besides the expansion, this family also needs the fast drones option. The rest of
			// the Spire group only needs IncludeNormal or its own mechanic option.
			if(IncludeNormal && Game.Instance.Options.HasFastDrones)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireBladeSpawner, ForegroundObjectType.SpireBladeSpawnerII, ForegroundObjectType.SpireBladeSpawnerIII, ForegroundObjectType.SpireBladeSpawnerIV, ForegroundObjectType.CoreSpireBladeSpawner); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireGravityDrain, ForegroundObjectType.SpireGravityDrainII, ForegroundObjectType.SpireGravityDrainIII, ForegroundObjectType.SpireGravityDrainIV, ForegroundObjectType.CoreSpireGravityDrain); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireGravityRipper, ForegroundObjectType.SpireGravityRipperII, ForegroundObjectType.SpireGravityRipperIII, ForegroundObjectType.SpireGravityRipperIV, ForegroundObjectType.CoreSpireGravityRipper); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// The maw family depends on the swallowers option as well as the expansion.
			if(Game.Instance.Options.HasSwallowers)
			{
				if(IncludeNormal)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireMaw, ForegroundObjectType.SpireMawII, ForegroundObjectType.SpireMawIII, ForegroundObjectType.SpireMawIV, ForegroundObjectType.CoreSpireMaw); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
			if(IncludeExplosive)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireMiniRam, ForegroundObjectType.SpireMiniRamII, ForegroundObjectType.SpireMiniRamIII, ForegroundObjectType.SpireMiniRamIV, ForegroundObjectType.CoreSpireMiniRam); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(Game.Instance.Options.HasCloaking)
			{
				if(IncludeStealth)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireStealthBattleship, ForegroundObjectType.SpireStealthBattleshipII, ForegroundObjectType.SpireStealthBattleshipIII, ForegroundObjectType.SpireStealthBattleshipIV, ForegroundObjectType.CoreSpireStealthBattleship); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
			// Both the parasite and the teleport options must be on, since this family combines
			// the two mechanics. It is still asked for through IncludeParasite, not IncludeNormal.
			if(Game.Instance.Options.HasParasites && Game.Instance.Options.HasTeleporting)
			{
				if(IncludeParasite)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireTeleportingLeech, ForegroundObjectType.SpireTeleportingLeechII, ForegroundObjectType.SpireTeleportingLeechIII, ForegroundObjectType.SpireTeleportingLeechIV, ForegroundObjectType.CoreSpireTeleportingLeech); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
			if(Game.Instance.Options.HasTractorBeams)
			{
				if(IncludeNormal)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireTractorPlatform, ForegroundObjectType.SpireTractorPlatformII, ForegroundObjectType.SpireTractorPlatformIII, ForegroundObjectType.SpireTractorPlatformIV, ForegroundObjectType.CoreSpireTractorPlatform); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
		}
#endregion
#region Subexpansion 5
		if(Game.Instance.Options.EnabledExpansions[4])
		{
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithMedicFrigate, ForegroundObjectType.ZenithMedicFrigateII, ForegroundObjectType.ZenithMedicFrigateIII, ForegroundObjectType.ZenithMedicFrigateIV, ForegroundObjectType.CoreZenithMedicFrigate); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// Both the tractor beam and the fast drones options must be on before this family can
			// appear.
			if(Game.Instance.Options.HasTractorBeams && Game.Instance.Options.HasFastDrones)
			{
				if(IncludeNormal)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.TackleDroneLauncher, ForegroundObjectType.TackleDroneLauncherII, ForegroundObjectType.TackleDroneLauncherIII, ForegroundObjectType.TackleDroneLauncherIV, ForegroundObjectType.CoreTackleDroneLauncher); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulScapegoat, ForegroundObjectType.NeinzulScapegoatII, ForegroundObjectType.NeinzulScapegoatIII, ForegroundObjectType.NeinzulScapegoatIV, ForegroundObjectType.CoreNeinzulScapegoat); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireRailcluster, ForegroundObjectType.SpireRailclusterII, ForegroundObjectType.SpireRailclusterIII, ForegroundObjectType.SpireRailclusterIV, ForegroundObjectType.CoreSpireRailcluster); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeBomber)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithSiegeEngine, ForegroundObjectType.ZenithSiegeEngineII, ForegroundObjectType.ZenithSiegeEngineIII, ForegroundObjectType.ZenithSiegeEngineIV, ForegroundObjectType.CoreZenithSiegeEngine); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(Game.Instance.Options.HasCloaking)
			{
				if(IncludeStealth)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithReprocessor, ForegroundObjectType.ZenithReprocessorII, ForegroundObjectType.ZenithReprocessorIII, ForegroundObjectType.ZenithReprocessorIV, ForegroundObjectType.CoreZenithReprocessor); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
			// This is the same reinforcement exclusion as the expansion 3 Younglings, applied to
			// the single Firefly family here. The unbraced nested ifs both guard the one call
			// below.
			if(!IsForAIReinforcements)
				if(IncludeNormal || IncludeYounglings)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingFirefly, ForegroundObjectType.YounglingFireflyII, ForegroundObjectType.YounglingFireflyIII, ForegroundObjectType.YounglingFireflyIV, ForegroundObjectType.CoreYounglingFirefly); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Saboteur, ForegroundObjectType.SaboteurII, ForegroundObjectType.SaboteurIII, ForegroundObjectType.SaboteurIV, ForegroundObjectType.CoreSaboteur); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
#endregion
#region Subexpansion 6
		if(Game.Instance.Options.EnabledExpansions[5])
		{
			// The computer opponent is never offered this family, even when the expansion is on
			// and IncludeNormal is set.
			if(IncludeNormal && !IsForAI)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LightningTorpedoFrigate, ForegroundObjectType.LightningTorpedoFrigateII, ForegroundObjectType.LightningTorpedoFrigateIII, ForegroundObjectType.LightningTorpedoFrigateIV, ForegroundObjectType.CoreLightningTorpedoFrigate); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeExplosive)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulRailpod, ForegroundObjectType.NeinzulRailpodII, ForegroundObjectType.NeinzulRailpodIII, ForegroundObjectType.NeinzulRailpodIV, ForegroundObjectType.CoreNeinzulRailpod); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			if(IncludeNormal)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithHydra, ForegroundObjectType.ZenithHydraII, ForegroundObjectType.ZenithHydraIII, ForegroundObjectType.ZenithHydraIV, ForegroundObjectType.CoreZenithHydra); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			// This Youngling family needs cloaking on as well as a Normal or Youngling flag.
			// Unlike the other Youngling families, it is not excluded for reinforcements.
			if((IncludeNormal || IncludeYounglings) && Game.Instance.Options.HasCloaking)
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.YounglingShrike, ForegroundObjectType.YounglingShrikeII, ForegroundObjectType.YounglingShrikeIII, ForegroundObjectType.YounglingShrikeIV, ForegroundObjectType.CoreYounglingShrike); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
		}
#endregion
#region Subexpansion 7
		if(Game.Instance.Options.EnabledExpansions[6])
		{
			// This region holds one family, and it needs the swallowers option. The fifth slot
			// here is a fifth mark type of the same family, not a Core type.
			if(Game.Instance.Options.HasSwallowers)
			{
				if(IncludeNormal)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Powerslaver, ForegroundObjectType.PowerslaverII, ForegroundObjectType.PowerslaverIII, ForegroundObjectType.PowerslaverIV, ForegroundObjectType.PowerslaverV); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
		}
#endregion
#region Experimentals
		// Experimentals use only the fifth slot. The four ordinary mark slots are passed as
		// default(ForegroundObjectType), the enum's zero value, so what gets added for these
		// depends on how CtorHelperAddTypesByMarks treats that value. They also depend on
		// expansion index 1 being on, not on a category flag, so IncludeNormal alone never brings
		// them in.
		if(IncludeExperimentals)
		{
			// Experimentals reuse the check on expansion index 1 that gates the Subexpansion 2
			// region. Turning that expansion off removes both groups.
			if(Game.Instance.Options.EnabledExpansions[1])
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), ForegroundObjectType.DecoyDrone); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), ForegroundObjectType.SpeedBooster); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				// Each experimental with a mechanic has the same option check as its regular
				// family. Translocator needs teleporting, and MicroParasite below needs parasites.
				if(Game.Instance.Options.HasTeleporting)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), ForegroundObjectType.Translocator); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				if(Game.Instance.Options.HasParasites)
					CtorHelperAddTypesByMarks(StartingMark, EndingMark, default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), ForegroundObjectType.MicroParasite); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), default(ForegroundObjectType), ForegroundObjectType.ExperimentalEngineer); //starting mark, ending mark, type 1, type 2, type 3, type 4, type 5
			}
		}
#endregion
	}
}
