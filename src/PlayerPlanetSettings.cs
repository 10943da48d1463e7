/*
 * Per-player settings for one planet: auto-build counts, military thresholds, flags and an
 * optional list of alerts. The two per-second and alert-list methods simply pass each call on to
 * every alert. The settings are saved as one comma-separated string in a fixed field order, and
 * DeserializeFromString reads that order back. Fields missing from the end of a shorter string
 * keep their defaults. GetHasNonShipDesignDifferencesWith compares every field and alert that is
 * written out.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class PlayerPlanetSettings
{
    /// <summary>
    /// The four auto-build values default to -1, while the other numeric settings default to 0.
    /// </summary>
    public int AutoBuildEngineerI = -1;
    public int AutoBuildEngineerII = -1;
    public int AutoBuildEngineerIII = -1;
    public int AutoBuildRebuilder = -1;
    public int SuppressRedirectIfLessThanThisManyAlliedMobileMilitary = 0;
    public int SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary = 0;
    public bool PlanetSpecificNonMilitaryDoesNotRallyToRallyPost = false;
    public bool AutoBuildEnergyCollector = false;
    public int AutoBuildMatterConverter = 0;
    public int EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = 0;
    public bool AvoidThisPlanetDuringAutoPathing = false;

    /// <summary>
    /// Null means no alerts; every method here checks for null before using the list.
    /// </summary>
    public List<PlayerPlanetAlert> Alerts = null;

    public void PerformPerGameSecondLogic(Player Player, Planet Planet)
    {
        if ( this.Alerts != null )
        {
            for( int i = 0; i < this.Alerts.Count; i++ )
            {
                this.Alerts[i].PerformPerGameSecondLogic( Player, Planet );
            }
        }
    }

    public void RenderToAlertsWindowList(List<IncomingWaveInfo> List, Planet Planet)
    {
        if ( this.Alerts != null )
        {
            for( int i = 0; i < this.Alerts.Count; i++ )
            {
                this.Alerts[i].RenderToAlertsWindowList( List, Planet );
            }
        }
    }
    

    /// <summary>
    /// Field order: 0 to 3 are the auto-build values, 4 is the alert list (empty when null), 5 and
    /// 6 are the thresholds, and 7 is the rally flag. Fields 8 to 10 are always written as 0 and
    /// are never read back. Then come 11 engineers, 12 energy collector, 13 matter converter and 14
    /// pathing avoidance.
    /// </summary>
    public void SerializeToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(this.AutoBuildEngineerI);
        Builder.Append(',').Append(this.AutoBuildEngineerII);
        Builder.Append(',').Append(this.AutoBuildEngineerIII);
        Builder.Append(',').Append(this.AutoBuildRebuilder);
        Builder.Append(',');
        if ( this.Alerts != null )
            PlayerPlanetAlert.SerializeListToStringBuilder(this.Alerts, Builder);
        Builder.Append(',').Append(this.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary);
        Builder.Append(',').Append(this.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary);
        Builder.Append(",").Append( Configuration.WriteBool( this.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost ) );
        Builder.Append( ",").Append( 0 );
        Builder.Append( ",").Append( 0 );
        Builder.Append( ",").Append( 0 );
        Builder.Append(",").Append( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge );
        Builder.Append(",").Append( Configuration.WriteBool( this.AutoBuildEnergyCollector ) );
        Builder.Append(",").Append( this.AutoBuildMatterConverter );
        Builder.Append(",").Append( this.AvoidThisPlanetDuringAutoPathing );
    }

    public static PlayerPlanetSettings DeserializeFromString(string Data)
    {
        PlayerPlanetSettings toReturn = new PlayerPlanetSettings();
        // Fields 0 to 3 are required; a shorter string throws IndexOutOfRangeException, and a
        // non-numeric field makes Convert.ToInt32 throw.
        string[] split = Data.Split(new char[] { ',' });
        toReturn.AutoBuildEngineerI = Convert.ToInt32(split[0]);
        toReturn.AutoBuildEngineerII = Convert.ToInt32(split[1]);
        toReturn.AutoBuildEngineerIII = Convert.ToInt32(split[2]);
        toReturn.AutoBuildRebuilder = Convert.ToInt32(split[3]);
        if (split.Length > 4 && split[4].Length > 0)
            toReturn.Alerts = PlayerPlanetAlert.DeserializeListFromString(split[4]);
        if (split.Length > 5)
            toReturn.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary = Convert.ToInt32(split[5]);
        if (split.Length > 6)
            toReturn.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary = Convert.ToInt32(split[6]);
        if (split.Length > 7)
            toReturn.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost = Configuration.ReadBool(split[7]);

        if (split.Length > 11)
            toReturn.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32(split[11]);
        // Fields 12 and 13 are read only together, when at least 14 fields exist, so a 13-field
        // string leaves the energy collector flag at its default.
        if (split.Length > 13)
        {
            toReturn.AutoBuildEnergyCollector = Configuration.ReadBool(split[12]);
            toReturn.AutoBuildMatterConverter = Convert.ToInt32(split[13]);
        }
        if (split.Length > 14)
            toReturn.AvoidThisPlanetDuringAutoPathing = Configuration.ReadBool(split[14]);
        return toReturn;
    }

    /// <summary>
    /// Returns true at the first difference. Alert lists differ if only one is null, if their
    /// counts differ, or if any pair at the same index differs, so order matters. Two null lists
    /// count as equal.
    /// </summary>
    public bool GetHasNonShipDesignDifferencesWith(PlayerPlanetSettings Other)
    {
        if (this.AutoBuildEngineerI != Other.AutoBuildEngineerI) return true;
        if (this.AutoBuildEngineerII != Other.AutoBuildEngineerII) return true;
        if (this.AutoBuildEngineerIII != Other.AutoBuildEngineerIII) return true;
        if (this.AutoBuildRebuilder != Other.AutoBuildRebuilder) return true;
        if (this.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary != Other.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary) return true;
        if (this.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary != Other.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary) return true;
        if (this.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost != Other.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost) return true;
        if (this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != Other.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge) return true;
        if (this.AutoBuildEnergyCollector != Other.AutoBuildEnergyCollector) return true;
        if (this.AutoBuildMatterConverter != Other.AutoBuildMatterConverter) return true;
        if (this.AvoidThisPlanetDuringAutoPathing != Other.AvoidThisPlanetDuringAutoPathing) return true;
        if ((this.Alerts == null) != (Other.Alerts == null)) return true;
        if (this.Alerts != null)
        {
            if (this.Alerts.Count != Other.Alerts.Count) return true;
            for (int i = 0; i < this.Alerts.Count; i++ )
            {
                if ( this.Alerts[i].GetHasDifferencesWith( Other.Alerts[i]) ) return true;
            }
        }
        return false;
    }
}
