/// <summary>
/// This enum is used only internally; any changes to it won't break save games, etc
/// </summary>
public enum ServerAddressResolutionResultType
{
    /// <summary>
    /// Only used at runtime, so reordering these entries does not affect saved or network data.
    /// </summary>
    VALID_LITERAL_IP_ADDRESS,
    FOUND_IP_ADDRESS_FROM_DNS_LOOKUP,
    HOST_NOT_FOUND,
    MALFORMED_SERVER_ADDRESS
}
