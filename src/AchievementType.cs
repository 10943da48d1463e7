// WARNING: When you add new ones, be sure to set it so that 
// first 10 version is always FirstX + 1!
// In addition, all ordering is really important for serialization
// purposes, since the code uses the explicit serialization, so
// any changes to ordering of these entries will destroy everyone's
// saved achievements!
public enum AchievementType {
	/// <summary>
	/// None takes the value 0, so a default AchievementType is None. Every later member is exactly
	/// one above the member before it, so each value depends on how many entries precede it.
	/// </summary>
	None,

	/// <summary>
	/// A Bronze, Silver and Gold triple gets consecutive values, here 1, 2 and 3. Within each such
	/// group, Silver is Bronze plus one and Gold is Bronze plus two.
	/// </summary>
	Detrencher_Bronze,
	Detrencher_Silver,
	Detrencher_Gold,

	/// <summary>
	/// FirstLoss gets 4 and First10Loss gets 5, so the ten-count entry sits at its first entry plus
	/// one.
	/// </summary>
	FirstLoss,
	First10Loss,

	/// <summary>
	/// FirstVictory_Silver is 6 and First10Victory_Gold is 7, one apart again. Here the suffix
	/// names a single tier rather than forming a three-tier group.
	/// </summary>
	FirstVictory_Silver,
	First10Victory_Gold,

	/// <summary>
	/// A lone entry with no tier suffix takes the next value, 8.
	/// </summary>
	FirstCoOpGameComplete,

	/// <summary>
	/// From here the three-tier groups run back to back in steps of three: FortBuster takes 9 to
	/// 11, BrokenSledge 12 to 14, TurtleSoup 15 to 17, and so on.
	/// </summary>
	FortBuster_Bronze,
	FortBuster_Silver,
	FortBuster_Gold,

	BrokenSledge_Bronze,
	BrokenSledge_Silver,
	BrokenSledge_Gold,

	TurtleSoup_Bronze,
	TurtleSoup_Silver,
	TurtleSoup_Gold,

	TrainWreck_Bronze,
	TrainWreck_Silver,
	TrainWreck_Gold,

	WhatADud_Bronze,
	WhatADud_Silver,
	WhatADud_Gold,

	TankBuster_Bronze,
	TankBuster_Silver,
	TankBuster_Gold,

	RaidFail_Bronze,
	RaidFail_Silver,
	RaidFail_Gold,

	TrulyMad_Bronze,
	TrulyMad_Silver,
	TrulyMad_Gold,

	NotHungry_Bronze,
	NotHungry_Silver,
	NotHungry_Gold,

	ISawThat_Bronze,
	ISawThat_Silver,
	ISawThat_Gold,

	CounterThis_Bronze,
	CounterThis_Silver,
	CounterThis_Gold,

	ElectricTurtleSoup_Bronze,
	ElectricTurtleSoup_Silver,
	ElectricTurtleSoup_Gold,

	CaughtInTheAct_Bronze,
	CaughtInTheAct_Silver,
	CaughtInTheAct_Gold,

	BrokenLegs_Bronze,
	BrokenLegs_Silver,
	BrokenLegs_Gold,

	PickOnSomeoneElse_Bronze,
	PickOnSomeoneElse_Silver,
	PickOnSomeoneElse_Gold,

	TheGlowSlowlyDies_Bronze,
	TheGlowSlowlyDies_Silver,
	TheGlowSlowlyDies_Gold,

	IAmBadlyBurned_Bronze,
	IAmBadlyBurned_Silver,
	IAmBadlyBurned_Gold,

	TurnOnTheLights_Bronze,
	TurnOnTheLights_Silver,
	TurnOnTheLights_Gold,

	ManDown_Bronze,
	ManDown_Silver,
	ManDown_Gold,

	TechnoHouse_Bronze,
	TechnoHouse_Silver,
	TechnoHouse_Gold,

	TechnoDancer_Bronze,
	TechnoDancer_Silver,
	TechnoDancer_Gold,

	FancyHammer_Bronze,
	FancyHammer_Silver,
	FancyHammer_Gold,

	IvoryTower_Bronze,
	IvoryTower_Silver,
	IvoryTower_Gold,

	UltimateLeech_Bronze,
	UltimateLeech_Silver,
	UltimateLeech_Gold,

	PeeledAndRoasted_Bronze,
	PeeledAndRoasted_Silver,
	PeeledAndRoasted_Gold,

	/// <summary>
	/// Threshold ladders do not follow the three-tier layout. A tier suffix can repeat, as the two
	/// Silver entries do here, so a tier cannot be read from an entry's position within its group.
	/// </summary>
	PointsFiveHundredK_Ingame_Bronze,
	PointsOneMillion_Ingame_Silver,
	PointsFiveMillion_Ingame_Silver,
	PointsTenMillion_Ingame_Gold,

	/// <summary>
	/// Six time thresholds spread over the three tiers, with Bronze used three times and Gold
	/// twice. Their values stay consecutive regardless of tier.
	/// </summary>
	TimeOneHour_Ingame_Bronze,
	TimeFiveHours_Ingame_Bronze,
	TimeTenHours_Ingame_Bronze,
	TimeFifteenHours_Ingame_Silver,
	TimeTwentyFourHours_Ingame_Gold,
	TimeThirtySixHours_Ingame_Gold,

	ExtremeKSaver_Ingame_Gold,
	MaxedOutResources_Ingame_Gold,

	FirstDouble10Victory_Gold,
	Full10Victory_Gold,
	Full10DoubleVictory_Gold,

	Kill30K_Ingame_Bronze,
	Kill75K_Ingame_Silver,
	Kill200K_Ingame_Gold,

	Lose30K_Ingame_Bronze,
	Lose75K_Ingame_Silver,
	Lose200K_Ingame_Gold,

	Energy50kExcess_Ingame_Bronze,
	Energy150kExcess_Ingame_Silver,
	Energy300kExcess_Ingame_Silver,
	Energy2mExcess_Ingame_Gold,

	Reclaim1K_Ingame_Bronze,
	Reclaim5K_Ingame_Silver,
	Reclaim15K_Ingame_Gold,
	Reclaim30K_Ingame_Gold,

	Scrap100_Ingame_Bronze,
	Scrap1000_Ingame_Bronze,
	Scrap10000_Ingame_Silver,
	Scrap20000_Ingame_Gold,

	/// <summary>
	/// Eight planet-count thresholds, declared in rising order. Each takes one value, so adding a
	/// threshold to this ladder would renumber every achievement below it.
	/// </summary>
	Control2Planets_Ingame_Bronze,
	Control5Planets_Ingame_Bronze,
	Control15Planets_Ingame_Bronze,
	Control25Planets_Ingame_Silver,
	Control35Planets_Ingame_Silver,
	Control50Planets_Ingame_Gold,
	Control80Planets_Ingame_Gold,
	Control110Planets_Ingame_Gold,

	Win10Planets_Ingame_Bronze,
	Win40Planets_Ingame_Silver,
	Win80Planets_Ingame_Silver,
	Win100Planets_Ingame_Gold,
	Win120Planets_Ingame_Gold,

	/// <summary>
	/// Expansion entries use an EXP prefix and the same three-tier layout. Their numbers still
	/// depend on every entry above them, so they move if anything is inserted earlier in the list.
	/// </summary>
	EXP1_SkeweredLizard_Bronze,
	EXP1_SkeweredLizard_Silver,
	EXP1_SkeweredLizard_Gold,
	EXP1_PipeDown_Bronze,
	EXP1_PipeDown_Silver,
	EXP1_PipeDown_Gold,
	EXP1_BulletproofVest_Bronze,
	EXP1_BulletproofVest_Silver,
	EXP1_BulletproofVest_Gold,
	EXP1_ILikeTryingNewThings_Bronze,
	EXP1_ILikeTryingNewThings_Silver,
	EXP1_ILikeTryingNewThings_Gold,
	EXP1_CaptainWeAreTakingDamage_Bronze,
	EXP1_CaptainWeAreTakingDamage_Silver,
	EXP1_CaptainWeAreTakingDamage_Gold,
	EXP1_GoBackWhereYouCameFrom_Bronze,
	EXP1_GoBackWhereYouCameFrom_Silver,
	EXP1_GoBackWhereYouCameFrom_Gold,
	EXP1_TheBiggerTheyAre_Bronze,
	EXP1_TheBiggerTheyAre_Silver,
	EXP1_TheBiggerTheyAre_Gold,
	EXP1_SlowDown_Bronze,
	EXP1_SlowDown_Silver,
	EXP1_SlowDown_Gold,
	EXP1_Kumbaya_Bronze,
	EXP1_Kumbaya_Silver,
	EXP1_Kumbaya_Gold,
	EXP1_IHateRaspberry_Bronze,
	EXP1_IHateRaspberry_Silver,
	EXP1_IHateRaspberry_Gold,
	EXP1_DoNotOpenThatDoor_Bronze,
	EXP1_DoNotOpenThatDoor_Silver,
	EXP1_DoNotOpenThatDoor_Gold,
	EXP1_YouGuysAreMean_Bronze,
	EXP1_YouGuysAreMean_Silver,
	EXP1_YouGuysAreMean_Gold,
	EXP1_WhatANinny_Bronze,
	EXP1_WhatANinny_Silver,
	EXP1_WhatANinny_Gold,
	EXP1_DoISeemHeavierToYou_Bronze,
	EXP1_DoISeemHeavierToYou_Silver,
	EXP1_DoISeemHeavierToYou_Gold,

	/// <summary>
	/// Single Silver entries sit between tier groups, and each still uses exactly one value.
	/// </summary>
	EXP1_DiscountsNotAccepted_Silver,
	EXP1_ForgetTheIndigenous_Silver,
	EXP1_PowerOfTheSunInMyHand_Silver,
	EXP1_Insatiable_Silver,
	/// <summary>
	/// The missing EXP prefix changes only the name, not the numbering, which continues in
	/// sequence.
	/// </summary>
	AreWeNotOnTheSameSide_Silver,

	LookAtMyFriends_Bronze,
	TemperTantrums_Silver,

	EXP2_BeatNeinzulViralEnthusiast_Bronze,
	EXP2_BeatNeinzulViralEnthusiast_Silver,
	EXP2_BeatNeinzulViralEnthusiast_Gold,
	EXP2_BeatSupportCorps_Bronze,
	EXP2_BeatSupportCorps_Silver,
	EXP2_BeatSupportCorps_Gold,
	EXP2_BeatNeinzulClusterBomber_Bronze,
	EXP2_BeatNeinzulClusterBomber_Silver,
	EXP2_BeatNeinzulClusterBomber_Gold,
	EXP2_BeatNeinzulYoungster_Bronze,
	EXP2_BeatNeinzulYoungster_Silver,
	EXP2_BeatNeinzulYoungster_Gold,
	EXP2_BeatNeinzulNester_Bronze,
	EXP2_BeatNeinzulNester_Silver,
	EXP2_BeatNeinzulNester_Gold,
	EXP2_BeatWarpJumper_Bronze,
	EXP2_BeatWarpJumper_Silver,
	EXP2_BeatWarpJumper_Gold,

	EXP2_WonWithNeinzulPreservationWarden_Silver,
	EXP2_WonWithNeinzulRoamingEnclaves_Silver,
	EXP2_WonWithNeinzulRocketryCorps_Silver,
	EXP2_WonWithHybridHives_Gold,
	EXP2_WonWithAdvancedHybridHives_Gold,
	/// <summary>
	/// Another unprefixed single-tier entry; it takes the value after
	/// EXP2_WonWithAdvancedHybridHives_Gold.
	/// </summary>
	WonWithAvenger_Gold,


	/// <summary>
	/// The EXP3 block opens with two three-tier groups, then a lone Bronze entry before the next
	/// group. A tier group can therefore start right after a single entry.
	/// </summary>
	EXP3_TheBestIceCream_Bronze,
	EXP3_TheBestIceCream_Silver,
	EXP3_TheBestIceCream_Gold,
	EXP3_TheBestBagel_Bronze,
	EXP3_TheBestBagel_Silver,
	EXP3_TheBestBagel_Gold,
	EXP3_IHaveABadFeelingAboutThis_Bronze,
	EXP3_BeatRetaliatory_Bronze,
	EXP3_BeatRetaliatory_Silver,
	EXP3_BeatRetaliatory_Gold,
	EXP3_BeatSpireling_Bronze,
	EXP3_BeatSpireling_Silver,
	EXP3_BeatSpireling_Gold,
	EXP3_BeatCraftySpire_Bronze,
	EXP3_BeatCraftySpire_Silver,
	EXP3_BeatCraftySpire_Gold,
	EXP3_BeatThief_Bronze,
	EXP3_BeatThief_Silver,
	EXP3_BeatThief_Gold,
	EXP3_BeatExtremeRaider_Bronze,
	EXP3_BeatExtremeRaider_Silver,
	EXP3_BeatExtremeRaider_Gold,
	EXP3_BeatSpireHammer_Bronze,
	EXP3_BeatSpireHammer_Silver,
	EXP3_BeatSpireHammer_Gold,

	EXP3_WonWithFallenSpire_AssistedGuerilla_Silver,
	EXP3_WonWithFallenSpire_Empire_Gold,
	EXP3_WonWithFallenSpire_Alliance_Gold,
	EXP3_WonWithSpireCivilianLeaders_Silver,
	EXP3_WonWithBeachheads_Gold,
	WonWithAstroTrains_Bronze,
	WinGameWithNukedGalaxy_Gold,

	EXP4_BeatHeroic_Bronze,
	EXP4_BeatHeroic_Silver,
	EXP4_BeatHeroic_Gold,
	EXP4_BeatFortressKing_Bronze,
	EXP4_BeatFortressKing_Silver,
	EXP4_BeatFortressKing_Gold,
	/// <summary>
	/// A single Silver entry closes the EXP4 beat groups, since an achievement need not come in all
	/// three tiers.
	/// </summary>
	EXP4_BeatDarkSpire_Silver,

	/// <summary>
	/// Champion entries mix one-off Bronze, Silver and Gold milestones, so tiers repeat across
	/// consecutive values.
	/// </summary>
	EXP4_HaveAChampion_Ingame_Bronze,

	EXP4_HaveLvl2Champion_Ingame_Bronze,
	EXP4_HaveLvl10Champion_Ingame_Bronze,
	EXP4_HaveLvl20Champion_Ingame_Silver,
	EXP4_HaveLvl30Champion_Ingame_Silver,
	EXP4_HaveLvl40Champion_Ingame_Gold,
	EXP4_HaveLvl50Champion_Ingame_Gold,

	EXP4_HaveAllChampionRaceHulls_Ingame_Silver,
	EXP4_HaveChampionDestroyerHull_Ingame_Bronze,
	EXP4_HaveChampionCruiserHull_Ingame_Silver,
	EXP4_HaveChampionBattleshipHull_Ingame_Gold,

	EXP4_HaveAllModularFortressesUnlocked_Ingame_Silver,

	EXP4_HaveUnlockedChampionModule_Ingame_Bronze,
	EXP4_HaveUnlockedMkVChampionModule_Ingame_Silver,
	EXP4_HaveUnlockedAllModuleLines_Ingame_Gold,

	/// <summary>
	/// Scenario wins are mostly Silver, with one Gold at the end. The suffix records the tier for
	/// each entry on its own.
	/// </summary>
	EXP4_HaveWonScenarioEER_Ingame_Silver,
	EXP4_HaveWonScenarioFFA_Ingame_Silver,
	EXP4_HaveWonScenarioGSvD_Ingame_Silver,
	EXP4_HaveWonScenarioNMvP_Ingame_Silver,
	EXP4_HaveWonScenarioLotCS_Ingame_Silver,
	EXP4_HaveWonScenarioRS_Ingame_Silver,
	EXP4_HaveWonScenario2v2_Ingame_Silver,
	EXP4_HaveWonScenario3v2_Ingame_Silver,
	EXP4_HaveWonScenarioBrawl_Ingame_Gold,

	EXP4_SeenAncientShadowsSecretEnding_Ingame_Gold,

	EXP5_WonWithHunter_Gold,

	EXP5_BeatChivalric_Bronze,
	EXP5_BeatChivalric_Silver,
	EXP5_BeatChivalric_Gold,
	EXP5_BeatArtillerist_Bronze,
	EXP5_BeatArtillerist_Silver,
	EXP5_BeatArtillerist_Gold,
	EXP5_BeatBouncer_Bronze,
	EXP5_BeatBouncer_Silver,
	EXP5_BeatBouncer_Gold,
	EXP5_BeatExotic_Bronze,
	EXP5_BeatExotic_Silver,
	EXP5_BeatExotic_Gold,
	EXP5_BeatReservist_Bronze,
	EXP5_BeatReservist_Silver,
	EXP5_BeatReservist_Gold,
	EXP5_BeatVorpal_Bronze,
	EXP5_BeatVorpal_Silver,
	EXP5_BeatVorpal_Gold,
	EXP5_BeatVengeful_Bronze,
	EXP5_BeatVengeful_Silver,
	EXP5_BeatVengeful_Gold,
	EXP5_BeatViciousExotic_Bronze,
	EXP5_BeatViciousExotic_Silver,
	EXP5_BeatViciousExotic_Gold,
	EXP5_WonWithShark_Gold,
	EXP5_WonWithShowdownDevices_Gold,

	/// <summary>
	/// This entry follows the EXP5 block instead of sitting beside EXP5_WonWithShark_Gold. Moving
	/// it next to that entry would renumber every member between the two positions.
	/// </summary>
	EXP5_WonWithShark_B_Gold,

	/// <summary>
	/// The EXP6 block begins with a single Gold entry and then returns to consecutive three-tier
	/// groups.
	/// </summary>
	EXP6_DestroyedAIHWWithNomad_Gold,
	EXP6_BeatMime_Bronze,
	EXP6_BeatMime_Silver,
	EXP6_BeatMime_Gold,
	EXP6_BeatVanguard_Bronze,
	EXP6_BeatVanguard_Silver,
	EXP6_BeatVanguard_Gold,
	EXP6_BeatStarshipFanatic_Bronze,
	EXP6_BeatStarshipFanatic_Silver,
	EXP6_BeatStarshipFanatic_Gold,
	EXP6_BeatCowardly_Bronze,
	EXP6_BeatCowardly_Silver,
	EXP6_BeatCowardly_Gold,
	EXP6_BeatBrutal_Bronze,
	EXP6_BeatBrutal_Silver,
	EXP6_BeatBrutal_Gold,
	EXP6_BeatKiteFlier_Bronze,
	EXP6_BeatKiteFlier_Silver,
	EXP6_BeatKiteFlier_Gold,
	EXP6_BeatQuadratic_Bronze,
	EXP6_BeatQuadratic_Silver,
	EXP6_BeatQuadratic_Gold,
	EXP6_BeatOverreactive_Bronze,
	EXP6_BeatOverreactive_Silver,
	EXP6_BeatOverreactive_Gold,

	EXP6_WonWithPreemption_Gold,
	EXP6_WonWithNomads_Gold,
	EXP6_WonViaExodianBlade_Gold,

	/// <summary>
	/// Length is one past the last achievement, so it equals the member count with None included.
	/// Appending new achievements directly above this line raises Length by one each and leaves
	/// every existing value unchanged.
	/// </summary>
	Length
}
