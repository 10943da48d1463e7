// Stands in for Lidgren.Network's NetServer: accepts client connections on Config.Port,
// approves them (or hands them out for approval), and answers discovery from this machine.
using System.Collections.Generic;
using System.Net;

namespace Lidgren.Network
{
    public class NetServer : NetBase
    {
        private readonly Dictionary<IPEndPoint, NetConnection> m_connections = new Dictionary<IPEndPoint, NetConnection>();

        public NetServer(NetConfiguration config)
            : base(config)
        {
        }

        /// <summary>Takes the next message into intoBuffer; false when none is waiting.</summary>
        public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender)
        {
            return Dequeue(intoBuffer, out type, out sender);
        }

        /// <summary>Sends a copy of the buffer's contents to a Connected client.</summary>
        public void SendMessage(NetBuffer data, NetConnection recipient, NetChannel channel)
        {
            lock (SyncRoot)
            {
                NetConnection known;
                if (recipient == null || !m_connections.TryGetValue(recipient.RemoteEndPoint, out known) || known != recipient)
                    throw new NetException("Recipient is not a connection of this server");
                recipient.SendMessage(data, channel);
            }
        }

        internal override void HandlePacket(PacketType type, NetBuffer packet, IPEndPoint sender, int length)
        {
            NetConnection connection;
            m_connections.TryGetValue(sender, out connection);
            switch (type)
            {
                case PacketType.Discovery:
                    if (packet.ReadString() == Config.ApplicationIdentifier)
                    {
                        NetBuffer response = new NetBuffer();
                        response.Write((byte)PacketType.DiscoveryResponse);
                        SendPacket(response, sender);
                    }
                    return;
                case PacketType.Connect:
                    if (connection == null)
                    {
                        AcceptConnect(packet.ReadString(), sender);
                        return;
                    }
                    connection.RepeatConnectResponse();
                    break;
            }
            if (connection != null)
                connection.ReceivePacket(type, packet, length);
        }

        private void AcceptConnect(string applicationIdentifier, IPEndPoint sender)
        {
            string refusal = null;
            if (applicationIdentifier != Config.ApplicationIdentifier)
                refusal = "Wrong application identifier";
            else if (m_connections.Count >= Config.MaxConnections)
                refusal = "Server full";
            if (refusal != null)
            {
                NetBuffer packet = new NetBuffer();
                packet.Write((byte)PacketType.Disconnect);
                packet.Write(refusal);
                SendPacket(packet, sender);
                return;
            }
            NetConnection connection = new NetConnection(this, sender, false);
            m_connections[sender] = connection;
            if (IsMessageTypeEnabled(NetMessageType.ConnectionApproval))
                Enqueue(NetMessageType.ConnectionApproval, connection, new byte[0]);
            else
                connection.Approve();
        }

        internal override List<NetConnection> GetConnections()
        {
            return new List<NetConnection>(m_connections.Values);
        }

        internal override void RemoveConnection(NetConnection connection)
        {
            NetConnection known;
            if (m_connections.TryGetValue(connection.RemoteEndPoint, out known) && known == connection)
                m_connections.Remove(connection.RemoteEndPoint);
        }
    }
}
