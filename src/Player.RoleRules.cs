/*
 * Decides what game rules apply to a player from its player type and human role, and computes AI
 * wave, alert and naming values. Most rule methods check the type first, so AI players return
 * early, then switch on the role and throw for any role value they do not list. The experience
 * thresholds drive GainExperience, which keeps calling GainLevel until the stored points fall
 * below the recomputed next-level threshold. The XP gate and the thresholds use the same type and
 * role tests. The alert code reuses the wave-strength methods to estimate how soon an exo wave or
 * reprisal will come. The rest reads the shared Game.Instance state for players, planets, options
 * and the local UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The primary player class.  Each player has required planets, fleets, etc
/// </summary>
public partial class Player {
    /// <summary>
    /// Returns false for AI and for the None, FreeAgent and HelperOnly roles. For Normal and
    /// NormalAndFreeAgent it is true for a Player slot, or for a Closed slot whose Score is above
    /// 1. For example, a Closed slot with Score 1 gives false and one with Score 2 gives true.
    /// </summary>
    public bool GetIsEligibleForFoldouts()
    {
        // The type switch runs before the role switch, so an AI player returns without its role
        // being read, even a role value that would otherwise reach the throwing default.
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                // Any type other than Player or Closed, such as Open, falls through to false, as
                // does a Closed slot with Score 0 or 1.
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetIsEligibleForFoldouts: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    
    /// <summary>
    /// Unlike the foldout rule, only plain Normal uses the Player or Closed-with-Score test here.
    /// FreeAgent, NormalAndFreeAgent and HelperOnly count as in the game whatever their non-AI
    /// type.
    /// </summary>
    public bool GetIsHumanPlayerInTheGame()
    {
        switch (this.Type)
        {
            case PlayerType.AI:
                return false;
        }
        switch (this.HumanPlayerRole)
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
                if (this.Type == PlayerType.Player) return true;
                if (this.Type == PlayerType.Closed && this.Score > 1) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
            // NormalAndFreeAgent sits with FreeAgent in this method, so an Open slot with that
            // role still returns true, while an Open slot with plain Normal returns false.
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.HelperOnly:
                return true;

            default:
                throw new Exception( "Player.GetIsHumanPlayerInTheGame: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Same role table as GetIsHumanPlayerInTheGame, except that AI players return true instead of
    /// false.
    /// </summary>
    public bool GetIsHumanOrAIPlayerInTheGame()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return true;
        }
        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.HelperOnly:
                return true;

            default:
                throw new Exception("Player.GetIsHumanOrAIPlayerInTheGame: unexpected current role: " + this.HumanPlayerRole);
        }
    }
    /// <summary>
    /// Uses the same mapping as the foldout eligibility rule: only non-AI Normal or
    /// NormalAndFreeAgent players in a Player slot, or in a Closed slot with Score above 1, count.
    /// </summary>
    public bool GetShouldCountForNumberOfMiningGolemsPerSpawn()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldCountForNumberOfMiningGolemsPerSpawn: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Same mapping as the mining-golem count, so free agents and helpers do not enlarge this
    /// count.
    /// </summary>
    public bool GetShouldCountForSizeOfCPA()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;
            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldCountForSizeOfCPA: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Same mapping again; a player can only count as a normal human here through the Normal or
    /// NormalAndFreeAgent role.
    /// </summary>
    public bool GetShouldCountAsNormalHumanPlayerForSpecialDifficulty()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return false;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldCountAsNormalHumanPlayerForSpecialDifficulty: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    //There are no special difficulty rules by role at
    //  of this writing, but they probably will come up
    //  later for e.g. a perpetual challenge.
    public FInt GetExtraSpecialDifficultyDueToRole()
    {
        // Every listed branch returns Mat.Zero, but an unlisted role value still reaches the
        // throwing default.
        switch ( this.Type )
        {
            case PlayerType.AI:
                return Mat.Zero;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return Mat.Zero;

            case HumanPlayerRole.Normal:
                return Mat.Zero;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return Mat.Zero;

            case HumanPlayerRole.HelperOnly:
                return Mat.Zero;

            default:
                throw new Exception( "Player.GetExtraSpecialDifficultyDueToRole: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Unlike the counting rules, Normal and NormalAndFreeAgent return true with no slot-type or
    /// Score test, so an Open or low-score Closed slot with those roles still gets the initial
    /// allocation.
    /// </summary>
    public bool GetShouldGetInitialResourceAllocation()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldGetInitialResourceAllocation: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Only Normal and NormalAndFreeAgent reach a true result; AI, None, FreeAgent and HelperOnly
    /// get false.
    /// </summary>
    public bool GetShouldGetResourceOverflowAllocation()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                if ( this.Type == PlayerType.Player ) return true;
                if ( this.Type == PlayerType.Closed && this.Score > 1 ) return true;
                return true;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldGetResourceOverflowAllocation: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Matches GetShouldReceiveKnowledge role for role, so metal, energy and knowledge are shown
    /// only to the roles that gather knowledge.
    /// </summary>
    public bool GetShouldShowMetalEnergyKnowledgeOnResourceWindow()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldShowMetalEnergyKnowledgeOnResourceWindow: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Gives an empty string for AI and for every role except None and HelperOnly. None gets a
    /// fixed unlocalized text, and HelperOnly gets its localized string.
    /// </summary>
    public string GetResourceWindowAlternateRoleTextOrEmpty()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return "";
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return "Error: No Role";

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return "";

            case HumanPlayerRole.HelperOnly:
                return Language.Current.GetValue( "ResourceWindowAlternateRoleText_HelperOnly" );

            default:
                throw new Exception( "Player.GetResourceWindowAlternateRoleTextOrEmpty: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// AI players and pure FreeAgent ignore energy limits. NormalAndFreeAgent does not, so the
    /// combined role stays bound by energy like a Normal player.
    /// </summary>
    public bool GetIgnoresEnergyConstraints()
    {
        switch(this.Type)
        {
            case PlayerType.AI:
                return true;
        }
        switch (this.HumanPlayerRole)
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                return false;

            case HumanPlayerRole.FreeAgent:
                return true;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetIgnoresEnergyConstraints: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Only the two free-agent roles gain XP. GainExperience returns at once when this is false, so
    /// other players never level up.
    /// </summary>
    public bool GetShouldReceiveExperiencePoints()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
                return false;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldReceiveExperiencePoints: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Mirrors the experience rule for the pure roles: Normal gets knowledge but no XP, FreeAgent
    /// gets XP but no knowledge, and NormalAndFreeAgent gets both.
    /// </summary>
    public bool GetShouldReceiveKnowledge()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldReceiveKnowledge: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Gives -1 for players who get no XP. For the two free-agent roles it gives the cumulative XP
    /// total at which the current ExperienceLevel ends, summed over levels 1 through
    /// ExperienceLevel; level 0 gives 0.
    /// </summary>
    public int GetNumberOfExperiencePointsRequiredForNextLevel()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return -1;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return -1;

            case HumanPlayerRole.Normal:
                return -1;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                int neededForNextLevel = 0;
                // A positive value in the AIMinorFactions option entry at index 25 switches from
                // the growing cost to a flat 5000 per level, so level 3 needs 15000.
                if ( Game.Instance.Options.AIMinorFactions[25] > 0 )
                {
                    for ( int i = 0; i < this.ExperienceLevel; i++ )
                    {
                        neededForNextLevel += 5000;
                    }
                }
                else
                {
                    for ( int i = 0; i < this.ExperienceLevel; i++ )
                    {
                        // Level i+1 costs (i+1)*750, so the total is 750*L*(L+1)/2. For level 3
                        // that is 750+1500+2250 = 4500.
                        neededForNextLevel += ( i + 1 ) * 750;
                    }
                }
                return neededForNextLevel;

            case HumanPlayerRole.HelperOnly:
                return -1;

            default:
                throw new Exception( "Player.GetNumberOfExperiencePointsRequiredForNextLevel: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Same sums stopped one level earlier, giving the XP at which the current level began. At
    /// level 3 it is 750+1500 = 2250, or 10000 with the flat cost, and levels 0 and 1 give 0.
    /// Together with the next-level total, it bounds the XP range of the current level.
    /// </summary>
    public int GetNumberOfExperiencePointsRequiredForPreviousLevel()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return -1;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return -1;

            case HumanPlayerRole.Normal:
                return -1;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                int neededForPreviousLevel = 0;
                if ( Game.Instance.Options.AIMinorFactions[25] > 0 )
                {
                    for ( int i = 0; i < this.ExperienceLevel - 1; i++ )
                    {
                        neededForPreviousLevel += 5000;
                    }
                }
                else
                {
                    for ( int i = 0; i < this.ExperienceLevel - 1; i++ )
                    {
                        neededForPreviousLevel += ( i + 1 ) * 750;
                    }
                }
                return neededForPreviousLevel;

            case HumanPlayerRole.HelperOnly:
                return -1;

            default:
                throw new Exception( "Player.GetNumberOfExperiencePointsRequiredForPreviousLevel: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Only the two free-agent roles can store shadow capacitor, up to 1000; every other role and
    /// AI players get 0.
    /// </summary>
    public int GetMaxStoredShadowCapacitor()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return 0;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return 0;

            case HumanPlayerRole.Normal:
                return 0;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return 1000;

            case HumanPlayerRole.HelperOnly:
                return 0;

            default:
                throw new Exception( "Player.GetMaxStoredShadowCapacitor: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Returns 5 for the two free-agent roles and 0 otherwise, the same roles that have a nonzero
    /// capacitor cap.
    /// </summary>
    public int GetEffectiveShadowCapacitorRechargeRate()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return 0;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return 0;

            case HumanPlayerRole.Normal:
                return 0;

            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                return 5;

            case HumanPlayerRole.HelperOnly:
                return 0;

            default:
                throw new Exception( "Player.GetMaxStoredShadowCapacitor: unexpected current role: " + this.HumanPlayerRole );
        }
    }
    /// <summary>
    /// Subtracts the amount and clamps at zero, so overdrawing empties the store. For example, 30
    /// stored minus 50 leaves 0, not -20.
    /// </summary>
    public void DeductShadowCapacitor( int AmountToDeduct )
    {
        this.StoredShadowCapacitor -= AmountToDeduct;
        if ( this.StoredShadowCapacitor < 0 ) this.StoredShadowCapacitor = 0;
    }
    /// <summary>
    /// A pure FreeAgent always sees free-agent resources. NormalAndFreeAgent sees them only outside
    /// the galaxy view, and only while one of its own hero ships is selected on the planet
    /// currently shown locally.
    /// </summary>
    public bool GetShouldShowFreeAgentResources()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
                return false;

            case HumanPlayerRole.NormalAndFreeAgent:
                if ( Game.Instance.ShowGalaxyView ) return false;

                for ( int i = 0; i < this.HumanHeroShips.Count; i++ )
                {
                    ForegroundObject unit = this.HumanHeroShips[i];
                    // Entries in HumanHeroShips whose owning player number differs from this
                    // player's are skipped, so another player's selected hero does not switch the
                    // display.
                    if ( unit.UnitData.PlayerNumber != this.Number ) continue;

                    if ( !unit.IsSelectedNonSim ) continue;
                    if ( unit.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim ) continue;

                    // The first ship that passes all three checks is enough; the remaining ships
                    // are not examined.
                    return true;
                }
                return false;

            case HumanPlayerRole.FreeAgent:
                return true;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception( "Player.GetShouldShowFreeAgentResources: unexpected current role: " + this.HumanPlayerRole );
        }
    }

    /// <summary>
    /// Only Normal and NormalAndFreeAgent may pick homeworlds; free agents, helpers, None and AI
    /// may not.
    /// </summary>
    public bool GetMaySelectHomeworlds()
    {
        switch ( this.Type )
        {
            case PlayerType.AI:
                return false;
        }

        switch ( this.HumanPlayerRole )
        {
            case HumanPlayerRole.None:
                return false;

            case HumanPlayerRole.Normal:
            case HumanPlayerRole.NormalAndFreeAgent:
                return true;

            case HumanPlayerRole.FreeAgent:
                return false;

            case HumanPlayerRole.HelperOnly:
                return false;

            default:
                throw new Exception("Player.GetMaySelectHomeworlds: unexpected current role: " + this.HumanPlayerRole);
        }
    }
    #region Experience
    /// <summary>
    /// Points are added first, then GainLevel runs while the total meets the threshold, which is
    /// recomputed after each level. One large gain can cross several levels. For example, from
    /// level 1 with 0 XP, gaining 2300 passes 750 and 2250 and stops at level 3, whose threshold is
    /// 4500.
    /// </summary>
    public void GainExperience(int XP)
    {
        if (!this.GetShouldReceiveExperiencePoints()) return;

        this.ExperiencePoints += XP;
        // The gate above lets only non-AI free-agent roles through, the same cases where the
        // threshold is non-negative. The -1 returned for other players would otherwise always be
        // met and the loop would never end.
        while (this.ExperiencePoints >= this.GetNumberOfExperiencePointsRequiredForNextLevel())
            this.GainLevel();
    }
    /// <summary>
    /// Raises the level by one and posts a local message formatted with the player's name and the
    /// new level. Points are not reduced, because the thresholds are cumulative totals.
    /// </summary>
    private void GainLevel()
    {
        this.ExperienceLevel++;
        ZenmevelGUIManager.Instance.AddLocalMessage(String.Format(Language.Current.GetValue("PlayerGainedLevel"), Name, ExperienceLevel));
    }
    /// <summary>
    /// One point for every level above the first, minus the points already spent.
    /// </summary>
    public int GetAvailableModuleUnlockPoints()
    {
        // The loop starting at 1 counts ExperienceLevel minus one for positive levels and nothing
        // for level 0. For example, level 4 with 1 point spent gives 3 - 1 = 2.
        int ret = 0;
        for (int i = 1; i < this.ExperienceLevel; i++) //note the initial = 1
            ret++;
        return ret - this.SpentModuleUnlockPoints;
    }
    #endregion Experience
    #region AIHighestModifier
    /// <summary>
    /// Scans every player in the game and keeps the largest AIDifficulty among AI players. It
    /// returns Mat.Zero when there are no AI players or none is above zero, and strict comparison
    /// leaves ties at the value first found.
    /// </summary>
    public static FInt GetHighestAIPlayerDifficulty()
    {
        FInt highestFound = Mat.Zero;
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player player = Game.Instance.players[i];
            if (player.Type != PlayerType.AI)
                continue;
            if (player.AIDifficulty <= highestFound)
                continue;
            highestFound = player.AIDifficulty;
        }
        return highestFound;
    }
    #endregion
    /// <summary>
    /// The label number is Number - 7, so player number 8 shows as AI 1, the same numbering the
    /// alert texts use. The type and difficulty parts are each replaced by localized hidden text
    /// when the matching flag is set. With the 0.## format, a difficulty of 7.5 prints as 7.5 and
    /// 10 as 10.
    /// </summary>
    public string ComputeAIPlayerName(bool HideAIType, bool HideAIDiff)
    {   //i know that Math.Round is the wrong function to use here, but it's going to internally compute the ToString
        //  so i might as well use it, especially because ToString of a double will give to many digits.
        //  since this is the front end display only, doing this doesn't mess with the simulation at all, it
        //  merely cleans things up a little.
        return "AI " + (1 + this.Number - 8) + " - " + (HideAIType ? Language.Current.GetValue("TypeHiddenByPreset") : this.AITypeData.Name) + (HideAIDiff ? Language.Current.GetValue("DifficultyHiddenByPreset") : " (" + Math.Round( this.AIDifficulty.ToDoubleNonSim(), 2 ).ToString( "0.##" ) + Language.Current.GetValue("AIDifficulty"));
    }
    public void TrimHeapUsageDuringPlay( bool TrimAggressively )
    {    //Trims out the middles of built lists to free up space.
        // Returns at once, trimming nothing, when the game settings suppress midgame memory
        // trimming.
        if ( Game.Instance.GameSettings.SuppressMidgameMemoryTrimming ) return;

        // The control-group array is null-checked before it is indexed. Each group list, and every
        // other list below, is handed to Configuration.SafelyTrim with the same aggressiveness
        // flag.
        if ( this.HumanControlGroups != null )
        {
            for ( int i = 0; i < this.HumanControlGroups.Length; i++ )
            {
                Configuration.SafelyTrim( this.HumanControlGroups[i], TrimAggressively );
            }
        }
        Configuration.SafelyTrim( this.StarshipsAttacked, TrimAggressively );
        Configuration.SafelyTrim( this.StarshipsIdle, TrimAggressively );
        Configuration.SafelyTrim( this.ColonyShips, TrimAggressively );
        Configuration.SafelyTrim( this.CommandStations, TrimAggressively );
        Configuration.SafelyTrim( this.CommandStationsHome, TrimAggressively );
        Configuration.SafelyTrim( this.CommandStationCores, TrimAggressively );
        Configuration.SafelyTrim( this.ScienceLabs, TrimAggressively );
        Configuration.SafelyTrim( this.HumanBuildQueues, TrimAggressively );
        Configuration.SafelyTrim( this.SelfBuilders, TrimAggressively );
        Configuration.SafelyTrim( this.Repairers, TrimAggressively );
        Configuration.SafelyTrim( this.Engineers, TrimAggressively );
        Configuration.SafelyTrim( this.MobileBuilders, TrimAggressively );
        Configuration.SafelyTrim( this.SpaceDocks, TrimAggressively );
        Configuration.SafelyTrim( this.IntragalacticWarpGates, TrimAggressively );
        Configuration.SafelyTrim( this.Scouts, TrimAggressively );
        Configuration.SafelyTrim( this.ScoutsAndMissiles, TrimAggressively );
        Configuration.SafelyTrim( this.DataCenters, TrimAggressively );
        Configuration.SafelyTrim( this.AdvancedResearchStations, TrimAggressively );
        Configuration.SafelyTrim( this.AdvancedFactories, TrimAggressively );
        Configuration.SafelyTrim( this.AdvancedStarshipConstructors, TrimAggressively );
        Configuration.SafelyTrim( this.CaptiveSettlements, TrimAggressively );
        Configuration.SafelyTrim( this.BrokenGolems, TrimAggressively );
        Configuration.SafelyTrim( this.Fabricators, TrimAggressively );
        Configuration.SafelyTrim( this.ReserveCaches, TrimAggressively );
        Configuration.SafelyTrim( this.DistributionNodes, TrimAggressively );
        Configuration.SafelyTrim( this.AISuperTerminals, TrimAggressively );
        Configuration.SafelyTrim( this.AICoProcessors, TrimAggressively );
        Configuration.SafelyTrim( this.AstroTrains, TrimAggressively );
        Configuration.SafelyTrim( this.AstroTrainStations, TrimAggressively );
        Configuration.SafelyTrim( this.Champions, TrimAggressively );
        Configuration.SafelyTrim( this.HumanReactors, TrimAggressively );
        Configuration.SafelyTrim( this.HumanLowPower, TrimAggressively );
        Configuration.SafelyTrim( this.HumanAllShips, TrimAggressively );
        Configuration.SafelyTrim( this.HumanMetalProducers, TrimAggressively );
        Configuration.SafelyTrim( this.HumanKnowledgeProducers, TrimAggressively );
        Configuration.SafelyTrim( this.HumanEnergyProducers, TrimAggressively );
        Configuration.SafelyTrim( this.HumanHackers, TrimAggressively );
        Configuration.SafelyTrim( this.HumanHeroShips, TrimAggressively );
    }
    /// <summary>
    /// True when this player is the one whose UI this process shows, or is the logged-in player, or
    /// is a Closed or Open slot. It is also true when this player shares a team with the shown
    /// player and its galaxy settings allow team control of ships. The first true test returns.
    /// </summary>
    public bool GetEffectiveAllowsLocalControl()
    {
        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        bool isSelectedPlayer = this.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        
        if (isSelectedPlayer) return true;
        // Team membership alone is not enough; AllowTeamControlOfShips must also be on for a
        // teammate's ships to be controlled locally.
        if (AreSameTeam(localPlayerNumber, this.Number) && this.GalaxySettings.AllowTeamControlOfShips) return true;
        if (this.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs)) return true;
        // Closed and Open slots have no owner of their own here, so any local process may control
        // them.
        if (this.Type == PlayerType.Closed || this.Type == PlayerType.Open) return true;
        return false;
    }
    #region AIPlayersOnly
    public ForegroundObjectType AIPlayersOnly_GetNormalOrbitalCommandStationType( Planet Planet, MersenneTwister RandomToUse )
    {    //make this one pretty quick to bail out, because it's called a lot
        // The AI type's overriding command station applies only when one is set and the planet has
        // no adjacent human homeworld. Otherwise the choice falls to the planet's subcommander
        // type.
        if ( this.AITypeData.OverridingNonHomeCommandStationType != ForegroundObjectType.None && !Planet.GetHasAdjacentHumanHomeworld() )
            return this.AITypeData.OverridingNonHomeCommandStationType;

        // The lookup table is indexed by the integer value of the planet's SubcommanderType, so
        // its order must match that enum. The subtype then picks the station type, possibly using
        // the supplied random generator.
        AISubcommanderTypeData subtype = AISubcommanderTypeData.Lookup[(int)Planet.SubcommanderType];
        return subtype.GetCommandStationType(Planet, RandomToUse);
    }
    public ForegroundObjectType AIPlayersOnly_GetHomeCommandStationType()
    {
        return this.AITypeData.HomeCommandStationType;
    }
    #endregion AIPlayerOnly
    /// <summary>
    /// Check to see, if this AI will show up in the alert list of the player, and with what approximation.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {   //We didn't want global alerts, particularly since wave times are computed at the individual player
        //  level -- but I think it's worth doing something like this, so long as it is properly accurate
        //  and informative.
        if ( this.Type == PlayerType.AI )
        {
            // The exo alert applies only to AI types with a positive exo multiplier, and only
            // while the AIMods option entry at index 7 is off.
            if ( this.AITypeData.UsesExoAttacksInsteadOfWavesWithThisMultiplier > Mat.Zero && !Game.Instance.Options.AIMods[7] )
            {   //so we're going to run through a basically miniaturized version of the standard
                //  Exo speed and time calcs, and do a "within next" message.
                FInt waveStrength = this.GetNormalWaveStrength(null);
                // When the accumulated strength already meets the wave strength, this is zero or
                // negative, so secondsNeeded is not positive and no alert is added.
                FInt strengthNeeded = waveStrength - this.AccumulatedStrengthForNextWave;
                FInt perSecondGainRate = this.GetNormalWaveStrengthGainedPerSecond();
                int secondsNeeded = 0;
                // A zero or negative gain rate leaves secondsNeeded at 0, which skips both the
                // division and the alert.
                if ( perSecondGainRate <= Mat.Zero )
                    secondsNeeded = 0;
                else
                    secondsNeeded = ( strengthNeeded / perSecondGainRate ).IntValue;
                // The warning window shrinks as difficulty rises. Difficulty 7 gives 90 + 3*30 =
                // 180 seconds, difficulty 10 gives 90, and difficulty 1 gives 360.
                int maximumSecondDifference = 90 + ( ( 10 - this.AIDifficulty ) * 30 ).IntValue;

                if ( secondsNeeded > 0 && secondsNeeded < maximumSecondDifference )
                {
                    // The message carries the AI number (Number - 7) and the remaining time
                    // formatted as minutes, and is located at the planet currently viewed locally.
                    AlertList.Add( new IncomingWaveInfo(
                        String.Format(Language.Current.GetValue("LaunchingExoGalacticWaveIn"), this.Number-7, Configuration.ToMinutesString(secondsNeeded)), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
                }
            }

            // The threat level is the number of times the reprisal minimum must double before it
            // reaches the available strength. For example, with 900 available and a 200 minimum,
            // 200, 400 and 800 are each below 900, giving level 3.
            if ( this.AISalvage > 0 )
            {    
                FInt availableStrength = this.GetAvailableStrengthForSalvageReprisal( null );
                FInt minStrength = this.GetReprisalWaveMinimumStrength( null );
                int level = 0;
                while ( availableStrength > minStrength )
                {
                    level++;
                    minStrength *= 2;
                }
                // Level 0 means the available strength does not exceed even the base minimum, so
                // no reprisal alert is shown.
                if ( level > 0 )
                {    //For now, this one doesn't have a location
                    // The delegate runs on mouseover and adds the localized reprisal tooltip line
                    // at normal priority.
                    AlertList.Add( new IncomingWaveInfo(
                        String.Format( Language.Current.GetValue( "ReprisalThreatLevel" ), this.Number - 7, level ), AlertsWindow.WARP_ME, (Planet)null, new ZenmevelControlMouseoverDelegate( delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "ReprisalThreatLevelTooltip" ), TooltipLinePriorityType.Normal ); } ) ) );
                }
            }
        }
    }
    /// <summary>
    /// Scans planets in list order, skipping obstacle planets, and returns the first
    /// experience-gaining unit owned by this player, or null when no such unit exists.
    /// </summary>
    public ForegroundObject GetChampionUnit()
    {
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            if ( planet.IsObstacle ) continue;
            for ( int u = 0; u < planet.FgExperienceGainingUnits.Count; u++ )
            {
                ForegroundObject unit = planet.FgExperienceGainingUnits[u];
                if ( unit.UnitData.PlayerNumber != this.Number ) continue;
                return unit;
            }
        }
        return null;
    }
    /// <summary>
    /// A bonus ship type must be unlocked and must not be corrupted; corruption overrides an
    /// unlock.
    /// </summary>
    public bool GetCanUseBonusType( ShipType shipType )
    {
        if ( !this.UnlockedBonusShipTypes.Contains( shipType ) ) return false;
        if ( this.CorruptedBonusShipTypes.Contains( shipType ) ) return false;
        return true;
    }
    /// <summary>
    /// The reprisal minimum is the base wave strength scaled by a fixed FromParts factor and then
    /// by the AI type's salvage multiplier. The log target is passed to the base-strength call so
    /// its steps are logged too.
    /// </summary>
    public FInt GetReprisalWaveMinimumStrength( ZenmevelCharacterBuffer LogTarget )
    {   
        FInt strength = this.GetBaseWaveStrength(LogTarget);
        strength *= FInt.FromParts( 1, 500 );
        strength *= this.AITypeData.SalvageMultiplier;
        return strength;
    }
    /// <summary>
    /// Starts from the base wave strength. For difficulty 7 and up it applies an entry-point
    /// multiplier that ramps in over the first two hours of game time, then the waiting-based
    /// multiplier, then a floor of 200 that quadratic AI types double per wave already sent. Each
    /// step is written to LogTarget when one is given.
    /// </summary>
    public FInt GetNormalWaveStrength( ZenmevelCharacterBuffer LogTarget )
    {
        FInt normalWaveStrength = GetBaseWaveStrength( LogTarget );

        //AIs with super high difficulty have to deal with the "entry point issue", where human 
        //players know a lot more about the entry points than they once did.
        if ( this.AIDifficulty >= 7 )
        {
            FInt entryPointMultiplier;
            // The multiplier depends on how many entry points were detected after the last wave
            // was announced. Counts 0 and 2 share one value, 1 has its own, and 3 or more use a
            // third.
            switch ( this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave )
            {
                case 0: entryPointMultiplier = FInt.FromParts( 1, 0000 ); break;
                case 1: entryPointMultiplier = FInt.FromParts( 2, 0000 ); break;
                case 2: entryPointMultiplier = FInt.FromParts( 1, 0000 ); break;
                default: entryPointMultiplier = FInt.FromParts( 0, 800 ); break;
            }
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine+"Because Diff >= 7 and entry_points = " ).Add( this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave ).Add( ", entryPointMultiplier = " ).Add( entryPointMultiplier.ReadableString );
            }

            // 120 minutes times 60 gives 7200 game seconds, the end of the ramp-in period.
            int numSecJustAfterEntryPointDropoff = 120 * 60;
            // Past 7200 seconds the multiplier chosen from the table is used unchanged.
            if ( Game.Instance.GameSecond > numSecJustAfterEntryPointDropoff )
            {   //if more than two hours of game have passed
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine+"Because game time > 2 hours, using full entryPointMultiplier" ); 
                }
            }
            else if ( Game.Instance.GameSecond <= 0 ) //special case for the very start of the game
            {
                // At game second zero or earlier the multiplier is one, so an early wave is not
                // changed by entry points.
                entryPointMultiplier = Mat.One;
                if( LogTarget!=null)
                {
                    LogTarget.Add( Environment.NewLine + "Because game time == zero, setting entryPointMultiplier to one"  );
                }
            }
            else
            {   //Otherwise interpolate between that value and 1
                // Blends linearly from one toward the table value. At 3600 seconds
                // percentageThrough is 0.5, so the multiplier is half of one plus half of the
                // table value.
                FInt percentageThrough = (FInt)Game.Instance.GameSecond / (FInt)numSecJustAfterEntryPointDropoff;
                FInt complement = Mat.One - percentageThrough;
                entryPointMultiplier = ( Mat.One * complement + entryPointMultiplier * percentageThrough );
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine + "Because game time < 2 hours (" ).Add( Game.Instance.GameSecond ).Add( " seconds), using interpolation between non-modified and entry-point-modified range" ).Add( ", entryPointMultiplier = " ).Add( entryPointMultiplier.ReadableString );
                }
            }

            normalWaveStrength *= entryPointMultiplier; 
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine + "normalWaveStrength *= entryPointMultiplier = " ).Add( normalWaveStrength.ReadableString );
            }
        }

        // Applies to every difficulty, after any entry-point scaling and before the minimum floor.
        normalWaveStrength *= this.WaitingBasedMultiplierForNextNormalWave;
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine + "normalWaveStrength *= this.WaitingBasedMultiplierForNextNormalWave = " ).Add( normalWaveStrength.ReadableString );
        }

        int minimumStrength = 200;
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine + "minimumStrength = " ).Add( minimumStrength );
        }
        if ( this.AITypeData.DoesQuadraticWaves && this.TotalNormalWavesSentThusFar > 0 )
        {
            int quadraticMultiplier = 1;
            // Doubles once per wave sent, but stops as soon as the multiplier exceeds 500000. For
            // example, 3 waves give 8 and a 1600 floor, while 20 waves stop at 524288, which is
            // then clamped to 500000.
            for(int i = 0; i < this.TotalNormalWavesSentThusFar && quadraticMultiplier <= 500000; i++)
                quadraticMultiplier *= 2;

            // Clamping inside int keeps minimumStrength at most 200 * 500000 = 100,000,000, which
            // fits in an int; the doubling loop stops once past the clamp, so it cannot overflow.
            if ( quadraticMultiplier > 500000 )
                quadraticMultiplier = 500000;
            minimumStrength *= quadraticMultiplier;

            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine + "since AI is quadratic and TotalNormalWavesSentThusFar = " ).Add( this.TotalNormalWavesSentThusFar )
                    .Add( ", quadraticMultiplier = Min(500000,2^TotalNormalWavesSentThusFar) = " ).Add( quadraticMultiplier )
                    .Add( Environment.NewLine + "minimumStrength *= quadraticMultiplier = " ).Add( minimumStrength );
            }
        }
        // The floor is applied last, so it overrides every multiplier above. For example, a
        // computed strength of 150 for a non-quadratic AI becomes 200.
        if ( normalWaveStrength < minimumStrength )
        {
            normalWaveStrength = (FInt)minimumStrength;
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine + "normalWaveStrength = Max(minimumStrength,normalWaveStrength) = " ).Add( normalWaveStrength.ReadableString );
            }
        }
        return normalWaveStrength;
    }
}
