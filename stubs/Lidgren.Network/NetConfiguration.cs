// Stands in for Lidgren.Network's NetConfiguration: the settings a NetServer or NetClient reads
// when it starts and while it sends.
namespace Lidgren.Network
{
    /// <summary>
    /// Settings shared by a server or client. Port and MaximumTransmissionUnit are read at Start
    /// and at each send, so changes made before Start take effect.
    /// </summary>
    public class NetConfiguration
    {
        /// <summary>Peers with a different identifier are refused and not answered in discovery.</summary>
        internal readonly string ApplicationIdentifier;

        /// <summary>Local port to bind; 0 lets the system pick one (as clients do).</summary>
        public int Port { get; set; }
        /// <summary>Most connections a server accepts at once, counting those awaiting approval.</summary>
        public int MaxConnections { get; set; }
        /// <summary>Size of the socket's send buffer in bytes.</summary>
        public int SendBufferSize { get; set; }
        /// <summary>Largest datagram in bytes, IP and UDP headers included; longer messages are sent in parts.</summary>
        public int MaximumTransmissionUnit { get; set; }

        public NetConfiguration(string applicationIdentifier)
        {
            ApplicationIdentifier = applicationIdentifier ?? "";
            MaxConnections = 32;
            SendBufferSize = 131071;
            MaximumTransmissionUnit = 1400;
        }
    }
}
