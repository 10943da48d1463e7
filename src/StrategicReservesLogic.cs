using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

/* This logic pumps money into the strategic reserve of the AI players, and then deploys it when they're under attack, for protecting planets and reinforcing CPAs.
 */
public class StrategicReservesLogic {
    /// <summary>
    /// Single shared instance. Every path goes through the static scratch buffers below, so calls
    /// must not overlap or run re-entrantly.
    /// </summary>
    public static StrategicReservesLogic Instance = new StrategicReservesLogic();

    /// <summary>
    /// Written as the first field of the saved string. ReadStateFromString skips field 0 and does
    /// not branch on it.
    /// </summary>
    private const Int32 CurrentSerializationVersion = 1;

    /// <summary>
    /// The two AI opponents sit at fixed indexes in Game.Instance.players. Any unit whose
    /// PlayerNumber is below FirstAIPlayerNumber counts as a non-AI unit.
    /// </summary>
    private const Int32 FirstAIPlayerNumber = 8;
    private const Int32 SecondAIPlayerNumber = 9;
    private const Int32 MaxEffectiveAIProgress = 200;
    private const Int32 DeploymentBuyTechLevel = 5;
    private const Int32 BaseEngineHealthOfAICommandPost = 200000000;
    /// <summary>
    /// A planet only counts as under attack once LastHumanMilitaryStrengthSim reaches this value.
    /// The same threshold both starts deployments and keeps deployed ships from being absorbed
    /// back.
    /// </summary>
    private const Int32 HumanStrengthToTriggerDeployment = 50;

    /// <summary>
    /// Banked strength per AI player. It is clamped at zero when spent, and capped at the player's
    /// max when refilled or absorbed.
    /// </summary>
    private FInt StoredFirstPlayerStrength = Mat.Zero;
    private FInt StoredSecondPlayerStrength = Mat.Zero;
    /// <summary>
    /// Planet numbers that currently hold deployed reserve ships. This list drives the absorb-back
    /// pass and the alerts. Entries are added once per planet.
    /// </summary>
    private List<Int32> PlanetsWithActiveDeployments = new List<Int32>();

    private StrategicReservesLogic() {
    }

    public void PerformClearEntireGameLogic() {
        this.StoredFirstPlayerStrength = Mat.Zero;
        this.StoredSecondPlayerStrength = Mat.Zero;
        this.PlanetsWithActiveDeployments.Clear();

        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();
    }

    public void SerializeStateToStringBuilder( StringBuilder Builder ) {
        // Format is "version,first raw,second raw,count,planet..." and ReadStateFromString reads
        // the fields back by these positions.
        Builder.Append( CurrentSerializationVersion );
        Builder.Append( ',' ).Append( this.StoredFirstPlayerStrength.RawValue );
        Builder.Append( ',' ).Append( this.StoredSecondPlayerStrength.RawValue );
        Builder.Append( ',' ).Append( this.PlanetsWithActiveDeployments.Count );
        for (int i = 0; i < PlanetsWithActiveDeployments.Count; i++) Builder.Append( ',' ).Append( PlanetsWithActiveDeployments[i] );
    }
    /// <summary>
    /// Appends to PlanetsWithActiveDeployments rather than replacing it. It expects
    /// PerformClearEntireGameLogic to have run first, or planets would be listed twice.
    /// </summary>
    public void ReadStateFromString( String SerializedString ) {
        String[] all = SerializedString.Split( ',' );

        // RawValue keeps the exact fixed-point bits, so a save/load round trip does not drift the
        // way a decimal string might.
        this.StoredFirstPlayerStrength.RawValue = Convert.ToInt64( all[1] );
        this.StoredSecondPlayerStrength.RawValue = Convert.ToInt64( all[2] );

        Int32 Count = Convert.ToInt32( all[3] );
        for( int i = 0; i < Count; i++ ) {
            this.PlanetsWithActiveDeployments.Add( Convert.ToInt32( all[4+ i ] ) );
        }
    }

    /* This runs once per game second, and on intervals adds to the reserves and deploys ships.
    * */
    public void PerformPerGameSecondMainThreadLogic() {
        // Clearing at the start means a log left over from an earlier call that returned early
        // never leaks into this check.
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();

        // Reserves neither fill nor deploy while a tutorial runs.
        if ( Game.Instance.CurrentTutorial != null ) return;

        int secondsPerAddToReserveCheck = 70;
        int secondsPerDeploymentCheck = 11;

        // The GameSecond > 0 guard stops both checks firing at second 0, since 0 % n == 0.
        // Refilling also pauses while the warp grid is shut down.
        bool isStrategicReserveCheckTime =
            (Game.Instance.GameSecond > 0) &&
            (Game.Instance.GameSecond % secondsPerAddToReserveCheck == 0) &&
            (!MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown());
        bool isDeploymentCheckTime =
            (Game.Instance.GameSecond > 0) && 
            (Game.Instance.GameSecond % secondsPerDeploymentCheck == 0);

        // Ticks that are neither a refill second nor a deployment second do no work. This skips
        // the two max-reserve computations below.
        if (!(isStrategicReserveCheckTime || isDeploymentCheckTime)) return;

        Player firstPlayer = Game.Instance.players[FirstAIPlayerNumber];
        Player secondPlayer = Game.Instance.players[SecondAIPlayerNumber];

        FInt firstPlayerMaxStrategicReserve = this.GetMaxStrategicReserve( firstPlayer, Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null );
        FInt secondPlayerMaxStrategicReserve = this.GetMaxStrategicReserve( secondPlayer, Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null );

        // This flag only decides whether the advanced log gets written at the end. It is not a
        // record of actual spawns.
        bool atLeastOneDWasAdded = false;

        if ( isStrategicReserveCheckTime ) {
            atLeastOneDWasAdded = true;

            // Engine health at or below FromParts(0, 300) counts as too damaged to stay. Such
            // ships are absorbed back even while the attack continues.
            FInt refundReserveStrengthOnWarpIn = FInt.FromParts( 0, 300 );
            for ( int i = 0; i < this.PlanetsWithActiveDeployments.Count; i++ ) {
                Planet planet = Game.Instance.planets[ this.PlanetsWithActiveDeployments[i] ];
                bool isNowUnderAttack;
                // A planet that lost its AI command station, or no longer qualifies as important,
                // is treated as not under attack. Its reserve ships then return to the bank.
                if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) {
                    isNowUnderAttack = false;
                } else if ( !planet.GetIsAtVeryImportantToTheAI() && ( !planet.OrbitalCommandStation.UnitData.Player.AITypeData.UsesStrategicReserveToDefendImportantPlanets || !planet.GetIsAtLeastMildlyImportantToTheAI() ) ) {
                    isNowUnderAttack = false;
                } else if ( planet.LastHumanMilitaryStrengthSim < (FInt)HumanStrengthToTriggerDeployment ) {
                    isNowUnderAttack = false;
                } else {
                    isNowUnderAttack = true;
                }

                bool atLeastOneOfMyStrategicReservesRemainsOnPlanet = false;
                for ( int i2 = 0; i2 < planet.FgPlayerUnits.Count; i2++ ) {
                    ForegroundObject mob = planet.FgPlayerUnits[ i2 ];
                    // Only the two AI players' reserve ships are refunded. Units of players below
                    // FirstAIPlayerNumber are ignored.
                    if ( mob.UnitData.PlayerNumber < FirstAIPlayerNumber ) {
                        continue;
                    }

                    if ( mob.AIBehaviorType != AIBehaviorType.StrategicReserve ) {
                        continue;
                    }
                    // Skips units that are already dying or moving away, so each ship is refunded
                    // at most once.
                    if ( mob.ToBeRemoved || mob.ToBeRegeneratedOnAnotherPlanet || mob.Health <= 0 ) {
                        continue;
                    }

                    switch( mob.UnitData.Immutable.Type ) {
                        case ForegroundObjectType.AIFreeAgentBasicCommandShip:
                        case ForegroundObjectType.AIHeroZenithFrigate:
                        case ForegroundObjectType.AIHeroNeinzulFrigate:
                        case ForegroundObjectType.AIHeroSpireFrigate:
                            // These are "strategic reserve" but only as a technical fluke.  Don't de-spawn them just because there's no attack.
                            continue;
                    }

                    // Absorbs every reserve ship once the attack is over. During an attack it
                    // absorbs only badly damaged ships below command-post engine health. Their
                    // strength returns to the bank, capped at the player's max.
                    if ( !isNowUnderAttack || ( mob.UnitData.Immutable.BaseEngineHealth < BaseEngineHealthOfAICommandPost && mob.EngineHealthRemaining <= refundReserveStrengthOnWarpIn ) ) {
                        mob.Die( DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA, null );
                        if ( mob.UnitData.PlayerNumber == firstPlayer.Number ) {
                            StoredFirstPlayerStrength += mob.UnitData.Strength;
                            if ( StoredFirstPlayerStrength > firstPlayerMaxStrategicReserve ) StoredFirstPlayerStrength = firstPlayerMaxStrategicReserve;
                        } else if ( mob.UnitData.PlayerNumber == secondPlayer.Number ) {
                            StoredSecondPlayerStrength += mob.UnitData.Strength;
                            if ( StoredSecondPlayerStrength > secondPlayerMaxStrategicReserve ) StoredSecondPlayerStrength = secondPlayerMaxStrategicReserve;
                        }
                    } else {
                        atLeastOneOfMyStrategicReservesRemainsOnPlanet = true;
                    }
                }

                // A planet with no remaining reserve ship leaves the list. The i-- keeps the loop
                // from skipping the entry that slides into slot i.
                if ( !atLeastOneOfMyStrategicReservesRemainsOnPlanet ) {
                    this.PlanetsWithActiveDeployments.RemoveAt( i );
                    i--;
                }
            }

            for ( int i = 0; i < 2; i++ ) {
                Player player;
                FInt playerMaxStrategicReserve;
                FInt playerCurrentStoredReserve;
                if (i == 0) {
                    player = firstPlayer;
                    playerMaxStrategicReserve = firstPlayerMaxStrategicReserve;
                    playerCurrentStoredReserve = StoredFirstPlayerStrength;
                } else {
                    player = secondPlayer;
                    playerMaxStrategicReserve = secondPlayerMaxStrategicReserve;
                    playerCurrentStoredReserve = StoredSecondPlayerStrength;
                }

                if ( Game.Instance.GameSettings.EnableAdvancedLogging ) tempLogging_StrategicReservesBuffer.Add( "*Doing add-to-reserve check for player " ).Add( player.Number ).Add( Environment.NewLine )
                    .Add( "playerMaxStrategicReserve = " ).Add( playerMaxStrategicReserve.ReadableString ).Add( Environment.NewLine )
                    .Add( "playerCurrentStoredReserve = " ).Add( playerCurrentStoredReserve.ReadableString ).Add( Environment.NewLine );

                FInt strengthMissing = playerMaxStrategicReserve - playerCurrentStoredReserve;

                if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_StrategicReservesBuffer.Add( "strengthMissing = playerMaxStrategicReserve - playerCurrentStoredReserve = " ).Add( strengthMissing.ReadableString ).Add( Environment.NewLine );

                // A reserve already within one point of its max gets no refill this tick.
                if ( strengthMissing < Mat.One ) continue;

                // Refill rate scales with the max, so an empty reserve refills in about 9000
                // seconds whatever its size. For example, with max 10000, 19600 / 10000 * 90 =
                // 176.4 seconds per 196 strength. Each 70-second tick then adds 70 * 196 / 176.4 ≈
                // 77.8, which is about 0.78% of max. A zero max would divide by zero here.
                FInt numberOfSecondsToSpawn196Strength = ((196 * 100) / playerMaxStrategicReserve) * 90;

                if ( Game.Instance.GameSettings.EnableAdvancedLogging ) tempLogging_StrategicReservesBuffer.Add( "numberOfSecondsToSpawn196Strength = ( ( 196 * 100 ) / playerMaxStrategicReserve ) * 90 = " ).Add( numberOfSecondsToSpawn196Strength.ReadableString ).Add( Environment.NewLine );

                FInt strengthToSpawn = (FInt)( secondsPerAddToReserveCheck * 196 ) / numberOfSecondsToSpawn196Strength;

                if ( Game.Instance.GameSettings.EnableAdvancedLogging ) tempLogging_StrategicReservesBuffer.Add( "strengthToSpawn = (FInt)( secondsPerAddToReserveCheck * 196 ) / numberOfSecondsToSpawn196Strength = " ).Add( strengthToSpawn.ReadableString ).Add( Environment.NewLine );

                // Clamped so a refill never pushes the bank past its max.
                if ( strengthToSpawn > strengthMissing ) strengthToSpawn = strengthMissing;

                if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_StrategicReservesBuffer.Add( "strengthToSpawn = Min(strengthToSpawn,strengthMissing) = " ).Add( strengthToSpawn.ReadableString ).Add( Environment.NewLine );

                if ( i == 0 ) {
                    StoredFirstPlayerStrength = StoredFirstPlayerStrength + strengthToSpawn;
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_StrategicReservesBuffer.Add( "new reserve strength for player = " ).Add( StoredFirstPlayerStrength.ReadableString ).Add( Environment.NewLine );
                } else {
                    StoredSecondPlayerStrength = StoredSecondPlayerStrength + strengthToSpawn;
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_StrategicReservesBuffer.Add( "new reserve strength for player = " ).Add( StoredSecondPlayerStrength.ReadableString ).Add( Environment.NewLine );
                }
            }
        }

        if ( isDeploymentCheckTime ) {
            for (int i = 0; i < Game.Instance.planets.Count; i++) {
                Planet planet = Game.Instance.planets[i];
                // Obstacle and offroad planets never receive deployments.
                if ( planet.IsObstacle || planet.IsOffroad ) continue;

                if ( planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI ) continue;
                // Very important planets always qualify. Mildly important ones qualify only when
                // this AI type defends them from the reserve.
                if ( !planet.GetIsAtVeryImportantToTheAI() && ! ( planet.OrbitalCommandStation.UnitData.Player.AITypeData.UsesStrategicReserveToDefendImportantPlanets && planet.GetIsAtLeastMildlyImportantToTheAI() ) ) continue;
                if ( planet.LastHumanMilitaryStrengthSim < (FInt)HumanStrengthToTriggerDeployment ) continue;
                
                PlanetUnitRollup unitRollup = planet.OrbitalCommandStation.CurrentRollup;
                if ( unitRollup == null ) continue;

                Int32 currentPopulation = unitRollup.AlliedUnits.Count;
                // Planets already at 3500 or more allied units get no further ships, which keeps
                // unit counts bounded. DoStrategicReserveDeployment repeats this check.
                if ( currentPopulation >= 3500 ) continue;

                if ( this.DoStrategicReserveDeployment( firstPlayer, secondPlayer, firstPlayerMaxStrategicReserve, secondPlayerMaxStrategicReserve, planet, null, 0, false, 0, false ) ) {
                    atLeastOneDWasAdded = true;
                }
            }
        }

        if (atLeastOneDWasAdded) {
            if (Game.Instance.GameSettings.EnableAdvancedLogging) Configuration.WriteToInfoFile("LogicLog_AIMechanic_StrategicReserve.txt", "Strategic Reserve Logic check; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempLogging_StrategicReservesBuffer.ToString());
        }
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();
    }


    /// <summary>
    /// Returns the unit types to add to a CPA instead of spawning them. The returned list is empty
    /// when nothing could be afforded.
    /// </summary>
    public List<ForegroundObjectType> DoCPAFillFromStrategicReserve( int MaxRequestedShips, bool IsFirstStageOfCPAFill, int CPATechLevel, bool IsSharkDeployment ) {
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();

        Player firstPlayer =  Game.Instance.players[ FirstAIPlayerNumber ];
        Player secondPlayer = Game.Instance.players[ SecondAIPlayerNumber ];

        FInt firstPlayerMaxStrategicReserve;
        FInt secondPlayerMaxStrategicReserve;
        // Shark deployments do not draw on the reserve. Their strength comes from
        // MaxRequestedShips, and the bank is left untouched further down.
        if (IsSharkDeployment) {
            firstPlayerMaxStrategicReserve = Mat.Zero;
            secondPlayerMaxStrategicReserve = Mat.Zero;
        } else {
            firstPlayerMaxStrategicReserve = this.GetMaxStrategicReserve( firstPlayer, Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null );
            secondPlayerMaxStrategicReserve = this.GetMaxStrategicReserve( secondPlayer, Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null );
        }

        List<ForegroundObjectType> result = new List<ForegroundObjectType>();
        if (this.DoStrategicReserveDeployment(firstPlayer, secondPlayer, firstPlayerMaxStrategicReserve, secondPlayerMaxStrategicReserve, null, result, MaxRequestedShips, IsFirstStageOfCPAFill, CPATechLevel, IsSharkDeployment)) {
            if (Game.Instance.GameSettings.EnableAdvancedLogging) Configuration.WriteToInfoFile( "LogicLog_AIMechanic_StrategicReserve.txt", (IsSharkDeployment ? "Shark Plot" : "Strategic Reserve" ) + " contributing to CPA; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + Environment.NewLine + tempLogging_StrategicReservesBuffer.ToString() );
        }
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();

        return result;
    }

    /// <summary>
    /// Shared by planet defence (planet set, list null) and CPA filling (planet null, list set).
    /// Every planet dereference is guarded by a list-null check. Returns true only if strength to
    /// spawn reached at least 1.
    /// </summary>
    private bool DoStrategicReserveDeployment(
        Player firstAIPlayer,
        Player secondAIPlayer,
        FInt firstPlayerMaxStrategicReserve,
        FInt secondPlayerMaxStrategicReserve,
        Planet planet, // nullable during CPA
        List<ForegroundObjectType> FillThisTypeListForCPAInsteadOfActualDeployment,
        int MaxRequestedShips,
        bool IsFirstStageOfCPAFill,
        int CPATechLevel,
        bool IsSharkDeployment
    ) {
        int currentPopulation;
        int targetPopulation;
        if (FillThisTypeListForCPAInsteadOfActualDeployment == null) {
            PlanetUnitRollup unitRollup = planet.OrbitalCommandStation.CurrentRollup;
            if ( unitRollup == null ) return false;

            currentPopulation = unitRollup.AlliedUnits.Count;
            if ( currentPopulation >= 3500 ) return false;
            // Purchases stop once the planet would reach 4000 allied units. For a CPA the ship
            // count is capped at MaxRequestedShips instead.
            targetPopulation = 4000;
        } else {
            currentPopulation = 0;
            targetPopulation = MaxRequestedShips;
        }

        // Slots are created on first use and wiped on every call, because these arrays are static
        // and shared between calls.
        for ( int i = 0; i < temp_BuyableTypesByRole.Length; i++ ) {
            if ( temp_BuyableTypesByRole[i] == null ) temp_BuyableTypesByRole[i] = new List<ForegroundUnitType>();
            temp_BuyableTypesByRole[i].Clear();
            temp_TargetStrengthPercentageByRole[i] = FInt.Zero;
        }
        temp_TypesToBuy.Clear();

        /* to begin with we need to decide how much the planet should be allowed to deploy
         * */
        FInt existingStrategicReservesStrengthOnPlanet = FInt.Zero;

        if (FillThisTypeListForCPAInsteadOfActualDeployment == null) {
            for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ ) {
                ForegroundObject mob = planet.FgPlayerUnits[ i ];
                // Counts every AI reserve ship on the planet, damaged ones included. A planet that
                // already holds its allowance therefore gets nothing more.
                if ( mob.UnitData.PlayerNumber < FirstAIPlayerNumber ) {
                    continue;
                }

                if ( mob.AIBehaviorType != AIBehaviorType.StrategicReserve ) {
                    continue;
                }
                existingStrategicReservesStrengthOnPlanet = existingStrategicReservesStrengthOnPlanet + mob.UnitData.Strength;
            }
        }

        FInt maxAllowedReserveDeploymentPercent;
        if (FillThisTypeListForCPAInsteadOfActualDeployment == null) {
            // Share of the max reserve that may be committed. Home planets get all of it, core
            // planets FromParts(0, 300), and others FromParts(0, 100). A first-stage CPA fill gets
            // FromParts(0, 500) and a later stage gets all of it.
            if ( planet.WasOriginallyHomePlanet ) maxAllowedReserveDeploymentPercent = Mat.One;
            else if ( planet.IsCoreAIPlanet ) maxAllowedReserveDeploymentPercent = FInt.FromParts( 0, 300 );
            else maxAllowedReserveDeploymentPercent = FInt.FromParts( 0, 100 );
        } else {
            if ( IsFirstStageOfCPAFill ) maxAllowedReserveDeploymentPercent = FInt.FromParts( 0, 500 );
            else maxAllowedReserveDeploymentPercent = Mat.One;
        }

        FInt playerMaxStrategicReserve;
        FInt playerCurrentStoredReserve;

        if (FillThisTypeListForCPAInsteadOfActualDeployment != null) {
            // A CPA draws on both AI players' banks pooled together.
            playerMaxStrategicReserve = firstPlayerMaxStrategicReserve + secondPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = this.StoredFirstPlayerStrength + this.StoredSecondPlayerStrength;
        } else if (planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number ) {
            playerMaxStrategicReserve = firstPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = this.StoredFirstPlayerStrength;
        } else {
            playerMaxStrategicReserve = secondPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = this.StoredSecondPlayerStrength;
        }

        FInt strengthToSpawn;
        if (IsSharkDeployment) {
            strengthToSpawn = (FInt)MaxRequestedShips;

            tempLogging_StrategicReservesBuffer.Add("**Doing Shark Plot Contribution to CPA.").Add(Environment.NewLine)
                .Add( "strengthToSpawn = " ).Add( strengthToSpawn.ReadableString ).Add( Environment.NewLine );
        } else {
            // A home planet gets no deployment while its owner's bank is under a quarter of max,
            // so the home reserve is not emptied in small pieces.
            if ( FillThisTypeListForCPAInsteadOfActualDeployment == null && planet.WasOriginallyHomePlanet && playerCurrentStoredReserve < playerMaxStrategicReserve / 4 ) return false;

            FInt strengthToHold = playerMaxStrategicReserve * maxAllowedReserveDeploymentPercent;
            FInt maxStrategicReserveMinusStrengthToHold = playerMaxStrategicReserve - strengthToHold;
            // Spendable = current - max * (1 - percent). For example, with max 1000, percent 0.3
            // and current 900, only 900 - 700 = 200 may be spent. If the bank is already below the
            // held-back part, the result is negative and the deployment is skipped.
            FInt maxStrengthWeCanSpendWithoutDroppingBelowStrengthToHold_Hopefully = playerCurrentStoredReserve - maxStrategicReserveMinusStrengthToHold;

            strengthToSpawn = playerMaxStrategicReserve * maxAllowedReserveDeploymentPercent - existingStrategicReservesStrengthOnPlanet;
            if ( strengthToSpawn > maxStrengthWeCanSpendWithoutDroppingBelowStrengthToHold_Hopefully ) {
                strengthToSpawn = maxStrengthWeCanSpendWithoutDroppingBelowStrengthToHold_Hopefully;
            }

            // Never spends more than is banked.
            if ( strengthToSpawn > playerCurrentStoredReserve ) strengthToSpawn = playerCurrentStoredReserve;

            if (strengthToSpawn >= FInt.One && Game.Instance.GameSettings.EnableAdvancedLogging) {
                tempLogging_StrategicReservesBuffer.Add("**Doing Strategic Reserve Deployment to ").Add( FillThisTypeListForCPAInsteadOfActualDeployment == null ? planet.Name : ( IsFirstStageOfCPAFill ? "(Pre-filling CPA)" : "(Post-filling CPA)" ) ).Add(Environment.NewLine)
                    .Add("maxAllowedReserveDeploymentPercent = ").Add(maxAllowedReserveDeploymentPercent.ReadableString).Add(Environment.NewLine)
                    .Add("playerMaxStrategicReserve = ").Add(playerMaxStrategicReserve.ReadableString).Add(Environment.NewLine)
                    .Add("playerCurrentStoredReserve = ").Add(playerCurrentStoredReserve.ReadableString).Add( " (" ).Add( ( playerCurrentStoredReserve * 100 / playerMaxStrategicReserve ).ReadableString ).Add( "%)" ).Add(Environment.NewLine)
                    .Add("existingStrategicReservesStrengthOnPlanet = ").Add(existingStrategicReservesStrengthOnPlanet.ReadableString).Add(Environment.NewLine)
                    .Add("strengthToSpawn = Min(playerCurrentStoredReserve,( playerMaxStrategicReserve * maxAllowedReserveDeploymentPercent ) - existingStrategicReservesStrengthOnPlanet) = ").Add(strengthToSpawn.ReadableString).Add(Environment.NewLine)
                    .Add("maxTargetPopulation = ").Add(targetPopulation).Add(Environment.NewLine)
                    .Add("currentPopulation = ").Add(currentPopulation).Add(Environment.NewLine);
            }
        }

        // Nothing to buy. The planet is not registered and no log is written.
        if ( strengthToSpawn < FInt.One ) return false;

        // Registration lets the refill pass absorb these ships back once the attack ends.
        if (FillThisTypeListForCPAInsteadOfActualDeployment == null) if ( !this.PlanetsWithActiveDeployments.Contains( planet.PlanetNumber ) ) this.PlanetsWithActiveDeployments.Add( planet.PlanetNumber );

        Int32 aiTypeUsedForThisBuy;
        // Planet defence always buys at DeploymentBuyTechLevel. A CPA uses the caller's tech
        // level.
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null) aiTypeUsedForThisBuy = CPATechLevel; else aiTypeUsedForThisBuy = DeploymentBuyTechLevel;

        Buy firstAIPlayerBuy = firstAIPlayer.GetBuyForRoll( Hacking_WildRollResultType.SwitchBackToNormalSpawn, aiTypeUsedForThisBuy );
        Buy secondAIPlayerBuy = secondAIPlayer.GetBuyForRoll( Hacking_WildRollResultType.SwitchBackToNormalSpawn, aiTypeUsedForThisBuy );

        // For a planet, only the owning AI's buy contributes types. A CPA pools both players'
        // types. Duplicates are skipped, so every type gets an equal chance in its role.
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null || planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number) for ( int i = 0; i < firstAIPlayerBuy.SubTypes.Count; i++ ) { // add any types that are available from either player's buy to the list of possibilities
            ForegroundObjectType typeToBuy = firstAIPlayerBuy.SubTypes[ i ];
            ForegroundUnitType fugType = DatabaseContent.UnitTypes[ (int)typeToBuy ];
            SpecialForcesShipRole existingShipRole = fugType.Immutable.GetSpecialForcesRole();

            if ( !temp_BuyableTypesByRole[(int)existingShipRole].Contains( fugType ) ) temp_BuyableTypesByRole[(int)existingShipRole].Add( fugType );
        }
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null || planet.OrbitalCommandStation.UnitData.PlayerNumber == secondAIPlayer.Number) for ( int i = 0; i < secondAIPlayerBuy.SubTypes.Count; i++ ) {
            ForegroundObjectType typeToBuy = secondAIPlayerBuy.SubTypes[ i ];
            ForegroundUnitType fugType = DatabaseContent.UnitTypes[ (int)typeToBuy ];
            SpecialForcesShipRole existingShipRole = fugType.Immutable.GetSpecialForcesRole();

            if ( !temp_BuyableTypesByRole[(int)existingShipRole].Contains( fugType ) ) temp_BuyableTypesByRole[(int)existingShipRole].Add( fugType );
        }

        if (FillThisTypeListForCPAInsteadOfActualDeployment != null) {
            /* During a deployment to a CPA, time and money don't matter, so we use a roughly even distribution of role types.  However, escorts get an outsized
             * chance because those are the most "absorbative" ... meaning we want the stuff to die instead of players' ships*/
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Escort] = FInt.FromParts( 0, 800 );
            // CPA weights sum to 1 (0.8 + 6 * 0.03 + 0.02). The escort share dominates.
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Gravity] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Carrier] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.CopperPlatedBastard] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.LongRange] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Rusher] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.AntiBomber] = FInt.FromParts( 0, 30 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Support] = FInt.FromParts( 0, 20 );
        } else {
            /* balance targets per-role for how much we'd like to devote on average; this will get modified on each case to take into
             * account which ship options it has to pick from */
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Gravity] = FInt.FromParts( 0, 333 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Carrier] = FInt.FromParts( 0, 110 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.CopperPlatedBastard] = FInt.FromParts( 0, 70 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.LongRange] = FInt.FromParts( 0, 90 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Rusher] = FInt.FromParts( 0, 70 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.AntiBomber] = FInt.FromParts( 0, 110 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Escort] = FInt.FromParts( 0, 70 );
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Support] = FInt.FromParts( 0, 157 );
        }
        for( SpecialForcesShipRole shipRole = SpecialForcesShipRole.None; shipRole < SpecialForcesShipRole.Length; shipRole++ ) {
            // Roles with no buyable type get a zero weight. This also keeps Next(0, 0) from
            // indexing an empty list below.
            if (temp_BuyableTypesByRole[(int) shipRole].Count <= 0) temp_TargetStrengthPercentageByRole[(int) shipRole] = FInt.Zero;
        }
        FInt strengthPercentageSumSoFar = FInt.Zero;
        for( SpecialForcesShipRole shipRole = SpecialForcesShipRole.None; shipRole < SpecialForcesShipRole.Length; shipRole++ ) strengthPercentageSumSoFar += temp_TargetStrengthPercentageByRole[(int)shipRole];

        if ( strengthPercentageSumSoFar > FInt.Zero ) {
            FInt spotsRemainingThatSumTo1 = FInt.One - strengthPercentageSumSoFar;
            if (spotsRemainingThatSumTo1 > FInt.Zero) {
                for ( SpecialForcesShipRole shipRole = SpecialForcesShipRole.None; shipRole < SpecialForcesShipRole.Length; shipRole++ ) {
                    // Adding w / sum * (1 - sum) to each weight turns it into w / sum, so the
                    // remaining weights again add up to 1. For example, if Interdictor and Support
                    // have no types, the sum is 0.51 and Carrier goes from 0.11 to about 0.216. A
                    // sum above 1 is left unscaled.
                    FInt originalScaledToBeOnTheScaleNecessary = temp_TargetStrengthPercentageByRole[ (int)shipRole ] / strengthPercentageSumSoFar * spotsRemainingThatSumTo1;
                    if (originalScaledToBeOnTheScaleNecessary <= FInt.Zero) continue;
                    temp_TargetStrengthPercentageByRole[ (int) shipRole ] += originalScaledToBeOnTheScaleNecessary;
                }
            }

            for ( SpecialForcesShipRole shipRole = SpecialForcesShipRole.None; shipRole < SpecialForcesShipRole.Length; shipRole++ ) {
                FInt strengthToSpawnOfThisRole = temp_TargetStrengthPercentageByRole[ (int)shipRole ] * strengthToSpawn;
                if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                    tempLogging_StrategicReservesBuffer.Add( "allocating " ).Add( temp_TargetStrengthPercentageByRole[ (int)shipRole ].ReadableString ).Add( " out of 1 (" ).Add( strengthToSpawnOfThisRole.ReadableString ).Add( " strength) for role: " ).Add( shipRole.ToString() ).Add( " , eligible types:" );
                    for ( int i = 0; i < temp_BuyableTypesByRole[ (int)shipRole ].Count; i++ ) {
                        if ( i > 0 ) tempLogging_StrategicReservesBuffer.Add( ", " );
                        tempLogging_StrategicReservesBuffer.Add( temp_BuyableTypesByRole[ (int)shipRole ][ i ].Immutable.Type.ToString() );
                    }
                    tempLogging_StrategicReservesBuffer.Add(Environment.NewLine);
                }

                // Buys whole ships until the role's budget is used up. The last ship can overshoot
                // the budget by up to its own strength.
                while ( strengthToSpawnOfThisRole > FInt.Zero ) {
                    if ( currentPopulation >= targetPopulation ) {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) tempLogging_StrategicReservesBuffer.Add("Stopping here because expected AI population of planet is now >= 4000").Add(Environment.NewLine);
                        break;
                    }

                    // Uses GameRandomSim so every client picks the same types.
                    ForegroundUnitType typeToBuy = temp_BuyableTypesByRole[(int)shipRole][Game.Instance.GameRandomSim.Next( 0, temp_BuyableTypesByRole[ (int)shipRole ].Count )];
                    temp_TypesToBuy.Add( typeToBuy.Immutable.Type );
                    tempLogging_StrategicReservesTypesSpawned[ typeToBuy.Immutable.Type ]++;
                    FInt strengthFromTypeBuy = typeToBuy.Strength;
                    strengthToSpawnOfThisRole = strengthToSpawnOfThisRole - strengthFromTypeBuy;

                    if (!IsSharkDeployment) {
                        if (FillThisTypeListForCPAInsteadOfActualDeployment != null) {
                            /* due to the Fortissa shenanigans, spawning stuff for the CPA actually drains twice as much, because there are 2x the potential
                             * CPA eligible planets. Also adding an "overspawning" check here.
                             * */
                            FInt remainingAmountg = strengthFromTypeBuy / 2;
                            this.StoredFirstPlayerStrength -= remainingAmountg;
                            if (this.StoredFirstPlayerStrength < Mat.Zero) StoredFirstPlayerStrength = Mat.Zero;

                            this.StoredSecondPlayerStrength -= remainingAmountg;
                            if ( this.StoredSecondPlayerStrength < Mat.Zero ) StoredSecondPlayerStrength = Mat.Zero;

                            playerCurrentStoredReserve = this.StoredFirstPlayerStrength + this.StoredSecondPlayerStrength;
                        } else if (planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number) {
                            this.StoredFirstPlayerStrength -= strengthFromTypeBuy;
                            if ( this.StoredFirstPlayerStrength < Mat.Zero ) StoredFirstPlayerStrength = Mat.Zero;
                            playerCurrentStoredReserve = StoredFirstPlayerStrength;
                        } else {
                            StoredSecondPlayerStrength -= strengthFromTypeBuy;
                            if ( StoredSecondPlayerStrength < Mat.Zero ) StoredSecondPlayerStrength = Mat.Zero;
                            playerCurrentStoredReserve = StoredSecondPlayerStrength;
                        }
                    }

                    currentPopulation++;
                }

                // Stops all remaining roles once the population cap is reached. Roles later in the
                // enum can then go unbought.
                if ( currentPopulation >= targetPopulation ) {
                    break;
                }
            }

            if (FillThisTypeListForCPAInsteadOfActualDeployment == null) {
                for ( int i = 0; i < temp_TypesToBuy.Count; i++ ) {
                    // Only the host issues buy commands. Other clients receive the ships through
                    // the command stream.
                    if ( Game.Instance.IsGameHostNonSim ) {
                        GameCommand newOne = GameCommand.Create( GameCommandType.AIBuyShip, false );
                        newOne.Fill( -1, (Int32)temp_TypesToBuy[i], planet.OrbitalCommandStation.UnitData.PlayerNumber, planet.OrbitalCommandStation.CurrentPlanet.PlanetNumber, planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, -460 );
                        Game.Instance.RequestGameCommand( newOne );
                    }
                }
            } else FillThisTypeListForCPAInsteadOfActualDeployment.AddRange( temp_TypesToBuy );

            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                tempLogging_StrategicReservesBuffer.Add( "actually bought: " ).Add( Environment.NewLine );
                Int32 totalNumShips = 0;
                FInt totalStrength = Mat.Zero;
                FInt accruedTotalStrength = Mat.Zero;
                for (int i = 0; i < tempLogging_StrategicReservesTypesSpawned.GetPairCount(); i++) {
                    var pair = tempLogging_StrategicReservesTypesSpawned.GetPairByIndex( i );
                    totalNumShips += pair.Value;
                    FInt strengthEach = DatabaseContent.UnitTypes[ (int)pair.Key ].Strength;
                    accruedTotalStrength = pair.Value * strengthEach;
                    totalStrength += accruedTotalStrength;
                    tempLogging_StrategicReservesBuffer.Add( pair.Value ).Add( " " ).Add( pair.Key.ToString() ).Add( " @ " ).Add( strengthEach.ReadableString ).Add( " each, so total for line = " ).Add( accruedTotalStrength.ReadableString ).Add( Environment.NewLine );
                }
                tempLogging_StrategicReservesBuffer.Add( "Grand total: " ).Add( totalNumShips ).Add( " ships, " ).Add( totalStrength.ReadableString ).Add( " strength " ).Add( Environment.NewLine );
                // Divides by the max, so this line assumes a non-zero max reserve.
                if (!IsSharkDeployment) tempLogging_StrategicReservesBuffer.Add("Remaining reserve: ").Add(playerCurrentStoredReserve.ReadableString).Add(" out of ").Add(playerMaxStrategicReserve.ReadableString).Add(" (").Add((playerCurrentStoredReserve * 100 / playerMaxStrategicReserve).ReadableString).Add("%)").Add(Environment.NewLine);
            }

            for ( int i = 0; i < temp_BuyableTypesByRole.Length; i++ ) {
                temp_BuyableTypesByRole[i].Clear();
                temp_TargetStrengthPercentageByRole[i] = FInt.Zero;
            }
            temp_TypesToBuy.Clear();
        }
        return true;
    }
    private FInt GetMaxStrategicReserve(Player ForPlayer, ZenmevelCharacterBuffer LogTarget) {
        // Example: with difficulty and AI-type factors of 1, max = 19.8 * 1 * 1 * 200 = 3960.
        FInt baseStrengthFactor = FInt.FromParts(19, 800);
        if (LogTarget != null) LogTarget.Add("*Computing MaxStrategicReserve for player ").Add(ForPlayer.Number).Add(Environment.NewLine)
            .Add("baseStrengthFactor = ").Add(baseStrengthFactor.ReadableString).Add(Environment.NewLine);

        FInt specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier;
        if (LogTarget != null) LogTarget.Add("specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier (based on difficulty, homeworld count, handicap) = ").Add(specialDifficultyFactor.ReadableString).Add(Environment.NewLine);

        FInt aiTypeFactor = ForPlayer.AITypeData.StrategicReserveMultiplier;
        if (LogTarget != null) LogTarget.Add("aiTypeFactor = ").Add(aiTypeFactor.ReadableString).Add(Environment.NewLine);

        FInt effectiveAIP;
        // Only with the Lazy AI mod does the max track AI progress, capped at 200. Otherwise the
        // max is always computed at 200.
        if (Game.Instance.Options.AIMods[ (Int32)AIModifier.LazyAI ]) {
            effectiveAIP = (FInt)ForPlayer.AIProgressionLevelEffective;
            if (effectiveAIP > MaxEffectiveAIProgress) effectiveAIP = (FInt)MaxEffectiveAIProgress;
            if (LogTarget != null) LogTarget.Add("effectiveAIP = min(AIP,200) = ").Add(effectiveAIP.ReadableString).Add(Environment.NewLine);

        } else {
            effectiveAIP = (FInt)MaxEffectiveAIProgress;
            if (LogTarget != null) LogTarget.Add("effectiveAIP = (since Lazy-AI is not on, this is always 200; if you don't like that take it up with example_user) = ").Add(effectiveAIP.ReadableString).Add(Environment.NewLine);
        }

        FInt maxStrategicReserve = baseStrengthFactor * specialDifficultyFactor * aiTypeFactor * effectiveAIP;
        if (LogTarget != null) LogTarget.Add("maxStrategicReserve = baseStrengthFactor * difficultyFactor * aiTypeFactor * effectiveAIP = ").Add(maxStrategicReserve.ReadableString).Add(Environment.NewLine);
        return maxStrategicReserve;
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList ) {
        if (this.PlanetsWithActiveDeployments.Count > 0) {
            bool firstPlayerExists = false;
            bool secondPlayerExists = false;
            for( int i = 0; i < PlanetsWithActiveDeployments.Count; i++ ) {
                Planet planet = Game.Instance.planets[PlanetsWithActiveDeployments[i]];
                if ( planet.OrbitalCommandStation == null ) continue;
                // Only planets still owned by one of the two AI players raise an alert. At most
                // one alert is added per player, whatever the number of planets.
                if ( planet.OrbitalCommandStation.UnitData.PlayerNumber < FirstAIPlayerNumber ) continue;
                if ( planet.OrbitalCommandStation.UnitData.PlayerNumber == FirstAIPlayerNumber ) firstPlayerExists = true;
                else if ( planet.OrbitalCommandStation.UnitData.PlayerNumber == SecondAIPlayerNumber ) secondPlayerExists = true;
            }
            if (firstPlayerExists) {
                // Shows the bank as a whole-number percentage of the player's current max.
                FInt strengthPercent = this.StoredFirstPlayerStrength * 100 / GetMaxStrategicReserve(Game.Instance.players[FirstAIPlayerNumber], null);
                AlertList.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "FirstAIStrategicReserveDeployment" ), strengthPercent.ToDoubleNonSim().ToString("0") ), AlertsWindow.WARP_ME, null ) );
            }
            if (secondPlayerExists) {
                FInt strengthPercent = this.StoredSecondPlayerStrength * 100 / GetMaxStrategicReserve(Game.Instance.players[SecondAIPlayerNumber], null);
                AlertList.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "SecondAIStrategicReserveDeployment" ), strengthPercent.ToDoubleNonSim().ToString( "0" ) ), AlertsWindow.WARP_ME, null ) );
            }
        }

    }

    /// <summary>
    /// Tops up the bank from the player's reinforcements without passing the max. Returns the
    /// amount actually taken, so the caller can keep the rest.
    /// </summary>
    public FInt ProcessDonationFromReinforcements( Player player, FInt AmountOffered, ZenmevelCharacterBuffer LogTarget ) {
        FInt maxReserve = this.GetMaxStrategicReserve( player, null );

        FInt oldStrengthInReinforcements = FInt.Zero;
        if (player.Number == FirstAIPlayerNumber) oldStrengthInReinforcements = this.StoredFirstPlayerStrength;
        else if (player.Number == SecondAIPlayerNumber) oldStrengthInReinforcements = this.StoredSecondPlayerStrength;

        FInt roomInReserve = maxReserve - oldStrengthInReinforcements;
        // A bank already above max, for example after the max has dropped, accepts nothing rather
        // than a negative amount.
        if ( roomInReserve < 0 ) roomInReserve = FInt.Zero;

        FInt strengthToAdd = AmountOffered;
        if ( strengthToAdd > roomInReserve ) strengthToAdd = roomInReserve;
        if (strengthToAdd > 0) {
            FInt newStrengthInReinforcements = FInt.Zero;
            // A player other than the two AI slots takes this path without changing either bank,
            // yet the amount is still returned.
            if (player.Number == FirstAIPlayerNumber) newStrengthInReinforcements = this.StoredFirstPlayerStrength += strengthToAdd;
            else if (player.Number == SecondAIPlayerNumber) newStrengthInReinforcements = this.StoredSecondPlayerStrength += strengthToAdd;

            if (LogTarget != null) {
                LogTarget.Add(Environment.NewLine).Add("donated ").Add(strengthToAdd.ReadableString).Add(" to this player's strategic reserve, SR balance is now ").Add(newStrengthInReinforcements.ReadableString).Add(" (max is ").Add(maxReserve.ReadableString).Add(")");
            }
        } else {
            if (LogTarget != null) {
                LogTarget.Add(Environment.NewLine).Add("donated nothing to this player's strategic reserve, because balance (").Add(oldStrengthInReinforcements.ReadableString).Add(") is >= max (").Add(maxReserve.ReadableString).Add(")");
            }
        }

        return strengthToAdd;
    }

    /// <summary>
    /// Static scratch state shared by every method here. It is cleared at entry and exit, and holds
    /// nothing between calls.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempLogging_StrategicReservesBuffer = new ZenmevelCharacterBuffer();
    private static readonly ZenmevelSparseLookup<ForegroundObjectType, int> tempLogging_StrategicReservesTypesSpawned = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    private static readonly List<ForegroundUnitType>[] temp_BuyableTypesByRole = new List<ForegroundUnitType>[(int)SpecialForcesShipRole.Length];
    private static readonly FInt[] temp_TargetStrengthPercentageByRole = new FInt[(int)SpecialForcesShipRole.Length];
    private static readonly List<ForegroundObjectType> temp_TypesToBuy = new List<ForegroundObjectType>();
}
