using System.Net;
using System.Net.Sockets;

/// <summary>
/// The result of resolving a hostname for a server, or a direct check towards an IP address string.
/// </summary>
public class ServerAddressResolutionResult
{
    /// <summary>
    /// Will be set if we managed to get a specific direct IP, or were
    /// able to resolve the hostname. 
    /// 
    /// Will NOT be set if there were real problems.
    /// </summary>
    public readonly IPAddress IPAddress;

    /// <summary>
    /// The type describing WHY we have whatever result we happen to have.
    /// </summary>
    public readonly ServerAddressResolutionResultType Type;

    /// <summary>
    /// Will be set if we managed to get a specific direct IP, or were
    /// able to resolve the hostname. Will NOT be set if there were real problems.
    /// </summary>
    public bool SuccessfulResolution => IPAddress != null;

    /// <summary>
    /// Basic constructor.
    /// </summary>
    public ServerAddressResolutionResult(IPAddress ipAddress, ServerAddressResolutionResultType type)
    {
        // A null address means resolution failed. SuccessfulResolution depends only on this field,
        // not on Type.
        this.IPAddress = ipAddress;
        this.Type = type;
    }
}
