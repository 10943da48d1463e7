// Stands in for Lidgren.Network's NetConnection: one peer of a NetServer or NetClient, with the
// handshake, keep-alive and timeout, and reliable in-order delivery (resent until acknowledged,
// split into parts that fit the MTU and joined again on arrival).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Lidgren.Network
{
    public sealed class NetConnection
    {
        /// <summary>Most unacknowledged parts in flight per channel; the rest wait their turn.</summary>
        private const int SendWindow = 64;
        /// <summary>Parts this far ahead of the next expected one are taken as old duplicates.</summary>
        private const uint ReceiveWindow = 4096;
        private const int MaxConnectAttempts = 15;
        /// <summary>Bytes of a Data packet before its payload: type, channel, sequence, last-part flag.</summary>
        private const int DataHeaderSize = 7;
        private static readonly TimeSpan ConnectRetryInterval = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan PingInterval = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(25);

        private readonly NetBase m_owner;
        internal readonly IPEndPoint RemoteEndPoint;
        /// <summary>True on the client side, which sends the connect and may be rejected.</summary>
        private readonly bool m_isOutgoing;
        private NetConnectionStatus m_status = NetConnectionStatus.Connecting;
        private DateTime m_lastHeard = DateTime.UtcNow;
        private DateTime m_lastSent = DateTime.MinValue;
        private DateTime m_lastConnectAttempt = DateTime.MinValue;
        private int m_connectAttempts;
        private double m_roundTripSeconds = -1;
        private readonly Dictionary<byte, SendChannel> m_sendChannels = new Dictionary<byte, SendChannel>();
        private readonly Dictionary<byte, ReceiveChannel> m_receiveChannels = new Dictionary<byte, ReceiveChannel>();
        private readonly List<KeyValuePair<byte, uint>> m_pendingAcks = new List<KeyValuePair<byte, uint>>();
        private long m_bytesSent, m_bytesReceived, m_packetsSent, m_packetsReceived, m_packetsResent;

        private sealed class OutgoingPart
        {
            public uint Sequence;
            public NetBuffer Packet;
            public DateTime LastSent;
            public int SendCount;
        }

        private sealed class SendChannel
        {
            public uint NextSequence;
            public readonly Queue<OutgoingPart> Waiting = new Queue<OutgoingPart>();
            public readonly Dictionary<uint, OutgoingPart> InFlight = new Dictionary<uint, OutgoingPart>();
        }

        private sealed class ReceiveChannel
        {
            public uint NextExpected;
            /// <summary>Parts that arrived ahead of their turn, with their last-part flag.</summary>
            public readonly Dictionary<uint, KeyValuePair<bool, byte[]>> Early = new Dictionary<uint, KeyValuePair<bool, byte[]>>();
            /// <summary>Earlier parts of the message being joined.</summary>
            public readonly MemoryStream Partial = new MemoryStream();
        }

        internal NetConnection(NetBase owner, IPEndPoint remoteEndPoint, bool isOutgoing)
        {
            m_owner = owner;
            RemoteEndPoint = remoteEndPoint;
            m_isOutgoing = isOutgoing;
        }

        public NetConnectionStatus Status { get { return m_status; } }

        /// <summary>Reliable parts not yet acknowledged by the remote side, sent or still waiting.</summary>
        public int UnsentMessagesCount
        {
            get
            {
                lock (m_owner.SyncRoot)
                {
                    int count = 0;
                    foreach (SendChannel channel in m_sendChannels.Values)
                        count += channel.Waiting.Count + channel.InFlight.Count;
                    return count;
                }
            }
        }

        #region Connect and disconnect
        /// <summary>Accepts a connection that arrived as a ConnectionApproval message; it becomes Connected.</summary>
        public void Approve()
        {
            lock (m_owner.SyncRoot)
            {
                if (m_isOutgoing || m_status != NetConnectionStatus.Connecting)
                    throw new NetException("Connection is not awaiting approval");
                SendControl(PacketType.ConnectResponse);
                SetStatus(NetConnectionStatus.Connected, "Connected");
            }
        }

        /// <summary>
        /// Tells the remote side the reason and becomes Disconnected at once; parts not yet
        /// acknowledged are dropped (lingerSeconds is not waited). A connection still awaiting
        /// approval reaches its client as a ConnectionRejected.
        /// </summary>
        public void Disconnect(string reason, float lingerSeconds)
        {
            lock (m_owner.SyncRoot)
            {
                if (m_status == NetConnectionStatus.Disconnected)
                    return;
                NetBuffer packet = new NetBuffer();
                packet.Write((byte)PacketType.Disconnect);
                packet.Write(reason);
                Send(packet);
                Close(reason);
            }
        }

        /// <summary>Client side: starts the handshake; the connect is resent every second until answered.</summary>
        internal void BeginConnect()
        {
            m_owner.Enqueue(NetMessageType.StatusChanged, this, "Connecting to " + RemoteEndPoint);
            SendConnect(DateTime.UtcNow);
        }

        private void SendConnect(DateTime now)
        {
            NetBuffer packet = new NetBuffer();
            packet.Write((byte)PacketType.Connect);
            packet.Write(m_owner.Config.ApplicationIdentifier);
            Send(packet);
            m_lastConnectAttempt = now;
            m_connectAttempts++;
        }

        /// <summary>Server side: a repeated connect from an approved client means our answer was lost.</summary>
        internal void RepeatConnectResponse()
        {
            if (m_status == NetConnectionStatus.Connected)
                SendControl(PacketType.ConnectResponse);
        }

        internal void Close(string reason)
        {
            if (m_status == NetConnectionStatus.Disconnected)
                return;
            m_sendChannels.Clear();
            m_receiveChannels.Clear();
            m_pendingAcks.Clear();
            SetStatus(NetConnectionStatus.Disconnected, reason);
            m_owner.RemoveConnection(this);
        }

        private void SetStatus(NetConnectionStatus status, string reason)
        {
            m_status = status;
            m_owner.Enqueue(NetMessageType.StatusChanged, this, reason);
        }
        #endregion

        #region Sending
        private void Send(NetBuffer packet)
        {
            m_owner.SendPacket(packet, RemoteEndPoint);
            m_lastSent = DateTime.UtcNow;
            m_bytesSent += packet.LengthBytes;
            m_packetsSent++;
        }

        private void SendControl(PacketType type)
        {
            NetBuffer packet = new NetBuffer();
            packet.Write((byte)type);
            Send(packet);
        }

        /// <summary>Queues a copy of the message on a reliable in-order channel, in parts that fit the MTU, and sends what the window allows.</summary>
        internal void SendMessage(NetBuffer message, NetChannel channel)
        {
            if (m_status != NetConnectionStatus.Connected)
                throw new NetException("Cannot send on a connection that is " + m_status);
            // The channel number here only keeps sequence numbers apart, so every channel,
            // unreliable ones included, gets resent-until-acknowledged, in-order delivery. Lidgren
            // sends on its unreliable channels once, without acknowledgement.
            byte channelNumber = (byte)channel;
            SendChannel state;
            if (!m_sendChannels.TryGetValue(channelNumber, out state))
            {
                state = new SendChannel();
                m_sendChannels[channelNumber] = state;
            }
            int partSize = Math.Max(m_owner.Config.MaximumTransmissionUnit - NetBase.DatagramOverhead - DataHeaderSize, 16);
            int offset = 0;
            do
            {
                int count = Math.Min(partSize, message.LengthBytes - offset);
                OutgoingPart part = new OutgoingPart();
                part.Sequence = state.NextSequence++;
                part.Packet = new NetBuffer();
                part.Packet.Write((byte)PacketType.Data);
                part.Packet.Write(channelNumber);
                part.Packet.WriteUInt32(part.Sequence);
                part.Packet.Write((byte)(offset + count >= message.LengthBytes ? 1 : 0));
                part.Packet.WriteBytes(message.Data, offset, count);
                state.Waiting.Enqueue(part);
                offset += count;
            }
            while (offset < message.LengthBytes);
            FillWindow(state, DateTime.UtcNow);
        }

        private void FillWindow(SendChannel state, DateTime now)
        {
            while (state.InFlight.Count < SendWindow && state.Waiting.Count > 0)
            {
                OutgoingPart part = state.Waiting.Dequeue();
                state.InFlight[part.Sequence] = part;
                Transmit(part, now);
            }
        }

        private void Transmit(OutgoingPart part, DateTime now)
        {
            if (part.SendCount > 0)
            {
                m_packetsResent++;
                m_owner.EnqueueDebug(NetMessageType.VerboseDebugMessage, "Resending part " + part.Sequence + " to " + RemoteEndPoint);
            }
            part.LastSent = now;
            part.SendCount++;
            Send(part.Packet);
        }

        /// <summary>Twice the round trip (at least 200 ms), doubling with each resend up to 2 seconds.</summary>
        private TimeSpan ResendDelay(int sendCount)
        {
            double seconds = Math.Max(0.2, m_roundTripSeconds * 2) * (1 << Math.Min(sendCount - 1, 4));
            return TimeSpan.FromSeconds(Math.Min(seconds, 2.0));
        }

        private void FlushAcks()
        {
            int maxPerPacket = Math.Max((m_owner.Config.MaximumTransmissionUnit - NetBase.DatagramOverhead - 4) / 5, 1);
            int index = 0;
            while (index < m_pendingAcks.Count)
            {
                int count = Math.Min(maxPerPacket, m_pendingAcks.Count - index);
                NetBuffer packet = new NetBuffer();
                packet.Write((byte)PacketType.Ack);
                packet.WriteUInt16((ushort)count);
                for (int i = index; i < index + count; i++)
                {
                    packet.Write(m_pendingAcks[i].Key);
                    packet.WriteUInt32(m_pendingAcks[i].Value);
                }
                Send(packet);
                index += count;
            }
            m_pendingAcks.Clear();
        }

        /// <summary>Connect resends, acknowledgements, resends, pings and the timeout.</summary>
        internal void Heartbeat(DateTime now)
        {
            if (m_status == NetConnectionStatus.Connecting)
            {
                if (m_isOutgoing && now - m_lastConnectAttempt >= ConnectRetryInterval)
                {
                    if (m_connectAttempts >= MaxConnectAttempts)
                        Close("Failed to establish connection - no response from remote host");
                    else
                        SendConnect(now);
                }
                else if (!m_isOutgoing && now - m_lastHeard >= Timeout)
                    Close("Connection was never approved");
                return;
            }
            if (m_status != NetConnectionStatus.Connected)
                return;
            if (now - m_lastHeard >= Timeout)
            {
                Close("Connection timed out");
                return;
            }
            FlushAcks();
            foreach (SendChannel state in m_sendChannels.Values)
            {
                foreach (OutgoingPart part in state.InFlight.Values)
                {
                    if (now - part.LastSent >= ResendDelay(part.SendCount))
                        Transmit(part, now);
                }
                FillWindow(state, now);
            }
            if (now - m_lastSent >= PingInterval)
            {
                NetBuffer ping = new NetBuffer();
                ping.Write((byte)PacketType.Ping);
                ping.WriteInt64(now.Ticks);
                Send(ping);
            }
        }
        #endregion

        #region Receiving
        /// <summary>Handles a datagram from this connection's remote endpoint.</summary>
        internal void ReceivePacket(PacketType type, NetBuffer packet, int length)
        {
            DateTime now = DateTime.UtcNow;
            m_lastHeard = now;
            m_bytesReceived += length;
            m_packetsReceived++;
            switch (type)
            {
                case PacketType.ConnectResponse:
                    if (m_isOutgoing && m_status == NetConnectionStatus.Connecting)
                        SetStatus(NetConnectionStatus.Connected, "Connected to " + RemoteEndPoint);
                    break;
                case PacketType.Disconnect:
                    {
                        string reason = packet.ReadString();
                        if (m_isOutgoing && m_status == NetConnectionStatus.Connecting)
                            m_owner.Enqueue(NetMessageType.ConnectionRejected, this, reason);
                        Close(reason);
                        break;
                    }
                case PacketType.Data:
                    ReceiveData(packet);
                    break;
                case PacketType.Ack:
                    {
                        int count = packet.ReadUInt16();
                        for (int i = 0; i < count; i++)
                            ReceiveAck(packet.ReadByte(), packet.ReadUInt32(), now);
                        break;
                    }
                case PacketType.Ping:
                    {
                        NetBuffer pong = new NetBuffer();
                        pong.Write((byte)PacketType.Pong);
                        pong.WriteInt64(packet.ReadInt64());
                        Send(pong);
                        break;
                    }
                case PacketType.Pong:
                    SampleRoundTrip((now - new DateTime(packet.ReadInt64(), DateTimeKind.Utc)).TotalSeconds);
                    break;
            }
        }

        private void ReceiveData(NetBuffer packet)
        {
            // Until the client has seen the approval, data is left unacknowledged so it is resent.
            if (m_status != NetConnectionStatus.Connected)
                return;
            byte channelNumber = packet.ReadByte();
            uint sequence = packet.ReadUInt32();
            bool isLast = packet.ReadByte() != 0;
            byte[] payload = packet.ReadBytes(packet.RemainingBytes);
            m_pendingAcks.Add(new KeyValuePair<byte, uint>(channelNumber, sequence));

            ReceiveChannel state;
            if (!m_receiveChannels.TryGetValue(channelNumber, out state))
            {
                state = new ReceiveChannel();
                m_receiveChannels[channelNumber] = state;
            }
            uint ahead = sequence - state.NextExpected;
            if (ahead >= ReceiveWindow)
                return; // already delivered; acknowledged again above
            if (ahead > 0)
            {
                state.Early[sequence] = new KeyValuePair<bool, byte[]>(isLast, payload);
                return;
            }
            DeliverPart(state, isLast, payload);
            KeyValuePair<bool, byte[]> early;
            while (state.Early.TryGetValue(state.NextExpected, out early))
            {
                state.Early.Remove(state.NextExpected);
                DeliverPart(state, early.Key, early.Value);
            }
        }

        private void DeliverPart(ReceiveChannel state, bool isLast, byte[] payload)
        {
            state.NextExpected++;
            state.Partial.Write(payload, 0, payload.Length);
            if (!isLast)
                return;
            m_owner.Enqueue(NetMessageType.Data, this, state.Partial.ToArray());
            state.Partial.SetLength(0);
        }

        private void ReceiveAck(byte channelNumber, uint sequence, DateTime now)
        {
            SendChannel state;
            OutgoingPart part;
            if (!m_sendChannels.TryGetValue(channelNumber, out state) || !state.InFlight.TryGetValue(sequence, out part))
                return;
            state.InFlight.Remove(sequence);
            if (part.SendCount == 1)
                SampleRoundTrip((now - part.LastSent).TotalSeconds);
            FillWindow(state, now);
        }

        private void SampleRoundTrip(double seconds)
        {
            if (seconds < 0)
                return;
            m_roundTripSeconds = m_roundTripSeconds < 0 ? seconds : m_roundTripSeconds * 0.875 + seconds * 0.125;
        }
        #endregion

        internal string GetStatisticsString()
        {
            return RemoteEndPoint + " " + m_status + ": sent " + m_bytesSent + " bytes in " + m_packetsSent + " packets (" + m_packetsResent + " resent), received " +
                m_bytesReceived + " bytes in " + m_packetsReceived + " packets, " + UnsentMessagesCount + " unacknowledged, round trip " +
                (m_roundTripSeconds < 0 ? "unknown" : ((int)(m_roundTripSeconds * 1000)).ToString() + " ms");
        }
    }
}
