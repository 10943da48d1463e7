/*
 * Runs the multiplayer networking over Lidgren: a server wrapper that accepts clients and sends
 * them queued, optionally split messages, a client wrapper that connects, finds LAN hosts and
 * rebuilds split messages, and a loading window that shows queue and process progress. Both
 * wrappers are polled from a frame loop, through CheckServer and CheckClient, rather than driven
 * by callbacks. On the wire, each payload is one type byte followed by one string, and every send
 * uses the ReliableInOrder1 channel so pieces arrive in order. The server remembers each
 * connection's player number by looking at the outgoing assignment and reconnect messages it
 * sends. The window reads the counters the game keeps for remaining items.
 */
using Lidgren.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using System.Text;
using System.Threading;
using System.Linq;
using Steamworks;
using System.Xml.Schema;
using Ionic.Zip;

/// <summary>
/// Host-side singleton. StartServer only arms a retry counter; the real start, the reading of
/// incoming messages and the draining of per-connection queues all happen inside CheckServer, so
/// that method must be called every frame.
/// </summary>
public sealed class NetworkServerWrapper
{
    /// <summary>
    /// Start retry counter: -1 means not trying, 0 and up counts failed start attempts during the
    /// current try.
    /// </summary>
    private int TryingToStartAttemptNumber = -1;

    public static NetworkServerWrapper Instance = new NetworkServerWrapper();
    /// <summary>
    /// Shared across all server instances and pre-incremented per accepted client, so the first
    /// connection gets index 1 and indexes are not reused while the process runs.
    /// </summary>
    public static int ConnectionIndex = 0;//we should be reset just by appdomain relaunch at start of game

    /// <summary>
    /// Live connections in accept order; OnDataReceived and the send methods find entries here by
    /// connection, by player number or by index with a linear search.
    /// </summary>
    private List<NetConnectionData> connections = new List<NetConnectionData>();
    public NetConfiguration config;
    public NetServer server;
    public NetBuffer buffer;
    public byte[] discoveryBuffer = new byte[6000];
    public EndPoint lastDiscoveryEndpoint = null;

    /// <summary>
    /// Reused every frame by CheckServer so that disconnected entries can be gathered first and
    /// removed after the foreach over connections has finished.
    /// </summary>
    private List<NetConnectionData> ConnectionsToRemove = new List<NetConnectionData>();

    /// <summary>
    /// A message held in a connection's send queue: the type byte and string that StartSendingData
    /// later writes.
    /// </summary>
    private struct PlayerMessage
    {
        public NetworkMessageType Type;
        public string Message;

        public static PlayerMessage Create( NetworkMessageType Type, string Message )
        {
            PlayerMessage data = new PlayerMessage();
            data.Type = Type;
            data.Message = Message;
            return data;
        }
    }
    /// <summary>
    /// Per-client state: the Lidgren connection, the number handed out from ConnectionIndex, a FIFO
    /// of messages waiting to go out, and the player slot, which stays -1 until an assignment or
    /// reconnect message is sent to this client.
    /// </summary>
    private class NetConnectionData
    {
        public NetConnection Connection;
        public int ConnectionIndex = -1;
        public Queue<PlayerMessage> CachedMessages = new Queue<PlayerMessage>();

        public int PlayerNumber = -1;
        public string PlayerName = "";
    }

    #region Startup and shutdown
    /// <summary>
    /// Builds the shared configuration, falling back to an MTU of 1400 and port 32320 when game
    /// settings are not loaded yet, since the static Instance may be created before they are.
    /// </summary>
    public NetworkServerWrapper()
    {
        config = new NetConfiguration( "aiwar" );
        config.MaxConnections = 128;
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
        config.Port = Game.Instance.GameSettings == null ? 32320 : Game.Instance.GameSettings.NetworkPort;
    }

    /// <summary>
    /// Gives total bytes received and sent, followed by one Lidgren statistics string per
    /// connection. It returns an empty string when no server exists, and "ERROR" in place of any
    /// part that throws.
    /// </summary>
    public String GetPerformanceString()
    {
        try
        {
            if ( server == null )
                return "";
            String ToReturn = server.Statistics.BytesReceived.ToString() + "Bytes Rec, " + server.Statistics.BytesSent.ToString() + "Bytes Sent";
            foreach ( NetConnectionData data in connections )
            {
                ToReturn += ", ";
                try
                {
                    ToReturn += server.GetStatisticsString( data.Connection );
                }
                catch
                {
                    ToReturn += "ERROR";
                }
            }
            return ToReturn;
        }
        catch
        {
            return "ERROR";
        }
    }

    private Boolean isServerRunning = false;
    /// <summary>
    /// True only after at least one Start attempt has succeeded and yet not been turned off
    /// </summary>
    public Boolean IsServerRunning { get { return isServerRunning; } }
    /// <summary>
    /// Disconnects and removes clients one at a time from the front of the list, then shuts down
    /// and disposes the Lidgren server and drops it, so the next start builds a new one. Errors
    /// from Lidgren are ignored so that teardown always completes.
    /// </summary>
    public void ShutDown( Boolean IsClosingApplication = false )
    {
        while ( connections.Count > 0 )
        {
            try
            {
                connections[0].Connection.Disconnect( "", 0 );
            }
            catch { }
            if ( connections.Count > 0 ) // in case the Disconnect triggers a removal from the collection, then we'll be crashing
                connections.RemoveAt( 0 );
        }
        connections.Clear();
        isServerRunning = false;
        if ( server != null )
        {
            try
            {
                server.Shutdown( "" );
            }
            catch { }
            try
            {
                server.Dispose();
            }
            catch { }
            server = null;
        }
    }

    /// <summary>
    /// True from StartServer until a start succeeds or the retries are used up.
    /// </summary>
    public Boolean IsTryingToStart { get { return TryingToStartAttemptNumber >= 0; } }
    /// <summary>
    /// Only arms the counter; the first attempt runs on the next CheckServer call, and a second
    /// call during a try does nothing.
    /// </summary>
    public void StartServer()
    {
        if ( TryingToStartAttemptNumber >= 0 )
            return; //already in the middle of trying to start

        TryingToStartAttemptNumber = 0;
    }
    /// <summary>
    /// Makes one start attempt per CheckServer call. While a tutorial is active it returns without
    /// touching the counter, so it is tried again each frame until the tutorial ends.
    /// </summary>
    private void StartServerInternal()
    {
        if ( IsServerRunning )
            return;

        if ( Game.Instance.CurrentTutorial != null )
            return;

        try
        {
            // Clears any earlier server, so a new NetServer is always built from the current
            // config below.
            ShutDown( false );

            if ( server == null )
            {
                server = new NetServer( config );
                // Approval messages must be enabled so that CheckServer can see each new client
                // and register it.
                server.SetMessageTypeEnabled( NetMessageType.ConnectionApproval, true );
                buffer = server.CreateBuffer();
            }

            config.Port = Game.Instance.GameSettings.NetworkPort;
            config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;

            server.Start();

            isServerRunning = true;
            TryingToStartAttemptNumber = -1;
        }
        catch ( Exception e )
        {
            // Retry rule: each failure raises the counter, and the failure seen when the counter
            // is already above 3 ends the try. Traced from 0, failures move it 0→1→2→3→4, and the
            // fifth failure gives up, so five attempts at most, one per frame.
            ShutDown( false );

            if ( TryingToStartAttemptNumber > 3 )
            {
                TryingToStartAttemptNumber = -1;
                if ( e is NetException )
                {
                    NetException ne = (NetException)e;
                    // A port already in use gets a localized popup and skips the error file; any
                    // other failure on the last attempt is written to NetworkServerErrors.txt.
                    if ( ne.Message.Contains( "Only one usage of each socket address" ) ||
                        ne.Message.Contains( "already in use" ) )
                    {
                        ShutDown( false );
                        Game.Instance.ShowModelessPopup( Language.Current.GetValue( "err_HostInitT" ), Language.Current.GetValue( "err_HostInit1" ) );
                        return;
                    }
                }
                Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "Sever Start Error", e.ToString() );
            }
            else
                TryingToStartAttemptNumber++;
        }
    }
    #endregion

    #region Server frame cycle and events
    /// <summary>
    /// Per-frame server pump, in this order: run a pending start attempt and stop there; read every
    /// queued Lidgren message; drop disconnected clients; send at most one queued message per
    /// connection; then publish each player's outstanding message count for other threads to read.
    /// </summary>
    public void CheckServer()
    {
        if ( TryingToStartAttemptNumber >= 0 )
        {
            StartServerInternal();
            return;
        }

        if ( server == null ||
             !IsServerRunning )
            return;//nothing to do until has at least tried to start

        //Look for new connections and messages
        NetMessageType messageType;
        NetConnection messageSendingConnection;
        NetworkMessageType type;
        String message;
        // ReadMessage fills the shared buffer, so every case must read its data out of buffer
        // before the next loop pass overwrites it.
        while ( server.ReadMessage( buffer, out messageType, out messageSendingConnection ) )
        {
            switch ( messageType )
            {
                case NetMessageType.StatusChanged: break;
                case NetMessageType.ConnectionApproval:
                    {
                        try
                        {
                            // If approval throws, the client is disconnected and this call returns
                            // at once, leaving any other messages and the sweep below for the next
                            // frame.
                            messageSendingConnection.Approve();
                        }
                        catch
                        {
                            messageSendingConnection.Disconnect( "", 0 );
                            return;
                        }
                        OnClientConnect( messageSendingConnection );
                        break;
                    }
                case NetMessageType.DebugMessage: break;
                case NetMessageType.Data:
                    {
                        // Reads the wire format written by StartSendingData and by the client's
                        // SendMessageToServer: one type byte, then one string.
                        type = (NetworkMessageType)buffer.ReadByte();
                        message = buffer.ReadString();
                        OnDataReceived( type, message, messageSendingConnection );
                        break;
                    }
            }
        }

        //Look for connections that need to be closed or sent stuff
        ConnectionsToRemove.Clear();
        NetConnectionData data;
        foreach ( NetConnectionData connection in connections )
        {
            data = connection;
            if ( data.Connection.Status == NetConnectionStatus.Disconnected )
            {
                ConnectionsToRemove.Add( data );
                continue;
            }

            // Queued messages are sent one per frame. Caching is off here so the head goes out
            // directly instead of being queued again, and it is dequeued only when
            // StartSendingData returns true, so a message stays at the head while the client is
            // not connected.
            if ( data.CachedMessages.Count > 0 )
            {
                if ( StartSendingData( data, data.CachedMessages.Peek(), false, 1 ) )
                    data.CachedMessages.Dequeue();
            }
        }

        // Removal happens after the scan because KillConnection removes entries from connections.
        foreach ( NetConnectionData connection in ConnectionsToRemove )
        {
            data = connection;
            KillConnection( data );
        }

        //update things that get checked from other threads
        foreach ( NetConnectionData connection in connections )
        {
            data = connection;
            // Only connections with a valid slot report; the figure is the local queue plus
            // Lidgren's own unsent count. For example, 3 cached and 2 unsent gives 5.
            if ( data.PlayerNumber >= 0 &&
                 data.PlayerNumber < Game.Instance.players.Length )
                Game.Instance.players[data.PlayerNumber].OutstandingMessages = data.CachedMessages.Count + data.Connection.UnsentMessagesCount;
        }
    }
    /// <summary>
    /// Registers an approved client with the next connection index and queues a name-check request.
    /// Caching is allowed because the connection may not be in the Connected state yet, in which
    /// case the request waits in its queue for CheckServer.
    /// </summary>
    private void OnClientConnect( NetConnection sender )
    {
        try
        {
            NetConnectionData data = new NetConnectionData();
            connections.Add( data );
            data.Connection = sender;
            data.ConnectionIndex = ++ConnectionIndex;

            StartSendingData( data, PlayerMessage.Create( NetworkMessageType.C_LobbyPlayerNameCheck, "" ), true, 1 );
        }
        catch ( ObjectDisposedException )
        {
            // Errors are logged only while the server still counts as running, so failures caused
            // by a shutdown are not written.
            if ( IsServerRunning )
                Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "OnClientConnect ObjectDisposedException", "OnClientConnection: Socket has been closed" );
        }
        catch ( Exception e )
        {
            if ( IsServerRunning )
                Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "OnClientConnect Error", e.ToString() );
        }
    }
    /// <summary>
    /// Finds the sending connection's record and hands the message to the game with that
    /// connection's index and player slot, which may still be -1. Messages from a connection not in
    /// the list are dropped.
    /// </summary>
    private void OnDataReceived( NetworkMessageType Type, String Message, NetConnection Sender )
    {
        NetConnectionData data = null;
        foreach ( NetConnectionData connection in connections )
        {
            if ( connection.Connection == Sender )
            { data = connection; break; }
        }
        if ( data == null )
            return;//should never happen, but whatever

        try
        {
            DeliverMessageToServer( data.ConnectionIndex, data.PlayerNumber, Type, Message );
        }
        catch ( ObjectDisposedException )
        {
            KillConnection( data );
        }
        catch ( Exception e )
        {
            // A socket closed by the remote host or a null reference ends that client through
            // KillConnection instead of being logged; other errors are logged and the connection
            // is kept.
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if ( se.Message.Contains( "was forcibly closed by the remote host" ) )
                {
                    KillConnection( data );
                    return;
                }
            }
            else if ( e is System.NullReferenceException )
            {
                KillConnection( data );
                return;
            }
            Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "OnDataReceived Error", e.ToString() );
        }
    }
    /// <summary>
    /// Disconnects and forgets a client, then tells the game which slot and connection index went
    /// away. The Connection field is set to null so that any later StartSendingData for this record
    /// returns true and does nothing.
    /// </summary>
    private void KillConnection( NetConnectionData Connection )
    {
        if ( Connection.Connection != null )
        {
            try
            { Connection.Connection.Disconnect( "", 0 ); }
            catch { }
            Connection.Connection = null;
        }
        connections.Remove( Connection );
        Game.Instance.ServerHasDisconnectedClient( Connection.PlayerNumber, Connection.ConnectionIndex );
    }
    #endregion

    #region Sending data
    /// <summary>
    /// Sends one message, queues it, or splits it. It returns true when the message no longer needs
    /// to stay at the head of the queue, either sent, queued or discarded, and false when the
    /// client is not connected or sending failed. A null connection or a None type returns true so
    /// that a queue head of that kind is dropped.
    /// </summary>
    private Boolean StartSendingData( NetConnectionData Connection, PlayerMessage pMessage, Boolean AllowCaching, int SplitIntoParts )
    {
        if ( Connection.Connection == null ||
             pMessage.Type == NetworkMessageType.None )
            return true;//just remove it

        if ( Connection.Connection.Status != NetConnectionStatus.Connected )
        {
            // Without caching the message is dropped here, and the false return keeps a caller's
            // queue head in place.
            if ( AllowCaching )
                Connection.CachedMessages.Enqueue( pMessage );
            return false;
        }

        try
        {
            //see if we got the assignment message; if so, process it
            if ( pMessage.Type == NetworkMessageType.C_LobbyPlayerNumberAssigned )
            {
                String[] split = pMessage.Message.Split( '|' );
                int assignedPlayerNumber = Convert.ToInt32( split[0] );
                Connection.PlayerNumber = assignedPlayerNumber;
            }
            else if ( pMessage.Type == NetworkMessageType.C_ReconnectPlayer )
            {
                // A reconnect to a slot already held by any connection, this one included, is
                // changed into a game-full message with the localized "InProgress" text, so the
                // same slot is never held by two connections.
                String[] split = pMessage.Message.Split( '|' );
                int selectedPlayerNumber = Convert.ToInt32( split[0] );
                Boolean rejectedBecauseAlreadyDuplicate = false;
                foreach ( NetConnectionData data in connections )
                {
                    if ( data.PlayerNumber == selectedPlayerNumber )
                    {
                        rejectedBecauseAlreadyDuplicate = true;
                        break;
                    }
                }
                if ( rejectedBecauseAlreadyDuplicate )
                    pMessage = PlayerMessage.Create( NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue( "InProgress" ) );
                else
                    Connection.PlayerNumber = selectedPlayerNumber;
            }

            int online = 0;
            if ( SplitIntoParts > 1 )
            {
                // Piece size is length divided by parts; the part count is lowered until pieces
                // hold at least 5 characters. For example, length 12 with 4 parts gives 3, then 3
                // parts gives 4, then 2 parts gives 6, so two pieces of 6. Length 8 with 3 parts
                // falls to 1 part and is sent whole.
                online = pMessage.Message.Length / SplitIntoParts;
                while ( online < 5 &&
                     SplitIntoParts > 1 )
                {
                    --SplitIntoParts;
                    online = pMessage.Message.Length / SplitIntoParts;
                }
                //whatever the final part count generated was was used to get odd-number based online strings, so fix that here
                online = pMessage.Message.Length / SplitIntoParts;
                if ( SplitIntoParts < 1 ||
                     online < 5 )
                    SplitIntoParts = 1;
            }

            if ( SplitIntoParts <= 1 ||
                 online < 5 ) //is there even enough data to be worth splitting?  otherwise just shove em together
            {
                // While earlier messages are still queued, a new message joins the end of the
                // queue so the client receives everything in order.
                if ( AllowCaching && Connection.CachedMessages.Count > 0 )
                    Connection.CachedMessages.Enqueue( pMessage );
                else
                {
                    NetBuffer outMessage = server.CreateBuffer();

                    outMessage.Write( (byte)pMessage.Type );
                    outMessage.Write( pMessage.Message );

                    server.SendMessage( outMessage, Connection.Connection, NetChannel.ReliableInOrder1 );
                }
            }
            else
            {
                // The piece count is recomputed from the piece size, and the last piece takes
                // whatever is left. For example, length 23 with 4 parts gives size 5 and four
                // pieces: three of 5 characters and a last one of 8.
                String[] lines = new String[pMessage.Message.Length / online];
                int IntraMessageIndex = 0;
                for ( int i = 0; i < lines.Length; i++ )
                {
                    if ( i == lines.Length - 1 )
                    {
                        //end of the string
                        lines[i] = pMessage.Message.Substring( IntraMessageIndex );
                        break;
                    }
                    else
                        lines[i] = pMessage.Message.Substring( IntraMessageIndex, online );
                    IntraMessageIndex += online;
                }

                // Pieces go out at once only when the setting allows it and nothing is already
                // queued; otherwise each piece joins the queue and CheckServer sends one per
                // frame.
                if ( Game.Instance.GameSettings.SkipBatchNetworkSending &&
                     Connection.CachedMessages.Count == 0 )
                {
                    foreach ( string message in lines )
                    {
                        // Empty pieces are skipped, since they carry no data for the client to
                        // append.
                        if ( message == null || message == "" )
                            continue;
                        NetBuffer outMessage = server.CreateBuffer();
                        outMessage.Write( (byte)pMessage.Type );
                        outMessage.Write( message );
                        server.SendMessage( outMessage, Connection.Connection, NetChannel.ReliableInOrder1 );

                        Thread.Sleep( 3 ); //wait a split second in case the client is kind of slow on Lidgren configurations
                    }
                }
                else
                {
                    foreach ( string message in lines )
                    {
                        if ( message == null || message == "" )
                            continue;
                        Connection.CachedMessages.Enqueue( PlayerMessage.Create( pMessage.Type, message ) );
                    }
                }
            }

            return true;
        }
        catch ( Exception e )
        {
            // The same failure handling as OnDataReceived: a remote close or null reference kills
            // the connection, and everything else is logged. Every failure returns false.
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if ( se.Message.Contains( "was forcibly closed by the remote host" ) )
                {
                    KillConnection( Connection );
                    return false;
                }
            }
            else if ( e is System.NullReferenceException )
            {
                KillConnection( Connection );
                return false;
            }
            Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "StartSendingData Error", e.ToString() );
        }
        return false;
    }
    #endregion

    #region Game code interface
    /// <summary>
    /// Hands a client message to the game. A disposed object during that hand-off is ignored.
    /// </summary>
    public void DeliverMessageToServer( int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, String Message )
    {
        try
        {
            Game.Instance.ServerReceivingData( ConnectionIndex, FromPlayerNumber, Type, Message );
        }
        catch ( ObjectDisposedException ) { }
    }
    /// <summary>
    /// Writes a line header into a batch being built: a newline before each entry except the first,
    /// then the type's byte value in decimal and '|'. A type with byte value 7 adds "7|".
    /// </summary>
    public void AppendMessageHeader( StringBuilder Builder, NetworkMessageType Type )
    {
        if ( Builder.Length > 0 )
            Builder.Append( '\n' );
        Builder.Append( (int)(byte)Type ).Append( '|' );
    }
    public void SendGlobalMessage( Boolean SendDirectlyToSelf, NetworkMessageType Type, String Message )
    {
        SendGlobalMessage( SendDirectlyToSelf, Type, Message, 1 );
    }
    /// <summary>
    /// Sends to every client that has a player slot. Connections still waiting for a slot are
    /// skipped, because they have not been assigned to a player yet. The local copy is taken
    /// because sending can remove connections from the list. SendDirectlyToSelf also delivers the
    /// message to the local client, even when the server is not running.
    /// </summary>
    public void SendGlobalMessage( Boolean SendDirectlyToSelf, NetworkMessageType Type, String Message, int SplitIntoParts )
    {
        //Send the message to all clients
        if ( IsServerRunning )
        {
            //I'm copying it because connections will be moved around as we send these messages, which will crash us mid-iteration
            List<NetConnectionData> MyCopy = new List<NetConnectionData>();
            NetConnectionData data;
            foreach ( NetConnectionData connection in connections )
            {
                data = connection;
                MyCopy.Add( data );
            }

            foreach ( NetConnectionData connection in MyCopy )
            {
                data = connection;
                if ( data.PlayerNumber < 0 )
                    continue; //don't bother sending past state on since this connection is new
                StartSendingData( data, PlayerMessage.Create( Type, Message ), true, SplitIntoParts );
            }
        }

        if ( SendDirectlyToSelf )
            Game.Instance.ClientReceivingData( Type, Message );
    }
    public void SendPerPlayerMessage( Boolean SendDirectlyToSelf, NetworkMessageType Type, String Message, int PlayerNumber )
    {
        SendPerPlayerMessage( SendDirectlyToSelf, Type, Message, PlayerNumber, 1 );
    }
    /// <summary>
    /// Ignores slots that are out of range or not of type PlayerType.Player. When the slot belongs
    /// to this process, the message goes straight to the local client, and only if
    /// SendDirectlyToSelf is set; otherwise it goes to the first connection holding that slot.
    /// </summary>
    public void SendPerPlayerMessage( Boolean SendDirectlyToSelf, NetworkMessageType Type, String Message, int PlayerNumber, int SplitIntoParts )
    {
        if ( PlayerNumber < 0 || PlayerNumber >= Game.Instance.players.Length )
            return;
        if ( Game.Instance.players[PlayerNumber].Type != PlayerType.Player )
            return;

        if ( PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) )//talking to self on this client is just the same as local client requiring data
        {
            if ( SendDirectlyToSelf )
                Game.Instance.ClientReceivingData( Type, Message );
        }
        else
        {
            if ( IsServerRunning )
            {
                foreach ( NetConnectionData connection in connections )
                {
                    if ( connection.PlayerNumber == PlayerNumber )
                    {
                        StartSendingData( connection, PlayerMessage.Create( Type, Message ), true, SplitIntoParts );
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Targets a connection by the index it was given at accept time, which is useful before a
    /// player slot is known. It always sends in one piece.
    /// </summary>
    public void SendPerConnectionIndexMessage( Boolean SendDirectlyToSelf, NetworkMessageType Type, String Message, int ConnectionIndex )
    {
        if ( IsServerRunning )
        {
            foreach ( NetConnectionData connection in connections )
            {
                if ( connection.ConnectionIndex == ConnectionIndex )
                {
                    StartSendingData( connection, PlayerMessage.Create( Type, Message ), true, 1 );
                    break;
                }
            }
        }
    }
    #endregion
}
/// <summary>
/// Client-side singleton. CheckClient must be polled each frame; it reads incoming data and
/// discovery replies, ends a connection after 10 seconds of being disconnected, and reports the
/// progress of a large incoming message both on screen and to the server.
/// </summary>
public sealed class NetworkClientWrapper
{
    public static NetworkClientWrapper Instance = new NetworkClientWrapper();
    /// <summary>
    /// Reassembly state for a message that arrives in pieces. While workingExpectedMessageLength is
    /// positive, incoming strings are appended to workingMessageData until its length reaches that
    /// figure. Within this class the length is only ever reset to zero.
    /// </summary>
    public NetworkMessageType workingMessageType = NetworkMessageType.None;
    public String workingMessageData = "";
    public int workingExpectedMessageLength = 0;
    public String workingExpectedMessageLabelText = "";

    public NetConfiguration config;
    public NetClient client;
    public NetBuffer buffer;
    public DateTime discoveryStartTime;

    private Boolean isClientRunning = false;
    private String lastServer = "";
    /// <summary>
    /// Elapsed time of the last discovery label color change, used to pace the flashing to about
    /// every 200 ms.
    /// </summary>
    private int lastColorTotalMilliseconds = 0;
    public bool IsDiscovering = false;
    /// <summary>
    /// Kind of a pseudonym for "trying to connect", although this is just a flag that will occur long before we
    /// even have a "timeout process" for connecting as a client.  We're kind of half managing this whole thing
    /// in multiple places which is embarrassing.  I apologize.
    /// </summary>
    public bool IsDisconnectedAndNotDiscovering = false;
    /// <summary>
    /// Time the client was first seen disconnected and not discovering; CheckClient measures the 10
    /// second timeout from it.
    /// </summary>
    public DateTime disconnectedAndNotDiscoveringStartTime = DateTime.Now;

    #region Startup and shutdown
    /// <summary>
    /// The client is built at once so discovery can use it. ConnectClient replaces it for every new
    /// connection.
    /// </summary>
    public NetworkClientWrapper()
    {
        config = new NetConfiguration( "aiwar" );
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;

        client = new NetClient( config );
        buffer = client.CreateBuffer();
    }
    /// <summary>
    /// Reports total bytes, then statistics for the connection to LastServer on the configured
    /// port. "ERROR" is added when that lookup fails, for example when LastServer is empty and
    /// cannot be parsed.
    /// </summary>
    public String GetPerformanceString()
    {
        try
        {
            if ( client == null )
                return "";
            String ToReturn = client.Statistics.BytesReceived.ToString() + "Bytes Rec, " + client.Statistics.BytesSent.ToString() + "Bytes Sent, ";
            try
            {
                ToReturn += client.GetStatisticsString( client.GetConnection( new IPEndPoint( IPAddress.Parse( LastServer ), Game.Instance.GameSettings.NetworkPort ) ) );
            }
            catch
            {
                ToReturn += "ERROR";
            }
            return ToReturn;
        }
        catch
        {
            return "ERROR";
        }
    }
    /// <summary>
    /// True only after at least one Connect attempt has succeeded and yet not been turned off
    /// </summary>
    public  Boolean IsClientRunning { get { return isClientRunning; } }

    public String LastServer { get { return lastServer; } set { lastServer = value; } }

    /// <summary>
    /// Clears the found-hosts list and sends a LAN discovery request on the game port. Replies are
    /// then handled in CheckClient, and DiscoveryStatusCheck ends the search after 5 seconds.
    /// </summary>
    public void StartServerDiscovery()
    {
        if ( IsDiscovering )
            return;

        IsDiscovering = true;
        FindLANGameWindow.Instance.FoundHostsButtonSet.ClearItems();
        discoveryStartTime = DateTime.Now;
        client.DiscoverLocalServers( Game.Instance.GameSettings.NetworkPort, 1, 5 ); // 5 second timeout
    }
    public void DiscoveryStatusCheck()
    {
        if ( !IsDiscovering )
            return;

        TimeSpan span = ( DateTime.Now - discoveryStartTime );
        if ( span.TotalSeconds > 5 )
        {
            FindLANGameWindow.Instance.StopDiscovery();
            return;
        }

        // When a new search starts, the elapsed time is smaller than the stored value, so the
        // stored value is reset. For example, a previous search that stopped at 4900 ms and a new
        // one now at 30 ms give a stored 30 and the next color change after 230 ms.
        if ( lastColorTotalMilliseconds > span.TotalMilliseconds )
            lastColorTotalMilliseconds = (int)span.TotalMilliseconds;
        if ( span.TotalMilliseconds - lastColorTotalMilliseconds > 200 )
        {
            FindLANGameWindow.Instance.UpdateMessageColor();
            lastColorTotalMilliseconds = (int)span.TotalMilliseconds;
        }
    }
    /// <summary>
    /// Shows the address of a replying host. Parse errors are ignored so one bad reply does not
    /// stop the search.
    /// </summary>
    private void OnDiscoveryDataReceived()
    {
        if ( !IsDiscovering )
            return;

        try
        {
            String ServerAddress = buffer.ReadIPEndPoint().Address.ToString();
            FindLANGameWindow.Instance.ShowFoundServer( ServerAddress, "" );
        }
        catch
        { }
    }

    /// <summary>
    /// Disconnects, shuts Lidgren down and clears every flag and all reassembly state, so a
    /// half-received message is dropped.
    /// </summary>
    public void ShutDown( Boolean IsClosingApplication = false )
    {
        client.Disconnect( "" );
        client.Shutdown( "Application exiting" );
        isClientRunning = false;
        IsDiscovering = false;
        workingMessageType = NetworkMessageType.None;
        workingMessageData = "";
        workingExpectedMessageLength = 0;
        workingExpectedMessageLabelText = "";
    }
    #endregion

    #region Client frame cycle and events

    /// <summary>
    /// Runs only while connected or discovering. It reads all queued messages from the shared
    /// buffer, then runs the disconnect timer, then the load-progress report.
    /// </summary>
    public void CheckClient()
    {
        if ( client == null ||
             ( !IsClientRunning && !IsDiscovering ) )
            return;//nothing to do until has at least tried to start

        //Look for new messages
        NetMessageType messageType;
        NetworkMessageType type;
        String message;
        while ( client.ReadMessage( buffer, out messageType ) )
        {
            switch ( messageType )
            {
                case NetMessageType.Data:
                    {
                        type = (NetworkMessageType)buffer.ReadByte();
                        message = buffer.ReadString();
                        OnDataReceived( type, message );
                        break;
                    }
                case NetMessageType.ServerDiscovered:
                    {
                        OnDiscoveryDataReceived();
                        break;
                    }
                case NetMessageType.ConnectionRejected:
                    {
                        Debug.Log( "Rejected: " + buffer.ReadString() );
                        break;
                    }
                case NetMessageType.DebugMessage:
                case NetMessageType.VerboseDebugMessage:
                    {
                        break;
                    }
                case NetMessageType.StatusChanged:// this should just be about connection/diconnect attempts
                    {
                        Debug.Log( "New status: " + client.Status + " (" + buffer.ReadString() + ")" );
                        break;
                    }
            }
        }

        // A disconnect is only acted on when it lasts: the first frame in that state starts the
        // timer, and more than 10 seconds later the connection is killed. Any frame that is
        // connected, or discovering, clears the flag.
        if ( client.Status == NetConnectionStatus.Disconnected && !IsDiscovering )
        {
            if ( IsDisconnectedAndNotDiscovering )
            {
                if ( ( DateTime.Now - disconnectedAndNotDiscoveringStartTime ).TotalSeconds > 10 )
                {
                    IsDisconnectedAndNotDiscovering = false;
                    KillConnection( "Disconnected And Not Discovering" );
                }
            }
            else
            {
                IsDisconnectedAndNotDiscovering = true;
                disconnectedAndNotDiscoveringStartTime = DateTime.Now;
            }
        }
        else
            IsDisconnectedAndNotDiscovering = false;

        // While a split message is arriving and the status window is showing, progress is the
        // share received, clamped to 0 through 1 and shown as a percentage. For example, 1500 of
        // 6000 characters shows 25.0%. The same value is sent to the server as "player,25.0" on
        // every such frame.
        if ( workingExpectedMessageLength > 0 &&
             ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame &&
             workingExpectedMessageLabelText != "" )
        {
            double load = (double)workingMessageData.Length / (double)workingExpectedMessageLength;
            if ( load < 0 )
                load = 0;
            if ( load > 1 )
                load = 1;
            load *= 100;
            ConnectionStatusWindow.Instance.SetStatus( workingExpectedMessageLabelText + "\n" + load.ToString( "#00.0" ) + "%  (" + workingMessageData.Length.ToString("#,##0") + "/" + workingExpectedMessageLength.ToString( "#,##0" ) + ")"  );
            SendMessageToServer( NetworkMessageType.S_LoadProgress, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) + "," + load.ToString( "#00.0" ) );
        }
    }
    /// <summary>
    /// Does nothing while already connected. Otherwise it tears down and rebuilds the client,
    /// remembers the server for TryReconnect, and marks the client as running before the address is
    /// resolved. When resolution fails, it only logs and the flag stays set.
    /// </summary>
    public void ConnectClient( String Server )
    {
        if ( IsClientRunning )
        {
            Debug.Log( "Client already running; ConnectClient exiting" );
            return;
        }
        Debug.Log( "Attempting connection to server: " + Server );
        try
        {
            IsDiscovering = false;
            ShutDown( true );
            client.Dispose();
            client = new NetClient( config );
            buffer = client.CreateBuffer();
            client.Start();

            //save the lost server for reconnection autotry
            LastServer = Server;
            isClientRunning = true;

            // Get server IP address and connect to it
            ServerAddressResolutionResult SAR = ResolveServerAddress( Server );
            if ( SAR.SuccessfulResolution )
            {
                Debug.Log( "Connection resolved and connecting to: " + SAR.IPAddress + ":" + Game.Instance.GameSettings.NetworkPort );
                client.Connect( new IPEndPoint( SAR.IPAddress, Game.Instance.GameSettings.NetworkPort ) );
            }
            else
                Debug.Log( "Could not resolve address!" );
        }
        catch ( Exception e )
        {
            // A refused connection closes the status window and shows a localized popup; other
            // errors go to NetworkClientErrors.txt.
            ShutDown( false );
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if ( se.Message.Contains( "No connection could be made" ) )
                {
                    ConnectionStatusWindow.Instance.Close();
                    Game.Instance.ShowModelessPopup( Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1") );
                    return;
                }
            }
            Configuration.WriteToErrorFile( "NetworkClientErrors.txt", "Client Connect Error", e.ToString() );
        }
    }

    /// <summary>
    /// Removes spaces, tabs, CR and LF, then uses the text directly if it parses as an IP address.
    /// Otherwise it takes the first address from DNS. An unknown host gives HOST_NOT_FOUND, and any
    /// other failure, including an empty DNS result, gives MALFORMED_SERVER_ADDRESS.
    /// </summary>
    public ServerAddressResolutionResult ResolveServerAddress( String serverName )
    {
        // Trim any newlines, tabs, or returns or whitespace out of our string
        serverName = serverName.Replace( " ", "" ).Replace( "\n", "" ).Replace( "\t", "" ).Replace( "\r", "" );

        // Is it a literal IP address already like "1.2.3.4"? 
        IPAddress parsedIPAddress;
        if ( IPAddress.TryParse( serverName, out parsedIPAddress ) )
        {
            // Skip dns query completely since literal ip address string was passed in
            return new ServerAddressResolutionResult( parsedIPAddress, ServerAddressResolutionResultType.VALID_LITERAL_IP_ADDRESS );
        }

        // At this point, we think it's a host name...
        // Try to resolve DNS - potentially does some sort of external internet lookup that may time out
        try
        {
            // Get host IP addresses
            String SServ;
            // This DNS call may block while it waits on an outside lookup.
            IPAddress[] hostAddresses = Dns.GetHostAddresses( serverName );
            SServ = hostAddresses[0].ToString();
            // Convert to IPAddress
            parsedIPAddress = IPAddress.Parse( SServ );
            return new ServerAddressResolutionResult( parsedIPAddress, ServerAddressResolutionResultType.FOUND_IP_ADDRESS_FROM_DNS_LOOKUP );

        }
        catch ( System.Net.Sockets.SocketException se )
        {
            // No such host is known
            if ( se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound )
                return new ServerAddressResolutionResult( null, ServerAddressResolutionResultType.HOST_NOT_FOUND );
            else
                return new ServerAddressResolutionResult( null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS );
        }
        catch ( Exception )
        {
            return new ServerAddressResolutionResult( null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS );
        }
    }

    /// <summary>
    /// Either passes a message straight to the game or, while a length is expected, appends it and
    /// delivers the joined text once the length is reached. The type of the last piece received is
    /// the type used for delivery. For example, with 10 expected, pieces of 6 and 4 characters
    /// deliver one 10-character message.
    /// </summary>
    private void OnDataReceived( NetworkMessageType Type, String Message )
    {
        try
        {
            if ( workingExpectedMessageLength > 0 )
            {
                workingMessageType = Type;
                workingMessageData += Message;
                if ( workingMessageData.Length >= workingExpectedMessageLength )
                {
                    Game.Instance.ClientReceivingData( workingMessageType, workingMessageData );
                    workingExpectedMessageLength = 0;
                    workingMessageData = "";
                    workingExpectedMessageLabelText = "";
                    workingMessageType = NetworkMessageType.None;
                }
            }
            else
                Game.Instance.ClientReceivingData( Type, Message );
        }
        catch ( ObjectDisposedException e )
        {
            // A disposed object means the link is gone, so the game is told of the disconnect
            // without a shutdown here.
            Game.Instance.ClientDisconnectedFromServer( e.ToString() );
        }
        catch ( Exception e )
        {
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if ( se.Message.Contains( "was forcibly closed by the remote host" ) )
                {
                    KillConnection( se.ToString() );
                    return;
                }
            }
            else if ( e is System.NullReferenceException )
            {
                KillConnection( e.ToString() );
                return;
            }
            Configuration.WriteToErrorFile( "NetworkClientErrors.txt", "OnDataReceived Error", e.ToString() );
        }
    }
    /// <summary>
    /// Tells the game first, then shuts down, which also clears any partial message.
    /// </summary>
    private void KillConnection( String Message )
    {
        Game.Instance.ClientDisconnectedFromServer( Message );
        ShutDown( false );
    }
    #endregion

    #region Sending data
    /// <summary>
    /// Only works if disconnected and we know the last server we were tryring to access
    /// </summary>
    public void TryReconnect()
    {
        // The host talks to itself without a connection, so there is nothing to reconnect.
        // Reconnecting is only tried while a game is running or paused and a server has been used
        // before.
        if ( Game.Instance.IsGameHostNonSim )
            return;
        switch ( Game.Instance.RunStatus )
        {
            case RunStatus.Running:
            case RunStatus.Paused:
                {
                    if ( LastServer != "" )
                        ConnectClient( LastServer );
                    break;
                }
        }
    }
    /// <summary>
    /// On a host, messages go straight to the server logic with connection index -3 and the local
    /// player number. On a client they are sent only while connected and are otherwise dropped,
    /// with no queue.
    /// </summary>
    public void SendMessageToServer( NetworkMessageType Type, String Message )
    {
        if ( Game.Instance.IsGameHostNonSim )
        {
            Game.Instance.ServerReceivingData( -3, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ), Type, Message );
            return;
        }

        if ( IsClientRunning )
        {
            if ( client.Status != NetConnectionStatus.Connected )
                return; //if are not in Status.Connected, we will avoid sending messages altogether... if this is wrong, maybe we should cache them and send them once Connected? not at the moment

            NetBuffer outMessage = new NetBuffer();

            outMessage.Write( (byte)Type );
            outMessage.Write( Message );

            client.SendMessage( outMessage, NetChannel.ReliableInOrder1 );
        }
    }
    #endregion
}

/// <summary>
/// Modal loading overlay that shows either the step of the current multi-stage process or the
/// number of remaining queued items. Another overlay window on screen hides it.
/// </summary>
public class LoadingWindow : AbstractZenmevelWindow
{
    public static LoadingWindow Instance = new LoadingWindow();

    private ZenmevelLabel label;
    public bool WouldBeShownIfNotBlocked = false;
    /// <summary>
    /// Last values shown, kept so the label is rebuilt and logged only when something changes.
    /// </summary>
    private MultiStageProcessType lastMultiStageProcess = MultiStageProcessType.None;
    private int lastMultiStageProcessStep = -1;
    private String lastLabelText = "";
    private int lastRemainingItems = 0;

    private LoadingWindow() : base( WindowOrderTier.Bottom )
    {
        IsInterruptWindow = true;
        IsCenteredDarkness = true;
        IsPaletteStyleWindow = true;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        label = AddLabel( 450, 75, "" );

        IsAlwaysOnTop = true;
        CanBeAutoClosed = false;

        SetFromControls();
        CenterWindow();
    }
    protected override void SubclassPreShow()
    {
        label.SetText( "", FontType.LightNormal );
        SetFromControls();
    }

    /// <summary>
    /// Should show during any multi-stage process, when more than 100 items remain, or when any
    /// item remains during game start. The confirm, license, profile and connection windows each
    /// suppress it, while WouldBeShownIfNotBlocked still reports whether it would appear.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        int remainingNetMessageQueue = Game.Instance.RemainingItems;
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None ||
             remainingNetMessageQueue > 100 ||
             ( remainingNetMessageQueue > 0 && Game.Instance.RunStatus == RunStatus.GameStart ))
            WouldBeShownIfNotBlocked = true;
        else
            WouldBeShownIfNotBlocked = false;
        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ||
             LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame ||
             ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame ||
             ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
            ShouldBeDrawnNextGUIFrame = false;
        else
            ShouldBeDrawnNextGUIFrame = WouldBeShownIfNotBlocked;
    }

    /// <summary>
    /// Process text wins over the item count. Each change writes the message, the process and the
    /// step, plus a timestamp, to the label and the log. The count label is only redrawn when the
    /// number changes, and the window is re-centered every frame because the label size can change.
    /// </summary>
    protected override Boolean SubclassPreRender()
    {
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None )
        {
            if ( lastLabelText != Game.Instance.CurrentMultiStageProcessMessage ||
                 lastMultiStageProcess != Game.Instance.CurrentMultiStageProcess ||
                 lastMultiStageProcessStep != Game.Instance.CurrentMultiStageProcessStep )
            {
                lastLabelText = Game.Instance.CurrentMultiStageProcessMessage;
                lastMultiStageProcess = Game.Instance.CurrentMultiStageProcess;
                lastMultiStageProcessStep = Game.Instance.CurrentMultiStageProcessStep;
                String debugString = lastLabelText + "\n" + lastMultiStageProcess + " (" + lastMultiStageProcessStep + " - " + DateTime.Now + ")";
                Debug.Log( debugString );
                label.SetText( debugString, FontType.LightNormal );
            }
        }
        else if ( Game.Instance.RemainingItems > 0 )
        {
            if ( lastRemainingItems != Game.Instance.RemainingItems )
            {
                label.SetText( Language.Current.GetValue("Start_Loading") + Game.Instance.RemainingItems, FontType.LightNormal );
            }
        }
        // Stored every frame, so the comparison above always checks against the previous frame's
        // count.
        this.lastRemainingItems = Game.Instance.RemainingItems;

        CenterWindow();
        return true;
    }
}
