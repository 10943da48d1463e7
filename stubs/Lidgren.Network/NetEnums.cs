// Stands in for Lidgren.Network's NetMessageType, NetConnectionStatus and NetChannel enums.
namespace Lidgren.Network
{
    /// <summary>Kinds of message ReadMessage hands out. Each is one bit, for SetMessageTypeEnabled.</summary>
    public enum NetMessageType
    {
        /// <summary>Application data sent by the remote side.</summary>
        Data = 1,
        /// <summary>A connection's status changed; the buffer holds the reason as a string.</summary>
        StatusChanged = 2,
        /// <summary>A remote client asks to connect; call Approve or Disconnect on its connection. Off by default (clients are then approved at once).</summary>
        ConnectionApproval = 4,
        /// <summary>The server refused our connect; the buffer holds the reason as a string.</summary>
        ConnectionRejected = 8,
        /// <summary>A server answered discovery; the buffer holds its endpoint (ReadIPEndPoint).</summary>
        ServerDiscovered = 16,
        /// <summary>Dropped packets and socket errors, as a string. Off by default.</summary>
        DebugMessage = 32,
        /// <summary>Resends, as a string. Off by default.</summary>
        VerboseDebugMessage = 64,
    }

    public enum NetConnectionStatus
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
    }

    /// <summary>Delivery channel of a Data message.</summary>
    public enum NetChannel : byte
    {
        /// <summary>Resent until acknowledged and delivered in the order sent.</summary>
        ReliableInOrder1 = 1,
    }
}
