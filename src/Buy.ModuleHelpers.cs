/*
 * Fills a Buy instance with the module and ability types a ship may carry. It gets lists from
 * ForegroundUnitTypeImmutable, keyed by ship mark and the race flags, and passes each entry to
 * AddSubType. The hero, corvette and fortress helpers each fetch a level 1 and a level 2 hardpoint
 * list and add them in that order. The hero ability helper picks types straight from the flags,
 * and the protector starship helper adds a single list. The helpers share only what AddSubType
 * changes on this instance, so types arrive in the order the helpers are called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public partial class Buy
{
    /// <summary>
    /// ShipMark and the four flags go unchanged to both hero list queries, and nothing is checked
    /// here, so which modules appear depends entirely on those queries.
    /// </summary>
    private void Helper_AddHeroModules (
            int ShipMark,
            bool IncludeHumanStuff,
            bool IncludeZenithStuff,
            bool IncludeNeinzulStuff,
            bool IncludeSpireStuff) {
        //Level 1 Hardpoint Options
        List <ForegroundObjectType> TempList1 = ForegroundUnitTypeImmutable.GetListOfLevel1HardpointModulesForHero (
                                                    ShipMark,
                                                    IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff);

        //Level 2 Hardpoint Options
        List <ForegroundObjectType> TempList2 = ForegroundUnitTypeImmutable.GetListOfLevel2HardpointModulesForHero (
                                                    ShipMark,
                                                    IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff);
        // Every level 1 entry is added before any level 2 entry. An empty list adds nothing, and a
        // type found in both lists is passed to AddSubType twice.
        int i = 0;
        while (i < TempList1.Count) {
            this.AddSubType (TempList1 [i]);
            i++;
        }
        // The counter is reset so the second list is walked from its first entry.
        i = 0;
        while (i < TempList2.Count) {
            this.AddSubType (TempList2 [i]);
            i++;
        }
    }
    /// <summary>
    /// Unlike the module helpers, ShipMark is accepted but never read, so the abilities depend only
    /// on the flags.
    /// </summary>
    private void Helper_AddHeroAbilities (
            int ShipMark,
            bool IncludeHumanStuff,
            bool IncludeZenithStuff,
            bool IncludeNeinzulStuff,
            bool IncludeSpireStuff) {
        // For example, with only IncludeZenithStuff true this adds the shield and then the tachyon
        // pulse emitter. With only IncludeNeinzulStuff true it adds the repair field and the decoy
        // but no shield. With all flags false it adds nothing.
        if (IncludeHumanStuff || IncludeZenithStuff || IncludeSpireStuff) {
            this.AddSubType (ForegroundObjectType.ProjectedShadowShield);
        }
        if (IncludeHumanStuff) {
            this.AddSubType (ForegroundObjectType.ProjectedShadowAttackBooster);
        }
        if (IncludeZenithStuff || IncludeSpireStuff) {
            this.AddSubType (ForegroundObjectType.ProjectedShadowTachyonPulseEmitter);
        }
        if (IncludeNeinzulStuff) {
            this.AddSubType (ForegroundObjectType.ProjectedShadowRepairField);
        }
        if (IncludeNeinzulStuff) {
            this.AddSubType (ForegroundObjectType.ProjectedShadowDecoy);
        }
    }
    /// <summary>
    /// Only the mark is passed, since the corvette queries take no race flags.
    /// </summary>
    private void Helper_AddCorvetteModules (
                    int ShipMark) {
        //Level 1 Hardpoint Options
        List <ForegroundObjectType> TempList1 = ForegroundUnitTypeImmutable.GetListOfLevel1HardpointModulesForCorvette (
                                                    ShipMark);

        //Level 2 Hardpoint Options
        List <ForegroundObjectType> TempList2 = ForegroundUnitTypeImmutable.GetListOfLevel2HardpointModulesForCorvette (
                                                    ShipMark);
        int i = 0;
        while (i < TempList1.Count) {
            this.AddSubType (TempList1 [i]);
            i++;
        }
        i = 0;
        while (i < TempList2.Count) {
            this.AddSubType (TempList2 [i]);
            i++;
        }
    }
    /// <summary>
    /// Follows the same two-level pattern as the hero modules, but uses the fortress queries.
    /// </summary>
    private void Helper_AddFortressModules (
                        int ShipMark,
                        bool IncludeHumanStuff,
                        bool IncludeZenithStuff,
                        bool IncludeNeinzulStuff,
                        bool IncludeSpireStuff) {
        //Level 1 Hardpoint Options
        List <ForegroundObjectType> TempList1 = ForegroundUnitTypeImmutable.GetListOfLevel1HardpointOptionsForFortress (
                                                    ShipMark,
                                                    IncludeHumanStuff,
                                                    IncludeZenithStuff,
                                                    IncludeNeinzulStuff,
                                                    IncludeSpireStuff);

        //Level 2 Hardpoint Options
        List <ForegroundObjectType> TempList2 = ForegroundUnitTypeImmutable.GetListOfLevel2HardpointOptionsForFortress (
                                                    ShipMark,
                                                    IncludeHumanStuff,
                                                    IncludeZenithStuff,
                                                    IncludeNeinzulStuff,
                                                    IncludeSpireStuff);
        int i = 0;
        while (i < TempList1.Count) {
            this.AddSubType (TempList1 [i]);
            i++;
        }
        i = 0;
        while (i < TempList2.Count) {
            this.AddSubType (TempList2 [i]);
            i++;
        }
    }
    /// <summary>
    /// Needs no mark and no flags, and adds each returned entry in list order.
    /// </summary>
    private void Helper_AddProtectorStarshipModules () {
        List <ForegroundObjectType> TempList1 = ForegroundUnitTypeImmutable.GetListOfModulesForProtectorStarship ();
        for (int i = 0; i < TempList1.Count; i += 1) {
            this.AddSubType (TempList1 [i]);
        }
    }
}
