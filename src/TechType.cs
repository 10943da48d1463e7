/// <summary>different types of techs.</summary>
public enum TechType
{
	/// <summary>
	/// As value 0, None is what default(TechType) and any unassigned TechType field hold; moving it
	/// from first place would make the default some other entry.
	/// </summary>
	None,
	
	/// <summary>
	/// No member sets an explicit value, so each one takes the previous value plus one. The
	/// trailing number comments record these positions, starting with UnlockSensor at 1.
	/// </summary>
	UnlockSensor,	// 1
	UnlockMobileForceFieldGenerator,	// 2
	UnlockCruiser,	// 3
	UnlockBomberIII,	// 4
	UnlockFortressII,	// 5
	Unused2,
	UnlockTeleportRaiderII,	// 7
	UnlockRaiderIII,	// 8
	UnlockTurretII,	// 9
	UnlockForceFieldGenerator,	// 10
	UnlockArmoredScout,	// 11
	/// <summary>
	/// Category entries are counted in the same sequence as unlock entries: CategoryEconomy is 12
	/// and CategoryTurret is 14.
	/// </summary>
	CategoryEconomy,
	Unused4,
	CategoryTurret,
	CategoryIIthruIII,
	/// <summary>
	/// The trailing numbers leave out entries without a comment but still count them; the four
	/// entries above take 12 through 15, so this one is 16.
	/// </summary>
	UnlockSpiderTurret,	// 16
	UnlockTeleportRaiderIII,	// 17
	UnlockTeleportBattleStationII,	// 18
	/// <summary>
	/// Tiers of one unit are not always adjacent. UnlockRaiderIII is 8 while UnlockRaiderII is 19,
	/// so adding one to a tier's value does not reliably give the next tier.
	/// </summary>
	UnlockRaiderII,	// 19
	UnlockSniperII,	// 20
	UnlockLazerGatlingII,	// 21
	UnlockLazerGatlingIII,	// 22
	UnlockSpaceTankII,	// 23
	UnlockSpaceTankIII,	// 24
	UnlockParasiteII,	// 25
	/// <summary>
	/// CategoryStarship is 26, which puts UnlockFlagship at 27.
	/// </summary>
	CategoryStarship,
	UnlockFlagship,	// 27
	Unused3,
	UnlockZinthStarship,	// 29
	UnlockFighterII,	// 30
	UnlockFighterIII,	// 31
	UnlockSpireStarship,	// 32
	UnlockTeleportBattleStationIII,	// 33
	UnlockArmorShipII,	// 34
	UnlockArmorShipIII,	// 35
	UnlockAntiArmorShipII,	// 36
	UnlockAntiArmorShipIII,	// 37
	UnlockBomberII,	// 38
	UnlockParasiteIII,	// 39
	UnlockMLRSII,	// 40
	UnlockMLRSIII,	// 41
	UnlockMLRSTurretII,	// 42
	UnlockTractorBeamTurretII,	// 43
	UnlockBulletproofFighterII,	// 44
	UnlockBulletproofFighterIII,	// 45
	/// <summary>
	/// CategoryDefense takes 46, and the numbered comments resume at 47 on the next line.
	/// </summary>
	CategoryDefense,
	UnlockElectricShuttleII,	// 47
	UnlockElectricShuttleIII,	// 48
	UnlockStealthScout,	// 49
	UnlockSniperIII,	// 50
	UnlockRaptorII,	// 51
	UnlockRaptorIII,	// 52
	UnlockTachyonBeamEmitter,	// 53
	UnlockStealthTachyonBeamEmitter,	// 54
	UnlockAutocannonMinipodII,	// 55
	UnlockAutocannonMinipodIII,	// 56
	Unused1,
	UnlockMissileShipII,	// 58
	UnlockCounterMissileTurret,	// 59
	UnlockSpacePlaneII,	// 60
	UnlockSpacePlaneIII,	// 61
	UnlockMicroFighterII,	// 62
	UnlockShieldBearerII,	// 63
	UnlockShieldBearerIII,	// 64
	UnlockMicroFighterIII,	// 65
	UnlockEtherJetII,	// 66
	UnlockEtherJetIII,	// 67
	UnlockHarvesterExoShield,	// 68
	UnlockVampireClawII,	// 69
	UnlockVampireClawIII,	// 70
	UnlockVorticularCutlassII,	// 71
	UnlockVorticularCutlassIII,	// 72
	UnlockEyeBotII,	// 73
	UnlockDeflectorDroneII,	// 74
	UnlockDeflectorDroneIII,	// 75
	UnlockInfiltratorII,	// 76
	UnlockInfiltratorIII,	// 77
	UnlockSpiderII,		// 78
	UnlockSpiderIII,	// 79
	UnlockEyeBotIII,	// 80
	UnlockMunitionsBoosterII,	// 81
	UnlockMunitionsBoosterIII,	// 82
	/// <summary>
	/// CategoryControlNodes is 83, between UnlockMunitionsBoosterIII at 82 and UnlockTurretIII at
	/// 84.
	/// </summary>
	CategoryControlNodes,
	UnlockTurretIII,	// 84
	UnlockBomberStarshipII,	// 85
	UnlockCounterNegativeEnergyTurret,	// 86
	UnlockMobileRepairStation,	// 87
	UnlockEngineerDroneII,	// 88
	UnlockOrbitalCommandStationII,	// 89
	UnlockOrbitalCommandStationIII,	// 90
	UnlockOrbitalCommandStationWarpJammer,	// 91
	/// <summary>
	/// The base Fortress entry is 92, well after UnlockFortressII at 5, so tier order and value
	/// order differ here too.
	/// </summary>
	UnlockFortress,	// 92
	UnlockEngineerDroneIII,	// 93
	UnlockMLRSTurretIII,	// 94
	UnlockLeechStarshipII,	// 95
	UnlockBomberStarshipIII,	// 96
	UnlockDreadnoughtII,	// 97
	UnlockDreadnoughtIII,	// 98
	UnlockMissileTurretII,	// 99
	UnlockMissileTurretIII,	// 100
	UnlockLazerTurretII,	// 101
	UnlockLazerTurretIII,	// 102
	UnlockTractorBeamTurretIII,	// 103
	UnlockLightningTurretII,	// 104
	UnlockLightningTurretIII,	// 105
	UnlockDecloaker,	// 106
	UnlockGravitationalTurret,	// 107
	UnlockGravitationalTurretII,	// 108
	UnlockGravitationalTurretIII,	// 109
	UnlockZenithBombardmentII,	// 110
	UnlockZenithBombardmentIII,	// 111
	UnlockZenithAutoBombII,	// 112
	UnlockZenithAutoBombIII,	// 113
	UnlockGrenadeLauncherII,	// 114
	UnlockGrenadeLauncherIII,	// 115
	Unused10,
	UnlockCloakerStarshipII,	// 117
	UnlockCloakerStarshipIII,	// 118
	UnlockZenithElectricBomberII,	// 119
	UnlockZenithElectricBomberIII,	// 120
	UnlockSentinelFrigateII,	// 121
	UnlockSentinelFrigateIII,	// 122
	UnlockZenithMirrorII,	// 123
	UnlockZenithMirrorIII,	// 124
	UnlockZenithParalyzerII,	// 125
	UnlockZenithParalyzerIII,	// 126
	UnlockShieldBoosterII,	// 127
	UnlockShieldBoosterIII,	// 128
	UnlockZenithBeamFrigateII,	// 129
	UnlockZenithBeamFrigateIII,	// 130
	UnlockZenithChameleonII,	// 131
	UnlockZenithChameleonIII,	// 132
	UnlockZenithPolarizerII,	// 133
	UnlockZenithPolarizerIII,	// 134
	UnlockZenithViralShredderII,	// 135
	UnlockZenithViralShredderIII,	// 136
	UnlockImpulseReactionEmitterII,	// 137
	UnlockImpulseReactionEmitterIII,	// 138
	UnlockAcidSprayerII,	// 139
	UnlockAcidSprayerIII,	// 140
	UnlockScoutStarshipII,	// 141
	UnlockZenithSpaceTimeManipulator,	// 142
	UnlockAreaMine,	// 143
	UnlockEMPMine,	// 144
	Unused8,
	UnlockRiotControlStarshipII,	// 146
	UnlockRiotControlStarshipIII,	// 147
	UnlockScoutStarshipIII,	// 148
	UnlockRaidStarshipII,	// 149
	UnlockRaidStarshipIII,	// 150
	UnlockLeechStarshipIII,	// 151
	/// <summary>
	/// The four heavy beam turret tiers are consecutive, from 152 for this base entry to 155 for
	/// the IV entry.
	/// </summary>
	UnlockHeavyBeamTurret,	// 152
	UnlockHeavyBeamTurretII,	// 153
	UnlockHeavyBeamTurretIII,	// 154
	UnlockHeavyBeamTurretIV,	// 155
	Unused6,
	UnlockFlakTurretII,	// 157
	UnlockFlakTurretIII,	// 158
	UnlockFlyingFortress,	// 159
	UnlockYounglingCommandoII,	// 160
	UnlockYounglingCommandoIII,	// 161
	UnlockYounglingTigerII,	// 162
	UnlockYounglingTigerIII,	// 163
	Unused9,
	UnlockNeinzulEnclaveStarshipII,	// 165
	UnlockNeinzulEnclaveStarshipIII,	// 166
	UnlockNeinzulEnclaveStarshipIV,	// 167
	Unused7,
	UnlockYounglingVultureII,	// 169
	UnlockYounglingVultureIII,	// 170
	UnlockYounglingWeaselII,	// 171
	UnlockYounglingWeaselIII,	// 172
	UnlockMilitaryOrbitalCommandStationII,	// 173
	UnlockMilitaryOrbitalCommandStationIII,	// 174
	UnlockLogisticalOrbitalCommandStationII,	// 175
	UnlockLogisticalOrbitalCommandStationIII,	// 176
	UnlockScoutStarshipIV,	// 177
	UnlockTransportShipII,	// 178
	UnlockMetalHarvesterII,	// 179
	UnlockMetalHarvesterIII,	// 180
	DeprecatedDoNotRemove_UnlockCrystalHarvesterII,	// 181
	DeprecatedDoNotRemove_UnlockCrystalHarvesterIII,	// 182
	UnlockYounglingNanoswarmII,	// 183
	UnlockYounglingNanoswarmIII,	// 184
	UnlockSpireArmorRotterII,	// 185
	UnlockSpireArmorRotterIII,	// 186
	UnlockSpireBladeSpawnerII,	// 187
	UnlockSpireBladeSpawnerIII,	// 188
	UnlockSpireGravityDrainII,	// 189
	UnlockSpireGravityDrainIII,	// 190
	UnlockSpireGravityRipperII,	// 191
	UnlockSpireGravityRipperIII,	// 192
	UnlockSpireMawII,	// 193	// The Spire "Anaconda"
	UnlockSpireMawIII,	// 194
	UnlockSpireMiniRamII,	// 195
	UnlockSpireMiniRamIII,	// 196
	UnlockSpireStealthBattleshipII,	// 197	// The Spire "Chronodestroyer"
	UnlockSpireStealthBattleshipIII,	// 198
	UnlockSpireTeleportingLeechII,	// 199
	UnlockSpireTeleportingLeechIII,	// 200
	UnlockSpireTractorPlatformII,	// 201
	/// <summary>
	/// The trailing number comments end here at 202. Entries below are still numbered by position,
	/// and the 219 and 224 comments further down agree with that count.
	/// </summary>
	UnlockSpireTractorPlatformIII,	// 202

	/// <summary>
	/// This entry is 203; blank lines between groups do not change the numbering.
	/// </summary>
	CategoryAdvancedSpireTechnology,

	/// <summary>
	/// Value 204.
	/// </summary>
	UnlockFallenSpire_LocallyBuiltSpireColonyShip,

	/// <summary>
	/// UnlockSpireBattleship is 205 and UnlockSpireDreadnought is 206.
	/// </summary>
	UnlockSpireBattleship,
	UnlockSpireDreadnought,

	/// <summary>
	/// The module and hardened force field entries run from 207 for this entry to 215 for
	/// UnlockHardenedForceFieldGeneratorIII.
	/// </summary>
	UnlockForcefieldModuleIV,
	UnlockHeavyBeamCannonModuleIV,
	UnusedUnlockSpireAdvancedPhotonBombardmentCannons,
	UnlockLaserCannonModuleIV,
	UnlockPlasmaSiegeCannonModuleIII,
	UnlockRailCannonModuleIV,
	UnlockHardenedForceFieldGenerator,
	UnlockHardenedForceFieldGeneratorII,
	UnlockHardenedForceFieldGeneratorIII,

	/// <summary>
	/// Value 216, so the needler entry that follows is 217.
	/// </summary>
	CategoryUnlockShipDesignHackedBonusTypes,

	/// <summary>
	/// The needler module entries II to V are 217 to 220, and the laser module entries II to V
	/// follow at 221 to 224.
	/// </summary>
	UnlockHeroNeedlerModuleII,
	UnlockHeroNeedlerModuleIII,
	UnlockHeroNeedlerModuleIV,		// 219
	UnlockHeroNeedlerModuleV,
	UnlockHeroLaserModuleII,
	UnlockHeroLaserModuleIII,
	UnlockHeroLaserModuleIV,
	UnlockHeroLaserModuleV,			// 224

	/// <summary>
	/// From here on, each entry's value is 225 plus its place in this unbroken run. For example,
	/// UnlockModularHumanFortress is 29 entries later, so it is 254.
	/// </summary>
	UnlockFlagshipIII,
	UnlockZenithStarshipI,
	UnlockZenithStarshipII,
	UnlockSpireStarshipI,
	UnlockSpireStarshipII,
	UnlockHeroHumanDestroyer,
	UnlockHeroMLRSModuleII,
	UnlockHeroMLRSModuleIII,
	UnlockHeroMLRSModuleIV,
	UnlockHeroMLRSModuleV,
	/// <summary>
	/// A hero module family whose first entry has no suffix takes five consecutive values.
	/// UnlockHeroMissileModule through UnlockHeroMissileModuleV are 235 to 239.
	/// </summary>
	UnlockHeroMissileModule,
	UnlockHeroMissileModuleII,
	UnlockHeroMissileModuleIII,
	UnlockHeroMissileModuleIV,
	UnlockHeroMissileModuleV,
	UnlockHeroShieldModuleII,
	UnlockHeroShieldModuleIII,
	UnlockHeroShieldModuleIV,
	UnlockHeroShieldModuleV,
	UnlockHeroBomberBayModule,
	UnlockHeroBomberBayModuleII,
	UnlockHeroBomberBayModuleIII,
	UnlockHeroBomberBayModuleIV,
	UnlockHeroBomberBayModuleV,
	UnlockHeroHeavyBeamModule,
	UnlockHeroHeavyBeamModuleII,
	UnlockHeroHeavyBeamModuleIII,
	UnlockHeroHeavyBeamModuleIV,
	UnlockHeroHeavyBeamModuleV,
	/// <summary>
	/// Value 254.
	/// </summary>
	UnlockModularHumanFortress,
	UnlockHeroZenithFrigate,
	UnlockHeroZenithDestroyer,
	UnlockHeroAcidJetModule,
	UnlockHeroAcidJetModuleII,
	UnlockHeroAcidJetModuleIII,
	UnlockHeroAcidJetModuleIV,
	UnlockHeroAcidJetModuleV,
	UnlockHeroParalyzerModule,
	UnlockHeroParalyzerModuleII,
	UnlockHeroParalyzerModuleIII,
	UnlockHeroParalyzerModuleIV,
	UnlockHeroParalyzerModuleV,
	UnlockHeroPolarizerModule,
	UnlockHeroPolarizerModuleII,
	UnlockHeroPolarizerModuleIII,
	UnlockHeroPolarizerModuleIV,
	UnlockHeroPolarizerModuleV,
	UnlockHeroImpulseReactionModule,
	UnlockHeroImpulseReactionModuleII,
	UnlockHeroImpulseReactionModuleIII,
	UnlockHeroImpulseReactionModuleIV,
	UnlockHeroImpulseReactionModuleV,
	UnlockHeroHeatBeamModule,
	UnlockHeroHeatBeamModuleII,
	UnlockHeroHeatBeamModuleIII,
	UnlockHeroHeatBeamModuleIV,
	UnlockHeroHeatBeamModuleV,
	UnlockZenithMedicFrigateII,
	UnlockZenithMedicFrigateIII,
	UnlockTackleDroneLauncherII,
	UnlockTackleDroneLauncherIII,
	UnlockHeroHumanCruiser,
	UnlockHeroZenithCruiser,
	UnlockHeroNeinzulFrigate,
	UnlockHeroNeinzulDestroyer,
	UnlockHeroNeinzulCruiser,
	/// <summary>
	/// UnlockModularNeinzulFortress is 291.
	/// </summary>
	UnlockModularNeinzulFortress,
	UnlockHeroNanosubverterModule,
	UnlockHeroNanosubverterModuleII,
	UnlockHeroNanosubverterModuleIII,
	UnlockHeroNanosubverterModuleIV,
	UnlockHeroNanosubverterModuleV,
	UnlockHeroInsanityInducerModule,
	UnlockHeroInsanityInducerModuleII,
	UnlockHeroInsanityInducerModuleIII,
	UnlockHeroInsanityInducerModuleIV,
	UnlockHeroInsanityInducerModuleV,
	UnlockHeroTranslocatorModule,
	UnlockHeroTranslocatorModuleII,
	UnlockHeroTranslocatorModuleIII,
	UnlockHeroTranslocatorModuleIV,
	UnlockHeroTranslocatorModuleV,
	UnlockHeroDoomAcceleratorModule,
	UnlockHeroDoomAcceleratorModuleII,
	UnlockHeroDoomAcceleratorModuleIII,
	UnlockHeroDoomAcceleratorModuleIV,
	UnlockHeroDoomAcceleratorModuleV,
	UnlockNeinzulScapegoatII,
	UnlockNeinzulScapegoatIII,
	UnlockSpireRailclusterII,
	UnlockSpireRailclusterIII,
	UnlockHeroSpireFrigate,
	UnlockHeroSpireDestroyer,
	UnlockHeroSpireCruiser,
	/// <summary>
	/// UnlockModularSpireFortress is 319.
	/// </summary>
	UnlockModularSpireFortress,
	UnlockHeroPhotonLanceModule,
	UnlockHeroPhotonLanceModuleII,
	UnlockHeroPhotonLanceModuleIII,
	UnlockHeroPhotonLanceModuleIV,
	UnlockHeroPhotonLanceModuleV,
	UnlockHeroRailClusterModule,
	UnlockHeroRailClusterModuleII,
	UnlockHeroRailClusterModuleIII,
	UnlockHeroRailClusterModuleIV,
	UnlockHeroRailClusterModuleV,
	UnlockHeroRailCannonModule,
	UnlockHeroRailCannonModuleII,
	UnlockHeroRailCannonModuleIII,
	UnlockHeroRailCannonModuleIV,
	UnlockHeroRailCannonModuleV,
	UnlockHeroPlasmaSiegeCannonModule,
	UnlockHeroPlasmaSiegeCannonModuleII,
	UnlockHeroPlasmaSiegeCannonModuleIII,
	/// <summary>
	/// The whitespace before the comma has no effect on the value; this entry is 338.
	/// </summary>
	UnlockHeroPlasmaSiegeCannonModuleIV	,
	UnlockHeroPlasmaSiegeCannonModuleV,
	UnlockProjectedShadowAttackBooster,
	UnlockProjectedShadowTachyonPulseEmitter,
	UnlockZenithSiegeEngineII,
	UnlockZenithSiegeEngineIII,
	UnlockZenithReprocessorII,
	UnlockZenithReprocessorIII,
	/// <summary>
	/// UnlockModularZenithFortress is 346.
	/// </summary>
	UnlockModularZenithFortress,
	UnlockHeroSlicerBayModule,
	UnlockHeroSlicerBayModuleII,
	UnlockHeroSlicerBayModuleIII,
	UnlockHeroSlicerBayModuleIV,
	UnlockHeroSlicerBayModuleV,
	UnlockHeroInterceptorBayModule,
	UnlockHeroInterceptorBayModuleII,
	UnlockHeroInterceptorBayModuleIII,
	UnlockHeroInterceptorBayModuleIV,
	UnlockHeroInterceptorBayModuleV,
	UnlockHeroFlakModule,
	UnlockHeroFlakModuleII,
	UnlockHeroFlakModuleIII,
	UnlockHeroFlakModuleIV,
	UnlockHeroFlakModuleV,
	UnlockProjectedShadowDecoy,
	UnlockYounglingFireflyII,
	UnlockYounglingFireflyIII,
	UnlockSaboteurII,
	UnlockSaboteurIII,
	UnlockSpireCorvetteII,
	UnlockSpireCorvetteIII,
	DeprecatedDoNotRemove_UnlockSpireCorvetteIV,
	/// <summary>
	/// The four hero battleship entries take 370 through 373.
	/// </summary>
	UnlockHeroHumanBattleship,
	UnlockHeroZenithBattleship,
	UnlockHeroNeinzulBattleship,
	UnlockHeroSpireBattleship,
	/// <summary>
	/// UnlockMiniFortress is 374.
	/// </summary>
	UnlockMiniFortress,
	UnlockLightningTorpedoFrigateII,
	UnlockLightningTorpedoFrigateIII,
	UnlockZenithDevestatorII,
	UnlockZenithDevestatorIII,
	UnlockNeinzulRailpodII,
	UnlockNeinzulRailpodIII,
	UnlockZenithHydraII,
	UnlockZenithHydraIII,
	UnlockProtectorStarshipII,
	UnlockProtectorStarshipIII,
	UnlockNeinzulCombatCarrierII,
	UnlockNeinzulCombatCarrierIII,
	UnlockYounglingShrikeII,
	UnlockYounglingShrikeIII,
	/// <summary>
	/// The IV turret entries start at 389. UnlockTurretIV bears no fixed offset to UnlockTurretII
	/// at 9 or UnlockTurretIII at 84.
	/// </summary>
	UnlockTurretIV,
	UnlockLaserTurretIV,
	UnlockMLRSTurretIV,
	UnlockMissileTurretIV,
	UnlockFlakTurretIV,
	UnlockLightningTurretIV,
	/// <summary>
	/// The sniper turret tiers II to IV are 395 to 397, and the spider turret tiers II to IV follow
	/// at 398 to 400.
	/// </summary>
	UnlockSniperTurretII,
	UnlockSniperTurretIII,
	UnlockSniperTurretIV,
	UnlockSpiderTurretII,
	UnlockSpiderTurretIII,
	UnlockSpiderTurretIV,
	UnlockPowerslaverII,
	UnlockPowerslaverIII,
	UnlockLightningStarshipII,
	UnlockLightningStarshipIII,
	UnlockTranslocatorStarshipII,
	/// <summary>
	/// This last entry is 406, so Length below evaluates to 407. New entries appended after this
	/// line raise Length and leave every earlier value unchanged. Inserting or removing an entry
	/// higher up shifts every later value by one and leaves the trailing number comments out of
	/// step.
	/// </summary>
	UnlockTranslocatorStarshipIII,

	#region *** SECTION DIVIDER - STATIC CONSTANT VARIABLES [ONLY ADD NEW ENTRIES ABOVE ME] ***
	/// <summary>Automatically sets itself to the length of this enumerated type.</summary>
	Length
	#endregion
}
