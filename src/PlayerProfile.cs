/*
 * Holds one player's saved profile: name, colour, the best game result per map seed, achievement
 * times and a lobby flag. LogGameResult decides which result to keep for each seed.
 * WriteStateToStringBuilder and DeserializeFromString convert the profile to and from a
 * '°'-separated string, nesting each result's own '³' text inside it. The private constructor
 * exists for DeserializeFromString, which fills the fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerProfile
{
    public string PlayerName = "";
    public Color PreferredColor = ColorMath.Blue;
    public Dictionary<int, PlayerGameResult> BestMapResults = new Dictionary<int, PlayerGameResult>();
    public Dictionary<AchievementType, DateTime> CompletedAchievements = new Dictionary<AchievementType, DateTime>();
    public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();
    public bool HasSeenLobbyWelcomeMessage = false;

    private PlayerProfile()
    {
    }

    public PlayerProfile(string PlayerName, Color PreferredColor)
    {
        this.PlayerName = PlayerName;
        this.PreferredColor = PreferredColor;
    }

    /// <summary>
    /// A first result for a seed is always stored, and a game-over result always beats one that is
    /// not. Between two results of the same kind, the newer one wins unless the stored one has a
    /// strictly higher AdjustedScore, so ties replace.
    /// </summary>
    public void LogGameResult(PlayerGameResult Result)
    {
        if ( BestMapResults.ContainsKey( Result.MapSeed ) )
        {
            PlayerGameResult Existing = BestMapResults[ Result.MapSeed ];
            if ( Existing.IsGameOver && !Result.IsGameOver )
                return; //retain the old one, and skip this result

            if ( Existing.IsGameOver || !Result.IsGameOver )
            { //either they are both game overs, or both not
                if ( Existing.AdjustedScore > Result.AdjustedScore )
                    return; //then this game is of lesser value than a previous one
            }
        }

        // record this result for the seed
        BestMapResults[Result.MapSeed] = Result;
    }

    public override string ToString()
    {
        // Marks the profile currently selected in the game settings, compared by reference, with
        // the localized Current label.
        return PlayerName + ( this == Game.Instance.GameSettings.CurrentProfile ? "    " + Language.Current.GetValue( "Current" ) : "" );
    }

    public void WriteStateToStringBuilder( StringBuilder Builder )
    {
        // Sections are separated by '°', entries by '±', and each key from its value by '²'; the
        // leading '0' is skipped on reading. Nested result text must avoid these characters, or
        // the splits in DeserializeFromString cut it.
        Builder.Append('0').Append('°');
        // The name is sanitized in place, so the field changes too.
        PlayerName = Configuration.GetSanitizedStringForStringBasedSerialization( PlayerName );
        Builder.Append( PlayerName ).Append('°');
        Builder.Append( ColorMath.SerializeToInt(PreferredColor).ToString() ).Append('°');

        bool first = true;
        foreach ( KeyValuePair<int, PlayerGameResult> kv in BestMapResults )
        {
            if ( first ) first = false;
            else Builder.Append('±');
            Builder.Append( kv.Key.ToString() + '²' );
            kv.Value.WriteStateToStringBuilder( Builder );
        }
        Builder.Append('°');

        first = true;
        foreach ( KeyValuePair<AchievementType, DateTime> kv in CompletedAchievements )
        {
            if ( first ) first = false;
            else Builder.Append( '±' );
            // Times are stored with DateTime.ToBinary and restored with FromBinary, which keeps
            // the DateTimeKind.
            Builder.Append( ( (int)kv.Key ).ToString() + '²' ).Append( kv.Value.ToBinary().ToString() );
        }
        Builder.Append('°');

        Builder.Append( Configuration.WriteBool( HasSeenLobbyWelcomeMessage ) );
    } 

    public static PlayerProfile DeserializeFromString(string SerializedString)
    {
        PlayerProfile result = new PlayerProfile();
        
        //[CLASS]°PlayerName°PreferredColor°BestMapResults°CompletedAchievements°has seen lobby
        string[] split = SerializedString.Split( '°' );
        result.PlayerName = split[ 1 ];
        result.PreferredColor = ColorMath.DeserializeFromInt( Convert.ToInt32( split[ 2 ] ) );

        int id;
        PlayerGameResult result2;
        // An empty section means no entries; Dictionary.Add throws if a key appears twice.
        if ( split[3].Trim().Length > 0 )
        {
            string[] split2 = split[ 3 ].Split( '±' );
            foreach ( string text in split2 )
            {
                string[] split3 = text.Split( '²' );
                id = Convert.ToInt32( split3[ 0 ] );
                result2 = PlayerGameResult.DeserializeFromString( split3[ 1 ] );
                result.BestMapResults.Add( id, result2 );
            }
        }

        AchievementType AT;
        DateTime time;
        if ( split[ 4 ].Trim().Length > 0 )
        {
            string[] split2 = split[ 4 ].Split( '±' );
            foreach ( string text in split2 )
            {
                string[] split3 = text.Split( '²' );
                AT = (AchievementType)Convert.ToInt32( split3[ 0 ] );
                time = DateTime.FromBinary( Convert.ToInt64( split3[ 1 ] ) );
                result.CompletedAchievements.Add( AT, time );
            }
        }


        // A string with only five sections leaves the flag at false.
        if ( split.Length > 5 ) result.HasSeenLobbyWelcomeMessage = Configuration.ReadBool( split[ 5 ] );

        return result;
    }

    public bool GetShouldShowLobbyWelcomeMessage()
    {
        // Any logged result counts here, won or not, since LogGameResult stores results regardless
        // of IsVictory.
        if ( this.BestMapResults.Count > 0 ) return false; //never show if there are recorded victories

        //otherwise, basically never show to the same person twice
        return !this.HasSeenLobbyWelcomeMessage;
    }
}
