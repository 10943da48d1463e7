// Stands in for Lidgren.Network's NetClient: one connection to a server, plus discovery of
// servers running on this machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
    public class NetClient : NetBase
    {
        private NetConnection m_serverConnection;
        private IPEndPoint m_discoveryTarget;
        private DateTime m_discoveryEnd;
        private DateTime m_nextDiscovery;
        private TimeSpan m_discoveryInterval;
        private readonly HashSet<IPEndPoint> m_discovered = new HashSet<IPEndPoint>();

        public NetClient(NetConfiguration config)
            : base(config)
        {
        }

        /// <summary>Status of the connection to the server; Disconnected when there is none.</summary>
        public NetConnectionStatus Status
        {
            get { return m_serverConnection == null ? NetConnectionStatus.Disconnected : m_serverConnection.Status; }
        }

        /// <summary>Starts connecting (starting the client first if needed), dropping any earlier connection.</summary>
        public void Connect(IPEndPoint remoteEndPoint)
        {
            if (remoteEndPoint.AddressFamily != AddressFamily.InterNetwork)
                throw new NetException("Only IPv4 servers can be reached: " + remoteEndPoint);
            Start();
            lock (SyncRoot)
            {
                if (m_serverConnection != null)
                    m_serverConnection.Disconnect("Connecting elsewhere", 0);
                m_serverConnection = new NetConnection(this, remoteEndPoint, true);
                m_serverConnection.BeginConnect();
            }
        }

        public void Disconnect(string reason)
        {
            lock (SyncRoot)
            {
                if (m_serverConnection != null)
                    m_serverConnection.Disconnect(reason, 0);
            }
        }

        /// <summary>
        /// Asks for servers on serverPort of this machine (127.0.0.1), repeating every
        /// resendIntervalSeconds until timeoutSeconds pass; each server that answers arrives once
        /// as a ServerDiscovered message. Starts the client if needed.
        /// </summary>
        public void DiscoverLocalServers(int serverPort, float resendIntervalSeconds, float timeoutSeconds)
        {
            Start();
            lock (SyncRoot)
            {
                DateTime now = DateTime.UtcNow;
                m_discoveryTarget = new IPEndPoint(IPAddress.Loopback, serverPort);
                m_discoveryInterval = TimeSpan.FromSeconds(resendIntervalSeconds);
                m_discoveryEnd = now + TimeSpan.FromSeconds(timeoutSeconds);
                m_discovered.Clear();
                SendDiscovery(now);
            }
        }

        private void SendDiscovery(DateTime now)
        {
            NetBuffer packet = new NetBuffer();
            packet.Write((byte)PacketType.Discovery);
            packet.Write(Config.ApplicationIdentifier);
            SendPacket(packet, m_discoveryTarget);
            m_nextDiscovery = now + m_discoveryInterval;
        }

        /// <summary>The server connection if it goes to that endpoint, otherwise null.</summary>
        public NetConnection GetConnection(IPEndPoint remoteEndPoint)
        {
            NetConnection connection = m_serverConnection;
            return connection != null && connection.RemoteEndPoint.Equals(remoteEndPoint) ? connection : null;
        }

        /// <summary>Sends a copy of the buffer's contents to the server; the client must be Connected.</summary>
        public void SendMessage(NetBuffer data, NetChannel channel)
        {
            lock (SyncRoot)
            {
                if (m_serverConnection == null)
                    throw new NetException("Not connected to a server");
                m_serverConnection.SendMessage(data, channel);
            }
        }

        /// <summary>Takes the next message into intoBuffer; false when none is waiting.</summary>
        public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type)
        {
            NetConnection sender;
            return Dequeue(intoBuffer, out type, out sender);
        }

        internal override void HandlePacket(PacketType type, NetBuffer packet, IPEndPoint sender, int length)
        {
            if (type == PacketType.DiscoveryResponse)
            {
                if (m_discoveryTarget != null && DateTime.UtcNow < m_discoveryEnd && m_discovered.Add(sender))
                {
                    NetBuffer found = new NetBuffer();
                    found.Write(sender);
                    Enqueue(NetMessageType.ServerDiscovered, null, found.ToArray());
                }
                return;
            }
            if (m_serverConnection != null && m_serverConnection.Status != NetConnectionStatus.Disconnected && m_serverConnection.RemoteEndPoint.Equals(sender))
                m_serverConnection.ReceivePacket(type, packet, length);
        }

        internal override void Heartbeat(DateTime now)
        {
            base.Heartbeat(now);
            if (m_discoveryTarget != null && now < m_discoveryEnd && now >= m_nextDiscovery)
                SendDiscovery(now);
        }

        internal override List<NetConnection> GetConnections()
        {
            List<NetConnection> result = new List<NetConnection>();
            if (m_serverConnection != null && m_serverConnection.Status != NetConnectionStatus.Disconnected)
                result.Add(m_serverConnection);
            return result;
        }

        internal override void RemoveConnection(NetConnection connection)
        {
            // The connection is kept so Status keeps reporting Disconnected.
        }
    }
}
