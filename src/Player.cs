/*
 * Runs the AI player's timed checks for extra attacks and minor-faction spawns. The checks cover
 * salvage-reprisal waves, cross-planet attacks (CPAs), marauders, resistance fighters,
 * preservation wardens and roaming enclaves. Each check reads Game.Instance.GameSecond and the
 * game options and builds up a counter or budget on the player. Once a threshold is reached it
 * scans Game.Instance.planets for a target, then fires a wave through WaveLogic, queues an
 * InboundWave, calls a spawn helper or requests a game command. One-shot force flags are read and
 * cleared at the start of a check, and the shared tempBuffer_WaveTimeOrCPACalculation carries
 * advanced-logging text between the wave and CPA calculations.
 */
using System;

public partial class Player {
	/// <summary>
	/// Turns the player's accumulated AISalvage into a wave strength and launches a reprisal wave
	/// when that strength reaches the minimum of a normal wave. A failed attempt waits about three
	/// more minutes before trying again.
	/// </summary>
	void CheckForSalvageReprisalWave() {
		if ( Game.Instance.Options.AIMods[(int)AIModifier.LazyAI] &&
             !Game.Instance.Options.Campaign.IsDefender )
			return; //if ai mods are on and we're a conquest game, ignore this check

		if ( this.AISalvage <= 0 ) return; //early out if zero


		// Requires 180 seconds since the stored second. Example: stored 1000 at game second 1150
		// gives 1000 >= 970, so it returns; at second 1181, 1000 >= 1001 is false, so the check
		// goes on.
		if ( this.GameSecondOfLastTimeAISalvageIncreasedFromZero >= Game.Instance.GameSecond - 180 ) return;
        
		// GetAvailableStrengthForSalvageReprisal clears the shared log buffer before writing its
		// header, so it must run before the minimum-strength call that receives the same buffer
		// next.
		FInt effectiveSalvageWaveStrength =
            this.GetAvailableStrengthForSalvageReprisal(
                ( Game.Instance.GameSettings.EnableAdvancedLogging ? tempBuffer_WaveTimeOrCPACalculation : null ) );
        
        FInt normalWaveMinimumStrength =
            this.GetReprisalWaveMinimumStrength(
                ( Game.Instance.GameSettings.EnableAdvancedLogging ? tempBuffer_WaveTimeOrCPACalculation : null ) );
		// An exact tie counts as enough, because only a strictly smaller salvage strength takes
		// the failure path.
		if ( effectiveSalvageWaveStrength < normalWaveMinimumStrength ) {
			this.GameSecondOfLastTimeAISalvageIncreasedFromZero = Game.Instance.GameSecond; //reset time since last salvage change on fail, so it comes to remind us again in 3 minutes
			if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
				tempBuffer_WaveTimeOrCPACalculation
                    .Add( Environment.NewLine )
					.Add( "= not enough salvage strength to launch a salvage-reprisal (requires 1.5x the normal wave size), so we'll check again in about 3 minutes" )
                    .Add( Environment.NewLine );
				// The log is written only when advanced logging is on; the buffer then holds both
				// calculation traces plus the outcome line.
				Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", "Salvage-Reprisal Wave Check; Current Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + tempBuffer_WaveTimeOrCPACalculation.ToString() );
			}
			return; //early out if we don't have enough
		}

		//if we got here, we have enough, and are going to trigger, so turn AISalvage back into 0 so it starts accumulating again
		FInt waveStrength = effectiveSalvageWaveStrength;
        // Salvage is cleared before the wave is triggered, so every point of salvage feeds exactly
        // one reprisal.
        this.AISalvage = 0;
		this.GameSecondOfLastSalvageWave = Game.Instance.GameSecond;
        // Uses the same announcement lead as normal waves. Example: difficulty 7 with no campaign
        // multiplier gives 90 + 3*30 = 180 seconds of warning.
        int timeToAttack = Game.Instance.GameSecond + this.GetNormalWaveAnnouncementLeadTime();
        if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
            tempBuffer_WaveTimeOrCPACalculation
                .Add( Environment.NewLine )
                .Add( "= Enough salvage strength to launch a salvage-reprisal, so calling TriggerNormalWave with OverrideStrength = " + waveStrength.ReadableString )
                .Add( Environment.NewLine );
            Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", "Salvage-Reprisal Wave Check; Current Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + tempBuffer_WaveTimeOrCPACalculation.ToString() );
        }
		// The salvage strength goes in as the override strength, so the wave size comes from
		// salvage rather than from the normal wave budget; the SalvageReprisal override type and
		// the localized suffix mark the wave for later handling.
		WaveLogic.TriggerNormalWave(
            this,
            ForegroundObjectType.None, //let it pick
            -1, //let it find pair for us
            timeToAttack,
            false,
            waveStrength,
            false, //no ui button name
            -1, //no linked special event number
            Language.Current.GetValue( "SalvageWaveSuffix" ),
            WaveOverrideType.SalvageReprisal );

	}

    /// <summary>
    /// Converts the long salvage total into fixed-point metal and scales it by the
    /// strength-per-metal of an AISparrowMkI, so salvage is valued in the same strength units as
    /// waves.
    /// </summary>
    FInt GetAvailableStrengthForSalvageReprisal(ZenmevelCharacterBuffer LogTarget) {
        int metalHalvingAmounts = 0;
        long metalLongToCheck = this.AISalvage;
        // Halves the value until it fits in an int, counting the halvings. Example: 5,000,000,000
        // becomes 2,500,000,000 (still too big), then 1,250,000,000, so two halvings. Doubling
        // back afterwards drops the low bits, so 4,294,967,297 comes back as 4,294,967,296.
        while ( metalLongToCheck > Int32.MaxValue ) {
            metalLongToCheck >>= 1;
            metalHalvingAmounts++;
        }
        // After the loop the value is at most Int32.MaxValue, so this cast cannot overflow.
        int intCastVersion = (int)metalLongToCheck;
        FInt effectiveMetalForSalvageWave = (FInt)intCastVersion;
        for ( int i = 0; i < metalHalvingAmounts; i++ )
            effectiveMetalForSalvageWave *= 2;

        // The metal-to-strength ratio comes from one reference unit type. Example: metal cost 100
        // and strength 5 give 0.05, so 10,000 salvage yields 500 strength.
        FInt referenceMetalCost = (FInt)this.UnitTypes[(int)ForegroundObjectType.AISparrowMkI].MetalCost;
        FInt referenceStrength = this.UnitTypes[(int)ForegroundObjectType.AISparrowMkI].Strength;
        FInt metalToStrengthRatio = referenceStrength / referenceMetalCost;


        FInt potentialSalvageStrength =
            effectiveMetalForSalvageWave
            * metalToStrengthRatio;

        // Logging happens only when a buffer is passed in, and the buffer is cleared first, which
        // makes this the start of the salvage log record.
        if ( LogTarget != null ) {
            LogTarget.Clear();
            LogTarget
                .Add( Environment.NewLine )
                .Add( "= Salvage is non-zero, so checking if player " )
                .Add( this.Number )
                .Add( "'s AISalvage is high enough for a salvage-reprisal wave" )
                .Add( Environment.NewLine )
                .Add( "AISalvage: " )
                .Add( this.AISalvage.ToString() )
                .Add( Environment.NewLine )
                .Add( "effectiveMetalForSalvageWave = floor(AISalvage) = " )
                .Add( effectiveMetalForSalvageWave.ReadableString )
                .Add( Environment.NewLine )
                .Add( "referenceMetalCost = (metal cost of a mkI bomber in this game) = " )
                .Add( referenceMetalCost.ReadableString )
                .Add( Environment.NewLine )
                .Add( "referenceStrength = (strength of a mkI bomber in this game) = " )
                .Add( referenceStrength.ReadableString )
                .Add( Environment.NewLine )
                .Add( "metalToStrengthRatio = referenceStrength / referenceMetalCost = " )
                .Add( metalToStrengthRatio.ToDoubleNonSim().ToString( "0.#####" ) )
                .Add( Environment.NewLine )
                .Add( "= potentialSalvageStrength = effectiveMetalForSalvageWave * metalToStrengthRatio = " )
                .Add( potentialSalvageStrength.ReadableString )
                .Add( Environment.NewLine )
                .Add( "computing strength budget of a normal wave for threshold check" )
                .Add( Environment.NewLine );
        }

        return potentialSalvageStrength;
    }

    /// <summary>
    /// Gives 90 seconds plus 30 for each difficulty point below 10, truncated to an int. Example:
    /// difficulty 8 gives 150; a campaign WaveTimeMultiplier of 2 turns that into 300. A multiplier
    /// of zero or less is ignored.
    /// </summary>
    int GetNormalWaveAnnouncementLeadTime() {
        int time = 90 + ( ( 10 - this.AIDifficulty ) * 30 ).IntValue;
        if ( Game.Instance.Options.Campaign.WaveTimeMultiplier > 0 )
            time *= Game.Instance.Options.Campaign.WaveTimeMultiplier;
        return time;
    }


	/// <summary>This is a subset of the total Human Controlled planets.  In order to be "wave eligible" you have to:
    /// ... have an OrbitalCommandStation
    /// ... the OrbitalCommandStation has to not be controlled by the AI team
    /// ... the OCS has to not be a warpjammer
    /// ... the planet has to have at least one warp gate (the gate doesn't have to be this OCS' gate, could also be a linked planet)</summary>
    int FindNumberOfWaveEligibleHumanPlanets() {
        // Counts each qualifying planet once, no matter how many of its neighbors have gates.
        int waveEligiblePlanetCount = 0;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
            Planet p = Game.Instance.planets[i];
            // Obstacle and offroad planets are never counted.
            if ( p.IsObstacle || p.IsOffroad ) continue;
            if ( p.OrbitalCommandStation == null ) continue;
            // Skips planets whose command station belongs to a player on the same team as player
            // 8.
            if ( AreSameTeam( 8, p.OrbitalCommandStation.UnitData.PlayerNumber ) ) continue; //it has to be a human team member
            if ( p.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer ) continue; //exclude warpjammers
            // AI types with warp-jumper logic treat every remaining planet as having a gate; other
            // types need a wave gate on the planet itself.
            bool hasValidGate = this.AITypeData.GetsWarpJumperLogic || p.FgWarpGatesWave.Count > 0;
            if ( !hasValidGate ) {
                // Looks only at directly linked planets, one hop out; the first gate found ends
                // the search.
                for ( int ii = 0; ii < p.LinkedPlanets.Count; ii++ ) {
                    Planet lp = p.LinkedPlanets[ii];
                    if ( lp.FgWarpGatesWave.Count > 0 ) {
                        hasValidGate = true;
                        break;
                    }
                }
            }
            if ( !hasValidGate ) continue; //exclude from CPA spawn consideration if no valid gates
            waveEligiblePlanetCount++;
        }
        return waveEligiblePlanetCount;
    }

    /// <summary>
    /// Decides whether this AI launches a cross-planet attack: it waits for timing gates, sizes the
    /// attack, picks the planet with the largest counted force and queues an InboundWave there. It
    /// then resets the timers that space attacks apart.
    /// </summary>
    public void CheckForCPA() {
        // The force flag is read and cleared before any early return, so a forced request is used
        // up on this call even when the difficulty check below stops it.
        bool forceCPA = this.ForceCPAOnNextCheck;
        this.ForceCPAOnNextCheck = false; //reset
        if ( this.AIDifficulty < 5 ) return; //can't CPA if not highest difficulties

        //don't do a check at all unless enough time has passed
        if ( this.LastCrossPlanetGameSecond_FirstAIPlayerOnly > Game.Instance.GameSecond )
            this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond;
        // Zero is treated as unset, so the first interval counts from the first call rather than
        // from game start.
        if ( this.LastCrossPlanetGameSecond_FirstAIPlayerOnly == 0 )
            this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond;

        // The interval is computed lazily on first use and again after each attack.
        if ( this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly == 0 )
            this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = this.ComputeNextCrossPlanetAnnounceInterval();

        // Unforced attacks pass three gates: the game second must be a multiple of 90, at least
        // 2400 seconds must have passed, and the scaled interval must have elapsed. Example: last
        // attack at 3000, interval 4000 and multiplier 1 allow second 7000; the first 90-second
        // check at or after that is 7020.
        if ( !forceCPA ) {  //this means a testing mode that has guaranteed CPA
            if ( Game.Instance.GameSecond % 90 != 0 ) return;
            if ( Game.Instance.GameSecond < 2400 )
                return; //never if not enough time has passed

            //compute the number of seconds that have to pass since the last CPA before we allow a new one
            int maximumTimeAllowed =
                ( this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly * 
                    AIPlotLogic_Shark_B.Instance.GetCPAWarningTimeAndAnnounceIntervalMultiplier() ).IntValue;
            int gameSecondAllowedToDoAnotherCPA = this.LastCrossPlanetGameSecond_FirstAIPlayerOnly + maximumTimeAllowed;
            if ( Game.Instance.GameSecond < gameSecondAllowedToDoAnotherCPA ) return; //don't do another one yet
        }

		// The ship count is computed before the threshold test; ForceMassiveCPA then replaces it
		// with 100000.
		int totalShipCount = this.ComputeNumberOfShipsForCPA();
		if ( this.ForceMassiveCPA ) totalShipCount = 100000;

		// The 200-ship minimum shrinks with the unit-cap scale: Normal gives 100, Low gives 50,
		// UltraLow gives 25, and any other scale type keeps 200.
		int minimumUnitCountToTriggerCPA = 200;
		switch ( Game.Instance.Options.UnitCapScale.Type ) {
			case UnitCapScaleType.Normal:
				minimumUnitCountToTriggerCPA >>= 1;
				break;
			case UnitCapScaleType.Low:
				minimumUnitCountToTriggerCPA >>= 2;
				break;
			case UnitCapScaleType.UltraLow:
				minimumUnitCountToTriggerCPA >>= 3;
				break;
		}
		if ( totalShipCount < minimumUnitCountToTriggerCPA ) return;

        //seek out the player controlled planet with the biggest force....  this will also be the target, although 
        //we won't necessarily know exactly what it is until the wave is spawning
        int powerOfPlanetAIChooses = 0;
        Planet primaryAIPlanet_PlayerMightNotAgreeThisIsBest = null;
        // Only planets controlled by this player's team that are not that team's home planets are
        // candidates.
        foreach ( Planet pCheckForHomeIsHuman in Game.Instance.planets ) {
            if ( !AreSameTeam( pCheckForHomeIsHuman.ControllingPlayer, this.Number ) 
                || AreSameTeam( pCheckForHomeIsHuman.PlayerHomePlanet, this.Number ) ) continue;

            PlanetUnitRollup planetRollupForPlayerHumanTeamShips =
                pCheckForHomeIsHuman.TeamUnits[(int)PlanetTeamType.Enemy];
            // Keeps the planet whose PlanetTeamType.Enemy rollup has the most AlliedUnits. Because
            // of the >= test, a tie goes to the later planet in the list, and the first candidate
            // is always taken even with zero units.
            if ( planetRollupForPlayerHumanTeamShips.AlliedUnits.Count >= powerOfPlanetAIChooses 
                || primaryAIPlanet_PlayerMightNotAgreeThisIsBest == null ) {
                powerOfPlanetAIChooses = planetRollupForPlayerHumanTeamShips.AlliedUnits.Count;
                primaryAIPlanet_PlayerMightNotAgreeThisIsBest = pCheckForHomeIsHuman;
            }
        }
        // With no candidate planet the attack is dropped, but the timers stay unchanged, so the
        // next 90-second check tries again.
        if ( primaryAIPlanet_PlayerMightNotAgreeThisIsBest == null ) return;



        // Source and target are the same planet. A forced attack arrives one second from now;
        // otherwise ComputeWarningTimeForCPA sets the arrival.
        InboundWave wave = new InboundWave( primaryAIPlanet_PlayerMightNotAgreeThisIsBest.PlanetNumber, primaryAIPlanet_PlayerMightNotAgreeThisIsBest.PlanetNumber,
            forceCPA ? Game.Instance.GameSecond + 1 : this.ComputeWarningTimeForCPA(), this.Number, "" );
        // Sets the ship count directly on the wave, so the wave carries this value rather than a
        // normal wave budget.
        wave.OverrideNumberOfShipsForCPA = (FInt)totalShipCount;
        wave.IsCrossPlanetAttack = true;
        // The wave is added to both the target planet's list and the game-wide list.
        wave.ToPlanet.InboundWaves.Add( wave );
        Game.Instance.InboundWaves.Add( wave );
        // The alert sound plays unless the NoWaveWarnings AI modifier is on.
        if ( !Game.Instance.Options.AIMods[(int)AIModifier.NoWaveWarnings] )
            Game.Instance.PlaySoundIfNotPlaying( "IncomingWaveAdded", SoundType.Interface );


        // Both timers restart only after a wave has been queued, so the next random interval is
        // measured from this attack.
        this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond;
        this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = this.ComputeNextCrossPlanetAnnounceInterval();
    }

    /// <summary> Returns the number of ships to spawn during a CPA. </summary>
    public int ComputeNumberOfShipsForCPA() {
        // Clears the shared buffer first, so anything another calculation left in it is lost.
        tempBuffer_WaveTimeOrCPACalculation.Clear();
        // Starts from the AI's effective progress level and may raise it to a time-based floor
        // below.
        int effectiveAIPForCPAPurposes = this.AIProgressionLevelEffective;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "effectiveAIPForCPAPurposes = this.AIProgressionLevelEffective = " )
                .Add( effectiveAIPForCPAPurposes )
                .Add( Environment.NewLine );

        #region Artificial Minimum AIP For CPAs Only
        //DESIGN NOTE: Normally, the very first AI player is the one that gets to do the CPAs.  However, this can be
        //unfair on second/third AI players, who might get this raw AIP more slowly - especially if they are dumb AIs
        //- so they don't ever get a chance to send large attack waves.  The CPAs therefore now follow an artificial
        //equalizing process during early and midgame, so that no AI in a given game is accidentally weaker.
        int numberOfSecondsPerPointOfMinimumAIPForCPAPurposes;
        // Sets how many seconds of game time earn one point of the floor. Difficulty 5 gives 360 +
        // 51*2 = 462; difficulty 7 gives 360; difficulty 8 gives 360 - 60 = 300; difficulty 9
        // falls to the last branch and gives 240; difficulty 10 gives 240 - 120 = 120.
        if ( this.AIDifficulty < (FInt)7 ) {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)51 * ( (FInt)7 - this.AIDifficulty ) ).IntValue;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempBuffer_WaveTimeOrCPACalculation
                    .Add( "since diff < 7, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)51 * ( (FInt)7 - this.AIDifficulty ) ).IntValue = " )
                    .Add( numberOfSecondsPerPointOfMinimumAIPForCPAPurposes )
                    .Add( Environment.NewLine );
        } else if ( this.AIDifficulty == (FInt)7 ) {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempBuffer_WaveTimeOrCPACalculation
                    .Add( "since diff == 7, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = " )
                    .Add( numberOfSecondsPerPointOfMinimumAIPForCPAPurposes )
                    .Add( Environment.NewLine );
        } else if ( this.AIDifficulty < (FInt)9 ) {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)60 * ( (FInt)7 - this.AIDifficulty ) ).IntValue;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempBuffer_WaveTimeOrCPACalculation
                    .Add( "since diff > 7 but <= 9, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)60 * ( (FInt)7 - this.AIDifficulty ) ).IntValue = " )
                    .Add( numberOfSecondsPerPointOfMinimumAIPForCPAPurposes )
                    .Add( Environment.NewLine );
        } else {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 240 + ( (FInt)120 * ( (FInt)9 - this.AIDifficulty ) ).IntValue;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                tempBuffer_WaveTimeOrCPACalculation
                    .Add( "since diff > 9, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 240 + ( (FInt)120 * ( (FInt)9 - this.AIDifficulty ) ).IntValue = " )
                    .Add( numberOfSecondsPerPointOfMinimumAIPForCPAPurposes )
                    .Add( Environment.NewLine );
        }

        // Integer division gives the time-based floor. Example: at second 7200 and difficulty 7,
        // 7200 / 360 = 20 points.
        int minimumAIPForCPAPurposes = Game.Instance.GameSecond / numberOfSecondsPerPointOfMinimumAIPForCPAPurposes;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "minimumAIPForCPAPurposes = Game.Instance.GameSecond / numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = " )
                .Add( minimumAIPForCPAPurposes )
                .Add( Environment.NewLine );
        // The AI's own level is used whenever it is at least the floor; the floor only ever raises
        // it.
        if ( effectiveAIPForCPAPurposes < minimumAIPForCPAPurposes )
            effectiveAIPForCPAPurposes = minimumAIPForCPAPurposes;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "effectiveAIPForCPAPurposes = Max(effectiveAIPForCPAPurposes,minimumAIPForCPAPurposes) = " )
                .Add( effectiveAIPForCPAPurposes )
                .Add( Environment.NewLine );
        #endregion


        // Example: difficulty 7 with a handicap multiplier of 1 gives 7/6, about 1.167; difficulty
        // 10 gives 10/3, about 3.33.
        FInt difficultyFactor = this.AIDifficulty * this.GetHandicapMultiplier(false) / ( 13 - this.AIDifficulty );
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "difficultyFactor = ( this.AIDifficulty * this.GetHandicapMultiplier() ) / ( 13 - this.AIDifficulty ) : " )
                .Add( difficultyFactor.ReadableString )
                .Add( Environment.NewLine );

        // The AI type's own CPA size multiplier is applied unchanged.
        FInt aiTypeFactor = this.AITypeData.CPASizeMultiplier;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "aiTypeFactor = " )
                .Add( aiTypeFactor.ReadableString )
                .Add( Environment.NewLine );

        // Example: difficulty 7 gives 1 + 14/21, about 1.667; difficulty 10 gives 1 + 20/12, about
        // 2.667.
        FInt simulateMaxTimeWaveFactor = Mat.One + ( this.AIDifficulty * 2 ) / ( ( 14 - this.AIDifficulty ) * 3 );
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "simulateMaxTimeWaveFactor = Mat.One + ( ( this.AIDifficulty * 2 ) / ( ( 14 - this.AIDifficulty ) * 3 ) ) : " )
                .Add( simulateMaxTimeWaveFactor.ReadableString )
                .Add( Environment.NewLine );

        // A constant doubling that is always part of the product.
        FInt simulateDoubleWaveFactor = (FInt)2;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "simulateDoubleWaveFactor = " )
                .Add( simulateDoubleWaveFactor.ReadableString )
                .Add( Environment.NewLine );

        // Looks up the stepped difficulty table in GetDifficultySpecificWaveSizeMultiplier.
        FInt simulateDifficultySpecificWaveSizeMultiplier = this.GetDifficultySpecificWaveSizeMultiplier();
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "simulateDifficultySpecificWaveSizeMultiplier = " )
                .Add( simulateDifficultySpecificWaveSizeMultiplier.ReadableString )
                .Add( Environment.NewLine );
		
		#region Number of home planet multiplier
		// One plus (count minus one) is just the original human homeworld count, so two homeworlds
		// double the result and zero homeworlds make it zero.
		int humanHomeworldCount = Game.Instance.GetOriginalNumberOfHumanHomeworlds();
		FInt humanHomeworldCountMultiplier = Mat.One + (FInt)( humanHomeworldCount - 1 );
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "humanHomeworldCountMultiplier = Mat.One + (FInt)( humanHomeworldCount - 1 ) = " )
                .Add( humanHomeworldCountMultiplier.ReadableString )
                .Add( Environment.NewLine );
		#endregion



        //Number of ships: Behind-the-scenes AIP the AI sees, plus curve-type factors, plus AI type factor, plus a standard doubling seen in other "ship count per AIP formulas" in this method
        int numberOfShips = ( (FInt)effectiveAIPForCPAPurposes
            * difficultyFactor
            * aiTypeFactor
            * simulateMaxTimeWaveFactor
            * simulateDoubleWaveFactor
            * simulateDifficultySpecificWaveSizeMultiplier
			* humanHomeworldCountMultiplier
            ).IntValue;

        // Example: a level of 20 at difficulty 7, with handicap, AI-type and homeworld factors of
        // 1 and table multiplier M, gives 20 * 1.167 * 1.667 * 2 * M, about 77.8 * M, truncated by
        // IntValue.
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "numberOfShips (before applying cap-scale) = ( (FInt)effectiveAIPForCPAPurposes * difficultyFactor * aiTypeFactor * simulateMaxTimeWaveFactor * simulateDoubleWaveFactor * simulateDifficultySpecificWaveSizeMultiplier * humanHomeworldCountMultiplier ).IntValue = " )
                .Add( numberOfShips )
                .Add( Environment.NewLine );

		// Uses the same right-shifts as the CPA threshold in CheckForCPA, so the count and the
		// threshold scale together. Example: 175 ships on the Normal scale become 87.
		switch ( Game.Instance.Options.UnitCapScale.Type ) {
			case UnitCapScaleType.Normal:
				numberOfShips >>= 1;
				break;
			case UnitCapScaleType.Low:
				numberOfShips >>= 2;
				break;
			case UnitCapScaleType.UltraLow:
				numberOfShips >>= 3;
				break;
		}
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            tempBuffer_WaveTimeOrCPACalculation
                .Add( "numberOfShips (after applying cap-scale) = " )
                .Add( numberOfShips )
                .Add( Environment.NewLine );




        // Each 5 points of donated surplus adds one ship. Example: a surplus of 250 adds 50. The
        // surplus is then zeroed, so it is spent once, even if the caller later drops the attack.
        if ( this.SurplusCPAStrengthDonatedFromReinforcements > Mat.Zero ) {
            //Placed after the cap-scale on purpose, so the donated surplus is added unscaled.
            numberOfShips += ( this.SurplusCPAStrengthDonatedFromReinforcements / 5 ).IntValue;
            this.SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
                tempBuffer_WaveTimeOrCPACalculation
                    .Add( Environment.NewLine )
                    .Add( "since player.SurplusCPAStrengthDonatedFromReinforcements > 0 (from donated reinforcement budget that couldn't be used due to capping) :" ).Add( Environment.NewLine )
                    .Add( "waveStrength += this.SurplusCPAStrengthDonatedFromReinforcements / 5 = " ).Add( numberOfShips );
            }
        }
        // The full trace is written only with advanced logging on; the buffer is cleared either
        // way.
        if ( Game.Instance.GameSettings.EnableAdvancedLogging ) Configuration.WriteToInfoFile( "LogicLog_AIMechanic_Waves_MainThread.txt", "Triggering CPA (always from first AI); Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + Environment.NewLine + tempBuffer_WaveTimeOrCPACalculation.ToString() );
        tempBuffer_WaveTimeOrCPACalculation.Clear();


        return numberOfShips;
    }

    /// <summary>
    /// Picks a random interval between attacks. The seed starts at halfTime and grows by 90 on each
    /// pass, and the loop ends when a draw from 0 to halfTime*3 comes in below the seed, so longer
    /// intervals grow less likely. Example: difficulty 10 gives halfTime = 24*5*60 = 7200, so the
    /// result is at least 7290. Once the seed passes 21600 every draw succeeds, which bounds the
    /// loop.
    /// </summary>
    int ComputeNextCrossPlanetAnnounceInterval() {
        int halfTime = ( 24 * (15 - this.AIDifficulty) * 60 ).IntValue;
        int crossPlanetInterval = 90;
        bool valid = false;
        int seed = halfTime;
        while ( !valid ) {
            seed += crossPlanetInterval;
            int result = Game.Instance.GameRandomSim.Next( 0, halfTime * 3 );
            if ( result < seed ) valid = true;
        }
        return seed;
    }

	/// <summary>
	/// Returns an absolute game second. Each difficulty point below 10 adds 60 seconds before the
	/// plot multiplier is applied, so easier AIs give longer warning.
	/// </summary>
	public int ComputeWarningTimeForCPA() {
		int timeToAttack =
            Game.Instance.GameSecond
            + ( ( Player.MAX_AI_PROGRESS_FLOOR + ( 10 - this.AIDifficulty ) * 30 ) * 2
                * AIPlotLogic_Shark_B.Instance.GetCPAWarningTimeAndAnnounceIntervalMultiplier() ).IntValue;

        return timeToAttack;
    }


    /// <summary>
    /// A stepped lookup in which the first upper bound at or above AIDifficulty wins. The
    /// multiplier grows with each band, from Mat.One at difficulty 3 or below up to the last value
    /// above the final bound; some bounds are built from MAX_AI_PROGRESS_FLOOR.
    /// </summary>
    public FInt GetDifficultySpecificWaveSizeMultiplier() {
        FInt difficultySizeMultiplier;
        if ( this.AIDifficulty <= 3 ) {
            difficultySizeMultiplier = Mat.One;
        } else if ( this.AIDifficulty <= 4 ) {
            difficultySizeMultiplier = FInt.FromParts( 1, 500 );
        } else if ( this.AIDifficulty <= 5 ) {
            difficultySizeMultiplier = FInt.FromParts( 1, 750 );
        } else if ( this.AIDifficulty <= 6 ) {
            difficultySizeMultiplier = FInt.FromParts( 2, 000 );
        } else if ( this.AIDifficulty <= 7 ) {
            difficultySizeMultiplier = FInt.FromParts( 2, 250 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 7, MAX_AI_PROGRESS_FLOOR ) ) {
            difficultySizeMultiplier = FInt.FromParts( 2, 500 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 7, 600 ) ) {
            difficultySizeMultiplier = FInt.FromParts( 2, 750 );
        } else if ( this.AIDifficulty <= 8 ) {
            difficultySizeMultiplier = FInt.FromParts( 3, 000 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 8, MAX_AI_PROGRESS_FLOOR ) ) {
            difficultySizeMultiplier = FInt.FromParts( 3, 750 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 8, 600 ) ) {
            difficultySizeMultiplier = FInt.FromParts( 4, 500 );
        } else if ( this.AIDifficulty <= 9 ) {
            difficultySizeMultiplier = FInt.FromParts( 6, 000 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 9, MAX_AI_PROGRESS_FLOOR ) ) {
            difficultySizeMultiplier = FInt.FromParts( 7, 800 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 9, 600 ) ) {
            difficultySizeMultiplier = FInt.FromParts( 9, 600 );
        } else if ( this.AIDifficulty <= FInt.FromParts( 9, 800 ) ) {
            difficultySizeMultiplier = FInt.FromParts( 10, 800 );
        } else {
            difficultySizeMultiplier = FInt.FromParts( 12, 000 );
        }
        return difficultySizeMultiplier;
    }

    /// <summary>
    /// Builds a marauder counter on a timer set by faction intensity. When the counter reaches its
    /// threshold, the check picks a contested planet and hands the counter to SpawnMarauders.
    /// </summary>
    void CheckForMarauderSpawn() {
        bool forceMarauders = this.ForceMarauderSpawnOnNextCheck;
        this.ForceMarauderSpawnOnNextCheck = false; //reset
        // With intensity 0 and no force, nothing happens.
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] >= 1 || forceMarauders ) {
            int marauderInterval = 80;
            // Higher intensity means shorter intervals: 1 means every 320 seconds, 10 means every
            // 20. Values outside 1 to 10 keep the default of 80.
            switch ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] ) {
                case 1: marauderInterval = 320; break;
                case 2: marauderInterval = 240; break;
                case 3: marauderInterval = 160; break;
                case 4: marauderInterval = 80; break;
                case 5: marauderInterval = 70; break;
                case 6: marauderInterval = 60; break;
                case 7: marauderInterval = 50; break;
                case 8: marauderInterval = 40; break;
                case 9: marauderInterval = 30; break;
                case 10: marauderInterval = 20; break;
            }
            // The counter gains one per interval and is capped at marauderMax, which equals
            // marauderMin, so a spawn needs 40 intervals (80 at difficulty 9 and above). Example:
            // intensity 1 at difficulty 7 needs 40 * 320 = 12800 seconds.
            if ( Game.Instance.GameSecond % marauderInterval == 0 || forceMarauders ) {
                int fixedIncrease = 1;
                this.MarauderCounter += fixedIncrease;
                int marauderMin = this.AIDifficulty < 9 ? 40 : 80;
                int marauderMax = marauderMin;
                if ( this.MarauderCounter > marauderMax )
                    this.MarauderCounter = marauderMax;
                // The forced bonus is added after the cap, so a forced spawn can carry a counter
                // well above the usual maximum.
                if ( forceMarauders )
                    this.MarauderCounter += 400;
                if ( this.MarauderCounter >= marauderMin || forceMarauders ) {
                    Planet marauderPlanet = null;
                    int unitsToSend = 1000000;


                    foreach ( Planet p in Game.Instance.planets ) {
                        // Skips uncontrolled, obstacle and offroad planets, then any home planet
                        // or core AI planet.
                        if ( p.ControllingPlayer < 0 || p.IsObstacle || p.IsOffroad ) continue;

                        if ( p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet ) {
							continue;
						}
                        PlanetUnitRollup rollFresh = p.TeamUnits[(int)PlanetTeamType.AI];
                        // On planets held by this player's team the AI rollup must show at least
                        // 100 enemy human military units; on other planets it needs at least 10
                        // allied military units.
                        if ( p.ControllingPlayer >= 0 && AreSameTeam( p.ControllingPlayer, this.Number ) ) {
                            if ( rollFresh.EnemyHumanMilitaryUnits.Count < 100 ) continue;
                        } else {
                            if ( rollFresh.AlliedMilitary.Count < 10 ) continue;
                        }

                        int count;
                        // Takes the larger of the two military counts, limits it to four times the
                        // smaller one, then divides by 8. Example: enemy 300 and allied 50 give
                        // 300, limited to 200, then 25.
                        if ( rollFresh.EnemyMilitary.Count > rollFresh.AlliedMilitary.Count ) {
                            count = rollFresh.EnemyMilitary.Count;
                            if ( count > rollFresh.AlliedMilitary.Count << 2/*this could be a factor of zero*/ ) {
                                count = rollFresh.AlliedMilitary.Count << 2;
                            }
                        } else {
                            count = rollFresh.AlliedMilitary.Count;
                            if ( count > rollFresh.EnemyMilitary.Count << 2/*this could be a factor of zero*/ ) {
                                count = rollFresh.EnemyMilitary.Count << 2;
                            }
                        }
                        count /= 8;


						// The cap scale shifts left here and multiplies the count: Normal doubles
						// it, Low multiplies it by 4 and UltraLow by 8, unlike the right-shifts
						// used in the CPA code.
						switch ( Game.Instance.Options.UnitCapScale.Type ) {
							case UnitCapScaleType.Normal:
                                count <<= 1;
								break;
							case UnitCapScaleType.Low:
                                count <<= 2;
								break;
							case UnitCapScaleType.UltraLow:
                                count <<= 3;
								break;
						}



                        if ( count < 0 ) count = -count;
                        // The first planet is always taken. Afterwards a planet replaces the
                        // current pick only if its count fits within the counter and is either
                        // smaller than the current pick or the current pick does not fit. Example:
                        // with a counter of 40, counts 60, 30 and 10 end on 10.
                        if ( marauderPlanet == null
                            || ( count <= this.MarauderCounter && ( count < unitsToSend || unitsToSend > this.MarauderCounter ) ) ) {
                            marauderPlanet = p;
                            unitsToSend = count;
                        }
                    }

                    if ( marauderPlanet != null ) {
                        // The counter is passed by reference, so any change SpawnMarauders makes
                        // lands directly on this player's field.
                        SpawnMarauders( marauderPlanet, ref this.MarauderCounter, unitsToSend, 160000 );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a resistance counter on an intensity-based timer. When it passes a random threshold,
    /// the check sends fighters to the planet with the largest allied surplus that still has room
    /// under the per-planet ship caps.
    /// </summary>
    void CheckForResistanceSpawn() {
        bool forceResistance = this.ForceResistanceSpawnOnNextCheck;
        this.ForceResistanceSpawnOnNextCheck = false; //reset
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] >= 1 || forceResistance ) {
            int resistanceInterval = 80;
            switch ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] ) {
                case 1: resistanceInterval = 320; break;
                case 2: resistanceInterval = 240; break;
                case 3: resistanceInterval = 160; break;
                case 4: resistanceInterval = 80; break;
                case 5: resistanceInterval = 70; break;
                case 6: resistanceInterval = 60; break;
                case 7: resistanceInterval = 50; break;
                case 8: resistanceInterval = 40; break;
                case 9: resistanceInterval = 30; break;
                case 10: resistanceInterval = 20; break;
            }
            if ( Game.Instance.GameSecond % resistanceInterval == 0 || forceResistance ) {
                int fixedIncrease = 1;
                // The gain per interval equals AITechLevel, capped at 3.
                fixedIncrease += this.AITechLevel - 1;
                if ( fixedIncrease > 3 ) fixedIncrease = 3;

                this.ResistanceFighterCounter += fixedIncrease;
                int resistanceTimeMin = this.AIDifficulty < 8 ? 10 : 20;
                int resistanceTimeMax = this.AIDifficulty < 8 ? 40 : 80;
                // The counter is capped at twice the maximum threshold, which is 80 below
                // difficulty 8 and 160 at difficulty 8 and above.
                int resistanceTimeCap = resistanceTimeMax << 1;
                if ( this.ResistanceFighterCounter > resistanceTimeCap )
                    this.ResistanceFighterCounter = resistanceTimeCap;
                if ( forceResistance )
                    this.ResistanceFighterCounter += 400;
                // The threshold is drawn fresh on every check between the min and max values, so
                // the spawn time varies even at the same counter.
                if ( this.ResistanceFighterCounter >= Game.Instance.GameRandomSim.Next( resistanceTimeMin, resistanceTimeMax ) 
                    || forceResistance ) {
                    Planet resistancePlanet = null;
                    int unitsToSend = 0;

                    //this ensures we do not make any attempt to spawn Resistance Fighters if all of their kinds are capped
                    Buy resistanceBuy = this.AIBuyCategoriesBase[(int)BuyCategory.ResistanceFighters];
                    if ( resistanceBuy.SubTypes.Count == 0 )
                        return;

                    // The unit minimums and the difference cap shrink with the cap scale, but
                    // minimumDifference does not. Example: a counter of 20 on the Normal scale
                    // needs 150 allies and 200 enemies and allows a difference of up to 80 + 20 =
                    // 100.
                    int minimumAllies = 300;
                    int minimumEnemies = 400;
                    int minimumDifference = this.ResistanceFighterCounter;

                    int differenceCap = this.ResistanceFighterCounter << 3;

					switch ( Game.Instance.Options.UnitCapScale.Type ) {
						case UnitCapScaleType.Normal:
                            minimumAllies >>= 1;
                            minimumEnemies >>= 1;
                            differenceCap >>= 1;
							break;
						case UnitCapScaleType.Low:
                            minimumAllies >>= 2;
							minimumEnemies >>= 2;
							differenceCap >>= 2;
							break;
						case UnitCapScaleType.UltraLow:
							minimumAllies >>= 3;
							minimumEnemies >>= 3;
							differenceCap >>= 3;
							break;
					}

                    foreach ( Planet p in Game.Instance.planets ) {
                        if ( p.IsObstacle || p.IsOffroad ) continue;
                        // Uses WasOriginallyHomePlanet, so planets that started as homeworlds stay
                        // excluded even after changing hands.
                        if ( p.WasOriginallyHomePlanet || p.IsCoreAIPlanet ) continue; //no spawning on either player or AI original homeworlds
                        
                        PlanetUnitRollup rollFresh = p.TeamUnits[(int)PlanetTeamType.AI];
                        int countOfAllies = rollFresh.AlliedMilitary.Count;
                        int countOfEnemies = rollFresh.EnemyMilitary.Count;
                        if ( countOfEnemies < minimumEnemies ) continue; //must have enough enemies

                        if ( countOfAllies < minimumAllies ) continue; //must have enough allies

                        // Requires strictly more allies than enemies; equal counts are rejected.
                        if ( !( countOfAllies > countOfEnemies ) ) continue; //must be an allied planet (no attacking our own)

                        int difference = countOfAllies - countOfEnemies;
                        if ( difference > differenceCap + minimumDifference ) continue; //don't spawn there after this much

                        //ok, if we've made it past all that, we need to see if there is an open slot that we haven't exceeded the cap on of ships per planet
                        int availableWaveFighterSpaceCount = 0;
                        // Sums the free room under each fighter type's per-planet cap, less the
                        // allied ships of that type already there; types already at or over their
                        // cap add nothing.
                        foreach ( ForegroundObjectType candidateType in resistanceBuy.SubTypes ) {
                            int cap = this.UnitTypes[(int)candidateType].Immutable.GetEffectiveAIPerPlanetShipCap( 5 );
                            cap -= rollFresh.GetNumberOfAlliedShipsOfType( candidateType );
                            if ( cap > 0 )
                                availableWaveFighterSpaceCount += cap;
                        }
                        if ( availableWaveFighterSpaceCount <= 0 ) continue; //fail this planet if no available slots in cap!

                        // Limits the send size to the free room under the caps.
                        if ( difference > availableWaveFighterSpaceCount )
                            difference = availableWaveFighterSpaceCount;

                        // Keeps the planet with the largest limited difference; on a tie the
                        // earlier planet stays.
                        if ( resistancePlanet == null || difference > unitsToSend ) {
                            resistancePlanet = p;
                            unitsToSend = difference;
                        }
                    }

                    if ( resistancePlanet != null ) {
                        // The counter is passed by reference, so any change
                        // SpawnResistanceFighters makes lands directly on this player's field.
                        SpawnResistanceFighters( resistancePlanet, ref this.ResistanceFighterCounter, unitsToSend, 160000 );
                    }
                }
            }
        }
    }

    void CheckForPreservationWardenSpawn() {
        bool forcePW = false;
        // Spawning depends only on the faction intensity option, because forcePW is never set.
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulPreservationWardens] >= 1 || forcePW ) {
            int pwInterval = 25;
            switch ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulPreservationWardens] ) {
                case 1: pwInterval = 100; break;
                case 2: pwInterval = 75; break;
                case 3: pwInterval = 50; break;
                case 4: pwInterval = 25; break;
                case 5: pwInterval = 22; break;
                case 6: pwInterval = 19; break;
                case 7: pwInterval = 16; break;
                case 8: pwInterval = 13; break;
                case 9: pwInterval = 10; break;
                case 10: pwInterval = 7; break;
            }
            if ( Game.Instance.GameSecond % pwInterval == 0 || forcePW ) {
                //note that this counter increases during the entire 'no spawn' period since the last one
                this.PreservationWardenCounter += Game.Instance.LastNumberOfHumanControlledExtractors;
                int pwInflectionPoint = 1300;
                if ( this.PreservationWardenCounter >= pwInflectionPoint 
                    || forcePW ) {

                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                    foreach ( Planet p in Game.Instance.planets ) {
                        // Candidates are planets with ControllingPlayer of 8 or more, excluding
                        // obstacle and offroad planets, that are either a player home planet or a
                        // core AI planet.
                        if ( p.ControllingPlayer < 8 || p.IsObstacle || p.IsOffroad ) continue;
                        if ( p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet ) CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Add( p );
                    }

                    // With no candidate the method returns before the counter is reduced, so the
                    // next interval tries again with an even higher counter.
                    if ( CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 0 ) return;
                    Planet targetPlanet;
                    if ( CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 1 )
                        targetPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[0];
                    else
                        targetPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[Game.Instance.GameRandomSim.Next( 0, CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count )];
                    // The shared candidate list is cleared after use so it is empty for the next
                    // caller.
                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();

                    // The number of wardens equals the integer part of the total special
                    // difficulty modifier, so a value below 1 queues none.
                    int pwCount = Game.Instance.Options.TotalSpecialDifficultyModifier.IntValue;
                    for ( int i = 0; i < pwCount; i++ ) {
                        // Only the game host requests the AIBuyShip commands, but every machine
                        // reduces the counter below.
                        if ( Game.Instance.IsGameHostNonSim ) {
                            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                            command.Fill( -1, 777, 8, targetPlanet.PlanetNumber, //we need a playerData that is non-busy for PWs, so we do this so that a PW doesn't stall production of other units
                                              Configuration.NonSimRandom.Next( 4000, 10000 ), Configuration.NonSimRandom.Next( 4000, 10000 ), (int)ForegroundObjectType.NeinzulPreservationWarden );
                            Game.Instance.RequestGameCommand( command );
                        }
                    }

                    // Subtracts one threshold and keeps the remainder, floored at zero. Example:
                    // 1450 becomes 150 toward the next spawn.
                    this.PreservationWardenCounter -= pwInflectionPoint;
                    if ( this.PreservationWardenCounter < 0 )
                        this.PreservationWardenCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Counts checks on an intensity-based timer and, once the count reaches a random roll, spawns
    /// roaming enclaves. Spawning is blocked until an intensity-based start time has passed.
    /// </summary>
    void CheckForRoamingEnclaveSpawn() {
        bool forceRoamingEnclave = this.ForceRoamingEnclaveSpawnOnNextCheck;
        this.ForceRoamingEnclaveSpawnOnNextCheck = false; //reset
        if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves] >= 1 
            || forceRoamingEnclave ) {
            int maraudInterval = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves];
            int roamingEnclaveInterval=75;
            switch ( maraudInterval ) {
				// Intensity 1 uses Player.MAX_AI_PROGRESS_FLOOR as its interval; the other values
				// step down from 225 seconds to 21.
				case 1: roamingEnclaveInterval = Player.MAX_AI_PROGRESS_FLOOR; break;
                case 2: roamingEnclaveInterval = 225; break;
                case 3: roamingEnclaveInterval = 150; break;
                case 4: roamingEnclaveInterval = 75; break;
                case 5: roamingEnclaveInterval = 66; break;
                case 6: roamingEnclaveInterval = 57; break;
                case 7: roamingEnclaveInterval = 48; break;
                case 8: roamingEnclaveInterval = 39; break;
                case 9: roamingEnclaveInterval = 30; break;
                case 10: roamingEnclaveInterval = 21; break;
            }

            if ( Game.Instance.GameSecond % roamingEnclaveInterval == 0 || forceRoamingEnclave ) {
                // Higher intensity lets enclaves appear sooner. Example: intensity 4 blocks spawns
                // until second 420 * 6 = 2520; intensity 10 allows them from the start.
                int noEnclaveUntilHere = ( 420 * ( (FInt)10 - maraudInterval ) ).IntValue;
				if ( Game.Instance.GameSecond > noEnclaveUntilHere || forceRoamingEnclave ) {

					this.RoamingEnclaveCounter++;

                    int minimumCheckInterval = 25;
                    int maximumCheckInterval = 37;

					// The roll is drawn fresh on every check, so the same counter can pass on one
					// check and fail on the next.
					int checksBeforeRoll = Game.Instance.GameRandomSim.Next( minimumCheckInterval, maximumCheckInterval );


                    // The friendly-enclave cap is read once, so the log and the spawn decision
                    // below use the same answer.
                    bool capAllowsMoreFriendlyEnclaves = MinorFactionLogic_RoamingEnclaves.Instance.GetPopulationCapAllowsMoreFriendlyEnclaves();
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
                        // A fresh buffer is used for each check, separate from the shared
                        // wave-calculation buffer.
                        ZenmevelCharacterBuffer LogEvenIfItFails = new ZenmevelCharacterBuffer();
                        LogEvenIfItFails
                            .Add( "Doing check-for-spawn" ).Add( "; Game Time: " ).Add( Configuration.ToTimespanString( Game.Instance.GameSecond ) ).Add( Environment.NewLine )
                            .Add( "due to faction intensity " ).Add( maraudInterval ).Add( " checks are being done every " ).Add( roamingEnclaveInterval ).Add( " seconds" ).Add( Environment.NewLine )
                            .Add( "minimum number of checks per spawn:" ).Add( minimumCheckInterval ).Add( Environment.NewLine )
                            .Add( "maximum number of checks per spawn:" ).Add( maximumCheckInterval ).Add( Environment.NewLine )
                            .Add( "so minimum wait between spawns is:" ).Add( Configuration.ToTimespanString( minimumCheckInterval * roamingEnclaveInterval ) ).Add( Environment.NewLine )
                            .Add( "and maximum wait between spawns is:" ).Add( Configuration.ToTimespanString( maximumCheckInterval * roamingEnclaveInterval ) ).Add( Environment.NewLine )
                            .Add( "number of checks since last spawn:" ).Add( RoamingEnclaveCounter ).Add( Environment.NewLine )
                            .Add( "random roll between min and max value:" ).Add( checksBeforeRoll ).Add( Environment.NewLine )
                            .Add( "is number of checks >= random roll, and thus we do the spawn?:" ).Add( ( RoamingEnclaveCounter >= checksBeforeRoll ) ).Add( Environment.NewLine );
                        LogEvenIfItFails.Add( "friendly-enclave-pop-cap: " );

                        if ( capAllowsMoreFriendlyEnclaves )
                            LogEvenIfItFails.Add( "not" );
                        LogEvenIfItFails
                            .Add( " preventing friendly spawn because current friendly population is " ).Add( MinorFactionLogic_RoamingEnclaves.Instance.LastFriendlyEnclaveCount )
                                .Add( " and pop-cap is " ).Add( MinorFactionLogic_RoamingEnclaves.Instance.GetFriendlyEnclavePopulationCap().ReadableString );
                        Configuration.WriteToInfoFile( "LogicLog_MinorFaction_RoamingEnclaves.txt", LogEvenIfItFails.ToString() );
                    }

					// A normal spawn adds one enclave that is hostile to everyone and one allied
					// to the AI. A forced spawn skips both and only tries the friendly one.
					if ( RoamingEnclaveCounter >= checksBeforeRoll || forceRoamingEnclave ) {
                        if ( !forceRoamingEnclave ) {
                            this.Helper_SpawnRoamingEnclave(
                                MinorFactionStance.EnemyToAll,
                                ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAll,
                                (int)PlayerEnum.FreeAgentRoamingMinorFactions_0
                            ); //enemy to all
                            this.Helper_SpawnRoamingEnclave(
                                MinorFactionStance.AIAlly,
                                ForegroundObjectType.NeinzulRoamingEnclaveAIAlly,
                                (int)PlayerEnum.S1_NeinzulQPlayer
                            ); //enemy to humans, protect AI
						}
						// The human-allied enclave appears only while the friendly population is
						// under its cap, for normal and forced spawns alike.
						if ( capAllowsMoreFriendlyEnclaves )
                            this.Helper_SpawnRoamingEnclave(
                                MinorFactionStance.PlayerAlly,
                                ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly,
                                (int)PlayerEnum.FreeAgentRoamingMinorFactions_0 ); //enemy to AI, protect humans
                    }
                }
            }
        }
    }
}
