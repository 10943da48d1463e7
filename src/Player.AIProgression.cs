using System;
using UnityEngine;

public partial class Player
{
    #region Teams
    /// <summary>
    /// Player numbers below 8 are the human team (0) and the others the AI team (1). With
    /// SeparateNeutrals, a negative number (an unowned planet) gives 2, the neutral side, instead
    /// of the human team. Without it the result is always a valid TeamUnits index.
    /// </summary>
    public static int PlayerToTeam( int PlayerNumber, bool SeparateNeutrals = false )
    {
        if ( SeparateNeutrals && PlayerNumber < 0 )
            return 2;
        if ( PlayerNumber < 8 )
            return 0;
        return 1;
    }

    /// <summary>
    /// Negative player numbers are never allied with anyone, not even themselves.
    /// </summary>
    public static bool AreSameTeam( int PlayerNumber1, int PlayerNumber2 )
    {
        if ( PlayerNumber1 < 0 || PlayerNumber2 < 0 )
            return false;
        if ( PlayerNumber1 == PlayerNumber2 )
            return true;
        return ( PlayerNumber1 < 8 ) == ( PlayerNumber2 < 8 );
    }
    #endregion

    #region Difficulty and handicap
    /// <summary>
    /// Positive handicap scales by 1 percent per point, so 50 gives 1.5. Negative handicap scales
    /// by 1/325 per point, so -100 gives about 0.69, with a floor at the smallest fraction.
    /// Defender campaigns add 200 points first when allowed.
    /// </summary>
    public FInt GetHandicapMultiplier( bool AllowForDefenderModeInflation )
    {
        int effectiveHandicap = this.HandicapInteger;
        if ( AllowForDefenderModeInflation && Game.Instance.Options.Campaign.IsDefender )
            effectiveHandicap += 200;

        if ( effectiveHandicap == 0 )
            return Mat.One;
        if ( effectiveHandicap > 0 )
            return Mat.One + ( (FInt)effectiveHandicap ) / 100;

        FInt multiplier = Mat.One + ( (FInt)effectiveHandicap ) / 325;
        if ( multiplier.RawValue < 4096 )
            return FInt.FromParts( 0, 1 );
        return multiplier;
    }

    /// <summary>
    /// The difficulty the startup placement of AI defenses works from: the chosen difficulty
    /// scaled by the handicap.
    /// </summary>
    public FInt StartupEffectiveAIDifficulty
    {
        get { return this.AIDifficulty * this.GetHandicapMultiplier( false ); }
    }
    #endregion

    #region AI progression
    /// <summary>
    /// All AI progression ever gained, before reductions.
    /// </summary>
    public int AIProgressionLevelTotal
    {
        get { return this.aIProgressionLevelTotal; }
        set { this.aIProgressionLevelTotal = value; }
    }

    /// <summary>
    /// The effective AIP never drops below this, however large the reductions; it is the raised
    /// floor, capped at MAX_AI_PROGRESS_FLOOR.
    /// </summary>
    public int AIProgressionLevelFloor
    {
        get
        {
            int floor = this.extraAIPFloor;
            if ( floor > MAX_AI_PROGRESS_FLOOR )
                floor = MAX_AI_PROGRESS_FLOOR;
            if ( floor < 0 )
                floor = 0;
            return floor;
        }
    }

    /// <summary>
    /// Total minus reductions, raised to the floor. Example: total 200, reduction 150, floor 80
    /// gives 80.
    /// </summary>
    public int AIProgressionLevelEffective
    {
        get
        {
            int effective = this.aIProgressionLevelTotal - this.NegativeAIProgressionOffset;
            int floor = this.AIProgressionLevelFloor;
            if ( effective < floor )
                effective = floor;
            return effective;
        }
    }

    /// <summary>
    /// 1 plus one level for each of the thresholds 2 to 4 that the effective AIP has reached.
    /// </summary>
    public int AITechLevel
    {
        get
        {
            int effective = this.AIProgressionLevelEffective;
            int techLevel = 1;
            for ( int level = 2; level <= 4; level++ )
            {
                if ( effective < this.GetAIPThresholdForTechLevel( level ) )
                    break;
                techLevel = level;
            }
            return techLevel;
        }
    }

    /// <summary>
    /// Higher difficulty lowers the threshold by 10 per point, and each point above 9 removes
    /// another 200, clamped at 0. For example, difficulty 10 at tech level 3 gives 800 - 100 - 200
    /// = 500. Tech levels other than 2 to 4 give 0.
    /// </summary>
    public int GetAIPThresholdForTechLevel( int TechLevel )
    {
        return AIPlayer.GetAIPThresholdForTechLevel( this.AIDifficulty, TechLevel );
    }

    /// <summary>
    /// AI progression is shared: every player's total moves by Amount (never below zero), and the
    /// change is announced with its cause.
    /// </summary>
    public static void IncrementAIProgression( int Amount, string Description )
    {
        if ( Amount == 0 )
            return;
        Player[] players = Game.Instance.players;
        for ( int i = 0; i < players.Length; i++ )
        {
            Player player = players[i];
            player.aIProgressionLevelTotal += Amount;
            if ( player.aIProgressionLevelTotal < 0 )
                player.aIProgressionLevelTotal = 0;
        }
        AddAIProgressionAlert( Amount, Game.Instance.GameSecond, Description );
    }

    /// <summary>
    /// Raises every player's AIP floor by Amount, up to MAX_AI_PROGRESS_FLOOR, and announces it.
    /// </summary>
    public static void IncrementAIPFloor( int Amount, string Description )
    {
        if ( Amount <= 0 )
            return;
        Player[] players = Game.Instance.players;
        for ( int i = 0; i < players.Length; i++ )
        {
            Player player = players[i];
            player.extraAIPFloor += Amount;
            if ( player.extraAIPFloor > MAX_AI_PROGRESS_FLOOR )
                player.extraAIPFloor = MAX_AI_PROGRESS_FLOOR;
        }
        AddGeneralTextAlert( Language.Current.GetValue( "AIPFloor" ) + " +" + Amount + " (" + Description + ")", ColorMath.LightRed );
    }

    /// <summary>
    /// The timed AIP increase chosen in the lobby: applied once for everyone, and every player's
    /// timer restarts from now.
    /// </summary>
    public static void ProcessAutoAIProgressionIncrement( int Amount )
    {
        Player[] players = Game.Instance.players;
        for ( int i = 0; i < players.Length; i++ )
            players[i].LastAutoAIProgressIncrementGameSecond = Game.Instance.GameSecond;
        IncrementAIProgression( Amount, Language.Current.GetValue( "AIPChangeDescription_AutoProgress" ) );
    }

    /// <summary>
    /// Tells the local player about a change of AI progression: when it happened, by how much
    /// (increases in red, reductions in green) and why.
    /// </summary>
    public static void AddAIProgressionAlert( int Amount, int GameSecond, string Description )
    {
        string text = Configuration.ToTimespanString( GameSecond ) + "  " + Language.Current.GetValue( "AIPEffective" ) + " "
            + ( Amount > 0 ? "+" : "" ) + Amount + " (" + Description + ")";
        AddGeneralTextAlert( text, Amount > 0 ? ColorMath.LightRed : ColorMath.LightGreen );
    }
    #endregion
}
