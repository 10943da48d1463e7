/*
 * Holds one player's galaxy-wide automation numbers and switches plus the saved ship designs, and
 * turns them into one text line and back. SerializeToString writes 38 fixed fields in declaration
 * order and then the designs, and DeserializeFromString reads them back purely by position.
 * Because of that, the field list, both methods and GetHasNonShipDesignDifferencesWith must change
 * together when a setting is added. GetCopy gives an editable copy whose design list is separate
 * from the original's. GetHasNonShipDesignDifferencesWith compares two instances setting by
 * setting and ignores the designs.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A player's galaxy-wide automation settings and saved ship designs, saved and synced as one
/// comma-separated line. Ship designs come last, as one field written by PlayerShipDesign.
/// </summary>
public class PlayerGalaxySettings
{
    /// <summary>
    /// The eight int settings come first in the line and are written as plain decimal numbers. Each
    /// starts at 0, which is also what DeserializeFromString leaves in place when the line lacks
    /// that field.
    /// </summary>
    public int AutoBuildEngineerI = 0;
    public int AutoBuildEngineerII = 0;
    public int AutoBuildEngineerIII = 0;
    public int AutoBuildRebuilder = 0;
    public int UseAutoRetreatBehaviorForShipsWithAtLeastThisRange = 0;
    public int AutoBuildMatterConverter = 0;
    public int EnergyBufferToMaintain = 0;
    public int EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = 0;
    /// <summary>
    /// The thirty bool settings follow the ints, each written with Configuration.WriteBool and read
    /// back with Configuration.ReadBool. Each starts false, which is what DeserializeFromString
    /// leaves when the line lacks that field.
    /// </summary>
    public bool IsShipMovementGrouped = false;
    public bool PauseAllConstructors = false;
    public bool AllowTeamControlOfShips = false;
    public bool AutoFRDMilitary = false;
    public bool AutoFRDEngineers = false;
    public bool AutoFRDRebuilders = false;
    public bool FRDLimitedTo80000 = false;
    public bool EngineersDoNotAutoAssistAllies = false;
    public bool EngineersDoNotAutoAssistQueues = false;
    public bool MakeFormationOffsetsSticky = false;
    public bool NoEvadeBehaviorOnFriendlyPlanets = false;
    public bool MRSRepairedShipsStayAtMRS = false;
    public bool EngineersPreferNonMilitary = false;
    public bool SniperFocusFire = false;
    public bool NonSniperFocusFire = false;
    public bool NoRallyingToAlliedRallyPost = false;
    public bool ReclaimedShipsRallyToRallyPost = false;
    public bool EngineersDoNotAutoAssistLowPowerShips = false;
    public bool NonMilitaryDoesNotRallyToRallyPost = false;
    public bool AutoBuildEnergyCollector = false;
    public bool MobileTractorsRally = false;
    public bool PreventWarheadFRD = false;
    public bool AllowAllyRebuildersToRebuildMyRemains = false;
    public bool PreventGalaxyAutoBuildOnAllyPlanets = false;
    public bool MakeMultiPlanetFRDPatrol = false;
    public bool MakeScoutsBrave = false;
    public bool MakeCloakerStarshipsBrave = false;
    public bool HarvesterAutobuildIgnoresCloakedShips = false;
    public bool MakeEnclaveStarshipsBrave = false;
    public bool MakeMobileSpaceDocksBrave = false;
    /// <summary>
    /// Never null; a player with no designs has an empty list.
    /// </summary>
    public List<PlayerShipDesign> ShipDesigns = new List<PlayerShipDesign>();

    /// <summary>
    /// Field order is the format: the int settings, then the bool settings, then the designs.
    /// New settings go before the designs field and keep the ones before them in place.
    /// </summary>
    public string SerializeToString()
    {
        // The first field has no comma before it and every later one has one. So the 38 fixed
        // fields carry 37 separators before the comma that opens the designs field.
        StringBuilder builder = new StringBuilder();
        builder.Append( this.AutoBuildEngineerI );
        builder.Append( ',' ).Append( this.AutoBuildEngineerII );
        builder.Append( ',' ).Append( this.AutoBuildEngineerIII );
        builder.Append( ',' ).Append( this.AutoBuildRebuilder );
        builder.Append( ',' ).Append( this.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange );
        builder.Append( ',' ).Append( this.AutoBuildMatterConverter );
        builder.Append( ',' ).Append( this.EnergyBufferToMaintain );
        builder.Append( ',' ).Append( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge );
        // From here on the fields are the bools, in the same order as their declarations and as
        // the reads in DeserializeFromString.
        builder.Append( ',' ).Append( Configuration.WriteBool( this.IsShipMovementGrouped ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.PauseAllConstructors ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AllowTeamControlOfShips ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AutoFRDMilitary ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AutoFRDEngineers ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AutoFRDRebuilders ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.FRDLimitedTo80000 ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.EngineersDoNotAutoAssistAllies ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.EngineersDoNotAutoAssistQueues ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeFormationOffsetsSticky ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.NoEvadeBehaviorOnFriendlyPlanets ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MRSRepairedShipsStayAtMRS ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.EngineersPreferNonMilitary ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.SniperFocusFire ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.NonSniperFocusFire ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.NoRallyingToAlliedRallyPost ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.ReclaimedShipsRallyToRallyPost ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.EngineersDoNotAutoAssistLowPowerShips ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.NonMilitaryDoesNotRallyToRallyPost ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AutoBuildEnergyCollector ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MobileTractorsRally ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.PreventWarheadFRD ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.AllowAllyRebuildersToRebuildMyRemains ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.PreventGalaxyAutoBuildOnAllyPlanets ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeMultiPlanetFRDPatrol ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeScoutsBrave ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeCloakerStarshipsBrave ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.HarvesterAutobuildIgnoresCloakedShips ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeEnclaveStarshipsBrave ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( this.MakeMobileSpaceDocksBrave ) );
        // This comma is written even when there are no designs, so the designs field is always the
        // 39th piece, possibly empty. Any commas inside it stay in that one piece because of the
        // Split limit in DeserializeFromString.
        builder.Append( ',' );
        PlayerShipDesign.SerializeListToStringBuilder( this.ShipDesigns, builder );
        return builder.ToString();
    }

    /// <summary>
    /// Rebuilds settings from a line written by SerializeToString, by position. A null or empty
    /// line gives all defaults, and a shorter line fills only the fields it has. A non-numeric int
    /// field makes Convert.ToInt32 throw a FormatException.
    /// </summary>
    public static PlayerGalaxySettings DeserializeFromString( string Data )
    {
        // Starts from defaults, so any field the line lacks keeps 0, false or the empty design
        // list.
        PlayerGalaxySettings toReturn = new PlayerGalaxySettings();
        // Null and empty input are treated alike and return a fresh default instance, never null.
        if ( string.IsNullOrEmpty( Data ) )
            return toReturn;
        // The designs field is the rest of the line after the fixed fields.
        string[] split = Data.Split( new char[] { ',' }, 39 );
        // i is the index of the next field. Each line reads split[i] only if it exists but
        // advances i either way, so every setting stays bound to its fixed position. For example,
        // a line of 10 pieces sets the eight ints and the first two bools, IsShipMovementGrouped
        // and PauseAllConstructors, and leaves the other 28 bools false.
        int i = 0;
        if ( split.Length > i ) toReturn.AutoBuildEngineerI = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoBuildEngineerII = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoBuildEngineerIII = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoBuildRebuilder = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoBuildMatterConverter = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.EnergyBufferToMaintain = Convert.ToInt32( split[i] ); i++;
        if ( split.Length > i ) toReturn.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32( split[i] ); i++;
        // Index 8 is the first bool; from here the reads must match the Append order in
        // SerializeToString one for one.
        if ( split.Length > i ) toReturn.IsShipMovementGrouped = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.PauseAllConstructors = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AllowTeamControlOfShips = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoFRDMilitary = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoFRDEngineers = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoFRDRebuilders = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.FRDLimitedTo80000 = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.EngineersDoNotAutoAssistAllies = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.EngineersDoNotAutoAssistQueues = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeFormationOffsetsSticky = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.NoEvadeBehaviorOnFriendlyPlanets = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MRSRepairedShipsStayAtMRS = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.EngineersPreferNonMilitary = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.SniperFocusFire = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.NonSniperFocusFire = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.NoRallyingToAlliedRallyPost = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.ReclaimedShipsRallyToRallyPost = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.EngineersDoNotAutoAssistLowPowerShips = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.NonMilitaryDoesNotRallyToRallyPost = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AutoBuildEnergyCollector = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MobileTractorsRally = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.PreventWarheadFRD = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.AllowAllyRebuildersToRebuildMyRemains = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.PreventGalaxyAutoBuildOnAllyPlanets = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeMultiPlanetFRDPatrol = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeScoutsBrave = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeCloakerStarshipsBrave = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.HarvesterAutobuildIgnoresCloakedShips = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeEnclaveStarshipsBrave = Configuration.ReadBool( split[i] ); i++;
        if ( split.Length > i ) toReturn.MakeMobileSpaceDocksBrave = Configuration.ReadBool( split[i] ); i++;
        // After the 38 fixed reads i is 38, the piece that Split's limit of 39 left holding the
        // rest of the line. An empty piece is not parsed, and the empty list from the constructor
        // stays.
        if ( split.Length > i && split[i].Length > 0 )
            toReturn.ShipDesigns = PlayerShipDesign.DeserializeListFromString( split[i] );
        return toReturn;
    }

    /// <summary>
    /// A separate copy to edit before syncing; designs keep their order and are copied too, so
    /// replacing one in the copy leaves the original list alone.
    /// </summary>
    public PlayerGalaxySettings GetCopy()
    {
        // MemberwiseClone copies every int and bool by value, but it would leave ShipDesigns
        // pointing at the same list object, so the list is replaced next.
        PlayerGalaxySettings copy = (PlayerGalaxySettings)this.MemberwiseClone();
        // The new list has the source's count as capacity and keeps its order. Each entry is a new
        // PlayerShipDesign made by PlayerShipDesign.Create from Design.GetCopy, never the source
        // entry itself.
        copy.ShipDesigns = new List<PlayerShipDesign>( this.ShipDesigns.Count );
        for ( int i = 0; i < this.ShipDesigns.Count; i++ )
            copy.ShipDesigns.Add( PlayerShipDesign.Create( this.ShipDesigns[i].Design.GetCopy() ) );
        return copy;
    }

    /// <summary>
    /// True when any setting other than the ship designs differs; designs are saved separately.
    /// </summary>
    public bool GetHasNonShipDesignDifferencesWith( PlayerGalaxySettings Other )
    {
        // Checks run in field order and return at the first difference; Other must not be null. A
        // setting added to the class must be added here too, or a change to it alone will report
        // no difference.
        if ( this.AutoBuildEngineerI != Other.AutoBuildEngineerI ) return true;
        if ( this.AutoBuildEngineerII != Other.AutoBuildEngineerII ) return true;
        if ( this.AutoBuildEngineerIII != Other.AutoBuildEngineerIII ) return true;
        if ( this.AutoBuildRebuilder != Other.AutoBuildRebuilder ) return true;
        if ( this.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange != Other.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange ) return true;
        if ( this.AutoBuildMatterConverter != Other.AutoBuildMatterConverter ) return true;
        if ( this.EnergyBufferToMaintain != Other.EnergyBufferToMaintain ) return true;
        if ( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != Other.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge ) return true;
        if ( this.IsShipMovementGrouped != Other.IsShipMovementGrouped ) return true;
        if ( this.PauseAllConstructors != Other.PauseAllConstructors ) return true;
        if ( this.AllowTeamControlOfShips != Other.AllowTeamControlOfShips ) return true;
        if ( this.AutoFRDMilitary != Other.AutoFRDMilitary ) return true;
        if ( this.AutoFRDEngineers != Other.AutoFRDEngineers ) return true;
        if ( this.AutoFRDRebuilders != Other.AutoFRDRebuilders ) return true;
        if ( this.FRDLimitedTo80000 != Other.FRDLimitedTo80000 ) return true;
        if ( this.EngineersDoNotAutoAssistAllies != Other.EngineersDoNotAutoAssistAllies ) return true;
        if ( this.EngineersDoNotAutoAssistQueues != Other.EngineersDoNotAutoAssistQueues ) return true;
        if ( this.MakeFormationOffsetsSticky != Other.MakeFormationOffsetsSticky ) return true;
        if ( this.NoEvadeBehaviorOnFriendlyPlanets != Other.NoEvadeBehaviorOnFriendlyPlanets ) return true;
        if ( this.MRSRepairedShipsStayAtMRS != Other.MRSRepairedShipsStayAtMRS ) return true;
        if ( this.EngineersPreferNonMilitary != Other.EngineersPreferNonMilitary ) return true;
        if ( this.SniperFocusFire != Other.SniperFocusFire ) return true;
        if ( this.NonSniperFocusFire != Other.NonSniperFocusFire ) return true;
        if ( this.NoRallyingToAlliedRallyPost != Other.NoRallyingToAlliedRallyPost ) return true;
        if ( this.ReclaimedShipsRallyToRallyPost != Other.ReclaimedShipsRallyToRallyPost ) return true;
        if ( this.EngineersDoNotAutoAssistLowPowerShips != Other.EngineersDoNotAutoAssistLowPowerShips ) return true;
        if ( this.NonMilitaryDoesNotRallyToRallyPost != Other.NonMilitaryDoesNotRallyToRallyPost ) return true;
        if ( this.AutoBuildEnergyCollector != Other.AutoBuildEnergyCollector ) return true;
        if ( this.MobileTractorsRally != Other.MobileTractorsRally ) return true;
        if ( this.PreventWarheadFRD != Other.PreventWarheadFRD ) return true;
        if ( this.AllowAllyRebuildersToRebuildMyRemains != Other.AllowAllyRebuildersToRebuildMyRemains ) return true;
        if ( this.PreventGalaxyAutoBuildOnAllyPlanets != Other.PreventGalaxyAutoBuildOnAllyPlanets ) return true;
        if ( this.MakeMultiPlanetFRDPatrol != Other.MakeMultiPlanetFRDPatrol ) return true;
        if ( this.MakeScoutsBrave != Other.MakeScoutsBrave ) return true;
        if ( this.MakeCloakerStarshipsBrave != Other.MakeCloakerStarshipsBrave ) return true;
        if ( this.HarvesterAutobuildIgnoresCloakedShips != Other.HarvesterAutobuildIgnoresCloakedShips ) return true;
        if ( this.MakeEnclaveStarshipsBrave != Other.MakeEnclaveStarshipsBrave ) return true;
        if ( this.MakeMobileSpaceDocksBrave != Other.MakeMobileSpaceDocksBrave ) return true;
        // Reached only when all 38 fixed settings match, whatever the two design lists hold.
        return false;
    }
}
