/// <summary>
/// One available update from the update list: its version number and where to download it.
/// </summary>
public class VersionData
{
    public readonly int VersionNumber;
    public readonly string DownloadLocation;

    private VersionData( int VersionNumber, string DownloadLocation )
    {
        this.VersionNumber = VersionNumber;
        this.DownloadLocation = DownloadLocation;
    }

    public static VersionData Create( int VersionNumber, string DownloadLocation )
    {
        return new VersionData( VersionNumber, DownloadLocation );
    }
}
