/*
 * Holds a player's local view state: the frame-rate text, the current planet number, the viewport
 * center and the zoom. SerializeToString and DeserializeFromString convert it to and from a
 * five-field comma string, and both rely on the same field order.
 */
using System;

public class PlayerSyncedLocalData
{
    public const int ALIAS_VIEWING_GALAXY_MAP = -10;

    public string AverageFramesPerSecond = "0";

    public int PlanetNumber = -1;
    public int ViewportCenterX = 0;
    public int ViewportCenterY = 0;
    public FInt ZoomLevel = Mat.One;

    public string SerializeToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // The frame-rate text is written verbatim, so a comma inside it would shift every later
        // field on read.
        builder.Append( AverageFramesPerSecond ).Append( "," );
        builder.Append( PlanetNumber.ToString() ).Append( "," );
        builder.Append( ViewportCenterX.ToString() ).Append( "," );
        builder.Append( ViewportCenterY.ToString() ).Append( "," );
        // Zoom is written as its raw fixed-point integer, and DeserializeFromString passes that
        // raw value back to FInt.Create, so no decimal text is involved.
        builder.Append( ZoomLevel.RawValue );

        return builder.ToString();
    }

    public static PlayerSyncedLocalData DeserializeFromString( string Data )
    {
        PlayerSyncedLocalData toReturn = new PlayerSyncedLocalData();

        string[] parts = Data.Split( new char[] { ',' } );
        toReturn.AverageFramesPerSecond = parts[0];
        toReturn.PlanetNumber = Convert.ToInt32( parts[1] );
        toReturn.ViewportCenterX = Convert.ToInt32( parts[2] );
        toReturn.ViewportCenterY = Convert.ToInt32( parts[3] );
        toReturn.ZoomLevel = FInt.Create( Convert.ToInt32( parts[4] ), false );

        return toReturn;
    }
}
