/*
 * Holds one player's working copy of a unit type's statistics. Each value starts from a shared
 * ForegroundUnitTypeImmutable record and is rebuilt when game options change. The constructor
 * copies the base values, then applies the unit-cap scale, then combat-style and faction options,
 * then handicap-adjusted production, the ship cap and the far-zoom icons;
 * PerformAnyNecessaryReinitialization runs a similar chain later. The derived fields feed ship-cap
 * queries, build-time and repair figures, tooltip text and damage calculations against this type.
 * Tooltip strings, text-line lists, per-attacker damage values and icons are built on first
 * request and kept in fields until something resets them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ForegroundUnitType {

    private const int ImpulseReactiveShotMaximumMultiplier = 2500;

    /// <summary>
    /// Shared per-type record. Every Base value copied by the constructor and every scaled
    /// alternative used by UpdateForCurrentUnitScale is read from here.
    /// </summary>
    public ForegroundUnitTypeImmutable Immutable = null;
    /// <summary>
    /// Stays null for AI-loop instances and for negative player numbers. The color, icon, tooltip
    /// and ship-cap methods then fall back to minor-faction colors or skip their player-specific
    /// checks.
    /// </summary>
    public Player Player;
    /// <summary>
    /// A value of -1 means no owning player; ResetInternalValues then leaves the handicap
    /// multiplier at one.
    /// </summary>
    public int PlayerNumber = -1;
    /// <summary>
    /// When true, Player is never looked up, the handicap comes from AILoop's players, and
    /// GetEffectiveShipCap returns the precomputed effectiveShipCap without any per-player
    /// adjustments.
    /// </summary>
    public bool IsForAILoop = false;

    /// <summary>
    /// Metal and knowledge production after ResetInternalValues applies the owner's handicap
    /// multiplier to the base amounts.
    /// </summary>
    public int FinalMetalProduction = 0;
    public int EffectiveKnowledgeProduction = 0;
    public int EnergyProduction = 0;

    public int MetalCost = 0;
    public int SalvageValue = 0;
    public int EnergyUse = 0;
    /// <summary>
    /// Recomputed in UpdateForCurrentUnitScale: a tenth of EnergyUse for types that use less energy
    /// in low-power mode, otherwise equal to EnergyUse, and never below 1 while EnergyUse is at
    /// least 1.
    /// </summary>
    public int LowPowerEnergyUse = 100;
    public int MoveSpeed = 0;
    public int StartingHealth = 0;
    public int MaxHealth = 0;
    public int AttackPower = 0;
    /// <summary>
    /// Set to twice AttackPower at the end of SetGameOptionBasedValuesAfterUnitScale, after
    /// combat-style doubling, and used there for the vampire overkill figure.
    /// </summary>
    public int AttackPower2x = 200;
    /// <summary>
    /// MetalCostString and its pixel width are rebuilt in UpdateForCurrentUnitScale. RenderCostLine
    /// uses the width to place the per-second text right after the cost.
    /// </summary>
    public string MetalCostString = "";
    public int MetalCostStringWidth = 0;
    public string MetalCostPerSecondString = "";
    public int ArmorRating = 0;
    public int ArmorDamageHealedPerSecond = 0;
    /// <summary>
    /// Armor used when the attacker's type does not use scaled ship caps. For scaled types it is
    /// ArmorRating times a fixed factor; otherwise it equals ArmorRating.
    /// </summary>
    public int ArmorRatingAgainstNonScaledAttackers = 0;
    /// <summary>
    /// Derived as the square root of ArmorRating × 100, so an armor of 400 gives sqrt(40000) = 200.
    /// It stays at least 1 whenever there is any armor.
    /// </summary>
    public int SquareRootOf100TimesArmorRating = 0;
    public int ArmorPiercing = 0;
    public int AttackRechargeSeconds = 2;
    public int RegenPerSecond = 0;
    public int RegenPerSecond10X = 0;
    public int GetsEatenPerSecond = 0;

    public int MunitionsBoostCircularArea = 0;
    public int ShieldBoostCircularArea = 0;
    public int LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;

    /// <summary>
    /// Overwritten through its raw value from the scaled statistics. ComputeEffectiveShipCap
    /// multiplies the base cap by it only when it differs from one.
    /// </summary>
    public FInt ShipCapScale = Mat.One;

    public int AutoCreateAtBuildPointCount = 0;
    public int AbstractedAutoFactoryBuildPointsPerShip = 0;
    public int AbstractedAutoFactoryMaxShipsQuasiStored = 0;
    public int AbstractedAutoFactoryMinimumShipsForSpawn = 0;
    public int AbstractedAutoFactoryMaxBuildPointsStored = 0;

    /// <summary>
    /// The build and repair rates below are all derived in UpdateForCurrentUnitScale from
    /// MetalCost, MaxHealth and the type's build settings.
    /// </summary>
    public FInt BuildSeconds = Mat.Zero;
    public FInt BuildMetalPerSecond = Mat.Zero;
    public FInt BuildMetalLostPerHitPoint = Mat.Zero;
    public FInt RepairMetalPerSecond = Mat.Zero;
    public FInt RepairHealthPerSecond = Mat.Zero;
    public bool CanBeRepaired = true;
    public bool CanBeRegenerated = true;
    /// <summary>
    /// A value of 200000000 is treated as unbreakable. Types that cannot be repaired are forced to
    /// it, the tooltip shows it as infinite, and self engine repair is not recalculated for it.
    /// </summary>
    public int EngineHealth = 100;
    public FInt SelfEngineRepairPerSecond = (FInt)20;
    /// <summary>
    /// Extra damage enemies should plan beyond this unit's health. It is built from the vampire
    /// drain rate and regeneration in SetGameOptionBasedValuesAfterUnitScale.
    /// </summary>
    public int EnemiesWillOverkillBy = 0;
    public int PositiveAIProgressionOnMetamorphosis = 0;

    public string AddedStoreDescription = "";

    /// <summary>
    /// The -1 defaults are replaced in the constructor by the immutable base values and, for scaled
    /// types, by the scaled values.
    /// </summary>
    public FInt Strength = (FInt)(-1);
    public FInt StrengthIgnoringMark = (FInt)(-1);
    public FInt NumberThatFitInOneStrengthIgnoringMark = (FInt)(-1);

    /// <summary>
    /// Base cap after scaling, station multiplication and the absolute ceiling. Types whose cap
    /// grows per supporting ship keep 0 here and get their increments added in GetEffectiveShipCap.
    /// </summary>
    private int effectiveShipCap = 0;
    /// <summary>
    /// "N" marks a cached string as not yet built. GetCostLineAsString and
    /// GetResourceGenerationString rebuild their strings only while the cache holds that marker.
    /// </summary>
    private string costLineAsString = "N";
    private string resourceGeneration = "N";

    public FarZoomIcon PlayerFarZoomIcon = null;
    public FarZoomIcon MinorFactionFarZoomIcon = null;

    /// <summary>
    /// One lazily filled tooltip list per UnitTypeTextLinesType. Once a list exists, GetTextLines
    /// returns it unchanged.
    /// </summary>
    private List<TextLine> textLines;
    private List<TextLine> ignoredPlayerTextLines = null;
    private List<TextLine> buyTextLines = null;

    /// <summary>
    /// Cached damage against this type, indexed by attacker type. Entries hold -1 until computed,
    /// and ClearAllRememberedAttackPowers sets them back to -1.
    /// </summary>
    private int[] AttackPowers = null;

    /// <summary>
    /// The unit-cap scale the scaled fields were last computed for. UpdateForCurrentUnitScale skips
    /// the full recompute while it still matches the game option.
    /// </summary>
    private UnitCapScaleType unitCapScaleUsedForCurrentState = UnitCapScaleData.Default;
    /// <summary>
    /// Minor-faction units use the icon tinted with their faction color; every other status uses
    /// the owning player's icon.
    /// </summary>
    public FarZoomIcon GetCurrentFarZoomIcon(ActionStatus Status) {
        if ( Status == ActionStatus.MinorFaction )
            return this.MinorFactionFarZoomIcon;
        else
            return this.PlayerFarZoomIcon;
    }
    /// <summary>
    /// With no owning player, or when the minor-faction palette is requested, the color comes from
    /// the static minor-faction table indexed by this type's splinter faction. The three variants
    /// below apply the same rule with their transparency levels.
    /// </summary>
    public Color GetPlayerColor(bool IsForMinorFaction)
    {
        if ( IsForMinorFaction || this.Player == null ) {
            return Player.MinorFactionColors[ (int)this.Immutable.SplinterFactionType ];
        } else {
            return this.Player.Color;
        }
    }
    public Color GetPlayerColorFullTrans(bool IsForMinorFaction)
    {
        if ( IsForMinorFaction || this.Player == null ) {
            return Player.MinorFactionColorsFullTrans[ (int)this.Immutable.SplinterFactionType ];
        } else {
            return this.Player.ColorFullTrans;
        }
    }
    public Color GetPlayerColorMidTrans(bool IsForMinorFaction)
    {
        if ( IsForMinorFaction || this.Player == null ) {
            return Player.MinorFactionColorsMidTrans[ (int)this.Immutable.SplinterFactionType ];
        } else {
            return this.Player.ColorMidTrans;
        }
    }
    public Color GetPlayerColorPartTrans(bool IsForMinorFaction)
    {
        if ( IsForMinorFaction || this.Player == null ) {
            return Player.MinorFactionColorsPartTrans[ (int)this.Immutable.SplinterFactionType ];
        } else {
            return this.Player.ColorPartTrans;
        }
    }

    /// <summary>
    /// The order of steps matters. Base values are copied first, scaling then overwrites some of
    /// them, option-based changes build on the scaled attack and speed, and the ship cap and icons
    /// read the player and ShipCapScale set before them.
    /// </summary>
    public ForegroundUnitType( ForegroundUnitTypeImmutable Immutable, int PlayerNumber, bool IsForAILoop ) {
        this.Immutable = Immutable;

        this.AttackPower = this.Immutable.BaseAttackPower;
        this.MoveSpeed = this.Immutable.BaseMoveSpeed;
        this.ArmorRating = this.Immutable.BaseArmorRating;
        this.MaxHealth = this.Immutable.BaseMaxHealth;
        this.StartingHealth = this.Immutable.BaseStartingHealth;
        this.ArmorPiercing = this.Immutable.BaseArmorPiercing;
        this.AttackRechargeSeconds = this.Immutable.BaseAttackRechargeSeconds;
        this.EnergyUse = this.Immutable.BaseEnergyUse;
        this.ShipCapScale = Mat.One;
        // MetalCost must be set before ComputeSalvageValue, which multiplies it. Scaling may
        // replace it, and then salvage is recomputed.
        this.MetalCost = this.Immutable.BaseMetalCost + this.Immutable.BaseOtherMetalCost;
        this.SalvageValue = this.ComputeSalvageValue();
        this.EnergyProduction = this.Immutable.BaseEnergyProduction;
        this.CanBeRepaired = this.Immutable.BaseCanBeRepaired;
        this.CanBeRegenerated = this.Immutable.BaseCanBeRegenerated;
        this.EngineHealth = this.Immutable.BaseEngineHealth;
        this.RegenPerSecond = this.Immutable.BaseRegenPerSecond;
        this.RegenPerSecond10X = this.Immutable.BaseRegenPerSecond10X;
        this.GetsEatenPerSecond = this.Immutable.BaseGetsEatenPerSecond;
        this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.Immutable.BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
        this.MunitionsBoostCircularArea = this.Immutable.BaseMunitionsBoostCircularArea;
        this.ShieldBoostCircularArea = this.Immutable.BaseShieldBoostCircularArea;
        this.AutoCreateAtBuildPointCount = this.Immutable.BaseAutoCreateAtBuildPointCount;
        this.AbstractedAutoFactoryBuildPointsPerShip = this.Immutable.BaseAbstractedAutoFactoryBuildPointsPerShip;
        this.AbstractedAutoFactoryMaxShipsQuasiStored = this.Immutable.BaseAbstractedAutoFactoryMaxShipsQuasiStored;
        this.AbstractedAutoFactoryMinimumShipsForSpawn = this.Immutable.BaseAbstractedAutoFactoryMinimumShipsForSpawn;
        this.PositiveAIProgressionOnMetamorphosis = this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
        this.Strength = this.Immutable.BaseStrength;
        this.StrengthIgnoringMark = this.Immutable.BaseStrengthIgnoringMark;
        this.NumberThatFitInOneStrengthIgnoringMark = this.Immutable.BaseNumberThatFitInOneStrengthIgnoringMark;

        this.PlayerNumber = PlayerNumber;

        // Only real, non-AI-loop players are looked up. AI-loop and unowned instances keep Player
        // null.
        if ( !IsForAILoop && this.PlayerNumber >= 0 )
            this.Player = Game.Instance.players[ this.PlayerNumber ];
        this.IsForAILoop = IsForAILoop;

        // Passing true forces the full scaled recompute even though the stored scale type already
        // holds its default value.
        this.UpdateForCurrentUnitScale( true );

        // This must follow scaling because it doubles the AttackPower and MoveSpeed that
        // UpdateForCurrentUnitScale has just reset.
        this.SetGameOptionBasedValuesAfterUnitScale();

        // Needs PlayerNumber, Player and IsForAILoop, which are set above, to pick the right
        // handicap source.
        this.ResetInternalValues();
        // Reads ShipCapScale set during scaling and the player's home command stations, so it must
        // come after both.
        this.ComputeEffectiveShipCap();
        this.SetFarZoomIcon();

        // An AI-owned type that is captured on planet ownership change and can never be targeted
        // gets the capturable note appended to its store description.
        if ( this.Immutable.IsCapturedOnPlanetOwnershipChange 
                && !this.Immutable.GetIsEverTargetable() 
                && this.Player != null && this.Player.Type == PlayerType.AI ) {
            this.AddedStoreDescription = Language.CapturableShip;
        }
    }

    /// <summary>
    /// Example: a base cap of 100 with a scale of 0.5 gives 50. Two home command stations give 100,
    /// and an absolute cap of 80 lowers that to 80. AI players, AI-loop instances and players with
    /// no home stations count as one.
    /// </summary>
    private void ComputeEffectiveShipCap() {
        int numberOfHumanPlayers = 1;
        if ( this.Player != null && !this.IsForAILoop && this.Player.Type != PlayerType.AI
                && this.Player.CommandStationsHome.Count > 0 ) {
            numberOfHumanPlayers = this.Player.CommandStationsHome.Count;
        }

        if ( this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null ) {
            // Types whose cap grows per supporting ship start from 0. GetEffectiveShipCap adds the
            // increments on each call.
            this.effectiveShipCap = 0; //these are computed on demand now
        } else {
            this.effectiveShipCap = this.Immutable.BaseShipCap;
            if ( this.ShipCapScale != Mat.One )
                this.effectiveShipCap = (this.effectiveShipCap * this.ShipCapScale).IntValue;
            // The floor of 1 is applied before the station multiplier, so a cap that scales down
            // to 0 still allows one unit per home station.
            if ( this.effectiveShipCap < 1 )
                this.effectiveShipCap = 1;

            // Types flagged to multiply by champion count skip this step, because
            // GetEffectiveShipCap applies the larger of stations and champions itself.
            if ( numberOfHumanPlayers > 1 && !this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds )
                this.effectiveShipCap *= numberOfHumanPlayers;

            if ( this.effectiveShipCap > this.Immutable.AbsoluteShipCap )
                this.effectiveShipCap = this.Immutable.AbsoluteShipCap;
        }
    }

    /// <summary>
    /// IsForComparisonRatherThanBuildingPurposes is true for display, for example in RenderCostLine
    /// and GetCostLineAsString. It skips the production-prerequisite and fabricator checks that can
    /// force the cap to 0 when building.
    /// </summary>
    public int GetEffectiveShipCap( Planet Planet, bool IsForComparisonRatherThanBuildingPurposes ) {
        if ( this.IsForAILoop ) {
            return this.effectiveShipCap;
        } else {
            if ( !IsForComparisonRatherThanBuildingPurposes ) {
                if ( this.Immutable.RequiresAdvancedFactoryForNormalProduction ) {
                    // A human player's cap is 0 when the type needs an advanced factory and the
                    // player owns none. Hacked constructor types count as owning one, and AI
                    // players are exempt.
                    if ( this.Player != null 
                            && this.Player.Type != PlayerType.AI
                            && this.Player.AdvancedFactories.Count <= 0
                            && !HackingLogic.Instance.HackedConstructorTypes.Contains( ForegroundObjectType.AdvancedFactory ) ) {
                        return 0;
                    }
                }

                if ( this.Immutable.RequiresAdvancedStarshipConstructorForNormalProduction ) {
                    if ( this.Player != null 
                            && this.Player.Type != PlayerType.AI
                            && this.Player.AdvancedStarshipConstructors.Count <= 0
                            && !HackingLogic.Instance.HackedConstructorTypes.Contains( ForegroundObjectType.AdvancedStarshipConstructor ) ) {
                        return 0;
                    }
                }
            }

            // A cap tied to a fabricator is 0 unless the player's team holds one of that type or
            // it has been hacked (see GetDoesPlayerTeamHaveAnyOfThisFabricator).
            if ( !IsForComparisonRatherThanBuildingPurposes
                    && this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None
                    && this.Player != null ) {
                if ( !GetDoesPlayerTeamHaveAnyOfThisFabricator( this.PlayerNumber, 
                                                                this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld ) ) {
                    return 0;
                }
            }

            int toReturn;
            // Per-planet caps ignore effectiveShipCap. For scaled types each step down halves the
            // cap: a per-planet cap of 8 stays 8 on High, becomes 4 on Normal, 2 on Low and 1 on
            // UltraLow.
            if ( this.Immutable.HumanPerPlanetShipCap >= 0 ) { //planet shipcaps
                toReturn = this.Immutable.HumanPerPlanetShipCap;
                if ( this.Immutable.UsesScaledShipCaps ) {
                    switch ( Game.Instance.Options.UnitCapScale.Type ) {
                        case UnitCapScaleType.High:
                            //no op
                            break;
                        case UnitCapScaleType.Normal: //optimal
                            //one step lower
                            toReturn >>= 1;
                            break;
                        case UnitCapScaleType.Low:
                            //two steps lower
                            toReturn >>= 2;
                            break;
                        case UnitCapScaleType.UltraLow:
                            //three steps lower
                            toReturn >>= 3;
                            break;
                    }
                }
                return toReturn;
            } else if ( (this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy == null || this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement <= 0)
                        && this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist != null ) {
                return this.effectiveShipCap;
            } else {
                // This path starts from effectiveShipCap, which is 0 for increment types, adds
                // per-ship increments, and for human players multiplies by home stations or
                // champions.
                toReturn = this.effectiveShipCap;
                if ( (this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null && this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement > 0
                        || this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds ) && this.Player != null ) {
                    if ( this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null && this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement > 0 ) {
                        FInt existingUnitCount = Mat.Zero;
                        // None entries in the type list are skipped. Each real entry adds
                        // story-related and foldout counts for that type.
                        for ( int i = 0; i < this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy.Length; i++ ) {
                            ForegroundObjectType shipTypeThatCountsTowardsIncrease = this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy[i];
                            if ( shipTypeThatCountsTowardsIncrease == ForegroundObjectType.None ) continue;
                            
                            existingUnitCount += SpecialLogic_FallenSpire.Instance.GetStoryRelatedUnitTypeCountExcludingSelfBuildingUnits( shipTypeThatCountsTowardsIncrease );
                            existingUnitCount += OffroadScenarioLogic.Instance.GetFoldoutCountControlledByPlayer( shipTypeThatCountsTowardsIncrease, Player );

                            // When that minor-faction option is positive, each listed
                            // reward-structure entry adds a third of the option value. An option
                            // value of 6 adds 2 per matching entry.
                            if ( Game.Instance.Options.AIMinorFactions[ 25 ] > 0 ) {
                                switch ( shipTypeThatCountsTowardsIncrease ) {
                                case ForegroundObjectType.HumanMinerOffroadRewardStructure:
                                case ForegroundObjectType.ZenithRefugeeOffroadRewardStructure:
                                case ForegroundObjectType.NeinzulMournerOffroadRewardStructure:
                                case ForegroundObjectType.GraySpireOffroadRewardStructure:
                                case ForegroundObjectType.HumanResistanceOffroadRewardStructure:
                                    existingUnitCount += (FInt)Game.Instance.Options.AIMinorFactions[ 25 ] / (FInt)3;
                                    break;
                                }
                            }
                        }

                        if ( existingUnitCount > 0 ) {
                            // Example: 5 supporting units, 2 required per increment and an
                            // increment size of 3 give 5 / 2 × 3 = 7.5. The integer value of that
                            // is added to the cap.
                            toReturn += ( existingUnitCount / (FInt)this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement * this.Immutable.SizeOfShipCapIncrement ).IntValue;
                        }
                    }
                    // Unless the type opts out, a human player's cap is multiplied by home command
                    // stations, or by the champion count if that is larger and the type is flagged
                    // for it. A count of 0 leaves the cap as it is.
                    if ( this.Player.Type != PlayerType.AI ) {
                        if ( !this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxyShouldNotMultiplyByNumberOfHumanHomeCommandStations ) {
                            int multiplier = this.Player.CommandStationsHome.Count;
                            if ( this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds ) {
                                int championCount = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
                                if ( multiplier < championCount )
                                    multiplier = championCount;
                            }
                            if ( multiplier > 0 ) {
                                toReturn *= multiplier;
                            }
                        }
                    }
                }

                return toReturn;
            }
        }
    }

    /// <summary>
    /// Recomputes production from the base values and the owner's handicap. Only positive
    /// production is scaled, so upkeep-style negatives are left alone.
    /// </summary>
    private void ResetInternalValues() {
        FInt handicapMultiplier = Mat.One;
        if ( this.PlayerNumber >= 0 ) {
            if ( this.IsForAILoop ) {
                AIPlayer AIP = AILoop.Instance.players[ this.PlayerNumber ];
                handicapMultiplier = AIP.GetHandicapMultiplier( true );
            } else {
                handicapMultiplier = this.Player.GetHandicapMultiplier( true );
            }
        }

        this.FinalMetalProduction = this.Immutable.BaseMetalProduction + this.Immutable.BaseOtherMetalProduction;
        this.EffectiveKnowledgeProduction = this.Immutable.BaseKnowledgeProduction;
        // Example with a multiplier of 1.5: base metal of 20 becomes 30.
        if ( handicapMultiplier > Mat.One ) {
            if ( this.FinalMetalProduction > 0 )
                this.FinalMetalProduction = ( (FInt)this.FinalMetalProduction * handicapMultiplier ).IntValue;
            if ( this.EffectiveKnowledgeProduction > 0 )
                this.EffectiveKnowledgeProduction = ( (FInt)this.EffectiveKnowledgeProduction * handicapMultiplier ).IntValue;
        } else if ( handicapMultiplier < Mat.One ) {
            if ( this.FinalMetalProduction >= 1 ) {
                this.FinalMetalProduction = ( (FInt)this.FinalMetalProduction * handicapMultiplier ).IntValue;
                if ( this.FinalMetalProduction < 1 )
                    this.FinalMetalProduction = 1;
            }
            if ( this.EffectiveKnowledgeProduction >= 1 ) {
                this.EffectiveKnowledgeProduction = ( (FInt)this.EffectiveKnowledgeProduction * handicapMultiplier ).IntValue;
                if ( this.EffectiveKnowledgeProduction < 1 )
                    this.EffectiveKnowledgeProduction = 1;
            }
        }

        // Production may have changed, so the cached resource string is reset to the "N" marker
        // and rebuilt on its next request.
        this.resourceGeneration = "N";
    }

    /// <summary>
    /// Draws one cost row at fixed pixel offsets: metal icon and cost with per-second rate, energy,
    /// build time if the type isn't instant, and ship cap. Build time uses the first selected
    /// object as builder with its assistants and no metal spent yet. The cap is asked for in
    /// comparison mode, so prerequisite checks don't zero it.
    /// </summary>
    public void RenderCostLine(UnityRenderer R, int BaseX, int BaseY, List<ForegroundObject> Selected) {
        int x = BaseX - 9;
        R.DrawGUIImage(Game.metalImageSmall, x, BaseY - 8);
        x += 29;

        R.DrawGUIText(this.MetalCostString, x, BaseY, 10000, 10000, ColorMath.MetalOuter, FontType.MediumInfo);
        R.DrawGUIText(this.MetalCostPerSecondString, x + this.MetalCostStringWidth + 5, BaseY + 1, 10000, 10000, ColorMath.MetalOuter, FontType.MediumSmallerInfo);

        x += 140;
        R.DrawGUIImage(Game.energyImage, x, BaseY - 8);
        x += 26;
        R.DrawGUIText(this.EnergyUse.ToString("#,##0"), x, BaseY, 10000, 10000, ColorMath.EnergyOuter, FontType.MediumInfo);

        x += 80;

        if ( !this.Immutable.IsActuallyInstantBuild ) {
            R.DrawGUIText(Language.BuildTime + Configuration.ToMinutesString(this.GetBuildSecondsDisplayOnly(Selected != null && Selected.Count > 0 ? Selected[0] : null, Selected != null && Selected.Count > 0 ? Selected[0].AssistingObjects : null, Mat.Zero)), x, BaseY, 10000, 10000, ColorMath.SlateGray, FontType.MediumInfo);
            x += 120;
        }
        // Types that don't use ship caps show the infinite label instead of a number.
        R.DrawGUIText( Language.Current.GetValue( "UnitStatsM6" ) + ( this.Immutable.UsesShipCap ? this.GetEffectiveShipCap(null, true).ToString("#,##0") : Language.Current.GetValue( "UnitStatsAInf" ) ), x, BaseY, 10000, 10000, ColorMath.LightGreen, FontType.MediumInfo);
    }

    /// <summary>
    /// Same content as RenderCostLine in one string, cached after the first call. It is rebuilt
    /// only while the field still holds "N".
    /// </summary>
    public string GetCostLineAsString() {
        if ( this.costLineAsString != "N" )
            return this.costLineAsString;

        this.costLineAsString = "";

        this.costLineAsString = this.costLineAsString + Language.Metal + ": " + this.MetalCost.ToString( "#,##0" ) + "    ";
        this.costLineAsString = this.costLineAsString + Language.Energy + ": " + this.EnergyUse.ToString( "#,##0" ) + "    ";
        if ( !this.Immutable.IsActuallyInstantBuild ) {
            // Without a builder or assistants, the time shown is MetalCost divided by
            // BuildMetalPerSecond alone.
            this.costLineAsString = this.costLineAsString + Language.BuildTime + " " + Configuration.ToMinutesString( this.GetBuildSecondsDisplayOnly( null, null, Mat.Zero ) ) + "    ";
        }
        this.costLineAsString = this.costLineAsString + Language.Current.GetValue( "UnitStatsM6" ) + ( this.Immutable.UsesShipCap ? this.GetEffectiveShipCap(null, true).ToString( "#,##0" ) : Language.Current.GetValue( "UnitStatsAInf" ) );

        return this.costLineAsString;
    }

    /// <summary>
    /// Example: a base rate of 120 and a builder rate of 2 give 240. One valid assistant with a
    /// boost of 0.5 adds 120 × 0.5 = 60, for 300. With a cost of 3000 and 600 already spent, 2400 /
    /// 300 = 8 seconds; 2500 left would give 8.33, rounded up to 9. A non-positive rate gives 0.
    /// </summary>
    public int GetBuildSecondsDisplayOnly( ForegroundObject Builder, List<ForegroundObject> Assistants, FInt MetalSoFar ) {
        int toReturn = 0;
        if ( this.BuildMetalPerSecond <= Mat.Zero ) {
            toReturn = 0;
        } else {
            FInt rate = this.BuildMetalPerSecond;
            if ( Builder != null )
                rate *= Builder.UnitData.Immutable.BuildRateForNormalQueueProduction;

            if ( Assistants != null ) {
                foreach ( ForegroundObject curAssistant in Assistants ) {
                    // Each assistant counts only if in range, queue-enabled and not self-building.
                    // Its boost is applied to the base rate, not to the builder-multiplied rate.
                    if ( curAssistant.IsInAssistanceRange && curAssistant.IsBuyQueueEnabled && !curAssistant.IsSelfBuilding ) {
                        rate += this.BuildMetalPerSecond * curAssistant.UnitData.Immutable.BuildAssistBoostRate; //+assistant rate, not assistant^
                    }
                }
            }

            // Metal spent beyond the cost is clamped so the time never goes negative.
            FInt metalLeft = this.MetalCost - MetalSoFar;
            if ( metalLeft < Mat.Zero )
                metalLeft = Mat.Zero;

            if ( rate <= Mat.Zero ) {
                toReturn = 0;
            } else {
                toReturn = (int)Math.Ceiling( ( metalLeft / rate ).ToDoubleNonSim() );
            }
        }

        return toReturn;
    }

    /// <summary>
    /// A free type reports full completion. Otherwise the fraction is metal spent over cost; 750 of
    /// 3000 gives 0.25.
    /// </summary>
    public FInt GetBuildPercent( FInt MetalSoFar ) {
        if ( this.MetalCost <= 0 )
            return Mat.One;
        else
            return MetalSoFar / this.MetalCost;
    }

    /// <summary>
    /// Refunds the metal spent so far to the given player, capped at MetalCost. A null player or
    /// nothing spent refunds nothing.
    /// </summary>
    public void ReturnCostsToPlayer(Player P, FInt BuildMetalSoFar)
    {
        if (P == null || BuildMetalSoFar <= Mat.Zero)
            return;

        FInt metalCost = BuildMetalSoFar;
        if (metalCost > this.MetalCost)
            metalCost = this.MetalCost;

        P.StoredMetal += metalCost;
    }

    /// <summary>
    /// Builds and caches the AI-progress and production summary. AI-progress effects come first,
    /// then the "Produces" group, and entries are joined with four spaces.
    /// </summary>
    public string GetResourceGenerationString() {
        if ( this.resourceGeneration != "N" )
            return this.resourceGeneration;

        string toReturn = "";

        // Kill reduction is shown as a negative amount, using the difficulty-adjusted value from
        // GetEffectiveKillNegativeAIP.
        if ( this.GetEffectiveKillNegativeAIP() > 0 ) {
            toReturn = toReturn + ( toReturn == "" ? "" : "    " )
                    + "-" + this.GetEffectiveKillNegativeAIP()
                    + " " + Language.CurrentShips.GetValue( "Ability_AIProgressKillBonus" );
        }
        if ( this.Immutable.PositiveAIProgressionOnDeath > 0 ) {
            toReturn = toReturn + ( toReturn == "" ? "" : "    " )
                    + "+" + this.Immutable.PositiveAIProgressionOnDeath
                    + " " + Language.CurrentShips.GetValue( "Ability_AIProgressKillPenalty" );
        }
        if ( this.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 ) {
            toReturn = toReturn + ( toReturn == "" ? "" : "    " )
                    + "+" + this.Immutable.PositiveAIProgressionOnDeathAIOnly
                    + " " + Language.CurrentShips.GetValue( "Ability_AIProgressKillPenaltyAIOnly" );
        }
        if ( this.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI > 0 ) {
            toReturn = toReturn + ( toReturn == "" ? "" : "    " )
                    + "+" + this.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI
                    + " " + Language.CurrentShips.GetValue( "Ability_AIProgressFloorKillPenalty" );
        }
        if ( this.PositiveAIProgressionOnMetamorphosis > 0 ) {
            toReturn = toReturn + ( toReturn == "" ? "" : "    " )
                    + "+" + this.PositiveAIProgressionOnMetamorphosis
                    + " " + Language.CurrentShips.GetValue( "Ability_AIProgressOnMetamorphosis" );
        }

        string resourceGenerationString = "";

        // The production group appears only if at least one of metal, energy or knowledge is
        // non-zero. Each non-zero resource is listed in that order.
        if ( this.EnergyProduction != 0 || this.FinalMetalProduction != 0 || this.EffectiveKnowledgeProduction != 0 ) {
            resourceGenerationString += Language.Current.GetValue( "Produces" );
            if ( this.FinalMetalProduction != 0 ) resourceGenerationString = resourceGenerationString + "    " + this.FinalMetalProduction.ToString( "#,##0" ) + Language.Current.GetValue( "PMetal" );
            if ( this.EnergyProduction != 0 ) resourceGenerationString = resourceGenerationString + "    " + this.EnergyProduction.ToString( "#,##0" ) + Language.Current.GetValue( "PEnergy" );
            if ( this.EffectiveKnowledgeProduction != 0 ) resourceGenerationString = resourceGenerationString + "    " + this.EffectiveKnowledgeProduction.ToString( "#,##0" ) + Language.Current.GetValue( "PKnowledge" );
        }

        // An empty result is cached as "", which differs from the "N" marker, so later calls
        // return it at once.
        if ( resourceGenerationString.Length <= 0 && toReturn.Length <= 0 ) {
            this.resourceGeneration = "";
            return this.resourceGeneration;
        }

        this.resourceGeneration = toReturn;

        // The separator is inserted only when both parts are non-empty.
        if ( this.resourceGeneration.Length > 0 && resourceGenerationString.Length > 0 )
            this.resourceGeneration += "    ";
        this.resourceGeneration += resourceGenerationString;

        return this.resourceGeneration;
    }

    /// <summary>
    /// A Buy request falls back to the Normal list unless the type auto-builds a limited type when
    /// complete. The chosen list is returned from cache if it exists; otherwise it is created,
    /// filled below and kept.
    /// </summary>
    public List<TextLine> GetTextLines( UnityRenderer R, UnitTypeTextLinesType TextLinesType, Player P = null ) {
        List<TextLine> toUse = null;

        //otherwise just let it fall back to the default
        if ( !this.Immutable.AutoBuildsLimitedToTypeWhenComplete && TextLinesType == UnitTypeTextLinesType.Buy )
            TextLinesType = UnitTypeTextLinesType.Normal;

        bool isHealthless = this.GetEffectiveIsHealthless();

        switch ( TextLinesType ) {
            case UnitTypeTextLinesType.Normal:
                if ( this.textLines == null )
                    this.textLines = new List<TextLine>();
                else
                    return this.textLines;
                toUse = this.textLines;
                break;
            case UnitTypeTextLinesType.IgnorePlayer:
                if ( this.ignoredPlayerTextLines == null )
                    this.ignoredPlayerTextLines = new List<TextLine>();
                else
                    return this.ignoredPlayerTextLines;
                toUse = this.ignoredPlayerTextLines;
                break;
            case UnitTypeTextLinesType.Buy:
                if ( this.buyTextLines == null )
                    this.buyTextLines = new List<TextLine>();
                else
                    return this.buyTextLines;
                toUse = this.buyTextLines;
                break;
        }

        // The name is drawn in slate gray when there is no owner or the player is ignored.
        // Otherwise it uses the player's color with adjusted brightness.
        Color textColor;
        if ( this.Player == null || TextLinesType == UnitTypeTextLinesType.IgnorePlayer )
            toUse.Add( new TextLine( "Nm", this.Immutable.TypeName, FontType.MediumTooltip, ColorMath.SlateGray ) );
        else {
            textColor = this.Player.Color;
            toUse.Add( new TextLine( "Nm", this.Immutable.TypeName, FontType.MediumTooltip, ColorMath.ConditionallyAdjustBrightness( textColor, 130 ) ) );
        }

        if ( this.GetEffectiveHasCostLine() )
            toUse.Add( new TextLine( this, 1, ColorMath.White ) );

        if ( !this.Immutable.ShowMinimumHoverInfo ) {
            // The attack line is shown only for armed types without an after-death explosion, with
            // YounglingFirefly exempt from that exclusion.
            if ( this.AttackPower > 0 && ( this.Immutable.ExplosionAfterDeathPower <= 0 || this.Immutable.ShipType == ShipType.YounglingFirefly ) ) {
                // The salvo suffix is secondary shots plus one (3 secondary shots show " x4"),
                // else the beam width if over 1, else a variable-salvo label for carrier- or
                // transport-based salvos. A negative range is shown with 1000 added, so -200
                // displays as 800.
                toUse.Add(new TextLine("At",
                                Language.Current.GetValue("UnitStatsM1")
                                + DatabaseContent.OtherPrototypes[(int)this.Immutable.ShotType].TypeData.ShotType
                                + Language.Current.GetValue("UnitStatsM2")
                                + this.AttackPower.ToString("#,##0")
                                + (this.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) > 0
                                    ? " x" + (this.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) + 1)
                                    : this.Immutable.BeamWeaponWidthInBeams > 1
                                        ? " x" + this.Immutable.BeamWeaponWidthInBeams
                                        : this.Immutable.GainsOneSecondaryShotPerThisManyCarrierListEntries > 0 || this.Immutable.GainsOneSecondaryShotPerThisManyTransportedUnits > 0
                                            ? Language.Current.GetValue("VariableSalvo")
                                            : ""
                                    )
                                + Language.Current.GetValue("UnitStatsM3")
                                + ((this.Immutable.AttackRange >= 0) ? this.Immutable.AttackRange : this.Immutable.AttackRange + 1000).ToString("#,##0")
                                + Language.Current.GetValue("UnitStatsM4")
                                + this.AttackRechargeSeconds.ToString("#,##")
                                + Language.Current.GetValue("UnitStatsM5"),
                                FontType.MediumTooltip, ColorMath.White));
            }
            if ( this.Immutable.MineDamage > 0 ) {
                toUse.Add(new TextLine("At", Language.Current.GetValue("UnitStatsMine") + this.Immutable.MineDamage.ToString("#,##0"), FontType.MediumTooltip, ColorMath.White));
            }

            if ( !isHealthless ) {
                // Healthless types skip the health line. An engine health at the 200000000 marker
                // is shown with the infinite label.
                toUse.Add(new TextLine("Hl",
                        Language.Current.GetValue("UnitStatsA1")
                        + this.MoveSpeed
                        + Language.Current.GetValue("UnitStatsA2")
                        + this.MaxHealth.ToString("#,##0")
                        + Language.Current.GetValue("UnitStatsA5")
                        + (this.EngineHealth >= 200000000 ? Language.Current.GetValue("UnitStatsAInf") : this.EngineHealth.ToString("#,##0"))
                        + Language.Current.GetValue("UnitStatsA3")
                        + this.ArmorRating.ToString("#,##0")
                        + Language.Current.GetValue("UnitStatsA4")
                        + HullTypeData.Dictionary[ (int)this.Immutable.HullType].Name,
                        FontType.MediumTooltip, ColorMath.White));
            }

            // Hull bonuses are read from the default prototype's immutable data for this type, not
            // from this instance.
            if ( this.Immutable.BaseAttackPower > 0 ) {
                string hullBonuses = DatabaseContent.FgPrototypes[(int)this.Immutable.Type].UnitData.Immutable.GetAttackHullBonusesString(R);
                if ( hullBonuses != "" )
                    toUse.Add(new TextLine("Hb", hullBonuses, FontType.MediumTooltip, ColorMath.HullBonusesF));
            }

            string abilities = this.Immutable.GetAbilitiesString();
            if ( abilities != "" )
                toUse.Add(new TextLine("Ab", abilities, FontType.MediumTooltip, ColorMath.AbilitiesF));

            string immunities = this.Immutable.GetImmunitiesString();
            if ( immunities != "" )
                toUse.Add(new TextLine("Ab", immunities, FontType.MediumTooltip, ColorMath.ImmunitiesF));

            string resourcesString = GetResourceGenerationString();
            if ( resourcesString != "" )
                toUse.Add(new TextLine("Rs", resourcesString, FontType.MediumTooltip, ColorMath.ResourcesF));
        }

        // Every list ends with the store description, plus any extra note such as the capturable
        // text set in the constructor.
        toUse.Add(new TextLine("Dsc", (this.AddedStoreDescription.Length > 0 ? this.Immutable.StoreDescription + this.AddedStoreDescription : this.Immutable.StoreDescription), FontType.MediumTooltip, ColorMath.DescriptionF));

        // For a Buy tooltip of a type that auto-builds a limited type, a blank spacer is added,
        // then the limited type's own Buy lines.
        if ( this.Immutable.AutoBuildsLimitedToTypeWhenComplete
                && this.Immutable.BuildLimitedToType != ForegroundObjectType.None 
                && TextLinesType == UnitTypeTextLinesType.Buy ) {
            toUse.Add( new TextLine("", " ", FontType.MediumTooltip, ColorMath.DescriptionF ) );

            List<TextLine> hybridAdditions = null;
            // With no player given, the limited type's lines come from the default prototypes;
            // otherwise from that player's unit types. The returned entries are appended one by
            // one to this list.
            if ( P == null )
                hybridAdditions = DatabaseContent.FgPrototypes[(int)this.Immutable.BuildLimitedToType].UnitData.GetTextLines( R, TextLinesType, P );
            else
                hybridAdditions = P.UnitTypes[(int)this.Immutable.BuildLimitedToType].GetTextLines( R, TextLinesType, P );

            if ( hybridAdditions != null ) {
                for ( int i = 0; i < hybridAdditions.Count; i++ )
                    toUse.Add( hybridAdditions[i] );
            }
        }


        return toUse;
    }
    /// <summary>
    /// Only ship modules without a force field count as healthless, and those hide the health line
    /// in tooltips.
    /// </summary>
    public bool GetEffectiveIsHealthless() {
        return this.Immutable.ShipType == ShipType.ShipModule && !this.Immutable.CreatesForceField;
    }

    /// <summary>
    /// Drops the Normal and IgnorePlayer lists so the next GetTextLines call rebuilds them from
    /// current values.
    /// </summary>
    public void ResetTextLines() {
        this.textLines = null;
        this.ignoredPlayerTextLines = null;
    }

    /// <summary>
    /// Sets every cached damage entry back to -1 for each player's unit types and for the default
    /// unit types, so GetAttackPowerAgainstThisInner recomputes all of them.
    /// </summary>
    public static void ClearAllRememberedAttackPowers() {
        for ( int i = 0; i < Game.Instance.players.Length; i++ ) {
            Player P = Game.Instance.players[ i ];
            if ( P == null ) continue;
            ForegroundUnitType[] UnitTypes = P.UnitTypes;
            if ( UnitTypes == null ) continue;
            // The loop bound matches the length AttackPowers is allocated with, and types without
            // a cache are skipped.
            for ( ForegroundObjectType type = ForegroundObjectType.None; (int)type < 2291; type++ ) {
                if ( UnitTypes[ (int)type ] == null ) continue;
                ForegroundUnitType curData = UnitTypes[ (int)type ];
                if ( curData.AttackPowers == null ) continue;
                for ( int j = 0; j < curData.AttackPowers.Length; j++ ) {
                    curData.AttackPowers[ j ] = -1;
                }
            }
        }

        ForegroundUnitType[] DefaultUnitTypes = DatabaseContent.UnitTypes;
        if ( DefaultUnitTypes != null ) {
            for ( ForegroundObjectType type = ForegroundObjectType.None; (int)type < 2291; type++ ) {
                if ( DefaultUnitTypes[ (int)type ] == null ) continue;
                ForegroundUnitType curData = DefaultUnitTypes[ (int)type ];
                if ( curData.AttackPowers == null ) continue;
                for ( int j = 0; j < curData.AttackPowers.Length; j++ ) {
                    curData.AttackPowers[ j ] = -1;
                }
            }
        }

    }


    /// <summary>
    /// A positive global bonus against this type overrides the attacker's per-hull-type bonus
    /// table.
    /// </summary>
    public FInt GetAttackBonusAgainstThis(ForegroundUnitType AttackingUnitType) {
        if ( this.Immutable.GlobalAttackBonusAgainstThis > 0 )
            return this.Immutable.GlobalAttackBonusAgainstThis;

        return AttackingUnitType.Immutable.AttackAgainstHullTypeBonuses[ (int)this.Immutable.HullType ];
    }

    /// <summary>
    /// If a force field of another type protects this unit and the attacker cannot shoot through
    /// it, damage is worked out against the force field's own armor, damage and health. Null is
    /// passed for its protector, so redirection happens at most once.
    /// </summary>
    public int GetAttackPowerAgainstThis(ForegroundObject AttackingUnit, int ArmorBoost, int ArmorDamage, int Health, ForegroundObject ProtectingForcefield) {
        if ( ProtectingForcefield != null
                && ProtectingForcefield.UnitData.Immutable.Type != this.Immutable.Type
                && !AttackingUnit.UnitData.Immutable.CanShootThroughForcefields ) {
            return ProtectingForcefield.UnitData.GetAttackPowerAgainstThis(  AttackingUnit, 
                                                                            ProtectingForcefield.EffectiveArmorBoostedCount, 
                                                                            ProtectingForcefield.ArmorDamage, 
                                                                            ProtectingForcefield.Health, 
                                                                            null );
        }

        int toReturn = this.GetAttackPowerAgainstThisInner(AttackingUnit.UnitData, ArmorBoost, ArmorDamage, Health);
        // The defender type's multiplier applies when the attacker sits on a planet controlled by
        // a player not on this type's team.
        if (this.Immutable.DamageMultiplierOnEnemyPlanets > 0
            && AttackingUnit.CurrentPlanet != null
            && AttackingUnit.CurrentPlanet.ControllingPlayer >= 0
            && !Player.AreSameTeam(AttackingUnit.CurrentPlanet.ControllingPlayer, this.PlayerNumber))
        {
            toReturn *= this.Immutable.DamageMultiplierOnEnemyPlanets;
        }
        return toReturn;
    }

    /// <summary>
    /// Same rules for AI-loop units, except a redirected force field is treated as having no armor
    /// damage.
    /// </summary>
    public int GetAttackPowerAgainstThis(AIUnit AttackingUnit, int ArmorBoost, int ArmorDamage, int Health, AIUnit ProtectingForcefield)
    {
        if ( ProtectingForcefield != null
                && ProtectingForcefield.UnitData.Immutable.Type != this.Immutable.Type
                && !AttackingUnit.UnitData.Immutable.CanShootThroughForcefields ) {
            return ProtectingForcefield.UnitData.GetAttackPowerAgainstThis(  AttackingUnit, 
                                                                            ProtectingForcefield.EffectiveArmorBoostedCount, 
                                                                            0, 
                                                                            ProtectingForcefield.GetHealth( false ), 
                                                                            null );
        }

        int toReturn = this.GetAttackPowerAgainstThisInner(AttackingUnit.UnitData, ArmorBoost, ArmorDamage, Health);
        if (this.Immutable.DamageMultiplierOnEnemyPlanets > 0
            && AttackingUnit.CurrentPlanet != null
            && AttackingUnit.CurrentPlanet.ControllingPlayer >= 0
            && !AIPlayer.AreSameTeam(AttackingUnit.CurrentPlanet.ControllingPlayer, this.PlayerNumber))
        {
            toReturn *= this.Immutable.DamageMultiplierOnEnemyPlanets;
        }
        return toReturn;
    }

    /// <summary>
    /// Checks run in this order: no attack or unhittable gives 0; implosion shots return early;
    /// then the cache, insta-kills or hull bonus, impulse scaling, armor reduction, and finally
    /// caching.
    /// </summary>
    public int GetAttackPowerAgainstThisInner(ForegroundUnitType AttackingUnitType, int ArmorBoost, int ArmorDamage, int Health) {
        if ( AttackingUnitType.AttackPower == 0 ) {
            return 0;
        } else if ( AttackingUnitType.Immutable.UnhittableTypes[(int)this.Immutable.Type] ) {
            return 0;
        } else {
            if ( AttackingUnitType.Immutable.ShotImplosionPercent > Mat.Zero ) {
                // Implosion damage ignores armor and the cache. Example: health 5000 gives 5000 /
                // 100 = 50 in integer division, times 10 percent = 500; a resistance of 0.4 leaves
                // 300. The result is at least 1.
                int implosionToReturn = ( Health / 100 * AttackingUnitType.Immutable.ShotImplosionPercent ).IntValue;
                if ( this.Immutable.ImplosionResistance > Mat.Zero )
                    implosionToReturn = ( implosionToReturn * ( Mat.One - this.Immutable.ImplosionResistance ) ).IntValue;
                if ( implosionToReturn <= 0 )
                    implosionToReturn = 1;
                return implosionToReturn;
            }

            // The cache is created on first use with every entry at -1, meaning not yet computed.
            if ( this.AttackPowers == null ) {
                this.AttackPowers = new int[ 2291 ];
                for ( int i = 0; i < this.AttackPowers.Length; i++ )
                    this.AttackPowers[ i ] = -1;
            }

            // Attackers with scaled ship caps use ArmorRating; others use the adjusted
            // ArmorRatingAgainstNonScaledAttackers.
            int effectiveArmorRatingToUse = 0;
            if ( AttackingUnitType.Immutable.UsesScaledShipCaps )
                effectiveArmorRatingToUse = this.ArmorRating;
            else
                effectiveArmorRatingToUse = this.ArmorRatingAgainstNonScaledAttackers;

            // The cache applies only when armor is neither boosted nor damaged, or when the armor
            // in play is zero, because the cached value assumes plain armor.
            if ( ArmorBoost == 0 && ArmorDamage <= 0 || effectiveArmorRatingToUse == 0 ) {
                int cachedAttackPower = this.AttackPowers[ (int)AttackingUnitType.Immutable.Type ];
                if ( cachedAttackPower >= 0 ) {
                    return cachedAttackPower;
                }
            }

            int toReturn = 0;
            FInt attackerOmniboost;

            // Each insta-kill rule sets damage to 1000000. Bonus multiplication below then runs
            // only when no insta-kill applied.
            if ( AttackingUnitType.Immutable.InstaKillsCloakedShips && this.Immutable.HasCloaking )
                toReturn = 1000000;

            if ( AttackingUnitType.Immutable.InstaKillsLowerShips 
                    && this.Immutable.ShipLevel <= AttackingUnitType.Immutable.ShipLevel 
                    && !this.Immutable.ImmuneToBeingInstaKilled )
                toReturn = 1000000;

            if ( AttackingUnitType.Immutable.InstaKillsWarheads
                    && this.Immutable.ShipType == ShipType.Launched_Missile )
                toReturn = 1000000;

            if ( toReturn == 0 ) {
                attackerOmniboost = this.GetAttackBonusAgainstThis(AttackingUnitType);
                toReturn = ( AttackingUnitType.AttackPower * attackerOmniboost ).IntValue;
                // Attackers flagged to always hurt turn a zero product into 1.
                if ( toReturn == 0 && AttackingUnitType.Immutable.AlwaysDoesAtLeastOneDamage )
                    toReturn = 1;
            }

            // The multiplier's raw value is one plus this type's EnergyUse shifted left four bits,
            // so more energy use means more damage. It is then clamped between the attacker's
            // minimum and maximum multipliers.
            if ( AttackingUnitType.Immutable.ShotIsImpulseReactive ) {
                FInt multiplier = FInt.Create( Mat.One.RawValue + (this.EnergyUse << 4), false );

                if ( multiplier > AttackingUnitType.Immutable.MaximumAttackMultiplier )
                    multiplier = (FInt)AttackingUnitType.Immutable.MaximumAttackMultiplier;
                if ( multiplier < AttackingUnitType.Immutable.MinimumAttackMultiplier )
                    multiplier = (FInt)AttackingUnitType.Immutable.MinimumAttackMultiplier;

                toReturn = ( (FInt)toReturn * multiplier ).IntValue;
            }

            // Armor damage lowers the armor in play, never below 0.
            if ( effectiveArmorRatingToUse > 0 && ArmorDamage >= 0 ) {
                effectiveArmorRatingToUse -= ArmorDamage;
                if ( effectiveArmorRatingToUse <= 0 )
                    effectiveArmorRatingToUse = 0;
            }

            // With an armor boost, armor under 1000 is first raised to 1000. Piercing is then
            // subtracted, and the remainder is multiplied by the boost count. Example: armor 200,
            // boost 2, piercing 50 gives (1000 − 50) × 2 = 1900.
            if ( effectiveArmorRatingToUse > 0 && ArmorBoost >= 0 ) {
                int effectiveArmorRating = effectiveArmorRatingToUse;
                if ( ArmorBoost > 0 && effectiveArmorRating < 1000 ) {
                    //if units are boosting the armor, any units not rated as 1000+ will smart-ensure they are
                    effectiveArmorRating = 1000;
                }
                effectiveArmorRating -= AttackingUnitType.ArmorPiercing;
                if ( ArmorBoost > 0 && effectiveArmorRating > 0 ) {
                    effectiveArmorRating *= ArmorBoost;
                }
                if ( effectiveArmorRating > 0 ) {
                    //now simply take away that number from our current damage, with full evil 20%-ish damage resistance (pseudo-minimum because of conversion to int)
                    //always 20% ish, even when there is way more armor rating than damage
                    int evilMinimum = toReturn / 5;
                    if ( evilMinimum < 1 )
                        evilMinimum = 1;
                    toReturn -= effectiveArmorRating;
                    if ( toReturn < evilMinimum )
                        toReturn = evilMinimum;
                }
            }

            if ( toReturn < 0 )
                toReturn = 0;

            // The result is stored under the attacker's type only in unboosted, undamaged or
            // armorless cases, matching the read condition above.
            if ( ArmorBoost == 0 && ArmorDamage <= 0 || this.ArmorRating == 0 )
                this.AttackPowers[ (int)AttackingUnitType.Immutable.Type ] = toReturn;

            return toReturn;
        }
    }

    /// <summary>
    /// MoveSpeed and AttackPower are reset on every call, which keeps later combat-style doubling
    /// from compounding. Everything else is recomputed only on first initialization or when the
    /// unit-cap scale option has changed.
    /// </summary>
    private void UpdateForCurrentUnitScale(bool IsForFirstInitialization)
    {
        this.MoveSpeed = this.Immutable.BaseMoveSpeed;

        if ( this.Immutable.UsesScaledShipCaps || this.Immutable.InstaKillsLowerShips ) {
            UnitDataScaledStatisticsSet unitScale = this.Immutable.scaleAlternatives[ (int)Game.Instance.Options.UnitCapScale.Type ];
            this.AttackPower = unitScale.ScaledAttackPower;
        } else {
            this.AttackPower = this.Immutable.BaseAttackPower;
        }

        if ( IsForFirstInitialization || this.unitCapScaleUsedForCurrentState != Game.Instance.Options.UnitCapScale.Type ) {
            this.unitCapScaleUsedForCurrentState = Game.Instance.Options.UnitCapScale.Type;
            if ( this.Immutable.UsesScaledShipCaps ) {
                UnitDataScaledStatisticsSet unitScale = this.Immutable.scaleAlternatives[ (int)Game.Instance.Options.UnitCapScale.Type ];
                this.MetalCost = unitScale.ScaledMetalCost;
                this.SalvageValue = this.ComputeSalvageValue();
                this.EnergyUse = unitScale.ScaledEnergyUse;
                this.MaxHealth = unitScale.ScaledMaxHealth;
                this.RegenPerSecond = unitScale.ScaledRegenPerSecond;
                this.GetsEatenPerSecond = unitScale.ScaledGetsEatenPerSecond;
                this.ArmorRating = unitScale.ScaledArmorRating;
                this.ArmorPiercing = unitScale.ScaledArmorPiercing;
                this.ShipCapScale.RawValue = unitScale.ShipCapScaleRawValue;
                this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = unitScale.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                this.MunitionsBoostCircularArea = unitScale.ScaledMunitionsBoostCircularArea;
                this.ShieldBoostCircularArea = unitScale.ScaledShieldBoostCircularArea;
                this.Strength = unitScale.ScaledStrength;
                this.StrengthIgnoringMark = unitScale.ScaledStrengthIgnoringMark;
                this.NumberThatFitInOneStrengthIgnoringMark = unitScale.ScaledNumberThatFitIntoOneStrengthIgnoringMark;

                // The tenfold regen value is kept in step with the scaled RegenPerSecond.
                this.RegenPerSecond10X = this.RegenPerSecond * 10;
            }

            // Auto-creating types switch to scaled build-point counts only if they build
            // hybrid-hive ships or any of their possible outputs uses scaled ship caps. Unknown
            // outputs are skipped.
            if ( this.AutoCreateAtBuildPointCount > 0 || this.AbstractedAutoFactoryBuildPointsPerShip > 0 ) {
                bool thisConstructsShipsWhoseStatsAreScaled = false;
                if ( this.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives > 0 )
                    thisConstructsShipsWhoseStatsAreScaled = true;
                else if ( this.Immutable.AutoCreatesOutsidePossibilities != null ) {
                    foreach ( ForegroundObjectType possibility in this.Immutable.AutoCreatesOutsidePossibilities ) {
                        if ( DatabaseContent.UnitTypes[ (int)possibility ] == null ) continue;
                        if ( DatabaseContent.UnitTypes[ (int)possibility ].Immutable.UsesScaledShipCaps ) {
                            thisConstructsShipsWhoseStatsAreScaled = true;
                            break;
                        }
                    }
                }

                if ( thisConstructsShipsWhoseStatsAreScaled ) {
                    UnitDataScaledStatisticsSet unitScale = this.Immutable.scaleAlternatives[ (int)Game.Instance.Options.UnitCapScale.Type ];
                    this.AutoCreateAtBuildPointCount = unitScale.ScaledAutoCreateAtBuildPointCount;
                    this.AbstractedAutoFactoryBuildPointsPerShip = unitScale.ScaledAbstractedAutoFactoryBuildPointsPerShip;
                    this.AbstractedAutoFactoryMaxShipsQuasiStored = unitScale.ScaledAbstractedAutoFactoryMaxShipsQuasiStored;
                    this.AbstractedAutoFactoryMinimumShipsForSpawn = unitScale.ScaledAbstractedAutoFactoryMinimumShipsForSpawn;
                }
            }

            // Example: 50 build points per ship and 4 ships stored give a maximum of 200 stored
            // build points. It is left unchanged if either value is 0.
            if ( this.AbstractedAutoFactoryBuildPointsPerShip != 0 && this.AbstractedAutoFactoryMaxShipsQuasiStored != 0 )
                this.AbstractedAutoFactoryMaxBuildPointsStored = this.AbstractedAutoFactoryBuildPointsPerShip * this.AbstractedAutoFactoryMaxShipsQuasiStored;

            if ( this.Immutable.InstaKillsLowerShips ) {
                UnitDataScaledStatisticsSet unitScale = this.Immutable.scaleAlternatives[ (int)Game.Instance.Options.UnitCapScale.Type ];
                this.AttackRechargeSeconds = unitScale.ScaledAttackRechargeSeconds;
            }

            // The sign of the setting only picks the direction. The absolute value sets the regen
            // rate through SetRegenRate, and a negative setting flips both regen fields negative.
            if ( this.Immutable.InternalRegenSecondsToTake != 0 ) {
                int secondsToTake = this.Immutable.InternalRegenSecondsToTake;
                if ( secondsToTake < 0 )
                    secondsToTake = -secondsToTake;

                this.SetRegenRate( secondsToTake );
                if ( this.Immutable.InternalRegenSecondsToTake < 0 ) {
                    this.RegenPerSecond = -this.RegenPerSecond;
                    this.RegenPerSecond10X = -this.RegenPerSecond10X;
                }
            }

            // For any type with health, this replaces the copied or scaled value: 48000 max health
            // gives 200 per second.
            if ( this.MaxHealth > 0 ) {
                int denominator = 240;
                this.GetsEatenPerSecond = this.MaxHealth / denominator;
            }

            FInt buildSeconds = Mat.Zero;

            // A zero or negative cost is treated as 1 so build-time division stays defined.
            int metalCost = this.MetalCost;
            if ( metalCost <= 0 )
                metalCost = 1;

            if ( this.Immutable.BuiltViaDirectPlacement ) {
                buildSeconds = this.Immutable.SelfBuildTime;
                if ( this.Immutable.SelfBuildTime <= 0 )
                    Debug.Log( "Missing SelfBuildTime for " + this.Immutable.Type );
            } else {
                // Queue-built types build at 120 metal per second, and the listed mercenary types
                // at 480. Directly placed types use their self-build time instead.
                FInt metalPerSecond = (FInt)120;
                switch ( this.Immutable.Type ) {
                case ForegroundObjectType.MercenaryFighter:
                case ForegroundObjectType.MercenaryBomber:
                case ForegroundObjectType.MercenaryCruiser:
                case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
                case ForegroundObjectType.MercenaryZenithBeamFrigate:
                case ForegroundObjectType.MercenaryParasite:
                case ForegroundObjectType.MercenaryEtherJet:
                    metalPerSecond = (FInt)( 120 * 4 );
                    break;
                }

                // Example: a cost of 3000 takes 25 seconds. A cost of 60 gives 0.5, raised to the
                // one-second minimum, so its build rate becomes 60 per second.
                buildSeconds = metalCost / metalPerSecond;
                if ( buildSeconds < Mat.One )
                    buildSeconds = Mat.One;
            }

            this.BuildSeconds = buildSeconds;
            if ( this.BuildSeconds == 0 )
                Debug.Log( "Missing BuildSeconds for " + this.Immutable.Type );

            if ( this.BuildSeconds > 0 ) {
                this.BuildMetalPerSecond = (FInt)metalCost / this.BuildSeconds;

                // When the real cost was 0 or less, MetalCost is raised to the 1 used above and
                // salvage is recomputed.
                if ( metalCost > this.MetalCost ) {
                    this.MetalCost = metalCost;
                    this.SalvageValue = this.ComputeSalvageValue();
                }
                if ( this.MetalCost == 0 ) {
                    Debug.Log( "Missing BuildPointsMax for " + this.Immutable.Type );
                } else {
                    if ( this.MetalCost > 0 ) {
                        if ( this.MaxHealth == 0 )
                            ZenmevelDebugging.ZenmevelDebugLog( "ForegroundObjectType." + this.Immutable.Type + " has no max health defined!", Verbosity.Silent );
                        else
                        this.BuildMetalLostPerHitPoint = (FInt)this.MetalCost / (FInt)this.MaxHealth;
                        // Metal lost per hit point is cost over max health, kept at least the
                        // smallest positive FInt.
                        if ( this.BuildMetalLostPerHitPoint < FInt.Smallest )
                            this.BuildMetalLostPerHitPoint = FInt.Smallest;
                    } else
                        this.BuildMetalLostPerHitPoint = Mat.Zero;

                    // Repair costs the build rate times the type's repair multiplier. Build
                    // seconds of 4 or more are quartered, so repair health is faster than
                    // building: 25 seconds becomes 6.25, and 5000 max health repairs at 800 per
                    // second.
                    if ( this.CanBeRepaired && buildSeconds > 0 ) {
                        this.RepairMetalPerSecond = this.BuildMetalPerSecond;
                        if ( this.Immutable.RepairCostMultiplier != Mat.One ) {
                            this.RepairMetalPerSecond *= this.Immutable.RepairCostMultiplier;
                        }

                        if ( buildSeconds >= 4 )
                            buildSeconds /= 4;

                        this.RepairHealthPerSecond = (FInt)this.MaxHealth / buildSeconds;

                        if ( this.RepairMetalPerSecond == Mat.Zero && this.Immutable.RepairCostMultiplier != Mat.Zero )
                            Debug.Log( "Missing repair costs for " + this.Immutable.Type + ": " + this.RepairMetalPerSecond.ToDoubleNonSim() );
                    }
                }
            }

            // Repair health per second is capped at 100000.
            if ( this.RepairHealthPerSecond > 100000 )
                this.RepairHealthPerSecond = (FInt)100000;

            if ( !this.CanBeRepaired )
                this.EngineHealth = 200000000;

            // Self engine repair is half the engine health per second with a floor of 60. An
            // engine health of 100 gives 50, raised to 60, and 1000 gives 500.
            if ( this.EngineHealth > 0 && this.EngineHealth < 200000000 ) {
                this.SelfEngineRepairPerSecond = this.EngineHealth / (FInt)10 * 5;
                if ( this.SelfEngineRepairPerSecond < 60 )
                    this.SelfEngineRepairPerSecond = (FInt)60;
            }

            this.LowPowerEnergyUse = this.Immutable.UsesLessEnergyInLowPowerMode ? ( (FInt)this.EnergyUse / 10 ).IntValue : this.EnergyUse;
            if ( this.LowPowerEnergyUse < 1 && this.EnergyUse >= 1 )
                this.LowPowerEnergyUse = 1;

            // Scaled types always start at full scaled health. Others do so only when no starting
            // health was set.
            if ( this.StartingHealth <= 0 || this.Immutable.UsesScaledShipCaps ) //unless it's scaled
                this.StartingHealth = this.MaxHealth;

            // A renderer is created if none exists, because the cost string's pixel width must be
            // measured here.
            if ( Game.Instance.renderer == null )
                Game.Instance.renderer = new UnityRenderer();
            this.MetalCostString = this.MetalCost.ToString( "#,##0" );
            this.MetalCostStringWidth = Game.Instance.renderer.MeasureGUIText( this.MetalCostString, FontType.MediumInfo ).Width;

            this.MetalCostPerSecondString = "(" + Mathf.RoundToInt( this.BuildMetalPerSecond.ToFloatNonSim() ).ToString( "#,##0" ) + Language.PerSecond + ")";

            if ( this.ArmorRating > 0 ) {
                this.SquareRootOf100TimesArmorRating = Mat.Sqrt( (FInt)this.ArmorRating * (FInt)100 ).IntValue;
                if ( this.ArmorRating >= 1 && this.SquareRootOf100TimesArmorRating < 1 )
                    this.SquareRootOf100TimesArmorRating = 1;
                // Armor damage heals at ArmorRating / 600 per second, at least 1: armor 1200 heals
                // 2 per second.
                this.ArmorDamageHealedPerSecond = this.ArmorRating / 600;
                if ( this.ArmorDamageHealedPerSecond < 1 )
                    this.ArmorDamageHealedPerSecond = 1;
            }
            if ( this.Immutable.UsesScaledShipCaps )
                this.ArmorRatingAgainstNonScaledAttackers = ( this.ArmorRating * FInt.FromParts( 1, 500 ) ).IntValue;
            else
                this.ArmorRatingAgainstNonScaledAttackers = this.ArmorRating;
        }
    }

    /// <summary>
    /// Defaults to building purposes, so the prerequisite and fabricator checks in
    /// GetEffectiveShipCap apply.
    /// </summary>
    public int GetShipCapRemaining(Planet Planet) {
        return GetShipCapRemaining(Planet, true);
    }

    /// <summary>
    /// Returns how many more of this type the player may build. It uses per-planet caps, the global
    /// cap minus units owned, or 10000 when neither cap applies.
    /// </summary>
    public int GetShipCapRemaining(Planet Planet, bool IsForNormalBuildingPurposes) {
        if ( this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None
                && this.Player != null ) {
            if ( !GetDoesPlayerTeamHaveAnyOfThisFabricator( this.PlayerNumber, 
                                                            this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld ) ) {
                return 0;
            }
        }

        int toReturn;
        if ( this.Immutable.HumanPerPlanetShipCap >= 0 ) { //planet shipcaps
            toReturn = this.Immutable.HumanPerPlanetShipCap;
            if ( this.Immutable.UsesScaledShipCaps ) {
                switch ( Game.Instance.Options.UnitCapScale.Type ) {
                    case UnitCapScaleType.High:
                        //no op
                        break;
                    case UnitCapScaleType.Normal: //optimal
                        //one step lower
                        toReturn >>= 1;
                        break;
                    case UnitCapScaleType.Low:
                        //two steps lower
                        toReturn >>= 2;
                        break;
                    case UnitCapScaleType.UltraLow:
                        //three steps lower
                        toReturn >>= 3;
                        break;
                }
            }

            // Without a planet, the per-planet cap is returned unadjusted. With one, it is
            // multiplied by home command stations, except for energy collectors, and the player's
            // units of this type already there are subtracted. Example: a cap of 4 with 2 stations
            // is 8; with 3 present, 5 remain.
            if ( Planet != null ) {
                if ( this.Immutable.Type != ForegroundObjectType.EnergyCollector 
                        && this.Player.CommandStationsHome.Count > 0 )
                    toReturn *= this.Player.CommandStationsHome.Count;

                for ( int i = 0; i < Planet.FgPerPlanetShipCapUnits.Count; i++ ) {
                    ForegroundObject obj = Planet.FgPerPlanetShipCapUnits[ i ];
                    if ( obj.UnitData.Immutable.Type != this.Immutable.Type ) continue;
                    if ( obj.UnitData.Player.Number != this.Player.Number ) continue;

                    toReturn--;
                }

                // The remaining count never goes below 0.
                if ( toReturn < 0 )
                    toReturn = 0;
            }
            return toReturn;
        } else if ( this.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap ) {
            // Building purposes map to a non-comparison query, so the cap can be 0 when
            // prerequisites are missing. The result may be negative if the player already exceeds
            // the cap.
            toReturn = this.GetEffectiveShipCap(Planet, !IsForNormalBuildingPurposes) - this.Player.GetUnitTypeCount( this.Immutable.Type );

            // Units of the auto-built limited type share this type's cap.
            if ( this.Immutable.AutoBuildsLimitedToTypeWhenComplete )
                toReturn -= this.Player.GetUnitTypeCount( this.Immutable.BuildLimitedToType );

            // The planet's combined count of restricted types is compared with the allowance for
            // its development level, which limits what remains. Example: 3 allowed with 2 present
            // caps the result at 1. A level outside the table allows 0.
            if ( this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist != null && Planet != null ) {
                int combinedCount = 0;
                for ( int i = 0; i < this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist.Length; i++ ) {
                    combinedCount += Planet.GetCountOfType( this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist[ i ] );
                }

                int combinedAllowed = 0;
                if ( this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier != null ) {
                    int developmentTier = Planet.DevelopmentLevel;
                    if ( developmentTier >= 0 && developmentTier < this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier.Length )
                        combinedAllowed = this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier[ developmentTier ];
                }

                int effectiveRestrictedCountAccounter = combinedAllowed - combinedCount;
                if ( effectiveRestrictedCountAccounter < 0 )
                    effectiveRestrictedCountAccounter = 0;

                if ( toReturn > effectiveRestrictedCountAccounter )
                    toReturn = effectiveRestrictedCountAccounter;
            }

            return toReturn;
        } else
            return 10000;
    }

    /// <summary>
    /// True when the type is hacked or any player on the given player's team owns a fabricator of
    /// that type.
    /// </summary>
    public static bool GetDoesPlayerTeamHaveAnyOfThisFabricator(int PlayerNumber, ForegroundObjectType FabricatorType) {
        if ( HackingLogic.Instance.HackedConstructorTypes.Contains( FabricatorType ) )
            return true;

        bool found = false;
        for ( int i = 0; i < Game.Instance.players.Length; i++ ) {
            Player P = Game.Instance.players[ i ];
            if ( P == null ) continue;
            if ( !Player.AreSameTeam( P.Number, PlayerNumber ) ) continue;
            for ( int j = 0; j < P.Fabricators.Count; j++ ) {
                ForegroundObject f = P.Fabricators[ j ];
                if ( f.UnitData.Immutable.Type != FabricatorType ) continue;
                found = true;
                break;
            }
        }

        return found;
    }

    /// <summary>
    /// Counts the owner's units of this type plus units of its auto-built limited type, matching
    /// the subtraction in GetShipCapRemaining. It requires Player to be set.
    /// </summary>
    public int ShipCapUsed {
        get {
            int count = this.Player.GetUnitTypeCount( this.Immutable.Type );
            if ( this.Immutable.AutoBuildsLimitedToTypeWhenComplete )
                count += this.Player.GetUnitTypeCount( this.Immutable.BuildLimitedToType );
            return count;
        }
    }

    /// <summary>
    /// Same count for the player this process shows the UI for, or 0 when there is none.
    /// </summary>
    public int ShipCapUsedByLocalPlayer_NonSimOnly {
        get {
            Player LocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
            if ( LocalPlayer == null )
                return 0;

            int count = LocalPlayer.GetUnitTypeCount( this.Immutable.Type );
            if ( this.Immutable.AutoBuildsLimitedToTypeWhenComplete )
                count += LocalPlayer.GetUnitTypeCount( this.Immutable.BuildLimitedToType );
            return count;
        }
    }

    /// <summary>
    /// Must run after UpdateForCurrentUnitScale has reset AttackPower and MoveSpeed.
    /// FastAndDangerous doubles speed and Blitz quadruples it, unless the type opts out, and both
    /// double attack.
    /// </summary>
    public void SetGameOptionBasedValuesAfterUnitScale() {
        switch ( Game.Instance.Options.CurrentCombatStyle ) {
        case CombatStyle.Normal:
            //default
            break;
        case CombatStyle.FastAndDangerous:
            if ( !this.Immutable.SpeedDoesNotScaleUpWithCombatStyle )
                this.MoveSpeed <<= 1;
            this.AttackPower += this.AttackPower;
            break;
        case CombatStyle.Blitz:
            if ( !this.Immutable.SpeedDoesNotScaleUpWithCombatStyle )
                this.MoveSpeed <<= 2;
            this.AttackPower += this.AttackPower;
            break;
        }

        this.AttackPower2x = this.AttackPower + this.AttackPower;

        this.EnemiesWillOverkillBy = 0;
        // Example: AttackPower 100 gives AttackPower2x of 200. With a recharge of 2 seconds, 10 /
        // 2 = 5, and 200 / 5 = 40 overkill is added.
        if ( this.Immutable.IsVampire )
            this.EnemiesWillOverkillBy += ( this.AttackPower2x / ( (FInt)10 / (FInt)this.AttackRechargeSeconds ) ).IntValue;
        // Types with positive internal regen add ten times their per-second regen to the overkill
        // figure.
        if ( this.Immutable.InternalRegenSecondsToTake > 0 )
            this.EnemiesWillOverkillBy += this.RegenPerSecond10X;

        bool isLoneWolf = Game.Instance.Options.AIMinorFactions[ 13 ] >= 1;
        bool isBotnet = Game.Instance.Options.AIMinorFactions[ 19 ] >= 1;
        bool isSpirecraftDisablement = Game.Instance.Options.AIMinorFactions[ 16 ] >= 1;

        // Golems outside DestroyerOfWorlds use ten times base energy when their option is on. The
        // botnet golem follows isBotnet; the rest follow isLoneWolf.
        if ( this.Immutable.ShipType == ShipType.Golem 
                && this.Immutable.AssociatedExpansion != Expansion.DestroyerOfWorlds ) {
            if ( this.Immutable.Type == ForegroundObjectType.BotnetGolem ) {
                if ( isBotnet )
                    this.EnergyUse = this.Immutable.BaseEnergyUse * 10;
                else
                    this.EnergyUse = this.Immutable.BaseEnergyUse;
            } else if ( isLoneWolf )
                this.EnergyUse = this.Immutable.BaseEnergyUse * 10;
            else 
                this.EnergyUse = this.Immutable.BaseEnergyUse;
        }

        // Broken golems give their metamorphosis AI progress only while the matching option is on,
        // and never for DestroyerOfWorlds types.
        if ( this.Immutable.ShipType == ShipType.BrokenGolem ) {
            if ( this.Immutable.AssociatedExpansion == Expansion.DestroyerOfWorlds ) {
                this.PositiveAIProgressionOnMetamorphosis = 0;
            } else if ( this.Immutable.Type == ForegroundObjectType.BotnetGolemBroken ) {
                if ( isBotnet )
                    this.PositiveAIProgressionOnMetamorphosis = this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
                else
                    this.PositiveAIProgressionOnMetamorphosis = 0;
            } else if ( isLoneWolf )
                this.PositiveAIProgressionOnMetamorphosis = this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
            else
                this.PositiveAIProgressionOnMetamorphosis = 0;
        }

        // EnergyUse is reset from base before the disablement option multiplies it by 5, so
        // repeated calls don't compound. Turning the option off restores base repair and
        // regeneration.
        if ( this.Immutable.IsSpirecraft ) {
            this.EnergyUse = this.Immutable.BaseEnergyUse;
            if ( isSpirecraftDisablement ) {
                this.CanBeRepaired = false;
                this.CanBeRegenerated = false;
                this.EnergyUse *= 5;
            } else {
                this.CanBeRepaired = this.Immutable.BaseCanBeRepaired;
                this.CanBeRegenerated = this.Immutable.BaseCanBeRegenerated;
            }
        }
    }

    /// <summary>
    /// Sets regen so full health is restored in the given seconds, at least 1 per second: 3000
    /// health over 60 seconds gives 50, and a tenfold value of 500.
    /// </summary>
    public void SetRegenRate(int SecondsToTake) {
        this.RegenPerSecond = ( (FInt)this.MaxHealth / (FInt)SecondsToTake ).IntValue;
        if ( this.RegenPerSecond < 1 )
            this.RegenPerSecond = 1;
        this.RegenPerSecond10X = this.RegenPerSecond * 10;
    }


    /// <summary>
    /// Re-runs the derivation chain after options or handicaps change. Text lines are cleared
    /// because their values may have changed.
    /// </summary>
    public void PerformAnyNecessaryReinitialization() {
        this.ResetInternalValues();
        this.UpdateForCurrentUnitScale( false );
        this.SetGameOptionBasedValuesAfterUnitScale();
        this.ComputeEffectiveShipCap();
        this.ResetTextLines();
        SetFarZoomIcon();
    }

    /// <summary>
    /// The player icon is rebuilt when missing or when the player's color has changed. The
    /// minor-faction icon is built once.
    /// </summary>
    public void SetFarZoomIcon() {
        Color playerColor = this.Immutable.SkipFarZoomColorization ? ColorMath.White : this.GetPlayerColor(false);

        if ( this.PlayerFarZoomIcon == null
                || this.PlayerFarZoomIcon.IconColor != playerColor )
            this.PlayerFarZoomIcon = SetFarZoomIconInner( playerColor );
        if ( this.MinorFactionFarZoomIcon == null )
            this.MinorFactionFarZoomIcon = SetFarZoomIconInner( this.GetPlayerColor( true ) );
    }
    /// <summary>
    /// Icons are shared through static dictionaries keyed by color and then by type. A new icon is
    /// created and added to the global list only the first time a color and type pair is seen.
    /// </summary>
    private FarZoomIcon SetFarZoomIconInner( Color playerColor ) {
        if (!ForegroundObject.ColorTypeFarZoomIcons.ContainsKey(playerColor))
            ForegroundObject.ColorTypeFarZoomIcons[playerColor] = new Dictionary<ForegroundObjectType, FarZoomIcon>();
        Dictionary<ForegroundObjectType, FarZoomIcon> curBySelectedType = ForegroundObject.ColorTypeFarZoomIcons[playerColor];
        if (!curBySelectedType.ContainsKey(this.Immutable.Type))
        {
            GameImage effectiveNiche = null;
            int effectiveNicheYOffset = 0;
            // A custom niche image wins. Otherwise marked ships get their level numeral unless the
            // type omits numerals; level 1 numerals also follow the game setting.
            if ( this.Immutable.NicheImage != null ) {
                effectiveNiche = this.Immutable.NicheImage;
                effectiveNicheYOffset = this.Immutable.NicheImageYOffsetOnFullsize;
            }
            else if ( this.Immutable.ShipLevel > 0 && !this.Immutable.OmitMarkNumerals && (this.Immutable.ShipLevel > 1 || !Game.Instance.GameSettings.OmitMarkINumerals) )
                effectiveNiche = ForegroundObject.ShipLevelImages[this.Immutable.ShipLevel];
            FarZoomIcon farZoomIcon = FarZoomIcon.GetFarZoomIcon(playerColor, this.Immutable.Animator.FarZoomBorderImage, this.Immutable.Animator.FarZoomImage, effectiveNiche, effectiveNicheYOffset);
            curBySelectedType[this.Immutable.Type] = farZoomIcon;
            ForegroundObject.AllFarZoomIcons.Add(farZoomIcon);
        }
        return curBySelectedType[this.Immutable.Type];
    }

    /// <summary>
    /// The kill reduction is halved when the hardest AI's difficulty is at least 9, and cut to
    /// three quarters at 8 or above. A base of 20 becomes 10 or 15.
    /// </summary>
    public int GetEffectiveKillNegativeAIP() {
        if ( this.Immutable.KillNegativeAIProgression == 0 )
            return 0;

        int toUse = this.Immutable.KillNegativeAIProgression;

        FInt highestLevelAI = Player.GetHighestAIPlayerDifficulty();


        if ( highestLevelAI >= 9 ) {
            toUse >>= 1;
        } else if ( highestLevelAI >= 8 ) {
            toUse *= 3;
            toUse >>= 2;
        }

        return toUse;
    }

    public bool GetEffectiveHasCostLine() {
        if ( !this.Immutable.GetEffectiveHasCostLine() )
            return false;

        return true;
    }

    /// <summary>
    /// For hero ships that can mount the module, follows the superseding tech the owner has
    /// unlocked to a mountable module of the same special type. It repeats from there, returning
    /// the last module reached, or the input when any step fails.
    /// </summary>
    public ForegroundObjectType GetAutoUpgradeModuleTypeForBaseModuleType( ForegroundObjectType ModuleType ) {
        //only hero ships have superseding
        if ( !this.Immutable.IsHeroShip )
            return ModuleType;

        if ( !this.GetCanMountModuleAtAll( ModuleType ) )
            return ModuleType;

        ForegroundUnitTypeImmutable curModule = DatabaseContent.ImmutableUnitTypes[ (int)ModuleType ];
        Player P = this.Player;

        if ( !curModule.GetDoesPlayerHavePrerequisite( P ) )
            return ModuleType;

        Tech SupersedingTech = curModule.HeroModulesOnly_GetSupersedingTech();
        if ( SupersedingTech == null ) return ModuleType;
        if ( !P.UnlockedTechTypes.Contains( SupersedingTech.Type ) )
            return ModuleType; //bail out because the thing superseding said module hasn't been unlocked on the hero owner's side

        ForegroundObjectType matchingModuleType = ForegroundObjectType.None;
        ForegroundUnitTypeImmutable examineThis;
        // The first immutable type in table order that matches the tech, the special module type
        // and a mount point is taken.
        for ( int i = 0; i < DatabaseContent.ImmutableUnitTypes.Length; i++ ) {
            examineThis = DatabaseContent.ImmutableUnitTypes[ i ];
            if ( examineThis == null ) continue;
            if ( examineThis.Prerequisite != SupersedingTech.Type )
                continue;
            if ( examineThis.SpecialModuleType != curModule.SpecialModuleType )
                continue;
            if ( ! this.GetCanMountModuleAtAll( examineThis.Type ) )
                continue;

            matchingModuleType = examineThis.Type;
            break;
        }

        if ( matchingModuleType == ForegroundObjectType.None )
            return ModuleType;

        return this.GetAutoUpgradeModuleTypeForBaseModuleType( matchingModuleType );
    }

    /// <summary>
    /// True if any attachment point can take the module; false for types with no attachment points.
    /// </summary>
    public bool GetCanMountModuleAtAll( ForegroundObjectType ModuleType ) {
        if ( this.Immutable.ShipAttachmentPoints == null ) return false;
        ShipAttachmentPoint shipAttachmentPoint;
        for ( int i = 0; i < this.Immutable.ShipAttachmentPoints.Length; i++ ) {
            shipAttachmentPoint = this.Immutable.ShipAttachmentPoints[ i ];
            if ( !shipAttachmentPoint.CanMountModule( ModuleType ) ) continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// A positive special cost overrides the rest. Otherwise strength is divided by the usefulness
    /// multiplier (10 / 2 = 5), and a non-positive result becomes 1.
    /// </summary>
    public FInt GetCostForAIWave() {
        if ( this.Immutable.SpecialStrengthCostForWave > Mat.Zero ) 
            return this.Immutable.SpecialStrengthCostForWave;

        FInt toReturn = this.Strength;
        if ( this.Immutable.UsefulnessInAIWaveMultiplier > Mat.Zero ) {
            toReturn /= this.Immutable.UsefulnessInAIWaveMultiplier;
        }
        if ( toReturn <= Mat.Zero )
            toReturn = Mat.One;
        return toReturn;
    }

    /// <summary>
    /// Salvage is MetalCost times the type's salvage efficiency, or a fixed small factor for types
    /// that scrap inefficiently.
    /// </summary>
    private int ComputeSalvageValue() {
        FInt toReturn = this.MetalCost;

        if ( this.Immutable.ScrapsInefficiently ) {
            toReturn *= FInt.FromParts( 0, 1 );
        } else {
            toReturn *= this.Immutable.SalvageEfficiency;
        }

        return toReturn.IntValue;
    }
}
