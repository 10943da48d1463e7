/// <summary>
/// Campaign modes with Conquest at 0; Length is 8, the count of modes.
/// </summary>
public enum CampaignType {
    Conquest,
    Defender15,
    Defender30,
    Defender45,
    Defender60,
    Defender90,
    Defender120,
    Defender240,
    Length
}
