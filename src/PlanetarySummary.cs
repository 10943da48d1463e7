/*
 * Builds the planetary summary: a sorted list of ShipTypeSummary entries for the planet the local
 * UI is showing, one entry per allegiance row and group identifier. Recalculate first calls
 * Reset(false) to age out stale entries. It then fills the CurrentPlanetShipGroups grid, either
 * from every prototype of one mark in guide mode or from the units on the planet plus the local
 * player's control groups. Finally it copies qualifying grid cells into CurrentPlanetShipTypes and
 * sorts them with functionToSortSummaries_Method. The grid persists between calls so a summary
 * keeps its cell across frames, while the list is rebuilt from the grid on each pass, and the row
 * used for each allegiance comes from the static Me, Allies and Enemies values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlanetarySummary
{
    private static Comparison<ShipTypeSummary> functionToSortSummaries = null;
    public List<ShipTypeSummary> CurrentPlanetShipTypes = new List<ShipTypeSummary>();
    /// <summary>
    /// Grid indexed by [allegiance row, group identifier], where each cell holds that pair's
    /// summary or null. Every loop here walks four rows. Cells [Me, 0..9] are also written by the
    /// control-group pass, and [Enemies, 10] collects cloaked enemies.
    /// </summary>
    public ShipTypeSummary[,] CurrentPlanetShipGroups = new ShipTypeSummary[4, 3110];
    /// <summary>
    /// Static, so constructing any PlanetarySummary reassigns these images for all instances.
    /// </summary>
    public static GameImage Inner = null;
    public static GameImage InnerFixedMilitary = null;
    public static GameImage InnerFixedNonMilitary = null;
    public static GameImage InnerMobileMilitary = null;
    public static GameImage InnerMobileNonMilitary = null;
    public static GameImage InnerFixedMilitaryMy = null;
    public static GameImage InnerFixedNonMilitaryMy = null;
    public static GameImage InnerMobileMilitaryMy = null;
    public static GameImage InnerMobileNonMilitaryMy = null;
    public static GameImage InnerFixedMilitaryAllied = null;
    public static GameImage InnerFixedNonMilitaryAllied = null;
    public static GameImage InnerMobileMilitaryAllied = null;
    public static GameImage InnerMobileNonMilitaryAllied = null;
    public static GameImage InnerFixedMilitaryEnemy = null;
    public static GameImage InnerFixedNonMilitaryEnemy = null;
    public static GameImage InnerMobileMilitaryEnemy = null;
    public static GameImage InnerMobileNonMilitaryEnemy = null;
    /// <summary>
    /// Row indices into CurrentPlanetShipGroups. They are static, so SetGroupTypeIntegers changes
    /// them for every instance; Allegiance_All is the row they all share when combined.
    /// </summary>
    public static int Me = (int)PlanetSummaryAllegiance.Local;
    public static int Allies = (int)PlanetSummaryAllegiance.Allies;
    public static int Enemies = (int)PlanetSummaryAllegiance.Enemies;
    public static int Allegiance_All = (int)PlanetSummaryAllegiance.All;
    /// <summary>
    /// Recomputed by each Recalculate; while false, the normal pass leaves out enemy and
    /// minor-faction units.
    /// </summary>
    public bool HasScouts = false;

    
    /// <summary>
    /// Fetches each border image by its path with clamped wrapping into the static fields; the grid
    /// and list start empty.
    /// </summary>
    public PlanetarySummary()
    {
        Inner = Game.Instance.GetGameImage( "PlanetarySummary/Inner", TextureWrapMode.Clamp );

        InnerFixedMilitary = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedMilitary", TextureWrapMode.Clamp );
        InnerFixedNonMilitary = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedNonMilitary", TextureWrapMode.Clamp );
        InnerMobileMilitary = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileMilitary", TextureWrapMode.Clamp );
        InnerMobileNonMilitary = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileNonMilitary", TextureWrapMode.Clamp );

        InnerFixedMilitaryMy = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedMilitaryMy", TextureWrapMode.Clamp );
        InnerFixedNonMilitaryMy = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedNonMilitaryMy", TextureWrapMode.Clamp );
        InnerMobileMilitaryMy = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileMilitaryMy", TextureWrapMode.Clamp );
        InnerMobileNonMilitaryMy = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileNonMilitaryMy", TextureWrapMode.Clamp );

        InnerFixedMilitaryAllied = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedMilitaryAllied", TextureWrapMode.Clamp );
        InnerFixedNonMilitaryAllied = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedNonMilitaryAllied", TextureWrapMode.Clamp );
        InnerMobileMilitaryAllied = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileMilitaryAllied", TextureWrapMode.Clamp );
        InnerMobileNonMilitaryAllied = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileNonMilitaryAllied", TextureWrapMode.Clamp );

        InnerFixedMilitaryEnemy = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedMilitaryEnemy", TextureWrapMode.Clamp );
        InnerFixedNonMilitaryEnemy = Game.Instance.GetGameImage( "PlanetarySummary/InnerFixedNonMilitaryEnemy", TextureWrapMode.Clamp );
        InnerMobileMilitaryEnemy = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileMilitaryEnemy", TextureWrapMode.Clamp );
        InnerMobileNonMilitaryEnemy = Game.Instance.GetGameImage( "PlanetarySummary/InnerMobileNonMilitaryEnemy", TextureWrapMode.Clamp );
    }


    /// <summary>
    /// ClearAll wipes everything, including the game-wide LastCurrentPlanetShipTypesGameSecond (set
    /// to -1). Otherwise it ages the listed summaries and resets the survivors for a new pass.
    /// </summary>
    public void Reset( bool ClearAll )
    {
        if ( ClearAll )
        {
            Game.Instance.LastCurrentPlanetShipTypesGameSecond = -1;
            this.CurrentPlanetShipTypes.Clear();
            for ( int i = 0; i < 4; i++ )
            {
                // Only columns up to HighestExistingIdentifier are cleared, the same range
                // Recalculate reads back.
                for ( int j = 0; j <= GroupIdentifier.HighestExistingIdentifier; j++ )
                    this.CurrentPlanetShipGroups[i, j] = null;
            }
        }
        else
        {
            for ( int i = 0; i < CurrentPlanetShipTypes.Count; i++ )
            {
                ShipTypeSummary f = CurrentPlanetShipTypes[i];
                // A summary never stamped (0), or one that received any unit since its last Reset,
                // is kept and stamped with the current game second.
                if ( f.LastHadGameSecond == 0 || f.HasAllySinceReset || f.HasEnemySinceReset || f.HasMySinceReset || f.HasElsewhereSinceReset )
                {
                    f.LastHadGameSecond = Game.Instance.GameSecond;
                }
                else if ( Game.Instance.GameSecond - f.LastHadGameSecond > 60 ||
                         ( f.ControlGroupNumber == 10 && f.TotalEnemy == 0 ) )
                {
                    // Otherwise it is dropped once more than 60 game seconds have passed since its
                    // stamp (stamped at 100, dropped at 161). It is also dropped at once when its
                    // ControlGroupNumber is 10 and TotalEnemy is 0. Its column is nulled in all
                    // four rows, and i steps back so the entry that slid into index i is still
                    // checked.
                    CurrentPlanetShipTypes.RemoveAt( i );
                    for ( int j = 0; j < 4; j++ )
                        CurrentPlanetShipGroups[j, f.GroupIdentifierNumber] = null;
                    i--;
                }
            }

            // Runs after the aging loop so that loop still reads the Has*SinceReset flags left by
            // the previous pass.
            foreach ( ShipTypeSummary f in CurrentPlanetShipTypes )
                f.Reset();
        }
    }


    /// <summary>
    /// With combining off, each allegiance gets its own row. With it on, all three use the All row,
    /// so my, allied and enemy units of one group identifier merge into a single summary.
    /// </summary>
    public static void SetGroupTypeIntegers( bool combinePlanetarySummaryIconColors )
    {
        if ( combinePlanetarySummaryIconColors == false )
        {
            Me = (int)PlanetSummaryAllegiance.Local;
            Allies = (int)PlanetSummaryAllegiance.Allies;
            Enemies = (int)PlanetSummaryAllegiance.Enemies;
        }
        else
            Me = Allies = Enemies = (int)PlanetSummaryAllegiance.All;
    }
    
    
    /// <summary>
    /// Reset(false) must come first: its aging pass reads the since-reset flags of the previous
    /// pass before they are cleared for this one.
    /// </summary>
    public void Recalculate()
    {
        this.Reset(false);

        // With no current planet, the method returns after aging only, so the list keeps the
        // previous pass's surviving entries unsorted by this call.
        if ( Game.Instance.LocalCurrentPlanetNonSim == null )
            return;

        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

        {
            // HasScouts becomes true if any one of these holds: the TeamUnits[0] rollup lists
            // human-allied scouts, the planet's controller is on the local player's team, or fog
            // of war is off.
            PlanetUnitRollup planetUnitRollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[0];
            HasScouts = planetUnitRollup.HumanAlliedScouts.Count > 0;
            if ( !HasScouts )
                HasScouts = Player.AreSameTeam( Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, localPlayerNumber );
            //None FOW
            if ( !HasScouts )
                HasScouts = Game.Instance.Options.FowType == FogOfWarType.None;
        }


        // A value of 0 or more selects guide mode, which lists every prototype of that ShipLevel
        // instead of the units actually on the planet.
        if ( Game.Instance.ShowGuideForMark >= 0 ) //Planetary Summary Guide
        {
            // Guide mode discards every existing summary so nothing from the live planet mixes
            // into the guide.
            this.Reset( true );


            for ( int i = 0; i < DatabaseContent.FgPrototypes.Length; i++ )
            {
                ForegroundObject currentZForeground = DatabaseContent.FgPrototypes[i];

                if ( currentZForeground == null )
                    continue;

                if ( currentZForeground.UnitData.Immutable.IsOmittedFromPlanetarySummaryGuide )
                    continue;

                if ( currentZForeground.UnitData.Immutable.ShipLevel != Game.Instance.ShowGuideForMark )
                    continue;

                // Skips prototypes tagged Expansion.Length and those whose expansion is disabled
                // in the options; Expansion.None always passes.
                if ( currentZForeground.UnitData.Immutable.AssociatedExpansion == Expansion.Length ||
                    ( currentZForeground.UnitData.Immutable.AssociatedExpansion != Expansion.None && Game.Instance.Options.EnabledExpansions[(int)currentZForeground.UnitData.Immutable.AssociatedExpansion] == false ) )
                    continue;

                ShipTypeSummary fs;
                // All guide entries go in the Me row. Prototypes sharing a GroupIdentifierField
                // fold into one summary.
                if ( CurrentPlanetShipGroups[Me, currentZForeground.UnitData.Immutable.GroupIdentifierField] == null )
                {
                    fs = new ShipTypeSummary( currentZForeground.UnitData.Immutable.Type, currentZForeground.UnitData.Immutable.GroupIdentifierField, Me );
                    CurrentPlanetShipGroups[Me, currentZForeground.UnitData.Immutable.GroupIdentifierField] = fs;
                }
                else
                    fs = CurrentPlanetShipGroups[Me, currentZForeground.UnitData.Immutable.GroupIdentifierField];

                fs.SetTypePresent( currentZForeground );
            }
        }
        else //"Normal" Planetary Summary; not Planetary Summary Guide
        {
            // Narrower than HasScouts: only human-allied scouts count here, and it gates the
            // per-unit visibility check below.
            PlanetUnitRollup localPlanetUnitRollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[0];
            bool localPlayerHasScouts = localPlanetUnitRollup.HumanAlliedScouts.Count > 0;
            foreach ( List<ForegroundObject> forelistCurrent in Game.Instance.LocalCurrentPlanetNonSim.AllUnitLists )
            {
                foreach ( ForegroundObject currentForeground in forelistCurrent )
                {
                    bool isMine = false;
                    bool isEnemy = false;
                    // Minor-faction units are never mine. They count as enemies unless their
                    // stance is PlayerAlly or AllyToAll, in which case they fall to the Allies
                    // row.
                    if ( currentForeground.ActionStatus == ActionStatus.MinorFaction )
                    {
                        isMine = false;
                        isEnemy = currentForeground.UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly && currentForeground.UnitData.Immutable.MinorFactionStance != MinorFactionStance.AllyToAll;
                    }
                    else
                    {
                        isMine = (currentForeground.UnitData.PlayerNumber == localPlayerNumber);
                        isEnemy = !Player.AreSameTeam( currentForeground.UnitData.PlayerNumber, localPlayerNumber );
                    }
                    
                    // Without HasScouts, enemies and every minor-faction unit, friendly ones
                    // included, are left out.
                    if ( !this.HasScouts && ( isEnemy || currentForeground.ActionStatus == ActionStatus.MinorFaction ) )
                        continue;

                    if ( currentForeground.Health <= 0 || currentForeground.ToBeRemoved == true )
                        continue;

                    if ( currentForeground.UnitData.Immutable.ShipType == ShipType.ShipModule )
                        continue;

                    // A unit with this flag is hidden when there are no allied scouts and it
                    // appeared after the planet was last scouted. For example, with the planet
                    // scouted at second 500, a unit existing since 520 is hidden and one since 480
                    // is shown.
                    if ( !localPlayerHasScouts && currentForeground.UnitData.Immutable.DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility &&
                        Game.Instance.LocalCurrentPlanetNonSim.LastScoutedGameSecond < currentForeground.ExistedSinceGameSecond )
                        continue;
                    
                    ShipTypeSummary fs;
                    int groupID;
                    // Mine takes precedence over enemy; anything neither mine nor enemy, such as
                    // teammates or friendly minor factions, goes to Allies.
                    if ( isMine )
                        groupID = Me;
                    else if ( isEnemy )
                        groupID = Enemies;
                    else
                        groupID = Allies;

                    // Every cloaked enemy, whatever its type, is counted into the one [Enemies,
                    // 10] summary, and SetTypePresent is not called for it.
                    if ( isEnemy && currentForeground.CloakingLevel != CloakingLevel.None )
                    {
                        if ( CurrentPlanetShipGroups[Enemies, 10] == null )
                        {
                            fs = new ShipTypeSummary( 10, 10, Enemies );
                            CurrentPlanetShipGroups[Enemies, 10] = fs;
                        }
                        else
                            fs = CurrentPlanetShipGroups[Enemies, 10];
                        fs.AddEnemy( currentForeground );
                    }
                    else
                    {
                        //find the planetary summary if this is the first of its kind
                        if ( CurrentPlanetShipGroups[groupID, currentForeground.UnitData.Immutable.GroupIdentifierField] == null )
                        {
                            // The first unit of a group identifier in this row creates the
                            // summary, and later units reuse it.
                            fs = new ShipTypeSummary( currentForeground.UnitData.Immutable.Type, currentForeground.UnitData.Immutable.GroupIdentifierField, groupID );
                            CurrentPlanetShipGroups[groupID, currentForeground.UnitData.Immutable.GroupIdentifierField] = fs;
                        }
                        else
                            fs = CurrentPlanetShipGroups[groupID, currentForeground.UnitData.Immutable.GroupIdentifierField];

                        //update count
                        if ( isEnemy )
                            fs.AddEnemy( currentForeground );
                        else if ( isMine )
                            fs.AddMy( currentForeground );
                        else
                        {
                            fs.AddAlly( currentForeground );
                        }

                        fs.SetTypePresent( currentForeground );
                    }
                }
            }

            //Control Group Summary
            Player currentPlayer = Game.Instance.players[localPlayerNumber];
            // Local control groups 0 to 9 use cells [Me, i] and are filled after the unit pass.
            for ( int i = 0; i <= 9; i++ )
            {
                List<ForegroundObject> controlGroup = currentPlayer.HumanControlGroups[i];
                if ( controlGroup != null && controlGroup.Count > 0 )
                {
                    ShipTypeSummary fs;
                    if ( CurrentPlanetShipGroups[Me, i] == null )
                    {
                        fs = new ShipTypeSummary( i, i, Me );
                        CurrentPlanetShipGroups[Me, i] = fs;
                    }
                    else
                    {
                        fs = CurrentPlanetShipGroups[Me, i];
                        // An existing control-group summary is reused after
                        // ClearObjectTypePresence, then each current member is marked again below.
                        fs.ClearObjectTypePresence();
                    }

                    foreach ( ForegroundObject currentForeground in controlGroup )
                    {
                        // Members on the shown planet count as mine and members anywhere else go
                        // through AddMyElsewhere, so a group spread across planets still appears.
                        if ( currentForeground.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim )
                            fs.AddMy( currentForeground );
                        else
                            fs.AddMyElsewhere( currentForeground );

                        fs.SetTypePresent( currentForeground );
                    }
                }
            }
        }
        
        // The list is rebuilt from the grid on every pass, so what Reset removes from the list
        // matters only through the grid cells it nulls.
        CurrentPlanetShipTypes.Clear();
        for ( int i = 0; i < 4; i++ )
        {
            for ( int j = 0; j <= GroupIdentifier.HighestExistingIdentifier; j++ )
            {
                if ( CurrentPlanetShipGroups[i, j] != null )
                {
                    // A cell is listed only if its last add was on this planet, guide mode is on,
                    // or it is a control group. Cells last filled elsewhere stay in the grid until
                    // Reset ages them out.
                    if ( CurrentPlanetShipGroups[i, j].PlanetNumberOfLastAdd == Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber || Game.Instance.ShowGuideForMark >= 0 || CurrentPlanetShipGroups[i, j].IsControlGroup )
                        CurrentPlanetShipTypes.Add( CurrentPlanetShipGroups[i, j] );
                }
            }
        }
        CurrentPlanetShipTypes.Sort( functionToSortSummaries_Method );
    }


    /// <summary>
    /// Returns a negative value when f1 should come first. Most steps compare f2 against f1, so
    /// true or larger values lead; only control-group numbers and ShortName compare f1 against f2
    /// and sort ascending. For example, with f1 a control group and f2 not, false.CompareTo(true)
    /// is -1, so f1 comes first.
    /// </summary>
    static int functionToSortSummaries_Method( ShipTypeSummary f1, ShipTypeSummary f2 )
    {
        // - - A. First, by what organizational chunk of the planetary summary it goes in
        int result = f2.IsControlGroup.CompareTo( f1.IsControlGroup );

        // - - B. Now, if they are both control groups, the one with the lowest number
        if ( result == 0 && f2.IsControlGroup )
            result = f1.ControlGroupNumber.CompareTo( f2.ControlGroupNumber );

        // - - Any My summary item gets listed before even Allied summary items (if they're in the same control group - otherwise, logic continues below)
        if ( result == 0 )
            result = ( f2.MaxTotalMy > 0 ).CompareTo( f1.MaxTotalMy > 0 );

        // - - Any Allied summary item gets listed before Enemy summary items (if they're in the same control group - otherwise, logic continues below)
        if ( result == 0 )
            result = ( f2.MaxTotalAllies > 0 ).CompareTo( f1.MaxTotalAllies > 0 );

        if ( result == 0 )
            result = ( f2.MaxTotalEnemy > 0 ).CompareTo( f1.MaxTotalEnemy > 0 );

        // For two non-control-group entries, the larger ControlGroupNumber sorts first.
        if ( result == 0 && !f2.IsControlGroup )
            result = f2.ControlGroupNumber.CompareTo( f1.ControlGroupNumber );



        // From here on, ties are broken by LocalPlayerUnitData: the higher SummaryIconType value
        // comes first, then each military flag with true first.
        if ( result == 0 )
            result = ((int)f2.LocalPlayerUnitData.Immutable.SummaryIconType).CompareTo( (int)f1.LocalPlayerUnitData.Immutable.SummaryIconType );

        if ( result == 0 )
            result = f2.LocalPlayerUnitData.Immutable.IsOfficialMobileMilitary.CompareTo( f1.LocalPlayerUnitData.Immutable.IsOfficialMobileMilitary );

        if ( result == 0 )
            result = f2.LocalPlayerUnitData.Immutable.IsExtendedMobileMilitary.CompareTo( f1.LocalPlayerUnitData.Immutable.IsExtendedMobileMilitary );

        if ( result == 0 )
            result = f2.LocalPlayerUnitData.Immutable.IsUnofficialMobileMilitary.CompareTo( f1.LocalPlayerUnitData.Immutable.IsUnofficialMobileMilitary );
        
        if ( result == 0 )
        {
            // Starships, turrets, launched missiles, and heavy defenses or force fields lead. Then
            // come types outside the economic set, followed by resources, constructors, command
            // stations, command posts and wormhole guard posts in that order.
            if ( result == 0 )
                result = f2.LocalPlayerUnitData.Immutable.IsStarship.CompareTo( f1.LocalPlayerUnitData.Immutable.IsStarship );
            if ( result == 0 )
                result = f2.LocalPlayerUnitData.Immutable.IsTurret.CompareTo( f1.LocalPlayerUnitData.Immutable.IsTurret );
            if ( result == 0 )
                result = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Launched_Missile).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Launched_Missile );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Heavy_Defense || f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Force_Field ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Heavy_Defense || f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Force_Field );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Resource && f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Constructor && f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Post && f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.WormholeGuardPost && f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Station ).CompareTo
                    ( f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Resource && f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Constructor && f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Post && f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.WormholeGuardPost && f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Station );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Resource ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Resource );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Constructor ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Constructor );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Station ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Station );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Post ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Post );
            if ( result == 0 )
                result = ( f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.WormholeGuardPost ).CompareTo( f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.WormholeGuardPost );
            // Last tie-break is ShortName, ascending by culture-sensitive string comparison.
            if ( result == 0 )
                result = f1.LocalPlayerUnitData.Immutable.ShortName.CompareTo( f2.LocalPlayerUnitData.Immutable.ShortName );
        }

        return result;
    }
}
