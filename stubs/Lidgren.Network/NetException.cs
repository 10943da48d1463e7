// Stands in for Lidgren.Network's NetException.
using System;

namespace Lidgren.Network
{
    /// <summary>Raised on misuse and on socket failures such as a port already in use (the socket's message is kept).</summary>
    public class NetException : Exception
    {
        public NetException(string message)
            : base(message)
        {
        }

        public NetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
