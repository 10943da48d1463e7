using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{


    /// <summary>
    /// Returns the level-1 hardpoint modules for a hero at the given mark. Needler, laser and MLRS
    /// groups are added whatever the flags. Every other group needs at least one of the listed
    /// factions to be on. No value is added twice, so the list never holds duplicates.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel1HardpointModulesForHero(
        int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff) 
    {
        // A new list is made on every call, so a caller can sort or trim the result without
        // changing what later calls return.
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        result.Add (ForegroundObjectType.HeroNeedlerModule);
        result.Add (ForegroundObjectType.HeroNeedlerModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.HeroNeedlerModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.HeroNeedlerModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.HeroNeedlerModuleV);
        
        result.Add (ForegroundObjectType.HeroLaserModule);
        result.Add (ForegroundObjectType.HeroLaserModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.HeroLaserModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.HeroLaserModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.HeroLaserModuleV);
    
        result.Add (ForegroundObjectType.HeroMLRSModule);
        result.Add (ForegroundObjectType.HeroMLRSModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.HeroMLRSModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.HeroMLRSModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.HeroMLRSModuleV);

        // The flak group is added when Human or Zenith is on. With all flags off, the list stops
        // after the three base groups, which gives 6 entries at mark 1.
        if (IncludeHumanStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.HeroFlakModule);
            result.Add (ForegroundObjectType.HeroFlakModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroFlakModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroFlakModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroFlakModuleV);
        }
    
        // The acid jet group is added when Zenith or Neinzul is on.
        if (IncludeZenithStuff || IncludeNeinzulStuff) {
            result.Add (ForegroundObjectType.HeroAcidJetModule);
            result.Add (ForegroundObjectType.HeroAcidJetModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroAcidJetModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroAcidJetModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroAcidJetModuleV);
        }
    
        // The impulse reaction group is added when Zenith or Spire is on.
        if (IncludeZenithStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.HeroImpulseReactionModule);
            result.Add (ForegroundObjectType.HeroImpulseReactionModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroImpulseReactionModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroImpulseReactionModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroImpulseReactionModuleV);
        }
    
        // This test is the same as the impulse reaction test above. As a result the polarizer
        // group always appears together with that group and follows it in the list.
        if (IncludeZenithStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.HeroPolarizerModule);
            result.Add (ForegroundObjectType.HeroPolarizerModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroPolarizerModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroPolarizerModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroPolarizerModuleV);
        }

        // The paralyzer group has the same test as flak, in the other operand order.
        if (IncludeZenithStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.HeroParalyzerModule);
            result.Add (ForegroundObjectType.HeroParalyzerModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroParalyzerModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroParalyzerModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroParalyzerModuleV);
        }

        // The nanosubverter group is added when Neinzul or Human is on.
        if (IncludeNeinzulStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.HeroNanosubverterModule);
            result.Add (ForegroundObjectType.HeroNanosubverterModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroNanosubverterModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroNanosubverterModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroNanosubverterModuleV);
        }

        // The insanity inducer group is the only Neinzul-only group in this list.
        if (IncludeNeinzulStuff) {
            result.Add (ForegroundObjectType.HeroInsanityInducerModule);
            result.Add (ForegroundObjectType.HeroInsanityInducerModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroInsanityInducerModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroInsanityInducerModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroInsanityInducerModuleV);
        }

        // The doom accelerator group has the same Neinzul-or-Human test as nanosubverter, with
        // insanity inducer placed between them.
        if (IncludeNeinzulStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.HeroDoomAcceleratorModule);
            result.Add (ForegroundObjectType.HeroDoomAcceleratorModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroDoomAcceleratorModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroDoomAcceleratorModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroDoomAcceleratorModuleV);
        }

        // The translocator group is added when Neinzul or Spire is on.
        if (IncludeNeinzulStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.HeroTranslocatorModule);
            result.Add (ForegroundObjectType.HeroTranslocatorModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroTranslocatorModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroTranslocatorModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroTranslocatorModuleV);
        }

        // The rail cannon group is added when Spire or Human is on. It is the last group, so it
        // always ends the list when present.
        if (IncludeSpireStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.HeroRailCannonModule);
            result.Add (ForegroundObjectType.HeroRailCannonModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroRailCannonModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroRailCannonModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroRailCannonModuleV);
        }

        // Worked example with only Human on at mark 3: needler, laser, MLRS, flak, paralyzer,
        // nanosubverter, doom accelerator and rail cannon pass, eight groups of four tiers, which
        // gives 32 entries. With all flags on at mark 4 there are thirteen groups of five, which
        // gives 65 entries.
        return result;
    }

    /// <summary>
    /// Returns the level-2 hardpoint modules for a hero. It uses the same per-group tier rule as
    /// level 1, but the groups and their faction tests are different. The shield group is the only
    /// one added with no flag.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel2HardpointModulesForHero(
        int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        result.Add (ForegroundObjectType.HeroShieldModule);
        result.Add (ForegroundObjectType.HeroShieldModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.HeroShieldModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.HeroShieldModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.HeroShieldModuleV);

        // The missile group needs Human, Neinzul or Zenith. Spire alone does not add it.
        if (IncludeHumanStuff || IncludeNeinzulStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.HeroMissileModule);
            result.Add (ForegroundObjectType.HeroMissileModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroMissileModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroMissileModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroMissileModuleV);
        }

        // The heavy beam group is Human-only.
        if (IncludeHumanStuff) {
            result.Add (ForegroundObjectType.HeroHeavyBeamModule);
            result.Add (ForegroundObjectType.HeroHeavyBeamModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroHeavyBeamModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroHeavyBeamModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroHeavyBeamModuleV);
        }

        // One test covers all three bay groups (bomber, slicer and interceptor), so all three are
        // either added together or left out together. They are appended in that order.
        if (IncludeHumanStuff || IncludeNeinzulStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.HeroBomberBayModule);
            result.Add (ForegroundObjectType.HeroBomberBayModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroBomberBayModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroBomberBayModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroBomberBayModuleV);

            result.Add (ForegroundObjectType.HeroSlicerBayModule);
            result.Add (ForegroundObjectType.HeroSlicerBayModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroSlicerBayModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroSlicerBayModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroSlicerBayModuleV);

            result.Add (ForegroundObjectType.HeroInterceptorBayModule);
            result.Add (ForegroundObjectType.HeroInterceptorBayModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroInterceptorBayModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroInterceptorBayModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroInterceptorBayModuleV);
        }

        // The heat beam group is Zenith-only.
        if (IncludeZenithStuff) {
            result.Add (ForegroundObjectType.HeroHeatBeamModule);
            result.Add (ForegroundObjectType.HeroHeatBeamModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroHeatBeamModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroHeatBeamModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroHeatBeamModuleV);
        }

        // The photon lance group is Spire-only.
        if (IncludeSpireStuff) {
            result.Add (ForegroundObjectType.HeroPhotonLanceModule);
            result.Add (ForegroundObjectType.HeroPhotonLanceModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroPhotonLanceModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroPhotonLanceModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroPhotonLanceModuleV);
        }

        // The rail cluster group is added when Spire or Zenith is on.
        if (IncludeSpireStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.HeroRailClusterModule);
            result.Add (ForegroundObjectType.HeroRailClusterModuleII);
            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroRailClusterModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroRailClusterModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroRailClusterModuleV);
        }

        // The plasma siege cannon group is Spire-only. It is tested separately from photon lance,
        // so the rail cluster group sits between them in the list.
        if (IncludeSpireStuff) {
            result.Add (ForegroundObjectType.HeroPlasmaSiegeCannonModule);
            result.Add (ForegroundObjectType.HeroPlasmaSiegeCannonModuleII);

            if (ShipMark >= 2)
                result.Add (ForegroundObjectType.HeroPlasmaSiegeCannonModuleIII);
            if (ShipMark >= 3)
                result.Add (ForegroundObjectType.HeroPlasmaSiegeCannonModuleIV);
            if (ShipMark >= 4)
                result.Add (ForegroundObjectType.HeroPlasmaSiegeCannonModuleV);
        }

        return result;
    }

    /// <summary>
    /// Returns the level-1 corvette modules. This method has no faction flags, so only the mark
    /// changes the result.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel1HardpointModulesForCorvette(int ShipMark) 
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        // Each group follows the same mark rule as the hero lists. At mark 1 this list has 4
        // entries, and at mark 4 or above it has 10.
        result.Add (ForegroundObjectType.CorvetteLaserModule);
        result.Add (ForegroundObjectType.CorvetteLaserModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.CorvetteLaserModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.CorvetteLaserModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.CorvetteLaserModuleV);
        
        result.Add (ForegroundObjectType.CorvetteRailCannonModule);
        result.Add (ForegroundObjectType.CorvetteRailCannonModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.CorvetteRailCannonModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.CorvetteRailCannonModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.CorvetteRailCannonModuleV);
        
        // The laser group always comes before the rail cannon group.
        return result;
    }

    /// <summary>
    /// Returns the level-2 corvette modules: shield, heavy beam and plasma siege cannon, in that
    /// order. No faction test is applied.
    /// </summary>
    public static List<ForegroundObjectType>  GetListOfLevel2HardpointModulesForCorvette(int ShipMark)
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        // With three groups this list has 6 entries at mark 1 and 15 at mark 4 or above.
        result.Add (ForegroundObjectType.CorvetteShieldModule);
        result.Add (ForegroundObjectType.CorvetteShieldModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.CorvetteShieldModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.CorvetteShieldModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.CorvetteShieldModuleV);
        
        result.Add (ForegroundObjectType.CorvetteHeavyBeamModule);
        result.Add (ForegroundObjectType.CorvetteHeavyBeamModuleII);

        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.CorvetteHeavyBeamModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.CorvetteHeavyBeamModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.CorvetteHeavyBeamModuleV);
        
        result.Add (ForegroundObjectType.CorvettePlasmaSiegeCannonModule);
        result.Add (ForegroundObjectType.CorvettePlasmaSiegeCannonModuleII);
        if (ShipMark >= 2)
            result.Add (ForegroundObjectType.CorvettePlasmaSiegeCannonModuleIII);
        if (ShipMark >= 3)
            result.Add (ForegroundObjectType.CorvettePlasmaSiegeCannonModuleIV);
        if (ShipMark >= 4)
            result.Add (ForegroundObjectType.CorvettePlasmaSiegeCannonModuleV);

        // The result grows by three entries for each mark step from 1 to 4, one more tier in each
        // group.
        return result;
    }

    public static List<ForegroundObjectType> GetListOfLevel1HardpointOptionsForFortress(
        int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff) 
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        // Needler, laser and MLRS are added without a flag. With all flags off, the result is
        // these nine entries.
        result.Add (ForegroundObjectType.FortressNeedlerModule);
        result.Add (ForegroundObjectType.FortressNeedlerModuleII);
        result.Add (ForegroundObjectType.FortressNeedlerModuleIII);

        result.Add (ForegroundObjectType.FortressLaserModule);
        result.Add (ForegroundObjectType.FortressLaserModuleII);
        result.Add (ForegroundObjectType.FortressLaserModuleIII);

        result.Add (ForegroundObjectType.FortressMLRSModule);
        result.Add (ForegroundObjectType.FortressMLRSModuleII);
        result.Add (ForegroundObjectType.FortressMLRSModuleIII);

        // The missile group needs Human, Zenith or Neinzul, the same set as the hero level-2
        // missile test. It is placed before flak.
        if (IncludeHumanStuff || IncludeZenithStuff || IncludeNeinzulStuff) {
            result.Add (ForegroundObjectType.FortressMissileModule);
            result.Add (ForegroundObjectType.FortressMissileModuleII);
            result.Add (ForegroundObjectType.FortressMissileModuleIII);
        }

        if (IncludeHumanStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.FortressFlakModule);
            result.Add (ForegroundObjectType.FortressFlakModuleII);
            result.Add (ForegroundObjectType.FortressFlakModuleIII);
        }
    
        if (IncludeZenithStuff || IncludeNeinzulStuff) {
            result.Add (ForegroundObjectType.FortressAcidJetModule);
            result.Add (ForegroundObjectType.FortressAcidJetModuleII);
            result.Add (ForegroundObjectType.FortressAcidJetModuleIII);
        }
    
        // As in the hero list, impulse reaction and the polarizer group below it share the
        // Zenith-or-Spire test, so they appear together.
        if (IncludeZenithStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.FortressImpulseReactionModule);
            result.Add (ForegroundObjectType.FortressImpulseReactionModuleII);
            result.Add (ForegroundObjectType.FortressImpulseReactionModuleIII);
        }
        
        if (IncludeZenithStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.FortressPolarizerModule);
            result.Add (ForegroundObjectType.FortressPolarizerModuleII);
            result.Add (ForegroundObjectType.FortressPolarizerModuleIII);
        }
    
        if (IncludeZenithStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.FortressParalyzerModule);
            result.Add (ForegroundObjectType.FortressParalyzerModuleII);
            result.Add (ForegroundObjectType.FortressParalyzerModuleIII);
        }
    
        if (IncludeNeinzulStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.FortressNanosubverterModule);
            result.Add (ForegroundObjectType.FortressNanosubverterModuleII);
            result.Add (ForegroundObjectType.FortressNanosubverterModuleIII);
        }
    
        if (IncludeNeinzulStuff) {
            result.Add (ForegroundObjectType.FortressInsanityInducerModule);
            result.Add (ForegroundObjectType.FortressInsanityInducerModuleII);
            result.Add (ForegroundObjectType.FortressInsanityInducerModuleIII);
        }
    
        if (IncludeNeinzulStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.FortressDoomAcceleratorModule);
            result.Add (ForegroundObjectType.FortressDoomAcceleratorModuleII);
            result.Add (ForegroundObjectType.FortressDoomAcceleratorModuleIII);
        }
    
        if (IncludeNeinzulStuff || IncludeSpireStuff) {
            result.Add (ForegroundObjectType.FortressTranslocatorModule);
            result.Add (ForegroundObjectType.FortressTranslocatorModuleII);
            result.Add (ForegroundObjectType.FortressTranslocatorModuleIII);
        }
    
        if (IncludeSpireStuff || IncludeHumanStuff) {
            result.Add (ForegroundObjectType.FortressRailCannonModule);
            result.Add (ForegroundObjectType.FortressRailCannonModuleII);
            result.Add (ForegroundObjectType.FortressRailCannonModuleIII);
        }

        // Worked example with all flags on: all fourteen groups pass, three tiers each, which
        // gives 42 entries.
        return result;
    }

    public static List<ForegroundObjectType> GetListOfLevel2HardpointOptionsForFortress(
        int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        // The shield group is the only one added with no flag, so all flags off gives three
        // entries.
        result.Add (ForegroundObjectType.FortressShieldModule);
        result.Add (ForegroundObjectType.FortressShieldModuleII);
        result.Add (ForegroundObjectType.FortressShieldModuleIII);

        if (IncludeHumanStuff) {
            result.Add (ForegroundObjectType.FortressHeavyBeamModule);
            result.Add (ForegroundObjectType.FortressHeavyBeamModuleII);
            result.Add (ForegroundObjectType.FortressHeavyBeamModuleIII);
        }

        // The bomber, slicer and interceptor bay groups again share one Human-Neinzul-Zenith test.
        if (IncludeHumanStuff || IncludeNeinzulStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.FortressBomberBayModule);
            result.Add (ForegroundObjectType.FortressBomberBayModuleII);
            result.Add (ForegroundObjectType.FortressBomberBayModuleIII);

            result.Add (ForegroundObjectType.FortressSlicerBayModule);
            result.Add (ForegroundObjectType.FortressSlicerBayModuleII);
            result.Add (ForegroundObjectType.FortressSlicerBayModuleIII);

            result.Add (ForegroundObjectType.FortressInterceptorBayModule);
            result.Add (ForegroundObjectType.FortressInterceptorBayModuleII);
            result.Add (ForegroundObjectType.FortressInterceptorBayModuleIII);
        }

        if (IncludeZenithStuff) {
            result.Add (ForegroundObjectType.FortressHeatBeamModule);
            result.Add (ForegroundObjectType.FortressHeatBeamModuleII);
            result.Add (ForegroundObjectType.FortressHeatBeamModuleIII);
        }

        if (IncludeSpireStuff) {
            result.Add (ForegroundObjectType.FortressPhotonLanceModule);
            result.Add (ForegroundObjectType.FortressPhotonLanceModuleII);
            result.Add (ForegroundObjectType.FortressPhotonLanceModuleIII);
        }

        if (IncludeSpireStuff || IncludeZenithStuff) {
            result.Add (ForegroundObjectType.FortressRailClusterModule);
            result.Add (ForegroundObjectType.FortressRailClusterModuleII);
            result.Add (ForegroundObjectType.FortressRailClusterModuleIII);
        }

        if (IncludeSpireStuff) {
            result.Add (ForegroundObjectType.FortressPlasmaSiegeCannonModule);
            result.Add (ForegroundObjectType.FortressPlasmaSiegeCannonModuleII);
            result.Add (ForegroundObjectType.FortressPlasmaSiegeCannonModuleIII);
        }

        // Worked example with only Zenith on: shield, the three bays, heat beam and rail cluster
        // pass, six groups of three, which gives 18 entries.
        return result;
    }

    /// <summary>
    /// Returns the fixed set of protector starship modules. There are no parameters and no tiers,
    /// so every call gives the same five values in the same order, each in a new list.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfModulesForProtectorStarship()
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();

        result.Add (ForegroundObjectType.ProtectorForcefieldModule);
        result.Add (ForegroundObjectType.ProtectorCounterMissileModule);
        result.Add (ForegroundObjectType.ProtectorCounterLaserModule);
        result.Add (ForegroundObjectType.ProtectorCounterShellModule);
        result.Add (ForegroundObjectType.ProtectorCounterEnergyShotModule);

        return result;
    }

}
