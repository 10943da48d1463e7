/*
 * Builds the epilogue journal text from game statistics, with strings looked up by key in
 * Language.CurrentJournalStrings. It starts with the beginning string. For every player who built,
 * lost or killed at least one ship, it adds a totals sentence and then up to three lines on that
 * player's unit types, ranked by share of kills. It ends with the closing string. Everything runs
 * inside one try block, so an exception stops the text where it was and the partial string is
 * still returned. GetNumberOfExistingJournalEntriesOfType separately counts stored legacy entries
 * of one type.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;

public static class ProceduralJournalGeneration {

    /// <summary>
    /// The arguments are swapped (right compared to left), so sorting is descending: a type with
    /// 0.40 of kills comes before one with 0.10.
    /// </summary>
    private static Comparison<JournalUnitEffectivenessLineItem> SortByKills = delegate( JournalUnitEffectivenessLineItem left, JournalUnitEffectivenessLineItem right ) {
        return right.PercentOfTotalKills.CompareTo( left.PercentOfTotalKills );
    };

    public static string GenerateEpilogueEntry() {
        StringBuilder text = new StringBuilder();

        try {
            text.Append( Language.CurrentJournalStrings.GetValue( "Journal_EpilogueBeginning" ) );
            
            foreach ( Player player in Game.Instance.players ) {
                // A player with zero ships built, lost and killed gets no text at all.
                if ( player.Stats.TotalShipsBuilt > 0 ||
                     player.Stats.TotalShipsLost > 0 ||
                     player.Stats.TotalShipsKilled > 0 ) {
                    text.Append( "\n" );

                    text.Append(player.Name).Append(" ");
                    text.Append( Language.CurrentJournalStrings.GetValue( "Journal_BuiltATotalOf" ) ).Append(" " );
                    text.Append( player.Stats.TotalShipsBuilt ).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
                    text.Append(Language.CurrentJournalStrings.GetValue("Journal_LostATotalOf")).Append(" ");
                    text.Append( player.Stats.TotalShipsLost ).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
                    text.Append( Language.CurrentJournalStrings.GetValue( "Journal_AndKilledATotalOf" ) ).Append(" ");
                    text.Append( player.Stats.TotalShipsKilled ).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(".");
                    text.Append( "\n" );

                    List<JournalUnitEffectivenessLineItem> list = new List<JournalUnitEffectivenessLineItem>();
                    // Only types present in ShipsBuilt are listed, and types whose UnitTypes entry
                    // is null are skipped. Lost and killed counts are looked up per built type and
                    // stay 0 when absent.
                    foreach ( ForegroundObjectType type in player.Stats.ShipsBuilt.Keys ) {
                        if ( player.UnitTypes[(int)type] == null )
                            continue;
                        JournalUnitEffectivenessLineItem li = new JournalUnitEffectivenessLineItem();
                        li.ObjectType = type;
                        li.UnitData = player.UnitTypes[(int)type];
                        list.Add( li );
                        li.AmountBuilt = player.Stats.ShipsBuilt[type];
                        if ( player.Stats.ShipsLost.ContainsKey( type ) )
                            li.AmountLost = player.Stats.ShipsLost[type];
                        if ( player.Stats.ShipsKilledBy.ContainsKey( type ) )
                            li.AmountKilledBy = player.Stats.ShipsKilledBy[type];
                        // Each ratio is guarded against a zero divisor and otherwise stays 0.
                        // Example: built 10, lost 4, killed by it 12, player total kills 48. That
                        // gives survival 0.6, kill-to-loss 3.0 and kill share 0.25, printed as
                        // 60.00%, 3.00:1 and 25.00%.
                        if ( li.AmountBuilt != 0 )
                            li.SurvivalRate = (double)(li.AmountBuilt - li.AmountLost) / (double)li.AmountBuilt;
                        if ( li.AmountLost != 0 )
                            li.KillToLossRatio = (double)li.AmountKilledBy / (double)li.AmountLost;
                        if ( player.Stats.TotalShipsKilled != 0 )
                            li.PercentOfTotalKills = (double)li.AmountKilledBy / (double)player.Stats.TotalShipsKilled;
                        if ( player.Stats.MetalSpentTotal > 0 )
                            li.PercentOfRawMaterialExpenditure = (double)li.UnitData.MetalCost / (double)player.Stats.MetalSpentTotal;
                    }
                    list.Sort(SortByKills);
                    // Lists the top three by kill share, or fewer when the list holds fewer types.
                    for ( int i = 0; i < 3 && i < list.Count; i++ ) {
                        JournalUnitEffectivenessLineItem li = list[i];
                        text.Append(Language.CurrentJournalStrings.GetValue("Journal_The")).Append(" ").Append(li.UnitData.Immutable.ShortName).Append(" ");
                        text.Append(Language.CurrentJournalStrings.GetValue("Journal_AccountedFor")).Append(" ").Append(li.PercentOfTotalKills.ToString("0.00%")).Append(" ");
                        text.Append(Language.CurrentJournalStrings.GetValue("Journal_OfTotalKills")).Append(", ");
                        // AI players get no survival-rate clause; the kill-to-loss clause follows
                        // directly.
                        if ( player.Type != PlayerType.AI )
                            text.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadASurvivalRateOf")).Append(" ").Append(li.SurvivalRate.ToString("0.00%")).Append(", ");
                        // A type that lost nothing keeps a ratio of 0 and prints as 0.00:1.
                        text.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadAKillToLossRatioOf")).Append(" ").Append(li.KillToLossRatio.ToString("0.00"))
                            .Append(":1.");
                        text.Append( "\n" );
                    }
                }
            }

            //planetary summary
            int numPlanets = 0;
            int numDestroyedPlanets = 0;
            int numPlanetsWithLifeIntact = 0;
            int numColonyShips = 0;
            int numDevourers = 0;
            int numMiningGolems = 0;
            foreach ( Planet planet in Game.Instance.planets ) {
                if ( planet.IsObstacle || planet.IsOffroad )
                    continue;
                numPlanets++;
                if ( planet.IsDestroyed )
                    numDestroyedPlanets++;
                if ( planet.ControllingPlayer < (int)PlayerEnum.None )
                    numPlanetsWithLifeIntact++;
                numDevourers += planet.FgDevourers.Count;
                numMiningGolems += planet.FgMiningGolems.Count;
                foreach ( List<ForegroundObject> list in planet.AllUnitLists ) {
                    foreach ( ForegroundObject unit in list ) {
                        switch ( unit.UnitData.Immutable.Type ) {
                            case ForegroundObjectType.DysonSphereGolem:
                                //nothing can be done yet (it's not even in the game)
                                break;
                            case ForegroundObjectType.RebellingHumanColony:
                                numColonyShips++;
                                break;
                            case ForegroundObjectType.DevourerGolem:
                                numDevourers++;
                                break;
                            case ForegroundObjectType.MiningGolem:
                                numMiningGolems++;
                                break;
                            case ForegroundObjectType.ZenithTradeShip:
                                //nothing to be done here, as it's a trade ship rather than a single unit
                                break;
                            default:
                                //most unit types go here, because we don't currently track wormholes, artifacts, asteroids, anything like that
                                break;
                        }
                    }
                }
            }
            // Two newlines leave a blank line before the closing string.
            text.Append( "\n" );
            text.Append( "\n" );
            text.Append(Language.CurrentJournalStrings.GetValue("Journal_EpilogueEnd")).Append("\n");
        } catch ( Exception ) {
            ;
        }

        return text.ToString();
    }

    /// <summary>
    /// Does a linear scan of Game.Instance.LegacyJournalEntries and returns 0 when no entry
    /// matches.
    /// </summary>
    public static int GetNumberOfExistingJournalEntriesOfType(LegacyJournalEntryType type) {
        int numEntries = 0;
        foreach ( LegacyJournalEntry entry in Game.Instance.LegacyJournalEntries ) {
            if ( entry.Type == type )
                numEntries++;
        }
        return numEntries;
    }

    #region helper classes
    /// <summary>
    /// Per-type record filled by GenerateEpilogueEntry. Its ratio fields default to 0, which is
    /// what gets printed when their divisor was zero.
    /// </summary>
    private class JournalUnitEffectivenessLineItem {
        public ForegroundObjectType ObjectType = ForegroundObjectType.None;
        public ForegroundUnitType UnitData = null;
        public int AmountBuilt = 0;
        public int AmountLost = 0;
        public int AmountKilledBy = 0;
        public double SurvivalRate = 0;
        public double KillToLossRatio = 0;
        public double PercentOfTotalKills = 0;
        public double PercentOfRawMaterialExpenditure = 0;
    }
    #endregion
}
