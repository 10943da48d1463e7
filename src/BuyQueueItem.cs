using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// One entry of a builder's buy queue: how many of a type (and module template) to build and how
/// many of those are done. Saved in the builder's state string as a comma string, so it never
/// writes ':' or '|'.
/// </summary>
public class BuyQueueItem
{
    /// <summary>
    /// The builder whose queue holds this entry.
    /// </summary>
    public readonly ForegroundObject Parent;
    public int NumberScheduled;
    public int NumberBuilt;
    public readonly ForegroundObjectType TypeToBuild;
    /// <summary>
    /// The module template to build with; -1 for none (see ModularShipTemplate).
    /// </summary>
    public readonly int TemplateIndex;
    /// <summary>
    /// For modules: the parent's attachment points still waiting for one, used front first.
    /// Null when the entry has no destination.
    /// </summary>
    public List<int> DestinationModuleIndices;

    public BuyQueueItem( ForegroundObject Parent, int NumberScheduled, int NumberBuilt, ForegroundObjectType TypeToBuild, int TemplateIndex, List<int> DestinationModuleIndices )
    {
        this.Parent = Parent;
        this.NumberScheduled = NumberScheduled;
        this.NumberBuilt = NumberBuilt;
        this.TypeToBuild = TypeToBuild;
        this.TemplateIndex = TemplateIndex;
        this.DestinationModuleIndices = DestinationModuleIndices;
    }

    /// <summary>
    /// "type,scheduled,built,template,indices" with the indices split by '_'.
    /// </summary>
    public string GetCommaString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append( (int)this.TypeToBuild ).Append( ',' );
        builder.Append( this.NumberScheduled ).Append( ',' );
        builder.Append( this.NumberBuilt ).Append( ',' );
        builder.Append( this.TemplateIndex ).Append( ',' );
        if ( this.DestinationModuleIndices != null )
        {
            for ( int i = 0; i < this.DestinationModuleIndices.Count; i++ )
            {
                if ( i > 0 )
                    builder.Append( '_' );
                builder.Append( this.DestinationModuleIndices[i] );
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Null for an empty or short string. Strings without the later fields keep template -1 and
    /// no destinations.
    /// </summary>
    public static BuyQueueItem ReadCommaString( ForegroundObject Parent, string Data )
    {
        if ( string.IsNullOrEmpty( Data ) )
            return null;
        string[] fields = Data.Split( new char[] { ',' } );
        if ( fields.Length < 3 )
            return null;
        ForegroundObjectType type = (ForegroundObjectType)Convert.ToInt32( fields[0] );
        int scheduled = Convert.ToInt32( fields[1] );
        int built = Convert.ToInt32( fields[2] );
        int templateIndex = fields.Length > 3 ? Convert.ToInt32( fields[3] ) : -1;
        List<int> destinations = null;
        if ( fields.Length > 4 && fields[4].Length > 0 )
        {
            string[] indices = fields[4].Split( new char[] { '_' } );
            destinations = new List<int>( indices.Length );
            for ( int i = 0; i < indices.Length; i++ )
                destinations.Add( Convert.ToInt32( indices[i] ) );
        }
        return new BuyQueueItem( Parent, scheduled, built, type, templateIndex, destinations );
    }
}
