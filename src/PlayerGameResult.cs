/*
 * Captures one local player's outcome of a game as a flat record, computes a weighted score from
 * it, and converts it to and from a '³'-separated string. The public constructor reads the live
 * player list once. It sums the human side, picks up to two AI types and difficulties, averages
 * the handicaps on both sides, and derives the victory flag and kill ratios. AdjustedScore is
 * recomputed from the stored fields on every read, so it also works on a record rebuilt by
 * DeserializeFromString. That method's private constructor supplies an empty options object to
 * read into.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class PlayerGameResult
{
    public int MapSeed = 0;
    public CurrentOptions Options = null;
    public string PlayerNames = "";
    public int TotalTeamScore = 0;
    public int TotalPlayerScore = 0;
    public int TotalPlayers = 0;
    public int TotalGameTime = 0;
    public bool IsVictory = false;
    public bool IsGameOver = false;
    public AIType AIType1 = AIType.Fortress_Baron;
    public AIType AIType2 = AIType.Fortress_Baron;

    /// <summary>
    /// Average score per game second using integer division, floored at 1 once any time has passed;
    /// with zero or negative time the raw score is returned. For example, 60000 points over 3000
    /// seconds gives 20, and 500 over 3000 gives 1.
    /// </summary>
    public int PScoreOverTime
    {
        get
        {
            if ( TotalGameTime <= 0 ) return TotalPlayerScore;
            int result = TotalPlayerScore / TotalGameTime;
            if ( result < 1 ) result = 1;
            return result;
        }
    }

    /// <summary>
    /// Accumulates in an Int64 so the multipliers that follow can pass int range before the final
    /// clamp. Traced without cheats for a 3000-second victory scoring 60000 with a kill ratio of
    /// 1000: 20 * 10 = 200, the ratio multiplier of 20 gives 400, time adds 10 for 410, victory
    /// adds 300 for 710, and * 75 gives 53250 before the difficulty and option factors.
    /// </summary>
    public int AdjustedScore
    {
        get
        {
            Int64 result = PScoreOverTime * 10;

            int killRatioMult;
            if ( PlayerKillToLossRatio > 0 )
            {
                // The multiplier applies only above 10, which needs a ratio of at least 550, and
                // it counts in tenths. So 20 doubles the score, and the 400 cap allows at most 40
                // times.
                killRatioMult = PlayerKillToLossRatio / 50;
                if ( killRatioMult > 400 ) killRatioMult = 400; // cap for sanity
                if ( killRatioMult > 10 )
                {
                    result *= killRatioMult;
                    result /= 10;
                }
            }

            // One point per full five minutes, added only from two such units upward, which needs
            // at least 600 seconds; 3000 seconds gives 10.
            int timeMult = TotalGameTime / 60 / 5;
            if ( timeMult > 1 ) result += timeMult;
            if ( !Options.HasUsedCheats && IsVictory ) result += 300;

            if ( !Options.HasUsedCheats ) result *= 75; // this multiplier must be fixed, and is a tweak to how the score calculation was balanced based on actual gameplay experience
            else
            {
                // With cheats the score is divided by 1000 instead and floored at 1 at this step.
                result /= 1000;
                if ( result < 1 ) result = 1;
            }

            // Each difficulty multiplies by its whole-number part; when only one AI was seen,
            // AIDifficulty2 keeps its initial Mat.One value.
            result *= AIDifficulty1.IntValue;
            result *= AIDifficulty2.IntValue;

            //score altering options
            switch ( Options.FowType )
            {
                case FogOfWarType.None: result /= 4; break;
                case FogOfWarType.PlanetOwnershipAlwaysVisible: result /= 2; break;
                case FogOfWarType.Extra: result *= 2; break;
            }

            // Only one of these three mods applies, checked in this order; the minor-faction and
            // later mod adjustments below all stack with each other.
            if ( Options.AIMods[5] ) result /= 50; //much easier AI short route
            else if ( Options.AIMods[3] ) result /= 25; //easier AI short route
            else if ( Options.AIMods[2] ) result *= 25; //harder AI short route

            if ( Options.AIMinorFactions[12] >= 1 ) result /= 2;
            if ( Options.AIMinorFactions[18] >= 1 ) result /= 2;
            if ( Options.AIMinorFactions[15] >= 1 ) result /= 2;

            if ( Options.AIMods[4] ) result = result * 3 / 2; //non-fleeing AI
            if ( Options.AIMods[1] ) result = result * 7 / 6; //stronger AI ships
            

            // HandicapDiff is used through IntValue, so a positive difference below one whole unit
            // leaves the score unchanged.
            if ( HandicapDiff.IntValue > 0 ) result = result * 100 / HandicapDiff.IntValue; //if the player has a higher average handicap, they get less score
            else if ( HandicapDiff < 0 ) result = result * -HandicapDiff.IntValue / 100; //if the ai has a higher average handicap, the player gets a little more score

            // TotalGameTime holds the game second passed to the constructor, so 3600 is one hour.
            if ( TotalGameTime < 3600 )
            { // cap for victories won in under hour, so cheesing is less useful
                if ( result > 100000 ) result = 100000;
            }

            // The clamp runs last so the cast below cannot wrap a large positive total.
            if ( result > Int32.MaxValue ) return Int32.MaxValue;
            return (int)result;
        }
    }

    /// <summary>
    /// Filled by the constructor from the first AI and the last further AI in the player array;
    /// they are serialized by raw value.
    /// </summary>
    public FInt AIDifficulty1 = Mat.One;
    public FInt AIDifficulty2 = Mat.One;

    /// <summary>
    /// Average human handicap minus average AI handicap, as set by the constructor.
    /// </summary>
    public FInt HandicapDiff = Mat.Zero;

    public int PlayerKillToLossRatio = 0;
    public int TeamKillToLossRatio = 0;
    public int TotalPlayerKills = 0;
    public ForegroundObjectType MostBuiltPlayerShip = ForegroundObjectType.None;
    public int MostBuiltPlayerShipCount = 0;

    /// <summary>
    /// Used only by DeserializeFromString; it gives a fresh options object so ReadStateString has a
    /// target.
    /// </summary>
    private PlayerGameResult()
    {
        this.Options = new CurrentOptions();
    }

    /// <summary>
    /// Players must hold the local player at index LocalPlayer. TotalTeamScore and PlayerNames
    /// start from that player and grow with each other human player.
    /// </summary>
    public PlayerGameResult( int MapSeed, CurrentOptions InGameOptions, Player[] Players, int LocalPlayer, int GameSecond, bool IsGameOver )
    {
        this.MapSeed = MapSeed;
        this.Options = new CurrentOptions();
        //Needed for a serialize/deserialize loop, to avoid self-reference pointer errors
        StringBuilder Builder = new StringBuilder(3000);
        InGameOptions.CreateStateString( Builder );
        this.Options.ReadStateString( Builder.ToString(), false );

        Player player = Players[ LocalPlayer ];
        this.PlayerNames = player.Name;
        this.TotalGameTime = GameSecond;
        this.TotalPlayerScore = player.Score;
        this.TotalTeamScore = player.Score;

        this.PlayerKillToLossRatio = player.Stats.KillToLossRatio;

        //to check for lose
        bool AIsHaveStations = ( player.CommandStationsHome.Count == 0 && ( InGameOptions.Campaign.Type == CampaignType.Conquest || player.CommandStations.Count == 0 ) );

        this.TotalPlayerKills = player.Stats.TotalShipsKilled;
        foreach ( KeyValuePair<ForegroundObjectType, int> kv in player.Stats.ShipsBuilt )
        {
            // Only ship types with a '_Short' entry in the current language's ship list count. The
            // strict comparison keeps the first type met on ties and never picks a zero count.
            if ( !Language.CurrentShips.Contains( kv.Key + "_Short" ) ) continue;
            if ( kv.Value > MostBuiltPlayerShipCount )
            {
                this.MostBuiltPlayerShipCount = kv.Value;
                this.MostBuiltPlayerShip = kv.Key;
            }
        }

        FInt PlayerTeamScore = player.HandicapInteger;
        this.TotalPlayers = 1;

        FInt AITeamScore = Mat.Zero;
        int AIteamNumberCount = 0;

        int PlayerTeamKills = player.Stats.TotalShipsKilled;
        int PlayerTeamLosses = player.Stats.TotalShipsLost;

        bool IsFirstAI = true;

        foreach ( Player P in Players )
        {
            // The local player, already counted above, is skipped by comparing Number with the
            // same index used to pick it.
            if ( P.Number == LocalPlayer ) continue;

            if ( P.Type == PlayerType.Player )
            {
                PlayerTeamScore += P.HandicapInteger;
                this.TotalPlayers++;
                PlayerTeamKills += P.Stats.TotalShipsKilled;
                PlayerTeamLosses += P.Stats.TotalShipsLost;
                this.TotalTeamScore += P.Score;
                PlayerNames += ", " + P.Name;

                if ( P.CommandStationsHome.Count > 0 || ( InGameOptions.Campaign.Type != CampaignType.Conquest && P.CommandStations.Count > 0 ) ) AIsHaveStations = false;
            }
            else if ( P.Type == PlayerType.AI )
            {
                AITeamScore += P.HandicapInteger;
                AIteamNumberCount++;

                // The first AI fills the first slot, and every later AI overwrites the second, so
                // with three AIs the last one in the array ends up there. Only the first entry of
                // each AI's type list is kept.
                if ( IsFirstAI )
                {
                    IsFirstAI = false;
                    this.AIType1 = P.AITypeData.AITypes[ 0 ];
                    this.AIDifficulty1 = P.AIDifficulty;
                }
                else
                {
                    this.AIType2 = P.AITypeData.AITypes[ 0 ];
                    this.AIDifficulty2 = P.AIDifficulty;
                }                
            }
        }

        // TotalPlayers is at least 1, so this division is always defined. AI averaging is guarded
        // because there may be no AI, in which case AITeamScore stays zero. For humans at 100 and
        // 80 against one AI at 60, the averages are 90 and 60, and HandicapDiff is 30.
        PlayerTeamScore /= TotalPlayers;
        if ( AIteamNumberCount > 0 ) AITeamScore /= AIteamNumberCount;

        HandicapDiff = PlayerTeamScore - AITeamScore;

        // True when the local player holds a home command station (or, outside Conquest, any
        // command station), or when another human player passes the same test; otherwise false.
        this.IsVictory = !AIsHaveStations;

        this.IsGameOver = IsGameOver;

        // Team Kills Per Losses
        if ( PlayerTeamLosses == 0 ) TeamKillToLossRatio = 100; // cannot divide by zero
        else TeamKillToLossRatio = ((FInt)PlayerTeamKills / (FInt)PlayerTeamLosses * 100).IntValue;
    }

    /// <summary>
    /// Writes each field followed by '³' in a fixed order that DeserializeFromString reads back by
    /// position, so both methods must change together. MapSeed is written twice and read twice.
    /// PlayerNames is sanitized in place, so the field itself changes.
    /// </summary>
    public void WriteStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( Configuration.WriteBool( IsVictory ) ).Append('³');
        Builder.Append( Configuration.WriteBool( IsGameOver ) ).Append('³');
        Builder.Append( MapSeed.ToString() ).Append('³');

        Builder.Append( TotalTeamScore.ToString() ).Append('³');
        Builder.Append( TotalPlayerScore.ToString() ).Append('³');
        Builder.Append( TotalPlayers.ToString() ).Append('³');
        Builder.Append( TotalGameTime.ToString() ).Append('³');

        Builder.Append( PlayerKillToLossRatio.ToString() ).Append('³'); 
        Builder.Append( TeamKillToLossRatio.ToString() ).Append('³');   
        Builder.Append( TotalPlayerKills.ToString() ).Append('³');
        Builder.Append( MostBuiltPlayerShipCount.ToString() ).Append('³');

        Builder.Append( MapSeed.ToString() ).Append('³');
        PlayerNames = Configuration.GetSanitizedStringForStringBasedSerialization( PlayerNames );
        Builder.Append( PlayerNames ).Append('³');

        Builder.Append( ( (int)AIType1 ).ToString() ).Append('³');
        Builder.Append( ( (int)AIType2 ).ToString() ).Append('³');
        Builder.Append( ( (int)MostBuiltPlayerShip ).ToString() ).Append('³');
        Builder.Append( AIDifficulty1.RawValue.ToString() ).Append('³');
        Builder.Append( AIDifficulty2.RawValue.ToString() ).Append('³');
        Builder.Append( HandicapDiff.RawValue.ToString() ).Append('³');

        // The options state goes last with no trailing separator. The reader takes only the next
        // token, so this relies on the options text containing no '³'.
        this.Options.CreateStateString( Builder );
    }

    public static PlayerGameResult DeserializeFromString( string SerializedString )
    {
        PlayerGameResult result = new PlayerGameResult();

        // Fields are consumed with a running index; a missing or non-numeric field throws from the
        // array indexer or Convert.
        string[] split = SerializedString.Split( '³' );
        int i = 0;
        result.IsVictory = Configuration.ReadBool( split[ i++ ] );
        result.IsGameOver = Configuration.ReadBool( split[ i++ ] );
        result.MapSeed = Convert.ToInt32( split[ i++ ] );

        result.TotalTeamScore = Convert.ToInt32( split[ i++ ] );
        result.TotalPlayerScore = Convert.ToInt32( split[ i++ ] );
        result.TotalPlayers = Convert.ToInt32( split[ i++ ] );
        result.TotalGameTime = Convert.ToInt32( split[ i++ ] );

        result.PlayerKillToLossRatio = Convert.ToInt32( split[ i++ ] );
        result.TeamKillToLossRatio = Convert.ToInt32( split[ i++ ] );
        result.TotalPlayerKills = Convert.ToInt32( split[ i++ ] );
        result.MostBuiltPlayerShipCount = Convert.ToInt32( split[ i++ ] );

        // This second copy of MapSeed overwrites the first with the same written value.
        result.MapSeed = Convert.ToInt32( split[ i++ ] );

        result.PlayerNames = split[ i++ ];

        result.AIType1 = (AIType)Convert.ToInt32( split[ i++ ] );
        result.AIType2 = (AIType)Convert.ToInt32( split[ i++ ] );
        result.MostBuiltPlayerShip = (ForegroundObjectType)Convert.ToInt32( split[ i++ ] );
        // The difficulties and handicap are rebuilt from the raw values that
        // WriteStateToStringBuilder took from RawValue.
        result.AIDifficulty1 = FInt.Create( Convert.ToInt64( split[ i++ ] ), false );
        result.AIDifficulty2 = FInt.Create( Convert.ToInt64( split[ i++ ] ), false );
        result.HandicapDiff = FInt.Create( Convert.ToInt64( split[ i++ ] ), false );

        result.Options.ReadStateString( split[ i ], false );

        return result;
    }
}
