// Stands in for Lidgren.Network's common base of NetServer and NetClient: one UDP socket, a
// background thread that receives, acknowledges, resends and keeps connections alive, and the
// queue of messages handed out by ReadMessage.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    /// <summary>Kinds of datagram on the wire; the first byte of every datagram.</summary>
    internal enum PacketType : byte
    {
        Connect = 1,            // application identifier
        ConnectResponse = 2,    // the server approved the connect
        Disconnect = 3,         // reason
        Data = 4,               // channel, sequence, last-part flag, payload
        Ack = 5,                // channel, count, sequences
        Ping = 6,               // sender's clock ticks
        Pong = 7,               // the ping's ticks, echoed
        Discovery = 8,          // application identifier
        DiscoveryResponse = 9,
    }

    public abstract class NetBase : IDisposable
    {
        /// <summary>IP and UDP header bytes inside the MTU.</summary>
        internal const int DatagramOverhead = 28;
        private const int SioUdpConnectionReset = -1744830452;

        /// <summary>Guards all state; the socket thread and the caller's thread both take it.</summary>
        internal readonly object SyncRoot = new object();
        internal readonly NetConfiguration Config;
        private readonly NetStatistics m_statistics = new NetStatistics();
        private readonly Queue<ReceivedMessage> m_received = new Queue<ReceivedMessage>();
        private int m_enabledMessageTypes = (int)(NetMessageType.Data | NetMessageType.StatusChanged | NetMessageType.ConnectionRejected | NetMessageType.ServerDiscovered);
        private Socket m_socket;
        private Thread m_thread;
        private volatile bool m_running;

        private struct ReceivedMessage
        {
            public NetMessageType Type;
            public NetConnection Connection;
            public byte[] Data;
        }

        internal NetBase(NetConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            Config = config;
        }

        public NetStatistics Statistics { get { return m_statistics; } }

        internal bool IsStarted { get { return m_socket != null; } }

        public void SetMessageTypeEnabled(NetMessageType type, bool enabled)
        {
            lock (SyncRoot)
            {
                if (enabled)
                    m_enabledMessageTypes |= (int)type;
                else
                    m_enabledMessageTypes &= ~(int)type;
            }
        }

        internal bool IsMessageTypeEnabled(NetMessageType type)
        {
            return (m_enabledMessageTypes & (int)type) != 0;
        }

        public NetBuffer CreateBuffer()
        {
            return new NetBuffer();
        }

        #region Start and shutdown
        /// <summary>Binds the socket to Config.Port on every local address; does nothing if already started.</summary>
        public void Start()
        {
            lock (SyncRoot)
            {
                if (m_socket != null)
                    return;
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    if (Config.SendBufferSize > 0)
                        socket.SendBufferSize = Config.SendBufferSize;
                    try
                    {
                        // Windows reports an unreachable peer as a reset on the next receive; turn that off.
                        socket.IOControl(SioUdpConnectionReset, new byte[] { 0, 0, 0, 0 }, null);
                    }
                    catch { }
                    // A second server on the same port must fail rather than share it.
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                    socket.Bind(new IPEndPoint(IPAddress.Any, Config.Port));
                }
                catch (SocketException e)
                {
                    socket.Close();
                    throw new NetException("Failed to bind to port " + Config.Port + ": " + e.Message, e);
                }
                m_socket = socket;
                m_running = true;
                m_thread = new Thread(Run);
                m_thread.IsBackground = true;
                m_thread.Name = GetType().Name;
                m_thread.Start();
            }
        }

        /// <summary>Disconnects every connection with the reason, stops the thread and closes the socket. Start may be called again.</summary>
        public void Shutdown(string reason)
        {
            Thread thread;
            lock (SyncRoot)
            {
                if (m_socket == null)
                    return;
                foreach (NetConnection connection in GetConnections())
                    connection.Disconnect(reason, 0);
                m_running = false;
                thread = m_thread;
                m_thread = null;
            }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(1000);
            lock (SyncRoot)
            {
                m_socket.Close();
                m_socket = null;
            }
        }

        public void Dispose()
        {
            Shutdown("Disposed");
        }
        #endregion

        #region Socket thread
        private void Run()
        {
            byte[] receiveBuffer = new byte[65536];
            EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
            Socket socket = m_socket;
            while (m_running)
            {
                try
                {
                    if (socket.Poll(10000, SelectMode.SelectRead))
                    {
                        lock (SyncRoot)
                        {
                            do
                            {
                                int length = socket.ReceiveFrom(receiveBuffer, ref sender);
                                m_statistics.BytesReceived += length;
                                HandleDatagram(receiveBuffer, length, (IPEndPoint)sender);
                            }
                            while (m_running && socket.Available > 0);
                        }
                    }
                    lock (SyncRoot)
                    {
                        if (m_running)
                            Heartbeat(DateTime.UtcNow);
                    }
                }
                catch (SocketException e)
                {
                    lock (SyncRoot)
                        EnqueueDebug(NetMessageType.DebugMessage, "Socket error: " + e.Message);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        private void HandleDatagram(byte[] data, int length, IPEndPoint sender)
        {
            if (length < 1)
                return;
            NetBuffer packet = new NetBuffer(data, length);
            try
            {
                PacketType type = (PacketType)packet.ReadByte();
                HandlePacket(type, packet, sender, length);
            }
            catch (NetException e)
            {
                EnqueueDebug(NetMessageType.DebugMessage, "Dropped malformed packet from " + sender + ": " + e.Message);
            }
        }

        /// <summary>Handles one datagram; called on the socket thread under SyncRoot.</summary>
        internal abstract void HandlePacket(PacketType type, NetBuffer packet, IPEndPoint sender, int length);

        /// <summary>A copy of the live connections.</summary>
        internal abstract List<NetConnection> GetConnections();

        /// <summary>Forgets a connection that has become Disconnected.</summary>
        internal abstract void RemoveConnection(NetConnection connection);

        /// <summary>Runs about every 10 ms on the socket thread under SyncRoot.</summary>
        internal virtual void Heartbeat(DateTime now)
        {
            foreach (NetConnection connection in GetConnections())
                connection.Heartbeat(now);
        }

        /// <summary>Send errors are reported as debug messages only; reliable data is resent anyway.</summary>
        internal void SendPacket(NetBuffer packet, IPEndPoint target)
        {
            Socket socket = m_socket;
            if (socket == null)
                return;
            try
            {
                socket.SendTo(packet.Data, 0, packet.LengthBytes, SocketFlags.None, target);
                m_statistics.BytesSent += packet.LengthBytes;
            }
            catch (SocketException e)
            {
                EnqueueDebug(NetMessageType.DebugMessage, "Send to " + target + " failed: " + e.Message);
            }
        }
        #endregion

        #region Received messages
        internal void Enqueue(NetMessageType type, NetConnection connection, byte[] data)
        {
            if (!IsMessageTypeEnabled(type))
                return;
            ReceivedMessage message = new ReceivedMessage();
            message.Type = type;
            message.Connection = connection;
            message.Data = data;
            m_received.Enqueue(message);
        }

        internal void Enqueue(NetMessageType type, NetConnection connection, string text)
        {
            if (!IsMessageTypeEnabled(type))
                return;
            NetBuffer buffer = new NetBuffer();
            buffer.Write(text);
            Enqueue(type, connection, buffer.ToArray());
        }

        internal void EnqueueDebug(NetMessageType type, string text)
        {
            Enqueue(type, null, text);
        }

        /// <summary>Moves the oldest message into the buffer, ready for reading from its start.</summary>
        internal bool Dequeue(NetBuffer intoBuffer, out NetMessageType type, out NetConnection connection)
        {
            lock (SyncRoot)
            {
                if (m_received.Count == 0)
                {
                    type = NetMessageType.Data;
                    connection = null;
                    return false;
                }
                ReceivedMessage message = m_received.Dequeue();
                intoBuffer.Reset();
                intoBuffer.WriteBytes(message.Data, 0, message.Data.Length);
                type = message.Type;
                connection = message.Connection;
                return true;
            }
        }
        #endregion

        public string GetStatisticsString(NetConnection connection)
        {
            if (connection == null)
                return "No connection";
            lock (SyncRoot)
                return connection.GetStatisticsString();
        }
    }
}
