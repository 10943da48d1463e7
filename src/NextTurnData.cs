using System;
using System.Collections.Generic;

/// <summary>
/// One turn as sent by the host: "turn|second|seed|commands|fullrun|cycles|speed|addednetwork",
/// where commands is the (optionally compressed) list of command state strings, one per line.
/// Every peer runs the turn from these values alone, which keeps them in lockstep.
/// </summary>
public class NextTurnData
{
    public readonly int Turn;
    public readonly int GameSecond;
    /// <summary>
    /// Seed the simulation random source is reset to for this turn.
    /// </summary>
    public readonly int NextRandom;
    public readonly List<GameCommand> TurnCommands = new List<GameCommand>();
    /// <summary>
    /// False while the game is paused in turn-based-friendly mode, so only a partial turn runs.
    /// </summary>
    public readonly bool DoFullRun;
    public readonly int CyclesPerTurn;
    public readonly int GameSpeed;
    public readonly int AddedNetwork;

    public NextTurnData( string Message )
    {
        string[] parts = Message.Split( new char[] { '|' } );
        // The commands field sits between three leading and four trailing fields; reading the
        // ends by position keeps any '|' inside the commands from shifting the others.
        int last = parts.Length - 1;
        this.Turn = Convert.ToInt32( parts[0] );
        this.GameSecond = Convert.ToInt32( parts[1] );
        this.NextRandom = Convert.ToInt32( parts[2] );
        this.DoFullRun = Convert.ToBoolean( parts[last - 3] );
        this.CyclesPerTurn = Convert.ToInt32( parts[last - 2] );
        this.GameSpeed = Convert.ToInt32( parts[last - 1] );
        this.AddedNetwork = Convert.ToInt32( parts[last] );

        string commands = string.Join( "|", parts, 3, last - 3 - 3 );
        if ( commands.Length == 0 )
            return;
        commands = Compressor.DecompressStringGZip( commands, true );
        string[] lines = commands.Split( new char[] { '\n' } );
        for ( int i = 0; i < lines.Length; i++ )
        {
            if ( lines[i].Trim().Length == 0 )
                continue;
            GameCommand command = GameCommand.CreateFromStateString( lines[i] );
            if ( command.Type != GameCommandType.None )
                this.TurnCommands.Add( command );
        }
    }
}
