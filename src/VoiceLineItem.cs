/// <summary>
/// Pairs a sound name with the LocaText string for one voice line.
/// </summary>
public class VoiceLineItem
{
    public string LocaText = "";
    public string SoundName = "";
    public VoiceLineItem( string SoundName, string LocaText )
    {
        this.LocaText = LocaText;
        this.SoundName = SoundName;
    }
}
