// Stands in for Lidgren.Network's statistics object (NetServer.Statistics, NetClient.Statistics).
namespace Lidgren.Network
{
    /// <summary>Totals of the socket since Start, over all connections.</summary>
    public sealed class NetStatistics
    {
        public long BytesSent { get; internal set; }
        public long BytesReceived { get; internal set; }
    }
}
